/*
 * Holds the records an HTML-to-RTF conversion works with: fonts and colors that carry an old and a
 * new number, images, page size, parsed tag attributes and table cells. An HtmlAtt gets its name
 * and raw value bytes first; ParseHtmlAttr then picks a converter by name and stores the result in
 * valueFloat (a number, or a font or color index looked up in the HtmlFormatter tables) or in
 * valueObj. The style and class attributes instead expand into CSS declarations added to the tag's
 * Styles list. The CssFill methods build an attribute from a name string and value bytes, then
 * append it to the tag's Styles or Atts depending on the parse type. HtmlCell keeps a table cell's
 * size, borders and spans, using -1 for values not yet given.
 */
using System;
using System.Resources;

namespace PrivovanSoft.Document.Html
{
    /// <summary>
    /// A font entry pairing its number with a second number, newNum, which starts at 0, and the raw
    /// bytes of the font element.
    /// </summary>
    internal class OldRtfFont
    {
        internal int num;
        internal int newNum;
        internal ByteClass fontElement;

        internal OldRtfFont()
        {
            num = 0;
            newNum = 0;
            fontElement = new ByteClass();
        }

        /// <summary>
        /// Appends the given element's bytes into a fresh ByteClass, so the entry keeps its own
        /// buffer rather than holding the caller's.
        /// </summary>
        internal OldRtfFont(int n, ByteClass fElement)
        {
            num = n;
            newNum = 0;
            fontElement = new ByteClass();
            fontElement.Add(fElement);
        }

        internal OldRtfFont(int n)
        {
            num = n;
            newNum = 0;
            fontElement = new ByteClass();
        }
    }

    /// <summary>
    /// A color entry with the same num/newNum pairing as OldRtfFont; the color defaults to black
    /// (0,0,0).
    /// </summary>
    internal class OldRtfColor
    {
        internal int num;
        internal int newNum;
        internal System.Drawing.Color color;

        internal OldRtfColor()
        {
            num = 0;
            newNum = 0;
            color = new System.Drawing.Color();
            // This assignment replaces the default Color from the line above, so black is the
            // starting value.
            color = System.Drawing.Color.FromArgb(0, 0, 0);
        }
    }

    /// <summary>
    /// Describes an image with its source, size, alt text, loaded bitmap, path and state; sizes
    /// start at 0 and state at Undefined until filled in.
    /// </summary>
    internal class HtmlBeautifierImage
    {
        internal string src;
        internal int w;
        internal int h;
        internal string alt;
        internal System.Drawing.Image img;
        internal string path;
        internal eCondition status;

        internal HtmlBeautifierImage()
        {
            src = "";
            w = 0;
            h = 0;
            alt = "";
            img = null;
            path = "";
            status = eCondition.Undefined;
        }

        /// <summary>
        /// Copies only the image from the argument; both then refer to the same
        /// System.Drawing.Image object.
        /// </summary>
        internal void Copy(HtmlBeautifierImage image)
        {
            this.img = image.img;
        }
    }

    /// <summary>
    /// Page size and margins; every dimension starts at -1, which marks it as not given, and
    /// landscape starts false.
    /// </summary>
    internal class CRtfPageSize
    {
        public int paperw;
        public int paperh;
        public int margl;
        public int margt;
        public int margr;
        public int margb;
        public bool landscape;

        internal CRtfPageSize()
        {
            paperw = -1;
            paperh = -1;
            margl = -1;
            margt = -1;
            margr = -1;
            margb = -1;
        }
    }

    /// <summary>
    /// One attribute or CSS declaration of a tag: the name as an enum and as raw bytes, the raw
    /// value bytes, and the parsed result in valueFloat, valueMeasure, valueType or valueObj,
    /// depending on the kind of attribute.
    /// </summary>
    internal class HtmlAtt
    {
        internal CssHtmlAttName name;
        internal ByteClass nameBC;
        internal ByteClass valueBC;
        internal float valueFloat;
        internal eMeasurement valueMeasure;
        internal eValueType valueType;
        internal object valueObj;

        internal HtmlAtt(CssHtmlAttName attName)
            : this()
        {
            name = attName;
        }

        internal HtmlAtt()
        {
            name = CssHtmlAttName.Undefined;
            nameBC = new ByteClass();
            valueBC = new ByteClass();
            valueFloat = 0;
            valueMeasure = eMeasurement.Undefined;
            valueType = eValueType.Undefined;
        }

