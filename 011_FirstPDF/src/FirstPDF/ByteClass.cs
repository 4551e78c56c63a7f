using System.Text;

namespace FirstPDF
{
    /// <summary>
    /// Growing byte buffer for text files: each line is appended in the system default encoding
    /// (the one StaticMethod.ReadStringFromByte reads with), followed by CR LF.
    /// </summary>
    class ByteClass
    {
        byte[] data;
        int length;

        public ByteClass(int capacity)
        {
            data = new byte[capacity > 0 ? capacity : 16];
            length = 0;
        }

        public void AddLine(string line)
        {
            byte[] tBytes = Encoding.Default.GetBytes(line + "\r\n");
            if (length + tBytes.Length > data.Length)
            {
                byte[] tNew = new byte[System.Math.Max(data.Length * 2, length + tBytes.Length)];
                System.Array.Copy(data, tNew, length);
                data = tNew;
            }
            System.Array.Copy(tBytes, 0, data, length, tBytes.Length);
            length += tBytes.Length;
        }

        /// <summary>
        /// Returns only the bytes written, without the unused rest of the buffer.
        /// </summary>
        public static byte[] byteEndClear(ByteClass tByteClass)
        {
            byte[] tBytes = new byte[tByteClass.length];
            System.Array.Copy(tByteClass.data, tBytes, tByteClass.length);
            return tBytes;
        }
    }
}
