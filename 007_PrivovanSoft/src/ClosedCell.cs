/// <summary>
/// Splits a strided float signal into low and high bands with a lifting scheme. Four passes
/// alternately update one band from its neighbours in the other band, and a final pass scales both
/// bands. TransformFloats takes low values from even positions and high values from odd ones.
/// InverseTransformFloats uses the same constants with those roles swapped. At the borders, the
/// single available neighbour's weight is doubled. Filter lengths and band offsets are fixed
/// constants, and the transform reports itself as not reversible.
/// </summary>
internal sealed class ClosedCell : FloatTransform
{
    public ClosedCell()
    {
    }

    /// <summary>
    /// These are the seven-tap and nine-tap tables returned by ShortFilter and LongFilter. The
    /// static arrays themselves are returned, so every caller shares them.
    /// </summary>
    private static readonly float[] shortTaps = new float[7] { -0.091272f, -0.057544f, 0.591272f, 1.115087f, 0.591272f, -0.057544f, -0.091272f };

    private static readonly float[] longTaps = new float[9]
    {
        0.026749f, 0.016864f, -0.078223f, -0.266864f, 0.602949f, -0.266864f, -0.078223f, 0.016864f, 0.026749f
    };

    public override int AnalysisLowLength()
    {
        return 4;
    }

    public override int AnalysisHighLength()
    {
        return 4;
    }

    public override int SynthesisLowLength()
    {
        return 3;
    }

    public override int SynthesisHighLength()
    {
        return 3;
    }

    public override int LowBandOffset()
    {
        return 3;
    }

    public override int HighBandOffset()
    {
        return 3;
    }

    public override int LowBandLength()
    {
        return 4;
    }

    public override int HighBandLength()
    {
        return 4;
    }

    public override int Family()
    {
        return TaskState.Active;
    }

    public override bool IsReversible()
    {
        return false;
    }

    public override int ImplementationType()
    {
        return 0;
    }