        /// <summary>
        /// The byte buffers are cleared and refilled, so each HtmlAtt keeps its own buffers;
        /// valueObj is assigned directly, so any object it refers to ends up shared by both.
        /// </summary>
        internal void Copy(HtmlAtt a)
        {
            name = a.name;
            nameBC.Clear();
            nameBC.Add(a.nameBC);
            valueBC.Clear();
            valueBC.Add(a.valueBC);
            valueFloat = a.valueFloat;
            valueMeasure = a.valueMeasure;
            valueType = a.valueType;
            valueObj = a.valueObj;
        }

        /// <summary>
        /// Returns true when the attribute was handled. Names not listed fall through to false, and
        /// the caller's tag and formatter are passed on by ref to the style and class parsers.
        /// </summary>
        public bool ParseHtmlAttr(HtmlTag tag, HtmlFormatter ht)
        {
            if (name == CssHtmlAttName.attStyle)
                return CssParseAttributeStyle(valueBC, ref tag,  ref  ht);
            else if (name == CssHtmlAttName.attClass)
                return CssParseAttributeClass(valueBC, ref tag,  ref  ht);
            else if (name == CssHtmlAttName.attId)
            {
                // An id is stored on the tag and also run through the class lookup, which compares
                // the whole value against each CSS rule's id.
                tag.id.Add(valueBC); return CssParseAttributeClass(valueBC, ref tag, ref ht);
            }
            else if (name == CssHtmlAttName.attAlign)
            {
                // Align keeps its decoded value in valueObj and marks valueType as Align;
                // valueFloat is left alone.
                valueType = eValueType.Align;
                valueObj = HF.DetectAlign(valueBC);
                return true;
            }
            else if (name == CssHtmlAttName.attColor)
            {
                // The color name is normalised into a new buffer, then replaced by its index in
                // the formatter's color collection; valueBC keeps the original text.
                ByteClass c = new ByteClass();
                HF.ParseColorName(valueBC, c);
                valueFloat = HF.GetColorNumFromTable(c.ByteToString(), ht.colorCollection);
                return true;
            }
            else if (name == CssHtmlAttName.attBorder)
            {
                // Border is parsed as a number first; the keyword "all" (any case) then overrides
                // the result with 1.
                CssFillNumericAttInternal(ref tag,  eParseType.Html40);
                if (valueBC.CmpI("all") == 0)
                    valueFloat = 1;
                return true;
            }
            else if (name == CssHtmlAttName.attHeight)
                return CssFillNumericAttInternal(ref tag,  eParseType.Html40);
            else if (name == CssHtmlAttName.attWidth)
                return CssFillNumericAttInternal(ref tag,  eParseType.Html40);
            else if (name == CssHtmlAttName.attSize)
            {
                // For a font tag, CssFillNumericAttInternal leaves a plain HTML size number
                // unchanged, and this block maps it through an eight-step table.
                if (CssFillNumericAttInternal(ref tag, eParseType.Html40))
                {
                    // Index is the HTML size: size 3 gives szarr[3] = 10 and size 0 gives 5;
                    // fractions truncate, so 2.5 gives szarr[2] = 9.
                    float[] szarr = { 5, 7, 9, 10, 12, 15, 20, 30 };
                    // Anything above 7 is clamped to the largest entry, 30. A value of -1 or below
                    // falls back to the formatter's default font size.
                    if (valueFloat > -1 && valueFloat < 8)
                        valueFloat = szarr[(int)valueFloat];
                    else if (valueFloat > 7)
                        valueFloat = szarr[7];
                    else
                        valueFloat = ht.defTf.fontSize;
                    return true;
                }
                return false;
            }
            else if (name == CssHtmlAttName.attSpan)
                return CssFillNumericAttInternal(ref tag,  eParseType.Html40);
            else if (name == CssHtmlAttName.attBgcolor)
            {
                ByteClass c = new ByteClass();
                HF.ParseColorName(valueBC, c);
                valueFloat = HF.GetColorNumFromTable(c.ByteToString(), ht.colorCollection);
                return true;
            }
            else if (name == CssHtmlAttName.attBordercolor)
            {
                ByteClass c = new ByteClass();
                HF.ParseColorName(valueBC, c);
                valueFloat = HF.GetColorNumFromTable(c.ByteToString(), ht.colorCollection);
                return true;
            }
            else if (name == CssHtmlAttName.attCellpadding)
                return CssFillNumericAttInternal(ref tag,  eParseType.Html40);
            else if (name == CssHtmlAttName.attCellspacing)
                return CssFillNumericAttInternal(ref tag,  eParseType.Html40);
            else if (name == CssHtmlAttName.attColspan)
                return CssFillNumericAttInternal(ref tag,  eParseType.Html40);
            else if (name == CssHtmlAttName.attDir)
            {
                // Direction is decoded into valueObj only; valueType is not changed here.
                valueObj = HF.DetectDir(valueBC); 
                return true;
            }
            else if (name == CssHtmlAttName.attFace)
            {
                // The face name is normalised in place in valueBC, then valueFloat becomes its
                // index in the formatter's font collection.
                HF.PrepareFontName(valueBC);
                valueFloat = HF.GetFontNumFromTable(valueBC.ByteToString(), ht.fontCollection);
                return true;
            }
            else if (name == CssHtmlAttName.attRowspan)
                return CssFillNumericAttInternal(ref tag,  eParseType.Html40);
            else if (name == CssHtmlAttName.attRules)
                return true;
            else if (name == CssHtmlAttName.attStart)
                return CssFillNumericAttInternal(ref tag,  eParseType.Html40);
            else if (name == CssHtmlAttName.attValign)
            {
                valueType = eValueType.Align;
                valueObj = HF.DetectAlign(valueBC);
                return true;
            }
            else if (name == CssHtmlAttName.attValue)
                return CssFillNumericAttInternal(ref tag,  eParseType.Html40);
            return false;
        }

