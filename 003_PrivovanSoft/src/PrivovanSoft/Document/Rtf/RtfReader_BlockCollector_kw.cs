using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PrivovanSoft.Utils;

namespace PrivovanSoft.Document.Rtf
{
    partial class RtfReader
    {
        partial class BlockCollector
        {
            /// posnegx -- Negative Horizontal Position
            static void kw_posnegx(BlockCollector bc, int? p)
            {
                // Stores the negated parameter in the same _posx field used for horizontal
                // position, so \posnegx720 gives -720; with no parameter the result is 0.
                bc.Reader.GS.ParagraphState._posx = -(p ?? 0);
            }

            /// posxc -- Horizontal Position Center
            static void kw_posxc(BlockCollector bc, int? p)
            {
                // Sets only the alignment kind _hpt; the numeric _posx is left as it was. The five
                // posx* handlers share _hpt, so the last one in the group wins.
                bc.Reader.GS.ParagraphState._hpt = HorizontalPositionType.Center;
            }

            /// posxi -- Horizontal Position Inside
            static void kw_posxi(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._hpt = HorizontalPositionType.Inside;
            }

            /// posxo -- Horizontal Position Outside
            static void kw_posxo(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._hpt = HorizontalPositionType.Outside;
            }

            /// posxr -- Horizontal Position Right
            static void kw_posxr(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._hpt = HorizontalPositionType.Right;
            }

            /// posxl -- Horizontal Position Left
            static void kw_posxl(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._hpt = HorizontalPositionType.Left;
            }

            /// pvmrg -- Vertical Position Relative To Margin
            static void kw_pvmrg(BlockCollector bc, int? p)
            {
                // pvmrg, pvpg and pvpara all overwrite the single anchor field _vpa, so only the
                // last of them in a group takes effect.
                bc.Reader.GS.ParagraphState._vpa = VerticalPositionAnchor.Margin;
            }

            /// pvpg -- Vertical Position Relative To Page
            static void kw_pvpg(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._vpa = VerticalPositionAnchor.Page;
            }

            /// pvpara -- Vertical Position Relative To Paragraph
            static void kw_pvpara(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._vpa = VerticalPositionAnchor.Paragraph;
            }

            /// posy -- Vertical Position
            static void kw_posy(BlockCollector bc, int? p)
            {
                // With no parameter _posy becomes 0. posy and posnegy share _posy, and the later
                // word in the group overrides the earlier one.
                bc.Reader.GS.ParagraphState._posy = (p ?? 0);
            }

            /// posnegy -- Negative Vertical Position
            static void kw_posnegy(BlockCollector bc, int? p)
            {
                // Negates the parameter, so \posnegy360 stores -360.
                bc.Reader.GS.ParagraphState._posy = -(p ?? 0);
            }

            /// posyt -- Vertical Position Top
            static void kw_posyt(BlockCollector bc, int? p)
            {
                // The five posy* alignment handlers share _vpt and ignore their parameter.
                bc.Reader.GS.ParagraphState._vpt = VerticalPositionType.Top;
            }

            /// posyc -- Vertical Position Center
            static void kw_posyc(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._vpt = VerticalPositionType.Center;
            }

            /// posyb -- Vertical Position Bottom
            static void kw_posyb(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._vpt = VerticalPositionType.Bottom;
            }

            /// posyin -- Vertical Position Inside
            static void kw_posyin(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._vpt = VerticalPositionType.Inside;
            }

            /// posyout -- Vertical Position Outside
            static void kw_posyout(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._vpt = VerticalPositionType.Outside;
            }

            /// dfrmtxtx -- Horizontal Distance From Text
            static void kw_dfrmtxtx(BlockCollector bc, int? p)
            {
                // The distance is stored exactly as given, with no unit conversion; a missing
                // parameter stores 0.
                bc.Reader.GS.ParagraphState._dfrmtxtx = (p ?? 0);
            }

            /// dfrmtxty -- Vertical Distance From Text
            static void kw_dfrmtxty(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._dfrmtxty = (p ?? 0);
            }

            /// <summary>
            /// Unlike most numeric handlers here, a missing parameter defaults to 1 rather than 0.
            /// </summary>
            static void kw_dropcapli(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._dropcapli = (p ?? 1);
            }

