/*
 * Wraps compound-document storages and streams in handles that remember whether the document was
 * opened for reading or created for writing. Outline is a separate holder for where outline
 * summary rows and columns go. A Storage is bound by OpenFromStream (read-only) or
 * CreateStream(System.IO.Stream) (writable). Its child calls then hand out Storage or Stream
 * wrappers: opened children inherit the parent's read-only flag, while created children are always
 * writable. The child calls return null while the storage is unbound, and Release flushes and
 * unbinds it.
 */
using cyvera.CompoundDocument;

namespace cyvera.Core
{
    public class Outline : IOutline
    {
        private XlSummaryColumn summaryColumn;
        private XlSummaryRow summaryRow;

        public Outline()
        {
            // Defaults are the enum values for summary rows below and summary columns on the
            // right.
            this.summaryRow = XlSummaryRow.xlSummaryBelow;
            this.summaryColumn = XlSummaryColumn.xlSummaryOnRight;
        }

        public XlSummaryColumn SummaryColumn
        {
            get
            {
                return this.summaryColumn;
            }
            set
            {
                this.summaryColumn = value;
            }
        }

        public XlSummaryRow SummaryRow
        {
            get
            {
                return this.summaryRow;
            }
            set
            {
                this.summaryRow = value;
            }
        }
    }
    public class Storage
    {
        /// <summary>
        /// Null until OpenFromStream or CreateStream(System.IO.Stream) succeeds, and again after
        /// Release.
        /// </summary>
        private cyvera.CompoundDocument.CompoundStorage internalStorage;
        private bool readOnly;

        public Storage()
        {
            this.internalStorage = null;
        }

        public Storage(cyvera.CompoundDocument.CompoundStorage storage, bool ReadOnly)
        {
            this.internalStorage = storage;
            this.readOnly = ReadOnly;
        }

        public bool OpenFromStream(System.IO.Stream inputStream)
        {
            // Replaces any storage already bound without flushing it; returns false if the factory
            // returned null.
            this.internalStorage = cyvera.CompoundDocument.Factory.OpenStorage( inputStream);
            this.readOnly = true;
            return (this.internalStorage != null);
        }

        /// <summary>
        /// Takes System.IO.Stream rather than the Stream wrapper in this namespace; that is what
        /// separates it from CreateStream(string), which adds a stream inside the bound storage.
        /// </summary>
        public bool CreateStream(System.IO.Stream outputStream)
        {
            this.internalStorage = cyvera.CompoundDocument.Factory.CreateStorage(outputStream);
            this.readOnly = false;
            return (this.internalStorage != null);
        }

        public void Release()
        {
            if(this.internalStorage != null)
            {
                // Flushed whatever readOnly says, unlike Stream.Release, which flushes only
                // writable streams.
                this.internalStorage.Flush();
                this.internalStorage = null;
            }
        }

        public Stream CreateStream(string Name)
        {
            if(this.internalStorage == null)
                return null;
            cyvera.CompoundDocument.CompoundStream streamx = this.internalStorage.CreateStream(Name);
            // Created streams are writable even inside a storage opened read-only.
            if(streamx != null)
                return new Stream(streamx, false);
            return null;
        }

        public Stream OpenStream(string Name)
        {
            if(this.internalStorage == null)
                return null;
            cyvera.CompoundDocument.CompoundStream streamx = this.internalStorage.OpenStream(Name);

            // Opened streams inherit this flag, so everything reached from OpenFromStream stays
            // read-only.
            if(streamx != null)
                return new Stream(streamx, this.readOnly);
            return null;
        }

        public Storage CreateStorage(string Name)
        {
            if(this.internalStorage == null)
                return null;
            cyvera.CompoundDocument.CompoundStorage storage = this.internalStorage.CreateStorage(Name);
            if(storage != null)
                return new Storage(storage, false);
            return null;
        }
        public Storage OpenStorage(string Name)
        {
            if(this.internalStorage == null)
                return null;
            cyvera.CompoundDocument.CompoundStorage storage = this.internalStorage.OpenStorage(Name);
            if(storage != null)
                return new Storage(storage, this.readOnly);
            return null;
        }
        /// <summary>
        /// Has no null check, unlike the other members, so it needs a bound storage.
        /// </summary>
        public cyvera.CompoundDocument.StorageElementInfo[] GetList()
        {
            cyvera.CompoundDocument.StorageElementInfo[] res = this.internalStorage.Dir();
            return res;
        }
    }
    public class Stream
    {
        private cyvera.CompoundDocument.CompoundStream internalStream;
        private bool readOnly;

        internal Stream(cyvera.CompoundDocument.CompoundStream stream, bool ReadOnly)
        {
            this.internalStream = stream;
            this.readOnly = ReadOnly;
        }

        public void Release()
        {
            if(internalStream != null)
            {
                if(!this.readOnly)
                    internalStream.Flush();
                internalStream = null;
            }
        }
        /// <summary>
        /// Writes from offset 0 of buff; true only means a stream was bound.
        /// </summary>
        public bool Write(byte[] buff, int length)
        {
            if(internalStream != null)
            {
                internalStream.Write(buff, 0, length);
                return true;
            }
            return false;
        }

        public bool Read(byte[] buff, int length, out int readcount)
        {
            readcount = 0;
            if(internalStream != null)
            {
                // True only for a full read: asking for 512 bytes and getting 100 returns false
                // with readcount 100.
                readcount = internalStream.Read(buff, 0, length);
                return (readcount == length);
            }
            return false;
        }

        public long Length
        {
            get
            {
                if(this.internalStream != null)
                    return this.internalStream.Length;
                // -1 marks a released stream, distinct from an empty one of length 0.
                return -1;
            }
        }

    }
}
