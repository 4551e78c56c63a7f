/*
 * Groups several independent helpers. Matrix2D is a six-value affine matrix whose Translate,
 * Rotate, ScaleAt and Skew each prepend a new transform to the current one. ByteDumper formats
 * byte arrays and shortens long input, and StreamAccessor checks that an object is a Stream before
 * it reads, writes, seeks or closes it. The text extensions render documents and nodes into a
 * rented StringBuilder, and their async forms build the whole string before a single WriteAsync.
 * BufferSet allocates a fixed group of grids, CancellableExtensions runs work through an optional
 * runner or inline, ExpandedSequence lazily yields rules from matching contexts, and
 * ImageDimensionReader reads resolution values from a seekable stream, falling back to 96.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Points are row vectors: TransformPoint computes x' = x*M11 + y*M21 + OffsetX and y' = x*M12 +
/// y*M22 + OffsetY. Multiply(left, right) therefore applies left first and right second.
/// </summary>
internal struct Matrix2D : IEquatable<Matrix2D>
{
	private double m11;
	private double m12;
	private double m21;
	private double m22;
	private double offsetX;
	private double offsetY;

	public Matrix2D(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
	{
		this.SetM11(m11);
		this.SetM12(m12);
		this.SetM21(m21);
		this.SetM22(m22);
		this.SetOffsetX(offsetX);
		this.SetOffsetY(offsetY);
	}

	/// <summary>
	/// Sets the identity. A default(Matrix2D) or zero-initialised array element skips this
	/// constructor and holds six zeros, which is not the identity.
	/// </summary>
	public Matrix2D()
	{
		this.SetM11(1D);
		this.SetM12(0D);
		this.SetM21(0D);
		this.SetM22(1D);
		this.SetOffsetX(0D);
		this.SetOffsetY(0D);
	}

	public static Matrix2D Identity()
	{
		return new Matrix2D(1D, 0D, 0D, 1D, 0D, 0D);
	}

	/// <summary>
	/// Uses exact double equality, so a matrix that differs from the identity only by rounding
	/// error is not reported as identity.
	/// </summary>
	public bool IsIdentity()
	{
		return Identity().Equals(this);
	}

	public readonly double M11()
	{
		return this.m11;
	}

	private void SetM11(double value)
	{
		this.m11 = value;
	}

	public readonly double M12()
	{
		return this.m12;
	}

	private void SetM12(double value)
	{
		this.m12 = value;
	}

	public readonly double M21()
	{
		return this.m21;
	}

	private void SetM21(double value)
	{
		this.m21 = value;
	}

	public readonly double M22()
	{
		return this.m22;
	}

	private void SetM22(double value)
	{
		this.m22 = value;
	}

	public readonly double OffsetX()
	{
		return this.offsetX;
	}

	private void SetOffsetX(double value)
	{
		this.offsetX = value;
	}

	public readonly double OffsetY()
	{
		return this.offsetY;
	}

	private void SetOffsetY(double value)
	{
		this.offsetY = value;
	}

	/// <summary>
	/// Multiplies with the translation on the left, so the shift applies to a point before the
	/// existing transform.
	/// </summary>
	public void Translate(double x, double y)
	{
		Matrix2D matrix = Multiply(CreateTranslation(x, y), this);
		this.SetM11(matrix.M11());
		this.SetM12(matrix.M12());
		this.SetM21(matrix.M21());
		this.SetM22(matrix.M22());
		this.SetOffsetX(matrix.OffsetX());
		this.SetOffsetY(matrix.OffsetY());
	}

	public void Rotate(double angle, double centerX, double centerY)
	{
		// C# % keeps the sign of the dividend, so -450 becomes -90. The next line converts degrees
		// to radians for Math.Sin and Math.Cos.
		angle %= 360D;
		angle *= 0.017453292519943295;
		double sin = Math.Sin(angle);
		double cos = Math.Cos(angle);
		// These offsets keep (centerX, centerY) fixed. Example: angle 90 and center (10, 0) give
		// cos 0, sin 1, dx 10, dy -10, and TransformPoint maps (10, 0) back to (10, 0).
		double dx = centerX * (1D - cos) + centerY * sin;
		double dy = centerY * (1D - cos) - centerX * sin;
		Matrix2D matrix = new Matrix2D(cos, sin, -sin, cos, dx, dy);
		matrix = Multiply(matrix, this);
		this.SetM11(matrix.M11());
		this.SetM12(matrix.M12());
		this.SetM21(matrix.M21());
		this.SetM22(matrix.M22());
		this.SetOffsetX(matrix.OffsetX());
		this.SetOffsetY(matrix.OffsetY());
	}

	/// <summary>
	/// The result is translate(+center), then scale, then translate(-center), all prepended to
	/// this. A point is shifted by -center, scaled, moved back by +center, and then goes through
	/// the old transform.
	/// </summary>
	public void ScaleAt(double scaleX, double scaleY, double centerX, double centerY)
	{
		this.Translate(centerX, centerY);
		Matrix2D matrix = Multiply(new Matrix2D(scaleX, 0D, 0D, scaleY, 0D, 0D), this);
		this.SetM11(matrix.M11());
		this.SetM12(matrix.M12());
		this.SetM21(matrix.M21());
		this.SetM22(matrix.M22());
		this.SetOffsetX(matrix.OffsetX());
		this.SetOffsetY(matrix.OffsetY());
		this.Translate(-centerX, -centerY);
	}

	/// <summary>
	/// Angles are reduced modulo 360, negated and converted to radians before Math.Tan. The shear
	/// terms go into M12 and M21, and the new matrix is prepended like the other transforms.
	/// </summary>
	public void Skew(double skewX, double skewY)
	{
		skewX %= 360D;
		skewY %= 360D;
		Matrix2D matrix = Multiply(new Matrix2D(1D, Math.Tan(-skewY * 0.017453292519943295), Math.Tan(-skewX * 0.017453292519943295), 1D, 0D, 0D), this);
		this.SetM11(matrix.M11());
		this.SetM12(matrix.M12());
		this.SetM21(matrix.M21());
		this.SetM22(matrix.M22());
		this.SetOffsetX(matrix.OffsetX());
		this.SetOffsetY(matrix.OffsetY());
	}

	public static Matrix2D Multiply(Matrix2D left, Matrix2D right)
	{
		double newM11 = left.M11() * right.M11() + left.M12() * right.M21();
		double newM12 = left.M11() * right.M12() + left.M12() * right.M22();
		double newM21 = left.M21() * right.M11() + left.M22() * right.M21();
		double newM22 = left.M21() * right.M12() + left.M22() * right.M22();
		// The offset row of left passes through right's linear part, and right's own offset is
		// added afterwards. This matches applying left first.
		double newOffsetX = left.OffsetX() * right.M11() + left.OffsetY() * right.M21() + right.OffsetX();
		double newOffsetY = left.OffsetX() * right.M12() + left.OffsetY() * right.M22() + right.OffsetY();
		return new Matrix2D(newM11, newM12, newM21, newM22, newOffsetX, newOffsetY);
	}

	public static Matrix2D CreateTranslation(double x, double y)
	{
		return new Matrix2D(1D, 0D, 0D, 1D, x, y);
	}

	public PageSize TransformPoint(PageSize point)
	{
		return new PageSize(point.GetWidth() * this.M11() + point.GetHeight() * this.M21() + this.OffsetX(), point.GetWidth() * this.M12() + point.GetHeight() * this.M22() + this.OffsetY());
	}

	/// <summary>
	/// Transforms each of the four points returned by Z, u, C and y, and passes the results to the
	/// Rectangle constructor in the same order.
	/// </summary>
	public Rectangle TransformQuad(Rectangle quad)
	{
		return new Rectangle(this.TransformPoint(quad.Z()), this.TransformPoint(quad.u()), this.TransformPoint(quad.C()), this.TransformPoint(quad.y()));
	}

	private readonly double Determinant()
	{
		return this.M11() * this.M22() - this.M12() * this.M21();
	}

	/// <summary>
	/// Replaces the matrix with its inverse and returns true. It returns false and leaves the
	/// matrix unchanged only when the determinant is exactly zero. Example: scale (2, 4) with
	/// offset (6, 8) has determinant 8 and inverts to scale (0.5, 0.25) with offset (-3, -2).
	/// </summary>
	public bool Invert()
	{
		double determinant = this.Determinant();
		if (determinant == 0D)
		{
			return false;
		}
		double inverse = 1D / determinant;
		double newM11 = this.M22() * inverse;
		double newM12 = -this.M12() * inverse;
		double newM21 = -this.M21() * inverse;
		double newM22 = this.M11() * inverse;
		double newOffsetX = (this.M21() * this.OffsetY() - this.OffsetX() * this.M22()) * inverse;
		double newOffsetY = (this.OffsetX() * this.M12() - this.M11() * this.OffsetY()) * inverse;
		this.SetM11(newM11);
		this.SetM12(newM12);
		this.SetOffsetX(newOffsetX);
		this.SetM21(newM21);
		this.SetM22(newM22);
		this.SetOffsetY(newOffsetY);
		return true;
	}

	public override string ToString()
	{
		return $"[{this.M11()}, {this.M12()}, {this.M21()}, " + $"{this.M22()}, {this.OffsetX()}, {this.OffsetY()}]";
	}

	/// <summary>
	/// Compares all six doubles with ==, so a matrix containing NaN is never equal to another
	/// matrix, not even to itself.
	/// </summary>
	public bool Equals(Matrix2D other)
	{
		return this.M11() == other.M11() && this.M12() == other.M12() && this.M21() == other.M21() && this.M22() == other.M22() && this.OffsetX() == other.OffsetX() && this.OffsetY() == other.OffsetY();
	}

	public override bool Equals(object? obj)
	{
		if (obj is Matrix2D other)
		{
			return this.Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashCombiner.Combine(this.M11().GetHashCode(), this.M12().GetHashCode(), this.M21().GetHashCode(), this.M22().GetHashCode(), this.OffsetX().GetHashCode(), this.OffsetY().GetHashCode());
	}

	/// <summary>
	/// Inverts a copy, because struct assignment copies the value and leaves this unchanged. A
	/// singular matrix falls back to the identity, so the result is other multiplied by this
	/// matrix's inverse, or other itself.
	/// </summary>
	internal Matrix2D MultiplyOrIdentity(Matrix2D other)
	{
		Matrix2D inverted = this;
		if (!inverted.Invert())
		{
			inverted = Identity();
		}
		return other * inverted;
	}

	public static bool operator ==(Matrix2D left, Matrix2D right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(Matrix2D left, Matrix2D right)
	{
		return !left.Equals(right);
	}

	public static Matrix2D operator *(Matrix2D left, Matrix2D right)
	{
		return Multiply(left, right);
	}

	/// <summary>
	/// Reads indices 0 through 5 of values, each requested with ValueHelpers.C as kind Number. They
	/// are passed in the order M11, M12, M21, M22, OffsetX, OffsetY.
	/// </summary>
	internal static Matrix2D FromNumbers(NodeList2 values)
	{
		return new Matrix2D(((NumericValue)ValueHelpers.C(values, 0, new ValueKind[1] { ValueKind.Number })).GetEmpty(), ((NumericValue)ValueHelpers.C(values, 1, new ValueKind[1] { ValueKind.Number })).GetEmpty(), ((NumericValue)ValueHelpers.C(values, 2, new ValueKind[1] { ValueKind.Number })).GetEmpty(), ((NumericValue)ValueHelpers.C(values, 3, new ValueKind[1] { ValueKind.Number })).GetEmpty(), ((NumericValue)ValueHelpers.C(values, 4, new ValueKind[1] { ValueKind.Number })).GetEmpty(), ((NumericValue)ValueHelpers.C(values, 5, new ValueKind[1] { ValueKind.Number })).GetEmpty());
	}
}

internal sealed class ByteDumper
{
	/// <summary>
	/// Arrays shorter than 192 bytes are formatted in full. Longer arrays show the first 96 and
	/// last 96 bytes with a marker for the skipped middle. Bytes use an embedded format and a
	/// newline goes in after every 16 of them.
	/// </summary>
	internal static string Dump(byte[] data)
	{
		int edge = 96;
		StringBuilder stringBuilder = new StringBuilder(edge * 2);
		int index = 0;
		if (edge * 2 > data.Length)
		{
			for (index = 0; index < data.Length; index++)
			{
				if (index != 0 && index % 16 == 0)
				{
					stringBuilder.Append('\n');
				}
				stringBuilder.Append(string.Format(EmbeddedStrings.GetString(-1351983115), data[index]));
			}
		}
		else
		{
			for (index = 0; index < edge; index++)
			{
				if (index != 0 && index % 16 == 0)
				{
					stringBuilder.Append('\n');
				}
				stringBuilder.Append(string.Format(EmbeddedStrings.GetString(-1351983115), data[index]));
			}
			// At exactly 192 bytes the two halves cover the whole array, so no marker is written.
			// For 1000 bytes the marker receives 808, and the tail starts at index 904.
			if (data.Length > edge * 2)
			{
				stringBuilder.Append(string.Format(EmbeddedStrings.GetString(-1351983129), data.Length - edge * 2));
			}
			// The line counter restarts here, so the tail's newlines are counted from its own
			// first byte.
			for (index = 0; index < edge; index++)
			{
				if (index != 0 && index % 16 == 0)
				{
					stringBuilder.Append('\n');
				}
				stringBuilder.Append(string.Format(EmbeddedStrings.GetString(-1351983115), data[data.Length - edge + index]));
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Array.Copy throws if length is greater than data.Length.
	/// </summary>
	internal static string DumpPrefix(byte[] data, int length)
	{
		byte[] prefix = new byte[length];
		Array.Copy(data, 0, prefix, 0, length);
		return Dump(prefix);
	}
}

/// <summary>
/// Each member throws ArgumentException, with an embedded message, when source is not a Stream.
/// </summary>
internal sealed class StreamAccessor
{
	public int ReadBytes(object source, byte[] buffer, int offset, int count)
	{
		if (!(source is Stream stream))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1352114712));
		}
		return stream.Read(buffer, offset, count);
	}

	public void WriteBytes(object source, byte[] buffer, int offset, int count)
	{
		if (!(source is Stream stream))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1352115141));
		}
		stream.Write(buffer, offset, count);
	}

	public long SeekStream(object source, long offset, SeekOrigin origin)
	{
		// An offset of -1 returns -1 before source is inspected, so even a non-Stream source does
		// not throw here.
		if (offset == -1)
		{
			return -1L;
		}
		if (!(source is Stream stream))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1352115123));
		}
		return stream.Seek(offset, origin);
	}

	public void CloseStream(object source)
	{
		if (!(source is Stream stream))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1352115042));
		}
		stream.Close();
	}

	public long GetLength(object source)
	{
		if (!(source is Stream stream))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1352115019));
		}
		return stream.Length;
	}
}

internal static class DocumentTextExtensions
{
	/// <summary>
	/// Disposing the StreamWriter also closes the stream passed in, so the caller cannot use the
	/// stream afterwards.
	/// </summary>
	public static async Task WriteDocumentStreamAsync(this IWritable document, Stream stream)
	{
		using (StreamWriter writer = new StreamWriter(stream))
		{
			await document.WriteDocumentTextAsync(writer).ConfigureAwait(continueOnCapturedContext: false);
		}
	}

	public static string ToDocumentText(this IWritable document)
	{
		return document.ToDocumentTextWithFormat(NodeFormatter.Instance);
	}

	/// <summary>
	/// The writer is disposed in finally even if YTFgZ throws. The text in the rented builder comes
	/// back as the return value of ReturnBuilder.
	/// </summary>
	public static string ToDocumentTextWithFormat(this IWritable document, WriteContext context)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		StringWriter stringWriter = new StringWriter(stringBuilder);
		try
		{
			document.YTFgZ(stringWriter, context);
		}
		finally
		{
			stringWriter.Dispose();
		}
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	public static void WriteDocumentText(this IWritable document, TextWriter writer)
	{
		document.YTFgZ(writer, NodeFormatter.Instance);
	}

	/// <summary>
	/// Builds the full string synchronously first. Only the final write to writer is asynchronous.
	/// </summary>
	public static Task WriteDocumentTextAsync(this IWritable document, TextWriter writer)
	{
		return writer.WriteAsync(document.ToDocumentText());
	}

	public static async Task WriteNodeStreamAsync(this ITextSerializer node, Stream stream)
	{
		using (StreamWriter writer = new StreamWriter(stream))
		{
			await node.WriteNodeTextAsync(writer).ConfigureAwait(continueOnCapturedContext: false);
		}
	}

	public static string ToNodeText(this ITextSerializer node)
	{
		return node.ToNodeTextWithFormat(DefaultNodeFormats.dzq);
	}

	public static string ToNodeTextWithFormat(this ITextSerializer node, IElementFormatter formatter)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		StringWriter stringWriter = new StringWriter(stringBuilder);
		try
		{
			node.Serialize(stringWriter, formatter);
		}
		finally
		{
			stringWriter.Dispose();
		}
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	public static void WriteNodeText(this ITextSerializer node, TextWriter writer)
	{
		node.Serialize(writer, DefaultNodeFormats.dzq);
	}

	/// <summary>
	/// Each call creates a new formatter instance. ToPrettyText does the same with IndentingWriter.
	/// </summary>
	public static string ToCompactText(this ITextSerializer node)
	{
		return node.ToNodeTextWithFormat(new HtmlMarkupWriter());
	}

	public static string ToPrettyText(this ITextSerializer node)
	{
		return node.ToNodeTextWithFormat(new IndentingWriter());
	}

	public static Task WriteNodeTextAsync(this ITextSerializer node, TextWriter writer)
	{
		return writer.WriteAsync(node.ToNodeText());
	}
}

internal sealed class BufferSet : GridBase
{
	public CellGrid Primary;

	public ByteFlaggedRecord Marker;

	public MineField Bytes;

	public PatternGrid Shorts;

	public PuzzleBoard Ints;

	public PairTable Longs;

	public ParsedTable Outer;

	public ParsedTable Head;

	public ParsedTable Tail;

	public CellGrid Left;

	public SignificantTable Floats;

	public CellGrid Middle;

	public CellGrid Right;

	public Mapping Mapping;

	public CellGrid Inner;

	public CellGrid Pending;

	public PowerOfTwoShapes Histogram;

	public CellGrid Flags;

	/// <summary>
	/// Mapping receives Outer, so Outer must be constructed before it. The grids get either 2 or 1
	/// as the third argument. Marker is not allocated and stays null until it is set elsewhere.
	/// </summary>
	public BufferSet(int width, int height)
	{
		this.Bytes = new MineField(width, height, 2);
		this.Shorts = new PatternGrid(width, height, 2);
		this.Ints = new PuzzleBoard(width, height, 2);
		this.Longs = new PairTable(width, height, 2);
		this.Outer = new ParsedTable(width, height, 2);
		this.Floats = new SignificantTable(width, height, 2);
		this.Left = new CellGrid(width, height, 2);
		this.Right = new CellGrid(width, height, 2);
		this.Histogram = new PowerOfTwoShapes(width, height, 2);
		this.Mapping = new Mapping(width, height, 2, this.Outer);
		this.Head = new ParsedTable(width, height, 1);
		this.Tail = new ParsedTable(width, height, 1);
		this.Middle = new CellGrid(width, height, 1);
		this.Inner = new CellGrid(width, height, 1);
		this.Pending = new CellGrid(width, height, 1);
		this.Flags = new CellGrid(width, height, 1);
		this.Primary = new CellGrid(width, height, 1);
		// Flags is the only grid whose tag is set during construction.
		this.Flags.SetTag(false);
	}

	/// <summary>
	/// Any exception from CreateBase is replaced by an Exception with an embedded message. Only
	/// Bytes, Shorts, Ints, Longs, Outer, Floats and a non-null Marker are cloned onto the new
	/// instance.
	/// </summary>
	public BufferSet Clone()
	{
		BufferSet bufferSet;
		try
		{
			bufferSet = (BufferSet)CreateBase();
		}
		catch (Exception)
		{
			throw new Exception(EmbeddedStrings.GetString(-1351883181));
		}
		bufferSet.Bytes = (MineField)((CellGrid)this.Bytes).Clone();
		bufferSet.Shorts = (PatternGrid)((CellGrid)this.Shorts).Clone();
		bufferSet.Ints = (PuzzleBoard)((CellGrid)this.Ints).Clone();
		bufferSet.Longs = (PairTable)((CellGrid)this.Longs).Clone();
		bufferSet.Outer = (ParsedTable)((CellGrid)this.Outer).Clone();
		bufferSet.Floats = (SignificantTable)((CellGrid)this.Floats).Clone();
		if (this.Marker != null)
		{
			bufferSet.Marker = (ByteFlaggedRecord)((CellGrid)this.Marker).Clone();
		}
		return bufferSet;
	}

	public object CreateBase()
	{
		return null;
	}
}

internal static class CancellableExtensions
{
	/// <summary>
	/// With a null runner the action runs synchronously on the caller's thread. Otherwise the
	/// runner's token is ignored by the wrapper.
	/// </summary>
	public static void RunCancellable(this IAsyncRunner runner, Action action, CancelSettings settings)
	{
		if (runner != null)
		{
			runner.RunAsync(_ => action(), settings);
		}
		else
		{
			action();
		}
	}

	public static Task<T> RunCancellableResult<T>(this IAsyncRunner runner, Func<CancellationToken, T> func, CancelSettings settings)
	{
		if (runner != null)
		{
			// The returned task completes only when the runner invokes the callback. An exception
			// thrown by func faults the task instead of escaping into the runner.
			TaskCompletionSource<T> completion = new TaskCompletionSource<T>();
			runner.RunAsync(token =>
			{
				try
				{
					completion.SetResult(func(token));
				}
				catch (Exception exception)
				{
					completion.SetException(exception);
				}
			}, settings);
			return completion.Task;
		}
		// Without a runner, func runs inline with a token that is never cancelled. Its result or
		// exception is wrapped in an already-completed task.
		try
		{
			return Task.FromResult(func(default(CancellationToken)));
		}
		catch (Exception exception)
		{
			return Task.FromException<T>(exception);
		}
	}
}

internal sealed class ExpandedSequence : IRuleCollection, IEnumerable<ICssStyleRule>, IEnumerable
{
	private readonly IEnumerable<Context2> contexts;

	private readonly IBoxMetrics metrics;

	public IBoxMetrics GetRules()
	{
		return metrics;
	}

	/// <summary>
	/// Enumeration is deferred and reads contexts again on each pass. A context is skipped when its
	/// b flag is set or when Matcher.Z rejects its U against metrics.
	/// </summary>
	public IEnumerator<ICssStyleRule> GetEnumerator()
	{
		foreach (Context2 context in contexts)
		{
			if (context.b || !Matcher.Z(context.U, metrics))
			{
				continue;
			}
			foreach (ICssStyleRule rule in EntityFlattener.Iterate(context.u, metrics))
			{
				yield return rule;
			}
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public ExpandedSequence(IEnumerable<Context2> contexts, IBoxMetrics metrics)
	{
		this.contexts = contexts;
		this.metrics = metrics;
	}
}

internal static class ImageDimensionReader
{
	/// <summary>
	/// Scans byte by byte for a four-byte signature, then reads nine bytes: two big-endian 32-bit
	/// values followed by a unit byte that must be 1. Each value times 0.0254, rounded, becomes the
	/// result; 3780 gives 96.512, which truncates to 96.
	/// </summary>
	public static bool TryGetPngDimensions(Stream stream, out int horizontalDpi, out int verticalDpi)
	{
		horizontalDpi = (verticalDpi = 96);
		try
		{
			stream.Position = 0L;
			// Stops 10 bytes before the end. Finding the second four-byte signature ends the scan
			// with false.
			while (stream.Position < stream.Length - 10)
			{
				int current = stream.ReadByte();
				if (current == 112)
				{
					if (stream.ReadByte() == 72 && stream.ReadByte() == 89 && stream.ReadByte() == 115)
					{
						int[] chunk = new int[9];
						for (int i = 0; i < 9; i++)
						{
							chunk[i] = stream.ReadByte();
						}
						// For any other unit byte the method returns false and both outputs remain
						// 96.
						if (chunk[8] != 1)
						{
							return false;
						}
						horizontalDpi = (int)((((chunk[0] * 256 + chunk[1]) * 256 + chunk[2]) * 256 + chunk[3]) * 0.0254 + 0.5);
						verticalDpi = (int)((((chunk[4] * 256 + chunk[5]) * 256 + chunk[6]) * 256 + chunk[7]) * 0.0254 + 0.5);
						return horizontalDpi > 0 && verticalDpi > 0;
					}
					// On a partial match, steps back one byte so the byte that broke the match is
					// examined again as a possible start.
					stream.Position -= 1L;
				}
				if (current == 73)
				{
					if (stream.ReadByte() == 68 && stream.ReadByte() == 65 && stream.ReadByte() == 84)
					{
						break;
					}
					stream.Position -= 1L;
				}
			}
			return false;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Reads eight bytes at offset 38 as two little-endian 32-bit values and scales them the same
	/// way. When a result is zero it returns false, although the computed values are already stored
	/// in the outputs.
	/// </summary>
	public static bool TryGetFixedDimensions(Stream stream, out int horizontalDpi, out int verticalDpi)
	{
		horizontalDpi = (verticalDpi = 96);
		try
		{
			byte[] header = new byte[8];
			stream.Position = 38L;
			stream.Read(header, 0, 8);
			horizontalDpi = (int)((((header[3] * 256 + header[2]) * 256 + header[1]) * 256 + header[0]) * 0.0254 + 0.5);
			verticalDpi = (int)((((header[7] * 256 + header[6]) * 256 + header[5]) * 256 + header[4]) * 0.0254 + 0.5);
			if (horizontalDpi == 0 || verticalDpi == 0)
			{
				return false;
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Checks the two bytes at offset 2. The pair 255, 225 selects single-byte values at offsets
	/// 125 and 133. The pair 255, 224 selects a unit byte at offset 13 followed by two big-endian
	/// 16-bit values.
	/// </summary>
	public static bool TryGetJpegDimensions(Stream stream, out int horizontalDpi, out int verticalDpi)
	{
		horizontalDpi = (verticalDpi = 96);
		try
		{
			stream.Position = 2L;
			int[] marker = new int[2]
			{
				stream.ReadByte(),
				stream.ReadByte()
			};
			if (marker[0] == 255 && marker[1] == 225)
			{
				stream.Position = 125L;
				horizontalDpi = stream.ReadByte();
				stream.Position = 133L;
				verticalDpi = stream.ReadByte();
				// Values of 1 or less, or that differ by more than 50, are rejected, and both
				// outputs are reset to 96.
				if (horizontalDpi <= 1 || verticalDpi <= 1 || Math.Abs(horizontalDpi - verticalDpi) > 50)
				{
					horizontalDpi = (verticalDpi = 96);
					return false;
				}
			}
			else
			{
				if (marker[0] != 255 || marker[1] != 224)
				{
					return false;
				}
				// Reading the marker leaves the position at 4, so skipping 9 puts the unit byte at
				// offset 13.
				stream.Position += 9L;
				switch (stream.ReadByte())
				{
				case 1:
					horizontalDpi = stream.ReadByte() * 256 + stream.ReadByte();
					verticalDpi = stream.ReadByte() * 256 + stream.ReadByte();
					break;
				case 2:
					// Unit 2 scales by 2.54 and rounds: a value of 118 gives 300.22, which
					// truncates to 300. Unit 1 uses the values unchanged.
					horizontalDpi = (int)((double)(stream.ReadByte() * 256 + stream.ReadByte()) * 2.54 + 0.5);
					verticalDpi = (int)((double)(stream.ReadByte() * 256 + stream.ReadByte()) * 2.54 + 0.5);
					break;
				default:
					return false;
				}
				return horizontalDpi > 0 && verticalDpi > 0;
			}
			return true;
		}
		catch
		{
			return false;
		}
	}
}
