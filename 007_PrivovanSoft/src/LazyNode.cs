/*
 * Stands for an indirect object whose value is resolved on demand. A factory given to the
 * constructor runs the first time EnsureValue is called, and its result is visited with this node
 * as parent. ResetValue drops a factory-made value so the factory runs again. SetValue replaces
 * the value outright, discards the factory and sets the locked flag. A node takes a document at
 * most once, through ApplyValue or a visiting parent, and passes it on to a clonable value. It
 * writes itself as its two Info numbers followed by a reference symbol.
 */
using System;
using System.Collections.Generic;

internal sealed class LazyNode : ClonableNode {
    private Document4 document;
    private Dictionary<Document4, LazyNode> children;
    private bool isLocked;
    private Size2 info;
    private Func<LazyNode, VisitableNode> valueFactory;
    private VisitableNode value;
    private LazyNode(Size2 info) {
        this.Info(info);
    }
    internal LazyNode(Document4 document, Size2 info, Func<LazyNode, VisitableNode> valueFactory) : this(info) {
        ApplyValue(document);
        this.valueFactory = valueFactory;
        this.value = null;
    }
    internal override Document4 GetDocument() {
        return document;
    }
    /// <summary>
    /// Null is ignored, and applying the same document again does nothing. A different document
    /// throws. The first assignment also passes the document down to the value when that value is a
    /// ClonableNode.
    /// </summary>
    internal override void ApplyValue(Document4 document) {
        if (document == null) {
            return;
        }
        if (this.document != null) {
            // The comparison is by reference, so a distinct but equal document object is still
            // rejected.
            if ((object)this.document != (object)document) {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351762852));
            }
            return;
        }
        this.document = document;
        ClonableNode node = this.value as ClonableNode;
        if (node != null) {
            node.ApplyValue(document);
        }
    }
    internal override ClonableNode GetParent() {
        return null;
    }
    /// <summary>
    /// Attaching under a parent adopts the parent's document. A parent that is itself a LazyNode is
    /// rejected.
    /// </summary>
    internal override void Visit(ClonableNode parent) {
        if (parent == null) {
            return;
        }
        if (parent is LazyNode) {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351762761));
        }
        ApplyValue(parent.GetDocument());
    }
    internal Dictionary<Document4, LazyNode> GetEmpty() {
        return children;
    }
    internal void Children(Dictionary<Document4, LazyNode> children) {
        this.children = children;
    }
    internal bool IsLocked() {
        return this.isLocked;
    }
    internal void SetLocked(bool locked) {
        this.isLocked = locked;
    }
    /// <summary>
    /// Every SetValue passes through here after the base check, which also discards the children
    /// map and sets the locked flag.
    /// </summary>
    private protected override void ValidateWritable() {
        base.ValidateWritable();
        this.Children(null);
        this.SetLocked(true);
    }
    internal bool HasValue() {
        return this.value != null;
    }
    internal override VisitableNode GetResolved() {
        return EnsureValue();
    }
    internal override bool CanMerge() {
        return false;
    }
    internal override bool CanSplit() {
        return false;
    }
    public override ValueKind GetKind() {
        return ValueKind.IndirectObject;
    }
    public Size2 Info() {
        return this.info;
    }
    internal void Info(Size2 info) {
        this.info = info;
    }
    /// <summary>
    /// Without a factory, the value falls back to the shared empty node. With a factory, the
    /// produced value is visited with this node as parent before it is cached.
    /// </summary>
    public VisitableNode EnsureValue() {
        if (this.value == null) {
            if (this.valueFactory != null) {
                this.value = this.valueFactory.Invoke(this);
                this.value.Visit((ClonableNode)this);
            } else {
                this.value = VisitableNode.GetEmpty();
            }
        }
        return this.value;
    }
    /// <summary>
    /// Rejects null and LazyNode values. Once a value is set, ResetValue has no effect, because the
    /// factory is cleared.
    /// </summary>
    public void SetValue(VisitableNode value) {
        if (value == null) {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762146));
        }
        if (value is LazyNode) {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351762155));
        }
        ValidateWritable();
        value.Visit((ClonableNode)this);
        this.valueFactory = null;
        this.value = value;
    }
    /// <summary>
    /// Only factory-made values are dropped; a value set through SetValue stays.
    /// </summary>
    internal void ResetValue() {
        if (this.valueFactory != null) {
            this.value = null;
        }
    }
    internal override ClonableNode WithReadOnly(bool readOnly) {
        return this;
    }
    internal override LazyNode GetFrameOrDefault() {
        return this;
    }
    internal override VisitableNode CloneMapped(Func<LazyNode, VisitableNode> map) {
        return map.Invoke(this);
    }
    public LazyNode ResolveOrSelf(bool readOnly) {
        return (LazyNode)this.Copy(readOnly);
    }
    public LazyNode CloneWith(Func<LazyNode, VisitableNode> map) {
        return (LazyNode)base.CloneWith(map);
    }
    public override string ToString() {
        return string.Format(EmbeddedStrings.GetString(-1351762049), Info().GetWidth(), Info().GetHeight());
    }
    /// <summary>
    /// Output order: Info width, a space, Info height, a space, then the reference symbol.
    /// </summary>
    internal override void Visit(BitPacker writer) {
        writer.WriteText(Info().GetWidth().ToString());
        writer.WriteSpace();
        writer.WriteText(Info().GetHeight().ToString());
        writer.WriteSpace();
        Symbol.Reference.Visit(writer);
    }
    public static LazyNode CreateEmpty() {
        return Create(VisitableNode.GetEmpty());
    }
    /// <summary>
    /// The node starts with empty Info and gets its value through SetValue, so it has no factory
    /// and is already locked.
    /// </summary>
    public static LazyNode Create(VisitableNode value) {
        LazyNode node = new LazyNode(Size2.Empty);
        node.SetValue(value);
        return node;
    }
}