        public bool CssFillNumericAttInternal(ref HtmlTag tag, eParseType parseType)
        {
            // Starting value for every branch below; most branches replace it with a unit-aware
            // conversion.
            float n = HF.ToFloat(valueBC);
            // Font size applies to the CSS font-size property, and to the size attribute only on a
            // font tag.
            if (name == CssHtmlAttName.font_size || (tag.Name == eTagName.font && name == CssHtmlAttName.attSize))
            {
                // Keywords map to fixed sizes (xx-small 7 up to xx-large 30). A percent scales the
                // number read from the value against 12, so 150% gives 150 * 12 / 100 = 18. With
                // Html40 and no keyword or percent, the bare number stays as read.
                if (valueBC.Cmp("xx-small") == 0)
                    n = 7;
                else if (valueBC.Cmp("x-small") == 0)
                    n = 9;
                else if (valueBC.Cmp("small") == 0)
                    n = 10;
                else if (valueBC.Cmp("medium") == 0)
                    n = 12;
                else if (valueBC.Cmp("large") == 0)
                    n = 15;
                else if (valueBC.Cmp("x-large") == 0)
                    n = 20;
                else if (valueBC.Cmp("xx-large") == 0)
                    n = 30;
                else if (valueBC.IndexOfBegin("%") != -1)
                    n = n * ((float)6 * 2) / 100;
                else if (parseType != eParseType.Html40)
                {
                    // For CSS, the length is first converted to pixels and marked as Pixel, then
                    // divided by 1.33 to reach a point-like size.
                    n = HF.ToPixels(valueBC);
                    valueMeasure = eMeasurement.Pixel;
                    n /= 1.33F;
                    // Rounds to the nearest half: 16 px / 1.33 = 12.03, and (int)(24.06 + 0.5) / 2
                    // = 12; 17 px gives 12.78, so (int)(25.56 + 0.5) / 2 = 13.
                    n = (int)(n * 2 + 0.5F) / (float)2;
                }
            }
            else if (name == CssHtmlAttName.border_top_width || name == CssHtmlAttName.border_right_width
                || name == CssHtmlAttName.border_bottom_width || name == CssHtmlAttName.border_left_width)
            {
                // Border side widths accept the keywords thin = 1, medium = 3 and thick = 5;
                // anything else is converted to pixels.
                if (valueBC.Cmp("thin") == 0)
                    n = 1;
                else if (valueBC.Cmp("medium") == 0)
                    n = 3;
                else if (valueBC.Cmp("thick") == 0)
                    n = 5;
                else
                    n = HF.ToPixels(valueBC);
                // These same fields are assigned again after the branches, so this block's result
                // is what the method returns.
                valueFloat = n;
                valueType = eValueType.Numeric;
            }
            else if (name == CssHtmlAttName.line_height)
            {
                // Line height is scaled so that 100% corresponds to 240.
                eMeasurement m = HF.DetectMeasurement(valueBC);
                int def_percent = 240;
                if (m == eMeasurement.Undefined)
                {
                    if (valueBC.IndexOf("normal") != -1)
                    {
                        // "normal" means the plain 100% value, 240.
                        n = def_percent;
                    }
                    else
                    {
                        // With no unit the number is treated as a multiplier: 1.5 gives 1.5 * 240
                        // = 360.
                        n = HF.ToPixels(valueBC);
                        n *= def_percent;
                    }
                }
                else if (m == eMeasurement.Percent)
                {
                    // A percentage is rescaled onto the same base: 150% gives 150 / 100 * 240 =
                    // 360.
                    n = HF.ToPixels(valueBC);
                    n = n / 100 * def_percent;
                }
                else
                {
                    // Explicit units such as pt or px are converted directly to twips instead.
                    n = HF.ToTwips(valueBC);
                }
            }
            else
            {
                // Any other numeric attribute becomes pixels; a '%' anywhere in the value marks it
                // as Percent so width or height can later be taken relative to the container.
                n = HF.ToPixels(valueBC);
                if (valueBC.IndexOf("%") != -1)
                    valueMeasure = eMeasurement.Percent;
                else valueMeasure = eMeasurement.Pixel;
            }
            // Every path reaches here, so the method always reports success and valueType is
            // always Numeric.
            valueFloat = n;
            valueType = eValueType.Numeric;
            return true;
        }

