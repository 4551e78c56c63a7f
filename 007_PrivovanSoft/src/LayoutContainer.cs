/*
 * An abstract layout node that owns a NodeWrapper holding a separate child layout. It can lay out
 * that wrapper with an adjusted copy of the document state, split its own width into column
 * children, and render both the wrapper and its own children at its position.
 */
using System.Linq;
internal abstract partial class LayoutContainer : LayoutNode2 {
	protected NodeWrapper layout;
	public LayoutContainer(LayoutNode2 parent) : base(parent) {
		this.layout = new NodeWrapper(this);
	}
	public override TreeNode2 Context {
		get {
			return ((LinkedNode)this.GetOwner()).Context;
		}
	}
	public override void GetDefaultValue() {
		if (this.GetBounds() != null) {
			this.GetBounds().GetDefaultValue();
		}
		((LinkedNode)this).Unlink();
		this.UnlinkNext();
	}
	protected void ConfigureChild(DocumentState state, ScopeList scopes) {
		// The child layout runs on a duplicate, so the caller's state keeps its values.
		// Annotations, hinting, smoothing, kerning, tagging and compression are switched off,
		// encryption is switched on, and the given scopes are assigned to y.
		DocumentState childState = state.Duplicate();
		childState.annotations = null;
		childState.useHinting = false;
		childState.useSmoothing = false;
		childState.useKerning = false;
		childState.isTagged = false;
		childState.isEncrypted = true;
		childState.isCompressed = false;
		childState.y = scopes;
		this.layout.ComputeLayout(childState);
		((LinkedNode)this.layout).SetBounds(new Bounds(0.0, 0.0, ((LinkedNode)this).GetBounds().U(), this.layout.HasChildren() ? this.layout.GetPreviousSiblingInOwner().GetBounds().y() : 0.0));
	}
	protected void ArrangeChildren(RootGroup group, StrokeStyle2 stroke) {
		TrackCollection tracks = group.FillStyleValue().jnn();
		// Level 0 takes the columns from the tracks: equal widths when tracks.Z() is true,
		// otherwise one column per track. Any other level makes that many equal columns.
		if (stroke.Level() == 0) {
			if (tracks.Z()) {
				// Gaps are taken off before dividing. A width of 100, a gap of 5 and 3 tracks give
				// (100 - 10) / 3 = 30, with columns at offsets 0, 35 and 70.
				double width = (((LinkedNode)this).GetBounds().U() - tracks.khq() * (tracks.Count - 1)) / tracks.Count;
				double offset = 0.0;
				for (int index = 0; index < tracks.Count; index++) {
					MidlineRenderer column = new MidlineRenderer(this);
					this.AppendChild(column);
					((LinkedNode)column).SetBounds(new Bounds(offset, 0.0, width, 0.0));
					offset += width + tracks.khq();
				}
				return;
			}
			double position = 0.0;
			foreach (LayoutMetrics metrics in tracks) {
				MidlineRenderer column = new MidlineRenderer(this);
				this.AppendChild(column);
				((LinkedNode)column).SetBounds(new Bounds(position, 0.0, metrics.Descent(), 0.0));
				// The next column starts after this track's Descent, used as its width, plus its
				// Ascent, used as the gap.
				position += metrics.Descent() + metrics.Ascent();
			}
			return;
		}
		double gap = tracks.khq();
		int count = stroke.Level();
		double columnWidth = (((LinkedNode)this).GetBounds().U() - gap * (count - 1)) / count;
		double left = 0.0;
		for (int index = 0; index < count; index++) {
			MidlineRenderer column = new MidlineRenderer(this);
			this.AppendChild(column);
			((LinkedNode)column).SetBounds(new Bounds(left, 0.0, columnWidth, 0.0));
			left += columnWidth + gap;
		}
	}
	public override void RenderChildren(RenderContext context, PaintState state, AffineMatrix transform) {
		// Nothing is drawn unless some ancestor is a ClippedLayer.
		if (this.GetAncestors(false).FirstOrDefault<ClippedLayer>() == null) {
			return;
		}
		transform = transform.Clone();
		// The translation by this node's bounds Z and C applies to both the wrapper and the base
		// children, so both draw at this node's position.
		transform.Translate(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C());
		this.layout.RenderChildren(context, state, transform);
		base.RenderChildren(context, state, transform);
	}
}
