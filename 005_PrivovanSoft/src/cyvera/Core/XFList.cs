/*
 * Keeps the workbook's table of cell format (XF) entries, each a FormatValue at an integer index,
 * together with the font, number-format, style and palette tables that those entries point into.
 * Every property setter follows one copy-on-write path. It reads the entry, with index 0
 * redirected to slot 15, clones the entry or one of its parts, changes a single property,
 * registers the result through NewValue and returns that index. Callers must keep the returned
 * index in place of the old one. Colour values are translated between a caller-facing scale (1–56,
 * -2000, -1000) and the stored bytes. For saving, BuildReferred recomputes which entries and fonts
 * are in use, and StoreData writes the referred XF records between the font, number-format, style
 * and palette blocks.
 */
using System;

namespace cyvera.Core {
    /// <summary>
    /// Builds on HashedList, whose GetValue, SetValue, ChangeValue, AddValue, NewValue and Referred
    /// members hold the entries; this class adds format-aware reads and single-property edits on
    /// top.
    /// </summary>
    public class XFList : Collections.HashedList, IXFList {

        /// <summary>
        /// Font table that entries refer to by fontIndex; font edits add a font here and then point
        /// a new XF entry at it.
        /// </summary>
        FontList fonts;
        /// <summary>
        /// Number-format table, exposed as numformats; entries hold an index into it in
        /// numFormatIndex.
        /// </summary>
        NumFormatList numFormatList;
        /// <summary>
        /// Style table; FillDefault registers builtin styles here, and StoreData writes it after
        /// the XF records.
        /// </summary>
        StyleList stylist;
        /// <summary>
        /// Converts between System.Drawing.Color values and caller-scale colour indexes for the
        /// *Color getters and setters.
        /// </summary>
        Palette palette;
        /// <summary>
        /// Per-side border colour readers, picked by the low byte of an XlBordersIndex; the
        /// _l_GetBorderColorIndex* methods below have this signature.
        /// </summary>
        GetBorderColorIndexHandler[] borderColorIndexGetters;
        /// <summary>
        /// Per-side line style readers with the signature of the _l_GetLineStyle* methods.
        /// </summary>
        GetLineStyleHandler[] lineStyleGetters;
        /// <summary>
        /// Per-side border weight readers with the signature of the _l_GetBorderWeight* methods.
        /// </summary>
        GetBorderWeightHandler[] borderWeightGetters;
        public FontList Fonts {
            get {
                return fonts;
            }
        }

        public StyleList styles {
            get {
                return stylist;
            }
        }

        public NumFormatList numformats {
            get {
                return numFormatList;
            }
        }

        public Palette Colors {
            get {
                return palette;
            }
        }

        /// <summary>
        /// Seeds a new workbook with builtin styles, number formats 5–8, font slots 0–3 and XF
        /// entries 0 through 20. The second arguments to AddBuiltin (19, 16, 20, 17, 18, 0) are all
        /// XF slots that are filled further down, so both parts must change together.
        /// </summary>
        public void FillDefault() {
            int Index;
            stylist.AddBuiltin(3, 19);
            stylist.AddBuiltin(4, 16);
            stylist.AddBuiltin(6, 20);
            stylist.AddBuiltin(7, 17);
            stylist.AddBuiltin(5, 18);
            stylist.AddBuiltin(0, 0);

            // Formats 5–8 are dollar layouts that show negatives in parentheses; 6 and 8 add [Red]
            // to the negative section, and 7 and 8 add two decimals.
            numformats[5] = "(\"$\"#,##0_);(\"$\"#,##0)";
            numformats[6] = "(\"$\"#,##0_);[Red](\"$\"#,##0)";
            numformats[7] = "(\"$\"#,##0.00_);(\"$\"#,##0.00)";
            numformats[8] = "(\"$\"#,##0.00_);[Red](\"$\"#,##0.00)";

            // Font slots 0–3 are filled from the font list's GetFontClone; the XF entries below
            // point at slots 0, 1 and 2.
            fonts[0] = fonts.GetFontClone();
            fonts[1] = fonts.GetFontClone();
            fonts[2] = fonts.GetFontClone();
            fonts[3] = fonts.GetFontClone();
            fonts[0] = fonts.GetFontClone();

            // Entry 0 starts from NewFormat's defaults, has no parent style (styleIndex -1) and
            // flags every attribute group as defined. BordersDefined falls back to this entry for
            // entries that have no style.
            FormatValue fmt = NewFormat();
            fmt.styleIndex = -1;
            fmt.numFormatDefined = true;
            fmt.fontDefined = true;
            fmt.alignmentDefined = true;
            fmt.bordersDefined = true;
            fmt.interiorDefined = true;
            fmt.protectionDefined = true;

            // Each slot receives fmt.Copy() while fmt itself keeps being edited to build the slots
            // that follow.
            this[0] = fmt.Copy();

            // Entries 1–4 keep styleIndex -1 but define only their font: 1 and 2 use font 1, and 3
            // and 4 use font 2.
            fmt.fontIndex = 1;
            fmt.numFormatDefined = false;
            fmt.fontDefined = true;
            fmt.alignmentDefined = false;
            fmt.bordersDefined = false;
            fmt.interiorDefined = false;
            fmt.protectionDefined = false;

            this[1] = fmt.Copy();

            this[2] = fmt.Copy();

            fmt.fontIndex = 2;

            this[3] = fmt.Copy();

            this[4] = fmt.Copy();

            // Entries 5–14 are identical entries that define only font 0.
            fmt.fontIndex = 0;

            for (Index = 5; Index <= 14; Index++) {
                this[Index] = fmt.Copy();
            }

            // Slot 15 holds a bare NewFormat value with nothing defined; every accessor that
            // receives index 0 reads or clones this slot.
            this[15] = NewFormat();

            // Entries 16–20 each define only a number format, in the order 44, 42, 9, 43, 41;
            // fontIndex is 1 but fontDefined stays false.
            fmt = NewFormat();
            fmt.styleIndex = -1;
            fmt.numFormatDefined = true;
            fmt.numFormatIndex = 44;
            fmt.fontDefined = false;
            fmt.fontIndex = 1;
            fmt.alignmentDefined = false;
            fmt.bordersDefined = false;
            fmt.interiorDefined = false;
            fmt.protectionDefined = false;

            this[16] = fmt.Copy();

            fmt.numFormatIndex = 42;
            this[17] = fmt.Copy();
            fmt.numFormatIndex = 9;
            this[18] = fmt.Copy();
            fmt.numFormatIndex = 43;
            this[19] = fmt.Copy();
            fmt.numFormatIndex = 41;
            this[20] = fmt.Copy();
        }

