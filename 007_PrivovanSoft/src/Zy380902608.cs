/*
 * Collects small helpers for a document and font processing program: a writer base with settings
 * factories, a glyph value table, a composite name node, a pixel sample description, a text
 * formatter for writable nodes, a big-endian byte cursor, a tag-to-element factory, resolver
 * combinators and a Lab-to-RGB color converter. Most of these types stand alone; TableBase.Create
 * picks a subclass, and TextFormatter hands some formats to NodeFormatter.Instance. ByteCursor
 * keeps a base offset so that a child cursor can view the same array from a later start.
 * ColorConverter needs Initialize before either conversion method, since that call fills the
 * lookup tables, step sizes and white point.
 */
using System;

internal abstract class WriterBase
{
	protected WriterBase()
	{
	}

	/// <summary>
	/// Returns null here; a subclass that can write overrides this to supply a delegate that takes
	/// the document, the target stream and the writer.
	/// </summary>
	internal virtual Action<Document4, global::System.IO.Stream, WriterBase> GetWriteAction()
	{
		return null;
	}

	/// <summary>
	/// These factories build a new settings object on each call and cache nothing.
	/// </summary>
	public static ExportSettings CreateInstance()
	{
		return new ExportSettings();
	}

	public static ExportOptions CreateBuilder()
	{
		return new ExportOptions();
	}

	public static SerializerSettings CreateCollector()
	{
		return new SerializerSettings();
	}
}
internal sealed class FlaggedNode : NodeBase3
{
	/// <summary>
	/// The key name is fixed to KeyNames.JA and the flags to 2048, so callers choose only the
	/// context and an optional style.
	/// </summary>
	public FlaggedNode(DocumentContext context, string style = null)
		: base(context, KeyNames.JA, style, (ElementFlags2)2048u)
	{
	}
}
/// <summary>
/// Holds one int per glyph in Values, sized by count; Position from LayoutBase is the number of
/// entries that the formatting methods print.
/// </summary>
internal abstract class TableBase : LayoutBase
{
	protected internal int Dimension;

	public int[] Values;

	protected internal TableBase(int count, int size)
		: base(null, count)
	{
		Values = new int[count];
		Dimension = size;
	}

	protected internal TableBase(ArrayShape shape, int count, int size)
		: base(shape, count)
	{
		Dimension = size;
		Values = new int[count];
	}

	/// <summary>
	/// For Dimension 2048 and Position 25 this yields "[charmaps=, size=2048, numglyphs=25]".
	/// </summary>
	public override string ToString()
	{
		global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder("[charmaps=");
		stringBuilder.Append(", size=" + Dimension);
		stringBuilder.Append(", numglyphs=" + Position);
		return stringBuilder.Append("]").ToString();
	}

	/// <summary>
	/// Prints full rows of ten values, each labelled with the index of its first glyph, then a last
	/// row with the Position % 10 remaining values. With Position 25 this gives rows for 0 and 10
	/// with ten values each, then "glyphIndex 20: " with five. With Position 20 the label
	/// "glyphIndex 20: " still appears, but with no values. Position must not exceed Values.Length.
	/// </summary>
	public virtual string FormatTable()
	{
		global::System.Text.StringBuilder result = new global::System.Text.StringBuilder("Cmap " + LayoutBase.NewLine + "sizeEM: " + Dimension + LayoutBase.NewLine);
		int num = 0;
		int num2;
		for (; num < Position / 10; num++)
		{
			result.Append("glyphIndex " + 10 * num + ": ");
			num2 = 0;
			while (num2 < 10)
			{
				result.Append(Values[10 * num + num2] + " ");
				num2++;
			}

			result.Append(LayoutBase.NewLine);
		}

		result.Append("glyphIndex " + 10 * num + ": ");
		num2 = 0;
		while (num2 < Position % 10)
		{
			result.Append(Values[10 * num + num2] + " ");
			num2++;
		}

		result.Append(LayoutBase.NewLine + LayoutBase.NewLine);
		return result.ToString();
	}

