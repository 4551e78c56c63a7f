/*
 * Evaluates a stitching function that splits a one-input domain at the Bounds values, giving each
 * subdomain its own subfunction built by CreateFunction. Evaluate clips the input and finds its
 * subdomain. It remaps the value with that subdomain's Encode pair and returns the chosen
 * subfunction's result. When no output count is set, the first subfunction's is used.
 */
using System;

namespace cyvera.pdf
{
    /// <summary>
    /// <para>A PDF Function, Type 3 (Stitching Function).</para>
    /// </summary>
    public class PdfFunctionType3 : PdfFunction
    {
        // bounds of subdomains
	    private float[] bounds;
        // encode for each subdomain, 
        // encode[i][0] is the lower boundary for subdomain i,
        // and encode[i][1] is the upper boundary.
        private float[,] encode;
        // functions
        PdfFunction[] functions;

        public PdfFunctionType3(PdfDictionary dict) : base(dict)
        {
            PdfArray functionsArray = dict.GetAsArray(PdfName.FUNCTIONS);
            // k functions need k-1 bounds and k encode pairs.
            bounds = new float[functionsArray.Size - 1];
            encode = new float[functionsArray.Size, 2];
            functions = new PdfFunction[functionsArray.Size];
            for (int i = 0; i < functions.Length; i++)
            {
                functions[i] = CreateFunction(functionsArray.GetDirectObject(i));
            }
            if (OutputDimensions() == 0)
            {
                outputNum = functions[0].OutputDimensions();
            }
            PdfArray boundsArray = dict.GetAsArray(PdfName.BOUNDS);
            for (int i = 0; i < bounds.Length; i++)
            {
                bounds[i] = boundsArray.GetAsNumber(i).FloatValue;
            }
            PdfArray encodeArray = dict.GetAsArray(PdfName.ENCODE);
            for (int i = 0; i < encode.GetLength(0); i++)
            {
                encode[i, 0] = encodeArray.GetAsNumber(i * 2).FloatValue;
                encode[i, 1] = encodeArray.GetAsNumber(i * 2 + 1).FloatValue;
            }
        }
        public override float[] Evaluate(float[] input)
        {
            // The caller's array is changed in place: its first element becomes the clipped, then
            // encoded, value.
            input[0] = Clip(input[0], domain[0, 0], domain[0, 1]);
            int i = 0;
            // i ends as the index of the first bound above the input, or bounds.Length. An input
            // equal to a bound goes right, so with domain [0, 1] and bounds [0.5], both 0.5 and
            // 0.7 give i 1 and subdomain [0.5, 1].
            for (; i < bounds.Length; i++)
            {
                if (input[0] < bounds[i])
                    break;
            }
            float dom_l;
            float dom_r;
            // A single function has no bounds, so the whole domain is used.
            if (i == 0 && functions.Length == 1)
            {
                dom_l = domain[0, 0];
                dom_r = domain[0, 1];
            }
            else if (i == 0)
            {
                dom_l = domain[0, 0];
                dom_r = bounds[0];
            }
            else if (i == bounds.Length)
            {
                dom_l = bounds[bounds.Length - 1];
                dom_r = domain[0, 1];
            }
            else
            {
                dom_l = bounds[i - 1];
                dom_r = bounds[i];
            }
            input[0] = Interpolate(input[0], dom_l, dom_r, encode[i, 0], encode[i, 1]);
            return functions[i].Evaluate(input);
        }
    }
}
