/*
 * A paragraph block that owns its inline content and its formats, and resolves values for them.
 * Each format setter makes this paragraph the format's resolver and detaches the format it
 * replaces. Format lookups come back through TryResolve and ToggleTryResolve, which check these
 * sources in order: list format, paragraph style or the document's default paragraph style, the
 * nearest enclosing table cell, and finally document defaults. Clone and Export rebuild the
 * formats and can also deep-copy the inlines. GetPreviousParagraph and GetNextParagraph walk
 * renderable blocks, going down into tables and back out of cells and rows, to find the
 * neighbouring paragraph in reading order.
 */
using PrivovanSoft.Document.Tables;
using System;
using System.Linq;
using System.Collections.Generic;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a paragraph.
    /// </summary>
    internal sealed partial class Paragraph : Block, IContentElement, IFormatResolving
    {
        /// <summary>
        /// The format fields are written only through their properties, so each format's Resolving
        /// always points back at this paragraph; frameFormat is the exception and gets no resolver.
        /// </summary>
        private ParagraphFormat paragraphFormat;
        private CharacterFormat characterFormat;
        private ListFormat listFormat;
        private ListItem listItem;
        private TextFrameFormat frameFormat;
        private Revision revision;
        private InlineCollection inlines;

        #region Constructors

        /// <summary>
        /// Creates a new instance of Paragraph class and assigns it to the specified document.
        /// </summary>
        public Paragraph(DocumentCore document)
            : base(document)
        {
            this.inlines = new InlineCollection(this, Array.Empty<ElementType>());
            this.frameFormat = new TextFrameFormat();
            // Assigning through the properties rather than the fields is what attaches each new
            // format's Resolving to this paragraph.
            this.ParagraphFormat = new ParagraphFormat();
            this.CharacterFormatForParagraphMark = new CharacterFormat();
            this.ListFormat = new ListFormat();
            this.listItem = null;
            this.Revision = null;
        }

        /// <summary>
        /// Creates a new instance of Paragraph class and assigns it to the specified document.
        /// </summary>
        /// <param name="inlines">Allows adding inline elements right after the paragraph is being created.</param>
        public Paragraph(DocumentCore document, params Inline[] inlines)
            : this(document)
        {
            // Inlines are appended in array order through Inlines.Add, after the default
            // constructor has built the empty collection and the formats.
            foreach (Inline inline in inlines)
                this.Inlines.Add(inline);
        }

        /// <summary>
        /// Same as the params overload, but takes any sequence, which is enumerated once.
        /// </summary>
        public Paragraph(DocumentCore document, IEnumerable<Inline> inlines)
            : this(document)
        {
            foreach (Inline inline in inlines)
                this.Inlines.Add(inline);
        }

        /// <summary>
        /// Creates a new instance of Paragraph class and assigns it to the specified document.
        /// </summary>
        /// <param name="text">Allows adding text right after the paragraph is being created.</param>
        public Paragraph(DocumentCore document, string text)
            : this(document)
        {
            // The run is created in the same document as the paragraph, so the paragraph starts
            // with exactly one inline.
            this.Inlines.Add(new Run(document, text));
        }
        #endregion

        #region Element

        /// <summary>
        /// Gets the element's type.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.Paragraph; }
        }

        #endregion

        #region Block

        public InlineCollection Inlines
        {
            get { return this.inlines; }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return this.paragraphFormat; }

            set
            {
                // Null is rejected so that format resolution can always dereference the format;
                // assigning the current instance again is a no-op.
                if (value == null)
                    throw new ArgumentNullException();
                if (value == this.paragraphFormat)
                    return;

                // Detaching the old format clears its Resolving, so a replaced format no longer
                // resolves through this paragraph.
                if (this.paragraphFormat != null)
                    this.paragraphFormat.Resolving = null;
                // This overwrites whatever resolver the incoming format had before.
                value.Resolving = this;

                this.paragraphFormat = value;
            }
        }

        public CharacterFormat CharacterFormatForParagraphMark
        {
            get { return this.characterFormat; }

            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (value == this.characterFormat)
                    return;

                // Same attach and detach pattern as ParagraphFormat, applied to the paragraph-mark
                // character format.
                if (this.characterFormat != null)
                    this.characterFormat.Resolving = null;
                value.Resolving = this;

                this.characterFormat = value;
            }
        }

        public ListFormat ListFormat
        {
            get
            {
                return listFormat;
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (value == this.listFormat)
                    return;

                // Same pattern again; the list format is also consulted first by TryResolve and
                // ToggleResolve for paragraph formats.
                if (this.listFormat != null)
                    this.listFormat.Resolving = null;
                value.Resolving = this;

                this.listFormat = value;
            }
        }
        
        /// <summary>
        /// Whether the paragraph is in a list, so that it gets a list item. ListItemCollection
        /// passes whether its current item is numbered (not bulleted); the answer does not depend
        /// on it.
        /// </summary>
        internal bool HasListItem(bool numbered)
        {
            // For example, IsList true and IsDisabled false gives true, while a disabled list
            // gives false whatever the numbered flag is.
            return this.ListFormat.IsList && !this.ListFormat.IsDisabled;
        }

        public ListItem ListItem
        {
            get
            {
                return this.listItem;
            }
            // Unlike Revision, this setter does no parent linking; it only stores the item.
            internal set
            {
                this.listItem = value;
            }
        }
        
        public TextFrameFormat FrameFormat
        {
            get
            {
                return frameFormat;
            }

            // No null check and no resolver hookup, unlike the other format properties.
            internal set
            {
                frameFormat = value;
            }
        }

        /// <summary>
        /// Gets the revision made to paragraph.
        /// </summary>
        internal Revision Revision
        {
            get { return this.revision; }
            set
            {
                // A non-null revision is parented to this paragraph; setting null detaches the
                // revision currently held.
                if (value != null)
                {
                    value.ParentElement = this;
                }
                else
                {
                    if (revision != null)
                        revision.ParentElement = null;
                }
                this.revision = value;
            }
        }

        /// <summary>
        /// Gets whether the paragraph is deleted from the document.
        /// </summary>
        public bool IsDeleteRevision
        {
            get
            {
                // These four properties test the single Revision's type, so at most one of them is
                // true, and none is true when Revision is null.
                return Revision != null && Revision.RevisionType == RevisionType.Deletion;
            }
        }

        /// <summary>
        /// Gets whether the paragraph is inserted into the document.
        /// </summary>
        public bool IsInsertRevision
        {
            get
            {
                return Revision != null && Revision.RevisionType == RevisionType.Insertion;
            }
        }

        /// <summary>
        /// Gets whether the paragraph is moved from this place in the document to another.
        /// </summary>
        public bool IsMoveFromRevision
        {
            get
            {
                return Revision != null && Revision.RevisionType == RevisionType.MovedFrom;
            }
        }

        /// <summary>
        /// Gets whether the paragraph is moved to this place in the document from another.
        /// </summary>
        public bool IsMoveToRevision
        {
            get
            {
                return Revision != null && Revision.RevisionType == RevisionType.MovedTo;
            }
        }

        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            // Inline elements go into the inline collection at the given position; any other
            // element is handed to the Block implementation.
            if (element is Inline)
                return Inlines.InsertElement(element, position);
            return base.InsertElement(element, position);
        }
        #endregion

        #region IContentElement

        /// <summary>
        /// Only the inline collection is exposed as content.
        /// </summary>
        IEnumerable<ElementCollection> IContentElement.Content { get { return new ElementCollection[] { this.inlines }; } }
        #endregion

        #region Copying

        protected override Element CloneElement(bool copyContent)
        {
            // The constructor's default formats are replaced by clones through the properties, so
            // the defaults are detached and the clones resolve through the new paragraph.
            Paragraph x = new Paragraph(this.Document);
            // The frame format is cloned straight into the field, bypassing the internal setter.
            x.frameFormat = this.frameFormat.Clone();
            x.ParagraphFormat = this.ParagraphFormat.Clone();
            x.CharacterFormatForParagraphMark = this.CharacterFormatForParagraphMark.Clone();
            x.ListFormat = this.ListFormat.Clone();
            
            // ListItem and Revision are not copied; the constructor leaves both null. With
            // copyContent false, the clone has formats but no inlines.
            if (copyContent)
                foreach (Inline element in this.Inlines)
                    x.Inlines.Add(element.Clone(true));

            return x;
        }

        public Paragraph Clone(bool copyContent)
        {
            return (Paragraph)this.CloneElement(copyContent);
        }

        internal override Element Export(ImportSession session, bool copyContent)
        {
            // The copy belongs to the destination document. Paragraph, character and list formats
            // go through the session's Export, while the frame format is only cloned.
            Paragraph x = new Paragraph(session.DestinationDocument);
            x.frameFormat = this.frameFormat.Clone();
            x.ParagraphFormat = (ParagraphFormat)this.ParagraphFormat.Export(session);
            x.CharacterFormatForParagraphMark = (CharacterFormat)this.CharacterFormatForParagraphMark.Export(session);
            x.ListFormat = (ListFormat)this.ListFormat.Export(session);
            
            if (copyContent)
                foreach (Inline element in this.Inlines)
                    x.Inlines.Add((Inline)element.Export(session, true));

            return x;
        }

        #endregion

        internal override FrameBase CreateFrame(FramesContainer parentContainer, FormatState formatState)
        {
            // The layout frame keeps a reference to this paragraph as its source.
            return new ParagraphFrame(parentContainer, this);
        }
        
        internal bool HasRenderableInlines(bool canBeInsideIgnoreMarkup)
        {
            // The scan starts at the first inline and counts any renderable inline except a
            // bookmark start named "_GoBack". A paragraph whose only renderable inline is that
            // bookmark returns false, and an empty paragraph returns false.
            if (inlines.Count > 0)
                return inlines.First().RenderableInlinesAfter(true, canBeInsideIgnoreMarkup).Any(r => !(r is BookmarkStart bs && bs.Name == "_GoBack"));
            return false;
        }

        /// <summary>
        /// parentCell and parentRow track the cell and row whose blocks are currently being
        /// scanned. When a cell runs out of blocks, the search moves to the previous cell, then the
        /// previous row, then out of the table to the block before it.
        /// </summary>
        internal Paragraph GetPreviousParagraph(bool canBeInsideIgnoreMarkup)
        {
            TableRow parentRow = null;
            Element parentCell = Parent;
            if (parentCell is TableCell)
                parentRow = (TableRow)parentCell.Parent;

            // For a paragraph that is the first block in cell B of a row with cells A and B, this
            // is null. The loop then moves to cell A's last block and returns it if it is a
            // paragraph.
            Block previousBlock = PreviousRenderableBlock(canBeInsideIgnoreMarkup);
            while (true)
            {
                // A match is returned as soon as it is found, even deep inside a table reached on
                // the way.
                if (previousBlock is Paragraph parent)
                    return parent;
                if (previousBlock is Table previousTable)
                {
                    // A table with no rows holds no paragraph, so the search skips past it.
                    if (previousTable.Rows.Count == 0)
                        previousBlock = previousBlock.PreviousRenderableBlock(canBeInsideIgnoreMarkup);
                    else
                    {
                        // Entering a table starts from its last row's last cell. A nested table
                        // met there is entered by the same loop.
                        parentRow = previousTable.Rows.Last();
                        parentCell = parentRow.Cells.LastOrDefault();
                        // A row with no cells sets previousBlock to null, so the search moves on
                        // to the previous row.
                        previousBlock = parentCell != null ? (parentCell as TableCell).Blocks.LastOrDefault() : null;
                    }
                    continue;
                }
                // A null block means the current container has run out of blocks.
                if (previousBlock == null)
                {
                    if (parentCell is TableCell)
                    {
                        // Moving to the previous cell in the same row and scanning it from its
                        // last block.
                        if (parentCell.PreviousSibling != null)
                        {
                            parentCell = (TableCell)parentCell.PreviousSibling;
                            previousBlock = (parentCell as TableCell).Blocks.LastOrDefault();
                            continue;
                        }
                        else
                            parentCell = null;
                    }
                    if (parentRow != null)
                    {
                        // If the previous row has no cells, parentCell becomes null and
                        // previousBlock stays null, so the next pass steps back another row.
                        if (parentRow.PreviousSibling != null)
                        {
                            parentRow = (TableRow)parentRow.PreviousSibling;
                            parentCell = parentRow.Cells.LastOrDefault();
                            if (parentCell != null)
                                previousBlock = (parentCell as TableCell).Blocks.LastOrDefault();
                        }
                        else
                        {
                            // The first row has run out, so the search leaves the table. The climb
                            // continues in the table's container, and parentRow is recomputed so a
                            // table nested in a cell resumes at the outer row.
                            parentCell = (parentRow.Parent as Table).Parent;
                            previousBlock = (parentRow.Parent as Table).PreviousRenderableBlock(canBeInsideIgnoreMarkup);
                            parentRow = (parentCell is TableCell) ? (TableRow)parentCell.Parent : null;
                        }
                        continue;
                    }

                    // Nothing before this point at the top level, so the method returns null.
                    break;
                }
                // A block that is neither a paragraph nor a table is skipped.
                previousBlock = previousBlock.PreviousRenderableBlock(canBeInsideIgnoreMarkup);
            }

            return null;
        }

        /// <summary>
        /// Mirrors GetPreviousParagraph: tables are entered at their first row's first cell, and
        /// exhausted cells and rows move forward instead of back.
        /// </summary>
        internal Paragraph GetNextParagraph(bool canBeInsideIgnoreMarkup)
        {
            TableRow parentRow = null;
            Element parentCell = Parent;
            if (parentCell is TableCell)
                parentRow = (TableRow)parentCell.Parent;

            Block nextBlock = NextRenderableBlock(canBeInsideIgnoreMarkup);
            while (true)
            {
                if (nextBlock is Paragraph parent)
                    return parent;
                if (nextBlock is Table nextTable)
                {
                    if (nextTable.Rows.Count == 0)
                        nextBlock = nextBlock.NextRenderableBlock(canBeInsideIgnoreMarkup);
                    else
                    {
                        parentRow = nextTable.Rows.First();
                        parentCell = parentRow.Cells.FirstOrDefault();
                        // A first row with no cells leaves nextBlock null, so the search moves on
                        // to the next row.
                        nextBlock = parentCell != null ? (parentCell as TableCell).Blocks.FirstOrDefault() : null;
                    }
                    continue;
                }
                if (nextBlock == null)
                {
                    if (parentCell is TableCell)
                    {
                        if (parentCell.NextSibling != null)
                        {
                            parentCell = (TableCell)parentCell.NextSibling;
                            nextBlock = (parentCell as TableCell).Blocks.FirstOrDefault();
                            continue;
                        }
                        else
                            parentCell = null;
                    }
                    if (parentRow != null)
                    {
                        // A next row with no cells leaves parentCell null and nextBlock null, so
                        // the next pass advances another row.
                        if (parentRow.NextSibling != null)
                        {
                            parentRow = (TableRow)parentRow.NextSibling;
                            parentCell = parentRow.Cells.FirstOrDefault();
                            if (parentCell != null)
                                nextBlock = (parentCell as TableCell).Blocks.FirstOrDefault();
                        }
                        else
                        {
                            // Leaving the table after its last row: the search continues from the
                            // block following the table, at the level of the table's container.
                            parentCell = (parentRow.Parent as Table).Parent;
                            nextBlock = (parentRow.Parent as Table).NextRenderableBlock(canBeInsideIgnoreMarkup);
                            parentRow = (parentCell is TableCell) ? (TableRow)parentCell.Parent : null;
                        }
                        continue;
                    }

                    // The end of the top level was reached without finding a paragraph.
                    break;
                }
                nextBlock = nextBlock.NextRenderableBlock(canBeInsideIgnoreMarkup);
            }

            return null;
        }
        
        /// <summary>
        /// The first source that yields a value wins: list format (only for paragraph formats, and
        /// only when the list format is not inherited), then the explicit style or the document's
        /// default paragraph style, then the enclosing table, then document defaults.
        /// </summary>
        T IFormatResolving.TryResolve<T>(Format format, ResolveMethod<T> method, params object[] parameters)
        {
            if (format is ParagraphFormat && !this.ListFormat.IsInherited)
            {
                T r;
                if (this.ListFormat.InvokeMethod(format, method, out r, parameters))
                {
                    return r;
                }
            }

            if (this.ParagraphFormat.Style != null)
            {
                T r;

                if (this.ParagraphFormat.Style.InvokeMethod(format, method, out r, parameters))
                    return r;
            }
            else
            {
                var style = this.Document.GetDefaultStyle<ParagraphStyle>(StyleType.Paragraph);
                if (style != null)
                {
                    T r;
                    if (style.InvokeMethod(format, method, out r, parameters))
                        return r;
                }
            }

            var _parentCell = Parent;
            // The search climbs to the nearest TableCell ancestor, so a paragraph nested in other
            // containers inside a cell still picks up that table.
            while (_parentCell != null && !(_parentCell is TableCell))
                _parentCell = _parentCell.Parent;
            if (_parentCell is TableCell tableCell && tableCell.ParentTable != null)
            {
                T r;
                // The table is passed both the row (the cell's parent) and the cell, so the result
                // can depend on the paragraph's position.
                if (tableCell.ParentTable.TryResolveRC(format, method, tableCell.Parent, tableCell, out r, parameters))
                    return r;
            }


            return this.Document.DefaultTryResolve(format, method, parameters);
        }

        bool? IFormatResolving.ToggleTryResolve(Format format, ResolveMethod<bool?> method, params object[] parameters)
        {
            Format defaultRF;

            // Anything that is not a ParagraphFormat is checked against the document's default
            // character format.
            if (!(format is ParagraphFormat))
                defaultRF = this.Document.DefaultCharacterFormat;
            else
                defaultRF = this.Document.DefaultParagraphFormat;

            bool? def;

            // A default of true wins outright. A false, a null or a failed lookup falls through to
            // the toggle combination below.
            if (method(defaultRF, out def, parameters))
                if (def == true)
                    return true;

            return ToggleResolve(format, method, parameters);
        }

        /// <summary>
        /// Toggle values combine by XOR: the paragraph-level value (from the list format, or else
        /// the style) is XORed with the enclosing table's value, and a missing value counts as
        /// false.
        /// </summary>
        internal bool ToggleResolve(Format format, ResolveMethod<bool?> method, params object[] parameters)
        {
            bool? pf = null;
            if (format is ParagraphFormat && !this.ListFormat.IsInherited)
                this.ListFormat.InvokeMethod(format, method, out pf, parameters);
            // The style is consulted only when the list format gave no value, so a value from the
            // list format takes precedence over the style.
            if (!pf.HasValue)
            {
                if (this.ParagraphFormat.Style != null)
                    this.ParagraphFormat.Style.InvokeMethod(format, method, out pf, parameters);
                else
                {
                    var style = this.Document.GetDefaultStyle<ParagraphStyle>(StyleType.Paragraph);
                    if (style != null)
                        style.InvokeMethod(format, method, out pf, parameters);
                }
            }

            bool? t_pf = null;
            var _parentCell = Parent;
            while (_parentCell != null && !(_parentCell is TableCell))
                _parentCell = _parentCell.Parent;
            if (_parentCell is TableCell tableCell && tableCell.ParentTable != null)
            {
                tableCell.ParentTable.TryResolveRC(format, method, tableCell.Parent, tableCell, out t_pf, parameters);
            }

            // For example, style true and table true gives false; style true and no table value
            // gives true; style unset and table true gives true.
            return (pf ?? false) ^ (t_pf ?? false);
        }
    }
}
