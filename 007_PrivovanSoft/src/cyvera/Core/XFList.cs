/*
 * Keeps the workbook's cell format entries in a hashed list and owns the font, number format,
 * style and palette lists that those entries point into by index. Each getter looks up a format
 * entry and then follows its fontIndex or numFormatIndex into the owned lists. Most setters clone
 * the stored entry, change one part, mark that part defined and pass the clone to the base list's
 * NewValue, so the caller must keep the index that comes back. Most per-cell accessors treat
 * format index 0 as slot 15. For saving, BuildReferred refreshes the Referred lists that StoreData
 * then writes from.
 */
using System;
using cyvera.Core.Escher;
using cyvera.Collections;

namespace cyvera.Core
{
    /// <summary>
    /// Format list. 
    /// </summary>
    internal class XFList : cyvera.Collections.HashedList, IXFList
    {

        /// <summary>
        /// Fonts that format entries point to through fontIndex; BuildReferred raises their
        /// reference counts from the referred formats before the font list builds its own Referred
        /// set.
        /// </summary>
        private FontList _fonts;
        /// <summary>
        /// Number format strings addressed by numFormatIndex; SetNumberFormat, SetDefaultDateFormat
        /// and SetFullFormat add strings here and store the index that Add returns.
        /// </summary>
        private NumFormatList _numformats;
        /// <summary>
        /// Style list, constructed with a reference back to this format list.
        /// </summary>
        private StyleList _styles;
        /// <summary>
        /// Palette used to convert Color values to and from the color indexes stored in fonts,
        /// borders and interiors.
        /// </summary>
        private Palette _palette;

        public XFList() : base()
        {
            // 21 matches the slots 0 through 20 that FillDefault fills.
            _DefaultCount = 21;
            _StartIndex = 0;
            _numformats = new NumFormatList();
            _fonts = new FontList();
            _styles = new StyleList(this);
            _palette = new Palette();

            // All three getter arrays are indexed by the byte value of XlBordersIndex, so their
            // order is fixed: 0 selects the top getter, 1 right, 2 bottom and 3 left. Any side
            // value above 3 throws IndexOutOfRangeException.
            _GetBorderColorIndexMethodWithIndex = 
                new GetBorderColorIndexMethodWithIndex[] 
                {_GetBorderTopColorIndex, _GetBorderRightColorIndex, _GetBorderBottomColorIndex, _GetBorderLeftColorIndex };

            _GetBorderWeightMethodWithIndex = 
                new GetBorderWeightMethodWithIndex[] 
                { BorderTopWeightIndex, BorderRightWeightIndex, BorderBottomWeightIndex, BorderLeftWeightIndex };

            _GetBorderLineStyleMethodWithIndex = 
                new GetBorderLineStyleMethodWithIndex[]  
                {_GetBorderTopLineStyle, _GetBorderRightLineStyle, _GetBorderBottomLineStyle, _GetBorderLeftLineStyle};
    
        }

        public FontList Fonts { get { return _fonts; } }
        public StyleList styles { get { return _styles; } }
        public NumFormatList numformats { get { return _numformats; } }
        public Palette Colors { get { return _palette; } }

        /// <summary>
        /// Fills a new list with the built-in entries: six built-in styles, number format strings
        /// for slots 5 to 8, font slots 0 to 3, and format slots 0 to 20 built from PrepareFormat.
        /// </summary>
        public void FillDefault()
        {

            _styles.AddBuiltin(3, 19);
            _styles.AddBuiltin(4, 16);
            _styles.AddBuiltin(6, 20);
            _styles.AddBuiltin(7, 17);
            _styles.AddBuiltin(5, 18);
            _styles.AddBuiltin(0, 0);


            // Number format slots 5 to 8 get explicit format strings by index. Slots 9 and 41 to
            // 44, which the entries below point to, are not assigned here.
            this._numformats[5] = "'р'#,##0;'р'\\-#,##0";
            this._numformats[6] = "'р'#,##0;[Red]'р'\\-#,##0";
            this._numformats[7] = "'р'#,##0.00;'р'\\-#,##0.00";
            this._numformats[8] = "'р'#,##0.00;[Red]'р'\\-#,##0.00";

            // Each font slot from 0 to 3 receives its own result of GetFontClone(). Slot 0 is
            // assigned twice, and the second assignment is the one kept.
            this._fonts[0] = this._fonts.GetFontClone();
            this._fonts[1] = this._fonts.GetFontClone();
            this._fonts[2] = this._fonts.GetFontClone();
            this._fonts[3] = this._fonts.GetFontClone();
            this._fonts[0] = this._fonts.GetFontClone();


            // Format 0 is the only entry with every part marked defined and styleIndex -1.
            // BordersDefined falls back to it for any format that has no style.
            FormatValue format = PrepareFormat();
            format.styleIndex = -1;
            format.numFormatDefined = true;
            format.fontDefined = true;
            format.alignmentDefined = true;
            format.bordersDefined = true;
            format.interiorDefined = true;
            format.protectionDefined = true;

            // A Copy() is stored before each reuse because `format` is changed again right
            // afterwards. After this, slots 1 and 2 get fontIndex 1 with only the font part marked
            // defined.
            this[0] = format.Copy();
            format.fontIndex = 1;

            format.numFormatDefined = false;
            format.fontDefined = true;
            format.alignmentDefined = false;
            format.bordersDefined = false;
            format.interiorDefined = false;
            format.protectionDefined = false;
            this[1] = format.Copy();
            this[2] = format.Copy();

            // Slots 3 and 4 use font 2, and slots 5 to 14 use font 0. All of them keep styleIndex
            // -1 and have only the font part defined.
            format.fontIndex = 2;
            this[3] = format.Copy();
            this[4] = format.Copy();

            format.fontIndex = 0;
            for (int index = 5; index <= 14; index++)
                this[index] = format.Copy();

            // Slot 15 is a bare PrepareFormat result with no part marked defined. This is the slot
            // that GetFontIndex, the other part getters and the part setters use when they are
            // given index 0.
            this[15] = PrepareFormat();

            // Slots 16 to 20 define only a number format, using indexes 44, 42, 9, 43 and 41 in
            // turn. fontIndex is 1 but fontDefined stays false.
            format = PrepareFormat();
            format.styleIndex = -1;
            format.numFormatDefined = true;
            format.numFormatIndex = 44;
            format.fontDefined = false;
            format.fontIndex = 1;
            format.alignmentDefined = false;
            format.bordersDefined = false;
            format.interiorDefined = false;
            format.protectionDefined = false;

            this[16] = format.Copy();
            format.numFormatIndex = 42;
            this[17] = format.Copy();
            format.numFormatIndex = 9;
            this[18] = format.Copy();
            format.numFormatIndex = 43;
            this[19] = format.Copy();
            format.numFormatIndex = 41;
            this[20] = format.Copy();
        }

