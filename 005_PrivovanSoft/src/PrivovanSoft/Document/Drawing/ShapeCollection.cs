/*
 * Holds the shapes, shape groups and pictures of an element, putting each inserted shape on a
 * GroupLayout and handling insertion into an empty collection itself.
 */
namespace PrivovanSoft.Document.Drawing
{
    internal sealed class ShapeCollection : ElementCollection<ShapeBase>
    {
        internal ShapeCollection(Element parent)
            : base(parent, ElementType.Shape, ElementType.ShapeGroup, ElementType.Picture)
        {
        }

        protected override void InsertItem(int index, Element item)
        {
            if (item is ShapeBase && (item as ShapeBase).Layout is GroupLayout==false)
            {
                ShapeBase shape = (ShapeBase)item;
                // A shape whose layout is not yet a GroupLayout gets one at the origin (0,0), with
                // its old size kept.
                shape.Layout = new GroupLayout(new Point(0,0), shape.Layout.Size);
            }
            base.InsertItem(index, item);
        }


        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            if (Count<=0)
            {
                if (element is ShapeBase)
                {
                    // Clearing ParentCollection first lets Add accept the shape, because
                    // InsertItem rejects elements already in a collection; non-shapes are handed
                    // to the parent element instead.
                    element.ParentCollection = null;
                    this.Add((ShapeBase)element);
                    return element.Content;
                }
                
                return Parent.InsertElement(element, position);
            }

            return base.InsertElement(element, position);
        }
    }
}
