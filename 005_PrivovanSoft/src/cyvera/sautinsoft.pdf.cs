/*
 * Builds pieces of PDF output as ByteClass buffers. ImageOne assembles an image object: each Write
 * method appends one dictionary entry, ended by a carriage return, to the inherited buffer s.
 * ToBytes then wraps that dictionary and the picture bytes as an object with a stream, so every
 * Write call has to come before ToBytes. Colors keeps a list of ColorOne entries with integer
 * components. Its GetColorByNum overloads turn one entry into three space-separated fractions
 * formatted with the invariant culture, optionally scaled by a shading value.
 */
namespace cyvera;

using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// The type is set to ObjectType.Image and picture starts as an empty buffer. WriteLength and
/// ToBytes read whatever picture holds at the time of the call.
/// </summary>
public class ImageOne : CustomObject
{
    public ByteClass picture;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ImageOne(XRef xref)
        : base(xref)
    {
        UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        type = ObjectType.Image;
        picture = new ByteClass();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteType()
    {
        s.Add("/Type /XObject\r");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteSubType()
    {
        s.Add("/Subtype /Image\r");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteWH(int w, int h)
    {
        s.Add("/Width ");
        s.Add(w.ToString());
        s.Add("\r");
        s.Add("/Height ");
        s.Add(h.ToString());
        s.Add("\r");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteColorSpace()
    {
        s.Add("/ColorSpace /DeviceRGB\r");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteBitsPerComponent()
    {
        s.Add("/BitsPerComponent 8\r");
    }

    /// <summary>
    /// The length written is picture.len at the time of the call, so picture must already hold its
    /// final bytes for the /Length entry to match the stream that ToBytes writes.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteLength()
    {
        s.Add("/Length ");
        s.Add(picture.len.ToString());
        s.Add("\r");
    }

    /// <summary>
    /// /DCTDecode marks the stream as JPEG data; WriteFilterFlateDecode marks it as
    /// Flate-compressed data instead.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteFilter()
    {
        s.Add("/Filter [/DCTDecode]\r");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void WriteFilterFlateDecode()
    {
        s.Add("/Filter /FlateDecode\r");
    }

    /// <summary>
    /// Output order is StrBegin(), the dictionary entries in s, "&gt;&gt;", "stream", the picture
    /// bytes, then "endstream" and "endobj", each keyword followed by a carriage return. len grows
    /// by each part appended after StrBegin(). For a 120-byte dictionary and a 1000-byte picture it
    /// grows by 120 + 3 + 7 + 1000 + 17 = 1147.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override ByteClass ToBytes()
    {
        ByteClass result = new ByteClass();
        result.Add(StrBegin());
        result.Add(s);
        len += s.len;
        result.Add(">>\r");
        len += ">>\r".Length;
        result.Add("stream\r");
        len += "stream\r".Length;
        result.Add(picture);
        len += picture.len;
        result.Add("endstream\rendobj\r");
        len += "endstream\rendobj\r".Length;
        return result;
    }
}
/// <summary>
/// Components are divided by 255 when Colors formats them, so 255 maps to 1.000; the parameterless
/// constructor gives black.
/// </summary>
public class ColorOne
{
    public int r;

    public int g;

    public int b;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ColorOne()
    {
        UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        r = 0;
        g = 0;
        b = 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ColorOne(int cr, int cg, int cb)
    {
        UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        r = cr;
        g = cg;
        b = cb;
    }
}

/// <summary>
/// ColorTable holds ColorOne entries in insertion order. A color's position in that list is the
/// index that the GetColorByNum overloads take.
/// </summary>
public class Colors
{
    public ArrayList ColorTable;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Colors()
    {
        UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        ColorTable = new ArrayList();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AddColor(int r, int g, int b)
    {
        ColorTable.Add(new ColorOne(r, g, b));
    }

    /// <summary>
    /// Uses the item of the last entry in tf.arColor as the table index, so only the most recent
    /// color counts. An empty arColor gives index -1, and the ArrayList indexer throws.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ByteClass GetColorByNum(TextFormat tf)
    {
        int lastIndex = tf.arColor.Count - 1;
        int index = ((PosStruct)tf.arColor[lastIndex]).item;
        ByteClass result = new ByteClass();
        // Example: r=255, g=128, b=0 gives "1.000 .502 .000", because the "#.000" format drops the
        // leading zero of values below 1. CultureInfo("") is the invariant culture, which keeps
        // '.' as the decimal point.
        result.Add($"{((float)((double)((ColorOne)ColorTable[index]).r / 255.0)).ToString("#.000", new CultureInfo(""))} {((float)((double)((ColorOne)ColorTable[index]).g / 255.0)).ToString("#.000", new CultureInfo(""))} {((float)((double)((ColorOne)ColorTable[index]).b / 255.0)).ToString("#.000", new CultureInfo(""))}");
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ByteClass GetColorByNum(int numColor)
    {
        int index = numColor;
        ByteClass result = new ByteClass();
        result.Add($"{((float)((double)((ColorOne)ColorTable[index]).r / 255.0)).ToString("#.000", new CultureInfo(""))} {((float)((double)((ColorOne)ColorTable[index]).g / 255.0)).ToString("#.000", new CultureInfo(""))} {((float)((double)((ColorOne)ColorTable[index]).b / 255.0)).ToString("#.000", new CultureInfo(""))}");
        return result;
    }

    /// <summary>
    /// A numColor equal to the table size is moved back to the last entry; larger values stay out
    /// of range. Shading is divided by 10000, and both 10000 and 0 leave the color unchanged. A
    /// shading of 2500 scales by 0.75, so r=200 prints .588 (200/255 × 0.75).
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ByteClass GetColorByNum(int numColor, int shading)
    {
        if (numColor >= ColorTable.Count)
        {
            numColor--;
        }

        int index = numColor;
        float factor = (float)shading / 10000f;
        if (shading != 10000)
        {
            factor = 1f - factor;
        }

        ByteClass result = new ByteClass();
        // Black is written as a grey of one minus the shading fraction rather than 0 times the
        // factor, which would always be black.
        if (((ColorOne)ColorTable[index]).r == 0 && ((ColorOne)ColorTable[index]).g == 0 && ((ColorOne)ColorTable[index]).b == 0)
        {
            // With shading 2500, black prints as ".750 .750 .750". With 10000 it stays ".000 .000
            // .000".
            float grey = 1f - (float)shading / 10000f;
            result.Add($"{grey.ToString("#.000", new CultureInfo(""))} {grey.ToString("#.000", new CultureInfo(""))} {grey.ToString("#.000", new CultureInfo(""))}");
        }
        else
        {
            result.Add($"{((float)((double)((ColorOne)ColorTable[index]).r / 255.0) * factor).ToString("#.000", new CultureInfo(""))} {((float)((double)((ColorOne)ColorTable[index]).g / 255.0) * factor).ToString("#.000", new CultureInfo(""))} {((float)((double)((ColorOne)ColorTable[index]).b / 255.0) * factor).ToString("#.000", new CultureInfo(""))}");
        }

        return result;
    }
}
