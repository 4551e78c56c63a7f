/*
 * Low-level helpers that turn parsed RTF state into PDF content-stream fragments: byte scanners
 * for hex and decimal numbers, a lookup for the closing position of the enclosing bracket group,
 * tracking and drawing of underline and strikeout spans, background-colour rectangles, and image
 * decoding and placement. Spans live in TextFormat lists: an entry is added with item 1 when a
 * span opens and changed to item 3 when a later call closes it, while SetCurxUline and
 * SetCurxStrikeout keep open starts at the current x. ShowUline and ShowStrike then draw the
 * closed spans and drop them. ShowImage runs each stored image through CreateImgRtf, registers it
 * with Pictures and returns its placement operators, which ShowBkColor may append after its
 * rectangles. The methods share state through the TextFormat lists, its posRtf position and the
 * PageProperties cursor curx/cury.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing.Drawing2D;

namespace cyvera
{
    public partial class Parser
    {
        /// <summary>
        /// Value-only form of the ref overload below: it copies the start position, so the caller's
        /// index does not move, and returns the parsed value (or -1) rather than a position.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public
        int ReadHex(byte[] _rtfByte, int PosStringRtf, int kolChar)
        {
            int NachPos; NachPos = PosStringRtf;
            NachPos = ReadHex(_rtfByte, ref NachPos, kolChar);
            return NachPos;
        }
        /// <summary>
        /// Parses up to kolChar hex digits (0-9, a-f, A-F) starting at PosStringRtf and returns
        /// their value, or -1 if the first byte is not a hex digit. On success PosStringRtf is left
        /// on the last digit consumed, not one past it, so a caller's loop increment steps over the
        /// number. Example: bytes "1F7" at position p with kolChar 2 give 0x1F = 31 and leave the
        /// position at p+1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public
        int ReadHex(byte[] _rtfByte, ref int PosStringRtf, int kolChar)
        {
            int i, _zv;

            // The outer loop body runs once; every path out of it is a return or a break.
            for (; ; )
            {
                i = 0; _zv = 0;
                // Reject at once unless the first byte is a digit, a lowercase a-f or an uppercase
                // A-F.
                if (_rtfByte[PosStringRtf + i] < 0x30 || _rtfByte[PosStringRtf + i] > 0x39)
                    if (_rtfByte[PosStringRtf + i] < 0x61 || _rtfByte[PosStringRtf + i] > 0x66)
                        if (_rtfByte[PosStringRtf + i] < 0x41 || _rtfByte[PosStringRtf + i] > 0x46)
                            return -1;

                // Scanning stops at the first non-hex byte or once kolChar digits are read; there
                // is no length check, so the buffer must hold a non-hex byte after the number or
                // enough digits to reach the limit.
                while ((_rtfByte[PosStringRtf + i] >= 0x30 && _rtfByte[PosStringRtf + i] <= 0x39) || (_rtfByte[PosStringRtf + i] >= 0x61 && _rtfByte[PosStringRtf + i] <= 0x66) || (_rtfByte[PosStringRtf + i] >= 0x41 && _rtfByte[PosStringRtf + i] <= 0x46))
                {
                    // kolChar is decremented before the limit test, so at least one digit is read
                    // even when kolChar is zero or negative.
                    kolChar--;
                    _zv = _zv * 16;
                    // Each digit shifts the total one hex place; A/a maps to 10 through F/f to 15.
                    if (_rtfByte[PosStringRtf + i] >= 0x30 && _rtfByte[PosStringRtf + i] <= 0x39)
                        _zv = _zv + (_rtfByte[PosStringRtf + i] - 0x30);
                    else if (_rtfByte[PosStringRtf + i] >= 0x41 && _rtfByte[PosStringRtf + i] <= 0x46)
                        _zv = _zv + (10 + (_rtfByte[PosStringRtf + i] - 0x41));
                    else
                        _zv = _zv + (10 + (_rtfByte[PosStringRtf + i] - 0x61));
                    i++;
                    if (kolChar < 1)
                        break;
                }
                break;
            }
            // i is the count of digits read, so this leaves the position on the last of them.
            PosStringRtf = PosStringRtf + (i - 1);
            return _zv;
        }
        /// <summary>
        /// Value-only form of the ref overload below; the caller's position is copied and left
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public
        int ReadInt(byte[] _rtfByte, int PosStringRtf)
        {
            int NachPos; NachPos = PosStringRtf;
            NachPos = ReadInt(_rtfByte, ref NachPos);
            return NachPos;
        }
        /// <summary>
        /// Parses an optionally negative decimal integer at PosStringRtf, returning its value or -1
        /// when no digit follows the optional minus sign. The position is left on the last digit.
        /// Example: "-12 " at p gives -12 and leaves the position at p+2, one step for the sign and
        /// one more for the second digit.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public
        int ReadInt(byte[] _rtfByte, ref int PosStringRtf)
        {
            int i, _zv, _znak;

            i = 0; _zv = 0; _znak = 1;
            // A leading minus sign is consumed here even if no digit follows, so on a -1 return
            // the ref position has already moved past it.
            if (_rtfByte[PosStringRtf + i] == 0x2D)
            {
                _znak = -1;
                PosStringRtf = PosStringRtf + 1;
            }
            if (_rtfByte[PosStringRtf + i] < 0x30 || _rtfByte[PosStringRtf + i] > 0x39)
                return -1;

            // As in ReadHex, the scan stops only at a non-digit byte, so the number must be
            // followed by one inside the buffer.
            while (_rtfByte[PosStringRtf + i] >= 0x30 && _rtfByte[PosStringRtf + i] <= 0x39)
            {
                _zv = _zv * 10;
                _zv = _zv + ((int)_rtfByte[PosStringRtf + i] - 0x30);
                i++;
            }
            PosStringRtf = PosStringRtf + (i - 1);
            return _zv * _znak;
        }

       /// <summary>
       /// Finds the closing position of the bracket group around pos, treating arPosOpenBrackets
       /// and arPosCloseBrackets as parallel lists indexed alike. It walks backward to the last
       /// group opened before pos, then from that index further back to the first group whose close
       /// lies after pos. Example: opens [0, 5] and closes [20, 10]: pos 7 gives 10, pos 12 gives
       /// 20.
       /// </summary>
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        int OpenBracket(TextFormat textformat, int pos)
        {
            int iPos; iPos = 0;
            iPos = textformat.arPosOpenBrackets.Count - 1;
            for (; iPos >= 0; iPos--)
                if ((int)textformat.arPosOpenBrackets[iPos] < pos)
                {
                    for (; iPos >= 0; iPos--)
                        if ((int)textformat.arPosCloseBrackets[iPos] > pos)
                        {
                            return (int)textformat.arPosCloseBrackets[iPos];
                        }
                    break;
                }

            // Reached only after the loops have run iPos down to -1, so this always tests
            // arPosCloseBrackets[0], which must exist: pos itself is returned when it is at or
            // past that close, otherwise that close.
            if (pos >= (int)textformat.arPosCloseBrackets[iPos + 1])
            {
                return pos;
            }
            else
            {
                return (int)textformat.arPosCloseBrackets[iPos + 1];
            }
        }
        /// <summary>
        /// Records underline spans in arUline. An itype of 1 opens a span and is simply appended.
        /// Any other itype closes spans: entries ending at or before posEnd that are still open
        /// (item 1) become item 3, ready for ShowUline, and take the item of the last arColor entry
        /// as their colour; other such entries are removed. The new entry is then appended with its
        /// own itype.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        void AddUnderlineList(int itype, int posEnd, float posBegin, TextFormat textformat)
        {
            if (itype == 1)
            {
                textformat.arUline.Add(new PosStruct(posBegin, posEnd, itype, 0));
                return;
            }
            // Walking from the end lets RemoveAt run without skipping entries.
            for (int i = textformat.arUline.Count - 1; i >= 0; i--)
            {
                if (((PosStruct)textformat.arUline[i]).epos <= posEnd)
                {
                    // PosStruct must be a reference type for these assignments through a cast to
                    // compile, so they change the list entry in place; arColor must hold at least
                    // one entry whenever an open span is closed here.
                    if (((PosStruct)textformat.arUline[i]).item == 1)
                    {
                        ((PosStruct)textformat.arUline[i]).item = 3;
                        ((PosStruct)textformat.arUline[i]).item2 = ((PosStruct)textformat.arColor[textformat.arColor.Count - 1]).item;
                    }
                    else
                        textformat.arUline.RemoveAt(i);
                }
            }
            textformat.arUline.Add(new PosStruct(posBegin, posEnd, itype, 0));
        }
        /// <summary>
        /// Same bookkeeping as AddUnderlineList for arStrike, except that closed spans get no
        /// colour; ShowStrike draws them in black.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        void AddStrikeoutList(int itype, int posEnd, float posBegin, TextFormat textformat)
        {
            if (itype == 1)
            {
                textformat.arStrike.Add(new PosStruct(posBegin, posEnd, itype, 0));
                return;
            }
            for (int i = textformat.arStrike.Count - 1; i >= 0; i--)
            {
                if (((PosStruct)textformat.arStrike[i]).epos <= posEnd)
                {
                    if (((PosStruct)textformat.arStrike[i]).item == 1)
                    {
                        ((PosStruct)textformat.arStrike[i]).item = 3;
                    }
                    else
                        textformat.arStrike.RemoveAt(i);
                }
            }
            textformat.arStrike.Add(new PosStruct(posBegin, posEnd, itype, 0));
        }
        /// <summary>
        /// Moves the start of every still-open underline (item 1) to pcp.curx, so the start follows
        /// the pen until the span is closed to item 3, after which this loop no longer touches it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        void SetCurxUline(TextFormat textformat, PageProperties pcp)
        {
            for (int i = textformat.arUline.Count - 1; i >= 0; i--)
            {
                if (((PosStruct)textformat.arUline[i]).item == 1)
                {
                    ((PosStruct)textformat.arUline[i]).bpos = pcp.curx;
                }
            }
        }
        /// <summary>
        /// Same as SetCurxUline for the open strikeout spans in arStrike.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        void SetCurxStrikeout(TextFormat textformat, PageProperties pcp)
        {
            for (int i = textformat.arStrike.Count - 1; i >= 0; i--)
            {
                if (((PosStruct)textformat.arStrike[i]).item == 1)
                {
                    ((PosStruct)textformat.arStrike[i]).bpos = pcp.curx;
                }
            }

        }


        /// <summary>
        /// Splits a packed integer into three parts and writes each as a fraction of 255 with three
        /// decimals, low part first, separated by spaces. The low byte is used whole; the middle
        /// and high parts are computed as (value - 255) / 256 and (value - 65535) / 65536 without
        /// flooring. Example: 255 gives "1.000 .000 .000", as the format "#.000" drops a leading
        /// zero.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        string GetNumColor(int color)
        {
            float k, kj, n;
            k = 0; kj = 0; n = 0;
            if (color > 65535)
            {
                n = color - 65535;
                n = n / 65536;
            }
            color = color % 65536;
            if (color > 255)
            {
                kj = color - 255;
                kj = kj / 256;
            }
            color = color % 256;
            if (color > 0)
                k = color;
            // CultureInfo("") is the invariant culture, so a dot is the decimal separator whatever
            // the machine's locale.
            return (k / 255).ToString("#.000", new CultureInfo("")) + " " + (kj / 255).ToString("#.000", new CultureInfo("")) + " " + (n / 255).ToString("#.000", new CultureInfo(""));
        }
        /// <summary>
        /// Returns the highest index, searched downward from the end, whose arColorBk entry is
        /// still open at posRtf (its posClose lies after it). Index 0 is never tested and is
        /// returned when no higher entry matches; an empty list gives -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        int SetColorBkIndexPos(TextFormat format)
        {
            int FormatIndexBk = format.arColorBk.Count - 1;
            for (; FormatIndexBk >= 1; FormatIndexBk--)
            {
                if (((ColorBkStruct)format.arColorBk[FormatIndexBk]).posClose > format.posRtf)
                {
                    break;
                }
            }

            return FormatIndexBk;
        }
        /// <summary>
        /// Same search as SetColorBkIndexPos over arColorBk2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        int SetColorBkIndexPos2(TextFormat format)
        {
            int FormatIndexBk2 = format.arColorBk2.Count - 1;
            for (; FormatIndexBk2 >= 1; FormatIndexBk2--)
            {
                if (((ColorBkStruct)format.arColorBk2[FormatIndexBk2]).posClose > format.posRtf)
                {
                    break;
                }
            }

            return FormatIndexBk2;
        }
        /// <summary>
        /// Decodes the last entry of Image from hex text to picture bytes, sizes it and re-encodes
        /// it, replacing that entry's data, width, height and display size in place. Returns false
        /// only for an empty list; decoding errors are thrown to the caller, which ShowImage
        /// catches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        bool CreateImgRtf(ArrayList Image, PdfMetamorphosis.CTextStyle tstyle, TextFormat cureft)
        {
            if (Image.Count > 0)
            {
                int kl = Image.Count - 1;
                // Two hex characters give one byte, hence half the length plus one as capacity.
                ByteClass Img = new ByteClass(((ImgStruct)Image[kl]).image.len / 2 + 1);
                for (int i = 0; i < ((ImgStruct)Image[kl]).image.len; i = i + 2)
                {
                    // Each pair of characters is read with ReadHex limited to two digits.
                    Img.Add((byte)ReadHex(((ImgStruct)Image[kl]).image.b, i, 2));
                }
                Img.Add("\r");
                MemoryStream ms = new MemoryStream(Img.b);
                System.Drawing.Image image = System.Drawing.Image.FromStream(ms);
                MemoryStream qswms = new MemoryStream();

                // ImageQuality is a percentage; for typeImage 1 it scales the pixel size, so 50
                // turns 800 x 600 into 400 x 300, the +0.5 rounding to nearest.
                float im_quality = tstyle.ImageQuality / 100.0f;

                if (((ImgStruct)Image[kl]).typeImage == 1)
                {
                    ((ImgStruct)Image[kl]).width = (int)(im_quality * (float)image.Width + 0.5);
                    ((ImgStruct)Image[kl]).heigth = (int)(im_quality * (float)image.Height + 0.5);
                }
                else
                {
                    ((ImgStruct)Image[kl]).width = image.Width;
                    ((ImgStruct)Image[kl]).heigth = image.Height;
                }
                // A zero display size falls back to the pixel size just computed.
                if (((ImgStruct)Image[kl]).dposx == 0)
                {
                    ((ImgStruct)Image[kl]).dposx = ((ImgStruct)Image[kl]).width;
                }
                if (((ImgStruct)Image[kl]).dposy == 0)
                {
                    ((ImgStruct)Image[kl]).dposy = ((ImgStruct)Image[kl]).heigth;
                }
                // The entry's scale factors apply only when shpPosClose lies before posRtf;
                // otherwise the display size is kept as it is.
                if (cureft.shpPosClose < cureft.posRtf)
                {
                    ((ImgStruct)Image[kl]).dposx = ((ImgStruct)Image[kl]).dposx * ((ImgStruct)Image[kl]).scalx;
                    ((ImgStruct)Image[kl]).dposy = ((ImgStruct)Image[kl]).dposy * ((ImgStruct)Image[kl]).scaly;
                }

                // typeImage 1 is re-encoded as JPEG at the new size; every other type goes through
                // the PNG path below.
                if (((ImgStruct)Image[kl]).typeImage == 1)
                {
                    if (tstyle.ImageQuality == 100)
                    {
                        Bitmap imw = new Bitmap(image, ((ImgStruct)Image[kl]).width, ((ImgStruct)Image[kl]).heigth);
                        imw.Save(qswms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    else
                    {
                        Bitmap imw1 = new Bitmap(image, ((ImgStruct)Image[kl]).width, ((ImgStruct)Image[kl]).heigth);
                        imw1.Save(qswms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    // GetBuffer returns the stream's whole internal array, which can be longer
                    // than the data written, so only qswms.Length bytes are copied.
                    byte[] tbuffer = qswms.GetBuffer();
                    ((ImgStruct)Image[kl]).image.Clear();
                    ((ImgStruct)Image[kl]).image = new ByteClass((int)qswms.Length);
                    for (int iaaa = 0; iaaa < qswms.Length; iaaa++)
                    {
                        ((ImgStruct)Image[kl]).image.Add(tbuffer[iaaa]);
                    }
                    qswms.Close();
                    ms.Close();
                    ((ImgStruct)Image[kl]).image.Add("\r");
                }
                else
                {
                    Bitmap imi = new Bitmap(image, ((ImgStruct)Image[kl]).width, ((ImgStruct)Image[kl]).heigth);

                    // The resized picture is drawn onto a fresh bitmap through a remap table that
                    // turns fully transparent black pixels into opaque white.
                    Bitmap img = new Bitmap(imi.Width, imi.Height);
                    
                    ImageAttributes ia = new ImageAttributes();
                    ColorMap[] colormap = new ColorMap[1];
                    colormap[0] = new ColorMap();
                    colormap[0].OldColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
                    colormap[0].NewColor = System.Drawing.Color.White;
                    ia.SetRemapTable(colormap, ColorAdjustType.Bitmap);
                    Graphics gr = Graphics.FromImage(img);
                    gr.DrawImage( imi, new Rectangle(0, 0, imi.Width, imi.Height), 0, 0, imi.Width, imi.Height, GraphicsUnit.Pixel, ia);

                    ((ImgStruct)Image[kl]).width = imi.Width;
                    ((ImgStruct)Image[kl]).heigth = imi.Height;
                    // ShowImage decodes these PNG bytes back into a Bitmap before registering
                    // them.
                    img.Save(qswms, ImageFormat.Png);

                    byte[] tbuffer = qswms.GetBuffer();
                    ((ImgStruct)Image[kl]).image.Clear();
                    ((ImgStruct)Image[kl]).image = new ByteClass(tbuffer.Length);
                    for (int iaaa = 0; iaaa < tbuffer.Length; iaaa++)
                    {
                        ((ImgStruct)Image[kl]).image.Add(tbuffer[iaaa]);
                    }
                    qswms.Close();
                    ms.Close();
                    ((ImgStruct)Image[kl]).image.Add("\r");
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the PDF content for every image in cureft.arImage and registers each with Pic.
        /// Text output is closed with ET before the images and reopened with BT after; each image
        /// is wrapped in q/Q and placed with a cm matrix that scales the unit image square to dposx
        /// by dposy at the computed origin, then drawn with Do. Entries with no data, or whose
        /// processing throws, are removed; drawn entries stay in the list. posRtf is stepped back
        /// by one on every call, whether or not images were present.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        ByteClass ShowImage(XRef xref, Pictures Pic, TextFormat cureft, PageProperties pcp, PdfMetamorphosis.CTextStyle tstyle)
        {
            ByteClass pstbImg = new ByteClass();
            if (cureft.arImage.Count > 0)
            {
                pstbImg.Add("ET\r");
                // Iterating from the end keeps RemoveAt from shifting entries still to be visited.
                for (int kl = cureft.arImage.Count - 1; kl >= 0; kl--)
                {
                    try
                    {
                        if (((ImgStruct)cureft.arImage[kl]).image.len == 0)
                        {
                            cureft.arImage.RemoveAt(kl);
                            continue;
                        }
                        // CreateImgRtf works on the last entry of the list it is given, so it
                        // receives a list holding only the current entry.
                        CreateImgRtf(new ArrayList { cureft.arImage[kl] }, tstyle, cureft);
                        // JPEG bytes from the typeImage 1 path are passed as they are; PNG bytes
                        // are decoded to a Bitmap first.
                        if (((ImgStruct)cureft.arImage[kl]).typeImage == 1)
                        {
                            Pic.AddPicture(xref, ((ImgStruct)cureft.arImage[kl]).image, ((ImgStruct)cureft.arImage[kl]).width, ((ImgStruct)cureft.arImage[kl]).heigth);
                        }
                        else
                        {
                            MemoryStream ms = new MemoryStream(((ImgStruct)cureft.arImage[kl]).image.b);
                            Image img = Image.FromStream(ms);
                            Bitmap bmp = (Bitmap)img;
                            Pic.AddPicture(xref, bmp, ((ImgStruct)cureft.arImage[kl]).width, ((ImgStruct)cureft.arImage[kl]).heigth);
                            ms.Close();
                        }
                        pstbImg.Add("q\r");
                        // The matrix is dposx 0 0 dposy x y: a scale to the display size followed
                        // by a move to the origin.
                        pstbImg.Add(((ImgStruct)cureft.arImage[kl]).dposx.ToString("#.000", new CultureInfo("")));
                        pstbImg.Add(" 0 0 ");
                        pstbImg.Add(((ImgStruct)cureft.arImage[kl]).dposy.ToString("#.000", new CultureInfo("")));
                        pstbImg.Add((byte)' ');
                        if (cureft.shpPosClose > cureft.posRtf)
                        {
                            if (cureft.shpwr == 3)
                                pstbImg.Add(((ImgStruct)cureft.arImage[kl]).bposx.ToString("#.000", new CultureInfo("")));
                            else
                                pstbImg.Add(((ImgStruct)cureft.arImage[kl]).bposx.ToString("#.000", new CultureInfo("")));
                        }
                        else
                            pstbImg.Add(((ImgStruct)cureft.arImage[kl]).bposx.ToString("#.000", new CultureInfo("")));
                        pstbImg.Add((byte)' ');
                        // dop, the display height, is set only inside a shape (shpPosClose after
                        // posRtf); outside it stays 0, so there the y origin is bposy + 3 minus
                        // AddHeigthLine.
                        float dop = 0;
                        if (cureft.shpPosClose > cureft.posRtf)
                        {
                            dop = ((ImgStruct)cureft.arImage[kl]).dposy;
                        }
                        if (cureft.shpPosClose > cureft.posRtf)
                        {
                            // Inside a shape, shpwr 1 adds the display height and the line height
                            // to bposy; for any other shpwr the value written equals bposy.
                            if (cureft.shpwr == 1)
                                pstbImg.Add((((ImgStruct)cureft.arImage[kl]).bposy + (dop) + AddHeigthLine(cureft)).ToString("#.000", new CultureInfo("")));
                            else if (cureft.shpwr == 3)
                                pstbImg.Add((((ImgStruct)cureft.arImage[kl]).bposy + 0 * dop - 0 * AddHeigthLine(cureft)).ToString("#.000", new CultureInfo("")));
                            else
                                pstbImg.Add(((ImgStruct)cureft.arImage[kl]).bposy.ToString("#.000", new CultureInfo("")));
                        }
                        else
                            pstbImg.Add((((ImgStruct)cureft.arImage[kl]).bposy + 3 - (AddHeigthLine(cureft)) - (dop)).ToString("#.000", new CultureInfo("")));
                        pstbImg.Add(" cm\r/I");
                        // The image name /I<n> uses the last index of Pic.ImgTable after
                        // AddPicture.
                        pstbImg.Add((Pic.ImgTable.Count - 1).ToString());
                        pstbImg.Add(" Do\rQ\r");

                    }
                    catch
                    {
                        // Any failure while decoding, registering or placing drops the image from
                        // the list.
                        cureft.arImage.RemoveAt(kl);
                    }
                }
                pstbImg.Add("BT\r");

            }
            cureft.posRtf--;
            return pstbImg;

        }
        /// <summary>
        /// Emits filled and stroked rectangles (re B) for background colours from three lists in
        /// cureft and returns them, with pstbImg appended after them when any rectangle was drawn.
        /// Fill (rg) and stroke (RG) get the same colour, so the outline matches the fill.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        ByteClass ShowBkColor(TextFormat cureft, PageProperties pcp, Colors _color, ByteClass pstbImg)
        {
            ByteClass pstb = new ByteClass();
            int index = cureft.arColorBkWidth.Count - 1;
            bool bk = false;
            // arColorBkWidth entries take part only once bposx is set; the colour comes from the
            // entry's colour number and shading.
            if (cureft.arColorBkWidth.Count >= 1)
            {
                for (; index >= 0; index--)
                {
                    if (((ColorBkStruct)cureft.arColorBkWidth[index]).bposx != 0.0f)
                    {
                        pstb.Add(_color.GetColorByNum(((ColorBkStruct)cureft.arColorBkWidth[index]).color
                           , ((ColorBkStruct)cureft.arColorBkWidth[index]).shading));
                        pstb.Add(" rg ");
                        pstb.Add(_color.GetColorByNum(((ColorBkStruct)cureft.arColorBkWidth[index]).color
                            , ((ColorBkStruct)cureft.arColorBkWidth[index]).shading));
                        pstb.Add(" RG\r");
                        pstb.Add(((ColorBkStruct)cureft.arColorBkWidth[index]).bposx.ToString("#.000",
                            new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add(((ColorBkStruct)cureft.arColorBkWidth[index]).bposy.ToString("#.000",
                            new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add(((ColorBkStruct)cureft.arColorBkWidth[index]).dposx.ToString("#.000",
                            new CultureInfo("")));
                        pstb.Add(" ");
                        // A zero height means the area is still open: the rectangle's height is
                        // cury - bposy and the entry is kept for the next call. A set height is
                        // drawn once and the entry removed.
                        if (((ColorBkStruct)cureft.arColorBkWidth[index]).dposy == 0)
                        {
                            pstb.Add((pcp.cury - ((ColorBkStruct)cureft.arColorBkWidth[index]).bposy).ToString("#.000",
                                new CultureInfo("")));

                        }
                        else
                        {
                            pstb.Add(((ColorBkStruct)cureft.arColorBkWidth[index]).dposy.ToString("#.000",
                            new CultureInfo("")));
                            cureft.arColorBkWidth.RemoveAt(index);
                        }

                        pstb.Add(" re B \r");
                        bk = true;
                    }

                }
            }
            index = cureft.arColorBk2.Count - 1;
            bool bk2 = false;
            // arColorBk2 and arColorBk are walked only down to index 1, so entry 0 is never drawn
            // or removed, matching SetColorBkIndexPos, which falls back to it.
            if (cureft.arColorBk2.Count > 1)
            {
                for (; index >= 1; index--)
                {
                    // An entry is drawn only when it has a non-zero colour number, a set x and
                    // width, and entry 0 of the colour table is black.
                    if (((ColorBkStruct)cureft.arColorBk2[index]).color != 0
                        && ((ColorOne)_color.ColorTable[0]).r == 0
                        && ((ColorOne)_color.ColorTable[0]).g == 0
                        && ((ColorOne)_color.ColorTable[0]).b == 0
                        && ((ColorBkStruct)cureft.arColorBk2[index]).bposx != 0.0f
                        && ((ColorBkStruct)cureft.arColorBk2[index]).dposx != 0.0f)
                    {
                        // The rectangle is adjusted by a tenth of the negated height: with dposy
                        // -10, _gor is 1, so y drops by 0.11 and the height becomes -10.69.
                        float _gor = 0;
                        float _hfg = 0 - ((ColorBkStruct)cureft.arColorBk2[index]).dposy;
                        _gor = _gor + ((float).1 * _hfg);
                        pstb.Add(_color.GetColorByNum(((ColorBkStruct)cureft.arColorBk2[index]).color));
                        pstb.Add(" rg ");
                        pstb.Add(_color.GetColorByNum(((ColorBkStruct)cureft.arColorBk2[index]).color));
                        pstb.Add(" RG\r");
                        pstb.Add(((ColorBkStruct)cureft.arColorBk2[index]).bposx.ToString("#.000",
                           new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add((((ColorBkStruct)cureft.arColorBk2[index]).bposy - _gor * .11).ToString("#.000",
                            new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add(((ColorBkStruct)cureft.arColorBk2[index]).dposx.ToString("#.000",
                           new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add((((ColorBkStruct)cureft.arColorBk2[index]).dposy - _gor * .69).ToString("#.000",
                            new CultureInfo("")));
                        pstb.Add(" re B \r");
                        bk2 = true;
                    }
                    // Entries whose group has closed by posRtf are removed; open ones have their
                    // geometry zeroed, so the bposx and dposx tests skip them until new
                    // coordinates are filled in.
                    if (((ColorBkStruct)cureft.arColorBk2[index]).posClose <= cureft.posRtf)
                    {
                        cureft.arColorBk2.RemoveAt(index);
                    }
                    else
                    {
                        ((ColorBkStruct)cureft.arColorBk2[index]).bposx = 0;
                        ((ColorBkStruct)cureft.arColorBk2[index]).bposy = 0;
                        ((ColorBkStruct)cureft.arColorBk2[index]).dposx = 0;
                        ((ColorBkStruct)cureft.arColorBk2[index]).dposy = 0;
                    }

                }
            }
            index = cureft.arColorBk.Count - 1;
            if (cureft.arColorBk.Count > 1)
            {
                for (; index >= 1; index--)
                {
                    if (((ColorBkStruct)cureft.arColorBk[index]).color != 0
                        && ((ColorBkStruct)cureft.arColorBk[index]).dposx != 0.0f
                        && ((ColorOne)_color.ColorTable[0]).r == 0
                        && ((ColorOne)_color.ColorTable[0]).g == 0
                        && ((ColorOne)_color.ColorTable[0]).b == 0
                        && ((ColorBkStruct)cureft.arColorBk[index]).bposx != 0.0f)
                    {
                        float _gor = 0;
                        float _hfg = 0 - ((ColorBkStruct)cureft.arColorBk[index]).dposy;
                        _gor = _gor + ((float)0.1 * _hfg);
                        pstb.Add(_color.GetColorByNum(((ColorBkStruct)cureft.arColorBk[index]).color));
                        pstb.Add(" rg ");
                        pstb.Add(_color.GetColorByNum(((ColorBkStruct)cureft.arColorBk[index]).color));
                        pstb.Add(" RG\r");
                        pstb.Add(((ColorBkStruct)cureft.arColorBk[index]).bposx.ToString("#.000",
                           new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add((((ColorBkStruct)cureft.arColorBk[index]).bposy - _gor * .11).ToString("#.000",
                            new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add(((ColorBkStruct)cureft.arColorBk[index]).dposx.ToString("#.000",
                           new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add((((ColorBkStruct)cureft.arColorBk[index]).dposy - _gor * .69).ToString("#.000",
                            new CultureInfo("")));
                        pstb.Add(" re B \r");
                        // Drawing from arColorBk also sets bk2, which only feeds the combined test
                        // below.
                        bk2 = true;
                    }
                    if (((ColorBkStruct)cureft.arColorBk[index]).posClose <= cureft.posRtf)
                    {
                        cureft.arColorBk.RemoveAt(index);
                    }
                    else
                    {
                        ((ColorBkStruct)cureft.arColorBk[index]).bposx = 0;
                        ((ColorBkStruct)cureft.arColorBk[index]).bposy = 0;
                        ((ColorBkStruct)cureft.arColorBk[index]).dposx = 0;
                        ((ColorBkStruct)cureft.arColorBk[index]).dposy = 0;
                    }

                }
            }

            // Putting the images after the rectangles makes them paint over the backgrounds;
            // pstbImg is cleared so that content appears only in the returned buffer.
            if (bk2 || bk)
            {
                pstb.Add(pstbImg);
                pstbImg.Clear();
            }
            return pstb;
        }
        /// <summary>
        /// Draws each closed underline (item 3) as a stroked path of width 0.7 with butt caps in
        /// its recorded colour, between ET and BT, and removes it from arUline whether or not it
        /// was drawn. The path runs from bpos to pcp.curx, or to posEndWordPdf at the end of a
        /// line, and is skipped when that end is not past bpos.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        ByteClass ShowUline(TextFormat cureft, PageProperties pcp, Colors _color)
        {
            ByteClass pstb = new ByteClass();
            int index = cureft.arUline.Count - 1;
            for (; index >= 0; index--)
            {
                if (((PosStruct)cureft.arUline[index]).item == 3)
                {
                    if ((!cureft.endLine && ((PosStruct)cureft.arUline[index]).bpos < pcp.curx)
                        || (cureft.endLine && ((PosStruct)cureft.arUline[index]).bpos < cureft.posEndWordPdf))
                    {
                        pstb.Add("ET\r");
                        pstb.Add("q\r");
                        pstb.Add(_color.GetColorByNum(((PosStruct)cureft.arUline[index]).item2));
                        pstb.Add(" RG ");
                        pstb.Add(" 0.7 w 0 J ");
                        pstb.Add(((PosStruct)cureft.arUline[index]).bpos.ToString("#.00",
                            new CultureInfo("")));

                        pstb.Add(" ");
                        // The underline sits at cury - maxHeigthLine - maxUpAdd + maxDnAdd - 2;
                        // with cury 700, height 12 and no extras that is 686.
                        if (cureft.tt == 1)
                        {
                            pstb.Add((pcp.cury - cureft.maxHeigthLine - cureft.maxUpAdd + cureft.maxDnAdd - 2).ToString("#.00", new CultureInfo("")));
                        }
                        else
                        {
                            pstb.Add((pcp.cury - cureft.maxHeigthLine - cureft.maxUpAdd + cureft.maxDnAdd - 2).ToString("#.00", new CultureInfo("")));
                        }
                        pstb.Add(" m ");
                        pstb.Add(((cureft.endLine) ? cureft.posEndWordPdf : pcp.curx).ToString("#.00", new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add((pcp.cury - cureft.maxHeigthLine - cureft.maxUpAdd + cureft.maxDnAdd - 2).ToString("#.00", new CultureInfo("")));
                        pstb.Add(" l ");
                        pstb.Add("S\r");
                        pstb.Add("Q\r");
                        pstb.Add("BT     \r");
                    }
                    cureft.arUline.RemoveAt(index);
                }
            }
            return pstb;
        }
        /// <summary>
        /// Same rules as ShowUline for arStrike, but always drawn in black (0 G) and at mid-line
        /// height.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private
        ByteClass ShowStrike(TextFormat cureft, PageProperties pcp)
        {
            ByteClass pstb = new ByteClass();
            int index = cureft.arStrike.Count - 1;
            for (; index >= 0; index--)
            {
                if (((PosStruct)cureft.arStrike[index]).item == 3)
                {
                    if ((!cureft.endLine && ((PosStruct)cureft.arStrike[index]).bpos < pcp.curx)
                        || (cureft.endLine && ((PosStruct)cureft.arStrike[index]).bpos < cureft.posEndWordPdf))
                    {
                        pstb.Add("ET\r");
                        pstb.Add("q\r");
                        pstb.Add("0 G 0.7 w 0 J ");
                        pstb.Add(((PosStruct)cureft.arStrike[index]).bpos.ToString("#.00",
                            new CultureInfo("")));
                        pstb.Add(" ");
                        // y is cury less half of (maxHeigthLine + maxUpAdd - maxDnAdd + 4); with
                        // cury 700, height 12 and no extras, 700 - 8 = 692.
                        pstb.Add((pcp.cury - ((cureft.maxHeigthLine + cureft.maxUpAdd - cureft.maxDnAdd + 4) / 2)).ToString("#.00", new CultureInfo("")));
                        pstb.Add(" m ");
                        pstb.Add(((cureft.endLine) ? cureft.posEndWordPdf : pcp.curx).ToString("#.00", new CultureInfo("")));
                        pstb.Add(" ");
                        pstb.Add((pcp.cury - ((cureft.maxHeigthLine + cureft.maxUpAdd - cureft.maxDnAdd + 4) / 2)).ToString("#.00", new CultureInfo("")));
                        pstb.Add(" l ");
                        pstb.Add("S\r");
                        pstb.Add("Q\r");
                        pstb.Add("BT     \r");
                    }
                    cureft.arStrike.RemoveAt(index);
                }
            }
            return pstb;
        }
    }
}
