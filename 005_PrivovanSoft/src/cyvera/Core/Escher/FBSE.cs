using System;

namespace cyvera.Core.Escher

{
    /// <summary>
    /// Blip store entry
    /// </summary>
    public class FBSE
    {
        MSOBlipType _bType;
        MSOBlipType _blipType;
        byte[] _rgbUid = null;
        ushort _tag = 0xFF;
        uint _size = 0;
        uint _cRef = 0;
        uint _foDelay = 0;
        byte _unused1 = 0;
        byte _cbName = 0;
        byte _unused2 = 136;
        byte _unused3 = 2;
        string _sName = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FBSE()
        {
            _rgbUid = new byte[16];
        }

        /// <summary>
        /// Hold a MD4 hash algortithm
        /// </summary>
        public byte[] RGBUID
        {
            get
            {
                return ( _rgbUid );
            }
        }
        /// <summary>
        /// Parses the FDBSE structure
        /// </summary>
        /// <param name="datalist">The datalist.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="DataLength">Length of the data.</param>
        /// <returns></returns>
        public int Parse( BlobList datalist, ref uint offset, uint DataLength )
        {
            Blob data = null;
            int result = 1;
            uint o = 0;

            // Fails with -1 when fewer than 36 bytes are available, leaving offset unchanged.
            if ( ( uint ) DataSize > DataLength )
            {
                result = -1;
            }

            if ( result == 1 )
            {
                result = datalist.GetData( offset, ( uint ) DataSize, out data );
                if ( result == 1 )
                {
                    _bType = ( MSOBlipType ) data.GetByte( o );
                    o++;
                    _blipType = ( MSOBlipType ) data.GetByte( o );
                    o++;
                    // Copies 16 bytes from the Blob buffer at o; this assumes the returned Blob
                    // begins at index 0 of Buff.
                    System.Buffer.BlockCopy( data.Buff, ( int ) o, _rgbUid, 0, 16 );
                    o += 16;
                    _tag = data.GetWord( o );
                    o += 2;
                    _size = data.GetLong( o );
                    o += 4;
                    _cRef = data.GetLong( o );
                    o += 4;
                    _foDelay = data.GetLong( o );
                    o += 4;
                    _unused1 = data.GetByte( o );
                    o++;
                    _cbName = data.GetByte( o );
                    o++;
                    _unused2 = data.GetByte( o );
                    o++;
                    _unused3 = data.GetByte( o );
                    o++;
                }

                data = null;
                // offset moves forward by 36 whenever the size check passes, even if GetData
                // fails.
                offset += ( uint ) DataSize;
            }
            return ( result );
        }

        /// <summary>
        /// Set the Hash from a MD4 algorithm. Out of the specification the
        /// value of RGBUID1 is always 0.
        /// </summary>
        /// <param name="Value">A pointer to the hash inside the file</param>
        public void SetHash( byte[] Value )
        {
            // Value must hold at least 16 bytes, or BlockCopy throws.
            System.Buffer.BlockCopy( Value, 0, _rgbUid, 0, 16 );
        }

        /// <summary>
        /// Length of the picture name (in byte)
        /// </summary>
        public byte NameLength
        {
            get
            {
                return ( _cbName );
            }
            set
            {
                _cbName = value;
            }
        }
        /// <summary>
        /// Gets or sets the type of the picture.
        /// </summary>
        /// <value>The type of the picture.</value>
        public MSOBlipType PictureType
        {
            get
            {
                return ( _bType );
            }
            set
            {
                _bType = value;
                _blipType = value;
                // An EMF picture keeps EMF in _bType but records PICT in _blipType.
                if ( value == MSOBlipType.msoblipEMF )
                    _blipType = MSOBlipType.msoblipPICT;
            }
        }


        /// <summary>
        /// Number of times the current BLIP is name
        /// </summary>
        public uint RefCount
        {
            get
            {
                return ( _cRef );
            }
            set
            {
                _cRef = value;
            }
        }

        /// <summary>
        /// Length of the BLIP in stream
        /// </summary>
        public uint Size
        {
            get
            {
                return ( _size );
            }
            set
            {
                _size = value;
            }
        }
        /// <summary>
        /// Gets or sets the name of the picture (Optional)
        /// </summary>
        /// <value>Memory Stream with the Name of the BLib File</value>
        public string PictureName
        {
            get
            {
                return ( _sName );
            }
            set
            {
                _sName = value;
            }
        }
        /// <summary>
        /// Gets the size of the data block.
        /// </summary>
        /// <value>The size of the data block.</value>
        public static int DataSize
        {
            get
            {
                // 1+1+16+2+4+4+4+1+1+1+1 = 36 bytes, the same layout Parse reads and AddData
                // writes.
                return ( 36 );
            }
        }
        /// <summary>
        /// Add data to a structure object.
        /// </summary>
        /// <param name="data">Blob with data </param>
        /// <returns></returns>
        public int AddData( Blob data )
        {
            // The write order must match Parse exactly; the name in _sName is not written here.
            data.AddByte( ( byte ) _bType );
            data.AddByte( ( byte ) _blipType );
            data.AddBytes( _rgbUid, 0, 16 );
            data.AddWord( _tag );
            data.AddLong( _size );
            data.AddLong( _cRef );
            data.AddLong( _foDelay );
            data.AddByte( _unused1 );
            data.AddByte( _cbName );
            data.AddByte( _unused2 );
            data.AddByte( _unused3 );

            return ( 1 );
        }
    }
}
