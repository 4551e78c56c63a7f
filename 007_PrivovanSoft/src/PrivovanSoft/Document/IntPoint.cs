/*
 * Integer 2-D point with value equality, so two instances holding the same X and Y compare equal
 * and produce the same hash.
 */
using System;

namespace PrivovanSoft.Document
{
    class IntPoint
    {
        public Int64 X;
        public Int64 Y;

        public IntPoint()
        {
            X = 0;
            Y = 0;
        }
        public IntPoint(Int64 a, Int64 b)
        {
            X = a;
            Y = b;
        }
        public IntPoint(IntPoint a)
        {
            X = a.X;
            Y = a.Y;
        }
        public override bool Equals(System.Object a)
        {
            // A null or non-IntPoint argument fails the is test, so Equals returns false rather
            // than throwing.
            if (!(a is IntPoint))
                return false;
            IntPoint b = (IntPoint)a;
            return (b.X == X) && (b.Y == Y);
        }
        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }
    }
}
