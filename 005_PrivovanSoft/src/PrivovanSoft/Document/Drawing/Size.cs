using System;

namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Immutable width and height pair, stored in points.
    /// </summary>
    internal struct Size : IEquatable<Size>
    {
        readonly double height;
        readonly double width;

        /// <summary>
        /// Constructs a new instance of the <see cref="Size"/> class.
        /// </summary>
        /// <param name="width">The width, in the 1/72 (point) units, of this <see cref="Size"/>.</param>
        /// <param name="height">The height, in the 1/72 (point) units, of this <see cref="Size"/>.</param>
        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="Size"/> class.
        /// </summary>
        /// <param name="width">The width, in length units, of this <see cref="Size"/>.</param>
        /// <param name="height">The height, in length units, of this <see cref="Size"/>.</param>
        /// <param name="unit">The <see cref="LengthUnit"/> that specifies the measurement unit.</param>
        public Size(double width, double height, LengthUnit unit)
        {
            // Both values are converted to points when the size is built, so the unit is not kept.
            this.width = LengthUnitConverter.ToPoint(width, unit);
            this.height = LengthUnitConverter.ToPoint(height, unit);
        }

        public double Height
        {
            get { return this.height; }
        }

        public double Width
        {
            get { return this.width; }
        }

        public bool Equals(Size other)
        {
            // Compares with ==, which is exact double equality, so values that differ only by
            // rounding are not equal.
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return (obj is Size && Equals((Size)obj));
        }

        public override int GetHashCode()
        {
            // The hash is built from the same two fields that == compares, so equal sizes give
            // equal hashes.
            return HashUtils.CombineHashCodes(this.Width.GetHashCode(), this.Height.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("W = {0}; H = {1}", this.Width, this.Height);
        }

        public static bool operator ==(Size a, Size b)
        {
            // Not checking the type of Size because it's a struct.
            return a.Width == b.Width && a.Height == b.Height;
        }

        public static bool operator !=(Size a, Size b)
        {
            // Not checking the type of Size because it's a struct.
            return !(a == b);
        }
    }
}