        /// <summary>
        /// Builds a color declaration from a name and raw color text, then attaches this same
        /// instance to the tag, so the caller must not reuse it for another attribute.
        /// </summary>
        public bool CssFillColorAtt(string atrName, ref HtmlTag tag, ByteClass numVal, eParseType parseType, UniqueCollection color_list)
        {
            // The name is appended, not set, so this expects a freshly built HtmlAtt with empty
            // nameBC and valueBC.
            nameBC.Add(atrName);
            Css.DetectCssStyle(nameBC, ref name, ref valueType);
            int ind = 0;
            ByteClass color_name = new ByteClass();
            // read_color scans numVal from index 0 to its length and writes the color it finds
            // into color_name; on success the color's index in color_list becomes valueFloat.
            if (HF.read_color(numVal, ref ind, numVal.len, color_name))
            {
                valueFloat = HF.GetColorNumFromTable(color_name.ByteToString(), color_list);
            }
            else
            {
                // When no color can be read, the text "000000" is used instead, so valueFloat
                // always holds a table index.
                color_name.Clear();
                color_name.Add("000000");
                valueFloat = HF.GetColorNumFromTable(color_name.ByteToString(), color_list);
            }
            // valueBC stores the normalised color text, not the raw input.
            valueBC.Add(color_name);
            // CSS declarations go to tag.Styles and HTML attributes to tag.Atts; the object is
            // added by reference.
            if (parseType == eParseType.Css)
                tag.Styles.Add(this);
            else
                tag.Atts.Add(this);
            return true;
        }

        /// <summary>
        /// Same flow as CssFillColorAtt, but the value is kept raw and converted by
        /// CssFillNumericAttInternal, whose outcome depends on the name detected here.
        /// </summary>
        public bool CssFillNumericAtt(string atrName, ref HtmlTag tag, ByteClass numVal, eParseType parseType)
        {
            nameBC.Add(atrName);
            Css.DetectCssStyle(nameBC, ref name, ref valueType);
            valueBC.Add(numVal);
            // Its return value is ignored, and the attribute is added even when conversion yields
            // 0.
            CssFillNumericAttInternal(ref tag, parseType);
            if (parseType == eParseType.Css)
                tag.Styles.Add(this);
            else
                tag.Atts.Add(this);
            return true;
        }

        /// <summary>
        /// Splits an inline style attribute into declarations and hands each one to
        /// Css.CssParseStyle, which adds results to the tag.
        /// </summary>
        public static bool CssParseAttributeStyle(ByteClass buf, ref HtmlTag tag, ref HtmlFormatter ht)
        {
            ByteClass val = new ByteClass();
            int ind = 0;
            bool alert_flag = false;
            // An empty attribute is skipped entirely, so no declarations are produced.
            if (buf.len > 0)
            {
                ind = 0;
                // The loop depends on ReadValueCSS and CssParseStyle advancing ind; it stops once
                // ind reaches the last byte.
                while (ind < buf.len - 1)
                {
                    HF.ReadValueCSS(buf, ref ind, val);
                    if (ind < buf.len - 1)
                    {
                        // Skips separators and control or space bytes (0x00-0x20) between the
                        // property name and its value, so CssParseStyle starts on the value
                        // itself.
                        while (buf.b[ind] == (byte)':' || buf.b[ind] == (byte)';' || (buf.b[ind] >= 0 && buf.b[ind] <= 0x20 && ind < buf.len - 1))
                        {
                            ind++;
                        }
                    }
                    // The same buffer val is passed as both name and value, and buf with ind lets
                    // CssParseStyle read on from the current position.
                    Css.CssParseStyle(val, val, buf, ref ind, ref tag, eParseType.Css, ref ht);
                }
            }
            return alert_flag;
        }

