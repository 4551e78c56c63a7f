/// <summary>
/// Mutable fields for an index, a count, a mark, a byte buffer and a length.
/// </summary>
internal sealed class EncoderState
{
	public int Index;

	public int Count;

	public int Mark;

	public byte[] Buffer;

	public int Length;
}
