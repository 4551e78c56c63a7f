/*
 * Collects independent parts of a document and graphics pipeline: default settings for shapes and
 * brushes, a base validation rule that reports through its reader context, a polyline layout item
 * that simplifies outlines and tests intersections, a stream writer for text tokens and numbers,
 * binary record readers, a comma-separated value-list parser and a run-length decoder. The parts
 * share no state with each other. The only coupling within the file is between StrokedPath's
 * factories and its segment list, and between BitPacker's static constructor and its number and
 * text writers.
 */
#pragma warning disable CS8073

using SkiaSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;
using System.Xml.XPath;

internal static class ShapeDefaults {
	public static string DefaultName = StringTable.QA;

	/// <summary>
	/// The two rule sets are handed to RuleSets.Sequence in array order, ShapeRule first and
	/// DefaultKeywordMatcher second.
	/// </summary>
	public static IResolver DefaultItems = RuleSets.Sequence(new IResolver[2]
	{
		RuleSets.ShapeRule,
		RuleSets.DefaultKeywordMatcher
	});

	public static INode DefaultStyle = PropertyDefaults.PropertyDefault141;

	public static DisplayMode2 DefaultMode = DisplayMode2.Graphic;
}
/// <summary>
/// Mirrors ShapeDefaults, but uses a single rule set and Paint mode.
/// </summary>
internal static class BrushDefaults {
	public static string DefaultName = StringTable.R9;

	public static IResolver DefaultItems = RuleSets.NodeRuleBK;

	public static INode DefaultStyle = PropertyDefaults.PropertyDefault081;

	public static DisplayMode2 DefaultMode = DisplayMode2.Paint;
}
/// <summary>
/// The predicates are permissive apart from null and empty, which default to false. Every Check*
/// byte method reports a message and returns false, so a subclass must override a check for it to
/// succeed. Null, empty and duplicate checks go through ReportRejected, and whitespace, trailing
/// and leading checks go through ReportUnsupported. Each pair reuses the same detail string id.
/// </summary>
internal class ValidationRuleBase {
	protected BufferedStreamReader Context;

	protected internal CompressionKind Target;

	protected internal string Label;

	public ValidationRuleBase(BufferedStreamReader context, CompressionKind target, string label) {
		this.Target = target;
		this.Context = context;
		this.Label = label;
	}

	public virtual bool AllowsNull() {
		return false;
	}

	public virtual bool AllowsEmpty() {
		return false;
	}

	public virtual bool AllowsDuplicates() {
		return true;
	}

	public virtual bool AllowsWhitespace() {
		return true;
	}

	public virtual bool IsShortValid(short value) {
		return true;
	}

	public virtual bool CheckBytesNull(byte[] data, int offset, int count, short tag) {
		return ReportRejected(EmbeddedStrings.GetString(-1352117694));
	}

	public virtual bool CheckBytesEmpty(byte[] data, int offset, int count, short tag) {
		return ReportRejected(EmbeddedStrings.GetString(-1352093938));
	}

	public virtual bool CheckBytesDuplicate(byte[] data, int offset, int count, short tag) {
		return ReportRejected(EmbeddedStrings.GetString(-1352093950));
	}

	public virtual bool AllowsTrailing() {
		return true;
	}

	public virtual bool IsShortInRange(short value) {
		return true;
	}

	public virtual bool AllowsLeading() {
		return true;
	}

	public virtual bool CheckBytesWhitespace(byte[] data, int offset, int count, short tag) {
		return ReportUnsupported(EmbeddedStrings.GetString(-1352117694));
	}

	public virtual bool CheckBytesTrailing(byte[] data, int offset, int count, short tag) {
		return ReportUnsupported(EmbeddedStrings.GetString(-1352093938));
	}

	public virtual bool CheckBytesLeading(byte[] data, int offset, int count, short tag) {
		return ReportUnsupported(EmbeddedStrings.GetString(-1352093950));
	}

	public virtual void Prepare() {
	}

	/// <summary>
	/// Reports through the context's tag and entry name and always declines the option.
	/// </summary>
	public virtual bool AcceptsOption(int value) {
		BufferedStreamReader.Z(Context, Context.Tag, Context.EntryName, EmbeddedStrings.GetString(-1352117643));
		return false;
	}

