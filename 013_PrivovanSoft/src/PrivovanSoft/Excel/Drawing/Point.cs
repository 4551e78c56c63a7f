namespace PrivovanSoft.Excel.Drawing
{
	using System;

	/// <summary>
	/// Represents an ordered pair of x and y coordinates that define a point in a two-dimensional plane.
	/// </summary>
	public struct Point : IEquatable<Point>
	{
		/// <summary>
		/// Stored in points. The unit constructor converts on entry, so X and Y are always points.
		/// </summary>
		private double x;
		private double y;

		/// <summary>
		/// Initializes a new instance of the <see cref="Point"/> structure with the specified coordinates.
		/// </summary>
		/// <param name="x">The horizontal position of the point (in points).</param>
		/// <param name="y">The vertical position of the point (in points).</param>
		public Point(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Point"/> structure with the specified coordinates.
		/// </summary>
		/// <param name="x">The horizontal position of the point.</param>
		/// <param name="y">The vertical position of the point.</param>
		/// <param name="unit">The unit of length for <paramref name="x"/> and <paramref name="y"/>.</param>
		public Point(double x, double y, LengthUnit unit)
		{
			this.x = LengthConverter.ToPoints(x, unit);
			this.y = LengthConverter.ToPoints(y, unit);
		}

		/// <summary>Gets the X coordinate (in points) of the point.</summary>
		public double X
		{
			get { return x; }
		}

		
		/// <summary>Gets the Y coordinate (in points) of the point.</summary>
		public double Y
		{
			get { return y; }
		}

		/// <summary>Determines whether the specified <see cref="Point"/> is equal to the current point. </summary>
		/// <param name="other">The object to compare with this instance.</param>
		public bool Equals(Point other)
		{
			return this == other;
		}

		/// <summary> Determines whether the specified <see cref="Object"/> is equal to this instance. </summary>
		/// <param name="obj">The object to compare with this instance.</param>
		public override bool Equals(object obj)
		{
			return obj is Point && Equals((Point)obj);
		}

		/// <summary> Serves as a hash function for a particular type. </summary>
		public override int GetHashCode()
		{
			// Hashes the same two values the equality compares, so equal points hash alike.
			return HashCombiner.Combine(new int[]
			{
				this.X.GetHashCode(),
				this.Y.GetHashCode()
			});
		}


		/// <summary>
		/// Converts the numeric X and Y coordinate values of this <see cref="Point" /> to its equivalent <see cref="String" /> representation.
		/// </summary>
		/// <returns>The string representation of the X and Y coordinate values of this <see cref="Point" />.</returns>
		public override string ToString()
		{
			// No format provider is given, so the numbers use the current culture's separators. X
			// is passed before Y.
			return string.Format(StringTable.Z(401740733), X, Y);
		}

		/// <summary> Tests whether two points are equal. </summary>
		public static bool operator ==(Point first, Point second)
		{
			// Exact floating-point comparison with no tolerance. A NaN coordinate makes a point
			// unequal even to itself.
			return (first.X == second.X) && (first.Y == second.Y);
		}

		/// <summary> Tests whether two points are different. </summary>
		public static bool operator !=(Point first, Point second)
		{
			return !(first == second);
		}
	}
}
