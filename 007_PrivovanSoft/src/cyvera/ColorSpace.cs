/*
 * Parses a PDF colour space object from the raw file bytes and records its category and a few
 * colour values. CreateColorSpace scans the object's byte range and compares each position against
 * colour space names. For CalRGB it reads the white point, black point, gamma and matrix entries
 * and folds gamma and matrix into _X, _Y and _Z. A PANTONE name is looked up as an RGB colour in
 * _R, _G and _B. ArraySubString does the byte-to-text matching and ReadNumbToRight parses numbers;
 * the ref overload of ReadNumbToRight advances the caller's scan position.
 */
using System;
using System.Collections;
using System.Text;

namespace cyvera
{
    class ColorSpace:StuObject
    {
        public byte[] nameFont;
        public byte[] fontCod;
        public float width;
        public float height;

        public typeColorSpace cstype;
        public float _X;
        public float _Y;
        public float _Z;

        /// <summary>
        /// Channels start at 1 and change only after a PANTONE lookup.
        /// </summary>
        public float _R = 1;
        public float _G = 1;
        public float _B = 1;

        /// <summary>
        /// Set to true only when a PANTONE name has supplied _R, _G and _B.
        /// </summary>
        public bool ColorIsGived;

        private float XWh;
        private float YWh;
        private float ZWh;
        private float XBl;
        private float YBl;
        private float ZBl;

        /// <summary>
        /// Gamma defaults to 1 per channel, so a missing /Gamma entry leaves the matrix columns
        /// unscaled.
        /// </summary>
        private float Gr = 1f;
        private float Gg = 1f;
        private float Gb = 1f;

        /// <summary>
        /// The matrix defaults to identity (Xa, Yb and Zc are 1), so with no /Matrix and gamma 1
        /// the result is _X = _Y = _Z = 1.
        /// </summary>
        private float Xa = 1f;
        private float Ya;
        private float Za;
        private float Xb;
        private float Yb = 1f;
        private float Zb;
        private float Xc;
        private float Yc;
        private float Zc = 1f;

        
        /// <summary>
        /// Collects bytes from pos up to the first space, line feed or slash and leaves pos on that
        /// delimiter. For example, at "Foo/Bar" it returns the 3 bytes "Foo" and adds 3 to pos.
        /// </summary>
        public byte[] ReadName(ByteClass pdfFile, ref int pos)
        {
            int i = 0;
            for (; pdfFile.b[pos + i]!=' '&&pdfFile.b[pos + i]!=10&&pdfFile.b[pos + i]!='/'; i++) ;
            byte[] arrName = new byte[i];
            for (int j = 0; j < i; j++)
                arrName[j] = pdfFile.b[pos + j];
            pos += i;
            return arrName;
        }