        /// <summary>
        /// Applies CSS rules named by a space-separated class list, copying each matching rule's
        /// declarations into tag.Styles.
        /// </summary>
        public static bool CssParseAttributeClass(ByteClass val, ref HtmlTag tag, ref HtmlFormatter ht)
        {
            // name_val collects the current word; a space, or reaching the end of val, ends the
            // word.
            int ind = 0;
            ByteClass name_val = new ByteClass(100);
            // Runs one step past the last byte so the final word is handled at ind == val.len.
            while (ind <= val.len)
            {
                // For "big red" the space ends "big", and the end of input ends "red"; each word
                // is checked against every rule.
                if (val.b[ind] == (byte)' ' || ind == val.len)
                {
                    for (int i = 0; i < ht.css.Count; i++)
                    {
                        // A rule matches either by class name against the current word or by id
                        // against the whole attribute value, so an id rule is added once per word.
                        if (name_val.byteCmp(ht.css[i].NameBC) == 0 || val.byteCmp(ht.css[i].id) == 0)
                        {
                            for (int j = 0; j < ht.css[i].Styles.Count ; j++)
                            {
                                // Declarations are added by reference, so the tag shares HtmlAtt
                                // objects with the stylesheet rule.
                                tag.Styles.Add(ht.css[i].Styles[j]);
                            }
                        }
                    }
                    // A double space yields an empty word, which is compared like any other.
                    name_val.Clear();
                }
                else name_val.Add(val.b[ind]);
                ind++;
            }
            return true;
        }

        /// <summary>
        /// Searches bIn for the attribute name att, and at each match that stands alone hands the
        /// position to HF.SkipValue.
        /// </summary>
        public static void CutAtt(ByteClass bIn, string att)
        {
            int ind = 0;
            // Only matches at index 2 or later are handled, since each check reads the byte before
            // the match.
            while ((ind = bIn.IndexOf(ind, att)) > 1)
            {
                // A match too close to the end to have a following byte plus a value ends the
                // search.
                if ((att.Length + ind + 1) >= bIn.len)
                    break;

                // The byte before must be whitespace (space, LF, CR, tab) or a quote, so a name
                // that only ends with att does not match.
                if ((bIn.b[ind - 1] == 0x20) || (bIn.b[ind - 1] == 0x0A) || (bIn.b[ind - 1] == 0x0D) ||
                    (bIn.b[ind - 1] == 0x09) || (bIn.b[ind - 1] == '\"') || (bIn.b[ind - 1] == '\''))
                {
                    // The byte after must be a space, '=' or ':', so a longer name that only
                    // starts with att does not match.
                    if ((bIn.b[ind + att.Length] == 0x20) || (bIn.b[ind + att.Length] == '=') || (bIn.b[ind + att.Length] == ':'))
                    {
                        // After a quote the position moves one byte forward before the value is
                        // skipped.
                        if ((bIn.b[ind - 1] == '\"') || (bIn.b[ind - 1] == '\''))
                            ind++;
                        // The loop continues from wherever SkipValue leaves ind, without the usual
                        // step below.
                        HF.SkipValue(bIn, ref ind, att.Length);
                        continue;
                    }
                }
                ind++;
            }
            return;
        }

