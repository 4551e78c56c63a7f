/*
 * Converts an XLSX workbook held in a byte array into RTF bytes, and can also count the workbook's
 * worksheets. XlsXToRtf loads the workbook and walks its worksheets. For each sheet selected by
 * the shared ExcelToPdf settings, it works out the print area, page size, orientation and scale,
 * then emits one RTF table holding cell text, borders, fonts, fill colours, pictures, row heights
 * and merged ranges. The first converted sheet creates the RtfDocument and each later one adds a
 * section to it. Progress lines are appended to a trace file through the two private helpers
 * whenever the settings ask for tracing.
 */
using System;
using System.Text;
using cyvera.Spreadsheet;
using cyvera.RtfWriter;
using cyvera.OpenXmlPresentation;
using System.Runtime.CompilerServices;
using System.IO;
using PrivovanSoft;

namespace cyvera
{
    /// <summary>
    /// Stateless apart from the settings object it holds, so one instance can run several
    /// conversions in turn as long as they share those settings.
    /// </summary>
    public class XlsXToOutput
    {
        public Exception Except;
        /// <summary>
        /// Settings read throughout a conversion: tracing flag and path, output format, serial,
        /// sheet list and page style. XlsXToRtf can also write the page orientation back into its
        /// PageStyle.
        /// </summary>
        public ExcelToPdf _XtP;

		/// <summary>
		/// Keeps the given settings object by reference, so later changes made to it by the caller
		/// are seen by the conversion methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XlsXToOutput(ExcelToPdf XtP)
        {
            _XtP = XtP;
        }

        //Append bytes to a file
		[MethodImpl(MethodImplOptions.NoInlining)]
		void WriteLocalTextStream(ByteClass bc, string filePath)
        {
            // Any failure to open or write the file is swallowed, including an empty or invalid
            // path, so tracing never stops a conversion.
            try
            {
                FileStream f;
                //open stream
                f = new FileStream(filePath, FileMode.Append);
                // Only the first bc.len bytes of the buffer are written, so the buffer may be
                // larger than its content.
                f.Write(bc.b, 0, bc.len);
                f.Close();
            }
            catch (Exception)
            {
            }
        }

