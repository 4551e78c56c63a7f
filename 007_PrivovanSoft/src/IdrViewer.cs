/*
 * RecordBase4 keeps a record's values in PropertyStore under PropertyKeys entries, and MergedNode
 * renders a combination of three nodes. Title, Category, Author and the other location properties
 * have no keys of their own: they are parsed out of the stored Identifier string through ParsedUri
 * and ObservableSettings, and writes are serialized back into Identifier. The Body and Value views
 * are notifiers created on first read, and their change listeners write edits back to the store.
 * MergedNode splices each insert item into the matching base array and appends the tail's
 * rendering after a separator.
 */
using System;
using System.Collections.Generic;

internal abstract class RecordBase4 : NodeBase3, IReadable
{
    private ChangeNotifier2 bodyNotifier;
    private ValueNotifier valueNotifier;
    /// <summary>
    /// Plain flags with no logic of their own: ScheduleActivation sets dirty and SetLocked sets
    /// locked, and nothing in this class reads either one.
    /// </summary>
    private bool dirty;
    private bool locked;

    public RecordBase4(DocumentContext document, string parsedContent, string startPointer, ElementFlags2 flags)
        : base(document, parsedContent, startPointer, flags)
    {
    }

    public string Header
    {
        get
        {
            return PropertyStore.GetValue(this, PropertyKeys.Header);
        }
        set
        {
            PropertyStore.SetValue(this, PropertyKeys.Header, value, false);
        }
    }

    public string Identifier
    {
        get
        {
            return PropertyStore.GetString(this, PropertyKeys.Identifier);
        }
        set
        {
            GetAttributeOrNull(PropertyKeys.Identifier, value);
        }
    }

    public string Title
    {
        get
        {
            // These getters return an empty string whenever Identifier is null or
            // ParsedUri.IsValid() reports true, so callers cannot tell an unset value from an
            // empty one.
            return ReadLocation(location => ((IReadable)location).Title);
        }
        set
        {
            // Each location setter rewrites the whole Identifier string, so two setters called in
            // a row each re-parse what the previous one stored.
            UpdateLocation(location => ((IReadable)location).Title = value);
        }
    }

    public string Category
    {
        get
        {
            return ReadLocation(location => ((IReadable)location).Category);
        }
        set
        {
            UpdateLocation(location => ((IReadable)location).Category = value);
        }
    }

    public string Author
    {
        get
        {
            return ReadLocation(location => ((IReadable)location).Author);
        }
        set
        {
            UpdateLocation(location => ((IReadable)location).Author = value);
        }
    }

    public string Label
    {
        get
        {
            return ReadLocation(location => ((IReadable)location).Label);
        }
        set
        {
            UpdateLocation(location => ((IReadable)location).Label = value);
        }
    }

    public string Url
    {
        get
        {
            return ReadLocation(location => ((IReadable)location).Url);
        }
        set
        {
            UpdateLocation(location => ((IReadable)location).Url = value);
        }
    }

    public string Code
    {
        get
        {
            return ReadLocation(location => ((IReadable)location).Code);
        }
        set
        {
            UpdateLocation(location => ((IReadable)location).Code = value);
        }
    }

    public string Notes
    {
        get
        {
            return ReadLocation(location => ((IReadable)location).Notes);
        }
        set
        {
            UpdateLocation(location => ((IReadable)location).Notes = value);
        }
    }

    public string Owner
    {
        get
        {
            return ReadLocation(location => ((IReadable)location).Owner);
        }
        set
        {
            UpdateLocation(location => ((IReadable)location).Owner = value);
        }
    }

    public string Slug
    {
        get
        {
            return ReadLocation(location => ((IReadable)location).Slug);
        }
        set
        {
            UpdateLocation(location => ((IReadable)location).Slug = value);
        }
    }

    public string Kind
    {
        get
        {
            return ReadLocation(location => location.Kind);
        }
    }

    public string Footer
    {
        get
        {
            return PropertyStore.GetValue(this, PropertyKeys.Footer);
        }
        set
        {
            PropertyStore.SetValue(this, PropertyKeys.Footer, value, false);
        }
    }

    public string GetStyleSheet()
    {
        return PropertyStore.GetValue(this, PropertyKeys.StyleSheet);
    }

    public void NotifyChanged(string value)
    {
        PropertyStore.SetValue(this, PropertyKeys.StyleSheet, value, false);
    }

    public string Body
    {
        get
        {
            return PropertyStore.GetValue(this, PropertyKeys.Body);
        }
        set
        {
            PropertyStore.SetValue(this, PropertyKeys.Body, value, false);
        }
    }

    /// <summary>
    /// The notifier is seeded with Body at first access only. Later store changes reach it only
    /// through NotifyBody, and edits made in the view flow back through OnBodyChanged.
    /// </summary>
    public ChangeSource BodyView
    {
        get
        {
            if (bodyNotifier == null)
            {
                bodyNotifier = new ChangeNotifier2(PropertyStore.GetValue(this, PropertyKeys.Body));
                bodyNotifier.AddChangedListener(OnBodyChanged);
            }
            return bodyNotifier;
        }
    }

    public IValueNotifier ValueView
    {
        get
        {
            if (valueNotifier == null)
            {
                valueNotifier = new ValueNotifier(PropertyStore.GetValue(this, PropertyKeys.Value));
                valueNotifier.AddChangedListener(OnValueChanged);
            }
            return valueNotifier;
        }
    }

    public string Summary
    {
        get
        {
            return PropertyStore.GetValue(this, PropertyKeys.Summary);
        }
        set
        {
            PropertyStore.SetValue(this, PropertyKeys.Summary, value, false);
        }
    }

