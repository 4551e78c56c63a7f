namespace cyvera.Core.Escher

{
    /// <summary>
    /// Base class for Fbt Records
    /// </summary>
    public abstract class MSOFbt
    {
        internal MSOHeader _Header;

        /// <summary>
        /// Gets the size of the data block.
        /// </summary>
        /// <returns>The size</returns>
        public abstract int GetSize();

        /// <summary>
        /// Adds the data block.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>'1' - SUCCESS</returns>
        public abstract int AddData( Blob data );

        /// <summary>
        /// Gets the data block.
        /// </summary>
        /// <returns></returns>
        public Blob GetData()
        {
            // A zero or negative size returns null without allocating a Blob.
            int l = Size;
            Blob data = null;
            if ( l > 0 )
            {
                data = new Blob( l );
                AddData( data );
            }
            return ( data );
        }
        /// <summary>
        /// Parses the specified header.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="datalist">The datalist.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="DataLength">Length of the data.</param>
        /// <returns></returns>
        public virtual int Parse( MSOHeader header, BlobList datalist, uint offset, uint DataLength )
        {
            // The base class returns -1; subclasses that can parse override this.
            return -1;
        }

        /// <summary>
        /// Sets the header.
        /// </summary>
        /// <param name="header">The header.</param>
        public void SetHeader( MSOHeader header )
        {
            // Stores a new MSOHeader built from the argument rather than the passed instance.
            _Header = new MSOHeader( header );
        }
        /// <summary>
        /// Parses the data.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public int ParseData( MSOHeader header, Blob data )
        {
            BlobList datalist = new BlobList();
            int result = -1;
            try
            {
                // Wraps one Blob in a one-entry list so the list-based Parse can be reused; the
                // entry is cleared afterwards.
                datalist[0] = data;
                result = Parse( header, datalist, 0, header.Length );
                datalist[0] = null;
            }
            finally
            {
                datalist = null;
            }
            return ( result );
        }

        /// <summary>
        /// Gets the size
        /// </summary>
        public int Size
        {
            get
            {
                return ( GetSize() );
            }
        }
        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>MSOHeader</value>
        public MSOHeader Header
        {
            get
            {
                return ( _Header );
            }
            set
            {
                _Header = value;
            }
        }
    }
}
