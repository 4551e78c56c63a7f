/*
 * Holds decoded rows for each component in row-group buffers and hands them group by group to
 * info.gCSdajPHLf.abf, after info.HHVdhxvJYO.W1JIuONXx has filled them. HandleMode must be called
 * before Decode, because it chooses one of three paths and resets the counters they share. In
 * interleaved mode, two lists of row indices map buffer positions to physical rows. Alternating
 * between the lists lets the groups above and below the current one be reached without copying
 * rows. A small state machine in contextState lets the work pause when the output limit c is
 * reached and resume on the next call.
 */
using System;
using ccVUkiKWl8jU4Rl4gXv;
using FRdJENs7bjr7nXSTqt;
using IaDGYfK36MB5CYKQutK;
using rmx3aWKSVvpnxsBWDxb;

namespace TileDecoding
{
	internal class TileDecoder
	{
	    /// <summary>
	    /// Prepare sets the group range, Process hands over groups up to the limit, and Postponed
	    /// hands over the trailing range after the buffers have been switched.
	    /// </summary>
	    private const int ContextPrepare = 0;
	    private const int ContextProcess = 1;
	    private const int ContextPostponed = 2;

	    private DecoderState state;
	    private rR9cpEK26EtRed9lr5U info;
	    private bool bufferFull;
	    /// <summary>
	    /// Passed by ref to abf, which moves it forward. It is compared with EGYKUacAtq or
	    /// rowGroupLimit to tell when a pass is complete.
	    /// </summary>
	    private int rowGroupIndex;

	    /// <summary>
	    /// Selects the active pointer list and is toggled by XOR after each full buffer.
	    /// </summary>
	    private int whichBuffer;
	    private int contextState;
	    private int rowGroupLimit;
	    /// <summary>
	    /// Counts how many times the buffer has been filled. A value of 1 triggers the wrap setup
	    /// and a value equal to N9FKsUHGUF triggers the bottom setup.
	    /// </summary>
	    private int groupRowCount;
	    /// <summary>
	    /// Indexed by component, with room for 10 components.
	    /// </summary>
	    private byte[][][] buffers = new byte[10][][];
	    private int[][][] pointerLists = new int[][][]
	    {
	        new int[10][],
	        new int[10][]
	    };

	    private int[] groupSizes = new int[10];

	    /// <summary>
	    /// Each buffer holds rowsPerGroup rows per group. For example, tlEetWx2k() * yqKinBO4b = 16
	    /// and EGYKUacAtq = 8 give 2 rows per group. In interleaved mode two extra groups are
	    /// allocated, giving 20 rows. An EGYKUacAtq below 2 is reported through tRRWYW9jX.
	    /// </summary>
	    public TileDecoder(rR9cpEK26EtRed9lr5U cinfo)
	    {
	        info = cinfo;
	        int groupCount = cinfo.EGYKUacAtq;
	        if (cinfo.AbCdom57AM.iZ13F1Z4l())
	        {
	            if (cinfo.EGYKUacAtq < 2)
	            {
	                cinfo.tRRWYW9jX(dr.yqKinBO4b);
	            }

	            AllocatePointers();
	            groupCount = cinfo.EGYKUacAtq + 2;
	        }

	        for (int i = 0; i < cinfo.acw; i++)
	        {
	            var rowsPerGroup = cinfo.tvtKYemHXX()[i].tlEetWx2k() * cinfo.tvtKYemHXX()[i].yqKinBO4b /
	                       cinfo.EGYKUacAtq;
	            buffers[i] =
	                DZZCXkKiZTyYVDBsse9.K7QdRnG45(cinfo.tvtKYemHXX()[i].eS1GqF4AT() * cinfo.tvtKYemHXX()[i].yqKinBO4b,
	                    rowsPerGroup * groupCount);
	        }
	    }

	    /// <summary>
	    /// Mode iZ13F1Z4l resets the counters, and in interleaved setups it also rebuilds the
	    /// pointers on list 0. Mode K7QdRnG45 selects pass-through, and any other mode is reported
	    /// as an error.
	    /// </summary>
	    public void HandleMode(lItrvW0yNBOF6BCL5i a)
	    {
	        var mode = a;
	        switch (mode)
	        {
	            case lItrvW0yNBOF6BCL5i.iZ13F1Z4l:
	                if (info.AbCdom57AM.iZ13F1Z4l())
	                {
	                    state = DecoderState.Interleaved;
	                    MakePointers();
	                    whichBuffer = 0;
	                    contextState = ContextPrepare;
	                    groupRowCount = 0;
	                }
	                else
	                {
	                    state = DecoderState.Single;
	                }

	                bufferFull = false;
	                rowGroupIndex = 0;
	                break;
	            case lItrvW0yNBOF6BCL5i.K7QdRnG45:
	                state = DecoderState.PassThrough;
	                break;
	            default:
	                info.tRRWYW9jX(dr.K7QdRnG45);
	                break;
	        }
	    }

