/*
 * Holds small geometry and unit helpers. IntPoint and IntRect are mutable 64-bit integer
 * coordinate holders; IntersectNode and JoinRec are plain records, and IntersectNode chains
 * through next into a singly linked list. LengthUnitConverter converts lengths between units by
 * going through typographic points.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System;
using System.IO.Compression;

namespace PrivovanSoft.Document
{
    internal class IntPoint
    {
        public Int64 X;
        public Int64 Y;

        public IntPoint()
        {
            this.X = 0;
            this.Y = 0;
        }

        public IntPoint(Int64 X, Int64 Y)
        {
            this.X = X;
            this.Y = Y;
        }

        public IntPoint(IntPoint pt)
        {
            this.X = pt.X;
            this.Y = pt.Y;
        }

        /// <summary>
        /// Points are equal when both coordinates match; null or any non-IntPoint object gives
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {

            if (!(obj is IntPoint))
                return false;

            IntPoint p = (IntPoint)obj;

            return (p.X == this.X && p.Y == this.Y);
        }

        /// <summary>
        /// XOR of the two hashes stays consistent with Equals, but swapped coordinates such as
        /// (3,5) and (5,3) collide.
        /// </summary>
        public override int GetHashCode()
        {
            return this.X.GetHashCode() ^ this.Y.GetHashCode();
        }

    }
    internal class IntRect
    {
        public Int64 left;
        public Int64 top;
        public Int64 right;
        public Int64 bottom;

        public IntRect(Int64 l, Int64 t, Int64 r, Int64 b)
        {
            this.left = l; this.top = t;
            this.right = r; this.bottom = b;
        }

        public IntRect()
        {
            this.left = 0;
            this.top = 0;
            this.right = 0;
            this.bottom = 0;
        }

    } // end IntRect
    internal class IntersectNode
    {
        public TEdge edge1;
        public TEdge edge2;
        public IntPoint pt;
        public IntersectNode next;
        public IntersectNode()
        {
        }
    } // end IntersectNode
    internal class JoinRec
    {
        public IntPoint pt1a;
        public IntPoint pt1b;
        public int poly1Idx;
        public IntPoint pt2a;
        public IntPoint pt2b;
        public int poly2Idx;
        public JoinRec()
        {
        }
    } // end JoinRec
    internal static class LengthUnitConverter
    {
        /// <summary>
        /// Points are the pivot unit: 1 inch becomes 72 points in ToPoint, then 72 * 2.54 / 72 =
        /// 2.54 centimeters in FromPoint.
        /// </summary>
        public static double Convert(double value, LengthUnit srcUnit, LengthUnit dstUnit)
        {
            double v;
            v = ToPoint(value, srcUnit);
            v = FromPoint(v, dstUnit);
            return v;
        }

        /// <summary>
        /// Uses 72 points per inch and 2.54 cm per inch, so 1 mm gives 1 / 10 / 2.54 * 72, about
        /// 2.835 points. An EMU is 1/12700 point, a twip 1/20 point and a pixel 0.75 point. Any
        /// unit not listed is returned unchanged, as if it were already in points.
        /// </summary>
        internal static double ToPoint(double value, LengthUnit unit)
        {
            switch (unit)
            {
                case LengthUnit.Centimeter:
                    return (value / 2.5400) * 72.0;
                case LengthUnit.Millimeter:
                    return (value / 10.0 / 2.5400) * 72.0;
                case LengthUnit.Inch:
                    return value * 72.0;
                case LengthUnit.Pica:
                    return value * 12.0;
                case LengthUnit.Pixel:
                    return value * 0.75;
                case LengthUnit.Emu:
                    return value / 12700;
                case LengthUnit.Twip:
                    return value / 20.0;
                default:
                    return value;
            }
        }

        internal static double FromPoint(double value, LengthUnit unit)
        {
            switch (unit)
            {
                case LengthUnit.Centimeter:
                    return value * 2.5400 / 72.0;
                case LengthUnit.Millimeter:
                    return value * 10.0 * 2.5400 / 72.0;
                case LengthUnit.Inch:
                    return value / 72.0;
                case LengthUnit.Pica:
                    return value / 12.0;
                case LengthUnit.Pixel:
                    return value / 0.75;
                case LengthUnit.Emu:
                    return value * 12700;
                case LengthUnit.Twip:
                    // Only twips are rounded to a whole number: 10.03 points gives 200.6, which
                    // becomes 201.
                    return Round(value * 20.0);
                default:
                    return value;
            }
        }

        /// <summary>
        /// Rounds half away from zero, because the cast truncates toward zero after adding or
        /// subtracting 0.5: 2.5 gives 3 and -2.5 gives -3.
        /// </summary>
        internal static int Round(double value)
        {
            return (int)(value + Math.Sign(value) * 0.5);
        }
    }
}
