/// <summary>
/// Runs a lifting-style filter over strided float arrays. ProcessForward merges a low band and a
/// high band into one interleaved output. ProcessInverse first rescales both bands in place, then
/// merges them with even and odd output positions swapped. Every pass rewrites alternate output
/// samples from their two neighbours; at an end, where only one neighbour exists, the coefficient
/// is doubled (0.88701373 = 2 × 0.44350687, 1.7658222 = 2 × 0.8829111), which mirrors the missing
/// neighbour. The tap counts, IsValidLayout and IsReversible only report fixed values.
/// </summary>
internal sealed class DctKernel : FloatFilterBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public override int LeadTapCount()
    {
        return 4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int TailTapCount()
    {
        return 4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int MidTapCount()
    {
        return 3;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int SideTapCount()
    {
        return 3;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int CoreTapCount()
    {
        return 3;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int EdgeTapCount()
    {
        return 3;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int OuterTapCount()
    {
        return 4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int InnerTapCount()
    {
        return 4;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int MaxBlockCount()
    {
        return TaskState.Active;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsReversible()
    {
        return false;
    }

    /// <summary>
    /// Pass 1 writes even positions from scaled low samples minus the two surrounding high samples.
    /// Pass 2 writes odd positions from scaled high samples minus the even outputs just written on
    /// both sides. Passes 3 and 4 then adjust even and odd positions again from their neighbours.
    /// Only passes 1 and 2 read low or high; the last two read output alone, so each pass needs the
    /// previous one complete.
    /// </summary>
    public override void ProcessForward(float[] low, int lowOffset, int lowCount, int lowStride, float[] high, int highOffset, int highCount, int highStride, float[] output, int outputOffset, int outputStride)
    {
        // The output receives length values at outputOffset + k × outputStride, with even k and
        // odd k interleaved.
        int length = lowCount + highCount;
        // Loops advance two output positions at a time because each pass touches only one parity.
        int step = 2 * outputStride;
        int lowIndex = lowOffset;
        int highIndex = highOffset;
        int outIndex = outputOffset;
        // A single sample has no high neighbour, so it is copied through unscaled. Every later
        // step is skipped when length is 1.
        if (length > 1)
        {
            output[outIndex] = low[lowIndex] / 0.8128931f - 0.88701373f * high[highIndex] / 1.2301741f;
        }
        else
        {
            output[outIndex] = low[lowIndex];
        }
        lowIndex += lowStride;
        highIndex += highStride;
        outIndex += step;
        int sample = 2;
        while (sample < length - 1)
        {
            output[outIndex] = low[lowIndex] / 0.8128931f - 0.44350687f * (high[highIndex - highStride] + high[highIndex]) / 1.2301741f;
            sample = 2 + sample;
            outIndex += step;
            lowIndex += lowStride;
            highIndex += highStride;
        }
        // An odd length ends on an even position with only a left high neighbour. For length 5,
        // positions 0 and 2 were filled above, and position 4 is filled here from high[1] with the
        // doubled coefficient.
        if (length % 2 == 1 && length > 2)
        {
            output[outIndex] = low[lowIndex] / 0.8128931f - 0.88701373f * high[highIndex - highStride] / 1.2301741f;
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        outIndex = outputOffset + outputStride;
        sample = 1;
        while (sample < length - 1)
        {
            output[outIndex] = high[highIndex] / 1.2301741f - 0.8829111f * (output[outIndex - outputStride] + output[outIndex + outputStride]);
            sample = 2 + sample;
            outIndex += step;
            highIndex += highStride;
            lowIndex += lowStride;
        }
        // An even length ends on an odd position with no right neighbour. For length 4, position 3
        // uses output[2] alone, weighted by 1.7658222.
        if (length % 2 == 0)
        {
            output[outIndex] = high[highIndex] / 1.2301741f - 1.7658222f * output[outIndex - outputStride];
        }
        outIndex = outputOffset;
        if (length > 1)
        {
            // Subtracting a negative coefficient adds the scaled neighbour. Position 0 has only
            // its right neighbour, hence the doubled value.
            output[outIndex] -= -0.105960235f * output[outIndex + outputStride];
        }
        outIndex += step;
        sample = 2;
        while (sample < length - 1)
        {
            output[outIndex] -= -0.052980117f * (output[outIndex - outputStride] + output[outIndex + outputStride]);
            sample = 2 + sample;
            outIndex += step;
        }
        if (length % 2 == 1 && length > 2)
        {
            output[outIndex] -= -0.105960235f * output[outIndex - outputStride];
        }
        outIndex = outputOffset + outputStride;
        sample = 1;
        while (sample < length - 1)
        {
            // The final pass adjusts odd positions from the updated even ones. The last odd
            // position of an even length again counts its single left neighbour twice.
            output[outIndex] -= -1.5861343f * (output[outIndex - outputStride] + output[outIndex + outputStride]);
            sample = 2 + sample;
            outIndex += step;
        }
        if (length % 2 == 0)
        {
            output[outIndex] -= -3.1722686f * output[outIndex - outputStride];
        }
    }

    /// <summary>
    /// The caller's low and high arrays are changed by this call, because the division by the scale
    /// constants is done in place. Odd positions are built from low minus the two surrounding high
    /// values. Even positions are built from high minus their odd neighbours. The two update passes
    /// then run with the parities reversed relative to ProcessForward.
    /// </summary>
    public override void ProcessInverse(float[] low, int lowOffset, int lowCount, int lowStride, float[] high, int highOffset, int highCount, int highStride, float[] output, int outputOffset, int outputStride)
    {
        int length = lowCount + highCount;
        int step = 2 * outputStride;
        int lowIndex = lowOffset;
        int highIndex = highOffset;
        if (length != 1)
        {
            // half pairs are scaled, and for an odd length one extra high sample is scaled
            // afterwards. For length 5, half is 2, so low[0..1] and high[0..2] are divided.
            int half = length >> 1;
            for (int i = 0; i < half; i++)
            {
                low[lowIndex] /= 0.8128931f;
                high[highIndex] /= 1.2301741f;
                lowIndex += lowStride;
                highIndex += highStride;
            }
            if (length % 2 == 1)
            {
                high[highIndex] /= 1.2301741f;
            }
        }
        else
        {
            // With one sample, only high is halved, and it is copied to output[0] further down.
            high[highOffset] /= 2f;
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        // The odd position 2k+1 uses low[k] together with high[k] and high[k+1].
        int outIndex = outputOffset + outputStride;
        int sample = 1;
        while (sample < length - 1)
        {
            output[outIndex] = low[lowIndex] - 0.44350687f * (high[highIndex] + high[highIndex + highStride]);
            sample = 2 + sample;
            outIndex += step;
            lowIndex += lowStride;
            highIndex += highStride;
        }
        // For an even length, the last odd position has only high[k] beside it, so the coefficient
        // doubles.
        if (length % 2 == 0 && length > 1)
        {
            output[outIndex] = low[lowIndex] - 0.88701373f * high[highIndex];
        }
        highIndex = highOffset;
        outIndex = outputOffset;
        // Position 0 has only its right odd neighbour.
        if (length > 1)
        {
            output[outIndex] = high[highIndex] - 1.7658222f * output[outIndex + outputStride];
        }
        else
        {
            output[outIndex] = high[highIndex];
        }
        outIndex += step;
        highIndex += highStride;
        sample = 2;
        while (sample < length - 1)
        {
            output[outIndex] = high[highIndex] - 0.8829111f * (output[outIndex - outputStride] + output[outIndex + outputStride]);
            sample = 2 + sample;
            outIndex += step;
            highIndex += highStride;
        }
        // An odd length ends on an even position that has only a left neighbour.
        if (length % 2 == 1 && length > 1)
        {
            output[outIndex] = high[highIndex] - 1.7658222f * output[outIndex - outputStride];
        }
        // The update passes read and write output only, starting with odd positions this time.
        outIndex = outputOffset + outputStride;
        sample = 1;
        while (sample < length - 1)
        {
            output[outIndex] -= -0.052980117f * (output[outIndex - outputStride] + output[outIndex + outputStride]);
            sample = 2 + sample;
            outIndex += step;
        }
        if (length % 2 == 0 && length > 1)
        {
            output[outIndex] -= -0.105960235f * output[outIndex - outputStride];
        }
        outIndex = outputOffset;
        if (length > 1)
        {
            output[outIndex] -= -3.1722686f * output[outIndex + outputStride];
        }
        outIndex += step;
        sample = 2;
        while (sample < length - 1)
        {
            output[outIndex] -= -1.5861343f * (output[outIndex - outputStride] + output[outIndex + outputStride]);
            sample = 2 + sample;
            outIndex += step;
        }
        if (length % 2 == 1 && length > 1)
        {
            output[outIndex] -= -3.1722686f * output[outIndex - outputStride];
        }
    }

    /// <summary>
    /// An even phase needs length ≥ 4 and count ≥ 3. An odd phase needs length ≥ 4 and count ≥ 4.
    /// </summary>
    public override bool IsValidLayout(int length, int count, int phase)
    {
        if (phase % 2 == 0)
        {
            if (length >= 4 && count >= 3)
            {
                return true;
            }
            return false;
        }
        if (length >= 4 && count >= 4)
        {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1351904285);
    }
}
