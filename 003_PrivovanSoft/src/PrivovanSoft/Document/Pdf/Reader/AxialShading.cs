/*
 * Builds a GDI+ ColorBlend for a PDF axial shading. The constructor reads the four Coords numbers,
 * the optional Domain and Extend entries, and Function as either one function or an array of them.
 * GetInterpolationColors splits n slots into a leading extension band, a middle band sampled
 * across the domain, and a trailing band. The band sizes come from esf and eef as fractions of the
 * domain length. Colors come from the function(s) mapped through the inherited colorSpace.
 */
using System;
using System.Drawing.Drawing2D;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// Implements a axial shading.
    /// </summary>
    internal class AxialShading : BaseShading
    {
        public float[] coords = null;
        PdfFunction[] func = null;

        public AxialShading(PdfDictionary dict):base(dict)
        {
            // Coords is read as x0 y0 x1 y1, and each of its first four entries must be a
            // PdfNumber.
            PdfArray cs = dict.GetAsArray(PdfName.COORDS);
            coords = new float[4];
            for (int i = 0; i < 4; ++i)
            {
                coords[i] = ((PdfNumber)cs[i]).FloatValue;
            }
            
            cs = dict.GetAsArray(PdfName.DOMAIN);
            if (cs != null)
            {
                for (int i = 0; i < 2; ++i)
                {
                    domain[i] = ((PdfNumber)cs[i]).FloatValue;
                }
            }

            cs = dict.GetAsArray(PdfName.EXTEND);
            if (cs != null)
            {
                for (int i = 0; i < 2; ++i)
                    extend[i] = ((PdfBoolean)cs[i]).BooleanValue;
            }

            PdfObject func = dict.GetDirectObject(PdfName.FUNCTION);
            if (func is PdfArray)
            {
                cs = func as PdfArray;
                this.func = new PdfFunction[cs.Size];
                for (int i = 0; i < cs.Size; ++i)
                {
                    // With an array, each function yields one output component, gathered in order
                    // by GetInterpolationColors.
                    this.func[i] = PdfFunction.CreateFunction(cs.GetDirectObject(i));
                }
            }
            else
                this.func = new PdfFunction[] { PdfFunction.CreateFunction(func) };
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these defaults hold only when
        /// Domain or Extend is absent.
        /// </summary>
        private float[] domain = new float[] { 0f, 1f };
        private bool[] extend = new bool[] { false, false };

        public ColorBlend GetInterpolationColors(int n, float esf, float eef)
        {
            ColorBlend blend = new ColorBlend(n);
            float full_domain = System.Math.Abs(domain[1] - domain[0]);
            float domain_start = full_domain * esf;
            float domain_end = full_domain * eef;
            float full = domain_start + full_domain + domain_end;
            // Example: with n=10, esf=eef=0.5 and domain [0,1], full=2, so start=(int)2.5=2 and
            // end=2+5=7.
            int start = (int)((n * domain_start) / full);
            int end = start + (int)((n * full_domain) / full);

            float x = domain[0];
            // The step divides by the slot count minus one, so in the example x runs 0, 1/4 … 1.
            float step = (domain[1] - domain[0]) / (end - start - 1);
            
            for (int i = start; i < end; i++)
            {
                float[] inVal = new float[] { x };
                float[] outVal;

                // A single function returns all components at once; otherwise the first output of
                // each function is used per component.
                if (this.func.Length == 1)
                    outVal = this.func[0].Evaluate(inVal);
                else
                {
                    outVal = new float[this.func.Length];
                    for (int j = 0; j < this.func.Length; ++j)
                    {
                        float[] xx = this.func[j].Evaluate(inVal);
                        outVal[j] = xx[0];
                    }
                }

                blend.Colors[i] = this.colorSpace.GetColor(outVal);
                blend.Positions[i] = (float)(i + 1) / n;
                x += step;
            }

            // A false Extend flag fills the band with Color.Empty instead of the edge color.
            System.Drawing.Color c = extend[0] ? blend.Colors[start] : System.Drawing.Color.Empty;
            for (int i = 0; i < start; i++)
            {
                blend.Colors[i] = c;
                blend.Positions[i] = (float)(i + 1) / n;
            }

            c = extend[1] ? blend.Colors[end - 1] : System.Drawing.Color.Empty;
            for (int i = end; i < n; i++)
            {
                blend.Colors[i] = c;
                blend.Positions[i] = (float)(i + 1) / n;
            }

            // GDI+ requires the first position to be 0 and the last to be 1, whatever the bands
            // produced.
            blend.Positions[0] = 0f;
            blend.Positions[n - 1] = 1f;

            return blend;
        }

    }
}
