/*
 * Sets every element of an int or byte array to one value. Arrays shorter than eight are written
 * one element at a time. Longer ones get four elements written directly, and then Array.Copy
 * copies the filled prefix onto the space after it, which doubles the filled part on each pass. A
 * last copy fills whatever is left at the end.
 */
using System;

internal sealed class ArrayFiller
{
    public ArrayFiller()
    {
    }

    public static void Fill(int[] array, int value)
    {
        int length = array.Length;
        int i;
        if (length < 8)
        {
            i = length - 1;
            while (i >= 0)
            {
                array[i] = value;
                i--;
            }
            return;
        }
        int half = length >> 1;
        for (i = 0; i < 4; i++)
        {
            array[i] = value;
        }
        // Example with length 20 and half 10: copies at i=4 and i=8 bring the filled part to 16
        // elements; i=16 is past half, so the tail copy writes the last 4.
        while (i <= half)
        {
            Array.Copy(array, 0, array, i, i);
            i <<= 1;
        }
        if (i < length)
        {
            Array.Copy(array, 0, array, i, length - i);
        }
    }

    public static void Fill(byte[] array, byte value)
    {
        int length = array.Length;
        int i;
        if (length < 8)
        {
            i = length - 1;
            while (i >= 0)
            {
                array[i] = value;
                i--;
            }
            return;
        }
        int half = length >> 1;
        for (i = 0; i < 4; i++)
        {
            array[i] = value;
        }
        while (i <= half)
        {
            Array.Copy(array, 0, array, i, i);
            i <<= 1;
        }
        if (i < length)
        {
            Array.Copy(array, 0, array, i, length - i);
        }
    }
}