        /// <summary>
        /// Scans the object's bytes from posStart to posEnd and stops at the first "&gt;&gt;" or
        /// "endobj". Later keyword matches in the range overwrite cstype from earlier ones. The
        /// method always returns 0.
        /// </summary>
        public int CreateColorSpace(ByteClass pdfFile,ArrayList arObj, int numArObj)
        {
            int i = ((StuObject)arObj[numArObj]).posStart;
            int nScope = 0;
            numObj = numArObj;

            for (;i <= ((StuObject)arObj[numArObj]).posEnd; i++)
            {
                if (pdfFile.b[i] == '[' || pdfFile.b[i] == '<' && pdfFile.b[i + 1] == '<') nScope++;
                if (pdfFile.b[i] == ']' || pdfFile.b[i] == '>' && pdfFile.b[i + 1] == '>') nScope--;

                    // This check comes before the keyword tests, so a keyword sitting exactly on
                    // ">>" or "endobj" is never examined.
                    if (pdfFile.b[i] == '>' && pdfFile.b[i + 1] == '>' ||
                        ArraySubString(pdfFile.b, i, 6) == "endobj")
                        break;
                    {

                        if ((ArraySubString(pdfFile.b, i, 7) == "/CalRGB" || ArraySubString(pdfFile.b, i, 8) == "/CalGray" ||
                             ArraySubString(pdfFile.b, i, 4) == "/Lab") || ArraySubString(pdfFile.b, i, 9) == "/ICCBased")
                        {
                            cstype = typeColorSpace.CIEBased;

                            // The fifth byte is 'R' for "/CalRGB", so only that name goes on to
                            // read a parameter dictionary; "/CalGray" has 'G' there.
                            if (pdfFile.b[i + 4] == 'R')
                            {
                                i += 7;
                                for (; pdfFile.b[i] != '<' && pdfFile.b[i + 1] != '<'; i++) ;
                                i += 3;
                                // Each key's handler advances i past the numbers it reads, and the
                                // loop then resumes the key search from there.
                                for (; pdfFile.b[i] != '>' && pdfFile.b[i + 1] != '>'; i++)
                                {
                                    if (ArraySubString(pdfFile.b, i, 11) == "/WhitePoint")
                                    {
                                        i += 11;
                                        XWh = ReadNumbToRight(pdfFile.b, ref i);
                                        YWh = ReadNumbToRight(pdfFile.b, ref i);
                                        ZWh = ReadNumbToRight(pdfFile.b, ref i);
                                    }

                                    if (ArraySubString(pdfFile.b, i, 11) == "/BlackPoint")
                                    {
                                        i += 11;
                                        XBl = ReadNumbToRight(pdfFile.b, ref i);
                                        YBl = ReadNumbToRight(pdfFile.b, ref i);
                                        ZBl = ReadNumbToRight(pdfFile.b, ref i);
                                    }

                                    if (ArraySubString(pdfFile.b, i, 6) == "/Gamma")
                                    {
                                        i += 6;
                                        Gr = ReadNumbToRight(pdfFile.b, ref i);
                                        Gg = ReadNumbToRight(pdfFile.b, ref i);
                                        Gb = ReadNumbToRight(pdfFile.b, ref i);
                                    }

                                    if (ArraySubString(pdfFile.b, i, 7) == "/Matrix")
                                    {
                                        i += 7;
                                        // The nine values are stored in file order; _X uses the
                                        // first, fourth and seventh of them.
                                        Xa = ReadNumbToRight(pdfFile.b, ref i);
                                        Ya = ReadNumbToRight(pdfFile.b, ref i);
                                        Za = ReadNumbToRight(pdfFile.b, ref i);
                                        Xb = ReadNumbToRight(pdfFile.b, ref i);
                                        Yb = ReadNumbToRight(pdfFile.b, ref i);
                                        Zb = ReadNumbToRight(pdfFile.b, ref i);
                                        Xc = ReadNumbToRight(pdfFile.b, ref i);
                                        Yc = ReadNumbToRight(pdfFile.b, ref i);
                                        Zc = ReadNumbToRight(pdfFile.b, ref i);
                                    }
                                }

                                // Each output sums one matrix row weighted by the gammas. With the
                                // identity matrix and Gamma [2.2 2.2 2.2], _X, _Y and _Z each come
                                // out as 2.2.
                                _X = Xa*Gr + Xb*Gg + Xc*Gb;
                                _Y = Ya*Gr + Yb*Gg + Yc*Gb;
                                _Z = Za*Gr + Zb*Gg + Zc*Gb;
                            }
                        }

                        if (ArraySubString(pdfFile.b, i, 10) == "/DeviceRGB" || ArraySubString(pdfFile.b, i, 11) == "/DeviceCMYK"
                            || ArraySubString(pdfFile.b, i, 11) == "/DeviceGray")
                        {
                            cstype = typeColorSpace.DeviceBased;
                        }

                        if (ArraySubString(pdfFile.b, i, 11) == "/Separation" || ArraySubString(pdfFile.b, i, 8) == "/Indexed" ||
                            ArraySubString(pdfFile.b, i, 8) == "/DeviceN" || ArraySubString(pdfFile.b, i, 8) == "/Pattern")
                        {
                            cstype = typeColorSpace.CIEBased;
                        }

                        if (ArraySubString(pdfFile.b, i, 11) == "/PANTONE#20")
                        {
                            i += 11;
                            Pantone p = new Pantone();
                            // The by-value overload reads the number without moving i.
                            int colorNumber = (int)ReadNumbToRight(pdfFile.b, i);
                            int nR = 0, nG = 0, nB = 0;
                            p.GetRGBTableRGB(colorNumber, ref nR, ref nG, ref nB);
                            // A result of all zeros from the RGB table is taken as "not found",
                            // and the CMYK table is tried instead.
                            if (nR == 0 && nG == 0 && nB == 0)
                                p.GetRGBTableCMYK(colorNumber, ref nR, ref nG, ref nB);

                            // Scales 0–255 into 0–1, so 255 gives 1.0 and 128 gives about 0.502.
                            _R = nR/255f;
                            _G = nG/255f;
                            _B = nB/255f;
                            _X = 1f;
                            _Y = 1f;
                            _Z = 1f;
                            ColorIsGived = true;
                        }

                    }
                    }
            return 0;
        }

        /// <summary>
        /// Casts each byte to a char and stops at the array's end. Near the end it returns a
        /// shorter string, which cannot equal a longer keyword; for example, offset 8 with count 6
        /// on a 10-byte array yields 2 characters.
        /// </summary>
        public  string ArraySubString(byte[] _arr, int _offset, int _count)
        {

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < _count; i++)
            {
                if (_offset + i + 1 > _arr.Length)
                    break;

                sb.Append((char) _arr[_offset + i]);

            }

            return sb.ToString();
        }
        
        /// <summary>
        /// Passes a copy of the position, so the caller's index is left unchanged.
        /// </summary>
        public float ReadNumbToRight(byte[] arByte, int PosString)
        {
            return (ReadNumbToRight(arByte, ref PosString));
        }

        public float ReadNumbToRight(byte[] arByte, ref  int PosString)
        {
            //Считывает одно число с плавающей точкой
            //начинает с позиции PosString в рассматриваемом массиве 
            float number;
            ArrayList arrFloat = new ArrayList();
            // Skips spaces, LF, CR and '[' so that successive calls can step through an array such
            // as "[0.9505 1 1.089]".
            while (arByte[PosString] == ' ' || arByte[PosString] == 10 || arByte[PosString] == 13 || arByte[PosString] == '[')
                PosString++;
            int count = 0;
            while ((arByte[PosString] >= '0' && arByte[PosString] <= '9')
                   || arByte[PosString] == '-' || arByte[PosString] == '.')
            {
                if (arByte[PosString] != '.')
                    arrFloat.Add(arByte[PosString]);
                else
                    arrFloat.Add((byte)Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));

                count++;
                PosString++;
            }

            // PosString is left on the first byte after the number, such as the space before the
            // next value.
            number = (float)Convert.ToDouble(Encoding.Default.GetString((byte[])arrFloat.ToArray(typeof(byte))));
            return number;
        }
    }
}
