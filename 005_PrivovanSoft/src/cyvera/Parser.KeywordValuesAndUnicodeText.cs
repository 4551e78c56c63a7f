/*
 * Reads one RTF position at a time inside Parser and decides whether it is output text, using the
 * TextFormat cursor tf.posRtf and its flags, which every method here reads and changes.
 * ValueTriger parses a control word, acts on the converter's result, emits table cell and row
 * tags, draws a finished shape as PDF operators, and at a closing brace pops formatting stacks
 * whose groups have ended. SpacePDF, IsUnicod and SpaceHeadEndLine handle spaces and deferred
 * Unicode symbols. nBulletMark jumps to saved bullet text, and the brace branch of ValueTriger
 * jumps back afterwards. nT2Text picks a TrueType face that has the needed glyphs, and
 * ReplaseTextToUnicod maps a high byte through a code page.
 */
using System.Collections;
using System.IO;
using System;
using PdfMetamorphosis;
using ProtectionRuntime;

namespace cyvera
{
	public partial class Parser
	{
        #region INTERNAL-FUNC ReadRtf

		#region INTERNAL-FUNC ValueTriger
        
        /// <summary>
		/// value triger
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool ValueTriger(byte[] rtf, ByteClass br, ref byte[] keyWord, ref int s, 
			XRef xref, Fonts f, Colors c, Pictures pic, PageProperties pp, TextFormat tf, 
			CTextStyle ts, CPageStyle cs, Table tbl2, ref ValueTrigerResult rez)
		{
			// The guard exit returns false, the same value as the fall-through at the end.
			if (CallGuard.IsBlocked(3800)) return false;

			// parseKeyword moves tf.posRtf past the control word, so if that passes the limit s
			// the method stops at once with true.
			if(rtf[tf.posRtf] == '\\')
			{
				keyWord = parseKeyword(rtf,ref tf.posRtf, tf);				
				if(tf.posRtf > s) return true;
                
				// Matches a keyword whose bytes 1 to 3 are t, a, b and whose byte 4 passes isNum;
				// this adds tab text properties and an offset to the output and moves the word end
				// up to the cursor.
				if(keyWord[1] == 't' && keyWord[2] == 'a' && keyWord[3] == 'b' 
					&& isNum(keyWord[4]))
				{
					if (br != null)
					{
						br.Add(TabTextProperties(tf, pp, c));
						br.Add(TabOffset(tf, pp));
					}
					if (tf.kolSpaceResult == 0) tf.posEndWordRtf--;
					tf.posEndWordRtf = tf.posRtf;
					// With no space written yet, the idle width restarts from zero.
					if (!tf.spaceWrite) { tf.widthIdle = 0; }
				}

				// The converter's result picks one of the cases below, which set the write flags
				// that the check after the switch reads.
				rez = ValueTrigeFromConvertor(rtf,keyWord, xref,f,c,pic,pp,tf,ts,cs);
				
				switch(rez)
				{
					case	ValueTrigerResult.continue4:
						// change text for unicod / use the symbol "'c"
						tf.posRtf = FindTextStart(tf, tf.posRtf - 1);
						// The extra decrement leaves the cursor one byte before the text start
						// found from posRtf - 1.
						tf.posRtf --;
						tf.symbolUnicodDeleteNext = false;
						break;
					case	ValueTrigerResult.continue2:
						// write to PDF/File
						tf.symbolWrite = true;
						// Sets symbolWrite and steps the cursor past one more byte.
						tf.posRtf++;
						break;
					case	ValueTrigerResult.continue1:
						// write hex-symbol in File
						tf.symbolHexWrite = true;
						break;
					case	ValueTrigerResult.continue5:
						tf.symbolUnicod = true;
						// A valueUnicod of -1 ends the call with nothing written; otherwise text
						// properties go out once, guarded by writeProp.
						if ( tf.valueUnicod == -1) return true;
						if (!tf.writeProp)
						{
							if (br != null) br.Add(WriteTextProperties(c, pp, tf));
							tf.writeProp = true;
						}
						break;

					case	ValueTrigerResult.continue6:
						if (!tf.writeProp)
						{
							if (br != null) br.Add(WriteTextProperties(c, pp, tf));
							tf.writeProp = true;
						}
						tf.symbolUnicodDeleteNext = false;
						break;
					
					case	ValueTrigerResult.continue3:
						break;
				}
				
				// With no write flag set and view12 equal to 1, the control word has nothing to
				// output and the table handling is skipped.
				if(tf.endLine == false && tf.symbolHexWrite == false && tf.symbolWrite == false
					&& tf.symbolUnicodDeleteNext == false && tbl.view12 == 1 
					&& tf.symbolUnicod == false)
					return true;
				
				// A flag of 0 marks a table that has not opened yet; with view12 equal to 2 a cell
				// tag is put at the front of the buffer and a row tag at the end, and the flag
				// becomes -1.
				if(tbl.flag == 0)
				{
					if (tbl.view12 == 2)
					if(br != null)
					{
						int brLen = br.len;
						br.AddToStart(OpenCellTag(c, tf)); //1 тег TD - для первого столбца
						// posNumPages is shifted by the bytes just put at the front, so it keeps
						// pointing at the same content; a 5-byte tag put before a 100-byte buffer
						// adds 5.
						if (pp.curPage == -1 && tf.posNumPages != 0) tf.posNumPages += br.len - brLen;
						br.Add(OpenRowTag(c, tf, pp));        //тег TR - для первой строки
					}
					tbl.flag = -1;
				}
				if(tbl.view12 == 2)
				if(tbl.flag == 1 || tbl.flag == 2)	// внутри таблицы
					if(tbl.r >= 0 && tbl.c >= 0)
					{
						// The column index is checked against the cell count of the current row
						// before any GetCell call.
						if(br != null && tbl.c < ((ArrayList)tbl.arTrow[tbl.r]).Count )// БЕЗ ЭТОГО КРАШИТ
						{
							// An empty cell (btext equal to etext) that is not marked mrgv 1 gets
							// no content; only its bottom y is recorded and a blank separator cell
							// goes into tbl2.
							if (tbl.GetCell(tbl.r,tbl.c).btext == tbl.GetCell(tbl.r,tbl.c).etext 
								&& tbl.GetCell(tbl.r,tbl.c).mrgv != 1 )
							{
								tbl.GetCell(tbl.r,tbl.c).y2 = pp.cury;
								
								// tbl2 holds only cells of the current row, so it is cleared when
								// tbl.r moves on.
								if (tbl.r != tbl2.r) 
								{
									tbl2.Clear();
								}
								//копия строки
								if (tbl2.arTrow.Count == 0 && tbl.arTrow.Count != 0)
								{
									// The copy keeps table settings, then its rows are cut down to
									// one empty row for the separators.
									tbl.TableCopy(tbl2);
									tbl2.arTrow.Clear();
									tbl2.arTrow.Add(new ArrayList());
								}
								Cell c3 = new Cell();//добавл€ем разделитель сел
								((ArrayList)tbl2.arTrow[0]).Add(c3);//добавл€ем разделитель сел
							}
							else
							{
								// qw keeps the buffer length before the cell is put at the front,
								// so the shift of posNumPages further below covers all the bytes
								// added.
								int qw = br.len;
								br.AddToStart(WriteCell(tbl.r, tbl.c, f, c, pic, tf, pp, rtf, xref, ts, cs, tbl2));//1 тег TD
								//записываем св-ва колонки
								Cell thisCell = (Cell)((ArrayList)tbl.arTrow[tbl.r])[tbl.c];
								// Reloads formatting from just after the cell's text end, so the
								// next cell starts from that state.
								GetPropertyBeforeText(rtf,thisCell.etext+6,tf, pp, ts); 

								if (tbl.c + 1 == tbl.cn)
								{
									// On the last column, rows of tbl2 whose cells are all empty
									// are dropped before the row is dispatched.
									for (int i=0; i<tbl2.arTrow.Count; i++)//проходим по каждой строчке
									{
										bool b1 = true;
										for (int j=0; j<((ArrayList)tbl2.arTrow[i]).Count; j++)//проходим по каждой клетке в строке
										{
											Cell c2 = (Cell)((ArrayList)tbl2.arTrow[i])[j];
											if (c2.btext != c2.etext) b1 = false;
										}
										if (b1)//если все клетки строки отработаны - удал€ем строку
										{
											tbl2.arTrow.RemoveAt(i);
											// Decrementing i keeps the index on the row that slid
											// into the removed slot.
											i--;
										}
									}
									// The flag is saved because the steps after DispatchRow set it
									// to 0 or -1 to decide on new row tags, and it is restored
									// after them.
									int NflagСohranen = tbl.flag;
									DispatchRow(xref,rtf,f,c,pic,pp,tf,ts,cs);
									
									tf.posEndWordRtf = tf.posRtf;
									
									if(tbl.flag != -1)
										tbl.flag = 0;
									else
										tbl.flag = -1;

									if(tbl.flag == 0)
										if (tbl.view12 == 2)
										if(br != null)
										{
											int brLen = br.len;
											br.AddToStart(OpenCellTag(c, tf)); //2 тег TD - для последующих столбцов
											if (pp.curPage == -1 && tf.posNumPages != 0) tf.posNumPages += br.len - brLen;
											br.Add(OpenRowTag(c, tf, pp));        //тег TR - для еще не начатой строки
										}
										// The saved flag comes back here. The column goes to -1
										// further below, so the next cell keyword moves on to
										// column 0 of a fresh row.
										tbl.flag = NflagСohranen;
								}
					
								if (pp.curPage == -1 && tf.posNumPages != 0) tf.posNumPages += br.len - qw;
								//если ушли на др.страницу - запоминаем предыдущую страницу
								if (tbl.c + 1 == tbl.cn)
								{
									// ScanTblForEndPage sets endPage, but any row still left in
									// tbl2 forces endPage to true.
									tbl2.r = tbl2.arTrow.Count-1;
									bool cprSov1 = ScanTblForEndPage(tbl2);
									tf.endPage = cprSov1;
									if (tbl2.arTrow.Count > 0) 
									{
										tf.endPage = true;
									}
								}
								// While later rows remain, the finished first row is removed from
								// tbl.arTrow.
								if (tbl.c + 1 == tbl.cn && tbl.r + 1 < tbl.arTrow.Count) 
								{
									tbl.arTrow.RemoveAt(0);
								}
								if (tbl.c + 1 == tbl.cn) tbl.c = -1;
							}
						}
						// Every position inside a table with valid row and column indexes ends
						// here with true.
						return true;
					}
				
				if(tbl.flag != -1)// ≈—Ћ» таблица начата, или в процессе обработки, то обрыв на это месте
					return true;				
				if(tf.endLine == false && tf.symbolHexWrite == false && tf.symbolWrite == false
					&& tf.symbolUnicodDeleteNext == false && tf.symbolUnicod == false) 
					return true;
			}
        
			if (tbl.flag == 1 && tbl.view12 == 1 )//если таблица - ставим на паузу
				return true;
			
			// When the cursor reaches the shape's close position, a line or background is drawn by
			// closing the text object (ET), painting, and reopening it (BT).
			if(tf.shpPosClose == tf.posRtf) //закончилась рамка?
			{
				
				if(tf.shpType == eShp.Line)
				{
					if (br != null)
					{
						if (!tf.writeProp)
							br.Add(WriteTextProperties(c, pp, tf)); //текст написан до рамки
	                    
						br.Add(" ET\r"); //заканчиваем текст

						// The stroke colour comes from shpLineColor, or black when it is -1.
						if(tf.shpLineColor != -1)
						{
							string color = ColorToPdf((int)tf.shpLineColor);
							br.Add(color);							
							br.Add(" RG ");
						}
						else
							br.Add("0 0 0 RG ");

						if(tf.shpLineWidth != -1)
						{
							// The "#.00" format with the invariant culture always writes a dot as
							// separator; for example a width of 25400 gives "2.00".
							br.Add((tf.shpLineWidth / 12700).ToString("#.00", new System.Globalization.CultureInfo("")));
							br.Add(" w 1 J ");
						}
						else
							br.Add("1 w 1 J ");
						
						br.Add(tf.shpLeft.ToString("#.00", new System.Globalization.CultureInfo("")));
						br.Add(" ");
						// PDF y grows upward, so y is the page height minus the top; a top of 100
						// on an 842-high page gives 742.00.
						br.Add((pp.pageHeight - tf.shpTop).ToString("#.00", new System.Globalization.CultureInfo("")));
						br.Add(" ");
						br.Add("m ");
						br.Add(tf.shpRight.ToString("#.00", new System.Globalization.CultureInfo("")));
						br.Add(" ");
						br.Add((pp.pageHeight - tf.shpBottom).ToString("#.00", new System.Globalization.CultureInfo("")));
						br.Add(" ");
						br.Add("l S\r"); // rectangle
						
						br.Add(" BT\r");					
						if(!tf.writeProp)
						br.Add(FontProperties(xref,f,c,tf,pp,ts));
					}
				}

				if (tf.shpType == eShp.BkGround && br != null)
				{
					if (!tf.writeProp)
						br.Add(WriteTextProperties(c, pp, tf)); //текст написан до рамки

					br.Add(" ET\r"); //заканчиваем текст
					string colorFill = ColorToPdf((int) tf.shpFillColor);
					
					// The fill and stroke colours are the same, so "re B" paints the rectangle and
					// its border in one colour.
					br.Add(colorFill + " rg ");
					br.Add(colorFill + " RG \r");				
					br.Add(tf.shpLeft.ToString("#.00", new System.Globalization.CultureInfo("")));
					br.Add(" ");
					// "re" takes the lower-left corner, then the width and height; left 50, right
					// 150, top 100 and bottom 160 on an 842-high page give "50.00 682.00 100.00
					// 60.00 re B".
					br.Add((pp.pageHeight - tf.shpBottom).ToString("#.00", new System.Globalization.CultureInfo("")));
					br.Add(" ");
                    br.Add("");
					br.Add((tf.shpRight - tf.shpLeft).ToString("#.00", new System.Globalization.CultureInfo("")));
					br.Add(" ");
					br.Add((-tf.shpTop + tf.shpBottom).ToString("#.00", new System.Globalization.CultureInfo("")));
					br.Add(" ");
					br.Add("re B \r"); // rectangle
					// Resetting shpTop after drawing keeps the next shape from reusing it.
					tf.shpTop = -1;
				
					br.Add(" BT\r");					

					if (!tf.writeProp)
						br.Add(FontProperties(xref, f, c, tf, pp, ts));
				}
				// Clearing the shape type means the drawing runs once per shape.
				tf.shpType = eShp.None;
			}
        
			// end gruoup
			if(rtf[tf.posRtf] == '}'
				&& tf.symbolHexWrite == false && tf.symbolWrite == false
				&& tf.endLine == false && tf.endLinePar == false) 
			{
				// A closing brace with nothing pending ends an RTF group: every formatting stack
				// drops entries whose end position epos has been reached, and the header/footer
				// marker resets once the cursor is back before it.
				if(tf.headerFooterWrite > tf.posRtf) tf.headerFooterWrite = -1;
				if (tf.pnText > 0 && tf.pnText < tf.posRtf)
				{
					tf.pnText = 0;
					// Bullet text that nBulletMark jumped to is finished, so the cursor returns to
					// one byte before the saved paragraph end and the bullet indent and line are
					// restored.
					tf.posRtf = tf.thisBulletParEnd - 1;
					tf.thisBulletParStart = 0;
					tf.thisBulletParEnd = 0;

					RestoreBulletIndent(tf, pp);
					RestoreBulletLine(tf, pp);
				}

				// For background entries with no height yet, the height is the current y minus the
				// start y; the loop stops at the first one still open.
				for (int i=tf.arColorBkWidth.Count-1; i>= 0; i--)
				{
					if (((ColorBkStruct) tf.arColorBkWidth[i]).dposy == 0)
					{
						if (((ColorBkStruct)tf.arColorBkWidth[i]).posClose > tf.posRtf) break;
						((ColorBkStruct)tf.arColorBkWidth[i]).dposy = (float)((double)pp.cury - ((ColorBkStruct) tf.arColorBkWidth[i]).bposy);
					}
				}
				
				// Most stacks are popped only from the top and stop at the first entry still open;
				// arCaps, arV and arFs are scanned in full instead.
				for (int i=tf.arFont.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arFont[i]).epos > tf.posRtf) break;
					tf.arFont.RemoveAt(i);
				}

