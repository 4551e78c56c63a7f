/*
 * Applies and removes a predictor on image rows around the byte reads and writes of the base rule.
 * Attach swaps in the predictor tracker and resets the mode. AllowsWhitespace (decode) or
 * AllowsTrailing (encode) then validates the directory, computes stride and rowSize, and picks one
 * transform. The CheckBytes overrides either forward straight to the base or run that transform
 * through ApplyTransform, after a read or before a write. Detach puts the saved tracker back.
 */
using System;

internal class ZipStreamBase : ValidationRuleBase
{
	/// <summary>
	/// Accumulate kinds undo a predictor after reading, and Difference kinds apply it before
	/// writing. The Swab kinds also reverse the byte order of each 16- or 32-bit sample first.
	/// </summary>
	private enum TransformKind
	{
		None,
		HorizontalAccumulate8,
		HorizontalAccumulate16,
		HorizontalAccumulate32,
		SwabHorizontalAccumulate16,
		SwabHorizontalAccumulate32,
		HorizontalDifference8,
		HorizontalDifference16,
		HorizontalDifference32,
		FloatingPointAccumulate,
		FloatingPointDifference
	}

	/// <summary>
	/// Bit tested in Context.Header by masking. When it is set, decode setup picks swapping
	/// transforms and sets Context.Mode to NoPostDecode.
	/// </summary>
	private const HeaderInfo ByteSwappedFlag = (HeaderInfo)128;

	private const BufferedStreamReader.ReadMode NoPostDecode = (BufferedStreamReader.ReadMode)0;

	/// <summary>
	/// Set through SetMode after Attach, since Attach resets it to NONE; it decides which transform
	/// the setup methods choose.
	/// </summary>
	private PredictorMode predictorMode;

	/// <summary>
	/// Distance in samples between a value and the one it is predicted from; IsWholeRow refuses to
	/// transform while it is not positive.
	/// </summary>
	private int stride;

	/// <summary>
	/// Byte length of one row, which the chunk paths use to split a buffer into rows; set by
	/// ValidateSetup.
	/// </summary>
	private int rowSize;

	/// <summary>
	/// Tracker that was on Context before Attach, restored by Detach.
	/// </summary>
	private StreamReader2 savedTracker;

	private StreamReader2 predictorTracker;

	private StreamReader2 outputSink;

	/// <summary>
	/// True when no predictor applies, so reads pass straight to the base untransformed;
	/// bypassEncode plays the same role for writes.
	/// </summary>
	private bool bypassDecode;

	private bool bypassEncode;

	private TransformKind transform;

	public ZipStreamBase(BufferedStreamReader reader, CompressionKind kind, string name)
		: base(reader, kind, name)
	{
		// Created once and reused, so each Attach installs the same tracker instance.
		predictorTracker = new PredictorRule();
	}

	/// <summary>
	/// Single field description for the PREDICTOR option, handed to the context on every Attach.
	/// </summary>
	private static readonly SourceToken[] fieldInfos = new SourceToken[1]
	{
		new SourceToken(CompressionOptions.PREDICTOR, 1, 1, CompressionType.SHORT, 66, false, false, EmbeddedStrings.GetString(-1352095726))
	};

	/// <summary>
	/// Must run before either setup method, because it resets predictorMode to NONE and transform
	/// to None, discarding any earlier SetMode. Pairs with Detach for the tracker swap.
	/// </summary>
	public void Attach(StreamReader2 sink)
	{
		Context.u(fieldInfos, fieldInfos.Length);
		outputSink = sink;
		savedTracker = Context.Tracker;
		Context.Tracker = predictorTracker;
		predictorMode = PredictorMode.NONE;
		transform = TransformKind.None;
	}

	/// <summary>
	/// Restores the tracker saved by Attach; without a prior Attach the saved field is still null.
	/// </summary>
	public void Detach()
	{
		Context.Tracker = savedTracker;
	}

