/*
 * Decodes one progressive scan of 64-coefficient blocks. A scan carries either coefficient 0 or a
 * band of later coefficients, and is either a first pass or a one-bit refinement pass.
 * PrepareDecode must run at the start of each scan: it checks the scan's parameters against the
 * per-coefficient bit-position table set up by the constructor, picks one of four decode routines,
 * builds the needed codebooks and clears the saved state. Decode is then called once per MCU and
 * dispatches on that choice. The bit position is kept in locals and written back to savedBits only
 * after a whole MCU decodes, so a false return leaves the saved position at that MCU's start and
 * the MCU can be retried.
 */
using System;

namespace ProgressiveDecoding
{
    internal class Jpg2k_DecodeBitsReader : ResidueCoderBase
    {
        /// <summary>
        /// Set by PrepareDecode and read by Decode to choose the routine.
        /// </summary>
        private ResidueMode mode;
        /// <summary>
        /// Bit reader state carried between MCUs; cleared per scan and at each restart.
        /// </summary>
        private BitBuffer savedBits;
        /// <summary>
        /// MCUs left before the next restart marker is due; reloaded from RestartInterval.
        /// </summary>
        private int restartsToGo;
        /// <summary>
        /// AC codebook of the scan's component. Band scans are limited to a single component by
        /// PrepareDecode, so one table is enough.
        /// </summary>
        private Codebook acCodebook;
        /// <summary>
        /// Per-component running first-coefficient values, plus the count of blocks left in an
        /// end-of-band run.
        /// </summary>
        private ResidueState savedState = new ResidueState();
        /// <summary>
        /// Indexed by table number, so only table numbers 0 to 3 fit.
        /// </summary>
        private Codebook[] codebooks = new Codebook[4];
        public Jpg2k_DecodeBitsReader(DecoderContext cinfo)
        {
            Context = cinfo;
            for (int i = 0; i < 4; i++)
            {
                codebooks[i] = null;
            }
            // CoefficientBits[component][coefficient] holds the SuccessiveLow of the last scan
            // that covered that coefficient. -1 means no scan has covered it yet.
            cinfo.CoefficientBits = new int[cinfo.ComponentCount][];
            for (int i = 0; i < cinfo.ComponentCount; i++)
            {
                cinfo.CoefficientBits[i] = new int[64];
            }

            for (int i = 0; i < cinfo.ComponentCount; i++)
            {
                for (int j = 0; j < 64; j++)
                {
                    cinfo.CoefficientBits[i][j] = -1;
                }
            }
        }

