/// <summary>
/// Field holding one double, filled from an object array or raw bytes and serialized into the base
/// buffer.
/// </summary>
internal sealed class DoubleRecord : FieldBase
{
	private double value;

	public DoubleRecord()
		: base(FieldKind2.Double, 9, FieldFlags.u)
	{
	}

	public override void ReadValues(object[] values)
	{
		this.value = (double)values[0];
	}

	public override void ReadBytes(byte[] data, int offset)
	{
		this.value = System.BitConverter.ToDouble(data, offset);
	}

	public override byte[] WriteBytes()
	{
		byte[] array = base.WriteBytes();
		// Copies the eight value bytes to indexes 1 to 8, keeping the base's byte at index 0.
		System.BitConverter.GetBytes(this.value).CopyTo(array, 1);
		return array;
	}

	public override string ToString()
	{
		return this.value.ToString();
	}
}
