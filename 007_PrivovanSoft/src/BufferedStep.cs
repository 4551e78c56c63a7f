/*
 * Reduces 3-component pixel rows to palette indices in two passes. A prescan pass counts pixels in
 * a 32×64×32 histogram built from the top 5, 6 and 5 bits of each component. Reset then splits
 * that space into boxes, averages each box into a colormap entry and marks the counts for
 * clearing. On the output pass the same histogram becomes a cache from cell to colormap index plus
 * one, filled 128 cells at a time on first use. Pixels are then mapped either directly or with
 * Floyd–Steinberg error diffusion along rows that alternate direction. SetEnabled must be called
 * before each pass, and Copy is fed rows of H pixels.
 */
using System;

internal sealed partial class BufferedStep : StepBase
{
    // Fields
    private aec mode;
    /// <summary>
    /// Set only by a prescan SetEnabled call, so Reset builds the colormap after a prescan pass and
    /// does nothing after an output pass.
    /// </summary>
    private bool finishPass;
    private DeviceContext context;
    /// <summary>
    /// Colormap storage that FinishPass installs as context.G before filling it; it is allocated
    /// only when context.bqd was set in the constructor.
    /// </summary>
    private byte[][] savedColormap;
    /// <summary>
    /// Number of boxes MedianCut tries to produce, taken from context.bqa and checked against the
    /// range 8 to 256.
    /// </summary>
    private int desiredColors;
    /// <summary>
    /// Indexed as [red &gt;&gt; 3][(green &gt;&gt; 2) * 32 + (blue &gt;&gt; 3)], where 2048 is 64
    /// green cells times 32 blue cells. During prescan it holds saturating pixel counts. After it
    /// is cleared, during output, it holds colormap index plus one, and 0 means the cell is not
    /// filled yet.
    /// </summary>
    private ushort[][] histogram;
    /// <summary>
    /// Tells the next SetEnabled to clear the histogram; it is set after a finished prescan so old
    /// counts are not mistaken for cached indices.
    /// </summary>
    private bool needsZeroed;
    /// <summary>
    /// Error carried into the next row, three shorts per pixel, with an extra pixel slot at each
    /// end, so pixel x of a left-to-right row reads slot x+1.
    /// </summary>
    private short[] errors;
    /// <summary>
    /// Flips on every dithered row so the scan alternates direction; it is reset to false at each
    /// output pass so the first row runs left to right.
    /// </summary>
    private bool oddRow;
    /// <summary>
    /// Clamping table for diffused error, indexed at 255 plus an error in -255..255.
    /// </summary>
    private int[] errorLimit;

    // Methods
    public BufferedStep(DeviceContext context)
    {
        this.context = context;
        // Only 3-component input is handled; any other component count is reported as not
        // implemented.
        if (context.c != 3)
        {
            ((ProcessorBase2)context).Send(ErrorCode.NotImplemented);
        }
        histogram = new ushort[32][];
        for (int i = 0; i < 32; i++)
        {
            histogram[i] = new ushort[2048];
        }
        needsZeroed = true;
        // Colors are chosen only when context.bqd is set. The requested count must lie in 8..256
        // so every box index fits a byte.
        if (context.bqd)
        {
            int colors = context.bqa;
            if (colors < 8)
            {
                context.Send(ErrorCode.TooFewColors, new object[] { 8 });
            }
            if (colors > 256)
            {
                context.Send(ErrorCode.TooManyColors, new object[] { 256 });
            }
            savedColormap = ProcessorBase2.AllocateByteBlocks(colors, 3);
            desiredColors = colors;
        }
        // Any dithering mode other than None is treated as FloydSteinberg.
        if (context.bpy != ColorMode.None)
        {
            context.bpy = ColorMode.FloydSteinberg;
        }
        if (context.bpy == ColorMode.FloydSteinberg)
        {
            // Width plus two guard pixels, three components each: for H = 100 that is 306 shorts.
            errors = new short[(context.H + 2) * 3];
            InitErrorLimit();
        }
    }

