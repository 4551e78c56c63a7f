/*
 * Sets the contract for a record that reports its size and writes itself to a BinaryWriter.
 */
using System.IO;

internal abstract class RecordSerializer2
{
	protected RecordSerializer2()
	{
	}

	public abstract int GetSize();

	public abstract void WriteTo(BinaryWriter writer);
}
