/*
 * Implements four kinds of PDF function that map input numbers to output numbers. The first is a
 * sampled grid read from a stream and blended by multilinear interpolation. The second is a
 * one-input exponential curve between two endpoint arrays. The third is a stitching function that
 * sends one input to one of several sub-functions by subrange. The fourth is a small
 * PostScript-style calculator whose stream is compiled once into an instruction array and then run
 * on a value stack. Each constructor lets the base class set up domain, range and input and output
 * counts before reading its own keys; Evaluate clips inputs to the domain, and the sampled,
 * exponential and calculator kinds clip outputs to the range, while the stitching kind returns
 * what its chosen sub-function gives.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// Sampled function: the stream holds a grid with sizes[i] points along each input, stored with
    /// the output index varying fastest, then the first input, then the next; Evaluate finds the
    /// grid cell around the encoded input and interpolates between its corners.
    /// </summary>
    internal class PdfFunctionType0 : PdfFunction
    {
        /// <summary>
        /// Number of grid points per input dimension; the constructor requires each to be at least
        /// 1.
        /// </summary>
        private int[] sizes;
        private int bitsPerSample;
        /// <summary>
        /// Per-input [min,max] pair onto which the domain is mapped to get a fractional grid
        /// coordinate; defaults to [0, size-1].
        /// </summary>
        private float[,] encode;
        /// <summary>
        /// Per-output [min,max] pair onto which a 0..1 sample value is mapped; defaults to the
        /// function's range.
        /// </summary>
        private float[,] decode;
        /// <summary>
        /// All samples normalized to 0..1, with outputNum consecutive values per grid point.
        /// </summary>
        private float[] samples;

        public PdfFunctionType0(PdfDictionary d) : base(d)
        {
            BitStream bitReader;
            float v;
            PdfArray size = d.GetAsArray(PdfName.SIZE);
            int i;
            int j;
            int k;
            int l;
            int m;
            int n;
            int o;
            PdfArray arrayObject;
            PdfArray range;

            sizes = new int[size.Size];
            for (i = 0; i < sizes.Length; i++)
            {
                sizes[i] = size.GetAsNumber(i).IntValue;
                // A size below 1 throws ArgumentOutOfRangeException naming the dictionary
                // parameter.
                if (sizes[i] < 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(d));
                }
            }
            bitsPerSample = d.GetAsNumber(PdfName.BITSPERSAMPLE).IntValue;
            // Encode is read as two numbers per input; without it each input spans the whole grid,
            // e.g. size 10 gives [0, 9].
            arrayObject = d.GetAsArray(PdfName.ENCODE);
            encode = new float[this.inputNum, 2];
            if (arrayObject != null)
            {
                for (j = 0; j < inputNum; j++)
                {
                    encode[j, 0] = arrayObject.GetAsNumber(j * 2).FloatValue;
                    encode[j, 1] = arrayObject.GetAsNumber((j * 2) + 1).FloatValue;
                }
            }
            else
            {
                for (l = 0; l < inputNum; l++)
                {
                    encode[l, 0] = 0;
                    encode[l, 1] = sizes[l] - 1;
                }
            }
            // Decode is read as two numbers per output; without it the base range is copied, so a
            // 0..1 sample maps straight onto the output range.
            range = d.GetAsArray(PdfName.DECODE);
            decode = new float[this.outputNum, 2];
            if (range != null)
            {
                for (k = 0; k < this.outputNum; k++)
                {
                    decode[k, 0] = range.GetAsNumber(k * 2).FloatValue;
                    decode[k, 1] = range.GetAsNumber((k * 2) + 1).FloatValue;
                }
            }
            else
            {
                for (m = 0; m < this.outputNum; m++)
                {
                    decode[m, 0] = base.range[m, 0];
                    decode[m, 1] = base.range[m, 1];
                }
            }
            // Total sample count is outputNum times the product of all sizes; the checked
            // multiplication throws OverflowException instead of wrapping. Example: 2 outputs with
            // sizes [3,4] gives 24 samples.
            n = this.outputNum;
            if (n < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(d));
            }
            for (o = 0; o < this.inputNum; o++)
            {
                n = checked(n * sizes[o]);
            }
            samples = new float[n];
            // The function dictionary's own stream supplies the packed sample bits.
            bitReader = new BitStream(PdfContentReader.GetStreamBytes((PRStream)PdfContentReader.GetPdfObject(d)));
            // Reading stops at the end of the stream, and any samples not reached keep the value
            // 0.
            for (int sampleIndex = 0; sampleIndex < n && !bitReader.EOS; sampleIndex++)
            {
                v = 0f;
                // Each width is divided by its largest value (2^bits − 1) so samples fall in 0..1,
                // e.g. a 4-bit 12 becomes 0.8. Multi-byte widths are assembled big-endian. For a
                // width not listed here nothing is read and the sample stays 0.
                switch (bitsPerSample)
                {
                    case 1:
                        v = bitReader.ReadBits(1);
                        break;
                    case 2:
                        v = bitReader.ReadBits(2) / 3f;
                        break;
                    case 4:
                        v = bitReader.ReadBits(4) / 15f;
                        break;
                    case 8:
                        v = bitReader.ReadByte() / 255f;
                        break;
                    case 12:
                        v = bitReader.ReadBits(12) / 4095f;
                        break;
                    case 16:
                        v = ((bitReader.ReadByte() << 8) | (bitReader.ReadByte())) / 65535f;
                        break;
                    case 24:
                        v = ((bitReader.ReadByte() << 16) | (bitReader.ReadByte() << 8) | (bitReader.ReadByte())) / 16777215f;
                        break;
                    case 32:
                        // The 32-bit value is assembled as uint so a set top bit does not make the
                        // shifted value negative.
                        v = (((uint)bitReader.ReadByte() << 24) | ((uint)bitReader.ReadByte() << 16) |
                             ((uint)bitReader.ReadByte() << 8) | ((uint)bitReader.ReadByte())) / 4.2949673E9f;
                        break;
                }
                samples[sampleIndex] = v;
            }
        }

        /// <summary>
        /// Recursively blends the corner samples of the cell. At each level it adds this
        /// dimension's lower and upper grid offsets, recurses into the next lower dimension, and
        /// mixes the two results by this dimension's fraction. It is called from the highest
        /// dimension with offset k, so only dimension 0 reads samples.
        /// </summary>
        private float InterpolateSamples(int[] strides, int[] lower, int[] upper, float[] fractions, int dimension, int offset)
        {
            // offset already holds the output index and the terms of higher dimensions, so adding
            // this dimension's term completes the path to a sample index.
            int lowIndex = lower[dimension] * strides[dimension] + offset;
            int highIndex = upper[dimension] * strides[dimension] + offset;
            float low;
            float high;
            if (dimension == 0)
            {
                low = samples[lowIndex];
                high = samples[highIndex];
            }
            else
            {
                low = InterpolateSamples(strides, lower, upper, fractions, dimension - 1, lowIndex);
                high = InterpolateSamples(strides, lower, upper, fractions, dimension - 1, highIndex);
            }
            // Linear blend, e.g. low 0.2, high 0.6 and fraction 0.25 give 0.3.
            return low + ((high - low) * fractions[dimension]);
        }

        /// <summary>
        /// Turns each input into grid coordinates and interpolates once per output. It then maps
        /// the 0..1 result through decode and clips it to the range.
        /// </summary>
        public override float[] Evaluate(float[] input)
        {
            int i;
            int k;
            float[] result;
            var lower = new int[this.inputNum];
            var upper = new int[this.inputNum];
            float value;
            float[] fractions;
            int d;

            var strides = new int[this.inputNum];
            fractions = new float[this.inputNum];
            result = new float[this.outputNum];
            for (i = 0; i < this.inputNum; i++)
            {
                // The input goes through three steps: domain, then encode, then clamp to the grid.
                // Example: domain [0,1] with encode [0,9] turns 0.25 into 2.25, giving lower 2,
                // upper 3 and fraction 0.25. On an exact grid point lower equals upper and the
                // fraction is 0.
                value = PdfFunction.Clip(input[i], domain[i, 0], domain[i, 1]);
                value = PdfFunction.Interpolate(value, domain[i, 0], domain[i, 1], encode[i, 0], encode[i, 1]);
                value = PdfFunction.Clip(value, 0, sizes[i] - 1);
                lower[i] = (int)Math.Floor(value);
                upper[i] = (int)Math.Ceiling(value);
                fractions[i] = value - lower[i];
            }
            // strides[d] is the distance in samples between neighbouring grid points along
            // dimension d: outputNum for the first, then multiplied by each earlier size. For
            // example 2 outputs with sizes [3,4] give strides [2,6].
            strides[0] = this.outputNum;
            for (d = 1; d < this.inputNum; d++)
            {
                strides[d] = (strides[d - 1] * sizes[d - 1]);
            }
            for (k = 0; k < this.outputNum; k++)
            {
                // One and two inputs are unrolled forms of the same blend; more inputs go through
                // InterpolateSamples.
                if (this.inputNum == 1)
                {
                    float low, high;
                    low = samples[lower[0] * this.outputNum + k];
                    high = samples[upper[0] * this.outputNum + k];
                    var funcValue = low + ((high - low) * fractions[0]);
                    result[k] = Interpolate(funcValue, 0, 1, decode[k, 0], decode[k, 1]);
                    result[k] = Clip(result[k], this.range[k, 0], this.range[k, 1]);
                }
                else if (this.inputNum == 2)
                {
                    int rowStride;
                    float s00, s10, s01, s11;
                    float row0, row1;
                    // rowStride equals strides[1]; the four corners are blended along the first
                    // input, and the two row results along the second.
                    rowStride = this.outputNum * sizes[0];
                    s00 = samples[lower[0] * this.outputNum + lower[1] * rowStride + k];
                    s10 = samples[upper[0] * this.outputNum + lower[1] * rowStride + k];
                    s01 = samples[lower[0] * this.outputNum + upper[1] * rowStride + k];
                    s11 = samples[upper[0] * this.outputNum + upper[1] * rowStride + k];

                    row0 = s00 + ((s10 - s00) * fractions[0]);
                    row1 = s01 + ((s11 - s01) * fractions[0]);
                    var funcValue = row0 + ((row1 - row0) * fractions[1]);

                    result[k] = Interpolate(funcValue, 0, 1, decode[k, 0], decode[k, 1]);
                    result[k] = Clip(result[k], this.range[k, 0], this.range[k, 1]);
                }
                else
                {
                    //multilinear interpolation
                    var funcValue = InterpolateSamples(strides, lower, upper, fractions, this.inputNum - 1, k);
                    result[k] = Interpolate(funcValue, 0, 1, decode[k, 0], decode[k, 1]);
                    result[k] = Clip(result[k], this.range[k, 0], this.range[k, 1]);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Exponential interpolation for one input: output i is C0[i] + x^N·(C1[i] − C0[i]), with x
    /// clipped to the domain.
    /// </summary>
    internal class PdfFunctionType2 : PdfFunction
    {
        private float exponent;
        private float[] c0Values;
        private float[] c1Values;

        public PdfFunctionType2(PdfDictionary a) : base(a)
        {
            PdfArray arrayObject;
            PdfArray arrayObject2;
            exponent = a.GetAsNumber(PdfName.N).FloatValue;
            // outputNum starts at 1 and is replaced by the length of C0 and then of C1 when
            // present, so C1's length wins if both exist.
            this.outputNum = 1;

            arrayObject = a.GetAsArray(PdfName.C0);

            if (arrayObject != null)
            {
                c0Values = new float[arrayObject.Size];

                outputNum = arrayObject.Size;
                for (int i = 0; i < c0Values.Length; i++)
                {
                    c0Values[i] = arrayObject.GetAsNumber(i).FloatValue;
                }
            }
            else
            {
                // A missing C0 counts as 0 for every output in Evaluate.
                c0Values = null;
            }

            arrayObject2 = a.GetAsArray(PdfName.C1);
            if (arrayObject2 != null)
            {
                c1Values = new float[arrayObject2.Size];

                this.outputNum = arrayObject2.Size;
                for (int j = 0; j < c1Values.Length; j++)
                {
                    c1Values[j] = arrayObject2.GetAsNumber(j).FloatValue;
                }
            }
            else
            {
                // A missing C1 counts as 1 for every output in Evaluate.
                c1Values = null;
            }
        }

        /// <summary>
        /// Only the first input is used. Example: N 2, input 0.5, C0 [0] and C1 [10] give 2.5.
        /// </summary>
        public override float[] Evaluate(float[] a)
        {
            float[] floatArray;
            float value;

            floatArray = new float[this.outputNum];
            //need to do clipping on the input first
            value = (float)Math.Pow(Clip(a[0], this.domain[0, 0], this.domain[0, 1]), exponent);
            for (int i = 0; i < this.outputNum; i++)
            {
                var c0 = (c0Values != null) ? c0Values[i] : 0.0f;
                var c1 = (c1Values != null) ? c1Values[i] : 1.0f;
                floatArray[i] = c0 + (value * (c1 - c0));

                // The range is optional here; without it outputs are returned unclipped.
                if (this.range != null)
                {
                    floatArray[i] = Clip(floatArray[i], this.range[i, 0], this.range[i, 1]);
                }
            }
            return floatArray;
        }
    }

    /// <summary>
    /// Stitching function with one input. The bounds split the domain into one subrange per
    /// sub-function, and each subrange is mapped through its Encode pair onto the input of its own
    /// sub-function.
    /// </summary>
    internal class PdfFunctionType3 : PdfFunction
    {
        /// <summary>
        /// Split points between neighbouring subranges, one fewer than the sub-functions.
        /// </summary>
        private float[] bounds;
        private float[,] encode;
        private PdfFunction[] functions;

        public PdfFunctionType3(PdfDictionary a) : base(a)
        {
            PdfArray arrayObject;
            int i;

            int k;
            int j;

            var arrayObject2 = a.GetAsArray(PdfName.FUNCTIONS);

            // Array sizes follow the sub-function count: k functions get k−1 bounds and k encode
            // pairs.
            bounds = new float[arrayObject2.Size - 1];
            encode = new float[arrayObject2.Size, 2];
            functions = new PdfFunction[arrayObject2.Size];
            for (i = 0; i < functions.Length; i++)
            {
                // Each entry is resolved to a direct object and built as whatever function kind it
                // describes, which may itself be a stitching function.
                functions[i] = CreateFunction(arrayObject2.GetDirectObject(i));
            }
            // Without a range the output count is taken from the first sub-function.
            if (OutputNum == 0)
            {
                outputNum = functions[0].OutputNum;
            }
            PdfArray arrayObject3 = a.GetAsArray(PdfName.BOUNDS);
            for (k = 0; k < bounds.Length; k++)
            {
                bounds[k] = arrayObject3.GetAsNumber(k).FloatValue;
            }
            arrayObject = a.GetAsArray(PdfName.ENCODE);
            for (j = 0; j < functions.Length; j++)
            {
                encode[j, 0] = arrayObject.GetAsNumber(j * 2).FloatValue;
                encode[j, 1] = arrayObject.GetAsNumber((j * 2) + 1).FloatValue;
            }
        }

        /// <summary>
        /// The caller's array is modified: a[0] is replaced by the clipped and then the encoded
        /// value before being passed on.
        /// </summary>
        public override float[] Evaluate(float[] a)
        {
            int k;
            float j;
            float p;
            a[0] = PdfFunction.Clip(a[0], domain[0, 0], domain[0, 1]);
            k = 0;
            // k becomes the index of the first bound greater than the input, or bounds.Length if
            // there is none. An input equal to a bound therefore belongs to the subrange above it.
            while (k < bounds.Length)
            {
                if (a[0] < bounds[k])
                {
                    break;
                }
                k++;
            }
            // Subrange ends come from the domain at the outer edges and from bounds inside; a
            // single sub-function spans the whole domain. Example: domain [0,1], bounds [0.5] and
            // encode [0,1,0,1] turn input 0.7 into k 1, subrange [0.5,1], and input 0.4 for the
            // second function.
            if (k == 0 && functions.Length == 1)
            {
                j = domain[0, 0];
                p = domain[0, 1];
            }
            else if (k == 0)
            {
                j = domain[0, 0];
                p = bounds[0];
            }
            else if (k == bounds.Length)
            {
                j = bounds[bounds.Length - 1];
                p = domain[0, 1];
            }
            else
            {
                j = bounds[k - 1];
                p = bounds[k];
            }
            a[0] = PdfFunction.Interpolate(a[0], j, p, encode[k, 0], encode[k, 1]);
            return functions[k].Evaluate(a);
        }
    }

    internal partial class PdfFunctionType4 : PdfFunction
    {
        /// <summary>
        /// A stack cell: Type at byte 0 tells whether RealValue or BoolValue, which share byte 1,
        /// holds the value.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct StackItem
        {
            [FieldOffset(0)]
            public yj Type;
            [FieldOffset(1)]
            public float RealValue;
            [FieldOffset(1)]
            public bool BoolValue;
        }

        /// <summary>
        /// One compiled slot; which overlapping field is meaningful depends on Type. Number slots
        /// use Number and operator slots use Operator. Branch slots use ElseStart (start of the
        /// second procedure) and End (the slot just after the whole construct).
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct Instruction
        {
            [FieldOffset(0)]
            public ym Type;
            [FieldOffset(1)]
            public float Number;
            [FieldOffset(1)]
            public yl Operator;
            [FieldOffset(1)]
            public ushort ElseStart;
            [FieldOffset(3)]
            public ushort End;
        }

        /// <summary>
        /// Compiled program, grown in blocks of 64 slots.
        /// </summary>
        private Instruction[] code;
        /// <summary>
        /// Cursor shared by parsing and execution: the next free slot while parsing, and the slot
        /// being run while executing. The recursive ParseProcedure and Execute calls move this same
        /// field, so a nested call leaves it where its caller continues.
        /// </summary>
        private ushort position;
        /// <summary>
        /// Value stack with room for 100 items, recreated on every Evaluate.
        /// </summary>
        private StackItem[] stack;
        /// <summary>
        /// Count of items on the stack, which is also the index of the next free cell.
        /// </summary>
        private int stackTop;

        /// <summary>
        /// The program is compiled once here, so each Evaluate only runs the code array.
        /// </summary>
        public PdfFunctionType4(PdfDictionary a) : base(a)
        {
            PRTokeniser prTokeniser;
            prTokeniser = new PRTokeniser(PdfContentReader.GetStreamBytes((PRStream)PdfContentReader.GetPdfObject(dictionary)));
            Parse(prTokeniser);
        }

        /// <summary>
        /// Operators are looked up by position: the index of the matching entry is cast to yl, so
        /// the order here has to match yl's values.
        /// </summary>
        private static string[] operatorNames = new string[]
        {
            t.afc(946201249), t.afc(945980793), t.afc(946202596), t.afc(946201599), t.afc(946201433), t.afc(945980679),
            t.afc(945980685), t.afc(945980699), t.afc(946209346), t.afc(946217582), t.afc(945980705), t.afc(946212703),
            t.afc(946209352), t.afc(946201014), t.afc(945980718), t.afc(945980724), t.afc(946271665), t.afc(946200725),
            t.afc(946201550), t.afc(946010925), t.afc(945980866), t.afc(946150015), t.afc(945980883), t.afc(945980892),
            t.afc(946277316), t.afc(946010918), t.afc(946007464), t.afc(946010911), t.afc(946255735), t.afc(946010884),
            t.afc(946203575), t.afc(946203581), t.afc(946277170), t.afc(946202711), t.afc(946008875), t.afc(945980907),
            t.afc(945980913), t.afc(946321079), t.afc(945980926), t.afc(945980804)
        };

        /// <summary>
        /// Grows by 64 slots at a time until index a is valid, copying the existing slots.
        /// </summary>
        private void EnsureCapacity(ushort a)
        {
            while (a >= code.Length)
            {
                Instruction[] q = new Instruction[code.Length + 64];
                code.CopyTo(q, 0);
                code = q;
            }
        }

        /// <summary>
        /// Compiles tokens up to and including the closing brace of the current procedure, which
        /// becomes an END slot; a nested opening brace recurses.
        /// </summary>
        private void ParseProcedure(PRTokeniser a)
        {
            while (a.NextToken())
            {
                int i;
                switch (a.TokenType)
                {
                    case PRTokeniser.TokType.NUMBER:
                        EnsureCapacity(position);
                        code[position].Type = ym.NUMBER;
                        code[position].Number = (float)a.DoubleValue;
                        position++;
                        break;

                    // A slot is reserved at start and filled in once the nested procedure is
                    // parsed. If the token after it is another opening brace, a second procedure
                    // follows, and the slot becomes IF with ElseStart there. Otherwise the slot
                    // becomes IFELSE with one body. The token after the last procedure is consumed
                    // without emitting a slot.
                    case PRTokeniser.TokType.START_PS:
                        {
                            EnsureCapacity(position);
                            int start;
                            start = position;
                            position++;
                            ParseProcedure(a);
                            a.NextToken();
                            if (a.TokenType == PRTokeniser.TokType.START_PS)
                            {
                                code[start].Type = ym.IF;
                                code[start].ElseStart = position;
                                ParseProcedure(a);
                                a.NextToken();
                            }
                            else
                            {
                                code[start].Type = ym.IFELSE;
                            }
                            // End points just past the END slot of the last procedure.
                            code[start].End = position;
                            break;
                        }
                    case PRTokeniser.TokType.END_PS:
                        EnsureCapacity(position);
                        code[position].Type = ym.END;
                        position++;
                        return;
                    case PRTokeniser.TokType.OTHER:
                        // Matching ignores case; a name not in the table emits no slot.
                        i = 0;
                        while (i < operatorNames.Length)
                        {
                            if (operatorNames[i].Equals(a.StringValue, StringComparison.OrdinalIgnoreCase))
                            {
                                EnsureCapacity(position);
                                code[position].Type = ym.OP;
                                code[position].Operator = (yl)(byte)i;
                                position++;
                                break;
                            }
                            i++;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The first token is read and dropped before parsing, so the program's outer opening brace
        /// does not start a nested branch.
        /// </summary>
        private void Parse(PRTokeniser a)
        {
            position = 0;
            code = new Instruction[64];
            a.NextToken();
            ParseProcedure(a);
        }

        /// <summary>
        /// True when a is negative or pushing a more items would exceed the 100 cells.
        /// </summary>
        private bool IsOverflow(int a)
        {
            return a < 0 || !(stackTop + a < 100);
        }

        /// <summary>
        /// True when a is negative or fewer than a items are on the stack.
        /// </summary>
        private bool IsUnderflow(int a)
        {
            return a < 0 || stackTop - a < 0;
        }

        private void PushReal(float a)
        {
            // A push past capacity is silently dropped.
            if (!IsOverflow(1))
            {
                stack[stackTop].Type = yj.REAL;
                stack[stackTop].RealValue = a;
                stackTop++;
            }
        }

        private void PushBool(bool a)
        {
            if (!IsOverflow(1))
            {
                stack[stackTop].Type = yj.BOOL;
                stack[stackTop].BoolValue = a;
                stackTop++;
            }
        }

        private float PopReal()
        {
            // Popping an empty stack yields 0 instead of throwing; PopBool yields false the same
            // way.
            if (!IsUnderflow(1))
            {
                return stack[--stackTop].RealValue;
            }
            return 0;
        }

        private bool PopBool()
        {
            if (!IsUnderflow(1))
            {
                return stack[--stackTop].BoolValue;
            }
            return false;
        }

        /// <summary>
        /// Duplicates the top a items in order, e.g. [x y z] with a 2 gives [x y z y z]; a 0 does
        /// nothing.
        /// </summary>
        private void CopyTop(int a)
        {
            if (IsUnderflow(a) || IsOverflow(a))
            {
                return;
            }

            Array.Copy(stack, stackTop - a, stack, stackTop, a);
            stackTop += a;
        }

        /// <summary>
        /// Rotates the top a items by b positions toward the top; a negative b becomes the matching
        /// positive count, e.g. a 3 and b −1 give 2. Each pass moves the top item to the bottom of
        /// the group, so [x y z] with b 1 becomes [z x y].
        /// </summary>
        private void Roll(int a, int b)
        {
            if (IsUnderflow(a) || b == 0 || a == 0)
            {
                return;
            }

            if (b >= 0)
            {
                b %= a;
            }
            else
            {
                b = -b % a;
                if (b != 0)
                    b = a - b;
            }
            for (int i = 0; i < b; i++)
            {
                StackItem v = stack[stackTop - 1];
                Array.Copy(stack, stackTop - a, stack, stackTop - a + 1, a - 1);
                stack[stackTop - a] = v;
            }
        }

        /// <summary>
        /// Pushes a copy of the item a places below the top; a 0 copies the top item.
        /// </summary>
        private void Index(int a)
        {
            if (IsOverflow(1) || IsUnderflow(a))
            {
                return;
            }
            stack[stackTop] = stack[stackTop - a - 1];
            stackTop++;
        }

        /// <summary>
        /// Runs slots from position until an END slot returns. Branch slots recurse into Execute
        /// for their body, which returns at the body's END with position just past it.
        /// </summary>
        private void Execute()
        {
            while (position < code.Length)
            {
                float num, num2;
                int num3, num4;
                ushort num5;

                switch (code[position].Type)
                {
                    case ym.NUMBER:
                        PushReal(code[position++].Number);
                        break;

                    // IFELSE slot with one body: a true condition runs the body, whose END leaves
                    // position at End; a false one jumps straight to End.
                    case ym.IFELSE:
                        if (PopBool())
                        {
                            position++;
                            Execute();
                        }
                        else
                        {
                            position = code[position].End;
                        }
                        break;

                    // IF slot with two bodies: the popped condition picks the first body (next
                    // slot) or the second (ElseStart). End is saved first because Execute moves
                    // position, and restoring it skips the other body.
                    case ym.IF:
                        num5 = code[position].End;
                        if (PopBool())
                            position++;
                        else
                            position = code[position].ElseStart;
                        Execute();
                        position = num5;
                        break;

                    case ym.END:
                        position++;
                        return;

                    case ym.OP:
                        // position moves on before the operator runs. Binary operators pop the
                        // second operand first, so pushing 6 then 3 and dividing gives 2.
                        switch (code[position++].Operator)
                        {
                            case yl.ABS:
                                PushReal(Math.Abs(PopReal()));
                                break;

                            case yl.ADD:
                                PushReal(PopReal() + PopReal());
                                break;

                            case yl.AND:
                                // Uses logical AND for booleans and bitwise AND on truncated
                                // integers otherwise; only the type of the top item decides.
                                if (stack[stackTop - 1].Type == yj.BOOL)
                                {
                                    PushBool(PopBool() && PopBool());
                                }
                                else
                                {
                                    num3 = (int)PopReal();
                                    num4 = (int)PopReal();
                                    PushReal(num4 & num3);
                                }
                                break;

                            case yl.ATAN:
                                num2 = PopReal();
                                num = PopReal();
                                // The result is in degrees, moved into [0,360): pushing 1 then 0
                                // gives 90, and −1 then 0 gives 270.
                                num = (float)(Math.Atan2((double)num, (double)num2) * 180.0 / Math.PI);
                                if (num < 0)
                                {
                                    num += 360f;
                                }
                                PushReal(num);
                                break;

                            case yl.BITSHIFT:
                                num3 = (int)PopReal();
                                num4 = (int)PopReal();
                                // A positive count shifts left and a negative one shifts right,
                                // e.g. 1 shifted by 3 gives 8, and 8 shifted by −3 gives 1.
                                if (num3 > 0)
                                {
                                    PushReal(num4 << num3);
                                }
                                else if (num3 < 0)
                                {
                                    PushReal(num4 >> -num3);
                                }
                                else
                                {
                                    PushReal(num4);
                                }
                                break;

                            case yl.CEILING:
                                PushReal((float)Math.Ceiling((double)PopReal()));
                                break;

                            case yl.COPY:
                                CopyTop((int)PopReal());
                                break;

                            case yl.COS:
                                num = PopReal();
                                // Angles are in degrees and are turned into radians for Math.Cos,
                                // as they are for Math.Sin below.
                                PushReal((float)Math.Cos((double)(num / 180f * Math.PI)));
                                break;

                            case yl.CVI:
                                PushReal((int)PopReal());
                                break;

                            case yl.CVR:
                                PushReal((float)PopReal());
                                break;

                            case yl.DIV:
                                num2 = PopReal();
                                num = PopReal();
                                PushReal(num / num2);
                                break;

                            case yl.DUP:
                                CopyTop(1);
                                break;

                            case yl.EQ:
                                if (stack[stackTop - 1].Type == yj.BOOL)
                                {
                                    PushBool(PopBool() == PopBool());
                                }
                                else
                                {
                                    PushBool(PopReal() == PopReal());
                                }
                                break;

                            case yl.EXCH:
                                Roll(2, 1);
                                break;

                            case yl.EXP:
                                num2 = PopReal();
                                num = PopReal();
                                PushReal((float)Math.Pow((double)num, (double)num2));
                                break;

                            case yl.FALSE:
                                PushBool(false);
                                break;

                            case yl.FLOOR:
                                PushReal((float)Math.Floor((double)PopReal()));
                                break;

                            case yl.GE:
                                num2 = PopReal();
                                num = PopReal();
                                PushBool(num >= num2);
                                break;

                            case yl.GT:
                                num2 = PopReal();
                                num = PopReal();
                                PushBool(num > num2);
                                break;

                            case yl.IDIV:
                                num2 = PopReal();
                                num = PopReal();
                                // The quotient is truncated toward zero, e.g. −7 and 2 give −3.
                                PushReal((float)Math.Truncate((double)(num / num2)));
                                break;

                            case yl.INDEX:
                                Index((int)PopReal());
                                break;

                            case yl.LE:
                                num2 = PopReal();
                                num = PopReal();
                                PushBool(num <= num2);
                                break;

                            case yl.LN:
                                PushReal((float)Math.Log((double)PopReal()));
                                break;

                            case yl.LOG:
                                PushReal((float)Math.Log10((double)PopReal()));
                                break;

                            case yl.LT:
                                num2 = PopReal();
                                num = PopReal();
                                PushBool(num < num2);
                                break;

                            case yl.MOD:
                                num3 = (int)PopReal();
                                num4 = (int)PopReal();
                                // Integer remainder whose sign follows the dividend, e.g. −7 and 2
                                // give −1.
                                PushReal(num4 % num3);
                                break;

                            case yl.MUL:
                                num2 = PopReal();
                                num = PopReal();
                                PushReal(num * num2);
                                break;

                            case yl.NE:
                                num2 = PopReal();
                                num = PopReal();
                                PushBool(num != num2);
                                break;

                            case yl.NEG:
                                PushReal(-PopReal());
                                break;

                            case yl.NOT:
                                if (stack[stackTop - 1].Type == yj.BOOL)
                                {
                                    PushBool(!PopBool());
                                }
                                else
                                {
                                    PushReal(~(int)PopReal());
                                }
                                break;

                            case yl.OR:
                                if (stack[stackTop - 1].Type == yj.BOOL)
                                {
                                    PushBool(PopBool() || PopBool());
                                }
                                else
                                {
                                    num3 = (int)PopReal();
                                    num4 = (int)PopReal();
                                    PushReal(num4 | num3);
                                }
                                break;

                            case yl.POP:
                                if (!IsUnderflow(1))
                                {
                                    stackTop--;
                                }
                                break;

                            case yl.ROLL:
                                // The top value is the shift count and the one below it is the
                                // group size.
                                num3 = (int)PopReal();
                                num4 = (int)PopReal();
                                Roll(num4, num3);
                                break;

                            case yl.ROUND:
                                // Math.Round defaults to rounding halves to even, so 2.5 gives 2.
                                PushReal((float)Math.Round((double)PopReal()));
                                break;

                            case yl.SIN:
                                num = PopReal();
                                PushReal((float)Math.Sin((double)(num / 180f * Math.PI)));
                                break;

                            case yl.SQRT:
                                PushReal((float)Math.Sqrt((double)PopReal()));
                                break;

                            case yl.SUB:
                                num2 = PopReal();
                                num = PopReal();
                                PushReal(num - num2);
                                break;

                            case yl.TRUE:
                                PushBool(true);
                                break;

                            case yl.TRUNCATE:
                                PushReal((float)Math.Truncate((double)PopReal()));
                                break;

                            case yl.XOR:
                                if (stack[stackTop - 1].Type == yj.BOOL)
                                {
                                    PushBool(PopBool() ^ PopBool());
                                }
                                else
                                {
                                    num3 = (int)PopReal();
                                    num4 = (int)PopReal();
                                    PushReal(num4 ^ num3);
                                }
                                break;
                        }
                        break;

                    default:
                        position++;
                        break;
                }
            }
        }

        /// <summary>
        /// Each call resets position and the stack, pushes the clipped inputs in order, and runs
        /// the whole program.
        /// </summary>
        public override float[] Evaluate(float[] a)
        {
            float[] array = new float[outputNum];
            stackTop = 0;
            position = 0;
            stack = new StackItem[100];
            for (int i = 0; i < inputNum; i++)
            {
                PushReal(PdfFunction.Clip(a[i], domain[i, 0], domain[i, 1]));
            }
            Execute();
            // Outputs are filled from the end because the top of the stack is the last output; a
            // missing item pops as 0 and is then clipped to the range.
            for (int i = outputNum - 1; i >= 0; i--)
            {
                array[i] = PdfFunction.Clip(PopReal(), range[i, 0], range[i, 1]);
            }
            return array;
        }
    }
}
