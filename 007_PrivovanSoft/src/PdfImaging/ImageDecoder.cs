/*
 * Turns a sampled image, described by a dictionary and its filtered sample bytes, into a
 * System.Drawing.Image. The constructor reads size, bit depth, colour space and decode ranges,
 * computes the row stride and largest sample value, and obtains the sample bytes; ToImage then
 * chooses one output path. Mask entries yield 8-bit RGBA with per-pixel alpha, an image mask
 * paints a fill colour from the caller's state, some colour spaces pass samples straight to the
 * writer, and the rest are converted pixel by pixel to 8-bit RGB. GetSample unpacks one raw
 * component, GetColor maps components to a Color, and CreateImage encodes the buffer.
 */
using hv1WvbNjme1hHe963tv;

namespace PdfImaging
{
	/// <summary>
	/// All fields are assigned in the constructor; ToImage builds new buffers on each call.
	/// </summary>
	internal class ImageDecoder
	{
		/// <summary>
		/// Kept so ToImage can look up the mask entries of the same dictionary later.
		/// </summary>
		private LegmO5wSoaGOlRZhueQ.atedjWwIWjxQGV0EABg imageDictionary;

		private int width;

		private int height;

		private int bitsPerComponent;

		private int componentCount;

		/// <summary>
		/// Largest raw sample, 2^bitsPerComponent - 1 unless the colour space supplies it; alpha
		/// scaling divides by it.
		/// </summary>
		private int maxValue;

		/// <summary>
		/// Bytes per row; rows start on a byte boundary, so trailing bits of a row are padding.
		/// </summary>
		private int rowStride;

		private yYXLpqppiy6VN9Scar7.tu colorSpace;

		private byte[] sampleData;

		/// <summary>
		/// Per-component pair read as decode[component, 0] and decode[component, 1].
		/// </summary>
		private float[,] decode;

		private bool isImageMask;

		/// <summary>
		/// When a soft-mask decoder has this set, ToImage reads the mask at unscaled pixel
		/// positions.
		/// </summary>
		protected float[] matte;

		/// <summary>
		/// Stays true unless the dictionary supplies a decode array; only default decode lets
		/// samples go to the writer unchanged.
		/// </summary>
		private bool defaultDecode = true;

