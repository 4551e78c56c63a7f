/*
 * Holds a container marker of a given ContainerKind, together with a Name2 value and a wrapped
 * container node. An End marker keeps no data of its own: each accessor first calls FindStart,
 * which walks back through previous siblings to the matching start node, and then reads or writes
 * that node. Setters call Refresh before changing the start node. NextSibling and CreateList
 * replace the stored container, so callers get an unlocked dictionary or a fresh list. The
 * DictionaryList updater is wired to GetList, CreateList and ClearList.
 */
using System;

internal sealed class ContainerState : LayoutNode3
{
    private readonly ContainerKind kind;
    private Name2 value;
    private FlagWrapper container;
    internal ContainerState(Document4 document, ContainerKind kind, Name2 value, FlagWrapper container = null) : base(document)
    {
        this.value = value;
        this.container = container;
        this.kind = kind;
        updater = new DictionaryList(GetList, CreateList, ClearList);
    }
    public override StateKind Kind => StateKind.Container;
    public new ContainerKind Key()
    {
        return kind;
    }
    /// <summary>
    /// 查找与End对应的起始节点
    /// </summary>
    /// <returns></returns>
    private ContainerState FindStart()
    {
        if (Key() == ContainerKind.End)
        {
            // Depth starts at -1 and only End and Annotation states change it, so nested pairs
            // cancel out. Example: with siblings Annotation A, Annotation B and End X before this
            // End, X gives -2, B gives -1 and A gives 0, so A is returned. If nothing matches, the
            // result is null.
            var depth = -1;
            for (var node = PreviousSibling(); node != null; node = node.PreviousSibling())
            {
                if (node is ContainerState state)
                {
                    if (state.Key() == ContainerKind.End)
                    {
                        depth--;
                    }
                    else if (state.Key() == ContainerKind.Annotation)
                    {
                        depth++;
                    }
                    if (depth == 0)
                    {
                        return state;
                    }
                }
            }
            return null;
        }
        return this;
    }
    public Name2 GetValue()
    {
        var start = FindStart();
        if (start == null)
        {
            // An End with no matching start reads as the default Name2.
            return default(Name2);
        }
        return start.value;
    }
    public void SetValue(Name2 newValue)
    {
        var start = FindStart();
        if (start != null)
        {
            Refresh();
            start.value = newValue;
        }
    }
    public FlagWrapper GetContainer()
    {
        return FindStart()?.container;
    }
    public void SetContainer(FlagWrapper wrapper)
    {
        var start = FindStart();
        if (start == null)
        {
            return;
        }
        // A null wrapper or an empty NodeList2 resets the start's container to a new default
        // HashDictionary. Any other non-dictionary result is ignored, and a dictionary is re-keyed
        // with base.Key() before it is stored.
        if (
            (wrapper == null) ||
            (wrapper.GetOrCreateResult() is NodeList2 list &&
            list.Count == 0)
            )
        {
            Refresh();
            start.container = FlagWrapper.Wrap(HashDictionary.CreateDefault());
            return;
        }
        if (!(wrapper.GetOrCreateResult() is HashDictionary dictionary))
        {
            return;
        }
        dictionary = (HashDictionary)NodeKeyExtensions.AssignKeyToNode(dictionary, base.Key());
        start.container = FlagWrapper.Wrap(dictionary);
    }
    /// <summary>
    /// Returns null when there is no container. A non-dictionary container is replaced by a new
    /// unlocked HashDictionary, and a read-only one is unlocked and put in a new wrapper; both are
    /// stored on the start node.
    /// </summary>
    public new FlagWrapper NextSibling()
    {
        var current = GetContainer();
        if (current == null)
        {
            return null;
        }
        if (!(current.GetOrCreateResult() is HashDictionary))
        {
            Refresh();
            HashDictionary dictionary = HashDictionary.CreateDefault(); FlagWrapper wrapper = FlagWrapper.Wrap(dictionary);
            dictionary.SetLocked(false);
            FindStart().container = wrapper; return wrapper;
        }
        if (current.GetOrCreateResult().IsReadOnly)
        {
            Refresh();
            FlagWrapper wrapper = FlagWrapper.Wrap(current.GetOrCreateResult());
            ((ClonableNode)current.GetOrCreateResult()).SetLocked(false);
            FindStart().container = wrapper; return wrapper;
        }
        return current;
    }
    public DictionaryList GetUpdater()
    {
        return updater;
    }
    public override string ToString()
    {
        return $"Type: {Key()} Text: {GetValue()}";
    }
    internal override LayoutNode3 CreateChild(Document4 document)
    {
        var copy = new ContainerState(document, Key(), value);
        // Copies of an End keep only the kind and value, while other kinds get the container node
        // re-keyed with the target document.
        if (Key() != ContainerKind.End && container != null)
        {
            var wrapper = FlagWrapper.Wrap((TreeNodeBase)NodeKeyExtensions.AssignKeyToNode((ClonableNode)container.GetOrCreateResult(), document));
            copy.container = wrapper;
        }
        return copy;
    }
    private NodeList2 GetList()
    {
        var current = GetContainer();
        if (current == null)
        {
            return null;
        }
        return ElementExtensions2.AsQhElement(current);
    }
    private TreeNodeBase CreateList()
    {
        Refresh();
        var list = NodeList2.GetEmpty();
        list.GetFrameOrDefault();
        FindStart().container = FlagWrapper.Wrap(list);
        return list;
    }
    private void ClearList()
    {
        // Only a list container is cleared, and SetContainer(null) then leaves a default
        // dictionary in its place.
        if (GetContainer() != null && GetContainer().GetOrCreateResult() is NodeList2)
        {
            SetContainer(null);
        }
    }
}