        /// <summary>
        /// Passes the font record straight to the font list with the same index, format and data.
        /// </summary>
        public bool ParseFont( int index, XlFileFormat FileFormat, Blob data ) {
            return fonts.ParseFont( index, FileFormat, data );
        }

        /// <summary>
        /// Reads one XF record into a new FormatValue using the Excel 5 or Excel 97 reader. For any
        /// other format neither reader runs, res stays false and nothing is stored. The value is
        /// stored at index only on a successful read, so a failed parse never replaces an existing
        /// entry.
        /// </summary>
        public bool ParseXF( int index, XlFileFormat FileFormat, Blob data ) {
            FormatValue v = new FormatValue();
            bool res = false;
            if ( FileFormat == XlFileFormat.xlExcel5 ) {
                res = v.ReadXF5( data );
            }
            if ( FileFormat == XlFileFormat.xlExcel97 ) {
                res = v.ReadXF8( data );
            }
            if ( res ) {
                this[index] = v;
            }
            return res;
        }

        /// <summary>
        /// Baseline entry: locked protection, vertical alignment 2, interior colour bytes 64 and
        /// 65, with protection, alignment and interior all flagged not defined. Borders and font
        /// keep FormatValue's own defaults.
        /// </summary>
        FormatValue NewFormat() {
            FormatValue fmt = new FormatValue();

            ProtectionData protection;
            protection = new ProtectionData();
            protection.locked = true;
            fmt.protection = protection;
            fmt.protectionDefined = false;

            AlignmentData alignment;
            alignment = new AlignmentData();
            alignment.verAlign = 2; // xlBottom; // Default from Excel2k
            fmt.alignment = alignment;
            fmt.alignmentDefined = false;

            InteriorData interior;
            interior = new InteriorData();
            interior.patternColorIndex = 64; // Automatic
            interior.backgroundColorIndex = 65; // Automatic
            fmt.interior = interior;
            fmt.interiorDefined = false;
            return fmt;
        }

        #region Indexers
        /// <summary>
        /// Reads cast through GetFormat; writes go to SetValue at the given index, whereas the
        /// property setters below take their index from NewValue.
        /// </summary>
        public FormatValue this[int Index] {
            get {
                return GetFormat( Index );
            }
            set {
                SetValue( Index, value );
            }
        }
        #endregion

        public FormatValue GetFormat( int Index ) {
            return (FormatValue)GetValue( Index );
        }

        /// <summary>
        /// The copy-on-write setters edit this clone and hand it to NewValue instead of editing the
        /// stored entry.
        /// </summary>
        public FormatValue GetFormatClone( int Index ) {
            return (FormatValue)GetFormat( Index ).Clone();
        }

        /// <summary>
        /// Passes -1 to GetFormatClone, so the result is whatever the base list holds for -1.
        /// </summary>
        public FormatValue GetFormatClone() {
            return GetFormatClone( -1 );
        }

        /// <summary>
        /// Returns ChangeValue's index for the value replacing the one at OldIndex.
        /// </summary>
        public int SetFormat( int OldIndex, FormatValue Value ) {
            return ChangeValue( OldIndex, Value );
        }

        public int AddFormat( FormatValue Value ) {
            return AddValue( Value );
        }

        /// <summary>
        /// Appends one record for each index in Referred, in that array's order, and passes the
        /// font list to GetData along with the file format.
        /// </summary>
        public void AddData( BlobList DataList, XlFileFormat FileFormat ) {
            int[] referred = Referred;
            foreach (int i in referred) {
                Blob data = this[i].GetData( FileFormat, fonts );
                DataList.Append( data );
            }
        }

        /// <summary>
        /// Writes blocks in this order: fonts, number formats, XF records, styles, palette. The XF
        /// block comes from AddData, so only referred entries are written.
        /// </summary>
        public void StoreData( BlobList DataList, XlFileFormat FileFormat ) {
            fonts.StoreData( DataList, FileFormat );
            numformats.StoreData( DataList, FileFormat );
            AddData( DataList, FileFormat );
            stylist.StoreData( DataList, FileFormat );
            palette.StoreData( DataList, FileFormat );
        }

