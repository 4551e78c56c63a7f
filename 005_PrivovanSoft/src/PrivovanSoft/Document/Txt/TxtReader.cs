/*
 * Turns plain text into document elements. LoadDocument reads a whole stream using the encoding
 * from TxtLoadOptions and inserts the result at the start of a new DocumentCore. LoadContent
 * builds elements from a string for an existing document. Both store the options in _options
 * first, because BuildElements reads AllowLineBreaks from that field. BuildElements scans the text
 * one character at a time: printable characters are gathered into runs, and tabs and newlines
 * become special characters or new paragraphs.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PrivovanSoft.Document.Txt
{
    internal class TxtReader : IDocumentReader
    {
        TxtLoadOptions _options;
        /// <summary>
        /// Template format: each run and special character gets its own Clone() of it, not this
        /// instance.
        /// </summary>
        CharacterFormat _characterFormat;
        public TxtReader(CharacterFormat cf)
        {
            _characterFormat = cf;
        }

        IEnumerable<Element> BuildElements(DocumentCore document, string text)
        {
            // Where new inlines go. It starts as the returned list itself, so text before the
            // first newline lands at top level. After a newline with AllowLineBreaks off, it
            // points at the new paragraph's Inlines. Example: "a\tb\nc" gives Run "a", Tab, Run
            // "b", then a Paragraph holding Run "c".
            IList itemsStorage;
            List<Element> elements = new List<Element>();
            itemsStorage = elements;
            Paragraph para = null;

            char[] txtBuf = text.ToCharArray();

            StringBuilder s = new StringBuilder();

            for (int i = 0; i < txtBuf.Length; i++)
            {
                char c = txtBuf[i];
                if (c == '\t')
                {
                    // Pending text is flushed first so its run stays ahead of the tab.
                    if (s.Length > 0)
                    {
                        itemsStorage.Add(new Run(document, s.ToString()) { CharacterFormat = _characterFormat.Clone() });
                        s.Clear();
                    }
                    var specialChar = new SpecialCharacter(document, SpecialCharacterType.Tab);
                    specialChar.CharacterFormat = _characterFormat.Clone();
                    itemsStorage.Add(specialChar);
                }
                else if (c == '\n')
                {
                    if (s.Length > 0)
                    {
                        itemsStorage.Add(new Run(document, s.ToString()) { CharacterFormat = _characterFormat.Clone() });
                        s.Clear();
                    }

                    if (!_options.AllowLineBreaks)
                    {
                        para = new Paragraph(document);
                        elements.Add(para);
                        itemsStorage = para.Inlines;
                    }
                    else
                    {
                        var specialChar = new SpecialCharacter(document, SpecialCharacterType.LineBreak);
                        specialChar.CharacterFormat = _characterFormat.Clone();
                        itemsStorage.Add(specialChar);
                    }
                }
                else if (c >= ' ')
                    s.Append(c);
            }
            // Text after the last tab or newline is still pending here and would be lost without
            // this step.
            if (s.Length > 0)
            {
                itemsStorage.Add(new Run(document, s.ToString()) { CharacterFormat = _characterFormat.Clone() });
            }
            return elements;
        }

        #region IDocumentReader Members

        public DocumentCore LoadDocument(Stream stream, LoadOptions options)
        {
            _options = (TxtLoadOptions)options;

            string text = string.Empty;
            using (StreamReader reader = new StreamReader(stream, _options.Encoding))
                text = reader.ReadToEnd();

            DocumentCore document = new DocumentCore();

            IEnumerable<Element> content = BuildElements(document, text);

            document.Content.Start.Insert(content);

            return document;
        }

        public IEnumerable<Element> LoadContent(DocumentCore document, string body, LoadOptions options)
        {
            _options = (TxtLoadOptions)options;
            return BuildElements(document, body);
        }

        #endregion
    }
}
