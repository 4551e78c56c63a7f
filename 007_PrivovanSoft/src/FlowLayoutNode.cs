/*
 * Lays out and paints the block for one ControlNode. The constructor caches its TextStyle and edge
 * array, taken from the state caches by the control's PrimaryLink(). ComputeLayout runs first. It
 * merges top and bottom edges with neighbouring ControlNodes that have equal borders and indent,
 * and stores the spacing in margins. It places the node either from Metadata() values or from
 * style values, then appends LayoutContainer2 children until one stops returning Continue and
 * calls UpdateBounds. When Metadata().nlp() holds, a LayoutBlock per control is kept in
 * state.annotations, and chains of controls with the same layout share and shift those blocks.
 * RenderChildren later reads edges, margins, the merged flags and savedBounds to draw fill,
 * borders and guide lines.
 */
using System;
using System.Linq;

internal sealed class FlowLayoutNode : LayoutNode2
{
    /// <summary>
    /// The tree node this layout node stands for; Node returns it, and every style, border and
    /// metadata lookup starts from it.
    /// </summary>
    private readonly ControlNode control;

    /// <summary>
    /// Bounds saved at the end of ComputeLayout when an annotation block already existed;
    /// RenderChildren puts them back before drawing.
    /// </summary>
    private Bounds savedBounds;

    /// <summary>
    /// Set together with savedBounds and never cleared here, so the restore in RenderChildren only
    /// happens after that ComputeLayout branch ran.
    /// </summary>
    private bool hasSavedBounds;

    /// <summary>
    /// Style fetched once in the constructor and returned by the hiding GetBounds(); spacing,
    /// indent and flag values all come from it.
    /// </summary>
    private TextStyle style;

    /// <summary>
    /// Space around the node: ComputeLayout stores top spacing as the second value and bottom
    /// spacing as the fourth, and UpdateBounds adds its y() to the height of a node with flagged
    /// children.
    /// </summary>
    private Margins margins;

    /// <summary>
    /// Edge array from the patterns cache. RenderChildren treats indexes 0 to 3 as left, top, right
    /// and bottom, and ComputeLayout also reads and writes index 4, so the array needs at least
    /// five entries.
    /// </summary>
    private Border2[] edges;

    /// <summary>
    /// True when ComputeLayout merged the top edge into the preceding ControlNode; RenderChildren
    /// then starts the box at 0 instead of below the top margin.
    /// </summary>
    private bool mergedTop;

    /// <summary>
    /// True when the bottom edge was merged with the following ControlNode; RenderChildren then
    /// draws to the full height without the bottom-margin adjustment.
    /// </summary>
    private bool mergedBottom;

    /// <summary>
    /// Holds one shared instance and lazily filled static delegates. Each call site does `field ??
    /// (field = Instance.Method)`, so each method group becomes a delegate once and is reused on
    /// later layouts.
    /// </summary>
    [Serializable]
    private sealed class PredicateCache
    {
        public static readonly PredicateCache Instance = new PredicateCache();

        public static Func<LayoutContainer2, bool> ChildSelectedPredicate;

        public static Func<LinkedNode, bool> IndexedChildPredicate;

        public static Predicate<LayoutNode2> LayoutNodePredicate;

        public static Func<Border2, bool> EmptyEdgePredicate;

        public static Func<Border2, bool> NoEdgeKindPredicate;

        public static Func<NodeAxis, bool> SpecialMarkerPredicate;

        public static Func<TreeNode2, bool> LinkTargetPredicate;

        public static Func<TreeNode2, bool> LinkNodePredicate;

        public static Func<LinkedNode, double> MeasureSelector;

        public static Predicate<LayoutNode2> WrapperNodePredicate;

        public static Func<LinkedNode, bool> WrapperElementPredicate;

        public static Func<TreeNode2, bool> LinkEndpointPredicate;

        public static Func<AngleValue, bool> SpecialLinePredicate;

        public static Predicate<LayoutNode2> WrapperBoxPredicate;

        public static Func<LinkedNode, bool> TerminalPredicate;

        public static Func<LinkedNode, bool> TerminalAltPredicate;

        public static Func<LinkedNode, bool> MarkerWithFlagPredicate;

        public static Func<LayoutContainer2, string> ChildDescriber;

        /// <summary>
        /// Used by HasFlaggedChildren; the result is whatever child.GetBounds() yields for a
        /// LayoutContainer2.
        /// </summary>
        internal bool IsSelected(LayoutContainer2 child)
        {
            return child.GetBounds();
        }

        internal bool IsIndexedChild(LinkedNode node)
        {
            return node is LayoutItem2;
        }

        /// <summary>
        /// Passed to the bounds lookup in ApplyBorderRules that decides whether a compressed image
        /// entry is skipped.
        /// </summary>
        internal bool IsWrapper(LayoutNode2 node)
        {
            return node is BlockLayout;
        }

        /// <summary>
        /// Applied to this control's fresh edge array in HasSameBorders; HasNoEdgeKind does the
        /// same test on the other control's array.
        /// </summary>
        internal bool IsEmptyEdge(Border2 edge)
        {
            return edge.Z() == EdgeKind.None;
        }

        internal bool HasNoEdgeKind(Border2 edge)
        {
            return edge.Z() == EdgeKind.None;
        }

        /// <summary>
        /// Used by ComputeLayout: a control whose Context2() holds a FieldNode or ControlDefinition
        /// is not skipped inside a GroupLayout2.
        /// </summary>
        internal bool IsSpecialMarker(NodeAxis node)
        {
            return node is FieldNode || node is ControlDefinition;
        }

        /// <summary>
        /// Used with Ancestors(false): a node under any DrawableShape takes the flow branch instead
        /// of the Metadata() branch.
        /// </summary>
        internal bool IsLinkTarget(TreeNode2 node)
        {
            return node is DrawableShape;
        }