        public bool ParseFont(int index, XlFileFormat format, Blob data)
        {
            return _fonts.ParseFont(index, format, data);
        }
        /// <summary>
        /// Builds a new FormatValue from a raw record. Only xlExcel5 and xlExcel97 are parsed, so
        /// any other file format, or a parse that returns false, leaves slot `index` untouched and
        /// returns false. On success the parsed object itself is stored, without a Copy().
        /// </summary>
        public bool ParseXF(int index, XlFileFormat type, Blob data)
        {
            FormatValue format = new FormatValue();

            var result = false;
            if (type == XlFileFormat.xlExcel5) result = format.ParseXF5(data);
            if (type == XlFileFormat.xlExcel97) result = format.ParseXF8(data);

            if (result)
                this[index] = format;

            return result;
        }

        /// <summary>
        /// Starting point for new format entries. It sets protection with locked on, alignment with
        /// verAlign 2, and an interior with pattern color 0x40 and background 0x41, and leaves all
        /// three parts marked undefined. The interior setters restore the same 0x40/0x41 pair
        /// whenever the pattern is cleared. Borders and font are left as FormatValue's constructor
        /// sets them.
        /// </summary>
        private FormatValue PrepareFormat()
        {
            FormatValue format = new FormatValue();

            format.protection = new ProtectionData();
            format.protection.locked = true;
            format.protectionDefined = false;

            format.alignment = new AlignmentData();
            format.alignment.verAlign = 2;
            format.alignmentDefined = false;

            format.interior = new InteriorData();
            format.interior.patternColorIndex = 0x40;
            format.interior.backgroundColorIndex = 0x41;
            format.interiorDefined = false;

            return format;
        }

        #region [FormatValue]

        /// <summary>
        /// Typed indexer that hides the base one. Neither accessor maps index 0 to slot 15; the set
        /// goes straight to the base SetValue without going through NewValue.
        /// </summary>
        public new FormatValue this[int index]
        {
            set { base.SetValue(index, value); }
            get { return this.GetFormat(index); }
        }

        /// <summary>
        /// Get format value
        /// </summary>
        public FormatValue GetFormat(int index)
        {
            return (FormatValue)base.GetValue(index);
        }

        /// <summary>
        /// Get a clone of the format
        /// </summary>
        public FormatValue GetFormatClone(int index)
        {
            // The property setters change the returned clone and pass it to NewValue instead of
            // changing the entry held in the list.
            return (FormatValue)GetFormat(index).Clone();
        }

        /// <summary>
        /// Get a clone(!) of the default format
        /// </summary>
        public FormatValue GetFormatClone()
        {
            return GetFormatClone(-1);
        }

        /// <summary>
        /// set the value of the format
        /// </summary>
        public int SetFormat(int index, FormatValue format)
        {
            // Unlike the property setters, this passes the given object to the base ChangeValue
            // for slot `index` and returns that call's result.
            return ChangeValue(index, format);
        }

        public int AddFormat(FormatValue format)
        {
            return base.AddValue(format);
        }

        /// <summary>
        /// Write data of all the referred format instances of the list
        /// as specified by the file format
        /// </summary>
        public void AddData(BlobList data_list, XlFileFormat file_format)
        {

            // Only formats in Referred produce a record, in the order of that array. That array
            // should be refreshed by BuildReferred first. Each blob is built with the font list
            // passed to GetData.
            int[] tmp_referred_index = this.Referred;
            int i, len;

            for (i = 0, len = tmp_referred_index.Length; i < len; i++)
            {

                Blob data = this[tmp_referred_index[i]].GetData(file_format, _fonts);
                data_list.Append(data);
            }

        }

        #endregion



        /// <summary>
        /// Appends records to data_list in a fixed order: fonts, number formats, formats, styles,
        /// then palette. The format records come from AddData, so they cover only the referred
        /// entries.
        /// </summary>
        public void StoreData(BlobList data_list, XlFileFormat file_format)
        {
            // store the FONTs 
            _fonts.StoreData(data_list, file_format);

            // store the FORMATs 
            _numformats.StoreData(data_list, file_format);

            // store the XFs 
            AddData(data_list, file_format);

            // store the STYLEs 
            _styles.StoreData(data_list, file_format);

            // store the PALETTE 
            _palette.StoreData(data_list, file_format);
        }

        /// <summary>
        /// Works in two stages. First the font counts are cleared and this list's own Referred set
        /// is rebuilt. Then each referred format adds one to its font's count, and only after that
        /// does the font list build its Referred set with the callback. Example: if formats 0 and 3
        /// are referred and both use font 2, font 2's count rises by two.
        /// </summary>
        public void BuildReferred(ItemIsReferred is_referred)
        {
            _fonts.ClearReferred();
            this.BuildReferred();

            int[] tmp_referred_index = this.Referred;
            int i, len;

            for (i = 0, len = tmp_referred_index.Length; i < len; i++)
            {
                int font_index = this[tmp_referred_index[i]].fontIndex;
                _fonts.IncRefCount(font_index);
            }
            _fonts.BuildReferred(is_referred);
        }

