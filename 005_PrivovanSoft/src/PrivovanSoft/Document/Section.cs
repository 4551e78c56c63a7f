using System;
using System.Collections.Generic;

using PrivovanSoft.Document.Pagination;
using PrivovanSoft.Document.Tables;
#region using

#endregion

namespace PrivovanSoft.Document
{
    internal sealed partial class Section : Element, IContentElement
    {
        private PageSetup pageSetup;
        private NoteSettings endnoteSettings;
        private NoteSettings footnoteSettings;
        private BlockCollection blocks;
        private HeaderFooterCollection headersFooters;

        /// <summary>
        /// The note settings are cloned from the document settings, so editing them here leaves the
        /// document defaults unchanged. The block and header/footer collections are built with this
        /// section as owner.
        /// </summary>
        public Section(DocumentCore document) : base(document)
        {
            this.blocks = new BlockCollection(this);
            this.pageSetup = new PageSetup();
            this.endnoteSettings = document.Settings.Endnote.Clone();
            this.footnoteSettings = document.Settings.Footnote.Clone();
            this.headersFooters = new HeaderFooterCollection(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Section"/> class.
        /// </summary>
        /// <param name="document">Document containing the Element.</param>
        /// <param name="items">Content of the section.</param>
        public Section(DocumentCore document, params Block[] items) : this(document)
        {
            // Items are added in array order; a null array throws when enumerated.
            foreach (var item in items)
                this.blocks.Add(item);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Section"/> class.
        /// </summary>
        /// <param name="document">Document containing the Element.</param>
        /// <param name="items">Content of the section.</param>
        public Section(DocumentCore document, IEnumerable<Block> items) : this(document)
        {
            foreach (var item in items)
                this.blocks.Add(item);
        }

        #region Properties

        public override ElementType ElementType
        {
            get { return ElementType.Section; }
        }

        /// <summary>
        /// Gets a collection of sections that contains the section.
        /// </summary>
        public SectionCollection ParentCollection
        {
            get { return this._parentCollection as SectionCollection; }
        }

        /// <summary>
        /// Content of this Section.
        /// </summary>
        public BlockCollection Blocks
        {
            get
            {
                return this.blocks;
            }
        }

        /// <summary>
        /// Setting of the page in this section.
        /// </summary>
        public PageSetup PageSetup
        {
            get { return this.pageSetup; }
            set 
            {
                // The page setup is linked back to this section before it is stored, and null is
                // rejected. Going through this setter keeps the link correct for clones.
                if (value == null)
                    throw new ArgumentNullException();
                value.Section = this;
                this.pageSetup = value;
            }
        }

        /// <summary>
        /// Returns the endnote properties of a this section.
        /// </summary>
        public NoteSettings EndnoteSettings
        {
            get { return this.endnoteSettings; }
            // Unlike PageSetup, the internal setters store the value as given, with no null check
            // or back-link.
            internal set { this.endnoteSettings = value; }
        }

        /// <summary>
        /// Returns the footnote properties of a this section.
        /// </summary>
        public NoteSettings FootnoteSettings
        {
            get { return this.footnoteSettings; }
            internal set { this.footnoteSettings = value; }
        }

        /// <summary>
        /// Content of page headers and footers.
        /// </summary>
        public HeaderFooterCollection HeadersFooters
        {
            get
            {
                return this.headersFooters;
            }
        }
        #endregion


        /// <summary>
        /// Performs a logical union of the current element with another one if possible.
        /// </summary>
        /// <param name="element">An element to insert.</param>
        /// <param name="position">The position to insert at.</param>
        /// <returns>The content range of the inserted/united element.</returns>
        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            // A section inserted into a section is left to the base logic. Content that can live
            // in a section goes to Blocks, and anything else is passed up to the parent.
            if (element is Section)
                return base.InsertElement(element, position);

            if (element is Inline || element is Block || element is TableCell || element is TableRow)
                return Blocks.InsertElement(element, position);

            return this.InsertParentElement(element, position);
        }

        #region Export data overrides

        protected override Element CloneElement(bool withContent)
        {
            // The new section already holds note settings cloned from the document; they are
            // replaced by clones of this section's own settings. PageSetup goes through the setter
            // so the copy's setup points at the copy.
            Section copy = new Section(this.Document);
            copy.PageSetup = this.PageSetup.Clone();
            copy.endnoteSettings = this.EndnoteSettings.Clone();
            copy.footnoteSettings = this.FootnoteSettings.Clone();

            // Without content, the copy has no blocks and no headers or footers.
            if (withContent)
            {
                foreach (Block item in this.Blocks)
                    copy.Blocks.Add(item.Clone(true));

                foreach (HeaderFooter item in this.HeadersFooters)
                    copy.HeadersFooters.Add(item.Clone(true));
            }
            return copy;
        }

        public Section Clone(bool withContent)
        {
            return (Section)CloneElement(withContent);
        }

        internal override Element Export(ImportSession session, bool copyContent)
        {
            // PageSetup and note settings are cloned rather than exported through the session;
            // only blocks and headers/footers pass through session.Export.
            Section destCopy = new Section(session.DestinationDocument);
            destCopy.PageSetup = this.PageSetup.Clone();
            destCopy.endnoteSettings = this.EndnoteSettings.Clone();
            destCopy.footnoteSettings = this.FootnoteSettings.Clone();

            if (copyContent)
            {
                foreach (Block item in this.Blocks)
                    destCopy.Blocks.Add((Block)item.Export(session, true));

                foreach (HeaderFooter item in this.HeadersFooters)
                    destCopy.HeadersFooters.Add((HeaderFooter)item.Export(session, true));
            }
            return destCopy;
        }
        #endregion


        internal override FrameBase CreateFrame(FramesContainer container, FormatState state)
        {
            // The format state is not handed to the section frame.
            return new SectionFrame(container, this);
        }


        /// <summary>
        /// Content is listed as blocks first, then headers and footers.
        /// </summary>
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get
            {
                return new ElementCollection[]
                {
                    blocks,
                    headersFooters,
                };
            }
        }
    }
}
