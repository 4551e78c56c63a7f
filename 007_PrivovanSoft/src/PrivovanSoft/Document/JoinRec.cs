/*
 * Groups two point pairs, each with its own polygon index.
 */
namespace PrivovanSoft.Document
{
    class JoinRec
    {
        public IntPoint pt1a;
        public IntPoint pt1b;
        public int poly1Idx;
        public IntPoint pt2a;
        public IntPoint pt2b;
        public int poly2Idx;
    } //JoinRec
}
