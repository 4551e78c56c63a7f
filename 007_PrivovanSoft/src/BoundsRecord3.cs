using System.Text;

[Processing(Enabled = true)]
internal sealed class BoundsRecord3 : VersionedRecord
{
    private short left;

    private short top;

    private short right;

    private short bottom;

    private byte bitDepth;

    private byte[] pixelData;

    public BoundsRecord3()
    {
    }

    public short GetLeft()
    {
        return left;
    }

    public void SetLeft(short value)
    {
        left = value;
    }

    public short GetTop()
    {
        return top;
    }

    public void SetTop(short value)
    {
        top = value;
    }

    public short GetRight()
    {
        return right;
    }

    public void SetRight(short value)
    {
        right = value;
    }

    public short GetBottom()
    {
        return bottom;
    }

    public void SetBottom(short value)
    {
        bottom = value;
    }

    public byte GetMagic()
    {
        return 0x01;
    }

    public byte GetBitDepth()
    {
        return bitDepth;
    }

    public void SetBitDepth(byte value)
    {
        bitDepth = value;
    }

    public byte[] GetPixelData()
    {
        return pixelData;
    }

    public void SetPixelData(byte[] value)
    {
        pixelData = value;
    }

    /// <summary>
    /// Returns the record size in bytes, including header information. 
    /// </summary>
    /// <returns>Returns the record size in bytes, including header information.</returns>
    public override int GetRecordSize()
    {
        // Ten header bytes (four shorts, the magic byte and the bit depth) plus the pixel bytes.
        return 10 + ((GetPixelData() != null ? GetPixelData().Length : 0));
    }

    /// <summary>
    /// Fills the fields of the object with values read from the stream.
    /// </summary>		
    /// <param name="inStream">The inStream to read bytes from</param>
    public override void Read(System.IO.BinaryReader inStream)
    {
        this.SetLeft(inStream.ReadInt16());
        this.SetTop(inStream.ReadInt16());
        this.SetRight(inStream.ReadInt16());
        this.SetBottom(inStream.ReadInt16());

        // The byte after the four shorts must be 1, or the read fails.
        if (inStream.ReadByte() != GetMagic())
        {
            throw new RenderException("Error with XILBM");
        }

        this.SetBitDepth(inStream.ReadByte());
        // Each row is rounded up to whole 16-bit words. For example, top 10 and depth 3 give 30
        // bits, which is 2 words or 4 bytes, and with right 5 the total is 20 bytes. A negative
        // result makes ReadBytes throw.
        int bytesPerHeader = (((GetTop() * GetBitDepth()) + 15) >> 4 << 1) * GetRight();
        this.SetPixelData(inStream.ReadBytes(bytesPerHeader));
    }

    /// <summary>
    /// Serializes the record to a stream
    /// </summary>
    /// <param name="outStream">The BinaryWriter to serialize to</param>
    public override void Write(System.IO.BinaryWriter outStream)
    {
        outStream.Write(this.GetLeft());
        outStream.Write(this.GetTop());
        outStream.Write(this.GetRight());
        outStream.Write(this.GetBottom());
        outStream.Write(GetMagic());
        outStream.Write(GetBitDepth());
        // Null pixel data writes only the header, which matches GetRecordSize.
        if (GetPixelData() != null)
            outStream.Write(GetPixelData());
    }

    /// <summary>
    /// Used for debugging
    /// </summary>
    /// <param name="strBuilder">The StringBuilder to append the description to</param>
    public override void AppendDescription(StringBuilder strBuilder)
    {
        base.AppendDescription(strBuilder);
        strBuilder.AppendLine("    zps = " + this.GetLeft().ToString());
        strBuilder.AppendLine("    hdrLen = " + this.GetTop().ToString());
        strBuilder.AppendLine("    nplanes = " + this.GetRight().ToString());
        strBuilder.AppendLine("    nptrs = " + this.GetBottom().ToString());
        strBuilder.AppendLine("    keepT = x " + this.GetMagic().ToString());
        strBuilder.AppendLine("    volumeMask = x " + this.GetBitDepth().ToString());
        strBuilder.AppendLine("    header = x " + EmfRecordFactory.DescribeBytes(this.GetPixelData()));
    }
}
