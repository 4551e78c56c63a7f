/*
 * Keeps an ordered list of TextItem2 entries. The list can be set from text, grown or shrunk one
 * parsed entry at a time, and written back as text joined by an embedded separator. Parsing
 * services are fetched from the Host on each call. After a Parse that returns normally, the list
 * holds at least one entry, with a default SelectorGroup used when nothing was parsed.
 */
using System.Collections;

internal sealed class NodeRegistry : IMediaList, System.Collections.Generic.IEnumerable<TextItem2>, System.Collections.IEnumerable, IWritable
{
    private readonly Host host;
    private readonly System.Collections.Generic.List<TextItem2> media;

    internal NodeRegistry(Host host)
    {
        this.host = host;
        this.media = new System.Collections.Generic.List<TextItem2>();
    }

    public string this[int index]
    {
        get
        {
            // Renders one entry to text on every call. An out-of-range index throws from the List.
            return DocumentTextExtensions.ToDocumentText((IWritable)this.media[index]);
        }
    }

    public int GetLength()
    {
        return this.media.Count;
    }

    public IDocumentLoader ResolveService()
    {
        return host.GetService<IDocumentLoader>();
    }

    public ITypeResolver ResolveContext()
    {
        return host.GetService<ITypeResolver>();
    }

    public string GetText()
    {
        return DocumentTextExtensions.ToDocumentText((IWritable)this);
    }

    public void SetText(string value)
    {
        this.Parse(value, true);
    }

    public void Parse(string value, bool throwOnError)
    {
        // The list is cleared before parsing, so a failed parse with throwOnError leaves it empty
        // when the exception is thrown.
        this.media.Clear();
        // A null value is parsed as EasingNames.Default.
        System.Collections.Generic.IEnumerable<SelectorGroup> parsed = ListParser.ParseText(value ?? EasingNames.Default, ResolveContext());
        if (parsed != null)
        {
            this.media.AddRange((System.Collections.Generic.IEnumerable<TextItem2>)parsed);
        }
        else if (throwOnError)
        {
            throw new DomException(ErrorCode2.Syntax);
        }
        // Also covers a parse that succeeds but yields no entries.
        if (this.media.Count == 0)
        {
            this.media.Add((TextItem2)new SelectorGroup(EasingNames.Default, true, false));
        }
    }

    public void AppendMedium(string value)
    {
        SelectorGroup medium = TypeNameParser.ParseTypeName(value, ResolveContext()) ?? throw new DomException(ErrorCode2.Syntax);
        this.media.Add((TextItem2)medium);
    }

    public void RemoveMedium(string value)
    {
        SelectorGroup medium = TypeNameParser.ParseTypeName(value, ResolveContext()) ?? throw new DomException(ErrorCode2.Syntax);
        // Only the first entry equal to the parsed medium is removed, and later duplicates stay.
        // If nothing matches, NotFound is thrown.
        for (int index = 0; index < this.media.Count; index++)
        {
            if (this.media[index].Equals((object)medium))
            {
                this.media.RemoveAt(index);
                return;
            }
        }
        throw new DomException(ErrorCode2.NotFound);
    }

    /// <summary>
    /// Unlike Parse, this adds no default entry, so an empty input leaves the list empty.
    /// </summary>
    public void Replace(System.Collections.Generic.IEnumerable<TextItem2> items)
    {
        this.media.Clear();
        this.media.AddRange(items);
    }

    public void WriteTo(System.IO.TextWriter writer, WriteContext context)
    {
        // The separator goes only between entries, and an empty list writes nothing.
        if (this.media.Count > 0)
        {
            this.media[0].WriteTo(writer, context);
            for (int index = 1; index < this.media.Count; index++)
            {
                writer.Write(EmbeddedStrings.GetString(-1352013694));
                this.media[index].WriteTo(writer, context);
            }
        }
    }

    public System.Collections.Generic.IEnumerator<TextItem2> GetEnumerator()
    {
        return (System.Collections.Generic.IEnumerator<TextItem2>)this.media.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