        public override void PrepareDecode()
        {
            bool badScan = false;
            // A coefficient-0 scan must cover coefficient 0 alone, so SpectralEnd must also be 0.
            bool isDcSpectral = Context.SpectralStart == 0;
            if (isDcSpectral)
            {
                if (Context.SpectralEnd != 0)
                {
                    badScan = true;
                }
            }
            else
            {
                // A band scan needs start ≤ end ≤ 63 and exactly one component.
                if (Context.SpectralStart > Context.SpectralEnd
                    || Context.SpectralEnd >= 64
                    || Context.ComponentsInScan != 1)
                {
                    badScan = true;
                }
            }

            // A refinement scan must lower the bit position by exactly one; for example
            // SuccessiveHigh 3 requires SuccessiveLow 2.
            if (Context.SuccessiveHigh != 0
                && Context.SuccessiveLow != Context.SuccessiveHigh - 1)
            {
                badScan = true;
            }

            if (Context.SuccessiveLow > 13)
            {
                badScan = true;
            }

            if (badScan)
            {
                Context.ErrorExit(DecodeError.BadProgression, new object[]
                {
                    Context.SpectralStart, Context.SpectralEnd,
                    Context.SuccessiveHigh, Context.SuccessiveLow
                });
            }

            for (int ci = 0; ci < Context.ComponentsInScan; ci++)
            {
                int tbl = Context.GetComponents()[Context.ScanComponentIndices[ci]].GetComponentIndex();

                // A band sent for a component before any scan of its coefficient 0 only produces a
                // warning.
                if (!isDcSpectral && Context.CoefficientBits[tbl][0] < 0)
                {
                    Context.Warn(DecodeError.BogusProgression, new object[] { tbl, 0 });
                }

                for (int coefi = Context.SpectralStart;
                    coefi <= Context.SpectralEnd;
                    coefi++)
                {
                    // SuccessiveHigh must equal the previous scan's SuccessiveLow. An unseen
                    // coefficient (-1) counts as 0, so a first pass with High 0 matches. For
                    // example, after a scan with Low 2, the next scan must have High 2.
                    int expectedSah = Context.CoefficientBits[tbl][coefi];
                    if (expectedSah < 0)
                    {
                        expectedSah = 0;
                    }

                    if (Context.SuccessiveHigh != expectedSah)
                    {
                        Context.Warn(DecodeError.BogusProgression, new object[] { tbl, coefi });
                    }
                    // Records the new bit position, which the next scan of this coefficient is
                    // checked against.
                    Context.CoefficientBits[tbl][coefi] = Context.SuccessiveLow;
                }
            }

            // High 0 with start 0 gives Interleaved, with a band Sequential; High above 0 with
            // start 0 gives Channelwise, with a band Partitioned.
            if (Context.SuccessiveHigh == 0)
            {
                if (isDcSpectral)
                {
                    mode = ResidueMode.Interleaved;
                }
                else
                {
                    mode = ResidueMode.Sequential;
                }
            }
            else
            {
                if (isDcSpectral)
                {
                    mode = ResidueMode.Channelwise;
                }
                else
                {
                    mode = ResidueMode.Partitioned;
                }
            }

            for (int ci = 0; ci < Context.ComponentsInScan; ci++)
            {
                PartitionInfo compptr = Context.GetComponents()[Context.ScanComponentIndices[ci]];

                // Coefficient-0 refinement reads raw bits, so only a first pass needs a DC
                // codebook.
                if (isDcSpectral)
                {
                    if (Context.SuccessiveHigh == 0)
                    {
                        BuildCodebook(true, compptr.GetDcTableNumber(), ref codebooks[compptr.GetDcTableNumber()]);
                    }
                }
                else
                {
                    // The slot is passed by ref so the built table is stored in codebooks under
                    // its table number.
                    BuildCodebook(false, compptr.GetAcTableNumber(), ref codebooks[compptr.GetAcTableNumber()]);
                    acCodebook = codebooks[compptr.GetAcTableNumber()];
                }
                // Resets the running coefficient-0 value for this scan slot.
                savedState.ChannelAccumulators[ci] = 0;
            }
            // Drops any buffered bits so the scan starts reading afresh.
            savedBits.BitsLeft = 0;
            savedBits.Buffer = 0;
            InsufficientData = false;
            savedState.RunRemaining = 0;

            restartsToGo = Context.RestartInterval;
        }
        public override bool Decode(OutputBuffer[] MCUs)
        {
            switch (mode)
            {
                case ResidueMode.Interleaved:
                {
                    return DecodeDcFirst(MCUs);
                }
                case ResidueMode.Sequential:
                {
                    return DecodeAcFirst(MCUs);
                }
                case ResidueMode.Channelwise:
                {
                    return DecodeDcRefine(MCUs);
                }
                case ResidueMode.Partitioned:
                {
                    return DecodeAcRefine(MCUs);
                }
            }

            // Reached only if mode holds none of the four values.
            Context.ErrorExit(DecodeError.InvalidDecoderState);
            return false;
        }

        private bool DecodeDcFirst(OutputBuffer[] MCUs)
        {
            // A restart is due when intervals are enabled and the counter has reached zero.
            if (Context.RestartInterval != 0 && restartsToGo == 0)
            {
                if (!ProcessRestart())
                {
                    return false;
                }
            }

            // While InsufficientData is set, the MCU is skipped and left unchanged, but the
            // restart counter still counts it.
            if (!InsufficientData)
            {
                int bitRead, carryRead;
                BitCursor carry;
                carry = default(BitCursor);

                LoadBitState(savedBits, out bitRead, out carryRead, ref carry);

                // Predictors are updated on a copy, so a failure partway through leaves savedState
                // as it was.
                ResidueState tempState = new ResidueState();
                tempState.CopyFrom(savedState);

                for (int mcui = 0; mcui < Context.BlocksInMcu; mcui++)
                {
                    int csi = Context.McuMembership[mcui];
                    int ss;
                    if (!ResidueCoderBase.DecodeSymbol(out ss, ref carry, codebooks[Context.GetComponents()[Context.ScanComponentIndices[csi]].GetDcTableNumber()], ref bitRead, ref carryRead))
                    {
                        return false;
                    }

                    // ss is the bit length of the difference. Read that many bits and sign-extend
                    // them; length 0 means a difference of 0.
                    if (ss != 0)
                    {
                        if (!ResidueCoderBase.EnsureBits(ref carry, ss, ref bitRead, ref carryRead))
                        {
                            return false;
                        }

                        int tSsi = ResidueCoderBase.GetBits(ss, bitRead, ref carryRead);
                        ss = ResidueCoderBase.ExtendSign(tSsi, ss);
                    }

                    // Adds the component's previous value. For example, previous 10 and difference
                    // -3 give 7, which becomes the new previous value.
                    ss += tempState.ChannelAccumulators[csi];
                    tempState.ChannelAccumulators[csi] = ss;
                    // Scales to the current bit plane; 7 with SuccessiveLow 1 is stored as 14.
                    MCUs[mcui].Set(0, (short)(ss << Context.SuccessiveLow));
                }

                ResidueCoderBase.SaveBitState(ref savedBits, bitRead, carryRead);
                savedState.CopyFrom(tempState);
            }

            restartsToGo--;
            return true;
        }

