/*
 * Lays out RTF content from the current position up to posEnd as PDF text operators, one line at a
 * time, inside a single "BT"/"ET" text object. Each line is first measured by ParseLineCorrect on
 * scratch copies of the text format and page state with no output stream. That measurement sets
 * the alignment offset, justification spacing and line height. If the line still fits above the
 * bottom margin and footer, ParseLineCorrect runs again on the real state and writes into
 * toStream. Otherwise the text object is closed and 1 is returned, while the other exits return 2.
 * Buffered top text is wrapped in its own BT/ET pair after each ET.
 */
using System;
using sautinsoft;
using System.Collections;
using System.Windows.Forms;

namespace cyvera
{
	public partial class Parser
	{
		public int Parse (XRef xref, byte [] rtfByte, Fonts f, Colors c, Pictures img, PageProperties pp, TextFormat tf,
						int posEnd, PdfMetamorphosis.CTextStyle ts, PdfMetamorphosis.CPageStyle ps, Table tblp)
		{
			// A negative position is reset to zero and reported with 2 before anything is written.
			if(tf.posRtf < 0)
			{
				tf.posRtf = 0;
				return 2;
			}
			// On page zero at top nesting, the paragraph parameters are read again before the
			// first line.
			if(pp.curPage == 0)
				if(tf.nesting == 0)
					tf.getParamParagraph = true;
			toStream.Clear();
			tbl = new Table();
			gsIsX1LAfPw = new Table();
			tbls = new Table();
			tf.endPage = false;
			if(tf.getParamParagraph)
			{
				GetAlignmentPar(rtfByte, tf.posRtf, tf, pp, ts);
				tf.getParamParagraph = false;
			}
			// ppl and tfl are scratch state for the measuring pass, so measuring never moves the
			// real cursor; they are refreshed from pp and tf at the start of every line.
			PageProperties ppl = new PageProperties(pp);
			TextFormat tfl = new TextFormat();
			toStream.Add("BT \r");
			int result = 0;
			tf.imageWriteHeigth = true; 
			// Rows left pending in tblp by an earlier call are handed to tbl, tblp is cleared, and
			// PaintAllTable draws them before text resumes.
			if(tblp.arTrow.Count > 0)
			{
				tblp.r = 0;
				tblp.TableCopy(tbl);
				tblp.Clear();
				PaintAllTable(xref, rtfByte, f, c, img, pp, tf, posEnd, ts, ps, tblp);
			}

			while(tf.posRtf < posEnd)
			{
				bool endPage = ScanTblForEndPage(tblp);
				// When the table scan reports an end of page, the stream is closed and 1 is
				// returned before another line is measured. For nested content the resume position
				// and cursor height are stored in tblp first.
				if(tbl.c == tbl.cn)
					if(endPage)
					{
						if(tf.nesting > 0)
						{
							tblp.posStartTbl = tf.posRtf + 1;
                            tblp.bx = pp.cury;
						}
						toStream.Add(EndParagraph(tf, pp, c, toStream));
						toStream.Add("ET \r");
						if(tf.topText.len > 0 && tf.nesting == 0)
						{
							tf.topText.AddToStart("BT\r\n");
							tf.topText.Add("ET\r\n");
							toStream.Add(tf.topText);
							tf.topText.Clear();
						}
						return 1;
					}
				

				tf.maxHeigthLine = -1;
				tf.maxUpAdd = 0;
				tf.maxDnAdd = 0;

				tf.posStartLine = 0;
				
				// While the position is still inside a shape or shape group, the image height from
				// the previous line is kept as the shape height.
				if(tf.shpMaxHeigth <= 0)
				{
					if(((tf.shpPosClose > tf.posRtf) || ((tf.shpGrpPosClose > tf.posRtf))))
					{
						tf.shpMaxHeigth = tf.maxImageHeigth;	
					}
				}
				
				tf.maxImageHeigth = 0;
                tf.widthIdle = 0;

				tfl.TextFormatCopy(tf);
                ppl.PagePropertiesCopy(pp);

				// After a paragraph end, the next line is a first line and gets the indent from
				// the last arFi entry, plus the left page indent.
				if(tf.endLinePar)
				{	
					tfl.posStartLine += ((PosStruct)((ArrayList)tf.arFi)[((ArrayList)tf.arFi).Count - 1]).item;
					tfl.firstLine = eFirsLineInPage.First;	
				}
			
				tfl.posStartLine += tf.pageLi;
				
				// tbl and tbls are synchronized around the measuring pass, so the pass can change
				// table state without keeping it. Afterwards tbl gets back the r and c values that
				// tbls held before the copy.
				tbls.TableCopy(tbl);
				tbl.view12 = 1;
				result = ParseLineCorrect(xref, rtfByte, posEnd, f, c, img, ppl, tfl, null, ts, ps, tblp);
				tbl.view12 = 2;
				int rt = tbls.r; int ct = tbls.c;
				tbl.TableCopy(tbls);
				
				if(tbl.arTrow.Count >= gsIsX1LAfPw.arTrow.Count) {tbl.TableCopy(gsIsX1LAfPw);}
				tbl.r = rt; tbl.c = ct;
				
				tf.itap = tfl.itap;
				tf.nesting = tfl.nesting;

				tfl.lineSpacingAfterPar = tf.lineSpacingAfterPar;
				tf.posStartLine = 0;
				tf.spaceWidth = tfl.spaceWidth;
				// Free space is the right edge minus the right indent, minus curx, plus the idle
				// width. For example, 612 - 72 - 0 - 400 + 10 = 150. Alignment 3 offsets the line
				// by all of it, and alignment 2 halves it to 75, centering the line.
				if(tf.alignmentText == 2 || tf.alignmentText == 3)
				{
					tf.posStartLine = ppl.pageWidth - ppl.pageMarginRight - tf.pageRi - ppl.curx + tfl.widthIdle;
				}
				if(tf.alignmentText == 2)
				{
					tf.posStartLine = tf.posStartLine / 2;
				}
				// For justified lines the free space is spread over spaceWidth. For example, 60
				// points over 12 gives 5 per space. The floor of 1 prevents division by zero, and
				// the last line of a paragraph is not stretched.
				if(tf.alignmentText == 4)
				{
					tf.posStartLine = 0;
					if(tfl.spaceWidth <= 0)
					{
						tfl.spaceWidth = 1;	
					}
					if((result != 2 && (!tfl.endLinePar)))
					{
						tf.spaceWidth = ((ppl.pageWidth - ppl.pageMarginRight - tfl.pageRi - ppl.curx + tfl.widthIdle) / (float)tfl.spaceWidth);	
					}
					if(tfl.endLinePar)
					{
						tf.spaceWidth = 0;	
					}	
				}

				if(tf.endLinePar)
				{			
					tf.firstLine = eFirsLineInPage.First;
					tf.posStartLine += ((PosStruct)((ArrayList)tf.arFi)[((ArrayList)tf.arFi).Count - 1]).item;
				}
			
				tf.posStartLine += tf.pageLi;

				tf.maxUpAdd = tfl.maxUpAdd;
				tf.maxDnAdd = tfl.maxDnAdd;
				// A measured height of -1 means the pass found none, so the last font size entry
				// in arFs is used.
				if(tfl.maxHeigthLine == -1)
				{
					tf.maxHeigthLine = ((PosStruct)((ArrayList)tf.arFs)[((ArrayList)tf.arFs).Count - 1]).item;
				}
				else
				{
					tf.maxHeigthLine = tfl.maxHeigthLine;
				}
				tf.maxImageHeigth = tfl.maxImageHeigth;
				// When an image is taller than the line but by less than 10, the cursor moves by
				// the image height plus 5 instead of the line height.
				if((tf.maxImageHeigth > 0) && ((AddHeigthLine(tf) < (tf.maxImageHeigth + 10))))
				{
					pp.cury += AddHeigthLine(tf);
					pp.cury -= (5 + tf.maxImageHeigth);
				}
				if(result == 2)
				{
					// hlinesY is where the bottom of this line would land. The line is written
					// only if that is not below the bottom margin plus the footer height.
					float hlinesY = ppl.cury - ((-(tf.maxDnAdd))) - tfl.maxImageHeigth - AddHeigthLine(tf) - (tbl.pad[3] * tfl.nesting);
					if((!tfl.endPage) && (hlinesY >= (ppl.pageMarginBottom + GetFooterHeight(tf.numPageInSect, tf))))
					{
						ParseLineCorrect(xref, rtfByte, posEnd, f, c, img, pp, tf, toStream, ts, ps, tblp);
						tf.spaceWidth = 0;
						tfl.spaceWidth = 0;
						toStream.Add(EndParagraph(tf, pp, c, toStream));
						toStream.Add("ET \r");
						if(tfl.lineSpacingAfterPar > 0 && tf.endLinePar)
						{
							pp.cury -= tfl.lineSpacingAfterPar;	
						}
						if(tf.nesting > 0)
						{
							if(tf.nesting > 0)
							{
								tblp.posStartTbl = tf.posRtf + 1;
                                tblp.bx = pp.cury;
							}
							if((tf.shpPosClose <= tf.posRtf) && (tf.shpGrpPosClose <= tf.posRtf))
							{
								pp.cury -= AddHeigthLine(tf);
							}
							if(tf.nestingLastRow > tf.nesting)
							{
								pp.cury += AddHeigthLine(tf);
								tf.RowEnd = false;
							}
							if(tfl.nestingNeedAddLine)
							{
								tf.nestingNeedAddLine = false;
							}
							if(tf.topText.len > 0 && tf.nesting == 0)
							{
								tf.topText.AddToStart("BT\r\n");
								tf.topText.Add("ET\r\n");
								toStream.Add(tf.topText);
								tf.topText.Clear();
							}
							return 2;
						}
						else
						{
							if(tf.topText.len > 0 && tf.nesting == 0)
							{
								tf.topText.AddToStart("BT\r\n");
								tf.topText.Add("ET\r\n");
								toStream.Add(tf.topText);
								tf.topText.Clear();
							}
							return 2;	
						}
					}
					// The line does not fit, so the paragraph is closed and endPage is set for the
					// caller.
					toStream.Add(EndParagraph(tf, pp, c, toStream));
					if(tf.nesting > 0)
					{
						tblp.posStartTbl = tf.posRtf + 1;
                        tblp.bx = pp.cury;
					}
					tf.endPage = true;
					tf.spaceWidth = 0;
					tfl.spaceWidth = 0;
					toStream.Add("ET \r");
					if(tf.topText.len > 0 && tf.nesting == 0)
					{
						tf.topText.AddToStart("BT\r\n");
						tf.topText.Add("ET\r\n");
						toStream.Add(tf.topText);
						tf.topText.Clear();
					}
					return 1;
				}
				if(result == 1)
				{
					// Spacing before the paragraph is applied to both the real and the scratch
					// cursor, so the fit test below includes it.
					if((tf.lineSpacingBeforePar > 0) && (tf.endLinePar))
					{
						pp.cury -= tf.lineSpacingBeforePar;
						ppl.cury -= tfl.lineSpacingBeforePar;	
					}
					float hlinesY = ppl.cury - ((-(tf.maxDnAdd))) - tfl.maxImageHeigth - AddHeigthLine(tf) - (tbl.pad[3] * tfl.nesting);
					if((!tfl.endPage && hlinesY >= (ppl.pageMarginBottom + GetFooterHeight(tf.numPageInSect, tf))))
					{
						// The real pass stops at tfl.posRtf, the position where the measuring pass
						// ended, so exactly the measured line is written.
						ParseLineCorrect(xref, rtfByte, tfl.posRtf, f, c, img, pp, tf, toStream, ts, ps, tblp);	
						tf.imageWriteHeigth = false;
						tf.spaceWidth = 0;
						tfl.spaceWidth = 0;
						if(((tfl.lineSpacingAfterPar > 0) && (tf.endLinePar)) && ((tf.shpPosClose < tf.posRtf)
							&& (tf.shpGrpPosClose < tf.posRtf)))
						{
							pp.cury -= tfl.lineSpacingAfterPar;	
						}
						if((tf.shpPosClose <= tf.posRtf) && (tf.shpGrpPosClose <= tf.posRtf))
						{
							pp.cury -= AddHeigthLine(tf);
						}
						// Cell bottoms grown by this line are copied into tbls, so they survive
						// the next snapshot restore.
						for(int k=0;k<tbl.arTrow.Count;k++)
						{
							for(int q=0;q<((ArrayList)tbl.arTrow[k]).Count;q++)
							{
								((Cell)((ArrayList)((ArrayList)tbls.arTrow)[k])[q]).y2 = ((Cell)((ArrayList)((ArrayList)tbl.arTrow)[k])[q]).y2;	
							}
						}
						if(tf.RowEnd)
						{
							pp.cury += AddHeigthLine(tf);
							tf.RowEnd = false;
						}
						if(tfl.nestingNeedAddLine)
						{
							tf.nestingNeedAddLine = false;
						}
					}
					else
					{

						// When a table row is cut by the page end, only the last row is carried
						// into tblp. Its cells start just below the header of the next page, and
						// their text start is reset to the text end, so the next call resumes that
						// row.
						if(tbl.arTrow.Count > 0 && tblp.arTrow.Count == 0)
						{

							tbl.TableCopy(tblp);
							while(tblp.arTrow.Count != 1)
							{
								tblp.arTrow.RemoveAt(0);
							}
							for(int q=0;q<((ArrayList)((ArrayList)tblp.arTrow)[0]).Count;q++)
							{	
								((Cell)((ArrayList)((ArrayList)tblp.arTrow)[0])[q]).y1 = (pp.pageHeight - pp.pageMarginTop) - GetHeaderHeight(tf.numPageInSect, tf.sectNumber, tf);
								((Cell)((ArrayList)((ArrayList)tblp.arTrow)[0])[q]).btext = ((Cell)((ArrayList)((ArrayList)tblp.arTrow)[0])[q]).etext;
							}
							tblp.r = 0; tblp.c = 0;
						}
						if((tf.imageWriteHeigth && tf.nesting == 0) || (tfl.endPage && tf.nesting == 0))
						{
							ParseLineCorrect(xref, rtfByte, tfl.posRtf, f, c, img, pp, tf, toStream, ts, ps, tblp);	
						}
						toStream.Add(EndParagraph(tf, pp, c, toStream));
						if(tf.nesting > 0)
						{
							tblp.posStartTbl = tf.posRtf + 1;
                            tblp.bx = pp.cury;
						}
						tf.spaceWidth = 0;
						tfl.spaceWidth = 0;
						toStream.Add("ET \r");
						if(tf.topText.len > 0 && tf.nesting == 0)
						{
							tf.topText.AddToStart("BT\r\n");
							tf.topText.Add("ET\r\n");
							toStream.Add(tf.topText);
							tf.topText.Clear();
						}
						return 1;	
					}	
				}
			}
			// The content up to posEnd has run out, so the text object is closed and 2 is
			// returned.
			if(tf.nesting > 0)
			{
				tblp.posStartTbl = tf.posRtf + 1;
                tblp.bx = pp.cury;
			}
			toStream.Add(EndParagraph(tf, pp, c, toStream));
			toStream.Add("ET \r");
			if(tf.topText.len > 0 && tf.nesting == 0)
			{
				tf.topText.AddToStart("BT\r\n");
				tf.topText.Add("ET\r\n");
				toStream.Add(tf.topText);
				tf.topText.Clear();
			}
			return 2;
		}
        /// <summary>
        /// The output buffer and table are created once here and reused, since Parse clears them at
        /// the start of each call.
        /// </summary>
        public Parser ()
		{
			toStream = new ByteClass();
			tbl = new Table();
		}
	}
}
