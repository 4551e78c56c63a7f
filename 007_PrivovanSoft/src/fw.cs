/*
 * Rewrites a file so that a run of fixed-tag chunks comes before its existing bytes, and provides
 * small helpers for a lookup curve, string-backed properties, a matcher that wraps another
 * matcher, bit and text conversions, and a count comparison against a box. ChunkTrackWriter does
 * the main work: its constructor decides whether the components have different depths, and Write
 * reads the first dataLength bytes of the file, seeks back to the start and emits the chunks in a
 * fixed order with that payload last. The mixed-depth flag changes each size field it touches and
 * also the value Write returns.
 */
using System;
using System.IO;
using System.Text;

internal sealed class CurveTable : PixelBuffer
{
    public CurveTable(ArrayShape shape, int count, int maxValue) : base(shape, count, maxValue)
    {
        double gamma = ArrayShape.u(shape.mla(0));
        int i = 0;
        while (i < count)
        {
            // Raises the normalized index to the exponent, scales it to maxValue and rounds half
            // up. For example, with count 256, maxValue 255 and exponent 2, entry 128 is
            // (128/255)^2·255 ≈ 64.25, and 64.25 + 0.5 floors to 64.
            samples[i] = (short)Math.Floor(Math.Pow(i / (double)(count - 1), gamma) * (double)maxValue + 0.5);
            i++;
        }
    }
}

