/*
 * Value type pairing a double with a MeasureUnit. It formats itself as text, parses a number
 * followed by a unit suffix, and compares and converts lengths through pixels at 96 per inch.
 * Font- and viewport-relative units are resolved through an IRenderOptions. Auto, AutoPercent and
 * Unset are NaN values with different units, and Equals tells them apart because it treats two
 * NaNs as equal. A zero value equals zero in any unit.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

internal partial struct Length2 : IEquatable<Length2>, IComparable<Length2>, IColorKey, INode
{
	[SpecialName]
	public string ToText()
	{
		// Auto and Unset are checked first because their NaN value would otherwise print as NaN
		// followed by a suffix.
		bool flag = this.Equals(Length2.Auto);
		string result;
		if (flag)
		{
			result = EasingNames.Q;
		}
		else
		{
			if (this.Equals(Length2.Unset))
			{
				result = EasingNames.b;
			}
			else
			{
				// Zero prints with no suffix, and the invariant culture keeps a dot as the decimal
				// separator whatever the thread culture is.
				string suffix = (this.value == 0.0) ? string.Empty : this.GetUnitSuffix();
				result = this.value.ToString(CultureInfo.InvariantCulture) + suffix;
			}
		}
		return result;
	}

	public bool IsAbsolute()
	{
		// Only these six units have fixed pixel ratios; every other unit, None and Percent
		// included, counts as relative.
		return this.unit == MeasureUnit.In || this.unit == MeasureUnit.Mm || this.unit == MeasureUnit.Pc || this.unit == MeasureUnit.Px || this.unit == MeasureUnit.Pt || this.unit == MeasureUnit.Cm;
	}

	public bool IsRelative()
	{
		return !this.IsAbsolute();
	}

	public MeasureUnit GetUnit()
	{
		return this.unit;
	}

	public double GetValue()
	{
		return this.value;
	}

	/// <summary>
	/// Units not listed, such as None, give an empty suffix.
	/// </summary>
	public string GetUnitSuffix()
	{
		string result;
		switch (this.unit)
		{
		case MeasureUnit.Px:
			result = StringConstants2.Text14;
			break;
		case MeasureUnit.Em:
			result = StringConstants2.Text09;
			break;
		case MeasureUnit.Ex:
			result = StringConstants2.Text10;
			break;
		case MeasureUnit.Cm:
			result = StringConstants2.Text11;
			break;
		case MeasureUnit.Mm:
			result = StringConstants2.Text12;
			break;
		case MeasureUnit.In:
			result = StringConstants2.Text13;
			break;
		case MeasureUnit.Pt:
			result = StringConstants2.Text23;
			break;
		case MeasureUnit.Pc:
			result = StringConstants2.Text25;
			break;
		case MeasureUnit.Ch:
			result = StringConstants2.Text15;
			break;
		case MeasureUnit.Rem:
			result = StringConstants2.Text24;
			break;
		case MeasureUnit.Vw:
			result = StringConstants2.Text16;
			break;
		case MeasureUnit.Vh:
			result = StringConstants2.Text17;
			break;
		case MeasureUnit.Vmin:
			result = StringConstants2.Text18;
			break;
		case MeasureUnit.Vmax:
			result = StringConstants2.Text19;
			break;
		case MeasureUnit.Percent:
			result = StringConstants2.Text27;
			break;
		default:
			result = string.Empty;
			break;
		}
		return result;
	}

	/// <summary>
	/// All four operators build on CompareTo, so two lengths it cannot compare, such as em against
	/// px, test true for both &gt;= and &lt;= and false for &gt; and &lt;.
	/// </summary>
	public static bool operator >=(Length2 left, Length2 right)
	{
		int num = left.CompareTo(right);
		return num == 0 || num == 1;
	}

	public static bool operator >(Length2 left, Length2 right)
	{
		return left.CompareTo(right) == 1;
	}

	public static bool operator <=(Length2 left, Length2 right)
	{
		int num = left.CompareTo(right);
		return num == 0 || num == -1;
	}

	public static bool operator <(Length2 left, Length2 right)
	{
		return left.CompareTo(right) == -1;
	}

	public int CompareTo(Length2 other)
	{
		// Two zeros compare equal in any unit. The same unit compares by value; mixed absolute
		// units compare in pixels, so 1in and 72pt both give 96 and are equal. Every other mix
		// returns 0.
		if (this.value != 0.0 || other.value != 0.0)
		{
			if (this.unit == other.unit)
			{
				return this.value.CompareTo(other.value);
			}
			if (this.IsAbsolute() && other.IsAbsolute())
			{
				return this.ToPixels(null, 0).CompareTo(other.ToPixels(null, 0));
			}
		}
		return 0;
	}

	public static bool TryParse(string text, out Length2 result)
	{
		double num;
		// The text returned by SplitTrailingNumber is matched as the unit, and num holds the
		// number.
		MeasureUnit unit = Length2.ParseUnit(StringExtensions.SplitTrailingNumber(text, out num));
		bool flag = unit != MeasureUnit.None;
		bool success;
		if (flag)
		{
			result = new Length2(num, unit);
			success = true;
		}
		else
		{
			// With no recognised unit, only a zero number succeeds and yields Zero in pixels; any
			// other number fails and returns default(Length2).
			if (num == 0.0)
			{
				result = Length2.Zero;
				success = true;
			}
			else
			{
				result = default(Length2);
				success = false;
			}
		}
		return success;
	}

	public static MeasureUnit ParseUnit(string text)
	{
		// Null or unmatched text yields None. Candidates are narrowed by length, then by the
		// second character for two-letter text or the third for four-letter text, and then
		// compared in full with ordinal, case-sensitive string equality.
		if (text != null)
		{
			switch (text.Length)
			{
			case 1:
				if (text == EmbeddedStrings.GetString(-1352019626))
				{
					return MeasureUnit.Percent;
				}
				break;
			case 2:
				switch (text[1])
				{
				case 'c':
					if (text == EmbeddedStrings.GetString(-1352021050))
					{
						return MeasureUnit.Pc;
					}
					break;
				case 'h':
					if (text == EmbeddedStrings.GetString(-1352021142))
					{
						return MeasureUnit.Ch;
					}
					if (text == EmbeddedStrings.GetString(-1352021096))
					{
						return MeasureUnit.Vh;
					}
					break;
				case 'm':
					if (text == EmbeddedStrings.GetString(-1352021170))
					{
						return MeasureUnit.Cm;
					}
					if (text == EmbeddedStrings.GetString(-1352021216))
					{
						return MeasureUnit.Em;
					}
					if (text == EmbeddedStrings.GetString(-1352021177))
					{
						return MeasureUnit.Mm;
					}
					break;
				case 'n':
					if (text == EmbeddedStrings.GetString(-1352021124))
					{
						return MeasureUnit.In;
					}
					break;
				case 't':
					if (text == EmbeddedStrings.GetString(-1352021029))
					{
						return MeasureUnit.Pt;
					}
					break;
				case 'w':
					if (text == EmbeddedStrings.GetString(-1352021149))
					{
						return MeasureUnit.Vw;
					}
					break;
				case 'x':
					if (text == EmbeddedStrings.GetString(-1352021159))
					{
						return MeasureUnit.Ex;
					}
					if (text == EmbeddedStrings.GetString(-1352021131))
					{
						return MeasureUnit.Px;
					}
					break;
				}
				break;
			case 3:
				if (text == EmbeddedStrings.GetString(-1352021040))
				{
					return MeasureUnit.Rem;
				}
				break;
			case 4:
				switch (text[2])
				{
				case 'a':
					if (text == EmbeddedStrings.GetString(-1352021116))
					{
						return MeasureUnit.Vmax;
					}
					break;
				case 'i':
					if (text == EmbeddedStrings.GetString(-1352021103))
					{
						return MeasureUnit.Vmin;
					}
					break;
				}
				break;
			}
		}
		return MeasureUnit.None;
	}

	public double ToPixels(IRenderOptions options, AggregateKind kind)
	{
		double result;
		switch (this.unit)
		{
		// Absolute units use 96 pixels per inch. A pt is 96/72, a pc is 12pt, a cm is 96/2.54
		// (written as 50*96/127) and a mm is a tenth of a cm; 2.54cm gives 96.
		case MeasureUnit.In:
			result = this.value * 96.0;
			break;
		case MeasureUnit.Mm:
			result = this.value * 5.0 * 96.0 / 127.0;
			break;
		case MeasureUnit.Pc:
			result = this.value * 12.0 * 96.0 / 72.0;
			break;
		case MeasureUnit.Pt:
			result = this.value * 96.0 / 72.0;
			break;
		case MeasureUnit.Cm:
			result = this.value * 50.0 * 96.0 / 127.0;
			break;
		case MeasureUnit.Px:
			result = this.value;
			break;
		case MeasureUnit.Percent:
			// Uses options.QTFgZ() when kind is WIDTH and options.QTFgu() otherwise, so options
			// must be non-null here; 50 against 800 gives 400.
			this.ReadViewportSize(options, kind);
			result = this.value * 0.01 * ((kind == AggregateKind.WIDTH) ? options.QTFgZ() : options.QTFgu());
			break;
		case MeasureUnit.Em:
			// Em and Rem both multiply by options.QTFgC(), after EnsureFontSize has rejected null
			// options or a value of QTFgC() that is not positive.
			this.EnsureFontSize(options);
			result = this.value * options.QTFgC();
			break;
		case MeasureUnit.Rem:
			this.EnsureFontSize(options);
			result = this.value * options.QTFgC();
			break;
		case MeasureUnit.Vh:
			this.ReadViewportSize(options, AggregateKind.HEIGHT);
			result = this.value * 0.01 * options.QTFgu();
			break;
		case MeasureUnit.Vw:
			this.ReadViewportSize(options, AggregateKind.WIDTH);
			result = this.value * 0.01 * options.QTFgZ();
			break;
		case MeasureUnit.Vmax:
			this.ReadViewportSize(options, AggregateKind.WIDTH);
			this.ReadViewportSize(options, AggregateKind.HEIGHT);
			result = this.value * 0.01 * Math.Max(options.QTFgu(), options.QTFgZ());
			break;
		case MeasureUnit.Vmin:
			this.ReadViewportSize(options, AggregateKind.WIDTH);
			this.ReadViewportSize(options, AggregateKind.HEIGHT);
			result = this.value * 0.01 * Math.Min(options.QTFgu(), options.QTFgZ());
			break;
		case MeasureUnit.Ex:
			this.EnsureFontSize(options);
			// Ex is half that same value, so 2ex with QTFgC() of 16 gives 16.
			result = this.value * options.QTFgC() * 0.5;
			break;
		default:
			// Units with no case here, including None and Ch, throw InvalidOperationException.
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1352024839));
		}
		return result;
	}

	public double ConvertTo(MeasureUnit target, IRenderOptions options, AggregateKind kind)
	{
		// Goes to pixels and then to the target, so both units need a case; 12pt is 16 pixels,
		// which is 1pc because 16*72/1152 = 1.
		double num = this.ToPixels(options, kind);
		switch (target)
		{
		case MeasureUnit.In:
			return num / 96.0;
		case MeasureUnit.Mm:
			// This inverts the mm factor: 96 pixels times 127/480 gives 25.4.
			return num * 127.0 / 480.0;
		case MeasureUnit.Pc:
			return num * 72.0 / 1152.0;
		case MeasureUnit.Pt:
			return num * 72.0 / 96.0;
		case MeasureUnit.Cm:
			return num * 127.0 / 4800.0;
		case MeasureUnit.Px:
			return num;
		case MeasureUnit.Percent:
			this.ReadViewportSize(options, kind);
			return num / ((kind == AggregateKind.WIDTH) ? options.QTFgZ() : options.QTFgu()) * 100.0;
		case MeasureUnit.Em:
			this.EnsureFontSize(options);
			return num / options.QTFgC();
		case MeasureUnit.Rem:
			this.EnsureFontSize(options);
			return num / options.QTFgC();
		case MeasureUnit.Vh:
			this.ReadViewportSize(options, AggregateKind.HEIGHT);
			return num / (0.01 * options.QTFgu());
		case MeasureUnit.Vw:
			this.ReadViewportSize(options, AggregateKind.WIDTH);
			return num / (0.01 * options.QTFgZ());
		case MeasureUnit.Vmax:
			this.ReadViewportSize(options, AggregateKind.HEIGHT);
			this.ReadViewportSize(options, AggregateKind.WIDTH);
			return num / (0.01 * Math.Max(options.QTFgu(), options.QTFgZ()));
		case MeasureUnit.Vmin:
			this.ReadViewportSize(options, AggregateKind.HEIGHT);
			this.ReadViewportSize(options, AggregateKind.WIDTH);
			return num / (0.01 * Math.Min(options.QTFgu(), options.QTFgZ()));
		default:
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1352024839));
		}
	}

	private void ReadViewportSize(IRenderOptions options, AggregateKind kind)
	{
		if (options != null && kind != 0)
		{
			double size = (kind != AggregateKind.WIDTH) ? options.QTFgu() : options.QTFgZ();
		}
	}

	private void EnsureFontSize(IRenderOptions options)
	{
		// Throws ArgumentException for null options or a QTFgC() of zero or less, so font-relative
		// conversions in ConvertTo never divide by zero.
		if (options == null || options.QTFgC() <= 0.0)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1352024307));
		}
	}

	public static bool operator ==(Length2 left, Length2 right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(Length2 left, Length2 right)
	{
		return !left.Equals(right);
	}

	public bool Equals(Length2 other)
	{
		// Two NaNs count as equal, so Auto equals Auto. The unit is ignored when the value is 0,
		// so 0px equals 0em, while Auto and Unset differ only by unit.
		return (this.value == other.value || (double.IsNaN(this.value) && double.IsNaN(other.value))) && (this.value == 0.0 || this.unit == other.unit);
	}

	public override bool Equals(object obj)
	{
		Length2? gr = obj as Length2?;
		return gr != null && this.Equals(gr.Value);
	}

	public override int GetHashCode()
	{
		// Hashing only the value gives equal lengths, including zeros in different units, the same
		// hash.
		return this.value.GetHashCode();
	}

	public Length2(double value, MeasureUnit unit)
	{
		this.value = value;
		this.unit = unit;
	}

	public static readonly Length2 Zero = new Length2(0.0, MeasureUnit.Px);

	public static readonly Length2 Percent50 = new Length2(50.0, MeasureUnit.Percent);

	public static readonly Length2 Percent100 = new Length2(100.0, MeasureUnit.Percent);

	public static readonly Length2 One = new Length2(1.0, MeasureUnit.Px);

	public static readonly Length2 Three = new Length2(3.0, MeasureUnit.Px);

	public static readonly Length2 Five = new Length2(5.0, MeasureUnit.Px);

	/// <summary>
	/// Each sentinel is NaN paired with a different unit, and the unit is the only thing Equals can
	/// use to tell them apart.
	/// </summary>
	public static readonly Length2 Auto = new Length2(double.NaN, MeasureUnit.Vmax);

	public static readonly Length2 AutoPercent = new Length2(double.NaN, MeasureUnit.Percent);

	public static readonly Length2 Unset = new Length2(double.NaN, MeasureUnit.Em);

	private readonly double value;

	private readonly MeasureUnit unit;
}