	/// <summary>
	/// Decode setup fails if the base setup or ValidateSetup fails. Otherwise it picks an
	/// accumulate transform for HORIZONTAL or FLOATINGPOINT, and leaves reads in bypass for NONE.
	/// </summary>
	public override bool AllowsWhitespace()
	{
		if (!CanStartHorizontal())
		{
			return false;
		}
		if (!ValidateSetup())
		{
			return false;
		}
		// Bypass is the default and is cleared only when a predictor transform is chosen.
		bypassDecode = true;
		if (predictorMode == PredictorMode.HORIZONTAL)
		{
			switch (Context.Entries.SamplesPerPixel)
			{
			case 8:
				transform = TransformKind.HorizontalAccumulate8;
				break;
			case 16:
				transform = TransformKind.HorizontalAccumulate16;
				break;
			case 32:
				transform = TransformKind.HorizontalAccumulate32;
				break;
			}
			bypassDecode = false;
			// Byte-swapped 16- and 32-bit data get swapping variants that fix byte order
			// themselves. 8-bit data has no byte order, so it keeps the plain transform and
			// Context.Mode is left alone.
			if ((Context.Header & ByteSwappedFlag) == ByteSwappedFlag)
			{
				if (transform == TransformKind.HorizontalAccumulate16)
				{
					transform = TransformKind.SwabHorizontalAccumulate16;
					Context.Mode = NoPostDecode;
				}
				else if (transform == TransformKind.HorizontalAccumulate32)
				{
					transform = TransformKind.SwabHorizontalAccumulate32;
					Context.Mode = NoPostDecode;
				}
			}
		}
		else if (predictorMode == PredictorMode.FLOATINGPOINT)
		{
			transform = TransformKind.FloatingPointAccumulate;
			bypassDecode = false;
			// The floating-point transform rebuilds each sample's byte order itself, so
			// byte-swapped input also sets NoPostDecode.
			if ((Context.Header & ByteSwappedFlag) == ByteSwappedFlag)
			{
				Context.Mode = NoPostDecode;
			}
		}
		return true;
	}

	/// <summary>
	/// The Continue and CanStart hooks call the base class directly. Subclasses can override them
	/// to change the underlying read, write or setup without re-entering this class's predictor
	/// overrides.
	/// </summary>
	public virtual bool CanStartHorizontal()
	{
		return base.AllowsWhitespace();
	}

	/// <summary>
	/// Row read that decodes through DecodeRow unless bypassed.
	/// </summary>
	public override bool CheckBytesNull(byte[] buffer, int offset, int count, short plane)
	{
		if (!bypassDecode)
		{
			return DecodeRow(buffer, offset, count, plane);
		}
		return ContinueHorizontal(buffer, offset, count, plane);
	}

	public virtual bool ContinueHorizontal(byte[] buffer, int offset, int count, short plane)
	{
		return base.CheckBytesNull(buffer, offset, count, plane);
	}

	/// <summary>
	/// While a predictor is active, both chunk read entry points go through DecodeChunk, which
	/// reads via ContinueVerticalChunk.
	/// </summary>
	public override bool CheckBytesEmpty(byte[] buffer, int offset, int count, short plane)
	{
		if (!bypassDecode)
		{
			return DecodeChunk(buffer, offset, count, plane);
		}
		return ContinueVertical(buffer, offset, count, plane);
	}

	public virtual bool ContinueVertical(byte[] buffer, int offset, int count, short plane)
	{
		return base.CheckBytesEmpty(buffer, offset, count, plane);
	}

	public override bool CheckBytesDuplicate(byte[] buffer, int offset, int count, short plane)
	{
		if (!bypassDecode)
		{
			return DecodeChunk(buffer, offset, count, plane);
		}
		return ContinueVerticalChunk(buffer, offset, count, plane);
	}

	public virtual bool ContinueVerticalChunk(byte[] buffer, int offset, int count, short plane)
	{
		return base.CheckBytesDuplicate(buffer, offset, count, plane);
	}

