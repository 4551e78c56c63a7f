/*
 * Builds pattern objects from a pattern dictionary and holds the pattern matrix they share.
 * CreatePattern creates a tiling pattern for PatternType 1 and otherwise passes the Shading
 * dictionary to BaseShading.CreateShading. If the dictionary has a Matrix entry, that entry then
 * replaces the default matrix. GetMatrix converts the stored matrix into a System.Drawing
 * transform.
 */
namespace PrivovanSoft.Document.Pdf.Reader
{
    internal abstract class BasePattern
    {
        protected Matrix patternMatrix = new Matrix();

        public System.Drawing.Drawing2D.Matrix GetMatrix()
        {
            // Indices 0, 1, 3, 4, 6 and 7 supply a, b, c, d, e and f to the GDI+ matrix; indices
            // 2, 5 and 8 are not read.
            return new System.Drawing.Drawing2D.Matrix(patternMatrix[0], patternMatrix[1], patternMatrix[3], patternMatrix[4], patternMatrix[6], patternMatrix[7]);
        }

        public static BasePattern CreatePattern(PdfDictionary dict)
        {
            PdfNumber patternType = dict.GetAsNumber(PdfName.PATTERNTYPE);

            // A missing PatternType returns null before any other entry is read.
            if (patternType == null)
                return null;

            BasePattern pattern = null;

            if (patternType.IntValue == 1)
            {
                pattern = new TilingPattern(dict);
            }
            else
            {
                PdfObject shading = dict.GetDirectObject(PdfName.SHADING);
                if (shading.IsDictionary())
                {
                    pattern = BaseShading.CreateShading(shading as PdfDictionary);
                }
            }

            // The Matrix entry is applied only when a pattern was built; an unsupported shading
            // type leaves pattern null, and the method returns null.
            if (pattern != null)
            {
                PdfArray matrix = dict.GetAsArray(PdfName.MATRIX);

                if (matrix != null)
                {
                    float a = ((PdfNumber)matrix[0]).FloatValue;
                    float b = ((PdfNumber)matrix[1]).FloatValue;
                    float c = ((PdfNumber)matrix[2]).FloatValue;
                    float d = ((PdfNumber)matrix[3]).FloatValue;
                    float e = ((PdfNumber)matrix[4]).FloatValue;
                    float f = ((PdfNumber)matrix[5]).FloatValue;

                    pattern.patternMatrix = new Matrix(a, b, c, d, e, f);
                }
            }

            return pattern;
        }
    }
}
