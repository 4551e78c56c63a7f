/*
 * An element with a settable parent reference; every call to Children returns an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;


internal sealed class ParentedNode : Element3
{
	private CompletionOption parent;

	public CompletionOption Parent()
	{
		return parent;
	}

	public void Parent(CompletionOption value)
	{
		parent = value;
	}

	public IEnumerable<Element3> Children()
	{
		return Enumerable.Empty<Element3>();
	}
}
