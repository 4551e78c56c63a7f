/*
 * Stores seven string fields of a resource entry as named values in the base collection; each
 * property reads with ReadValue and writes with UpsertValue under its StringTable element name.
 * The set of those names, compared without regard to case, goes to the base constructor along with
 * the VALUE kind and LookupKeys.FourthName. Extra always reads empty and drops assignments.
 * AttachNode copies the seven fields from another IResourceFields entry into this one.
 */
using System;

internal sealed class ResourceEntry2 : NamedValueCollection, IResourceFields, ElementState, IWritable, ElementWrapper2, System.Collections.Generic.IEnumerable<NodeBase2>, System.Collections.IEnumerable
{
    internal ResourceEntry2(Context2 context) : base(context, ElementKind4.VALUE, LookupKeys.FourthName, _baseClasses) { }
    /// <summary>
    /// Because this field is static, it is filled before any instance constructor passes it to the
    /// base, even though it is declared after the constructor.
    /// </summary>
    private static readonly System.Collections.Generic.HashSet<string> _baseClasses = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
        StringTable.ELEMENT_SENDER, StringTable.ELEMENT_FILE, StringTable.ELEMENT_TAB,
        StringTable.ELEMENT_DEPEND, StringTable.ELEMENT_PROP, StringTable.ELEMENT_TOUR,
        StringTable.ELEMENT_DOCUMENT,
    };
    //// ============================================== PROPERTIES

    internal string GetDocument()
    {
        // Gives the same result as the explicit Document getter without a cast to IResourceFields.
        return ReadValue(StringTable.ELEMENT_DOCUMENT);
    }

    string IResourceFields.Sender
    {
        get { return ReadValue(StringTable.ELEMENT_SENDER); }
        set { UpsertValue(StringTable.ELEMENT_SENDER, value); }
    }

    string IResourceFields.File
    {
        get { return ReadValue(StringTable.ELEMENT_FILE); }
        set { UpsertValue(StringTable.ELEMENT_FILE, value); }
    }

    string IResourceFields.Tab
    {
        get { return ReadValue(StringTable.ELEMENT_TAB); }
        set { UpsertValue(StringTable.ELEMENT_TAB, value); }
    }

    string IResourceFields.Depend
    {
        get { return ReadValue(StringTable.ELEMENT_DEPEND); }
        set { UpsertValue(StringTable.ELEMENT_DEPEND, value); }
    }

    string IResourceFields.Prop
    {
        get { return ReadValue(StringTable.ELEMENT_PROP); }
        set { UpsertValue(StringTable.ELEMENT_PROP, value); }
    }

    string IResourceFields.Tour
    {
        get { return ReadValue(StringTable.ELEMENT_TOUR); }
        set { UpsertValue(StringTable.ELEMENT_TOUR, value); }
    }

    string IResourceFields.Document
    {
        get { return ReadValue(StringTable.ELEMENT_DOCUMENT); }
        set { UpsertValue(StringTable.ELEMENT_DOCUMENT, value); }
    }

    string IResourceFields.Extra
    {
        get { return string.Empty; }
        set { }
    }

    //// ============================================= IMPLEMENTATION

    protected override void AttachNode(ElementState value)
    {
        // The cast throws InvalidCastException when value does not implement IResourceFields;
        // Extra is not copied.
        IResourceFields other = (IResourceFields)value;
        this.UpsertValue(StringTable.ELEMENT_SENDER, other.Sender);
        this.UpsertValue(StringTable.ELEMENT_FILE, other.File);
        this.UpsertValue(StringTable.ELEMENT_TAB, other.Tab);
        this.UpsertValue(StringTable.ELEMENT_DEPEND, other.Depend);
        this.UpsertValue(StringTable.ELEMENT_PROP, other.Prop);
        this.UpsertValue(StringTable.ELEMENT_TOUR, other.Tour);
        this.UpsertValue(StringTable.ELEMENT_DOCUMENT, other.Document);
    }
}
