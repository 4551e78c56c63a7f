/*
 * Handles RTF control words and destinations for the block collector, which gathers inline items
 * into _inlines and finished blocks into _blocks. Each kw_ method receives the collector and the
 * keyword's optional numeric parameter. It does one of four things: hands the rest of the group to
 * a new destination object, records a document setting or reader default, resets part of the
 * current group state (GS), or appends an inline item. Each dh_ method takes a destination object
 * and adds what it builds to the collector or the group state. Settings such as \facingp and
 * \deflang take effect only for keywords read after them, such as \header and \plain.
 */
namespace PrivovanSoft.Document.Rtf
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Globalization;
    using PrivovanSoft.Document.Tables;

    internal partial class RtfReader
    {
        private partial class BlockCollector : DestinationBase
        {
            /// <summary>
            /// Hands the rest of this group to a bookmark-end destination; dh_bkmkend later adds
            /// the bookmark end it builds to the inlines.
            /// </summary>
            private static void kw_bkmkend(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_bkmkend(bc.Reader));
            }

            /// <summary>
            /// Once facing pages are on, a plain \header group is skipped whole, so only the
            /// left/right/first variants are read. The flag is checked when the keyword arrives, so
            /// \facingp must appear earlier in the stream to have this effect.
            /// </summary>
            private static void kw_header(RtfReader.BlockCollector bc, int? p)
            {
                if (bc.Reader._document.Settings.HasFacingPages)
                {
                    RtfReader.BlockCollector.SkipGroup(bc, 0);
                    return;
                }
                // Paragraph formatting is reset before the header destination starts, so header
                // text does not inherit the body paragraph's indents, spacing or list format.
                RtfReader.BlockCollector.kw_pard(bc, null);
                bc.SetDestination(new RtfReader.dest_header(bc.Reader));
            }

            /// <summary>
            /// Works like kw_header: the group is skipped when facing pages are on; otherwise
            /// paragraph formatting is reset and a footer destination takes over.
            /// </summary>
            private static void kw_footer(RtfReader.BlockCollector bc, int? p)
            {
                if (bc.Reader._document.Settings.HasFacingPages)
                {
                    RtfReader.BlockCollector.SkipGroup(bc, 0);
                    return;
                }
                RtfReader.BlockCollector.kw_pard(bc, null);
                bc.SetDestination(new RtfReader.dest_footer(bc.Reader));
            }

            /// <summary>
            /// The left, right and first-page header and footer variants are always read, whatever
            /// the facing-pages flag says. Each resets paragraph formatting first, as kw_header
            /// does.
            /// </summary>
            private static void kw_headerl(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.BlockCollector.kw_pard(bc, null);
                bc.SetDestination(new RtfReader.dest_headerl(bc.Reader));
            }

            private static void kw_headerr(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.BlockCollector.kw_pard(bc, null);
                bc.SetDestination(new RtfReader.dest_headerr(bc.Reader));
            }

            private static void kw_headerf(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.BlockCollector.kw_pard(bc, null);
                bc.SetDestination(new RtfReader.dest_headerf(bc.Reader));
            }

            private static void kw_footerl(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.BlockCollector.kw_pard(bc, null);
                bc.SetDestination(new RtfReader.dest_footerl(bc.Reader));
            }

            private static void kw_footerr(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.BlockCollector.kw_pard(bc, null);
                bc.SetDestination(new RtfReader.dest_footerr(bc.Reader));
            }

            private static void kw_footerf(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.BlockCollector.kw_pard(bc, null);
                bc.SetDestination(new RtfReader.dest_footerf(bc.Reader));
            }

            /// <summary>
            /// Hands the group to a footnote destination. dh_footnote later takes the note it
            /// builds and may take a custom mark from the preceding run.
            /// </summary>
            private static void kw_footnote(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_footnote(bc.Reader));
            }

            /// <summary>
            /// The note separator keywords each hand their group to a dedicated destination;
            /// nothing is added to the inlines here.
            /// </summary>
            private static void kw_ftnsep(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ftnsep(bc.Reader));
            }

            private static void kw_ftnsepc(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ftnsepc(bc.Reader));
            }

            private static void kw_aftnsep(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_aftnsep(bc.Reader));
            }

            private static void kw_aftnsepc(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_aftnsepc(bc.Reader));
            }

            /// <summary>
            /// Starts a field destination. Its result is later turned into a table of entries, a
            /// hyperlink or a plain field by dh_field.
            /// </summary>
            private static void kw_field(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_field(bc.Reader));
            }

            /// <summary>
            /// The field-instruction and form-field keywords below each switch to a destination of
            /// the matching name for the rest of their group, with no other state change.
            /// </summary>
            private static void kw_fldinst(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_fldinst(bc.Reader));
            }

            private static void kw_formfield(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_formfield(bc.Reader));
            }

            private static void kw_ffl(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ffl(bc.Reader));
            }

            private static void kw_ffname(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ffname(bc.Reader));
            }

            private static void kw_ffdeftext(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ffdeftext(bc.Reader));
            }

            private static void kw_ffformat(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ffformat(bc.Reader));
            }

            private static void kw_ffhelptext(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ffhelptext(bc.Reader));
            }

            private static void kw_ffstattext(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ffstattext(bc.Reader));
            }

            private static void kw_ffentrymcr(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ffentrymcr(bc.Reader));
            }

            private static void kw_ffexitmcr(RtfReader.BlockCollector bc, int? p)
            {
                bc.SetDestination(new RtfReader.dest_ffexitmcr(bc.Reader));
            }

            /// <summary>
            /// Before the field result is read, table membership (_intbl) is cleared and the
            /// nesting value _itap is set to 1 on the inherited paragraph state. Without this, a
            /// field inside a table cell would start its result already flagged as table content.
            /// </summary>
            private static void kw_fldrslt(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._intbl = false;
                bc.Reader.GS.ParagraphState._itap = 1;
                bc.SetDestination(new RtfReader.dest_fldrslt(bc.Reader));
            }

            private static void kw_viewzk(RtfReader.BlockCollector bc, int? p)
            {
                // The parameter is cast straight to ZoomType. With no parameter the value is 0,
                // and any number is accepted without a range check.
                bc.Reader._document.Settings.ZoomType = (ZoomType) p.GetValueOrDefault(0);
            }

            private static void kw_viewscale(RtfReader.BlockCollector bc, int? p)
            {
                // Stores the parameter as the zoom percentage; \viewscale150 gives 150, and a
                // missing parameter gives 0.
                bc.Reader._document.Settings.ZoomPercentage = p.GetValueOrDefault(0);
            }

            /// <summary>
            /// Converts the twip parameter to points: \deftab720 gives 720 / 20 = 36 points. A
            /// missing parameter sets a default tab stop of 0.
            /// </summary>
            private static void kw_deftab(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._document.Settings.DefaultTabStop = LengthUnitConverter.ToPoint(p.GetValueOrDefault(0), LengthUnit.Twip);
            }

            /// <summary>
            /// The font-default keywords store a font table index on the reader for later lookups.
            /// A missing parameter stores index 0.
            /// </summary>
            private static void kw_deff(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._deff = p.GetValueOrDefault(0);
            }

            private static void kw_adeff(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._adeff = p.GetValueOrDefault(0);
            }

            private static void kw_stshfdbch(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._stshfdbch = p.GetValueOrDefault(0);
            }

            private static void kw_stshfloch(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._stshfloch = p.GetValueOrDefault(0);
            }

            private static void kw_stshfhich(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._stshfhich = p.GetValueOrDefault(0);
            }

            private static void kw_stshfbi(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._stshfbi = p.GetValueOrDefault(0);
            }

            /// <summary>
            /// Looks the language id up in the reader's culture table. If the id is unknown, or
            /// missing (key 0 is then looked up), the previous default culture is kept rather than
            /// cleared.
            /// </summary>
            private static void kw_deflang(RtfReader.BlockCollector bc, int? p)
            {
                CultureInfo culture;
                if (bc.Reader._cultures.TryGetValue(p.GetValueOrDefault(0), out culture))
                {
                    bc.Reader._deflang = culture;
                }
            }

            private static void kw_deflangfe(RtfReader.BlockCollector bc, int? p)
            {
                CultureInfo culture;
                if (bc.Reader._cultures.TryGetValue(p.GetValueOrDefault(0), out culture))
                {
                    bc.Reader._deflangfe = culture;
                }
            }

            private static void kw_adeflang(RtfReader.BlockCollector bc, int? p)
            {
                CultureInfo culture;
                if (bc.Reader._cultures.TryGetValue(p.GetValueOrDefault(0), out culture))
                {
                    bc.Reader._adeflang = culture;
                }
            }

            /// <summary>
            /// Stores the ANSI code page number exactly as given; a missing parameter stores 0.
            /// </summary>
            private static void kw_ansicpg(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._ansicpg = p.GetValueOrDefault(0);
            }

            /// <summary>
            /// Facing pages and mirrored margins can only be turned on here; none of these handlers
            /// sets them back to false.
            /// </summary>
            private static void kw_facingp(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._document.Settings.HasFacingPages = true;
            }

            private static void kw_margmirror(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._document.Settings.MirrorMargins = true;
            }

            private static void kw_jexpand(RtfReader.BlockCollector bc, int? p)
            {
                // \jexpand and \jcompress write the same setting, so whichever of the two comes
                // last wins.
                bc.Reader._document.Settings.CharacterSpacingControl = CharacterSpacingControl.DoNotCompress;
            }

            private static void kw_noindnmbrts(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._document.Settings.UseIndentAsNumberingTabStop = true;
            }

            private static void kw_jcompress(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._document.Settings.CharacterSpacingControl = CharacterSpacingControl.CompressPunctuation;
            }

            private static void kw_htmautsp(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._document.Settings.UseHtmlParagraphAutoSpacing = true;
            }

            /// <summary>
            /// Ends the current section through NewSection; the flag passed is the same as in the
            /// call from no other handler here.
            /// </summary>
            public static void kw_sect(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewSection(true);
            }

            /// <summary>
            /// Gives the group a new PageSetup instance whose size, margins, gutter and orientation
            /// are copied from the reader's document-level page setup. Later section keywords
            /// therefore change this copy, not the document default. Footnote and endnote settings
            /// are cloned for the same reason, and the per-section parse state is cleared to its
            /// default.
            /// </summary>
            public static void kw_sectd(RtfReader.BlockCollector bc, int? p)
            {
                var gs = bc.Reader.GS;
                gs.PageSetup = new PageSetup();
                gs.PageSetup.PageWidth = bc.Reader._pageSetup.PageWidth;
                gs.PageSetup.PageHeight = bc.Reader._pageSetup.PageHeight;
                gs.PageSetup.PageMargins.Left = bc.Reader._pageSetup.PageMargins.Left;
                gs.PageSetup.PageMargins.Top = bc.Reader._pageSetup.PageMargins.Top;
                gs.PageSetup.PageMargins.Right = bc.Reader._pageSetup.PageMargins.Right;
                gs.PageSetup.PageMargins.Bottom = bc.Reader._pageSetup.PageMargins.Bottom;
                gs.PageSetup.PageMargins.Gutter = bc.Reader._pageSetup.PageMargins.Gutter;
                gs.PageSetup.SetOrientation(bc.Reader._pageSetup.Orientation);
                gs.FootnoteSettings = bc.Reader._document.Settings.Footnote.Clone();
                gs.EndnoteSettings = bc.Reader._document.Settings.Endnote.Clone();
                gs.Section = default(RtfReader.GroupState.SectionState);
            }

            /// <summary>
            /// Resets row and table formatting and empties the cell list, so cell definitions from
            /// the previous row do not carry over. By default a row may break across pages, has
            /// automatic height, and its table is left-aligned with automatic width and no padding.
            /// Row and column banding are on until \tbllknorowband or \tbllknocolband turns them off.
            /// </summary>
            private static void kw_trowd(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.GroupState gs = bc.Reader.GS;
                gs.Cells.Clear();
                // A fresh CellXItem drops any half-built cell definition, so the first \cellx of
                // the new row starts clean.
                gs.CellX = new RtfReader.GroupState.CellXItem();
                gs.TableState = default(RtfReader.GroupState.TableFormatState);
                gs.RowData = new TableRowFormatData();
                gs.RowData.AllowBreakAcrossPages = true;
                gs.RowData.Height = new TableRowHeight(0.0, HeightRule.Auto);
                gs.TableData = new TableFormatData();
                gs.TableData.Alignment = HorizontalAlignment.Left;
                // Unlike the other defaults named above, automatic resizing to fit contents starts
                // off here.
                gs.TableData.AutomaticallyResizeToFitContents = false;
                gs.TableData.BackgroundColor = Color.Empty;
                gs.TableData.DefaultCellPadding = new Padding(0.0);
                gs.TableData.IndentFromLeft = 0;
                gs.TableData.PreferredWidth = new TableWidth(0, TableWidthUnit.Auto);
                gs.TableData.StyleOptions = TableStyleOptions.BandedRows | TableStyleOptions.BandedColumns;
            }

            /// <summary>
            /// Starts a new cell definition without touching the cells already defined for the row.
            /// </summary>
            private static void kw_tcelld(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader.GS.CellX = new RtfReader.GroupState.CellXItem();
            }

            /// <summary>
            /// Restores paragraph formatting to defaults: left-aligned, no indents or spacing,
            /// single line spacing (LineSpacing 1 with the Multiple rule), widow control on and
            /// outline level body text. Borders and tabs are cleared, and the list format and level
            /// are set to null. A paragraph after \pard is therefore in no list unless a list
            /// keyword follows.
            /// </summary>
            public static void kw_pard(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.GroupState gs = bc.Reader.GS;
                gs.ParagraphState = default(RtfReader.GroupState.ParagraphFormatState);
                gs.ParagraphData = new ParagraphFormatData();
                gs.ParagraphData.AfterAutospacing = false;
                gs.ParagraphData.BeforeAutospacing = false;
                gs.ParagraphData.Alignment = HorizontalAlignment.Left;
                gs.ParagraphData.BackgroundColor = Color.Empty;
                gs.ParagraphData.KeepLinesTogether = false;
                gs.ParagraphData.KeepWithNext = false;
                gs.ParagraphData.LeftIndentation = 0;
                gs.ParagraphData.LineSpacing = 1;
                gs.ParagraphData.LineSpacingRule = LineSpacingRule.Multiple;
                gs.ParagraphData.MirrorIndents = false;
                gs.ParagraphData.NoSpaceBetweenParagraphsOfSameStyle = false;
                gs.ParagraphData.OutlineLevel = OutlineLevel.BodyText;
                gs.ParagraphData.PageBreakBefore = false;
                gs.ParagraphData.RightIndentation = 0;
                gs.ParagraphData.RightToLeft = false;
                gs.ParagraphData.SpaceAfter = 0;
                gs.ParagraphData.SpaceBefore = 0;
                gs.ParagraphData.SpecialIndentation = 0;
                gs.ParagraphData.WidowControl = true;
                gs.ParagraphBorders.ClearBorders();
                gs.ParagraphTabs.Clear();
                gs.ListFormat = null;
                gs.ListLevelNumber = null;
                gs.Border = default(RtfReader.GroupState.BorderState);
                // The pending tab-stop state is reset with left alignment, so a \tx after \pard
                // defines a left tab unless an alignment keyword precedes it.
                gs.TabStop = new RtfReader.GroupState.TabStopState {
                    Alignment = TabStopAlignment.Left
                };
            }

            /// <summary>
            /// Restores character formatting to defaults built from the reader's default fonts,
            /// default color and default language. The reset replaces the whole character state, so
            /// _uc is saved before it and written back after it; \plain therefore keeps that value.
            /// </summary>
            public static void kw_plain(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.GroupState gs = bc.Reader.GS;
                int? uc = gs.CharacterState._uc;
                gs.CharacterState = default(RtfReader.GroupState.CharacterFormatState);
                gs.CharacterState._uc = uc;
                // The low, high and double-byte code pages come from the default fonts, so text
                // read after \plain is decoded with the defaults' code pages until a font keyword
                // changes them.
                gs.CharacterState._lochcpg = bc.Reader._defaultASCIIFont.CodePage;
                gs.CharacterState._hichcpg = bc.Reader._defaultHighANSIFont.CodePage;
                gs.CharacterState._dbchcpg = bc.Reader._defaultEastAsianFont.CodePage;
                gs.CharacterData = new CharacterFormatData();
                gs.CharacterData.AllCaps = false;
                gs.CharacterData.Bold = false;
                gs.CharacterData.Border = SingleBorder.None;
                gs.CharacterData.DoubleStrikethrough = false;
                gs.CharacterData.FontColor = bc.Reader._defaultColor;
                gs.CharacterData.FontNameASCII = bc.Reader._defaultASCIIFont.Name;
                gs.CharacterData.FontNameComplexScript = bc.Reader._defaultComplexScriptFont.Name;
                gs.CharacterData.FontNameEastAsian = bc.Reader._defaultEastAsianFont.Name;
                gs.CharacterData.FontNameHighANSI = bc.Reader._defaultHighANSIFont.Name;
                gs.CharacterData.Hidden = false;
                gs.CharacterData.HighlightColor = Color.Empty;
                gs.CharacterData.Italic = false;
                gs.CharacterData.Kerning = 0;
                // The language depends on \deflang having been read earlier. If no known default
                // culture was set, the language is the empty string.
                gs.CharacterData.Language = bc.Reader._deflang == null ? "" : bc.Reader._deflang.Name;
                gs.CharacterData.Position = 0;
                gs.CharacterData.RightToLeft = false;
                gs.CharacterData.Size = 12;
                gs.CharacterData.Scaling = 100;
                gs.CharacterData.SmallCaps = false;
                gs.CharacterData.Spacing = 0;
                gs.CharacterData.Strikethrough = false;
                gs.CharacterData.Subscript = false;
                gs.CharacterData.Superscript = false;
                gs.CharacterData.UnderlineColor = Color.Empty;
                gs.CharacterData.UnderlineStyle = UnderlineType.None;
            }

            private static void kw_sbasedon(RtfReader.BlockCollector bc, int? p)
            {
                // Records the base style index on the style state; a missing parameter records 0.
                bc.Reader.GS.Style._sbasedon = p.GetValueOrDefault(0);
            }

            /// <summary>
            /// \par, \cell and \row close the current paragraph, cell or row through the collector.
            /// The nested forms \nestcell and \nestrow call the same methods as the plain ones.
            /// </summary>
            private static void kw_par(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewParagraph();
            }

            private static void kw_cell(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewCell();
            }

            private static void kw_nestcell(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewCell();
            }

            private static void kw_row(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRow();
            }

            private static void kw_nestrow(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRow();
            }

            /// <summary>
            /// Tab, line, column and page breaks each become a SpecialCharacter inline, carrying
            /// the current character format from the group state.
            /// </summary>
            private static void kw_tab(RtfReader.BlockCollector bc, int? p)
            {
                SpecialCharacter specialCharacter = new SpecialCharacter(bc.Reader._document, SpecialCharacterType.Tab);
                specialCharacter.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(specialCharacter);
            }

            private static void kw_line(RtfReader.BlockCollector bc, int? p)
            {
                SpecialCharacter specialCharacter = new SpecialCharacter(bc.Reader._document, SpecialCharacterType.LineBreak);
                specialCharacter.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(specialCharacter);
            }

            private static void kw_column(RtfReader.BlockCollector bc, int? p)
            {
                SpecialCharacter specialCharacter = new SpecialCharacter(bc.Reader._document, SpecialCharacterType.ColumnBreak);
                specialCharacter.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(specialCharacter);
            }

            private static void kw_page(RtfReader.BlockCollector bc, int? p)
            {
                SpecialCharacter specialCharacter = new SpecialCharacter(bc.Reader._document, SpecialCharacterType.PageBreak);
                specialCharacter.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(specialCharacter);
            }

            /// <summary>
            /// These keywords each add a one-character run holding the Unicode character named in
            /// the trailing comment, using the current character formatting through NewRun.
            /// </summary>
            private static void kw_nbsp(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { '\u00A0' }); // NO-BREAK SPACE
            }

            private static void kw_nbh(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { '‑' }); // NON-BREAKING HYPHEN
            }

            private static void kw_endash(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { '–' }); // EN DASH
            }

            private static void kw_emdash(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { '—' }); // EM DASH
            }

            private static void kw_emspace(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { ' ' }); // EM SPACE
            }

            private static void kw_enspace(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { ' ' }); // EN SPACE
            }

            private static void kw_bullet(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { '•' }); // BULLET
            }

            private static void kw_lquote(RtfReader.BlockCollector bc, int? p)
            {
                // Curly single and double quotes are written as typographic quote characters.
                bc.NewRun(new[] { '\u2018' }); // LEFT SINGLE QUOTATION MARK
            }

            private static void kw_rquote(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { '\u2019' }); // RIGHT SINGLE QUOTATION MARK
            }

            private static void kw_ldblquote(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { '\u201C' }); // LEFT DOUBLE QUOTATION MARK
            }

            private static void kw_rdblquote(RtfReader.BlockCollector bc, int? p)
            {
                bc.NewRun(new[] { '\u201D' }); // RIGHT DOUBLE QUOTATION MARK
            }

            /// <summary>
            /// \chftn adds a note-mark placeholder. If a footnote group follows directly,
            /// dh_footnote removes this placeholder again.
            /// </summary>
            private static void kw_chftn(RtfReader.BlockCollector bc, int? p)
            {
                SpecialCharacter specialCharacter = new SpecialCharacter(bc.Reader._document, SpecialCharacterType.NoteMark);
                specialCharacter.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(specialCharacter);
            }

            /// <summary>
            /// The separator keywords add their SpecialCharacter types in the same way as kw_chftn.
            /// </summary>
            private static void kw_chftnsep(RtfReader.BlockCollector bc, int? p)
            {
                SpecialCharacter specialCharacter = new SpecialCharacter(bc.Reader._document, SpecialCharacterType.NoteSeparator);
                specialCharacter.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(specialCharacter);
            }

            private static void kw_chftnsepc(RtfReader.BlockCollector bc, int? p)
            {
                SpecialCharacter specialCharacter = new SpecialCharacter(bc.Reader._document, SpecialCharacterType.NoteContinuationSeparator);
                specialCharacter.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(specialCharacter);
            }

            /// <summary>
            /// \chdate, \chtime, \chpgn and \sectnum each add an empty Field of the matching type,
            /// formatted with the current character format.
            /// </summary>
            private static void kw_chdate(RtfReader.BlockCollector bc, int? p)
            {
                Field field = new Field(bc.Reader._document, FieldType.Date);
                field.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(field);
            }

            private static void kw_chtime(RtfReader.BlockCollector bc, int? p)
            {
                Field field = new Field(bc.Reader._document, FieldType.Time);
                field.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(field);
            }

            private static void kw_chpgn(RtfReader.BlockCollector bc, int? p)
            {
                Field field = new Field(bc.Reader._document, FieldType.Page);
                field.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(field);
            }

            private static void kw_sectnum(RtfReader.BlockCollector bc, int? p)
            {
                Field field = new Field(bc.Reader._document, FieldType.Section);
                field.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(field);
            }

            /// <summary>
            /// The tokenizer consumes the rest of the current group, including its closing brace.
            /// The reader's state entry for the group is therefore popped here, keeping the state
            /// stack in step with the group nesting.
            /// </summary>
            private static void SkipGroup(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._tokenizer.SkipGroup();
                bc.Reader._state.Pop();
            }

            /// <summary>
            /// Skips the first group of an upr group, which holds the ANSI form of the text. The
            /// Unicode form that follows in the nested ud group is then read as usual.
            /// </summary>
            private static void kw_upr(RtfReader.BlockCollector bc, int? p)
            {
                if (bc.Reader._tokenizer.GetNextToken() == Token.GroupBegin)
                    bc.Reader._tokenizer.SkipGroup();
                else
                    bc.Reader._tokenizer.PushBack();
            }

            /// <summary>
            /// Consumes the number of units given by the parameter straight from the tokenizer, so
            /// binary data is never parsed as RTF; \bin with no parameter consumes nothing.
            /// </summary>
            private static void SkipBinaryData(RtfReader.BlockCollector bc, int? p)
            {
                bc.Reader._tokenizer.Read(p.GetValueOrDefault(0));
            }

            /// <summary>
            /// Keywords mapped to this handler are read and ignored; no state changes.
            /// </summary>
            private static void DefaultHandler(RtfReader.BlockCollector bc, int? p)
            {
            }

            /// <summary>
            /// Shape and picture destinations each yield one drawing, added as an inline at the
            /// current position.
            /// </summary>
            private static void dh_shpbase(RtfReader.BlockCollector bc, RtfReader.DestinationBase db)
            {
                bc._inlines.Add(((RtfReader.dest_shpbase) db).GetDrawing());
            }

            private static void dh_pict(RtfReader.BlockCollector bc, RtfReader.DestinationBase db)
            {
                bc._inlines.Add(((RtfReader.dest_pict) db).GetDrawing());
            }

            /// <summary>
            /// Index, TOC, TOA and Bibliography fields become a block-level table of entries.
            /// Hyperlinks and every other field type stay inline.
            /// </summary>
            private static void dh_field(RtfReader.BlockCollector bc, RtfReader.DestinationBase db)
            {
                var rfield = (RtfReader.dest_field) db;
                if (rfield.FieldType == FieldType.Index ||
                    rfield.FieldType == FieldType.TOC ||
                    rfield.FieldType == FieldType.TOA ||
                    rfield.FieldType == FieldType.Bibliography)
                {
                    // Tables of content, etc

                    if (bc._inlines.Count > 0)
                    {
                        // Text already gathered is closed into its own paragraph first, so the
                        // table of entries lands after it. When nothing is pending, no empty
                        // paragraph is made.
                        bc.NewParagraph();
                    }

                    bc._blocks.Add(rfield.GetTableOfEntries());
                }
                else if (rfield.FieldType == FieldType.Hyperlink)
                {
                    // Hyperlink

                    bc._inlines.Add(rfield.GetHyperlink());
                }
                else
                {
                    // other field types

                    bc._inlines.Add(rfield.GetField());
                }
            }

            /// <summary>
            /// Bookmark start and end destinations each produce one marker, added inline where the
            /// group ended.
            /// </summary>
            private static void dh_bkmkstart(RtfReader.BlockCollector bc, RtfReader.DestinationBase db)
            {
                bc._inlines.Add(((RtfReader.dest_bkmkstart) db).GetBookmarkStart());
            }

            private static void dh_bkmkend(RtfReader.BlockCollector bc, RtfReader.DestinationBase db)
            {
                bc._inlines.Add(((RtfReader.dest_bkmkend) db).GetBookmarkEnd());
            }

            /// <summary>
            /// Stores the collector that gathered the list text. A later \listtext group replaces
            /// it, so only the latest is kept.
            /// </summary>
            private static void dh_listtext(RtfReader.BlockCollector bc, RtfReader.DestinationBase db)
            {
                bc._listtext = (RtfReader.BlockCollector) db;
            }

            private static void dh_pntext(RtfReader.BlockCollector bc, RtfReader.DestinationBase db)
            {
                bc._pntext = (RtfReader.BlockCollector) db;
            }

            /// <summary>
            /// Sets the group's list format from the destination; unlike \pard, this replaces any
            /// list format already present.
            /// </summary>
            private static void dh_pn(RtfReader.BlockCollector bc, RtfReader.DestinationBase db)
            {
                bc.Reader.GS.ListFormat = ((RtfReader.dest_pn) db).GetListFormat();
            }

            /// <summary>
            /// Attaches the note at the current position and settles its mark from the preceding
            /// inline. If that inline is a non-empty run, its last character, whatever it is,
            /// becomes the custom mark and is cut from the run. For example, a run "see*" gives the
            /// mark "*" and leaves "see".
            /// </summary>
            private static void dh_footnote(RtfReader.BlockCollector bc, RtfReader.DestinationBase db)
            {
                var note = ((RtfReader.dest_footnote) db).GetNote();
                var prev = bc._inlines.LastOrDefault();
                if (prev is Run)
                {
                    var chars = ((Run) prev).Chars;
                    if (chars.Length > 0)
                    {
                        note.CustomMark = chars[chars.Length - 1].ToString();
                        chars.Remove(chars.Length - 1, 1);
                        if (chars.Length == 0)
                        {
                            // A run left with no characters after the cut is dropped from the
                            // inlines.
                            bc._inlines.RemoveAt(bc._inlines.Count - 1);
                        }
                    }
                }
                else if (prev is SpecialCharacter && ((SpecialCharacter) prev).CharacterType == SpecialCharacterType.NoteMark)
                {
                    // A \chftn placeholder directly before the note is dropped, and the note takes
                    // its place.
                    bc._inlines.RemoveAt(bc._inlines.Count - 1);
                }
                bc._inlines.Add(note);
            }
        }
    }
}
