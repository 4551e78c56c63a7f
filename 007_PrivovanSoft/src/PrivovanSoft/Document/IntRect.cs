/*
 * Integer rectangle held as four edges, stored exactly as passed with no check that left ≤ right
 * or top ≤ bottom.
 */
using System;

namespace PrivovanSoft.Document
{
    class IntRect
    {
        public Int64 left;
        public Int64 top;
        public Int64 right;
        public Int64 bottom;
        public IntRect(Int64 l, Int64 t, Int64 r, Int64 b)
        {
            this.left = l;
            this.top = t;
            this.right = r;
            this.bottom = b;
        }
        public IntRect()
        {
            this.left = 0;
            this.top = 0;
            this.right = 0;
            this.bottom = 0;
        }
    }
}
