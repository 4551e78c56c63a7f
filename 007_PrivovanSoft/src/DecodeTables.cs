/// <summary>
/// Groups a LookupTables reference with per-instance arrays: 18 and 17 ints, plus 256 ints and 256
/// bytes.
/// </summary>
internal sealed class DecodeTables
{
	public LookupTables Source;

	public int[] lengthCounts = new int[18];

	public int[] symbolOffsets = new int[17];

	public int[] symbolTable = new int[256];

	public byte[] byteTable = new byte[256];

	public DecodeTables()
	{
	}
}