        internal int GetFontIndex(int index)
        {
            // Format index 0 reads slot 15, so after FillDefault, GetFontIndex(0) returns the
            // fontIndex that PrepareFormat left on slot 15.
            if (index == 0) index = 15;

            return this[index].fontIndex;
        }
        /// <summary>
        /// Works on a clone of the format at `index` (0 meaning slot 15), points it at `fontindex`
        /// and marks the font defined. It returns the index that NewValue gives for the clone,
        /// which the caller must use in place of the old one.
        /// </summary>
        internal int SetFontIndex(int index, int fontindex)
        {
            if (index == 0) index = 15;
            FormatValue format = this.GetFormatClone(index);

            format.fontIndex = fontindex;
            format.fontDefined = true;

            return base.NewValue(format);
        }


        /// <summary>
        /// Get a the font value of a given index
        /// </summary>
        internal FontValue GetFont(int index)
        {
            // return the font of the given cell 
            return _fonts[GetFontIndex(index)];
        }

        /// <summary>
        /// Get a clone(!) of the font value of a given cell index
        /// </summary>         
        private FontValue GetFontClone(int index)
        {
            return _fonts.GetFontClone(GetFontIndex(index));
        }

        /// <summary>
        /// Set new font value of a format
        /// </summary>      
        private int SetFont(int index, FontValue value)
        {

            // The changed font is first registered through the font list's NewValue. A cloned
            // format is then pointed at the returned font index, and the resulting format index is
            // what every font setter returns.
            int fontindex = _fonts.NewValue(value);

            return SetFontIndex(index, fontindex);
        }

        #region [number format]

        /// <summary>
        /// Get the number format index
        /// </summary>
        private int GetNumFormatIndex(int index)
        {
            // Index 0 reads slot 15, like the other part getters.
            if (index == 0) index = 15;

            FormatValue format = this[index];

            return format.numFormatIndex;
        }

        /// <summary>
        /// Set the number format index
        /// </summary>      
        private int SetNumFormat(int index, int value)
        {
            // Same clone, change, mark defined and NewValue pattern as SetFontIndex, applied to
            // the number format index.
            if (index == 0) index = 15;

            var format = GetFormatClone(index);

            format.numFormatIndex = value;
            format.numFormatDefined = true;

            return NewValue(format);
        }

        /// <summary>
        /// Get the protection of a format
        /// </summary>   
        private ProtectionData GetProtection(int index)
        {
            if (index == 0) index = 15;

            var format = this[index];

            return format.protection;
        }

        /// <summary>
        /// Set the protection value of a format
        /// </summary>      
        private int SetProtection(int index, ProtectionData value)
        {
            // Index 0 starts from slot 15. The given protection replaces the clone's protection,
            // protectionDefined is set, and NewValue's index is returned.
            if (index == 0) index = 15;

            var format = this.GetFormatClone(index);
            format.protection = value;

            format.protectionDefined = true;
            return NewValue(format);
        }


        /// <summary>
        /// Get the alignment of a format
        /// </summary>
        private AlignmentData GetAlignment(int index)
        {
            if (index == 0) index = 15;

            return (AlignmentData)this[index].alignment;
        }

        /// <summary>
        /// Set the alignment value of a format
        /// </summary>      
        private int SetAlignment(int index, AlignmentData value)
        {
            // Same pattern for alignment. Every alignment setter below returns the index produced
            // here.
            if (index == 0) index = 15;

            var format = GetFormatClone(index);
            format.alignment = value;
            format.alignmentDefined = true;

            return NewValue(format);
        }

        /// <summary>
        /// Get the Interior of a format
        /// </summary>
        private InteriorData GetInterior(int index)
        {
            if (index == 0) index = 15;

            return this[index].interior;
        }

        /// <summary>
        /// Set the Interior value of a format
        /// </summary>      
        private int SetInterior(int index, InteriorData value)
        {
            // Same pattern for the interior. The interior setters call this after adjusting the
            // pattern and the two color indexes.
            if (index == 0) index = 15;

            var format = this.GetFormatClone(index);
            format.interior = value;
            format.interiorDefined = true;

            return NewValue(format);
        }


        /// <summary>
        /// Get the Borders of a format
        /// </summary>
        private BordersData GetBorders(int index)
        {
            if (index == 0) index = 15;

            return this[index].borders;
        }

        /// <summary>
        /// Set the Borders value of a format
        /// </summary>      
        private int SetBorders(int index, BordersData value)
        {
            // Same pattern for borders. SetBordersLineStyle, SetBordersWeight and
            // SetBordersColorIndex all end here.
            if (index == 0) index = 15;

            var format = this.GetFormatClone(index);
            format.borders = value;

            format.bordersDefined = true;
            return NewValue(format);
        }

        /// <summary>
        /// Falls back to the style entry when this format does not define borders. A non-negative
        /// styleIndex is used as an index into this same list; otherwise slot 0 is checked.
        /// Example: after FillDefault, slot 16 has bordersDefined false and styleIndex -1, so the
        /// answer comes from slot 0, which is true.
        /// </summary>
        public bool BordersDefined(int index)
        {
            if (index == 0) index = 15;
            FormatValue format = this[index];

            if (format.bordersDefined) return true;

            if (format.styleIndex >= 0)
                index = format.styleIndex;

            else index = 0;

            return this[index].bordersDefined;
        }
        #endregion

