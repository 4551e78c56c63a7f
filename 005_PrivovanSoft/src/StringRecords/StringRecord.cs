/*
 * Reads an options word and a string from a source blob, and writes them back as a single record
 * of type 0x23 in a fixed layout.
 */
namespace StringRecords
{
    using System.Runtime.CompilerServices;
    using cyvera.Core;

    internal class StringRecord
    {
        private string text;
        private ushort options;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringRecord(Blob source)
        {
            this.options = source.GetWord(0);
            this.text = source.GetBiffString(6, true, true);
        }

        /// <summary>
        /// 8 fixed bytes (options 2, zero long 4, length 1, flag 1), two bytes per character and a
        /// 2-byte trailing zero word, so "Ab" gives 14.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public int DataSize() => 
            ((8 + (this.text.Length * 2)) + 2);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Write(Blob target)
        {
            target.AddBiffHeader(0x23, this.DataSize());
            target.AddWord(this.options);
            target.AddLong(0);
            // The length is cast to a byte, so only its low 8 bits are stored.
            target.AddByte((byte) this.text.Length);
            target.AddByte(1);
            target.AddWideString(this.text);
            target.AddWord(0);
            return 1;
        }
    }
}
