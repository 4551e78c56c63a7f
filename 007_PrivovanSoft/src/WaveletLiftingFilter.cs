/// <summary>
/// Integer two-pass lifting filter with two-tap low- and high-pass settings, marked reversible.
/// ForwardLift writes even positions from the first sequence minus a rounded quarter of
/// neighbouring second samples, then odd positions from the second sequence plus the halved sum of
/// the even outputs on either side. InverseLift computes odd positions first and then even ones
/// from the second sequence plus neighbouring odd outputs. Both walk each array by its own offset
/// and stride, write outputs two strides apart, and special-case a single sample and each boundary.
/// IsValidSize requires width 2, and height 1 or 2 depending on the component's parity.
/// </summary>
internal sealed class WaveletLiftingFilter : T6
{
    public override int LowPassLength => 2;

    public override int HighPassLength => 2;

    public override int LowPassStep => 1;

    public override int HighPassStep => 1;

    public override int LowPassOffset => 1;

    public override int HighPassOffset => 1;

    public override int LowPassTaps => 2;

    public override int HighPassTaps => 2;

    public override int Layout => TaskState.Pending;

    public override bool IsReversible => true;

    /// <summary>
    /// Reversible lifting step that combines two sample sequences into interleaved output samples.
    /// </summary>
    public override void ForwardLift(int[] pFirst, int pFirstOffset, int pFirstCount, int pFirstStride, int[] pSecond, int pSecondOffset,
        int pSecondCount, int pSecondStride, int[] pOut, int pOutOffset, int pOutStride)
    {
        int clIn, clSecond, clOut;
        // Total number of samples produced, interleaved into pOut at pOutStride steps.
        int clLimit = pFirstCount + pSecondCount;

        int clStep = 2 * pOutStride;

        // Even output samples first, the first one with a boundary rounding offset
        clIn = pFirstOffset;
        clSecond = pSecondOffset;
        clOut = pOutOffset;

        if (clLimit > 1)
        {
            // A shift binds more loosely than an addition, so (second + 1) >> 1 is subtracted; a
            // second sample of 5 subtracts 3. A lone sample is copied unchanged.
            pOut[clOut] = pFirst[clIn] - (pSecond[clSecond] + 1 >> 1);
        }
        else
        {
            pOut[clOut] = pFirst[clIn];
        }
        clIn += pFirstStride;
        clSecond += pSecondStride;
        clOut += clStep;

        // Values in the middle with an equal rounding offset
        int clI;

        // Each inner even output subtracts the rounded quarter of the two surrounding second
        // samples: first 10 with neighbours 3 and 5 gives 10 - ((3+5+2)>>2) = 8.
        for (clI = 2; clI < clLimit - 1; clI += 2)
        {
            pOut[clOut] = pFirst[clIn] - (pSecond[clSecond - pSecondStride] + pSecond[clSecond] + 2 >> 2);
            clIn += pFirstStride;
            clSecond += pSecondStride;
            clOut += clStep;
        }

        // Last value at the boundary
        if ((clLimit % 2 == 1) && (clLimit > 2))
        {
            // With an odd total above 2, the last even output has only a left neighbour, which is
            // counted twice.
            pOut[clOut] = pFirst[clIn] - (2 * pSecond[clSecond - pSecondStride] + 2 >> 2);
        }

        // Odd output samples next
        clSecond = pSecondOffset;
        clOut = pOutOffset + pOutStride;

        // This pass reads the even outputs written above on both sides, so the even pass must run
        // first: second 4 between evens 8 and 6 gives 4 + 7 = 11.
        for (clI = 1; clI < clLimit - 1; clI += 2)
        {
            pOut[clOut] = pSecond[clSecond] + (pOut[clOut - pOutStride] + pOut[clOut + pOutStride] >> 1);
            clSecond += pSecondStride;
            clOut += clStep;
        }

        if ((clLimit % 2 == 0) && (clLimit > 1))
        {
            // With an even total, the last odd output has only its left even neighbour, which is
            // added without halving.
            pOut[clOut] = pSecond[clSecond] + pOut[clOut - pOutStride];
        }
    }

    /// <summary>
    /// Reversible lifting step that computes odd output samples first and then the even ones.
    /// </summary>
    public override void InverseLift(int[] pFirst, int pFirstOffset, int pFirstCount, int pFirstStride, int[] pSecond, int pSecondOffset,
        int pSecondCount, int pSecondStride, int[] pOut, int pOutOffset, int pOutStride)
    {
        int clIn, clSecond, clOut;
        int clI;
        int clLimit = pFirstCount + pSecondCount;

        int clStep = 2 * pOutStride;

        // Odd output samples first with a rounding offset
        clIn = pFirstOffset;
        clSecond = pSecondOffset;
        clOut = pOutOffset + pOutStride;

        // Odd outputs come from the first sequence minus the rounded quarter of the second samples
        // at the same and the next position.
        for (clI = 1; clI < clLimit - 1; clI += 2)
        {
            pOut[clOut] = pFirst[clIn] - (pSecond[clSecond] + pSecond[clSecond + pSecondStride] + 2 >> 2);
            clIn += pFirstStride;
            clSecond += pSecondStride;
            clOut += clStep;
        }

        if (clLimit > 1 && clLimit % 2 == 0)
        {
            // An even total ends with an odd output whose single second neighbour is doubled.
            pOut[clOut] = pFirst[clIn] - (2 * pSecond[clSecond] + 2 >> 2);
        }

        // Even output samples
        clSecond = pSecondOffset;
        clOut = pOutOffset;

        if (clLimit > 1)
        {
            // The first even output adds the odd output right after it; a lone sample is halved
            // instead.
            pOut[clOut] = pSecond[clSecond] + pOut[clOut + pOutStride];
        }
        else
        {
            pOut[clOut] = pSecond[clSecond] >> 1;
        }
        clSecond += pSecondStride;
        clOut += clStep;

        for (clI = 2; clI < clLimit - 1; clI += 2)
        {
            // Each even output needs both odd neighbours from the first pass, so that pass must
            // finish first.
            pOut[clOut] = pSecond[clSecond] + (pOut[clOut - pOutStride] + pOut[clOut + pOutStride] >> 1);
            clSecond += pSecondStride;
            clOut += clStep;
        }

        if (clLimit % 2 == 1 && clLimit > 1)
        {
            // An odd total ends with an even output that adds only its left odd neighbour.
            pOut[clOut] = pSecond[clSecond] + pOut[clOut - pOutStride];
        }
    }

    public override bool IsValidSize(int pWidth, int pHeight, int pComponent)
    {
        // Even-numbered components need width 2 and height 1; odd-numbered ones need at least 2 in
        // both.
        if (pComponent % 2 == 0)
        {
            if (pWidth >= 2 && pHeight >= 1)
                return true;
            return false;
        }
        else
        {
            if (pWidth >= 2 && pHeight >= 2)
                return true;
            return false;
        }
    }

    public override string ToString() => EmbeddedStrings.GetString(-1351904756);
}