            static void kw_dropcapt(BlockCollector bc, int? p)
            {
                // Only 1 and 2 are recognised. Any other value, including a missing parameter
                // (treated as 0), leaves _dropcapt unchanged.
                switch (p ?? 0)
                {
                    case 1:
                        bc.Reader.GS.ParagraphState._dropcapt = DropCapPosition.Normal;
                        break;
                    case 2:
                        bc.Reader.GS.ParagraphState._dropcapt = DropCapPosition.Margin;
                        break;
                }
            }

            /// cs -- Character Style Identifier
            static void kw_cs(BlockCollector bc, int? p)
            {
                // Always records the identifier in the group's Style state, with _style set to 1
                // and _id set to the parameter, or 0 when it is absent. This happens even if no
                // style with that id exists.
                var state = bc.Reader.GS;
                state.Style._style = 1;
                state.Style._id = (p ?? 0);
                Style style;
                // The character style is set only when the styles table holds the id and that
                // entry is a CharacterStyle. An unknown id, or an id that names another kind of
                // style, sets CharacterState.Style to null and so drops any character style set
                // earlier in the group.
                if (bc.Reader._styles.TryGetValue(p ?? 0, out style))
                {
                    if (style is CharacterStyle)
                        state.CharacterState.Style = style as CharacterStyle;
                    else
                        state.CharacterState.Style = null;
                }
                else
                    state.CharacterState.Style = null;
            }

            /// caps -- Caps
            static void kw_caps(BlockCollector bc, int? p)
            {
                // Toggle pattern used by the formatting flags below: no parameter or 1 turns the
                // flag on, and any other value turns it off, both 0 and, for example, 2.
                bc.Reader.GS.CharacterData.AllCaps = (p ?? 1) == 1;
            }

            /// scaps -- Small Caps
            static void kw_scaps(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.SmallCaps = (p ?? 1) == 1;
            }

            /// chshdng -- Character Shading
            static void kw_chshdng(BlockCollector bc, int? p)
            {
                // Stores the raw shading value. kw_chcfpat divides it by 10000, so \chshdng has to
                // appear before \chcfpat in the group to affect the color.
                bc.Reader.GS.CharacterState._chshdng = ((p ?? 0));
            }

            /// chcfpat -- Character Shading Foreground Color
            static void kw_chcfpat(BlockCollector bc, int? p)
            {
                // Shading is turned into a fraction clamped to [0, 1]. For example, _chshdng 2500
                // gives k = 0.25, and the color brightness is scaled by 0.75. With no shading set,
                // k = 0 and the color is unchanged. Values of 10000 or more give k = 1 and factor
                // 0, and negative values clamp to k = 0.
                var k = Math.Max(0d, Math.Min((bc.Reader.GS.CharacterState._chshdng ?? 0) / 10000d, 1d));
                // Writes the same BackgroundColor as \chcbpat and \cb, so whichever of these three
                // words comes last decides the background.
                bc.Reader.GS.CharacterData.BackgroundColor = ColorUtils.ModifyBrightness(bc.Reader.GetColor(p ?? 0), 1d - k);
            }

            /// cbpat -- Color Background Pattern
            static void kw_chcbpat(BlockCollector bc, int? p)
            {
                // The color table index defaults to 0 when the parameter is missing. \cb below
                // does exactly the same thing.
                bc.Reader.GS.CharacterData.BackgroundColor = bc.Reader.GetColor(p ?? 0);
            }

            /// cb -- Color Background Word
            static void kw_cb(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.BackgroundColor = bc.Reader.GetColor(p ?? 0);
            }

            /// cf -- Color Foreground
            static void kw_cf(BlockCollector bc, int? p)
            {
                // Resolves the parameter through the reader's color table; a missing parameter
                // looks up index 0.
                bc.Reader.GS.CharacterData.FontColor = bc.Reader.GetColor(p ?? 0);
            }

            /// b -- Bold
            static void kw_b(BlockCollector bc, int? p)
            {
                // Same toggle pattern: \b and \b1 turn bold on, while \b0 or any other number
                // turns it off.
                bc.Reader.GS.CharacterData.Bold = (p ?? 1) == 1;
            }

            /// striked -- Word Double Strikethrough
            static void kw_striked(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.DoubleStrikethrough = (p ?? 1) == 1;
            }

            /// strike -- Strikethrough On
            static void kw_strike(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.Strikethrough = (p ?? 1) == 1;
            }

