/*
 * Refreshes the displayed result of document fields. A static table maps field types to handlers,
 * and ApplyHandler dispatches on the field's type. Handlers split the field code into tokens with
 * one shared regex and read switch tokens that each consume the token after them. They then clear
 * the result list (knq) and add a fresh text run or picture. SetNumberField, SetDateField and
 * SetTextField are the shared writers: they pick the run format from q8FgZ() when a particular
 * switch value is present and from knj() otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using PrivovanSoft.Document;

internal static partial class FieldUpdater
{
	/// <summary>
	/// Compiled once and case-insensitive. Every parser in this class tokenizes with it.
	/// </summary>
	private static readonly Regex tokenPattern;

	/// <summary>
	/// Types missing from this table are left untouched by ApplyHandler, which returns false for
	/// them.
	/// </summary>
	private static readonly Dictionary<FieldType, Action<FieldElement>> handlers;

	static FieldUpdater()
	{
		tokenPattern = new Regex(StringDecoder.Z(-1320892447), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		handlers = new Dictionary<FieldType, Action<FieldElement>>();
		handlers[FieldType.FormCheckBox] = UpdateCheckBox;
		handlers[FieldType.FormDropDown] = UpdateDropDown;
		handlers[FieldType.Date] = UpdateDateTime;
		handlers[FieldType.Time] = UpdateDateTime;
		handlers[FieldType.Symbol] = UpdateSymbol;
		handlers[FieldType.DisplayBarcode] = UpdateBarcode;
		handlers[FieldType.IncludePicture] = UpdatePicture;
		handlers[FieldType.Formula] = UpdateFormula;
	}

	/// <summary>
	/// Comparisons are exact and case-sensitive. An unmatched string returns null so callers fall
	/// back to their default kind.
	/// </summary>
	public static NumberFormatKind? ParseFormat(string format)
	{
		if (format == StringDecoder.Z(-1320904181))
		{
			return NumberFormatKind.UpperLetter;
		}
		if (format == StringDecoder.Z(-1320904092))
		{
			return NumberFormatKind.LowerLetter;
		}
		if (format == StringDecoder.Z(-1320904170))
		{
			return NumberFormatKind.UpperRoman;
		}
		if (format == StringDecoder.Z(-1320904166))
		{
			return NumberFormatKind.LowerRoman;
		}
		if (format == StringDecoder.Z(-1320904132))
		{
			return NumberFormatKind.OrdinalText;
		}
		if (format == StringDecoder.Z(-1320904158))
		{
			return NumberFormatKind.Ordinal;
		}
		if (format == StringDecoder.Z(-1320903986))
		{
			return NumberFormatKind.CardinalText;
		}
		return null;
	}

	/// <summary>
	/// The default case covers Arabic and any unlisted kind, using int.ToString with the current
	/// culture.
	/// </summary>
	public static string FormatNumber(int number, NumberFormatKind kind)
	{
		string text;
		switch (kind)
		{
			case NumberFormatKind.UpperLetter:
			case NumberFormatKind.LowerLetter:
				number--;
				const int alphabetLength = 26;
				// Letter numbering repeats one letter: 1 gives "a", 26 gives "z", 27 gives "aa"
				// and 28 gives "bb".
				text = new string((char)('a' + number % alphabetLength), number / alphabetLength + 1);
				if (kind == NumberFormatKind.UpperLetter)
				{
					text = text.ToUpperInvariant();
				}
				break;
			case NumberFormatKind.LowerRoman:
				text = NumberText.u(number);
				break;
			case NumberFormatKind.UpperRoman:
				text = NumberText.Z(number);
				break;
			case NumberFormatKind.Ordinal:
				text = NumberText.C(number);
				break;
			case NumberFormatKind.OrdinalText:
				text = NumberText.U(number);
				break;
			case NumberFormatKind.CardinalText:
				text = NumberText.y(number);
				break;
			default:
				text = number.ToString();
				break;
		}
		return text;
	}

	/// <summary>
	/// Only the first recognized format after the switch counts, because later ones are skipped
	/// once kind has a value. The field's existing result is replaced by one run.
	/// </summary>
	public static void SetNumberField(this FieldElement field, int number, NumberFormatKind defaultKind)
	{
		string code = field.kno();
		bool useFieldFormat = false;
		NumberFormatKind? kind = null;
		if (!string.IsNullOrWhiteSpace(code))
		{
			MatchCollection tokens = tokenPattern.Matches(code);
			for (int i = 0; i < tokens.Count; i++)
			{
				// The bound check keeps a trailing switch with no argument from reading past the
				// end.
				if (string.Equals(tokens[i].Value, StringDecoder.Z(-1320887326)) && i < tokens.Count - 1)
				{
					i++;
					if (tokens[i].Value.Equals(StringDecoder.Z(-1320903969), StringComparison.OrdinalIgnoreCase))
					{
						useFieldFormat = true;
					}
					else if (!kind.HasValue)
					{
						// Surrounding quotes and one further substring are stripped before the
						// lookup.
						kind = ParseFormat(tokens[i].Value.Trim('"').Replace(StringDecoder.Z(-1320684800), string.Empty));
					}
				}
			}
		}
		// The field-format choice falls to q8FgZ(); otherwise the run takes knj()'s format.
		FontInfo2 format = useFieldFormat ? field.q8FgZ() : field.knj();
		field.knq().Clear();
		TextElement run = new TextElement(((DocumentContext)field).Z(), FormatNumber(number, kind.GetValueOrDefault(defaultKind)));
		run.Z(format.muo());
		field.knq().Add(run);
	}

	/// <summary>
	/// A second switch supplies the date pattern with quotes trimmed; if it appears twice, the last
	/// one wins.
	/// </summary>
	public static void SetDateField(this FieldElement field, DateTime value, bool dateOnly)
	{
		string code = field.kno();
		bool useFieldFormat = false;
		string pattern = null;
		if (!string.IsNullOrWhiteSpace(code))
		{
			MatchCollection tokens = tokenPattern.Matches(code);
			for (int i = 0; i < tokens.Count; i++)
			{
				if (string.Equals(tokens[i].Value, StringDecoder.Z(-1320887326)) && i < tokens.Count - 1)
				{
					i++;
					if (tokens[i].Value.Equals(StringDecoder.Z(-1320903969), StringComparison.OrdinalIgnoreCase))
					{
						useFieldFormat = true;
					}
				}
				else if (string.Equals(tokens[i].Value, StringDecoder.Z(-1320887332)) && i < tokens.Count - 1)
				{
					i++;
					pattern = tokens[i].Value.Trim('"');
				}
			}
		}
		FontInfo2 format = useFieldFormat ? field.q8FgZ() : field.knj();
		field.knq().Clear();
		// Two substrings of the pattern are rewritten to the same replacement before formatting.
		if (!string.IsNullOrWhiteSpace(pattern))
		{
			pattern = pattern.Replace(StringDecoder.Z(-1320903955), StringDecoder.Z(-1320708733));
			pattern = pattern.Replace(StringDecoder.Z(-1320903943), StringDecoder.Z(-1320708733));
		}
		string text;
		// The culture starts from knj() or a fixed fallback. Any text run under knm() that carries
		// a culture then overrides it, and the last such run wins.
		CultureInfo culture = field.knj().mul() ?? new CultureInfo(StringDecoder.Z(-1320903947));
		foreach (ContentNode node in field.knm())
		{
			TextElement element = node as TextElement;
			if (element != null && element.kcc().mul() != null)
			{
				culture = element.kcc().mul();
			}
		}
		// A pattern DateTime rejects falls back to value.ToString() instead of failing the update.
		try
		{
			if (string.IsNullOrWhiteSpace(pattern))
			{
				pattern = dateOnly ? StringDecoder.Z(-1320848711) : StringDecoder.Z(-1320808042);
			}
			text = value.ToString(pattern, culture);
		}
		catch
		{
			text = value.ToString();
		}
		TextElement run = new TextElement(((DocumentContext)field).Z(), text);
		run.Z(format.muo());
		field.knq().Add(run);
	}

	/// <summary>
	/// Only the format switch is read here, and the text is written as given.
	/// </summary>
	public static void SetTextField(this FieldElement field, string text)
	{
		string code = field.kno();
		bool useFieldFormat = false;
		if (!string.IsNullOrWhiteSpace(code))
		{
			MatchCollection tokens = tokenPattern.Matches(code);
			for (int i = 0; i < tokens.Count; i++)
			{
				if (string.Equals(tokens[i].Value, StringDecoder.Z(-1320887326)) && i < tokens.Count - 1)
				{
					i++;
					if (tokens[i].Value.Equals(StringDecoder.Z(-1320903969), StringComparison.OrdinalIgnoreCase))
					{
						useFieldFormat = true;
					}
				}
			}
		}
		FontInfo2 format = useFieldFormat ? field.q8FgZ() : field.knj();
		field.knq().Clear();
		TextElement run = new TextElement(((DocumentContext)field).Z(), text);
		run.Z(format.muo());
		field.knq().Add(run);
	}

	public static IEnumerable<FieldElement> EnumerateFields(this FieldElement field, bool nested)
	{
		return new ElementSequence(-2) { U = field, D = nested };
	}

	/// <summary>
	/// jfy() decides the state when it has a value, and Z() is the fallback. The glyph is ☒ when
	/// checked and ☐ otherwise, and the run gets a set font name.
	/// </summary>
	private static void UpdateCheckBox(FieldElement field)
	{
		FontInfo2 format = field.q8FgZ();
		field.knq().Clear();
		CheckBoxField checkBox = (CheckBoxField)field.knl();
		char symbol = checkBox.jfy().GetValueOrDefault(checkBox.Z()) ? '☒' : '☐';
		TextElement run = new TextElement(((DocumentContext)field).Z(), symbol);
		run.Z(format.muo());
		run.kcc().U(StringDecoder.Z(-1320845728));
		field.knq().Add(run);
	}

	/// <summary>
	/// Always formatted from q8FgZ(), with the run's text taken from the drop-down's u().
	/// </summary>
	private static void UpdateDropDown(FieldElement field)
	{
		FontInfo2 format = field.q8FgZ();
		field.knq().Clear();
		TextElement run = new TextElement(((DocumentContext)field).Z(), (field.knl() as DropDownField).u());
		run.Z(format.muo());
		field.knq().Add(run);
	}

	/// <summary>
	/// Date fields get dateOnly true and Time fields false, both with the current local time.
	/// </summary>
	private static void UpdateDateTime(FieldElement field)
	{
		SetDateField(field, DateTime.Now, field.knk() == FieldType.Date);
	}

	/// <summary>
	/// Besides the format, font-name and size switches, any token that parses as an int sets the
	/// character code, and the last one wins. A size that fails to parse stays 0.
	/// </summary>
	private static void UpdateSymbol(FieldElement field)
	{
		string code = field.kno();
		if (!string.IsNullOrWhiteSpace(code))
		{
			bool useFieldFormat = false;
			string fontName = string.Empty;
			int charCode = 0;
			double fontSize = 0d;
			MatchCollection tokens = tokenPattern.Matches(code);
			for (int i = 0; i < tokens.Count; i++)
			{
				if (string.Equals(tokens[i].Value, StringDecoder.Z(-1320887326)) && i < tokens.Count - 1)
				{
					i++;
					if (tokens[i].Value.Equals(StringDecoder.Z(-1320903969), StringComparison.OrdinalIgnoreCase))
					{
						useFieldFormat = true;
					}
				}
				else if (tokens[i].Value == StringDecoder.Z(-1320904063) && i < tokens.Count - 1)
				{
					i++;
					fontName = tokens[i].Value.Trim('"');
				}
				else if (tokens[i].Value == StringDecoder.Z(-1320904040) && i < tokens.Count - 1)
				{
					i++;
					double.TryParse(tokens[i].Value, out fontSize);
				}
				else
				{
					int parsed;
					if (int.TryParse(tokens[i].Value, out parsed))
					{
						charCode = parsed;
					}
				}
			}
			// Codes below 32, including when no number was found, leave the existing result
			// unchanged.
			if (charCode >= 32)
			{
				FontInfo2 format = useFieldFormat ? field.q8FgZ() : field.knj();
				field.knq().Clear();
				TextElement run = new TextElement(((DocumentContext)field).Z(), (char)charCode);
				run.Z(format.muo());
				run.kcc().U(fontName);
				run.kcc().C(fontSize);
				field.knq().Add(run);
			}
		}
	}

	/// <summary>
	/// Token 0 is the data and token 1 the type, lowercased; options start at index 2. Scale
	/// defaults to 100, and one switch consumes and ignores its argument. An unknown type or a null
	/// image leaves the result untouched.
	/// </summary>
	private static void UpdateBarcode(FieldElement field)
	{
		string code = field.kno();
		if (string.IsNullOrWhiteSpace(code))
		{
			return;
		}
		MatchCollection tokens = tokenPattern.Matches(code);
		if (tokens.Count < 2)
		{
			return;
		}
		string data = tokens[0].Value.Trim('"');
		int scale = 100;
		bool optionEnabled = false;
		for (int i = 2; i < tokens.Count; i++)
		{
			if (string.Equals(tokens[i].Value, StringDecoder.Z(-1320892521)) && i < tokens.Count - 1)
			{
				i++;
			}
			else if (string.Equals(tokens[i].Value, StringDecoder.Z(-1320904040)) && i < tokens.Count - 1)
			{
				i++;
				int parsed;
				if (int.TryParse(tokens[i].Value, out parsed))
				{
					scale = parsed;
				}
			}
			else if (string.Equals(tokens[i].Value, StringDecoder.Z(-1320900776)))
			{
				optionEnabled = true;
			}
		}
		string barcodeType = tokens[1].Value.ToLower();
		if (barcodeType == StringDecoder.Z(-1320893991))
		{
			using (Stream image = ImageLoader.Z(data))
			{
				if (image == null)
				{
					return;
				}
				ImageElement picture = new ImageElement(((DocumentContext)field).Z(), image);
				SizeD size = picture.Z().men().GetValueOrDefault();
				// The side is size.Z() times a fixed factor times scale/100, so a scale of 50
				// halves it. The picture is square.
				double side = size.Z() * 2.8458498023715415 * (scale / 100d);
				picture.Z((ImageTransform)ImageTransform.ojv(new SizeD(side, side)));
				field.knq().Clear();
				field.knq().Add(picture);
			}
		}
		else if (barcodeType == StringDecoder.Z(-1320904041))
		{
			using (Stream image = ImageRenderer.Z(data, optionEnabled, scale))
			{
				if (image == null)
				{
					return;
				}
				ImageElement picture = new ImageElement(((DocumentContext)field).Z(), image);
				field.knq().Clear();
				field.knq().Add(picture);
			}
		}
	}

	/// <summary>
	/// Runs only while the result is empty, so an already loaded picture is kept.
	/// </summary>
	private static void UpdatePicture(FieldElement field)
	{
		if (field.knq().Count > 0)
		{
			return;
		}
		string code = field.kno();
		if (string.IsNullOrWhiteSpace(code))
		{
			return;
		}
		MatchCollection tokens = tokenPattern.Matches(code);
		if (tokens.Count == 0)
		{
			return;
		}
		string source = tokens[0].Value.Trim('"').Trim();
		try
		{
			// The two matched prefixes trigger a blocking GET with a 5-second timeout. A response
			// stream that isn't already a MemoryStream is copied into one.
			if (source.StartsWith(StringDecoder.Z(-1320709863), StringComparison.OrdinalIgnoreCase) || source.StartsWith(StringDecoder.Z(-1320763290), StringComparison.OrdinalIgnoreCase))
			{
				Uri uri = new Uri(source);
				using (HttpClient client = new HttpClient())
				{
					client.Timeout = TimeSpan.FromSeconds(5d);
					HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
					using (Stream response = client.SendAsync(request).Result.Content.ReadAsStreamAsync().Result)
					{
						Stream buffer;
						if (response is MemoryStream)
						{
							buffer = response;
						}
						else
						{
							buffer = new MemoryStream();
							response.CopyTo(buffer);
						}
						field.knq().Add(new ImageElement(((DocumentContext)field).Z(), buffer));
					}
				}
			}
			else
			{
				// Forward slashes become backslashes, and relative paths resolve against the
				// current directory.
				string path = source.Replace('/', '\\');
				if (!Path.IsPathRooted(path))
				{
					path = Path.Combine(Directory.GetCurrentDirectory(), path);
				}
				using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					field.knq().Add(new ImageElement(((DocumentContext)field).Z(), file));
				}
			}
		}
		catch
		{
			// Any failure, whether network, file or image, leaves the source text as the result.
			field.knq().Add(new TextElement(((DocumentContext)field).Z(), source));
		}
	}

	/// <summary>
	/// The whole field code is evaluated as an NCalc expression.
	/// </summary>
	private static void UpdateFormula(FieldElement field)
	{
		try
		{
			double result = new NCalc.Expression(field.kno()).Evaluate<double>(CancellationToken.None);
			// A fractional result such as 2.5 is written as text. A whole result such as 4.0 goes
			// through SetNumberField, so format switches in the code still apply.
			if (result % 1.0 != 0.0)
			{
				SetTextField(field, result.ToString());
				return;
			}
			SetNumberField(field, (int)result, NumberFormatKind.Arabic);
		}
		catch
		{
			// An expression that fails to evaluate blanks the result.
			SetTextField(field, string.Empty);
		}
	}

	public static bool ApplyHandler(this FieldElement field)
	{
		Action<FieldElement> handler;
		if (handlers.TryGetValue(field.knk(), out handler))
		{
			handler(field);
			return true;
		}
		return false;
	}
}
