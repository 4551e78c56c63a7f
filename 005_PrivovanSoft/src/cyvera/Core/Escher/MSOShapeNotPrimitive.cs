/*
 * Shape container whose constructors all pass their arguments to MSOShapeContainer, and whose
 * Store adds one record after the base output. Store writes the base records, calls Flush, appends
 * the fixed-size record built by the private helper from the shape's ObjectType, ObjectID and
 * ObjectOptions, and calls Flush again.
 */
using System;

namespace cyvera.Core.Escher
{
	public class MSOShapeNotPrimitive : MSOShapeContainer
	{
		public MSOShapeNotPrimitive()
			: base()
		{
		} //NotPrimitive

		public MSOShapeNotPrimitive(MSOShapeContainer shapecontainer)
			: base(shapecontainer)
		{
		}

		public MSOShapeNotPrimitive(MSODrawing adrawing, MSOHeader header, Blob shapedata)
			: base(adrawing, header, shapedata)
		{
		}

		public MSOShapeNotPrimitive(MSODrawing adrawing, Byte aver, UInt16 ashapetype, UInt32 apersistent)
			: base(adrawing, aver, ashapetype, apersistent)
		{
		}

		private int EscherCreateEscherRecord_0xF11F (Blob data, UInt16 direction, UInt16 shape_id, UInt16 connector_type)
		{
			// 26 is the size after the first two words: five words (10 bytes), twelve zero bytes
			// and two zero words (4 bytes), so the whole record takes 30 bytes.
			UInt16 len = 26;
			data.AddWord(0x5D);
			data.AddWord(len);
			data.AddWord(21);
			data.AddWord(18);
			data.AddWord((UInt16)ObjectType);
			data.AddWord(ObjectID);
			data.AddWord(connector_type);

			for(int i=0; i <= 11; i++) data.AddByte(0);
			data.AddWord(0);
			data.AddWord(0);

			return 1;
		}

		public override int GetDgSize()
		{
			int result = base.GetDgSize();

			return result;
		}

		public override int Store(Blob data, BlobList datalist, bool AEncrypt)
		{
			int result = base.Store(data, datalist, AEncrypt);

			Flush(data, datalist);
			// ObjectOptions is passed as the connector type that is written after ObjectID.
			EscherCreateEscherRecord_0xF11F(data, (UInt16)ObjectType, ObjectID, ObjectOptions);
			Flush(data, datalist);

			return result;
		}
	}
}
