using System;

namespace cyvera.Core.Escher

{
    /// <summary>
    /// Fbt for Child Anchor data
    /// </summary>
    public class MSOFbtChildAnchor : MSOFbt
    {
		uint _Left;
		uint _Top;
		uint _Right;
		uint _Bottom;

        /// <summary>
        /// Default constructor
        /// </summary>
        public MSOFbtChildAnchor()
        {
        }
        /// <summary>
        /// Constructs from blob
        /// </summary>
        /// <param name="data">data Blob</param>
        public MSOFbtChildAnchor( Blob data )
        {
            ParseData( data );
        }
        /// <summary>
        /// Gets the size of the data block.
        /// </summary>
        /// <returns>
        /// The size
        /// </returns>
        public override int GetSize()
        {
            // 8-byte record header plus four 4-byte coordinates.
            return ( 24 );
        }

        /// <summary>
        /// Adds the data block.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// '1' - SUCCESS
        /// </returns>
        public override int AddData( Blob data )
        {
            int dataSize = Size;
            // The header length counts only the 16 coordinate bytes, not the header itself.
            MSOHeader.AddHeader( data, 0, 0, MSOFbtDataType.msofbtChildAnchor, ( uint ) ( dataSize - 8 ) );
            // Add Data
            data.AddLong( _Left );
            data.AddLong( _Top );
            data.AddLong( _Right );
            data.AddLong( _Bottom );

            return ( 1 );
        }
        /// <summary>
        /// Parses the data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public int ParseData( Blob data )
        {
            // The body must be exactly 16 bytes; any other length throws instead of parsing
            // partially.
            if ( data.DataLength != 16 )
            {
                throw ( new Exception( "Invalid MSOFbtChildAnchor size" ) );
            }

            _Left = data.GetLong( 0 );
            _Top = data.GetLong( 4 );
            _Right = data.GetLong( 8 );
            _Bottom = data.GetLong( 12 );

            return ( 1 );
        }
        /// <summary>
        /// Sets the child anchor.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        public void SetChildAnchor( uint left, uint top, uint right, uint bottom )
        {
            _Left = left;
            _Top = top;
            _Right = right;
            _Bottom = bottom;
        }
    }
}
