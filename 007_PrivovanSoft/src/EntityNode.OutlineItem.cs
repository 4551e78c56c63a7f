/*
 * Wraps a dictionary-backed tree node, reading and writing its entries through DictionaryChain
 * lookups keyed by Symbol constants: a signed count, a label or child entry, a title, a
 * three-number location, and links to an owner, a next node and a primary parent. Wrappers are
 * obtained through FromDictionary, which reuses any wrapper already attached to a dictionary, so
 * following links yields shared instances. RefreshCount rebuilds the count from the node's view
 * and climbs through the owner view heads for as long as a stored value changes. A node whose
 * store is the document's custom info result counts as the top and always keeps a plain, unsigned
 * count.
 */
using System;
using System.Linq;

internal sealed partial class EntityNode : DeferredBase
{
    /// <summary>
    /// Private, so instances come only from FromDictionary; the AnnotationList proxy gets delegates
    /// that read, write and remove the Symbol.x entry of this same store.
    /// </summary>
    private EntityNode(HashDictionary dictionary)
    {
        this.store = dictionary;
        this.store.Owner(this);
        this.proxy = new AnnotationList(ReadChildren, WriteChildren, RemoveChildren);
    }
    /// <summary>
    /// The wrapper's result is its own backing dictionary, not a copy built on demand.
    /// </summary>
    internal override TreeNodeBase GetOrCreateResult()
    {
        return this.store;
    }
    /// <summary>
    /// True only when the store's document exists and its custom info resolves to this very store;
    /// a null document yields false.
    /// </summary>
    internal bool ResolveValue()
    {
        Document4 document = this.store.ValidateWritable();
        return document != null && ((DeferredBase)document.GetCustomInfo()).GetOrCreateResult() == this.store;
    }
    internal int GetNumberValue()
    {
        // An absent entry reads as zero through the IntegerValue.Zero2 default.
        return DictionaryChain.GetValueOrDefault<IntegerValue>(this.store, Symbol.l9, IntegerValue.Zero2).GetEmpty();
    }
    internal void SetNumberValue(int value)
    {
        // Zero removes the entry instead of storing it, so absent and zero read the same way in
        // GetNumberValue.
        if (value == 0)
        {
            this.store.Remove(Symbol.l9);
            return;
        }
        this.store[Symbol.l9] = IntegerValue.Create(value);
    }
    public AnnotationList GetProxy()
    {
        return this.proxy;
    }
    public bool HasNegativeNumber()
    {
        // A missing or non-integer entry makes the lifted comparison false, so only a stored value
        // below zero returns true.
        return (DictionaryChain.GetResolvedValue(this.store, Symbol.l9, true, ValueKind.Number) as IntegerValue)?.GetEmpty() < 0;
    }
    public void SetSign(bool negative)
    {
        IntegerValue lH = DictionaryChain.GetResolvedValue(this.store, Symbol.l9, true, ValueKind.Number) as IntegerValue;
        // Only a nonzero value whose sign differs is changed; missing, zero or already matching
        // values leave the store and the parents untouched.
        if (lH == null || lH.GetEmpty() == 0 || (negative && lH.GetEmpty() < 0) || (!negative && lH.GetEmpty() > 0))
        {
            return;
        }
        this.store[Symbol.l9] = IntegerValue.Create(negative ? (-Math.Abs(lH.GetEmpty())) : Math.Abs(lH.GetEmpty()));
        // Parents count a child's value only when it is positive, so flipping the sign changes
        // their totals: a child holding 3 contributes 4 to its parent, and 1 once it holds -3.
        GetOwnerView()?.CreateHead()?.RefreshCount();
    }
    public ActionTarget GetChildEntry()
    {
        ActionTarget result;
        // Any value under Symbol.ng that is not an array yields null rather than an entry.
        NodeList2 qH = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.ng, true) as NodeList2;
        if (qH == null)
        {
            result = null;
        }
        else
        {
            result = ActionTarget.Wrap(qH);
        }
        return result;
    }
    public void SetChildEntry(ActionTarget entry)
    {
        if (entry == null)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.ng);
            return;
        }
        // The entry's own result is stored with WithReadOnly(false) applied.
        ElementExtensions2.AsYhElement(this)[Symbol.ng] = ((DeferredBase)entry).GetOrCreateResult().WithReadOnly(false);
    }
    public string GetLabel()
    {
        VisitableNode jH = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.ng, true);
        StringValue text;
        // A string value and a Symbol value are both accepted as label text; any other kind gives
        // null.
        if ((text = (jH as StringValue)) != null)
        {
            return text.ToString();
        }
        Symbol sH;
        if ((sH = (jH as Symbol)) != null)
        {
            return sH.GetEmpty();
        }
        return null;
    }
    public void SetLabel(string label)
    {
        // Null and empty labels both remove the key, so an empty label cannot be stored.
        if (string.IsNullOrEmpty(label))
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.ng);
        }
        else
        {
            ElementExtensions2.AsYhElement(this)[Symbol.ng] = StringValue.Z(label);
        }
    }
    public EntityNode GetPrimaryParent()
    {
        HashDictionary dictionary = DictionaryChain.GetResolvedValue(store, Symbol.Y2, true, ValueKind.Dictionary) as HashDictionary;
        if (dictionary == null)
        {
            return null;
        }
        return FromDictionary(dictionary);
    }
    public NodeList GetOrCreateView()
    {
        // The cache is rebuilt when missing or when its head is another node, which also discards
        // a view set through SetView for a different head.
        if (cachedView == null || cachedView.CreateHead() != this)
        {
            // The first and last delegates both return this node, and resetting the view clears
            // the PT, u0 and l9 entries of this store.
            cachedView = new NodeList(SelfAsFirst, SelfAsLast, ResetViewState);
        }
        return cachedView;
    }
    internal void SetView(NodeList view)
    {
        cachedView = view;
    }
    public EntityNode GetOwnerNode()
    {
        if (!(DictionaryChain.GetResolvedValue(store, Symbol.My, true, ValueKind.Dictionary) is HashDictionary dictionary))
        {
            return null;
        }
        EntityNode node = FromDictionary(dictionary);
        // An owner that is the top node is hidden, so children directly under the top report no
        // owner node; GetOwnerView has no such filter.
        if (node.ResolveValue())
        {
            return null;
        }
        return node;
    }
    public NodeList GetOwnerView()
    {
        if (!(DictionaryChain.GetResolvedValue(store, Symbol.My, true, ValueKind.Dictionary) is HashDictionary dictionary))
        {
            return null;
        }
        // Used by SetSign and RefreshCount to reach the owner's view head when propagating count
        // changes upward.
        return FromDictionary(dictionary).GetOrCreateView();
    }
    public EntityNode GetNextNode()
    {
        if (!(DictionaryChain.GetResolvedValue(store, Symbol.Fy, true, ValueKind.Dictionary) is HashDictionary dictionary))
        {
            return null;
        }
        return FromDictionary(dictionary);
    }
    public string GetTitle()
    {
        // A missing or non-string title gives null, which ToString also returns as is.
        if (!(DictionaryChain.GetResolvedValue(store, Symbol.jw, true, ValueKind.String) is StringValue title))
        {
            return null;
        }
        return title.ToString();
    }
    public void SetTitle(string title)
    {
        // Unlike SetLabel, an empty title is stored; only null is rejected.
        if (title == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775752));
        }
        store[Symbol.jw] = StringValue.Z(title);
    }
    public ColorValue? GetLocation()
    {
        // Missing elements of a shorter array read as zero, and a missing or non-array entry
        // yields null.
        if (!(DictionaryChain.GetResolvedValue(store, Symbol.Rh, true, ValueKind.Array) is NodeList2 qh))
        {
            return null;
        }
        return new ColorValue(TypedValue.Scalar(), ValueHelpers.GetObjectOrDefault<NumericValue>(qh, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.GetObjectOrDefault<NumericValue>(qh, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.GetObjectOrDefault<NumericValue>(qh, 2, NumericValue.Zero).GetEmpty());
    }
    public void SetLocation(ColorValue? location)
    {
        if (!location.HasValue)
        {
            store.Remove(Symbol.Rh);
            return;
        }
        // The value must split into three parts through u; otherwise ArgumentEmpty is thrown and
        // the store is left unchanged.
        if (!location.Value.u(out var first, out var second, out var third))
        {
            throw ExceptionFactory.ArgumentEmpty();
        }
        store[Symbol.Rh] = NodeList2.FromArray(new NumericValue[] { NumericValue.FromDouble(first), NumericValue.FromDouble(second), NumericValue.FromDouble(third) });
    }
    public ActionTarget CreateChildEntry(RotatedElement page, ActionOptions options, double?[] values)
    {
        // The entry is configured first and then stored through SetChildEntry, replacing whatever
        // Symbol.ng held.
        ActionTarget entry = ActionTarget.CreateDefault();
        entry.Page(page);
        entry.ApplyFit(options, values);
        SetChildEntry(entry);
        return entry;
    }
    public override string ToString()
    {
        return GetTitle();
    }
    internal void RefreshCount()
    {
        // Each child adds 1 for itself plus its count only when positive; children holding 2, 0
        // and -4 give (1+2)+(1+0)+(1+0) = 5.
        int count = GetOrCreateView().Sum((EntityNode node) => 1 + ((node.GetNumberValue() > 0) ? node.GetNumberValue() : 0));
        if (ResolveValue())
        {
            // The top node stores the total unsigned and does not propagate further.
            SetNumberValue(count);
        }
        else if (HasNegativeNumber())
        {
            // A negative count keeps its sign; with a total of 5 it is rewritten to -5 only if
            // different, and a total of 0 removes the entry through SetNumberValue.
            if (-count != GetNumberValue())
            {
                SetNumberValue(-count);
                // Propagation stops at the first node whose stored value already matches, which
                // ends the upward walk.
                GetOwnerView()?.CreateHead()?.RefreshCount();
            }
        }
        else if (count != GetNumberValue())
        {
            SetNumberValue(count);
            GetOwnerView()?.CreateHead()?.RefreshCount();
        }
    }
    internal static EntityNode FromDictionary(HashDictionary dictionary)
    {
        // Reuses the wrapper already attached to the dictionary, so two lookups of one dictionary
        // return the same node.
        return ElementExtensions2.GetOrCreate(dictionary, () => new EntityNode(dictionary));
    }
    internal static EntityNode CreateEmpty()
    {
        HashDictionary obj = HashDictionary.CreateDefault();
        // GetFrameOrDefault is called on the new dictionary before it is wrapped.
        obj.GetFrameOrDefault();
        return FromDictionary(obj);
    }
    private EntityNode SelfAsFirst()
    {
        return this;
    }
    private EntityNode SelfAsLast()
    {
        return this;
    }
    private void ResetViewState()
    {
        store.Remove(Symbol.PT);
        store.Remove(Symbol.u0);
        store.Remove(Symbol.l9);
    }
    private HashDictionary ReadChildren()
    {
        // A direct cast, unlike the as-casts used for the other entries.
        return (HashDictionary)DictionaryChain.GetResolvedValue(store, Symbol.x, true, ValueKind.Dictionary);
    }
    private void WriteChildren(HashDictionary dictionary)
    {
        // The dictionary is stored with WithReadOnly(true) applied.
        store[Symbol.x] = dictionary.WithReadOnly(true);
    }
    private void RemoveChildren()
    {
        store.Remove(Symbol.x);
    }
}
