/// <summary>
/// Converts decoded rows from the input color kind in bpo to the output kind in bpp, one output row
/// per input row. The constructor checks bpn against the input kind, stores one conversion method
/// in converter, builds only the lookup tables that method reads, and sets c and A on the context.
/// Render then stores the caller's per-component row offsets and runs the chosen method, so tables
/// and offsets are in place before any conversion. Fixed-point factors are scaled by 65536, and
/// results are rounded by adding 32768 before shifting right by 16.
/// </summary>
internal sealed class PrimaryReader
{
    /// <summary>
    /// The shape shared by every conversion method: planes per component, first input row, output
    /// rows, first output row and number of rows to convert.
    /// </summary>
    private delegate void RenderDelegate(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount);

    private RenderDelegate converter;

    private DeviceContext context;

    /// <summary>
    /// Render sets this before each call. Entry k is added to the row index when component k is
    /// read.
    /// </summary>
    private int[] componentOffsets;

    /// <summary>
    /// These tables are indexed by a chroma byte 0 to 255. crToR and cbToB hold rounded results
    /// already shifted down, while crToG and cbToG stay scaled by 65536 so their sum can be rounded
    /// once.
    /// </summary>
    private int[] crToR;

    private int[] cbToB;

    private int[] crToG;

    private int[] cbToG;

    /// <summary>
    /// Holds 768 entries: 0 to 255 for red, 256 to 511 for green, 512 to 767 for blue, each scaled
    /// by 65536.
    /// </summary>
    private int[] rgbToY;

