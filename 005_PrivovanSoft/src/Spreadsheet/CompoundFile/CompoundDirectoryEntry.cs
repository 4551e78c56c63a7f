/*
 * Holds one named entry plus five raw byte fields of fixed length: a 16-byte class id, 4 bytes of
 * state bits, two 8-byte times and a 4-byte start sector. Each getter and setter hands its field
 * and that length to ByteArrayHelper, so the sizes appear only in these calls. Only SetName checks
 * its input, and the constructor stores whatever name it is given.
 */
using System.Runtime.CompilerServices;
using o4mWI4nPuBu7qTTeJTQ;
using KD2NDpnzHqH0OlwbXdH;

namespace Spreadsheet.CompoundFile
{
    internal class CompoundDirectoryEntry
    {
        #region Fields (6)

        /// <summary>
        /// Set either by the constructor, which does no checks, or by SetName after its length
        /// checks.
        /// </summary>
        private string name;
        /// <summary>
        /// Each byte field stays unset until its setter runs, so a getter called first passes the
        /// field to ByteArrayHelper as it stands.
        /// </summary>
        private byte[] classId;
        private byte[] stateBits;
        private byte[] creationTime;
        private byte[] modifiedTime;
        private byte[] startSector;

        #endregion Fields

        #region Constructors (1)

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal CompoundDirectoryEntry(string entryName)
        {
            this.name = entryName;
        }

        #endregion Constructors

        #region Properties (12)

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetName()
        {
            return this.name;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetName(string value)
        {
            // Null and empty strings are both refused with the same message. A 31-character name
            // passes and a 32-character name throws.
            if (value == null || value.Length == 0)
            {
                throw new CompoundFileException("Directory entry name can't be empty.");
            }
            if (value.Length > 31)
            {
                throw new CompoundFileException("Directory entry name can't be larger than 31 character.");
            }
            this.name = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] GetClassId()
        {
            // The length 16 here must match the length in SetClassId, because both describe the
            // same field.
            return ByteArrayHelper.GetCopy(this.classId, 16);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetClassId(byte[] value)
        {
            // The field is passed by ref so that the helper can assign it.
            ByteArrayHelper.SetCopy(value, 16, ref this.classId);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] GetStateBits()
        {
            return ByteArrayHelper.GetCopy(this.stateBits, 4);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetStateBits(byte[] value)
        {
            ByteArrayHelper.SetCopy(value, 4, ref this.stateBits);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] GetCreationTime()
        {
            return ByteArrayHelper.GetCopy(this.creationTime, 8);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetCreationTime(byte[] value)
        {
            ByteArrayHelper.SetCopy(value, 8, ref this.creationTime);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] GetModifiedTime()
        {
            return ByteArrayHelper.GetCopy(this.modifiedTime, 8);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetModifiedTime(byte[] value)
        {
            ByteArrayHelper.SetCopy(value, 8, ref this.modifiedTime);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] GetStartSector()
        {
            // The start sector is kept as 4 raw bytes rather than an integer, like the other byte
            // fields.
            return ByteArrayHelper.GetCopy(this.startSector, 4);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetStartSector(byte[] value)
        {
            ByteArrayHelper.SetCopy(value, 4, ref this.startSector);
        }

        #endregion Properties
    }
}
