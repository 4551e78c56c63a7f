/*
 * Holds four integer coordinates that round-trip through a binary stream and can be written out as
 * readable text. Read and Write use the same order: left, top, right, bottom, each a little-endian
 * Int32. AppendDescription adds one labelled line per coordinate after the base description.
 */
using System.Text;

[ProcessingAttribute(Priority = 16)]
internal sealed class BoundsRecord : VersionedRecord
{
	private int left;
	private int top;
	private int right;
	private int bottom;

	public BoundsRecord()
		: base()
	{ }

	public int GetLeft()
	{
		return this.left;
	}

	public void SetLeft(int value)
	{
		this.left = value;
	}

	public int GetTop()
	{
		return this.top;
	}

	public void SetTop(int value)
	{
		this.top = value;
	}

	public int GetRight()
	{
		return this.right;
	}

	public void SetRight(int value)
	{
		this.right = value;
	}

	public int GetBottom()
	{
		return this.bottom;
	}

	public void SetBottom(int value)
	{
		this.bottom = value;
	}

	/// <summary>
	/// Consumes exactly 16 bytes. The order must stay in step with Write, or a saved record reads
	/// back with its coordinates swapped.
	/// </summary>
	public override void Read(System.IO.BinaryReader reader)
	{
		this.SetLeft(reader.ReadInt32());
		this.SetTop(reader.ReadInt32());
		this.SetRight(reader.ReadInt32());
		this.SetBottom(reader.ReadInt32());
	}

	public override void Write(System.IO.BinaryWriter writer)
	{
		writer.Write(this.GetLeft());
		writer.Write(this.GetTop());
		writer.Write(this.GetRight());
		writer.Write(this.GetBottom());
	}

	/// <summary>
	/// The labels come from EmbeddedStrings by id, and each value is formatted with the current
	/// culture's ToString.
	/// </summary>
	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787967) + this.GetLeft().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787917) + this.GetTop().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787932) + this.GetRight().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787881) + this.GetBottom().ToString());
	}
}