    public void SetEnabled(bool isPrescan)
    {
        if (context.bpy != ColorMode.None)
        {
            context.bpy = ColorMode.FloydSteinberg;
        }
        if (isPrescan)
        {
            // Prescan counts into a histogram that the clear step below zeroes, because
            // needsZeroed is set here.
            mode = aec.Prescan;
            finishPass = true;
            needsZeroed = true;
        }
        else
        {
            // Output pass: dithered or direct mapping, depending on the mode forced above.
            if (context.bpy == ColorMode.FloydSteinberg)
            {
                mode = aec.Dither;
            }
            else
            {
                mode = aec.Map;
            }
            finishPass = false;
            // context.P is the number of colormap entries to map onto; it must be 1..256 so every
            // index fits the byte output.
            int colors = context.P;
            if (colors < 1)
            {
                context.Send(ErrorCode.TooFewColors, new object[] { 1 });
            }
            if (colors > 256)
            {
                context.Send(ErrorCode.TooManyColors, new object[] { 256 });
            }
            if (context.bpy == ColorMode.FloydSteinberg)
            {
                if (errors == null)
                {
                    int size = (context.H + 2) * 3;
                    errors = new short[size];
                }
                else
                {
                    // Cleared so error left over from an earlier image does not bleed into the
                    // first row.
                    System.Array.Clear(errors, 0, errors.Length);
                }
                if (errorLimit == null)
                {
                    InitErrorLimit();
                }
                oddRow = false;
            }
        }
        // Runs after the mode switch, so both a new prescan and the first output pass after
        // FinishPass start from an all-zero histogram.
        if (needsZeroed)
        {
            for (int i = 0; i < 32; i++)
            {
                System.Array.Clear(histogram[i], 0, histogram[i].Length);
            }
            needsZeroed = false;
        }
    }

    public void Copy(byte[][] input, int inputRow, byte[][] output, int outputRow, int rows)
    {
        // Dispatch follows the mode set by the last SetEnabled call.
        switch (mode)
        {
            case aec.Prescan:
            {
                Prescan(input, inputRow, rows);
                return;
            }
            case aec.Dither:
            {
                QuantizeDithered(input, inputRow, output, outputRow, rows);
                return;
            }
            case aec.Map:
            {
                QuantizeDirect(input, inputRow, output, outputRow, rows);
                return;
            }
            default:
            {
                ((ProcessorBase2)this.context).Send(ErrorCode.NotImplemented);
                return;
            }
        }
    }

    public void Reset()
    {
        // After a prescan pass this turns the counts into a colormap; after an output pass it does
        // nothing.
        if (finishPass)
        {
            FinishPass();
        }
    }

    public void Flush()
    {
        // Forces the histogram to be cleared at the next SetEnabled, discarding counts or cached
        // mappings.
        needsZeroed = true;
    }

    private void Prescan(byte[][] input, int inputRow, int rows)
    {
        for (int row = 0; row < rows; row++)
        {
            int position = 0;
            for (int col = context.H; col > 0; col--)
            {
                // Cell coordinates keep the top 5 bits of red and blue and the top 6 bits of
                // green. Pixel (200, 100, 50) lands in histogram[25][25 * 32 + 6], which is
                // histogram[25][806].
                int red = input[inputRow + row][position] >> 3;
                int greenBlue = (input[inputRow + row][position + 1] >> 2) * 32 + (input[inputRow + row][position + 2] >> 3);
                histogram[red][greenBlue]++;
                // A ushort count that wraps from 65535 to 0 is stepped back to 65535, so busy
                // cells saturate instead of reading as empty.
                if (histogram[red][greenBlue] <= 0)
                {
                    histogram[red][greenBlue]--;
                }
                position += 3;
            }
        }
    }

