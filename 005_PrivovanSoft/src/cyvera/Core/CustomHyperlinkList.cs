/*
 * Keeps an ordered list of CustomHyperlink objects for one parent object, addressed by 1-based
 * positions, and keeps each link's Index equal to its current position when links are added,
 * parsed or deleted by position. Links come either from Add or from Parse, which reads a binary
 * Blob record, builds the anchor range from the parent Worksheet's cells and appends the link.
 * ParseQuickTip then attaches a screen tip to the link parsed last. Store walks the list in order
 * and appends each link's data to a BlobList, followed by its screen-tip data when it has one.
 * Range-based overloads filter links by whether the given range intersects each link's Range.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using cyvera.Formula;

namespace cyvera.Core
{
    public class CustomHyperlinkList
    {
        /// <summary>
        /// Insertion order is position order: element i-1 holds the link whose Index is i.
        /// </summary>
        ArrayList hyperlinks;
        private object parent;

        [MethodImpl(MethodImplOptions.NoInlining)] public CustomHyperlinkList(object Parent) 
        {
            parent = Parent;
            hyperlinks = new ArrayList();
        }
        public int Count
        { 
        [MethodImpl(MethodImplOptions.NoInlining)] get 
        { 
					return hyperlinks.Count; 
				} 
        }

        /// <summary>
        /// Positions are 1-based, and out-of-range positions return null instead of throwing; with
        /// Count 3, positions 0, -1 and 4 all give null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected  CustomHyperlink GetItem(int Index)
        {
            if (Index > 0 && Index <= Count)
                return (CustomHyperlink)hyperlinks[Index - 1];
            return null;
        }

        public CustomHyperlink this[int Index]
        {
        [MethodImpl(MethodImplOptions.NoInlining)] get 
        {
					return GetItem(Index);
				}
        }
        /// <summary>
        /// Clears the removed link's Range, removes it, then renumbers every later link. Deleting
        /// position 2 of four links moves the old 3 and 4 to positions 2 and 3, and the loop sets
        /// their Index to 2 and 3. An invalid position does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Delete(int Index)
        {
            CustomHyperlink h = this[Index];
            if (h != null)
            {
                h.Range = null;
                hyperlinks.RemoveAt(Index - 1);
                for (int i = Index; i <= Count; i++)
                    this[i].Index = i;
            }
        }

        /// <summary>
        /// Swaps in a new empty list; unlike Delete(int), the dropped links keep their Range and
        /// Index values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Delete()
        {
            hyperlinks = new ArrayList();
        }

        /// <summary>
        /// A null range deletes everything. Otherwise it walks backwards, so each removal only
        /// shifts links that have already been checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Delete(IRange range)
        {
            if (range == null)
            {
                Delete();
                return;
            }
            for (int i = Count; i > 0 ; i--)
            {
                if (range.isIntersect(this[i].Range))
                    Delete(i);
            }
        }
        /// <summary>
        /// Counts links whose Range intersects the given range; a null range counts all links.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public int GetCount(IRange range)
        {
            int res = 0;
            if (range == null)
                return Count;
            for (int i = 1; i <= Count; i++)
                if (range.isIntersect(this[i].Range))
                    res++;
            return res;
        }
        

        /// <summary>
        /// ArrayList.Add returns the zero-based slot, so adding a third link gives slot 2 and Index
        /// 3, matching the indexer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public CustomHyperlink Add(IRange Anchor, string Address,string SubAddress,string ScreenTip, string TextToDisplay)
        {
            CustomHyperlink link = new CustomHyperlink(this, Anchor, Address, SubAddress,ScreenTip, TextToDisplay);
            int n = hyperlinks.Add(link);
            link.Index = n + 1;
            return link;
        }

        /// <summary>
        /// Returns the Index-th link, counted from 1, among those intersecting the range. With
        /// matches at positions 1, 3 and 5, Index 2 returns position 3. An Index of 0 or less, or
        /// too few matches, returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public CustomHyperlink GetItem(IRange range, int Index)
        {
            if (range == null)
                return this[Index];
            for (int i = 1; i <= Count; i++)
            {
                if (range.isIntersect(this[i].Range))
                {
                    Index--;
                    if (Index == 0)
                        return this[i];
                    if (Index < 0)
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// The screen-tip data for a link is appended directly after that link's own data;
        /// ParseQuickTip depends on this order, because it attaches a tip to the most recently
        /// parsed link.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Store(BlobList DataList, XlFileFormat FileFormat)
        {
            for (int i = 1; i <= Count; i++)
            {
                DataList.Append(this[i].GetHyperlinkData(FileFormat));

                if (this[i].ScreenTip != String.Empty)
                    DataList.Append(this[i].GetScreenTipData(FileFormat));
            }
        }

        public object Parent { [MethodImpl(MethodImplOptions.NoInlining)] get { return parent; } }

        /// <summary>
        /// Works in long, so pos + size cannot overflow int. A negative size, such as a length
        /// field of 0 that becomes -1 after subtracting the terminator, fails the check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private static bool InRange(Blob data, long pos, long size)
        {
            return pos >= 0 && size >= 0 && pos + size <= (long)data.DataLength;
        }

        /// <summary>
        /// Needs at least 32 bytes: zero-based first/last row and column words at offsets 0 to 6,
        /// and option bits at 28. Each optional section is gated by option bits and read in a fixed
        /// order. Any failed bounds check returns without adding a link.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Parse(Blob data)
        {
            string subAddress = String.Empty;
            string tip = String.Empty;
            string address = String.Empty;
            string label = String.Empty;
            if (!InRange(data, 0, 32))
                return;
            int rw1 = (int)data.GetWord(0);
            int rw2 = (int)data.GetWord(2);
            int col1 = (int)data.GetWord(4);
            int col2 = (int)data.GetWord(6);
            uint key = (uint)data.GetLong(28);
            int pos = 32;
            // Length-prefixed wide string: a 4-byte character count that includes the terminator.
            // A count of 6 at pos 32 reads 5 characters (10 bytes) from 36, then moves pos past
            // the terminator to 48.
            if ((key & 0x14) == 0x14)
            {
                if (!InRange(data, pos, 4))
                    return;
                int len = (int)data.GetLong((uint)pos) - 1;
                if (!InRange(data, (long)pos + 4, (long)len * 2))
                    return;
                subAddress = data.GetWideString((uint)(pos + 4), (uint)len * 2);
                pos = pos + 4 + len * 2 + 2;
            }
            if ((key & 0x80) == 0x80)
            {
                if (!InRange(data, pos, 4))
                    return;
                int len = (int)data.GetLong((uint)pos) - 1;
                if (!InRange(data, (long)pos + 4, (long)len * 2))
                    return;
                tip = data.GetWideString((uint)(pos + 4), (uint)len * 2);
                pos = pos + 4 + len * 2 + 2;
            }
            HyperlinkType ht = HyperlinkType.xlHltNone;
            // The 0x100 test is checked first, and the 0x1 form is only tried when it is absent.
            // If neither branch sets a type, the type stays xlHltNone and the address stays empty.
            if ((key & 0x100) == 0x100)
            {
                ht = HyperlinkType.xlHltUNC;
                if (!InRange(data, pos, 4))
                    return;
                int len = (int)data.GetLong((uint)pos) - 1;
                if (!InRange(data, (long)pos + 4, (long)len * 2))
                    return;
                address = data.GetWideString((uint)(pos + 4), (uint)len * 2);
                pos = pos + 4 + len * 2 + 2;
            }
            else if ((key & 0x1) == 0x1)
            {
                if (!InRange(data, pos, 4))
                    return;
                // Two 4-byte marker values at pos select the URL or file form; each skips 16
                // bytes. Any other value leaves the type and address unset.
                if (data.GetLong((uint)pos) == 0x79EAC9E0)
                {
                    pos = pos + 16;
                    ht = HyperlinkType.xlHltURL;
                    if (!InRange(data, pos, 4))
                        return;
                    // This length is in bytes and includes the terminator: 12 gives 12 / 2 - 1 = 5
                    // characters read from 10 bytes, then pos advances by 12.
                    int len = (int)data.GetLong((uint)pos);
                    pos = pos + 4;
                    if (len > 0)
                    {
                        len = len / 2 - 1;
                        if (!InRange(data, pos, (long)len * 2))
                            return;
                        address = data.GetWideString((uint)pos, (uint)len * 2);
                        pos = pos + len * 2 + 2;
                    }
                }
                else if (data.GetLong((uint)pos) == 0x00000303)
                {
                    pos = pos + 16;
                    if (!InRange(data, pos, 6))
                        return;
                    // cdir is the number of "..\" prefixes added later: with cdir 2 and "a.xls"
                    // the address becomes "..\..\a.xls".
                    int cdir = (int)data.GetWord((uint)pos);
                    pos = pos + 2;
                    int len = (int)data.GetLong((uint)pos);
                    pos = pos + 4;
                    if (len > 0)
                    {
                        // ANSI byte length that includes the terminator; len - 1 bytes are read,
                        // and pos skips all len.
                        if (!InRange(data, pos, len))
                            return;
                        address = data.GetAnsiString((uint)pos, (uint)len - 1);
                        pos = pos + len;
                    }
                    // After skipping 24 bytes, an optional block (present when its 4-byte size is
                    // positive) holds a byte length at pos and the text 6 bytes later. When that
                    // text is present it replaces the ANSI address.
                    pos = pos + 24;
                    if (!InRange(data, pos, 4))
                        return;
                    len = (int)data.GetLong((uint)pos);
                    pos = pos + 4;
                    if (len > 0)
                    {
                        if (!InRange(data, pos, 6))
                            return;
                        len = (int)data.GetLong((uint)pos);
                        pos = pos + 6;
                        if (len > 0)
                        {
                            if (!InRange(data, pos, len))
                                return;
                            address = data.GetWideString((uint)pos, (uint)len);
                        }
                        pos = pos + len;
                    }
                    if (cdir > 0)
                        address = new System.Text.StringBuilder().Insert(0, "..\\", cdir).Append(address).ToString();
                    ht = HyperlinkType.xlHltFile;
                }
            }
            // The label is the last section, so pos is not advanced afterwards.
            if ((key & 0x8) == 0x8)
            {
                if (!InRange(data, pos, 4))
                    return;
                int len = (int)data.GetLong((uint)pos) - 1;
                if (!InRange(data, (long)pos + 4, (long)len * 2))
                    return;
                label = data.GetWideString((uint)(pos + 4), (uint)len * 2);
            }

            // Parent must be a Worksheet or the cast throws. The stored zero-based coordinates get
            // +1 for the 1-based Cells indexer.
            CustomHyperlink link = new CustomHyperlink(this, ((Worksheet)parent).Cells[rw1 + 1, col1 + 1, rw2 + 1, col2 + 1], ht,
                    address, label, tip, String.Empty, subAddress);

            int n =hyperlinks.Add(link);
            link.Index = n + 1;
        }

        /// <summary>
        /// Acts only on the last link, and only when that link has no tip yet and its range exactly
        /// matches the record's zero-based coordinates at offsets 2 to 8. The text starts at offset
        /// 10 and its last 2 bytes are dropped: with DataLength 22, 10 bytes are read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void ParseQuickTip(Blob data)
        {
            int count = Count;
            if (count <= 0)
                return;
            CustomHyperlink link = this[count];
            if (link.ScreenTip != String.Empty)
                return;
            int rw1 = (int)data.GetWord(2);
            int rw2 = (int)data.GetWord(4);
            int col1 = (int)data.GetWord(6);
            int col2 = (int)data.GetWord(8);
            if (link.Range.Row == rw1 + 1 &&
                link.Range.Rows.Count == rw2 - rw1 + 1 &&
                link.Range.Column == col1 + 1 &&
                link.Range.Columns.Count == col2 - col1 + 1)
            {
                int len = (int)data.DataLength - 12;
                if (len > 0)
                    link.ScreenTip = data.GetWideString(10, (uint)len);
            }
        }
    }
}
