/*
 * Reads one font dictionary from a PDF held as a byte array and fills this object's fields with
 * what it finds. CreateFont walks the bytes of one entry of the object list and matches keys such
 * as /BaseFont, /Widths, /Subtype, /Encoding, /ToUnicode and /FontDescriptor byte by byte.
 * ReadNameFont and the EmbFont helpers then read the value that follows each key. A value given as
 * a reference is resolved by searching the list for the entry with the same numObj and parsing
 * from that entry's start. Results collect in nameFont, _charset, IsEmb and EmbDesc, so these hold
 * only their defaults until CreateFont has run.
 */
using System;
using System.Text;
using System.Collections;

namespace cyvera
{
	/// <summary>
	/// class Font
	/// </summary>
	public class Font: StuObject
	{
        /// <summary>
        /// variable is showed - current font is embedded or not
        /// </summary>
        public bool IsEmb;

        /// <summary>
        /// Set only in the /Encoding branch after a referenced encoding object is parsed: 77 when
        /// BaseEncoding contains "Mac", 2 when it contains "Symbol", otherwise left at 0. The
        /// Symbol test runs second, so it wins if both texts appear.
        /// </summary>
        public int _charset = 0;

        /// <summary>
        /// Font name bytes without the leading slash. They stay "Times" when the dictionary has no
        /// /BaseFont key.
        /// </summary>
        public byte[] nameFont = System.Text.Encoding.Default.GetBytes("Times");
        
        public byte[] fontCod = null;
        /// <summary>
        /// Collects the parsed character range, widths, subtype, encoding, Unicode map and font
        /// file data for this font.
        /// </summary>
        public EmbFont EmbDesc = new EmbFont();
        public int wA = 0;

        public Font()
        {
        }

        /// <summary>
        /// Copies bytes from pos up to the first space, '&gt;', '/' or other listed delimiter byte,
        /// and leaves pos on that delimiter so the caller's scan resumes there. For example,
        /// "Arial/Encoding" starting at pos 100 returns 5 bytes and sets pos to 105. If pos already
        /// sits on a delimiter, the result is empty and pos is unchanged.
        /// </summary>
        public byte[] ReadNameFont( ByteClass pdfFile, ref int pos)
        {
		    int n=0;
		    while (pdfFile.b[pos+n] != (byte)' ' && pdfFile.b[pos+n] != 10 && pdfFile.b[pos+n] != 13 && pdfFile.b[pos+n] != (byte)'>' && pdfFile.b[pos+n] != (byte)'/'){ n++; }
		    byte[] c_byte=new byte[n];
		    for (int x=0; x<n;x++)
			    c_byte[x]=pdfFile.b[pos+x];
		    pos=pos+n;
		    return c_byte;
	    }

