/*
 * Implements an immutable two-coordinate value with exact component equality and an
 * invariant-culture text form. The unit-taking constructor converts both values through
 * LengthUnitConverter.ToPoint before storing them.
 */
using System;
using System.Globalization;
namespace PrivovanSoft.Document.Drawing
{
    internal struct Point : IEquatable<Point>
    {
        #region Private fields

        private double x;
        private double y;

        #endregion

        #region Constructors

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public Point(double x, double y, LengthUnit unit)
        {
            // Both coordinates go through the same conversion, so a point is always stored in one
            // unit whatever unit it was given in.
            this.x = LengthUnitConverter.ToPoint(x, unit);
            this.y = LengthUnitConverter.ToPoint(y, unit);
        }

        #endregion

        #region Public properties

        public double X
        {
            get { return this.x; }
        }

        public double Y
        {
            get { return this.y; }
        }

        #endregion

        #region Public methods

        public bool Equals(Point other)
        {
            // Equality compares doubles exactly, with no tolerance, so values that differ only by
            // rounding are unequal.
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Point && Equals((Point)obj);
        }

        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(
                this.X.GetHashCode(),
                this.Y.GetHashCode());
        }

        public override string ToString()
        {
            // Uses the invariant culture and two decimals with literal braces, so (1.5, 2) prints
            // as {1.50; 2.00} on any locale.
            return string.Format(
                CultureInfo.InvariantCulture,
                "{{{0:f2}; {1:f2}}}",
                this.X,
                this.Y);
        }

        #endregion

        #region Operators

        public static bool operator ==(Point left, Point right)
        {
            return
                left.X == right.X &&
                left.Y == right.Y;
        }

        public static bool operator !=(Point left, Point right)
        {
            return !(left == right);
        }

        #endregion
    }
}
