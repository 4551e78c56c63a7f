/*
 * Collects color space entries from one parsed object. CreateColorSpaces walks that object's
 * bytes, and for each /name it meets, ReadName takes the name and pdfFile.ReadArrayRef reads the
 * object numbers after it. Each number is looked up in arObj, and a ColorSpace carrying the name
 * in fontCod is built from the matching object and appended to arColorSpace.
 */
namespace cyvera
{
    using System.Collections;

    internal class ColorSpaces : StuObject
    {
        public ArrayList arColorSpace;

        public ColorSpaces()
        {
            this.arColorSpace = new ArrayList();
        }

        /// <summary>
        /// Copies the bytes from pos up to, but not including, the first space (0x20) or line feed
        /// (10), and leaves pos on that delimiter. For "CS0 [" with pos on C, index reaches 3, the
        /// result is CS0 and pos grows by 3. A delimiter must follow within pdfFile.b.
        /// </summary>
        public byte[] ReadName(ByteClass pdfFile, ref int pos)
        {
            int index = 0;
            while ((pdfFile.b[pos + index] != 0x20) && (pdfFile.b[pos + index] != 10))
            {
                index++;
            }
            byte[] buffer = new byte[index];
            for (int i = 0; i < index; i++)
            {
                buffer[i] = pdfFile.b[pos + i];
            }
            pos += index;
            return buffer;
        }

        public int CreateColorSpaces(ByteClass pdfFile, ArrayList arObj, int numArObj)
        {
            this.numObj = numArObj;
            int posStart = ((StuObject)arObj[numArObj]).posStart;
            // Scans from the object's posStart to its posEnd. The first >> pair ends the scan, and
            // the 0 returned does not depend on what was found.
            for (int i = 0; posStart <= ((StuObject)arObj[numArObj]).posEnd; posStart++)
            {
                if ((pdfFile.b[posStart] == 60) && (pdfFile.b[posStart + 1] == 60))
                {
                    i++;
                }
                if ((pdfFile.b[posStart] == 0x3e) && (pdfFile.b[posStart + 1] == 0x3e))
                {
                    i--;
                    break;
                }
                if (pdfFile.b[posStart] == 0x2f)
                {
                    posStart++;
                    byte[] fontCod = this.ReadName(pdfFile, ref posStart);
                    // posStart is passed by value, so once the references are read, the outer scan
                    // resumes right after the name and walks over the array bytes as well.
                    ArrayList list = pdfFile.ReadArrayRef(posStart, arObj);
                    for (int j = 0; j < list.Count; j++)
                    {
                        // Searched from the end, and only the last object whose numObj matches
                        // adds a ColorSpace.
                        for (int k = arObj.Count - 1; k >= 0; k--)
                        {
                            if (((StuObject)arObj[k]).numObj == ((int)list[j]))
                            {
                                ColorSpace space = new ColorSpace();
                                space.fontCod = fontCod;
                                space.CreateColorSpace(pdfFile, arObj, k);
                                this.arColorSpace.Add(space);
                                break;
                            }
                        }
                    }
                }
            }
            return 0;
        }
    }
}
