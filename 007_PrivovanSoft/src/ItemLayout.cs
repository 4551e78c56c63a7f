/*
 * Holds the layout settings for a shape's content (alignment, padding, direction, justification,
 * auto-layout, enabled flag) and a ScopeList context built from the owning shape. Measure builds a
 * fresh DocumentState, gives a NodeWrapper bounds equal to the available size minus padding and
 * the owner's line width, and lays it out. When auto-layout is off it lays the node out a second
 * time. It then adjusts the bounds for the justification mode and writes the resulting outer size
 * back through the ref parameter. Arrange takes a laid-out NodeWrapper and a size of the kind
 * Measure returns, builds a transform for the direction, scales the node in Stretch mode, and
 * renders its children.
 */
using System;
using System.Collections.Generic;

internal sealed class ItemLayout
{
	private Alignment7 alignment;

	private Margins padding;

	private AnchorMode border;

	private EwKind style;

	private bool autoLayout;

	private FontWeight2 direction;

	private Justification justification;

	private bool enabled;

	private ScopeList context;

	internal ItemLayout(DrawableShape owner)
	{
		// The context is bound to the owning shape with no node kinds; Measure and Arrange read
		// the shape back from it through context.Z().
		context = new ScopeList(owner, Array.Empty<NodeKind>());
		// Defaults are Top alignment, auto-layout on, Horizontal direction, Fixed justification
		// and enabled. Border and style are not set here and keep their enum defaults.
		SetAlignment(Alignment7.Top);
		SetAutoLayout(true);
		// The padding goes through SetPadding, so the inch margins are clamped like any other
		// value.
		SetPadding(new Margins(0.1, 0.05, 0.1, 0.05, UnitKind.Inch));
		SetDirection(FontWeight2.Horizontal);
		SetJustification(Justification.Fixed);
		SetEnabled(true);
	}

	public Alignment7 GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(Alignment7 value)
	{
		alignment = value;
	}

	public Margins GetPadding()
	{
		return padding;
	}

	public void SetPadding(Margins value)
	{
		// Each of the four components is clamped at zero, so a padding of -0.2 is stored as 0.
		padding = new Margins((double?)Math.Max(0.0, value.Z()), (double?)Math.Max(0.0, value.C()), (double?)Math.Max(0.0, value.u()), (double?)Math.Max(0.0, value.y()));
	}

	public AnchorMode GetBorder()
	{
		return border;
	}

	public void SetBorder(AnchorMode value)
	{
		border = value;
	}

	public EwKind GetStyle()
	{
		return style;
	}

	public void SetStyle(EwKind value)
	{
		style = value;
	}

	public bool IsAutoLayout()
	{
		return autoLayout;
	}

	public void SetAutoLayout(bool value)
	{
		autoLayout = value;
	}

	public FontWeight2 GetDirection()
	{
		return direction;
	}

	public void SetDirection(FontWeight2 value)
	{
		direction = value;
	}

	public Justification GetJustification()
	{
		return justification;
	}

