using System;

namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// 2D affine transform stored as [a b c d e f], meaning the 3x3 row-vector matrix [[a b 0]
    /// [c d 0] [e f 1]]; points map as x' = x*a + y*c + e, y' = x*b + y*d + f. Translate, Scale
    /// and Rotate prepend, so the step added last is applied to points first.
    /// </summary>
    internal sealed class Matrix
    {
        private readonly double[] _elements;

        public Matrix() : this(1.0, 0.0, 0.0, 1.0, 0.0, 0.0) { }

        public Matrix(double a, double b, double c, double d, double e, double f)
        {
            _elements = new double[6] { a, b, c, d, e, f };
        }

        public Matrix(double offsetX, double offsetY) : this(1.0, 0.0, 0.0, 1.0, offsetX, offsetY) { }

        /// <summary>Horizontal translation (element 4).</summary>
        public double OffsetX => _elements[4];

        /// <summary>Vertical translation (element 5).</summary>
        public double OffsetY => _elements[5];

        public double this[int index]
        {
            get { return _elements[index]; }
        }

        /// <summary>
        /// Multiplies in place. With thisOnLeft the result is this*other; otherwise it is
        /// other*this, and other is applied to points first.
        /// </summary>
        public void Multiply(Matrix other, bool thisOnLeft)
        {
            double[] A = thisOnLeft ? _elements : other._elements;
            double[] B = thisOnLeft ? other._elements : _elements;

            double a = A[0] * B[0] + A[1] * B[2];
            double b = A[0] * B[1] + A[1] * B[3];
            double c = A[2] * B[0] + A[3] * B[2];
            double d = A[2] * B[1] + A[3] * B[3];
            double e = A[4] * B[0] + A[5] * B[2] + B[4];
            double f = A[4] * B[1] + A[5] * B[3] + B[5];
            _elements[0] = a;
            _elements[1] = b;
            _elements[2] = c;
            _elements[3] = d;
            _elements[4] = e;
            _elements[5] = f;
        }

        public void Translate(double offsetX, double offsetY)
        {
            Multiply(new Matrix(offsetX, offsetY), false);
        }

        public void Scale(double scaleX, double scaleY)
        {
            Multiply(new Matrix(scaleX, 0.0, 0.0, scaleY, 0.0, 0.0), false);
        }

        /// <summary>
        /// The angle is in degrees; zero or NaN leaves the matrix unchanged.
        /// </summary>
        public void Rotate(double angle)
        {
            if (angle == 0.0 || double.IsNaN(angle))
                return;

            angle = (angle % 360.0) * Math.PI / 180.0;
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            Multiply(new Matrix(cos, sin, -sin, cos, 0.0, 0.0), false);
        }

        /// <summary>
        /// Rotation about center: shift by -center, rotate, then shift back.
        /// </summary>
        public void RotateAt(double angle, Point center)
        {
            Translate(center.X, center.Y);
            Rotate(angle);
            Translate(-center.X, -center.Y);
        }

        public Point Transform(Point point)
        {
            return new Point(point.X * _elements[0] + point.Y * _elements[2] + _elements[4],
                point.X * _elements[1] + point.Y * _elements[3] + _elements[5]);
        }

        /// <summary>
        /// Returns a new array; the points passed in are left unchanged.
        /// </summary>
        public Point[] Transform(Point[] points)
        {
            Point[] result = new Point[points.Length];
            for (int i = 0; i < points.Length; i++)
                result[i] = Transform(points[i]);
            return result;
        }

        public Matrix Clone()
        {
            return new Matrix(_elements[0], _elements[1], _elements[2], _elements[3], _elements[4], _elements[5]);
        }

        /// <summary>
        /// Equal when all six elements are (renderers compare the text matrix to skip repeating it).
        /// </summary>
        public override bool Equals(object obj)
        {
            Matrix other = obj as Matrix;
            return other != null && System.Linq.Enumerable.SequenceEqual(_elements, other._elements);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(_elements[0], _elements[1], _elements[2], _elements[3], _elements[4], _elements[5]);
        }
    }
}