        /// <summary>
        /// Names prefixed att are HTML attributes; the rest are CSS property names with '-' written
        /// as '_' (floatCss stands for float, a C# keyword). Undefined, the last member, marks an
        /// unrecognised name.
        /// </summary>
        internal enum CssHtmlAttName
        {
            attStyle,
            attClass,
            attId,
            attAlign,
            attAlt,
            attColor,
            attHref,
            attBorder,
            attSrc,
            attHeight,
            attWidth,
            attSize,
            attSpan,
            attAbr,
            attAccept_charset,
            attAccept,
            attAccesskey,
            attAction,
            attAlink,
            attArchive,
            attAxis,
            attBackground,
            attBgcolor,
            attBordercolor,
            attCellpadding,
            attCellspacing,
            attCharAtt,
            attCharoff,
            attCharset,
            attChecked,
            attCite,
            attClassid,
            attClear,
            attCode,
            attCodebase,
            attCodetype,
            attCols,
            attColspan,
            attCompact,
            attContent,
            attCoords,
            attData,
            attDatetime,
            attDeclare,
            attDefer,
            attDir,
            attDisabled,
            attEnctype,
            attFace,
            attFor,
            attHreflang,
            attHspace,
            attHttp_equiv,
            attIsmap,
            attLabel,
            attLang,
            attLanguage,
            attLink,
            attName,
            attNowrap,
            attRel,
            attRowspan,
            attRules,
            attScope,
            attSelected,
            attShape,
            attStart,
            attSummary,
            attTarget,
            attTitle,
            attType,
            attValign,
            attValue,
            attVspace,
            attImageUrl,
            accelerator,
            azimuth,
            background,
            background_attachment,
            background_color,
            background_image,
            background_position,
            background_position_x,
            background_position_y,
            background_repeat,
            behavior,
            border,
            border_bottom,
            border_bottom_color,
            border_bottom_style,
            border_bottom_width,
            border_collapse,
            border_color,
            border_left,
            border_left_color,
            border_left_style,
            border_left_width,
            border_right,
            border_right_color,
            border_right_style,
            border_right_width,
            border_spacing,
            border_style,
            border_top,
            border_top_color,
            border_top_style,
            border_top_width,
            border_width,
            bottom,
            caption_side,
            clear,
            clip,
            color,
            content,
            counter_increment,
            counter_reset,
            cue,
            cue_after,
            cue_before,
            cursor,
            direction,
            display,
            elevation,
            empty_cells,
            filter,
            floatCss,
            font,
            font_family,
            font_size,
            font_size_adjust,
            font_stretch,
            font_style,
            font_variant,
            font_weight,
            height,
            ime_mode,
            include_source,
            layer_background_color,
            layer_background_image,
            layout_flow,
            layout_grid,
            layout_grid_char,
            layout_grid_char_spacing,
            layout_grid_line,
            layout_grid_mode,
            layout_grid_type,
            left,
            letter_spacing,
            line_break,
            line_height,
            list_style,
            list_style_image,
            list_style_position,
            list_style_type,
            margin,
            margin_bottom,
            margin_left,
            margin_right,
            margin_top,
            marker_offset,
            marks,
            max_height,
            max_width,
            min_height,
            min_width,
            orphans,
            outline,
            outline_color,
            outline_style,
            outline_width,
            overflow,
            overflow_X,
            overflow_Y,
            padding,
            padding_bottom,
            padding_left,
            padding_right,
            padding_top,
            page,
            page_break_after,
            page_break_before,
            page_break_inside,
            pause,
            pause_after,
            pause_before,
            pitch,
            pitch_range,
            play_during,
            position,
            quotes,
            _replace,
            richness,
            right,
            ruby_align,
            ruby_overhang,
            ruby_position,
            _set_link_source,
            size,
            speak,
            speak_header,
            speak_numeral,
            speak_punctuation,
            speech_rate,
            stress,
            scrollbar_arrow_color,
            scrollbar_base_color,
            scrollbar_dark_shadow_color,
            scrollbar_face_color,
            scrollbar_highlight_color,
            scrollbar_shadow_color,
            scrollbar_3d_light_color,
            scrollbar_track_color,
            table_layout,
            text_align,
            text_align_last,
            text_decoration,
            text_indent,
            text_justify,
            text_overflow,
            text_shadow,
            text_transform,
            text_autospace,
            text_kashida_space,
            text_underline_position,
            top,
            unicode_bidi,
            _use_link_source,
            vertical_align,
            visibility,
            voice_family,
            volume,
            white_space,
            widows,
            width,
            word_break,
            word_spacing,
            word_wrap,
            writing_mode,
            z_index,
            zoom,
            Undefined
        }
    }

