using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using Svg.Skia;
using System.Drawing;

/// <summary>
/// EMR_SETROP2 record.
/// <para>Defines the binary raster operation mode.</para>
/// <para>Object Type: Record.</para>
/// </summary>
[Record( Type = RecordType.EMR_SETROP2,
        Size = 12u )]
internal sealed class SetRop2Record : RecordBase5
{
  /// <summary>
  /// The binary raster operation mode.
  /// </summary>
  private Rop2Mode mode;

  /// <summary>
  /// Empty constructor of the RecordType.
  /// </summary>
  public SetRop2Record()
  {
  }

  /// <summary>
  /// The binary raster operation mode.
  /// </summary>
  public Rop2Mode GetMode() => this.mode;

  /// <summary>
  /// The binary raster operation mode.
  /// </summary>
  public void SetMode( Rop2Mode value ) => this.mode = value;

  /// <summary>
  /// Load from binary stream.
  /// </summary>
  /// <param name="reader">The binary stream.</param>
  public override void ReadPayload( BinaryReader reader )
  {
    // The mode is read as a 32-bit unsigned value and cast without range checks, so unknown values
    // are kept as they are.
    this.SetMode( ( Rop2Mode )reader.ReadUInt32() );
  }
}
