using System;
using System.IO;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Adobe Glyph List
    /// Glyph is a particular representation of a character
    /// 
    /// see https://github.com/adobe-type-tools/agl-aglfn
    /// </summary>
    internal class GlyphList
    {
        /// unicode value to glyph name
        private static Dictionary<int, String> codeToUnicode;

        /// glyph name to unicode values
        private static Dictionary<String, int[]> unicodeToCode;

        /// load the content of file "glyphlist.txt"
        static GlyphList()
        {

            // Both maps exist before loading. If loading fails, lookups return null instead of
            // throwing.
            codeToUnicode = new Dictionary<int, String>();
            unicodeToCode = new Dictionary<string, int[]>();

            Stream stream = null;
            try
            {
                stream = Resources.GetStream("glyphlist.txt");
                if (stream == null)
                    throw new Exception("AGL not found from resource source");
                StringTokenizer tokenizer;
                var byteData = new byte[1024];
                string glyphName;
                var out1 = new MemoryStream();

                int length;
                // The whole resource is read into memory in 1024-byte chunks.
                while (true)
                {
                    length = stream.Read(byteData, 0, byteData.Length);
                    if (length == 0)
                        break;
                    out1.Write(byteData, 0, length);
                }

                // The stream is set to null after disposing so the finally block does not dispose
                // it again.
                stream.Dispose();
                stream = null;

                var bytes = out1.ToArray();
                // Lines are split on "\n" only. A trailing "\r" on the code field is accepted as
                // trailing white space by the hex parse.
                var tk = new StringTokenizer(new string(ByteBuffer.ConvertToChar(bytes, bytes.Length)), "\n");
                while (tk.HasMoreTokens())
                {
                    string line = tk.NextToken();

                    // "#" is the comment character
                    if (!line.StartsWith("#"))
                    {
                        // A line without ";" yields only a name and adds nothing.
                        tokenizer = new StringTokenizer(line, ";");

                        glyphName = null;
                        if (tokenizer.HasMoreTokens())
                        {
                            glyphName = tokenizer.NextToken();
                            if (tokenizer.HasMoreTokens())
                            {
                                // The second field is hex, so "0041" becomes 65. A field that does
                                // not parse throws into the catch, which ends loading with only
                                // the entries read so far.
                                string[] fields = tokenizer.NextToken().Split(' ');
                                int[] codes = new int[fields.Length];
                                for (int i = 0; i < fields.Length; i++)
                                    codes[i] = int.Parse(fields[i], System.Globalization.NumberStyles.HexNumber);
                                // Later lines overwrite earlier ones for the same code or the same
                                // name.
                                if (codes.Length == 1)
                                    codeToUnicode[codes[0]] = glyphName;
                                // Each name maps to an array of all its code points.
                                unicodeToCode[glyphName] = codes;                                
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only written to standard error, so the type initializer does not
                // throw.
                Console.Error.WriteLine("glyphlist.txt loading error: " + e.Message);
            }
            finally
            {
                if (stream != null)
                {
                    try
                    {
                        stream.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Unicode characters for the name, or null if name isn't in the list.
        /// </summary>
        public static int[] NameToUnicode(string name)

        {
            int[] ret;
            // A missing name leaves ret null. A null name makes the dictionary throw
            // ArgumentNullException.
            unicodeToCode.TryGetValue(name, out ret);
            return ret;
        }

        /// <summary>
        /// Glyph name for the unicode value, or null if it isn't in the list.
        /// </summary>
        public static String UnicodeToName(int code)
        {
            string ret;
            codeToUnicode.TryGetValue(code, out ret);
            return ret;
        }
    }
}
