/*
 * Holds one RTF character style and moves it both ways between RTF keywords and properties.
 * Dispatch is the parsing side: it takes one keyword with its numeric parameter and updates the
 * matching field, looking up colours, fonts and styles in the document held by the state. Render
 * is the writing side: it compares this format with the state's current character format and
 * writes only the keywords whose values differ. It then copies itself into that current format, so
 * the next Render compares against what was just written. The current format is shared, mutable
 * state between successive Render calls.
 */
using System;
using System.Text;
using System.Drawing;

namespace PrivovanSoft.Document.Html
{
    /// <summary>
    /// Bits of text formatting properties that form character style
    /// </summary>
    internal class RtfCharFormat:RtfRenderable
    {
        /// <summary>
        /// Set to true by Reset, so a format cleared by kw_plain is marked plain. The constructor
        /// clears it back to false after its own Reset. Nothing else in this class reads it.
        /// </summary>
        private bool plain;
        private bool _b;
        private bool _caps;
        private RtfColor _cb;
        private RtfColor _cf;
        /// <summary>
        /// Horizontal character scale; Reset sets it to 100.
        /// </summary>
        private int _charscalex;
        private int _expndtw;
        private RtfFont _f;
        /// <summary>
        /// Font size parameter; Reset sets it to 24.
        /// </summary>
        private int _fs;
        private bool _i;
        private bool _impr;
        private bool _scaps;
        private bool _strike;
        private bool _shad;
        private UnderlineKind _underline;
        private RtfColor _ulc;
        /// <summary>
        /// Vertical offset with a sign: Dispatch stores kw_up values as positive and kw_dn values
        /// as negative, so up 6 gives 6 and dn 6 gives -6.
        /// </summary>
        private int _move;
        private bool _v;
        private RtfSuperSubScript _supersub;
        private bool _deleted;
        private bool _revised;
        private RtfCharDirect _chardir;
        /// <summary>
        /// Chosen by the CharRun keyword group in Dispatch and kept across calls. It decides
        /// whether associated keywords are handled at all, and which of the three run fonts kw_af
        /// sets. No property exposes it.
        /// </summary>
        private RtfCharRun _charrun;
        private RtfFont _lochf;
        private RtfFont _hichf;
        private RtfFont _dbchf;
        private RtfBookmark _bookmark;
        private RtfStyle _style;

        public bool Bold
        {
            get { return _b; }
            set { _b = value; }
        }

        public bool Caps
        {
            get { return _caps; }
            set { _caps = value; }
        }

        public RtfColor BackColor
        {
            get { return _cb; }
            set { _cb = value; }
        }

        public RtfColor ForeColor
        {
            get { return _cf; }
            set { _cf = value; }
        }

        public int CharScale
        {
            get { return _charscalex; }
            set { _charscalex = value; }
        }

        public int SpaceExpansion
        {
            get { return _expndtw; }
            set { _expndtw = value; }
        }

        public RtfFont Font
        {
            get { return _f; }
            // Setting the main font also overwrites the low, high and double-byte run fonts with
            // the same value. Render relies on this when it assigns Font on the current format.
            set { _f = _lochf = _hichf = _dbchf = value; }
        }

        public int FontSize
        {
            get { return _fs; }
            set { _fs = value; }
        }

        public bool Italic
        {
            get { return _i; }
            set { _i = value; }
        }

        public bool SmallCap
        {
            get { return _scaps; }
            set { _scaps = value; }
        }

        public bool Strikethrough
        {
            get { return _strike; }
            set { _strike = value; }
        }

        public RtfSuperSubScript SuperSubScript
        {
            get { return _supersub; }
            set { _supersub = value; }
        }

        public bool Shadow
        {
            get { return _shad; }
            set { _shad = value; }
        }

        public UnderlineKind Underline
        {
            get { return _underline; }
            set { _underline = value; }
        }

        public RtfColor UnderlineColor
        {
            get { return _ulc; }
            set { _ulc = value; }
        }

        public int Move
        {
            get { return _move; }
            set { _move = value; }
        }

        public RtfCharDirect CharDir
        {
            get { return _chardir; }
            set { _chardir = value; }
        }