	/// <summary>
	/// shape must not be null because T is read. T equal to 1 gives a PowerCurveTable, and any
	/// other value gives an Lv.
	/// </summary>
	public static TableBase Create(ArrayShape shape, int count, int size)
	{
		if (shape.T == 1)
		{
			return new PowerCurveTable(shape, count, size);
		}

		return new Lv(shape, count, size);
	}

	/// <summary>
	/// There is no check beyond the array's own, so an index outside 0..count-1 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int GetValue(int glyphIndex)
	{
		return Values[glyphIndex];
	}
}
internal sealed class CompositeSpecifier : INamed2, BaseSource, IAxisLike, INode
{
	private readonly CompositeName2[] names;

	private readonly INode prefix;

	private readonly bool alternate;

	public CompositeSpecifier(INode prefix, CompositeName2[] names, bool alternate = false)
	{
		this.names = names;
		this.prefix = prefix;
		this.alternate = alternate;
	}

	/// <summary>
	/// Gives CharSets.I by default and CharSets.x when the node was built as alternate.
	/// </summary>
	public string Keyword {
		get {
			if (!alternate)
			{
				return CharSets.I;
			}

			return CharSets.x;
		}
	}

	/// <summary>
	/// Builds a new array on each read, with the prefix first when present, then the names in
	/// order. Cast requires each name to implement INode.
	/// </summary>
	public INode[] Arguments {
		get {
			global::System.Collections.Generic.List<INode> list = global::System.Linq.Enumerable.ToList(global::System.Linq.Enumerable.Cast<INode>((global::System.Collections.IEnumerable)names));
			if (prefix != null)
			{
				list.Insert(0, prefix);
			}

			return list.ToArray();
		}
	}

	/// <summary>
	/// Only an Angle prefix adds text here; any other prefix is left out, although Arguments
	/// includes it. The Describe of the first ColorTable.u entry equal to the angle is used, and
	/// the prefix's own Describe is the fallback. The parts are joined with no separator and passed
	/// with Keyword to StringUtil.mol.
	/// </summary>
	public string Describe {
		get {
			Angle? angle = prefix as Angle?;
			int num = angle.HasValue ? 1 : 0;
			string[] array = new string[names.Length + num];
			if (angle.HasValue)
			{
				Angle value = angle.Value;
				foreach (global::System.Collections.Generic.KeyValuePair<string, Angle> item in ColorTable.u)
				{
					if (item.Value == value)
					{
						array[0] = item.Value.Describe;
						break;
					}
				}

				array[0] = array[0] ?? prefix.Describe;
			}

			for (int i = 0; i < names.Length; i++)
			{
				// num starts at 1 when slot 0 holds the angle, so the names fill in after it.
				array[num++] = names[i].FullName;
			}

			return StringUtil.mol(Keyword, string.Join("", array));
		}
	}

	public INode GetPrefixOrDefault()
	{
		// When no prefix was given, Angle.U stands in.
		return prefix ?? (INode)Angle.U;
	}

	public CompositeName2[] Names {
		get {
			return names;
		}
	}

	public bool IsAlternate {
		get {
			return alternate;
		}
	}
}
internal abstract partial class SampleFormat
{
	/// <summary>
	/// ToString prints these fields under its own labels: Channels as width, Stride as height,
	/// Length as bitsPerSample, IsSigned as hasAlpha, Offset as stride, Padding as components and
	/// Depth as scan0.
	/// </summary>
	public int Channels;

	public int Stride;

	public int Length;

	public int Offset;

	public int Padding;

	public int Depth;

	public bool IsSigned;

	public abstract void WriteValue(object dest);

	protected SampleFormat()
	{
	}

	/// <summary>
	/// Maps a code to a width: 0 gives 8, 1 gives 16, and 3 and 4 give 32. Code 2 and any other
	/// value throw ArgumentException.
	/// </summary>
	public static int GetBitWidth(int bitsPerPixel)
	{
		return bitsPerPixel switch
		{
			0 => 8,
			1 => 16,
			3 => 32,
			4 => 32,
			_ => throw new ArgumentException(),
		};
	}

