/*
 * Holds one section's page setup, its header/footer collection and its own footnote and endnote
 * settings. The constructor ties the header/footer collection to the document and takes a Clone()
 * of the document-wide note settings. Clone() builds a new instance for the same document, then
 * overwrites its page setup and note settings with clones and adds a clone of each header/footer.
 */
namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Represents section's properties.
    /// </summary>
    internal partial class SectionProperties
    {
        PageSetup pageSetup;
        NoteSettings footnoteSettings;
        NoteSettings endnoteSettings;

        /// <summary>
        /// Create an instance of SectionProperties.
        /// </summary>
        /// <param name="documentCore">Document</param>
        public SectionProperties(DocumentCore documentCore)
        {
            pageSetup = new PageSetup();
            headersFooters = new HeaderFooterCollection(documentCore);

            // Each section keeps the result of Clone() on the document's Footnote and Endnote
            // settings, not the document's own instances.
            this.footnoteSettings = documentCore.Settings.Footnote.Clone();
            this.endnoteSettings = documentCore.Settings.Endnote.Clone();
        }

        public PageSetup PageSetup
        {
            get { return this.pageSetup; }
        }

        public HeaderFooterCollection HeadersFooters
        {
            get { return this.headersFooters; }
        }

        /// <summary>
        /// Gets footnote settings.
        /// </summary>
        public NoteSettings FootnoteSettings
        {
            get { return this.footnoteSettings; }
        }

        /// <summary>
        /// Gets endnote settings.
        /// </summary>
        public NoteSettings EndnoteSettings
        {
            get { return this.endnoteSettings; }
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public SectionProperties Clone()
        {
            // headersFooters.Parent supplies the document that the constructor needs; the page
            // setup and note settings the constructor makes are replaced just below.
            SectionProperties newSectionProp = new SectionProperties(headersFooters.Parent);

            newSectionProp.pageSetup = this.pageSetup.Clone();
            newSectionProp.footnoteSettings = this.footnoteSettings.Clone();
            newSectionProp.endnoteSettings = this.endnoteSettings.Clone();

            // Headers/footers go into the collection the constructor created for the new instance,
            // each added as hf.Clone(true).
            foreach(HeaderFooter hf in this.headersFooters)
                newSectionProp.headersFooters.Add(hf.Clone(true));
            
            return newSectionProp;
        }
    }
}
