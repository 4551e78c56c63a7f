/*
 * Maps keys to generated ParagraphContent objects, each a single grey-text paragraph with fixed
 * author, title, prefix and suffix markers. GetOrCreateStyledParagraph first searches the existing
 * values with ParagraphMatchPredicate, so a repeat request for the same text returns the stored
 * object. Otherwise it builds new content, makes sure a named character style is available, and
 * stores the result under its computed Subject. Import copies every entry into a new cache bound
 * to the session's destination document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;

internal sealed class ParagraphStyleCache : Dictionary<string, ParagraphContent>
{
    public DocumentCore Document()
    {
        return this.document;
    }

    public ParagraphContent GetOrCreateStyledParagraph(string text)
    {
        ParagraphStyleCache.ParagraphMatchPredicate predicate = new ParagraphStyleCache.ParagraphMatchPredicate
        {
            targetText = text
        };
        // The search scans values, not keys, so it is linear in the cache size and matches on
        // content rather than on the Subject key.
        ParagraphContent content = this.Values.FirstOrDefault(new Func<ParagraphContent, bool>(predicate.Matches));
        if (content != null)
        {
            return content;
        }
        content = new ParagraphContent(this.Document());
        // A style with this name is reused if present. Otherwise it is created with the colour
        // (128,128,128), based on what Document().Z returns for the character style type. A
        // same-named style that is not a CharacterStyle is ignored, and the run below gets the
        // grey colour directly instead.
        PrivovanSoft.Document.Style style = this.Document().Styles[StringTable.Z(-1806953944)];
        if (style == null)
        {
            style = new CharacterStyle(StringTable.Z(-1806953944))
            {
                BaseStyle = this.Document().Z<CharacterStyle>(StyleType.Character)
            };
            (style as CharacterStyle).CharacterFormat.FontColor = new Color((byte)128, (byte)128, (byte)128);
            this.Document().Styles.Add(style);
        }
        else if (!(style is CharacterStyle))
        {
            style = null;
        }
        // Exactly one paragraph with one run is added, which is the shape Matches later requires:
        // one block that is a Paragraph whose inline text equals the target.
        content.Blocks().Add(new Paragraph(this.Document(), new Inline[]
        {
            (style == null) ? new Run(this.Document(), predicate.targetText, new CharacterFormat() { FontColor = new Color((byte)128, (byte)128, (byte)128) }) : new Run(this.Document(), predicate.targetText, new CharacterFormat()
            {
                Style = (style as CharacterStyle)
            })
        }));
        content.Author(StringTable.Z(-1806953966));
        content.Title(StringTable.Z(-1806743335));
        content.PrefixLines().Add(StringTable.Z(-1806953929));
        content.SuffixLines().Add(StringTable.Z(-1806756514));
        // Numbering wraps a fresh upper-case GUID in two StringTable parts, so it differs on every
        // creation.
        content.Numbering(StringTable.Z(-1806746139) + Guid.NewGuid().ToString().ToUpperInvariant() + StringTable.Z(-1806746131));
        // Author and title are fixed here, so keys for different texts differ only through the
        // text's hash. If two texts produce the same combined value, the Add below throws, because
        // Dictionary.Add rejects a duplicate key.
        content.Subject(StringTable.Z(-1806953980) + HashCombiner.Combine(new int[]
        {
            predicate.targetText.GetHashCode(),
            content.Author().GetHashCode(),
            content.Title().GetHashCode()
        }).ToString());
        this.Add(content.Subject(), content);
        return content;
    }

    public ParagraphStyleCache Import(ImportSession session)
    {
        // Keys are copied as they are, and values are cloned through CloneForSession; the source
        // cache is left unchanged.
        ParagraphStyleCache result = new ParagraphStyleCache(session.DestinationDocument);
        foreach (KeyValuePair<string, ParagraphContent> keyValuePair in this)
        {
            result.Add(keyValuePair.Key, keyValuePair.Value.CloneForSession(session));
        }
        return result;
    }

    public ParagraphStyleCache(DocumentCore document)
    {
        this.document = document;
    }

    private readonly DocumentCore document;

    private sealed class ParagraphMatchPredicate
    {
        internal bool Matches(ParagraphContent content)
        {
            // All conditions must hold: some prefix line and some suffix line equal the fixed
            // markers, the title matches, and the single block is a Paragraph whose inline text
            // equals targetText. Author, Numbering and Subject are not compared.
            return content.PrefixLines().Any((string line) => string.Equals(line, StringTable.Z(-1806953929))) && content.SuffixLines().Any((string line) => string.Equals(line, StringTable.Z(-1806756514))) && string.Equals(content.Title(), StringTable.Z(-1806743335)) && content.Blocks().Count == 1 && (content.Blocks()[0] as Paragraph != null) && string.Equals((content.Blocks()[0] as Paragraph).Inlines.Content.ToString(), this.targetText);
        }

        public string targetText;
    }
}
