/*
 * Writes a check-box host control as the base shape data, then a fixed object record, a short
 * drawing fragment, and the text runs. ParseTXO loads those runs into the TXORuns built in the
 * constructor on the base class's _drawing, and Store writes the same instance back out.
 */
namespace cyvera.Core.Escher
{
    internal class MSOShapeCheckBox : MSOShapeHostControl
    {
        private TXORuns _textRuns;

        public MSOShapeCheckBox(MSOShapeHostControl control)
            : base((MSOShapeContainer)control)
        {
            _textRuns = new TXORuns(_drawing);
        }

        public int ParseTXO(BlobList list, bool flag)
        {
            return _textRuns.Parse(list, flag);
        }

        private int WriteObjRecord(Blob data, ushort objectType, ushort objectId, ushort options)
        {
            data.AddWord(93);
            data.AddWord(26);
            data.AddWord(21);
            data.AddWord(18);
            data.AddWord(ObjectType);
            data.AddWord(ObjectID);
            data.AddWord(options);
            // Twelve zero bytes follow the option word, because the loop bound 11 is inclusive.
            for (int i = 0; i <= 11; i++)
            {
                data.AddByte(0);
            }
            data.AddWord(0);
            data.AddWord(0);
            return 1;
        }

        public override int GetDgSize()
        {
            int size = base.GetDgSize();
            // Eight bytes are added only when the base shape reports a positive size, so a zero or
            // negative size is returned unchanged.
            if (size > 0)
            {
                size += 8;
            }
            return size;
        }

        public override int Store(Blob data, BlobList list, bool flag)
        {
            int result = base.Store(data, list, flag);
            Flush(data, list);
            WriteObjRecord(data, (ushort)ObjectType, ObjectID, ObjectOptions);
            Flush(data, list);
            data.AddWord(236);
            data.AddWord(0);
            MSOHeader.AddHeader(data, 0, 0, 61453, 0u);
            Flush(data, list);
            _textRuns.Store(data, list, flag);
            return result;
        }
    }
}