    /// <summary>
    /// A table cell's layout data. Most sizes, colors and borders use -1 for "not set" so defaults
    /// and column group values can be applied later.
    /// </summary>
    internal class HtmlCell
    {
        internal int commonCellpadding;
        internal int commonCellspacing;
        internal float widthBySymbMin;
        internal float widthBySymbMax;
        internal int widthBySymbMinTwips;
        internal int widthBySymbMaxTwips;
        internal float width;
        internal float height;
        internal int widthTwips;  //val = -1, not calc, == def, for all
        internal int widthTwipsEr; //-1, not calc, == def, for all
        internal int widthTwipsMinEr; //how much is taking   width less content  
        internal float k;
        internal float widthPercentsFromPx;
        internal eMeasurement widthMeasure;
        internal eMeasurement heightMeasure;
        /// <summary>
        /// The border and padding arrays hold four entries, one per side; CopyCell copies them
        /// element by element so two cells never share an array.
        /// </summary>
        internal int[] borderColor = new int[4];
        internal eBorderType[] borderType = new eBorderType[4];
        internal double[] borderWidth = new double[4];
        internal int bgColor;
        internal int commonBorderColor;
        internal double commonBorderWidth;
        internal int ColumnsNumber;
        internal int colspan;
        internal int colspanSum;
        internal int rowspan;
        internal double[] padding = new double[4];
        internal HtmlToRtf.eAlign vAlign;
        internal HtmlToRtf.eAlign Align;
        internal bool nowrap;

        /// <summary>
        /// Width is stored apart from the width field; WidthMeasure, in contrast, reads and writes
        /// widthMeasure directly.
        /// </summary>
        public float Width { get; set; }
        public eMeasurement WidthMeasure { get { return widthMeasure; } set { widthMeasure = value; } }
        public float WidthMinPx { get; set; }
        public float WidthMaxPx { get; set; }
        public float WidthPc { get; set; }
        
        /// <summary>
        /// Applies column group settings to this cell.
        /// </summary>
        internal void CopyCellColGroup(ref HtmlCell c)
        {
            // Width and height come from the group only when it sets them, and then overwrite the
            // cell's own values.
            if (c.width != -1)
            {
                width = c.width;
                widthMeasure = c.widthMeasure;
            }
            if (c.height != -1)
            {
                height = c.height;
                heightMeasure = c.heightMeasure;
            }
            // Background works the other way round: the group's color is used only if the cell has
            // none.
            if (bgColor == -1)
                bgColor = c.bgColor;
        }

        /// <summary>
        /// Copies the layout values from c, but not every field (heightMeasure, k and the auto
        /// properties stay as they are).
        /// </summary>
        internal void CopyCell(ref HtmlCell c)
        {
            widthBySymbMin = c.widthBySymbMin;
            widthBySymbMax = c.widthBySymbMax;
            widthBySymbMinTwips = c.widthBySymbMinTwips;
            widthBySymbMaxTwips = c.widthBySymbMaxTwips;
            widthPercentsFromPx = c.widthPercentsFromPx;
            width = c.width;
            height = c.height;
            widthTwips = c.widthTwips;
            widthTwipsEr = c.widthTwipsEr;
            widthTwipsMinEr = c.widthTwipsMinEr;
            widthMeasure = c.widthMeasure;
            bgColor = c.bgColor;
            borderType[0] = c.borderType[0];
            borderType[1] = c.borderType[1];
            borderType[2] = c.borderType[2];
            borderType[3] = c.borderType[3];
            borderColor[0] = c.borderColor[0];
            borderColor[1] = c.borderColor[1];
            borderColor[2] = c.borderColor[2];
            borderColor[3] = c.borderColor[3];
            commonBorderColor = c.commonBorderColor;
            borderWidth[0] = c.borderWidth[0];
            borderWidth[1] = c.borderWidth[1];
            borderWidth[2] = c.borderWidth[2];
            borderWidth[3] = c.borderWidth[3];
            commonBorderWidth = c.commonBorderWidth;
            ColumnsNumber = c.ColumnsNumber;
            colspan = c.colspan;
            colspanSum = c.colspanSum;
            rowspan = c.rowspan;
            padding[0] = c.padding[0];
            padding[1] = c.padding[1];
            padding[2] = c.padding[2];
            padding[3] = c.padding[3];
            commonCellpadding = c.commonCellpadding;
            commonCellspacing = c.commonCellspacing;
            vAlign = c.vAlign;
            Align = c.Align;
            nowrap = c.nowrap;
        }

        /// <summary>
        /// Position of a cell in a sequence: first, middle, last, or the only one.
        /// </summary>
        internal enum Order
        {
            First = 0,
            Midlle = 1,
            Last = 2,
            Single = 3,
            Undefined = 4
        }

