/*
 * Evaluates a one-input exponential function. The constructor reads N, C0 and C1. Evaluate clips
 * the first input to the domain, raises it to N and moves each output from C0 toward C1 by that
 * amount, clipping to the range when one is present.
 */
using System;

namespace cyvera.pdf
{
    /// <summary>
    /// <para>A PDF Function, Type 2 (Exponential Interpolation Function).</para>
    /// </summary>
    public class PdfFunctionType2 : PdfFunction
    {
        private float n;
        private float[] c0;
        private float[] c1;

        public PdfFunctionType2(PdfDictionary dict) : base(dict)
        {
            n = dict.GetAsNumber(PdfName.N).FloatValue;
            PdfArray c0Array = dict.GetAsArray(PdfName.C0);
            if (c0Array != null)
            {
                c0 = new float[c0Array.Size];
                for (int i = 0; i < c0.Length; i++)
                {
                    c0[i] = c0Array.GetAsNumber(i).FloatValue;
                }
            }
            else
            {
                // A missing C0 means C0 = [0] and forces a single output.
                c0 = new float[] { 0 };
                outputNum = 1;
            }
            PdfArray c1Array = dict.GetAsArray(PdfName.C1);
            if (c1Array != null)
            {
                c1 = new float[c1Array.Size];
                for (int i = 0; i < c1.Length; i++)
                {
                    c1[i] = c1Array.GetAsNumber(i).FloatValue;
                }
            }
            else
            {
                // A missing C1 means C1 = [1], independent of C0.
                c1 = new float[] { 1 };
            }
        }
        public override float[] Evaluate(float[] input)
        {

            float[] output = new float[outputNum];
            float x = Clip(input[0], domain[0, 0], domain[0, 1]);
            float xn = (float)Math.Pow(x, n);
            for (int i = 0; i < outputNum; i++)
            {
                // Example: C0 [0], C1 [1], N 2 and x 0.5 give 0.25.
                output[i] = c0[i] + xn * (c1[i] - c0[i]);
                if (range != null)
                {
                    output[i] = Clip(output[i], range[i, 0], range[i, 1]);
                }
            }
            return output;
        }
    }
}
