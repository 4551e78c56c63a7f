/// <summary>
/// Answers name, style and metric queries from an EmbeddedFont, falling back to a FontDescriptor
/// for names the font leaves empty and to an empty string when neither has one. The two-argument
/// constructor reads the font's name table only when ikj, the same check IsEmbedded uses, and iko
/// both report true, otherwise leaving it null. GetDescriptor builds a descriptor from the font's
/// own queries when none was given and stores it as the fallback, so later name lookups can draw on
/// it. Most queries are virtual and can be overridden.
/// </summary>
internal class FontFile2
{
	private protected FontDescriptor fallbackFont;

	private readonly EmbeddedFont fontFile;

	private readonly System.Collections.Generic.IDictionary<string, int> nameTable;

	public FontFile2(EmbeddedFont font, FontDescriptor descriptor, System.Collections.Generic.IDictionary<string, int> names)
	{
		this.fallbackFont = descriptor;
		this.fontFile = font;
		this.nameTable = names;
	}

	public FontFile2(EmbeddedFont font, FontDescriptor descriptor)
		: this(font, descriptor, (font.ikj() && font.iko()) ? FontFile2.ReadNameTable(font) : null)
	{
	}

	public FontFile2(EmbeddedFont font)
		: this(font, null)
	{
	}

	public EmbeddedFont GetFontFile()
	{
		return this.fontFile;
	}

	public System.Collections.Generic.IDictionary<string, int> GetNameTable()
	{
		return this.nameTable;
	}

	public virtual string GetPostScriptName()
	{
		if (!string.IsNullOrEmpty(GetFontFile().ijl()))
		{
			return GetFontFile().ijl();
		}
		if (fallbackFont != null)
		{
			return fallbackFont.FullName();
		}
		return string.Empty;
	}

	public virtual string GetFamilyName()
	{
		if (!string.IsNullOrEmpty(GetFontFile().u()))
		{
			return GetFontFile().u();
		}
		if (this.fallbackFont != null)
		{
			return this.fallbackFont.FullName();
		}
		return string.Empty;
	}

	public virtual string GetFullName()
	{
		if (!string.IsNullOrEmpty(GetFontFile().C()))
		{
			return GetFontFile().C();
		}
		if (this.fallbackFont != null)
		{
			return this.fallbackFont.FamilyName();
		}
		return string.Empty;
	}

	public virtual string GetPreferredFamilyName()
	{
		if (!string.IsNullOrEmpty(GetFontFile().y()))
		{
			return GetFontFile().y();
		}
		if (this.fallbackFont != null)
		{
			return this.fallbackFont.FamilyName();
		}
		return string.Empty;
	}

	/// <summary>
	/// Values 1–9 map to the stretch steps in order; 0, 10 or any other value gives Normal.
	/// </summary>
	public virtual FontStretch GetStretch()
	{
		return GetFontFile().iki() switch
		{
			1 => FontStretch.UltraCondensed, 
			2 => FontStretch.ExtraCondensed, 
			3 => FontStretch.Condensed, 
			4 => FontStretch.SemiCondensed, 
			5 => FontStretch.Normal, 
			6 => FontStretch.SemiExpanded, 
			7 => FontStretch.Expanded, 
			8 => FontStretch.ExtraExpanded, 
			9 => FontStretch.UltraExpanded, 
			_ => FontStretch.Normal, 
		};
	}

	/// <summary>
	/// Only exact hundreds from 100 to 900 map; 450 or 0 yields Normal.
	/// </summary>
	public virtual FontWeight GetWeight()
	{
		return GetFontFile().ike() switch
		{
			100 => FontWeight.Thin, 
			200 => FontWeight.ExtraLight, 
			300 => FontWeight.Light, 
			400 => FontWeight.Normal, 
			500 => FontWeight.Medium, 
			600 => FontWeight.SemiBold, 
			700 => FontWeight.Bold, 
			800 => FontWeight.ExtraBold, 
			900 => FontWeight.Black, 
			_ => FontWeight.Normal, 
		};
	}

	public virtual FontStyle GetStyle()
	{
		// 1 is italic, 2 oblique and any other value normal; IsItalic treats both slanted styles
		// as italic.
		return GetFontFile().ijz() switch
		{
			1 => FontStyle.Italic, 
			2 => FontStyle.Oblique, 
			_ => FontStyle.Normal, 
		};
	}

	public virtual bool IsSynthetic()
	{
		return false;
	}

	public virtual bool IsBold()
	{
		return (int)GetWeight() >= 700;
	}

	public bool IsItalic()
	{
		if (GetStyle() != FontStyle.Italic)
		{
			return GetStyle() == FontStyle.Oblique;
		}
		return true;
	}