        internal bool IsLinkNode(TreeNode2 node)
        {
            return node is DrawableShape;
        }

        /// <summary>
        /// Selector for Children().Max, giving the widest child value u() when the frame value u()
        /// is 0.
        /// </summary>
        internal double GetMeasure(LinkedNode node)
        {
            return node.GetBounds().u();
        }

        /// <summary>
        /// Used to fill LayoutBlock.Body, so either a BlockLayout or a GroupShape ancestor can
        /// supply the body bounds.
        /// </summary>
        internal bool IsWrapperOrBox(LayoutNode2 node)
        {
            return node is BlockLayout || node is GroupShape;
        }

        internal bool IsWrapperElement(LinkedNode node)
        {
            return node is BlockLayout;
        }

        internal bool IsLinkEndpoint(TreeNode2 node)
        {
            return node is DrawableShape;
        }

        /// <summary>
        /// Only tabs of AngleUnit.Bar get the vertical line drawn in RenderChildren.
        /// </summary>
        internal bool IsSpecialLine(AngleValue tab)
        {
            return tab.Z() == AngleUnit.Bar;
        }

        internal bool IsWrapperBox(LayoutNode2 node)
        {
            return node is BlockLayout;
        }

        internal bool IsTerminal(LinkedNode node)
        {
            // Callers filter with this, so a node that is not a PageLayoutEngine is skipped.
            return node is PageLayoutEngine && ((PageLayoutEngine)node).HasChildren();
        }

        internal bool IsTerminalSecondary(LinkedNode node)
        {
            return node is PageLayoutEngine && ((PageLayoutEngine)node).HasChildren();
        }

        /// <summary>
        /// Selects anchored ContainerElements, whose owners can widen the result of
        /// GetDefaultValue.
        /// </summary>
        internal bool IsMarkerWithFlag(LinkedNode node)
        {
            return node is ContainerElement && ((ContainerElement)node).HasAnchor();
        }

        internal string DescribeChild(LayoutContainer2 child)
        {
            return child.ToString();
        }
    }

    /// <summary>
    /// The style and edges are fetched from state.brushes and state.patterns keyed by
    /// control.PrimaryLink(), so nodes for the same link share cache entries; both merge flags
    /// start false.
    /// </summary>
    public FlowLayoutNode(LayoutNode2 owner, ControlNode control, DocumentState state)
        : base(owner)
    {
        this.control = control;
        style = CacheExtensions.GetOrCreate<TextStyle>((BoundNode)control.PrimaryLink(), state.brushes);
        edges = CacheExtensions.GetCachedWcArray(control.PrimaryLink().mcx(), state.patterns);
        mergedTop = (mergedBottom = false);
    }

    public override TreeNode2 Node
    {
        get
        {
            return control;
        }
    }

    /// <summary>
    /// Hides the inherited GetBounds with `new`, so which method runs depends on the static type:
    /// plain GetBounds() here returns the TextStyle, while ((LinkedNode)this).GetBounds() returns
    /// the geometric Bounds. Casts throughout this class pick the geometric one.
    /// </summary>
    public new TextStyle GetBounds()
    {
        return style;
    }

    /// <summary>
    /// True only for a later fragment whose previous sibling in the owner is itself split; the
    /// first fragment, with no previous sibling, is never split.
    /// </summary>
    public override bool IsSplit
    {
        get
        {
            return base.GetPreviousSiblingInOwner() != null && base.GetPreviousSiblingInOwner().IsSplit;
        }
    }

    /// <summary>
    /// Cast&lt;LayoutContainer2&gt; throws InvalidCastException if any child is of another type;
    /// UpdateBounds uses the result to choose between keeping and clearing its edges.
    /// </summary>
    public bool HasFlaggedChildren()
    {
        return Children().Cast<LayoutContainer2>().Any(PredicateCache.ChildSelectedPredicate ?? (PredicateCache.ChildSelectedPredicate = PredicateCache.Instance.IsSelected));
    }

    /// <summary>
    /// Two controls count as the same layout only if both have Metadata().nlp() true and equal
    /// nll().jsr(), nlm().mad() and Z().u(). For example, jsr 10, mad 20 and u 300 on both gives
    /// true, while u 300 against 310 gives false. A null or non-ControlNode argument gives false,
    /// which ends the chain walks in ComputeLayout.
    /// </summary>
    public bool HasSameLayoutAs(TreeNode2 node)
    {
        ControlNode other = node as ControlNode;
        bool result;
        if (other == null || !control.Metadata().nlp() || !other.Metadata().nlp())
        {
            result = false;
        }
        else if (other.Metadata().nll().jsr() != control.Metadata().nll().jsr())
        {
            result = false;
        }
        else if (other.Metadata().nlm().mad() != control.Metadata().nlm().mad())
        {
            result = false;
        }
        else
        {
            result = !(other.Metadata().Z().u() != control.Metadata().Z().u());
        }
        return result;
    }

    public override Margins GetDefaultSize()
    {
        return margins;
    }

    public override void SetDefaultValue(Margins value)
    {
        margins = value;
    }

    public Border2[] GetEdges()
    {
        return edges;
    }