	    /// <summary>
	    /// b is the output position, which the callee moves forward, and c is the limit it is
	    /// checked against.
	    /// </summary>
	    public void Decode(byte[][] a, ref int b, int c)
	    {
	        switch (state)
	        {
	            case DecoderState.Single:
	                DecodeSimple(a, ref b, c);
	                break;
	            case DecoderState.Interleaved:
	                DecodeWithContext(a, ref b, c);
	                break;
	            case DecoderState.PassThrough:
	                DecodePassThrough(a, ref b, c);
	                break;
	            default:
	                info.tRRWYW9jX(dr.yqKinBO4b);
	                break;
	        }
	    }

	    /// <summary>
	    /// A zero result from W1JIuONXx means there is no data yet. The call returns, and the next
	    /// call tries the fill again. Once all EGYKUacAtq groups have gone out, the buffer is
	    /// marked empty again.
	    /// </summary>
	    private void DecodeSimple(byte[][] a, ref int b, int c)
	    {
	        var array = new Yq5kksqtqUmY4tuJgC.kPmiEOFVgG0lOpe7qL[10];
	        for (int i = 0; i < 10; i++)
	        {
	            array[i] = new Yq5kksqtqUmY4tuJgC.kPmiEOFVgG0lOpe7qL();
	            array[i].BWw3cEDpw(buffers[i], null, 0);
	        }

	        if (!bufferFull)
	        {
	            if (info.HHVdhxvJYO.W1JIuONXx(array) == 0)
	            {
	                return;
	            }

	            bufferFull = true;
	        }

	        var groupCount = info.EGYKUacAtq;
	        info.gCSdajPHLf.abf(array, ref rowGroupIndex, groupCount, a, ref b, c);
	        if (rowGroupIndex >= groupCount)
	        {
	            bufferFull = false;
	            rowGroupIndex = 0;
	        }
	    }

	    /// <summary>
	    /// The three stages run in order within one call, and any of them can stop early when abf
	    /// has not yet reached its limit. For example, with EGYKUacAtq = 8, Process hands over
	    /// groups 0 to 7, and then Postponed runs index 9 up to 10 using the other list.
	    /// </summary>
	    private void DecodeWithContext(byte[][] a, ref int b, int c)
	    {
	        var array = new Yq5kksqtqUmY4tuJgC.kPmiEOFVgG0lOpe7qL[info.acw];
	        for (int i = 0; i < info.acw; i++)
	        {
	            array[i] = new Yq5kksqtqUmY4tuJgC.kPmiEOFVgG0lOpe7qL();
	            array[i]
	                .BWw3cEDpw(buffers[i], pointerLists[whichBuffer][i], groupSizes[i]);
	        }

	        if (!bufferFull)
	        {
	            if (info.HHVdhxvJYO.W1JIuONXx(array) == 0)
	            {
	                return;
	            }

	            bufferFull = true;
	            groupRowCount++;
	        }

	        if (contextState == ContextPostponed)
	        {
	            info.gCSdajPHLf.abf(array, ref rowGroupIndex, rowGroupLimit, a, ref b, c);
	            if (rowGroupIndex < rowGroupLimit)
	            {
	                return;
	            }

	            contextState = ContextPrepare;
	            // Stops once the output is full, so that Prepare starts on the next call.
	            if (b >= c)
	            {
	                return;
	            }
	        }

	        if (contextState == ContextPrepare)
	        {
	            rowGroupIndex = 0;
	            rowGroupLimit = info.EGYKUacAtq - 1;
	            if (groupRowCount == info.N9FKsUHGUF)
	            {
	                SetBottomPointers();
	            }

	            contextState = ContextProcess;
	        }

	        if (contextState != ContextProcess)
	        {
	            return;
	        }

	        info.gCSdajPHLf.abf(array, ref rowGroupIndex, rowGroupLimit, a, ref b, c);
	        if (rowGroupIndex < rowGroupLimit)
	        {
	            return;
	        }

	        // Only after the first buffer are the wrap slots at the ends of the lists filled in.
	        if (groupRowCount == 1)
	        {
	            SetWrapPointers();
	        }

	        whichBuffer ^= 1;
	        bufferFull = false;
	        rowGroupIndex = info.EGYKUacAtq + 1;
	        rowGroupLimit = info.EGYKUacAtq + 2;
	        contextState = ContextPostponed;
	    }

	    /// <summary>
	    /// A null array with a limit of 0 gives abf no buffered groups, and the output arguments
	    /// are passed straight through.
	    /// </summary>
	    private void DecodePassThrough(byte[][] a, ref int b, int c)
	    {
	        int k = 0;
	        info.gCSdajPHLf.abf(null, ref k, 0, a, ref b, c);
	    }

