/// <summary>
/// Reads bits most significant first from a ByteSource, fetching a byte whenever the index drops
/// below zero; after a 0xFF byte the next byte supplies only seven bits, starting at index 6.
/// AtMarker returns true when the unread low bits of the current byte differ from the matching low
/// bits of 0x55, or when the source still yields a byte (one of 0x80 or above when a 0xFF sits at
/// index 0). Reset and WriteAndReset clear the bit state so the next read fetches a fresh byte.
/// </summary>
internal sealed class BitReader3
{
    internal ByteSource source;
    internal int currentByte;
    internal int bitIndex = -1;

    public BitReader3(ByteSource input)
    {
        source = input;
    }

    public int ReadBit()
    {
        if (this.bitIndex < 0)
		{
			if ((currentByte & 0xFF) != 0xFF)
			{
                this.currentByte = source.EzFgu();
                this.bitIndex = 7;
            }
			else
			{
                this.currentByte = source.EzFgu();
                this.bitIndex = 6;
            }
        }

        return this.currentByte >> this.bitIndex-- & 1;
    }

    public bool AtMarker()
	{
		if (this.bitIndex < 0 && (this.currentByte & 0xFF) == 0xFF)
		{
            this.currentByte = source.EzFgu();
            this.bitIndex = 6;
        }

        if (this.bitIndex >= 0 && (this.currentByte & ((1 << (this.bitIndex + 1)) - 1)) != 0x55 >> (7 - this.bitIndex))
		{
			return true;
        }

        if (currentByte != -1)
		{
			if (currentByte == 0xFF && this.bitIndex == 0)
			{
				if ((source.EzFgu() & 0xFF) >= 0x80)
				{
					return true;
                }
            }
			else if (source.EzFgu() != -1)
			{
				return true;
            }
        }

        return false;
    }

    internal void Reset()
	{
        this.currentByte = 0;
        this.bitIndex = -1;
    }

    internal void WriteAndReset(byte[] data, int offset, int length)
	{
        source.EzFgZ(data, offset, length);
        this.currentByte = 0;
        this.bitIndex = -1;
    }
}
