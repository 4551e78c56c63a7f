/*
 * Classifies a license key string and checks it against the running assembly, reporting it as
 * valid, expired or invalid. ParseLicenseType takes one of two routes. Short keys that start with
 * a digit go through the arithmetic in ComputeLicenseCode, and MapCodeToKind turns the result into
 * a kind. Longer keys must pass a two-character checksum and are decoded with P4.u, which yields
 * either a date prefix or a kind character. ValidateKey then requires the product name from
 * GetAssemblyInfo to match the kind, and compares dates against the clock or the assembly version.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;

internal sealed class LicenseValidator
{
	/// <summary>
	/// Each value is the character code that ParseLicenseType reads from the decoded key and casts
	/// to this type.
	/// </summary>
	public enum LicenseKind
	{
		None = 32,
		TimeLimited = 33,
		Edition1 = 34,
		Edition2 = 35,
		Edition3 = 36,
		Edition4 = 37,
		Edition5 = 38,
		Edition6 = 39,
		Edition7 = 40,
		Edition8 = 41,
		Edition9 = 42,
		Edition10 = 43,
		Edition11 = 44,
		Edition12 = 45,
		Edition13 = 46,
		Edition14 = 47,
		Universal = 48
	}

	/// <summary>
	/// These are the results ComputeLicenseCode can map for short numeric keys. Edition13,
	/// Edition14 and Universal have no code here, so short keys never produce them.
	/// </summary>
	public enum LicenseCode
	{
		None = 0,
		TimeLimited = 1,
		Edition1 = 3031,
		Edition2 = 2129,
		Edition3 = 2329,
		Edition4 = 2332,
		Edition5 = 3026,
		Edition6 = 3027,
		Edition7 = 3028,
		Edition8 = 3029,
		Edition9 = 2131,
		Edition10 = 2118,
		Edition11 = 5128,
		Edition12 = 847
	}

	public enum LicenseState
	{
		Valid = 0,
		Expired = 1,
		Invalid = 2
	}

	public LicenseValidator()
	{
	}

	public static LicenseState ValidateKey(string key)
	{
		GetAssemblyInfo(out string productName, out string version, out string productCode);
		LicenseKind kind = ParseLicenseType(key);
		// The kind decides which product name the key is bound to. Kinds that share a case accept
		// the same product. TimeLimited and Universal skip the name check, and any other value,
		// including None, is invalid.
		switch (kind)
		{
		case LicenseKind.Edition1:
			if (productName != EmbeddedStrings.GetString(-1352005396))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.Edition2:
			if (productName != EmbeddedStrings.GetString(-1352004845))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.Edition3:
		case LicenseKind.Edition4:
			if (productName != EmbeddedStrings.GetString(-1352004810))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.Edition5:
		case LicenseKind.Edition6:
		case LicenseKind.Edition7:
		case LicenseKind.Edition8:
			if (productName != EmbeddedStrings.GetString(-1352001564))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.Edition9:
			if (productName != EmbeddedStrings.GetString(-1352004772))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.Edition10:
			if (productName != EmbeddedStrings.GetString(-1352004797))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.Edition11:
			if (productName != EmbeddedStrings.GetString(-1352004761))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.Edition12:
			if (productName != EmbeddedStrings.GetString(-1352004731))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.Edition13:
			if (productName != EmbeddedStrings.GetString(-1352004696))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.Edition14:
			if (productName != EmbeddedStrings.GetString(-1352004651))
			{
				return LicenseState.Invalid;
			}
			break;
		case LicenseKind.TimeLimited:
		case LicenseKind.Universal:
			break;
		default:
			return LicenseState.Invalid;
		}
		// The assembly version is later read as a date, with major as year, minor as month and
		// build as day, when checking how old a non-timed key is.
		Version assemblyVersion = typeof(LicenseValidator).GetTypeInfo().Assembly.GetName().Version;
		int major = assemblyVersion.Major;
		int minor = assemblyVersion.Minor;
		int build = assemblyVersion.Build;
		// A short key starting with a digit was classified through ComputeLicenseCode; once its
		// product name matches, it is reported as Expired without any date check.
		if (!string.IsNullOrEmpty(key) && key.Length > 5 && key.Length < 15 && key[0] >= '0' && key[0] <= '9')
		{
			return LicenseState.Expired;
		}
		string text = key ?? string.Empty;
		try
		{
			// Checksum: start at 50, XOR in every character except the last two, reduce modulo
			// 256, format with the embedded format string, and compare the result to the final two
			// characters. For example, for the body "AB": 50^65 is 115, then 115^66 is 49.
			int num = 50;
			for (int i = 0; i < text.Length - 2; i++)
			{
				num ^= text[i];
			}
			num %= 256;
			if (num.ToString(EmbeddedStrings.GetString(-1352086205)) != text.Substring(text.Length - 2, 2))
			{
				return LicenseState.Invalid;
			}
			string decoded = string.Empty;
			// A timed key starts with an eight-character date. The part between that date and the
			// checksum must decode back to the same eight characters, and the key is Valid only
			// while the date has not passed.
			if (kind == LicenseKind.TimeLimited)
			{
				if (!DateTime.TryParse(text.Substring(0, 8), CultureInfo.GetCultureInfo(EmbeddedStrings.GetString(-1352004612)), DateTimeStyles.None, out var expiry))
				{
					return LicenseState.Invalid;
				}
				decoded = P4.u(text.Substring(8, text.Length - 10), EmbeddedStrings.GetString(-1352004619), EmbeddedStrings.GetString(-1352004631), EmbeddedStrings.GetString(-1352005097), 2, EmbeddedStrings.GetString(-1352005110), 256);
				if (text.Substring(0, 8) == decoded.Substring(0, 8) && expiry >= DateTime.Now)
				{
					return LicenseState.Valid;
				}
				return LicenseState.Expired;
			}
			// Other keys decode everything except the checksum. Decoded characters 5, 6 and 7 hold
			// the month, the day and the year past 2000, each read through DecodeDigits.
			decoded = P4.u(text.Substring(0, text.Length - 2), EmbeddedStrings.GetString(-1352004619), EmbeddedStrings.GetString(-1352004631), EmbeddedStrings.GetString(-1352005097), 2, EmbeddedStrings.GetString(-1352005110), 256);
			int year = DecodeDigits(decoded[7].ToString()) + 2000;
			int month = DecodeDigits(decoded[5].ToString());
			DateTime issued = new DateTime(year, month, DecodeDigits(decoded[6].ToString()));
			// The key covers assembly versions that, read as dates, fall no more than one year
			// after the issue date. For example, a key issued on 2020-03-15 accepts version
			// 2021.3.15 but not 2021.3.16.
			if (new DateTime(major, minor, build) <= issued.AddYears(1))
			{
				return LicenseState.Valid;
			}
			return LicenseState.Expired;
		}
		catch
		{
			// Any exception here, such as an out-of-range substring, impossible date parts or a
			// decoding failure, ends as Invalid.
			return LicenseState.Invalid;
		}
	}

	/// <summary>
	/// Reads the assembly name and formats its version as major, minor and build joined by an
	/// embedded separator. The lowercased name is tested against a series of embedded markers in
	/// order. The first marker it contains replaces the name and code with the product name and
	/// code paired with that marker. If none matches, the raw name stays and the code stays empty.
	/// </summary>
	internal static void GetAssemblyInfo(out string name, out string version, out string code)
	{
		name = typeof(LicenseValidator).GetTypeInfo().Assembly.GetName().Name.ToString();
		Version assemblyVersion = typeof(LicenseValidator).GetTypeInfo().Assembly.GetName().Version;
		version = $"{assemblyVersion.Major}{EmbeddedStrings.GetString(-1352013666)}{assemblyVersion.Minor}{EmbeddedStrings.GetString(-1352013666)}{assemblyVersion.Build}";
		code = string.Empty;
		if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1352005067)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352004797);
			code = EmbeddedStrings.GetString(-1352005086);
		}
		else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351942672)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352004810);
			code = EmbeddedStrings.GetString(-1352005017);
		}
		else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351943153)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352004761);
			code = EmbeddedStrings.GetString(-1352004952);
		}
		else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1352020037)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352001564);
			code = EmbeddedStrings.GetString(-1352004894);
		}
		else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351748316)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352004731);
			code = EmbeddedStrings.GetString(-1351748263);
		}
		else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906309)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352004651);
			code = EmbeddedStrings.GetString(-1351748196);
		}
		else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351748162)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352004696);
			code = EmbeddedStrings.GetString(-1351748172);
		}
		else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906386)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352005396);
			code = EmbeddedStrings.GetString(-1351748160);
		}
		else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906459)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352004845);
			code = EmbeddedStrings.GetString(-1351748604);
		}
		else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351748536)) != -1)
		{
			name = EmbeddedStrings.GetString(-1352004772);
			code = EmbeddedStrings.GetString(-1351748482);
		}
	}

	public static LicenseKind ParseLicenseType(string key)
	{
		// Null keys and keys under five characters are never classified.
		if (string.IsNullOrEmpty(key) || key.Length < 5)
		{
			return LicenseKind.None;
		}
		if (key.Length < 15 && key[0] >= '0' && key[0] <= '9')
		{
			// Keys under 15 characters with a leading digit use the arithmetic classification and
			// skip the checksum path.
			return MapCodeToKind(ComputeLicenseCode(key));
		}
		try
		{
			int num = 50;
			for (int i = 0; i < key.Length - 2; i++)
			{
				num ^= key[i];
			}
			num %= 256;
			if (num.ToString(EmbeddedStrings.GetString(-1352086205)) != key.Substring(key.Length - 2, 2))
			{
				return LicenseKind.None;
			}
			string text = string.Empty;
			// A leading date in the future but less than 60 months away marks a timed key, and the
			// middle part must decode back to that date. A date further out, or in the past, falls
			// through to the fixed-length path.
			if (DateTime.TryParse(key.Substring(0, 8), CultureInfo.GetCultureInfo(EmbeddedStrings.GetString(-1352004612)), DateTimeStyles.None, out var result) && result >= DateTime.Now)
			{
				if (result < DateTime.Now.AddMonths(60) && key.Length >= 10)
				{
					text = P4.u(key.Substring(8, key.Length - 10), EmbeddedStrings.GetString(-1352004619), EmbeddedStrings.GetString(-1352004631), EmbeddedStrings.GetString(-1352005097), 2, EmbeddedStrings.GetString(-1352005110), 256);
					if (key.Substring(0, 8) == text.Substring(0, 8))
					{
						return LicenseKind.TimeLimited;
					}
					return LicenseKind.None;
				}
			}
			// Non-timed keys have length 8n+2, meaning blocks of eight characters plus the two
			// checksum characters, for example 18 or 26.
			if (key.Length % 8 != 2)
			{
				return LicenseKind.None;
			}
			text = P4.u(key.Substring(0, key.Length - 2), EmbeddedStrings.GetString(-1352004619), EmbeddedStrings.GetString(-1352004631), EmbeddedStrings.GetString(-1352005097), 2, EmbeddedStrings.GetString(-1352005110), 256);
			// The tenth decoded character is the kind. A TimeLimited marker here is rejected
			// because timed keys must come through the date path. Characters outside the named
			// range still cast, and ValidateKey's default case then treats them as invalid.
			LicenseKind kind = (LicenseKind)text[9];
			if (kind == LicenseKind.TimeLimited)
			{
				return LicenseKind.None;
			}
			return kind;
		}
		catch
		{
			return LicenseKind.None;
		}
	}

	/// <summary>
	/// Reads the characters as base-90 digits, each offset by 32, with the last character most
	/// significant. For example, "A" gives 65-32 = 33, and "!#" gives 3*90 + 1 = 271.
	/// </summary>
	internal static int DecodeDigits(string text)
	{
		int num = 0;
		for (int num2 = text.Length - 1; num2 >= 0; num2--)
		{
			num = num * 90 + text[num2] - 32;
		}
		return num;
	}

	public static LicenseKind MapCodeToKind(LicenseCode code)
	{
		switch (code)
		{
		default:
			return LicenseKind.None;
		case LicenseCode.None:
			return LicenseKind.None;
		case LicenseCode.TimeLimited:
			return LicenseKind.TimeLimited;
		case LicenseCode.Edition1:
			return LicenseKind.Edition1;
		case LicenseCode.Edition2:
			return LicenseKind.Edition2;
		case LicenseCode.Edition3:
			return LicenseKind.Edition3;
		case LicenseCode.Edition4:
			return LicenseKind.Edition4;
		case LicenseCode.Edition5:
			return LicenseKind.Edition5;
		case LicenseCode.Edition6:
			return LicenseKind.Edition6;
		case LicenseCode.Edition7:
			return LicenseKind.Edition7;
		case LicenseCode.Edition8:
			return LicenseKind.Edition8;
		case LicenseCode.Edition9:
			return LicenseKind.Edition9;
		case LicenseCode.Edition10:
			return LicenseKind.Edition10;
		case LicenseCode.Edition11:
			return LicenseKind.Edition11;
		case LicenseCode.Edition12:
			return LicenseKind.Edition12;
		}
	}

	public static LicenseCode ComputeLicenseCode(string key)
	{
		if (string.IsNullOrEmpty(key) || key.Length < 5)
		{
			return LicenseCode.None;
		}
		try
		{
			// Indexes characters 0 through 10, so a key shorter than 11 characters throws and
			// returns None, and so does a zero divisor. The quotient is truncated, and values
			// without a named code become None in MapCodeToKind.
			return (LicenseCode)((key[0] * 7 + key[10] * 13 / (key[1] * 11 + 1) + key[2] * 95 + key[5] * 88 + key[4] * 84 + key[3] * 69 + key[6] * 44 + key[9] * 87 + key[7] * 21 + key[8] * 87) / (key[0] * 85 - key[1] * 89 + key[2] * 45 - key[3] * 85 - key[4] * 56 + key[5] * 129 - key[6] * 75 + key[7] * 94 - key[8] * 88 + key[9] * 110 - key[10] * 78));
		}
		catch
		{
			return LicenseCode.None;
		}
	}
}
