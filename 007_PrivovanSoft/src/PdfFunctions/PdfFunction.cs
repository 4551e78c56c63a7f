/*
 * Base for function objects built from a PdfDictionary. The constructor reads one required and one
 * optional number array as (x, y) pairs, and CreateShape picks a subclass from an integer entry.
 * Subclasses override ApplyCurve and can use the Clamp and Interpolate helpers.
 */
using System;
using aYoFjZw9tsrlpKOrsT4;
using CN98ueN6D35gG5B8MkL;
using k6PvpVwcgIVNGnkq1Lx;
using LegmO5wSoaGOlRZhueQ;
using lOnvbgN1BD12BIygNmC;
using M0W7sDwwj15aeCs094r;
using OnUyeQNPXB69jfVXEGb;
using RO6hA3wxMx3Wad1pAAw;
using s28ii4R3GRjJ2FgT6eG;

namespace PdfFunctions
{
	internal abstract class PdfFunction
	{
		protected PdfFunction(PdfDictionary dict)
		{
			this.resources = dict;
			// Pairs are counted by integer division, so an array of 5 numbers gives 2 points and
			// the last number is ignored.
			fYKcZ6Rn0CC7hUbNP9l pointArray = this.resources.ogDZG2buF(PdfName.ddd);
			this.pointCount = pointArray.DcLuXuBtJ() / 2;
			this.points = new float[this.pointCount, 2];
			int num;
			for (int i = 0; i < this.pointCount; i = num + 1)
			{
				this.points[i, 0] = pointArray.MPXSmkgrA(i * 2).X9aWOupMi();
				this.points[i, 1] = pointArray.MPXSmkgrA(i * 2 + 1).X9aWOupMi();
				num = i;
			}
			// This second array is optional; when it is absent, controlCount is 0 and
			// controlPoints stays null.
			fYKcZ6Rn0CC7hUbNP9l controlArray = this.resources.ogDZG2buF(PdfName.oomO7QEmnt);
			if (controlArray != null)
			{
				this.controlCount = controlArray.DcLuXuBtJ() / 2;
				this.controlPoints = new float[this.controlCount, 2];
				for (int j = 0; j < this.controlCount; j = num + 1)
				{
					this.controlPoints[j, 0] = controlArray.MPXSmkgrA(j * 2).X9aWOupMi();
					this.controlPoints[j, 1] = controlArray.MPXSmkgrA(j * 2 + 1).X9aWOupMi();
					num = j;
				}
				return;
			}
			this.controlCount = 0;
		}

		/// <summary>
		/// Limits a to the range [b, c]; if b exceeds c, the result is c.
		/// </summary>
		public static float Clamp(float a, float b, float c)
		{
			return Math.Min(Math.Max(a, b), c);
		}

		/// <summary>
		/// Maps a linearly from [b, c] onto [d, e]. Equal b and c return d, which avoids dividing
		/// by zero. For a = 5 in [0, 10] mapped onto [0, 100], the result is 50.
		/// </summary>
		public static float Interpolate(float a, float b, float c, float d, float e)
		{
			if (b == c)
			{
				return d;
			}
			if (d == e)
			{
				return d;
			}
			return d + (a - b) * (e - d) / (c - b);
		}

		internal Qr6gDINCIUToVybDlkE GetStyle()
		{
			return this.style;
		}

		internal int GetPointCount()
		{
			return this.pointCount;
		}

		internal int GetControlCount()
		{
			return this.controlCount;
		}

		/// <summary>
		/// The base version returns null; subclasses supply the actual mapping.
		/// </summary>
		public virtual float[] ApplyCurve(float[] a)
		{
			return null;
		}

		public static PdfFunction CreateShape(PdfToken a)
		{
			// The cast throws if the token is not a dictionary. Values 0, 2, 3 and 4 select a
			// subclass; 1 and any other value return null.
			PdfDictionary dictionary = (PdfDictionary)a;
			int num = dictionary.J7Wd0dwwP(PdfName.UScppigS0X).DgiCFtpsV();
			switch (num)
			{
			case 0:
				return new ONaJ0Vw56uLPElItj3q(dictionary);
			case 1:
				break;
			case 2:
				return new hQ4sI8wNw84sGM2AS9n(dictionary);
			case 3:
				return new P0EJZIw2tCffsgpZeWe(dictionary);
			case 4:
				return new eCVGO6wWEXNiixrAinV(dictionary);
			default:
				break;
			}
			return null;
		}

		protected int pointCount;

		protected int controlCount;

		protected float[,] points;

		protected float[,] controlPoints;

		/// <summary>
		/// Not assigned here, so GetStyle returns null unless a subclass sets it.
		/// </summary>
		protected Qr6gDINCIUToVybDlkE style;

		protected PdfDictionary resources;
	}
}
