/*
 * Imports plain text as document nodes. Import reads the whole stream using the encoding from the
 * options. ParseText then turns tabs into tab breaks, newlines into new paragraphs or line breaks
 * depending on GetWriteBom(), and other characters from space upward into text runs. Every run and
 * break gets its own clone of the settings. Both Import methods set the options field, which
 * ParseText reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class TextImporter : ParserBase
{
    private Utf8TextOptions options;
    private CacheSettings settings;

    public TextImporter(CacheSettings settings)
    {
        this.settings = settings;
    }

    private IEnumerable<TreeNode2> ParseText(DocumentModel document, string text)
    {
        List<TreeNode2> result = new List<TreeNode2>();
        // Nodes go to the top level until the first paragraph opens; after that they go into that
        // paragraph's children.
        IList target = result;
        ControlNode paragraph = null;
        char[] chars = text.ToCharArray();
        StringBuilder buffer = new StringBuilder();
        for (int index = 0; index < chars.Length; index++)
        {
            char c = chars[index];
            if (c == '\t')
            {
                if (buffer.Length > 0)
                {
                    TextRun5 run = new TextRun5(document, buffer.ToString());
                    run.Style(this.settings.Clone());
                    target.Add(run);
                    buffer.Clear();
                }
                LineBreak tab = new LineBreak(document, (BreakKind)3);
                tab.Z(this.settings.Clone());
                target.Add(tab);
            }
            else if (c == '\n')
            {
                // While no paragraph exists, a run is added even when empty, so with GetWriteBom()
                // true every newline emits a run.
                if (buffer.Length > 0 || paragraph == null)
                {
                    TextRun5 run = new TextRun5(document, buffer.ToString());
                    run.Style(this.settings.Clone());
                    target.Add(run);
                    buffer.Clear();
                }
                // With GetWriteBom() false, each newline opens a paragraph. For example, "a\tb\nc"
                // gives run a, a tab and run b at the top level, followed by a paragraph holding
                // run c.
                if (!options.GetWriteBom())
                {
                    paragraph = new ControlNode(document);
                    result.Add(paragraph);
                    target = paragraph.Context2();
                }
                else
                {
                    LineBreak lineBreak = new LineBreak(document, (BreakKind)0);
                    lineBreak.Z(this.settings.Clone());
                    target.Add(lineBreak);
                }
            }
            else if (c >= ' ')
            {
                buffer.Append(c);
            }
        }
        if (buffer.Length > 0)
        {
            TextRun5 run = new TextRun5(document, buffer.ToString());
            run.Style(this.settings.Clone());
            target.Add(run);
        }
        return result;
    }
    public DocumentModel Import(Stream stream, CodecProviderBase options)
    {
        this.options = (Utf8TextOptions)(object)options;
        string text = string.Empty;
        // Disposing the reader also closes the stream passed in.
        using (StreamReader streamReader = new StreamReader(stream, this.options.CreatePkHandler()))
        {
            text = streamReader.ReadToEnd();
        }
        DocumentModel val = new DocumentModel();
        IEnumerable<TreeNode2> blocks = this.ParseText(val, text);
        ((TreeNode2)(object)val).Range().Z().Z(blocks);
        return val;
    }

    public IEnumerable<TreeNode2> Import(DocumentModel document, string text, CodecProviderBase options)
    {
        this.options = (Utf8TextOptions)(object)options;
        return this.ParseText(document, text);
    }
}
