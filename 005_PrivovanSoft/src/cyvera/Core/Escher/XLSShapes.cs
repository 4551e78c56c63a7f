/*
 * Keeps an ordered list of shape wrappers alongside the MSODrawing that holds the underlying
 * escher data. A picture is first added to the drawing, and it is wrapped through RegisterPicture
 * only when the drawing returns a frame. Removal goes the other way: the shape's data is deleted
 * from the drawing, then the wrapper is dropped from the list.
 */
using System.Drawing;
using System.Collections;
using System.IO;

namespace cyvera.Core.Escher
{
    public class XLSShapes : IShapes
    {
        private MSODrawing escherdrawing;
        /// <summary>
        /// Wrappers in insertion order; position 0 here is index 1 through the indexer.
        /// </summary>
        private ArrayList child;

        public XLSShapes(MSODrawing drawing)
        {
            child = new ArrayList();
            escherdrawing = drawing;
        }

        public XLSShape this[int index]
        {
            get
            {
                // The index is 1-based: with three shapes, index 1 reads child[0] and index 3
                // reads child[2], while 0 or 4 return null instead of throwing.
                if ((index > 0) && (index <= Count))
                {
                    return (XLSShape)child[index - 1];
                }
                else
                {
                    return null;
                }
            }
        }


        IShape IShapes.this[int index]
        {
            get
            {
                return this[index];
            }
        }

        internal void RemoveShape(XLSShape shape)
        {
            if (shape != null)
            {
                // Both the drawing data and the list entry are removed, so Count and the drawing
                // stay in step; a null shape is ignored.
                escherdrawing.RemoveShape(shape.Data);
                child.Remove(shape);
            }
        }

        public XLSPicture RegisterPicture(MSOShapePictureFrame picture)
        {
            XLSPicture xlspicture = new XLSPicture(picture, this);
            child.Add(xlspicture);
            return xlspicture;
        }

       
		      

        public XLSPicture _AddPicture(string FileName)
        {
            XLSPicture result = null;
            // A missing file gives null without calling the drawing, and so does a null frame from
            // the drawing.
            if (System.IO.File.Exists(FileName))
            {
                MSOShapePictureFrame picture = escherdrawing.AddPicture(FileName);
                if (picture != null)
                {
                    result = RegisterPicture(picture);
                }
            } 
            return result;
        }
        
       
        public XLSPicture _AddPicture(System.IO.Stream stream)
        {
            XLSPicture result = null;
            // Unlike the file overload there is no existence check here; a null frame gives null
            // and nothing is registered.
            MSOShapePictureFrame picture = escherdrawing.AddPicture(stream);
            if (picture != null)
            {
                result = RegisterPicture(picture);
            }
       
            return result;
        }
        
        public XLSPicture _AddPicture(System.Drawing.Bitmap bitmap)
        {
            XLSPicture result = null;
            MSOShapePictureFrame picture = escherdrawing.AddPicture(bitmap);
            if (picture != null)
            {
                result = RegisterPicture(picture);
            }
            return result;
        }

        public IPicture AddPicture(string FileName)
        {
            return _AddPicture(FileName);
        }
       

        public IPicture AddPicture(System.IO.Stream stream)
        {
            return _AddPicture(stream);
        }

        public IPicture AddPicture(System.Drawing.Bitmap bitmap)
        {
            return _AddPicture(bitmap);
        }
        
        public int Count
        {
            get
            {
                return child.Count;
            }
        }

        private void ClearShapes()
        {
            int n = Count;
            if (n > 0)
            {

                for (int i = 1; i <= n; i++)
                {
                    XLSShape shape = (XLSShape)child[i - 1];
                    escherdrawing.RemoveShape(shape.Data);
                    shape = null;
                }
                // The list is replaced only after every shape's data has been removed from the
                // drawing; with no shapes nothing is touched.
                child = new ArrayList();
            }
        }
    }
}
