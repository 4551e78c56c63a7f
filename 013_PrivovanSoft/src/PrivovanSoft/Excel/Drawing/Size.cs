namespace PrivovanSoft.Excel.Drawing
{
	using System;

	/// <summary>
	/// Represents the width and height of a rectangular region.
	/// </summary>
	public struct Size : IEquatable<Size>
	{
		/// <summary>
		/// Both values are in points. Fields are declared height first, but the constructors, hash
		/// and ToString all take width before height.
		/// </summary>
		private double height;
		private double width;

		/// <summary>
		/// Initializes a new instance of the <see cref="Size"/> structure from the specified dimensions.
		/// </summary>
		/// <param name="width">The width component of the new <see cref="Size"/>.</param>
		/// <param name="height">The height component of the new <see cref="Size"/>.</param>
		public Size(double width, double height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Size"/> structure from the specified dimensions.
		/// </summary>
		/// <param name="width">The width component of the new <see cref="Size"/>.</param>
		/// <param name="height">The height component of the new <see cref="Size"/>.</param>
		/// <param name="unit">The unit of length for width and height.</param>
		public Size(double width, double height, LengthUnit unit)
		{
			// Each dimension is converted on its own. After construction, Width and Height are
			// always points.
			this.width = LengthConverter.ToPoints(width, unit);
			this.height = LengthConverter.ToPoints(height, unit);
		}

		/// <summary>
		/// Gets the vertical component of this <see cref="Size"/>.
		/// </summary>
		public double Height
		{
			get { return height; }
		}

		/// <summary>
		/// Gets the horizontal component of this <see cref="Size"/>
		/// </summary>
		public double Width
		{
			get { return width; }
		}

		/// <summary>Determines whether the specified <see cref="Size"/> is equal to the current size. </summary>
		/// <param name="other">The object to compare with this instance.</param>
		public bool Equals(Size other)
		{
			return this == other;
		}

		/// <summary> Determines whether the specified <see cref="Object"/> is equal to this instance. </summary>
		/// <param name="obj">The object to compare with this instance.</param>
		public override bool Equals(object obj)
		{
			return obj is Size && Equals((Size)obj);
		}

		/// <summary> Serves as a hash function for a particular type. </summary>
		public override int GetHashCode()
		{
			// Hashes the same two values the equality compares, so equal sizes hash alike.
			return HashCombiner.Combine(new int[]
			{
				this.Width.GetHashCode(),
				this.Height.GetHashCode()
			});
		}

		/// <summary> Converts this <see cref="Size"/> to a human-readable string.</summary>
		public override string ToString()
		{
			// No format provider is given, so numbers use the current culture. Width is passed
			// before Height.
			return string.Format(StringTable.Z(401740946), Width, Height);
		}

		/// <summary> Tests whether two sizes are equal. </summary>
		public static bool operator ==(Size first, Size second)
		{
			// Exact floating-point comparison with no tolerance. A NaN dimension makes a size
			// unequal even to itself.
			return first.Width == second.Width && first.Height == second.Height;
		}

		/// <summary> Tests whether two sizes are different. </summary>
		public static bool operator !=(Size first, Size second)
		{
			return !(first == second);
		}
	}
}