	public override string ToString()
	{
		string text = string.Empty;
		// The suffix comes from GetColorType: 0 gray, 1 palette, 3 rgb, 4 rgba; any other value
		// adds nothing.
		switch (GetColorType())
		{
			case 0:
				text = " (gray)";
				break;
			case 1:
				text = " (palette)";
				break;
			case 3:
				text = " (rgb)";
				break;
			case 4:
				text = " (rgba)";
				break;
		}

		return "[width=" + Channels + ", height=" + Stride + ", bitsPerSample=" + Length + ", hasAlpha=" + IsSigned + ", stride=" + Offset + ", components=" + Padding + ", scan0=" + Depth + text + "]";
	}
}
internal sealed class TextFormatter : WriteContext
{
	/// <summary>
	/// FormatComment emits comments only while this is true.
	/// </summary>
	private bool compact;

	/// <summary>
	/// While true, lists, blocks and declarations are written even when the content check finds
	/// nothing.
	/// </summary>
	private bool verbose;

	public TextFormatter()
	{
	}

	public bool IsCompact()
	{
		return compact;
	}

	public void SetCompact(bool value)
	{
		compact = value;
	}

	public bool IsVerbose()
	{
		return verbose;
	}

	public void SetVerbose(bool value)
	{
		verbose = value;
	}