	    /// <summary>
	    /// Each list has groupSize * (EGYKUacAtq + 4) entries, which is two spare groups beyond the
	    /// EGYKUacAtq + 2 real ones. For example, groupSize 2 with EGYKUacAtq 8 gives 24 entries.
	    /// </summary>
	    private void AllocatePointers()
	    {
	        for (int i = 0; i < info.acw; i++)
	        {
	            var groupSize = info.tvtKYemHXX()[i].tlEetWx2k() * info.tvtKYemHXX()[i].yqKinBO4b /
	                      info.EGYKUacAtq;
	            pointerLists[0][i] = new int[groupSize * (info.EGYKUacAtq + 4)];
	            pointerLists[1][i] = new int[groupSize * (info.EGYKUacAtq + 4)];
	            groupSizes[i] = groupSize;
	        }
	    }

	    /// <summary>
	    /// Both lists map entry j + groupSize to row j. List 1 then exchanges two group pairs. For
	    /// example, with groupSize 2 and EGYKUacAtq 8, entries 14 to 17 point to rows 16 to 19, and
	    /// entries 18 to 21 point to rows 12 to 15.
	    /// </summary>
	    private void MakePointers()
	    {
	        int groupCount = info.EGYKUacAtq;
	        for (int i = 0; i < info.acw; i++)
	        {
	            var groupSize = info.tvtKYemHXX()[i].tlEetWx2k() * info.tvtKYemHXX()[i].yqKinBO4b /
	                      info.EGYKUacAtq;
	            int[] array = pointerLists[0][i];
	            int[] array2 = pointerLists[1][i];
	            for (int j = 0; j < groupSize * (groupCount + 2); j++)
	            {
	                array[j + groupSize] = j;
	                array2[j + groupSize] = j;
	            }

	            for (int k = 0; k < groupSize * 2; k++)
	            {
	                array2[groupSize * (groupCount - 1) + k] = groupSize * groupCount + k;
	                array2[groupSize * (groupCount + 1) + k] = groupSize * (groupCount - 2) + k;
	            }

	            // The leading slot of list 0 repeats row 0, the row at entry groupSize, so the
	            // group above the first one is the top row itself.
	            for (int l = 0; l < groupSize; l++)
	            {
	                array[l] = array[groupSize];
	            }
	        }
	    }

	    /// <summary>
	    /// Fills the leading slot of each list from the group at groupSize * (EGYKUacAtq + 2), and
	    /// the trailing slot from the group starting at groupSize.
	    /// </summary>
	    private void SetWrapPointers()
	    {
	        int groupCount = info.EGYKUacAtq;
	        for (int i = 0; i < info.acw; i++)
	        {
	            var groupSize = info.tvtKYemHXX()[i].tlEetWx2k() * info.tvtKYemHXX()[i].yqKinBO4b /
	                      info.EGYKUacAtq;
	            int[] array = pointerLists[0][i];
	            int[] array2 = pointerLists[1][i];
	            for (int j = 0; j < groupSize; j++)
	            {
	                array[j] = array[groupSize * (groupCount + 2) + j];
	                array2[j] = array2[groupSize * (groupCount + 2) + j];
	                array[groupSize * (groupCount + 3) + j] = array[j + groupSize];
	                array2[groupSize * (groupCount + 3) + j] = array2[j + groupSize];
	            }
	        }
	    }

	    /// <summary>
	    /// For example, rowsPerImcu 16, groupSize 2 and bDDPKLqgB 100 give 100 % 16 = 4 real rows,
	    /// so component 0 sets the limit to (4 - 1) / 2 + 1 = 2. Entries for the next two groups
	    /// then all repeat the last real row.
	    /// </summary>
	    private void SetBottomPointers()
	    {
	        for (int i = 0; i < info.acw; i++)
	        {
	            var rowsPerImcu = info.tvtKYemHXX()[i].tlEetWx2k() * info.tvtKYemHXX()[i].yqKinBO4b;
	            var groupSize = rowsPerImcu / info.EGYKUacAtq;
	            var lastRows = info.tvtKYemHXX()[i].bDDPKLqgB % rowsPerImcu;
	            if (lastRows == 0)
	            {
	                lastRows = rowsPerImcu;
	            }

	            if (i == 0)
	            {
	                rowGroupLimit = (lastRows - 1) / groupSize + 1;
	            }

	            for (int j = 0; j < groupSize * 2; j++)
	            {
	                pointerLists[whichBuffer][i][lastRows + j + groupSize] =
	                    pointerLists[whichBuffer][i][lastRows - 1 + groupSize];
	            }
	        }
	    }

	    /// <summary>
	    /// Interleaved is 0, so a new decoder starts in that state until HandleMode sets one.
	    /// </summary>
	    private enum DecoderState
	    {
	        Interleaved = 0,
	        Single = 1,
	        PassThrough = 2
	    }
	}
}
