/*
 * Collects the resources listed in one PDF object. CreateResources walks that object's byte range
 * and checks three keys at each position. For each key it reads the referenced object numbers,
 * finds each in the shared object list, retypes that entry and builds the matching Fonts, XObjects
 * or ColorSpaces into its own list. The three checks run in order on the same index, and a match
 * moves i, so the later checks in that pass test the byte at the new position.
 */
using System.Drawing;

namespace cyvera
{
    public class Resources : StuObject
    {
        /// <summary>
        /// Filled by CreateResources in the order the references are read, one entry per reference
        /// that matches an object in arObj.
        /// </summary>
        public System.Collections.ArrayList arFonts;
        public System.Collections.ArrayList arXObjects;
        public System.Collections.ArrayList arColorSpaces;
        public Resources()
            : base()
        {
            arFonts = new System.Collections.ArrayList();
            arXObjects = new System.Collections.ArrayList();
            arColorSpaces = new System.Collections.ArrayList();
        }

        /// <summary>
        /// numArObj indexes arObj; that entry's posStart and posEnd bound the scan, and the index
        /// itself is stored in numObj.
        /// </summary>
        public int CreateResources(ByteClass pdfFile, System.Collections.ArrayList arObj, int numArObj)
        {
            numObj = numArObj;

            // posEnd is inclusive; each key test first checks that its last byte lies inside
            // pdfFile.b, so a key cut off by the buffer end is skipped rather than read out of
            // range.
            for (int i = ((StuObject)arObj[numArObj]).posStart; i <= ((StuObject)arObj[numArObj]).posEnd; i++)
            {
                //  /Font
                if (i + 4 < pdfFile.b.Length && pdfFile.b[i] == 0x2F && pdfFile.b[i + 1] == 0x46 && pdfFile.b[i + 2] == 0x6F && pdfFile.b[i + 3] == 0x6E && pdfFile.b[i + 4] == 0x74)
                {
                    // Leaves i on the last byte of the five-byte key, where ReadArrayRef starts;
                    // that byte is not a slash, so the /XObject and /ColorSpace tests cannot match
                    // later in this pass.
                    i += 4;
                    System.Collections.ArrayList arFont = pdfFile.ReadArrayRef(i, arObj);
                    for (int j = 0; j < arFont.Count; j++)
                    {
                        // Searched from the end, and only the last entry whose number matches is
                        // used, so an object number listed twice yields one Fonts entry.
                        for (int k = (arObj.Count - 1); k >= 0; k--)
                        {
                            if (((StuObject)arObj[k]).numObj == (int)arFont[j])
                            {
                                // The matched object is retyped as Fonts before it is parsed,
                                // whatever type it had before.
                                if (((StuObject)arObj[k]).typeObj != eTypeObjectPdf.Fonts)
                                {
                                    ((StuObject)arObj[k]).typeObj = eTypeObjectPdf.Fonts;
                                }
                                // A fresh Fonts is built for every matched reference, even when
                                // the same object was already wrapped earlier in the scan.
                                Fonts fonts = new Fonts();
                                fonts.CreateFonts(pdfFile, arObj, k);
                                arFonts.Add(fonts);
                                break;
                            }
                        }
                    }
                }
                //  /XObject
                if (i + 7 < pdfFile.b.Length && pdfFile.b[i] == 0x2F && pdfFile.b[i + 1] == 0x58 && pdfFile.b[i + 2] == 0x4F && pdfFile.b[i + 3] == 0x62 && pdfFile.b[i + 4] == 0x6A && pdfFile.b[i + 5] == 0x65 && pdfFile.b[i + 6] == 0x63 && pdfFile.b[i + 7] == 0x74)
                {
                    // As with /Font, i ends on the key's last byte, here seven bytes on, before
                    // ReadArrayRef reads the references.
                    i += 7;
                    System.Collections.ArrayList arXObject = pdfFile.ReadArrayRef(i, arObj);
                    for (int j = 0; j < arXObject.Count; j++)
                    {
                        for (int k = (arObj.Count - 1); k >= 0; k--)
                        {
                            if (((StuObject)arObj[k]).numObj == (int)arXObject[j])
                            {
                                // Objects referenced from /XObject are marked with the XObjects type.
                                if (((StuObject)arObj[k]).typeObj != eTypeObjectPdf.XObjects)
                                {
                                    ((StuObject)arObj[k]).typeObj = eTypeObjectPdf.XObjects;
                                }
                                XObjects xobjects = new XObjects();
                                xobjects.CreateXObjects(pdfFile, arObj, k);
                                arXObjects.Add(xobjects);
                                break;
                            }
                        }
                    }
                }
                //  /ColorSpace
                if (i + 10 < pdfFile.b.Length && pdfFile.b[i] == 0x2F && pdfFile.b[i + 1] == 0x43 && pdfFile.b[i + 2] == 0x6F && pdfFile.b[i + 3] == 0x6C && pdfFile.b[i + 4] == 0x6F && pdfFile.b[i + 5] == 0x72 && pdfFile.b[i + 6] == 0x53 && pdfFile.b[i + 7] == 0x70 && pdfFile.b[i + 8] == 0x61 && pdfFile.b[i + 9] == 0x63 && pdfFile.b[i + 10] == 0x65)
                {
                    // The eleven-byte key leaves i ten bytes on, on its final byte; the outer
                    // loop's increment then resumes the scan one byte later.
                    i += 10;
                    System.Collections.ArrayList arColorSpace = pdfFile.ReadArrayRef(i, arObj);
                    for (int j = 0; j < arColorSpace.Count; j++)
                    {
                        for (int k = (arObj.Count - 1); k >= 0; k--)
                        {
                            if (((StuObject)arObj[k]).numObj == (int)arColorSpace[j])
                            {
                                // Objects referenced from /ColorSpace are marked with the
                                // ColorSpace type before their wrapper parses them.
                                if (((StuObject)arObj[k]).typeObj != eTypeObjectPdf.ColorSpace)
                                {
                                    ((StuObject)arObj[k]).typeObj = eTypeObjectPdf.ColorSpace;
                                }
                                ColorSpaces colorSapces = new ColorSpaces();
                                colorSapces.CreateColorSpaces(pdfFile, arObj, k);
                                arColorSpaces.Add(colorSapces);
                                break;
                            }
                        }
                    }
                }
            }
            // Always returns 0; the three lists hold the result, and a reference with no match in
            // arObj is silently skipped.
            return 0;
        }
    }
}