	public virtual bool IsFixedPitch()
	{
		return GetFontFile().ikc();
	}

	public virtual bool IsEmbedded()
	{
		return GetFontFile().ikj();
	}

	public virtual bool IsSymbolic()
	{
		return GetFontFile().ikp();
	}

	public virtual bool HasOutlines()
	{
		return GetFontFile().Z(3, 0) != null;
	}

	public BoundingBox GetBounds()
	{
		// The last two arguments are differences of the four values; e.g. {-0.1, -0.2, 1.0, 0.9}
		// passes -0.1, -0.2, 1.1, 1.1.
		double[] bounds = GetFontFile().ijq();
		return BoundingBox.Z(bounds[0], bounds[1], bounds[2] - bounds[0], bounds[3] - bounds[1]);
	}

	public virtual double GetItalicAngle()
	{
		return 0d;
	}

	public double GetAspect()
	{
		// A null from ikr(0) gives an aspect of 1.0.
		return GetFontFile().ikr(0) ?? 1.0;
	}

	public virtual ZO GetKind()
	{
		return ZO.U;
	}

	public FontDescriptor GetDescriptor()
	{
		// Runs once: the result is kept in fallbackFont and returned on every later call.
		if (fallbackFont == null)
		{
			CurveContext context = CurveContext.lia();
			context.LJFgu();
			context[CurveProperties.IU] = CurveProperties.BT;
			context[CurveProperties.Un] = CurveProperties.Z(GetFullName());
			context[CurveProperties.lT] = ObjectNode.Z(GetFamilyName());
			// Bits: 1 fixed pitch, 2 symbolic, 4 with outlines or 32 without, 64 italic or
			// oblique, 262144 bold; a fixed-pitch outlined italic font gives 1 + 4 + 64 = 69.
			int flags = 0;
			if (IsFixedPitch())
			{
				flags |= 1;
			}
			if (IsSymbolic())
			{
				flags |= 2;
			}
			flags |= (HasOutlines() ? 4 : 32);
			if (IsItalic())
			{
				flags |= 64;
			}
			if (IsBold())
			{
				flags |= 262144;
			}
			context[CurveProperties.VT] = EmphasisKind.Z(flags);
			double[] bounds = GetFontFile().ijq();
			// Bounds are scaled by 1000 and rounded to 2 decimals, ties away from zero; -0.12345
			// becomes -123.45.
			context[CurveProperties.zT] = ItemKey.Z<FillSpec>(System.Linq.Enumerable.Select(bounds, (double value) => FillSpec.lfw(System.Math.Round(value * 1000d, 2, System.MidpointRounding.AwayFromZero))));
			// These metrics keep 3 decimals, so 0.7126543 becomes 712.654.
			context[CurveProperties.FA] = FillSpec.lfw(System.Math.Round(GetFontFile().p() * 1000d, 3, System.MidpointRounding.AwayFromZero));
			context[CurveProperties.Jg] = FillSpec.lfw(System.Math.Round(GetFontFile().O() * 1000d, 3, System.MidpointRounding.AwayFromZero));
			context[CurveProperties.zh] = FillSpec.lfw(System.Math.Round(GetFontFile().X() * 1000d, 3, System.MidpointRounding.AwayFromZero));
			context[CurveProperties.Wx] = FillSpec.lfw(GetFontFile().A());
			context[CurveProperties.jC] = FillSpec.lfw(System.Math.Round(GetFontFile().P() * 1000d, 3, System.MidpointRounding.AwayFromZero));
			fallbackFont = FontDescriptor.Create(context);
		}
		return fallbackFont;
	}

	public override string ToString()
	{
		// Adds weight, style and stretch after the family name, each with a table-string
		// separator, only when it differs from the default.
		return $"{StringTable.Z(-1806892735)}{GetFamilyName()}{StringTable.Z(-1806892735)}{((GetWeight() != FontWeight.Normal) ? (StringTable.Z(-1806754316) + GetWeight().ToString()) : string.Empty)}{(((int)GetStyle() != 0) ? (StringTable.Z(-1806754316) + GetStyle().ToString()) : string.Empty)}{((GetStretch() != FontStretch.Normal) ? (StringTable.Z(-1806754316) + GetStretch().ToString()) : string.Empty)}";
	}

	private static System.Collections.Generic.IDictionary<string, int> ReadNameTable(EmbeddedFont font)
	{
		using System.IO.Stream stream = font.ijw();
		return new System.Collections.ObjectModel.ReadOnlyDictionary<string, int>(new Gi(stream).ige());
	}
}