    /// <summary>
    /// Caption9 only reads and Caption8 only writes, but both use the same Caption key.
    /// </summary>
    public string Caption9
    {
        get
        {
            return PropertyStore.GetValue(this, PropertyKeys.Caption);
        }
    }

    public string Caption8
    {
        set
        {
            PropertyStore.SetValue(this, PropertyKeys.Caption, value, false);
        }
    }

    internal bool GetDirty()
    {
        return dirty;
    }

    internal void ScheduleActivation(bool value)
    {
        dirty = value;
    }

    internal bool GetLocked()
    {
        return locked;
    }

    internal void SetLocked(bool value)
    {
        locked = value;
    }

    /// <summary>
    /// This is async void, so callers cannot await it or catch its exceptions. With
    /// ConfigureAwait(false), the document load may resume on a thread-pool thread.
    /// </summary>
    public override async void Refresh()
    {
        // The document is loaded only when the awaited NodeBase3 check yields false.
        if (!await ((NodeBase3)this).GetStyleSheet().ConfigureAwait(false))
        {
            await PropertyStore.LoadDocumentAsync(this).ConfigureAwait(false);
        }
    }

    internal void NotifyBody(string value)
    {
        // This does nothing until BodyView has been read at least once, because the notifier does
        // not exist before then.
        bodyNotifier?.SetFromString(value);
    }

    internal void NotifyValue(string value)
    {
        valueNotifier?.SetFromString(value);
    }

    private string ReadLocation(Func<ILocation, string> reader)
    {
        string value = PropertyStore.GetValue(this, PropertyKeys.Identifier);
        // Option is passed so that the identifier is parsed in the container's context, and a null
        // identifier yields no URI at all.
        ParsedUri uri = ((value != null) ? new ParsedUri(((ContainerNode3)this).Option, value) : null);
        // Settings are read only from a URI that exists and for which IsValid() returns false; in
        // every other case the result is an empty string.
        if (uri != null && !uri.IsValid())
        {
            ObservableSettings settings = new ObservableSettings(uri);
            return reader(settings);
        }
        return string.Empty;
    }

    private void UpdateLocation(Action<ILocation> writer)
    {
        string value = PropertyStore.GetValue(this, PropertyKeys.Identifier);
        ParsedUri uri = ((value != null) ? new ParsedUri(((ContainerNode3)this).Option, value) : null);
        // When there is no identifier, or IsValid() returns true, the existing value is discarded
        // and a fresh URI built only from Option is used. Setting Title on a blank record
        // therefore creates a new identifier.
        if (uri == null || uri.IsValid())
        {
            uri = new ParsedUri(((ContainerNode3)this).Option);
        }
        ObservableSettings settings = new ObservableSettings(uri);
        writer(settings);
        // The writer's changes are persisted only through this line, because ObservableSettings
        // works on its own copy.
        PropertyStore.SetValue(this, PropertyKeys.Identifier, settings.GetUserInfo(), false);
    }

    private void OnBodyChanged(string value)
    {
        SetProperty(PropertyKeys.Body, value);
    }

    private void OnValueChanged(string value)
    {
        SetProperty(PropertyKeys.Value, value);
    }
}

internal sealed class MergedNode : ExpressionBase, INode
{
    private readonly INode baseNode;

    private readonly INode tailNode;

    private readonly INode insertNode;

    /// <summary>
    /// The first argument becomes the base node, the second the tail and the third the insert,
    /// whatever the parameter names say.
    /// </summary>
    public MergedNode(INode timestampToken, INode sigAttributesHolder, INode unsignedAttributesHolder)
    {
        baseNode = timestampToken;
        tailNode = sigAttributesHolder;
        insertNode = unsignedAttributesHolder;
    }

    public INode GetBase()
    {
        return baseNode;
    }

    public INode GetTail()
    {
        return tailNode;
    }

    public INode GetInsert()
    {
        return insertNode;
    }

    public string Render
    {
        get
        {
            int num;
            string text = string.Empty;
            string text2 = tailNode?.Render;
            // When an insert node exists, both it and the base node must be non-null
            // ArrayDefinition instances, or the casts and calls fail.
            if (insertNode != null)
            {
                INode[] array = ((ArrayDefinition)insertNode).GetItems();
                INode[] array2 = ((ArrayDefinition)baseNode).GetItems();
                List<INode> list = new List<INode>();
                // The loop runs over the base items and indexes the insert items with the same
                // counter, so the insert array needs at least as many items as the base array.
                for (num = 0; num < array2.Length; num++)
                {
                    INode item = array[num];
                    // Base items that are not arrays, or whose paired insert item is null, are
                    // left out of the output completely rather than passed through.
                    if (array2[num] is ArrayDefinition o3 && item != null)
                    {
                        List<INode> list2 = new List<INode>(o3.GetItems());
                        // Each inner array needs at least one item, because inserting at index 1
                        // into an empty list throws. For example, base [[a,b],[c]] with insert
                        // [x,y] gives [[a,x,b],[c,y]].
                        list2.Insert(1, item);
                        list.Add(new ArrayDefinition(list2.ToArray(), null));
                    }
                }
                text = new ArrayDefinition(list.ToArray(), null).Render;
            }
            else if (baseNode != null)
            {
                text = baseNode.Render;
            }
            // The tail is appended after a separator from EmbeddedStrings only when it renders
            // non-empty. If both base and insert are null, the result starts with that separator.
            if (!string.IsNullOrEmpty(text2))
            {
                return text + EmbeddedStrings.GetString(-1352013764) + text2;
            }
            return text;
        }
    }
}
