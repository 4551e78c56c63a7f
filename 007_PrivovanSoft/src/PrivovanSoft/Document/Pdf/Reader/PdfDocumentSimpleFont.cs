namespace PrivovanSoft.Document.Pdf.Reader
{
  internal class PdfDocumentSimpleFont : PdfDocumentFont
  {
    internal PdfDocumentSimpleFont(PdfDictionary fontDict)
      : base(fontDict)
    {
      _code2uni = new IntHashtable();
      _fontDesc = fontDict.GetAsDict(PdfName.FONTDESCRIPTOR);
    }

    protected virtual void FillBaseDecoding(PdfName encoding)
    {
      string encodingName;
      // A missing, empty or Standard encoding is passed on as an empty name and left to
      // ConvertToString.
      if ((encoding == null) || (encoding.Length == 0) || PdfName.STANDARD_ENCODING.Equals(encoding))
        encodingName = "";
      else if (PdfName.MAC_ROMAN_ENCODING.Equals(encoding))
        encodingName = "MacRoman";
      else if (PdfName.WIN_ANSI_ENCODING.Equals(encoding))
        encodingName = "Cp1252";
      else if (PdfName.PDFDOCENCODING.Equals(encoding))
        encodingName = "Cp437";
      else
        encodingName = PdfName.DecodeName(encoding.ToString());

      int k;
      // All 256 single-byte codes are decoded in one pass, so code k maps to c[k]. This assumes
      // the conversion yields exactly one char per byte.
      byte[] b = new byte[256];
      for (k = 0; k < 256; ++k)
        b[k] = (byte)k;

      char[] c = PdfEncodings.ConvertToString(b, encodingName).ToCharArray();

      for (k = 0; k < 256; ++k)
        _code2uni[k] = c[k];
    }

    protected virtual void ParseDifferences(PdfArray differences)
    {
      int currentNumber = 0;
      int size = differences.Size;
      for (int i = 0; i < size; ++i)
      {
        PdfObject pdfObject = differences[i];
        // A number that appears before any name resets the run. Names that come before any number
        // start at code 0.
        if (pdfObject.IsNumber())
        {
          // We're starting a new segment of differences.  All the names that follow this number should
          // be applied starting at this index.
          currentNumber = ((PdfNumber)pdfObject).IntValue;
        }
        else
        {
          // This is a name of a character that we need to map to the current index.  After we apply the current
          // difference, we'll increment so that the next name in the list will get assigned to the next
          // higher character code.

          // Look up the unicode character that matches this name (unicode characters are returned as an int array
          // of UTF-32 values)
          int[] unicode = GlyphList.NameToUnicode(PdfName.DecodeName(((PdfName)pdfObject).ToString()));

          // Use the first unicode character the name maps to
          if (unicode != null && unicode.Length > 0)
            _code2uni[(int)currentNumber] = unicode[0];

          // Move to the next character code
          currentNumber++;
        }
      }
    }

    protected bool ParseDecoding()
    {
      // Retrieve the font's encoding object.  If the encoding object isn't present in the font dictionary,
      // then we'll need to use the encoding associated with the font itself (either embedded or the base 14 fonts)
      PdfObject encoding = PdfContentReader.GetPdfObject(_fontDict.Get(PdfName.ENCODING));
      // Returning false tells the caller no Encoding entry exists, so the font's built-in encoding
      // should be used.
      if (encoding == null)
        return false;

      // If the encoding object is just a name, then that's the name of the encoding.
      if (encoding.IsName())
      {
        FillBaseDecoding(encoding as PdfName);
      }
      else // If it's not a name, then it's an encoding dictionary
      {
        PdfDictionary encodingDictionary = (PdfDictionary)encoding;

        // The BaseEncoding in an encoding dictionary tells us the starting encoding.
        FillBaseDecoding((PdfName)PdfContentReader.GetPdfObject(encodingDictionary.Get(PdfName.BASEENCODING)));

        // The easiest way to understand the array of differences is that it contains segmented runs.  Each
        // segment begins with a starting character code.  All the names that follow the starting character
        // code are part of the same run.  A new segment begins when another number is encountered.
        // For example: [32 /space /A /B /C 65 /D /E]
        // 32 is the starting character code.  The names that follow /space /A /B /C apply to characters 32 - 35.
        // After 35, there's a 65, so a new segment begins /D and /E apply to characters 65 and 66
        // (which happen to be the same as their default values)
        PdfArray differences = encodingDictionary.GetAsArray(PdfName.DIFFERENCES);
        if (differences != null)
        {
          // Differences run after the base fill, so they override the base mapping.
          ParseDifferences(differences);
        }
      }
      return true;
    }

    protected bool ParseToUnicode()
    {
      PRStream prs = (PRStream)PdfContentReader.GetPdfObjectRelease(_fontDict.Get(PdfName.TOUNICODE));
      int length = 0;
      int sourceValue = 0;
      // The ToUnicode map is applied last and overrides both the base encoding and the
      // Differences. A null result leaves the existing mapping in place.
      IntHashtable hash = ParseCMap(prs, ref length, ref sourceValue);
      if (hash != null)
      {
        int idx;
        int[] keys = hash.ToOrderedKeys();
        for (idx = 0; idx < keys.Length; idx++)
        {
          int destValue = hash[keys[idx]];
          _code2uni[keys[idx]] = destValue;
        }
        return true;
      }
      return false;
    }

    protected virtual void FillWidths(float fontDescriptorWidthScale)
    {
      int k;
      PdfArray widthArray = _fontDict.GetAsArray(PdfName.WIDTHS);
      PdfNumber first = _fontDict.GetAsNumber(PdfName.FIRSTCHAR);
      PdfNumber last = _fontDict.GetAsNumber(PdfName.LASTCHAR);

      //Get the default width
      if (_fontDesc != null)
      {
        PdfNumber wM = _fontDesc.GetAsNumber(PdfName.MISSINGWIDTH);
        if (wM != null)
        {
          // MissingWidth becomes the default for codes that Widths does not cover. It is truncated
          // to an int before scaling.
          defaultWidth = (int)wM.IntValue * fontDescriptorWidthScale;
        }
      }
      if (widthArray != null && first != null && last != null)
      {
        int f = first.IntValue;
        for (k = 0; k < widthArray.Size; ++k)
        {
          int index = f + k;
          // Codes outside the widths table are skipped, so a bad FirstChar or an overlong Widths
          // array never writes out of range.
          if (index < 0 || index >= _widths.Length)
            continue;

          float width = widthArray.GetAsNumber(k).FloatValue;

          _widths[index] = width * fontDescriptorWidthScale;
        }
      }
    }

    /// <summary>
    /// Decodes the text from a byte array, and computes the optional positions
    /// of each decoded character.
    /// </summary>
    /// <param name="bytes">bytes of encoded text</param>
    /// <param name="positions">output parameter that will contain the width of each decoded character.
    /// </param>
    /// <returns>decoded text string</returns>
    public override string Decode(byte[] bytes, out float[] positions)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();

      System.Collections.Generic.List<float> positionList = new System.Collections.Generic.List<float>();

      for (int k = 0; k < bytes.Length; ++k)
      {
        int unicode = _code2uni[bytes[k]];
        float width = GetWidth(bytes[k], unicode);

        // Codes from 0 to 65535 are treated as one UTF-16 char and keep the full width in one
        // position slot, so the positions array stays aligned with the chars in the returned
        // string.
        if (unicode >= 0 && unicode <= 65535)
        {
          // Characters that fit into a single char are appended directly
          sb.Append((char)unicode);
          positionList.Add(width);
        }
        else
        {
          // Values that can't be represented in 16 bits are split into two chars
          char highCharacter = (char)(unicode >> 16);
          char lowCharacter = (char)unicode;
          // For a surrogate pair the whole width goes on the first char and 0 on the second. The
          // sum per byte then stays equal to the glyph width.
          if (char.IsHighSurrogate(highCharacter) && char.IsLowSurrogate(lowCharacter))
          {
            positionList.Add(width);
            positionList.Add(0);
          }
          else // If this is a character like é (which is composed of two Unicode characters, e (0x0065) and the accent mark (0x0301), then
          {      // we'll put half the width on each character.  This is a very rare case with single-byte fonts.
            positionList.Add(width / 2);
            positionList.Add(width / 2);
          }
          sb.Append(highCharacter);
          sb.Append(lowCharacter);
        }
      }

      // The array always holds one entry per char of the result, so it can be longer than the
      // input bytes.
      positions = positionList.ToArray();

      return sb.ToString();
    }
  }
}
