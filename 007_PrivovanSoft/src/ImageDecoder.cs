/*
 * Turns an image resource into a ByteChunk of pixels. The private constructor reads the whole
 * decoded stream and works out size, bits per component, component count, decode ranges and color
 * space, padding the sample data to the expected length. GetSample extracts raw packed samples and
 * GetComponent maps them through the decode range. Decode picks one output path: a soft mask gives
 * per-pixel alpha, a mask gives color-key or stencil transparency, the ImageMask flag paints the
 * current fill color, and otherwise the image becomes RGBA, or one byte per pixel for gray spaces.
 * Masks are decoded with a second instance of this class.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class ImageDecoder
{
	private readonly ImageResource image;

	/// <summary>
	/// Entire decoded stream, padded with zeros to rowStride × height when shorter.
	/// </summary>
	private readonly byte[] data;

	private readonly int bitsPerComponent;

	private readonly int componentCount;

	/// <summary>
	/// Bytes per row, with the bit count rounded up to whole bytes.
	/// </summary>
	private readonly int rowStride;

	private readonly int width;

	private readonly int height;

	/// <summary>
	/// Largest raw sample value, 2^bitsPerComponent − 1, e.g. 255 for 8 bits.
	/// </summary>
	private readonly int maxSample;

	/// <summary>
	/// Low/high output pair per component, at entries 2c and 2c+1.
	/// </summary>
	private readonly double[] decode;

	private readonly TypedValue colorSpace;

	private ImageDecoder(ImageResource resource)
	{
		image = resource;
		using (Stream stream = ElementExtensions2.AsYhElement((DeferredBase)resource).GetStream().Open(StreamMode.Decoded, StreamAccess.Read))
		{
			byte[] buffer = new byte[stream.Length];
			stream.Read(buffer, 0, buffer.Length);
			data = buffer;
		}
		width = resource.GetWidth();
		height = resource.GetHeight();
		// Zero sizes pass this check; only negatives are rejected.
		if (width < 0 || height < 0)
		{
			throw new InvalidDataException();
		}
		if (resource.IsImageMask())
		{
			// Image masks always carry one 1-bit component, with a default decode range of 0 to 1.
			bitsPerComponent = (componentCount = 1);
			decode = resource.GetDecode() ?? new double[2] { 0.0, 1.0 };
			colorSpace = TypedValue.GetRoot();
		}
		else if (System.Linq.Enumerable.Any((System.Collections.Generic.IEnumerable<FilterBase2>)ElementExtensions2.AsYhElement((DeferredBase)resource).GetStream().Filters(), filter => filter.GetFilterType() == FilterType.Jpx))
		{
			if (resource.GetColorSpace() == null)
			{
				// Without a color space, the component count is inferred from decoded bytes per
				// pixel. For example, 400 bytes for a 10×10 image gives 4, which selects the Pair
				// space; any other count selects Scalar.
				componentCount = data.Length / height / width;
				colorSpace = ((componentCount != 4) ? TypedValue.Scalar() : TypedValue.Pair());
			}
			else
			{
				colorSpace = resource.GetColorSpace();
				componentCount = colorSpace.GetComponentCount();
			}
			bitsPerComponent = DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement((DeferredBase)resource), Symbol.BitsPerComponent, IntegerValue.Create(8)).GetEmpty();
			decode = resource.GetDecode() ?? colorSpace.GetDefault();
		}
		else
		{
			bitsPerComponent = DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement((DeferredBase)resource), Symbol.BitsPerComponent, IntegerValue.Create(8)).GetEmpty();
			colorSpace = resource.GetColorSpace();
			componentCount = colorSpace.GetComponentCount();
			// When the resource has no Decode entry, the color space's default is used, or 0..1 if
			// there is no color space.
			decode = resource.GetDecode() ?? ((colorSpace != null) ? colorSpace.GetDefault() : new double[2] { 0.0, 1.0 });
		}
		if (bitsPerComponent <= 0 || componentCount < 0)
		{
			throw new InvalidDataException();
		}
		// Every component needs a low/high pair, so decode must hold at least 2 × componentCount
		// values.
		if (decode != null && decode.Length < componentCount * 2)
		{
			throw new InvalidDataException();
		}
		// Rounds bits up to whole bytes: width 10, 1 bit and 3 components is 30 bits, and (30 + 7)
		// / 8 = 4 bytes. checked makes an overflow throw OverflowException instead of producing a
		// wrapped size.
		rowStride = checked((int)(((long)width * bitsPerComponent * componentCount + 7) / 8));
		maxSample = (1 << bitsPerComponent) - 1;
		int requiredLength = checked(rowStride * height);
		if (data.Length < requiredLength)
		{
			// Array.Resize zero-fills the new tail, so a truncated stream reads as zero samples
			// instead of indexing past the end.
			Array.Resize(ref data, requiredLength);
		}
	}

	/// <summary>
	/// Converts column to a count of component slots (bytes for 16-bit) and adds the component,
	/// then extracts the packed bits most-significant first. For 4 bits with 3 components, column 1
	/// and component 1 give bit offset 16, byte 2 and shift 4, which is the high nibble. 16-bit
	/// samples are read big-endian from two bytes, and bit depths other than 1, 2, 4, 8 and 16
	/// yield 0.
	/// </summary>
	private int GetSample(int column, int row, int component)
	{
		column *= componentCount * ((bitsPerComponent == 16) ? 2 : 1);
		row *= rowStride;
		int bitOffset;
		switch (bitsPerComponent)
		{
		case 8:
			return data[row + column + component];
		case 4:
			bitOffset = (column + component) * 4;
			return (data[row + bitOffset / 8] >> 4 - bitOffset % 8) & 0xF;
		case 2:
			bitOffset = (column + component) * 2;
			return (data[row + bitOffset / 8] >> 6 - bitOffset % 8) & 3;
		case 1:
		{
			bitOffset = column + component;
			return (data[row + bitOffset / 8] >> 7 - bitOffset % 8) & 1;
		}
		case 16:
			return (data[row + column + component * 2] << 8) + data[row + column + component * 2 + 1];
		default:
			return 0;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private double GetComponent(int column, int row, int component)
	{
		return PathElement.Interpolate((double)this.GetSample(column, row, component), 0.0, (double)maxSample, this.decode[component * 2], this.decode[component * 2 + 1]);
	}

	/// <summary>
	/// Output takes the larger of the image and mask sizes. Each output pixel samples the mask for
	/// alpha and the image for color, remapping coordinates through PathElement.Interpolate only
	/// when that source's size differs. Alpha is the mask's decoded component 0 times 255, and
	/// pixels whose color conversion fails stay all zero.
	/// </summary>
	private ByteChunk ApplySoftMask(ImageResource mask)
	{
		int column;
		int row;
		int component;
		ImageDecoder maskDecoder = new ImageDecoder(mask);
		mask.Prepare();
		int outputWidth = Math.Max(width, mask.GetWidth());
		int outputHeight = Math.Max(height, mask.GetHeight());
		byte[] pixels = new byte[checked(outputHeight * outputWidth * 4)];
		double[] components = new double[componentCount];
		for (row = 0; row < outputHeight; row++)
		{
			for (column = 0; column < outputWidth; column++)
			{
				double alpha;
				if (outputWidth == maskDecoder.width && outputHeight == maskDecoder.height)
				{
					alpha = maskDecoder.GetComponent(column, row, 0);
				}
				else
				{
					int maskColumn = (int)PathElement.Interpolate((double)column, 0.0, (double)outputWidth, 0.0, (double)maskDecoder.width);
					int maskRow = (int)PathElement.Interpolate((double)row, 0.0, (double)outputHeight, 0.0, (double)maskDecoder.height);
					alpha = maskDecoder.GetComponent(maskColumn, maskRow, 0);
				}
				int sourceColumn;
				int sourceRow;
				if (outputWidth == width && outputHeight == height)
				{
					sourceColumn = column;
					sourceRow = row;
				}
				else
				{
					sourceColumn = (int)PathElement.Interpolate((double)column, 0.0, (double)outputWidth, 0.0, (double)width);
					sourceRow = (int)PathElement.Interpolate((double)row, 0.0, (double)outputHeight, 0.0, (double)height);
				}
				for (component = 0; component < componentCount; component++)
				{
					components[component] = GetComponent(sourceColumn, sourceRow, component);
				}
				double red;
				double green;
				double blue;
				if (colorSpace.TryGetValues(components, out red, out green, out blue))
				{
					int offset = row * outputWidth * 4 + column * 4;
					pixels[offset] = (byte)(red * 255.0);
					pixels[offset + 1] = (byte)(green * 255.0);
					pixels[offset + 2] = (byte)(blue * 255.0);
					pixels[offset + 3] = (byte)(alpha * 255.0);
				}
			}
		}
		return new ByteChunk(pixels, outputWidth, outputHeight, true, false, default(FilterType?));
	}

	private ByteChunk ApplyMask(ImageResource mask)
	{
		int column;
		int row;
		int component;
		int offset;
		double[] components = new double[componentCount];
		bool masked;
		// A mask that resolves to a node list is treated as color-key ranges of integers, two per
		// component; otherwise it is decoded as a stencil image.
		NodeList2 ranges = ElementExtensions2.AsQhElement((DeferredBase)mask);
		if (ranges != null)
		{
			byte[] pixels = new byte[checked(height * width * 4)];
			int[] limits = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select((System.Collections.Generic.IEnumerable<VisitableNode>)ranges, node => ((IntegerValue)node).GetEmpty()));
			if (limits.Length < componentCount * 2)
			{
				throw new InvalidDataException();
			}
			for (row = 0; row < height; row++)
			{
				for (column = 0; column < width; column++)
				{
					masked = true;
					// Compares raw samples, not decoded values. A pixel is hidden only when every
					// component lies inside its inclusive range, e.g. limits [0, 10] hide a gray
					// sample of 7 but not 11. Hidden pixels are skipped and stay as transparent
					// zeros.
					for (component = 0; masked && component < componentCount; component++)
					{
						int sample = GetSample(column, row, component);
						masked = sample >= limits[component * 2] && sample <= limits[component * 2 + 1];
					}
					if (masked)
					{
						continue;
					}
					for (component = 0; component < componentCount; component++)
					{
						components[component] = GetComponent(column, row, component);
					}
					double red;
					double green;
					double blue;
					if (this.colorSpace.TryGetValues(components, out red, out green, out blue))
					{
						offset = row * width * 4 + column * 4;
						pixels[offset] = (byte)(red * 255.0);
						pixels[offset + 1] = (byte)(green * 255.0);
						pixels[offset + 2] = (byte)(blue * 255.0);
						pixels[offset + 3] = byte.MaxValue;
					}
				}
			}
			return new ByteChunk(pixels, width, height, true, false, default(FilterType?));
		}
		// Stencil branch: the output takes the larger size, and any nonzero decoded mask value
		// leaves that pixel transparent.
		ImageDecoder maskDecoder = new ImageDecoder(mask);
		int maskWidth = mask.GetWidth();
		int maskHeight = mask.GetHeight();
		int outputWidth = Math.Max(width, maskWidth);
		int outputHeight = Math.Max(height, maskHeight);
		byte[] output = new byte[checked(outputHeight * outputWidth * 4)];
		for (row = 0; row < outputHeight; row++)
		{
			for (column = 0; column < outputWidth; column++)
			{
				if (maskDecoder.GetComponent((int)PathElement.Interpolate((double)column, 0.0, (double)outputWidth, 0.0, (double)maskWidth), (int)PathElement.Interpolate((double)row, 0.0, (double)outputHeight, 0.0, (double)maskHeight), 0) != 0.0)
				{
					continue;
				}
				for (component = 0; component < componentCount; component++)
				{
					components[component] = GetComponent((int)PathElement.Interpolate((double)column, 0.0, (double)outputWidth, 0.0, (double)width), (int)PathElement.Interpolate((double)row, 0.0, (double)outputHeight, 0.0, (double)height), component);
				}
				double red;
				double green;
				double blue;
				if (this.colorSpace.TryGetValues(components, out red, out green, out blue))
				{
					offset = row * outputWidth * 4 + column * 4;
					output[offset] = (byte)(red * 255.0);
					output[offset + 1] = (byte)(green * 255.0);
					output[offset + 2] = (byte)(blue * 255.0);
					output[offset + 3] = byte.MaxValue;
				}
			}
		}
		return new ByteChunk(output, outputWidth, outputHeight, true, false, default(FilterType?));
	}

	/// <summary>
	/// Paints the fill color, fully opaque, where the decoded sample is 0 and writes transparent
	/// white elsewhere. If the color cannot be converted to RGB, black is used.
	/// </summary>
	private ByteChunk DecodeStencil(ColorValue color)
	{
		byte[] pixels;
		int row;
		int column;
		int offset;
		byte red = 0;
		byte green = 0;
		byte blue = 0;
		if (color.TryGetRgb(out var redValue, out var greenValue, out var blueValue))
		{
			red = (byte)(redValue * 255.0);
			green = (byte)(greenValue * 255.0);
			blue = (byte)(blueValue * 255.0);
		}
		pixels = new byte[checked(height * this.width * 4)];
		for (row = 0; row < height; row++)
		{
			for (column = 0; column < this.width; column++)
			{
				offset = row * this.width * 4 + column * 4;
				if (GetComponent(column, row, 0) == 0.0)
				{
					pixels[offset] = red;
					pixels[offset + 1] = green;
					pixels[offset + 2] = blue;
					pixels[offset + 3] = byte.MaxValue;
				}
				else
				{
					pixels[offset] = byte.MaxValue;
					pixels[offset + 1] = byte.MaxValue;
					pixels[offset + 2] = byte.MaxValue;
					pixels[offset + 3] = 0;
				}
			}
		}
		return new ByteChunk(pixels, this.width, height, true, false, default(FilterType?));
	}

	private ByteChunk DecodeImage()
	{
		int row;
		int column;
		int component;
		int offset;
		ByteChunk result;
		// Only the first filter's type is carried into the result; it is null when the stream has
		// no filters.
		FilterType? filterType = System.Linq.Enumerable.FirstOrDefault((System.Collections.Generic.IEnumerable<FilterBase2>)ElementExtensions2.AsYhElement((DeferredBase)image).GetStream().Filters())?.GetFilterType();
		SampledLookupFunction lookup = this.colorSpace as SampledLookupFunction;
		// For an indexed space the gray test uses its base space, while the conversion below still
		// goes through the indexed space itself.
		TypedValue baseSpace = (lookup != null) ? lookup.GetRoot() : this.colorSpace;
		if (baseSpace.GetKind() == ColorSpaceKind2.DeviceGray || baseSpace.GetKind() == ColorSpaceKind2.CalGray)
		{
			// Gray output is one byte per pixel instead of four.
			byte[] grayPixels = new byte[checked(height * width)];
			double[] gray = new double[1];
			for (row = 0; row < height; row++)
			{
				for (column = 0; column < width; column++)
				{
					gray[0] = GetComponent(column, row, 0);
					double level;
					double unusedGreen;
					double unusedBlue;
					if (this.colorSpace.TryGetValues(gray, out level, out unusedGreen, out unusedBlue))
					{
						grayPixels[row * width + column] = (byte)(level * 255.0);
					}
				}
			}
			result = new ByteChunk(grayPixels, width, height, false, true, filterType);
		}
		else
		{
			byte[] pixels = new byte[checked(height * width * 4)];
			double[] components = new double[componentCount];
			for (row = 0; row < height; row++)
			{
				for (column = 0; column < width; column++)
				{
					offset = row * width * 4 + column * 4;
					for (component = 0; component < componentCount; component++)
					{
						components[component] = GetComponent(column, row, component);
					}
					double red;
					double green;
					double blue;
					if (this.colorSpace.TryGetValues(components, out red, out green, out blue))
					{
						pixels[offset] = (byte)(red * 255.0);
						pixels[offset + 1] = (byte)(green * 255.0);
						pixels[offset + 2] = (byte)(blue * 255.0);
						pixels[offset + 3] = byte.MaxValue;
					}
				}
			}
			result = new ByteChunk(pixels, width, height, false, false, filterType);
		}
		return result;
	}

	/// <summary>
	/// Checks in a fixed order: a soft mask wins over a mask, which wins over the ImageMask flag.
	/// The constructor runs first, so invalid image data throws before any mask is examined.
	/// </summary>
	public static ByteChunk Decode(ImagePage page)
	{
		ImageResource resource = page.Key();
		ImageDecoder decoder = new ImageDecoder(resource);
		ImageResource softMask = resource.GetSoftMask();
		if (softMask != null)
		{
			return decoder.ApplySoftMask(softMask);
		}
		ImageResource mask = resource.GetMask();
		if (mask != null)
		{
			return decoder.ApplyMask(mask);
		}
		if (DictionaryChain.GetValueOrDefault<BooleanValue>(ElementExtensions2.AsYhElement((DeferredBase)resource), Symbol.ImageMask, BooleanValue.GetEmpty()).Value())
		{
			return decoder.DecodeStencil(page.GetStyleAccessor().Current().GetFillColor());
		}
		return decoder.DecodeImage();
	}
}