	public void SetJustification(Justification value)
	{
		justification = value;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public ScopeList GetContext()
	{
		return context;
	}

	internal NodeWrapper Measure(PaintState state, ref SizeD size)
	{
		// The shaper is disposed when Measure returns, so it serves only this layout pass as the
		// state's filter.
		using (TextShaper shaper = new TextShaper())
		{
			// Every call gets new caches, so no glyph, pattern or style entries carry over between
			// measurements. The isTagged flag is the inverse of auto-layout.
			DocumentState layoutState = new DocumentState
			{
				root = state.iqp,
				resources = state.u,
				navigation = state.C,
				outlines = state.y,
				pages = state.U,
				y = GetContext(),
				fonts = state.b,
				useKerning = false,
				isTagged = !IsAutoLayout(),
				isEncrypted = true,
				useHinting = false,
				useSmoothing = false,
				glyphMaps = new Dictionary<OrderedItemList, AngleValue[]>(),
				patterns = new Dictionary<FlagValueSet, Border2[]>(),
				shadings = new Dictionary<BoundNode, PageRequest>(),
				brushes = new Dictionary<BoundNode, TextStyle>(),
				textStyles = new Dictionary<BoundNode, OptionalSettings>(),
				layers = new Dictionary<BoundNode, NullableSettingsSet>(),
				markers = new Dictionary<BoundNode, StyleOptions>(),
				gradients = new Dictionary<BoundNode, RenderOptions4>(),
				filter = shaper
			};
			NodeWrapper target = new NodeWrapper(null);
			DocumentSettings settings = (context.Z() as DrawableShape).Paint();
			// The line width is settings.Scale() unless settings.Owner().dkFgZ() is true, in which
			// case it is zero. It is taken off the available space and added back to the final
			// size.
			double lineWidth = ((!settings.Owner().dkFgZ()) ? settings.Scale() : 0.0);
			if (GetDirection() == FontWeight2.Horizontal)
			{
				// The width is constrained only for auto-layout or Stretch and is otherwise 0. The
				// height is constrained only for Fixed or Stretch. Example: size.u() = 2,
				// padding.Z() = padding.u() = 0.1 and line width 0.02 give a width of 1.78,
				// clamped at 0.
				double width = ((IsAutoLayout() || GetJustification() == Justification.Stretch) ? Math.Max(0.0, size.u() - padding.Z() - padding.u() - lineWidth) : 0.0);
				double height = ((GetJustification() == Justification.Fixed || GetJustification() == Justification.Stretch) ? Math.Max(0.0, size.Z() - padding.C() - padding.y() - lineWidth) : 0.0);
				((LinkedNode)target).SetBounds(new Bounds(0.0, 0.0, width, height));
			}
			else
			{
				// In the rotated directions the axes swap: the width comes from size.Z() with
				// padding.C()/padding.y(), and the height from size.u() with
				// padding.Z()/padding.u().
				double width = ((IsAutoLayout() || GetJustification() == Justification.Stretch) ? Math.Max(0.0, size.Z() - padding.C() - padding.y() - lineWidth) : 0.0);
				double height = ((GetJustification() == Justification.Fixed || GetJustification() == Justification.Stretch) ? Math.Max(0.0, size.u() - padding.Z() - padding.u() - lineWidth) : 0.0);
				((LinkedNode)target).SetBounds(new Bounds(0.0, 0.0, width, height));
			}
			target.ComputeLayout(layoutState);
			// Without auto-layout, the first pass only finds the natural width. The node is then
			// narrowed to it, keeps its height, and is laid out again.
			if (!IsAutoLayout())
			{
				double naturalWidth = ((LinkedNode)target).GetDefaultValue();
				((LinkedNode)target).SetBounds(new Bounds(0.0, 0.0, naturalWidth, ((LinkedNode)target).GetBounds().b()));
				layoutState.isTagged = false;
				layoutState.isEncrypted = true;
				// The context is reassigned and the first child invalidated so the repeat pass
				// starts from the same context and does not reuse the earlier child layout.
				layoutState.y = GetContext();
				target.InvalidateFirstChild();
				target.ComputeLayout(layoutState);
			}
			switch (GetJustification())
			{
			case Justification.AutoSize:
			{
				// AutoSize keeps the laid-out width, takes the height from the content extent, and
				// sets both axes of size to those bounds plus padding and line width.
				Bounds extent = target.ComputeExtent();
				((LinkedNode)target).SetBounds(new Bounds(0.0, 0.0, ((LinkedNode)target).GetBounds().U(), extent.b()));
				if (GetDirection() == FontWeight2.Horizontal)
				{
					Bounds bounds = ((LinkedNode)target).GetBounds();
					size = new SizeD(bounds.U() + padding.Z() + padding.u() + lineWidth, bounds.b() + padding.C() + padding.y() + lineWidth);
				}
				else
				{
					Bounds bounds = ((LinkedNode)target).GetBounds();
					// In the rotated directions the node's height feeds the first size axis and
					// its width the second.
					size = new SizeD(bounds.b() + padding.Z() + padding.u() + lineWidth, bounds.U() + padding.C() + padding.y() + lineWidth);
				}
				break;
			}
			case Justification.Stretch:
			{
				double minX = double.MaxValue;
				double minY = double.MaxValue;
				double maxX = double.MinValue;
				double maxY = double.MinValue;
				// The span comes from the target's ancestors. LayoutItem2 nodes widen the Z()..u()
				// range and PageLayoutEngine nodes widen the C()..y() range, each measured against
				// the target.
				foreach (LinkedNode node in target.GetAncestors(true))
				{
					if (node is LayoutItem2)
					{
						Bounds itemBounds = node.Z((LayoutNode2 item) => item == target);
						minX = Math.Min(minX, itemBounds.Z());
						maxX = Math.Max(maxX, itemBounds.u());
					}
					else if (node is PageLayoutEngine)
					{
						Bounds itemBounds = node.Z((LayoutNode2 item) => item == target);
						minY = Math.Min(minY, itemBounds.C());
						maxY = Math.Max(maxY, itemBounds.y());
					}
				}
				// The bounds from before the resize are kept because size is derived from that
				// earlier width, not from the stretched one.
				Bounds previous = ((LinkedNode)target).GetBounds();
				((LinkedNode)target).SetBounds(new Bounds(0.0, 0.0, maxX - minX, maxY - minY));
				layoutState.isEncrypted = true;
				layoutState.y = GetContext();
				target.InvalidateFirstChild();
				// A third pass lays out the content inside the stretched bounds.
				target.ComputeLayout(layoutState);
				if (GetDirection() == FontWeight2.Horizontal)
				{
					// Only one axis of size changes; the other keeps the size the caller passed
					// in.
					size = new SizeD(previous.U() + padding.Z() + padding.u() + lineWidth, size.Z());
				}
				else
				{
					size = new SizeD(size.u(), previous.U() + padding.C() + padding.y() + lineWidth);
				}
				break;
			}
			case Justification.Fixed:
			{
				Bounds extent = target.ComputeExtent();
				// Fixed caps the height at the content extent. Example: assigned height 2 and
				// extent 1.2 give a height of 1.2.
				double height = Math.Min(((LinkedNode)target).GetBounds().b(), extent.b());
				double offset = 0.0;
				// Top keeps offset 0. With the example above, Bottom gives 2 - 1.2 = 0.8 and
				// Center gives 0.4.
				switch (GetAlignment())
				{
				case Alignment7.Bottom:
					offset = ((LinkedNode)target).GetBounds().b() - height;
					break;
				case Alignment7.Center:
					offset = (((LinkedNode)target).GetBounds().b() - height) / 2.0;
					break;
				}
				((LinkedNode)target).SetBounds(new Bounds(0.0, offset, ((LinkedNode)target).GetBounds().U(), height));
				if (GetDirection() == FontWeight2.Horizontal)
				{
					size = new SizeD(((LinkedNode)target).GetBounds().U() + padding.Z() + padding.u() + lineWidth, size.Z());
				}
				else
				{
					size = new SizeD(size.u(), ((LinkedNode)target).GetBounds().U() + padding.C() + padding.y() + lineWidth);
				}
				break;
			}
			}
			return target;
		}
	}

	internal void Arrange(RenderContext renderContext, PaintState state, NodeWrapper node, SizeD size, AffineMatrix transform)
	{
		// The matrix is cloned so the rotations and translations below do not alter the caller's
		// transform.
		transform = transform.Clone();
		DocumentSettings settings = (context.Z() as DrawableShape).Paint();
		// Half of the line width is used so content starts inside the stroke drawn around the
		// shape.
		double halfWidth = ((!settings.Owner().dkFgZ()) ? (settings.Scale() / 2.0) : 0.0);
		switch (GetDirection())
		{
		// Rotate270 turns -90 degrees and Rotate90 turns +90. Each then translates by the padding,
		// the half line width and the node's bounds C(), which Fixed alignment may have offset.
		case FontWeight2.Rotate270:
			transform.Rotate(-90.0);
			transform.Translate(-size.Z() + padding.y() + halfWidth, padding.Z() + halfWidth + ((LinkedNode)node).GetBounds().C());
			break;
		case FontWeight2.Rotate90:
			transform.Rotate(90.0);
			transform.Translate(padding.C() + halfWidth, (0.0 - size.u()) + padding.u() + halfWidth + ((LinkedNode)node).GetBounds().C());
			break;
		case FontWeight2.Horizontal:
			transform.Translate(padding.Z() + halfWidth, padding.C() + halfWidth + ((LinkedNode)node).GetBounds().C());
			break;
		}
		Margins inner = ((LinkedNode)node).GetDefaultValue();
		Bounds bounds = ((LinkedNode)node).GetBounds();
		// The four corners of the node's bounds, widened by the node's own margins, are handed to
		// aWFgZ with the transform before the children render. The parameterless aWFgZ call
		// follows rendering.
		Point2D[] corners = new Point2D[4]
		{
			new Point2D(0.0 - inner.Z(), 0.0 - inner.C()),
			new Point2D(bounds.U() + inner.Z() + inner.u(), 0.0 - inner.C()),
			new Point2D(bounds.U() + inner.Z() + inner.u(), bounds.b() + inner.C() + inner.y()),
			new Point2D(0.0 - inner.Z(), bounds.b() + inner.C() + inner.y())
		};
		if (GetJustification() == Justification.Stretch)
		{
			Bounds fitted = ((GetDirection() == FontWeight2.Horizontal) ? new Bounds(0.0, 0.0, Math.Max(0.0, size.u() - padding.Z() - padding.u() - halfWidth), Math.Max(0.0, size.Z() - padding.C() - padding.y() - halfWidth)) : new Bounds(0.0, 0.0, Math.Max(0.0, size.Z() - padding.C() - padding.y() - halfWidth), Math.Max(0.0, size.u() - padding.Z() - padding.u() - halfWidth)));
			// Scaling happens only when all four dimensions are positive, which rules out division
			// by zero. Example: a fitted width of 3 over a bounds width of 1.5 gives an x scale of
			// 2.
			if (fitted.U() * bounds.U() * fitted.b() * bounds.b() > 0.0)
			{
				transform.Scale(fitted.U() / bounds.U(), fitted.b() / bounds.b());
			}
			((LinkedNode)node).SetBounds(fitted);
		}
		renderContext.aWFgZ(corners, transform);
		node.RenderChildren(renderContext, state, transform);
		renderContext.aWFgZ();
	}
}
