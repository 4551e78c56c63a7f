/*
 * Handlers for RTF control words, each taking the block collector and an optional numeric
 * parameter and writing into the reader's current group state (bc.Reader.GS); a missing parameter
 * is read as 0 throughout. Border keywords work in two steps: a target keyword records a border
 * family and side in GS.Border, and later style, color, width and spacing keywords pass their
 * value to GS.SetBorder. Cell keywords build up GS.CellX until kw_cellx stores a copy in GS.Cells
 * and starts a fresh item, so a cell's formatting must come before its \cellx. Row and table
 * keywords mostly store raw numbers in GS.TableState or GS.RowData for use elsewhere.
 */
using System;
using System.Drawing;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;
using DrawingColor = System.Drawing.Color;

namespace PrivovanSoft.Document.Rtf
{
    partial class RtfReader
    {
        private partial class BlockCollector : DestinationBase
        {
            #region Footnotes

            /// <summary>
            /// Endnote numbering format: each of these five handlers ignores its parameter and
            /// overwrites EndnoteSettings.NumberStyle, so the last one read in a group wins.
            /// </summary>
            private static void kw_saftnnalc(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.EndnoteSettings.NumberStyle = NumberStyle.LowerLetter; }
            private static void kw_saftnnauc(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.EndnoteSettings.NumberStyle = NumberStyle.UpperLetter; }
            private static void kw_saftnnrlc(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.EndnoteSettings.NumberStyle = NumberStyle.LowerRoman; }
            private static void kw_saftnnruc(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.EndnoteSettings.NumberStyle = NumberStyle.UpperRoman; }
            private static void kw_saftnnchi(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.EndnoteSettings.NumberStyle = NumberStyle.Chicago; }

            #endregion

            #region Borders

