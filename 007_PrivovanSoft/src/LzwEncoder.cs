/// <summary>
/// Compresses a byte pixel array with variable-width LZW and writes it in the GIF image-data
/// layout: a code-size byte, length-prefixed sub-blocks, and a zero terminator. Encode calls
/// Compress, which looks up prefix-plus-pixel strings in an open-addressed hash table and passes
/// codes to Output. Output packs those codes low bit first into bytes for AddByte and FlushBlock.
/// The code width grows from the initial size up to 12 bits, and a full table triggers a clear code
/// and a reset.
/// </summary>
internal sealed class LzwEncoder {
    private int imageWidth;
    private int imageHeight;
    private byte[] pixels;
    private int initialCodeSize;
    private int remaining;
    private int currentPixel;
    private int bitCount;
    private int maxCode;
    private int freeEntry;
    private bool clearFlag;
    private int initialBits;
    private int clearCode;
    private int endCode;
    private int accumulator;
    private int accumulatorBits;
    private int blockLength;
    private static readonly int EndOfInput = -1;
    private static readonly int BitsLimit = 12;
    private static readonly int TableSize = 5003;
    private int maxBits = BitsLimit;
    private int maxMaxCode = 1 << BitsLimit;
    private int[] hashTable = new int[TableSize];
    private int[] codeTable = new int[TableSize];
    private int hashSize = TableSize;
    private int[] masks = new int[]{0, 1, 3, 7, 15, 31, 63, 127, 255, 511, 1023, 2047, 4095, 8191, 16383, 32767, 65535};
    private byte[] block = new byte[256];
    public LzwEncoder(int width, int height, byte[] pixels, int colorDepth) {
        imageWidth = width;
        imageHeight = height;
        this.pixels = pixels;
        // Code sizes below 2 are raised to 2; for example, a colour depth of 1 gives 2.
        this.initialCodeSize = System.Math.Max(2, colorDepth);
    }
    private void AddByte(byte value, System.IO.Stream output) {
        // Bytes collect in the current sub-block, which is written out once it holds 254 bytes.
        this.block[this.blockLength++] = value;
        if (this.blockLength >= 254) {
            this.FlushBlock(output);
        }
    }
    private void ClearBlock(System.IO.Stream output) {
        this.ClearHashTable(this.hashSize);
        this.freeEntry = this.clearCode + 2;
        this.clearFlag = true;
        this.Output(this.clearCode, output);
    }
    private void ClearHashTable(int size) {
        for (int index = 0; index < size; index++) {
            this.hashTable[index] = -1;
        }
    }
    private void Compress(int bits, System.IO.Stream output) {
        this.initialBits = bits;
        this.clearFlag = false;
        this.bitCount = this.initialBits;
        this.maxCode = MaxCodeFor(this.bitCount);
        // Shift binds after subtraction, so this is 1 << (bits - 1). With a colour depth of 8,
        // bits is 9, the clear code is 256, the end code is 257 and the first free code is 258.
        this.clearCode = 1 << bits - 1;
        this.endCode = this.clearCode + 1;
        this.freeEntry = this.clearCode + 2;
        this.blockLength = 0;
        int index, code;
        int entry = this.NextPixel();
        int shift = 0;
        code = this.hashSize;
        // Derives the hash shift from the table size: 5003 doubles four times before reaching
        // 65536, so shift ends as 8 - 4 = 4.
        for (; code < 65536; code *= 2) {
            shift++;
        }
        shift = 8 - shift;
        int pixel;
        int size = this.hashSize;
        this.ClearHashTable(size);
        this.Output(this.clearCode, output);
        while ((pixel = this.NextPixel()) != EndOfInput) {
            // code packs the pair of prefix entry and next pixel into one key, with the pixel
            // placed above the low 12 bits. index hashes the same pair into a table slot.
            code = (pixel << this.maxBits) + entry;
            index = pixel << shift ^ entry;
            if (this.hashTable[index] == code) {
                entry = this.codeTable[index];
            } else {
                bool found = false;
                if (this.hashTable[index] >= 0) {
                    // On a collision, probes backwards by a fixed step derived from the slot,
                    // wrapping around, until it finds the key or an empty slot marked -1.
                    int step = size - index;
                    if (index == 0) {
                        step = 1;
                    }
                    do {
                        if ((index = index - step) < 0) {
                            index += size;
                        }
                        if (this.hashTable[index] == code) {
                            entry = this.codeTable[index];
                            found = true;
                            break;
                        }
                    } while (this.hashTable[index] >= 0);
                }
                if (!found) {
                    // For an unknown string, emits the prefix's code and starts a new string with
                    // this pixel. The string joins the table while codes below 4096 remain;
                    // otherwise the table is cleared.
                    this.Output(entry, output);
                    entry = pixel;
                    if (this.freeEntry < this.maxMaxCode) {
                        this.codeTable[index] = this.freeEntry++;
                        this.hashTable[index] = code;
                    } else {
                        this.ClearBlock(output);
                    }
                }
            }
        }
        this.Output(entry, output);
        this.Output(this.endCode, output);
    }
    public void Encode(System.IO.Stream output) {
        output.WriteByte(System.Convert.ToByte(this.initialCodeSize));
        this.remaining = imageWidth * imageHeight;
        this.currentPixel = 0;
        this.Compress(this.initialCodeSize + 1, output);
        output.WriteByte(0);
    }
    private void FlushBlock(System.IO.Stream output) {
        if (this.blockLength > 0) {
            output.WriteByte(System.Convert.ToByte(this.blockLength));
            output.Write(this.block, 0, this.blockLength);
            this.blockLength = 0;
        }
    }
    private int MaxCodeFor(int bits) {
        return (1 << bits) - 1;
    }
    private int NextPixel() {
        int upperBound = this.pixels.GetUpperBound(0);
        if (this.currentPixel > upperBound) {
            return EndOfInput;
        }
        return this.pixels[this.currentPixel++] & 255;
    }
    private void Output(int code, System.IO.Stream output) {
        // Keeps only the bits not yet written, then places the new code above them.
        this.accumulator &= this.masks[this.accumulatorBits];
        if (this.accumulatorBits > 0) {
            this.accumulator |= code << this.accumulatorBits;
        } else {
            this.accumulator = code;
        }
        this.accumulatorBits += this.bitCount;
        while (this.accumulatorBits >= 8) {
            this.AddByte((byte)this.accumulator, output);
            this.accumulator >>= 8;
            this.accumulatorBits -= 8;
        }
        // Width changes apply only after the current code is written. For example, at 9 bits, once
        // the next free code passes 511, later codes use 10 bits. After a clear, the width returns
        // to the initial size.
        if (this.freeEntry > this.maxCode || this.clearFlag) {
            if (this.clearFlag) {
                this.maxCode = MaxCodeFor(this.bitCount = this.initialBits);
                this.clearFlag = false;
            } else {
                this.bitCount++;
                if (this.bitCount == this.maxBits) {
                    // At 12 bits, maxCode becomes 4096, which the next free code never exceeds
                    // because new entries stop at 4096, so the width stays at 12.
                    this.maxCode = this.maxMaxCode;
                } else {
                    this.maxCode = MaxCodeFor(this.bitCount);
                }
            }
        }
        if (code == this.endCode) {
            // The end code also pushes out a partial last byte and the open sub-block.
            while (this.accumulatorBits > 0) {
                this.AddByte((byte)this.accumulator, output);
                this.accumulator >>= 8;
                this.accumulatorBits -= 8;
            }
            this.FlushBlock(output);
        }
    }
}
