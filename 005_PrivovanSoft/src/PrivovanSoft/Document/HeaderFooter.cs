using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// A header or footer of a section: its kind and the blocks it shows on the pages.
    /// </summary>
    internal sealed class HeaderFooter : Element, IContentElement
    {
        private readonly HeaderFooterType headerFooterType;
        private readonly BlockCollection blocks;

        public HeaderFooter(DocumentCore document, HeaderFooterType type) : base(document)
        {
            this.headerFooterType = type;
            this.blocks = new BlockCollection(this, Array.Empty<ElementType>());
        }

        public HeaderFooter(DocumentCore document, HeaderFooterType type, params Block[] blocks) : this(document, type)
        {
            foreach (Block block in blocks)
                this.blocks.Add(block);
        }

        public override ElementType ElementType
        {
            get { return ElementType.HeaderFooter; }
        }

        public HeaderFooterType HeaderFooterType
        {
            get { return this.headerFooterType; }
        }

        public bool IsHeader
        {
            get { return this.headerFooterType <= HeaderFooterType.HeaderFirst; }
        }

        public BlockCollection Blocks
        {
            get { return this.blocks; }
        }

        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { return new ElementCollection[] { this.blocks }; }
        }

        public new HeaderFooter Clone(bool cloneBlocks)
        {
            return (HeaderFooter)this.CloneElement(cloneBlocks);
        }

        /// <summary>
        /// A copy with its blocks, as a header or footer of the given kind.
        /// </summary>
        public HeaderFooter Clone(HeaderFooterType type)
        {
            HeaderFooter headerFooter = new HeaderFooter(this.Document, type);
            foreach (Block block in this.blocks)
                headerFooter.Blocks.Add(block.Clone(true));
            return headerFooter;
        }

        protected override Element CloneElement(bool cloneBlocks)
        {
            HeaderFooter headerFooter = new HeaderFooter(this.Document, this.headerFooterType);
            if (cloneBlocks)
            {
                foreach (Block block in this.blocks)
                    headerFooter.Blocks.Add(block.Clone(true));
            }
            return headerFooter;
        }

        internal override Element Export(ImportSession session, bool cloneBlocks)
        {
            HeaderFooter headerFooter = new HeaderFooter(session.DestinationDocument, this.headerFooterType);
            if (cloneBlocks)
            {
                foreach (Block block in this.blocks)
                    headerFooter.Blocks.Add((Block)block.Export(session, true));
            }
            return headerFooter;
        }
    }
}