	public override bool AllowsTrailing()
	{
		return SetupEncode();
	}

	public virtual bool CanStartVertical()
	{
		return base.AllowsTrailing();
	}

	/// <summary>
	/// Row write: while a predictor is active, EncodeRow transforms the caller's buffer in place
	/// before passing it on.
	/// </summary>
	public override bool CheckBytesWhitespace(byte[] buffer, int offset, int count, short plane)
	{
		if (!bypassEncode)
		{
			return EncodeRow(buffer, offset, count, plane);
		}
		return ContinueFloatingForward(buffer, offset, count, plane);
	}

	public virtual bool ContinueFloatingForward(byte[] buffer, int offset, int count, short plane)
	{
		return base.CheckBytesWhitespace(buffer, offset, count, plane);
	}

	/// <summary>
	/// Both chunk write entry points use EncodeChunk, which passes its transformed copy on through
	/// ContinueFloatingChunk.
	/// </summary>
	public override bool CheckBytesTrailing(byte[] buffer, int offset, int count, short plane)
	{
		if (!bypassEncode)
		{
			return EncodeChunk(buffer, offset, count, plane);
		}
		return ContinueFloatingInverse(buffer, offset, count, plane);
	}

	public virtual bool ContinueFloatingInverse(byte[] buffer, int offset, int count, short plane)
	{
		return base.CheckBytesTrailing(buffer, offset, count, plane);
	}

	public override bool CheckBytesLeading(byte[] buffer, int offset, int count, short plane)
	{
		if (!bypassEncode)
		{
			return EncodeChunk(buffer, offset, count, plane);
		}
		return ContinueFloatingChunk(buffer, offset, count, plane);
	}

	public virtual bool ContinueFloatingChunk(byte[] buffer, int offset, int count, short plane)
	{
		return base.CheckBytesLeading(buffer, offset, count, plane);
	}

	/// <summary>
	/// Picks a difference transform for HORIZONTAL or FLOATINGPOINT after the same checks as decode
	/// setup. Unlike decode, it never tests the byte-swapped flag or changes Context.Mode.
	/// </summary>
	private bool SetupEncode()
	{
		if (!CanStartVertical())
		{
			return false;
		}
		if (!ValidateSetup())
		{
			return false;
		}
		bypassEncode = true;
		if (predictorMode == PredictorMode.HORIZONTAL)
		{
			switch (Context.Entries.SamplesPerPixel)
			{
			case 8:
				transform = TransformKind.HorizontalDifference8;
				break;
			case 16:
				transform = TransformKind.HorizontalDifference16;
				break;
			case 32:
				transform = TransformKind.HorizontalDifference32;
				break;
			}
			bypassEncode = false;
		}
		else if (predictorMode == PredictorMode.FLOATINGPOINT)
		{
			transform = TransformKind.FloatingPointDifference;
			bypassEncode = false;
		}
		return true;
	}

	public PredictorMode GetMode()
	{
		return predictorMode;
	}

	public void SetMode(PredictorMode mode)
	{
		predictorMode = mode;
	}

	public StreamReader2 GetOutputSink()
	{
		return outputSink;
	}

