/*
 * Reads a PDF catalog object from a list of parsed objects whose positions are byte offsets into
 * pdfFile.b. CreateCatalog first copies the /Length, /V, /R, /O, /U and /P values of the first
 * object typed EncryptedByStandard into the caller's RC4Engine. It then scans the catalog's own
 * byte range for "Pages" references, retypes each referenced object as Pages, builds it with that
 * same engine and collects it in arPages. ReadInt is a separate decimal reader over a raw byte
 * array.
 */
using System;
using System.Collections;

namespace cyvera
{
    /// <summary>
    /// Holds the Pages objects found through one catalog; numObj keeps the index into arObj that
    /// CreateCatalog was given, not a PDF object number.
    /// </summary>
    public class Catalog : StuObject
    {
        //#######  Var  ##################
        public int numObj = 0; // Номер объекта
		//#######  Ob_jects ##############
        public ArrayList arPages; // Pages
        //#################################   End Var

        // Init
        //------------------------------------------------------------
        public Catalog()
        {
            // Calling CreateCatalog twice on one instance keeps appending to this same list.
            arPages = new ArrayList();
        }

        // ArrayList==========================================
        // Чтение числа
        //------------------------------------------------------------
        public int ReadInt(byte[] arByte, ref int PosString)
        {
            // Parses a run of ASCII digits (bytes 48 to 57) starting at PosString and returns -1
            // when the position is outside the array or its byte is not a digit. On success
            // PosString is left on the last digit, not after it, so a caller loop that increments
            // afterwards lands on the first byte past the number. Example: bytes "127 " with
            // PosString 0 give 1, 12, 127, stop at the space with i equal to 3, and leave
            // PosString at 2.
            int i = 0;
            int temp = 0;

            if (PosString < 0 || PosString >= arByte.Length) return -1;
            if (arByte[PosString + i] < 48 || arByte[PosString + i] > 57) return -1;
            while (PosString + i < arByte.Length)
            {
                if (arByte[PosString + i] < 48 || arByte[PosString + i] > 57) break;
                temp = temp * 10;
                temp = temp + arByte[PosString + i] - 48;
                i++;
            }
            PosString = PosString + (i - 1);

            return temp;
        }