		/// <remarks>
		/// Constructor.
		/// </remarks>
		/// <param name="dictionary">
		/// a dictionary object
		/// </param>
		/// <param name="samples">the stream, where filtered samples are stored.
		/// The samples should be in the correct order
		/// </param>
		protected internal ImageDecoder(LegmO5wSoaGOlRZhueQ.atedjWwIWjxQGV0EABg dictionary, byte[] samples)
		{
			imageDictionary = dictionary;
			width = dictionary.J7Wd0dwwP(OnUyeQNPXB69jfVXEGb.beIaKeNHPGnaGlR3pIE.EIZSi6iQJn).DgiCFtpsV();
			height = dictionary.J7Wd0dwwP(OnUyeQNPXB69jfVXEGb.beIaKeNHPGnaGlR3pIE.WdkpFew5wn).DgiCFtpsV();
			sWfTN1RAADsYcVJgUEq.UK9uo9R0a2ebI3YwQmH imageMask = dictionary.clo(OnUyeQNPXB69jfVXEGb.beIaKeNHPGnaGlR3pIE.TULp2Jx2KD);
			// An image mask is forced to one 1-bit component and gets no colour space, which
			// routes ToImage to the fill-colour path.
			if (imageMask != null && imageMask.vDKVuvXyA())
			{
				bitsPerComponent = componentCount = 1;
				isImageMask = true;
			}
			else
			{
				bitsPerComponent = dictionary.J7Wd0dwwP(OnUyeQNPXB69jfVXEGb.beIaKeNHPGnaGlR3pIE.KEk8TLwKo).DgiCFtpsV();
				colorSpace = yYXLpqppiy6VN9Scar7.tu.fcBCnqO6J(dictionary.vfQulPOvs1(OnUyeQNPXB69jfVXEGb.beIaKeNHPGnaGlR3pIE.kUMVPdPnWS));
				componentCount = colorSpace.gZYrv1RCA();
			}
			s28ii4R3GRjJ2FgT6eG.fYKcZ6Rn0CC7hUbNP9l decodeArray = dictionary.ogDZG2buF(OnUyeQNPXB69jfVXEGb.beIaKeNHPGnaGlR3pIE.aHoCmXCTHG);
			// An explicit decode array holds two numbers per component read pairwise, so for three
			// components indices 0..5 give the pairs of components 0, 1 and 2.
			if (decodeArray != null)
			{
				defaultDecode = false;
				decode = new float[componentCount, 2];
				for (int i = 0; i < componentCount; i++)
				{
					decode[i, 0] = decodeArray.MPXSmkgrA(i * 2).X9aWOupMi();
					decode[i, 1] = decodeArray.MPXSmkgrA(i * 2 + 1).X9aWOupMi();
				}
			}
			else if (colorSpace != null)
			{
				decode = colorSpace.Ywg6aQK4M();
			}
			else if (isImageMask)
			{
				decode = new float[1, 2]
				{
					{
						0f,
						1f
					}
				};
			}
			// For this colour space type the largest sample comes from the colour space rather
			// than from the bit depth.
			if (colorSpace is T1F4uXbcneRdY4B60yH.ru)
			{
				maxValue = ((T1F4uXbcneRdY4B60yH.ru)colorSpace).gZYrv1RCA();
			}
			else
			{
				// 8 bits gives 255; 1 bit gives 1.
				maxValue = (1 << bitsPerComponent) - 1;
			}
			// Rounds bits per row up to whole bytes: width 10, 4 bits and 3 components give (120 +
			// 7) / 8 = 15.
			rowStride = (width * bitsPerComponent * componentCount + 7) / 8;
			s28ii4R3GRjJ2FgT6eG.fYKcZ6Rn0CC7hUbNP9l range = dictionary.ogDZG2buF(OnUyeQNPXB69jfVXEGb.beIaKeNHPGnaGlR3pIE.f5Nsqmn74K);
			if (range != null)
			{
				matte = new float[range.DcLuXuBtJ()];
				for (int j = 0; j < matte.Length; j++)
				{
					matte[j] = range.MPXSmkgrA(j).X9aWOupMi();
				}
			}
			sampleData = bG3Nw4N7UVP8pblNq1S.Xa1ijIN49QWbC7XAOJm.VlU79y7Cy(samples, dictionary);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="stream">a stream, to read the image arguments from
		/// </param>
		public ImageDecoder(CwBu7lNL0m4eVuxqS3P stream)
			: this((LegmO5wSoaGOlRZhueQ.atedjWwIWjxQGV0EABg)stream, bG3Nw4N7UVP8pblNq1S.Xa1ijIN49QWbC7XAOJm.lP7xrsHs3(stream))
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int Width()
		{
			return width;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int Height()
		{
			return height;
		}

		/// <summary>
		/// Writes a header with size, bit depth and colour type, an optional ICC profile and
		/// palette, then the rows, and loads the stream with Image.FromStream; the memory stream is
		/// left open.
		/// </summary>
		private System.Drawing.Image CreateImage(int imageWidth, int imageHeight, int bitDepth, int channels, int colorType, byte[] iccProfile, byte[] palette, byte[] data)
		{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
			yUwMSxNgeqRMuMVQOrw.AUdUh3NurwEjncJHhTj writer = new yUwMSxNgeqRMuMVQOrw.AUdUh3NurwEjncJHhTj(memoryStream);
			writer.vDKVuvXyA(imageWidth, imageHeight, bitDepth, colorType);
			if (iccProfile != null)
			{
				writer.McBsBg4yf(iccProfile);
			}
			if (palette != null)
			{
				writer.ehr(palette);
			}
			// + binds tighter than &, so bits per row are rounded up to a multiple of eight before
			// dividing: width 10, depth 1, one channel gives 17 & -8 = 16 bits, 2 bytes.
			int stride = (imageWidth * bitDepth * channels + 7 & -8) / 8;
			writer.Pky6THkd2(data, stride);
			writer.DgiCFtpsV();
			return System.Drawing.Image.FromStream(memoryStream);
		}

		/// <summary>
		/// Returns one raw component of pixel (x, y), packed most significant bits first; x becomes
		/// the pixel's first sample index and y the row's byte offset. Depths 1, 2, 4 and 8 are
		/// unpacked, any other depth returns 0.
		/// </summary>
		private byte GetSample(int component, int x, int y)
		{
			x *= componentCount;
			y *= rowStride;
			byte result = 0;
			int num;
			switch (bitsPerComponent)
			{
			default:
				// Only 8 bits reads a whole byte: RGB pixel (2, 1) with stride 30 reads byte 30 +
				// 6 + component.
				if (bitsPerComponent != 8)
				{
					break;
				}
				result = sampleData[y + x + component];
				break;
			case 4:
				// Sample index 1 gives offset 4, byte 0 and shift 0, the low nibble; index 0 takes
				// the high nibble.
				num = (x + component) * 4;
				result = (byte)(sampleData[y + num / 8] >> 4 - num % 8 & 0xF);
				break;
			case 2:
				// Sample index 5 gives offset 10, byte 1 and shift 4, bits 5 and 4.
				num = (x + component) * 2;
				result = (byte)(sampleData[y + num / 8] >> 6 - num % 8 & 3);
				break;
			case 1:
				// Sample index 9 gives byte 1 and shift 6.
				num = x + component;
				result = (byte)(sampleData[y + num / 8] >> 7 - num % 8 & 1);
				break;
			}
			return result;
		}

		/// <summary>
		/// Passes each raw component with source range 0..maxValue and its decode pair to the
		/// mapping function, then lets the colour space build the Color; needs a colour space.
		/// </summary>
		private System.Drawing.Color GetColor(int x, int y)
		{
			float[] array = new float[componentCount];
			for (int i = 0; i < componentCount; i++)
			{
				array[i] = PdfFunctions.FENE3MwbuuFwtSTGlvO.DgiCFtpsV(GetSample(i, x, y), 0f, maxValue, decode[i, 0], decode[i, 1]);
			}
			return colorSpace.xfLUATUq9X(array);
		}

		/// <summary>
		/// Decodes the image.
		/// </summary>
		/// <param name="state">supplies the fill color for image masks.</param>
		/// <returns>an Image, or null if there are no samples.</returns>
		public System.Drawing.Image ToImage(bi.WRI0h9bLm4lxAS964Xb state)
		{
			if (sampleData == null)
			{
				return null;
			}
			// A soft mask takes precedence over a mask, which takes precedence over the
			// image-mask, pass-through and RGB paths.
			lOnvbgN1BD12BIygNmC.ai3kmyNTxqrIWmroRp2 softMask = imageDictionary.McBsBg4yf(OnUyeQNPXB69jfVXEGb.beIaKeNHPGnaGlR3pIE.hxTXnP8k5h);
			lOnvbgN1BD12BIygNmC.ai3kmyNTxqrIWmroRp2 mask = imageDictionary.McBsBg4yf(OnUyeQNPXB69jfVXEGb.beIaKeNHPGnaGlR3pIE.Tq7s5AWduN);
			if (softMask != null)
			{
				// The soft mask is decoded as its own image; only its first component becomes
				// alpha.
				ImageDecoder maskDecoder = new ImageDecoder((CwBu7lNL0m4eVuxqS3P)bG3Nw4N7UVP8pblNq1S.Xa1ijIN49QWbC7XAOJm.VLEgG2iAT(softMask));
				byte[] array = new byte[height * width * 4];
				bool flag = true;
				// Alpha is inverted unless the mask has default decode or an explicit [0, 1] pair.
				if (!maskDecoder.defaultDecode)
				{
					flag = (maskDecoder.decode[0, 0] == 0f && maskDecoder.decode[0, 1] == 1f);
				}
				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						System.Drawing.Color color = GetColor(j, i);
						int num = (i * width + j) * 4;
						byte b;
						if (maskDecoder.matte != null)
						{
							b = maskDecoder.GetSample(0, j, i);
						}
						else
						{
							// Without matte the mask may differ in size, so the position is mapped
							// onto the mask's width and height.
							int num2 = (int)PdfFunctions.FENE3MwbuuFwtSTGlvO.DgiCFtpsV(j, 0f, width, 0f, maskDecoder.Width());
							int num3 = (int)PdfFunctions.FENE3MwbuuFwtSTGlvO.DgiCFtpsV(i, 0f, height, 0f, maskDecoder.Height());
							b = maskDecoder.GetSample(0, num2, num3);
						}
						// A 4-bit sample of 8 gives 8 * 255 / 15 = 136.
						b = (byte)(b * 255 / maskDecoder.maxValue);
						if (!flag)
						{
							b = (byte)(255 - b);
						}
						array[num] = color.R;
						array[num + 1] = color.G;
						array[num + 2] = color.B;
						array[num + 3] = b;
					}
				}
				return CreateImage(width, height, 8, 4, 6, null, null, array);
			}
			if (mask != null)
			{
				byte[] array2 = new byte[height * width * 4];
				// An array mask holds a [min, max] range per component; a pixel whose every raw
				// sample lies inside its range becomes fully transparent.
				if (mask.MfFOFBWp0())
				{
					s28ii4R3GRjJ2FgT6eG.fYKcZ6Rn0CC7hUbNP9l maskArray = (s28ii4R3GRjJ2FgT6eG.fYKcZ6Rn0CC7hUbNP9l)mask;
					int[,] array3 = new int[colorSpace.gZYrv1RCA(), 2];
					for (int k = 0; k < colorSpace.gZYrv1RCA(); k++)
					{
						array3[k, 0] = maskArray.MPXSmkgrA(k * 2).DgiCFtpsV();
						array3[k, 1] = maskArray.MPXSmkgrA(k * 2 + 1).DgiCFtpsV();
					}
					for (int l = 0; l < height; l++)
					{
						for (int m = 0; m < width; m++)
						{
							int num4 = (l * width + m) * 4;
							bool flag2 = true;
							// Stops at the first component out of range: ranges [0,10] and
							// [200,255] with samples 5 and 100 leave the pixel opaque.
							for (int n = 0; flag2 && n < componentCount; n++)
							{
								byte b2 = GetSample(n, m, l);
								flag2 = (b2 >= array3[n, 0] && b2 <= array3[n, 1]);
							}
							if (flag2)
							{
								array2[num4 + 3] = 0;
								continue;
							}
							System.Drawing.Color color2 = GetColor(m, l);
							array2[num4] = color2.R;
							array2[num4 + 1] = color2.G;
							array2[num4 + 2] = color2.B;
							array2[num4 + 3] = byte.MaxValue;
						}
					}
				}
				else
				{
					// Otherwise the mask is decoded as its own image: sample 0 gives alpha 255,
					// anything else 0, inverted when its decode is not [0, 1].
					ImageDecoder maskDecoder2 = new ImageDecoder((CwBu7lNL0m4eVuxqS3P)bG3Nw4N7UVP8pblNq1S.Xa1ijIN49QWbC7XAOJm.VLEgG2iAT(mask));
					bool flag3 = true;
					if (!maskDecoder2.defaultDecode)
					{
						flag3 = (maskDecoder2.decode[0, 0] == 0f && maskDecoder2.decode[0, 1] == 1f);
					}
					for (int num5 = 0; num5 < height; num5++)
					{
						for (int num6 = 0; num6 < width; num6++)
						{
							int maskX;
							int maskY;
							// Positions are scaled only when the mask size differs from the image
							// size.
							if (width != maskDecoder2.Width() || height != maskDecoder2.Height())
							{
								maskX = (int)PdfFunctions.FENE3MwbuuFwtSTGlvO.DgiCFtpsV(num6, 0f, width, 0f, maskDecoder2.Width());
								maskY = (int)PdfFunctions.FENE3MwbuuFwtSTGlvO.DgiCFtpsV(num5, 0f, height, 0f, maskDecoder2.Height());
							}
							else
							{
								maskX = num6;
								maskY = num5;
							}
							byte b3 = (byte)((maskDecoder2.GetSample(0, maskX, maskY) == 0) ? 255u : 0u);
							if (!flag3)
							{
								b3 = (byte)(255 - b3);
							}
							int num7 = (num5 * width + num6) * 4;
							// Colour is looked up only for visible pixels; the others keep zero
							// RGB.
							if (b3 != 0)
							{
								System.Drawing.Color color3 = GetColor(num6, num5);
								array2[num7] = color3.R;
								array2[num7 + 1] = color3.G;
								array2[num7 + 2] = color3.B;
							}
							array2[num7 + 3] = b3;
						}
					}
				}
				return CreateImage(width, height, 8, 4, 6, null, null, array2);
			}
			// Paints the state's fill colour where the sample is 0, or the opposite when decode is
			// not [0, 1]; other pixels stay transparent.
			if (isImageMask)
			{
				System.Drawing.Color fillColor = state.onRIuDQ8j;
				byte[] array4 = new byte[height * width * 4];
				bool flag4 = true;
				if (!defaultDecode)
				{
					flag4 = (decode[0, 0] == 0f && decode[0, 1] == 1f);
				}
				for (int num8 = 0; num8 < height; num8++)
				{
					for (int num9 = 0; num9 < width; num9++)
					{
						byte b4 = (byte)((GetSample(0, num9, num8) == 0) ? 255u : 0u);
						if (!flag4)
						{
							b4 = (byte)(255 - b4);
						}
						int num10 = (num8 * width + num9) * 4;
						if (b4 != 0)
						{
							array4[num10] = fillColor.R;
							array4[num10 + 1] = fillColor.G;
							array4[num10 + 2] = fillColor.B;
						}
						array4[num10 + 3] = b4;
					}
				}
				return CreateImage(width, height, 8, 4, 6, null, null, array4);
			}
			// For the colour space type that set maxValue itself, samples go unchanged as a
			// one-channel image with colour type 3 and its palette bytes.
			if (colorSpace is T1F4uXbcneRdY4B60yH.ru && ((T1F4uXbcneRdY4B60yH.ru)colorSpace).fcBCnqO6J().ReGTxM4Tl())
			{
				return CreateImage(width, height, bitsPerComponent, 1, 3, null, ((T1F4uXbcneRdY4B60yH.ru)colorSpace).dtc(), sampleData);
			}
			// componentCount - 1 gives colour type 0 for one component and 2 for three.
			if (bitsPerComponent == 1 || bitsPerComponent == 8 || bitsPerComponent == 16)
			{
				if (defaultDecode)
				{
					if (colorSpace is N2B48JbKlty6drjNVWU.HQkVG3brbiBssAxtsQn || colorSpace is nOimjcNpTsEBygaBg6p.LVhJkrNd1mLDUE9QjIX)
					{
						return CreateImage(width, height, bitsPerComponent, componentCount, componentCount - 1, null, null, sampleData);
					}
					// This type also passes its ICC profile bytes when it has one, only below four
					// components.
					if (colorSpace is yr3ECVbp46lWjmr7kpq.ts && componentCount < 4)
					{
						gsSrk9bMKIMe7TtBrYK.lyTOFebkyXdsAZPegPn profile = ((yr3ECVbp46lWjmr7kpq.ts)colorSpace).ehd();
						return CreateImage(width, height, bitsPerComponent, componentCount, componentCount - 1, (profile == null) ? null : profile.gZYrv1RCA(), null, sampleData);
					}
				}
			}
			// Fallback: each pixel goes through GetColor into three 8-bit bytes with colour type
			// 2.
			byte[] array5 = new byte[height * width * 3];
			for (int num11 = 0; num11 < height; num11++)
			{
				for (int num12 = 0; num12 < width; num12++)
				{
					System.Drawing.Color color4 = GetColor(num12, num11);
					int num13 = (num11 * width + num12) * 3;
					array5[num13] = color4.R;
					array5[num13 + 1] = color4.G;
					array5[num13 + 2] = color4.B;
				}
			}
			return CreateImage(width, height, 8, 3, 2, null, null, array5);
		}
	}
}
