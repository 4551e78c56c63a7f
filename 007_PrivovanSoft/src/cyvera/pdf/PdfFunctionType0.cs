/*
 * Builds a sampled function from a PDF stream dictionary. The constructor reads Size,
 * BitsPerSample, Encode and Decode, then unpacks the stream's bit-packed samples into a flat float
 * table, dividing each code by the largest code for its bit width. Evaluate clips each input,
 * places it on the sample grid, and records the neighbouring grid points and the fraction between
 * them. It then blends the surrounding samples and decodes and clips each output to its range. The
 * blend is written out for one and two inputs and uses the recursive Interpolate for more. In the
 * table the output index varies fastest, then the first input, then the next.
 */
using System;

using cyvera.pdf.io;

namespace cyvera.pdf
{
	/// <summary>
	/// <para>A PDF Function, Type 0 (Sampled Function).</para>
	/// </summary>
    public class PdfFunctionType0 : PdfFunction
    {
        /// <summary>
        /// Number of grid points along each input; every entry is checked to be at least 1, and the
        /// array may hold more entries than there are inputs.
        /// </summary>
        private int[] size;
        private int bitsPerSample;
        /// <summary>
        /// One [low, high] pair per input, used to place a clipped input on the sample grid;
        /// defaults to [0, size-1].
        /// </summary>
        private float[,] encode;
        /// <summary>
        /// One [low, high] pair per output, applied to the blended sample; defaults to that
        /// output's range.
        /// </summary>
        private float[,] decode;
        /// <summary>
        /// Flat sample table; it can be shorter than the full grid when the stream runs out of
        /// data.
        /// </summary>
        private float[] samples;

        public PdfFunctionType0(PdfDictionary dict) : base(dict)
        {
            PdfArray sizeArray = dict.GetAsArray(PdfName.SIZE);
            if (sizeArray.Size < inputNum)
            {
                throw new ArgumentException("Size array has fewer entries than the function has inputs.");
            }
            size = new int[sizeArray.Size];
            for (int i = 0; i < size.Length; i++)
            {
                size[i] = sizeArray.GetAsNumber(i).IntValue;
                if (size[i] < 1)
                {
                    throw new ArgumentException("Size entries must be positive.");
                }
            }
            bitsPerSample = dict.GetAsNumber(PdfName.BITSPERSAMPLE).IntValue;

            PdfArray encodeArray = dict.GetAsArray(PdfName.ENCODE);
            encode = new float[inputNum, 2];
            if (encodeArray != null)
            {
                for (int i = 0; i < inputNum; i++)
                {
                    // Pairs are read as consecutive numbers: input i takes elements 2i and 2i+1.
                    encode[i, 0] = encodeArray.GetAsNumber(i * 2).FloatValue;
                    encode[i, 1] = encodeArray.GetAsNumber(i * 2 + 1).FloatValue;
                }
            }
            else
            {
                for (int i = 0; i < inputNum; i++)
                {
                    encode[i, 0] = 0;
                    // The default maps the domain's ends to the first and last grid points, e.g.
                    // Size 5 gives [0, 4].
                    encode[i, 1] = size[i] - 1;
                }
            }

            PdfArray decodeArray = dict.GetAsArray(PdfName.DECODE);
            decode = new float[outputNum, 2];
            if (decodeArray != null)
            {
                for (int i = 0; i < outputNum; i++)
                {
                    decode[i, 0] = decodeArray.GetAsNumber(i * 2).FloatValue;
                    decode[i, 1] = decodeArray.GetAsNumber(i * 2 + 1).FloatValue;
                }
            }
            else
            {
                for (int i = 0; i < outputNum; i++)
                {
                    decode[i, 0] = range[i, 0];
                    decode[i, 1] = range[i, 1];
                }
            }

            // Counts every sample in the grid as outputNum times the product of the sizes, e.g. 3
            // outputs with sizes 4 and 5 give 60. Checking after each multiply keeps the long from
            // overflowing, since both factors are then at most int.MaxValue.
            long totalSamples = outputNum;
            for (int i = 0; i < inputNum; i++)
            {
                totalSamples *= size[i];
                if (totalSamples > int.MaxValue)
                {
                    throw new ArgumentException("Sample table is too large.");
                }
            }
            // The dictionary must resolve to the stream object itself; any other object type makes
            // this cast throw.
            PRStream stream = (PRStream)PdfReader.GetPdfObject(dict);
            byte[] data = PdfReader.GetStreamBytes(stream);
            // Number of whole samples the bytes can hold: 3 bytes give 3 samples at 8 bits and 1
            // at 16 bits. A width of zero or less gives none.
            long available = bitsPerSample > 0 ? (long)data.Length * 8 / bitsPerSample : 0;
            // Reads no more samples than both the grid and the data allow; grid indices past the
            // end are later read as 0 by Sample.
            int nSamples = (int)Math.Max(0, Math.Min(totalSamples, available));
            samples = new float[nSamples];
            BitStream bstream = new BitStream(data);
            for (int i = 0; i < nSamples && !bstream.EOS; i++)
            {
                int streamCode;
                float val = 0f;
                // Each code is divided by the largest value of its width, so at 8 bits a byte of
                // 128 becomes about 0.502; widths not listed leave the sample at 0.
                switch (bitsPerSample)
                {
                    case 1:
                        val = bstream.ReadBits(1);
                        break;
                    case 2:
                        val = bstream.ReadBits(2) / 3f;
                        break;
                    case 4:
                        val = bstream.ReadBits(4) / 15f;
                        break;
                    case 8:
                        val = bstream.ReadByte() / 255f;
                        break;
                    case 12:
                        val = bstream.ReadBits(12) / 4095f;
                        break;
                    case 16:
                        // Multi-byte samples are big-endian: the first byte read is the most
                        // significant.
                        streamCode = bstream.ReadByte() << 8;
                        streamCode |= bstream.ReadByte();
                        val = (float)streamCode / 65535f;
                        break;
                    case 24:
                        streamCode = bstream.ReadByte() << 16;
                        streamCode |= bstream.ReadByte() << 8;
                        streamCode |= bstream.ReadByte();
                        val = (float)streamCode / 16777215f;
                        break;
                    case 32:
                        streamCode = bstream.ReadByte() << 24;
                        streamCode |= bstream.ReadByte() << 16;
                        streamCode |= bstream.ReadByte() << 8;
                        streamCode |= bstream.ReadByte();
                        val = (float)streamCode / 0xffffffff;
                        break;
                }
                samples[i] = val;
            }
        }
        