    public PrimaryReader(DeviceContext source)
    {
        context = source;
        // Checks the component count bpn against the input kind: one for grayscale, three for the
        // three-channel kinds, four for Cmyk and Ycck, and at least one otherwise.
        switch (source.bpo)
        {
            case ImageKind.Grayscale:
                if (source.bpn != 1)
                {
                    source.Send(ErrorCode.BadColorSpace);
                }
                break;
            case ImageKind.Rgb:
            case ImageKind.YCbCr:
            case ImageKind.BgRgb:
            case ImageKind.BgYcc:
                if (source.bpn != 3)
                {
                    source.Send(ErrorCode.BadColorSpace);
                }
                break;
            case ImageKind.Cmyk:
            case ImageKind.Ycck:
                if (source.bpn != 4)
                {
                    source.Send(ErrorCode.BadColorSpace);
                }
                break;
            case ImageKind.Custom:
                if (source.bpn < 1)
                {
                    source.Send(ErrorCode.BadColorSpace);
                }
                break;
            default:
                if (source.bpn < 1)
                {
                    source.Send(ErrorCode.BadColorSpace);
                }
                break;
        }
        // A uA mode other than None is accepted only with Rgb or BgRgb input.
        if (source.uA != ColorMode2.None && source.bpo != ImageKind.Rgb && source.bpo != ImageKind.BgRgb)
        {
            source.Send(ErrorCode.ConversionNotImplemented);
        }
        // The converter is chosen by output kind first and input kind second, and c is set to the
        // number of output components.
        switch (source.bpp)
        {
            case ImageKind.Grayscale:
                {
                    source.c = 1;
                    ImageKind inputKind = source.bpo;
                    switch (inputKind)
                    {
                        case ImageKind.Grayscale:
                        case ImageKind.YCbCr:
                        case ImageKind.BgYcc:
                            // Grayscale output from Grayscale, YCbCr or BgYcc input copies only
                            // component 0, and the O flag is cleared on every component after the
                            // first.
                            converter = GrayscaleCopy;
                            for (int component = 1; component < source.bpn; component++)
                            {
                                source.jhv()[component].O = false;
                            }
                            break;
                        case ImageKind.Rgb:
                            switch (source.uA)
                            {
                                case ColorMode2.None:
                                    converter = RgbToGray;
                                    break;
                                case ColorMode2.SubtractGreen:
                                    // SubtractGreen input has its own method, which adds green
                                    // minus 128 to red and blue before the weighted sum.
                                    converter = Rgb1ToGray;
                                    break;
                                default:
                                    source.Send(ErrorCode.ConversionNotImplemented);
                                    break;
                            }
                            // Built on both Rgb paths, because both gray methods read rgbToY.
                            BuildRgbToYTable();
                            break;
                        default:
                            source.Send(ErrorCode.ConversionNotImplemented);
                            break;
                    }
                    break;
                }
            case ImageKind.Rgb:
                {
                    source.c = 3;
                    ImageKind inputKind = source.bpo;
                    switch (inputKind)
                    {
                        case ImageKind.Grayscale:
                            converter = GrayToRgb;
                            break;
                        case ImageKind.YCbCr:
                            converter = YccToRgb;
                            BuildYccTables();
                            break;
                        case ImageKind.BgYcc:
                            converter = YccToRgb;
                            // Uses the same YccToRgb method, but with tables built from doubled
                            // factors.
                            BuildBgYccTables();
                            break;
                        case ImageKind.Rgb:
                            switch (source.uA)
                            {
                                case ColorMode2.None:
                                    converter = RgbToRgb;
                                    break;
                                case ColorMode2.SubtractGreen:
                                    converter = Rgb1ToRgb;
                                    break;
                                default:
                                    source.Send(ErrorCode.ConversionNotImplemented);
                                    break;
                            }
                            break;
                        case ImageKind.Cmyk:
                            converter = CmykToRgb;
                            break;
                        case ImageKind.Ycck:
                            converter = YcckToRgb;
                            BuildYccTables();
                            break;
                        default:
                            source.Send(ErrorCode.ConversionNotImplemented);
                            break;
                    }
                    break;
                }
            case ImageKind.BgRgb:
                {
                    // BgRgb output accepts only BgRgb input, with the same two methods as Rgb.
                    source.c = 3;
                    if (source.bpo == ImageKind.BgRgb)
                    {
                        switch (source.uA)
                        {
                            case ColorMode2.None:
                                converter = RgbToRgb;
                                break;
                            case ColorMode2.SubtractGreen:
                                converter = Rgb1ToRgb;
                                break;
                            default:
                                source.Send(ErrorCode.ConversionNotImplemented);
                                break;
                        }
                    }
                    else
                    {
                        source.Send(ErrorCode.ConversionNotImplemented);
                    }
                    break;
                }
            case ImageKind.Cmyk:
                {
                    source.c = 4;
                    ImageKind inputKind = source.bpo;
                    switch (inputKind)
                    {
                        case ImageKind.Cmyk:
                            // Input and output kinds are the same, so components are only
                            // interleaved.
                            converter = NullConvert;
                            break;
                        case ImageKind.Ycck:
                            converter = YcckToCmyk;
                            BuildYccTables();
                            break;
                        default:
                            source.Send(ErrorCode.ConversionNotImplemented);
                            break;
                    }
                    break;
                }
            case ImageKind.Custom:
                if (source.bpo == ImageKind.Custom)
                {
                    source.c = source.bpn;
                    converter = NullConvert;
                }
                else
                {
                    source.Send(ErrorCode.ConversionNotImplemented);
                }
                break;
            default:
                // Any other kind passes through only when input and output kinds are equal, with c
                // taken from bpn.
                if (source.bpp == source.bpo)
                {
                    source.c = source.bpn;
                    converter = NullConvert;
                }
                else
                {
                    source.Send(ErrorCode.ConversionNotImplemented);
                }
                break;
        }
        // With bpx set, A is 1. Otherwise A equals the output component count c.
        if (source.bpx)
        {
            source.A = 1;
        }
        else
        {
            source.A = source.c;
        }
    }

    public void Render(RowBuffer[] input, int[] offsets, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        // Every method reads the offsets from this field, so it has to be assigned before the
        // converter runs.
        componentOffsets = offsets;
        converter(input, inputRow, output, outputRow, rowCount);
    }

    private void BuildYccTables()
    {
        crToR = new int[256];
        cbToB = new int[256];
        crToG = new int[256];
        cbToG = new int[256];
        int index = 0;
        int value = -128;
        while (index <= 255)
        {
            // index runs 0 to 255 while value runs -128 to 127, so the byte is treated as centered
            // on 128. For cr = 255, value is 127: Fix(1.402) = 91881, 91881 × 127 + 32768 =
            // 11701655, and shifting right by 16 gives 178.
            crToR[index] = Fix(1.402) * value + 32768 >> 16;
            cbToB[index] = Fix(1.772) * value + 32768 >> 16;
            // The green terms keep full scale. The rounding half goes into cbToG only, so the sum
            // formed in the converters is rounded once.
            crToG[index] = -Fix(0.714136286) * value;
            cbToG[index] = -Fix(0.344136286) * value + 32768;
            index++;
            value++;
        }
    }