        public bool isDateFormat(int index)
        {
            // Goes through GetNumFormatIndex, so index 0 checks slot 15's number format.
            return _numformats.isDateFormat(GetNumFormatIndex(index));
        }
        public string GetNumberFormat(int index)
        {
            return _numformats[GetNumFormatIndex(index)];
        }
        /// <summary>
        /// The `as` cast turns any value that is not a string into null before it reaches Add. The
        /// index that Add returns is then stored in a clone of the cell's format.
        /// </summary>
        public int SetNumberFormat(int index, object val)
        {
            // save format string and get idx
            string fmt = val as string;
            int fmt_idx = _numformats.Add(fmt);
            // set new idx to the cell
            return SetNumFormat(index, fmt_idx);
        }
        /// <summary>
        /// Adds the number format list's default date string the same way as SetNumberFormat and
        /// returns the new format index.
        /// </summary>
        public int SetDefaultDateFormat(int index)
        {
            string fmt = _numformats.GetDefaultDateFormat();
            int fmt_idx = _numformats.Add(fmt);
            return SetNumFormat(index, fmt_idx);
        }

        #region [FONT proprties]

        /// <summary>
        /// The font getters all resolve through GetFont, so they read the font of slot 15 when
        /// given index 0.
        /// </summary>
        public bool GetFontBold(int index)
        {
            return this.GetFont(index).Bold;
        }
        public byte GetFontCharset(int index)
        {
            return this.GetFont(index).Charset;
        }
        /// <summary>
        /// Converts the stored font color into the 1-based form. Example: internal 10 gives 3, 0
        /// gives -2000, and 0x7FFF gives -1000.
        /// </summary>
        public int GetFontColorIndex(int index)
        {
            ushort internalindex = this.GetFont(index).ColorIndex;

            return _InternalToFontColorIndex(internalindex);
        }
        /// <summary>
        /// The converted index, including -2000 or -1000, is passed straight to the palette.
        /// </summary>
        public PrivovanSoft.Document.Color GetFontColor(int index)
        {
            int idx = GetFontColorIndex(index);

            return _palette.GetCustomColor(idx);
        }
        public byte GetFontFamily(int index)
        {
            return this.GetFont(index).Family;
        }
        public bool GetFontItalic(int index)
        {
            return this.GetFont(index).Italic;
        }
        public string GetFontName(int index)
        {
            return this.GetFont(index).FontName;
        }
        public bool GetFontOutlineFont(int index)
        {
            return this.GetFont(index).OutlineFont;
        }
        public bool GetFontShadow(int index)
        {
            return this.GetFont(index).Shadow;
        }
        public double GetFontSize(int index)
        {
            return this.GetFont(index).Size;
        }
        public bool GetFontStrikethrough(int index)
        {
            return this.GetFont(index).Strikethrough;
        }
        public bool GetFontSubscript(int index)
        {
            return this.GetFont(index).Subscript;
        }
        public bool GetFontSuperscript(int index)
        {
            return this.GetFont(index).Superscript;
        }
        /// <summary>
        /// Casts the stored underline byte directly to XlUnderlineStyle, with no range check.
        /// </summary>
        public XlUnderlineStyle GetFontUnderline(int index)
        {
            return (XlUnderlineStyle)(this.GetFont(index).Underline);
        }


        /// <summary>
        /// All the font setters follow this shape: clone the font of the cell's format, change one
        /// property, and let SetFont register the font and a new format. Values are unboxed with
        /// direct casts, so they must be of the exact type: string, bool, byte for Charset, Family
        /// and Underline, and double for Size. A boxed int passed to SetFontSize throws
        /// InvalidCastException.
        /// </summary>
        public int SetFontName(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.FontName = (string)value;

            return this.SetFont(index, font);
        }

        public int SetFontBold(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.Bold = (bool)value;

            return this.SetFont(index, font);
        }

        public int SetFontCharset(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.Charset = (byte)value;

            return this.SetFont(index, font);
        }

        /// <summary>
        /// The value goes through _FontColorIndexToInternal, so 3 is stored as 10 and -1000 as
        /// 0x7FFF. Values that map to no palette entry are stored as 0.
        /// </summary>
        public int SetFontColorIndex(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.ColorIndex = _FontColorIndexToInternal(value);

            return this.SetFont(index, font);
        }
        /// <summary>
        /// A Color is first turned into a palette index. Any other argument, including null,
        /// throws.
        /// </summary>
        public int SetFontColor(int index, object value)
        {
            if (value is PrivovanSoft.Document.Color)
            {
                int ind = _palette.GetCustomColorIndex((PrivovanSoft.Document.Color)value);
                return SetFontColorIndex(index, ind);
            }

            throw new Exception("wrong color");
        }

        public int SetFontFamily(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.Family = (byte)value;

            return this.SetFont(index, font);
        }

        public int SetFontItalic(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.Italic = (bool)value;

            return this.SetFont(index, font);
        }

        public int SetFontOutlineFont(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.OutlineFont = (bool)value;

            return this.SetFont(index, font);
        }

        public int SetFontShadow(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.Shadow = (bool)value;

            return this.SetFont(index, font);
        }

        public int SetFontSize(int index, object value)
        {
            FontValue font = this.GetFontClone(index);
            font.Size = (double)value;

            return this.SetFont(index, font);
        }

        public int SetFontStrikethrough(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.Strikethrough = (bool)value;

            return this.SetFont(index, font);
        }

        public int SetFontSubscript(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.Subscript = (bool)value;

            return this.SetFont(index, font);
        }

        public int SetFontSuperscript(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.Superscript = (bool)value;

            return this.SetFont(index, font);
        }

        public int SetFontUnderline(int index, object value)
        {

            FontValue font = this.GetFontClone(index);
            font.Underline = (byte)value;

            return this.SetFont(index, font);
        }
        #endregion

        #region [proprties]


