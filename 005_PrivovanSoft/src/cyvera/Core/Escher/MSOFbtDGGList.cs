/*
 * Holds a list of 8-byte items read from a byte range of a BlobList. Parse splits that range into
 * items and appends them in order. AddData passes one Blob to each item in turn. Size reports the
 * item count times 8.
 */
using System;
using System.Collections;

namespace cyvera.Core.Escher 
{
    public class MSOFbtDGGList : Object
    {        
        private ArrayList m_cluster;

        public MSOFbtDGGList()
        {
            m_cluster = new ArrayList();
        }

        public int Count
        {
            get{ return m_cluster.Count; }
        }

        /// <summary>
        /// Byte size of the list: each item takes 8 bytes, so 3 items give 24.
        /// </summary>
        private int countInMS()
        {
            return Count * 8;
        }

        public MSOFbtDGGItem this[int index]
        {
            get{ return m_cluster[index] as MSOFbtDGGItem; }
        }

        public int AddData( Blob data )
        {
            for ( int i = 0; i < Count; i++ )
            {
                this[i].AddData( data );
            }
            
            return 1;
        }

        public void Add( MSOFbtDGGItem item )
        {
            m_cluster.Add( item );
        }

        public void Delete( int index )
        {
            // Out-of-range indexes are ignored rather than throwing.
            if ( index >= 0 && index < m_cluster.Count )
            {
                m_cluster.RemoveAt( index );
            }
        }      

        public int Parse( BlobList datalist, uint offset, uint datalength )
        {
            // A zero length reads nothing and leaves the list unchanged.
            if ( datalength > 0 )
            {
                Blob data;
                datalist.GetData( offset, datalength, out data );
                // Any remainder below 8 bytes is dropped: a 20-byte range yields 2 items at
                // offsets 0 and 8, leaving 4 bytes unread.
                int itemCount = ( int )datalength / 8;
                for ( int i = 0; i < itemCount; i++ )
                {
                    MSOFbtDGGItem item = new MSOFbtDGGItem( 0 );
                    item.Parse( data, ( uint )( i * 8 ) );
                    this.Add( item );
                }
                data = null;
            }
            return 1;
        }        

        public int Size
        {
            get{ return countInMS(); }
        }
    }
}
