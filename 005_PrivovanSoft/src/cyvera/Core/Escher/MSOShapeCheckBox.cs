namespace cyvera.Core.Escher

{
	/// <summary>
	/// Check box.
	/// </summary>
	public class MSOShapeCheckBox : MSOShapeHostControl
	{
		TXORuns _TXORuns = null; // optional

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="hostcontrol">hostcontrol</param>
		public MSOShapeCheckBox(MSOShapeHostControl hostcontrol)
			: base((MSOShapeContainer)hostcontrol)
		{
			_TXORuns = new TXORuns(objectmanager);
		}
		/// <summary>
		/// Parses TXO record
		/// </summary>
		/// <param name="datalist">continue data</param>
		/// <param name="ADecrypt">decrypting flag</param>
		/// <returns>1 - SUCCESS</returns>
		public int ParseTXO(BlobList datalist, bool ADecrypt)
		{
			return _TXORuns.Parse(datalist, ADecrypt);
		}

        private int ProcessFormula(Blob cont_data, ushort biff, ushort size, ushort formula_size)
        {
            // 26 bytes: ftCmo subrecord (4-byte header plus 18-byte body) and the 4-byte ftEnd
            // subrecord. A check box writes no macro subrecord here.
            ushort length = 26;

            cont_data.AddWord((ushort)0x005D);

            cont_data.AddWord(length); //length

            cont_data.AddWord((ushort)CmdObjSubCmds.ftCmo);
            cont_data.AddWord(0x0012);
            cont_data.AddWord((ushort)ObjectType);
            cont_data.AddWord(ObjectID);
            cont_data.AddWord(formula_size);
            for ( int n = 0; n <= 11; n++ )
                cont_data.AddByte( ( byte ) 0 ); // Reserved

            //End
            cont_data.AddWord((ushort)CmdObjSubCmds.ftEnd);
            cont_data.AddWord(0x0000);

            return (1);
        }
        /// <summary>
        /// Gets the size of the dg.
        /// </summary>
        /// <returns>DgSize</returns>
        public override int GetDgSize()
        {
            int sz = base.GetDgSize();
            // Adds 8 bytes for the TXO record header only when the base reports a non-zero size.
            if (sz > 0)
                sz += 8; //TXORec Header size
            return (sz);
        }
        /// <summary>
        /// Store struure.
        /// </summary>
        /// <param name="data">The data block.</param>
        /// <param name="datalist">The data list.</param>
        /// <param name="AEncrypt">if set to <c>true</c> [a encrypt].</param>
        public override int Store(Blob data, BlobList datalist, bool AEncrypt)
        {
            int result = 0;
            result = base.Store( data, datalist, AEncrypt );
            Flush( data, datalist );

            // The order matches the command button: base shape, object record, empty 0x00EC
            // record, client textbox header, then TXO runs.
            ProcessFormula( data, ( ushort ) ObjectType, ObjectID, ObjectOptions );

            Flush( data, datalist );
            data.AddWord( ( ushort ) 0x00EC );
            //End Record
            data.AddWord( ( ushort ) 0 );

            MSOHeader.AddHeader( data, 0, 0, MSOFbtDataType.msofbtClientTextbox, 0 );
            Flush( data, datalist );

            _TXORuns.Store( data, datalist, AEncrypt );

            return (result);
        }
	}
}
