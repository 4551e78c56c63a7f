/*
 * Turns one font from an RTF document into PDF font objects. GetNumsFontFromName matches the name
 * against installed font families. WriteBaseFont uses the chosen family to write a TrueType
 * dictionary with measured glyph widths, or a Type1 dictionary naming fnamePdf when no family is
 * usable. CorrectFont rewrites fnamePdf to standard PDF font names, GetFontFilePathFromName looks
 * for a matching .ttf file on disk, and WriteCustomFont writes a Type0 font with its chain of
 * descendant objects. The writers read npdf, fnamePdf, fsBold and fsItalic, so those must be set
 * before they are called.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using ST = System.Drawing.Text;

namespace cyvera
{
    public class FontOne: CustomObject
    {
        public ArrayList nrtf = null;
        /// <summary>
        /// Receives one width per character code from 30 to 255 from WriteBaseFont, which only
        /// appends to it.
        /// </summary>
        public ArrayList widthChar = null;
        /// <summary>
        /// PDF font number that WriteBaseFont writes after /F, so an npdf of 3 gives /Name /F3.
        /// </summary>
        public int npdf = 0;
        public ByteClass fnameRtf = null;
        public ByteClass fnamePdf = null;
        /// <summary>
        /// Style flags; the code compares them with 1 and combines them as fsBold*10+fsItalic, so
        /// only the values 0 and 1 select a style.
        /// </summary>
        public int fsBold = 0;
        public int fsItalic = 0;
        public int fsUnicod = 0;
        public Hashtable HTKeys = null;
        public string fontPath = "";
        public int  fCharset = 0;
        /// <summary>
        /// Candidate TrueType files found by GetFontFilePathFromName. The list is cleared at the
        /// start of each call, and the largest .ttf file in the directory is appended last as a
        /// fallback.
        /// </summary>
        public ArrayList arFontTtf = new ArrayList();
        /// <summary>
        /// Index into arFontTtf of the candidate whose path was returned, or 0 when no candidate
        /// matched the style.
        /// </summary>
        public int currentFontTtf = 0;
        internal FontOneTtf fontTtf;



        //Get N-font from RTF-font name 
        public ArrayList  GetNumsFontFromName(String nameRtfFont)
        {
             // Scans installed families from last to first, ignoring case. The first pass looks
             // for names that start with the request; only if that finds nothing does a second
             // pass look for names that contain it anywhere. Example: with Arial, Arial Black and
             // Arial Narrow at indexes 0 to 2 and a request for Arial, the scan adds 2, then 1,
             // then 0, and stops there because Arial has the same length as the request; callers
             // then use the last entry, 0.
             System.Drawing.Text.InstalledFontCollection ifc = new ST.InstalledFontCollection();

             FontFamily[] ffamilies = ifc.Families;

             int i = 0;

             ArrayList numsFontInFontCollect = new ArrayList(); //save correct indexes

             for (i = ffamilies.Length - 1; i >= 0; i--)
             {

                 if ((ffamilies[i].Name.ToLower().IndexOf(nameRtfFont.ToLower())) == 0)
                 {
                     //if a font has a correct name but cannot be created, it is skipped

                     try                    
                     {
                         // A font is built at size 750 only to test that the family can be
                         // created; a family that throws is skipped without being added and
                         // without reaching the length check.
                         System.Drawing.Font f = new System.Drawing.Font(ffamilies[i], 750);

                         numsFontInFontCollect.Add(i);
                     }

                     catch
                     {
                         continue;
                     }


                     // A prefix match of equal length is an exact match, and it ends the scan; an
                     // empty request matches every name in this pass.
                     if (ffamilies[i].Name.Length == nameRtfFont.Length)
                     {
                         break;
                     }


                 }
             }

             //second attempt 

             if (numsFontInFontCollect.Count == 0)
             {

                 for (i = ffamilies.Length - 1; i >= 0; i--)
                 {

                     // Matches the request anywhere in the name; this pass runs only if the prefix
                     // pass found nothing, and an exact match still ends the scan.
                     if ((ffamilies[i].Name.ToLower().IndexOf(nameRtfFont.ToLower())) != -1)
                     {
                         //if a font has a correct name but cannot be created, it is skipped

                         try
                         {
                             System.Drawing.Font f = new System.Drawing.Font(ffamilies[i], 750);

                             numsFontInFontCollect.Add(i);
                         }

                         catch
                         {
                             continue;
                         }


                         if (ffamilies[i].Name.Length == nameRtfFont.Length)
                         {
                             break;
                         }

                     }
                 }
             }

             return numsFontInFontCollect;
         }



        public string GetFontFilePathFromName(string fontName,int bold,int italic,PdfMetamorphosis.CTextStyle ts)
        {
            // Clearing here means arFontTtf and currentFontTtf describe only the most recent
            // lookup.
            arFontTtf.Clear();
            
            if (ts.TraceOptions.CreateTraceFile  && ts.TraceOptions.TraceType != PdfMetamorphosis.CTraceOptions.eTraceType.Standard)
                ByteClass.MyTrace("Point 1(GetFont) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
                " Found font=" + fontName + " Get system directory\n", ts.TraceOptions.TraceFilePath);

                    string fontsDir = "";
                    string systemPath32 = "";

            if (ts.UnicodeOptions.DetectFontsDirectory == PdfMetamorphosis.CUnicodeOptions.eUnicodeDetectFontsDirectory.Auto)
            {

                try
                {

                    systemPath32 = System.Environment.SystemDirectory;

                    if (ts.TraceOptions.CreateTraceFile && ts.TraceOptions.TraceType != PdfMetamorphosis.CTraceOptions.eTraceType.Standard)
                        ByteClass.MyTrace("Point 2(GetFont) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
                        " system32 directory: " + systemPath32 + "\n", ts.TraceOptions.TraceFilePath);


                    // Drops the last path segment of the system directory and adds Fonts, so
                    // C:\Windows\System32 gives C:\Windows\Fonts\. The lowercase spelling is tried
                    // next, and an empty string means neither folder exists.
                    fontsDir = systemPath32.Substring(0, systemPath32.LastIndexOf('\\')) + "\\Fonts\\";

                    if (!System.IO.Directory.Exists(fontsDir))
                        fontsDir = systemPath32.Substring(0, systemPath32.LastIndexOf('\\')) + "\\fonts\\";

                    if (!System.IO.Directory.Exists(fontsDir))
                        fontsDir = "";
                }
                catch { }

            }

            // The configured directory is used when Custom is chosen, or when automatic detection
            // left fontsDir empty, which includes the case of an exception above.
            if (      ts.UnicodeOptions.DetectFontsDirectory == PdfMetamorphosis.CUnicodeOptions.eUnicodeDetectFontsDirectory.Custom || fontsDir == "")
            {
                fontsDir = ts.UnicodeOptions.FontsDirectory;
            }



             if (ts.TraceOptions.CreateTraceFile && ts.TraceOptions.TraceType != PdfMetamorphosis.CTraceOptions.eTraceType.Standard)
                 ByteClass.MyTrace("Point 3(GetFont) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
                 " Fonts directory: " + fontsDir + "\n", ts.TraceOptions.TraceFilePath);



         // When the directory does not exist, the method returns three spaces without searching.
         if (System.IO.Directory.Exists(fontsDir))
         {

                    // Surrounding separators and braces are trimmed and then all spaces removed,
                    // so {Times New Roman; becomes TimesNewRoman, which the loop lowercases to
                    // timesnewroman before matching.
                    fontName = fontName.TrimEnd(new Char[] { ';', ' ', '}', '@' });
                    fontName = fontName.TrimStart(new Char[] { ';', ' ', '{', '}', '@' });

                         ArrayList arFonts1 = new ArrayList();

                         ArrayList arFonts11 = new ArrayList();

                         try
                         {
                             fontName = fontName.Replace(" ", "");


                             if (ts.TraceOptions.CreateTraceFile && ts.TraceOptions.TraceType == PdfMetamorphosis.CTraceOptions.eTraceType.Standard)
                                 ByteClass.MyTrace("Point 4(GetFont) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
                                 " Start get all files\n", ts.TraceOptions.TraceFilePath);


                             string[] file_list = System.IO.Directory.GetFiles(fontsDir);



                             int i = 0;


                             //First pass!

                             for (i = 0; i < file_list.Length; i++)
                             {

                                 if (System.IO.Path.GetExtension(file_list[i]).ToLower() != ".ttf")
                                     continue;

                                 // Only the first two letters of the file name are compared: for
                                 // the name timesnewroman, a file named times.ttf passes because
                                 // timesnewroman starts with ti, and its FullName is checked next.
                                 string pathName = System.IO.Path.GetFileNameWithoutExtension(file_list[i]).ToLower().Substring(0, 2);

                                 fontName = fontName.ToLower();


                                 if (fontName.IndexOf(pathName) == 0)
                                 {

                                     if (ts.TraceOptions.CreateTraceFile && ts.TraceOptions.TraceType != PdfMetamorphosis.CTraceOptions.eTraceType.Standard)
                                         ByteClass.MyTrace("Point 5(GetFont) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
                                         " Test file: " + file_list[i] + "\n", ts.TraceOptions.TraceFilePath);


                                     // The file is first opened with false and reopened with true
                                     // only when its lowercased FullName contains the requested
                                     // name.
                                     FontOneTtf objFontTtf = new FontOneTtf(file_list[i], false);

                                     if (objFontTtf.FullName.ToLower().IndexOf(fontName) != -1)
                                     {
                                         if (ts.TraceOptions.CreateTraceFile && ts.TraceOptions.TraceType != PdfMetamorphosis.CTraceOptions.eTraceType.Standard)
                                             ByteClass.MyTrace("Point 6(GetFont) " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
                                             " font found: " + file_list[i] + "\n", ts.TraceOptions.TraceFilePath);


                                         objFontTtf = new FontOneTtf(file_list[i], true);

                                         arFontTtf.Add(objFontTtf);
                                     }
                                     else
                                     {
                                         // Once at least one file has matched, the first candidate
                                         // whose FullName does not contain the name ends the pass,
                                         // so only the matches seen before that point are kept.
                                         if (arFontTtf.Count > 0)
                                             break;

                                     }



                                 }
                             }

                             //Second pass!
                             //The largest font file is added as a fallback.

                             int indexBig = -1;


                            // Tracks the largest .ttf file by byte length; on a tie the earlier
                            // file is kept because the comparison is strict.
                            long fSizeMax = -1;



                             for (i = 0; i < file_list.Length; i++)
                             {

                                 if (System.IO.Path.GetExtension(file_list[i]).ToLower() != ".ttf")
                                     continue;


                                    System.IO.FileInfo fI = new System.IO.FileInfo(file_list[i]);

                                    if (fSizeMax < fI.Length)
                                    {
                                        fSizeMax = fI.Length;
                                        indexBig = i;
                                    }
                             }

                             if (indexBig > -1)
                             {
                                 FontOneTtf objFontTtf2 = new FontOneTtf(file_list[indexBig], true);
                                 // The fallback is appended after any name matches, so it is
                                 // chosen only when no match fits the style or when none was
                                 // found; it can repeat a file already in the list.
                                 arFontTtf.Add(objFontTtf2);
                             }

                        
                             int numFonts = arFontTtf.Count;

                             currentFontTtf = 0;


                             // Returns the first candidate whose FullName has bold and italic
                             // present or absent exactly as the flags ask. Example: bold 1 and
                             // italic 0 pick a name that contains bold but not italic. Flags other
                             // than 0 or 1 never match, so the first candidate is used.
                             for (i=0;i<arFontTtf.Count;i++)
                             {
                                 currentFontTtf = i;

                                 FontOneTtf objFontTtf2 = (FontOneTtf)arFontTtf[i];



                                 if (bold == 0 && italic == 0 &&
                                     objFontTtf2.FullName.ToLower().IndexOf("bold") == -1 &&
                                     objFontTtf2.FullName.ToLower().IndexOf("italic") == -1)
                                     return objFontTtf2.fileName;

                                 if (bold == 1 && italic == 0 &&
                                     objFontTtf2.FullName.ToLower().IndexOf("bold") != -1 &&
                                     objFontTtf2.FullName.ToLower().IndexOf("italic") == -1)
                                     return objFontTtf2.fileName;

                                 if (bold == 0 && italic == 1 &&
                                     objFontTtf2.FullName.ToLower().IndexOf("bold") == -1 &&
                                     objFontTtf2.FullName.ToLower().IndexOf("italic") != -1)
                                     return objFontTtf2.fileName;

                                 if (bold == 1 && italic == 1 &&
                                     objFontTtf2.FullName.ToLower().IndexOf("bold") != -1 &&
                                     objFontTtf2.FullName.ToLower().IndexOf("italic") != -1)
                                     return objFontTtf2.fileName;

                             }

                             currentFontTtf = 0;
                             
                             // When no candidate matches the style, the first candidate is used.
                             // With no .ttf files the list is empty, the indexing throws, and the
                             // catch returns three spaces.
                             return ((FontOneTtf)arFontTtf[0]).fileName;
                         }
                         catch
                         {
                             return ("   ");
                         }
         }

                     return ("   ");
        }


        ///<summary>
        /// Cheking of correct of font: if font is designated in RTF such  
        /// standard font, as "Times", then should be used such font (but not 
        /// "Arial").       
        ///</summary>
        public void CorrectFont()
        {
            // Everything here runs only when this Config flag is set; otherwise fnamePdf is left
            // as it was.
            if (Config.IsSet(2532))
            {
                fnamePdf.Clear();
                fnamePdf.Add("Times"); // main font name 
                // Bold and italic combine as fsBold*10+fsItalic: bold alone gives 10 and
                // Times-Bold, both give 11 and Times-BoldItalic, and any other value adds no
                // suffix.
                int receptacle1 = fsBold * 10 + fsItalic;
                switch (receptacle1)
                {
                    case 0: fnamePdf.Add("-Roman"); break;
                    case 10: fnamePdf.Add("-Bold"); break;
                    case 1: fnamePdf.Add("-Italic"); break;
                    case 11: fnamePdf.Add("-BoldItalic"); break;
                }

                // A name containing Helvetica or Courier replaces the Times name. These switches
                // have no case 0, so the regular style keeps the bare family name.
                if (fnameRtf.IndexOf("Helvetica") >= 0)
                {
                    fnamePdf.Clear(); //this standard font
                    fnamePdf.Add("Helvetica");
                    int receptacle2 = fsBold * 10 + fsItalic;
                    switch (receptacle2)
                    {
                        case 10: fnamePdf.Add("-Bold"); break;
                        case 1: fnamePdf.Add("-Oblique"); break;
                        case 11: fnamePdf.Add("-BoldOblique"); break;
                    }

                }
                else if (fnameRtf.IndexOf("Courier") >= 0)
                {
                    fnamePdf.Clear(); //this standard font
                    fnamePdf.Add("Courier");
                    int receptacle3 = fsBold * 10 + fsItalic;
                    switch (receptacle3)
                    {
                        case 10: fnamePdf.Add("-Bold"); break;
                        case 1: fnamePdf.Add("-Oblique"); break;
                        case 11: fnamePdf.Add("-BoldOblique"); break;
                    }
                }
                else if (fnameRtf.IndexOf("Symbol") >= 0)
                {
                    fnamePdf.Clear(); //this standard font
                    fnamePdf.Add("Symbol");
                }
                else
                    if (fnameRtf.IndexOf("ZapfDingbats") >= 0)
                    {
                        fnamePdf.Clear(); //this standard font
                        fnamePdf.Add("ZapfDingbats");
                    }
                // Wingdings and Webdings are tested after the if-else chain, so either one
                // replaces whatever the chain chose with ZapfDingbats.
                if (fnameRtf.IndexOf("Wingdings") >= 0)
                {
                    fnamePdf.Clear(); //this standard font
                    fnamePdf.Add("ZapfDingbats");
                }

                if (fnameRtf.IndexOf("Webdings") >= 0)
                {
                    fnamePdf.Clear(); //this standard font
                    fnamePdf.Add("ZapfDingbats");
                }
            }


        }





        public void SetPdfFontNum(int n)
        {
            npdf = n;
        }





        public void WriteFontName()
        {
             
        }



        public void WriteBaseFont(XRef xref,PdfMetamorphosis.CTextStyle ts)
        {
            // All output depends on this Config flag; when it is clear, nothing is written to s.
            if (Config.IsSet(2536))

        {  
                string Name = fnameRtf.ByteToString();

                System.Drawing.Text.InstalledFontCollection ifc = new ST.InstalledFontCollection();

                ArrayList numsFontInFontCollect = new ArrayList(); //save correct indexes

                FontFamily[] ffamilies = ifc.Families;

                numsFontInFontCollect = GetNumsFontFromName(Name);



                int receptacle10 = 0;




                // A name that contains a standard PDF font name discards any installed match,
                // which forces the Type1 output below even when such a family is installed.
                if (Name.ToLower().IndexOf("times") != -1 ||
                    Name.ToLower().IndexOf("helvetica") != -1 ||
                    Name.ToLower().IndexOf("courier") != -1 ||
                    Name.ToLower().IndexOf("symbol") != -1 ||
                    Name.ToLower().IndexOf("zapfdingbats") != -1)
                {
                    numsFontInFontCollect.Clear();

                }



                // With no usable family, a Type1 dictionary is written that carries whatever
                // fnamePdf holds, such as a name set by CorrectFont.
                if (numsFontInFontCollect.Count == 0)
                {
                    //use standard fonts  
                    s.Add("/Subtype /Type1\r");
                    s.Add("/Name /F");
                    s.Add(npdf.ToString());
                    s.Add("\r");
                    s.Add("/BaseFont /");
                    s.Add(fnamePdf);
                    s.Add("\r");
                }


                //try to use custom TrueType fonts.

                if (numsFontInFontCollect.Count > 0)
                {
                    // Takes the last index, which GetNumsFontFromName leaves as the exact match
                    // when there is one, or otherwise as the lowest-indexed family that matched.
                    receptacle10 = Convert.ToInt32(numsFontInFontCollect[numsFontInFontCollect.Count - 1]);



                    //Create Graphics for font. 
                    //For Mono-platform we should test Graphics creation error.


                    Graphics gr = null;
                    bool grCreate = true;

                    // If a Graphics cannot be created, the TrueType block is skipped and the Type1
                    // lines at the end of the method are written instead.
                    try
                    {
                        //Create graphics for current font. (WinSystem graphics).
                        gr = Graphics.FromImage(new Bitmap(10, 10));
                    }
                    catch
                    {
                        grCreate = false;

                    }

                    if (grCreate)
                    {

                        s.Add("/Subtype /TrueType\r");
                        s.Add("/Name /F");
                        s.Add(npdf.ToString());
                        s.Add("\r");
                        s.Add("/BaseFont /");
                        s.Add(fnamePdf);
                        // /FirstChar 30 and /LastChar 255 must agree with the loop below, which
                        // writes exactly 226 widths for codes 30 through 255.
                        s.Add("\r/FirstChar 30");
                        s.Add("\r/LastChar 255");
                        s.Add("\r/Widths [ ");

                        // Code page 1252 turns each byte into the character that is measured,
                        // matching the WinAnsiEncoding written by WriteEncoding.
                        Encoding ansi = Encoding.GetEncoding(1252);


                        gr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;


                        SizeF charSize = new SizeF();

                        StringFormat stringFormat = null;
                        stringFormat = new StringFormat(StringFormat.GenericTypographic);
                        stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

                        // The font is measured at size 750, so a measured width in pixels is used
                        // directly as the PDF width in units per 1000. Italic is added to any
                        // bold style, so when both flags are set both are applied.
                        Font monoFont = new Font(ffamilies[receptacle10], 750);

                        if (fsBold == 1)
                            monoFont = new Font(ffamilies[receptacle10], 750, FontStyle.Bold);

                        if (fsItalic == 1)
                            monoFont = new Font(ffamilies[receptacle10], 750, monoFont.Style | FontStyle.Italic);

                        byte b = 0;

                        // Writes one width for each code from 30 to 255. Codes outside the
                        // substitution ranges below, such as 199 or 210, are measured as
                        // themselves, while a code inside a range, such as 193, is measured as the
                        // byte given for that range.
                        for (int i = 30; i <= 255; i++)
                        {
                            b = (byte)i;


                            //Accented characters are measured by their base letter.

                            if (i == 68)
                                b = 68;

                            if (i == 128)
                                b = 69;
                            if (i == 149)
                                b = 111;
                            if (i == 174)
                                b = 85;


                            if (i >= 192 && i <= 197)
                                b = 65;

                            if (i >= 200 && i <= 203)
                                b = 69;
                            if (i >= 204 && i <= 207)
                                b = 73;
                            if (i >= 211 && i <= 214)
                                b = 79;
                            if (i >= 216 && i <= 216)
                                b = 79;
                            if (i >= 217 && i <= 220)
                                b = 85;

                            if (i >= 224 && i <= 229)
                                b = 97;

                            if (i == 230)
                                b = 87;



                            if (i >= 233 && i <= 235)
                                b = 101;
                            if (i >= 236 && i <= 239)
                                b = 105;
                            if (i >= 242 && i <= 246)
                                b = 111;
                            if (i == 248)
                                b = 111;

                            if (i >= 249 && i <= 252)
                                b = 117;


                            string strChar = ansi.GetString(new byte[] { b });


                            // Bold glyphs are measured with a layout width of 900 instead of 750.
                            if (fsBold == 1)
                                charSize = gr.MeasureString(strChar, monoFont, 900, stringFormat);
                            else
                                charSize = gr.MeasureString(strChar, monoFont, 750, stringFormat);





                            // After measuring, a few substitute bytes are scaled, and bold sets
                            // these factors to 1 and 1.05. Example: byte 109 is scaled by 1.2 in
                            // regular text and by 1.1 in bold, and byte 37 is scaled by 1.6 in
                            // both.
                            float boldprint = 1.3f; //1-normal,1.3-bold, 1.8- max
                            float boldprint1 = 1.1f;
                            float boldprint2 = 1.2f;

                            if (fsBold == 1)
                            {
                                boldprint1 = boldprint2 = 1f;
                                boldprint = 1.05f;
                            }

                            switch (b)
                            {
                                case 37: charSize.Width *= 1.6f; break;

                                case 119: charSize.Width *= boldprint1; break;
                                case 109: charSize.Width *= boldprint1 + 0.1f; break;

                                case 87: charSize.Width *= boldprint2; break;
                                case 77: charSize.Width *= boldprint2; break;

                                case 64: charSize.Width *= boldprint; break;

                            }

                            // A second scale is keyed on the original code and is applied after
                            // the first. Code 230 is measured as byte 87, scaled by boldprint2 and
                            // then by 1, so its regular width grows by 1.2 in all; code 198 is
                            // scaled by 1.75.
                            switch (i)
                            {
                                case 197: charSize.Width *= 1.08f; break;

                                case 198: charSize.Width *= 1.75f; break;


                                case 216: charSize.Width *= 1.05f; break;
                                case 230: charSize.Width *= 1f; break;

                            }



                            // Widths are truncated to whole units. widthChar records 601 where the
                            // truncated width is 0, while the /Widths entry written below uses the
                            // truncated measurement itself.
                            if ((int)charSize.Width != 0)

                                widthChar.Add((int)(charSize.Width));
                            else
                                widthChar.Add(601);

                            if (ts.TraceOptions.CreateTraceFile && ts.TraceOptions.TraceType == PdfMetamorphosis.CTraceOptions.eTraceType.Standard)
                                    ByteClass.MyTrace("Point1(width char) font = " + fnamePdf.ByteToString() + " № = " + npdf + " nameSystem = " + ffamilies[receptacle10].Name +
                                    " symbol=" + b + " Size=" + charSize.Width + "\r\n"
                                    , ts.TraceOptions.TraceFilePath);

                            s.Add(((int)charSize.Width).ToString());
                            s.Add(" ");
                        }

                        s.Add("]");


                        //Font descriptor
                        s.Add("\r/FontDescriptor ");
                        // The object number is read from xref.Items before the descriptor below is
                        // constructed, so that construction must stay after this line for the
                        // written number to be computed the same way.
                        s.Add(((int)xref.Items.Count + 1).ToString());
                        s.Add(" 0 R \r");


                        //Font descriptor
                        CustomObject fontdesc = new CustomObject(xref); fontdesc.type = ObjectType.FontDescriptor;
                        fontdesc.s.Add("/Type /FontDescriptor \r");
                        fontdesc.s.Add("/FontName /");
                        fontdesc.s.Add(fnamePdf);
                        fontdesc.s.Add("\r");
                        fontdesc.s.Add("/Flags 40\r");
                        fontdesc.s.Add("/FontBBox [ -141 -250 1104 812 ]\r");
                        fontdesc.s.Add("/ItalicAngle 0\r");
                        fontdesc.s.Add("/Descent -250\r");
                        fontdesc.s.Add("/CapHeight 0\r");
                        fontdesc.s.Add("/StemV 0\r");
                        fontdesc.s.Add("/Ascent 812\r");
                        // Returning here leaves the Type1 lines below for the case where no
                        // Graphics could be created.
                        return;
                    }

                    //works old-Type1-font type if not found true-type
                    s.Add("/Subtype /Type1\r");
                    s.Add("/Name /F");
                    s.Add(npdf.ToString());
                    s.Add("\r");
                    s.Add("/BaseFont /");
                    s.Add(fnamePdf);
                    s.Add("\r");
                }
            }
        }








        public void WriteCustomFont(XRef xref)
        {
            // When this Config flag is set, the method returns without writing anything.
            if (Config.IsSet(2540))
            {return;}

            //unicode-font in type0 as 'Identity-H'

            s.Add("/Subtype /Type0\r");
            s.Add("/BaseFont /");
            s.Add(fnamePdf);
            s.Add("\r");
            s.Add("/Encoding /Identity-H\r");


            // The Type0 font's /DescendantFonts refers to a CIDFontType2 object, which refers to a
            // FontDescriptor, which in turn refers to a FontFile2 object, and each is created in
            // that order.
            s.Add("/DescendantFonts [ ");
            //Font descriptor
            CustomObject fontdesc = new CustomObject(xref);
            fontdesc.type = ObjectType.FontDescriptor;

            // This count is read after fontdesc is constructed and has no +1. The two later
            // references add 1 because each is written before the object it points to is
            // constructed, so reordering the constructions changes every number.
            s.Add(((int)xref.Items.Count).ToString());
            s.Add(" 0 R ] ");

            //Font descriptor

            fontdesc.s.Add("/BaseFont/");
            fontdesc.s.Add(fnamePdf);
            fontdesc.s.Add("/CIDSystemInfo<</Ordering(Identity)/Registry(Adobe)/Supplement 0>>");
            fontdesc.s.Add("/CIDToGIDMap/Identity/FontDescriptor ");
            fontdesc.s.Add(((int)xref.Items.Count + 1).ToString());
            fontdesc.s.Add(" 0 R \r");
            fontdesc.s.Add("/Subtype/CIDFontType2/DW 1000/Type/Font");


            CustomObject fontdescr = new CustomObject(xref);

            fontdescr.type = ObjectType.FontDescriptor;

            fontdescr.s.Add("/Type /FontDescriptor \r");
            fontdescr.s.Add("/FontName /");
            fontdescr.s.Add(fnamePdf);
            fontdescr.s.Add("\r");
            fontdescr.s.Add("/Flags 32\r");
            fontdescr.s.Add("/FontBBox[-476 -193 1213 952]\r");
            fontdescr.s.Add("/ItalicAngle 0\r");
            fontdescr.s.Add("/Descent -250\r");
            fontdescr.s.Add("/CapHeight 631\r");
            fontdescr.s.Add("/StemV 80\r");
            fontdescr.s.Add("/Ascent 750\r");
            fontdescr.s.Add("/FontFile2 ");
            fontdescr.s.Add(((int)xref.Items.Count + 1).ToString());
            fontdescr.s.Add(" 0 R \r");

            CustomObject objfontfile2 = new CustomObject(xref);


            // objfontfile2 only has its type set here; no content is added to it in this method.
            objfontfile2.type = ObjectType.FontFile;

        }







        //Writes standard encoding for font,
        //which used single-byte encoding,
        //for example times-roman or helvetica


        public void WriteEncoding()
        {

            // Declares the same 1252 code page that WriteBaseFont uses to measure widths, for
            // fonts that use one byte per character.
            s.Add("/Encoding /WinAnsiEncoding\r");
        }




    }
}