        /// <summary>
        /// function find in reference all parameters for create of Font
        /// </summary>
        /// <param name="pdfFile">pdf file in array of byte</param>
        /// <param name="arObj">arraylist with referency  </param>
        /// <param name="numArObj">number font in arraylist arObj</param>
        /// <returns></returns>
        public int CreateFont(ByteClass pdfFile, ArrayList arObj, int numArObj)
        {
           
            // numObj takes the list index passed in. The loop tests every byte from posStart to
            // posEnd against each key in turn. The tests are separate ifs rather than else-ifs, so
            // a branch that moves i makes the later tests in the same pass look at the new
            // position.
            numObj = numArObj;
   
            for (int i = ((StuObject)arObj[numArObj]).posStart; i <= ((StuObject)arObj[numArObj]).posEnd; i++)
            {
                if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 66 && pdfFile.b[i + 2] == 97 && pdfFile.b[i + 3] == 115 && pdfFile.b[i + 4] == 101 && pdfFile.b[i + 5] == 70 && pdfFile.b[i + 6] == 111 && pdfFile.b[i + 7] == 110 && pdfFile.b[i + 8] == 116)//"/BaseFont" - name of font
                {
                    // Adding 8 leaves i on the key's last letter. The search then finds the slash
                    // that opens the value and reads past it, so "/BaseFont /Arial/Encoding" gives
                    // nameFont "Arial" with i on the slash of /Encoding.
                    i += 8;
                    while (pdfFile.b[i] != 47)
                        i++;
                    i++;
                    nameFont = ReadNameFont(pdfFile, ref i);
                }
                if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 76 && pdfFile.b[i + 2] == 97 && pdfFile.b[i + 3] == 115 && pdfFile.b[i + 4] == 116 && pdfFile.b[i + 5] == 67 && pdfFile.b[i + 6] == 104 && pdfFile.b[i + 7] == 97 && pdfFile.b[i + 8] == 114)//LastChar - last char of two last parameters in glif
                {
                    i += 8;
                    // The value is stored as a string, not converted to a number.
                    EmbDesc.LChar = System.Text.Encoding.Default.GetString(EmbDesc.ReadNum(pdfFile, ref i));
                }
                if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 70 && pdfFile.b[i + 2] == 105 && pdfFile.b[i + 3] == 114 && pdfFile.b[i + 4] == 115 && pdfFile.b[i + 5] == 116 && pdfFile.b[i + 6] == 67 && pdfFile.b[i + 7] == 104 && pdfFile.b[i + 8] == 97 && pdfFile.b[i + 9] == 114)// FirstChar- first char of two farsr parameters in glif
                {
                    i += 10;
                    EmbDesc.FChar = System.Text.Encoding.Default.GetString(EmbDesc.ReadNum(pdfFile, ref i));
                }
                if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 87 && pdfFile.b[i + 2] == 105 && pdfFile.b[i + 3] == 100 && pdfFile.b[i + 4] == 116 && pdfFile.b[i + 5] == 104 && pdfFile.b[i + 6] == 115)//"/Widths" - width of symbols in unit of glif
                {
                    i += 6;
                    // A non-empty result is taken as the number of an object that holds the array.
                    // An empty or null result means the array is written inline right after the
                    // key.
                    byte[] tmpByte = EmbDesc.ReadNum(pdfFile, ref i);
                    string st1 = "";
                    if (tmpByte != null)
                    {
                        st1 = System.Text.Encoding.Default.GetString(tmpByte);
                    }

                    if (st1 != "")//find parameters width in object
                    {
                        // Every entry except the last is searched for a matching numObj, and each
                        // match reparses, so the last matching entry wins. Convert.ToInt32 throws
                        // a FormatException if the text is not an integer.
                        for (int j = 0; j < arObj.Count - 1; j++)
                        {
                            if (((StuObject)arObj[j]).numObj == Convert.ToInt32(st1))
                            {
                                int pos = ((StuObject)arObj[j]).posStart;
                                EmbDesc.Widths = EmbDesc.ReadArray(pdfFile, ref pos);
                            }
                        }
                    }
                    else//find parameters width after "/Widths"
                    {
                        EmbDesc.Widths = EmbDesc.ReadArray(pdfFile, ref i);
                    }

                    // Any /Widths key marks the font as embedded, whether the array was inline or
                    // referenced.
                    IsEmb = true;//the current font is embedded
                    // Steps back one byte because the loop's i++ would otherwise skip the byte
                    // where reading stopped, which may begin the next key.
                    i -= 1;
                }
                if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 83 && pdfFile.b[i + 2] == 117 && pdfFile.b[i + 3] == 98 && pdfFile.b[i + 4] == 116 && pdfFile.b[i + 5] == 121 && pdfFile.b[i + 6] == 112 && pdfFile.b[i + 7] == 101)// type of glif
                {
                    i += 7;
                    // Searches forward to the end of the object for the first subtype name. At
                    // each position the names are tested in the listed order, and the first hit
                    // sets Type and stops the search, leaving i inside that name. If none is
                    // found, i runs past posEnd and the outer scan ends after this pass.
                    for (; i <= ((StuObject)arObj[numArObj]).posEnd; i++)
                    {
                        if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 84 && pdfFile.b[i + 2] == 114 && pdfFile.b[i + 3] == 117 && pdfFile.b[i + 4] == 101 && pdfFile.b[i + 5] == 84 && pdfFile.b[i + 6] == 121 && pdfFile.b[i + 7] == 112 && pdfFile.b[i + 8] == 101)
                        {
                            i += 8;
                            EmbDesc.Type = "TrueType";
                            break;
                        }
                        if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 84 && pdfFile.b[i + 2] == 121 && pdfFile.b[i + 3] == 112 && pdfFile.b[i + 4] == 101 && pdfFile.b[i + 5] == 51)
                        {
                            i += 5;
                            EmbDesc.Type = "Type3";
                            break;
                        }
                        if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 84 && pdfFile.b[i + 2] == 121 && pdfFile.b[i + 3] == 112 && pdfFile.b[i + 4] == 101 && pdfFile.b[i + 5] == 49)
                        {
                            i += 5;
                            EmbDesc.Type = "Type1";
                            break;
                        }
                        if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 84 && pdfFile.b[i + 2] == 121 && pdfFile.b[i + 3] == 112 && pdfFile.b[i + 4] == 101 && pdfFile.b[i + 5] == 48)
                        {
                            i += 5;
                            EmbDesc.Type = "Type0";
                            break;
                        }
                        if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 84 && pdfFile.b[i + 2] == 121 && pdfFile.b[i + 3] == 112 && pdfFile.b[i + 4] == 101 && pdfFile.b[i + 5] == 50)
                        {
                            i += 5;
                            EmbDesc.Type = "Type2";
                            break;
                        }
                        if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 77 && pdfFile.b[i + 2] == 77 && pdfFile.b[i + 3] == 84 && pdfFile.b[i + 4] == 121 && pdfFile.b[i + 5] == 112 && pdfFile.b[i + 6] == 101 && pdfFile.b[i + 7] == 49)
                        {
                            i += 5;
                            EmbDesc.Type = "MMType1";
                            break;
                        }

                    }
                }
                if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 69 && pdfFile.b[i + 2] == 110 && pdfFile.b[i + 3] == 99 && pdfFile.b[i + 4] == 111 && pdfFile.b[i + 5] == 100 && pdfFile.b[i + 6] == 105 && pdfFile.b[i + 7] == 110 && pdfFile.b[i + 8] == 103)// "/Encoding" - the encoding kind of information
                {
                    // Skips the key and at most one space before the value.
                    i += 9;
                    if (pdfFile.b[i] == ' ')
                        i++;
                    byte[] tmpByte = EmbDesc.ReadNum(pdfFile, ref i);
                    string st1 = "";
                    if (tmpByte != null)
                    {
                        st1 = System.Text.Encoding.Default.GetString(tmpByte);
                    }
                    
                    if (st1 == "")//определялся ли закодированный код
                        st1 = EmbDesc.ReadStr(pdfFile, ref i);

                    // A trailing '>' is trimmed only for the comparison, so BaseEncoding keeps the
                    // untrimmed text.
                    foreach (string enc in EmbDesc.Encodings)
                    {
                        if ((st1.Trim(new char[] { '>' }) == enc)) 
                        {
                            EmbDesc.BaseEncoding = st1;
                            break;
                        }
                        
                    }

                    if (EmbDesc.BaseEncoding == "")//ищем номер, по которому посылается код

                    {
                        if (st1.Length > 0)
                        {
                            // The referenced encoding object is parsed into _Encoding. If nothing
                            // was parsed, BaseEncoding falls back to "PDFDocEncoding".
                            for (int j = 0; j < arObj.Count - 1; j++)
                            {
                                if (((StuObject)arObj[j]).numObj == Convert.ToInt32(st1))
                                {
                                    EmbDesc._Encoding = EmbDesc.ParseEncoding(pdfFile, arObj, j);
                                    if (EmbDesc.BaseEncoding.IndexOf("Mac") >= 0)
                                        _charset = 77;
                                    if (EmbDesc.BaseEncoding.IndexOf("Symbol") >= 0)
                                        _charset = 2;
                                }
                            }
                            if (EmbDesc._Encoding.Count <= 0) { EmbDesc.BaseEncoding = "PDFDocEncoding"; }
                        }
                        else
                        {
                            st1 = EmbDesc.ReadStr(pdfFile, ref i);
                        }

                    }
                        // IsEmb is set for any /Encoding key, whatever its value resolved to. The
                        // step back keeps the byte where reading stopped in the scan.
                        IsEmb = true;
                        i--;
                }
                if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 84 && pdfFile.b[i + 2] == 111 && pdfFile.b[i + 3] == 85 && pdfFile.b[i + 4] == 110 && pdfFile.b[i + 5] == 105 && pdfFile.b[i + 6] == 99 && pdfFile.b[i + 7] == 111 && pdfFile.b[i + 8] == 100 && pdfFile.b[i + 9] == 101)// unicode symbol's number
                {
                    i += 9;
                    if (pdfFile.b[i] == 32)
                        i++;
                    // The object whose numObj equals this number is parsed, and its map replaces
                    // unicodeMap. When several entries match, the last one wins.
                    string num_uincode = System.Text.Encoding.Default.GetString(EmbDesc.ReadNum(pdfFile, ref i));
                    if (num_uincode.Length > 0)
                    {
                        for (int j = 0; j < arObj.Count - 1; j++)
                        {
                            if (((StuObject)arObj[j]).numObj == Convert.ToInt32(num_uincode))
                            {
                                EmbDesc.unicodeMap = EmbDesc.ParseUnicode(pdfFile, arObj, j);
                            }
                        }
                    }
                }
                if (pdfFile.b[i] == 47 && pdfFile.b[i + 1] == 70 && pdfFile.b[i + 2] == 111 && pdfFile.b[i + 3] == 110 && pdfFile.b[i + 4] == 116 && pdfFile.b[i + 5] == 68 && pdfFile.b[i + 6] == 101 && pdfFile.b[i + 7] == 115 && pdfFile.b[i + 8] == 99 && pdfFile.b[i + 9] == 114 && pdfFile.b[i + 10] == 105 && pdfFile.b[i + 11] == 112 && pdfFile.b[i + 12] == 116 && pdfFile.b[i + 13] == 111 && pdfFile.b[i + 14] == 114)// FontDescriptor - description of glif
                {
                    // Skips the key and reads the object number of the descriptor.
                    i += 15;
                    string num_fD = System.Text.Encoding.Default.GetString(EmbDesc.ReadNum(pdfFile, ref i));
                    for (int j = 0; j < arObj.Count - 1; j++)
                    {
                        if (((StuObject)arObj[j]).numObj == Convert.ToInt32(num_fD))
                        {
                            EmbDesc.FontFileData = EmbDesc.ParseFontDescriptor(pdfFile, arObj, j);
                            // Without font file data, the descriptor search ends and the encoding
                            // entries keep their names.
                            if (EmbDesc.FontFileData == null)
                                break;

                            CFFFont CFFF = new CFFFont(EmbDesc.FontFileData);
                            // The strings array is sorted in place before matching.
                            Array.Sort(CFFF.strings);
                            // Walks the _Encoding entries at odd positions 1, 3, 5 and so on. On
                            // the first case-insensitive match with a font string at index k, the
                            // entry is replaced by the glyph SearchGlyph returns for Codes[k]. A
                            // failing lookup is swallowed and leaves the entry as it was.
                            for (int _j = 1; _j < EmbDesc._Encoding.Count; _j += 2)
                            {
                                for (int k = 0; k < CFFF.strings.Length; k++)
                                    if (EmbDesc._Encoding[_j].ToString().ToLower() == CFFF.strings[k].ToString().ToLower())
                                    {
                                        try
                                        {
                                            GlyphNames glName = new GlyphNames();
                                            EmbDesc._Encoding[_j] = glName.SearchGlyph((string)CFFF.Codes[k].ToString());
                                        }
                                        catch { }
                                        break;
                                    }
                            }
                            // Only the first descriptor entry with the matching number is used.
                            break;
                        }
                    }
                }
            }
      		// The result is always 0, and callers read the parsed fields instead.
      		return 0;
        }
	}
}