        /// <summary>
        /// Get Locked flag
        /// </summary>
        public bool GetLocked(int index)
        {
            return this.GetProtection(index).locked;
        }
        /// <summary>
        /// Get Hidden flag
        /// </summary>
        public bool GetHidden(int index)
        {
            return this.GetProtection(index).hidden;
        }
        /// <summary>
        /// Set Locked flag
        /// </summary>
        public int SetLocked(int index, object value)
        {
            // Reads the current protection, changes one flag, and hands the result to
            // SetProtection, which stores it in a clone of the format and returns the new index.
            ProtectionData protection = this.GetProtection(index);
            protection.locked = (bool)value;
            return this.SetProtection(index, protection);
        }
        /// <summary>
        /// Set Hidden flag
        /// </summary>
        public int SetHidden(int index, object value)
        {
            ProtectionData protection = this.GetProtection(index);
            protection.hidden = (bool)value;

            return this.SetProtection(index, protection);
        }

        /// <summary>
        /// The alignment getters cast the stored bytes directly to their enums, with no range
        /// check.
        /// </summary>
        public XlHAlign GetHorAlign(int index)
        {
            AlignmentData alignment = this.GetAlignment(index);
            return (XlHAlign)alignment.horAlign;
        }
        public XlVAlign GetVerAlign(int index)
        {
            AlignmentData alignment = this.GetAlignment(index);
            return (XlVAlign)alignment.verAlign;
        }

        public bool GetWrapText(int index)
        {
            AlignmentData alignment = this.GetAlignment(index);
            return alignment.wrapped;
        }
        public byte GetOrientation(int index)
        {
            AlignmentData alignment = this.GetAlignment(index);
            return alignment.orientation;
        }
        public byte GetIndentLevel(int index)
        {
            AlignmentData alignment = this.GetAlignment(index);
            return alignment.indentLevel;
        }
        public bool GetShrinkToFit(int index)
        {
            AlignmentData alignment = this.GetAlignment(index);
            return alignment.shrinkToFit;
        }
        public XlReadingOrder GetReadingOrder(int index)
        {
            AlignmentData alignment = this.GetAlignment(index);
            return (XlReadingOrder)alignment.readingOrder;
        }

        public XlPattern GetInteriorPattern(int index)
        {
            InteriorData interior = this.GetInterior(index);
            return (XlPattern)interior.pattern;
        }

        /// <summary>
        /// Value 0 clears the pattern and restores the PrepareFormat color pair. Entering or
        /// leaving pattern 1 swaps the two color indexes, because the color getters read them the
        /// other way round under pattern 1. Example: pattern 1 with background 10 and pattern color
        /// 20, set to pattern 3, becomes background 20 and pattern color 10. GetInteriorColorIndex
        /// then still reads internal 20, which it reports as 13. Only the low seven bits of the
        /// value are kept, and it must be a boxed byte.
        /// </summary>
        public int SetInteriorPattern(int index, object value)
        {
            InteriorData interior = this.GetInterior(index);
            byte val1 = (byte)value;
            byte val0 = interior.pattern;
            if (val1 == 0) // Change Pattern to None!
            {
                interior.pattern = 0;
                interior.backgroundColorIndex = 0x41;
                interior.patternColorIndex = 0x40;
            }
            else if ((val0 == 0x01 && val1 != 0x01) ||
                    (val0 != 0x01 && val1 == 0x01)) // We need to swap PatternColor and BackgroundColor
            {
                interior.pattern = (byte)(val1 & 0x7F);
                byte val = interior.backgroundColorIndex;
                interior.backgroundColorIndex = interior.patternColorIndex;
                interior.patternColorIndex = val;
            }
            else
                interior.pattern = (byte)(val1 & 0x7F);
            return SetInterior(index, interior);
        }

        /// <summary>
        /// Pattern 0 reports -2000. Pattern 1 reports the background index, and every other pattern
        /// reports the pattern color index. Both 0x40 and 0x41 convert to -1000.
        /// </summary>
        public int GetInteriorPatternColorIndex(int index)
        {
            InteriorData interior = this.GetInterior(index);
            byte val = 0;
            switch (interior.pattern)
            {
                case 0:
                    val = 0;//0
                    break;
                case 1:
                    val = interior.backgroundColorIndex;//1
                    break;
                default:
                    val = interior.patternColorIndex;//others
                    break;
            }

            return _InternalToInteriorColorIndex(val);
        }

        /// <summary>
        /// Mirror of GetInteriorPatternColorIndex: under pattern 1 the visible interior color is
        /// read from patternColorIndex, and for other patterns from backgroundColorIndex.
        /// </summary>
        public int GetInteriorColorIndex(int index)
        {
            InteriorData interior = this.GetInterior(index);
            byte val = 0;
            switch (interior.pattern)
            {
                case 0:
                    val = 0;//0
                    break;
                case 1:
                    val = interior.patternColorIndex;//1
                    break;
                default:
                    val = interior.backgroundColorIndex;//others
                    break;
            }

            return _InternalToInteriorColorIndex(val);
        }
        public PrivovanSoft.Document.Color GetInteriorColor(int index)
        {
            int idx = GetInteriorColorIndex(index);

            return _palette.GetCustomColor(idx);
        }
        public PrivovanSoft.Document.Color GetInteriorPatternColor(int index)
        {
            int idx = GetInteriorPatternColorIndex(index);

            return _palette.GetCustomColor(idx);
        }