	public virtual void Complete() {
	}

	/// <summary>
	/// Positive sizes pass through unchanged. For size &lt; 1 the size comes from 8192 divided by
	/// Context.lnk(), where a zero divisor counts as 1 and a zero quotient is raised to 1. For
	/// example, divisor 3 gives 2730, and divisor 10000 gives 0 and so 1.
	/// </summary>
	public virtual int DefaultSize(int size) {
		if (size < 1) {
			int divisor = Context.lnk();
			size = 8192 / ((divisor != 0) ? divisor : 1);
			if (size == 0) {
				size = 1;
			}
		}
		return size;
	}

	/// <summary>
	/// Non-positive dimensions become 256. A value is adjusted with 16 only when its low four bits
	/// are nonzero: 100 &amp; 15 = 4, so 100 is adjusted, while 256 &amp; 15 = 0 leaves 256 alone.
	/// </summary>
	public virtual void ClampSizes(ref int width, ref int height) {
		if (width < 1) {
			width = 256;
		}
		if (height < 1) {
			height = 256;
		}
		if ((width & 0xF) != 0) {
			width = BufferedStreamReader.Z(width, 16);
		}
		if ((height & 0xF) != 0) {
			height = BufferedStreamReader.Z(height, 16);
		}
	}

	/// <summary>
	/// Looks up a rule for Context.Entries.m. If one is found, the message names that rule's Label,
	/// and otherwise the raw m value. The method always returns false, so Check* overrides can
	/// return its result directly.
	/// </summary>
	private bool ReportUnsupported(string detail) {
		ValidationRuleBase rule = Context.lnm(Context.Entries.m);
		if (rule != null) {
			BufferedStreamReader.Z(Context, Context.Tag, Context.EntryName, EmbeddedStrings.GetString(-1352117576), rule.Label, detail);
		}
		else {
			BufferedStreamReader.Z(Context, Context.Tag, Context.EntryName, EmbeddedStrings.GetString(-1352117554), Context.Entries.m, detail);
		}
		return false;
	}

	/// <summary>
	/// Same lookup as ReportUnsupported but with different message ids, used by the null, empty and
	/// duplicate checks.
	/// </summary>
	private bool ReportRejected(string detail) {
		ValidationRuleBase rule = Context.lnm(Context.Entries.m);
		if (rule != null) {
			BufferedStreamReader.Z(Context, Context.Tag, Context.EntryName, EmbeddedStrings.GetString(-1352114925), rule.Label, detail);
		}
		else {
			BufferedStreamReader.Z(Context, Context.Tag, Context.EntryName, EmbeddedStrings.GetString(-1352114903), Context.Entries.m, detail);
		}
		return false;
	}
}
/// <summary>
/// A polyline whose points use the width component as the horizontal coordinate and the height
/// component as the vertical one. A segment list exists only when a factory built one, and
/// IsRectangle and the fast path of Intersects depend on it.
/// </summary>
internal sealed class StrokedPath : LayoutItem {
	private PageSize[] points;

	private bool stroked;

	private ColorValue color;

	private double opacity;

	private double lineWidth;

	private LineCap lineCap;

	private LineJoin lineJoin;

	private WeightedSet dashPattern;

	private double dashOffset;

	private List<AlignedSpan> segments;

	private bool merged;

	private GlyphRun2 glyphRun;

	/// <summary>
	/// Creation goes only through the static factories. Points are left null here, so each factory
	/// must set points before calling BuildSegments or UpdateBounds.
	/// </summary>
	private StrokedPath() {
		SetDashPattern(WeightedSet.Zero);
		SetColor(ColorValue.dih);
		SetOpacity(1.0);
		SetLineCap(LineCap.Butt);
		SetLineJoin(LineJoin.Miter);
		SetDashOffset(0.0);
		base.Z(0u);
		SetStroked(true);
		SetMerged(false);
		SetGlyphRun((GlyphRun2)null);
	}

	public PageSize[] GetPoints() {
		return points;
	}

	public void SetPoints(PageSize[] value) {
		points = value;
	}

	public bool IsStroked() {
		return stroked;
	}

	public void SetStroked(bool value) {
		stroked = value;
	}

	public ColorValue GetColor() {
		return color;
	}

