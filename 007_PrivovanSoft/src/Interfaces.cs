/*
 * Declares contracts for progress reporting, rendering, document parsing and conversion, resource
 * loading, layout metrics and binary reading and writing, with no implementations. Several
 * interfaces stack: BinaryStreamBase joins BinaryStream and IBinaryWriter, ITaskResult<T> adds an
 * async result to CancelHandler, and IDimensioned adds width and height to IElementProvider.
 * Asynchronous results come back as Task<T>.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal interface ProgressTracker
{
	/// <summary>
	/// Three overloads let callers report a current/total pair, a single value, or nothing; both
	/// overloads that take arguments also take a message.
	/// </summary>
	void Emit(int current, int total, string message);

	void Emit(int value, string message);

	void Emit();
}

internal interface RenderContext
{
	/// <summary>
	/// The nine Process overloads differ only in their parameter lists, so the argument types pick
	/// one, for example (Point2D[], AffineMatrix) versus (IElementSink, AffineMatrix).
	/// </summary>
	void Process(int[] glyphs, GlyphPlacement[] placements, PageRequest request, BoxMetrics metrics, AffineMatrix matrix, double size, bool flag);

	void Process(Point2D[] points, DocumentSettings settings, ChainBuilder builder, AffineMatrix matrix);

	void Process(IElementSink sink, DocumentSettings settings, ChainBuilder builder, AffineMatrix matrix);

	void Process(Image image, Bounds bounds, AffineMatrix matrix);

	void Process(TreeNode2 node);

	void Process(Bounds bounds, AffineMatrix matrix);

	void Process(Point2D[] points, AffineMatrix matrix);

	void Process(IElementSink sink, AffineMatrix matrix);

	void Process();
}

internal interface ConverterBase
{
	/// <summary>
	/// Returns the scene node and hands back width and height through out parameters, which every
	/// implementation must assign before it returns.
	/// </summary>
	SceneNode2 Convert(SegmentLayout segment, DocumentModel document, Options options, double scale, PageSetup2 pageSetup, out int width, out int height);
}

internal interface IElementProvider : Resource
{
	IElementList Resolve();
}

/// <summary>
/// Returns bool and counts with long, unlike the int-based Emit of ProgressTracker.
/// </summary>
internal delegate bool ProgressCallback(long current, long total, string message);

internal interface ObjectFactoryBase
{
	ITextSource2 Resolve(string name, string value);
}

internal interface ParserBase
{
	DocumentModel Read(Stream stream, CodecProviderBase provider);

	IEnumerable<TreeNode2> ReadEntries(DocumentModel document, string path, CodecProviderBase provider);
}

internal interface CellTable : IIndexSource, ICodec2
{
	int GetSize(int index);

	int SetSize(int index, int size);

	StatisticsBase Place(int index, StatisticsBase statistics);

	StatisticsBase Update(int index, StatisticsBase statistics);
}

internal interface IExportTarget
{
	void Export(PageEntry entry);
}

internal interface BaseSolver
{
	void Render(Worksheet sheet, RootGroup group, Span2 span, Tuple<Dictionary<int, double>, Dictionary<int, double>> sizes);
}

internal interface IStatusListener
{
	void OnStatus(Action<string> handler);

	void Unsubscribe(Action<string> handler);

	void Notify(string message);
}

/// <summary>
/// T must be a Resource. LoadAsync returns a Task&lt;T&gt; and takes a CancellationToken, so a
/// caller can request that a load stop.
/// </summary>
internal interface ResourceProvider<T> where T : Resource
{
	bool Validate(string type);

	Task<T> LoadAsync(ClientResponse response, CancellationToken cancellationToken);
}

internal interface BinaryStream
{
	int GetCount();

	int Advance(int count);
}

internal interface Layout
{
	int GetWidth();

	int GetHeight();

	int GetDescent();

	int GetLeading();

	int GetCapHeight();

	/// <summary>
	/// Setters return int rather than void, as do Scale, Offset, Shift, Align and Stretch, each of
	/// which takes the value to adjust as its first argument.
	/// </summary>
	int SetWidth(int value);

	int SetHeight(int value);

	int SetDescent(int value);

	int SetLeading(int value);

	int SetCapHeight(int value);

	int SetXHeight(int value);

	int Scale(int value, int numerator, int denominator);

	int Offset(int value, int first, int second);

	int Shift(int value, int amount);

	GridPosition Copy(GridPosition position);

	int Align(int value, int alignment);

	int Stretch(int value, int amount);

	int GetGlyphWidth(int glyph);

	int GetGlyphHeight(int glyph);

	GridPosition Merge(GridPosition position);

	int GetMaxWidth();
}

internal interface BinaryRecord4
{
	void Read(BinaryReader reader);

	void Write(BinaryWriter writer);

	string Serialize();
}

internal interface IStyleRuleList : INode, IEnumerable<INode>
{
	/// <summary>
	/// Count is a method here, not a property, alongside a read-only positional indexer.
	/// </summary>
	int Count();

	INode this[int index]
	{
		get;
	}
}

internal interface IResolver2
{
	IRule Lookup(string name);
}

internal interface ElementWriter
{
	void Append(string name, string value, string text);

	void Begin(string name);

	void End(string name);

	void Insert(string name, int start, int length, IRule rule);

	void Close(string name);

	void Flush(string name);

	void Reset(string name);

	void AddAll(IEnumerable<IRule> rules);

	void AddAllWithNames(IEnumerable<IRule> rules, IEnumerable<string> names);

	void RemoveAll(IEnumerable<IRule> rules);
}

internal interface IRequestHandler
{
	IEnumerable<AsyncOperation> GetContents();
}

internal interface IRule
{
	bool Intersects(IMeasurable first, IMeasurable second);

	void WriteTo(ElementWriter writer);
}

internal interface IBinaryLoadable
{
	int GetSize();

	void Load(BinaryReader reader);
}

internal interface ITaskResult<T> : CancelHandler
{
	Task<T> GetResultAsync();
}

internal interface IKeyValueSource
{
	SourcePosition GetProvider();
}

/// <summary>
/// Implementers supply both BinaryStream.GetCount and GetCount2, and both IBinaryWriter.WriteInt
/// and WriteInt2, as separate members.
/// </summary>
internal interface BinaryStreamBase : BinaryStream, IBinaryWriter
{
	int GetCount2();

	void WriteInt2(int value);

	void WriteBytes(byte[] buffer, int offset, int count);

	void WriteByte(byte value);
}

internal interface StepBase
{
	void SetEnabled(bool enabled);

	void Copy(byte[][] source, int sourceIndex, byte[][] destination, int destinationIndex, int count);

	void Reset();

	void Flush();
}

internal interface LocaleProvider
{
	CultureInfo GetCulture();

	void Localize(string name, bool value);
}

internal interface CancelHandler
{
	bool IsComplete();
}

/// <summary>
/// Resource is already inherited through IElementProvider, so listing it again adds nothing.
/// </summary>
internal interface IDimensioned : IElementProvider, Resource
{
	int GetWidth();

	int GetHeight();
}

internal interface IBinaryWriter
{
	/// <summary>
	/// WriteShort and WriteByteValue take int, so narrowing to the written width is left to the
	/// implementation.
	/// </summary>
	void WriteInt(int value);

	void WriteShort(int value);

	void WriteByteValue(int value);

	void WriteLong(long value);

	void WriteFloat(float value);

	void WriteDouble(double value);

	void WriteNull();
}
