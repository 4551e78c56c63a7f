/*
 * Fills two static lookup tables that BlockCollector uses while it reads RTF. _kh maps each
 * control word to the KeywordHandler that reacts to it, and _dh maps a destination class to the
 * DestinationHandler for that class. The static constructor fills both tables once, before
 * BlockCollector is first used, so every BlockCollector instance shares them. Most control words
 * get their own kw_ handler. Some table-style words reuse the matching cell handler, and a few
 * groups go to the shared SkipGroup, DefaultHandler or SkipBinaryData handlers.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Rtf
{
    partial class RtfReader : PrivovanSoft.Document.IDocumentReader
    {
        #region BlockCollector destination

        private partial class BlockCollector : DestinationBase
        {
            /// <summary>
            /// The runtime runs this once per application domain, before the first static member
            /// access or instance creation. An exception here, such as a repeated key, makes every
            /// later use of BlockCollector throw TypeInitializationException.
            /// </summary>
            static BlockCollector()
            {
                // The default string comparer is ordinal and case-sensitive, which matches RTF
                // control words. "clFitText" and "clNoWrap" therefore match only with exactly this
                // casing. Dictionary.Add throws on a key that is already present, so each control
                // word may be registered only once in this method.
                _kh = new Dictionary<string, KeywordHandler>();
                // These first entries pass the method group directly, and the later entries wrap
                // it in new KeywordHandler. Both forms build the same delegate. A field pairs
                // \fldinst, which holds the instruction, with \fldrslt, which holds the last
                // computed result.
                _kh.Add("field", kw_field);
                _kh.Add("fldinst", kw_fldinst);

                // The ff* words describe a form field's properties inside the formfield
                // destination: its name, default text, format, help and status text, and entry and
                // exit macros.
                _kh.Add("formfield", kw_formfield);
                _kh.Add("ffl", kw_ffl);
                _kh.Add("ffname", kw_ffname);
                _kh.Add("ffdeftext", kw_ffdeftext);
                _kh.Add("ffformat", kw_ffformat);
                _kh.Add("ffhelptext", kw_ffhelptext);
                _kh.Add("ffstattext", kw_ffstattext);
                _kh.Add("ffentrymcr", kw_ffentrymcr);
                _kh.Add("ffexitmcr", kw_ffexitmcr);

                // \fldrslt holds the result text that a reader shows when it does not evaluate the
                // field instruction.
                _kh.Add("fldrslt", kw_fldrslt);

                // \csN picks a character style by index. \caps and \scaps are toggles, so \caps
                // turns the property on and \caps0 turns it off.
                _kh.Add("cs", kw_cs);
                _kh.Add("caps", kw_caps);
                _kh.Add("scaps", kw_scaps);


                // Character shading uses hundredths of a percent, so \chshdng2500 means 25%.
                // \chcfpat and \chcbpat are color-table indexes for the pattern's foreground and
                // background.
                _kh.Add("chshdng", new KeywordHandler(kw_chshdng));
                _kh.Add("chcfpat", new KeywordHandler(kw_chcfpat));
                _kh.Add("chcbpat", new KeywordHandler(kw_chcbpat));
                // \cbN and \cfN are indexes into the color table that the colortbl handler,
                // registered further down, builds.
                _kh.Add("cb", new KeywordHandler(kw_cb));
                _kh.Add("cf", new KeywordHandler(kw_cf));
                // \b, \i, \strike, \striked and \v are toggles: the bare word or a nonzero
                // parameter turns the property on, and a parameter of 0 turns it off. For example,
                // \b0 ends bold. \v is hidden text.
                _kh.Add("b", new KeywordHandler(kw_b));
                _kh.Add("striked", new KeywordHandler(kw_striked));
                _kh.Add("strike", new KeywordHandler(kw_strike));
                _kh.Add("v", new KeywordHandler(kw_v));
                // \highlightN is also a color-table index, not an RGB value.
                _kh.Add("highlight", new KeywordHandler(kw_highlight));
                _kh.Add("i", new KeywordHandler(kw_i));
                _kh.Add("kerning", new KeywordHandler(kw_kerning));
                _kh.Add("up", new KeywordHandler(kw_up));
                _kh.Add("dn", new KeywordHandler(kw_dn));
                // \charscalexN is a horizontal scale in percent, so 100 is normal width.
                _kh.Add("charscalex", new KeywordHandler(kw_charscalex));
                // \fsN is in half-points, so \fs24 is 12 points and \fs21 is 10.5 points.
                _kh.Add("fs", new KeywordHandler(kw_fs));
                // \fN is an index into the font table. \fcharset and \cpg normally appear inside
                // font table entries and give the charset or code page used to decode that font's
                // 8-bit text.
                _kh.Add("f", new KeywordHandler(kw_f));
                _kh.Add("fcharset", new KeywordHandler(kw_fcharset));
                _kh.Add("cpg", new KeywordHandler(kw_cpg));
                // \langN is a Windows language identifier applied to the text that follows.
                _kh.Add("lang", new KeywordHandler(kw_lang));
                _kh.Add("outl", new KeywordHandler(kw_outl));
                // The two expansion words use different units. \expndtwN is in twips, and \expndN
                // is in quarter-points. So \expnd4 and \expndtw20 both mean 1 point.
                _kh.Add("expndtw", new KeywordHandler(kw_expndtw));
                _kh.Add("expnd", new KeywordHandler(kw_expnd));
                // \sub and \super shrink and shift the text. \nosupersub turns both off.
                _kh.Add("sub", new KeywordHandler(kw_sub));
                _kh.Add("super", new KeywordHandler(kw_super));
                _kh.Add("nosupersub", new KeywordHandler(kw_nosupersub));
                _kh.Add("ulc", new KeywordHandler(kw_ulc));

                _kh.Add("ul", new KeywordHandler(kw_ul));

                _kh.Add("uld", new KeywordHandler(kw_uld));
                _kh.Add("uldash", new KeywordHandler(kw_uldash));
                _kh.Add("uldashd", new KeywordHandler(kw_uldashd));
                _kh.Add("uldashdd", new KeywordHandler(kw_uldashdd));
                _kh.Add("uldb", new KeywordHandler(kw_uldb));
                _kh.Add("ulhwave", new KeywordHandler(kw_ulhwave));
                _kh.Add("ulldash", new KeywordHandler(kw_ulldash));
                _kh.Add("ulnone", new KeywordHandler(kw_ulnone));
                _kh.Add("ulth", new KeywordHandler(kw_ulth));
                _kh.Add("ulthd", new KeywordHandler(kw_ulthd));
                _kh.Add("ulthdash", new KeywordHandler(kw_ulthdash));
                _kh.Add("ulthdashd", new KeywordHandler(kw_ulthdashd));
                _kh.Add("ulthdashdd", new KeywordHandler(kw_ulthdashdd));
                _kh.Add("ulthldash", new KeywordHandler(kw_ulthldash));
                _kh.Add("ululdbwave", new KeywordHandler(kw_ululdbwave));
                _kh.Add("ulw", new KeywordHandler(kw_ulw));
                _kh.Add("ulwave", new KeywordHandler(kw_ulwave));
                _kh.Add("uc", new KeywordHandler(kw_uc));
                _kh.Add("u", new KeywordHandler(kw_u));
                // \loch, \hich and \dbch choose which associated font applies to low-ANSI,
                // high-ANSI or double-byte characters. \ltrch and \rtlch set the run's direction.
                _kh.Add("loch", new KeywordHandler(kw_loch));
                _kh.Add("hich", new KeywordHandler(kw_hich));
                _kh.Add("dbch", new KeywordHandler(kw_dbch));
                _kh.Add("ltrch", new KeywordHandler(kw_ltrch));
                _kh.Add("rtlch", new KeywordHandler(kw_rtlch));
                // \fcs and \afN select the associated font used for complex-script or alternate
                // text.
                _kh.Add("fcs", new KeywordHandler(kw_fcs));
                _kh.Add("af", new KeywordHandler(kw_af));
                // \lsN points to a list override entry, and \ilvlN chooses the level within that
                // list. In RTF the level runs from 0 to 8.
                _kh.Add("ls", new KeywordHandler(kw_ls));
                _kh.Add("ilvl", new KeywordHandler(kw_ilvl));
                // \sN is the paragraph style index. \intbl marks the paragraph as table content,
                // and \itapN gives its nesting depth, so \itap2 is a table inside a table.
                _kh.Add("s", new KeywordHandler(kw_s));
                _kh.Add("intbl", new KeywordHandler(kw_intbl));
                _kh.Add("itap", new KeywordHandler(kw_itap));
                // These words set paragraph alignment: center, justified, left, right or
                // distributed.
                _kh.Add("qc", new KeywordHandler(kw_qc));
                _kh.Add("qj", new KeywordHandler(kw_qj));
                _kh.Add("ql", new KeywordHandler(kw_ql));
                _kh.Add("qr", new KeywordHandler(kw_qr));
                _kh.Add("qd", new KeywordHandler(kw_qd));
                // Paragraph shading follows the same units as character shading, so \shading5000
                // is 50%.
                _kh.Add("shading", new KeywordHandler(kw_shading));
                _kh.Add("cfpat", new KeywordHandler(kw_cfpat));
                _kh.Add("cbpat", new KeywordHandler(kw_cbpat));
                // \keep keeps the paragraph's lines on one page. \keepn keeps it with the next
                // paragraph.
                _kh.Add("keep", new KeywordHandler(kw_keep));
                _kh.Add("keepn", new KeywordHandler(kw_keepn));
                // Indents are in twips. \fi can be negative, so \li720\fi-360 gives a hanging
                // indent whose first line starts at 360 twips.
                _kh.Add("fi", new KeywordHandler(kw_fi));
                _kh.Add("li", new KeywordHandler(kw_li));
                // \lin and \rin are logical start and end indents, which swap sides in
                // right-to-left paragraphs.
                _kh.Add("lin", new KeywordHandler(kw_lin));
                _kh.Add("ri", new KeywordHandler(kw_ri));
                _kh.Add("rin", new KeywordHandler(kw_rin));
                // A positive \sl means the line is at least that high, and a negative \sl means it
                // is exactly that high. With \slmult1, the value is a multiple of 240, so
                // \sl360\slmult1 gives 1.5 lines.
                _kh.Add("sl", new KeywordHandler(kw_sl));
                _kh.Add("slmult", new KeywordHandler(kw_slmult));
                _kh.Add("indmirror", new KeywordHandler(kw_indmirror));
                _kh.Add("contextualspace", new KeywordHandler(kw_contextualspace));
                _kh.Add("outlinelevel", new KeywordHandler(kw_outlinelevel));
                _kh.Add("pagebb", new KeywordHandler(kw_pagebb));
                // \ltrpar and \rtlpar set the direction of the whole paragraph.
                _kh.Add("ltrpar", new KeywordHandler(kw_ltrpar));
                _kh.Add("rtlpar", new KeywordHandler(kw_rtlpar));
                // Space before and after is in twips. \sbauto1 and \saauto1 ask for automatic
                // spacing instead.
                _kh.Add("sb", new KeywordHandler(kw_sb));
                _kh.Add("sa", new KeywordHandler(kw_sa));
                _kh.Add("sbauto", new KeywordHandler(kw_sbauto));
                _kh.Add("saauto", new KeywordHandler(kw_saauto));
                // These two words turn widow and orphan control on and off.
                _kh.Add("widctlpar", new KeywordHandler(kw_widctlpar));
                _kh.Add("nowidctlpar", new KeywordHandler(kw_nowidctlpar));
                // The tab kind words (\tqr, \tqc, \tqdec) and leader words (\tldot and the others)
                // come before the \txN or \tbN that sets the position. In \tqr\tldot\tx5000, both
                // modifiers apply to the stop at 5000 twips.
                _kh.Add("tqr", new KeywordHandler(kw_tqr));
                _kh.Add("tqc", new KeywordHandler(kw_tqc));
                _kh.Add("tqdec", new KeywordHandler(kw_tqdec));
                _kh.Add("tb", new KeywordHandler(kw_tb));
                _kh.Add("tldot", new KeywordHandler(kw_tldot));
                _kh.Add("tlmdot", new KeywordHandler(kw_tlmdot));
                _kh.Add("tlhyph", new KeywordHandler(kw_tlhyph));
                _kh.Add("tlul", new KeywordHandler(kw_tlul));
                _kh.Add("tx", new KeywordHandler(kw_tx));
                // The ptab* words describe an absolute position tab: its leader, and whether it
                // aligns to the margin or the indent, to the left, center or right.
                _kh.Add("ptablnone", new KeywordHandler(kw_ptablnone));
                _kh.Add("ptabldot", new KeywordHandler(kw_ptabldot));
                _kh.Add("ptablminus", new KeywordHandler(kw_ptablminus));
                _kh.Add("ptabluscore", new KeywordHandler(kw_ptabluscore));
                _kh.Add("ptablmdot", new KeywordHandler(kw_ptablmdot));
                _kh.Add("pmartabql", new KeywordHandler(kw_pmartabql));
                _kh.Add("pmartabqc", new KeywordHandler(kw_pmartabqc));
                _kh.Add("pmartabqr", new KeywordHandler(kw_pmartabqr));
                _kh.Add("pindtabql", new KeywordHandler(kw_pindtabql));
                _kh.Add("pindtabqc", new KeywordHandler(kw_pindtabqc));
                _kh.Add("pindtabqr", new KeywordHandler(kw_pindtabqr));
                // Frame size and position words for an absolutely positioned paragraph. \absw and
                // \absh are in twips, and a negative \absh means an exact height.
                _kh.Add("absw", new KeywordHandler(kw_absw));
                _kh.Add("absh", new KeywordHandler(kw_absh));
                // The horizontal reference is the margin, the page or the column, and the vertical
                // reference is the margin, the page or the paragraph.
                _kh.Add("phmrg", new KeywordHandler(kw_phmrg));
                _kh.Add("phpg", new KeywordHandler(kw_phpg));
                _kh.Add("phcol", new KeywordHandler(kw_phcol));
                // \posxN and \posyN are offsets in twips. The posneg forms allow a negative
                // offset, and the letter forms use a named alignment instead of a number.
                _kh.Add("posx", new KeywordHandler(kw_posx));
                _kh.Add("posnegx", new KeywordHandler(kw_posnegx));
                _kh.Add("posxc", new KeywordHandler(kw_posxc));
                _kh.Add("posxi", new KeywordHandler(kw_posxi));
                _kh.Add("posxo", new KeywordHandler(kw_posxo));
                _kh.Add("posxr", new KeywordHandler(kw_posxr));
                _kh.Add("posxl", new KeywordHandler(kw_posxl));
                _kh.Add("pvmrg", new KeywordHandler(kw_pvmrg));
                _kh.Add("pvpg", new KeywordHandler(kw_pvpg));
                _kh.Add("pvpara", new KeywordHandler(kw_pvpara));
                _kh.Add("posy", new KeywordHandler(kw_posy));
                _kh.Add("posnegy", new KeywordHandler(kw_posnegy));
                _kh.Add("posyt", new KeywordHandler(kw_posyt));
                _kh.Add("posyc", new KeywordHandler(kw_posyc));
                _kh.Add("posyb", new KeywordHandler(kw_posyb));
                _kh.Add("posyin", new KeywordHandler(kw_posyin));
                _kh.Add("posyout", new KeywordHandler(kw_posyout));
                // Distance in twips between the frame and the text that wraps around it.
                _kh.Add("dfrmtxtx", new KeywordHandler(kw_dfrmtxtx));
                _kh.Add("dfrmtxty", new KeywordHandler(kw_dfrmtxty));
                // Drop cap settings: the number of lines the initial letter spans, and its type.
                _kh.Add("dropcapli", new KeywordHandler(kw_dropcapli));
                _kh.Add("dropcapt", new KeywordHandler(kw_dropcapt));
                // \clmgf marks the first cell of a horizontal merge, and \clmrg marks each cell
                // merged into it. \clvmgf and \clvmrg do the same vertically.
                _kh.Add("clmgf", new KeywordHandler(kw_clmgf));
                _kh.Add("clmrg", new KeywordHandler(kw_clmrg));
                _kh.Add("clvmgf", new KeywordHandler(kw_clvmgf));
                _kh.Add("clvmrg", new KeywordHandler(kw_clvmrg));
                // Each padding side uses a pair of words: \clpadfX gives the unit and \clpadX
                // gives the amount. In RTF, unit 3 means twips, so \clpadfl3\clpadl108 is a
                // 108-twip left padding.
                _kh.Add("clpadfl", new KeywordHandler(kw_clpadfl));
                _kh.Add("clpadft", new KeywordHandler(kw_clpadft));
                _kh.Add("clpadfb", new KeywordHandler(kw_clpadfb));
                _kh.Add("clpadfr", new KeywordHandler(kw_clpadfr));
                _kh.Add("clpadl", new KeywordHandler(kw_clpadl));
                _kh.Add("clpadt", new KeywordHandler(kw_clpadt));
                _kh.Add("clpadb", new KeywordHandler(kw_clpadb));
                _kh.Add("clpadr", new KeywordHandler(kw_clpadr));
                // \clshdngN is cell shading in hundredths of a percent. The raw form carries the
                // same value without the usual adjustment.
                _kh.Add("clshdng", new KeywordHandler(kw_clshdng));
                _kh.Add("clshdngraw", new KeywordHandler(kw_clshdngraw));
                // Table-style padding words reuse the cell padding handlers, so style defaults and
                // direct cell settings go through the same code.
                _kh.Add("tscellpaddfl", new KeywordHandler(kw_clpadfl));
                _kh.Add("tscellpaddft", new KeywordHandler(kw_clpadft));
                _kh.Add("tscellpaddfb", new KeywordHandler(kw_clpadfb));
                _kh.Add("tscellpaddfr", new KeywordHandler(kw_clpadfr));
                _kh.Add("tscellpaddl", new KeywordHandler(kw_clpadl));
                _kh.Add("tscellpaddt", new KeywordHandler(kw_clpadt));
                _kh.Add("tscellpaddb", new KeywordHandler(kw_clpadb));
                _kh.Add("tscellpaddr", new KeywordHandler(kw_clpadr));
                // \tscellcbpat shares kw_clcbpat in the same way the padding aliases share their
                // handlers.
                _kh.Add("clcbpat", new KeywordHandler(kw_clcbpat));
                _kh.Add("tscellcbpat", new KeywordHandler(kw_clcbpat));
                _kh.Add("clcbpatraw", new KeywordHandler(kw_clcbpatraw));
                // \clshdrawnil means the cell has no shading at all, which differs from 0%
                // shading.
                _kh.Add("clshdrawnil", new KeywordHandler(kw_clshdrawnil));
                _kh.Add("clFitText", new KeywordHandler(kw_clFitText));
                // The vertical alignment words for cells and their table-style forms share
                // handlers: top, center and bottom.
                _kh.Add("clvertalt", new KeywordHandler(kw_clvertalt));
                _kh.Add("clvertalc", new KeywordHandler(kw_clvertalc));
                _kh.Add("clvertalb", new KeywordHandler(kw_clvertalb));
                _kh.Add("tsvertalt", new KeywordHandler(kw_clvertalt));
                _kh.Add("tsvertalc", new KeywordHandler(kw_clvertalc));
                _kh.Add("tsvertalb", new KeywordHandler(kw_clvertalb));
                // Cell text flow: left-to-right top-to-bottom, bottom-to-top left-to-right, and
                // top-to-bottom right-to-left.
                _kh.Add("cltxlrtb", new KeywordHandler(kw_cltxlrtb));
                _kh.Add("cltxbtlr", new KeywordHandler(kw_cltxbtlr));
                _kh.Add("cltxtbrl", new KeywordHandler(kw_cltxtbrl));
                // \tsnowrap reuses kw_clNoWrap, so a style can turn off wrapping the same way a
                // cell does.
                _kh.Add("clNoWrap", new KeywordHandler(kw_clNoWrap));
                _kh.Add("tsnowrap", new KeywordHandler(kw_clNoWrap));
                // \clftsWidthN gives the unit of the \clwWidth value that follows, such as auto,
                // percent in fiftieths or twips.
                _kh.Add("clftsWidth", new KeywordHandler(kw_clftsWidth));
                _kh.Add("clwWidth", new KeywordHandler(kw_clwWidth));
                // \cellxN is the cell's right edge in twips, measured from the row's left edge,
                // not the cell's width. With \cellx2000\cellx5000, the second cell is 3000 twips
                // wide.
                _kh.Add("cellx", new KeywordHandler(kw_cellx));
                // \trgaphN is half the space between cells, in twips. \trleftN shifts the row's
                // left edge.
                _kh.Add("trgaph", new KeywordHandler(kw_trgaph));
                _kh.Add("trleft", new KeywordHandler(kw_trleft));
                _kh.Add("trftsWidth", new KeywordHandler(kw_trftsWidth));
                _kh.Add("trwWidth", new KeywordHandler(kw_trwWidth));
                // A positive \trrh means the row is at least that high, a negative one means
                // exactly that high, and 0 lets the row size itself.
                _kh.Add("trrh", new KeywordHandler(kw_trrh));
                // \trhdr repeats the row as a header on each page, and \trkeep keeps the row on
                // one page.
                _kh.Add("lastrow", new KeywordHandler(kw_lastrow));
                _kh.Add("trkeep", new KeywordHandler(kw_trkeep));
                _kh.Add("trhdr", new KeywordHandler(kw_trhdr));
                // Row default padding works like cell padding: the padf word gives the unit and
                // the padd word gives the amount for each side.
                _kh.Add("trpaddfb", new KeywordHandler(kw_trpaddfb));
                _kh.Add("trpaddfl", new KeywordHandler(kw_trpaddfl));
                _kh.Add("trpaddfr", new KeywordHandler(kw_trpaddfr));
                _kh.Add("trpaddft", new KeywordHandler(kw_trpaddft));
                _kh.Add("trpaddb", new KeywordHandler(kw_trpaddb));
                _kh.Add("trpaddl", new KeywordHandler(kw_trpaddl));
                _kh.Add("trpaddr", new KeywordHandler(kw_trpaddr));
                _kh.Add("trpaddt", new KeywordHandler(kw_trpaddt));
                // Row cell spacing uses the same unit-then-amount pairs as padding.
                _kh.Add("trspdb", new KeywordHandler(kw_trspdb));
                _kh.Add("trspdl", new KeywordHandler(kw_trspdl));
                _kh.Add("trspdr", new KeywordHandler(kw_trspdr));
                _kh.Add("trspdt", new KeywordHandler(kw_trspdt));
                _kh.Add("trspdfb", new KeywordHandler(kw_trspdfb));
                _kh.Add("trspdfl", new KeywordHandler(kw_trspdfl));
                _kh.Add("trspdfr", new KeywordHandler(kw_trspdfr));
                _kh.Add("trspdft", new KeywordHandler(kw_trspdft));
                // These words tie style formatting to parts of the table: banding size, first and
                // last rows and columns, odd and even bands, and the four corner cells.
                _kh.Add("tscbandsh", new KeywordHandler(kw_tscbandsh));
                _kh.Add("tscbandsv", new KeywordHandler(kw_tscbandsv));
                _kh.Add("tscfirstrow", new KeywordHandler(kw_tscfirstrow));
                _kh.Add("tsclastrow", new KeywordHandler(kw_tsclastrow));
                _kh.Add("tscfirstcol", new KeywordHandler(kw_tscfirstcol));
                _kh.Add("tsclastcol", new KeywordHandler(kw_tsclastcol));
                _kh.Add("tscbandhorzodd", new KeywordHandler(kw_tscbandhorzodd));
                _kh.Add("tscbandhorzeven", new KeywordHandler(kw_tscbandhorzeven));
                _kh.Add("tscbandvertodd", new KeywordHandler(kw_tscbandvertodd));
                _kh.Add("tscbandverteven", new KeywordHandler(kw_tscbandverteven));
                _kh.Add("tscnwcell", new KeywordHandler(kw_tscnwcell));
                _kh.Add("tscnecell", new KeywordHandler(kw_tscnecell));
                _kh.Add("tscswcell", new KeywordHandler(kw_tscswcell));
                _kh.Add("tscsecell", new KeywordHandler(kw_tscsecell));
                // \tsN selects a table style. \tblind and \tblindtype give the table indent and
                // its unit.
                _kh.Add("ts", new KeywordHandler(kw_ts));
                _kh.Add("tblind", new KeywordHandler(kw_tblind));
                _kh.Add("tblindtype", new KeywordHandler(kw_tblindtype));
                // Distance from a floating table to the text around it, for each side.
                _kh.Add("tdfrmtxtLeft", new KeywordHandler(kw_tdfrmtxtLeft));
                _kh.Add("tdfrmtxtRight", new KeywordHandler(kw_tdfrmtxtRight));
                _kh.Add("tdfrmtxtTop", new KeywordHandler(kw_tdfrmtxtTop));
                _kh.Add("tdfrmtxtBottom", new KeywordHandler(kw_tdfrmtxtBottom));
                // The tp* words mirror the paragraph frame words for a floating table: reference
                // frame plus either an offset or a named alignment.
                _kh.Add("tphcol", new KeywordHandler(kw_tphcol));
                _kh.Add("tphmrg", new KeywordHandler(kw_tphmrg));
                _kh.Add("tphpg", new KeywordHandler(kw_tphpg));
                _kh.Add("tposnegx", new KeywordHandler(kw_tposnegx));
                _kh.Add("tposx", new KeywordHandler(kw_tposx));
                _kh.Add("tposxc", new KeywordHandler(kw_tposxc));
                _kh.Add("tposxi", new KeywordHandler(kw_tposxi));
                _kh.Add("tposxl", new KeywordHandler(kw_tposxl));
                _kh.Add("tposxo", new KeywordHandler(kw_tposxo));
                _kh.Add("tposxr", new KeywordHandler(kw_tposxr));
                _kh.Add("tpvmrg", new KeywordHandler(kw_tpvmrg));
                _kh.Add("tpvpara", new KeywordHandler(kw_tpvpara));
                _kh.Add("tpvpg", new KeywordHandler(kw_tpvpg));
                _kh.Add("tposnegy", new KeywordHandler(kw_tposnegy));
                _kh.Add("tposy", new KeywordHandler(kw_tposy));
                _kh.Add("tposyb", new KeywordHandler(kw_tposyb));
                _kh.Add("tposyc", new KeywordHandler(kw_tposyc));
                _kh.Add("tposyil", new KeywordHandler(kw_tposyil));
                _kh.Add("tposyin", new KeywordHandler(kw_tposyin));
                _kh.Add("tposyout", new KeywordHandler(kw_tposyout));
                _kh.Add("tposyt", new KeywordHandler(kw_tposyt));
                // \trql, \trqc and \trqr align the whole row. They differ from paragraph alignment
                // inside cells.
                _kh.Add("trql", new KeywordHandler(kw_trql));
                _kh.Add("trqc", new KeywordHandler(kw_trqc));
                _kh.Add("trqr", new KeywordHandler(kw_trqr));
                // \trautofit1 lets the row's columns resize to their content. \trcbpat is the row
                // background color index.
                _kh.Add("trautofit", new KeywordHandler(kw_trautofit));
                _kh.Add("trcbpat", new KeywordHandler(kw_trcbpat));
                // The tbllk* words choose which conditional table-style parts apply, such as
                // header rows or banding.
                _kh.Add("tbllkhdrrows", new KeywordHandler(kw_tbllkhdrrows));
                _kh.Add("tbllklastrow", new KeywordHandler(kw_tbllklastrow));
                _kh.Add("tbllkhdrcols", new KeywordHandler(kw_tbllkhdrcols));
                _kh.Add("tbllklastcol", new KeywordHandler(kw_tbllklastcol));
                _kh.Add("tbllknorowband", new KeywordHandler(kw_tbllknorowband));
                _kh.Add("tbllknocolband", new KeywordHandler(kw_tbllknocolband));


                // \brdrnil and \brdrtbl both mean no border, but they come from different sources.
                _kh.Add("brdrnil", new KeywordHandler(kw_brdrnil));
                _kh.Add("brdrtbl", new KeywordHandler(kw_brdrtbl));

                // Border style words. Each one applies to the border side named by the side word
                // before it, such as \brdrt or \clbrdrl.
                _kh.Add("brdrs", new KeywordHandler(kw_brdrs));
                _kh.Add("brdrth", new KeywordHandler(kw_brdrth));
                _kh.Add("brdrdb", new KeywordHandler(kw_brdrdb));
                _kh.Add("brdrdot", new KeywordHandler(kw_brdrdot));
                _kh.Add("brdrdash", new KeywordHandler(kw_brdrdash));
                _kh.Add("brdrdashsm", new KeywordHandler(kw_brdrdashsm));
                _kh.Add("brdrdashd", new KeywordHandler(kw_brdrdashd));
                _kh.Add("brdrdashdot", new KeywordHandler(kw_brdrdashdot));
                _kh.Add("brdrdashdd", new KeywordHandler(kw_brdrdashdd));
                _kh.Add("brdrdashdotdot", new KeywordHandler(kw_brdrdashdotdot));
                _kh.Add("brdrinset", new KeywordHandler(kw_brdrinset));
                _kh.Add("brdrnone", new KeywordHandler(kw_brdrnone));
                _kh.Add("brdroutset", new KeywordHandler(kw_brdroutset));
                _kh.Add("brdrtriple", new KeywordHandler(kw_brdrtriple));
                _kh.Add("brdrtnthsg", new KeywordHandler(kw_brdrtnthsg));
                _kh.Add("brdrthtnsg", new KeywordHandler(kw_brdrthtnsg));
                _kh.Add("brdrtnthtnsg", new KeywordHandler(kw_brdrtnthtnsg));
                _kh.Add("brdrtnthmg", new KeywordHandler(kw_brdrtnthmg));
                _kh.Add("brdrthtnmg", new KeywordHandler(kw_brdrthtnmg));
                _kh.Add("brdrtnthtnmg", new KeywordHandler(kw_brdrtnthtnmg));
                _kh.Add("brdrtnthlg", new KeywordHandler(kw_brdrtnthlg));
                _kh.Add("brdrthtnlg", new KeywordHandler(kw_brdrthtnlg));
                _kh.Add("brdrtnthtnlg", new KeywordHandler(kw_brdrtnthtnlg));
                _kh.Add("brdrwavy", new KeywordHandler(kw_brdrwavy));
                _kh.Add("brdrwavydb", new KeywordHandler(kw_brdrwavydb));
                _kh.Add("brdremboss", new KeywordHandler(kw_brdremboss));
                _kh.Add("brdrengrave", new KeywordHandler(kw_brdrengrave));
                // In the sequence \brdrt\brdrs\brdrw10\brdrcf1, a top border is set with single
                // style, 10 twips wide and color index 1. \brsp is the spacing between the border
                // and the text, in twips.
                _kh.Add("brdrcf", new KeywordHandler(kw_brdrcf));
                _kh.Add("brdrw", new KeywordHandler(kw_brdrw));
                _kh.Add("brsp", new KeywordHandler(kw_brsp));
                // \chbrdr puts a border around the text of a run, not around the paragraph.
                _kh.Add("chbrdr", new KeywordHandler(kw_chbrdr));
                // Paragraph border sides. \brdrbtw is the border between consecutive paragraphs
                // that share the same border settings.
                _kh.Add("brdrl", new KeywordHandler(kw_brdrl));
                _kh.Add("brdrt", new KeywordHandler(kw_brdrt));
                _kh.Add("brdrr", new KeywordHandler(kw_brdrr));
                _kh.Add("brdrb", new KeywordHandler(kw_brdrb));
                _kh.Add("brdrbtw", new KeywordHandler(kw_brdrbtw));

                // Cell border sides and diagonals. \cldglu and \cldgll are the two diagonals.
                _kh.Add("clbrdrl", new KeywordHandler(kw_clbrdrl));
                _kh.Add("clbrdrt", new KeywordHandler(kw_clbrdrt));
                _kh.Add("clbrdrr", new KeywordHandler(kw_clbrdrr));
                _kh.Add("clbrdrb", new KeywordHandler(kw_clbrdrb));
                _kh.Add("cldglu", new KeywordHandler(kw_cldglu));
                _kh.Add("cldgll", new KeywordHandler(kw_cldgll));
                // Table-style border words reuse the cell handlers: \tsbrdrdgl maps to kw_cldglu
                // and \tsbrdrdgr maps to kw_cldgll.
                _kh.Add("tsbrdrl", new KeywordHandler(kw_clbrdrl));
                _kh.Add("tsbrdrt", new KeywordHandler(kw_clbrdrt));
                _kh.Add("tsbrdrr", new KeywordHandler(kw_clbrdrr));
                _kh.Add("tsbrdrb", new KeywordHandler(kw_clbrdrb));
                _kh.Add("tsbrdrdgl", new KeywordHandler(kw_cldglu));
                _kh.Add("tsbrdrdgr", new KeywordHandler(kw_cldgll));

                // Page border sides, which take the same style words as the other borders.
                _kh.Add("pgbrdrl", new KeywordHandler(kw_pgbrdrl));
                _kh.Add("pgbrdrt", new KeywordHandler(kw_pgbrdrt));
                _kh.Add("pgbrdrr", new KeywordHandler(kw_pgbrdrr));
                _kh.Add("pgbrdrb", new KeywordHandler(kw_pgbrdrb));






                // Document-wide page size and margins in twips. \paperw12240 is 8.5 inches, since
                // 1440 twips make an inch.
                _kh.Add("paperw", new KeywordHandler(kw_paperw));
                _kh.Add("paperh", new KeywordHandler(kw_paperh));
                _kh.Add("margl", new KeywordHandler(kw_margl));
                _kh.Add("margr", new KeywordHandler(kw_margr));
                _kh.Add("margt", new KeywordHandler(kw_margt));
                _kh.Add("margb", new KeywordHandler(kw_margb));
                _kh.Add("gutter", new KeywordHandler(kw_gutter));
                _kh.Add("landscape", new KeywordHandler(kw_landscape));
                // The sxn words override page size, margins, gutter and orientation for the
                // current section only.
                _kh.Add("pgwsxn", new KeywordHandler(kw_pgwsxn));
                _kh.Add("pghsxn", new KeywordHandler(kw_pghsxn));
                _kh.Add("marglsxn", new KeywordHandler(kw_marglsxn));
                _kh.Add("margrsxn", new KeywordHandler(kw_margrsxn));
                _kh.Add("margtsxn", new KeywordHandler(kw_margtsxn));
                _kh.Add("margbsxn", new KeywordHandler(kw_margbsxn));
                _kh.Add("guttersxn", new KeywordHandler(kw_guttersxn));
                _kh.Add("lndscpsxn", new KeywordHandler(kw_lndscpsxn));
                // \titlepg gives the section's first page its own header and footer. \headery and
                // \footery are distances in twips from the page edge.
                _kh.Add("titlepg", new KeywordHandler(kw_titlepg));
                _kh.Add("headery", new KeywordHandler(kw_headery));
                _kh.Add("footery", new KeywordHandler(kw_footery));
                // Section break kinds: none, new column, new page, even page or odd page.
                _kh.Add("sbknone", new KeywordHandler(kw_sbknone));
                _kh.Add("sbkcol", new KeywordHandler(kw_sbkcol));
                _kh.Add("sbkpage", new KeywordHandler(kw_sbkpage));
                _kh.Add("sbkeven", new KeywordHandler(kw_sbkeven));
                _kh.Add("sbkodd", new KeywordHandler(kw_sbkodd));
                // \colsN is the column count, \colsxN is the gap in twips, and \colno, \colsr and
                // \colw describe each column when the widths differ.
                _kh.Add("cols", new KeywordHandler(kw_cols));
                _kh.Add("colsx", new KeywordHandler(kw_colsx));
                _kh.Add("colno", new KeywordHandler(kw_colno));
                _kh.Add("colsr", new KeywordHandler(kw_colsr));
                _kh.Add("colw", new KeywordHandler(kw_colw));
                _kh.Add("linebetcol", new KeywordHandler(kw_linebetcol));
                // Line numbering: the step, the distance from the text, the start value, and when
                // numbering restarts.
                _kh.Add("linemod", new KeywordHandler(kw_linemod));
                _kh.Add("linex", new KeywordHandler(kw_linex));
                _kh.Add("linestarts", new KeywordHandler(kw_linestarts));
                _kh.Add("linerestart", new KeywordHandler(kw_linerestart));
                _kh.Add("lineppage", new KeywordHandler(kw_lineppage));
                _kh.Add("linecont", new KeywordHandler(kw_linecont));
                // Page numbering: the start number, restart or continue, and the number format,
                // such as decimal, Roman or letter.
                _kh.Add("pgnstarts", new KeywordHandler(kw_pgnstarts));
                _kh.Add("pgnrestart", new KeywordHandler(kw_pgnrestart));
                _kh.Add("pgncont", new KeywordHandler(kw_pgncont));
                _kh.Add("pgndec", new KeywordHandler(kw_pgndec));
                _kh.Add("pgnucrm", new KeywordHandler(kw_pgnucrm));
                _kh.Add("pgnlcrm", new KeywordHandler(kw_pgnlcrm));
                _kh.Add("pgnucltr", new KeywordHandler(kw_pgnucltr));
                _kh.Add("pgnlcltr", new KeywordHandler(kw_pgnlcltr));
                // Document-level footnote and endnote settings: where the notes go, the start
                // number, restart rules and number format.
                _kh.Add("ftntj", new KeywordHandler(kw_ftntj));
                _kh.Add("ftnbj", new KeywordHandler(kw_ftnbj));
                _kh.Add("aendnotes", new KeywordHandler(kw_aendnotes));
                _kh.Add("aenddoc", new KeywordHandler(kw_aenddoc));
                _kh.Add("ftnstart", new KeywordHandler(kw_ftnstart));
                _kh.Add("aftnstart", new KeywordHandler(kw_aftnstart));
                _kh.Add("ftnrstpg", new KeywordHandler(kw_ftnrstpg));
                _kh.Add("ftnrestart", new KeywordHandler(kw_ftnrestart));
                _kh.Add("ftnrstcont", new KeywordHandler(kw_ftnrstcont));
                _kh.Add("aftnrestart", new KeywordHandler(kw_aftnrestart));
                _kh.Add("aftnrstcont", new KeywordHandler(kw_aftnrstcont));
                // ftnn* sets the footnote number format and aftnn* the endnote number format:
                // Arabic, lowercase or uppercase letters, Roman, or symbol characters.
                _kh.Add("ftnnar", new KeywordHandler(kw_ftnnar));
                _kh.Add("ftnnalc", new KeywordHandler(kw_ftnnalc));
                _kh.Add("ftnnauc", new KeywordHandler(kw_ftnnauc));
                _kh.Add("ftnnrlc", new KeywordHandler(kw_ftnnrlc));
                _kh.Add("ftnnruc", new KeywordHandler(kw_ftnnruc));
                _kh.Add("ftnnchi", new KeywordHandler(kw_ftnnchi));
                _kh.Add("aftnnar", new KeywordHandler(kw_aftnnar));
                _kh.Add("aftnnalc", new KeywordHandler(kw_aftnnalc));
                _kh.Add("aftnnauc", new KeywordHandler(kw_aftnnauc));
                _kh.Add("aftnnrlc", new KeywordHandler(kw_aftnnrlc));
                _kh.Add("aftnnruc", new KeywordHandler(kw_aftnnruc));
                _kh.Add("aftnnchi", new KeywordHandler(kw_aftnnchi));
                // The s-prefixed forms set the same footnote and endnote options for the current
                // section only.
                _kh.Add("sftntj", new KeywordHandler(kw_sftntj));
                _kh.Add("sftnbj", new KeywordHandler(kw_sftnbj));
                _kh.Add("sftnstart", new KeywordHandler(kw_sftnstart));
                _kh.Add("saftnstart", new KeywordHandler(kw_saftnstart));
                _kh.Add("sftnrstpg", new KeywordHandler(kw_sftnrstpg));
                _kh.Add("sftnrestart", new KeywordHandler(kw_sftnrestart));
                _kh.Add("sftnrstcont", new KeywordHandler(kw_sftnrstcont));
                _kh.Add("saftnrestart", new KeywordHandler(kw_saftnrestart));
                _kh.Add("saftnrstcont", new KeywordHandler(kw_saftnrstcont));
                _kh.Add("sftnnar", new KeywordHandler(kw_sftnnar));
                _kh.Add("sftnnalc", new KeywordHandler(kw_sftnnalc));
                _kh.Add("sftnnauc", new KeywordHandler(kw_sftnnauc));
                _kh.Add("sftnnrlc", new KeywordHandler(kw_sftnnrlc));
                _kh.Add("sftnnruc", new KeywordHandler(kw_sftnnruc));
                _kh.Add("sftnnchi", new KeywordHandler(kw_sftnnchi));
                _kh.Add("saftnnar", new KeywordHandler(kw_saftnnar));
                _kh.Add("saftnnalc", new KeywordHandler(kw_saftnnalc));
                _kh.Add("saftnnauc", new KeywordHandler(kw_saftnnauc));
                _kh.Add("saftnnrlc", new KeywordHandler(kw_saftnnrlc));
                _kh.Add("saftnnruc", new KeywordHandler(kw_saftnnruc));
                _kh.Add("saftnnchi", new KeywordHandler(kw_saftnnchi));
                _kh.Add("nonesttables", new KeywordHandler(SkipGroup));
                _kh.Add("shprslt", new KeywordHandler(SkipGroup));
                // Only the ANSI part of an "upr" group is skipped, by kw_upr. Its nested "ud"
                // group, registered on its own further down, holds the Unicode form and is read
                // through DefaultHandler.
                _kh.Add("upr", new KeywordHandler(kw_upr));
                // \nesttableprops is a wrapper, so DefaultHandler reads its content normally.
                _kh.Add("nesttableprops", new KeywordHandler(DefaultHandler));
                // Document settings: zoom kind and percent, and the default tab width in twips.
                _kh.Add("viewzk", new KeywordHandler(kw_viewzk));
                _kh.Add("viewscale", new KeywordHandler(kw_viewscale));
                _kh.Add("deftab", new KeywordHandler(kw_deftab));
                // \deffN names the font-table index used when no \f is given. \adeff and the stshf
                // words set the matching defaults for associated fonts and the stylesheet.
                _kh.Add("deff", new KeywordHandler(kw_deff));
                _kh.Add("adeff", new KeywordHandler(kw_adeff));
                _kh.Add("stshfdbch", new KeywordHandler(kw_stshfdbch));
                _kh.Add("stshfloch", new KeywordHandler(kw_stshfloch));
                _kh.Add("stshfhich", new KeywordHandler(kw_stshfhich));
                _kh.Add("stshfbi", new KeywordHandler(kw_stshfbi));
                // Default language identifiers for regular, East Asian and associated text.
                _kh.Add("deflang", new KeywordHandler(kw_deflang));
                _kh.Add("deflangfe", new KeywordHandler(kw_deflangfe));
                _kh.Add("adeflang", new KeywordHandler(kw_adeflang));
                // \ansicpgN is the code page used to decode 8-bit text bytes, such as \'e9, when
                // no font sets its own.
                _kh.Add("ansicpg", new KeywordHandler(kw_ansicpg));
                // \facingp enables facing pages, and \margmirror swaps the inner and outer margins
                // on even pages.
                _kh.Add("facingp", new KeywordHandler(kw_facingp));
                _kh.Add("margmirror", new KeywordHandler(kw_margmirror));

                // Typography switches for compression and expansion, number indentation and
                // automatic spacing.
                _kh.Add("jcompress", new KeywordHandler(kw_jcompress));
                _kh.Add("jexpand", new KeywordHandler(kw_jexpand));
                _kh.Add("noindnmbrts", new KeywordHandler(kw_noindnmbrts));
                _kh.Add("htmautsp", new KeywordHandler(kw_htmautsp));

                // These words open the tables that later keywords refer to by index. \fonttbl
                // feeds \f, \colortbl feeds \cf and \cb, and \stylesheet feeds \s.
                _kh.Add("fonttbl", new KeywordHandler(kw_fonttbl));
                _kh.Add("falt", new KeywordHandler(kw_falt));
                _kh.Add("colortbl", new KeywordHandler(kw_colortbl));
                // \defchp and \defpap hold the default character and paragraph properties.
                _kh.Add("defchp", new KeywordHandler(kw_defchp));
                _kh.Add("defpap", new KeywordHandler(kw_defpap));
                _kh.Add("stylesheet", new KeywordHandler(kw_stylesheet));
                // \info contains the metadata groups that follow, each holding plain text or, for
                // the tim words, a date value.
                _kh.Add("info", new KeywordHandler(kw_info));
                _kh.Add("title", new KeywordHandler(kw_title));
                _kh.Add("subject", new KeywordHandler(kw_subject));
                _kh.Add("author", new KeywordHandler(kw_author));
                _kh.Add("manager", new KeywordHandler(kw_manager));
                _kh.Add("company", new KeywordHandler(kw_company));
                _kh.Add("operator", new KeywordHandler(kw_operator));
                _kh.Add("category", new KeywordHandler(kw_category));
                _kh.Add("keywords", new KeywordHandler(kw_keywords));
                _kh.Add("comment", new KeywordHandler(kw_comment));
                _kh.Add("doccomm", new KeywordHandler(kw_doccomm));
                _kh.Add("hlinkbase", new KeywordHandler(kw_hlinkbase));
                _kh.Add("creatim", new KeywordHandler(kw_creatim));
                _kh.Add("revtim", new KeywordHandler(kw_revtim));
                _kh.Add("printim", new KeywordHandler(kw_printim));
                _kh.Add("buptim", new KeywordHandler(kw_buptim));
                // Custom document properties: each \propname holds a name and each \staticval
                // holds its value.
                _kh.Add("userprops", new KeywordHandler(kw_userprops));
                _kh.Add("propname", new KeywordHandler(kw_propname));
                _kh.Add("staticval", new KeywordHandler(kw_staticval));
                // Modern list definitions: \listtable holds the lists, \listoverridetable maps the
                // \ls indexes onto them, and \leveltext and \levelnumbers describe each level's
                // number format.
                _kh.Add("listtable", new KeywordHandler(kw_listtable));
                _kh.Add("list", new KeywordHandler(kw_list));
                _kh.Add("listlevel", new KeywordHandler(kw_listlevel));
                _kh.Add("leveltext", new KeywordHandler(kw_leveltext));
                _kh.Add("levelnumbers", new KeywordHandler(kw_levelnumbers));
                _kh.Add("listname", new KeywordHandler(kw_listname));
                _kh.Add("listoverridetable", new KeywordHandler(kw_listoverridetable));
                _kh.Add("listoverride", new KeywordHandler(kw_listoverride));
                _kh.Add("lfolevel", new KeywordHandler(kw_lfolevel));
                // \listtext holds the ready-made number text of a list paragraph, and is also
                // routed through _dh by destination type.
                _kh.Add("listtext", new KeywordHandler(kw_listtext));
                // The pn words are the older paragraph numbering form. \pntxta and \pntxtb are the
                // text after and before the number.
                _kh.Add("pn", new KeywordHandler(kw_pn));
                _kh.Add("pntxta", new KeywordHandler(kw_pntxta));
                _kh.Add("pntxtb", new KeywordHandler(kw_pntxtb));
                _kh.Add("pntext", new KeywordHandler(kw_pntext));

                // Shape groups. _dh sends both dest_shp and dest_shpgrp to dh_shpbase.
                _kh.Add("shp", new KeywordHandler(kw_shp));
                _kh.Add("shpgrp", new KeywordHandler(kw_shpgrp));

                _kh.Add("pict", new KeywordHandler(kw_pict));
                // \shptxt holds the text box content of a shape.
                _kh.Add("shptxt", new KeywordHandler(kw_shptxt));



                // Each \sp property contains a \sn name and an \sv value, read by their own
                // handlers.
                _kh.Add("sp", new KeywordHandler(kw_sp));
                _kh.Add("sn", new KeywordHandler(kw_sn));
                _kh.Add("sv", new KeywordHandler(kw_sv));
                // \shpinst and \picprop are containers, so their inner groups are read normally.
                _kh.Add("shpinst", new KeywordHandler(DefaultHandler));
                _kh.Add("picprop", new KeywordHandler(DefaultHandler));



                // "ud" is registered separately from "upr" so that a "ud" destination, inside an
                // "upr" group or on its own, is read with DefaultHandler rather than being dropped.
                _kh.Add("ud", new KeywordHandler(DefaultHandler));

                // RTF writers often emit a picture twice: inside \shppict and as a \nonshppict
                // copy for older readers. Reading one and skipping the other keeps the image from
                // being imported twice.
                _kh.Add("shppict", new KeywordHandler(DefaultHandler));
                _kh.Add("nonshppict", new KeywordHandler(SkipGroup));

                // Bookmark start and end carry the same bookmark name, which links the two points.
                _kh.Add("bkmkstart", new KeywordHandler(kw_bkmkstart));
                _kh.Add("bkmkend", new KeywordHandler(kw_bkmkend));

                // For \object, DefaultHandler reads the embedded object's inner groups normally.
                _kh.Add("object", new KeywordHandler(DefaultHandler));

                // Header and footer variants: all pages, left, right and first page.
                _kh.Add("header", new KeywordHandler(kw_header));
                _kh.Add("footer", new KeywordHandler(kw_footer));
                _kh.Add("headerl", new KeywordHandler(kw_headerl));
                _kh.Add("headerr", new KeywordHandler(kw_headerr));
                _kh.Add("headerf", new KeywordHandler(kw_headerf));
                _kh.Add("footerl", new KeywordHandler(kw_footerl));
                _kh.Add("footerr", new KeywordHandler(kw_footerr));
                _kh.Add("footerf", new KeywordHandler(kw_footerf));
                // \footnote opens note text at the reference point. The ftnsep words give the
                // separator shown above notes and the separator used when a note continues.
                _kh.Add("footnote", new KeywordHandler(kw_footnote));
                _kh.Add("ftnsep", new KeywordHandler(kw_ftnsep));
                _kh.Add("ftnsepc", new KeywordHandler(kw_ftnsepc));
                _kh.Add("aftnsep", new KeywordHandler(kw_aftnsep));
                _kh.Add("aftnsepc", new KeywordHandler(kw_aftnsepc));

                // \sect ends a section, and \sectd resets section properties to their defaults.
                _kh.Add("sect", new KeywordHandler(kw_sect));
                _kh.Add("sectd", new KeywordHandler(kw_sectd));
                // \tsrowd reuses kw_trowd, so a table style's row defaults start from the same
                // reset as a normal row.
                _kh.Add("trowd", new KeywordHandler(kw_trowd));
                _kh.Add("tsrowd", new KeywordHandler(kw_trowd));
                // \pard resets paragraph properties and \plain resets character properties.
                // \sbasedon names a style's parent style.
                _kh.Add("tcelld", new KeywordHandler(kw_tcelld));
                _kh.Add("pard", new KeywordHandler(kw_pard));
                _kh.Add("plain", new KeywordHandler(kw_plain));
                _kh.Add("sbasedon", new KeywordHandler(kw_sbasedon));
                // Content breaks. \cell and \row close a cell and a row, and \nestcell and
                // \nestrow close them in nested tables.
                _kh.Add("par", new KeywordHandler(kw_par));
                _kh.Add("cell", new KeywordHandler(kw_cell));
                _kh.Add("row", new KeywordHandler(kw_row));
                _kh.Add("nestcell", new KeywordHandler(kw_nestcell));
                _kh.Add("nestrow", new KeywordHandler(kw_nestrow));
                // Inline breaks: tab, line break, column break and page break.
                _kh.Add("tab", new KeywordHandler(kw_tab));
                _kh.Add("line", new KeywordHandler(kw_line));
                _kh.Add("column", new KeywordHandler(kw_column));
                _kh.Add("page", new KeywordHandler(kw_page));

                // These are control symbols, \~ for a non-breaking space and \_ for a non-breaking
                // hyphen. They are stored as keys just like words.
                _kh.Add("~", new KeywordHandler(kw_nbsp));
                _kh.Add("_", new KeywordHandler(kw_nbh));

                // Named characters that RTF writes as control words and not as literal text.
                _kh.Add("emdash", new KeywordHandler(kw_emdash));
                _kh.Add("endash", new KeywordHandler(kw_endash));
                _kh.Add("emspace", new KeywordHandler(kw_emspace));
                _kh.Add("enspace", new KeywordHandler(kw_enspace));
                _kh.Add("bullet", new KeywordHandler(kw_bullet));
                _kh.Add("lquote", new KeywordHandler(kw_lquote));
                _kh.Add("rquote", new KeywordHandler(kw_rquote));
                _kh.Add("ldblquote", new KeywordHandler(kw_ldblquote));
                _kh.Add("rdblquote", new KeywordHandler(kw_rdblquote));
                // Placeholders that stand for text filled in when the document is shown: footnote
                // mark, separators, current date, time and page number.
                _kh.Add("chftn", new KeywordHandler(kw_chftn));
                _kh.Add("chftnsep", new KeywordHandler(kw_chftnsep));
                _kh.Add("chftnsepc", new KeywordHandler(kw_chftnsepc));
                _kh.Add("chdate", new KeywordHandler(kw_chdate));
                _kh.Add("chtime", new KeywordHandler(kw_chtime));
                _kh.Add("chpgn", new KeywordHandler(kw_chpgn));
                _kh.Add("sectnum", new KeywordHandler(kw_sectnum));

                // \binN is followed by N raw bytes that may contain braces or backslashes. They
                // must be passed over by count instead of being read as RTF text.
                _kh.Add("bin", new KeywordHandler(SkipBinaryData));

                // The second table is keyed by destination class instead of by keyword.
                _dh = new Dictionary<Type, DestinationHandler>();
                // Both shape destination classes share dh_shpbase.
                _dh.Add(typeof(dest_shpgrp), dh_shpbase);
                _dh.Add(typeof(dest_shp), dh_shpbase);
                _dh.Add(typeof(dest_pict), dh_pict);
                _dh.Add(typeof(dest_field), dh_field);
                _dh.Add(typeof(dest_bkmkstart), dh_bkmkstart);
                _dh.Add(typeof(dest_bkmkend), dh_bkmkend);
                _dh.Add(typeof(dest_listtext), dh_listtext);
                _dh.Add(typeof(dest_pntext), dh_pntext);
                _dh.Add(typeof(dest_pn), dh_pn);
                // The pict, field, bookmark, list text, numbering and footnote destinations each
                // have their own handler here.
                _dh.Add(typeof(dest_footnote), dh_footnote);
            }
        }

        #endregion
    }
}