    private void QuantizeDithered(byte[][] input, int inputRow, byte[][] output, int outputRow, int rows)
    {
        byte[] rangeLimit = context.eA;
        int rangeOffset = context.mA;
        for (int row = 0; row < rows; row++)
        {
            int inputPos = 0;
            int outputPos = 0;
            int direction;
            int step;
            int errorPos;
            // Odd rows run right to left from the last pixel, starting at error slot H+1 so that
            // the guard slot lies ahead of the scan.
            if (oddRow)
            {
                inputPos += (context.H - 1) * 3;
                outputPos += context.H - 1;
                direction = -1;
                step = -3;
                errorPos = (context.H + 1) * 3;
                oddRow = false;
            }
            else
            {
                direction = 1;
                step = 3;
                errorPos = 0;
                oddRow = true;
            }
            int red = 0;
            int green = 0;
            int blue = 0;
            int belowPrevRed = 0;
            int belowPrevGreen = 0;
            int belowPrevBlue = 0;
            int belowRed = 0;
            int belowGreen = 0;
            int belowBlue = 0;
            for (int col = context.H; col > 0; col--)
            {
                // Adds the 7/16 share carried from the previous pixel to the error stored for this
                // pixel by the row above. It then divides by 16 with rounding, by adding 8 and
                // shifting right 4.
                red = (red + errors[errorPos + step] + 8) >> 4;
                green = (green + errors[errorPos + step + 1] + 8) >> 4;
                blue = (blue + errors[errorPos + step + 2] + 8) >> 4;
                // The limit table caps the error before it is added to the pixel value: for
                // example, 20 becomes 18 and 100 becomes 32.
                red = errorLimit[255 + red];
                green = errorLimit[255 + green];
                blue = errorLimit[255 + blue];
                red += input[inputRow + row][inputPos];
                green += input[inputRow + row][inputPos + 1];
                blue += input[inputRow + row][inputPos + 2];
                // The range table at rangeOffset brings the sum, which may fall below 0 or above
                // 255, back to a byte value.
                red = rangeLimit[rangeOffset + red];
                green = rangeLimit[rangeOffset + green];
                blue = rangeLimit[rangeOffset + blue];
                int cellRed = red >> 3;
                int cellGreenBlue = (green >> 2) * 32 + (blue >> 3);
                // Zero means no index is cached for this cell yet, so its 4×8×4 block is filled
                // first.
                if (histogram[cellRed][cellGreenBlue] == 0)
                {
                    FillInverseColormap(red >> 3, green >> 2, blue >> 3);
                }
                int pixel = histogram[cellRed][cellGreenBlue] - 1;
                output[outputRow + row][outputPos] = (byte)pixel;
                // The remaining error is the wanted value minus the chosen colormap entry, per
                // component.
                red -= context.G[0][pixel];
                green -= context.G[1][pixel];
                blue -= context.G[2][pixel];

                // Error e is spread in sixteenths: 3e goes to the pixel below and behind, and 5e
                // plus the previous pixel's e goes to the pixel below. One e is kept for
                // below-ahead, and 7e is carried to the next pixel. With e = 16 the shares are 48,
                // 80, 16 and 112.
                int nextRed = red;
                int delta = red * 2;
                red += delta;
                // Writing slot errorPos is safe because the read above used errorPos + step, one
                // slot ahead, and any read of this slot happened one pixel earlier.
                errors[errorPos] = (short)(belowRed + red);
                red += delta;
                belowRed = belowPrevRed + red;
                belowPrevRed = nextRed;
                red += delta;

                int nextGreen = green;
                delta = green * 2;
                green += delta;
                errors[errorPos + 1] = (short)(belowGreen + green);
                green += delta;
                belowGreen = belowPrevGreen + green;
                belowPrevGreen = nextGreen;
                green += delta;

                int nextBlue = blue;
                delta = blue * 2;
                blue += delta;
                errors[errorPos + 2] = (short)(belowBlue + blue);
                blue += delta;
                belowBlue = belowPrevBlue + blue;
                belowPrevBlue = nextBlue;
                blue += delta;

                inputPos += step;
                outputPos += direction;
                errorPos += step;
            }
            // After the loop, errorPos points at the slot under the last pixel, which takes its
            // pending below share. The below-ahead share past the edge is dropped.
            errors[errorPos] = (short)belowRed;
            errors[errorPos + 1] = (short)belowGreen;
            errors[errorPos + 2] = (short)belowBlue;
        }
    }

