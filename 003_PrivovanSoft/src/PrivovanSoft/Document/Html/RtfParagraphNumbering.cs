/*
 * Holds the paragraph-numbering settings that RTF \pn keywords carry, and writes them back out as
 * RTF. While parsing, Dispatch stores each keyword's value in the matching field, looking up
 * colors and fonts in the document held by the state. CopyFrom clones another instance and Reset
 * restores defaults, so one object can be reused. Render emits two adjacent groups: a \pntext
 * group that shows the number text with its character formatting, and a {\*\pn ...} destination
 * that restates the numbering settings. The constructor must create the two text containers before
 * it calls Reset, because Reset clears them.
 */
namespace PrivovanSoft.Document.Html
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Drawing;

    /// <summary>
    /// Field names follow the RTF control words they mirror. For example, _pnfs holds the \pnfs
    /// value and _pnjust the \pnqc or \pnqr alignment.
    /// </summary>
    internal class RtfParagraphNumbering : RtfRenderable
    {
        private int _pnlevel;
        /// <summary>
        /// Set by \pnlvlcont. When true, Render writes \pnlvlcont in place of any level. No
        /// property exposes it, so only Dispatch, CopyFrom and Reset change it.
        /// </summary>
        private bool _pnlvlcont;
        private RtfPNNStyle _pnnstyle;
        private bool _pnb;
        /// <summary>
        /// All-caps flag. It is written as \caps and \pncaps, has no property, and is not part of
        /// the FontStyle property.
        /// </summary>
        private bool _pncaps;
        /// <summary>
        /// Null means no color. Render then omits \cf in the pntext group and writes \pncf0 in the
        /// pn group.
        /// </summary>
        private RtfColor _pncf;
        /// <summary>
        /// Null means Render falls back to the document's default font number for both \f and \pnf.
        /// </summary>
        private RtfFont _pnf;
        /// <summary>
        /// Font size in half-points as RTF counts them, so Reset's 24 is 12 pt.
        /// </summary>
        private int _pnfs;
        private bool _pni;
        private bool _pnscaps;
        private bool _pnstrike;
        private UnderlineKind _pnunderline;
        private AlignHorizontal _pnjust;
        private bool _pnnumonce;
        private bool _pnacross;
        private bool _pnhang;
        private bool _pnrestart;
        private int _pnstart;
        private bool _pnprev;
        private int _pnindent;
        private int _pnsp;
        /// <summary>
        /// _pntxta holds text after the number and _pntxtb text before it. Both are created once in
        /// the constructor and afterwards only cleared or refilled, so they are never null.
        /// </summary>
        private RtfTextContent _pntxta;
        private RtfTextContent _pntxtb;

        public int Level
        {
            get { return _pnlevel; }
            set { _pnlevel = value; }
        }

        public RtfPNNStyle NumberingStyle
        {
            get { return _pnnstyle; }
            set { _pnnstyle = value; }
        }

        /// <summary>
        /// Maps the bold, italic, strikethrough and underline settings to System.Drawing.FontStyle.
        /// Any underline kind counts as Underline, but the setter writes back only Single or None,
        /// so assigning FontStyle to itself turns Dotted into Single. Small caps and all caps play
        /// no part.
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                FontStyle style = FontStyle.Regular;

                // Assignment rather than OR is fine here because style is still Regular, which is
                // zero. For example, Bold, Italic and a Double underline give Bold | Italic |
                // Underline.
                if (this.Bold)
                    style = FontStyle.Bold;
                if (this.Italic)
                    style |= FontStyle.Italic;
                if (this.Strikethrough)
                    style |= FontStyle.Strikeout;
                if (this.Underline != UnderlineKind.None)
                    style |= FontStyle.Underline;

                return style;
            }
            set
            {
                // Each flag is overwritten, so a style missing from value clears the flag rather
                // than keeping it.
                _pnb = ((value & FontStyle.Bold) == FontStyle.Bold);
                _pni = ((value & FontStyle.Italic) == FontStyle.Italic);
                _pnstrike = ((value & FontStyle.Strikeout) == FontStyle.Strikeout);
                if ((value & FontStyle.Underline) == FontStyle.Underline)
                    _pnunderline = UnderlineKind.Single;
                else
                    _pnunderline = UnderlineKind.None;
            }
        }

        public RtfFont Font
        {
            get { return _pnf; }
            set { _pnf = value; }
        }

        public int FontSize
        {
            get { return _pnfs; }
            set { _pnfs = value; }
        }

        public bool Bold
        {
            get { return _pnb; }
            set { _pnb = value; }
        }

        public bool Italic
        {
            get { return _pni; }
            set { _pni = value; }
        }

        public bool SmallCap
        {
            get { return _pnscaps; }
            set { _pnscaps = value; }
        }

        public UnderlineKind Underline
        {
            get { return _pnunderline; }
            set { _pnunderline = value; }
        }

        public bool Strikethrough
        {
            get { return _pnstrike; }
            set { _pnstrike = value; }
        }

        public RtfColor ForeColor
        {
            get { return _pncf; }
            set { _pncf = value; }
        }

        public AlignHorizontal Align
        {
            get { return _pnjust; }
            set { _pnjust = value; }
        }

        public bool NumOnce
        {
            get { return _pnnumonce; }
            set { _pnnumonce = value; }
        }

        public bool NumAcross
        {
            get { return _pnacross; }
            set { _pnacross = value; }
        }

        public bool Hanging
        {
            get { return _pnhang; }
            set { _pnhang = value; }
        }

        public bool Restart
        {
            get { return _pnrestart; }
            set { _pnrestart = value; }
        }

        public int StartFrom
        {
            get { return _pnstart; }
            set { _pnstart = value; }
        }

        public int Indent
        {
            get { return _pnindent; }
            set { _pnindent = value; }
        }

        public int SP
        {
            get { return _pnsp; }
            set { _pnsp = value; }
        }

        public bool Prev
        {
            get { return _pnprev; }
            set { _pnprev = value; }
        }

        /// <summary>
        /// Read-only. Callers fill or clear the returned container in place, because the instance
        /// itself never changes.
        /// </summary>
        public RtfTextContent TextBefore
        {
            get { return _pntxtb; }
        }

        public RtfTextContent TextAfter
        {
            get { return _pntxta; }
        }

        /// <summary>
        /// Copies every setting by reading format's private fields, including _pnlvlcont, which has
        /// no property. Each text container is cleared before format's items are appended, so no
        /// earlier text survives. format must not be null.
        /// </summary>
        internal void CopyFrom(
            RtfParagraphNumbering format)
        {
            _pnlevel = format._pnlevel;
            _pnlvlcont = format._pnlvlcont;
            _pnnstyle = format._pnnstyle;
            _pnb = format._pnb;
            _pncaps = format._pncaps;
            _pncf = format._pncf;
            _pnf = format._pnf;
            _pnfs = format._pnfs;
            _pni = format._pni;
            _pnscaps = format._pnscaps;
            _pnstrike = format._pnstrike;
            _pnunderline = format._pnunderline;
            _pnjust = format._pnjust;
            _pnnumonce = format._pnnumonce;
            _pnacross = format._pnacross;
            _pnhang = format._pnhang;
            _pnrestart = format._pnrestart;
            _pnstart = format._pnstart;
            _pnprev = format._pnprev;
            _pnindent = format._pnindent;
            _pnsp = format._pnsp;
            _pntxta.Clear();
            _pntxta.content.AddRange(format._pntxta.content);
            _pntxtb.Clear();
            _pntxtb.content.AddRange(format._pntxtb.content);
        }

        /// <summary>
        /// Sets level, continuation, style, font, size, color, alignment and the numbering flags to
        /// their defaults, and empties both text containers.
        /// </summary>
        public void Reset()
        {
            _pnlevel = 0;
            _pnlvlcont = false;
            _pnnstyle = RtfPNNStyle.pndefault;
            // Going through the FontStyle setter clears bold, italic and strikethrough and sets
            // underline to None in one step.
            this.FontStyle = FontStyle.Regular;
            _pnf = null;
            // 24 half-points is 12 pt. Render omits \fs when the size still equals the \pnfs
            // keyword default.
            _pnfs = 24;
            _pncf = null;
            _pnjust = AlignHorizontal.Left;
            _pnnumonce = false;
            _pnacross = false;
            _pnhang = false;
            _pnrestart = false;
            _pnstart = 0;
            _pnindent = 0;
            _pnsp = 0;
            _pnprev = false;
            _pntxta.Clear();
            _pntxtb.Clear();
        }

        /// <summary>
        /// The containers come first because Reset calls Clear on them and would fail on null
        /// fields.
        /// </summary>
        internal RtfParagraphNumbering()
        {
            _pntxta = new RtfTextContent();
            _pntxtb = new RtfTextContent();
            this.Reset();
        }

        /// <summary>
        /// Applies one parsed keyword. Keyword families are recognised by SubGroup and take their
        /// value from keyword.DefaultValue, not from value: 2 is numbering style, 3 underline, 4
        /// alignment and 5 a fixed level. Branches are tested in order and the first match wins.
        /// Flag words such as \pnnumonce or \pnhang set true whatever value is, while \pnb, \pni
        /// and the like treat any nonzero value as on.
        /// </summary>
        internal void Dispatch(RtfState state, RtfKeyword keyword, int value)
        {
            if (keyword.SubGroup == 2)
                _pnnstyle = (RtfPNNStyle)keyword.DefaultValue;
            else if (keyword == RtfKeyword.kw_pnb)
                _pnb = (value != 0);
            else if (keyword == RtfKeyword.kw_pncaps)
                _pncaps = (value != 0);
            else if (keyword == RtfKeyword.kw_pncf)
                _pncf = state.Document.Colors[value];
            else if (keyword == RtfKeyword.kw_pnf)
                _pnf = state.Document.Fonts.GetFont(value);
            else if (keyword == RtfKeyword.kw_pnfs)
                _pnfs = value;
            else if (keyword == RtfKeyword.kw_pni)
                _pni = (value != 0);
            else if (keyword == RtfKeyword.kw_pnscaps)
                _pnscaps = (value != 0);
            else if (keyword == RtfKeyword.kw_pnstrike)
                _pnstrike = (value != 0);
            else if (keyword.SubGroup == 3)
            {
                // \pnulnone always clears underline. Any other underline word sets its own kind
                // unless its value is 0, which turns underline off; for example, \pnuld0 gives
                // None.
                if (keyword == RtfKeyword.kw_pnulnone)
                    _pnunderline = UnderlineKind.None;
                else if (value != 0)
                    _pnunderline = (UnderlineKind)keyword.DefaultValue;
                else
                    _pnunderline = UnderlineKind.None;
            }
            else if (keyword.SubGroup == 4)
                _pnjust = (AlignHorizontal)keyword.DefaultValue;
            else if (keyword == RtfKeyword.kw_pnlvlcont)
                _pnlvlcont = true;
            else if (keyword == RtfKeyword.kw_pnlvl)
                _pnlevel = value;
            else if (keyword.SubGroup == 5)
                _pnlevel = keyword.DefaultValue;
            else if (keyword == RtfKeyword.kw_pnnumonce)
                _pnnumonce = true;
            else if (keyword == RtfKeyword.kw_pnacross)
                _pnacross = true;
            else if (keyword == RtfKeyword.kw_pnindent)
                _pnindent = value;
            else if (keyword == RtfKeyword.kw_pnsp)
                _pnsp = value;
            else if (keyword == RtfKeyword.kw_pnstart)
                _pnstart = value;
            else if (keyword == RtfKeyword.kw_pnprev)
                _pnprev = true;
            else if (keyword == RtfKeyword.kw_pnhang)
                _pnhang = true;
            else if (keyword == RtfKeyword.kw_pnrestart)
                _pnrestart = true;
        }


        /// <summary>
        /// Writes only plain text. It descends one level into each RtfParagraph and renders that
        /// paragraph's RtfText items. Top-level items that are not paragraphs, and children that
        /// are not text, are skipped, so formatting inside the text is dropped.
        /// </summary>
        private void AddTextContent(StringBuilder sb, RtfTextContent text)
        {            
            foreach (RtfRenderable obj in text.content)
            {
                if (obj is RtfParagraph)
                {
                    foreach (RtfRenderable obj2 in (obj as RtfParagraph).content)
                    {
                        if (obj2 is RtfText)
                        {
                            (obj2 as RtfText).RenderText(sb);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Emits {\pntext ...} holding the visible number text, then {\*\pn ...} holding the
        /// numbering settings; the \* lets readers that do not know \pn skip that group. A font
        /// number is always written, using the document default when none is set, so
        /// state.Document.DefaultFont must exist.
        /// </summary>
        internal override void Render(RtfState state, StringBuilder sb)
        {
            RtfKeyword.kw_groupbegin.Render(sb);

            RtfKeyword.kw_pntext.Render(sb);

            if (this.Font != null)
                RtfKeyword.kw_f.Render(sb, Font.Number, true);
            else
                RtfKeyword.kw_f.Render(sb, state.Document.DefaultFont.Number, true);

            // Only a size that differs from the \pnfs default (24 after Reset) is written here.
            if (this.FontSize != RtfKeyword.kw_pnfs.DefaultValue)
                RtfKeyword.kw_fs.Render(sb, this.FontSize);
            RtfKeyword.kw_b.Render(sb, this._pnb);
            RtfKeyword.kw_i.Render(sb, this._pni);
            RtfKeyword.kw_caps.Render(sb, this._pncaps);
            RtfKeyword.kw_scaps.Render(sb, this._pnscaps);
            // None and any unlisted kind write nothing, which leaves underline off.
            switch (this._pnunderline)
            {
                case UnderlineKind.Single:
                    RtfKeyword.kw_ul.Render(sb);
                    break;

                case UnderlineKind.Word:
                    RtfKeyword.kw_ulw.Render(sb);
                    break;

                case UnderlineKind.Dotted:
                    RtfKeyword.kw_uld.Render(sb);
                    break;

                case UnderlineKind.Double:
                    RtfKeyword.kw_uldb.Render(sb);
                    break;
            }

            RtfKeyword.kw_strike.Render(sb, this._pnstrike);
            if (this.ForeColor != null)
                RtfKeyword.kw_cf.Render(sb, this.ForeColor.Number);

            // The space ends the last control word, so the literal text that follows is not read
            // as part of it.
            sb.Append(' '); 

            // Only one text goes into \pntext: the before-text if there is any, otherwise the
            // after-text.
            if (this.TextBefore.ItemCount > 0)
            {
                AddTextContent(sb, this.TextBefore);                
            }
            else if (this.TextAfter.ItemCount > 0)
            {                
                AddTextContent(sb, this.TextAfter);  
            }

            // The tab is written even when both texts are empty, so \pntext then holds only
            // formatting and a tab.
            RtfKeyword.kw_tab.Render(sb);

            RtfKeyword.kw_groupend.Render(sb);
            RtfKeyword.kw_groupbegin.Render(sb);
            RtfKeyword.kw_star.Render(sb);
            RtfKeyword.kw_pn.Render(sb);
            // A continuation paragraph writes \pnlvlcont and no level at all.
            if (_pnlvlcont)
                RtfKeyword.kw_pnlvlcont.Render(sb);
            else
                switch (this.Level)
                {
                    case 10:
                        RtfKeyword.kw_pnlvlbody.Render(sb);
                        break;
                    case 11:
                        RtfKeyword.kw_pnlvlblt.Render(sb);
                        break;
                    default:
                        RtfKeyword.kw_pnlvl.Render(sb, this.Level);
                        break;
                }
            // pndefault and any style not listed here write no style word.
            switch (this._pnnstyle)
            {
                case RtfPNNStyle.pncard:
                    RtfKeyword.kw_pncard.Render(sb);
                    break;
                case RtfPNNStyle.pndec:
                    RtfKeyword.kw_pndec.Render(sb);
                    break;
                case RtfPNNStyle.pnucltr:
                    RtfKeyword.kw_pnucltr.Render(sb);
                    break;
                case RtfPNNStyle.pnucrm:
                    RtfKeyword.kw_pnucrm.Render(sb);
                    break;
                case RtfPNNStyle.pnlcltr:
                    RtfKeyword.kw_pnlcltr.Render(sb);
                    break;
                case RtfPNNStyle.pnlcrm:
                    RtfKeyword.kw_pnlcrm.Render(sb);
                    break;
                case RtfPNNStyle.pnord:
                    RtfKeyword.kw_pnord.Render(sb);
                    break;
                case RtfPNNStyle.pnordt:
                    RtfKeyword.kw_pnordt.Render(sb);
                    break;
                case RtfPNNStyle.pnbidia:
                    RtfKeyword.kw_pnbidia.Render(sb);
                    break;
                case RtfPNNStyle.pnbidib:
                    RtfKeyword.kw_pnbidib.Render(sb);
                    break;
                case RtfPNNStyle.pnaiu:
                    RtfKeyword.kw_pnaiu.Render(sb);
                    break;
                case RtfPNNStyle.pnaiud:
                    RtfKeyword.kw_pnaiud.Render(sb);
                    break;
                case RtfPNNStyle.pnaiueo:
                    RtfKeyword.kw_pnaiueo.Render(sb);
                    break;
                case RtfPNNStyle.pnaiueod:
                    RtfKeyword.kw_pnaiueod.Render(sb);
                    break;
                case RtfPNNStyle.pnchosung:
                    RtfKeyword.kw_pnchosung.Render(sb);
                    break;
                case RtfPNNStyle.pncnum:
                    RtfKeyword.kw_pncnum.Render(sb);
                    break;
                case RtfPNNStyle.pndbnum:
                    RtfKeyword.kw_pndbnum.Render(sb);
                    break;
                case RtfPNNStyle.pndbnumd:
                    RtfKeyword.kw_pndbnumd.Render(sb);
                    break;
                case RtfPNNStyle.pndbnumk:
                    RtfKeyword.kw_pndbnumk.Render(sb);
                    break;
                case RtfPNNStyle.pndbnuml:
                    RtfKeyword.kw_pndbnuml.Render(sb);
                    break;
                case RtfPNNStyle.pndbnumt:
                    RtfKeyword.kw_pndbnumt.Render(sb);
                    break;
                case RtfPNNStyle.pndecd:
                    RtfKeyword.kw_pndecd.Render(sb);
                    break;
                case RtfPNNStyle.pnganada:
                    RtfKeyword.kw_pnganada.Render(sb);
                    break;
                case RtfPNNStyle.pngbnum:
                    RtfKeyword.kw_pngbnum.Render(sb);
                    break;
                case RtfPNNStyle.pngbnumd:
                    RtfKeyword.kw_pngbnumd.Render(sb);
                    break;
                case RtfPNNStyle.pngbnumk:
                    RtfKeyword.kw_pngbnumk.Render(sb);
                    break;
                case RtfPNNStyle.pngbnuml:
                    RtfKeyword.kw_pngbnuml.Render(sb);
                    break;
                case RtfPNNStyle.pniroha:
                    RtfKeyword.kw_pniroha.Render(sb);
                    break;
                case RtfPNNStyle.pnirohad:
                    RtfKeyword.kw_pnirohad.Render(sb);
                    break;
                case RtfPNNStyle.pnuldash:
                    RtfKeyword.kw_pnuldash.Render(sb);
                    break;
                case RtfPNNStyle.pnuldashd:
                    RtfKeyword.kw_pnuldashd.Render(sb);
                    break;
                case RtfPNNStyle.pnuldashdd:
                    RtfKeyword.kw_pnuldashdd.Render(sb);
                    break;
                case RtfPNNStyle.pnulhair:
                    RtfKeyword.kw_pnulhair.Render(sb);
                    break;
                case RtfPNNStyle.pnulth:
                    RtfKeyword.kw_pnulth.Render(sb);
                    break;
                case RtfPNNStyle.pnulwave:
                    RtfKeyword.kw_pnulwave.Render(sb);
                    break;
                case RtfPNNStyle.pnzodiac:
                    RtfKeyword.kw_pnzodiac.Render(sb);
                    break;
                case RtfPNNStyle.pnzodiacd:
                    RtfKeyword.kw_pnzodiacd.Render(sb);
                    break;
                case RtfPNNStyle.pnzodiacl:
                    RtfKeyword.kw_pnzodiacl.Render(sb);
                    break;
            }

            if (this.Font != null)
                RtfKeyword.kw_pnf.Render(sb, Font.Number, true);
            else
                RtfKeyword.kw_pnf.Render(sb, state.Document.DefaultFont.Number, true);
            // Unlike \fs in the pntext group, \pnfs is always written.
            RtfKeyword.kw_pnfs.Render(sb, this._pnfs);
            RtfKeyword.kw_pnb.Render(sb, this._pnb);
            RtfKeyword.kw_pni.Render(sb, this._pni);
            RtfKeyword.kw_pncaps.Render(sb, this._pncaps);
            RtfKeyword.kw_pnscaps.Render(sb, this._pnscaps);
            switch (this._pnunderline)
            {
                case UnderlineKind.Single:
                    RtfKeyword.kw_pnul.Render(sb);
                    break;
                case UnderlineKind.Word:
                    RtfKeyword.kw_pnulw.Render(sb);
                    break;
                case UnderlineKind.Dotted:
                    RtfKeyword.kw_pnuld.Render(sb);
                    break;
                case UnderlineKind.Double:
                    RtfKeyword.kw_pnuldb.Render(sb);
                    break;
            }
            RtfKeyword.kw_pnstrike.Render(sb, this._pnstrike);
            // With no color set, \pncf0 is written, which points at color 0.
            if (this.ForeColor != null)
                RtfKeyword.kw_pncf.Render(sb, this.ForeColor.Number, true);
            else
                RtfKeyword.kw_pncf.Render(sb, 0);
            RtfKeyword.kw_pnnumonce.Render(sb, this._pnnumonce);
            RtfKeyword.kw_pnacross.Render(sb, this._pnacross);
            RtfKeyword.kw_pnindent.Render(sb, this._pnindent, true);
            RtfKeyword.kw_pnsp.Render(sb, this._pnsp);
            RtfKeyword.kw_pnprev.Render(sb, this._pnprev);
            RtfKeyword.kw_pnstart.Render(sb, this._pnstart);
            RtfKeyword.kw_pnhang.Render(sb, this._pnhang);
            RtfKeyword.kw_pnrestart.Render(sb, this._pnrestart);
            // Left, the default, writes nothing; only center and right are stated.
            switch (this._pnjust)
            {
                case AlignHorizontal.Center:
                    RtfKeyword.kw_pnqc.Render(sb);
                    break;
                case AlignHorizontal.Right:
                    RtfKeyword.kw_pnqr.Render(sb);
                    break;
            }
            // Before-text and after-text are each written in their own group when present, so both
            // can appear here, whereas \pntext carried just one.
            if (this.TextBefore.ItemCount > 0)
            {
                RtfKeyword.kw_groupbegin.Render(sb);
                RtfKeyword.kw_pntxtb.Render(sb);
                sb.Append(' ');
                AddTextContent(sb, this.TextBefore);                
                RtfKeyword.kw_groupend.Render(sb);
            }
            if (this.TextAfter.ItemCount > 0)
            {
                RtfKeyword.kw_groupbegin.Render(sb);
                RtfKeyword.kw_pntxta.Render(sb);
                sb.Append(' ');
                AddTextContent(sb, this.TextAfter);

                RtfKeyword.kw_groupend.Render(sb);
            }
            // Closes the {\*\pn group opened after the pntext group.
            RtfKeyword.kw_groupend.Render(sb);
        }
    }
}
