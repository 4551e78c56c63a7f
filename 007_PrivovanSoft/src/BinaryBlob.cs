/*
 * Pairs a raw payload byte array with an ErrorRecord descriptor from PacketRegistry, which is
 * looked up by numeric id when bytes are read from a stream, or by name when the record is built.
 * The payload is filled in one of four ways: read straight from a BinaryReader, parsed from hex,
 * left empty, or serialized from values through PacketRegistry.Serialize using the descriptor's
 * Arguments. Values() runs the reverse path through PacketRegistry.Deserialize and hands it the
 * virtual MatchArguments and GetKind methods as callbacks. WriteBody and Description both call
 * ThrowIfMissing when the payload is null.
 */
using System;
using System.IO;
using System.Text;

internal class BinaryBlob : BiffRecord
{
    private int id;

    protected byte[] payload;

    /// <summary>
    /// Can be null after lookup by id, which is why Name and Description test it before use.
    /// </summary>
    private ErrorRecord record;

    internal BinaryBlob()
    {
    }

    public BinaryBlob(int id, int length, BinaryReader reader)
    {
        this.id = id;
        ReadPayload(length, reader);
        // The id comes from the caller rather than from the descriptor, so Id still reports the
        // stream's value even when no descriptor matches.
        record = PacketRegistry.FindById(id);
    }

    protected BinaryBlob(ErrorRecord record, int length, BinaryReader reader)
    {
        id = record.Start;
        ReadPayload(length, reader);
        this.record = record;
    }

    public BinaryBlob(string name)
    {
        SetRecord(name);
        // An empty array rather than null makes Size report 0 instead of falling back to
        // record.Code.
        SetBytes(new byte[0]);
    }

    public BinaryBlob(string name, string hex)
    {
        SetRecord(name);
        SetBytes(DataConvert.ParseHexBytes(hex));
    }

    public BinaryBlob(string name, object[] values)
    {
        SetRecord(name);
        if (values == null)
        {
            // A null payload makes Size report record.Code, and makes WriteBody and Description
            // call ThrowIfMissing.
            SetBytes((byte[])null);
        }
        else
        {
            SetValues(values);
        }
    }

    /// <summary>
    /// The payload stays null until a subclass calls SetBytes or SetValues.
    /// </summary>
    protected BinaryBlob(ErrorRecord record)
    {
        SetRecord(record);
    }

    private void SetRecord(string name)
    {
        SetRecord(PacketRegistry.FindByName(name));
    }

    private void SetRecord(ErrorRecord value)
    {
        record = value;
        // The descriptor must be non-null here because its Start is read at once.
        id = record.Start;
    }

    protected void SetBytes(byte[] value)
    {
        payload = value;
    }

    protected void SetValues(object[] values)
    {
        // Depends on record being set first, which is why every constructor calls SetRecord before
        // SetValues.
        SetBytes(PacketRegistry.Serialize(record.Arguments, values));
    }

    public void UpdateValues(object[] values)
    {
        SetValues(values);
    }

    protected virtual void ThrowIfMissing()
    {
        throw new Exception(EmbeddedStrings.GetString(-1351994125));
    }

    /// <summary>
    /// The base version always throws, so only a subclass override can serve a descriptor whose
    /// decoding calls back into this method.
    /// </summary>
    protected virtual int MatchArguments(object[] values, object[] types, int index)
    {
        throw new Exception(EmbeddedStrings.GetString(-1351993509));
    }

    protected virtual byte GetKind(object[] values)
    {
        return 0;
    }

    internal override int Id
    {
        get
        {
            return id;
        }
    }

    protected override int Size
    {
        get
        {
            // A 4-byte payload gives 4; a null payload gives the descriptor's Code.
            if (payload == null)
            {
                return record.Code;
            }

            return payload.Length;
        }
    }

    protected internal override byte[] Bytes
    {
        get
        {
            return payload;
        }
    }

    public object[] Values()
    {
        return PacketRegistry.Deserialize(record.Arguments, payload, new PacketRegistry.CountCallback(MatchArguments), new PacketRegistry.ByteCountCallback(GetKind));
    }

    protected void ReadPayload(int length, BinaryReader reader)
    {
        // BinaryReader.ReadBytes returns a shorter array when the stream ends early, so
        // payload.Length can be less than length.
        payload = reader.ReadBytes(length);
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        if (payload == null)
        {
            ThrowIfMissing();
        }

        writer.Write(payload);
    }

    public override string Name
    {
        get
        {
            if (record != null)
            {
                return record.Name;
            }

            return EmbeddedStrings.GetString(-1352114257);
        }
    }

    public override string Description
    {
        get
        {
            StringBuilder stringBuilder = new StringBuilder();
            // With no descriptor the result is an empty string and the payload is not checked.
            if (record != null)
            {
                if (payload == null)
                {
                    ThrowIfMissing();
                }

                AppendValues(stringBuilder, Values());
            }

            return stringBuilder.ToString();
        }
    }

    private void AppendValues(StringBuilder builder, object[] values)
    {
        // The index restarts at 0 inside each nested array, because every recursive call has its
        // own counter.
        int index = 0;
        foreach (object value in values)
        {
            if (index > 0)
            {
                builder.Append(' ');
            }

            // Nested arrays are wrapped in braces and their items are separated by spaces. For
            // example, {a, {b, c}} gives item 0, a space, then "{" followed by b at index 0, a
            // space, c at index 1, and "}".
            if (value is object[] nested)
            {
                builder.Append('{');
                AppendValues(builder, nested);
                builder.Append('}');
            }
            else
            {
                builder.AppendFormat(EmbeddedStrings.GetString(-1351993460), index, value.ToString());
            }

            index++;
        }
    }
}
