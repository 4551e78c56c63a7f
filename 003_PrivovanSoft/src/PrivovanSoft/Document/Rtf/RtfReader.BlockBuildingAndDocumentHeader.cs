/*
 * Turns parsed RTF groups into document content and reads the document header tables.
 * BlockCollector gathers decoded text into runs and closes them into paragraphs. It nests
 * paragraphs into cells, rows and tables through parallel stacks, one frame per table nesting
 * depth, and moves finished blocks into sections. The header destinations (font, color, default
 * formats, stylesheet, info) read keywords and data into reader-level tables and document
 * properties. All of this code shares the reader's current group state, Reader.GS, and its tables:
 * _fontTable, _colorTable and _styles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.IO;

using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Rtf
{
#pragma warning disable 1591

	
	
	
	/// <summary>
	/// RtfReader.
	/// </summary>
	internal partial class RtfReader : IDocumentReader
	{




		private partial class BlockCollector : RtfReader.DestinationBase
		{
			/// <summary>
			/// Signature of the entries in the static _kh table, which HandleKeyword looks up by
			/// keyword name; the parameter is null when the keyword carries no number.
			/// </summary>
			private delegate void KeywordHandler(RtfReader.BlockCollector bc, int? p);

			/// <summary>
			/// Signature of the entries in the static _dh table, which HandleDestination looks up
			/// by the destination's exact runtime type.
			/// </summary>
			private delegate void DestinationHandler(RtfReader.BlockCollector bc, RtfReader.DestinationBase db);

			/// <summary>
			/// At top level the new destination's parent is the main collector; otherwise it is the
			/// destination of the enclosing group. The new destination is then installed as the
			/// current group's destination.
			/// </summary>
			private void SetDestination(RtfReader.DestinationBase dest)
			{
				if (base.Reader.GS.Parent == null)
				{
					dest.Parent = base.Reader._mainCollector;
				}
				else
				{
					dest.Parent = base.Reader.GS.Parent.Destination;
				}
				base.Reader.GS.Destination = dest;
			}
			/// <summary>
			/// Runs only inside a table. It grows the four parallel stacks until there is one frame
			/// per nesting depth. Depth comes from _itap, clamped to at least 1. With _itap 2 and
			/// no open frames, it pushes two frames. A depth lower than the frames already open
			/// throws, because frames are popped only by NewRow.
			/// </summary>
			private void EnsureLevel()
			{
				if (base.Reader.GS.ParagraphState._intbl)
				{
					int nestingDepth = System.Math.Max(1, base.Reader.GS.ParagraphState._itap ?? 1);
					if (nestingDepth >= this._rowCells.Count)
					{
						while (this._rowCells.Count < nestingDepth)
						{
							this._rowCells.Push(new List<TableCell>());
							this._levels.Push(new List<Block>());
							this._cellMerging.Push(new Dictionary<int, TableCell>());
							this._tableGrid.Push(new HashSet<int>());
						}
						return;
					}
					throw new IOException("Invalid RTF content.");
				}
			}
			/// <summary>
			/// Closes the pending inlines into a paragraph that takes the current paragraph, frame
			/// and paragraph-mark character formats. The paragraph is added to the innermost level,
			/// which is the current cell's block list inside a table and the collector's top block
			/// list otherwise.
			/// </summary>
			protected void NewParagraph()
			{
				this.EnsureLevel();
				Paragraph paragraph = new Paragraph(base.Reader._document, this._inlines);
				paragraph.ParagraphFormat = base.Reader.GS.GetParagraphFormat(true);
				base.Reader.GS.SetTextFramePositioning(paragraph);
				paragraph.CharacterFormatForParagraphMark = base.Reader.GS.GetCharacterFormat(true);
				// When Resolving is null the group's list format object is assigned directly;
				// otherwise only its style is copied onto the paragraph's own list format. The
				// level number falls back to 0.
				if (base.Reader.GS.ListFormat != null && base.Reader.GS.ListFormat.IsList)
				{




						if (base.Reader.GS.ListFormat.Resolving == null)
						{
							paragraph.ListFormat = base.Reader.GS.ListFormat;
						}
						else
						{
							paragraph.ListFormat.Style = base.Reader.GS.ListFormat.Style;
						}
						paragraph.ListFormat.ListLevelNumber = (base.Reader.GS.ListLevelNumber ?? 0);

				}
				// For a non-list paragraph, the first paragraph of the listtext destination (or,
				// if there is none, of pntext) supplies literal numbering text. That text is
				// cloned in order at the start of the paragraph.
				if (!paragraph.ListFormat.IsList)
				{
					Paragraph paragraph2 = null;
					if (this._listtext != null)
					{
						paragraph2 = (this._listtext.GetBlocks().FirstOrDefault<Block>() as Paragraph);
					}
					else
					{
						if (this._pntext != null)
						{
							paragraph2 = (this._pntext.GetBlocks().FirstOrDefault<Block>() as Paragraph);
						}
					}
					if (paragraph2 != null)
					{
						using (IEnumerator<Inline> enumerator = paragraph2.Inlines.GetEnumerator())
						{
							// The insert index advances with each clone so the prefix keeps its
							// order and stays ahead of the body text.
							int insertIndex = 0;
							while (enumerator.MoveNext())
							{
								Inline current = enumerator.Current;
								paragraph.Inlines.Insert(insertIndex++, current.Clone(true));
							}
						}
					}
				}
				// Resetting these keeps a numbering prefix and consumed text from leaking into the
				// next paragraph.
				this._listtext = null;
				this._pntext = null;
				this._inlines.Clear();
				this._levels.Peek().Add(paragraph);
			}
			/// <summary>
			/// A cell mark outside any table state forces table mode at depth 1, so that
			/// EnsureLevel inside NewParagraph opens a frame. Pending text is closed first. All
			/// blocks gathered at the innermost level then form the cell, and that level list is
			/// emptied for the next cell.
			/// </summary>
			private void NewCell()
			{
				if (base.Reader.GS.ParagraphState._itap == null || base.Reader.GS.ParagraphState._itap == 0)
				{
					base.Reader.GS.ParagraphState._itap = new int?(1);
				}
				
				    if (!base.Reader.GS.ParagraphState._intbl)
				    {
				       base.Reader.GS.ParagraphState._intbl = true;
				    }
				
				this.NewParagraph();
				TableCell tableCell = new TableCell(base.Reader._document, this._levels.Peek());
				this._levels.Peek().Clear();
				this._rowCells.Peek().Add(tableCell);
			}
			/// <summary>
			/// Does nothing when no cell level is open. Otherwise it pairs the row's collected
			/// cells with the cell definitions sorted by right edge, up to the smaller of the two
			/// counts. Popping the row's frame makes Peek return the enclosing level, where the
			/// table lives.
			/// </summary>
			private void NewRow()
			{
				if (this._rowCells.Count == 0)
				{
					return;
				}
				RtfReader.GroupState gs = base.Reader.GS;
				List<TableCell> tableCells = this._rowCells.Peek();
				gs.Cells.Sort((RtfReader.GroupState.CellXItem x, RtfReader.GroupState.CellXItem y) => x.CellState._cellx.CompareTo(y.CellState._cellx));
				int cellCount = System.Math.Min(tableCells.Count, gs.Cells.Count);
				this._rowCells.Pop();
				this._levels.Pop();
				this._cellMerging.Pop();
				this._tableGrid.Pop();
				Dictionary<int, TableCell> dictionary = this._cellMerging.Peek();
				HashSet<int> tableGrid = this._tableGrid.Peek();

				// A row continues the last table in the enclosing level only while the grid set is
				// non-empty; a previous last-row mark empties it. Otherwise a fresh table starts,
				// with empty merge and grid state.
				Table table = this._levels.Peek().LastOrDefault<Block>() as Table;
				if (table == null || tableGrid.Count == 0)
				{
					table = new Table(base.Reader._document);
					table.TableFormat = gs.GetTableFormat(true);
					gs.SetTablePositioning(table);
					this._levels.Peek().Add(table);
					dictionary.Clear();
					tableGrid.Clear();
				}
				// Snapshot of the column edges before this row, kept so existing rows can be
				// remapped if the row adds edges.
				int[] origTableGrid = tableGrid.ToArray<int>();
				Array.Sort<int>(origTableGrid);

				// The grid is the union of 0 and every cell right edge seen for this table. Prior
				// edges {0,1000,3000} plus a row with edges 1000, 2000 and 3000 give
				// {0,1000,2000,3000}.
				tableGrid.Add(0);
				for (int i = 0; i < cellCount; i++)
				{
					tableGrid.Add(gs.Cells[i].CellState._cellx);
				}
				int[] tableGrid2 = tableGrid.ToArray<int>();
				Array.Sort<int>(tableGrid2);
				// Emptying the grid makes the next row start a new table through the Count == 0
				// test above.
				if (gs.TableState._lastrow)
				{
					tableGrid.Clear();
				}
				// When the edge count changes, the columns are rebuilt from consecutive edge
				// differences in twips. Edges 0, 1000, 2000, 3000 give three columns of 1000
				// twips, which is 50 points each.
				if (origTableGrid.Length != tableGrid2.Length)
				{
					table.Columns.Clear();
					for (int j = 1; j < tableGrid2.Length; j++)
					{
						double width = LengthUnitConverter.ToPoint(tableGrid2[j] - tableGrid2[j - 1], LengthUnit.Twip);
						table.Columns.Add(new TableColumn(width));
					}
					// Each existing row is remapped to the new grid. GridBefore moves to the first
					// new edge at or past its old left edge. GridAfter counts the new edges lying
					// right of the row's old right edge.
					foreach (TableRow current in table.Rows)
					{
						int newGridIndex = 0;
						int newGridAfter = 0;
 						int oldGridIndex = current.RowFormat.GridBefore;
						newGridIndex = 0;
						while(origTableGrid[oldGridIndex] > tableGrid2[newGridIndex])
							newGridIndex++;
						
 						int oldEndEdge = origTableGrid[origTableGrid.Length - current.RowFormat.GridAfter - 1];
						newGridAfter = 0;
						while (oldEndEdge < tableGrid2[tableGrid2.Length - newGridAfter - (1)])
							newGridAfter++;
                            
							current.RowFormat.GridBefore = newGridIndex;
							current.RowFormat.GridAfter = newGridAfter;
							// Each cell's old right edge is found by adding its span to the old
							// index, clamped to the last old edge. The new span counts the new
							// edges crossed to reach it. With old grid 0, 1000, 3000 and new grid
							// 0, 1000, 2000, 3000, a cell covering 1000 to 3000 goes from span 1
							// to span 2.
							foreach (TableCell current2 in current.Cells)
							{
								oldGridIndex += current2.ColumnSpan;
								int newSpan = 0;
								if (oldGridIndex >= origTableGrid.Count())
								{
									int lastOldIndex = origTableGrid.Count() - 1;
									if (current2.ColumnSpan < 1)
									{
										current2.ColumnSpan = 1;
									}
									oldGridIndex = lastOldIndex;
								}
								while (tableGrid2[newGridIndex] < origTableGrid[oldGridIndex])
								{
									newGridIndex++;
									newSpan++;
								}
								current2.ColumnSpan = Math.Max(1,newSpan);
							}

					}
	
				}
				// The new row always starts at grid position 0. GridAfter counts the grid edges
				// right of the last cell's right edge. Grid 0, 1000, 2000, 3000 with a last edge
				// of 2000 gives GridAfter 1.
				TableRow tableRow = new TableRow(base.Reader._document);
				table.Rows.Add(tableRow);
				tableRow.RowFormat = gs.GetRowFormat();
				int gridPosition = 0;
				if (cellCount > 0)
				{
					int gridAfter = 0;
					int lastCellX = gs.Cells[cellCount - 1].CellState._cellx;
					int gridIndex = tableGrid2.Length - 1;
					while (lastCellX < tableGrid2[gridIndex])
					{
						gridIndex--;
						gridAfter++;
					}
					tableRow.RowFormat.GridBefore = gridPosition;
					tableRow.RowFormat.GridAfter = gridAfter;
				}
				for (int k = 0; k < cellCount; k++)
				{
					RtfReader.GroupState.CellXItem cxi = gs.Cells[k];
					TableCell tableCell = tableCells[k];
					tableCell.CellFormat = cxi.GetCellFormat();
					// A horizontal merge start skips the following continuation definitions, so k
					// lands on the last merged definition and its right edge ends the cell. The
					// collected cells paired with the skipped definitions are not added to the
					// row.
					if (cxi.CellState._clmgf)
					{
						int nextIndex;
						do
						{
							nextIndex = k + 1;
							k = nextIndex;
						}
						while (nextIndex < cellCount && gs.Cells[k].CellState._clmrg);
						k--;
					}
					int cellx = gs.Cells[k].CellState._cellx;
				    // An automatic preferred width is replaced by the point distance from the
				    // cell's starting grid edge to its right edge.
				    if (tableCell.CellFormat.PreferredWidth.Unit == TableWidthUnit.Auto)
					{
						double width2 = LengthUnitConverter.ToPoint(cellx - tableGrid2[gridPosition], LengthUnit.Twip);
						tableCell.CellFormat.PreferredWidth = new TableWidth(width2, TableWidthUnit.Point);
					}
					// The span is the number of grid edges crossed from the current position to
					// this cell's right edge, with a minimum of 1.
					int span = 0;
					while (tableGrid2[gridPosition] < cellx)
					{
						gridPosition++;
						span++;
					}
					tableCell.ColumnSpan = System.Math.Max(1, span);
					// Vertical merges are keyed by right edge. A continuation whose edge has a
					// recorded starter empties its own blocks and increases the starter's RowSpan;
					// it is still added to the row. A plain cell drops the key so later
					// continuations cannot attach to an older starter.
					if (cxi.CellState._clvmrg)
					{
						TableCell tableCell2;
						if (dictionary.TryGetValue(cellx, out tableCell2))
						{
							tableCell.Blocks.Clear();
							tableCell2.RowSpan++;
						}
					}
					else
					{
						if (cxi.CellState._clvmgf)
						{
							dictionary[cellx] = tableCell;
						}
						else
						{
							dictionary.Remove(cellx);
						}
					}
					tableRow.Cells.Add(tableCell);
				}
			}
			/// <summary>
			/// Only the main collector makes sections; nested collectors return at once. The
			/// section gets clones of the current page setup and headers and footers. Pending text
			/// is flushed, and then every collected block is moved into the section.
			/// </summary>
			public void NewSection(bool forceSectionBreak)
			{
				if (this != base.Reader._mainCollector)
				{
					return;
				}
				Section section = new Section(base.Reader._document);
				base.Reader._sections.Add(section);
				RtfReader.GroupState gs = base.Reader.GS;
				section.PageSetup = gs.PageSetup.Clone();
				if (gs.HeadersFooters.Count > 0)
				{
					foreach (HeaderFooter current in gs.HeadersFooters)
					{
						section.HeadersFooters.Add(current.Clone(true));
					}
				}
				// GetBlocks returns the live list, so comparing this count with the count after
				// BeforeRelease tells whether the flush added a paragraph.
				int blockCountBefore = this.GetBlocks().Count<Block>();
				this.BeforeRelease();
				IEnumerable<Block> blocks = this.GetBlocks();
				foreach (Block current2 in blocks)
				{
					section.Blocks.Add(current2);
				}
				// On a forced break, an empty paragraph carrying the current formats is appended
				// when the flush added nothing or the section does not end in a paragraph.
				if (forceSectionBreak && (blockCountBefore == blocks.Count<Block>() || !(section.Blocks.LastOrDefault<Block>() is Paragraph)))
				{
					Paragraph paragraph = new Paragraph(base.Reader._document);
					paragraph.ParagraphFormat = gs.GetParagraphFormat(true);
					gs.SetTextFramePositioning(paragraph);
					paragraph.CharacterFormatForParagraphMark = gs.GetCharacterFormat(true);
					section.Blocks.Add(paragraph);
				}
				// Resets the collector so the next section starts from empty stacks and lists.
				this.Clear();
			}
			public IEnumerable<Block> GetBlocks()
			{
				return this._blocks;
			}
			public IEnumerable<Inline> GetInlines()
			{
				return this._inlines;
			}
			/// <summary>
			/// Keywords found in the static _kh table are handled here and reported as consumed;
			/// others fall through to the base class.
			/// </summary>
			public override bool HandleKeyword(string keyword, int? parameter)
			{
				RtfReader.BlockCollector.KeywordHandler keywordHandler;
				if (RtfReader.BlockCollector._kh.TryGetValue(keyword, out keywordHandler))
				{
					keywordHandler(this, parameter);
					return true;
				}
				return base.HandleKeyword(keyword, parameter);
			}
			/// <summary>
			/// Text joins the last run when that run's style and direct character data equal the
			/// current state. Otherwise it starts a new run with the current character format,
			/// which keeps adjacent same-format text in one run.
			/// </summary>
			private void NewRun(char[] chars)
			{
				Run run = this._inlines.LastOrDefault<Inline>() as Run;
				if (run != null && run.CharacterFormat.Style == base.Reader.GS.CharacterState.Style && run.CharacterFormat.GetDirectData().Equals(base.Reader.GS.CharacterData))
				{
					run.AddText(chars, false, true);
					return;
				}
				Run run2 = new Run(base.Reader._document);
				run2.AddText(chars, true, true);
				run2.CharacterFormat = base.Reader.GS.GetCharacterFormat(true);
				this._inlines.Add(run2);
			}
			/// <summary>
			/// Uses the registered encoding for the code page. For an unknown code page, each byte
			/// becomes the char with the same numeric value.
			/// </summary>
			private char[] DecodeData(byte[] data, int offs, int length, int codePage)
			{
				EncodingInfo encodingInfo;
				if (base.Reader._supportedCodePages.TryGetValue(codePage, out encodingInfo))
				{
					return encodingInfo.GetEncoding().GetChars(data, offs, length);
				}
				char[] decoded = new char[length];
				for (int i = 0; i < length; i++)
				{
					decoded[i] = (char)data[offs + i];
				}
				return decoded;
			}
			/// <summary>
			/// Splits the bytes into segments and decodes each with its own code page. Bytes below
			/// 128 use _lochcpg. Byte pairs whose first byte is 129–159 or 224–239 and whose second
			/// byte is 64–126 or 128–252 use _dbchcpg. Other high bytes use _hichcpg.
			/// </summary>
			public override void HandleData(byte[] data, int length)
			{
				RtfReader.GroupState gs = base.Reader.GS;
				int? chrun = gs.CharacterState._chrun;
				if (chrun == null)
				{
					int runStart = 0;
					do
					{
						int runEnd;
						// Empty loop body; it only advances runEnd across the bytes below 128.
						for (runEnd = runStart; runEnd < length && data[runEnd] < 128; runEnd++)
						{
						}
						if (runEnd != runStart)
						{
							this.NewRun(this.DecodeData(data, runStart, runEnd - runStart, gs.CharacterState._lochcpg));
							runStart = runEnd;
						}
						// For bytes 41 82 A0 (hex), 41 forms a low segment and 82 A0 forms one
						// pair. A qualifying first byte in the last position has no partner and
						// falls to the high-byte segment.
						while (runEnd < length - 1 && ((data[runEnd] >= 129 && data[runEnd] <= 159) || (data[runEnd] >= 224 && data[runEnd] <= 239)) && ((data[runEnd + 1] >= 64 && data[runEnd + 1] <= 126) || (data[runEnd + 1] >= 128 && data[runEnd + 1] <= 252)))
						{
							runEnd += 2;
						}
						if (runEnd != runStart)
						{
							this.NewRun(this.DecodeData(data, runStart, runEnd - runStart, gs.CharacterState._dbchcpg));
							runStart = runEnd;
						}
						// Every contiguous high byte left, up to the next byte below 128, goes to
						// _hichcpg. This includes bytes that could start a pair further on in the
						// same stretch.
						while (runEnd < length && data[runEnd] >= 128)
						{
							runEnd++;
						}
						if (runEnd != runStart)
						{
							this.NewRun(this.DecodeData(data, runStart, runEnd - runStart, gs.CharacterState._hichcpg));
							runStart = runEnd;
						}
					}
					while (runStart < length);
				}
				else
				{
					// With _chrun 3, the whole chunk is decoded as double-byte text cut to an even
					// length; length & -2 turns 5 into 4 and drops the last byte. Other _chrun
					// values split only into low and high segments, with no pair detection.
					if (chrun.GetValueOrDefault() == 3 && length > 1)
					{
						this.NewRun(this.DecodeData(data, 0, length & -2, gs.CharacterState._dbchcpg));
					}
					else
					{
						int runStart = 0;
						do
						{
							int runEnd;
							for (runEnd = runStart; runEnd < length && data[runEnd] < 128; runEnd++)
							{
							}
							if (runEnd != runStart)
							{
								this.NewRun(this.DecodeData(data, runStart, runEnd - runStart, gs.CharacterState._lochcpg));
								runStart = runEnd;
							}
							while (runEnd < length && data[runEnd] >= 128)
							{
								runEnd++;
							}
							if (runEnd != runStart)
							{
								this.NewRun(this.DecodeData(data, runStart, runEnd - runStart, gs.CharacterState._hichcpg));
								runStart = runEnd;
							}
						}
						while (runStart < length);
					}
				}

			}
			/// <summary>
			/// Destinations whose type has no entry in _dh are ignored.
			/// </summary>
			public override void HandleDestination(RtfReader.DestinationBase dest)
			{
				RtfReader.BlockCollector.DestinationHandler destinationHandler;
				if (RtfReader.BlockCollector._dh.TryGetValue(dest.GetType(), out destinationHandler))
				{
					destinationHandler(this, dest);
				}
			}
			/// <summary>
			/// Flushes any pending inlines into a final paragraph before the collector is released.
			/// </summary>
			public override void BeforeRelease()
			{
				if (this._inlines.Count > 0)
				{
					this.NewParagraph();
				}
			}
			/// <summary>
			/// Pops each stack back to its base frame and empties it. _rowCells has no base frame
			/// and is cleared completely.
			/// </summary>
			public void Clear()
			{
				while (this._levels.Count > 1)
				{
					this._levels.Pop();
				}
				while (this._cellMerging.Count > 1)
				{
					this._cellMerging.Pop();
				}
				while (this._tableGrid.Count > 1)
				{
					this._tableGrid.Pop();
				}
				this._listtext = null;
				this._pntext = null;
				this._cellMerging.Peek().Clear();
				this._tableGrid.Peek().Clear();
				this._rowCells.Clear();
				this._blocks.Clear();
				this._inlines.Clear();
			}
			/// <summary>
			/// The base frame of _levels is _blocks itself, so paragraphs outside tables land
			/// directly in _blocks. _rowCells starts empty, so NewRow does nothing until a cell
			/// opens.
			/// </summary>
			public BlockCollector(RtfReader reader) : base(reader)
			{
				this._levels = new Stack<List<Block>>();
				this._listtext = null;
				this._pntext = null;
				this._inlines = new List<Inline>();
				this._blocks = new List<Block>();
				this._levels.Push(this._blocks);
				this._cellMerging = new Stack<Dictionary<int, TableCell>>();
				this._cellMerging.Push(new Dictionary<int, TableCell>());
				this._tableGrid = new Stack<HashSet<int>>();
				this._tableGrid.Push(new HashSet<int>());
				this._rowCells = new Stack<List<TableCell>>();
			}
		}
		/// <summary>
		/// Each data chunk completes one font entry. The name is trimmed of spaces and semicolons
		/// and stored under the current font number, with the group's code page or, failing that,
		/// the document's ANSI code page.
		/// </summary>
		private class dest_fonttbl : RtfReader.TextCollector
		{
			public override void HandleData(byte[] data, int length)
			{
				base.HandleData(data, length);
				string fontName = base.GetText().Trim(new char[]
				{
					' ', ';'
				});
				// Clearing the text stops the next entry's name from being appended to this one.
				this.Clear();
				if (!string.IsNullOrEmpty(fontName))
				{
					RtfReader.Font font = new RtfReader.Font();
					font.Name = fontName;
					font.CodePage = (base.Reader.GS.CharacterState._cpg ?? base.Reader._ansicpg);
					this.Reader._fontTable[base.Reader.GS.CharacterState._f] = font;
				}
			}
			/// <summary>
			/// An alternate name replaces the entry only when the font number has no entry yet, or
			/// its primary name is not among the installed fonts.
			/// </summary>
			public override void HandleDestination(RtfReader.DestinationBase dest)
			{
				if (dest is RtfReader.dest_falt)
				{
					string altName = (dest as RtfReader.dest_falt).GetText().Trim(new char[]
					{
						' ', ';'
					});
					if (!string.IsNullOrEmpty(altName))
					{
						RtfReader.Font font;
						if (this.Reader._fontTable.TryGetValue(Reader.GS.CharacterState._f, out font) && DocumentCore.InstalledFonts.Contains(font.Name))
						{
							return;
						}
						font = new RtfReader.Font();
						font.Name = altName;
						font.CodePage = (base.Reader.GS.CharacterState._cpg ?? base.Reader._ansicpg);
						this.Reader._fontTable[base.Reader.GS.CharacterState._f] = font;
					}
				}
			}
			/// <summary>
			/// After the table closes, font _deff becomes the ASCII, high-ANSI and East Asian
			/// default, and _adeff becomes the complex-script default; a missing number leaves that
			/// default unchanged. kw_plain is then invoked on the main collector after these
			/// assignments.
			/// </summary>
			public override void AfterRelease()
			{
				RtfReader.GroupState gS = this.Reader.GS;
				RtfReader.Font defaultASCIIFont;
				if (this.Reader._fontTable.TryGetValue(this.Reader._deff, out defaultASCIIFont))
				{
					this.Reader._defaultASCIIFont = defaultASCIIFont;
					this.Reader._defaultHighANSIFont = defaultASCIIFont;
					this.Reader._defaultEastAsianFont = defaultASCIIFont;
				}
				if (this.Reader._fontTable.TryGetValue(this.Reader._adeff, out defaultASCIIFont))
				{
					this.Reader._defaultComplexScriptFont = defaultASCIIFont;
				}
				RtfReader.BlockCollector.kw_plain(this.Reader._mainCollector, null);
			}
			public dest_fonttbl(RtfReader reader) : base(reader)
			{
			}
		}
		
		private class dest_falt : RtfReader.TextCollector
		{
			public dest_falt(RtfReader reader) : base(reader)
			{
			}
		}
		/// <summary>
		/// Collects the red, green and blue components of one entry. A keyword without a number
		/// counts as 0.
		/// </summary>
		private class dest_colortbl : RtfReader.DestinationBase
		{
			private int? _red;
			private int? _green;
			private int? _blue;
			public override bool HandleKeyword(string keyword, int? parameter)
			{
				string a;
				if ((a = keyword) != null)
				{
					if (!(a == "red"))
					{
						if (!(a == "green"))
						{
							if (a == "blue")
							{
								this._blue = new int?(parameter ?? 0);
								return true;
							}
						}
						else
						{
							this._green = new int?(parameter ?? 0);
							return true;
						}
					}
					else
					{
						this._red = new int?(parameter ?? 0);
						return true;
					}
				}
				return base.HandleKeyword(keyword, parameter);
			}
			/// <summary>
			/// Each data chunk (the entry terminator) stores a color at the next free index. An
			/// entry with no components becomes Color.Auto. \red255\green0\blue0; stores (255,0,0).
			/// The byte cast keeps only the low eight bits, so 256 becomes 0.
			/// </summary>
			public override void HandleData(byte[] data, int length)
			{
				int count = this.Reader._colorTable.Count;
				if (!(this._red != null) && !(this._green != null) && !(this._blue != null))
				{
					this.Reader._colorTable[count] = Color.Auto;
					return;
				}
				this.Reader._colorTable[count] = new Color((byte)(this._red ?? 0), (byte)(this._green ?? 0), (byte)(this._blue ?? 0));
				// Resets the components so they do not carry into the next entry.
				this._red = (this._green = (this._blue = null));
			}
			/// <summary>
			/// Entry 0, when present, becomes the default color and the current group's font color.
			/// </summary>
			public override void AfterRelease()
			{
				Color color;
				if (this.Reader._colorTable.TryGetValue(0, out color))
				{
					this.Reader._defaultColor = color;
					this.Reader.GS.CharacterData.FontColor = new Color?(color);
				}
				RtfReader.BlockCollector.kw_plain(this.Reader._mainCollector, null);
			}
			public dest_colortbl(RtfReader reader) : base(reader)
			{
				this._red = (this._green = (this._blue = null));
			}
		}
		private class dest_defchp : RtfReader.DestinationBase
		{
			/// <summary>
			/// Captured before release, while the group state still holds the keywords read inside
			/// this group.
			/// </summary>
			public override void BeforeRelease()
			{
				this.Reader._document.DefaultCharacterFormat = this.Reader.GS.GetCharacterFormat(true);
			}
			public override void AfterRelease()
			{
			}
			public dest_defchp(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_defpap : RtfReader.DestinationBase
		{
			/// <summary>
			/// Captured before release, while the group state still holds the paragraph keywords
			/// read inside this group.
			/// </summary>
			public override void BeforeRelease()
			{
				this.Reader._document.DefaultParagraphFormat = this.Reader.GS.GetParagraphFormat(true);
			}
			public override void AfterRelease()
			{
			}
			public dest_defpap(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_stylesheet : RtfReader.TextCollector
		{
			/// <summary>
			/// Reader defaults saved at construction and restored in AfterRelease, so the
			/// stylesheet's own font defaults apply only while the stylesheet is parsed.
			/// </summary>
			private RtfReader.Font _defaultASCIIFont;
			private RtfReader.Font _defaultHighANSIFont;
			private RtfReader.Font _defaultEastAsianFont;
			private RtfReader.Font _defaultComplexScriptFont;
			/// <summary>
			/// Each data chunk completes one style. _style selects the kind: 1 is a character
			/// style, 2 a table style, anything else a paragraph style. Formats are taken with
			/// GetXFormat(false).
			/// </summary>
			public override void HandleData(byte[] data, int length)
			{
				base.HandleData(data, length);
				string styleName = base.GetText().Trim(new char[]
				{
					' ', ';'
				});
				this.Clear();
				RtfReader.GroupState gS = this.Reader.GS;
                Style TStyle;
				if (!string.IsNullOrEmpty(styleName))
				{
					switch (gS.Style._style)
					{
					// A style id already mapped to a different kind of style makes the entry
					// return early, skipping the base-style link as well.
					case 1:
						if (!this.Reader._styles.TryGetValue(gS.Style._id, out TStyle))
						{
							TStyle = new CharacterStyle(styleName);
							this.Reader._document.Styles.AddInternal(TStyle, true);
							this.Reader._styles[gS.Style._id] = TStyle;
						}
						else if (!(TStyle is CharacterStyle))
						{
							return;
						}
						(TStyle as CharacterStyle).CharacterFormat = gS.GetCharacterFormat(false);
						break;
					case 2:

							if (!this.Reader._styles.TryGetValue(gS.Style._id, out TStyle))
							{
								TStyle = new TableStyle(styleName);
								this.Reader._document.Styles.AddInternal(TStyle, true);
								this.Reader._styles[gS.Style._id] = TStyle;
							}
							else if (!(TStyle is TableStyle))
							{
								return;
							}
                            TableStyle tableStyle = (TableStyle)TStyle;


							// With a conditional format type set, the formats go into that
							// conditional format, which is reused if present and added otherwise.
							// Without one, they go onto the table style itself.
							if (gS.TableState.FormatType != null)
							{
								TableStyleFormatType value = gS.TableState.FormatType.Value;
								TableStyleFormat tableStyleFormat;
								if (!tableStyle.ConditionalFormats.Contains(value))
								{
									tableStyleFormat = new TableStyleFormat(value);
									tableStyle.ConditionalFormats.AddOrReplace(tableStyleFormat);
								}
								else
								{
									tableStyleFormat = tableStyle.ConditionalFormats[value];
								}
								tableStyleFormat.CharacterFormat = gS.GetCharacterFormat(false);
								tableStyleFormat.ParagraphFormat = gS.GetParagraphFormat(false);
								tableStyleFormat.TableFormat = gS.GetTableFormat(false);
								tableStyleFormat.RowFormat = gS.GetRowFormat();
								// The cell format is set only when a cell definition exists in the
								// group state.
								if (gS.CellX != null)
								{
									tableStyleFormat.CellFormat = gS.CellX.GetCellFormat();
								}
							}
							else
							{
								tableStyle.CharacterFormat = gS.GetCharacterFormat(false);
								tableStyle.ParagraphFormat = gS.GetParagraphFormat(false);
								tableStyle.TableFormat = gS.GetTableFormat(false);
								tableStyle.RowFormat = gS.GetRowFormat();
								if (gS.CellX != null)
								{
									tableStyle.CellFormat = gS.CellX.GetCellFormat();
								}
							}
						
						break;
					default:
						if (!this.Reader._styles.TryGetValue(gS.Style._id, out TStyle))
						{
							TStyle = new ParagraphStyle(styleName);
							this.Reader._document.Styles.AddInternal(TStyle, true);
							this.Reader._styles[gS.Style._id] = TStyle;
						}
						else if (!(TStyle is ParagraphStyle))
						{
							return;
						}
						(TStyle as ParagraphStyle).CharacterFormat = gS.GetCharacterFormat(false);
						(TStyle as ParagraphStyle).ParagraphFormat = gS.GetParagraphFormat(false);
						break;
					}
					// A base style is linked only when it is already registered and of the same
					// type, so a reference to an entry defined later in the table is not linked.
					Style baseStyle;
					if (gS.Style._sbasedon != null && this.Reader._styles.TryGetValue(gS.Style._sbasedon.Value, out baseStyle) && TStyle.StyleType == baseStyle.StyleType)
					{
						TStyle.BaseStyle = baseStyle;
					}
				}
			}
			public override void AfterRelease()
			{
				this.Reader._defaultASCIIFont = this._defaultASCIIFont;
				this.Reader._defaultHighANSIFont = this._defaultHighANSIFont;
				this.Reader._defaultEastAsianFont = this._defaultEastAsianFont;
				this.Reader._defaultComplexScriptFont = this._defaultComplexScriptFont;
			}


			/// <summary>
			/// Swaps in the stylesheet font defaults from the _stshf numbers that resolve in the
			/// font table; numbers that do not resolve leave the reader's current default.
			/// </summary>
			public dest_stylesheet(RtfReader reader) : base(reader)
			{
				this._defaultASCIIFont = reader._defaultASCIIFont;
				this._defaultHighANSIFont = reader._defaultHighANSIFont;
				this._defaultEastAsianFont = reader._defaultEastAsianFont;
				this._defaultComplexScriptFont = reader._defaultComplexScriptFont;
				RtfReader.Font defaultFont;
				if (this.Reader._fontTable.TryGetValue(this.Reader._stshfloch, out defaultFont))
				{
					this.Reader._defaultASCIIFont = defaultFont;
				}
				if (this.Reader._fontTable.TryGetValue(this.Reader._stshfhich, out defaultFont))
				{
					this.Reader._defaultHighANSIFont = defaultFont;
				}
				if (this.Reader._fontTable.TryGetValue(this.Reader._stshfdbch, out defaultFont))
				{
					this.Reader._defaultEastAsianFont = defaultFont;
				}
				if (this.Reader._fontTable.TryGetValue(this.Reader._stshfbi, out defaultFont))
				{
					this.Reader._defaultComplexScriptFont = defaultFont;
				}
			}
		}


		/// <summary>
		/// Copies the text of known sub-destinations into built-in document properties. Category,
		/// print-time and backup-time destinations have no branch here and are dropped.
		/// </summary>
		private class dest_info : RtfReader.DestinationBase
		{
            
			public override void AfterRelease()
			{
			}
			public override void HandleDestination(RtfReader.DestinationBase dest)
			{
				if (dest is RtfReader.dest_title)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.Title] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_subject)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.Subject] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_author)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.Author] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_manager)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.Manager] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_company)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.Company] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_operator)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.LastSavedBy] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_keywords)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.Keywords] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_comment)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.Comments] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_doccomm)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.Status] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_hlinkbase)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase] = (dest as RtfReader.TextCollector).GetText();
					return;
				}
				if (dest is RtfReader.dest_creatim)
				{
					// The date is stored as text via DateTime.ToString, whose format follows the
					// current culture.
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.DateContentCreated] = (dest as RtfReader.dest_datetime).GetDateTime().ToString();
					return;
				}
				if (dest is RtfReader.dest_revtim)
				{
					base.Document.Properties.BuiltIn[BuiltInDocumentProperty.DateLastSaved] = (dest as RtfReader.dest_datetime).GetDateTime().ToString();
					return;
				}
			}

				public dest_info(RtfReader reader) : base(reader)
			{
			}
		}






		private class dest_title : RtfReader.TextCollector
		{
			public dest_title(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_subject : RtfReader.TextCollector
		{
			public dest_subject(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_author : RtfReader.TextCollector
		{
			public dest_author(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_manager : RtfReader.TextCollector
		{
			public dest_manager(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_company : RtfReader.TextCollector
		{
			public dest_company(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_operator : RtfReader.TextCollector
		{
			public dest_operator(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_category : RtfReader.TextCollector
		{
			public dest_category(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_keywords : RtfReader.TextCollector
		{
			public dest_keywords(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_comment : RtfReader.TextCollector
		{
			public dest_comment(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_doccomm : RtfReader.TextCollector
		{
			public dest_doccomm(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_hlinkbase : RtfReader.TextCollector
		{
			public dest_hlinkbase(RtfReader reader) : base(reader)
			{
			}
		}
		/// <summary>
		/// Builds a DateTime from the component keywords, each defaulting to 0 and to 0 when given
		/// without a number.
		/// </summary>
		private class dest_datetime : RtfReader.DestinationBase
		{
			private int _yr;
			private int _mo;
			private int _dy;
			private int _hr;
			private int _min;
			private int _sec;
			/// <summary>
			/// Invalid components make the constructor throw; the exception is swallowed and
			/// default(DateTime) is returned. A \yr without \mo is one such case, since month 0 is
			/// invalid.
			/// </summary>
			public DateTime GetDateTime()
			{
				try
				{
					return new DateTime(this._yr, this._mo, this._dy, this._hr, this._min, this._sec);
				}
				catch
				{
				}
				return default(DateTime);
			}
			public override bool HandleKeyword(string keyword, int? parameter)
			{
				string a;
				a = keyword;
				if (a != null)
				{
					if (a == "yr")
					{
						this._yr = (parameter ?? 0);
						return true;
					}
					if (a == "mo")
					{
						this._mo = (parameter ?? 0);
						return true;
					}
					if (a == "dy")
					{
						this._dy = (parameter ?? 0);
						return true;
					}
					if (a == "hr")
					{
						this._hr = (parameter ?? 0);
						return true;
					}
					if (a == "min")
					{
						this._min = (parameter ?? 0);
						return true;
					}
					if (a == "sec")
					{
						this._sec = (parameter ?? 0);
						return true;
					}
				}
				return base.HandleKeyword(keyword, parameter);
			}
			public dest_datetime(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_creatim : RtfReader.dest_datetime
		{
			public dest_creatim(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_revtim : RtfReader.dest_datetime
		{
			public dest_revtim(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_printim : RtfReader.dest_datetime
		{
			public dest_printim(RtfReader reader) : base(reader)
			{
			}
		}
		private class dest_buptim : RtfReader.dest_datetime
		{
			public dest_buptim(RtfReader reader) : base(reader)
			{
			}
		}
		private partial class dest_userprops : RtfReader.DestinationBase
		{
			private string _propname;
			private int _proptype;
			public override void AfterRelease()
			{
			}
		}
	}
#pragma warning restore 1591
}
