using System.Diagnostics;

/// <summary>
/// Wraps each byte of a binary string as a character item, keeping the original length.
/// </summary>
internal sealed class ByteSequence
{
	/// <summary>
	/// Length in bytes.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int length;

    readonly CharEscape[] items;

    /// <summary>
    /// Initializes a new instance from a byte array.
    /// </summary>
    public ByteSequence(byte[] binaryString)
    {
        length = binaryString.Length;

        items = binaryString.Select(b => new CharEscape(b)).ToArray();
    }

    public CharEscape[] GetItems() => items;
}
