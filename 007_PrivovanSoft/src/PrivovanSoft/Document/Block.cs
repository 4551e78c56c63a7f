/*
 * Block elements get navigation to the renderable blocks (paragraphs and tables) around them, and
 * non-block elements are wrapped in a paragraph or table before they are inserted.
 * PreviousRenderableBlock and NextRenderableBlock walk siblings, step into IContentElement
 * containers and climb back out through parent blocks. Unless limited to body blocks, they can
 * also cross into the neighbouring section. RenderableBlocksBefore and RenderableBlocksAfter chain
 * those single steps into lazy sequences that can stop at the edge of the enclosing table cell.
 * InsertElement sends inlines, cells and rows through new wrappers, so the base insertion receives
 * a block.
 */
using PrivovanSoft.Document.Tables;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal abstract partial class Block : Element
    {
        protected Block(DocumentCore dc)
            : base(dc)
        {
        }

        public Block Clone(bool newGuid)
        {
            // Casts the result of CloneElement, so the clone is returned as a Block.
            return (Block)CloneElement(newGuid);
        }        

        public BlockCollection ParentCollection
        {
            get
            {
                // Yields null when the owning collection is not a BlockCollection.
                return _parentCollection as BlockCollection;
            }
        }

        internal Block PreviousRenderableBlock(bool bodyBlocksOnly)
        {
            Element ownerElement = Parent;
            Block currentBlock = PreviousSibling as Block;
            // The loop stops on a paragraph or table. A container is entered, and null means the
            // current level is used up, so the walk climbs. Any other block ends the walk and is
            // returned as it is.
            while (!(currentBlock is Paragraph || currentBlock is PrivovanSoft.Document.Tables.Table))
            {
                if (currentBlock is IContentElement)
                {
                    ownerElement = currentBlock;
                    // Enters a container at the end of its first content range. If that range is
                    // empty the result is null, and the next pass climbs back to the container's
                    // own previous sibling.
                    currentBlock = (currentBlock as IContentElement).Content.First().GetLastElement() as Block;
                }
                else if (currentBlock == null)
                {
                    if (ownerElement is Block)
                    {
                        // Climbing out: the walk continues with the sibling before the block it
                        // was inside, one level up.
                        currentBlock = ownerElement.PreviousSibling as Block;
                        ownerElement = ownerElement.Parent;
                    }
                    else if (!bodyBlocksOnly && (ownerElement is Section) && ownerElement.PreviousSibling != null)
                    {
                        ownerElement = ownerElement.PreviousSibling;
                        currentBlock = (ownerElement as Section).Blocks.LastOrDefault();
                    }
                    else
                    {
                        // There is no parent block and no section to cross into, so null is
                        // returned.
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            return currentBlock;
        }

        internal Block NextRenderableBlock(bool bodyBlocksOnly)
        {
            Element ownerElement = Parent;
            // A container block starts from itself, so its own first renderable descendant is
            // found. A paragraph, a table or a non-container block starts from its next sibling.
            Block currentBlock = ((this is Paragraph) || (this is PrivovanSoft.Document.Tables.Table) || !(this is IContentElement)) ? NextSibling as Block : this;
            while (!(currentBlock is Paragraph || currentBlock is PrivovanSoft.Document.Tables.Table))
            {
                if (currentBlock is IContentElement)
                {
                    ownerElement = currentBlock;
                    // Descends to the first element of the container's first content range, the
                    // mirror of the backward walk.
                    currentBlock = (currentBlock as IContentElement).Content.First().GetFirstElement() as Block;
                }
                else if (currentBlock == null)
                {
                    if (ownerElement is Block)
                    {
                        currentBlock = ownerElement.NextSibling as Block;
                        ownerElement = ownerElement.Parent;
                    }
                    else if (!bodyBlocksOnly && (ownerElement is Section) && ownerElement.NextSibling != null)
                    {
                        ownerElement = ownerElement.NextSibling;
                        currentBlock = (ownerElement as Section).Blocks.FirstOrDefault();
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            return currentBlock;
        }

        internal IEnumerable<Block> RenderableBlocksBefore(bool bodyBlocksOnly, bool goOutsideOfCell)
        {
            // Each step restarts from the last yielded block, so the sequence is lazy and ends
            // when a step returns null.
            Block block = PreviousRenderableBlock(bodyBlocksOnly);
            while (block != null)
            {
                if(!goOutsideOfCell)
                {
                    // Finds the nearest TableCell ancestor of this block. The candidate must be a
                    // direct child of that cell, so a block nested deeper or lying outside the
                    // cell ends the sequence. With no cell ancestor, no limit applies.
                    Element parent = this;
                    while (parent.Parent != null)
                    {
                        if (parent.Parent is PrivovanSoft.Document.Tables.TableCell)
                        {
                            if(parent.Parent != block.Parent)
                            {
                                yield break;
                            }
                            break;
                        }

                        parent = parent.Parent;
                    }
                }

                yield return block;
                block = block.PreviousRenderableBlock(bodyBlocksOnly);
            }
        }

        internal IEnumerable<Block> RenderableBlocksAfter(bool bodyBlocksOnly, bool goOutsideOfCell)
        {
            // Mirror of RenderableBlocksBefore: it steps forward with NextRenderableBlock under
            // the same cell limit.
            Block block = NextRenderableBlock(bodyBlocksOnly);
            while (block != null)
            {
                if (!goOutsideOfCell)
                {
                    Element parent = this;
                    while (parent.Parent != null)
                    {
                        if (parent.Parent is PrivovanSoft.Document.Tables.TableCell)
                        {
                            if (parent.Parent != block.Parent)
                            {
                                yield break;
                            }
                            break;
                        }

                        parent = parent.Parent;
                    }
                }

                yield return block;
                block = block.NextRenderableBlock(bodyBlocksOnly);
            }
        }

        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            // Blocks go straight to the base insertion. Other element kinds are wrapped first, so
            // that a block is what gets inserted.
            if (element is Block)
            {
                return base.InsertElement(element, position);
            }
            else if (element is Inline)
            {
                Paragraph newpar;
                if (element.Parent is Paragraph)
                {
                    // An inline taken from a paragraph is wrapped in a clone of that paragraph
                    // made with Clone(false). An inline with no paragraph parent gets a new
                    // paragraph instead.
                    newpar = (element.Parent as Paragraph).Clone(false);
                    // Clears the element's parent collection before it is added to the wrapper's
                    // collection.
                    element.ParentCollection = null;
                    newpar.Inlines.Add(element as Inline);
                    base.InsertElement(newpar, position);
                }
                else
                {
                    element.ParentCollection = null;
                    base.InsertElement(new Paragraph(element.Document, new Inline[] { element as Inline }), position);
                }

                // Returns the content of the inserted element itself, not that of the wrapper
                // built around it.
                return element.Content;
            }
            else if (element is PrivovanSoft.Document.Tables.TableCell)
            {
                // A cell whose row belongs to a table is wrapped in clones of both the row and the
                // table. Otherwise a fresh row and table are built around it.
                if (element.Parent is PrivovanSoft.Document.Tables.TableRow && (element.Parent as PrivovanSoft.Document.Tables.TableRow).Parent != null)
                {
                    PrivovanSoft.Document.Tables.TableRow row = (element.Parent as PrivovanSoft.Document.Tables.TableRow);
                    PrivovanSoft.Document.Tables.Table newtable = row.Parent.Clone(false);
                    PrivovanSoft.Document.Tables.TableRow newrow = row.Clone(false);
                    newtable.Rows.Add(newrow);
                    element.ParentCollection = null;
                    newrow.Cells.Add(element as PrivovanSoft.Document.Tables.TableCell);
                    base.InsertElement(newtable, position);
                }
                else
                {
                    element.ParentCollection = null;
                    PrivovanSoft.Document.Tables.TableRow newrow = new PrivovanSoft.Document.Tables.TableRow(element.Document, new PrivovanSoft.Document.Tables.TableCell[] { element as PrivovanSoft.Document.Tables.TableCell });
                    base.InsertElement(new PrivovanSoft.Document.Tables.Table(element.Document, new PrivovanSoft.Document.Tables.TableRow[] { newrow }), position);
                }

                return element.Content;
            }
            else if (element is PrivovanSoft.Document.Tables.TableRow)
            {
                // A row is wrapped in a clone of its table, or in a new table if it has none.
                if (element.Parent is PrivovanSoft.Document.Tables.Table)
                {
                    PrivovanSoft.Document.Tables.Table table = (element.Parent as PrivovanSoft.Document.Tables.Table);
                    PrivovanSoft.Document.Tables.Table newtable = table.Clone(false);
                    element.ParentCollection = null;
                    newtable.Rows.Add(element as PrivovanSoft.Document.Tables.TableRow);
                    base.InsertElement(newtable, position);
                }
                else
                {
                    element.ParentCollection = null;
                    base.InsertElement(new PrivovanSoft.Document.Tables.Table(element.Document, new PrivovanSoft.Document.Tables.TableRow[] { element as PrivovanSoft.Document.Tables.TableRow }), position);
                }

                return element.Content;
            }            
            else
            {
                // Every other element kind is handed to InsertParentElement.
                return InsertParentElement(element, position);
            }
        }
    }
}
