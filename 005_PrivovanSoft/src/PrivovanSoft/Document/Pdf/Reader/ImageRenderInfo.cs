using System;
using Drawing = System.Drawing;
using Math = System.Math;
using Document = PrivovanSoft.Document;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// An object that stores information about a particular rendering of an image.
    /// 
    /// This allows the image to be cached separately from the position/size that it
    /// is rendered at.  This ensures a more compact cache file while allowing for
    /// optimized drawing on platforms that allow for cached images.
    /// </summary>
    internal class ImageRenderInfo
    {

        /// <summary>
        /// Creates an ImageRenderInfo for a standalone image (usually used for inline images).  The CTM should be taken from the graphics state.
        /// This mimics the PDF behavior whereby an image is drawn on a 1x1 unscaled square coordinate space, then the CTM is applied to position/scale/rotate that image
        /// </summary>
        private ImageRenderInfo(GraphicsState gs, PdfIndirectReference reference)
        {
            // reference is null for embedded images, so those must set image at once; LoadImage
            // would otherwise look up a null reference.
            this.gs = gs;
            this.refi = reference;
        }
		
        
	    /// <value>true if original image was jpeg encoded</value>
	    public bool IsOriginalWasJpeg{
		    get{
			    return isOriginalWasJpeg;
		    }
		    set{
                this.isOriginalWasJpeg = value;
		    }
	    }
	    
        /// <summary>
        /// Internal method that actually gets the underlying image object from the PDF
        /// </summary>
        private void LoadImage()
        {
            // Loads once and caches the result. A failed load leaves image null, so the next call
            // tries again.
            if (image != null)
                return;
            PRStream stream = (PRStream)PdfContentReader.GetPdfObject(refi);
            image = new PdfImageObject(stream);
        }

        /// <summary>
        /// Factory method that creates an {@link ImageRenderInfo} for embedded images (typically preceded by a BI operator).
        /// The enclosed image will actually be parsed immediately, whereas normally it is parsed lazily.
        /// </summary>
        /// <param name="gs">the current graphics state</param>
        /// <param name="image">the previously parsed embedded image</param>
        /// <returns>an ImageRenderInfo</returns>
        protected internal static ImageRenderInfo CreatedForEmbeddedImage(GraphicsState gs, PdfImageObject image)
        {
            return new ImageRenderInfo(gs, null){image = image};
        }
        
        /// <summary>
        /// Factory method that creates an {@link ImageRenderInfo}
        /// </summary>
        /// <param name="gs">the current graphics state</param>
        /// <param name="ref">the indirect reference object for an image</param>
        /// <returns>an ImageRenderInfo</returns>
        public static ImageRenderInfo CreateForXObject(GraphicsState gs, PdfIndirectReference reference)
        {
            return new ImageRenderInfo(gs, reference);
        }

        /// <returns>the underlying PDF object for the image</returns>
        public PdfImageObject GetImage()
        {
            // Any failure while loading is swallowed and reported as null.
            try
            {
                LoadImage();
                return image;
            }
            catch
            {
                return null;
            }
        }


        /// <returns>the color/transparency information associated with this image.</returns>
        public GraphicsState GetGraphicsState()
        {
            return this.gs;
        }

        /// <returns>the size of the image in user space according to the CTM</returns>
        public Drawing.SizeF GetSize()
        {
            // Maps the unit square through the CTM. The third coordinate 1 lets translation apply,
            // and subtracting the origin removes it. For example, a CTM scaling by 200 and 100 and
            // moving by (50, 60) gives origin (50, 60), x' (200, 0) and y' (0, 100), so the size
            // is 200 x 100.
            Vector origin = new Vector(0, 0, 1).Cross(gs.ctm);
            Vector xPrime = new Vector(1, 0, 1).Cross(gs.ctm).Subtract(origin);
            Vector yPrime = new Vector(0, 1, 1).Cross(gs.ctm).Subtract(origin);

            return new Drawing.SizeF(xPrime.Length, yPrime.Length);
        }
        /// <summary>
        /// The gs.
        /// </summary>
        private GraphicsState gs;
        /// <summary>
        /// The refi.
        /// </summary>
        private PdfIndirectReference refi;

        /// <summary>
        /// The image.
        /// </summary>
        private PdfImageObject image;

        private bool isOriginalWasJpeg;
    }
}