        /// <summary>
        /// The value must be a boxed int. After conversion, 0 means that the input was 0, -2000,
        /// null or out of range, and it clears the pattern. Example: pattern 0 with pattern color
        /// 0x40 and input 5 (internal 12) becomes pattern 1, background 0x40 and pattern color 12,
        /// so GetInteriorColorIndex then returns 5.
        /// </summary>
        public int SetInteriorColorIndex(int index, object value)
        {
            InteriorData interior = this.GetInterior(index);
            int val1 = (int)value;
            val1 = _InteriorColorIndexToInternal(val1);
            if (val1 == 0) // Change Pattern to None!
            {
                interior.pattern = 0;
                interior.backgroundColorIndex = 0x41;
                interior.patternColorIndex = 0x40;
            }
            else if (interior.pattern == 0)
            {
                interior.pattern = 1;
                interior.backgroundColorIndex = interior.patternColorIndex;
                interior.patternColorIndex = (byte)(val1 & 0x7F);
            }
            else if (interior.pattern == 1)
                interior.patternColorIndex = (byte)(val1 & 0x7F);
            else
                interior.backgroundColorIndex = (byte)(val1 & 0x7F);

            return SetInterior(index, interior);
        }
        public int SetInteriorColor(int index, object value)
        {
            // Both Color setters convert through the palette first and throw for any other
            // argument type.
            if (value is PrivovanSoft.Document.Color) //  have to convert it from RGB to Palette color system (Palette color)
            {
                int ind = _palette.GetCustomColorIndex((PrivovanSoft.Document.Color)value);
                return SetInteriorColorIndex(index, ind);
            }

            throw new Exception("wrong color");
        }
        public int SetInteriorPatternColor(int index, object value)
        {
            if (value is PrivovanSoft.Document.Color) //  have to convert it from RGB to Palette color system (Palette color)
            {
                int ind = _palette.GetCustomColorIndex((PrivovanSoft.Document.Color)value);
                return SetInteriorPatternColorIndex(index, ind);
            }


            throw new Exception("wrong color");
        }

        /// <summary>
        /// Mirror of SetInteriorColorIndex with the two fields exchanged. Under pattern 1 the
        /// pattern color is kept in backgroundColorIndex. When the pattern is 0, the old background
        /// moves to patternColorIndex and the new color becomes the background.
        /// </summary>
        public int SetInteriorPatternColorIndex(int index, object value)
        {
            InteriorData interior = this.GetInterior(index);
            int val1 = (int)value;
            val1 = _InteriorColorIndexToInternal(val1);
            if (val1 == 0) // Change Pattern to None!
            {
                interior.pattern = 0;
                interior.backgroundColorIndex = 0x41;
                interior.patternColorIndex = 0x40;
            }
            else if (interior.pattern == 0)
            {
                interior.pattern = 1;
                interior.patternColorIndex = interior.backgroundColorIndex;
                interior.backgroundColorIndex = (byte)(val1 & 0x7F);
            }
            else if (interior.pattern == 1)
                interior.backgroundColorIndex = (byte)(val1 & 0x7F);
            else
                interior.patternColorIndex = (byte)(val1 & 0x7F);

            return SetInterior(index, interior);
        }

        /// <summary>
        /// Keeps the rule that a nonzero indent only goes with horAlign 1 or 3. Any other
        /// horizontal alignment resets indentLevel to 0.
        /// </summary>
        public int SetHorAlign(int index, object value)
        {
            AlignmentData alignment = this.GetAlignment(index);
            alignment.horAlign = (byte)value;
            if (alignment.indentLevel > 0 && alignment.horAlign != 1 && alignment.horAlign != 3)
                alignment.indentLevel = 0;
            return SetAlignment(index, alignment);
        }
        public int SetVerAlign(int index, object value)
        {
            AlignmentData alignment = this.GetAlignment(index);
            alignment.verAlign = (byte)value;
            return SetAlignment(index, alignment);
        }
        public int SetWrapText(int index, object value)
        {
            AlignmentData alignment = this.GetAlignment(index);
            alignment.wrapped = (bool)value;
            return SetAlignment(index, alignment);
        }
        /// <summary>
        /// Convert.ToByte accepts any numeric or convertible value, unlike the direct casts in the
        /// other setters, but it throws OverflowException outside 0 to 255.
        /// </summary>
        public int SetOrientation(int index, object value)
        {
            AlignmentData alignment = this.GetAlignment(index);
            alignment.orientation = System.Convert.ToByte(value);

            return SetAlignment(index, alignment);
        }
        public int SetReadingOrder(int index, object value)
        {
            AlignmentData alignment = this.GetAlignment(index);
            alignment.readingOrder = System.Convert.ToByte(value);
            return SetAlignment(index, alignment);
        }
        /// <summary>
        /// Keeps the same rule from the other direction: a nonzero indent with horAlign other than
        /// 1 or 3 forces horAlign to 1.
        /// </summary>
        public int SetIndentLevel(int index, object value)
        {
            AlignmentData alignment = this.GetAlignment(index);
            alignment.indentLevel = System.Convert.ToByte(value);
            if (alignment.indentLevel > 0 && alignment.horAlign != 1 && alignment.horAlign != 3)
                alignment.horAlign = 1;
            return SetAlignment(index, alignment);
        }
        public int SetShrinkToFit(int index, object value)
        {
            AlignmentData alignment = this.GetAlignment(index);
            alignment.shrinkToFit = (bool)value;
            return SetAlignment(index, alignment);
        }

        private XlLineStyle _GetBorderLeftLineStyle(int index)
        {
            BordersData borders = this.GetBorders(index);
            return borders.left.LineStyle;
        }

        private XlLineStyle _GetBorderRightLineStyle(int index)
        {
            BordersData borders = this.GetBorders(index);
            return borders.right.LineStyle;
        }

        private XlLineStyle _GetBorderTopLineStyle(int index)
        {
            BordersData borders = this.GetBorders(index);
            return borders.top.LineStyle;
        }

        private XlLineStyle _GetBorderBottomLineStyle(int index)
        {
            BordersData borders = this.GetBorders(index);
            return borders.bottom.LineStyle;
        }

