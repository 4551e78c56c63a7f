/*
 * Holds the mutable state of one edge: bottom, current and top coordinates as 64-bit integers, a
 * double slope value, winding counters, an output index and a ClipperLib.PolyType, plus links
 * chaining it into several lists, paired next/prev for most and one-way for nextInLML.
 */
namespace PrivovanSoft.Document
{
    internal class TEdge
    {
        public long xbot;
        public long ybot;
        public long xcurr;
        public long ycurr;
        public long xtop;
        public long ytop;
        public double dx;
        public long tmpX;
        public ClipperLib.PolyType polyType;
        public PrivovanSoft.Document.EdgeSide side;
        public int windDelta;
        public int windCnt;
        public int windCnt2;
        public int outIdx;
        public PrivovanSoft.Document.TEdge next;
        public PrivovanSoft.Document.TEdge prev;
        public PrivovanSoft.Document.TEdge nextInLML;
        public PrivovanSoft.Document.TEdge nextInAEL;
        public PrivovanSoft.Document.TEdge prevInAEL;
        public PrivovanSoft.Document.TEdge nextInSEL;
        public PrivovanSoft.Document.TEdge prevInSEL;
    }
}