	public void SetColor(ColorValue value) {
		color = value;
	}

	public double GetOpacity() {
		return opacity;
	}

	public void SetOpacity(double value) {
		opacity = value;
	}

	public double GetLineWidth() {
		return lineWidth;
	}

	public void SetLineWidth(double value) {
		lineWidth = value;
	}

	public LineCap GetLineCap() {
		return lineCap;
	}

	public void SetLineCap(LineCap value) {
		lineCap = value;
	}

	public LineJoin GetLineJoin() {
		return lineJoin;
	}

	public void SetLineJoin(LineJoin value) {
		lineJoin = value;
	}

	public WeightedSet GetDashPattern() {
		return dashPattern;
	}

	public void SetDashPattern(WeightedSet value) {
		dashPattern = value;
	}

	public double GetDashOffset() {
		return dashOffset;
	}

	public void SetDashOffset(double value) {
		dashOffset = value;
	}

	public List<AlignedSpan> GetSegments() {
		return segments;
	}

	private void SetSegments(List<AlignedSpan> value) {
		segments = value;
	}

	public bool IsMerged() {
		return merged;
	}

	public void SetMerged(bool value) {
		merged = value;
	}

	public GlyphRun2 GetGlyphRun() {
		return glyphRun;
	}

	public void SetGlyphRun(GlyphRun2 value) {
		glyphRun = value;
	}

	public bool HasSegmentList() {
		return GetSegments() != null;
	}

	/// <summary>
	/// True only for exactly two points, a zero t() and an empty dash pattern. IsVerticalLine
	/// applies the same test with M().
	/// </summary>
	public bool IsHorizontalLine() {
		if (GetPoints().Length == 2 && t() == 0.0) {
			return GetDashPattern().IsEmpty();
		}
		return false;
	}

	public bool IsVerticalLine() {
		if (GetPoints().Length == 2 && M() == 0.0) {
			return GetDashPattern().IsEmpty();
		}
		return false;
	}

	/// <summary>
	/// Needs a segment list, five points, and a first point equal to the last. CreateFromRect
	/// output and closed axis-aligned outlines can qualify.
	/// </summary>
	public bool IsRectangle() {
		return HasSegmentList() && GetPoints().Length == 5 && GetPoints()[0] == GetPoints()[4];
	}

	/// <summary>
	/// One fewer than the point count, so a closed five-point rectangle yields 4.
	/// </summary>
	public int SegmentCount() {
		return GetPoints().Length - 1;
	}

	/// <summary>
	/// Replaces any previous list with one AlignedSpan per consecutive pair of points.
	/// </summary>
	private void BuildSegments() {
		SetSegments(new List<AlignedSpan>());
		for (int i = 0; i < GetPoints().Length - 1; i++) {
			GetSegments().Add(new AlignedSpan(this, GetPoints()[i], GetPoints()[i + 1]));
		}
	}

