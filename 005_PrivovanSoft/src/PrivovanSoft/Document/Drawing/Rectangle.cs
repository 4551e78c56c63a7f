/*
 * Implements an immutable rectangle stored as left, top, width and height, with Right and Bottom
 * derived from them, exact component equality and an invariant-culture text form. The unit-taking
 * constructor converts all four values with LengthUnitConverter.ToPoint.
 */
using System;
using System.Globalization;
namespace PrivovanSoft.Document.Drawing
{
    internal struct Rectangle : IEquatable<Rectangle>
    {
        #region Private fields

        private double left;
        private double top;
        private double width;
        private double height;

        #endregion

        #region Constructors

        public Rectangle(double left, double top, double width, double height)
        {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
        }

        public Rectangle(double left, double top, double width, double height, LengthUnit unit)
        {
            this.left = LengthUnitConverter.ToPoint(left, unit);
            this.top = LengthUnitConverter.ToPoint(top, unit);
            this.width = LengthUnitConverter.ToPoint(width, unit);
            this.height = LengthUnitConverter.ToPoint(height, unit);
        }

        #endregion

        #region Public properties

        public double Left
        {
            get { return this.left; }
        }

        public double Right
        {
            // Derived, not stored: a rectangle at left 10 with width 30 has Right 40. Bottom works
            // the same way from top and height.
            get { return this.left + this.width; }
        }

        public double Top
        {
            get { return this.top; }
        }

        public double Bottom
        {
            get { return this.top + this.height; }
        }

        public double Width
        {
            get { return this.width; }
        }

        public double Height
        {
            get { return this.height; }
        }

        public Point Location
        {
            // Location is the top-left corner.
            get { return new Point(this.left, this.top); }
        }

        #endregion

        #region Public methods

        public bool Equals(Rectangle other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Rectangle && Equals((Rectangle)obj);
        }

        public override int GetHashCode()
        {
            // The hash uses the same four components that == compares, so equal rectangles hash
            // alike.
            return HashUtils.CombineHashCodes(
                this.Left.GetHashCode(),
                this.Top.GetHashCode(),
                this.Width.GetHashCode(),
                this.Height.GetHashCode());
        }

        public override string ToString()
        {
            // Prints four values with two decimals each, such as {0.00; 0.00; 100.00; 50.00}, the
            // same way on every locale.
            return string.Format(
                CultureInfo.InvariantCulture,
                "{{{0:f2}; {1:f2}; {2:f2}; {3:f2}}}",
                this.Left,
                this.Top,
                this.Width,
                this.Height);
        }

        #endregion

        #region Operators

        public static bool operator ==(Rectangle left, Rectangle right)
        {
            // All four stored values must match exactly as doubles.
            return
                left.Left == right.Left &&
                left.Top == right.Top &&
                left.Width == right.Width &&
                left.Height == right.Height;
        }

        public static bool operator !=(Rectangle left, Rectangle right)
        {
            return !(left == right);
        }

        #endregion
    }
}
