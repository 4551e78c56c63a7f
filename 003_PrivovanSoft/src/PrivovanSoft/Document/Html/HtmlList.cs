/*
 * Holds the state of one HTML list (ul or ol) during conversion and builds the marker text for
 * each item. FillFromTag sets Type, SubType, Start and Content from the tag's name, its type and
 * start attributes, and its list-style-type and content styles, with later sources overriding
 * earlier ones. A CSS content marker that reads as a bullet or as an "N."-style number is turned
 * back into an ordinary list style. MakeOLsymbol then combines SubType, Start and LiNumber to
 * write one item's marker into a ByteClass. Level must be set before FillFromTag, because the
 * default bullet of an unordered list depends on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PrivovanSoft.Document.Html
{
    class HtmlList
    {
        #region Variables & constructors

        private string content;

        /// <summary>
        /// The numbering of numerated list.
        /// </summary>
        public int LiNumber { get; set; }

        /// <summary>
        /// The level of list.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// The type of list: ol or ul
        /// </summary>
        public eTagName Type { get; set; }

        /// <summary>
        /// The subtype of list: Disc, Circle, Square, Decimal, a,b,c and etc.
        /// </summary>
        public ListStyleType SubType { get; set; }

        /// <summary>
        /// Start value is usually used  for numerative lists (ol).
        /// </summary>
        public int? Start { get; set; }

        /// <summary>
        /// The format of the text: size, font, other.
        /// </summary>
        public TextFormat Format { get; set; }

        /// <summary>
        /// True if the list symbol is got from a CSS marker. False if the list is from the HTML structure.
        /// </summary>
        public bool DetectedFromMarker { get; set; }

        /// <summary>
        /// Defaults describe a level-1 unordered disc list counted from 1. Because Start is 1,
        /// MakeOLsymbol adds Start - 1 = 0 to the item number until a start attribute or a marker
        /// changes Start.
        /// </summary>
        internal HtmlList()
        {
            LiNumber = 0;
            Start = 1;
            Level = 1;
            Type = eTagName.ul;
            SubType = ListStyleType.UlDisc;
            Content = null;
            this.FontNumber = null;
            this.Format = new TextFormat();
            this.DetectedFromMarker = false;
        }

        /// <summary>
        /// Holds the RTF-converted text of a CSS content marker. It stays null when the tag has no
        /// content style, and FillFromTag sets it back to null when the marker is recognised as a
        /// standard bullet or number.
        /// </summary>
        internal string Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// Set only while a content marker is being read, from the tag's font-family style; its
        /// value is that style's valueFloat truncated to int.
        /// </summary>
        internal int? FontNumber { get; set; }

        #endregion

        #region Modify parent's function

        /// <summary>
        /// Update this List from <param name="t">HTML Tag </param>
        /// </summary>
        public void FillFromTag(HtmlTag t)
        {
            // The default SubType follows from the tag name and the current Level: ol gives
            // decimal; ul gives disc at level 1, circle at level 2 and square at level 3 or
            // deeper. For example, a ul with Level 3 starts as square before its attributes and
            // styles are checked.
            Type = t.Name;
            if (Type == eTagName.ol)
            {
                SubType = ListStyleType.OlDecimal;
            }
            else
            {
                if (Level == 1)
                    SubType = ListStyleType.UlDisc;
                else if (Level == 2)
                    SubType = ListStyleType.UlCircle;
                else
                    SubType = ListStyleType.UlSquare;
            }

            // Each lookup returns the last matching entry, or null when the tag lacks it. A null
            // source leaves SubType and Start unchanged.
            HtmlAtt at = t.Attribute(HtmlAtt.CssHtmlAttName.attType);
            HtmlAtt css = t.Style(HtmlAtt.CssHtmlAttName.list_style_type);
            HtmlAtt at_start = t.Attribute(HtmlAtt.CssHtmlAttName.attStart);
            HtmlAtt css_content = t.Style(HtmlAtt.CssHtmlAttName.content);

            if (Type == eTagName.ul)
            {
                // The type attribute is read first and the list-style-type style second, so the
                // style wins when both are present. A value that matches none of the names leaves
                // the previous SubType in place.
                if (at != null)
                {
                    if (at.valueBC.CmpI("none") == 0)
                        SubType = ListStyleType.None;
                    else if (at.valueBC.CmpI("disc") == 0)
                        SubType = ListStyleType.UlDisc;
                    else if (at.valueBC.CmpI("circle") == 0)
                        SubType = ListStyleType.UlCircle;
                    else if (at.valueBC.CmpI("square") == 0)
                        SubType = ListStyleType.UlSquare;
                }
                if (css != null)
                {
                    if (css.valueBC.CmpI("none") == 0)
                        SubType = ListStyleType.None;
                    else if (css.valueBC.CmpI("disc") == 0)
                        SubType = ListStyleType.UlDisc;
                    else if (css.valueBC.CmpI("circle") == 0)
                        SubType = ListStyleType.UlCircle;
                    else if (css.valueBC.CmpI("square") == 0)
                        SubType = ListStyleType.UlSquare;
                    else if (css.valueBC.CmpI("inherit") == 0)
                        SubType = ListStyleType.Inherit;
                }
            }
            else if (Type == eTagName.ol)
            {
                if (at != null)
                {
                    // These comparisons use Cmp, not CmpI, because case carries meaning here: "i"
                    // selects lower roman while "I" selects upper roman, and "a" and "A" differ
                    // the same way.
                    if (at.valueBC.Cmp("i") == 0)
                        SubType = ListStyleType.OlLowerRoman;
                    else if (at.valueBC.Cmp("I") == 0)
                        SubType = ListStyleType.OlUpperRoman;
                    else if (at.valueBC.Cmp("a") == 0)
                        SubType = ListStyleType.OlLowerAlpha;
                    else if (at.valueBC.Cmp("A") == 0)
                        SubType = ListStyleType.OlUpperAlpha;
                    else if (at.valueBC.Cmp("1") == 0)
                        SubType = ListStyleType.OlDecimal;
                }

                // The CSS names are matched without regard to case and override whatever the type
                // attribute chose.
                if (css != null)
                {
                    if (css.valueBC.CmpI("none") == 0)
                        SubType = ListStyleType.None;
                    else if (css.valueBC.CmpI("armenian") == 0)
                        SubType = ListStyleType.OlArmenian;
                    else if (css.valueBC.CmpI("decimal") == 0)
                        SubType = ListStyleType.OlDecimal;
                    else if (css.valueBC.CmpI("decimal-leading-zero") == 0)
                        SubType = ListStyleType.OlDecimalLeadingZero;
                    else if (css.valueBC.CmpI("georgian") == 0)
                        SubType = ListStyleType.OlGeorgian;
                    else if (css.valueBC.CmpI("lower-alpha") == 0)
                        SubType = ListStyleType.OlLowerAlpha;
                    else if (css.valueBC.CmpI("lower-greek") == 0)
                        SubType = ListStyleType.OlLowerGreek;
                    else if (css.valueBC.CmpI("lower-latin") == 0)
                        SubType = ListStyleType.OlLowerLatin;
                    else if (css.valueBC.CmpI("lower-roman") == 0)
                        SubType = ListStyleType.OlLowerRoman;
                    else if (css.valueBC.CmpI("upper-alpha") == 0)
                        SubType = ListStyleType.OlUpperAlpha;
                    else if (css.valueBC.CmpI("upper-latin") == 0)
                        SubType = ListStyleType.OlUpperLatin;
                    else if (css.valueBC.CmpI("upper-roman") == 0)
                        SubType = ListStyleType.OlUpperRoman;
                    else if (css.valueBC.CmpI("inherit") == 0)
                        SubType = ListStyleType.Inherit;
                }

                // Only ordered lists take a start attribute. The float is truncated by the int
                // cast, so a stored 3.7 becomes Start 3.
                if (at_start != null)
                    Start = (int)at_start.valueFloat;
            }

            // A content style applies to both list types. Its RTF form is stored first and kept
            // only if the marker below is not recognised.
            if (css_content != null)
            {
                //li::marker { content: "\2022\00a0\00a0\00a0"; font-size: 8pt; color: orange; }
                Content = HF.HexToRtf(css_content.valueBC);

                //if list symbol will be taken \2022 from \"\\2022\\00a0\\00a0\\00a0\"
                //we have to find information about it's font from the parent element.
                HtmlAtt font_family = t.Style(HtmlAtt.CssHtmlAttName.font_family);
                if (font_family != null)
                {
                    FontNumber = (int)font_family.valueFloat;
                }

                // The marker is decoded to plain characters so it can be classified.
                string list_symbol = HF.HexToString(css_content.valueBC);
                ListStyleType markerPredicted = ListStyleType.CssMarker;

                StringBuilder sb = new StringBuilder();
                // Characters with a code of 32 or lower are dropped, so a marker padded with
                // ordinary spaces or control characters is classified by its visible characters
                // alone.
                foreach (var c in list_symbol)
                {
                    //Exclude all non-printable symbols.
                    if (c > 32)
                    {
                        sb.Append(c);
                    }
                }
                list_symbol = sb.ToString();

                // Number read from the marker; 0 means no number was found, and in that case Start
                // is left unchanged.
                int delta_list_numeration = 0;

                // A single visible character is compared against fixed character codes for disc,
                // the letter 'o' for circle, and other codes for square. Any other single
                // character keeps the CssMarker result, so the marker is not recognised.
                if (list_symbol.Length == 1)
                {
                    if (list_symbol[0] == (char)183 || list_symbol[0] == (char)61623 || list_symbol[0] == (char)149)
                        markerPredicted = ListStyleType.UlDisc;
                    else if (list_symbol[0] == 'o')
                        markerPredicted = ListStyleType.UlCircle;
                    else if (list_symbol[0] == (char)167 || list_symbol[0] == (char)61607)
                        markerPredicted = ListStyleType.UlSquare;
                }
                else if (list_symbol.Length > 1 && list_symbol.EndsWith("."))
                {
                    //Convert "Iv." (Roman) to the number.

                    RomanConverter roman = new RomanConverter();
                    // All trailing dots are removed, and a decimal parse is tried first: "12."
                    // gives num_part "12", Start 12 and OlDecimal. A failed TryParse writes 0 to
                    // delta_list_numeration before the roman and letter checks run.
                    string num_part = list_symbol.TrimEnd(new char[] { '.' });
                    if (Int32.TryParse(num_part, out delta_list_numeration))
                    {
                        markerPredicted = ListStyleType.OlDecimal;
                    }
                    else if (num_part.Length>0)
                    {
                        // The roman test runs before the single-letter test, so any num_part that
                        // IsRoman accepts becomes a roman style. Its case is taken from the first
                        // character.
                        if (roman.IsRoman(num_part))
                        {
                            delta_list_numeration = roman.ConvertRomanNumeralToInt(num_part);

                            if (Char.IsLower(num_part[0]))
                            {
                                markerPredicted = ListStyleType.OlLowerRoman;
                            }
                            else
                            {
                                markerPredicted = ListStyleType.OlUpperRoman;
                            }
                        }
                        else if (Char.IsLetter(list_symbol[0]) && Char.IsLower(list_symbol[0]))
                        {
                            markerPredicted = ListStyleType.OlLowerAlpha;
                            // The letter's position is found by char arithmetic: "c." gives 99 -
                            // 97 + 1 = 3. Only the first character counts, so "ab." gives 1.
                            delta_list_numeration = (int)list_symbol[0] - 97 + 1;
                        }
                        else if (Char.IsLetter(list_symbol[0]) && Char.IsUpper(list_symbol[0]))
                        {
                            markerPredicted = ListStyleType.OlUpperAlpha;
                            delta_list_numeration = (int)list_symbol[0] - 65 + 1;
                        }
                    }
                }
              

                // Only a recognised marker changes the list. SubType takes the predicted style,
                // Start takes a nonzero number read from the marker, and Content is cleared so the
                // item symbol is produced from SubType. An unrecognised marker keeps its RTF
                // Content and the earlier SubType.
                if (markerPredicted != ListStyleType.CssMarker )
                {
                    SubType = markerPredicted;
                    if (delta_list_numeration != 0)
                    {                    
                        Start = delta_list_numeration;
                    }
                    Content = null;
                    DetectedFromMarker = true;
                }
            }
        }

        /// <summary>
        /// Clears strOLsymbol, writes one item's marker into it, and returns the number the marker
        /// shows. The base number is LiNumber, or attrValue's number when attrValue is given and
        /// the list did not come from a marker; it is then shifted by Start - 1. Example: LiNumber
        /// 3 with Start 5 gives 7, written as "7", "g" or "VII" depending on SubType.
        /// </summary>
        public int MakeOLsymbol(ByteClass strOLsymbol, HtmlAtt attrValue, bool IsDetectedFromMarker)
        {
            strOLsymbol.Clear();
            int num = LiNumber;
            // For a marker-detected list, attrValue is ignored, because Start already holds the
            // number taken from the marker.
            if (attrValue != null && IsDetectedFromMarker == false)
                num = (int)attrValue.valueFloat;
            if (Start != null)
                num += Start.Value - 1;
            if (SubType == ListStyleType.OlDecimal)
            {
                strOLsymbol.Add(string.Format("{0:D}", num));
            }
            else if (SubType == ListStyleType.OlDecimalLeadingZero)
            {
                // D2 pads to at least two digits: 7 becomes "07", while 123 stays "123".
                strOLsymbol.Add(string.Format("{0:D2}", num));
            }
            else if (SubType == ListStyleType.OlLowerAlpha || SubType == ListStyleType.OlLowerLatin)
            {
                // Numbers outside 1..26 fall back to 1, which produces "a". The fallback value is
                // also what the method returns, so 27 yields "a" and returns 1.
                if (num < 1 || num > 26)
                    num = 1;
                strOLsymbol.Add((byte)('a' + num - 1));
            }
            else if (SubType == ListStyleType.OlUpperAlpha || SubType == ListStyleType.OlUpperLatin)
            {
                if (num < 1 || num > 26)
                    num = 1;
                strOLsymbol.Add((byte)('A' + num - 1));
            }
            else if (SubType == ListStyleType.OlLowerRoman)
            {
                // The table covers 1..20 only. Any other number is written as "i", and the method
                // returns 1.
                if (num < 1 || num > 20)
                    num = 1;
                switch (num)
                {
                    case 1:
                        strOLsymbol.Add("i");
                        break;
                    case 2:
                        strOLsymbol.Add("ii");
                        break;
                    case 3:
                        strOLsymbol.Add("iii");
                        break;
                    case 4:
                        strOLsymbol.Add("iv");
                        break;
                    case 5:
                        strOLsymbol.Add("v");
                        break;
                    case 6:
                        strOLsymbol.Add("vi");
                        break;
                    case 7:
                        strOLsymbol.Add("vii");
                        break;
                    case 8:
                        strOLsymbol.Add("viii");
                        break;
                    case 9:
                        strOLsymbol.Add("ix");
                        break;
                    case 10:
                        strOLsymbol.Add("x");
                        break;
                    case 11:
                        strOLsymbol.Add("xi");
                        break;
                    case 12:
                        strOLsymbol.Add("xii");
                        break;
                    case 13:
                        strOLsymbol.Add("xiii");
                        break;
                    case 14:
                        strOLsymbol.Add("xiv");
                        break;
                    case 15:
                        strOLsymbol.Add("xv");
                        break;
                    case 16:
                        strOLsymbol.Add("xvi");
                        break;
                    case 17:
                        strOLsymbol.Add("xvii");
                        break;
                    case 18:
                        strOLsymbol.Add("xviii");
                        break;
                    case 19:
                        strOLsymbol.Add("xix");
                        break;
                    case 20:
                        strOLsymbol.Add("xx");
                        break;
                }
            }
            else if (SubType == ListStyleType.OlUpperRoman)
            {
                if (num < 1 || num > 20)
                    num = 1;
                switch (num)
                {
                    case 1:
                        strOLsymbol.Add("I");
                        break;
                    case 2:
                        strOLsymbol.Add("II");
                        break;
                    case 3:
                        strOLsymbol.Add("III");
                        break;
                    case 4:
                        strOLsymbol.Add("IV");
                        break;
                    case 5:
                        strOLsymbol.Add("V");
                        break;
                    case 6:
                        strOLsymbol.Add("VI");
                        break;
                    case 7:
                        strOLsymbol.Add("VII");
                        break;
                    case 8:
                        strOLsymbol.Add("VIII");
                        break;
                    case 9:
                        strOLsymbol.Add("IX");
                        break;
                    case 10:
                        strOLsymbol.Add("X");
                        break;
                    case 11:
                        strOLsymbol.Add("XI");
                        break;
                    case 12:
                        strOLsymbol.Add("XII");
                        break;
                    case 13:
                        strOLsymbol.Add("XIII");
                        break;
                    case 14:
                        strOLsymbol.Add("XIV");
                        break;
                    case 15:
                        strOLsymbol.Add("XV");
                        break;
                    case 16:
                        strOLsymbol.Add("XVI");
                        break;
                    case 17:
                        strOLsymbol.Add("XVII");
                        break;
                    case 18:
                        strOLsymbol.Add("XVIII");
                        break;
                    case 19:
                        strOLsymbol.Add("XIX");
                        break;
                    case 20:
                        strOLsymbol.Add("XX");
                        break;
                }
            }
            else
            {
                // Every remaining SubType, including the bullets, Armenian, Georgian, Greek,
                // Inherit, Default and CssMarker, is written as a plain decimal. None writes
                // nothing but still returns num.
                if(SubType != ListStyleType.None)
                    strOLsymbol.Add(num.ToString());
            }
            return num;
        }

       #endregion

        /// <summary>
        /// CssMarker serves FillFromTag as the "marker not recognised" result. Inherit is set only
        /// when a list-style-type style says inherit.
        /// </summary>
        internal enum ListStyleType
        {
            Default,
            None,
            UlDisc,
            UlSquare,
            UlCircle,
            OlLowerRoman,
            OlUpperRoman,
            OlLowerAlpha,
            OlUpperAlpha,
            OlArmenian,
            OlDecimal,
            OlDecimalLeadingZero,
            OlGeorgian,
            OlLowerLatin,
            OlUpperLatin,
            OlLowerGreek,
            Inherit,
            CssMarker
        }
    }
}
