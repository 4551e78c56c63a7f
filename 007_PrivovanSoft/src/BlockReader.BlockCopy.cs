internal sealed partial class BlockReader : ValidationRuleBase {
  private int blockSize;
  private int chunkSize;
  private byte[] outputBuffer;
  private byte[] scratchBuffer;
  private int sourceOffset;
  /// <summary>
  /// Walks source in blockSize steps from offset: each pass calls D() first and returns false at
  /// once if it fails, else copies one block and moves on. With count 8 and blockSize 4 it makes
  /// two passes; with count 0 or less it returns true without calling D().
  /// </summary>
  private bool CopyBlocks(byte[] source, int offset, int count) {
    this.scratchBuffer = source;
    this.sourceOffset = offset;
    while (count > 0) {
      if (!this.D()) {
        return false;
      }
      // Each block is written at index 0, so outputBuffer holds only the latest block.
      System.Buffer.BlockCopy(this.scratchBuffer, this.sourceOffset, this.outputBuffer, 0, this.blockSize);
      this.sourceOffset += this.blockSize;
      count -= this.blockSize;
    }
    return true;
  }
  /// <summary>
  /// Z(1, 12) runs twice, then mhi() runs only when chunkSize is not 8; the result is true either
  /// way.
  /// </summary>
  private bool ReadHeader() {
    this.Z(1, 12);
    this.Z(1, 12);
    if (this.chunkSize != 8) {
      mhi();
    }
      return true;
  }
  private struct ByteTriple {
    public byte First;
    public byte Second;
    public int Third;
    public ByteTriple(byte first, byte second, int third) {
      this.First = first;
      this.Second = second;
      this.Third = third;
    }

    public static BlockReader.ByteTriple FromArray(int[] values, int index) {
      // Values are read in groups of three: index 2 reads values[6], values[7] and values[8].
      int num = index * 3;
      return new BlockReader.ByteTriple((byte) values[num], (byte) values[num + 1], values[num + 2]);
    }
  }

  private struct ShortTriple {
    public short First;
    public short Second;
    public short Third;
    public ShortTriple(short first, short second, short third) {
      this.First = first;
      this.Second = second;
      this.Third = third;
    }

    public static BlockReader.ShortTriple FromArray(short[] values, int index) {
      int num = index * 3;
      return new BlockReader.ShortTriple(values[num], values[num + 1], values[num + 2]);
    }
  }
}
