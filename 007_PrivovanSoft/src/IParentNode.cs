/// <summary>
/// DOM ParentNode mixin that appends or prepends any number of nodes.
/// </summary>
[DomName("ParentNode")]
[TypeMarker]
internal interface IParentNode
{
	[DomName("append")]
	void Append(params CompletionOption[] nodes);

	[DomName("prepend")]
	void Prepend(params CompletionOption[] nodes);
}