				for (int i=tf.arBold.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arBold[i]).epos > tf.posRtf) break;
					tf.arBold.RemoveAt(i);
				}
				
				for (int i=tf.arItalic.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arItalic[i]).epos > tf.posRtf) break;
					tf.arItalic.RemoveAt(i);
				}

				for (int i=tf.arCaps.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arCaps[i]).epos <= tf.posRtf) 
						tf.arCaps.RemoveAt(i);
				}

				for (int i=tf.arV.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arV[i]).epos <= tf.posRtf) 
						tf.arV.RemoveAt(i);
				}

				// Underline entries with item 1 are kept and become item 3, taking the colour on
				// top of arColor; other ended underline entries are removed.
				for (int i=tf.arUline.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arUline[i]).epos > tf.posRtf) break;
					if (((PosStruct) tf.arUline[i]).item == 1)
					{
						((PosStruct) tf.arUline[i]).item = 3;
						((PosStruct) tf.arUline[i]).item2 = ((PosStruct) tf.arColor[tf.arColor.Count-1]).item;
					}
					else
						tf.arUline.RemoveAt(i);
				}

				// Strike entries follow the same rule as underline but keep no colour.
				for (int i=tf.arStrike.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arStrike[i]).epos > tf.posRtf) break;
					if (((PosStruct) tf.arStrike[i]).item == 1)
						((PosStruct) tf.arStrike[i]).item = 3;
					else
						tf.arStrike.RemoveAt(i);
				}

				// Background colour entries get a width from curx minus their start x when their
				// width is still at most 1.
				for (int i=tf.arColorBk.Count-1; i>= 0; i--)
				{
					if (((ColorBkStruct) tf.arColorBk[i]).posClose > tf.posRtf) break;
					if (((ColorBkStruct) tf.arColorBk[tf.arColorBk.Count-1]).dposx <= 1)
						((ColorBkStruct) tf.arColorBk[tf.arColorBk.Count-1]).dposx 
							= (float)((double)pp.curx - ((ColorBkStruct) tf.arColorBk[tf.arColorBk.Count-1]).bposx);
				}
				for (int i=tf.arColorBk2.Count-1; i>= 0; i--)
				{
					if (((ColorBkStruct) tf.arColorBk2[i]).posClose > tf.posRtf) break;
					if (((ColorBkStruct) tf.arColorBk2[tf.arColorBk2.Count-1]).dposx <= 1)
						((ColorBkStruct) tf.arColorBk2[tf.arColorBk2.Count-1]).dposx 
							= (float)((double)pp.curx - ((ColorBkStruct) tf.arColorBk2[tf.arColorBk2.Count-1]).bposx);
				}
				for (int i=tf.arColor.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arColor[i]).epos > tf.posRtf) break;
					tf.arColor.RemoveAt(i);
				}

				for (int i=tf.arFi.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arFi[i]).epos > tf.posRtf) break;
					tf.arFi.RemoveAt(i);
				}

				// Shape group bounds go back to -1 once the group has closed.
				if (tf.shpGrpPosClose != -1 && tf.shpGrpPosClose <= tf.posRtf)
				{
					tf.shpGrpPosClose = -1;
					tf.shpGrpLeft = -1;
					tf.shpGrpTop = -1;
					tf.shpGrpRight = -1;
					tf.shpGrpBottom = -1;
				}

				//закончилась рамка?
				if (tf.shpPosClose != -1 && tf.shpPosClose <= tf.posRtf)
				{
					tf.shpPosClose = -1;
					tf.shpLeft = 0;
					tf.shpTop = 0;
					tf.shpRight = 0;
					tf.shpBottom = 0;
					tf.shpwr = 3;
				}

				if (tf.shpRslt != -1 && tf.shpRslt <= tf.posRtf) tf.shpRslt = -1;

				for (int i=tf.arFs.Count-1; i>= 0; i--)
				{			
					if (((PosStruct) tf.arFs[i]).epos <= tf.posRtf)
						tf.arFs.RemoveAt(i);
				}

				for (int i=tf.arUpDn.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arUpDn[i]).epos > tf.posRtf) break;
					tf.arUpDn.RemoveAt(i);
				}

				for (int i=tf.arExpnd.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arExpnd[i]).epos > tf.posRtf) break;
					tf.arExpnd.RemoveAt(i);
				}
				for (int i=tf.arSuperSub.Count-1; i>= 0; i--)
				{
					if (((PosStruct) tf.arSuperSub[i]).epos > tf.posRtf) break;
					tf.arSuperSub.RemoveAt(i);
				}

				// A link whose group closes exactly here gets its end x, its end y from the line
				// height, and an image height when one was recorded.
				for (int i=tf.arUrlAddres.Count-1; i>= 0; i--)
				{
					if (((UrlStruct) tf.arUrlAddres[i]).posClose != tf.posRtf) break;
					((UrlStruct) tf.arUrlAddres[tf.arUrlAddres.Count-1]).eposx = pp.curx;
					((UrlStruct) tf.arUrlAddres[tf.arUrlAddres.Count-1]).eposy = tf.maxHeigthLine;
					if (tf.maxImageHeigth > 0) 
						((UrlStruct) tf.arUrlAddres[tf.arUrlAddres.Count-1]).yImg = tf.maxImageHeigth;
				}

				// Properties still pending are written once at the group end, so later text starts
				// with them in place.
				if(!tf.writeProp)
				{
					if (br != null)
					{
						br.Add(WriteTextProperties(c, pp, tf));
					}
					tf.writeProp = true;
				}
					
				return true;
			}
        
			// The single-pass loop only lets break leave the block.
			for (int i=0; i<=0; i++) //чтоб позволить использовать break
			{
				// While the top arV entry has item 0 and is still open, the position is skipped;
				// once it has closed, every closed entry is removed and checking goes on.
				if(((PosStruct) tf.arV[tf.arV.Count-1]).item == 0) 
				{
					// ≈—Ћ» вложенные в текст скобки ( (font ....) ) - то ищем конец 
					if (((PosStruct) tf.arV[tf.arV.Count-1]).epos <= tf.posRtf) 
					{
						for (int j=tf.arV.Count-1; j>= 0; j--)
						{
							if (((PosStruct) tf.arV[j]).epos <= tf.posRtf) 
								tf.arV.RemoveAt(j);
						}
						break;
					}
					else return true;
				}
			} //здесь заканчиваем использовать break

			// Line breaks and NUL bytes are skipped unless a line end is pending.
			if (rtf[tf.posRtf] == '\r' || rtf[tf.posRtf] == '\n' || rtf[tf.posRtf] == '\n' || rtf[tf.posRtf] == '\0')
			{
				if (!tf.endLine) return true;
			}

			// Braces are skipped unless a symbol or line end is being written.
			if (!tf.symbolWrite && !tf.endLine)
			{
				if (rtf[tf.posRtf] == '{' || rtf[tf.posRtf] == '}') 
					return true;
			}

			// False is returned only when the position passes every check above.
			return false;
		}
		#endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SpacePDF(XRef xref, byte[] rtf, TextFormat tf, PageProperties pp, ByteClass br, Fonts f,  Colors c, byte[] keyWord )
		{
			if (CallGuard.IsBlocked(3804)) return;

			// A space is either a literal space byte or a keyword whose bytes 2 and 3 read as hex
			// 20, which ReadHex gives as 32.
			if(rtf[tf.posRtf] == ' ' || ReadHex(keyWord,2,2) == (int)' ')
			{
				if (!tf.endLine)
				{
					// With no buffer only spaces are counted, and kolSpace2 keeps the count seen
					// when the first space of a run came.
					if (br == null)
					{
						if (!tf.spaceWrite)
						{
							tf.spaceWrite = true;
							tf.kolSpace2 = tf.kolSpace;
						}
						tf.kolSpace++;
					}
					else
					{
						// Alignment 4 moves curx on by spaceWidth when that width is not negative.
						if (tf.alignmentText == 4)
						{
							if (tf.spaceWidth >= 0)
								pp.curx += tf.spaceWidth;
						}
						if (!tf.writeProp)
						{
							br.Add(SpaceProperties(xref, f, c, tf, pp));
							// A footnote records the buffer position six bytes before the end,
							// which is taken after the space properties are added.
							if (tf.FootnoteWrite) ((FootNote)tf.arFootnote[tf.arFootnote.Count-1]).arPos.Add(br.len-6);
						}
					}
				}
			}
		}
		#region INTERNAL-FUNC IsUnicod
		/// <summary>
		/// Function IsUnicod
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool IsUnicod(TextFormat tf)
		{
			if (CallGuard.IsBlocked(3808)) return false;

			// The deferred-Unicode flag is consumed here, so it triggers once; true is returned
			// only when it was set.
			if(tf.symbolUnicodDeleteNext)
			{
				tf.symbolUnicodDeleteNext = false;

				if (tf.symbolHexWrite)
				{
					if (
						tf.fCharSet == 128 || tf.fCharSet == 129 || 
						tf.fCharSet == 130 || tf.fCharSet == 136 || 
						tf.fCharSet == 163 || tf.fCharSet == 178 ||
						tf.fCharSet == 134 || tf.fCharSet == 134)
					{
						// For the listed charset numbers with a hex symbol pending, the cursor
						// skips four more bytes.
						tf.posRtf += 4;
					}
				}
				tf.symbolHexWrite = false;
				return true;
			}

			return false;
		}
		#endregion


		#region INTERNAL-FUNC SpaceHeadEndLine
		/// <summary>
		/// Function SpaceHeadEndLine
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool SpaceHeadEndLine(byte[] rtf, TextFormat tf)
		{
			// A space while deleteSpaceBeginLine is 0 is dropped by clearing symbolWrite.
			if (rtf[tf.posRtf] == ' ' && tf.deleteSpaceBeginLine == 0)
			{
				tf.symbolWrite = false;
				
				return true;
			}
			
			// The first non-space outside a line end sets the flag to 1, so later spaces on the
			// line are kept.
			if(rtf[tf.posRtf] != ' ' && tf.endLine == false && tf.endLinePar == false)
				tf.deleteSpaceBeginLine = 1;
			
			return false;
		}
		#endregion


		#region INTERNAL-FUNC nBulletMark
		/// <summary>
		/// Function nBulletMark
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void nBulletMark(byte[] rtf, TextFormat tf, PageProperties pp, CTextStyle ts)
		{
			// The current position becomes the bullet paragraph end, and the cursor jumps to the
			// saved start; the brace handling in ValueTriger jumps back once pnText has been
			// passed.
			if (tf.thisBulletParStart != 0)
			{
				tf.thisBulletParEnd = tf.posRtf;
				tf.posRtf = tf.thisBulletParStart;
				tf.thisBulletParStart = 0;

				tf.pnText = FindTextStart(tf, tf.posRtf);
				GetPropertyBeforeText(rtf,tf.pnText,tf,pp, ts);
			}
		}
		#endregion


		#region INTERNAL-FUNC nAddUrl
		/// <summary>
		/// Function nAddUrl
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void nAddUrl(TextFormat tf, PageProperties pp)
		{
			if (CallGuard.IsBlocked(3812)) return;
			// When the last link already has an end x and its group has not closed, a new entry
			// with the same address and close position starts at the current x and y.
			if (((UrlStruct) tf.arUrlAddres[tf.arUrlAddres.Count-1]).eposx != 0 
				&& ((UrlStruct) tf.arUrlAddres[tf.arUrlAddres.Count-1]).posClose > tf.posRtf) //не закончилась?
			{
				UrlStruct urlST1 = new UrlStruct(((UrlStruct) tf.arUrlAddres[tf.arUrlAddres.Count-1]).UrlAddres, pp.curx, 0, pp.cury, 0, 0, ((UrlStruct) tf.arUrlAddres[tf.arUrlAddres.Count-1]).posClose);
				tf.arUrlAddres.Add(urlST1);
			}
		}
		#endregion


		#region INTERNAL-FUNC nT2Text
		/// <summary>
		/// Function nT2Text
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void nT2Text(XRef xref, ref int[] arKeyForRtf, ref FontOne fo, ref Fonts ff, ref CTextStyle ts, ref TextFormat tf)
		{
			if (CallGuard.IsBlocked(3816)) return;

			int j = 0;
			// First pass: faces whose bold and italic match the font are tried in order.
			for (j=0; j<fo.arFontTtf.Count; j++) //с соответствующими св-вами
			{	
				TrueType.TtfFont eb2 = (TrueType.TtfFont) fo.arFontTtf[j];
				if (eb2.IsBold == fo.fsBold && eb2.IsItalic == fo.fsItalic)
				{
					// A face must have glyphs for the third value of every HTKeys entry; the first
					// missing one leaves arKeyForRtf null and rejects the face, while an empty
					// HTKeys passes.
					foreach (DictionaryEntry d in fo.HTKeys)
					{
						arKeyForRtf = eb2.GetGlyphKeys(((int[]) d.Value)[2]);
						if (arKeyForRtf == null)
							break;
					}
					if (arKeyForRtf != null || fo.HTKeys.Count <= 0)
					{
						// The face must also have a glyph for valueUnicod; the first face that
						// does becomes current, and its PDF name is rebuilt from the xref item
						// count, the face name and the RTF name with spaces removed.
						arKeyForRtf = eb2.GetGlyphKeys(tf.valueUnicod);
						if (arKeyForRtf != null)
						{
							fo.currentFontTtf = j;
							fo.ttfFont = eb2;
							fo.fnamePdf.Clear();
							fo.fnamePdf.AddToStart("SSUNIC" + xref.Items.Count + "+" + eb2.FontName 
								+ "(" + fo.fnameRtf.ByteToString().Replace(" ","") + ")");//отделяем от имени "ссзы"
							return;
						}
					}
				}
			}
            // Second pass: faces with a different style get the same glyph test; the first match
            // becomes current but the PDF name is left as it was.
            TrueType.TtfFont eb; 
			//с любыми св-вами
			for (j=0; j<fo.arFontTtf.Count; j++)
			{
				eb = (TrueType.TtfFont) fo.arFontTtf[j];
				if (eb.IsBold != fo.fsBold || eb.IsItalic != fo.fsItalic)
				{
					foreach (DictionaryEntry d in fo.HTKeys)
					{
						arKeyForRtf = eb.GetGlyphKeys(((int[]) d.Value)[2]);
						if (arKeyForRtf == null)
							break;
					}
					if (arKeyForRtf != null || fo.HTKeys.Count <= 0)
					{
						arKeyForRtf = eb.GetGlyphKeys(tf.valueUnicod);
						if (arKeyForRtf != null)
						{
							fo.currentFontTtf = j;
							fo.ttfFont = eb;
							break;
						}
					}
				}
			}
		}
		#endregion
	
		#endregion
		
		
		#region INTERNAL-FUNC Replase Text To Unicod
        
		/// <summary>
		/// Replase Symbol To Unicod
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ReplaseTextToUnicod(XRef xref, Fonts f, Colors c, TextFormat tf, PageProperties pp, 
			CTextStyle ts, byte[] rtfByte, ByteClass newLine, byte[] keyWord)
		{
			if (CallGuard.IsBlocked(3820))
			{			
				// Nothing is done while another symbol or a line end is pending.
				if (tf.symbolHexWrite || tf.symbolUnicod || tf.symbolUnicodDeleteNext || tf.symbolWrite || tf.endLine || tf.endLinePar)
					return;

				// Bytes below 128 are left as they are.
				if (rtfByte[tf.posRtf] < 128)
					return;

				int symbolUncode = rtfByte[tf.posRtf];

				// The byte is put into a one-character string for ConvertEncoding.
				string oneByte = "";
				oneByte += (char) symbolUncode;

				// Only the listed charset numbers continue; charset 2 passes but has no case
				// below, so its byte stays unconverted.
				if (tf.fCharSet != 0 && tf.fCharSet != 2 && tf.fCharSet != 161 && tf.fCharSet != 162
					&& tf.fCharSet != 177 && tf.fCharSet != 178 && tf.fCharSet != 179 && tf.fCharSet != 180
					&& tf.fCharSet != 181 && tf.fCharSet != 186 && tf.fCharSet != 204 && tf.fCharSet != 222
					&& tf.fCharSet != 238)
					return;

				// символ односимвольный и fCharSet не 2
				switch (tf.fCharSet)
				{
					//https://msdn.microsoft.com/en-us/library/cc194829.aspx
					// ("windows-1252",1252)		=	"Latin" (Western European languages).
					// ("windows-1253",1253)		=	Greek.
					// ("windows-1254",1254)		=	Turkish.
					// ("windows-1256",1256)		=	Arabic
					// ("windows-1257",1257)		=	Baltic.
					// ("windows-1250"),1250		=	"Latin 2" (Central Europe).
					// ("windows-1251",1251)		=	Cyrillic.
					// ("Windows-874)",874)			=	Thai.

					case 0:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1252), System.Text.Encoding.Unicode);
						break;
					case 161:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1253), System.Text.Encoding.Unicode);
						break;
					case 162:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1254), System.Text.Encoding.Unicode);
						break;
					case 177:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1255), System.Text.Encoding.Unicode);
						break;
					case 178:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1256), System.Text.Encoding.Unicode);
						break;
					case 179:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1256), System.Text.Encoding.Unicode);
						break;
					case 180:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1256), System.Text.Encoding.Unicode);
						break;
					case 181:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1255), System.Text.Encoding.Unicode);
						break;
					case 186:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1257), System.Text.Encoding.Unicode);
						break;
					case 204:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1251), System.Text.Encoding.Unicode);
						break;
					case 222:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(874), System.Text.Encoding.Unicode);
						break;
					case 238:
						oneByte = ConvertEncoding(oneByte, System.Text.Encoding.GetEncoding(1250), System.Text.Encoding.Unicode);
						break;
				}

				// The first character of the result becomes valueUnicod, which nT2Text then needs
				// a glyph for.
				tf.valueUnicod = oneByte[0];

				tf.symbolUnicodDeleteNext = false;
				// The cursor steps back one byte and the flags change from hex write to Unicode
				// write.
				tf.posRtf--;
				tf.symbolHexWrite = false;
				tf.symbolUnicod = true;
				tf.unicodeWrite = 1;
				if (!tf.writeProp)
				{
					if (newLine != null) newLine.Add(WriteTextProperties(c, pp, tf));
					tf.writeProp = true;
				}

				// The PDF font name is taken from the font GetFontByNum returns for the current
				// state.
				tf.fontNamePdf = ((FontOne) f.GetFontByNum(xref, tf, ts)).fnamePdf;
			}
		}
		#endregion
	}
}