        /// <summary>
        /// Defaults: no borders, no size, a span of one row and column, left alignment and
        /// undefined vertical alignment.
        /// </summary>
        internal HtmlCell()
        {
            // Padding -1 on every side means no padding was given, so a table-wide value can take
            // its place.
            padding[0] = -1;
            padding[1] = -1;
            padding[2] = -1;
            padding[3] = -1;
            commonCellpadding = 0;
            commonCellspacing = 0;
            widthBySymbMin = 0;
            widthBySymbMax = 0;
            widthBySymbMinTwips = 0;
            widthBySymbMaxTwips = 0;
            width = -1;
            height = -1;
            widthTwips = -1;   //val = -1, not calc, == def, for all
            widthPercentsFromPx = -1;
            widthTwipsEr = -1; //-1, not calc, == def, for all
            widthTwipsMinEr = -1; //how much is taking   width less content  
            widthMeasure = eMeasurement.Pixel;
            heightMeasure = eMeasurement.Pixel;
            bgColor = -1;
            borderType[0] = eBorderType.None;
            borderType[1] = eBorderType.None;
            borderType[2] = eBorderType.None;
            borderType[3] = eBorderType.None;
            borderColor[0] = -1;
            borderColor[1] = -1;
            borderColor[2] = -1;
            borderColor[3] = -1;
            commonBorderColor = -1;
            borderWidth[0] = -1;
            borderWidth[1] = -1;
            borderWidth[2] = -1;
            borderWidth[3] = -1;
            commonBorderWidth = 0;
            ColumnsNumber = 0;
            colspan = 1;
            colspanSum = 1;
            rowspan = 1;
            vAlign = HtmlToRtf.eAlign.Undefined;
            Align = HtmlToRtf.eAlign.Left;
            nowrap = false;
        }

        /// <summary>
        /// Resets the cell like the constructor, apart from cellpadding and cellspacing.
        /// </summary>
        internal void Clear()
        {
            padding[0] = -1;
            padding[1] = -1;
            padding[2] = -1;
            padding[3] = -1;
            // Clear sets these to 1, while a newly constructed cell has 0.
            commonCellpadding =1;
            commonCellspacing = 1;
            widthBySymbMin = 0;
            widthBySymbMax = 0;
            widthBySymbMinTwips = 0;
            widthBySymbMaxTwips = 0;
            width = -1;
            height = -1;
            widthTwips = -1;   //val = -1, not calc, == def, for all
            widthPercentsFromPx = -1;
            widthTwipsEr = -1; //-1, not calc, == def, for all
            widthTwipsMinEr = -1; //how much is taking   width less content  
            widthMeasure = eMeasurement.Pixel;
            heightMeasure = eMeasurement.Pixel;
            bgColor = -1;
            borderType[0] = eBorderType.None;
            borderType[1] = eBorderType.None;
            borderType[2] = eBorderType.None;
            borderType[3] = eBorderType.None;
            borderColor[0] = -1;
            borderColor[1] = -1;
            borderColor[2] = -1;
            borderColor[3] = -1;
            commonBorderColor = -1;
            borderWidth[0] = -1;
            borderWidth[1] = -1;
            borderWidth[2] = -1;
            borderWidth[3] = -1;
            commonBorderWidth = 0;
            ColumnsNumber = 0;
            colspan = 1;
            colspanSum = 1;
            rowspan = 1;
            vAlign = HtmlToRtf.eAlign.Undefined;
            Align = HtmlToRtf.eAlign.Left;
            nowrap = false;
        }

        /// <summary>
        /// Converts a CSS border-style keyword, ignoring case, into eBorderType.
        /// </summary>
        public static eBorderType TableParseBorder(ByteClass s)
        {
            if (s.CmpI("none") == 0)
                return eBorderType.None;
            else if (s.CmpI("hidden") == 0)
                return eBorderType.Hidden;
            else if (s.CmpI("dotted") == 0)
                return eBorderType.Dotted;
            else if (s.CmpI("dashed") == 0)
                return eBorderType.Dashed;
            else if (s.CmpI("solid") == 0)
                return eBorderType.Solid;
            else if (s.CmpI("double") == 0)
                return eBorderType.Double;
            else if (s.CmpI("groove") == 0)
                return eBorderType.Groove;
            else if (s.CmpI("ridge") == 0)
                return eBorderType.Ridge;
            else if (s.CmpI("inset") == 0)
                return eBorderType.Inset;
            else if (s.CmpI("outset") == 0)
                return eBorderType.Outset;
            else if (s.CmpI("inherit") == 0)
                return eBorderType.Inherit;
            // Any other text, an empty value included, gives Unknown rather than None, so callers
            // can tell "no border" apart from "not recognised".
            return eBorderType.Unknown;
        }
    }

}