    private void QuantizeDirect(byte[][] input, int inputRow, byte[][] output, int outputRow, int rows)
    {
        for (int row = 0; row < rows; row++)
        {
            int sourceRow = row + inputRow;
            int inputPos = 0;
            int outputPos = 0;
            int targetRow = outputRow + row;
            for (int col = context.H; col > 0; col--)
            {
                // Uses the same cell coordinates as Prescan, looked up without error diffusion.
                int red = input[sourceRow][inputPos] >> 3;
                inputPos++;
                int green = input[sourceRow][inputPos] >> 2;
                inputPos++;
                int blue = input[sourceRow][inputPos] >> 3;
                inputPos++;
                int cellRed = red;
                int cellGreenBlue = green * 32 + blue;
                if (histogram[cellRed][cellGreenBlue] == 0)
                {
                    FillInverseColormap(red, green, blue);
                }
                // Cached entries store index plus one, so subtracting one gives the colormap
                // index.
                output[targetRow][outputPos] = (byte)(histogram[cellRed][cellGreenBlue] - 1);
                outputPos++;
            }
        }
    }

    private void FinishPass()
    {
        // Installs the saved colormap storage, fills it by median cut and marks the counts for
        // clearing, since the output pass reuses the histogram as its cache.
        context.G = savedColormap;
        SelectColors(desiredColors);
        needsZeroed = true;
    }

    private void ComputeColor(ColorBox[] boxes, int boxIndex, int colorIndex)
    {
        // Averages the box's occupied cells, weighted by pixel count, using each cell's center
        // value.
        long total = 0L;
        ColorBox box = boxes[boxIndex];
        long redTotal = 0L;
        long greenTotal = 0L;
        long blueTotal = 0L;
        for (int red = box.Rmin; red <= box.Rmax; red++)
        {
            for (int green = box.Gmin; green <= box.Gmax; green++)
            {
                int position = green * 32 + box.Bmin;
                for (int blue = box.Bmin; blue <= box.Bmax; blue++)
                {
                    long count = histogram[red][position];
                    position++;
                    if (count != 0L)
                    {
                        total += count;
                        // Cell centers: red cell r covers values 8r..8r+7, so its center is 8r+4;
                        // green cells span 4 values, so their center is 4g+2.
                        redTotal += ((red << 3) + 4) * count;
                        greenTotal += ((green << 2) + 2) * count;
                        blueTotal += ((blue << 3) + 4) * count;
                    }
                }
            }
        }
        // Adding half the total rounds the mean: a sum of 25 over a total of 10 gives (25 + 5) /
        // 10 = 3.
        context.G[0][colorIndex] = (byte)((redTotal + (total >> 1)) / total);
        context.G[1][colorIndex] = (byte)((greenTotal + (total >> 1)) / total);
        context.G[2][colorIndex] = (byte)((blueTotal + (total >> 1)) / total);
    }

    private void SelectColors(int desired)
    {
        // The box array is sized to the requested count; the number actually produced may be
        // smaller and is stored in context.P.
        ColorBox[] boxes = new ColorBox[desired];
        int boxCount = 1;
        boxes[0].Rmin = 0;
        boxes[0].Rmax = 31;
        boxes[0].Gmin = 0;
        boxes[0].Gmax = 63;
        boxes[0].Bmin = 0;
        boxes[0].Bmax = 31;
        // The first box spans the whole histogram and is shrunk to the occupied cells before
        // splitting.
        UpdateBox(boxes, 0);
        boxCount = MedianCut(boxes, boxCount, desired);
        for (int i = 0; i < boxCount; i++)
        {
            ComputeColor(boxes, i, i);
        }
        context.P = boxCount;
        context.SendTo(1, ErrorCode.ColorsSelected, new object[] { boxCount });
    }

