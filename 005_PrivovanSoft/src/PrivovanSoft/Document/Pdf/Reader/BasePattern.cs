/*
 * Turns a pattern dictionary into a pattern: type 1 becomes a tiling pattern, and any other type
 * is built from its Shading dictionary, with an unsupported shading giving null. An optional
 * Matrix entry replaces the default pattern matrix, which GetMatrix hands to GDI+.
 */
using System.Drawing.Drawing2D;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal abstract class BasePattern
	{
		protected BasePattern()
		{
		}

		public System.Drawing.Drawing2D.Matrix GetMatrix()
		{
			// Passes elements 0, 1, 3, 4, 6 and 7, skipping 2, 5 and 8, as the GDI+ m11, m12, m21,
			// m22, dx and dy.
			return new System.Drawing.Drawing2D.Matrix(patternMatrix[0], patternMatrix[1], patternMatrix[3], patternMatrix[4], patternMatrix[6], patternMatrix[7]);
		}
		public static BasePattern CreatePattern(PdfDictionary rsc)
		{
			PdfNumber typeObj = (PdfNumber)(rsc.GetAsNumber(PdfName.PATTERNTYPE));
			if (typeObj == null)
				return null;
			BasePattern pattern = null;
			if (typeObj.IntValue == 1)
				pattern = new TilingPattern(rsc);
			else
			{
				PdfObject xobj = rsc.GetDirectObject(PdfName.SHADING);
				if (xobj.IsDictionary())
				{
					pattern = BaseShading.CreateShading((PdfDictionary)xobj);
				}
			}
			if (pattern != null)
			{
				// A pattern dictionary may also contain an optional Matrix entry,
				// whose value is an array of six numbers specifying the pattern matrix.
				PdfArray matrixArray = rsc.GetAsArray(PdfName.MATRIX);
				if (matrixArray != null)
				{
					float a = ((PdfNumber)matrixArray[0]).FloatValue;
					float b = ((PdfNumber)matrixArray[1]).FloatValue;
					float c = ((PdfNumber)matrixArray[2]).FloatValue;
					float d = ((PdfNumber)matrixArray[3]).FloatValue;
					float e = ((PdfNumber)matrixArray[4]).FloatValue;
					float f = ((PdfNumber)matrixArray[5]).FloatValue;
					pattern.patternMatrix = new Matrix(a,b,c,d,e,f);
				}
			}
			return pattern;
		}

		protected Matrix patternMatrix = new Matrix();
	}
}
