/*
 * Serializes a Workbook into XML parts of an output archive, using the workbook's source storage
 * as a template for every part it does not rebuild. WriteDocument fixes the order: the sheets come
 * first, each with its optional drawing, comment, shape and media parts, and then the workbook
 * part, shared strings, styles and document properties. Last, every source entry still listed in
 * remainingEntries is copied unchanged. Writing the sheets fills the shared state the later parts
 * read: sharedStrings collects cell text, RegisterXf fills the style tables, and each regenerated
 * part is struck from remainingEntries. Relationship maps are built per part and saved only once
 * that part's XML is complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using SkiaSharp;

/// <summary>
/// Holds state for a whole write. The style tables and sharedStrings are filled while sheets are
/// written and are never reset by this class. Only remainingEntries is rebuilt at each
/// WriteDocument call, commentAuthors is cleared per sheet, and the cached style indices are
/// cleared by WriteCellFormats.
/// </summary>
internal sealed class SpreadsheetWriter : ProfileBase {
	/// <summary>
	/// Maps source entry names to content types and is cloned from the source storage at the start
	/// of WriteDocument. Each part this writer regenerates is removed from it, and
	/// CopyRemainingEntries copies whatever is left. A missing Remove therefore lets a source copy
	/// overwrite or duplicate a new part. Removing an entry too early hides a source part that
	/// CopyMediaParts, CopyVmlShapes or CopyDrawingElements still look up here. CreateUniqueName
	/// also checks this table, so new names avoid entries still listed.
	/// </summary>
	private Hashtable remainingEntries;
	/// <summary>
	/// Raw text of one embedded resource. WriteShapeTemplate writes it verbatim once near the top
	/// of each comment shape part.
	/// </summary>
	private readonly string shapeTemplateText;
	/// <summary>
	/// A second embedded resource that stays open for the writer's lifetime. WriteCommentShape
	/// rewinds it to position 0 and parses it again for every comment, so it has to be seekable.
	/// </summary>
	private readonly Stream shapeTemplateStream;
	/// <summary>
	/// Maps image bytes to the part name they were saved under. Dictionary&lt;byte[], string&gt;
	/// compares arrays by reference, so only the same array instance is reused; two arrays with
	/// equal contents are saved as two parts. The dictionary is created lazily in WriteDrawing and
	/// shared by all sheets, so one array used on several sheets is stored once.
	/// </summary>
	private Dictionary<byte[], string> imagePaths;
	private OutputOptions options;

	/// <summary>
	/// Registered cell format entries in index order. ArrayList.Add returns the new position, which
	/// RegisterXf stores as the entry's ObjectIndex and which cells then write as their style
	/// reference.
	/// </summary>
	private readonly ArrayList xfEntries = new();
	private readonly ObjectList fonts = new();
	/// <summary>
	/// Number format table. WriteNumberFormats writes only the positions 164 and above.
	/// </summary>
	private readonly NameTable numberFormats = new(false);
	private readonly ObjectList fills = new();
	private readonly ObjectList borders = new();
	/// <summary>
	/// Distinct comment author labels of the sheet being written, in first-seen order.
	/// WriteSheetData fills it, WriteAuthors writes it and WriteComment looks up each record's
	/// position in it, so the list must not change between those calls.
	/// </summary>
	private readonly ArrayList commentAuthors = new();
	/// <summary>
	/// Supplies the number from 0 to 9999 that CreateUniqueName puts into each candidate part name.
	/// </summary>
	private readonly Random random = new();
	/// <summary>
	/// English Metric Units per point. Lengths held in points are multiplied by this and truncated
	/// to int, so 2.5 points becomes 31750 and 10.5 points becomes 133350.
	/// </summary>
	private readonly double emuPerPoint = 12700.0;
	/// <summary>
	/// Shared string table in output order. Each cell stored as text appends a new entry without
	/// looking for an equal one, and the cell records that entry's position. The count
	/// WriteSharedStrings writes therefore equals the number of such cells, not the number of
	/// distinct texts.
	/// </summary>
	private readonly List<TextPartCollection> sharedStrings = new();

	/// <summary>
	/// Falls back to a new OutputOptions when none is passed. It then registers the workbook's
	/// default cell format, appends a starting fill and loads the two embedded template resources
	/// used for comment shapes.
	/// </summary>
	public SpreadsheetWriter(ArchiveWriter archive, Workbook workbook, OutputOptions outputOptions) : base(archive, workbook) {
		SetOptions(outputOptions ?? new OutputOptions());
		workbook.GetRowBuffer().Z();
		var entry = new XfEntry(workbook.GetRowBuffer(), false, workbook.GetSheetTitle(), workbook.zoomScale);
		// Registered before any sheet is written, so this entry sits at position 0 of xfEntries.
		// Its font, fill and border are also the first items added to their lists.
		RegisterXf(entry);

		// Appended after the default entry's fill, so it follows that fill in the list WriteFills
		// writes.
		fills.Add(new Kb(AnchorKind.HorizontalVertical,
			SKColors.Black, SKColors.White));

		var assembly = Assembly.GetExecutingAssembly();
		// A missing resource yields a null stream, and StreamReader throws ArgumentNullException
		// on it, so the constructor fails at once.
		shapeTemplateText = new StreamReader(assembly.GetManifestResourceStream(EmbeddedStrings.GetString(-1351997898))).ReadToEnd();
		shapeTemplateStream = assembly.GetManifestResourceStream(EmbeddedStrings.GetString(-1351997842));
	}

	public OutputOptions GetOptions()
		=> options;

	private void SetOptions(OutputOptions value)
		=> options = value;

	public override void WriteDocument() {
		// Cloned, so removing entries while writing leaves the source storage's own table
		// untouched.
		remainingEntries = (Hashtable)idg.storage.customProperties.Clone();
		// The sheets are written inside this call. It must come before WriteSharedStrings and
		// WriteStyles because writing cells fills sharedStrings and the style tables those two
		// read.
		WriteWorkbookPart();

		WriteSharedStrings();
		WriteStyles();

		WriteDocumentProperties();
		// Runs last so it copies only the entries that no earlier step claimed or removed.
		CopyRemainingEntries();
	}

	/// <summary>
	/// Writes each selected sheet, then the workbook part that lists them, and finally saves the
	/// workbook's relationship map. list holds one relationship id per source sheet index and is
	/// passed to WriteWorkbook, which lists only the non-null slots.
	/// </summary>
	private void WriteWorkbookPart() {
		var list = new List<string>();
		var rels = new RelationshipMap();
		rels.Z(EmbeddedStrings.GetString(-1351994988), idg.storage);
		rels.jjw(EmbeddedStrings.GetString(-1351997781));

		var sheets = idg.GetWorksheets();
		var num = sheets.GetCount();
		// One slot per workbook sheet; a skipped sheet keeps a null relationship id.
		list.AddRange(new string[num]);
		for (var i = 0; i < num; i++) {
			// Sheet selection by GetDimensions(). A first value of -1 skips odd indices, so sheets
			// 0, 2 and 4 are kept; -2 skips even ones, keeping 1 and 3. A first value of 0 or more
			// keeps only the listed indices, so {0, 3} keeps sheets 0 and 3. A null result keeps
			// every sheet.
			if (GetOptions().GetDimensions() != null && GetOptions().GetDimensions()[0] == -1 && i % 2 == 1)
				continue;

			if (GetOptions().GetDimensions() != null && GetOptions().GetDimensions()[0] == -2 && i % 2 == 0)
				continue;

			if (GetOptions().GetDimensions() != null && GetOptions().GetDimensions()[0] > -1 && !GetOptions().GetDimensions().Contains(i))
				continue;

			// Resets the countdown that WriteDrawing decrements. When it reaches 0 there, the
			// source drawing part named by meta.Name is removed from remainingEntries so
			// CopyRemainingEntries does not copy it. For example, Rows 1 gives Columns 1, and this
			// sheet's drawing brings it to 0.
			if (sheets[i].SharedHandle is ReportMetadata meta)
				meta.Columns = meta.Rows;

			// The part number follows the sheet's source index plus one, not the count of sheets
			// written. With {0, 3} selected, the parts are numbered 1 and 4.
			var text = EmbeddedStrings.GetString(-1351999209) + (i + 1) + EmbeddedStrings.GetString(-1352089571);
			// The id that rels.Z returns is stored at the sheet's own index, so WriteSheetList can
			// pair it with sheets[i].
			list[i] = rels.Z(EmbeddedStrings.GetString(-1351997781), text);
			WriteSheet(sheets[i], EmbeddedStrings.GetString(-1351998328) + text);
		}

		// Runs only after the loop, because writing the sheets still reads remainingEntries for
		// content types and source parts. It then removes the source entries whose content type
		// matches one this writer regenerates: the sheet, comments, shape and drawing types passed
		// to CreateStream here, and with exactOnly false any type starting with the prefix
		// SaveImage uses.
		RemoveEntriesOfType(EmbeddedStrings.GetString(-1351992306), true);
		RemoveEntriesOfType(EmbeddedStrings.GetString(-1351925962), false);

		RemoveEntriesOfType(EmbeddedStrings.GetString(-1351999170), true);

		RemoveEntriesOfType(EmbeddedStrings.GetString(-1351999119), true);
		RemoveEntriesOfType(EmbeddedStrings.GetString(-1351999056), true);
		RemoveEntriesOfType(EmbeddedStrings.GetString(-1351998992), true);

		// WriteWorkbook removes the workbook entry from remainingEntries itself and rewrites the
		// source workbook XML with the collected relationship ids.
		WriteWorkbook(sheets, list.ToArray());

		// When rels.jjy finds nothing for this relation type, a relationship to the same part name
		// WriteSharedStrings later creates is added.
		if (rels.jjy(EmbeddedStrings.GetString(-1351999456)) == null)
			rels.Z(EmbeddedStrings.GetString(-1351999456), EmbeddedStrings.GetString(-1351995346));

		// Saved last so the map includes every sheet relationship added in the loop. The entry
		// RelationshipMap.jjv derives from the workbook part name is then dropped so the source
		// version is not copied over it.
		rels.u(EmbeddedStrings.GetString(-1351994988), idf);
		remainingEntries.Remove(RelationshipMap.jjv(EmbeddedStrings.GetString(-1351994988)));
	}

	/// <summary>
	/// Writes one sheet part. Each element writer appends to the same forward-only XmlTextWriter,
	/// so the order of these calls is the order of elements in the output, and moving a call moves
	/// its element. Relationships for hyperlinks, drawing, comments and the extra part collect in
	/// rels and are saved only after the root element closes.
	/// </summary>
	private void WriteSheet(Worksheet sheet, string partName) {
		var stream = idf.CreateStream(partName, EmbeddedStrings.GetString(-1351992306));

		var rels = new RelationshipMap();
		var meta = sheet.SharedHandle as ReportMetadata;
		if (meta != null && meta.Author != null)
			rels.Z(meta.Author, idg.storage);

		rels.jjw(EmbeddedStrings.GetString(-1351999352));
		rels.jjw(EmbeddedStrings.GetString(-1351999242));
		rels.jjw(EmbeddedStrings.GetString(-1351928534));
		rels.jjw(EmbeddedStrings.GetString(-1351925772));

		// UTF8Encoding(false) keeps the byte order mark out of the part; every part writer in this
		// class is built the same way.
		XmlTextWriter xmlTextWriter = new(stream, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
		try {
			// WriteStartDocument(true) emits the XML declaration with standalone set to yes.
			xmlTextWriter.WriteStartDocument(standalone: true);
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351998685));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352029224), EmbeddedStrings.GetString(-1351998637));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998573), EmbeddedStrings.GetString(-1351944554));

			WriteSheetProperties(sheet, xmlTextWriter);
			WriteSheetViews(sheet, xmlTextWriter);
			WriteSheetFormat(sheet, xmlTextWriter);
			WriteColumns(sheet, xmlTextWriter);
			// Must come before WriteLinks and WriteComments. It stamps each comment record and
			// link endpoint with the row and column of its cell and collects commentAuthors, which
			// those later calls read.
			WriteSheetData(sheet, xmlTextWriter);
			WriteSheetState(sheet, xmlTextWriter);
			// WriteKeywords, WriteDescription and the Owner and Reference fragments below write
			// stored metadata text raw. Each fragment must already be well-formed XML, because
			// WriteRaw does not check or escape it.
			WriteKeywords(meta, xmlTextWriter);
			WriteMergeCells(sheet.GetNamedStyles().Z(), xmlTextWriter);
			if (sheet.Drawings != null)
				WriteFormatRules(sheet.Drawings, xmlTextWriter);

			WriteDescription(meta, xmlTextWriter);
			WriteLinks(sheet, xmlTextWriter, rels);
			WritePrintOptions(sheet.GetSheetFormat(), xmlTextWriter);
			WritePageMargins(sheet.GetSheetFormat(), xmlTextWriter);
			WritePageSetup(sheet.GetSheetFormat(), xmlTextWriter);
			WriteHeaderFooter(sheet, xmlTextWriter);
			WriteRanges(sheet.GetPrintSetup(), xmlTextWriter, EmbeddedStrings.GetString(-1351991382));
			WriteRanges(sheet.GetPrintOptions(), xmlTextWriter, EmbeddedStrings.GetString(-1351991334));
			// A drawing part is created when the sheet has drawing items or its metadata names a
			// source drawing part (meta.Name). The reference element with the id from rels.Z is
			// written first, and the part itself right after under the same new name.
			if (sheet.GetCells().Count() > 0 || (meta != null && meta.Name != null)) {
				var drawingName = CreateUniqueName(EmbeddedStrings.GetString(-1351991559), EmbeddedStrings.GetString(-1351998587), EmbeddedStrings.GetString(-1352029248));
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351924770));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992132), rels.Z(EmbeddedStrings.GetString(-1351999352), drawingName));
				xmlTextWriter.WriteEndElement();
				WriteDrawing(sheet, drawingName);
			}

			// Runs late because comments need the authors and cell positions WriteSheetData
			// stored. Its relationships join rels before rels is saved below.
			WriteComments(sheet, rels, xmlTextWriter);
			WriteExtraPart(rels, meta, xmlTextWriter);
			if (meta != null) {
				DataConvert.WriteRawIfNotNull(meta.Owner, xmlTextWriter);
				if (meta.Reference != null)
					xmlTextWriter.WriteRaw(meta.Reference);
			}

			xmlTextWriter.WriteEndElement();
			// The sheet's relationships are saved only after the root closes. Two remainingEntries
			// keys are then removed: the relationship entry for this part name and a variant with
			// one substring replaced, so neither source copy is copied over the new parts.
			rels.u(partName, idf);
			var key = RelationshipMap.jjv(partName);
			remainingEntries.Remove(key);
			remainingEntries.Remove(key.Replace(EmbeddedStrings.GetString(-1351998537), EmbeddedStrings.GetString(-1351998508)));
		} finally {
			// Closes the writer and, with it, the part stream even when a step above throws.
			xmlTextWriter.Close();
		}
	}

	/// <summary>
	/// Writes the element only when at least one of the four flags is set, with one attribute for
	/// each set flag. All four attributes carry the same constant value.
	/// </summary>
	private void WritePrintOptions(PageSetupOptions setup, XmlTextWriter xmlTextWriter) {
		if (setup.Z() || setup.u() || setup.y() || setup.C()) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991753));
			if (setup.u())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992801), EmbeddedStrings.GetString(-1351913231));

			if (setup.Z())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992828), EmbeddedStrings.GetString(-1351913231));

			if (setup.C())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992340), EmbeddedStrings.GetString(-1351913231));

			if (setup.y())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992324), EmbeddedStrings.GetString(-1351913231));

			xmlTextWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes a range collection under the element name passed in text. ranges.mav() supplies the
	/// count, which goes into two attributes, and each IntTriple becomes one child with its three
	/// numbers and a fixed flag. Nothing is written when the count is 0 or less.
	/// </summary>
	private void WriteRanges(RangeCollectionBase ranges, XmlTextWriter xmlTextWriter, string text) {
		var num = ranges.mav();
		if (num > 0) {
			xmlTextWriter.WriteStartElement(text);
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), num.ToString());
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998487), num.ToString());

			foreach (IntTriple range in ranges) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991579));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025579), range.first.ToString());
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352031170), range.second.ToString());
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352031180), range.third.ToString());
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998960), EmbeddedStrings.GetString(-1351913231));
				xmlTextWriter.WriteEndElement();
			}

			xmlTextWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Reserves two fresh part names and lets WriteCommentParts create whichever parts the sheet
	/// needs. It then checks the output archive to learn which exist: an existing shape part gets a
	/// reference element in the sheet, and an existing comments part gets a relationship only.
	/// </summary>
	private void WriteComments(Worksheet sheet, RelationshipMap rels, XmlTextWriter xmlTextWriter) {
		var text = CreateUniqueName(EmbeddedStrings.GetString(-1351991559), EmbeddedStrings.GetString(-1351998970), EmbeddedStrings.GetString(-1351998926));
		var text2 = CreateUniqueName(EmbeddedStrings.GetString(-1351998328), EmbeddedStrings.GetString(-1351998936), EmbeddedStrings.GetString(-1352029248));
		WriteCommentParts(sheet, text, text2);

		if (idf.customProperties.Contains(text)) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991681));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992132), rels.Z(EmbeddedStrings.GetString(-1351999242), text));
			xmlTextWriter.WriteEndElement();
		}

		if (idf.customProperties.Contains(text2)) {
			// Cleared after the comments part has been written from it, so the next sheet collects
			// its authors from scratch.
			commentAuthors.Clear();
			rels.Z(EmbeddedStrings.GetString(-1351928534), text2);
		}
	}

	/// <summary>
	/// When the metadata names a source part (meta.Subject) that is still pending, its bytes are
	/// copied unchanged into a new, uniquely named part. The new part has the same content type
	/// CreatePartWriter uses and is referenced from the sheet. The media that partRels lists are
	/// copied, and partRels is saved under the new name.
	/// </summary>
	private void WriteExtraPart(RelationshipMap rels, ReportMetadata meta, XmlTextWriter xmlTextWriter) {
		if (meta is { Subject: not null } && remainingEntries.Contains(meta.Subject)) {
			var text = CreateUniqueName(EmbeddedStrings.GetString(-1351991559), EmbeddedStrings.GetString(-1351998970), EmbeddedStrings.GetString(-1351998926));
			RelationshipMap partRels = new();
			using (var stream = idf.CreateStream(text, EmbeddedStrings.GetString(-1351999119))) {
				partRels.Z(meta.Subject, idg.storage);
				DataConvert.CopyStream(idg.storage.OpenStream(meta.Subject), stream);
			}

			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991657));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992132), rels.Z(EmbeddedStrings.GetString(-1351999242), text));
			xmlTextWriter.WriteEndElement();
			CopyMediaParts(partRels);
			partRels.u(text, idf);
		}
	}

	/// <summary>
	/// Writes nothing for an unselected sheet. For a selected sheet whose metadata has a Category
	/// fragment and whose Priority equals the current page number, that fragment is replayed raw.
	/// Otherwise an element is built with the page number, when it is non-zero, and a fixed flag.
	/// </summary>
	private void WriteSheetState(Worksheet sheet, XmlTextWriter xmlTextWriter) {
		var meta = sheet.SharedHandle as ReportMetadata;
		if (sheet.IsSelected()) {
			if (meta is { Category: not null } && meta.Priority == sheet.GetPageNumber()) {
				xmlTextWriter.WriteRaw(meta.Category);
				return;
			}

			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991679));

			// The page number is cast to ushort before formatting, so values above 65535 wrap:
			// 70000 becomes 4464.
			if (sheet.GetPageNumber() != 0)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352068024),
					((ushort)sheet.GetPageNumber()).ToString(EmbeddedStrings.GetString(-1351926151), CultureInfo.InvariantCulture));

			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992194), EmbeddedStrings.GetString(-1351913231));
			xmlTextWriter.WriteEndElement();
		}
	}

	private void WriteDescription(ReportMetadata meta, XmlTextWriter xmlTextWriter) {
		if (meta != null)
			DataConvert.WriteRawIfNotNull(meta.Description, xmlTextWriter);
	}

	/// <summary>
	/// Written only when the sheet has this view object. Two flags are written when false and two
	/// when true, and each of six optional strings becomes a child element, in fixed order, when it
	/// is non-null.
	/// </summary>
	private void WriteHeaderFooter(Worksheet sheet, XmlTextWriter xmlTextWriter) {
		if (sheet.HasSheetView()) {
			var spec = sheet.GetSheetView();
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991774));
			if (!spec.Z())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351993061), EmbeddedStrings.GetString(-1352016283));

			if (!spec.y())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351993086), EmbeddedStrings.GetString(-1352016283));

			if (spec.u())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351993039), EmbeddedStrings.GetString(-1351913231));

			if (spec.C())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992998), EmbeddedStrings.GetString(-1351913231));

			if (spec.b() != null)
				xmlTextWriter.WriteElementString(EmbeddedStrings.GetString(-1351992913), spec.b());

			if (spec.U() != null)
				xmlTextWriter.WriteElementString(EmbeddedStrings.GetString(-1351992897), spec.U());

			if (spec.jtd() != null)
				xmlTextWriter.WriteElementString(EmbeddedStrings.GetString(-1351992974), spec.jtd());

			if (spec.jtc() != null)
				xmlTextWriter.WriteElementString(EmbeddedStrings.GetString(-1351993019), spec.jtc());

			if (spec.jtf() != null)
				xmlTextWriter.WriteElementString(EmbeddedStrings.GetString(-1351992943), spec.jtf());

			if (spec.jte() != null)
				xmlTextWriter.WriteElementString(EmbeddedStrings.GetString(-1351992989), spec.jte());

			xmlTextWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Compares two range lists pair by pair and in order, so the same pairs in a different order
	/// count as different. WriteFormatRules uses it to decide whether consecutive rules share one
	/// group.
	/// </summary>
	private bool SameRanges(List<(string, string)> first, List<(string, string)> second) {
		if (first.Count != second.Count)
			return false;

		for (var i = 0; i < first.Count; i++)
			if (first[i].Item1 != second[i].Item1 || first[i].Item2 != second[i].Item2)
				return false;

		return true;
	}

	/// <summary>
	/// Groups rules by their range list. After sorting, each run of consecutive rules with
	/// identical lists shares one group element that carries the range text, and each rule becomes
	/// a child of it. A group is closed when the next rule's list differs, and once more after the
	/// loop.
	/// </summary>
	private void WriteFormatRules(List<FormatRule> list, XmlTextWriter w) {
		// Sorted by the first range pair, comparing item 1 and then item 2 with the tuple's
		// default comparison. A rule whose list is empty makes Z[0] throw
		// ArgumentOutOfRangeException.
		var source = list.OrderBy(rule => rule.Z[0]);
		var currentRanges = new List<(string, string)>();
		foreach (var item in source) {
			var isNewGroup = !SameRanges(currentRanges, item.Z);
			// Closes the previous group only if one was opened; currentRanges is empty before the
			// first rule.
			if (isNewGroup && currentRanges.Count > 0)
				w.WriteEndElement();

			if (isNewGroup) {
				w.WriteStartElement(EmbeddedStrings.GetString(-1351991595));
				var text = string.Empty;
				// Builds the range text. A pair whose ends are equal is written once; otherwise it
				// is start, separator and end. A second separator string follows each pair unless
				// the pair equals the list's last pair by value. For [(A1, A1), (B2, C3)] this
				// gives A1, the list separator, then B2, the range separator and C3.
				foreach (var (start, end) in item.Z) {
					if (start == end)
						text += start;
					else
						text = text + start + EmbeddedStrings.GetString(-1352013753) + end;

					var last = item.Z.Last();
					if (start != last.Item1 || end != last.Item2)
						text += EmbeddedStrings.GetString(-1352011435);
				}

				w.WriteAttributeString(EmbeddedStrings.GetString(-1351997626), text);
				currentRanges = item.Z;
			}

			// One child per rule. Its type attribute is written only for the two RuleKind values
			// in the switch, and the operator attribute only for the eight Comparison2 values
			// listed.
			w.WriteStartElement(EmbeddedStrings.GetString(-1351997574));

			switch (item.kpo()) {
				case RuleKind.Rectangle:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352025658), EmbeddedStrings.GetString(-1351997585));
					break;
				case RuleKind.Ellipse:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352025658), EmbeddedStrings.GetString(-1351997600));
					break;
			}

			w.WriteAttributeString(EmbeddedStrings.GetString(-1351994382), item.u().ToString());
			w.WriteAttributeString(EmbeddedStrings.GetString(-1351997931), item.kpp().ToString());
			switch (item.kpq()) {
				case Comparison2.Bottom:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351959219), EmbeddedStrings.GetString(-1351997456));
					break;
				case Comparison2.Center:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351959219), EmbeddedStrings.GetString(-1351997522));
					break;
				case Comparison2.Fill:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351959219), EmbeddedStrings.GetString(-1351997468));
					break;
				case Comparison2.Right:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351959219), EmbeddedStrings.GetString(-1351918007));
					break;
				case Comparison2.ScaleDown:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351959219), EmbeddedStrings.GetString(-1351997505));
					break;
				case Comparison2.Tile:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351959219), EmbeddedStrings.GetString(-1351997551));
					break;
				case Comparison2.TopRight:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351959219), EmbeddedStrings.GetString(-1351997498));
					break;
				case Comparison2.Top:
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351959219), EmbeddedStrings.GetString(-1351997535));
					break;
			}

			// The first value element is written for every rule; the second only when kps() is
			// non-null.
			w.WriteElementString(EmbeddedStrings.GetString(-1351997948), item.kpr());
			if (item.kps() != null)
				w.WriteElementString(EmbeddedStrings.GetString(-1351997948), item.kps());

			w.WriteEndElement();
		}

		// Closes the last open group; an empty list opened none.
		if (source.Count() != 0)
			w.WriteEndElement();
	}

	private void WriteKeywords(ReportMetadata meta, XmlTextWriter xmlTextWriter) {
		if (meta != null)
			DataConvert.WriteRawIfNotNull(meta.Keywords, xmlTextWriter);
	}

	/// <summary>
	/// Writes the properties element only when it has content: a metadata Location or Notes
	/// fragment, a false Bordered() or Transparent() hyperlink flag, or GetSheetFormat().U() being
	/// true. The early return tests exactly the negation of these conditions.
	/// </summary>
	private void WriteSheetProperties(Worksheet sheet, XmlTextWriter xmlTextWriter) {
		var meta = sheet.SharedHandle as ReportMetadata;
		if (!(meta != null && (meta.Location != null || meta.Notes != null)) &&
		    !(!sheet.GetHyperlinks().Bordered() || !sheet.GetHyperlinks().Transparent() || sheet.GetSheetFormat().U()))
			return;

		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991400));
		if (meta != null && meta.Location != null)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351993206), meta.Location);

		if (meta != null && meta.Notes != null)
			xmlTextWriter.WriteRaw(meta.Notes);

		// The nested element appears only when Bordered() or Transparent() is false, and each
		// false one adds its own attribute with the same constant.
		if (!sheet.GetHyperlinks().Bordered() || !sheet.GetHyperlinks().Transparent()) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351993173));
			if (!sheet.GetHyperlinks().Bordered())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351993094), EmbeddedStrings.GetString(-1352016283));

			if (!sheet.GetHyperlinks().Transparent())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351993111), EmbeddedStrings.GetString(-1352016283));

			xmlTextWriter.WriteEndElement();
		}

		if (sheet.GetSheetFormat().U()) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351993155));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351993142), EmbeddedStrings.GetString(-1351913231));
			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the sheet format element with one fixed attribute and optional ones: the default row
	/// height when it differs from 2340, and the extra row and column counts when positive.
	/// </summary>
	private void WriteSheetFormat(Worksheet sheet, XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991701));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351997601), EmbeddedStrings.GetString(-1351998890));
		// Divided by 256, so 2560 gives 10. The value 2340 (9.140625 after the division) is
		// treated as the default and left out.
		if (sheet.GetDefaultRowHeight() != 2340)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351997643), (sheet.GetDefaultRowHeight() / 256.0).ToString(EmbeddedStrings.GetString(-1351998897), CultureInfo.InvariantCulture));

		if (sheet.GetRows().extraCount > 0)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998907), sheet.GetRows().extraCount.ToString());

		if (sheet.GetColumns().extraCount > 0)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998865), sheet.GetColumns().extraCount.ToString());

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Builds path/text, a number from 0 to 9999, a separator and the lower-cased extension. It
	/// returns the first candidate that neither remainingEntries nor the output archive holds.
	/// After 1000 failed draws it throws ConfigException. A returned name is not reserved: it
	/// counts as taken only after a part has been created under it.
	/// </summary>
	private string CreateUniqueName(string path, string text, string extension) {
		string text3 = null;
		extension = extension.ToLower();
		for (var i = 0; i < 1000; i++) {
			text3 = Path.Combine(path, text + random.Next(10000) + EmbeddedStrings.GetString(-1352013666) + extension);
			if (!remainingEntries.Contains(text3) && !idf.customProperties.Contains(text3))
				return text3;
		}

		throw new ConfigException(EmbeddedStrings.GetString(-1351998823));
	}

	/// <summary>
	/// Writes one element per link endpoint. The cell comes from RetryCount (the row) and
	/// TimeoutSeconds (the column), which WriteSheetData stamped on it. When that cell belongs to a
	/// range found through sheet.GetSelection(), the whole range is written as top-left, separator,
	/// bottom-right; otherwise the single address is written.
	/// </summary>
	private void WriteLinks(Worksheet sheet, XmlTextWriter xmlTextWriter, RelationshipMap rels) {
		var links = sheet.GetMergeCells();
		if (links.GetCount() <= 0)
			return;

		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991783));
		foreach (ServiceEndpoint item in links) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351916959));
			var range = sheet.GetSelection().Z(item.GetRetryCount(), item.GetTimeoutSeconds()).jwb();
			var text2 = range == null ? CellRange.FormatAddress(item.GetRetryCount(), item.GetTimeoutSeconds()) : range.TopLeftAddress() + EmbeddedStrings.GetString(-1352013753) + range.BottomRightAddress();
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352128385), text2);
			// An invalid URI is written raw as an attribute. A valid one gets a relationship in
			// rels, passed with an extra mode argument, and is referenced by the returned id.
			if (!item.IsUriValid())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351991501), item.GetSourceUri());
			else
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992132), rels.Z(EmbeddedStrings.GetString(-1351925772), item.GetSourceUri(), EmbeddedStrings.GetString(-1351998807)));

			if (item.GetSourceName() != string.Empty)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351922528), item.GetSourceName());

			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Copies shapes from the source part named by meta.Source into the open shape part, but only
	/// while that source is still pending. Children of the first element with the root's tag name
	/// are copied, except a child with the given name and id, any child that contains a node
	/// matching the XPath, and the layout element. WriteShapeLayout has already written the layout
	/// element, so the part does not get it twice.
	/// </summary>
	private void CopyVmlShapes(ReportMetadata meta, XmlTextWriter w, string partName) {
		XmlDocument xmlDocument = new();
		if (!remainingEntries.Contains(meta.Source))
			return;

		xmlDocument.Load(idg.storage.OpenStream(meta.Source));
		var xmlNode = xmlDocument.GetElementsByTagName(EmbeddedStrings.GetString(-1352029248))[0];
		XmlNamespaceManager xmlNamespaceManager = new(xmlDocument.NameTable);
		// Registers the prefix that the XPath string used below relies on.
		xmlNamespaceManager.AddNamespace(EmbeddedStrings.GetString(-1352088955), EmbeddedStrings.GetString(-1351998026));
		foreach (XmlNode childNode in xmlNode.ChildNodes)
			if (childNode.Name != EmbeddedStrings.GetString(-1351998760) || childNode.Attributes[EmbeddedStrings.GetString(-1352025579)].Value != EmbeddedStrings.GetString(-1351998778))
				if (childNode.SelectSingleNode(EmbeddedStrings.GetString(-1351998729), xmlNamespaceManager) == null && childNode.Name != EmbeddedStrings.GetString(-1351996097))
					childNode.WriteTo(w);
	}

	/// <summary>
	/// Creates the comments part and the shape part lazily: both writers open on the first comment
	/// record, so a sheet without comments gets neither. When the metadata names a source shape
	/// part, the shape part is created without the template to carry the copied shapes. Comments
	/// are numbered from 1 in row-store order. The finally block closes whichever writers were
	/// opened.
	/// </summary>
	private void WriteCommentParts(Worksheet sheet, string vmlName, string commentsName) {
		XmlTextWriter xmlTextWriter =
			null;
		XmlTextWriter xmlTextWriter2 =
			null;
		var num = 0;
		var meta = sheet.SharedHandle as ReportMetadata;
		RelationshipMap rels = new();
		try {
			foreach (CellLayout item in sheet.GetRowStore())
				if (item is TextRecord2 record) {
					// Testing one writer is enough inside the loop because both are created
					// together here.
					if (xmlTextWriter == null) {
						xmlTextWriter2 = new XmlTextWriter(idf.CreateStream(commentsName, EmbeddedStrings.GetString(-1351999170)),
							new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
						xmlTextWriter = CreatePartWriter(vmlName);
						StartVmlRoot(xmlTextWriter);
						WriteShapeLayout(xmlTextWriter);
						WriteShapeTemplate(xmlTextWriter);

						xmlTextWriter2.WriteStartDocument(standalone: true);
						// The comments root, the authors list and the list element stay open while
						// records are written; the two WriteEndElement calls after the loop close
						// them. WriteAuthors runs before any comment, so commentAuthors must
						// already be complete, which WriteSheetData ensures.
						xmlTextWriter2.WriteStartElement(EmbeddedStrings.GetString(-1351914137));
						xmlTextWriter2.WriteAttributeString(EmbeddedStrings.GetString(-1352029224), EmbeddedStrings.GetString(-1351998637));
						WriteAuthors(xmlTextWriter2);
						xmlTextWriter2.WriteStartElement(EmbeddedStrings.GetString(-1351996117));
					}

					num++;
					// The shape is written before the comment, so WriteComment sees any change
					// WriteAnchor makes to the record.
					WriteCommentShape(xmlTextWriter, record, num);
					WriteComment(xmlTextWriter2, record, num);
				}

			// Source shapes are appended after the generated ones, inside the same root. rels is
			// handed meta.Source and the source storage before CopyMediaParts walks it.
			if (meta is { Source: not null }) {
				rels.Z(meta.Source, idg.storage);
				if (xmlTextWriter == null) {
					xmlTextWriter = CreatePartWriter(vmlName);
					StartVmlRoot(xmlTextWriter);
					WriteShapeLayout(xmlTextWriter);
				}

				CopyVmlShapes(meta, xmlTextWriter, vmlName);
			}

			xmlTextWriter?.WriteEndElement();

			if (xmlTextWriter2 != null) {
				xmlTextWriter2.WriteEndElement();
				xmlTextWriter2.WriteEndElement();
			}

			CopyMediaParts(rels);
			// The shape part's relationships are saved only when that part was created.
			if (xmlTextWriter != null)
				rels.u(vmlName, idf);
		} finally {
			xmlTextWriter?.Close();
			xmlTextWriter2?.Close();
		}
	}

	/// <summary>
	/// For each target of the image relation type that WriteImageFill also uses, copies the file of
	/// the same name from that media folder in the source storage into the output. The content type
	/// recorded in remainingEntries is used. Only the target's file name is kept, and a path
	/// already in the output is skipped, so media shared by several parts are copied once.
	/// </summary>
	private void CopyMediaParts(RelationshipMap rels) {
		foreach (string item2 in rels.jjx(EmbeddedStrings.GetString(-1351926565))) {
			var text = Path.Combine(EmbeddedStrings.GetString(-1351984088), Path.GetFileName(item2));
			// Reads remainingEntries, so this must run before WriteWorkbookPart strips the image
			// types from it.
			var text2 = (string)remainingEntries[text];
			if (!idf.customProperties.Contains(text))
				using (var stream = idf.CreateStream(text, text2)) {
					DataConvert.CopyStream(idg.storage.OpenStream(text), stream);
				}
		}
	}

	/// <summary>
	/// Opens a new part with the content type used for comment shape parts; the caller owns and
	/// closes the writer.
	/// </summary>
	private XmlTextWriter CreatePartWriter(string partName) => new(idf.CreateStream(partName, EmbeddedStrings.GetString(-1351999119)), new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));

	/// <summary>
	/// Writes commentAuthors in list order, so an author's position here is the index WriteComment
	/// records.
	/// </summary>
	private void WriteAuthors(XmlTextWriter w) {
		w.WriteStartElement(EmbeddedStrings.GetString(-1351996071));
		foreach (string author in commentAuthors) {
			w.WriteStartElement(EmbeddedStrings.GetString(-1352067468));
			w.WriteString(author);
			w.WriteEndElement();
		}

		w.WriteEndElement();
	}

	/// <summary>
	/// Writes one comment: the cell address from OffsetX (row) and OffsetY (column), the author's
	/// position in commentAuthors, and the text wrapped in three nested elements.
	/// </summary>
	private void WriteComment(XmlTextWriter w, TextRecord2 record, int number) {
		w.WriteStartElement(EmbeddedStrings.GetString(-1351913906));
		w.WriteAttributeString(EmbeddedStrings.GetString(-1352128385), CellRange.FormatAddress(record.GetOffsetX(), record.GetOffsetY()));
		// IndexOf gives -1 for a label missing from the list, and that -1 is written as it is.
		w.WriteAttributeString(EmbeddedStrings.GetString(-1351998273), commentAuthors.IndexOf(record.GetLabel()).ToString());
		w.WriteStartElement(EmbeddedStrings.GetString(-1352015407));
		w.WriteStartElement(EmbeddedStrings.GetString(-1351896803));
		w.WriteStartElement(EmbeddedStrings.GetString(-1352133684));
		w.WriteString(record.GetText());
		w.WriteEndElement();
		w.WriteEndElement();
		w.WriteEndElement();
		w.WriteEndElement();
	}

	/// <summary>
	/// Opens the shape part's root element and declares three namespaces; the element stays open
	/// until WriteCommentParts closes it.
	/// </summary>
	private void StartVmlRoot(XmlTextWriter w) {
		w.WriteStartElement(EmbeddedStrings.GetString(-1352029248));
		w.WriteAttributeString(EmbeddedStrings.GetString(-1351996085), EmbeddedStrings.GetString(-1351945409));
		w.WriteAttributeString(EmbeddedStrings.GetString(-1351996035), EmbeddedStrings.GetString(-1351946003));
		w.WriteAttributeString(EmbeddedStrings.GetString(-1351996049), EmbeddedStrings.GetString(-1351998026));
	}

	/// <summary>
	/// Writes the layout element with one nested child; both carry the same attribute value.
	/// </summary>
	private void WriteShapeLayout(XmlTextWriter w) {
		w.WriteStartElement(EmbeddedStrings.GetString(-1351996097));
		w.WriteAttributeString(EmbeddedStrings.GetString(-1351996063), EmbeddedStrings.GetString(-1351923214));
		w.WriteStartElement(EmbeddedStrings.GetString(-1351996011));
		w.WriteAttributeString(EmbeddedStrings.GetString(-1351996063), EmbeddedStrings.GetString(-1351923214));
		w.WriteEndElement();
		w.WriteEndElement();
	}

	private void WriteShapeTemplate(XmlTextWriter w) => w.WriteRaw(shapeTemplateText);

	/// <summary>
	/// Streams the template resource node by node into the shape part and fills in per-comment
	/// values. The root element is skipped because the part already has one. The shape element gets
	/// the comment number appended to its id and, for attached records, a changed style. Row and
	/// column elements receive the record's offsets, and two elements gain extra content before
	/// being copied. Everything else goes through CopyNode.
	/// </summary>
	private void WriteCommentShape(XmlTextWriter xmlTextWriter, TextRecord2 record, int number) {
		// Rewinds so each comment reads the template from the start. The reader is never closed,
		// because closing an XmlTextReader built on a stream closes that shared stream.
		shapeTemplateStream.Seek(0L, SeekOrigin.Begin);
		XmlTextReader xmlTextReader = new(shapeTemplateStream);
		while (xmlTextReader.Read()) {
			if (xmlTextReader.Name == EmbeddedStrings.GetString(-1352029248))
				continue;

			// Only the start tag is rebuilt here, and only the five listed attributes are copied;
			// the end tag comes later from CopyNode. The appended number keeps ids distinct within
			// the part: a template id X becomes X1, X2 and so on.
			if (xmlTextReader.Name == EmbeddedStrings.GetString(-1351996025) && xmlTextReader.NodeType == XmlNodeType.Element) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996025));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025579), xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352025579)) + number);
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025658), xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352025658)));
				var text = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1352025733));
				// For an attached record one substring of the style is swapped for another. A
				// template without that attribute leaves text null, and Replace would throw.
				if (record.IsAttached())
					text = text.Replace(EmbeddedStrings.GetString(-1352014447), EmbeddedStrings.GetString(-1352014433));

				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025733), text);
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351926442), xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351926442)));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351995975), xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351995975)));
			} else if (xmlTextReader.Name == EmbeddedStrings.GetString(-1351995993) || xmlTextReader.Name == EmbeddedStrings.GetString(-1351995941)) {
				int num;
				if (xmlTextReader.Name == EmbeddedStrings.GetString(-1351995993))
					num = record.GetOffsetX();
				else
					num = record.GetOffsetY();

				// Row and column elements take the record's OffsetX and OffsetY in place of the
				// template values. The two reads that follow skip the template's text node and end
				// tag, because WriteNumberElement already wrote both tags. This assumes each such
				// element holds exactly one text node.
				WriteNumberElement(xmlTextWriter, num, xmlTextReader.Name);
				xmlTextReader.Read();
				xmlTextReader.Read();
			} else if (xmlTextReader.Name == EmbeddedStrings.GetString(-1351995958) && xmlTextReader.NodeType == XmlNodeType.Element) {
				// WriteAnchor emits the computed anchor element before the template node at this
				// position is copied.
				WriteAnchor(xmlTextWriter, record);
				CopyNode(xmlTextReader, xmlTextWriter, string.Empty);
			} else if (xmlTextReader.Name == EmbeddedStrings.GetString(-1351995909)) {
				// For attached records an empty element is inserted before this template node is
				// copied.
				if (record.IsAttached()) {
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995930));
					xmlTextWriter.WriteEndElement();
				}

				CopyNode(xmlTextReader, xmlTextWriter, string.Empty);
			} else {
				CopyNode(xmlTextReader, xmlTextWriter, string.Empty);
			}
		}
	}

	/// <summary>
	/// For records that are not linked, derives eight anchor numbers from the record's cell and
	/// stores them on the record. Four are fixed at 15, 10, 15 and 4. OffsetY moves one column
	/// right, capped at 16384, and the end column goes two further. The start row is one above
	/// OffsetX, never below 0, and the end row four below that, capped at 1048576. All eight are
	/// then joined into one element.
	/// </summary>
	private void WriteAnchor(XmlTextWriter xmlTextWriter, TextRecord2 record) {
		if (!record.linked) {
			record.SetSpacingY(15);
			record.SetExtentX(10);
			record.SetExtentY(15);
			record.SetExtentZ(4);
			// OffsetY is overwritten in place, so anything reading it later sees the shifted
			// value. At 16384 or more it is pinned to 16384 instead of incremented.
			if (record.GetOffsetY() < 16384)
				record.SetOffsetY(record.GetOffsetY() + 1);
			else
				record.SetOffsetY(16384);

			// Up to 16382 the end column is two past the shifted OffsetY; above that it is pinned
			// to 16384.
			if (record.GetOffsetY() <= 16382)
				record.SetSizeY(record.GetOffsetY() + 2);
			else
				record.SetSizeY(16384);

			// The start row is one above the comment's row; row 0 stays at 0.
			if (record.GetOffsetX() > 0)
				record.SetSizeX(record.GetOffsetX() - 1);
			else
				record.SetSizeX(0);

			// The end row is four below the start row, pinned to 1048576 when SizeX exceeds
			// 1048572.
			if (record.GetSizeX() <= 1048572)
				record.SetSpacingX(record.GetSizeX() + 4);
			else
				record.SetSpacingX(1048576);
		}

		var separator = EmbeddedStrings.GetString(-1352013694);
		// Example for a comment at row 5, column 2 (OffsetX 5, OffsetY 2): OffsetY becomes 3,
		// SizeY 5, SizeX 4 and SpacingX 8. The text is then 3, 15, 4, 10, 5, 15, 8, 4, with the
		// separator string in place of each comma.
		var text = record.GetOffsetY() + separator + record.GetSpacingY() + separator + record.GetSizeX() + separator + record.GetExtentX() + separator +
		           record.GetSizeY() + separator +
		           record.GetExtentY() + separator + record.GetSpacingX() + separator + record.GetExtentZ();

		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996394));
		xmlTextWriter.WriteString(text);
		xmlTextWriter.WriteEndElement();
	}

	private void WriteNumberElement(XmlTextWriter xmlTextWriter, int value, string elementName) {
		xmlTextWriter.WriteStartElement(elementName);
		xmlTextWriter.WriteString(value.ToString());
		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Appends the anchors of a still-pending source drawing part (meta.Name) after the generated
	/// ones. A child is skipped when it contains a node matching the XPath, which is evaluated with
	/// the prefix registered here. Children keep their original markup, so ids they carry are not
	/// renumbered.
	/// </summary>
	private void CopyDrawingElements(ReportMetadata meta, XmlTextWriter w) {
		if (meta is not { Name: not null } || !remainingEntries.Contains(meta.Name))
			return;

		XmlDocument xmlDocument = new();
		xmlDocument.Load(idg.storage.OpenStream(meta.Name));
		var xmlNode = xmlDocument.GetElementsByTagName(EmbeddedStrings.GetString(-1351996407))[0];
		XmlNamespaceManager xmlNamespaceManager = new(xmlDocument.NameTable);
		xmlNamespaceManager.AddNamespace(EmbeddedStrings.GetString(-1351996360), EmbeddedStrings.GetString(-1351996370));
		foreach (XmlNode childNode in xmlNode.ChildNodes)
			if (childNode.SelectSingleNode(EmbeddedStrings.GetString(-1351996316), xmlNamespaceManager) == null)
				childNode.WriteTo(w);
	}

	/// <summary>
	/// Writes the sheet's drawing part: one anchor element per drawing item in one of three
	/// variants (image, shape, group), then any anchors copied from the source drawing part. Each
	/// anchor gets a pair of markers from GetMinAnchor and GetMaxAnchor. Image bytes become media
	/// parts through WriteImageFill, whose relationships collect in rels, and rels is saved after
	/// the root closes.
	/// </summary>
	private void WriteDrawing(Worksheet sheet, string partName) {
		XmlTextWriter xmlTextWriter;
		RelationshipMap rels = new();

		var meta = sheet.SharedHandle as ReportMetadata;

		var cells = sheet.GetCells();
		// Created on first need and then shared across sheets, so an image array already saved for
		// an earlier sheet is referenced, not saved again.
		if (imagePaths == null && cells.Count() > 0)
			imagePaths = new Dictionary<byte[], string>();

		// Top-level ids start at 2 and each kind has its own counter, so an image and a shape can
		// both get id 2. Group members restart at 1 in WriteGroupChildren.
		var pictureNo = 2;
		var groupNo = 2;
		var shapeNo = 2;

		xmlTextWriter = new XmlTextWriter(idf.CreateStream(partName, EmbeddedStrings.GetString(-1351999056)),
			new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
		try {
			xmlTextWriter.WriteStartDocument(standalone: true);
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996407));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351996271), EmbeddedStrings.GetString(-1351996370));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351996287), EmbeddedStrings.GetString(-1351946140));
			// With a source drawing part, rels is handed meta.Name and the source storage. The
			// entry RelationshipMap.jjv derives from meta.Name is dropped, so that map is not
			// copied alongside the one saved under the new part name.
			if (meta is { Name: not null }) {
				rels.Z(meta.Name, idg.storage);
				rels.jjw(EmbeddedStrings.GetString(-1351926565));
				remainingEntries.Remove(RelationshipMap.jjv(meta.Name));
			}

			// Items that are not EncodedImage, PictureNode or ChildNode produce no output.
			foreach (SegmentLayout item in cells) {
				if (item is EncodedImage image) {
					var anchorStyle = item.GetStyle();
					var text = string.Empty;
					// Missing markers are recalculated first, because WriteMarker reads both.
					if (item.GetMinAnchor() == null || item.GetMaxAnchor() == null)
						item.RecalculateAnchors();

					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996237));
					// Only three anchor styles map to a value. Any other leaves text empty, and
					// the attribute is still written, with an empty value.
					switch (anchorStyle) {
						case Compression2.Inner:
							text = EmbeddedStrings.GetString(-1352014375);
							break;
						case Compression2.Outside:
							text = EmbeddedStrings.GetString(-1351998366);
							break;
						case Compression2.Around:
							text = EmbeddedStrings.GetString(-1351996197);
							break;
					}

					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998351), text);
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996211));
					WriteMarker(item.GetMinAnchor(), xmlTextWriter);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996164));
					WriteMarker(item.GetMaxAnchor(), xmlTextWriter);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996175));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996189));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995631));
					// The id and the name suffix both use the image counter, so the second image
					// gets id 3.
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025579), pictureNo.ToString());
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351995647) + pictureNo);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995600));
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					// WriteImageFill saves the bytes as a media part the first time this array is
					// seen and references it through rels; true selects the picture element name.
					WriteImageFill(xmlTextWriter, image.GetImageData(), image.GetOwner(), rels, true);
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995553));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995570));
					// lpj() is written only when it is non-zero, scaled by 60000 and truncated, so
					// 45 becomes 2700000.
					if (image.M.lpj() != 0.0)
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920823), ((int)(image.M.lpj() * 60000.0)).ToString());

					var offset = image.M.lpm();
					if (offset.HasValue) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995581));
						// Offset and extent values go through emuPerPoint and are truncated toward
						// zero, so 10.5 becomes 133350. Each element is written only when its
						// nullable value is present.
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(image.M.lpm().Value.GetX() * emuPerPoint)).ToString());
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(image.M.lpm().Value.GetY() * emuPerPoint)).ToString());
						xmlTextWriter.WriteEndElement();
					}

					var extent = image.M.lpl();
					if (extent.HasValue) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995529));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920753), ((int)(image.M.lpl().Value.X() * emuPerPoint)).ToString());
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352010289), ((int)(image.M.lpl().Value.Y() * emuPerPoint)).ToString());
						xmlTextWriter.WriteEndElement();
					}

					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995541));
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920686), EmbeddedStrings.GetString(-1352018882));
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995496));
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					pictureNo++;
					continue;
				}

				// Shapes fall back to GetBounds() when no explicit offset or extent is stored. The
				// position is written when Left is 0 or more, the size when Width is positive;
				// otherwise the element is left out.
				if (item is PictureNode picture) {
					var anchorStyle2 = item.GetStyle();
					var text2 = string.Empty;
					if (item.GetMinAnchor() == null || item.GetMaxAnchor() == null)
						item.RecalculateAnchors();

					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996237));
					switch (anchorStyle2) {
						case Compression2.Inner:
							text2 = EmbeddedStrings.GetString(-1352014375);
							break;
						case Compression2.Outside:
							text2 = EmbeddedStrings.GetString(-1351998366);
							break;
						case Compression2.Around:
							text2 = EmbeddedStrings.GetString(-1351996197);
							break;
					}

					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998351), text2);
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996211));
					WriteMarker(item.GetMinAnchor(), xmlTextWriter);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996164));
					WriteMarker(item.GetMaxAnchor(), xmlTextWriter);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995515));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995466));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995631));
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025579), shapeNo.ToString());
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351925864) + shapeNo);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995481));
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995553));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995570));
					if (picture.M.lpj() != 0.0)
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920823), ((int)(picture.M.lpj() * 60000.0)).ToString());

					var offset2 = picture.M.lpm();
					if (offset2.HasValue) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995581));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(picture.M.lpm().Value.GetX() * emuPerPoint)).ToString());
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(picture.M.lpm().Value.GetY() * emuPerPoint)).ToString());
						xmlTextWriter.WriteEndElement();
					} else {
						var bounds = picture.GetBounds();
						if (bounds.Left() >= 0.0) {
							xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995581));
							xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(bounds.Left() * emuPerPoint)).ToString());
							xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(bounds.Top() * emuPerPoint)).ToString());
							xmlTextWriter.WriteEndElement();
						}
					}

					var extent2 = picture.M.lpl();
					if (extent2.HasValue) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995529));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920753),
							((int)(picture.M.lpl().Value.X() * emuPerPoint)).ToString());
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352010289),
							((int)(picture.M.lpl().Value.Y() * emuPerPoint)).ToString());
						xmlTextWriter.WriteEndElement();
					} else {
						var bounds2 = picture.GetBounds();
						if (bounds2.Width() > 0.0) {
							xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995529));
							xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920753), ((int)(bounds2.Width() * emuPerPoint)).ToString());
							xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352010289), ((int)(bounds2.Height() * emuPerPoint)).ToString());
							xmlTextWriter.WriteEndElement();
						}
					}

					xmlTextWriter.WriteEndElement();
					// A ValueHolder is written by name, with EnumValueLookup.FindKey turning its
					// source into the attribute value, plus an empty child. A ShapeCollection2 is
					// written as guides, an optional rectangle from its source bounds, and its
					// paths. Any other value writes no geometry element.
					if (picture.M.Z() is ValueHolder holder) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995541));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920686), EnumValueLookup.FindKey(holder.GetSource()));
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995435));
						xmlTextWriter.WriteEndElement();
						xmlTextWriter.WriteEndElement();
					} else if (picture.M.Z() is ShapeCollection2 shapes) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995449));
						WriteGuides(xmlTextWriter, picture.M.Z());
						if (shapes.GetSource() != null) {
							xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995404));
							xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910491), ((int)(shapes.GetSource().Value.Left() * emuPerPoint)).ToString());
							xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352133684), ((int)(shapes.GetSource().Value.Top() * emuPerPoint)).ToString());
							xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351896803), ((int)(shapes.GetSource().Value.Right() * emuPerPoint)).ToString());
							xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352034401), ((int)(shapes.GetSource().Value.Bottom() * emuPerPoint)).ToString());
							xmlTextWriter.WriteEndElement();
						}

						WritePaths(xmlTextWriter, shapes);
						xmlTextWriter.WriteEndElement();
					}

					// An UnknownStateWrapper becomes an image fill, with false selecting the
					// non-picture element name, and a null fill writes an empty element. A
					// ColorStyle fill writes nothing here; its color goes into the style block
					// further down.
					if (picture.M.lpp() is UnknownStateWrapper wrapper)
						WriteImageFill(xmlTextWriter, wrapper.CreateChild().jst().ToArray(), wrapper.CreateChild().Z(), rels, false);
					else if (picture.M.lpp() == null) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995415));
						xmlTextWriter.WriteEndElement();
					}

					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995880));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995896));
					// The width attribute is lph() when it is 0 or more. Otherwise it is one of
					// two fixed values, chosen by whether the line source is a ColorStyle.
					if (picture.M.lph() > -1)
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), picture.M.lph().ToString());
					else if (picture.M.lpi().Z() is ColorStyle)
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), EmbeddedStrings.GetString(-1351913231));
					else
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), EmbeddedStrings.GetString(-1352016283));

					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995846));
					// Colors are packed as (R << 16) + (G << 8) + B and then formatted with a
					// format string: R 0x12, G 0x34 and B 0x56 give 0x123456, which is 1193046. A
					// line source that is not a ColorStyle gets a fixed value instead.
					if (picture.M.lpi().Z() is ColorStyle lineStyle)
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), ((lineStyle.CreateChild().Red << 16) + (lineStyle.CreateChild().Green << 8) + lineStyle.CreateChild().Blue).ToString(EmbeddedStrings.GetString(-1351916482)));
					else
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1352119887));

					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995862));
					// The same choice for the fill entry, driven by u() and the fill source; a
					// non-color fill gets a fixed color element.
					if (picture.M.u() > -1)
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), picture.M.u().ToString());
					else if (picture.M.lpp() is ColorStyle)
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), EmbeddedStrings.GetString(-1351913231));
					else
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), EmbeddedStrings.GetString(-1352016283));

					if (picture.M.lpp() is ColorStyle fillStyle) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995846));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977),
							((fillStyle.CreateChild().Red << 16) + (fillStyle.CreateChild().Green << 8) + fillStyle.CreateChild().Blue).ToString(EmbeddedStrings.GetString(-1351916482)));
						xmlTextWriter.WriteEndElement();
					} else {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995814));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1351916764));
						xmlTextWriter.WriteEndElement();
					}

					xmlTextWriter.WriteEndElement();
					// The next two entries use fixed values only; the last takes its color from
					// the text body lpo(), whose Color() is read even when the body holds no
					// paragraphs.
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995832));
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), EmbeddedStrings.GetString(-1352016283));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995814));
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1351916764));
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995786));
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), EmbeddedStrings.GetString(-1351995802));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995846));
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977),
						((picture.M.lpo().Color().Red << 16) + (picture.M.lpo().Color().Green << 8) + picture.M.lpo().Color().Blue).ToString(EmbeddedStrings.GetString(-1351916482)));
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					// The text body is written only when it has at least one paragraph element.
					if (picture.M.lpo().Elements().Count > 0)
						WriteTextBody(xmlTextWriter, picture.M.lpo());

					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995496));
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					shapeNo++;
					continue;
				}

				// Groups write their own transform: an offset and extent as for shapes, then a
				// child offset repeated from lpm() and a child extent from lpk() when its X is
				// positive. The members follow through WriteGroupChildren.
				if (item is ChildNode group) {
					var anchorStyle3 = item.GetStyle();
					var text3 = string.Empty;
					if (item.GetMinAnchor() == null || item.GetMaxAnchor() == null)
						item.RecalculateAnchors();

					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996237));
					switch (anchorStyle3) {
						case Compression2.Inner:
							text3 = EmbeddedStrings.GetString(-1352014375);
							break;
						case Compression2.Outside:
							text3 = EmbeddedStrings.GetString(-1351998366);
							break;
						case Compression2.Around:
							text3 = EmbeddedStrings.GetString(-1351996197);
							break;
					}

					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998351), text3);
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996211));
					WriteMarker(item.GetMinAnchor(), xmlTextWriter);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996164));
					WriteMarker(item.GetMaxAnchor(), xmlTextWriter);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995750));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995766));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995631));
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025579), groupNo.ToString());
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351995722) + groupNo);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995740));
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995695));
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995570));
					if (group.M.lpj() != 0.0)
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920823), ((int)(group.M.lpj() * 60000.0)).ToString());

					var offset3 = group.M.lpm();
					if (offset3.HasValue) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995581));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(group.M.lpm().Value.GetX() * emuPerPoint)).ToString());
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(group.M.lpm().Value.GetY() * emuPerPoint)).ToString());
						xmlTextWriter.WriteEndElement();
					}

					var extent3 = group.M.lpl();
					if (extent3.HasValue) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995529));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920753), ((int)(group.M.lpl().Value.X() * emuPerPoint)).ToString());
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352010289), ((int)(group.M.lpl().Value.Y() * emuPerPoint)).ToString());
						xmlTextWriter.WriteEndElement();
					}

					var childOffset = group.M.lpm();
					if (childOffset.HasValue) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995649));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(group.M.lpm().Value.GetX() * emuPerPoint)).ToString());
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(group.M.lpm().Value.GetY() * emuPerPoint)).ToString());
						xmlTextWriter.WriteEndElement();
					}

					var childExtent = group.M.lpk();
					if (childExtent.X() > 0.0) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995663));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920753), ((int)(group.M.lpk().X() * emuPerPoint)).ToString());
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352010289), ((int)(group.M.lpk().Y() * emuPerPoint)).ToString());
						xmlTextWriter.WriteEndElement();
					}

					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					// Members are written inside the group element with their own counters
					// starting at 1 and without anchor markers.
					WriteGroupChildren(xmlTextWriter, group.Root, rels);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995496));
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndElement();
					groupNo++;
				}
			}

			// Source anchors come after all generated ones in the part.
			CopyDrawingElements(meta, xmlTextWriter);
			// Counts down the value WriteWorkbookPart set from meta.Rows. On reaching 0 the source
			// drawing part is removed from remainingEntries so CopyRemainingEntries does not copy
			// it.
			if (meta is { Name: not null } && --meta.Columns == 0)
				remainingEntries.Remove(meta.Name);

			xmlTextWriter.WriteEndElement();
			rels.u(partName, idf);
		} finally {
			xmlTextWriter.Close();
		}
	}

	/// <summary>
	/// Writes a path list. Each PathBuilder3 becomes a path with width and height in EMU from its
	/// settings, and each segment is dispatched on its ColorSpaceTag. Segments whose tag is outside
	/// the six cases are dropped. The casts assume the runtime type matches the tag; otherwise they
	/// throw InvalidCastException.
	/// </summary>
	private void WritePaths(XmlTextWriter w, ShapeCollection2 shapes) {
		w.WriteStartElement(EmbeddedStrings.GetString(-1351995677));
		foreach (PathBuilder3 path in shapes) {
			w.WriteStartElement(EmbeddedStrings.GetString(-1351997165));
			w.WriteAttributeString(EmbeddedStrings.GetString(-1351912079), ((int)(path.Settings().u() * emuPerPoint)).ToString());
			w.WriteAttributeString(EmbeddedStrings.GetString(-1351910483), ((int)(path.Settings().Z() * emuPerPoint)).ToString());
			foreach (CloneableBase segment in path)
				switch (segment.laFgZ()) {
					case ColorSpaceTag.MoveTo:
						w.WriteStartElement(EmbeddedStrings.GetString(-1351997180));
						WritePoint(w, ((WrappedSource)segment).GetSource());
						w.WriteEndElement();
						break;
					case ColorSpaceTag.LineTo:
						w.WriteStartElement(EmbeddedStrings.GetString(-1351997129));
						WritePoint(w, ((ElementWrapper)segment).Inner());
						w.WriteEndElement();
						break;
					case ColorSpaceTag.CurveTo:
						w.WriteStartElement(EmbeddedStrings.GetString(-1351997144));
						WritePoint(w, ((TripleOperand)segment).GetFirst());
						WritePoint(w, ((TripleOperand)segment).GetSecond());
						WritePoint(w, ((TripleOperand)segment).GetThird());
						w.WriteEndElement();
						break;
					case ColorSpaceTag.HCurveTo:
						w.WriteStartElement(EmbeddedStrings.GetString(-1351997097));
						WritePoint(w, ((PairNode)segment).GetFirst());
						WritePoint(w, ((PairNode)segment).GetSecond());
						w.WriteEndElement();
						break;
					// Two arc values are lengths converted with emuPerPoint, and the other two are
					// scaled by 60000, so 90 becomes 5400000.
					case ColorSpaceTag.Arc:
						w.WriteStartElement(EmbeddedStrings.GetString(-1351997115));
						w.WriteAttributeString(EmbeddedStrings.GetString(-1351910505), ((int)(((LineSegmentInfo)segment).GetEndY() * emuPerPoint)).ToString());
						w.WriteAttributeString(EmbeddedStrings.GetString(-1351910516), ((int)(((LineSegmentInfo)segment).GetStartX() * emuPerPoint)).ToString());
						w.WriteAttributeString(EmbeddedStrings.GetString(-1351910523), ((int)(((LineSegmentInfo)segment).GetStartY() * 60000.0)).ToString());
						w.WriteAttributeString(EmbeddedStrings.GetString(-1351910471), ((int)(((LineSegmentInfo)segment).GetEndX() * 60000.0)).ToString());
						w.WriteEndElement();
						break;
					case ColorSpaceTag.Close:
						w.WriteStartElement(EmbeddedStrings.GetString(-1351997065));
						w.WriteEndElement();
						break;
				}

			w.WriteEndElement();
		}

		w.WriteEndElement();
	}

	/// <summary>
	/// Writes one point with X and Y converted to EMU and truncated: (1, 2.5) becomes 12700 and
	/// 31750.
	/// </summary>
	private void WritePoint(XmlTextWriter w, PointD point) {
		w.WriteStartElement(EmbeddedStrings.GetString(-1351997079));
		w.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(point.GetX() * emuPerPoint)).ToString());
		w.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(point.GetY() * emuPerPoint)).ToString());
		w.WriteEndElement();
	}

	/// <summary>
	/// Writes an empty element followed by the guide list: one guide per key and value pair of the
	/// context, named by the key. The value is cast to int and appended to a fixed prefix to form
	/// the formula.
	/// </summary>
	private void WriteGuides(XmlTextWriter w, ContextBase context) {
		w.WriteStartElement(EmbeddedStrings.GetString(-1351995435));
		w.WriteEndElement();
		w.WriteStartElement(EmbeddedStrings.GetString(-1351997028));
		foreach (var item in context.GetValues()) {
			w.WriteStartElement(EmbeddedStrings.GetString(-1351997042));
			w.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), item.Key);
			w.WriteAttributeString(EmbeddedStrings.GetString(-1351911135), EmbeddedStrings.GetString(-1351925924) + (int)item.Value);
			w.WriteEndElement();
		}

		w.WriteEndElement();
	}

	/// <summary>
	/// Writes the members of a group with the same element layout as WriteDrawing for images,
	/// shapes and nested groups, but without anchor markers or the trailing empty element. Counters
	/// restart at 1 on each call. Unlike the top-level shape case, the two width attributes are
	/// written only when lph() or u() is 0 or more.
	/// </summary>
	private void WriteGroupChildren(XmlTextWriter w, ImageCollection children, RelationshipMap rels) {
		var pictureNo = 1;
		var shapeNo = 1;
		var groupNo = 1;

		foreach (SegmentLayout item in children) {
			if (item is EncodedImage image) {
				w.WriteStartElement(EmbeddedStrings.GetString(-1351996175));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351996189));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995631));
				w.WriteAttributeString(EmbeddedStrings.GetString(-1352025579), pictureNo.ToString());
				w.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351995647) + pictureNo);
				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995600));
				w.WriteEndElement();
				w.WriteEndElement();
				WriteImageFill(w, image.GetImageData(), image.GetOwner(), rels, true);
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995553));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995570));
				if (image.M.lpj() != 0.0)
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351920823), ((int)(image.M.lpj() * 60000.0)).ToString());

				var offset = image.M.lpm();
				if (offset.HasValue) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995581));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(image.M.lpm().Value.GetX() * emuPerPoint)).ToString());
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(image.M.lpm().Value.GetY() * emuPerPoint)).ToString());
					w.WriteEndElement();
				}

				var extent = image.M.lpl();
				if (extent.HasValue) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995529));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351920753), ((int)(image.M.lpl().Value.X() * emuPerPoint)).ToString());
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352010289), ((int)(image.M.lpl().Value.Y() * emuPerPoint)).ToString());
					w.WriteEndElement();
				}

				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995541));
				w.WriteAttributeString(EmbeddedStrings.GetString(-1351920686), EmbeddedStrings.GetString(-1352018882));
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
				pictureNo++;
				continue;
			}

			if (item is PictureNode picture) {
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995515));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995466));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995631));
				w.WriteAttributeString(EmbeddedStrings.GetString(-1352025579), shapeNo.ToString());
				w.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351925864) + shapeNo);
				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995481));
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995553));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995570));
				if (picture.M.lpj() != 0.0)
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351920823), ((int)(picture.M.lpj() * 60000.0)).ToString());

				var offset2 = picture.M.lpm();
				if (offset2.HasValue) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995581));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(picture.M.lpm().Value.GetX() * emuPerPoint)).ToString());
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(picture.M.lpm().Value.GetY() * emuPerPoint)).ToString());
					w.WriteEndElement();
				} else {
					var bounds = picture.GetBounds();
					if (bounds.Left() >= 0.0) {
						w.WriteStartElement(EmbeddedStrings.GetString(-1351995581));
						w.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(bounds.Left() * emuPerPoint)).ToString());
						w.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(bounds.Top() * emuPerPoint)).ToString());
						w.WriteEndElement();
					}
				}

				var extent2 = picture.M.lpl();
				if (extent2.HasValue) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995529));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351920753), ((int)(picture.M.lpl().Value.X() * emuPerPoint)).ToString());
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352010289), ((int)(picture.M.lpl().Value.Y() * emuPerPoint)).ToString());
					w.WriteEndElement();
				} else {
					var bounds2 = picture.GetBounds();
					if (bounds2.Width() > 0.0) {
						w.WriteStartElement(EmbeddedStrings.GetString(-1351995529));
						w.WriteAttributeString(EmbeddedStrings.GetString(-1351920753), ((int)(bounds2.Width() * emuPerPoint)).ToString());
						w.WriteAttributeString(EmbeddedStrings.GetString(-1352010289), ((int)(bounds2.Height() * emuPerPoint)).ToString());
						w.WriteEndElement();
					}
				}

				w.WriteEndElement();
				if (picture.M.Z() is ValueHolder holder) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995541));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351920686), EnumValueLookup.FindKey(holder.GetSource()));
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995435));
					w.WriteEndElement();
					w.WriteEndElement();
				} else if (picture.M.Z() is ShapeCollection2 shapes) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995449));
					WriteGuides(w, picture.M.Z());
					if (shapes.GetSource() != null) {
						w.WriteStartElement(EmbeddedStrings.GetString(-1351995404));
						w.WriteAttributeString(EmbeddedStrings.GetString(-1351910491), ((int)(shapes.GetSource().Value.Left() * emuPerPoint)).ToString());
						w.WriteAttributeString(EmbeddedStrings.GetString(-1352133684), ((int)(shapes.GetSource().Value.Top() * emuPerPoint)).ToString());
						w.WriteAttributeString(EmbeddedStrings.GetString(-1351896803), ((int)(shapes.GetSource().Value.Right() * emuPerPoint)).ToString());
						w.WriteAttributeString(EmbeddedStrings.GetString(-1352034401), ((int)(shapes.GetSource().Value.Bottom() * emuPerPoint)).ToString());
						w.WriteEndElement();
					}

					WritePaths(w, shapes);
					w.WriteEndElement();
				}

				if (picture.M.lpp() is UnknownStateWrapper wrapper)
					WriteImageFill(w, wrapper.CreateChild().jst().ToArray(), wrapper.CreateChild().Z(), rels, false);
				else if (picture.M.lpp() == null) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995415));
					w.WriteEndElement();
				}

				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995880));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995896));
				// No width attribute is written when lph() is below 0.
				if (picture.M.lph() > -1)
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), picture.M.lph().ToString());

				w.WriteStartElement(EmbeddedStrings.GetString(-1351995846));
				if (picture.M.lpi().Z() is ColorStyle lineStyle)
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), ((lineStyle.CreateChild().Red << 16) + (lineStyle.CreateChild().Green << 8) + lineStyle.CreateChild().Blue).ToString(EmbeddedStrings.GetString(-1351916482)));
				else
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1352119887));

				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995862));
				if (picture.M.u() > -1)
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), picture.M.u().ToString());

				if (picture.M.lpp() is ColorStyle fillStyle) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995846));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351910977),
						((fillStyle.CreateChild().Red << 16) + (fillStyle.CreateChild().Green << 8) + fillStyle.CreateChild().Blue).ToString(EmbeddedStrings.GetString(-1351916482)));
					w.WriteEndElement();
				} else {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995814));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1351916764));
					w.WriteEndElement();
				}

				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995832));
				w.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), EmbeddedStrings.GetString(-1352016283));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995814));
				w.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1351916764));
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995786));
				w.WriteAttributeString(EmbeddedStrings.GetString(-1351918326), EmbeddedStrings.GetString(-1351995802));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995846));
				w.WriteAttributeString(EmbeddedStrings.GetString(-1351910977),
					((picture.M.lpo().Color().Red << 16) + (picture.M.lpo().Color().Green << 8) + picture.M.lpo().Color().Blue).ToString(EmbeddedStrings.GetString(-1351916482)));
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
				if (picture.M.lpo().Elements().Count > 0)
					WriteTextBody(w, picture.M.lpo());

				w.WriteEndElement();
				shapeNo++;
				continue;
			}

			if (item is ChildNode group) {
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995750));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995766));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995631));
				w.WriteAttributeString(EmbeddedStrings.GetString(-1352025579), groupNo.ToString());
				w.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351995722) + groupNo);
				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995740));
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995695));
				w.WriteStartElement(EmbeddedStrings.GetString(-1351995570));
				if (group.M.lpj() != 0.0)
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351920823), ((int)(group.M.lpj() * 60000.0)).ToString());

				var offset3 = group.M.lpm();
				if (offset3.HasValue) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995581));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(group.M.lpm().Value.GetX() * emuPerPoint)).ToString());
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(group.M.lpm().Value.GetY() * emuPerPoint)).ToString());
					w.WriteEndElement();
				}

				var extent3 = group.M.lpl();
				if (extent3.HasValue) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995529));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351920753), ((int)(group.M.lpl().Value.X() * emuPerPoint)).ToString());
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352010289), ((int)(group.M.lpl().Value.Y() * emuPerPoint)).ToString());
					w.WriteEndElement();
				}

				var childOffset = group.M.lpm();
				if (childOffset.HasValue) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995649));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352088955), ((int)(group.M.lpm().Value.GetX() * emuPerPoint)).ToString());
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351912703), ((int)(group.M.lpm().Value.GetY() * emuPerPoint)).ToString());
					w.WriteEndElement();
				}

				var childExtent = group.M.lpk();
				if (childExtent.X() > 0.0) {
					w.WriteStartElement(EmbeddedStrings.GetString(-1351995663));
					w.WriteAttributeString(EmbeddedStrings.GetString(-1351920753), ((int)(group.M.lpk().X() * emuPerPoint)).ToString());
					w.WriteAttributeString(EmbeddedStrings.GetString(-1352010289), ((int)(group.M.lpk().Y() * emuPerPoint)).ToString());
					w.WriteEndElement();
				}

				w.WriteEndElement();
				w.WriteEndElement();
				// Nested groups are written depth first, each level with fresh counters.
				WriteGroupChildren(w, group.Root, rels);
				w.WriteEndElement();
				groupNo++;
			}
		}
	}

	/// <summary>
	/// Looks up the byte array in imagePaths, by reference, and reserves a new media name the first
	/// time it is seen. It then writes the fill element that points at the image through a
	/// relationship in rels, and saves the bytes only for a new name. A later drawing reusing the
	/// same array writes only the reference, so its rels points at the part already saved.
	/// imagePaths must be non-null, which WriteDrawing ensures before any item is written.
	/// </summary>
	private void WriteImageFill(XmlTextWriter writer, byte[] data, ImageFormat3 format, RelationshipMap rels, bool isPicture) {
		var isNew = false;
		if (!imagePaths.TryGetValue(data, out var imageName)) {
			imageName = CreateUniqueName(EmbeddedStrings.GetString(-1351984088), EmbeddedStrings.GetString(-1351997051), format.ToString());
			imagePaths.Add(data, imageName);
			isNew = true;
		}

		// The element name is a prefix chosen by isPicture plus a shared suffix.
		writer.WriteStartElement((isPicture ? EmbeddedStrings.GetString(-1351996360) : EmbeddedStrings.GetString(-1352034654)) + EmbeddedStrings.GetString(-1351996999));
		writer.WriteStartElement(EmbeddedStrings.GetString(-1351997015));
		writer.WriteAttributeString(EmbeddedStrings.GetString(-1351998573), EmbeddedStrings.GetString(-1351944554));
		writer.WriteAttributeString(EmbeddedStrings.GetString(-1351996966), rels.Z(EmbeddedStrings.GetString(-1351926565), imageName));
		writer.WriteEndElement();
		writer.WriteStartElement(EmbeddedStrings.GetString(-1351996980));
		writer.WriteStartElement(EmbeddedStrings.GetString(-1351996932));
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		// The part is created only for a new name, so each image array reaches the archive once.
		if (isNew)
			SaveImage(data, imageName);
	}

	/// <summary>
	/// Writes a text body. It starts with a properties element holding two fixed attributes, an
	/// anchor value, the four padding values in EMU, and an optional attribute for the two Ni
	/// values. Then comes one paragraph for each element of body.Elements().
	/// </summary>
	private void WriteTextBody(XmlTextWriter xmlTextWriter, RenderOptions2 body) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996947));
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997414));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351921073), EmbeddedStrings.GetString(-1352007694));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351921120), EmbeddedStrings.GetString(-1352007694));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351921105), EmbeddedStrings.GetString(-1352133684));
		// Padding is held in points, so 3.6 becomes 45720.
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351921024), ((int)(body.Padding().Z() * emuPerPoint)).ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920969), ((int)(body.Padding().C() * emuPerPoint)).ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920982), ((int)(body.Padding().u() * emuPerPoint)).ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351920991), ((int)(body.Padding().y() * emuPerPoint)).ToString());
		switch (body.Effects()) {
			case Ni.Up:
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351921030), EmbeddedStrings.GetString(-1351921030));
				break;
			case Ni.Down:
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351921030), EmbeddedStrings.GetString(-1351921010));
				break;
		}

		xmlTextWriter.WriteEndElement();
		foreach (Configuration paragraph in body.Elements())
			WriteParagraph(xmlTextWriter, paragraph);

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one paragraph: a properties element with the alignment for three HorizontalAlignment
	/// values, optional indent values, an optional font element and an optional bullet element,
	/// followed by its runs.
	/// </summary>
	private void WriteParagraph(XmlTextWriter xmlTextWriter, Configuration paragraph) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997427));
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997437));
		switch (paragraph.GetOptions().boz) {
			case HorizontalAlignment.Center:
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351983711), EmbeddedStrings.GetString(-1351917227));
				break;
			case HorizontalAlignment.Right:
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351983711), EmbeddedStrings.GetString(-1351896803));
				break;
			case HorizontalAlignment.Left:
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351983711), EmbeddedStrings.GetString(-1351910491));
				break;
		}

		// A non-zero value writes a negative first-line amount and a positive margin of the same
		// size, so 10 points gives -127000 and 127000.
		if (paragraph.GetOptions().jgz() != 0.0) {
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351997385), ((int)(0.0 - paragraph.GetOptions().jgz() * emuPerPoint)).ToString());
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351914225), ((int)(paragraph.GetOptions().jgz() * emuPerPoint)).ToString());
		}

		if (paragraph.GetOptions().u() != null) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997398));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351923541), paragraph.GetOptions().u());
			xmlTextWriter.WriteEndElement();
		}

		// A string longer than one character is written as a typed element; a one-character or
		// empty string goes into a character attribute of another element.
		if (paragraph.GetOptions().jha() != null)
			if (paragraph.GetOptions().jha().Length > 1) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997347));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025658), paragraph.GetOptions().jha());
				xmlTextWriter.WriteEndElement();
			} else {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997365));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351922298), paragraph.GetOptions().jha());
				xmlTextWriter.WriteEndElement();
			}

		xmlTextWriter.WriteEndElement();
		// A run repeats its color only when its Background differs from the paragraph's. Nullable
		// colors are compared, so a null run color differs from a set paragraph color.
		foreach (NamedContainer run in paragraph.GetSettings())
			WriteRun(xmlTextWriter, run, run.Details.Background() != paragraph.GetOptions().Z());

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes a run's properties, then its text, then closes the run and writes a second element
	/// after it with the same properties, so both blocks must be changed together. Reading .Value
	/// requires Relative, Bold, Italic and Visible to be set, and Absolute when Relative is false;
	/// an unset one throws InvalidOperationException.
	/// </summary>
	private void WriteRun(XmlTextWriter xmlTextWriter, NamedContainer run, bool writeColor) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997318));
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997328));
		// Opacity() is scaled by 100 and truncated, so 11 gives 1100 and 10.5 gives 1050.
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351913589), ((int)(run.Details.Opacity() * 100.0)).ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352014271), run.Details.Relative().Value ? EmbeddedStrings.GetString(-1351997288) : run.Details.Absolute().Value ? EmbeddedStrings.GetString(-1351997340) : EmbeddedStrings.GetString(-1352016283));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352034401), run.Details.Bold().Value ? EmbeddedStrings.GetString(-1351913231) : EmbeddedStrings.GetString(-1352016283));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352019585), run.Details.Italic().Value ? EmbeddedStrings.GetString(-1351913231) : EmbeddedStrings.GetString(-1352016283));
		if (run.Details.Visible().Value)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352034419), EmbeddedStrings.GetString(-1351983638));

		var underline = run.Details.Alignment();
		if (underline.HasValue) {
			var style = underline.GetValueOrDefault();
			// Single and SingleAccounting map to one value, and Double and DoubleAccounting to
			// another; other styles write nothing.
			if (style == UnderlineStyle.Single || style == UnderlineStyle.SingleAccounting)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352034394), EmbeddedStrings.GetString(-1351984118));
			else if (style == UnderlineStyle.Double || style == UnderlineStyle.DoubleAccounting)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352034394), EmbeddedStrings.GetString(-1351984128));
		}

		if (run.Details.Label() != null && run.Details.Hint() != null) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997299));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351923541), run.Details.Label());
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997249));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351923541), run.Details.Hint());
			xmlTextWriter.WriteEndElement();
		}

		if (writeColor) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997262));
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995846));
			// A missing background falls back to black.
			var color = run.Details.Background().GetValueOrDefault(SKColors.Black);
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), ((color.Red << 16) + (color.Green << 8) + color.Blue).ToString(EmbeddedStrings.GetString(-1351916482)));
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
		// The text element closes the run, and the second property element follows as its sibling.
		xmlTextWriter.WriteElementString(EmbeddedStrings.GetString(-1351997280), run.Label);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997226));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351913589), ((int)(run.Details.Opacity() * 100.0)).ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352014271), run.Details.Relative().Value ? EmbeddedStrings.GetString(-1351997288) : run.Details.Absolute().Value ? EmbeddedStrings.GetString(-1351997340) : EmbeddedStrings.GetString(-1352016283));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352034401), run.Details.Bold().Value ? EmbeddedStrings.GetString(-1351913231) : EmbeddedStrings.GetString(-1352016283));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352019585), run.Details.Italic().Value ? EmbeddedStrings.GetString(-1351913231) : EmbeddedStrings.GetString(-1352016283));
		if (run.Details.Visible().Value)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352034419), EmbeddedStrings.GetString(-1351983638));

		underline = run.Details.Alignment();
		if (underline.HasValue) {
			var style2 = underline.GetValueOrDefault();
			if (style2 == UnderlineStyle.Single || style2 == UnderlineStyle.SingleAccounting)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352034394), EmbeddedStrings.GetString(-1351984118));
			else if (style2 == UnderlineStyle.Double || style2 == UnderlineStyle.DoubleAccounting)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352034394), EmbeddedStrings.GetString(-1351984128));
		}

		if (run.Details.Label() != null && run.Details.Hint() != null) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997299));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351923541), run.Details.Label());
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997249));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351923541), run.Details.Hint());
			xmlTextWriter.WriteEndElement();
		}

		if (writeColor) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997262));
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995846));
			var color2 = run.Details.Background().GetValueOrDefault(SKColors.Black);
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), ((color2.Red << 16) + (color2.Green << 8) + color2.Blue).ToString(EmbeddedStrings.GetString(-1351916482)));
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes four child elements in fixed order, each as plain text: the khm() value of
	/// GetSource(), GetOffset(), the khm() value of GetTarget(), and GetLimit().
	/// </summary>
	private void WriteMarker(CacheKey anchor, XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997243));
		xmlTextWriter.WriteString(anchor.GetSource().khm().ToString());
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997193));
		xmlTextWriter.WriteString(anchor.GetOffset().ToString());
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351997212));
		xmlTextWriter.WriteString(anchor.GetTarget().khm().ToString());
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351996650));
		xmlTextWriter.WriteString(anchor.GetLimit().ToString());
		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Creates the media part named by imageName with a content type made of a prefix plus the
	/// extension without its dot, so a name ending in .ext yields the prefix followed by ext. The
	/// extension is the lower-cased format name CreateUniqueName appended.
	/// </summary>
	private void SaveImage(byte[] data, string imageName) {
		var extension = Path.GetExtension(imageName);
		var stream = idf.CreateStream(imageName, EmbeddedStrings.GetString(-1351925962) + extension.Substring(1));
		try {
			// The MemoryStream wraps data without copying it, and the part stream is closed in
			// finally even if copying fails.
			DataConvert.CopyStream(new MemoryStream(data), stream);
		} finally {
			stream.Close();
		}
	}

	/// <summary>
	/// Writes the six margin values in fixed order, each with the same format string and
	/// InvariantCulture, so the decimal mark is always a dot.
	/// </summary>
	private void WritePageMargins(PageSetupOptions setup, XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991727));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352009606), setup.margins.C().ToString(EmbeddedStrings.GetString(-1351998897), CultureInfo.InvariantCulture));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352009615), setup.margins.y().ToString(EmbeddedStrings.GetString(-1351998897), CultureInfo.InvariantCulture));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352009813), setup.margins.Z().ToString(EmbeddedStrings.GetString(-1351998897), CultureInfo.InvariantCulture));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352014164), setup.margins.u().ToString(EmbeddedStrings.GetString(-1351998897), CultureInfo.InvariantCulture));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352035943), setup.margins.b().ToString(EmbeddedStrings.GetString(-1351998897), CultureInfo.InvariantCulture));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352035996), setup.margins.U().ToString(EmbeddedStrings.GetString(-1351998897), CultureInfo.InvariantCulture));
		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes page setup. Three flags appear only when set, and one attribute takes one of two
	/// values chosen by D(). e() and k() decide a nested choice, and b() an optional attribute. The
	/// eight numeric values are written for every sheet.
	/// </summary>
	private void WritePageSetup(PageSetupOptions setup, XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991366));
		if (setup.t())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992499), EmbeddedStrings.GetString(-1351913231));
		if (setup.M())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992455), EmbeddedStrings.GetString(-1351913231));
		if (setup.m())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992467), EmbeddedStrings.GetString(-1351913231));
		if (setup.D())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352018682), EmbeddedStrings.GetString(-1352012017));
		else
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352018682), EmbeddedStrings.GetString(-1352011970));
		if (setup.e())
			if (setup.k())
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992415), EmbeddedStrings.GetString(-1351992739));
			else
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992415), EmbeddedStrings.GetString(-1351992785));
		if (setup.b())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992372), EmbeddedStrings.GetString(-1351992751));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352017928), setup.GetScalePercent().ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992556), setup.GetPaperSize().ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992572), setup.GetCopies().ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992530), setup.GetLeftMargin().ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992481), setup.GetRightMargin().ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992430), setup.GetTopMargin().ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992386), setup.GetBottomMargin().ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992404), setup.GetFirstPage().ToString());
		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes a view list holding a single view. The top-left cell, two scales and several flags
	/// come from GetHyperlinks(). Locked and Filled write an attribute when true, while Hidden,
	/// Printable, Selectable and Outlined write one when false.
	/// </summary>
	private void WriteSheetViews(Worksheet sheet, XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991301));
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351992725));
		// Compared by reference with the sheet GetDefaultColumn() returns; only that sheet gets
		// this attribute.
		if (sheet == idg.GetWorksheets().GetDefaultColumn())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351996665), EmbeddedStrings.GetString(-1351913231));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992677), EmbeddedStrings.GetString(-1352016283));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998096), CellRange.FormatAddress(sheet.GetHyperlinks().Left(), sheet.GetHyperlinks().Top()));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992700), sheet.GetHyperlinks().HorizontalScale().ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992658), sheet.GetHyperlinks().VerticalScale().ToString());
		if (sheet.GetHyperlinks().Locked())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992623), EmbeddedStrings.GetString(-1351913231));
		if (!sheet.GetHyperlinks().Hidden())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992580), EmbeddedStrings.GetString(-1352016283));

		if (!sheet.GetHyperlinks().Printable())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992600), EmbeddedStrings.GetString(-1352016283));

		if (!sheet.GetHyperlinks().Selectable())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998192), EmbeddedStrings.GetString(-1352016283));

		if (sheet.GetHyperlinks().Filled())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998208), EmbeddedStrings.GetString(-1351913231));

		if (!sheet.GetHyperlinks().Outlined())
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998162), EmbeddedStrings.GetString(-1352016283));

		// Shadowed() decides which scale is repeated into the extra attribute and which of two
		// constants accompanies it.
		if (sheet.GetHyperlinks().Shadowed()) {
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351996619), sheet.GetHyperlinks().VerticalScale().ToString());
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352124777), EmbeddedStrings.GetString(-1351998065));
		} else {
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351996619), sheet.GetHyperlinks().HorizontalScale().ToString());
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352124777), EmbeddedStrings.GetString(-1352008166));
		}

		// The nested element is written only when the sheet has these properties; a zero size, a
		// zero leading or a null label is left out.
		if (sheet.HasSheetProperties()) {
			var font = sheet.GetSheetProperties();
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351998121));
			if (font.GetSize() != 0.0)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998134), font.GetSize().ToString());

			if (font.GetLeading() != 0.0)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998081), font.GetLeading().ToString());

			if (font.GetLabel() != null)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998096), font.GetLabel());

			// Enum names are written with the first letter lower-cased, so a member named FooBar
			// becomes fooBar.
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998050), LowerFirst(font.GetFormat().ToString()));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992099), LowerFirst(font.GetFont().ToString()));
			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the merged ranges with their count, each as top-left, separator, bottom-right; an
	/// empty collection writes nothing.
	/// </summary>
	private static void WriteMergeCells(ICollection ranges, XmlTextWriter xmlTextWriter) {
		if (ranges.Count <= 0)
			return;

		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991350));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), ranges.Count.ToString());
		foreach (BorderedCell range in ranges) {
			var text = range.TopLeftAddress() + EmbeddedStrings.GetString(-1352013753) + range.BottomRightAddress();
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351993190));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352128385), text);
			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Keeps each entry whose type differs from contentType. With exactOnly false it also drops
	/// types that merely start with contentType, so the prefix a/ removes a/ and a/b but keeps b/a.
	/// A new table is built because removing from a Hashtable while enumerating it throws
	/// InvalidOperationException.
	/// </summary>
	private void RemoveEntriesOfType(string contentType, bool exactOnly) {
		var hashtable = new Hashtable();
		foreach (DictionaryEntry entry in remainingEntries) {
			var text = (string)entry.Key;
			var text2 = (string)entry.Value;
			if (text2 != contentType && (exactOnly || !text2.StartsWith(contentType)))
				hashtable.Add(text, text2);
		}

		remainingEntries = hashtable;
	}

	/// <summary>
	/// Works in two passes. The first collects the indexes of columns that differ from the defaults
	/// in any tested way; the second writes a column list only if at least one was found. Each
	/// written column is a single-column span with min and max equal to index + 1, so index 0 gives
	/// 1.
	/// </summary>
	private void WriteColumns(Worksheet sheet, XmlTextWriter xmlTextWriter) {
		var count = sheet.GetColumns().kks();
		ArrayList indexes = new();
		for (var i = 0; i < count; i++) {
			var column = sheet.GetColumns()[i];
			// A column is kept when its width differs from GetDefaultRowHeight(), khp() is
			// positive, ApplyLayout() or C() is true, or kho() is false. Any other column matches
			// the defaults and is left out.
			if (column.GetWidth() != sheet.GetDefaultRowHeight() || column.khp() > 0 || column.ApplyLayout() || column.C() || !column.kho())
				indexes.Add(i);
		}

		if (indexes.Count > 0) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352025270));
			foreach (int index in indexes) {
				var column = sheet.GetColumns()[index];
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352035181));
				var value = (index + 1).ToString();
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352031170), value);
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352031180), value);
				// Divided by 256 and formatted with InvariantCulture, so 2816 becomes 11.
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352013169), (column.GetWidth() / 256f).ToString(CultureInfo.InvariantCulture));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992865), EmbeddedStrings.GetString(-1351913231));
				WriteOutlineAttributes(xmlTextWriter, column, sheet.GetHyperlinks(), sheet.GetColumns().extraCount);
				if (!column.kho())
					WriteStyleAttribute(EmbeddedStrings.GetString(-1352025733), column.khn(), xmlTextWriter);

				xmlTextWriter.WriteEndElement();
			}

			xmlTextWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes one row element for each row, including rows without cells, and each cell through
	/// WriteCell, which leaves out cells with no style, value or formula. Before writing a cell it
	/// stamps the cell's position onto any attached comment record or link endpoint.
	/// </summary>
	private void WriteSheetData(Worksheet sheet, XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351991414));
		var num = sheet.GetRows().kks();
		for (var j = 0; j < num; j++) {
			var row = sheet.GetRows()[j];
			var cells = row.GetLayoutTree();
			var num2 = cells.kks();
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352009485));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351896803), RowCollection.FormatIndex(j));
			// Any value other than 255 is written divided by 20, together with a custom flag, so
			// 240 becomes 12.
			if (row.GetThreshold() != byte.MaxValue) {
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992856), (row.GetThreshold() / 20f).ToString(CultureInfo.InvariantCulture));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351992863), EmbeddedStrings.GetString(-1351913231));
			}

			WriteOutlineAttributes(xmlTextWriter, row, sheet.GetHyperlinks(), sheet.GetRows().extraCount);
			if (!row.kho()) {
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351993332), EmbeddedStrings.GetString(-1351913231));
				WriteStyleAttribute(EmbeddedStrings.GetString(-1352021230), row.khn(), xmlTextWriter);
			}

			for (var i = 0; i < num2; i++) {
				// Stamps the comment record with this cell's row and column and records its author
				// the first time that author is seen. WriteCommentParts, WriteComment and
				// WriteAuthors read these later.
				if (cells[i].jwe()) {
					var record = ((Renderer)cells[i]).GetComment().nxy();
					var text = record.GetLabel();
					record.SetOffsetX(j);
					record.SetOffsetY(i);
					if (!commentAuthors.Contains(text))
						commentAuthors.Add(text);
				}

				// Stamps the link endpoint with the row and column so WriteLinks can address it.
				if (cells[i].u()) {
					var endpoint = cells[i].jwf();
					endpoint.SetRetryCount(j);
					endpoint.SetTimeoutSeconds(i);
				}

				WriteCell(cells[i], j, i, xmlTextWriter);
			}

			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the outline level when khp() is positive, and two flags when they are true.
	/// </summary>
	private static void WriteOutlineAttributes(XmlTextWriter w, ScopedValue value, ShapeProperties properties, int level) {
		if (value.khp() > 0)
			w.WriteAttributeString(EmbeddedStrings.GetString(-1351992883), value.khp().ToString());
		if (value.ApplyLayout())
			w.WriteAttributeString(EmbeddedStrings.GetString(-1351992840), EmbeddedStrings.GetString(-1351913231));
		if (value.C())
			w.WriteAttributeString(EmbeddedStrings.GetString(-1352014447), EmbeddedStrings.GetString(-1351913231));
	}

	/// <summary>
	/// Writes one cell element with its address, an optional style index, an optional type, an
	/// optional formula and an optional value. It works out what the cell holds first, so merged
	/// ranges are handled before writing.
	/// </summary>
	private void WriteCell(Cell cell, int row, int column, XmlTextWriter writer) {
		object value;
		StyleHandle style;
		string formula;
		var range = (BorderedCell)cell.jwb();
		if (range != null) {
			// In a merged range only the top-left cell carries the range's value and formula; the
			// other cells keep only the style range.GetCell returns for their position. For a
			// range starting at (0, 0), cell (0, 0) gets the value and (0, 1) only a style.
			if (row == range.FirstRow() && column == range.FirstColumn()) {
				value = ((Renderer)range).GetValue();
				formula = ((Renderer)range).GetFormula();
			} else {
				value = null;
				formula = null;
			}

			style = range.GetCell(row, column);
		} else {
			value = ((Renderer)cell).GetValue();
			if (((Renderer)cell).IsStyleInherited())
				style = null;
			else
				style = ((Renderer)cell).GetStyle();

			formula = ((Renderer)cell).GetFormula();
		}

		// The style actually written is whatever StyleHandle.CreateStyle returns for this
		// position, range, value and prior style.
		style = StyleHandle.CreateStyle(((Renderer)cell).Context(), row, column, range, value, style);
		// Empty cells produce no element. DBNull counts as non-null here, so a cell holding it is
		// written with its address and style but no value.
		if (style != null || value != null || formula != null) {
			writer.WriteStartElement(EmbeddedStrings.GetString(-1352131251));
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1351896803), CellRange.FormatAddress(row, column));
			if (style != null)
				WriteStyleAttribute(EmbeddedStrings.GetString(-1352021230), style, writer);

			string text2 = null;
			if (value != null) {
				// text3 receives the type attribute, which numbers do not get, and text2 the
				// stored value or shared string index.
				FormatCellValue(value, out var text3, out text2);
				if (text3 != null)
					writer.WriteAttributeString(EmbeddedStrings.GetString(-1352133684), text3);
			}

			// The formula element precedes the value element. Its text comes from cell.jwd(), even
			// inside a merged range.
			if (formula != null)
				WriteFormula(cell.jwd(), writer);

			if (text2 != null)
				writer.WriteElementString(EmbeddedStrings.GetString(-1352125590), text2);

			writer.WriteEndElement();
		}
	}

	private void WriteStyleAttribute(string name, StyleHandle style, XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteAttributeString(name, GetXfIndex(style).ToString());
	}

	/// <summary>
	/// Returns the position of the style's entry in xfEntries and registers the entry on first use.
	/// The indices cached in entry.fkz serve later lookups until WriteCellFormats clears them.
	/// </summary>
	private int GetXfIndex(StyleHandle style) {
		var entry = style.Entry();
		if (entry.fkz == null)
			RegisterXf(entry);

		return entry.fkz.ObjectIndex;
	}

	/// <summary>
	/// Appends the entry and its parts to the style tables and caches the resulting positions in
	/// entry.fkz. These are ObjectIndex in xfEntries and the indices returned by fonts,
	/// numberFormats, fills and borders. WriteXf writes these cached indices, so every registration
	/// has to happen before WriteStyles.
	/// </summary>
	private void RegisterXf(XfEntry original) {
		var indices = new LayoutIndices();
		indices.ObjectIndex = xfEntries.Add(original);
		indices.GenerationIndex = fonts.Add(original.O);
		// An empty original.p uses index 0 instead of adding to numberFormats.
		if (original.p.Length == 0)
			indices.ParentIndex = 0;
		else
			indices.ParentIndex = numberFormats.Add(original.p);

		var value = new Kb(original.y, original.b, original.U);
		indices.FirstChildIndex = fills.Add(value);
		var value2 = new OwnerRef(original.I, original.d, original.x);
		indices.LastChildIndex = borders.Add(value2);
		original.fkz = indices;
	}

	/// <summary>
	/// Maps a cell value to an optional type attribute and the stored text. Numbers get no type,
	/// while booleans and text get one. Strings and text collections are appended to sharedStrings
	/// and stored as their index, and any other type falls back to ToString() as a shared string.
	/// </summary>
	private void FormatCellValue(object value, out string type, out string text) {
		type = null;
		// Only longs within plus or minus 10^15 are written as numbers. Larger ones, such as
		// 10^16, fall through every check to the final branch and are stored as text; ulong
		// values, which no branch tests, end there too.
		if (value is long number && number >= -1000000000000000L && number <= 1000000000000000L) {
			text = value.ToString();
			return;
		}

		if (value is byte or sbyte or short or ushort or uint or int) {
			text = value.ToString();
			return;
		}

		// float is formatted with its default format and double with an explicit format string,
		// both with InvariantCulture.
		if (value is float) {
			text = ((float)value).ToString(CultureInfo.InvariantCulture);
			return;
		}

		if (value is double d) {
			text = d.ToString(EmbeddedStrings.GetString(-1351998897), CultureInfo.InvariantCulture);
			return;
		}

		// Normalizes zero: decimal keeps its scale, so 0.00m would print as 0.00, whereas
		// decimal.Zero prints 0. Non-zero values keep their scale, so 1.50m prints 1.50.
		if (value is decimal d2) {
			if (d2 == decimal.Zero)
				d2 = decimal.Zero;

			text = d2.ToString(CultureInfo.InvariantCulture);
			return;
		}

		// Booleans get a type attribute and one of two constant texts.
		if (value is bool) {
			type = EmbeddedStrings.GetString(-1352034401);
			if ((bool)value)
				text = EmbeddedStrings.GetString(-1351913231);
			else
				text = EmbeddedStrings.GetString(-1352016283);

			return;
		}

		// Each string becomes a new single-part shared entry, and the cell stores its index, so
		// the third string added gets 2.
		if (value is string) {
			type = EmbeddedStrings.GetString(-1352021230);
			var parts = new TextPartCollection
			{
				new NamedContainer((string)value, null)
			};
			sharedStrings.Add(parts);
			text = (sharedStrings.Count - 1).ToString();
			return;
		}

		// Dates are converted with BiffWriter.ToExcelDate and idg.GetHasHeader(), the same flag
		// WriteWorkbook writes onto the element it rebuilds, and are then formatted like doubles.
		if (value is DateTime) {
			value = BiffWriter.ToExcelDate((DateTime)value, idg.GetHasHeader());
			var d3 = (double)value;
			text = d3.ToString(EmbeddedStrings.GetString(-1351998897), CultureInfo.InvariantCulture);
			return;
		}

		if (value is DBNull) {
			type = null;
			text = null;
			return;
		}

		// A multi-part collection is always shared. A single part is shared only if its label
		// holds non-whitespace text. An empty collection or a blank single part yields no type and
		// no value.
		if (value is TextPartCollection textParts) {
			type = EmbeddedStrings.GetString(-1352021230);
			if (textParts.Count > 1) {
				sharedStrings.Add(textParts);
				text = (sharedStrings.Count - 1).ToString();
				return;
			}

			if (textParts.Count == 1) {
				if (textParts[0].Label.Trim().Length > 0) {
					sharedStrings.Add(textParts);
					text = (sharedStrings.Count - 1).ToString();
				} else {
					type = null;
					text = null;
				}

				return;
			}

			type = null;
			text = null;
			return;
		}

		value = value.ToString();
		type = EmbeddedStrings.GetString(-1352021230);
		var item = new TextPartCollection
		{
			new NamedContainer((string)value, null)
		};
		sharedStrings.Add(item);
		text = (sharedStrings.Count - 1).ToString();
	}

	/// <summary>
	/// Writes the formula text without its first character, plus a fixed attribute. lwh() must
	/// return at least one character, or Substring(1) throws.
	/// </summary>
	private void WriteFormula(FormulaRecord formula, XmlTextWriter xmlTextWriter) {
		var value = formula.lwh().Substring(1);
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351920001));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351996635), EmbeddedStrings.GetString(-1351913231));
		xmlTextWriter.WriteString(value);
		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Copies the reader's current node to the writer without advancing the reader, so the caller's
	/// Read loop drives it. Elements in defaultNamespace lose their prefix, a declaration of that
	/// namespace is rewritten under the fixed attribute name, and other attributes keep their
	/// namespace. Node types not listed are dropped.
	/// </summary>
	private static void CopyNode(XmlReader xmlReader, XmlWriter xmlWriter, string defaultNamespace) {
		switch (xmlReader.NodeType) {
			case XmlNodeType.Element:
				xmlWriter.WriteStartElement(xmlReader.NamespaceURI == defaultNamespace ? string.Empty : xmlReader.Prefix, xmlReader.LocalName,
					xmlReader.NamespaceURI);
				var isEmptyElement = xmlReader.IsEmptyElement;
				while (xmlReader.MoveToNextAttribute()) {
					if (xmlReader.Value == defaultNamespace && xmlReader.Prefix == EmbeddedStrings.GetString(-1352029224))
						xmlWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352029224), defaultNamespace);
					else
						xmlWriter.WriteAttributeString(xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
				}

				// An empty element produces no EndElement node in the reader, so it is closed
				// here. Otherwise the EndElement case closes it later with WriteFullEndElement.
				if (isEmptyElement)
					xmlWriter.WriteEndElement();
				break;
			case XmlNodeType.Text:
				xmlWriter.WriteString(xmlReader.Value);
				break;
			case XmlNodeType.CDATA:
				xmlWriter.WriteCData(xmlReader.Value);
				break;
			case XmlNodeType.EntityReference:
				xmlWriter.WriteEntityRef(xmlReader.Name);
				break;
			case XmlNodeType.ProcessingInstruction:
			case XmlNodeType.XmlDeclaration:
				// The XML declaration is copied as a processing instruction, which is how
				// WriteWorkbook's output gets its declaration.
				xmlWriter.WriteProcessingInstruction(xmlReader.Name, xmlReader.Value);
				break;
			case XmlNodeType.DocumentType:
				xmlWriter.WriteDocType(xmlReader.Name, xmlReader.GetAttribute(EmbeddedStrings.GetString(-1352009769)), xmlReader.GetAttribute(EmbeddedStrings.GetString(-1352009784)), xmlReader.Value);
				break;
			case XmlNodeType.Comment:
				xmlWriter.WriteComment(xmlReader.Value);
				break;
			case XmlNodeType.EndElement:
				xmlWriter.WriteFullEndElement();
				break;
			case XmlNodeType.Whitespace:
			case XmlNodeType.SignificantWhitespace:
				xmlWriter.WriteWhitespace(xmlReader.Value);
				break;
		}
	}

	/// <summary>
	/// Rewrites the source workbook part by streaming it through a reader and copying nodes. The
	/// sheet list is rebuilt from sheetRelations, one element gets the first visible sheet and the
	/// default sheet index, and another gets the idg.GetHasHeader() flag. The defined names are
	/// rebuilt too: in place of the source list, before the first element that must follow them,
	/// before the closing root tag, or at the very end. namesWritten stops the later insertion
	/// points once names are out.
	/// </summary>
	private void WriteWorkbook(ColumnCollection2 sheets, string[] sheetRelations) {
		var partName = EmbeddedStrings.GetString(-1351994988);
		var stream = idf.CreateStream(partName, GetWorkbookContentType());
		// Removed up front so CopyRemainingEntries does not copy the source workbook over the new
		// one.
		remainingEntries.Remove(partName);
		XmlTextReader reader = new(idg.storage.OpenStream(partName));
		// With no resolver, external DTDs and entities referenced by the source are not fetched
		// while reading.
		reader.XmlResolver = null;
		try {
			XmlTextWriter writer = new(stream, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
			try {
				var namesWritten = false;
				while (reader.Read())
					if (reader.NodeType == XmlNodeType.Element) {
						var localName = reader.LocalName;
						if (localName == EmbeddedStrings.GetString(-1351996582))
							WriteSheetList(sheets, sheetRelations, reader, writer);
						else if (localName == EmbeddedStrings.GetString(-1351992206)) {
							writer.WriteStartElement(EmbeddedStrings.GetString(-1351992206));
							// The attribute is written only when the first visible sheet is past
							// index 0. FirstVisibleSheetIndex returns -1 when every sheet is
							// hidden, which also writes nothing.
							var num = FirstVisibleSheetIndex(sheets);
							if (num > 0)
								writer.WriteAttributeString(EmbeddedStrings.GetString(-1351996550), num.ToString());

							var num2 = sheets.IndexOfDefaultColumn();
							writer.WriteAttributeString(EmbeddedStrings.GetString(-1351992066), num2.ToString());
							writer.WriteEndElement();
						} else if (localName == EmbeddedStrings.GetString(-1351996593)) {
							WriteDefinedNames(sheets, reader, writer, atCurrentPosition: false);
							namesWritten = true;
						} else if (localName != EmbeddedStrings.GetString(-1351992177)) {
							// When the source has no names list, names are inserted before the
							// first element FollowsDefinedNames recognizes, which keeps them ahead
							// of those siblings.
							if (!namesWritten && FollowsDefinedNames(reader)) {
								WriteDefinedNames(sheets, reader, writer, atCurrentPosition: true);
								namesWritten = true;
							}

							CopyNode(reader, writer, EmbeddedStrings.GetString(-1351998637));
						} else {
							// The element's flag is taken from idg.GetHasHeader() and written
							// first. The source's own attribute of that name is skipped, and the
							// other attributes are copied.
							writer.WriteStartElement(EmbeddedStrings.GetString(-1351992177));
							if (idg.GetHasHeader())
								writer.WriteAttributeString(EmbeddedStrings.GetString(-1351991523), EmbeddedStrings.GetString(-1351913231));

							while (reader.MoveToNextAttribute())
								if (reader.Name != EmbeddedStrings.GetString(-1351991523))
									writer.WriteAttributeString(reader.LocalName, reader.NamespaceURI, reader.Value);

							writer.WriteEndElement();
						}
					} else {
						// At the closing root tag, names not yet written are inserted before the
						// end tag is copied.
						if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == EmbeddedStrings.GetString(-1351996565) && !namesWritten) {
							WriteDefinedNames(sheets, reader, writer, atCurrentPosition: true);
							namesWritten = true;
						}

						CopyNode(reader, writer, EmbeddedStrings.GetString(-1351998637));
					}

				// Fallback when no insertion point was met.
				if (!namesWritten)
					WriteDefinedNames(sheets, reader, writer, atCurrentPosition: true);
			} finally {
				((IDisposable)writer).Dispose();
			}
		} finally {
			((IDisposable)reader).Dispose();
		}
	}

	/// <summary>
	/// Picks the workbook part's content type. Four output formats map to fixed values; for any
	/// other format the palette's Description, or a default, is used with one substring replaced.
	/// </summary>
	private string GetWorkbookContentType() {
		var format = GetOptions().GetFormat();
		switch (format) {
			case Vu.Doc:
				return EmbeddedStrings.GetString(-1351996518);
			case Vu.Docx:
				return EmbeddedStrings.GetString(-1351996469);
			case Vu.Rtf:
				return EmbeddedStrings.GetString(-1351996914);
			case Vu.Txt:
				return EmbeddedStrings.GetString(-1351996848);
		}

		var palette = idg.tag as ColorPalette;
		var contentType = palette != null && palette.Description != null ? palette.Description : EmbeddedStrings.GetString(-1351996518);
		if (contentType.IndexOf(EmbeddedStrings.GetString(-1351996740)) != -1)
			contentType = contentType.Replace(EmbeddedStrings.GetString(-1351996740), EmbeddedStrings.GetString(-1351996755));

		return contentType;
	}

	/// <summary>
	/// Names of elements that follow the defined names list. Meeting one while no list has been
	/// written triggers the insertion in WriteWorkbook. reader.Name is compared, so a prefixed
	/// source name does not match.
	/// </summary>
	private static bool FollowsDefinedNames(XmlTextReader reader) {
		var text = reader.Name;
		return text != null &&
		       (text == EmbeddedStrings.GetString(-1351996705) || text == EmbeddedStrings.GetString(-1351921518) ||
		        text == EmbeddedStrings.GetString(-1352002282) || text == EmbeddedStrings.GetString(-1352002302) ||
		        text == EmbeddedStrings.GetString(-1351996720) || text == EmbeddedStrings.GetString(-1351996734) ||
		        text == EmbeddedStrings.GetString(-1351996696) || text == EmbeddedStrings.GetString(-1351922497) ||
		        text == EmbeddedStrings.GetString(-1352002258) || text == EmbeddedStrings.GetString(-1352002213));
	}

	/// <summary>
	/// Index of the first sheet whose Visibility is 0, or -1 when there is none: visibilities of
	/// Hidden, Hidden and 0 give 2.
	/// </summary>
	private static int FirstVisibleSheetIndex(ColumnCollection2 sheets) {
		var index = 0;
		for (var i = 0; i < sheets.GetCount(); i++) {
			if (sheets[i].Visibility == 0)
				break;

			index++;
		}

		if (index >= sheets.GetCount())
			return -1;

		return index;
	}

	/// <summary>
	/// Skips the source's sheet list up to its end tag and writes a new one. There is one entry per
	/// non-null slot of sheetRelations, with the name, id i + 1 and relationship id. Sheets whose
	/// Visibility is not 0 get a state attribute: one value for Hidden, another for any other
	/// non-zero state. Skipped sheets keep their index, so ids can have gaps, such as 1 and 4.
	/// </summary>
	private static void WriteSheetList(ColumnCollection2 sheets, string[] sheetRelations, XmlTextReader reader, XmlTextWriter writer) {
		writer.WriteStartElement(EmbeddedStrings.GetString(-1351996582));
		while (reader.Read())
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name == EmbeddedStrings.GetString(-1351996582))
				break;

		for (var i = 0; i < sheetRelations.Length; i++) {
			if (sheetRelations[i] == null)
				continue;

			var sheet = sheets[i];
			writer.WriteStartElement(EmbeddedStrings.GetString(-1351992194));
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), sheets[i].GetName());
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1352002237), (i + 1).ToString());
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1351992132), sheetRelations[i]);
			if (sheet.Visibility != 0)
				writer.WriteAttributeString(EmbeddedStrings.GetString(-1351992099), sheet.Visibility == StatusCode.Hidden ? EmbeddedStrings.GetString(-1352014447) : EmbeddedStrings.GetString(-1351992111));

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// When called in place of a source list, first skips that list up to its end tag. It then
	/// writes one name per auto-filter entry of each sheet, followed by the names from the
	/// workbook's string table.
	/// </summary>
	private static void WriteDefinedNames(ColumnCollection2 sheets, XmlTextReader reader, XmlTextWriter writer, bool atCurrentPosition) {
		if (!atCurrentPosition)
			while (reader.Read())
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == EmbeddedStrings.GetString(-1351996593))
					break;

		writer.WriteStartElement(EmbeddedStrings.GetString(-1351996593));
		// Counts every sheet in the collection, written or not, so the scope index matches the
		// sheet's source position.
		var sheetIndex = 0;
		foreach (Worksheet sheet in sheets) {
			// IsEnabled() is passed as the global flag, so an enabled auto-filter name gets no
			// sheet scope.
			foreach (ScheduledInvocation invocation in sheet.GetAutoFilter())
				WriteDefinedName(writer,
					EmbeddedStrings.GetString(-1351881717) + ((Renderer)invocation.GetTarget()).Context().GetName().Replace(EmbeddedStrings.GetString(-1351881717), EmbeddedStrings.GetString(-1351994977)) + EmbeddedStrings.GetString(-1352002187) + ColumnCollection.IndexToColumnName(invocation.GetTarget().FirstColumn()) +
					EmbeddedStrings.GetString(-1352070532) + RowCollection.FormatIndex(invocation.GetTarget().FirstRow()) + EmbeddedStrings.GetString(-1352002197) + ColumnCollection.IndexToColumnName(invocation.GetTarget().LastColumn()) + EmbeddedStrings.GetString(-1352070532) + RowCollection.FormatIndex(invocation.GetTarget().LastRow()),
					sheetIndex, invocation.GetLabel(), invocation.IsEnabled());

			sheetIndex++;
		}

		var names = sheets.GetOwner().GetStringTable().Z();
		try {
			while (names.MoveNext()) {
				var formula = (NamedFormula)names.Current;
				var global = true;
				var index = formula.Index();
				if (formula.Index() != -1)
					global = false;

				// An index of -1 marks a workbook-wide name, which is always kept; a sheet-scoped
				// name is kept when its index is at most GetCount().
				if (global || index <= sheets.GetCount())
					WriteDefinedName(writer, formula.Value(), formula.Index(), formula.Name(), global);
			}
		} finally {
			(names as IDisposable)?.Dispose();
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a name element with its value as text; the scope attribute is added only when global
	/// is false.
	/// </summary>
	private static void WriteDefinedName(XmlTextWriter xml, string value, int sheetIndex, string name, bool global) {
		xml.WriteStartElement(EmbeddedStrings.GetString(-1351992223));
		xml.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), name);
		if (!global)
			xml.WriteAttributeString(EmbeddedStrings.GetString(-1351992082), sheetIndex.ToString());

		xml.WriteString(value);
		xml.WriteEndElement();
	}

	/// <summary>
	/// Writes sharedStrings in order, so the indexes cells stored in FormatCellValue point at the
	/// right entries. Both count attributes get the list length because no entry is deduplicated.
	/// Each part becomes a run whose properties are written only when Details is not marked clean,
	/// and each property only when it has a value.
	/// </summary>
	private void WriteSharedStrings() {
		var partName = EmbeddedStrings.GetString(-1351995346);
		var item = idf.CreateStream(partName, EmbeddedStrings.GetString(-1352002208));
		remainingEntries.Remove(partName);
		var writer = new XmlTextWriter(item, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
		try {
			writer.WriteStartDocument(standalone: true);
			writer.WriteStartElement(EmbeddedStrings.GetString(-1352002100));
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1352029224), EmbeddedStrings.GetString(-1351998637));
			var text = sharedStrings.Count.ToString();
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), text);
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1352002110), text);
			foreach (var parts in sharedStrings) {
				writer.WriteStartElement(EmbeddedStrings.GetString(-1351995310));
				foreach (NamedContainer part in parts) {
					writer.WriteStartElement(EmbeddedStrings.GetString(-1351896803));
					if (!part.Details.isClean) {
						writer.WriteStartElement(EmbeddedStrings.GetString(-1351921369));
						if (part.Details.Italic().HasValue) {
							writer.WriteStartElement(EmbeddedStrings.GetString(-1352019585));
							if (!part.Details.Italic().Value)
								writer.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1352016283));

							writer.WriteEndElement();
						}

						if (part.Details.Bold().HasValue) {
							writer.WriteStartElement(EmbeddedStrings.GetString(-1352034401));
							if (!part.Details.Bold().Value)
								writer.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1352016283));

							writer.WriteEndElement();
						}

						// -1 marks an unset size. The value is formatted with the current culture
						// and a comma is then replaced by a dot, so 10,5 becomes 10.5.
						if (part.Details.Opacity() != -1.0) {
							writer.WriteStartElement(EmbeddedStrings.GetString(-1351913589));
							writer.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), part.Details.Opacity().ToString().Replace(',', '.'));
							writer.WriteEndElement();
						}

						if (part.Details.Background().HasValue) {
							writer.WriteStartElement(EmbeddedStrings.GetString(-1352011963));
							// The color's ToString() without its first character, upper-cased.
							writer.WriteAttributeString(EmbeddedStrings.GetString(-1352018913), part.Details.Background().ToString().Substring(1).ToUpperInvariant());
							writer.WriteEndElement();
						}

						if (part.Details.Visible().HasValue) {
							writer.WriteStartElement(EmbeddedStrings.GetString(-1352034419));
							if (!part.Details.Visible().Value)
								writer.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1352016283));

							writer.WriteEndElement();
						}

						var underline = part.Details.Alignment();
						if (underline.HasValue && underline.Value != UnderlineStyle.None) {
							writer.WriteStartElement(EmbeddedStrings.GetString(-1352034394));
							if (underline.Value == UnderlineStyle.Double || underline.Value == UnderlineStyle.DoubleAccounting)
								writer.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1352013835));

							writer.WriteEndElement();
						}

						// One element covers both flags: Absolute true picks one value and
						// anything else the other.
						if (part.Details.Absolute().HasValue || part.Details.Relative().HasValue) {
							writer.WriteStartElement(EmbeddedStrings.GetString(-1351924450));
							if (part.Details.Absolute() == true)
								writer.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1351916191));
							else
								writer.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1351916175));

							writer.WriteEndElement();
						}

						if (part.Details.Label() != null) {
							writer.WriteStartElement(EmbeddedStrings.GetString(-1351995327));
							writer.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), part.Details.Label());
							writer.WriteEndElement();
						}

						writer.WriteEndElement();
					}

					writer.WriteStartElement(EmbeddedStrings.GetString(-1352133684));
					// Characters that are not allowed in XML are escaped first by EscapeText.
					var text2 = EscapeText(part.Label);
					// Text starting or ending with whitespace is marked with an extra attribute;
					// inner whitespace alone does not trigger it.
					if (text2.Length > 0 && (char.IsWhiteSpace(text2, 0) || char.IsWhiteSpace(text2, text2.Length - 1)))
						writer.WriteAttributeString(EmbeddedStrings.GetString(-1352002064), EmbeddedStrings.GetString(-1351926162));

					writer.WriteString(text2);
					writer.WriteEndElement();
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		} finally {
			writer.Close();
		}
	}

	/// <summary>
	/// Writes the style part in a fixed section order from the tables filled while the sheets were
	/// written. It must run after WriteWorkbookPart, since WriteCellFormats clears the cached
	/// indices that GetXfIndex relies on.
	/// </summary>
	private void WriteStyles() {
		var partName = EmbeddedStrings.GetString(-1351995292);
		var item = idf.CreateStream(partName, EmbeddedStrings.GetString(-1352002080));
		remainingEntries.Remove(partName);
		var writer = new XmlTextWriter(item, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
		try {
			writer.WriteStartDocument(standalone: true);
			writer.WriteStartElement(EmbeddedStrings.GetString(-1352002475));
			writer.WriteAttributeString(EmbeddedStrings.GetString(-1352029224), EmbeddedStrings.GetString(-1351998637));
			WriteNumberFormats(writer);
			WriteFonts(writer);
			WriteFills(writer);
			WriteBorders(writer);
			WriteCellStyleFormats(writer);
			WriteCellFormats(writer);
			WriteCellStyles(writer);
			WriteDifferentialFormats(writer);
			WriteTableStyles(writer);
			WriteColors(writer);
			WriteStyleExtensions(writer);
			writer.WriteEndElement();
		} finally {
			writer.Close();
		}
	}

	private void WriteStyleExtensions(XmlTextWriter writer) {
		if (idg.tag is ColorPalette palette)
			DataConvert.WriteRawIfNotNull(palette.Tag, writer);
	}

	/// <summary>
	/// Writes one differential entry per item of idg.links, each with optional font, fill and
	/// border sections; nothing is written when the list is empty.
	/// </summary>
	private void WriteDifferentialFormats(XmlTextWriter xmlTextWriter) {
		if (idg.links.Count <= 0)
			return;

		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995200));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), idg.links.Count.ToString());
		foreach (TextStyle2 item2 in idg.links) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351994871));
			// These flags gate the font section. Inside it, each flag writes one element, and its
			// companion value adds an attribute only when false: Selected() for Expanded(),
			// Wrapped() for Hyphenated(), Enabled() for Locked().
			if (item2.Expanded() || item2.Hyphenated() || item2.header != StrokeStyle.Default || item2.Locked() || item2.Italic() || item2.Underlined() || item2.Strikethrough() || item2.Bulleted()) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352019285));
				if (item2.Expanded()) {
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352034401));
					if (!item2.Selected())
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1352016283));

					xmlTextWriter.WriteEndElement();
				}

				if (item2.Hyphenated()) {
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352019585));
					if (!item2.Wrapped())
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1352016283));

					xmlTextWriter.WriteEndElement();
				}

				if (item2.Locked()) {
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352034419));
					if (!item2.Enabled())
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), EmbeddedStrings.GetString(-1352016283));

					xmlTextWriter.WriteEndElement();
				}

				if (item2.Italic()) {
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352034394));
					if (item2.Alignment() != UnderlineStyle.Single)
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), LowerFirst(item2.Alignment().ToString()));

					xmlTextWriter.WriteEndElement();
				}

				if (item2.Underlined()) {
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351924450));
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), LowerFirst(item2.FontWeight().ToString()));
					xmlTextWriter.WriteEndElement();
				}

				if (item2.Strikethrough()) {
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351913589));
					double spacing = item2.Spacing();
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), spacing.ToString(CultureInfo.InvariantCulture));
					xmlTextWriter.WriteEndElement();
				}

				if (item2.header != StrokeStyle.Default) {
					// A StrokeStyle whose GetJoin() is 0 or more is written as an indexed color.
					// Otherwise it is written as an explicit color, which WriteColor leaves out
					// when it equals the given default.
					if (item2.header.GetJoin() > -1) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352011963));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994584), item2.header.GetJoin().ToString());
						xmlTextWriter.WriteEndElement();
					} else {
						WriteColor(xmlTextWriter, EmbeddedStrings.GetString(-1352011963), item2.header.GetColor(), new SKColor(0, 0, 0));
					}
				}

				if (item2.Bulleted()) {
					xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352025810));
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), item2.FontName());
					xmlTextWriter.WriteEndElement();
				}

				xmlTextWriter.WriteEndElement();
			}

			if (item2.Indented() || item2.footer != StrokeStyle.Default || item2.body != StrokeStyle.Default) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352012591));
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351994546));
				// The pattern attribute is written only for non-solid patterns.
				if (item2.Indented() && item2.Anchor() != AnchorKind.Solid)
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994528), PatternName(item2.Anchor()));

				if (item2.footer != StrokeStyle.Default) {
					if (item2.footer.GetJoin() > -1) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351994500));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994584), item2.footer.GetJoin().ToString());
						xmlTextWriter.WriteEndElement();
					} else {
						WriteColor(xmlTextWriter, EmbeddedStrings.GetString(-1351994500), item2.footer.GetColor(), new SKColor(0, 0, 0));
					}
				}

				if (item2.body != StrokeStyle.Default) {
					if (item2.body.GetJoin() > -1) {
						xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351994514));
						xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994584), item2.body.GetJoin().ToString());
						xmlTextWriter.WriteEndElement();
					} else {
						WriteColor(xmlTextWriter, EmbeddedStrings.GetString(-1351994514), item2.body.GetColor(), new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue));
					}
				}

				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteEndElement();
			}

			if (item2.owner != null) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352019486));
				if ((item2.owner.C & BorderEdges.DiagonalUp) != 0)
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994495), EmbeddedStrings.GetString(-1351913231));
				if ((item2.owner.C & BorderEdges.DiagonalDown) != 0)
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994450), EmbeddedStrings.GetString(-1351913231));
				// Sides are visited in the order (i + 2) % 4, so i = 0, 1, 2 and 3 give 2, 3, 0
				// and 1. A side is written only when its flag from ColorSlot.FlagFor is set in
				// owner.C. Slot 4 follows and is written when either diagonal flag is set.
				for (var i = 0; i < 4; i++) {
					var num = (i + 2) % 4;
					var side = (BorderSide2)num;
					if ((item2.owner.C & ColorSlot.FlagFor(side)) != 0)
						WriteBorderSide(xmlTextWriter, side.ToString().ToLower(), item2.owner.u[num], item2.owner.Z[num]);
				}

				if ((item2.owner.C & (BorderEdges.DiagonalUp | BorderEdges.DiagonalDown)) != 0)
					WriteBorderSide(xmlTextWriter, EmbeddedStrings.GetString(-1351994482), item2.owner.u[4], item2.owner.Z[4]);

				xmlTextWriter.WriteEndElement();
			}

			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Only the entries at position 164 and above are written, each with its position as id; with
	/// 164 or fewer entries nothing is written.
	/// </summary>
	private void WriteNumberFormats(XmlTextWriter xmlTextWriter) {
		var num = numberFormats.Count - 164;
		if (num <= 0)
			return;

		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995247));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), num.ToString());
		for (var i = 164; i < numberFormats.Count; i++) {
			var text = (string)numberFormats[i];
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351924564));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351995163), i.ToString());
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994604), text);
			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the fonts in list order, so the index RegisterXf took from fonts.Add matches its
	/// position here. Child elements appear only for set values, for example a bold element when
	/// item.U equals 700.
	/// </summary>
	private void WriteFonts(XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995225));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), fonts.Count.ToString());
		foreach (FontInfo item in fonts) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352019285));
			if (item.U == 700) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352034401));
				xmlTextWriter.WriteEndElement();
			}

			if (item.b) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352019585));
				xmlTextWriter.WriteEndElement();
			}

			if (item.D) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352034419));
				xmlTextWriter.WriteEndElement();
			}

			if (item.M != 0) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352034394));
				if (item.M != UnderlineStyle.Single)
					xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), LowerFirst(item.M.ToString()));

				xmlTextWriter.WriteEndElement();
			}

			if (item.t != 0) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351924450));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), LowerFirst(item.t.ToString()));
				xmlTextWriter.WriteEndElement();
			}

			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351913589));
			// Divided by 20, so 220 becomes 11.
			var num = item.C / 20.0;
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), num.ToString(CultureInfo.InvariantCulture));
			xmlTextWriter.WriteEndElement();
			WriteColor(xmlTextWriter, EmbeddedStrings.GetString(-1352011963), item.y, new SKColor(0, 0, 0));
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352025810));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351910977), item.u);
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Leaves the element out when the color equals the default, compared through ToString(), so
	/// black text color writes nothing.
	/// </summary>
	private void WriteColor(XmlTextWriter xmlTextWriter, string elementName, SKColor color, SKColor defaultColor) {
		if (color.ToString() != defaultColor.ToString()) {
			xmlTextWriter.WriteStartElement(elementName);
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352018913), DataConvert.ColorToArgbHex(color));
			xmlTextWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Every fill gets a pattern element. Colors are added only for a non-zero pattern, and the
	/// second color only for non-solid patterns. The first color is compared against black and the
	/// second against white, and a color equal to its default is left out.
	/// </summary>
	private void WriteFills(XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995173));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), fills.Count.ToString());
		foreach (Kb item in fills) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352012591));
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351994546));
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994528), PatternName(item.Z));
			if (item.Z != 0) {
				WriteColor(xmlTextWriter, EmbeddedStrings.GetString(-1351994500), item.u, new SKColor(0, 0, 0));
				if (item.Z != AnchorKind.Solid)
					WriteColor(xmlTextWriter, EmbeddedStrings.GetString(-1351994514), item.C, new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue));
			}

			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the borders in list order with their diagonal flags, the four sides in the order (i +
	/// 2) % 4 when flagged, and slot 4 when either diagonal is flagged.
	/// </summary>
	private void WriteBorders(XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995261));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), borders.Count.ToString());
		foreach (OwnerRef item in borders) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352019486));
			if ((item.C & BorderEdges.DiagonalUp) != 0)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994495), EmbeddedStrings.GetString(-1351913231));
			if ((item.C & BorderEdges.DiagonalDown) != 0)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994450), EmbeddedStrings.GetString(-1351913231));
			for (var i = 0; i < 4; i++) {
				var num = (i + 2) % 4;
				var side = (BorderSide2)num;
				if ((item.C & ColorSlot.FlagFor(side)) != 0)
					WriteBorderSide(xmlTextWriter, side.ToString().ToLower(), item.u[num], item.Z[num]);
			}

			if ((item.C & (BorderEdges.DiagonalUp | BorderEdges.DiagonalDown)) != 0)
				WriteBorderSide(xmlTextWriter, EmbeddedStrings.GetString(-1351994482), item.u[4], item.Z[4]);

			xmlTextWriter.WriteEndElement();
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one side with its style name, first letter lower-cased, and its color unless it is
	/// black.
	/// </summary>
	private void WriteBorderSide(XmlTextWriter xmlTextWriter, string name, BorderStyle3 style, SKColor color) {
		xmlTextWriter.WriteStartElement(name);
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025733), LowerFirst(style.ToString()));
		WriteColor(xmlTextWriter, EmbeddedStrings.GetString(-1352011963), color, new SKColor(0, 0, 0));
		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one fixed style-format entry whose four indices are all 0.
	/// </summary>
	private void WriteCellStyleFormats(XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352002494));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), EmbeddedStrings.GetString(-1351913231));
		WriteDefaultXf(xmlTextWriter);
		xmlTextWriter.WriteEndElement();
	}

	private void WriteDefaultXf(XmlTextWriter writer) {
		writer.WriteStartElement(EmbeddedStrings.GetString(-1351994770));
		writer.WriteAttributeString(EmbeddedStrings.GetString(-1351995163), EmbeddedStrings.GetString(-1352016283));
		writer.WriteAttributeString(EmbeddedStrings.GetString(-1351994732), EmbeddedStrings.GetString(-1352016283));
		writer.WriteAttributeString(EmbeddedStrings.GetString(-1351994743), EmbeddedStrings.GetString(-1352016283));
		writer.WriteAttributeString(EmbeddedStrings.GetString(-1351994694), EmbeddedStrings.GetString(-1352016283));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one cell format from the cached indices. It has four index attributes, an apply flag
	/// for each index above 0 and a fixed flag. An alignment element follows when any alignment
	/// field differs from its default, and then a protection element, which every entry gets.
	/// </summary>
	private void WriteXf(XmlTextWriter xmlTextWriter, XfEntry entry) {
		var indices = entry.fkz;
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351994770));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351995163), indices.ParentIndex.ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994732), indices.GenerationIndex.ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994743), indices.FirstChildIndex.ToString());
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994694), indices.LastChildIndex.ToString());
		if (indices.ParentIndex > 0)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994707), EmbeddedStrings.GetString(-1351913231));

		if (indices.GenerationIndex > 0)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994667), EmbeddedStrings.GetString(-1351913231));

		if (indices.FirstChildIndex > 0)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994683), EmbeddedStrings.GetString(-1351913231));

		if (indices.LastChildIndex > 0)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994635), EmbeddedStrings.GetString(-1351913231));

		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351991819), EmbeddedStrings.GetString(-1351913231));
		if (entry.u != 0 || entry.C != JustificationKind.Bottom || entry.D != 0 || entry.t != 0 || entry.m || entry.k) {
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351991864), EmbeddedStrings.GetString(-1351913231));
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351922327));
			if (entry.u != 0) {
				var text = LowerFirst(entry.u.ToString());
				if (text == EmbeddedStrings.GetString(-1351994842))
					text = EmbeddedStrings.GetString(-1351994817);

				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352007726), text);
			}

			if (entry.C != JustificationKind.Bottom)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352007741), LowerFirst(entry.C.ToString()));

			if (entry.D != 0)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351914225), entry.D.ToString());

			// Reduced modulo 256, with negatives mapped by 90 - n: t = 300 gives 44 and t = -45
			// gives 135.
			if (entry.t != 0) {
				var num = entry.t % 256;
				if (num < 0)
					num = 90 - num;

				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994795), num.ToString());
			}

			if (entry.m)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351918394), EmbeddedStrings.GetString(-1351913231));

			if (entry.k)
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351994816), EmbeddedStrings.GetString(-1351913231));

			xmlTextWriter.WriteEndElement();
		}

		// Written even when both of its attributes are left out.
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351994777));
		if (!entry.M)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351925808), EmbeddedStrings.GetString(-1352016283));

		if (entry.e)
			xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352014447), EmbeddedStrings.GetString(-1351913231));

		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes all formats in xfEntries order and clears each entry's cached indices, so a later
	/// write registers the entries again instead of reusing positions from this one.
	/// </summary>
	private void WriteCellFormats(XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995211));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), xfEntries.Count.ToString());
		foreach (XfEntry entry in xfEntries) {
			WriteXf(xmlTextWriter, entry);
			entry.fkz = null;
		}

		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one fixed cell style entry.
	/// </summary>
	private void WriteCellStyles(XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352002447));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), EmbeddedStrings.GetString(-1351913231));
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352002402));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351964555));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352002418), EmbeddedStrings.GetString(-1352016283));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352002427), EmbeddedStrings.GetString(-1352016283));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndElement();
	}

	private void WriteTableStyles(XmlTextWriter xmlTextWriter) {
		xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995145));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351998475), EmbeddedStrings.GetString(-1352016283));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352002379), EmbeddedStrings.GetString(-1352002339));
		xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352002363), EmbeddedStrings.GetString(-1352002323));
		xmlTextWriter.WriteEndElement();
	}

	/// <summary>
	/// Written only when the palette has colors; each becomes an RGB hex entry from
	/// DataConvert.ColorToRgbHex.
	/// </summary>
	private void WriteColors(XmlTextWriter xmlTextWriter) {
		if (idg.tag is ColorPalette { Colors: not null } palette) {
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351995185));
			xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1352001771));
			foreach (var skColor in palette.Colors) {
				xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351992289));
				xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352018913), DataConvert.ColorToRgbHex(skColor));
				xmlTextWriter.WriteEndElement();
			}

			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// The cast keeps the numeric value, so the name comes from the Wu member with that value.
	/// </summary>
	private static string PatternName(AnchorKind kind)
		=> ((Wu)kind).ToString();

	/// <summary>
	/// Lower-cases only the first character, so DoubleAccounting becomes doubleAccounting; an empty
	/// string throws IndexOutOfRangeException.
	/// </summary>
	private static string LowerFirst(string text) {
		var array = text.ToCharArray();
		array[0] = char.ToLower(array[0]);
		return new string(array);
	}

	/// <summary>
	/// Writes the property parts, each started from the source part when one exists and from an
	/// embedded template otherwise. The first two are written every time, filled by
	/// UpdateProperties with the non-required and then the required properties. The custom part is
	/// written only when there are custom properties.
	/// </summary>
	private void WriteDocumentProperties() {
		XmlDocument document;
		RelationshipMap rels = new();
		rels.Z(string.Empty, idg.storage);
		rels.jjw(EmbeddedStrings.GetString(-1352001791));
		using (var file = OpenPropertyPart(EmbeddedStrings.GetString(-1351933057), EmbeddedStrings.GetString(-1351933057), EmbeddedStrings.GetString(-1351933081),
			       EmbeddedStrings.GetString(-1352001685), EmbeddedStrings.GetString(-1351928733), rels, out document)) {
			UpdateProperties(document, idg.GetSharedCache(), false);
			document.Save(file);
		}

		// The source name for this part comes from ProfileBase.FindKeyForValue and may differ from
		// the output name; OpenPropertyPart then redirects the relationship.
		using (var file2 = OpenPropertyPart(ProfileBase.FindKeyForValue(idg.storage), EmbeddedStrings.GetString(-1351933600), EmbeddedStrings.GetString(-1351933559),
			       EmbeddedStrings.GetString(-1352001602), EmbeddedStrings.GetString(-1351928769), rels,
			       out document)) {
			UpdateProperties(document, idg.GetSharedCache(), true);
			document.Save(file2);
		}

		if (idg.GetSharedCache().GetProperties().Count > 0) {
			using (var file3 = OpenPropertyPart(EmbeddedStrings.GetString(-1351933220),
				       EmbeddedStrings.GetString(-1351933220), EmbeddedStrings.GetString(-1351933245), EmbeddedStrings.GetString(-1352001582),
				       EmbeddedStrings.GetString(-1351928014), rels, out document)) {
				UpdateCustomProperties(document, idg.GetSharedCache());
				document.Save(file3);
			}
		} else {
			// Without custom properties the source part is dropped so it is not copied, and
			// rels.jjw is given its relation type.
			remainingEntries.Remove(EmbeddedStrings.GetString(-1351933220));
			rels.jjw(EmbeddedStrings.GetString(-1351928014));
		}

		// The map under the empty name is saved once all three parts are settled, and its source
		// copy is dropped from remainingEntries.
		rels.u(string.Empty, idf);
		remainingEntries.Remove(RelationshipMap.jjv(string.Empty));
	}

	/// <summary>
	/// Loads the part's XML into document, either from the source storage or from an embedded
	/// resource. A source part is removed from remainingEntries because it is rewritten; a
	/// resource-based part has a relationship added. It returns a new output stream, which the
	/// caller saves into and disposes.
	/// </summary>
	private Stream OpenPropertyPart(string sourceName, string partName, string contentType, string resourceName, string relationType, RelationshipMap rels, out XmlDocument document) {
		Stream inputStream;
		if (idg.storage.customProperties.ContainsKey(sourceName)) {
			inputStream = idg.storage.OpenStream(sourceName);
			remainingEntries.Remove(sourceName);
			// When the source name differs, the first relationship whose Label equals it is
			// redirected to partName without its first character.
			if (sourceName != partName)
				foreach (TextEntry entry in rels)
					if (entry.Label == sourceName) {
						entry.Label = partName.Substring(1);
						break;
					}
		} else {
			inputStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(EmbeddedStrings.GetString(-1352001564) + resourceName);
			rels.Z(relationType, partName.Remove(0, 1));
		}

		document = new XmlDocument();
		document.Load(inputStream);
		return idf.CreateStream(partName, contentType);
	}

	/// <summary>
	/// Drops every root child that DocumentProperties.FindProperty recognizes for this required
	/// flag. It then appends one element per property whose IsRequired() matches, in GetNames()
	/// order, using the prefix the root already uses for that namespace.
	/// </summary>
	private static void UpdateProperties(XmlDocument xmldoc, MetadataBag properties, bool required) {
		var childNodes = xmldoc.DocumentElement.ChildNodes;
		ResourceEntry entry = null;

		for (var i = 0; i < childNodes.Count; i++) {
			entry = DocumentProperties.FindProperty(childNodes[i].LocalName, childNodes[i].NamespaceURI, required);
			if (entry is not null) {
				xmldoc.DocumentElement.RemoveChild(childNodes[i]);
				// ChildNodes is live, so after a removal the next node moves into slot i; stepping
				// back re-examines it.
				i -= 1;
			}
		}

		foreach (var keyValuePair in properties.GetNames()) {
			entry = DocumentProperties.FindPropertyByKey(keyValuePair.Key);
			if (entry.IsRequired() == required) {
				var node = xmldoc.CreateElement(xmldoc.DocumentElement.GetPrefixOfNamespace(entry.GetEntryValue()), entry.GetEntryName(), entry.GetEntryValue());
				node.AppendChild(xmldoc.CreateTextNode(keyValuePair.Value));
				xmldoc.DocumentElement.AppendChild(node);
			}
		}
	}

	/// <summary>
	/// Removes the existing entries whose first child's local name PrimitiveConverters.FindByName
	/// recognizes. It then appends one entry per property whose runtime type has a converter, with
	/// ids continuing after the last remaining child. Properties with no converter are skipped.
	/// </summary>
	private static void UpdateCustomProperties(XmlDocument document, MetadataBag properties) {
		var childNodes = document.DocumentElement.ChildNodes;
		ValueBinding binding = null;
		int count;
		for (count = 0; count < childNodes.Count; count++) {
			// Each child must have a first child, or FirstChild is null and LocalName throws.
			if ((binding = PrimitiveConverters.FindByName(childNodes[count].FirstChild.LocalName)) != null) {
				document.DocumentElement.RemoveChild(childNodes[count]);
				count--;
			}
		}

		// Taken after the removals, so the ids continue from whichever entry is now last.
		var num = NextPropertyId(document);
		foreach (var item in properties.GetProperties()) {
			binding = PrimitiveConverters.FindByType(item.Value.GetType());
			if (binding == null)
				continue;

			var element =
				document.CreateElement(document.DocumentElement.GetPrefixOfNamespace(EmbeddedStrings.GetString(-1351921731)), EmbeddedStrings.GetString(-1351921681), EmbeddedStrings.GetString(-1351921731));
			var formatIdAttribute = document.CreateAttribute(EmbeddedStrings.GetString(-1351930866));
			var idAttribute = document.CreateAttribute(EmbeddedStrings.GetString(-1351930793));
			var nameAttribute = document.CreateAttribute(EmbeddedStrings.GetString(-1352025810));
			formatIdAttribute.Value = EmbeddedStrings.GetString(-1351930878);
			idAttribute.Value = num++.ToString();
			nameAttribute.Value = item.Key;
			element.Attributes.Append(formatIdAttribute);
			element.Attributes.Append(idAttribute);
			element.Attributes.Append(nameAttribute);
			var node = document.CreateElement(document.DocumentElement.GetPrefixOfNamespace(EmbeddedStrings.GetString(-1351945971))
				, binding.GetGetter().Invoke(item.Value), EmbeddedStrings.GetString(-1351945971));
			node.AppendChild(document.CreateTextNode(binding.GetSetter().Invoke(item.Value)));
			element.AppendChild(node);
			document.DocumentElement.AppendChild(element);
		}
	}

	/// <summary>
	/// Returns 2 when the root has no children, and otherwise the last child's id plus 1, so a last
	/// id of 5 gives 6. That child must carry the id attribute as an integer, or this throws.
	/// </summary>
	private static int NextPropertyId(XmlDocument document) {
		if (document == null || document.DocumentElement.LastChild == null)
			return 2;

		return int.Parse(document.DocumentElement.LastChild.Attributes[EmbeddedStrings.GetString(-1351930793)].Value,
			CultureInfo.InvariantCulture) + 1;
	}

	/// <summary>
	/// Copies each entry still pending from the source storage to the output unchanged, with its
	/// recorded content type, except the one reserved name tested below.
	/// </summary>
	private void CopyRemainingEntries() {
		foreach (DictionaryEntry item in remainingEntries) {
			var text = (string)item.Key;
			var text2 = (string)item.Value;
			if (!(text == EmbeddedStrings.GetString(-1351993697))) {
				var source = idg.storage.OpenStream(text);
				try {
					using var file = idf.CreateStream(text, text2);
					DataConvert.CopyStream(source, file);
				} finally {
					// The source stream is disposed even when creating or filling the output part
					// throws.
					source?.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Returns the text unchanged unless it holds a non-XML character or an escape sequence; in
	/// that case EscapeCharacters rebuilds it.
	/// </summary>
	private static string EscapeText(string text) {
		if (DataConvert.HasNonXmlChars(text) || DataConvert.ContainsEscapeSequence(text))
			return EscapeCharacters(text);

		return text;
	}

	/// <summary>
	/// Walks the string once. Escape sequences pass through with their first character replaced by
	/// a fixed string, and other characters are escaped one by one.
	/// </summary>
	private static string EscapeCharacters(string s) {
		var stringBuilder = new StringBuilder();
		int i;
		// The scan for sequences stops at Length - 6. For a 10-character string, positions 0 to 3
		// are checked and positions 4 to 9 go through AppendEscaped; a string of 6 or fewer
		// characters is escaped character by character.
		var num = s.Length - 6;
		for (i = 0; i < num; i++)
			if (DataConvert.IsEscapedAt(s, i)) {
				stringBuilder.Append(EmbeddedStrings.GetString(-1352002038));
				stringBuilder.Append(s, i + 1, 5);
				// A match consumes six characters: the one at i is replaced by a fixed string and
				// the five after it are copied, and i += 5 plus the loop's ++ moves past them.
				i += 5;
			} else {
				AppendEscaped(s[i], stringBuilder);
			}

		for (; i < s.Length; i++)
			AppendEscaped(s[i], stringBuilder);

		return stringBuilder.ToString();
	}

	/// <summary>
	/// A character that DataConvert.IsXmlChar rejects becomes a fixed prefix, its code formatted
	/// with a format string, and '_'; any other character is appended as it is.
	/// </summary>
	private static void AppendEscaped(char c, StringBuilder sb) {
		if (!DataConvert.IsXmlChar(c)) {
			sb.Append(EmbeddedStrings.GetString(-1352001988));
			int num = c;
			sb.Append(num.ToString(EmbeddedStrings.GetString(-1351926151)));
			sb.Append('_');
		} else {
			sb.Append(c);
		}
	}
}
