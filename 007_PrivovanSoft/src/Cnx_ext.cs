/*
 * Implements LZW compression and decompression with 9- to 12-bit codes, where code 256 clears the
 * table and code 257 ends the data, plus a set of string extension helpers. For decoding,
 * CanStartHorizontal builds the dictionary and IsShortValid resets it, reads the header bytes and
 * chooses LSB or MSB bit order. The ContinueHorizontal/Vertical overrides then fill caller
 * buffers. For encoding, CanStartVertical allocates the hash table, IsShortInRange resets it, the
 * ContinueFloating overrides feed bytes in, and AllowsLeading writes the last codes. Both
 * directions share the bit buffer fields and work on Context.Buffer, using Context.Capacity as the
 * read or write position and Context.Mark as the byte count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Decoding keeps a prefix-chained dictionary indexed by code, while encoding keeps a separate
/// open-addressed hash table. The two share the bit-packing fields, so an instance runs only one
/// direction between begin calls.
/// </summary>
internal sealed class LzwDecompressor : ZipStreamBase
{
	/// <summary>
	/// Set by BeginDecode from the header bytes and only cleared again by AllowsDuplicates; it
	/// routes every decode entry to DecodeLsb or DecodeMsb.
	/// </summary>
	private bool useLsbOrder;
	/// <summary>
	/// Bits per code, from 9 up to 12; the decoder clamps it at 12, and the encoder resets before
	/// it could pass 12.
	/// </summary>
	private short codeWidth;
	private short maxCode;
	private short nextEncodeCode;
	/// <summary>
	/// Holds not-yet-consumed bits; only its low bitCount bits matter, and after each whole code is
	/// read or written bitCount is below 8.
	/// </summary>
	private int bitBuffer;
	private int bitCount;
	/// <summary>
	/// Captured in AllowsDuplicates so Release can put Context.EntryNameLength back after use.
	/// </summary>
	private int savedEntryNameLength;
	/// <summary>
	/// Always (1 &lt;&lt; codeWidth) - 1, used to pick one code out of bitBuffer.
	/// </summary>
	private int codeMask;
	/// <summary>
	/// Nonzero only while a dictionary string was cut off by a full output buffer: the count of its
	/// bytes already written, with pendingCode naming the whole string.
	/// </summary>
	private int pendingCount;
	/// <summary>
	/// Input bits not yet consumed, starting at Context.Mark * 8; ReadCode stops with an end code
	/// once fewer than codeWidth bits remain.
	/// </summary>
	private long bitsRemaining;
	private bool lsbWarningIssued;
	private int pendingCode;
	/// <summary>
	/// Code read just before the current one and the prefix of the next dictionary entry; -1 after
	/// BeginDecode, so the data must start with a clear code or Decode reports an error.
	/// </summary>
	private int previousCode;
	/// <summary>
	/// Next free decoder slot; starts at 258 because 0-255 are literals and 256/257 are control
	/// codes.
	/// </summary>
	private int nextCode;
	/// <summary>
	/// The width grows once nextCode passes this value: mask - 1 in MSB mode, or mask in LSB mode
	/// after a clear code, so MSB widens one entry earlier.
	/// </summary>
	private int widthLimit;
	private LzwDecompressor.DictEntry[] dictionary;
	/// <summary>
	/// Code of the string the encoder is extending, or -1 before the first byte and after
	/// FinishEncode.
	/// </summary>
	private int currentPrefix;
	/// <summary>
	/// These four drive the encoder's ratio check: every 10000 input bytes it compares input bytes
	/// * 256 / output bits with the last value and resets the table if it has not improved.
	/// </summary>
	private int nextCheckpoint;
	private int lastRatio;
	private int inputCount;
	private int outputBits;
	/// <summary>
	/// Context.Length - 5: flushing whenever Capacity exceeds this leaves at least five free bytes,
	/// enough for two codes plus the final padding byte in FinishEncode.
	/// </summary>
	private int flushLimit;
	private LzwDecompressor.HashEntry[] hashTable;
	/// <summary>
	/// Only assigned here, so ReadCode always bounds reads by bitsRemaining.
	/// </summary>
	private bool checkBitsRemaining = true;

	public LzwDecompressor(BufferedStreamReader context, CompressionKind kind, string name) : base(context, kind, name)
	{
	}

	/// <summary>
	/// Resets both directions: drops the tables, clears the LSB flag and warning, saves the entry
	/// name length for Release and detaches the base stream, so the next begin call must rebuild
	/// the tables.
	/// </summary>
	public override bool AllowsDuplicates()
	{
		this.dictionary = null;
		this.lsbWarningIssued = false;
		this.hashTable = null;
		this.savedEntryNameLength = Context.EntryNameLength;
		this.useLsbOrder = false;
		base.Attach(null);
		return true;
	}

	public override bool AllowsNull
	{
		get
		{
			return true;
		}
	}

	public override bool AllowsEmpty
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// IsShortValid, IsShortInRange and AllowsLeading map the base class hooks onto BeginDecode,
	/// BeginEncode and FinishEncode; the short argument is ignored.
	/// </summary>
	public override bool IsShortValid(short value)
	{
		return this.BeginDecode(value);
	}

	public override bool IsShortInRange(short value)
	{
		return this.BeginEncode(value);
	}

	public override bool AllowsLeading()
	{
		return this.FinishEncode();
	}

	/// <summary>
	/// Frees both tables and restores the entry name length saved by AllowsDuplicates.
	/// </summary>
	public override void Release()
	{
		this.ReleaseTables();
		Context.EntryNameLength = this.savedEntryNameLength;
	}

	public override bool CanStartHorizontal()
	{
		return this.CreateDictionary();
	}

	/// <summary>
	/// All three decode entries do the same work; the output order and the flags are not used here.
	/// </summary>
	public override bool ContinueHorizontal(byte[] buffer, int offset, int count, short flags)
	{
		bool result;
		if (this.useLsbOrder)
		{
			result = this.DecodeLsb(buffer, offset, count);
		}
		else
		{
			result = this.DecodeMsb(buffer, offset, count);
		}
		return result;
	}

	public override bool ContinueVertical(byte[] buffer, int offset, int count, short flags)
	{
		bool result;
		if (this.useLsbOrder)
		{
			result = this.DecodeLsb(buffer, offset, count);
		}
		else
		{
			result = this.DecodeMsb(buffer, offset, count);
		}
		return result;
	}

	public override bool ContinueVerticalChunk(byte[] buffer, int offset, int count, short flags)
	{
		bool result;
		if (this.useLsbOrder)
		{
			result = this.DecodeLsb(buffer, offset, count);
		}
		else
		{
			result = this.DecodeMsb(buffer, offset, count);
		}
		return result;
	}

	public override bool CanStartVertical()
	{
		return this.CreateHashTable();
	}

	/// <summary>
	/// All three encode entries share Encode, so bytes from any of them extend the same current
	/// string.
	/// </summary>
	public override bool ContinueFloatingForward(byte[] buffer, int offset, int count, short flags)
	{
		return this.Encode(buffer, offset, count, flags);
	}

	public override bool ContinueFloatingInverse(byte[] buffer, int offset, int count, short flags)
	{
		return this.Encode(buffer, offset, count, flags);
	}

	public override bool ContinueFloatingChunk(byte[] buffer, int offset, int count, short flags)
	{
		return this.Encode(buffer, offset, count, flags);
	}

	/// <summary>
	/// Builds the dictionary only once. Entries 0-255 are one-byte strings whose Prefix -1 ends
	/// every chain walk, and 256/257 are zeroed so their Length 0 marks them as non-strings.
	/// </summary>
	private bool CreateDictionary()
	{
		if (this.dictionary == null)
		{
			this.dictionary = new LzwDecompressor.DictEntry[5119];
			int num = 255;
			int num2;
			do
			{
				this.dictionary[num].Suffix = (byte)num;
				this.dictionary[num].FirstByte = (byte)num;
				this.dictionary[num].Length = 1;
				this.dictionary[num].Prefix = -1;
				num2 = num;
				num = num2 - 1;
			}
			while (num2 != 0);
			Array.Clear(this.dictionary, 256, 2);
		}
		return true;
	}

	/// <summary>
	/// Resets decoder state for a new block; the dictionary must already exist because Array.Clear
	/// below uses it.
	/// </summary>
	private bool BeginDecode(short value)
	{
		if (this.dictionary == null)
		{
			AllowsWhitespace();
		}
		// A zero first byte with the low bit of the second byte set switches to LSB order. The
		// warning and switch happen once until a header without that pattern clears the warning
		// flag; useLsbOrder itself stays set.
		if (Context.Buffer[0] == 0 && (Context.Buffer[1] & 1) != 0)
		{
			if (!this.lsbWarningIssued)
			{
				BufferedStreamReader.ReportWarning(Context, Context.Tag, Context.EntryName, EmbeddedStrings.GetString(-1352100193), Array.Empty<object>());
				this.useLsbOrder = true;
				AllowsWhitespace();
				this.lsbWarningIssued = true;
			}
			this.maxCode = 511;
		}
		else
		{
			this.maxCode = 510;
			this.lsbWarningIssued = false;
		}
		this.codeWidth = 9;
		this.bitCount = 0;
		this.bitBuffer = 0;
		this.pendingCount = 0;
		this.codeMask = 511;
		// Example: Mark = 100 input bytes gives 800 bits available for codes.
		this.bitsRemaining = (long)Context.Mark << 3;
		this.nextCode = 258;
		// 258 + 4861 = 5119, so this zeroes every non-literal entry and leaves the literals
		// intact.
		Array.Clear(this.dictionary, this.nextCode, 4861);
		this.previousCode = -1;
		this.widthLimit = this.codeMask - 1;
		return true;
	}

	private bool DecodeMsb(byte[] buffer, int offset, int count)
	{
		return this.Decode(buffer, offset, count, false, EmbeddedStrings.GetString(-1352100172));
	}

	private bool DecodeLsb(byte[] buffer, int offset, int count)
	{
		return this.Decode(buffer, offset, count, true, EmbeddedStrings.GetString(-1352100188));
	}

	/// <summary>
	/// Fills exactly count bytes where possible. Strings are stored as a prefix chain that yields
	/// bytes last-to-first, so each string is written backward from its end position. A string
	/// longer than the remaining space is split across calls through pendingCode/pendingCount.
	/// Returns false on a bad code or a short stream not ended by code 257.
	/// </summary>
	private bool Decode(byte[] buffer, int offset, int count, bool lsb, string errorPrefix)
	{
		short code;
		// Resumes a split string. Example: a 10-byte string with count 4 per call writes bytes
		// 0-3, then 4-7 (walking back two links to the 8-byte prefix), then the last 2 bytes,
		// after which decoding continues with 2 bytes of space.
		if (this.pendingCount != 0)
		{
			int entry = this.pendingCode;
			int remaining = this.dictionary[entry].Length - this.pendingCount;
			// The rest of the string still does not fit: walk back to the prefix that ends at
			// pendingCount + count and write only that slice.
			if (remaining > count)
			{
				this.pendingCount += count;
				do
				{
					entry = this.dictionary[entry].Prefix;
					remaining--;
				}
				while (remaining > count && entry != -1);
				if (lsb || entry != -1)
				{
					int index = count;
					do
					{
						index--;
						buffer[offset + index] = this.dictionary[entry].Suffix;
						entry = this.dictionary[entry].Prefix;
						count--;
					}
					while (count != 0 && (lsb || entry != -1));
				}
				return true;
			}
			// The tail fits: advance past it and write it backward, from offset - 1 down to where
			// the resumed string started.
			offset += remaining;
			count -= remaining;
			int back = 0;
			do
			{
				back--;
				buffer[offset + back] = this.dictionary[entry].Suffix;
				entry = this.dictionary[entry].Prefix;
				remaining--;
			}
			while (remaining != 0 && (lsb || entry != -1));
			this.pendingCount = 0;
		}
		code = 0;
		while (count > 0)
		{
			this.ReadCode(out code, lsb);
			// Code 257 may come from the data or from ReadCode running out of bits; either way the
			// loop stops and the count check below decides whether that is a warning or an error.
			if (code == 257)
			{
				break;
			}
			// A clear code resets the table and width, skips any further clear codes, and requires
			// the next code to be a literal. That literal adds no entry and only becomes
			// previousCode.
			if (code == 256)
			{
				do
				{
					this.nextCode = 258;
					Array.Clear(this.dictionary, this.nextCode, 4861);
					this.codeWidth = 9;
					this.codeMask = 511;
					this.widthLimit = this.codeMask - (lsb ? 0 : 1);
					this.ReadCode(out code, lsb);
				}
				while (code == 256);
				if (code == 257)
				{
					break;
				}
				if (code > 256)
				{
					BufferedStreamReader.ReportError(Context, Context.Tag, Context.EntryName, errorPrefix + EmbeddedStrings.GetString(-1352100146), new object[] { Context.EntryCount });
					return false;
				}
				buffer[offset] = (byte)code;
				offset++;
				count--;
				this.previousCode = code;
			}
			else
			{
				// Each non-clear code adds entry nextCode = previousCode's string + first byte of
				// the current string. When the code is nextCode itself (not yet defined), its
				// first byte equals the prefix's first byte, which the FirstByte copy above
				// supplies.
				int current = code;
				// A table that filled all 5119 slots without a clear code is treated as corrupt.
				if (this.nextCode < 0 || this.nextCode >= 5119)
				{
					BufferedStreamReader.ReportError(Context, Context.Tag, Context.EntryName, errorPrefix + EmbeddedStrings.GetString(-1352100146), new object[] { Context.EntryCount });
					return false;
				}
				this.dictionary[this.nextCode].Prefix = this.previousCode;
				int prefix = this.dictionary[this.nextCode].Prefix;
				// previousCode is -1 when no clear code has been read since BeginDecode, so this
				// rejects data that does not start with code 256.
				if (prefix < 0 || prefix >= 5119)
				{
					BufferedStreamReader.ReportError(Context, Context.Tag, Context.EntryName, errorPrefix + EmbeddedStrings.GetString(-1352100146), new object[] { Context.EntryCount });
					return false;
				}
				this.dictionary[this.nextCode].FirstByte = this.dictionary[prefix].FirstByte;
				this.dictionary[this.nextCode].Length = (short)(this.dictionary[prefix].Length + 1);
				this.dictionary[this.nextCode].Suffix = (current < this.nextCode) ? this.dictionary[current].FirstByte : this.dictionary[this.nextCode].FirstByte;
				this.nextCode++;
				// Example in MSB mode: after entry 510 is added, nextCode 511 > 510, so codes
				// become 10 bits with mask 1023 and the limit 1022.
				if (this.nextCode > this.widthLimit)
				{
					this.codeWidth++;
					if (this.codeWidth > 12)
					{
						this.codeWidth = 12;
					}
					this.codeMask = LzwDecompressor.CodeMask(this.codeWidth);
					this.widthLimit = this.codeMask - (lsb ? 0 : 1);
				}
				this.previousCode = code;
				if (code >= 256)
				{
					int start = offset;
					// Length 0 means the code points past the defined entries, or at 256/257
					// cleared by CreateDictionary.
					if (this.dictionary[current].Length == 0)
					{
						BufferedStreamReader.ReportError(Context, Context.Tag, Context.EntryName, errorPrefix + EmbeddedStrings.GetString(-1352100126), new object[] { Context.EntryCount });
						return false;
					}
					if (lsb)
					{
						// Walk back to the prefix whose length equals count, which works because
						// lengths drop by one per link, and write only those first bytes; the rest
						// is resumed on the next call.
						if (this.dictionary[current].Length > count)
						{
							this.pendingCode = code;
							do
							{
								current = this.dictionary[current].Prefix;
							}
							while (this.dictionary[current].Length > count);
							this.pendingCount = count;
							int index = count;
							do
							{
								index--;
								buffer[offset + index] = this.dictionary[current].Suffix;
								current = this.dictionary[current].Prefix;
								count--;
							}
							while (count != 0);
							break;
						}
						// The string fits: reserve its whole length, then write backward until the
						// chain or the reserved span ends.
						offset += this.dictionary[current].Length;
						count -= this.dictionary[current].Length;
						int position = offset;
						do
						{
							position--;
							buffer[position] = this.dictionary[current].Suffix;
							current = this.dictionary[current].Prefix;
							if (current == -1)
							{
								break;
							}
						}
						while (position > start);
					}
					else
					{
						if (this.dictionary[current].Length > count)
						{
							this.pendingCode = code;
							do
							{
								current = this.dictionary[current].Prefix;
							}
							while (current != -1 && this.dictionary[current].Length > count);
							// In MSB mode a chain that ends before reaching count bytes stops
							// decoding with the split unrecorded.
							if (current == -1)
							{
								break;
							}
							this.pendingCount = count;
							int index = count;
							do
							{
								index--;
								buffer[offset + index] = this.dictionary[current].Suffix;
								current = this.dictionary[current].Prefix;
								count--;
							}
							while (count != 0 && current != -1);
							// After count bytes the chain must reach -1; a longer chain means the
							// stored Length and the links disagree.
							if (current == -1)
							{
								break;
							}
							this.ReportCorruptCode();
							break;
						}
						// Writes the whole string backward into its slot; a chain still going
						// after Length bytes is reported as corrupt.
						int length = this.dictionary[current].Length;
						int position = length;
						do
						{
							position--;
							int value = this.dictionary[current].Suffix;
							current = this.dictionary[current].Prefix;
							buffer[offset + position] = (byte)value;
						}
						while (current != -1 && position > 0);
						if (current != -1)
						{
							this.ReportCorruptCode();
							break;
						}
						offset += length;
						count -= length;
					}
				}
				else
				{
					buffer[offset] = (byte)code;
					offset++;
					count--;
				}
			}
		}
		// The buffer was not filled: a proper end code is only a warning, anything else is an
		// error with the shortfall count.
		if (count > 0)
		{
			if (code == 257)
			{
				BufferedStreamReader.ReportWarning(Context, Context.Tag, Context.EntryName, errorPrefix + EmbeddedStrings.GetString(-1352101550), new object[] { Context.EntryCount, count });
				return true;
			}
			BufferedStreamReader.ReportError(Context, Context.Tag, Context.EntryName, errorPrefix + EmbeddedStrings.GetString(-1352101550), new object[] { Context.EntryCount, count });
			return false;
		}
		return true;
	}

	/// <summary>
	/// Entries start with Key 0, not -1, so BeginEncode must run ClearHashTable before Encode can
	/// tell empty slots from used ones.
	/// </summary>
	private bool CreateHashTable()
	{
		this.hashTable = new LzwDecompressor.HashEntry[9001];
		return true;
	}

	private bool BeginEncode(short value)
	{
		if (this.hashTable == null)
		{
			AllowsTrailing();
		}
		this.codeWidth = 9;
		this.maxCode = 511;
		this.nextEncodeCode = 258;
		this.bitCount = 0;
		this.bitBuffer = 0;
		this.nextCheckpoint = 10000;
		this.lastRatio = 0;
		this.inputCount = 0;
		this.outputBits = 0;
		this.flushLimit = Context.Length - 1 - 4;
		// Marks every slot empty and puts the encoder back to 9-bit codes with 258 as the next
		// code.
		this.ClearHashTable();
		this.currentPrefix = -1;
		return true;
	}

	/// <summary>
	/// Flushes if needed, writes the pending string code and the end code, then pads the last
	/// partial byte with zero bits at the low end, since codes are packed most significant bit
	/// first.
	/// </summary>
	private bool FinishEncode()
	{
		if (Context.Capacity > this.flushLimit)
		{
			Context.Mark = Context.Capacity;
			Context.FlushOutput();
			Context.Capacity = 0;
		}
		if (this.currentPrefix != -1)
		{
			this.WriteCode(this.currentPrefix);
			this.currentPrefix = -1;
		}
		this.WriteCode(257);
		if (this.bitCount > 0)
		{
			Context.Buffer[Context.Capacity] = (byte)(this.bitBuffer << (8 - this.bitCount));
			Context.Capacity++;
		}
		Context.Mark = Context.Capacity;
		return true;
	}

	/// <summary>
	/// Greedy LZW: extends currentPrefix while (prefix, byte) is in the table; otherwise it writes
	/// the prefix code, stores the new pair under the next code and starts a new string from the
	/// byte.
	/// </summary>
	private bool Encode(byte[] data, int offset, int count, short flags)
	{
		// The first data after BeginEncode or FinishEncode starts with a clear code, which the
		// decoder requires before its first literal.
		if (this.currentPrefix == -1 && count > 0)
		{
			this.WriteCode(256);
			this.currentPrefix = data[offset];
			offset++;
			count--;
			this.inputCount++;
		}
		while (count > 0)
		{
			int value = data[offset];
			offset++;
			count--;
			this.inputCount++;
			// Prefixes stay below 4096, so the 12-bit shift keeps each (prefix, byte) key
			// distinct. Example: prefix 65 and byte 66 give 66 * 4096 + 65 = 270401.
			int key = (value << 12) + this.currentPrefix;
			// Example: byte 66 and prefix 65 give (2112 ^ 65) = 2049 as the first slot tried.
			int slot = value << 5 ^ this.currentPrefix;
			if (slot >= 9001)
			{
				slot -= 9001;
			}
			if (this.hashTable[slot].Key == key)
			{
				this.currentPrefix = this.hashTable[slot].Code;
			}
			else
			{
				bool found = false;
				if (this.hashTable[slot].Key >= 0)
				{
					// The probe steps backward by 9001 - slot with wraparound, or by 1 from slot
					// 0, until it finds the key or an empty slot. Example: slot 2049 steps by 6952
					// to 4098, then 6147. The empty slot it stops on is reused below for the new
					// entry.
					int step = 9001 - slot;
					if (slot == 0)
					{
						step = 1;
					}
					do
					{
						slot -= step;
						if (slot < 0)
						{
							slot += 9001;
						}
						if (this.hashTable[slot].Key == key)
						{
							this.currentPrefix = this.hashTable[slot].Code;
							found = true;
							break;
						}
					}
					while (this.hashTable[slot].Key >= 0);
				}
				if (!found)
				{
					if (Context.Capacity > this.flushLimit)
					{
						Context.Mark = Context.Capacity;
						Context.FlushOutput();
						Context.Capacity = 0;
					}
					// Flushing must come before the write because WriteCode does not check buffer
					// space.
					this.WriteCode(this.currentPrefix);
					this.currentPrefix = value;
					this.hashTable[slot].Code = this.nextEncodeCode;
					this.nextEncodeCode++;
					this.hashTable[slot].Key = key;
					// At 4094 the table is reset. The clear code is written before codeWidth drops
					// to 9, so it goes out at the old width the decoder is still reading.
					// Otherwise the width grows after the code that passed maxCode, for example to
					// 10 bits once code 511 is assigned.
					if (this.nextEncodeCode == 4094)
					{
						this.ClearHashTable();
						this.lastRatio = 0;
						this.inputCount = 0;
						this.outputBits = 0;
						this.nextEncodeCode = 258;
						this.WriteCode(256);
						this.codeWidth = 9;
						this.maxCode = 511;
					}
					else if (this.nextEncodeCode > this.maxCode)
					{
						this.codeWidth++;
						this.maxCode = (short)LzwDecompressor.CodeMask(this.codeWidth);
					}
					else if (this.inputCount >= this.nextCheckpoint)
					{
						this.nextCheckpoint = this.inputCount + 10000;
						int ratio;
						// Above 8388607 bytes, inputCount << 8 would overflow int, so the same
						// scale is computed as input / (bits >> 8). Example: 10000 bytes in 60000
						// bits gives 2560000 / 60000 = 42.
						if (this.inputCount > 8388607)
						{
							ratio = this.outputBits >> 8;
							ratio = (ratio == 0) ? int.MaxValue : (this.inputCount / ratio);
						}
						else
						{
							ratio = (this.inputCount << 8) / this.outputBits;
						}
						// A ratio that did not improve since the last checkpoint resets the table,
						// using the same order as the 4094 case.
						if (ratio <= this.lastRatio)
						{
							this.ClearHashTable();
							this.lastRatio = 0;
							this.inputCount = 0;
							this.outputBits = 0;
							this.nextEncodeCode = 258;
							this.WriteCode(256);
							this.codeWidth = 9;
							this.maxCode = 511;
						}
						else
						{
							this.lastRatio = ratio;
						}
					}
				}
			}
		}
		return true;
	}

	private void ReleaseTables()
	{
		this.dictionary = null;
		this.hashTable = null;
	}

	/// <summary>
	/// Example: 9 bits give 511 and 12 bits give 4095.
	/// </summary>
	private static int CodeMask(int bits)
	{
		return (1 << bits) - 1;
	}

	/// <summary>
	/// Appends the code below the held bits and writes the top bytes. Since codeWidth is at least
	/// 9, each call writes one or two bytes. Example: 7 held bits + 12 = 19, so two bytes go out
	/// and 3 bits are kept. Also counts the bits for the ratio check.
	/// </summary>
	private void WriteCode(int code)
	{
		this.bitBuffer = this.bitBuffer << this.codeWidth | code;
		this.bitCount += this.codeWidth;
		Context.Buffer[Context.Capacity] = (byte)(this.bitBuffer >> (this.bitCount - 8));
		Context.Capacity++;
		this.bitCount -= 8;
		if (this.bitCount >= 8)
		{
			Context.Buffer[Context.Capacity] = (byte)(this.bitBuffer >> (this.bitCount - 8));
			Context.Capacity++;
			this.bitCount -= 8;
		}
		this.outputBits += this.codeWidth;
	}

	/// <summary>
	/// Clears 8 slots per pass from index 9000 down: 1125 passes cover slots 9000 to 1, leaving
	/// remaining at -7. Adding 8 back gives 1, so the tail loop clears slot 0, for 9001 slots in
	/// total.
	/// </summary>
	private void ClearHashTable()
	{
		int index = 9000;
		int remaining = 8993;
		do
		{
			remaining -= 8;
			this.hashTable[index - 7].Key = -1;
			this.hashTable[index - 6].Key = -1;
			this.hashTable[index - 5].Key = -1;
			this.hashTable[index - 4].Key = -1;
			this.hashTable[index - 3].Key = -1;
			this.hashTable[index - 2].Key = -1;
			this.hashTable[index - 1].Key = -1;
			this.hashTable[index].Key = -1;
			index -= 8;
		}
		while (remaining >= 0);
		remaining += 8;
		while (remaining > 0)
		{
			this.hashTable[index].Key = -1;
			remaining--;
			index--;
		}
	}

	/// <summary>
	/// A short stream returns the end code 257 with a warning instead of reading past Context.Mark.
	/// </summary>
	private void ReadCode(out short code, bool lsb)
	{
		if (this.checkBitsRemaining)
		{
			if (this.bitsRemaining < this.codeWidth)
			{
				BufferedStreamReader.ReportWarning(Context, Context.Tag, Context.EntryName, EmbeddedStrings.GetString(-1352101480), new object[] { Context.EntryIndex });
				code = 257;
				return;
			}
			if (lsb)
			{
				this.ReadCodeLsb(out code);
			}
			else
			{
				this.ReadCodeMsb(out code);
			}
			this.bitsRemaining -= this.codeWidth;
			return;
		}
		if (lsb)
		{
			this.ReadCodeLsb(out code);
			return;
		}
		this.ReadCodeMsb(out code);
	}

	/// <summary>
	/// MSB order: new bytes enter at the low end and the code is taken from the top held bits. At
	/// most two bytes are read, and fewer than 8 bits remain afterward.
	/// </summary>
	private void ReadCodeMsb(out short code)
	{
		this.bitBuffer = this.bitBuffer << 8 | Context.Buffer[Context.Capacity];
		Context.Capacity++;
		this.bitCount += 8;
		if (this.bitCount < this.codeWidth)
		{
			this.bitBuffer = this.bitBuffer << 8 | Context.Buffer[Context.Capacity];
			Context.Capacity++;
			this.bitCount += 8;
		}
		code = (short)((this.bitBuffer >> (this.bitCount - this.codeWidth)) & this.codeMask);
		this.bitCount -= this.codeWidth;
	}

	/// <summary>
	/// LSB order: new bytes go above the held bits, the code is the low codeWidth bits, and the
	/// buffer shifts right past them.
	/// </summary>
	private void ReadCodeLsb(out short code)
	{
		this.bitBuffer |= Context.Buffer[Context.Capacity] << this.bitCount;
		Context.Capacity++;
		this.bitCount += 8;
		if (this.bitCount < this.codeWidth)
		{
			this.bitBuffer |= Context.Buffer[Context.Capacity] << this.bitCount;
			Context.Capacity++;
			this.bitCount += 8;
		}
		code = (short)(this.bitBuffer & this.codeMask);
		this.bitBuffer >>= this.codeWidth;
		this.bitCount -= this.codeWidth;
	}

	private void ReportCorruptCode()
	{
		BufferedStreamReader.ReportError(Context, Context.Tag, Context.EntryName, EmbeddedStrings.GetString(-1352101472), new object[] { Context.EntryCount });
	}

	/// <summary>
	/// Prefix is the code of the string without its last byte (-1 for single bytes), Suffix is that
	/// last byte, and FirstByte is copied down the chain so new entries can get it without walking
	/// the chain.
	/// </summary>
	private struct DictEntry
	{
		public int Prefix;
		public short Length;
		public byte Suffix;
		public byte FirstByte;
	}

	/// <summary>
	/// Key is (byte &lt;&lt; 12) + prefix, with -1 marking an empty slot; Code is the code assigned
	/// to that pair.
	/// </summary>
	private struct HashEntry
	{
		public int Key;
		public short Code;
	}
}

/// <summary>
/// Parsing, splitting, whitespace, escaping and URL-coding helpers. The whitespace helpers use
/// CharClassifier's ASCII whitespace test, not char.IsWhiteSpace.
/// </summary>
internal static class StringUtil
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsCharAt(this string text, char value, int index)
	{
		return text != null && text.Length > index && text[index] == value;
	}

	/// <summary>
	/// Returns the LabelAttribute text on the enum member, or an embedded fallback when the member
	/// has no label.
	/// </summary>
	internal static string GetEnumDescription(this CompatibilityMode mode)
	{
		FieldInfo field = typeof(CompatibilityMode).GetField(mode.ToString());
		LabelAttribute customAttribute = CustomAttributeExtensions.GetCustomAttribute<LabelAttribute>(field);
		string result = customAttribute?.GetLabel();
		return result ?? EmbeddedStrings.GetString(-1352088912);
	}

	/// <summary>
	/// Returns the same instance when there is no ASCII uppercase letter; otherwise it copies and
	/// lowercases every ASCII uppercase letter, not only the first.
	/// </summary>
	public static string DecapitalizeFirst(this string text)
	{
		int length = text.Length;
		for (int num = 0; num < length; num++)
		{
			char c = text[num];
			if (CharClassifier.IsAsciiUpper(c))
			{
				char[] array = new char[length];
				for (int i = 0; i < num; i++)
				{
					array[i] = text[i];
				}
				array[num] = char.ToLowerInvariant(c);
				for (int j = num + 1; j < length; j++)
				{
					c = text[j];
					if (CharClassifier.IsAsciiUpper(c))
					{
						c = char.ToLowerInvariant(c);
					}
					array[j] = c;
				}
				return new string(array);
			}
		}
		return text;
	}

	/// <summary>
	/// Starts with three flags always set and adds one flag for each embedded keyword missing from
	/// the whitespace-separated tokens, compared case-insensitively. A missing scripts keyword adds
	/// two flags, and Fullscreen is added when allowFullscreen is false.
	/// </summary>
	public static ResolveMode2 ToParseFlags(this string text, bool allowFullscreen)
	{
		string[] array = text.SplitWhitespace();
		ResolveMode2 flags = ResolveMode2.Navigation | ResolveMode2.Plugins | ResolveMode2.DocumentDomain;
		if (!ContainsString(array, EmbeddedStrings.GetString(-1352088927), StringComparison.OrdinalIgnoreCase))
		{
			flags |= ResolveMode2.AuxiliaryNavigation;
		}
		if (!ContainsString(array, EmbeddedStrings.GetString(-1352088884), StringComparison.OrdinalIgnoreCase))
		{
			flags |= ResolveMode2.TopLevelNavigation;
		}
		if (!ContainsString(array, EmbeddedStrings.GetString(-1352088845), StringComparison.OrdinalIgnoreCase))
		{
			flags |= ResolveMode2.Forms;
		}
		if (!ContainsString(array, EmbeddedStrings.GetString(-1352086245), StringComparison.OrdinalIgnoreCase))
		{
			flags |= ResolveMode2.PointerLock;
		}
		if (!ContainsString(array, EmbeddedStrings.GetString(-1352086263), StringComparison.OrdinalIgnoreCase))
		{
			flags |= ResolveMode2.Origin;
		}
		if (!ContainsString(array, EmbeddedStrings.GetString(-1352086226), StringComparison.OrdinalIgnoreCase))
		{
			flags |= ResolveMode2.Scripts;
			flags |= ResolveMode2.AutomaticFeatures;
		}
		if (!ContainsString(array, EmbeddedStrings.GetString(-1352086182), StringComparison.OrdinalIgnoreCase))
		{
			flags |= ResolveMode2.Presentation;
		}
		if (!allowFullscreen)
		{
			flags |= ResolveMode2.Fullscreen;
		}
		return flags;
	}

	/// <summary>
	/// The parse helpers return defaultValue for null, empty or unparsable text. Numbers use
	/// invariant culture with NumberStyles.Any, and enums are parsed case-insensitively.
	/// </summary>
	public static TEnum ToEnumOrDefault<TEnum>(this string text, TEnum defaultValue) where TEnum : struct, IComparable
	{
		TEnum result;
		if (!string.IsNullOrEmpty(text) && Enum.TryParse<TEnum>(text, true, out result))
		{
			return result;
		}
		return defaultValue;
	}

	public static double ToDoubleOrDefault(this string text, double defaultValue)
	{
		double result;
		if (!string.IsNullOrEmpty(text) && double.TryParse(text, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out result))
		{
			return result;
		}
		return defaultValue;
	}

	public static int ToIntOrDefault(this string text, int defaultValue)
	{
		int result;
		if (!string.IsNullOrEmpty(text) && int.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return defaultValue;
	}

	public static uint ToUIntOrDefault(this string text, uint defaultValue)
	{
		uint result;
		if (!string.IsNullOrEmpty(text) && uint.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return defaultValue;
	}

	public static bool ToBoolOrDefault(this string text, bool defaultValue)
	{
		bool result;
		if (!string.IsNullOrEmpty(text) && bool.TryParse(text, out result))
		{
			return result;
		}
		return defaultValue;
	}

	/// <summary>
	/// Replaces only the first occurrence, found with culture-sensitive IndexOf; text without a
	/// match is returned unchanged.
	/// </summary>
	public static string ReplaceFirst(this string text, string search, string replacement)
	{
		int num = text.IndexOf(search);
		string result;
		if (num < 0)
		{
			result = text;
		}
		else
		{
			result = text.Substring(0, num) + replacement + text.Substring(num + search.Length);
		}
		return result;
	}

	/// <summary>
	/// Drops leading whitespace, turns each whitespace run into one space and removes a trailing
	/// space. Example: "  a \t b  " becomes "a b".
	/// </summary>
	public static string CollapseWhitespace(this string text)
	{
		char[] array = new char[text.Length];
		bool flag = true;
		int num = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (CharClassifier.IsAsciiWhitespace(text[i]))
			{
				if (!flag)
				{
					flag = true;
					array[num++] = ' ';
				}
			}
			else
			{
				flag = false;
				array[num++] = text[i];
			}
		}
		// flag is true here only if the last character kept was a run-ending space, which is
		// removed.
		if (flag && num > 0)
		{
			num--;
		}
		return new string(array, 0, num);
	}

	/// <summary>
	/// Unlike CollapseWhitespace, keeps a leading and trailing space, and silently drops control
	/// characters that are not whitespace without ending a whitespace run.
	/// </summary>
	public static string NormalizeWhitespace(this string text)
	{
		List<char> list = new List<char>();
		bool flag = false;
		for (int i = 0; i < text.Length; i++)
		{
			if (CharClassifier.IsAsciiWhitespace(text[i]))
			{
				if (!flag)
				{
					list.Add(' ');
					flag = true;
				}
			}
			else if (text[i] > ' ')
			{
				flag = false;
				list.Add(text[i]);
			}
		}
		return new string(list.ToArray());
	}

	public static bool ContainsString(this string[] values, string value, StringComparison comparison)
	{
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i].Equals(value, comparison))
			{
				return true;
			}
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool EqualsOrdinal(this string text, string other)
	{
		return string.Equals(text, other, StringComparison.Ordinal);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool EqualsIgnoreCase(this string text, string other)
	{
		return string.Equals(text, other, StringComparison.OrdinalIgnoreCase);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool MatchesAnyOf2(this string text, string first, string second)
	{
		return text.EqualsOrdinal(first) || text.EqualsOrdinal(second);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool MatchesAnyOf3(this string text, string first, string second, string third)
	{
		return text.EqualsOrdinal(first) || text.EqualsOrdinal(second) || text.EqualsOrdinal(third);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool MatchesAnyOf4(this string text, string first, string second, string third, string fourth)
	{
		return text.EqualsOrdinal(first) || text.EqualsOrdinal(second) || text.EqualsOrdinal(third) || text.EqualsOrdinal(fourth);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool MatchesAnyOf5(this string text, string first, string second, string third, string fourth, string fifth)
	{
		return text.EqualsOrdinal(first) || text.EqualsOrdinal(second) || text.EqualsOrdinal(third) || text.EqualsOrdinal(fourth) || text.EqualsOrdinal(fifth);
	}

	/// <summary>
	/// Removes the characters CharClassifier.IsNewline matches by shifting later characters left in
	/// place. Each removal shortens length, so i + skipped stays inside the array.
	/// </summary>
	public static string RemoveControlChars(this string text)
	{
		char[] array = text.ToCharArray();
		int skipped = 0;
		int length = array.Length;
		int i = 0;
		while (i < length)
		{
			array[i] = array[i + skipped];
			if (CharClassifier.IsNewline(array[i]))
			{
				skipped++;
				length--;
			}
			else
			{
				i++;
			}
		}
		return new string(array, 0, length);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string TrimWhitespace(this string text)
	{
		return TrimChars(text.ToCharArray());
	}

	/// <summary>
	/// Trims ASCII whitespace from both ends. An all-whitespace or empty array gives an empty
	/// string, since the length works out to 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string TrimChars(this char[] chars)
	{
		int num = 0;
		int end = chars.Length - 1;
		while (num < chars.Length && CharClassifier.IsAsciiWhitespace(chars[num]))
		{
			num++;
		}
		while (end > num && CharClassifier.IsAsciiWhitespace(chars[end]))
		{
			end--;
		}
		return new string(chars, num, 1 + end - num);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string[] SplitOnChar(this string text, char separator)
	{
		return text.ToCharArray().SplitChars(separator);
	}

	/// <summary>
	/// Splits on the separator and drops empty pieces. Example: "a,,b," gives ["a", "b"].
	/// </summary>
	public static string[] SplitChars(this char[] chars, char separator)
	{
		List<string> list = new List<string>();
		int num = 0;
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] == separator)
			{
				if (i > num)
				{
					list.Add(new string(chars, num, i - num));
				}
				num = i + 1;
			}
		}
		if (chars.Length > num)
		{
			list.Add(new string(chars, num, chars.Length - num));
		}
		return list.ToArray();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string[] SplitComma(this string text)
	{
		return text.SplitOnSeparator(',');
	}

	/// <summary>
	/// True for an exact match or for other followed by a dash. Example: "en-US" matches "en", but
	/// "english" does not.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool EqualsOrDashSuffix(this string text, string other, StringComparison comparison)
	{
		return string.Equals(text, other, comparison) || (text.Length > other.Length && text.StartsWith(other, comparison) && text[other.Length] == '-');
	}

	/// <summary>
	/// The pass at i == array.Length flushes the last token. SplitOnSeparator below works the same
	/// way but also trims each piece, so " a , ,b" gives ["a", "b"].
	/// </summary>
	public static string[] SplitWhitespace(this string text)
	{
		List<string> list = new List<string>();
		List<char> list2 = new List<char>();
		char[] array = text.ToCharArray();
		for (int i = 0; i <= array.Length; i++)
		{
			if (i == array.Length || CharClassifier.IsAsciiWhitespace(array[i]))
			{
				if (list2.Count > 0)
				{
					string part = TrimChars(list2.ToArray());
					if (part.Length != 0)
					{
						list.Add(part);
					}
					list2.Clear();
				}
			}
			else
			{
				list2.Add(array[i]);
			}
		}
		return list.ToArray();
	}

	public static string[] SplitOnSeparator(this string text, char separator)
	{
		List<string> list = new List<string>();
		List<char> list2 = new List<char>();
		char[] array = text.ToCharArray();
		for (int i = 0; i <= array.Length; i++)
		{
			if (i == array.Length || array[i] == separator)
			{
				if (list2.Count > 0)
				{
					string part = TrimChars(list2.ToArray());
					if (part.Length != 0)
					{
						list.Add(part);
					}
					list2.Clear();
				}
			}
			else
			{
				list2.Add(array[i]);
			}
		}
		return list.ToArray();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int ParseHex(this string text)
	{
		return int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int ParseInt(this string text)
	{
		return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string PassThrough(this string text, Encoding encoding)
	{
		return text;
	}

	/// <summary>
	/// Wraps the text in double quotes and escapes quotes and backslashes with a backslash. A NUL
	/// character throws. Characters 1-31 and '{' become a backslash plus their code from
	/// CharClassifier, followed by an embedded separator unless they are last.
	/// </summary>
	public static string ToQuotedLiteral(this string text)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		stringBuilder.Append('"');
		if (!string.IsNullOrEmpty(text))
		{
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\0')
				{
					throw new DomException(ErrorCode2.InvalidCharacter);
				}
				if (c == '"' || c == '\\')
				{
					stringBuilder.Append('\\').Append(c);
				}
				else if (CharClassifier.IsInRange(c, 1, 31) || c == '{')
				{
					stringBuilder.Append('\\').Append(CharClassifier.ToCodeString(c)).Append((i + 1 != text.Length) ? EmbeddedStrings.GetString(-1352011435) : string.Empty);
				}
				else
				{
					stringBuilder.Append(c);
				}
			}
		}
		stringBuilder.Append('"');
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	public static string ToLabeledString(this string text, string label)
	{
		return text + EmbeddedStrings.GetString(-1352013637) + label + EmbeddedStrings.GetString(-1352013645);
	}

	/// <summary>
	/// Encodes a space as '+' and keeps ASCII letters, digits and * - . _ ~. Every other byte
	/// becomes '%' plus the byte formatted with an embedded format string.
	/// </summary>
	public static string UrlEncode(this byte[] bytes)
	{
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		for (int i = 0; i < bytes.Length; i++)
		{
			char c = (char)bytes[i];
			if (c == ' ')
			{
				stringBuilder.Append('+');
			}
			else if (c == '*' || c == '-' || c == '.' || c == '_' || c == '~' || CharClassifier.IsAsciiAlphanumeric(c))
			{
				stringBuilder.Append(c);
			}
			else
			{
				stringBuilder.Append('%').Append(bytes[i].ToString(EmbeddedStrings.GetString(-1352086205)));
			}
		}
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	/// <summary>
	/// '+' decodes to a space and '%' must be followed by two characters read as hex digits. Any
	/// other character is cast to byte, keeping only its low 8 bits.
	/// </summary>
	public static byte[] UrlDecode(this string text)
	{
		MemoryStream memoryStream = new MemoryStream();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '+')
			{
				memoryStream.WriteByte(32);
			}
			else if (c == '%')
			{
				// Example: "%41" at index 0 passes (2 < 3), while "a%4" fails because index 1 + 2
				// reaches the length.
				if (i + 2 >= text.Length)
				{
					throw new FormatException();
				}
				int high = 16 * CharClassifier.HexDigitValue(text[++i]);
				byte value = (byte)(high + CharClassifier.HexDigitValue(text[++i]));
				memoryStream.WriteByte(value);
			}
			else
			{
				byte b = (byte)c;
				memoryStream.WriteByte(b);
			}
		}
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Turns lone '\r' and lone '\n' into "\r\n" and keeps existing pairs. Example: "a\nb\r"
	/// becomes "a\r\nb\r\n". flag records that the previous character was '\r'.
	/// </summary>
	public static string NormalizeNewlines(this string text)
	{
		string result;
		if (!string.IsNullOrEmpty(text))
		{
			StringBuilder stringBuilder = BuilderPool.RentBuilder();
			bool flag = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				bool flag2 = c == '\n';
				if (flag && !flag2)
				{
					stringBuilder.Append('\n');
				}
				else if (!flag && flag2)
				{
					stringBuilder.Append('\r');
				}
				flag = (c == '\r');
				stringBuilder.Append(c);
			}
			if (flag)
			{
				stringBuilder.Append('\n');
			}
			result = BuilderPool.ReturnBuilder(stringBuilder);
		}
		else
		{
			result = text;
		}
		return result;
	}

	/// <summary>
	/// Returns the lowercase form when the text matches one of the three known values
	/// case-insensitively, otherwise null; LowerIfKnownDirective does the same with its own three
	/// labels.
	/// </summary>
	public static string LowerIfKnownScheme(this string text)
	{
		string result;
		if (!text.EqualsIgnoreCase(AttributeValues.FirstValue) && !text.EqualsIgnoreCase(AttributeValues.SecondValue) && !text.EqualsIgnoreCase(AttributeValues.ThirdValue))
		{
			result = null;
		}
		else
		{
			result = text.ToLowerInvariant();
		}
		return result;
	}

	public static string LowerIfKnownDirective(this string text)
	{
		string result;
		if (!text.EqualsIgnoreCase(Labels.FirstLabel) && !text.EqualsIgnoreCase(Labels.SecondLabel) && !text.EqualsIgnoreCase(Labels.ThirdLabel))
		{
			result = null;
		}
		else
		{
			result = text.ToLowerInvariant();
		}
		return result;
	}
}
