/*
 * Keeps a byte array, allocated at construction, together with a separately stored fill byte on
 * top of LayoutBase. It renders them either as a short summary string or as a per-byte dump up to
 * the inherited Position.
 */
using System.Text;

internal abstract class ByteBuffer3 : LayoutBase
{
	protected internal byte fill;

	protected internal byte[] data;

	protected internal ByteBuffer3(int length, byte fill) : base((ArrayShape)null, length)
	{
		// new byte[length] starts all zero; fill is only stored and is not written into the array.
		this.data = new byte[length];
		this.fill = fill;
	}

	protected internal ByteBuffer3(ArrayShape shape, int length, byte fill) : base(shape, length)
	{
		this.fill = fill;
		this.data = new byte[length];
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(EmbeddedStrings.GetString(-1352119730));
		stringBuilder.Append(EmbeddedStrings.GetString(-1352119361) + this.fill.ToString());
		stringBuilder.Append(EmbeddedStrings.GetString(-1352119373) + this.fill.ToString());
		return stringBuilder.Append(']').ToString();
	}

	public virtual string Dump()
	{
		StringBuilder stringBuilder = new StringBuilder(EmbeddedStrings.GetString(-1352119685) + LayoutBase.NewLine);
		stringBuilder.Append(EmbeddedStrings.GetString(-1352119706) + ((int) this.fill).ToString() + LayoutBase.NewLine);
		// Only indices below Position are dumped, so bytes past it never appear even though the
		// array holds length entries.
		for (int index = 0; index < this.Position; ++index)
			stringBuilder.Append(EmbeddedStrings.GetString(-1352119305) + index.ToString() + EmbeddedStrings.GetString(-1352119659) + ((int) this.data[index]).ToString() + LayoutBase.NewLine);
		return stringBuilder.Append(']').ToString();
	}

	public byte GetByte(int index) => this.data[index];
}
