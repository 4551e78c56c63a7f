/*
 * Node whose single child is an IdentifierValue holding the wrapped string. Description combines
 * the fixed name with the joined child descriptions, and Items builds a new array on each call.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class ResourceKey : IAxisLike, INode
{
	private readonly string value;

	public ResourceKey(string value) => this.value = value;

	[SpecialName]
	public string Name() => EasingNames.OA;

	[SpecialName]
	public INode[] Items() => new INode[1]
	{
    (INode)new IdentifierValue(this.value)
	};

	[SpecialName]
	public string Description() => StringUtil.mol(this.Name(), QueryExtensions.JoinDescriptions<INode>((IEnumerable<INode>) this.Items(), EmbeddedStrings.GetString(-1352013694)));
}
