/*
 * Reads and writes the workbook's drawing group. On disk this is BIFF record 0xEB, whose payload
 * is one container record of type 0xF000. That container holds a Dgg record, an optional picture
 * store, an Opt record and a fixed trailing record built in the constructor. Parse walks the
 * container's child headers and passes each known record type to the matching part, while Store
 * recomputes Size and writes the same parts in a fixed order through a BiffWriter. Per-index font
 * usage counts are kept alongside for other code to query, and font save indexes come from the
 * delegate given at construction.
 */
using System;
using System.Collections;

namespace cyvera.Core.Escher
{
	/// <summary>
	/// Holds a pair of 32-bit values as one 8-byte entry; Parse and AddData handle them in the same
	/// order, DgId first.
	/// </summary>
	public class MSOFbtDGGItem
	{
		#region Fields

		private uint FDgId;
		private uint FSpidCur;

		#endregion

		#region Constructor

		/// <param name="ADgId"></param>
		public MSOFbtDGGItem(ushort ADgId)
		{
			FDgId = ADgId;
			FSpidCur = 0;
		}

		#endregion

		#region Methods

		/// <param name="data"></param>
		/// <param name="offset"></param>
		public int Parse(Blob data, uint offset)
		{
			// Reads two consecutive 32-bit values, so the entry spans offset to offset+8; the
			// method always returns 1.
			FDgId = data.GetLong(offset);
			FSpidCur = (data.GetLong(offset + 4));
			return 1;
		}

		/// <param name="data"></param>
		public int AddData(Blob data)
		{
			// Appends the values in the order Parse reads them, so a parsed item written back
			// yields the same 8 bytes.
			data.AddLong(FDgId);
			data.AddLong(FSpidCur);
			return 1;
		}

		#endregion

		#region Properties

		public uint DgId
		{
			get { return FDgId; }
		}

		public uint SpidCur
		{
			get { return FSpidCur; }
			set { FSpidCur = value; }
		}

		#endregion

	}

	public class MSODrawingGroup
	{
		#region Fields

		private const int MSODrawingGroupBiff = 0xEB;
		private MSOFbtOpt _Opt;
		private MSOFbtDGG _Dgg;
		internal MSOPictureList _Pictures;
		private MSOFbtUnknown _UnknownData;
		private Hashtable fntsUsage;
		private getfontsaveindex _gfntsi;

		#endregion

		#region Constructor

		public MSODrawingGroup(getfontsaveindex gfntsi)
		{
            _Pictures = new MSOPictureList();
            _Dgg = new MSOFbtDGG();
			_Opt = new MSOFbtOpt();
			_UnknownData = new MSOFbtUnknown();
			_gfntsi = gfntsi;
			// The header length 0x10 matches the four 32-bit values appended below (4 × 4 = 16
			// bytes).
			_UnknownData.Header = new MSOHeader(0,0x4,0xF11E,0x00000010);
			Blob datablob = new Blob(16);
			datablob.AddLong(0x0800000D);
			datablob.AddLong(0x0800000C);
			datablob.AddLong(0x08000017);
			datablob.AddLong(0x100000F7);
			_UnknownData.Data = datablob;
            fntsUsage = new Hashtable();
		}
		#endregion

		#region Properties

		public MSOFbtOpt Opt
		{
			get 
			{
				if (_Opt == null)
				{
					_Opt = new MSOFbtOpt();
				}
				return _Opt; 
			}
		}

		public int Size
		{
			get
			{
				// Starts at 8 for the outer container header written by Store, then adds each
				// part's own size.
				int size = 0x8;
				size += Dgg.Size;
				size += Pictures.Size;
				size += Opt.Size;
				size += _UnknownData.Size;
				return size;
			}
		}

		public MSOFbtDGG Dgg
		{
			get { return _Dgg; }
		}

		public MSOPictureList Pictures
		{
			get { return _Pictures; }
		}

		#endregion

		#region Methods

		public void Clear()
		{
            _Pictures = new MSOPictureList();
			_Dgg = new MSOFbtDGG();
			_Opt = new MSOFbtOpt();
            // Resets only the parts and the font counts; the fixed trailing record and the font
            // index delegate are kept.
            fntsUsage = new Hashtable();
		}