	/// <summary>
	/// Runs the transform chosen at setup over one row; a None transform leaves the data untouched.
	/// </summary>
	private void ApplyTransform(byte[] data, int offset, int count)
	{
		// Out-of-range or partial input is skipped silently and left as it is. With stride 3 and
		// 16-bit samples (6-byte pixels), counts of 12 or 18 are transformed but 10 is not.
		if (count <= 0 || offset < 0 || offset > data.Length - count || !IsWholeRow(count))
		{
			return;
		}
		switch (transform)
		{
		case TransformKind.HorizontalAccumulate8:
			HorizontalAccumulate8(data, offset, count);
			break;
		case TransformKind.HorizontalAccumulate16:
			HorizontalAccumulate16(data, offset, count);
			break;
		case TransformKind.HorizontalAccumulate32:
			HorizontalAccumulate32(data, offset, count);
			break;
		case TransformKind.SwabHorizontalAccumulate16:
			SwabHorizontalAccumulate16(data, offset, count);
			break;
		case TransformKind.SwabHorizontalAccumulate32:
			SwabHorizontalAccumulate32(data, offset, count);
			break;
		case TransformKind.HorizontalDifference8:
			HorizontalDifference8(data, offset, count);
			break;
		case TransformKind.HorizontalDifference16:
			HorizontalDifference16(data, offset, count);
			break;
		case TransformKind.HorizontalDifference32:
			HorizontalDifference32(data, offset, count);
			break;
		case TransformKind.FloatingPointAccumulate:
			FloatingPointAccumulate(data, offset, count);
			break;
		case TransformKind.FloatingPointDifference:
			FloatingPointDifference(data, offset, count);
			break;
		}
	}

	/// <summary>
	/// SamplesPerPixel is divided by 8 to give bytes per sample, so values below 8 give 0 and the
	/// row is refused. Requiring a multiple of stride times sample bytes lets the transform loops
	/// stop exactly at the row end.
	/// </summary>
	private bool IsWholeRow(int count)
	{
		int sampleBytes = Context.Entries.SamplesPerPixel / 8;
		return stride > 0 && sampleBytes > 0 && count % (stride * sampleBytes) == 0;
	}

	/// <summary>
	/// Adds to each byte the byte stride positions earlier, working forward so each sum uses the
	/// already rebuilt value; the byte cast wraps modulo 256. With stride 3, [10,20,30,1,2,3]
	/// becomes [10,20,30,11,22,33].
	/// </summary>
	private void HorizontalAccumulate8(byte[] data, int offset, int count)
	{
		int position = offset;
		if (count <= stride)
		{
			return;
		}
		count -= stride;
		// Strides of 3 and 4 keep running sums in ints instead of rereading bytes. Storing only
		// the low 8 bits matches the modulo-256 result.
		if (stride == 3)
		{
			int first = data[position];
			int second = data[position + 1];
			int third = data[position + 2];
			do
			{
				count -= 3;
				position += 3;
				first += data[position];
				data[position] = (byte)first;
				second += data[position + 1];
				data[position + 1] = (byte)second;
				third += data[position + 2];
				data[position + 2] = (byte)third;
			}
			while (count > 0);
			return;
		}
		if (stride == 4)
		{
			int first = data[position];
			int second = data[position + 1];
			int third = data[position + 2];
			int fourth = data[position + 3];
			do
			{
				count -= 4;
				position += 4;
				first += data[position];
				data[position] = (byte)first;
				second += data[position + 1];
				data[position + 1] = (byte)second;
				third += data[position + 2];
				data[position + 2] = (byte)third;
				fourth += data[position + 3];
				data[position + 3] = (byte)fourth;
			}
			while (count > 0);
			return;
		}
		do
		{
			for (int i = stride; i > 0; i--)
			{
				data[position + stride] = (byte)(data[position + stride] + data[position]);
				position++;
			}
			count -= stride;
		}
		while (count > 0);
	}

	/// <summary>
	/// Views the row as 16-bit samples and accumulates with the same forward rule, then writes
	/// every sample back into the byte buffer. Rows of one pixel or less are written back without
	/// accumulation.
	/// </summary>
	private void HorizontalAccumulate16(byte[] data, int offset, int count)
	{
		short[] samples = BufferedStreamReader.ToInt16Array(data, offset, count);
		int position = 0;
		int remaining = count / 2;
		if (remaining > stride)
		{
			remaining -= stride;
			do
			{
				for (int i = stride; i > 0; i--)
				{
					samples[position + stride] += samples[position];
					position++;
				}
				remaining -= stride;
			}
			while (remaining > 0);
		}
		BufferedStreamReader.CopyToBytes16(samples, 0, count / 2, data, offset);
	}

