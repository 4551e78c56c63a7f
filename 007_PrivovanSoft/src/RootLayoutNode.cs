/*
 * Layout item standing for a ControlNode, which GetDefaultValue returns. It reports IsSpecial as
 * true and lays itself out as zero-size bounds whose first coordinate comes from a child.
 */
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class RootLayoutNode : LayoutItem2 {
	private ControlNode control;

	public RootLayoutNode(LayoutNode2 parent, PageRequest request, ControlNode control)
		: base(parent, request, 0, (EncodingKind)0) {
		this.control = control;
	}

	[SpecialName]
	public sealed override TreeNode2 GetDefaultValue() {
		return control;
	}

	[SpecialName]
	public sealed override bool IsSpecial() {
		return true;
	}

	public sealed override LayoutResult ComputeLayout(DocumentState state) {
		double offset = 0.0;
		// The first child whose GetDefaultValue is true and that is not a ContainerElement
		// supplies the offset. Without such a child, the offset stays 0.
		LayoutItem2 first = GetChildren(false).Cast<LayoutItem2>().FirstOrDefault((LayoutItem2 item) => ((LinkedNode)item).GetDefaultValue() && !(item is ContainerElement));
		if (first != null) {
			offset = first.GetBounds().u() + first.GetVisualModel().U.Value.u();
		}
		SetBounds(new Bounds(offset, 0.0, 0.0, 0.0));
		return (LayoutResult)0;
	}

	public sealed override void RenderChildren(RenderContext context, PaintState paint, AffineMatrix matrix) {
	}
}