    private void BuildBgYccTables()
    {
        crToR = new int[256];
        cbToB = new int[256];
        crToG = new int[256];
        cbToG = new int[256];
        int index = 0;
        int value = -128;
        while (index <= 255)
        {
            // Every factor is twice its counterpart in BuildYccTables, and the layout and rounding
            // are the same.
            crToR[index] = Fix(2.804) * value + 32768 >> 16;
            cbToB[index] = Fix(3.544) * value + 32768 >> 16;
            crToG[index] = -Fix(1.428272572) * value;
            cbToG[index] = -Fix(0.688272572) * value + 32768;
            index++;
            value++;
        }
    }

    private void YccToRgb(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        int offsetY = componentOffsets[0];
        int offsetCb = componentOffsets[1];
        int offsetCr = componentOffsets[2];
        // Output bytes are read from the context's eA table at luma plus mA plus a chroma offset,
        // so that table has to cover the whole range of those sums.
        byte[] rangeLimit = context.eA;
        int rangeBase = context.mA;
        RowBuffer planeY = input[0];
        RowBuffer planeCb = input[1];
        RowBuffer planeCr = input[2];
        for (int i = 0; i < rowCount; i++)
        {
            int position = 0;
            int row = inputRow + i;
            byte[] rowY = planeY[offsetY + row];
            byte[] rowCb = planeCb[offsetCb + row];
            byte[] rowCr = planeCr[offsetCr + row];
            byte[] target = output[outputRow + i];
            // Writes three bytes per sample, red, green and blue in that order, so each output row
            // needs 3 × H bytes.
            for (int j = 0; j < context.H; j++)
            {
                int luma = rowY[j] + rangeBase;
                int cb = rowCb[j];
                int cr = rowCr[j];
                target[position++] = rangeLimit[luma + crToR[cr]];
                // For cb = cr = 128, every table entry is zero except cbToG's 32768, which shifts
                // down to 0. All three channels then read the same table entry.
                target[position++] = rangeLimit[luma + (cbToG[cb] + crToG[cr] >> 16)];
                target[position++] = rangeLimit[luma + cbToB[cb]];
            }
        }
    }

    private void BuildRgbToYTable()
    {
        rgbToY = new int[768];
        for (int i = 0; i <= 255; i++)
        {
            // The three rounded factors 19595, 38470 and 7471 sum to exactly 65536. Equal inputs v
            // therefore give 65536 × v + 32768, which shifts back to v; white stays 255.
            rgbToY[i] = Fix(0.299) * i;
            rgbToY[i + 256] = Fix(0.587) * i;
            rgbToY[i + 512] = Fix(0.114) * i + 32768;
        }
    }

    private void RgbToGray(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        int offsetRed = componentOffsets[0];
        int offsetGreen = componentOffsets[1];
        int offsetBlue = componentOffsets[2];
        int width = context.H;
        for (int i = 0; i < rowCount; i++)
        {
            int position = 0;
            int row = inputRow + i;
            byte[] rowRed = input[0][offsetRed + row];
            byte[] rowGreen = input[1][offsetGreen + row];
            byte[] rowBlue = input[2][offsetBlue + row];
            byte[] target = output[outputRow + i];
            for (int j = 0; j < width; j++)
            {
                int red = rowRed[j];
                int green = rowGreen[j];
                int blue = rowBlue[j];
                // The shift comes after the three-way sum. Only the blue entry carries the
                // rounding term.
                target[position++] = (byte)(rgbToY[red] + rgbToY[green + 256] + rgbToY[blue + 512] >> 16);
            }
        }
    }

    private void Rgb1ToRgb(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        int offsetRed = componentOffsets[0];
        int offsetGreen = componentOffsets[1];
        int offsetBlue = componentOffsets[2];
        int width = context.H;
        for (int i = 0; i < rowCount; i++)
        {
            int position = 0;
            int row = inputRow + i;
            byte[] rowRed = input[0][offsetRed + row];
            byte[] rowGreen = input[1][offsetGreen + row];
            byte[] rowBlue = input[2][offsetBlue + row];
            byte[] target = output[outputRow + i];
            for (int j = 0; j < width; j++)
            {
                int red = rowRed[j];
                int green = rowGreen[j];
                int blue = rowBlue[j];
                // The code adds green minus 128 to red and to blue and lets the byte cast wrap, so
                // red 200 with green 200 gives 272, stored as 16.
                target[position] = (byte)(red + green - 128);
                target[position + 1] = (byte)green;
                target[position + 2] = (byte)(blue + green - 128);
                position += 3;
            }
        }
    }

