/*
 * Record holding GetKind() bytes. ReadBody copies that many bytes from the start of data.
 * GetHeaderBytes, which needs ReadBody to have run, writes the short 21 and then GetKind() ahead
 * of the body, which starts at index 4.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class PayloadPacket : Record
{
    private byte[] body;

    public PayloadPacket()
    {
    }

    public override void ReadBody(byte[] data)
    {
        this.body = new byte[this.GetKind()];
        Array.Copy(data, 0, this.body, 0, this.GetKind());
    }

    public override byte[] GetHeaderBytes()
    {
        byte[] array = new byte[this.GetKind() + 4];
        this.body.CopyTo(array, 4);
        BitConverter.GetBytes((short)21).CopyTo(array, 0);
        BitConverter.GetBytes(this.GetKind()).CopyTo(array, 2);
        return array;
    }
}
