/*
 * Plain ordered list of ChildItem values, constructible only inside this assembly.
 */
using System.Collections.ObjectModel;

internal sealed class ElementCollection2 : Collection<ChildItem>
{
	internal ElementCollection2()
	{
	}
}
