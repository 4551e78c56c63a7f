/*
 * Static helpers shared across the program: typed reads of XML attributes that turn parse failures
 * into ConfigException, bit and flag arithmetic on 8-, 16- and 32-bit values, hex and text
 * decoding, copying streams into memory, building XML nodes, XML character checks, and SkiaSharp
 * color formatting and text measurement. Attribute readers come in pairs. The required form goes
 * through GetRequiredAttribute and throws when the attribute is absent, while the defaulting form
 * returns the caller's default. Both forms of a type share one private parser, so changing a
 * parser changes both. No state is kept, and every method works only on its arguments.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using SkiaSharp;

internal sealed class DataConvert
{
	/// <summary>
	/// The private constructor keeps the class from being instantiated, so every member is reached
	/// statically.
	/// </summary>
	private DataConvert()
	{
	}

    public static byte[] SerializeToBytes(BinaryBlob blob)
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter output = new BinaryWriter(memoryStream);
        // The blob writes its own content through the writer, and ToArray copies only the used
        // bytes, so the returned array stays valid after the stream is closed.
        blob.uKFgZ(output);
        byte[] result = memoryStream.ToArray();
        memoryStream.Close();
        return result;
    }

    /// <summary>
    /// Rotates the 32 bits left by count, moving the high bits round to the bottom, e.g. 0x80000001
    /// rotated by 1 gives 0x00000003. C# masks uint shift counts to 0–31, so a count of 0 returns
    /// value unchanged and counts of 32 or more act as count mod 32.
    /// </summary>
    public static uint RotateLeft(uint value, byte count)
	{
		return (value << (int)count) | (value >> 32 - (int)count);
	}

	/// <summary>
	/// The int is reinterpreted as unsigned, so the sign bit rotates like any other bit instead of
	/// being sign-extended.
	/// </summary>
	public static int RotateLeftHash(int value, byte count)
	{
		return (int)DataConvert.RotateLeft((uint)value, count);
	}

	public static ushort BoolToUInt16(bool value)
	{
		if (value)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Returns a boxed int when the double is whole and within int range, otherwise the double
	/// itself: 3.0 gives int 3, while 3.5 and 3e9 stay doubles. For -2.5, Math.Floor gives -3, the
	/// difference 0.5 is above zero, and the value stays a double.
	/// </summary>
	public static object NormalizeNumber(double value)
	{
		if (value - Math.Floor(value) > 0.0 || value > 2.147483647E+09 || value < -2.147483648E+09)
		{
			return value;
		}
		return (int)value;
	}

    /// <summary>
    /// An absent attribute raises ConfigException with the attribute name inside its message, while
    /// an empty value is returned as it is.
    /// </summary>
    public static string GetRequiredAttribute(XmlReader reader, string name)
    {
        string text = reader.GetAttribute(name);
        if (text != null)
        {
            return text;
        }
        throw new ConfigException(EmbeddedStrings.GetString(-1351983556) + name + EmbeddedStrings.GetString(-1351983581));
    }

    public static int GetRequiredInt(XmlReader reader, string name)
    {
        return DataConvert.ParseInt(DataConvert.GetRequiredAttribute(reader, name));
    }

    /// <summary>
    /// Returns defaultValue when the attribute is absent or equals one sentinel string from the
    /// table; any other text must parse as an int.
    /// </summary>
    public static int GetIntAttribute(XmlReader reader, string name, int defaultValue)
    {
        string text = reader.GetAttribute(name);
        if (text != null && !(text == EmbeddedStrings.GetString(-1351983537)))
        {
            return DataConvert.ParseInt(text);
        }
        return defaultValue;
    }

    /// <summary>
    /// int.Parse uses the current culture. Overflow and bad format each become a ConfigException
    /// that carries the original as inner exception, so callers need to catch only ConfigException.
    /// </summary>
    private static int ParseInt(string text)
	{
		try
		{
			return int.Parse(text);
		}
		catch (OverflowException ex)
		{
			throw new ConfigException(EmbeddedStrings.GetString(-1351983489), ex);
		}
		catch (FormatException ex2)
		{
			throw new ConfigException(EmbeddedStrings.GetString(-1351983463), ex2);
		}
	}

    public static uint GetUIntAttribute(XmlReader reader, string name, uint defaultValue)
    {
        string text = reader.GetAttribute(name);
        if (text != null)
        {
            return DataConvert.ParseUInt(text);
        }
        return defaultValue;
    }

    /// <summary>
    /// Same exception wrapping as ParseInt, for uint.
    /// </summary>
    private static uint ParseUInt(string text)
    {
        try
        {
            return uint.Parse(text);
        }
        catch (OverflowException ex)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351983439), ex);
        }
        catch (FormatException ex2)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351983416), ex2);
        }
    }

    public static float GetRequiredFloat(XmlReader reader, string name)
    {
        return DataConvert.ParseFloat(DataConvert.GetRequiredAttribute(reader, name));
    }

    public static float GetFloatAttribute(XmlReader reader, string name, float defaultValue)
    {
        string text = reader.GetAttribute(name);
        if (text != null)
        {
            return DataConvert.ParseFloat(text);
        }
        return defaultValue;
    }

    /// <summary>
    /// The invariant culture makes '.' the decimal separator whatever the machine's locale;
    /// failures are wrapped like ParseInt.
    /// </summary>
    private static float ParseFloat(string text)
    {
        try
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
        catch (OverflowException ex)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351983391), ex);
        }
        catch (FormatException ex2)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351984837), ex2);
        }
    }

    public static bool GetRequiredBool(XmlReader reader, string name)
    {
        return DataConvert.ParseBool(DataConvert.GetRequiredAttribute(reader, name));
    }

    public static bool GetBoolAttribute(XmlReader reader, string name, bool defaultValue)
    {
        string text = reader.GetAttribute(name);
        if (text != null)
        {
            return DataConvert.ParseBool(text);
        }
        return defaultValue;
    }

    private static bool ParseBool(string text)
    {
        // Exactly two spellings mean true and two mean false, compared case-sensitively with ==;
        // any other text raises ConfigException.
        if (text == EmbeddedStrings.GetString(-1351913231) || text == EmbeddedStrings.GetString(-1352035337))
        {
            return true;
        }
        if (text == EmbeddedStrings.GetString(-1352016283) || text == EmbeddedStrings.GetString(-1352035389))
        {
            return false;
        }
        throw new ConfigException(EmbeddedStrings.GetString(-1351984813));
    }

    public static string GetExtensionWithoutDot(string path)
    {
        // Path.GetExtension keeps the leading dot, so 'a/b.txt' gives '.txt' and Remove(0, 1)
        // leaves 'txt'; null or empty passes through unchanged.
        string extension = Path.GetExtension(path);
        if (string.IsNullOrEmpty(extension))
        {
            return extension;
        }
        return extension.Remove(0, 1);
    }

    /// <summary>
    /// Each element must be a boxed byte, because unboxing with (byte) throws InvalidCastException
    /// for any other type, even a boxed int.
    /// </summary>
    public static byte[] ToByteArray(object[] values)
	{
		byte[] array = new byte[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			array[i] = (byte)values[i];
		}
		return array;
	}

	public static object[] ToObjectArray(byte[] bytes)
	{
		object[] array = new object[bytes.Length];
		// Array.Copy from byte[] to object[] boxes every element.
		Array.Copy(bytes, 0, array, 0, bytes.Length);
		return array;
	}

	public static bool ArrayContains(Array array, object value)
	{
		// Array.IndexOf compares with Equals, so a boxed value matches an equal boxed value of the
		// same type.
		return Array.IndexOf(array, value) != -1;
	}

	public static bool HasAnyFlag(uint value, uint mask)
	{
		// True when value and mask share at least one set bit; a zero mask always gives false.
		return (value & mask) != 0U;
	}

	public static bool HasAnyFlag16(ushort value, ushort mask)
	{
		return (value & mask) != 0;
	}

	/// <summary>
	/// Sets or clears every bit of mask and leaves the bits outside mask untouched.
	/// </summary>
	public static ushort SetFlags16(ushort value, ushort mask, bool set)
	{
		if (set)
		{
			return (ushort)(value | mask);
		}
		return (ushort)((int)value & (int)(~(int)mask));
	}

	/// <summary>
	/// The mask bits are cleared first, so adding the masked part of bits cannot carry and acts as
	/// an OR. Example: value 0xFF, mask 0x0F and bits 0x35 give 0xF0 + 0x05 = 0xF5.
	/// </summary>
	public static uint ReplaceBits(uint value, uint mask, uint bits)
	{
		value &= ~mask;
		value += (bits & mask);
		return value;
	}

	public static ushort ReplaceBits16(ushort value, ushort mask, ushort bits)
	{
		value &= (ushort)(~(int)mask);
		value = (ushort)((int)value + (int)(bits & mask));
		return value;
	}

	/// <summary>
	/// Clearing mask and then adding it back when set leaves the mask bits exactly equal to set,
	/// whatever they were before.
	/// </summary>
	public static byte SetFlag8(byte value, byte mask, bool set)
	{
		value &= (byte)(~(int)mask);
		if (set)
		{
			value = (byte)((int)value + (int)mask);
		}
		return value;
	}

	/// <summary>
	/// length counts characters. Encoding.Unicode is UTF-16 little-endian, so it reads length*2
	/// bytes from offset, while ASCII reads one byte per character and turns bytes above 0x7F into
	/// '?'.
	/// </summary>
	public static string DecodeText(bool unicode, byte[] bytes, int offset, int length)
	{
		string text = string.Empty;
		if (unicode)
		{
			text = Encoding.Unicode.GetString(bytes, offset, length * 2);
		}
		else
		{
			text = Encoding.ASCII.GetString(bytes, offset, length);
		}
		return text;
	}

    /// <summary>
    /// Expects two hex digits per byte with one separator character between bytes. For example, '0A
    /// 1B FF' has length 8, which gives 8/3+1 = 3 bytes read from offsets 0, 3 and 6.
    /// </summary>
    public static byte[] ParseHexBytes(string text)
    {
        int num = DataConvert.GetHexByteCount(text);
        byte[] array = new byte[num];
        for (int i = 0; i < num; i++)
        {
            array[i] = byte.Parse(text.Substring(i * 3, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }
        return array;
    }

    /// <summary>
    /// The first byte takes two characters and each later byte takes three, so length/3+1 recovers
    /// the count: 2 characters give 1 and 5 give 2.
    /// </summary>
    public static int GetHexByteCount(string text)
    {
        return text.Length / 3 + 1;
    }

    public static string FormatHexBytes(byte[] bytes)
    {
        // Capacity is 3n-1, which is two characters per byte plus a separator between bytes, with
        // a minimum of 1. It is also the builder's maximum capacity, so each byte's formatted text
        // must fit in two characters.
        int num = Math.Max((int)(bytes.Length * 3 - 1), 1);
        int num2;
        StringBuilder stringBuilder = new StringBuilder(num, num);
        for (num2 = 0; num2 < bytes.Length; num2++)
        {
            // The separator goes before every byte except the first, which matches the
            // three-character stride of ParseHexBytes.
            if (num2 > 0)
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.AppendFormat(EmbeddedStrings.GetString(-1351984742), bytes[num2]);
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Reads forward until an element start with this name. On true the reader sits on that
    /// element; on false it has reached the end of input. Name includes any prefix, so a prefixed
    /// element must be asked for with its prefix.
    /// </summary>
    public static bool SkipToElement(XmlReader reader, string name)
    {
        while (reader.Read())
        {
            if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == name))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Works depth-first: a directory's files are appended before any of its subdirectories are
    /// visited. Paths go into the caller's list.
    /// </summary>
    public static void CollectFilesRecursive(ArrayList files, string directory)
    {
        string[] fileNames = Directory.GetFiles(directory);
        foreach (string value in fileNames)
        {
            files.Add(value);
        }
        string[] directories = Directory.GetDirectories(directory);
        foreach (string subDirectory in directories)
        {
            DataConvert.CollectFilesRecursive(files, subDirectory);
        }
    }

    /// <summary>
    /// WriteRaw emits the text unescaped, so it must already be well-formed XML markup.
    /// </summary>
    public static void WriteRawIfNotNull(string text, XmlTextWriter writer)
    {
        if (text != null)
        {
            writer.WriteRaw(text);
        }
    }

    /// <summary>
    /// Null or empty gives false, and char.IsDigit accepts any Unicode decimal digit, not only
    /// '0'–'9'.
    /// </summary>
    public static bool IsAllDigits(string text)
    {
        if (text == null || text.Length == 0)
        {
            return false;
        }
        char[] array = text.ToCharArray();
        foreach (char c in array)
        {
            if (!char.IsDigit(c))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Compares the type's full name with nine names from the string table; types whose FullName is
    /// null, such as generic parameters, give false.
    /// </summary>
    public static bool IsKnownPrimitiveType(Type type)
    {
        string fullName = type.FullName;
        if (fullName == null)
        {
            return false;
        }
        return fullName == EmbeddedStrings.GetString(-1351984753)
            || fullName == EmbeddedStrings.GetString(-1351984710)
            || fullName == EmbeddedStrings.GetString(-1351984727)
            || fullName == EmbeddedStrings.GetString(-1351984684)
            || fullName == EmbeddedStrings.GetString(-1351984704)
            || fullName == EmbeddedStrings.GetString(-1351984660)
            || fullName == EmbeddedStrings.GetString(-1351985128)
            || fullName == EmbeddedStrings.GetString(-1351985148)
            || fullName == EmbeddedStrings.GetString(-1351985104);
    }

    /// <summary>
    /// Uses the same nine names as IsKnownPrimitiveType and sets that entry's range as doubles,
    /// e.g. -32768 to 32767 for the second entry, while an unknown name gives 0 and 0. Large bounds
    /// such as 9.22e18 are the nearest doubles, not exact integers.
    /// </summary>
    public static void GetNumericRange(Type type, out double min, out double max)
    {
        string fullName = type.FullName;
        if (fullName == EmbeddedStrings.GetString(-1351984753))
        {
            max = 2147483647.0;
            min = -2147483648.0;
        }
        else if (fullName == EmbeddedStrings.GetString(-1351984710))
        {
            max = 32767.0;
            min = -32768.0;
        }
        else if (fullName == EmbeddedStrings.GetString(-1351984727))
        {
            max = 9.2233720368547758E+18;
            min = -9.2233720368547758E+18;
        }
        else if (fullName == EmbeddedStrings.GetString(-1351984684))
        {
            max = 4294967295.0;
            min = 0.0;
        }
        else if (fullName == EmbeddedStrings.GetString(-1351984704))
        {
            max = 65535.0;
            min = 0.0;
        }
        else if (fullName == EmbeddedStrings.GetString(-1351984660))
        {
            max = 1.8446744073709552E+19;
            min = 0.0;
        }
        else if (fullName == EmbeddedStrings.GetString(-1351985128))
        {
            max = double.MaxValue;
            min = double.MinValue;
        }
        else if (fullName == EmbeddedStrings.GetString(-1351985148))
        {
            max = 3.4028234663852886E+38;
            min = -3.4028234663852886E+38;
        }
        else if (fullName == EmbeddedStrings.GetString(-1351985104))
        {
            max = 7.9228162514264338E+28;
            min = -7.9228162514264338E+28;
        }
        else
        {
            min = 0.0;
            max = 0.0;
        }
    }

    public static MemoryStream CopyToMemory(Stream source)
    {
        // The source is closed after copying, and the returned stream is positioned at 0, ready to
        // read.
        MemoryStream memoryStream = new MemoryStream();
        DataConvert.CopyStreamAndClose(source, memoryStream);
        return memoryStream;
    }

    public static MemoryStream OpenFileToMemory(string path)
    {
        // FileShare.ReadWrite lets other handles read and write the file while it is open here;
        // the whole file is copied into memory and closed before returning.
        FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        return DataConvert.CopyToMemory(fileStream);
    }

    public static void CopyStream(Stream source, Stream destination)
    {
        // Copies in 4096-byte chunks until Read returns 0. Destination is flushed, but neither
        // stream is closed or rewound here.
        int num = 4096;
        byte[] array = new byte[num];
        int num2;
        while ((num2 = source.Read(array, 0, num)) > 0)
        {
            destination.Write(array, 0, num2);
        }
        destination.Flush();
    }

    public static void CopyStreamAndClose(Stream source, Stream destination)
    {
        // The finally block closes source even when the copy throws. The rewind runs only on
        // success and needs a seekable destination.
        try
        {
            DataConvert.CopyStream(source, destination);
        }
        finally
        {
            source.Close();
        }
        destination.Seek(0L, SeekOrigin.Begin);
    }

    internal static int CountChar(string text, char value)
	{
		int num = 0;
		string text2 = text;
		for (int i = 0; i < text2.Length; i++)
		{
			if (text2[i] == value)
			{
				num++;
			}
		}
		return num;
	}

	internal static void AddAttribute(XmlNode node, XmlDocument document, string name, string value)
	{
		XmlAttribute xmlAttribute = document.CreateAttribute(name);
		xmlAttribute.Value = value;
		// The attribute comes from document, and appending a name already on the node replaces the
		// old attribute.
		node.Attributes.Append(xmlAttribute);
	}

	internal static XmlNode CreateElementWithText(XmlDocument document, string name, string text)
	{
		// The element gets no namespace, and setting InnerText escapes the text instead of parsing
		// it as markup.
		XmlNode xmlNode = document.CreateNode(XmlNodeType.Element, name, string.Empty);
		xmlNode.InnerText = text;
		return xmlNode;
	}

	internal static void AppendChildIfNotNull(XmlNode parent, XmlNode child)
	{
		if (child != null)
		{
			parent.AppendChild(child);
		}
	}

	internal static string ColorToRgbHex(SKColor color)
	{
		// SKColor.ToString gives '#AARRGGBB' in lowercase hex. Substring(3) drops '#' and the
		// alpha pair, and the rest is uppercased to 'RRGGBB'.
		return color.ToString().Substring(3).ToUpper();
	}

	internal static string ColorToArgbHex(SKColor color)
	{
		// Keeps the alpha pair, so '#AARRGGBB' becomes 'AARRGGBB'.
		return color.ToString().Substring(1).ToUpper();
	}

	internal static SKColor ParseColor(string text)
	{
		return SKColor.Parse(text);
	}

	internal static bool ContainsEscapeSequence(string text)
	{
		// IsEscapedAt reads up to index+6, so start positions run only to Length-7, and strings
		// shorter than 7 characters give false.
		int num = text.Length - 6;
		for (int i = 0; i < num; i++)
		{
			if (DataConvert.IsEscapedAt(text, i))
			{
				return true;
			}
		}
		return false;
	}

	internal static bool HasNonXmlChars(string text)
	{
		string text2 = text;
		for (int i = 0; i < text2.Length; i++)
		{
			// Every UTF-16 unit is checked on its own, so each half of a surrogate pair counts as
			// a non-XML character.
			if (!DataConvert.IsXmlChar(text2[i]))
			{
				return true;
			}
		}
		return false;
	}

	internal static bool IsEscapedAt(string text, int index)
	{
		// Matches '_', 'x', four hex digits, then a closing '_' or any character that is not
		// allowed in XML; the caller must keep index+6 inside the string.
		return text[index] == '_' && text[index + 1] == 'x' && Uri.IsHexDigit(text[index + 2]) && Uri.IsHexDigit(text[index + 3]) && Uri.IsHexDigit(text[index + 4]) && Uri.IsHexDigit(text[index + 5]) && (text[index + 6] == '_' || !DataConvert.IsXmlChar(text[index + 6]));
	}

	internal static bool IsXmlChar(char c)
	{
		// Allowed units are tab, LF, CR, U+0020–U+D7FF and U+E000–U+FFFD. Surrogates U+D800–U+DFFF
		// and the other control characters are rejected.
		return (c >= ' ' && c <= '\ud7ff') || (c >= '\ue000' && c <= '\ufffd') || c == '\t' || c == '\n' || c == '\r';
	}

	internal static int MeasureTextWidth(string text, string familyName, float size, bool bold)
	{
		// The typeface is resolved by family name with bold or normal weight. A scale of 1 and
		// skew of 0 keep glyphs unstretched. The text is converted to glyph ids, and their
		// measured width at size is truncated toward zero.
		SKFont sKFont = new SKFont(SKTypeface.FromFamilyName(familyName, bold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, SKFontStyleSlant.Upright), size, 1f, 0f);
		Span<ushort> glyphsSpan = new ushort[sKFont.CountGlyphs(text)];
		sKFont.GetGlyphs(text, glyphsSpan);
		return (int)sKFont.MeasureText(glyphsSpan, null);
	}

	internal static string EnsurePrefix(string text, string prefix)
	{
		if (!text.StartsWith(prefix))
		{
			return prefix + text;
		}
		return text;
	}

	internal static void Swap<T>(ref T first, ref T second)
	{
		T t = first;
		first = second;
		second = t;
	}

	internal static bool IsRuntimeTypeAvailable()
	{
		// Type.GetType returns null rather than throwing when the name from the table cannot be
		// resolved in the running process.
		return Type.GetType(EmbeddedStrings.GetString(-1351985059)) != null;
	}
}
