using System.IO;

/// <summary>
/// Contains a record that sets the pixel at a point to a color.
/// </summary>
[Record(y = RecordType.EMR_SETPIXELV, b = true)]
internal sealed class PairRecord2 : RecordBase5
{
	/// <summary>
	/// The point of the pixel to be set.
	/// </summary>
	private Int32PairRecord point;

	/// <summary>
	/// The color to be set.
	/// </summary>
	private ColorData color;

	/// <summary>
	/// Initializes a new instance of this type.
	/// </summary>
	public PairRecord2()
	{
		// Both parts are created here so that WqFgZ can read into them without any null checks.
		this.SetFirst(new Int32PairRecord());
		this.SetSecond(new ColorData());
	}

	/// <summary>
	/// Gets or sets the point of the pixel to be set.
	/// </summary>
	public Int32PairRecord First() { return point; }
	/// <summary>
	/// Replacing this value after construction changes the object that the next WqFgZ call fills.
	/// </summary>
	public void SetFirst(Int32PairRecord value) { point = value; }

	/// <summary>
	/// Gets or sets the color to be set.
	/// </summary>
	public ColorData Second() { return this.color; }
	public void SetSecond(ColorData value) { this.color = value; }

	/// <summary>
	/// The point is read before the color; this must match the order of the bytes in the stream.
	/// </summary>
	public override void WqFgZ(BinaryReader reader)
	{
		this.First().ReadFrom(reader);
		this.Second().ReadFrom(reader);
	}
}
