/*
 * Holds several small, unrelated value and helper types. IntegerValue hands out shared instances
 * for small numbers. GrayColorSpace2 maps one gray component onto three equal values. TaskQueue
 * drains and releases reserved handles. The string extensions turn hex colours into names, split a
 * leading number from its suffix, and normalize header text. NullHandler discards log calls, and
 * BinaryRecord3 reads a flags word followed by its colour-space payload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal abstract class IntegerValue : NumericValue
{
    protected IntegerValue()
    {
    }
    public sealed override bool IsInteger
    {
        get
        {
            return true;
        }
    }
    /// <summary>
    /// Hides the base method and casts its result to int in an unchecked context, so an
    /// out-of-range value wraps instead of throwing.
    /// </summary>
    public new int GetEmpty()
    {
        return unchecked((int)base.GetEmpty());
    }
    /// <summary>
    /// Values from -1000 to 1000 come from the shared cache at index value+1000, so Create(-1000)
    /// is cache[0] and Create(5) is cache[1005]. Any other value gets a new instance on each call,
    /// so reference equality holds only inside that range.
    /// </summary>
    public static IntegerValue Create(int value)
    {
        if (value >= -1000 && value <= 1000)
        {
            return cache[value + 1000];
        }
        else
        {
            return new SmallIntegerValue()
            {
                Value = value
            };
        }
    }
    private static readonly IntegerValue.SmallIntegerValue[] cache = Enumerable.Range(-1000, 2001).Select(val => new IntegerValue.SmallIntegerValue() { Value = val }).ToArray();
    /// <summary>
    /// Must stay below cache: static initializers run in textual order, and Create(0) would
    /// otherwise index a null array.
    /// </summary>
    internal static readonly IntegerValue Zero2 = Create(0);

    private sealed class SmallIntegerValue : IntegerValue
    {
        public SmallIntegerValue()
        {
        }
        public sealed override string ToString()
        {
            return this.GetEmpty().ToString();
        }
    }
}
internal sealed class GrayColorSpace2 : TypedValue
{
    private GrayColorSpace2(NodeList2 list) : base(list)
    {
    }
    public override ColorSpaceKind2 Family
    {
        get
        {
            return ColorSpaceKind2.CalGray;
        }
    }
    public override int ComponentCount
    {
        get
        {
            return 1;
        }
    }
    internal override ColorValue InitialColor
    {
        get
        {
            // The starting colour has one zero per component.
            return new ColorValue(this, (ValueNode2)null, Enumerable.Repeat<double>(0, ComponentCount).ToArray());
        }
    }
    private static readonly double[] defaultDecode = new double[] {0d, 1d};
    internal override double[] DefaultDecode
    {
        get
        {
            return defaultDecode;
        }
    }
    /// <summary>
    /// A single gray component is copied into all three outputs. Any other length yields three NaNs
    /// and false.
    /// </summary>
    internal override bool TryGetValues(double[] components, out double first, out double second, out double third)
    {
        if (components.Length != 1){
            first = double.NaN;
            second = double.NaN;
            third = double.NaN;
            return false;
        }
        first = components[0];
        second = components[0];
        third = components[0];
        return true;
    }
    public static GrayColorSpace2 ParseFrom(NodeList2 list)
    {
        // The constructor is private, so instances come only through this factory passed to
        // GetOrCreate.
        return ElementExtensions2.GetOrCreate<GrayColorSpace2>(list, () => new GrayColorSpace2(list));
    }
}
internal sealed class TaskQueue : WeakRegistry
{
    public TaskQueue(Workbook workbook, int capacity) : base(capacity)
    {
        current = new XfEntry(this, true, workbook.GetSheetTitle(), workbook.zoomScale);
    }
    public void GetCurrent()
    {
        // Each queued item is cast to StyleHandle and released until the queue is empty.
        System.Collections.Queue queue = GetReserved();
        while (queue.Count > 0){
            ((StyleHandle)queue.Dequeue()).Release();
        }
    }
}
internal static class StringExtensions
{
    public static string ParseSuffixOrSelf(this string text)
    {
        Color2 color;
        if (Color2.TryParseHex(text, out color))
        {
            return color.ColorName();
        }
        else
        {
            return text;
        }
    }
    public static string SplitTrailingNumber(this string text, out double d)
    {
        if (!string.IsNullOrEmpty(text))
        {
            // Walks back from the end to just past the last character IsNumberChar accepts. For
            // "12.5pt", if digits and the point qualify, i stops at 4: "12.5" is parsed into d and
            // "pt" is returned.
            int i = text.Length;
            do
            {
                if (CharClassifier.IsNumberChar(text[i - 1])){
                    break;
                }
            }
            while (--i > 0);
            if (i > 0 && double.TryParse(text.Substring(0, i), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d))
            {
                return text.Substring(i);
            }
        }
        // Reached for empty or null text, when no number character is found, or when the prefix
        // fails invariant-culture parsing.
        d = 0.0;
        return null;
    }
    public static string NormalizeWithTable(this string text)
    {
        string normalized = StringUtil.Normalize(text);
        // The text is normalized first and then mapped through the HeaderKey01 table.
        return StringUtil.MapWith(HeaderKeys.HeaderKey01, normalized);
    }
}
/**
 * A helper <see cref="ILogger"/> class,
 * which doesn't actually provide any logger implementation, but
 * ignores the callback invocations.
 */
internal sealed class NullHandler : ILogger
{
    public NullHandler()
    {
    }
    /**
     * {@inheritDoc}
     */
    public void Log(int level, string message)
    {
        // do nothing
    }
    /**
     * {@inheritDoc}
     */
    public void LogFormatted(string format, int first, int second)
    {
        // do nothing
    }
    /**
     * {@inheritDoc}
     */
    public void Flush()
    {
        // do nothing
    }
}
[RecordAttribute(Type = RecordType.EMR_CREATECOLORSPACE, Supported = true)]
internal sealed class BinaryRecord3 : RecordBase5
{
    public BinaryRecord3()
    {
        // Creates the payload up front, so ReadFrom can fill it without a null check.
        SetPayload(new LogColorSpace());
    }
    private uint flags;
    public uint GetFlags()
    {
        return flags;
    }
    public void SetFlags(uint value)
    {
        flags = value;
    }
    private LogColorSpace colorSpace;
    public LogColorSpace GetPayload()
    {
        return colorSpace;
    }
    public void SetPayload(LogColorSpace value)
    {
        colorSpace = value;
    }
    public override void ReadFrom(BinaryReader reader)
    {
        // The flags word comes before the payload in the stream, so these two reads must stay in
        // this order.
        SetFlags(reader.ReadUInt32());
        GetPayload().ReadFrom(reader);
    }
}
