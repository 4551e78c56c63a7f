using System;
using System.Text;
using System.Text.RegularExpressions;

namespace PrivovanSoft.Document.Html
{
    /// <summary>
    /// Decodes the bytes of an HTML page to text for the HTML reader.
    /// </summary>
    internal static class ToUtf8
    {
        private static readonly Regex MetaCharset = new Regex(@"<meta\b[^>]*?charset\s*=\s*[""']?\s*([\w.:-]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// A byte order mark (UTF-8, UTF-16 LE or BE) decides first; else a charset named by a meta
        /// tag in the first 1024 bytes (charset="..." or content="...; charset=..."), as browsers
        /// prescan; else UTF-8. A charset name that .NET does not know also gives UTF-8.
        /// </summary>
        public static string Convert(byte[] data, int length)
        {
            if (length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                return Encoding.UTF8.GetString(data, 3, length - 3);
            if (length >= 2 && data[0] == 0xFF && data[1] == 0xFE)
                return Encoding.Unicode.GetString(data, 2, length - 2);
            if (length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
                return Encoding.BigEndianUnicode.GetString(data, 2, length - 2);

            Encoding encoding = Encoding.UTF8;
            Match m = MetaCharset.Match(Encoding.Latin1.GetString(data, 0, Math.Min(length, 1024)));
            if (m.Success)
            {
                try
                {
                    encoding = Encoding.GetEncoding(m.Groups[1].Value);
                }
                catch (ArgumentException)
                {
                }
            }
            return encoding.GetString(data, 0, length);
        }
    }
}
