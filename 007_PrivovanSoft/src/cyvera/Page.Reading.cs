/*
 * Builds one PDF page from the raw bytes of a page or page-tree object by scanning that object's
 * byte range for dictionary keys, matched byte by byte as ASCII. ReadPage first lets
 * Pages.CreatePages try the object; if it yields kids, the object is kept as a nested Pages and
 * nothing else is read. Otherwise one pass reads /Rotate, /Parent, /MediaBox, /CropBox and
 * /Resources, and a second pass decodes each /Contents stream through StreamPage. The decoded
 * streams are joined and run by a single StreamPage stored in arStreamPage. A page with no
 * /MediaBox of its own takes its size from its /Parent chain through SearchMedia.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace cyvera
{
    public class Page : StuObject
    {
        /// <summary>
        /// Width and Height start at -1, meaning no box has been read yet; a /MediaBox sets them to
        /// x2 - x1 and y2 - y1.
        /// </summary>
        public float Width = -1, Height = -1;
        /// <summary>
        /// arStreamPage receives the StreamPage that ran this page's joined content; arResources
        /// gets one Resources per object named under /Resources; arPages gets the Pages object when
        /// this object has kids.
        /// </summary>
        public ArrayList arStreamPage;
        public ArrayList arResources;
        public ArrayList arPages;
        /// <summary>
        /// These are filled from /CropBox as the four raw numbers in order (x1, y1, x2, y2), not as
        /// differences: [0 0 612 792] gives CWidth 0, CHeight 0, DWidth 612, DHeight 792.
        /// </summary>
        public float CWidth, CHeight, DWidth, DHeight;
        public int Rotation;
        public Pages _pages=null;
        /// <summary>
        /// Holds the arObj indices that CreatePage is reading right now, so a reference that leads
        /// back to an object already being read is skipped.
        /// </summary>
        private readonly HashSet<int> openObjects = new HashSet<int>();

        /// <summary>
        /// Keeps the Pages passed in and starts all three lists empty, so later code can add to
        /// them without null checks.
        /// </summary>
        public Page(Pages p)
        {
            this._pages=p;
            arPages = new ArrayList();
            arStreamPage = new ArrayList();
            arResources = new ArrayList();
        }

        //Чтение неопределенного количества float чисел с права от начальной позиции и самой позиции
        public float ReadFloatEnd(byte[] arByte, int PosString)
        {
            // Works on a copy of the position, so the caller's index is left unchanged.
            int q = PosString;
            return ReadFloatEnd(arByte, ref q);
        }
        /// <summary>
        /// Reads a number backwards: PosString must point at its last digit. Each digit is weighted
        /// by a growing power of ten. If a '.' ends the first run, the sum is divided by that power
        /// and the integer digits are added on top. Trace for "12.5" with PosString on '5': 5, then
        /// '.', so 5/10 = 0.5, then 0.5 + 2 + 10 = 12.5. A minus sign is not read.
        /// </summary>
        public float ReadFloatEnd(byte[] arByte, ref int PosString)
        {
            int Pos = 0;
            float Cell = 0;
            // Returns -1 at once when the start byte is not a digit 0-9. Callers that negate the
            // result then get 1.
            if (arByte[Pos + PosString] < 48 || arByte[Pos + PosString] > 57)
            {
                return -1;
            }
            //первый цикл для целой части
            int schet = 1;
            // Pos runs negative, so every read is at PosString plus an offset to the left. The
            // loop stops at the first byte that is not a digit.
            while (true)
            {
                if (arByte[Pos + PosString] < 48 || arByte[Pos + PosString] > 57)
                    break;
                else
                {
                    Cell += schet * (arByte[Pos + PosString] - 48);
                    schet *= 10;
                    Pos--;
                }
            }
            // A '.' here means the digits just read were the fraction. For "612" there is no dot,
            // so the result is 2 + 10 + 600 = 612.
            if (arByte[Pos + PosString] == (byte)46)
            {
                Cell /= schet;
                Pos--;
                schet = 1;
                //второй цикл для дробной части
                while (true)
                {
                    if (arByte[Pos + PosString] < 48 || arByte[Pos + PosString] > 57)
                        break;
                    else
                    {
                        Cell += schet * (arByte[Pos + PosString] - 48);
                        schet *= 10;
                        Pos--;
                    }
                }
                // PosString ends on the byte just left of the number, so a caller can go on
                // reading further left from there.
                PosString += Pos;
                return Cell;
            }
            else
            {
                PosString += Pos;
                return Cell;
            }
        }

        //Чтение неопределенного количества float чисел с лева от начальной позиции
        public static float ReadFloatLeft(byte[] arByte, int PosString)
        {
            // Works on a copy of the position, so the caller's index stays where it was.
            int z = PosString;
            return ReadFloatLeft(arByte, ref z);
        }

        public static float ReadFloatLeft(byte[] arByte, ref int PosString)
        {
            float Result;
            ArrayList arB = new ArrayList();
            //Проходим все пробелы до первой цифры
            while (arByte[PosString] == 32 || arByte[PosString] == 10 || arByte[PosString] == 13)
            {
                //коррекция для выхода за границу массива
                if (PosString > 1)
                    PosString--;
                else break;
            }
            //Копируем посимвольно число до первого пробела
            while (arByte[PosString] >= 48 && arByte[PosString] <= 57 || arByte[PosString] == 45 || arByte[PosString] == 46)
            {
                if (arByte[PosString] != 46)
                    arB.Add(arByte[PosString]);
                else
                    arB.Add((byte)Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                // At index 0 the loop ends instead of decrementing, so PosString never goes
                // negative.
                if (PosString > 0)
                    PosString--;
                else break;
            }

            byte[] Val = (byte[])arB.ToArray(typeof(byte));
            Array.Reverse(Val);

            // An empty run, with no number left of the position, returns 0 instead of parsing an
            // empty string.
            if (Val.Length > 0)
                Result = (float)Convert.ToDouble(System.Text.Encoding.Default.GetString(Val));
            else
                return 0;
            return Result;
        }

        //Чтение неопределенного количества float чисел с права от начальной позиции
        public float ReadFloatStart(byte[] arByte, int PosString)
        {
            // Works on a copy, so the caller's position is unchanged.
            int a = PosString;
            return ReadFloatStart(arByte, ref a);
        }

        public float ReadFloatStart(byte[] arByte, ref int PosString)
        {
            float Result;
            ArrayList arB = new ArrayList();
            //Проходим все пробелы до первой цифры
            while (arByte[PosString] == 32 || arByte[PosString] == 10 || arByte[PosString] == 13)
            {
                PosString++;
            }
            //Копируем посимвольно число до первого пробела
            int col = 0;
            while (arByte[PosString] >= 48 && arByte[PosString] <= 57 || arByte[PosString] == 45 || arByte[PosString] == 46)
            {
                if (arByte[PosString] != 46)
                    arB.Add(arByte[PosString]);
                else
                    arB.Add((byte)Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                col++;
                PosString++;
            }
            // PosString is left on the first byte after the number.
            Result = (float)Convert.ToDouble(System.Text.Encoding.Default.GetString((byte[])arB.ToArray(typeof(byte))));
            return Result;
        }



        //Поиск размеров MediaBox
        public int SearchMedia(ByteClass pdfFile, ArrayList arObj, int numArObj, bool mFound)
        {
            // Each public call starts with a fresh visited set, so separate lookups do not block
            // each other.
            return SearchMedia(pdfFile, arObj, numArObj, mFound, new HashSet<int>());
        }

        /// <summary>
        /// Looks for the box in this object, then walks up /Parent links until a box is found.
        /// Results go into the Width and Height fields; the return value is always 0.
        /// </summary>
        private int SearchMedia(ByteClass pdfFile, ArrayList arObj, int numArObj, bool mFound, HashSet<int> visited)
        {
            // visited.Add is false for an object already looked at in this chain, which ends a
            // /Parent cycle instead of recursing forever.
            if (mFound == false && visited.Add(numArObj))
            {
                int Pos = ((StuObject)arObj[numArObj]).posStart;
                int PosRoot = -1;
                for (; Pos <= ((StuObject)arObj[numArObj]).posEnd; Pos++)
                {
                    // Matches "/MediaBox", then reads four numbers. Each number's end is found by
                    // skipping digits and '.', and the number is read backwards from its last
                    // digit. Width = x2 - x1 and Height = y2 - y1, so [10 20 622 812] gives 612 by
                    // 792.
                    if (pdfFile.b[Pos] == 47 && pdfFile.b[Pos + 1] == 77 && pdfFile.b[Pos + 2] == 101 && pdfFile.b[Pos + 3] == 100 && pdfFile.b[Pos + 4] == 105 && pdfFile.b[Pos + 5] == 97 && pdfFile.b[Pos + 6] == 66 && pdfFile.b[Pos + 7] == 111 && pdfFile.b[Pos + 8] == 120)
                    {
                        Pos += 8;
                        mFound = true;
                        Width = -1;
                        Height = -1;
                        // The search for the first digit ends at ']' or the next '/', so a box
                        // given only as a reference gives no digits here, and Width and Height
                        // stay at -1.
                        for (; pdfFile.b[Pos] != ']' && pdfFile.b[Pos] != '/'; Pos++)
                        {
                            if (pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57)
                            {
                                for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                                Width = -ReadFloatEnd(pdfFile.b, Pos - 1);
                                Pos++;
                                while (!Char.IsDigit((char)pdfFile.b[Pos]))
                                    Pos++;
                                for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                                Height = -ReadFloatEnd(pdfFile.b, Pos - 1);
                                Pos++;
                                while (!Char.IsDigit((char)pdfFile.b[Pos]))
                                    Pos++;
                                for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                                Width += ReadFloatEnd(pdfFile.b, Pos - 1);
                                Pos++;
                                while (!Char.IsDigit((char)pdfFile.b[Pos]))
                                    Pos++;
                                for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                                Height += ReadFloatEnd(pdfFile.b, Pos - 1);
                                Pos++;
                                break;
                            }
                        }
                    }
                    // Matches "/Parent": after an optional space it skips the object number and
                    // reads it backwards, so "/Parent 5 0 R" stores 5 in PosRoot.
                    if (pdfFile.b[Pos] == 47 && pdfFile.b[Pos + 1] == 80 && pdfFile.b[Pos + 2] == 97 && pdfFile.b[Pos + 3] == 114 && pdfFile.b[Pos + 4] == 101 && pdfFile.b[Pos + 5] == 110 && pdfFile.b[Pos + 6] == 116)
                    {
                        Pos += 7;
                        if (pdfFile.b[Pos] == 32)
                            Pos++;
                        while (pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57)
                            Pos++;
                        PosRoot = (int)ReadFloatEnd(pdfFile.b, Pos - 1);
                        Pos++;
                    }
                }
                // mFound is still false only when this object had no /MediaBox. The recursion
                // continues with the first arObj entry whose numObj equals the parent number. If
                // no /Parent was seen, PosRoot stays -1 and that match fails unless an entry has
                // numObj -1.
                if (!mFound)
                {
                    for (int i = 0; i < arObj.Count; i++)
                    {
                        if (((StuObject)arObj[i]).numObj == PosRoot)
                        {
                            SearchMedia(pdfFile, arObj, i, mFound, visited);
                            break;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Public entry for reading an object. The index is added to openObjects before ReadPage
        /// and removed in finally, even after an exception. So an object may be read again later,
        /// but not while it is being read: a nested call for it returns 0 at once.
        /// </summary>
        public int CreatePage(ByteClass pdfFile, ArrayList arObj, int numArObj, RC4Engine RC4Engine)
        {
            if (!openObjects.Add(numArObj))
                return 0;
            try
            {
                return ReadPage(pdfFile, arObj, numArObj, RC4Engine);
            }
            finally
            {
                openObjects.Remove(numArObj);
            }
        }

        /// <summary>
        /// Either becomes a container for kids or reads a leaf page: its keys, then its content
        /// streams, and finally an inherited media size.
        /// </summary>
        private int ReadPage(ByteClass pdfFile, ArrayList arObj, int numArObj, RC4Engine RC4Engine)
        {
            bool mFound = false;
            ArrayList arCol = new ArrayList();
            Stack stack = new Stack();
            StreamWord asw = new StreamWord();
            StreamWord csw = new StreamWord();
            // asw starts with the identity matrix 1 0 0 1 0 0, r, g and b at 0, R, G and B at 1,
            // and w at 1.
            asw.ctmA = 1;
            asw.ctmB = 0;
            asw.ctmC = 0;
            asw.ctmD = 1;
            asw.ctmE = 0;
            asw.ctmF = 0;
            asw.r = 0;
            asw.g = 0;
            asw.b = 0;
            asw.R = 1;
            asw.G = 1;
            asw.B = 1;
            asw.w = 1;
            int mediaRoot = -1;
            //создаем страницы
            Pages _Pages = new Pages();
            // When CreatePages finds kids, this object is a tree node: the nested Pages goes into
            // arPages and no page keys or content of this object are read.
            _Pages.CreatePages(pdfFile, arObj, numArObj, RC4Engine);
            if (_Pages.arPage.Count > 0)
            {
                this.arPages.Add(_Pages);
                return 0;
            }
            // numObj here stores the arObj index of the object, not the number read from the PDF.
            this.numObj = numArObj;
            //создаем страницу
            bool isLoad = false;
            int Pos = ((StuObject)arObj[numArObj]).posStart;
            float Rotate = 0;
            for (; Pos <= ((StuObject)arObj[numArObj]).posEnd; Pos++)
            {
                // Matches "/Rotate". After the key and an optional space, Pos - 1 falls on the
                // space, which ReadFloatStart skips, so "/Rotate 90" gives 90. The value is cut to
                // a whole number.
                if (pdfFile.b[Pos] == 47 && pdfFile.b[Pos + 1] == 82 && pdfFile.b[Pos + 2] == 111 && pdfFile.b[Pos + 3] == 116 && pdfFile.b[Pos + 4] == 97 && pdfFile.b[Pos + 5] == 116 && pdfFile.b[Pos + 6] == 101)
                {
                    isLoad = true;
                    Pos += 7;
                    if (pdfFile.b[Pos] == 32)
                        Pos++;
                    // isLoad, set by this key and each other key matched in this pass, later stops
                    // the bare '[' branch from treating array brackets as content references.
                    Rotate = (int)ReadFloatStart(pdfFile.b, Pos - 1);

                    Pos++;
                }
                if (pdfFile.b[Pos] == 47 && pdfFile.b[Pos + 1] == 80 && pdfFile.b[Pos + 2] == 97 && pdfFile.b[Pos + 3] == 114 && pdfFile.b[Pos + 4] == 101 && pdfFile.b[Pos + 5] == 110 && pdfFile.b[Pos + 6] == 116)
                {
                    isLoad = true;
                    Pos += 7;
                    if (pdfFile.b[Pos] == 32)
                        Pos++;
                    while (pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57)
                        Pos++;
                    // Stores the /Parent object number. After the contents are run, it is used to
                    // find an inherited /MediaBox when this page has none of its own.
                    mediaRoot = (int)ReadFloatEnd(pdfFile.b, Pos - 1);
                    Pos++;
                }
                // Parsed the same way as in SearchMedia. mFound set here stops the parent lookup
                // at the end of ReadPage.
                if (pdfFile.b[Pos] == 47 && pdfFile.b[Pos + 1] == 77 && pdfFile.b[Pos + 2] == 101 && pdfFile.b[Pos + 3] == 100 && pdfFile.b[Pos + 4] == 105 && pdfFile.b[Pos + 5] == 97 && pdfFile.b[Pos + 6] == 66 && pdfFile.b[Pos + 7] == 111 && pdfFile.b[Pos + 8] == 120)
                {
                    isLoad = true;
                    Pos += 8;
                    mFound = true;
                    Width = -1;
                    Height = -1;
                    for (; pdfFile.b[Pos] != ']' && pdfFile.b[Pos] != '/'; Pos++)
                    {
                        if (pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57)
                        {
                            for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                            Width = -ReadFloatEnd(pdfFile.b, Pos - 1);
                            Pos++;
                            while (!Char.IsDigit((char)pdfFile.b[Pos]))
                                Pos++;
                            for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                            Height = -ReadFloatEnd(pdfFile.b, Pos - 1);
                            Pos++;
                            while (!Char.IsDigit((char)pdfFile.b[Pos]))
                                Pos++;
                            for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                            Width += ReadFloatEnd(pdfFile.b, Pos - 1);
                            Pos++;
                            while (!Char.IsDigit((char)pdfFile.b[Pos]))
                                Pos++;
                            for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                            Height += ReadFloatEnd(pdfFile.b, Pos - 1);
                            Pos++;
                            break;
                        }
                    }
                    // Pos is moved back one, because the for loop's own Pos++ would otherwise skip
                    // the byte after the box.
                    Pos--;
                }
                // Matches "/CropBox". Its four numbers are read with no search for the next digit
                // between them: each needs exactly one separator byte before it. With two spaces,
                // ReadFloatEnd starts on a space and returns -1.
                if (pdfFile.b[Pos] == 47 && pdfFile.b[Pos + 1] == 67 && pdfFile.b[Pos + 2] == 114 && pdfFile.b[Pos + 3] == 111 && pdfFile.b[Pos + 4] == 112 && pdfFile.b[Pos + 5] == 66 && pdfFile.b[Pos + 6] == 111 && pdfFile.b[Pos + 7] == 120)
                {
                    isLoad = true;
                    Pos += 8;
                    CWidth = -1;
                    CHeight = -1;
                    for (; pdfFile.b[Pos] != ']' && pdfFile.b[Pos] != '/'; Pos++)
                    {
                        if (pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57)
                        {
                            for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                            CWidth = ReadFloatEnd(pdfFile.b, Pos - 1);
                            Pos++;
                            for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                            CHeight = ReadFloatEnd(pdfFile.b, Pos - 1);
                            Pos++;
                            for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                            DWidth = ReadFloatEnd(pdfFile.b, Pos - 1);
                            Pos++;
                            for (; pdfFile.b[Pos] >= 48 && pdfFile.b[Pos] <= 57 || pdfFile.b[Pos] == 46; Pos++) ;
                            DHeight = ReadFloatEnd(pdfFile.b, Pos - 1);
                            Pos++;
                            break;
                        }
                    }
                    Pos--;
                }

                // Matches "/Resources". ReadArrayRef returns the referenced object numbers.
                if (pdfFile.b[Pos] == 47 && pdfFile.b[Pos + 1] == 82 && pdfFile.b[Pos + 2] == 101 && pdfFile.b[Pos + 3] == 115 && pdfFile.b[Pos + 4] == 111 && pdfFile.b[Pos + 5] == 117 && pdfFile.b[Pos + 6] == 114 && pdfFile.b[Pos + 7] == 99 && pdfFile.b[Pos + 8] == 101 && pdfFile.b[Pos + 9] == 115)
                {
                    isLoad = true;
                    Pos += 9;
                    //читаем Resources. Получаем номер объекта измененным методом ReadArrayRef
                    ArrayList Ob = pdfFile.ReadArrayRef(Pos, arObj);
                    for (int j = 0; j < Ob.Count; j++)
                    {
                        // The scan runs from the end of arObj, so if several entries share an
                        // object number, the last one is used. Each one is marked as Resources
                        // before it is parsed.
                        for (int i = arObj.Count - 1; i >= 0; i--)
                        {
                            if (((StuObject)arObj[i]).numObj == (int)Ob[j])
                            {
                                if (((StuObject)arObj[i]).typeObj != eTypeObjectPdf.Resources)
                                    ((StuObject)arObj[i]).typeObj = eTypeObjectPdf.Resources;
                                Resources Resources = new Resources();
                                Resources.CreateResources(pdfFile, arObj, i);
                                arResources.Add(Resources);
                                break;
                            }
                        }
                    }

                }
                //читаем ContentS
                if (pdfFile.b[Pos] == '[' && isLoad == false)
                {//в случае если имеем массив объектов
                    // Only when no known key has been seen yet in this pass. Digits are gathered
                    // up to the first space; each arObj entry with that number is read through
                    // CreatePage, and then this inner loop stops at that first reference.
                    string el = "";
                    for (; pdfFile.b[Pos] != ']'; Pos++)
                    {
                        if (Char.IsDigit((char)pdfFile.b[Pos]))
                            el += (char)pdfFile.b[Pos];

                        if (pdfFile.b[Pos] == 32 && el.Length > 0)
                        {
                            for (int i = 0; i < arObj.Count; i++)
                                if (((StuObject)arObj[i]).numObj == Convert.ToInt32(el))
                                    this.CreatePage(pdfFile, arObj, i, RC4Engine);
                            break;
                        }
                    }
                }
            }

            // Quarter turns swap the box just read. Rotation stays at its default for any other
            // angle.
            if (Rotate == 90 || Rotate == 270)
            {
                this.Rotation = (int)Rotate;
                float tempHorizontalRotation = this.Width;
                this.Width = this.Height;
                this.Height = tempHorizontalRotation;
            }
            

            // This second pass over the same bytes runs after the box and rotation are known, and
            // finds the content streams.
            Pos = ((StuObject)arObj[numArObj]).posStart;
            for (; Pos <= ((StuObject)arObj[numArObj]).posEnd; Pos++)
            {
                // Matches "/Contents"; the +8 step leaves Pos on the last letter of the key.
                if (pdfFile.b[Pos] == 47 && pdfFile.b[Pos + 1] == 67 && pdfFile.b[Pos + 2] == 111 && pdfFile.b[Pos + 3] == 110 && pdfFile.b[Pos + 4] == 116 && pdfFile.b[Pos + 5] == 101 && pdfFile.b[Pos + 6] == 110 && pdfFile.b[Pos + 7] == 116 && pdfFile.b[Pos + 8] == 115)
                {//номер объекта записан в []
                    Pos += 8;
                    //[#1 0 R ...]
                    if ((char)pdfFile.b[Pos] =='[' && Char.IsDigit((char)pdfFile.b[Pos+1]))
                    {
                        // Bytes after '[' up to the first space form the first reference's number.
                        // A number containing '.' is skipped, and a failed conversion leaves n at
                        // 0.
                        int k = 1;
                        ArrayList ar = new ArrayList();
                        for(;pdfFile.b[Pos+k]!=' ';k++)
                            ar.Add(pdfFile.b[Pos+k]);
                        string str="";
                        foreach(byte bt in (byte[])ar.ToArray(typeof(byte)))
                            str+=(char)bt;
                        //если нет точки в номере объекта
                        if (str.IndexOf(".") == -1)
                        {
                            int n = 0;
                            try
                            {
                                n = Convert.ToInt32(str);
                            }
                            catch { }
                            // Every arObj entry with that number is read as a page through
                            // CreatePage; the openObjects guard stops a loop back to an object
                            // already being read.
                            for (int j = 0; j < arObj.Count; j++)
                                if (((StuObject)arObj[j]).numObj == n)
                                    this.CreatePage(pdfFile, arObj, j, RC4Engine);
                        }
                    }

                    {
                        //объекты записаны через пробел
                        ArrayList Ob = pdfFile.ReadArrayRef(Pos, arObj);
                        // For each referenced number, the last matching arObj entry is marked as
                        // Contents and decoded. The shared stack carries state from one stream
                        // part to the next, in reference order.
                        for (int j = 0; j < Ob.Count; j++)
                        {
                            for (int i = arObj.Count - 1; i >= 0; i--)
                            {
                                if (((StuObject)arObj[i]).numObj == (int)Ob[j])
                                {
                                    if (((StuObject)arObj[i]).typeObj != eTypeObjectPdf.Contents)
                                        ((StuObject)arObj[i]).typeObj = eTypeObjectPdf.Contents;
                                    // Item 0 of the ArrayList that CreateStreamPage returns must
                                    // be a byte[]; the join below relies on that.
                                    StreamPage partPage = new StreamPage(this);
                                    arCol.Add(partPage.CreateStreamPage(pdfFile, arObj, i, stack, RC4Engine));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // The parts are joined in order into one array. For parts of 100 and 50 bytes, content
            // is 150 bytes and the second part starts at offset 100. With no parts, an empty array
            // is run.
            int totalLength = 0;
            for (int i = 0; i < arCol.Count; i++)
                totalLength += ((byte[])((ArrayList)arCol[i])[0]).Length;
            byte[] content = new byte[totalLength];
            int offset = 0;
            for (int i = 0; i < arCol.Count; i++)
            {
                byte[] part = (byte[])((ArrayList)arCol[i])[0];
                part.CopyTo(content, offset);
                offset += part.Length;
            }
            //Выполнение потока. Разделение (декодирование) потока и его отрисовка (вывод на дисплей).
            StreamPage DrawPage = new StreamPage(this);
            // One StreamPage runs the whole joined content, so operators split across stream parts
            // still meet. The same stack is passed in again.
            DrawPage.DoIt(content, ref stack, RC4Engine);
            arStreamPage.Add(DrawPage);
            // When this page had no /MediaBox, the box is looked up from the /Parent object
            // through SearchMedia. Only the first arObj entry with that number is used.
            if (mFound == false)
            {
                for (int i = 0; i < arObj.Count; i++)
                {
                    if (((StuObject)arObj[i]).numObj == mediaRoot)
                    {
                        this.SearchMedia(pdfFile, arObj, i, mFound);
                        // The earlier swap ran before this size was known, so a quarter-turn page
                        // is swapped again here.
                        if (Rotate == 90 || Rotate == 270)
                        {
                            float tempHorizontalRotation = this.Width;
                            this.Width = this.Height;
                            this.Height = tempHorizontalRotation;
                        }
                        return 0;
                    }
                }
            }
            // Returns 0 in every case; results are left in the fields and lists of this Page.
            return 0;
        }
    }
}
