/*
 * Turns a PDF image stream into a System.Drawing image by re-encoding its samples as an in-memory
 * PNG. The constructor reads the image dictionary, decodes the stream through its filters, and
 * sets the sample depth, component count, decode ranges and row stride that every later read
 * relies on. GetComponent unpacks one raw sample from the packed rows. GetPixel and
 * GetPreblendedPixel map samples through the decode ranges and colour space to a Color.
 * GetDrawingImage picks an output form from the soft mask, mask, stencil flag and colour space,
 * then builds RGBA or RGB buffers or passes the samples through for CreatePNGImage to encode.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal class PdfImageObject
    {
        private PdfDictionary _dictionary;

        private int _width;

        public int Width
        {
            get
            {
                return _width;
            }
        }

        private int _height;

        public int Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Bits per sample component: 1 to 16 as checked in the constructor, or 1 for a stencil
        /// mask.
        /// </summary>
        private int _bpc;

        /// <summary>
        /// Components per pixel: the colour space's count, or 1 for a stencil mask. It sizes the
        /// Decode table and the row stride.
        /// </summary>
        private int _ccn;

        public int ColorComponents
        {
            get
            {
                return _ccn;
            }
        }

        /// <summary>
        /// Largest raw sample value, the input end of the decode mapping: the highest palette index
        /// for an Indexed space, otherwise 2^bpc - 1. For 16-bit samples it is capped at 255
        /// because GetComponent reads only their high byte.
        /// </summary>
        private int _cmv;

        /// <summary>
        /// Bytes per packed row. Each row starts on a byte boundary, so the trailing bits of a row
        /// are padding.
        /// </summary>
        private int stride;

        private BaseColorSpace _colorSpace;

        /// <summary>
        /// Filter-decoded sample bytes, zero-padded in the constructor to at least stride * height
        /// so that reads inside the image stay within the array.
        /// </summary>
        private byte[] _samples;

        /// <summary>
        /// One [min, max] pair per component, mapping raw values 0.._cmv onto colour-space values.
        /// </summary>
        private float[,] _decode;

        private bool _imageMask;

        /// <summary>
        /// The embedded image objects are in JPEG format
        /// </summary>
        public bool IsOriginalJpeg { get; set; }

        /// <summary>
        /// Stays true unless the dictionary carries an explicit Decode array, even one equal to the
        /// default. The mask paths then compare the first pair with [0, 1] to decide whether to
        /// invert.
        /// </summary>
        private bool _defaultDecode = true;

        /// <summary>
        /// Matte colour carried by a soft mask. When present, GetDrawingImage un-premultiplies the
        /// parent image's pixels against it.
        /// </summary>
        private float[] _matte;

        public float[] Matte
        {
            get
            {
                return _matte;
            }
        }

        private bool _interpolate;

        protected internal PdfImageObject(PdfDictionary dictionary, byte[] data)
        {
            _dictionary = dictionary;
            _width = dictionary.GetAsNumber(PdfName.WIDTH).IntValue;
            _height = dictionary.GetAsNumber(PdfName.HEIGHT).IntValue;
            // Both sizes must be positive before the stride and buffers are computed.
            if (_width <= 0 || _height <= 0)
            {
                throw new InvalidDataException("Invalid image dimensions.");
            }
            PdfBoolean boolean1 = dictionary.GetAsBoolean(PdfName.INTERPOLATE);
            if (boolean1 != null)
            {
                _interpolate = boolean1.BooleanValue;
            }
            PdfBoolean boolean2 = dictionary.GetAsBoolean(PdfName.IMAGEMASK);
            if (boolean2 != null && boolean2.BooleanValue)
            {
                // A stencil mask has one 1-bit component and no colour space, so _colorSpace stays
                // null here.
                _ccn = (_bpc = 1);
                _imageMask = true;
            }
            else
            {
                _bpc = dictionary.GetAsNumber(PdfName.BITSPERCOMPONENT).IntValue;
                if (_bpc < 1 || _bpc > 16)
                {
                    throw new InvalidDataException("Invalid image bits per component.");
                }
                _colorSpace = BaseColorSpace.CreateColorSpace(dictionary.GetDirectObject(PdfName.COLORSPACE));
                _ccn = _colorSpace.ColorNum;
            }
            PdfArray array = dictionary.GetAsArray(PdfName.DECODE);
            // An explicit Decode array is read as 2 * _ccn numbers and replaces the colour space's
            // default ranges.
            if (array != null)
            {
                _defaultDecode = false;
                _decode = new float[_ccn, 2];
                for (int i = 0; i < _ccn; i++)
                {
                    _decode[i, 0] = array.GetAsNumber(i * 2).FloatValue;
                    _decode[i, 1] = array.GetAsNumber(i * 2 + 1).FloatValue;
                }
            }
            else if (_colorSpace != null)
            {
                _decode = _colorSpace.GetDefaultDecode();
            }
            else if (_imageMask)
            {
                _decode = new float[,] { { 0f, 1f } };
            }
            if (_colorSpace is IndexedColorSpace)
            {
                _cmv = (_colorSpace as IndexedColorSpace).HiValue;
            }
            else
            {
                // Example: 4 bits gives 15 and 8 gives 255; 16 also gives 255, matching the single
                // byte that GetComponent returns.
                _cmv = (1 << (_bpc == 16 ? 8 : _bpc)) - 1;
            }
            // Checked arithmetic makes an oversized width throw instead of wrapping. Example:
            // width 10 at 1 bit with one component gives (10 + 7) / 8 = 2 bytes.
            stride = checked((_width * _bpc * _ccn + 7) / 8);
            PdfArray array2 = dictionary.GetAsArray(PdfName.MATTE);
            if (array2 != null)
            {
                _matte = new float[array2.Size];
                for (int j = 0; j < _matte.Length; j++)
                {
                    _matte[j] = array2.GetAsNumber(j).FloatValue;
                }
            }
            // Decoding applies the dictionary's filters. The JPEG test below looks at the raw
            // bytes instead, where 0xFF 0xD8 is the JPEG start-of-image marker.
            _samples = PdfContentReader.DecodeBytes(data, dictionary);
            if (data != null && data.Length > 2 && data[0] == byte.MaxValue && data[1] == 216)
            {
                IsOriginalJpeg = true;
            }
            // A stream shorter than the declared size is padded with zero bytes rather than
            // rejected.
            int num = checked(stride * _height);
            if (_samples.Length < num)
            {
                Array.Resize(ref _samples, num);
            }
        }

        /// <summary>
        /// Passes the raw, still-filtered stream bytes to the main constructor, which decodes them.
        /// </summary>
        public PdfImageObject(PRStream stream)
            : this((PdfDictionary)stream, PdfContentReader.GetStreamBytesRaw(stream))
        {
        }

        /// <summary>
        /// Encodes a complete PNG in memory from rows already packed at bd bits per sample and cn
        /// samples per pixel. colorType uses the PNG codes: 0 gray, 2 RGB, 3 palette, 6 RGBA.
        /// </summary>
        private Image CreatePNGImage(int w, int h, int bd, int cn, int colorType, byte[] icc, byte[] palette, byte[] stream)
        {
            MemoryStream output = new MemoryStream();
            PngWriter pngWriter = new PngWriter(output);
            pngWriter.WriteHeader(w, h, bd, colorType);
            if (icc != null && icc.Length != 0)
            {
                pngWriter.WriteIccProfile(icc);
            }
            if (palette != null && palette.Length != 0)
            {
                pngWriter.WritePalette(palette);
            }
            // Rounds the row's bit count up to a whole byte, the same packing as stride. Example:
            // w 10, bd 1, cn 1 gives 17 & -8 = 16 bits, so 2 bytes.
            int rowBytes = ((w * bd * cn + 7) & -8) / 8;
            pngWriter.WriteData(stream, rowBytes);
            pngWriter.WriteEnd();
            // Image.FromStream reads from the current position and keeps using the stream
            // afterwards, so the stream is rewound and left open.
            output.Position = 0;
            return Image.FromStream(output);
        }

        /// <summary>
        /// Returns the raw, unscaled value of component n at pixel (x, y): 0..1, 0..3, 0..15 or
        /// 0..255 depending on depth.
        /// </summary>
        private byte GetComponent(int n, int x, int y)
        {
            // Clamping lets callers pass scaled coordinates that land exactly on the width or
            // height.
            x = Math.Min(x, _width - 1);
            y = Math.Min(y, _height - 1);
            // After these steps, x is the pixel's first sample index within its row and y is the
            // row's byte offset.
            x *= _ccn;
            y *= stride;
            byte result = 0;
            switch (_bpc)
            {
                // 16-bit samples are big-endian, so the byte at (x + n) * 2 is the high byte. The
                // low byte is not read.
                case 16:
                    {
                        result = _samples[y + (x + n) * 2];
                        break;
                    }
                case 8:
                    {
                        result = _samples[y + x + n];
                        break;
                    }
                case 4:
                    {
                        // Sub-byte samples are packed from the most significant bit. Example:
                        // sample 1 at 4 bits starts at bit 4, so byte 0 is shifted by 4 - 4 = 0
                        // and the low nibble is kept.
                        int num = (x + n) * 4;
                        result = (byte)((_samples[y + num / 8] >> 4 - num % 8) & 0xF);
                        break;
                    }
                case 2:
                    {
                        int num = (x + n) * 2;
                        result = (byte)((_samples[y + num / 8] >> 6 - num % 8) & 3);
                        break;
                    }
                case 1:
                    {
                        int num = x + n;
                        result = (byte)((_samples[y + num / 8] >> 7 - num % 8) & 1);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Maps each raw component from 0.._cmv onto its decode pair and asks the colour space for
        /// the Color. Example: 8-bit value 128 with decode [0, 1] becomes 128 / 255, about 0.502.
        /// </summary>
        private Color GetPixel(int x, int y)
        {
            float[] array = new float[_ccn];
            for (int i = 0; i < _ccn; i++)
            {
                array[i] = PdfFunction.Interpolate(GetComponent(i, x, y), 0f, _cmv, _decode[i, 0], _decode[i, 1]);
            }
            return _colorSpace.GetColor(array);
        }

        /// <summary>
        /// Undoes premultiplication against the matte. The stored value is m + a(c - m), so c = m +
        /// (stored - m) / a, where the alpha argument is the soft-mask byte.
        /// </summary>
        private Color GetPreblendedPixel(int x, int y, float[] matte, byte alpha)
        {
            float[] array = new float[_ccn];
            // An alpha of 0 would divide by zero, so it is raised to 1, the smallest nonzero byte.
            if (alpha == 0)
            {
                alpha = 1;
            }
            // An Indexed colour is resolved from its palette first and then adjusted in 0..255 RGB
            // using the first three matte entries.
            if (_colorSpace is IndexedColorSpace)
            {
                array[0] = PdfFunction.Interpolate(GetComponent(0, x, y), 0f, _cmv, _decode[0, 0], _decode[0, 1]);
                Color color = _colorSpace.GetColor(array);
                int num = (int)(matte[0] * 255f);
                int num2 = (int)(matte[1] * 255f);
                int num3 = (int)(matte[2] * 255f);
                int red = num + (color.R - num) / alpha;
                int green = num2 + (color.G - num2) / alpha;
                int blue = num3 + (color.B - num3) / alpha;
                return Color.FromArgb(red, green, blue);
            }
            // Example: matte 0, stored value 0.25 and alpha 128 give a = 0.502, which restores the
            // component to about 0.498.
            float num4 = (float)(int)alpha / 255f;
            for (int i = 0; i < _ccn; i++)
            {
                array[i] = PdfFunction.Interpolate(GetComponent(i, x, y), 0f, _cmv, _decode[i, 0], _decode[i, 1]);
                array[i] = matte[i] + (array[i] - matte[i]) / num4;
            }
            return _colorSpace.GetColor(array);
        }

        /// <summary>
        /// Uses the first form that applies: soft mask, then the Mask entry, then stencil mask,
        /// then a palette PNG, then a direct copy of gray, RGB or small ICC samples, and finally a
        /// per-pixel RGB conversion. gs supplies the fill colour only for stencil masks.
        /// </summary>
        public Image GetDrawingImage(GraphicsState gs)
        {
            if (_samples == null)
            {
                return null;
            }
            PdfObject pdfObject = _dictionary.Get(PdfName.SMASK);
            PdfObject pdfObject2 = _dictionary.Get(PdfName.MASK);
            if (pdfObject != null)
            {
                // The soft mask is its own image stream, and its first component becomes each
                // output pixel's alpha byte.
                PdfImageObject pdfImageObject = new PdfImageObject((PRStream)PdfContentReader.GetPdfObject(pdfObject));
                // The output takes the larger of the two sizes, and each image is sampled by
                // scaling output coordinates onto its own grid. Example: output width 200 over a
                // 100-wide mask reads mask column 75 for output column 150.
                int num = Math.Max(_width, pdfImageObject.Width);
                int num2 = Math.Max(_height, pdfImageObject.Height);
                byte[] array = new byte[checked(num2 * num * 4)];
                // The flag stays true when the mask has no Decode array or an explicit [0, 1]; any
                // other first pair inverts the alpha.
                bool flag = true;
                if (!pdfImageObject._defaultDecode)
                {
                    flag = (pdfImageObject._decode[0, 0] == 0f && pdfImageObject._decode[0, 1] == 1f);
                }
                for (int i = 0; i < num2; i++)
                {
                    for (int j = 0; j < num; j++)
                    {
                        byte b;
                        if (num == pdfImageObject.Width && num2 == pdfImageObject.Height)
                        {
                            b = pdfImageObject.GetComponent(0, j, i);
                        }
                        else
                        {
                            int x = (int)PdfFunction.Interpolate(j, 0f, num, 0f, pdfImageObject.Width);
                            int y = (int)PdfFunction.Interpolate(i, 0f, num2, 0f, pdfImageObject.Height);
                            b = pdfImageObject.GetComponent(0, x, y);
                        }
                        // A 1-bit mask yields 0 or 1, which is stretched here to 0 or 255.
                        if (pdfImageObject._bpc == 1)
                        {
                            b = (byte)((int)b * 255);
                        }
                        if (!flag)
                        {
                            b = (byte)(255 - b);
                        }
                        int num3;
                        int num4;
                        if (num == _width && num2 == _height)
                        {
                            num3 = j;
                            num4 = i;
                        }
                        else
                        {
                            num3 = (int)PdfFunction.Interpolate(j, 0f, num, 0f, _width);
                            num4 = (int)PdfFunction.Interpolate(i, 0f, num2, 0f, _height);
                        }
                        // With a Matte, the pixel is un-premultiplied using this alpha; without
                        // one, it is read unchanged.
                        Color color = ((pdfImageObject.Matte != null) ? GetPreblendedPixel(num3, num4, pdfImageObject.Matte, b) : GetPixel(num3, num4));
                        int num5 = (i * num + j) * 4;
                        array[num5] = color.R;
                        array[num5 + 1] = color.G;
                        array[num5 + 2] = color.B;
                        array[num5 + 3] = b;
                    }
                }
                // Bit depth 8, four channels, PNG colour type 6 (RGBA).
                return CreatePNGImage(num, num2, 8, 4, 6, null, null, array);
            }
            if (pdfObject2 != null)
            {
                byte[] array2 = new byte[checked(_height * _width * 4)];
                // An array Mask is a colour-key mask: a min and max per component, compared with
                // raw samples before decoding.
                if (pdfObject2.IsArray())
                {
                    PdfArray pdfArray = (PdfArray)pdfObject2;
                    int[,] array3 = new int[_colorSpace.ColorNum, 2];
                    for (int k = 0; k < _colorSpace.ColorNum; k++)
                    {
                        array3[k, 0] = pdfArray.GetAsNumber(k * 2).IntValue;
                        array3[k, 1] = pdfArray.GetAsNumber(k * 2 + 1).IntValue;
                    }
                    for (int l = 0; l < _height; l++)
                    {
                        for (int m = 0; m < _width; m++)
                        {
                            int num6 = (l * _width + m) * 4;
                            bool flag2 = true;
                            // The loop stops at the first component outside its range. Example:
                            // keys [250, 255] on each of three channels make pixel (252, 255, 251)
                            // transparent but leave (249, 255, 251) opaque.
                            for (int n = 0; flag2 && n < _ccn; n++)
                            {
                                byte component = GetComponent(n, m, l);
                                flag2 = (component >= array3[n, 0] && component <= array3[n, 1]);
                            }
                            if (flag2)
                            {
                                // Transparent pixels keep the zero RGB the array was created with.
                                array2[num6 + 3] = 0;
                                continue;
                            }
                            Color pixel = GetPixel(m, l);
                            array2[num6] = pixel.R;
                            array2[num6 + 1] = pixel.G;
                            array2[num6 + 2] = pixel.B;
                            array2[num6 + 3] = byte.MaxValue;
                        }
                    }
                }
                else
                {
                    // Otherwise the Mask is a stencil image. A mask sample of 0 gives an opaque
                    // 255 and any other value gives 0; a non-default Decode swaps the two.
                    PdfImageObject pdfImageObject2 = new PdfImageObject((PRStream)PdfContentReader.GetPdfObject(pdfObject2));
                    bool flag3 = true;
                    if (!pdfImageObject2._defaultDecode)
                    {
                        flag3 = (pdfImageObject2._decode[0, 0] == 0f && pdfImageObject2._decode[0, 1] == 1f);
                    }
                    for (int num7 = 0; num7 < _height; num7++)
                    {
                        for (int num8 = 0; num8 < _width; num8++)
                        {
                            int x2;
                            int y2;
                            // The mask is read at this pixel's position scaled onto the mask's own
                            // size.
                            if (_width != pdfImageObject2.Width || _height != pdfImageObject2.Height)
                            {
                                x2 = (int)PdfFunction.Interpolate(num8, 0f, _width, 0f, pdfImageObject2.Width);
                                y2 = (int)PdfFunction.Interpolate(num7, 0f, _height, 0f, pdfImageObject2.Height);
                            }
                            else
                            {
                                x2 = num8;
                                y2 = num7;
                            }
                            byte b2 = (byte)((pdfImageObject2.GetComponent(0, x2, y2) == 0) ? 255 : 0);
                            if (!flag3)
                            {
                                b2 = (byte)(255 - b2);
                            }
                            int num9 = (num7 * _width + num8) * 4;
                            // Only opaque pixels receive a colour; the rest stay zero.
                            if (b2 != 0)
                            {
                                Color pixel2 = GetPixel(num8, num7);
                                array2[num9] = pixel2.R;
                                array2[num9 + 1] = pixel2.G;
                                array2[num9 + 2] = pixel2.B;
                            }
                            array2[num9 + 3] = b2;
                        }
                    }
                }
                return CreatePNGImage(_width, _height, 8, 4, 6, null, null, array2);
            }
            if (_imageMask)
            {
                // A stencil mask paints the current non-stroking colour wherever its sample is 0,
                // or wherever it is nonzero when Decode is not [0, 1].
                Color nonStrokingColor = gs.GetNonStrokingColor();
                byte[] array4 = new byte[checked(_height * _width * 4)];
                bool flag4 = true;
                if (!_defaultDecode)
                {
                    flag4 = (_decode[0, 0] == 0f && _decode[0, 1] == 1f);
                }
                for (int num10 = 0; num10 < _height; num10++)
                {
                    for (int num11 = 0; num11 < _width; num11++)
                    {
                        byte b3 = (byte)((GetComponent(0, num11, num10) == 0) ? 255 : 0);
                        if (!flag4)
                        {
                            b3 = (byte)(255 - b3);
                        }
                        int num12 = (num10 * _width + num11) * 4;
                        if (b3 != 0)
                        {
                            array4[num12] = nonStrokingColor.R;
                            array4[num12 + 1] = nonStrokingColor.G;
                            array4[num12 + 2] = nonStrokingColor.B;
                        }
                        array4[num12 + 3] = b3;
                    }
                }
                return CreatePNGImage(_width, _height, 8, 4, 6, null, null, array4);
            }
            // An Indexed image over a device colour space is written as a palette PNG, with the
            // raw indices kept at their own depth.
            if (_colorSpace is IndexedColorSpace && (_colorSpace as IndexedColorSpace).Base.IsDeviceColorSpace)
            {
                return CreatePNGImage(_width, _height, _bpc, 1, 3, null, ((IndexedColorSpace)_colorSpace).GetPalette(), _samples);
            }
            // Samples are copied unchanged only when their packing and values already suit PNG:
            // depth 1, 8 or 16 and no explicit Decode.
            if ((_bpc == 1 || _bpc == 8 || _bpc == 16) && _defaultDecode)
            {
                if (_colorSpace is GrayColorSpace || _colorSpace is RGBColorSpace)
                {
                    // _ccn - 1 gives colour type 0 for one gray component and 2 for three RGB
                    // components.
                    return CreatePNGImage(_width, _height, _bpc, _ccn, _ccn - 1, null, null, _samples);
                }
                // ICC-based data with fewer than four components is copied as well, with the
                // profile bytes embedded when a profile is returned.
                if (_colorSpace is ICCBasedColorSpace && _ccn < 4)
                {
                    ICC_Profile iCCProfile = ((ICCBasedColorSpace)_colorSpace).GetICCProfile();
                    return CreatePNGImage(_width, _height, _bpc, _ccn, _ccn - 1, (iCCProfile != null) ? iCCProfile.Data : null, null, _samples);
                }
            }
            // Every other case, such as four components, other depths or an explicit Decode array,
            // is converted pixel by pixel into 8-bit RGB with colour type 2.
            byte[] array5 = new byte[checked(_height * _width * 3)];
            for (int num13 = 0; num13 < _height; num13++)
            {
                for (int num14 = 0; num14 < _width; num14++)
                {
                    Color pixel3 = GetPixel(num14, num13);
                    int num15 = (num13 * _width + num14) * 3;
                    array5[num15] = pixel3.R;
                    array5[num15 + 1] = pixel3.G;
                    array5[num15 + 2] = pixel3.B;
                }
            }
            return CreatePNGImage(_width, _height, 8, 3, 2, null, null, array5);
        }
    }
}
