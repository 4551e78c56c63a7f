/*
 * Collects unrelated pieces of a document model. ValueLocator finds or creates a dictionary at one
 * position inside a container entry, and CreateFor picks its accessor subclass from a kind value.
 * Several record classes read their fields from a BinaryReader in a fixed order; a few also write
 * them back or append a text description. NumberedField and TextField keep their values in
 * PropertyStore. Other classes hold default values, draw a line between text columns, move
 * byte-array entries through a chunked buffer, and build the text of a four-sided shorthand value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PrivovanSoft.Document;
using Brush = PrivovanSoft.Document.Drawing.Brush;
using Pen = PrivovanSoft.Document.Drawing.Pen;
using Point = PrivovanSoft.Document.Drawing.Point;

/// <summary>
/// Base for accessors that point at the entry at position index inside a container. Subclasses
/// supply the byte transforms, and this class resolves what the entry is and, on request, creates
/// it.
/// </summary>
internal abstract class ValueLocator
	{
		/// <summary>
		/// One static instance shared by every locator. It is returned whenever there is no
		/// container, the index is negative, or nothing exists and create is false, so all those
		/// callers receive the same object.
		/// </summary>
		private static CurveContext emptyContainer;

		private CurveContext container;

		private int index;

		private protected abstract byte[] EncodeCore(byte[] data);

		private protected abstract byte[] DecodeCore(byte[] data);

		private protected ValueLocator()
		{
		}

		static ValueLocator()
		{
			emptyContainer = CurveContext.lia();
		}

		/// <summary>
		/// Reads the vT entry of the container, accepting a single value or an array. A single
		/// CurveProperties counts only for index 0. An array counts only if index is in range and
		/// that element is a CurveProperties. Every other case, including a null container or a
		/// negative index, returns CurveProperties.ffb.
		/// </summary>
		internal virtual CurveProperties ResolveValue()
		{
			if (container == null || index < 0)
			{
				return CurveProperties.ffb;
			}
			CurvePoint value = DictionaryAccess.C(container, CurveProperties.vT, true, new DataTag[] { DataTag.Name, DataTag.Array });
			CurveProperties properties = value as CurveProperties;
			if (properties != null)
			{
				if (index == 0)
				{
					return properties;
				}
			}
			else
			{
				ItemKey items = value as ItemKey;
				if (items != null && index < items.Count)
				{
					CurveProperties item = items[index] as CurveProperties;
					if (item != null)
					{
						return item;
					}
				}
			}
			return CurveProperties.ffb;
		}

		/// <summary>
		/// Two locators are equal when the hash codes of their resolved values match. So locators
		/// on different containers compare equal if both resolve to the same value.
		/// </summary>
		public sealed override bool Equals(object obj)
		{
			if (!(obj is ValueLocator))
			{
				return false;
			}
			if ((object)this == obj)
			{
				return true;
			}
			return ((ValueLocator)obj).GetHashCode() == GetHashCode();
		}

		public sealed override int GetHashCode()
		{
			return ResolveValue().GetHashCode();
		}

		public sealed override string ToString()
		{
			return ResolveValue().ToString();
		}

		/// <summary>
		/// An empty array is returned as it is, without calling EncodeCore. Decode has no such
		/// shortcut. Any exception from the core call is wrapped in LoadFailedException with the
		/// resolved value's text as its message.
		/// </summary>
		internal byte[] Encode(byte[] data)
		{
			byte[] result;
			try
			{
				result = ((data.Length == 0) ? data : this.EncodeCore(data));
			}
			catch (Exception innerException)
			{
				throw new LoadFailedException(this.ToString(), innerException);
			}
			return result;
		}

		internal byte[] Decode(byte[] data)
		{
			byte[] result;
			try
			{
				result = this.DecodeCore(data);
			}
			catch (Exception innerException)
			{
				throw new LoadFailedException(this.ToString(), innerException);
			}
			return result;
		}

		/// <summary>
		/// Looks up the Ng entry first and falls back to eB, but any newly created structure is
		/// always stored under Ng. The entry may be an array of dictionaries or a single
		/// dictionary. When create is true, missing slots are filled so the new dictionary lands
		/// exactly at index.
		/// </summary>
		internal CurveContext EnsureContainer(bool create)
		{
			if (container == null || index < 0)
			{
				return emptyContainer;
			}
			CurvePoint value = (DictionaryAccess.C(container, CurveProperties.Ng, true, new DataTag[] { DataTag.Array, DataTag.Dictionary }) ?? DictionaryAccess.C(container, CurveProperties.eB, true, new DataTag[] { DataTag.Array, DataTag.Dictionary }));
			ItemKey items = value as ItemKey;
			if (items != null)
			{
				if (index < items.Count)
				{
					// An existing slot must hold a dictionary or an empty marker. Any other value
					// throws through ValueErrors.Z, which names Dictionary and Null as the
					// accepted kinds.
					value = items[index].fJFgZ();
					CurveContext existing = value as CurveContext;
					if (existing != null)
					{
						return existing;
					}
					if (value is EmptyMarker)
					{
						if (create)
						{
							existing = CurveContext.lia();
							items[index] = existing;
							return existing;
						}
						return emptyContainer;
					}
					else
					{
						throw ValueErrors.Z(items, index, value, new DataTag[]
						{
							DataTag.Dictionary,
							DataTag.Null
						});
					}
				}
				else
				{
					// Pads the array with placeholders up to index and then appends. For Count 1
					// and index 3, two placeholders bring Count to 3, and the new dictionary
					// becomes element 3.
					if (create)
					{
						while (index > items.Count)
						{
							items.Add(CurvePoint.Z());
						}
						CurveContext added = CurveContext.lia();
						items.Add(added);
						return added;
					}
					return emptyContainer;
				}
			}
			else
			{
				CurveContext single = value as CurveContext;
				if (single != null)
				{
					if (index == 0)
					{
						return single;
					}
					// Turns the single dictionary into an array sized index + 1. For index 2 the
					// array is [result of single.Z(true), placeholder, new dictionary], and it
					// replaces the Ng entry.
					if (create)
					{
						ItemKey list = ItemKey.Z(index + 1);
						list.Add(single.Z(true));
						for (int i = 1; i < index; i++)
						{
							list.Add(CurvePoint.Z());
						}
						CurveContext created = CurveContext.lia();
						list.Add(created);
						container[CurveProperties.Ng] = list;
						return created;
					}
					return emptyContainer;
				}
				else
				{
					// With no usable entry, index 0 stores the new dictionary directly. Any other
					// index stores an array of index placeholders followed by the new dictionary.
					if (create)
					{
						CurveContext created = CurveContext.lia();
						if (index == 0)
						{
							container[CurveProperties.Ng] = created;
						}
						else
						{
							ItemKey list = ItemKey.Z(index + 1);
							for (int j = 0; j < index; j++)
							{
								list.Add(CurvePoint.Z());
							}
							list.Add(created);
							container[CurveProperties.Ng] = list;
						}
						return created;
					}
					return emptyContainer;
				}
			}
		}

		/// <summary>
		/// Sets the private fields through an object initializer, which works here because the code
		/// is inside ValueLocator itself.
		/// </summary>
		internal static T Create<T>(CurveContext source, int position) where T : ValueLocator, new()
		{
			return new T
			{
				container = source,
				index = position
			};
		}

		/// <summary>
		/// Checks each kind against a fixed CurveProperties constant in turn. Any kind that matches
		/// none of them gets a RawAccessor.
		/// </summary>
		internal static ValueLocator CreateFor(CurveProperties kind, CurveContext source, int position)
		{
			if (kind.Equals(CurveProperties.VA))
			{
				return ValueLocator.Create<ObjectAccessor>(source, position);
			}
			if (kind.Equals(CurveProperties.fA))
			{
				return ValueLocator.Create<ArrayAccessor>(source, position);
			}
			if (kind.Equals(CurveProperties.U9))
			{
				return ValueLocator.Create<StringAccessor>(source, position);
			}
			if (kind.Equals(CurveProperties.Dg))
			{
				return ValueLocator.Create<IntegerAccessor>(source, position);
			}
			if (kind.Equals(CurveProperties.dg))
			{
				return ValueLocator.Create<PayloadDecoder>(source, position);
			}
			if (kind.Equals(CurveProperties.fT))
			{
				return ValueLocator.Create<FloatAccessor>(source, position);
			}
			if (kind.Equals(CurveProperties.wx))
			{
				return ValueLocator.Create<DoubleAccessor>(source, position);
			}
			if (kind.Equals(CurveProperties.Fx))
			{
				return ValueLocator.Create<DateAccessor>(source, position);
			}
			if (kind.Equals(CurveProperties.s0))
			{
				return ValueLocator.Create<ByteAccessor>(source, position);
			}
			if (kind.Equals(CurveProperties.qS))
			{
				return ValueLocator.Create<GuidAccessor>(source, position);
			}
			return ValueLocator.Create<RawAccessor>(source, position);
		}
	}

/// <summary>
/// A record with one 16-bit field. Reading takes only that field, while writing lets the base class
/// write first and then adds the field.
/// </summary>
[RecordAttribute2(y = MetaRecordType.META_PAINTREGION, U = 4u)]
	internal sealed class PaintRegionRecord : RecordBase
	{
		private ushort mode;

		public PaintRegionRecord()
		{
		}

		public ushort Mode()
		{
			return this.mode;
		}

		public void Mode(ushort value)
		{
			this.mode = value;
		}

		public override void oiFgZ(BinaryReader reader)
		{
			this.Mode(reader.ReadUInt16());
		}

		public override void oiFgZ(BinaryWriter writer)
		{
			base.oiFgZ(writer);
			writer.Write(this.Mode());
		}

		protected override void RbFgZ(StringBuilder builder)
		{
			base.RbFgZ(builder);
			builder.AppendLine(StringTable.Z(-1807012109) + this.Mode().ToString());
		}
	}

/// <summary>
/// Read takes 40 bytes in this exact order: two UInt16 values, one Int32, twenty single bytes and
/// three Int32 values. Changing the order of the calls would shift every field after the change.
/// There is no write method in this class.
/// </summary>
[FieldSizeAttribute(C = 4)]
	internal sealed class BitmapHeaderRecord : BinaryRecordBase
	{
		private ushort signature;

		private ushort revision;

		private int length;

		private byte planes;

		private byte bitsPerPixel;

		private byte compression;

		private byte sizeImage;

		private byte xPelsPerMeter;

		private byte yPelsPerMeter;

		private byte clrUsed;

		private byte clrImportant;

		private byte red;

		private byte green;

		private byte blue;

		private byte alpha;

		private byte cyan;

		private byte magenta;

		private byte yellow;

		private byte black;

		private byte unused;

		private byte intent;

		private byte profile;

		private byte shape;

		private int width;

		private int height;

		private int depth;

		public BitmapHeaderRecord()
		{
		}

		public ushort Signature()
		{
			return this.signature;
		}

		public void Signature(ushort value)
		{
			this.signature = value;
		}

		public ushort Revision()
		{
			return this.revision;
		}

		public void Revision(ushort value)
		{
			this.revision = value;
		}

		public int Length()
		{
			return this.length;
		}

		public void Length(int value)
		{
			this.length = value;
		}

		public byte Planes()
		{
			return this.planes;
		}

		public void Planes(byte value)
		{
			this.planes = value;
		}

		public byte BitsPerPixel()
		{
			return this.bitsPerPixel;
		}

		public void BitsPerPixel(byte value)
		{
			this.bitsPerPixel = value;
		}

		public byte Compression()
		{
			return this.compression;
		}

		public void Compression(byte value)
		{
			this.compression = value;
		}

		public byte SizeImage()
		{
			return this.sizeImage;
		}

		public void SizeImage(byte value)
		{
			this.sizeImage = value;
		}

		public byte XPelsPerMeter()
		{
			return this.xPelsPerMeter;
		}

		public void XPelsPerMeter(byte value)
		{
			this.xPelsPerMeter = value;
		}

		public byte YPelsPerMeter()
		{
			return this.yPelsPerMeter;
		}

		public void YPelsPerMeter(byte value)
		{
			this.yPelsPerMeter = value;
		}

		public byte ClrUsed()
		{
			return this.clrUsed;
		}

		public void ClrUsed(byte value)
		{
			this.clrUsed = value;
		}

		public byte ClrImportant()
		{
			return this.clrImportant;
		}

		public void ClrImportant(byte value)
		{
			this.clrImportant = value;
		}

		public byte Red()
		{
			return this.red;
		}

		public void Red(byte value)
		{
			this.red = value;
		}

		public byte Green()
		{
			return this.green;
		}

		public void Green(byte value)
		{
			this.green = value;
		}

		public byte Blue()
		{
			return this.blue;
		}

		public void Blue(byte value)
		{
			this.blue = value;
		}

		public byte Alpha()
		{
			return this.alpha;
		}

		public void Alpha(byte value)
		{
			this.alpha = value;
		}

		public byte Cyan()
		{
			return this.cyan;
		}

		public void Cyan(byte value)
		{
			this.cyan = value;
		}

		public byte Magenta()
		{
			return this.magenta;
		}

		public void Magenta(byte value)
		{
			this.magenta = value;
		}

		public byte Yellow()
		{
			return this.yellow;
		}

		public void Yellow(byte value)
		{
			this.yellow = value;
		}

		public byte Black()
		{
			return this.black;
		}

		public void Black(byte value)
		{
			this.black = value;
		}

		public byte Unused()
		{
			return this.unused;
		}

		public void Unused(byte value)
		{
			this.unused = value;
		}

		public byte Intent()
		{
			return this.intent;
		}

		public void Intent(byte value)
		{
			this.intent = value;
		}

		public byte Profile()
		{
			return this.profile;
		}

		public void Profile(byte value)
		{
			this.profile = value;
		}

		public byte Shape()
		{
			return this.shape;
		}

		public void Shape(byte value)
		{
			this.shape = value;
		}

		public int Width()
		{
			return this.width;
		}

		public void Width(int value)
		{
			this.width = value;
		}

		public int Height()
		{
			return this.height;
		}

		public void Height(int value)
		{
			this.height = value;
		}

		public int Depth()
		{
			return this.depth;
		}

		public void Depth(int value)
		{
			this.depth = value;
		}

		public override void jWFgZ(BinaryReader reader)
		{
			this.Signature(reader.ReadUInt16());
			this.Revision(reader.ReadUInt16());
			this.Length(reader.ReadInt32());
			this.Planes(reader.ReadByte());
			this.BitsPerPixel(reader.ReadByte());
			this.Compression(reader.ReadByte());
			this.SizeImage(reader.ReadByte());
			this.XPelsPerMeter(reader.ReadByte());
			this.YPelsPerMeter(reader.ReadByte());
			this.ClrUsed(reader.ReadByte());
			this.ClrImportant(reader.ReadByte());
			this.Red(reader.ReadByte());
			this.Green(reader.ReadByte());
			this.Blue(reader.ReadByte());
			this.Alpha(reader.ReadByte());
			this.Cyan(reader.ReadByte());
			this.Magenta(reader.ReadByte());
			this.Yellow(reader.ReadByte());
			this.Black(reader.ReadByte());
			this.Unused(reader.ReadByte());
			this.Intent(reader.ReadByte());
			this.Profile(reader.ReadByte());
			this.Shape(reader.ReadByte());
			this.Width(reader.ReadInt32());
			this.Height(reader.ReadInt32());
			this.Depth(reader.ReadInt32());
		}
	}

internal static class DocumentExtensions
	{
		/// <summary>
		/// Maps Alignment.Z to a single underline and Alignment.C to a double underline. Every
		/// other value gives no underline.
		/// </summary>
		public static UnderlineType ToUnderlineType(this Alignment alignment)
		{
			if (alignment == Alignment.Z)
			{
				return UnderlineType.Single;
			}
			if (alignment != Alignment.C)
			{
				return UnderlineType.None;
			}
			return UnderlineType.Double;
		}

		/// <summary>
		/// The components from u are scaled by 255, and the cast to byte truncates them. An alpha
		/// of 0.5 with red 0.5 gives 127 for both. If u fails, the result is Color.Empty.
		/// </summary>
		public static Color ToColor(this CellAlignment alignment, double alpha)
		{
			if (!alignment.u(out double red, out double green, out double blue))
			{
				return Color.Empty;
			}
			return new Color((byte)(alpha * 255.0), (byte)(255.0 * red), (byte)(255.0 * green), (byte)(255.0 * blue));
		}
	}

/// <summary>
/// Three floats, 12 bytes in all. ReadFrom and WriteTo use the same order, horizontal, vertical and
/// depth, so a written record reads back unchanged.
/// </summary>
[RecordAttribute(C = 12)]
	internal sealed class Vector3Record : Describable
	{
		private float horizontal;

		private float vertical;

		private float depth;

		public Vector3Record()
		{
		}

		public float Horizontal()
		{
			return this.horizontal;
		}

		public void Horizontal(float value)
		{
			this.horizontal = value;
		}

		public float Vertical()
		{
			return this.vertical;
		}

		public void Vertical(float value)
		{
			this.vertical = value;
		}

		public float Depth()
		{
			return this.depth;
		}

		public void Depth(float value)
		{
			this.depth = value;
		}

		public override void ReadFrom(BinaryReader reader)
		{
			this.Horizontal(reader.ReadSingle());
			this.Vertical(reader.ReadSingle());
			this.Depth(reader.ReadSingle());
		}

		public override void WriteTo(BinaryWriter writer)
		{
			writer.Write(this.Horizontal());
			writer.Write(this.Vertical());
			writer.Write(this.Depth());
		}

		public override void AppendDescription(StringBuilder builder)
		{
			base.AppendDescription(builder);
			builder.AppendLine(StringTable.Z(-1807013590) + this.Horizontal().ToString());
			builder.AppendLine(StringTable.Z(-1807013607) + this.Vertical().ToString());
			builder.AppendLine(StringTable.Z(-1807013624) + this.Depth().ToString());
		}
	}

[EmfRecordAttribute(y = EmfRecordType.EMR_SETICMPROFILEW, b = true)]
	internal sealed class BlobRecord : EmfRecordBase
	{
		private uint wordCount;

		private uint byteSize;

		private uint dataLength;

		private byte[] payload;

		public BlobRecord()
		{
		}

		public uint WordCount()
		{
			return this.wordCount;
		}

		public void WordCount(uint value)
		{
			this.wordCount = value;
		}

		public uint ByteSize()
		{
			return this.byteSize;
		}

		public void ByteSize(uint value)
		{
			this.byteSize = value;
		}

		public uint DataLength()
		{
			return this.dataLength;
		}

		public void DataLength(uint value)
		{
			this.dataLength = value;
		}

		public byte[] Payload()
		{
			return this.payload;
		}

		public void Payload(byte[] value)
		{
			this.payload = value;
		}

		/// <summary>
		/// After three UInt32 values, the payload length is ByteSize plus DataLength; WordCount
		/// plays no part. For ByteSize 8 and DataLength 100, 108 bytes are read.
		/// BinaryReader.ReadBytes returns fewer bytes if the stream ends first.
		/// </summary>
		public override void ReadFields(BinaryReader reader)
		{
			this.WordCount(reader.ReadUInt32());
			this.ByteSize(reader.ReadUInt32());
			this.DataLength(reader.ReadUInt32());
			this.Payload(reader.ReadBytes((int)(this.ByteSize() + this.DataLength())));
		}
	}

internal sealed class NumberedField : ControlBase, INumberedField, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
	{
		/// <summary>
		/// When no name is given, the name falls back to CurveDefaults.xA.
		/// </summary>
		public NumberedField(ContainerContext context, string name = null, string value = null)
			: base(context, name ?? CurveDefaults.xA, value, (ElementFlags)50u)
		{
		}

		/// <summary>
		/// Stored as text. The getter parses it with the invariant culture and returns null for a
		/// missing or non-integer value. Setting null passes null to the store.
		/// </summary>
		public int? Number
		{
			get
			{
				if (int.TryParse(PropertyStore.Z(this, FieldKey.I), NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
				{
					return result;
				}
				return null;
			}
			set
			{
				PropertyStore.Z(this, FieldKey.I, value.HasValue ? value.Value.ToString() : null, false);
			}
		}
	}

internal static class DefaultStyles
	{
		public static readonly string DefaultFontName = ResourceKeys.Wh;

		public static readonly string[] FallbackFonts = new string[2]
		{
			ResourceKeys.Vh,
			ResourceKeys.Rh
		};

		public static readonly Binding DefaultResolver = ColorDefaults.fh;

		public static readonly INode EmptyValue = null;

		public static readonly ElementKind3 DefaultMode = default(ElementKind3);
	}

internal static class ValueDefaults
	{
		/// <summary>
		/// Resolves by delegating to a fixed inner binding. It also converts between two parallel
		/// value sequences and one sequence of pairs.
		/// </summary>
		private sealed class ValueCombiner : Binding, CombinerBase
		{
			private static readonly Binding inner = ColorDefaults.Z(new Binding[] { RuleBuilder.Z(ColorDefaults.J), ColorDefaults.Z(Catalog.M) });

			public INode Resolve(CharCursor cursor)
			{
				return inner.Resolve(cursor);
			}

			/// <summary>
			/// Requires at least two entries in values. Two ValueSequence values of equal length
			/// are paired by position, so [a, b] and [c, d] become [(a, c), (b, d)]. Any other
			/// input gives null.
			/// </summary>
			public INode Combine(INode[] values)
			{
				ValueSequence first = values[0] as ValueSequence;
				ValueSequence second = values[1] as ValueSequence;
				if (first != null && second != null && first.Z().Length == second.Z().Length)
				{
					INode[] pairs = new INode[first.Z().Length];
					for (int i = 0; i < pairs.Length; i++)
					{
						pairs[i] = new ValuePair(first.Z()[i], second.Z()[i]);
					}
					return new ValueSequence(pairs);
				}
				return null;
			}

			/// <summary>
			/// Does the reverse of Combine. Elements that are not ValuePair are dropped by OfType,
			/// so both output sequences contain only the paired elements, in order.
			/// </summary>
			public INode[] Split(INode value)
			{
				if (value is ValueSequence sequence)
				{
					IEnumerable<ValuePair> pairs = sequence.Z().OfType<ValuePair>();
					INode[] firsts = pairs.Select<ValuePair, INode>(pair => pair.Z()).ToArray();
					INode[] seconds = pairs.Select<ValuePair, INode>(pair => pair.u()).ToArray();
					return new INode[2]
					{
						new ValueSequence(firsts),
						new ValueSequence(seconds)
					};
				}
				return null;
			}
		}

		public static string defaultName = ResourceKeys.H;

		public static string[] fallbackNames = new string[1] { ResourceKeys.G };

		public static string[] keyNames = new string[2]
		{
			ResourceKeys.q,
			ResourceKeys.c
		};

		public static Binding combiner = new ValueCombiner();

		public static INode emptyValue = Catalog.M;

		public static ElementKind3 mode = (ElementKind3)24;
	}

/// <summary>
/// Only two instances exist, primary and secondary, and equality is by reference. The == operator
/// also treats two nulls as equal and a null and an instance as unequal.
/// </summary>
internal sealed class NamedConstant : IEquatable<NamedConstant>
	{
		private string text;

		private NamedConstant()
		{
		}

		private static readonly NamedConstant primary = new NamedConstant
		{
			text = StringTable.Z(-1807019038)
		};

		private static readonly NamedConstant secondary = new NamedConstant
		{
			text = StringTable.Z(-1807019050)
		};

		public static NamedConstant GetPrimary()
		{
			return primary;
		}

		public static NamedConstant GetSecondary()
		{
			return secondary;
		}

		public bool Equals(NamedConstant other)
		{
			return (object)this == other;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as NamedConstant);
		}

		public override int GetHashCode()
		{
			return this.text.GetHashCode();
		}

		public override string ToString()
		{
			return this.text;
		}

		public static bool operator ==(NamedConstant left, NamedConstant right)
		{
			if ((object)left != null)
			{
				return left.Equals(right);
			}
			return (object)right == null;
		}

		public static bool operator !=(NamedConstant left, NamedConstant right)
		{
			return !(left == right);
		}
	}

internal sealed class ScanState
	{
		public bool IsActive;

		public int Start;

		public int Length;

		public int Position;

		public int Limit;
	}

internal sealed class ColumnSeparatorElement2 : ContentNavigator
	{
		public ColumnSeparatorElement2(SectionBlock block)
			: base(block)
		{
		}

		public override Element GetPadding()
		{
			return ((LayoutNode)Group()).GetPadding();
		}

		/// <summary>
		/// Draws the column's content, then an optional separator line at its right side.
		/// </summary>
		public override void Render(Canvas canvas, RenderOptions options, Matrix matrix)
		{
			// The matrix is moved to this column's top-left corner before the base render, so both
			// the content and the separator line use coordinates local to the column.
			matrix = matrix.hxw();
			matrix.Z(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top);
			base.Render(canvas, options, matrix);
			// A line is drawn only when the section's page setup asks for lines between columns
			// and a next column exists, so the last column never gets one.
			if ((((LayoutNode)this).GetPadding() as Section).PageSetup.TextColumns.LineBetween && NextInGroup() != null)
			{
				// The line is centred in the gap between this column's right edge and the next
				// column's left edge. For edges at 200 and 220, the centre is 210, taken relative
				// to this column's left edge because the matrix is already moved. It runs the full
				// height of this column.
				double num = (((LayoutNode)this).Bounds().Right + NextInGroup().Bounds().Left) / 2.0 - ((LayoutNode)this).Bounds().Left;
				Point[] vertices = new Point[2]
				{
					new Point(num, 0.0),
					new Point(num, ((LayoutNode)this).Bounds().Height)
				};
				canvas.xYFgZ(vertices, new Pen(Color.Black)
				{
					Width = 0.5
				}, (Brush)null, matrix);
			}
		}
	}

internal sealed partial class BufferAdapter
{
	private BufferMode mode;
	private ChunkSource source;
	private ChunkStore<byte> store;
	private byte[][] buffer;
	private int chunkSize;
	private int offset;
	private int position;

	/// <summary>
	/// Nothing is allocated unless source.bda is set. In that case the buffer holds H times c
	/// entries in chunks of bA, either through a ChunkStore filled from the source or as a plain
	/// array of arrays.
	/// </summary>
	public BufferAdapter(ChunkSource source, bool useStore)
	{
		this.source = source;
		if (source.bda)
		{
			this.chunkSize = source.bA;
			if (useStore)
			{
				this.store = ChunkStoreFactory.Z(source.H * source.c, BufferMath.u(source.q, this.chunkSize));
				this.store.u(source);
			}
			else
			{
				this.buffer = ChunkStoreFactory.jif(source.H * source.c, this.chunkSize);
			}
		}
	}

	/// <summary>
	/// Sets the mode for the next pass and always resets offset and position to zero. BufferOp.Z
	/// uses the scratch buffer when bda is set and passes data straight through otherwise. C and u
	/// need the store, and without it an error is reported through the source.
	/// </summary>
	public void SetState(BufferOp operation)
	{
		switch (operation)
		{
		case BufferOp.Z:
			if (source.bda)
			{
				mode = BufferMode.Z;
				if (this.buffer == null)
				{
					this.buffer = this.store?.C(0, this.chunkSize);
				}
			}
			else
			{
				mode = BufferMode.C;
			}
			break;
		case BufferOp.C:
			if (this.store == null)
			{
				((ChunkStoreFactory)source).Z(BufferError.Z);
			}
			mode = BufferMode.u;
			break;
		case BufferOp.u:
			if (this.store == null)
			{
				((ChunkStoreFactory)source).Z(BufferError.Z);
			}
			mode = BufferMode.y;
			break;
		default:
			((ChunkStoreFactory)source).Z(BufferError.Z);
			break;
		}
		this.offset = (this.position = 0);
	}

	/// <summary>
	/// Hands the call to the handler for the mode chosen by the last SetState call. An unknown mode
	/// reports BufferError.y.
	/// </summary>
	public void Process(BufferItem[] items, ref int itemIndex, int itemCount, byte[][] output, ref int outputIndex, int outputCount)
	{
		switch (mode)
		{
		case BufferMode.Z:
			this.ProcessBuffered(items, ref itemIndex, itemCount, output, ref outputIndex, outputCount);
			break;
		case BufferMode.u:
			this.ProcessToStore(items, ref itemIndex, itemCount, ref outputIndex);
			break;
		case BufferMode.C:
			source.rA.XmFgZ(items, ref itemIndex, itemCount, output, ref outputIndex, outputCount);
			break;
		case BufferMode.y:
			this.CopyFromStore(output, ref outputIndex, outputCount);
			break;
		default:
			((ChunkStoreFactory)source).Z(BufferError.y);
			break;
		}
	}

	/// <summary>
	/// Asks for at most chunkSize entries, or fewer if less output space remains. The producer
	/// fills the scratch buffer from index 0, then jA copies the filled count into output and
	/// outputIndex advances by that count.
	/// </summary>
	private void ProcessBuffered(BufferItem[] items, ref int itemIndex, int itemCount, byte[][] output, ref int outputIndex, int outputCount)
	{
		int num = outputCount - outputIndex;
		if (num > this.chunkSize)
		{
			num = this.chunkSize;
		}
		int num2 = 0;
		source.rA.XmFgZ(items, ref itemIndex, itemCount, this.buffer, ref num2, num);
		source.jA.kmFgZ(this.buffer, 0, output, outputIndex, num2);
		outputIndex += num2;
	}

	/// <summary>
	/// A new chunk is loaded from the store at offset whenever position is back at 0. Only the
	/// entries added in this call are passed to jA, with no output array. outputIndex grows by that
	/// count, although nothing is written to output.
	/// </summary>
	private void ProcessToStore(BufferItem[] items, ref int itemIndex, int itemCount, ref int outputIndex)
	{
		if (this.position == 0)
		{
			this.buffer = this.store.C(this.offset, this.chunkSize);
		}
		int num = this.position;
		source.rA.XmFgZ(items, ref itemIndex, itemCount, this.buffer, ref this.position, this.chunkSize);
		if (this.position > num)
		{
			int num2 = this.position - num;
			source.jA.kmFgZ(this.buffer, num, (byte[][])null, 0, num2);
			outputIndex += num2;
		}
		// A full chunk moves offset on by chunkSize. With chunkSize 16, position 10 and six new
		// entries, entries 10 to 15 are handled, position reaches 16, and the next call loads the
		// chunk at offset + 16.
		if (this.position >= this.chunkSize)
		{
			this.offset += this.chunkSize;
			this.position = 0;
		}
	}

	/// <summary>
	/// Copies as many entries as are left in the current chunk, capped by the free output space and
	/// by the entries left in the source (q minus offset). With chunkSize 16, position 4, room for
	/// 20 and 8 left, it copies 8.
	/// </summary>
	private void CopyFromStore(byte[][] output, ref int outputIndex, int outputCount)
	{
		if (this.position == 0)
		{
			this.buffer = this.store.C(this.offset, this.chunkSize);
		}
		int num = this.chunkSize - this.position;
		int num2 = outputCount - outputIndex;
		if (num > num2)
		{
			num = num2;
		}
		num2 = source.q - this.offset;
		if (num > num2)
		{
			num = num2;
		}
		source.jA.kmFgZ(this.buffer, this.position, output, outputIndex, num);
		outputIndex += num;
		this.position += num;
		if (this.position >= this.chunkSize)
		{
			this.offset += this.chunkSize;
			this.position = 0;
		}
	}
}

internal sealed class TextField : ControlBase, ITextField, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
	{
		public TextField(ContainerContext context, string value = null)
			: base(context, CurveDefaults.W, value, default(ElementFlags))
		{
		}

		public string Text
		{
			get
			{
				return PropertyStore.Z(this, FieldKey.Z);
			}
			set
			{
				PropertyStore.Z(this, FieldKey.Z, value, false);
			}
		}

		/// <summary>
		/// Collects the elements of the owner found by ChildEnumerator whose owner is this field. A
		/// nested TextField is replaced by its own Items, so the result is flat. With no owner, the
		/// result is empty.
		/// </summary>
		public IEnumerable<IElement> Items()
		{
			CallOptions owner = ChildEnumerator.Z<OwnerMarker>(this)?.u;
			if (owner != null)
			{
				List<IElement> list = new List<IElement>();
				foreach (IElement item in ((IElement)owner).C)
				{
					if ((object)GetOwner(item) == this)
					{
						if (item is TextField field)
						{
							list.AddRange(field.Items());
						}
						else
						{
							list.Add(item);
						}
					}
				}
				return list;
			}
			return Enumerable.Empty<IElement>();
		}

		/// <summary>
		/// The owner is read from a different member depending on the element kind. Any other kind
		/// gives null, so those elements are never collected by Items.
		/// </summary>
		private static CallOptions GetOwner(IElement element)
		{
			switch (element.m)
			{
			case ElementKind2.u:
				return ((CallOptions)element).m;
			case ElementKind2.y:
				return ((NodeWrapper)element).u;
			default:
				return null;
			}
		}
	}

[CssPropertyAttribute("CompositionEvent")]
	internal sealed class CompositionEvent : nS
	{
		private string data;

		public CompositionEvent()
		{
		}

		/// <summary>
		/// A null data argument becomes an empty string, so Data is non-null after this
		/// constructor.
		/// </summary>
		[E]
		[q(1, true)]
		public CompositionEvent(string type, bool bubbles = false, bool cancelable = false, vC view = null, string data = null)
		{
			this.InitCompositionEvent(type, bubbles, cancelable, view, data ?? string.Empty);
		}

		[CssPropertyAttribute("data")]
		public string Data
		{
			get
			{
				return this.data;
			}
			private set
			{
				this.data = value;
			}
		}

		/// <summary>
		/// Passes 0 as the last argument of the base Z call. Data has a private setter and changes
		/// only through this method.
		/// </summary>
		[CssPropertyAttribute("initCompositionEvent")]
		public void InitCompositionEvent(string type, bool bubbles, bool cancelable, vC view, string data)
		{
			this.Z(type, bubbles, cancelable, view, 0);
			this.Data = data;
		}
	}

internal sealed class CompositionAttributeElement : ItemCollection
{
	/// <summary>
	/// Matching is case-insensitive because the set uses OrdinalIgnoreCase.
	/// </summary>
	private static readonly HashSet<string> childNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
	{
		ResourceKeys.d9,
		ResourceKeys.O9,
		ResourceKeys.Yg,
		ResourceKeys.I9,
		ResourceKeys.p9,
		ResourceKeys.qh,
		ResourceKeys.Lg,
		ResourceKeys.lg,
		ResourceKeys.og,
		ResourceKeys.ZB,
		ResourceKeys.uB
	};

	internal CompositionAttributeElement(ElementContext context)
		: base(context, ElementKind4.kc, CssNames.U, childNames)
	{
	}

	protected override void InFgu(On node)
	{
	}
}

internal sealed class ShorthandValue : ShorthandBase, INode
	{
		private readonly LengthItem bottom;

		private readonly LengthItem left;

		private readonly LengthItem right;

		private readonly LengthItem top;

		private readonly bool important;

		public ShorthandValue(LengthItem top, LengthItem right, LengthItem bottom, LengthItem left, bool important)
		{
			this.top = top;
			this.right = right;
			this.bottom = bottom;
			this.left = left;
			this.important = important;
		}

		public LengthItem Bottom()
		{
			return this.bottom;
		}

		public LengthItem Left()
		{
			return this.left;
		}

		public LengthItem Top()
		{
			return this.top;
		}

		public LengthItem Right()
		{
			return this.right;
		}

		public bool IsImportant()
		{
			return this.important;
		}

		/// <summary>
		/// The sides are written in the order top, right, bottom, left, separated by spaces, and
		/// any side equal to LengthItem.D is skipped. If top equals D, no side is written at all.
		/// For top 1px, right 2px, the others D and important set, the text is "1px 2px " followed
		/// by FlagOptions.uB.
		/// </summary>
		public string Text
		{
			get
			{
				StringBuilder stringBuilder = StringBuilderPool.ips();
				if (!this.top.Equals(LengthItem.D))
				{
					stringBuilder.Append(this.top.Text);
					if (!this.right.Equals(LengthItem.D))
					{
						stringBuilder.Append(' ');
						stringBuilder.Append(this.right.Text);
					}
					if (!this.bottom.Equals(LengthItem.D))
					{
						stringBuilder.Append(' ');
						stringBuilder.Append(this.bottom.Text);
					}
					if (!this.left.Equals(LengthItem.D))
					{
						stringBuilder.Append(' ');
						stringBuilder.Append(this.left.Text);
					}
					if (this.important)
					{
						stringBuilder.Append(' ');
					}
				}
				if (this.important)
				{
					stringBuilder.Append(FlagOptions.uB);
				}
				return StringBuilderPool.Z(stringBuilder);
			}
		}
	}