        /// <summary>
        /// Font reference counts are cleared and the XF referred set is rebuilt by the base
        /// overload. Then each referred entry adds one reference to its fontIndex, and only then
        /// does the font list build its own referred set with fontisused. Reordering these steps
        /// would feed stale counts or an outdated Referred list into the next step.
        /// </summary>
        public void BuildReferred( Collections.ItemIsReferred fontisused ) {
            fonts.ClearReferred();
            BuildReferred();
            int[] referred = Referred;
            foreach (int i in referred) {
                int fidx = this[i].fontIndex;
                fonts.IncRefCount( fidx );
            }
            fonts.BuildReferred( fontisused );

        }

        /// <summary>
        /// Index 0 is redirected to slot 15, here and in every per-index accessor below, so reads
        /// and edits of format 0 start from the slot-15 entry.
        /// </summary>
        internal int GetFontIndex( int Index ) {
            if (Index == 0) Index = 15;
            FormatValue val = this[Index];
            return val.fontIndex;
        }

        /// <summary>
        /// Clones the entry, points it at FontIndex, flags the font defined and returns NewValue's
        /// index; the entry at Index itself is not edited.
        /// </summary>
        internal int SetFontIndex( int Index, int FontIndex ) {
            if (Index == 0) Index = 15;
            FormatValue val = GetFormatClone( Index );
            val.fontIndex = FontIndex;
            val.fontDefined = true;
            return NewValue( val );
        }

        /// <summary>
        /// Returns the font-table object itself; the GetFont* readers only read from it.
        /// </summary>
        internal FontValue GetFontRef( int Index ) {
            return fonts[GetFontIndex( Index )];
        }

        /// <summary>
        /// The SetFont* methods edit this clone rather than fonts[...] directly.
        /// </summary>
        FontValue GetFontClone( int Index ) {
            return fonts.GetFontClone( GetFontIndex( Index ) );
        }

        /// <summary>
        /// Two steps: the edited font is added to the font list, then a new XF entry points at it.
        /// The returned value is an XF index, not a font index.
        /// </summary>
        int CreateNewFont( int Index, FontValue font ) {
            int NewFontIndex = fonts.NewValue( font );
            return SetFontIndex( Index, NewFontIndex );
        }

        /// <summary>
        /// After the slot-15 redirect, returns the entry's numFormatIndex.
        /// </summary>
        int GetNumFormatIndex( int Index ) {
            if (Index == 0) Index = 15;
            FormatValue val = this[Index];
            if (val.numFormatDefined || val.numFormatIndex > 0) {
                return val.numFormatIndex;
            }
            return val.numFormatIndex;
        }

        /// <summary>
        /// Same copy-on-write pattern as SetFontIndex, applied to the number format index.
        /// </summary>
        int SetNumFormatIndex( int Index, int NumFormatIndex ) {
            if (Index == 0) Index = 15;
            FormatValue val = GetFormatClone( Index );
            val.numFormatIndex = NumFormatIndex;
            val.numFormatDefined = true;
            return NewValue( val );
        }

        /// <summary>
        /// Returns the entry's protection data after the slot-15 redirect.
        /// </summary>
        ProtectionData GetProtection( int Index ) {
            if (Index == 0) Index = 15;
            FormatValue val = this[Index];
            if (val.protectionDefined) {
                return val.protection;
            }
            return val.protection;
        }

        /// <summary>
        /// Clones the entry, replaces protection, flags it defined and returns NewValue's index.
        /// </summary>
        int SetProtection( int Index, ProtectionData protection ) {
            if (Index == 0) Index = 15;
            FormatValue val = GetFormatClone( Index );
            val.protection = protection;
            val.protectionDefined = true;
            return NewValue( val );
        }

        /// <summary>
        /// Returns the stored alignment data after the slot-15 redirect.
        /// </summary>
        AlignmentData GetAlignment( int Index ) {
            if (Index == 0) Index = 15;
            FormatValue val = this[Index];
            return val.alignment;
        }

        /// <summary>
        /// Copy-on-write for alignment; the result is a new index.
        /// </summary>
        int SetAlignment( int Index, AlignmentData alignment ) {
            if (Index == 0) Index = 15;
            FormatValue val = GetFormatClone( Index );
            val.alignment = alignment;
            val.alignmentDefined = true;
            return NewValue( val );
        }

        /// <summary>
        /// Returns the stored interior data after the slot-15 redirect.
        /// </summary>
        InteriorData GetInterior( int Index ) {
            if (Index == 0) Index = 15;
            FormatValue val = this[Index];
            return val.interior;
        }

        /// <summary>
        /// Copy-on-write for interior; the result is a new index.
        /// </summary>
        int SetInterior( int Index, InteriorData interior ) {
            if (Index == 0) Index = 15;
            FormatValue val = GetFormatClone( Index );
            val.interior = interior;
            val.interiorDefined = true;
            return NewValue( val );
        }

        /// <summary>
        /// Returns the stored border data after the slot-15 redirect.
        /// </summary>
        BordersData GetBordersData( int Index ) {
            if (Index == 0) Index = 15;
            FormatValue val = this[Index];
            return val.borders;
        }

        /// <summary>
        /// Copy-on-write for borders; the result is a new index.
        /// </summary>
        int SetBordersData( int Index, BordersData borders ) {
            if (Index == 0) Index = 15;
            FormatValue val = GetFormatClone( Index );
            val.borders = borders;
            val.bordersDefined = true;
            return NewValue( val );
        }

