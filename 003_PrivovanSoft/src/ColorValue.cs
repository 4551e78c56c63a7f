/*
 * Holds a color as a color space, an optional pattern and a component array, with conversions to
 * and from RGB and HSL. The validating constructor and factories check the space against
 * cvf.Pattern and against the component count, then clone the array so the caller's later changes
 * don't reach the value. Plain colors compare and hash through TryGetRgb, so colors in different
 * spaces that give the same RGB are equal. Pattern colors compare by pattern and then by
 * components. A default value has no color space and counts as none.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

#nullable enable

internal partial struct ColorValue
{
	/// <summary>
	/// Stores the array as given, with no checks or copy, so callers must not change it afterwards.
	/// </summary>
	internal ColorValue(bfk? colorSpace, tf? pattern, double[] components)
	{
		this.colorSpace = colorSpace;
		this.pattern = pattern;
		this.components = components;
	}

	/// <summary>
	/// These overloads go through the validating params constructor.
	/// </summary>
	public ColorValue(bfk colorSpace, double gray)
		: this(colorSpace, new double[1] { gray }
)
	{ }

	public ColorValue(bfk colorSpace, double first, double second, double third)
		: this(colorSpace, new double[3] { first, second, third }
)
	{ }

	public ColorValue(bfk colorSpace, double first, double second, double third, double fourth)
		: this(colorSpace, new double[4] { first, second, third, fourth }
)
	{ }

	public ColorValue(bfk? colorSpace, params double[]? components)
	{
		if (colorSpace == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835461688));
		}

		if (components == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835461643));
		}

		if (colorSpace.__nfd37010ed7ee8d4385194770() == cvf.Pattern)
		{
			throw ExceptionFactory.prj();
		}

		if (colorSpace.__nfd37010ed7ee8d4385194770() != components.Length)
		{
			throw ExceptionFactory.pri();
		}

		foreach (double component in components)
		{
			NumberValue.tkf(component);
		}

		this.colorSpace = colorSpace;
		this.pattern = null;
		// Cloning keeps the caller's array from aliasing the stored components.
		this.components = (double[])components.Clone();
	}

	static ColorValue()
	{ }

	public static ColorValue FromGray(double gray)
	{ return new ColorValue(bfk.qfv(), new double[] { gray }); }

	public static ColorValue FromRgb(double red, double green, double blue)
	{ return new ColorValue(bfk.qfw(), new double[] { red, green, blue }); }

	public static ColorValue FromCmyk(double cyan, double magenta, double yellow, double black)
	{ return new ColorValue(bfk.qfx(), new double[] { cyan, magenta, yellow, black }); }

	public static ColorValue FromPattern(tf? pattern)
	{
		if (pattern == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835461634));
		}

		// A PageObject pattern is accepted here only when IsPortrait is true;
		// FromPatternComponents requires a PageObject for which it is false.
		if (pattern is PageObject page && !page.IsPortrait())
		{
			throw ExceptionFactory.prl();
		}

		return new ColorValue(bfk.qfy(), pattern, Array.Empty<double>());
	}

	public static ColorValue FromPatternComponents(bfk colorSpace, tf pattern, double[] components)
	{
		if (colorSpace == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835461653));
		}

		if (components == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835462124));
		}

		if (pattern == null)
		{
			throw new ArgumentNullException(Messages.qrh(-835462143));
		}

		if (colorSpace.__nfd37010ed7ee8d4385194770() != cvf.Pattern)
		{
			throw ExceptionFactory.prj();
		}

		if (!(pattern is PageObject page) || page.IsPortrait())
		{
			throw ExceptionFactory.prm();
		}

		if (colorSpace.__nfd37010ed7ee8d4385194770() != components.Length)
		{
			throw ExceptionFactory.pri();
		}

		double[] array = components;
		for (int i = 0; i < array.Length; i++)
		{
			double num = array[i];
			NumberValue.tkf(num);
		}

		return new ColorValue(colorSpace, pattern, (double[])components.Clone());
	}

	public readonly bfk? GetColorSpace() => colorSpace;

	/// <summary>
	/// A default value has a null array, so an empty one is returned instead.
	/// </summary>
	internal readonly double[] GetComponents() => components ?? Array.Empty<double>();

	internal bool IsNone() => GetColorSpace() == null;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static void GetMinMax(out int min, out int max, int first, int second, int third)
	{
		if (first > second)
		{
			max = first;
			min = second;
		}
		else
		{
			max = second;
			min = first;
		}

		if (third > max)
		{
			max = third;
		}
		else if (third < min)
		{
			min = third;
		}
	}

	internal bool TryGetHsl(out double hue, out double saturation, out double lightness)
	{
		if (!TryGetRgb(out var red, out var green, out var blue))
		{
			lightness = saturation = (hue = 0.0);
			return false;
		}

		// Channels are truncated to 0-255 ints first; e.g. 0.5 becomes 127.
		int num = (int)(red * 255.0);
		int num2 = (int)(green * 255.0);
		int num3 = (int)(blue * 255.0);
		GetMinMax(out var min, out var max, num, num2, num3);
		if (num == num2 && num2 == num3)
		{
			hue = 0.0;
			saturation = 0.0;
		}
		else
		{
			// Hue sector depends on which channel is max; e.g. (0, 255, 0) gives (0-0)/255 + 2 =
			// 2, times 60 = 120 degrees.
			double num4 = max - min;
			if (num == max)
			{
				hue = (double)(num2 - num3) / num4;
			}
			else if (num2 == max)
			{
				hue = (double)(num3 - num) / num4 + 2.0;
			}
			else
			{
				hue = (double)(num - num2) / num4 + 4.0;
			}

			hue *= 60.0;
			if (hue < 0.0)
			{
				hue += 360.0;
			}

			// Saturation divides by max+min when that is at most 255, else by 510-max-min; e.g.
			// max 255, min 128 gives 127/127 = 1.
			int num5 = max + min;
			if (num5 > 255)
			{
				num5 = 510 - max - min;
			}

			saturation = (double)(max - min) / (double)num5;
		}

		// Lightness is (max+min)/510, so black gives 0 and white 1; gray inputs also reach this
		// line.
		lightness = (double)(max + min) / 510.0;
		return true;
	}

	/// <summary>
	/// Indexes GetComponents, so on a default value every index throws.
	/// </summary>
	public readonly double this[int index]
	{ get { if (index < 0 || index >= GetComponents().Length) { throw new ArgumentOutOfRangeException(Messages.qrh(-835462134)); } return GetComponents()[index]; } }

	public readonly tf? GetPattern() => pattern;

	public bool TryGetRgb(out double red, out double green, out double blue)
	{
		if (GetColorSpace() != null)
		{
			// Conversion is delegated to the color space; a value with no space reports NaN
			// channels and false.
			return GetColorSpace().__nfd37010ed7ee8d4385194770(GetComponents(), out red, out green, out blue);
		}
		red = (green = (blue = double.NaN));
		return false;
	}

	public override string? ToString()
	{
		if (IsNone()) { return Messages.qrh(-835462089); }
		// Palette names are matched through Equals, so any color with the same RGB prints the
		// palette name.
		if (Palette.mtl.Equals(this)) { return Messages.qrh(-835462109); }
		if (Palette.mtm.Equals(this)) { return Messages.qrh(-835462097); }
		if (Palette.mtn.Equals(this)) { return Messages.qrh(-835462056); }
		if (Palette.mto.Equals(this)) { return Messages.qrh(-835462076); }
		if (Palette.mtp.Equals(this)) { return Messages.qrh(-835462066); }
		if (Palette.mtq.Equals(this)) { return Messages.qrh(-835462022); }
		if (Palette.mtr.Equals(this)) { return Messages.qrh(-835462041); }
		if (Palette.mts.Equals(this)) { return Messages.qrh(-835462000); }
		if (Palette.mtt.Equals(this)) { return Messages.qrh(-835461986); }
		return string.Format(Messages.qrh(-835462003), GetColorSpace()) + ((GetComponents().Length == 0) ? string.Empty : string.Join(Messages.qrh(-835709058), GetComponents().Select(component => component.ToString()).ToArray()));
	}

	public bool Equals(ColorValue other)
	{
		if (IsNone()) { return other.IsNone(); }
		if (GetPattern() != other.GetPattern()) { return false; }
		// Pattern colors must also have identical component sequences; plain colors must both
		// convert to RGB with exactly equal channels.
		if (GetPattern() != null) { return GetComponents().SequenceEqual(other.GetComponents()); }
		return TryGetRgb(out var red, out var green, out var blue) && other.TryGetRgb(out var otherRed, out var otherGreen, out var otherBlue) && red == otherRed && green == otherGreen && blue == otherBlue;
	}

	public override bool Equals(object? other) { if (other is ColorValue value) { return Equals(value); } return false; }

	public override int GetHashCode()
	{
		if (IsNone()) { return 0; }
		// Pattern colors hash only by component count, which stays consistent with Equals since
		// equal patterns need equal components.
		if (GetPattern() != null) { return GetComponents().Length + 1; }
		if (!TryGetRgb(out var red, out var green, out var blue)) { return 0; }
		unchecked
		{
			// Adding 0.0 maps -0.0 to 0.0 so channels that compare equal also hash equally.
			int hash = (red + 0.0).GetHashCode();
			hash = hash * 397 ^ (green + 0.0).GetHashCode();
			return hash * 397 ^ (blue + 0.0).GetHashCode();
		}
	}

	public static bool operator ==(ColorValue left, ColorValue right) => left.Equals(right);

	public static bool operator !=(ColorValue left, ColorValue right) => !left.Equals(right);

	/// <summary>
	/// Expects hue, saturation and lightness as fractions in 0..1; lightness 0 gives black and
	/// saturation 0 gives a gray equal to lightness.
	/// </summary>
	internal static ColorValue FromHsl(double hue, double saturation, double lightness)
	{
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		if (lightness == 0.0)
		{
			num3 = (num2 = (num = 0.0));
		}
		else if (saturation == 0.0)
		{
			double num5 = lightness;
			num3 = (num2 = (num = num5));
		}
		else
		{
			// num6 and num7 bound the channel values; e.g. lightness 0.5 and saturation 1 give 1.0
			// and 0.0.
			double num6 = ((lightness <= 0.5) ? (lightness * (1.0 + saturation)) : (lightness + saturation - lightness * saturation));

			double num7 = 2.0 * lightness - num6;
			// Red, green and blue sample the hue shifted by +1/3, 0 and -1/3, each wrapped into
			// 0..1 below.
			double[] array = new double[3]
			{
				hue + 1.0 / 3.0,
				hue,
				hue - 1.0 / 3.0
			};
			double[] array2 = new double[3];
			for (int i = 0; i < 3; i++)
			{
				if (array[i] < 0.0)
				{
					array[i] += 1.0;
				}

				if (array[i] > 1.0)
				{
					array[i] -= 1.0;
				}

				// Rising ramp below 1/6, flat top to 1/2, falling ramp to 2/3, then bottom; e.g.
				// hue 0 gives red at 1/3 (top), green 0 and blue 2/3 (both num7), so pure red.
				if (6.0 * array[i] < 1.0)
				{
					array2[i] = num7 + (num6 - num7) * array[i] * 6.0;
				}
				else if (2.0 * array[i] < 1.0)
				{
					array2[i] = num6;
				}
				else if (3.0 * array[i] < 2.0)
				{
					array2[i] = num7 + (num6 - num7) * (2.0 / 3.0 - array[i]) * 6.0;
				}
				else
				{
					array2[i] = num7;
				}
			}

			num = array2[0];
			num2 = array2[1];
			num3 = array2[2];
		}

		// Equal channels produce a color in the space FromGray uses, others in the space FromRgb
		// uses.
		if (num != num2 || num2 != num3)
		{
			return new ColorValue(bfk.qfw(), num, num2, num3);
		}
		return new ColorValue(bfk.qfv(), num);
	}
}
