/*
 * Represents a color as four bytes that share storage with one int, so equality, hashing and
 * ordering all compare the packed value, alpha included. Factory methods build colors from bytes,
 * 0–1 fractions, hex-like strings, HSL, and whiteness/blackness with a hue. Every fractional input
 * passes through ToByte. Mix and MixOver blend channels linearly, and ColorName renders either one
 * of two fixed names or the four numeric components.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode, Pack = 1)]
internal struct Color2 : IEquatable<Color2>, IComparable<Color2>, IColorKey, INode
{
	/// <summary>
	/// alpha, red, green and blue sit at bytes 0–3, and packed at offset 0 overlays all four.
	/// </summary>
	[FieldOffset(0)]
	private readonly byte alpha;

	[FieldOffset(1)]
	private readonly byte red;

	[FieldOffset(2)]
	private readonly byte green;

	[FieldOffset(3)]
	private readonly byte blue;

	/// <summary>
	/// On a little-endian machine packed is alpha | red&lt;&lt;8 | green&lt;&lt;16 |
	/// blue&lt;&lt;24, so opaque black packs to 255.
	/// </summary>
	[FieldOffset(0)]
	private readonly int packed;

	public static readonly Color2 Black = new Color2(0, 0, 0);

	public static readonly Color2 White = new Color2(byte.MaxValue, byte.MaxValue, byte.MaxValue);

	public static readonly Color2 Red = new Color2(byte.MaxValue, 0, 0);

	public static readonly Color2 Magenta = new Color2(byte.MaxValue, 0, byte.MaxValue);

	public static readonly Color2 Green = new Color2(0, 128, 0);

	public static readonly Color2 Lime = new Color2(0, byte.MaxValue, 0);

	public static readonly Color2 Blue = new Color2(0, 0, byte.MaxValue);

	public static readonly Color2 Transparent = new Color2(0, 0, 0, 0);

	public static readonly Color2 Sequence = new Color2(0, 1, 2, 3);

	public static readonly Color2 SampleShade = new Color2(48, 32, 16, 0);

	public Color2(byte red, byte green, byte blue)
	{
		// packed is assigned first to satisfy definite assignment, and the byte writes then
		// overwrite its bytes. Assigning it last would zero all four channels.
		packed = 0;
		alpha = byte.MaxValue;
		this.red = red;
		this.blue = blue;
		this.green = green;
	}

	public Color2(byte red, byte green, byte blue, byte alpha)
	{
		packed = 0;
		this.alpha = alpha;
		this.red = red;
		this.blue = blue;
		this.green = green;
	}

	/// <summary>
	/// Scales by 256, truncates and clamps to 0..255. For example, 0.5 gives 128 and 1.0 gives 256,
	/// clamped to 255.
	/// </summary>
	private static byte ToByte(double value)
	{
		return (byte)Math.Max(Math.Min(Math.Truncate(256.0 * value), 255.0), 0.0);
	}

	public static Color2 FromRgbWithAlpha(byte red, byte green, byte blue, double alpha)
	{
		return new Color2(red, green, blue, ToByte(alpha));
	}

	public static Color2 FromFractions(double red, double green, double blue, double alpha)
	{
		return new Color2(ToByte(red), ToByte(green), ToByte(blue), ToByte(alpha));
	}

	public static Color2 FromGray(byte gray, double alpha)
	{
		return new Color2(gray, gray, gray, ToByte(alpha));
	}

	public static Color2 FromGrayWithAlpha(double gray, double alpha)
	{
		return FromGray(ToByte(gray), alpha);
	}

	public static Color2? ParseOrNull(string text)
	{
		return ResourceLookup.Z(text);
	}

	public static Color2 FromRgb(byte red, byte green, byte blue)
	{
		return new Color2(red, green, blue);
	}

	/// <summary>
	/// Lengths 3/4 use one character per channel times 17, and lengths 6/8 use 16*first+second.
	/// Alpha comes last, and any other length yields opaque black.
	/// </summary>
	public static Color2 FromHexString(string hex)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = byte.MaxValue;
		switch (hex.Length)
		{
		case 4:
			num4 = 17 * CharClassifier.Z(hex[3]);
			goto case 3;
		case 3:
			num = 17 * CharClassifier.Z(hex[0]);
			num2 = 17 * CharClassifier.Z(hex[1]);
			num3 = 17 * CharClassifier.Z(hex[2]);
			break;
		case 8:
			num4 = 16 * CharClassifier.Z(hex[6]) + CharClassifier.Z(hex[7]);
			goto case 6;
		case 6:
			num = 16 * CharClassifier.Z(hex[0]) + CharClassifier.Z(hex[1]);
			num2 = 16 * CharClassifier.Z(hex[2]) + CharClassifier.Z(hex[3]);
			num3 = 16 * CharClassifier.Z(hex[4]) + CharClassifier.Z(hex[5]);
			break;
		}
		return new Color2((byte)num, (byte)num2, (byte)num3, (byte)num4);
	}

	public static bool TryParseHex(string hex, out Color2 color)
	{
		// Only lengths 3, 4, 6 or 8 whose characters all pass CharClassifier.b are accepted. On
		// failure color is default, with all four bytes zero.
		if ((hex.Length == 6 || hex.Length == 3 || hex.Length == 8 || hex.Length == 4) && !hex.Any((char c) => !CharClassifier.b(c)))
		{
			color = FromHexString(hex);
			return true;
		}
		color = default(Color2);
		return false;
	}

	public static Color2 FromPaddedChannels(string text)
	{
		// The length is padded up to a multiple of 3 (minimum 3) and split into three equal parts.
		// For example, 5 characters become 6, read as parts 0–1, 2–3 and 4–5, with the last padded
		// by '0'.
		int num = Math.Max(text.Length, 3);
		int num2 = num % 3;
		if (num2 != 0)
		{
			num += 3 - num2;
		}
		int num3 = num / 3;
		int num4 = Math.Min(2, num3);
		// For parts longer than 10 characters, the leading part-8 characters of each part are
		// skipped before the two used ones.
		int num5 = Math.Max(num3 - 8, 0);
		char[] array = new char[num];
		for (int i = 0; i < text.Length; i++)
		{
			array[i] = (CharClassifier.b(text[i]) ? text[i] : '0');
		}
		for (int j = text.Length; j < num; j++)
		{
			array[j] = '0';
		}
		// With one-character parts, the value is used unscaled rather than multiplied by 17 as in
		// FromHexString.
		if (num4 == 1)
		{
			int num6 = CharClassifier.Z(array[num5]);
			int num7 = CharClassifier.Z(array[num3 + num5]);
			int num8 = CharClassifier.Z(array[2 * num3 + num5]);
			return new Color2((byte)num6, (byte)num7, (byte)num8);
		}
		int num9 = 16 * CharClassifier.Z(array[num5]) + CharClassifier.Z(array[num5 + 1]);
		int num10 = 16 * CharClassifier.Z(array[num3 + num5]) + CharClassifier.Z(array[num3 + num5 + 1]);
		int num11 = 16 * CharClassifier.Z(array[2 * num3 + num5]) + CharClassifier.Z(array[2 * num3 + num5 + 1]);
		return new Color2((byte)num9, (byte)num10, (byte)num11);
	}

	public static Color2 FromHsl(double hue, double saturation, double lightness)
	{
		return FromHslWithAlpha(hue, saturation, lightness, 1.0);
	}

	public static Color2 FromHslWithAlpha(double hue, double saturation, double lightness, double alpha)
	{
		// Standard HSL with hue in turns. For h=0, s=1, l=0.5, high is 1 and low is 0, giving red
		// 255, green 0 and blue 0.
		double num = ((lightness < 0.5) ? (lightness * (saturation + 1.0)) : (lightness + saturation - lightness * saturation));
		double low = 2.0 * lightness - num;
		byte r = ToByte(HueToChannel(low, num, hue + 1.0 / 3.0));
		byte g = ToByte(HueToChannel(low, num, hue));
		byte b = ToByte(HueToChannel(low, num, hue - 1.0 / 3.0));
		return new Color2(r, g, b, ToByte(alpha));
	}

	public static Color2 FromHsv(double hue, double whiteness, double blackness)
	{
		return FromHsvWithAlpha(hue, whiteness, blackness, 1.0);
	}

	public static Color2 FromHsvWithAlpha(double hue, double whiteness, double blackness, double alpha)
	{
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		// If whiteness+blackness exceeds 1, both are scaled so they sum to 1. A sum of 0 gives
		// infinity here and skips scaling.
		double num4 = 1.0 / (whiteness + blackness);
		if (num4 < 1.0)
		{
			whiteness *= num4;
			blackness *= num4;
		}
		// hue*6 picks one of six sectors, and the fraction is mirrored on odd sectors. The top
		// channel is 1-blackness, the bottom is whiteness, and the middle one interpolates between
		// them.
		int num5 = (int)(6.0 * hue);
		double num6 = 6.0 * hue - (double)num5;
		if ((num5 & 1) != 0)
		{
			num6 = 1.0 - num6;
		}
		double num7 = 1.0 - blackness;
		double num8 = whiteness + num6 * (num7 - whiteness);
		switch (num5)
		{
		case 0:
		// A hue outside 0 ≤ hue < 1 gives a sector beyond 0..5 and falls back to sector 0's
		// channel order.
		default:
			num = num7;
			num2 = num8;
			num3 = whiteness;
			break;
		case 1:
			num = num8;
			num2 = num7;
			num3 = whiteness;
			break;
		case 2:
			num = whiteness;
			num2 = num7;
			num3 = num8;
			break;
		case 3:
			num = whiteness;
			num2 = num8;
			num3 = num7;
			break;
		case 4:
			num = num8;
			num2 = whiteness;
			num3 = num7;
			break;
		case 5:
			num = num7;
			num2 = whiteness;
			num3 = num8;
			break;
		}
		return FromFractions(num, num2, num3, alpha);
	}

	public string ColorName()
	{
		// The two fixed colors get their own names. Any other color has r, g, b and the rounded
		// alpha formatted with the invariant culture, so decimals use '.'.
		if (Equals(Sequence))
		{
			return EasingNames.RB;
		}
		if (Equals(SampleShade))
		{
			return EasingNames.hg;
		}
		string str = CharSets.U;
		string value = string.Join(EmbeddedStrings.GetString(-1352013694), GetRed().ToString(CultureInfo.InvariantCulture), GetGreen().ToString(CultureInfo.InvariantCulture), GetBlue().ToString(CultureInfo.InvariantCulture), GetAlphaFraction().ToString(CultureInfo.InvariantCulture));
		return StringUtil.mol(str, value);
	}

	public int GetPacked()
	{
		return packed;
	}

	public byte GetAlpha()
	{
		return alpha;
	}

	/// <summary>
	/// Rounded to two places. Alpha 128 gives 0.50196…, which becomes 0.5.
	/// </summary>
	public double GetAlphaFraction()
	{
		return Math.Round(alpha / 255.0, 2);
	}

	public byte GetRed()
	{
		return red;
	}

	public byte GetGreen()
	{
		return green;
	}

	public byte GetBlue()
	{
		return blue;
	}

	public static bool operator ==(Color2 left, Color2 right)
	{
		return left.packed == right.packed;
	}

	public static bool operator !=(Color2 left, Color2 right)
	{
		return left.packed != right.packed;
	}

	public bool Equals(Color2 other)
	{
		return packed == other.packed;
	}

	public override bool Equals(object obj)
	{
		return obj is Color2 color && Equals(color);
	}

	/// <summary>
	/// Orders by the packed int as a signed value.
	/// </summary>
	int IComparable<Color2>.CompareTo(Color2 other)
	{
		return packed.CompareTo(other.packed);
	}

	public override int GetHashCode()
	{
		return packed;
	}

	/// <summary>
	/// Uses the foreground's rounded alpha fraction as the mix amount.
	/// </summary>
	public static Color2 MixOver(Color2 foreground, Color2 background)
	{
		return Mix(foreground.GetAlphaFraction(), foreground, background);
	}

	/// <summary>
	/// Each channel is truncated by the byte cast, so 0.5 between 255 and 0 gives 127. The result
	/// is always opaque, and input alphas are ignored except through amount.
	/// </summary>
	public static Color2 Mix(double amount, Color2 foreground, Color2 background)
	{
		double num = 1.0 - amount;
		double r = num * background.GetRed() + amount * foreground.GetRed();
		double g = num * background.GetGreen() + amount * foreground.GetGreen();
		double b = num * background.GetBlue() + amount * foreground.GetBlue();
		return new Color2((byte)r, (byte)g, (byte)b);
	}

	/// <summary>
	/// The hue is wrapped by a single turn, so only values from -1 to 2 land in 0..1.
	/// </summary>
	private static double HueToChannel(double low, double high, double hue)
	{
		if (hue < 0.0)
		{
			hue += 1.0;
		}
		else if (hue > 1.0)
		{
			hue -= 1.0;
		}
		if (6.0 * hue < 1.0)
		{
			return low + (high - low) * hue * 6.0;
		}
		if (2.0 * hue < 1.0)
		{
			return high;
		}
		if (3.0 * hue < 2.0)
		{
			return low + (high - low) * (4.0 - 6.0 * hue);
		}
		return low;
	}
}
