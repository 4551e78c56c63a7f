/*
 * Writes a group box control as a shape followed by its text. The constructor always creates txo,
 * so ParseTXO and Store can use it without a null check. Store writes the base shape, the object
 * record, a drawing block and then the text runs, with a Flush between parts. GetDgSize adds room
 * for the text part whenever the base size is nonzero.
 */
using System;


namespace cyvera.Core.Escher
{
    /// <summary>
    /// This class implements Group box shape.
    /// </summary>
    public class MSOShapeGroupBox : MSOShapeHostControl
    {
        private TXORuns txo;
        private ushort style;
        private bool passwd;
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public MSOShapeGroupBox(MSOShapeHostControl hostcontrol)
            : base((MSOShapeContainer)hostcontrol)
        {

            // Created here so that txo is never null for ParseTXO, Store or GetDgSize.
            txo = new TXORuns(worksheet);
        }
        #endregion

        #region ParseTXO()
        /// <summary>
        /// Parse TXO from blob list datalist.
        /// </summary>
        public int ParseTXO(BlobList datalist, bool ADecrypt)
        {
            return txo.Parse(datalist, ADecrypt);
        }
        #endregion
        #region WriteHostControl(...)
        private int WriteHostControl(Blob a, ushort type, ushort id, ushort options)
        {
            // The 36 bytes are: 22 for the fixed part (two words, type, id, options, 12 zeros), 8
            // for the style sub-record, 4 for the passwd words and a final 2-byte terminator.
            ushort length = 36;
            a.AddWord((ushort)Biff8RecordType.mso_drawingobject);
            a.AddWord(length);
            a.AddWord(21);
            a.AddWord(18);
            a.AddWord((ushort)this.ObjectType);
            a.AddWord(ObjectID);
            a.AddWord(options);
            for (long i = 0; i <= 11; i++)
            {
                a.AddByte(0);
            }
            // xlCmdOptions:

            // xlGroupBoxStyle
            a.AddWord(0x0F);
            // The declared size 6 covers this sub-record's body: style and the zero word, followed
            // by the passwd word.
            a.AddWord(6);
            a.AddWord(style);
            a.AddWord(0);

            // xlGroupBoxPasswd

            a.AddWord((UInt16)(passwd ? 1 : 0));
            a.AddWord(0);

            a.AddWord(0);

            return 1;
        }
        #endregion

        #region GetDgSize()
        /// <summary>
        /// Calculates MSODF data size for the current MSOShapeGroupBox.
        /// </summary>
        /// <returns>Size.</returns>
        public override int GetDgSize()
        {
            int size = base.GetDgSize();
            // Unlike the AutoShape, the 8 bytes are always added here, because txo always exists
            // and Store always writes the text block.
            if (size > 0) size += 8;
            return size;
        }
        #endregion
        #region Store(Blob data, BlobList datalist)
        /// <summary>
        /// Save MSODF data to blob data.
        /// </summary>
        /// <param name="data">Output blob.</param>
        /// <param name="datalist">List of blobs.</param>
        /// <returns>OK.</returns>
        public override int Store(Blob data, BlobList datalist, bool AEncrypt)
        {
            int res = base.Store(data, datalist, AEncrypt);

            Flush(data, datalist);
            // Clear Flush
            WriteHostControl(data, (ushort)this.ObjectType, ObjectID, this.ObjectOptions);
            //  HostControl record
            Flush(data, datalist);

            // This block is written unconditionally, so it matches the unconditional 8 added in
            // GetDgSize.
            data.AddWord((UInt16)0xEC);
            data.AddWord(0);
            MSOHeader.AddHeader(data, 0x00, 0x00, 0xF00D, 0);


            Flush(data, datalist);


            // TXO
            txo.Store(data, datalist, AEncrypt);
            return res;
        }
        #endregion
    }
}
