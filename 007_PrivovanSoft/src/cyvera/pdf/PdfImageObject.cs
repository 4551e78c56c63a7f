/*
 * Turns a PDF image dictionary and its raw stream bytes into a System.Drawing image by re-encoding
 * the pixels as PNG. The constructor reads the size, bits per component, colour space, decode
 * ranges and matte, checks the size limits, and decodes the stream filters into a packed sample
 * buffer. GetDrawingImage then takes the first path that applies: soft mask, Mask entry, stencil
 * filled with the fill colour, indexed palette passthrough, direct gray/RGB/ICC passthrough, or
 * per-pixel conversion to 8-bit RGB. The GetColor overloads read packed samples and map them
 * through the decode ranges, and GetImage builds the PNG.
 */
using System.Drawing;

namespace cyvera.pdf
{
	/** An image element. */
	public class PdfImageObject
	{
		private PdfDictionary dictionary;
		private int width;
		private int height;
		private int bpc;
		private int nColorComps;
		/// <summary>
		/// Largest raw sample value: the upper input bound when samples are mapped into decode
		/// ranges.
		/// </summary>
		private int hival;
		/// <summary>
		/// Bytes per row of packed samples; each row is padded to a whole byte.
		/// </summary>
		private int stride;
		private BaseColorSpace cs;
		private byte[] image;
		private float[,] decode;
		/// <summary>
		/// Stays true when the dictionary has no Decode array.
		/// </summary>
		private bool decodeDefault = true;
		private bool stencil;
		/// <summary>
		/// When this object is used as a soft mask, a null value makes GetDrawingImage rescale
		/// coordinates onto the mask's grid.
		/// </summary>
		protected float[] matte;

		protected internal PdfImageObject(PdfDictionary dictionary, byte[] samples)
		{
			this.dictionary = dictionary;
			width = dictionary.GetAsNumber(PdfName.WIDTH).IntValue;
			height = dictionary.GetAsNumber(PdfName.HEIGHT).IntValue;
			PdfBoolean stencilObj = dictionary.GetAsBoolean(PdfName.IMAGEMASK);
			// Image masks are read as one 1-bit component with no colour space, so cs stays null
			// on this path.
			if (stencilObj != null && stencilObj.BooleanValue == true)
			{
				bpc = nColorComps = 1;
				stencil = true;
			}
			else
			{
				bpc = dictionary.GetAsNumber(PdfName.BITSPERCOMPONENT).IntValue;
				cs = BaseColorSpace.CreateColorSpace(dictionary.GetDirectObject(PdfName.COLORSPACE));
				nColorComps = cs.ColorNum;
			}
			PdfArray decode = dictionary.GetAsArray(PdfName.DECODE);
			if (decode != null) {
				// Decode entries are read in pairs, one [min, max] row per component; for three
				// components, entries 0 to 5 fill three rows.
				this.decode = new float[nColorComps, 2];
				for(int i = 0; i < nColorComps; i++) {
					this.decode[i, 0] = decode.GetAsNumber(i * 2).FloatValue;
					this.decode[i, 1] = decode.GetAsNumber(i * 2 + 1).FloatValue;
				}
				if (cs != null) {
					decodeDefault = cs.IsDefaultDecode(this.decode);
				}
				else if (stencil) {
					// For a stencil, only [0 1] counts as default; any other pair flips the mask
					// in GetDrawingImage.
					decodeDefault = this.decode[0, 0] == 0.0f && this.decode[0, 1] == 1.0f;
				}
				else {
					decodeDefault = false;
				}
			}
			else {
				if (cs != null) {
					this.decode = cs.GetDefaultDecode();
				}
				else if (stencil) {
					// The new array is zero-filled, so setting the max alone gives the default [0
					// 1].
					this.decode = new float[1,2];
					this.decode[0, 1] = 1;
				}
			}
			if (cs is IndexedColorSpace) {
				hival = (cs as IndexedColorSpace).HiValue;
			}
			else {
				// 16-bit samples get 255 because GetColor reads only one byte of each sample; for
				// example, bpc 4 gives 15.
				hival = (1 << (bpc == 16 ? 8 : bpc)) - 1;
			}
			// Products are computed in long so the RGBA output buffer, the per-row bit count and
			// the total packed size are rejected before they can exceed the int range.
			if (width <= 0 || height <= 0
				|| (long)width * height * 4 > int.MaxValue
				|| (long)width * System.Math.Max(32, bpc * nColorComps) + 7 > int.MaxValue
				|| (long)height * (((long)width * bpc * nColorComps + 7) / 8) > int.MaxValue)
			{
				throw new System.ArgumentException("Invalid image dimensions.");
			}
			// Example: width 10 with three 1-bit components is 30 bits, and (30 + 7) / 8 gives 4
			// bytes.
			stride = (width * bpc * nColorComps + 7) / 8;
			PdfArray matte = dictionary.GetAsArray(PdfName.MATTE);
			if (matte != null) {
				this.matte = new float[matte.Size];
				for (int i = 0; i < this.matte.Length; i++) {
					this.matte[i] = matte.GetAsNumber(i).FloatValue;
				}
			}
			// The result may be null, and GetDrawingImage checks for that before any pixel access.
			image = PdfReader.DecodeBytes(samples, dictionary);
		}
		public PdfImageObject(PRStream stream)
			: this((PdfDictionary)stream, PdfReader.GetStreamBytesRaw(stream))
		{
		}

