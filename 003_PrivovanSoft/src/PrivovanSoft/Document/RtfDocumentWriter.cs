/*
 * Turns a document's page layout, view options, footnote and endnote settings, separators and
 * sections into RTF control words, and writes the font, color, revision and default-format tables.
 * WriteSectionsAndSettings treats the first section's page setup as the document-wide page size
 * and margins. It then walks every section and writes only the values that differ from that first
 * setup or from RTF defaults. The table writers read the shared index dictionaries fontIndices,
 * foo and styleIndices2 and sort entries by their stored index. Output is appended in call order,
 * so the order of calls sets the order of groups in the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document;

internal sealed partial class RtfDocumentWriter : RtfWriterBase
{
	/// <summary>
	/// Writes document-level settings and then every section in order, each opened with \sectd so
	/// it starts from default section properties. Sections other than the last are closed with
	/// \sect.
	/// </summary>
	private void WriteSectionsAndSettings()
	{
		// With no sections nothing is written, not even document settings. This guard also keeps
		// the Sections[0] access below in range.
		if (document.Sections.Count == 0)
		{
			return;
		}
		// listItems stays null unless the save options ask for list items to be calculated.
		IEnumerable<ListItem> listItems = null;
		if (saveOptions.CalculateListItems)
		{
			listItems = document.CalculateListItems();
		}
		// The first section supplies the document-wide page size and margins. Later sections
		// repeat them only if they differ.
		PageSetup pageSetup = document.Sections[0].PageSetup;
		// Lengths are stored in points and RTF wants twips (20 per point), and the int cast
		// truncates. For example, a 612 pt page width becomes 12240, and 0.03 pt becomes 0.6 and
		// then 0.
		AppendControlWordValue("paperw", (int)LengthUnitConverter.Convert(pageSetup.PageWidth, LengthUnit.Point, LengthUnit.Twip));
		AppendControlWordValue("paperh", (int)LengthUnitConverter.Convert(pageSetup.PageHeight, LengthUnit.Point, LengthUnit.Twip));
		AppendControlWordValue("margl", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Left, LengthUnit.Point, LengthUnit.Twip));
		AppendControlWordValue("margr", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Right, LengthUnit.Point, LengthUnit.Twip));
		AppendControlWordValue("margt", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Top, LengthUnit.Point, LengthUnit.Twip));
		AppendControlWordValue("margb", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Bottom, LengthUnit.Point, LengthUnit.Twip));
		AppendControlWordValue("gutter", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Gutter, LengthUnit.Point, LengthUnit.Twip));
		if (document.Settings.HasFacingPages)
		{
			AppendControlWord("facingp");
		}
		if (document.Settings.MirrorMargins)
		{
			AppendControlWord("margmirror");
		}
		AppendControlWordValue("deftab", (int)LengthUnitConverter.Convert(document.Settings.DefaultTabStop, LengthUnit.Point, LengthUnit.Twip));
		if (document.Settings.CharacterSpacingControl == CharacterSpacing.DoNotCompress)
		{
			AppendControlWord("dntblnsbdb");
		}
		if (document.Settings.UseIndentAsNumberingTabStop)
		{
			AppendControlWord("indmirror");
		}
		if (document.Settings.UseHtmlParagraphAutoSpacing)
		{
			AppendControlWord("htmautsp");
			AppendControlWord("nonshppgbrk");
		}
		AppendControlWord("viewkind4");
		AppendControlWord("uc1");
		AppendControlWord("pard");
		AppendControlWord("plain");
		if (document.Settings.TrackRevisions)
		{
			AppendControlWord("revisions");
		}
		// The zoom percentage is always written, while the zoom kind is written only when it is
		// not None, as the enum's integer value.
		AppendControlWordValue("viewscale", document.Settings.ZoomPercentage);
		if (document.Settings.ZoomType != ZoomType.None)
		{
			AppendControlWordValue("viewzk", (int)document.Settings.ZoomType);
		}
		// A non-empty page color is written as a \*\shppict group holding a rectangle shape. The
		// shape is floating, placed absolutely against the page, has a default size and wraps
		// top-and-bottom on both sides.
		if (!pageSetup.PageColor.IsEmpty)
		{
			AppendNewLine();
			AppendControlWordValue("readprotdocvar", 1);
			AppendChar('{');
			AppendControlWord("*");
			AppendControlWord("shppict");
			Shape shape = new Shape(document, Layout.Floating(new HorizontalPosition(HorizontalPositionType.Absolute, HorizontalPositionAnchor.Page), new VerticalPosition(VerticalPositionType.Absolute, VerticalPositionAnchor.Page), default(Size)));
			shape.Geometry.SetPreset(Figure.Rectangle);
			shape.Z(pageSetup.PageColor);
			(shape.Layout as FloatingLayout).WrappingStyle = WrappingStyle.TopAndBottom;
			(shape.Layout as FloatingLayout).WrapSide = WrapSide.Both;
			// The false argument is passed through to WriteShape unchanged.
			WriteShape(shape, false);
			AppendChar('}');
			AppendNewLine();
		}
		NoteSettings note = document.Settings.Footnote;
		NoteSettings endnote = document.Settings.Endnote;
		// Only the two listed locations write a footnote word; any other location writes nothing
		// here.
		switch (note.NoteLocation)
		{
		case NoteLocation.Undefined:
			AppendControlWord("fet0");
			break;
		case NoteLocation.BelowText:
			AppendControlWord("ftntj");
			break;
		}
		// For endnotes only end-of-document and end-of-section locations are mapped.
		switch (endnote.NoteLocation)
		{
		case NoteLocation.EndOfDocument:
			AppendControlWord("aenddoc");
			break;
		case NoteLocation.EndOfSection:
			AppendControlWord("aendnotes");
			break;
		}
		// A start number of 1 is the RTF default, so it is written only when it differs.
		if (note.StartAt != 1)
		{
			AppendControlWordValue("ftnstart", note.StartAt);
		}
		if (endnote.StartAt != 1)
		{
			AppendControlWordValue("aftnstart", endnote.StartAt);
		}
		// Footnotes can restart per section or per page. Endnotes below handle only the
		// per-section restart, and continuous numbering writes no word.
		switch (note.NoteNumbering)
		{
		case NoteNumbering.RestartEachSection:
			AppendControlWord("ftnrestart");
			break;
		case NoteNumbering.RestartEachPage:
			AppendControlWord("ftnrstpg");
			break;
		}
		if (endnote.NoteNumbering == NoteNumbering.RestartEachSection)
		{
			AppendControlWord("aftnrestart");
		}
		// Number styles without a case here, and the same in the endnote switch, write no
		// numbering word, so the reader falls back to its default.
		switch (note.NumberStyle)
		{
		case NumberStyle.Decimal:
			AppendControlWord("ftnnar");
			break;
		case NumberStyle.LowerLetter:
			AppendControlWord("ftnnalc");
			break;
		case NumberStyle.UpperLetter:
			AppendControlWord("ftnnauc");
			break;
		case NumberStyle.LowerRoman:
			AppendControlWord("ftnnrlc");
			break;
		case NumberStyle.UpperRoman:
			AppendControlWord("ftnnruc");
			break;
		case NumberStyle.Chicago:
			AppendControlWord("ftnnchi");
			break;
		}
		switch (endnote.NumberStyle)
		{
		case NumberStyle.Decimal:
			AppendControlWord("aftnnar");
			break;
		case NumberStyle.LowerLetter:
			AppendControlWord("aftnnalc");
			break;
		case NumberStyle.UpperLetter:
			AppendControlWord("aftnnauc");
			break;
		case NumberStyle.LowerRoman:
			AppendControlWord("aftnnrlc");
			break;
		case NumberStyle.UpperRoman:
			AppendControlWord("aftnnruc");
			break;
		case NumberStyle.Chicago:
			AppendControlWord("aftnnchi");
			break;
		}
		// Each of the four separator groups is always written, even when its content is empty, as
		// a \* destination so readers that do not know it can skip it.
		AppendChar('{');
		AppendControlWord("*");
		AppendControlWord("ftnsep");
		Z(document.Settings.FootnoteSeparator, 0, null, 0, null, true, true);
		AppendChar('}');
		AppendChar('{');
		AppendControlWord("*");
		AppendControlWord("ftnsepc");
		Z(document.Settings.FootnoteContinuationSeparator, 0, null, 0, null, true, true);
		AppendChar('}');
		AppendChar('{');
		AppendControlWord("*");
		AppendControlWord("aftnsep");
		Z(document.Settings.EndnoteSeparator, 0, null, 0, null, true, true);
		AppendChar('}');
		AppendChar('{');
		AppendControlWord("*");
		AppendControlWord("aftnsepc");
		Z(document.Settings.EndnoteContinuationSeparator, 0, null, 0, null, true, true);
		AppendChar('}');
		// Shapes and shape groups found anywhere in the document are passed to Z before any
		// section is written.
		Z(document.GetChildElements(true, ElementType.Shape, ElementType.ShapeGroup).Cast<ShapeBase>());
		PageSetup firstPageSetup = pageSetup;
		SectionCollection sections = document.Sections;
		// num is both the loop index and the test for the last section, which changes how the
		// section is ended.
		for (int num = 0; num < sections.Count; num++)
		{
			Section section = sections[num];
			pageSetup = section.PageSetup;
			AppendNewLine();
			AppendControlWord("sectd");
			// Only these four break kinds write a word. A new-page start, which is the RTF
			// default, and any other value write nothing.
			switch (section.PageSetup.SectionStart)
			{
			case SectionStart.Continuous:
				AppendControlWord("sbknone");
				break;
			case SectionStart.EvenPage:
				AppendControlWord("sbkeven");
				break;
			case SectionStart.OddPage:
				AppendControlWord("sbkodd");
				break;
			case SectionStart.NewColumn:
				AppendControlWord("sbkcol");
				break;
			}
			// Per-section page size and margins (\...sxn) are written only when at least one of
			// the seven values differs from the first section. Otherwise the document-level values
			// already apply.
			if (pageSetup.PageWidth != firstPageSetup.PageWidth || pageSetup.PageHeight != firstPageSetup.PageHeight || pageSetup.PageMargins.Left != firstPageSetup.PageMargins.Left || pageSetup.PageMargins.Right != firstPageSetup.PageMargins.Right || pageSetup.PageMargins.Top != firstPageSetup.PageMargins.Top || pageSetup.PageMargins.Bottom != firstPageSetup.PageMargins.Bottom || pageSetup.PageMargins.Gutter != firstPageSetup.PageMargins.Gutter)
			{
				AppendControlWordValue("pgwsxn", (int)LengthUnitConverter.Convert(pageSetup.PageWidth, LengthUnit.Point, LengthUnit.Twip));
				AppendControlWordValue("pghsxn", (int)LengthUnitConverter.Convert(pageSetup.PageHeight, LengthUnit.Point, LengthUnit.Twip));
				AppendControlWordValue("marglsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Left, LengthUnit.Point, LengthUnit.Twip));
				AppendControlWordValue("margrsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Right, LengthUnit.Point, LengthUnit.Twip));
				AppendControlWordValue("margtsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Top, LengthUnit.Point, LengthUnit.Twip));
				AppendControlWordValue("margbsxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Bottom, LengthUnit.Point, LengthUnit.Twip));
				AppendControlWordValue("guttersxn", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Gutter, LengthUnit.Point, LengthUnit.Twip));
			}
			// Header and footer distances are written for every section, with no default check.
			AppendControlWordValue("headery", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Header, LengthUnit.Point, LengthUnit.Twip));
			AppendControlWordValue("footery", (int)LengthUnitConverter.Convert(pageSetup.PageMargins.Footer, LengthUnit.Point, LengthUnit.Twip));
			switch (pageSetup.PageNumberStyle)
			{
			case NumberStyle.LowerLetter:
				AppendControlWord("pgnlcltr");
				break;
			case NumberStyle.LowerRoman:
				AppendControlWord("pgnlcrm");
				break;
			case NumberStyle.UpperLetter:
				AppendControlWord("pgnucltr");
				break;
			case NumberStyle.UpperRoman:
				AppendControlWord("pgnucrm");
				break;
			case NumberStyle.Decimal:
				AppendControlWord("pgndec");
				break;
			}
			// \pgnstart appears only when a starting number is set; a null value leaves numbering
			// continuing.
			if (pageSetup.PageStartingNumber.HasValue)
			{
				AppendControlWordValue("pgnstart", pageSetup.PageStartingNumber.Value);
			}
			// 18 pt (360 twips) is treated as the default distance for line numbers, so it is
			// omitted.
			if (pageSetup.LineNumberDistanceFromText != 18.0)
			{
				AppendControlWordValue("linex", (int)LengthUnitConverter.Convert(pageSetup.LineNumberDistanceFromText, LengthUnit.Point, LengthUnit.Twip));
			}
			if (pageSetup.LineNumberIncrement != 1)
			{
				AppendControlWordValue("linemod", pageSetup.LineNumberIncrement);
			}
			if (pageSetup.LineStartingNumber != 1)
			{
				AppendControlWordValue("linestarts", pageSetup.LineStartingNumber);
			}
			switch (pageSetup.LineNumberRestartSetting)
			{
			case LineNumberRestartSetting.Continuous:
				AppendControlWord("linecont");
				break;
			case LineNumberRestartSetting.NewPage:
				AppendControlWord("linerstpg");
				break;
			case LineNumberRestartSetting.NewSection:
				AppendControlWord("linerestart");
				break;
			}
			if (pageSetup.Orientation == Orientation.Landscape)
			{
				AppendControlWord("lndscpsxn");
			}
			if (pageSetup.TitlePage)
			{
				AppendControlWord("titlepg");
			}
			// A border is written only if it has a value and its style is not Nil.
			foreach (SingleBorderType supportedBorderType in pageSetup.Borders.SupportedBorderTypes)
			{
				SingleBorder? singleBorder = pageSetup.Borders.u(supportedBorderType);
				if (singleBorder.HasValue && singleBorder.Value.Style != BorderStyle.Nil)
				{
					switch (supportedBorderType)
					{
					case SingleBorderType.Top:
						AppendControlWord("pgbrdrt");
						break;
					case SingleBorderType.Bottom:
						AppendControlWord("pgbrdrb");
						break;
					case SingleBorderType.Left:
						AppendControlWord("pgbrdrl");
						break;
					case SingleBorderType.Right:
						AppendControlWord("pgbrdrr");
						break;
					// Supported types other than the four sides skip the rest of the iteration via
					// continue, so AppendBorder is never reached for them. Without this, a border
					// would be written with no side word before it.
					default:
						continue;
					}
					AppendBorder(singleBorder.Value);
				}
			}
			// One column is the default, so \cols is written only for two or more columns. \colsx
			// is written whenever spacing differs from 36 pt (720 twips), even for one column.
			if (pageSetup.TextColumns.Count > 1)
			{
				AppendControlWordValue("cols", pageSetup.TextColumns.Count);
			}
			if (pageSetup.TextColumns.SpaceBetween != 36.0)
			{
				AppendControlWordValue("colsx", (int)LengthUnitConverter.Convert(pageSetup.TextColumns.SpaceBetween, LengthUnit.Point, LengthUnit.Twip));
			}
			if (pageSetup.TextColumns.LineBetween)
			{
				AppendControlWord("linebetcol");
			}
			// For uneven columns each one gets a 1-based \colno followed by its width and the
			// space after it. For example, the second column writes \colno2.
			if (!pageSetup.TextColumns.EvenlySpaced)
			{
				for (int i = 0; i < pageSetup.TextColumns.Count; i++)
				{
					AppendControlWordValue("colno", i + 1);
					AppendControlWordValue("colw", (int)LengthUnitConverter.Convert(pageSetup.TextColumns[i].Width, LengthUnit.Point, LengthUnit.Twip));
					AppendControlWordValue("colsr", (int)LengthUnitConverter.Convert(pageSetup.TextColumns[i].SpaceAfter, LengthUnit.Point, LengthUnit.Twip));
				}
			}
			// These use the section's own note settings, written with the s-prefixed section forms
			// of the words used at document level.
			NoteSettings footnoteSettings = section.FootnoteSettings;
			NoteSettings endnoteSettings = section.EndnoteSettings;
			switch (footnoteSettings.NoteLocation)
			{
			case NoteLocation.Undefined:
				AppendControlWord("endnotes");
				break;
			case NoteLocation.BelowText:
				AppendControlWord("sftntj");
				break;
			}
			if (footnoteSettings.StartAt != 1)
			{
				AppendControlWordValue("sftnstart", footnoteSettings.StartAt);
			}
			if (endnoteSettings.StartAt != 1)
			{
				AppendControlWordValue("saftnstart", endnoteSettings.StartAt);
			}
			switch (footnoteSettings.NoteNumbering)
			{
			case NoteNumbering.RestartEachSection:
				AppendControlWord("sftnrestart");
				break;
			case NoteNumbering.RestartEachPage:
				AppendControlWord("sftnrstpg");
				break;
			}
			if (endnoteSettings.NoteNumbering == NoteNumbering.RestartEachSection)
			{
				AppendControlWord("saftnrestart");
			}
			switch (footnoteSettings.NumberStyle)
			{
			case NumberStyle.Decimal:
				AppendControlWord("sftnnar");
				break;
			case NumberStyle.LowerLetter:
				AppendControlWord("sftnnalc");
				break;
			case NumberStyle.UpperLetter:
				AppendControlWord("sftnnauc");
				break;
			case NumberStyle.LowerRoman:
				AppendControlWord("sftnnrlc");
				break;
			case NumberStyle.UpperRoman:
				AppendControlWord("sftnnruc");
				break;
			case NumberStyle.Chicago:
				AppendControlWord("sftnnchi");
				break;
			}
			switch (endnoteSettings.NumberStyle)
			{
			case NumberStyle.Decimal:
				AppendControlWord("saftnnar");
				break;
			case NumberStyle.LowerLetter:
				AppendControlWord("saftnnalc");
				break;
			case NumberStyle.UpperLetter:
				AppendControlWord("saftnnauc");
				break;
			case NumberStyle.LowerRoman:
				AppendControlWord("saftnnrlc");
				break;
			case NumberStyle.UpperRoman:
				AppendControlWord("saftnnruc");
				break;
			case NumberStyle.Chicago:
				AppendControlWord("saftnnchi");
				break;
			}
			// First-page header and footer are written only when the section has a title page. For
			// each header or footer, its shapes go to Z before its group opens.
			if (section.PageSetup.TitlePage)
			{
				if (section.HeadersFooters[HeaderFooterType.HeaderFirst] is HeaderFooter headerFooter)
				{
					Z(headerFooter.GetChildElements(true, ElementType.Shape, ElementType.ShapeGroup).Cast<ShapeBase>());
					AppendChar('{');
					AppendControlWord("headerf");
					Z(headerFooter.Blocks, 0, null, 0, null, true, true);
					AppendChar('}');
				}
				if (section.HeadersFooters[HeaderFooterType.FooterFirst] is HeaderFooter headerFooter2)
				{
					Z(headerFooter2.GetChildElements(true, ElementType.Shape, ElementType.ShapeGroup).Cast<ShapeBase>());
					AppendChar('{');
					AppendControlWord("footerf");
					Z(headerFooter2.Blocks, 0, null, 0, null, true, true);
					AppendChar('}');
				}
			}
			if (section.HeadersFooters[HeaderFooterType.HeaderDefault] is HeaderFooter headerFooter3)
			{
				Z(headerFooter3.GetChildElements(true, ElementType.Shape, ElementType.ShapeGroup).Cast<ShapeBase>());
				AppendChar('{');
				AppendControlWord("header");
				Z(headerFooter3.Blocks, 0, null, 0, null, true, true);
				AppendChar('}');
			}
			if (section.HeadersFooters[HeaderFooterType.FooterDefault] is HeaderFooter headerFooter4)
			{
				Z(headerFooter4.GetChildElements(true, ElementType.Shape, ElementType.ShapeGroup).Cast<ShapeBase>());
				AppendChar('{');
				AppendControlWord("footer");
				Z(headerFooter4.Blocks, 0, null, 0, null, true, true);
				AppendChar('}');
			}
			// Even-page headers and footers (\headerl, \footerl) are written only when the
			// document uses facing pages.
			if (document.Settings.HasFacingPages)
			{
				if (section.HeadersFooters[HeaderFooterType.HeaderEven] is HeaderFooter headerFooter5)
				{
					Z(headerFooter5.GetChildElements(true, ElementType.Shape, ElementType.ShapeGroup).Cast<ShapeBase>());
					AppendChar('{');
					AppendControlWord("headerl");
					Z(headerFooter5.Blocks, 0, null, 0, null, true, true);
					AppendChar('}');
				}
				if (section.HeadersFooters[HeaderFooterType.FooterEven] is HeaderFooter headerFooter6)
				{
					Z(headerFooter6.GetChildElements(true, ElementType.Shape, ElementType.ShapeGroup).Cast<ShapeBase>());
					AppendChar('{');
					AppendControlWord("footerl");
					Z(headerFooter6.Blocks, 0, null, 0, null, true, true);
					AppendChar('}');
				}
			}
			AppendNewLine();
			// The flag passed to Z is true only for the last section.
			Z(section.Blocks, 0, null, 0, null, num == sections.Count - 1, false);
			if (num < sections.Count - 1)
			{
				// LastOrDefault returns null for an empty Blocks collection, so an empty section
				// also gets a \par. This way \sect always follows a paragraph mark when the final
				// block is not a Paragraph.
				if (!(section.Blocks.LastOrDefault() is Paragraph))
				{
					AppendControlWord("par");
				}
				AppendControlWord("sect");
			}
			else
			{
				// The last section gets no \sect. Instead WriteRevisionGroup is called with null.
				WriteRevisionGroup(null);
			}
		}
		// Keeps the list items computed at the start reachable until every section has been
		// written.
		GC.KeepAlive(listItems);
	}

	/// <summary>
	/// Writes the \fonttbl group with one entry per font name, ordered by its index so \fN numbers
	/// appear ascending. Each entry is the name followed by a space.
	/// </summary>
	private void WriteFontTable()
	{
		AppendChar('{');
		AppendControlWord("fonttbl");
		foreach (KeyValuePair<string, int> item in fontIndices.ToList().OrderBy((KeyValuePair<string, int> x) => x.Value))
		{
			AppendChar('{');
			AppendControlWordValue("f", item.Value);
			AppendControlWordValue("additive", 0);
			AppendAsciiText(item.Key + " ");
			AppendChar('}');
		}
		AppendChar('}');
	}

	/// <summary>
	/// The lone semicolon after \colortbl writes an empty first entry, which RTF readers treat as
	/// the automatic color. Colors from foo then follow, in ascending order of their stored index.
	/// </summary>
	private void WriteColorTable()
	{
		AppendChar('{');
		AppendControlWord("colortbl");
		AppendChar(';');
		foreach (KeyValuePair<Color, int> item in foo.ToList().OrderBy((KeyValuePair<Color, int> x) => x.Value))
		{
			AppendControlWordValue("red", item.Key.R);
			AppendControlWordValue("green", item.Key.G);
			AppendControlWordValue("blue", item.Key.B);
			AppendChar(';');
		}
		AppendChar('}');
	}

	/// <summary>
	/// Writes a \*\revtbl group whose first entry comes from StringTable. Every key of
	/// styleIndices2 follows, ordered by its index.
	/// </summary>
	private void WriteStyleTable()
	{
		AppendChar('{');
		AppendControlWord("*");
		AppendControlWord("revtbl");
		AppendChar('{');
		AppendAsciiText(StringTable.Z(-1806938403));
		AppendChar('}');
		foreach (KeyValuePair<string, int> item in styleIndices2.ToList().OrderBy((KeyValuePair<string, int> x) => x.Value))
		{
			AppendChar('{');
			AppendAsciiText(item.Key + " ");
			AppendChar('}');
		}
		AppendChar('}');
	}

	/// <summary>
	/// Wraps the document's default character format in a \*\defchp destination. The true argument
	/// is passed through to WriteCharacterFormat.
	/// </summary>
	private void WriteDefaultCharacterFormat()
	{
		AppendChar('{');
		AppendControlWord("*");
		AppendControlWord("defchp");
		WriteCharacterFormat(document.DefaultCharacterFormat, true);
		AppendChar('}');
	}

	/// <summary>
	/// Wraps the document's default paragraph format in a \*\defpap destination, using the same
	/// paragraph writer as ordinary paragraphs.
	/// </summary>
	private void WriteDefaultParagraphFormat()
	{
		AppendChar('{');
		AppendControlWord("*");
		AppendControlWord("defpap");
		WriteParagraphFormat(document.DefaultParagraphFormat);
		AppendChar('}');
	}
}
