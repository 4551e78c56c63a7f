/*
 * Represents one drawing shape as a set of record parts: a shape record (Sp), a primary and an
 * optional tertiary property table, and a child or a client anchor, plus an object type, id and
 * options that ParseObj reads. Parts are built from given values, parsed from a header and blob,
 * or taken over from another container through MoveFrom. The Opt, TerOpt and anchor getters create
 * empty parts on first read, so reading them changes what Store writes. Store writes a length
 * taken from Size, which goes through the virtual GetDgSize to CalculateSize, so sizing and
 * writing must list the same parts.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace cyvera.Core.Escher
{
	public class MSOShapeContainer
	{
		private MSOFbtSp mSOFbtSp;
		private MSOFbtOpt mSOFbtOpt;
		private MSOFbtOpt mSOFbtTertiaryOpt;
		private MSOFbtClientAnchor mSOFbtClientAnchor;
		private MSOFbtChildAnchor mSOFbtChildAnchor;
		private ushort iObjectId;
		private ushort iObjectType;
		private ushort iObjectOptions;
		private double dWidth;
		private double dHeight;
		/// <summary>
		/// Used for new object ids, for registering parsed ids and for custom colours; it is null
		/// after the parameterless constructor or after this container has been moved from.
		/// </summary>
		internal MSODrawing mSODrawing;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MSOShapeContainer()
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MSOShapeContainer(MSODrawing adrawing, byte aver, ushort ashapetype, uint apersistent)
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
			mSOFbtSp = new MSOFbtSp(aver, ashapetype, apersistent);
			mSOFbtOpt = null;
			mSOFbtTertiaryOpt = null;
			mSOFbtClientAnchor = null;
			mSOFbtChildAnchor = null;
			mSODrawing = adrawing;
			// The id comes from the drawing, cut to 16 bits; the parse constructor leaves it 0
			// until ParseObj reads one.
			iObjectId = (ushort)mSODrawing.d5bnUVm1SO();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MSOShapeContainer(MSODrawing adrawing, MSOHeader header, Blob shapedata)
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
			mSOFbtSp = new MSOFbtSp(header, shapedata);
			mSOFbtOpt = null;
			mSOFbtTertiaryOpt = null;
			mSOFbtClientAnchor = null;
			mSOFbtChildAnchor = null;
			mSODrawing = adrawing;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MSOShapeContainer(MSOShapeContainer shapecontainer)
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
			MoveFrom(shapecontainer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MoveFrom(MSOShapeContainer a)
		{
			if (FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(60))
			{
				return;
			}
			mSOFbtSp = a.mSOFbtSp;
			mSOFbtOpt = a.mSOFbtOpt;
			mSOFbtTertiaryOpt = a.mSOFbtTertiaryOpt;
			mSOFbtClientAnchor = a.mSOFbtClientAnchor;
			mSOFbtChildAnchor = a.mSOFbtChildAnchor;
			iObjectType = a.iObjectType;
			iObjectId = a.iObjectId;
			iObjectOptions = a.iObjectOptions;
			dWidth = a.dWidth;
			dHeight = a.dHeight;
			mSODrawing = a.mSODrawing;
			a.mSOFbtSp = null;
			a.mSOFbtOpt = null;
			a.mSOFbtTertiaryOpt = null;
			a.mSOFbtClientAnchor = null;
			a.mSOFbtChildAnchor = null;
			a.iObjectId = 0;
			a.mSODrawing = null;
		}

		public ushort ObjectOptions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return iObjectOptions;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				iObjectOptions = value;
			}
		}

		public ushort ObjectId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return iObjectId;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SpParse(MSOHeader header, Blob shapedata)
		{
			mSOFbtSp = new MSOFbtSp(header, shapedata);
		}

		public int ObjectType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return iObjectType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Values are cut to 16 bits, so 70000 is stored as 4464.
				iObjectType = (ushort)value;
			}
		}

		public MSOFbtOpt Opt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Creating an empty table on first read means Store and CalculateSize always
				// include an Opt table.
				return mSOFbtOpt ?? (mSOFbtOpt = new MSOFbtOpt());
			}
		}

		public MSOFbtOpt TerOpt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Store writes the tertiary table only when the field is set, which any read of
				// TerOpt causes.
				return mSOFbtTertiaryOpt ?? (mSOFbtTertiaryOpt = new MSOFbtOpt());
			}
		}

		/// <summary>
		/// Tests the field, since reading ChildAnchor would create an anchor and make this true;
		/// HasClientAnchor works the same way.
		/// </summary>
		public bool HasChildAnchor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mSOFbtChildAnchor != null;
			}
		}

		public bool HasClientAnchor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mSOFbtClientAnchor != null;
			}
		}

		public MSOFbtClientAnchor ClientAnchor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mSOFbtClientAnchor ?? (mSOFbtClientAnchor = new MSOFbtClientAnchor());
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mSOFbtClientAnchor = value;
			}
		}

		public MSOFbtChildAnchor ChildAnchor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mSOFbtChildAnchor ?? (mSOFbtChildAnchor = new MSOFbtChildAnchor());
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mSOFbtChildAnchor = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool GetVisible()
		{
			// Visible when bit value 2 of property 959 is clear; reading it also creates Opt if
			// absent.
			return (Opt.GetLongValue(959) & 2u) == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void SetVisible(bool value)
		{
			// Clears bit value 2 and sets it again only to hide, keeping other bits: 0x0A with
			// value true becomes 0x08, and 0x08 with false becomes 0x0A.
			uint num = Opt.GetLongValue(959);
			num &= 0xFFFFFFFD;
			if (!value)
			{
				num |= 2u;
			}
			Opt.SetLongValue(959, num);
		}

		public bool Visible
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetVisible();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetVisible(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Color GetCustomColor(int ColorIndex)
		{
			if (mSODrawing != null)
			{
				return mSODrawing.GetCustomColor(ColorIndex);
			}
			// Without a drawing the result has ARGB value 0, which is fully transparent black.
			return Color.FromArgb(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Flush(Blob data, BlobList datalist)
		{
			// Writes the length minus the 4-byte record start into the word at offset 2, appends
			// the blob and resets it; 100 bytes gives 96. An empty blob is left alone, so no empty
			// record is appended.
			if (data.DataLength > 0)
			{
				data.SetWord((ushort)(data.DataLength - 4), 2u);
				datalist.Append(data);
				data.Reset();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int Store(Blob data, BlobList datalist, bool AEncrypt)
		{
			if (!FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(64))
			{
				// A size of zero or less writes nothing, yet still returns 1.
				int num = Size;
				if (num <= 0)
				{
					return 1;
				}
				// An empty blob first gets a 4-byte record start of type 236 with a zero length,
				// the same word Flush overwrites at offset 2.
				if (data.DataLength == 0)
				{
					data.AddWord(236);
					data.AddWord(0);
				}
				// The container length leaves out its own 8-byte header: Sp 16, Opt 30, no
				// tertiary table and a 26-byte anchor give Size 8+16+30+8+26 = 88 and a written
				// length of 80.
				num -= 8;
				MSOHeader.AddHeader(data, 15, 0, 61444, (uint)num);
				Sp.AddData(data);
			}
			Opt.AddData(data);
			if (mSOFbtTertiaryOpt != null)
			{
				mSOFbtTertiaryOpt.AddData(data);
			}
			// Exactly one anchor is written, the child anchor when present, else the client
			// anchor, created empty if needed; AnchorSize makes the same choice so the length
			// matches.
			if (mSOFbtChildAnchor == null)
			{
				ClientAnchor.AddData(data);
			}
			else
			{
				mSOFbtChildAnchor.AddData(data);
			}
			// Closes the container with an empty record of type 61457, counted by the second
			// 8-byte term in CalculateSize.
			MSOHeader.AddHeader(data, 0, 0, 61457, 0u);
			return 1;
		}

		public int AnchorSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (HasChildAnchor)
				{
					return ChildAnchor.Size;
				}
				return ClientAnchor.Size;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int CalculateSize()
		{
			// Sp must be set before sizing; Opt is always counted because its getter creates one,
			// the tertiary table only when present.
			int size = (int)(8L + Sp.Size + Opt.Size + ((mSOFbtTertiaryOpt == null) ? 0 : mSOFbtTertiaryOpt.Size) + 8L);
			size += AnchorSize;
			return size;
		}

		/// <summary>
		/// Size, GetDataSize and Store all reach CalculateSize through this virtual method, so an
		/// override changes the length Store writes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int GetDgSize()
		{
			return CalculateSize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int GetDataSize()
		{
			return GetDgSize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int ParseObj(Blob data)
		{
			if (FDJemQnyZirR0JPa4m8.GVdrdYnsNmM9AG71m3P.raBsL9pCxDW(68))
			{
				return 0;
			}
			int length = (int)data.DataLength;
			int position = 0;
			// Stays -1 unless a type 21 record is found, so callers can tell whether object data
			// was read.
			int result = -1;
			bool done = false;
			// Walks records made of a 2-byte type and a 2-byte size until fewer than 4 bytes
			// remain or a type 0 record appears; for bytes 21,18, then 18 body bytes, then 0,0,
			// the fields are read at offsets 4, 6 and 8 and the loop stops at offset 26.
			while (length - position >= 4 && !done)
			{
				ushort recordType = data.GetWord(position);
				position += 2;
				ushort recordSize = data.GetWord(position);
				position += 2;
				if (recordType == 0)
				{
					done = true;
				}
				else if (recordType == 21)
				{
					// A type 21 record holds object type, id and options in its first three words;
					// the id goes to the drawing, which must be set, and a later type 21 record
					// overwrites an earlier one.
					iObjectType = data.GetWord(position);
					iObjectId = data.GetWord(position + 2);
					mSODrawing.An3naixc5e(iObjectId);
					iObjectOptions = data.GetWord(position + 4);
					result = 1;
				}
				position += recordSize;
			}
			return result;
		}

		public int Size
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetDgSize();
			}
		}

		public MSOFbtSp Sp
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mSOFbtSp;
			}
		}

		/// <summary>
		/// Same field as ObjectId, but settable.
		/// </summary>
		public ushort ObjectID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return iObjectId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				iObjectId = value;
			}
		}

		public double Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dWidth;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dWidth = value;
			}
		}

		public double Height
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dHeight;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dHeight = value;
			}
		}
	}
}
