/*
 * Stores one tab stop and writes it back as RTF: its position, whether it is an ordinary or a bar
 * tab, its alignment kind and its leader. Dispatch fills the fields from parsed tab keywords and
 * CopyFrom clones another stop. Render emits the kind and leader words before the position word.
 */
namespace PrivovanSoft.Document.Html
{
    using System;
    using System.Text;

    internal class RtfTabFormat : RtfRenderable
    {
        private int _position;
        private TabType _tabtype;
        private TabLead _tablead;
        private TabKind _tabkind;
        private int _start;

        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public TabType Type
        {
            get { return _tabtype; }
            set { _tabtype = value; }
        }

        public TabLead Lead
        {
            get { return _tablead; }
            set { _tablead = value; }
        }

        public TabKind Kind
        {
            get { return _tabkind; }
            set { _tabkind = value; }
        }

        public int Start
        {
            get { return _start; }
            set { _start = value; }
        }

        /// <summary>
        /// Equality is by reference only, so two stops with identical settings are still unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(obj, this))
                return true;
            return false;
        }

        /// <summary>
        /// Copies position, type, leader and kind; Start keeps its current value.
        /// </summary>
        internal void CopyFrom(RtfTabFormat tab)
        {
            this.Position = tab.Position;
            this.Type = tab.Type;
            _tablead = tab._tablead;
            _tabkind = tab._tabkind;
        }

        internal RtfTabFormat(int position)
        {
            _position = position;
            _tabtype = TabType.Tab;
            _tablead = TabLead.None;
            _tabkind = TabKind.None;
            _start = 0;
        }

        /// <summary>
        /// \tx and \tb set both the type and the position from value. For alignment and leader
        /// words the enum is taken from value, not from which keyword matched, so the caller must
        /// pass the TabKind or TabLead number.
        /// </summary>
        internal void Dispatch(RtfKeyword keyword, int value)
        {
            if (keyword == RtfKeyword.kw_tx)
            {
                this.Type = TabType.Tab;
                this.Position = value;
            }
            else if (keyword == RtfKeyword.kw_tb)
            {
                this.Type = TabType.BarTab;
                this.Position = value;
            }
            else if (keyword == RtfKeyword.kw_tqr || keyword == RtfKeyword.kw_tqc || keyword == RtfKeyword.kw_tqdec)
            {
                this.Kind = (TabKind)value;
            }
            else if (keyword == RtfKeyword.kw_tldot || keyword == RtfKeyword.kw_tlmdot || keyword == RtfKeyword.kw_tlhyph || keyword == RtfKeyword.kw_tlul || keyword == RtfKeyword.kw_tlth || keyword == RtfKeyword.kw_tleq)
            {
                this.Lead = (TabLead)value;
            }
        }

        /// <summary>
        /// Alignment and leader words come first and the position word last, because the position
        /// word completes the stop. TabKind.None writes no alignment word.
        /// </summary>
        internal override void Render(RtfState state, StringBuilder sb)
        {
            switch (_tabkind)
            {
                case TabKind.FlushRight:
                    RtfKeyword.kw_tqr.Render(sb);
                    break;
                case TabKind.Centered:
                    RtfKeyword.kw_tqc.Render(sb);
                    break;
                case TabKind.Decimal:
                    RtfKeyword.kw_tqdec.Render(sb);
                    break;
            }
            // Leaders are written only for ordinary tabs. Any type other than Tab is written as a
            // bar tab with \tb.
            switch (this.Type)
            {
                case TabType.Tab:
                    switch (_tablead)
                    {
                        case TabLead.Dots:
                            RtfKeyword.kw_tldot.Render(sb);
                            break;
                        case TabLead.MiddleDots:
                            RtfKeyword.kw_tlmdot.Render(sb);
                            break;
                        case TabLead.Hyphens:
                            RtfKeyword.kw_tlhyph.Render(sb);
                            break;
                        case TabLead.Underline:
                            RtfKeyword.kw_tlul.Render(sb);
                            break;
                        case TabLead.ThickLine:
                            RtfKeyword.kw_tlth.Render(sb);
                            break;
                        case TabLead.EqualSign:
                            RtfKeyword.kw_tleq.Render(sb);
                            break;
                    }
                    RtfKeyword.kw_tx.Render(sb,this.Position,true);
                    break;
                default:
                    RtfKeyword.kw_tb.Render(sb, this.Position,true);
                    break;
            }
        }
    }
}
