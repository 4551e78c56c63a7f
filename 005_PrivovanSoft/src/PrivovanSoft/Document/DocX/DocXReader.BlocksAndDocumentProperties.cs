/*
 * Builds the document model from WordprocessingML XML: paragraphs, tables, content controls,
 * bookmarks, alternate chunks, text-box content, header and footer parts, and the core, app and
 * custom property parts. The readers share `content` as a stack of block collections, and each new
 * block is added to the collection on top. Read_child_outputs(Tc) pushes a collection for each
 * nested container and pops back to its starting depth when it ends. Read_p can clear the whole
 * stack at a section break and start the next section's blocks. The move-range fields nbq and nbp
 * are read by Read_p and reset by the moveFrom and moveTo cases.
 */
namespace PrivovanSoft.Document.DocX
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.IO.Packaging;
	using System.Linq;
	using System.Xml.Linq;
	using Tables;
	using CustomMarkups;
	using Drawing;

	internal partial class DocXReader : IDocumentReader
	{
		/// <summary>
		/// Returns null when field extraction leaves the paragraph with no inlines. In that case
		/// only the extracted TableOfEntries blocks are added.
		/// </summary>
		private Paragraph Read_p(XElement pr, SectionProperties sPr)
		{
			Paragraph par = new Paragraph(naj);
			Ppr ppr = new Ppr(this, pr, sPr);
			// The inlines are read before the revision step, because that step looks at the
			// revision of the last inline.
			Read_child_outputs(ppr, par.Inlines, null);

			par.ParagraphFormat = ppr.ParagraphFormat.Clone();
			par.FrameFormat = ppr.FrameFormat.Clone();

			if (ppr.Rev != null)
			{
				Revision rev = ppr.Rev;
				// A moved revision is kept only while nbq is set and matches the type of the
				// revision's own group. The revision then joins nbq's group. Otherwise the
				// paragraph gets no revision.
				if (rev.RevisionType == RevisionType.MovedFrom || rev.RevisionType == RevisionType.MovedTo)
				{
					if (nbq != null && rev.Group.RevisionType == nbq.RevisionType)
					{
						rev.Group = nbq;
						par.Revision = rev.Clone();
					}
				}
				else
				{
					// For other revision types, the paragraph mark joins its last inline's group
					// when both revision types match.
					Revision back = par.Inlines.LastOrDefault()?.Revision;
					if (back != null && back.RevisionType == rev.RevisionType)
						rev.Group = back.Group;
					par.Revision = rev.Clone();
				}
			}

			if (ppr.RevFormat != null)
				par.CharacterFormatForParagraphMark = ppr.RevFormat.Clone();

			if (ppr.ListFormat != null)
				par.ListFormat = ppr.ListFormat;

			// The target collection is taken before any section break is handled. A paragraph that
			// carries sectPr therefore still ends the old section, even after the stack is
			// switched to the next one.
			BlockCollection cur = this.content.Peek();

			if (ppr.SectPr != null)
			{
				// Enumerating a stack yields the top element first, so Last() returns the
				// collection pushed first. The section is taken from that outermost collection,
				// not from a cell or control nested above it.
				Section section = this.content.Last().Parent as Section;
				if (section != null)
				{
					// A list paragraph whose inlines are all SpecialCharacter, or that has no
					// inlines, is given a new ListFormat at level 0 in place of its numbering.
					if (par.ListFormat.IsList && !par.Inlines.Any(inline => !(inline is SpecialCharacter)))
					{
						par.ListFormat = new ListFormat();
						par.ListFormat.ListLevelNumber = 0;
					}
					// read sectPr
					section.PageSetup = ppr.SectPr.PageSetup.Clone();
					section.FootnoteSettings = ppr.SectPr.FootnoteSettings.Clone();
					section.EndnoteSettings = ppr.SectPr.EndnoteSettings.Clone();

					foreach (HeaderFooter item in ppr.SectPr.HeadersFooters)
						section.HeadersFooters.Add(item.Clone(true));

					// Header or footer types that this section does not define are cloned from the
					// previous section. Entries the section defines itself were added first and
					// take precedence.
					if (section.PreviousSibling != null)
					{
						foreach (HeaderFooter item in ((Section) section.PreviousSibling).HeadersFooters)
							if (section.HeadersFooters[item.HeaderFooterType] == null)
								section.HeadersFooters.Add(item.Clone(true));
					}

					// new section
					this.content.Clear();
					// Clearing drops every nested collection, so the blocks returned by
					// Read_sectPr become the bottom of a fresh stack for the paragraphs that
					// follow.
					this.content.Push(Read_sectPr().Blocks);
				}
			}

			// Each Field inline becomes a TableOfEntries added ahead of the paragraph, with one
			// entry paragraph per result inline. For example, a paragraph holding only one field
			// yields one TableOfEntries, then returns null.
			while (par.Inlines.FirstOrDefault(inline => inline is Field) is Field field)
			{
				TableOfEntries toc = new TableOfEntries(naj, field.FieldType);
				toc.InstructionText = field.GetInstructionText();

				foreach (Inline inline in field.ResultInlines)
					toc.Entries.Add(new Paragraph(naj, inline.Clone(true)));

				cur.Add(toc);
				par.Inlines.Remove(field);

				if (par.Inlines.Count == 0)
					return null;
			}

			cur.Add(par);

			return par;
		}

		private Table Read_tbl(XElement tbl)
		{
			Table table = new Table(naj);
			Tab tab = new Tab(this, tbl);

			// Maps a grid column index to the cell that began a vertical merge in that column. For
			// example, Restart at column 2 in row 1 and then Continue at column 2 in row 2 raises
			// that cell's RowSpan by one.
			Dictionary<int, TableCell> prev = new Dictionary<int, TableCell>();
			while (tab.Next() != null)
			{
				XElement el = tab.Next();
				switch (el.Name.LocalName)
				{
					case tr:
						{
							TableRow row = new TableRow(naj);

							Tr tr = new Tr(this, el);
							Trpr trPr = tr.Read_trPr();
							// Leading skipped grid columns are counted. With GridBefore 1 and a
							// first cell spanning 2, that cell sits at index 1 and the next cell
							// at index 3.
							int gridIndex = trPr.GridBefore;
							bool matchBorders = false;

							while (tr.Next() != null)
							{
								XElement td = tr.Next();
								if (td.Name.LocalName == tc)
								{
									TableCell cell = new TableCell(naj);
									Tc tcr = new Tc(this, td);

									TableCellProperties tcPr = tcr.Read_tcPr() ?? new TableCellProperties();
									cell.CellFormat = tcPr.CellFormat.Clone();
									// GridSpan may be zero when absent; the column span is kept at
									// least 1, and gridIndex below advances by the same amount.
									cell.ColumnSpan = Math.Max(1, tcPr.GridSpan);
									// Table-level exception properties fill in only the borders,
									// shading and padding that the cell does not set directly.
									if (tr.Read_tblPrEx() is TableFormat tblPrEx)
									{
										// Copy border information and others from tblPrEx to cell
										MultipleBorders sourceBorders = tblPrEx.Borders;
										MultipleBorders targetBorders = cell.CellFormat.Borders;

										foreach (SingleBorderType borderType in sourceBorders.SupportedBorderTypes)
										{
											SingleBorder? currentBorder = sourceBorders.GetCustomBorder(borderType);
											SingleBorder? targetCellBorder = targetBorders.GetCustomBorder(borderType);

											if (currentBorder.HasValue && !targetCellBorder.HasValue)
											{
												// A border of style None is stored with style value
												// -1, keeping its color, width and spacing.
												if (currentBorder.Value.Style == BorderStyle.None)
													currentBorder = new SingleBorder((BorderStyle)(-1), currentBorder.Value.Color, currentBorder.Value.Width, currentBorder.Value.Spacing);

												targetBorders.SetCustomBorder(borderType, currentBorder.Value);
											}
										}

										if (tblPrEx.GetDirectData().BackgroundColor is { } shd && !cell.CellFormat.GetDirectData().BackgroundColor.HasValue)
											cell.CellFormat.BackgroundColor = shd;

										if (tblPrEx.GetDirectData().DefaultCellPadding is { } mar && !cell.CellFormat.GetDirectData().Padding.HasValue)
											cell.CellFormat.Padding = mar;
									}

									bool equalsCells = false;

									// A Continue with no Restart recorded in that column is read
									// as an ordinary cell with its own content.
									switch (tcPr.VMerge)
									{
										case ST_Merge.Restart:
											{
												prev[gridIndex] = cell;
												break;
											}
										case ST_Merge.Continue:
											{
												if (prev.ContainsKey(gridIndex))
												{
													prev[gridIndex].RowSpan++;
													equalsCells = true;
												}

												break;
											}
										default:
											{
												prev.Remove(gridIndex);
												break;
											}
									}

									gridIndex += Math.Max(1, tcPr.GridSpan);

									// A run of Continue cells after a Restart widens the same
									// previous cell one column at a time, because matchBorders is
									// only reassigned in the other branch.
									if (tcPr.HMerge == ST_Merge.Continue && matchBorders)
									{
										if (row.Cells.Count > 0)
											row.Cells[row.Cells.Count - 1].ColumnSpan++;

										// Next_mark is called here because `continue` skips the
										// call at the end of the loop, and every pass needs
										// exactly one.
										tr.Next_mark();
										continue;
									}
									else
									{
										matchBorders = tcPr.HMerge == ST_Merge.Restart;

										// A cell that continues a vertical merge is still added to
										// the row, but its content is not read.
										if (!equalsCells)
										{
											BlockCollection bc;
											if (tr.Read_sdt() is BlockContentControl sdt)
											{
												BlockContentControl ccl = sdt.Clone(true);
												cell.Blocks.Add(ccl);
												bc = ccl.Blocks;
											}
											else
												bc = cell.Blocks;

											// The Peek check is needed because Read_child_outputs
											// only pops back to the depth it started at, which
											// leaves bc on top. A section break inside the cell
											// would already have replaced the stack.
											this.content.Push(bc);

											Read_child_outputs(tcr);

											if (this.content.Peek() == bc)
												this.content.Pop();
										}

										row.Cells.Add(cell);
									}
								}

								tr.Next_mark();
							}

							row.RowFormat = trPr.Clone();

							table.Rows.Add(row);
							break;
						}
					case tblGrid:
						{
							Read_child_outputs(el, table.Columns);
							break;
						}
					case tblPr:
						{
							// Of the tblPr element, only the preferred width is read here.
							tab.TU.PreferredWidth = DocXProperty.GetComplexProperty<TableWidth>(el, xmlns.w);
							break;
						}
				}

				tab.Next_mark();
			}

			table.TableFormat = tab.TU.Clone();
			table.Positioning = tab.TP.Clone();
			// The table is added to the outer collection only after all its rows are read. Tables
			// nested in cells were added to their cells earlier.
			content.Peek().Add(table);

			return table;
		}

		/// <summary>
		/// Walks the block-level children under the collection on top of the stack. At the end it
		/// pops anything still pushed above its starting depth.
		/// </summary>
		private void Read_child_outputs(Tc pr)
		{
			int child_count = this.content.Count;
			// Ids of bookmark starts seen since the last block. They are inserted, in document
			// order, at the front of the next paragraph, or of the first paragraph inside the next
			// table or content control.
			List<string> new_bookmarks = new List<string>();
			XElement run;
			string tag;
			// The most recent block added. Bookmark ends whose start was already placed are
			// attached to it.
			Block lastBlock = null;

			while (pr.Next() != null)
			{
				run = pr.Next();
				tag = run.Name.LocalName;

				switch (tag)
				{
					case p:
						{
							BlockCollection cur = this.content.Peek();
							Paragraph paragraph = Read_p(run, pr.Options);
							// The last block is taken from the collection rather than from the
							// return value, because Read_p may add only entry blocks and return
							// null. In that case, pending bookmarks wait for a later block.
							lastBlock = cur.LastOrDefault();
							// add placed bookmarks
							if (paragraph != null && new_bookmarks.Count > 0)
							{
								for (int i = 0; i < new_bookmarks.Count; i++)
								{
									BookmarkStart bmStart = new BookmarkStart(naj, naq[new_bookmarks[i]]);
									paragraph.Inlines.Insert(i, bmStart);
								}

								new_bookmarks.Clear();
							}

							break;
						}
					case tbl:
						{
							// When the current collection cannot hold tables, the table is skipped
							// and pending bookmarks stay pending.
							if (!this.content.Peek().IsSupportedElementType(ElementType.Table))
								break;

							Table table = Read_tbl(run);
							lastBlock = table;
							// add placed bookmarks
							if (new_bookmarks.Count > 0)
							{
								Paragraph paragraph_fromTable = table.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
								if (paragraph_fromTable != null)
								{
									for (int i = 0; i < new_bookmarks.Count; i++)
									{
										BookmarkStart bmStart = new BookmarkStart(naj, naq[new_bookmarks[i]]);
										paragraph_fromTable.Inlines.Insert(i, bmStart);
									}
								}

								// Pending starts are cleared even when the table has no paragraph,
								// so those starts are dropped.
								new_bookmarks.Clear();
							}

							break;
						}
					case sdt:
						{
							if (!this.content.Peek().IsSupportedElementType(ElementType.BlockContentControl))
								break;

							// The control is created as PlainText and added before its content is
							// read. Its real type comes from sdtPr afterwards.
							BlockContentControl ccl = new BlockContentControl(naj, ContentControlType.PlainText);
							this.content.Peek().Add(ccl);
							lastBlock = ccl;

							if (run.Element_withoutNS(w + sdtContent) is { } contentElement)
							{
								this.content.Push(ccl.Blocks);
								Tc tco = new Tc(this, contentElement);
								Read_child_outputs(tco);

								if (this.content.Peek() == ccl.Blocks)
									this.content.Pop();
							}

							if (run.Element_withoutNS(w + sdtPr) is { } types)
								ccl.ContentControlType = Read_sdtTypes(types, ccl.Properties);

							// add placed bookmarks
							if (new_bookmarks.Count > 0)
							{
								Paragraph paragraph_fromSdt = ccl.GetChildElements(true, ElementType.Paragraph).FirstOrDefault() as Paragraph;
								if (paragraph_fromSdt != null)
								{
									for (int i = 0; i < new_bookmarks.Count; i++)
									{
										BookmarkStart bmStart = new BookmarkStart(naj, naq[new_bookmarks[i]]);
										paragraph_fromSdt.Inlines.Insert(i, bmStart);
									}
								}

								new_bookmarks.Clear();
							}

							break;
						}
					case bm_start:
						{
							string id = DocXProperty.GetAttr<string>(run, xmlns.w, ProtocolProperty.id);
							string name = DocXProperty.GetAttr<string>(run, xmlns.w, ProtocolProperty.name);

							// A start is registered only with a non-empty id and name, and only if
							// no bookmark of that name exists. A matching end for a skipped start
							// is then ignored because naq lacks its id.
							if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(name) && naj.Bookmarks[name] == null)
							{
								naq[id] = name;
								new_bookmarks.Add(id);
							}

							break;
						}
					case bm_end:
						{
							string id = DocXProperty.GetAttr<string>(run, xmlns.w, ProtocolProperty.id);
							if (string.IsNullOrEmpty(id) || !naq.ContainsKey(id))
								break;

							// If the start is still pending, meaning no block was read since it,
							// both are discarded. Otherwise the end goes at the tail of lastBlock,
							// or of its last nested paragraph. For example, start, paragraph, end
							// puts both marks in that one paragraph.
							int index = new_bookmarks.IndexOf(id);
							if (index == -1)
							{
								// add bm_end into context: Paragraph or BlockContentControl
								if (lastBlock == null)
									break;

								BookmarkEnd bmEnd = new BookmarkEnd(naj, naq[id]);

								Paragraph paragraph_last;
								if (lastBlock is Paragraph)
									paragraph_last = (Paragraph) lastBlock;
								else
									paragraph_last = lastBlock.GetChildElements(true, ElementType.Paragraph).LastOrDefault() as Paragraph;

								if (paragraph_last == null)
									break;

								paragraph_last.Inlines.Add(bmEnd);
							}
							else
								new_bookmarks.RemoveAt(index);

							break;
						}
					case "moveFrom":
						{
							// Accepted only when nbq is set, the id attribute equals nbp and nbq
							// has the MovedFrom type. Anything else throws IOException. Resetting
							// both fields stops Read_p from joining further paragraphs to nbq.
							if (nbq == null || DocXProperty.GetAttr<int>(run, xmlns.w, ProtocolProperty.id) != nbp || nbq.RevisionType != RevisionType.MovedFrom)
								throw new IOException();
							nbq = null;
							nbp = -1;
							break;
						}
					case "moveTo":
						{
							if (nbq == null || DocXProperty.GetAttr<int>(run, xmlns.w, ProtocolProperty.id) != nbp || nbq.RevisionType != RevisionType.MovedTo)
								throw new IOException();
							nbq = null;
							nbp = -1;
							break;
						}
					case altChunk:
						{
							// Blocks of the nested document are imported only when the current
							// collection supports their element types. Pending bookmark starts are
							// not placed into them.
							DocumentCore doc = Read_altChunk(run);
							BlockCollection bc = content.Peek();
							ElementType[] types = bc.SupportedElementTypes.ToArray();

							foreach (Section section in doc.Sections)
							{
								foreach (Block block in section.Blocks.GetElements(false, types))
								{
									Block b = naj.Import(block, true);
									bc.Add(b);
									lastBlock = b;
								}
							}

							break;
						}
				}

				pr.Next_mark();
			}

			while (this.content.Count > child_count)
				this.content.Pop();
		}

		//textbox
		private void Read_child_outputs(XElement element, ShapeText parent)
		{
			// Returns without touching the parent when txbxContent is absent. Otherwise the
			// parent's existing blocks are replaced.
			element = element.Element_withoutNS(w + txbxContent);
			if (element == null)
				return;

			parent.Blocks.Clear();
			this.content.Push(parent.Blocks);

			Tc tc = new Tc(this, element);
			Read_child_outputs(tc);

			if (this.content.Peek() == parent.Blocks)
				this.content.Pop();
		}

		//headers & footers
		private HeaderFooter Read_hdrFtr(PackagePart part)
		{
			// Returns null when the part has no root. Otherwise the result is always created as
			// FooterDefault, and its blocks become the bottom of a fresh stack.
			HeaderFooter hf = null;

			using (Stream stream = part.GetStream())
			{
				XDocument doc = XDocument.Load(stream);

				if (doc.Root != null)
				{
					hf = new HeaderFooter(naj, HeaderFooterType.FooterDefault);
					this.content.Clear(); // new branch
					this.content.Push(hf.Blocks);

					Tc tc = new Tc(this, doc.Root);
					Read_child_outputs(tc);
				}
			}

			return hf;
		}

		//core.xml
		private void Read_core(XDocument xml)
		{
			// Each recognized core element maps to one built-in property, for example creator to
			// Author and description to Comments. Empty values are never stored, so they cannot
			// overwrite an earlier value.
			XElement coreroot = xml.Root;
			if (coreroot == null)
				return;

			foreach (XElement item in coreroot.Elements())
			{
				BuiltInDocumentProperty type;
				string itemName = item.Name.LocalName;

				switch (itemName)
				{
					case title: type = BuiltInDocumentProperty.Title; break;
					case creator: type = BuiltInDocumentProperty.Author; break;
					case subject: type = BuiltInDocumentProperty.Subject; break;
					case description: type = BuiltInDocumentProperty.Comments; break;
					case created: type = BuiltInDocumentProperty.DateContentCreated; break;
					case modified: type = BuiltInDocumentProperty.DateLastSaved; break;
					case category: type = BuiltInDocumentProperty.Category; break;
					case contentStatus: type = BuiltInDocumentProperty.Status; break;
					case keywords: type = BuiltInDocumentProperty.Keywords; break;
					case lastModifiedBy: type = BuiltInDocumentProperty.LastSavedBy; break;
					default:
						continue;
				}

				string value = item.Value;
				if (!string.IsNullOrEmpty(value))
					naj.Properties.BuiltIn[type] = value;
			}
		}

		//app.xml
		private void Read_app(XDocument xdoc)
		{
			XElement approot = xdoc.Root;
			if (approot == null)
				return;

			// Values are stored as the element text, so counts such as Pages stay strings.
			foreach (XElement item in approot.Elements())
			{
				BuiltInDocumentProperty type;
				string itemName = item.Name.LocalName;

				switch (itemName)
				{
					case Manager: type = BuiltInDocumentProperty.Manager; break;
					case Company: type = BuiltInDocumentProperty.Company; break;
					case HyperlinkBase: type = BuiltInDocumentProperty.HyperlinkBase; break;
					case Pages: type = BuiltInDocumentProperty.Pages; break;
					case Words: type = BuiltInDocumentProperty.Words; break;
					case Characters: type = BuiltInDocumentProperty.Characters; break;
					case CharactersWithSpaces: type = BuiltInDocumentProperty.CharactersWithSpaces; break;
					case Lines: type = BuiltInDocumentProperty.Lines; break;
					case Paragraphs: type = BuiltInDocumentProperty.Paragraphs; break;
					default: continue;
				}

				string value = item.Value;
				if (!string.IsNullOrEmpty(value))
					naj.Properties.BuiltIn[type] = value;
			}
		}

		//custom.xml
		private void Read_custom(XDocument xdoc)
		{
			XElement custroot = xdoc.Root;
			if (custroot == null)
				return;

			XNamespace vt = xmlns.vt.NamespaceName;

			CustomDocumentPropertiesDictionary dict = naj.Properties.Custom;

			// Only property elements in the root's namespace are read; a property's value is its
			// first child element.
			foreach (XElement item in custroot.Elements(custroot.Name.Namespace + property))
			{
				// A later property with the same name overwrites an earlier one through the
				// indexer.
				string name = DocXProperty.GetAttr<string>(item, ProtocolProperty.name);
				if (string.IsNullOrWhiteSpace(name))
					continue;

				XElement inner = item.Elements().FirstOrDefault();

				if (inner == null || string.IsNullOrEmpty(inner.Value))
					continue;

				switch (inner.Name.LocalName)
				{
					case cycIn: // Integer
					{
						// Integers and dates are parsed with the current culture, and floats with
						// nao. Values that fail to parse are skipped.
						if (!int.TryParse(inner.Value, out int result))
							continue;

						dict[name] = result;
						break;
					}
					case cycDe: // Float
					{
						if (!double.TryParse(inner.Value, NumberStyles.Number, nao, out double result))
							continue;

						dict[name] = result;
						break;
					}
					case dateTime: // Date
					{
						if (!DateTime.TryParse(inner.Value, out DateTime result))
							continue;

						dict[name] = result;
						break;
					}
					case "bool": // Boolean
					{
						// Only the exact texts "true" and "1" give true, so "True" is stored as
						// false.
						dict[name] = inner.Value == "true" || inner.Value == "1";
						break;
					}
					case lpwstr: // String
					{
						dict[name] = inner.Value;
						break;
					}
					default:
						continue;
				}
			}
		}
	}
}
