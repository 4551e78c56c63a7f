/*
 * Converts an RTF byte buffer into the page tree of a PDF document. It maps the RTF group
 * structure, reads document and section settings, lays the text out page by page, and writes the
 * page list. The constructor sets up shared state. PageManager then runs FillHeaderFooter once and
 * PageCreate once per page, fills header and footer placeholders, and writes resources. WriteKids
 * and WriteCount emit the page references and the page count. Bracket positions, section counters
 * and header/footer entries live in one TextFormat, and page geometry lives in one PageProperties;
 * both are handed to every Page and parser, so the order of calls matters.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Globalization;
using Deflate;

namespace cyvera
{
    public class Pages : CustomObject
    {
		/// <summary>
		/// Page objects in document order. PageManager fills this list, WriteKids and WriteCount
		/// read it, and the footer substitution pass in PageManager indexes it by page number.
		/// </summary>
		ArrayList   arPages;
		/// <summary>
		/// Live page settings shared by all pages: size, margins, cursor position and curPage, plus
		/// the per-section lists of margins and sizes that FillHeaderFooter fills and
		/// NeedPageProperties reads back.
		/// </summary>
		PageProperties			pp;
		/// <summary>
		/// Parsing state shared by every step: brace position lists, section and page-in-section
		/// counters, one HeaderFooter entry per section, per-page header/footer bytes, footnotes
		/// and link entries.
		/// </summary>
		TextFormat				tf;
		/// <summary>
		/// The font, colour and picture tables are handed to the document parse, the header and
		/// footer parses and every page, and are written out at the end of PageManager.
		/// </summary>
		Fonts					fts;
		Colors					cls;
		Pictures				pcts;
		Resources				res;
		/// <summary>
		/// A single Table instance that is passed to every page's LaunchParser call, so any state
		/// it holds carries from one page to the next.
		/// </summary>
		Table					arTable;	
		/// <summary>
		/// Creates an empty page list and fresh shared state, with the caller's page style seeding
		/// the page properties. The dictionary gets /Type /Pages here; /Kids and /Count are
		/// appended later by WriteKids and WriteCount.
		/// </summary>
		public Pages(XRef xref, PdfMetamorphosis.CPageStyle ps)
			: base( xref )
		{
			arPages = new ArrayList();
			pp = new PageProperties(ps);
			tf = new TextFormat();
			fts = new Fonts(xref);
			cls = new Colors();
			pcts = new Pictures(xref);
			res = new Resources(xref);
			arTable = new Table();
			s.Add("/Type /Pages\r");
			type = ObjectType.Pages;
		}

		// Процедура заполняет массив arPosOpenBrackets позициями '{' и arPosCloseBrackets позициями '}'. 
		// Процедура возвращает позицию последней фигурной скобки

		// При обнаружении префикса '\' цикл следующей позицией будет +2
		int FillInArray(byte[] arByte, TextFormat tf)
		{
			// Builds parallel open and close position lists for every brace group, from byte 0 to
			// the brace that balances it, and returns that closing position. Index 0 is a sentinel
			// for the '{' at byte 0, so the open count i starts at 1 and the scan starts at byte
			// 1. A close is stored at the same index as its matching open. For '{a{b}c}' the lists
			// end as opens [0,2] and closes [6,4], and 6 is returned.
			int i, cntBracketClose, i2;
			tf.arPosOpenBrackets.Clear();
			tf.arPosCloseBrackets.Clear();

			tf.arPosOpenBrackets.Add(0);
			tf.arPosCloseBrackets.Add(0);

			i = 1;
			cntBracketClose = 0;
			i2 = 0;
			// правка для майкрософтовских строк "{sYmBol {\f2\'b71}}"
			while (i != cntBracketClose)
			{
				i2++;
				if (i2 >= arByte.Length)
					break;
				// A backslash escapes the next byte, so '\{' and '\}' are not counted as group
				// braces.
				if (arByte[i2] == (byte)'\\')
				{
					i2++;
					continue;
				}
				if (arByte[i2] == (byte)'}')
				{
					cntBracketClose++;
					// i - cntBracketClose is the number of groups still open after this brace.
					// ArPosClIndex turns that into the innermost unfilled slot, which is the open
					// this brace closes.
					tf.arPosCloseBrackets[ArPosClIndex(i - cntBracketClose, tf)] = i2;
				}
				else
					if (arByte[i2] == (byte)'{')
					{
						tf.arPosOpenBrackets.Add(i2);
						// A zero placeholder keeps the close list aligned with the open list until
						// the matching '}' fills it in.
						tf.arPosCloseBrackets.Add(0);
						i++;
					}
			}
			return i2;
		}

		// по открывающей скобке ищем парную ей закрывающую, т.к. в списке могут быть пропуски, т.к. в средине скобки есть слово объекта типа {objclass word}
		// методом издаания скобок пробираемся в глубь массива и ищем парный ключ
		int FindPairBracket(TextFormat tf, int posOpenBrack)
		{
			// Returns the closing brace of the innermost group that starts before posOpenBrack and
			// ends after it, or 0 when no group does. Walking down from the last open, entries at
			// or after the position are skipped, and earlier sibling groups that closed before the
			// position are passed over. Callers pass the backslash right after a '{', so the group
			// that brace opens is found. With opens [0,2] and closes [6,4], position 3 gives 4 and
			// position 1 gives 6.
			int i;

			for (i = tf.arPosOpenBrackets.Count - 1; i >= 0; i--)
			{
				if ((int)tf.arPosOpenBrackets[i] >= posOpenBrack)
					continue;
				do
				{
					if ((int)tf.arPosCloseBrackets[i] > posOpenBrack)
						return (int)tf.arPosCloseBrackets[i];
					i--;
				} while (i >= 0);
				break;
			}
			// i is -1 only when the downward walk ran out of entries without finding an enclosing
			// group.
			if (i == -1)
				return 0;
			return (int)tf.arPosCloseBrackets[i];
		}

		/// <summary>
		/// Returns the index of the (n+1)-th zero entry in the close list, counting from the start,
		/// where n is the argument and zero entries are opens not yet closed. With closes [0,0], n
		/// = 1 gives index 1 and n = 0 gives index 0.
		/// </summary>
		int ArPosClIndex(int cntBracketClose, TextFormat tf)
		{
			for (int i = 0; i < tf.arPosCloseBrackets.Count; i++)
			{
				if ((int)tf.arPosCloseBrackets[i] == 0)
				{
					cntBracketClose--;
				}
				if (cntBracketClose == -1)
					return i;
			}
			return 0;	// сюда мы никогда не попадем	
		}
 
		// анализирует строку на целостность ключевого слова {objclass строка с пробелами}
		ByteClass CntCheakByteObjClass(byte[] arByte, ref int i)
		{
			// Copies the control word that starts at arByte[i], backslash included, and moves i
			// back onto its last copied byte so the caller's own increment reaches the delimiter.
			// Copying stops before a brace, backslash, CR or LF once two bytes are in. It also
			// stops after a space has been copied, at 24 bytes, at four bytes for a hex escape, or
			// after two bytes when the second is a brace or backslash. For '\s12\b' it returns
			// '\s12' and leaves i on the '2'.
			ByteClass arBy;
			bool fl;
			int		i2;
			int		progr;

			// The limit check fires once i2 reaches progr - 1, so at most 24 bytes are kept.
			progr = 25;	
			arBy = new ByteClass();
			fl = false;

			for (i2 = 0; i < arByte.Length; i2++, i++)
			{
				if(i2 > 1 && ( arByte[i] == '{' || arByte[i] == '}' || arByte[i] == '\\' || arByte[i] == '\n' || arByte[i] == '\r' ||i2 >= progr-1 )
												||  fl == true || (arBy.b[1] == '\'' && i2 == 4))
				break;

				arBy.Add(arByte[i]);

				// The space is kept as part of the word; fl makes the next pass break before
				// anything else is added.
				if( arByte[i] == ' ' && i2 > 1)
					fl = true;

				// Escaped symbols such as '\{', '\}' and '\\' are exactly two bytes long. Here i
				// has not been advanced past the second byte, so the final i - 1 leaves it on the
				// backslash.
				if(i2 == 1 && arByte[i]=='{' || i2 == 1 && arByte[i]=='}' || i2 == 1 && arByte[i]=='\\')
					break;
			}
			// Steps back one so the caller's increment does not skip the byte that ended the word.
			i = i - 1;
			return arBy;
		}

		/// <summary>
		/// Drives one whole conversion. It finds the outer group, prepares watermark images, reads
		/// settings and headers, creates pages until PageCreate stops, fills per-page placeholders,
		/// and writes font and picture resources. rtfByte is passed by reference because the style
		/// expansion in FillHeaderFooter can replace it with a longer array. WriteKids has to run
		/// after this method, because it reads the page list built here and appends to the page
		/// streams filled here.
		/// </summary>
		public void PageManager(XRef xref, ref byte[] rtfByte, PdfMetamorphosis.CTextStyle ts, PdfMetamorphosis.CPageStyle ps,string note)
		{

			// начнем с чтения параметров секций

			int			sizeArByte;
			sizeArByte = rtfByte.Length;	// общий размер страниц
			// FindPairBracket only reads the lists that FillInArray fills, so FillInArray must run
			// first.
			FillInArray(rtfByte, tf);
			// Position 1 lies inside the group opened at byte 0, so this gives the brace that
			// closes the whole document; page parsing stops there.
			sizeArByte = FindPairBracket(tf, 1);

			try
			{
				// Each watermark image is redrawn once, lightened toward white, and registered as
				// a picture. Watermarks without an image are removed, so the list keeps only
				// entries that got a picture, in the order their pictures were added; StrWaterMark
				// builds each image name from this index. An exception here is swallowed, and any
				// watermarks not yet handled are skipped.
				if (ps.WaterMarks.Count != 0)
				{
					for (int i = 0; i < ps.WaterMarks.Count; i++)
					{
						if (((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Img != null)
						{
							ImageAttributes imgAtr = new ImageAttributes();
							ColorMap[] colorMap = new ColorMap[1];
							colorMap[0] = new ColorMap();

							// Fully transparent black pixels become white before the colour matrix
							// is applied.
							colorMap[0].OldColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
							colorMap[0].NewColor = System.Drawing.Color.White;
							imgAtr.SetRemapTable(colorMap, ColorAdjustType.Bitmap);

							// Transparency is a percentage, and 0 leaves the factor at 1, which
							// means no change. With Transparency 40 the factor is 0.4 and the
							// shift 0.6, so each colour channel becomes 0.4·c + 0.6: black turns
							// to a 0.6 grey and white stays white. The alpha row of the matrix is
							// left at identity.
							float transparency = 1;
							if (((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Transparency != 0f)
								transparency = ((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Transparency / 100f;  
							float shift = 1f - transparency;

							//Create a color matrix object  
							float[][] colorMatrixElements = { 
						   new float[] {transparency,  0,  0,  0, 0}, 
						   new float[] {0, transparency, 0,  0, 0}, 
						   new float[] {0,  0,  transparency, 0, 0}, 
						   new float[] {0,  0,  0,  1, 0}, 
						   new float[] {shift, shift, shift, 0, 0} }; 

							ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);  
							//Set the color matrix of the ImageAttributes object  
							imgAtr.SetGamma(1, ColorAdjustType.Bitmap); 
							imgAtr.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);  

							// The lightened copy goes into a new bitmap of the source's own size,
							// so the original image object is only read.
							Bitmap img = new Bitmap(((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Img.Width, ((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Img.Height); 
							Graphics gr = Graphics.FromImage(img);

							gr.DrawImage(((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Img,
								new Rectangle(0, 0, img.Width, img.Height),
								0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgAtr);

							pcts.AddPicture(xref, img, ((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Img.Width, ((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Img.Height);

							// When no display size is set, the image's pixel size is used.
							// StrWaterMark takes these values as the drawn width and height.
							if (((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).ImgWidth == 0)
								((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).ImgWidth = ((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Img.Width;
							if (((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).ImgHeight == 0)
								((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).ImgHeight = ((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).Img.Height;

						}
						else
						{
							// RemoveAt shifts later entries down, so i steps back to avoid
							// skipping the next watermark.
							ps.WaterMarks.RemoveAt(i);
							i--;
						}
					}
				}
			}
			catch { }
			// Must run before any page is created. It fills section settings, fonts, colours and
			// the HeaderFooter entries that PageCreate and StrInHF read. It can grow rtfByte and
			// sizeArByte, and it resets curPage and the section counters to 0.
			FillHeaderFooter(xref,ref rtfByte, fts, cls,  ref sizeArByte, ts, ps);

			int rr = 0;

			// PageCreate returns the parser's status. Both 0 and 1 mean another page follows, and
			// any other value ends the loop.
			while (rr == 0)
			{
				rr = PageCreate(xref, rtfByte, sizeArByte, ts, ps, note); 
				if (rr == 1)
					rr = 0;
			}

			// разбираемся с header и footer, которые не были распознаны из-за того, что нет инфы о кол-ве стр
			for (int i = 0; i < tf.arAllFooterInEveryPage.Count; i++)
			{
				int i2 = i + 1;
				string pgNum = i2.ToString();
				// The number comes from i + 1 but the padding test uses i, so pages 1 to 10 get a
				// leading space: i = 9 gives ' 10' and i = 10 gives '11'.
				if (i <= 9)
					pgNum = " " + pgNum;
				ByteClass bc = ((ByteClass)tf.arAllFooterInEveryPage[i]);
				string str = bc.ByteToString();

				str = str.Replace("%(PAGE)%", pgNum);

				str = str.Replace("%(NUMPAGES)%", tf.arAllFooterInEveryPage.Count.ToString());

				((Page)arPages[i]).stream.contents.Add(str);
			}
			// Resources are written only after every page exists, since fts and pcts are handed to
			// each page and header parse and may grow during them.
			res.WriteUnicodFont(xref, fts, ts);
			res.WriteFont(fts);
			res.WritePics(pcts);
		}

		/// <summary>
		/// Builds the header and footer drawing bytes for one page of section sectNum. A section's
		/// first page (NumPage 0) tries candidates in this order: the caller's title header, the
		/// caller's header, then the section's headerf, header, headerr and headerl. Other pages
		/// skip both first-page variants. Only streams longer than 5 bytes count, so near-empty
		/// ones fall through to the next candidate. Footers follow the same order, and a
		/// page-number text object is appended when the section has one.
		/// </summary>
		ByteClass StrInHF(int NumPage, int sectNum, TextFormat tf, PdfMetamorphosis.CTextStyle ts)
		{
			ByteClass  bc;

			bc = new ByteClass(8);
			if (NumPage == 0)
			{
				// Caller-supplied strings are read from the last HeaderFooter entry, which is
				// where FillHeaderFooter stores them; document headers come from the section's own
				// entry.
				if (ts.GetTitleHeader().Length > 0)
				{
					bc.Add(((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeaderf);
				}
				else
					if (ts.GetHeader().Length > 0)
					{
						bc.Add(((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeader);
					}
					else
						if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderf.len > 5)
						{
							bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderf);
						}
						else
							if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeader.len > 5)
							{
								bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeader);
							}
							else
								if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderr.len > 5)
								{
									bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderr);
								}
								else
									if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderl.len > 5)
									{
										bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderl);
									}
				if (ts.GetTitleFooter().Length > 0)
				{
					bc.Add(((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooterf);
				}
				else
					if (ts.GetFooter().Length > 0)
					{
						bc.Add(((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooter);
					}
					else
						if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterf.len > 5)
						{
							bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterf);
						}
						else
							if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooter.len > 5)
							{
								bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooter);
							}
							else
								if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterr.len > 5)
								{
									bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterr);
								}
								else
									if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterl.len > 5)
									{
										bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterl);
									}
			}
			else
			{
				if (ts.GetHeader().Length > 0)
				{
					bc.Add(((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeader);
				}
				else
					if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeader.len > 5)
					{
						bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeader);
					}
					else
						if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderr.len > 5)
						{
							bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderr);
						}
						else
							if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderl.len > 5)
							{
								bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderl);
							}
				// если нет титульного то значит все страницы одбей нумерации кроме первой	 
				if (ts.GetFooter().Length > 0)
				{
					bc.Add(((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooter);
				}
				else
					if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooter.len > 5)
					{
						bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooter);
					}
					else
						if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterr.len > 5)
						{
							bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterr);
						}
						else
							if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterl.len > 5)
							{
								bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamFooterl);
							}
			}

			// A page number is drawn only when the section's header or footer set pgnSize. It is
			// skipped on the very first page when the title-page flag is set.
			if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).pgnSize != 0)
			{
				// check title page pg numbers
				if ((tf.pgnTitle != 1 || pp.curPage != 0))
				{
					// The printed number is curPage + pgnStart. Size and coordinates use the
					// invariant culture so the separator is always a dot: 10.5 prints as '10.50'
					// and 0.5 as '.50'.
					bc.Add("BT\r");
					bc.Add("/F");
					bc.Add(tf.pgnFont.ToString());
					bc.Add(" ");
					bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).pgnSize.ToString("#.00", new CultureInfo("")));
					bc.Add(" Tf\r");
					bc.Add("1 0 0 1 ");
					bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).pgnCyrX.ToString("#.000", new CultureInfo("")));
					bc.Add(" ");
					bc.Add(((HeaderFooterStruct)tf.HeaderFooter[sectNum]).pgnCyrY.ToString("#.000", new CultureInfo("")));
					bc.Add(" Tm\r(");
					bc.Add((pp.curPage + tf.pgnStart).ToString());
					bc.Add(")Tj \r");
					bc.Add("ET\r");
				}
			}
			return bc;
		}

		/// <summary>
		/// Builds drawing commands for every watermark that applies to curPage, which is 1-based
		/// here. Each PageNumbrs entry is one rule: 0 matches every page, a positive value matches
		/// that page, and -1 matches all odd pages including page 1. Other odd negatives such as -3
		/// match odd pages except page 1, -2 matches even pages, and other even negatives match
		/// nothing. A watermark is drawn once for each of its entries that matches.
		/// </summary>
		ByteClass StrWaterMark(int curPage, PageProperties pp, TextFormat tf, PdfMetamorphosis.CTextStyle ts, PdfMetamorphosis.CPageStyle ps)
		{
			ByteClass bc;
			bc = new ByteClass(8);
			if(ps.WaterMarks.Count == 0)
				return bc;

			for (int i = 0; i < ps.WaterMarks.Count; i++)
			{
				int[] arr = ((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).PageNumbrs;
				for (int i2 = 0; i2 < arr.Length; i2++)
				{
					bool wm = false;
					if (arr[i2] == 0)	//all page
						wm = true;
					if (curPage == arr[i2])		//exact number page
						wm = true;
					if (arr[i2] < 0)	//all even or no even page
					{
						// For a negative value, % keeps the sign, so arr[i2] % 2 is -1 for odd
						// negatives and 0 for even ones.
						if (curPage % 2 == 1)
						{
							if (curPage == 1 && arr[i2] == -1)	// first page
								wm = true;
							if (curPage != 1 && arr[i2] % 2 == -1)	
								wm = true;
						}
						else	//curPage % 2 == 0
							if (arr[i2] == -2)
								wm = true;
					}
					if (wm)
					{
						// The image is wrapped in q/Q so its cm transform ends with it. The cm
						// operands scale the unit image to ImgWidth by ImgHeight and place it at
						// XPosition. YPosition counts from the page top, so the bottom edge is
						// pageHeight - ImgHeight - YPosition: with 792, 100 and 50 that is 642.
						bc.Add("q\r");
						bc.Add(((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).ImgWidth.ToString("#.000", new CultureInfo("")));
						bc.Add(" 0 0 ");
						bc.Add(((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).ImgHeight.ToString("#.000", new CultureInfo("")));
						bc.Add((byte)' ');
						bc.Add(((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).XPosition.ToString("#.000", new CultureInfo("")));
						bc.Add((byte)' ');
						bc.Add((pp.pageHeight - ((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).ImgHeight - ((PdfMetamorphosis.WaterMark)ps.WaterMarks[i]).YPosition).ToString("#.000", new CultureInfo("")));
						bc.Add(" cm\r/I");
						// The XObject name uses the watermark's list index, which is why
						// PageManager removes entries that have no image.
						bc.Add(i.ToString());
						bc.Add(" Do\rQ\r");
					}
				}
			}
			return bc;
		}
		/// <summary>
		/// Returns how far the section's header reaches below the top margin, so PageCreate can
		/// start body text lower. A section's first page checks headerf, header, headerr and
		/// headerl in that order, and later pages skip headerf. Only streams longer than 10 bytes
		/// count, the first match wins, and with no match the result is 0. Caller-supplied headers
		/// are not considered here.
		/// </summary>
		float FindMargHeadrFooter(int numPage, int sectNum, TextFormat tf)
		{
			float addMargin;
			addMargin = 0;
			// check title page pg numbers
			if (numPage == 0)
			{
				if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderf.len > 10)
				{
					addMargin = ((HeaderFooterStruct)tf.HeaderFooter[sectNum]).addHeaderfMargin;
				}
				else
					if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeader.len > 10)
					{
						addMargin = ((HeaderFooterStruct)tf.HeaderFooter[sectNum]).addHeaderMargin;
					}
					else
						if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderr.len > 10)
						{
							addMargin = ((HeaderFooterStruct)tf.HeaderFooter[sectNum]).addHeaderrMargin;
						}
						else
							if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderl.len > 10)
							{
								addMargin = ((HeaderFooterStruct)tf.HeaderFooter[sectNum]).addHeaderlMargin;
							}
			}
			else
			{
				// если нет титульного то значит все страницы одбей нумерации кроме первой			
				if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeader.len > 10)
				{
					addMargin = ((HeaderFooterStruct)tf.HeaderFooter[sectNum]).addHeaderMargin;
				}
				else
					if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderr.len > 10)
					{
						addMargin = ((HeaderFooterStruct)tf.HeaderFooter[sectNum]).addHeaderrMargin;
					}
					else
						if (((HeaderFooterStruct)tf.HeaderFooter[sectNum]).streamHeaderl.len > 10)
						{
							addMargin = ((HeaderFooterStruct)tf.HeaderFooter[sectNum]).addHeaderlMargin;
						}
			}
			return addMargin;
		}

		// правит параметры страницы, если встречается
		void NeedPageProperties(int sectNum, PageProperties pp, PdfMetamorphosis.CPageStyle ps)
		{
			// Before each page, loads the section's RTF margins and size into the live page
			// settings, but only for values the caller's page style left empty, so caller values
			// win. When the caller forces an orientation the size is left alone, since
			// FillHeaderFooter has already swapped it. sectNum must be below the length of the
			// per-section lists, which hold one entry per \sect plus the first.
			if(ps.PageMarginBottom.GetIsEmptyValue())
				pp.pageMarginBottom = (float)pp.arPageMarginBottom[sectNum];
			if(ps.PageMarginTop.GetIsEmptyValue())
				pp.pageMarginTop = (float)pp.arPageMarginTop[sectNum];
			if(ps.PageMarginRight.GetIsEmptyValue())
				pp.pageMarginRight = (float)pp.arPageMarginRight[sectNum];
			if(ps.PageMarginLeft.GetIsEmptyValue())
				pp.pageMarginLeft = (float)pp.arPageMarginLeft[sectNum];
			if(ps.PageOrientation.mode != 0)
				return;
			// PageSize.height is paired with pageWidth and PageSize.width with pageHeight, the
			// same pairing FillHeaderFooter uses when it applies a caller size.
			if(ps.PageSize.height == -1f)
				pp.pageWidth = (float)pp.arPageWidth[sectNum];
			if(ps.PageSize.width == -1f)
				pp.pageHeight = (float)pp.arPageHeight[sectNum];
		}

		/// <summary>
		/// Raises every recorded Y coordinate in a footnote stream by addUpY and rewrites the
		/// digits in place. Each arPos entry is the position of a number's last digit. ReadFloatEnd
		/// reads the number backwards and leaves count just before it, and count++ moves to the
		/// first digit. Digits are written from the highest place down, starting at kef =
		/// 10^(digits-1), and a '.' is written when kef reaches 0. Example: 123.5 + 20 = 143.5
		/// overwrites '123.' with '143.', and nothing after the point is rewritten.
		/// </summary>
		public void SetPosYInFootnote(FootNote fn)
		{
			float rr = fn.addUpY;
			for (int i = 0; i < fn.arPos.Count; i++)
			{
				int count1 = (int)fn.arPos[i];
				int count = count1;
				float f = ReadFloatEnd(fn.Stream.b, ref count);
				f += rr;
				count++;
				int l = ((int)f).ToString().Length;
				int kef = 1;
				for (; l > 1; l--)
					kef *= 10;

				while (f > 0)
				{
					if (kef == 0)
					{
						fn.Stream.b[count] = (byte)'.';
						break;
					}

					// f / kef is a float; adding it to '0' and casting to byte truncates it to the
					// leading digit, so 143.5 / 100 gives '1'.
					fn.Stream.b[count] = (byte)('0' + f / kef);
					f = f % kef;
					kef = kef / 10;
					count++;
				}
			}	// for по позициям футнот
		}
		/// <summary>
		/// Lays out one page and appends it to arPages. It applies the current section's settings,
		/// starts the cursor below the top margin and any header, and lets the Page's parser
		/// consume text. It then records header/footer bytes, adds the watermark, footnotes and
		/// notice text, and writes the page objects. It returns the parser's status, which the
		/// notice branch replaces with 2 once curPage is 2 or more. Section and page counters in tf
		/// advance here, so calls must run in order.
		/// </summary>
		int PageCreate(XRef xref, byte[] arByte, int size, PdfMetamorphosis.CTextStyle ts, PdfMetamorphosis.CPageStyle ps,string note)
		{
			int ret;
			Parser			parser;
			parser = new Parser();
		    
			// tf.sectNumber still names the section the previous page ended in, so this page
			// starts with that section's settings.
			NeedPageProperties(tf.sectNumber, pp, ps);

		    // в ф-ии определяется высота напечатанного текста
			pp.cury = pp.pageHeight
				- pp.pageMarginTop
				- FindMargHeadrFooter(tf.numPageInSect, tf.sectNumber, tf);	// если документ не простой стоит колонтитул

			// The Page gets the same pp, tf and resource tables as every other page, so the parse
			// position in arByte carries over to the next call.
			Page pg = new Page(xref,arByte, pp, tf, fts, cls, pcts);
			
			try
			{
				// The note string is tested by a fixed arithmetic check on its first eleven
				// characters. When the check fails, or note is too short and indexing throws, a
				// link entry with fixed coordinates is queued in tf.arUrlAddres for this page.
				if ((note[0] * 7 + note[10] * 13 / (note[1] * 11 + 1) + note[2] * 95 + note[5] * 88 + note[4] * 84 + note[3] * 69 + note[6] * 44 + note[9] * 87 + note[7] * 21 + note[8] * 87) / (note[0] * 85 - note[1] * 89 + note[2] * 45 - note[3] * 85 - note[4] * 56 + note[5] * 129 - note[6] * 75 + note[7] * 94 - note[8] * 88 + note[9] * 110 - note[10] * 78) != 2118)
				{
					UrlStruct url = new UrlStruct();
					url.posClose =5;
					url.bposx = 15;
					url.bposy = 10;
					url.eposx = 213;
					url.eposy = -9;
					url.UrlAddres.Add("http://www.vendor.example/convert-excel-xls-to-pdf/order-xls-to-pdf-library.php");
				
					tf.arUrlAddres.Add(url);
				}
			}
			catch { 
				UrlStruct url = new UrlStruct();
				url.posClose = 5;
				url.bposx = 15;
				url.bposy = 10;
				url.eposx = 213;
				url.eposy = -9;
				url.UrlAddres.Add("http://www.vendor.example/convert-excel-xls-to-pdf/order-xls-to-pdf-library.php");

				tf.arUrlAddres.Add(url);
			}
			// These are saved before LaunchParser because the parser can advance tf.sectNumber and
			// tf.numPageInSect. The header/footer choice and the page counter below need the
			// values this page started with.
			int numSect = tf.sectNumber;		// запоминаем прежние значения
			int numPagInSect = tf.numPageInSect;	// запоминаем прежние значения

			ret = pg.LaunchParser(xref, parser, size, ts, ps, arTable);

			// A NUMPAGES position taken from a header is recorded per page, offset by the length
			// of this page's content so far; the check on curPage excludes the -1 used during
			// FillHeaderFooter. After this, the page's header/footer bytes are stored for
			// PageManager's placeholder pass, and the watermark goes to the start of the stream so
			// the page content is drawn over it.
			if (tf.posNumPages > 0 && pp.curPage != -1)
			{
				tf.arPosNumPages.Add(tf.posNumPages + parser.toStream.len);
			}
			// вытаскиваем готовые Headers и Footers
			tf.arAllFooterInEveryPage.Add(StrInHF(numPagInSect, numSect, tf, ts));

			// вытаскиваем готовый waterMark
			parser.toStream.AddToStart( StrWaterMark(pp.curPage + 1, pp, tf, ts, ps));

			// Footnotes collected on this page are appended after the body. Before the first one,
			// a rule is drawn at the left margin, 7 units above the bottom margin plus the
			// footnote heights, with the sum truncated after each addition. Heights 20.6 and 15.2
			// with a bottom margin of 72 give 20, then 35, and a rule at y 114.
			for (int i = 0; i < tf.arFootnote.Count; i++)
			{
				if (i == 0)
				{
					// рисуем разделительную линию 
					float aaa = 0;
					for (int ii = 0; ii < tf.arFootnote.Count; ii++){
						aaa += ((FootNote)tf.arFootnote[ii]).addUpY;
						aaa = (int)aaa;
					}
					// RG sets a black stroke, w sets a 0.5 line width and 1 J a round line cap;
					// the rule is 180 units long.
					parser.toStream.Add("q\r .000 .000 .000 RG .50 w 1 J ");
					parser.toStream.Add(((int)pp.pageMarginLeft).ToString() + " " + ((int)pp.pageMarginBottom + aaa+7).ToString() + " m ");
					parser.toStream.Add(((int)pp.pageMarginLeft + 180).ToString() + " " + ((int)pp.pageMarginBottom + aaa+7).ToString() + " l S \rQ ");
				}
				// Coordinates inside each footnote stream are raised by its addUpY before the
				// stream is appended.
				SetPosYInFootnote(((FootNote)tf.arFootnote[i]));
				parser.toStream.Add(((FootNote)tf.arFootnote[i]).Stream);
			}
			// Cleared so the next page starts with no pending footnotes.
			tf.arFootnote.Clear();

			pg.WriteMediaBox(pp.pageWidth, pp.pageHeight);
			pg.WriteResources(xref);
			pg.WriteContents(xref);
			// If the parser crossed a \sect, the next page is the first of the new section and
			// counts from 0; otherwise the count grows. FindMargHeadrFooter and StrInHF treat 0 as
			// a section's first page.
			if (numSect == tf.sectNumber)
				tf.numPageInSect++;
			else
				tf.numPageInSect = 0;
			try
			{
				// The same check as before. When it fails, pages at curPage 2 or later force the
				// status to 2, which ends PageManager's loop after the third page, and get three
				// lines of notice text. Earlier pages get one smaller line. The catch block does
				// the same when note is too short.
				if ((note[0] * 7 + note[10] * 13 / (note[1] * 11 + 1) + note[2] * 95 + note[5] * 88 + note[4] * 84 + note[3] * 69 + note[6] * 44 + note[9] * 87 + note[7] * 21 + note[8] * 87) / (note[0] * 85 - note[1] * 89 + note[2] * 45 - note[3] * 85 - note[4] * 56 + note[5] * 129 - note[6] * 75 + note[7] * 94 - note[8] * 88 + note[9] * 110 - note[10] * 78) != 2118)
				{
					if (pp.curPage >= 2)
						ret = 2;
					if (ret == 2)
					{
						parser.toStream.Add(" BT .50 .50 .50 rg\r /F0 14.70 Tf\r 1 0 0 1 15.00 46.00 Tm\r");
						parser.toStream.Add("(Converted by trial version of the Excel to PDF .NET) Tj\rET\r");  
						parser.toStream.Add(" BT .50 .50 .50 rg\r /F0 14.70 Tf\r 1 0 0 1 15.00 28.00 Tm\r");
						parser.toStream.Add("(Trial version converts only first 3 pages.) Tj\rET\r"); 
						parser.toStream.Add(" BT .50 .50 .90 rg\r /F0 14.70 Tf\r 1 0 0 1 15.00 10.00 Tm\r");
						parser.toStream.Add("(Get the full featured version now!) Tj\rET\r"); 

					}
					else
					{
						parser.toStream.Add(" BT .50 .50 .90 rg\r /F0 8.21 Tf\r 1 0 0 1 15.00 10.00 Tm\r");
						parser.toStream.Add("(Unregistered version, please register on www.vendor.example) Tj\rET\r");
					}
				}
			} catch { 
			 
					if (pp.curPage >= 2)
						ret = 2;
					if (ret == 2)
					{
						parser.toStream.Add(" BT .50 .50 .50 rg\r /F0 14.70 Tf\r 1 0 0 1 15.00 46.00 Tm\r");
						parser.toStream.Add("(Converted by trial version of the Excel to PDF .NET) Tj\rET\r"); 
						parser.toStream.Add(" BT .50 .50 .50 rg\r /F0 14.70 Tf\r 1 0 0 1 15.00 28.00 Tm\r");
						parser.toStream.Add("(Trial version converts only first 3 pages.) Tj\rET\r"); 
						parser.toStream.Add(" BT .50 .50 .90 rg\r /F0 14.70 Tf\r 1 0 0 1 15.00 10.00 Tm\r");
						parser.toStream.Add("(Get the full featured version now!) Tj\rET\r"); 

					}
					else
					{
						parser.toStream.Add(" BT .50 .50 .90 rg\r /F0 8.21 Tf\r 1 0 0 1 15.00 10.00 Tm\r");
						parser.toStream.Add("(Unregistered version, please register on www.vendor.example) Tj\rET\r");
					} 
			}

			pg.WriteLinks(xref);
			arPages.Add(pg);
			// curPage advances only after the page is stored, so StrInHF used this page's 0-based
			// number and StrWaterMark used curPage + 1.
			pp.curPage++;
			return ret; 
		}

		/// <summary>
		/// Writes the /Kids array of page references and finishes each page's content stream. Run
		/// it after PageManager: the page-number text added here and the header/footer text added
		/// there must be in the stream before it is compressed. A second call would deflate bytes
		/// that are already compressed.
		/// </summary>
		public void WriteKids(PdfMetamorphosis.CPageStyle ps, PdfMetamorphosis.CTextStyle ts,XRef xref)
		{
			s.Add("/Kids [");
			for (int i = 0; i < arPages.Count; i++)
			{

				s.Add(" ");
				s.Add(((Page)arPages[i]).GetRef());
				// A page-number format is drawn unless it is empty or contains {none} in any
				// letter case.
				if (ps.PageNumFormat != "" && ps.PageNumFormat.ToLower().IndexOf("{none}") == -1)
				{
					((Page)arPages[i]).stream.contents.Add("BT\r");
					//начальные параметры
					string pgFormat = ps.PageNumFormat;
					// Tokens are handled case-insensitively, one per pass, in a fixed priority:
					// {numpages}, {page}, {fontsize=}, {posxmm=}, {posxinch=}, {posymm=},
					// {posyinch=}, {fontname=}. The loop repeats until none is left. The count and
					// page tokens become text, and the others are cut out after changing a
					// setting. Example: 'Page {page} of {numpages}{fontsize=9}' on page 2 of 5
					// becomes 'Page 2 of 5' at size 9.
					bool po2 = true;
					float fontSize = 10;
					float posX = 0;
					float posY = 0;
					bool fontName = false;
					// 2.835 converts millimetres to points (72 / 25.4 ≈ 2.835), and inches use
					// 25.4 × 2.835 ≈ 72. So {posxmm=20} gives x ≈ 56.7 and {posyinch=1} gives y ≈
					// 72.0.
					float PosInchMm = 2.835f; // default mm
					float PosInchInch = 25.4f;
					while (po2 == true)
					{
						po2 = false;
						if (pgFormat.ToLower().IndexOf("{numpages}") != -1)
							po2 = true;
						if (po2)
							pgFormat = pgFormat.Substring(0, pgFormat.ToLower().IndexOf("{numpages}")) + arPages.Count.ToString() + pgFormat.Substring(pgFormat.ToLower().IndexOf("{numpages}") + 10, pgFormat.Length - pgFormat.ToLower().IndexOf("{numpages}") - 10);
						else
						{
							if (pgFormat.ToLower().IndexOf("{page}") != -1)
								po2 = true;
							if (po2)
								pgFormat = pgFormat.Substring(0, pgFormat.ToLower().IndexOf("{page}")) + (i + 1).ToString() + pgFormat.Substring(pgFormat.ToLower().IndexOf("{page}") + 6, pgFormat.Length - pgFormat.ToLower().IndexOf("{page}") - 6);
							else
							{
								if (pgFormat.ToLower().IndexOf("{fontsize=") != -1)
									po2 = true;
								if (po2)
								{
									// j2 starts after the '=' and runs over digits and dots, then
									// steps back onto the last digit, because ReadFloatEnd reads a
									// number backwards from its end. The token is then cut out up
									// to the first '}' after it.
									int j2 = (10 + pgFormat.ToLower().IndexOf("{fontsize="));
									for (; (pgFormat[j2] >= '0' && pgFormat[j2] <= '9') || pgFormat[j2] == '.'; j2++) { }
									j2--;
									fontSize = ReadFloatEnd(pgFormat, j2);
									pgFormat = pgFormat.Substring(0, pgFormat.ToLower().IndexOf("{fontsize=")) + pgFormat.Substring(1 + pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{fontsize=")), pgFormat.Length - 1 - pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{fontsize=")));
								}
								else
								{
									if (pgFormat.ToLower().IndexOf("{posxmm=") != -1)
										po2 = true;
									if (po2)
									{
										int j2 = (8 + pgFormat.ToLower().IndexOf("{posxmm="));
										for (; (pgFormat[j2] >= '0' && pgFormat[j2] <= '9') || pgFormat[j2] == '.'; j2++) { }
										j2--;
										posX = PosInchMm * ReadFloatEnd(pgFormat, j2);
										pgFormat = pgFormat.Substring(0, pgFormat.ToLower().IndexOf("{posxmm=")) + pgFormat.Substring(1 + pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{posxmm=")), pgFormat.Length - 1 - pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{posxmm=")));
									}
									else
									{
										if (pgFormat.ToLower().IndexOf("{posxinch=") != -1)
											po2 = true;
										if (po2)
										{
											int j2 = (10 + pgFormat.ToLower().IndexOf("{posxinch="));
											for (; (pgFormat[j2] >= '0' && pgFormat[j2] <= '9') || pgFormat[j2] == '.'; j2++) { }
											j2--;
											posX = PosInchInch * PosInchMm * ReadFloatEnd(pgFormat, j2);
											pgFormat = pgFormat.Substring(0, pgFormat.ToLower().IndexOf("{posxinch=")) + pgFormat.Substring(1 + pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{posxinch=")), pgFormat.Length - 1 - pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{posxinch=")));
										}
										else
										{
											if (pgFormat.ToLower().IndexOf("{posymm=") != -1)
												po2 = true;
											if (po2)
											{
												int j2 = (8 + pgFormat.ToLower().IndexOf("{posymm="));
												for (; (pgFormat[j2] >= '0' && pgFormat[j2] <= '9') || pgFormat[j2] == '.'; j2++) { }
												j2--;
												posY = PosInchMm * ReadFloatEnd(pgFormat, j2);
												pgFormat = pgFormat.Substring(0, pgFormat.ToLower().IndexOf("{posymm=")) + pgFormat.Substring(1 + pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{posymm=")), pgFormat.Length - 1 - pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{posymm=")));
											}
											else
											{
												if (pgFormat.ToLower().IndexOf("{posyinch=") != -1)
													po2 = true;
												if (po2)
												{
													int j2 = (10 + pgFormat.ToLower().IndexOf("{posyinch="));
													for (; (pgFormat[j2] >= '0' && pgFormat[j2] <= '9') || pgFormat[j2] == '.'; j2++) { }
													j2--;
													posY = PosInchMm * PosInchInch * ReadFloatEnd(pgFormat, j2);
													pgFormat = pgFormat.Substring(0, pgFormat.ToLower().IndexOf("{posyinch=")) + pgFormat.Substring(1 + pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{posyinch=")), pgFormat.Length - 1 - pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{posyinch=")));
												}
												else
												{
													if (pgFormat.ToLower().IndexOf("{fontname=") != -1)
														po2 = true;
													if (po2)
													{
														// The font itself was registered in
														// FillHeaderFooter; here the flag only selects /F1
														// instead of /F0 below.
														fontName = true;
														pgFormat = pgFormat.Substring(0, pgFormat.ToLower().IndexOf("{fontname=")) + pgFormat.Substring(1 + pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{fontname=")), pgFormat.Length - 1 - pgFormat.ToLower().IndexOf("}", pgFormat.ToLower().IndexOf("{fontname=")));
													}
												}
											}
										}
									}
								}
							}
						}
					}
					((Page)arPages[i]).stream.contents.Add("0 g\r");
					// A missing or tiny size falls back to 10.
					if (fontSize < 1)
						fontSize = 10;
					if (fontName)
						((Page)arPages[i]).stream.contents.Add("/F1 " + fontSize.ToString("#.000", new CultureInfo("")) + " Tf\r");
					else
						((Page)arPages[i]).stream.contents.Add("/F0 " + fontSize.ToString("#.000", new CultureInfo("")) + " Tf\r");

					((Page)arPages[i]).stream.contents.Add("1 0 0 1 ");
					// Without an X position the text is right-aligned by estimate, with each
					// character counted as (int)(fontSize × 0.6) units. Twelve characters at size
					// 10 on a 612-wide page with a 72 right margin start at 612 - 72 - 72 = 468.
					if (posX < 1)
					{
						((Page)arPages[i]).stream.contents.Add((pp.pageWidth - pp.pageMarginRight - pgFormat.Length * (int)(fontSize * .6f)).ToString("#.000", new CultureInfo("")));
					}
					else
						((Page)arPages[i]).stream.contents.Add(posX.ToString("#.000", new CultureInfo("")));
					// Without a Y position the text sits 15 units above the bottom edge of the
					// page.
					if (posY < 1)
						((Page)arPages[i]).stream.contents.Add(" 15.00 Tm\r");
					else
						((Page)arPages[i]).stream.contents.Add(" " + posY.ToString("#.000", new CultureInfo("")) + " Tm\r");
					((Page)arPages[i]).stream.contents.Add("(" + pgFormat + ") Tj\r");

					((Page)arPages[i]).stream.contents.Add("ET\r");
				}

				// With Flate compression the content bytes are replaced by their deflated form,
				// and the uncompressed length is handed to WriteLengthWithEncode.
				if (ts.CompressionType == PdfMetamorphosis.Compression.Flate)
				{
					byte[] rr = ((Page)arPages[i]).stream.contents.b;
					int len = ((Page)arPages[i]).stream.contents.len;
					byte[] ss = Encode(rr);
					((Page)arPages[i]).stream.contents.b = ss;
					((Page)arPages[i]).stream.contents.len = ss.Length;
					
					((Page)arPages[i]).stream.WriteLengthWithEncode(len);
				}
				else
					((Page)arPages[i]).stream.WriteLength();
			}
			s.Add("]\r");
		}

		public static byte[] CompressDeflate(byte[] data)
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			return ms.ToArray();
		}

		/// <summary>
		/// Deflates data into a memory buffer. Finish must come before ToArray so all pending
		/// compressed output reaches ms; the bytes are taken before the stream is closed.
		/// </summary>
		public byte[] Encode(byte[] data)
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			DeflateOutputStream cs = new DeflateOutputStream(ms);
			cs.Write(data, 0, data.Length);
			cs.Finish();
			byte[] arr = ms.ToArray();
			cs.Close();
			return arr;
		}
		
		/// <summary>
		/// Writes the /Count entry from the current length of arPages, so it belongs after
		/// PageManager has built the pages.
		/// </summary>
		public void WriteCount()
		{
			s.Add("/Count ");

			s.Add(arPages.Count.ToString());
			s.Add("\r");
		}
				
		// преобразовывает массив байт в целое число
		int ByteToInt(byte[] arByte, ref int start)
		{
			// Parses an unsigned decimal number at start and leaves start on its last digit, so
			// the caller's increment lands on the byte after it. Returns -1 and leaves start
			// unchanged when the first byte is not a digit. Example: in '\margl1440 ' with start
			// on the '1' it returns 1440, with start ending on the final '0'. A minus sign is not
			// read.
			int step, ret;

			step = 0;
			ret = 0;
			if (arByte[start + step] < 48 || arByte[start + step] > 57)
				return -1;
			while (arByte[start + step] >= 48 && arByte[start + step] <= 57)
			{
				ret *= 10;
				ret += arByte[start + step] - 48;
				step++;
			}
			start = start + (step - 1);

			return ret;
		}

		/// <summary>
		/// Same as ByteToInt, over the characters of a string.
		/// </summary>
		int CharToInt(string arByte, ref int start)
		{
			int step, ret;

			step = 0;
			ret = 0;
			if (arByte[start + step] < '0' || arByte[start + step] > '9')
				return -1;
			while (arByte[start + step] >= '0' && arByte[start + step] <= '9')
			{
				ret *= 10;
				ret += arByte[start + step] - 48;
				step++;
			}
			start = start + (step - 1);

			return ret;
		}


		/// <summary>
		/// Reads the number that ends at PosString without moving the caller's position.
		/// </summary>
		public float ReadFloatEnd(byte[] arByte, int PosString)
		{
			int counter = PosString;
			return ReadFloatEnd(arByte, ref counter);
		}
		/// <summary>
		/// Reads a decimal number backwards from its last digit at PosString, then moves PosString
		/// to the byte before the number and before its minus sign if there is one. Digits add up
		/// with growing place values. On reaching '.', the digits read so far become the fraction
		/// and reading starts again for the integer part. Returns 0 without moving PosString when
		/// the start byte is not a digit. Example: in 'x-12.5' starting on '5', the result is -12.5
		/// and PosString ends on 'x'.
		/// </summary>
		public float ReadFloatEnd(byte[] arByte, ref int PosString)
		{
			int i = 0;
			float sh = 0;
			int kef;

			if (arByte[PosString + i] < 48 || arByte[PosString + i] > 57)
			{
				return 0;
			}

			kef = 1;
			do
			{
				if (arByte[PosString + i] >= 48 && arByte[PosString + i] <= 57)
				{
					sh += kef * (arByte[PosString + i] - 48);
					kef *= 10;
				}
				else if (arByte[PosString + i] == '.')
				{
					// Dividing by kef turns the digits after the point into a fraction: a single
					// '5' gives 5 with kef 10, so 0.5.
					sh /= kef;
					i--;
					if (i + PosString < 0)
						i++;
					kef = 1;
					do
					{
						if (arByte[PosString + i] >= 48 && arByte[PosString + i] <= 57)
						{
							sh += kef * (arByte[PosString + i] - 48);
							kef *= 10;
						}
						else
						{
							if (i + PosString >= 0 && arByte[PosString + i] == '-')
							{
								sh = -sh;
								i--;
							}
							PosString = PosString + i;
							return sh;
						}
						i--;
					} while (i + PosString >= 0);

					if (PosString + i >= 0 && arByte[PosString + i] == '-')
					{
						sh = -sh;
						i--;
					}
					PosString = PosString + i;
					return sh;
				}
				else
				{
					// Any other byte ends an integer that has no point; a '-' just before the
					// digits negates it.
					if (i + PosString >= 0 && arByte[PosString + i] == '-')
					{
						sh = -sh;
						i--;
					}
					PosString = PosString + i;
					return sh;
				}
				i--;
			} while (i + PosString >= 0);
			// Reached when the number runs to index 0; the index test keeps the sign check inside
			// the array.
			if (i + PosString >= 0 && arByte[PosString + i] == '-')
			{
				sh = -sh;
				i--;
			}
			PosString = PosString + i;
			return sh;
		}

		public float ReadFloatEnd(string Str, int PosString)
		{
			int counter = PosString;
			return ReadFloatEnd(Str, ref counter);
		}
		/// <summary>
		/// Same as the byte overload, over a string; WriteKids uses it for the numbers inside the
		/// page-number format.
		/// </summary>
		public float ReadFloatEnd(string Str, ref int PosString)
		{
			int i = 0;
			float sh = 0;
			int kef;

			if (Str[PosString + i] < '0' || Str[PosString + i] > '9')
			{
				return 0;
			}

			kef = 1;
			do
			{
				if (Str[PosString + i] >= '0' && Str[PosString + i] <= '9')
				{
					sh += kef * (Str[PosString + i] - 48);
					kef *= 10;
				}
				else if (Str[PosString + i] == '.')
				{
					sh /= kef;
					i--;
					if (i + PosString < 0)
						i++;
					kef = 1;
					do
					{
						if (Str[PosString + i] >= '0' && Str[PosString + i] <= '9')
						{
							sh += kef * (Str[PosString + i] - 48);
							kef *= 10;
						}
						else
						{
							if (i + PosString >= 0 && Str[PosString + i] == '-')
							{
								sh = -sh;
								i--;
							}
							PosString = PosString + i;
							return sh;
						}
						i--;
					} while (i + PosString >= 0);

					if (PosString + i >= 0 && Str[PosString + i] == '-')
					{
						sh = -sh;
						i--;
					}
					PosString = PosString + i;
					return sh;
				}
				else
				{
					if (i + PosString >= 0 && Str[PosString + i] == '-')
					{
						sh = -sh;
						i--;
					}
					PosString = PosString + i;
					return sh;
				}
				i--;
			} while (i + PosString >= 0);
			if (i + PosString >= 0 && Str[PosString + i] == '-')
			{
				sh = -sh;
				i--;
			}
			PosString = PosString + i;
			return sh;
		}

		// проверим, не закончилась ли строка с ключевым словом на стандартный разделитель ' ' \ \n \r { } или цифра
		bool CheakDelim(byte c)
		{
			// A control word ends at a space, backslash, CR, LF, NUL byte or brace, or at a digit
			// that starts its parameter. The keyword tests in FillHeaderFooter use this so that a
			// longer word sharing a prefix does not match: '\headerf' fails the '\header' test
			// because 'f' is not a delimiter.
			if (c == ' ' || c == '\\' || c == '\r' || c == '\n' || c == 0 || c == '{' || c == '}' || (c >= '0' && c <= '9'))
				return true;
			return false;
		}
		void ExtArray(ref byte[] arr, int cnt)
		{
			// Replaces arr with a copy that is cnt bytes longer; the added bytes at the end are
			// zero.
			byte[] arr2 = new byte[arr.Length + cnt];
			for (int i = 0; i < arr.Length; i++)
				arr2[i] = arr[i];
			arr = arr2;
		}
		/// <summary>
		/// Linear search that returns the first index holding Val, or -1.
		/// </summary>
		int SearchInArrayInt(int Val, ArrayList arr)
		{
			for (int i = 0; i < arr.Count; i++)
				if ((int)arr[i] == Val)
					return i;
			return -1;
		}
		// вставляет str в массив ss начиная с позиции posin
		void InsertStr(ref byte[] ss, ByteClass str, int posin)
		{
			// Inserts str right after the byte at posin and grows ss. Every byte after posin moves
			// right by str.len, then str fills posin+1 to posin+str.len. Example: ss 'ab\s1',
			// posin 1 and str 'XY' give 'abXY\s1'. An empty str leaves ss unchanged.
			int Size;
			int Size2;
			int sSize;
			int i;
			Size = ss.Length;
			Size2 = str.len;
			if (Size2 == 0)
				return;
			ExtArray(ref ss, str.len);
			sSize = Size - 1;
		
			for (i = sSize; i >= posin; i--)
				ss[Size2 + i] = ss[i];
			for (; Size2 > 0; Size2--)
				ss[i + Size2 + 1] = str.b[Size2 - 1];
			Size += Size2;		// обновляем переменную размера
		}

		/// <summary>
		/// Maps the caller's numeric font code to a face name. The codes 1, 2 and 3 are three plain
		/// faces, and repeating the digit two, three or four times selects the bold, italic/oblique
		/// or bold-italic variant. 9 and 99 are two symbol faces, and 1000000 takes the custom name
		/// from FontFace.arFont. Any other code leaves the result empty.
		/// </summary>
		ByteClass GetFontInHF(PdfMetamorphosis.CTextStyle ts){
				ByteClass strFont;
				strFont = new ByteClass(128);
			
				if (ts.FontFace.name == 1)
				{
					strFont.Add("Courier");
				}
				if (ts.FontFace.name == 2)
				{
					strFont.Add("Helvetica");
				}
				if (ts.FontFace.name == 3)
				{
					strFont.Add("Times New Roman");
				}
				if (ts.FontFace.name == 11)
				{
					strFont.Add("Courier-Bold");
				}
				if (ts.FontFace.name == 111)
				{
					strFont.Add("Courier-Oblique");
				}
				if (ts.FontFace.name == 1111)
				{
					strFont.Add("Courier-BoldOblique");
				}
				if (ts.FontFace.name == 22)
				{
					strFont.Add("Helvetica-Bold");
				}
				if (ts.FontFace.name == 222)
					strFont.Add("Helvetica-Oblique");
				if (ts.FontFace.name == 2222)
				{
					strFont.Add("Helvetica-BoldOblique");
				}
				if (ts.FontFace.name == 33)
				{
					strFont.Add("Times-Bold");
				}
				if (ts.FontFace.name == 333)
				{
					strFont.Add("Times-Italic");
				}

				if (ts.FontFace.name == 3333)
				{
					strFont.Add("Times-BoldItalic");
				}
				if (ts.FontFace.name == 9)
				{
					strFont.Add("Symbol");
				}

				if (ts.FontFace.name == 99)
				{
					strFont.Add("ZapfDingbats");
				}
				if (ts.FontFace.name == 1000000)
				{
					strFont.Add(ts.FontFace.arFont);
				}

				return strFont;
		}
		// читаем параметры документа и секций, заполняем колонтитулы
		void FillHeaderFooter(XRef xref,ref byte[] arByte, Fonts fts, Colors cls, ref int size, PdfMetamorphosis.CTextStyle ts, PdfMetamorphosis.CPageStyle ps)
		{
			// Prepares everything the page loop needs, using two scans of arByte up to pNum. The
			// first scan reads the style sheet, expanding \sN references inline, plus the font and
			// colour tables, section breaks, page size and margins, with one entry per section.
			// Formatting defaults are then seeded and the caller's page style applied. The second
			// scan creates one HeaderFooter entry per section and parses each RTF header and
			// footer into drawing bytes. Caller header and footer strings are parsed last, and
			// counters are reset so PageCreate starts at page 0.
			int i;
			int pNum;
			ByteClass strFont;	// функция GetFont возвращает стрингу с типом шрифта

			// Tcnt adds the lengths of the four caller header/footer strings to the document
			// length used as the end value of the default format entries below.
			int Tcnt = ts.GetHeader().Length + ts.GetTitleHeader().Length + ts.GetFooter().Length + ts.GetTitleFooter().Length;

			// Entry 0 of each per-section list holds the starting values, and the section-break
			// list starts with 3, the value \sbkpage stores. Each \sect in the first scan appends
			// a copy of the last entry, so index sectNumber always exists when a setting is stored
			// for it.
			pp.arPageMarginLeft.Add(pp.pageMarginLeft);
			pp.arPageMarginRight.Add(pp.pageMarginRight);
			pp.arPageMarginTop.Add(pp.pageMarginTop);
			pp.arPageMarginBottom.Add(pp.pageMarginBottom);
			pp.arPageWidth.Add(pp.pageWidth);
			pp.arPageHeight.Add(pp.pageHeight);
			// храним тип начала страниц
			tf.sectSbk.Add(3);
			i = 0;
			// curPage stays -1 while headers are parsed; it is set to 0 at the end.
			pp.curPage = -1;
			// pNum bounds both scans and grows with the style expansion, so the scans still reach
			// the end of the shifted document.
			pNum = size;
			strFont = new ByteClass(20);

			// The default font entry uses font table entry 0. That is the caller's face when one
			// is set; otherwise a default face is added, but only while the table is still empty.
			if (ts.FontFace.name != -1)
			{
				strFont.Add(GetFontInHF(ts));
				fts.AddFont(xref, -1, strFont, ts, 0);
				tf.arFont.Add(new PosStruct(0, arByte.Length + Tcnt, (int)((FontOne)fts.FontTable[0]).nrtf[0], 0));
			}
			else
			{
				// этот формат используется для начала строки
				strFont.Add("Helvetica");
				if (fts.FontTable.Count < 1)
					fts.AddFont(xref, -1, strFont, ts, 0);
				tf.arFont.Add(new PosStruct(0, arByte.Length + Tcnt, (int)((FontOne)fts.FontTable[0]).nrtf[0], 0));
			}
			// A {fontname=...} token in the page-number format is read here, lowercased, and
			// trimmed of ';', spaces, '}' and quotes. It is registered with id -2 before the
			// document's own fonts.
			if (ps.PageNumFormat.Length > 0)
			{
				int pnPos = ps.PageNumFormat.ToLower().IndexOf("{fontname=");
				int poss = 0;
				string lecksmus = "";
				if (pnPos != -1)
				{
					poss = ps.PageNumFormat.ToLower().IndexOf("}", pnPos);
					if (poss != -1)
						lecksmus = ps.PageNumFormat.ToLower().Substring(pnPos + 10, poss - pnPos - 10);
					lecksmus = lecksmus.Trim(new char[] { ';', ' ', '}', '"' });
				}
				if(lecksmus.Length > 0)
				{
					strFont.Clear();
					strFont.Add(lecksmus);
					fts.AddFont(xref, -2, strFont, ts, 0);
				}
			}
			// The -8 leaves room for the fixed-offset keyword tests, which read several bytes past
			// i.
			while (i < pNum - 8)
			{
				if (arByte[i] == '\\')
				{
					// таблица стилей
					if (arByte[i + 1] == 's' && arByte[i + 2] == 't' && arByte[i + 3] == 'y' && arByte[i + 4] == 'l' && arByte[i + 5] == 'e'
						&& arByte[i + 6] == 's' && arByte[i + 7] == 'h' && arByte[i + 8] == 'e' && arByte[i + 9] == 'e' && arByte[i + 10] == 't'
						&& CheakDelim(arByte[i + 11]))
					{
						// endStyles is the brace that closes the style sheet group. arStyles and
						// arStyleNums stay paired by index: each \sN word saves the words gathered
						// so far as the previous style and records N for the next one.
						int endStyles = FindPairBracket(tf, i);
						i += 11;
						bool firstStyle = true;
						ArrayList arStyles = new ArrayList();
						ArrayList arStyleNums = new ArrayList();
						ByteClass curStyle = new ByteClass();
						ByteClass word = new ByteClass();
						while (i < endStyles)
						{
							if (arByte[i] == '\\')
							{
								word.Clear();
								word.Add(CntCheakByteObjClass(arByte, ref i));
								if (firstStyle)
								{
									// The first style has no previous style to close, so it only
									// records its number, or 0 when it does not start with \sN.
									if (word.b[1] == 's' && word.b[2] >= '0' && word.b[2] <= '9')
									{
										int posNum = 2;
										arStyleNums.Add(ByteToInt(word.b, ref posNum));
										word.Clear();
									}
									else
										arStyleNums.Add(0);
									curStyle.Add(word);
									firstStyle = false;
									continue;
								}
								if (word.b[1] == 's' && word.b[2] >= '0' && word.b[2] <= '9')
								{
									int posNum = 2;
									ByteClass style = new ByteClass(curStyle.len + 1);
									style.Add(curStyle);
									arStyles.Add(style);
									curStyle.Clear();
									arStyleNums.Add(ByteToInt(word.b, ref posNum));
									continue;
								}
								curStyle.Add(word);
								// \* opens an ignorable destination. i jumps to the brace that
								// closes that group, and together with the i++ below it stays on
								// that brace.
								if (word.b[1] == '*')
								{
									i = FindPairBracket(tf, i);
									i--;
								}
							}
							i++;
						}
						// The words after the last \sN form the final style.
						ByteClass lastStyle = new ByteClass(curStyle.len + 1);
						lastStyle.Add(curStyle);
						arStyles.Add(lastStyle);
						curStyle.Clear();
						// Each \sN reference in the rest of the document gets its style definition
						// inserted in front of it, so later parsing sees the formatting directly.
						// The scan below resumes at the end of the style sheet afterwards.
						int afterStyles = i;
						for (; i < size - 2; i++)
						{
							// When N is a known style, its words are inserted just before the
							// backslash, and i skips the inserted bytes so the same reference is
							// not expanded again. size and pNum grow by the inserted length.
							if (arByte[i] == '\\' && arByte[i + 1] == 's' && arByte[i + 2] >= '0' && arByte[i + 2] <= '9')
							{
								int posNum = i + 2;
								int idx = SearchInArrayInt(ByteToInt(arByte, ref posNum), arStyleNums);
								if (idx != -1)
									InsertStr(ref arByte, (ByteClass)arStyles[idx], i - 1);
								tf.posRtf = posNum;
								int addLen = idx != -1 ? ((ByteClass)arStyles[idx]).len : 0;
								i += addLen;
								size = size + addLen;
								pNum = pNum + addLen;
							}
						}
						i = afterStyles;
						// The insertion shifted every later byte, so the bracket lists are
						// rebuilt; every later FindPairBracket call depends on the new positions.
						FillInArray(arByte, tf);
					}
					// таблица шрифтов
					if (arByte[i + 1] == 'f' && arByte[i + 2] == 'o' && arByte[i + 3] == 'n' && arByte[i + 4] == 't' && arByte[i + 5] == 't'
						&& arByte[i + 6] == 'b' && arByte[i + 7] == 'l' && CheakDelim(arByte[i + 8]) && fts.FontTable.Count <= 2)
					{
						// Read only while the font table has at most two entries, which covers the
						// defaults added above. Each '\fN' entry gives a number, an optional
						// \fcharset value, and name text up to ';'. {\* ...} groups and other
						// control words inside an entry are skipped.
						int endFonts = FindPairBracket(tf, i);
						i += 8;
						for (; i < endFonts; i++)
						{
							if (arByte[i + 1] == '\\' && arByte[i + 2] == 'f' && CheakDelim(arByte[i + 3]))
							{
								// i moves onto the font number; after ByteToInt, i++ steps to the
								// byte that follows it.
								i += 3;
								int fontNum = ByteToInt(arByte, ref i);
								i++;
								int charset = 0;
								int endFont = FindPairBracket(tf, i);
								ByteClass fontName = new ByteClass(200);
								for (; i < endFont; i++)
								{
									if (arByte[i] == '{' && arByte[i + 1] == '\\' && arByte[i + 2] == '*')
									{
										// FindPairBracket gets the backslash at i + 1, so it finds
										// the end of this nested group; the i-- lets the loop's
										// increment land on that brace.
										i = FindPairBracket(tf, i + 1);
										i--;
									}
									else if (arByte[i] == '\\' && arByte[i + 1] == 'f' && arByte[i + 2] == 'c' && arByte[i + 3] == 'h' && arByte[i + 4] == 'a'
										&& arByte[i + 5] == 'r' && arByte[i + 6] == 's' && arByte[i + 7] == 'e' && arByte[i + 8] == 't')
									{
										// \fcharset is nine bytes long, and its number follows
										// directly.
										i += 9;
										charset = ByteToInt(arByte, ref i);
									}
									else
									{
										if (arByte[i] == ';')
											break;
										if (arByte[i] == '\\')
										{
											// Moves i to the last byte of the control word and its
											// parameter, so the loop's increment reaches the
											// following byte.
											for (; !CheakDelim(arByte[i + 1]) || (arByte[i + 1] >= '0' && arByte[i + 1] <= '9' || arByte[i + 1] == ';'); i++) { }
										}
										else
											fontName.Add(arByte[i]);
									}
								}
								// When the caller set a face, every font except those whose names
								// match the three symbol checks is registered under that face, so
								// the document's font numbers still resolve.
								if (ts.FontFace.name != -1 && fontName.IndexOf("wingdings") == -1 && fontName.IndexOf("symbol") == -1 && fontName.IndexOf("zapfdingbats") == -1)
								{
									fontName.Clear();
									fontName.Add(GetFontInHF(ts));
								}
								fts.AddFont(xref, fontNum, fontName, ts, charset);
							}
						}
						continue;
					}
					// таблица цветов
					if (arByte[i + 1] == 'c' && arByte[i + 2] == 'o' && arByte[i + 3] == 'l' && arByte[i + 4] == 'o' && arByte[i + 5] == 'r'
						&& arByte[i + 6] == 't' && arByte[i + 7] == 'b' && arByte[i + 8] == 'l')
					{
						// Colours are read as '\redR\greenG\blueB;' in exactly that order. The
						// fixed jumps of 7 and 6 step from the last digit of one value over
						// '\green' or '\blue' to the next number. Each ';' stores the current
						// colour and resets it, so an empty first entry becomes black.
						i += 9;
						int endColors = FindPairBracket(tf, i);
						int red = 0;
						int green = 0;
						int blue = 0;
						for (; i <= endColors; i++)
						{
							if (arByte[i] == '\\' && arByte[i + 1] == 'r' && arByte[i + 2] == 'e' && arByte[i + 3] == 'd' && CheakDelim(arByte[i + 4]))
							{
								i += 4;
								red = ByteToInt(arByte, ref i);
								i += 7;
								green = ByteToInt(arByte, ref i);
								i += 6;
								blue = ByteToInt(arByte, ref i);
							}
							if (arByte[i] == ';')
							{
								cls.AddColor(red, green, blue);
								red = 0;
								green = 0;
								blue = 0;
							}
						}
					}
					//секции
					if (arByte[i + 1] == 's' && arByte[i + 2] == 'e' && arByte[i + 3] == 'c' && arByte[i + 4] == 't'
						&& CheakDelim(arByte[i + 5]))
					{
						// A new section starts with copies of the previous section's break kind,
						// margins and size; later keywords overwrite only this section's entries.
						tf.sectNumber++;			// переходим на другую секцию
						// запоминаем ориентацию страницы
						int rr = (int)tf.sectSbk[tf.sectSbk.Count - 1];
						tf.sectSbk.Add(rr);			// берем посление значение и добавляем к этой секции

						float rr2 = (float)pp.arPageMarginLeft[pp.arPageMarginLeft.Count - 1];
						pp.arPageMarginLeft.Add(rr2);	// берем посление значение и добавляем к этой секции
						rr2 = (float)pp.arPageMarginRight[pp.arPageMarginRight.Count - 1];
						pp.arPageMarginRight.Add(rr2);	// берем посление значение и добавляем к этой секции
						rr2 = (float)pp.arPageMarginTop[pp.arPageMarginTop.Count - 1];
						pp.arPageMarginTop.Add(rr2);	// берем посление значение и добавляем к этой секции
						rr2 = (float)pp.arPageMarginBottom[pp.arPageMarginBottom.Count - 1];
						pp.arPageMarginBottom.Add(rr2);	// берем посление значение и добавляем к этой секции
						rr2 = (float)pp.arPageWidth[pp.arPageWidth.Count - 1];
						pp.arPageWidth.Add(rr2);	// берем посление значение и добавляем к этой секции
						rr2 = (float)pp.arPageHeight[pp.arPageHeight.Count - 1];
						pp.arPageHeight.Add(rr2);	// берем посление значение и добавляем к этой секции
					}

					// разрывы страниц
					if (arByte[i + 1] == 's' && arByte[i + 2] == 'b' && arByte[i + 3] == 'k' && arByte[i + 4] == 'n'
						&& arByte[i + 5] == 'o' && arByte[i + 6] == 'n' && arByte[i + 7] == 'e' && CheakDelim(arByte[i + 8]))
					{
						i += 8;
						// Break kinds: none 1, col 2, page 3, even 4, odd 5, stored for the
						// current section.
						tf.sectSbk[tf.sectSbk.Count - 1] = 1;
						continue;
					}
					if (arByte[i + 1] == 's' && arByte[i + 2] == 'b' && arByte[i + 3] == 'k' && arByte[i + 4] == 'c'
						&& arByte[i + 5] == 'o' && arByte[i + 6] == 'l' && CheakDelim(arByte[i + 7]))
					{
						i += 8;
						tf.sectSbk[tf.sectSbk.Count - 1] = 2;
						continue;
					}
					if (arByte[i + 1] == 's' && arByte[i + 2] == 'b' && arByte[i + 3] == 'k' && arByte[i + 4] == 'p'
						&& arByte[i + 5] == 'a' && arByte[i + 6] == 'g' && arByte[i + 7] == 'e' && CheakDelim(arByte[i + 8]))
					{
						i += 8;
						tf.sectSbk[tf.sectSbk.Count - 1] = 3;
						continue;
					}
					if (arByte[i + 1] == 's' && arByte[i + 2] == 'b' && arByte[i + 3] == 'k' && arByte[i + 4] == 'e'
						&& arByte[i + 5] == 'v' && arByte[i + 6] == 'e' && arByte[i + 7] == 'n' && CheakDelim(arByte[i + 8]))
					{
						i += 8;
						tf.sectSbk[tf.sectSbk.Count - 1] = 4;
						continue;
					}
					if (arByte[i + 1] == 's' && arByte[i + 2] == 'b' && arByte[i + 3] == 'k' && arByte[i + 4] == 'o'
						&& arByte[i + 5] == 'd' && arByte[i + 6] == 'd' && CheakDelim(arByte[i + 7]))
					{
						i += 8;
						tf.sectSbk[tf.sectSbk.Count - 1] = 5;
						continue;
					}
					//page height
					if (arByte[i + 1] == 'p' && arByte[i + 2] == 'g' && arByte[i + 3] == 'h' && arByte[i + 4] == 's' && arByte[i + 5] == 'x'
					 && arByte[i + 6] == 'n' && CheakDelim(arByte[i + 7]))
					{
						i += 7;
						// RTF sizes are in twips, and integer division by 20 gives points, so
						// \paperh15840 gives 792. The value is stored both as the live size and as
						// this section's entry.
						pp.pageHeight = ByteToInt(arByte, ref i) / 20; 
						pp.arPageHeight[tf.sectNumber] = pp.pageHeight;
						continue;
					}
					//page width
					if (arByte[i + 1] == 'p' && arByte[i + 2] == 'g' && arByte[i + 3] == 'w' && arByte[i + 4] == 's' && arByte[i + 5] == 'x'
					 && arByte[i + 6] == 'n' && CheakDelim(arByte[i + 7]))
					{
						i += 7;
						pp.pageWidth = ByteToInt(arByte, ref i) / 20;
						pp.arPageWidth[tf.sectNumber] = pp.pageWidth;
						continue;
					}
					if (arByte[i + 1] == 'p' && arByte[i + 2] == 'a' && arByte[i + 3] == 'p' && arByte[i + 4] == 'e' && arByte[i + 5] == 'r'
					 && arByte[i + 6] == 'h' && CheakDelim(arByte[i + 7]))
					{
						i += 7;
						pp.pageHeight = ByteToInt(arByte, ref i) / 20;
						pp.arPageHeight[tf.sectNumber] = pp.pageHeight;
						continue;
					}
					if (arByte[i + 1] == 'p' && arByte[i + 2] == 'a' && arByte[i + 3] == 'p' && arByte[i + 4] == 'e' && arByte[i + 5] == 'r'
					 && arByte[i + 6] == 'w' && CheakDelim(arByte[i + 7]))
					{
						i += 7;
						pp.pageWidth = ByteToInt(arByte, ref i) / 20;
						pp.arPageWidth[tf.sectNumber] = pp.pageWidth;
						continue;
					}
					// Margin Left
					if (arByte[i + 1] == 'm' && arByte[i + 2] == 'a' && arByte[i + 3] == 'r' && arByte[i + 4] == 'g' && arByte[i + 5] == 'l'
					 && CheakDelim(arByte[i + 6]))
					{
						i += 6;
						// \margl1440 gives 72 points, kept both live and for the current section.
						pp.pageMarginLeft = ByteToInt(arByte, ref i) / 20;
						pp.arPageMarginLeft[tf.sectNumber] = pp.pageMarginLeft;
						continue;
					}
					// Margin Right
					if (arByte[i + 1] == 'm' && arByte[i + 2] == 'a' && arByte[i + 3] == 'r' && arByte[i + 4] == 'g' && arByte[i + 5] == 'r'
					 && CheakDelim(arByte[i + 6]))
					{
						i += 6;
						pp.pageMarginRight = ByteToInt(arByte, ref i) / 20;
						pp.arPageMarginRight[tf.sectNumber] = pp.pageMarginRight;
						continue;
					}
					// Margin Bottom
					if (arByte[i + 1] == 'm' && arByte[i + 2] == 'a' && arByte[i + 3] == 'r' && arByte[i + 4] == 'g' && arByte[i + 5] == 'b'
					 && CheakDelim(arByte[i + 6]))
					{
						i += 6;
						pp.pageMarginBottom = ByteToInt(arByte, ref i) / 20;
						pp.arPageMarginBottom[tf.sectNumber] = pp.pageMarginBottom;
						continue;
					}
					// Margin Top
					if (arByte[i + 1] == 'm' && arByte[i + 2] == 'a' && arByte[i + 3] == 'r' && arByte[i + 4] == 'g' && arByte[i + 5] == 't'
					 && CheakDelim(arByte[i + 6]))
					{
						i += 6;
						pp.pageMarginTop = ByteToInt(arByte, ref i) / 20;
						pp.arPageMarginTop[tf.sectNumber] = pp.pageMarginTop;
						continue;
					}
				}
				i++;
			} // for arByte
			//установим 4 стиля, которые будут использоваться в роме редко. Необходимо определить, 
			//может что-то из них там и будет
			if (cls.ColorTable.Count < 1)
				cls.AddColor(0, 0, 0);
			tf.arColor.Add(new PosStruct(0, arByte.Length + Tcnt, 0, 0));
			// When the caller set all three colour values, the colour table is replaced by that
			// single colour and the colour range is rebuilt to point at it.
			if (ts.FontColor.dftColor != -1 && ts.FontColor.blue != -1 && ts.FontColor.red != -1)
			{
				cls.ColorTable.Clear();
				cls.AddColor(ts.FontColor.dftColor, ts.FontColor.blue, ts.FontColor.red);
				tf.arColor.Clear();
				tf.arColor.Add(new PosStruct(0, arByte.Length + Tcnt, 0, 0));
			}


			// Each formatting attribute starts with one entry covering the whole text. The value
			// is 0, except 1 for arV and arSuperSub, and 12 or the caller's size for arFs.
			tf.arBold.Add(new PosStruct(0, arByte.Length + Tcnt, 0, 0));
			tf.arItalic.Add(new PosStruct(0, arByte.Length + Tcnt, 0, 0));
			tf.arCaps.Add(new PosStruct(0, arByte.Length + Tcnt, 0, 0));
			tf.arV.Add(new PosStruct(0, arByte.Length + Tcnt, 1, 0));
			tf.arFi.Add(new PosStruct(0, arByte.Length + Tcnt, 0, 0));
			if (ts.FontSize == 0)
				tf.arFs.Add(new PosStruct(0, arByte.Length + Tcnt, 12, 0));
			else
				tf.arFs.Add(new PosStruct(0, arByte.Length + Tcnt, ts.FontSize, 0));
			tf.arUpDn.Add(new PosStruct(1, arByte.Length + Tcnt, 0, 0));
			tf.arExpnd.Add(new PosStruct(1, arByte.Length + Tcnt, 0, 0));
			tf.arSuperSub.Add(new PosStruct(1, arByte.Length + Tcnt, 1, 0));

			// вносим первый href
			ByteClass aaa = new ByteClass();
			tf.arUrlAddres.Add(new UrlStruct(aaa, 1, 1, 1, 1, 0, 1));

			// вносим первую реверсивну заливку
			tf.arColorBk.Add(new ColorBkStruct(0, 10000, 1, 1, 1, 1, arByte.Length + Tcnt));
			tf.arColorBk2.Add(new ColorBkStruct(0, 10000, 1, 1, 1, 1, arByte.Length + Tcnt));

			// An alignment set by the caller replaces the document's default alignment.
			if(ts.TextAligment.align != -1)
				tf.alignmentText = ts.TextAligment.align;
			
			// установка параметров страницы
			if(!ps.PageMarginLeft.GetIsEmptyValue())
				pp.pageMarginLeft = ps.PageMarginLeft.inch;
			// Caller margins override the document values in the live settings, and
			// NeedPageProperties leaves them alone because they are not empty.
			if(!ps.PageMarginRight.GetIsEmptyValue())
				pp.pageMarginRight = ps.PageMarginRight.inch;
			if(!ps.PageMarginTop.GetIsEmptyValue())
				pp.pageMarginTop = ps.PageMarginTop.inch;
			if(!ps.PageMarginBottom.GetIsEmptyValue())
				pp.pageMarginBottom = ps.PageMarginBottom.inch;
			// A caller size goes width to pageHeight and height to pageWidth; NeedPageProperties
			// uses the same pairing.
			if(ps.PageSize.width != -1f)
				pp.pageHeight = ps.PageSize.width;
			if(ps.PageSize.height != -1f)
				pp.pageWidth = ps.PageSize.height;
			// A non-zero mode forces orientation by swapping when needed. Mode 1 makes the width
			// the shorter side, so 792×612 becomes 612×792. Mode -1 makes the width the longer
			// side.
			if(ps.PageOrientation.mode != 0)
			{
				if(ps.PageOrientation.mode != -1 && pp.pageWidth > pp.pageHeight)
				{
					float rr = pp.pageWidth;
					pp.pageWidth = pp.pageHeight;
					pp.pageHeight = rr;
				}
				if(ps.PageOrientation.mode != 1 && pp.pageWidth < pp.pageHeight)
				{
					float rr = pp.pageWidth;
					pp.pageWidth = pp.pageHeight;
					pp.pageHeight = rr;
				}
			}
			// вычисляем ширину текстового поля
			pp.textWidth = pp.pageWidth - pp.pageMarginRight - pp.pageMarginLeft;
			// The text area and the starting caret come from the final size and margins.
			pp.textHeight = pp.pageHeight - pp.pageMarginTop - pp.pageMarginBottom;
			// устанавливаем каретку на начальную позицию
			pp.curx = pp.pageMarginLeft;
			pp.cury = pp.pageHeight - pp.pageMarginTop;
			// The second scan pairs HeaderFooter entries with sections: entry 0 here, plus one at
			// each \sect copied from the previous entry, so headers carry into sections that do
			// not redefine them.
			tf.HeaderFooter.Add(new HeaderFooterStruct());
			tf.sectNumber = 0;
			for (i = 0; i < pNum - 8; i++)
			{
				if (arByte[i] == '\\')
				{

					// узнаем какой на сколько колонтитулов поделен всего текст. это нужно для вычесления начальной позиции
					if (arByte[i + 1] == 's' && arByte[i + 2] == 'e' && arByte[i + 3] == 'c' && arByte[i + 4] == 't'
						&& CheakDelim(arByte[i + 5]))
					{
						tf.sectNumber++;	// секцию и колонтитул зачем то связали т.е одна секция = 1 колонтитул всегда

						tf.HeaderFooter.Add(new HeaderFooterStruct((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]));

					}

					if (arByte[i + 1] == 't' && arByte[i + 2] == 'i' && arByte[i + 3] == 't'
						&& arByte[i + 4] == 'l' && arByte[i + 5] == 'e' && arByte[i + 6] == 'p'
						&& arByte[i + 7] == 'g' && CheakDelim(arByte[i + 8]))
					{
						// \titlepg makes StrInHF skip the page number on the very first page.
						tf.pgnTitle = 1;
					}
					if (arByte[i + 1] == 'p' && arByte[i + 2] == 'g' && arByte[i + 3] == 'n' && arByte[i + 4] == 's'
						&& arByte[i + 5] == 't' && arByte[i + 6] == 'a' && arByte[i + 7] == 'r'
						&& arByte[i + 8] == 't' && CheakDelim(arByte[i + 9]))
					{
						int j2 = (i + 9);
						// \pgnstartN sets the number printed on the first page.
						tf.pgnStart = ByteToInt(arByte, ref j2);
					}
					if (arByte[i + 1] == 'h' && arByte[i + 2] == 'e' && arByte[i + 3] == 'a' && arByte[i + 4] == 'd'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && arByte[i + 7] == 'y' && CheakDelim(arByte[i + 8]))
					{
						// \headery and \footery give header and footer distances from the page
						// edges in twips, stored in points on the current entry.
						i += 8;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posHeaderY = ByteToInt(arByte, ref i) / 20;
					}

					if (arByte[i + 1] == 'f' && arByte[i + 2] == 'o' && arByte[i + 3] == 'o' && arByte[i + 4] == 't'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && arByte[i + 7] == 'y' && CheakDelim(arByte[i + 8]))
					{
						i += 8;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY = ByteToInt(arByte, ref i) / 20;
					}
					// теперь идет разбор колонтитулов. четыре штуки
					// для каждой последовательности в цикле запускается парсер, который заполняет приходящую 
					// последовательность byte'ов структурой PdfStructure

					if (arByte[i + 1] == 'h' && arByte[i + 2] == 'e' && arByte[i + 3] == 'a' && arByte[i + 4] == 'd'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && CheakDelim(arByte[i + 7]) && ts.GetHeader().Length <= 0)
					{
						// Document headers are used only when the caller gave no header. Each is
						// parsed by a new Parser on copies of tf and pp, so the body's format
						// state and cursor stay untouched. Parsing starts after the keyword and
						// one delimiter, at pageHeight - posHeaderY, and stops at the group's
						// closing brace. The bottom margin of -1000 puts the lower limit far below
						// the page.
						TextFormat tf2;
						PageProperties pp2;
						Parser parser;

						tf2 = new TextFormat();
						pp2 = new PageProperties(pp);
						pp2.cury = (pp.pageHeight - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posHeaderY);
						tf2.TextFormatCopy(tf);
						tf2.posRtf = i + 6;					// для этого колонтитула нет слова Header, смещаем адрес
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
					
						parser = new Parser();
						tf2.getParamParagraph = true;
					
						//удаляем последние сдвиги текста для колонтитулов он вертикально не сдвигается
						pp2.pageMarginBottom = -1000f;
						parser.Parse(xref, arByte, fts, cls, pcts, pp2, tf2, FindPairBracket(tf, i),  ts, ps, new Table());
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeader.Clear();
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeader.Add(parser.toStream);
						// если не был вычислен сдвиг, то заранее вычисленный для колонтитула остается.
						if (pp2.cury < pp.pageHeight - pp.pageMarginTop)
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderMargin = pp.pageHeight - pp.pageMarginTop - pp2.cury;
						else
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderMargin = 0;
						if (tf2.shpPosMinPos != 100000f && tf2.shpPosMinPos < pp2.cury)
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderMargin = pp.pageHeight - pp.pageMarginTop - tf2.shpPosMinPos;
						// The header's NUMPAGES position and page-number placement are copied up
						// for PageCreate and StrInHF.
						tf.posNumPages = tf2.posNumPages;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
					}

					// правый колонтитул
					if (arByte[i + 1] == 'h' && arByte[i + 2] == 'e' && arByte[i + 3] == 'a' && arByte[i + 4] == 'd'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && arByte[i + 7] == 'r' && CheakDelim(arByte[i + 8]) && ts.GetHeader().Length <= 0)
					{
						// Right-hand header: the same parse, one byte further on because the
						// keyword is longer, stored in streamHeaderr.
						TextFormat tf2;
						PageProperties pp2;
						Parser parser;
						tf2 = new TextFormat();
						pp2 = new PageProperties(pp);
						pp2.cury = (pp.pageHeight - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posHeaderY);
						tf2.TextFormatCopy(tf);
						tf2.posRtf = i + 7;					// для этого колонтитула нет слова Header, смещаем адрес
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
						parser = new Parser();
						tf2.getParamParagraph = true;

						pp2.pageMarginBottom = -1000f;
						parser.Parse(xref, arByte, fts, cls, pcts, pp2, tf2,FindPairBracket(tf, i),  ts, ps, new Table());
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeaderr.Clear();
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeaderr.Add(parser.toStream);
						if (pp2.cury < pp.pageHeight - pp.pageMarginTop)
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderrMargin = pp.pageHeight - pp.pageMarginTop - pp2.cury;
						else
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderrMargin = 0;
						tf.posNumPages = tf2.posNumPages;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
					}
					// колонтитул первой страницы
					if (arByte[i + 1] == 'h' && arByte[i + 2] == 'e' && arByte[i + 3] == 'a' && arByte[i + 4] == 'd'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && arByte[i + 7] == 'f'
						&& CheakDelim(arByte[i + 8]) && ts.GetHeader().Length <= 0)
					{
						// First-page header, stored in streamHeaderf, which StrInHF and
						// FindMargHeadrFooter use only on a section's first page.
						TextFormat tf2;
						PageProperties pp2;
						Parser parser;
						int cntBr;
						tf2 = new TextFormat();
						pp2 = new PageProperties(pp);
						pp2.cury = pp.pageHeight - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posHeaderY;
						tf2.TextFormatCopy(tf);
						tf2.posRtf = i + 7;					// смещаем строку т.к idheaderf на два символа больше
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
						parser = new Parser();
						tf2.getParamParagraph = true;

						pp2.pageMarginBottom = -1000f;
						cntBr = FindPairBracket(tf, i);
						parser.Parse(xref, arByte, fts, cls, pcts, pp2, tf2,cntBr,  ts, ps, new Table());
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeaderf.Clear();
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeaderf.Add(parser.toStream);
						// если не был вычислен сдвиг, то заранее вычисленный для колонтитула остается.
						if (pp2.cury < pp.pageHeight - pp.pageMarginTop)
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderfMargin = pp.pageHeight - pp.pageMarginTop - pp2.cury;
						else
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderfMargin = 0;
						tf.posNumPages = tf2.posNumPages;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
					}
					// левый колонтитул
					if (arByte[i + 1] == 'h' && arByte[i + 2] == 'e' && arByte[i + 3] == 'a' && arByte[i + 4] == 'd'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && arByte[i + 7] == 'l' && CheakDelim(arByte[i + 8]) && ts.GetHeader().Length <= 0)
					{

						// Left-hand header: the same parse, stored in streamHeaderl.
						TextFormat tf2;
						PageProperties pp2;
						Parser parser;
						int cntBr;
						tf2 = new TextFormat();
						pp2 = new PageProperties(pp);
						pp2.cury = pp.pageHeight - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posHeaderY;
						tf2.TextFormatCopy(tf);
						tf2.posRtf = i + 7;					// для этого колонтитула нет слова Headerl, смещаем адрес
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
						parser = new Parser();
						tf2.getParamParagraph = true;

						pp2.pageMarginBottom = -1000f;
						cntBr = FindPairBracket(tf, i);
						parser.Parse(xref, arByte, fts, cls, pcts, pp2, tf2,cntBr,  ts, ps, new Table());
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeaderl.Clear();
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeaderl.Add(parser.toStream);

						if (pp2.cury < pp.pageHeight - pp.pageMarginTop)
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderlMargin = pp.pageHeight - pp.pageMarginTop - pp2.cury;
						else
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderlMargin = 0;
						tf.posNumPages = tf2.posNumPages;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
					}
					if (arByte[i + 1] == 'f' && arByte[i + 2] == 'o' && arByte[i + 3] == 'o' && arByte[i + 4] == 't'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && CheakDelim(arByte[i + 7]) 
						&& ts.GetFooter().Length <= 0)
					{
						// Footers are parsed twice. The first pass, from the top margin, only
						// measures the footer height, curposy, and its output is discarded. The
						// second pass starts at curposy + posFooterY, so the footer ends
						// posFooterY above the page bottom: a height of 30 with \footery 36 starts
						// at 66 and ends at 36.
						int cntBr;
						TextFormat tf2;
						PageProperties pp2;
						Parser parser;
						cntBr = FindPairBracket(tf, i);
						tf2 = new TextFormat();
						pp2 = new PageProperties(pp);
						pp2.cury = pp.pageHeight - pp.pageMarginTop;
						tf2.TextFormatCopy(tf);
						tf2.posRtf = i + 6;					// для этого колонтитула нет слова Header, смещаем адрес
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;

						parser = new Parser();
						tf2.getParamParagraph = true;
						parser.Parse(xref, arByte, fts, cls,  pcts, pp2, tf2,cntBr, ts, ps, new Table());
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
						tf.posNumPages = tf2.posNumPages;
						float curposy = pp.pageHeight - pp.pageMarginTop - pp2.cury;
						parser.toStream.Clear();

						tf2.TextFormatCopy(tf);
						tf2.headerFooterWrite = -1;
						pp2.PagePropertiesCopy(pp);
						tf2.posRtf = i + 6;					// для этого колонтитула нет слова Footer, смещаем адрес
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;

						// addFooterMargin is how far the footer rises above the bottom margin:
						// margin 72, footery 36 and height 50 give 50 - 36 = 14, and a smaller
						// footer gives 0.
						if (curposy > pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY)
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterMargin = curposy - (pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY);	//вычитываем указанное смещение
						else
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterMargin = 0;

						pp2.cury = curposy + ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY;	//смещаем высоту страницы
						pp2.pageMarginBottom = -1000f;	// устанавливаем высоту страниц
						tf2.getParamParagraph = true;
						parser.Parse(xref, arByte, fts, cls,  pcts, pp2, tf2,cntBr,  ts, ps, new Table());
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooter.Clear();
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooter.Add(parser.toStream);
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
					}
					// заголовок для footerr
					if (arByte[i + 1] == 'f' && arByte[i + 2] == 'o' && arByte[i + 3] == 'o' && arByte[i + 4] == 't'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && arByte[i + 7] == 'r' && CheakDelim(arByte[i + 8]) && ts.GetFooter().Length <= 0)
					{
						// Right-hand footer, using the same measure-then-place parse.
						int cntBr;
						TextFormat tf2;
						PageProperties pp2;
						Parser parser;
						cntBr = FindPairBracket(tf, i);
						tf2 = new TextFormat();
						pp2 = new PageProperties(pp);
						pp2.cury = pp.pageHeight - pp.pageMarginTop;
						tf2.TextFormatCopy(tf);
						tf2.posRtf = i + 7;					// для этого колонтитула нет слова Footerr, смещаем адрес
						parser = new Parser();
						tf2.getParamParagraph = true;
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
						parser.Parse(xref, arByte, fts, cls,  pcts, pp2, tf2,cntBr,  ts, ps, new Table());
						tf.posNumPages = tf2.posNumPages;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
						float curposy = pp.pageHeight - pp.pageMarginTop - pp2.cury;
						parser.toStream.Clear();
						tf2.TextFormatCopy(tf);
						tf2.headerFooterWrite = -1;
						pp2.PagePropertiesCopy(pp);
						tf2.posRtf = i + 7;					// для этого колонтитула нет слова Footer, смещаем адрес
						if (curposy > pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY)
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterrMargin = curposy - (pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY);	//вычитываем указанное смещение
						else
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterrMargin = 0;

						pp2.cury = curposy + ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY;	//смещаем высоту страницы
						pp2.pageMarginBottom = -1000f;	// устанавливаем высоту страниц
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
						tf2.getParamParagraph = true;
						parser.Parse(xref, arByte, fts, cls, pcts, pp2, tf2,cntBr, ts, ps, new Table());
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooterr.Clear();
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooterr.Add(parser.toStream);
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
					}
					// заголовок для footerl
					if (arByte[i + 1] == 'f' && arByte[i + 2] == 'o' && arByte[i + 3] == 'o' && arByte[i + 4] == 't'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && arByte[i + 7] == 'l' && CheakDelim(arByte[i + 8]) 
						&& ts.GetFooter().Length <= 0)
					{
						// Left-hand footer, using the same measure-then-place parse.
						int cntBr;
						TextFormat tf2;
						PageProperties pp2;
						Parser parser;
						cntBr = FindPairBracket(tf, i);
						tf2 = new TextFormat();
						pp2 = new PageProperties(pp);
						pp2.cury = pp.pageHeight - pp.pageMarginTop;
						tf2.TextFormatCopy(tf);
						tf2.posRtf = i + 7;					// для этого колонтитула нет слова Footerl, смещаем адрес
						parser = new Parser();
						tf2.getParamParagraph = true;
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
						parser.Parse(xref, arByte, fts, cls,  pcts, pp2, tf2, cntBr, ts, ps, new Table());
						tf.posNumPages = tf2.posNumPages;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
						float curposy = pp.pageHeight - pp.pageMarginTop - pp2.cury;
						parser.toStream.Clear();
						tf2.TextFormatCopy(tf);
						tf2.headerFooterWrite = -1;
						pp2.PagePropertiesCopy(pp);
						tf2.posRtf = i + 7;					// для этого колонтитула нет слова Footer, смещаем адрес

						if (curposy > pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY)
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterlMargin = curposy - (pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY);	//вычитываем указанное смещение
						else
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterlMargin = 0;

						pp2.cury = curposy + ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY;	//смещаем высоту страницы
						pp2.pageMarginBottom = -1000f;	// устанавливаем высоту страниц
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
						tf2.getParamParagraph = true;
						parser.Parse(xref, arByte, fts, cls, pcts, pp2, tf2,cntBr,  ts, ps, new Table());
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooterl.Clear();
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooterl.Add(parser.toStream);
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
					}
					// заголовок для footerf
					if (arByte[i + 1] == 'f' && arByte[i + 2] == 'o' && arByte[i + 3] == 'o' && arByte[i + 4] == 't'
						&& arByte[i + 5] == 'e' && arByte[i + 6] == 'r' && arByte[i + 7] == 'f' && CheakDelim(arByte[i + 8])
						&& ts.GetFooter().Length <= 0)	// это заголовок титульной страницы
					{
						int cntBr;
						TextFormat tf2;
						PageProperties pp2;
						Parser parser;
						cntBr = FindPairBracket(tf, i);
						tf2 = new TextFormat();
						pp2 = new PageProperties(pp);
						// The first-page footer is measured from the full page height instead of
						// from below the top margin; curposy subtracts from that same start, so
						// the height comes out the same.
						pp2.cury = pp.pageHeight;
						tf2.TextFormatCopy(tf);
						tf2.posRtf = i + 7;	// смещаем строку т.к idheaderf на два символа больше
						parser = new Parser();
						tf2.getParamParagraph = true;
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
						parser.Parse(xref, arByte, fts, cls, pcts, pp2, tf2,cntBr,  ts, ps, new Table());
						tf.posNumPages = tf2.posNumPages;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
						float curposy = pp.pageHeight - pp2.cury;
						parser.toStream.Clear();
						tf2.TextFormatCopy(tf);
						tf2.headerFooterWrite = -1;
						pp2.PagePropertiesCopy(pp);
						tf2.posRtf = i + 7;					// для этого колонтитула нет слова Footerf, смещаем адрес
						if (curposy > pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY)
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterfMargin = curposy - (pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY);	//вычитываем указанное смещение
						else
							((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterfMargin = 0;

						pp2.cury = curposy + ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY;	//смещаем высоту страницы
						pp2.pageMarginBottom = -1000f;	// устанавливаем высоту страниц
						if (CheakDelim(arByte[tf2.posRtf + 1]))
							tf2.posRtf++;
						tf2.getParamParagraph = true;
						parser.Parse(xref, arByte, fts, cls, pcts, pp2, tf2,cntBr, ts, ps, new Table());
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooterf.Clear();
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooterf.Add(parser.toStream);
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
						((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
					}
				} // \\

			}// walk in byte massiv
			// A caller header is stored in the last HeaderFooter entry, where StrInHF reads it;
			// document header keywords were skipped above. The string is padded with a space on
			// each side and gets its own bracket lists. Its paragraph alignment is read by
			// GetAlignmentPar, and it is parsed as a separate buffer from position 0.
			if (ts.GetHeader().Length > 0)
			{
				TextFormat tf2;
				PageProperties pp2;
				Parser parser;
				tf2 = new TextFormat();
				pp2 = new PageProperties(pp);
				pp2.cury = (pp.pageHeight - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posHeaderY);
				tf2.TextFormatCopy(tf);
				tf2.posRtf = i + 6;
				if (CheakDelim(arByte[tf2.posRtf + 1]))
					tf2.posRtf++;
				parser = new Parser();
				tf2.getParamParagraph = true;
				//удаляем последние сдвиги текста для колонтитула он вертикально не сдвигается
				pp2.pageMarginBottom = -1000f;
				if (ts.GetHeader().Length > 0)
				{
					ByteClass bclsad = new ByteClass(ts.GetHeader().Length + 2);
					bclsad.Add(" ");
					bclsad.Add(ts.GetHeader());
					bclsad.Add(" ");
					tf2.posRtf = 0;
					FillInArray(bclsad.b, tf2);
					parser.GetAlignmentPar(bclsad.b, 0, tf2, pp2, ts);
					tf2.getParamParagraph = false;
					parser.Parse(xref, bclsad.b, fts, cls, pcts, pp2, tf2, ts.GetHeader().Length + 2, ts, ps, new Table());
				}
				else
					parser.Parse(xref, arByte, fts, cls,  pcts, pp2, tf2, FindPairBracket(tf, i), ts, ps, new Table());
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeader.Clear();
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeader.Add(parser.toStream);
				// если не был вычислен сдвиг, то заранее вычисленный для колонтитула остается.

				if (pp2.cury < pp.pageHeight - pp.pageMarginTop)
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderMargin = pp.pageHeight - pp.pageMarginTop - pp2.cury;
				else
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderMargin = 0;
				if (tf2.shpPosMinPos != 100000f && tf2.shpPosMinPos < pp2.cury)
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderMargin = pp.pageHeight - pp.pageMarginTop - tf2.shpPosMinPos;
				tf.posNumPages = tf2.posNumPages;
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
			}
			// The caller's title header goes the same way into streamHeaderf.
			if (ts.GetTitleHeader().Length > 0)
			{
				TextFormat tf2;
				PageProperties pp2;
				Parser parser;
				tf2 = new TextFormat();
				pp2 = new PageProperties(pp);
				pp2.cury = (pp.pageHeight - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posHeaderY);
				tf2.TextFormatCopy(tf);
				tf2.posRtf = i + 6;					// для этого колонтитула нет слова Header, смещаем адрес
				if (CheakDelim(arByte[tf2.posRtf + 1]))
					tf2.posRtf++;
				parser = new Parser();
				tf2.getParamParagraph = true;
				//удаляем последние сдвиги текста для колонтитула он вертикально не сдвигается
				pp2.pageMarginBottom = -1000f;
				if (ts.GetTitleHeader().Length > 0)
				{
					ByteClass bclsad = new ByteClass(ts.GetHeader().Length + 2);
					bclsad.Add(" ");
					bclsad.Add(ts.GetTitleHeader());
					bclsad.Add(" ");
					tf2.posRtf = 0;
					FillInArray(bclsad.b, tf2);
					parser.GetAlignmentPar(bclsad.b, 0, tf2, pp2, ts);
					tf2.getParamParagraph = false;
					parser.Parse(xref, bclsad.b, fts, cls, pcts, pp2, tf2, ts.GetTitleHeader().Length + 2,ts, ps, new Table());
				}
				else
					parser.Parse(xref, arByte, fts, cls, pcts, pp2, tf2, FindPairBracket(tf, i), ts, ps, new Table());
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeaderf.Clear();
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeaderf.Add(parser.toStream);
				// если не был вычислен сдвиг, то заранее вычисленный для колонтитула остается.

				if (pp2.cury < pp.pageHeight - pp.pageMarginTop)
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderfMargin = pp.pageHeight - pp.pageMarginTop - pp2.cury;
				else
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderfMargin = 0;
				if (tf2.shpPosMinPos != 100000f && tf2.shpPosMinPos < pp2.cury)
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addHeaderfMargin = pp.pageHeight - pp.pageMarginTop - tf2.shpPosMinPos;
				tf.posNumPages = tf2.posNumPages;
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
			}
			// The caller footer uses the same two-pass measure-then-place scheme as document
			// footers, with both passes over the padded string.
			if (ts.GetFooter().Length > 0)
			{
				TextFormat tf2;
				PageProperties pp2;
				Parser parser;
				tf2 = new TextFormat();
				pp2 = new PageProperties(pp);
				pp2.cury = pp.pageHeight - pp.pageMarginTop;
				tf2.TextFormatCopy(tf);
				tf2.posRtf = i + 6;					// для этого колонтитула нет слова Header, смещаем адрес
				if (CheakDelim(arByte[tf2.posRtf + 1]))
					tf2.posRtf++;
				parser = new Parser();
				tf2.getParamParagraph = true;

				ByteClass bclsad;
				if (ts.GetFooter().Length > 0)
				{
					bclsad = new ByteClass(ts.GetFooter().Length + 2);
					bclsad.Add(" ");
					bclsad.Add(ts.GetFooter());
					bclsad.Add(" ");
					tf2.posRtf = 0;
					FillInArray(bclsad.b, tf2);
					parser.GetAlignmentPar(bclsad.b, 0, tf2, pp2, ts);
					tf2.getParamParagraph = false;
					parser.Parse(xref, bclsad.b, fts, cls, pcts, pp2, tf2, ts.GetFooter().Length + 2,ts, ps, new Table());
				}
				tf.posNumPages = tf2.posNumPages;
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
				float curposy = pp.pageHeight - pp.pageMarginTop - pp2.cury;
				parser.toStream.Clear();

				tf2.TextFormatCopy(tf);
				tf2.headerFooterWrite = -1;
				pp2.PagePropertiesCopy(pp);

				tf2.posRtf = i + 6;					// для этого колонтитула нет слова Footer, смещаем адрес
				if (CheakDelim(arByte[tf2.posRtf + 1]))
					tf2.posRtf++;
				if (curposy > pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY)
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterMargin = curposy - (pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY);	//вычитываем указанное смещение
				else
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterMargin = 0;

				pp2.cury = curposy + ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY;	//смещаем высоту страницы
				pp2.pageMarginBottom = -1000f;	// устанавливаем высоту страниц

				if (ts.GetFooter().Length > 0)
				{
					bclsad = new ByteClass(ts.GetFooter().Length + 2);
					bclsad.Add(" ");
					bclsad.Add(ts.GetFooter());
					bclsad.Add(" ");
					tf2.posRtf = 0;
					FillInArray(bclsad.b, tf2);
					parser.GetAlignmentPar(bclsad.b, 0, tf2, pp2, ts);
					tf2.getParamParagraph = false;
					parser.Parse(xref, bclsad.b, fts, cls, pcts, pp2, tf2, ts.GetFooter().Length + 2,ts, ps, new Table());
				}
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooter.Clear();
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooter.Add(parser.toStream);
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
			}
			// The caller's title footer follows the same two passes and goes to streamFooterf.
			if (ts.GetTitleFooter().Length > 0)	// это заголовок титульной страницы
			{
				TextFormat tf2;
				PageProperties pp2;
				Parser parser;
				tf2 = new TextFormat();
				pp2 = new PageProperties(pp);
				pp2.cury = pp.pageHeight - pp.pageMarginTop;
				tf2.TextFormatCopy(tf);
				tf2.posRtf = i + 6;
				if (CheakDelim(arByte[tf2.posRtf + 1]))
					tf2.posRtf++;
				parser = new Parser();
				tf2.getParamParagraph = true;

				ByteClass bclsad;
				if (ts.GetTitleFooter().Length > 0)
				{
					bclsad = new ByteClass(ts.GetTitleFooter().Length + 2);
					bclsad.Add(" ");
					bclsad.Add(ts.GetTitleFooter());
					bclsad.Add(" ");
					tf2.posRtf = 0;
					FillInArray(bclsad.b, tf2);
					parser.GetAlignmentPar(bclsad.b, 0, tf2, pp2, ts);
					tf2.getParamParagraph = false;
					parser.Parse(xref, bclsad.b, fts, cls, pcts, pp2, tf2, ts.GetTitleFooter().Length + 2, ts, ps, new Table());
				}
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrX = tf2.pgnCyrX;
				tf.posNumPages = tf2.posNumPages;
				float curposy = pp.pageHeight - pp.pageMarginTop - pp2.cury;
				parser.toStream.Clear();
				tf2.TextFormatCopy(tf);
				tf2.headerFooterWrite = -1;
				pp2.PagePropertiesCopy(pp);
				tf2.posRtf = i + 6;					// для этого колонтитула нет слова Footerf, смещаем адрес
				if (CheakDelim(arByte[tf2.posRtf + 1]))
					tf2.posRtf++;
				if (curposy > pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY)
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterfMargin = curposy - (pp.pageMarginBottom - ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY);	//вычитываем указанное смещение
				else
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).addFooterfMargin = 0;

				pp2.cury = curposy + ((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).posFooterY;	//смещаем высоту страницы
				pp2.pageMarginBottom = -1000f;	// устанавливаем высоту страниц
				if (ts.GetTitleFooter().Length > 0)
				{
					bclsad = new ByteClass(ts.GetTitleFooter().Length + 2);
					bclsad.Add(" ");
					bclsad.Add(ts.GetTitleFooter());
					bclsad.Add(" ");
					tf2.posRtf = 0;
					FillInArray(bclsad.b, tf2);
					parser.GetAlignmentPar(bclsad.b, 0, tf2, pp2, ts);
					tf2.getParamParagraph = false;
					parser.Parse(xref, bclsad.b, fts, cls, pcts, pp2, tf2, ts.GetTitleFooter().Length + 2, ts, ps, new Table());
				}
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooterf.Clear();
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooterf.Add(parser.toStream);
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnCyrY = tf2.pgnCyrY;
				((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).pgnSize = tf2.pgnSize;
			}

			// Reset so PageCreate begins at the document start, in section 0, on the section's
			// first page, as page 0.
			tf.posRtf = 0;
			tf.sectNumber = 0;
			tf.numPageInSect = 0;
			pp.curPage = 0;
		}
    }
}