        /// <summary>
        /// Returns true if the entry defines borders itself. Otherwise the answer comes from the
        /// entry named by styleIndex, or from entry 0 when styleIndex is negative, and only that
        /// one level is checked. Example: an entry with styleIndex -1 and bordersDefined false
        /// returns entry 0's flag, which FillDefault sets true.
        /// </summary>
        public bool BordersDefined( int Index ) {
            if (Index == 0) Index = 15;
            FormatValue fmtval = this[Index];
            if (fmtval.bordersDefined) {
                return true;
            }
            if (fmtval.styleIndex >= 0) {
                Index = fmtval.styleIndex;
            } else {
                Index = 0;
            }
            return this[Index].bordersDefined;
        }

        #region getters and setters
        //Numbers
        public bool isDateFormat( int Index ) {
            // Resolves the entry's number format index, then asks the format list whether that
            // format is a date format.
            return numformats.isDateFormat( GetNumFormatIndex( Index ) );
        }

        public string GetNumberFormat( int Index ) {
            return numformats[GetNumFormatIndex( Index )];
        }

        /// <summary>
        /// Value is taken with as string, so a non-string value reaches numformats.Add as null.
        /// Add's index then becomes the number format of a new XF entry.
        /// </summary>
        public int SetNumberFormat( int Index, object Value ) {
            string NumberFormat = Value as string;
            int NewNumberFormatIndex = numformats.Add( NumberFormat );
            return SetNumFormatIndex( Index, NewNumberFormatIndex );
        }

        public int SetDefaultDateFormat( int Index ) {
            // Adds the format list's default date format and points a new entry at its index.
            string NumberFormat = numformats.GetDefaultDateFormat();
            int NewNumberFormatIndex = numformats.Add( NumberFormat );
            return SetNumFormatIndex( Index, NewNumberFormatIndex );
        }

        //Font functions
        public bool GetFontBold( int Index ) {
            return GetFontRef( Index ).Bold;
        }

        public byte GetFontCharset( int Index ) {
            return GetFontRef( Index ).Charset;
        }

        /// <summary>
        /// Converts the stored font colour to caller scale: 0 gives -2000, 32767 gives -1000, 8 and
        /// above drop by 7, and 1–7 pass unchanged. Example: stored 10 returns 3.
        /// </summary>
        public int GetFontColorIndex( int Index ) {
            ushort ColorIndex = GetFontRef( Index ).ColorIndex;
            return GetFontColorIndex( ColorIndex );
        }

        public System.Drawing.Color GetFontColor( int Index ) {
            // The palette receives the caller-scale index, which may be -2000 or -1000.
            int cix = GetFontColorIndex( Index );
            return palette.GetCustomColor( cix );
        }

        public byte GetFontFamily( int Index ) {
            return GetFontRef( Index ).Family;
        }

        public bool GetFontItalic( int Index ) {
            return GetFontRef( Index ).Italic;
        }

        public string GetFontName( int Index ) {
            return GetFontRef( Index ).FontName;
        }

        public bool GetFontOutlineFont( int Index ) {
            return GetFontRef( Index ).OutlineFont;
        }

        public bool GetFontShadow( int Index ) {
            return GetFontRef( Index ).Shadow;
        }

        public double GetFontSize( int Index ) {
            return GetFontRef( Index ).Size;
        }

        public bool GetFontStrikethrough( int Index ) {
            return GetFontRef( Index ).Strikethrough;
        }

        public bool GetFontSubscript( int Index ) {
            return GetFontRef( Index ).Subscript;
        }

        public bool GetFontSuperscript( int Index ) {
            return GetFontRef( Index ).Superscript;
        }

        public XlUnderlineStyle GetFontUnderline( int Index ) {
            return (XlUnderlineStyle)GetFontRef( Index ).Underline;
        }