	/// <summary>
	/// Writes each element through YTFgZ into one StringWriter over a rented builder, with no
	/// separators. It returns an empty string when not verbose and HasContent is false.
	/// </summary>
	string WriteContext.FormatList(global::System.Collections.Generic.IEnumerable<IWritable> obj)
	{
		if (IsVerbose() || HasContent(obj))
		{
			global::System.Text.StringBuilder stringBuilder = BuilderPool.RentBuilder();
			using (global::System.IO.StringWriter w = new global::System.IO.StringWriter(stringBuilder))
			{
				foreach (IWritable element in obj)
				{
					element.YTFgZ(w, this);
				}

				return BuilderPool.ReturnBuilder(stringBuilder);
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Works like FormatList but wraps the output in braces, so elements writing "a" and "b" give
	/// "{ab}".
	/// </summary>
	string WriteContext.FormatBlock(global::System.Collections.Generic.IEnumerable<IWritable> obj)
	{
		if (IsVerbose() || HasContent(obj))
		{
			global::System.Text.StringBuilder stringBuilder = BuilderPool.RentBuilder().Append('{');
			using (global::System.IO.StringWriter w = new global::System.IO.StringWriter(stringBuilder))
			{
				foreach (IWritable element in obj)
				{
					element.YTFgZ(w, this);
				}

				return BuilderPool.ReturnBuilder(stringBuilder.Append('}'));
			}
		}

		return string.Empty;
	}

	string WriteContext.FormatTag(string tagName, string className, bool closingTag)
	{
		// ("div", "x", true) gives "div x/".
		return tagName + " " + className + (closingTag ? "/" : string.Empty);
	}

	string WriteContext.FormatDeclarations(global::System.Collections.Generic.IEnumerable<IWritable> obj)
	{
		// Unlike the list and block forms, output here is triggered by any NodeBase2 element
		// rather than by HasContent.
		if (IsVerbose() || global::System.Linq.Enumerable.Any(global::System.Linq.Enumerable.OfType<NodeBase2>((global::System.Collections.IEnumerable)obj)))
		{
			global::System.Text.StringBuilder stringBuilder = BuilderPool.RentBuilder().Append('{');
			using (global::System.IO.StringWriter w = new global::System.IO.StringWriter(stringBuilder))
			{
				foreach (IWritable element in obj)
				{
					element.YTFgZ(w, this);
					w.Write(';');
				}

				// Drops the semicolon after the last element, so "a" and "b" give "{a;b}". With no
				// elements only "{" is present, nothing is removed, and the result is "{}".
				if (stringBuilder.Length > 1)
				{
					stringBuilder.Remove(stringBuilder.Length - 1, 1);
				}
			}

			return BuilderPool.ReturnBuilder(stringBuilder.Append('}'));
		}

		return string.Empty;
	}

	string WriteContext.FormatRule(string tagName, string className)
	{
		// The cast to WriteContext is needed to reach the explicit interface implementation on the
		// shared formatter.
		return ((WriteContext)NodeFormatter.Instance).FormatRule(tagName, className);
	}

	string WriteContext.FormatProperty(string tagName, string className, string value)
	{
		// ("color", "x", ": red") gives "color x: red"; an empty className drops the space, and an
		// empty value gives an empty string.
		if (!string.IsNullOrEmpty(value))
		{
			return tagName + (string.IsNullOrEmpty(className) ? string.Empty : " " + className) + value;
		}

		return string.Empty;
	}

	string WriteContext.FormatComment(string value)
	{
		if (!IsCompact())
		{
			return string.Empty;
		}

		return ((WriteContext)NodeFormatter.Instance).FormatComment(value);
	}

	/// <summary>
	/// Only ElementState items are inspected, and other writables are ignored. Kinds 4, 12, 13 and
	/// 7 recurse into their children; kinds 5, 6, 1 and 8 count when their collection has any item;
	/// any other kind counts at once. An empty sequence gives false.
	/// </summary>
	private static bool HasContent(global::System.Collections.Generic.IEnumerable<IWritable> obj)
	{
		foreach (ElementState item in global::System.Linq.Enumerable.OfType<ElementState>((global::System.Collections.IEnumerable)obj))
		{
			switch (item.Z)
			{
				case (ElementKind4)4:
				case (ElementKind4)12:
				case (ElementKind4)13:
					if (HasContent(((GroupNode)item).Z))
					{
						return true;
					}

					break;
				case (ElementKind4)7:
					if (HasContent(((ListNode)item).u))
					{
						return true;
					}

					break;
				case (ElementKind4)5:
					if (global::System.Linq.Enumerable.Any(((IResourceFields)item).C))
					{
						return true;
					}

					break;
				case (ElementKind4)6:
					if (global::System.Linq.Enumerable.Any(((SubgroupNode)item).u))
					{
						return true;
					}

					break;
				case (ElementKind4)1:
					if (global::System.Linq.Enumerable.Any(((ICssStyleRule)item).Style))
					{
						return true;
					}

					break;
				case (ElementKind4)8:
					if (global::System.Linq.Enumerable.Any(((FrameNode)item).u))
					{
						return true;
					}

					break;
				default:
					return true;
			}
		}

		return false;
	}
}
internal sealed class SubstringFilter : NamedValueBase
{
	private readonly string styleContent;

	public SubstringFilter(string metadataContent, string styleContent, string fontContent)
		: base(metadataContent, fontContent)
	{
		this.styleContent = styleContent;
	}

	/// <summary>
	/// The encoding is not used. The result is true when styleContent contains the name, and false
	/// when styleContent is null.
	/// </summary>
	public override bool TryProcess(string fontResourceName, global::System.Text.Encoding encoding)
	{
		if (styleContent != null)
		{
			return styleContent.Contains(fontResourceName);
		}

		return false;
	}

	public override void Process(EntryVisitor visitor)
	{
		visitor.G3FgZ(this, styleContent);
	}
}
/// <summary>
/// Reads values high byte first. position is an absolute index into data; the indexer and the Peek
/// and Copy methods work relative to baseOffset without moving position, while the Read methods use
/// and advance position directly.
/// </summary>
internal sealed class ByteCursor
{
	private byte[] data;

	private int baseOffset;

	private int position;

	public ByteCursor(byte[] data)
	{
		this.data = data;
		baseOffset = 0;
		position = 0;
	}

	/// <summary>
	/// The child shares the parent's array. A parent with base 0 and immutableSize 12 gives a child
	/// with base 12 and GetOffset 0.
	/// </summary>
	public ByteCursor(ByteCursor buffer, int immutableSize)
	{
		data = buffer.data;
		baseOffset = buffer.baseOffset + immutableSize;
		position = baseOffset;
	}

	public byte this[int index] {
		get {
			return data[baseOffset + index];
		}
		set {
			data[baseOffset + index] = value;
		}
	}

	public int GetAvailableLength()
	{
		return data.Length - baseOffset;
	}

	/// <summary>
	/// With 100 bytes, base 12 and position 20, this is 88 available minus offset 8, which is 80.
	/// </summary>
	public int GetUnreadLength()
	{
		return GetAvailableLength() - GetOffset();
	}

	public int GetOffset()
	{
		return position - baseOffset;
	}

	/// <summary>
	/// The value is absolute, not relative to the base, and is stored without any check.
	/// </summary>
	public void SetPosition(int newPosition)
	{
		position = newPosition;
	}

	public int GetAbsolutePosition()
	{
		return position;
	}

	public int GetBase()
	{
		return baseOffset;
	}

	public byte ReadByte()
	{
		return data[position++];
	}

	public int ReadShort()
	{
		// The bytes 0x01 0x02 give 258; results range from 0 to 65535.
		int result = (data[position] << 8) | data[position + 1];
		position += 2;
		return result;
	}

	public int PeekShort(int offset)
	{
		int num = baseOffset + offset;
		return (data[num] << 8) | data[num + 1];
	}

	public int ReadInt32()
	{
		// The top byte lands in the sign bit, so FF FF FF FF gives -1.
		int result = (data[position] << 24) | (data[position + 1] << 16) | (data[position + 2] << 8) | data[position + 3];
		position += 4;
		return result;
	}

	public int PeekInt32(int offset)
	{
		int num = baseOffset + offset;
		return (data[num] << 24) | (data[num + 1] << 16) | (data[num + 2] << 8) | data[num + 3];
	}

	/// <summary>
	/// index is relative to the base. When fewer than five bytes remain from index, the loop places
	/// the bytes that exist in the high positions and leaves the low ones zero. With 10 available
	/// and index 8, bytes 8 and 9 fill the top two bytes. An index at or past the end gives 0.
	/// </summary>
	public uint PeekUInt32(int index)
	{
		uint result;
		if (index + 4 < GetAvailableLength())
		{
			result = ((uint)(this[index] << 24) | (uint)(this[index + 1] << 16) | (uint)(this[index + 2] << 8) | (uint)this[index + 3]);
		}
		else
		{
			if (index >= GetAvailableLength())
			{
				return 0u;
			}

			result = 0u;
			for (int i = 0; i < GetAvailableLength() - index; i++)
			{
				result |= (uint)this[index + i] << ((3 - i) << 3);
			}
		}

		return result;
	}

	/// <summary>
	/// Computes the same value as PeekUInt32. It returns true and leaves outValue untouched when
	/// index is at or past the end; otherwise it stores the value and returns false.
	/// </summary>
	public bool TryPeekUInt32(int index, ref uint outValue)
	{
		uint num;
		if (index + 4 < GetAvailableLength())
		{
			num = ((uint)(this[index] << 24) | (uint)(this[index + 1] << 16) | (uint)(this[index + 2] << 8) | (uint)this[index + 3]);
		}
		else
		{
			if (index >= GetAvailableLength())
			{
				return true;
			}

			num = 0u;
			for (int i = 0; i < GetAvailableLength() - index; i++)
			{
				num |= (uint)this[index + i] << ((3 - i) << 3);
			}
		}

		outValue = num;
		return false;
	}

	public void ReadSBytes(sbyte[] buffer, int size)
	{
		for (int i = 0; i < size; i++)
		{
			// Each byte is reinterpreted, so 0xFF becomes -1; position advances by size.
			buffer[i] = (sbyte)ReadByte();
		}
	}

	public void ReadBytes(byte[] buffer, int size)
	{
		for (int i = 0; i < size; i++)
		{
			buffer[i] = ReadByte();
		}
	}

	public void ReadBytesAt(byte[] buffer, int offset, int size)
	{
		// Fills buffer from offset onward and advances position by size.
		for (int i = 0; i < size; i++)
		{
			buffer[offset + i] = ReadByte();
		}
	}

	public void CopyTo(int immutableOffset, byte[] buffer, int startOffset, int size)
	{
		for (int i = 0; i < size; i++)
		{
			buffer[startOffset + i] = this[immutableOffset + i];
		}
	}

	public void CopyToSigned(int immutableOffset, sbyte[] outputBuffer, int destinationOffset, int size)
	{
		for (int i = 0; i < size; i++)
		{
			outputBuffer[destinationOffset + i] = (sbyte)this[immutableOffset + i];
		}
	}

	/// <summary>
	/// Consumes bytes up to and including the first mismatch, so position ends there on false. An
	/// empty array gives true without reading.
	/// </summary>
	public bool MatchesBytes(byte[] expected)
	{
		for (int i = 0; i < expected.Length; i++)
		{
			if (expected[i] != ReadByte())
			{
				return false;
			}
		}

		return true;
	}
}
/// <summary>
/// Looks up six tag names, ignoring case, and builds a specific element type for each. Any other
/// name becomes a plain DocumentNode.
/// </summary>
internal sealed class TagElementFactory : IPropertyResolver<DocumentContext, DocumentNode>
{
	private delegate DocumentNode ElementBuilder(DocumentContext context, string style);

	private readonly global::System.Collections.Generic.Dictionary<string, ElementBuilder> builders = new global::System.Collections.Generic.Dictionary<string, ElementBuilder>(global::System.StringComparer.OrdinalIgnoreCase)
	{
		{
			KeyNames.Lh,
			(context, style) => new LinkElement(context, style)
		},
		{
			KeyNames.fh,
			(context, style) => new FormElement(context, style)
		},
		{
			KeyNames.Vh,
			(context, style) => new ControlElement(context, style)
		},
		{
			KeyNames.Sh,
			(context, style) => new TableElement(context, style)
		},
		{
			KeyNames.ah,
			(context, style) => new ImageElement2(context, style)
		},
		{
			KeyNames.zh,
			(context, style) => new ScriptElement(context, style)
		}
	};

	public DocumentNode Resolve(DocumentContext context, string name, string value = null, ElementFlags2 flags = default(ElementFlags2))
	{
		ElementBuilder builder;
		if (builders.TryGetValue(name, out builder))
		{
			// A matched builder gets value as its style, and flags are not passed on.
			return builder(context, value);
		}

		return new DocumentNode(context, name, value, flags);
	}
}
/// <summary>
/// Static, writable defaults for one property: its name, accepted names, resolver, initial value
/// and display mode.
/// </summary>
internal static class Defaults3
{
	public static string DefaultName = StringTable.Uh;

	public static string[] DefaultNames = new string[1]
	{
		StringTable.bh
	};

	public static IResolver DefaultQuery = RuleSets.NodeRuleAZ;

	public static INode DefaultValue = PropertyDefaults.PropertyDefault066;

	public static DisplayMode2 DefaultMode = (DisplayMode2)0;
}
internal static class QueryExtensions
{
	/// <summary>
	/// A non-null result from ExpressionParsers.ParseGroups is returned as is. Otherwise the
	/// resolver parses, CharReader.u runs again, and the result is kept only if reader.njy() is
	/// then true; otherwise it returns null.
	/// </summary>
	public static INode ExecuteQuery(this IResolver resolver, string value)
	{
		TokenReader2 reader = new TokenReader2(value);
		CharReader.u(reader);
		CachedResult cached = ExpressionParsers.ParseGroups(reader);
		if (cached == null)
		{
			INode result = resolver.Resolve(reader);
			CharReader.u(reader);
			if (!reader.njy())
			{
				return null;
			}

			return result;
		}

		return cached;
	}

	public static IResolver WithLimits(this IResolver source, int argumentCount, int argumentOptions, string separator)
	{
		return new LimitQuery(source, argumentCount, argumentOptions, separator);
	}

	public static IResolver AsGroup(this IResolver source)
	{
		return new GroupQuery(source);
	}

	public static IResolver ToSource<T>(this global::System.Collections.Generic.Dictionary<string, T> source)
	{
		return new DictionaryProvider<T>(source);
	}

	public static IResolver AsDeferred(this IResolver source)
	{
		return new DeferredQuery(source);
	}

	public static IResolver AsCounted(this IResolver source)
	{
		return new CountedQuery(source);
	}

	public static IResolver AsFiltered(this IResolver source)
	{
		// Saves reader.njz() first. If the result is non-null but njy() is false afterwards, the
		// saved value goes back through CharReader.mev and null is returned.
		return new ConverterAdapter<INode>(reader =>
		{
			int position = reader.njz();
			INode result = source.Resolve(reader);
			CharReader.u(reader);
			if (result != null && !reader.njy())
			{
				CharReader.mev(reader, position);
				return null;
			}

			return result;
		});
	}

	public static IResolver WithFallback(this IResolver source, INode fallback)
	{
		return new FallbackQuery(source, fallback);
	}

	/// <summary>
	/// Skips null items and empty descriptions, and a separator goes only between kept parts. "a",
	/// null, "", "b" joined with ", " give "a, b".
	/// </summary>
	public static string JoinDescriptions<T>(this global::System.Collections.Generic.IEnumerable<T> items, string separator) where T : INode
	{
		global::System.Text.StringBuilder stringBuilder = BuilderPool.RentBuilder();
		bool flag = false;
		foreach (T item in items)
		{
			string text = ((item != null) ? item.Describe : null);
			if (!string.IsNullOrEmpty(text))
			{
				if (flag)
				{
					stringBuilder.Append(separator);
				}

				stringBuilder.Append(text);
				flag = true;
			}
		}

		return BuilderPool.ReturnBuilder(stringBuilder);
	}
}
internal static class SecondaryDefaults5
{
	public static string SecondaryName = StringTable.Mg;

	/// <summary>
	/// Combines ScaleRule and HeightRuleA through RuleSets.Sequence.
	/// </summary>
	public static IResolver SecondaryFilter = RuleSets.Sequence(new IResolver[] { RuleSets.ScaleRule, RuleSets.HeightRuleA });

	public static INode SecondaryAlias = PropertyDefaults.PropertyDefault147;

	public static DisplayMode2 SecondaryFlags = (DisplayMode2)12;
}
internal sealed class SelectorNode : TextNode4, IElementName, TextNode2, CompletionOption, EventTarget, ITextSerializer, IVersioned, IAnchor
{
	internal SelectorNode(DocumentContext context, string className)
		: base(context, className, (ElementKind)7)
	{
	}

	public string Name => c0Fgu();

	/// <summary>
	/// Passes the name to the constructor; CopyTo then copies the rest, with deep deciding how far.
	/// </summary>
	public override ContainerNode3 Clone(DocumentContext context, bool deep)
	{
		SelectorNode node = new SelectorNode(context, Name);
		CopyTo(node, context, deep);
		return node;
	}

	/// <summary>
	/// Splits at the first space: "h1 color:red" gives name "h1" and text " color:red", with the
	/// leading space kept. With no space, or a space at index 0, the whole string is the name and
	/// no text is set.
	/// </summary>
	internal static SelectorNode Parse(DocumentContext context, string styleInformation)
	{
		int num = styleInformation.IndexOf(' ');
		SelectorNode node = new SelectorNode(context, (num <= 0) ? styleInformation : styleInformation.Substring(0, num));
		if (num > 0)
		{
			node.SetText(styleInformation.Substring(num));
		}

		return node;
	}
}
/// <summary>
/// Converts Lab to XYZ using the stored white point, then XYZ to RGB through a per-kernel matrix
/// and three gamma lookup tables.
/// </summary>
internal sealed class ColorConverter
{
	private int steps;

	private float stepR;

	private float stepG;

	private float stepB;

	private float whiteX;

	private float whiteY;

	private float whiteZ;

	private FilterKernel kernel;

	/// <summary>
	/// 1501 entries are steps plus one, so index 1500 is valid.
	/// </summary>
	private float[] lutR = new float[1501];

	private float[] lutG = new float[1501];

	private float[] lutB = new float[1501];

	public ColorConverter()
	{
	}

	/// <summary>
	/// Entry i of each table is the channel maximum times (i/1500)^(1/gamma). For the red table
	/// with Spread 2 and Width 255, i = 375 gives 255 * 0.5 = 127.5. Each step is the clamp range
	/// divided by 1500, and white needs at least three values.
	/// </summary>
	public void Initialize(FilterKernel data, float[] white)
	{
		steps = 1500;
		kernel = data;
		double num = 1.0 / (double)kernel.Spread;
		stepR = (kernel.Bias - kernel.Radius) / (float)steps;
		for (int i = 0; i <= steps; i++)
		{
			lutR[i] = kernel.Width * (float)global::System.Math.Pow((double)i / (double)steps, num);
		}

		num = 1.0 / (double)kernel.Weight;
		stepG = (kernel.Threshold - kernel.Padding) / (float)steps;
		for (int j = 0; j <= steps; j++)
		{
			lutG[j] = kernel.Height * (float)global::System.Math.Pow((double)j / (double)steps, num);
		}

		num = 1.0 / (double)kernel.Shift;
		stepB = (kernel.Gain - kernel.Tolerance) / (float)steps;
		for (int k = 0; k <= steps; k++)
		{
			lutB[k] = kernel.Count * (float)global::System.Math.Pow((double)k / (double)steps, num);
		}

		whiteX = white[0];
		whiteY = white[1];
		whiteZ = white[2];
	}

	public void LabToXyz(int l, int a, int b, out float x, out float y, out float z)
	{
		// Scales l from 0..255 to 0..100; l = 255 gives 100, so num2 is 1 and y equals whiteY.
		float num = ((float)l * 100f / 255f);
		float num2;
		// Below this threshold the linear branch is used instead of the cube.
		if (num < 8.856f)
		{
			y = num * whiteY / 903.292f;
			num2 = 7.787f * (y / whiteY) + 0.13793103f;
		}
		else
		{
			num2 = (num + 16f) / 116f;
			y = whiteY * num2 * num2 * num2;
		}

		float num3 = (float)a / 500f + num2;
		x = ((!(num3 < 0.2069f)) ? (whiteX * num3 * num3 * num3) : (whiteX * (num3 - 0.13793f) / 7.787f));
		num3 = num2 - (float)b / 200f;
		z = ((!(num3 < 0.2069f)) ? (whiteZ * num3 * num3 * num3) : (whiteZ * (num3 - 0.13793f) / 7.787f));
	}

	/// <summary>
	/// Multiplies XYZ by the three matrix rows, clamps each result to its channel's range, and
	/// turns the distance from the channel minimum into a table index capped at 1500. A red value
	/// at Bias maps to index 1500, which holds Width. The rounded results are capped at Width,
	/// Height and Count.
	/// </summary>
	public void XyzToRgb(float x, float y, float z, out int r, out int g, out int b)
	{
		float num = kernel.Channels[0][0] * x + kernel.Channels[0][1] * y + kernel.Channels[0][2] * z;
		float num2 = kernel.Channels[1][0] * x + kernel.Channels[1][1] * y + kernel.Channels[1][2] * z;
		float num3 = kernel.Channels[2][0] * x + kernel.Channels[2][1] * y + kernel.Channels[2][2] * z;
		num = global::System.Math.Max(num, kernel.Radius);
		num2 = global::System.Math.Max(num2, kernel.Padding);
		num3 = global::System.Math.Max(num3, kernel.Tolerance);
		num = global::System.Math.Min(num, kernel.Bias);
		num2 = global::System.Math.Min(num2, kernel.Threshold);
		num3 = global::System.Math.Min(num3, kernel.Gain);
		int num4 = (int)((num - kernel.Radius) / stepR);
		// This cap keeps float error at the upper clamp from indexing past the table.
		num4 = global::System.Math.Min(steps, num4);
		r = Round(lutR[num4]);
		num4 = (int)((num2 - kernel.Padding) / stepG);
		num4 = global::System.Math.Min(steps, num4);
		g = Round(lutG[num4]);
		num4 = (int)((num3 - kernel.Tolerance) / stepB);
		num4 = global::System.Math.Min(steps, num4);
		b = Round(lutB[num4]);
		r = global::System.Math.Min(r, kernel.Width);
		g = global::System.Math.Min(g, kernel.Height);
		b = global::System.Math.Min(b, kernel.Count);
	}

	private static int Round(float value)
	{
		// Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3.
		return (int)(value > 0f ? value + 0.5 : value - 0.5);
	}
}
