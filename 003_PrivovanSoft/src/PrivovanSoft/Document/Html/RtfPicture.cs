/*
 * Holds one RTF picture (its format, natural and goal size, scale, cropping and raw image bytes)
 * and writes it back out as an RTF \pict group. Dispatch receives control-word keywords with their
 * numeric parameters and fills the fields. Render reads the same fields back through the public
 * properties and emits the matching keywords, an optional property group and the bytes as hex
 * text. The metafile codes Dispatch accepts mirror the ones Render writes, so a recognized code
 * renders unchanged while an unrecognized one falls back to a fixed code. The Image constructor
 * builds a picture directly by re-encoding the image as PNG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace PrivovanSoft.Document.Html
{

    /// <summary>
    /// A picture node that marks itself as a picture through objectType; size, scale and crop
    /// values are stored as the raw integer parameters of their keywords, with no unit conversion
    /// in this class.
    /// </summary>
    internal class RtfPicture : RtfRenderable
    {
        /// <summary>
        /// Natural size, from the picw/pich parameters or, in the Image constructor, from the pixel
        /// size multiplied by 15.
        /// </summary>
        private int _picw;
        private int _pich;
        /// <summary>
        /// Goal size; 0 means unset, and then VisibleWidth and VisibleHeight fall back to _picw and
        /// _pich.
        /// </summary>
        private int _picwgoal;
        private int _pichgoal;
        /// <summary>
        /// Scale percentages; both constructors start them at 100, so a picture with no scale
        /// keywords keeps its size.
        /// </summary>
        private int _picscalex;
        private int _picscaley;
        /// <summary>
        /// Crop amounts are stored and rendered as given but take no part in VisibleWidth or
        /// VisibleHeight.
        /// </summary>
        private int _piccropt;
        private int _piccropb;
        private int _piccropl;
        private int _piccropr;
        private PictureType pictureType;
        /// <summary>
        /// Raw image bytes; when null, Render writes the group without any data.
        /// </summary>
        internal byte[] pictureData;
        /// <summary>
        /// Created in the constructor and never replaced, so Render can read Count without a null
        /// check.
        /// </summary>
        private RtfProperties properties;

        public PictureType Type
        {
            get { return pictureType; }
        }

        public int Width
        {
            get { return _picw; }
        }

        public int Height
        {
            get { return _pich; }
        }

        public int DesiredWidth
        {
            get { return _picwgoal; }
            set { _picwgoal = value; }
        }

        public int DesiredHeight
        {
            get { return _pichgoal; }
            set { _pichgoal = value; }
        }

        public int HScale
        {
            get { return _picscalex; }
            set { _picscalex = value; }
        }

        public int VScale
        {
            get { return _picscaley; }
            set { _picscaley = value; }
        }

        public int CropTop
        {
            get { return _piccropt; }
            set { _piccropt = value; }
        }

        public int CropBottom
        {
            get { return _piccropb; }
            set { _piccropb = value; }
        }

        public int CropLeft
        {
            get { return _piccropl; }
            set { _piccropl = value; }
        }

        public int CropRight
        {
            get { return _piccropr; }
            set { _piccropr = value; }
        }

        public int VisibleWidth
        {
            // The goal width wins when non-zero, then HScale is applied as a percentage and the
            // result truncated, e.g. goal 0, Width 1500, HScale 50 gives 1500 * 50 / 100 = 750.
            get { return (int)((DesiredWidth != 0 ? DesiredWidth : Width) * HScale / 100f); }
        }

        public int VisibleHeight
        {
            // Same rule as VisibleWidth on the vertical values, e.g. goal 900 with VScale 33 gives
            // 297.
            get { return (int)((DesiredHeight != 0 ? DesiredHeight : Height) * VScale / 100f); }
        }

        public byte[] PictureData
        {
            get { return pictureData; }
            set { pictureData = value; }
        }

        public RtfProperties Properties
        {
            get { return properties; }
        }


        /// <summary>
        /// Applies one parsed keyword to this picture; type keywords set pictureType and size,
        /// scale and crop keywords copy value into their field, while any other keyword is ignored.
        /// A later keyword of the same kind overwrites the earlier value.
        /// </summary>
        internal void Dispatch(RtfKeyword keyword, int value)
        {
            // These four keywords carry their picture type in DefaultValue, so value is not
            // consulted for them.
            if (keyword == RtfKeyword.kw_emfblip || keyword == RtfKeyword.kw_pngblip || keyword == RtfKeyword.kw_jpegblip || keyword == RtfKeyword.kw_macpict)
                pictureType = (PictureType)keyword.DefaultValue;
            else if (keyword == RtfKeyword.kw_pmmetafile)
            {
                // Maps the metafile parameter to a type; only 8 through 28 in steps of 4 are
                // recognized.
                switch (value)
                {
                    case 8:
                        pictureType = PictureType.OS2Metafile_PELS;
                        break;
                    case 12:
                        pictureType = PictureType.OS2Metafile_LOMETRIC;
                        break;
                    case 16:
                        pictureType = PictureType.OS2Metafile_HIMETRIC;
                        break;
                    case 20:
                        pictureType = PictureType.OS2Metafile_LOENGLISH;
                        break;
                    case 24:
                        pictureType = PictureType.OS2Metafile_HIENGLISH;
                        break;
                    case 28:
                        pictureType = PictureType.OS2Metafile_TWIPS;
                        break;
                    default:
                        // Every other value, including 4, lands here; Render writes this type back
                        // as 4.
                        pictureType = PictureType.OS2Metafile_ARBITRARY;
                        break;
                }
            }
            else if (keyword == RtfKeyword.kw_wmetafile)
            {
                // Only 2 through 8 are recognized; every other value, including 1, becomes
                // WindowsMetafile_TEXT, which Render writes back as 1.
                switch (value)
                {
                    case 2:
                        pictureType = PictureType.WindowsMetafile_LOMETRIC;
                        break;
                    case 3:
                        pictureType = PictureType.WindowsMetafile_HIMETRIC;
                        break;
                    case 4:
                        pictureType = PictureType.WindowsMetafile_LOENGLISH;
                        break;
                    case 5:
                        pictureType = PictureType.WindowsMetafile_HIENGLISH;
                        break;
                    case 6:
                        pictureType = PictureType.WindowsMetafile_TWIPS;
                        break;
                    case 7:
                        pictureType = PictureType.WindowsMetafile_ISOTROPIC;
                        break;
                    case 8:
                        pictureType = PictureType.WindowsMetafile_ANISOTROPIC;
                        break;
                    default:
                        pictureType = PictureType.WindowsMetafile_TEXT;
                        break;
                }
            }
            else if (keyword == RtfKeyword.kw_dibitmap)
                pictureType = PictureType.DIBitmap;
            else if (keyword == RtfKeyword.kw_wbitmap)
                pictureType = PictureType.DDBitmap;
            else if (keyword == RtfKeyword.kw_picw)
                _picw = value;
            else if (keyword == RtfKeyword.kw_pich)
                _pich = value;
            else if (keyword == RtfKeyword.kw_picwgoal)
                _picwgoal = value;
            else if (keyword == RtfKeyword.kw_pichgoal)
                _pichgoal = value;
            else if (keyword == RtfKeyword.kw_picscalex)
                _picscalex = value;
            else if (keyword == RtfKeyword.kw_picscaley)
                _picscaley = value;
            else if (keyword == RtfKeyword.kw_piccropt)
                _piccropt = value;
            else if (keyword == RtfKeyword.kw_piccropb)
                _piccropb = value;
            else if (keyword == RtfKeyword.kw_piccropl)
                _piccropl = value;
            else if (keyword == RtfKeyword.kw_piccropr)
                _piccropr = value;
        }

        /// <summary>
        /// Writes the complete picture group; state is not used here. The order is group start,
        /// \pict, optional property group, the ten size, scale and crop values, the format keyword,
        /// the hex data and group end, and the group ends last so that it closes everything written
        /// before it.
        /// </summary>
        internal override void Render(RtfState state, StringBuilder sb)
        {
            RtfKeyword.kw_groupbegin.Render(sb);
            RtfKeyword.kw_pict.Render(sb);

            // The property group is written only when at least one property exists; the star
            // keyword written first marks the group as an ignorable destination in RTF.
            if (properties.Count > 0)
            {
                RtfKeyword.kw_groupbegin.Render(sb);
                RtfKeyword.kw_star.Render(sb);
                RtfKeyword.kw_picprop.Render(sb);
                properties.Render(sb);
                RtfKeyword.kw_groupend.Render(sb);
            }

            // All ten values are written every time, including zeros and the default 100 scales.
            RtfKeyword.kw_picw.Render(sb, Width);
            RtfKeyword.kw_pich.Render(sb, Height);
            RtfKeyword.kw_picwgoal.Render(sb, DesiredWidth);
            RtfKeyword.kw_pichgoal.Render(sb, DesiredHeight);
            RtfKeyword.kw_picscalex.Render(sb, HScale);
            RtfKeyword.kw_picscaley.Render(sb, VScale);
            RtfKeyword.kw_piccropt.Render(sb, CropTop);
            RtfKeyword.kw_piccropb.Render(sb, CropBottom);
            RtfKeyword.kw_piccropl.Render(sb, CropLeft);
            RtfKeyword.kw_piccropr.Render(sb, CropRight);

            // Types without a case here write no format keyword at all.
            switch (pictureType)
            {
                case PictureType.Emf:
                    RtfKeyword.kw_emfblip.Render(sb);
                    break;
                case PictureType.Png:
                    RtfKeyword.kw_pngblip.Render(sb);
                    break;
                case PictureType.Jpeg:
                    RtfKeyword.kw_jpegblip.Render(sb);
                    break;
                case PictureType.QuickDraw:
                    RtfKeyword.kw_macpict.Render(sb);
                    break;
                case PictureType.DIBitmap:
                    RtfKeyword.kw_dibitmap.Render(sb);
                    break;
                case PictureType.DDBitmap:
                    RtfKeyword.kw_wbitmap.Render(sb);
                    break;
                case PictureType.OS2Metafile_ARBITRARY:
                    RtfKeyword.kw_pmmetafile.Render(sb, 4);
                    break;
                case PictureType.OS2Metafile_PELS:
                    RtfKeyword.kw_pmmetafile.Render(sb, 8);
                    break;
                case PictureType.OS2Metafile_LOMETRIC:
                    RtfKeyword.kw_pmmetafile.Render(sb, 12);
                    break;
                case PictureType.OS2Metafile_HIMETRIC:
                    RtfKeyword.kw_pmmetafile.Render(sb, 16);
                    break;
                case PictureType.OS2Metafile_LOENGLISH:
                    RtfKeyword.kw_pmmetafile.Render(sb, 20);
                    break;
                case PictureType.OS2Metafile_HIENGLISH:
                    RtfKeyword.kw_pmmetafile.Render(sb, 24);
                    break;
                case PictureType.OS2Metafile_TWIPS:
                    RtfKeyword.kw_pmmetafile.Render(sb, 28);
                    break;
                case PictureType.WindowsMetafile_TEXT:
                    RtfKeyword.kw_wmetafile.Render(sb, 1);
                    break;
                case PictureType.WindowsMetafile_LOMETRIC:
                    RtfKeyword.kw_wmetafile.Render(sb, 2);
                    break;
                case PictureType.WindowsMetafile_HIMETRIC:
                    RtfKeyword.kw_wmetafile.Render(sb, 3);
                    break;
                case PictureType.WindowsMetafile_LOENGLISH:
                    RtfKeyword.kw_wmetafile.Render(sb, 4);
                    break;
                case PictureType.WindowsMetafile_HIENGLISH:
                    RtfKeyword.kw_wmetafile.Render(sb, 5);
                    break;
                case PictureType.WindowsMetafile_TWIPS:
                    RtfKeyword.kw_wmetafile.Render(sb, 6);
                    break;
                case PictureType.WindowsMetafile_ISOTROPIC:
                    RtfKeyword.kw_wmetafile.Render(sb, 7);
                    break;
                case PictureType.WindowsMetafile_ANISOTROPIC:
                    RtfKeyword.kw_wmetafile.Render(sb, 8);
                    break;
            }

            if (pictureData != null)
            {
                // A space and newline end the last control word so the first hex digit is not read
                // as part of it.
                sb.Append(" \n");
                for (int i = 0; i < pictureData.Length; i++)
                {
                    // Each byte becomes two lowercase hex digits, e.g. 10 becomes "0a" and 255
                    // becomes "ff".
                    sb.Append(pictureData[i].ToString("x2"));
                    // A newline follows every 50th byte, so each full line holds 100 hex
                    // characters and a 120-byte picture takes three lines.
                    if ((i + 1) % 50 == 0)
                        sb.Append('\n');
                }
            }

            RtfKeyword.kw_groupend.Render(sb);
        }

        /// <summary>
        /// Sets up an empty picture with an empty property list, 100% scales, zero sizes and crops,
        /// and no data.
        /// </summary>
        protected internal RtfPicture()
        {
            objectType = RtfObjectType.Picture;
            properties = new RtfProperties();
            _picscalex = 100;
            _picscaley = 100;
        }

        /// <summary>
        /// Creates a new instance of the RtfPicture class from the specified Image instance.
        /// </summary>
        /// <param name="image">The image to load the picture from.</param>
        public RtfPicture(Image image)
            : this()
        {
            // Pixel size times 15, e.g. a 100 x 40 image gives _picw 1500 and _pich 600; the goal
            // size stays 0, so VisibleWidth returns 1500.
            _picw = image.Width * 15;
            _pich = image.Height * 15;

            HScale = VScale = 100;

            // The picture is always stored as PNG, whatever format the source image had.
            pictureType = PictureType.Png;
            MemoryStream ms = new MemoryStream();
            image.Save(ms, ImageFormat.Png);
            // ToArray returns the stream's written bytes as a new array, so the stream can be
            // disposed right after.
            pictureData = ms.ToArray();

            ms.Dispose();
            ms = null;
        }

    }

}
