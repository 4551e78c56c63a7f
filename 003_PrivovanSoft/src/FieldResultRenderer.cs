/*
 * Fills in the displayed result of document fields. TryRenderField looks up the field's type in a
 * static table of renderer delegates, and the chosen renderer usually clears the field's result
 * inlines and adds one new Run or Picture. Most renderers, and the public Update/Set methods,
 * split the instruction text with one shared regex and walk the tokens in order, treating certain
 * table-string tokens as switches whose next token is a value. When one switch is followed by a
 * matching value, the result takes its character format from the
 * el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ call instead of field.CharacterFormat. Formula results flow
 * through UpdateNumberResult or SetTextResult, and date and time fields through UpdateDateResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal static partial class FieldResultRenderer
{
	/// <summary>
	/// Compiled and case-insensitive, built once in the static constructor; every parser reads its
	/// Matches as the ordered token list of an instruction.
	/// </summary>
	private static readonly Regex InstructionTokens;

	/// <summary>
	/// Keyed by FieldType; Date and Time share one renderer, and a type with no entry makes
	/// TryRenderField return false.
	/// </summary>
	private static readonly Dictionary<FieldType, Action<Field>> Renderers;

	static FieldResultRenderer()
	{
		InstructionTokens = new Regex(StringTable.Z(-1806944838), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		Renderers = new Dictionary<FieldType, Action<Field>>();
		Renderers[FieldType.FormCheckBox] = RenderCheckBox;
		Renderers[FieldType.FormDropDown] = RenderDropDown;
		Renderers[FieldType.Date] = RenderDateTime;
		Renderers[FieldType.Time] = RenderDateTime;
		Renderers[FieldType.Symbol] = RenderSymbol;
		Renderers[FieldType.DisplayBarcode] = RenderBarcode;
		Renderers[FieldType.IncludePicture] = RenderIncludePicture;
		Renderers[FieldType.Formula] = RenderFormula;
	}

	/// <summary>
	/// Picks a branch by length and then by one character before the full comparison, which is
	/// case-sensitive ordinal string equality. For length 7 the branch character is name[3]. Null
	/// or any unmatched name gives null, so callers can fall back with GetValueOrDefault.
	/// </summary>
	public static NumberStyle? ParseNumberStyle(string name)
	{
		if (name != null)
		{
			switch (name.Length)
			{
			case 10:
				switch (name[0])
				{
				case 'a':
					if (name == StringTable.Z(-1806929611))
					{
						return NumberStyle.LowerLetter;
					}
					break;
				case 'A':
					if (name == StringTable.Z(-1806929628))
					{
						return NumberStyle.UpperLetter;
					}
					break;
				}
				break;
			case 5:
				switch (name[0])
				{
				case 'r':
					if (name == StringTable.Z(-1806929645))
					{
						return NumberStyle.LowerRoman;
					}
					break;
				case 'R':
					if (name == StringTable.Z(-1806929657))
					{
						return NumberStyle.UpperRoman;
					}
					break;
				}
				break;
			case 7:
				switch (name[3])
				{
				case 'i':
					if (name == StringTable.Z(-1806929541))
					{
						return NumberStyle.Ordinal;
					}
					break;
				case 'T':
					if (name == StringTable.Z(-1806929555))
					{
						return NumberStyle.OrdinalText;
					}
					break;
				}
				break;
			case 8:
				if (name == StringTable.Z(-1806929569))
				{
					return NumberStyle.CardinalText;
				}
				break;
			}
		}
		return null;
	}

	/// <summary>
	/// Letter styles decrement first so 1 maps to 'a', then repeat the letter 1 + (n-1)/26 times.
	/// Example: 28 becomes 27, 27 % 26 = 1 gives 'b', and 1 + 27/26 = 2 gives "bb". Unlisted styles
	/// use int.ToString in the current culture, and the other styles are handed to NumberFormatter.
	/// </summary>
	public static string FormatNumber(int number, NumberStyle style)
	{
		string text = null;
		switch (style)
		{
		case NumberStyle.UpperLetter:
		case NumberStyle.LowerLetter:
		{
			number--;
			int num = 26;
			text = new string((char)(97 + number % num), 1 + number / num);
			if (style == NumberStyle.UpperLetter)
			{
				text = text.ToUpperInvariant();
			}
			break;
		}
		case NumberStyle.LowerRoman:
			text = NumberFormatter.u(number);
			break;
		case NumberStyle.UpperRoman:
			text = NumberFormatter.Z(number);
			break;
		case NumberStyle.Ordinal:
			text = NumberFormatter.C(number);
			break;
		case NumberStyle.OrdinalText:
			text = NumberFormatter.U(number);
			break;
		case NumberStyle.CardinalText:
			text = NumberFormatter.y(number);
			break;
		default:
			text = number.ToString();
			break;
		}
		return text;
	}

	/// <summary>
	/// Replaces the result with a single Run holding the formatted number. The first switch value
	/// that ParseNumberStyle recognises sets the style, and later ones are ignored. If none is
	/// recognised, defaultStyle is used.
	/// </summary>
	public static void UpdateNumberResult(this Field field, int number, NumberStyle defaultStyle)
	{
		string text = field.GetInstructionText();
		bool flag = false;
		NumberStyle? numberStyle = null;
		if (!string.IsNullOrWhiteSpace(text))
		{
			MatchCollection matchCollection = InstructionTokens.Matches(text);
			for (int i = 0; i < matchCollection.Count; i++)
			{
				// The bound check guarantees a value token exists, and the i++ consumes it so it
				// is not read again as a switch.
				if (string.Equals(matchCollection[i].Value, StringTable.Z(-1806942626)) && i < matchCollection.Count - 1)
				{
					i++;
					if (matchCollection[i].Value.Equals(StringTable.Z(-1806929584), StringComparison.OrdinalIgnoreCase))
					{
						flag = true;
					}
					else if (!numberStyle.HasValue)
					{
						// The candidate has its quotes trimmed and one table substring removed
						// before lookup; an unknown name leaves the style unset, so a later switch
						// can still supply one.
						numberStyle = ParseNumberStyle(matchCollection[i].Value.Trim('"').Replace(StringTable.Z(-1806754316), string.Empty));
					}
				}
			}
		}
		CharacterFormat characterFormat = ((!flag) ? field.CharacterFormat : ((Inline)field).el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ());
		field.ResultInlines.Clear();
		Run item = new Run(field.Document, FormatNumber(number, numberStyle.GetValueOrDefault(defaultStyle)))
		{
			CharacterFormat = characterFormat.Clone()
		};
		field.ResultInlines.Add(item);
	}

	/// <summary>
	/// Builds the result from value using a format string taken from a second switch; if that
	/// switch repeats, the last one wins.
	/// </summary>
	public static void UpdateDateResult(this Field field, DateTime value, bool dateOnly)
	{
		string text = field.GetInstructionText();
		bool flag = false;
		string text2 = null;
		if (!string.IsNullOrWhiteSpace(text))
		{
			MatchCollection matchCollection = InstructionTokens.Matches(text);
			for (int i = 0; i < matchCollection.Count; i++)
			{
				if (string.Equals(matchCollection[i].Value, StringTable.Z(-1806942626)) && i < matchCollection.Count - 1)
				{
					i++;
					if (matchCollection[i].Value.Equals(StringTable.Z(-1806929584), StringComparison.OrdinalIgnoreCase))
					{
						flag = true;
					}
				}
				else if (string.Equals(matchCollection[i].Value, StringTable.Z(-1806942608)) && i < matchCollection.Count - 1)
				{
					i++;
					text2 = matchCollection[i].Value.Trim('"');
				}
			}
		}
		CharacterFormat characterFormat = ((!flag) ? field.CharacterFormat : ((Inline)field).el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ());
		field.ResultInlines.Clear();
		if (!string.IsNullOrWhiteSpace(text2))
		{
			// Rewrites two table substrings of the user format into another table string before
			// .NET formatting.
			text2 = text2.Replace(StringTable.Z(-1806929730), StringTable.Z(-1806730474));
			text2 = text2.Replace(StringTable.Z(-1806929742), StringTable.Z(-1806730474));
		}
		string text3 = string.Empty;
		// Culture comes from the field's language, else from a culture built from a table name.
		// Any instruction Run that carries a language then overrides it, and the last such Run
		// wins.
		System.Globalization.CultureInfo cultureInfo = field.CharacterFormat.Language ?? new System.Globalization.CultureInfo(StringTable.Z(-1806929754));
		foreach (Inline instructionInline in field.InstructionInlines)
		{
			if (instructionInline is Run && (instructionInline as Run).CharacterFormat.Language != null)
			{
				cultureInfo = (instructionInline as Run).CharacterFormat.Language;
			}
		}
		try
		{
			if (string.IsNullOrWhiteSpace(text2))
			{
				// With no format given, dateOnly chooses between two default format strings.
				text2 = (dateOnly ? StringTable.Z(-1806929766) : StringTable.Z(-1806762236));
			}
			text3 = value.ToString(text2, cultureInfo);
		}
		catch
		{
			// Any formatting exception falls back to DateTime.ToString in the current culture, so
			// the field still gets a result.
			text3 = value.ToString();
		}
		Run item = new Run(field.Document, text3)
		{
			CharacterFormat = characterFormat.Clone()
		};
		field.ResultInlines.Add(item);
	}

	/// <summary>
	/// Puts text into a single Run unchanged; only the format switch from the instruction is
	/// honoured.
	/// </summary>
	public static void SetTextResult(this Field field, string text)
	{
		string instructionText = field.GetInstructionText();
		bool flag = false;
		if (!string.IsNullOrWhiteSpace(instructionText))
		{
			MatchCollection matchCollection = InstructionTokens.Matches(instructionText);
			for (int i = 0; i < matchCollection.Count; i++)
			{
				if (string.Equals(matchCollection[i].Value, StringTable.Z(-1806942626)) && i < matchCollection.Count - 1)
				{
					i++;
					if (matchCollection[i].Value.Equals(StringTable.Z(-1806929584), StringComparison.OrdinalIgnoreCase))
					{
						flag = true;
					}
				}
			}
		}
		CharacterFormat characterFormat = ((!flag) ? field.CharacterFormat : ((Inline)field).el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ());
		field.ResultInlines.Clear();
		Run item = new Run(field.Document, text)
		{
			CharacterFormat = characterFormat.Clone()
		};
		field.ResultInlines.Add(item);
	}

	public static IEnumerable<Field> EnumerateFields(this Field field, bool recursive)
	{
		// The -2 argument and the field and recursive values are handed to FieldIterator
		// unchanged.
		return new FieldIterator(-2)
		{
			U = field,
			D = recursive
		};
	}

	/// <summary>
	/// Always uses the el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ format and ignores switches. FormData
	/// must be a FormCheckBoxData, or the cast throws. A null Value falls back to DefaultValue, and
	/// true draws the crossed box. The font is set only on the cloned format.
	/// </summary>
	private static void RenderCheckBox(Field field)
	{
		CharacterFormat characterFormat = ((Inline)field).el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ();
		field.ResultInlines.Clear();
		FormCheckBoxData formCheckBoxData = (FormCheckBoxData)field.FormData;
		char c = ((!formCheckBoxData.Value.GetValueOrDefault(formCheckBoxData.DefaultValue)) ? '☐' : '☒');
		Run run = new Run(field.Document, c)
		{
			CharacterFormat = characterFormat.Clone()
		};
		run.CharacterFormat.FontName = StringTable.Z(-1806852649);
		field.ResultInlines.Add(run);
	}

	private static void RenderDropDown(Field field)
	{
		CharacterFormat characterFormat = ((Inline)field).el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ();
		field.ResultInlines.Clear();
		// Expects FormData to be a FormDropDownData and shows its ValueOrDefault text.
		FormDropDownData formDropDownData = field.FormData as FormDropDownData;
		Run item = new Run(field.Document, formDropDownData.ValueOrDefault)
		{
			CharacterFormat = characterFormat.Clone()
		};
		field.ResultInlines.Add(item);
	}

	private static void RenderDateTime(Field field)
	{
		// Date fields format as date-only and Time fields do not; both use the local current time.
		field.UpdateDateResult(DateTime.Now, field.FieldType == FieldType.Date);
	}

	/// <summary>
	/// Reads the character code, a font switch, a size switch parsed as double, and the format
	/// switch. Any other integer token sets the code, and the last one wins.
	/// </summary>
	private static void RenderSymbol(Field field)
	{
		string instructionText = field.GetInstructionText();
		if (!string.IsNullOrWhiteSpace(instructionText))
		{
			bool flag = false;
			string fontName = string.Empty;
			int num = 0;
			double size = 0.0;
			MatchCollection matchCollection = InstructionTokens.Matches(instructionText);
			for (int i = 0; i < matchCollection.Count; i++)
			{
				if (string.Equals(matchCollection[i].Value, StringTable.Z(-1806942626)) && i < matchCollection.Count - 1)
				{
					i++;
					if (matchCollection[i].Value.Equals(StringTable.Z(-1806929584), StringComparison.OrdinalIgnoreCase))
					{
						flag = true;
					}
				}
				else if (matchCollection[i].Value == StringTable.Z(-1806929774) && i < matchCollection.Count - 1)
				{
					i++;
					fontName = matchCollection[i].Value.Trim('"');
				}
				else if (matchCollection[i].Value == StringTable.Z(-1806929783) && i < matchCollection.Count - 1)
				{
					i++;
					double.TryParse(matchCollection[i].Value, out size);
				}
				else if (int.TryParse(matchCollection[i].Value, out var result))
				{
					num = result;
				}
			}
			// A missing code (still 0) or any code below 32 leaves the existing result untouched.
			if (num < 32)
			{
				return;
			}
			CharacterFormat refCharFormat = ((!flag) ? field.CharacterFormat : ((Inline)field).el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ());
			field.ResultInlines.Clear();
			// The code is cast straight to a char, so 65 yields 'A'; font and size override the
			// cloned format only when given and positive.
			Run item = new Run(field.Document, (char)num);
			item.CharacterFormat = refCharFormat.Clone();
			if (!string.IsNullOrEmpty(fontName))
			{
				item.CharacterFormat.FontName = fontName;
			}
			if (size > 0.0)
			{
				item.CharacterFormat.Size = size;
			}
			field.ResultInlines.Add(item);
		}
	}

	/// <summary>
	/// Token 0 is the data with quotes trimmed, token 1 is the barcode type (lowercased), and
	/// options start at index 2. Fewer than two tokens does nothing. One switch just skips its
	/// value, the size switch sets an integer scale percent (default 100), and a standalone table
	/// token sets the flag passed to LocalImageLoader.
	/// </summary>
	private static void RenderBarcode(Field field)
	{
		string instructionText = field.GetInstructionText();
		if (string.IsNullOrWhiteSpace(instructionText))
		{
			return;
		}
		MatchCollection matchCollection = InstructionTokens.Matches(instructionText);
		if (matchCollection.Count < 2)
		{
			return;
		}
		string data = matchCollection[0].Value.Trim('"');
		int scale = 100;
		bool flag = false;
		for (int i = 2; i < matchCollection.Count; i++)
		{
			if (string.Equals(matchCollection[i].Value, StringTable.Z(-1806944888)) && i < matchCollection.Count - 1)
			{
				i++;
			}
			else if (string.Equals(matchCollection[i].Value, StringTable.Z(-1806929783)) && i < matchCollection.Count - 1)
			{
				i++;
				if (int.TryParse(matchCollection[i].Value, out var result))
				{
					scale = result;
				}
			}
			else if (string.Equals(matchCollection[i].Value, StringTable.Z(-1806937391)))
			{
				flag = true;
			}
		}
		string barcodeType = matchCollection[1].Value.ToLower();
		if (barcodeType == StringTable.Z(-1806948270))
		{
			using Stream stream = ImageStreamLoader.Z(data);
			// A null stream returns before the result is cleared, so the old result stays.
			if (stream == null)
			{
				return;
			}
			Picture picture = new Picture(field.Document, stream);
			Size imageSize = picture.ImageData.Z().GetValueOrDefault();
			// Gives a square side from image height times 2.8458498023715415 times scale/100;
			// height 10 at scale 200 gives about 56.92.
			double side = imageSize.Height * 2.8458498023715415 * (scale / 100.0);
			picture.Layout = Layout.Inline(new Size(side, side));
			field.ResultInlines.Clear();
			field.ResultInlines.Add(picture);
		}
		else if (barcodeType == StringTable.Z(-1806929792))
		{
			using Stream stream2 = LocalImageLoader.Z(data, flag, scale);
			if (stream2 == null)
			{
				return;
			}
			// This type keeps the picture's own layout, with no size set here.
			Picture picture2 = new Picture(field.Document, stream2);
			field.ResultInlines.Clear();
			field.ResultInlines.Add(picture2);
		}
	}

	/// <summary>
	/// Does nothing if a result already exists, so an inserted picture is not reloaded.
	/// </summary>
	private static void RenderIncludePicture(Field field)
	{
		if (field.ResultInlines.Count > 0)
		{
			return;
		}
		string instructionText = field.GetInstructionText();
		if (string.IsNullOrWhiteSpace(instructionText))
		{
			return;
		}
		MatchCollection matchCollection = InstructionTokens.Matches(instructionText);
		if (matchCollection.Count == 0)
		{
			return;
		}
		// The first token, with quotes and surrounding whitespace trimmed, is the picture source.
		string text = matchCollection[0].Value.Trim('"').Trim();
		try
		{
			// Sources starting with either table prefix are fetched with an HTTP GET and a
			// five-second timeout. Everything else is opened as a file path.
			if (text.StartsWith(StringTable.Z(-1806729332), StringComparison.OrdinalIgnoreCase) || text.StartsWith(StringTable.Z(-1806815567), StringComparison.OrdinalIgnoreCase))
			{
				Uri requestUri = new Uri(text);
				using HttpClient httpClient = new HttpClient();
				httpClient.Timeout = TimeSpan.FromSeconds(5.0);
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, requestUri);
				using Stream stream = httpClient.SendAsync(request).Result.Content.ReadAsStreamAsync().Result;
				MemoryStream stream2;
				// A response that is not already a MemoryStream is copied into a new one before
				// building the Picture.
				if (stream is MemoryStream)
				{
					stream2 = stream as MemoryStream;
				}
				else
				{
					stream2 = new MemoryStream();
					stream.CopyTo(stream2);
				}
				field.ResultInlines.Add(new Picture(field.Document, stream2));
			}
			else
			{
				// Forward slashes become backslashes, and a relative path is joined to the current
				// working directory.
				string path = text.Replace('/', '\\');
				if (!System.IO.Path.IsPathRooted(path))
				{
					path = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), path);
				}
				using FileStream imageStream = new FileStream(path, FileMode.Open, FileAccess.Read);
				field.ResultInlines.Add(new Picture(field.Document, imageStream));
			}
		}
		catch
		{
			// On any failure the source text itself is shown as the result.
			field.ResultInlines.Add(new Run(field.Document, text));
		}
	}

	/// <summary>
	/// Evaluates the whole instruction text with NCalc as a double. Whole values within int range
	/// go through UpdateNumberResult with Decimal as the default style, so 7.0 shows as "7". Other
	/// values use double.ToString in the current culture, such as 2.5. Any exception leaves an
	/// empty text result.
	/// </summary>
	private static void RenderFormula(Field field)
	{
		try
		{
			double valueOrDefault = new NCalc.Expression(field.GetInstructionText()).Evaluate<double>();
			if (valueOrDefault == Math.Floor(valueOrDefault) && valueOrDefault >= int.MinValue && valueOrDefault <= int.MaxValue)
			{
				field.UpdateNumberResult((int)valueOrDefault, NumberStyle.Decimal);
			}
			else
			{
				field.SetTextResult(valueOrDefault.ToString());
			}
		}
		catch
		{
			field.SetTextResult(string.Empty);
		}
	}

	/// <summary>
	/// Returns true whenever a renderer exists, even if that renderer returned early without
	/// changing the result.
	/// </summary>
	public static bool TryRenderField(this Field field)
	{
		if (Renderers.TryGetValue(field.FieldType, out var value))
		{
			value(field);
			return true;
		}
		return false;
	}
}
