/*
 * Builds the page list for one parsed PDF object. CreatePages scans that object's byte range for a
 * four-byte key and reads the object numbers listed after it. It finds each number in the shared
 * object list and hands that entry to a new Page, which gets this Pages as its owner.
 */
namespace cyvera
{
    public class Pages : StuObject
    {
        public System.Collections.ArrayList arPage;
        public Pages()
            : base()
        {
            arPage = new System.Collections.ArrayList();
        }

        /// <summary>
        /// numArObj is a position in arObj, not an object number, and that position is what numObj
        /// receives.
        /// </summary>
        public int CreatePages(ByteClass pdfFile, System.Collections.ArrayList arObj, int numArObj, RC4Engine RC4Engine)
        {
            numObj = numArObj;

            for (int i = ((StuObject)arObj[numArObj]).posStart; i <= ((StuObject)arObj[numArObj]).posEnd; i++)
            {
                if (i + 3 < pdfFile.b.Length && pdfFile.b[i] == 0x4b && pdfFile.b[i + 1] == 0x69 && pdfFile.b[i + 2] == 0x64 && pdfFile.b[i + 3] == 0x73)
                {
                    // Moves i one past the four matched bytes, where ReadArrayRef starts reading;
                    // the outer loop keeps scanning from there, so the array's own bytes are
                    // scanned too.
                    i += 4;
                    System.Collections.ArrayList arKids = pdfFile.ReadArrayRef(i, arObj);
                    for (int j = 0; j < arKids.Count; j++)
                    {
                        for (int k = (arObj.Count - 1); k >= 0; k--)
                        {
                            // Searches from the end and stops at the first match, so only the
                            // last object carrying that number adds a Page.
                            if (((StuObject)arObj[k]).numObj == (int)arKids[j])
                            {
                                Page page = new Page(this);
                                page.CreatePage(pdfFile, arObj, k, RC4Engine);
                                arPage.Add(page);
                                break;
                            }
                        }
                    }
                }
            }
            // Always returns 0; the pages built are left in arPage.
            return 0;
        }
    }
}
