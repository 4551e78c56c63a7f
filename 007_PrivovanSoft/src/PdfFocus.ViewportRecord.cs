/*
 * Record tagged EMR_SCALEVIEWPORTEXTEX whose body is four consecutive little-endian Int32 values,
 * read into left, top, right and bottom.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_SCALEVIEWPORTEXTEX, U = 24u)]
internal sealed class ViewportRecord : RecordBase5
{
    private int left;

    private int top;

    private int right;

    private int bottom;

    /// <summary>
    /// Length() returns the left value and ByteSize() returns the top value; the overloads taking
    /// an int are the setters.
    /// </summary>
    public int Length()
    {
        return left;
    }

    public void Left(int value)
    {
        left = value;
    }

    public int ByteSize()
    {
        return top;
    }

    public void Top(int value)
    {
        top = value;
    }

    public int Right()
    {
        return right;
    }

    public void Right(int value)
    {
        right = value;
    }

    public int Bottom()
    {
        return bottom;
    }

    public void Bottom(int value)
    {
        bottom = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        this.Left(reader.ReadInt32());
        this.Top(reader.ReadInt32());
        this.Right(reader.ReadInt32());
        this.Bottom(reader.ReadInt32());
    }
}
