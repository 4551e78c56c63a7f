/*
 * Base for block-level elements, with two jobs: finding neighbouring paragraphs and tables across
 * nested containers, and wrapping inline or table parts in suitable blocks when they are inserted.
 * PreviousRenderableBlock and NextRenderableBlock each move one renderable block at a time. They
 * descend into content containers, climb out through parents and, when allowed, cross into the
 * adjacent section. RenderableBlocksBefore and RenderableBlocksAfter repeat those steps lazily.
 * InsertElement hands other blocks straight to the base insertion and builds a Paragraph or Table
 * around parts that cannot sit in a block collection directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents an abstract block document element.
    /// </summary>
    /// <seealso cref="Paragraph"/>
    /// <seealso cref="Tables.TableCell"/>
    internal abstract class Block : Element
    {
        #region constructor

        protected Block(DocumentCore document)
            : base(document)
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Creates a deep copy of the <see cref="Block"/> object.
        /// </summary>
        /// <param name="copyContent">Specifies whether to clone the content of the block. When this parameter is set to <c>false</c>, no content is cloned.</param>
        /// <returns>Returns a new <see cref="Block"/>, that is an exact copy of the current <see cref="Block"/>.</returns>
        public Block Clone(bool copyContent)
        {
            return (Block)this.CloneElement(copyContent);
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets a <see cref="BlockCollection"/> which contains the current block. Can be <c>null</c>.
        /// </summary>
        /// <remarks>This property can return <c>null</c> if the current instance is a cell of the first row of a deleted table.</remarks>
        public BlockCollection ParentCollection
        {
            get { return base.ParentCollection as BlockCollection; }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Walks backward until it reaches a Paragraph or Table. A container block implementing
        /// IContentElement is entered at its last element. When the siblings run out, the walk
        /// climbs to the parent's previous sibling, and at the start of a section it moves to the
        /// previous section's last block unless stayInSection is set. It returns null when nothing
        /// is left, and returns any other non-null block as it is.
        /// </summary>
        internal Block PreviousRenderableBlock(bool stayInSection)
        {
            Element parentBlock = this.Parent;
            Block previousBlock = this.PreviousSibling as Block;

            while (!(previousBlock is Paragraph || previousBlock is Tables.Table))
            {
                if (previousBlock is IContentElement)
                {
                    parentBlock = previousBlock;
                    // parentBlock becomes the container, so that if the container yields no block,
                    // the climb resumes from the container's own previous sibling.
                    previousBlock = ((IContentElement)previousBlock).Content.First().GetLastElement() as Block;
                }
                else if (previousBlock == null)
                {
                    if (parentBlock is Block)
                    {
                        previousBlock = parentBlock.PreviousSibling as Block;
                        parentBlock = parentBlock.Parent;
                    }
                    else if (!stayInSection && parentBlock is Section && parentBlock.PreviousSibling != null)
                    {
                        parentBlock = parentBlock.PreviousSibling;
                        previousBlock = ((Section)parentBlock).Blocks.LastOrDefault();
                    }
                    else
                        break;
                }
                else
                    break;
            }

            return previousBlock;
        }

        /// <summary>
        /// Mirrors PreviousRenderableBlock going forward, except that a container block starts from
        /// itself, so the search enters its own first element rather than skipping past it.
        /// </summary>
        internal Block NextRenderableBlock(bool stayInSection)
        {
            Element parentBlock = this.Parent;
            Block nextBlock = (!(this is Paragraph || this is Table) && this is IContentElement)
                ? this
                : this.NextSibling as Block;

            while (!(nextBlock is Paragraph || nextBlock is Tables.Table))
            {
                if (nextBlock is IContentElement)
                {
                    parentBlock = nextBlock;
                    nextBlock = ((IContentElement)nextBlock).Content.First().GetFirstElement() as Block;                    
                }
                else if (nextBlock == null)
                {
                    if (parentBlock is Block)
                    {
                        nextBlock = parentBlock.NextSibling as Block;
                        parentBlock = parentBlock.Parent;
                    }
                    else if (!stayInSection && parentBlock is Section && parentBlock.NextSibling != null)
                    {
                        parentBlock = parentBlock.NextSibling;
                        nextBlock = ((Section)parentBlock).Blocks.FirstOrDefault();
                    }
                    else
                        break;
                }
                else
                    break;
            }

            return nextBlock;
        }

        // It returns the renderable blocks before the current element, without altering their order
        internal IEnumerable<Block> RenderableBlocksBefore(bool stayInSection, bool includeSelf)
        {
            // Yields the nearest block first, with each step starting from the last result, until
            // a step finds nothing. With includeSelf, the first step yields this block itself
            // instead of its predecessor. If that step returned this block, nothing at all is
            // yielded.
            Block currentElement = this;
            Block result;
            do
            {
                result = currentElement.PreviousRenderableBlock(stayInSection);
                if (includeSelf)
                {
                    includeSelf = false;
                    result = result == currentElement ? null : currentElement;
                }

                if (result != null)
                    yield return result;

                currentElement = result;
            } while (result != null);
        }

        // It returns the renderable blocks after the current element, without altering their order
        internal IEnumerable<Block> RenderableBlocksAfter(bool stayInSection, bool includeSelf)
        {
            Block currentElement = this;
            Block result;
            do
            {
                // For a container, NextRenderableBlock finds a block inside it, so includeSelf
                // yields the container first and the next step then enters it.
                result = currentElement.NextRenderableBlock(stayInSection);
                if (includeSelf)
                {
                    includeSelf = false;
                    result = result == currentElement ? null : currentElement;
                }

                if (result != null)
                    yield return result;

                currentElement = result;
            } while (result != null);
        }

        /// <summary>
        /// Returns the content range of the inserted element itself, not of any wrapper built
        /// around it. Types not handled here go to InsertParentElement.
        /// </summary>
        internal override ContentRange InsertElement(Element element, ContentPosition pos)
        {
            // Block can only contain an other block
            if (element is Block)
            {
                return base.InsertElement(element, pos);
            }
            // Make a copy of the parent, put itself into and put it into the top parent
            else if (element is Inline)
            {
                Paragraph cloneParagraph;
                if (element.Parent is Paragraph)
                {
                    // Clone(false) keeps the old paragraph's settings without its inlines, and it
                    // is taken while element.Parent still refers to that paragraph, before the
                    // inline is detached.
                    cloneParagraph = ((Paragraph)element.Parent).Clone(false);
                    element.ParentCollection = null;
                    cloneParagraph.Inlines.Add((Inline)element);
                    base.InsertElement(cloneParagraph, pos);
                }
                else
                {
                    // With no old paragraph, the inline is detached and wrapped in a new
                    // Paragraph.
                    element.ParentCollection = null;
                    base.InsertElement(new Paragraph(element.Document, (Inline)element), pos);
                }

                return element.Content;
            }
            else if (element is Tables.TableCell)
            {
                // A cell whose row sits in a table is wrapped in empty clones of both, which keeps
                // the table and row settings; otherwise a new row and table are built around it.
                if (element.Parent is Tables.TableRow && ((Tables.TableRow)element.Parent).Parent != null)
                {
                    Tables.TableRow parent = (TableRow)element.Parent;
                    Tables.Table cloneTable = parent.Parent.Clone(false);
                    Tables.TableRow cloneRow = parent.Clone(false);
                    cloneTable.Rows.Add(cloneRow);
                    element.ParentCollection = null;
                    cloneRow.Cells.Add((Tables.TableCell)element);
                    base.InsertElement(cloneTable, pos);
                }
                else
                {
                    element.ParentCollection = null;
                    Tables.TableRow row = new TableRow(element.Document, (Tables.TableCell)element);
                    base.InsertElement(new Tables.Table(element.Document, row), pos);
                }

                return element.Content;
            }
            else if (element is Tables.TableRow)
            {
                // A row is wrapped the same way, in an empty clone of its old table when it has
                // one.
                if (element.Parent is Tables.Table)
                {
                    Tables.Table cloneTable = ((Tables.Table)element.Parent).Clone(false);
                    element.ParentCollection = null;
                    cloneTable.Rows.Add((Tables.TableRow)element);
                    base.InsertElement(cloneTable, pos);
                }
                else
                {
                    element.ParentCollection = null;
                    base.InsertElement(new Tables.Table(element.Document, (Tables.TableRow)element), pos);
                }

                return element.Content;
            }
            else
            {
                return this.InsertParentElement(element, pos);
            }
        }

        #endregion
    }
}