	/// <summary>
	/// Same as the 16-bit version, but over count/4 samples of 32 bits.
	/// </summary>
	private void HorizontalAccumulate32(byte[] data, int offset, int count)
	{
		int[] samples = BufferedStreamReader.ToInt32Array(data, offset, count);
		int position = 0;
		int remaining = count / 4;
		if (remaining > stride)
		{
			remaining -= stride;
			do
			{
				for (int i = stride; i > 0; i--)
				{
					samples[position + stride] += samples[position];
					position++;
				}
				remaining -= stride;
			}
			while (remaining > 0);
		}
		BufferedStreamReader.CopyToBytes32(samples, 0, count / 4, data, offset);
	}

	/// <summary>
	/// Reverses the byte order of all count/2 samples before accumulating, so the sums are taken on
	/// native-order values.
	/// </summary>
	private void SwabHorizontalAccumulate16(byte[] data, int offset, int count)
	{
		short[] samples = BufferedStreamReader.ToInt16Array(data, offset, count);
		int position = 0;
		int remaining = count / 2;
		if (remaining > stride)
		{
			BufferedStreamReader.SwapInt16s(samples, remaining);
			remaining -= stride;
			do
			{
				for (int i = stride; i > 0; i--)
				{
					samples[position + stride] += samples[position];
					position++;
				}
				remaining -= stride;
			}
			while (remaining > 0);
		}
		BufferedStreamReader.CopyToBytes16(samples, 0, count / 2, data, offset);
	}

	private void SwabHorizontalAccumulate32(byte[] data, int offset, int count)
	{
		int[] samples = BufferedStreamReader.ToInt32Array(data, offset, count);
		int position = 0;
		int remaining = count / 4;
		if (remaining > stride)
		{
			BufferedStreamReader.SwapInt32s(samples, remaining);
			remaining -= stride;
			do
			{
				for (int i = stride; i > 0; i--)
				{
					samples[position + stride] += samples[position];
					position++;
				}
				remaining -= stride;
			}
			while (remaining > 0);
		}
		BufferedStreamReader.CopyToBytes32(samples, 0, count / 4, data, offset);
	}

	/// <summary>
	/// Encoding inverse of HorizontalAccumulate8: each byte after the first pixel becomes its
	/// difference from the byte stride earlier. The unrolled paths keep the original predecessors
	/// in locals, because the predecessor byte has already been overwritten. With stride 3,
	/// [10,20,30,11,22,33] becomes [10,20,30,1,2,3].
	/// </summary>
	private void HorizontalDifference8(byte[] data, int offset, int count)
	{
		if (count <= stride)
		{
			return;
		}
		count -= stride;
		int position = offset;
		if (stride == 3)
		{
			int first = data[position];
			int second = data[position + 1];
			int third = data[position + 2];
			do
			{
				int current = data[position + 3];
				data[position + 3] = (byte)(current - first);
				first = current;
				current = data[position + 4];
				data[position + 4] = (byte)(current - second);
				second = current;
				current = data[position + 5];
				data[position + 5] = (byte)(current - third);
				third = current;
				position += 3;
				count -= 3;
			}
			while (count > 0);
			return;
		}
		if (stride == 4)
		{
			int first = data[position];
			int second = data[position + 1];
			int third = data[position + 2];
			int fourth = data[position + 3];
			do
			{
				int current = data[position + 4];
				data[position + 4] = (byte)(current - first);
				first = current;
				current = data[position + 5];
				data[position + 5] = (byte)(current - second);
				second = current;
				current = data[position + 6];
				data[position + 6] = (byte)(current - third);
				third = current;
				current = data[position + 7];
				data[position + 7] = (byte)(current - fourth);
				fourth = current;
				position += 4;
				count -= 4;
			}
			while (count > 0);
			return;
		}
		// The general path starts at the byte stride before the last and walks backward, so each
		// predecessor is still an original value when it is subtracted.
		position += count - 1;
		do
		{
			for (int i = stride; i > 0; i--)
			{
				data[position + stride] -= data[position];
				position--;
			}
			count -= stride;
		}
		while (count > 0);
	}