    private void Rgb1ToGray(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        int offsetRed = componentOffsets[0];
        int offsetGreen = componentOffsets[1];
        int offsetBlue = componentOffsets[2];
        int width = context.H;
        for (int i = 0; i < rowCount; i++)
        {
            int position = 0;
            int row = inputRow + i;
            byte[] rowRed = input[0][offsetRed + row];
            byte[] rowGreen = input[1][offsetGreen + row];
            byte[] rowBlue = input[2][offsetBlue + row];
            byte[] target = output[outputRow + i];
            for (int j = 0; j < width; j++)
            {
                int red = rowRed[j];
                int green = rowGreen[j];
                int blue = rowBlue[j];
                // The mask keeps the value in 0 to 255 before it indexes rgbToY. Without it, a sum
                // such as 382 would read into the green section, and -128 would be a negative
                // index.
                red = (red + green - 128 & 255);
                blue = (blue + green - 128 & 255);
                target[position++] = (byte)(rgbToY[red] + rgbToY[green + 256] + rgbToY[blue + 512] >> 16);
            }
        }
    }

    private void RgbToRgb(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        int offsetRed = componentOffsets[0];
        int offsetGreen = componentOffsets[1];
        int offsetBlue = componentOffsets[2];
        int width = context.H;
        for (int i = 0; i < rowCount; i++)
        {
            int position = 0;
            int row = inputRow + i;
            byte[] rowRed = input[0][offsetRed + row];
            byte[] rowGreen = input[1][offsetGreen + row];
            byte[] rowBlue = input[2][offsetBlue + row];
            byte[] target = output[outputRow + i];
            for (int j = 0; j < width; j++)
            {
                int red = rowRed[j];
                int green = rowGreen[j];
                int blue = rowBlue[j];
                // A plain reinterleave: three planes become red, green, blue triples per sample.
                target[position] = (byte)red;
                target[position + 1] = (byte)green;
                target[position + 2] = (byte)blue;
                position += 3;
            }
        }
    }

    private void YcckToCmyk(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        int offsetY = componentOffsets[0];
        int offsetCb = componentOffsets[1];
        int offsetCr = componentOffsets[2];
        int offsetK = componentOffsets[3];
        byte[] rangeLimit = context.eA;
        int rangeBase = context.mA;
        int width = context.H;
        RowBuffer planeY = input[0];
        RowBuffer planeCb = input[1];
        RowBuffer planeCr = input[2];
        RowBuffer planeK = input[3];
        for (int i = 0; i < rowCount; i++)
        {
            int position = 0;
            int row = inputRow + i;
            byte[] rowY = planeY[offsetY + row];
            byte[] rowCb = planeCb[offsetCb + row];
            byte[] rowCr = planeCr[offsetCr + row];
            byte[] rowK = planeK[offsetK + row];
            byte[] target = output[outputRow + i];
            for (int j = 0; j < width; j++)
            {
                // Each of the first three bytes indexes the table at mA plus 255 minus the sum
                // YccToRgb would use, and K is copied through as the fourth byte.
                int luma = rangeBase + 255 - rowY[j];
                int cb = rowCb[j];
                int cr = rowCr[j];
                target[position++] = rangeLimit[luma - crToR[cr]];
                target[position++] = rangeLimit[luma - (cbToG[cb] + crToG[cr] >> 16)];
                target[position++] = rangeLimit[luma - cbToB[cb]];
                target[position++] = rowK[j];
            }
        }
    }

    private void GrayToRgb(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        int offsetFirst = componentOffsets[0];
        int offsetSecond = componentOffsets[1];
        int offsetThird = componentOffsets[2];
        int width = context.H;
        for (int i = 0; i < rowCount; i++)
        {
            int position = 0;
            int row = inputRow + i;
            byte[] rowFirst = input[0][offsetFirst + row];
            byte[] rowSecond = input[0][offsetSecond + row];
            byte[] rowThird = input[0][offsetThird + row];
            byte[] target = output[outputRow + i];
            // Writes three bytes per sample, all taken from rows of plane 0.
            for (int j = 0; j < width; j++)
            {
                target[position] = rowFirst[j];
                target[position + 1] = rowSecond[j];
                target[position + 2] = rowThird[j];
                position += 3;
            }
        }
    }

