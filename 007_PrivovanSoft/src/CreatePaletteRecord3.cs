using System;
using System.IO;

/// <summary> Implements the WMF CREATEPALETTE record. </summary>
/// <remarks> See WMF Specification (2.3.3.5). </remarks>
[RecordAttribute2(IsCompact = true, RecordType = MetaRecordType.META_CREATEPALETTE)]
internal sealed class CreatePaletteRecord3 : BinaryRecord6
{
    #region fields
    /// <summary> Unused value. </summary>
    private short handle;

    /// <summary> Log palette. </summary>
    private CreatePaletteRecord2 palette;
    #endregion

    #region constructors
    /// <summary> Constructor.
    /// Initializes a new instance of this function record. </summary>
    public CreatePaletteRecord3()
    {
    }
    #endregion

    #region methods
    /// <summary> This field is unused, and MUST be ignored on receipt. </summary>
    public short Type()
    {
        // Returns the same field that Handle sets.
        return this.handle;
    }

    /// <summary> This field is unused, and MUST be ignored on receipt. </summary>
    public void Handle(short value)
    {
        this.handle = value;
    }

    /// <summary> A LogPalette object that defines the color palette. </summary>
    /// <returns> The log palette </returns>
    public CreatePaletteRecord2 PaletteEntries()
    {
        return this.palette;
    }

    /// <summary> A LogPalette object that defines the color palette. </summary>
    /// <param name="value"> The log palette. </param>
    public void PaletteEntries(CreatePaletteRecord2 value)
    {
        this.palette = value;
    }

    /// <summary> Reads the palette from the given stream. </summary>
    /// <param name="reader"> Stream to read from. </param>
    public override void ReadFields(BinaryReader reader)
    {
        // Each read replaces any palette held before with a fresh one.
        this.PaletteEntries(new CreatePaletteRecord2(MetaRecordType.META_CREATEPALETTE));
        this.PaletteEntries().Read(reader);
        // The size is set only after Read, because the byte size depends on the entries just read.
        this.Size(this.PaletteEntries().GetByteSize());
    }

    /// <summary> Writes the palette to the given stream. </summary>
    /// <param name="writer"> Stream to write to. </param>
    public override void WriteFields(BinaryWriter writer)
    {
        // The base fields are written ahead of the palette.
        base.WriteFields(writer);
        // A palette must have been read or set first; with none, this call throws
        // NullReferenceException.
        this.PaletteEntries().Write(writer);
    }

    /// <summary> Writes the record as a C# function to the given StringBuilder. </summary>
    /// <param name="builder"> StringBuilder to write to. </param>
    protected override void AppendDescription(System.Text.StringBuilder builder)
    {
        base.AppendDescription(builder);
        this.PaletteEntries().AppendDescription(builder);
    }
    #endregion
}
