/*
 * Turns plain text into document elements: tabs become tab special characters, each newline starts
 * a new paragraph, and other characters below a space are dropped. Each Run and tab gets its own
 * clone of the character format given to the constructor, so later edits to one do not touch the
 * others. LoadDocument reads the whole stream with the TxtLoadOptions encoding and inserts the
 * result at the start of a new document; LoadContent parses a string for an existing document.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Txt
{
    internal class TxtReader : IDocumentReader
    {
        private CharacterFormat _format;

        IEnumerable<Element> ParseText(DocumentCore document, string text)
        {
            List<Element> elements = new List<Element>();
            // Text before the first newline goes straight into the returned list, not into a
            // paragraph; after each '\n' new inlines go into that paragraph. "a\tb\nc" gives [Run
            // "a", Tab, Run "b", Paragraph{Run "c"}].
            IList inlines = elements;
            char[] characters = text.ToCharArray();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < characters.Length; i++)
            {
                char ch = characters[i];
                if (ch == '\t')
                {
                    if (sb.Length > 0)
                    {
                        inlines.Add(new Run(document, sb.ToString()) { CharacterFormat = _format.Clone() });
                        sb.Clear();
                    }
                    SpecialCharacter special = new SpecialCharacter(document, SpecialCharacterType.Tab);
                    special.CharacterFormat = _format.Clone();
                    inlines.Add(special);
                }
                else if (ch == '\n')
                {
                    if (sb.Length > 0)
                    {
                        inlines.Add(new Run(document, sb.ToString()) { CharacterFormat = _format.Clone() });
                        sb.Clear();
                    }
                    Paragraph par = new Paragraph(document);
                    elements.Add(par);
                    inlines = par.Inlines;
                }
                else if (ch >= ' ')
                {
                    sb.Append(ch);
                }
            }
            // Flushes text after the last tab or newline.
            if (sb.Length > 0)
            {
                inlines.Add(new Run(document, sb.ToString()) { CharacterFormat = _format.Clone() });
            }
            return elements;
        }

        /// <summary>
        /// Load a document from stream.
        /// </summary>
        /// <param name="stream">Document stream.</param>
        /// <param name="options">Load options.</param>
        /// <returns>Document.</returns>
        public DocumentCore LoadDocument(Stream stream, LoadOptions options)
        {
            string text = string.Empty;
            // options must be a TxtLoadOptions, and disposing the reader also closes the caller's
            // stream.
            using (StreamReader reader = new StreamReader(stream, (options as TxtLoadOptions).Encoding))
            {
                text = reader.ReadToEnd();
            }
            DocumentCore document = new DocumentCore();
            IEnumerable<Element> content = ParseText(document, text);
            document.Content.Start.Insert(content);
            return document;
        }

        /// <summary>
        /// The elements belong to document but are not inserted into it; the caller places them.
        /// </summary>
        public IEnumerable<Element> LoadContent(DocumentCore document, string text, LoadOptions options)
        {
            return ParseText(document, text);
        }

        public TxtReader(CharacterFormat format)
        {
            _format = format;
        }
    }
}
