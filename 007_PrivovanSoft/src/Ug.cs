/*
 * Holds unrelated document-engine pieces: a layout pass that walks a node tree and builds layout
 * children, style and resource value holders, binary and metafile records, a byte-counting stream,
 * an XML reader helper, and a component-plane decoder that feeds decoded row groups to an output
 * buffer. NodeWrapper.ComputeLayout drives layout: it descends and climbs through the document
 * tree, lets each created child lay itself out, then trims trailing layout children. PlaneDecoder
 * must be reset through SetState before Decode is called, because SetState picks which of the
 * three decode paths Decode runs. The other types mostly store values and have no required call
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

/// <summary>
/// Layout node that walks the document content below a starting point, creating one layout child
/// per ControlNode or SequenceNode it meets.
/// </summary>
internal class NodeWrapper : LayoutNode2 {
    public NodeWrapper(LayoutNode2 source) : base(source) {
    }
    /// <summary>
    /// Has no content of its own and reports the value of its owner, which must be a LinkedNode;
    /// with no owner it returns null.
    /// </summary>
    public override TreeNode2 GetDefaultValue() {
        if (GetOwner() != null) {
            return ((LinkedNode)GetOwner()).GetDefaultValue();
        }
        return null;
    }
    /// <summary>
    /// With no node from Unlink, returns true when the first child collection of this node's value
    /// holds a ControlNode or SequenceNode at any depth. A value that is not a ContainerNode4 gives
    /// false. With a node, returns true if that node reports true or its element still has a
    /// following sibling.
    /// </summary>
    public override bool GetDefaultSize() {
        LinkedNode child = this.Unlink();
        if (child == null) {
            ChildCollection2 children = ((LinkedNode)this).GetDefaultValue() is ContainerNode4 container ? System.Linq.Enumerable.First<ChildCollection2>(container.z8FgZ()) : null;
            if (children != null) {
                return System.Linq.Enumerable.Any<TreeNode2>(children.GetDescendants(true), (TreeNode2 node) => node is ControlNode || node is SequenceNode);
            } else {
                return false;
            }
        } else {
            return child.GetDefaultSize() || (child.GetDefaultValue() as ElementNode2).Siblings(true) != null;
        }
    }
    /// <summary>
    /// Works on a copy of the state, so changes to y, encoding and the flags made while walking
    /// never reach the caller's state.
    /// </summary>
    public override LayoutResult ComputeLayout(DocumentState state) {
        DocumentState current = state.Duplicate();
        TreeNode2 node;
        LayoutResult result;
        LinkedNode child = this.Unlink();
        // Resumes from the node given by Unlink. If that node reports GetDefaultSize true, its own
        // element is laid out again; otherwise the walk starts at the element after it. With no
        // such node the walk starts at the first element of the current collection.
        if (child != null) {
            current.y = child.GetDefaultValue().Parent();
            node = child.GetDefaultSize() ? child.GetDefaultValue() : child.GetDefaultValue().Next();
        } else {
            node = System.Linq.Enumerable.FirstOrDefault<ElementNode2>((System.Collections.Generic.IEnumerable<ElementNode2>)current.y);
        }
        // Result 0 is kept if the walk ends before any layout child reports a result.
        result = (LayoutResult)0;
        while (true) {
            // Each ControlNode gets a FlowLayoutNode and each SequenceNode gets a LayoutNode. The
            // child is appended before it lays itself out, so the result can be read from the
            // child list.
            if (node is ControlNode || node is SequenceNode) {
                ControlNode control = node as ControlNode;
                LinkedNode layout;
                if (control == null) {
                    layout = new LayoutNode(this, (SequenceNode)node, current);
                } else {
                    layout = new FlowLayoutNode(this, control, current);
                }
                this.AppendChild(layout);
                result = layout.ComputeLayout(current);
                // Result 5 ends the whole layout at once, skipping the trimming and border passes
                // below.
                if (result == (LayoutResult)5) {
                    return (LayoutResult)5;
                }
                if (result == (LayoutResult)0 || result == (LayoutResult)1 || result == (LayoutResult)2) {
                    break;
                }
                // Result 4 calls pQFgZ on the child just added, then stops as if the result were
                // 0.
                if (result == (LayoutResult)4) {
                    layout.pQFgZ();
                    result = (LayoutResult)0;
                    break;
                }
                // Any other result moves on to the next sibling. Both flags are cleared so they
                // apply only to the first node laid out.
                current.isLinearized = false;
                current.isCompressed = false;
                node = node.Next();
            } else if (node is ContainerNode4) {
                if (node is FlattenedRuns) {
                    current.encoding = (EncodingKind)((int)current.encoding | 8);
                }
                current.y = System.Linq.Enumerable.First<ChildCollection2>((node as ContainerNode4).z8FgZ());
                node = System.Linq.Enumerable.FirstOrDefault<ElementNode2>((System.Collections.Generic.IEnumerable<ElementNode2>)current.y);
            } else {
                if (!(current.y.GetOwner() is ElementNode2)) {
                    break;
                }
                if (current.y.GetOwner() is FlattenedRuns) {
                    current.encoding = (EncodingKind)((int)current.encoding & -9);
                }
                node = current.y.GetOwner().Next();
                current.y = current.y.GetOwner().Parent();
            }
        }
        // Trims trailing layout children after the walk. Each pass looks at the node from
        // GetPreviousSiblingInOwner, which is either a FlowLayoutNode or a LayoutNode; any other
        // kind ends trimming.
        while (true) {
            FlowLayoutNode flow = this.GetPreviousSiblingInOwner() as FlowLayoutNode;
            if (flow != null) {
                ControlNode control = (ControlNode)((LinkedNode)flow).GetDefaultValue();
                // Trimming applies only when the flow's bounds flag y is true and the flow does
                // not report GetDefaultSize. It also needs the control to have a following sibling
                // that is not a hidden control.
                if (!flow.GetBounds().y.Value || ((LinkedNode)flow).GetDefaultSize()) {
                    break;
                }
                ElementNode2 sibling = ((ElementNode2)control).Siblings(true);
                if (sibling == null) {
                    break;
                }
                SequenceNode sequence = sibling as SequenceNode;
                // For a sequence sibling, the next control is the first kind-3 node of its first
                // item, or none when the sequence is empty. A plain sibling is cast directly to
                // ControlNode.
                ControlNode nextControl = sequence != null ? sequence.Items().Count > 0 ? System.Linq.Enumerable.FirstOrDefault<TreeNode2>(sequence.Items()[0].Select(true, new NodeKind[]{ (NodeKind)3 })) as ControlNode : null : (ControlNode)sibling;
                if (nextControl != null && CacheExtensions.GetOrCreate<TextStyle>((BoundNode)nextControl.PrimaryLink(), state.brushes).Hidden.Value) {
                    break;
                }
                // When bounds flag C is false, a flow with at least four children drops one or two
                // trailing children depending on flag v. With two or three children and v false it
                // drops one. Bounds are then recomputed and trimming ends.
                if (!flow.GetBounds().C.Value) {
                    int count = System.Linq.Enumerable.Count<LinkedNode>(flow.Children());
                    if (count >= 4) {
                        if (flow.GetBounds().v.Value) {
                            ((LayoutNode2)flow).GetPreviousSiblingInOwner().GetPreviousSiblingInOwner().pQFgZ();
                        } else {
                            ((LayoutNode2)flow).GetPreviousSiblingInOwner().pQFgZ();
                        }
                        flow.UpdateBounds(state);
                        break;
                    }
                    if (count >= 2 && !flow.GetBounds().v.Value) {
                        ((LayoutNode2)flow).GetPreviousSiblingInOwner().pQFgZ();
                        flow.UpdateBounds(state);
                        break;
                    }
                }
                // While GetBounds does not return the same object as the trailing node, that node
                // is removed and the check repeats on the new trailing node.
                if ((object)this.GetBounds() != (object)this.GetPreviousSiblingInOwner()) {
                    this.GetPreviousSiblingInOwner().pQFgZ();
                    continue;
                }
                LayoutGroup group = System.Linq.Enumerable.FirstOrDefault<LayoutGroup>(System.Linq.Enumerable.OfType<LayoutGroup>((System.Collections.IEnumerable)((LinkedNode)this).GetAncestors(false)));
                // Invalidation is skipped when there is no LayoutGroup ancestor, or when that
                // group has nothing before it and the state has no outlines or is linearized. The
                // same test appears again in the sequence branch.
                if (group == null || (((LinkedNode)group).GetPreviousSiblingInOwner() == null && (state.outlines == null || state.isLinearized))) {
                    break;
                }
                this.InvalidateFirstChild();
                break;
            }
            LayoutNode sequenceLayout = this.GetPreviousSiblingInOwner() as LayoutNode;
            if (sequenceLayout == null) {
                break;
            }
            SequenceNode sequenceNode = (SequenceNode)((LinkedNode)sequenceLayout).GetDefaultValue();
            // Sequence layouts are trimmed only when they have children, their layout test oor is
            // false, and the sequence has a following sibling.
            if (!sequenceLayout.HasChildren() || sequenceNode.Layout().oor() || sequenceNode.Siblings(true) == null) {
                break;
            }
            bool removed = false;
            bool stopped = false;
            // Removes trailing GroupLayouts while their first FlowLayoutNode has bounds flag y
            // set. A group without such a flow stops trimming, and so does the group returned by
            // GetBounds when the layout has nothing before it and the LayoutGroup test fails.
            while (true) {
                GroupLayout groupLayout = ((LayoutNode2)sequenceLayout).GetPreviousSiblingInOwner() as GroupLayout;
                if (groupLayout == null) {
                    break;
                }
                FlowLayoutNode firstFlow = System.Linq.Enumerable.FirstOrDefault<FlowLayoutNode>(System.Linq.Enumerable.OfType<FlowLayoutNode>((System.Collections.IEnumerable)groupLayout.EnumerateAll(false)));
                if (firstFlow == null || !firstFlow.GetBounds().y.GetValueOrDefault(false)) {
                    stopped = true;
                    break;
                }
                if ((object)groupLayout == (object)((LayoutNode2)sequenceLayout).GetBounds() && ((LinkedNode)sequenceLayout).GetPreviousSiblingInOwner() == null) {
                    LayoutGroup group = System.Linq.Enumerable.FirstOrDefault<LayoutGroup>(System.Linq.Enumerable.OfType<LayoutGroup>((System.Collections.IEnumerable)((LinkedNode)this).GetAncestors(false)));
                    if (group == null || (((LinkedNode)group).GetPreviousSiblingInOwner() == null && (state.outlines == null || state.isLinearized))) {
                        stopped = true;
                        break;
                    }
                }
                ((LinkedNode)groupLayout).pQFgZ();
                removed = true;
            }
            if (stopped) {
                if (removed) {
                    ((GroupLayout)System.Linq.Enumerable.Last<LinkedNode>(sequenceLayout.Children())).GetAncestors(false);
                }
                break;
            }
            // An emptied sequence layout is removed entirely, and the outer loop then looks at the
            // new trailing node.
            if (!sequenceLayout.HasChildren()) {
                ((LinkedNode)sequenceLayout).pQFgZ();
            } else {
                ((GroupLayout)System.Linq.Enumerable.Last<LinkedNode>(sequenceLayout.Children())).GetAncestors(false);
            }
        }
        // Border rules run only for hinting or smoothing without outlines. They reach every
        // FlowLayoutNode below this node, including ones nested inside sequence layouts.
        if (state.useHinting || state.useSmoothing) {
            if (state.outlines == null) {
                foreach (LinkedNode flowNode in System.Linq.Enumerable.Where<LinkedNode>(this.EnumerateAll(false), (LinkedNode node) => node is FlowLayoutNode)) {
                    ((FlowLayoutNode)flowNode).ApplyBorderRules(state);
                }
            }
        }
        // Only results 1 and 2 are passed back. Every other value, including the 0 that result 4
        // became, is reported as 3.
        if (result != (LayoutResult)1 && result != (LayoutResult)2) {
            return (LayoutResult)3;
        }
        return result;
    }
}
/// <summary>
/// Pairs two optional angle nodes into a skew transform, where left drives the horizontal shear and
/// right the vertical.
/// </summary>
internal sealed class SkewPair : IStyleConverter, IAxisLike, INode {
    private readonly INode left = null;
    private readonly INode right = null;
    public SkewPair(INode left, INode right) {
        this.left = left;
        this.right = right;
    }
    /// <summary>
    /// When exactly one side is null, the kind string tells which side is present. Two present
    /// sides, or two identical references including both null, give CharSets.j.
    /// </summary>
    public string GetKind() {
        if (left != right) {
            if (left == null) {
                return CharSets.W;
            }
            if (right == null) {
                return CharSets.i;
            }
        }
        return CharSets.j;
    }
    public INode[] GetArguments() {
        return new INode[0];
    }
    /// <summary>
    /// Produces a one-name form when only one side is set and joins both names with a separator
    /// when both are set. For two identical references only the left name is used. Both null gives
    /// an empty name.
    /// </summary>
    public string GetFullName() {
        string name = left?.GetFullName() ?? string.Empty;
        if (left != right) {
            if (left == null) {
                name = right.GetFullName();
            } else {
                if (right != null) {
                    name = name + EmbeddedStrings.GetString(-1352013694) + right.GetFullName();
                }
            }
        }
        return StringUtil.mol(this.GetKind(), name);
    }
    public INode GetLeft() {
        return left;
    }
    public INode GetRight() {
        return right;
    }
    /// <summary>
    /// A side that is missing or not an Angle falls back to Angle.btw. Each side's value from u()
    /// goes through Math.Tan, and the two tangents become the second and fourth constructor
    /// arguments, with ones on the scale diagonal.
    /// </summary>
    public Matrix4x4 Convert(IRenderOptions options) {
        double skewX, skewY;
        System.Nullable<Angle> angle = left as System.Nullable<Angle>;
        skewX = System.Math.Tan(((angle.HasValue ? angle.Value : Angle.btw)).u());
        angle = right as System.Nullable<Angle>;
        skewY = System.Math.Tan(((angle.HasValue ? angle.Value : Angle.btw)).u());
        return new Matrix4x4(1d, skewX, 0d, skewY, 1d, 0d, 0d, 0d, 1d, 0d, 0d, 0d, 0d, 0d, 0d);
    }
}
/// <summary>
/// Element of kind 10 carrying a name, title and description. It has no child items or links of its
/// own.
/// </summary>
internal sealed class LabeledElement : ContainerNode3, DocumentTypeNode, CompletionOption, EventTarget, ITextSerializer, IVersioned {
    private string name;
    private string title;
    private string description;
    /// <summary>
    /// Name and title start as empty strings; description stays null until it is set.
    /// </summary>
    internal LabeledElement(DocumentContext context, string text) : base(context, text, (ElementKind)10, (ElementFlags2)0u) {
        this.SetName(string.Empty);
        this.SetTitle(string.Empty);
    }
    /// <summary>
    /// Scans the parent's child list from the end. After passing this element, it returns the first
    /// IMeasurable met, which is the closest preceding one; with no parent or no match it returns
    /// null.
    /// </summary>
    public IMeasurable GetPreviousSibling() {
        ContainerNode3 parent = this.U();
        if (parent != null) {
            bool found = false;
            for (int i = (parent.mvv()).bCFgZ() - 1; i >= 0; i--) {
                if ((object)parent.mvv()[i] == this) {
                    found = true;
                } else {
                    if (found && (object)parent.mvv()[i] is IMeasurable) {
                        return (IMeasurable)(object)parent.mvv()[i];
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Forward counterpart of GetPreviousSibling: it returns the closest IMeasurable after this
    /// element in the parent's list.
    /// </summary>
    public IMeasurable GetNextSibling() {
        ContainerNode3 parent = this.U();
        if (parent != null) {
            int count = (parent.mvv()).bCFgZ();
            bool found = false;
            for (int i = 0; i < count; i++) {
                if ((object)parent.mvv()[i] == this) {
                    found = true;
                } else {
                    if (found && (object)parent.mvv()[i] is IMeasurable) {
                        return (IMeasurable)(object)parent.mvv()[i];
                    }
                }
            }
        }
        return null;
    }
    public System.Collections.Generic.IEnumerable<cS> GetChildItems() {
        return System.Linq.Enumerable.Empty<cS>();
    }
    public System.Collections.Generic.IEnumerable<rC> GetChildLinks() {
        return System.Linq.Enumerable.Empty<rC>();
    }
    public string GetDisplayText() {
        return this.c0Fgu();
    }
    public string GetName() {
        return name;
    }
    public void SetName(string value) {
        name = value;
    }
    public string GetTitle() {
        return title;
    }
    public void SetTitle(string value) {
        title = value;
    }
    public string GetDescription() {
        return description;
    }
    public void SetDescription(string value) {
        description = value;
    }
    public void AttachItems(params CompletionOption[] items) {
        NodeOps.C((CompletionOption)this, items);
    }
    public void DetachItems(params CompletionOption[] items) {
        NodeOps.y((CompletionOption)this, items);
    }
    public void ReplaceItems(params CompletionOption[] items) {
        NodeOps.U((CompletionOption)this, items);
    }
    public void ClearItems() {
        NodeOps.Z((CompletionOption)this);
    }
    /// <summary>
    /// The three text fields are copied by hand before CopyTo, which copies the remaining base
    /// state, with children when deep is true.
    /// </summary>
    public override ContainerNode3 CloneNode(DocumentContext context, bool deep) {
        LabeledElement copy = new LabeledElement(context, this.GetDisplayText());
        copy.SetName(this.GetName());
        copy.SetTitle(this.GetTitle());
        copy.SetDescription(this.GetDescription());
        LabeledElement clone = copy;
        this.CopyTo((ContainerNode3)clone, context, deep);
        return clone;
    }
    /// <summary>
    /// Always null, so neither names nor aliases are resolved through this element.
    /// </summary>
    protected override string ResolveName(string value) {
        return null;
    }
    protected override string ResolveAlias(string value) {
        return null;
    }
}
/// <summary>
/// Static defaults for one property: label, resolver rule, default value node and display flags 0.
/// </summary>
internal static class DefaultValues2 {
    public static string DefaultLabel = StringTable.sg;
    public static IResolver DefaultFormat = RuleSets.NodeRuleAR;
    public static INode DefaultKey = PropertyDefaults.PropertyDefault098;
    public static DisplayMode2 DefaultFlags = (DisplayMode2)0;
}
/// <summary>
/// Named item whose caption lives in the shared property store under key I, not in a field.
/// </summary>
internal sealed class NamedItem2 : NodeBase3, OU, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed {
    public NamedItem2(DocumentContext context, string name = null) : base(context, KeyNames.kA, name, (ElementFlags2)0u) {
    }
    public string Caption4() {
        return PropertyStore.Z((NodeBase)this, PropertyKeys.I);
    }
    public void Caption3(string value) {
        PropertyStore.Z((NodeBase)this, PropertyKeys.I, value, false);
    }
}
/// <summary>
/// Fixed 16-byte record whose whole payload is a pair of unsigned integers read by the body.
/// </summary>
[RecordAttribute(y = RecordType.EMR_FORCEUFIMAPPING, U = 16u)]
internal sealed class RecordBlock : RecordBase5 {
    private UIntPairRecord body;
    public RecordBlock() {
        this.SetBody(new UIntPairRecord());
    }
    public UIntPairRecord GetBody() {
        return body;
    }
    public void SetBody(UIntPairRecord value) {
        body = value;
    }
    public override void ReadFields(BinaryReader reader) {
        this.GetBody().ReadFrom(reader);
    }
}
/// <summary>
/// Holds two names; the one-argument constructor uses the same name for both.
/// </summary>
internal sealed class NamePair {
    private string first = null;
    private string second = null;
    public NamePair(string first, string second) {
        this.SetFirst(first);
        this.SetSecond(second);
    }
    public NamePair(string name) : this(name, name) {
    }
    public string GetFirst() {
        return first;
    }
    public void SetFirst(string value) {
        first = value;
    }
    public string GetSecond() {
        return second;
    }
    public void SetSecond(string value) {
        second = value;
    }
    /// <summary>
    /// MemberwiseClone makes a shallow copy, which is enough here because both fields are immutable
    /// strings.
    /// </summary>
    internal NamePair Duplicate() {
        return (NamePair)this.MemberwiseClone();
    }
}
/// <summary>
/// Pass-through stream that runs every byte read or written through a Crc32, using it as both
/// checksum and byte counter. It can cap reads at a limit.
/// </summary>
internal sealed class CountingStream2 : Stream {
    private Stream inner;
    private Crc32 crc;
    /// <summary>
    /// A limit of 0 means reads are unlimited, and Length then throws.
    /// </summary>
    private long limit;
    public CountingStream2(Stream inner) {
        this.inner = inner;
        this.crc = new Crc32();
    }
    public CountingStream2(Stream inner, long limit) {
        this.inner = inner;
        this.crc = new Crc32();
        this.limit = limit;
    }
    public long GetBytesRead() {
        return this.crc.TotalBytes();
    }
    public int GetCounterState() {
        return this.crc.GetCrcValue();
    }
    /// <summary>
    /// Shortens each read so the total never passes the limit. For example, with a limit of 100 and
    /// 70 bytes already counted, a request for 50 reads at most 30, and any later read returns 0.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count) {
        int toRead = count;
        if (this.limit != 0L) {
            if (this.crc.TotalBytes() >= this.limit) {
                return 0;
            }
            long remaining = this.limit - this.crc.TotalBytes();
            if (remaining < count) {
                toRead = (int)remaining;
            }
        }
        // Only the bytes actually returned are counted, so a short read from the inner stream
        // keeps the count exact.
        int read = this.inner.Read(buffer, offset, toRead);
        if (read > 0) {
            this.crc.Update(buffer, offset, read);
        }
        return read;
    }
    /// <summary>
    /// Written bytes go into the same counter as read bytes, so Position and GetBytesRead report
    /// their combined total.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count) {
        if (count > 0) {
            this.crc.Update(buffer, offset, count);
        }
        this.inner.Write(buffer, offset, count);
    }
    public override bool CanRead {
        get {
            return this.inner.CanRead;
        }
    }
    public override bool CanSeek {
        get {
            return this.inner.CanSeek;
        }
    }
    public override bool CanWrite {
        get {
            return this.inner.CanWrite;
        }
    }
    public override void Flush() {
        this.inner.Flush();
    }
    public override long Length {
        get {
            if (this.limit == 0L) {
                throw new NotSupportedException();
            }
            return this.limit;
        }
    }
    /// <summary>
    /// Position is the counted byte total, and seeking is not supported.
    /// </summary>
    public override long Position {
        get {
            return this.crc.TotalBytes();
        }
        set {
            throw new NotSupportedException();
        }
    }
    public override long Seek(long offset, SeekOrigin origin) {
        throw new NotSupportedException();
    }
    public override void SetLength(long value) {
        throw new NotSupportedException();
    }
}
/// <summary>
/// XmlTextReader with helpers for walking the child elements of a named element.
/// </summary>
internal sealed class ElementReader : System.Xml.XmlTextReader {
    public ElementReader(Stream stream) : base(stream) {
        // Clearing the resolver stops the reader from fetching external entities or DTDs.
        this.XmlResolver = null;
    }
    /// <summary>
    /// Moves to the next start element inside the named element. Returns false if the reader is
    /// already at that element's end or an empty form of it, if it reaches that end first, or if
    /// the input runs out.
    /// </summary>
    public bool SkipToElement(string name) {
        if (this.IsElementEnd(name)) {
            return false;
        }
        while (this.Read()) {
            if (this.IsElementEnd(name)) {
                return false;
            }
            if (this.NodeType == System.Xml.XmlNodeType.Element) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Advances one node and converts that node's Value, so it expects to sit on the start tag of a
    /// simple text element.
    /// </summary>
    public object ReadValueAs(System.Type type) {
        this.Read();
        return System.Convert.ChangeType((object)this.Value, type);
    }
    /// <summary>
    /// True at an end tag with this name, or at an empty element with this name, since an empty
    /// element has no separate end tag.
    /// </summary>
    public bool IsElementEnd(string name) {
        return this.Name == name && ((this.NodeType == System.Xml.XmlNodeType.Element && this.IsEmptyElement) || this.NodeType == System.Xml.XmlNodeType.EndElement);
    }
    public string ReadNamedValue(string name) {
        return DataConvert.GetRequiredAttribute((System.Xml.XmlReader)this, name);
    }
}
/// <summary>
/// Plain holder for an embedded resource: bytes, names, type, description, source and up to two
/// signer nodes.
/// </summary>
internal sealed class ResourceInfo {
    private byte[] rawBytes = null;
    private string fileName = null;
    private string mimeType = null;
    private string contentId = null;
    private string descriptionText = null;
    private string sourceUrl = null;
    private SceneNode2 primarySigner = null;
    private SceneNode2 secondarySigner = null;
    internal ResourceInfo() {
        this.SetRawBytes((byte[])null);
        this.SetMimeType((string)null);
    }
    public byte[] GetRawBytes() {
        return rawBytes;
    }
    public void SetRawBytes(byte[] value) {
        rawBytes = value;
    }
    public string GetFileName() {
        return fileName;
    }
    public void SetFileName(string value) {
        fileName = value;
    }
    public string GetMimeType() {
        return mimeType;
    }
    public void SetMimeType(string value) {
        mimeType = value;
    }
    public string GetContentId() {
        return contentId;
    }
    public void SetContentId(string value) {
        contentId = value;
    }
    public string GetDescriptionText() {
        return descriptionText;
    }
    public void SetDescriptionText(string value) {
        descriptionText = value;
    }
    public string GetSourceUrl() {
        return this.sourceUrl;
    }
    public void SetSourceUrl(string value) {
        this.sourceUrl = value;
    }
    public SceneNode2 GetPrimarySigner() {
        return this.primarySigner;
    }
    /// <summary>
    /// A signer must be a root node whose owner is not a ReferencePair, otherwise ArgumentException
    /// is thrown. Null is accepted and clears the signer.
    /// </summary>
    public void SetPrimarySigner(SceneNode2 value) {
        this.primarySigner = value;
        if (value != null) {
            if (!value.IsRoot() || value.GetOwner() is ReferencePair) {
                throw new ArgumentException();
            }
        }
    }
    public SceneNode2 GetSecondarySigner() {
        return this.secondarySigner;
    }
    public void SetSecondarySigner(SceneNode2 value) {
        this.secondarySigner = value;
        if (value != null) {
            if (!value.IsRoot() || value.GetOwner() is ReferencePair) {
                throw new ArgumentException();
            }
        }
    }
    /// <summary>
    /// Content exists when there are non-empty bytes or a mime type that is not blank. A file name
    /// alone does not count.
    /// </summary>
    internal bool HasContent() {
        return (this.rawBytes != null && this.rawBytes.Length != 0) || !string.IsNullOrWhiteSpace(this.mimeType);
    }
}
/// <summary>
/// Four-byte record storing type, level, count and reserved, one byte each.
/// </summary>
[ProcessingAttribute(Priority = 4)]
internal sealed class BinaryRecord2 : VersionedRecord {
    private Pe type;
    private byte level = 0;
    private byte count = 0;
    private byte reserved = 0;
    public BinaryRecord2() {
    }
    public Pe GetType2() {
        return type;
    }
    public void SetType(Pe value) {
        type = value;
    }
    public byte GetLevel() {
        return level;
    }
    public void SetLevel(byte value) {
        level = value;
    }
    public byte GetCount() {
        return count;
    }
    public void SetCount(byte value) {
        count = value;
    }
    public byte GetReserved() {
        return this.reserved;
    }
    public void SetReserved(byte value) {
        this.reserved = value;
    }
    /// <summary>
    /// Fields are read in type, level, count, reserved order, and Write must keep the same order.
    /// </summary>
    public override void Read(BinaryReader reader) {
        this.SetType((Pe)reader.ReadByte());
        this.SetLevel(reader.ReadByte());
        this.SetCount(reader.ReadByte());
        this.SetReserved(reader.ReadByte());
    }
    public override void Write(BinaryWriter writer) {
        writer.Write((byte)this.GetType2());
        writer.Write(this.GetLevel());
        writer.Write(this.GetCount());
        writer.Write(this.GetReserved());
    }
    public override void AppendDescription(System.Text.StringBuilder builder) {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351787975) + this.GetType2().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351787618) + this.GetLevel().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351787665) + this.GetCount().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351787654) + this.GetReserved().ToString());
    }
}
/// <summary>
/// Static default name, names list, resolver rule, value node and display mode 8 for another
/// property.
/// </summary>
internal static class FieldDefaults {
    public static readonly string DefaultName = StringTable.fh;
    public static readonly string[] DefaultNames = new string[] { StringTable.Sh };
    public static readonly IResolver DefaultSetting = RuleSets.NodeRuleBN;
    public static INode DefaultKeyValue = PropertyDefaults.PropertyDefault130;
    public static readonly DisplayMode2 DefaultMode = (DisplayMode2)8;
}
/// <summary>
/// Fallback name, names, grouped resolver rule, value node and display mode 0.
/// </summary>
internal static class FallbackDefaults {
    public static string FallbackName = StringTable.E;
    public static string[] FallbackNames = new string[] { StringTable.G };
    public static IResolver FallbackSetting = QueryExtensions.AsGroup(RuleSets.NodeRuleE);
    public static INode FallbackKeyValue = PropertyDefaults.PropertyDefault011;
    public static DisplayMode2 FallbackMode = (DisplayMode2)0;
}
internal sealed partial class ContainerNode : TreeNode2, ContainerNode4, Context {
    /// <summary>
    /// Child list bound to this node as its context. SetChildList keeps that binding in step with
    /// the field.
    /// </summary>
    private ConfigurationState childList = null;
    public ContainerNode(DocumentModel document) : base(document) {
        this.cpv = new Dj(this);
        this.SetChildList(new ConfigurationState());
    }
    /// <summary>
    /// Both group constructors add each group in order to the single child collection set up by the
    /// base constructor.
    /// </summary>
    public ContainerNode(DocumentModel document, params GroupNode2[] groups) : this(document) {
        foreach (GroupNode2 group in groups) {
            this.Context2().Add(group);
        }
    }
    public ContainerNode(DocumentModel document, System.Collections.Generic.IEnumerable<GroupNode2> groups) : this(document) {
        foreach (GroupNode2 group in groups) {
            this.Context2().Add(group);
        }
    }
    public Dj Context2() {
        return cpv;
    }
    public override NodeKind CreateRange() {
        return (NodeKind)6;
    }
    public SequenceNode GetOwnerBlock() {
        return this.ParentOwner() as SequenceNode;
    }
    public CollectionResolver GetDefinition() {
        return (CollectionResolver)this.dne;
    }
    public ConfigurationState GetChildList() {
        return this.childList;
    }
    /// <summary>
    /// Rejects null and ignores reassigning the same list. Otherwise it unbinds the old list's
    /// context before binding the new one, so a list is never left pointing at this node after
    /// being replaced.
    /// </summary>
    public void SetChildList(ConfigurationState value) {
        if (value == null) {
            throw new ArgumentNullException();
        }
        if (value == this.childList) {
            return;
        }
        if (this.childList != null) {
            ((BoundNode)this.childList).SetContext((Context)null);
        }
        ((BoundNode)value).SetContext((Context)this);
        this.childList = value;
    }
    /// <summary>
    /// Exposes exactly one child collection, which is what layout code reads with First.
    /// </summary>
    System.Collections.Generic.IEnumerable<ChildCollection2> ContainerNode4.z8FgZ() {
        return new ChildCollection2[] { this.cpv };
    }
    /// <summary>
    /// Nested ContainerNodes go through the base insertion. Axis, element and group nodes are
    /// placed by the child collection. Anything else is moved in, starting at this node's range
    /// start when the given position belongs to another node.
    /// </summary>
    internal override TextSelection InsertChild(TreeNode2 node, NodePosition position) {
        if (node is ContainerNode) {
            return base.InsertChild(node, position);
        }
        if (node is NodeAxis || node is ElementNode2 || node is GroupNode2) {
            return this.Context2().GetAdjacentRange(node, position);
        }
        position = position.GetNode() != this ? this.Range().Start() : position;
        return this.MoveChild(node, position);
    }
    /// <summary>
    /// Copies the child list in every case. Groups are copied only when deep is true, each one
    /// through its own deep copy.
    /// </summary>
    protected override TreeNode2 CreateCopy(bool deep) {
        ContainerNode copy = new ContainerNode(base.Context2());
        copy.SetChildList(this.GetChildList().Clone());
        if (deep) {
            foreach (GroupNode2 group in this.Context2()) {
                copy.Context2().Add(group.Ancestors(true));
            }
        }
        return copy;
    }
    public ContainerNode Ancestors(bool deep) {
        return (ContainerNode)this.CreateCopy(deep);
    }
    /// <summary>
    /// Like CreateCopy, but the new node belongs to the resolver's target. The child list and
    /// groups are rebound through the resolver, so references point into the target.
    /// </summary>
    internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep) {
        ContainerNode copy = new ContainerNode(resolver.GetTarget());
        copy.SetChildList((ConfigurationState)this.GetChildList().Bind(resolver));
        if (deep) {
            foreach (GroupNode2 group in this.Context2()) {
                copy.Context2().Add((GroupNode2)group.CreateFragment(resolver, true));
            }
        }
        return copy;
    }
    /// <summary>
    /// Values are looked up through the owning SequenceNode only. With no owning block or no
    /// result, the type's default is returned.
    /// </summary>
    T1 Context.X8FgZ<T1>(BoundNode node, CacheGetter<T1> getter, object[] args) {
        T1 value;
        if (this.GetOwnerBlock() != null && this.GetOwnerBlock().TryResolveItem<T1>(node, getter, this, null, out value, args)) {
            return value;
        }
        return default(T1);
    }
    System.Nullable<bool> Context.X8FgZ(BoundNode node, CacheGetter<System.Nullable<bool>> getter, object[] args) {
        return ((Context)this).X8FgZ<System.Nullable<bool>>(node, getter, args);
    }
}
/// <summary>
/// File handler entry with an option, a text value and an enabled flag. By default the option is 0,
/// the text is empty and the entry is enabled.
/// </summary>
internal sealed class ConfigEntry : FileHandler {
    private kk option;
    private string textValue = null;
    private bool enabled = false;
    public ConfigEntry() {
        this.SetOption((kk)0);
        this.CreateForPath(string.Empty);
        this.SetEnabled(true);
    }
    /// <summary>
    /// Returns a new PackageWriter on each call, so callers do not share serializer state.
    /// </summary>
    internal override IStreamSerializer GetFormatInfo() {
        return new PackageWriter();
    }
    public override string GetFormatName() {
        return EmbeddedStrings.GetString(-1351942513);
    }
    public kk GetSourcePath() {
        return option;
    }
    public void SetOption(kk value) {
        option = value;
    }
    public string GetTextValue() {
        return textValue;
    }
    public void CreateForPath(string value) {
        textValue = value;
    }
    public bool IsEnabled() {
        return enabled;
    }
    public void SetEnabled(bool value) {
        enabled = value;
    }
}
/// <summary>
/// Metafile record with no payload: nothing is read, and writing emits only the base header.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_REALIZEPALETTE, Options = 3u)]
internal sealed class EmptyRecord : BinaryRecord6 {
    public EmptyRecord() {
    }
    public override void ReadFields(BinaryReader reader) {
    }
    public override void WriteFields(BinaryWriter writer) {
        base.WriteFields(writer);
    }
    protected override void AppendDescription(System.Text.StringBuilder builder) {
        base.AppendDescription(builder);
    }
}
internal sealed partial class PlaneDecoder {
    /// <summary>
    /// Selected by SetState: 0 decodes with context rows, 1 decodes simply, 2 passes through.
    /// </summary>
    private PlaneDecoder.afl mode = 0;
    private DeviceContext context = null;
    /// <summary>
    /// One block of byte rows per component, for at most 10 components.
    /// </summary>
    private byte[][][] buffers = new byte[10][][];
    /// <summary>
    /// Two sets of row-index arrays per component. They are offset by one group so the rows above
    /// and below a group can be addressed, and they alternate between passes.
    /// </summary>
    private int[][][] rowPointers = new int[][][] { new int[10][], new int[10][] };
    private int[] rowGroupSizes = new int[10];
    /// <summary>
    /// True while the buffer holds a filled set of row groups that has not been fully emitted.
    /// </summary>
    private bool bufferFull = false;
    private int rowGroupCounter = 0;
    private int activePointerSet = 0;
    /// <summary>
    /// Context state machine: 0 prepares a pass, 1 emits the leading groups, 2 emits the group held
    /// back from the previous pass.
    /// </summary>
    private int contextState = 0;
    private int rowGroupsAvailable = 0;
    private int rowCounter = 0;
    /// <summary>
    /// Each component group holds y()*m/tA rows. For example, with y()*m of 16 and tA of 8 a group
    /// has 2 rows. In context mode tA must be at least 2, and two extra groups are allocated, so
    /// the buffer has 20 rows instead of 16.
    /// </summary>
    public PlaneDecoder(DeviceContext context) {
        this.context = context;
        int rowGroups = context.tA;
        if (context.rA.Z()) {
            if (context.tA < 2) {
                ((ProcessorBase2)context).Send((ErrorCode)40);
            }
            this.AllocateRowPointers();
            rowGroups = context.tA + 2;
        }
        for (int component = 0; component < context.bpn; component++) {
            int groupSize = context.jhv()[component].y() * context.jhv()[component].m / context.tA;
            this.buffers[component] = ProcessorBase2.AllocateByteBlocks(context.jhv()[component].t() * context.jhv()[component].e, groupSize * rowGroups);
        }
    }
    /// <summary>
    /// Reason 0 restarts decoding and picks context or simple mode from rA, reinitializing the
    /// pointer sets for context mode. Reason 2 selects pass-through. Any other reason reports error
    /// 1.
    /// </summary>
    public void SetState(ResetReason reason) {
        switch (reason) {
        case (ResetReason)0:
            if (this.context.rA.Z()) {
                this.mode = (PlaneDecoder.afl)0;
                this.InitRowPointers();
                this.activePointerSet = 0;
                this.contextState = 0;
                this.rowCounter = 0;
            } else {
                this.mode = (PlaneDecoder.afl)1;
            }
            this.bufferFull = false;
            this.rowGroupCounter = 0;
            return;
        case (ResetReason)2:
            this.mode = (PlaneDecoder.afl)2;
            return;
        default:
            ((ProcessorBase2)this.context).Send((ErrorCode)1);
            return;
        }
    }
    public void Decode(byte[][] output, ref int outRow, int outRowsAvailable) {
        switch (this.mode) {
        case (PlaneDecoder.afl)1:
            this.DecodeSimple(output, ref outRow, outRowsAvailable);
            return;
        case (PlaneDecoder.afl)0:
            this.DecodeWithContext(output, ref outRow, outRowsAvailable);
            return;
        case (PlaneDecoder.afl)2:
            this.DecodePassThrough(output, ref outRow, outRowsAvailable);
            return;
        default:
            ((ProcessorBase2)this.context).Send((ErrorCode)40);
            return;
        }
    }
    /// <summary>
    /// Fills the whole buffer through KA, then emits up to tA groups per call. This can span
    /// several calls when the output has little room, and a new fill starts only after all groups
    /// have been emitted.
    /// </summary>
    private void DecodeSimple(byte[][] output, ref int outRow, int outRowsAvailable) {
        RowBuffer[] rows = new RowBuffer[10];
        for (int component = 0; component < 10; component++) {
            rows[component] = new RowBuffer();
            rows[component].Z(this.buffers[component], (int[])null, 0);
        }
        if (!this.bufferFull) {
            // A zero result means the input was not ready, and the call returns without output so
            // it can be retried.
            if ((int)this.context.KA.Z(rows) == 0) {
                return;
            }
            this.bufferFull = true;
        }
        int rowGroupCount = this.context.tA;
        this.context.TA.Z(rows, ref this.rowGroupCounter, rowGroupCount, output, ref outRow, outRowsAvailable);
        if (this.rowGroupCounter >= rowGroupCount) {
            this.bufferFull = false;
            this.rowGroupCounter = 0;
        }
    }
    /// <summary>
    /// Emits groups through the active pointer set, so each group can see rows just above and below
    /// it. The last group of each fill is held back until the next fill supplies its lower
    /// neighbour.
    /// </summary>
    private void DecodeWithContext(byte[][] output, ref int outRow, int outRowsAvailable) {
        RowBuffer[] rows = new RowBuffer[this.context.bpn];
        for (int component = 0; component < this.context.bpn; component++) {
            rows[component] = new RowBuffer();
            rows[component].Z(this.buffers[component], this.rowPointers[this.activePointerSet][component], this.rowGroupSizes[component]);
        }
        if (!this.bufferFull) {
            if ((int)this.context.KA.Z(rows) == 0) {
                return;
            }
            this.bufferFull = true;
            // Counts fills; the count is compared with MA to detect the bottom of the plane and
            // with 1 to detect the first pass.
            this.rowCounter++;
        }
        // State 2 finishes the group held back last time. With tA of 8, the counter runs from 9 to
        // 10, so exactly one group is emitted.
        if (this.contextState == 2) {
            this.context.TA.Z(rows, ref this.rowGroupCounter, this.rowGroupsAvailable, output, ref outRow, outRowsAvailable);
            if (this.rowGroupCounter < this.rowGroupsAvailable) {
                return;
            }
            this.contextState = 0;
            if (outRow >= outRowsAvailable) {
                return;
            }
        }
        if (this.contextState == 0) {
            this.rowGroupCounter = 0;
            this.rowGroupsAvailable = this.context.tA - 1;
            // On the fill counted as MA, SetBottomPointers trims how many groups remain and copies
            // the last real row downward.
            if (this.rowCounter == this.context.MA) {
                this.SetBottomPointers();
            }
            this.contextState = 1;
        }
        if (this.contextState == 1) {
            // State 1 emits tA-1 groups; for tA of 8, that is groups 0 through 6.
            this.context.TA.Z(rows, ref this.rowGroupCounter, this.rowGroupsAvailable, output, ref outRow, outRowsAvailable);
            if (this.rowGroupCounter < this.rowGroupsAvailable) {
                return;
            }
            // The wraparound entries are set only after the first pass. Before that, the top
            // context comes from duplicating the first row in InitRowPointers.
            if (this.rowCounter == 1) {
                this.SetWraparoundPointers();
            }
            // Switching pointer sets and clearing bufferFull makes the next call refill before it
            // emits the held-back group in state 2.
            this.activePointerSet ^= 1;
            this.bufferFull = false;
            this.rowGroupCounter = this.context.tA + 1;
            this.rowGroupsAvailable = this.context.tA + 2;
            this.contextState = 2;
        }
    }
    /// <summary>
    /// No buffer or counter is used; the row handler TA produces output without decoded rows.
    /// </summary>
    private void DecodePassThrough(byte[][] output, ref int outRow, int outRowsAvailable) {
        int dummyCounter = 0;
        this.context.TA.Z((RowBuffer[])null, ref dummyCounter, 0, output, ref outRow, outRowsAvailable);
    }
    /// <summary>
    /// Each pointer array holds tA+4 groups: the tA+2 buffered groups plus one slot group above and
    /// one below.
    /// </summary>
    private void AllocateRowPointers() {
        int rowGroupCount = this.context.tA;
        for (int component = 0; component < this.context.bpn; component++) {
            int groupSize = this.context.jhv()[component].y() * this.context.jhv()[component].m / this.context.tA;
            this.rowPointers[0][component] = new int[groupSize * (rowGroupCount + 4)];
            this.rowPointers[1][component] = new int[groupSize * (rowGroupCount + 4)];
            this.rowGroupSizes[component] = groupSize;
        }
    }
    /// <summary>
    /// Both sets start as identity mappings over tA+2 groups, shifted one group down. Set 1 then
    /// swaps its last two group pairs. With one-row groups and tA of 4, slots 3 to 6 of set 1 point
    /// at rows 4, 5, 2, 3. The top slot group of set 0 repeats the first row so the first group
    /// sees itself as its upper neighbour.
    /// </summary>
    private void InitRowPointers() {
        int rowGroupCount = this.context.tA;
        for (int component = 0; component < this.context.bpn; component++) {
            int groupSize = this.context.jhv()[component].y() * this.context.jhv()[component].m / this.context.tA;
            int[] pointers0 = this.rowPointers[0][component];
            int[] pointers1 = this.rowPointers[1][component];
            for (int i = 0; i < groupSize * (rowGroupCount + 2); i++) {
                pointers0[i + groupSize] = i;
                pointers1[i + groupSize] = i;
            }
            for (int i = 0; i < groupSize * 2; i++) {
                pointers1[groupSize * (rowGroupCount - 1) + i] = groupSize * rowGroupCount + i;
                pointers1[groupSize * (rowGroupCount + 1) + i] = groupSize * (rowGroupCount - 2) + i;
            }
            for (int i = 0; i < groupSize; i++) {
                pointers0[i] = pointers0[groupSize];
            }
        }
    }
    /// <summary>
    /// Fills the top slot group of each set from the group at tA+2, and the bottom slot group from
    /// the first real group. For example, with one-row groups and tA of 4, slot 0 of set 0 becomes
    /// 5 and slot 7 becomes 0.
    /// </summary>
    private void SetWraparoundPointers() {
        int rowGroupCount = this.context.tA;
        for (int component = 0; component < this.context.bpn; component++) {
            int groupSize = this.context.jhv()[component].y() * this.context.jhv()[component].m / this.context.tA;
            int[] pointers0 = this.rowPointers[0][component];
            int[] pointers1 = this.rowPointers[1][component];
            for (int i = 0; i < groupSize; i++) {
                pointers0[i] = pointers0[groupSize * (rowGroupCount + 2) + i];
                pointers1[i] = pointers1[groupSize * (rowGroupCount + 2) + i];
                pointers0[groupSize * (rowGroupCount + 3) + i] = pointers0[i + groupSize];
                pointers1[groupSize * (rowGroupCount + 3) + i] = pointers1[i + groupSize];
            }
        }
    }
    /// <summary>
    /// Works on the final fill. The rows left in the plane are p modulo the block height, with 0
    /// meaning a full block. With a block height of 16, p of 37 and groups of 2 rows, 5 rows remain
    /// and component 0 limits output to (5-1)/2+1 = 3 groups.
    /// </summary>
    private void SetBottomPointers() {
        for (int component = 0; component < this.context.bpn; component++) {
            int blockRows = this.context.jhv()[component].y() * this.context.jhv()[component].m;
            int groupSize = blockRows / this.context.tA;
            int rowsLeft = this.context.jhv()[component].p % blockRows;
            if (rowsLeft == 0) {
                rowsLeft = blockRows;
            }
            if (component == 0) {
                this.rowGroupsAvailable = (rowsLeft - 1) / groupSize + 1;
            }
            // Every slot after the last real row points at that row, so groups near the bottom use
            // it as their lower neighbour.
            for (int i = 0; i < groupSize * 2; i++) {
                this.rowPointers[this.activePointerSet][component][rowsLeft + i + groupSize] = this.rowPointers[this.activePointerSet][component][rowsLeft - 1 + groupSize];
            }
        }
    }
}
/// <summary>
/// Base for nodes that refer to another element. The reference is kept as a linked element together
/// with the container used to parse and resolve names.
/// </summary>
internal abstract class ObjectNode : ElementState, IWritable {
    private readonly ElementKind4 kind;
    private Context2 container;
    private ElementState linkedNode;
    public abstract void WriteTo(TextWriter writer, WriteContext context);
    protected abstract void AttachNode(ElementState node);
    internal ObjectNode(Context2 container, ElementKind4 kind) {
        this.container = container;
        this.kind = kind;
    }
    public string GetNodeName() {
        return DocumentTextExtensions.ToDocumentText((IWritable)this);
    }
    /// <summary>
    /// Parses the text in the current container, throws error 12 if nothing parses and error 13 if
    /// the result is of another kind, then passes it to AttachNode.
    /// </summary>
    public void SetNodeName(string value) {
        ElementState parsed = this.GetDocument().z2FgZ(this.GetContainer(), value);
        if (parsed == null) {
            throw new DomException((ErrorCode2)12);
        }
        if (parsed.Z != this.kind) {
            throw new DomException((ErrorCode2)13);
        }
        this.AttachNode(parsed);
    }
    public ElementState GetLinkedNode() {
        return this.linkedNode;
    }
    /// <summary>
    /// A non-null link also moves the container to that element's y; a null link leaves the
    /// container unchanged.
    /// </summary>
    public void SetLinkedNode(ElementState value) {
        this.linkedNode = value;
        if (value != null) {
            this.container = this.linkedNode.y;
        }
    }
    public Context2 GetContainer() {
        return this.container;
    }
    public void SetContainer(Context2 value) {
        this.container = value;
    }
    public ElementKind4 GetKind() {
        return this.kind;
    }
    public IDocumentLoader GetDocument() {
        return ((ElementFlags3)this.container).MxFgZ().UAFgZ<IDocumentLoader>();
    }
    /// <summary>
    /// Unlike SetLinkedNode, a null link here also clears the container.
    /// </summary>
    public void AssignLink(ElementState value) {
        this.linkedNode = value;
        this.container = value != null ? value.y : null;
    }
    /// <summary>
    /// Drops any link so only the container is used.
    /// </summary>
    public void AssignContainer(Context2 value) {
        this.linkedNode = null;
        this.container = value;
    }
    /// <summary>
    /// Resolves the name through the resource resolver of the container's document, so a container
    /// must be set first.
    /// </summary>
    protected IRule LookupResource(string name) {
        return ((ElementFlags3)this.container).MxFgZ().UAFgZ<IResourceResolver>().Resolve(name);
    }
}