            /// v -- Hidden Text
            static void kw_v(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.Hidden = (p ?? 1) == 1;
            }

            /// <summary>
            /// Uses the same color-table lookup as \cf, storing the result as the highlight color;
            /// a missing parameter looks up index 0.
            /// </summary>
            static void kw_highlight(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.HighlightColor = bc.Reader.GetColor(p ?? 0);
            }

            /// i -- Italic
            static void kw_i(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.Italic = (p ?? 1) == 1;
            }

            /// kerning -- Kerning
            static void kw_kerning(BlockCollector bc, int? p)
            {
                // The parameter is taken as half-points, halved, and clamped to [0, 1638]. So
                // \kerning24 gives 12, a missing parameter gives 0, and \kerning5000 gives 1638.
                bc.Reader.GS.CharacterData.Kerning = Math.Max(0, Math.Min(1638, (p ?? 0) / 2.0));
            }

            /// up -- Up
            static void kw_up(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.Position = (p ?? 0) / 2.0;
            }

            /// dn -- Down
            static void kw_dn(BlockCollector bc, int? p)
            {
                // Halved and negated, so \dn6 gives a Position of -3.0.
                bc.Reader.GS.CharacterData.Position = -(p ?? 0) / 2.0;
            }

            /// charscalex -- Character Scaling
            static void kw_charscalex(BlockCollector bc, int? p)
            {
                // A missing parameter means 100. The value is stored without clamping.
                bc.Reader.GS.CharacterData.Scaling = p ?? 100;
            }

            /// fs -- Font Size
            static void kw_fs(BlockCollector bc, int? p)
            {
                // Half-points are halved with a floor of 1, so \fs24 gives 12. A missing
                // parameter, 0, 1 or a negative value all give 1.
                bc.Reader.GS.CharacterData.Size = Math.Max(1, (p ?? 0) / 2.0);
            }

            /// <summary>
            /// Selects a font from the font table by number and applies it according to the current
            /// character run (_chrun). The number is kept in _f even when it is not in the table.
            /// </summary>
            static void kw_f(BlockCollector bc, int? p)
            {
                var state = bc.Reader.GS;
                state.CharacterState._f = (p ?? 0);

                Font ascii, complex;
                // An unknown font number falls back to two reader defaults, one for ASCII and one
                // for complex script. A found font is used for the complex-script name as well.
                if (!bc.Reader._fontTable.TryGetValue(p ?? 0, out ascii))
                {
                    ascii = bc.Reader._defaultASCIIFont;
                    complex = bc.Reader._defaultComplexScriptFont;
                }
                else
                {
                    complex = ascii;
                }
                // The font hint is cleared on every \f, so an East Asian hint set by an earlier
                // \dbch\f does not stay on fonts chosen later.
                state.CharacterData.FontHint = null;
                switch (state.CharacterState._chrun ?? 0)
                {
                    // After \loch, only the ASCII name and the low code page change.
                    case 1:
                        state.CharacterData.FontNameASCII = ascii.Name;
                        state.CharacterState._lochcpg = ascii.CodePage;
                        break;
                    // After \hich, only the High ANSI name and the high code page change.
                    case 2:
                        state.CharacterData.FontNameHighANSI = ascii.Name;
                        state.CharacterState._hichcpg = ascii.CodePage;
                        break;
                    // After \dbch, the East Asian name and double-byte code page change, and the
                    // hint marks the run as East Asian.
                    case 3:
                        state.CharacterData.FontNameEastAsian = ascii.Name;
                        state.CharacterData.FontHint = FontHint.EastAsian;
                        state.CharacterState._dbchcpg = ascii.CodePage;
                        break;
                    // With _chrun null (after \ltrch or \rtlch, or never set) or any value other
                    // than 1, 2 or 3, the font applies to all four script slots. The
                    // complex-script slot takes the complex fallback when the number was unknown.
                    default:
                        state.CharacterData.FontNameASCII = ascii.Name;
                        state.CharacterData.FontNameHighANSI = ascii.Name;
                        state.CharacterData.FontNameComplexScript = complex.Name;
                        state.CharacterData.FontNameEastAsian = ascii.Name;
                        // Chained assignment gives all three code-page fields the font's code
                        // page.
                        state.CharacterState._lochcpg =
                            state.CharacterState._hichcpg =
                            state.CharacterState._dbchcpg = ascii.CodePage;
                        break;
                }
            }