	/// <summary>
	/// Same backward differencing over 16-bit samples; position starts at remaining - 1, so
	/// position + stride is the last sample.
	/// </summary>
	private void HorizontalDifference16(byte[] data, int offset, int count)
	{
		short[] samples = BufferedStreamReader.ToInt16Array(data, offset, count);
		int position = 0;
		int remaining = count / 2;
		if (remaining > stride)
		{
			remaining -= stride;
			position += remaining - 1;
			do
			{
				for (int i = stride; i > 0; i--)
				{
					samples[position + stride] -= samples[position];
					position--;
				}
				remaining -= stride;
			}
			while (remaining > 0);
		}
		BufferedStreamReader.CopyToBytes16(samples, 0, count / 2, data, offset);
	}

	private void HorizontalDifference32(byte[] data, int offset, int count)
	{
		int[] samples = BufferedStreamReader.ToInt32Array(data, offset, count);
		int position = 0;
		int remaining = count / 4;
		if (remaining > stride)
		{
			remaining -= stride;
			position += remaining - 1;
			do
			{
				for (int i = stride; i > 0; i--)
				{
					samples[position + stride] -= samples[position];
					position--;
				}
				remaining -= stride;
			}
			while (remaining > 0);
		}
		BufferedStreamReader.CopyToBytes32(samples, 0, count / 4, data, offset);
	}

	/// <summary>
	/// Decodes floating-point data. It first undoes byte-wise differencing across the whole row in
	/// steps of stride bytes, then reassembles samples from byte planes.
	/// </summary>
	private void FloatingPointAccumulate(byte[] data, int offset, int count)
	{
		int bytesPerSample = Context.Entries.SamplesPerPixel / 8;
		int sampleCount = count / bytesPerSample;
		int remaining = count;
		int position = offset;
		while (remaining > stride)
		{
			for (int i = stride; i > 0; i--)
			{
				data[position + stride] += data[position];
				position++;
			}
			remaining -= stride;
		}
		// The row now holds byte planes of sampleCount bytes each, and output byte b of a sample
		// comes from plane bytesPerSample - b - 1. With two 4-byte samples, sample 0 is built from
		// bytes 6, 4, 2 and 0. The copy keeps bytes that are still to be read from being
		// overwritten.
		byte[] copy = new byte[count];
		Array.Copy(data, offset, copy, 0, count);
		for (int sample = 0; sample < sampleCount; sample++)
		{
			for (int b = 0; b < bytesPerSample; b++)
			{
				data[offset + bytesPerSample * sample + b] = copy[(bytesPerSample - b - 1) * sampleCount + sample];
			}
		}
	}

	/// <summary>
	/// Inverse of FloatingPointAccumulate: it splits samples into byte planes through a copy, then
	/// differences the bytes backward from the end in steps of stride.
	/// </summary>
	private void FloatingPointDifference(byte[] data, int offset, int count)
	{
		byte[] copy = new byte[count];
		Array.Copy(data, offset, copy, 0, count);
		int bytesPerSample = Context.Entries.SamplesPerPixel / 8;
		int sampleCount = count / bytesPerSample;
		for (int sample = 0; sample < sampleCount; sample++)
		{
			for (int b = 0; b < bytesPerSample; b++)
			{
				data[offset + (bytesPerSample - b - 1) * sampleCount + sample] = copy[bytesPerSample * sample + b];
			}
		}
		// Starting at the byte stride before the last keeps each subtraction against an original
		// byte.
		int position = offset + count - stride - 1;
		for (int remaining = count; remaining > stride; remaining -= stride)
		{
			for (int i = stride; i > 0; i--)
			{
				data[position + stride] -= data[position];
				position--;
			}
		}
	}

