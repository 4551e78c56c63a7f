using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace ColorProfiles {
    /// <summary>
    /// Reads ICC color profiles.
    /// </summary>
    internal class IccProfile {

        protected byte[] ProfileData;
        protected int ComponentCount;

        private static Dictionary<string, int> colorSpaceComponents;

        // Constructor
        protected IccProfile() {
        }

        static IccProfile() {
            colorSpaceComponents = new Dictionary<string, int>();
            colorSpaceComponents[Strings.Decode("WABZAFoAIAA=")] = 3;
            colorSpaceComponents[Strings.Decode("TABhAGIAIAA=")] = 3;
            colorSpaceComponents[Strings.Decode("TAB1AHYAIAA=")] = 3;
            colorSpaceComponents[Strings.Decode("WQBDAGIAcgA=")] = 3;
            colorSpaceComponents[Strings.Decode("WQB4AHkAIAA=")] = 3;
            colorSpaceComponents[Strings.Decode("UgBHAEIAIAA=")] = 3;
            colorSpaceComponents[Strings.Decode("RwBSAEEAWQA=")] = 1;
            colorSpaceComponents[Strings.Decode("SABTAFYAIAA=")] = 3;
            colorSpaceComponents[Strings.Decode("SABMAFMAIAA=")] = 3;
            colorSpaceComponents[Strings.Decode("QwAw")] = 4;
            colorSpaceComponents[Strings.Decode("QwBNAFkAIAA=")] = 3;

            colorSpaceComponents[Strings.Decode("MgBDAEwAUgA=")] = 2;
            colorSpaceComponents[Strings.Decode("MwBDAEwAUgA=")] = 3;
            colorSpaceComponents[Strings.Decode("NABDAEwAUgA=")] = 4;
            colorSpaceComponents[Strings.Decode("NQBDAEwAUgA=")] = 5;
            colorSpaceComponents[Strings.Decode("NgBDAEwAUgA=")] = 6;
            colorSpaceComponents[Strings.Decode("NwBDAEwAUgA=")] = 7;
            colorSpaceComponents[Strings.Decode("OABDAEwAUgA=")] = 8;
            colorSpaceComponents[Strings.Decode("OQBDAEwAUgA=")] = 9;
            colorSpaceComponents[Strings.Decode("QQBDAEwAUgA=")] = 10;
            colorSpaceComponents[Strings.Decode("QgBDAEwAUgA=")] = 11;
            colorSpaceComponents[Strings.Decode("QwBDAEwAUgA=")] = 12;
            colorSpaceComponents[Strings.Decode("RABDAEwAUgA=")] = 13;
            colorSpaceComponents[Strings.Decode("RQBDAEwAUgA=")] = 14;
            colorSpaceComponents[Strings.Decode("RgBDAEwAUgA=")] = 15;
        }

        // Creation methods

        /// <summary>
        /// Method to get an ICC profile object from a byte array
        /// </summary>
        /// <param name="data">the array of bytes whereout the object is constructed</param>
        /// <returns> an ICC profile object</returns>
        /// <exception cref="System.ArgumentException">an error occurred while parsing the array</exception>
        public static IccProfile Parse(byte[] data) {
            if (data.Length < 128 || data[36] != 97
                || data[37] != 99 || data[38] != 115
                || data[39] != 112) {
                throw new ArgumentException(MessageLocalization.GetMessage(Strings.Decode("UwB0AHIAZQBhAG0AIABuAG8AdAAgAGEAIABpAEMAQwAgAHAAcgBvAGYAaQBsAGUA")));
            }
            IccProfile icc = new IccProfile();
            icc.ProfileData = data;
            colorSpaceComponents.TryGetValue(Encoding.ASCII.GetString(data, 16/*COLORSPACE_OFFSET*/, 4/*COLORSPACE_SIZE*/), out icc.ComponentCount);

            return icc;
        }

        /// <summary>
        /// Method to extract an ICC profile object from a stream
        /// </summary>
        /// <param name="stream">the stream with the object</param>
        /// <returns>an ICC profile object</returns>
        /// <exception cref="System.ArgumentException">an error occurred while parsing the stream</exception>
        public static IccProfile Read(Stream stream) {
            // read the header
            byte[] head = new byte[128];
            int length = head.Length;
            int remainingLength = length;
            int position = 0;
            int l;
            while (remainingLength > 0) {
                l = stream.Read(head, position, remainingLength);
                if (l <= 0) {
                    throw new ArgumentException(MessageLocalization.GetMessage(Strings.Decode("SQBuAGMAbwBtAHAAbABlAHQAZQAgAGgAZQBhAGQAZQByAA==")));
                }
                remainingLength -= l;
                position += l;
            }

            // check the header
            if (head[36] != 97
                || head[37] != 99 || head[38] != 115
                || head[39] != 112) {
                throw new ArgumentException(MessageLocalization.GetMessage(Strings.Decode("UwB0AHIAZQBhAG0AIABuAG8AdAAgAGEAIABpAEMAQwAgAHAAcgBvAGYAaQBsAGUA")));
            }

            // get the real size of the profile
            length = ((head[0] & 0xff) << 24) | ((head[1] & 0xff) << 16) | ((head[2] & 0xff) << 8) | (head[3] & 0xff);
            if (length < head.Length) {
                throw new ArgumentException(MessageLocalization.GetMessage(Strings.Decode("UwB0AHIAZQBhAG0AIABuAG8AdAAgAGEAIABpAEMAQwAgAHAAcgBvAGYAaQBsAGUA")));
            }
            MemoryStream data = new MemoryStream();

            // fill the array
            data.Write(head, 0, head.Length);
            length -= head.Length;
            byte[] buffer = new byte[8192];
            while (length > 0) {
                int l2 = stream.Read(buffer, 0, Math.Min(buffer.Length, length));
                if (l2 <= 0) {
                    throw new ArgumentException(MessageLocalization.GetMessage(Strings.Decode("SQBuAGMAbwBtAHAAbABlAHQAZQAgAHAAcgBvAGYAaQBsAGUA")));
                }
                data.Write(buffer, 0, l2);
                length -= l2;
            }
            return Parse(data.ToArray());
        }

        /// <summary>
        /// Method to get an ICC profile object from a file
        /// </summary>
        /// <param name="file">the file with the object</param>
        /// <returns>an ICC profile object.</returns>
        /// <exception cref="System.ArgumentException">an error occurred while parsing the file.</exception>
        /// <exception cref="System.IO.FileNotFoundException">occurs when the file is not found.</exception>
        /// <exception cref="System.IO.IOException">occurs when the file cannot be read.</exception>
        /// <seealso cref="System.IO.FileInfo"/>
        public static IccProfile Load(String file) {
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
            IccProfile icc = Read(fs);
            fs.Close();
            return icc;
        }

        /// <summary>
        /// Gets the raw profile data.
        /// </summary>
        /// <returns>the profile bytes</returns>
        public byte[] GetData() {
            return ProfileData;
        }

        /// <summary>
        /// Gets the number of color components of this profile's color space, or 0 if it is not known.
        /// </summary>
        /// <returns>the number of color components</returns>
        public int GetComponentCount() {
            return ComponentCount;
        }
    }
}