        /// <summary>
        /// Returns 0 for any index outside the table, which covers grids that the stream did not
        /// fill.
        /// </summary>
        private float Sample(int index)
        {
            return index >= 0 && index < samples.Length ? samples[index] : 0f;
        }

        private float Interpolate(int[] x, int[] xmin, int[] xmax, float[] @out, int index, int offset)
        {
            int bxmin = xmin[index] * x[index] + offset;
            int bxmax = xmax[index] * x[index] + offset;
            float result;
            if (index == 0)
            {
                // At dimension 0 the two offsets point straight at two samples of the same output.
                result = Sample(bxmin);
                float result2 = Sample(bxmax);

                result += (result2 - result) * @out[index];
            }
            else
            {
                result = Interpolate(x, xmin, xmax, @out, index - 1, bxmin);
                float result2 = Interpolate(x, xmin, xmax, @out, index - 1, bxmax);

                result += (result2 - result) * @out[index];
            }
            return result;
        }
        public override float[] Evaluate(float[] input)
        {
            int[] x = new int[inputNum];
            int[] xmin = new int[inputNum];
            int[] xmax = new int[inputNum];
            float[] @out = new float[inputNum];
            float[] result = new float[outputNum];
            for (int i = 0; i < inputNum; i++)
            {
                // Clip to the domain, pass the value with the domain and encode bounds to the base
                // Interpolate, then clip to the grid coordinates 0..size-1.
                float x_i = Clip(input[i], domain[i, 0], domain[i, 1]);
                x_i = Interpolate(x_i, domain[i, 0], domain[i, 1], encode[i, 0], encode[i, 1]);
                x_i = Clip(x_i, 0, size[i] - 1);
                // Neighbouring grid points and the fraction between them: 2.25 gives 2, 3 and
                // 0.25; an exact 2 gives 2, 2 and 0.
                xmin[i] = (int)Math.Floor(x_i);
                xmax[i] = (int)Math.Ceiling(x_i);
                @out[i] = x_i - xmin[i];
            }
            // Strides: one step along input 0 skips outputNum samples, and along input i it skips
            // the stride of i-1 times size[i-1]. With 3 outputs and sizes 4 and 5 this gives 3 and
            // 12, so grid point (2, 1), output 1 sits at 2*3 + 1*12 + 1 = 19.
            x[0] = outputNum;
            for (int i = 1; i < inputNum; i++)
            {
                x[i] = x[i - 1] * size[i - 1];
            }
            for (int i = 0; i < outputNum; i++)
            {
                if (inputNum == 1)
                {
                    // One input: linear blend of the two neighbouring samples of output i.
                    float step = Sample(xmin[0] * outputNum + i);
                    float step2 = Sample(xmax[0] * outputNum + i);
                    float r = step + (step2 - step) * @out[0];
                    // The blended sample goes to the base Interpolate with source bounds 0 and 1
                    // and the output's decode pair, and is then clipped to the range.
                    result[i] = Interpolate(r, 0, 1, decode[i, 0], decode[i, 1]);
                    result[i] = Clip(result[i], range[i, 0], range[i, 1]);
                }
                else if (inputNum == 2)
                {
                    // Two inputs: l2 is the stride of input 1. Both rows are blended along input
                    // 0, and the results are blended by @out[1].
                    int l2 = outputNum * size[0];
                    float step = Sample(xmin[0] * outputNum + xmin[1] * l2 + i);
                    float step2 = Sample(xmax[0] * outputNum + xmin[1] * l2 + i);
                    float step3 = Sample(xmin[0] * outputNum + xmax[1] * l2 + i);
                    float step4 = Sample(xmax[0] * outputNum + xmax[1] * l2 + i);

                    step += (step2 - step) * @out[0];
                    step3 += (step4 - step3) * @out[0];

                    step += (step3 - step) * @out[1];
                    result[i] = Interpolate(step, 0, 1, decode[i, 0], decode[i, 1]);
                    result[i] = Clip(result[i], range[i, 0], range[i, 1]);
                }
                else
                {
                    // Three or more inputs start the recursion at the last input, with output i as
                    // the offset.
                    float rl = Interpolate(x, xmin, xmax, @out, inputNum - 1, i);
                    result[i] = Interpolate(rl, 0, 1, decode[i, 0], decode[i, 1]);
                    result[i] = Clip(result[i], range[i, 0], range[i, 1]);
                }
            }
            return result;
        }
    }
}
