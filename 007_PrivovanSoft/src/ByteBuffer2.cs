/*
 * Holds bytes in a backing array plus a count of the used bytes, and grows the array as bytes are
 * appended. Writes go through Add and the AddRange overloads, which enlarge the array through
 * EnsureCapacity. Reads use the indexer, IndexOf, enumeration, Contains and CopyTo, and each is
 * bounded by the count, not the array length. A buffer built over an existing array shares that
 * array, and its Add, AddRange and Clear throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Growable byte list. A buffer built over an existing array is read-only and its count is the
/// array's length.
/// </summary>
internal sealed class ByteBuffer2 : ICollection<byte>
{
    private int count;
    private byte[] buffer;
    private readonly bool isReadOnly;

    public ByteBuffer2() : this(128)
    {
    }

    public ByteBuffer2(int pInitialCapacity)
    {
        // Zero or negative capacities fall back to 128, so the array is never empty and doubling
        // in EnsureCapacity always makes it larger.
        if (pInitialCapacity < 1)
        {
            pInitialCapacity = 128;
        }
        buffer = new byte[pInitialCapacity];
    }


    /// <summary>
    /// The caller's array becomes the backing store itself, so later changes to that array show
    /// through; every byte counts as used.
    /// </summary>
    public ByteBuffer2(byte[] pData)
    {
        isReadOnly = true;
        this.buffer = pData;
        this.count = pData.Length;
    }

    public int Count => this.count;

    public bool IsEmpty()
    {
        return count == 0;
    }

    public int Capacity()
    {
        return this.buffer.Length;
    }

    bool ICollection<byte>.IsReadOnly => isReadOnly;

    public byte this[int pIndex]
    {
        get
        {
            // Bounds are checked against the used count, not the array length, so spare capacity
            // cannot be read here.
            if ((pIndex < 0) || pIndex >= this.count)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351908828));
            }
            return this.buffer[pIndex];
        }
    }

    private void EnsureCapacity(int pSpaceNeeded)
    {
        if (pSpaceNeeded > this.buffer.Length)
        {
            // Grows to the larger of double the length and the needed size: with 128 slots,
            // needing 129 gives 256 and needing 300 gives 300. Only the first count bytes are
            // copied over.
            byte[] clTemp = new byte[Math.Max(this.buffer.Length * 2, pSpaceNeeded)];
            Array.Copy(this.buffer, 0, clTemp, 0, this.count);
            this.buffer = clTemp;
        }
    }

    public void Add(byte pData)
    {
        if (isReadOnly)
        {
            throw new NotSupportedException();
        }
        EnsureCapacity(count + 1);
        this.buffer[count++] = pData;
    }

    public void AddRange(byte[] pData, int pStart, int pLength)
    {
        if (isReadOnly)
        {
            throw new NotSupportedException();
        }

        // A negative start, a non-positive length or a range running past the end of the source is
        // ignored, with no error and no change.
        if (pStart < 0 || pLength <= 0 || pStart + pLength > pData.Length)
        {
            return;
        }

        EnsureCapacity(count + pLength);
        Array.Copy(pData, pStart, this.buffer, count, pLength);
        count += pLength;
    }

    public void AddRange(byte[] pData)
    {
        AddRange(pData, 0, pData.Length);
    }

    public void AddRange(IEnumerable<byte> pEnumerable)
    {
        // Each byte goes through Add, so a read-only buffer throws only once an element is
        // reached, and an empty sequence passes.
        foreach (byte b in pEnumerable)
        {
            Add(b);
        }
    }

    public byte[] GetBuffer()
    {
        // This is the live backing array, which may be longer than Count; bytes past Count are
        // leftovers or zeros.
        return this.buffer;
    }

    public void Clear()
    {
        if (isReadOnly)
        {
            throw new NotSupportedException();
        }
        // Only the count is reset; the capacity and the old bytes stay in the array.
        count = 0;
    }

    public int IndexOf(int pStart, byte[] pPattern)
    {
        if (pStart < 0)
            throw new IndexOutOfRangeException();
        if (pPattern.Length == 0) return -1;
        // This is the last start position where the whole pattern still fits; if the pattern is
        // longer than the content it is negative and the loop does not run.
        int clReduced = this.Count - pPattern.Length;

        // Naive scan: for content 1,2,3,2,3 and pattern 2,3, starting at 0 returns 1 and starting
        // at 2 returns 3.
        for (int clI = pStart; clI <= clReduced; clI++)
        {
            int clJ;
            for (clJ = 0; (clJ < pPattern.Length) && (pPattern[clJ] == this[clI + clJ]); clJ++)
                ;

            if (clJ == pPattern.Length)
            {
                return clI;
            }
        }
        return -1;
    }

    public override string ToString()
    {
        // Only the used bytes are decoded, as ASCII.
        return Encoding.ASCII.GetString(this.buffer, 0, this.Count);
    }

    bool ICollection<byte>.Contains(byte pData)
    {
        return Array.IndexOf(this.buffer, pData, 0, this.count) >= 0;
    }

    public void CopyTo(byte[] pArray, int pArrayIndex)
    {
        Array.Copy(this.buffer, 0, pArray, pArrayIndex, this.count);
    }

    public IEnumerator<byte> GetEnumerator()
    {
        for (int clI = 0; clI < this.count; ++clI)
        {
            yield return this.buffer[clI];
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    bool ICollection<byte>.Remove(byte pItem)
    {
        throw new NotSupportedException();
    }
}
