/*
 * A 4×4 matrix of doubles with value equality, and no member changes its values after
 * construction. One constructor takes 16 values in column order. Another takes 15 values and fixes
 * the bottom-right element at 1. The private one leaves every element zero, which is what Empty
 * holds. Elements are read through the indexer or the Element methods, and the Element methods
 * cover only the top three rows.
 */
using System;

namespace PrivovanSoft.Excel
{
    internal sealed class Matrix4 : IEquatable<Matrix4>
    {
        private readonly double[,] values;
        private Matrix4()
        {
            values = new double[4, 4];
        }
        public Matrix4(double[] elements)
            : this()
        {
            if (elements == null)
            {
                throw new ArgumentNullException(StringTable.Z(401691338));
            }
            if (elements.Length != 16)
            {
                // Any length other than 16 is rejected before any element is copied.
                throw new ArgumentException(StringTable.Z(401691345), StringTable.Z(401691388));
            }
            int index = 0;
            // Elements fill the matrix column by column: elements[0..3] become column 0, so
            // elements[4] lands at row 0, column 1.
            for (int column = 0; column < 4; column++)
            {
                int row = 0;
                while (row < 4)
                {
                    values[row, column] = elements[index];
                    row++;
                    index++;
                }
            }
        }
        public Matrix4(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22, double m03, double m13, double m23, double m30, double m31, double m32)
            : this()
        {
            values[0, 0] = m00;
            values[0, 1] = m01;
            values[0, 2] = m02;
            values[1, 0] = m10;
            values[1, 1] = m11;
            values[1, 2] = m12;
            values[2, 0] = m20;
            values[2, 1] = m21;
            values[2, 2] = m22;
            // The three arguments after m22 fill column 3 for rows 0 to 2, and the last three fill
            // row 3 for columns 0 to 2. Argument order therefore differs from storage order.
            values[0, 3] = m03;
            values[1, 3] = m13;
            values[2, 3] = m23;
            values[3, 0] = m30;
            values[3, 1] = m31;
            values[3, 2] = m32;
            values[3, 3] = 1D;
        }
        /// <summary>
        /// All sixteen elements are zero, including [3,3], so Empty also differs from Identity in
        /// that corner.
        /// </summary>
        public static readonly Matrix4 Empty = new Matrix4();
        public static readonly Matrix4 Identity = new Matrix4(1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0);
        /// <summary>
        /// Row and column must each be 0 to 3, or IndexOutOfRangeException is thrown. Row 3 can
        /// only be read here.
        /// </summary>
        public double this[int row, int column] { get { return values[row, column]; } }
        public double Element00()
        {
            return values[0, 0];
        }
        public double Element01()
        {
            return values[0, 1];
        }
        public double Element02()
        {
            return values[0, 2];
        }
        public double Element10()
        {
            return values[1, 0];
        }
        public double Element11()
        {
            return values[1, 1];
        }
        public double Element12()
        {
            return values[1, 2];
        }
        public double Element20()
        {
            return values[2, 0];
        }
        public double Element21()
        {
            return values[2, 1];
        }
        public double Element22()
        {
            return values[2, 2];
        }
        public double Element03()
        {
            return values[0, 3];
        }
        public double Element13()
        {
            return values[1, 3];
        }
        public double Element23()
        {
            return values[2, 3];
        }
        public bool Equals(Matrix4 other)
        {
            double[,] mine = values;
            double[,] theirs = other.values;
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    // Elements are compared exactly. A NaN element makes a matrix unequal to
                    // itself, while 0.0 and -0.0 compare equal. A null other throws when
                    // other.values is read.
                    if (mine[row, column] != theirs[row, column])
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        public override bool Equals(object obj)
        {
            Matrix4 other = obj as Matrix4;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }
        public override int GetHashCode()
        {
            double hash = 0;
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    // Each element is weighted by 4*row+column and the sum is truncated to int, so
                    // element [0,0] never affects the hash. Identity gives 5+10+15 = 30.
                    hash = hash + values[row, column] * (4 * row + column);
                }
            }
            return (int)hash;
        }
    }
}