        private bool DecodeAcFirst(OutputBuffer[] MCUs)
        {
            if (Context.RestartInterval != 0 && restartsToGo == 0)
            {
                if (!ProcessRestart())
                {
                    return false;
                }
            }

            if (!InsufficientData)
            {
                // RunRemaining counts the following blocks whose whole band is zero. While it is
                // positive, this block reads no bits and one count is used up.
                int extraBitsCount = savedState.RunRemaining;
                if (extraBitsCount > 0)
                {
                    extraBitsCount--;
                }
                else
                {
                    int bitRead, carryRead;
                    BitCursor carry;
                    carry = default(BitCursor);

                    LoadBitState(savedBits, out bitRead, out carryRead, ref carry);
                    for (int k = Context.SpectralStart; k <= Context.SpectralEnd; k++)
                    {
                        int tSsi;
                        if (!ResidueCoderBase.DecodeSymbol(out tSsi, ref carry, acCodebook, ref bitRead, ref carryRead))
                        {
                            return false;
                        }

                        // The high nibble is a run of zero coefficients to skip; the low nibble is
                        // the bit length of the next value.
                        int r = tSsi >> 4;
                        tSsi &= 15;

                        if (tSsi != 0)
                        {
                            k += r;
                            if (!ResidueCoderBase.EnsureBits(ref carry, tSsi, ref bitRead, ref carryRead))
                            {
                                return false;
                            }

                            r = ResidueCoderBase.GetBits(tSsi, bitRead, ref carryRead);

                            tSsi = ResidueCoderBase.ExtendSign(r, tSsi);

                            // NaturalOrder maps scan position k to the block's storage index.
                            MCUs[0].Set(LookupTables.NaturalOrder[k], (short)(tSsi << Context.SuccessiveLow));
                        }
                        else
                        {
                            if (r != 15)
                            {
                                // Size 0 with run r below 15 starts an end-of-band run of 2^r
                                // blocks plus r extra bits. For example, r 2 and extra bits 3 give
                                // 7 blocks; minus this one leaves 6.
                                extraBitsCount = 1 << r;
                                if (r != 0)
                                {
                                    if (!ResidueCoderBase.EnsureBits(ref carry, r, ref bitRead, ref carryRead))
                                    {
                                        return false;
                                    }

                                    r = ResidueCoderBase.GetBits(r, bitRead, ref carryRead);
                                    extraBitsCount += r;
                                }
                                extraBitsCount--;
                                break;
                            }
                            else
                            {
                                // Run 15 with size 0 skips 16 zeros: 15 here and one from the loop
                                // increment.
                                k += 15;
                            }
                        }
                    }
                    // Bit state is saved only when bits were read; the skipped-block path touches
                    // nothing.
                    ResidueCoderBase.SaveBitState(ref savedBits, bitRead, carryRead);
                }

                savedState.RunRemaining = extraBitsCount;
            }

            restartsToGo--;
            return true;
        }

