namespace PrivovanSoft.Excel.Drawing
{
	using System;

	/// <summary>
	/// Represents a set of values (left, top, width and height) that defines a rectangle in a two-dimensional plane.
	/// </summary>
	public struct Rectangle : IEquatable<Rectangle>
	{
		/// <summary>
		/// Stored as origin plus size in points. Right and Bottom are derived, not stored, and
		/// nothing rejects a negative width or height.
		/// </summary>
		private double x;
		private double y;
		private double width;
		private double height;

		/// <summary>
		/// Initializes a new instance of the <see cref="Rectangle"/> structure with the specified coordinates and dimensions.
		/// </summary>
		/// <param name="left">The X coordinate of the left edge of the rectangle (in points).</param>
		/// <param name="top">The Y coordinate of the top edge of the rectangle (in points).</param>
		/// <param name="width">The width of the rectangle (in points).</param>
		/// <param name="height">The height of the rectangle (in points).</param>
		public Rectangle(double left, double top, double width, double height)
		{
			this.x = left;
			this.y = top;
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Rectangle"/> structure with the specified coordinates and dimensions.
		/// </summary>
		/// <param name="left">The X coordinate, of left edge of the rectangle</param>
		/// <param name="top">The Y coordinate, of the top edge of the rectangle</param>
		/// <param name="width">The width of the rectangle.</param>
		/// <param name="height">The height of the rectangle.</param>
		/// <param name="unit">The unit of length for left, top, width and height.</param>
		public Rectangle(double left, double top, double width, double height, LengthUnit unit)
		{
			this.x = LengthConverter.ToPoints(left, unit);
			this.y = LengthConverter.ToPoints(top, unit);
			this.width = LengthConverter.ToPoints(width, unit);
			this.height = LengthConverter.ToPoints(height, unit);
		}

		/// <summary>Gets the x-coordinate of the upper-left corner of this <see cref="Rectangle"/> structure.</summary>
		public double Left
		{
			get
			{
				return x;
			}
		}
		/// <summary>Gets the x-coordinate that is the sum of the <see cref="Left"/> and <see cref="Width"/> properties of this <see cref="Rectangle"/> structure.</summary>
		public double Right
		{
			get
			{
				// Left 10 and Width 20 give Right 30. A negative width gives a Right that lies
				// left of Left.
				return x + width;
			}
		}

		/// <summary>Gets the y-coordinate of the upper-left corner of this <see cref="Rectangle"/> structure.</summary>
		public double Top
		{
			get
			{
				return y;
			}
		}

		/// <summary>Gets the y-coordinate that is the sum of the <see cref="Top"/> and <see cref="Height"/> property values of this <see cref="Rectangle"/> structure.</summary>
		public double Bottom
		{
			get
			{
				// Top 5 and Height 15 give Bottom 20.
				return y + height;
			}
		}


		/// <summary>Gets the width of the rectangle.</summary>
		public double Width
		{
			get { return width; }
		}

		/// <summary>Gets the height of the rectangle.</summary>
		public double Height
		{
			get { return height; }
		}

		/// <summary>Gets the upper-left corner of the rectangle.</summary>
		public Point Location
		{
			// Uses the points constructor because x and y are already in points; the unit overload
			// would convert them a second time.
			get { return new Point(x, y); }
		}

		/// <summary>Determines whether the specified <see cref="Rectangle"/> is equal to the current rectangle. </summary>
		/// <param name="other">The object to compare with this instance.</param>
		public bool Equals(Rectangle other)
		{
			return this == other;
		}

		/// <summary> Determines whether the specified <see cref="Object"/> is equal to this instance. </summary>
		/// <param name="obj">The object to compare with this instance.</param>
		public override bool Equals(object obj)
		{
			return obj is Rectangle && Equals((Rectangle)obj);
		}

		/// <summary> Serves as a hash function for a particular type. </summary>
		public override int GetHashCode()
		{
			// Hashes the same four values the equality compares, so equal rectangles hash alike.
			return HashCombiner.Combine(new int[]
			{
				this.Left.GetHashCode(),
				this.Top.GetHashCode(),
				this.Width.GetHashCode(),
				this.Height.GetHashCode()
			});
		}

		/// <summary> Converts this <see cref="Rectangle"/> to a human-readable string.</summary>
		public override string ToString()
		{
			// No format provider is given, so numbers use the current culture. Arguments go in the
			// order Left, Top, Width, Height.
			return string.Format(StringTable.Z(401740880), Left, Top, Width, Height);
		}

		/// <summary> Tests whether two rectangles are equal. </summary>
		public static bool operator ==(Rectangle first, Rectangle second)
		{
			// Compares origin and size only, since Right and Bottom follow from them. Exact
			// comparison with no tolerance, and NaN never compares equal.
			return
				(first.Left == second.Left)
				&& (first.Top == second.Top)
				&& (first.Width == second.Width)
				&& (first.Height == second.Height);
		}

		/// <summary> Tests whether two rectangles are different. </summary>
		public static bool operator !=(Rectangle first, Rectangle second)
		{
			return !(first == second);
		}
	}
}
