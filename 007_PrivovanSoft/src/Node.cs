using System.Linq;

/// <summary>
/// Form control whose validity depends on a custom message, a locked property and a
/// marked-enclosing-group check.
/// </summary>
internal abstract class Node : NodeBase3, IFolder, IFormValidity {
    private readonly NodeList4 items;
    private readonly FlagSet2 state;

    private string customMessage;

    protected abstract bool IsEditable();

    public Node(DocumentContext context, string name, string prefix, ElementFlags2 flags = default) : base(context, name, prefix, flags | ElementFlags2.Redactable) {
        state = new FlagSet2();

        this.items = new NodeList4();
    }

    public string Caption {
        get { return PropertyStore.Z(this, PropertyKeys.Z); }
        set { PropertyStore.Z(this, PropertyKeys.Z, value, false); }
    }

    public ItemState Form {
        get { return FindAncestor(); }
    }

    public bool IsVisible {
        // True when the stored property is set or an enclosing group qualifies in HasMarkedChild.
        get { return PropertyStore.mti(this, PropertyKeys.p) || HasMarkedChild(); }
        set { PropertyStore.Z(this, PropertyKeys.p, value); }
    }

    public bool IsLocked {
        get { return PropertyStore.mti(this, PropertyKeys.AA); }
        set { PropertyStore.Z(this, PropertyKeys.AA, value); }
    }

    public Group Style {
        get { return this.items; }
    }

    public string ValidationMessage {
        get {
            // The message is only exposed while the focused flag is set, and FillSnapshot sets it
            // only for a non-empty message.
            if (!state.IsFocused())
                return string.Empty;

            return this.customMessage;
        }
    }

    public bool CanEdit {
        // Editing needs both the property false and no marked enclosing group, and the subclass's own
        // check.
        get { return !IsVisible && IsEditable(); }
    }

    public FilterInput Validity {
        get {
            // Refreshes the flags before handing them out, so a caller never sees a stale
            // snapshot.
            UpdateSnapshot(state);
            return state;
        }
    }

    public override ContainerNode3 CloneNode(DocumentContext context, bool deep) {
        Node node = (Node)base.CloneNode(context, deep);
        // Goes through SetCustomValidity so the copy's flags match the copied message.
        node.SetCustomValidity(this.customMessage);
        return node;
    }

    public bool CheckValidity() {
        // Always true for a node that can't be edited, whatever its validity flags hold.
        return !CanEdit || Validity.m;
    }

    public void SetCustomValidity(string message) {
        this.customMessage = message;
        // Refreshes the flag at once so ValidationMessage reflects the new message without reading
        // Validity first.
        this.FillSnapshot(state);
    }

    protected virtual bool HasMarkedChild() {
        // Stops at the nearest enclosing group with Z set; outer ones are never checked.
        foreach (gU group in TreeExtensions.Ancestors(this).OfType<gU>()) {
            if (group.Z) {
                CompletionOption first = group.C.FirstOrDefault((CompletionOption child) => child is ed);
                return !TreeExtensions.HasAncestor(this, first);
            }
        }
        return false;
    }

    internal virtual void ApplyExtra(PayloadBuilder builder, StyledNode node) {
    }

    internal virtual void OnReset() {
    }

    protected virtual void UpdateSnapshot(FlagSet2 flags) {
        FillSnapshot(flags);
    }

    protected void FillSnapshot(FlagSet2 flags) {
        flags.SetFocused(!string.IsNullOrEmpty(this.customMessage));
    }
}
