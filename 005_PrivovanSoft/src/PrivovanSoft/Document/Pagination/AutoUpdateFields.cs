/*
 * Refreshes the displayed result of document fields once pagination has fixed which page
 * everything lands on. An instance holds three tables that callers fill: bookmark names mapped to
 * their pages, fields to update with an extra value per field, and hyperlinks. Update first sets
 * each hyperlink's page index from the bookmark table. It then walks the fields and sends
 * page-reference, total-page and section-page fields to the static updaters. Each updater splits
 * the field's instruction text with one shared regex and reads its switches; most then clear the
 * field's result inlines and add one new run.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class AutoUpdateFields
	{
		/// <summary>
		/// Shared tokenizer for instruction text. Alternatives are tried left to right: a
		/// double-quoted string with its quotes, a 0x hex literal, a signed decimal number, or any
		/// other run of non-space characters. For example, PAGE \* ROMAN \* MERGEFORMAT yields
		/// PAGE, \*, ROMAN, \*, MERGEFORMAT.
		/// </summary>
		private static Regex pattern;

		/// <summary>
		/// Maps a bookmark name to the page it was laid out on. Update reads it for hyperlink
		/// addresses and UpdateRefField reads it for page references.
		/// </summary>
		private Dictionary<string, Page> bookmarksStorage;
		/// <summary>
		/// Fields to refresh in Update. The value is read only for SectionPages fields, where it
		/// must be the Section being counted.
		/// </summary>
		private Dictionary<Field, object> fieldsStorage;
		private Dictionary<Hyperlink, object> hyperlinkStorage;

		public Dictionary<string, Page> Bookmarks
		{
			get { return this.bookmarksStorage; }
		}

		public Dictionary<Field, object> Fields
		{
			get { return this.fieldsStorage; }
		}

		public Dictionary<Hyperlink, object> Hyperlinks
		{
			get { return this.hyperlinkStorage; }
		}

		static AutoUpdateFields()
		{
			AutoUpdateFields.pattern = new Regex("(\"[^\"]*\")|(0x[A-Fa-f0-9]+)|(-?\\d+\\.?\\d*)|(\\S+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		}

		public AutoUpdateFields()
		{
			this.bookmarksStorage = new Dictionary<string, Page>();
			this.fieldsStorage = new Dictionary<Field, object>();
			this.hyperlinkStorage = new Dictionary<Hyperlink, object>();
		}

		/// <summary>
		/// Maps a \* switch argument to a number style. Matching is exact and case-sensitive, which
		/// is how ROMAN and roman select upper and lower case. Any other text, or null, gives null,
		/// so the caller keeps its own style.
		/// </summary>
		private static NumberStyle? NumeralStyleFromString(string s)
		{
			string styleName = s;
			if (styleName != null)
			{
				switch (styleName)
				{
					case "Ordinal":
						{
							return new NumberStyle?(NumberStyle.Ordinal);
						}
					case "CardinalText":
						{
							return new NumberStyle?(NumberStyle.CardinalText);
						}
					case "OrdinalText":
						{
							return new NumberStyle?(NumberStyle.OrdinalText);
						}
					case "ALPHABETIC":
						{
							return new NumberStyle?(NumberStyle.UpperLetter);
						}
					case "alphabetic":
						{
							return new NumberStyle?(NumberStyle.LowerLetter);
						}
					case "ROMAN":
						{
							return new NumberStyle?(NumberStyle.UpperRoman);
						}
					case "roman":
						{
							return new NumberStyle?(NumberStyle.LowerRoman);
						}
				}
			}
			return null;
		}

		/// <summary>
		/// Turns a number into text in the given style. Styles with no case here, such as Decimal,
		/// fall back to plain ToString.
		/// </summary>
		public static string FormatNumber(int number, NumberStyle style)
		{
			string formatted;
			switch (style)
			{
				case NumberStyle.UpperLetter:
				case NumberStyle.LowerLetter:
				{
					// Letter numbering repeats one letter: the letter cycles every 26 and the
					// count of copies grows by one each cycle. Example: 28 gives 27 % 26 = 1,
					// which is letter b, and 27 / 26 + 1 = 2 copies, so bb; 3 gives c.
					string letters = string.Concat(new string((char)(97 + (number - 1) % 26), (number - 1) / 26 + 1));
					if (style == NumberStyle.UpperLetter)
					{
						letters = letters.ToUpperInvariant();
					}
					formatted = letters;
					break;
				}

				case NumberStyle.LowerRoman:
				{
					formatted = NumeralConverter.ToLowerRoman(number);
					break;
				}

				case NumberStyle.UpperRoman:
				{
					formatted = NumeralConverter.ToUpperRoman(number);
					break;
				}

				case NumberStyle.Ordinal:
				{
					formatted = NumeralConverter.ToOrdinalSuffix(number);
					break;
				}

				case NumberStyle.OrdinalText:
				{
					formatted = NumeralConverter.ToOrdinalWords(number);
					break;
				}

				case NumberStyle.CardinalText:
				{
					formatted = NumeralConverter.ToCardinalWords(number);
					break;
				}

				default:
				{
					formatted = number.ToString();
					break;
				}
			}
			return formatted;
		}

		/// <summary>
		/// Replaces a field's result with value formatted as text. A style named by a \* switch in
		/// the instruction text wins over the style argument. A \* MERGEFORMAT switch makes the new
		/// run take its format from GetCharacterFormat instead of the field's own CharacterFormat.
		/// </summary>
		public static void UpdateNumericField(Field f, int value, NumberStyle style)
		{
			int i;
			MatchCollection matchCollections;
			string instructionText = f.GetInstructionText();
			bool mergeFormat = false;
            NumberStyle? switchStyle = null;
			if (!string.IsNullOrWhiteSpace(instructionText))
			{
				matchCollections = AutoUpdateFields.pattern.Matches(instructionText);
				for (i = 0; i < matchCollections.Count; i++)
				{
					// A \* token consumes the next token as its argument. The bound check keeps a
					// trailing \* from reading past the last token.
					if (string.Equals(matchCollections[i].Value, "\\*") && i < matchCollections.Count - 1)
					{
						i++;
						if (matchCollections[i].Value.Equals("MERGEFORMAT", StringComparison.OrdinalIgnoreCase))
						{
							mergeFormat = true;
						}
						else if (!switchStyle.HasValue)
						{
							// Only the first style switch counts. Quotes are trimmed and any
							// MERGEFORMAT text is removed before the name lookup.
							switchStyle = AutoUpdateFields.NumeralStyleFromString(matchCollections[i].Value.Trim(new char[] { '\"' }).Replace("MERGEFORMAT", string.Empty));
						}
					}
				}
			}
			CharacterFormat characterFormat = (!mergeFormat ? f.CharacterFormat : f.GetCharacterFormat());
			// The old result is dropped and one run is added. The run gets a clone of the format,
			// so later edits to the run leave the source format unchanged.
			f.ResultInlines.Clear();
            Run run = new Run(f.Document, AutoUpdateFields.FormatNumber(value, switchStyle.GetValueOrDefault(style)))
            {
                 CharacterFormat = characterFormat.Clone()
            };
            f.ResultInlines.Add(run);
		}

		/// <summary>
		/// Replaces a field's result with date formatted by a picture taken from a \@ or @ switch.
		/// A \* MERGEFORMAT switch chooses the run format as it does in UpdateNumericField.
		/// </summary>
		public static void UpdateDateTimeField(Field f, DateTime date, bool convertUTC)
		{
			int i;
			string formatted;
			MatchCollection matchCollections;
			string instructionText = f.GetInstructionText();
			bool mergeFormat = false;
			string picture = null;
			if (!string.IsNullOrWhiteSpace(instructionText))
			{
				matchCollections = AutoUpdateFields.pattern.Matches(instructionText);
				for (i = 0; i < matchCollections.Count; i++)
				{
					if (string.Equals(matchCollections[i].Value, "\\*") && i < matchCollections.Count - 1)
					{
						i++;
						if (matchCollections[i].Value.Equals("MERGEFORMAT", StringComparison.OrdinalIgnoreCase))
						{
							mergeFormat = true;
						}
					}
					else if ((string.Equals(matchCollections[i].Value, "\\@") || string.Equals(matchCollections[i].Value, "@")) && i < matchCollections.Count - 1)
					{
						i++;
						picture = matchCollections[i].Value.Trim(new char[] { '\"' });
					}
				}
			}
			CultureInfo cultureInfo;
			CharacterFormat characterFormat = (!mergeFormat ? f.CharacterFormat : f.GetCharacterFormat());
			f.ResultInlines.Clear();
			if (!string.IsNullOrWhiteSpace(picture))
			{
				// The am/pm marker in either case is rewritten to the .NET tt specifier, so h:mm
				// am/pm becomes h:mm tt.
				picture = picture.Replace("am/pm", "tt");
				picture = picture.Replace("AM/PM", "tt");
			}
			formatted = string.Empty;
			// The culture starts as the field's language, or en-US. Each instruction run that has
			// a language then overrides it, so the last such run wins.
			cultureInfo = f.CharacterFormat.Language ?? new CultureInfo("en-US");
			foreach (Inline instructionInline in f.InstructionInlines)
			{
				if (!(instructionInline is Run) || (instructionInline as Run).CharacterFormat.Language == null)
				{
					continue;
				}
				cultureInfo = (instructionInline as Run).CharacterFormat.Language;
			}
			try
			{
				if (string.IsNullOrWhiteSpace(picture))
				{
					// Without a picture a default pattern is used, and the pattern differs by
					// convertUTC.
					picture = (convertUTC ? "dddd, MMMM dd, yyyy hh:mm:ss tt" : "dddd, MMMM yyyy");
				}
				formatted = (convertUTC ? date.ToString(picture, cultureInfo) : date.ToString(picture, cultureInfo));
			}
			catch
			{
				// Any exception while formatting falls back to the date's default ToString.
				formatted = date.ToString();
			}
            Run run = new Run(f.Document, formatted)
            {
                CharacterFormat = characterFormat.Clone()
            };
            f.ResultInlines.Add(run);
		}

		/// <summary>
		/// Replaces the result with the given text in one run. Only \* MERGEFORMAT is read from the
		/// instruction.
		/// </summary>
		public static void UpdateTextField(Field f, string text)
		{
			int i;
			MatchCollection matchCollections;
			string instructionText = f.GetInstructionText();
			bool mergeFormat = false;
			if (!string.IsNullOrWhiteSpace(instructionText))
			{
				matchCollections = AutoUpdateFields.pattern.Matches(instructionText);
				for (i = 0; i < matchCollections.Count; i++)
				{
					if (string.Equals(matchCollections[i].Value, "\\*") && i < matchCollections.Count - 1)
					{
						i++;
						if (matchCollections[i].Value.Equals("MERGEFORMAT", StringComparison.OrdinalIgnoreCase))
						{
							mergeFormat = true;
						}
					}
				}
			}
			CharacterFormat characterFormat = (!mergeFormat ? f.CharacterFormat : f.GetCharacterFormat());
			f.ResultInlines.Clear();
            Run run = new Run(f.Document, text)
			{
				CharacterFormat = characterFormat.Clone()
			};
			f.ResultInlines.Add(run);
		}

		/// <summary>
		/// Builds a symbol result from the instruction: \f names the font, \s sets the size, and
		/// any other token that parses as an int becomes the character code, with the last one
		/// winning. Example: 183 \f "Symbol" \s 10 gives code 183, font Symbol and size 10, because
		/// \s consumes the 10. Hex tokens such as 0xB7 don't parse as int and are ignored.
		/// </summary>
		public static void UpdateSymbolField(Field f)
		{
			int i;
			MatchCollection matchCollections;
			Run run;
			int startIndex;
			string instructionText = f.GetInstructionText();
			if (!string.IsNullOrWhiteSpace(instructionText))
			{
				bool mergeFormat = false;
				string fontName = string.Empty;
				startIndex = 0;
				double fontSize = 0;
				bool hasFontSize = false;
				matchCollections = AutoUpdateFields.pattern.Matches(instructionText);
				for (i = 0; i < matchCollections.Count; i++)
				{
					if (string.Equals(matchCollections[i].Value, "\\*") && i < matchCollections.Count - 1)
					{
						i++;
						if (matchCollections[i].Value.Equals("MERGEFORMAT", StringComparison.OrdinalIgnoreCase))
						{
							mergeFormat = true;
						}
					}
					else if (matchCollections[i].Value == "\\f" && i < matchCollections.Count - 1)
					{
						i++;
						fontName = matchCollections[i].Value.Trim(new char[] { '\"' });
					}
					else if (matchCollections[i].Value == "\\s" && i < matchCollections.Count - 1)
					{
						i++;
						// If the size fails to parse, fontSize is left at 0, and that 0 becomes the run
						// size.
						double.TryParse(matchCollections[i].Value, out fontSize);
						hasFontSize = true;
					}
					else
					{
						int code;
						if (int.TryParse(matchCollections[i].Value, out code))
						{
							startIndex = code;
						}
					}
				}
				// A code below 32 leaves the existing result untouched, as does an empty
				// instruction.
				if (startIndex >= 32)
				{
					CharacterFormat characterFormat = (!mergeFormat ? f.CharacterFormat : f.GetCharacterFormat());
					f.ResultInlines.Clear();
                    run = new Run(f.Document, (char)startIndex);
					run.CharacterFormat = characterFormat.Clone();
					run.CharacterFormat.FontName = fontName;
					if (hasFontSize)
					{
						run.CharacterFormat.Size = fontSize;
					}
					f.ResultInlines.Add(run);
				}
			}
		}

		/// <summary>
		/// Sets a page-reference field to the number of the page its bookmark landed on. Tokens
		/// equal to mergeformat in any case are skipped, \* takes the next token as a style, and
		/// the first other token becomes the bookmark name.
		/// </summary>
		private void UpdateRefField(Field f)
		{
			int i;
			MatchCollection matchCollections;
			string bookmarkName;
			string instructionText = f.GetInstructionText();
			Page item;
			Run run;
			Run run1;
			NumberStyle? switchStyle = null;
			bookmarkName = string.Empty;
			if (!string.IsNullOrWhiteSpace(instructionText))
			{
				matchCollections = AutoUpdateFields.pattern.Matches(instructionText);
				for (i = 0; i < matchCollections.Count; i++)
				{
					if (!string.Equals(matchCollections[i].Value.ToLower(), "mergeformat") && !string.Equals(matchCollections[i].Value.ToLower(), "* mergeformat"))
					{
						if (string.Equals(matchCollections[i].Value, "\\*") && i < matchCollections.Count - 1)
						{
							i++;
							if (!switchStyle.HasValue)
							{
								switchStyle = AutoUpdateFields.NumeralStyleFromString(matchCollections[i].Value.Trim(new char[] { '\"' }).Replace("MERGEFORMAT", string.Empty));
							}
						}
						else if (string.IsNullOrWhiteSpace(bookmarkName))
						{
							bookmarkName = matchCollections[i].Value.Trim(new char[] { '\"' }).Replace("MERGEFORMAT", string.Empty);
						}
					}
				}
			}
			// When the name is missing or is not a known bookmark, a result that already holds
			// visible text is kept. Otherwise the result is replaced by a single ? run.
			if (string.IsNullOrWhiteSpace(bookmarkName) || !this.bookmarksStorage.TryGetValue(bookmarkName, out item))
			{
				if (!f.ResultInlines.Any<Inline>((Inline el) => {
                    if (el is Run)
                    {
                        return !string.IsNullOrWhiteSpace((el as Run).Text);
                    }
                    return false;
                }))
				{
					f.ResultInlines.Clear();
                    run1 = new Run(f.Document, "?")
                    {
                        CharacterFormat = f.CharacterFormat.Clone()
                    };
                    f.ResultInlines.Add(run1);
					return;
				}
			}
			else
			{
				// The page's own number style is used, with None treated as Decimal, unless a \*
				// switch named a style.
				NumberStyle numberStyle = (item.PageSetup.PageNumberStyle == NumberStyle.None ? NumberStyle.Decimal : item.PageSetup.PageNumberStyle);
				f.ResultInlines.Clear();
                run = new Run(f.Document, AutoUpdateFields.FormatNumber(item.PageNumber, switchStyle.GetValueOrDefault(numberStyle)))
				{
					CharacterFormat = f.CharacterFormat.Clone()
				};
				f.ResultInlines.Add(run);
			}
		}

		/// <summary>
		/// Call this after Bookmarks holds the final pages, since both hyperlink indices and field
		/// values are read against paginator.Pages.
		/// </summary>
		public void Update(Paginator paginator)
		{
			Page section;
			int sectionPages;
			foreach (KeyValuePair<Hyperlink, object> keyValuePair in this.hyperlinkStorage)
			{
				Page page;
				Hyperlink key = keyValuePair.Key;
				if (this.bookmarksStorage.TryGetValue(key.Address, out page))
				{
					// The page index is 1-based: the count of pages before the bookmark's page
					// plus one, so a bookmark on the third page gives 3.
					key.PageIndex = paginator.Pages.TakeWhile<Page>((Page p) => p != page).Count<Page>() + 1;
				}
			}
			// Counted once and shared by every NumPages field.
			int pageCount = paginator.Pages.Count<Page>();
			foreach (KeyValuePair<Field, object> keyValuePair1 in this.fieldsStorage)
			{
				Field key1 = keyValuePair1.Key;
				switch (key1.FieldType)
				{
					case FieldType.PageRef:
					{
						this.UpdateRefField(key1);
						continue;
					}

					case FieldType.NumPages:
					{
						AutoUpdateFields.UpdateNumericField(key1, pageCount, NumberStyle.Decimal);
						continue;
					}

					case FieldType.SectionPages:
					{
						// Counts the run of consecutive pages that hold a frame of this section:
						// the first page with one, then each NextSibling while it still has one. A
						// section on pages 4 to 6 gives 3; a section found on no page gives 0.
						Section value = (Section)keyValuePair1.Value;
						sectionPages = 0;
						section = paginator.Pages.FirstOrDefault<Page>((Page p) => p.ChildFrames.Any((FrameBase f) => f.ParentElement == value));
						if (section != null)
						{
							sectionPages++;
							section = section.NextSibling as Page;
							while (section != null && section.ChildFrames.FirstOrDefault<FrameBase>((FrameBase p) => p.ParentElement == value) != null)
							{
								sectionPages++;
								section = section.NextSibling as Page;
							}
						}
						AutoUpdateFields.UpdateNumericField(key1, sectionPages, NumberStyle.Decimal);
						continue;
					}

					// Other field types are left as they are.
					default:
					{
						continue;
					}
				}
			}
		}
	}
}
