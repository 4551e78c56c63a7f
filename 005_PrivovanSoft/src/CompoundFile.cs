/*
 * Keeps the layout state of a sector-based compound file: the header shifts, start sectors and
 * counts, the FAT and DIFAT sector lists and a backing memory stream, along with fixed signature
 * bytes and negative chain marker values. Two static helpers size data in whole blocks.
 */
using System;
using System.Collections;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;

internal class CompoundFile {
  protected sealed class DirectoryEntry {
    public int Index;
    public int Flags;
    public Q5 Parent;
    public int Length;
    public DirectoryEntry() {
    }
  }
  protected enum SectorMarker : int  {
    FatSector   = -3,
    MSAT  = -4,
    EndOfChain = -2,
    Free  = -1
  }

  protected static readonly byte[] Signature = new byte[8] {
    0xD0,       // 208
    0xCF,       // 207
    0x11,       // 17
    0xE0,       // 224
    0xA1,       // 161
    0xB1,       // 177
    0x1A,       // 26
    0xE1        // 225
  };

  protected int SectorShift, MiniSectorShift, MiniStreamCutoff, MiniFatSectorCount, DirectoryStartSector, FatStartSector, MiniFatStartSector, DifatStartSector, DifatSectorCount, TotalSectorCount, DirectorySectorCount, FatSectorCount;
  protected ArrayList FatSectors, DifatSectors;
  protected MemoryStream Stream;


  public            CompoundFile() {}

  public static int DivideRoundUp(int value, int blockSize)
  {
      // Ceiling division: 513 over 512 gives (513+511)/512 = 2. A blockSize of 0 throws, and a
      // value near int.MaxValue overflows.
      return (value + blockSize - 1) / blockSize;
  }
  public static int PaddingFor(int value, int blockSize)
  {
      // Gives the bytes needed to fill the last block: 513 with 512 gives 2*512-513 = 511. Exact
      // multiples give 0.
      return CompoundFile.DivideRoundUp(value, blockSize) * blockSize - value;
  }
}
