/*
 * Holds a 3x3 float matrix as nine elements in row-major order, with the translation in elements 6
 * and 7, and combines matrices by multiplication to build 2D transforms. Rotate and Translate
 * multiply the current matrix by a newly built one and return the product. The receiver is never
 * changed, so chained calls compose without side effects. GetAngle and TransformVector pass points
 * through the matrix using helpers on Vector3. Determinant and the scale getters read the elements
 * directly.
 */
using System;
using System.Reflection;
using tRR29QNOkKMUIj2GHBn;

namespace Geometry.Matrices
{
	[DefaultMember("Item")]
	internal class Matrix3x3
	{
		public Matrix3x3()
		{
		}

		/// <summary>
		/// Starts from identity and overwrites only the translation slots, so the bottom row
		/// becomes tx, ty, 1.
		/// </summary>
		public Matrix3x3(float tx, float ty)
		{
			this.elements[6] = tx;
			this.elements[7] = ty;
		}

		/// <summary>
		/// Lays the six values out as the rows [a b 0], [c d 0], [e f 1], so the last column is
		/// always 0, 0, 1.
		/// </summary>
		public Matrix3x3(float a, float b, float c, float d, float e, float f)
		{
			this.elements[0] = a;
			this.elements[1] = b;
			this.elements[2] = 0f;
			this.elements[3] = c;
			this.elements[4] = d;
			this.elements[5] = 0f;
			this.elements[6] = e;
			this.elements[7] = f;
			this.elements[8] = 1f;
		}

		public float GetElement(int a)
		{
			return this.elements[a];
		}

		/// <summary>
		/// Returns this × a: element (r, c) of the result is row r of this dotted with column c of
		/// a. Neither operand is modified.
		/// </summary>
		public Matrix3x3 Multiply(Matrix3x3 a)
		{
			Matrix3x3 result = new Matrix3x3();
			float[] left = this.elements;
			float[] right = a.elements;
			float[] target = result.elements;
			target[0] = left[0] * right[0] + left[1] * right[3] + left[2] * right[6];
			target[1] = left[0] * right[1] + left[1] * right[4] + left[2] * right[7];
			target[2] = left[0] * right[2] + left[1] * right[5] + left[2] * right[8];
			target[3] = left[3] * right[0] + left[4] * right[3] + left[5] * right[6];
			target[4] = left[3] * right[1] + left[4] * right[4] + left[5] * right[7];
			target[5] = left[3] * right[2] + left[4] * right[5] + left[5] * right[8];
			target[6] = left[6] * right[0] + left[7] * right[3] + left[8] * right[6];
			target[7] = left[6] * right[1] + left[7] * right[4] + left[8] * right[7];
			target[8] = left[6] * right[2] + left[7] * right[5] + left[8] * right[8];
			return result;
		}

		public Matrix3x3 Subtract(Matrix3x3 a)
		{
			Matrix3x3 result = new Matrix3x3();
			float[] left = this.elements;
			float[] right = a.elements;
			float[] target = result.elements;
			target[0] = left[0] - right[0];
			target[1] = left[1] - right[1];
			target[2] = left[2] - right[2];
			target[3] = left[3] - right[3];
			target[4] = left[4] - right[4];
			target[5] = left[5] - right[5];
			target[6] = left[6] - right[6];
			target[7] = left[7] - right[7];
			target[8] = left[8] - right[8];
			return result;
		}

		/// <summary>
		/// Takes the angle in degrees and converts it to radians. It composes the rotation after
		/// this matrix. A zero angle returns this same instance, not a copy.
		/// </summary>
		public Matrix3x3 Rotate(float a)
		{
			if (a == 0f)
			{
				return this;
			}
			float cos = (float)Math.Cos((double)a * 3.141592653589793 / 180.0);
			float sin = (float)Math.Sin((double)a * 3.141592653589793 / 180.0);
			return this.Multiply(new Matrix3x3(cos, sin, -sin, cos, 0f, 0f));
		}

		public Matrix3x3 Translate(float a, float b)
		{
			return this.Multiply(new Matrix3x3(a, b));
		}

