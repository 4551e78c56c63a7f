namespace PrivovanSoft.Excel.Drawing
{
	using System;

	/// <summary>
	/// Represents Margins/Internal padding.
	/// </summary>
	public struct Padding : IEquatable<Padding>
	{
		/// <summary>
		/// Indicates no Padding (Empty has null fields).
		/// These values are not meant to be used directly and are intended to be overwritten.
		/// </summary>
		public static readonly Padding Nil = new Padding(null);

		/// <summary>
		/// Zero padding.
		/// </summary>
		public static readonly Padding None = new Padding(0);


		/// <summary>
		/// Each side is nullable: null means unset, waiting to be taken from a parent by
		/// FillMissingFrom. A default Padding has all four sides null, just like Nil.
		/// </summary>
		private double? left;
		/// <summary>
		///  Gets the left padding.
		/// </summary>
		public double Left
		{
			// An unset side reads as 0, so Nil and None look alike through these properties. Only
			// the raw getters and equality tell them apart.
			get => left ?? 0;
		}

		/// <summary>
		/// Unlike Left, this keeps null, so callers can tell an unset side from an explicit 0.
		/// </summary>
		internal double? GetRawLeft()
		{
			return left;
		}

		private double? right;
		/// <summary>
		/// Gets the right padding.
		/// </summary>
		public double Right
		{
			get => right ?? 0;
		}

		internal double? GetRawRight()
		{
			return right;
		}

		private double? top;
		/// <summary>
		/// Gets the top padding.
		/// </summary>
		public double Top
		{
			get => top ?? 0;
		}

		internal double? GetRawTop()
		{
			return top;
		}

		private double? bottom;
		/// <summary>
		/// Gets the bottom padding.
		/// </summary>
		public double Bottom
		{
			get => bottom ?? 0;
		}

		internal double? GetRawBottom()
		{
			return bottom;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> structure with the same padding, in points, on all sides.
		/// </summary>
		/// <param name="leftTopRightBottom">The padding for all sides, in points.</param>
		public Padding(double? leftTopRightBottom)
		{
			// A null argument leaves all four sides unset; this is how Nil is built.
			left = top = right = bottom = leftTopRightBottom;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> structure with the same padding on all sides.
		/// </summary>
		/// <param name="leftTopRightBottom">The padding for all sides.</param>
		/// <param name="unit">Length Unit.</param>
		public Padding(double leftTopRightBottom, LengthUnit unit)
			: this(LengthConverter.ToPoints(leftTopRightBottom, unit))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> structure with the indicated horizontal and vertical paddings.
		/// </summary>
		/// <param name="leftRight">The left and right padding.</param>
		/// <param name="topBottom">The top and bottom padding.</param>
		/// <param name="unit">Length Unit.</param>
		public Padding(double leftRight, double topBottom, LengthUnit unit)
			: this(LengthConverter.ToPoints(leftRight, unit), LengthConverter.ToPoints(topBottom, unit), LengthConverter.ToPoints(leftRight, unit), LengthConverter.ToPoints(topBottom, unit))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> structure with the indicated paddings in points.
		/// </summary>
		/// <param name="left">The left padding, in points.</param>
		/// <param name="top">The top padding, in points.</param>
		/// <param name="right">The right padding, in points.</param>
		/// <param name="bottom">The bottom padding, in points.</param>
		public Padding(double? left, double? top, double? right, double? bottom)
		{
			// Any argument may be null to leave just that side unset for FillMissingFrom.
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> structure with the indicated paddings.
		/// </summary>
		/// <param name="left">The left padding.</param>
		/// <param name="top">The top padding.</param>
		/// <param name="right">The right padding.</param>
		/// <param name="bottom">The bottom padding.</param>
		/// <param name="unit">Length Unit.</param>
		public Padding(double left, double top, double right, double bottom, LengthUnit unit)
		{
			// Every side goes through the converter, so this overload always sets all four sides.
			this.left = LengthConverter.ToPoints(left, unit);
			this.right = LengthConverter.ToPoints(right, unit);
			this.top = LengthConverter.ToPoints(top, unit);
			this.bottom = LengthConverter.ToPoints(bottom, unit);
		}


		/// <summary>Determines whether the two instances of <see cref="Padding"/> are equal. </summary>
		/// <param name="first">The first object to compare.</param>
		/// <param name="second">The second object to compare.</param>
		public static bool operator ==(Padding first, Padding second)
		{
			// Compares the nullable fields, so an unset side equals only another unset side. Nil
			// != None although every public side of both reads 0.
			return first.bottom == second.bottom && first.left == second.left && first.right == second.right && first.top == second.top;
		}

		/// <summary>Determines whether the two instances of <see cref="Padding"/> are not equal. </summary>
		/// <param name="first">The first object to compare.</param>
		/// <param name="second">The second object to compare.</param>
		public static bool operator !=(Padding first, Padding second)
		{
			return !(first == second);
		}



		/// <summary> Determines whether the specified <see cref="Object"/> is equal to this instance. </summary>
		/// <param name="obj">The object to compare with this instance.</param>
		public override bool Equals(object obj)
		{
			return obj is Padding && Equals((Padding)obj);
		}

		/// <summary> Determines whether the specified object is equal to this instance. </summary>
		/// <param name="other">The object to compare with this instance.</param>
		public bool Equals(Padding other)
		{
			return this == other;
		}

		/// <summary>Serves as a hash function for a particular type.</summary>
		/// <returns>A hash code for the current <see cref="Padding"/>.</returns>
		public override int GetHashCode()
		{
			// Hashes the same nullable fields the equality compares, so equal paddings hash alike.
			return HashCombiner.Combine(new int[]
			{
				this.bottom.GetHashCode(),
				this.left.GetHashCode(),
				this.right.GetHashCode(),
				this.top.GetHashCode(),
			});
		}

		/// <summary>
		/// True when at least one side is still unset.
		/// </summary>
		internal bool HasMissingValue()
		{
			return !left.HasValue || !top.HasValue || !right.HasValue || !bottom.HasValue;
		}

		/// <summary>
		/// Mutates this struct: each unset side takes the parent's raw value, and sides already set
		/// are kept. The parent's side may itself be unset, so HasMissingValue can still be true
		/// afterwards. When called on a copy, such as a value read from a property, the change
		/// stays on the copy.
		/// </summary>
		internal void FillMissingFrom(Padding parentPadding)
		{
			if (!left.HasValue)
			{
				this.left = parentPadding.left;
			}

			if (!top.HasValue)
			{
				this.top = parentPadding.top;
			}

			if (!right.HasValue)
			{
				this.right = parentPadding.right;
			}

			if (!bottom.HasValue)
			{
				this.bottom = parentPadding.bottom;
			}
		}

	}


}
