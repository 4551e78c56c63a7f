/*
 * Builds an RTF document as a byte buffer from a parsed page tree. CreateRtf writes the header,
 * fills a font table from the fonts in page resources and a color table from the colors of text
 * words, and adds an info group. It then walks the pages, writing each page's paper size and
 * margins followed by the body that ParseTree renders, and closes with a shape group that holds a
 * trial notice. RtfFT, RtfColors, InfGroup and RtfPageProperties hold this state and turn it into
 * RTF text. The font table, color table and page properties are passed to ParseTree for every
 * page, so both tables must be complete before any page is rendered.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Text;
using System.Collections;
using System.IO;

using cyvera;


namespace cyvera
{
    /// <summary>
    /// Holds one output buffer, one font table, one color table and one page-property set, which
    /// all calls on the instance share. Nothing here clears them, so a second CreateRtf call
    /// appends to the same buffer and reuses the tables and the page counter.
    /// </summary>
    public class RtfConstructor
    {
        
        /// <summary>
        /// Counts leaf pages reached by PageCombat across all its recursive calls. It starts at 0
        /// and is never reset, so it both limits the total pages written and decides whether a page
        /// break is needed.
        /// </summary>
        private int count;
        public string RtfFileName;
        private ByteClass RtfContent;          	// Элемент проде. Контент
        private RtfFT ftable;                  	// Таблица шрифтов
        private RtfColors colors;               // Таблица цветов
        /// <summary>
        /// A single instance is reused for every page. A page with zero width or height keeps the
        /// value from the previous page, or the constructor default for the first page. RtfEnd
        /// reads the height left by the last page.
        /// </summary>
        private RtfPageProperties pageprops;     // Таблица параметров страницы

        /// <summary>
        /// Each table starts empty. RtfContent is created here, so the null check in CreateRtf
        /// passes for any instance built through this constructor.
        /// </summary>
        public RtfConstructor()
        {
            RtfContent = new ByteClass();
            ftable = new RtfFT();
            colors = new RtfColors();
            pageprops = new RtfPageProperties();
        }

        ///<summary>
        ///Создает таблицу шрифтов
        ///</summary>
        private void SubsidiaryFunc1( ArrayList arPages, RtfFT ftable )
        {
            // n is the RTF font number given to each new table entry, counting up from 0 in the
            // order fonts are met. These numbers are the \fN values that PushFT writes.
            int i = 0;
            int n = 0;
            Page page = null;
            int z = 0;

            Font font = null;
            int j, k,m;

	        ArrayList al = new ArrayList();
            al = arPages;
            for(; i < arPages.Count; i++ )
            {
                for( j = 0; j < al.Count; j++ )
                {
                    
                    for( z = 0; z < ((Pages)al[j]).arPage.Count; z++)
                    {
                        page = (Page)(((Pages)al[j]).arPage[z]);
                        // A page with resources adds every font of every resource list with no
                        // duplicate check. The same font listed twice therefore gets two entries
                        // with different numbers.
                        if ( page.arResources.Count > 0 )
                        {
                            for( k = 0; k < page.arResources.Count; k++ )
                            {
                                Resources b1 = ((Resources)page.arResources[k]);
                                for (m = 0; m < b1.arFonts.Count; m++ )
                                {
                                    for( int w = 0; w < ((Fonts)b1.arFonts[m]).arFont.Count; w++ )
                                    {
                                        font = (Font)(((Fonts)b1.arFonts[m]).arFont[w]);
                                        // The entry is added before the name check below, so
                                        // RtfFT.Add sees the raw name, and fills in its own
                                        // default when that name is null.
                                        ftable.Add( new FontOne( n++, font._charset, font.nameFont, font.fontCod ) );
                                        // The null name is replaced on the source Font only so
                                        // that the style test below has a string to search. The
                                        // table entry already added keeps its own name.
                                        if (font.nameFont == null) {
                                            font.nameFont = Encoding.Default.GetBytes("TimesNewRoman");
                                        }
                                        // Style flags come from the lowercased raw name. For
                                        // example, "TimesNewRomanPS-BoldMT" becomes
                                        // "timesnewromanps-boldmt", which contains "bold", so the
                                        // entry just added is marked bold. RtfFT.Add has already
                                        // replaced the entry's name with "Times New Roman".
                                        String nn = Encoding.UTF8.GetString(font.nameFont).ToLower();
                                        if ((nn.IndexOf("italic") >= 0) || (nn.IndexOf("oblique") >= 0)) {
                                            ((FontOne)ftable.Table[ftable.Table.Count - 1]).obliq = true;
                                        }
                                        if (nn.IndexOf("bold") >= 0) {
                                            ((FontOne)ftable.Table[ftable.Table.Count - 1]).bold = true;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A page without resources is treated as a node whose children hold
                            // the fonts. Only that one level of child pages is read here, and a
                            // font is added only if no existing entry has the same font code.
                            for( int r = 0; r < page.arPages.Count; r++ )
                            {
                                for( int p = 0; p < ((Pages)page.arPages[r]).arPage.Count; p++)
                                {
                                    for (k = 0; k < ((Page)((Pages)page.arPages[r]).arPage[p]).arResources.Count; k++)
                                    {
                                        for (m = 0; m < ((Resources)((Page)((Pages)page.arPages[r]).arPage[p]).arResources[k]).arFonts.Count; m++)
                                        {
                                            for (int w = 0; w < ((Fonts)((Resources)((Page)((Pages)page.arPages[r]).arPage[p]).arResources[k]).arFonts[m]).arFont.Count; w++)
                                            {
                                                bool fl = false;
                                                font = (Font)(((Fonts)((Resources)((Page)((Pages)page.arPages[r]).arPage[p]).arResources[k]).arFonts[m]).arFont[w]);
                                                for (int t = 0; t < ftable.Count; t++)
                                                {
                                                    // Duplicates are found by comparing font codes
                                                    // decoded as strings, not by comparing names. Two
                                                    // fonts with the same name but different codes both
                                                    // get entries.
                                                    if (Encoding.Default.GetString(((FontOne)ftable.Table[t]).fntcode) == Encoding.Default.GetString(font.fontCod))
                                                    {
                                                        fl = true;
                                                        break;
                                                    }
                                                }
                                                if ( !fl )
                                                {
                                                    // This branch repeats the add-then-flag steps of the
                                                    // branch above, but only for fonts whose code is new
                                                    // to the table.
                                                    ftable.Add(new FontOne(n++, font._charset, font.nameFont, font.fontCod));
                                                    if (font.nameFont == null)
                                                    {
                                                        font.nameFont = Encoding.Default.GetBytes("TimesNewRoman");
                                                    }
                                                    String nn = Encoding.UTF8.GetString(font.nameFont).ToLower();
                                                    if ((nn.IndexOf("italic") >= 0) || (nn.IndexOf("oblique") >= 0))
                                                    {
                                                        ((FontOne)ftable.Table[ftable.Table.Count - 1]).obliq = true;
                                                    }
                                                    if (nn.IndexOf("bold") >= 0)
                                                    {
                                                        ((FontOne)ftable.Table[ftable.Table.Count - 1]).bold = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }                
        }

        ///<summary>
        ///Создает таблицу цветов
        ///</summary>
        private void SubsidiaryFunc2(ArrayList arPages, RtfColors colors)
        {
            // Walks every page of every list in arPages and adds each distinct word color to the
            // table. It recurses into child page lists to any depth. The color table's order sets
            // the \cfN index that each color gets.
            int i = 0;
            int n = 0;

            Page page = null;

	        ArrayList al = new ArrayList();
            al = arPages;
            for (; i < arPages.Count; i++)
            {
                for (int j = 0; j < ((Pages)al[i]).arPage.Count; j++)
                {
                    // Every page of every list in al is visited.
                    page = (Page)(((Pages)al[i]).arPage[j]);
                    for (int k = 0; k < page.arStreamPage.Count; k++)
                    {
                        StreamPage b3 = ((StreamPage)page.arStreamPage[k]);
                        for (int m = 0; m < b3.arStreamText.Count; m++)
                        {
                            for (int t = 0; t < ((StreamText)b3.arStreamText[m]).arStreamWord.Count; t++)
                            {
                                StreamWord b1 = ((StreamWord)((StreamText)b3.arStreamText[m]).arStreamWord[t]);
                                // Pattern looks for an exact float match of r, g and b and writes
                                // the index of the match into n, which is otherwise unused here.
                                // Only colors with no exact match are appended, so each RGB triple
                                // appears once.
                                if (!colors.Pattern(b1.r, b1.g, b1.b, ref n))
                                    colors.Add(new ColorOne(b1.r, b1.g, b1.b));
                            }
                        }
                    }
                    // Recursion uses the same colors table, so colors from nested pages are
                    // deduplicated against the whole document.
                    if (page.arPages.Count > 0)
                        SubsidiaryFunc2(page.arPages, colors);
                }
            }
        }

        /// <summary>
        /// Writes the pages in document order, depth first. A page with child pages is only a
        /// container and recurses into them. Every leaf gets page-size and margin control words
        /// followed by its body rendered by ParseTree. Writing stops once count passes 10.
        /// </summary>
        private void PageCombat(tree t, ArrayList arPages, ByteClass RtfContent, ByteClass pdf, RC4Engine RC4Engine)
        {
            int i = 0;
            Page page = null;
            // Only the first list in arPages is walked at each level, and the same holds for the
            // child lists in the recursive calls.
            for (; i < ((Pages)arPages[0]).arPage.Count; i++)
            {
                page = (Page)((Pages)arPages[0]).arPage[i];
                // The recursive call shares count, pageprops and RtfContent, so page breaks and
                // the page limit apply across the whole tree.
                if (page.arPages.Count > 0)
                {
                    PageCombat(t, page.arPages, RtfContent, pdf, RC4Engine);
                }
                else
                {
                    count++;
                    if (count > 10)
                    {
                        // This return leaves only the current call. Callers higher in the
                        // recursion go on looping, but every later leaf also finds count above 10
                        // and returns, so at most 10 pages are written in total.
                        return;
                    }
                    // A page break goes before every page except the first one written. When i is
                    // 0 but an earlier subtree has already emitted a page, count is already
                    // above 1, so a break is still needed here.
                    if (i > 0)
                    {
                        RtfContent.Add("\\page");
                    }
                    else if (count > 1)
                    {
                        RtfContent.Add("\\page");
                    }
                    // Page dimensions are in points and RTF uses twips, which are 1/20 of a point,
                    // hence the factor 20. For example, a width of 612 gives 12240.
                    if (page.Width != 0)
                    {
                        pageprops.width = page.Width*20;
                    }
                    if (page.Height != 0)
                    {
                        pageprops.height = page.Height * 20;
                    }
                    pageprops.leftmargin = page.CWidth * 20;
                    // The right margin is the paper width minus DWidth in twips. For example,
                    // width 12240 and DWidth 600 give 12240 − 12000 = 240. A DWidth of 0 or below
                    // gives a margin of 0.
                    if (page.DWidth > 0)
                    {
                        pageprops.rightmargin = pageprops.width - page.DWidth * 20;
                    }
                    else
                    {
                        pageprops.rightmargin = 0;
                    }
                    // The top margin is taken from CWidth, the same value used for the left
                    // margin.
                    pageprops.topmargin = page.CWidth * 20;
                    if (page.DHeight > 0)
                    {
                        // The bottom margin follows the same rule as the right margin: paper
                        // height minus DHeight in twips, or 0 when DHeight is not positive.
                        pageprops.bottommargin = pageprops.height - page.DHeight * 20;
                    }
                    else
                    {
                        pageprops.bottommargin = 0;
                    }
                    // Float page properties are cast to int, which truncates, because RTF control
                    // words take integer arguments. For example, 240.6 is written as 240.
                    RtfContent.Add("\\paperw");
                    RtfContent.Add(((int)pageprops.width).ToString());
                    RtfContent.Add("\\paperh");
                    RtfContent.Add(((int)pageprops.height).ToString());
                    RtfContent.Add("\\margl");
                    RtfContent.Add(((int)pageprops.leftmargin).ToString());
                    RtfContent.Add("\\margr");
                    RtfContent.Add(((int)pageprops.rightmargin).ToString());
                    RtfContent.Add("\\margt");
                    RtfContent.Add(((int)pageprops.topmargin).ToString());
                    RtfContent.Add("\\margb");
                    RtfContent.Add(((int)pageprops.bottommargin).ToString());
                    // pagenum is the page's index within its own list, not its position in the
                    // whole document. Leaves in different child lists can share a number.
                    pageprops.pagenum = i;
                    // A new ParseTree is used for each page. It receives the shared font table,
                    // color table and page properties, so their numbering and sizes must match
                    // what this class has already written.
                    ParseTree pts = new ParseTree();
                    pts.TreeMoveDown(t, page, ftable, colors, pageprops, pdf, RC4Engine);
                    ByteClass bts = pts.rb;
                    RtfContent.Add(bts);
                }
            }
        }

        /// <summary>
        /// Writes the header, font table, color table, info group, pages and closing group in that
        /// order. The order matters: the font and color tables must be filled before PageCombat
        /// renders pages that refer to them by index, and RtfEnd must come after PageCombat because
        /// it reads the last page height. The same ByteClass instance that the object holds is
        /// returned.
        /// </summary>
        public ByteClass CreateRtf(tree t, ByteClass pdf, RC4Engine RC4Engine)
        {
            if (RtfContent != null)
            {
                RtfContent.Add(RtfBegin());
                Catalog cat = t.catalog;	// Получим доступ к корневой странице
                SubsidiaryFunc1(cat.arPages, ftable);
                RtfContent.Add(ftable.PushFT());
                // Black is added before the scan, so it is always color index 0. Pattern then
                // finds black words at index 0 instead of adding a second black entry.
                colors.Add(new ColorOne(0, 0, 0));
                SubsidiaryFunc2(cat.arPages, colors);
                RtfContent.Add(colors.PushColors());

                // Only the title and operator are set, so PushInfo writes just those two
                // subgroups. The four dates were built with empty parts and are left out.
                InfGroup gr = new InfGroup();

                gr.title = "PDF Focus .Net";
                gr.operators = "PDF Focus .Net - PrivovanSoft";
                RtfContent.Add(gr.PushInfo());
                PageCombat(t, cat.arPages, RtfContent, pdf, RC4Engine);
                // The final "}" written by RtfEnd closes the group that RtfBegin opened.
                RtfContent.Add(RtfEnd());
                return RtfContent;
            }
            return null;
        }

        /// <summary>
        /// Opens the outer RTF group. It stays open through the tables, info group and pages until
        /// RtfEnd closes it.
        /// </summary>
        private ByteClass RtfBegin()
        {
            ByteClass bc = new ByteClass();
            bc.Add("{\\rtf1\\stshfdbch0");
           
            return	bc;
        }

        /// <summary>
        /// Builds a shape group with left 10, top 10, right 5100 and bottom equal to the last page
        /// height in twips. The shape holds a text box with a notice and a hyperlink field. The
        /// trailing "}" then closes the whole document.
        /// </summary>
        private ByteClass RtfEnd()
        {
            ByteClass bc = new ByteClass();
            String endOfRtfShapewaterMark = "{\\shp{\\*\\shpinst\\shpleft";
            int tmpNumber = 10;
            endOfRtfShapewaterMark += tmpNumber.ToString();
            endOfRtfShapewaterMark += "\\shptop";
            tmpNumber = 10;
            endOfRtfShapewaterMark += tmpNumber.ToString();
            endOfRtfShapewaterMark += "\\shpright";
            tmpNumber = 5100;
            endOfRtfShapewaterMark += tmpNumber.ToString();
            // The height is read at the end of writing, so it is the last page's height, or the
            // default of 15840 if no page set it.
            tmpNumber = (int)pageprops.height;
            endOfRtfShapewaterMark += "\\shpbottom";
            endOfRtfShapewaterMark += tmpNumber.ToString();
            endOfRtfShapewaterMark += "{\\sp{\\sn shapeType}{\\sv 202}}{\\sp{\\sn fFilled}{\\sv 0}}{\\sp{\\sn fLine}{\\sv 0}}{\\sp{\\sn dxTextLeft}{\\sv 0}}{\\sp{\\sn dxTextRight}{\\sv 0}}{\\sp{\\sn dyTextTop}{\\sv 0}}{\\sp{\\sn dyTextBottom}{\\sv 0}}{\\shptxt\\overlay\\f1\\fs24\\cf0{\\sp{\\sn fFitShapeToText}{\\sv 1}}{\\sp{\\sn WrapText}{\\sv 2}}\\fs18 Converted by trial version. {\\field\\fldedit{\\*\\fldinst { HYPERLINK \"http://www.vendor.example/products/pdf-focus/order.php\"}}{\\fldrslt {\\ul Purchase the PDF Focus .Net}}}}}} ";
            bc.Add(endOfRtfShapewaterMark);
            bc.Add("}");
            
            return bc;
        }

        /// <summary>
        /// Writes RtfContent.len bytes of the buffer to fn, creating the file or overwriting it. It
        /// returns 0 when the stream length afterwards equals that count. It returns 1 on a length
        /// mismatch or on any exception, such as a bad path or denied access.
        /// </summary>
        private int RtfFlush(string fn)
        {
            try
            {
                FileStream hFile = new FileStream(fn, FileMode.Create, FileAccess.Write);
                hFile.Write(RtfContent.b, 0, RtfContent.len);
                if(hFile.Length == RtfContent.len)
                    return 0;
                return 1;
            }
            catch
            {
                return 1;
            }
        }

    }

    /// <summary>
    /// Таблица шрифтов
    /// </summary>
    public class RtfFT
    {
        /// <summary>
        /// Экземпляр ArrayList. В него будут записываться массивы FontOne
        /// </summary>
		public ArrayList Table;

        /// <summary>
        /// Количество элементов в массиве
        /// </summary>
		public int Count
		{
			// A null Table counts as empty instead of throwing.
			get
			{
				if(Table!= null)
					return Table.Count;
				else
					return 0;
			}
		}

        /// <summary>
        /// Конструктор класса
        /// </summary>
		public RtfFT()
		{
            // Table is a public field, so callers such as SubsidiaryFunc1 read and change entries
            // directly, for example to set bold and italic on the last one added.
            Table = new ArrayList();
		}

        /// <summary>
        /// Метод позволяет добавить элемент в массив
        /// </summary>
        /// <param name="font">Данные о элементе</param>
		public int Add(FontOne font)
		{
		    // Replaces the entry's name with a font that can be shown, then appends it. A name
		    // containing "Time", "Helvet", "ZapfDingbats" or "Courier" maps to a fixed name. Any
		    // other name is matched against installed font families. If nothing matches, Arial is
		    // used. The return value is the index that ArrayList.Add reports.
		    byte[] specFontsNames = Encoding.Default.GetBytes("Times New Roman"); // default font        
            Encoding.Default.GetBytes("Helvetica");

            byte[] specFontsNames3 = Encoding.Default.GetBytes("Courier");
            byte[] specFontsNames4 = Encoding.Default.GetBytes("Arial");

            Encoding.Default.GetBytes("Symbol");
            byte[] specFontsNames6 = Encoding.Default.GetBytes("ZapfDingbats");

            bool flag = false;

            if (Table != null)
            {
                // A missing name becomes "Times", which the "Time" test below then maps to "Times
                // New Roman".
                if (font.name == null)
                {
                    font.name = Encoding.Default.GetBytes("Times");
                }
                string fName = Encoding.Default.GetString(font.name);
                // Anything from the first carriage return on is cut off. For example,
                // "Arial\rBold" becomes "Arial".
                if (fName.IndexOf("\r") > -1)
                {
                    fName = fName.Substring(0, fName.IndexOf("\r"));
                    font.name = Encoding.Default.GetBytes(fName);
                }

                // The tests are substring matches checked in this order, so the first match wins.
                // "TimesNewRomanPS" maps to "Times New Roman", and "Helvetica-Bold" maps to
                // "Arial".
                if (fName.IndexOf("Time") != -1)
                {
                    font.name = specFontsNames;
                    flag = true;
                }
                else if (fName.IndexOf("Helvet") != -1)
                {
                    font.name = specFontsNames4;
                    flag = true;
                }
                else if (fName.IndexOf("ZapfDingbats") != -1)
                {
                    font.name = specFontsNames6;
                    flag = true;
                }
                else if (fName.IndexOf("Courier") != -1)
                {
                    font.name = specFontsNames3;
                    flag = true;
                }
                else
                {
                    // The installed families are listed in the order the system returns them, and
                    // the first family that FontsCompare accepts is used with its own spelling.
                    InstalledFontCollection f = new InstalledFontCollection();
                    foreach (FontFamily ii in f.Families)
                    {
                        if (FontsCompare(ii.Name, fName))
                        {
                            font.name = Encoding.Default.GetBytes(ii.Name);
                            flag = true;
                            break;
                        }
                    }
                }
                // Any name not resolved above falls back to Arial, so every stored entry has a
                // non-null name.
                if (!flag)
                {
                    font.name = specFontsNames4;       //Arial
                    flag = true;
                }
                return Table.Add(font);
            }
            // Returns 0 only when Table is null. In that case 0 does not mean an item was added at
            // index 0.
            return 0;
		}

        /// <summary>
        /// Returns true when five consecutive characters of systemFont, at some start position,
        /// equal the first five characters of pdfFont, ignoring case. For example, "Arial Narrow"
        /// and "ArialMT" match at position 0 on "arial". A pdfFont shorter than five characters can
        /// never match, and the outer loop also stops at the shorter of the two lengths.
        /// </summary>
        private bool FontsCompare(string systemFont, string pdfFont)
        {
            bool first = false;

            for (int i = 0; i < systemFont.Length && i < pdfFont.Length; i++)
            {
                // Only positions where the first PDF character appears start a comparison, and a
                // mismatch simply moves on to the next position.
                if (Char.ToLower(systemFont[i]) == Char.ToLower(pdfFont[0]))
                {
                    first = true;
                    for (int j = 0; j < pdfFont.Length && j < 5 && i + j < systemFont.Length; j++)
                    {
                        if (Char.ToLower(systemFont[i + j]) != Char.ToLower(pdfFont[j]))
                        {
                            first = false;
                            break;
                        }
                        if (first == true)
                        {
                            // Reaching j equal to 4 without a mismatch means five characters,
                            // indices 0 to 4, have matched.
                            if (j >= 4)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Формирование ByteClass таблицы шрифтов для вывода в rtf
        /// </summary>
        private ByteClass FTBegin()
        {
            ByteClass	b = new ByteClass();
            b.Add("{\\fonttbl");
            return	b;
        }

        /// <summary>
        /// Формирование ByteClass таблицы шрифтов для вывода в rtf
        /// </summary>
        private ByteClass FTEnd()
        {
            // Closes the font table group that FTBegin opened.
            ByteClass b = new ByteClass(1);
            b.Add("}");
            return	b;
        }

        /// <summary>
        /// Формирование ByteClass таблицы шрифтов для вывода в rtf
        /// </summary>
        public ByteClass PushFT()
        {
            // Each entry is written as, for example, "{\f0\fcharset0 Times New Roman;}". The
            // entries follow table order, so the \fN numbers follow the numbers given in
            // SubsidiaryFunc1.
            ByteClass fonttable = FTBegin();
            for(int i = 0; i < Table.Count; i++ )
            {			
                fonttable.Add("{\\f");
                fonttable.Add(((FontOne)Table[i]).n.ToString());
                fonttable.Add("\\fcharset");
                fonttable.Add(((FontOne)Table[i]).cset.ToString());
                fonttable.Add(" ");	
                // Names containing "Zapf" are written as Arial in the RTF. RtfFT.Add stores them
                // as "ZapfDingbats", and this replacement applies only to the output.
                if (Encoding.UTF8.GetString(((FontOne)Table[i]).name).IndexOf("Zapf") >= 0)
                {
                    fonttable.Add("Arial");
                }
                else
                {
                    fonttable.Add(Encoding.UTF8.GetString(((FontOne)Table[i]).name));
                }
                fonttable.Add(";}");			
            }
            fonttable.Add(FTEnd());
            return fonttable;
        }
    }

    /// <summary>
    /// Класс FontOne. Служит для записи данных об элементах таблицы шрифтов
    /// </summary>
    public class FontOne
    {
        private int _n;           //номер шрифта
        private int _cset;        //кодировка
        private byte[] _name;      //имя шрифта
        private bool _bold;       //выделен ли шрифт
        private bool _obliq;      //курсивный ли
        private byte[] _fntcode;   //код шрифта в pdf

        /// <summary>
        /// Номер шрифта
        /// </summary>
        public int n
        {
            get { return _n; }
            set { _n = value; }
        }

        /// <summary>
        /// Кодировка
        /// </summary>
        public int cset
        {
            get { return _cset; }
            set { _cset = value; }
        }

        /// <summary>
        /// Имя шрифта
        /// </summary>
        public byte[] name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Констуктор класса
        /// </summary>
        /// <param name="n">Номер шрифта</param>
        /// <param name="cset">Кодировка</param>
        /// <param name="fn">Имя шрифта</param>
        /// <param name="fcode">Код шрифта</param>
        public FontOne(int n, int cset, byte[] fn, byte[] fcode)
        {
            this.n = n;
            this.cset = cset;
            this.name = fn;
            this.fntcode = fcode;
            // Both style flags start false. SubsidiaryFunc1 sets them after the entry is added,
            // based on the original font name.
            _bold = false;
            _obliq = false;
        }

        /// <summary>
        /// Выделен ли шрифт
        /// </summary>
        public bool bold
        {
            get { return _bold; }
            set { _bold = value; }
        }

        /// <summary>
        /// Курсивный ли этот шрифт
        /// </summary>
        public bool obliq
        {
            get { return _obliq; }
            set { _obliq = value; }
        }

        /// <summary>
        /// Код шрифта
        /// </summary>
        public byte[] fntcode
        {
            get { return this._fntcode; }
            set { this._fntcode = value; }
        }

    }

    /// <summary>
    /// Ordered list of distinct colors. An entry's position is its RTF color index.
    /// </summary>
    public class RtfColors
    {
		private ArrayList Table;
		public int Count 
        {
			get 
            {
				if(Table!= null)
					return Table.Count;
				else return 0;
			}
		}

		public RtfColors()
		{
			Table = new ArrayList();
		}

		/// <summary>
		/// Entries are appended with no duplicate check. Callers use Pattern first when they need
		/// uniqueness.
		/// </summary>
		public int Add(ColorOne font)
		{
			if(Table!= null)
				return Table.Add(font);
			else
				return 0;
		}

		/// <summary>
		/// Scans from index 0 and stops at the first entry whose r, g and b all equal the arguments
		/// exactly. It sets num to that index and returns true. If nothing matches, num is left
		/// unchanged and the result is false.
		/// </summary>
		public bool Pattern(float rr, float gg, float bb, ref int num)
		{
			bool flag = false;
			for(int i = 0; i < Count; i++)
			{
				if(((ColorOne)Table[i]).r == rr)
					if(((ColorOne)Table[i]).g == gg)
						if(((ColorOne)Table[i]).b == bb)
						{
							flag = true;
							num = i;
							break;
						}
			}
			return flag;
		}

		private ByteClass CTBegin()
		{
			ByteClass b = new ByteClass();
			b.Add("{\\colortbl");
			return b;
		}

		private ByteClass CTEnd()
		{
			ByteClass b = new ByteClass(1);
			b.Add("}");
			return b;
		}

		public ByteClass PushColors()
		{
			ByteClass c = CTBegin();
			for(int i = 0; i < Table.Count; i++)
			{
				c.Add("\\red");
				// Components are stored as fractions and scaled to 0–255 by truncation. For
				// example, 0.5 × 255 = 127.5 is written as 127, and 1.0 gives 255.
				c.Add(((int)(((ColorOne)Table[i]).r*255)).ToString());
				c.Add("\\green");
				c.Add(((int)(((ColorOne)Table[i]).g*255)).ToString());
				c.Add("\\blue");
				c.Add(((int)(((ColorOne)Table[i]).b*255)).ToString());
				c.Add(";");
			}
			c.Add(CTEnd());
			return c;
		}
	}

	/// <summary>
	/// One color table entry. Components are expected as fractions from 0 to 1, since PushColors
	/// multiplies each by 255.
	/// </summary>
	public class ColorOne
	{
		private float _r;
		private float _g;
		private float _b;
		public float r 
		{
			get { return this._r; }
			set { this._r = value;}
		}
		
		public float g 
		{
			get { return this._g; }
			set { this._g = value; }
		}
		
		public float b 
		{
			get { return this._b; }
			set { this._b = value; }
		}
		
		public ColorOne(float rr, float gg, float bb)
		{
			r = rr;
			g = gg;
			b = bb;
		}
	}


    /// <summary>
    /// Считывание данных об файле
    /// </summary>
    public class InfGroup
    {
        private string _title;       //Название файла
        private string _subject;     //тема
        private string _author;      //автор
        private string _manager;     //менеджер
        private string _company;     //компания
        private string _operators;   //оператор
        private string _category;    //категория
        private string _keywords;    //ключевые слова
        private string _comment;     //комментарий
        private string _version;     //версия
        private string _doccomm;     //комментарий
        private string _hlinkbase;   //базовый адрес гиперссылок
        private string _vern;        //внутренний номер версии
        /// <summary>
        /// The four date fields are typed object but PushInfo casts each to TDate. Assigning any
        /// other type makes PushInfo throw InvalidCastException, while null is skipped.
        /// </summary>
        public object creatim;     //время создания
        public object revtim;      //время последнего изменения
        public object printim;     //время печати
        public object buptim;      //время последнего сохранения
        private string _edmins;      //Всего минут на редактирования
        private string _nofpages;    //сколько страниц
        private string _nofwords;    //сколько слов
        private string _nofchars;    //сколько символов без пробела
        private string _nofcharsws;  //сколько символов вместе с пробелом
        private string _id;          //ид

        public string title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string author
        {
            get { return _author; }
            set { _author = value; }
        }

        public string manager
        {
            get { return _manager; }
            set { _manager = value; }
        }

        public string company
        {
            get { return _company; }
            set { _company = value; }
        }

        public string operators
        {
            get { return _operators; }
            set { _operators = value; }
        }

        public string category
        {
            get { return _category; }
            set { _category = value; }
        }

        public string keywords
        {
            get { return _keywords; }
            set { _keywords = value; }
        }

        public string comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        public string version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string doccomm
        {
            get { return _doccomm; }
            set { _doccomm = value; }
        }

        public string hlinkbase
        {
            get { return _hlinkbase; }
            set { _hlinkbase = value; }
        }

        public string vern
        {
            get { return _vern; }
            set { _vern = value; }
        }

        public string edmins
        {
            get { return _edmins; }
            set { _edmins = value; }
        }

        public string nofpages
        {
            get { return _nofpages; }
            set { _nofpages = value; }
        }

        public string nofwords
        {
            get { return _nofwords; }
            set { _nofwords = value; }
        }

        public string nofchars
        {
            get { return _nofchars; }
            set { _nofchars = value; }
        }

        public string nofcharsws
        {
            get { return _nofcharsws; }
            set { _nofcharsws = value; }
        }

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Конструктор класса. Все значения пустые
        /// </summary>
        public InfGroup()
        {
            // Every text field starts as "" and PushInfo skips fields equal to "". An unset field
            // therefore writes nothing, but a field set to null is not equal to "" and is written.
            _title = "";
            _subject = "";
            _author = "";
            _manager = "";
            _company = "";
            _operators = "";
            _category = "";
            _keywords = "";
            _comment = "";
            _version = "";
            _doccomm = "";
            _hlinkbase = "";
            _vern = "";
            creatim = new TDate("", "", "", "", "", "");
            revtim = new TDate("", "", "", "", "", "");
            printim = new TDate("", "", "", "", "", "");
            buptim = new TDate("", "", "", "", "", "");
            _edmins = "";
            _nofpages = "";
            _nofwords = "";
            _nofchars = "";
            _nofcharsws = "";
            _id = "";
        }

        /// <summary>
        /// Формирование ByteClass инфо для вывода в rtf
        /// </summary>
        /// <returns>ByteClass инфо для вывода в rtf</returns>
        public ByteClass PushInfo()
        {
            // Writes "{\info" followed by one "{\word value}" subgroup for each non-empty field,
            // then the dates and counts, and a closing "}". With only the title set, the result is
            // "{\info{\title value}}".
            ByteClass bc = new ByteClass();
            bc.Add("{\\info");
            if (_title != "")
            {
                bc.Add("{\\title ");
                bc.Add(_title);
                bc.Add("}");
            }
            if (_subject != "")
            {
                bc.Add("{\\subject ");
                bc.Add(_subject);
                bc.Add("}");
            }
            if (_author != "")
            {
                bc.Add("{\\author ");
                bc.Add(_author);
                bc.Add("}");
            }
            if (_manager != "")
            {
                bc.Add("{\\manager ");
                bc.Add(_manager);
                bc.Add("}");
            }
            if (_company != "")
            {
                bc.Add("{\\company ");
                bc.Add(_company);
                bc.Add("}");
            }
            if (_operators != "")
            {
                bc.Add("{\\operator ");
                bc.Add(_operators);
                bc.Add("}");
            }
            if (_category != "")
            {
                bc.Add("{\\category ");
                bc.Add(_category);
                bc.Add("}");
            }
            if (_keywords != "")
            {
                bc.Add("{\\keywords ");
                bc.Add(_keywords);
                bc.Add("}");
            }
            if (_comment != "")
            {
                bc.Add("{\\comment ");
                bc.Add(_comment);
                bc.Add("}");
            }
            if (_version != "")
            {
                bc.Add("{\\version ");
                bc.Add(_version);
                bc.Add("}");
            }
            if (_doccomm != "")
            {
                bc.Add("{\\doccomm ");
                bc.Add(_doccomm);
                bc.Add("}");
            }
            if (_hlinkbase != "")
            {
                bc.Add("{\\hlinkbase ");
                bc.Add(_hlinkbase);
                bc.Add("}");
            }
            if (_vern != "")
            {
                bc.Add("{\\vern ");
                bc.Add(_vern);
                bc.Add("}");
            }
            // A date group is written only when at least one of its six parts is non-empty. Each
            // non-empty part is written as its control word followed directly by the value, for
            // example "\yr" followed by the year.
            TDate td = (TDate)creatim;
            if (td != null)
            {
                if ((td.y != "") || (td.m != "") || (td.d != "") || (td.h != "") || (td.mm != "") || (td.s != ""))
                {
                    bc.Add("{\\creatim");
                    if (td.y != "")
                    {
                        bc.Add("\\yr");
                        bc.Add(td.y);
                    }
                    if (td.m != "")
                    {
                        bc.Add("\\mo");
                        bc.Add(td.m);
                    }
                    if (td.d != "")
                    {
                        bc.Add("\\dy");
                        bc.Add(td.d);
                    }
                    if (td.h != "")
                    {
                        bc.Add("\\hr");
                        bc.Add(td.h);
                    }
                    if (td.mm != "")
                    {
                        bc.Add("\\min");
                        bc.Add(td.mm);
                    }
                    if (td.s != "")
                    {
                        bc.Add("\\sec");
                        bc.Add(td.s);
                    }
                    bc.Add("}");
                }
            }
            // Unlike creatim, the revision, print and backup dates append each part's value even
            // when it is empty. Only the control word depends on the part being non-empty.
            td = (TDate)revtim;
            if (td != null)
            {
                if ((td.y != "") || (td.m != "") || (td.d != "") || (td.h != "") || (td.mm != "") || (td.s != ""))
                {
                    bc.Add("{\\revtim");
                    if (td.y != "")
                    {
                        bc.Add("\\yr");
                    }
                    bc.Add(td.y);
                    if (td.m != "")
                    {
                        bc.Add("\\mo");
                    }
                    bc.Add(td.m);
                    if (td.d != "")
                    {
                        bc.Add("\\dy");
                    }
                    bc.Add(td.d);
                    if (td.h != "")
                    {
                        bc.Add("\\hr");
                    }
                    bc.Add(td.h);
                    if (td.mm != "")
                    {
                        bc.Add("\\min");
                    }
                    bc.Add(td.mm);
                    if (td.s != "")
                    {
                        bc.Add("\\sec");
                    }
                    bc.Add(td.s);
                    bc.Add("}");
                }
            }
            td = (TDate)printim;
            if (td != null)
            {
                if ((td.y != "") || (td.m != "") || (td.d != "") || (td.h != "") || (td.mm != "") || (td.s != ""))
                {
                    bc.Add("{\\printim");
                    if (td.y != "")
                    {
                        bc.Add("\\yr");
                    }
                    bc.Add(td.y);
                    if (td.m != "")
                    {
                        bc.Add("\\mo");
                    }
                    bc.Add(td.m);
                    if (td.d != "")
                    {
                        bc.Add("\\dy");
                    }
                    bc.Add(td.d);
                    if (td.h != "")
                    {
                        bc.Add("\\hr");
                    }
                    bc.Add(td.h);
                    if (td.mm != "")
                    {
                        bc.Add("\\min");
                    }
                    bc.Add(td.mm);
                    if (td.s != "")
                    {
                        bc.Add("\\sec");
                    }
                    bc.Add(td.s);
                    bc.Add("}");
                }
            }
            td = (TDate)buptim;
            if (td != null)
            {
                if ((td.y != "") || (td.m != "") || (td.d != "") || (td.h != "") || (td.mm != "") || (td.s != ""))
                {
                    bc.Add("{\\buptim");
                    if (td.y != "")
                    {
                        bc.Add("\\yr");
                    }
                    bc.Add(td.y);
                    if (td.m != "")
                    {
                        bc.Add("\\mo");
                    }
                    bc.Add(td.m);
                    if (td.d != "")
                    {
                        bc.Add("\\dy");
                    }
                    bc.Add(td.d);
                    if (td.h != "")
                    {
                        bc.Add("\\hr");
                    }
                    bc.Add(td.h);
                    if (td.mm != "")
                    {
                        bc.Add("\\min");
                    }
                    bc.Add(td.mm);
                    if (td.s != "")
                    {
                        bc.Add("\\sec");
                    }
                    bc.Add(td.s);
                    bc.Add("}");
                }
            }
            if (_edmins != "")
            {
                bc.Add("{\\edmins ");
                bc.Add(_edmins);
                bc.Add("}");
            }
            if (_nofpages != "")
            {
                bc.Add("{\\nofpages ");
                bc.Add(_nofpages);
                bc.Add("}");
            }
            if (_nofwords != "")
            {
                bc.Add("{\\nofwords ");
                bc.Add(_nofwords);
                bc.Add("}");
            }
            if (_nofchars != "")
            {
                bc.Add("{\\nofchars ");
                bc.Add(_nofchars);
                bc.Add("}");
            }
            if (_nofcharsws != "")
            {
                bc.Add("{\\nofcharsws ");
                bc.Add(_nofcharsws);
                bc.Add("}");
            }
            if (_id != "")
            {
                bc.Add("{\\id ");
                bc.Add(_id);
                bc.Add("}");
            }
            // Closes the \info group opened at the start of this method.
            bc.Add("}");
            return bc;
        }
    }

    /// <summary>
    /// Класс дата. используемый в инфо группе.
    /// </summary>
    class TDate
    {
        /// <summary>
        /// Год
        /// </summary>
        public string y;
        /// <summary>
        /// Месяц
        /// </summary>
        public string m;
        /// <summary>
        /// день
        /// </summary>
        public string d;
        /// <summary>
        /// час
        /// </summary>
        public string h;
        /// <summary>
        /// минута
        /// </summary>
        public string mm;
        /// <summary>
        /// секунда
        /// </summary>
        public string s;
        /// <summary>
        /// конструктор
        /// </summary>
        public TDate(string dd, string mm, string yy, string hh, string _mm, string ss) /*данные передаются в строковом типе*/
        {
            // The constructor takes day, month, year, hour, minute and second in that order, which
            // differs from the field order. A caller passing year first would get the year stored
            // as the day.
            y = yy;
            d = dd;
            m = mm;
            s = ss;
            h = hh;
            this.mm = _mm;
        }
    }

    /// <summary>
    /// Page size and margins for the current page, in twips, as read by PageCombat, RtfEnd and
    /// ParseTree.
    /// </summary>
    public class RtfPageProperties
    {
        private int _num;
        private float _height;
        private float _width;
        private float _cheight;
        private float _cwidth;
        /// <summary>
        /// margins holds left, top, right and bottom at indices 0 to 3, which back the four margin
        /// properties.
        /// </summary>
        private float[] margins;

        public int pagenum //Номер страницы
        {
            get { return _num; }
            set { _num = value; }
        }

        public float height //Параметры страницы: высота устройства вывода в физическом измерении, равном 1/20 пункта (twips)
        {
            get { return _height; }
            set { _height = value; }
        }

        public float width //Параметры страницы: ширина устройства вывода в физическом измерении, равном 1/20 пункта (twips)
        {
            get { return _width; }
            set { _width = value; }
        }

        public float cheight //Параметры страницы: Высота CropBox устройства вывода в физическом измерении, равном 1/20 пункта (twips)
        {
            get { return _cheight; }
            set { _cheight = value; }
        }

        public float cwidth //Параметры страницы: Ширина CropBox устройства вывода в физическом измерении, равном 1/20 пункта (twips)
        {
            get { return _cwidth; }
            set { _cwidth = value; }
        }

        public float leftmargin //Левый отступ CropBox на странице от левого края в физическом измерении, равном 1/20 пункта (twips)
        {
            get { return margins[0]; }
            set { margins[0] = value; }
        }

        public float topmargin //Верхний отступ CropBox на странице от верхнего края в физическом измерении, равном 1/20 пункта (twips)
        {
            get { return margins[1]; }
            set { margins[1] = value; }
        }

        public float rightmargin //Правый отступ CropBox на странице от правого края в физическом измерении, равном 1/20 пункта (twips)
        {
            get { return margins[2]; }
            set { margins[2] = value; }
        }

        public float bottommargin //Нижний отступ CropBox на странице от нижнего края в физическом измерении, равном 1/20 пункта (twips)
        {
            get { return margins[3]; }
            set { margins[3] = value; }
        }

        /// <summary>
        /// Конструктор класса. В нем выставляются параметры страниц по умолчанию
        /// </summary>
        public RtfPageProperties()
        {
            //Выставили данные страницы в конструкторе по умолчанию
            _num = 0;
            // The defaults are 12240 by 15840 twips. At 1440 twips per inch, that is 8.5 by 11
            // inches.
            _height = 15840; 
            _width = 12240;
            margins = new float[4]; 
            margins[0] = 0; 
            margins[2] = 0; 
            margins[1] = 0; 
            margins[3] = 0;
        }
    }

    
}
