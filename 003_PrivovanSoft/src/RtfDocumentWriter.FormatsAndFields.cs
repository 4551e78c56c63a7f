/*
 * Turns paragraph formats, character formats, form fields, named shape properties, pictures and
 * pens into RTF control words, appending each piece through the Append helpers of the base writer.
 * Paragraph and character formats both look up style indices in styleIndices, and colours and
 * fonts through GetColorIndex and GetFontIndex, so those tables must be filled before these
 * writers run. Each WriteNamed method wraps one value in a {\field{\fldinst name}{\fldrslt value}}
 * group; WritePen is built from WriteNamedInteger and WriteNamedColor, and WriteNamedImage hands
 * the picture to WritePictureData.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;
using System;
using System.Linq;
using System.Text;

sealed partial class RtfDocumentWriter : RtfWriterBase
{
	/// <summary>
	/// Emits control words in a fixed order: style, borders, tabs, frame positioning, alignment,
	/// shading, keep flags, indents, spacing, line spacing and then the remaining flags. Most
	/// properties are written only when they differ from their default, but the space before, the
	/// space after, the line spacing and the widow control setting are always written.
	/// </summary>
	void WriteParagraphFormat(ParagraphFormat param)
	{
		// The style must already have an entry in styleIndices, because its index is read from
		// there.
		if (param.Style != null)
			AppendControlWordValue(@"\s", styleIndices[param.Style]);

		foreach (SingleBorderType borderType in param.Borders.SupportedBorderTypes)
		{
			SingleBorder? border = param.Borders.GetBorder(borderType);
			// A missing border and a border with the Nil style both write nothing for that side.
			if (border.HasValue && border.Value.Style != BorderStyle.Nil)
			{
				switch (borderType)
				{
					case SingleBorderType.Top:
						AppendControlWord(@"\brdrt");
						break;
					case SingleBorderType.Bottom:
						AppendControlWord(@"\brdrb");
						break;
					case SingleBorderType.Left:
						AppendControlWord(@"\brdrl");
						break;
					case SingleBorderType.Right:
						AppendControlWord(@"\brdrr");
						break;
					case SingleBorderType.InsideHorizontal:
						AppendControlWord(@"\brdrbtw");
						break;
					// Any other border type skips AppendBorder as well, so a border description is
					// never written without its side keyword.
					default:
						continue;
				}

				AppendBorder(border.Value);
			}
		}

		// Tabs at position zero or below are dropped. ToArray takes a snapshot of the tab
		// collection before it is filtered.
		foreach (TabStop ts in param.Tabs.ToArray().Where(_ => _.Position > 0))
		{
			// A bar tab writes only its position, with no alignment or leader words.
			if (ts.Alignment == TabStopAlignment.Bar)
				AppendControlWordLength(@"\tb", ts.Position, LengthUnit.Point);
			else
			{
				// Left alignment has no case here because left is the RTF default, so it writes no
				// keyword.
				switch (ts.Alignment)
				{
					case TabStopAlignment.Center:
						AppendControlWord(@"\tqc");
						break;
					case TabStopAlignment.Decimal:
						AppendControlWord(@"\tqdec");
						break;
					case TabStopAlignment.Right:
						AppendControlWord(@"\tqr");
						break;
				}

				switch (ts.Leader)
				{
					case TabCharacterLeader.Dot:
						AppendControlWord(@"\tldot");
						break;
					case TabCharacterLeader.Hyphen:
						AppendControlWord(@"\tlhyph");
						break;
					case TabCharacterLeader.Underscore:
						AppendControlWord(@"\tlul");
						break;
				}

				AppendControlWordLength(@"\tx", ts.Position, LengthUnit.Point);
			}
		}

		// Frame properties are written only when this format belongs to a paragraph whose frame
		// format is marked as a frame.
		if (param.GetParent() is Paragraph && (param.GetParent() as Paragraph).FrameFormat.IsFrame)
		{
			TextFrameFormat frm = (param.GetParent() as Paragraph).FrameFormat;

			Padding dist = frm.DistanceFromText;
			// RTF keeps one horizontal and one vertical distance from the text, so the larger of
			// each opposing pair is used. For example, Left 4 and Right 6 give a horizontal
			// distance of 6 pt.
			AppendControlWordLength(@"\dxfrtext", System.Math.Max( dist.Left, dist.Right ), LengthUnit.Point);
			AppendControlWordLength(@"\dyfrtext", System.Math.Max(dist.Top, dist.Bottom), LengthUnit.Point);

			AppendControlWordLength(@"\absw", frm.Size.Width, LengthUnit.Point);

			// The sign of \absh carries the height rule: at least is positive and exact is
			// negative, so Height 20 with Exact writes -20. Any other rule writes no height at
			// all.
			if (frm.HeightRule == HeightRule.AtLeast)
				AppendControlWordLength(@"\absh", System.Math.Abs(frm.Size.Height), LengthUnit.Point);

			if (frm.HeightRule == HeightRule.Exact)
				AppendControlWordLength(@"\absh", -System.Math.Abs(frm.Size.Height), LengthUnit.Point);

			switch (frm.DropCapPosition)
			{
				case DropCapPosition.Normal:
					AppendControlWordValue(@"\dropcapt", 1);
					break;

				case DropCapPosition.Margin:
					AppendControlWordValue(@"\dropcapt", 2);
					break;
			}

			AppendControlWordValue(@"\dropcapli", frm.LinesToDrop);

			switch (frm.HorizontalPosition.RelativeTo)
			{
				case HorizontalPositionAnchor.Margin:
					AppendControlWord(@"\phmrg");
					break;
				case HorizontalPositionAnchor.Page:
					AppendControlWord(@"\phpg");
					break;
			}

			if (frm.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
			{
				// A negative absolute offset is written as its magnitude under the "neg" keyword,
				// so -36 pt becomes \posnegx 36.
				if (frm.HorizontalPosition.Value < 0)
					AppendControlWordLength(@"\posnegx", -frm.HorizontalPosition.Value, LengthUnit.Point);
				else
					AppendControlWordLength(@"\posx", frm.HorizontalPosition.Value, LengthUnit.Point);
			}
			else
			{
				switch (frm.HorizontalPosition.PositionType)
				{
					case HorizontalPositionType.Center:
						AppendControlWord(@"\posxc");
						break;
					case HorizontalPositionType.Inside:
						AppendControlWord(@"\posxi");
						break;
					case HorizontalPositionType.Left:
						AppendControlWord(@"\posxl");
						break;
					case HorizontalPositionType.Outside:
						AppendControlWord(@"\posxo");
						break;
					case HorizontalPositionType.Right:
						AppendControlWord(@"\posxr");
						break;
				}
			}

			switch (frm.VerticalPosition.RelativeTo)
			{
				case VerticalPositionAnchor.Page:
					AppendControlWord(@"\pvpg");
					break;
				case VerticalPositionAnchor.Paragraph:
					AppendControlWord(@"\pvpara");
					break;
			}

			if (frm.VerticalPosition.PositionType == VerticalPositionType.Absolute)
			{
				// Vertical offsets follow the same rule as horizontal ones: a negative value goes
				// under \posnegy as its magnitude.
				if (frm.VerticalPosition.Value < 0)
					AppendControlWordLength(@"\posnegy", -frm.VerticalPosition.Value, LengthUnit.Point);
				else
					AppendControlWordLength(@"\posy", frm.VerticalPosition.Value, LengthUnit.Point);
			}
			else
			{
				switch (frm.VerticalPosition.PositionType)
				{
					case VerticalPositionType.Bottom:
						AppendControlWord(@"\posyb");
						break;
					case VerticalPositionType.Center:
						AppendControlWord(@"\posyc");
						break;
					case VerticalPositionType.Inside:
						AppendControlWord(@"\posyin");
						break;
					case VerticalPositionType.Outside:
						AppendControlWord(@"\posyout");
						break;
					case VerticalPositionType.Top:
						AppendControlWord(@"\posyt");
						break;
				}
			}
		}

		// Left alignment writes nothing because it is the default.
		switch (param.Alignment)
		{
			case HorizontalAlignment.Center:
				AppendControlWord(@"\qc");
				break;
			case HorizontalAlignment.Justify:
				AppendControlWord(@"\qj");
				break;
			case HorizontalAlignment.Right:
				AppendControlWord(@"\qr");
				break;
		}

		Color clr = param.BackgroundColor;
		if (!clr.IsEmpty)
			AppendControlWordValue(@"\cbpat", GetColorIndex(clr));

		if (param.KeepLinesTogether)
			AppendControlWord(@"\keep");

		if (param.KeepWithNext)
			AppendControlWord(@"\keepn");

		double d = param.SpecialIndentation;
		if (d != 0)
			AppendControlWordLength(@"\fi", d, LengthUnit.Point);

		d = param.LeftIndentation;
		if (d != 0)
			AppendControlWordLength(@"\li", d, LengthUnit.Point);

		d = param.RightIndentation;
		if (d != 0)
			AppendControlWordLength(@"\ri", d, LengthUnit.Point);

		// The space before and the space after are written even when they are zero.
		d = param.SpaceBefore;
		AppendControlWordLength(@"\sb", d, LengthUnit.Point);

		d = param.SpaceAfter;
		AppendControlWordLength(@"\sa", d, LengthUnit.Point);

		if (param.BeforeAutospacing)
			AppendControlWordValue(@"\sbauto", 1);

		if (param.AfterAutospacing)
			AppendControlWordValue(@"\saauto", 1);

		LineSpacingRule lsr = param.LineSpacingRule;
		double multiplier = param.LineSpacing;
		// The sign of \sl encodes at-least (positive) versus exact (negative) spacing, and
		// \slmult0 marks both as fixed lengths.
		switch (lsr)
		{
			case LineSpacingRule.AtLeast:
				AppendControlWordLength(@"\sl", multiplier, LengthUnit.Point);
				AppendControlWordValue(@"\slmult", 0);
				break;
			case LineSpacingRule.Exactly:
				AppendControlWordLength(@"\sl", -multiplier, LengthUnit.Point);
				AppendControlWordValue(@"\slmult", 0);
				break;
			default:
				// Any other rule is treated as a multiple of single spacing, written in 240ths
				// with \slmult1. For example, LineSpacing 1.5 gives 360.
				AppendControlWordValue(@"\sl", (int)(multiplier * 240.0));
				AppendControlWordValue(@"\slmult", 1);
				break;
		}

		if (param.MirrorIndents)
			AppendControlWord(@"\indmirror");

		if (param.NoSpaceBetweenParagraphsOfSameStyle)
			AppendControlWord(@"\contextualspace");

		OutlineLevel el = param.OutlineLevel;
		// Body text writes no outline level. Any other level is written as its enum value minus
		// one.
		if (el != OutlineLevel.BodyText)
			AppendControlWordValue(@"\outlinelevel", (int)el - 1);

		if (param.PageBreakBefore)
			AppendControlWord(@"\pagebb");

		if (param.RightToLeft)
			AppendControlWord(@"\rtlpar");

		// One of the two widow control words is always written, so the paragraph never falls back
		// to an inherited setting.
		if (param.WidowControl)
			AppendControlWord(@"\widctlpar");
		else
			AppendControlWord(@"\nowidctlpar");
	}

	/// <summary>
	/// Writes the character style index and then the font and flag properties. When
	/// writeCharacterStyle is true they come from param.GetTextStyle() and each nullable flag is
	/// written only when it has a value; otherwise they come straight from param and are written
	/// unconditionally or when set. Colour, kerning, position, scaling, spacing, sub/superscript,
	/// underline and border are written the same way in both cases.
	/// </summary>
	void WriteCharacterFormat(CharacterFormat param, bool writeCharacterStyle)
	{
		if (param.Style != null)
			AppendControlWordValue(@"\cs", styleIndices[param.Style]);

		if (writeCharacterStyle)
		{
			TextStyle coreProps = param.GetTextStyle();

			if (!string.Equals(coreProps.FontName, coreProps.HighAnsiFamily)
				|| !string.Equals(coreProps.FontName, coreProps.AsciiFamily))
			{
				AppendControlWord(@"\upr{");
				if (!String.IsNullOrEmpty(coreProps.HighAnsiFamily))
					AppendControlWordValue(@"{\*\ud", GetFontIndex(coreProps.HighAnsiFamily));

				AppendControlWord("{");
				if (!String.IsNullOrEmpty(coreProps.AsciiFamily))
					AppendControlWordValue(@"{\*\ud", GetFontIndex(coreProps.AsciiFamily));

				AppendControlWord("}");
			}

			if (!string.IsNullOrEmpty(coreProps.FontName))
				AppendControlWordValue(@"\f", GetFontIndex(coreProps.FontName));

			if (coreProps.Italic.HasValue)
				AppendControlWordFlag(@"\b", coreProps.Italic.Value);

			if (coreProps.Hidden.HasValue)
				AppendControlWordFlag(@"\i", coreProps.Hidden.Value);

			if (coreProps.Bold.HasValue)
				AppendControlWordFlag(@"\caps", coreProps.Bold.Value);

			if (coreProps.Strikethrough.HasValue)
				AppendControlWordFlag(@"\striked", coreProps.Strikethrough.Value);

			if (coreProps.AllCaps.HasValue)
				AppendControlWordFlag(@"\v", coreProps.AllCaps.Value);

			if (coreProps.Shadow.HasValue)
				AppendControlWordFlag(@"\outl", coreProps.Shadow.Value);

			if (coreProps.Emboss.HasValue)
				AppendControlWordFlag(@"\scaps", coreProps.Emboss.Value);

			if (coreProps.Engrave.HasValue)
				AppendControlWordFlag(@"\strike", coreProps.Engrave.Value);

			if (coreProps.Outline.HasValue)
			{
				if (coreProps.Outline.Value)
					AppendControlWord(@"\rtlch");
				else
					AppendControlWord(@"\ltrch");
			}

			if (coreProps.Kerning.HasValue)
				AppendControlWordValue(@"\fs", (int)(coreProps.Kerning.Value * 2.0));
		}
		else
		{
			// In this branch only set flags are written, so a false Bold emits nothing rather than
			// \b0.
			string fn = param.FontName;
			string fhAnsi = param.FontHighANSI;
			string feAsia = param.FontEastAsian;

			if (!string.Equals(fn, feAsia) || !string.Equals(fn, fhAnsi))
			{
				AppendControlWord(@"\upr{");
				if (!String.IsNullOrEmpty(feAsia))
					AppendControlWordValue(@"{\*\ud", GetFontIndex(feAsia));

				AppendControlWord("{");
				if (!String.IsNullOrEmpty(fhAnsi))
					AppendControlWordValue(@"{\*\ud", GetFontIndex(fhAnsi));
				AppendControlWord("}");
			}

			if (!string.IsNullOrEmpty(fn))
				AppendControlWordValue(@"\f", GetFontIndex(fn));

			if (param.Bold)
				AppendControlWord(@"\b");

			if (param.Italic)
				AppendControlWord(@"\i");

			if (param.AllCaps)
				AppendControlWord(@"\caps");

			if (param.DoubleStrikethrough)
				AppendControlWordValue(@"\striked", 1);

			if (param.Hidden)
				AppendControlWord(@"\v");

			if (param.Outline)
				AppendControlWord(@"\outl");

			if (param.SmallCaps)
				AppendControlWord(@"\scaps");

			if (param.Strikethrough)
				AppendControlWord(@"\strike");

			if (param.RightToLeft)
				AppendControlWord(@"\rtlch");
			else
				AppendControlWord(@"\ltrch");

			// \fs is in half-points, so an 11 pt size is written as 22. The fractional part is
			// truncated by the int cast, so 10.75 pt gives 21.
			AppendControlWordValue(@"\fs", (int)(param.Size * 2.0));
		}

		Color cbg = param.BackgroundColor;
		if (!cbg.IsEmpty)
			AppendControlWordValue(@"\chshdng0\chcbpat", GetColorIndex(cbg));

		Color cfg = param.FontColor;
		if (!cfg.IsEmpty)
			AppendControlWordValue(@"\cf", GetColorIndex(cfg));

		Color ch = param.HighlightColor;
		// The highlight colour is written by its colour table index.
		if (!ch.IsEmpty)
		{
			int clr = GetColorIndex(ch);
			AppendControlWordValue(@"\highlight", clr);
		}

		// Kerning and the raised or lowered position are both written in half-points. A Position
		// of -3 pt becomes \dn 6, and zero writes neither word.
		double d = param.Kerning;
		if (d != 0d)
			AppendControlWordValue(@"\kerning", (int)(d * 2));

		d = param.Position;
		if (d > 0)
			AppendControlWordValue(@"\up", (int)(d * 2));
		else if (d < 0)
			AppendControlWordValue(@"\dn", (int)(-d * 2));

		int scaling = param.Scaling;
		// A scaling of 100 is the default and writes nothing.
		if (scaling != 100)
			AppendControlWordValue(@"\charscalex", scaling);

		d = param.Spacing;
		if (d != 0)
		{
			// \expnd is in quarter-points, so 1.5 pt spacing becomes 6. \expndtw is written as
			// well, from the same point value.
			AppendControlWordValue(@"\expnd", (int)(d * 4));
			AppendControlWordLength(@"\expndtw", d, LengthUnit.Point);
		}

		// When both flags are set, subscript wins and superscript is not written.
		if (param.Subscript)
			AppendControlWord(@"\sub");
		else if (param.Superscript)
			AppendControlWord(@"\super");

		// None, and any underline type without a case, writes no underline keyword.
		switch (param.UnderlineStyle)
		{
			case UnderlineType.Single:
				AppendControlWord(@"\ul");
				break;
			case UnderlineType.Double:
				AppendControlWord(@"\uldb");
				break;
			case UnderlineType.Dotted:
				AppendControlWord(@"\uld");
				break;
			case UnderlineType.Dashed:
				AppendControlWord(@"\uldash");
				break;
			case UnderlineType.DotDash:
				AppendControlWord(@"\uldashd");
				break;
			case UnderlineType.DotDotDash:
				AppendControlWord(@"\uldashdd");
				break;
			case UnderlineType.Wave:
				AppendControlWord(@"\ulwave");
				break;
			case UnderlineType.DoubleWave:
				AppendControlWord(@"\ululdbwave");
				break;
			case UnderlineType.UnderlineNonSpaceCharactersOnly:
				AppendControlWord(@"\ulw");
				break;
		}

		Color cul = param.UnderlineColor;
		if (!cul.IsEmpty)
			AppendControlWordValue(@"\ulc", GetColorIndex(cul));

		SingleBorder border = param.Border;
		// Both the None and the Nil border styles suppress the character border.
		if (border.Style != BorderStyle.None && border.Style != BorderStyle.Nil)
		{
			AppendControlWord(@"\brdr");
			AppendBorder(border);
		}
	}

	/// <summary>
	/// Writes the form field data of a field as a destination group: first the type and the flag
	/// words, then the name, help, status and macro texts, then the data specific to a check box, a
	/// drop-down or a text field. Optional texts are written only when they are not null or empty,
	/// but the name is always written.
	/// </summary>
	void WriteField(Field field)
	{
		FormFieldData formData = field.FormData;

		AppendChar('{');
		AppendControlWord(@"\*");
		AppendControlWord(@"\fldinst");
		AppendChar('{');
		// The data type is derived from the runtime type of FormData: 1 for a check box, 2 for a
		// drop-down and 0 for anything else.
		AppendControlWordValue(@"\ffdatatype", formData is FormCheckBoxData ? 1 : formData is FormDropDownData ? 2 : 0);
		if (!formData.Enabled)
			AppendControlWordValue(@"\ffprot", 1);

		if (formData.CalculateOnExit)
			AppendControlWordValue(@"\ffrecalc", 1);

		if (!formData.IsHelpTextAutoEntry)
			AppendControlWord(@"\ffhelptext");

		if (!formData.IsStatusTextAutoEntry)
			AppendControlWord(@"\ffstattext");

		AppendChar('{');
		AppendControlWord(@"\*");
		AppendControlWord(@"\ffname");
		AppendText(formData.Name);
		AppendChar('}');

		if (!String.IsNullOrEmpty(formData.HelpText))
		{
			AppendChar('{');
			AppendControlWord(@"\*");
			AppendControlWord(@"\ffhelptext");
			AppendText(formData.HelpText);
			AppendChar('}');
		}

		if (!String.IsNullOrEmpty(formData.StatusText))
		{
			AppendChar('{');
			AppendControlWord(@"\*");
			AppendControlWord(@"\ffstattext");
			AppendText(formData.StatusText);
			AppendChar('}');
		}

		if (!String.IsNullOrEmpty(formData.EntryMacro))
		{
			AppendChar('{');
			AppendControlWord(@"\*");
			AppendControlWord(@"\ffentrymcr");
			AppendText(formData.EntryMacro);
			AppendChar('}');
		}

		if (!String.IsNullOrEmpty(formData.ExitMacro))
		{
			AppendChar('{');
			AppendControlWord(@"\*");
			AppendControlWord(@"\ffexitmcr");
			AppendText(formData.ExitMacro);
			AppendChar('}');
		}

		if (formData is FormCheckBoxData)
		{
			FormCheckBoxData checkBoxData = (FormCheckBoxData)formData;
			// \ffhps is in half-points. Without an explicit size the field's own character size is
			// used, so 10 pt gives 20.
			if (checkBoxData.Size.HasValue)
				AppendControlWordValue(@"\ffhps", (int)(checkBoxData.Size.Value * 2));
			else
				AppendControlWordValue(@"\ffhps", (int)(field.CharacterFormat.Size * 2));

			AppendControlWordValue(@"\ffres", 25);
			AppendControlWordFlag(@"\ffdefres", checkBoxData.ValueOrDefault);
		}
		else if (formData is FormDropDownData)
		{
			FormDropDownData dropDownData = (FormDropDownData)formData;
			// Each item gets its own \ffl group, in collection order, so positions match the item
			// indices written below.
			foreach (string item in dropDownData.Items)
			{
				AppendChar('{');
				AppendControlWord(@"\*");
				AppendControlWord(@"\ffl");
				AppendText(item);
				AppendChar('}');
			}

			// A default index of 0 writes no \ffdefres.
			if (dropDownData.DefaultItemIndex > 0)
				AppendControlWordValue(@"\ffdefres", dropDownData.DefaultItemIndex);

			if (dropDownData.SelectedItemIndex.HasValue)
				AppendControlWordValue(@"\ffres", dropDownData.SelectedItemIndex.Value);
		}
		else
		{
			// Every form data that is neither a check box nor a drop-down reaches this branch
			// through a cast to FormTextData.
			FormTextData textData = (FormTextData)formData;
			// int.MaxValue means no length limit, so no \ffmaxlen is written.
			if (textData.MaximumLength != int.MaxValue)
				AppendControlWordValue(@"\ffmaxlen", textData.MaximumLength);

			AppendControlWordValue(@"\fftype", (int)textData.TextType);
			AppendChar('{');
			AppendControlWord(@"\*");
			AppendControlWord(@"\ffdeftext");
			AppendText(textData.DefaultValue);
			AppendChar('}');

			AppendChar('{');
			AppendControlWord(@"\*");
			AppendControlWord(@"\ffformat");
			AppendText(textData.ValueFormat);
			AppendChar('}');
		}

		// The first brace closes the group opened after \fldinst and the second closes the outer
		// group.
		AppendChar('}');

		AppendChar('}');
	}

	/// <summary>
	/// Writes a named integer as a field whose result text is the value in decimal, such as 12 for
	/// 12.
	/// </summary>
	void WriteNamedInteger(string param, int value)
	{
		AppendChar('{');
		AppendControlWord(@"\field");
		AppendChar('{');
		AppendControlWord(@"\fldinst");
		AppendText(param);
		AppendChar('}');
		AppendChar('{');
		AppendControlWord(@"\fldrslt");
		AppendText(value.ToString());
		AppendChar('}');
		AppendChar('}');
	}

	/// <summary>
	/// Writes a named boolean as a field whose result carries matching \ffres and \ffdefres values,
	/// both 1 for true or both 0 for false.
	/// </summary>
	void WriteNamedBoolean(string param, bool valueOrDefault)
	{
		AppendChar('{');
		AppendControlWord(@"\field");
		AppendChar('{');
		AppendControlWord(@"\fldinst");
		AppendText(param);
		AppendChar('}');
		AppendChar('{');
		AppendControlWord(@"\fldrslt");
		AppendText(valueOrDefault ? @"{\*\ffres1\ffdefres1}" : @"{\*\ffres0\ffdefres0}");
		AppendChar('}');
		AppendChar('}');
	}

	/// <summary>
	/// Writes a named colour as a field whose result is a packed integer. An empty or auto colour
	/// is replaced by defValue before packing.
	/// </summary>
	void WriteNamedColor(string param, Color value, Color defValue)
	{
		AppendChar('{');
		AppendControlWord(@"\field");
		AppendChar('{');
		AppendControlWord(@"\fldinst");
		AppendText(param);
		AppendChar('}');
		AppendChar('{');
		AppendControlWord(@"\fldrslt");
		if (value.IsEmpty || value.IsAuto)
			value = defValue;

		// Red is the low byte, green the middle byte and blue the high byte. For example, R=0x12,
		// G=0x34 and B=0x56 give 0x563412, which is 5649426.
		int clr = value.R + (value.G << 8) + (value.B << 16);
		AppendText(clr.ToString());
		AppendChar('}');
		AppendChar('}');
	}

	/// <summary>
	/// Writes a named string, passing the value through AppendUnicodeChars rather than AppendText.
	/// The value must not be null, because ToCharArray is called on it.
	/// </summary>
	void WriteNamedString(string param, string value)
	{
		AppendChar('{');
		AppendControlWord(@"\field");
		AppendChar('{');
		AppendControlWord(@"\fldinst");
		AppendText(param);
		AppendChar('}');
		AppendChar('{');
		AppendControlWord(@"\fldrslt");
		AppendUnicodeChars(value.ToCharArray());
		AppendChar('}');
		AppendChar('}');
	}

	/// <summary>
	/// Writes a named image as a field whose result holds a \pict group built by WritePictureData
	/// at the given size.
	/// </summary>
	void WriteNamedImage(string param, ImageData value, Size size)
	{
		AppendChar('{');
		AppendControlWord(@"\field");
		AppendChar('{');
		AppendControlWord(@"\fldinst");
		AppendText(param);
		AppendChar('}');
		AppendChar('{');
		AppendControlWord(@"\fldrslt");
		AppendChar(' ');
		AppendChar('{');
		AppendControlWord(@"\pict");
		WritePictureData(value, size);
		AppendChar('}');
		AppendChar('}');
		AppendChar('}');
	}

	/// <summary>
	/// Writes a named block collection by calling WriteBlocks inside the field result, with zero
	/// offsets, a null parent, no table style types and both flags false.
	/// </summary>
	void WriteNamedBlocks(string param, BlockCollection value)
	{
		AppendChar('{');
		AppendControlWord(@"\field");
		AppendChar('{');
		AppendControlWord(@"\fldinst");
		AppendText(param);
		AppendChar('}');
		AppendChar('{');
		AppendControlWord(@"\fldrslt");
		WriteBlocks(value, 0, null, 0, (TableStyleFormatType[])null, false, false);
		AppendChar('}');
		AppendChar('}');
	}

	/// <summary>
	/// Writes the goal size in twips and then the image bytes as hex, after one blip keyword.
	/// Formats the switch does not cover are first converted to PNG.
	/// </summary>
	void WritePictureData(ImageData pic, Size size)
	{
		// Point sizes are converted to twips and truncated, so a width of 72 pt gives \picwgoal
		// 1440.
		AppendControlWordValue(@"\picwgoal", (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Twip));
		AppendControlWordValue(@"\pichgoal", (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Twip));

		// BMP data is converted to PNG and always written under \pngblip.
		if (pic.Format == PictureFormat.Bmp)
		{
			pic = ImageExtensions.ConvertFormat(pic, PictureFormat.Png, 100);
			using (System.IO.MemoryStream stream = pic.GetStream())
			{
				AppendControlWord(@"\pngblip");
				AppendChar(' ');
				AppendHexBytes(stream.ToArray());
			}
		}
		else
		{
			// JPEG, EMF and WMF keep their own data and keyword. Every other format is converted
			// to PNG first.
			if (pic.Format != PictureFormat.Png && pic.Format != PictureFormat.Jpeg && pic.Format != PictureFormat.Emf && pic.Format != PictureFormat.Wmf)
				pic = ImageExtensions.ConvertFormat(pic, PictureFormat.Png, 100);

			using (System.IO.MemoryStream stream = pic.GetStream())
			{
				switch (pic.Format)
				{
					case PictureFormat.Jpeg:
						AppendControlWord(@"\jpegblip");
						break;
					case PictureFormat.Png:
						AppendControlWord(@"\pngblip");
						break;
					case PictureFormat.Emf:
						AppendControlWord(@"\emfblip");
						break;
					case PictureFormat.Wmf:
						AppendControlWord(@"\wmetafile8");
						break;
				}

				// The space separates the blip keyword from the hex data, so the first hex digits
				// are not read as part of the keyword.
				AppendChar(' ');
				AppendHexBytes(stream.ToArray());
			}
		}
	}

	/// <summary>
	/// Writes a pen as named integer and colour shape properties. Dash and cap styles without a
	/// case write nothing, and the line colour is written only for a solid brush with a non-empty
	/// colour.
	/// </summary>
	void WritePen(Pen param)
	{
		WriteNamedInteger(@"\shplinewgt", 1);

		switch (param.DashStyle)
		{
			case LineDashStyle.Solid:
				WriteNamedInteger(@"\shpdashstyle", 0);
				break;
			case LineDashStyle.Dash:
				WriteNamedInteger(@"\shpdashstyle", 1);
				break;
			case LineDashStyle.Dot:
				WriteNamedInteger(@"\shpdashstyle", 2);
				break;
			case LineDashStyle.DashDot:
				WriteNamedInteger(@"\shpdashstyle", 3);
				break;
			case LineDashStyle.DashDotDot:
				WriteNamedInteger(@"\shpdashstyle", 4);
				break;
		}

		switch (param.CapStyle)
		{
			case LineCapStyle.Round:
				WriteNamedInteger(@"\shplinecap", 0);
				break;
			case LineCapStyle.Square:
				WriteNamedInteger(@"\shplinecap", 1);
				break;
			case LineCapStyle.Flat:
				WriteNamedInteger(@"\shplinecap", 2);
				break;
		}

		// A width of exactly 0.75 writes no \shplinew. Any other width is converted from points to
		// EMUs and truncated, so 2 pt gives 25400.
		if (param.Width != 0.75)
			WriteNamedInteger(@"\shplinew", (int)LengthUnitConverter.Convert(param.Width, LengthUnit.Point, LengthUnit.Emu));

		// A solid fill writes \shplinehollow 0 and the colour, using black when the colour is
		// auto. A picture fill writes \shplinehollow 3 and no colour, and any other fill writes
		// neither property.
		if (param.Fill is SolidColorBrush)
		{
			if (!(param.Fill as SolidColorBrush).Color.IsEmpty)
			{
				WriteNamedInteger(@"\shplinehollow", 0);
				WriteNamedColor(@"\shplinecol", (param.Fill as SolidColorBrush).Color, Color.Black);
			}
		}
		else if (param.Fill is PictureFillBrush)
			WriteNamedInteger(@"\shplinehollow", 3);
	}
}
