using System.Text;

namespace PrivovanSoft.Document
{
    internal static class StringUtils
    {
        /// <summary>
        /// One byte a character, ISO-8859-1: PDF syntax and the writer's own strings are in this
        /// range; characters above 255 become '?'.
        /// </summary>
        public static byte[] GetISOBytes(string text)
        {
            return Encoding.Latin1.GetBytes(text);
        }
    }
}
