using System.Collections.Generic;

namespace PrivovanSoft.Common
{
    internal static class CharUtils
    {
        public static IEnumerable<char> ToByteSwapped(ulong value)
        {
            // The char cast keeps only the low 16 bits, so each yield emits one 16-bit group,
            // highest first.
            if (value > 0xFFFFFFFFFFFF)
                yield return (char)(value >> 48);
            if (value > 0xFFFFFFFF)
                yield return (char)(value >> 32);
            if (value > 0xFFFF)
                yield return (char)(value >> 16);
            // Always emitted, so zero yields a single char with value 0.
            yield return (char)value;
        }
    }
}
