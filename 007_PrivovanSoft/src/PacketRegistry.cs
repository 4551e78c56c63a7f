/*
 * Holds a fixed table of record descriptors, each built from an embedded string, two numbers, a
 * second embedded string and a layout pattern or null. It also converts byte arrays to and from
 * value lists by walking such patterns. The static constructor indexes the table by Name and by
 * Start, so FindByName and FindById are hash lookups. Serialize and Deserialize wrap a memory
 * stream in a binary writer or reader and hand off to the recursive WriteValues and ReadValues,
 * which share a running value index through ref parameters. On the read side, repeat counts and
 * some lengths come from caller-supplied delegates. CreateMessage maps a handler name to the
 * matching BiffRecord subclass.
 */
using System;
using System.Collections;
using System.IO;

internal sealed class PacketRegistry
{
  /// <summary>
  /// Maps each entry's Start value to its entry. It is filled once by the static constructor and
  /// read by FindById.
  /// </summary>
  private static Hashtable byId = new Hashtable();
  /// <summary>
  /// Maps each entry's Name to its entry. It is filled and read the same way as byId, but through
  /// FindByName.
  /// </summary>
  private static Hashtable byName = new Hashtable();
  /// <summary>
  /// Each entry's pattern is what ReadValues and WriteValues walk. A Type stands for one value. A
  /// string stands for literal bytes and produces no value. A nested object[] is a group that
  /// repeats as often as the count callback says on read, or as the items hold on write. A null
  /// pattern makes Deserialize return an empty array. The static constructor uses Hashtable.Add, so
  /// two entries with the same Name or the same Start make the class fail to initialize.
  /// </summary>
  public static ErrorRecord[] Entries = new ErrorRecord[]
  {
    new ErrorRecord(EmbeddedStrings.GetString(-1351984564), 2057, 16 /*0x10*/, EmbeddedStrings.GetString(-1351970845), new object[6]
    {
      (object) EmbeddedStrings.GetString(-1351984574),
      (object) typeof (SubstreamType),
      (object) EmbeddedStrings.GetString(-1351984522),
      (object) EmbeddedStrings.GetString(-1351984534),
      (object) EmbeddedStrings.GetString(-1351984482),
      (object) EmbeddedStrings.GetString(-1351984500)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351984454), 18, 2, EmbeddedStrings.GetString(-1351970845), new object[1]
    {
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351984468), 549, 4, EmbeddedStrings.GetString(-1351970845), new object[2]
    {
      (object) typeof (ElementFlags),
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351984425), 85, 2, EmbeddedStrings.GetString(-1351970845), new object[1]
    {
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351984388), 61, 18, EmbeddedStrings.GetString(-1351970845), new object[9]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (Timestamp),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351971309), 49, -1, EmbeddedStrings.GetString(-1351970845), new object[10]
    {
      (object) typeof (ushort),
      (object) typeof (BlockHeader),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (byte),
      (object) EmbeddedStrings.GetString(-1352119930),
      (object) EmbeddedStrings.GetString(-1352119930),
      (object) EmbeddedStrings.GetString(-1352119930),
      (object) typeof (SerializableBlock)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351971322), 1054, -1, EmbeddedStrings.GetString(-1351970845), new object[2]
    {
      (object) typeof (ushort),
      (object) typeof (ListPayload)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351971269), 224 /*0xE0*/, 20, EmbeddedStrings.GetString(-1351970845), new object[10]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (PlayerState),
      (object) typeof (byte),
      (object) typeof (byte),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (uint),
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351924205), 659, -1, EmbeddedStrings.GetString(-1351984402), new object[3]
    {
      (object) typeof (ushort),
      (object) typeof (byte),
      (object) typeof (byte)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351986562), 146, -1, EmbeddedStrings.GetString(-1351989988), new object[2]
    {
      (object) typeof (ushort),
      new object[4]
      {
        (object) typeof (byte),
        (object) typeof (byte),
        (object) typeof (byte),
        (object) typeof (byte)
      }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985971), 523, -1, EmbeddedStrings.GetString(-1351990008), new object[5]
    {
      (object) EmbeddedStrings.GetString(-1351984482),
      (object) typeof (uint),
      (object) typeof (uint),
      (object) EmbeddedStrings.GetString(-1351984482),
      new object[1]{ (object) typeof (uint) }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989962), 125, 12, EmbeddedStrings.GetString(-1351970845), new object[6]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ColumnFlags),
      (object) EmbeddedStrings.GetString(-1351989977)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989925), 512 /*0x0200*/, 14, EmbeddedStrings.GetString(-1351970845), new object[5]
    {
      (object) typeof (uint),
      (object) typeof (uint),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) EmbeddedStrings.GetString(-1351989977)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985492), 520, 16 /*0x10*/, EmbeddedStrings.GetString(-1351989944), new object[8]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) EmbeddedStrings.GetString(-1351989977),
      (object) EmbeddedStrings.GetString(-1351989977),
      (object) typeof (SessionInfo),
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985319), 253, 10, EmbeddedStrings.GetString(-1351989896), new object[2]
    {
      (object) typeof (UShortTriple),
      (object) typeof (uint)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989915), 516, -1, EmbeddedStrings.GetString(-1351970845), new object[2]
    {
      (object) typeof (UShortTriple),
      (object) typeof (ListPayload)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989863), 517, 8, EmbeddedStrings.GetString(-1351970845), new object[3]
    {
      (object) typeof (UShortTriple),
      (object) typeof (byte),
      (object) typeof (byte)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989877), 513, 6, EmbeddedStrings.GetString(-1351970845), new object[1]
    {
      (object) typeof (UShortTriple)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985518), 190, -1, EmbeddedStrings.GetString(-1351989825), new object[4]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      new object[1]{ (object) typeof (ushort) },
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351977760), 215, -1, EmbeddedStrings.GetString(-1351989848), new object[2]
    {
      (object) typeof (uint),
      new object[1]{ (object) typeof (ushort) }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351986576), 638, 10, EmbeddedStrings.GetString(-1351989801), new object[2]
    {
      (object) typeof (UShortTriple),
      (object) typeof (uint)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985531), 189, -1, EmbeddedStrings.GetString(-1351989818), new object[4]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      new object[2]{ (object) typeof (ushort), (object) typeof (uint) },
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989772), 515, 14, EmbeddedStrings.GetString(-1351970845), new object[2]
    {
      (object) typeof (UShortTriple),
      (object) typeof (double)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985890), 6, -1, EmbeddedStrings.GetString(-1351989783), new object[6]
    {
      (object) typeof (UShortTriple),
      new object[1]{ (object) typeof (byte) },
      (object) typeof (FormulaFlags),
      (object) EmbeddedStrings.GetString(-1351984482),
      (object) typeof (ushort),
      new object[1]{ (object) typeof (byte) }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351972480), 133, -1, EmbeddedStrings.GetString(-1351990251), new object[4]
    {
      (object) typeof (uint),
      (object) typeof (StatusCode),
      (object) typeof (ItemRecord),
      (object) typeof (SerializableBlock)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351983768), 252, -1, EmbeddedStrings.GetString(-1351990212), new object[3]
    {
      (object) typeof (uint),
      (object) typeof (uint),
      (object) typeof (RecordChain)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351977877), 60, -1, EmbeddedStrings.GetString(-1351990228), new object[1]
    {
      (object) typeof (RecordChain)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351982905), 255, -1, EmbeddedStrings.GetString(-1351990183), new object[2]
    {
      (object) typeof (ushort),
      new object[3]
      {
        (object) typeof (uint),
        (object) typeof (ushort),
        (object) EmbeddedStrings.GetString(-1351989977)
      }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351984154), 574, -1, EmbeddedStrings.GetString(-1351990204), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990160), 65, 10, EmbeddedStrings.GetString(-1351970845), new object[5]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985202), 229, -1, EmbeddedStrings.GetString(-1351990169), new object[2]
    {
      (object) typeof (ushort),
      new object[4]
      {
        (object) typeof (ushort),
        (object) typeof (ushort),
        (object) typeof (ushort),
        (object) typeof (ushort)
      }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990129), 129, 2, EmbeddedStrings.GetString(-1351970845), new object[1]
    {
      (object) typeof (AddressInfo)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990144), 128 /*0x80*/, 8, EmbeddedStrings.GetString(-1351970845), new object[4]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351986148), 27, -1, EmbeddedStrings.GetString(-1351990089), new object[2]
    {
      (object) typeof (ushort),
      new object[3]
      {
        (object) typeof (ushort),
        (object) typeof (ushort),
        (object) typeof (ushort)
      }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985080), 26, -1, EmbeddedStrings.GetString(-1351990060), new object[2]
    {
      (object) typeof (ushort),
      new object[3]
      {
        (object) typeof (ushort),
        (object) typeof (ushort),
        (object) typeof (ushort)
      }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990025), 160 /*0xA0*/, 4, EmbeddedStrings.GetString(-1351970845), new object[2]
    {
      (object) typeof (ushort),
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990035), 161, 34, EmbeddedStrings.GetString(-1351970845), new object[11]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (PageSetupFlags),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (double),
      (object) typeof (double),
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351982856), 23, -1, EmbeddedStrings.GetString(-1351990047), new object[2]
    {
      (object) typeof (ushort),
      new object[1]{ (object) typeof (ShortRecord) }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985479), 24, -1, EmbeddedStrings.GetString(-1351989495), new object[8]
    {
      new object[1]{ (object) typeof (byte) },
      (object) typeof (byte),
      (object) typeof (ushort),
      (object) EmbeddedStrings.GetString(-1351989977),
      (object) typeof (ushort),
      (object) EmbeddedStrings.GetString(-1351984482),
      (object) typeof (TaggedObject),
      new object[1]{ (object) typeof (byte) }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351983155), 430, 4, EmbeddedStrings.GetString(-1351989450), new object[2]
    {
      (object) typeof (ushort),
      (object) EmbeddedStrings.GetString(-1351989470)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989418), 10, 0, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985172), 236, -1, EmbeddedStrings.GetString(-1351989428), new object[1]
    {
      (object) typeof (FlaggedRecord)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351976092), 235, -1, EmbeddedStrings.GetString(-1351989385), new object[1]
    {
      (object) typeof (FlaggedRecord)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985662), 61457, -1, EmbeddedStrings.GetString(-1351989349), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985619), 61453, -1, EmbeddedStrings.GetString(-1351989316), new object[1]
    {
      new object[1]{ (object) typeof (byte) }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985563), 61449, -1, EmbeddedStrings.GetString(-1351989284), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351986173), 61444, -1, EmbeddedStrings.GetString(-1351989305), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985581), 61448, -1, EmbeddedStrings.GetString(-1351989268), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989735), 61451, -1, EmbeddedStrings.GetString(-1351989735), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351986095), 61442, -1, EmbeddedStrings.GetString(-1351989305), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985635), 61456, -1, EmbeddedStrings.GetString(-1351989757), new object[5]
    {
      (object) EmbeddedStrings.GetString(-1351984482),
      (object) typeof (uint),
      (object) typeof (uint),
      (object) typeof (uint),
      (object) typeof (uint)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985550), 61450, -1, EmbeddedStrings.GetString(-1351989726), new object[4]
    {
      (object) typeof (uint),
      (object) typeof (byte),
      (object) typeof (byte),
      (object) EmbeddedStrings.GetString(-1351989681)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351986018), 61441, -1, EmbeddedStrings.GetString(-1351989305), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985598), 61446, -1, EmbeddedStrings.GetString(-1351989641), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351986055), 61440, -1, EmbeddedStrings.GetString(-1351989305), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351986133), 61443, -1, EmbeddedStrings.GetString(-1351989305), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985156), 61447, -1, EmbeddedStrings.GetString(-1351989663), new object[11]
    {
      (object) EmbeddedStrings.GetString(-1351989621),
      (object) EmbeddedStrings.GetString(-1351989621),
      (object) typeof (uint),
      (object) EmbeddedStrings.GetString(-1351989632),
      (object) EmbeddedStrings.GetString(-1351984482),
      (object) EmbeddedStrings.GetString(-1352119930),
      (object) typeof (byte),
      (object) EmbeddedStrings.GetString(-1352119930),
      (object) EmbeddedStrings.GetString(-1352119930),
      (object) typeof (CompactUnicodeString),
      (object) typeof (byte[])
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351985502), 28, -1, EmbeddedStrings.GetString(-1351989586), new object[4]
    {
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort),
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351986302), 93, -1, EmbeddedStrings.GetString(-1351989537), new object[1]
    {
      new object[1]{ (object) typeof (byte) }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989553), 211, 0, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351983105), 438, -1, EmbeddedStrings.GetString(-1351989506), new object[1]
    {
      new object[1]{ (object) typeof (byte) }
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351989522), 34, 2, EmbeddedStrings.GetString(-1351970845), new object[1]
    {
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1352031670), 20, -1, EmbeddedStrings.GetString(-1351989535), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1352031655), 21, -1, EmbeddedStrings.GetString(-1351991028), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990981), 134, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990997), 92, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990951), 91, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990969), 66, -2, EmbeddedStrings.GetString(-1351970845), new object[2]
    {
      (object) typeof (byte),
      (object) typeof (byte)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990922), 25, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990942), 99, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990898), 141, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990912), 14, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990864), 439, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990879), 218, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990832), 352, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990845), 140, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990795), 12, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990811), 13, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991276), 15, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991290), 16 /*0x10*/, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991238), 17, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991254), 95, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991205), 42, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991226), 43, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991181), 130, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991195), 131, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991145), 132, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991159), 38, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991114), 39, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991132), 40, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991084), 41, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991101), 144 /*0x90*/, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991050), 29, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351991066), 153, 2, EmbeddedStrings.GetString(-1351970845), new object[1]
    {
      (object) typeof (ushort)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990510), 351, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990528), 432, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990478), 433, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990485), 440, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990433), 2048 /*0x0800*/, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990450), 434, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990459), 446, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990406), 2146, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990424), 2151, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990382), 2152, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990340), 221, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990358), 19, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990307), 1212, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351972835), 519, -1, EmbeddedStrings.GetString(-1351970845), new object[1]
    {
      (object) typeof (ListPayload)
    }),
    new ErrorRecord(EmbeddedStrings.GetString(-1351970980), 47, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null),
    new ErrorRecord(EmbeddedStrings.GetString(-1351990321), 237, -2, EmbeddedStrings.GetString(-1351970845), (object[]) null)
  };

  /// <summary>
  /// Static field initializers run before this body, so both tables and Entries already exist here.
  /// The indexes are built only once, so replacing elements of the public Entries array later is
  /// not reflected in the lookups. A duplicate or null key makes Hashtable.Add throw, which
  /// surfaces as a TypeInitializationException on first use of the class.
  /// </summary>
  static PacketRegistry()
  {
    foreach (ErrorRecord entry in PacketRegistry.Entries)
    {
      PacketRegistry.byName.Add((object) entry.Name, (object) entry);
      PacketRegistry.byId.Add((object) entry.Start, (object) entry);
    }
  }

  /// <summary>
  /// Every member is static, so the private constructor keeps the class from being instantiated.
  /// </summary>
  private PacketRegistry()
  {
  }

  /// <summary>
  /// Returns the entry whose Name equals name. It returns null when there is none, because the
  /// Hashtable indexer yields null for a missing key. A null name makes the indexer throw
  /// ArgumentNullException.
  /// </summary>
  public static ErrorRecord FindByName(string name)
  {
    return (ErrorRecord) PacketRegistry.byName[(object) name];
  }

  /// <summary>
  /// Returns the entry whose Start equals the boxed id, or null when none does.
  /// </summary>
  public static ErrorRecord FindById(int id)
  {
    return (ErrorRecord) PacketRegistry.byId[(object) id];
  }

  /// <summary>
  /// Writes values in the order the pattern dictates and returns exactly the bytes produced. Values
  /// are flat per pattern level: one element for each Type element and one object[] for each nested
  /// group. This is the same shape Deserialize returns, so its output can be written back with the
  /// same pattern.
  /// </summary>
  public static byte[] Serialize(object[] pattern, object[] values)
  {
    // Shared with the recursive WriteValues calls, which advance it past every value they consume.
    int index = 0;
    byte[] buffer;
    using (MemoryStream memoryStream = new MemoryStream())
    {
      // UnicodeEncoding only matters for char values, which are written as two UTF-16
      // little-endian bytes to match the reader in Deserialize.
      using (BinaryWriter binaryWriter = new BinaryWriter((Stream) memoryStream, (System.Text.Encoding) new System.Text.UnicodeEncoding()))
      {
        PacketRegistry.WriteValues(binaryWriter, pattern, values, ref index);
        // Shrinking Capacity to Length makes GetBuffer return an array of exactly the written
        // size. Without this step, the array would carry the stream's unused trailing bytes.
        memoryStream.Capacity = checked ((int) memoryStream.Length);
        // GetBuffer hands back the stream's own array rather than a copy, and it is taken before
        // the stream is disposed.
        buffer = memoryStream.GetBuffer();
      }
    }
    return buffer;
  }

  /// <summary>
  /// Reads data according to pattern and returns the values in pattern order, with each nested
  /// group as an object[]. countCallback supplies repeat counts and RecordChain lengths, and
  /// byteCountCallback supplies the number passed to TaggedObject. Both see the values read so far
  /// at the current level. Bytes left over once the pattern is exhausted are ignored.
  /// </summary>
  public static object[] Deserialize(
    object[] pattern,
    byte[] data,
    PacketRegistry.CountCallback countCallback,
    PacketRegistry.ByteCountCallback byteCountCallback)
  {
    // A null pattern, as several table entries have, yields an empty array without reading data.
    if (pattern == null)
      return new object[0];
    // One slot per top-level element is enough, because each element adds at most one value.
    // String elements add none, so some slots may stay unused.
    object[] values = new object[pattern.Length];
    int count = 0;
    object[] objArray;
    using (MemoryStream memoryStream = new MemoryStream(data))
    {
      // This UnicodeEncoding matches the writer in Serialize, so a char reads back from the same
      // two bytes it was written as.
      using (BinaryReader binaryReader = new BinaryReader((Stream) memoryStream, (System.Text.Encoding) new System.Text.UnicodeEncoding()))
        PacketRegistry.ReadValues(binaryReader, pattern, ref values, ref count, countCallback, byteCountCallback);
    }
    // Trims the result to the slots actually filled. For a pattern of a string, a ushort and a
    // byte, values has three slots, count ends at 2, and a two-element array is returned.
    objArray = new object[count];
    Array.Copy((Array) values, (Array) objArray, count);
    return objArray;
  }

  /// <summary>
  /// Recursive worker used by Deserialize and for nested groups. It stores into values starting at
  /// index and advances index past each value it stores. Repeated calls with the same ref index
  /// therefore append one pass after another. The caller must size values for every value the
  /// pattern will produce.
  /// </summary>
  public static void ReadValues(
    BinaryReader reader,
    object[] pattern,
    ref object[] values,
    ref int index,
    PacketRegistry.CountCallback countCallback,
    PacketRegistry.ByteCountCallback byteCountCallback)
  {
    foreach (object obj in pattern)
    {
      switch (obj)
      {
        case string _:
          // A string element stands for literal bytes. Reading only moves the position past as
          // many bytes as DataConvert.GetHexByteCount reports and stores nothing. On write, the
          // pattern's own bytes are emitted instead of the ones that were read.
          reader.BaseStream.Position += (long) DataConvert.GetHexByteCount((string) obj);
          continue;
        case Type itemType:
          Type type = itemType;
          // Enums are read as their underlying integer type, so the stored value is the raw
          // number, not an enum instance.
          if (type.IsEnum)
            type = Enum.GetUnderlyingType(type);
          // Abstract types cannot be created by Activator below, so their values are produced by
          // RecordFactory2.ReadRecord instead.
          if (type.IsAbstract)
          {
            values[index] = RecordFactory2.ReadRecord(reader);
          }
          else if (type == typeof (byte[]))
          {
            // A raw byte array takes every byte that is left in the stream.
            values[index] = (object) reader.ReadBytes(checked ((int) (reader.BaseStream.Length - reader.BaseStream.Position)));
          }
          else
          {
            // This instance is created only to test the type with "is", which for class types
            // requires a public parameterless constructor. Only the listed types are handled; any
            // other, int and long included, reaches the throw. TaggedObject is given the number
            // from byteCountCallback, which is a byte and so ranges from 0 to 255.
            object sample = Activator.CreateInstance(type);
            if (sample is short)
              values[index] = (object) reader.ReadInt16();
            else if (sample is ushort)
              values[index] = (object) reader.ReadUInt16();
            else if (sample is uint)
              values[index] = (object) reader.ReadUInt32();
            else if (sample is ulong)
              values[index] = (object) reader.ReadUInt64();
            else if (sample is byte)
              values[index] = (object) reader.ReadByte();
            else if (sample is char)
              values[index] = (object) reader.ReadChar();
            else if (sample is float)
              values[index] = (object) reader.ReadSingle();
            else if (sample is double)
              values[index] = (object) reader.ReadDouble();
            else if (sample is SerializableBlock)
              values[index] = (object) new SerializableBlock(reader);
            else if (sample is ListPayload)
              values[index] = (object) new ListPayload(reader);
            else if (sample is TaggedObject)
              values[index] = (object) new TaggedObject(reader, (int) byteCountCallback(values));
            else if (sample is RecordChain)
            {
              // A null pattern argument tells countCallback that a RecordChain length is wanted,
              // not a repeat count. The callback is given the total stream length, not the bytes
              // remaining.
              int length = countCallback(values, (object[]) null, checked ((int) reader.BaseStream.Length));
              values[index] = (object) new RecordChain(reader, length, (RecordChain) null);
            }
            else if (sample is UShortTriple)
              values[index] = (object) new UShortTriple(reader);
            else if (sample is ShortRecord)
              values[index] = (object) new ShortRecord(reader);
            else
              throw new Exception(EmbeddedStrings.GetString(-1351990283) + type.FullName);
          }
          // Only Type elements advance index; string elements in the same pattern leave it
          // unchanged.
          ++index;
          continue;
        case object[] subPattern:
          // The callback decides how many times the group repeats, based on the values read so far
          // at this level.
          int repeat = countCallback(values, subPattern, checked ((int) reader.BaseStream.Length));
          // Leaves room for every value of every repetition. A negative repeat makes the array
          // allocation throw OverflowException.
          object[] buffer = new object[checked (subPattern.Length * repeat)];
          int count = 0;
          // Every pass shares count, so repetitions are laid end to end. Inside the group, the
          // callbacks see this buffer, not the outer values.
          for (int i = 0; i < repeat; ++i)
            PacketRegistry.ReadValues(reader, subPattern, ref buffer, ref count, countCallback, byteCountCallback);
          // The group becomes one flat array. A group of three ushorts repeated twice fills six
          // buffer slots and yields an items array of six values, not two arrays of three.
          object[] items = new object[count];
          Array.Copy((Array) buffer, (Array) items, count);
          values[index] = (object) items;
          ++index;
          continue;
        default:
          // A null element, or any object that is not a string, Type or object[], stops reading
          // with an exception.
          throw new Exception(EmbeddedStrings.GetString(-1351990784));
      }
    }
  }

  /// <summary>
  /// Returns true when record is null, when IsResolved() is false, or when its Code equals count.
  /// On a mismatch it throws if throwOnMismatch is set and otherwise returns false.
  /// </summary>
  public static bool CheckParameterCount(ErrorRecord record, int count, bool throwOnMismatch)
  {
    if (record != null && record.IsResolved() && record.Code != count)
    {
      // A mismatch on the entry whose Start is 430 returns false without throwing, whatever
      // throwOnMismatch says.
      if (record.Start == 430)
        return false;
      // The message carries the expected Code and the given count. Only the throwing path uses it;
      // the non-throwing path discards it.
      string str = EmbeddedStrings.GetString(-1351990706) + record.Code.ToString() + EmbeddedStrings.GetString(-1351990671) + count.ToString() + EmbeddedStrings.GetString(-1352013666);
      if (throwOnMismatch)
        throw new Exception(EmbeddedStrings.GetString(-1351990687) + str);
      return false;
    }
    return true;
  }

  /// <summary>
  /// Recursive counterpart of ReadValues. It consumes values from index onward in pattern order and
  /// advances index once for each Type element.
  /// </summary>
  private static void WriteValues(
    BinaryWriter writer,
    object[] pattern,
    object[] values,
    ref int index)
  {
    foreach (object obj in pattern)
    {
      switch (obj)
      {
        case string _:
          // Literal bytes come from the pattern itself, not from values, and use up no value slot.
          writer.Write(DataConvert.ParseHexBytes((string) obj));
          continue;
        case Type itemType:
          object value = values[index];
          Type type = itemType;
          // Enum values are converted to the underlying type so the branches below can match them.
          // A number of another integer type is converted too, and Convert.ChangeType throws
          // OverflowException if it does not fit.
          if (type.IsEnum)
          {
            type = Enum.GetUnderlyingType(type);
            value = Convert.ChangeType(value, type);
          }
          // For non-enum elements, the branch is chosen by the value's runtime type, not the
          // pattern's Type. A ushort slot holding a boxed int matches nothing and throws. A byte[]
          // is written raw, with no length, which matches the reader taking all remaining bytes.
          if (value is short)
            writer.Write((short) value);
          else if (value is ushort)
            writer.Write((ushort) value);
          else if (value is uint)
            writer.Write((uint) value);
          else if (value is ulong)
            writer.Write((ulong) value);
          else if (value is byte)
            writer.Write((byte) value);
          else if (value is char)
            writer.Write((char) value);
          else if (value is float)
            writer.Write((float) value);
          else if (value is double)
            writer.Write((double) value);
          else if (value is byte[])
            writer.Write((byte[]) value);
          else if (value is SerializableBlock)
            ((SerializableBlock) value).WriteTo(writer);
          else if (value is ListPayload)
            ((ListPayload) value).WriteTo(writer);
          else if (value is TaggedObject)
            ((TaggedObject) value).WriteTo(writer);
          else if (value is RecordChain)
            ((RecordChain) value).WriteTo(writer);
          else if (value is UShortTriple)
            ((UShortTriple) value).WriteTo(writer);
          else if (value is ShortRecord)
            ((ShortRecord) value).WriteTo(writer);
          else
            throw new Exception(EmbeddedStrings.GetString(-1351990283) + type.FullName);
          ++index;
          continue;
        case object[] subPattern:
          // The slot must hold an object[] laid out the way ReadValues produces it. Passes repeat
          // until position reaches its end, so the repeat count comes from the item count. The
          // length must be a whole multiple of the values one pass takes, or the last pass indexes
          // past the end.
          object[] items = values[index] as object[];
          int position = 0;
          // An empty items array runs no pass, so the group writes nothing.
          while (position < items.Length)
            PacketRegistry.WriteValues(writer, subPattern, items, ref position);
          ++index;
          continue;
        default:
          throw new Exception(EmbeddedStrings.GetString(-1351990784));
      }
    }
  }

  /// <summary>
  /// Builds the record object for a handler name. Several names compared here are fetched with the
  /// same EmbeddedStrings keys as the fourth constructor argument of entries in Entries, which ties
  /// a table entry to its record class. The reader, parent and binding are handed unchanged to the
  /// chosen constructor.
  /// </summary>
  internal static BiffRecord CreateMessage(string name, int id, BinaryReader reader, BiffRecord parent, Binding2 binding)
  {
    if (name != null)
    {
      // Switching on length and then on one character only narrows the candidates; the full string
      // comparison decides. A new name must be placed under its own length and under its character
      // at the switched position, or it is never compared.
      switch (name.Length)
      {
        case 8:
          if (name == EmbeddedStrings.GetString(-1351989801))
            return (BiffRecord) new ArchiveEntry(id, reader, parent, binding);
          break;
        case 9:
          switch (name[0])
          {
            case 'O':
              if (name == EmbeddedStrings.GetString(-1351989537))
                return (BiffRecord) new CompositeRecord2(id, reader, parent, binding);
              break;
            case 'R':
              if (name == EmbeddedStrings.GetString(-1351989944))
                return (BiffRecord) new ShortMessage(id, reader, parent, binding);
              break;
            case 'S':
              if (name == EmbeddedStrings.GetString(-1351990212))
                return (BiffRecord) new SizedRecord(id, reader, parent, binding);
              break;
            case 'T':
              if (name == EmbeddedStrings.GetString(-1351989506))
                return (BiffRecord) new RecordBlock3(id, reader, parent, binding);
              break;
          }
          break;
        case 10:
          // Names of length 10 are told apart by their second character; the other lengths switch
          // on the first.
          switch (name[1])
          {
            case 'a':
              if (name == EmbeddedStrings.GetString(-1351989495))
                return (BiffRecord) new NameRecord(id, reader, parent, binding);
              break;
            case 'o':
              if (name == EmbeddedStrings.GetString(-1351989586))
                return (BiffRecord) new GlyphTableRecord(id, reader, parent, binding);
              break;
          }
          break;
        case 11:
          switch (name[0])
          {
            case 'I':
              if (name == EmbeddedStrings.GetString(-1351990008))
                return (BiffRecord) new RecordSerializer(id, reader, parent, binding);
              break;
            case 'M':
              if (name == EmbeddedStrings.GetString(-1351989818))
                return (BiffRecord) new RecordArrayReader(id, reader, parent, binding);
              break;
            case 'S':
              if (name == EmbeddedStrings.GetString(-1351984402))
                return (BiffRecord) new EncodedTextRecord(id, reader, parent, binding);
              break;
          }
          break;
        case 12:
          switch (name[0])
          {
            case 'D':
              if (name == EmbeddedStrings.GetString(-1351989848))
                return (BiffRecord) new SegmentNode(id, reader, parent, binding);
              break;
            case 'E':
              if (name == EmbeddedStrings.GetString(-1351990183))
                return (BiffRecord) new SegmentRecord(id, reader, parent, binding);
              break;
            case 'F':
              if (name == EmbeddedStrings.GetString(-1351991028))
                return (BiffRecord) new LinkedItem(id, reader, parent, binding);
              break;
            case 'H':
              if (name == EmbeddedStrings.GetString(-1351989535))
                return (BiffRecord) new PayloadRecord3(id, reader, parent, binding);
              break;
          }
          break;
        case 13:
          switch (name[0])
          {
            case 'F':
              if (name == EmbeddedStrings.GetString(-1351989783))
                return (BiffRecord) new SizedRecord2(id, reader, parent, binding);
              break;
            case 'P':
              if (name == EmbeddedStrings.GetString(-1351989988))
                return (BiffRecord) new ByteMessage(id, reader, parent, binding);
              break;
            case 'S':
              if (name == EmbeddedStrings.GetString(-1351989450))
                return (BiffRecord) new ShortValueRecord(id, reader, parent, binding);
              break;
            case 'W':
              if (name == EmbeddedStrings.GetString(-1351990204))
                return (BiffRecord) new TableEntry(id, reader, parent, binding);
              break;
          }
          break;
        case 14:
          switch (name[0])
          {
            case 'C':
              if (name == EmbeddedStrings.GetString(-1351990228))
                return (BiffRecord) new EmbeddedImageRecord(id, reader, parent, binding);
              break;
            case 'L':
              if (name == EmbeddedStrings.GetString(-1351989896))
                return (BiffRecord) new VersionStamp(id, reader, parent, binding);
              break;
            case 'M':
              if (name == EmbeddedStrings.GetString(-1351989825))
                return (BiffRecord) new CountedRecordReader(id, reader, parent, binding);
              break;
          }
          break;
        case 16 /*0x10*/:
          switch (name[0])
          {
            case 'B':
              if (name == EmbeddedStrings.GetString(-1351990251))
                return (BiffRecord) new ObjectLinkRecord(id, reader, parent, binding);
              break;
            case 'M':
              if (name == EmbeddedStrings.GetString(-1351989428))
                return (BiffRecord) new Descriptor(id, reader, parent, binding);
              break;
          }
          break;
        case 17:
          switch (name[0])
          {
            case 'E':
              if (name == EmbeddedStrings.GetString(-1351990047))
                return (BiffRecord) new ShortArrayValue(id, reader, parent, binding);
              break;
            case 'M':
              if (name == EmbeddedStrings.GetString(-1351990169))
                return (BiffRecord) new GuildMessage(id, reader, parent, binding);
              break;
          }
          break;
        case 21:
          if (name == EmbeddedStrings.GetString(-1351989385))
            return (BiffRecord) new DataChunkRecord(id, reader, parent, binding);
          break;
        case 24:
          if (name == EmbeddedStrings.GetString(-1351990060))
            return (BiffRecord) new ReadOnlyRecord(id, reader, parent, binding);
          break;
        case 26:
          if (name == EmbeddedStrings.GetString(-1351990089))
            return (BiffRecord) new UShortReader(id, reader, parent, binding);
          break;
      }
    }
    // A null name, or one that matched no comparison, ends in ConfigException.
    throw new ConfigException(EmbeddedStrings.GetString(-1351990648));
  }

  /// <summary>
  /// Called with the values read so far at the current level, the group about to repeat (or null
  /// when a RecordChain length is wanted) and the total stream length. It returns the repeat count
  /// or the length.
  /// </summary>
  internal delegate int CountCallback(object[] values, object[] pattern, int length);

  /// <summary>
  /// Returns the number handed to the TaggedObject constructor, computed from the values read so
  /// far. Being a byte, it ranges from 0 to 255.
  /// </summary>
  internal delegate byte ByteCountCallback(object[] values);
}
