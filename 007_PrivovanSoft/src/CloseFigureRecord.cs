using System;

/// <summary> Implements EMR_CLOSEFIGURE. </summary>
/// <remarks> See [ECMA-234], page 422. </remarks>
[RecordAttribute(Owner = RecordType.EMR_CLOSEFIGURE, Version = 8u)]
internal sealed class CloseFigureRecord : RecordBase5
{
    public CloseFigureRecord()
    {
    }

    /// <summary>
    /// Reads the record; it has no fields.
    /// </summary>
    /// <param name="reader"> Reader. </param>
    public override void ReadFrom(System.IO.BinaryReader reader)
    {
        // The record has no fields, so nothing is consumed and the reader stays where it is.
        return;
    }
}