    /// <summary>
    /// Writes ceil(length/2) low values and floor(length/2) high values, reading source at
    /// sourceOffset + k*sourceStep. Each pass reads what the previous pass wrote, so the four
    /// lifting passes and the scaling cannot be reordered. Example with length 5: high comes from
    /// positions 1 and 3, and low from positions 0, 2 and 4.
    /// </summary>
    public override void TransformFloats(float[] source, int sourceOffset, int length, int sourceStep, float[] low, int lowOffset, int lowStep, float[] high, int highOffset, int highStep)
    {
        int highIndex, lowIndex, i, sourceIndex, end;
        // Samples of the same parity lie two steps apart in source, so each pass advances
        // sourceIndex by doubleStep.
        int doubleStep = 2 * sourceStep;
        sourceIndex = sourceOffset + sourceStep;
        lowIndex = lowOffset;
        highIndex = highOffset;
        i = 1;
        end = length - 1;
        for (; i < end; i += 2)
        {
            // Each inner odd sample gets the weighted sum of its two even neighbours added. For
            // length 5 this runs at i = 1 and 3.
            high[highIndex] = source[sourceIndex] + -1.5861343f * (source[sourceIndex - sourceStep] + source[sourceIndex + sourceStep]);
            sourceIndex += doubleStep;
            highIndex += highStep;
        }
        // With even length, the last odd sample has no right neighbour, so its left neighbour
        // counts twice: -3.1722686 is exactly twice -1.5861343.
        if (length % 2 == 0)
        {
            high[highIndex] = source[sourceIndex] + -3.1722686f * source[sourceIndex - sourceStep];
        }
        sourceIndex = sourceOffset;
        lowIndex = lowOffset;
        highIndex = highOffset;
        // A single sample has no high band, so it is copied to low unchanged. Otherwise low[0]
        // sees high[0] on both sides, hence about twice the inner weight of -0.052980117.
        if (length > 1)
        {
            low[lowIndex] = source[sourceIndex] + -0.105960235f * high[highIndex];
        }
        else
        {
            low[lowIndex] = source[sourceIndex];
        }
        sourceIndex += doubleStep;
        lowIndex += lowStep;
        highIndex += highStep;
        i = 2;
        end = length - 1;
        for (; i < end; i += 2)
        {
            // Each inner even sample is updated from the high values on either side of it. For
            // length 5 this runs once, at i = 2.
            low[lowIndex] = source[sourceIndex] + -0.052980117f * (high[highIndex - highStep] + high[highIndex]);
            sourceIndex += doubleStep;
            lowIndex += lowStep;
            highIndex += highStep;
        }
        // With odd length above 2, the last even sample has only a left high neighbour, which
        // again counts twice.
        if (length % 2 == 1 && length > 2)
        {
            low[lowIndex] = source[sourceIndex] + -0.105960235f * high[highIndex - highStep];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        i = 1;
        end = length - 1;
        for (; i < end; i += 2)
        {
            // The second pair of passes repeats the same pattern on the values just written, with
            // new weights. High is updated from its low neighbours, then low from its high
            // neighbours, using the same doubled border weights.
            high[highIndex] += 0.8829111f * (low[lowIndex] + low[lowIndex + lowStep]);
            lowIndex += lowStep;
            highIndex += highStep;
        }
        if (length % 2 == 0)
        {
            high[highIndex] += 1.7658222f * low[lowIndex];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        if (length > 1)
        {
            low[lowIndex] += 0.88701373f * high[highIndex];
        }
        lowIndex += lowStep;
        highIndex += highStep;
        i = 2;
        end = length - 1;
        for (; i < end; i += 2)
        {
            low[lowIndex] += 0.44350687f * (high[highIndex - highStep] + high[highIndex]);
            lowIndex += lowStep;
            highIndex += highStep;
        }
        if (length % 2 == 1 && length > 2)
        {
            low[lowIndex] += 0.88701373f * high[highIndex - highStep];
        }
        // The loop scales floor(length/2) low/high pairs by 0.8128931 and 1.2301741. For odd
        // length, the extra last low value is scaled on its own. For length 1 neither step runs,
        // so the copied sample stays unscaled.
        lowIndex = lowOffset;
        highIndex = highOffset;
        i = 0;
        for (; i < length >> 1; i++)
        {
            low[lowIndex] *= 0.8128931f;
            high[highIndex] *= 1.2301741f;
            lowIndex += lowStep;
            highIndex += highStep;
        }
        if (length % 2 == 1 && length != 1)
        {
            low[lowIndex] *= 0.8128931f;
        }
    }

    /// <summary>
    /// Uses the same constants with the roles swapped: high comes from even positions and low from
    /// odd ones. High therefore receives ceil(length/2) values and low receives floor(length/2).
    /// For length 5, high comes from positions 0, 2 and 4, and low from positions 1 and 3.
    /// </summary>
    public override void InverseTransformFloats(float[] source, int sourceOffset, int length, int sourceStep, float[] low, int lowOffset, int lowStep, float[] high, int highOffset, int highStep)
    {
        int highIndex, lowIndex, i, sourceIndex;
        int doubleStep = 2 * sourceStep;
        sourceIndex = sourceOffset;
        lowIndex = lowOffset;
        highIndex = highOffset;
        if (length > 1)
        {
            // The first even sample has only a right odd neighbour, which is counted twice. For
            // length 1 the lone sample is simply doubled.
            high[highIndex] = source[sourceIndex] + -3.1722686f * source[sourceIndex + sourceStep];
        }
        else
        {
            high[highIndex] = source[sourceIndex] * 2f;
        }
        sourceIndex += doubleStep;
        highIndex += highStep;
        i = 2;
        while (i < length - 1)
        {
            high[highIndex] = source[sourceIndex] + -1.5861343f * (source[sourceIndex - sourceStep] + source[sourceIndex + sourceStep]);
            sourceIndex += doubleStep;
            highIndex += highStep;
            i += 2;
        }
        if (length % 2 == 1 && length > 1)
        {
            high[highIndex] = source[sourceIndex] + -3.1722686f * source[sourceIndex - sourceStep];
        }
        // Low values start one step into source. For even length, the last odd sample lacks a
        // right high neighbour and so uses the doubled weight.
        sourceIndex = sourceOffset + sourceStep;
        lowIndex = lowOffset;
        highIndex = highOffset;
        i = 1;
        while (i < length - 1)
        {
            low[lowIndex] = source[sourceIndex] + -0.052980117f * (high[highIndex] + high[highIndex + highStep]);
            sourceIndex += doubleStep;
            lowIndex += lowStep;
            highIndex += highStep;
            i += 2;
        }
        if (length > 1 && length % 2 == 0)
        {
            low[lowIndex] = source[sourceIndex] + -0.105960235f * high[highIndex];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        // First, high[0] is updated from low[0] alone with a doubled weight. Then each later high
        // value is updated from the low values on either side of it.
        if (length > 1)
        {
            high[highIndex] += 1.7658222f * low[lowIndex];
        }
        highIndex += highStep;
        i = 2;
        while (i < length - 1)
        {
            high[highIndex] += 0.8829111f * (low[lowIndex] + low[lowIndex + lowStep]);
            lowIndex += lowStep;
            highIndex += highStep;
            i += 2;
        }
        if (length > 1 && length % 2 == 1)
        {
            high[highIndex] += 1.7658222f * low[lowIndex];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        i = 1;
        while (i < length - 1)
        {
            low[lowIndex] += 0.44350687f * (high[highIndex] + high[highIndex + highStep]);
            lowIndex += lowStep;
            highIndex += highStep;
            i += 2;
        }
        if (length > 1 && length % 2 == 0)
        {
            low[lowIndex] += 0.88701373f * high[highIndex];
        }
        lowIndex = lowOffset;
        highIndex = highOffset;
        i = 0;
        while (i < length >> 1)
        {
            low[lowIndex] *= 0.8128931f;
            high[highIndex] *= 1.2301741f;
            lowIndex += lowStep;
            highIndex += highStep;
            i++;
        }
        // For odd length, the extra last high value receives the high scale. For length 1 the
        // doubled sample is left unscaled.
        if (length % 2 == 1 && length != 1)
        {
            high[highIndex] *= 1.2301741f;
        }
    }

    public override float[] ShortFilter()
    {
        return shortTaps;
    }

    public override float[] LongFilter()
    {
        return longTaps;
    }

    /// <summary>
    /// Even parity needs at least 4 low and 3 high values, while odd parity needs at least 4 of
    /// each. For example, lengths (4, 3) pass with parity 0 but fail with parity 1.
    /// </summary>
    public override bool IsValidSize(int lowLength, int highLength, int parity)
    {
        if (parity % 2 == 0)
        {
            if (lowLength >= 4 && highLength >= 3)
            {
                return true;
            }
            return false;
        }
        if (lowLength >= 4 && highLength >= 4)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The class has no instance fields, so any two ClosedCell instances compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj == this || obj is ClosedCell;
    }

    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1351898482);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
