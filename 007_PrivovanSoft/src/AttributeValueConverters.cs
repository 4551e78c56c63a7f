/*
 * Converts XML attribute text into typed values and back, keyed by the exact CLR type requested.
 * The static constructor fills a parser dictionary and a formatter dictionary with delegates built
 * once and held in ConverterCache, so every lookup sees a complete table. Each public Read method
 * finds an attribute on an XElement, either under one fixed embedded name or under a
 * caller-supplied name, with or without a namespace. It returns default(T) when the attribute is
 * missing, throws NotSupportedException when T has no parser, and otherwise runs the parser on the
 * raw text. Most parsers map unrecognised text to a fallback value instead of throwing, and
 * ParseLength supplies the unit-aware path used by both integer parsers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SkiaSharp;

internal sealed class AttributeValueConverters
{
	/// <summary>
	/// Turns a typed value into attribute text; stored as a plain Delegate in formatters and keyed
	/// by typeof(T).
	/// </summary>
	private delegate string ValueFormatter<T>(T value);

	/// <summary>
	/// Turns attribute text into a typed value; the Read methods cast the stored Delegate back to
	/// ValueParser&lt;T&gt;, so the registered T must equal the requested T exactly.
	/// </summary>
	private delegate T ValueParser<T>(string value);

	/// <summary>
	/// Carries the caller's name into the FirstOrDefault predicate used by ReadLocalNamedAttribute;
	/// a new instance is made on each call and T is not used by its members.
	/// </summary>
	private sealed class LocalNameFilter<T>
	{
		public string LocalName;

		internal bool MatchesLocalName(XAttribute attribute)
		{
			return attribute.Name.LocalName == LocalName;
		}
	}

	/// <summary>
	/// Holds one Instance per closed T, and ReadNamespacedAttribute caches the predicate bound to
	/// that instance in DefaultNameFilter, so each T builds its delegate only once.
	/// </summary>
	[Serializable]
	private sealed class DefaultNameFilterCache<T>
	{
		public static readonly DefaultNameFilterCache<T> Instance = new DefaultNameFilterCache<T>();

		public static Func<XAttribute, bool> DefaultNameFilter;

		internal bool MatchesDefaultName(XAttribute attribute)
		{
			// Compares only the local name, so an attribute with this name in any namespace, or in
			// none, matches; it is the same embedded name the two default-name Read methods look
			// up.
			return attribute.Name.LocalName == EmbeddedStrings.GetString(-1351910977);
		}
	}

	/// <summary>
	/// Each field is filled once through the ??= pattern in RegisterAll; BlockKind has only a
	/// parser field because it is registered without a formatter.
	/// </summary>
	private static class ConverterCache
	{
		public static ValueParser<bool> BoolParser;

		public static ValueFormatter<bool> BoolFormatter;

		public static ValueParser<int> IntParser;

		public static ValueFormatter<int> IntFormatter;

		public static ValueParser<int?> NullableIntParser;

		public static ValueFormatter<int?> NullableIntFormatter;

		public static ValueParser<Identifier?> NullableIdentifierParser;

		public static ValueFormatter<Identifier?> NullableIdentifierFormatter;

		public static ValueParser<string> StringParser;

		public static ValueFormatter<string> StringFormatter;

		public static ValueParser<HandlerFlags?> KindValueParser;

		public static ValueFormatter<HandlerFlags?> KindValueFormatter;

		public static ValueParser<SKColor?> ColorParser;

		public static ValueFormatter<SKColor?> ColorFormatter;

		public static ValueParser<BlockKind?> BlockKindParser;

		public static ValueParser<Size3?> SizeParser;

		public static ValueFormatter<Size3?> SizeFormatter;

		public static ValueParser<Variant?> VariantParser;

		public static ValueFormatter<Variant?> VariantFormatter;

		public static ValueParser<Choice?> ChoiceParser;

		public static ValueFormatter<Choice?> ChoiceFormatter;

		public static ValueParser<Flag?> FlagParser;

		public static ValueFormatter<Flag?> FlagFormatter;

		public static ValueParser<TriState?> TriStateParser;

		public static ValueFormatter<TriState?> TriStateFormatter;

		public static ValueParser<Mode?> ModeParser;

		public static ValueFormatter<Mode?> ModeFormatter;

		public static ValueParser<Level?> LevelParser;

		public static ValueFormatter<Level?> LevelFormatter;
	}

	/// <summary>
	/// Keys are exact types, so int and int? are separate entries: reading int goes to ParseInt and
	/// reading int? goes to ParseNullableInt.
	/// </summary>
	private static Dictionary<Type, Delegate> parsers;

	private static Dictionary<Type, Delegate> formatters;

	static AttributeValueConverters()
	{
		formatters = new Dictionary<Type, Delegate>();
		parsers = new Dictionary<Type, Delegate>();
		// Must run after both dictionaries exist. Register uses Dictionary.Add, which throws on a
		// duplicate key, so registering a type twice makes type initialisation fail and leaves the
		// whole class unusable.
		RegisterAll();
	}

	/// <summary>
	/// A null delegate is skipped, which lets a type have a parser without a formatter, or the
	/// reverse.
	/// </summary>
	private static void Register<T>(ValueParser<T> parser, ValueFormatter<T> formatter)
	{
		if (parser != null)
		{
			parsers.Add(typeof(T), parser);
		}
		if (formatter != null)
		{
			formatters.Add(typeof(T), formatter);
		}
	}

	private static void RegisterAll()
	{
		Register(ConverterCache.BoolParser ?? (ConverterCache.BoolParser = new ValueParser<bool>(ParseBool)), ConverterCache.BoolFormatter ?? (ConverterCache.BoolFormatter = new ValueFormatter<bool>(FormatBool)));
		Register(ConverterCache.IntParser ?? (ConverterCache.IntParser = new ValueParser<int>(ParseInt)), ConverterCache.IntFormatter ?? (ConverterCache.IntFormatter = new ValueFormatter<int>(FormatInt)));
		Register(ConverterCache.NullableIntParser ?? (ConverterCache.NullableIntParser = new ValueParser<int?>(ParseNullableInt)), ConverterCache.NullableIntFormatter ?? (ConverterCache.NullableIntFormatter = new ValueFormatter<int?>(FormatNullableInt)));
		Register(ConverterCache.NullableIdentifierParser ?? (ConverterCache.NullableIdentifierParser = new ValueParser<Identifier?>(ParseIdentifier)), ConverterCache.NullableIdentifierFormatter ?? (ConverterCache.NullableIdentifierFormatter = new ValueFormatter<Identifier?>(FormatIdentifier)));
		Register(ConverterCache.StringParser ?? (ConverterCache.StringParser = new ValueParser<string>(ParseString)), ConverterCache.StringFormatter ?? (ConverterCache.StringFormatter = new ValueFormatter<string>(FormatString)));
		Register(ConverterCache.KindValueParser ?? (ConverterCache.KindValueParser = new ValueParser<HandlerFlags?>(ParseHandlerFlags)), ConverterCache.KindValueFormatter ?? (ConverterCache.KindValueFormatter = new ValueFormatter<HandlerFlags?>(FormatHandlerFlags)));
		Register(ConverterCache.ColorParser ?? (ConverterCache.ColorParser = new ValueParser<SKColor?>(ParseColor)), ConverterCache.ColorFormatter ?? (ConverterCache.ColorFormatter = new ValueFormatter<SKColor?>(FormatColor)));
		// BlockKind? gets a parser only, so formatters has no entry for it.
		Register(ConverterCache.BlockKindParser ?? (ConverterCache.BlockKindParser = new ValueParser<BlockKind?>(ParseBlockKind)), null);
		Register(ConverterCache.SizeParser ?? (ConverterCache.SizeParser = new ValueParser<Size3?>(ParseSize)), ConverterCache.SizeFormatter ?? (ConverterCache.SizeFormatter = new ValueFormatter<Size3?>(FormatSize)));
		Register(ConverterCache.VariantParser ?? (ConverterCache.VariantParser = new ValueParser<Variant?>(ParseVariant)), ConverterCache.VariantFormatter ?? (ConverterCache.VariantFormatter = new ValueFormatter<Variant?>(FormatVariant)));
		Register(ConverterCache.ChoiceParser ?? (ConverterCache.ChoiceParser = new ValueParser<Choice?>(ParseChoice)), ConverterCache.ChoiceFormatter ?? (ConverterCache.ChoiceFormatter = new ValueFormatter<Choice?>(FormatChoice)));
		Register(ConverterCache.FlagParser ?? (ConverterCache.FlagParser = new ValueParser<Flag?>(ParseFlag)), ConverterCache.FlagFormatter ?? (ConverterCache.FlagFormatter = new ValueFormatter<Flag?>(FormatFlag)));
		Register(ConverterCache.TriStateParser ?? (ConverterCache.TriStateParser = new ValueParser<TriState?>(ParseTriState)), ConverterCache.TriStateFormatter ?? (ConverterCache.TriStateFormatter = new ValueFormatter<TriState?>(FormatTriState)));
		Register(ConverterCache.ModeParser ?? (ConverterCache.ModeParser = new ValueParser<Mode?>(ParseMode)), ConverterCache.ModeFormatter ?? (ConverterCache.ModeFormatter = new ValueFormatter<Mode?>(FormatMode)));
		Register(ConverterCache.LevelParser ?? (ConverterCache.LevelParser = new ValueParser<Level?>(ParseLevel)), ConverterCache.LevelFormatter ?? (ConverterCache.LevelFormatter = new ValueFormatter<Level?>(FormatLevel)));
	}

	/// <summary>
	/// Text matching the first string gives On, text matching the second gives Off, and anything
	/// else, including null, gives Default.
	/// </summary>
	private static TriState? ParseTriState(string value)
	{
		if (!(value == EmbeddedStrings.GetString(-1352007694)))
		{
			if (value == EmbeddedStrings.GetString(-1351917195))
			{
				return TriState.Off;
			}
			return TriState.Default;
		}
		return TriState.On;
	}

	/// <summary>
	/// Null is treated as Default, and Default or any other unnamed value is written as a third
	/// string.
	/// </summary>
	private static string FormatTriState(TriState? value)
	{
		return (value ?? TriState.Default) switch
		{
			TriState.On => EmbeddedStrings.GetString(-1352007694), 
			TriState.Off => EmbeddedStrings.GetString(-1351917195), 
			_ => EmbeddedStrings.GetString(-1352023655), 
		};
	}

	/// <summary>
	/// Only the same string that means TriState.On gives Set; every other text gives None, never
	/// null.
	/// </summary>
	private static Flag? ParseFlag(string value)
	{
		if (!(value == EmbeddedStrings.GetString(-1352007694)))
		{
			return Flag.None;
		}
		return Flag.Set;
	}

	/// <summary>
	/// Null and None both write the same string FormatTriState uses for Default.
	/// </summary>
	private static string FormatFlag(Flag? value)
	{
		if ((value ?? Flag.None) == Flag.Set)
		{
			return EmbeddedStrings.GetString(-1352007694);
		}
		return EmbeddedStrings.GetString(-1352023655);
	}

	/// <summary>
	/// Four strings select First through Fourth; unknown text gives None rather than null.
	/// </summary>
	private static Choice? ParseChoice(string value)
	{
		if (!(value == EmbeddedStrings.GetString(-1352034401)))
		{
			if (value == EmbeddedStrings.GetString(-1351917227))
			{
				return Choice.Second;
			}
			if (value == EmbeddedStrings.GetString(-1351917237))
			{
				return Choice.Third;
			}
			if (value == EmbeddedStrings.GetString(-1351917186))
			{
				return Choice.Fourth;
			}
			return Choice.None;
		}
		return Choice.First;
	}

	/// <summary>
	/// Null and None both write a fifth string that ParseChoice does not match, so it reads back as
	/// None.
	/// </summary>
	private static string FormatChoice(Choice? value)
	{
		return (value ?? Choice.None) switch
		{
			Choice.First => EmbeddedStrings.GetString(-1352034401), 
			Choice.Second => EmbeddedStrings.GetString(-1351917227), 
			Choice.Third => EmbeddedStrings.GetString(-1351917237), 
			Choice.Fourth => EmbeddedStrings.GetString(-1351917186), 
			_ => EmbeddedStrings.GetString(-1352133684), 
		};
	}

	/// <summary>
	/// Two strings mean true. For any other text the result is whether it equals a third accepted
	/// string, so unknown text and null give false.
	/// </summary>
	private static bool ParseBool(string value)
	{
		if (!(value == EmbeddedStrings.GetString(-1351913231)) && !(value == EmbeddedStrings.GetString(-1352035337)))
		{
			return value == EmbeddedStrings.GetString(-1352009832);
		}
		return true;
	}

	/// <summary>
	/// True is written as the first accepted true-string; false is written as the same string
	/// FormatNullableInt uses for null.
	/// </summary>
	private static string FormatBool(bool value)
	{
		return value ? EmbeddedStrings.GetString(-1351913231) : EmbeddedStrings.GetString(-1352016283);
	}

	private static string ParseString(string value)
	{
		return value;
	}

	/// <summary>
	/// Null is written as an empty string, so a null value never reaches the XML as null.
	/// </summary>
	private static string FormatString(string value)
	{
		return value ?? string.Empty;
	}

	/// <summary>
	/// Tries three stages in turn: int.TryParse with the current culture, then a double parse with
	/// a named culture, then ParseLength converted from points to twips. Both casts truncate toward
	/// zero, so 2.9 becomes 2 and -2.9 becomes -2.
	/// </summary>
	private static int? ParseNullableInt(string value)
	{
		if (!int.TryParse(value, out var result))
		{
			if (!double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo(EmbeddedStrings.GetString(-1351910464)), out var result2))
			{
				result = (int)UnitConverter.ConvertUnits(ParseLength(value), PointUnit.Point, PointUnit.Twip);
				// Unparseable text makes ParseLength return 0, so 0 here means "no value"; a
				// length that is really zero also comes back as null.
				if (result == 0)
				{
					return null;
				}
				return result;
			}
			return (int)result2;
		}
		return result;
	}

	private static string FormatNullableInt(int? value)
	{
		// Null writes an embedded string instead of an empty one, and that string is the same one
		// FormatBool writes for false.
		return value?.ToString() ?? EmbeddedStrings.GetString(-1352016283);
	}

	/// <summary>
	/// One string gives Default and five select the numbered styles. Unlike TriState, unknown text
	/// gives null.
	/// </summary>
	private static Mode? ParseMode(string value)
	{
		if (!(value == EmbeddedStrings.GetString(-1352009287)))
		{
			if (value == EmbeddedStrings.GetString(-1351914417))
			{
				return Mode.DashStyleInt1;
			}
			if (value == EmbeddedStrings.GetString(-1351914429))
			{
				return Mode.DashStyleInt2;
			}
			if (value == EmbeddedStrings.GetString(-1351914379))
			{
				return Mode.DashStyleInt3;
			}
			if (value == EmbeddedStrings.GetString(-1351914392))
			{
				return Mode.DashStyleInt4;
			}
			if (value == EmbeddedStrings.GetString(-1351914342))
			{
				return Mode.DashStyleInt5;
			}
			return null;
		}
		return Mode.Default;
	}

	private static string FormatMode(Mode? value)
	{
		// Null and Default both write the Default string, so a null value reads back as
		// Mode.Default and not as null.
		return (value ?? Mode.Default) switch
		{
			Mode.DashStyleInt1 => EmbeddedStrings.GetString(-1351914417), 
			Mode.DashStyleInt2 => EmbeddedStrings.GetString(-1351914429), 
			Mode.DashStyleInt3 => EmbeddedStrings.GetString(-1351914379), 
			Mode.DashStyleInt4 => EmbeddedStrings.GetString(-1351914392), 
			Mode.DashStyleInt5 => EmbeddedStrings.GetString(-1351914342), 
			_ => EmbeddedStrings.GetString(-1352009287), 
		};
	}

	/// <summary>
	/// Three strings select Two, One and Zero; anything else gives null.
	/// </summary>
	private static Level? ParseLevel(string value)
	{
		if (!(value == EmbeddedStrings.GetString(-1351914355)))
		{
			if (value == EmbeddedStrings.GetString(-1351914366))
			{
				return Level.One;
			}
			if (value == EmbeddedStrings.GetString(-1351914312))
			{
				return Level.Zero;
			}
			return null;
		}
		return Level.Two;
	}

	private static string FormatLevel(Level? value)
	{
		// Null is written as One, so a missing level written back out reads as Level.One.
		Level level = value ?? Level.One;
		if (level == Level.Zero)
		{
			return EmbeddedStrings.GetString(-1351914312);
		}
		if (level == Level.Two)
		{
			return EmbeddedStrings.GetString(-1351914355);
		}
		return EmbeddedStrings.GetString(-1351914366);
	}

	/// <summary>
	/// Two strings select Primary and Secondary; any other text gives Default.
	/// </summary>
	private static Variant? ParseVariant(string value)
	{
		if (!(value == EmbeddedStrings.GetString(-1351917274)))
		{
			if (value == EmbeddedStrings.GetString(-1351917220))
			{
				return Variant.Secondary;
			}
			return Variant.Default;
		}
		return Variant.Primary;
	}

	private static string FormatVariant(Variant? value)
	{
		return (value ?? Variant.Default) switch
		{
			Variant.Primary => EmbeddedStrings.GetString(-1351917274), 
			Variant.Secondary => EmbeddedStrings.GetString(-1351917220), 
			_ => EmbeddedStrings.GetString(-1352012310), 
		};
	}

	/// <summary>
	/// Several synonyms map to each size. The formatter writes the first synonym of each group, so
	/// its output parses back to the same size. Unknown text gives Off.
	/// </summary>
	private static Size3? ParseSize(string value)
	{
		if (value == EmbeddedStrings.GetString(-1352013887))
		{
			return Size3.Off;
		}
		if (value == EmbeddedStrings.GetString(-1351916058) || value == EmbeddedStrings.GetString(-1351915904))
		{
			return Size3.Small;
		}
		if (value == EmbeddedStrings.GetString(-1351915866) || value == EmbeddedStrings.GetString(-1351915851) || value == EmbeddedStrings.GetString(-1351915811))
		{
			return Size3.Medium;
		}
		if (value == EmbeddedStrings.GetString(-1351915825) || value == EmbeddedStrings.GetString(-1351915839) || value == EmbeddedStrings.GetString(-1351915791))
		{
			return Size3.Large;
		}
		if (value == EmbeddedStrings.GetString(-1351917282) || value == EmbeddedStrings.GetString(-1351917299))
		{
			return Size3.ExtraLarge;
		}
		return Size3.Off;
	}

	private static string FormatSize(Size3? value)
	{
		return (value ?? Size3.Off) switch
		{
			Size3.Small => EmbeddedStrings.GetString(-1351916058), 
			Size3.Medium => EmbeddedStrings.GetString(-1351915866), 
			Size3.Large => EmbeddedStrings.GetString(-1351915825), 
			Size3.ExtraLarge => EmbeddedStrings.GetString(-1351917282), 
			_ => EmbeddedStrings.GetString(-1352013887), 
		};
	}

	/// <summary>
	/// Checks run in order and the first match wins, with several synonyms for some kinds; unknown
	/// text gives None. There is no formatter for this type.
	/// </summary>
	private static BlockKind? ParseBlockKind(string value)
	{
		if (value == EmbeddedStrings.GetString(-1351916764))
		{
			return BlockKind.Heading1;
		}
		if (value == EmbeddedStrings.GetString(-1351916714))
		{
			return BlockKind.Heading2;
		}
		if (value == EmbeddedStrings.GetString(-1351916728))
		{
			return BlockKind.Heading3;
		}
		if (value == EmbeddedStrings.GetString(-1351916678))
		{
			return BlockKind.Heading4;
		}
		if (value == EmbeddedStrings.GetString(-1351916692))
		{
			return BlockKind.Heading5;
		}
		if (value == EmbeddedStrings.GetString(-1351916642))
		{
			return BlockKind.Heading6;
		}
		if (value == EmbeddedStrings.GetString(-1351916656) || value == EmbeddedStrings.GetString(-1351916616) || value == EmbeddedStrings.GetString(-1351916588) || value == EmbeddedStrings.GetString(-1351916608))
		{
			return BlockKind.First;
		}
		if (value == EmbeddedStrings.GetString(-1351916668) || value == EmbeddedStrings.GetString(-1351916628) || value == EmbeddedStrings.GetString(-1351916598) || value == EmbeddedStrings.GetString(-1351916554))
		{
			return BlockKind.Second;
		}
		if (value == EmbeddedStrings.GetString(-1351917032) || value == EmbeddedStrings.GetString(-1351916564) || value == EmbeddedStrings.GetString(-1351917052) || value == EmbeddedStrings.GetString(-1351917014))
		{
			return BlockKind.ListFirst;
		}
		if (value == EmbeddedStrings.GetString(-1351917042) || value == EmbeddedStrings.GetString(-1351916574) || value == EmbeddedStrings.GetString(-1351916999) || value == EmbeddedStrings.GetString(-1351916968))
		{
			return BlockKind.ListSecond;
		}
		if (value == EmbeddedStrings.GetString(-1351916986) || value == EmbeddedStrings.GetString(-1351916946))
		{
			return BlockKind.Caption;
		}
		if (value == EmbeddedStrings.GetString(-1351916959) || value == EmbeddedStrings.GetString(-1351916640))
		{
			return BlockKind.Header;
		}
		if (value == EmbeddedStrings.GetString(-1351982023))
		{
			return BlockKind.Paragraph;
		}
		return BlockKind.None;
	}

	/// <summary>
	/// Hex digits are tried before named colours, so a name made only of hex digits is read as hex.
	/// </summary>
	private static SKColor? ParseColor(string value)
	{
		if (value == EmbeddedStrings.GetString(-1352009300))
		{
			return SKColor.Empty;
		}
		if (int.TryParse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var result))
		{
			// Adding -16777216 sets the alpha byte to fully opaque. For example, "FF0000" parses
			// to 16711680, the sum is -65536, and the uint cast gives 0xFFFF0000, which is opaque
			// red.
			return new SKColor((uint)(-16777216 + result));
		}
		if (NamedColors.HasColor(value))
		{
			return NamedColors.GetColor(value);
		}
		return null;
	}

	private static string FormatColor(SKColor? value)
	{
		// Null is treated as SKColor.Empty, so both write the same sentinel string that ParseColor
		// maps back to Empty.
		SKColor sKColor = value ?? SKColor.Empty;
		if (sKColor.Equals(SKColor.Empty))
		{
			return EmbeddedStrings.GetString(-1352009300);
		}
		// Packs only red, green and blue, so alpha is not written. For example, red 255, green
		// 128, blue 0 gives 16711680 + 32768 + 0 = 16744448 before formatting.
		return ((sKColor.Red << 16) + (sKColor.Green << 8) + sKColor.Blue).ToString(EmbeddedStrings.GetString(-1351916482));
	}

	private static Identifier? ParseIdentifier(string value)
	{
		// Relies on Identifier's explicit conversion from string.
		return (Identifier)value;
	}

	private static string FormatIdentifier(Identifier? value)
	{
		// Null is written as whatever Identifier built from 0.0 converts to.
		return (string)(value ?? new Identifier(0.0));
	}

	/// <summary>
	/// Returns a length in points. Blank input gives 0. Text longer than two characters is checked
	/// against the suffix strings, and each branch drops the last two characters before parsing
	/// with the invariant culture.
	/// </summary>
	public static double ParseLength(string value)
	{
		if (string.IsNullOrWhiteSpace(value))
		{
			return 0.0;
		}
		double result = 0.0;
		if (value.Length > 2)
		{
			if (value.EndsWith(EmbeddedStrings.GetString(-1352021029)))
			{
				// TryParse leaves result at 0 on failure, so a bad number with a valid suffix
				// gives 0, and 0 converts to 0 in every unit.
				double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				// This suffix returns the number unchanged, like the unsuffixed fallback below.
				return result;
			}
			if (value.EndsWith(EmbeddedStrings.GetString(-1352021170)))
			{
				double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				return UnitConverter.ToPoints(result, PointUnit.Millimeter);
			}
			if (value.EndsWith(EmbeddedStrings.GetString(-1352021177)))
			{
				double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				return UnitConverter.ToPoints(result, PointUnit.Centimeter);
			}
			if (value.EndsWith(EmbeddedStrings.GetString(-1352021124)))
			{
				double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				return UnitConverter.ToPoints(result, PointUnit.Inch);
			}
			if (value.EndsWith(EmbeddedStrings.GetString(-1352021050)))
			{
				double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				return UnitConverter.ToPoints(result, PointUnit.Pica);
			}
			// Two different suffixes both convert from picas.
			if (value.EndsWith(EmbeddedStrings.GetString(-1351910435)))
			{
				double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				return UnitConverter.ToPoints(result, PointUnit.Pica);
			}
			if (value.EndsWith(EmbeddedStrings.GetString(-1352021131)))
			{
				double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				return UnitConverter.ToPoints(result, PointUnit.Pixel);
			}
			if (value.EndsWith(EmbeddedStrings.GetString(-1351910446)))
			{
				double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				return UnitConverter.ToPoints(result, PointUnit.Twip);
			}
			if (value.EndsWith(EmbeddedStrings.GetString(-1351910453)))
			{
				double.TryParse(value.Substring(0, value.Length - 2), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				// This suffix divides by 65536 instead of calling UnitConverter; for example,
				// 131072 gives 2.
				return result / 65536.0;
			}
		}
		// Text of two characters or fewer, or with no recognised suffix, is taken as a bare number
		// in points; text that still fails to parse gives 0.
		if (double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return 0.0;
	}

	/// <summary>
	/// Follows the same three stages as ParseNullableInt, except that a zero or unparseable result
	/// stays 0 and is never turned into null.
	/// </summary>
	private static int ParseInt(string value)
	{
		if (!int.TryParse(value, out var result))
		{
			if (!double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo(EmbeddedStrings.GetString(-1351910464)), out var result2))
			{
				return (int)UnitConverter.ConvertUnits(ParseLength(value), PointUnit.Point, PointUnit.Twip);
			}
			return (int)result2;
		}
		return result;
	}

	private static string FormatInt(int value)
	{
		return value.ToString();
	}

	/// <summary>
	/// Reverse lookup through EnumValueLookup; the result depends entirely on that table.
	/// </summary>
	private static HandlerFlags? ParseHandlerFlags(string value)
	{
		return EnumValueLookup.FindValue(value);
	}

	private static string FormatHandlerFlags(HandlerFlags? value)
	{
		// Null is treated as None. If the value has no key, the key for None is used instead, and
		// that can itself be null or empty.
		string text = EnumValueLookup.FindKey(value ?? HandlerFlags.None);
		if (string.IsNullOrEmpty(text))
		{
			text = EnumValueLookup.FindKey(HandlerFlags.None);
		}
		return text;
	}

	/// <summary>
	/// First tries the fixed embedded name in the given namespace, then falls back to the first
	/// attribute in document order with that local name in any namespace.
	/// </summary>
	public static T ReadNamespacedAttribute<T>(XElement element, XNamespace ns)
	{
		XAttribute xAttribute = element.Attribute(XName.Get(EmbeddedStrings.GetString(-1351910977), ns.NamespaceName));
		if (xAttribute == null)
		{
			xAttribute = element.Attributes().FirstOrDefault(DefaultNameFilterCache<T>.DefaultNameFilter ?? (DefaultNameFilterCache<T>.DefaultNameFilter = DefaultNameFilterCache<T>.Instance.MatchesDefaultName));
		}
		// A missing attribute returns default(T) before the parser lookup: 0 or false for int and
		// bool, null for the nullable types. An unsupported T therefore only throws when the
		// attribute is present.
		if (xAttribute == null)
		{
			return default(T);
		}
		if (!parsers.TryGetValue(typeof(T), out var value))
		{
			throw new NotSupportedException();
		}
		return ((ValueParser<T>)value)(xAttribute.Value);
	}

	/// <summary>
	/// Looks only for the fixed embedded name with no namespace, and has no fallback.
	/// </summary>
	public static T ReadDefaultAttribute<T>(XElement element)
	{
		XAttribute xAttribute = element.Attribute(XName.Get(EmbeddedStrings.GetString(-1351910977)));
		if (xAttribute == null)
		{
			return default(T);
		}
		if (!parsers.TryGetValue(typeof(T), out var value))
		{
			throw new NotSupportedException();
		}
		return ((ValueParser<T>)value)(xAttribute.Value);
	}

	/// <summary>
	/// Same two-step search as ReadNamespacedAttribute, but for a caller-supplied local name.
	/// </summary>
	public static T ReadLocalNamedAttribute<T>(XElement element, XNamespace ns, string name)
	{
		LocalNameFilter<T> filter = new LocalNameFilter<T>();
		filter.LocalName = name;
		XAttribute xAttribute = element.Attribute(XName.Get(filter.LocalName, ns.NamespaceName));
		if (xAttribute == null)
		{
			xAttribute = element.Attributes().FirstOrDefault(filter.MatchesLocalName);
		}
		if (xAttribute == null)
		{
			return default(T);
		}
		if (!parsers.TryGetValue(typeof(T), out var value))
		{
			throw new NotSupportedException();
		}
		return ((ValueParser<T>)value)(xAttribute.Value);
	}

	/// <summary>
	/// Exact match on a name with no namespace; an attribute with the same local name in a
	/// namespace is not found.
	/// </summary>
	public static T ReadNamedAttribute<T>(XElement element, string name)
	{
		XAttribute xAttribute = element.Attribute(XName.Get(name));
		if (xAttribute == null)
		{
			return default(T);
		}
		if (!parsers.TryGetValue(typeof(T), out var value))
		{
			throw new NotSupportedException();
		}
		return ((ValueParser<T>)value)(xAttribute.Value);
	}
}