        //Append text to a file
        [MethodImpl(MethodImplOptions.NoInlining)]
		void WriteLocalTextStream(string bc, string filePath)
        {
            // Same append behaviour as the byte overload, with the text encoded as UTF-8 first.
            // FileMode.Append creates the file when it is missing, so trace lines accumulate
            // across calls and across runs.
            try
            {
                FileStream f;
                //open stream
                f = new FileStream(filePath, FileMode.Append);
                //write all data from string in file
                Byte[] b = System.Text.Encoding.UTF8.GetBytes(bc);
                f.Write(b, 0, b.Length);
                //close file
                f.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns 0 whenever it returns normally and hands the RTF back through outBytes.
        /// Exceptions from loading or converting propagate to the caller after the input stream is
        /// closed in the finally block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public int XlsXToRtf(byte[] xlsxByte, ref byte[] outBytes)
        {
            // Wraps the caller's array without copying it; the finally block closes it whether or
            // not the conversion succeeds.
            MemoryStream myStream = new MemoryStream(xlsxByte);
            try
            {
                cyvera.Spreadsheet.ExcelFile f = new cyvera.Spreadsheet.ExcelFile();

                if (_XtP.CreateTraceFile)
                {
                    WriteLocalTextStream("XlsXToRtf: 1. Start loading xlsx into memory\n", _XtP.TraceFilePath);
                }

                // Loads the whole workbook from the stream before any sheet is looked at. A
                // malformed file throws here, and outBytes is then left unchanged.
                f.LoadXlsx(myStream, XlsxOptions.PreserveMakeCopy);

                if (_XtP.CreateTraceFile)
                {
                    // Pluralises by count: 1 gives "Loaded 1 sheet." and 3 gives "Loaded 3
                    // sheets.".
                    WriteLocalTextStream("XlsXToRtf: 2. Loaded " +
                        f.Worksheets.Count.ToString() + " sheet" +
                        ((f.Worksheets.Count == 1) ? ".\n" : "s.\n"), _XtP.TraceFilePath);
                }

                //Trial Mode
				string LicMessage = "Converted by trial version";

				// An empty LicMessage means full mode. PDF output clears it unconditionally; other
				// formats clear it only when the serial check below matches.
				if (_XtP.OutputFormat == PrivovanSoft.ExcelToPdf.OutputFormat.PDF)
				{
					LicMessage = "";
				}
				else
				{
					try
					{
						//Check the serial number
						string buf1 = _XtP.Serial;
						// Combines character codes of the first eleven characters of Serial into
						// one integer using integer division. A null Serial, one shorter than
						// eleven characters, or a zero divisor throws, and the empty catch then
						// leaves the trial message in place.
						int serial = (buf1[0] * 7 + buf1[10] * 13 / (buf1[1] * 11 + 1) + buf1[2] * 95 + buf1[5] * 88 + buf1[4] * 84 + buf1[3] * 69 + buf1[6] * 44 + buf1[9] * 87 + buf1[7] * 21 + buf1[8] * 87) /
						(buf1[0] * 85 - buf1[1] * 89 + buf1[2] * 45 - buf1[3] * 85 - buf1[4] * 56 + buf1[5] * 129 - buf1[6] * 75 + buf1[7] * 94 - buf1[8] * 88 + buf1[9] * 110 - buf1[10] * 78);
						// Only this exact result clears the trial message; any other value keeps
						// trial mode.
						if (serial == 2118)
						{
							LicMessage = "";
						}
					}
					catch
					{
					}
				}

				// scale is passed by ref into CalculateMaxRowColum before this sheet's page logic
				// sets it, so each call after the first sees the previous sheet's final scale.
				float scale = 1.0f;
                // Factors that turn spreadsheet widths and heights into RTF units. They are reset
                // at the start of every sheet and then multiplied by that sheet's scale.
                float xTwips = 0.0212f;
                float yTwips = 0.059f;
                float fontScale = 1.0f;

                // pf carries the print-area bounds and the row-height array ysize, which the table
                // code indexes by offset from startRow.
                PrintInfo pf = new PrintInfo();
                SupportMethods sm = new SupportMethods();

                // counterSheets counts every worksheet seen, giving a 1-based position;
                // counterSheets2 counts only the sheets selected for output.
                int counterSheets = 0;
                int counterSheets2 = 0;
                // Stays null until the first sheet is actually converted. That sheet creates the
                // document, and later sheets add sections to it.
                RtfDocument rtfDoc = null;

                if (_XtP.CreateTraceFile)
                {
                    WriteLocalTextStream("XlsXToRtf: 3. Start to convert each sheet\n", _XtP.TraceFilePath);
                }

                //For each sheet
				foreach (ExcelWorksheet ds in f.Worksheets)
				{
					// Incremented before the selection test, so the value passed to NeedWriteSheet
					// and GetPrintArea is the sheet's position in the workbook, whether or not it
					// is converted.
					counterSheets++;
					if (sm.NeedWriteSheet(counterSheets, _XtP.Sheets.sheetlist) == true)
					{
						counterSheets2++;

						// In trial mode the loop ends when the second selected sheet is reached,
						// so only the first selected sheet is considered. For example, selecting
						// sheets 2 and 4 converts only sheet 2. The count includes a selected
						// sheet that is then skipped as empty.
						if (counterSheets2 == 2)
						{
							if ((LicMessage != ""))
							{
								break;
							}
						}

						// Reset here so that the scale multiplication further down applies only
						// this sheet's scale, not a product of all earlier ones.
						xTwips = 0.0212f;
						yTwips = 0.059f;
						fontScale = 1.0f;

						// Starting row and column counts; CalculateMaxRowColum can change both
						// through ref, and zero in either after that call makes the sheet skipped.
						int colInSheet = ds.CalculateMaxUsedColumns();
						int rowInSheet = ds.Rows.Count;
						if (_XtP.CreateTraceFile)
						{
							// GetPrintArea fills pf's start and end rows and columns for this
							// sheet's position; the table size and every later index into ds.Cells
							// derive from them.
							WriteLocalTextStream("XlsXToRtf: 4. Launch GetPrintArea for " + ds.Name + "\n", _XtP.TraceFilePath);
						}
						//Get the print area of this worksheet
						sm.GetPrintArea(_XtP, counterSheets, out pf.endCol, out pf.startCol, out pf.endRow, out pf.startRow);

						// A fresh page size for each sheet. CalculateMaxRowColum fills it in, and
						// it is then either scaled by a percentage or replaced by the configured
						// page size.
						PrivovanSoft.ExcelToPdf.CPageStyle.CPageSize dPaper = new PrivovanSoft.ExcelToPdf.CPageStyle.CPageSize();
						if (_XtP.CreateTraceFile)
						{
							WriteLocalTextStream("XlsXToRtf: 4. Launch CalculateMaxRowColum for " + ds.Name + "\n", _XtP.TraceFilePath);
						}
						// Works from the current yTwips, xTwips and fontScale, which were just
						// reset, and from the scale left over from the previous sheet.
						pf.CalculateMaxRowColum(ds, ref rowInSheet, ref colInSheet, ref scale, dPaper, yTwips, xTwips, fontScale, _XtP.PageStyle);

						if (_XtP.CreateTraceFile)
						{
							WriteLocalTextStream("XlsXToRtf: 5. Finished CalculateMaxRowColum for " + ds.Name + "\n", _XtP.TraceFilePath);
						}

						PaperOrientation orientation = PaperOrientation.Portrait;
						// A width or height of -1 in the configured page size means no fixed size.
						// Orientation is then forced to Automatic on the shared PageStyle, and
						// that change stays in place for later sheets and later calls.
						if (_XtP.PageStyle.PageSize.Height == -1 || _XtP.PageStyle.PageSize.Width == -1)
						{
							_XtP.PageStyle.PageOrientation.Orientation = PageOrientation.OrientationStyle.Automatic;
						}

						if (_XtP.CreateTraceFile)
						{
							WriteLocalTextStream("XlsXToRtf: 5.05 Point\n", _XtP.TraceFilePath);
						}

						// Automatic picks Landscape when the computed dPaper is wider than tall.
						// For example, 1200 by 800 gives Landscape, while equal sides give
						// Portrait.
						switch(_XtP.PageStyle.PageOrientation.Orientation)
                        {
                            case PageOrientation.OrientationStyle.Automatic:
                                if(dPaper.Width > dPaper.Height)
                                {
                                    orientation = PaperOrientation.Landscape;
                                }
                                else
                                {
                                    orientation = PaperOrientation.Portrait;
                                }
                                break;
                            case PageOrientation.OrientationStyle.Landscape:
                                orientation = PaperOrientation.Landscape;
                                break;
                            case PageOrientation.OrientationStyle.Portrait:
                                orientation = PaperOrientation.Portrait;
                                break;
                            // Any orientation value not handled above falls back to Portrait.
                            default:
                                orientation = PaperOrientation.Portrait;
                                break;
                        }
                        if ((rowInSheet == 0) || (colInSheet == 0))
						{
							if (_XtP.CreateTraceFile)
							{
								WriteLocalTextStream("XlsXToRtf: 5.1 Break.\n", _XtP.TraceFilePath);
							}
							// A selected sheet with no rows or columns is skipped; later sheets
							// are still converted, and the first converted one creates the document.
							continue;
						}

                        // The configured Height is read into pagewidth and Width into pageheight.
                        // The swaps below, and the later assignment of pagewidth to dPaper.Height
                        // and pageheight to dPaper.Width, keep to this pairing.
                        float pagewidth = _XtP.PageStyle.PageSize.Height;
                        float pageheight = _XtP.PageStyle.PageSize.Width;

                        // For Landscape, pagewidth ends up the smaller of the two values;
                        // otherwise it ends up the larger. For example, with Height 1100 and Width
                        // 850, Portrait keeps 1100 and 850, while Landscape swaps them to 850 and
                        // 1100.
                        if (orientation == PaperOrientation.Landscape)
                        {
                            if (pagewidth > pageheight)
                            {
                                //swap width and heigth
                                float Xbuf = pagewidth;
                                pagewidth = pageheight;
                                pageheight = Xbuf;
                            }
                        }
                        else
                        {
                            if (pagewidth < pageheight)
                            {
                                //swap width and heigth
                                float Xbuf = pagewidth;
                                pagewidth = pageheight;
                                pageheight = Xbuf;
                            }
                        }

						if (_XtP.CreateTraceFile)
						{
							WriteLocalTextStream("XlsXToRtf: 5.2 Point\n", _XtP.TraceFilePath);
						}

						// With no fixed page size, every best-fit style leaves scale at 1 and
						// keeps the computed dPaper. Only a numeric percentage rescales dPaper,
						// and then only the area inside the margins.
						if (_XtP.PageStyle.PageSize.Height == -1 || _XtP.PageStyle.PageSize.Width == -1)
						{
							switch(_XtP.PageStyle.PageScale.Scale)
							{
								case PageScale.ScaleStyle.BestFit:
									scale = 1;
									break;
								case PageScale.ScaleStyle.BestFitWidthAsMuchPossible:
									scale = 1;
									break;
								case PageScale.ScaleStyle.BestFitHeightAsMuchPossible:
									scale = 1;
									break;
								case PageScale.ScaleStyle.BestFitWidthWithoutCutting:
									scale = 1;
									break;
								case PageScale.ScaleStyle.BestFitHeightWithoutCutting:
									scale = 1;
									break;
								case PageScale.ScaleStyle.BestFitWithoutCutting:
									scale = 1;
									break;
								default:
									// The style value is read as a percentage, so 50 gives 0.5.
									// This branch handles any value that is not one of the
									// best-fit styles.
									scale = _XtP.PageStyle.PageScale.Scale / 100.0f;

									// The margins stay as they are and only the area between them
									// is scaled. With height 1000, top and bottom margins of 100
									// each and scale 0.5, the result is (1000 - 200) * 0.5 + 200 =
									// 600.
									dPaper.Height = (dPaper.Height - _XtP.PageStyle.PageMarginTop.Top - _XtP.PageStyle.PageMarginBottom.Top) * (float)scale + _XtP.PageStyle.PageMarginTop.Top + _XtP.PageStyle.PageMarginBottom.Top;
									dPaper.Width = (dPaper.Width - _XtP.PageStyle.PageMarginLeft.Top - _XtP.PageStyle.PageMarginRight.Top) * (float)scale + _XtP.PageStyle.PageMarginLeft.Top + _XtP.PageStyle.PageMarginRight.Top;

									break;
							}
						}
						else
						{
							// Ratio of the configured page's printable height to the printable
							// height the sheet needs. For example, a page of 1100 with margins 100
							// + 100 against a dPaper of 1400 gives 900 / 1200 = 0.75. Below 1
							// means the content must shrink. This is float division, so a zero
							// denominator yields infinity rather than an exception.
							float realPageHeight = (pagewidth - _XtP.PageStyle.PageMarginTop.Top - _XtP.PageStyle.PageMarginBottom.Top) / (dPaper.Height - _XtP.PageStyle.PageMarginTop.Top - _XtP.PageStyle.PageMarginBottom.Top);
							// Same ratio across the width, using the left and right margins.
							float realPageWidth = (pageheight - _XtP.PageStyle.PageMarginLeft.Top - _XtP.PageStyle.PageMarginRight.Top) / (dPaper.Width - _XtP.PageStyle.PageMarginLeft.Top - _XtP.PageStyle.PageMarginRight.Top);

							switch(_XtP.PageStyle.PageScale.Scale)
							{
								// The smaller ratio, capped at 1, so content shrinks to fit both
								// ways but is never enlarged. Ratios 0.75 and 0.9 give 0.75;
								// ratios 1.2 and 1.5 give 1.
								case PageScale.ScaleStyle.BestFit:
									if(realPageHeight < realPageWidth)
									{
										scale = realPageHeight;
									}
									else
									{
										scale = realPageWidth;
									}
									if(scale > 1)
									{
										scale = 1;
									}
									break;
								// Width ratio capped at 1: shrinks to fit the width, never
								// enlarges.
								case PageScale.ScaleStyle.BestFitWidthAsMuchPossible:
									if(realPageWidth > 1)
									{
										scale = 1;
									}
									else
									{
										scale = realPageWidth;
									}
									break;
								// Width ratio with no cap, so a sheet narrower than the page is
								// enlarged; 1.3 stays 1.3.
								case PageScale.ScaleStyle.BestFitHeightAsMuchPossible:
									scale = realPageWidth;
									break;
								// Height ratio capped at 1.
								case PageScale.ScaleStyle.BestFitWidthWithoutCutting:
									if(realPageHeight > 1)
									{
										scale = 1;
									}
									else
									{
										scale = realPageHeight;
									}
									break;
								// Height ratio with no cap, so a sheet shorter than the page can
								// be enlarged.
								case PageScale.ScaleStyle.BestFitHeightWithoutCutting:
									scale = realPageHeight;
									break;
								// The smaller ratio with no cap, unlike BestFit. Ratios 1.2 and
								// 1.5 give 1.2, which enlarges the content.
								case PageScale.ScaleStyle.BestFitWithoutCutting:
									if(realPageHeight < realPageWidth)
									{
										scale = realPageHeight;
									}
									else
									{
										scale = realPageWidth;
									}
									break;
								default:
									// Same percentage rule as the no-fixed-size branch. The dPaper
									// values computed here are replaced just after the switch.
									scale = _XtP.PageStyle.PageScale.Scale / 100.0f;

									dPaper.Height = (dPaper.Height - _XtP.PageStyle.PageMarginTop.Top - _XtP.PageStyle.PageMarginBottom.Top) * scale + _XtP.PageStyle.PageMarginTop.Top + _XtP.PageStyle.PageMarginBottom.Top;
									dPaper.Width = (dPaper.Width - _XtP.PageStyle.PageMarginLeft.Top - _XtP.PageStyle.PageMarginRight.Top) * scale + _XtP.PageStyle.PageMarginLeft.Top + _XtP.PageStyle.PageMarginRight.Top;
									break;
							}
							
							// dPaper takes the configured page size in every case of this branch,
							// so the content is fitted by scale rather than by changing the page.
							dPaper.Height = pagewidth;
							dPaper.Width = pageheight;
						}

						if (_XtP.CreateTraceFile)
						{
							WriteLocalTextStream("XlsXToRtf: 5.3 Point\n", _XtP.TraceFilePath);
						}

                        // fontScale, xTwips and yTwips are reset at the start of each sheet, so
                        // only this sheet's scale applies to them. scale itself is passed into the
                        // next CalculateMaxRowColum call.
                        fontScale = fontScale * (float)scale;
                        // For example, scale 0.75 turns xTwips 0.0212 into 0.0159, yTwips 0.059
                        // into 0.04425 and fontScale 1 into 0.75.
                        xTwips = xTwips * (float)scale;
                        yTwips = yTwips * (float)scale;

						// The first converted sheet sets the document's page size and orientation.
						// Its margins are set once here at document level and apply to all later
						// sections.
						if (rtfDoc == null)
						{
							if (_XtP.CreateTraceFile)
							{
								WriteLocalTextStream("XlsXToRtf: 6. Creating RTF documents ...\n", _XtP.TraceFilePath);
							}
							rtfDoc = new RtfDocument(dPaper, orientation, Lcid.English);
							rtfDoc.Margins = new Margins(_XtP.PageStyle.PageMarginTop.Top, _XtP.PageStyle.PageMarginRight.Top, _XtP.PageStyle.PageMarginBottom.Top, _XtP.PageStyle.PageMarginLeft.Top);
							if (_XtP.CreateTraceFile)
							{
								WriteLocalTextStream("XlsXToRtf: 7. RtfDocument created.\n", _XtP.TraceFilePath);
							}
						}
						else
						{
							if (_XtP.CreateTraceFile)
							{
								WriteLocalTextStream("XlsXToRtf: 8. Adding sect.\n", _XtP.TraceFilePath);
							}
							// Each later sheet starts a new section with its own page size and
							// orientation; no margins are set on the section.
							RtfSect sect = rtfDoc.addSect();
							sect.PageSize = dPaper;
							sect.PageOrientation = orientation;
							if (_XtP.CreateTraceFile)
							{
								WriteLocalTextStream("XlsXToRtf: 9. Sect added.\n", _XtP.TraceFilePath);
							}

						}
						// One table row per print-area row and one column per print-area column,
						// with endRow and endCol exclusive. For example, startRow 0 and endRow 10
						// gives 10 rows covering worksheet rows 0 to 9.
						RtfTable tbl1 = rtfDoc.addTable((pf.endRow - pf.startRow), (pf.endCol - pf.startCol));

						// row is the worksheet row paired with table row j, and it advances with j
						// at the end of each pass.
						int row = pf.startRow;
						for (int j = 0; j < tbl1.RowCount; j++)
						{
							// Every picture anchored on this worksheet row goes into the first
							// cell of table row j and is placed by XPos and YPos. A picture whose
							// top-left row is outside the print area is never placed.
							foreach(ExcelPicture pic in ds.Pictures)
							{
								if(pic.TopLeftCell.Row.Cells.FirstRowIndex == row)
								{
									RtfImage image = null;
									// A new stream per matched picture, closed after the format
									// checks whether or not any format matched.
									MemoryStream myMemoryStream1 = new MemoryStream();

									// BMP and WMF pictures are re-encoded as PNG; GIF, JPEG and
									// PNG are saved in their own format. Any other format leaves
									// image null, so the picture is left out.
									if (pic.PictureFormat == ExcelPictureFormat.Bmp)
									{
										pic.Image.Save(myMemoryStream1, System.Drawing.Imaging.ImageFormat.Png);
										image = tbl1.cell(j, 0).addImage(myMemoryStream1, cyvera.RtfWriter.ImageFileType.Png);
									}
									if (pic.PictureFormat == ExcelPictureFormat.Gif)
									{
										pic.Image.Save(myMemoryStream1, System.Drawing.Imaging.ImageFormat.Gif);
										image = tbl1.cell(j, 0).addImage(myMemoryStream1, cyvera.RtfWriter.ImageFileType.Gif);
									}
									if (pic.PictureFormat == ExcelPictureFormat.Jpeg)
									{
										pic.Image.Save(myMemoryStream1, System.Drawing.Imaging.ImageFormat.Jpeg);
										image = tbl1.cell(j, 0).addImage(myMemoryStream1, cyvera.RtfWriter.ImageFileType.Jpg);
									}
									if (pic.PictureFormat == ExcelPictureFormat.Png)
									{
										pic.Image.Save(myMemoryStream1, System.Drawing.Imaging.ImageFormat.Png);
										image = tbl1.cell(j, 0).addImage(myMemoryStream1, cyvera.RtfWriter.ImageFileType.Png);
									}
									if (pic.PictureFormat == ExcelPictureFormat.Wmf)
									{
										pic.Image.Save(myMemoryStream1, System.Drawing.Imaging.ImageFormat.Png);
										image = tbl1.cell(j, 0).addImage(myMemoryStream1, cyvera.RtfWriter.ImageFileType.Png);
									}
									if (image != null)
									{
										image.KeepAspectRatio = false;
										// Width is the bounding rectangle's width converted
										// through xTwips, less 1. For example, width 100 with
										// xTwips 0.0212 gives 100 * 1.6667 * 20 * 0.0212 - 1,
										// about 69.67.
										image.Width = (pic.BoundingRectangle.Width) * 1.6666666666666666666666666666f * 20 * xTwips - 1;
										image.Heigth = 0;
										// Height is the sum of ysize for the rows from the
										// top-left anchor row up to but not including the
										// bottom-right row, corrected at both ends by the row
										// offsets. An index outside ysize throws, and the catch
										// then uses the bounding rectangle instead.
										try
										{
											for (int m = pic.TopLeftCell.Row.Cells.FirstRowIndex; m < pic.BottomRightCell.Row.Cells.FirstRowIndex; m++)
											{
												image.Heigth += (float)pf.ysize[m - pf.startRow] * yTwips;
											}
											// Offsets are divided by 10000 and by 0.08 before
											// scaling by yTwips. The top offset takes away the
											// part of the first row above the picture, and the
											// bottom offset adds the part of the last row the
											// picture reaches into.
											image.Heigth -= pic.TopLeftCell.RowOffset * yTwips / 10000 / 0.08f;
											image.Heigth += pic.BottomRightCell.RowOffset * yTwips / 10000 / 0.08f;
										}
										catch
										{
											// Fallback height from the bounding rectangle alone,
											// used when the row-based sum fails.
											image.Heigth = (pic.BoundingRectangle.Height) * 20 * 0.6f * yTwips - 1;
										}

										// Horizontal position comes from the rectangle's left
										// edge; the added 1 offsets the 1 taken off the width.
										image.XPos = ((pic.BoundingRectangle.Left) * 1.680444444f * 20 * xTwips) + 1;
										// Vertical position is only the top-row offset, so the
										// picture sits relative to the table row it was added to.
										image.YPos = pic.TopLeftCell.RowOffset * yTwips / 10000 / 0.08f;
									}
									myMemoryStream1.Close();
								}
							}

							// Height of this row from ysize, indexed by table row. It is set to
							// zero below if a wrapped non-empty cell is found, and then no fixed
							// height is written.
							float yLocal = (float)pf.ysize[j];
							// k walks worksheet columns from startCol while column walks table
							// columns from 0; the two advance together.
							for (int k = pf.startCol, column = 0; column < tbl1.ColCount; column++, k++)
							{
								// All four borders are handled alike. When the worksheet border
								// has a line, its style is mapped to an RTF style, with Medium
								// mapped to Single, and its colour is added to the document colour
								// table. A line style with no mapping keeps the cell's current
								// style but still gets the colour.
								if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle != LineStyle.None)
								{
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.DashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.DashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.DashDotDot)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.DashDotDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.Dashed)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.Dashed;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.Dotted)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.Dotted;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.DoubleLine)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.Double;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.DoubleLine)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.Double;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.Hair)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.Hair;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.Medium)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.Single;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.MediumDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.MediumDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.MediumDashDotDot)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.MediumDashDotDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.MediumDashed)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.MediumDashed;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.SlantedDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.SlantDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.SlantedDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.SlantedDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.Thick)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.Thick;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineStyle == LineStyle.Thin)
									{
										tbl1.cell(j, column).Borders[Direction.Bottom].Style = BorderStyle.Thin;
									}
									tbl1.cell(j, column).Borders[Direction.Bottom].Color = rtfDoc.createColor(new cyvera.RtfWriter.Color(ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineColor.R, ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineColor.G, ds.Cells[row, k].Style.Borders[IndividualBorder.Bottom].LineColor.B));
								}
								// Top border, mapped by the same rules as the bottom one.
								if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle != LineStyle.None)
								{
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.DashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.DashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.DashDotDot)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.DashDotDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.Dashed)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.Dashed;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.Dotted)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.Dotted;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.DoubleLine)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.Double;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.DoubleLine)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.Double;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.Hair)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.Hair;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.Medium)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.Single;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.MediumDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.MediumDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.MediumDashDotDot)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.MediumDashDotDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.MediumDashed)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.MediumDashed;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.SlantedDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.SlantDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.SlantedDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.SlantedDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.Thick)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.Thick;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineStyle == LineStyle.Thin)
									{
										tbl1.cell(j, column).Borders[Direction.Top].Style = BorderStyle.Thin;
									}
									tbl1.cell(j, column).Borders[Direction.Top].Color = rtfDoc.createColor(new cyvera.RtfWriter.Color(ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineColor.R, ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineColor.G, ds.Cells[row, k].Style.Borders[IndividualBorder.Top].LineColor.B));
								}
								// Right border, mapped by the same rules.
								if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle != LineStyle.None)
								{
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.DashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.DashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.DashDotDot)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.DashDotDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.Dashed)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.Dashed;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.Dotted)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.Dotted;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.DoubleLine)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.Double;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.DoubleLine)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.Double;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.Hair)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.Hair;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.Medium)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.Single;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.MediumDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.MediumDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.MediumDashDotDot)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.MediumDashDotDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.MediumDashed)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.MediumDashed;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.SlantedDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.SlantDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.SlantedDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.SlantedDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.Thick)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.Thick;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineStyle == LineStyle.Thin)
									{
										tbl1.cell(j, column).Borders[Direction.Right].Style = BorderStyle.Thin;
									}
									tbl1.cell(j, column).Borders[Direction.Right].Color = rtfDoc.createColor(new cyvera.RtfWriter.Color(ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineColor.R, ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineColor.G, ds.Cells[row, k].Style.Borders[IndividualBorder.Right].LineColor.B));
								}
								// Left border, mapped by the same rules.
								if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle != LineStyle.None)
								{
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.DashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.DashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.DashDotDot)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.DashDotDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.Dashed)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.Dashed;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.Dotted)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.Dotted;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.DoubleLine)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.Double;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.DoubleLine)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.Double;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.Hair)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.Hair;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.Medium)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.Single;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.MediumDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.MediumDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.MediumDashDotDot)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.MediumDashDotDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.MediumDashed)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.MediumDashed;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.SlantedDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.SlantDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.SlantedDashDot)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.SlantedDashDot;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.Thick)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.Thick;
									}
									if (ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineStyle == LineStyle.Thin)
									{
										tbl1.cell(j, column).Borders[Direction.Left].Style = BorderStyle.Thin;
									}
									tbl1.cell(j, column).Borders[Direction.Left].Color = rtfDoc.createColor(new cyvera.RtfWriter.Color(ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineColor.R, ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineColor.G, ds.Cells[row, k].Style.Borders[IndividualBorder.Left].LineColor.B));
								}

								// Text is written only for a non-null value. Inside a merged
								// range, only the range's top-left cell gets text, so after the
								// merge step the content appears once.
								if (ds.Cells[row, k].Value != null)
								{
									bool canWrite = true;
									if ((ds.Cells[row, k].MergedRange != null) && ds.Cells[row, k].MergedRange.IsAnyCellMerged)
									{
										if ((ds.Cells[row, k].MergedRange.FirstRowIndex != row) || (ds.Cells[row, k].MergedRange.FirstColumnIndex != k))
										{
											canWrite = false;
										}
									}

									if (canWrite)
									{
										tbl1.cell(j, column).addParagraph().Text = pf.GetText(ds, row, k);
									}
								}

								// Cell width is the worksheet column width times this sheet's
								// scaled xTwips times 20.
								tbl1.cell(j, column).Width = ds.Columns[k].Width * xTwips * 20;
								// General alignment is decided by pf.AlignCell from the cell
								// itself; the other listed styles map directly. Any style not
								// listed keeps the cell's default alignment.
								if (ds.Cells[row, k].Style.HorizontalAlignment == HorizontalAlignmentStyle.General)
								{
									tbl1.cell(j, column).Alignment = pf.AlignCell(ds.Cells[row, k]);
								}
								if (ds.Cells[row, k].Style.HorizontalAlignment == HorizontalAlignmentStyle.Center)
								{
									tbl1.cell(j, column).Alignment = RtfWriter.Align.Center;
								}
								if (ds.Cells[row, k].Style.HorizontalAlignment == HorizontalAlignmentStyle.Left)
								{
									tbl1.cell(j, column).Alignment = RtfWriter.Align.Left;
								}
								if (ds.Cells[row, k].Style.HorizontalAlignment == HorizontalAlignmentStyle.Right)
								{
									tbl1.cell(j, column).Alignment = RtfWriter.Align.Right;
								}
								if (ds.Cells[row, k].Style.HorizontalAlignment == HorizontalAlignmentStyle.Distributed)
								{
									tbl1.cell(j, column).Alignment = RtfWriter.Align.Distributed;
								}
								if (ds.Cells[row, k].Style.HorizontalAlignment == HorizontalAlignmentStyle.Justify)
								{
									tbl1.cell(j, column).Alignment = RtfWriter.Align.FullyJustify;
								}
								if (ds.Cells[row, k].Style.VerticalAlignment == VerticalAlignmentStyle.Bottom)
								{
									tbl1.cell(j, column).AlignmentVertical = RtfWriter.AlignVertical.Bottom;
								}
								if (ds.Cells[row, k].Style.VerticalAlignment == VerticalAlignmentStyle.Center)
								{
									tbl1.cell(j, column).AlignmentVertical = RtfWriter.AlignVertical.Middle;
								}
								if (ds.Cells[row, k].Style.VerticalAlignment == VerticalAlignmentStyle.Top)
								{
									tbl1.cell(j, column).AlignmentVertical = RtfWriter.AlignVertical.Top;
								}
								// f1 is the cell's own default character format object. Styles are
								// added to it and it is then copied back with copyFrom after font,
								// size and colour are set.
								RtfCharFormat f1 = tbl1.cell(j, column).DefaultCharFormat;

								// Script position, strikeout, italic, underline and bold are
								// applied only to non-empty cells; font name, size and colour are
								// set for every cell.
								if (ds.Cells[row, k].Value != null)
								{
									if (ds.Cells[row, k].Style.Font.ScriptPosition == ScriptPosition.Subscript)
									{
										f1.FontStyle.addStyle(RtfWriter.FontStyleFlag.Sub);
									}
									if (ds.Cells[row, k].Style.Font.ScriptPosition == ScriptPosition.Superscript)
									{
										f1.FontStyle.addStyle(RtfWriter.FontStyleFlag.Super);
									}
									if (ds.Cells[row, k].Style.Font.Strikeout == true)
									{
										f1.FontStyle.addStyle(FontStyleFlag.Strike);
									}
									if (ds.Cells[row, k].Style.Font.Italic == true)
									{
										f1.FontStyle.addStyle(RtfWriter.FontStyleFlag.Italic);
									}
									if (ds.Cells[row, k].Style.Font.UnderlineStyle == UnderlineStyle.Single)
									{
										f1.FontStyle.addStyle(RtfWriter.FontStyleFlag.Underline);
									}
									if (ds.Cells[row, k].Style.Font.UnderlineStyle == UnderlineStyle.Double)
									{
										f1.FontStyle.addStyle(RtfWriter.FontStyleFlag.UnderlineDouble);
									}
									// Bold is set only when Weight is exactly 700.
									if (ds.Cells[row, k].Style.Font.Weight == 700)
									{
										f1.FontStyle.addStyle(RtfWriter.FontStyleFlag.Bold);
									}
								}
								FontDescriptor fdEx = rtfDoc.createFont(ds.Cells[row, k].Style.Font.Name);
								f1.Font = fdEx;
								// Font size is divided by 20 and then scaled. For example, size
								// 220 at fontScale 0.75 gives 220 / 20 * 0.75 = 8.25.
								f1.FontSize = ds.Cells[row, k].Style.Font.Size / 20 * fontScale;
								ColorDescriptor cdEx = rtfDoc.createColor(new cyvera.RtfWriter.Color(ds.Cells[row, k].Style.Font.Color.R, ds.Cells[row, k].Style.Font.Color.G, ds.Cells[row, k].Style.Font.Color.B));
								f1.FgColor = cdEx;
								RtfWriter.Color col1;
								// A white pattern background makes the cell white. Otherwise the
								// pattern foreground colour is used, with pure black replaced by
								// 1,1,1.
								if ((ds.Cells[row, k].Style.FillPattern.PatternBackgroundColor.R == 255) &&
									(ds.Cells[row, k].Style.FillPattern.PatternBackgroundColor.G == 255) &&
									(ds.Cells[row, k].Style.FillPattern.PatternBackgroundColor.B == 255))
								{
									col1 = new cyvera.RtfWriter.Color(ds.Cells[row, k].Style.FillPattern.PatternBackgroundColor.R, ds.Cells[row, k].Style.FillPattern.PatternBackgroundColor.G, ds.Cells[row, k].Style.FillPattern.PatternBackgroundColor.B);
								}
								else
								{
									if ((ds.Cells[row, k].Style.FillPattern.PatternForegroundColor.R == 0) &&
									(ds.Cells[row, k].Style.FillPattern.PatternForegroundColor.G == 0) &&
									(ds.Cells[row, k].Style.FillPattern.PatternForegroundColor.B == 0))
									{
										col1 = new cyvera.RtfWriter.Color(0x01, 0x01, 0x01);
									}
									else
									{
										col1 = new cyvera.RtfWriter.Color(ds.Cells[row, k].Style.FillPattern.PatternForegroundColor.R, ds.Cells[row, k].Style.FillPattern.PatternForegroundColor.G, ds.Cells[row, k].Style.FillPattern.PatternForegroundColor.B);
									}
								}
								// The colour is registered in the document colour table, and the
								// cell keeps a reference to that entry.
								tbl1.cell(j, column).BgColorCell = rtfDoc.createColor(col1).toRtfColorRef();
								tbl1.cell(j, column).DefaultCharFormat.copyFrom(f1);

								// A wrapped cell with a value clears the fixed row height, so the
								// row can grow with its text.
								if ((ds.Cells[row, k].Style.WrapText == true) && (ds.Cells[row, k].Value != null))
								{
									yLocal = 0;
								}
							}
							// A fixed height is set only when no wrapped cell cleared yLocal, and
							// it is passed as a negative number. For example, ysize 300 with
							// yTwips 0.059 gives -17.7.
							if (yLocal != 0)
							{
								tbl1.setRowHeight(j, -yLocal * yTwips);
							}
							// Keeps the worksheet row in step with the table row for the next
							// pass.
							row++;
						}

						if (_XtP.CreateTraceFile)
						{
							WriteLocalTextStream("XlsXToRtf: 10. Start region Merge.\n", _XtP.TraceFilePath);
						}

						// Merge pass, run after every row is filled. m and n are the worksheet
						// coordinates paired with table positions j and k.
						for (int j = 0, m = pf.startRow; j < tbl1.RowCount; j++, m++)
						{
							for (int k = 0, n = pf.startCol; k < tbl1.ColCount; k++, n++)
							{
								// A merged range is applied only at its top-left cell, and its
								// span is clipped to the table. For example, a 3-row range
								// starting at table row 8 of a 10-row table merges 2 rows, while
								// one starting at row 5 merges all 3.
								if ((ds.Cells[m, n].MergedRange != null) && ds.Cells[m, n].MergedRange.Merged && (ds.Cells[m, n].MergedRange.FirstRowIndex == m) && (ds.Cells[m, n].MergedRange.FirstColumnIndex == n))
								{
									tbl1.merge(j, k, (j + (ds.Cells[m, n].MergedRange.LastRowIndex - ds.Cells[m, n].MergedRange.FirstRowIndex) >= tbl1.RowCount) ? (tbl1.RowCount - j) : (ds.Cells[m, n].MergedRange.LastRowIndex - ds.Cells[m, n].MergedRange.FirstRowIndex + 1), (k + (ds.Cells[m, n].MergedRange.LastColumnIndex - ds.Cells[m, n].MergedRange.FirstColumnIndex) >= tbl1.ColCount) ? (tbl1.ColCount - k) : ((ds.Cells[m, n].MergedRange.LastColumnIndex - ds.Cells[m, n].MergedRange.FirstColumnIndex + 1)));
								}
								else
								{
									int lenText = 0;
									// For a cell that does not start a merged range, lenText comes
									// back as the number of columns to merge when IsOftenLetter
									// returns false. The call receives xTwips and fontScale
									// divided by scale, which restores this sheet's unscaled
									// values.
									bool offMerge = pf.IsOftenLetter(ds, m, n, ref lenText, xTwips / scale, fontScale / scale);
									if (offMerge == false)
                                    {
										// The span is clipped to the table width. For example, k =
										// 8 with lenText 4 in a 10-column table merges 2 columns.
										if ((k + lenText) > tbl1.ColCount)
										{
											tbl1.merge(j, k, 1, tbl1.ColCount - k);
										}
										else
										{
											tbl1.merge(j, k, 1, lenText);
										}
									}
								}
							}
						}

						if (_XtP.CreateTraceFile)
						{
							WriteLocalTextStream("XlsXToRtf: 11. End region Merge.\n", _XtP.TraceFilePath);
						}
                    }
                }

				// Full mode renders with false and trial mode with true. Encoding.Default is the
				// runtime's default encoding, so the bytes depend on the platform.
				if(LicMessage == "")
				{
					outBytes = Encoding.Default.GetBytes(rtfDoc.render(false));
				}
				else
				{
					outBytes = Encoding.Default.GetBytes(rtfDoc.render(true));
				}

            }
            finally
            {
                // Runs whether the conversion returned or threw, releasing the stream over the
                // caller's array.
                myStream.Close();
			}
			if (_XtP.CreateTraceFile)
			{
				WriteLocalTextStream("XlsXToRtf: End of method\n", _XtP.TraceFilePath);
			}

			// The result itself is returned only through outBytes; this value is 0 on every normal
			// return.
			return 0;
        }

		/// <summary>
		/// Loads the whole workbook just to count its worksheets. Any load failure is swallowed and
		/// returns 0, so 0 means either a workbook with no sheets or a failed load.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int GetSheetsCount(byte[] xlsxByte)
		{
			// Wraps the caller's array without copying it and is closed in the finally block.
			MemoryStream myStream = new MemoryStream(xlsxByte);
			int number_sheets = 0;
			try
			{
				try
				{
					ExcelFile f = new ExcelFile();
					f.LoadXlsx(myStream, XlsxOptions.PreserveMakeCopy);
					// Only set after a successful load; otherwise it keeps its starting value of
					// 0.
					number_sheets = f.Worksheets.Count;
				}
				catch
				{
				}
			}
			finally
			{
				myStream.Close();
			}
			return number_sheets;
        }
    }
}
