/*
 * Static helpers for raw bytes: GetInstance classifies an image by its first four bytes,
 * CopyStream drains a stream into an array, and SHex2BDec and TrimBytesFromRight32 turn the text
 * of a PDF string into key bytes, as Catalog does for the /O and /U values. PngImage only supplies
 * the PNG signature for that check.
 */
namespace cyvera
{
    sealed class PngImage
    {
        public PngImage()
        {
        }

        /// <summary>
        /// Eight-byte PNG signature; GetInstance compares only its first four entries.
        /// </summary>
        public static int[] PNGID = { 137, 80, 78, 71, 13, 10, 26, 10 };

    }

    sealed class Functions
    {
        // ArrayList==========================================

        /////////////////////////////////////////////////////////////////////////////
        // Определяет тип файла картинки по заголовку
        // @param bytes Байты файла
        // @return тип файла
        /////////////////////////////////////////////////////////////////////////////
        public Functions()
        {
        }

        public static int GetInstance(byte[] imgb)
        {
            // Null or fewer than four bytes returns 0 instead of indexing past the end; the later
            // tests run in order and the first match decides, from 1 for GIF to 6 for BMP.
            if (imgb == null || imgb.Length < 4)
            {
                return 0; // Unknown
            }
            int b0 = imgb[0];
            int b1 = imgb[1];
            int b2 = imgb[2];
            int b3 = imgb[3];
            if (b0 == 'G' && b1 == 'I' && b2 == 'F')
            {
                return 1; // GIF
            }
            else if (b0 == 0xFF && b1 == 0xD8)
            {
                return 2; // JPG
            }
            else if (b0 == 0x00 && b1 == 0x00 && b2 == 0x00 && b3 == 0x0c ||
                (b0 == 0xff && b1 == 0x4f && b2 == 0xff && b3 == 0x51))
            {
                return 3; // JP2
            }
            else if (b0 == PngImage.PNGID[0] && b1 == PngImage.PNGID[1] && b2 == PngImage.PNGID[2] && b3 == PngImage.PNGID[3])
            {
                return 4; // PNG
            }
            else if (b0 == 0xD7 && b1 == 0xCD)
            {
                return 5; // WMF
            }
            else if (b0 == 'B' && b1 == 'M')
            {
                return 6; // BMP
            }
            else
            {
                return 0; // Unknown
            }
        }

        // Загрузить картинку из потока
        // return Клов байтов
        public static byte[] CopyStream(System.IO.Stream src)
        {
            System.IO.MemoryStream streamOut = new System.IO.MemoryStream();
            byte[] byteQue = new byte[1024];
            // Reads up to 1024 bytes per call until Read returns 0 at end of stream; src is read
            // to its end but not closed.
            int que = src.Read(byteQue, 0, 1024);
            while (que != 0)
            {
                streamOut.Write(byteQue, 0, que);
                que = src.Read(byteQue, 0, 1024);
            }
            return streamOut.ToArray();
        }

        //Convert Hex_Byte ---> Dec_Byte
        //--------------------------------------------------
        public static byte[] SHex2BDec(byte[] src)
        {
            // Two hex characters make one byte, so "0aFF" gives {0x0A, 0xFF}; an odd trailing
            // character is dropped, and a non-hex pair makes byte.Parse throw.
            int len = src.Length / 2;
            byte[] tRetVal = new byte[len];
            string s1;
            //convert char-byte to string
            string sTemp = System.Text.Encoding.Default.GetString(src);
            for (int i = 0; i + 1 < src.Length && i + 1 < sTemp.Length; i += 2)
            {
                s1 = sTemp.Substring(i, 2);
                tRetVal[i / 2] = byte.Parse(s1, System.Globalization.NumberStyles.HexNumber);
            }
            return tRetVal;
        }

        //Trim trailing zero bytes beyond the first 32
        //--------------------------------------------------
        public static byte[] TrimBytesFromRight32(byte[] src)
        {
            // Drops trailing zero bytes but never shortens below 32: 40 bytes whose last 5 are
            // zero give 35, a 20-byte all-zero array stays 20 bytes, and an empty array gives an
            // empty one.
            int i = src.Length - 1; // string length
            for (; i >= 0 && i > 31; i--)
            {
                if (src[i] != 0) break;
            }
            byte[] tRetVal = new byte[i + 1];
            System.Array.Copy(src, tRetVal, i + 1);
            return tRetVal;
        }
    }
}
