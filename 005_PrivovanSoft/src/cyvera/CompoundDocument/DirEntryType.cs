namespace cyvera.CompoundDocument 
{
    /// <summary>
    /// Constants of storage type values
    /// </summary>
    public class DirEntryType
    {
        /// <summary>Unknown or unallocated</summary>
        public const byte Empty = 0x00;
        /// <summary>Just a storage</summary>
        public const byte UserStorage = 0x01;
        /// <summary>Just a stream</summary>
        public const byte UserStream = 0x02;
        /// <summary>Locked bytes(unused)</summary>
        public const byte LockBytes = 0x03;
        /// <summary>Property stream(unused)</summary>
        public const byte Property = 0x04;
        /// <summary>Root</summary>
        public const byte RootStorage = 0x05;
    }
}
