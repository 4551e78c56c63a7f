/*
 * Reads and writes picture records and property tables in a binary drawing stream, and loads
 * images from streams. MSOPicture holds one image's raw bytes, a 16-byte digest, a UTF-16 name
 * and, for metafiles, a header. It writes these as an 8-byte header, an FBSE block, the name, a
 * second header, a 16-byte id, either a 34-byte metafile header or one byte, and then the image
 * bytes; Parse reads the same layout back. MSOHeader packs version, instance and type into one
 * 32-bit word plus a length. MSOFbtOpt keeps items keyed by Pid and writes their fixed parts
 * before their extra data.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace cyvera.Core.Escher
{
	/// <summary>
	/// One picture entry. Size and GetData must agree byte for byte: GetData allocates a Blob of
	/// Size and fills it exactly.
	/// </summary>
	public class MSOPicture
	{
		/// <summary>
		/// Raw image bytes as loaded or parsed; when null, only the headers and ids are written.
		/// </summary>
		internal Blob BlipData = null;
		private MSOBlipType blipType;
		private uint refCount;
		/// <summary>
		/// Sixteen-byte digest of BlipData, written as the id of every non-metafile picture and
		/// shown as text by HashKey.
		/// </summary>
		private byte[] hash;
		private uint blipId;
		private string name;
		private string description;
		/// <summary>
		/// Holds the EMF id and the 34-byte header that WMF and EMF pictures carry before their
		/// data.
		/// </summary>
		private FBSEWMF metafileHeader = new FBSEWMF();

		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public MSOPicture()
		{
			name = string.Empty;
			description = string.Empty;
			
			hash = new byte[16];
		}

		public uint BlipID
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return blipId;
			}
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             set
			{
				blipId = value;
			}
		}

		public MSOBlipType PictureType
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return blipType;
			}
		}

		internal string Description
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return description;
			}
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             set
			{
				description = value;
			}
		}

		public uint RefCount
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return refCount;
			}
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             set
			{
				refCount = value;
			}
		}

		/// <summary>
		/// Builds the full serialized record, subtracting each written part from num so that each
		/// header length counts only the bytes that follow it; returns null when Size is not
		/// positive.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public Blob GetData()
		{
			int num = Size;
			if (num <= 0)
			{
				return null;
			}
			Blob blob = new Blob(num);
			// The outer header's length excludes its own 8 bytes.
			num = num - 8;
			MSOHeader.AddHeader(blob, 2, (int)blipType, 61447, (uint)num);
			FBSE fbse = new FBSE();
			// After removing the FBSE block and the name bytes, num is the size of the inner
			// record including its 8-byte header, which Parse checks as Length + 8.
			num = num - FBSE.DataSize;
			fbse.NameLength = (byte)(name.Length * 2);
			num = num - name.Length * 2;
			fbse.PictureType = PictureType;
			fbse.RefCount = RefCount;
			fbse.Size = (uint)num;
			// EMF pictures use the metafile id in place of the digest; a zero type leaves the FBSE
			// id untouched.
			if (PictureType != 0)
			{
				if (PictureType == MSOBlipType.msoblipEMF)
				{
					for (int i = 0; i < 16; i++)
					{
						fbse.RGBUID[i] = metafileHeader.Uid[i];
					}
				}
				else
				{
					fbse.SetHash(hash);
				}
			}
			fbse.AddData(blob);
			byte[] nameBytes = Encoding.Unicode.GetBytes(name);
			blob.AddBytes(nameBytes, 0, nameBytes.Length);
			fbse = null;
			// A picture with no type ends after the name, matching GetSize.
			if (PictureType == 0)
			{
				return blob;
			}
			// The inner header carries the type-specific instance and the type number offset from
			// 61464, which Parse checks in the same way.
			num = num - 8;
			MSOHeader.AddHeader(blob, 0, (int)GetBlipInstance(), 61464 + (int)PictureType, (uint)num);
			if (PictureType == MSOBlipType.msoblipEMF)
			{
				for (int j = 0; j < 16; j++)
				{
					blob.AddByte(metafileHeader.Uid[j]);
				}
			}
			else
			{
				blob.AddBytes(hash, 0, 16);
			}
			// Metafiles get eight 4-byte fields plus two bytes (34 bytes), and other types get one
			// zero byte, as GetSize and Parse expect.
			if (PictureType == MSOBlipType.msoblipWMF || PictureType == MSOBlipType.msoblipEMF)
			{
				description = "xxxx";
				blob.AddLong((int)metafileHeader.UncompressedSize);
				blob.AddLong((int)metafileHeader.BoundsLeft);
				blob.AddLong((int)metafileHeader.BoundsTop);
				blob.AddLong((int)metafileHeader.BoundsRight);
				blob.AddLong((int)metafileHeader.BoundsBottom);
				blob.AddLong(metafileHeader.SizeX);
				blob.AddLong(metafileHeader.SizeY);
				blob.AddLong((int)metafileHeader.SavedSize);
				blob.AddByte(metafileHeader.Compression);
				blob.AddByte(metafileHeader.Filter);
			}
			else
			{
				blob.AddByte(0);
			}
			if (BlipData != null)
			{
				blob.CopyData(BlipData);
			}
			return blob;
		}

		/// <summary>
		/// Replaces hash with the MD4 digest of the first DataLength bytes of BlipData, so BlipData
		/// must be set first.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private void ComputeHash()
		{
			cyvera.Encryption.MD4Hash md4 = new cyvera.Encryption.MD4Hash();
			md4.Init();
			md4.Update(BlipData.Buff, (int)BlipData.DataLength);
			md4.MDFinal(hash);
		}

		/// <summary>
		/// Adds up what GetData writes. Example: a 1000-byte PNG with no name gives 8 +
		/// FBSE.DataSize + 8 + 16 + 1 + 1000.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private int GetSize()
		{
			int size = 8;
			size += FBSE.DataSize;
			if (name != null && name != string.Empty)
			{
				size += name.Length * 2;
			}
			if (blipType == 0)
			{
				return size;
			}
			size += 8;
			size += 16;
			// This one byte plus the 33 below makes the 34-byte metafile header, and it is the
			// single padding byte for other types.
			size++;
			
			if (blipType == MSOBlipType.msoblipWMF || blipType == MSOBlipType.msoblipEMF)
			{
				size += 33;
			}
			if (BlipData != null)
			{
				
				size += (int)BlipData.DataLength;
			}
			return size;
		}

		public int Size
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return GetSize();
			}
		}

		/// <summary>
		/// Instance value for the inner header of each known type; any other type gets 0.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private ushort GetBlipInstance()
		{
			switch (blipType)
			{
				case MSOBlipType.msoblipEMF:
					return 980;
				case MSOBlipType.msoblipWMF:
					return 534;
				case MSOBlipType.msoblipPICT:
					return 1346;
				case MSOBlipType.msoblipJPEG:
					return 1130;
				case MSOBlipType.msoblipPNG:
					return 1760;
				case MSOBlipType.msoblipDIB:
					return 1960;
			}
			return 0;
		}
		/// <summary>
		/// Renders the 16 digest bytes as 32 lowercase hex characters, or an empty string when hash
		/// is null.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private string GetHashKey()
		{
			StringBuilder stringBuilder = new StringBuilder(32);
			if (hash != null)
			{
				for (int i = 0; i < 16; i++)
				{
					stringBuilder.AppendFormat("{0:x2}", hash[i]);
				}
			}
			return stringBuilder.ToString();
		}
		public string HashKey
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return GetHashKey();
			}
		}
		/// <summary>
		/// Matches a lowercased extension without its dot, so "JPG" gives JPEG but ".jpg" gives
		/// UNKNOWN; an empty string gives ERROR.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private MSOBlipType GetBlipType(string extension)
		{
			if (extension == string.Empty)
			{
				return MSOBlipType.msoblipERROR;
			}
			extension = extension.ToLower();
			if (extension.Equals("jpg"))
			{
				return MSOBlipType.msoblipJPEG;
			}
			if (extension.Equals("jpeg"))
			{
				return MSOBlipType.msoblipJPEG;
			}
			if (extension.Equals("emf"))
			{
				return MSOBlipType.msoblipEMF;
			}
			if (extension.Equals("wmf"))
			{
				return MSOBlipType.msoblipWMF;
			}
			if (extension.Equals("pict"))
			{
				return MSOBlipType.msoblipPICT;
			}
			if (extension.Equals("png"))
			{
				return MSOBlipType.msoblipPNG;
			}
			if (extension.Equals("bmp"))
			{
				return MSOBlipType.msoblipDIB;
			}
			return MSOBlipType.msoblipUNKNOWN;
		}

		/// <summary>
		/// Reads a picture record starting at offset and returns 1 on success or -1 on failure. num
		/// works as a status: each stage runs only while it is 1, and 2 marks a typeless entry that
		/// ends early but still counts as success.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public int Parse(MSOHeader header, BlobList datalist, uint offset)
		{
			int num = 1;
			int num2 = 0;
			FBSE fBSE = null;
			MSOHeader mSOHeader = null;
			// The outer header must carry the same type number that GetData writes.
			if (header.Fbt != 61447L)
			{
				num = -1;
			}
			if (num == 1)
			{
				fBSE = new FBSE();
				num = fBSE.Parse(datalist, ref offset, header.Length);
			}
			// The name length from FBSE is passed straight to GetWideString, and offset moves past
			// the bytes it consumed.
			if (num == 1 && fBSE.NameLength > 0)
			{
				uint currPos = default(uint);
				
				num = datalist.GetWideString(offset, fBSE.NameLength, out name, out currPos);
				offset += currPos;
			}
			if (num == 1)
			{
				
				refCount = fBSE.RefCount;
				
				blipType = fBSE.PictureType;
				// A zero type has no inner record to read.
				if (blipType == 0)
				{
					num = 2;
				}
			}
			if (num == 1)
			{
				mSOHeader = new MSOHeader(datalist, ref offset);
				// The inner type must equal 61464 plus the picture type and lie within 61464 to
				// 61719.
				if (mSOHeader.Fbt != 61464L + (int)blipType)
				{
					num = -1;
				}
				if (mSOHeader.Fbt < 61464L || mSOHeader.Fbt > 61719L)
				{
					num = -1;
				}
			}
			if (num == 1)
			{
				num = datalist.CopyData(offset, 16u, hash);
				if (blipType == MSOBlipType.msoblipEMF)
				{
					Buffer.BlockCopy(hash, 0, metafileHeader.Uid, 0, 16);
				}
				offset += 16u;
				// The size stored in FBSE must equal the inner record's length plus its 8-byte
				// header.
				if (fBSE.Size != mSOHeader.Length + 8u)
				{
					num = -1;
				}
			}
			// Maps 2 back to 1 and any other failure code to -1.
			if (num != 1)
			{
				if (num == 2)
				{
					num = 1;
				}
				else
				{
					num = -1;
				}
				return num;
			}
			// Types other than JPEG, PNG, DIB, WMF and EMF succeed here without reading any image
			// data.
			if (blipType != MSOBlipType.msoblipJPEG && blipType != MSOBlipType.msoblipPNG && blipType != MSOBlipType.msoblipDIB && blipType != MSOBlipType.msoblipWMF && blipType != MSOBlipType.msoblipEMF)
			{
				return num;
			}
			// num2 counts the bytes between the id and the image data: one byte for bitmap types,
			// 34 for metafiles.
			if (blipType != MSOBlipType.msoblipWMF && blipType != MSOBlipType.msoblipEMF)
			{
				offset++;
				num2 = 1;
			}
			else
			{
				// GetData does not move offset, so each field read from data advances it by hand
				// to a total of 34.
				num2 = 34;
				Blob data;
				num = datalist.GetData(offset, (uint)num2, out data);
				if (num == 1)
				{
					metafileHeader.UncompressedSize = (ushort)data.GetLong(0u);
					offset += 4u;
					metafileHeader.BoundsLeft = (short)data.GetLong(4u);
					offset += 4u;
					metafileHeader.BoundsTop = (short)data.GetLong(8u);
					offset += 4u;
					metafileHeader.BoundsRight = (short)data.GetLong(12u);
					offset += 4u;
					metafileHeader.BoundsBottom = (short)data.GetLong(16u);
					offset += 4u;
					metafileHeader.SizeX = data.GetLong(20u);
					offset += 4u;
					metafileHeader.SizeY = data.GetLong(24u);
					offset += 4u;
					metafileHeader.SavedSize = (ushort)data.GetLong(28u);
					offset += 4u;
					metafileHeader.Compression = data.GetByte(32);
					offset += 1u;
					metafileHeader.Filter = data.GetByte(33);
					offset += 1u;
					data = null;
				}
			}
			// Rejects inner records too short to hold the id and the num2 bytes, which would
			// otherwise make the data length below wrap around.
			if ((long)mSOHeader.Length < 16L + num2)
			{
				return -1;
			}
			// Example: a JPEG inner length of 1017 leaves 1017 - 16 - 1 = 1000 data bytes.
			num = datalist.GetData(offset, (uint)((long)(mSOHeader.Length - 16u) - num2), out BlipData);
			if (num == 1 && BlipData != null)
			{
				// The digest read from the file is replaced with one computed from the data; an
				// EMF keeps the copied id in metafileHeader.
				ComputeHash();
			}
			return num;
		}
		/// <summary>
		/// Sniffs the first bytes: 255,216 gives JPEG, the eight-byte PNG signature gives PNG and
		/// 66,77 gives DIB; anything else, or a short read, gives ERROR. The stream must be
		/// seekable.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private MSOBlipType DetectBlipType(Stream a)
		{
			MSOBlipType result = MSOBlipType.msoblipERROR;
			try
			{
				a.Seek(0L, SeekOrigin.Begin);
				byte[] array = new byte[8];
				
				if (a.Read(array, 0, 1) != 1)
				{
					throw new Exception();
				}
				switch (array[0])
				{
					case 255:
					{
						if (a.Read(array, 1, 1) == 1)
						{
							if (array[1] == 216)
							{
								result = MSOBlipType.msoblipJPEG;
							}
							break;
						}
						throw new Exception();
					}
					case 137:
					{
						if (a.Read(array, 1, 7) == 7)
						{
							byte[] array2 = new byte[8]
							{
								137,
								80,
								78,
								71,
								13,
								10,
								26,
								10
							};
							result = MSOBlipType.msoblipPNG;
							
							// Index 0 already matched through the switch, so only bytes 1 to 7 are
							// compared.
							for (int i = 1; i < 8 && result == MSOBlipType.msoblipPNG; i++)
							{
								if (array2[i] != array[i])
								{
									result = MSOBlipType.msoblipERROR;
								}
							}
						}
						else
						{
							throw new Exception();
						}
						break;
					}
					case 66:
					{
						if (a.Read(array, 1, 1) == 1)
						{
							if (array[1] == 77)
							{
								result = MSOBlipType.msoblipDIB;
							}
							break;
						}
						throw new Exception();
					}
				}
			}
			catch (Exception)
			{
				result = MSOBlipType.msoblipERROR;
			}
			// Rewinds on every path so the caller can read the whole image from the start.
			a.Seek(0L, SeekOrigin.Begin);
			return result;
		}
		/// <summary>
		/// Reads the big-endian width and height from bytes 16 to 23, where the PNG IHDR chunk
		/// stores them. On null or short data it returns -1 and leaves both at 100.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private int GetPngSize(out double a, out double b)
		{
			int num2 = 16;
			int num3 = 0;
			int num4 = 0;
			a = 100.0;
			b = 100.0;
			if (BlipData == null)
			{
				return -1;
			}
			int dataLength = (int)BlipData.DataLength;
			if (dataLength < 24)
			{
				return -1;
			}
			for (int i = 0; i < 4; i++)
			{
				num4 = num4 * 256 + BlipData.GetByte(num2);
				
				num2++;
			}
			for (int j = 0; j < 4; j++)
			{
				
				num3 = num3 * 256 + BlipData.GetByte(num2);
				
				num2++;
			}
			// Example: a width of 200 and height of 100 give 150 and 75.
			a = (double)num4 * 0.75;
			b = (double)num3 * 0.75;
			return 1;
		}
		/// <summary>
		/// Walks JPEG segments from offset 2 (just past the start marker) until it finds a
		/// start-of-frame marker, then reads its height and width. It returns -1 with both at 100
		/// when none is found within the data.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private int GetJpegSize(out double a, out double b)
		{
			int num = 2;
			int num2 = 0;
			int num3 = 0;
			int num6 = -1;
			a = 100.0;
			b = 100.0;
			if (BlipData == null)
			{
				return num6;
			}
			int num5 = (int)BlipData.DataLength;
			if (num5 < 10)
			{
				return num6;
			}
			
			// b2 should be 255, the lead byte of the first marker; otherwise the loop never runs.
			byte b2 = BlipData.GetByte(num++);
			bool flag = false;
			while (b2 == 255 && num + 8 <= num5 && !flag)
			{
				b2 = BlipData.GetByte(num++);
				// For markers 192 to 194, skip the 2-byte length and 1-byte precision to reach the
				// big-endian height and then width.
				if (b2 == 192 || b2 == 193 || b2 == 194)
				{
					num += 3;
					
					num2 = BlipData.GetByte(num) * 256 + BlipData.GetByte(num + 1);
					num3 = BlipData.GetByte(num + 2) * 256 + BlipData.GetByte(num + 3);
					
					num += 4;
					flag = true;
				}
				else if (b2 != 255 && b2 != 1 && (b2 < 208 || b2 > 215))
				{
					// Other segments are skipped by their length, which counts its own two bytes,
					// so num lands on the next marker's 255.
					int num7 = BlipData.GetByte(num) * 256 + BlipData.GetByte(num + 1);
					num += num7;
					if (num < num5)
					{
						b2 = BlipData.GetByte(num++);
					}
				}
				else
				{
					// Fill bytes, marker 1 and markers 208 to 215 carry no length, so the loop
					// just reads the next byte.
					b2 = byte.MaxValue;
				}
			}
			
			if (flag)
			{
				// Width goes to a and height to b. Example: 800 by 600 gives 600 and 450.
				a = (double)num3 * 0.75;
				b = (double)num2 * 0.75;
				num6 = 1;
			}
			return num6;
		}
		/// <summary>
		/// Only PNG and JPEG are measured; every other type reports 100 by 100 and success.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private int GetImageSize(out double a, out double b)
		{
			int num = 1;
			switch (blipType)
			{
				case MSOBlipType.msoblipPNG:
					return GetPngSize(out a, out b);
				case MSOBlipType.msoblipJPEG:
					return GetJpegSize(out a, out b);
				default:
					a = 100.0;
					b = 100.0;
					return num;
			}
		}
		/// <summary>
		/// Stores JPEG and PNG streams as they are, setting refCount to 1, the size and the digest.
		/// Any other image is decoded with System.Drawing, re-encoded as PNG and loaded again, so
		/// BMP input also ends up stored as PNG.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         internal int LoadImage(Stream a, out double b, out double c)
		{
			int result = -1;
			
			blipType = DetectBlipType(a);
			b = 100.0;
			c = 100.0;
			if (blipType == MSOBlipType.msoblipJPEG || blipType == MSOBlipType.msoblipPNG)
			{
				int num = (int)a.Length;
				
				refCount = 1u;
				BlipData = new Blob(num);
				// Reads the whole stream into BlipData, whose length is set to the stream length.
				a.Read(BlipData.Buff, 0, num);
				BlipData.DataLength = (uint)num;
				// The result is ignored; if measuring fails, b and c stay at 100.
				GetImageSize(out b, out c);
				ComputeHash();
				result = 1;
			}
			else
			{
				// Throws if System.Drawing cannot decode the stream.
				Bitmap bitmap = new Bitmap(a);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					bitmap.Save(memoryStream, ImageFormat.Png);
					memoryStream.Seek(0L, SeekOrigin.Begin);
					result = LoadImage(memoryStream, out b, out c);
				}
			}
			return result;
		}
	}
	/// <summary>
	/// An 8-byte record header: a packed 32-bit word and a length that excludes the header itself.
	/// </summary>
	public class MSOHeader
	{
		private uint verInstFbt;
		private uint length;

		/// <summary>
		/// Reads 8 bytes at offset and advances offset by 8 for the caller.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public MSOHeader(BlobList datalist, ref uint offset)
		{
			Blob data;
			datalist.GetData(offset, 8u, out data);
			
			offset += 8u;
			
			verInstFbt = data.GetLong(0u);
			length = data.GetLong(4u);
			data = null;
		}
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public MSOHeader(MSOHeader header)
		{
			verInstFbt = header.verInstFbt;
			length = header.length;
		}
		/// <summary>
		/// Goes through the property setters, so each part is masked into its bit field.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public MSOHeader(int AVer, int AInst, int AFbt, uint ALength)
		{
			Ver = AVer;
			Inst = AInst;
			Fbt = AFbt;
			Length = ALength;
		}

		/// <summary>
		/// без учета заголовка
		/// </summary>
		public uint Length
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return length;
			}
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             set
			{
				length = value;
			}
		}
		/// <summary>
		/// Bits 0 to 3 of the packed word; the setter keeps the other 28 bits.
		/// </summary>
		public int Ver
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return checked((int)(verInstFbt & 0xF));
			}
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             set
			{
				verInstFbt = (verInstFbt & 0xFFFFFFF0u) | (uint)(value & 0xF);
			}
		}
		/// <summary>
		/// Bits 4 to 15, a 12-bit value, so 4096 wraps to 0.
		/// </summary>
		public int Inst
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return checked((int)((verInstFbt & 0xFFF0) >> 4));
			}
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             set
			{
				verInstFbt = (verInstFbt & 0xFFFF000Fu) | (uint)((value & 0xFFF) << 4);
			}
		}
		/// <summary>
		/// Upper 16 bits. Example: Fbt 61447 with Ver 2 and Inst 3 packs to (61447 &lt;&lt; 16) |
		/// 0x32.
		/// </summary>
		public int Fbt
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return checked((int)((verInstFbt & 0xFFFF0000u) >> 16));
			}
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             set
			{
				verInstFbt = (verInstFbt & 0xFFFFu) | (uint)((value & 0xFFFF) << 16);
			}
		}
		/// <summary>
		/// A version of 15 marks a header whose body holds further records.
		/// </summary>
		public bool IsFolder
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return Ver == 15;
			}
		}
		/// <summary>
		/// Writes the packed word and then the length, or returns -1 without writing when data is
		/// null or has fewer than 8 free bytes.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public int AddHeader(Blob data)
		{
			int num = 1;
			if (data == null)
			{
				num = -1;
			}
			if (num == 1 && data.BuffSize - data.DataLength < 8)
			{
				num = -1;
			}
			if (num == 1)
			{
				
				data.AddLong(verInstFbt);
				data.AddLong(length);
			}
			return num;
		}

		/// <summary>
		/// Packs the parts into a temporary header and appends it to data.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static int AddHeader(Blob data, int AVer, int AInst, int AFbt, uint ALength)
		{
			MSOHeader mSOHeader = new MSOHeader(AVer, AInst, AFbt, ALength);
			int result = mSOHeader.AddHeader(data);
			mSOHeader = null;
			return result;
		}
	}
	/// <summary>
	/// A property table whose items are keyed by ushort Pid; the Hashtable holds each item once,
	/// and adding an item again replaces it.
	/// </summary>
	public class MSOFbtOpt : MSOFbt
	{
		private Hashtable items;

		private int fbt;

		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public 
		MSOFbtOpt()
		{
			// Type number written by AddData until Parse replaces it with the type read from the
			// header.
			fbt = 61451;
			items = new Hashtable();
		}

		/// <summary>
		/// 8 header bytes plus each item's Size.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public override int GetSize()
		{
			int num = 8;
			ICollection keys = items.Keys;
			foreach (ushort key in keys)
			{
				num = num + this[key].Size;
			}
			keys = null;
			return num;
		}
		
		/// <summary>
		/// Writes the header and then every item's fixed part in sorted key order, followed by the
		/// extra data of complex items in the same order, matching the two passes in Parse.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public override int AddData(Blob data)
		{
			int num = Size;
			ArrayList array = null;
			if (num <= 0)
			{
				return 1;
			}
			int count = Count;
			int num3 = count;
			if (count > 0)
			{
				array = GetSortedKeys();
				// GetSortedKeys moves Pid 15 to the end, so checking the last key tells whether to
				// leave it out of the instance count.
				if ((ushort)array[count - 1] == 15)
				{
					num3--;
				}
			}
			MSOHeader.AddHeader(data, 3, num3, fbt, (uint)(num - 8L));
			if (count <= 0)
			{
				return 1;
			}
			bool flag = false;
			for (int i = 0; i < count; i++)
			{
				MSOFbtOptItem mSOFbtOptItem = this[(ushort)array[i]];
				mSOFbtOptItem.AddData(data);
				if (mSOFbtOptItem.IsComplex)
				{
					flag = true;
				}
			}
			if (flag)
			{
				for (int j = 0; j < count; j++)
				{
					MSOFbtOptItem mSOFbtOptItem2 = this[(ushort)array[j]];
					if (mSOFbtOptItem2.IsComplex)
					{
						mSOFbtOptItem2.AddExtraData(data);
					}
				}
			}
			return 1;
		}
		/// <summary>
		/// Clears the table, then reads 6-byte fixed entries until the fixed and complex byte
		/// counts use up DataLength. It then reads each complex item's extra data in arrival order
		/// from where the fixed parts end. Example: DataLength 30 with three entries, one complex
		/// with Value 12, stops after 18 bytes and leaves 12 bytes for extra data.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public override int Parse(MSOHeader header, BlobList datalist, uint offset, uint DataLength)
		{
			fbt = header.Fbt;
			Clear();
			int num = (int)DataLength;
			ArrayList arrayList = new ArrayList();
			while (num > 0)
			{
				MSOFbtOptItem mSOFbtOptItem = new MSOFbtOptItem();
				mSOFbtOptItem.ParseData(datalist, offset);
				num = num - 6;
				DataLength -= 6u;
				offset += 6u;
				if (mSOFbtOptItem.IsComplex)
				{
					num = num - (int)mSOFbtOptItem.Value;
					arrayList.Add(mSOFbtOptItem.Pid);
				}
				this[mSOFbtOptItem.Pid] = mSOFbtOptItem;
			}
			// DataLength was reduced only by fixed entries, so it now holds the bytes left for
			// extra data.
			if (arrayList.Count > 0)
			{
				num = (int)DataLength;
				for (int i = 0; i < arrayList.Count; i++)
				{
					if (num > 0)
					{
						MSOFbtOptItem mSOFbtOptItem2 = this[(ushort)arrayList[i]];
						mSOFbtOptItem2.ParseExtraData(datalist, offset);
						offset += mSOFbtOptItem2.Value;
						num = num - (int)mSOFbtOptItem2.Value;
					}
				}
			}
			arrayList = null;
			return 1;
		}
		public int Count
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				return items.Count;
			}
		}
		/// <summary>
		/// Sorts keys in ascending order and moves Pid 15 to the end. Example: {260, 15, 4} becomes
		/// [4, 260, 15].
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         private ArrayList GetSortedKeys()
		{
			ArrayList arrayList = new ArrayList(items.Keys);
			int count = arrayList.Count;
			if (count > 0)
			{
				arrayList.Sort();
				for (int i = 0; i < count; i++)
				{
					if ((ushort)arrayList[i] == 15)
					{
						arrayList.RemoveAt(i);
						arrayList.Add((ushort)15);
						break;
					}
				}
			}
			return arrayList;
		}
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public bool IsDefined(ushort Pid)
		{
			return this[Pid] != null;
		}
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public void DeleteItem(ushort Pid)
		{
			items.Remove(Pid);
		}
		/// <summary>
		/// Returns null for an absent Pid; setting null removes the entry.
		/// </summary>
		public MSOFbtOptItem this[ushort Pid]
		{
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             get
			{
				object obj = items[Pid];
				if (obj != null)
				{
					return obj as MSOFbtOptItem;
				}
				return null;
			}
			[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
             set
			{
				if (value == null)
				{
					DeleteItem(Pid);
				}
				else
				{
					items[Pid] = value;
				}
			}
		}
		/// <summary>
		/// Replaces the table with a new empty one.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public void Clear()
		{
			items = new Hashtable();
		}
		/// <summary>
		/// Returns 0 when the Pid is absent; SetLongValue creates the item when it is missing.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public uint GetLongValue(ushort Pid)
		{
			MSOFbtOptItem mSOFbtOptItem = this[Pid];
			if (mSOFbtOptItem == null)
			{
				return 0u;
			}
			return mSOFbtOptItem.Value;
		}
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public void SetLongValue(ushort Pid, uint Value)
		{
			MSOFbtOptItem mSOFbtOptItem = this[Pid];
			if (mSOFbtOptItem == null)
			{
				mSOFbtOptItem = new MSOFbtOptItem();
				mSOFbtOptItem.Pid = Pid;
				this[Pid] = mSOFbtOptItem;
			}
			mSOFbtOptItem.Value = Value;
		}
		/// <summary>
		/// Hides an inherited member of the same name and returns an empty string when the Pid is
		/// absent.
		/// </summary>
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public new string GetWideStringValue(ushort Pid)
		{
			MSOFbtOptItem mSOFbtOptItem = this[Pid];
			if (mSOFbtOptItem == null)
			{
				return string.Empty;
			}
			return mSOFbtOptItem.WideStringValue;
		}
		[MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public new void SetWideStringValue(ushort Pid, string Value)
		{
			MSOFbtOptItem mSOFbtOptItem = this[Pid];
			if (mSOFbtOptItem == null)
			{
				mSOFbtOptItem = new MSOFbtOptItem();
				mSOFbtOptItem.Pid = Pid;
				this[Pid] = mSOFbtOptItem;
			}
			mSOFbtOptItem.WideStringValue = Value;
		}
	}
}
