/*
 * Holds a fixed table of record descriptions, indexes it by name and by id, and reads and writes
 * record payloads by walking a field-layout array. A layout is an object[] whose entries are Type
 * objects (one value each), strings (skipped on read, written through ArrayHelper.kee on write,
 * taking no value slot) and nested object[] groups that repeat. ReadValues and WriteValues wrap
 * bytes in a MemoryStream with a little-endian UTF-16 BinaryReader or BinaryWriter and hand it to
 * the recursive ReadFields or WriteFields, which fill or consume a flat value array through a
 * shared ref index. CreateRecord separately maps a name string to a concrete BiffRecord subclass.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace PrivovanSoft.Excel;

/// <summary>
/// All state is static, and the explicit static constructor builds both lookup tables from Records
/// once, before any static member is first used.
/// </summary>
internal sealed class RecordRegistry
{
	/// <summary>
	/// Supplies how many times a nested group repeats, or how long a BlobOptions field is;
	/// ReadFields passes the values read so far, the nested layout (null for BlobOptions) and the
	/// total stream length, not the bytes remaining.
	/// </summary>
	internal delegate int CountSelector(object[] values, object[] fields, int length);

	/// <summary>
	/// Supplies the byte that ReadFields passes to the ArrayOptions constructor, chosen from the
	/// values already read at the same layout level.
	/// </summary>
	internal delegate byte ByteSelector(object[] values);

	/// <summary>
	/// Keyed by each entry's goe and filled by the static constructor.
	/// </summary>
	private static Hashtable byName = new Hashtable();

	/// <summary>
	/// Keyed by each entry's u; FindById looks it up with a boxed int.
	/// </summary>
	private static Hashtable byId = new Hashtable();

	/// <summary>
	/// Each entry gets a name string, two integers, a second string and, where given, a field
	/// layout in the form ReadFields and WriteFields walk; entries built without a layout pass
	/// none. Position in the array does not affect lookups, but every goe and every u must be
	/// distinct, because the static constructor adds them with Hashtable.Add.
	/// </summary>
	public static RecordInfo[] Records = new RecordInfo[110]
	{
		new RecordInfo(StringTable.Z(401782239), 2057, 16, StringTable.Z(401760552), new object[6]
		{
			StringTable.Z(401782245),
			typeof(BOFSubstreamType),
			StringTable.Z(401782257),
			StringTable.Z(401782269),
			StringTable.Z(401782153),
			StringTable.Z(401782175)
		}),
		new RecordInfo(StringTable.Z(401782189), 18, 2, StringTable.Z(401760552), new object[1] { typeof(ushort) }),
		new RecordInfo(StringTable.Z(401782207), 549, 4, StringTable.Z(401760552), new object[2]
		{
			typeof(DefaultRowHeightOptions),
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401782358), 85, 2, StringTable.Z(401760552), new object[1] { typeof(ushort) }),
		new RecordInfo(StringTable.Z(401782383), 61, 18, StringTable.Z(401760552), new object[9]
		{
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(Window1Options),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401760568), 49, -1, StringTable.Z(401760552), new object[10]
		{
			typeof(ushort),
			typeof(FontOptions),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(byte),
			StringTable.Z(401646840),
			StringTable.Z(401646840),
			StringTable.Z(401646840),
			typeof(ColorOptions)
		}),
		new RecordInfo(StringTable.Z(401760711), 1054, -1, StringTable.Z(401760552), new object[2]
		{
			typeof(ushort),
			typeof(PaletteOptions)
		}),
		new RecordInfo(StringTable.Z(401760720), 224, 20, StringTable.Z(401760552), new object[10]
		{
			typeof(ushort),
			typeof(ushort),
			typeof(XFOptions1),
			typeof(byte),
			typeof(byte),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(uint),
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401845079), 659, -1, StringTable.Z(401782393), new object[3]
		{
			typeof(ushort),
			typeof(byte),
			typeof(byte)
		}),
		new RecordInfo(StringTable.Z(401784297), 146, -1, StringTable.Z(401782287), new object[2]
		{
			typeof(ushort),
			new object[4]
			{
				typeof(byte),
				typeof(byte),
				typeof(byte),
				typeof(byte)
			}
		}),
		new RecordInfo(StringTable.Z(401782876), 523, -1, StringTable.Z(401782307), new object[5]
		{
			StringTable.Z(401782153),
			typeof(uint),
			typeof(uint),
			StringTable.Z(401782153),
			new object[1] { typeof(uint) }
		}),
		new RecordInfo(StringTable.Z(401782321), 125, 12, StringTable.Z(401760552), new object[6]
		{
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ColumnInfoOptions),
			StringTable.Z(401782470)
		}),
		new RecordInfo(StringTable.Z(401782482), 512, 14, StringTable.Z(401760552), new object[5]
		{
			typeof(uint),
			typeof(uint),
			typeof(ushort),
			typeof(ushort),
			StringTable.Z(401782470)
		}),
		new RecordInfo(StringTable.Z(401783231), 520, 16, StringTable.Z(401782499), new object[8]
		{
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			StringTable.Z(401782470),
			StringTable.Z(401782470),
			typeof(RowOptions),
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401782992), 253, 10, StringTable.Z(401782515), new object[2]
		{
			typeof(CellReference),
			typeof(uint)
		}),
		new RecordInfo(StringTable.Z(401782404), 516, -1, StringTable.Z(401760552), new object[2]
		{
			typeof(CellReference),
			typeof(PaletteOptions)
		}),
		new RecordInfo(StringTable.Z(401782416), 517, 8, StringTable.Z(401760552), new object[3]
		{
			typeof(CellReference),
			typeof(byte),
			typeof(byte)
		}),
		new RecordInfo(StringTable.Z(401782434), 513, 6, StringTable.Z(401760552), new object[1] { typeof(CellReference) }),
		new RecordInfo(StringTable.Z(401783189), 190, -1, StringTable.Z(401782446), new object[4]
		{
			typeof(ushort),
			typeof(ushort),
			new object[1] { typeof(ushort) },
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401774633), 215, -1, StringTable.Z(401782595), new object[2]
		{
			typeof(uint),
			new object[1] { typeof(ushort) }
		}),
		new RecordInfo(StringTable.Z(401784315), 638, 10, StringTable.Z(401782614), new object[2]
		{
			typeof(CellReference),
			typeof(uint)
		}),
		new RecordInfo(StringTable.Z(401783204), 189, -1, StringTable.Z(401782625), new object[4]
		{
			typeof(ushort),
			typeof(ushort),
			new object[2]
			{
				typeof(ushort),
				typeof(uint)
			},
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401782647), 515, 14, StringTable.Z(401760552), new object[2]
		{
			typeof(CellReference),
			typeof(double)
		}),
		new RecordInfo(StringTable.Z(401769993), 6, -1, StringTable.Z(401782528), new object[6]
		{
			typeof(CellReference),
			new object[1] { typeof(byte) },
			typeof(FormulaOptions),
			StringTable.Z(401782153),
			typeof(ushort),
			new object[1] { typeof(byte) }
		}),
		new RecordInfo(StringTable.Z(401761097), 133, -1, StringTable.Z(401782548), new object[4]
		{
			typeof(uint),
			typeof(SheetVisibility),
			typeof(BoundSheetSheetType),
			typeof(ColorOptions)
		}),
		new RecordInfo(StringTable.Z(401784451), 252, -1, StringTable.Z(401782575), new object[3]
		{
			typeof(uint),
			typeof(uint),
			typeof(BlobOptions)
		}),
		new RecordInfo(StringTable.Z(401762208), 60, -1, StringTable.Z(401782591), new object[1] { typeof(BlobOptions) }),
		new RecordInfo(StringTable.Z(401771622), 255, -1, StringTable.Z(401782736), new object[2]
		{
			typeof(ushort),
			new object[3]
			{
				typeof(uint),
				typeof(ushort),
				StringTable.Z(401782470)
			}
		}),
		new RecordInfo(StringTable.Z(401782017), 574, -1, StringTable.Z(401782759)),
		new RecordInfo(StringTable.Z(401782779), 65, 10, StringTable.Z(401760552), new object[5]
		{
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401783129), 229, -1, StringTable.Z(401782662), new object[2]
		{
			typeof(ushort),
			new object[4]
			{
				typeof(ushort),
				typeof(ushort),
				typeof(ushort),
				typeof(ushort)
			}
		}),
		new RecordInfo(StringTable.Z(401782686), 129, 2, StringTable.Z(401760552), new object[1] { typeof(WSBoolOptions) }),
		new RecordInfo(StringTable.Z(401782699), 128, 8, StringTable.Z(401760552), new object[4]
		{
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401770255), 27, -1, StringTable.Z(401782710), new object[2]
		{
			typeof(ushort),
			new object[3]
			{
				typeof(ushort),
				typeof(ushort),
				typeof(ushort)
			}
		}),
		new RecordInfo(StringTable.Z(401781731), 26, -1, StringTable.Z(401778775), new object[2]
		{
			typeof(ushort),
			new object[3]
			{
				typeof(ushort),
				typeof(ushort),
				typeof(ushort)
			}
		}),
		new RecordInfo(StringTable.Z(401778806), 160, 4, StringTable.Z(401760552), new object[2]
		{
			typeof(ushort),
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401778812), 161, 34, StringTable.Z(401760552), new object[11]
		{
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(SetupOptions),
			typeof(ushort),
			typeof(ushort),
			typeof(double),
			typeof(double),
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401771635), 23, -1, StringTable.Z(401778696), new object[2]
		{
			typeof(ushort),
			new object[1] { typeof(SheetOptions) }
		}),
		new RecordInfo(StringTable.Z(401783216), 24, -1, StringTable.Z(401778720), new object[8]
		{
			new object[1] { typeof(byte) },
			typeof(byte),
			typeof(ushort),
			StringTable.Z(401782470),
			typeof(ushort),
			StringTable.Z(401782153),
			typeof(ArrayOptions),
			new object[1] { typeof(byte) }
		}),
		new RecordInfo(StringTable.Z(401781084), 430, 4, StringTable.Z(401778737), new object[2]
		{
			typeof(ushort),
			StringTable.Z(401778885)
		}),
		new RecordInfo(StringTable.Z(401778897), 10, 0, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401783167), 236, -1, StringTable.Z(401778911), new object[1] { typeof(ProtectionOptions) }),
		new RecordInfo(StringTable.Z(401773811), 235, -1, StringTable.Z(401778934), new object[1] { typeof(ProtectionOptions) }),
		new RecordInfo(StringTable.Z(401783077), 61457, -1, StringTable.Z(401778834)),
		new RecordInfo(StringTable.Z(401783100), 61453, -1, StringTable.Z(401778863), new object[1]
		{
			new object[1] { typeof(byte) }
		}),
		new RecordInfo(StringTable.Z(401783172), 61449, -1, StringTable.Z(401779023)),
		new RecordInfo(StringTable.Z(401770282), 61444, -1, StringTable.Z(401779046)),
		new RecordInfo(StringTable.Z(401783258), 61448, -1, StringTable.Z(401779071)),
		new RecordInfo(StringTable.Z(401778960), 61451, -1, StringTable.Z(401778960)),
		new RecordInfo(StringTable.Z(401770456), 61442, -1, StringTable.Z(401779046)),
		new RecordInfo(StringTable.Z(401783052), 61456, -1, StringTable.Z(401778986), new object[5]
		{
			StringTable.Z(401782153),
			typeof(uint),
			typeof(uint),
			typeof(uint),
			typeof(uint)
		}),
		new RecordInfo(StringTable.Z(401783285), 61450, -1, StringTable.Z(401779141), new object[4]
		{
			typeof(uint),
			typeof(byte),
			typeof(byte),
			StringTable.Z(401779166)
		}),
		new RecordInfo(StringTable.Z(401770377), 61441, -1, StringTable.Z(401779046)),
		new RecordInfo(StringTable.Z(401783269), 61446, -1, StringTable.Z(401779190)),
		new RecordInfo(StringTable.Z(401770480), 61440, -1, StringTable.Z(401779046)),
		new RecordInfo(StringTable.Z(401770434), 61443, -1, StringTable.Z(401779046)),
		new RecordInfo(StringTable.Z(401783151), 61447, -1, StringTable.Z(401779080), new object[11]
		{
			StringTable.Z(401779106),
			StringTable.Z(401779106),
			typeof(uint),
			StringTable.Z(401779115),
			StringTable.Z(401782153),
			StringTable.Z(401646840),
			typeof(byte),
			StringTable.Z(401646840),
			StringTable.Z(401646840),
			typeof(ChartData),
			typeof(byte[])
		}),
		new RecordInfo(StringTable.Z(401783365), 28, -1, StringTable.Z(401779129), new object[4]
		{
			typeof(ushort),
			typeof(ushort),
			typeof(ushort),
			typeof(ushort)
		}),
		new RecordInfo(StringTable.Z(401783973), 93, -1, StringTable.Z(401779278), new object[1]
		{
			new object[1] { typeof(byte) }
		}),
		new RecordInfo(StringTable.Z(401779294), 211, 0, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401781102), 438, -1, StringTable.Z(401779305), new object[1]
		{
			new object[1] { typeof(byte) }
		}),
		new RecordInfo(StringTable.Z(401779321), 34, 2, StringTable.Z(401760552), new object[1] { typeof(ushort) }),
		new RecordInfo(StringTable.Z(401690417), 20, -1, StringTable.Z(401779208)),
		new RecordInfo(StringTable.Z(401690404), 21, -1, StringTable.Z(401779231)),
		new RecordInfo(StringTable.Z(401779250), 134, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779394), 92, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779408), 91, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779430), 66, -2, StringTable.Z(401760552), new object[2]
		{
			typeof(byte),
			typeof(byte)
		}),
		new RecordInfo(StringTable.Z(401779441), 25, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779333), 99, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779353), 141, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779371), 14, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779387), 439, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779528), 218, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779547), 352, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779562), 140, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779572), 12, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779460), 13, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779479), 15, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779489), 16, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779501), 17, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779517), 95, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779666), 42, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779681), 43, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779706), 130, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779588), 131, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779606), 132, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779616), 38, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779633), 39, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779783), 40, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779799), 41, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779818), 144, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779825), 29, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779713), 153, 2, StringTable.Z(401760552), new object[1] { typeof(ushort) }),
		new RecordInfo(StringTable.Z(401779733), 351, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779755), 432, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779765), 433, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779906), 440, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779918), 2048, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779929), 434, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779940), 446, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779949), 2146, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779843), 2151, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779861), 2152, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779887), 221, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401779901), 19, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401780044), 1212, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401761074), 519, -1, StringTable.Z(401760552), new object[1] { typeof(PaletteOptions) }),
		new RecordInfo(StringTable.Z(401760493), 47, -2, StringTable.Z(401760552)),
		new RecordInfo(StringTable.Z(401780062), 237, -2, StringTable.Z(401760552))
	};

	/// <summary>
	/// Private so the type is used only through its static members.
	/// </summary>
	private RecordRegistry()
	{
	}

	/// <summary>
	/// Field initializers, including Records, run before this body, so both tables see the complete
	/// array.
	/// </summary>
	static RecordRegistry()
	{
		for (int i = 0; i < Records.Length; i++)
		{
			// Hashtable.Add throws on a duplicate or null key, so a repeated goe or u in Records
			// makes the type initializer fail and every later use of the class throw
			// TypeInitializationException.
			byName.Add(Records[i].goe, Records[i]);
			byId.Add(Records[i].u, Records[i]);
		}
	}

	public static RecordInfo FindByName(string name)
	{
		// Hashtable returns null for an absent key, so an unknown name yields null rather than
		// throwing.
		return (RecordInfo)byName[name];
	}

	public static RecordInfo FindById(int id)
	{
		// The id is boxed as int, so it matches only keys that were also boxed as int; a missing
		// id gives null.
		return (RecordInfo)byId[id];
	}

	/// <summary>
	/// Serializes values in layout order and returns the written bytes; values must line up with
	/// the Type and nested entries of fields, since string entries take no value.
	/// </summary>
	public static byte[] WriteValues(object[] fields, object[] values)
	{
		int index = 0;
		MemoryStream memoryStream;
		using (memoryStream = new MemoryStream())
		{
			using BinaryWriter binaryWriter = new BinaryWriter(memoryStream, new UnicodeEncoding());
			WriteFields(binaryWriter, fields, values, ref index);
			// Shrinking the capacity to the written length makes GetBuffer return an array exactly
			// as long as the data rather than one with unused trailing bytes, without the copy
			// that ToArray makes.
			memoryStream.Capacity = (int)memoryStream.Length;
		}
		return memoryStream.GetBuffer();
	}

	/// <summary>
	/// Parses data against fields and returns only the slots actually filled. Example: for fields
	/// {ushort, a string, uint} the buffer has three slots, ReadFields fills two because the string
	/// takes none, and the result has two elements.
	/// </summary>
	public static object[] ReadValues(object[] fields, byte[] data, CountSelector countSelector, ByteSelector byteSelector)
	{
		// A record without a layout parses to an empty array whatever data holds.
		if (fields == null)
		{
			return new object[0];
		}
		int count = 0;
		// One slot per top-level entry is enough, because each Type or nested group fills one slot
		// and each string fills none.
		object[] buffer = new object[fields.Length];
		using (MemoryStream input = new MemoryStream(data))
		{
			using BinaryReader reader = new BinaryReader(input, new UnicodeEncoding());
			ReadFields(reader, fields, ref buffer, ref count, countSelector, byteSelector);
		}
		object[] result = new object[count];
		Array.Copy(buffer, result, count);
		return result;
	}

	/// <summary>
	/// Walks the layout in order, reading from the current stream position and storing each result
	/// at values[index] before advancing index, so a recursive call for a group counts the same
	/// way. values must already have room for every Type and nested entry at this level.
	/// </summary>
	public static void ReadFields(BinaryReader reader, object[] fields, ref object[] values, ref int index, CountSelector countSelector, ByteSelector byteSelector)
	{
		object[] array = fields;
		foreach (object obj in array)
		{
			switch (obj)
			{
			case string padding:
				// Only the stream position moves; nothing is stored and index does not advance.
				reader.BaseStream.Position += ArrayHelper.u(padding);
				break;
			case object[] nested:
			{
				object[] nestedFields = (object[])obj;
				// The repeat count comes from the caller's selector, which sees the values read so
				// far at this level; a count of zero stores an empty array and reads nothing.
				int repeatCount = countSelector(values, nestedFields, (int)reader.BaseStream.Length);
				// Every repetition appends into one flat buffer, so a group of three Type fields
				// repeated twice yields a single six-element array, not two nested arrays;
				// WriteFields expects this same flat shape.
				object[] nestedBuffer = new object[nestedFields.Length * repeatCount];
				int nestedCount = 0;
				for (int i = 0; i < repeatCount; i++)
				{
					ReadFields(reader, nestedFields, ref nestedBuffer, ref nestedCount, countSelector, byteSelector);
				}
				object[] nestedValues = new object[nestedCount];
				Array.Copy(nestedBuffer, nestedValues, nestedCount);
				// The whole group occupies a single slot of the outer values.
				values[index] = nestedValues;
				index++;
				break;
			}
			case Type type:
			{
				// Enums are read as their underlying integer type, so the stored value is the raw
				// integer rather than an enum instance.
				if (type.IsEnum)
				{
					type = Enum.GetUnderlyingType(type);
				}
				// Activator below cannot instantiate abstract types, so they go to
				// AbstractValueReader.Z with the reader instead.
				if (type.IsAbstract)
				{
					values[index] = AbstractValueReader.Z(reader);
				}
				else
				{
					// A default instance is created only to pattern-match on its runtime type, so
					// every non-abstract type in a layout needs a public parameterless
					// constructor, which value types always have.
					switch (Activator.CreateInstance(type))
					{
					case short _:
						values[index] = reader.ReadInt16();
						break;
					case ushort _:
						values[index] = reader.ReadUInt16();
						break;
					case uint _:
						values[index] = reader.ReadUInt32();
						break;
					case ulong _:
						values[index] = reader.ReadUInt64();
						break;
					case byte _:
						values[index] = reader.ReadByte();
						break;
					case char _:
						values[index] = reader.ReadChar();
						break;
					case float _:
						values[index] = reader.ReadSingle();
						break;
					case double _:
						values[index] = reader.ReadDouble();
						break;
					case ColorOptions _:
						values[index] = new ColorOptions(reader);
						break;
					case PaletteOptions _:
						values[index] = new PaletteOptions(reader);
						break;
					case ArrayOptions _:
						// byteSelector sees only the values read before this field at the same
						// level.
						values[index] = new ArrayOptions(reader, byteSelector(values));
						break;
					case BlobOptions _:
					{
						// The blob length comes from the count selector called with null fields,
						// which is how the selector can tell it apart from a nested-group count.
						int length = countSelector(values, null, (int)reader.BaseStream.Length);
						values[index] = new BlobOptions(reader, length);
						break;
					}
					case CellReference _:
						values[index] = new CellReference(reader);
						break;
					case SheetOptions _:
						values[index] = new SheetOptions(reader);
						break;
					// Any type left unmatched after enum unwrapping fails, with its full name
					// appended to the message.
					default:
						throw new Exception(StringTable.Z(401780084) + type.FullName);
					}
				}
				index++;
				break;
			}
			// Layout entries other than strings, arrays or Types are rejected.
			default:
				throw new Exception(StringTable.Z(401780011));
			}
		}
	}

	/// <summary>
	/// Returns true when info is null or its length rule holds. The length counts as wrong only
	/// when info.Z() is true and info.C differs from length; then an entry whose u is 430 returns
	/// false silently even with throwOnError set, and any other entry throws with both numbers in
	/// the message or returns false.
	/// </summary>
	public static bool IsValidLength(RecordInfo info, int length, bool throwOnError)
	{
		if (info != null && info.Z() && info.C != length)
		{
			if (info.u == 430)
			{
				return false;
			}
			string message = StringTable.Z(401780185) + info.C + StringTable.Z(401780216) + length + StringTable.Z(401671618);
			if (throwOnError)
			{
				throw new Exception(StringTable.Z(401780104) + message);
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Mirrors ReadFields: walks the layout, writes values[index] for each Type entry and recurses
	/// for nested groups, so a round trip needs the same layout on both sides.
	/// </summary>
	private static void WriteFields(BinaryWriter writer, object[] fields, object[] values, ref int index)
	{
		foreach (object obj in fields)
		{
			if (obj is string)
			{
				// No value is consumed, matching the skip that ReadFields makes for the same
				// entry.
				writer.Write(ArrayHelper.kee((string)obj));
				continue;
			}
			if (obj is object[])
			{
				// The slot must hold an object[]; any other value leaves nestedValues null and the
				// Length access below throws.
				object[] nestedValues = values[index] as object[];
				int position = 0;
				// The nested layout is written again and again until the flat array is used up,
				// undoing the flattening in ReadFields. Example: six values with a layout of three
				// Type fields take two passes, position going 0, 3, 6.
				while (position < nestedValues.Length)
				{
					WriteFields(writer, (object[])obj, nestedValues, ref position);
				}
				index++;
				continue;
			}
			if (obj is Type)
			{
				object value = values[index];
				Type type = (Type)obj;
				// Enum values are converted to the underlying integer type so the switch below
				// reaches one of the integer cases.
				if (type.IsEnum)
				{
					type = Enum.GetUnderlyingType(type);
					value = Convert.ChangeType(value, type);
				}
				// Dispatch is on the value's runtime type, not the declared Type, so an int
				// supplied for a ushort field matches no case and throws.
				switch (value)
				{
				case short shortValue:
					writer.Write(shortValue);
					break;
				case ushort ushortValue:
					writer.Write(ushortValue);
					break;
				case uint uintValue:
					writer.Write(uintValue);
					break;
				case ulong ulongValue:
					writer.Write(ulongValue);
					break;
				case byte byteValue:
					writer.Write(byteValue);
					break;
				case char charValue:
					writer.Write(charValue);
					break;
				case float floatValue:
					writer.Write(floatValue);
					break;
				case double doubleValue:
					writer.Write(doubleValue);
					break;
				case ColorOptions colorOptions:
					colorOptions.ajFgZ(writer);
					break;
				case PaletteOptions paletteOptions:
					paletteOptions.ajFgZ(writer);
					break;
				case ArrayOptions arrayOptions:
					arrayOptions.ajFgZ(writer);
					break;
				case BlobOptions blobOptions:
					blobOptions.ajFgZ(writer);
					break;
				case CellReference cellReference:
					cellReference.ajFgZ(writer);
					break;
				case SheetOptions sheetOptions:
					sheetOptions.ajFgZ(writer);
					break;
				default:
					throw new Exception(StringTable.Z(401780084) + type.FullName);
				}
				index++;
				continue;
			}
			// Unknown layout entries are rejected here just as in ReadFields.
			throw new Exception(StringTable.Z(401780011));
		}
	}

	/// <summary>
	/// Picks a BiffRecord subclass by comparing name with a fixed set of strings and passes id,
	/// reader, parent and context straight to its constructor. Each string tested is the
	/// StringTable.Z key used as the fourth argument of some Records entry; entries with other
	/// fourth arguments, such as the many sharing StringTable.Z(401760552), cannot be built here.
	/// </summary>
	internal static BiffRecord CreateRecord(string name, int id, BinaryReader reader, BiffRecord parent, RecordFactoryContext context)
	{
		if (name != null)
		{
			if (name == StringTable.Z(401782307))
			{
				return new DateModeRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782393))
			{
				return new BofRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782287))
			{
				return new CodepageRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782499))
			{
				return new FontRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782759))
			{
				return new BoundSheetRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782528))
			{
				return new ExternSheetRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782575))
			{
				return new SupbookRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401779278))
			{
				return new FormulaRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401779305))
			{
				return new BlankRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782515))
			{
				return new ColumnInfoRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782446))
			{
				return new FormatRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782591))
			{
				return new ColumnRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782595))
			{
				return new RowRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782736))
			{
				return new WindowRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401779208))
			{
				return new HeaderRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401779231))
			{
				return new FooterRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782548))
			{
				return new IndexRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401778911))
			{
				return new StyleRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782662))
			{
				return new ExternNameRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401778696))
			{
				return new ExtendedFormatRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401778720))
			{
				return new PaletteRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401778737))
			{
				return new WriteAccessRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401778775))
			{
				return new LabelSstRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782614))
			{
				return new DefaultRowHeightRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401778934))
			{
				return new ProtectRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401779129))
			{
				return new PrintOptionsRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782710))
			{
				return new SstRecord(id, reader, parent, context);
			}
			if (name == StringTable.Z(401782625))
			{
				return new NameRecord(id, reader, parent, context);
			}
		}
		// A null name, or one matching none of the tests, ends here with AppException.
		throw new AppException(StringTable.Z(401780131));
	}
}
