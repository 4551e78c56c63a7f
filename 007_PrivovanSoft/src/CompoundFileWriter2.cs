using System;
using System.Collections;
using System.IO;

/// <summary>
/// Holds shared constants and sizing state for writing an OLE2 compound file. The counts and start
/// indexes are sector numbers, not byte offsets.
/// </summary>
class CompoundFileWriter2
{
    #region Support

    // OleSignature is what identifies a valid OLE2 Compound
    // Document. As this is a known constant, we hardcode it
    protected static readonly byte[] OleSignature = new byte[] {
    (byte) 0xd0, (byte) 0xcf, (byte) 0x11, (byte) 0xe0,
    (byte) 0xa1, (byte) 0xb1, (byte) 0x1a, (byte) 0xe1
  };

  /// <summary>
  /// Sector counts are derived from stream lengths using DivideRoundUp over this size.
  /// </summary>
  protected int SectorSize;
  /// <summary>
  /// Ceiling division: DivideRoundUp(513, 512) = 2 and DivideRoundUp(512, 512) = 1. A zero divisor
  /// throws DivideByZeroException. value + divisor - 1 can overflow int for values near
  /// int.MaxValue.
  /// </summary>
  public static int DivideRoundUp(int value, int divisor) { return (value + divisor - 1) / divisor; }

    protected int MiniSectorSize;

    protected sealed class DirectoryEntry
    {
        public MI Payload;
        public int Index;
        public int SiblingIndex;
        public int Depth;
    }

    /// <summary>
    /// Streams are split by size against this cutoff, with smaller ones stored in mini sectors of
    /// MiniSectorSize.
    /// </summary>
    protected int MiniStreamCutoff;
    /// <summary>
    /// Bytes needed to reach the next multiple: PaddingFor(513, 512) = 1024 - 513 = 511. An exact
    /// multiple gives 0.
    /// </summary>
    public static int PaddingFor(int value, int divisor) { return CompoundFileWriter2.DivideRoundUp(value, divisor) * divisor - value; }

    protected System.Collections.ArrayList Sectors;

    protected int FatSectorCount;
    protected int DirectorySectorCount;

    protected System.Collections.ArrayList MiniFatSectors;

    protected MemoryStream Buffer;

    /// <summary>
    /// Negative values let markers be stored in the same int slots as sector indexes without
    /// colliding with real ones, which are at least 0.
    /// </summary>
    protected enum SectorMarker
    {
        /** marks an unused block (-1) */
        Free = -1,
        /** marks an end of chain block (-2) */
        EndOfChain = -2,
        /** marks a sector used for the sector allocation table (-3) */
        SAT = -3,
        /** marks a sector used for the master sector allocation table (-4) */
        MSAT = -4
    };
    protected int MiniFatSectorCount;
    protected int DifatSectorCount;
    protected int DirectoryStart;
    protected int MiniFatStart;
    protected int DifatStart;
    protected int FatStart;
    protected int DataLength;
    #endregion
}
