using System.IO;

internal sealed class Descriptor : BinaryBlob
{
    private static ErrorRecord staticKey;
    private byte[] m_data;
    private ContainerRecord2 payload;
    private byte[] serialized;
    internal object[] values;

    /// <summary>
    /// Initializes static members of the <see cref="Descriptor"/> class.
    /// </summary>
    static Descriptor()
    {
        // The shared record key is resolved once per type and used by every instance.
        staticKey = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985172));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Descriptor"/> class.
    /// </summary>
    public Descriptor() : base(staticKey)
    {
        // The base bytes are cleared here, so a new instance serialises from m_data.
        base.SetBytes(null);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Descriptor"/> class.
    /// </summary>
    public Descriptor(int length, BinaryReader reader, BiffRecord header, Binding2 workbookStream) : base(staticKey, length, reader)
    {
        values = base.Values();
        SetPayload(values[0] as ContainerRecord2);
    }

    internal void SetPayload(ContainerRecord2 data)
    {
        payload = data;
    }

    public void SetBytes(byte[] data)
    {
        m_data = data;
    }

    protected override int Description
    {
        get
        {
            // With no base bytes, the length comes from the cached serialised data, which must be
            // set through SetBytes first.
            if (Bytes() == null)
            {
                EnsureData();
                return serialized.Length;
            }
            return Bytes().Length;
        }
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        EnsureData();

        writer.Write(serialized);
    }

    private void EnsureData()
    {
        // Serialised data is captured once; a later SetBytes call does not change what has already
        // been cached.
        if (serialized != null)
            return;
        serialized = m_data;
    }

}
