/*
 * Typed view over one dictionary node whose properties are stored under SH keys. Optional
 * properties read as null when missing or of the wrong kind, and setting them to null or empty
 * removes the key. The body is required and cannot be cleared. Items form a tree through the SH.My
 * parent link, with the document's viewer-preferences state dictionary at the top: GetParent hides
 * that node, FindOwner returns its owner, and IsOwnedByCurrent tests whether this node is it.
 */
using System.Collections.Generic;
using System.Linq;
using System;

internal sealed class PropertySet : DeferredBase
{
    private HashDictionary source;
    private DynamicList2 linkedItems;
    private DirectoryList childItems;
    private SettingsDictionary details;

    private PropertySet(HashDictionary node)
    {
        this.source = node;
        // Both lists get a callback that returns this wrapper whatever flag they pass.
        this.childItems = new DirectoryList(ReturnSelf);
        this.linkedItems = new DynamicList2(ReturnThis);
        this.details = new SettingsDictionary(source);
    }
    internal override TreeNodeBase GetOrCreateResult()
    {
        return source;
    }
    internal Int32? GetIndex()
    {
        // A value of another kind fails the IntegerValue cast and reads as missing.
        var value = DictionaryChain.GetResolvedValue(source, SH.kx, true, [ValueKind.Number]) as IntegerValue;
        if (value is null)
        {
            return null;
        }
        return value.GetEmpty();
    }
    internal void SetIndex(Int32? index)
    {
        if (!index.HasValue)
        {
            source.Remove(SH.kx);
            return;
        }
        source[SH.kx] = IntegerValue.Create(index.Value);
    }
    internal Boolean IsOwnedByCurrent()
    {
        // Returns false when the node has no document or the document has no viewer preferences.
        var document = source.ValidateWritable();
        if (document is not null)
        {
            var preferences = document.GetViewerPreferences();
            if (preferences is not null)
            {
                return preferences.GetStateDictionary() == source;
            }
        }
        return false;
    }
    public DateTimeOffset? GetCreated()
    {
        var value = DictionaryChain.GetResolvedValue(source, SH.Cg, true, [ValueKind.String]) as StringValue;
        if (value is null)
        {
            return null;
        }
        return value.jli();
    }
    public void SetCreated(DateTimeOffset? created)
    {
        if (created is null)
        {
            source.Remove(SH.Cg);
            return;
        }
        // The date is stored as a string value, which GetCreated parses back through jli.
        source[SH.Cg] = StringValue.Z(created.Value);
    }
    public String GetSubject()
    {
        var value = DictionaryChain.GetResolvedValue(source, SH.Tg, true, [ValueKind.String]) as StringValue;
        return value is null ? null : value.ToString();
    }
    public void SetSubject(String subject)
    {
        // An empty subject is treated like null and removes the key.
        if (String.IsNullOrEmpty(subject))
        {
            source.Remove(SH.Tg);
            return;
        }
        source[SH.Tg] = StringValue.Z(subject);
    }
    public DynamicList2 GetLinkedItems()
    {
        return linkedItems;
    }
    public DirectoryList GetChildItems()
    {
        return childItems;
    }
    public DateTimeOffset? GetDelivered()
    {
        var value = DictionaryChain.GetResolvedValue(source, SH.q2, true, [ValueKind.String]) as StringValue;
        if (value is null)
        {
            return null;
        }
        return value.jli();
    }
    public void SetDelivered(DateTimeOffset? delivered)
    {
        if (!delivered.HasValue)
        {
            source.Remove(SH.q2);
            return;
        }
        source[SH.q2] = StringValue.Z(delivered.Value);
    }
    public String GetBody()
    {
        // There is no null handling here: the body is expected to be present as a string value.
        return ((StringValue)DictionaryChain.GetResolvedRequiredValue(source, SH.T2, [ValueKind.String])).ToString();
    }
    public void SetBody(String body)
    {
        if (String.IsNullOrEmpty(body))
        {
            // Empty bodies are refused as well as null ones, since the body has no removal path.
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780545));
        }
        source[SH.T2] = StringValue.Z(body);
    }
    public PropertySet GetParent()
    {
        var parent = (HashDictionary)DictionaryChain.GetResolvedValue(source, SH.My, true, [ValueKind.Dictionary]);
        // The top-level state dictionary is never reported as a parent, so items directly under it
        // return null here.
        if (parent is null || source.ValidateWritable() is not null && source.ValidateWritable().GetViewerPreferences() is not null && source.ValidateWritable().GetViewerPreferences().GetStateDictionary() == parent)
        {
            return null;
        }
        return Wrap(parent);
    }
    public SettingsDictionary GetDetails()
    {
        return details;
    }
    public ImageResource GetContent()
    {
        var stream = DictionaryChain.GetResolvedValue(source, SH.Qw, true, [ValueKind.Stream]) as PdfStreamObject;
        if (stream is null)
        {
            return null;
        }
        return ImageResource.Z(stream);
    }

    public void SetContent(ImageResource content)
    {
        if (content is null)
        {
            source.Remove(SH.Qw);
            return;
        }
        // Stores the resource's underlying element, which GetContent wraps again with
        // ImageResource.Z.
        source[SH.Qw] = ElementExtensions2.AsYhElement(content).GetEmpty();
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override String ToString()
    {
        // Goes through GetBody, so it relies on the body being present.
        var index = GetIndex();
        var body = GetBody();
        var separator = EmbeddedStrings.GetString(-1352011435);
        var suffix =
            index.HasValue
            ? $"{EmbeddedStrings.GetString(-1351780558)}{index.Value}{EmbeddedStrings.GetString(-1352013645)}"
            : String.Empty;
        // The index part is added only when an index is stored; otherwise the text is the body
        // followed by the separator.
        return body + separator + suffix;
    }

    internal PdfMarkupStyle FindOwner()
    {
        var node = ElementExtensions2.AsYhElement(this);
        // Follows parent links up to the topmost node, then checks whether that node is the
        // document's state dictionary.
        while (DictionaryChain.GetResolvedValue(node, SH.My, true, [ValueKind.Dictionary]) is HashDictionary parent)
        {
            node = parent;
        }
        var document = node.ValidateWritable();
        if (document is not null)
        {
            var preferences = document.GetViewerPreferences();
            if (preferences is not null && preferences.GetStateDictionary() == node)
            {
                return preferences;
            }
        }
        return null;
    }

    internal IEnumerable<PropertySet> Enumerate(Boolean recursive)
    {
        // Pre-order: this item comes first, then each child's full subtree when recursive is set;
        // otherwise only this item is returned.
        yield return this;
        if (recursive)
        {
            foreach (var item in childItems.SelectMany(g => g.Enumerate(true)))
            {
                yield return item;
            }
        }
    }

    internal static PropertySet Wrap(HashDictionary node)
    {
        // The constructor is private, so wrappers are made only through
        // ElementExtensions2.GetOrCreate with this factory.
        return ElementExtensions2.GetOrCreate(node, () => new PropertySet(node));
    }

    internal static PropertySet CreateNew()
    {
        var node = HashDictionary.CreateDefault();
        // Called for its effect on the new node before wrapping; its result is discarded.
        node.GetFrameOrDefault();
        return Wrap(node);
    }
    private PropertySet ReturnSelf(Boolean value)
    {
        return this;
    }
    private PropertySet ReturnThis(Boolean value)
    {
        return this;
    }
}