	/// <summary>
	/// Orientation test. side1 and side2 are signed areas placing b1 and b2 against line a1→a2, and
	/// a positive product means both lie on one side, so the segments cannot cross; the same test
	/// then runs with the roles swapped. A zero product counts as crossing. For example,
	/// a=(0,0)→(2,0) and b=(1,−1)→(1,1) give side1=−2, side2=2, side3=2 and side4=−2, so the result
	/// is true.
	/// </summary>
	private static bool SegmentsCross(PageSize a1, PageSize a2, PageSize b1, PageSize b2) {
		double side1 = (a2.GetWidth() - a1.GetWidth()) * (b1.GetHeight() - a1.GetHeight()) - (b1.GetWidth() - a1.GetWidth()) * (a2.GetHeight() - a1.GetHeight());
		double side2 = (a2.GetWidth() - a1.GetWidth()) * (b2.GetHeight() - a1.GetHeight()) - (b2.GetWidth() - a1.GetWidth()) * (a2.GetHeight() - a1.GetHeight());
		if (side1 * side2 > 0.0) {
			return false;
		}
		double side3 = (b2.GetWidth() - b1.GetWidth()) * (a1.GetHeight() - b1.GetHeight()) - (a1.GetWidth() - b1.GetWidth()) * (b2.GetHeight() - b1.GetHeight());
		double side4 = (b2.GetWidth() - b1.GetWidth()) * (a2.GetHeight() - b1.GetHeight()) - (a2.GetWidth() - b1.GetWidth()) * (b2.GetHeight() - b1.GetHeight());
		if (side3 * side4 > 0.0) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns false as soon as the inherited check with other.jjf() fails. When both paths have
	/// segment lists, spans of equal Kind match if their Anchors differ by less than tolerance and
	/// their Low..High ranges overlap once widened, e.g. tolerance 0.5 turns 0..10 into −0.5..10.5.
	/// Spans of differing Kind match when each Anchor falls inside the other's widened range.
	/// Otherwise the method compares every segment pair with SegmentsCross, where tolerance is not
	/// applied.
	/// </summary>
	public bool Intersects(StrokedPath other, double tolerance) {
		if (!base.Z(other.jjf(), tolerance)) {
			return false;
		}
		if (other.HasSegmentList() && HasSegmentList()) {
			foreach (AlignedSpan span in GetSegments()) {
				double low = span.Low() - tolerance;
				double high = span.High() + tolerance;
				foreach (AlignedSpan otherSpan in other.GetSegments()) {
					if (span.Kind() == otherSpan.Kind()) {
						if (System.Math.Abs(span.Anchor() - otherSpan.Anchor()) < tolerance && high > otherSpan.Low() && low < otherSpan.High()) {
							return true;
						}
					}
					else if (otherSpan.Anchor() > low && otherSpan.Anchor() < high && span.Anchor() > otherSpan.Low() - tolerance && span.Anchor() < otherSpan.High() + tolerance) {
						return true;
					}
				}
			}
		}
		else {
			for (int i = 0; i < GetPoints().Length - 1; i++) {
				for (int j = 0; j < other.GetPoints().Length - 1; j++) {
					if (SegmentsCross(GetPoints()[i], GetPoints()[i + 1], other.GetPoints()[j], other.GetPoints()[j + 1])) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The foreach casts each element to StrokedPath, so the list must hold only StrokedPath items.
	/// Returns at the first hit, and an empty list gives false.
	/// </summary>
	public bool IntersectsAny(List<LayoutItem> items, double tolerance) {
		foreach (StrokedPath item in items) {
			if (this.Intersects(item, tolerance)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Starts two values at double.MaxValue and two at 0.0, then folds each point's minimum width
	/// and height into the first pair and maximum into the second. Because the maxima start at 0,
	/// negative coordinates never bring them below 0.
	/// </summary>
	public override void UpdateBounds() {
		base.Z(double.MaxValue);
		y(double.MaxValue);
		base.C(0.0);
		base.u(0.0);
		for (int i = 0; i < GetPoints().Length; i++) {
			base.Z(System.Math.Min(base.Z(), GetPoints()[i].GetWidth()));
			y(System.Math.Min(y(), GetPoints()[i].GetHeight()));
			base.C(System.Math.Max(base.C(), GetPoints()[i].GetWidth()));
			base.u(System.Math.Max(base.u(), GetPoints()[i].GetHeight()));
		}
		CFFgu();
	}

	/// <summary>
	/// Copies the stroke style and the jjg() value. Points, segments and the glyph run are left as
	/// they were.
	/// </summary>
	public void CopyStyleFrom(StrokedPath other) {
		SetStroked(other.IsStroked());
		SetColor(other.GetColor());
		SetOpacity(other.GetOpacity());
		SetLineWidth(other.GetLineWidth());
		SetLineCap(other.GetLineCap());
		SetLineJoin(other.GetLineJoin());
		SetDashPattern(other.GetDashPattern());
		SetDashOffset(other.GetDashOffset());
		SetMerged(other.IsMerged());
		base.Z(other.jjg());
	}

	/// <summary>
	/// Points must be set before BuildSegments and UpdateBounds, because both read them.
	/// </summary>
	public static StrokedPath CreateLine(PageSize start, PageSize end) {
		StrokedPath path = new StrokedPath();
		path.SetPoints(new PageSize[2] { start, end });
		StrokedPath result = path;
		result.BuildSegments();
		result.UpdateBounds();
		return result;
	}

	/// <summary>
	/// Repeats rect.Z() as the fifth point so the outline closes and IsRectangle can hold.
	/// </summary>
	public static StrokedPath CreateFromRect(Rectangle rect) {
		StrokedPath path = new StrokedPath();
		path.SetPoints(new PageSize[5]
		{
			rect.Z(),
			rect.u(),
			rect.C(),
			rect.y(),
			rect.Z()
		});
		StrokedPath result = path;
		result.BuildSegments();
		result.UpdateBounds();
		return result;
	}

	public static StrokedPath CreateOutline(PageSize[] points, bool isStroke, PathAppearance appearance, uint layer, double scale) {
		int source = 0;
		PageSize[] array = new PageSize[points.Length];
		int kept = 0;
		bool axisAligned = true;
		source = 0;
		kept = 0;
		while (source < points.Length) {
			// Drops a middle point when it lies between its two input predecessors on a shared
			// coordinate, by stepping kept back so the current point overwrites it. For example,
			// (0,0),(0,5),(0,10) keeps (0,0),(0,10). The comparison uses the original input
			// indices, not the kept array.
			if (source > 1) {
				if (points[source].GetWidth() == points[source - 1].GetWidth() && points[source].GetWidth() == points[source - 2].GetWidth() && ((points[source].GetHeight() >= points[source - 1].GetHeight() && points[source - 1].GetHeight() >= points[source - 2].GetHeight()) || (points[source].GetHeight() <= points[source - 1].GetHeight() && points[source - 1].GetHeight() <= points[source - 2].GetHeight()))) {
					kept--;
				}
				else if (points[source].GetHeight() == points[source - 1].GetHeight() && points[source].GetHeight() == points[source - 2].GetHeight() && ((points[source].GetWidth() >= points[source - 1].GetWidth() && points[source - 1].GetWidth() >= points[source - 2].GetWidth()) || (points[source].GetWidth() <= points[source - 1].GetWidth() && points[source - 1].GetWidth() <= points[source - 2].GetWidth()))) {
					kept--;
				}
			}
			array[kept] = points[source];
			// Stays true only while each kept pair differs by at most 0.02 in at least one
			// coordinate. (0,0)→(3,0.01) keeps it true, while (0,0)→(3,3) clears it.
			axisAligned &= (kept == 0 || System.Math.Abs(array[kept].GetWidth() - array[kept - 1].GetWidth()) <= 0.02 || System.Math.Abs(array[kept].GetHeight() - array[kept - 1].GetHeight()) <= 0.02);
			source++;
			kept++;
		}
		// Shrinks the buffer only when points were dropped.
		if (kept != source) {
			Array.Resize(ref array, kept);
		}
		double width = appearance.kko().u() * scale;
		LineCap lineCap = appearance.kko().ols();
		bool stroked = isStroke;
		// A closed axis-aligned outline with a side of 2.5 or less collapses to a two-point center
		// line, taking corners 0 and 2 as opposite. Fill (10,20)–(11,50) gives dx=1 and dy=30, so
		// the line runs at x=10.5 from y 20 to 50 with width 1. As a stroke of width 2, the ends
		// extend by 1 to 19..51 and the width becomes 3. Caps become Butt, and stroked is forced
		// true even for fill input.
		if (array.Length == 5 && axisAligned && array[0] == array[4]) {
			double dx = System.Math.Abs(array[0].GetWidth() - array[2].GetWidth());
			double dy = System.Math.Abs(array[0].GetHeight() - array[2].GetHeight());
			double baseWidth = width;
			if (dx <= 2.5 || dy <= 2.5) {
				if (dx <= dy) {
					array = new PageSize[2]
					{
						new PageSize(System.Math.Min(array[0].GetWidth(), array[2].GetWidth()) + dx / 2.0, System.Math.Min(array[0].GetHeight(), array[2].GetHeight()) - (isStroke ? (baseWidth / 2.0) : 0.0)),
						new PageSize(System.Math.Min(array[0].GetWidth(), array[2].GetWidth()) + dx / 2.0, System.Math.Max(array[0].GetHeight(), array[2].GetHeight()) + (isStroke ? (baseWidth / 2.0) : 0.0))
					};
					width = (isStroke ? (dx + width) : dx);
					lineCap = LineCap.Butt;
					stroked = true;
				}
				else {
					array = new PageSize[2]
					{
						new PageSize(System.Math.Min(array[0].GetWidth(), array[2].GetWidth()) - (isStroke ? (baseWidth / 2.0) : 0.0), System.Math.Min(array[0].GetHeight(), array[2].GetHeight()) + dy / 2.0),
						new PageSize(System.Math.Max(array[0].GetWidth(), array[2].GetWidth()) + (isStroke ? (baseWidth / 2.0) : 0.0), System.Math.Min(array[0].GetHeight(), array[2].GetHeight()) + dy / 2.0)
					};
					width = (isStroke ? (dy + width) : dy);
					lineCap = LineCap.Butt;
					stroked = true;
				}
			}
		}
		// Color and opacity come from kko() for strokes and from kkn() for fills. Line join, dash
		// offset and dash pattern always come from kko().
		StrokedPath path = new StrokedPath();
		path.SetPoints(array);
		path.SetStroked(stroked);
		path.SetColor(isStroke ? appearance.kko().olq() : appearance.kkn().mud());
		path.SetOpacity(isStroke ? appearance.kko().olr() : appearance.kkn().mue());
		path.SetLineWidth(width);
		path.SetLineJoin(appearance.kko().olt());
		path.SetLineCap(lineCap);
		path.SetDashOffset(appearance.kko().C());
		path.SetDashPattern(appearance.kko().olu());
		((LayoutItem)path).Z(layer);
		StrokedPath result = path;
		// Only axis-aligned results get a segment list, collapsed lines included. Diagonal
		// outlines therefore take the SegmentsCross path in Intersects and can never satisfy
		// IsRectangle.
		if (axisAligned) {
			result.BuildSegments();
		}
		result.UpdateBounds();
		return result;
	}
}
internal sealed class DefaultLineStyle : ServiceConfig {
	public DefaultLineStyle()
	{
		options = default;
	}
}
internal partial class BitPacker
{
	/// <summary>
	/// Every write goes straight to this stream, with no buffering at this level.
	/// </summary>
	private protected readonly Stream Output;

	public static readonly NumberFormatInfo NumberFormat;

	/// <summary>
	/// NewLine and Space are encoded once, in the static constructor, with the CMapType.C() codec.
	/// </summary>
	public static readonly byte[] NewLine;

	public static readonly byte[] Space;

	public BitPacker(Stream output)
	{
		Output = output;
	}

	/// <summary>
	/// Maps 0–9 to ASCII '0'–'9' (48+v) and 10–15 to 'A'–'F' (65+v−10), so 11 becomes 66, 'B'.
	/// Callers mask with 0xF because other inputs give non-hex bytes.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static byte ToHexDigit(int value)
	{
		return (byte)((value < 10) ? (48 + value) : (65 + value - 10));
	}

	public virtual OwnedNodeBase GetPage()
	{
		return null;
	}

	public static IEnumerable<byte> ByteSequence(byte value)
	{
		return new PackedByteEnumerator(-2)
		{
			U = value
		};
	}

	public void WriteSpace()
	{
		Output.WriteByte(32);
	}

	/// <summary>
	/// Writes a single line-feed byte; this implementation does not read the flag.
	/// </summary>
	public virtual void WriteLine(bool flag)
	{
		Output.WriteByte(10);
	}

	public void WriteNewLine()
	{
		Output.Write(NewLine, 0, NewLine.Length);
	}

	/// <summary>
	/// Writes the encoded Space bytes, whereas WriteSpace writes the single byte 32.
	/// </summary>
	public void WriteRaw()
	{
		Output.Write(Space, 0, Space.Length);
	}

	/// <summary>
	/// Bytes 91 and 93 are ASCII '[' and ']'.
	/// </summary>
	public void BeginArray()
	{
		Output.WriteByte(91);
	}

	public void EndArray()
	{
		Output.WriteByte(93);
	}

	/// <summary>
	/// Writes '#' followed by two uppercase hex digits of the low byte, so 32 becomes "#20". Higher
	/// bits are dropped by the masks.
	/// </summary>
	public void WriteHexName(int value)
	{
		Output.WriteByte(35);
		Output.WriteByte(ToHexDigit(value >> 4 & 0xF));
		Output.WriteByte(ToHexDigit(value & 0xF));
	}

	/// <summary>
	/// Keeps only the low 8 bits, so 300 is written as 44.
	/// </summary>
	public void WriteByte(int value)
	{
		Output.WriteByte((byte)value);
	}

	public void WriteHexByte(int value)
	{
		Output.WriteByte(ToHexDigit(value >> 4 & 0xF));
		Output.WriteByte(ToHexDigit(value & 0xF));
	}

	public void WriteBytes(byte[] data)
	{
		Output.Write(data, 0, data.Length);
	}

	public void WriteByteSequence(IEnumerable<byte> data)
	{
		foreach (byte item in data)
		{
			Output.WriteByte(item);
		}
	}

	/// <summary>
	/// Big-endian with exactly length bytes, most significant first. Value 0x1234 with length 3
	/// writes 00 12 34, higher bytes are cut off, and a length of 0 or less writes nothing.
	/// </summary>
	public void WriteInteger(long value, int length)
	{
		while ((length--) > 0)
		{
			Output.WriteByte((byte)(value >> length * 8));
		}
	}

	public void WriteText(string text)
	{
		byte[] array = EncodingExtensions.GetBytes((ICodec)CMapType.C(), text);
		Output.Write(array, 0, array.Length);
	}

	public void WriteTextEncoded(string text, ICodec codec)
	{
		byte[] array = EncodingExtensions.GetBytes(codec, text);
		Output.Write(array, 0, array.Length);
	}

	public void WriteIntValue(int value)
	{
		this.WriteText(value.ToString());
	}

	/// <summary>
	/// Rounds toward zero at 7 decimals, so 1.23456789 becomes 1.2345678. A value such as
	/// −0.00000004 rounds to zero and takes the zero branch, which writes the embedded zero text
	/// instead of a formatted number.
	/// </summary>
	public void WriteNumber(double value)
	{
		value = System.Math.Round(value, 7, MidpointRounding.ToZero);
		this.WriteText((value != 0.0) ? value.ToString(EmbeddedStrings.GetString(-1351765553), NumberFormat) : EmbeddedStrings.GetString(-1352016283));
	}

	/// <summary>
	/// Applies WriteNumber's rounding and zero rule to each element and joins them with single
	/// spaces; an empty array joins to an empty string.
	/// </summary>
	public void WriteNumberArray(double[] values)
	{
		this.WriteText(string.Join(' ', values.Select(delegate (double item)
		{
			item = System.Math.Round(item, 7, MidpointRounding.ToZero);
			return (item != 0.0) ? item.ToString(EmbeddedStrings.GetString(-1351765553), NumberFormat) : EmbeddedStrings.GetString(-1352016283);
		})));
	}

	/// <summary>
	/// Only the decimal separator is set on NumberFormat, and it comes from an embedded string
	/// rather than the current culture.
	/// </summary>
	static BitPacker() {
		NumberFormat = new NumberFormatInfo
		{
			NumberDecimalSeparator = EmbeddedStrings.GetString(-1352013666)
		};
		NewLine = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1351765505));
		Space = EncodingExtensions.GetBytes((ICodec)CMapType.C(), EmbeddedStrings.GetString(-1352019679));
	}
}
/// <summary>
/// Reads one unsigned 32-bit value and stores it cast to Yq, with no check on its range.
/// </summary>
[Record(y = RecordType.EMR_SETICMMODE, U = 12u)]
internal sealed class SetIcmModeRecord : RecordBase5 {
	private Yq mode;

	public SetIcmModeRecord()
	{
	}

	public Yq GetMode()
	{
		return mode;
	}

	public void SetMode(Yq value)
	{
		mode = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		SetMode((Yq)reader.ReadUInt32());
	}
}
/// <summary>
/// The private serialization constructor is the standard pattern for a sealed serializable
/// exception.
/// </summary>
[Serializable]
internal sealed class DataException : ReaderException
{
	public DataException()
	{
	}

	public DataException(string message)
		: base(message)
	{
	}

	private DataException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
internal static class PathDataParser {
	/// <summary>
	/// Returns null either when the list parse fails or when reader.njy() fails once parsing has
	/// finished.
	/// </summary>
	public static ISeriesBase ParsePathData(string text) {
		TokenReader2 reader = new TokenReader2(text);
		ISeriesBase result = ParsePathDataReader(reader);
		if (!reader.njy()) {
			return null;
		}
		return result;
	}

	/// <summary>
	/// Items are separated by commas, and the loop also stops when a read yields 65535
	/// (char.MaxValue), so input that starts there gives an empty series rather than null. An
	/// identifier equal to EasingNames.R becomes 0.0, EasingNames.F becomes 1.0, and any other
	/// identifier makes the whole parse null. When no identifier is read, the reader rewinds to the
	/// saved position and reads a percentage instead. A missing value after a comma returns null.
	/// </summary>
	public static ISeriesBase ParsePathDataReader(this TokenReader2 reader) {
		List<double> list = new List<double>();
		for (char c = CharReader.u(reader); c != 65535; c = CharReader.C(reader)) {
			int position = reader.njz();
			string keyword = CssValueParser.ReadIdentifier(reader);
			if (keyword is null) {
				CharReader.mev(reader, position);
				double? value = ValueParser2.ReadPercentage(reader);
				if (!value.HasValue) {
					return null;
				}
				list.Add(value.Value);
			}
			else if (StringUtil.Z(keyword, EasingNames.R)) {
				list.Add(0.0);
			}
			else {
				if (!StringUtil.Z(keyword, EasingNames.F)) {
					return null;
				}
				list.Add(1.0);
			}
			c = CharReader.u(reader);
			if (c != ',') {
				break;
			}
		}
		return new PercentageSeries(list);
	}
}
/// <summary>
/// Decodes run-length data. A length byte of 0–127 copies the next length+1 bytes, a byte of
/// 129–255, read as −127..−1, repeats the next byte 1−length times, and 128 ends decoding. For
/// example, 02 41 42 43 FE 58 80 gives "ABC" followed by three 'X' bytes.
/// </summary>
internal sealed class RunLengthDecoder : FilterBase2
{
	public override FilterType GetKind()
	{
		return FilterType.RunLengthDecode;
	}

	internal override Symbol GetInternalKind()
	{
		return Symbol.qS;
	}

	private protected override byte[] DecodeRunLength(byte[] data)
	{
		MemoryStream input = new MemoryStream(data);
		MemoryStream output = new MemoryStream();
		int value;
		while ((value = input.ReadByte()) > -1)
		{
			sbyte length = (sbyte)value;
			if (length == -128)
			{
				break;
			}
			if (length >= 0 && length <= 127)
			{
				byte[] array = new byte[(int)length + 1];
				// A truncated literal run writes only the bytes actually read, and the next
				// ReadByte then ends the loop.
				int count = input.Read(array, 0, array.Length);
				output.Write(array, 0, count);
				continue;
			}
			value = input.ReadByte();
			if (value == -1)
			{
				break;
			}
			// As a signed byte, FE is −2, giving 1−(−2) = 3 copies.
			for (int i = 0; i < 1 - length; i++)
			{
				output.WriteByte((byte)value);
			}
		}
		return output.ToArray();
	}

	private protected override byte[] EncodeUnsupported(byte[] data)
	{
		// Encoding is not provided and always throws.
		throw new NotSupportedException(EmbeddedStrings.GetString(-1351751589));
	}
}
[Option(Priority = 12)]
internal sealed class ObjectRecord : RecordBase2
{
	private GO header;

	private Int32PairRecord body;

	private ColorData trailer;

	/// <summary>
	/// Body and trailer are created up front because ReadFrom delegates to them; the header has no
	/// default.
	/// </summary>
	public ObjectRecord()
	{
		SetTrailer(new ColorData());
		SetBody(new Int32PairRecord());
	}

	public GO GetHeader()
	{
		return header;
	}

	public void SetHeader(GO value)
	{
		header = value;
	}

	public Int32PairRecord GetBody()
	{
		return body;
	}

	public void SetBody(Int32PairRecord value)
	{
		body = value;
	}

	public ColorData GetTrailer()
	{
		return trailer;
	}

	public void SetTrailer(ColorData value)
	{
		trailer = value;
	}

	/// <summary>
	/// Reads in stream order: the 32-bit header cast to GO, then the body, then the trailer.
	/// </summary>
	public override void ReadFrom(BinaryReader reader)
	{
		SetHeader((GO)reader.ReadUInt32());
		GetBody().ReadFrom(reader);
		GetTrailer().ReadFrom(reader);
	}
}
