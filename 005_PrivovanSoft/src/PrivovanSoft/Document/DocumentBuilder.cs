namespace PrivovanSoft.Document
{
    /// <summary>
    /// Appends content at a cursor: paragraphs into the current block collection, and table
    /// cells into one table at the cursor (DocumentCore writes its notice this way for XML).
    /// </summary>
    internal sealed class DocumentBuilder
    {
        private readonly DocumentCore document;
        private BlockCollection blocks;
        private Tables.TableRow row;
        private BlockCollection sectionBlocks;

        public DocumentBuilder(DocumentCore document)
        {
            this.document = document;
        }

        /// <summary>
        /// Puts the cursor at the end of the last section, adding a section when there is none.
        /// </summary>
        public void MoveToDocumentEnd()
        {
            if (this.document.Sections.Count == 0)
                this.document.Sections.Add(new Section(this.document));
            this.sectionBlocks = ((Section)this.document.Sections.GetLastElement()).Blocks;
            this.blocks = this.sectionBlocks;
            this.row = null;
        }

        /// <summary>
        /// Adds a cell to the row at the cursor (starting a table of one row at the end of the
        /// section the first time) and moves the cursor into it.
        /// </summary>
        public Tables.TableCell InsertCell()
        {
            if (this.sectionBlocks == null)
                this.MoveToDocumentEnd();
            if (this.row == null)
            {
                this.row = new Tables.TableRow(this.document);
                this.sectionBlocks.Add(new Tables.Table(this.document, this.row));
            }
            Tables.TableCell cell = new Tables.TableCell(this.document);
            this.row.Cells.Add(cell);
            this.blocks = cell.Blocks;
            return cell;
        }

        /// <summary>
        /// Adds a paragraph of the text at the cursor.
        /// </summary>
        public Paragraph InsertParagraph(string text)
        {
            if (this.blocks == null)
                this.MoveToDocumentEnd();
            Paragraph paragraph = new Paragraph(this.document, text);
            this.blocks.Add(paragraph);
            return paragraph;
        }
    }
}