		public int Width
		{
			get
			{
				return width;
			}
		}

		public int Height
		{
			get
			{
				return height;
			}
		}

		/**
		* Packs the samples into a PNG stream and loads it as an image.
		* @param width the width of the image
		* @param height the height of the image
		* @param components number of components per pixel
		* @param bpc bits per component
		* @param imageMode the PNG colour type
		* @param profile an ICC profile or null
		* @param palette a palette or null
		* @param data the image data
		*/

		private Image GetImage(int width, int height, int components, int bpc, int imageMode, byte[] profile, byte[] palette, byte[] data)
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();

			PngWriter pw = new PngWriter(ms);
			pw.WriteHeader(width, height, bpc, imageMode);
			if (profile != null) {
				pw.WriteIccProfile(profile);
			}
			if (palette != null){
				pw.WritePalette(palette);
			}
			// Because + binds tighter than &, the bit count is rounded up to a multiple of 8
			// before dividing; width 5 with one 4-bit component gives 27 & ~7 = 24, which is 3
			// bytes.
			int stride = (width * components * bpc + 7 & ~7) / 8;
			pw.WriteData(data, stride);
			pw.WriteEnd();
			// Rewinds the stream so Image.FromStream reads the PNG from its start.
			ms.Position = 0;

			return Image.FromStream(ms);
		}

		private byte GetColor(int colorNum, int x, int y)
		{
			// x becomes the index of the pixel's first sample in the row, and y becomes the row's
			// byte offset.
			x *= nColorComps;
			y *= stride;
			int xRef;
			byte color = 0;

			switch(bpc) {
				case 16:
					// PDF stores 16-bit samples big-endian, so this takes the high-order byte.
					color = image[y + (x + colorNum) * 2];
					break;
				case 8:
					color = image[y + x + colorNum];
					break;
				case 4:
				{
					// The bit offset picks the nibble; xRef 12 lands in byte 1 with shift 0,
					// giving the low nibble.
					xRef = (x + colorNum) * 4;

					color = (byte) ((image[y + xRef / 8] >> (4 - (xRef % 8))) & 0x0f);

					break;
				}
				case 2:
				{
					xRef = (x + colorNum) * 2;
					color = (byte) ((image[y + xRef / 8] >> (6 - (xRef % 8))) & 0x3);
					break;
				}
				case 1:
				{
					xRef = x + colorNum;
					color = (byte) ((image[y + xRef / 8] >> (7 - (xRef % 8))) & 1);
					break;
				}
			}
			return color;
		}

