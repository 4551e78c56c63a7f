/*
 * Manages the table of PDF font objects, each tied to one or more RTF font numbers. AddFont merges
 * an RTF font into an existing entry when the PDF name and charset match; otherwise it creates and
 * writes a new entry. GetFontByNum looks up the font in effect from the last entries of a
 * TextFormat's font, bold and italic stacks and the unicode flag. When no entry matches, it
 * creates one whose name comes from an entry listing the same RTF number, or Helvetica if none
 * does. Each new entry's PDF font number equals its index in FontTable.
 */
using System;
using cyvera;
using cyvera.Attr;
using System.Collections;
using PdfMetamorphosis;

namespace cyvera
{
    public class Fonts
    {
        public ArrayList FontTable;
        public Fonts(XRef xref)
        {
            FontTable = new ArrayList();
        }
        public void AddFont(XRef xref, int nrtf, ByteClass fnameRtf, CTextStyle ts, int fCharSet)
        {
            // This temporary font, built on a throwaway XRef, only supplies the PDF name used for
            // comparison.
            FontOne font = new FontOne(new XRef(),nrtf,fnameRtf,0, 0,0,ts,fCharSet);
            //проверим может такой шрифт уже есть
            bool  fk = false;
            int i = FontTable.Count;
            if (FontTable.Count > 0)
            {
                while((!fk)&&(i>0))
                {
                    i--;
                    // The match needs the existing PDF name to start with the new one and the
                    // charsets to be equal. On a match, the RTF number is added to that entry and
                    // nothing new is created.
                    if ((( (FontOne)FontTable[i]).fnamePdf.IndexOf(font.fnamePdf.ByteToString())==0) &&    (((FontOne)FontTable[i]).fCharset == fCharSet))
                    {
                        ((FontOne)FontTable[i]).nrtf.Add(nrtf);
                        return;
                    }

                }
            
            }
            FontOne fontItem = new FontOne(xref, nrtf, fnameRtf, 0, 0, 0, ts, fCharSet);
            // The number is set before Add, so it equals the entry's index.
            fontItem.SetPdfFontNum(FontTable.Count);
            fontItem.WriteFontName();
            fontItem.WriteBaseFont(xref, ts);
            // Symbol and ZapfDingbats get no encoding entry.
            if ((fontItem.fnamePdf.IndexOf("Symbol") == -1) && (fontItem.fnamePdf.IndexOf("ZapfDingbats") == -1))
            {
                fontItem.WriteEncoding();
            }
            FontTable.Add(fontItem);
        }
        public Object GetFontByNum(XRef xref, TextFormat tf, CTextStyle ts)
        {
            int i;
            ByteClass fn;
            i = FontTable.Count;
            FontOne fontItem;
            bool  fk = false;
            // Если шрифт с такими свойствами уже есть, вернем его
            while ((!fk) && (i > 0))
            {
                i--;
                for (int j = 0; j < ((FontOne)FontTable[i]).nrtf.Count; j++)
                {
                    if (((int)(((FontOne)FontTable[i]).nrtf[j]) == ((PosStruct)tf.arFont[tf.arFont.Count - 1]).item) &&
                        (((FontOne)FontTable[i]).fsBold == ((PosStruct)tf.arBold[tf.arBold.Count - 1]).item) &&
                        (((FontOne)FontTable[i]).fsItalic == ((PosStruct)tf.arItalic[tf.arItalic.Count - 1]).item) && (((FontOne)FontTable[i]).fsUnicod == tf.unicodeWrite))
                    {
                        fk = true;
                    }
                    // Any visited entry listing the RTF number updates the charset, even without a
                    // full match. Because the scan runs backwards, the lowest-index listing
                    // visited wins.
                    if ((int)(((FontOne)FontTable[i]).nrtf[j]) == ((PosStruct)tf.arFont[tf.arFont.Count - 1]).item)
                    {
                        tf.fCharSet = (((FontOne)FontTable[i]).fCharset);
                    }
                }
            }
            if (fk)
            {
                tf.fontNamePdf = ((FontOne)FontTable[i]).fnamePdf;
                return FontTable[i];
            }
            //Если такого шрифта нет - создадим
            fn = new ByteClass(200);
            fn.Add("Helvetica");
            i = 0;
            // The break only leaves the inner loop, so the name comes from the highest-index entry
            // listing the number. With no such entry, it stays Helvetica.
            for (; i < FontTable.Count; i++)
            {
                for (int j = 0; j < ((FontOne)FontTable[i]).nrtf.Count; j++)
                {
                    if (((PosStruct)tf.arFont[tf.arFont.Count - 1]).item == ((int)(((FontOne)FontTable[i]).nrtf[j])))
                    {
                        fn = ((FontOne)FontTable[i]).fnameRtf;
                        break;
                    }
                }
            }
            fontItem = new FontOne(xref, ((PosStruct)tf.arFont[tf.arFont.Count - 1]).item, fn, ((PosStruct)tf.arBold[tf.arBold.Count - 1]).item, ((PosStruct)tf.arItalic[tf.arItalic.Count - 1]).item, tf.unicodeWrite, ts, tf.fCharSet);
            fontItem.SetPdfFontNum(FontTable.Count);
            fontItem.WriteFontName();
            // An embedded custom font is written only for unicode output when one is available.
            // Otherwise a base font and, where allowed, an encoding are written.
            if ((tf.unicodeWrite!=0)&&(fontItem.customFont!=null))
            {
                fontItem.WriteCustomFont(xref);
            }
            else
            {
                fontItem.WriteBaseFont(xref, ts);
                if ((fontItem.fnamePdf.IndexOf("Symbol") == -1) && (fontItem.fnamePdf.IndexOf("ZapfDingbats") == -1))
                {
                    fontItem.WriteEncoding();
                }
            }
            FontTable.Add(fontItem);
            tf.fontNamePdf = fontItem.fnamePdf;

            return fontItem;
        }
    }
}