            /// <summary>
            /// Associated font: looked up like \f, but it changes fields only when _chrun is 1, 2
            /// or 3. With _chrun null, \af has no effect. Unlike \f, it never touches _f, FontHint
            /// or the complex-script name.
            /// </summary>
            static void kw_af(BlockCollector bc, int? p)
            {
                Font f;
                // An unknown font number falls back to the default ASCII font only.
                if (!bc.Reader._fontTable.TryGetValue(p ?? 0, out f))
                    f = bc.Reader._defaultASCIIFont;
                var state = bc.Reader.GS;
                switch (state.CharacterState._chrun ?? 0)
                {
                    case 1:
                        state.CharacterData.FontNameASCII = f.Name;
                        state.CharacterState._lochcpg = f.CodePage;
                        break;
                    case 2:
                        state.CharacterData.FontNameHighANSI = f.Name;
                        state.CharacterState._hichcpg = f.CodePage;
                        break;
                    case 3:
                        state.CharacterData.FontNameEastAsian = f.Name;
                        state.CharacterState._dbchcpg = f.CodePage;
                        break;
                }
            }

            /// <summary>
            /// Has effect only while the font table is the current destination. The charset number
            /// is mapped through _charset2codepage, and charsets with no entry leave _cpg
            /// unchanged.
            /// </summary>
            static void kw_fcharset(BlockCollector bc, int? p)
            {
                if (!(bc.Reader.GS.Destination is dest_fonttbl)) return;
                int cpg;
                if (_charset2codepage.TryGetValue(p ?? 0, out cpg))
                    bc.Reader.GS.CharacterState._cpg = cpg;
            }

            static void kw_cpg(BlockCollector bc, int? p)
            {
                // Also limited to the font table. It writes the same _cpg as \fcharset, so
                // whichever comes later in the font entry wins; a missing parameter stores 0.
                if (!(bc.Reader.GS.Destination is dest_fonttbl)) return;
                bc.Reader.GS.CharacterState._cpg = p ?? 0;
            }

            /// lang -- Language
            static void kw_lang(BlockCollector bc, int? p)
            {
                CultureInfo ci;
                // The parameter is used as a key into the reader's culture map. An unmatched key
                // sets the language to an empty string, which clears any language set earlier in
                // the group.
                if (bc.Reader._cultures.TryGetValue(p ?? 0, out ci))
                    bc.Reader.GS.CharacterData.Language = ci.Name;
                else
                    bc.Reader.GS.CharacterData.Language = String.Empty;
            }

            /// outl -- Outline Font
            static void kw_outl(BlockCollector bc, int? p)
            {
                // Same toggle pattern as \b.
                bc.Reader.GS.CharacterData.Outline = (p ?? 1) == 1;
            }