        private bool DecodeDcRefine(OutputBuffer[] MCUs)
        {
            if (Context.RestartInterval != 0 && restartsToGo == 0)
            {
                if (!ProcessRestart())
                {
                    return false;
                }
            }

            int bitRead, carryRead;
            BitCursor carry;
            carry = default(BitCursor);

            LoadBitState(savedBits, out bitRead, out carryRead, ref carry);

            for (int mcui = 0; mcui < Context.BlocksInMcu; mcui++)
            {
                if (!ResidueCoderBase.EnsureBits(ref carry, 1, ref bitRead, ref carryRead))
                {
                    return false;
                }

                // One bit per block sets the current bit plane of coefficient 0; no codebook is
                // involved.
                if (ResidueCoderBase.GetBits(1, bitRead, ref carryRead) != 0)
                {
                    MCUs[mcui].Set(0, (short)(MCUs[mcui].Get(0) | (short)(1 << Context.SuccessiveLow)));
                }
            }

            ResidueCoderBase.SaveBitState(ref savedBits, bitRead, carryRead);

            restartsToGo--;
            return true;
        }
        private bool DecodeAcRefine(OutputBuffer[] MCUs)
        {
            // +1 and -1 at the current bit plane; for example SuccessiveLow 2 gives 4 and -4.
            int p1 = 1 << Context.SuccessiveLow;
            int m1 = -1 << Context.SuccessiveLow;

            if (Context.RestartInterval != 0 && restartsToGo == 0)
            {
                if (!ProcessRestart())
                {
                    return false;
                }
            }

            if (!InsufficientData)
            {
                int bitRead, carryRead;
                BitCursor carry;
                carry = default(BitCursor);

                LoadBitState(savedBits, out bitRead, out carryRead, ref carry);

                int extraBitsCount = savedState.RunRemaining;
                int newCount = 0;
                // Positions that received new non-zero values in this MCU, so UndoNewCoefficients
                // can zero them again if decoding fails.
                int[] newPositions = new int[64];

                int k = Context.SpectralStart;
                // Symbols are decoded only outside an end-of-band run.
                if (extraBitsCount == 0)
                {
                    for (; k <= Context.SpectralEnd; k++)
                    {
                        int symbol;
                        if (!ResidueCoderBase.DecodeSymbol(out symbol, ref carry, acCodebook, ref bitRead, ref carryRead))
                        {
                            UndoNewCoefficients(MCUs, newPositions, newCount);
                            return false;
                        }

                        int run = symbol >> 4;
                        symbol &= 15;

                        if (symbol != 0)
                        {
                            // New coefficients in a refinement pass have magnitude 1. Other sizes
                            // only produce a warning, and a single sign bit is still read.
                            if (symbol != 1)
                            {
                                Context.Warn(DecodeError.BadHuffmanCode);
                            }

                            if (!ResidueCoderBase.EnsureBits(ref carry, 1, ref bitRead, ref carryRead))
                            {
                                UndoNewCoefficients(MCUs, newPositions, newCount);
                                return false;
                            }

                            if (ResidueCoderBase.GetBits(1, bitRead, ref carryRead) != 0)
                            {
                                symbol = p1;
                            }
                            else
                            {
                                symbol = m1;
                            }
                        }
                        else if (run != 15)
                        {
                            // Starts an end-of-band run of 2^run blocks plus run extra bits.
                            // Breaking here leaves k where the correction pass below continues for
                            // this block.
                            extraBitsCount = 1 << run;
                            if (run != 0)
                            {
                                if (!ResidueCoderBase.EnsureBits(ref carry, run, ref bitRead, ref carryRead))
                                {
                                    UndoNewCoefficients(MCUs, newPositions, newCount);
                                    return false;
                                }

                                run = ResidueCoderBase.GetBits(run, bitRead, ref carryRead);
                                extraBitsCount += run;
                            }
                            break;
                        }

                        // Walks forward from k. Each coefficient that is already non-zero reads a
                        // correction bit and does not count toward the run. Each zero coefficient
                        // uses up one of the run. The walk stops on the zero where the new value
                        // is placed, which is when run drops below 0.
                        do
                        {
                            int decTableIndex = LookupTables.NaturalOrder[k];
                            short coef = MCUs[0].Get(decTableIndex);
                            if (coef != 0)
                            {
                                if (!ResidueCoderBase.EnsureBits(ref carry, 1, ref bitRead, ref carryRead))
                                {
                                    UndoNewCoefficients(MCUs, newPositions, newCount);
                                    return false;
                                }

                                // The correction bit moves the value away from zero by one bit
                                // plane, and only when that bit is not already set.
                                if (ResidueCoderBase.GetBits(1, bitRead, ref carryRead) != 0 && (coef & p1) == 0)
                                {
                                    if (coef >= 0)
                                    {
                                        MCUs[0].Set(decTableIndex, (short)(MCUs[0].Get(decTableIndex) + p1));
                                    }
                                    else
                                    {
                                        MCUs[0].Set(decTableIndex, (short)(MCUs[0].Get(decTableIndex) + m1));
                                    }
                                }
                            }
                            else
                            {
                                run--;
                                if (run < 0)
                                {
                                    break;
                                }
                            }
                            k++;
                        }
                        while (k <= Context.SpectralEnd);

                        if (symbol != 0)
                        {
                            // k is the zero position where the walk stopped; the for loop's
                            // increment then moves past it.
                            int decTableIndex = LookupTables.NaturalOrder[k];

                            MCUs[0].Set(decTableIndex, (short)symbol);
                            newPositions[newCount++] = decTableIndex;
                        }
                    }
                }

                // In an end-of-band run, the block's remaining non-zero coefficients from k onward
                // still read correction bits; then one block is taken off the run.
                if (extraBitsCount > 0)
                {
                    for (; k <= Context.SpectralEnd; k++)
                    {
                        int decTableIndex = LookupTables.NaturalOrder[k];
                        short coef;

                        coef = MCUs[0].Get(decTableIndex);
                        if (coef != 0)
                        {
                            if (!ResidueCoderBase.EnsureBits(ref carry, 1, ref bitRead, ref carryRead))
                            {
                                UndoNewCoefficients(MCUs, newPositions, newCount);
                                return false;
                            }

                            if (ResidueCoderBase.GetBits(1, bitRead, ref carryRead) != 0 && (coef & p1) == 0)
                            {
                                if (coef >= 0)
                                {
                                    MCUs[0].Set(decTableIndex, (short)(MCUs[0].Get(decTableIndex) + p1));
                                }
                                else
                                {
                                    MCUs[0].Set(decTableIndex, (short)(MCUs[0].Get(decTableIndex) + m1));
                                }
                            }
                        }
                    }
                    extraBitsCount--;
                }

                ResidueCoderBase.SaveBitState(ref savedBits, bitRead, carryRead);
                savedState.RunRemaining = extraBitsCount;
            }

            restartsToGo--;
            return true;
        }
        private bool ProcessRestart()
        {
            // Whole bytes still buffered are reported as discarded before the bit buffer is
            // emptied.
            Context.MarkerReader.AddDiscardedBytes(savedBits.BitsLeft / 8);
            savedBits.BitsLeft = 0;

            // Fails when the restart marker is not yet available; the restart stays due and is
            // retried on the next call.
            if (!Context.MarkerReader.ReadRestartMarker())
            {
                return false;
            }

            // Restart boundaries reset the coefficient-0 predictors, any end-of-band run and the
            // counter.
            for (int ci = 0; ci < Context.ComponentsInScan; ci++)
            {
                savedState.ChannelAccumulators[ci] = 0;
            }

            savedState.RunRemaining = 0;
            restartsToGo = Context.RestartInterval;

            // With no marker left pending, decoding of MCUs resumes.
            if (Context.UnreadMarker == 0)
            {
                InsufficientData = false;
            }

            return true;
        }
        /// <summary>
        /// Zeroes the recorded positions in reverse order. Only block 0 is touched, because only
        /// block 0 is recorded.
        /// </summary>
        private static void UndoNewCoefficients(OutputBuffer[] MUCs, int[] newPositions, int count)
        {
            while (count > 0)
            {
                MUCs[0].Set(newPositions[--count], 0);
            }
        }
        /// <summary>
        /// Decode state saved between MCUs: the end-of-band run and four running coefficient-0
        /// values.
        /// </summary>
        private class ResidueState
        {
            public int RunRemaining;

            public int[] ChannelAccumulators = new int[4];

            public void CopyFrom(Jpg2k_DecodeBitsReader.ResidueState tempState)
            {
                RunRemaining = tempState.RunRemaining;
                // BlockCopy counts bytes, so the length is multiplied by 4 for the four ints.
                System.Buffer.BlockCopy(tempState.ChannelAccumulators, 0, ChannelAccumulators, 0, ChannelAccumulators.Length * 4);
            }
        }
        /// <summary>
        /// Chosen in PrepareDecode from SuccessiveHigh and from whether the scan starts at
        /// coefficient 0.
        /// </summary>
        private enum ResidueMode : int
        {
            Interleaved = 0,
            Sequential = 1,
            Channelwise = 2,
            Partitioned = 3
        }
    }
}
