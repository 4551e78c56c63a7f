/*
 * Enumerable set of CSS style rules that can also return an IBoxMetrics view.
 */
using System.Collections.Generic;

internal interface IRuleCollection : IEnumerable<ICssStyleRule>
{
	IBoxMetrics GetRules();
}