    private void GrayscaleCopy(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        // The whole block goes to BitmapOps.Z with plane 0, its offset folded into the start row,
        // and H.
        BitmapOps.Z(input[0], inputRow + componentOffsets[0], output, outputRow, rowCount, context.H);
    }

    private void CmykToRgb(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        int offsetCyan = componentOffsets[0];
        int offsetMagenta = componentOffsets[1];
        int offsetYellow = componentOffsets[2];
        int offsetBlack = componentOffsets[3];
        for (int i = 0; i < rowCount; i++)
        {
            int position = 0;
            int row = inputRow + i;
            byte[] rowCyan = input[0][offsetCyan + row];
            byte[] rowMagenta = input[1][offsetMagenta + row];
            byte[] rowYellow = input[2][offsetYellow + row];
            byte[] rowBlack = input[3][offsetBlack + row];
            byte[] target = output[outputRow + i];
            for (int j = 0; j < context.H; j++)
            {
                int cyan = rowCyan[j];
                int magenta = rowMagenta[j];
                int yellow = rowYellow[j];
                int black = rowBlack[j];
                // Each channel is scaled by black / 255 with integer division. Cyan 255 with black
                // 128 gives 128, and black 0 gives 0 for every channel.
                target[position] = (byte)(cyan * black / 255);
                target[position + 1] = (byte)(magenta * black / 255);
                target[position + 2] = (byte)(yellow * black / 255);
                position += 3;
            }
        }
    }

    private void YcckToRgb(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        int offsetY = componentOffsets[0];
        int offsetCb = componentOffsets[1];
        int offsetCr = componentOffsets[2];
        int offsetK = componentOffsets[3];
        byte[] rangeLimit = context.eA;
        int rangeBase = context.mA;
        int width = context.H;
        for (int i = 0; i < rowCount; i++)
        {
            int position = 0;
            int row = inputRow + i;
            byte[] rowY = input[0][offsetY + row];
            byte[] rowCb = input[1][offsetCb + row];
            byte[] rowCr = input[2][offsetCr + row];
            byte[] rowK = input[3][offsetK + row];
            byte[] target = output[outputRow + i];
            for (int j = 0; j < width; j++)
            {
                int luma = rowY[j];
                int cb = rowCb[j];
                int cr = rowCr[j];
                // First forms the inverted result as YcckToCmyk does, then scales each channel by
                // K / 255 as CmykToRgb does.
                int red = rangeLimit[rangeBase + 255 - (luma + crToR[cr])];
                int green = rangeLimit[rangeBase + 255 - (luma + (cbToG[cb] + crToG[cr] >> 16))];
                int blue = rangeLimit[rangeBase + 255 - (luma + cbToB[cb])];
                int black = rowK[j];
                target[position] = (byte)(red * black / 255);
                target[position + 1] = (byte)(green * black / 255);
                target[position + 2] = (byte)(blue * black / 255);
                position += 3;
            }
        }
    }

    /// <summary>
    /// Chosen whenever input and output kinds agree, so only the component layout changes.
    /// </summary>
    private void NullConvert(RowBuffer[] input, int inputRow, byte[][] output, int outputRow, int rowCount)
    {
        for (int i = 0; i < rowCount; i++)
        {
            // Component j goes to bytes j, j + bpn, j + 2 × bpn and so on. With bpn = 4, component
            // 2 fills positions 2, 6 and 10.
            for (int j = 0; j < context.bpn; j++)
            {
                int sourceIndex = 0;
                int targetIndex = 0;
                int offset = componentOffsets[j];
                byte[] sourceRow = input[j][inputRow + offset];
                byte[] target = output[outputRow + i];
                for (int k = 0; k < context.H; k++)
                {
                    target[j + targetIndex] = sourceRow[sourceIndex];
                    targetIndex += context.bpn;
                    sourceIndex++;
                }
            }
            // The source row advances through inputRow itself, while output rows are picked
            // through i.
            inputRow++;
        }
    }

    private static int Fix(double value)
    {
        // Rounds a factor to 16.16 fixed point, so 1.402 becomes 91881.
        return (int)(value * 65536.0 + 0.5);
    }
}
