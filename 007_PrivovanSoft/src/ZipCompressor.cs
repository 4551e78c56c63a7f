/*
 * Adapts an InflateStream codec to the base stream overrides, with the three read overrides going
 * to ReadInto and the three write overrides to WriteFrom. StateFlags bit 1 is set once InitHeader
 * succeeds in StartReading, and bit 2 once BeginBody succeeds in StartWriting. Starting either
 * side first finishes the other, and EndStream finishes whichever is set. Failures are reported
 * through BufferedStreamReader.Z with the entry name and codec tag, and the method returns false.
 */
using System;
internal sealed class ZipCompressor : ZipStreamBase {
	public int StreamIndex;
	public int StateFlags;
	private StreamReader2 qualityHandler;
	public InflateStream Codec = new InflateStream();
	private static readonly SourceToken[] Settings = new SourceToken[] {
		new SourceToken(CompressionOptions.ZIPQUALITY, 0, 0, CompressionType.NOTYPE, 0, true, false, string.Empty)
	};
	public ZipCompressor(BufferedStreamReader stream, CompressionKind kind, string name) : base(stream, kind, name) {
		this.qualityHandler = new ZipQualityHandler();
	}
	public override bool Initialize() {
		// StreamIndex is reset to -1, the value later passed to BeginBody, and both state bits are
		// cleared.
		this.cnx.u(ZipCompressor.Settings, ZipCompressor.Settings.Length);
		this.StreamIndex = -1;
		this.StateFlags = 0;
		this.Z(this.qualityHandler);
		return true;
	}
	public override bool IsOpen {
		get {
			return true;
		}
	}
	public override bool CanFlush {
		get {
			return true;
		}
	}
	public override bool OpenRead(short mode) {
		return this.BeginReading(mode);
	}
	public override bool OpenWrite(short mode) {
		return this.BeginWriting(mode);
	}
	public override bool Finish() {
		return this.FinishWriting();
	}
	public override void Flush() {
		this.EndStream();
	}
	/// <summary>
	/// Seal and Rewind start the InitHeader and BeginBody sides through StartReading and
	/// StartWriting.
	/// </summary>
	public override bool Seal() {
		return this.StartReading();
	}
	public override bool ReadBlock(byte[] buffer, int offset, int count, short mode) {
		return this.ReadInto(buffer, offset, count, mode);
	}
	public override bool ReadChunk(byte[] buffer, int offset, int count, short mode) {
		return this.ReadInto(buffer, offset, count, mode);
	}
	public override bool ReadPart(byte[] buffer, int offset, int count, short mode) {
		return this.ReadInto(buffer, offset, count, mode);
	}
	public override bool Rewind() {
		return this.StartWriting();
	}
	public override bool WriteChunk(byte[] buffer, int offset, int count, short mode) {
		return this.WriteFrom(buffer, offset, count, mode);
	}
	public override bool WriteBuffer(byte[] buffer, int offset, int count, short mode) {
		return this.WriteFrom(buffer, offset, count, mode);
	}
	public override bool WriteBlockData(byte[] buffer, int offset, int count, short mode) {
		return this.WriteFrom(buffer, offset, count, mode);
	}
	/// <summary>
	/// Bit 2 is checked before bit 1, so FinishBody wins when both are set, and either branch
	/// clears every flag.
	/// </summary>
	private void EndStream() {
		base.Z();
		if ((this.StateFlags & 2) != 0) {
			this.Codec.FinishBody();
			this.StateFlags = 0;
			return;
		}
		if ((this.StateFlags & 1) != 0) {
			this.Codec.FinishHeader();
			this.StateFlags = 0;
		}
	}
	/// <summary>
	/// The caller's range is the output window. ParseHeaderBits result 1 ends the loop and 0
	/// continues. Result -3 is reported and continues only when ValidateHeader returns 0, and any
	/// other result fails. If the loop ends with output still unfilled, for example result 1 with
	/// 40 of 100 bytes left, the shortfall is reported and the call fails.
	/// </summary>
	private bool ReadInto(byte[] buffer, int offset, int count, short mode) {
		this.Codec.Window = buffer;
		this.Codec.WindowPosition = offset;
		this.Codec.Remaining = count;
		do {
			int result = this.Codec.ParseHeaderBits(1);
			if (result == 1) {
				break;
			}
			if (result == -3) {
				BufferedStreamReader.Z(this.cnx, this.cnx.Tag, EmbeddedStrings.GetString(-1352094849), EmbeddedStrings.GetString(-1352094865), new object[] {
					this.cnx.EntryName,
					this.cnx.EntryCount,
					this.Codec.Tag
				});
				if (this.Codec.ValidateHeader() != 0) {
					return false;
				}
			} else {
				if (result != 0) {
					BufferedStreamReader.Z(this.cnx, this.cnx.Tag, EmbeddedStrings.GetString(-1352094849), EmbeddedStrings.GetString(-1352094786), new object[] {
						this.cnx.EntryName,
						this.Codec.Tag
					});
					return false;
				}
				continue;
			}
		} while (this.Codec.Remaining > 0);
		if (this.Codec.Remaining != 0) {
			BufferedStreamReader.Z(this.cnx, this.cnx.Tag, EmbeddedStrings.GetString(-1352094849), EmbeddedStrings.GetString(-1352094811), new object[] {
				this.cnx.EntryName,
				this.cnx.EntryCount,
				this.Codec.Remaining
			});
			return false;
		}
		return true;
	}
	/// <summary>
	/// The caller's range is the codec input, consumed by ReadBody(0) until none is left. Each time
	/// the window fills, Mark becomes the full Length, lne is called, and the window restarts at
	/// the beginning of Buffer.
	/// </summary>
	private bool WriteFrom(byte[] buffer, int offset, int count, short mode) {
		this.Codec.InputBuffer = buffer;
		this.Codec.InputOffset = offset;
		this.Codec.InputAvailable = count;
		do {
			if (this.Codec.ReadBody(0) != 0) {
				BufferedStreamReader.Z(this.cnx, this.cnx.Tag, EmbeddedStrings.GetString(-1352094746), EmbeddedStrings.GetString(-1352095210), new object[] {
					this.cnx.EntryName,
					this.Codec.Tag
				});
				return false;
			}
			if (this.Codec.Remaining == 0) {
				this.cnx.Mark = this.cnx.Length;
				this.cnx.lne();
				this.Codec.Window = this.cnx.Buffer;
				this.Codec.WindowPosition = 0;
				this.Codec.Remaining = this.cnx.Length;
			}
		} while (this.Codec.InputAvailable > 0);
		return true;
	}
	private bool FinishWriting() {
		this.Codec.InputAvailable = 0;
		int result;
		do {
			result = this.Codec.ReadBody(4);
			// The uint cast makes negative results fail along with anything above 1, and 0 keeps
			// the loop going until 1 arrives.
			if ((uint)result > 1u) {
				BufferedStreamReader.Z(this.cnx, this.cnx.Tag, EmbeddedStrings.GetString(-1352095176), EmbeddedStrings.GetString(-1352094786), new object[] {
					this.cnx.EntryName,
					this.Codec.Tag
				});
				return false;
			}
			// Only the filled part of Buffer is handed on. With Length 4096 and 1000 bytes
			// unfilled, Mark becomes 3096.
			if (this.Codec.Remaining != this.cnx.Length) {
				this.cnx.Mark = this.cnx.Length - this.Codec.Remaining;
				this.cnx.lne();
				this.Codec.Window = this.cnx.Buffer;
				this.Codec.WindowPosition = 0;
				this.Codec.Remaining = this.cnx.Length;
			}
		} while (result != 1);
		return true;
	}
	private bool BeginReading(short mode) {
		// IDFgy runs only when bit 1 is not already set. The codec input then spans Buffer from 0
		// to Mark.
		if ((this.StateFlags & 1) == 0) {
			this.IDFgy();
		}
		this.Codec.InputBuffer = this.cnx.Buffer;
		this.Codec.InputOffset = 0;
		this.Codec.InputAvailable = this.cnx.Mark;
		return this.Codec.InitHeader() == 0;
	}
	private bool BeginWriting(short mode) {
		// StartWriting runs first unless StateFlags is exactly 2, and the output window is then
		// the whole Buffer.
		if (this.StateFlags != 2) {
			this.StartWriting();
		}
		this.Codec.Window = this.cnx.Buffer;
		this.Codec.WindowPosition = 0;
		this.Codec.Remaining = this.cnx.Length;
		return this.Codec.BeginBody(this.StreamIndex) == 0;
	}
	private bool StartReading() {
		if ((this.StateFlags & 2) != 0) {
			this.Codec.FinishBody();
			this.StateFlags = 0;
		}
		// A failed InitHeader is reported and leaves bit 1 clear.
		if (this.Codec.InitHeader() != 0) {
			BufferedStreamReader.Z(this.cnx, this.cnx.Tag, EmbeddedStrings.GetString(-1352095196), EmbeddedStrings.GetString(-1352095151), new object[] {
				this.cnx.EntryName,
				this.Codec.Tag
			});
			return false;
		}
		this.StateFlags |= 1;
		return true;
	}
	private bool StartWriting() {
		if ((this.StateFlags & 1) != 0) {
			this.Codec.FinishHeader();
			this.StateFlags = 0;
		}
		// A failed BeginBody is reported and leaves bit 2 clear.
		if (this.Codec.BeginBody(this.StreamIndex) != 0) {
			BufferedStreamReader.Z(this.cnx, this.cnx.Tag, EmbeddedStrings.GetString(-1352095168), EmbeddedStrings.GetString(-1352095151), new object[] {
				this.cnx.EntryName,
				this.Codec.Tag
			});
			return false;
		}
		this.StateFlags |= 2;
		return true;
	}
}
