/*
 * DOM HTMLCollection contract: enumerable IMeasurable items, reachable by position or by name.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[DomName("HTMLCollection")]
internal interface IHtmlCollection<T0> : IEnumerable<T0> where T0 : IMeasurable
{
	/// <summary>
	/// Other .NET languages see this indexer as ItemAt rather than Item.
	/// </summary>
	[IndexerName("ItemAt")]
	[DomName("item")]
	[Target(TargetHandle.Getter)]
	T0 this[int index] { get; }

	T0 NamedItem(string name);
}