            /// expndtw -- Expanded Character Spacing
            static void kw_expndtw(BlockCollector bc, int? p)
            {
                // The parameter is in twips and converted to points; at 20 twips per point,
                // \expndtw20 gives 1.0.
                bc.Reader.GS.CharacterData.Spacing = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            /// expnd -- Expanded Character Spacing
            static void kw_expnd(BlockCollector bc, int? p)
            {
                // The parameter is in quarter-points, so \expnd4 gives 1.0. It shares Spacing with
                // \expndtw, and the later word wins.
                bc.Reader.GS.CharacterData.Spacing = (p ?? 0) / 4.0;
            }

            /// sub -- Subscript
            static void kw_sub(BlockCollector bc, int? p)
            {
                // Ignores the parameter and leaves Superscript as it was, so \super followed by
                // \sub sets both flags. Only \nosupersub clears them.
                bc.Reader.GS.CharacterData.Subscript = true;
            }

            /// super -- Superscript
            static void kw_super(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.Superscript = true;
            }

            /// nosupersub -- No super/subscript
            static void kw_nosupersub(BlockCollector bc, int? p)
            {
                // Clears both flags together, the only handler here that turns either one off.
                bc.Reader.GS.CharacterData.Superscript = false;
                bc.Reader.GS.CharacterData.Subscript = false;
            }

            /// ulc -- Underline Color
            static void kw_ulc(BlockCollector bc, int? p)
            {
                // Color table lookup; a missing parameter looks up index 0.
                bc.Reader.GS.CharacterData.UnderlineColor = bc.Reader.GetColor(p ?? 0);
            }

            /// ul -- Underline On
            static void kw_ul(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = (p ?? 1) == 1 ? UnderlineType.Single : UnderlineType.None;
            }

            /// uld -- Underline Dotted
            static void kw_uld(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Dotted;
            }

            /// uldash -- Underline Dashed
            static void kw_uldash(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Dashed;
            }

            /// uldashd -- Underline Dash Dotted
            static void kw_uldashd(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.DotDash;
            }

            /// uldashdd -- Underline Dash Dot Dotted
            static void kw_uldashdd(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.DotDotDash;
            }

            /// uldb -- Underline Double
            static void kw_uldb(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Double;
            }

            /// ulhwave -- Underline Heavy Wave
            static void kw_ulhwave(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Wave;
            }

            /// ulldash -- Underline Long Dash
            static void kw_ulldash(BlockCollector bc, int? p)
            {
                // Long dash maps to the plain Dashed style.
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Dashed;
            }

            /// ulnone -- No Underline
            static void kw_ulnone(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.None;
            }

            /// ulth -- Underline Thick
            static void kw_ulth(BlockCollector bc, int? p)
            {
                // The thick variants map to their ordinary counterparts (Single, Dotted, Dashed,
                // DotDash, DotDotDash), so thickness is not kept.
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Single;
            }

            /// ulthd -- Underline Thick Dotted
            static void kw_ulthd(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Dotted;
            }

            /// ulthdash -- Underline Thick Dashed
            static void kw_ulthdash(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Dashed;
            }

            /// ulthdashd -- Underline Thick Dash Dotted
            static void kw_ulthdashd(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.DotDash;
            }

            /// ulthdashdd -- Underline Thick Dash Dot Dotted
            static void kw_ulthdashdd(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.DotDotDash;
            }

            /// ulthldash -- Underline Thick Long Dash
            static void kw_ulthldash(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Dashed;
            }

            /// ululdbwave -- Underline Double Heavy Wave
            static void kw_ululdbwave(BlockCollector bc, int? p)
            {
                // Double heavy wave maps to DoubleWave.
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.DoubleWave;
            }

            /// ulw -- Underline Words Only
            static void kw_ulw(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.UnderlineNonSpaceCharactersOnly;
            }

            /// ulwave -- Underline Wave
            static void kw_ulwave(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterData.UnderlineStyle = UnderlineType.Wave;
            }

            /// uc -- Unicode Bytes Skipped
            static void kw_uc(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterState._uc = p ?? 0;
            }

            /// u -- Unicode Character
            static void kw_u(BlockCollector bc, int? p)
            {
                int ch = p ?? 0;
                if (ch < 0)
                    ch += 65536;  //After adding the 65 536 we will get exactly the code of the sign. 
                var state = bc.Reader.GS;
                // skip RTF data for non-unicode readers
                for (int i = (state.CharacterState._uc ?? 1); i > 0; --i)
                {
                    // Each fallback character consumed is one Char token, which is dropped. The
                    // first token of any other kind ends the skip and is pushed back, so a
                    // following control word or group brace is still handled normally.
                    if (bc.Reader._tokenizer.GetNextToken() != Token.Char)
                    {
                        bc.Reader._tokenizer.PushBack();
                        break;
                    }
                }
                // The text is routed by the current character run: double-byte text gets its own
                // run formatting, and everything else goes through NewRun.
                switch (bc.Reader.GS.CharacterState._chrun ?? 0)
                {
                    case 3:
                        // East Asian text must not be inline with Latin text
                        var eastASianCD = state.CharacterData.Clone();
                        eastASianCD.FontNameASCII = eastASianCD.FontNameEastAsian;
                        eastASianCD.FontNameHighANSI = eastASianCD.FontNameEastAsian;
                        var run = bc._inlines.LastOrDefault() as Run;
                        if (run != null && run.CharacterFormat.Style == state.CharacterState.Style && run.CharacterFormat.GetDirectData().Equals(eastASianCD))
                            run.AddText(new[] { (char)ch }, false, true);
                        else
                        {
                            // Otherwise a new run is built with its own CharacterFormat carrying
                            // the cloned data and the current character style, and it is added to
                            // the collector's inlines.
                            run = new Run(bc.Reader._document);
                            run.AddText(new[] { (char)ch }, true, true);
                            var c = new CharacterFormat();
                            c.SetDirectData(eastASianCD);
                            c.Style = state.CharacterState.Style;
                            run.CharacterFormat = c;
                            bc._inlines.Add(run);
                        }
                        break;
                    default:
                        // For all other run kinds, including null, the character is passed to
                        // NewRun.
                        bc.NewRun(new[] { (char)ch });
                        break;
                }
            }

            /// loch -- Loch Character Set
            static void kw_loch(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterState._chrun = 1;
            }

            /// hich -- Hich Character Set
            static void kw_hich(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterState._chrun = 2;
            }

            /// dbch -- Dbch Character Set
            static void kw_dbch(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterState._chrun = 3;
            }

            /// ltrch -- Left To Right Character
            static void kw_ltrch(BlockCollector bc, int? p)
            {
                // Resetting _chrun to null makes a following \f apply to every script slot again.
                bc.Reader.GS.CharacterState._chrun = null;
                bc.Reader.GS.CharacterData.RightToLeft = false;
            }

            /// rtlch -- Right To Left Character
            static void kw_rtlch(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterState._chrun = null;
                bc.Reader.GS.CharacterData.RightToLeft = true;
            }

            /// fcs -- Complex Script Formatting
            static void kw_fcs(BlockCollector bc, int? p)
            {
                // Stored raw, with no lookup.
                bc.Reader.GS.CharacterState._fcs = p ?? 0;
            }

            #region 17.3.2.2 Data Destinations

            /// fonttbl -- Font Table
            static void kw_fonttbl(BlockCollector bc, int? p)
            {
                // Each data-destination handler creates the matching dest_ object for the reader
                // and hands it to SetDestination. The \fcharset and \cpg handlers above check for
                // dest_fonttbl.
                bc.SetDestination(new dest_fonttbl(bc.Reader));
            }

            /// falt -- Font Alternate Name
            static void kw_falt(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_falt(bc.Reader));
            }