        // Create Catalog
        //----------------------------------------------------------
        public int CreateCatalog(ByteClass pdfFile, ArrayList arObj, int numArObj, RC4Engine RC4Engine)
        {
            numObj = numArObj;
            // i walks the catalog from its posStart up to and including its posEnd.
            int i = ((StuObject)arObj[numArObj]).posStart;

            // Дополнительные проверки для Crypt
            // Входящие параметры алгоритма
            for (int j = 0; j < arObj.Count; j++)
            {
                // Only the first object typed EncryptedByStandard is read, because of the break
                // after its scan; RC4Crypted is set as soon as one exists, even if none of its
                // keys are found.
                if (((StuObject)arObj[j]).typeObj == eTypeObjectPdf.EncryptedByStandard)
                {
                    int k = ((StuObject)arObj[j]).posStart;
                    RC4Engine.RC4Crypted = true;
                    String keyValue;
                    // Scans one key at a time and stops at the first '>' found at k or k+1; the /O
                    // and /U branches step past their own closing '>', so a hex string does not
                    // end the scan.
                    while (k + 1 < pdfFile.b.Length && !(pdfFile.b[k] == '>' || pdfFile.b[k + 1] == '>'))
                    {
                        // Keys are matched on their leading bytes only: 7 bytes for "/Length"
                        // first, then 2 for the rest, so any longer name beginning with /V, /R,
                        // /O, /U or /P takes that key's branch.
                        keyValue = XObject.ArraySubString(pdfFile.b, k, 7);
                        if (keyValue == "/Length")
                        {
                            // Skips "/Length" plus one separator byte before k is handed by
                            // reference to ReadIntFwd.
                            k = k + 8;
                            RC4Engine.LenghtKey = XObject.ReadIntFwd(pdfFile.b, ref k);
                        }
                        else
                        {
                            keyValue = XObject.ArraySubString(pdfFile.b, k, 2);
                            if (keyValue == "/V")
                            {
                                // The 3-byte skip assumes exactly one separator between the
                                // two-letter key and its number, as in "/V 2"; /R and /P rely on
                                // the same layout.
                                k = k + 3;
                                RC4Engine.Version = XObject.ReadIntFwd(pdfFile.b, ref k);
                            }
                            else if (keyValue == "/R")
                            {
                                k = k + 3;
                                RC4Engine.Revision = XObject.ReadIntFwd(pdfFile.b, ref k);
                                // strongEncryption is set for revision 3 and above; a lower revision
                                // clears it.
                                RC4Engine.strongEncryption = RC4Engine.Revision >= 3; // дополнительные расчеты
                            }
                            else if (keyValue == "/O")
                            {
                                // k lands just past "/O"; the loop below skips any run of '<', '('
                                // and spaces and marks the value as hex if a '<' was among them.
                                k = k + 2;
                                bool hex = false;//format of recording is HEX?
                                while (k < pdfFile.b.Length && (pdfFile.b[k] == '<' || pdfFile.b[k] == '(' || pdfFile.b[k] == ' '))
                                {
                                    if (pdfFile.b[k] == '<')
                                        hex = true;
                                    k++;
                                }
                                ByteClass ownKeyTemp = new ByteClass(32);
                                while (k < pdfFile.b.Length)
                                {
                                    // && binds tighter than ||, so ')' ends either form while '>'
                                    // ends only a hex string; k is moved past the delimiter before
                                    // leaving.
                                    if (hex && pdfFile.b[k] == '>' || pdfFile.b[k] == ')')
                                    {
                                        k++;
                                        break;
                                    }
                                    if (!hex)
                                    {
                                        String charAsString;
                                        char charT = '?';
                                        // Math.Min keeps the two-byte window inside the buffer
                                        // when k is on the last byte.
                                        charAsString = System.Text.Encoding.Default.GetString(pdfFile.b, k, Math.Min(2, pdfFile.b.Length - k));
                                        // When Chars.IsCharAsString accepts the pair, its output
                                        // char replaces both bytes, cut to its low 8 bits by the
                                        // byte cast; otherwise only the current byte is kept and k
                                        // moves by one.
                                        if (Chars.IsCharAsString(charAsString, ref charT))
                                        {
                                            ownKeyTemp.Add((byte)charT);
                                            k = k + 2;
                                            continue;
                                        }
                                        else
                                        {
                                            ownKeyTemp.Add(pdfFile.b[k]);
                                        }

                                    }
                                    else
                                    {
                                        ownKeyTemp.Add(pdfFile.b[k]);
                                    }

                                    k++;
                                }
                                // Hex text becomes bytes through SHex2BDec, two digits per byte; a
                                // literal is kept as read, minus trailing zero bytes beyond the
                                // first 32.
                                if (hex)
                                {
                                    // Each field gets its own call, so OwnerKey and ownerKey hold
                                    // separate arrays with equal content.
                                    RC4Engine.OwnerKey = Functions.SHex2BDec(ownKeyTemp.b);
                                    RC4Engine.ownerKey = Functions.SHex2BDec(ownKeyTemp.b);
                                }
                                else
                                {
                                    RC4Engine.OwnerKey = Functions.TrimBytesFromRight32(ownKeyTemp.b);
                                    RC4Engine.ownerKey = Functions.TrimBytesFromRight32(ownKeyTemp.b);
                                }
                            }
                            else if (keyValue == "/U")
                            {
                                // Same parsing as /O, with the result stored in UserKey and
                                // userKey.
                                k = k + 2;
                                bool hex = false;//format of recording is HEX?
                                while (k < pdfFile.b.Length && (pdfFile.b[k] == '<' || pdfFile.b[k] == '(' || pdfFile.b[k] == ' '))
                                {
                                    if (pdfFile.b[k] == '<')
                                        hex = true;
                                    k++;
                                }
                                ByteClass userKeyTemp = new ByteClass(32);
                                while (k < pdfFile.b.Length)
                                {
                                    if (hex && pdfFile.b[k] == '>' || pdfFile.b[k] == ')')
                                    {
                                        k++;
                                        break;
                                    }
                                    if (!hex)
                                    {
                                        String charAsString;
                                        char charT = '?';
                                        charAsString = System.Text.Encoding.Default.GetString(pdfFile.b, k, Math.Min(2, pdfFile.b.Length - k));
                                        if (Chars.IsCharAsString(charAsString, ref charT))
                                        {
                                            userKeyTemp.Add((byte)charT);
                                            k = k + 2;
                                            continue;
                                        }
                                        else
                                        {
                                            userKeyTemp.Add(pdfFile.b[k]);
                                        }

                                    }
                                    else
                                    {
                                        userKeyTemp.Add(pdfFile.b[k]);
                                    }

                                    k++;
                                }
                                if (hex)
                                {
                                    RC4Engine.UserKey = Functions.SHex2BDec(userKeyTemp.b);
                                    RC4Engine.userKey = Functions.SHex2BDec(userKeyTemp.b);
                                }
                                else
                                {
                                    RC4Engine.UserKey = Functions.TrimBytesFromRight32(userKeyTemp.b);
                                    RC4Engine.userKey = Functions.TrimBytesFromRight32(userKeyTemp.b);
                                }
                            }
                            else if (keyValue == "/P")
                            {
                                k = k + 3;
                                RC4Engine.ParamsKey = XObject.ReadIntFwd(pdfFile.b, ref k);
                                // The only branch that steps k back after reading, so the loop
                                // test looks at the byte just before where ReadIntFwd left k.
                                k--;
                            }
                            else
                            {
                                // A byte that starts no known key is passed one at a time, walking
                                // over unknown entries until the next match.
                                k++;
                            }
                        }
                    }
                    break;
                }
            }

            // Глубина поиска
            while (i <= ((StuObject)arObj[numArObj]).posEnd)
            {
                // "Pages"
                if (i + 4 < pdfFile.b.Length && pdfFile.b[i] == 'P' && pdfFile.b[i + 1] == 'a' &&
                    pdfFile.b[i + 2] == 'g' && pdfFile.b[i + 3] == 'e' && pdfFile.b[i + 4] == 's')
                {
                    // "Pages" is matched anywhere in the catalog's range, not only as a key; i
                    // then points just past it, where ReadArrayRef starts.
                    i = i + 5;
                    // Выделить ссылки
                    ArrayList arRef = pdfFile.ReadArrayRef(i, arObj);
                    for (int j = 0; j < arRef.Count; j++)
                    {
                        // Searches from the end and stops at the first match, so only the last
                        // object carrying that number adds a Pages entry.
                        for (int j2 = arObj.Count - 1; j2 >= 0; j2--)
                        {
                            if (((StuObject)arObj[j2]).numObj == (int)arRef[j])
                            {
                                // The referenced object is forced to type Pages whatever it was
                                // parsed as, then read by Pages.CreatePages with the RC4Engine
                                // already filled by the encryption scan above.
                                if (((StuObject)arObj[j2]).typeObj != eTypeObjectPdf.Pages)
                                    ((StuObject)arObj[j2]).typeObj = eTypeObjectPdf.Pages;
                                Pages p = new Pages();
                                p.CreatePages(pdfFile, arObj, j2, RC4Engine);
                                arPages.Add(p);
                                break;
                            }
                        }
                    }
                }
                // Also runs after a match, so the byte right after "Pages" is skipped before
                // matching resumes.
                i++;
            }
            return 0;
        }
    }
}
