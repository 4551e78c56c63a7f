/// <summary>
/// Holds a named stream's bytes either directly or through a Q5 delegate that produces them on
/// demand, and tracks a declared length that produced bytes must match. GetData prefers stored
/// bytes over the delegate, and LoadData stores the delegate's result so later calls skip it.
/// SetData and SetProvider swap the byte source and reset ObjectNumber to -1.
/// </summary>
internal sealed class ContentStream : MI
{
    private int length;
    private byte[] data;
    private Q5 provider;
    internal int ObjectNumber = -1;
    internal int GenerationNumber = -1;
    internal ContentStream(string name, int length, int objectNumber, CompoundFileReader reader)
        : base(name)
    {
        this.length = length;
        ObjectNumber = objectNumber;
        provider = new Q5(reader.ReadStreamBytes);
    }
    internal ContentStream(string name, byte[] bytes)
        : base(name)
    {
        length = bytes.Length;
        data = bytes;
    }
    internal ContentStream(string name, int length, Q5 source)
        : base(name)
    {
        this.length = length;
        provider = source;
    }
    public int Length()
    {
        return length;
    }
    public byte[] GetData()
    {
        if (data != null)
        {
            return data;
        }
        if (provider != null)
        {
            // Without LoadData the delegate runs on every call, and each result is checked against
            // the stored length.
            byte[] result = provider(this);
            ValidateLength(result);
            return result;
        }
        // Only reached when neither bytes nor a delegate is set.
        throw new ProcessingException2(EmbeddedStrings.GetString(-1351747634));
    }
    public void SetData(byte[] bytes)
    {
        length = bytes.Length;
        ObjectNumber = -1;
        data = bytes;
        provider = null;
    }
    public void SetProvider(int size, Q5 source)
    {
        length = size;
        ObjectNumber = -1;
        data = null;
        provider = source;
    }
    private void ValidateLength(byte[] bytes)
    {
        if (bytes.Length != length)
        {
            throw new ProcessingException2(EmbeddedStrings.GetString(-1351748072) + bytes.Length + EmbeddedStrings.GetString(-1351748037) + length + EmbeddedStrings.GetString(-1351748005));
        }
    }
    internal void LoadData()
    {
        data = GetData();
        provider = null;
    }
}