internal sealed class LabeledItem : RecordBase4, ILabeled, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IReadable
{
    [System.Runtime.CompilerServices.SpecialName]
    public string BodyView()
    {
        // Each getter and setter pair reads and writes one PropertyStore slot. The keys are X, P
        // and G, and every setter passes false.
        return PropertyStore.Z(this, PropertyKeys.X);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetName2(string value)
    {
        PropertyStore.Z(this, PropertyKeys.X, value, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDescription()
    {
        return PropertyStore.Z(this, PropertyKeys.P);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDescription2(string value)
    {
        PropertyStore.Z(this, PropertyKeys.P, value, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetCategory()
    {
        return PropertyStore.Z(this, PropertyKeys.G);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCategory(string value)
    {
        PropertyStore.Z(this, PropertyKeys.G, value, false);
    }

    public LabeledItem(DocumentContext context, string name = null) : base(context, KeyNames.yh, name, ElementFlags2.u)
    {
    }
}

internal sealed class ScopedWriter : IMatchFilter, IWritable
{
    private readonly IMatchFilter inner = null;

    public ScopedWriter(IMatchFilter inner)
    {
        this.inner = inner;
    }

    public bool Matches(IBoxMetrics box)
    {
        // With no inner filter every box matches, so a null wrapper never filters anything out.
        return inner?.Matches(box) ?? true;
    }

    public void WriteWrapped(TextWriter writer, WriteContext context)
    {
        // The inner output is written between two fixed strings. With a null inner, only the two
        // strings are written.
        writer.Write(EmbeddedStrings.GetString(-1352013637));
        inner?.WriteWrapped(writer, context);
        writer.Write(EmbeddedStrings.GetString(-1352013645));
    }
}

internal struct InnerWrapper : IWrapper, INode
{
    private readonly INode node;

    public InnerWrapper(INode node)
    {
        this.node = node;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public INode GetInner()
    {
        return node;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetKey()
    {
        // The key is constant and does not depend on the wrapped node.
        return EasingNames.J;
    }
}

internal sealed class ChunkTrackWriter
{
    private BigEndianStream writer;

    private string path;

    private int height;

    private int width;

    private int componentCount;

    private int[] bitDepths;

    /// <summary>
    /// Set when any component's depth differs from component 0. It switches WriteFormatChunk to the
    /// 255 marker, adds the channel map and enlarges two size fields.
    /// </summary>
    private bool hasMixedDepths;

    private int dataLength;

    public ChunkTrackWriter(string path, int height, int width, int componentCount, int[] bitDepths, int dataLength)
    {
        this.height = height;
        this.width = width;
        this.componentCount = componentCount;
        this.bitDepths = bitDepths;
        this.path = path;
        this.dataLength = dataLength;
        hasMixedDepths = false;
        // The loop stops before index 0 because it compares against that entry. bitDepths needs at
        // least componentCount entries, and at least one.
        int first = bitDepths[0];
        for (int i = componentCount - 1; i > 0; i--)
        {
            if (bitDepths[i] != first)
            {
                hasMixedDepths = true;
            }
        }
    }

    public int Write()
    {
        try
        {
            writer = new BigEndianStream(path, EmbeddedStrings.GetString(-1351888968));
            // The payload is read from the same file before the seek, and then written back after
            // the new chunks. The file therefore ends up holding the chunks followed by its first
            // dataLength bytes.
            byte[] data = new byte[dataLength];
            writer.ReadBytes(data, 0, dataLength);
            writer.SeekTo(0);
            writer.WriteInt16(12);
            writer.WriteInt16(1783636000);
            writer.WriteInt16(218793738);
            WriteFileType();
            WriteChannelChunk();
            this.WriteData(data);
            writer.Close();
        }
        catch (Exception ex)
        {
            // Any failure is rethrown as a plain Exception whose message joins the original
            // message and stack trace.
            throw new Exception(EmbeddedStrings.GetString(-1351888978) + ex.Message + EmbeddedStrings.GetString(-1352016235) + ex.StackTrace);
        }

        if (hasMixedDepths)
        {
            // The returned value is the sum of the leading values of every chunk before the
            // payload bytes: 12 + 20 + 45 + 8 = 85. In the mixed case the channel chunk is 53 + n,
            // which gives 85 + n + 8.
            return 85 + componentCount + 8;
        }

        return 85;
    }

    public void WriteFileType()
    {
        writer.WriteInt16(20);
        writer.WriteInt16(1718909296);
        writer.WriteInt16(1785737760);
        writer.WriteInt16(0);
        writer.WriteInt16(1785737760);
    }

    public void WriteChannelChunk()
    {
        if (hasMixedDepths)
        {
            // This value is the sum of the leading values of the sub-chunks written below: 22 + 15
            // = 37, plus 8, gives 45. The mixed case adds a channel map of 8 + n, which gives 53 +
            // n.
            writer.WriteInt16(53 + componentCount);
        }
        else
        {
            writer.WriteInt16(45);
        }

        writer.WriteInt16(1785737832);
        this.WriteFormatChunk();
        this.WriteLayout();
        if (hasMixedDepths)
        {
            this.WriteChannelMap();
        }
    }

    public void WriteChannelMap()
    {
        // The leading value is 8 plus one for each depth value written by the loop.
        writer.WriteInt16(8 + componentCount);
        writer.WriteInt16(1651532643);
        int i = 0;
        while (i < componentCount)
        {
            // Each component depth is stored minus one, so a depth of 8 is written as 7.
            writer.WriteIntValue(bitDepths[i] - 1);
            int next = i + 1;
            i = next;
        }
    }

    public void WriteLayout()
    {
        writer.WriteInt16(15);
        writer.WriteInt16(1668246642);
        writer.WriteIntValue(1);
        writer.WriteIntValue(0);
        writer.WriteIntValue(0);
        // The final value is 16 when there are several components and 17 when there is a single
        // one.
        if (componentCount > 1)
        {
            writer.WriteInt16(16);
        }
        else
        {
            writer.WriteInt16(17);
        }
    }

    public void WriteFormatChunk()
    {
        writer.WriteInt16(22);
        writer.WriteInt16(1768449138);
        writer.WriteInt16(height);
        writer.WriteInt16(width);
        writer.WriteInt32(componentCount);
        if (hasMixedDepths)
        {
            // 255 stands in for a single shared depth when the depths differ; the real depths then
            // go in the channel map.
            writer.WriteIntValue(255);
        }
        else
        {
            writer.WriteIntValue(bitDepths[0] - 1);
        }

        writer.WriteIntValue(7);
        writer.WriteIntValue(1);
        writer.WriteIntValue(0);
    }

    public void WriteData(byte[] data)
    {
        // The leading value is the payload length plus 8, which matches the pattern of the other
        // chunks.
        writer.WriteInt16(dataLength + 8);
        writer.WriteInt16(1785737827);
        int i = 0;
        while (i < dataLength)
        {
            writer.WriteIntValue(data[i]);
            int next = i + 1;
            i = next;
        }
    }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
internal sealed class TargetAttribute : Attribute
{
    private TargetHandle target;

    public TargetAttribute(TargetHandle target)
    {
        SetTarget(target);
    }

    public TargetHandle GetTarget()
    {
        return target;
    }

    private void SetTarget(TargetHandle value)
    {
        target = value;
    }
}

internal sealed class BitHelpers
{
    public BitHelpers()
    {
    }

    public static int UnsignedShiftRight(int value, int count)
    {
        // Casting to uint shifts in zeros instead of copies of the sign bit. For example, -8
        // shifted right by 1 gives 2147483644 rather than -4.
        return (int)((uint)value >> count);
    }

    public static int ReadBytes(TextReader reader, byte[] buffer, int offset, int count)
    {
        int result;
        // An empty buffer returns 0 without reading anything. A read of zero characters returns
        // -1, and otherwise the count read is returned.
        if (buffer.Length == 0)
        {
            result = 0;
        }
        else
        {
            char[] chars = new char[buffer.Length];
            // The characters land at the same offset in chars that they take in buffer. This means
            // offset + count must fit in buffer.Length, or TextReader.Read throws.
            int read = reader.Read(chars, offset, count);
            if (read == 0)
            {
                result = -1;
            }
            else
            {
                int i = offset;
                int end = offset + read;
                if (i <= end - 1)
                {
                    do
                    {
                        // Each char is truncated to its low 8 bits, so anything above 255 loses
                        // its high byte.
                        buffer[i] = (byte)chars[i];
                        i++;
                    }
                    while (i < end);
                }

                result = read;
            }
        }

        return result;
    }

    internal static byte[] ToUtf8Bytes(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    internal static char[] ToUtf8Chars(byte[] bytes)
    {
        return Encoding.UTF8.GetChars(bytes);
    }
}

internal sealed class CountMatcher : BaseMatcher
{
    public CountMatcher()
    {
    }

    public bool Matches(AccessRequest request, IBoxMetrics box)
    {
        bool flag;
        Length2 one = new Length2(1.0, Length2.MeasureUnit.None);
        // The fallback of a unitless 1 is attached only when neither request flag is set. With a
        // flag set, the rule is queried on its own.
        INode right = QueryExtensions.Z(request.axFgZ() || request.axFgu() ? RuleSets.IntRuleB : QueryExtensions.WithFallback(RuleSets.IntRuleB, one), request.GetFeatureName());
        if (right != null)
        {
            int expected = ValueExtensions.ToInteger(right);
            int actual = box.GetRight();
            // axFgu is tested first, so it wins when both flags are set and the value is treated
            // as a maximum. axFgZ alone makes it a minimum, and neither flag requires an exact
            // match.
            if (request.axFgu())
            {
                flag = actual <= expected;
            }
            else if (request.axFgZ())
            {
                flag = actual >= expected;
            }
            else
            {
                flag = expected == actual;
            }
        }
        else
        {
            // If the rule yields no value for the feature, nothing matches.
            flag = false;
        }

        return flag;
    }
}
