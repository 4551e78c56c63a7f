/*
 * Turns a document model into RTF text by appending to one shared StringBuilder. Low-level helpers
 * write escaped text, hex bytes and control words, and they record whether the last token was a
 * control word so that following text is separated by a space. The font, color and stylesheet
 * lookups give out a number the first time a key is requested and return the same number after
 * that. The table, row and cell writers turn formatting properties into runs of control words,
 * converting point lengths to twips. Their isStyle flag chooses between the word set for a style
 * definition and the word set for an actual table or cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PrivovanSoft.Document;

internal sealed partial class RtfDocumentWriter : RtfWriterBase
{
	private DocumentCore document;
	private RtfSaveOptions saveOptions;
	/// <summary>
	/// Output buffer that every Append helper writes into. The constructor leaves it null, so it
	/// must be assigned before any helper is called.
	/// </summary>
	private StringBuilder currentBuilder;
	/// <summary>
	/// True when the last thing appended was a control word. AppendUnicodeChars and
	/// AppendAsciiChars read it so that a space separates the word from the first text character.
	/// The direct builder appends inside their loops and AppendHexBytes leave it unchanged.
	/// </summary>
	private bool lastWasControlWord;
	/// <summary>
	/// Maps a font name to a zero-based number. GetFontIndex fills it in the order fonts are first
	/// requested.
	/// </summary>
	private Dictionary<string, int> fontIndices;
	/// <summary>
	/// Maps a color to a number starting at 1. GetColorIndex keeps 0 for automatic and empty
	/// colors, so those colors are never stored here.
	/// </summary>
	private Dictionary<Color, int> colorIndices;
	/// <summary>
	/// Keyed by Style object. AppendTableFormat reads it with the indexer, so a table's style must
	/// already be registered here.
	/// </summary>
	private Dictionary<Style, int> styleIndices;
	private List<ListFormat> listFormats;
	/// <summary>
	/// Maps a style name to a number starting at 1, filled by GetStylesheetIndex. It is separate
	/// from styleIndices, which is keyed by Style object.
	/// </summary>
	private Dictionary<string, int> styleIndices2;
	private RevisionGroup openMoveGroup;
	private Dictionary<RevisionGroup, string> revisionGroupNames;
	private Dictionary<Comment, int> commentIndices;

	public RtfDocumentWriter()
	{
		// Registers the code-pages provider so that Encoding.GetEncoding can return legacy Windows
		// code pages, which .NET Core does not provide by default.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

		lastWasControlWord = false;
		fontIndices = new Dictionary<string, int>();
		styleIndices2 = new Dictionary<string, int>();
		colorIndices = new Dictionary<Color, int>();
		styleIndices = new Dictionary<Style, int>();
		listFormats = new List<ListFormat>();

		revisionGroupNames = new Dictionary<RevisionGroup, string>();
		commentIndices = new Dictionary<Comment, int>();
	}
	
	/// <summary>
	/// Maps a nibble to a lowercase hex digit. Only 0 to 15 give a valid digit, which is why every
	/// caller masks with &amp; 15 first.
	/// </summary>
	public static char HexDigit(int value)
	{
		// Values under 10 are offset to '0' (48) and the rest to 'a' (97 − 10 = 87). For example,
		// 11 + 87 = 98, which is 'b'.
		return (char)(value + (value < 10 ? 48 : 87));
	}

	/// <summary>
	/// Writes CR LF and clears the control-word flag, because the line break already ends any
	/// control word before it.
	/// </summary>
	private void AppendNewLine()
	{
		lastWasControlWord = false;

		currentBuilder.Append('\r');
		currentBuilder.Append('\n');
	}

	private void AppendChar(char value)
	{
		lastWasControlWord = false;

		currentBuilder.Append(value);
	}

	/// <summary>
	/// Writes a backslash, an apostrophe and two hex digits. For example, 0xE9 becomes \'e9. Only
	/// bits 0 to 7 of value reach the output, because of the &gt;&gt; 4 &amp; 15 and &amp; 15
	/// masks.
	/// </summary>
	private void AppendHexByte(int value)
	{
		lastWasControlWord = false;

		currentBuilder.Append('\\');
		currentBuilder.Append('\'');
		currentBuilder.Append(HexDigit(value >> 4 & 15));
		currentBuilder.Append(HexDigit(value & 15));
	}

	/// <summary>
	/// Writes only the backslash and the word, with no delimiter. Separating it from later text is
	/// left to the flag.
	/// </summary>
	private void AppendControlWord(string word)
	{
		lastWasControlWord = true;
		
		currentBuilder.Append('\\');
		currentBuilder.Append(word);
	}

	/// <summary>
	/// Appends the word followed by 1 for true or 0 for false.
	/// </summary>
	private void AppendControlWordFlag(string word, bool value)
	{
		lastWasControlWord = true;

		currentBuilder.Append('\\');
		currentBuilder.Append(word);
		currentBuilder.Append(value ? '1' : '0');
	}

	private void AppendControlWordValue(string word, int value)
	{
		lastWasControlWord = true;

		currentBuilder.Append('\\');
		currentBuilder.Append(word);
		currentBuilder.Append(value.ToString());
	}
	
	/// <summary>
	/// Writes the word followed by value converted to whole twips. The (int) cast truncates toward
	/// zero.
	/// </summary>
	private void AppendControlWordLength(string word, double value, LengthUnit unit)
	{
		lastWasControlWord = true;

		currentBuilder.Append('\\');
		currentBuilder.Append(word);
		
		// For example, 1.5 pt becomes 30 twips at 20 twips per point, and 0.04 pt (0.8 twips)
		// becomes 0.
		int twips = (int)LengthUnitConverter.Convert(value, unit, LengthUnit.Twip);

		currentBuilder.Append(twips);
	}

	/// <summary>
	/// Escapes each character by its range. Printable ASCII is written as is, with backslash and
	/// braces escaped. Codes up to 0xFF, including control characters below space, become \'hh.
	/// Anything higher becomes a numeric control word followed by '?'. Empty input writes nothing,
	/// not even the separating space.
	/// </summary>
	private void AppendUnicodeChars(char[] chars)
	{
		if (chars.Length == 0)
		{
			return;
		}

		if (lastWasControlWord)
		{
			// A space ends the earlier control word. Without it, leading letters or digits of the
			// text would be read as part of that word.
			AppendChar(' ');
		}
		
		for (var i = 0; i < chars.Length; i++)
		{
			var ch = chars[i];

			if (ch >= ' ' && ch < '\u0080')
			{
				// Backslash and braces are structural in RTF, so a backslash is placed before
				// them.
				if (ch == '\\' || ch == '{' || ch == '}')
				{
					currentBuilder.Append('\\');
				}

				currentBuilder.Append(ch);
			}
			else if (ch <= '\u00FF')
			{
				// This branch takes codes 0x00 to 0x1F and 0x80 to 0xFF. For example, tab (9)
				// becomes \'09 and 'é' (0xE9) becomes \'e9.
				AppendHexByte(ch);
			}
			else
			{
				AppendControlWordValue(StringTable.Z(-1806730466), ch > '\u7FFF' ? ch - 65536 : ch);
				AppendChar('?');
			}
		}
	}

	/// <summary>
	/// Null text throws at ToCharArray, and an empty string writes nothing.
	/// </summary>
	private void AppendText(string text)
	{
		AppendUnicodeChars(text.ToCharArray());
	}

	private void AppendAsciiChars(char[] chars)
	{
		if (chars.Length == 0)
		{
			return;
		}

		if (lastWasControlWord)
		{
			AppendChar(' ');
		}
		
		for (var i = 0; i < chars.Length; i++)
		{
			var ch = chars[i];
			if (ch >= '\u0080' || ch < ' ' || ch == '\\' || ch == '{' || ch == '}')
			{
				AppendHexByte(ch);
			}
			else
			{
				currentBuilder.Append((char)ch);
			}
		}
	}

	private void AppendAsciiText(string text)
	{
		AppendAsciiChars(text.ToCharArray());
	}

	/// <summary>
	/// Writes two bare lowercase hex digits per byte, with no backslash prefix. For example, {0x0A,
	/// 0xFF} gives "0aff". Neither the separator check nor the control-word flag is touched.
	/// </summary>
	private void AppendHexBytes(byte[] bytes)
	{
		for (var i = 0; i < bytes.Length; i++)
		{
			currentBuilder.Append(HexDigit(bytes[i] >> 4 & 15));
			currentBuilder.Append(HexDigit(bytes[i] & 15));
		}
	}

	/// <summary>
	/// Returns a zero-based number by first request. For example, requesting fonts "A", "B" and
	/// then "A" again returns 0, 1 and 0.
	/// </summary>
	private int GetFontIndex(string fontName)
	{
		int num;
		if (!fontIndices.TryGetValue(fontName, out num))
		{
			num = fontIndices.Count;
			fontIndices[fontName] = num;
		}
		
		return num;
	}

	/// <summary>
	/// Colors that are automatic or empty always map to 0 and are not stored. Other colors get
	/// Count + 1, so the first real color is 1, the next new one is 2, and repeats return their
	/// stored number.
	/// </summary>
	private int GetColorIndex(Color color)
	{
		if (color.IsAuto || color.IsEmpty)
		{
			return 0;
		}

		int num;
		if (!colorIndices.TryGetValue(color, out num))
		{
			num = colorIndices.Count + 1;
			colorIndices[color] = num;
		}
		
		return num;
	}

	/// <summary>
	/// Numbering starts at 1 and names are compared by the dictionary's default ordinal comparer.
	/// For example, requesting "Heading" twice returns 1 both times.
	/// </summary>
	private int GetStylesheetIndex(string name)
	{
		int num;
		if (!styleIndices2.TryGetValue(name, out num))
		{
			num = styleIndices2.Count + 1;
			styleIndices2[name] = num;
		}
		
		return num;
	}

	/// <summary>
	/// Writes the control word for the border's style, then its width, color and spacing. Any style
	/// not listed in the switch emits no style word, but the width, color and spacing words still
	/// follow.
	/// </summary>
	private void AppendBorder(SingleBorder border)
	{
		switch (border.Style)
		{
			case BorderStyle.Nil:
			{
				AppendControlWord(StringTable.Z(-1806948920));
				break;
			}
			case BorderStyle.None:
			{
				AppendControlWord(StringTable.Z(-1806949248));
				break;
			}
			case BorderStyle.Single:
			{
				AppendControlWord(StringTable.Z(-1806949076));
				break;
			}

			case BorderStyle.Double:
			{
				AppendControlWord(StringTable.Z(-1806949101));
				break;
			}

			case BorderStyle.Triple:
			{
				AppendControlWord(StringTable.Z(-1806949152));
				break;
			}

			case BorderStyle.Dotted:
			{
				AppendControlWord(StringTable.Z(-1806949114));
				break;
			}

			case BorderStyle.Dashed:
			{
				AppendControlWord(StringTable.Z(-1806949000));
				break;
			}

			case BorderStyle.DotDash:
			{
				AppendControlWord(StringTable.Z(-1806949032));
				break;
			}

			case BorderStyle.DotDotDash:
			{
				AppendControlWord(StringTable.Z(-1806949194));
				break;
			}

			// DashDotStroked emits the same word as DotDash.
			case BorderStyle.DashDotStroked:
			{
				AppendControlWord(StringTable.Z(-1806949032));
				break;
			}

			// DashSmallGap emits the same word as Dashed.
			case BorderStyle.DashSmallGap:
			{
				AppendControlWord(StringTable.Z(-1806949000));
				break;
			}

			case BorderStyle.Inset:
			{
				AppendControlWord(StringTable.Z(-1806949232));
				break;
			}

			case BorderStyle.Outset:
			{
				AppendControlWord(StringTable.Z(-1806949135));
				break;
			}

			case BorderStyle.Thick:
			{
				AppendControlWord(StringTable.Z(-1806949088));
				break;
			}

			case BorderStyle.ThickThinLargeGap:
			{
				AppendControlWord(StringTable.Z(-1806949275));
				break;
			}

			case BorderStyle.ThickThinMediumGap:
			{
				AppendControlWord(StringTable.Z(-1806949350));
				break;
			}

			case BorderStyle.ThickThinSmallGap:
			{
				AppendControlWord(StringTable.Z(-1806949169));
				break;
			}

			case BorderStyle.ThinThickLargeGap:
			{
				AppendControlWord(StringTable.Z(-1806949292));
				break;
			}

			case BorderStyle.ThinThickMediumGap:
			{
				AppendControlWord(StringTable.Z(-1806949367));
				break;
			}

			case BorderStyle.ThinThickSmallGap:
			{
				AppendControlWord(StringTable.Z(-1806949314));
				break;
			}

			case BorderStyle.ThinThickThinLargeGap:
			{
				AppendControlWord(StringTable.Z(-1806949309));
				break;
			}

			case BorderStyle.ThinThickThinMediumGap:
			{
				AppendControlWord(StringTable.Z(-1806949256));
				break;
			}

			case BorderStyle.ThinThickThinSmallGap:
			{
				AppendControlWord(StringTable.Z(-1806949331));
				break;
			}

			case BorderStyle.Emboss3D:
			{
				AppendControlWord(StringTable.Z(-1806948464));
				break;
			}

			case BorderStyle.Engrave3D:
			{
				AppendControlWord(StringTable.Z(-1806948353));
				break;
			}

			case BorderStyle.Wave:
			{
				AppendControlWord(StringTable.Z(-1806948432));

				break;
			}
			case BorderStyle.DoubleWave:
			{
				AppendControlWord(StringTable.Z(-1806948447));
				break;
			}
		}

		// Width is in points and is written in twips. A zero or negative width emits nothing.
		if (border.Width > 0)
		{
			AppendControlWordLength(StringTable.Z(-1806948384), border.Width, LengthUnit.Point);
		}

		// An automatic color is not empty, so it reaches this line and is written as index 0
		// through GetColorIndex.
		if (!border.Color.IsEmpty)
		{
			AppendControlWordValue(StringTable.Z(-1806948371), GetColorIndex(border.Color));
		}

		if (border.Spacing > 0)
		{
			AppendControlWordLength(StringTable.Z(-1806948396), border.Spacing, LengthUnit.Point);
		}
	}

	/// <summary>
	/// Writes table-level words: style, alignment, shading, default padding and spacing, and
	/// preferred width. When isStyle is false it also writes autofit, the look options and floating
	/// position. Borders follow, and then, for styles only, band sizes.
	/// </summary>
	private void AppendTableFormat(PrivovanSoft.Document.Tables.TableFormat tableFormat, bool isStyle)
	{
		var format = tableFormat;
		if (format.Style != null)
		{
			// The indexer throws KeyNotFoundException if the style was not added to styleIndices
			// before this call.
			AppendControlWordValue(StringTable.Z(-1806949496), styleIndices[format.Style]);
		}

		var alignment = tableFormat.Alignment;
		// Only Center and Right emit a word. Left and any other value emit nothing.
		switch (alignment)
		{
			case HorizontalAlignment.Center:
			{
				AppendControlWord(StringTable.Z(-1806949774));
				break;
			}
			case HorizontalAlignment.Right:
			{
				AppendControlWord(StringTable.Z(-1806949785));
				break;
			}
		}

		var backgroundColor = tableFormat.BackgroundColor;
		if (!backgroundColor.IsEmpty)
		{
			AppendControlWordValue(StringTable.Z(-1806949812), GetColorIndex(backgroundColor));
		}

		var padding = tableFormat.DefaultCellPadding;
		// Each non-zero side writes a unit word with value 3, then the length in twips. The unit
		// comes before the length here, the reverse of the order in AppendTableCellFormat.
		if (padding.Left != 0)
		{
			AppendControlWordValue(StringTable.Z(-1806949931), 3);
			AppendControlWordLength(StringTable.Z(-1806950118), padding.Left, LengthUnit.Point);
		}

		if (padding.Top != 0)
		{
			AppendControlWordValue(StringTable.Z(-1806950089), 3);
			AppendControlWordLength(StringTable.Z(-1806950018), padding.Top, LengthUnit.Point);
		}

		if (padding.Right != 0)
		{
			AppendControlWordValue(StringTable.Z(-1806949946), 3);
			AppendControlWordLength(StringTable.Z(-1806950132), padding.Right, LengthUnit.Point);
		}

		if (padding.Bottom != 0)
		{
			AppendControlWordValue(StringTable.Z(-1806949916), 3);
			AppendControlWordLength(StringTable.Z(-1806950104), padding.Bottom, LengthUnit.Point);
		}

		var defaultCellSpacing = tableFormat.DefaultCellSpacing;
		// A single spacing value is used for all four sides: four unit words set to 3, then four
		// twip lengths. A null value or 0 skips all of this.
		if (defaultCellSpacing.HasValue && defaultCellSpacing.Value != 0d)
		{
			AppendControlWordValue(StringTable.Z(-1806950226), 3);
			AppendControlWordValue(StringTable.Z(-1806950254), 3);
			AppendControlWordValue(StringTable.Z(-1806950240), 3);
			AppendControlWordValue(StringTable.Z(-1806950212), 3);
			AppendControlWordLength(StringTable.Z(-1806950045), defaultCellSpacing.Value, LengthUnit.Point);
			AppendControlWordLength(StringTable.Z(-1806950071), defaultCellSpacing.Value, LengthUnit.Point);
			AppendControlWordLength(StringTable.Z(-1806950058), defaultCellSpacing.Value, LengthUnit.Point);
			AppendControlWordLength(StringTable.Z(-1806950032), defaultCellSpacing.Value, LengthUnit.Point);
		}

		var preferredWidth = tableFormat.PreferredWidth;
		var unit = preferredWidth.Unit;
		// Width type code: 3 for a point width written in twips, 2 for a percentage written in
		// fiftieths, and 1 with no value for every other unit.
		if (unit != PrivovanSoft.Document.Tables.TableWidthUnit.Point)
		{
			if (unit != PrivovanSoft.Document.Tables.TableWidthUnit.Percentage)
			{
				AppendControlWordValue(StringTable.Z(-1806949962), 1);
			}
			else
			{
				AppendControlWordValue(StringTable.Z(-1806949962), 2);
				// For example, 100% becomes 5000 and 25.5% becomes 1275, truncated by the int
				// cast.
				AppendControlWordValue(StringTable.Z(-1806949979), (int)(preferredWidth.Value * 50));
			}
		}
		else
		{
			AppendControlWordValue(StringTable.Z(-1806949962), 3);
			AppendControlWordLength(StringTable.Z(-1806949979), preferredWidth.Value, LengthUnit.Point);
		}

		// Autofit, look options and floating position are written only for a real table, never for
		// a style definition.
		if (!isStyle)
		{
			if (tableFormat.AutomaticallyResizeToFitContents)
			{
				AppendControlWordValue(StringTable.Z(-1806949796), 1);
			}

			var styleOptions = tableFormat.StyleOptions;
			if ((styleOptions & PrivovanSoft.Document.Tables.TableStyleOptions.FirstRow) == PrivovanSoft.Document.Tables.TableStyleOptions.FirstRow)
			{
				AppendControlWord(StringTable.Z(-1806948930));
			}

			if ((styleOptions & PrivovanSoft.Document.Tables.TableStyleOptions.LastRow) == PrivovanSoft.Document.Tables.TableStyleOptions.LastRow)
			{
				AppendControlWord(StringTable.Z(-1806948949));
			}

			if ((styleOptions & PrivovanSoft.Document.Tables.TableStyleOptions.FirstColumn) == PrivovanSoft.Document.Tables.TableStyleOptions.FirstColumn)
			{
				AppendControlWord(StringTable.Z(-1806948968));
			}

			if ((styleOptions & PrivovanSoft.Document.Tables.TableStyleOptions.LastColumn) == PrivovanSoft.Document.Tables.TableStyleOptions.LastColumn)
			{
				AppendControlWord(StringTable.Z(-1806948987));
			}

			// The check is inverted: a word is written when banded rows are turned off, not when
			// they are on. The banded-columns check below works the same way.
			if ((styleOptions & PrivovanSoft.Document.Tables.TableStyleOptions.BandedRows) != PrivovanSoft.Document.Tables.TableStyleOptions.BandedRows)
			{
				AppendControlWord(StringTable.Z(-1806948878));
			}

			if ((styleOptions & PrivovanSoft.Document.Tables.TableStyleOptions.BandedColumns) != PrivovanSoft.Document.Tables.TableStyleOptions.BandedColumns)
			{
				AppendControlWord(StringTable.Z(-1806948899));
			}

			// Floating position is written only when Z() on the format returns a Table whose
			// Positioning is floating.
			if (((Format)tableFormat).Z() is PrivovanSoft.Document.Tables.Table && (((Format)tableFormat).Z() as PrivovanSoft.Document.Tables.Table).Positioning.IsFloating)
			{
				PrivovanSoft.Document.Tables.FloatingTablePositioning positioning = (((Format)tableFormat).Z() as PrivovanSoft.Document.Tables.Table).Positioning;
				Padding distanceFromText = positioning.DistanceFromText;
				// Distances from the surrounding text are always written for a floating table,
				// even when they are zero, and the order is left, top, right, bottom.
				AppendControlWordLength(StringTable.Z(-1806949407), distanceFromText.Left, LengthUnit.Point);
				AppendControlWordLength(StringTable.Z(-1806949574), distanceFromText.Top, LengthUnit.Point);
				AppendControlWordLength(StringTable.Z(-1806949426), distanceFromText.Right, LengthUnit.Point);
				AppendControlWordLength(StringTable.Z(-1806949592), distanceFromText.Bottom, LengthUnit.Point);
				var horizontalPosition = positioning.HorizontalPosition;
				var relativeTo = horizontalPosition.RelativeTo;
				// Only the Margin and Page anchors emit a word. Other anchors leave the reference
				// to the reader's default.
				switch (relativeTo)
				{
					case HorizontalPositionAnchor.Margin:
					{
						AppendControlWord(StringTable.Z(-1806949626));
						break;
					}
					case HorizontalPositionAnchor.Page:
					{
						AppendControlWord(StringTable.Z(-1806949511));
						break;
					}
				}

				horizontalPosition = positioning.HorizontalPosition;
				HorizontalPositionType horizontalPositionType = horizontalPosition.PositionType;
				switch (horizontalPositionType)
				{
					case HorizontalPositionType.Absolute:
					{
						horizontalPosition = positioning.HorizontalPosition;
						// A negative offset uses a separate word and writes the absolute value.
						// For example, −36 pt is written as 720 under the negative-offset word,
						// and +36 pt as 720 under the other word.
						if (horizontalPosition.Value < 0)
						{
							string point = StringTable.Z(-1806949523);
							horizontalPosition = positioning.HorizontalPosition;
							AppendControlWordLength(point, -horizontalPosition.Value, LengthUnit.Point);
						}
						else
						{
							string point1 = StringTable.Z(-1806949538);
							horizontalPosition = positioning.HorizontalPosition;
							AppendControlWordLength(point1, horizontalPosition.Value, LengthUnit.Point);
						}

						break;
					}
					case HorizontalPositionType.Center:
					{
						AppendControlWord(StringTable.Z(-1806949550));
						break;
					}
					case HorizontalPositionType.Inside:
					{
						AppendControlWord(StringTable.Z(-1806949563));
						break;
					}
					case HorizontalPositionType.Left:
					{
						AppendControlWord(StringTable.Z(-1806949704));
						break;
					}
					case HorizontalPositionType.Outside:
					{
						AppendControlWord(StringTable.Z(-1806949717));
						break;
					}
					case HorizontalPositionType.Right:
					{
						AppendControlWord(StringTable.Z(-1806949730));
						break;
					}
				}

				var verticalPosition = positioning.VerticalPosition;
				var verticalPositionAnchor = verticalPosition.RelativeTo;
				// Only the Page and Paragraph anchors emit a word.
				switch (verticalPositionAnchor)
				{
					case VerticalPositionAnchor.Page:
					{
						AppendControlWord(StringTable.Z(-1806949642));
						break;
					}
					case VerticalPositionAnchor.Paragraph:
					{
						AppendControlWord(StringTable.Z(-1806949756));
						break;
					}
				}

				verticalPosition = positioning.VerticalPosition;
				VerticalPositionType verticalPositionType = verticalPosition.PositionType;
				switch (verticalPositionType)
				{
					case VerticalPositionType.Absolute:
					{
						verticalPosition = positioning.VerticalPosition;
						// Negative vertical offsets are split in the same way as the horizontal
						// ones above.
						if (verticalPosition.Value < 0)
						{
							string point2 = StringTable.Z(-1806949654);
							verticalPosition = positioning.VerticalPosition;
							AppendControlWordLength(point2, -verticalPosition.Value, LengthUnit.Point);
						}
						else
						{
							string point3 = StringTable.Z(-1806949669);
							verticalPosition = positioning.VerticalPosition;
							AppendControlWordLength(point3, verticalPosition.Value, LengthUnit.Point);
						}

						break;
					}
					case VerticalPositionType.Bottom:
					{
						AppendControlWord(StringTable.Z(-1806949681));
						break;
					}
					case VerticalPositionType.Center:
					{
						AppendControlWord(StringTable.Z(-1806949694));
						break;
					}
					case VerticalPositionType.Inside:
					{
						AppendControlWord(StringTable.Z(-1806949849));
						break;
					}
					case VerticalPositionType.Outside:
					{
						AppendControlWord(StringTable.Z(-1806949863));
						break;
					}
					case VerticalPositionType.Top:
					{
						AppendControlWord(StringTable.Z(-1806949878));
						break;
					}
				}
			}
		}

		// Border types with no value, or with style Nil, are skipped completely. Types not covered
		// by the switch reach the default case.
		foreach (var supportedBorderType in tableFormat.Borders.SupportedBorderTypes)
		{
			var borderType = tableFormat.Borders.u(supportedBorderType);
			if (!borderType.HasValue)
			{
				continue;
			}

			var value = borderType.Value;
			if (value.Style == BorderStyle.Nil) {
				continue;
			}
			switch (supportedBorderType)
			{
				case PrivovanSoft.Document.SingleBorderType.Top:
				{
					AppendControlWord(StringTable.Z(-1806948562));
					break;
				}

				case PrivovanSoft.Document.SingleBorderType.Bottom:
				{
					AppendControlWord(StringTable.Z(-1806948590));
					break;
				}

				case PrivovanSoft.Document.SingleBorderType.Left:
				{
					AppendControlWord(StringTable.Z(-1806948548));
					break;
				}

				case PrivovanSoft.Document.SingleBorderType.Right:
				{
					AppendControlWord(StringTable.Z(-1806948576));
					break;
				}

				case PrivovanSoft.Document.SingleBorderType.InsideHorizontal:
				{
					AppendControlWord(StringTable.Z(-1806948604));
					break;
				}

				case PrivovanSoft.Document.SingleBorderType.InsideVertical:
				{
					AppendControlWord(StringTable.Z(-1806948490));
					break;
				}

				default:
				{
					// Inside a switch, continue moves on to the next foreach item, so no style
					// words are written for this border.
					continue;
				}
			}
			var value2 = borderType.Value;
			// None writes one fixed word instead of AppendBorder. Any other style writes its full
			// word set.
			if (value2.Style != BorderStyle.None)
			{
				AppendBorder(borderType.Value);
			}
			else
			{
				AppendControlWord(StringTable.Z(-1806949062));
			}
		}

		// Band sizes are written only for style definitions, and they are written even when their
		// value is 0.
		if (isStyle)
		{
			AppendControlWordValue(StringTable.Z(-1806950156), tableFormat.ColumnBandSize);
			AppendControlWordValue(StringTable.Z(-1806950268), tableFormat.RowBandSize);
		}
	}

	/// <summary>
	/// Writes the no-break word when rows may not break across pages, then the row height, then the
	/// repeat-header word.
	/// </summary>
	private void AppendTableRowFormat(PrivovanSoft.Document.Tables.TableRowFormat rowFormat)
	{
		if (!rowFormat.AllowBreakAcrossPages)
		{
			AppendControlWord(StringTable.Z(-1806949891));
		}

		var height = rowFormat.Height;
		// Both rules use the same word. AtLeast writes a positive value and Exact a negative one.
		// For example, Exact 12 pt gives −240, while Auto and other rules write nothing.
		switch (height.Rule)
		{
			case HeightRule.AtLeast:
			{
				AppendControlWordLength(StringTable.Z(-1806949994), height.Value, LengthUnit.Point);
				break;
			}
			case HeightRule.Exact:
			{
				AppendControlWordLength(StringTable.Z(-1806949994), -height.Value, LengthUnit.Point);
				break;
			}
		}

		if (rowFormat.RepeatOnEachPage)
		{
			AppendControlWord(StringTable.Z(-1806949904));
		}
	}

	/// <summary>
	/// Writes cell shading, fit text, padding, preferred width, text direction, vertical alignment,
	/// no-wrap and borders. For several of these, isStyle picks a different set of words.
	/// </summary>
	private void AppendTableCellFormat(PrivovanSoft.Document.Tables.TableCellFormat cellFormat, bool isStyle)
	{
		var backgroundColor = cellFormat.BackgroundColor;
		if (!backgroundColor.IsEmpty)
		{
			// Style and cell shading use different words. A cell with no color still gets an
			// explicit word at the else-if below, but a style does not.
			if (isStyle)
			{
				AppendControlWordValue(StringTable.Z(-1806946452), GetColorIndex(backgroundColor));
			}
			else
			{
				AppendControlWordValue(StringTable.Z(-1806946438), GetColorIndex(backgroundColor));
			}
		}
		else if (!isStyle)
		{
			AppendControlWord(StringTable.Z(-1806946487));
		}

		if (cellFormat.FitText)
		{
			AppendControlWord(StringTable.Z(-1806946633));
		}

		var padding = cellFormat.Padding;
		// Each non-zero side writes the length in twips and then a unit value of 3. This is the
		// reverse of the unit-then-length order used for table padding.
		if (isStyle)
		{
			if (padding.Top != 0)
			{
				AppendControlWordLength(StringTable.Z(-1806946352), padding.Top, LengthUnit.Point);
				AppendControlWordValue(StringTable.Z(-1806946404), 3);
			}

			if (padding.Left != 0)
			{
				AppendControlWordLength(StringTable.Z(-1806946498), padding.Left, LengthUnit.Point);
				AppendControlWordValue(StringTable.Z(-1806946423), 3);
			}

			if (padding.Right != 0)
			{
				AppendControlWordLength(StringTable.Z(-1806946534), padding.Right, LengthUnit.Point);
				AppendControlWordValue(StringTable.Z(-1806946333), 3);
			}

			if (padding.Bottom != 0)
			{
				AppendControlWordLength(StringTable.Z(-1806946516), padding.Bottom, LengthUnit.Point);
				AppendControlWordValue(StringTable.Z(-1806946314), 3);
			}
		}
		else
		{
			if (padding.Top != 0)
			{
				AppendControlWordLength(StringTable.Z(-1806947217), padding.Top, LengthUnit.Point);
				AppendControlWordValue(StringTable.Z(-1806947289), 3);
			}

			if (padding.Left != 0)
			{
				AppendControlWordLength(StringTable.Z(-1806947230), padding.Left, LengthUnit.Point);
				AppendControlWordValue(StringTable.Z(-1806947303), 3);
			}

			if (padding.Right != 0)
			{
				AppendControlWordLength(StringTable.Z(-1806947256), padding.Right, LengthUnit.Point);
				AppendControlWordValue(StringTable.Z(-1806947203), 3);
			}

			if (padding.Bottom != 0)
			{
				AppendControlWordLength(StringTable.Z(-1806947243), padding.Bottom, LengthUnit.Point);
				AppendControlWordValue(StringTable.Z(-1806947317), 3);
			}
		}

		var preferredWidth = cellFormat.PreferredWidth;
		var unit = preferredWidth.Unit;
		// Uses the same width code as the table: 3 with twips, 2 with the percentage × 50, and 1
		// for any other unit.
		if (unit != PrivovanSoft.Document.Tables.TableWidthUnit.Point)
		{
			if (unit != PrivovanSoft.Document.Tables.TableWidthUnit.Percentage)
			{
				AppendControlWordValue(StringTable.Z(-1806946692), 1);
			}
			else
			{
				AppendControlWordValue(StringTable.Z(-1806946692), 2);
				AppendControlWordValue(StringTable.Z(-1806946709), (int)(preferredWidth.Value * 50));
			}
		}
		else
		{
			AppendControlWordValue(StringTable.Z(-1806946692), 3);
			AppendControlWordLength(StringTable.Z(-1806946709), preferredWidth.Value, LengthUnit.Point);
		}

		var textDirection = cellFormat.TextDirection;
		// Only TopToBottom and BottomToTop emit a word. Horizontal and other directions write
		// nothing.
		if (textDirection != PrivovanSoft.Document.TextDirection.TopToBottom)
		{
			if (textDirection == PrivovanSoft.Document.TextDirection.BottomToTop)
			{
				AppendControlWord(StringTable.Z(-1806946760));
			}
		}
		else
		{
			AppendControlWord(StringTable.Z(-1806946775));
		}

		// Style and cell vertical alignment use separate word sets. An alignment not listed writes
		// nothing.
		if (isStyle)
		{
			switch (cellFormat.VerticalAlignment)
			{
				case VerticalAlignment.Top:
				{
					AppendControlWord(StringTable.Z(-1806946569));
					break;
				}
				case VerticalAlignment.Center:
				{
					AppendControlWord(StringTable.Z(-1806946585));
					break;
				}
				case VerticalAlignment.Bottom:
				{
					AppendControlWord(StringTable.Z(-1806946601));
					break;
				}
			}
		}
		else
		{
			switch (cellFormat.VerticalAlignment)
			{
				case VerticalAlignment.Top:
				{
					AppendControlWord(StringTable.Z(-1806946649));
					break;
				}
				case VerticalAlignment.Center:
				{
					AppendControlWord(StringTable.Z(-1806946665));
					break;
				}
				case VerticalAlignment.Bottom:
				{
					AppendControlWord(StringTable.Z(-1806946681));
					break;
				}
			}
		}

		// The no-wrap word is written only when wrapping is off, using the style word or the cell
		// word as chosen by isStyle.
		if (!cellFormat.WrapText)
		{
			if (isStyle)
			{
				AppendControlWord(StringTable.Z(-1806946805));
			}
			else
			{
				AppendControlWord(StringTable.Z(-1806946790));
			}
		}

		if (isStyle)
		{
			// Style borders also cover InsideHorizontal and InsideVertical. Missing borders and
			// Nil borders are skipped, and a None border writes the same fixed word used for
			// tables.
			foreach (var supportedBorderType in cellFormat.Borders.SupportedBorderTypes)
			{
				var borderType = cellFormat.Borders.u(supportedBorderType);
				if (!borderType.HasValue)
				{
					continue;
				}

				var value = borderType.Value;
				if (value.Style != BorderStyle.Nil)
				{
					switch (supportedBorderType)
					{
						case PrivovanSoft.Document.SingleBorderType.Top:
						{
							AppendControlWord(StringTable.Z(-1806948662));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.Bottom:
						{
							AppendControlWord(StringTable.Z(-1806948818));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.Left:
						{
							AppendControlWord(StringTable.Z(-1806948648));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.Right:
						{
							AppendControlWord(StringTable.Z(-1806948804));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.InsideHorizontal:
						{
							AppendControlWord(StringTable.Z(-1806938897));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.InsideVertical:
						{
							AppendControlWord(StringTable.Z(-1806938911));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.DiagonalUp:
						{
							AppendControlWord(StringTable.Z(-1806948848));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.DiagonalDown:
						{
							AppendControlWord(StringTable.Z(-1806948832));
							break;
						}

						default:
						{
							continue;
						}
					}
					var value2 = borderType.Value;
					if (value2.Style == BorderStyle.None)
					{
						AppendControlWord(StringTable.Z(-1806949062));
					}
					else
					{
						AppendBorder(borderType.Value);
					}
				}
			}
		}
		else
		{
			// The cell branch has no case for the inside borders, so they fall to the default case
			// and are skipped.
			foreach (var singleBorderType in cellFormat.Borders.SupportedBorderTypes)
			{
				var nullable = cellFormat.Borders.u(singleBorderType);
				if (!nullable.HasValue)
				{
					continue;
				}

				var value1 = nullable.Value;
				if (value1.Style != BorderStyle.Nil)
				{
					switch (singleBorderType)
					{
						case PrivovanSoft.Document.SingleBorderType.Top:
						{
							AppendControlWord(StringTable.Z(-1806948708));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.Bottom:
						{
							AppendControlWord(StringTable.Z(-1806948736));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.Left:
						{
							AppendControlWord(StringTable.Z(-1806948694));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.Right:
						{
							AppendControlWord(StringTable.Z(-1806948722));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.DiagonalUp:
						{
							AppendControlWord(StringTable.Z(-1806948635));
							break;
						}

						case PrivovanSoft.Document.SingleBorderType.DiagonalDown:
						{
							AppendControlWord(StringTable.Z(-1806948622));
							break;
						}

						default:
						{
							continue;
						}
					}
					var value2 = nullable.Value;
					// A None border writes one fixed word, and any other style is written in full
					// by AppendBorder.
					if (value2.Style == BorderStyle.None)
					{
						AppendControlWord(StringTable.Z(-1806949062));
					}
					else
					{
						AppendBorder(nullable.Value);
					}
				}
			}
		}
	}
}