        public void PrepareStore()
        {
            // Replaces only the Dgg part before storing; pictures, Opt and font counts stay as
            // they are.
            _Dgg = new MSOFbtDGG();
        }

        internal void USEDMSODGG(UInt16 drawingId)
        {
            Dgg.USEDMSODGG(drawingId);
        }

		/// <param name="datalist"></param>
        public int Store(BlobList datalist, int BiffRecSize)
        {
            int ret = 1;
			BiffWriter w = new BiffWriter(datalist, BiffRecSize);
			int size = Size;
			w.StartNewBiff(MSODrawingGroupBiff, size);
			Blob datablob = new Blob(0x8);
			// The outer header length is size - 8 because Size includes this 8-byte header itself.
			MSOHeader.AddHeader(datablob, 15, 0, 0xF000, (uint)(size - 8));
			w.AddData(datablob);
			w.AddData(Dgg.GetData());
			// The picture store is written only when it holds pictures, with the picture count in
			// the header's instance field; its length likewise excludes its own 8-byte header.
			if(this.Pictures.Count > 0)
			{
				size = this.Pictures.Size;
				datablob = new Blob(0x8);
				MSOHeader.AddHeader(datablob, 15, this.Pictures.Count, 0xF001, (uint)(size - 8));
				w.AddData(datablob);
				for(int i = 0;i < this.Pictures.Count; i++)
				{
					datablob = Pictures[i].GetData();
					w.AddData(datablob);
                

                    w.AddData(null);
				}

			}
			datablob = Opt.GetData();
			w.AddData(datablob);
			w.AddData(_UnknownData.GetData());
			w.Flush();
			w = null;
			return ret;
        }

		/// <param name="datalist"></param>
		public int Parse(BlobList datalist)
		{
			uint offset = 0;
			int ret = 1;
			MSOHeader header = new MSOHeader(datalist,ref offset);
			// A stream that does not start with type 0xF000 is left unread and reported as success
			// (1).
			if(header.Fbt != 0xF000)
				return ret;
			uint len = header.Length;
			while(len > 0)
			{	
				// Each child costs 8 header bytes plus its body. For example, an outer length of
				// 40 with one child of body 32 drops to 32 after the header and to 0 after the
				// body, which ends the loop.
				if (len < 8)
					throw new Exception("length < header.Length");
				len -= 8;
				header = new MSOHeader(datalist,ref offset);
				switch(header.Fbt)
				{
					// A picture store result other than 1 throws. For other types, a result other
					// than 1 ends the loop after offset has moved. Unknown types are skipped by
					// the offset step below.
					case 0xF001:
						ret = _Pictures.Parse(datalist,offset,header.Length);
						if (ret == 1)
						{
							break;
						}
						else
						{
							throw new Exception("Pictures parse error");
						}
					case 0xF006:
						ret = _Dgg.Parse(header,datalist,offset,header.Length);
						break;
					case 0xF00B:
						ret = Opt.Parse(header,datalist,offset,header.Length);
						break;
				}
				if (len < header.Length)
					throw new Exception("length < Header.Length");
				len -= header.Length;
				// After the header read, offset points at the child's body, so adding the body
				// length moves it to the next child header.
				offset += header.Length;
				if(ret != 1)
					break;
			}
			return ret;
        }

        internal void AddFontUsage(int fontindex)
        {
            // Counts calls per index: two calls for index 3 store 2, and FontIsUsed(3) then
            // returns true. An index that was never added reads null and reports false.
            object value = fntsUsage[fontindex];
            if (value == null)
            {
                fntsUsage[fontindex] = 1;
            }
            else
            {
                fntsUsage[fontindex] = ((int)value + 1);
            }
        }

		/// <param name="fontindex"></param>
		public bool FontIsUsed(int fontindex)
		{
			object value = fntsUsage[fontindex];
			bool ret = false;
			if(value != null)
				ret = ((int)value > 0);
			return ret;
		}

        public int getfontsaveindex(int fontindex)
		{
            return _gfntsi(fontindex);
        }

        #endregion
    }
}
