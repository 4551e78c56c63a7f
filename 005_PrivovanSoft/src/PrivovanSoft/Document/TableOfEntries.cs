using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// A table of contents (or of figures, authorities, index) as a block: the field that
    /// builds it (its type and instruction text) and the paragraphs of its entries.
    /// </summary>
    internal sealed class TableOfEntries : Block, IContentElement
    {
        private readonly FieldType fieldType;
        private readonly BlockCollection entries;

        public TableOfEntries(DocumentCore document, FieldType fieldType) : base(document)
        {
            this.fieldType = fieldType;
            this.entries = new BlockCollection(this, ElementType.Paragraph);
        }

        public override ElementType ElementType
        {
            get { return ElementType.TableOfEntries; }
        }

        public FieldType FieldType
        {
            get { return this.fieldType; }
        }

        /// <summary>
        /// The field instruction, e.g. TOC \o "1-3" \h.
        /// </summary>
        public string InstructionText { get; set; }

        /// <summary>
        /// Whether the entries must be rebuilt from the document before they are shown.
        /// </summary>
        public bool IsDirty { get; set; }

        public BlockCollection Entries
        {
            get { return this.entries; }
        }

        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { return new ElementCollection[] { this.entries }; }
        }

        protected override Element CloneElement(bool cloneEntries)
        {
            TableOfEntries toc = new TableOfEntries(this.Document, this.fieldType) { InstructionText = this.InstructionText, IsDirty = this.IsDirty };
            if (cloneEntries)
            {
                foreach (Block block in this.entries)
                    toc.Entries.Add(block.Clone(true));
            }
            return toc;
        }

        internal override Element Export(ImportSession session, bool cloneEntries)
        {
            TableOfEntries toc = new TableOfEntries(session.DestinationDocument, this.fieldType) { InstructionText = this.InstructionText, IsDirty = this.IsDirty };
            if (cloneEntries)
            {
                foreach (Block block in this.entries)
                    toc.Entries.Add((Block)block.Export(session, true));
            }
            return toc;
        }
    }
}