        private GetBorderLineStyleMethodWithIndex[] _GetBorderLineStyleMethodWithIndex;
        private delegate XlLineStyle GetBorderLineStyleMethodWithIndex(int index);
        /// <summary>
        /// The byte value of `side` selects the getter (0 top, 1 right, 2 bottom, 3 left), and the
        /// line style is returned boxed.
        /// </summary>
        public object GetBorderLineStyle(int index, XlBordersIndex side)
        {
            byte fifNotFound = (byte)side;
            return _GetBorderLineStyleMethodWithIndex[fifNotFound].Invoke(index);
        }

        private XlBorderWeight BorderLeftWeightIndex(int index)
        {
            BordersData borders = this.GetBorders(index);
            return borders.left.Weight;
        }

        private XlBorderWeight BorderRightWeightIndex(int index)
        {
            BordersData borders = this.GetBorders(index);
            return borders.right.Weight;
        }

        private XlBorderWeight BorderTopWeightIndex(int index)
        {
            BordersData borders = this.GetBorders(index);
            return borders.top.Weight;
        }

        private XlBorderWeight BorderBottomWeightIndex(int index)
        {
            BordersData borders = this.GetBorders(index);
            return borders.bottom.Weight;
        }

        private GetBorderWeightMethodWithIndex[] _GetBorderWeightMethodWithIndex;
        private delegate XlBorderWeight GetBorderWeightMethodWithIndex(int index);
        public object GetBorderWeight(int index, XlBordersIndex side)
        {
            byte fifNotFound = (byte)side;
            return (XlBorderWeight)_GetBorderWeightMethodWithIndex[fifNotFound].Invoke(index);
        }

        /// <summary>
        /// Uses a side mask whose bit order differs from XlBordersIndex: 0x01 left, 0x02 right,
        /// 0x04 top, 0x08 bottom. Example: mask 0x05 sets left and top. Bits above 0x0F are
        /// ignored. A mask with none of the low four bits set returns `index` unchanged without
        /// creating a format.
        /// </summary>
        public int SetBordersLineStyle(int index, int mask_sides, object value)
        {
            if ((mask_sides & 0x0F) <= 0) return index;
            BordersData borders = this.GetBorders(index);
            if (((mask_sides & 0x0F) & 0x01) == 0x01) borders.left.LineStyle = (XlLineStyle)value;
            if (((mask_sides & 0x0F) & 0x02) == 0x02) borders.right.LineStyle = (XlLineStyle)value;
            if (((mask_sides & 0x0F) & 0x04) == 0x04) borders.top.LineStyle = (XlLineStyle)value;
            if (((mask_sides & 0x0F) & 0x08) == 0x08) borders.bottom.LineStyle = (XlLineStyle)value;

            return SetBorders(index, borders);
        }

        /// <summary>
        /// Same mask rules as SetBordersLineStyle, applied to the weight of each chosen side.
        /// </summary>
        public int SetBordersWeight(int index, int mask_sides, object value)
        {
            if ((mask_sides & 0x0F) <= 0) return index;
            BordersData borders = this.GetBorders(index);
            if (((mask_sides & 0x0F) & 0x01) == 0x01) borders.left.Weight = (XlBorderWeight)value;
            if (((mask_sides & 0x0F) & 0x02) == 0x02) borders.right.Weight = (XlBorderWeight)value;
            if (((mask_sides & 0x0F) & 0x04) == 0x04) borders.top.Weight = (XlBorderWeight)value;
            if (((mask_sides & 0x0F) & 0x08) == 0x08) borders.bottom.Weight = (XlBorderWeight)value;

            return SetBorders(index, borders);
        }

        /// <summary>
        /// Each side's color getter converts the stored byte with _InternalToBorderColorIndex.
        /// Example: 0x40 gives -1000, and 12 gives 5.
        /// </summary>
        private int _GetBorderLeftColorIndex(int index)
        {
            byte val = 0;
            BordersData borders = this.GetBorders(index);
            val = borders.left.ColorIndex;
            return _InternalToBorderColorIndex(val);
        }


        private int _GetBorderRightColorIndex(int index)
        {
            byte val = 0;
            BordersData borders = this.GetBorders(index);
            val = borders.right.ColorIndex;
            return _InternalToBorderColorIndex(val);
        }

        private int _GetBorderTopColorIndex(int index)
        {
            byte val = 0;
            BordersData borders = this.GetBorders(index);
            val = borders.top.ColorIndex;
            return _InternalToBorderColorIndex(val);
        }

        private int _GetBorderBottomColorIndex(int index)
        {
            byte val = 0;
            BordersData borders = this.GetBorders(index);
            val = borders.bottom.ColorIndex;
            return _InternalToBorderColorIndex(val);
        }

        private GetBorderColorIndexMethodWithIndex[] _GetBorderColorIndexMethodWithIndex;
        private delegate int GetBorderColorIndexMethodWithIndex(int index);
        public object GetBorderColorIndex(int index, XlBordersIndex side)
        {
            byte fifNotFound = (byte)side;
            return _GetBorderColorIndexMethodWithIndex[fifNotFound].Invoke(index);
        }
        /// <summary>
        /// Reuses the color index getter for the side and passes the converted index to the
        /// palette.
        /// </summary>
        public object GetBorderColor(int index, XlBordersIndex side)
        {
            byte fifNotFound = (byte)side;
            int idx = (int)_GetBorderColorIndexMethodWithIndex[fifNotFound].Invoke(index);

            return _palette.GetCustomColor(idx);
        }

        public int SetBordersColorIndex(int index, int mask_sides, object value)
        {

            // The value is converted before the mask is checked, so a non-int argument throws
            // InvalidCastException even when the mask selects no side.
            byte val1 = _BorderColorIndexToInternal(value);
            if ((mask_sides & 0x0F) <= 0) return index;


            BordersData borders = this.GetBorders(index);
            if (((mask_sides & 0x0F) & 0x01) == 0x01) borders.left.ColorIndex = val1;
            if (((mask_sides & 0x0F) & 0x02) == 0x02) borders.right.ColorIndex = val1;
            if (((mask_sides & 0x0F) & 0x04) == 0x04) borders.top.ColorIndex = val1;
            if (((mask_sides & 0x0F) & 0x08) == 0x08) borders.bottom.ColorIndex = val1;

            return SetBorders(index, borders);
        }