            /// <summary>
            /// Nil and None (kw_brdrnone) are separate BorderStyle values and stay distinct here.
            /// </summary>
            private static void kw_brdrnil(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Nil); }
            /// <summary>
            /// Clears the border only when the current target family is 3, the value the cell-side
            /// keywords below set; for any other target this keyword does nothing.
            /// </summary>
            private static void kw_brdrtbl(RtfReader.BlockCollector bc, int? p) { if (bc.Reader.GS.Border.Border == 3) { bc.Reader.GS.SetBorder(BorderStyle.Nil); } }
            private static void kw_brdrs(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Single); }
            private static void kw_brdrth(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Thick); }
            private static void kw_brdrdb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Double); }
            private static void kw_brdrdot(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Dotted); }
            private static void kw_brdrdash(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Dashed); }
            private static void kw_brdrdashsm(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.DashSmallGap); }
            /// <summary>
            /// Both \brdrdashd and \brdrdashdot map to DotDash.
            /// </summary>
            private static void kw_brdrdashd(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.DotDash); }
            private static void kw_brdrdashdot(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.DotDash); }
            /// <summary>
            /// Both \brdrdashdd and \brdrdashdotdot map to DotDotDash.
            /// </summary>
            private static void kw_brdrdashdd(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.DotDotDash); }
            private static void kw_brdrdashdotdot(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.DotDotDash); }
            private static void kw_brdrinset(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Inset); }
            private static void kw_brdrnone(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.None); }
            private static void kw_brdroutset(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Outset); }
            private static void kw_brdrtriple(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Triple); }
            private static void kw_brdrtnthsg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.ThickThinSmallGap); }
            private static void kw_brdrthtnsg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.ThinThickSmallGap); }
            private static void kw_brdrtnthtnsg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.ThinThickThinSmallGap); }
            private static void kw_brdrtnthmg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.ThickThinMediumGap); }
            private static void kw_brdrthtnmg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.ThinThickMediumGap); }
            private static void kw_brdrtnthtnmg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.ThinThickThinMediumGap); }
            private static void kw_brdrtnthlg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.ThickThinLargeGap); }
            private static void kw_brdrthtnlg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.ThinThickLargeGap); }
            private static void kw_brdrtnthtnlg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.ThinThickThinLargeGap); }
            private static void kw_brdrwavy(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Wave); }
            private static void kw_brdrwavydb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.DoubleWave); }
            private static void kw_brdremboss(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Emboss3D); }
            private static void kw_brdrengrave(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(BorderStyle.Engrave3D) ; }
      
            /// <summary>
            /// The parameter is a color table index resolved through GetColor; with no parameter,
            /// index 0 is looked up.
            /// </summary>
            private static void kw_brdrcf(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.SetBorder(color: bc.Reader.GetColor(p ?? 0)); }
            /// <summary>
            /// Width arrives in twips and is stored in points; with a twip being 1/20 point,
            /// \brdrw15 becomes 0.75.
            /// </summary>
            private static void kw_brdrw(RtfReader.BlockCollector bc, int? p) { var v = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip); bc.Reader.GS.SetBorder(width: v); }
            /// <summary>
            /// Spacing between border and content uses the same twip-to-point conversion as the
            /// width, so \brsp40 gives 2 points.
            /// </summary>
            private static void kw_brsp(RtfReader.BlockCollector bc, int? p) { var v = LengthUnitConverter.ToPoint(p ?? 0, LengthUnit.Twip); bc.Reader.GS.SetBorder(space: v); }

            /// <summary>
            /// GS.Border.Border holds the target family for the style keywords that follow: 1 here,
            /// 2 for the paragraph sides, 3 for cell sides and diagonals, 4 for page sides. This
            /// one sets no side, so BorderType keeps whatever it held before.
            /// </summary>
            private static void kw_chbrdr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 1; }
            private static void kw_brdrl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 2; bc.Reader.GS.Border.BorderType = SingleBorderType.Left; }
            private static void kw_brdrt(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 2; bc.Reader.GS.Border.BorderType = SingleBorderType.Top; }
            private static void kw_brdrr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 2; bc.Reader.GS.Border.BorderType = SingleBorderType.Right; }
            private static void kw_brdrb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 2; bc.Reader.GS.Border.BorderType = SingleBorderType.Bottom; }
            /// <summary>
            /// \brdrbtw targets the horizontal border between paragraphs, stored as
            /// InsideHorizontal in family 2.
            /// </summary>
            private static void kw_brdrbtw(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 2; bc.Reader.GS.Border.BorderType = SingleBorderType.InsideHorizontal; }
            /// <summary>
            /// Cell sides use family 3, the value kw_brdrtbl tests before clearing.
            /// </summary>
            private static void kw_clbrdrl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 3; bc.Reader.GS.Border.BorderType = SingleBorderType.Left; }
            private static void kw_clbrdrt(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 3; bc.Reader.GS.Border.BorderType = SingleBorderType.Top; }
            private static void kw_clbrdrr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 3; bc.Reader.GS.Border.BorderType = SingleBorderType.Right; }
            private static void kw_clbrdrb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 3; bc.Reader.GS.Border.BorderType = SingleBorderType.Bottom; }
            /// <summary>
            /// \cldglu maps to DiagonalDown and \cldgll to DiagonalUp.
            /// </summary>
            private static void kw_cldglu(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 3; bc.Reader.GS.Border.BorderType = SingleBorderType.DiagonalDown; }
            private static void kw_cldgll(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 3; bc.Reader.GS.Border.BorderType = SingleBorderType.DiagonalUp; }
            /// <summary>
            /// Page border sides use family 4.
            /// </summary>
            private static void kw_pgbrdrl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 4; bc.Reader.GS.Border.BorderType = SingleBorderType.Left; }
            private static void kw_pgbrdrt(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 4; bc.Reader.GS.Border.BorderType = SingleBorderType.Top; }
            private static void kw_pgbrdrr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 4; bc.Reader.GS.Border.BorderType = SingleBorderType.Right; }
            private static void kw_pgbrdrb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Border.Border = 4; bc.Reader.GS.Border.BorderType = SingleBorderType.Bottom; }

            #endregion

            #region Table
            /// <summary>
            /// Merge markers are stored as raw flags on the pending cell: \clmgf and \clmrg for
            /// horizontal first and continued cells, \clvmgf and \clvmrg for vertical ones.
            /// </summary>
            private static void kw_clmgf(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clmgf = true; }
            private static void kw_clmrg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clmrg = true; }
            private static void kw_clvmgf(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clvmgf = true; }
            private static void kw_clvmrg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clvmrg = true; }
            /// <summary>
            /// Cell padding values are kept unconverted in CellState, unlike border widths above,
            /// which become points at once.
            /// </summary>
            private static void kw_clpadfl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clpadfl = p ?? 0; }
            private static void kw_clpadft(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clpadft = p ?? 0; }
            private static void kw_clpadfb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clpadfb = p ?? 0; }
            private static void kw_clpadfr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clpadfr = p ?? 0; }
            private static void kw_clpadl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clpadl = p ?? 0; }
            private static void kw_clpadt(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clpadt = p ?? 0; }
            private static void kw_clpadb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clpadb = p ?? 0; }
            private static void kw_clpadr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clpadr = p ?? 0; }
            /// <summary>
            /// \clshdng and \clshdngraw write the same field, so whichever comes later in the group
            /// overrides the earlier one.
            /// </summary>
            private static void kw_clshdng(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clshdng = p ?? 0; }
            private static void kw_clshdngraw(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clshdng = p ?? 0; }
            /// <summary>
            /// The parameter is a color table index; \clcbpatraw below behaves identically and also
            /// writes BackgroundColor.
            /// </summary>
            private static void kw_clcbpat(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.BackgroundColor = bc.Reader.GetColor(p ?? 0); }
            private static void kw_clcbpatraw(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.BackgroundColor = bc.Reader.GetColor(p ?? 0); }
            /// <summary>
            /// Clears any background color set earlier for the pending cell by assigning
            /// Color.Empty.
            /// </summary>
            private static void kw_clshdrawnil(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.BackgroundColor = Color.Empty; }
            private static void kw_clFitText(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.FitText = true; }
            private static void kw_clvertalt(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.VerticalAlignment = VerticalAlignment.Top; }
            private static void kw_clvertalc(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.VerticalAlignment = VerticalAlignment.Center; }
            private static void kw_clvertalb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.VerticalAlignment = VerticalAlignment.Bottom; }
            /// <summary>
            /// Each of these three keywords replaces the pending cell's TextDirection, so only the
            /// last one before \cellx takes effect.
            /// </summary>
            private static void kw_cltxlrtb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.TextDirection = TextDirection.LeftToRight; }
            private static void kw_cltxbtlr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.TextDirection = TextDirection.BottomToTop; }
            private static void kw_cltxtbrl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.TextDirection = TextDirection.TopToBottom; }
            /// <summary>
            /// Turns wrapping off on the pending cell; nothing in this file sets WrapText back to
            /// true.
            /// </summary>
            private static void kw_clNoWrap(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellData.WrapText = false; }
            /// <summary>
            /// Width type and preferred width are stored raw and interpreted elsewhere.
            /// </summary>
            private static void kw_clftsWidth(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clftsWidth = p ?? 0; }
            private static void kw_clwWidth(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.CellX.CellState._clwWidth = p ?? 0; }
            /// <summary>
            /// Ends the definition of one cell: the accumulated CellX is copied into the row's
            /// Cells list and replaced by a new item, so formatting keywords after this apply to
            /// the next cell. For a row with \cellx1000 and \cellx2000, Cells gets two entries in
            /// source order.
            /// </summary>
            private static void kw_cellx(RtfReader.BlockCollector bc, int? p)
            {
                RtfReader.GroupState gs = bc.Reader.GS;

                // The parameter is the cell's right boundary; EnsureCellFormat runs before the
                // copy, so any change it makes to CellX is part of the stored cell.
                gs.EnsureCellFormat(p ?? 0);
                gs.Cells.Add(gs.CellX.Clone());
                gs.CellX = new RtfReader.GroupState.CellXItem();
            }

            /// <summary>
            /// Row gap and left position are kept as raw numbers in TableState.
            /// </summary>
            private static void kw_trgaph(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trgaph = p ?? 0; }
            private static void kw_trleft(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trleft = p ?? 0; }
            private static void kw_trftsWidth(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trftsWidth = p ?? 0; }
            private static void kw_trwWidth(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trwWidth = p ?? 0; }
            /// <summary>
            /// The sign of the parameter picks the height rule.
            /// </summary>
            private static void kw_trrh(RtfReader.BlockCollector bc, int? p)
            {
                // For example \trrh300 gives 15 points AtLeast, \trrh-400 gives 20 points Exact
                // using the absolute value, and \trrh0 or no parameter gives Auto with height 0.
                var val = p ?? 0;
                if (val > 0)
                    bc.Reader.GS.RowData.Height = new TableRowHeight(LengthUnitConverter.ToPoint(val, LengthUnit.Twip), HeightRule.AtLeast);
                else if (val < 0)
                    bc.Reader.GS.RowData.Height = new TableRowHeight(LengthUnitConverter.ToPoint(-val, LengthUnit.Twip), HeightRule.Exact);
                else
                    bc.Reader.GS.RowData.Height = new TableRowHeight(0, HeightRule.Auto);
            }
            /// <summary>
            /// Marks the current row as the table's last row in TableState.
            /// </summary>
            private static void kw_lastrow(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._lastrow = true; }
            /// <summary>
            /// \trkeep keeps the row on one page; \trhdr below marks it to repeat at the top of
            /// each page.
            /// </summary>
            private static void kw_trkeep(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.RowData.AllowBreakAcrossPages = false; }
            private static void kw_trhdr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.RowData.RepeatOnEachPage = true; }
            /// <summary>
            /// Row padding units and amounts are stored raw; the f-suffixed keywords and the plain
            /// ones write separate fields.
            /// </summary>
            private static void kw_trpaddfb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trpaddfb = p ?? 0; }
            private static void kw_trpaddfl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trpaddfl = p ?? 0; }
            private static void kw_trpaddfr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trpaddfr = p ?? 0; }
            private static void kw_trpaddft(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trpaddft = p ?? 0; }
            private static void kw_trpaddb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trpaddb = p ?? 0; }
            private static void kw_trpaddl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trpaddl = p ?? 0; }
            private static void kw_trpaddr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trpaddr = p ?? 0; }
            private static void kw_trpaddt(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trpaddt = p ?? 0; }
            /// <summary>
            /// Row cell spacing keywords follow the same pattern as padding: raw values, separate
            /// fields for the f-suffixed variants.
            /// </summary>
            private static void kw_trspdb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trspdb = p ?? 0; }
            private static void kw_trspdl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trspdl = p ?? 0; }
            private static void kw_trspdr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trspdr = p ?? 0; }
            private static void kw_trspdt(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trspdt = p ?? 0; }
            private static void kw_trspdfb(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trspdfb = p ?? 0; }
            private static void kw_trspdfl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trspdfl = p ?? 0; }
            private static void kw_trspdfr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trspdfr = p ?? 0; }
            private static void kw_trspdft(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._trspdft = p ?? 0; }
            /// <summary>
            /// Records the style kind 2 and id, then keeps the table style only when the id is
            /// found in _styles and the entry is a TableStyle. An id that is unknown or names
            /// another kind of style leaves TableState.Style null; a missing parameter looks up id
            /// 0.
            /// </summary>
            private static void kw_ts(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.Style._style = 2; bc.Reader.GS.Style._id = p ?? 0; Style s; if (bc.Reader._styles.TryGetValue(p ?? 0, out s) && s is TableStyle) { bc.Reader.GS.TableState.Style = s as TableStyle; } else { bc.Reader.GS.TableState.Style = null; } }
            /// <summary>
            /// Table indent amount and its unit type are stored raw.
            /// </summary>
            private static void kw_tblind(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tblind = p ?? 0; }
            private static void kw_tblindtype(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tblindtype = p ?? 0; }

            // Table position.
            private static void kw_tdfrmtxtLeft(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tdfrmtxtLeft = p ?? 0; }
            /// <summary>
            /// Distances between the positioned table and surrounding text, one field per side,
            /// kept unconverted.
            /// </summary>
            private static void kw_tdfrmtxtRight(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tdfrmtxtRight = p ?? 0; }
            private static void kw_tdfrmtxtTop(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tdfrmtxtTop = p ?? 0; }
            private static void kw_tdfrmtxtBottom(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tdfrmtxtBottom = p ?? 0; }
            /// <summary>
            /// Horizontal anchor: each of these three keywords replaces _hpa, so the last one read
            /// wins.
            /// </summary>
            private static void kw_tphcol(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._hpa = HorizontalPositionAnchor.Column; }
            private static void kw_tphmrg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._hpa = HorizontalPositionAnchor.Margin; }
            private static void kw_tphpg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._hpa = HorizontalPositionAnchor.Page; }
            /// <summary>
            /// \tposnegx stores the negated value in the same field as \tposx, so \tposnegx200
            /// gives -200 and the later of the two keywords wins.
            /// </summary>
            private static void kw_tposnegx(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tposx = -(p ?? 0); }
            private static void kw_tposx(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tposx = p ?? 0; }
            /// <summary>
            /// Named horizontal alignments go into _hpt, separate from the numeric offset in
            /// _tposx, so both can be present at once.
            /// </summary>
            private static void kw_tposxc(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._hpt = HorizontalPositionType.Center; }
            private static void kw_tposxi(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._hpt = HorizontalPositionType.Inside; }
            private static void kw_tposxl(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._hpt = HorizontalPositionType.Left; }
            private static void kw_tposxo(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._hpt = HorizontalPositionType.Outside; }
            private static void kw_tposxr(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._hpt = HorizontalPositionType.Right; }
            /// <summary>
            /// Vertical anchor, stored in _vpa the same way the horizontal anchor is stored in
            /// _hpa.
            /// </summary>
            private static void kw_tpvmrg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._vpa = VerticalPositionAnchor.Margin; }
            private static void kw_tpvpara(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._vpa = VerticalPositionAnchor.Paragraph; }
            private static void kw_tpvpg(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._vpa = VerticalPositionAnchor.Page; }
            /// <summary>
            /// Same negation rule as \tposnegx, for the vertical offset shared with \tposy.
            /// </summary>
            private static void kw_tposnegy(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tposy = -(p ?? 0); }
            private static void kw_tposy(RtfReader.BlockCollector bc, int? p) { bc.Reader.GS.TableState._tposy = p ?? 0; }
            #endregion        
        }
    }
}