            /// colortbl -- Color Table
            static void kw_colortbl(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_colortbl(bc.Reader));
            }

            /// defchp -- Default Character Properties
            static void kw_defchp(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_defchp(bc.Reader));
            }

            /// defpap -- Default Paragraph Properties
            static void kw_defpap(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_defpap(bc.Reader));
            }

            /// stylesheet -- Associated Stylesheet
            static void kw_stylesheet(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_stylesheet(bc.Reader));
                // After switching to the stylesheet, the group's four font names are reset to the
                // reader defaults. Styles defined inside therefore start from the default fonts
                // rather than the fonts active before the stylesheet group.
                bc.Reader.GS.CharacterData.FontNameASCII = bc.Reader._defaultASCIIFont.Name;
                bc.Reader.GS.CharacterData.FontNameComplexScript = bc.Reader._defaultComplexScriptFont.Name;
                bc.Reader.GS.CharacterData.FontNameEastAsian = bc.Reader._defaultEastAsianFont.Name;
                bc.Reader.GS.CharacterData.FontNameHighANSI = bc.Reader._defaultHighANSIFont.Name;
            }

            /// info -- Document Information
            static void kw_info(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_info(bc.Reader));
            }

            /// title -- Title
            static void kw_title(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_title(bc.Reader));
            }

            /// subject -- Subject
            static void kw_subject(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_subject(bc.Reader));
            }

            /// author -- Author
            static void kw_author(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_author(bc.Reader));
            }

            /// manager -- Manager
            static void kw_manager(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_manager(bc.Reader));
            }

            /// company -- Company
            static void kw_company(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_company(bc.Reader));
            }

            /// operator -- Operator
            static void kw_operator(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_operator(bc.Reader));
            }

            /// category -- Category
            static void kw_category(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_category(bc.Reader));
            }

            /// keywords -- Keywords in Document
            static void kw_keywords(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_keywords(bc.Reader));
            }

            /// comment -- Document Comments
            static void kw_comment(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_comment(bc.Reader));
            }

            /// doccomm -- Common Document Comments
            static void kw_doccomm(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_doccomm(bc.Reader));
            }

            /// hlinkbase -- Hyperlink Base
            static void kw_hlinkbase(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_hlinkbase(bc.Reader));
            }

            /// creatim -- Date Created Field
            static void kw_creatim(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_creatim(bc.Reader));
            }

            /// revtim -- Time of Last Revision Field
            static void kw_revtim(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_revtim(bc.Reader));
            }

            /// printim -- Time Last Printed Field
            static void kw_printim(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_printim(bc.Reader));
            }

            /// buptim -- Time of Last Backup Field
            static void kw_buptim(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_buptim(bc.Reader));
            }

            /// userprops -- Custom Properties
            static void kw_userprops(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_userprops(bc.Reader));
            }

            /// propname -- Custom Property Name
            static void kw_propname(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_propname(bc.Reader));
            }

            /// staticval -- Static Value of Document Property
            static void kw_staticval(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_staticval(bc.Reader));
            }

            /// listtable -- List Table
            static void kw_listtable(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_listtable(bc.Reader));
            }

            /// list -- List Entry
            static void kw_list(BlockCollector bc, int? p)
            {
                bc.Reader.GS.CharacterState._uc = 1;
                bc.Reader.GS.CharacterState.Style = null;    // new style for list
                bc.Reader.GS.CharacterData = new CharacterFormatData();
                bc.SetDestination(new dest_list(bc.Reader));
            }

            /// listlevel -- List Level Entry
            static void kw_listlevel(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_listlevel(bc.Reader));
            }

            /// leveltext -- List Level Text
            static void kw_leveltext(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_leveltext(bc.Reader));
            }

            /// levelnumbers -- List Level Numbers
            static void kw_levelnumbers(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_levelnumbers(bc.Reader));
            }

            /// listname -- List Name
            static void kw_listname(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_listname(bc.Reader));
            }

            /// listoverridetable -- List Override Table
            static void kw_listoverridetable(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_listoverridetable(bc.Reader));
            }

            /// listoverride -- List Override Entry
            static void kw_listoverride(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_listoverride(bc.Reader));
            }

            /// lfolevel -- List Override Start-at Behavior
            static void kw_lfolevel(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_lfolevel(bc.Reader));
            }

            /// listtext -- List Numbering Text Override
            static void kw_listtext(BlockCollector bc, int? p)
            {
                // Runs the \pard handler first, so the numbering text is collected with paragraph
                // properties reset by that handler.
                kw_pard(bc, null);
                bc.SetDestination(new dest_listtext(bc.Reader));
            }

            /// pn -- Paragraph Numbering
            static void kw_pn(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_pn(bc.Reader));
            }

            /// pntxta -- Paragraph Numbering Text After
            static void kw_pntxta(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_pntxta(bc.Reader));
            }

            /// pntxtb -- Paragraph Numbering Text Before
            static void kw_pntxtb(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_pntxtb(bc.Reader));
            }

            /// pntext -- Paragraph Numbering Text
            static void kw_pntext(BlockCollector bc, int? p)
            {
                // Like \listtext, this resets paragraph properties through the \pard handler
                // before switching destination.
                kw_pard(bc, null);
                bc.SetDestination(new dest_pntext(bc.Reader));
            }

            /// shp -- Shape
            static void kw_shp(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_shp(bc.Reader));
            }

            /// shpgrp -- Shape Group
            static void kw_shpgrp(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_shpgrp(bc.Reader));
            }

            /// pict -- Picture
            static void kw_pict(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_pict(bc.Reader));
            }

            /// shptxt -- Shape Text
            static void kw_shptxt(BlockCollector bc, int? p)
            {
                // Shape text also starts from paragraph properties reset by the \pard handler.
                kw_pard(bc, null);
                bc.SetDestination(new dest_shptxt(bc.Reader));
            }

            /// sp -- Shape Properties Container
            static void kw_sp(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_sp(bc.Reader));
            }

            /// sn -- Shape Property Name
            static void kw_sn(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_sn(bc.Reader));
            }

            /// sv -- Shape Property Value
            static void kw_sv(BlockCollector bc, int? p)
            {
                bc.SetDestination(new dest_sv(bc.Reader));
            }

            /// bkmkstart -- Bookmark Start
            static void kw_bkmkstart(BlockCollector bc, int? p)
            {
                // Hands the bookmark start to dest_bkmkstart, the last destination switch in this
                // set.
                bc.SetDestination(new dest_bkmkstart(bc.Reader));
            }

            #endregion
        }
    }
}
