/*
 * Holds a label and four BitIndexReader slots. SelectChild picks one slot from two flags, and
 * enumeration yields the filled slots from first to fourth, skipping null ones, through a nested
 * state machine whose ajoa field records the last slot yielded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class NodeSlots : IEnumerable<BitIndexReader>, IEnumerable
{
    public NodeSlots(string label)
    {
        ajnr = label;
    }
    public string GetLabel()
    {
        return ajnr;
    }
    public BitIndexReader GetFirst()
    {
        return ajns;
    }
    public void SetFirst(BitIndexReader node)
    {
        ajns = node;
    }
    public BitIndexReader GetSecond()
    {
        return ajnt;
    }
    public void SetSecond(BitIndexReader node)
    {
        ajnt = node;
    }
    public BitIndexReader GetThird()
    {
        return ajnu;
    }
    public void SetThird(BitIndexReader node)
    {
        ajnu = node;
    }
    public BitIndexReader GetFourth()
    {
        return ajnv;
    }
    public void SetFourth(BitIndexReader node)
    {
        ajnv = node;
    }
    /// <summary>
    /// Priority runs fourth (needs both flags), then second, then third, each taken only if
    /// non-null; e.g. both flags true, fourth null, second set returns second. Otherwise the first
    /// slot is returned, even if null.
    /// </summary>
    public BitIndexReader SelectChild(bool useSecond, bool useThird)
    {
        if (useSecond && useThird && GetFourth() != null)
        {
            return GetFourth();
        }
        if (useSecond && GetSecond() != null)
        {
            return GetSecond();
        }
        if (useThird && GetThird() != null)
        {
            return GetThird();
        }
        return GetFirst();
    }
    IEnumerator<BitIndexReader> IEnumerable<BitIndexReader>.GetEnumerator()
    {
        // State 0 makes the first MoveNext start at the first slot; ajoc is the source instance.
        return new Enumerator(0)
        {
            ajoc = this
        };
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable<BitIndexReader>)this).GetEnumerator();
    }


    private sealed partial class Enumerator : IEnumerator<BitIndexReader>, IDisposable, IEnumerator
    {
        [DebuggerHidden]
        public Enumerator(int state)
        {
            ajoa = state;
        }
        bool IEnumerator.MoveNext()
        {
            // The local copy keeps the incoming state (0 at start, else the number of the slot
            // last yielded), because ajoa is reset to -1 before each check below.
            int state = ajoa;
            switch (state)
            {
                // Any other state, including -1 after the end, means the sequence is finished.
                default:
                    return false;
                case 0:
                    ajoa = -1;
                    if (ajoc.GetFirst() != null)
                    {
                        ajob = ajoc.GetFirst();
                        ajoa = 1;
                        return true;
                    }
                    break;
                case 1:
                    ajoa = -1;
                    break;
                case 2:
                    ajoa = -1;
                    break;
                case 3:
                    ajoa = -1;
                    break;
                case 4:
                    ajoa = -1;
                    break;
            }
            // Only slots after the last one yielded are tried, and null ones are skipped: with
            // first and third set, the yields are first then third.
            if (state <= 1 && ajoc.GetSecond() != null)
            {
                ajob = ajoc.GetSecond();
                ajoa = 2;
                return true;
            }
            ajoa = -1;
            if (state <= 2 && ajoc.GetThird() != null)
            {
                ajob = ajoc.GetThird();
                ajoa = 3;
                return true;
            }
            ajoa = -1;
            if (state <= 3 && ajoc.GetFourth() != null)
            {
                ajob = ajoc.GetFourth();
                ajoa = 4;
                return true;
            }
            // With no later slot filled, -1 sends further calls through the default branch.
            ajoa = -1;
            return false;
        }

    }
}
