/*
 * Holds ICC profile bytes and the number of color components named by the profile's color-space
 * signature. GetInstance(byte[]) only looks up the signature, while the stream and file overloads
 * first read and check the header and declared size.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class ICC_Profile
    {
        protected byte[] data;
        protected int numComponents;

        protected ICC_Profile()
        {
        }

        public static ICC_Profile GetInstance(byte[] data)
        {
            ICC_Profile icc = new ICC_Profile();
            icc.data = data;
            // Bytes 16 to 19 of the header hold the four-character color-space signature; an
            // unknown signature leaves numComponents at 0.
            componentsMap.TryGetValue(Encoding.ASCII.GetString(data, 16, 4), out icc.numComponents);
            return icc;
        }

        public static ICC_Profile GetInstance(Stream file)
        {
            byte[] head = new byte[128];
            int remain = head.Length;
            int ptr = 0;
            // Read may return fewer bytes than requested, so the loop continues until all 128
            // header bytes arrive; a read of 0 or less means the stream ended early and throws.
            while (remain > 0) {
                int n = file.Read(head, ptr, remain);
                if (n <= 0)
                    throw new ArgumentException(MessageLocalization.GetComposedMessage("invalid.icc.profile"));
                remain -= n;
                ptr += n;
            }
            // The four bytes at header offset 36 must match the profile signature, or the data is
            // rejected.
            if (head[36] != 0x61 || head[37] != 0x63 || head[38] != 0x73 || head[39] != 0x70)
                throw new ArgumentException(MessageLocalization.GetComposedMessage("invalid.icc.profile"));
            // The first four bytes give the total profile size as a big-endian integer; for
            // example, bytes 00 00 02 00 give 512.
            remain = (((int)head[0] & 0xff) << 24) | (((int)head[1] & 0xff) << 16) | (((int)head[2] & 0xff) << 8) | ((int)head[3] & 0xff);
            // A declared size under 128 cannot contain the header already read, so it throws.
            if (remain < head.Length)
                throw new ArgumentException(MessageLocalization.GetComposedMessage("invalid.icc.profile"));
            byte[] icc = new byte[remain];
            // The header already read is copied into the full buffer, so the loop below only reads
            // the remaining size minus 128 bytes.
            Array.Copy(head, 0, icc, 0, head.Length);
            remain -= head.Length;
            ptr = head.Length;
            while (remain > 0) {
                int n = file.Read(icc, ptr, remain);
                if (n <= 0)
                    throw new ArgumentException(MessageLocalization.GetComposedMessage("invalid.icc.profile"));
                remain -= n;
                ptr += n;
            }
            return GetInstance(icc);
        }

        public static ICC_Profile GetInstance(string fname) {
            using (FileStream fs = new FileStream(fname, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return GetInstance(fs);
            }
        }

        public byte[] Data { get { return data; } }

        public int NumComponents { get { return numComponents; } }

        /// <summary>
        /// Maps each color-space signature to its number of components; the keys include trailing
        /// spaces to fill four characters.
        /// </summary>
        private static Dictionary<string, int> componentsMap = new Dictionary<string, int>();

        static ICC_Profile()
        {
            componentsMap["XYZ "] = 3;
            componentsMap["Lab "] = 3;
            componentsMap["Luv "] = 3;
            componentsMap["YCbr"] = 3;
            componentsMap["Yxy "] = 3;
            componentsMap["RGB "] = 3;
            componentsMap["GRAY"] = 1;
            componentsMap["HSV "] = 3;
            componentsMap["HLS "] = 3;
            componentsMap["CMYK"] = 4;
            componentsMap["CMY "] = 3;
            componentsMap["2CLR"] = 2;
            componentsMap["3CLR"] = 3;
            componentsMap["4CLR"] = 4;
            componentsMap["5CLR"] = 5;
            componentsMap["6CLR"] = 6;
            componentsMap["7CLR"] = 7;
            componentsMap["8CLR"] = 8;
            componentsMap["9CLR"] = 9;
            componentsMap["ACLR"] = 10;
            componentsMap["BCLR"] = 11;
            componentsMap["CCLR"] = 12;
            componentsMap["DCLR"] = 13;
            componentsMap["ECLR"] = 14;
            componentsMap["FCLR"] = 15;
        }

    }
}
