/*
 * Holds an immutable token of an index, a character code and a qQ payload, and renders it as text
 * using format strings fetched from tQ.
 */
using System;
using PrivovanSoft.Document;
using QJ = PrivovanSoft.Document.tQ;

#nullable enable
internal readonly struct CharToken
{
    private readonly int index;

    private readonly int code;

    private readonly qQ payload;

    public CharToken(int index, qQ payload)
    {
        // This constructor stores one value as both index and code, so Code() equals Index().
        this.index = this.code = index;
        this.payload = payload;
    }

    public CharToken(int code, int index, qQ payload)
    {
        this.code = code;
        this.index = index;
        this.payload = payload;
    }

    public int Index()
    {
        return this.index;
    }

    public int Code()
    {
        return this.code;
    }

    public qQ Payload()
    {
        return this.payload;
    }

    public override string ToString()
    {
        // When J1.u accepts the index, a fixed string replaces the formatted code and payload.
        if (J1.u(this.Index()))
        {
            return QJ.Z(-782007216);
        }
        // When J1.Z accepts the code, the characters from J1.hgr are shown; otherwise the code is
        // cast to a single char.
        return string.Format(QJ.Z(-782007226), J1.Z(this.Code()) ? new string(J1.hgr(this.Code())) : ((object)(char)this.Code()), this.Payload());
    }
}
