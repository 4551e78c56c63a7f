/*
 * Converts HTML presentational attributes and CSS declarations into HtmlAtt entries on an HtmlTag,
 * stored in tag.Atts or tag.Styles. CssParseStyle takes one property name, checks it against HTML
 * names, CSS names or both, depending on the parse mode, and hands the value to a typed parser for
 * numbers, keywords, alignment, direction, colors or font families. Each typed parser either uses
 * the value already in val or, when readValue is true, first reads the next token from buf at the
 * shared cursor ct, so successive reads consume a declaration token by token. Shorthands such as
 * border, margin, padding, font and background become per-side or per-part entries by calling
 * those same parsers repeatedly, with CssGetValType and CssGetFontValType deciding which part each
 * token fills. DetectCssStyle supplies the enum name and value type for the entries that the
 * keyword, align, direction and font-family parsers build.
 */
using System;
using System.Collections;

namespace PrivovanSoft.Document.Html
{
	/// <summary>
	/// Holds only static methods; all state they touch is passed in: the tag receiving entries, the
	/// input buffer with its cursor, and the formatter's color and font collections.
	/// </summary>
	internal class Css
	{
		/// <summary>
		/// Returns the result of the chosen parser, where false means the value was empty or
		/// rejected; a name not handled under the current mode returns true without adding
		/// anything. For the HTML names val already holds the value, while the CSS names read their
		/// value from buf starting at ct. ht supplies the color and font collections and the
		/// default font size.
		/// </summary>
		public static bool CssParseStyle(ByteClass name, ByteClass val, ByteClass buf, ref int ct, ref HtmlTag tag, eParseType parseType, ref HtmlFormatter ht)
		{			
            // In Unknown mode this block is tested first, so a name present in both blocks (color,
            // border, width) is handled here with its HTML meaning and returns before the CSS
            // block is reached; for example border then stores one numeric value instead of the
            // width/style/color shorthand.
            if (parseType == eParseType.Html40 || parseType == eParseType.Unknown)
            {
                // Only an exact "style" attribute name is routed here.
                if (name.CmpI("style") == 0)
                {
                    // The raw name and value are added to tag.Atts before the value is parsed, so
                    // the tag keeps the original attribute text next to whatever
                    // CssParseAttributeStyle derives from it.
                    HtmlAtt att = new HtmlAtt();
                    att.nameBC.Add(name); att.valueBC.Add(val);
                    tag.Atts.Add(att);
                    // The return value comes from CssParseAttributeStyle, which receives the whole
                    // attribute value together with the formatter.
                    return HtmlAtt.CssParseAttributeStyle(val, ref tag, ref ht);
                }
                else if (name.CmpI("class") == 0)
                {
                    // Same pattern as style: the raw attribute is recorded first, then the value
                    // is given to CssParseAttributeClass.
                    HtmlAtt att = new HtmlAtt();
                    att.nameBC.Add(name); att.valueBC.Add(val);
                    tag.Atts.Add(att);
                    return HtmlAtt.CssParseAttributeClass(val, ref tag, ref ht);
                }
                else if (name.CmpI("id") == 0)
                {
                    // id values are recorded the same way and passed to the same
                    // CssParseAttributeClass call used for class values.
                    HtmlAtt att = new HtmlAtt();
                    att.nameBC.Add(name); att.valueBC.Add(val);
                    tag.Atts.Add(att);
                    return HtmlAtt.CssParseAttributeClass(val, ref tag, ref ht);
                }
                else if (name.CmpI("align") == 0)
                {
                    // readValue is false in every HTML branch, so val must already hold the value;
                    // buf and ct are handed on but the simple parsers do not read them in that
                    // case.
                    return Css.CssParseAlignAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
                else if (name.CmpI("color") == 0)
                {
                    // The parsed color is registered through ht.colorCollection by CssFillColorAtt
                    // inside CssParseColorAtt.
                    return Css.CssParseColorAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType, ht.colorCollection);
                }
                else if (name.CmpI("border") == 0)
                {
                    // The HTML border attribute is a single numeric value; the numeric parse
                    // result decides whether the fix-up below runs.
                    bool result = Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                    if (result == true)
                    {
                        // Looks at the last entry of tag.Atts, with Count > 0 guarding the index
                        // on an empty list; if its value text is three bytes long and compares
                        // equal to all, the entry is changed into the numeric value 1.
                        if (tag.Atts.Count > 0 && tag.Atts[tag.Atts.Count - 1].valueBC.len == 3 && tag.Atts[tag.Atts.Count - 1].valueBC.CmpI("all") == 0)
                        {
                            tag.Atts[tag.Atts.Count - 1].valueFloat = 1;
                            tag.Atts[tag.Atts.Count - 1].valueType = eValueType.Numeric;
                        }
                        return true;
                    }
                    else
                        return false;                    
                }
                else if (name.CmpI("width") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
                else if (name.CmpI("size") == 0)
                {
                    // The HTML size attribute is parsed as a number first and then mapped to a
                    // point size through the table below.
                    bool result = Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                    if (result == true)
                    {
                        // The eight entries cover HTML size values 0 to 7; the range test below
                        // keeps the index inside this array.
                        float[] sizesHTML = { 5, 7, 9, 10, 12, 15, 20, 30 };
                        if (tag.Atts.Count > 0)
                        {
                            // The range test uses the float before truncation, so any value above
                            // -1 and below 8 becomes an index 0 to 7: size 3 maps to sizesHTML[3]
                            // = 10, 7.9 truncates to 7 and maps to 30, and -0.5 truncates to 0 and
                            // maps to 5. Anything outside the range, such as 8 or 12, is replaced
                            // by the formatter's default font size.
                            if (tag.Atts[tag.Atts.Count - 1].valueFloat > -1 && tag.Atts[tag.Atts.Count - 1].valueFloat < 8)
                            {
                                int num = (int)tag.Atts[tag.Atts.Count - 1].valueFloat;
                                tag.Atts[tag.Atts.Count - 1].valueFloat = sizesHTML[num];
                            }
                            else
                                tag.Atts[tag.Atts.Count - 1].valueFloat = ht.defTf.fontSize;
                        }
                        // Returns true even when tag.Atts is empty and no mapping took place.
                        return true;
                    }
                    else
                        return false;                    
                }
                else if (name.CmpI("bgcolor") == 0)
                {
                    // bgcolor and bordercolor share the color parser with color; the entry is
                    // named with the attribute's own name string.
                    return Css.CssParseColorAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType, ht.colorCollection);
                }
                else if (name.CmpI("bordercolor") == 0)
                {
                    return Css.CssParseColorAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType, ht.colorCollection);
                }
                else if (name.CmpI("cellpadding") == 0)
                {
                    // cellpadding, cellspacing, colspan, rowspan and start are plain numeric
                    // attributes parsed from val as given.
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
                else if (name.CmpI("cellspacing") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
                else if (name.CmpI("colspan") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
                else if (name.CmpI("dir") == 0)
                {
                    // The direction value is turned into an object by HF.DetectDir inside
                    // CssParseDirAtt.
                    return Css.CssParseDirAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
                else if (name.CmpI("face") == 0)
                {
                    // face takes the font-family path, which rejects some values and resolves the
                    // rest to a font number in ht.fontCollection.
                    return Css.CssParseByteClassSpacesAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType, ht.fontCollection);
                }
                else if (name.CmpI("rowspan") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
                else if (name.CmpI("rules") == 0)
                {
                    // rules is stored as a keyword; DetectCssStyle has no entry for it, so the
                    // entry keeps the name and value type that a new HtmlAtt starts with.
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
                else if (name.CmpI("start") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
                else if (name.CmpI("valign") == 0)
                {
                    // valign uses the same align parser as align, so its value also goes through
                    // HF.DetectAlign.
                    return Css.CssParseAlignAtt(name.ByteToString(), buf, ref ct, val, ref tag, false, parseType);
                }
            }
            // In Css mode only this block runs; in Unknown mode it is reached only for names the
            // HTML block did not match. Every branch here passes readValue true or reads its own
            // tokens, so the value is taken from buf at ct rather than from the incoming val.
            if (parseType == eParseType.Css || parseType == eParseType.Unknown)
            {
                if (name.CmpI("background-color") == 0)
                {
                    return Css.CssParseColorAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("background") == 0)
                {
                    // Only a color is taken from the background shorthand; CssParseBackgroundAtt
                    // skips the tokens before the first readable color.
                    return Css.CssParseBackgroundAtt(name.ByteToString(), buf, ref ct, val, ref tag, parseType, ht.colorCollection);
                }
                else if (name.CmpI("border-collapse") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("border") == 0)
                {
                    // Only the top side is parsed here; the block below copies the new
                    // entries to the right, bottom and left sides so all four sides end up equal.
                    int len3 = tag.Styles.Count;
                    // Passing border-top as the base name makes the generated entries
                    // border-top-width, border-top-style and border-top-color.
                    bool result = Css.CssParseThreeAtt_Width_Style_Color("border-top", buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                    if (result == true)
                    {
                        // Border is now set only for top side -> duplicate for other sides
                        int added = tag.Styles.Count - len3;
                        // A negative difference means tag.Styles ended up shorter than before the
                        // top parse; that is reported as failure before any copy is made.
                        if (added < 0)
                            return false;
                        // Three passes, one each for the right, bottom and left sides. For
                        // example, if the top parse appended six entries (three defaults and three
                        // parsed values), eighteen copies are appended after them.
                        string newStr = "";
                        for (int i = 0; i < 3; i++)
                        {
                            switch (i)
                            {
                                case 0: newStr = "-right-"; break;
                                case 1: newStr = "-bottom-"; break;
                                case 2: newStr = "-left-"; break;
                            }
                            // Walks the same top-side entries on every pass because the
                            // copies are appended after them, so len3 still points at the original
                            // top entries.
                            for (int j = len3; j < len3 + added; j++)
                            {
                                HtmlAtt att = new HtmlAtt();
                                att.Copy(tag.Styles[j]);
                                // The text name is converted as well, so border-top-color becomes
                                // border-right-color on the first pass.
                                att.nameBC.ReplaceOnce("-top-", newStr);
                                // The enum name is chosen from the source entry: style and color
                                // entries map to the matching side, and every other entry is
                                // treated as a width.
                                if (tag.Styles[j].name == HtmlAtt.CssHtmlAttName.border_top_style)
                                {
                                    switch (i)
                                    {
                                        case 0: att.name = HtmlAtt.CssHtmlAttName.border_right_style; break;
                                        case 1: att.name = HtmlAtt.CssHtmlAttName.border_bottom_style; break;
                                        case 2: att.name = HtmlAtt.CssHtmlAttName.border_left_style; break;
                                    }
                                }
                                else if (tag.Styles[j].name == HtmlAtt.CssHtmlAttName.border_top_color)
                                {
                                    switch (i)
                                    {
                                        case 0: att.name = HtmlAtt.CssHtmlAttName.border_right_color; break;
                                        case 1: att.name = HtmlAtt.CssHtmlAttName.border_bottom_color; break;
                                        case 2: att.name = HtmlAtt.CssHtmlAttName.border_left_color; break;
                                    }
                                }
                                else
                                {
                                    switch (i)
                                    {
                                        case 0: att.name = HtmlAtt.CssHtmlAttName.border_right_width; break;
                                        case 1: att.name = HtmlAtt.CssHtmlAttName.border_bottom_width; break;
                                        case 2: att.name = HtmlAtt.CssHtmlAttName.border_left_width; break;
                                    }
                                }
                                // Clearing nameBC after the rename leaves the copy identified only
                                // by the enum name set above.
                                att.nameBC.Clear();
                                tag.Styles.Add(att);
                            }
                        }
                    }
                    // result is true here whether or not any copies were made, for example when
                    // the top parse added nothing.
                    return result;
                }
                else if (name.CmpI("border-top") == 0)
                {
                    return Css.CssParseThreeAtt_Width_Style_Color(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("border-right") == 0)
                {
                    return Css.CssParseThreeAtt_Width_Style_Color(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("border-bottom") == 0)
                {
                    return Css.CssParseThreeAtt_Width_Style_Color(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("border-left") == 0)
                {
                    return Css.CssParseThreeAtt_Width_Style_Color(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("border-style") == 0)
                {
                    // One to four side values are expanded to exactly four; any other count means
                    // the first token was empty.
                    ArrayList valueAll = Css.CssReadOneValueAndReturnFourByteClass(buf, ref ct);
                    if (valueAll.Count != 4)
                        return false;
                    // Each side is stored with readValue false because its value came from the
                    // list; the results of these four calls are not checked, so the branch returns
                    // true once four values exist.
                    Css.CssParseByteClassAtt("border-top-style", buf, ref ct, (ByteClass)valueAll[0], ref tag, false, parseType);
                    Css.CssParseByteClassAtt("border-right-style", buf, ref ct, (ByteClass)valueAll[1], ref tag, false, parseType);
                    Css.CssParseByteClassAtt("border-bottom-style", buf, ref ct, (ByteClass)valueAll[2], ref tag, false, parseType);
                    Css.CssParseByteClassAtt("border-left-style", buf, ref ct, (ByteClass)valueAll[3], ref tag, false, parseType);
                    return true;
                }
                else if (name.CmpI("border-top-style") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("border-right-style") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("border-bottom-style") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("border-left-style") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("border-width") == 0)
                {
                    ArrayList valueAll = Css.CssReadOneValueAndReturnFourByteClass(buf, ref ct);
                    if (valueAll.Count != 4)
                        return false;
                    // Same four-way expansion as border-style, with each side stored through the
                    // numeric parser; a side value of auto drops only that side and does not
                    // change the return value.
                    Css.CssParseNumericAtt("border-top-width", buf, ref ct, (ByteClass)valueAll[0], ref tag, false, parseType);
                    Css.CssParseNumericAtt("border-right-width", buf, ref ct, (ByteClass)valueAll[1], ref tag, false, parseType);
                    Css.CssParseNumericAtt("border-bottom-width", buf, ref ct, (ByteClass)valueAll[2], ref tag, false, parseType);
                    Css.CssParseNumericAtt("border-left-width", buf, ref ct, (ByteClass)valueAll[3], ref tag, false, parseType);
                    return true;
                }
                else if (name.CmpI("border-top-width") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("border-right-width") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("border-bottom-width") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("border-left-width") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("border-color") == 0)
                {
                    ArrayList valueAll = Css.CssReadOneValueAndReturnFourByteClass(buf, ref ct);
                    if (valueAll.Count != 4)
                        return false;
                    // No side value can be empty here, since the list only holds tokens that were
                    // read with a non-zero length.
                    Css.CssParseColorAtt("border-top-color", buf, ref ct, (ByteClass)valueAll[0], ref tag, false, parseType, ht.colorCollection);
                    Css.CssParseColorAtt("border-right-color", buf, ref ct, (ByteClass)valueAll[1], ref tag, false, parseType, ht.colorCollection);
                    Css.CssParseColorAtt("border-bottom-color", buf, ref ct, (ByteClass)valueAll[2], ref tag, false, parseType, ht.colorCollection);
                    Css.CssParseColorAtt("border-left-color", buf, ref ct, (ByteClass)valueAll[3], ref tag, false, parseType, ht.colorCollection);
                    return true;
                }
                else if (name.CmpI("border-top-color") == 0)
                {
                    return Css.CssParseColorAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("border-right-color") == 0)
                {
                    return Css.CssParseColorAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("border-bottom-color") == 0)
                {
                    return Css.CssParseColorAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("border-left-color") == 0)
                {
                    return Css.CssParseColorAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("color") == 0)
                {
                    return Css.CssParseColorAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.colorCollection);
                }
                else if (name.CmpI("content") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("display") == 0)
                {
                    // val is refilled by the read inside CssParseByteClassAtt, so the check below
                    // inspects the value just read.
                    bool result = Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                    if (result == true)
                    {
                        // A value beginning with none at index 0 also hides the tag; any other
                        // display value leaves Visibility as it was.
                        if (val.IndexOfBegin("none") == 0)
                            tag.Visibility = eVisibility.Hidden;
                    }
                    return result;
                }
                else if (name.CmpI("direction") == 0)
                {
                    return Css.CssParseDirAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("float") == 0)
                {
                    // float is stored with the align parser, so its value goes through
                    // HF.DetectAlign like text-align.
                    return Css.CssParseAlignAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("font") == 0)
                {
                    // Passing font as the base name makes the parts font-size, font-family and
                    // font-weight.
                    return Css.CssParseFontAtt_Style_Variant_Weight_Size_Family(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.fontCollection);
                }
                else if (name.CmpI("font-size") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("font-family") == 0)
                {
                    return Css.CssParseByteClassSpacesAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType, ht.fontCollection);
                }
                else if (name.CmpI("font-weight") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("font-style") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("font-variant") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("height") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("line-height") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("list-style-type") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("margin") == 0)
                {
                    // A single value such as 10px fills all four margins; two values such as 5px
                    // 10px give top and bottom 5px and right and left 10px.
                    ArrayList valueAll = Css.CssReadOneValueAndReturnFourByteClass(buf, ref ct);
                    if (valueAll.Count != 4)
                        return false;
                    Css.CssParseNumericAtt("margin-top", buf, ref ct, (ByteClass)valueAll[0], ref tag, false, parseType);
                    Css.CssParseNumericAtt("margin-right", buf, ref ct, (ByteClass)valueAll[1], ref tag, false, parseType);
                    Css.CssParseNumericAtt("margin-bottom", buf, ref ct, (ByteClass)valueAll[2], ref tag, false, parseType);
                    Css.CssParseNumericAtt("margin-left", buf, ref ct, (ByteClass)valueAll[3], ref tag, false, parseType);
                    return true;
                }
                else if (name.CmpI("margin-top") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("margin-right") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("margin-bottom") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("margin-left") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("padding") == 0)
                {
                    ArrayList valueAll = Css.CssReadOneValueAndReturnFourByteClass(buf, ref ct);
                    if (valueAll.Count != 4)
                        return false;
                    // As with margin, auto on one side drops only that side, because the per-side
                    // results are ignored.
                    Css.CssParseNumericAtt("padding-top", buf, ref ct, (ByteClass)valueAll[0], ref tag, false, parseType);
                    Css.CssParseNumericAtt("padding-right", buf, ref ct, (ByteClass)valueAll[1], ref tag, false, parseType);
                    Css.CssParseNumericAtt("padding-bottom", buf, ref ct, (ByteClass)valueAll[2], ref tag, false, parseType);
                    Css.CssParseNumericAtt("padding-left", buf, ref ct, (ByteClass)valueAll[3], ref tag, false, parseType);
                    return true;
                }
                else if (name.CmpI("padding-top") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("padding-right") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("padding-bottom") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("padding-left") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("page-break-after") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("page-break-before") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("page-break-inside") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("text-align") == 0)
                {
                    return Css.CssParseAlignAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("text-decoration") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("text-indent") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("text-transform") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("visibility") == 0)
                {
                    // Stores visibility as a keyword and, on success, checks the freshly read val
                    // for the hidden state.
                    bool result = Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                    if (result == true)
                    {
                        // Only a value beginning with hidden hides the tag; visible or collapse
                        // leave Visibility untouched.
                        if (val.IndexOfBegin("hidden") == 0)
                            tag.Visibility = eVisibility.Hidden;
                    }
                    return result;
                }
                else if (name.CmpI("vertical-align") == 0)
                {
                    // vertical-align goes through the same align parser as horizontal alignment.
                    return Css.CssParseAlignAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("min-width") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("width") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("max-width") == 0)
                {
                    return Css.CssParseNumericAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
                else if (name.CmpI("white-space") == 0)
                {
                    return Css.CssParseByteClassAtt(name.ByteToString(), buf, ref ct, val, ref tag, true, parseType);
                }
            }
            // Unrecognized names and names outside the current mode land here and count as
            // success, so callers cannot tell them apart from handled ones by the return value.
            return true;
        }

        /// <summary>
        /// Compares nameBC against a fixed list of property names and, on a match, sets both the
        /// enum name and the value type and returns true. On no match it returns false and leaves
        /// name and valType as they were, which is what happens for align, valign, bgcolor, rules,
        /// border, margin and the other names absent from the list.
        /// </summary>
        public static bool DetectCssStyle(ByteClass nameBC, ref HtmlAtt.CssHtmlAttName name, ref eValueType valType)
        {
            // background and background-color both get the BgColor value type, while the per-side
            // border colors get Color; face maps to attFace with FontFamily, which is what sends
            // the face attribute through the font checks in CssParseByteClassSpacesAtt.
            if (nameBC.CmpI("background-color") == 0) { name = HtmlAtt.CssHtmlAttName.background_color; valType = eValueType.BgColor; }
            else if (nameBC.CmpI("background") == 0) { name = HtmlAtt.CssHtmlAttName.background; valType = eValueType.BgColor; }
            else if (nameBC.CmpI("border-style") == 0) { name = HtmlAtt.CssHtmlAttName.border_style; valType = eValueType.BorderType; }
            else if (nameBC.CmpI("border-collapse") == 0) { name = HtmlAtt.CssHtmlAttName.border_collapse; valType = eValueType.String; }
            else if (nameBC.CmpI("border-top-color") == 0) { name = HtmlAtt.CssHtmlAttName.border_top_color; valType = eValueType.Color; }
            else if (nameBC.CmpI("border-right-color") == 0) { name = HtmlAtt.CssHtmlAttName.border_right_color; valType = eValueType.Color; }
            else if (nameBC.CmpI("border-bottom-color") == 0) { name = HtmlAtt.CssHtmlAttName.border_bottom_color; valType = eValueType.Color; }
            else if (nameBC.CmpI("border-left-color") == 0) { name = HtmlAtt.CssHtmlAttName.border_left_color; valType = eValueType.Color; }
            else if (nameBC.CmpI("border-top-style") == 0) { name = HtmlAtt.CssHtmlAttName.border_top_style; valType = eValueType.BorderType; }
            else if (nameBC.CmpI("border-right-style") == 0) { name = HtmlAtt.CssHtmlAttName.border_right_style; valType = eValueType.BorderType; }
            else if (nameBC.CmpI("border-bottom-style") == 0) { name = HtmlAtt.CssHtmlAttName.border_bottom_style; valType = eValueType.BorderType; }
            else if (nameBC.CmpI("border-left-style") == 0) { name = HtmlAtt.CssHtmlAttName.border_left_style; valType = eValueType.BorderType; }
            else if (nameBC.CmpI("border-top-width") == 0) { name = HtmlAtt.CssHtmlAttName.border_top_width; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("border-right-width") == 0) { name = HtmlAtt.CssHtmlAttName.border_right_width; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("border-bottom-width") == 0) { name = HtmlAtt.CssHtmlAttName.border_bottom_width; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("border-left-width") == 0) { name = HtmlAtt.CssHtmlAttName.border_left_width; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("color") == 0) { name = HtmlAtt.CssHtmlAttName.color; valType = eValueType.Color; }
            else if (nameBC.CmpI("content") == 0) { name = HtmlAtt.CssHtmlAttName.content; valType = eValueType.String; }
            else if (nameBC.CmpI("display") == 0) { name = HtmlAtt.CssHtmlAttName.display; valType = eValueType.String; }
            else if (nameBC.CmpI("direction") == 0) { name = HtmlAtt.CssHtmlAttName.direction; valType = eValueType.String; }
            else if (nameBC.CmpI("face") == 0) { name = HtmlAtt.CssHtmlAttName.attFace; valType = eValueType.FontFamily; }
            else if (nameBC.CmpI("float") == 0) { name = HtmlAtt.CssHtmlAttName.floatCss; valType = eValueType.Align; }
            else if (nameBC.CmpI("font-size") == 0) { name = HtmlAtt.CssHtmlAttName.font_size; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("font-family") == 0) { name = HtmlAtt.CssHtmlAttName.font_family; valType = eValueType.FontFamily; }
            else if (nameBC.CmpI("font-weight") == 0) { name = HtmlAtt.CssHtmlAttName.font_weight; valType = eValueType.String; }
            else if (nameBC.CmpI("font-style") == 0) { name = HtmlAtt.CssHtmlAttName.font_style; valType = eValueType.String; }
            else if (nameBC.CmpI("font-variant") == 0) { name = HtmlAtt.CssHtmlAttName.font_variant; valType = eValueType.String; }
            else if (nameBC.CmpI("height") == 0) { name = HtmlAtt.CssHtmlAttName.height; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("line-height") == 0) { name = HtmlAtt.CssHtmlAttName.line_height; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("list-style-type") == 0) { name = HtmlAtt.CssHtmlAttName.list_style_type; valType = eValueType.String; }
            else if (nameBC.CmpI("margin-top") == 0) { name = HtmlAtt.CssHtmlAttName.margin_top; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("margin-right") == 0) { name = HtmlAtt.CssHtmlAttName.margin_right; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("margin-bottom") == 0) { name = HtmlAtt.CssHtmlAttName.margin_bottom; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("margin-left") == 0) { name = HtmlAtt.CssHtmlAttName.margin_left; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("padding") == 0) { name = HtmlAtt.CssHtmlAttName.padding; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("padding-top") == 0) { name = HtmlAtt.CssHtmlAttName.padding_top; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("padding-right") == 0) { name = HtmlAtt.CssHtmlAttName.padding_right; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("padding-bottom") == 0) { name = HtmlAtt.CssHtmlAttName.padding_bottom; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("padding-left") == 0) { name = HtmlAtt.CssHtmlAttName.padding_left; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("page-break-after") == 0) { name = HtmlAtt.CssHtmlAttName.page_break_after; valType = eValueType.String; }
            else if (nameBC.CmpI("page-break-before") == 0) { name = HtmlAtt.CssHtmlAttName.page_break_before; valType = eValueType.String; }
            else if (nameBC.CmpI("page-break-inside") == 0) { name = HtmlAtt.CssHtmlAttName.page_break_inside; valType = eValueType.String; }
            else if (nameBC.CmpI("size") == 0) { name = HtmlAtt.CssHtmlAttName.size; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("text-align") == 0) { name = HtmlAtt.CssHtmlAttName.text_align; valType = eValueType.Align; }
            else if (nameBC.CmpI("text-decoration") == 0) { name = HtmlAtt.CssHtmlAttName.text_decoration; valType = eValueType.String; }
            else if (nameBC.CmpI("text-indent") == 0) { name = HtmlAtt.CssHtmlAttName.text_indent; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("text-transform") == 0) { name = HtmlAtt.CssHtmlAttName.text_transform; valType = eValueType.String; }
            else if (nameBC.CmpI("vertical-align") == 0) { name = HtmlAtt.CssHtmlAttName.vertical_align; valType = eValueType.Align; }
            else if (nameBC.CmpI("min-width") == 0) { name = HtmlAtt.CssHtmlAttName.min_width; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("width") == 0) { name = HtmlAtt.CssHtmlAttName.width; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("max-width") == 0) { name = HtmlAtt.CssHtmlAttName.max_width; valType = eValueType.Numeric; }
            else if (nameBC.CmpI("white-space") == 0) { name = HtmlAtt.CssHtmlAttName.white_space; valType = eValueType.String; }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Returns false without creating an entry when the value is empty or auto; otherwise
        /// CssFillNumericAtt converts val and places the entry on the tag. The name string decides
        /// which property the number belongs to.
        /// </summary>
        public static bool CssParseNumericAtt(string name, ByteClass buf, ref int ct, ByteClass val, ref HtmlTag tag, bool readValue, eParseType parseType)
        {
            //value is read outside
            if (readValue)
            {
                // Reads the next token into val from buf at ct, with buf.len as the end bound, and
                // moves ct on so the following read gets the next token.
                HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
            }
            if (val.len == 0)
                return false;
            // auto is rejected, so for example width: auto adds no width entry and the
            // CssParseStyle branch returns false.
            if (val.CmpI("auto") == 0)
                return false;
            // The new HtmlAtt is handed to CssFillNumericAtt together with the tag, which does the
            // conversion and storage.
            HtmlAtt att = new HtmlAtt();
            att.CssFillNumericAtt(name, ref tag, val, parseType);
            return true;
        }

        /// <summary>
        /// Stores the value text unchanged as a keyword entry; the enum name and value type come
        /// from DetectCssStyle, and an empty value returns false.
        /// </summary>
        public static bool CssParseByteClassAtt(string name, ByteClass buf, ref int ct, ByteClass val, ref HtmlTag tag, bool readValue, eParseType parseType)
        {
            //value is read outside
            if (readValue)
            {
                HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
            }
            if (val.len == 0)
                return false;
            HtmlAtt att = new HtmlAtt();
            att.nameBC.Add(name);
            DetectCssStyle(att.nameBC, ref att.name, ref att.valueType);
            att.valueBC.Add(val);
            // Only Css mode writes to tag.Styles; Html40 and Unknown both write to tag.Atts. The
            // align, direction and font-family parsers follow the same rule.
            if (parseType == eParseType.Css)
                tag.Styles.Add(att);
            else
                tag.Atts.Add(att);
            return true;
        }

        /// <summary>
        /// Works like CssParseByteClassAtt but reads with read_value_CSS and a true flag instead of
        /// the _tolower reader, and for font-family entries also resolves a font number.
        /// </summary>
        public static bool CssParseByteClassSpacesAtt(string name, ByteClass buf, ref int ct, ByteClass val, ref HtmlTag tag, bool readValue, eParseType parseType, RtfFontCollection font_list)
        {
            //value is read outside
            if (readValue)
            {
                // This reader call differs from the others in the class by its extra true
                // argument.
                HF.read_value_CSS(buf, ref ct, buf.len, val, -1111, true);
            }
            if (val.len == 0)
                return false;
            HtmlAtt att = new HtmlAtt();
            att.nameBC.Add(name);
            DetectCssStyle(att.nameBC, ref att.name, ref att.valueType);
            // The font checks apply only when DetectCssStyle gives FontFamily, which covers
            // font-family and face. After PrepareFontName, a value longer than one byte that does
            // not start with a letter is rejected, and so is inherit; a single-byte value skips
            // the letter test.
            if (att.valueType == eValueType.FontFamily)
            {
                // Remove unnecessary quotes
                HF.PrepareFontName(val);
                // Check simple case: font-family: samsung
                if (val.len > 1 && !Char.IsLetter((char)val.b[0]))
                    return false;
                // inherit
                if (val.CmpI("inherit") == 0)
                    return false;
                // The font number is kept in valueFloat; HF.GetFontNumFromTable looks the name up
                // in font_list.
                att.valueFloat = HF.GetFontNumFromTable(val.ByteToString(), font_list);
            }
            // Entries whose value type is not FontFamily skip the checks above and store the text
            // as read.
            att.valueBC.Add(val);
            if (parseType == eParseType.Css)
                tag.Styles.Add(att);
            else
                tag.Atts.Add(att);
            return true;
        }

        /// <summary>
        /// Stores the value text plus the result of HF.DetectAlign in valueObj, so later code can
        /// use the detected alignment without reparsing; an empty value returns false.
        /// </summary>
        public static bool CssParseAlignAtt(string name, ByteClass buf, ref int ct, ByteClass val, ref HtmlTag tag, bool readValue, eParseType parseType)
        {
            //value is read outside
            if (readValue)
            {
                HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
            }
            if (val.len == 0)
                return false;
            HtmlAtt att = new HtmlAtt();
            att.nameBC.Add(name);
            DetectCssStyle(att.nameBC, ref att.name, ref att.valueType);
            att.valueBC.Add(val);
            // DetectAlign works on valueBC, the copy of val just added to the entry.
            att.valueObj = HF.DetectAlign(att.valueBC);
            if (parseType == eParseType.Css)
                tag.Styles.Add(att);
            else
                tag.Atts.Add(att);
            return true;
        }

        /// <summary>
        /// Same shape as CssParseAlignAtt, with HF.DetectDir filling valueObj instead of the
        /// alignment detector.
        /// </summary>
        public static bool CssParseDirAtt(string name, ByteClass buf, ref int ct, ByteClass val, ref HtmlTag tag, bool readValue, eParseType parseType)
        {
            //value is read outside
            if (readValue)
                HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
            if (val.len == 0)
                return false;
            HtmlAtt att = new HtmlAtt();
            att.nameBC.Add(name);
            DetectCssStyle(att.nameBC, ref att.name, ref att.valueType);
            att.valueBC.Add(val);
            att.valueObj = HF.DetectDir(att.valueBC);
            if (parseType == eParseType.Css)
                tag.Styles.Add(att);
            else
                tag.Atts.Add(att);
            return true;
        }

        /// <summary>
        /// Reads with the color reader rather than the general one, then lets CssFillColorAtt build
        /// and place the entry using color_list; only an empty value is rejected here.
        /// </summary>
        public static bool CssParseColorAtt(string name, ByteClass buf, ref int ct, ByteClass val, ref HtmlTag tag, bool readValue, eParseType parseType, UniqueCollection color_list)
        {
            //value is read outside
            if (readValue)
            {
                HF.ReadColorValueCssTolower(buf, ref ct, buf.len, val, -1111);
            }
            if (val.len == 0)
                return false;
            HtmlAtt att = new HtmlAtt();
            att.CssFillColorAtt(name, ref tag, val, parseType, color_list);
            return true;
        }

        /// <summary>
        /// Parses a border-side shorthand whose width, style and color tokens may come in any
        /// order, writing entries named name-width, name-style and name-color. It returns false
        /// only when the first token is empty; after that the three defaults are always written and
        /// it returns true even if later tokens are missing.
        /// </summary>
        public static bool CssParseThreeAtt_Width_Style_Color(string name, ByteClass buf, ref int ct, ByteClass val, ref HtmlTag tag, bool readValue, eParseType parseType, UniqueCollection color_list)
        {
            //border: medium none; border: 3px none; border: none; border: thin solid; border: thin solid red; border: thick solid; border: 0px solid red;
            // border: 5px solid #A6585E;

            // but border: 3px none (disappear total border), border: 3px solid, border: 3px solid red

            //value is read outside
            eValueType type = eValueType.NullString;
            if (readValue)
            {
                HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
            }
            // CssGetValType classifies the first token and may rewrite it in place: thin, medium
            // and thick become 1px, 3px and 5px before being stored.
            type = Css.CssGetValType(val);
            if (type == eValueType.NullString)
                return false;
            // Default setting
            Css.CssParseNumericAtt((name + "-width").ToLower(), buf, ref ct, new ByteClass("1px"), ref tag, false, parseType);		//set default 1px
            // Together with the width default just above, the defaults come first so that a side
            // given only some tokens still has all three parts; the parsed values are appended
            // after them.
            Css.CssParseByteClassAtt((name + "-style").ToLower(), buf, ref ct, new ByteClass("none"), ref tag, false, parseType);	//set defaut none
            Css.CssParseColorAtt((name + "-color").ToLower(), buf, ref ct, new ByteClass("black"), ref tag, false, parseType, color_list);		//set defaut black

            // <width> <style> <color> || <width> <color> <style> || <color> <width> <style> || <color> <style> <width> || <style> <width> <color> || <style> <color> <width>
            if (type == eValueType.Numeric)
            {
                // For a width, a style and a color in that order, such as 5px solid #A6585E, the
                // width is stored here, the next token is read and classified as a border style,
                // and the color call reads the third token itself.
                CssParseNumericAtt((name + "-width").ToLower(), buf, ref ct, val, ref tag, false, parseType);
                HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
                type = Css.CssGetValType(val);
                // With only a width, such as border: 3px, the style and color stay at the defaults
                // none and black.
                if (type == eValueType.NullString)
                    return true;
                if (type == eValueType.BorderType)
                {
                    Css.CssParseByteClassAtt((name + "-style").ToLower(), buf, ref ct, val, ref tag, false, parseType);
                    // The color call has readValue true, so it reads the third token from buf.
                    Css.CssParseColorAtt((name + "-color").ToLower(), buf, ref ct, val, ref tag, true, parseType, color_list);
                }
                else
                {
                    // A second token that is neither numeric nor a border style is taken as the
                    // color, and the style is then read from the third token.
                    Css.CssParseColorAtt((name + "-color").ToLower(), buf, ref ct, val, ref tag, false, parseType, color_list);
                    Css.CssParseByteClassAtt((name + "-style").ToLower(), buf, ref ct, val, ref tag, true, parseType);
                }
            }
            else if (type == eValueType.BorderType)
            {
                // A first token classified as a border style is stored, and the second token
                // decides whether width or color comes next.
                Css.CssParseByteClassAtt((name + "-style").ToLower(), buf, ref ct, val, ref tag, false, parseType);
                HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
                type = Css.CssGetValType(val);
                if (type == eValueType.NullString)
                    return true;
                if (type == eValueType.Numeric)
                {
                    Css.CssParseNumericAtt((name + "-width").ToLower(), buf, ref ct, val, ref tag, false, parseType);
                    // After a style and a width, the color is read from the third token.
                    Css.CssParseColorAtt((name + "-color").ToLower(), buf, ref ct, val, ref tag, true, parseType, color_list);
                }
                else
                {
                    // A non-numeric second token becomes the color and the width is read from the
                    // next token.
                    Css.CssParseColorAtt((name + "-color").ToLower(), buf, ref ct, val, ref tag, false, parseType, color_list);
                    Css.CssParseNumericAtt((name + "-width").ToLower(), buf, ref ct, val, ref tag, true, parseType);
                }
            }
            else
            {
                // A first token classified as String is treated as the color. When ct is larger
                // than the token length, ct is moved back by that length and the token is read
                // again with the color reader; otherwise the token already in val is used.
                if (ct - val.len > 0)
                {
                    ct = ct - val.len;
                    Css.CssParseColorAtt((name + "-color").ToLower(), buf, ref ct, val, ref tag, true, parseType, color_list);
                }
                else
                    Css.CssParseColorAtt((name + "-color").ToLower(), buf, ref ct, val, ref tag, false, parseType, color_list);
                // The token after the color picks the branch: a numeric token becomes the width
                // and the style is read next, anything else becomes the style and the width is
                // read next.
                HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
                type = Css.CssGetValType(val);
                if (type == eValueType.NullString)
                    return true;
                if (type == eValueType.Numeric)
                {
                    Css.CssParseNumericAtt((name + "-width").ToLower(), buf, ref ct, val, ref tag, false, parseType);
                    Css.CssParseByteClassAtt((name + "-style").ToLower(), buf, ref ct, val, ref tag, true, parseType);
                }
                else
                {
                    Css.CssParseByteClassAtt((name + "-style").ToLower(), buf, ref ct, val, ref tag, false, parseType);
                    Css.CssParseNumericAtt((name + "-width").ToLower(), buf, ref ct, val, ref tag, true, parseType);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads tokens with the color reader until HF.read_color accepts one, then stores that
        /// color as background-color; tokens before it are skipped. If the tokens run out first,
        /// the empty read returns false and nothing is stored.
        /// </summary>
        public static bool CssParseBackgroundAtt(string name, ByteClass buf, ref int ct, ByteClass val, ref HtmlTag tag, eParseType parseType, UniqueCollection color_list)
        {
            // example: #999 url(image.gif) ...so ignore other tokens
            // background __ #c0c0c0 __ 

            ByteClass color = new ByteClass();
            bool read = false;
            int l = 0;
            do
            {
                // Each pass consumes one token from buf, so the loop ends either at a readable
                // color or at the end of the value.
                HF.ReadColorValueCssTolower(buf, ref ct, buf.len, val, -1111);
                if (val.len == 0)
                    return false;
                // l is reset for each token, so every read starts at the beginning of the token.
                l = 0;
                read = HF.read_color(val, ref l, val.len, color);
            }
            while (read == false);


            HtmlAtt att = new HtmlAtt();
            // The entry is named background-color regardless of the name argument, and it holds
            // the color produced by read_color rather than the raw token.
            att.CssFillColorAtt("background-color", ref tag, color, parseType, color_list);
            return true;
        }

        /// <summary>
        /// Walks every token of the font shorthand, classifying each with CssGetFontValType and
        /// storing only sizes, families and weights as name-size, name-family and name-weight
        /// entries; style, variant, normal and inherit tokens are consumed without creating
        /// entries. It returns false only when the first token is empty.
        /// </summary>
        public static bool CssParseFontAtt_Style_Variant_Weight_Size_Family(string name, ByteClass buf, ref int ct, ByteClass val, ref HtmlTag tag, bool readValue, eParseType parseType, RtfFontCollection font_list)
        {
            // description was used from http://htmlbook.ru/css/font-family
            // <'font-style'> || <'font-variant'> || <'font-weight'>? <'font-size'>[/<'line-height'>]? <'font-family'>

            //value is read outside
            eValueType type = eValueType.NullString;
            if (readValue)
            {
                // This reader takes only buf, ct and val, unlike the other reads in this class.
                HF.ReadValueCSSTolower(buf, ref ct, val);
            }
            type = Css.CssGetFontValType(val);
            if (type == eValueType.NullString)
                return false;
            // Each pass ends by reading the next token, so the loop stops at the first empty read;
            // bold 12pt arial, with 12pt converting to a number of at most 99, gives a weight, a
            // size and a family entry in that order.
            while (type != eValueType.NullString)
            {
                // Parts are stored with readValue false since val already holds the token; their
                // results are not checked, so a family rejected by CssParseByteClassSpacesAtt adds
                // nothing and the loop continues.
                if (type == eValueType.FontSize)
                    Css.CssParseNumericAtt((name + "-size").ToLower(), buf, ref ct, val, ref tag, false, parseType);
                else if (type == eValueType.FontFamily)
                    Css.CssParseByteClassSpacesAtt((name + "-family").ToLower(), buf, ref ct, val, ref tag, false, parseType, font_list);
                else if (type == eValueType.FontWeight)
                    Css.CssParseByteClassAtt((name + "-weight").ToLower(), buf, ref ct, val, ref tag, false, parseType);
                HF.ReadValueCSSTolower(buf, ref ct, val);
                type = Css.CssGetFontValType(val);
            }
            return true;
        }

        /// <summary>
        /// Reads up to four tokens and expands them to top, right, bottom, left using the CSS side
        /// rules; returns an empty list when the first token is empty. Only four tokens are read,
        /// and anything after them stays in buf beyond ct.
        /// </summary>
        public static ArrayList CssReadOneValueAndReturnFourByteClass(ByteClass buf, ref int ct)
        {
            //top right bottom left
            ArrayList al = new ArrayList();
            ByteClass val = new ByteClass();
            ByteClass valTop = new ByteClass(), valRight = new ByteClass(), valBottom = new ByteClass(), valLeft = new ByteClass();
            HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
            if (val.len != 0)
                valTop.Add(val);
            else
                return al;
            HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
            if (val.len != 0)
                valRight.Add(val);
            else
            {
                // One value: the same valTop object fills all four slots, so a change made through
                // one slot is seen in the others.
                al.Add(valTop); al.Add(valTop); al.Add(valTop); al.Add(valTop);
                return al;
            }
            HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
            if (val.len != 0)
                valBottom.Add(val);
            else
            {
                // Two values: top and bottom take the first, right and left the second, so 5px
                // 10px gives 5px, 10px, 5px, 10px.
                al.Add(valTop); al.Add(valRight); al.Add(valTop); al.Add(valRight);
                return al;
            }
            HF.read_value_CSS_tolower(buf, ref ct, buf.len, val, -1111);
            if (val.len != 0)
                valLeft.Add(val);
            else
            {
                // Three values: left repeats right, so 1px 2px 3px gives 1px, 2px, 3px, 2px.
                al.Add(valTop); al.Add(valRight); al.Add(valBottom);
                al.Add(valRight);
                return al;
            }
            // Four values are kept in the order read.
            al.Add(valTop); al.Add(valRight); al.Add(valBottom);
            al.Add(valLeft);
            return al;
        }

        /// <summary>
        /// Classifies a border shorthand token as Numeric, BorderType or String, or NullString when
        /// empty. A token counts as numeric only by its first byte, so 0 or 2em is numeric while
        /// .5em or -1px falls through to the word tests.
        /// </summary>
        public static eValueType CssGetValType(ByteClass val)
        {
            if (val.len > 0)
            {
                if (val.b[0] >= '0' && val.b[0] <= '9')
                    return eValueType.Numeric;
                else
                {
                    // thin, medium and thick are rewritten in the caller's val to 1px, 3px and
                    // 5px, so the entry stored afterwards holds the pixel form. Words that
                    // HtmlCell.TableParseBorder recognizes are border styles; every other word,
                    // including color names, comes back as String.
                    if (val.CmpI("thin") == 0)
                    {
                        val.Clear();
                        val.Add("1px");
                        return eValueType.Numeric;
                    }
                    else if (val.CmpI("medium") == 0)
                    {
                        val.Clear();
                        val.Add("3px");
                        return eValueType.Numeric;
                    }
                    else if (val.CmpI("thick") == 0)
                    {
                        val.Clear();
                        val.Add("5px");
                        return eValueType.Numeric;
                    }
                    else if (HtmlCell.TableParseBorder(val) != eBorderType.Unknown)
                        return eValueType.BorderType;
                    else
                        return eValueType.String;
                }
            }
            else if (val.len == 0)
                return eValueType.NullString;
            // Only reached when len is negative; every other length returns above.
            return eValueType.String;
        }

        /// <summary>
        /// Classifies a font shorthand token. A token starting with a digit is a weight when
        /// HF.ToFloat gives more than 99 and a size otherwise, so 700 is a weight while 99 is a
        /// size. Keywords map to style, variant, weight or size, a token in which IndexOfBeginI
        /// finds % is a size, and any other word is taken as a font family.
        /// </summary>
        public static eValueType CssGetFontValType(ByteClass val)
        {
            if (val.len > 0)
            {
                if (val.b[0] >= '0' && val.b[0] <= '9')
                {
                    if (HF.ToFloat(val) > 99)
                        return eValueType.FontWeight;
                    else
                        return eValueType.FontSize;
                }
                else
                {													 // normal,inherit,font-style
                    // normal and inherit get their own combined type, which the walk in
                    // CssParseFontAtt_Style_Variant_Weight_Size_Family consumes without storing.
                    if (val.CmpI("normal") == 0) return eValueType.FontStyleVariantWeight;//normal,inherit,font-style
                    else if (val.CmpI("inherit") == 0) return eValueType.FontStyleVariantWeight;//normal,inherit,font-style
                    else if (val.CmpI("italic") == 0) return eValueType.FontStyle;
                    else if (val.CmpI("oblique") == 0) return eValueType.FontStyle;
                    else if (val.CmpI("small-caps") == 0) return eValueType.FontVariant;
                    else if (val.CmpI("bold") == 0) return eValueType.FontWeight;
                    else if (val.CmpI("bolder") == 0) return eValueType.FontWeight;
                    else if (val.CmpI("lighter") == 0) return eValueType.FontWeight;
                    else if (val.CmpI("xx-small") == 0) return eValueType.FontSize;			//xx-small		8pt
                    else if (val.CmpI("x-small") == 0) return eValueType.FontSize;			//x-small		9pt
                    else if (val.CmpI("small") == 0) return eValueType.FontSize;			//small			10pt
                    else if (val.CmpI("medium") == 0) return eValueType.FontSize;			//medium		12pt
                    else if (val.CmpI("large") == 0) return eValueType.FontSize;			//large			14pt
                    else if (val.CmpI("x-large") == 0) return eValueType.FontSize;			//x-large		18pt
                    else if (val.CmpI("xx-large") == 0) return eValueType.FontSize;			//xx-large		24pt
                    else if (val.CmpI("smaller") == 0) return eValueType.FontSize;
                    else if (val.CmpI("larger") == 0) return eValueType.FontSize;
                    else if (val.IndexOfBeginI("%") >= 0) return eValueType.FontSize;
                    else
                        return eValueType.FontFamily;
                }
            }
            else if (val.len == 0)
                return eValueType.NullString;
            // Only reached when len is negative; every other length returns above.
            return eValueType.String;
        }


    }
}
