/*
 * Command button shape that reads and writes an attached macro formula along with the button's
 * text. ParseObj walks the object record's subrecords and loads the ftMacro formula into _Ftmla
 * through the object manager's formula engine. ProcessFormula later writes that same formula back.
 * Store emits the base shape data, the object record, a client textbox header and then the TXO
 * text runs, calling Flush between the parts.
 */
namespace cyvera.Core.Escher

{
    /// <summary>
    /// Command button.
    /// </summary>
    public class MSOShapeCommandButton : MSOShapeHostControl
    {
        TXORuns _TXORuns = null; // optional

        // Pushbutton - excel 2000
        private cyvera.Formula.CompiledFormula _Ftmla = null;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="hostcontrol">hostcontrol</param>
        public MSOShapeCommandButton( MSOShapeHostControl hostcontrol )
            : base( ( MSOShapeContainer ) hostcontrol )
        {
            // ParseTXO and Store both delegate to this instance, so it must exist before either of
            // them is called.
            _TXORuns = new TXORuns( objectmanager );
            // While this stays null, ProcessFormula writes no ftMacro subrecord.
            _Ftmla = null;
        }
        /// <summary>
        /// Parses TXO record
        /// </summary>
        /// <param name="datalist">continue data</param>
        /// <param name="ADecrypt">decrypting flag</param>
        /// <returns>1 - SUCCESS</returns>
        public int ParseTXO( BlobList datalist, bool ADecrypt )
        {
            return _TXORuns.Parse( datalist, ADecrypt );
        }
        /// <summary>
        /// Parses microsoft office Obj Data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>1 - SUCCESS</returns>
        public override int ParseObj( Blob data )
        {
            int datalen;
            int p;
            int n = 1;
            int i;
            int j;
            bool nc = false;

            datalen = ( int ) data.DataLength;
            p = 0;

            // Each subrecord needs a 4-byte type and size header, so the loop stops when fewer
            // than 4 bytes remain or when ftEnd is seen; n never changes, so the method returns 1
            // either way.
            while ( datalen - p >= 4 && !nc )
            {
                ushort subrecType = data.GetWord( p );
                p += 2;
                ushort size = data.GetWord( p );
                p += 2;

                switch ( subrecType )
                {
                    case ( ushort ) CmdObjSubCmds.ftEnd:
                        nc = true;
                        break;

                    case ( ushort ) CmdObjSubCmds.ftMacro:
                        // The formula bytes start 6 bytes into the subrecord body, past the 2-byte
                        // length and the 4 reserved bytes that ProcessFormula writes; i takes its
                        // length from the byte at p.
                        j = p + 6;
                        i = data.GetByte( p );
                        _Ftmla = objectmanager.formulaengine.Load( data, ref j, i, 1536 );
                        break;
                }
                // The next subrecord is found from the declared size, however many bytes Load
                // consumed.
                p += size;
            }

            return n;
        }

        private int ProcessFormula( Blob cont_data, ushort biff, ushort size, ushort formula_size )
        {
            int length = 26;

            Blob fmladata = null;
            int fmlasize = 0;
            if ( _Ftmla != null )
            {
                fmladata = objectmanager.formulaengine.GetFormulaData( XlFileFormat.xlExcel97, _Ftmla, 0, 0, 0, 0 );
                if ( fmladata != null )
                {
                    // cut off the size (len+padding) field
                    fmlasize = ( int ) fmladata.DataLength - 2;
                    // The base of 26 covers ftCmo (4-byte header plus 18-byte body) and ftEnd (4
                    // bytes). For example, 9 bytes of formula data gives fmlasize 7 and a macro
                    // body of 7+2+4=13; that is odd, so it is padded to 14, and length becomes
                    // 26+4+14=44.
                    length += 4 + fmlasize + 2 + 4;
                    if ( ( ( fmlasize + 2 + 4 ) & 1 ) == 1 )
                        length++;
                }
            }

            // PushButton_Object - excel 2000
            cont_data.AddWord( ( ushort ) 0x005D );

            cont_data.AddWord( length ); //length

            cont_data.AddWord( ( ushort ) CmdObjSubCmds.ftCmo );
            cont_data.AddWord( 0x0012 );
            cont_data.AddWord( ( ushort ) ObjectType );
            cont_data.AddWord( ObjectID );
            // Store passes ObjectOptions into this parameter.
            cont_data.AddWord( formula_size );
            for ( int n = 0; n <= 11; n++ )
                cont_data.AddByte( ( byte ) 0 ); // Reserved


            // CmdObjSubCmds.ftMacro
            if ( fmlasize > 0 )
            {
                // The body is the length word, the 4 reserved bytes and the formula, rounded up to
                // an even size.
                ushort cbDiff = ( ushort ) ( fmlasize + 2 + 4 ); //len + padding
                if ( ( cbDiff & 1 ) == 1 )
                    cbDiff++;
                cont_data.AddWord( ( ushort ) CmdObjSubCmds.ftMacro );
                cont_data.AddWord( ( ushort ) cbDiff );
                cont_data.AddWord( ( ushort ) fmlasize );

                cont_data.AddLong( 0x00 );//Reserved
                // Offset 2 skips the size field at the start of the engine's formula data.
                cont_data.CopyData( fmladata, 2, ( uint ) fmlasize ); //skip size

                if ( cbDiff != ( fmlasize + 2 + 4 ) )
                {
                    // Adds the pad byte that cbDiff, and therefore length, already counted.
                    cont_data.AddByte( ( byte ) 0x00 ); // Padding
                }
            }

            //End
            cont_data.AddWord( ( ushort ) CmdObjSubCmds.ftEnd );
            cont_data.AddWord( 0x0000 );

            return 1;
        }
        /// <summary>
        /// Gets the size of the dg.
        /// </summary>
        /// <returns>DgSize</returns>
        public override int GetDgSize()
        {
            int sz = base.GetDgSize();
            // The 8 extra bytes for the TXO record header are counted only when the base shape has
            // some size.
            if ( sz > 0 )
                sz += 8; //TXORec Header size
            return sz;
        }
        /// <summary>
        /// Store struure.
        /// </summary>
        /// <param name="data">The data block.</param>
        /// <param name="datalist">The data list.</param>
        /// <param name="AEncrypt">if set to <c>true</c> [a encrypt].</param>
        public override int Store( Blob data, BlobList datalist, bool AEncrypt )
        {
            int result = 0;
            result = base.Store( data, datalist, AEncrypt );
            Flush( data, datalist );

            // The object record must follow the flushed base data and come before the client
            // textbox header and the TXO runs.
            ProcessFormula( data, ( ushort ) ObjectType, ObjectID, ObjectOptions );

            Flush( data, datalist );
            data.AddWord( ( ushort ) 0x00EC );
            //End Record
            data.AddWord( ( ushort ) 0 );

            MSOHeader.AddHeader( data, 0, 0, MSOFbtDataType.msofbtClientTextbox, 0 );
            Flush( data, datalist );

            _TXORuns.Store( data, datalist, AEncrypt );

            return result;
        }
    }
}