    private int MedianCut(ColorBox[] boxes, int boxCount, int desired)
    {
        for (; boxCount < desired; boxCount++)
        {
            int target;
            // While at most half the boxes exist, the box with the most occupied cells is split;
            // after that, the box with the largest weighted volume is split.
            if (boxCount * 2 <= desired)
            {
                target = FindBiggestColorPopulation(boxes, boxCount);
            }
            else
            {
                target = FindBiggestVolume(boxes, boxCount);
            }
            // -1 means no box has more than one cell left to split, so fewer colors than desired
            // are produced.
            if (target == -1)
            {
                break;
            }
            // The new box starts as a copy of the target; the split below trims one side of each.
            boxes[boxCount].Rmax = boxes[target].Rmax;
            boxes[boxCount].Gmax = boxes[target].Gmax;
            boxes[boxCount].Bmax = boxes[target].Bmax;
            boxes[boxCount].Rmin = boxes[target].Rmin;
            boxes[boxCount].Gmin = boxes[target].Gmin;
            boxes[boxCount].Bmin = boxes[target].Bmin;
            int median;
            // Spans are in value units, weighted 2 for red, 3 for green and 1 for blue, the same
            // weights used in FindNearbyColors.
            int redSpan = ((boxes[target].Rmax - boxes[target].Rmin) << 3) * 2;
            int greenSpan = ((boxes[target].Gmax - boxes[target].Gmin) << 2) * 3;
            int blueSpan = (boxes[target].Bmax - boxes[target].Bmin) << 3;
            int largest = greenSpan;
            int axis = 1;
            // Green wins ties because it starts as the largest and only a strictly larger span
            // replaces it.
            if (redSpan > largest)
            {
                largest = redSpan;
                axis = 0;
            }
            if (blueSpan > largest)
            {
                axis = 2;
            }
            switch (axis)
            {
                case 0:
                {
                    // Splits at the midpoint of the cell range, not at a pixel median: a red range
                    // 0..31 becomes 0..15 and 16..31.
                    median = (boxes[target].Rmax + boxes[target].Rmin) / 2;
                    boxes[target].Rmax = median;
                    boxes[boxCount].Rmin = median + 1;
                    break;
                }
                case 1:
                {
                    median = (boxes[target].Gmax + boxes[target].Gmin) / 2;
                    boxes[target].Gmax = median;
                    boxes[boxCount].Gmin = median + 1;
                    break;
                }
                case 2:
                {
                    median = (boxes[target].Bmax + boxes[target].Bmin) / 2;
                    boxes[target].Bmax = median;
                    boxes[boxCount].Bmin = median + 1;
                    break;
                }
            }
            // Both halves are shrunk to their occupied cells and get a new volume and count.
            UpdateBox(boxes, target);
            UpdateBox(boxes, boxCount);
        }
        return boxCount;
    }

    private static int FindBiggestColorPopulation(ColorBox[] boxes, int boxCount)
    {
        long maxCount = 0L;
        int found = -1;
        for (int i = 0; i < boxCount; i++)
        {
            // Count is the number of occupied cells, not pixels. Boxes with zero volume are
            // skipped because they cannot be split, and ties keep the earlier box.
            if (boxes[i].Count > maxCount && boxes[i].Volume > 0)
            {
                found = i;
                maxCount = boxes[i].Count;
            }
        }
        return found;
    }

    private static int FindBiggestVolume(ColorBox[] boxes, int boxCount)
    {
        int maxVolume = 0;
        int found = -1;
        for (int i = 0; i < boxCount; i++)
        {
            // Volume 0 means a single cell, so such boxes are never chosen.
            if (boxes[i].Volume > maxVolume)
            {
                found = i;
                maxVolume = boxes[i].Volume;
            }
        }
        return found;
    }