        /// <summary>
        /// Every SetFont* method clones the current font, changes one field and calls
        /// CreateNewFont. Unboxing casts such as (bool)Value or (byte)Value throw
        /// InvalidCastException when Value holds another type, for example a boxed int passed to
        /// SetFontFamily.
        /// </summary>
        public int SetFontName( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.FontName = (string)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontBold( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.Bold = (bool)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontCharset( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.Charset = (byte)Value;
            return CreateNewFont( Index, fnt );
        }

        /// <summary>
        /// The colour goes through GetFontIndexInternal, so caller 3 is stored as 10 and -1000 as
        /// 32767.
        /// </summary>
        public int SetFontColorIndex( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.ColorIndex = GetFontIndexInternal( Value );
            return CreateNewFont( Index, fnt );
        }

        /// <summary>
        /// Only a Color is accepted; it becomes a palette index and then goes to SetFontColorIndex.
        /// Any other type raises Exception.
        /// </summary>
        public int SetFontColor( int Index, object Value ) {
            if (Value is System.Drawing.Color) {
                int cix = palette.GetCustomColorIndex( (System.Drawing.Color)Value );
                return SetFontColorIndex( Index, cix );
            }
            throw new Exception( "Invalid color value" );
        }

        public int SetFontFamily( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.Family = (byte)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontItalic( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.Italic = (bool)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontOutlineFont( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.OutlineFont = (bool)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontShadow( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.Shadow = (bool)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontSize( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            // Needs a boxed double; a boxed int such as 11 throws here.
            fnt.Size = (double)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontStrikethrough( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.Strikethrough = (bool)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontSubscript( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.Subscript = (bool)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontSuperscript( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.Superscript = (bool)Value;
            return CreateNewFont( Index, fnt );
        }

        public int SetFontUnderline( int Index, object Value ) {
            FontValue fnt = GetFontClone( Index );
            fnt.Underline = (byte)Value;
            return CreateNewFont( Index, fnt );
        }

        //Protection
        public bool GetLocked( int Index ) {
            return GetProtection( Index ).locked;
        }

        public bool GetHidden( int Index ) {
            return GetProtection( Index ).hidden;
        }

        /// <summary>
        /// Edits the protection read from the stored entry, then SetProtection places it on a clone
        /// and returns the new index.
        /// </summary>
        public int SetLocked( int Index, object Value ) {
            ProtectionData protection = GetProtection( Index );
            protection.locked = (bool)Value;
            return SetProtection( Index, protection );
        }

        public int SetHidden( int Index, object Value ) {
            ProtectionData protection = GetProtection( Index );
            protection.hidden = (bool)Value;
            return SetProtection( Index, protection );
        }

        //Alignment
        public XlHAlign GetHorAlign( int Index ) {
            // The stored byte is cast to the enum with no range check.
            return (XlHAlign)GetAlignment( Index ).horAlign;
        }

        public XlVAlign GetVerAlign( int Index ) {
            return (XlVAlign)GetAlignment( Index ).verAlign;
        }

        public bool GetWrapText( int Index ) {
            return GetAlignment( Index ).wrapped;
        }

        public byte GetOrientation( int Index ) {
            return GetAlignment( Index ).orientation;
        }

        public byte GetIndentLevel( int Index ) {
            return GetAlignment( Index ).indentLevel;
        }

        public bool GetShrinkToFit( int Index ) {
            return GetAlignment( Index ).shrinkToFit;
        }

        public XlReadingOrder GetReadingOrder( int Index ) {
            return (XlReadingOrder)GetAlignment( Index ).readingOrder;
        }

        /// <summary>
        /// Indent survives only with horizontal alignment 1 or 3; any other alignment clears a
        /// nonzero indent. Example: indent 2 followed by horAlign 2 gives indent 0.
        /// </summary>
        public int SetHorAlign( int Index, object Value ) {
            AlignmentData alignment = GetAlignment( Index );
            alignment.horAlign = (byte)Value;
            if (alignment.indentLevel > 0 && alignment.horAlign != 1 && alignment.horAlign != 3) {
                alignment.indentLevel = 0;
            }
            return SetAlignment( Index, alignment );
        }


        public int SetVerAlign( int Index, object Value ) {
            AlignmentData alignment = GetAlignment( Index );
            alignment.verAlign = (byte)Value;
            return SetAlignment( Index, alignment );
        }

        public int SetWrapText( int Index, object Value ) {
            AlignmentData alignment = GetAlignment( Index );
            alignment.wrapped = (bool)Value;
            return SetAlignment( Index, alignment );
        }

        public int SetOrientation( int Index, object Value ) {
            AlignmentData alignment = GetAlignment( Index );
            // Convert.ToByte accepts any convertible value, such as an int or numeric string, and
            // throws OverflowException outside 0–255, unlike the plain unboxing casts elsewhere.
            alignment.orientation = Convert.ToByte( Value );
            return SetAlignment( Index, alignment );
        }

        public int SetReadingOrder( int Index, object Value ) {
            AlignmentData alignment = GetAlignment( Index );
            alignment.readingOrder = Convert.ToByte( Value );
            return SetAlignment( Index, alignment );
        }

        /// <summary>
        /// Mirror of SetHorAlign's rule: a nonzero indent with alignment other than 1 or 3 forces
        /// alignment 1. Example: horAlign 2 with indent 1 becomes horAlign 1.
        /// </summary>
        public int SetIndentLevel( int Index, object Value ) {
            AlignmentData alignment = GetAlignment( Index );
            alignment.indentLevel = Convert.ToByte( Value );
            if (alignment.indentLevel > 0 && alignment.horAlign != 1 && alignment.horAlign != 3) {
                alignment.horAlign = 1; //Left;
            }
            return SetAlignment( Index, alignment );
        }

        public int SetShrinkToFit( int Index, object Value ) {
            AlignmentData alignment = GetAlignment( Index );
            alignment.shrinkToFit = (bool)Value;
            return SetAlignment( Index, alignment );
        }

        //Interior
        public XlPattern GetInteriorPattern( int Index ) {
            return (XlPattern)GetInterior( Index ).pattern;
        }

        /// <summary>
        /// Pattern 0 resets the fill to pattern 0, background 65 and pattern colour 64. A change
        /// into or out of pattern 1 swaps the two colour bytes, because for pattern 1 the cell
        /// colour sits in patternColorIndex and for other patterns in backgroundColorIndex.
        /// Example: pattern 1 with patternColorIndex 10 switched to pattern 3 moves 10 into
        /// backgroundColorIndex, so GetInteriorColorIndex still returns 3.
        /// </summary>
        public int SetInteriorPattern( int Index, object Value ) {
            InteriorData interior = GetInterior( Index );
            byte patvalue = (byte)Value;
            byte oldpat = interior.pattern;
            if (patvalue == 0 /* xlPatternNone */) {
                interior.pattern = 0;
                interior.backgroundColorIndex = 65; //Default attributes for xlPatternNone
                interior.patternColorIndex = 64;
            } else {
                if ((oldpat == 1 /* xlPatternSolid */ && patvalue != 1 /* xlPatternSolid */ )
                    || (oldpat != 1 /* xlPatternSolid */ && patvalue == 1 /* xlPatternSolid */ )) {
                    // The & 127 mask keeps the stored pattern below 128.
                    interior.pattern = (byte)(patvalue & 127);
                    byte tmp = interior.backgroundColorIndex;
                    interior.backgroundColorIndex = interior.patternColorIndex;
                    interior.patternColorIndex = tmp;
                } else {
                    interior.pattern = (byte)(patvalue & 127);
                }
            }

            return SetInterior( Index, interior );
        }

        /// <summary>
        /// Reads the same two bytes as GetInteriorColorIndex with their roles exchanged: for
        /// pattern 1 the pattern colour is the background byte, and for pattern 0 it is stored 0,
        /// which becomes -2000.
        /// </summary>
        public int GetInteriorPatternColorIndex( int Index ) {
            InteriorData interior = GetInterior( Index );
            byte ColorIndex = 0;
            switch (interior.pattern) {
                case 0 /* xlPatternNone */:
                    ColorIndex = 0;
                    break;

                case 1 /* xlPatternSolid */:
                    ColorIndex = interior.backgroundColorIndex;
                    break;

                default:
                    ColorIndex = interior.patternColorIndex;
                    break;
            }
            return GetColorIndexInternal( ColorIndex );
        }

        /// <summary>
        /// For pattern 1 the cell colour is patternColorIndex; for other nonzero patterns it is
        /// backgroundColorIndex.
        /// </summary>
        public int GetInteriorColorIndex( int Index ) {
            InteriorData interior = GetInterior( Index );
            byte ColorIndex = 0;
            switch (interior.pattern) {
                case 0 /* xlPatternNone */:
                    ColorIndex = 0;
                    break;

                case 1 /* xlPatternSolid */:
                    ColorIndex = interior.patternColorIndex;
                    break;

                default:
                    ColorIndex = interior.backgroundColorIndex;
                    break;
            }
            return GetColorIndexInternal( ColorIndex );
        }

        public System.Drawing.Color GetInteriorColor( int Index ) {
            int cix = GetInteriorColorIndex( Index );
            return palette.GetCustomColor( cix );
        }

        public System.Drawing.Color GetInteriorPatternColor( int Index ) {
            int cix = GetInteriorPatternColorIndex( Index );
            return palette.GetCustomColor( cix );
        }

        public int SetInteriorColorIndex( int Index, object Value ) {
            InteriorData interior = GetInterior( Index );
            int iValue = (int)Value;
            // The object overload maps caller 0, -2000 and unlisted values to 0, which clears the
            // fill below.
            iValue = GetColorIndexInternal( Value );
            if (iValue == 0) {
                interior.pattern = 0;
                interior.backgroundColorIndex = 65; //Default attributes for xlPatternNone
                interior.patternColorIndex = 64;
            } else {
                // From pattern 0 the fill becomes pattern 1. The old pattern byte moves to
                // background and the new colour goes into patternColorIndex. Example: caller 3 is
                // stored as 10, and GetInteriorColorIndex then reads 10 back as 3.
                if (interior.pattern == 0 /* xlPatternNone */ ) {
                    interior.pattern = 1; // xlPatternSolid
                    interior.backgroundColorIndex = interior.patternColorIndex;
                    interior.patternColorIndex = (byte)(iValue & 127);
                } else {
                    if (interior.pattern == 1 /* xlPatternSolid */) {
                        interior.patternColorIndex = (byte)(iValue & 127);
                    } else {
                        interior.backgroundColorIndex = (byte)(iValue & 127);
                    }
                }
            }

            return SetInterior( Index, interior );
        }

        public int SetInteriorColor( int Index, object Value ) {
            if (Value is System.Drawing.Color) {
                int cix = palette.GetCustomColorIndex( (System.Drawing.Color)Value );
                return SetInteriorColorIndex( Index, cix );
            }
            throw new Exception( "Invalid color value" );
        }

        public int SetInteriorPatternColor( int Index, object Value ) {
            if (Value is System.Drawing.Color) {
                int cix = palette.GetCustomColorIndex( (System.Drawing.Color)Value );
                return SetInteriorPatternColorIndex( Index, cix );
            }
            throw new Exception( "Invalid color value" );
        }

        public int SetInteriorPatternColorIndex( int Index, object Value ) {
            InteriorData interior = GetInterior( Index );
            // The (object) cast selects the caller-to-stored overload; the branches mirror
            // SetInteriorColorIndex with the two bytes exchanged.
            int iValue = GetColorIndexInternal( (object)(int)Value );
            if (iValue == 0) {
                interior.pattern = 0;
                interior.backgroundColorIndex = 65; //Default attributes for xlPatternNone
                interior.patternColorIndex = 64;
            } else {
                if (interior.pattern == 0 /* xlPatternNone */) {
                    interior.pattern = 1; // xlPatternSolid
                    interior.patternColorIndex = interior.backgroundColorIndex;
                    interior.backgroundColorIndex = (byte)(iValue & 127);
                } else {
                    if (interior.pattern == 1 /* xlPatternSolid */) {
                        interior.backgroundColorIndex = (byte)(iValue & 127);
                    } else {
                        interior.patternColorIndex = (byte)(iValue & 127);
                    }
                }
            }
            return SetInterior( Index, interior );
        }

        /// <summary>
        /// Each per-side reader returns one field of the entry's border data after GetBordersData's
        /// slot-15 redirect.
        /// </summary>
        private XlLineStyle _l_GetLineStyleLeft( int xfindex ) {
            BordersData borders = GetBordersData( xfindex );
            BorderData left = borders.left;
            return left.LineStyle;
        }

        private XlLineStyle _l_GetLineStyleRight( int xfindex ) {
            BordersData borders = GetBordersData( xfindex );
            BorderData right = borders.right;
            return right.LineStyle;
        }

        private XlLineStyle _l_GetLineStyleTop( int xfindex ) {
            BordersData borders = GetBordersData( xfindex );
            BorderData top = borders.top;
            return top.LineStyle;
        }

        private XlLineStyle _l_GetLineStyleBottom( int xfindex ) {
            BordersData borders = GetBordersData( xfindex );
            BorderData bottom = borders.bottom;
            return bottom.LineStyle;
        }

        public object GetBorderLineStyle( int Index, XlBordersIndex border ) {
            // The enum is cut to its low byte to pick the array slot, and the result comes back
            // boxed as object.
            return lineStyleGetters[(int)(byte)border]( Index );
        }

        private XlBorderWeight _l_GetBorderWeightLeft( int xfindex ) {
            BordersData borders = GetBordersData( xfindex );
            BorderData left = borders.left;
            return left.Weight;
        }

        private XlBorderWeight _l_GetBorderWeightRight( int xfindex ) {
            BordersData borders = GetBordersData( xfindex );
            BorderData right = borders.right;
            return right.Weight;
        }

        private XlBorderWeight _l_GetBorderWeightTop( int xfindex ) {
            BordersData borders = GetBordersData( xfindex );
            BorderData top = borders.top;
            return top.Weight;
        }

        private XlBorderWeight _l_GetBorderWeightBottom( int xfindex ) {
            BordersData borders = GetBordersData( xfindex );
            BorderData bottom = borders.bottom;
            return bottom.Weight;
        }

        public object GetBorderWeight( int Index, XlBordersIndex border ) {
            return borderWeightGetters[(int)(byte)border]( Index );
        }

        /// <summary>
        /// Mask bits select sides: 1 left, 2 right, 4 top, 8 bottom, so mask 5 sets left and top.
        /// If none of the low four bits is set, Index is returned unchanged and no entry is
        /// created.
        /// </summary>
        public int SetBordersLineStyle( int Index, int BorderMask, object Value ) {
            if ((BorderMask & 0x0F) > 0) {
                BordersData borders = GetBordersData( Index );
                if ((BorderMask & 1) == 1)
                    borders.left.LineStyle = (XlLineStyle)Value;
                if ((BorderMask & 2) == 2)
                    borders.right.LineStyle = (XlLineStyle)Value;
                if ((BorderMask & 4) == 4)
                    borders.top.LineStyle = (XlLineStyle)Value;
                if ((BorderMask & 8) == 8)
                    borders.bottom.LineStyle = (XlLineStyle)Value;
                return SetBordersData( Index, borders );
            }
            return Index;
        }

        /// <summary>
        /// Same mask rules as SetBordersLineStyle, applied to weight.
        /// </summary>
        public int SetBordersWeight( int Index, int BorderMask, object Value ) {
            if ((BorderMask & 0x0F) > 0) {
                BordersData borders = GetBordersData( Index );
                if ((BorderMask & 1) == 1)
                    borders.left.Weight = (XlBorderWeight)Value;
                if ((BorderMask & 2) == 2)
                    borders.right.Weight = (XlBorderWeight)Value;
                if ((BorderMask & 4) == 4)
                    borders.top.Weight = (XlBorderWeight)Value;
                if ((BorderMask & 8) == 8)
                    borders.bottom.Weight = (XlBorderWeight)Value;
                return SetBordersData( Index, borders );
            }
            return Index;
        }

        /// <summary>
        /// Border colour readers translate stored bytes back with GetBorderColorIndex: 0 gives
        /// -2000 and 64 gives -1000.
        /// </summary>
        private int _l_GetBorderColorIndexLeft( int xfindex ) {
            byte ColorIndex;
            BordersData borders = GetBordersData( xfindex );
            BorderData left = borders.left;
            ColorIndex = left.ColorIndex;
            return GetBorderColorIndex( ColorIndex );
        }

        private int _l_GetBorderColorIndexRight( int xfindex ) {
            byte ColorIndex;
            BordersData borders = GetBordersData( xfindex );
            BorderData right = borders.right;
            ColorIndex = right.ColorIndex;
            return GetBorderColorIndex( ColorIndex );
        }

        private int _l_GetBorderColorIndexTop( int xfindex ) {
            byte ColorIndex;
            BordersData borders = GetBordersData( xfindex );
            BorderData top = borders.top;
            ColorIndex = top.ColorIndex;
            return GetBorderColorIndex( ColorIndex );
        }

        private int _l_GetBorderColorIndexBottom( int xfindex ) {
            byte ColorIndex;
            BordersData borders = GetBordersData( xfindex );
            BorderData bottom = borders.bottom;
            ColorIndex = bottom.ColorIndex;
            return GetBorderColorIndex( ColorIndex );
        }

        public object GetBorderColorIndex( int Index, XlBordersIndex border ) {
            return borderColorIndexGetters[(int)(byte)border]( Index );
        }

        public object GetBorderColor( int Index, XlBordersIndex border ) {
            // Uses the same per-side reader as GetBorderColorIndex, then resolves the palette
            // colour.
            int cix = borderColorIndexGetters[(int)(byte)border]( Index );
            return palette.GetCustomColor( cix );
        }

        public int SetBordersColorIndex( int Index, int BorderMask, object Value ) {
            // The colour is converted before the mask test, so Value must be a boxed int even when
            // the mask selects no side.
            byte ColorIndex = GetBorderColorIndexInternal( Value );
            if ((BorderMask & 0x0F) > 0) {
                BordersData borders = GetBordersData( Index );
                if ((BorderMask & 1) == 1)
                    borders.left.ColorIndex = ColorIndex;
                if ((BorderMask & 2) == 2)
                    borders.right.ColorIndex = ColorIndex;
                if ((BorderMask & 4) == 4)
                    borders.top.ColorIndex = ColorIndex;
                if ((BorderMask & 8) == 8)
                    borders.bottom.ColorIndex = ColorIndex;
                return SetBordersData( Index, borders );
            }
            return Index;
        }

        /// <summary>
        /// Only a Color is accepted; it becomes a palette index and then goes to
        /// SetBordersColorIndex. Any other type raises Exception.
        /// </summary>
        public int SetBordersColor( int Index, int BorderMask, object Value ) {
            if (Value is System.Drawing.Color) {
                int cix = palette.GetCustomColorIndex( (System.Drawing.Color)Value );
                return SetBordersColorIndex( Index, BorderMask, cix );
            }
            throw new Exception( "Invalid color value" );
        }

        /// <summary>
        /// func maps the current font index and value to a font index. A different result creates a
        /// new XF entry through SetFontIndex. An equal result returns the caller's Index, so 0
        /// stays 0 even though slot 15 was read.
        /// </summary>
        public int SetFontProperty( int Index, object value, SetFontProperty func ) {
            int tmp = GetFontIndex( Index );
            int res = func( tmp, value );
            if (tmp != res) {
                return SetFontIndex( Index, res );
            }
            return Index;
        }

        /// <summary>
        /// Caller to stored border colour: 1–56 become 8–63 (e.g. 56 gives 63), -1000 becomes 64,
        /// and null, 0, -2000 and any other value become 0.
        /// </summary>
        byte GetBorderColorIndexInternal( object val ) {
            if (val == null)
                return 0;
            int ival = (int)val;
            if (ival == 0)
                return 0;
            if (ival > 0 && ival <= 56)
                return (byte)(ival + 7);
            if (ival == -2000)
                return 0;
            if (ival == -1000)
                return 64;

            return 0;
        }

        /// <summary>
        /// Same mapping as the border version except -1000, which becomes 32767.
        /// </summary>
        internal ushort GetFontIndexInternal( object val ) {
            if (val == null)
                return 0;
            int ival = (int)val;
            if (ival == 0)
                return 0;
            if (ival > 0 && ival <= 56)
                return (byte)(ival + 7);
            if (ival == -2000)
                return 0;
            if (ival == -1000)
                return 32767;

            return 0;
        }

        /// <summary>
        /// Inverse of GetFontIndexInternal: 0 gives -2000, 32767 gives -1000, 8 and above drop by
        /// 7, and 1–7 pass through unchanged.
        /// </summary>
        internal int GetFontColorIndex( ushort val ) {
            switch (val) {
                case 0:
                    return -2000;
                case 32767:
                    return -1000;
            }
            return val > 7 ? val - 7 : val;
        }

        /// <summary>
        /// Inverse for borders, where 64 alone gives -1000.
        /// </summary>
        int GetBorderColorIndex( byte val ) {
            switch (val) {
                case 0:
                    return -2000;
                case 64:
                    return -1000;
            }
            return val > 7 ? val - 7 : val;
        }

        /// <summary>
        /// Inverse for interiors: both 64 and 65, NewFormat's two default bytes, give -1000.
        /// </summary>
        int GetColorIndexInternal( byte val ) {
            switch (val) {
                case 0:
                    return -2000;
                case 64:
                case 65:
                    return -1000;
            }
            return val > 7 ? val - 7 : val;
        }

        /// <summary>
        /// Caller to stored interior colour, the same table as the border version: 1–56 become
        /// 8–63, and -1000 becomes 64.
        /// </summary>
        byte GetColorIndexInternal( object val ) {
            if (val == null)
                return 0;
            int ival = (int)val;
            if (ival == 0)
                return 0;
            if (ival > 0 && ival <= 56)
                return (byte)(ival + 7);
            if (ival == -2000)
                return 0;
            if (ival == -1000)
                return 64;

            return 0;
        }
        #endregion

        #region Full Format
        public FullFormatValue GetFullFormat( int index ) {
            // The redirect happens before any lookup, so the clone, font and number format for
            // index 0 all come from slot 15.
            if (index == 0) index = 15;
            FormatValue fm = GetFormatClone( index );
            FontValue fon = GetFontClone( index );
            string num = GetNumberFormat( index );
            FullFormatValue ffm = new FullFormatValue( fm, fon, num );
            return ffm;
        }

        /// <summary>
        /// Registers a clone of the font and the number format string in their lists and overwrites
        /// the clone's fontIndex and numFormatIndex with the new indexes. Sets styleIndex 0 and
        /// returns NewValue's index.
        /// </summary>
        public int SetFullFormat( FullFormatValue value ) {
            FontValue fon = (FontValue)value.font.Clone();
            FormatValue fm = (FormatValue)value.format.Clone();
            fm.fontIndex = fonts.NewValue( fon );
            fm.numFormatIndex = numformats.Add( value.numformat );
            fm.styleIndex = 0;
            return NewValue( fm );
        }
        #endregion

        /// <summary>
        /// Delegate types for the per-side reader arrays declared at the top of the class.
        /// </summary>
        private delegate XlLineStyle GetLineStyleHandler( int xfindex );
        private delegate XlBorderWeight GetBorderWeightHandler( int xfindex );
        private delegate int SetFontPropertyHandler( int xfindex, object value );
        private delegate int GetBorderColorIndexHandler( int xfindex );
    }
}
