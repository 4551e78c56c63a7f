/*
 * Holds a paragraph's metadata, prefix and suffix line lists, style reference and block
 * collection, and copies all of them into another document through an import session.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document;

internal sealed partial class ParagraphContent
{
    private string title;

    private string author;

    private string subject;

    private bool keepTogether;

    /// <summary>
    /// Created in the constructor and never replaced; callers change its contents through the list
    /// that PrefixLines returns.
    /// </summary>
    private readonly IList<string> prefixLines;

    private readonly IList<string> suffixLines;

    private string styleName;

    private string numbering;

    private ParagraphStyle paragraphStyle;

    /// <summary>
    /// The block collection starts empty, bound to the given document and built with an empty
    /// ElementType array.
    /// </summary>
    public ParagraphContent(DocumentCore dc)
    {
        gmi = new BlockCollection(dc, Array.Empty<ElementType>());
        prefixLines = new List<string>();
        suffixLines = new List<string>();
    }

    public BlockCollection Blocks()
    {
        return gmi;
    }

    public string Title()
    {
        return title;
    }

    public void Title(string value)
    {
        title = value;
    }

    public string Author()
    {
        return author;
    }

    public void Author(string value)
    {
        author = value;
    }

    public string Subject()
    {
        return subject;
    }

    public void Subject(string value)
    {
        subject = value;
    }

    public bool KeepTogether()
    {
        return keepTogether;
    }

    public void KeepTogether(bool value)
    {
        keepTogether = value;
    }

    public IList<string> PrefixLines()
    {
        return prefixLines;
    }

    public IList<string> SuffixLines()
    {
        return suffixLines;
    }

    public string StyleName()
    {
        return styleName;
    }

    public void StyleName(string value)
    {
        styleName = value;
    }

    public string Numbering()
    {
        return numbering;
    }

    public void Numbering(string value)
    {
        numbering = value;
    }

    public ParagraphStyle ParagraphStyle()
    {
        return paragraphStyle;
    }

    public void ParagraphStyle(ParagraphStyle value)
    {
        paragraphStyle = value;
    }

    /// <summary>
    /// Builds a new instance owned by the session's destination document. Scalar values are copied
    /// directly. List items go into the new instance's own lists, so later edits to either list do
    /// not reach the other. The style is remapped through the session, and each block is imported
    /// into the destination document before being added.
    /// </summary>
    public ParagraphContent CloneForSession(ImportSession session)
    {
        ParagraphContent paragraphContent = new ParagraphContent(session.DestinationDocument);
        paragraphContent.Title(Title());
        paragraphContent.Author(Author());
        paragraphContent.Subject(Subject());
        paragraphContent.KeepTogether(KeepTogether());
        foreach (string item in PrefixLines())
        {
            paragraphContent.PrefixLines().Add(item);
        }
        foreach (string item2 in SuffixLines())
        {
            paragraphContent.SuffixLines().Add(item2);
        }
        paragraphContent.StyleName(StyleName());
        paragraphContent.Numbering(Numbering());
        if (ParagraphStyle() != null)
        {
            // If the session maps the style to something that is not a ParagraphStyle, the as cast
            // leaves the copy's style null.
            paragraphContent.ParagraphStyle(session.Z(ParagraphStyle()) as ParagraphStyle);
        }
        foreach (Block item3 in Blocks())
        {
            // Blocks are imported one at a time in source order, so the copy keeps the original
            // block order.
            Block block = session.DestinationDocument.Import<Block>(item3, true, session);
            paragraphContent.Blocks().Add(block);
        }
        return paragraphContent;
    }
}
