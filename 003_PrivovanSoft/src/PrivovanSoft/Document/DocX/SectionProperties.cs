/*
 * Groups a section's page setup, its headers and footers, and its footnote and endnote settings.
 * The constructor starts with a new page setup and clones of the document's note settings, and
 * Clone builds a separate instance by cloning each part.
 */
namespace PrivovanSoft.Document.DocX
{
    internal class SectionProperties
    {
        private PageSetup _pageSetup;
        private HeaderFooterCollection _headersFooters;
        private NoteSettings _footnoteSettings;
        private NoteSettings _endnoteSettings;

        public PageSetup PageSetup { get { return _pageSetup; } }
        public HeaderFooterCollection HeadersFooters { get { return _headersFooters; } }
        public NoteSettings FootnoteSettings { get { return _footnoteSettings; } }
        public NoteSettings EndnoteSettings { get { return _endnoteSettings; } }

        public SectionProperties Clone()
        {
            // The collection's Parent must be a DocumentCore or the cast throws. The defaults this
            // constructor creates are replaced on the next lines.
            SectionProperties properties = new SectionProperties((DocumentCore)_headersFooters.Parent);
            properties._pageSetup = _pageSetup.Clone();
            properties._footnoteSettings = _footnoteSettings.Clone();
            properties._endnoteSettings = _endnoteSettings.Clone();
            foreach (HeaderFooter header in _headersFooters)
                properties._headersFooters.Add(header.Clone(true));

            return properties;
        }

        public SectionProperties(DocumentCore document)
        {
            _pageSetup = new PageSetup();
            _headersFooters = new HeaderFooterCollection(document);
            // document must not be null because its Settings are read here.
            _footnoteSettings = document.Settings.Footnote.Clone();
            _endnoteSettings = document.Settings.Endnote.Clone();
        }
    }
}