		private System.Drawing.Color GetColor(int x, int y)
		{
			float[] components = new float[nColorComps];
			for (int i = 0; i < nColorComps; i++) {
				// Maps the raw sample from [0, hival] into this component's decode range before
				// the colour space converts it.
				components[i] = PdfFunction.Interpolate(GetColor(i, x, y), 0, hival, decode[i, 0], decode[i, 1]);
			}
			// cs is null for stencils, so only non-stencil paths call this overload.
			Color color1 = cs.GetColor(components);
			return color1;
		}

        public Image GetDrawingImage(GraphicsState gs) {
			if (image == null) {
				return null;
			}
			// The soft mask is checked first, so it takes precedence over a Mask entry.
			PdfObject sm = dictionary.Get(PdfName.SMASK);
			PdfObject mask = dictionary.Get(PdfName.MASK);
			byte[] data;

			if (sm != null) {
				PdfImageObject smask = new PdfImageObject((PRStream)PdfReader.GetPdfObject(sm));

				// Output is RGBA at 8 bits per channel, with rows of width * 4 bytes.
				data = new byte[height * width * 4];
				for (int k = 0; k < height; ++k) {
					for (int j = 0; j < width; ++j) {

						System.Drawing.Color c = GetColor(j, k);

						int w1 = 8;
						int stride = (width * 4);
						int t = k * stride + (j * w1 / w1) * 4;
						int xx = j;
						int yy = k;
						// Without a matte, the pixel position is rescaled into the soft mask's
						// width and height, so masks of another size can be sampled.
						if (smask.matte == null)
						{
							xx = (int)PdfFunction.Interpolate(j, 0, width, 0, smask.Width);
							yy = (int)PdfFunction.Interpolate(k, 0, height, 0, smask.Height);
						}
						byte sh;
						// With the default decode, the raw mask sample is the alpha; otherwise it
						// goes through the mask's colour space and the red channel is used.
						if (smask.decodeDefault)
						{
							sh = smask.GetColor(0, xx, yy);
						}
						else
						{
							sh = smask.GetColor(xx, yy).R;
						}
						data[t] = (byte)c.R;
						data[t + 1] = (byte)c.G;
						data[t + 2] = (byte)c.B;
						data[t + 3] = (byte)sh;
					}
				}
				// PNG colour type 6 is RGBA.
				return GetImage(width, height, 4, 8, 6, null, null, data);
			}
			if (mask != null) {
				data = new byte[height * width * 4];

				if (mask.IsArray()) {
					PdfArray entries = (PdfArray) mask;
					// For a colour key mask, a pixel is transparent only when every raw component
					// lies within its [min, max] pair.
					int[,] colormask = new int[cs.ColorNum, 2];
					for (int y1 = 0; y1 < cs.ColorNum; y1++)
					{
						colormask[y1, 0] = entries.GetAsNumber(y1 * 2).IntValue;
						colormask[y1, 1] = entries.GetAsNumber(y1 * 2 + 1).IntValue;
					}
					for (int k = 0; k < height; ++k) {
						for (int j = 0; j < width; ++j) {
							int stride = (width * 4);
							int t = k * stride + j * 4;
							bool found = true;
							for (int i = 0; found && i < nColorComps; ++i) {
								byte pixelComponent = GetColor(i, j, k);
								found = pixelComponent >= colormask[i, 0]
										&& pixelComponent <= colormask[i, 1];
							}
							if (found)
							{
								// Masked pixels keep the zeroed RGB from the new array and get
								// alpha 0.
								data[t + 3] = 0x00;
							}
							else
							{
								System.Drawing.Color c = GetColor(j, k);
								data[t] = (byte)c.R;
								data[t + 1] = (byte)c.G;
								data[t + 2] = (byte)c.B;
								data[t + 3] = (byte)0xFF;
							}
						}
					}
				} else {
                    // The mask stream is read as its own image; a raw 0 becomes opaque, and a
                    // non-default decode inverts the result.
                    PdfImageObject mimg = new PdfImageObject((PRStream)PdfReader.GetPdfObject(mask));
					for (int k = 0; k < height; ++k) {
						for (int j = 0; j < width; ++j) {

							int xx, yy;

							// Coordinates are rescaled only when the mask's size differs from the
							// image's.
							if (width != mimg.Width || height != mimg.Height) { 
								xx = (int)PdfFunction.Interpolate(j, 0, width, 0, mimg.Width);
								yy = (int)PdfFunction.Interpolate(k, 0, height, 0, mimg.Height);
							} else {
								xx = j;
								yy = k;
							}
							byte m = (byte) ((mimg.GetColor(0, xx, yy) == 0) ? 0xFF : 0x00);
							if (!mimg.decodeDefault)
								m = (byte) (0xFF - m);

							int stride = (width * 4);
							int t = k * stride + j * 4;

							if (m != 0) {
								System.Drawing.Color c = GetColor(j, k);
								data[t] = (byte) c.R;
								data[t + 1] = (byte) c.G;
								data[t + 2] = (byte) c.B;
							}
							data[t + 3] = m;

						}
					}
				}
				return GetImage(width, height, 4, 8, 6, null, null, data);
			}
			if (stencil) {
				// A stencil paints the current fill colour where a sample is 0 with the default
				// decode, and leaves all other pixels transparent.
				System.Drawing.Color fillColor = gs.FillColor;
				data = new byte[height * width * 4];
				for (int k = 0; k < height; ++k) {
					for (int j = 0; j < width; ++j) {
						byte outc = (byte) ((GetColor(0, j, k) == 0) ? 0xFF : 0x00);
						if (!decodeDefault)
							outc = (byte) (0xFF - outc);

						int stride = (width * 4);
						int t = k * stride + j * 4;

						if (outc != 0) {
							data[t] = (byte)fillColor.R;
							data[t + 1] = (byte)fillColor.G;
							data[t + 2] = (byte)fillColor.B;
						}
						data[t + 3] = outc;
					}
				}
				return GetImage(width, height, 4, 8, 6, null, null, data);
			}
			// Palette indices over a device colour space go through unchanged as a PNG palette
			// image (colour type 3).
			if (cs is IndexedColorSpace && ((IndexedColorSpace)cs).Base.IsDeviceColorSpace)
			{
				return GetImage(width, height, 1, bpc, 3, null, ((IndexedColorSpace)cs).GetPalette(), image);
			}
			if (bpc == 1 || bpc == 8 || bpc == 16)
			{
				if (decodeDefault)
				{
					if (cs is GrayColorSpace || cs is RGBColorSpace)
					{
						// Colour type 0 is used for one component; nColorComps - 1 gives 2 (RGB)
						// for three components.
						return GetImage(width, height, nColorComps, bpc, nColorComps == 1 ? 0 : nColorComps - 1, null, null, image);
					}
					else if (cs is ICCBasedColorSpace && nColorComps < 4)
					{
						ICC_Profile profile = ((ICCBasedColorSpace)cs).GetICCProfile();
						// The ICC profile, when present, is embedded so the PNG keeps the source
						// colour space.
						return GetImage(width, height, nColorComps, bpc, nColorComps == 1 ? 0 : nColorComps - 1, profile == null ? null : profile.Data, null, image);
					}
				}
			}
			// Every other case converts each pixel through the colour space into 8-bit RGB, which
			// is written as PNG colour type 2.
			data = new byte[height * width * 3];
			for (int k = 0; k < height; ++k) {
				for (int j = 0; j < width; ++j) {
					Color c = GetColor(j, k);
					int t = k * (width * 3) + j * 3;
					data[t] = (byte)c.R;
					data[t + 1] = (byte)c.G;
					data[t + 2] = (byte)c.B;
				}
			}
			return GetImage(width, height, 3, 8, 2, null, null, data);
		}
    }
}