        public int SetBordersColor(int index, int mask_sides, object value)
        {
            if (value is PrivovanSoft.Document.Color) //  have to convert it from RGB to Palette color system (Palette color)
            {
                int ind = _palette.GetCustomColorIndex((PrivovanSoft.Document.Color)value);
                return SetBordersColorIndex(index, mask_sides, ind);
            }

            throw new Exception("wrong color");
        }
        #endregion

        /// <summary>
        /// Set font property
        /// </summary>
        /// <param name="index">Index of the format</param>
        /// <param name="value">The font value</param>
        /// <param name="method">The method to invoke</param>
        public int SetFontProperty(int index, object value, SetFontProperty method)
        {
            // `method` receives the current font index and the value and returns a font index. A
            // new format is created only when that index differs. Example: if the old font is 2
            // and method returns 2, `index` comes back unchanged; if it returns 5, SetFontIndex
            // builds and returns a new format index. With index 0, the unchanged result is 0 and
            // not 15.
            int oldIndex = GetFontIndex(index);
            int newIndex = method.Invoke(oldIndex, value);

            if (oldIndex != newIndex)
            {
                return SetFontIndex(index, newIndex);
            }
            return index;
        }


        /// <summary>
        /// converts "Excel-like" color index to "internal" border color index.
        /// </summary>
        private byte _BorderColorIndexToInternal(object value)
        {

            // Maps 1 to 56 onto internal 8 to 63 (3 becomes 10), and -1000 onto 0x40. 0, -2000,
            // null and any other number all become 0. A boxed non-int throws on the cast.
            if (value is null) return 0;
            int daf = (int)value;
            if (daf == 0) //0
                return 0;
            else
            {   // first 56 colors in the official Excel palette
                if ((daf > 0) && (daf <= 56))
                    return (byte)(daf + 7);
                else if (daf == -2000)//-2000
                    return 0x00;
                else if (daf == -1000)//-1000
                    return 0x40;
                else
                    return 0;
            }
        }
        /// <summary>
        /// converts "internal" color index to "Excel-like" color index
        /// </summary>
        internal int _InternalToFontColorIndex(ushort value)
        {
            // Reverses the conversion by subtracting 7 from values above 7 (63 gives 56). 0
            // becomes -2000 and 0x7FFF becomes -1000, and values 1 to 7 are returned unchanged.
            switch (value)
            {
                case 0x00: return -2000;
                case 0x7FFF: return -1000;
                default:
                    return (value > 7) ? (value - 7) : value;
            }
        }
        private int _InternalToBorderColorIndex(byte value)
        {
            switch (value)
            {
                // Same as the font version, except that 0x40 is the value that becomes -1000.
                case 0x00: return -2000;
                case 0x40: return -1000;
                default:
                    return (value > 7) ? (value - 7) : value;
            }
        }

        private int _InternalToInteriorColorIndex(byte value)
        {
            switch (value)
            {
                // 0x40 and 0x41, the two PrepareFormat interior defaults, both become -1000.
                case 0x40:
                case 0x41: return -1000;
                case 0x00: return -2000;
                default:
                    return (value > 7) ? (value - 7) : value;
            }
        }
        /// <summary>
        /// Same mapping as the border conversion, except that -1000 becomes 0x7FFF. The byte result
        /// for 1 to 56 widens to ushort unchanged.
        /// </summary>
        internal ushort _FontColorIndexToInternal(object value)
        {
            if (value is null) return 0;

            int daf = (int)value;
            if (daf == 0) return 0;
            else
            { // first 56 colors in the official Excel palette
                if (daf > 0 && daf <= 56)
                    return (byte)(daf + 7);
                else if (daf == -2000)
                    return 0x00;
                else if (daf == -1000)
                    return 0x7FFF;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Same mapping as the border conversion. A result of 0 is what makes the interior setters
        /// clear the pattern.
        /// </summary>
        private byte _InteriorColorIndexToInternal(object value)
        {
            if (value is null) return 0;

            int daf = (int)value;
            if (daf == 0) return 0;
            else
            { // first 56 colors in the official Excel palette
                if (daf > 0 && daf <= 56)
                    return (byte)(daf + 7);
                else if (daf == -2000)
                    return 0x00;
                else if (daf == -1000)
                    return 0x40;
                else
                    return 0;
            }
        }

        #region [proprties for cell]

        /// <summary>
        /// Get the complete, full format of the cell
        /// </summary>
        public FullFormatValue GetFullFormat(int index)
        {
            // Bundles a clone of the format, a clone of its font and its number format string, all
            // read from slot 15 when index is 0.
            if (index == 0) index = 15;
            FormatValue format = this.GetFormatClone(index);
            FontValue font = this.GetFontClone(index);
            string numberformat = this.GetNumberFormat(index);
            return new FullFormatValue(format, font, numberformat);
        }

        /// <summary>
        /// Set the complete, full format of the cell
        /// </summary>
        public int SetFullFormat(FullFormatValue value)
        {
            // The incoming value's own font and number format indexes are not used. The font and
            // the number format string are added to the owned lists, and their new indexes are
            // written into a clone of the format before NewValue. styleIndex is forced to 0.
            FontValue font = (FontValue)value._font.Clone();
            FormatValue format = (FormatValue)value._xf.Clone();
            format.fontIndex = this._fonts.NewValue(font);
            format.numFormatIndex = _numformats.Add(value._numformat);
            format.styleIndex = 0;
            return NewValue(format);
        }
        #endregion

    }
}
