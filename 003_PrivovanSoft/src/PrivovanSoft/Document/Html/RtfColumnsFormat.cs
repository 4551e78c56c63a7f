/*
 * Holds a column's right-side spacing and width, which Dispatch fills from parsed column keywords
 * and Render writes back out as keywords. CopyFrom duplicates the two values from another
 * instance.
 */
using System.Text;

namespace PrivovanSoft.Document.Html
{
    internal class RtfColumnsFormat : RtfRenderable
    {
        private int _colsr;
        private int _colw;

        public int SpaceToRight
        {
            get { return _colsr; }
            set { _colsr = value; }
        }

        public int Width
        {
            get { return _colw; }
            set { _colw = value; }
        }

        internal void CopyFrom(RtfColumnsFormat format)
        {
            // A null source leaves both values as they are.
            if (format == null)
            {
                return;
            }

            _colsr = format._colsr;
            _colw = format._colw;
        }

        internal RtfColumnsFormat(RtfColumnsFormat format)
        {
            _colsr = 0;
            _colw = 0;
        }

        internal void Dispatch(RtfKeyword keyword, int value)
        {
            // Any keyword other than kw_colsr or kw_colw is ignored and changes nothing.
            if (keyword == RtfKeyword.kw_colsr)
            {
                _colsr = value;
            }
            else if (keyword == RtfKeyword.kw_colw)
            {
                _colw = value;
            }
        }

        internal override void Render(RtfState state, StringBuilder sb)
        {
            RtfKeyword.kw_colsr.Render(sb, _colsr, true);
            RtfKeyword.kw_colw.Render(sb, _colw, true);
        }
    }
}
