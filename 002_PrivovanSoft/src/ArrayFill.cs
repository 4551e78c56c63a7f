/*
 * Fills an int or byte array with one value. Arrays shorter than 8 are set element by element;
 * longer ones get four seeded elements, then a prefix copied onto itself in doubling blocks.
 */
using System;

internal sealed class ArrayFill { // byte & int array filler
    public static void Fill(int[] array, int value) {
        int length = array.Length;

        if (length < 8) {
            int i = length - 1; 
            for (; i >= 0;) array[i--] = value;
            return;
        }

        int half = length >> 1;
        int j = 0;
        for (; j < 4; j++) array[j] = value;
        // Each copy doubles the filled prefix while it fits in the first half; for length 20:
        // 4→8→16, stopping since 16 exceeds 10.
        for (; j <= half; j <<= 1) System.Array.Copy(array, 0, array, j, j);
        // Finishes the tail from the filled prefix; length 20 copies 4 elements to positions
        // 16–19.
        if (j < length) System.Array.Copy(array, 0, array, j, length - j);
    }

    public static void Fill(byte[] array, byte value) {
        int length = array.Length;

        if (length < 8) {
            int i = length - 1; 
            for (; i >= 0;) array[i--] = value;
            return;
        }

        int half = length >> 1;
        int j = 0;
        for (; j < 4; j++) array[j] = value;
        for (; j <= half; j <<= 1) System.Array.Copy(array, 0, array, j, j);
        if (j < length) System.Array.Copy(array, 0, array, j, length - j);
    }
}