        public RtfFont LoCharFont
        {
            get { return _lochf; }
            set { _lochf = value; }
        }

        public RtfFont HiCharFont
        {
            get { return _hichf; }
            set { _hichf = value; }
        }

        public RtfFont DbCharFont
        {
            get { return _dbchf; }
            set { _dbchf = value; }
        }

        public RtfStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        internal bool Plain
        {
            get { return plain; }
            set { plain = value; }
        }

        public bool Hidden
        {
            get { return _v; }
            set { _v = value; }
        }

        /// <summary>
        /// Converts to and from System.Drawing's FontStyle, and the mapping loses detail. Caps,
        /// small caps, shadow and hidden have no flag. Every underline kind other than None reads
        /// back as plain Underline.
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                FontStyle style = FontStyle.Regular;
                // Plain assignment is enough here because Regular is the starting value; the later
                // flags are OR-ed in. For example, bold with double underline gives Bold |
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
                this.Bold = (value & FontStyle.Bold) == FontStyle.Bold;
                this.Italic = (value & FontStyle.Italic) == FontStyle.Italic;
                this.Strikethrough = (value & FontStyle.Strikeout) == FontStyle.Strikeout;
                // Any underline flag comes back as the Single kind. A Dotted underline that goes
                // out through the getter and back through this setter becomes Single.
                if ((value & FontStyle.Underline) == FontStyle.Underline)
                    this.Underline = UnderlineKind.Single;
                else
                    this.Underline = UnderlineKind.None;
            }
        }

        public bool Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }

        public bool Revised
        {
            get { return _revised; }
            set { _revised = value; }
        }

        public RtfBookmark Bookmark
        {
            get { return _bookmark; }
            set { _bookmark = value; }
        }

        /// <summary>
        /// Restores the defaults: all toggles off, scale 100, expansion 0, size 24, no colours,
        /// fonts, style or bookmark, left-to-right direction and no char run. It also sets plain to
        /// true, which the constructor afterwards clears.
        /// </summary>
        public void Reset()
        {
            _b = false;
            _caps = false;
            _charscalex = 100;
            _expndtw = 0;
            _fs = 24;
            _i = false;
            _scaps = false;
            _strike = false;
            _underline = UnderlineKind.None;
            _move = 0;
            _v = false;
            _supersub = RtfSuperSubScript.NoSuperSub;
            _shad = false;
            _f = _lochf = _hichf = _dbchf = null;
            _cb = null;
            _cf = null;
            _ulc = null;
            _deleted = false;
            _revised = false;
            _chardir = RtfCharDirect.LTR;
            _charrun = RtfCharRun.none;
            _bookmark = null;
            _style = null;
            plain = true;
        }

        /// <summary>
        /// Copies every field except plain. A null argument leaves this object unchanged. Colours,
        /// fonts, style and bookmark are reference types, so both formats then point to the same
        /// objects.
        /// </summary>
        public void CopyFrom(RtfCharFormat format)
        {
            if (format == null)
                return;
            _b = format._b;
            _caps = format._caps;
            _cb = format._cb;
            _cf = format._cf;
            _ulc = format._ulc;
            _charscalex = format._charscalex;
            _expndtw = format._expndtw;
            _f = format._f;
            _fs = format._fs;
            _i = format._i;
            _scaps = format._scaps;
            _strike = format._strike;
            _shad = format._shad;
            _supersub = format._supersub;
            _underline = format._underline;
            _move = format._move;
            _v = format._v;
            _deleted = format._deleted;
            _revised = format._revised;
            _chardir = format._chardir;
            _lochf = format._lochf;
            _hichf = format._hichf;
            _dbchf = format._dbchf;
            _charrun = format._charrun;
            _bookmark = format._bookmark;
            _style = format._style;
        }

        /// <summary>
        /// Two formats are equal only when they are the same instance. Two separate formats with
        /// identical values are not equal, so Render's early exit applies only when a format is
        /// rendered against itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            return object.ReferenceEquals(obj, this);
        }
       
        /// <summary>
        /// Starts from the Reset defaults but not marked as plain.
        /// </summary>
        internal RtfCharFormat()
        {
            Reset();
            this.plain = false;
        }

        /// <summary>
        /// Tests the keywords one after another, and the first match returns. Value is the
        /// keyword's numeric parameter. For on/off keywords, any non-zero value means on. Keywords
        /// that match nothing are ignored.
        /// </summary>
        internal void Dispatch(RtfState state, RtfKeyword keyword, int value)
        {
            if (keyword == RtfKeyword.kw_plain)
            {
                this.Reset();
                return;
            }
            
            if (keyword == RtfKeyword.kw_cs)
            {
                // The parameter is a style number looked up in the document's style sheet.
                this.Style = state.Document.StyleSheet.GetStyle(value);
                return;
            }
            
            if (keyword == RtfKeyword.kw_b)
            {
                this.Bold = value != 0;
                return;
            }
            
            if (keyword == RtfKeyword.kw_caps)
            {
                this.Caps = value != 0;
                return;
            }
                                    
            // Three keywords all set the background colour. A parameter of 0 gives null, meaning
            // no colour, rather than colour table entry 0. Any other value is used as an index
            // into the document's colour collection.
            if (keyword==RtfKeyword.kw_cb||keyword==RtfKeyword.kw_highlight||keyword==RtfKeyword.kw_chcbpat)
            {
                // Writes the field directly instead of going through BackColor. The result is the
                // same, since that setter only stores the value.
                _cb = (value != 0) ? state.Document.Colors[value] : null;
                return; 
            }
            
            if (keyword == RtfKeyword.kw_cf)
            {
                //ForeColor 
                this._cf = (value != 0) ? state.Document.Colors[value] : null;
                return;
            }
            
            if (keyword == RtfKeyword.kw_charscalex)
            {
                this.CharScale = value;
                return;
            }
            
            // Down and up share the Move field with opposite signs. The last one seen wins.
            if (keyword == RtfKeyword.kw_dn)
            {
                this.Move = -value;
                return;
            }

            if (keyword == RtfKeyword.kw_up)
            {
                this.Move = value;
                return;
            }

            if (keyword == RtfKeyword.kw_expndtw)
            {
                this.SpaceExpansion = value;
                return;
            }
            
            if (keyword == RtfKeyword.kw_f)
            {
                // Goes through the Font property, so the three run fonts are replaced as well.
                this.Font = state.Document.Fonts.GetFont(value);
                return;
            }

            if (keyword == RtfKeyword.kw_fs)
            {
                FontSize = value;
                return;
            }
            
            if (keyword == RtfKeyword.kw_i)
            {
                this.Italic = value != 0;
                return;
            }

            if (keyword == RtfKeyword.kw_scaps)
            {
                this.SmallCap = value != 0;
                return;
            }
            
            if (keyword == RtfKeyword.kw_strike)
            {
                this.Strikethrough= value != 0;
                return;
            }

            if (keyword == RtfKeyword.kw_shad)
            {
                this.Shadow = value != 0;
                return;
            }

            // Subscript, superscript and none are alternatives in one field, so each one overrides
            // the others.
            if (keyword == RtfKeyword.kw_sub)
            {
                this._supersub = RtfSuperSubScript.SubScript;
                return;
            }

            if (keyword == RtfKeyword.kw_super)
            {
                this._supersub = RtfSuperSubScript.SuperScript;
                return;
            }
            
            if (keyword == RtfKeyword.kw_nosupersub)
            {
                this._supersub = RtfSuperSubScript.NoSuperSub;
                return;
            }
            
            // Handles every keyword in the underline group. The kind comes from the keyword's
            // DefaultValue cast to UnderlineKind. A parameter of 0, such as a dotted-underline
            // keyword with 0, turns underline off instead of choosing that kind.
            if (keyword.SubGroup == (int)RtfKeywodGroup.kw_group_ul)
            {
                if (keyword==RtfKeyword.kw_ulnone)
                {
                    this.Underline = UnderlineKind.None;
                    return ;
                }
                if (value != 0)
                {
                    this._underline = (UnderlineKind)keyword.DefaultValue;
                    return;
                }
                else
                {
                    this._underline = UnderlineKind.None;
                    return;
                }
                
            }
            if (keyword == RtfKeyword.kw_v)
            {
                this.Hidden = value !=0;
                return;
            }

            if (keyword == RtfKeyword.kw_deleted)
            {
                this._deleted = (value != 0);
                return;
            }
            
            if (keyword == RtfKeyword.kw_revised)
            {
                this._revised = (value != 0);
                return;
            }

            // A CharRun keyword only records which run is active and does not change the fonts.
            // The associated keywords below depend on this field staying set across later calls.
            if (keyword.SubGroup == (int)RtfKeywodGroup.kw_group_CharRun)
            {
                _charrun = (RtfCharRun)keyword.DefaultValue;
                return;
            }
            
            // Associated keywords are handled only while the run is loch, hich or dbch. In any
            // other run state they fall through and are ignored.
            if (this._charrun == RtfCharRun.loch || this._charrun == RtfCharRun.hich || this._charrun == RtfCharRun.dbch)
            {
                // Unlike kw_f, which replaces all fonts, an associated font parameter sets only
                // the run font of the active run.
                if (keyword == RtfKeyword.kw_af)
                {
                    RtfFont font = state.Document.Fonts.GetFont(value);
                    switch (_charrun)
                    {
                        case RtfCharRun.loch:
                            this.LoCharFont = font;
                            return;

                        case RtfCharRun.hich:
                            this.HiCharFont = font;
                            return;

                        case RtfCharRun.dbch:
                            this.DbCharFont = font;
                            return;
                    } 
                }

                // The associated attribute keywords write the same shared fields as their plain
                // forms. An associated bold in a hich run therefore changes Bold for the whole
                // format, not only for that run.
                if (keyword == RtfKeyword.kw_ab)
                {
                    this.Bold = (value != 0);
                    return;
                }

                if (keyword == RtfKeyword.kw_acaps)
                {
                    this.Caps = (value != 0);
                    return;
                }

                if (keyword == RtfKeyword.kw_acf)
                {
                    this.ForeColor = (value != 0) ? state.Document.Colors[value] : null;
                    return;
                }

                if (keyword == RtfKeyword.kw_adn)
                {
                    this.Move = -value;
                    return;
                }

                if (keyword == RtfKeyword.kw_aup)
                {
                    this.Move = value;
                    return;
                }
                if (keyword == RtfKeyword.kw_aexpndtw)
                {
                    this.SpaceExpansion = value;
                    return;
                }

                if (keyword == RtfKeyword.kw_afs)
                {
                    this.FontSize = value;
                    return;
                }
                
                if (keyword == RtfKeyword.kw_ai)
                {
                    this.Italic = (value != 0);
                    return;
                }

                if (keyword == RtfKeyword.kw_ascaps)
                {
                    this.SmallCap = (value != 0);
                    return;
                }
                if(keyword== RtfKeyword.kw_ashad)
                {
                    this.Shadow = (value != 0);
                    return;
                }
                if(keyword== RtfKeyword.kw_astrike)
                {
                    this.Strikethrough= (value != 0);
                    return;
                }
                // Follows the same rule as the plain underline group: aulnone or a 0 parameter
                // clears the underline, and otherwise the kind is the keyword's DefaultValue.
                if (keyword.SubGroup == (int)RtfKeywodGroup.kw_group_aul)
                {
                    if(keyword==RtfKeyword.kw_aulnone)
                    {
                        this._underline =UnderlineKind.None;
                        return;
                    }
                    if (value != 0)
                    {
                        this._underline = (UnderlineKind)keyword.DefaultValue;
                        return;
                    }
                    else
                    {
                        this._underline = UnderlineKind.None;
                        return;
                    }
                    
                }
            }
        }
                
        /// <summary>
        /// Compares each property with state.CharFormat and writes a keyword only where they
        /// differ. Toggles are written with their new value.
        /// </summary>
        internal override void Render(RtfState state, StringBuilder sb)
        {
            RtfCharFormat currentFormat = state.CharFormat;
            
            // Returns early only when this object is the state's current format itself, since
            // Equals compares references.
            if (this.Equals(currentFormat))
                return ;

            // A non-null style is written every time, whether or not it changed.
            if (this.Style != null)
                RtfKeyword.kw_cs.Render(sb, this.Style.Number);
            
            if (this.CharDir != currentFormat.CharDir)
            {
                if (this.CharDir == RtfCharDirect.LTR)
                    RtfKeyword.kw_ltrch.Render(sb);
                else
                    RtfKeyword.kw_rtlch.Render(sb);
            }

            if (this.Bold != currentFormat.Bold)
                RtfKeyword.kw_b.Render(sb, this.Bold, true);
            
            if (this.Italic != currentFormat.Italic)
                RtfKeyword.kw_i.Render(sb, this.Italic, true);
            
            if (this.Strikethrough != currentFormat.Strikethrough)
                RtfKeyword.kw_strike.Render(sb, this.Strikethrough, true);
            
            // Any current underline is switched off first with ul 0, and then the new kind is
            // written. Going from Single to Dotted writes ul 0 and then uld. The switch has no
            // case for None, so turning underline off writes only the ul 0.
            if (this.Underline != currentFormat.Underline)
            {
                if (currentFormat.Underline != UnderlineKind.None)
                    RtfKeyword.kw_ul.Render(sb, 0, true);
                
                switch (this.Underline)
                {
                    case UnderlineKind.Single:
                        RtfKeyword.kw_ul.Render(sb);
                        break;

                    case UnderlineKind.Dotted:
                        RtfKeyword.kw_uld.Render(sb);
                        break;

                    case UnderlineKind.Dashed:
                        RtfKeyword.kw_uldash.Render(sb);
                        break;

                    case UnderlineKind.DashDotted:
                        RtfKeyword.kw_uldashd.Render(sb);
                        break;
                    
                    case UnderlineKind.DashDotDotted:
                        RtfKeyword.kw_uldashdd.Render(sb);
                        break;

                    case UnderlineKind.Double:
                        RtfKeyword.kw_uldb.Render(sb);
                        break;

                    case UnderlineKind.HeavyWave:
                        RtfKeyword.kw_ulhwave.Render(sb);
                        break;

                    case UnderlineKind.LongDashed:
                        RtfKeyword.kw_ulldash.Render(sb);
                        break;

                    case UnderlineKind.Thick:
                        RtfKeyword.kw_ulth.Render(sb);
                        break;

                    case UnderlineKind.ThickDotted:
                        RtfKeyword.kw_ulthd.Render(sb);
                        break;

                    case UnderlineKind.ThickDashed:
                        RtfKeyword.kw_ulthdash.Render(sb);
                        break;

                    case UnderlineKind.ThickDashDotted:
                        RtfKeyword.kw_ulthdashd.Render(sb);
                        break;

                    case UnderlineKind.ThickDashDotDotted:
                        RtfKeyword.kw_ulthdashdd.Render(sb);
                        break;

                    case UnderlineKind.ThickLongDashed:
                        RtfKeyword.kw_ulthldash.Render(sb);
                        break;

                    case UnderlineKind.DoubleWave:
                        RtfKeyword.kw_ululdbwave.Render(sb);
                        break;
                    case UnderlineKind.Word:
                        RtfKeyword.kw_ulw.Render(sb);
                        break;
                    case UnderlineKind.Wave:
                        RtfKeyword.kw_ulwave.Render(sb);
                        break;

                }
            }
            

            if (this.Caps != currentFormat.Caps)
                RtfKeyword.kw_caps.Render(sb, this.Caps, true);
            
            // Colours are compared by reference. A null colour is written as number 0. The
            // background is always written with kw_highlight, whichever keyword it was parsed
            // from.
            if (this.BackColor != currentFormat.BackColor)
            {
                if (this.BackColor != null)
                    RtfKeyword.kw_highlight.Render(sb, this.BackColor.Number, true);
                else
                    RtfKeyword.kw_highlight.Render(sb, 0, true);
            }

            if (this.ForeColor != currentFormat.ForeColor)
            {
                if (this.ForeColor != null)
                    RtfKeyword.kw_cf.Render(sb, this.ForeColor.Number, true);
                else
                    RtfKeyword.kw_cf.Render(sb, 0, true);
            }
            if (this.CharScale != currentFormat.CharScale)
                RtfKeyword.kw_charscalex.Render(sb, _charscalex, true);
            
            if (this.SpaceExpansion != currentFormat.SpaceExpansion)
                RtfKeyword.kw_expndtw.Render(sb, this.SpaceExpansion, true);

            // A null font is written as the document's default font number.
            if (this.Font != currentFormat.Font)
            {
                if (this.Font != null)
                {
                    RtfKeyword.kw_f.Render(sb, this.Font.Number, true);
                }
                else
                {
                    RtfKeyword.kw_f.Render(sb, state.Document.DefaultFont.Number, true);
                }
                // Setting Font on the current format also sets its three run fonts to this font.
                // The run-font checks below therefore compare against this.Font and write only run
                // fonts that differ from it.
                currentFormat.Font = this.Font;
            }

               
            if (this.FontSize != currentFormat.FontSize)
                RtfKeyword.kw_fs.Render(sb, this.FontSize, true);
            
            
            if (this.SmallCap!= currentFormat.SmallCap)
                RtfKeyword.kw_scaps.Render(sb, this.SmallCap, true);
            
            
            if (this.SuperSubScript != currentFormat.SuperSubScript)
            {
                switch (this.SuperSubScript)
                {
                    case RtfSuperSubScript.SuperScript:
                        RtfKeyword.kw_super.Render(sb);
                        break;

                    case RtfSuperSubScript.SubScript:
                        RtfKeyword.kw_sub.Render(sb);
                        break;

                    default:
                        RtfKeyword.kw_nosupersub.Render(sb);
                        break;
                }
            }

            
            // Any current offset is cancelled with a 0 parameter before the new one is written.
            // Going from +6 to -4 writes up 0 and then dn 4. Going to 0 writes only the cancel.
            if (this.Move != currentFormat.Move)
            {
                if (currentFormat.Move < 0)
                    RtfKeyword.kw_dn.Render(sb, 0, true);
                else
                    if (currentFormat.Move > 0)
                    RtfKeyword.kw_up.Render(sb, 0, true);
                if (this.Move < 0)
                    RtfKeyword.kw_dn.Render(sb, -this.Move, true);
                else
                    if (this.Move > 0)
                    RtfKeyword.kw_up.Render(sb, this.Move, true);
            }

            
            if (this.Hidden != currentFormat.Hidden)
                RtfKeyword.kw_v.Render(sb, this.Hidden, true);

            
            if (this.Shadow != currentFormat.Shadow)
                RtfKeyword.kw_shad.Render(sb, this.Shadow, true);

            // Writes the run selector and then kw_af with the run font's number, or the default
            // font number when the run font is null.
            if (this.LoCharFont != currentFormat.LoCharFont)
            {
                RtfKeyword.kw_loch.Render(sb);
                if (this.LoCharFont != null)
                    RtfKeyword.kw_af.Render(sb, this.LoCharFont.Number, true);
                else
                    RtfKeyword.kw_af.Render(sb, state.Document.DefaultFont.Number, true);
            }

            if (this.HiCharFont != currentFormat.HiCharFont)
            {
                RtfKeyword.kw_hich.Render(sb);
                if (this.HiCharFont != null)
                    RtfKeyword.kw_af.Render(sb, this.HiCharFont.Number, true);
                else
                    RtfKeyword.kw_af.Render(sb, state.Document.DefaultFont.Number, true);
            }

            if (this.DbCharFont != currentFormat.DbCharFont)
            {
                RtfKeyword.kw_dbch.Render(sb);
                if (this.DbCharFont != null)
                    RtfKeyword.kw_af.Render(sb, this.DbCharFont.Number, true);
                else
                    RtfKeyword.kw_af.Render(sb, state.Document.DefaultFont.Number, true);
            }
            
            // When this format has no bookmark, the current format's bookmark is rendered with
            // false. Otherwise this format's bookmark is rendered.
            if (this.Bookmark != currentFormat.Bookmark)
            {
                if (this.Bookmark == null)
                    currentFormat.Bookmark.Render(state, sb, false);
                else
                    this.Bookmark.Render(state, sb);
            }

            // Makes the shared current format match this one, so the next Render writes only the
            // changes made after this one.
            currentFormat.CopyFrom(this);
            return;
        }
        
    }
}
