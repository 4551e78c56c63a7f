internal abstract partial class ByteSink
{
    /// <summary>
    /// Array that WriteByte fills in place; Initialize sets it.
    /// </summary>
    private byte[] _buffer;
    private int _ptr;
    private int _available;

    //// ================================================ METHODS

    public abstract void Finish();

    public virtual bool WriteByte(int next)
    {
        _buffer[_ptr++] = (byte)next;
        // Filling the last free slot calls EmfDecode, and a false result from it makes WriteByte
        // return false; otherwise it returns true.
        if (--_available == 0 && !EmfDecode())
        {
            return false;
        }
        return true;
    }

    //// ============================================= IMPLEMENTATION

    protected void Initialize(byte[] buffer, int start)
    {
        _buffer = buffer;
        // Free slots run from start to the end of the array; for example, length 16 with start 4
        // gives 12.
        _available = buffer.Length - start;
        _ptr = start;
    }

    protected int Remaining()
    {
        return _available;
    }
}
