using System;
using SkiaSharp;

/// <summary>
/// Represents a structure like a Rectangle but uses PDF coordinates.
/// </summary>
internal struct Bounds : IEquatable<Bounds>{
	/// <summary>
	/// Values are stored in points only via the unit constructor. The plain constructor keeps them
	/// as given.
	/// </summary>
	double x;
	double y;
	double width;
	double height;
	
	public Bounds(double X, double Y,
	                        double Width, double Height) {
		x  = X;
		y  = Y;
		width = Width;
		height = Height;
	}

	public Bounds (double X, double Y,
	                                double Width, double Height,
	                                UnitKind unit) {
		x  = UnitConverter2.ToPoints(X, unit);
		y  = UnitConverter2.ToPoints(Y, unit);
		width = UnitConverter2.ToPoints(Width, unit);
		height = UnitConverter2.ToPoints(Height, unit);
	}
	
	/// <summary>
	/// Gets the x-coordinate of the rectangular region.
	/// </summary>
	public double X() {
		return x;
	}
	
	/// <summary>
	/// Gets the right-coordinate of the rectangle.
	/// </summary>
	public double Right () {
		// For example, x 10 and width 50 give 60.
		return x + width;
	}
	
	/// <summary>
	/// Gets the top-coordinate of the rectangular region.
	/// </summary>
	public double Y() {
		return y;
	}
	
	/// <summary>
	/// Gets the y-coordinate of the bottom edge of the rectangular region.
	/// </summary>
	public double Bottom () {
		// Bottom is y plus height, so y grows downward here.
		return y + height;
	}
	
	/// <summary>
	/// Width of the rectangular region defined by structure.
	/// </summary>
	public double Width () {
		return width;
	}
	
	/// <summary>
	/// Height of the rectangular region defined by structure.
	/// </summary>
	public double Height () {
		return height;
	}

	/// <summary>
	/// Top-left corner of the rectangle.
	/// </summary>
	public Point2D Origin () {
		return new Point2D(x, y);
	}
	
	public bool Equals (Bounds obj) {
		return this == obj;
	}
	
	public override bool Equals (object obj) {
		return obj is Bounds && Equals((Bounds) obj);
	}
	
	public override int GetHashCode () {
		// Built from the same four values that == compares, which keeps hashing consistent with
		// equality.
		return HashCombiner.Combine(new int[] { X().GetHashCode(), Y().GetHashCode(),
		                        Width().GetHashCode(), Height().GetHashCode() });
	}
	
	public override string ToString () {
		return string.Format(EmbeddedStrings.GetString(-1351943920), X(), Y(),
		                     Width(), Height());
	}

	/// <summary>
	/// Exact double comparison, so values that differ only by rounding compare unequal.
	/// </summary>
	public static bool operator ==(Bounds mim, Bounds vtu) {
		return mim.X() == vtu.X() && mim.Y() == vtu.Y()
			&& mim.Width() == vtu.Width()
			&& mim.Height() == vtu.Height();
	}

	public static bool operator !=(Bounds mim, Bounds vtu) {
		return !(mim == vtu);
	}
}
