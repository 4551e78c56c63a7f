/*
 * Translates RTF control words for tables, lists, paragraphs, tab stops and frames into settings
 * on the reader's current GroupState, obtained through bc.Reader.GS. Every handler takes the
 * collector and an optional numeric parameter p, and replaces a missing p with a default. Most
 * handlers store a flag or value. A few derive one: twip lengths become points, \shading sets a
 * percentage that \cfpat and \cbpat use to blend colors, and \sl stores a raw value that \slmult
 * reinterprets. Tab alignment and leader keywords only fill a pending TabStopState, which \tx or
 * \tb turns into a tab and then resets, so those keywords must come before the position keyword.
 * The absolute-position tab keywords create inline elements at once in the collector's _inlines.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Utils;
#pragma warning disable 67

namespace PrivovanSoft.Document.Rtf
{
    internal partial class RtfReader : IDocumentReader
    {
        private partial class BlockCollector : DestinationBase
        {
            #region Tables

            /// <summary>
            /// Stores the vertical position type in TableState._vpt; the sibling \tposy handlers
            /// overwrite the same field, so the last one read wins.
            /// </summary>
            private static void kw_tposyb(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState._vpt = VerticalPositionType.Bottom;
            }

            private static void kw_tposyc(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState._vpt = VerticalPositionType.Center;
            }

            private static void kw_tposyil(BlockCollector bc, int? p)
            {
                // \tposyil clears the vertical position type to null instead of choosing an enum
                // member.
                bc.Reader.GS.TableState._vpt = null;
            }

            private static void kw_tposyin(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState._vpt = VerticalPositionType.Inside;
            }

            private static void kw_tposyout(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState._vpt = VerticalPositionType.Outside;
            }

            private static void kw_tposyt(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState._vpt = VerticalPositionType.Top;
            }

            private static void kw_trql(BlockCollector bc, int? p)
            {
                // The three \trq handlers overwrite a single Alignment value, so only the last one
                // given for a row takes effect.
                bc.Reader.GS.TableData.Alignment = HorizontalAlignment.Left;
            }

            private static void kw_trqc(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableData.Alignment = HorizontalAlignment.Center;
            }

            private static void kw_trqr(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableData.Alignment = HorizontalAlignment.Right;
            }

            private static void kw_trautofit(BlockCollector bc, int? p)
            {
                // A bare \trautofit or \trautofit1 turns automatic resizing on; \trautofit0 or any
                // other number, such as 2, turns it off.
                bc.Reader.GS.TableData.AutomaticallyResizeToFitContents = (p ?? 1) == 1;
            }

            private static void kw_trcbpat(BlockCollector bc, int? p)
            {
                // A keyword without a number looks up color index 0 through GetColor.
                bc.Reader.GS.TableData.BackgroundColor = bc.Reader.GetColor(p ?? 0);
            }

            private static void kw_tbllkhdrrows(BlockCollector bc, int? p)
            {
                var data = bc.Reader.GS.TableData;
                // Each look-flag handler only ORs a bit into StyleOptions that are already set;
                // when StyleOptions is null it stays null, so the flag is dropped.
                data.StyleOptions = data.StyleOptions == null ? null : data.StyleOptions | TableStyleOptions.FirstRow;
            }

            private static void kw_tbllklastrow(BlockCollector bc, int? p)
            {
                var data = bc.Reader.GS.TableData;
                data.StyleOptions = data.StyleOptions == null ? null : data.StyleOptions | TableStyleOptions.LastRow;
            }

            private static void kw_tbllkhdrcols(BlockCollector bc, int? p)
            {
                var data = bc.Reader.GS.TableData;
                data.StyleOptions = data.StyleOptions == null ? null : data.StyleOptions | TableStyleOptions.FirstColumn;
            }

            private static void kw_tbllklastcol(BlockCollector bc, int? p)
            {
                var data = bc.Reader.GS.TableData;
                data.StyleOptions = data.StyleOptions == null ? null : data.StyleOptions | TableStyleOptions.LastColumn;
            }

            private static void kw_tbllknorowband(BlockCollector bc, int? p)
            {
                var data = bc.Reader.GS.TableData;
                // These clear the banding flag: the writer writes them when banding is off.
                data.StyleOptions = data.StyleOptions == null ? null : data.StyleOptions & ~TableStyleOptions.BandedRows;
            }

            private static void kw_tbllknocolband(BlockCollector bc, int? p)
            {
                var data = bc.Reader.GS.TableData;
                // Same rule as the row-banding handler: the bit is cleared only when StyleOptions
                // already has a value.
                data.StyleOptions = data.StyleOptions == null ? null : data.StyleOptions & ~TableStyleOptions.BandedColumns;
            }

            private static void kw_tscbandsh(BlockCollector bc, int? p)
            {
                // The band size is stored as given, with no unit conversion; a missing number
                // becomes 0.
                bc.Reader.GS.TableData.RowBandSize = p ?? 0;
            }

            private static void kw_tscbandsv(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableData.ColumnBandSize = p ?? 0;
            }

            private static void kw_tscfirstrow(BlockCollector bc, int? p)
            {
                // Each \tsc handler overwrites TableState.FormatType with one
                // TableStyleFormatType, so the last one read before the properties that follow
                // decides which format kind is recorded.
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.FirstRow;
            }

            private static void kw_tsclastrow(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.LastRow;
            }

            private static void kw_tscfirstcol(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.FirstColumn;
            }

            private static void kw_tsclastcol(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.LastColumn;
            }

            private static void kw_tscbandhorzodd(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.OddBandedRows;
            }

            private static void kw_tscbandhorzeven(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.EvenBandedRows;
            }

            private static void kw_tscbandvertodd(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.OddBandedColumns;
            }

            private static void kw_tscbandverteven(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.EvenBandedColumns;
            }

            private static void kw_tscnwcell(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.TopLeftCell;
            }

            private static void kw_tscnecell(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.TopRightCell;
            }

            private static void kw_tscswcell(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.BottomLeftCell;
            }

            private static void kw_tscsecell(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TableState.FormatType = TableStyleFormatType.BottomRightCell;
            }

            #endregion

            #region Lists

            /// <summary>
            /// Selects a list override by index and installs its ListFormat on the group state.
            /// </summary>
            private static void kw_ls(BlockCollector bc, int? p)
            {
                ListFormat listFormat;
                GroupState groupState = bc.Reader.GS;
                // Style._style is set to 3 here and to 0 in kw_s, while _id records the same index
                // used for the lookup.
                groupState.Style._style = 3;
                groupState.Style._id = p ?? 0;
                // A known override index puts the ListFormat from _listOverrideTable onto the
                // group state as is.
                if (bc.Reader._listOverrideTable.TryGetValue(p ?? 0, out listFormat))
                {
                    groupState.ListFormat = listFormat;
                }
                else
                {
                    // An unknown index, or a missing one (which becomes 0 and may also be
                    // unknown), still gives a ListFormat: a new one at level 0 with no style, and
                    // the group's own level is reset to 0 too.
                    groupState.ListFormat = new ListFormat();
                    groupState.ListFormat.ListLevelNumber = 0;
                    groupState.ListLevelNumber = 0;
                    groupState.ListFormat.Style = null;

                }
            }

            private static void kw_ilvl(BlockCollector bc, int? p)
            {
                int _list_level = p ?? 0;
                // Only levels 0 through 8 are accepted; \ilvl9 or a negative value is ignored and
                // the earlier level stays.
                if (_list_level >= 0 && _list_level < 9)
                    bc.Reader.GS.ListLevelNumber = _list_level;
            }

            #endregion

            #region Paragraph

            /// <summary>
            /// Applies a paragraph style by index, and also its tabs and any numbering attached to
            /// it.
            /// </summary>
            private static void kw_s(BlockCollector bc, int? p)
            {
                Style _style;
                GroupState groupState = bc.Reader.GS;
                groupState.Style._style = 0;
                groupState.Style._id = p ?? 0;
                // Only ParagraphStyle entries are used; an unknown index or a style of another
                // kind clears the paragraph style instead.
                if (bc.Reader._styles.TryGetValue(p ?? 0, out _style) && (_style is ParagraphStyle))
                {
                    ParagraphStyle paraStyle = (ParagraphStyle)_style;
                    groupState.ParagraphState.Style = paraStyle;

                    // The style's tabs are appended to ParagraphTabs with their positions only;
                    // alignment and leader are set to None in each copy.
                    foreach (var tab in paraStyle.ParagraphFormat.Tabs)
                    {
                        var tab2 = new TabStop(tab.Position, TabStopAlignment.None, TabCharacterLeader.None);
                        groupState.ParagraphTabs.Add(tab2);
                    }

                    // When the style carries numbering, a new ListFormat is built from its
                    // ListLevelFormat; Resolving becomes the style only if it is a ListStyle,
                    // otherwise null.
                    if (bc.Reader._numberingInParagraphStyles.ContainsKey(paraStyle))
                    {
                        ListLevelFormat llf = bc.Reader._numberingInParagraphStyles[paraStyle];
                        var lf = new ListFormat();
                        lf.Style = llf.Resolving as ListStyle;
                        lf.ListLevelNumber = llf.Level;
                        groupState.ListFormat = lf;
                        groupState.ListLevelNumber = llf.Level;
                    }
                }
                else
                {
                    groupState.ParagraphState.Style = null;
                }
            }

            private static void kw_intbl(BlockCollector bc, int? p)
            {
                // Only records that the paragraph is marked as inside a table; no table objects
                // are created here.
                bc.Reader.GS.ParagraphState._intbl = true;
            }

            private static void kw_itap(BlockCollector bc, int? p)
            {
                // The nesting depth is stored raw; a missing number becomes 0.
                bc.Reader.GS.ParagraphState._itap = p ?? 0;
            }

            private static void kw_qc(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.Alignment = HorizontalAlignment.Center;
            }

            private static void kw_qj(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.Alignment = HorizontalAlignment.Justify;
            }

            private static void kw_ql(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.Alignment = HorizontalAlignment.Left;
            }

            private static void kw_qr(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.Alignment = HorizontalAlignment.Right;
            }

            private static void kw_qd(BlockCollector bc, int? p)
            {
                // \qd maps to Justify, the same result as \qj.
                bc.Reader.GS.ParagraphData.Alignment = HorizontalAlignment.Justify;
            }

            private static void kw_shading(BlockCollector bc, int? p)
            {
                // The raw \shading value is stored for the \cfpat and \cbpat handlers that read it
                // later.
                bc.Reader.GS.ParagraphState._shading = p ?? 0;
            }

            /// <summary>
            /// Blends the pattern color into the paragraph background by the stored shading
            /// percentage.
            /// </summary>
            private static void kw_cfpat(BlockCollector bc, int? p)
            {
                // Shading is read in hundredths of a percent and clamped to [0,1]: \shading2500
                // gives 0.25, values above 10000 give 1, and a paragraph with no \shading gives 0.
                double percent = Math.Max(0, Math.Min((bc.Reader.GS.ParagraphState._shading ?? 0) / 10000.0, 1));
                Color c = bc.Reader.GetColor(p ?? 0);
                // With a background already set, each channel becomes
                // old*(1-percent)+pattern*percent, cut to a byte: old R 200, pattern R 0 and
                // percent 0.25 give 150.
                if (bc.Reader.GS.ParagraphData.BackgroundColor != null)
                    bc.Reader.GS.ParagraphData.BackgroundColor =
                        new Color((byte)(bc.Reader.GS.ParagraphData.BackgroundColor.Value.R * (1 - percent) + c.R * percent),
                            (byte)(bc.Reader.GS.ParagraphData.BackgroundColor.Value.G * (1 - percent) + c.G * percent),
                            (byte)(bc.Reader.GS.ParagraphData.BackgroundColor.Value.B * (1 - percent) + c.B * percent));
                else
                    bc.Reader.GS.ParagraphData.BackgroundColor = Utils.ColorUtils.ModifyBrightness(c, percent);
            }

            /// <summary>
            /// Like kw_cfpat, but the weights are swapped so that the shading percentage favors the
            /// color already present.
            /// </summary>
            private static void kw_cbpat(BlockCollector bc, int? p)
            {
                // Uses the same clamped percentage as kw_cfpat, taken from the same stored
                // \shading value.
                double percent = Math.Max(0, Math.Min((bc.Reader.GS.ParagraphState._shading ?? 0) / 10000.0, 1));
                Color c = bc.Reader.GetColor(p ?? 0);
                // With a background set, each channel becomes old*percent+new*(1-percent): old R
                // 200, new R 0 and percent 0.25 give 50.
                if (bc.Reader.GS.ParagraphData.BackgroundColor != null)
                    bc.Reader.GS.ParagraphData.BackgroundColor =
                        new Color((byte)(bc.Reader.GS.ParagraphData.BackgroundColor.Value.R * percent + c.R * (1 - percent)),
                            (byte)(bc.Reader.GS.ParagraphData.BackgroundColor.Value.G * percent + c.G * (1 - percent)),
                            (byte)(bc.Reader.GS.ParagraphData.BackgroundColor.Value.B * percent + c.B * (1 - percent)));
                else
                    bc.Reader.GS.ParagraphData.BackgroundColor = Utils.ColorUtils.ModifyBrightness(c, 1 - percent);
            }

            private static void kw_keep(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.KeepLinesTogether = true;
            }

            private static void kw_keepn(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.KeepWithNext = true;
            }

            private static void kw_fi(BlockCollector bc, int? p)
            {
                // RTF lengths are twips, twenty to a point, so \fi-360 becomes a special
                // indentation of -18 points.
                bc.Reader.GS.ParagraphData.SpecialIndentation = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_li(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.LeftIndentation = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_lin(BlockCollector bc, int? p)
            {
                // \lin writes the same field as \li, so whichever of the two comes last decides
                // the left indent.
                bc.Reader.GS.ParagraphData.LeftIndentation = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_ri(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.RightIndentation = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_rin(BlockCollector bc, int? p)
            {
                // \rin writes the same field as \ri; the last one read wins.
                bc.Reader.GS.ParagraphData.RightIndentation = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            /// <summary>
            /// Sets the line spacing rule from the sign of the \sl value and keeps the raw value
            /// for kw_slmult.
            /// </summary>
            private static void kw_sl(BlockCollector bc, int? p)
            {
                int sl = p ?? 0;
                var gs = bc.Reader.GS;
                // The raw twip value is saved before any conversion because \slmult, which
                // follows, needs it in twips.
                gs.ParagraphState._sl = sl;
                // A negative value means exact spacing: \sl-360 gives Exactly at 18 points.
                if (sl < 0)
                {
                    gs.ParagraphData.LineSpacingRule = LineSpacingRule.Exactly;
                    gs.ParagraphData.LineSpacing = LengthUnitConverter.ToPoint(-sl, LengthUnit.Twip);
                }
                else if (sl > 0)
                {
                    // A positive value means a minimum: \sl360 gives AtLeast at 18 points.
                    gs.ParagraphData.LineSpacingRule = LineSpacingRule.AtLeast;
                    gs.ParagraphData.LineSpacing = LengthUnitConverter.ToPoint(sl, LengthUnit.Twip);
                }
                else
                {
                    // Zero selects Multiple without touching LineSpacing, so the earlier spacing
                    // value stays.
                    gs.ParagraphData.LineSpacingRule = LineSpacingRule.Multiple;
                }
            }

            private static void kw_slmult(BlockCollector bc, int? p)
            {
                var gs = bc.Reader.GS;
                // Only \slmult1 changes anything; \slmult0 or a bare \slmult leaves the rule that
                // \sl set.
                if ((p ?? 0) == 1)
                {
                    gs.ParagraphData.LineSpacingRule = LineSpacingRule.Multiple;
                    if (gs.ParagraphState._sl > 0)
                    {
                        // The stored twips are divided by 240, the height of a single line, so
                        // \sl480\slmult1 gives a multiple of 2.0 and \sl360 gives 1.5.
                        gs.ParagraphData.LineSpacing = gs.ParagraphState._sl / 240.0;
                    }
                    else
                    {
                        // A zero or negative \sl before \slmult1 falls back to single spacing;
                        // this also overrides an Exactly rule set by a negative \sl.
                        gs.ParagraphData.LineSpacing = 1;
                    }
                }
            }

            private static void kw_indmirror(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.MirrorIndents = true;
            }

            private static void kw_contextualspace(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.NoSpaceBetweenParagraphsOfSameStyle = true;
            }

            private static void kw_outlinelevel(BlockCollector bc, int? p)
            {
                int l = p ?? 0;
                // The level is clamped to 0..8 and then raised by one before the cast:
                // \outlinelevel0 gives (OutlineLevel)1, values above 8 give 9, and negative values
                // give 1.
                bc.Reader.GS.ParagraphData.OutlineLevel = (OutlineLevel)(Math.Max(0, Math.Min(l, 8)) + 1);
            }

            private static void kw_pagebb(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.PageBreakBefore = true;
            }

            private static void kw_ltrpar(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.RightToLeft = false;
            }

            private static void kw_rtlpar(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.RightToLeft = true;
            }

            private static void kw_sb(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.SpaceBefore = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_sa(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.SpaceAfter = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
            }

            private static void kw_sbauto(BlockCollector bc, int? p)
            {
                // A bare \sbauto or \sbauto1 turns autospacing on; any other number turns it off.
                bc.Reader.GS.ParagraphData.BeforeAutospacing = (p ?? 1) == 1;
            }

            private static void kw_saauto(BlockCollector bc, int? p)
            {
                // Same rule as kw_sbauto, applied to the space after.
                bc.Reader.GS.ParagraphData.AfterAutospacing = (p ?? 1) == 1;
            }

            private static void kw_widctlpar(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.WidowControl = true;
            }

            private static void kw_nowidctlpar(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphData.WidowControl = false;
            }

            #endregion

            #region Tab Stops

            private static void kw_tqr(BlockCollector bc, int? p)
            {
                // The \tq handlers only set the pending alignment; it takes effect when the next
                // \tx builds a tab.
                bc.Reader.GS.TabStop.Alignment = TabStopAlignment.Right;
            }

            private static void kw_tqc(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TabStop.Alignment = TabStopAlignment.Center;
            }

            private static void kw_tqdec(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TabStop.Alignment = TabStopAlignment.Decimal;
            }

            /// <summary>
            /// Adds a bar tab at once, using the pending leader.
            /// </summary>
            private static void kw_tb(BlockCollector bc, int? p)
            {
                GroupState gs = bc.Reader.GS;
                double position = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                // The alignment is always Bar, so any pending \tq alignment is ignored, though the
                // pending leader is still used.
                TabStop tab = new TabStop(position, TabStopAlignment.Bar, gs.TabStop.Leader);
                gs.ParagraphTabs.Add(tab);
                // The pending tab state is replaced by a new one with Left alignment, so a leader
                // or alignment given before this tab does not carry over to the next one.
                gs.TabStop = new GroupState.TabStopState() { Alignment = TabStopAlignment.Left };
            }

            private static void kw_tldot(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TabStop.Leader = TabCharacterLeader.Dot;
            }

            private static void kw_tlmdot(BlockCollector bc, int? p)
            {
                // \tlmdot maps to Dot, the same leader as \tldot.
                bc.Reader.GS.TabStop.Leader = TabCharacterLeader.Dot;
            }

            private static void kw_tlhyph(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TabStop.Leader = TabCharacterLeader.Hyphen;
            }

            private static void kw_tlul(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TabStop.Leader = TabCharacterLeader.Underscore;
            }

            /// <summary>
            /// Builds a tab stop at the given position from the pending alignment and leader, then
            /// resets the pending state.
            /// </summary>
            private static void kw_tx(BlockCollector bc, int? p)
            {
                GroupState gs = bc.Reader.GS;
                double position = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip);
                // Positions beyond ±1584.05 points are dropped silently; \tx40000 (2000 points) is
                // skipped, and the pending alignment and leader then stay for the next \tx.
                if (position < -1584.05 || position > 1584.05)
                {
                    return;
                }
                TabStop tab = new TabStop(position, gs.TabStop.Alignment, gs.TabStop.Leader);
                gs.ParagraphTabs.Add(tab);
                // The reset follows the Add, so each tab keeps the settings given just before it
                // and the next tab starts from Left.
                gs.TabStop = new GroupState.TabStopState() { Alignment = TabStopAlignment.Left };
            }

            private static void kw_ptablnone(BlockCollector bc, int? p)
            {
                // AbsTabLeader is separate from the normal tab leader and is read only by the
                // \pmartab and \pindtab handlers that follow.
                bc.Reader.GS.TabStop.AbsTabLeader = TabCharacterLeader.None;
            }

            private static void kw_ptabldot(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TabStop.AbsTabLeader = TabCharacterLeader.Dot;
            }

            private static void kw_ptablminus(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TabStop.AbsTabLeader = TabCharacterLeader.Hyphen;
            }

            private static void kw_ptabluscore(BlockCollector bc, int? p)
            {
                bc.Reader.GS.TabStop.AbsTabLeader = TabCharacterLeader.Underscore;
            }

            private static void kw_ptablmdot(BlockCollector bc, int? p)
            {
                // \ptablmdot maps to Dot, the same as \ptabldot.
                bc.Reader.GS.TabStop.AbsTabLeader = TabCharacterLeader.Dot;
            }

            /// <summary>
            /// Builds an absolute-position tab at once, anchored to the margin with left alignment,
            /// using the current absolute-tab leader, and adds it to the collector's inlines in
            /// reading order.
            /// </summary>
            private static void kw_pmartabql(BlockCollector bc, int? p)
            {
                AbsolutePositionTabCharacter t = new AbsolutePositionTabCharacter(bc.Reader._document, AbsolutePositionTabAlignment.Left, AbsolutePositionTabAnchor.Margin, bc.Reader.GS.TabStop.AbsTabLeader);
                // The tab takes the character format in effect at this point, from
                // GetCharacterFormat(true), so formatting keywords that come later do not affect
                // it.
                t.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(t);
            }

            private static void kw_pmartabqc(BlockCollector bc, int? p)
            {
                AbsolutePositionTabCharacter t = new AbsolutePositionTabCharacter(bc.Reader._document, AbsolutePositionTabAlignment.Center, AbsolutePositionTabAnchor.Margin, bc.Reader.GS.TabStop.AbsTabLeader);
                t.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(t);
            }

            private static void kw_pmartabqr(BlockCollector bc, int? p)
            {
                AbsolutePositionTabCharacter t = new AbsolutePositionTabCharacter(bc.Reader._document, AbsolutePositionTabAlignment.Right, AbsolutePositionTabAnchor.Margin, bc.Reader.GS.TabStop.AbsTabLeader);
                t.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(t);
            }

            /// <summary>
            /// Same as the margin variants, but the tab is anchored to the indent.
            /// </summary>
            private static void kw_pindtabql(BlockCollector bc, int? p)
            {
                AbsolutePositionTabCharacter t = new AbsolutePositionTabCharacter(bc.Reader._document, AbsolutePositionTabAlignment.Left, AbsolutePositionTabAnchor.Indent, bc.Reader.GS.TabStop.AbsTabLeader);
                t.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(t);
            }

            private static void kw_pindtabqc(BlockCollector bc, int? p)
            {
                AbsolutePositionTabCharacter t = new AbsolutePositionTabCharacter(bc.Reader._document, AbsolutePositionTabAlignment.Center, AbsolutePositionTabAnchor.Indent, bc.Reader.GS.TabStop.AbsTabLeader);
                t.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(t);
            }

            private static void kw_pindtabqr(BlockCollector bc, int? p)
            {
                AbsolutePositionTabCharacter t = new AbsolutePositionTabCharacter(bc.Reader._document, AbsolutePositionTabAlignment.Right, AbsolutePositionTabAnchor.Indent, bc.Reader.GS.TabStop.AbsTabLeader);
                t.CharacterFormat = bc.Reader.GS.GetCharacterFormat(true);
                bc._inlines.Add(t);
            }

            #endregion

            #region Frames

            /// <summary>
            /// The frame width is stored as a raw number with no twip-to-point conversion, unlike
            /// the paragraph indents; a missing number becomes 0.
            /// </summary>
            private static void kw_absw(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._absw = p ?? 0;
            }

            private static void kw_absh(BlockCollector bc, int? p)
            {
                // The frame height is stored raw as well; a missing number becomes 0.
                bc.Reader.GS.ParagraphState._absh = p ?? 0;
            }

            private static void kw_phmrg(BlockCollector bc, int? p)
            {
                // The \ph handlers overwrite a single horizontal anchor value, so the last one
                // read wins.
                bc.Reader.GS.ParagraphState._hpa = HorizontalPositionAnchor.Margin;
            }

            private static void kw_phpg(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._hpa = HorizontalPositionAnchor.Page;
            }

            private static void kw_phcol(BlockCollector bc, int? p)
            {
                bc.Reader.GS.ParagraphState._hpa = HorizontalPositionAnchor.Column;
            }

            private static void kw_posx(BlockCollector bc, int? p)
            {
                // The horizontal frame position is stored raw, with no unit conversion.
                bc.Reader.GS.ParagraphState._posx = p ?? 0;
            }

            #endregion
        }
    }
}