	/// <summary>
	/// Reads first and transforms only on success; a failed read returns false with no predictor
	/// applied.
	/// </summary>
	private bool DecodeRow(byte[] buffer, int offset, int count, short plane)
	{
		if (ContinueHorizontal(buffer, offset, count, plane))
		{
			ApplyTransform(buffer, offset, count);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A chunk must hold whole rows. With rowSize 600, a count of 1800 is transformed at offsets 0,
	/// 600 and 1200, while 1700 returns false after the read and leaves the data untransformed.
	/// </summary>
	private bool DecodeChunk(byte[] buffer, int offset, int count, short plane)
	{
		if (ContinueVerticalChunk(buffer, offset, count, plane))
		{
			if (rowSize <= 0 || count % rowSize != 0)
			{
				return false;
			}
			for (; count > 0; count -= rowSize, offset += rowSize)
			{
				ApplyTransform(buffer, offset, rowSize);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Transforms before writing and changes the caller's buffer in place, unlike EncodeChunk.
	/// </summary>
	private bool EncodeRow(byte[] buffer, int offset, int count, short plane)
	{
		ApplyTransform(buffer, offset, count);
		return ContinueFloatingForward(buffer, offset, count, plane);
	}

	/// <summary>
	/// Rejects partial rows before touching anything, then differences a private copy row by row,
	/// so the caller's buffer keeps its original samples. The copy is what gets written.
	/// </summary>
	private bool EncodeChunk(byte[] buffer, int offset, int count, short plane)
	{
		if (rowSize <= 0 || count % rowSize != 0)
		{
			return false;
		}
		byte[] workingCopy = new byte[count];
		Array.Copy(buffer, offset, workingCopy, 0, count);
		int remaining = count;
		while (remaining > 0)
		{
			ApplyTransform(workingCopy, count - remaining, rowSize);
			remaining -= rowSize;
			offset += rowSize;
		}
		return ContinueFloatingChunk(workingCopy, 0, count, plane);
	}

	/// <summary>
	/// Checks the predictor against the directory and reports unsupported cases through
	/// BufferedStreamReader.Z with the offending value. It then sets stride and rowSize.
	/// </summary>
	private bool ValidateSetup()
	{
		ImageDirectory directory = Context.Entries;
		switch (predictorMode)
		{
		// NONE returns before stride and rowSize are computed, so they keep earlier values; the
		// bypass flags keep them unused in that case.
		case PredictorMode.NONE:
			return true;
		case PredictorMode.HORIZONTAL:
			if (directory.SamplesPerPixel != 8 && directory.SamplesPerPixel != 16 && directory.SamplesPerPixel != 32)
			{
				BufferedStreamReader.Z(Context, Context.Tag, EmbeddedStrings.GetString(-1352095742), EmbeddedStrings.GetString(-1352095697), new object[] { directory.SamplesPerPixel });
				return false;
			}
			break;
		case PredictorMode.FLOATINGPOINT:
			if (directory.DataType != DataKind.IEEEFP)
			{
				BufferedStreamReader.Z(Context, Context.Tag, EmbeddedStrings.GetString(-1352095742), EmbeddedStrings.GetString(-1352095648), new object[] { directory.DataType });
				return false;
			}
			break;
		default:
			BufferedStreamReader.Z(Context, Context.Tag, EmbeddedStrings.GetString(-1352095742), EmbeddedStrings.GetString(-1352095524), new object[] { predictorMode });
			return false;
		}
		// Stride is 1 unless SampleFormat equals PlanarConfiguration.CONTIG, in which case it is
		// taken from PlanarConfig.
		stride = ((directory.SampleFormat != PlanarConfiguration.CONTIG) ? 1 : directory.PlanarConfig);
		rowSize = (Context.lok() ? Context.M() : Context.lnk());
		// A non-positive stride or row size fails setup without a report.
		if (stride <= 0 || rowSize <= 0)
		{
			return false;
		}
		return true;
	}
}