    private void UpdateBox(ColorBox[] boxes, int index)
    {
        // ColorBox is a struct, so changes go to this copy and take effect only through the
        // write-back at the end.
        ColorBox box = boxes[index];
        bool found = false;
        // Each of the six bounds is moved inward to the first plane that holds a nonzero cell. An
        // axis is scanned only while it spans more than one cell, and later scans use bounds
        // already tightened.
        if (box.Rmax > box.Rmin)
        {
            for (int red = box.Rmin; red <= box.Rmax; red++)
            {
                for (int green = box.Gmin; green <= box.Gmax; green++)
                {
                    int position = green * 32 + box.Bmin;
                    for (int blue = box.Bmin; blue <= box.Bmax; blue++)
                    {
                        if (histogram[red][position++] != 0)
                        {
                            box.Rmin = red;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
        found = false;
        if (box.Rmax > box.Rmin)
        {
            for (int red = box.Rmax; red >= box.Rmin; red--)
            {
                for (int green = box.Gmin; green <= box.Gmax; green++)
                {
                    int position = green * 32 + box.Bmin;
                    for (int blue = box.Bmin; blue <= box.Bmax; blue++)
                    {
                        if (histogram[red][position++] != 0)
                        {
                            box.Rmax = red;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
        found = false;
        if (box.Gmax > box.Gmin)
        {
            for (int green = box.Gmin; green <= box.Gmax; green++)
            {
                for (int red = box.Rmin; red <= box.Rmax; red++)
                {
                    int position = green * 32 + box.Bmin;
                    for (int blue = box.Bmin; blue <= box.Bmax; blue++)
                    {
                        if (histogram[red][position++] != 0)
                        {
                            box.Gmin = green;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
        found = false;
        if (box.Gmax > box.Gmin)
        {
            for (int green = box.Gmax; green >= box.Gmin; green--)
            {
                for (int red = box.Rmin; red <= box.Rmax; red++)
                {
                    int position = green * 32 + box.Bmin;
                    for (int blue = box.Bmin; blue <= box.Bmax; blue++)
                    {
                        if (histogram[red][position++] != 0)
                        {
                            box.Gmax = green;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
        found = false;
        if (box.Bmax > box.Bmin)
        {
            for (int blue = box.Bmin; blue <= box.Bmax; blue++)
            {
                for (int red = box.Rmin; red <= box.Rmax; red++)
                {
                    int position = box.Gmin * 32 + blue;
                    int green = box.Gmin;
                    while (green <= box.Gmax)
                    {
                        if (histogram[red][position] != 0)
                        {
                            box.Bmin = blue;
                            found = true;
                            break;
                        }
                        green++;
                        position += 32;
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
        found = false;
        if (box.Bmax > box.Bmin)
        {
            for (int blue = box.Bmax; blue >= box.Bmin; blue--)
            {
                for (int red = box.Rmin; red <= box.Rmax; red++)
                {
                    int position = box.Gmin * 32 + blue;
                    int green = box.Gmin;
                    while (green <= box.Gmax)
                    {
                        if (histogram[red][position] != 0)
                        {
                            box.Bmax = blue;
                            found = true;
                            break;
                        }
                        green++;
                        position += 32;
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
        // Volume is the squared weighted diagonal; an untouched full box gives 496² + 756² + 248²
        // = 879056.
        int redDistance = ((box.Rmax - box.Rmin) << 3) * 2;
        int greenDistance = ((box.Gmax - box.Gmin) << 2) * 3;
        int blueDistance = (box.Bmax - box.Bmin) << 3;
        box.Volume = redDistance * redDistance + greenDistance * greenDistance + blueDistance * blueDistance;
        long colorCount = 0L;
        // Counts occupied cells, which FindBiggestColorPopulation compares.
        for (int red = box.Rmin; red <= box.Rmax; red++)
        {
            for (int green = box.Gmin; green <= box.Gmax; green++)
            {
                int position = green * 32 + box.Bmin;
                int blue = box.Bmin;
                while (blue <= box.Bmax)
                {
                    if (histogram[red][position] != 0)
                    {
                        colorCount += 1L;
                    }
                    blue++;
                    position++;
                }
            }
        }
        box.Count = colorCount;
        boxes[index] = box;
    }

    private void InitErrorLimit()
    {
        // Maps error e in -255..255, stored at index 255 + e, to a limited value. Values below 16
        // are unchanged, 16 to 47 follow half slope, and 48 and above are fixed at 32. Negatives
        // mirror positives.
        errorLimit = new int[511];
        int center = 255;
        int output = 0;
        int input = 0;
        while (input < 16)
        {
            errorLimit[center + input] = output;
            errorLimit[center - input] = -output;
            input++;
            output++;
        }
        for (; input < 48; input++)
        {
            errorLimit[center + input] = output;
            errorLimit[center - input] = -output;
            // Output grows only after odd inputs, so inputs come in pairs: 16 and 17 map to 16,
            // and 18 and 19 map to 17.
            output += ((input & 1) != 0) ? 1 : 0;
        }
        for (; input <= 255; input++)
        {
            errorLimit[center + input] = output;
            errorLimit[center - input] = -output;
        }
    }

    private int FindNearbyColors(int minRed, int minGreen, int minBlue, byte[] colorList)
    {
        // The bounds are the centers of the first and last cells of a block. A block has four red
        // cells of 8 values (minRed to minRed + 24), eight green cells of 4 values and four blue
        // cells of 8 values.
        int maxRed = minRed + 24;
        int centerRed = (minRed + maxRed) >> 1;
        int maxGreen = minGreen + 28;
        int centerGreen = (minGreen + maxGreen) >> 1;
        int maxBlue = minBlue + 24;
        int centerBlue = (minBlue + maxBlue) >> 1;
        // For each colormap entry, the loop computes the smallest and largest weighted squared
        // distance to any point of the block, with weights 2, 3 and 1 applied before squaring.
        int minMaxDistance = int.MaxValue;
        int[] minDistances = new int[256];
        for (int i = 0; i < context.P; i++)
        {
            int minDistance;
            int maxDistance;
            int delta;
            int component = context.G[0][i];
            if (component < minRed)
            {
                delta = (component - minRed) * 2;
                minDistance = delta * delta;
                delta = (component - maxRed) * 2;
                maxDistance = delta * delta;
            }
            else if (component > maxRed)
            {
                delta = (component - maxRed) * 2;
                minDistance = delta * delta;
                delta = (component - minRed) * 2;
                maxDistance = delta * delta;
            }
            else
            {
                // Inside the range, the minimum is 0 and the maximum is measured to the farther
                // end, chosen by comparing with the center. Red 10 against 4..28 gives (10 − 28)·2
                // = −36, so 1296.
                minDistance = 0;
                if (component <= centerRed)
                {
                    delta = (component - maxRed) * 2;
                    maxDistance = delta * delta;
                }
                else
                {
                    delta = (component - minRed) * 2;
                    maxDistance = delta * delta;
                }
            }
            component = context.G[1][i];
            if (component < minGreen)
            {
                delta = (component - minGreen) * 3;
                minDistance += delta * delta;
                delta = (component - maxGreen) * 3;
                maxDistance += delta * delta;
            }
            else if (component > maxGreen)
            {
                delta = (component - maxGreen) * 3;
                minDistance += delta * delta;
                delta = (component - minGreen) * 3;
                maxDistance += delta * delta;
            }
            else if (component <= centerGreen)
            {
                delta = (component - maxGreen) * 3;
                maxDistance += delta * delta;
            }
            else
            {
                delta = (component - minGreen) * 3;
                maxDistance += delta * delta;
            }
            component = context.G[2][i];
            if (component < minBlue)
            {
                delta = component - minBlue;
                minDistance += delta * delta;
                delta = component - maxBlue;
                maxDistance += delta * delta;
            }
            else if (component > maxBlue)
            {
                delta = component - maxBlue;
                minDistance += delta * delta;
                delta = component - minBlue;
                maxDistance += delta * delta;
            }
            else if (component <= centerBlue)
            {
                delta = component - maxBlue;
                maxDistance += delta * delta;
            }
            else
            {
                delta = component - minBlue;
                maxDistance += delta * delta;
            }
            minDistances[i] = minDistance;
            if (maxDistance < minMaxDistance)
            {
                minMaxDistance = maxDistance;
            }
        }
        int colorCount = 0;
        for (int i = 0; i < context.P; i++)
        {
            // An entry whose nearest possible distance exceeds the smallest worst case can never
            // be closest for any cell, since the entry that set that worst case always does at
            // least as well. Only the remaining entries are kept.
            if (minDistances[i] <= minMaxDistance)
            {
                colorList[colorCount++] = (byte)i;
            }
        }
        return colorCount;
    }

    private void FindBestColors(int minRed, int minGreen, int minBlue, int colorCount, byte[] colorList, byte[] bestColors)
    {
        // One slot per cell of the 4×8×4 block, indexed red * 32 + green * 4 + blue.
        int[] bestDistances = new int[128];
        int distanceIndex = 0;
        for (int i = 127; i >= 0; i--)
        {
            bestDistances[distanceIndex] = int.MaxValue;
            distanceIndex++;
        }
        for (int i = 0; i < colorCount; i++)
        {
            int color = colorList[i];
            // This is the distance at the first cell center. Later cells add first differences,
            // which themselves grow by constant second differences, so no multiplication is needed
            // per cell.
            int redIncrement = (minRed - context.G[0][color]) * 2;
            int distance0 = redIncrement * redIncrement;
            int greenIncrement = (minGreen - context.G[1][color]) * 3;
            distance0 += greenIncrement * greenIncrement;
            int blueIncrement = minBlue - context.G[2][color];
            distance0 += blueIncrement * blueIncrement;
            // For weight 2 and a red step of 8 values: 4(d+8)² − 4d² = 64d + 256, which equals
            // redIncrement * 32 + 256 with redIncrement = 2d. Each further step adds 512. Green
            // uses weight 9 and step 4 (144 and 288), and blue uses weight 1 and step 8 (64 and
            // 128).
            int redStep = redIncrement * 32 + 256;
            greenIncrement = greenIncrement * 24 + 144;
            blueIncrement = blueIncrement * 16 + 64;
            distanceIndex = 0;
            int colorIndex = 0;
            for (int redCell = 3; redCell >= 0; redCell--)
            {
                int distance1 = distance0;
                int greenStep = greenIncrement;
                for (int greenCell = 7; greenCell >= 0; greenCell--)
                {
                    int distance2 = distance1;
                    int blueStep = blueIncrement;
                    for (int blueCell = 3; blueCell >= 0; blueCell--)
                    {
                        // The strict comparison keeps the earlier candidate on ties.
                        if (distance2 < bestDistances[distanceIndex])
                        {
                            bestDistances[distanceIndex] = distance2;
                            bestColors[colorIndex] = (byte)color;
                        }
                        distance2 += blueStep;
                        blueStep += 128;
                        distanceIndex++;
                        colorIndex++;
                    }
                    distance1 += greenStep;
                    greenStep += 288;
                }
                distance0 += redStep;
                redStep += 512;
            }
        }
    }

    private void FillInverseColormap(int red, int green, int blue)
    {
        // Reduces cell coordinates to block coordinates, with 4 red, 8 green and 4 blue cells per
        // block.
        red >>= 2;
        green >>= 3;
        blue >>= 2;
        // Center of the block's first cell. Cell (25, 25, 6) gives block (6, 3, 1), centers 196,
        // 98 and 36, and cells 24..27, 24..31 and 4..7.
        int minRed = (red << 5) + 4;
        int minGreen = (green << 5) + 2;
        int minBlue = (blue << 5) + 4;
        // Room for all 256 possible entries, matching the P limit checked in SetEnabled.
        byte[] colorList = new byte[256];
        byte[] bestColors;
        int colorCount = FindNearbyColors(minRed, minGreen, minBlue, colorList);
        bestColors = new byte[128];
        FindBestColors(minRed, minGreen, minBlue, colorCount, colorList, bestColors);
        red <<= 2;
        green <<= 3;
        blue <<= 2;
        int index = 0;
        for (int redCell = 0; redCell < 4; redCell++)
        {
            for (int greenCell = 0; greenCell < 8; greenCell++)
            {
                int position = (green + greenCell) * 32 + blue;
                for (int blueCell = 0; blueCell < 4; blueCell++)
                {
                    // Adding one keeps 0 free to mean an unfilled cell.
                    histogram[red + redCell][position] = (ushort)(bestColors[index] + 1);
                    position++;
                    index++;
                }
            }
        }
    }

    // Nested Types
    private struct ColorBox
    {
        // Fields
        public int Rmin;
        /// <summary>
        /// Inclusive cell bounds: red and blue in 0..31, green in 0..63.
        /// </summary>
        public int Rmax;
        public int Gmin;
        public int Gmax;
        public int Bmin;
        public int Bmax;
        /// <summary>
        /// Squared weighted diagonal from UpdateBox; 0 means a single cell.
        /// </summary>
        public int Volume;
        /// <summary>
        /// Number of occupied cells inside the bounds.
        /// </summary>
        public long Count;
    }
}
