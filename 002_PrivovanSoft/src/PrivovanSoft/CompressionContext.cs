/*
 * Builds an input buffer of the given size, a larger output buffer, and an encoder wired to both.
 * The encoder is initialized from the source before the buffers are attached.
 */
using System;

namespace PrivovanSoft;

internal sealed class CompressionContext
{
	public byte[] Input;

	public byte[] Output;

	public int Options;

	public int Flags;

	public int Count;

	public int Position;

	public int Offset;

	public EncoderCore Encoder;

	public CompressionContext(int inputSize, InputStreamSource source, EncoderOptions options, int flags)
	{
		this.Input = new byte[inputSize];
		// Adds ten bytes for each started 32768-byte block, e.g. 65536 gives 65536 + 3 * 10 =
		// 65566.
		int outputSize = inputSize + (inputSize / 32768 + 1) * 5 * 2;
		this.Output = new byte[outputSize];
		this.Encoder = new EncoderCore();
		this.Encoder.Initialize(source, false);
		this.Encoder.OutputBuffer = this.Output;
		this.Encoder.InputBuffer = this.Input;
		this.Flags = flags;
	}
}
