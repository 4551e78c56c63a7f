/*
 * Reads a list of already parsed BIFF records in one pass and fills a Workbook with sheets, cell
 * values, styles, pictures, names and page settings. ReadRecords looks each record name up in
 * recordKinds and dispatches on the kind. Records from the global substream (sheetIndex 0) build
 * the font, number format, extended format, palette and shared string tables, and cell, row and
 * column records that follow index into them by number. A BOF/EOF pair at depth 1 marks each later
 * substream, whose records go to worksheet sheetIndex - 1. Colors stay as palette indices until
 * the global substream ends, when ResolveColors turns them into SKColor values; ClearIndices drops
 * the indices after the last record. The collections are never reset by ReadRecords, so a second
 * call on the same instance would add to the tables of the first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using SkiaSharp;


	/// <summary>
	/// FastXlsEngine class reads the records of an Excel (BIFF) document into a workbook.
	/// </summary>
	internal sealed class FastXlsEngine
	{


		#region Internal Data


		#region Standard Colors providing.

		/// <summary>
		/// This constant array defines the default indexed colors.
		/// </summary>
        internal static Object[,] defaultPalette = new Object[,]
        {
                {0,   0,   0,   0},
                {1,   255, 255, 255},
                {2,   255,   0,   0},
                {3,   0,   255,   0},
                {4,   0,   0,   255},
                {5,   255, 255,   0},
                {6,   255,   0, 255},
                {7,   0, 255, 255},
                {8,   0,   0,   0},
                {9,   255, 255, 255},
                {10,  255,   0,   0},
                {11,  0, 255,   0},
                {12,  0,   0, 255},
                {13,  255, 255,   0},
                {14,  255,   0, 255},
                {15,  0, 255, 255},
                {16,  128,   0,   0},
                {17,  0, 128,   0},
                {18,  0,   0, 128},
                {19,  128, 128,   0},
                {20,  128,   0, 128},
                {21,  0, 128, 128},
                {22,  192, 192, 192},
                {23,  128, 128, 128},
                {24,  153, 153, 255},
                {25,  153,  51, 102},
                {26,  255, 255, 204},
                {27,  204, 255, 255},
                {28,  102,   0, 102},
                {29,  255, 128, 128},
                {30,  0, 102, 204},
                {31,  204, 204, 255},
                {32,  0,   0, 128},
                {33,  255,   0, 255},
                {34,  255, 255,   0},
                {35,  0, 255, 255},
                {36,  128,   0, 128},
                {37,  128,   0,   0},
                {38,  0, 128, 128},
                {39,  0,   0, 255},
                {40,  0, 204, 255},
                {41,  204, 255, 255},
                {42,  204, 255, 204},
                {43,  255, 255, 153},
                {44,  153, 204, 255},
                {45,  255, 153, 204},
                {46,  204, 153, 255},
                {47,  255, 204, 153},
                {48,  51, 102, 255},
                {49,  51, 204, 204},
                {50,  153, 204,   0},
                {51,  255, 204,   0},
                {52,  255, 153,   0},
                {53,  255, 102,   0},
                {54,  102, 102, 153},
                {55,  150, 150, 150},
                {56,  0,  51, 102},
                {57,  51, 153, 102},
                {58,  0,  51,  0},
                {59,  51,  51,  0},
                {60,  153,  51,  0},
                {61,  153,  51, 102},
                {62,  51,  51, 153},
                {63,  51,  51,  51},
                {64,  0,   0,   0},
                {65,  255, 255, 255},
            };
		#endregion //Standard Colors providing.


		/// <summary>Data Holder.</summary>
		private Workbook document;

		/// <summary>Strings of the current shared string block.</summary>
		private RecordChain string_chain;

		/// <summary>Palette Colors.</summary>
		private SKColor[] palette_item;

        /// <summary>Options flag.</summary>
        private ParseOptions options;

		/// <summary>It's true, once the comments of a sheet may be applied.</summary>
		private bool notes_enabled;

		/// <summary>Sheet name.</summary>
		private string sheet_name;

		/// <summary>Index of the next picture.</summary>
        private int intPicPos;

		/// <summary>This collection remembers all formats.</summary>
		private NameTable collection_format = new NameTable(true);

		/// <summary>This collection remembers all fonts.</summary>
		private ArrayList collection_font = new ArrayList();

		/// <summary>This collection remembers all XF.</summary>
		private ArrayList collection_xf = new ArrayList();

		/// <summary>This collection remembers all pictures.</summary>
        private System.Collections.ArrayList collection_picture_Data = new System.Collections.ArrayList();

        /// <summary>
        /// Property values of each image payload, added by CollectImages together with
        /// collection_picture_Data, so both lists share the same index for one picture.
        /// </summary>
        private System.Collections.ArrayList collection_xlpicprops = new System.Collections.ArrayList();

		/// <summary>This collection remembers the texts of the comments.</summary>
		private ArrayList collection_note_text = new ArrayList();

		/// <summary>This collection remembers the comments of the current sheet.</summary>
		private ArrayList collection_note = new ArrayList();
		#endregion //Internal Data


		/// <summary>Record names that mark a date or time in a number format.</summary>
		private static readonly int[] dateTokenIds =
		{
			-1352021177, -1352034447, -1351987943, -1351987954, -1351910976, -1351987961,
			-1351987907, -1351987917, -1351987930, -1351987875, -1351987888
		};

		/// <summary>Kinds of records, looked up by record name.</summary>
		private static readonly Dictionary<string, RecordKind> recordKinds = CreateRecordKinds();


		/// <summary>
		/// Constructor FastXlsEngine.
		/// </summary>
		/// <param name="_document">Workbook object.</param>
        /// <param name="_options">Flags of options.</param>
        /// <param name="_sheetName">Sheet name.</param>
        public FastXlsEngine(Workbook _document, ParseOptions _options, string _sheetName)
		{
            // Only stores the arguments; the sheet name is used later as the context of the
            // message written by ReportUnsupportedName.
            this.document = _document;
            this.options = _options;
            this.sheet_name = _sheetName;
        }


		/// <summary>
		/// Dispatch categories used by ReadRecords. Several record names can map to one kind, and
		/// any name missing from recordKinds yields Unknown, which matches no case and is skipped.
		/// </summary>
		private enum RecordKind
		{
			Unknown,
			BeginOfFile,
			EndOfFile,
			BoundSheet,
			SharedStrings,
			Palette,
			Format,
			Font,
			ExtendedFormat,
			WorkbookLoaded,
			DateMode,
			WorkbookRecord,
			DrawingGroup,
			Drawing,
			DefinedName,
			ExternSheet,
			ProtectionRecord,
			Note,
			Continue,
			Protect,
			ColumnInfo,
			Row,
			MergedCells,
			SheetOptions,
			CellValue,
			MultipleRk,
			MultipleBlank,
			Window,
			Pane,
			PrintSetup,
			PrintOptions,
			Header,
			Footer,
			Scale,
			Setup,
			DefaultColumnWidth,
			StandardWidth,
			SheetRecord,
			SheetRecordUnbucketed,
			FormulaString
		}


		/// <summary>
		/// Builds the name-to-kind table once, for the static field. Each id is resolved through
		/// EmbeddedStrings to the string that BiffRecord.Name() is compared with.
		/// </summary>
		private static Dictionary<string, RecordKind> CreateRecordKinds()
		{
			Dictionary<string, RecordKind> kinds = new Dictionary<string, RecordKind>();
			AddKind(kinds, RecordKind.BeginOfFile, -1351984564);
			AddKind(kinds, RecordKind.EndOfFile, -1351989418);
			AddKind(kinds, RecordKind.BoundSheet, -1351972480);
			AddKind(kinds, RecordKind.SharedStrings, -1351983768);
			AddKind(kinds, RecordKind.Palette, -1351986562);
			AddKind(kinds, RecordKind.Format, -1351971322);
			AddKind(kinds, RecordKind.Font, -1351971309);
			AddKind(kinds, RecordKind.ExtendedFormat, -1351971269);
			AddKind(kinds, RecordKind.WorkbookLoaded, -1351989553);
			AddKind(kinds, RecordKind.DateMode, -1351989522);
			AddKind(kinds, RecordKind.WorkbookRecord,
				-1351990864, -1351990898, -1351990845, -1351983155, -1351990969, -1351990879,
				-1351990832, -1351990981, -1351990912, -1351990997, -1351990951);
			AddKind(kinds, RecordKind.DrawingGroup, -1351976092);
			AddKind(kinds, RecordKind.Drawing, -1351985172);
			AddKind(kinds, RecordKind.DefinedName, -1351985479);
			AddKind(kinds, RecordKind.ExternSheet, -1351982856);
			AddKind(kinds, RecordKind.ProtectionRecord, -1351990922, -1351990942);
			AddKind(kinds, RecordKind.Note, -1351985502);
			AddKind(kinds, RecordKind.Continue, -1351977877);
			AddKind(kinds, RecordKind.Protect, -1351984454);
			AddKind(kinds, RecordKind.ColumnInfo, -1351989962);
			AddKind(kinds, RecordKind.Row, -1351985492);
			AddKind(kinds, RecordKind.MergedCells, -1351985202);
			AddKind(kinds, RecordKind.SheetOptions, -1351990129);
			AddKind(kinds, RecordKind.CellValue,
				-1351989863, -1351985890, -1351989772, -1351986576, -1351985319, -1351989915, -1351989877);
			AddKind(kinds, RecordKind.MultipleRk, -1351985531);
			AddKind(kinds, RecordKind.MultipleBlank, -1351985518);
			AddKind(kinds, RecordKind.Window, -1351984154);
			AddKind(kinds, RecordKind.Pane, -1351990160);
			AddKind(kinds, RecordKind.PrintSetup, -1351986148);
			AddKind(kinds, RecordKind.PrintOptions, -1351985080);
			AddKind(kinds, RecordKind.Header, -1352031670);
			AddKind(kinds, RecordKind.Footer, -1352031655);
			AddKind(kinds, RecordKind.Scale, -1351990025);
			AddKind(kinds, RecordKind.Setup, -1351990035);
			AddKind(kinds, RecordKind.DefaultColumnWidth, -1351984425);
			AddKind(kinds, RecordKind.StandardWidth, -1351991066);
			AddKind(kinds, RecordKind.SheetRecord,
				-1351991254, -1351991159, -1351991276, -1351991181, -1351991195, -1351991101,
				-1351990450, -1351990459, -1351990358, -1351990811, -1351990433, -1351990795,
				-1351991238, -1351991132, -1351991050, -1351991114, -1351990510, -1351990406,
				-1351990424, -1351990382, -1351991290, -1351990485, -1351991205, -1351991084,
				-1351991226);
			AddKind(kinds, RecordKind.SheetRecordUnbucketed, -1351990528, -1351990478);
			AddKind(kinds, RecordKind.FormulaString, -1351990307, -1351972835);
			return kinds;
		}


		/// <summary>
		/// Assigns through the indexer instead of Add, so an id that resolves to a name already
		/// present replaces the earlier kind instead of throwing.
		/// </summary>
		private static void AddKind(Dictionary<string, RecordKind> kinds, RecordKind kind, params int[] ids)
		{
			foreach (int id in ids)
			{
				kinds[EmbeddedStrings.GetString(id)] = kind;
			}
		}


		/// <summary>
		/// Names not in the table return Unknown rather than throwing.
		/// </summary>
		private static RecordKind GetRecordKind(string name)
		{
			RecordKind kind;
			if (recordKinds.TryGetValue(name, out kind))
			{
				return kind;
			}
			return RecordKind.Unknown;
		}


		/// <summary>Reads all records into the workbook.</summary>
		public void ReadRecords(RecordList records)
		{
			// depth counts nested BOF records, so only records at depth 1 belong to the current
			// substream. sheetIndex is 0 for the global substream and n for the n-th sheet
			// substream, which is worksheet n - 1 because BoundSheet records add worksheets in
			// order during the globals.
			int depth = 0;
			int sheetIndex = 0;
			// strings holds the shared strings, stringCount how many slots are filled so far, and
			// stringSplit whether the last filled string continues in the next Continue record.
			string[] strings = null;
			int stringCount = 0;
			bool stringSplit = false;
			// Most recent formula cell, kept so that FormulaString records that follow it can be
			// attached to it.
			FormulaRecord lastFormula = null;
			// recordId keeps the id of the last record that was not a Continue, so a continuation
			// is bucketed under its owner; previousId is the id of the record just before,
			// Continue records included.
			int recordId = -1;
			int previousId = -1;
			string continueName = EmbeddedStrings.GetString(-1351977877);
			Worksheet sheet;
			object[] values;
			int index;

			// The workbook-level record store exists only when those records are to be kept; every
			// later AddItem on it is guarded by the same option.
			if ((options & ParseOptions.PreserveWorkbookRecords) != 0)
			{
				document.extraState = new ReferenceIndex();
			}
			else
			{
				document.extraState = null;
			}
			// Starts each read from the default palette; a Palette record in the globals then
			// overwrites entries from index 8 on.
			BuildPalette(ref palette_item);

			foreach (BiffRecord record in records)
			{
				string name = record.Name();
				// Continue records leave recordId unchanged, so it still names the record they
				// extend.
				if (name != continueName)
				{
					recordId = record.Id();
				}
				if (name != null)
				{
					switch (GetRecordKind(name))
					{
						// Only the first BOF of a sheet substream (depth becomes 1 and sheetIndex
						// > 0) creates the sheet's record store; nested BOFs at greater depth are
						// counted and otherwise ignored.
						case RecordKind.BeginOfFile:
							depth++;
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							sheet = document.GetWorksheets()[sheetIndex - 1];
							if ((options & ParseOptions.PreserveSheetRecords) != 0)
							{
								sheet.Protection = new ReferenceIndex();
							}
							else
							{
								sheet.Protection = null;
							}
							break;

						// Only the EOF that closes a top-level substream does the work below;
						// inner EOFs just restore the depth.
						case RecordKind.EndOfFile:
							depth--;
							if (depth != 0)
							{
								break;
							}
							// The global substream has just ended, so all its palette, font and XF
							// records have been read and their color indices can be resolved.
							if (sheetIndex == 0)
							{
								ResolveColors();
							}
							if ((options & ParseOptions.PreserveSheetRecords) != 0)
							{
								// notes_enabled is false at the first top-level EOF and set true
								// after it, so notes are applied from the first sheet on. Notes
								// are sorted by Id and the i-th sorted note receives the i-th
								// collected text, so the pairing depends on the texts having
								// arrived in that id order.
								if (notes_enabled)
								{
									collection_note.Sort();
									for (int i = 0; i < collection_note.Count; i++)
									{
										PendingRange note = (PendingRange)collection_note[i];
										((Renderer)document.GetWorksheets()[sheetIndex - 1].GetSelection().GetCell(note.Row, note.Column)).Font().SetText((string)collection_note_text[i]);
										((Renderer)document.GetWorksheets()[sheetIndex - 1].GetSelection().GetCell(note.Row, note.Column)).Font().SetVisible(note.Visible);
									}
								}
								// Both lists are emptied at every top-level EOF so that each sheet
								// starts with no pending notes.
								collection_note.Clear();
								collection_note_text.Clear();
								notes_enabled = true;
							}
							// Moves on to the next worksheet, whose records follow the next BOF.
							sheetIndex++;
							break;

						case RecordKind.BoundSheet:
							// The note text list is replaced on every BoundSheet record, whatever
							// the depth.
							collection_note_text = new ArrayList();
							if (depth != 1 || sheetIndex != 0)
							{
								break;
							}
							ObjectLinkRecord boundSheet = (ObjectLinkRecord)record;
							// Sheets are added in record order, which is what makes sheetIndex - 1
							// address the right worksheet later.
							sheet = document.GetWorksheets().Add(boundSheet.Target.Text);
							sheet.Visibility = boundSheet.Anchor;
							break;

						case RecordKind.SharedStrings:
							if (depth != 1 || sheetIndex != 0)
							{
								break;
							}
							// The array is sized from the table's Width, and only the strings held
							// in this record's chain are copied now; Continue records fill the
							// rest.
							SizedRecord table = (SizedRecord)record;
							strings = new string[table.Width];
							string_chain = table.Chain;
							for (index = 0; index < string_chain.Items.Count; index++)
							{
								strings[index] = ((ListPayload)string_chain.Items[index]).Text;
							}
							// A positive sum of the chain's Index, Mask and Marker is taken as a
							// sign that the last string goes on in the next Continue record.
							if (string_chain.Index + string_chain.Mask + (long)string_chain.Marker > 0L)
							{
								stringSplit = true;
							}
							stringCount = index;
							break;

						case RecordKind.Palette:
							if (depth == 1 && sheetIndex == 0)
							{
								ReadPalette(record);
							}
							break;

						case RecordKind.Format:
							if (depth == 1 && sheetIndex == 0)
							{
								ReadNumberFormat(record);
							}
							break;

						case RecordKind.Font:
							if (depth != 1 || sheetIndex != 0)
							{
								break;
							}
							FontInfo font = ReadFont(record);
							collection_font.Add(font);
							// After the fourth font a null is inserted, so the fifth font record
							// lands at position 5, not 4; ReadXf uses font indices as list
							// positions, and ResolveColors and ClearIndices skip the null.
							if (collection_font.Count == 4)
							{
								collection_font.Add(null);
							}
							break;

						case RecordKind.ExtendedFormat:
							if (depth == 1 && sheetIndex == 0)
							{
								collection_xf.Add(ReadXf(record));
							}
							break;

						case RecordKind.WorkbookLoaded:
							document.isLoaded = true;
							break;

						case RecordKind.DateMode:
							// A first value of 1 sets the workbook's header flag, which
							// SetCellValue later passes to StyleHandle.AdjustNumericValue.
							if (depth == 1 && sheetIndex == 0 && (ushort)((BinaryBlob)record).Values()[0] == 1)
							{
								document.SetHasHeader(true);
							}
							break;

						case RecordKind.WorkbookRecord:
							if ((options & ParseOptions.PreserveWorkbookRecords) != 0 && depth == 1 && sheetIndex == 0)
							{
								document.extraState.AddItem((BinaryBlob)record);
							}
							break;

						case RecordKind.DrawingGroup:
							// Runs at any depth and sheet index; ReadDrawingGroup reads the
							// workbook's metadata instead of this record.
							ReadDrawingGroup(record);
							break;

						case RecordKind.Drawing:
							if (depth == 1 && sheetIndex > 0)
							{
								ReadDrawing(record, document.GetWorksheets()[sheetIndex - 1]);
							}
							break;

						case RecordKind.DefinedName:
							// Any exception while reading a defined name is swallowed, so one
							// unreadable name does not stop the rest of the records.
							try
							{
								ReadName(record);
							}
							catch (Exception)
							{
							}
							break;

						case RecordKind.ExternSheet:
							ReadExternSheet(record);
							break;

						case RecordKind.ProtectionRecord:
							// Outside depth 1 these records are ignored; in the globals they go to
							// the workbook store, in a sheet to that sheet's store.
							if (depth != 1)
							{
								break;
							}
							if (sheetIndex == 0)
							{
								if ((options & ParseOptions.PreserveWorkbookRecords) != 0)
								{
									document.extraState.AddItem((BinaryBlob)record);
								}
								break;
							}
							if ((options & ParseOptions.PreserveSheetRecords) != 0)
							{
								sheet = document.GetWorksheets()[sheetIndex - 1];
								sheet.Protection.AddItem((BinaryBlob)record);
							}
							break;

						case RecordKind.Note:
							if (depth == 1 && sheetIndex > 0)
							{
								ReadNote(record, document.GetWorksheets()[sheetIndex - 1]);
							}
							break;

						// A Continue record does one of three things: extends the shared string
						// table when it carries a string chain, is kept in the workbook store in
						// the globals, or supplies note text in a sheet.
						case RecordKind.Continue:
							if (depth != 1)
							{
								break;
							}
							EmbeddedImageRecord continuation = (EmbeddedImageRecord)record;
							string_chain = continuation.Chain;
							if (string_chain != null)
							{
								// When the previous block ended mid-string, its first item is
								// appended to the last string and the slot count is stepped back.
								// Example: 3 strings with the third split, then a Continue with 2
								// items: stringCount goes to 2, strings[2] gets item 0 appended,
								// item 1 goes to strings[3], index ends at 2 and stringCount
								// becomes 4.
								if (stringSplit)
								{
									stringCount--;
									strings[stringCount] += ((ListPayload)string_chain.Items[0]).Text;
									index = 1;
								}
								else
								{
									index = 0;
								}
								for (; index < string_chain.Items.Count; index++)
								{
									strings[index + stringCount] = ((ListPayload)string_chain.Items[index]).Text;
								}
								stringSplit = string_chain.Index + string_chain.Mask + (long)string_chain.Marker > 0L;
								stringCount += index;
								break;
							}
							if (sheetIndex == 0)
							{
								if ((options & ParseOptions.PreserveWorkbookRecords) != 0)
								{
									// Bucketed under recordId, the id of the record this
									// continuation extends.
									document.extraState.AddItemToBucket((BinaryBlob)record, recordId);
								}
								break;
							}
							// Note text is taken only from a Continue that directly follows the
							// record whose name is looked up in PacketRegistry.
							if ((options & ParseOptions.PreserveSheetRecords) != 0
								&& previousId == PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351983105)).Id)
							{
								ReadNoteText(record, document.GetWorksheets()[sheetIndex - 1]);
							}
							break;

						case RecordKind.Protect:
							if (depth != 1)
							{
								break;
							}
							values = ((BinaryBlob)record).Values();
							// A first value of 1 means protected; in the globals it locks the
							// workbook, in a sheet it goes to SetSelected.
							bool isProtected = (ushort)values[0] == 1;
							if (sheetIndex == 0)
							{
								document.SetIsLocked(isProtected);
								break;
							}
							sheet = document.GetWorksheets()[sheetIndex - 1];
							sheet.SetSelected(isProtected);
							break;

						case RecordKind.ColumnInfo:
							if (depth == 1 && sheetIndex > 0)
							{
								ReadColumnInfo(record, document.GetWorksheets()[sheetIndex - 1]);
							}
							break;

						case RecordKind.Row:
							if (depth == 1 && sheetIndex > 0)
							{
								ReadRow(record, document.GetWorksheets()[sheetIndex - 1]);
							}
							break;

						case RecordKind.MergedCells:
							if (depth == 1 && sheetIndex > 0)
							{
								ReadMergedCells(record, document.GetWorksheets()[sheetIndex - 1]);
							}
							break;

						case RecordKind.SheetOptions:
							if (depth == 1 && sheetIndex > 0)
							{
								ReadSheetOptions(record, document.GetWorksheets()[sheetIndex - 1]);
							}
							break;

						case RecordKind.CellValue:
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							// ReadCellValue returns the value and the cell position, where Major
							// is the row, Minor the column and Revision the style index passed to
							// SetCellValue.
							sheet = document.GetWorksheets()[sheetIndex - 1];
							UShortTriple position;
							object value = ReadCellValue(record, name, sheet, strings, ref lastFormula, out position);
							SetCellValue(sheet, (int)position.Major, (int)position.Minor, (int)position.Revision, value);
							break;

						case RecordKind.MultipleRk:
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							sheet = document.GetWorksheets()[sheetIndex - 1];
							values = ((BinaryBlob)record).Values();
							// The cell list holds pairs of style index and RK value, one pair per
							// column. Example: columns 2 to 4 read rkCells[0..5], with the style
							// at even and the value at odd positions.
							int rkRow = (ushort)values[0];
							int rkFirstColumn = (ushort)values[1];
							object[] rkCells = (object[])values[2];
							int rkLastColumn = (ushort)values[3];
							index = 0;
							for (int column = rkFirstColumn; column <= rkLastColumn; column++)
							{
								object rkValue = BiffWriter.DecodeRk((uint)rkCells[index * 2 + 1]);
								SetCellValue(sheet, rkRow, column, (int)(ushort)rkCells[index * 2], rkValue);
								index++;
							}
							break;

						case RecordKind.MultipleBlank:
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							// Each blank cell only receives its style; no value is set.
							sheet = document.GetWorksheets()[sheetIndex - 1];
							values = ((BinaryBlob)record).Values();
							ushort blankRow = (ushort)values[0];
							int blankFirstColumn = (ushort)values[1];
							object[] blankStyles = (object[])values[2];
							int blankLastColumn = (ushort)values[3];
							index = 0;
							for (int column = blankFirstColumn; column <= blankLastColumn; column++)
							{
								sheet.GetSelection().GetCell((int)blankRow, column).DrawShape((StyleHandle)collection_xf[(int)(ushort)blankStyles[index]]);
								index++;
							}
							break;

						case RecordKind.Window:
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							sheet = document.GetWorksheets()[sheetIndex - 1];
							TableEntry window = (TableEntry)record;
							// The display flags stored here are read later by the Pane case, so a
							// Pane record takes its frozen mode from the preceding Window record.
							sheet.displayFlags = window.Kind;
							sheet.ScrollRow = window.Index;
							sheet.ScrollColumn = window.Order;
							int rowCount = window.Length;
							int columnCount = window.Size;
							// A count of zero leaves the sheet's existing default unchanged.
							if (rowCount != 0)
							{
								sheet.DefaultRowCount = rowCount;
							}
							if (columnCount != 0)
							{
								sheet.DefaultColumnCount = columnCount;
							}
							// The sheet whose flags mark it as selected becomes the active sheet;
							// with several such sheets, the last one read wins.
							if ((sheet.displayFlags & SheetFlags.SheetSelected) != 0)
							{
								document.GetWorksheets().SetActive(sheet);
							}
							break;

						case RecordKind.Pane:
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							sheet = document.GetWorksheets()[sheetIndex - 1];
							values = ((BinaryBlob)record).Values();
							// Values 2 and 3 give the top-left visible cell, 0 and 1 the split
							// positions and 4 the active pane.
							string topLeft = CellRange.FormatAddress((int)(ushort)values[2], (int)(ushort)values[3]);
							PaneMode mode = PaneMode.Split;
							bool frozen = sheet.HasDisplayFlag(SheetFlags.FrozenPanes);
							bool noSplit = sheet.HasDisplayFlag(SheetFlags.FrozenNoSplit);
							// The mode stays Split unless the sheet is frozen; a frozen sheet is
							// Frozen when the no-split flag is also set, otherwise FrozenSplit.
							if (frozen)
							{
								if (noSplit)
								{
									mode = PaneMode.Frozen;
								}
								else
								{
									mode = PaneMode.FrozenSplit;
								}
							}
							sheet.SetSheetProperties(new FontSpec(mode, (float)(ushort)values[0], (float)(ushort)values[1], topLeft, (ActivePane)(int)(ushort)values[4]));
							break;

						case RecordKind.PrintSetup:
							if (depth == 1 && sheetIndex > 0)
							{
								sheet = document.GetWorksheets()[sheetIndex - 1];
								values = ((BinaryBlob)record).Values();
								sheet.GetPrintSetup().Load(values);
							}
							break;

						case RecordKind.PrintOptions:
							if (depth == 1 && sheetIndex > 0)
							{
								sheet = document.GetWorksheets()[sheetIndex - 1];
								values = ((BinaryBlob)record).Values();
								sheet.GetPrintOptions().Load(values);
							}
							break;

						case RecordKind.Header:
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							sheet = document.GetWorksheets()[sheetIndex - 1];
							ListPayload header = ((PayloadRecord3)record).Payload;
							if (header != null)
							{
								sheet.GetSheetView().SetHeader(header.Text);
							}
							break;

						case RecordKind.Footer:
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							sheet = document.GetWorksheets()[sheetIndex - 1];
							ListPayload footer = ((LinkedItem)record).Payload;
							if (footer != null)
							{
								sheet.GetSheetView().SetFooter(footer.Text);
							}
							break;

						case RecordKind.Scale:
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							sheet = document.GetWorksheets()[sheetIndex - 1];
							values = ((BinaryBlob)record).Values();
							// The record holds a numerator and denominator; the zoom percent is
							// their integer ratio times 100, e.g. 3 and 4 give 300 / 4 = 75.
							int zoom = 100 * (ushort)values[0] / (ushort)values[1];
							if (sheet.GetHyperlinks().IsPageBreakPreview())
							{
								sheet.DefaultRowCount = zoom;
							}
							else
							{
								sheet.DefaultColumnCount = zoom;
							}
							break;

						case RecordKind.Setup:
							if (depth != 1 || sheetIndex <= 0)
							{
								break;
							}
							sheet = document.GetWorksheets()[sheetIndex - 1];
							values = ((BinaryBlob)record).Values();
							// Scale, copies, two margins, orientation flags and header and footer
							// margins are always taken over.
							PageSetupOptions setup = sheet.GetSheetFormat();
							setup.scalePercent = (ushort)values[1];
							setup.copies = (ushort)values[2];
							setup.leftMargin = (ushort)values[3];
							setup.rightMargin = (ushort)values[4];
							setup.orientation = (PageSetupFlags)values[5];
							setup.margins.SetHeaderMargin((double)values[8]);
							setup.margins.SetFooterMargin((double)values[9]);
							// When the orientation flags contain SomeNotInitialised, paper size,
							// the other two margins and first page are left as they were.
							if ((setup.orientation & PageSetupFlags.SomeNotInitialised) != 0)
							{
								break;
							}
							setup.paperSize = (ushort)values[0];
							setup.topMargin = (ushort)values[6];
							setup.bottomMargin = (ushort)values[7];
							setup.firstPage = (ushort)values[10];
							break;

						case RecordKind.DefaultColumnWidth:
							if (depth == 1 && sheetIndex > 0)
							{
								sheet = document.GetWorksheets()[sheetIndex - 1];
								// The stored value is multiplied by 256, e.g. 8 becomes 2048.
								ushort defaultWidth = (ushort)((BinaryBlob)record).Values()[0];
								sheet.SetDefaultRowHeight(defaultWidth * 256);
							}
							break;

						case RecordKind.StandardWidth:
							if (depth == 1 && sheetIndex > 0)
							{
								sheet = document.GetWorksheets()[sheetIndex - 1];
								ushort standardWidth = (ushort)((BinaryBlob)record).Values()[0];
								sheet.SetDefaultRowHeight((int)standardWidth);
							}
							break;

						case RecordKind.SheetRecord:
							if ((options & ParseOptions.PreserveSheetRecords) != 0 && depth == 1 && sheetIndex > 0)
							{
								sheet = document.GetWorksheets()[sheetIndex - 1];
								sheet.Protection.AddItem((BinaryBlob)record);
							}
							break;

						case RecordKind.SheetRecordUnbucketed:
							if ((options & ParseOptions.PreserveSheetRecords) != 0 && depth == 1 && sheetIndex > 0)
							{
								sheet = document.GetWorksheets()[sheetIndex - 1];
								// These records go to a fixed bucket, -11, instead of a bucket
								// chosen by recordId.
								sheet.Protection.AddItemToBucket((BinaryBlob)record, -11);
							}
							break;

						// Extra records after a formula are attached to the formula read last,
						// which is then refreshed to take them in.
						case RecordKind.FormulaString:
							if ((options & ParseOptions.PreserveSheetRecords) != 0 && depth == 1 && sheetIndex > 0)
							{
								if (lastFormula.ExtraRecords == null)
								{
									lastFormula.ExtraRecords = new ArrayList();
								}
								lastFormula.ExtraRecords.Add((BinaryBlob)record);
								lastFormula.Refresh();
							}
							break;
					}
				}
				previousId = record.Id();
			}

			// The first font read, if any, sets the workbook's title and zoom scale from its name
			// and size.
			if (collection_font.Count >= 1)
			{
				FontInfo firstFont = (FontInfo)collection_font[0];
				document.SetSheetTitle(firstFont.Name);
				document.zoomScale = firstFont.Size;
			}
			// Palette indices are discarded only now, after every record has been handled, and
			// pending rows are then flushed.
			ClearIndices();
			document.GetRowBuffer().Flush();
		}


		/// <summary>Reads the value of a single cell record.</summary>
		private object ReadCellValue(BiffRecord record, string name, Worksheet sheet, string[] strings, ref FormulaRecord lastFormula, out UShortTriple position)
		{
			// Chooses a branch by record name, sets position from the record and returns the cell
			// value; a name that matches none of the branches throws.
			object[] values;
			if (name == EmbeddedStrings.GetString(-1351985319))
			{
				VersionStamp stringCell = (VersionStamp)record;
				position = stringCell.Header();
				int stringIndex = (int)stringCell.Signature();
				// A string cell holds an index into the shared strings; with no table or an index
				// out of range the value is null.
				return strings != null && stringIndex >= 0 && stringIndex < strings.Length ? strings[stringIndex] : null;
			}
			if (name == EmbeddedStrings.GetString(-1351989915))
			{
				values = ((BinaryBlob)record).Values();
				position = (UShortTriple)values[0];
				return ((ListPayload)values[1]).Text;
			}
			if (name == EmbeddedStrings.GetString(-1351986576))
			{
				ArchiveEntry rk = (ArchiveEntry)record;
				position = rk.Header;
				return BiffWriter.DecodeRk(rk.Length);
			}
			if (name == EmbeddedStrings.GetString(-1351989772))
			{
				values = ((BinaryBlob)record).Values();
				position = (UShortTriple)values[0];
				return values[1];
			}
			if (name == EmbeddedStrings.GetString(-1351989877))
			{
				values = ((BinaryBlob)record).Values();
				position = (UShortTriple)values[0];
				return null;
			}
			if (name == EmbeddedStrings.GetString(-1351985890))
			{
				values = ((BinaryBlob)record).Values();
				position = (UShortTriple)values[0];
				// Formula cells produce a value only when sheet records are preserved; the new
				// FormulaRecord is also handed back through lastFormula for later FormulaString
				// records.
				if ((options & ParseOptions.PreserveSheetRecords) != 0)
				{
					lastFormula = new FormulaRecord(sheet, (object[])values[1], (FormulaFlags)values[2], (object[])values[4]);
					return lastFormula;
				}
				return null;
			}
			if (name == EmbeddedStrings.GetString(-1351989863))
			{
				values = ((BinaryBlob)record).Values();
				position = (UShortTriple)values[0];
				// A type byte of 0 makes the stored byte a boolean; any other type turns it into
				// an error value.
				if ((byte)values[2] == 0)
				{
					return (object)FormulaRecord.BooleanValue((byte)values[1]);
				}
				return FormulaRecord.ErrorValue((byte)values[1]);
			}
			throw new Exception(EmbeddedStrings.GetString(-1351990585));
		}


		/// <summary>
		/// Gets the cell, applies the style named by styleIndex when it lies in 1 to the XF count -
		/// 1 (index 0 and out-of-range indices apply no style), then stores the value.
		/// </summary>
		private void SetCellValue(Worksheet sheet, int row, int column, int styleIndex, object value)
		{
			Cell cell = sheet.GetSelection().GetCell(row, column);
			if (styleIndex > 0 && styleIndex < collection_xf.Count)
			{
				StyleHandle style = (StyleHandle)collection_xf[styleIndex];
				cell.DrawShape(style);
				// Non-formula values are passed through StyleHandle.AdjustNumericValue with the
				// style and the workbook's header flag before they are stored.
				if (!(value is FormulaRecord))
				{
					value = StyleHandle.AdjustNumericValue(value, style, document.GetHasHeader());
				}
			}
			cell.SetValue(value);
		}


		/// <summary>Checks whether a number format shows a date or a time.</summary>
		internal static bool IsDateFormat(string format)
		{
			// An empty format is never a date.
			if (format.Length == 0)
			{
				return false;
			}
			// Splits the format into lower-cased runs of letters, skipping anything inside double
			// quotes or square brackets. Quote and bracket characters and any non-letter end the
			// current run.
			bool inQuotes = false;
			int bracketDepth = 0;
			bool inWord = false;
			StringBuilder word = null;
			ArrayList words = new ArrayList();
			foreach (char c in format)
			{
				switch (c)
				{
					case '"':
						inQuotes = !inQuotes;
						inWord = false;
						continue;
					case '[':
						bracketDepth++;
						inWord = false;
						continue;
					case ']':
						bracketDepth--;
						inWord = false;
						continue;
				}
				// Example: "[Red]0.00" collects no words because the letters sit inside brackets,
				// and "\"m\"0" collects none because the m is quoted.
				if (!inQuotes && bracketDepth == 0)
				{
					if (char.IsLetter(c))
					{
						if (!inWord)
						{
							inWord = true;
							if (word != null)
							{
								words.Add(word.ToString().ToLower());
							}
							word = new StringBuilder();
						}
						word.Append(c);
					}
					else
					{
						inWord = false;
					}
				}
			}
			if (word != null)
			{
				words.Add(word.ToString().ToLower());
			}
			foreach (string token in words)
			{
				// A one-letter word counts only if it is d, h, m or s; e.g. "h:mm" yields "h" and
				// "mm", and "h" already returns true.
				if (token.Length == 1)
				{
					if ("dhms".IndexOf(token[0]) >= 0)
					{
						return true;
					}
					continue;
				}
				// Longer words must equal one of the strings named by dateTokenIds.
				foreach (int id in dateTokenIds)
				{
					if (token == EmbeddedStrings.GetString(id))
					{
						return true;
					}
				}
			}
			return false;
		}


		private void ReadColumnInfo(BiffRecord record, Worksheet sheet)
		{
			object[] values = ((BinaryBlob)record).Values();
			ushort firstColumn = (ushort)values[0];
			ushort lastColumn = (ushort)values[1];
			ushort width = (ushort)values[2];
			ushort styleIndex = (ushort)values[3];
			ColumnFlags flags = (ColumnFlags)values[4];
			// The outline level is bits 8 to 10 of the flags, e.g. flags 0x0200 give level 2.
			int level = (ushort)flags >> 8 & 7;
			bool collapsed = (flags & ColumnFlags.Collapsed) != 0;
			bool hidden = (flags & ColumnFlags.Hidden) != 0;
			// The style index is used directly as a position in collection_xf.
			StyleHandle style = (StyleHandle)collection_xf[(int)styleIndex];
			sheet.GetColumns().Define((int)firstColumn, (int)lastColumn, 255, true, (int)width, level, collapsed, hidden, style);
		}


		private void ReadRow(BiffRecord record, Worksheet sheet)
		{
			ShortMessage row = (ShortMessage)record;
			SessionInfo flags = row.Options();
			// The outline level is the low three bits of the options.
			int level = (ushort)flags & 7;
			bool collapsed = (flags & SessionInfo.Collapsed) != 0;
			bool hidden = (flags & SessionInfo.Hidden) != 0;
			StyleHandle style = null;
			// A row style is applied only when the GhostDirty flag is set.
			if ((flags & SessionInfo.GhostDirty) != 0)
			{
				style = (StyleHandle)collection_xf[row.StyleIndex()];
			}
			// The top bit of the height is masked off, e.g. 0x8120 gives a height of 0x0120 = 288.
			ushort height = (ushort)(row.Height() & 0x7FFF);
			sheet.GetRows()[(int)row.RowIndex()].Define(true, (int)height, level, collapsed, hidden, style);
		}


		private void ReadMergedCells(BiffRecord record, Worksheet sheet)
		{
			// Ranges are stored as groups of four values: first row, last row, first column, last
			// column.
			object[] values = ((GuildMessage)record).Values();
			ushort count = (ushort)values[0];
			object[] ranges = (object[])values[1];
			for (int i = 0; i < count; i++)
			{
				ushort firstRow = (ushort)ranges[i * 4];
				ushort lastRow = (ushort)ranges[i * 4 + 1];
				ushort firstColumn = (ushort)ranges[i * 4 + 2];
				ushort lastColumn = (ushort)ranges[i * 4 + 3];
				sheet.GetSelection().GetSubRange((int)firstRow, (int)firstColumn, (int)lastRow, (int)lastColumn).SetMerged(true);
			}
		}


		private void ReadSheetOptions(BiffRecord record, Worksheet sheet)
		{
			object[] values = ((BinaryBlob)record).Values();
			sheet.SetOutlineFlags((AddressInfo)values[0]);
		}


		private void ReadPalette(BiffRecord record)
		{
			object[] values = ((ByteMessage)record).Values();
			object[] colors = (object[])values[1];
			// Entries are written from palette index 8 on, so indices 0 to 7 keep their defaults.
			// The count is the smallest of the declared count, the palette length minus 8 and the
			// number of four-byte groups; with the 66-entry default, 56 colors fill indices 8 to
			// 63 and leave 64 and 65 as they were.
			int count = Math.Min((int)(ushort)values[0], Math.Min(palette_item.Length - 8, colors.Length / 4));
			for (int i = 0; i < count; i++)
			{
				int offset = i * 4;
				byte r = (byte)colors[offset];
				byte g = (byte)colors[offset + 1];
				byte b = (byte)colors[offset + 2];
				// The fourth byte of each group is skipped.
				palette_item[8 + i] = new SKColor(r, g, b);
			}
		}


		/// <summary>Creates default palette.</summary>
		internal static void BuildPalette(ref SKColor[] temp_palette)
		{
			// Each row's first column gives the target index and the next three give red, green
			// and blue; the default table has 66 rows indexed 0 to 65.
			int length = defaultPalette.GetLength(0);
			temp_palette = new SKColor[length];
			for(int i = 0; i < length; i++)
			{
				int index = (int)defaultPalette[i, 0];
				int r = (int)defaultPalette[i, 1], g = (int)defaultPalette[i, 2], b = (int)defaultPalette[i, 3];
				temp_palette[index] = new SKColor((Byte)r, (Byte)g, (Byte)b);
			}
		} //end of BuildPalette()


		private void ReadNumberFormat(BiffRecord record)
		{
			object[] values = ((BinaryBlob)record).Values();
			int index = (ushort)values[0];
			string text = ((ListPayload)values[1]).Text;
			// Stored by the format's own index, which ReadXf later looks up through the XF's
			// ParentIndex.
			collection_format.SetAt(index, text);
		}


		private void ReadExternSheet(BiffRecord record)
		{
			// Sheet numbers are appended in record order, and ReadName reads them back by the
			// reference index held in a name's formula.
			foreach (object entry in (object[])((BinaryBlob)record).Values()[1])
			{
				ushort sheetNumber = ((ShortRecord)entry).Value();
				document.GetWorksheets().SheetReferences().Add(sheetNumber);
			}
		}


		private void ReadNoteText(BiffRecord record, Worksheet sheet)
		{
			BinaryBlob blob = (BinaryBlob)record;
			// Records of one byte or less add no text.
			if (((BiffRecord)blob).Bytes().Length - 1 > 0)
			{
				byte[] bytes = ((BiffRecord)blob).Bytes();
				// Bit 0 of the first byte picks UTF-16 little-endian; otherwise the bytes are read
				// as ISO-8859-1 (code page 28591). The remaining bytes are the text.
				Encoding encoding = (bytes[0] & 1) != 0 ? Encoding.Unicode : Encoding.GetEncoding(28591);
				string text = encoding.GetString(bytes, 1, bytes.Length - 1);
				collection_note_text.Add(text);
			}
		}


		private void ReadNote(BiffRecord record, Worksheet sheet)
		{
			object[] values = ((BinaryBlob)record).Values();
			// A note is visible when its third value equals 2; the fourth value is the id used for
			// sorting before texts are paired with notes.
			collection_note.Add(new PendingRange((ushort)values[0], (ushort)values[1], (ushort)values[2] == 2, (ushort)values[3]));
		}


		private void ReadDrawingGroup(BiffRecord record)
		{
			// The record itself is not read; images come from the first entry of the workbook's
			// metadata.
			ContainerRecord2 container = document.metadata[0] as ContainerRecord2;
			CollectImages(container);
		}


		private void ReadDrawing(BiffRecord record, Worksheet sheet)
		{
			ContainerRecord2 container = ((BinaryBlob)record).Values()[0] as ContainerRecord2;
			SKRect bounds = FindBounds(container);
			// With no collected pictures there is nothing to place.
			if (collection_picture_Data.Count == 0)
			{
				return;
			}
			// Drawings take the collected pictures in order; once the position passes the end it
			// is clamped to the last picture, e.g. with 3 pictures and intPicPos 5 the picture at
			// 2 is used.
			intPicPos = intPicPos + 1 > collection_picture_Data.Count ? collection_picture_Data.Count - 1 : intPicPos;
			SKBitmap bitmap = SKBitmap.Decode(collection_picture_Data[intPicPos] as byte[]);
			// Payloads that SkiaSharp cannot decode are skipped without advancing the position.
			if (bitmap == null)
			{
				return;
			}
			// Only a drawing with an anchor rectangle adds the picture, re-encoded as PNG at
			// quality 100; the position advances either way.
			if (bounds != SKRect.Empty)
			{
				MemoryStream stream = new MemoryStream();
				bitmap.Encode(stream, SKEncodedImageFormat.Png, 100);
				stream.Position = 0L;
				sheet.GetCells().Add(stream, new DoubleRect((double)bounds.Left, (double)bounds.Top, (double)bounds.Width, (double)bounds.Height), ImageFormat3.Png);
			}
			intPicPos++;
		}


		private SKRect FindBounds(FlaggedRecord record)
		{
			// Searches depth-first and returns the first non-empty rectangle found, or
			// SKRect.Empty.
			SKRect bounds = SKRect.Empty;
			if (record is ContainerRecord2)
			{
				ContainerRecord2 container = (ContainerRecord2)record;
				for (int i = 0; i < container.Values().Count; i++)
				{
					bounds = FindBounds(container.Values()[i] as FlaggedRecord);
					if (bounds != SKRect.Empty)
					{
						break;
					}
				}
			}
			else if (record is GridCell)
			{
				bounds = ((GridCell)record).Bounds();
				// A rectangle with negative height has its top and bottom swapped, so a top of 10
				// and bottom of 4 become a top of 4 and bottom of 10.
				if (bounds.Height < 0f)
				{
					bounds = new SKRect(bounds.Left, bounds.Bottom, bounds.Right, bounds.Top);
				}
			}
			return bounds;
		}


		private void CollectImages(FlaggedRecord record)
		{
			// Walks the container tree depth-first, so pictures are stored in tree order, which is
			// the order ReadDrawing hands them out.
			if (record is ContainerRecord2)
			{
				ContainerRecord2 container = (ContainerRecord2)record;
				for (int i = 0; i < container.Values().Count; i++)
				{
					CollectImages(container.Values()[i] as FlaggedRecord);
				}
				return;
			}
			if (record is PropertyRecord)
			{
				PropertyRecord property = (PropertyRecord)record;
				// Property records without a payload add nothing to either list.
				if (property.Payload() != null)
				{
					collection_picture_Data.Add(property.Payload().GetBytes());
					collection_xlpicprops.Add(property.Values());
				}
			}
		}


		private void ReadName(BiffRecord record)
		{
			object[] values = ((BinaryBlob)record).Values();
			object[] nameFlags = (object[])values[0];
			byte[] formula = DataConvert.ToByteArray((object[])values[5]);
			// A name with an empty formula is dropped without a message and without a filter name
			// entry.
			if (formula.Length == 0)
			{
				return;
			}
			byte token = formula[0];
			CellRange range = null;
			Worksheet sheet = null;
			// Only names whose formula starts with a 3D cell or 3D area token are read; all others
			// add a null filter name and report an unsupported name.
			if (SheetCellReference.IsThreeDReference(token) || SheetReference.IsThreeDArea(token))
			{
				FieldBase parsed = TokenFactory.Create(sheet, formula, 0);
				SheetCellReference reference = parsed as SheetCellReference;
				ushort refIndex, firstRow, firstColumn, lastRow, lastColumn;
				// For a single cell the same row is used as first and last row and the same column
				// as first and last column.
				if (reference != null)
				{
					refIndex = reference.Column();
					lastRow = firstRow = ((CellReference)reference).Column();
					byte column = reference.Row2();
					firstColumn = column;
					lastColumn = column;
				}
				else
				{
					SheetReference area = parsed as SheetReference;
					if (area == null)
					{
						ReportUnsupportedName();
						return;
					}
					refIndex = area.GetSheetIndex();
					firstRow = ((TokenChecks)area).FirstRow();
					firstColumn = area.FirstColumn();
					lastRow = area.LastRow();
					lastColumn = area.LastColumn();
				}
				ushort sheetNumber = (ushort)document.GetWorksheets().SheetReferences()[(int)refIndex];
				// A sheet number of 65535 or one beyond the worksheet count is reported and the
				// name is dropped.
				if (sheetNumber == 65535 || sheetNumber >= document.GetWorksheets().GetCount())
				{
					ReportUnsupportedName();
					return;
				}
				sheet = document.GetWorksheets()[(int)sheetNumber];
				range = new CellRange(sheet, (int)firstRow, (int)firstColumn, (int)lastRow, (int)lastColumn);
				bool isGlobal = false;
				// A fourth value of 0 marks the name as global.
				if ((ushort)values[3] == 0)
				{
					isGlobal = true;
				}
				string nameText = ((TaggedObject)values[4]).Text;
				// When bit 0x20 of the first flag byte is set, only texts of character 6 or 7 are
				// kept, replaced by the strings named by their ids; any other text adds a null
				// filter name and stops.
				if (((byte)nameFlags[0] & 32) != 0)
				{
					if (nameText == '\u0006'.ToString())
					{
						nameText = EmbeddedStrings.GetString(-1351987900);
					}
					else if (nameText == '\u0007'.ToString())
					{
						nameText = EmbeddedStrings.GetString(-1351987857);
					}
					else
					{
						AddFilterName((string)null);
						return;
					}
				}
				AddFilterName(nameText);
				sheet.GetAutoFilter().Define(nameFlags, nameText, range, isGlobal);
				return;
			}
			AddFilterName((string)null);
			ReportUnsupportedName();
		}


		private void AddFilterName(string name)
		{
			// The name list is created on first use and shared by all sheets of the collection.
			ColumnCollection2 sheets = document.GetWorksheets();
			if (sheets.columnNames == null)
			{
				sheets.columnNames = new List<string>();
			}
			sheets.columnNames.Add(name);
		}


		private void ReportUnsupportedName()
		{
			Workbook.AddMessage(document, this.sheet_name, Target.None, EmbeddedStrings.GetString(-1351987820));
		}


		private FontInfo ReadFont(BiffRecord record)
		{
			object[] values = ((BinaryBlob)record).Values();
			// Starts from a font with no name and a color index of -1, then fills it from the
			// record's values.
			FontInfo font = new FontInfo((string)null, -1);
			font.Size = (ushort)values[0];
			BlockHeader style = (BlockHeader)values[1];
			if ((style & BlockHeader.Italic) != 0)
			{
				font.Italic = true;
			}
			if ((style & BlockHeader.Strikeout) != 0)
			{
				font.Strikeout = true;
			}
			// Only the palette index is kept here; ResolveColors later turns it into a color.
			font.ColorIndex = (ushort)values[2];
			font.Weight = (ushort)values[3];
			font.Script = (ScriptPosition)(ushort)values[4];
			font.Underline = (UnderlineStyle)(byte)values[5];
			font.Name = ((SerializableBlock)values[6]).Text;
			return font;
		}


		private StyleHandle ReadXf(BiffRecord record)
		{
			// Throws when no font or no number format has been read yet, since the style is built
			// by indexing into both lists.
			if (collection_font.Count == 0 || collection_format.Count == 0)
			{
				throw new Exception(EmbeddedStrings.GetString(-1351987733));
			}
			object[] values = ((BinaryBlob)record).Values();
			StyleHandle style = new StyleHandle(document);
			XfEntry entry = style.Entry();
			entry.Indices = new LayoutIndices();
			int fontIndex = (ushort)values[0];
			// Both indices are used as list positions, so they rely on the null inserted after the
			// fourth font and on formats stored by their own index.
			entry.Font = (FontInfo)collection_font[fontIndex];
			entry.Indices.ParentIndex = (ushort)values[1];
			entry.Format = (string)collection_format[entry.Indices.ParentIndex];
			PlayerState protection = (PlayerState)values[2];
			if ((protection & PlayerState.CellLocked) != 0)
			{
				entry.Locked = true;
			}
			else
			{
				entry.Locked = false;
			}
			if ((protection & PlayerState.FormulaHidden) != 0)
			{
				entry.FormulaHidden = true;
			}
			// The alignment byte holds horizontal alignment in bits 0 to 2, wrap in bit 3 and
			// vertical alignment in bits 4 to 7; e.g. 0x2A gives horizontal 2, wrap on, vertical
			// 2.
			byte alignment = (byte)values[3];
			entry.VerticalAlignment = (JustificationKind)(alignment >> 4);
			if ((alignment & 8) != 0)
			{
				entry.WrapText = true;
			}
			entry.HorizontalAlignment = (HorizontalAlignment)(alignment & 7);
			int rotation = (byte)values[4];
			// Values 91 to 180 become 90 minus the value, e.g. 135 becomes -45; other values are
			// kept as they are.
			if (rotation > 90 && rotation <= 180)
			{
				entry.Rotation = 90 - rotation;
			}
			else
			{
				entry.Rotation = rotation;
			}
			IndentFlags indent = (IndentFlags)values[5];
			entry.Indent = (ushort)indent & 15;
			if ((indent & IndentFlags.ShrinkToFit) != 0)
			{
				entry.ShrinkToFit = true;
			}
			// Four 4-bit border styles in the order left, right, top, bottom; e.g. 0x1210 gives
			// left 0, right 1, top 2, bottom 1.
			ushort borders = (ushort)values[6];
			style.Protection()[BorderSide2.Left].SetStyle((BorderStyle3)(borders & 15));
			borders >>= 4;
			style.Protection()[BorderSide2.Right].SetStyle((BorderStyle3)(borders & 15));
			borders >>= 4;
			style.Protection()[BorderSide2.Top].SetStyle((BorderStyle3)(borders & 15));
			borders >>= 4;
			style.Protection()[BorderSide2.Bottom].SetStyle((BorderStyle3)(borders & 15));
			ushort borderColors = (ushort)values[7];
			// Bits 15 and 14 set the two diagonal flags; the low six bits and the six bits from
			// bit 7 are kept as palette indices in slots 2 and 3.
			if ((borderColors & 0x8000) != 0)
			{
				entry.DiagonalFlags |= BorderEdges.DiagonalUp;
			}
			if ((borderColors & 0x4000) != 0)
			{
				entry.DiagonalFlags |= BorderEdges.DiagonalDown;
			}
			entry.Indices.SlotIndices[2] = borderColors & 63;
			borderColors >>= 7;
			entry.Indices.SlotIndices[3] = borderColors & 63;
			// Slots 0, 1 and 4 take three 7-bit groups, then a 4-bit diagonal style from bit 21
			// and, after skipping one more bit, a 6-bit pattern from bit 26.
			uint moreColors = (uint)values[8];
			entry.Indices.SlotIndices[0] = (int)moreColors & 127;
			moreColors >>= 7;
			entry.Indices.SlotIndices[1] = (int)moreColors & 127;
			moreColors >>= 7;
			entry.Indices.SlotIndices[4] = (int)moreColors & 127;
			moreColors >>= 7;
			entry.BorderStyles[4] = (BorderStyle3)(int)(moreColors & 15u);
			moreColors >>= 5;
			entry.Pattern = (AnchorKind)(int)(moreColors & 63u);
			ushort fillColors = (ushort)values[9];
			// The low seven bits become the background index and the next seven the pattern color
			// index.
			entry.Indices.RevisionIndex = fillColors & 127;
			fillColors >>= 7;
			entry.Indices.StreamIndex = fillColors & 127;
			entry.DiagonalFlags |= BorderEdges.AllOutside;
			style.ChangedFlags = XfEntry.ChangeKinds.All;
			return style;
		}


		/// <summary>Replaces color indices of fonts and styles by palette colors.</summary>
		private void ResolveColors()
		{
			// Throws when no fonts or no styles were read, since colors are resolved from both
			// lists.
			if (collection_font.Count == 0 || collection_xf.Count == 0)
			{
				throw new Exception(EmbeddedStrings.GetString(-1351988171));
			}
			foreach (FontInfo font in collection_font)
			{
				if (font != null)
				{
					font.Color = GetColor(font.ColorIndex);
				}
			}
			foreach (StyleHandle style in collection_xf)
			{
				XfEntry entry = style.Entry();
				// Slot 3 colors the right border, 2 the left, 1 the bottom, 0 the top and 4 the
				// diagonal, matching where ReadXf stored them.
				style.Protection()[BorderSide2.Right].SetColor(GetColor(entry.Indices.SlotIndices[3]));
				style.Protection()[BorderSide2.Left].SetColor(GetColor(entry.Indices.SlotIndices[2]));
				style.Protection()[BorderSide2.Bottom].SetColor(GetColor(entry.Indices.SlotIndices[1]));
				style.Protection()[BorderSide2.Top].SetColor(GetColor(entry.Indices.SlotIndices[0]));
				entry.BorderColors[4] = GetColor(entry.Indices.SlotIndices[4]);
				entry.PatternColor = GetColor(entry.Indices.StreamIndex);
				entry.BackgroundColor = GetColor(entry.Indices.RevisionIndex);
			}
		}


		private SKColor GetColor(int index)
		{
			// An index past the palette's end falls back to entry 0.
			if (index > palette_item.Length - 1)
			{
				index = 0;
			}
			return palette_item[index];
		}


		private void ClearIndices()
		{
			// Indices are cleared after colors are resolved, so ResolveColors cannot be run again
			// on these objects.
			foreach (FontInfo font in collection_font)
			{
				if (font != null)
				{
					font.ColorIndex = -1;
				}
			}
			foreach (object style in collection_xf)
			{
				((StyleHandle)style).Entry().Indices = null;
			}
		}


		/// <summary>
		/// Holds a note's cell and visibility until its sheet ends; ordering compares Id alone, so
		/// notes with equal ids have no defined order among themselves.
		/// </summary>
		private struct PendingRange : IComparable
		{
			internal int Id;
			internal int Row;
			internal int Column;
			internal bool Visible;

			public PendingRange(ushort row, ushort column, bool visible, ushort id)
			{
				this.Id = id;
				this.Row = row;
				this.Column = column;
				this.Visible = visible;
			}

			public int CompareTo(object other)
			{
				PendingRange range = (PendingRange)other;
				return this.Id.CompareTo(range.Id);
			}
		}
    }