		/// <summary>
		/// Maps the point (0,0,1) and the given vector through this matrix with d4iVvEpZh, then
		/// combines them with dvx and vsCLBEqd0. It returns Atan2 of components 1 and 0, rounded to
		/// whole degrees. Negative results get 360 added, so -90 becomes 270 and every result falls
		/// in 0 to 359.
		/// </summary>
		public int GetAngle(Vector3 a)
		{
			Vector3 rhs = new Vector3(0f, 0f, 1f).d4iVvEpZh(this);
			a = a.d4iVvEpZh(this);
			Vector3 direction = a.dvx(rhs).vsCLBEqd0();
			int angle = (int)Math.Round(Math.Atan2((double)direction.f73PR9B4W(1), (double)direction.f73PR9B4W(0)) * 57.29577951308232);
			if (angle >= 0)
			{
				return angle;
			}
			return angle + 360;
		}

		/// <summary>
		/// Runs the same steps as GetAngle but returns the resulting vector instead of its angle.
		/// </summary>
		public Vector3 TransformVector(Vector3 a)
		{
			Vector3 rhs = new Vector3(0f, 0f, 1f).d4iVvEpZh(this);
			a = a.d4iVvEpZh(this);
			return a.dvx(rhs).vsCLBEqd0();
		}

		/// <summary>
		/// Expands the full 3x3 determinant. For matrices built with the six-value constructor it
		/// reduces to e0·e4 − e1·e3.
		/// </summary>
		public float Determinant()
		{
			return this.elements[0] * this.elements[4] * this.elements[8] + this.elements[1] * this.elements[5] * this.elements[6] + this.elements[2] * this.elements[3] * this.elements[7] - this.elements[0] * this.elements[5] * this.elements[7] - this.elements[1] * this.elements[3] * this.elements[8] - this.elements[2] * this.elements[4] * this.elements[6];
		}

		/// <summary>
		/// Returns the length of the first row's first two entries. It is 1 for a pure rotation,
		/// and 5 when elements 0 and 1 are 3 and 4.
		/// </summary>
		public float GetScaleX()
		{
			return (float)Math.Sqrt((double)(this.elements[0] * this.elements[0] + this.elements[1] * this.elements[1]));
		}

		public float GetScaleY()
		{
			return (float)Math.Sqrt((double)(this.elements[3] * this.elements[3] + this.elements[4] * this.elements[4]));
		}

		public override bool Equals(object a)
		{
			// Compares all nine elements with exact float equality, so a tiny rounding difference
			// or a NaN makes two matrices unequal.
			if (!(a is Matrix3x3))
			{
				return false;
			}
			Matrix3x3 other = (Matrix3x3)a;
			for (int i = 0; i < this.elements.Length; i++)
			{
				if (this.elements[i] != other.elements[i])
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			int hash = 1;
			for (int i = 0; i < this.elements.Length; i++)
			{
				// Folds each element's hash in with a multiplier of 31, so the order of the
				// elements affects the result.
				hash = 31 * hash + this.elements[i].GetHashCode();
			}
			return hash;
		}

		public override string ToString()
		{
			// Lists the elements in row order with separators from Strings.agz. The separator
			// after elements 2 and 5 differs from the one used within a row.
			object[] array = new object[17];
			array[0] = this.elements[0];
			array[1] = Strings.agz("CQA=");
			array[2] = this.elements[1];
			array[3] = Strings.agz("CQA=");
			array[4] = this.elements[2];
			array[5] = Strings.agz("CgA=");
			array[6] = this.elements[3];
			array[7] = Strings.agz("CQA=");
			array[8] = this.elements[4];
			array[9] = Strings.agz("CQA=");
			array[10] = this.elements[5];
			array[11] = Strings.agz("CgA=");
			array[12] = this.elements[6];
			array[13] = Strings.agz("CQA=");
			array[14] = this.elements[7];
			array[15] = Strings.agz("CQA=");
			array[16] = this.elements[8];
			return string.Concat(array);
		}

		/// <summary>
		/// Index constants for GetElement, matching the row-major layout of the elements field.
		/// </summary>
		public const int Element0 = 0;

		public const int Element1 = 1;

		public const int Element2 = 2;

		public const int Element3 = 3;

		public const int Element4 = 4;

		public const int Element5 = 5;

		public const int Element6 = 6;

		public const int Element7 = 7;

		public const int Element8 = 8;

		/// <summary>
		/// Starts as identity, so a matrix made with the empty constructor leaves the other operand
		/// unchanged under Multiply.
		/// </summary>
		private float[] elements = new float[]
		{
			1f,
			0f,
			0f,
			0f,
			1f,
			0f,
			0f,
			0f,
			1f
		};
	}
}