    /// <summary>
    /// Walks all LayoutItem2 descendants. Anchored ContainerElements mark their annotation block
    /// Placed. Other items that pass IsPublicAccess and whose parent container has a default
    /// Context2() update the first matching entry in state.images.
    /// </summary>
    public void ApplyBorderRules(DocumentState state)
    {
        foreach (LayoutItem2 item in EnumerateAll(false).Where(PredicateCache.IndexedChildPredicate ?? (PredicateCache.IndexedChildPredicate = PredicateCache.Instance.IsIndexedChild)))
        {
            // The annotations null check is part of this condition, so with no annotations an
            // anchored element falls through to the IsPublicAccess test below.
            if ((object)item is ContainerElement && (((ContainerElement)(object)item).HasAnchor() && state.annotations != null))
            {
                LayoutBlock block;
                if (state.annotations.TryGetValue((CacheKey2)(((LinkedNode)item).Node as SceneNode2), out block))
                {
                    block.Header = EntryState.Placed;
                }
            }
            else if (item.IsPublicAccess())
            {
                ContainerElement2 container = (ContainerElement2)((LinkedNode)item).Node.ParentOwner();
                if (container.Context2() == default)
                {
                    // FirstOrDefault returns the first image entry whose Source.C is this
                    // container, or null, in which case nothing changes.
                    CellValueInfo info = state.images.FirstOrDefault(delegate (CellValueInfo x)
                    {
                        return x.Source.C == container;
                    });
                    if (info != null)
                    {
                        // In compressed mode the entry is locked, and items whose wrapper bounds
                        // y() reach the content area's C() are skipped with continue, so their
                        // Destination keeps its value.
                        if (state.isCompressed)
                        {
                            info.IsLocked = true;
                            Bounds bounds = Z(PredicateCache.LayoutNodePredicate ?? (PredicateCache.LayoutNodePredicate = PredicateCache.Instance.IsWrapper));
                            if (bounds.y() >= ((LinkedNode)state.navigation.GetContentArea()).GetBounds().C())
                            {
                                continue;
                            }
                        }
                        // Only a New destination is promoted; Placed or other states are left
                        // unchanged.
                        if (info.Destination == EntryState.New)
                        {
                            info.Destination = EntryState.Placed;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fixes final bounds after children are laid out. With flagged children, the last Bounds value
    /// becomes the previous sibling's y() plus margins.y(), so a previous sibling in the owner must
    /// exist. Without them, edges, merge flags, margins and height are all reset to zero values.
    /// </summary>
    public void UpdateBounds(DocumentState state)
    {
        if (HasFlaggedChildren())
        {
            // A split node loses its bottom edge and bottom margin, so the bottom border is drawn
            // only on the last fragment.
            if (IsSplit)
            {
                edges[3] = Border2.U;
                margins = new Margins(margins.Z(), margins.C(), margins.u(), new double?(0.0));
            }
            SetBounds(new Bounds(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C(), ((LinkedNode)this).GetBounds().U(), base.GetPreviousSiblingInOwner().GetBounds().y() + GetDefaultSize().y()));
        }
        else
        {
            // A new array of the same length holds default Border2 values, which replaces the
            // cached array for this node only.
            edges = new Border2[edges.Length];
            bool flag;
            mergedBottom = (flag = false);
            mergedTop = flag;
            margins = new Margins(new double?(0.0));
            SetBounds(new Bounds(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C(), ((LinkedNode)this).GetBounds().U(), 0.0));
        }
        // Under isTagged the width grows to the widest child: own U() 200 with children u() 150
        // and 230 gives 230. A narrower child never shrinks it.
        if (state.isTagged)
        {
            double width = ((LinkedNode)this).GetBounds().U();
            foreach (LayoutContainer2 child in Children())
            {
                width = Math.Max(width, ((LinkedNode)child).GetBounds().u());
            }
            SetBounds(new Bounds(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C(), width, ((LinkedNode)this).GetBounds().b()));
        }
    }

    /// <summary>
    /// Compares min(Opacity, Opacity + Padding) and Height between the two styles. A negative
    /// Padding lowers the first value: Opacity 20 with Padding -10 gives 10, while Padding 5 still
    /// gives 20. Both values must match exactly.
    /// </summary>
    private bool HasSameIndent(ControlNode other, DocumentState state)
    {
        TextStyle dc = CacheExtensions.GetOrCreate<TextStyle>((BoundNode)other.PrimaryLink(), state.brushes);
        double num = Math.Min(style.Opacity.Value, style.Opacity.Value + style.Padding.Value);
        double num2 = style.Height.Value;
        double num3 = Math.Min(dc.Opacity.Value, dc.Opacity.Value + dc.Padding.Value);
        double num4 = dc.Height.Value;
        return num == num3 && num2 == num4;
    }

    /// <summary>
    /// Fetches both edge arrays fresh from state.patterns rather than reading the edges field. When
    /// this control's array is all None and the other's is too, the result is false, so two
    /// borderless controls never merge.
    /// </summary>
    private bool HasSameBorders(ControlNode other, DocumentState state)
    {
        Border2[] array = CacheExtensions.GetCachedWcArray(control.PrimaryLink().mcx(), state.patterns);
        Border2[] array2 = CacheExtensions.GetCachedWcArray(other.PrimaryLink().mcx(), state.patterns);
        bool result;
        if (array.All(PredicateCache.EmptyEdgePredicate ?? (PredicateCache.EmptyEdgePredicate = PredicateCache.Instance.IsEmptyEdge)))
        {
            if (array2.All(PredicateCache.NoEdgeKindPredicate ?? (PredicateCache.NoEdgeKindPredicate = PredicateCache.Instance.HasNoEdgeKind)))
            {
                result = false;
                return result;
            }
        }
        // Compares index by index over this control's length, so the other array must be at least
        // as long.
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] != array2[i])
            {
                result = false;
                return result;
            }
        }
        result = true;
        return result;
    }

    /// <summary>
    /// Bottom spacing against the neighbour from Siblings(false). It is 0 when Pinned and both
    /// share the same mcw() object. A Bold style gives a fixed 14 or 5, chosen by
    /// Context2().jkn().C(); otherwise Spacing is returned.
    /// </summary>
    private double GetBottomSpacing()
    {
        if (control.Siblings(false) != null)
        {
            if (GetBounds().Pinned.Value && (object)control.Siblings(false).PrimaryLink().mcw() == control.PrimaryLink().mcw())
            {
                return 0.0;
            }
            if (GetBounds().Bold.Value)
            {
                double num = ((TreeNode2)control).Context2().jkn().C() ? 14 : 5;
                ElementNode2 j = ((ElementNode2)control).Siblings(false);
                // The fixed amount is kept unless both neighbours agree and both
                // TertiaryLink().C() are true; in that case the spacing collapses to 0.
                if (j != null && (j != control.Siblings(false) || !control.TertiaryLink().C() || !control.Siblings(false).TertiaryLink().C()))
                {
                    return num;
                }
                return 0.0;
            }
            else
            {
                return GetBounds().Spacing.Value;
            }
        }
        else
        {
            // With no neighbour, a Bold style gives 0 and any other style gives Spacing.
            if (!GetBounds().Bold.Value)
            {
                return GetBounds().Spacing.Value;
            }
            return 0.0;
        }
    }

    /// <summary>
    /// Top spacing against the neighbour from Descendants(false), mirroring GetBottomSpacing but
    /// using Italic and Margin for this node.
    /// </summary>
    private double GetTopSpacing()
    {
        if (control.Descendants(false) != null)
        {
            if (GetBounds().Pinned.Value && (object)control.Descendants(false).PrimaryLink().mcw() == control.PrimaryLink().mcw())
            {
                return 0.0;
            }
            ElementNode2 j = ((ElementNode2)control).Descendants(false);
            double num = ((TreeNode2)control).Context2().jkn().C() ? 14 : 5;
            // When the neighbour is not a SequenceNode, only the excess over its own bottom
            // spacing is added. Margin 12 against the neighbour's Spacing 8 gives 4, and against
            // 15 gives 0, so the larger of the two gaps wins instead of both being added.
            if (j != null && !(j is SequenceNode))
            {
                double val = GetBounds().Italic.Value ? ((control.TertiaryLink().C() && control.Descendants(false).TertiaryLink().C()) ? 0.0 : num) : GetBounds().Margin.Value;
                TextStyle dc = (TextStyle)((BoundNode)control.Descendants(false).PrimaryLink()).ClearBinding();
                double val2 = dc.Bold.Value ? ((control.Descendants(false).TertiaryLink().C() && control.TertiaryLink().C()) ? 0.0 : num) : dc.Spacing.Value;
                return Math.Max(0.0, val - val2);
            }
            if (!GetBounds().Italic.Value)
            {
                return GetBounds().Margin.Value;
            }
            // An Italic node whose neighbour is a SequenceNode gets the fixed 14 or 5; an Italic
            // node without one gets 0.
            if (j != null)
            {
                return num;
            }
            return 0.0;
        }
        else
        {
            if (!GetBounds().Italic.Value)
            {
                return GetBounds().Margin.Value;
            }
            return 0.0;
        }
    }

    /// <summary>
    /// Lays out one fragment. Early exits come first, then edge merging and spacing, then placement
    /// from Metadata() or from style. Children are then laid out in repeated LayoutContainer2s, and
    /// NoFit, Relayout, Break or Continue is returned to the caller.
    /// </summary>
    public override LayoutResult ComputeLayout(DocumentState state)
    {
        LayoutBlock block = null;
        // An empty last control with kerning, no outlines and a non-null pages.C() takes no space.
        // It gets zero height at the previous sibling's y() across the owner's width and returns
        // Break.
        if (state.useKerning && state.outlines == null && state.pages.C() != null && !control.HasMatchingChild(false) && ((ElementNode2)control).Siblings(true) == null)
        {
            SetBounds(new Bounds(0.0, (GetPreviousSiblingInOwner() != null) ? GetPreviousSiblingInOwner().GetBounds().y() : 0.0, ((LinkedNode)GetOwner()).GetBounds().U(), 0.0));
            return LayoutResult.Break;
        }
        // A Hidden first fragment under kerning is removed from the tree and reported as
        // BreakBefore, unless the state is linearized.
        if (!state.isLinearized && state.useKerning && GetBounds().Hidden.Value && IsFirstFragment)
        {
            Remove();
            return LayoutResult.BreakBefore;
        }
        // Inside a GroupLayout2 after a LayoutNode, a last control with no matching child and no
        // special marker is not laid out at all.
        if (GetOwner() is GroupLayout2 && GetPreviousSiblingInOwner() != null && GetPreviousSiblingInOwner() is LayoutNode && ((ElementNode2)control).Siblings(true) == null && !control.HasMatchingChild(false) && !control.Context2().Any(PredicateCache.SpecialMarkerPredicate ?? (PredicateCache.SpecialMarkerPredicate = PredicateCache.Instance.IsSpecialMarker)))
        {
            return LayoutResult.Continue;
        }
        // A continuation fragment never shows a top edge; a first fragment drops it only when
        // merged with an equal previous ControlNode.
        if (!IsFirstFragment)
        {
            edges[1] = Border2.U;
        }
        else if (control.Previous() is ControlNode)
        {
            ControlNode previous = (ControlNode)control.Previous();
            if (HasSameBorders(previous, state) && HasSameIndent(previous, state))
            {
                edges[1] = Border2.U;
                mergedTop = true;
            }
        }
        // When merging with the next ControlNode, the bottom edge is replaced by edges[4]. In
        // every other case edges[4] is cleared, so the bottom edge is kept.
        if (((TreeNode2)control).Next() is ControlNode)
        {
            ControlNode next = (ControlNode)((TreeNode2)control).Next();
            if (HasSameBorders(next, state) && HasSameIndent(next, state))
            {
                edges[3] = edges[4];
                mergedBottom = true;
            }
            else
            {
                edges[4] = Border2.U;
            }
        }
        else
        {
            edges[4] = Border2.U;
        }
        double topSpace = 0.0;
        // Top space goes only to the first fragment, and only when it follows a sibling in the
        // owner, has no previous sibling, is Hidden under kerning, or outlines are set. Spacing 4
        // with top-edge u() 1 and y() 2 gives 7.
        if (IsFirstFragment && (GetPreviousSiblingInOwner() != null || GetPreviousSibling() == null || (state.useKerning && GetBounds().Hidden.Value) || state.outlines != null))
        {
            topSpace = GetTopSpacing() + edges[1].u() + edges[1].y();
        }
        // The bottom space always applies: bottom spacing plus the bottom edge's u() and y(),
        // after any merge changed that edge.
        double bottomSpace = GetBottomSpacing() + edges[3].u() + edges[3].y();
        margins = new Margins(new double?(0.0), new double?(topSpace), new double?(0.0), new double?(bottomSpace));
        // This branch places the node from Metadata() values and applies only when nlp() is true,
        // there are no outlines and no DrawableShape ancestor exists. The same test recurs below.
        if (control.Metadata().nlp() && state.outlines == null && !Node.Ancestors(false).Any(PredicateCache.LinkTargetPredicate ?? (PredicateCache.LinkTargetPredicate = PredicateCache.Instance.IsLinkTarget)))
        {
            // A control whose block is already Finalized cannot be placed again.
            if (state.annotations != null && state.annotations.TryGetValue((CacheKey2)control, out block) && block.Header == EntryState.Finalized)
            {
                return LayoutResult.NoFit;
            }
            if (block == null)
            {
                LayoutBlock previousBlock;
                // A control continuing a chain of the same layout starts from the previous
                // control's unfinalized block: its Footer's Z() and y() and its U() width, with
                // zero height, so it stacks below.
                if (GetPreviousSiblingInOwner() != null && HasSameLayoutAs(GetPreviousSiblingInOwner().Node) && state.annotations != null && state.annotations.TryGetValue((CacheKey2)(GetPreviousSiblingInOwner().Node as ControlNode), out previousBlock) && previousBlock.Header != EntryState.Finalized)
                {
                    SetBounds(new Bounds(previousBlock.Footer.Z(), previousBlock.Footer.y(), previousBlock.Footer.U(), 0.0));
                }
                else
                {
                    double left = 0.0;
                    double top = 0.0;
                    FW horizontal = control.Metadata().nll();
                    // Each alignment kind is tested in turn and a match overwrites left or top.
                    // Page kinds subtract the navigation's default size: jsr() 100 with navigation
                    // Z() 72 gives left 28. Paragraph adds mad() to the previous sibling's y().
                    if (horizontal.jsq() == AlignmentKind.Column)
                    {
                        horizontal = control.Metadata().nll();
                        left = horizontal.jsr();
                    }
                    Zq vertical = control.Metadata().nlm();
                    if (vertical.mac() == Fill.Paragraph)
                    {
                        top = ((GetPreviousSiblingInOwner() != null) ? GetPreviousSiblingInOwner().GetBounds().y() : 0.0);
                        double previousBottom = top;
                        vertical = control.Metadata().nlm();
                        top = previousBottom + vertical.mad();
                    }
                    horizontal = control.Metadata().nll();
                    if (horizontal.jsq() == AlignmentKind.Margin)
                    {
                        horizontal = control.Metadata().nll();
                        left = horizontal.jsr();
                    }
                    vertical = control.Metadata().nlm();
                    if (vertical.mac() == Fill.Margin)
                    {
                        vertical = control.Metadata().nlm();
                        top = vertical.mad();
                    }
                    horizontal = control.Metadata().nll();
                    if (horizontal.jsq() == AlignmentKind.Page)
                    {
                        horizontal = control.Metadata().nll();
                        left = horizontal.jsr() - ((LinkedNode)state.navigation).GetDefaultSize().Z();
                    }
                    vertical = control.Metadata().nlm();
                    if (vertical.mac() == Fill.Page)
                    {
                        vertical = control.Metadata().nlm();
                        top = vertical.mad() - ((LinkedNode)state.navigation).GetDefaultSize().C();
                    }
                    double x2 = left;
                    double y3 = top;
                    SizeD size = control.Metadata().Z();
                    double x3 = size.u();
                    size = control.Metadata().Z();
                    SetBounds(new Bounds(x2, y3, x3, size.Z()));
                }
            }
            else
            {
                // A block found for this control is reused as is and marked Placed.
                block.Header = EntryState.Placed;
                SetBounds(block.Footer);
            }
        }
        else
        {
            // Flow placement under the previous sibling's y(), or 0 for the first. Wrap swaps
            // which style value sets the left side and which is subtracted on the right.
            double top = (GetPreviousSiblingInOwner() != null) ? GetPreviousSiblingInOwner().GetBounds().y() : 0.0;
            double left = GetBounds().Wrap.Value ? GetBounds().Height.Value : Math.Min(style.Opacity.Value, style.Opacity.Value + style.Padding.Value);
            if (state.isReadOnly)
            {
                SetBounds(new Bounds(left, top, 0.0, 0.0));
            }
            else
            {
                double right;
                if (!GetBounds().Wrap.Value)
                {
                    right = ((LinkedNode)GetOwner()).GetBounds().U() - GetBounds().Height.Value;
                }
                else
                {
                    right = ((LinkedNode)GetOwner()).GetBounds().U() - Math.Min(style.Opacity.Value, style.Opacity.Value + style.Padding.Value);
                }
                // Owner U() 500, no Wrap, Opacity 20, Padding -5 and Height 30 give left 15, right
                // 470 and width 455. The width never goes below 0.
                SetBounds(new Bounds(left, top, Math.Max(0.0, right - left), 0.0));
            }
        }
        // Children get a copy of the state. Under the Metadata() branch they run with isEncrypted
        // set and useAntialias cleared, and with isTagged when the frame value u() is 0, so
        // UpdateBounds then sizes the width to the children.
        DocumentState childState = state.Duplicate();
        Bounds initialBounds = ((LinkedNode)this).GetBounds();
        bool lastEmpty = false;
        int count = 0;
        if (control.Metadata().nlp() && state.outlines == null && !Node.Ancestors(false).Any(PredicateCache.LinkNodePredicate ?? (PredicateCache.LinkNodePredicate = PredicateCache.Instance.IsLinkNode)))
        {
            childState.isEncrypted = true;
            childState.useAntialias = false;
            SizeD frameSize = control.Metadata().Z();
            if (frameSize.u() == 0.0)
            {
                childState.isTagged = true;
            }
        }
        LayoutResult result;
        // Each pass appends a new LayoutContainer2 and lays it out with childState.y set to the
        // control's Context2(). count counts containers that were placed, and the loop runs only
        // while the container returns Continue.
        do
        {
            LayoutContainer2 container = new LayoutContainer2(this);
            AppendChild(container);
            childState.y = control.Context2();
            result = container.ComputeLayout(childState);
            // If the first container does not fit, a non-compressed layout gives up at once. A
            // compressed one restores the bounds from before the loop and still tries to place
            // what fit.
            if (result == LayoutResult.NoFit && count == 0)
            {
                if (!state.isCompressed)
                {
                    return LayoutResult.NoFit;
                }
                SetBounds(initialBounds);
            }
            // The flag passed to TryPlaceChildren is true when the container did not fit, except
            // for a first container in compressed mode.
            LayoutResult placement = container.TryPlaceChildren(state, result == LayoutResult.NoFit && (!state.isCompressed || count > 0));
            // Relayout is passed straight up so the caller can restart with the annotations
            // recorded so far.
            if (placement == LayoutResult.Relayout)
            {
                return placement;
            }
            if (placement == LayoutResult.NoFit || result == LayoutResult.NoFit)
            {
                if (count == 0 && !state.isCompressed)
                {
                    return LayoutResult.NoFit;
                }
                // A failing later container is removed, and lastEmpty records whether it was not
                // split; the Underline rule below uses that.
                if (count > 0)
                {
                    lastEmpty = !((LinkedNode)container).IsSplit;
                    ((LinkedNode)container).Remove();
                }
                result = LayoutResult.NoFit;
                break;
            }
            count++;
        }
        while (result == LayoutResult.Continue);
        if (result == LayoutResult.NoFit)
        {
            // Under compression, a fragment that placed at most two containers is closed with
            // Break, even when count is 0.
            if (count <= 2 && state.isCompressed)
            {
                UpdateBounds(state);
                return LayoutResult.Break;
            }
            if (GetBounds().Visible.Value && !state.isCompressed)
            {
                return LayoutResult.NoFit;
            }
            // With Underline, one container, or two where the last was not split, returns NoFit so
            // the whole node moves. With more than two, the previous sibling in the owner is
            // removed instead.
            if (GetBounds().Underline.Value)
            {
                if (count == 1 || (count == 2 && lastEmpty))
                {
                    return LayoutResult.NoFit;
                }
                if (count > 2 && lastEmpty)
                {
                    base.GetPreviousSiblingInOwner().Remove();
                }
            }
            UpdateBounds(state);
            return LayoutResult.Break;
        }
        UpdateBounds(state);
        // The first successful layout of a Metadata()-placed control records a LayoutBlock: Footer
        // is its own bounds and Body the bounds for IsWrapperOrBox. A zero frame width is first
        // replaced by the widest child.
        if (state.annotations != null && block == null && control.Metadata().nlp() && state.outlines == null)
        {
            if (control.Metadata().Z().u() == 0.0)
            {
                SetBounds(new Bounds(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C(), Children().Max(PredicateCache.MeasureSelector ?? (PredicateCache.MeasureSelector = PredicateCache.Instance.GetMeasure)), ((LinkedNode)this).GetBounds().b()));
            }
            LayoutBlock created = new LayoutBlock();
            created.Footer = new Bounds(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C(), ((LinkedNode)this).GetBounds().U(), ((LinkedNode)this).GetBounds().b());
            created.Body = Z(PredicateCache.WrapperNodePredicate ?? (PredicateCache.WrapperNodePredicate = PredicateCache.Instance.IsWrapperOrBox));
            state.annotations.Add((CacheKey2)control, created);
            // While the next control shares the layout, Continue lets the chain keep flowing
            // before any shifting is done.
            if (HasSameLayoutAs(((TreeNode2)control).Next()))
            {
                return LayoutResult.Continue;
            }
            BlockLayout wrapper = GetAncestors(false).FirstOrDefault(PredicateCache.WrapperElementPredicate ?? (PredicateCache.WrapperElementPredicate = PredicateCache.Instance.IsWrapperElement)) as BlockLayout;
            double shift = 0.0;
            // When the chain ends below the wrapper BlockLayout, every block in the chain is moved
            // up by the overflow. That overflow is capped by the first chain member's Footer.C():
            // wrapper b() 300 against own y() 340 gives 40, and a Footer.C() of 25 cuts it to 25.
            // Each block keeps its bottom because C() drops by the shift and b() grows by it.
            if (((LinkedNode)wrapper).GetBounds().b() < ((LinkedNode)this).GetBounds().y())
            {
                shift = ((LinkedNode)this).GetBounds().y() - ((LinkedNode)wrapper).GetBounds().b();
                ControlNode first;
                for (first = control; HasSameLayoutAs(first.Previous()); first = (first.Previous() as ControlNode))
                {
                }
                state.annotations.TryGetValue((CacheKey2)first, out created);
                shift = Math.Min(shift, created.Footer.C());
                ControlNode current = control;
                do
                {
                    state.annotations.TryGetValue((CacheKey2)current, out created);
                    created.Footer = new Bounds(created.Footer.Z(), created.Footer.C() - shift, created.Footer.U(), created.Footer.b() + shift);
                    created.Body = new Bounds(created.Body.Z(), created.Body.C() - shift, created.Body.U(), created.Body.b() + shift);
                    current = current.Previous() as ControlNode;
                }
                while (HasSameLayoutAs(current));
            }
            // Relayout is returned after a block is first recorded, so the next pass finds it and
            // takes the reuse branch.
            return LayoutResult.Relayout;
        }
        // On the reuse pass the real bounds are kept aside and the node collapses to zero size at
        // the previous sibling's y(), so it takes no flow space; RenderChildren restores the kept
        // bounds.
        if (state.annotations != null && block != null && control.Metadata().nlp() && state.outlines == null)
        {
            savedBounds = new Bounds(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C(), ((LinkedNode)this).GetBounds().U(), ((LinkedNode)this).GetBounds().b());
            hasSavedBounds = true;
            SetBounds(new Bounds(0.0, (GetPreviousSiblingInOwner() != null) ? GetPreviousSiblingInOwner().GetBounds().y() : 0.0, 0.0, 0.0));
        }
        // A Break that leaves the node at or past the owner's b() stays a Break. The exception is
        // that Continue is still returned when the following control is the last one with no
        // matching child and no outlines exist. Under isEncrypted, or when the node ends above the
        // owner's b(), Break becomes Continue.
        if (result == LayoutResult.Break)
        {
            if (!state.isEncrypted && ((LinkedNode)this).GetBounds().y() >= ((LinkedNode)GetOwner()).GetBounds().b())
            {
                ControlNode following = ((ElementNode2)control).Siblings(true) as ControlNode;
                if (following != null && state.outlines == null && ((ElementNode2)following).Siblings(true) == null && !following.HasMatchingChild(false))
                {
                    return LayoutResult.Continue;
                }
                return LayoutResult.Break;
            }
            return LayoutResult.Continue;
        }
        return result;
    }

    /// <summary>
    /// Strokes one edge along the given points. Nil and None kinds, edges whose oiz().mao() is true
    /// and zero u() widths draw nothing. The colour falls back to Color.fkt when oiz().map() is
    /// true, and dash styles follow the edge kind, with unlisted kinds drawn solid.
    /// </summary>
    public static void DrawEdge(RenderContext context, AffineMatrix transform, Point2D[] points, Border2 edge)
    {
        if (edge.Z() == EdgeKind.Nil || edge.Z() == EdgeKind.None || (edge.oiz().mao() || edge.u() == 0.0))
        {
            return;
        }
        DocumentSettings pen = new DocumentSettings(edge.oiz().map() ? Color.fkt : edge.oiz());
        pen.SetScale(edge.u());
        switch (edge.Z())
        {
            case EdgeKind.Dotted:
                pen.SetHeaderStyle(DashStyle.Dot);
                break;
            case EdgeKind.Dashed:
                pen.SetHeaderStyle(DashStyle.Dash);
                break;
            case EdgeKind.DashDot:
            case EdgeKind.DashDotStroked:
                pen.SetHeaderStyle(DashStyle.DashDot);
                break;
            case EdgeKind.DashDotDot:
                pen.SetHeaderStyle(DashStyle.DashDotDot);
                break;
            default:
                pen.SetHeaderStyle(DashStyle.Solid);
                break;
        }
        context.aWFgZ(points, pen, null, transform);
    }

    public override void RenderChildren(RenderContext context, PaintState state, AffineMatrix transform)
    {
        // The bounds saved by ComputeLayout are restored only under the same conditions that led
        // to saving them, with state.y standing in for outlines.
        if (hasSavedBounds && control.Metadata().nlp() && state.y == null && !Node.Ancestors(false).Any(PredicateCache.LinkEndpointPredicate ?? (PredicateCache.LinkEndpointPredicate = PredicateCache.Instance.IsLinkEndpoint)))
        {
            SetBounds(savedBounds);
        }
        // Cloning keeps the translation below out of the caller's matrix; shifted refers to the
        // clone, so the translation also applies to every later draw through transform.
        transform = transform.Clone();
        AffineMatrix shifted = transform;
        Bounds zw = ((LinkedNode)this).GetBounds();
        double x = zw.Z();
        zw = ((LinkedNode)this).GetBounds();
        shifted.Translate(x, zw.C());
        Border2 leftEdge = GetEdges()[0];
        Border2 topEdge = GetEdges()[1];
        Border2 rightEdge = GetEdges()[2];
        Border2 bottomEdge = GetEdges()[3];
        // The left and right sides sit outside the content by each edge's C() plus its u() width.
        double left = -leftEdge.C() - leftEdge.u();
        zw = ((LinkedNode)this).GetBounds();
        double right = zw.U() + rightEdge.C() + rightEdge.u();
        double num3;
        // The top starts below the top margin, less the top edge's values, unless the top was
        // merged and the previous sibling is also a FlowLayoutNode. In that case it starts at 0 so
        // the two boxes join.
        if (!mergedTop || !(GetPreviousSiblingInOwner() is FlowLayoutNode))
        {
            Margins own = GetDefaultSize();
            num3 = own.C() - topEdge.C() - topEdge.u();
        }
        else
        {
            num3 = 0.0;
        }
        double top = num3;
        double num5;
        // The bottom mirrors the top: own b() minus the bottom margin plus the bottom edge's
        // values, or plain b() when merged with a following FlowLayoutNode.
        if (!mergedBottom || !(GetNextSiblingInOwner() is FlowLayoutNode))
        {
            zw = ((LinkedNode)this).GetBounds();
            double height = zw.b();
            Margins own = GetDefaultSize();
            num5 = height - own.y() + bottomEdge.C() + bottomEdge.u();
        }
        else
        {
            zw = ((LinkedNode)this).GetBounds();
            num5 = zw.b();
        }
        double bottom = num5;
        Color fill = GetBounds().Direction.Value;
        // The fill is inset by each edge's u() width and is skipped when the Direction colour's
        // mao() or map() is true.
        if (!fill.mao() && !fill.map())
        {
            Point2D[] array = new Point2D[]
            {
                new Point2D(left + leftEdge.u(), top),
                new Point2D(right - rightEdge.u(), top),
                new Point2D(right - rightEdge.u(), bottom - bottomEdge.u()),
                new Point2D(left + leftEdge.u(), bottom - bottomEdge.u())
            };
            context.aWFgZ(array, null, (ChainBuilder)new ChainBuilder().ForkWith(fill), transform);
        }
        // Each edge is stroked along its centre line, offset by half its u() width from the box
        // side, so a wide border stays inside the computed box.
        FlowLayoutNode.DrawEdge(context, transform, new Point2D[]
        {
            new Point2D(left + leftEdge.u() / 2.0, top),
            new Point2D(left + leftEdge.u() / 2.0, bottom)
        }, leftEdge);
        FlowLayoutNode.DrawEdge(context, transform, new Point2D[]
        {
            new Point2D(left, top + topEdge.u() / 2.0),
            new Point2D(right, top + topEdge.u() / 2.0)
        }, topEdge);
        FlowLayoutNode.DrawEdge(context, transform, new Point2D[]
        {
            new Point2D(right - rightEdge.u() / 2.0, top),
            new Point2D(right - rightEdge.u() / 2.0, bottom)
        }, rightEdge);
        FlowLayoutNode.DrawEdge(context, transform, new Point2D[]
        {
            new Point2D(left, bottom - bottomEdge.u() / 2.0),
            new Point2D(right, bottom - bottomEdge.u() / 2.0)
        }, bottomEdge);
        // Each Bar tab of the control gets a thin line (pen scale 0.5) at its nen() position
        // across the node's full height.
        foreach (AngleValue tab in control.PrimaryLink().mcy().Where(PredicateCache.SpecialLinePredicate ?? (PredicateCache.SpecialLinePredicate = PredicateCache.Instance.IsSpecialLine)))
        {
            DocumentSettings tabPen = new DocumentSettings(Color.fkt);
            tabPen.SetScale(0.5);
            context.aWFgZ(new Point2D[]
            {
                new Point2D(tab.nen(), 0.0),
                new Point2D(tab.nen(), ((LinkedNode)this).GetBounds().b())
            }, tabPen, null, transform);
        }
        // The guide line sits at half the page margin's Z(), relative to the wrapper box's Z(). It
        // is drawn only when iqp.b() is true, D and t are false, and the weight and control-mode
        // checks pass.
        if (state.iqp.b() && !state.D && !state.t && ((state.y == null || state.y.mmf().U == FontWeight2.Normal) && (control.IsModeOne() || control.Range() || control.Next() || control.IsModeThree())))
        {
            Bounds wrapperBounds = Z(PredicateCache.WrapperBoxPredicate ?? (PredicateCache.WrapperBoxPredicate = PredicateCache.Instance.IsWrapperBox));
            Margins pageMargins = ((LinkedNode)state.C).GetDefaultSize();
            double guideX = pageMargins.Z() / 2.0 - wrapperBounds.Z();
            DocumentSettings guidePen = new DocumentSettings(Color.k);
            guidePen.SetScale(1.0);
            context.aWFgZ(new Point2D[]
            {
                new Point2D(guideX, 0.0),
                new Point2D(guideX, ((LinkedNode)this).GetBounds().b())
            }, guidePen, null, transform);
        }
        base.RenderChildren(context, state, transform);
    }

    /// <summary>
    /// Two fragments match when the nodes before the last PageLayoutEngine with children, in each
    /// previous container, are the same object. Enumerable.Last throws InvalidOperationException
    /// when no such engine exists.
    /// </summary>
    public override bool IsEquivalentTo(LinkedNode node)
    {
        FlowLayoutNode other = (FlowLayoutNode)node;
        PageLayoutEngine last = (base.GetPreviousSiblingInOwner() as LayoutContainer2).Children().Last(PredicateCache.TerminalPredicate ?? (PredicateCache.TerminalPredicate = PredicateCache.Instance.IsTerminal)) as PageLayoutEngine;
        PageLayoutEngine otherLast = (((LayoutNode2)other).GetPreviousSiblingInOwner() as LayoutContainer2).Children().Last(PredicateCache.TerminalAltPredicate ?? (PredicateCache.TerminalAltPredicate = PredicateCache.Instance.IsTerminalSecondary)) as PageLayoutEngine;
        return (object)((LayoutNode2)last).GetPreviousSiblingInOwner().Node == ((LayoutNode2)otherLast).GetPreviousSiblingInOwner().Node;
    }

    public override void ConnectTo(LinkedNode node)
    {
        base.ConnectTo(node);
        FlowLayoutNode other = (FlowLayoutNode)node;
        // The cast to LayoutNode2 binds to the inherited GetBounds, not the TextStyle one, so the
        // other node's geometric bounds are what gets passed.
        base.GetPreviousSiblingInOwner().ConnectTo(((LayoutNode2)other).GetBounds());
    }

    /// <summary>
    /// Starts from own u() plus style Height and raises it to the owner nvl().u() of any anchored
    /// ContainerElement, so anchored content can only widen the result.
    /// </summary>
    public override double GetDefaultValue()
    {
        double num = ((LinkedNode)this).GetBounds().u() + GetBounds().Height.Value;
        foreach (ContainerElement element in EnumerateAll(false).Where(PredicateCache.MarkerWithFlagPredicate ?? (PredicateCache.MarkerWithFlagPredicate = PredicateCache.Instance.IsMarkerWithFlag)))
        {
            num = Math.Max(num, (((LinkedNode)element).Node as SceneNode2).GetOwner().nvl().u());
        }
        return num;
    }

    /// <summary>
    /// Joins the ToString text of each LayoutContainer2 child in order; other children are ignored
    /// by OfType.
    /// </summary>
    public override string ToString()
    {
        return string.Concat(Children().OfType<LayoutContainer2>().Select(PredicateCache.ChildDescriber ?? (PredicateCache.ChildDescriber = PredicateCache.Instance.DescribeChild)));
    }
}
