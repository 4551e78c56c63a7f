/*
 * Three extension getters on K0, tagged with DomName names and TargetHandle.Getter. Each passes
 * element.y.g and the element to a builder and returns the resulting ElementKind2.
 */
using System.Runtime.CompilerServices;

[N("PseudoElement")]
internal static class PseudoElementStyles
{
	[DomName("cascadedStyle")]
	[Target(TargetHandle.Getter)]
    public static ElementKind2 CascadedStyle(this K0 element)
	{
		return NodeQueryExtensions.CollectOwnedBoxes(NodeQueryExtensions.BuildLayoutBox(element.y.g), element, null);
	}

	[DomName("defaultStyle")]
	[Target(TargetHandle.Getter)]
    public static ElementKind2 DefaultStyle(this K0 element)
	{
		return NodeFactory3.Z(element.y.g, element);
	}

	[DomName("rawComputedStyle")]
	[Target(TargetHandle.Getter)]
    public static ElementKind2 RawComputedStyle(this K0 element)
	{
		return NodeFactory3.u(element.y.g, element);
	}
}
