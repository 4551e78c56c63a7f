using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;

namespace cyvera
{
    /// <summary>
    /// Within this class only CreateStreamText adds to arStreamWord. The path, painting and
    /// clipping operators also reach back into its latest entries to set flags, so the list is both
    /// the result and the look-behind state of the parse. Nothing here clears it, so a second
    /// CreateStreamText call on the same instance appends after the first.
    /// </summary>
    public class StreamText : StuObject
    {
        /// <summary>
        /// Items appear in the order their operators occur in the stream. typeStream is set here
        /// for rectangles, line and curve segments, subpath starts and XObject references; text
        /// items are appended without setting it.
        /// </summary>
        public ArrayList arStreamWord = new ArrayList();
        public ArrayList arBackGround;
        /// <summary>
        /// Page whose _page.arResources supplies fonts and colour spaces. _FontName reaches it
        /// through each StreamWord's _streamText, and the /Cs and scn handling index arResources[0]
        /// directly, so that entry must exist when those operators appear.
        /// </summary>
        public StreamPage _streamPage;

        /// <summary>
        /// Only stores the page; arStreamWord starts empty and arBackGround stays null.
        /// </summary>
        public StreamText(StreamPage streamPage)
        {
            _streamPage = streamPage;
        }
        /// <summary>
        /// Tells whether a byte can border a one-letter path, painting or clipping operator: space,
        /// backslash (92), CR, LF, NUL or an ASCII digit. CreateStreamText requires it on both
        /// sides of the letter, so the l in "10 20 l" qualifies while the l inside "/Fill" does
        /// not. Because digits count, "20l" also qualifies.
        /// </summary>
        bool TestCloseWord(byte simvol)
        {
            if (simvol == 32 ||	//space
                simvol == 92 ||	//slash /
                simvol == 13 ||	//cr
                simvol == 10 ||	//lf
                simvol == 0 ||	//return null
                (simvol >= 48 && simvol <= 57) 
                )
                return true;
            return false;
        }
        /// <summary>
        /// Parses an unsigned decimal integer that starts at PosString and leaves PosString on its
        /// last digit rather than after it, so a caller's loop increment steps past the number:
        /// "123 " at index 0 gives 123 with PosString 2. When the first byte is not a digit it
        /// returns -1 without moving. The scan stops only on a non-digit, so one must follow the
        /// number inside the array.
        /// </summary>
        public int ReadInt(byte[] arByte, ref int PosString)
        {

            int i = 0;
            int iResult = 0;
            if (arByte[PosString + i] < 48 || arByte[PosString + i] > 57) return -1;

            while (true)
            { //123

                if (arByte[PosString + i] < 48 || arByte[PosString + i] > 57) break;
                iResult *= 10;

                iResult += (byte)(arByte[PosString + i] - (byte)48);

                i++;
            }
            // i is the number of digits read, so i - 1 lands on the last one.
            PosString = PosString + (i - 1);
            return iResult;
        }
        /// <summary>
        /// Backward reader on a copy of the index, for callers that need the value but must keep
        /// their own position.
        /// </summary>
        public float ReadFloatEnd(byte[] arByte, int PosString)
        {
            var pos = PosString;
            return this.ReadFloatEnd(arByte, ref pos);
        }

        /// <summary>
        /// Convert the string of bytes into corresponding float value.
        /// </summary>
        /// <param name="arByte">Input array of bytes which contains the number</param>
        /// <param name="ct">The beginning of the analysis</param>
        /// <param name="max">The ending of the analysis</param>
        /// <returns>Returns a float value</returns>
        public float ReadFloatStart(byte[] arByte, ref int ct, int max)
        {
            // Forward reader for the adjustment number that follows a string inside a TJ array. It
            // first skips ahead to a digit, '-' or '.', then copies such characters into s.
            // Parsing always uses the en-US culture, so '.' is the decimal point here whatever the
            // current culture, unlike the static ReadFloatStart. On return ct is on the first byte
            // after the number, or at max or the array end when none was found.
            string s = "";
            while(ct < max && ct < arByte.Length && !(Char.IsDigit((char)arByte[ct]) || (arByte[ct] == (byte)'-') || (arByte[ct] == (byte)'.')))
            {
                ct++;
            }
            while (ct < max && ct < arByte.Length && Char.IsDigit((char)arByte[ct]) || (arByte[ct] == (byte)'-') || (arByte[ct] == (byte)'.'))
            {
                s += (char)arByte[ct];
                ct++;
            }
            float iResult = 0f;
            if (s.Length > 0)
            {
                try
                {
                    iResult = (float)Convert.ToDouble(s, CultureInfo.GetCultureInfo("en-US"));
                    return iResult;
                }
                catch { return 0f; }
            }
            return iResult;
        }

        /// <summary>
        /// Reads a number backwards: PosString must point at its last digit, and the digits are
        /// added right to left with pow = 1, 10, 100 and so on. Meeting '.' means what was read is
        /// the fraction, so it is divided by pow and the integer part is read the same way; a '-'
        /// right before the number negates it. PosString ends one byte left of the number, or at -1
        /// when the number starts the buffer. When the start byte is not a digit it returns 0 and
        /// leaves PosString alone.
        /// </summary>
        public float ReadFloatEnd(byte[] arByte, ref int PosString)
        {
            var i = 0;
            float iResult = 0;
            if (arByte[PosString + i] < 48 || arByte[PosString + i] > 57)
                return 0;

            var pow = 1;
            var isStopped = false;
            do
            {
                if (arByte[PosString + i] < 48 || arByte[PosString + i] > 57)
                {
                    isStopped = true;
                    break;
                }
                iResult += pow * (int)(arByte[PosString + i] - (byte)48);
                pow *= 10;
                i--;
            } while ((i + PosString) >= 0);

            // Example: "12.5" read from the 5 first gives 5 with pow 10; the '.' stops the loop, 5
            // / 10 = 0.5, and the second loop adds 2 and 10 for 12.5.
            if (isStopped && arByte[PosString + i] == (byte)46) 
            {//.
                iResult /= pow;
                i--;
                // If the '.' is the first byte of the buffer the index would drop below zero.
                // Stepping back onto the '.' makes the next loop stop at once, so ".5" read from
                // the 5 gives 0.5 with PosString 0.
                if ((i + PosString) < 0) i++;
                pow = 1;
                do
                {
                    if (arByte[PosString + i] < 48 || arByte[PosString + i] > 57) break;
                    iResult += pow * (int)(arByte[PosString + i] - (byte)48);
                    pow *= 10;
                    i--;
                } while ((i + PosString) >= 0);

                // Only a '-' directly left of the digits negates: "x -12.5" read from the 5 gives
                // -12.5 and PosString ends on the space.
                if (((i + PosString) >= 0) && (arByte[PosString + i]== (byte)45))
                {// -
                    iResult = -iResult;
                    i--;
                }
                PosString = PosString + i;
                return iResult;
            }

            // Whole numbers take the same sign test: "x -7" read from the 7 gives -7 with
            // PosString on the space, while "x 7" gives 7 with PosString on that same space.
            if (((i + PosString) >= 0) && (arByte[PosString + i] == (byte)45))
            {// -
                iResult = -iResult;
                i--;
            }
            PosString = PosString + i;
            return iResult;
        }
        /// <summary>
        /// Copy-of-index form: the caller's position is not moved.
        /// </summary>
        public static float ReadFloatStart(byte[] arByte, int PosString)
        {
            var pos = PosString;
            return ReadFloatStart(arByte, ref pos);
        }
        public static float ReadFloatStart(byte[] arByte, ref int PosString)
        {
            float iResult;
            ArrayList al = new ArrayList();
            while (arByte[PosString] == (byte)32 || arByte[PosString] == (byte)10 || arByte[PosString] == (byte)13)
            {
                PosString++;
            }
            int i = 0;
            while ((arByte[PosString] >= (byte)48 && arByte[PosString] <= (byte)57) || (arByte[PosString] == (byte)45) || (arByte[PosString] == (byte)46))
            {
                if (arByte[PosString] != (byte)46)
                {
                    al.Add((byte)arByte[PosString]);
                }
                else
                {
                    al.Add((byte)Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                }
                i++;
                PosString++;
            }
            if (al.Count == 0)
                return 0;
            iResult = (float)Convert.ToDouble(System.Text.Encoding.Default.GetString((byte[])al.ToArray(typeof(byte))));


            return iResult;
        }

        /// <summary>
        /// Copy-of-index form of ReadFloatLeft.
        /// </summary>
        public static float ReadFloatLeft(byte[] arByte, int PosString)
        {
            var pos = PosString;
            return ReadFloatLeft(arByte, ref pos);
        }
        /// <summary>
        /// Backward reader for the colour operands of rg, RG, k, K, g, G, scn and sc and for the l
        /// and m points. From PosString it steps left over spaces, CR and LF (not below index 1),
        /// collects digits, '-' and '.' leftwards, reverses them and parses in the current culture.
        /// PosString ends on the byte left of the number, or on 0 when the number starts the
        /// buffer. For "0.5 g" read from the 5 the reversed bytes give 0.5 in any culture, as the
        /// '.' is swapped for the culture's separator.
        /// </summary>
        public static float ReadFloatLeft(byte[] arByte, ref int PosString)
        {
            float iResult;
            ArrayList al = new ArrayList();
            // 2 124 22 100 43 >r<
            // 126.2 124 22 100 43 >r< 
            //get to non-space character
            while ((arByte[PosString] == (byte)32 || arByte[PosString] == (byte)10 || arByte[PosString] == (byte)13) && PosString > 1)
            {
                PosString--;
            }

            while ((arByte[PosString] >= (byte)48 && arByte[PosString] <= (byte)57) ||
                                 (arByte[PosString] == (byte)45) ||
                                 (arByte[PosString] == (byte)46)) 
            {
                if (arByte[PosString] != (byte)46)
                {
                    al.Add((byte)arByte[PosString]);
                }
                else
                {
                    al.Add((byte)Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                }
                // Stopping at index 0 keeps the next comparison inside the array; PosString then
                // stays on the number's first byte instead of the byte before it.
                if (PosString == 0) break;
                PosString--;
            }
            {
                byte[] arr = (byte[])al.ToArray(typeof(byte));
                System.Array.Reverse(arr);
                // No number at the position gives 0, with PosString left where the white-space
                // skip stopped.
                if(arr.Length > 0) 
                    iResult = (float)Convert.ToDouble(System.Text.Encoding.Default.GetString(arr));
                else
                   return 0;
            }
            return iResult;
        }

        /// <summary>
        /// Rounds by looking at the hundredths: 2.57 gives valInt 2 and 257, and 257 % 100 = 57 is
        /// at least 50, so 3; 2.49 gives 2 and 2.5 gives 3. Digits past the hundredths are ignored,
        /// so 2.4999 counts as 2.49. For negative values the remainder is negative, so -2.7
        /// truncates to -2.
        /// </summary>
        public static int Round(double val)
        {
            int valInt = (int)val;

            int hundredPartsInt = (int)(val * 100);
            if ((hundredPartsInt % 100) >= 50)
                valInt = valInt + 1;

            return valInt;
        }
        /// <summary>
        /// Rounds the four scale and rotation elements to whole numbers with Math.Round, whose
        /// default sends halves to the even neighbour (0.5 to 0, 1.5 to 2), and keeps the
        /// translation as it is. The caller's Matrix variable is replaced by the new instance.
        /// </summary>
        public void RoundMatrix(ref Matrix mm)
        {
            float m11 = (float)System.Math.Round(mm.Elements[0]);
            float m12 =(float) System.Math.Round(mm.Elements[1]);
            float m21 =(float) System.Math.Round(mm.Elements[2]);
            float m22 =(float) System.Math.Round(mm.Elements[3]);
            float offsetX = mm.Elements[4];
            float offsetY = mm.Elements[5];
            mm = new Matrix(m11, m12, m21, m22, offsetX, offsetY);
		}
		/// <summary>
		/// Checks whether the <see cref="StreamWord" /> still has the default matrices and position.
		/// </summary>
		/// <param name="ss"> <see cref="StreamWord" /> structure </param>
		/// <returns> True if the matrices and the position equal the defaults. </returns>
        public bool CheckStreamWord(StreamWord ss)
        {
            // The reference values come from a fresh StreamWord, so the test follows whatever its
            // parameterless constructor sets. The fields are compared with exact float equality,
            // so a value such as 1.0000001 counts as changed.
            StreamWord ss1 = new StreamWord();
            if ((ss1.matrixA == ss.matrixA) &&
                (ss1.matrixB == ss.matrixB) &&
                (ss1.matrixC == ss.matrixC) &&
                (ss1.matrixD == ss.matrixD) &&
                (ss1.matrixE == ss.matrixE) &&
                (ss1.matrixF == ss.matrixF) &&
                (ss1.ctmA == ss.ctmA) &&
                (ss1.ctmB == ss.ctmB) &&
                (ss1.ctmC == ss.ctmC) &&
                (ss1.ctmD == ss.ctmD) &&
                (ss1.ctmE == ss.ctmE) &&
                (ss1.ctmF == ss.ctmF) &&
                (ss1.posX == ss.posX) &&
                (ss1.posY == ss.posY)
                )
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// A single forward pass over the stream. Each iteration tests the byte at i against every
        /// operator pattern in turn; on a match the operands to its left are read with ReadFloatEnd
        /// or ReadFloatLeft, which move i backwards, and i is then set to positionStart so scanning
        /// resumes after the operator. ss is the working state: emitting an item appends ss to
        /// arStreamWord and goes on with a copy. Params carries the q/Q snapshots and is changed in
        /// place. The results are only in arStreamWord; the return value is always null.
        /// </summary>
        public StreamWord CreateStreamText(byte[] strem, ref Stack Params, RC4Engine RC4Engine)
        {
            PdfCodesToRtfCodes(ref strem);
            Errors.ToFile(strem);

            bool canadd = true;
            // While either flag is true the q, Q, BT, Tm, cm, TD, Td, TL and T* tests are skipped.
            // checkEv is set when the string before a quote is being handled, and every branch
            // that emits an item clears both flags again.
            bool nocheckTd = false;
            // Set by TL and cleared by TD, Td, T* and the quote branch; while it is set, T* is
            // ignored.
            bool checkText = false;
            bool checkEv = false;

            // Index where scanning resumes after an operator whose operands were read by moving i
            // backwards.
            int positionStart = 0;
            int positionStop = 0;
            // Working state for the next item. Building it with this links it to this StreamText,
            // which _FontName and GetFontWidth need in order to reach the page resources.
            StreamWord ss = new StreamWord(this);
            // Copy pushed onto Params at each q, so later changes to UserStreamWord do not alter
            // the saved entry.
            StreamWord TempStreamWord = new StreamWord();
            // Latest graphics-state snapshot: made from ss on the first q, replaced by the popped
            // entry on Q and by a copy of ss after every cm, and its fill colour is kept current
            // by rg. It stays null until the first q or cm.
            StreamWord UserStreamWord = null;

            // Stops one byte early so that most tests can look at i + 1. Many branches move i
            // themselves, including backwards during operand reads, so the increment is not the
            // only way i changes.
            for (int i = 0; i < strem.Length - 1; i++)
            {
                // The empty catch absorbs exceptions from the q and Q branches, such as a Q
                // arriving while UserStreamWord is still null, which leaves ss unchanged.
                try
                {
                    // Q: restores the CTM and the fill colour from the snapshot popped off Params
                    // and marks End4Clip on ss. With an empty stack the snapshot already in
                    // UserStreamWord is reused without popping.
                    if (strem[i] == 81 && !nocheckTd && !checkEv)
                    {//Q
                        if (Params.Count > 0)
                        {
                            UserStreamWord = (StreamWord)Params.Pop();
                        }
                        ss.ctmA = UserStreamWord.ctmA;
                        ss.ctmB = UserStreamWord.ctmB;
                        ss.ctmC = UserStreamWord.ctmC;
                        ss.ctmD = UserStreamWord.ctmD;
                        ss.ctmE = UserStreamWord.ctmE;
                        ss.ctmF = UserStreamWord.ctmF;
                        //Fill Color
                        ss.r = UserStreamWord.r;
                        ss.g = UserStreamWord.g;
                        ss.b = UserStreamWord.b;

                        ss.End4Clip = true;

                    }
                    // q: pushes a copy of UserStreamWord rather than of ss, so what Q later
                    // restores is the state recorded by the last cm, rg or Q, or ss itself on the
                    // very first q. Start4Clip marks where a following W or W* stops when it flags
                    // items as clip area.
                    if (strem[i] == 113 && !nocheckTd && !checkEv)
                    {//q
                        if (UserStreamWord == null)
                        {
                            UserStreamWord = new StreamWord(ss);
                        }

                        TempStreamWord = new StreamWord(UserStreamWord);
                        Params.Push(TempStreamWord);

                        ss.Start4Clip = true;
                    }
                }
                catch { }

                // BT: resets the text matrix to identity and the position to the origin; font,
                // colours and spacing keep their values.
                if (strem[i] == 66 && strem[i + 1] == 84 && !nocheckTd && !checkEv)
                {// BT
                    ss.matrixA = 1;
                    ss.matrixB = 0;
                    ss.matrixC = 0;
                    ss.matrixD = 1;
                    ss.matrixE = 0;
                    ss.matrixF = 0;
                    ss.posX = 0;
                    ss.posY = 0;
                }
                // Tm: the six operands are read right to left, so f and e come first and set the
                // position and a comes last. For "1 0 0 1 72 700 Tm", matrixF and posY become 700
                // and matrixE and posX become 72. slide marks the position as set explicitly.
                if ((i + 1 < strem.Length) && strem[i] == 84 && strem[i + 1] == 109 && !checkEv && !nocheckTd)
                {//Tm
                    // i + 2 is the byte after the operator. Each skip loop below walks i left to
                    // the last digit of the next operand, which is where ReadFloatEnd must start.
                    positionStart = i + 2;

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.matrixF = ReadFloatEnd(strem, ref i);
                    ss.posY = ss.matrixF;

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.matrixE = ReadFloatEnd(strem, ref i);
                    ss.posX = ss.matrixE;

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.matrixD = ReadFloatEnd(strem, ref i);

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.matrixC = ReadFloatEnd(strem, ref i);

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.matrixB = ReadFloatEnd(strem, ref i);

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.matrixA = ReadFloatEnd(strem, ref i);

                    // slide = true tells the string branches to use posX and posY as they are
                    // instead of placing the text right after the previous item.
                    ss.slide = true;
                    ss.posX = ss.matrixE;
                    ss.posY = ss.matrixF;
                    i = positionStart;
                }
                // cm: reads the six CTM values right to left as Tm does. While a q is open, the
                // new matrix is combined with the saved CTM, and the result is then copied into
                // UserStreamWord so that the next q saves it.
                if ((i + 1 < strem.Length) && strem[i] == 99 && strem[i + 1] == 109 && !checkEv && !nocheckTd)
                {//cm
                    positionStart = i + 2;

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.ctmF = ReadFloatEnd(strem, ref i);

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.ctmE = ReadFloatEnd(strem, ref i);

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.ctmD = ReadFloatEnd(strem, ref i);

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.ctmC = ReadFloatEnd(strem, ref i);

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.ctmB = ReadFloatEnd(strem, ref i);

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.ctmA = ReadFloatEnd(strem, ref i);

                    i = positionStart;
                    if (Params.Count > 0)
                    {
                        // Matrix.Multiply with its default Prepend order yields new × saved, the
                        // order in which cm concatenates in PDF. A saved scale of 2 ([2 0 0 2 0
                        // 0]) and "1 0 0 1 10 20 cm" give [2 0 0 2 20 40].
                        Matrix Mss = new Matrix(ss.ctmA, ss.ctmB, ss.ctmC, ss.ctmD, ss.ctmE, ss.ctmF);
                        Matrix Muser = new Matrix(UserStreamWord.ctmA, UserStreamWord.ctmB, UserStreamWord.ctmC, UserStreamWord.ctmD, UserStreamWord.ctmE, UserStreamWord.ctmF);
                        Muser.Multiply(Mss);
                        ss.ctmA = Muser.Elements[0];
                        ss.ctmB = Muser.Elements[1];
                        ss.ctmC = Muser.Elements[2];
                        ss.ctmD = Muser.Elements[3];
                        ss.ctmE = Muser.Elements[4];
                        ss.ctmF = Muser.Elements[5];
                    }
                    // Snapshot of the state after cm; the next q pushes a copy of it, and a Q with
                    // an empty stack restores from it.
                    UserStreamWord = new StreamWord(ss);
                }

                // TD: ty is read first because it is the rightmost operand, then tx; both are kept
                // in TD_Y and TD_X for T* and the quote branch. With d = 1, "0 -14 TD" moves posY
                // down by 14.
                if ((i + 1 < strem.Length) && strem[i] == 84 && strem[i + 1] == 68 && !checkEv && !nocheckTd)
                {//TD
                    positionStart = i + 2;

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.TD_Y = ReadFloatEnd(strem, ref i);
                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.TD_X = ReadFloatEnd(strem, ref i);
                    i = positionStart;
                    // A zero scale element is replaced by 1, so TD still moves the position when a
                    // or d is 0: with a = 0, "50 0 TD" adds 50 to posX.
                    var scalarX = (ss.matrixA == 0) ? 1 : ss.matrixA;
                    var scalarY = (ss.matrixD == 0) ? 1 : ss.matrixD;

                    ss.posX += ss.TD_X * scalarX;
                    ss.posY += ss.TD_Y * scalarY;

                    // e and f follow the move only when they are already non-zero, whereas posX
                    // and posY always move.
                    if (ss.matrixE != 0)
                    {
                        ss.matrixE += ss.TD_X * scalarX;
                    }
                    if (ss.matrixF != 0)
                    {
                        ss.matrixF += ss.TD_Y * scalarY;
                    }

                    ss.slide = true;
                    checkText = false;
                    // With this decrement the loop increment brings i back to positionStart
                    // itself, so the byte right after "TD" is tested again; the other operators
                    // resume one byte later.
                    i--;
                }
                // Td: like TD but always scaled by a and d, so a zero element makes that move
                // zero, and the new position is also written into e and f. TD_X and TD_Y stay
                // untouched, so a later T* still uses the last TD. With a = d = 10, "5 2 Td" adds
                // 20 to posY and 50 to posX.
                if ((i + 1 < strem.Length) && strem[i] == 84 && strem[i + 1] == 100 && !checkEv && !nocheckTd)
                {//Td

                    positionStart = i + 2;
                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.posY += ReadFloatEnd(strem, ref i) * ss.matrixD;
                    ss.matrixF = ss.posY;
                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.posX += ReadFloatEnd(strem, ref i) * ss.matrixA;
                    ss.matrixE = ss.posX;
                    ss.slide = true;
                    i = positionStart;
                    checkText = false;
                }
                // TL: stores the leading, which the quote branch subtracts, scaled by d, from posY
                // when it is non-zero. Setting checkText also disables T* until the next TD, Td or
                // quote branch.
                if ((i + 1 < strem.Length) && strem[i] == 84 && strem[i + 1] == 76 && !checkEv && !nocheckTd)
                {//TL
                    positionStart = i + 2;
                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.TL = ReadFloatEnd(strem, ref i);

                    ss.slide = true;
                    i = positionStart;
                    checkText = true;
                }

                // T*: moves by the ty of the last TD, scaled by d, in both posY and matrixF; posX
                // is left as it is.
                if ((i + 1 < strem.Length) && strem[i] == 84 && strem[i + 1] == 42 && (!checkText) && !checkEv && !nocheckTd)
                {//T*
                    positionStart = i + 2;
                    ss.posX += 0;
                    ss.posY += ss.TD_Y * ss.matrixD;
                    ss.matrixF += ss.TD_Y * ss.matrixD;
                    ss.slide = true;
                    i = positionStart;
                    checkText = false;
                }

                // A quote byte. The inner work runs only when the position has not been set
                // explicitly and both string flags are on. A doubled quote first reads two numbers
                // to its left; then the last emitted item is moved to the next line and ss follows
                // it.
                if (i < strem.Length && i > 0 && strem[i] == 39 && (strem[i - 1] != 92 || strem[i - 1] != 40))
                {
                    if (!ss.slide)
                        if (checkEv)
                            if (nocheckTd)
                            {
                                if (strem[i + 1] == 39)
                                {//'  //Tc Tw
                                    positionStart = i + 2;

                                    while (strem[i] < 48 || strem[i] > 57) i--;
                                    // The rightmost number is added to Tc and the one before it to
                                    // Tw; both are added to the current values, not assigned.
                                    ss.Tc += ReadFloatEnd(strem, ref i);

                                    while (strem[i] < 48 || strem[i] > 57) i--;
                                    ss.Tw += ReadFloatEnd(strem, ref i);

                                    i = positionStart;
                                }
                                // The last emitted item gets ss.posX and a posY one TD_Y step
                                // (scaled by d) below matrixF; matrixF advances by the same step,
                                // and ss takes the item's new position.
                                if (arStreamWord.Count > 0)
                                {
                                    ((StreamWord)this.arStreamWord[this.arStreamWord.Count - 1]).posX = ss.posX;
                                    ((StreamWord)this.arStreamWord[this.arStreamWord.Count - 1]).posY = ss.matrixF + ss.TD_Y * ss.matrixD;
                                    ss.matrixF += ss.TD_Y * ss.matrixD;
                                    ss.posX = ((StreamWord)this.arStreamWord[this.arStreamWord.Count - 1]).posX;
                                    ss.posY = ((StreamWord)this.arStreamWord[this.arStreamWord.Count - 1]).posY;
                                    ss.slide = true;
                                }
                                // Steps over the byte after the quote.
                                i++;
                                checkText = false;
                            }
                }

                // Tf: reads the size to the left, then walks back to the '/' of the font name and
                // copies the name without the slash into fontCod, which _FontName matches against
                // the resource fonts. For "/F1 12 Tf", fontSize is 12 and fontCod holds "F1".
                if (i < strem.Length && strem[i] == 84 && strem[i + 1] == 102)
                {//Tf

                    positionStart = i + 2;

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.fontSize = ReadFloatEnd(strem, ref i);

                    while (strem[i] != 47) i--;

                    int j = 0;
                    // j counts from the '/' up to the first space, CR or LF, so it includes the
                    // slash: 3 for "/F1". The two decrements then give the name length, 2, and the
                    // last index, 1.
                    while (strem[i + j] != (byte)32 && strem[i + j] != (byte)10 && strem[i + j] != (byte)13)
                    {
                        j++;
                    }
                    j--;
                    ss.fontCod = null;
                    ss.fontCod = new byte[j];
                    j--;
                    while (j >= 0)
                    {
                        // i + j + 1 skips the slash, so fontCod holds only the name.
                        ss.fontCod[j] = strem[i + j + 1];
                        j--;
                    }

                    i = positionStart;
                }
                // rg: the letters must have white space on both sides. The operands are read right
                // to left, so blue comes first and red last; "1 0 0 rg" gives r = 1, g = 0, b = 0.
                if ((i + 3 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 114 && strem[i + 2] == 103)
                        if (strem[i + 3] == 32 || strem[i + 3] == 10 || strem[i + 3] == 13)//rg
                        {
                            // i + 3 is the white space after rg, so scanning resumes past the
                            // operator.
                            positionStart = i + 3;

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            ss.b = ReadFloatLeft(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            ss.g = ReadFloatLeft(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            ss.r = ReadFloatLeft(strem, ref i);

                            // Keeping UserStreamWord's fill colour current means the next q saves
                            // it; Q itself restores only r, g and b from the snapshot it uses.
                            if (UserStreamWord != null)
                            {
                                UserStreamWord.r = ss.r;
                                UserStreamWord.g = ss.g;
                                UserStreamWord.b = ss.b;

                            }


                            i = positionStart;
                        }
                // RG: stroke colour into the upper-case R, G and B fields. Unlike rg it leaves
                // UserStreamWord alone, and Q restores only the fill colour.
                if ((i + 3 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 82 && strem[i + 2] == 71)
                        if (strem[i + 3] == 32 || strem[i + 3] == 10 || strem[i + 3] == 13)//RG
                        {
                            positionStart = i + 3;

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            ss.B = ReadFloatLeft(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            ss.G = ReadFloatLeft(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            ss.R = ReadFloatLeft(strem, ref i);

                            i = positionStart;
                        }
                // k: the operands read right to left land in yyyk, mmmk, ccck and kkkk, so in
                // stream order they are kkkk ccck mmmk yyyk. Red uses the first and last operands,
                // green the second and last, blue the third and last, each as 1 - min(1, sum). "0
                // 0 0 1 k" gives r = g = b = 0, and "1 0 0 0 k" gives r = 0 with g = b = 1.
                if ((i + 2 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 107)
                        if (strem[i + 2] == 32 || strem[i + 2] == 10 || strem[i + 2] == 13)//k
                        {
                            positionStart = i + 2;

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            double yyyk = ReadFloatLeft(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            double mmmk = ReadFloatLeft(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            double ccck = ReadFloatLeft(strem, ref i);



                            while (strem[i] < 48 || strem[i] > 57) i--;
                            double kkkk = ReadFloatLeft(strem, ref i);

                            //Converting CMYK to RGB				
                            ss.r = (float)(1 - Math.Min(1, kkkk + yyyk));//Red
                            ss.g = (float)(1 - Math.Min(1, ccck + yyyk));//Green
                            ss.b = (float)(1 - Math.Min(1, mmmk + yyyk));//Blue

                            i = positionStart;
                        }
                // K: the same conversion into the stroke fields. The operands read right to left
                // fill kkkk, mmmm, cccc and yyyy, so the stream order is yyyy cccc mmmm kkkk and
                // each colour again pairs one operand with the last. "0 1 0 0 K" gives R = 1, G =
                // 0, B = 1.
                if ((i + 2 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 75)
                        if (strem[i + 2] == 32 || strem[i + 2] == 10 || strem[i + 2] == 13)//K
                        {
                            positionStart = i + 2;
                            while (strem[i] < 48 || strem[i] > 57) i--;
                            float kkkk = ReadFloatLeft(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            float mmmm = ReadFloatLeft(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            float cccc = ReadFloatLeft(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
                            float yyyy = ReadFloatLeft(strem, ref i);

                            //Converting CMYK to RGB
                            ss.R = (float)(1 - Math.Min(1d, yyyy + kkkk));//Red
                            ss.G = (float)(1 - Math.Min(1d, cccc + kkkk));//Green
                            ss.B = (float)(1 - Math.Min(1d, mmmm + kkkk));//Blue

                            i = positionStart;
                        }
                // g: one grey level copied into all three fill components; "0.5 g" gives r = g = b
                // = 0.5.
                if ((i + 2 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 103)
                        if (strem[i + 2] == 32 || strem[i + 2] == 10 || strem[i + 2] == 13)//g
                        {
                            positionStart = i + 2;
                            while (strem[i] < 48 || strem[i] > 57) i--;
                            float gg = ReadFloatLeft(strem, ref i);

                            ss.r = gg;	//Red
                            ss.g = gg;	//Green
                            ss.b = gg;	//Blue

                            i = positionStart;
                        }
                // G: the same for the stroke components.
                if ((i + 2 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 71)
                        if (strem[i + 2] == 32 || strem[i + 2] == 10 || strem[i + 2] == 13)//G
                        {
                            positionStart = i + 2;
                            while (strem[i] < 48 || strem[i] > 57) i--;
                            float GG = ReadFloatLeft(strem, ref i);

                            ss.R = GG;	//Red
                            ss.G = GG;	//Green
                            ss.B = GG;	//Blue

                            i = positionStart;
                        }
                // "/DeviceRGB cs" followed by white space. Instead of reading to the left, the
                // three numbers after the keyword are read forward, which takes the operands of a
                // following sc when those come next. A token that is not a number reads as 0, so
                // r, g and b may become 0.
                if ((i + 13 < strem.Length) && strem[i] == (byte)47)
                    if (strem[i + 1] == 68)
                        if (strem[i + 2] == 101)
                            if (strem[i + 3] == 118)
                                if (strem[i + 4] == 105)
                                    if (strem[i + 5] == 99)
                                        if (strem[i + 6] == 101)
                                            if (strem[i + 7] == 82)
                                                if (strem[i + 8] == 71)
                                                    if (strem[i + 9] == 66)
                                                        if (strem[i + 10] == 32)
                                                            if (strem[i + 11] == 99)
                                                                if (strem[i + 12] == 115)
                                                                    if (strem[i + 13] == 32 || strem[i + 13] == 10 || strem[i + 13] == 13)
                                                                    {//DeviceRGB cs
                                                                        // i += 13 lands on the white space after cs; each
                                                                        // i++ steps over the byte that ended the previous
                                                                        // number.
                                                                        i += 13;
                                                                        ss.r = ReadFloatStart(strem, ref i);
                                                                        i++;
                                                                        ss.g = ReadFloatStart(strem, ref i);
                                                                        i++;
                                                                        ss.b = ReadFloatStart(strem, ref i);
                                                                        i++;
                                                                    }

                // The same forward read after "/DeviceRGB CS", into the stroke fields.
                if ((i + 13 < strem.Length) && strem[i] == (byte)47)
                    if (strem[i + 1] == 68)
                        if (strem[i + 2] == 101)
                            if (strem[i + 3] == 118)
                                if (strem[i + 4] == 105)
                                    if (strem[i + 5] == 99)
                                        if (strem[i + 6] == 101)
                                            if (strem[i + 7] == 82)
                                                if (strem[i + 8] == 71)
                                                    if (strem[i + 9] == 66)
                                                        if (strem[i + 10] == 32)
                                                            if (strem[i + 11] == 67)
                                                                if (strem[i + 12] == 83)
                                                                    if (strem[i + 13] == 32 || strem[i + 13] == 10 || strem[i + 13] == 13)
                                                                    {//DeviceRGB CS
                                                                        i += 13;
                                                                        ss.R = ReadFloatStart(strem, ref i);
                                                                        i++;
                                                                        ss.G = ReadFloatStart(strem, ref i);
                                                                        i++;
                                                                        ss.B = ReadFloatStart(strem, ref i);
                                                                        i++;
                                                                    }

                // "/DeviceCMYK cs": four numbers read forward as c, m, y, k and turned into the
                // fill colour as 1 - min(1, component + k); "0 0 1 0" after it gives r = g = 1 and
                // b = 0.
                if ((i + 14 < strem.Length) && strem[i] == (byte)47)
                    if (strem[i + 1] == 68)
                        if (strem[i + 2] == 101)
                            if (strem[i + 3] == 118)
                                if (strem[i + 4] == 105)
                                    if (strem[i + 5] == 99)
                                        if (strem[i + 6] == 101)
                                            if (strem[i + 7] == 67)
                                                if (strem[i + 8] == 77)
                                                    if (strem[i + 9] == 89)
                                                        if (strem[i + 10] == 75)
                                                            if (strem[i + 11] == 32)
                                                                if (strem[i + 12] == 99)
                                                                    if (strem[i + 13] == 115)
                                                                        if (strem[i + 14] == 32 || strem[i + 14] == 10 || strem[i + 14] == 13)
                                                                        {//DeviceCMYK cs
                                                                            i += 14;
                                                                            double valc = ReadFloatStart(strem, ref i);
                                                                            i++;
                                                                            double valm = ReadFloatStart(strem, ref i);
                                                                            i++;
                                                                            double valy = ReadFloatStart(strem, ref i);
                                                                            i++;
                                                                            double valk = ReadFloatStart(strem, ref i);

                                                                            //Converting CMYK to RGB				
                                                                            ss.r = (float)(1 - Math.Min(1, valc + valk));//Red
                                                                            ss.g = (float)(1 - Math.Min(1, valm + valk));//Green
                                                                            ss.b = (float)(1 - Math.Min(1, valy + valk));//Blue
                                                                            i++;
                                                                        }
                // The same forward read and conversion after "/DeviceCMYK CS", into the stroke
                // fields.
                if ((i + 14 < strem.Length) && strem[i] == (byte)47)
                    if (strem[i + 1] == 68)
                        if (strem[i + 2] == 101)
                            if (strem[i + 3] == 118)
                                if (strem[i + 4] == 105)
                                    if (strem[i + 5] == 99)
                                        if (strem[i + 6] == 101)
                                            if (strem[i + 7] == 67)
                                                if (strem[i + 8] == 77)
                                                    if (strem[i + 9] == 89)
                                                        if (strem[i + 10] == 75)
                                                            if (strem[i + 11] == 32)
                                                                if (strem[i + 12] == 67)
                                                                    if (strem[i + 13] == 83)
                                                                        if (strem[i + 14] == 32 || strem[i + 14] == 10 || strem[i + 14] == 13)
                                                                        {//DeviceCMYK CS
                                                                            i += 14;
                                                                            double valc = ReadFloatStart(strem, ref i);
                                                                            i++;
                                                                            double valm = ReadFloatStart(strem, ref i);
                                                                            i++;
                                                                            double valy = ReadFloatStart(strem, ref i);
                                                                            i++;
                                                                            double valk = ReadFloatStart(strem, ref i);

                                                                            //Converting CMYK to RGB				
                                                                            ss.R = (float)(1 - Math.Min(1, valc + valk));//Red
                                                                            ss.G = (float)(1 - Math.Min(1, valm + valk));//Green
                                                                            ss.B = (float)(1 - Math.Min(1, valy + valk));//Blue
                                                                            i++;
                                                                        }
                // "/DeviceGray cs": one number read forward becomes all three fill components.
                if ((i + 14 < strem.Length) && strem[i] == (byte)47)
                    if (strem[i + 1] == 68)
                        if (strem[i + 2] == 101)
                            if (strem[i + 3] == 118)
                                if (strem[i + 4] == 105)
                                    if (strem[i + 5] == 99)
                                        if (strem[i + 6] == 101)
                                            if (strem[i + 7] == 71)
                                                if (strem[i + 8] == 114)
                                                    if (strem[i + 9] == 97)
                                                        if (strem[i + 10] == 121)
                                                            if (strem[i + 11] == 32)
                                                                if (strem[i + 12] == 99)
                                                                    if (strem[i + 13] == 115)
                                                                        if (strem[i + 14] == 32 || strem[i + 14] == 10 || strem[i + 14] == 13)
                                                                        {//DeviceGray cs
                                                                            i += 14;
                                                                            float val = ReadFloatStart(strem, ref i);

                                                                            ss.r = val;//Red
                                                                            ss.g = val;//Green
                                                                            ss.b = val;//Blue
                                                                            i++;

                                                                        }
                // "/DeviceGray CS": one number read forward becomes all three stroke components.
                if ((i + 14 < strem.Length) && strem[i] == (byte)47)
                    if (strem[i + 1] == 68)
                        if (strem[i + 2] == 101)
                            if (strem[i + 3] == 118)
                                if (strem[i + 4] == 105)
                                    if (strem[i + 5] == 99)
                                        if (strem[i + 6] == 101)
                                            if (strem[i + 7] == 71)
                                                if (strem[i + 8] == 114)
                                                    if (strem[i + 9] == 97)
                                                        if (strem[i + 10] == 121)
                                                            if (strem[i + 11] == 32)
                                                                if (strem[i + 12] == 67)
                                                                    if (strem[i + 13] == 83)
                                                                        if (strem[i + 14] == 32 || strem[i + 14] == 10 || strem[i + 14] == 13)
                                                                        {//DeviceGray CS
                                                                            i += 14;
                                                                            float val = ReadFloatStart(strem, ref i);

                                                                            ss.R = val;//Red
                                                                            ss.G = val;//Green
                                                                            ss.B = val;//Blue
                                                                            i++;

                                                                        }
                // "/Cs" followed by a number: the name is rebuilt as "Cs" plus the integer, so
                // /Cs1 becomes "Cs1", and looked up in the colour-space list. The matching entry's
                // stored _R, _G and _B become the colour, and its name and _X, _Y, _Z are kept for
                // scn.
                if ((i + 5 < strem.Length))
                    if (strem[i] == 47 && strem[i + 1] == 67 && strem[i + 2] == 115)
                    {
                        int k;
                        // i += 3 lands on the first character after "/Cs"; a suffix that is not
                        // numeric reads as 0, so /CsA is looked up as "Cs0".
                        i += 3;
                        k = (int)ReadFloatStart(strem, ref i);
                        string strCs = "Cs" + k;
                        while (strem[i] == 32 || strem[i] == 10 || strem[i] == 13) i++;

                        bool CS = false;
                        // Only an upper-case CS after the name sends the colour to the stroke
                        // fields; cs or any other following token sends it to the fill fields.
                        if (strem[i] == 67 && strem[i + 1] == 83)
                        {
                            CS = true;
                        }

                        // Only arResources[0] and the first entry of its arColorSpaces list are
                        // searched. Each match overwrites the previous one, so with duplicate
                        // names the last one wins.
                        if (((Resources)_streamPage._page.arResources[0]).arColorSpaces.Count > 0)
                        {

                            var colorSpace = (ColorSpaces)((Resources)_streamPage._page.arResources[0]).arColorSpaces[0];
                            for (int kk = 0; kk < colorSpace.arColorSpace.Count; kk++)
                            {
                                ColorSpace ff = (ColorSpace)colorSpace.arColorSpace[kk];
                                if (System.Text.Encoding.Default.GetString(ff.fontCod) == strCs)
                                {
                                    if (CS)
                                    {
                                        ss.R = ff._R;
                                        ss.G = ff._G;
                                        ss.B = ff._B;
                                    }
                                    else
                                    {
                                        ss.r = ff._R;
                                        ss.g = ff._G;
                                        ss.b = ff._B;
                                    }

                                    // CsX keeps the matched name for a later scn or SCN, which
                                    // scales its values by this entry's colour.
                                    ss.CsX = ff.fontCod;
                                    ss._X = ff._X;
                                    ss._Y = ff._Y;
                                    ss._Z = ff._Z;
                                }
                            }
                        }

                    }
                // scn or SCN with white space on both sides. The values to the left are gathered
                // right to left with ReadFloatLeft, so al[0] is the last operand; then the colour
                // space named by an earlier /Cs, if any, scales them.
                if ((i + 4 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 115 && strem[i + 2] == 99 && strem[i + 3] == 110 || (strem[i + 1] == 83 && strem[i + 2] == 67 && strem[i + 3] == 78))
                        if (strem[i + 4] == 32 || strem[i + 4] == 10 || strem[i + 4] == 13)//scn SCN
                        {
                            // i + 3 is the final n, so scanning resumes with the white space after
                            // the operator.
                            positionStart = i + 3;

                            bool CSc = false;
                            if (strem[i + 1] == 83)
                            {
                                CSc = true;
                            }

                            ArrayList al = new ArrayList();
                            int count = 0;
                            // The outer loop goes on only while the byte left of the last number
                            // read is white space or a control byte, so a name or bracket before
                            // the operands ends the collection.
                            while (Char.IsControl((char)strem[i])
                                    || Char.IsWhiteSpace((char)strem[i])
                                    || strem[i] == 32)
                            {
                                while (Char.IsControl((char)strem[i])
                                        || Char.IsWhiteSpace((char)strem[i])
                                        || strem[i] == 32)
                                {
                                    i--;
                                }
                                // Digits and punctuation such as '.' and '-' start a number for
                                // ReadFloatLeft; anything else is passed over without reading.
                                if (Char.IsDigit((char)strem[i]) || Char.IsPunctuation((char)strem[i]))
                                {
                                    al.Add(ReadFloatLeft(strem, ref i));
                                }
                                // count++ == 4 ends the collection after the fifth pass even if
                                // more numbers precede.
                                if (count++ == 4)
                                    break;
                            }
                            float val = 0;
                            float _valR = val, _valG = val, _valB = val;
                            // One value is grey; three are RGB, read in reverse since al[0] is
                            // blue; four are CMYK, converted as 1 - min(1, component + K) with K
                            // in al[0] and C in al[3]. Any other count leaves all three at 0.
                            switch (al.Count)
                            {
                                case 1: _valR = (float)al[0]; _valG = (float)al[0]; _valB = (float)al[0]; break;
                                case 3:
                                    _valR = (float)al[2]; _valG = (float)al[1]; _valB = (float)al[0]; break;
                                case 4:
                                    _valR = (float)(1 - Math.Min(1, ((float)(al[3]) + (float)al[0])));//Red
                                    _valG = (float)(1 - Math.Min(1, ((float)(al[2]) + (float)al[0])));//Green
                                    _valB = (float)(1 - Math.Min(1, ((float)(al[1]) + (float)al[0])));//Blue
                                    break;
                            }
                            //Converting the existing color space into RGB color space
                            ColorSpace ff = new ColorSpace();
                            // ff keeps the last ColorSpace the loop below visits, not only the
                            // matching one, or a fresh instance when no lookup runs. A match
                            // scales the gathered values by its stored colour, so _R = 0.5 and a
                            // value of 1 give 0.5.
                            if (ss.CsX != null)
                            {
                                string str = System.Text.Encoding.Default.GetString(ss.CsX);
                                if (((Resources)_streamPage._page.arResources[0]).arColorSpaces.Count > 0)
                                {
                                    var colorSpace = (ColorSpaces)((Resources)_streamPage._page.arResources[0]).arColorSpaces[0];
                                    for (int ii = 0; ii < colorSpace.arColorSpace.Count; ii++)
                                    {
                                        ff = (ColorSpace)colorSpace.arColorSpace[ii];
                                        if (System.Text.Encoding.Default.GetString(ff.fontCod) == str)
                                        {
                                            //XYZ->RGB
                                            if (CSc)
                                            {
                                                ss.R = ff._R * _valR;    //Red
                                                ss.G = ff._G * _valG;    //Green
                                                ss.B = ff._B * _valB;    //Blue
                                            }
                                            else
                                            {
                                                ss.r = ff._R * _valR;    //Red
                                                ss.g = ff._G * _valG;    //Green
                                                ss.b = ff._B * _valB;    //Blue
                                            }
                                            ss._X = ff._X;
                                            ss._Y = ff._Y;
                                            ss._Z = ff._Z;
                                        }
                                    }
                                }
                            }

                            // When ff's ColorIsGived is false, the unscaled values overwrite
                            // whatever the lookup set.
                            if (!ff.ColorIsGived)
                            {
                                if (CSc)
                                {
                                    ss.R = _valR;
                                    ss.G = _valG;
                                    ss.B = _valB;
                                }
                                else
                                {
                                    ss.r = _valR;
                                    ss.g = _valG;
                                    ss.b = _valB;
                                }
                            }

                            i = positionStart;
                        }
                // sc or SC: the same gathering and conversion as scn, without a colour-space
                // lookup; the values go straight into the stroke (SC) or fill (sc) fields.
                if ((i + 3 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 115 && strem[i + 2] == 99 || (strem[i + 1] == 83 && strem[i + 2] == 67))
                        if (strem[i + 3] == 32 || strem[i + 3] == 10 || strem[i + 3] == 13)//sc SC
						{
							// i + 2 is the c or C, so scanning resumes with the white space after
							// the operator.
							positionStart = i + 2;

							bool CSc = strem[i + 1] == 83; // SC

							var values = new ArrayList();
							int count = 0;
							while (Char.IsControl((char)strem[i]) ||
								Char.IsWhiteSpace((char)strem[i]) ||
								strem[i] == 32)
							{
								while (Char.IsControl((char)strem[i]) ||
									Char.IsWhiteSpace((char)strem[i]) ||
									strem[i] == 32)
								{
									i--;
								}
								if (Char.IsDigit((char)strem[i]) || Char.IsPunctuation((char)strem[i]))
								{
									values.Add(ReadFloatLeft(strem, ref i));
								}
								if (count++ == 4)
									break;
							}
							float val = 0;
							float valR = val;
							float valG = val;
							float valB = val;
							switch (values.Count)
							{
								case 1:
									valR = (float)values[0];
									valG = (float)values[0];
									valB = (float)values[0];
									break;
								case 3: 
									valR = (float)values[2]; 
									valG = (float)values[1]; 
									valB = (float)values[0]; 
									break;
								case 4: // CMYK
									//Converting CMYK to RGB
									valR = (float)(1 - Math.Min(1, ((float)values[3] + (float)values[0])));
									valG = (float)(1 - Math.Min(1, ((float)values[2] + (float)values[0])));
									valB = (float)(1 - Math.Min(1, ((float)values[1] + (float)values[0])));
									break;
							}
							
							if (CSc)
							{
								ss.R = valR;
								ss.G = valG;
								ss.B = valB;
							}
							else
							{
								ss.r = valR;
								ss.g = valG;
								ss.b = valB;
							}

							i = positionStart;
						}

                // Tc: character spacing, replacing the current value; _FontWidth adds Tc × d ×
                // fontSize for each character.
                if ((i + 1 < strem.Length) && strem[i] == 84 && strem[i + 1] == 99 && i + 1 < strem.Length)
                {//Tc
                    positionStart = i + 2;

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.Tc = ReadFloatEnd(strem, ref i);

                    i = positionStart;
                }
                // Tw: word spacing; _FontWidth adds Tw × d × fontSize for spaces and may pad the
                // text with extra spaces when it is large.
                if ((i + 1 < strem.Length) && strem[i] == 84 && strem[i + 1] == 119)
                {//Tw
                    positionStart = i + 2;

                    while (strem[i] < 48 || strem[i] > 57) i--;
					ss.Tw = ReadFloatEnd(strem, ref i);

                    i = positionStart;
                }
                // re: reads height, width, y and x right to left into lineDY, lineDX, lineY and
                // lineX, then emits the rectangle; "10 20 100 50 re" gives lineX 10, lineY 20,
                // lineDX 100 and lineDY 50.
                if ((i + 3 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 114 && strem[i + 2] == 101)
                        if (strem[i + 3] == 32 || strem[i + 3] == 10 || strem[i + 3] == 13)//re
                        {
                            // The copy is taken before the operands are written, so the rectangle
                            // geometry stays on the emitted item and the next working state starts
                            // without it.
                            StreamWord TempStreamWordD = new StreamWord(ss, this);
                            positionStart = i + 2;
                            while (strem[i] < 48 || strem[i] > 57) i--;
							ss.lineDY = ReadFloatEnd(strem, ref i);
                            while (strem[i] < 48 || strem[i] > 57) i--;
							ss.lineDX = ReadFloatEnd(strem, ref i);

                            while (strem[i] < 48 || strem[i] > 57) i--;
							ss.lineY = ReadFloatEnd(strem, ref i);
                            while (strem[i] < 48 || strem[i] > 57) i--;
							ss.lineX = ReadFloatEnd(strem, ref i);

                            // Rectangles are emitted as RE_Background items, and the s/n/h handler
                            // below adds no closing line after one.
                            ss.typeStream = eTypeStreamWord.RE_Background;
                            arStreamWord.Add(ss);
                            ss = TempStreamWordD;
                            checkEv = false;
                            nocheckTd = false;
                            i = positionStart;
                        }

                // Path construction: l, c, m, y or v with a closing byte on both sides (see
                // TestCloseWord). TempStreamWordD again holds the state before the operands, which
                // becomes ss after the item is emitted. Each branch puts i back on the operator,
                // so the later letter tests see the same byte and cannot match a second time.
                if ((i + 1 < strem.Length) && (strem[i] == (byte)'l' || strem[i] == (byte)'c' || strem[i] == (byte)'m' || strem[i] == (byte)'y' || strem[i] == (byte)'v'))
                    if (TestCloseWord(strem[i - 1]) && TestCloseWord(strem[i + 1]))
                    {
                        StreamWord TempStreamWordD = new StreamWord(ss, this);
                        //l-lineto c-curveto m-moveto y-curve v-curve
                        positionStart = i;
                        // l: only the end point is stored; the start is the end point of the
                        // previous item. "100 200 l" gives lineDX = 100 and lineDY = 200.
                        if (strem[i] == (byte)'l')
                        {
                            while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
							ss.lineDY = ReadFloatLeft(strem, ref i);
                            while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
							ss.lineDX = ReadFloatLeft(strem, ref i);

                            ss.typeStream = eTypeStreamWord.ml_Line;
                            arStreamWord.Add(ss);
                            checkEv = false;
                            nocheckTd = false;
                            ss = TempStreamWordD;
                            i = positionStart;
                        }
                        if (strem[i] == (byte)'c' || strem[i] == (byte)'y' || strem[i] == (byte)'v')
                        {
                            // c, v and y share these reads: the end point always, the second
                            // control point only for c and v, the first only for c and y. v takes
                            // the current point as its first control point and y takes the end
                            // point as its second, as those PDF operators define. The current
                            // point is the previous item's lineDX and lineDY, or (0, 0) when
                            // nothing has been emitted yet.
                            byte c = strem[i];
                            float x, x1, x2, x3;
                            float y, y1, y2, y3;
                            if (arStreamWord.Count > 0)
                            {
                                x = ((StreamWord)arStreamWord[arStreamWord.Count - 1]).lineDX;
                                y = ((StreamWord)arStreamWord[arStreamWord.Count - 1]).lineDY;
                            }
                            else
                            {
                                x = 0;
                                y = 0;
                            }
                            while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
							y3 = ReadFloatEnd(strem, ref i);
                            while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
							x3 = ReadFloatEnd(strem, ref i);
                            while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
                            // Each ReadFloatEnd is preceded by exactly one skip to the next digit;
                            // the skip after x3 serves y2 for c and v, or y1 for y.
                            if (c == (byte)'v' || c == (byte)'c')
                            {
								y2 = ReadFloatEnd(strem, ref i);
                                while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
								x2 = ReadFloatEnd(strem, ref i);
                                while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
                            }
                            else
                            {
                                x2 = x3;
                                y2 = y3;
                            }

                            if (c == (byte)'y' || c == (byte)'c')
                            {
                                y1 = ReadFloatEnd(strem, ref i);
                                while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
								x1 = ReadFloatEnd(strem, ref i);
                            }
                            else
                            {
                                x1 = x;
                                y1 = y;
                            }
                            // After a point (0, 0), "10 20 30 40 50 60 c" stores control points
                            // (10, 20) and (30, 40) and end (50, 60); "30 40 50 60 v" stores
                            // control points (0, 0) and (30, 40) and end (50, 60).
                            ss.typeStream = eTypeStreamWord.cvy_Curve;
                            ss.lineX = x;
                            ss.lineY = y;
                            ss.lineXcp1 = x1;
                            ss.lineYcp1 = y1;
                            ss.lineXcp2 = x2;
                            ss.lineYcp2 = y2;
                            ss.lineDX = x3;
                            ss.lineDY = y3;
                            arStreamWord.Add(ss);
                            checkEv = false;
                            nocheckTd = false;
                            ss = TempStreamWordD;
                            i = positionStart;
                        }

                        // m: starts a subpath. When there are at least two items and the last is
                        // not yet closed, it is closed now; if it carries no paint flag,
                        // FindPropsfBS looks ahead from the operands of m for the next painting
                        // operator, where 1 means fill, 2 or 92 stroke, 3 or 93 both, and other
                        // codes set nothing.
                        if (strem[i] == (byte)'m')
                        {
                            while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
							ss.lineDY = ReadFloatLeft(strem, ref i);
                            while (i > 0 && (strem[i] < 48 || strem[i] > 57)) i--;
							ss.lineDX = ReadFloatLeft(strem, ref i);

                            ss.typeStream = eTypeStreamWord.m_inipoint;
                            if (arStreamWord.Count > 1 && !((StreamWord)arStreamWord[arStreamWord.Count - 1]).typeFigureIsEnd)
                            {
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).typeFigureIsEnd = true;
                                if (!((StreamWord)arStreamWord[arStreamWord.Count - 1]).filledfF && !((StreamWord)arStreamWord[arStreamWord.Count - 1]).strokedS && !((StreamWord)arStreamWord[arStreamWord.Count - 1]).strokedfilledB)
                                    switch (FindPropsfBS(strem, i))
                                    {
                                        case 1:
                                            ((StreamWord)arStreamWord[arStreamWord.Count - 1]).filledfF = true;
                                            break;
                                        case 2:
                                        case 92:
                                            ((StreamWord)arStreamWord[arStreamWord.Count - 1]).strokedS = true;
                                            break;
                                        case 3:
                                        case 93:
                                            ((StreamWord)arStreamWord[arStreamWord.Count - 1]).strokedfilledB = true;
                                            break;
                                    }
                            }
                            arStreamWord.Add(ss);
                            checkEv = false;
                            nocheckTd = false;
                            ss = TempStreamWordD;
                        }
                        // Resets i for every branch, including m, which does not do so itself.
                        i = positionStart;
                    }
                // s, n or h after white space and before '*' or white space. Unless the last item
                // is a rectangle, a closing line back to the most recent subpath start is emitted
                // and marked as ending the figure; nothing is emitted when the list is empty.
                if ((i + 2 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 115 || strem[i + 1] == 110 || strem[i + 1] == 104)//s n h
                        if (strem[i + 2] == 42 || strem[i + 2] == 32 || strem[i + 2] == 10 || strem[i + 2] == 13)
                        {
                            StreamWord TempStreamWordD = new StreamWord(ss, this);
                            if (arStreamWord.Count > 0)
                            {

                                int pos_ini = arStreamWord.Count - 1;
                                if (((StreamWord)arStreamWord[pos_ini]).typeStream != eTypeStreamWord.RE_Background)
                                {
                                    // Walks back to the latest m_inipoint item; when none exists
                                    // the search stops at index 0 and the closing line goes to
                                    // that item's end point.
                                    while (((StreamWord)arStreamWord[pos_ini]).typeStream != eTypeStreamWord.m_inipoint && pos_ini > 0)
                                        pos_ini--;
                                    ss.typeStream = eTypeStreamWord.ml_Line;
                                    ss.lineDX = ((StreamWord)arStreamWord[pos_ini]).lineDX;
                                    ss.lineDY = ((StreamWord)arStreamWord[pos_ini]).lineDY;
                                    ss.typeFigureIsEnd = true;
                                    arStreamWord.Add(ss);
                                    checkEv = false;
                                    nocheckTd = false;
                                    ss = TempStreamWordD;

                                }
                            }


                        }
                if (i + 1 < strem.Length && arStreamWord.Count > 0)
                {
                    if (TestCloseWord(strem[i + 1]) || strem[i + 1] == (byte)'*')
                    {//end word
                        if (TestCloseWord(strem[i - 1]))
                        {
                            if (strem[i + 1] != (byte)'*')//b*
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).evenoddrule = false;


                            if (strem[i] == (byte)'f' || strem[i] == (byte)'F')
                            {
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).filledfF = true;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).typeFigureIsEnd = true;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).r = ss.r;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).g = ss.g;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).b = ss.b;
                            }
                            if (strem[i] == (byte)'S' || strem[i] == (byte)'s')
                            {
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).strokedS = true;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).typeFigureIsEnd = true;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).R = ss.R;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).G = ss.G;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).B = ss.B;
                            }
                            if (strem[i] == (byte)'B' || strem[i] == (byte)'b')
                            {
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).strokedfilledB = true;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).typeFigureIsEnd = true;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).R = ss.R;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).G = ss.G;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).B = ss.B;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).r = ss.r;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).g = ss.g;
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).b = ss.b;
                            }
                            if (strem[i] == (byte)'W' && strem[i + 1] == (byte)'*')
                            {
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).evenoddrule = true;
                                for (int ii = this.arStreamWord.Count - 1; ii < this.arStreamWord.Count
                                            && ii >= 0; ii--)
                                {
                                    ((StreamWord)this.arStreamWord[ii]).ClipArea = true;
                                    if (((StreamWord)this.arStreamWord[ii]).Start4Clip) break;

                                }
                            }
                            if (strem[i] == (byte)'W')
                            {
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).evenoddrule = false;

                                for (int ii = arStreamWord.Count - 1; ii < arStreamWord.Count && ii >= 0; ii--)
                                {
                                    ((StreamWord)arStreamWord[ii]).ClipArea = true;
                                    if (((StreamWord)arStreamWord[ii]).Start4Clip) break;
                                }
                            }
                            if (strem[i] == (byte)'n')
                                ((StreamWord)arStreamWord[arStreamWord.Count - 1]).EndClips = true;
                        }
                    }
                }

                if ((i + 2 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                    if (strem[i + 1] == 119)//w
                        if (strem[i + 2] == 32 || strem[i + 2] == 10 || strem[i + 2] == 13)
                        {
                            positionStop = i + 1;
                            while (strem[i] < 48 || strem[i] > 57) i--;
                            ss.w = ReadFloatEnd(strem, ref i);

                            i = positionStop;
                        }

                //BI 
                //ID binary data
                //EI
                if (strem[i] == 66 && strem[i + 1] == 73 && IsWhiteSpace(strem[i + 2]))
                {
                    for (; i < strem.Length; i++)
                        if (strem[i] == 69 && strem[i + 1] == 73 && IsWhiteSpace(strem[i + 2]))
                        {
                            //EI exit
                            break;
                        }
                }
                else if (i < strem.Length && i > 0 && strem[i] == 91 && strem[i - 1] != 92)
                {
                    BracketSkip(strem, ref i, (byte)'[', (byte)']');
                }
                else if (i < strem.Length && i > 0 && strem[i] == 40 && strem[i - 1] != 92)
                {
                    BracketSkip(strem, ref i, (byte)'(', (byte)')');
                }
                else
                {
                    float PosY = 0;
                    float PosX = ss.posX;
                    PosY = ss.posY;
                    int num = 0;
                    int ct1 = 0;
                    float FontWidth = 0f;
                    float CurPosX = 0f;
                    bool CheckMatrix = false;
                    float FontWidthNext = 0;
                    ArrayList tmp = new ArrayList();
                    int begin = i, end = i, point = i, started = i;
                    if (i < strem.Length && strem[i] == 84 && strem[i + 1] == 74)
                    {//TJ
                        if (BracketGetBeginAndEndBack(ref begin, ref end, strem, i, (byte)'[', (byte)']'))
                        {
                            for (int ib = begin; ib < end; ib++)
                            {
                                if (strem[ib] == 40
                                        || strem[ib] == 60)
                                {
                                    point = ib; started = ib;
                                    if (BracketTextGetBeginAndEndForward(ref point, ref started, strem, ib, end))
                                    {
                                        ib = started;
                                        string str = BytesToString(strem, point + 1, started);
                                        ByteClass tmpb = new ByteClass();
                                        tmpb.Add(str);
                                        StringText Ts = new StringText(str);
                                        Ts.adjust = this.ReadFloatStart(strem, ref started, end);
                                        FontWidthNext = this.GetFontWidth(tmpb, ss);
                                        Ts.fontWidth = FontWidthNext;
                                        ss.fontWidth += FontWidthNext;
                                        ss.artext.Add(Ts);
                                    }
                                }
                            }
                            arStreamWord.Add(ss);
                            ss = new StreamWord(ss, this);
                        }
                        i++;
                    }
                    else
                    {
                        point = i; started = i;
                        if (i < strem.Length && strem[i] == 84 && strem[i + 1] == 106)
                        {//Tj
                            if (BracketTextGetBeginAndEndBack(ref point, ref started, strem, i))
                            {
                                string str = BytesToString(strem, point + 1, started);
                                ByteClass tmpb = new ByteClass();
                                tmpb.Add(str);
                                FontWidthNext = GetFontWidth(tmpb, ss);
                                ss.fontWidth = FontWidthNext;
                                StringText Ts = new StringText(str);
                                ss.artext.Add(Ts);
                                arStreamWord.Add(ss);
                                ss = new StreamWord(ss, this);
                            }
                            i++;
                        }
                        else
                        {
                            if (i < strem.Length && strem[i] == 84 && strem[i + 1] == 74)
                            {//TJ
                                int pos_Tj = i + 1;
                                if (ss.TL > 0)
                                {
                                    ss.posY -= ss.TL * ss.matrixD;
                                    ss.matrixF -= ss.TL * ss.matrixD;
                                }
                                Matrix Mss = new Matrix(ss.matrixA, ss.matrixB,
                                        ss.matrixC, ss.matrixD, ss.matrixE, ss.matrixF);

                                if (MatrixSheared(Mss) && ss.matrixE == 0 && ss.matrixF == 0)
                                {
                                    Mss.Translate(ss.TD_X, ss.TD_Y);
                                    ss.posX = Mss.OffsetX;
                                    ss.posY = Mss.OffsetY;
                                }
                                if (MatrixRotated(Mss) != 0)
                                {
                                    ss.rotated = (int)Math.Round((float)Math.Acos(ss.matrixA) * 180f / 3.14);
                                    Mss.Translate(ss.TD_X, ss.TD_Y);

                                    ss.matrixA = (float)Math.Round(Mss.Elements[1]);
                                    ss.matrixB = (float)Math.Round(Mss.Elements[1]);
                                    ss.matrixC = (float)Math.Round(Mss.Elements[2]);
                                    ss.matrixD = (float)Math.Round(Mss.Elements[1]);
                                    ss.matrixE = Mss.Elements[4];
                                    ss.matrixF = Mss.Elements[5];

                                    CheckMatrix = true;
                                }
                                else
                                {
                                    ss.rotated = 0;
                                }

                                nocheckTd = true;
                                int countBr = 0;
                                int countTab = 0;
                                int countAcor = 0;
                                int TJ = -1;
                                bool TJstart = false;
                                if (i == 0)
                                {
                                    i += 2;
                                    continue;
                                }
                                while (i > 0 && ct1 <= i)
                                {
                                    if (strem[i] == 93)//]
                                    {
                                        countBr++;
                                        if (countAcor != 0)
                                        {
                                            if (TJstart) countBr--;
                                        }
                                        if (!TJstart) TJ = i;
                                        TJstart = true;
                                    }
                                    if (strem[i] == 91)//[
                                    {
                                        countBr--;
                                        if (countBr == 0 && countAcor != 0) countBr++;
                                        if (countBr == 0 && (countTab == 0 || countAcor == 0))
                                            break;
                                    }
                                    if (strem[i] == 62)//>
                                        countTab++;
                                    if (strem[i] == 60)//<
                                        countTab--;
                                    if (strem[i] == 41)//)
                                        countAcor++;
                                    if (strem[i] == 40)//(
                                        countAcor--;
                                    i--;
                                }

                                if (i < strem.Length && strem[i] == 91 && countBr == 0)
                                {
                                    float Sum = 0;
                                    for (int i1 = i + 1; i1 < strem.Length - 1; i1++)
                                    {
                                        if (strem[i1] == 92)
                                        {
                                            if (strem[i1 + 1] == 91) i1 += 2;
                                            if (strem[i1 + 1] == 93) i1 += 2;
                                            if (strem[i1 + 1] == 123) i1 += 2;
                                            if (strem[i1 + 1] == 125) i1 += 2;
                                            if (strem[i1 + 1] == 37) i1++;
                                            if (strem[i1 + 1] == 13) i1 += 2;
                                            if (strem[i1 + 1] == 10) i1 += 2;

                                        }
                                        if (strem[i1] == 123 || strem[i1] == 125)
                                        {
                                            tmp.Add((byte)92);
                                            tmp.Add(strem[i1]);
                                        }
                                        else
                                        {
                                            tmp.Add(strem[i1]);
                                            if (strem[i1] == 93 && i1 == TJ)
                                            {
                                                i = pos_Tj;
                                                ss.slide = false;
                                                break;
                                            }
                                            if (strem[i1] == 40)
                                            {//(
                                                num++;
                                                if (tmp.Count > 0 && (num % 2 != 0)) tmp.RemoveAt(tmp.Count - 1);

                                                int pp = 0;
                                                while (strem[i1 + pp] != (byte)'[' && strem[i1 + pp] != (byte)')' && !(strem[i1 + pp] >= (byte)'0' && strem[i1 + pp] <= (byte)'9'))
                                                    pp--;
                                                for (int k = pp;
                                                        strem[i1 + k] >= (byte)'0' && strem[i1 + k] <= (byte)'9' || (strem[i1 + k] == (byte)'-' || strem[i1 + k] == (byte)'.');
                                                        k--)
                                                {
                                                    if (tmp.Count > 0) tmp.RemoveAt(tmp.Count - 1);
                                                }
                                                if (strem[i1 + pp] >= (byte)'0' && strem[i1 + pp] <= (byte)'9')
                                                    Sum = ReadFloatEnd(strem, i1 + pp);
                                            }
                                            if (strem[i1] == 41)
                                            {//)
                                                num--;
                                                if (tmp.Count > 0 && ((num % 2) == 0)) tmp.RemoveAt(tmp.Count - 1);
                                                if (num == 0)
                                                {
                                                    byte[] b1 = null;
                                                    b1 = (byte[])tmp.ToArray(typeof(byte));
                                                    ReplaceSpecialCharacters(ref b1);
                                                    ss.text = new byte[tmp.Count];
                                                    Font _t = new Font(); _t = _FontName(ss);
                                                    string fn = "";
                                                    if (_t != null)
                                                    {
                                                        fn = System.Text.Encoding.Default.GetString(_t.nameFont);
                                                    }
                                                    if (fn == "") fn = "Helvetica";
                                                    ss.fontWidth = 0;
                                                    FontWidthNext = _FontWidth(b1, ss, tmp.Count - 1, fn, _t);
                                                    ss.fontWidth = FontWidthNext;

                                                    int j = System.Text.Encoding.Default.GetString(ss.text).IndexOf("\\'");
                                                    if (j != -1)
                                                    {
                                                        do
                                                        {
                                                            string hex = "";
                                                            hex += (char)ss.text[j + 2];
                                                            hex += (char)ss.text[j + 3];

                                                            if (hex != "00")
                                                            {
                                                                CheckHexCodesToEncoding(hex, _t, ss);
                                                            }
                                                            if (j + 2 < ss.text.Length)
                                                                j = System.Text.Encoding.Default.GetString(ss.text).IndexOf("\\'", j + 2);
                                                            else j = -1;
                                                        } while (j != -1);
                                                    }
                                                    if (_t != null && _t.EmbDesc.unicodeMap == null && _t.EmbDesc._Encoding.Count > 0)
                                                    {
                                                        //String check unicodeMap==null
                                                        System.Collections.ArrayList TmpEncoding = new System.Collections.ArrayList();
                                                        for (int ii = 0; ii < ss.text.Length; ii++)
                                                        {
                                                            TmpEncoding.Add(((char)ss.text[ii]).ToString());
                                                            if (ii + 1 < ss.text.Length && ss.text[ii] == (byte)'\\' && ss.text[ii + 1] == (byte)'u')
                                                            {
                                                                TmpEncoding.Add(((char)ss.text[ii + 1]).ToString());
                                                                ii += 2;
                                                                while (Uri.IsHexDigit((char)ss.text[ii]))
                                                                {
                                                                    TmpEncoding.Add(((char)ss.text[ii]).ToString());
                                                                    ii++;
                                                                }
                                                            }
                                                            //\'27
                                                            if (ii + 1 < ss.text.Length && ss.text[ii] == (byte)'\\' && ss.text[ii + 1] == (byte)'\'')
                                                            {
                                                                if (TmpEncoding[TmpEncoding.Count - 1].ToString() != "\\")
                                                                    TmpEncoding.Add(((char)ss.text[ii]).ToString());
                                                                TmpEncoding.Add(((char)ss.text[ii + 1]).ToString());
                                                                TmpEncoding.Add(((char)ss.text[ii + 2]).ToString());
                                                                TmpEncoding.Add(((char)ss.text[ii + 3]).ToString());
                                                                ii += 3;
                                                            }
                                                            else
                                                                for (int jj = 0; jj < _t.EmbDesc._Encoding.Count; jj += 2)
                                                                {
                                                                    if ((ss.text[ii].ToString() == _t.EmbDesc._Encoding[jj].ToString()))
                                                                    {
                                                                        TmpEncoding.RemoveAt(TmpEncoding.Count - 1);
                                                                        if (_t.EmbDesc._Encoding[jj + 1].ToString().Length == 4)
                                                                        {
                                                                            TmpEncoding.Add("\\u");
                                                                            TmpEncoding.Add(string.Format("{0:D4}", Hex2Dec(_t.EmbDesc._Encoding[jj + 1].ToString())));
                                                                            TmpEncoding.Add("\\'00");
                                                                        }
                                                                        else if (_t.EmbDesc._Encoding[jj + 1].ToString() == ".notdef")
                                                                        {
                                                                            int k = (int)_t.EmbDesc._Encoding[jj];
                                                                            TmpEncoding.Add(((char)k).ToString());
                                                                        }
                                                                        else
                                                                        {
                                                                            TmpEncoding.Add(_t.EmbDesc._Encoding[jj + 1].ToString());
                                                                        }
                                                                    }
                                                                }
                                                        }
                                                        String Line = "";
                                                        foreach (String strTmp in TmpEncoding)
                                                            Line += strTmp;
                                                        ss.text = new byte[Line.Length];
                                                        ss.text = System.Text.Encoding.Default.GetBytes(Line);
                                                    }

                                                    CheckUnicodeChar(ss, _t);

                                                    FontWidthNext = CheckFontWidth(ss, _t, FontWidthNext);
                                                    ss.fontWidth = FontWidthNext;
                                                    ss.posX = ss.posX - ((Sum / 1000) * ss.matrixD * ss.fontSize) + FontWidth;

                                                    if (!ss.slide && arStreamWord.Count > 0)
                                                    {
                                                        ss.posX = ((StreamWord)arStreamWord[arStreamWord.Count - 1]).posX + ((StreamWord)arStreamWord[arStreamWord.Count - 1]).fontWidth;
                                                        ss.posY = ((StreamWord)arStreamWord[arStreamWord.Count - 1]).posY;
                                                        ss.slide = true;
                                                    }
                                                    CurPosX = ss.posX;
                                                    CheckPrintableChar(ss);
                                                    if (CheckMatrix)
                                                    {
                                                        ss.matrixA = (float)Math.Round((double)Mss.Elements[0]);
                                                        ss.matrixD = (float)Math.Round((double)Mss.Elements[3]);
                                                        CheckMatrix = false;
                                                    }
                                                    CheckNullUnicodes(ss);
                                                    arStreamWord.Add(ss);
                                                    if (ss.rotated % 90 == 0 && ss.rotated != 0)
                                                        FontWidth = ss.fontSize * ss.matrixA;
                                                    else
                                                        FontWidth = ss.fontWidth;
                                                    ss = new StreamWord(ss, this);
                                                    ss.Tc = ((StreamWord)arStreamWord[arStreamWord.Count - 1]).Tc;
                                                    ss.Tw = ((StreamWord)arStreamWord[arStreamWord.Count - 1]).Tw;

                                                    nocheckTd = false;
                                                    checkEv = false;
                                                    ss.arEx = true;
                                                    ss.slide = canadd;

                                                    tmp.Clear();
                                                }
                                            }
                                            if (strem[i1] == 60 && strem[i1 - 1] != 92)
                                            {//<
                                                int num1 = 1;
                                                countTab++;
                                                ArrayList listCodes = new ArrayList();
                                                ArrayList arCodes = new ArrayList();
                                                if (Uri.IsHexDigit((char)strem[i1 + 1]))
                                                {
                                                    int vellabex = 0;
                                                    while (strem[i1 + vellabex] != (byte)'[' && strem[i1 + vellabex] != (byte)'>' && strem[i1 + vellabex] != (byte)')' && (!(strem[i1 + vellabex] >= (byte)'0' && strem[i1 + vellabex] <= (byte)'9')))
                                                        vellabex--;
                                                    if (strem[i1 + vellabex] >= (byte)'0' && strem[i1 + vellabex] <= (byte)'9')
                                                        Sum = ReadFloatEnd(strem, i1 + vellabex);
                                                    for (; strem[i1 + num1] != (byte)'>' && Uri.IsHexDigit((char)strem[i1 + num1]); num1++)
                                                        listCodes.Add(strem[i1 + num1]);

                                                    Font _tf = new Font(); _tf = _FontName(ss);
                                                    if (_tf.EmbDesc.unicodeMap != null)
                                                    {
                                                        arCodes = ConvertToUnicodeCodes(listCodes, _tf, 4);
                                                        try
                                                        {
                                                            if (CheckUnicodeSymbol((int)arCodes[0], _tf).ToString() == ((int)arCodes[0]).ToString())
                                                            {
                                                                arCodes = ConvertToUnicodeCodes(listCodes, _tf, 2);
                                                            }
                                                            else
                                                            {
                                                                arCodes = ConvertToUnicodeCodes(listCodes, _tf, 4);
                                                            }
                                                        }
                                                        catch { arCodes = ConvertToUnicodeCodes(listCodes, _tf, 2); }
                                                    }
                                                    else
                                                        arCodes = ConvertToUnicodeCodes(listCodes, _tf, 2);

                                                    byte[] b1 = null;
                                                    ArrayList codes = new ArrayList();
                                                    for (int k = 0; k < arCodes.Count; k++)
                                                    {
                                                        if (_tf.EmbDesc.unicodeMap == null)
                                                        {
                                                            codes.Add(Convert.ToChar((int)arCodes[k]).ToString());
                                                        }
                                                        else
                                                        {
                                                            codes.Add("\\u");
                                                            codes.Add(string.Format("{0:D4}", Hex2Dec(CheckUnicodeSymbol((int)arCodes[k], _tf).ToString())));
                                                            codes.Add("\\'00");
                                                        }
                                                    }

                                                    String tmpcode = "";
                                                    foreach (string s in codes)
                                                    {
                                                        if (s == "\0") continue;
                                                        tmpcode += s;
                                                    }
                                                    b1 = new byte[tmpcode.Length];
                                                    b1 = System.Text.Encoding.Default.GetBytes(tmpcode);

                                                    string Font_Name = "";
                                                    if (_tf != null)
                                                    {
                                                        Font_Name = System.Text.Encoding.Default.GetString(_tf.nameFont);
                                                    }
                                                    if (Font_Name == "") Font_Name = "TimesNewRoman";
                                                    ss.fontWidth = 0;
                                                    ss.isCode = true;
                                                    ss.text = new byte[b1.Length];
                                                    FontWidthNext = _FontWidth(b1, ss, arCodes.Count - 1, Font_Name, _tf);
                                                    ss.fontWidth = FontWidthNext;
                                                    ss.posX = ss.posX - ((Sum / 1000) * ss.matrixD * ss.fontSize) + FontWidth;
                                                    CheckNullUnicodes(ss);
                                                    FontWidthNext = CheckFontWidth(ss, _tf, FontWidthNext);
                                                    ss.fontWidth = FontWidthNext;
                                                    if (!ss.slide && arStreamWord.Count > 0)
                                                    {
                                                        ss.posX = ((StreamWord)arStreamWord[arStreamWord.Count - 1]).posX + FontWidth;
                                                        ss.posY = ((StreamWord)arStreamWord[arStreamWord.Count - 1]).posY;
                                                        ss.slide = true;
                                                    }
                                                    CurPosX = ss.posX;
                                                    if (!ss.isCode)
                                                        CheckUnicodeChar(ss, _tf);
                                                    if (CheckMatrix)
                                                    {
                                                        ss.matrixA = (float)Math.Round((double)Mss.Elements[0]);
                                                        ss.matrixD = (float)Math.Round((double)Mss.Elements[3]);
                                                        CheckMatrix = false;
                                                    }
                                                    arStreamWord.Add(ss);
                                                    FontWidth = ss.fontWidth;
                                                    ss = new StreamWord(ss, this);
                                                    nocheckTd = false;
                                                    checkEv = false;
                                                    ss.arEx = true;
                                                    ss.slide = canadd;
                                                    ss.posX = CurPosX;

                                                    arCodes.Clear();
                                                }
                                            }
                                        }

                                    }
                                    ss.slide = false;
                                }
                                i = pos_Tj;
                                countBr = 0;
                                countAcor = 0;
                                countTab = 0;
                                ct1 = 0;
                            }
                            ss.posX = PosX;
                            ss.posY = PosY;
                            ss.arEx = false;
                            if (i + 1 < strem.Length && strem[i] == 84 && strem[i + 1] == 106 || strem[i] == 41 && strem[i + 1] == 39)
                            {//Tj /	'
                                if (strem[i] == 41 && strem[i + 1] == 39)
                                {//')
                                    ss.posY += ss.TD_Y * ss.matrixD;
                                    ss.matrixF += ss.TD_Y * ss.matrixD;
                                    ss.slide = true;
                                }
                                if (ss.TL != 0)
                                {
                                    ss.posY -= ss.TL * ss.matrixD;
                                    ss.matrixF -= ss.TL * ss.matrixD;
                                }
                                Matrix mss = new Matrix(ss.matrixA, ss.matrixB,
                                        ss.matrixC, ss.matrixD, ss.matrixE, ss.matrixF);

                                if (MatrixSheared(mss) && ss.matrixE == 0 && ss.matrixF == 0)
                                {
                                    mss.Translate(ss.TD_X, ss.TD_Y);
                                    ss.posX = mss.OffsetX;
                                    ss.posY = mss.OffsetY;
                                }
                                if (MatrixRotated(mss) != 0)
                                {
                                    ss.rotated = (int)Math.Round((float)Math.Acos(ss.matrixA) * 180f / 3.14);
                                    mss.Translate(ss.TD_X, ss.TD_Y);

                                    ss.matrixA = (float)Math.Round(mss.Elements[1]);
                                    ss.matrixB = (float)Math.Round(mss.Elements[1]);
                                    ss.matrixC = (float)Math.Round(mss.Elements[2]);
                                    ss.matrixD = (float)Math.Round(mss.Elements[1]);
                                    ss.matrixE = mss.Elements[4];
                                    ss.matrixF = mss.Elements[5];
                                }
                                else
                                {
                                    ss.rotated = 0;
                                }
                                checkEv = true;
                                ss.arEx = false;
                                int ct = i + 2;
                                int countB = 0;
                                int countTab = 0;
                                int countAcor = 0;
                                while (i > 0 && ct1 <= i)
                                {
                                    if (strem[i] == 62)//>
                                        countTab++;
                                    if (strem[i] == 60)//<
                                    {
                                        countTab--;
                                        if (countTab == 0 && countAcor == 0) break;
                                    }
                                    if (strem[i] == 91)//[
                                        countB--;
                                    if (strem[i] == 93)//]
                                        countB++;
                                    if (strem[i] == 41)//)
                                        countAcor++;
                                    if (strem[i] == 40)//(
                                    {
                                        countAcor--;
                                        if (countAcor == 0) break;
                                    }
                                    i--;
                                }

                                if (i < strem.Length && strem[i] == 60)
                                {//<
                                    num++;
                                    Font _t = new Font(); _t = _FontName(ss);
                                    ArrayList arCodes = new ArrayList();
                                    for (int i1 = i + 1; i1 < strem.Length - 1; i1++)
                                    {
                                        if (strem[i1] == (byte)'>')
                                        {
                                            num--;
                                        }
                                        tmp.Add(strem[i1]);
                                        if (num == 0)
                                        {// >
                                            tmp.RemoveAt(tmp.Count - 1);

                                            if (_t.EmbDesc.unicodeMap != null)
                                            {
                                                arCodes = ConvertToUnicodeCodes(tmp, _t, 4);
                                                try
                                                {
                                                    if (CheckUnicodeSymbol((int)arCodes[0], _t).ToString() == ((int)arCodes[0]).ToString())
                                                        arCodes = ConvertToUnicodeCodes(tmp, _t, 2);
                                                    else
                                                        arCodes = ConvertToUnicodeCodes(tmp, _t, 4);
                                                }
                                                catch { arCodes = ConvertToUnicodeCodes(tmp, _t, 2); }
                                                break;
                                            }
                                            arCodes = ConvertToUnicodeCodes(tmp, _t, 2);

                                            i = i1;
                                            break;
                                        }
                                    }
                                    byte[] b1 = null;
                                    ArrayList codes = new ArrayList();
                                    for (int k = 0; k < arCodes.Count; k++)
                                    {
                                        if (_t.EmbDesc.unicodeMap == null)
                                        {
                                            codes.Add(Convert.ToChar((int)arCodes[k]).ToString());
                                        }
                                        else
                                        {
                                            codes.Add("\\u");
                                            codes.Add(string.Format("{0:D4}", Hex2Dec(CheckUnicodeSymbol((int)arCodes[k], _t).ToString())));
                                            codes.Add("\\'00");
                                        }
                                    }


                                    //String checking
                                    String tmpcode = "";
                                    foreach (string s in codes)
                                    {
                                        if (s == "\0") continue;
                                        tmpcode += s;
                                    }


                                    b1 = new byte[tmpcode.Length];
                                    b1 = System.Text.Encoding.Default.GetBytes(tmpcode);

                                    string Font_Name = "";
                                    ss.fontWidth = 0;
                                    ss.isCode = true;
                                    ss.text = new byte[b1.Length];
                                    FontWidthNext = _FontWidth(b1, ss, arCodes.Count - 1, Font_Name, _t);
                                    ss.fontWidth = FontWidthNext;
                                    if (!ss.isCode)
                                        CheckUnicodeChar(ss, _t);

                                    if (CheckMatrix)
                                    {
                                        ss.matrixA = (float)Math.Round((double)mss.Elements[0]);
                                        ss.matrixD = (float)Math.Round((double)mss.Elements[3]);
                                        CheckMatrix = false;
                                    }
                                    CheckNullUnicodes(ss);
                                    FontWidthNext = CheckFontWidth(ss, _t, FontWidthNext);
                                    ss.fontWidth = FontWidthNext;
                                    arStreamWord.Add(ss);
                                    ss = new StreamWord(ss, this);
                                    checkEv = false;
                                    nocheckTd = false;

                                }
                                if (i < strem.Length && strem[i] == 40)
                                {//(
                                    num++;
                                    tmp.Clear();
                                    for (int i1 = i + 1; i1 < strem.Length - 1; i1++)
                                    {
                                        if (strem[i1] == 92)
                                        {
                                            if (strem[i1 + 1] == 91) i1++;
                                            if (strem[i1 + 1] == 93) i1++;
                                            if (strem[i1 + 1] == 123) i1++;
                                            if (strem[i1 + 1] == 125) i1++;
                                            if (strem[i1 + 1] == 37) i1++;
                                            if (strem[i1 + 1] == 13) i1 += 2;
                                            if (strem[i1 + 1] == 10) i1 += 2;
                                        }
                                        if (strem[i1] == 123 || strem[i1] == 125)
                                        {
                                            tmp.Add((byte)92);
                                            tmp.Add(strem[i1]);
                                        }
                                        else
                                        {
                                            if (strem[i1] == 40) num++;
                                            if (strem[i1] == 41) num--;
                                            tmp.Add(strem[i1]);
                                            if (num == 0)
                                            {
                                                tmp.RemoveAt(tmp.Count - 1);
                                                i = i1;
                                                break;
                                            }
                                        }
                                    }
                                    byte[] b1 = null;
                                    b1 = (byte[])tmp.ToArray(typeof(byte));
                                    ReplaceSpecialCharacters(ref b1);
                                    ss.text = new byte[tmp.Count];

                                    if (ss._streamText != null)
                                    {
                                        var ff = ss._streamText._streamPage._page.arResources;
                                    }
                                    Font _t = null;
                                    _t = _FontName(ss);
                                    string fn = "";
                                    if (_t != null)
                                    {
                                        fn = System.Text.Encoding.UTF8.GetString(_t.nameFont);
                                    }
                                    if (fn == "") fn = "TimesNewRoman";
                                    ss.fontWidth = 0;
                                    FontWidthNext = _FontWidth(b1, ss, tmp.Count - 1, fn, _t);
                                    ss.fontWidth = FontWidthNext;

                                    //==========================================
                                    //Search hex codes in stream and replace them by Unicode chars
                                    //==========================================
                                    int i1Hex = System.Text.Encoding.Default.GetString(ss.text).IndexOf("\\'");
                                    if (i1Hex != -1)
                                        do
                                        {
                                            string hex = "";
                                            hex += (char)ss.text[i1Hex + 2];
                                            hex += (char)ss.text[i1Hex + 3];

                                            if (hex != "00")
                                            {
                                                CheckHexCodesToEncoding(hex, _t, ss);
                                            }
                                            if (i1Hex + 2 < ss.text.Length)
                                                i1Hex = System.Text.Encoding.Default.GetString(ss.text).IndexOf("\\'", i1Hex + 2);
                                            else i1Hex = -1;
                                        } while (i1Hex != -1);
                                    //=========================================================
                                    if (_t != null && _t.EmbDesc.unicodeMap == null && _t.EmbDesc._Encoding.Count > 0)
                                    {
                                        //String check unicodeMap==null
                                        ArrayList TmpEncoding = new ArrayList();
                                        for (int ii = 0; ii < ss.text.Length; ii++)
                                        {
                                            TmpEncoding.Add(((char)ss.text[ii]).ToString());
                                            if (ii + 1 < ss.text.Length && ss.text[ii] == (byte)'\\' && ss.text[ii + 1] == (byte)'u')
                                            {
                                                TmpEncoding.Add(((char)ss.text[ii + 1]).ToString());
                                                ii += 2;
                                                while (Uri.IsHexDigit((char)ss.text[ii]))
                                                {
                                                    TmpEncoding.Add(((char)ss.text[ii]).ToString());
                                                    ii++;
                                                }
                                            }
                                            if (ii + 1 < ss.text.Length && ss.text[ii] == (byte)'\\' &&
                                                    ss.text[ii + 1] == (byte)'\'')
                                            {
                                                if (TmpEncoding[TmpEncoding.Count - 1].ToString() != "\\")
                                                    TmpEncoding.Add(((char)ss.text[ii]).ToString());
                                                TmpEncoding.Add(((char)ss.text[ii + 1]).ToString());
                                                TmpEncoding.Add(((char)ss.text[ii + 2]).ToString());
                                                TmpEncoding.Add(((char)ss.text[ii + 3]).ToString());
                                                ii += 3;
                                            }
                                            else
                                                for (int j = 0; j < _t.EmbDesc._Encoding.Count; j += 2)
                                                {
                                                    if ((ss.text[ii].ToString() == _t.EmbDesc._Encoding[j].ToString()))
                                                    {
                                                        TmpEncoding.RemoveAt(TmpEncoding.Count - 1);
                                                        if (_t.EmbDesc._Encoding[j + 1].ToString().Length == 4)
                                                        {
                                                            TmpEncoding.Add("\\u");
                                                            TmpEncoding.Add(string.Format("{0:D4}", Hex2Dec(_t.EmbDesc._Encoding[j + 1].ToString())));
                                                            TmpEncoding.Add("\\'00");
                                                        }
                                                        else
                                                        {
                                                            TmpEncoding.Add(_t.EmbDesc._Encoding[j + 1].ToString());
                                                        }
                                                    }
                                                }
                                        }
                                        String Line = "";
                                        foreach (String strTmp in TmpEncoding) Line += strTmp;
                                        TmpEncoding.Clear();
                                        ss.text = new byte[Line.Length];
                                        ss.text = System.Text.Encoding.Default.GetBytes(Line);
                                    }

                                    CheckUnicodeChar(ss, _t);
                                    CheckNullUnicodes(ss);
                                    FontWidthNext = CheckFontWidth(ss, _t, FontWidthNext);
                                    ss.fontWidth = FontWidthNext;
                                    if (!ss.slide && arStreamWord.Count > 0)
                                    {
                                        ss.posY = ((StreamWord)arStreamWord[arStreamWord.Count - 1]).posY;
                                        ss.posX += ((StreamWord)arStreamWord[arStreamWord.Count - 1]).fontWidth;
                                        ss.slide = true;
                                        CheckPrintableChar(ss);
                                        if (CheckMatrix)
                                        {
                                            ss.matrixA = (float)Math.Round((double)mss.Elements[0]);
                                            ss.matrixD = (float)Math.Round((double)mss.Elements[3]);
                                            CheckMatrix = false;
                                        }
                                        arStreamWord.Add(ss);
                                        nocheckTd = false;
                                        checkEv = false;
                                        ss = new StreamWord(ss, this);
                                    }
                                    else
                                    {
                                        CheckPrintableChar(ss);
                                        if (CheckMatrix)
                                        {
                                            ss.matrixA = (float)Math.Round((double)mss.Elements[0]);
                                            ss.matrixD = (float)Math.Round((double)mss.Elements[3]);
                                            CheckMatrix = false;
                                        }
                                        arStreamWord.Add(ss);
                                        ss = new StreamWord(ss, this);
                                        checkEv = false;
                                        nocheckTd = false;
                                    }

                                    tmp.Clear();
                                }

                                i = ct;
                                countB = 0;
                                countAcor = 0;
                                countTab = 0;
                                ct1 = 0;

                            }
                            if ((i + 3 < strem.Length) && (strem[i] == 32 || strem[i] == 10 || strem[i] == 13))
                                if (strem[i + 1] == 68 && strem[i + 2] == 111)
                                    if (strem[i + 3] == 32 || strem[i + 3] == 10 || strem[i + 3] == 13)//Do
                                    {
                                        StreamWord TempStreamWordD = new StreamWord(ss, this);

                                        positionStart = i + 2;
                                        while (strem[i] != 47) i--;
                                        int j = i + 1;
                                        while (strem[i] != 32 && strem[i] != 10 && strem[i] != 13) i++;
                                        ss.text = new byte[i - j];
                                        for (int jj = 0; (jj + j) < i; jj++)
                                            ss.text[jj] = strem[jj + j];


                                        ss.typeStream = eTypeStreamWord.XObj_Image;
                                        arStreamWord.Add(ss);
                                        checkEv = false;
                                        nocheckTd = false;
                                        ss = TempStreamWordD;
                                        i = positionStart;
                                    }
                        }
                    }
                }
            }

            return null;
        }
        ArrayList GetCodesFromStream(ArrayList variableA)
        {
            ArrayList codes = new ArrayList();
            for (int i = 0; i < variableA.Count; i += 2)
            {
                string foo = "";
                foo += (char)(byte)variableA[i];
                foo += (char)(byte)variableA[i + 1];
                codes.Add(Hex2Dec(foo));
                foo = "";

            }
            return codes;
        }
        /// <summary>
        /// Correct Unicode letters
        /// </summary>
        private void CheckNullUnicodes(StreamWord streamWord)
        {
            string str = System.Text.Encoding.Default.GetString(streamWord.text);
            int i = (str).IndexOf("\\u");
            int j = str.IndexOf("\\'");
            ArrayList arList = new ArrayList();
            int index = 0;
            while (i >= 0)
            {
                if ((i != -1) && (((j - i) > 8) || (j == -1)))
                {
                    while (index < i)
                    {
                        arList.Add(streamWord.text[index]);
                        index++;
                    }
                    int ct = i + 2;
                    arList.Add((byte)'\\');
                    arList.Add((byte)'u');
                    while ((Char.IsDigit((char)streamWord.text[ct])))
                    {
                        arList.Add(streamWord.text[ct]);
                        ct++;
                        if (ct == streamWord.text.Length) break;
                    }
                    arList.Add((byte)'\\');
                    arList.Add((byte)'\'');
                    arList.Add((byte)'0');
                    arList.Add((byte)'0');

                    index = ct;
                }

                i = str.IndexOf("\\u", i + 2);
                j = str.IndexOf("\\'", i + 2);
                if (i == -1)
                    for (; index < streamWord.text.Length; index++)
                        arList.Add(streamWord.text[index]);
            }
            if (arList.Count > 0)
            {
                streamWord.text = (byte[])arList.ToArray(typeof(byte));
                arList.Clear();
            }

        }
        private float CheckFontWidth(StreamWord streamWord, Font _t, float fWidth)
        {
            return fWidth;
        }
        private static byte[] UnicodeToAnsi(string UnicodeString)
        {
            //Create Unicode encoding
            System.Text.Encoding unicode = System.Text.Encoding.Unicode;

            //Create Ansi encoding
            System.Text.Encoding ansi = System.Text.Encoding.GetEncoding(1251);

            //convert unicode-string to array of bytes
            byte[] unicodeBytes = unicode.GetBytes(UnicodeString);

            //convert unicode bytes to ansi bytes
            byte[] ansiBytes = System.Text.Encoding.Convert(unicode, ansi, unicodeBytes);

            return ansiBytes;
        }
        bool MatrixSheared(Matrix myMatrix)
        {
            float l1 = myMatrix.Elements[0];

            float yx = (int)Math.Round((float)Math.Atan(myMatrix.Elements[1] / l1) * 180f / 3.14);
            float xy = (int)Math.Round((float)Math.Atan(myMatrix.Elements[2] / l1) * 180f / 3.14);
            if (yx != xy) 
                return true;
            return false;
        }
        bool MatrixOriginal(Matrix myMatrix)
        {
            if (myMatrix.Elements[0] == 1 && myMatrix.Elements[3] == 1 && myMatrix.Elements[1] == 0 && myMatrix.Elements[2] == 0)
                return true;
            return false;
        }
	    int MatrixRotated(Matrix myMatrix)
	    {
		    int round = 0;
		    int round1 = 0;
		    int round2 = 0;
		    if (myMatrix.Elements[0] == 0f && myMatrix.Elements[0] >= -1f && myMatrix.Elements[0] <= 1f)
		    {
				round = (int)Math.Round((float)Math.Acos(myMatrix.Elements[0]) * 180f / 3.14);
			}
		    else
		    {
				round = (int)Math.Round((float)Math.Acos(myMatrix.Elements[0] / myMatrix.Elements[0]) * 180f / 3.14);
			}
		    if (myMatrix.Elements[1] == 0f && myMatrix.Elements[1] >= -1f && myMatrix.Elements[1] <= 1f)
		    {
				round1 = (int)Math.Round((float)Math.Asin(myMatrix.Elements[1]) * 180f / 3.14);
			}
		    else
		    {
				round1 = (int)Math.Round((float)Math.Asin(myMatrix.Elements[1] / myMatrix.Elements[1]) * 180f / 3.14);
			}
		    if (myMatrix.Elements[3] == 0f && myMatrix.Elements[3] >= -1f && myMatrix.Elements[3] <= 1f)
		    {
				round2 = (int)Math.Round((float)Math.Acos(myMatrix.Elements[3]) * 180f / 3.14);
			}
		    else
		    {
				round2 = (int)Math.Round((float)Math.Acos(myMatrix.Elements[3] / myMatrix.Elements[3]) * 180f / 3.14);
			}
		    if (round != 0 && round == round1 && round == round2)
		    {
			    return round;
		    }
		    return 0;
	    }
        void ReplaceSpecialCharacters(ref byte[] strem)
        {
            if (strem != null)
            {
                ArrayList arTmp = new ArrayList();
                for (int j = 0; j < strem.Length; j++)
                {
                    arTmp.Add(strem[j]);

                    if (((j + 1) < strem.Length) && (strem[j] == (byte)'\\' && strem[j + 1] == (byte)'n'))
                    {
                        arTmp.RemoveAt(arTmp.Count - 1);
                        arTmp.Add((byte)'\n');
                        j++;
                    }
                    if (((j + 1) < strem.Length) && (strem[j] == (byte)'\\' && strem[j + 1] == (byte)'r'))
                    {
                        arTmp.RemoveAt(arTmp.Count - 1);
                        arTmp.Add((byte)'\r');
                        j++;
                    }

                    // \u0040
                    if (((j + 5) < strem.Length) && (strem[j] == (byte)'\\' && strem[j + 1] == (byte)'u' && strem[j + 2] == (byte)'0' && strem[j + 3] == (byte)'0' && strem[j + 4] == (byte)'4' && strem[j + 5] == (byte)'0'))
                    {
                        arTmp.RemoveAt(arTmp.Count - 1);
                        arTmp.Add((byte)'(');
                        j += 9;
                    }
                    // \u0041
                    if (((j + 5) < strem.Length) && (strem[j] == (byte)'\\' && strem[j + 1] == (byte)'u' && strem[j + 2] == (byte)'0' && strem[j + 3] == (byte)'0' && strem[j + 4] == (byte)'4' && strem[j + 5] == (byte)'1'))
                    {
                        arTmp.RemoveAt(arTmp.Count - 1);
                        arTmp.Add((byte)')');
                        j += 9;
                    }
                }
                strem = new byte[arTmp.Count];
                strem = (byte[])arTmp.ToArray(typeof(byte));
            }
        }

        /// <summary>
        /// Finds the painting operator that follows the given position.
        /// </summary>
        /// <param name="arb"> Content stream </param>
        /// <param name="beg"> Position of the beginning of the search in <paramref name="arb" /> </param>
		/// <returns> 1 for f, 2 for S, 92 for s, 3 for B, 93 for b, 90 for W, h or n, 0 otherwise </returns>
        private int FindPropsfBS(byte[] arb, int beg)
        {
            int ai = beg;	//Counter's value
            int ReturnProps = 0;	//Value to return
            while (ai <= arb.Length - 1)
            {
                if (arb[ai] == 'B' || arb[ai] == 'E')
                    if (arb[ai + 1] == 'T')
                    {
                        ReturnProps = 0;
                        break;
                    }
                if (arb[ai] == 'f' && arb[ai + 1] == '*')
                {
                    ReturnProps = 1;
                    break;
                }
                if (arb[ai] == 'f' || arb[ai] == 'F')
                {
                    ReturnProps = 1;
                    break;
                }
                if (arb[ai] == 'S')
                {
                    ReturnProps = 2;
                    break;
                }
                if (arb[ai] == 's')
                {
                    ReturnProps = 92;
                    break;
                }
                if (arb[ai] == 'B' && arb[ai + 1] == '*')
                {
                    ReturnProps = 3;
                    break;
                }
                if (arb[ai] == 'b')
                {
                    ReturnProps = 93;
                    break;
                }
                if (arb[ai] == 'B')
                {
                    ReturnProps = 3;
                    break;
                }

                if (arb[ai] == 'W')
                {
                    ReturnProps = 90;
                    break;
                }
                if (arb[ai] == 'h')
                {
                    ReturnProps = 90;
                    break;
                }
                if (arb[ai] == 'n')
                {
                    ReturnProps = 90;
                    break;
                }


                ai++;
            }
            return ReturnProps;
        }
        ArrayList ConvertToUnicodeCodes(ArrayList arIn, Font fnt, int k)
        {
            ArrayList UniCodes = new ArrayList();
            int k1 = 0;
            string s = "";
            bool add = false;
            while (arIn.Count / k >= UniCodes.Count)
            {
                if (s.Length % k == 0 && k1 > 0)
                {
                    int j = Hex2Dec(s.ToLower());
                    {
                        UniCodes.Add(j);
                        add = true;
                    }
                    if (!add)
                        UniCodes.Add(Hex2Dec(s.ToLower()));
                    s = "";
                    add = false;
                }
                try
                {
                    s += (char)(byte)arIn[k1];
                    k1++;
                }
                catch
                {
                    return UniCodes;
                }

            }
            return UniCodes;


        }
        private void CheckPrintableChar(StreamWord streamWord)
        {
        }
        private void PdfCodesToRtfCodes(ref byte[] instream)
        {
            ArrayList oct = new ArrayList();
            ArrayList code = new ArrayList();
            bool rt = false;
            for (int i = 0; i < instream.Length; i++)
            {
                if (instream[i] != '\0')
                {
                    if (instream[i] == (byte)'\\')
                    {
                        if (instream[i + 1] == (byte)'{')
                        {
                            code.Add(instream[i]);
                            code.Add(instream[i + 1]);
                            i++;
                        }
                        else if (instream[i + 1] == (byte)'}')
                        {
                            code.Add(instream[i]);
                            code.Add(instream[i + 1]);
                            i++;
                        }
                        else if (instream[i + 1] == (byte)'\\')
                        {
                            code.Add((byte)'\\');
                            code.Add((byte)'\\');
                            i++;
                        }
                        else
                        {
                            if (instream[i + 1] == (byte)'[')
                            {
                                code.Add(instream[i]);
                                code.Add(instream[i + 1]);
                                i += 2;
                            }
                            if (instream[i + 1] == (byte)']')
                            {
                                code.Add(instream[i]);
                                code.Add(instream[i + 1]);
                                i++;
                            }
                            else if (instream[i + 1] == (byte)'%')
                            {
                                code.Add(instream[i]);
                                code.Add(instream[i + 1]);
                                i++;
                            }
                            else if (instream[i + 1] == (byte)'n')
                            {
                                i++;
                                code.Add((byte)'\n');
                                rt = true;
                            }
                            else if (instream[i + 1] == (byte)'r')
                            {
                                i++;
                                code.Add((byte)'\r');
                                rt = true;
                            }
                            else if (instream[i + 1] == (byte)'b')
                            {
                                i++;
                                code.Add((byte)'\b');
                                rt = true;
                            }
                            else if (instream[i + 1] == (byte)'f')
                            {
                                i++;
                                code.Add((byte)'\f');
                                rt = true;
                            }
                            else if (instream[i + 1] == (byte)'t')
                            {
                                i++;
                                code.Add((byte)'\t');
                                rt = true;
                            }
                            else if (instream[i + 1] == 13) { i++; rt = true; }
                            else if (instream[i + 1] == 10) { i++; rt = true; }
                            else if (instream[i + 1] == (byte)'(')
                            {
                                code.Add((byte)'\\');
                                code.Add((byte)'u');
                                code.Add((byte)'0');
                                code.Add((byte)'0');
                                code.Add((byte)'4');
                                code.Add((byte)'0');
                                code.Add((byte)'\\');
                                code.Add((byte)'\'');
                                code.Add((byte)'0');
                                code.Add((byte)'0');
                                i++;
                                rt = true;
                            }
                            else if (instream[i + 1] == (byte)')')
                            {
                                code.Add((byte)'\\');
                                code.Add((byte)'u');
                                code.Add((byte)'0');
                                code.Add((byte)'0');
                                code.Add((byte)'4');
                                code.Add((byte)'1');
                                code.Add((byte)'\\');
                                code.Add((byte)'\'');
                                code.Add((byte)'0');
                                code.Add((byte)'0');
                                i++;
                                rt = true;
                            }
                            else
                            {
                                code.Add(instream[i]);
                                i++;
                                for (int j = 0; j < 3; j++)
                                {

                                    if (Char.IsNumber((char)instream[i + j]))
                                    {
                                        if (j == 0)
                                            oct.Clear();
                                        oct.Add(instream[i + j]);
                                        if (oct.Count == 3)
                                        {
                                            try
                                            {
                                                string strOct = System.Text.Encoding.Default.GetString((byte[])oct.ToArray(typeof(byte)));
                                                strOct = Oct2Hex(strOct);
                                                code.Add((byte)'\'');
                                                if (strOct.Length < 2)//15->F
                                                {
                                                    code.Add((byte)'0');
                                                    code.Add((byte)strOct[0]);
                                                }
                                                else
                                                {
                                                    code.Add((byte)strOct[0]);
                                                    code.Add((byte)strOct[1]);
                                                }
                                                rt = true;
                                                i += 2;
                                            }
                                            catch { }
                                            oct.Clear();
                                        }
                                    }
                                    else if (oct.Count > 0)
                                    {
                                        string strOct = System.Text.Encoding.Default.GetString((byte[])oct.ToArray(typeof(byte)));
                                        strOct = Oct2Hex(strOct);
                                        code.Add((byte)'\'');

                                        string ss = strOct;
                                        foreach (char c in ss)
                                        {
                                            byte b = (byte)c;
                                            code.Add(b);
                                        }
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                    else code.Add(instream[i]);
                }
            }
            if (rt)
            {
                instream = new byte[code.Count];
                for (int j = 0; j < instream.Length; j++)
                    instream[j] = Convert.ToByte(code[j].ToString());
            }
        }
        private void CheckExtCodes(StreamWord streamWord, Font fnt)
        {
            string encoding = System.Text.Encoding.Default.GetString(streamWord.text);
            int i = encoding.IndexOf("\\u");
            string hex = "";
            string str = "";
            int jj = 2;
            if (i >= 0)
                while (Uri.IsHexDigit((char)streamWord.text[i + jj]))
                {
                    hex += (char)streamWord.text[i + jj];
                    jj++;
                    if (i + jj >= streamWord.text.Length)
                        break;
                    if (hex.Length == 4) break;
                }
            if (hex == "0041")
            {//)
                str = ")";
                streamWord.text = System.Text.Encoding.Default.GetBytes(encoding.Replace("\\u" + hex, str));
                i = encoding.IndexOf("\\u");
                if (i >= 0)
                    CheckExtCodes(streamWord, fnt);
            }
            if (hex == "0040")
            {//(
                str = "(";
                streamWord.text = System.Text.Encoding.Default.GetBytes(encoding.Replace("\\u" + hex, str));
                i = encoding.IndexOf("\\u");
                if (i >= 0)
                    CheckExtCodes(streamWord, fnt);
            }
        }
        private void CheckCodes(StreamWord streamWord, Font fnt)
        {
            string encoding = System.Text.Encoding.Default.GetString(streamWord.text);
            int i = encoding.IndexOf("\\'");
            string hex = "";
            ArrayList numbs = new ArrayList();
            hex += "\\'";
            int jj = 2;
            if (i >= 0)
                while (Uri.IsHexDigit((char)streamWord.text[i + jj]) && jj < 4)
                {
                    numbs.Add(Hex2Dec(((char)streamWord.text[i + jj]).ToString()));
                    hex += (char)streamWord.text[i + jj];
                    jj++;
                    if (i + jj >= streamWord.text.Length)
                        break;
                }
            byte[] b = new byte[numbs.Count];
            for (int j = 0; j < numbs.Count; j++)
                b[j] = Convert.ToByte(numbs[j].ToString());
            if (System.Text.Encoding.Default.GetString(b) != "\0\0" && b.Length > 0)
                streamWord.text = System.Text.Encoding.Default.GetBytes(encoding.Replace(hex, System.Text.Encoding.Default.GetString(b)));
            else
                streamWord.text = System.Text.Encoding.Default.GetBytes(encoding.Replace(hex, ""));
            encoding = System.Text.Encoding.Default.GetString(streamWord.text);
            i = encoding.IndexOf("\\'");
            if (i >= 0)
                CheckCodes(streamWord, fnt);
        }
        /// <summary>
        /// Check unicode symbol
        /// </summary>
        /// <param name="s1">Code to look up</param>
        /// <param name="fnt">Font with the Unicode map</param>
        /// <returns>Mapped code, or the code itself when no mapping exists</returns>
        private object CheckUnicodeSymbol(object s1, Font fnt)
        {
            if (fnt != null && fnt.EmbDesc.unicodeMap != null)
            {
                for (int k = 0; k < fnt.EmbDesc.unicodeMap.Length; k += 2)
                {
                    if (string.Format("{0:X4}", s1) == fnt.EmbDesc.unicodeMap[k].ToString())
                    {
                        s1 = fnt.EmbDesc.unicodeMap[k + 1];
                        return s1;
                    }
                }
            }
            return s1;
        }

        private void CheckHexToUnicode(StreamWord streamWord, Font fnt)
        {
            string s = "";
            ArrayList arCodes = new ArrayList();
            int k = System.Text.Encoding.Default.GetString(streamWord.text).IndexOf("\\'");
            if (k >= 0)
            {
                for (int i = 0; i < streamWord.text.Length; i++)
                {
                    arCodes.Add(streamWord.text[i]);
                    if (streamWord.text[i] == (byte)'\\' && streamWord.text[i + 1] == (byte)'\'')
                    {
                        i += 2;
                        arCodes.RemoveAt(arCodes.Count - 1);
                        s += (char)streamWord.text[i];
                        s += (char)streamWord.text[i + 1];
                        arCodes.Add(Convert.ToByte(Hex2Dec(s)));
                        s = "";
                        i += 2;
                    }
                }
                streamWord.text = (byte[])arCodes.ToArray(typeof(byte));
            }


        }
        #region CheckUnicodeChar
        private void CheckUnicodeChar(StreamWord streamWord, Font fnt)
        {
            ArrayList Sme = new ArrayList();

            if (fnt != null && fnt.EmbDesc.unicodeMap != null)
            {
                CheckExtCodes(streamWord, fnt);
                for (int i = 0; i < streamWord.text.Length; i++)
                {
                    if (streamWord.text[i] != '\0')
                    {
                        if (streamWord.text[i] == (byte)'\\' && streamWord.text[i + 1] == (byte)'\'')
                        {
                            for (int j = i; j < i + 4; j++)
                                Sme.Add(streamWord.text[j]);
                            i += 3;
                        }
                        else
                            if (streamWord.text[i] == (byte)'\\' && streamWord.text[i + 1] == (byte)'u')
                            {
                                CheckNullUnicodes(streamWord);

                                Sme.Add(streamWord.text[i]);
                                Sme.Add(streamWord.text[i + 1]);
                                i += 2;
                                while (Char.IsDigit((char)streamWord.text[i]))
                                {
                                    Sme.Add(streamWord.text[i]);
                                    i++;
                                }
                                for (int j = i; j < i + 4; j++)
                                    Sme.Add(streamWord.text[j]);
                                i += 4;
                            }
                            else
                        {
                            Sme.Add(streamWord.text[i]);
                            for (int k = 0; k < fnt.EmbDesc.unicodeMap.Length; k += 2)
                            {
                                if (string.Format("{0:X4}", streamWord.text[i]) == fnt.EmbDesc.unicodeMap[k].ToString())
                                {

                                    Sme.RemoveAt(Sme.Count - 1);
                                    Sme.Add((byte)'\\');
                                    Sme.Add((byte)'u');

                                    string ff = fnt.EmbDesc.unicodeMap[k + 1].ToString();
                                    if (ff.Length > 4)
                                    {
                                        string ffs = Hex2Dec(ff.Substring(0, 4)).ToString();
                                        foreach (char c in ffs)
                                        {
                                            Sme.Add((byte)c);
                                        }
                                        Sme.Add((byte)'\\');
                                        Sme.Add((byte)'\'');
                                        Sme.Add((byte)'0');
                                        Sme.Add((byte)'0');

                                        string ff1 = Hex2Dec(ff.Substring(4, 4)).ToString();
                                        Sme.Add((byte)'\\');
                                        Sme.Add((byte)'u');
                                        foreach (char c in ff1)
                                        {
                                            Sme.Add((byte)c);
                                        }
                                        Sme.Add((byte)'\\');
                                        Sme.Add((byte)'\'');
                                        Sme.Add((byte)'0');
                                        Sme.Add((byte)'0');
                                    }
                                    else
                                    {
                                        string t = Hex2Dec(fnt.EmbDesc.unicodeMap[k + 1].ToString()).ToString();
                                        t = string.Format("{0:0000}", Hex2Dec(fnt.EmbDesc.unicodeMap[k + 1].ToString()));
                                        foreach (char c in t)
                                        {
                                            Sme.Add((byte)c);
                                        }
                                        Sme.Add((byte)'\\');
                                        Sme.Add((byte)'\'');
                                        Sme.Add((byte)'0');
                                        Sme.Add((byte)'0');
                                        streamWord.fontWidth
                                                    -= this.AddPosX_Width(streamWord,
                                                        streamWord.text[i],
                                                        System.Text.Encoding.Default.GetString(fnt.nameFont)
                                                        ) / 1000 * streamWord.matrixD * streamWord.fontSize;
                                        streamWord.fontWidth += this.AddPosX_sWidth(ff,
                                                        System.Text.Encoding.Default.GetString(fnt.nameFont)
                                                        ) / 1000 * streamWord.matrixD * streamWord.fontSize;
                                    }
                                    for (int kj = 0; kj < Sme.Count; kj++)
                                        if (kj + 1 < Sme.Count && Convert.ToByte(Sme[kj].ToString()) == (byte)'\\' && (byte)Sme[kj + 1] == (byte)'\\')
                                            Sme.RemoveAt(kj);
                                    break;
                                }
                            }
                        }
                    }


                }

                streamWord.text = new byte[Sme.Count];
                for (int i = 0; i < Sme.Count; i++)
                    streamWord.text[i] = Convert.ToByte(Sme[i].ToString());
            }

        }
        #endregion
 
        /// <summary>
        /// Adds the width of the text to the word and stores the text in the word.
        /// </summary>
        /// <param name="streamWord">Word that receives the width and the text</param>
        public float _FontWidth(byte[] strem, StreamWord streamWord, int endPos, string str, Font _tFont)
        {
            ArrayList al = new ArrayList();
            bool space = false;
            endPos = 0;

            for (; endPos < strem.Length; endPos++)
            {
                al.Add(strem[endPos]);
                if ((endPos + 1 < strem.Length) && ((strem[endPos] == (byte)'\\') && (strem[endPos + 1] == (byte)'\'')))
                {
                    // \'chr in win-1251
                    string code = "";
                    al.Add(strem[endPos + 1]);

                    code += (char)strem[endPos + 2];
                    al.Add(strem[endPos + 2]);

                    code += (char)strem[endPos + 3];
                    al.Add(strem[endPos + 3]);

                    byte b = Convert.ToByte(Hex2Dec(code));
                    streamWord.fontWidth
                                += this.AddPosX_rWidth(streamWord,
                                    b,
                                    str, _tFont
                                    ) / 1000 * streamWord.matrixD * streamWord.fontSize;//KEEP
                    streamWord.fontWidth += streamWord.Tc * streamWord.matrixD * streamWord.fontSize;
                    endPos += 3;
                    continue;
                }

                streamWord.fontWidth += this.AddPosX_Width(streamWord, strem[endPos], str) / 1000 * streamWord.matrixD * streamWord.fontSize;//KEEP
                if (strem[endPos] == (byte)' ')
                {
                    if (space || strem.Length <= 1)
                    {
                        if (!space)
                        {
                            streamWord.fontWidth
                                        += streamWord.Tc * streamWord.matrixD * streamWord.fontSize + streamWord.Tw * streamWord.matrixD * streamWord.fontSize;
                        }
                        else
                            if (space)
                            {
                                streamWord.fontWidth
                                            += streamWord.Tc * streamWord.matrixD * streamWord.fontSize + streamWord.Tw * streamWord.matrixD * streamWord.fontSize;
                                if (streamWord.Tw * streamWord.matrixD * streamWord.fontSize >
                                            this.AddPosX_Width(streamWord, (byte)32, str)
                                            / 1000 * streamWord.matrixD * streamWord.fontSize)
                                {
                                    float i = (streamWord.Tw * streamWord.matrixD * streamWord.fontSize) / (this.AddPosX_Width(streamWord, (byte)32, str)
                                            / 1000 * streamWord.matrixD * streamWord.fontSize);
                                    for (int j = 1; j < (int)i; j++)
                                        al.Add((byte)32);
                                }
                                if (streamWord.Tc * streamWord.matrixD * streamWord.fontSize >
                                            this.AddPosX_Width(streamWord, (byte)32, str)
                                            / 1000 * streamWord.matrixD * streamWord.fontSize)
                                {
                                    float i = (streamWord.Tc * streamWord.matrixD * streamWord.fontSize) / (this.AddPosX_Width(streamWord, (byte)32, str)
                                            / 1000 * streamWord.matrixD * streamWord.fontSize);
                                    for (int j = 1; j < (int)i; j++)
                                        al.Add((byte)32);
                                }
                            }
                    }
                }
                else
                {
                    space = true;
                    streamWord.fontWidth
                                += streamWord.Tc * streamWord.matrixD * streamWord.fontSize;
                    if (streamWord.Tc * streamWord.matrixD * streamWord.fontSize >
                                this.AddPosX_Width(streamWord, (byte)32, str)
                                / 1000 * streamWord.matrixD * streamWord.fontSize)
                    {
                        float i = (streamWord.Tc * streamWord.matrixD * streamWord.fontSize) / (this.AddPosX_Width(streamWord, (byte)32, str)
                                / 1000 * streamWord.matrixD * streamWord.fontSize);
                        for (int j = 1; j < (int)i; j++)
                            al.Add((byte)32);
                    }
                }
            }

            streamWord.text = new byte[al.Count];
            for (int i = 0; i < al.Count; i++)
                streamWord.text[i] = byte.Parse(al[i].ToString());
            return streamWord.fontWidth;

        }

        /// <summary>
        /// Calculates the width of the text with the font and the size of the word.
        /// </summary>
        /// <param name="textb"> Processing text </param>
        /// <param name="streamWord"> Word that holds the font, the size and the spacing </param>
        public float GetFontWidth(ByteClass textb, StreamWord streamWord)
        {
            float FntWidthLN = 0;
            string fn = "";
            if (streamWord._streamText != null)
            {
                var ff = streamWord._streamText._streamPage._page.arResources;
            }
            Font _tFont = null;
            _tFont = _FontName(streamWord);

            if (_tFont != null)
            {
                fn = System.Text.Encoding.UTF8.GetString(_tFont.nameFont);
            }
            if (fn == "") fn = "TimesNewRoman";
            streamWord.fontWidth = 0;
            FntWidthLN = this._FontWidth(textb, streamWord, textb.len, fn, _tFont);
            return FntWidthLN;

        }
        //Find width of chars from current stream word
        public float _FontWidth(ByteClass strem, StreamWord streamWord, int endPos, string str, Font _tFont)
        {
            ArrayList al = new ArrayList();
            bool space = false;
            endPos = 0;

            for (; endPos < strem.len; endPos++)
            {
                al.Add(strem.b[endPos]);
                if ((endPos + 1 < strem.len) && ((strem.b[endPos] == (byte)'\\') && (strem.b[endPos + 1] == (byte)'\'')))
                {
                    string code = "";
                    al.Add(strem.b[endPos + 1]);

                    code += (char)strem.b[endPos + 2];
                    al.Add(strem.b[endPos + 2]);

                    code += (char)strem.b[endPos + 3];
                    al.Add(strem.b[endPos + 3]);

                    byte b = Convert.ToByte(Hex2Dec(code));
                    streamWord.fontWidth += this.AddPosX_rWidth(streamWord, b, str, _tFont
                                    ) / 1000 * streamWord.matrixD * streamWord.fontSize;//KEEP
                    streamWord.fontWidth += streamWord.Tc * streamWord.matrixD * streamWord.fontSize;
                    endPos += 3;
                    continue;
                }

                streamWord.fontWidth += this.AddPosX_Width(streamWord, strem.b[endPos], str) / 1000 * streamWord.matrixD * streamWord.fontSize;//KEEP
                if (strem.b[endPos] == (byte)' ')
                {
                    if (space || strem.len <= 1)
                    {
                        if (!space)
                        {
                            streamWord.fontWidth
                                        += streamWord.Tc * streamWord.matrixD * streamWord.fontSize + streamWord.Tw * streamWord.matrixD * streamWord.fontSize;
                        }
                        else
                            if (space)
                            {
                                streamWord.fontWidth
                                            += streamWord.Tc * streamWord.matrixD * streamWord.fontSize + streamWord.Tw * streamWord.matrixD * streamWord.fontSize;
                                if (streamWord.Tw * streamWord.matrixD * streamWord.fontSize >
                                            this.AddPosX_Width(streamWord, (byte)32, str)
                                            / 1000 * streamWord.matrixD * streamWord.fontSize)
                                {
                                    float i = (streamWord.Tw * streamWord.matrixD * streamWord.fontSize) / (this.AddPosX_Width(streamWord, (byte)32, str)
                                            / 1000 * streamWord.matrixD * streamWord.fontSize);
                                    for (int j = 1; j < (int)i; j++)
                                        al.Add((byte)32);
                                }
                                if (streamWord.Tc * streamWord.matrixD * streamWord.fontSize >
                                            this.AddPosX_Width(streamWord, (byte)32, str)
                                            / 1000 * streamWord.matrixD * streamWord.fontSize)
                                {
                                    float i = (streamWord.Tc * streamWord.matrixD * streamWord.fontSize) / (this.AddPosX_Width(streamWord, (byte)32, str)
                                            / 1000 * streamWord.matrixD * streamWord.fontSize);
                                    for (int j = 1; j < (int)i; j++)
                                        al.Add((byte)32);
                                }
                            }
                    }
                }
                else
                {
                    space = true;
                    streamWord.fontWidth
                                += streamWord.Tc * streamWord.matrixD * streamWord.fontSize;
                    if (streamWord.Tc * streamWord.matrixD * streamWord.fontSize >
                                this.AddPosX_Width(streamWord, (byte)32, str)
                                / 1000 * streamWord.matrixD * streamWord.fontSize)
                    {
                        float i = (streamWord.Tc * streamWord.matrixD * streamWord.fontSize) / (this.AddPosX_Width(streamWord, (byte)32, str)
                                / 1000 * streamWord.matrixD * streamWord.fontSize);
                        for (int j = 1; j < (int)i; j++)
                            al.Add((byte)32);
                    }
                }
            }

            streamWord.text = new byte[al.Count];
            for (int i = 0; i < al.Count; i++)
                streamWord.text[i] = byte.Parse(al[i].ToString());
            return streamWord.fontWidth;

        }

        public Font _FontName(StreamWord streamWord)
        {
            int i, j;
            int parI = 0;
            Font _tFont = null;
            ArrayList arResources = new ArrayList();
            if (streamWord._streamText != null)
            {
                arResources = streamWord._streamText._streamPage._page.arResources;
            }
            for (i = 0; i < arResources.Count; i++)
                for (j = 0; j < ((Resources)arResources[i]).arFonts.Count; j++)
                {
                    parI = 0;
                    while (parI < ((Fonts)((Resources)arResources[i]).arFonts[j]).arFont.Count)
                    {
                        if (System.Text.Encoding.Default.GetString(streamWord.fontCod) == System.Text.Encoding.Default.GetString(((Font)((Fonts)((Resources)arResources[i]).arFonts[j]).arFont[parI]).fontCod))
                        {
                            string str = System.Text.Encoding.UTF8.GetString(((Font)((Fonts)((Resources)arResources[i]).arFonts[j]).arFont[parI]).nameFont);
                            _tFont = (Font)((Fonts)((Resources)arResources[i]).arFonts[j]).arFont[parI];
                        }
                        parI++;
                    }
                }
            return _tFont;
        }
        public void ToFileAppend(byte[] arb, string file)
        {
            char[] d = new char[arb.Length];
            for (int i = 0; i < arb.Length; i++)
                d[i] = (char)(arb[i]);
            string str = new string(d);
            StreamWriter sw = new StreamWriter(file, true);
            sw.WriteLine(str);
            sw.Close();
        }

        public void ToFileAppend(StreamWord sw, string file)
        {
            char[] d = new char[sw.text.Length];
            for (int i = 0; i < sw.text.Length; i++)
                d[i] = (char)(sw.text[i]);
            string str = new string(d);
            StreamWriter st = new StreamWriter(file, true);
            st.WriteLine(str);
            st.WriteLine(" X=" + sw.posX + "\t Y=" + sw.posY + "\t Fs=" + sw.fontSize + "\t FN=" + System.Text.Encoding.UTF8.GetString(sw.fontCod));
            st.Close();
        }
        public void ToFilePos(byte[] arb, int posStart, int posEnd)
        {
            System.IO.FileStream f = System.IO.File.OpenWrite(@"d:\debug.txt");
            if (posEnd < arb.Length)
            {
                f.Write(arb, posStart, posEnd - posStart);
            }
            f.Close();
        }
        private float AddPosX_rWidth(StreamWord streamWord, byte _charAdd, string fontName, Font _tFont)
        {
            int w = 0;
            if (fontName == System.Text.Encoding.Default.GetString(_tFont.nameFont) && _tFont.IsEmb)
            {
                try
                {
                    w = _tFont.EmbDesc.Widths[Convert.ToInt32(_charAdd) - Convert.ToInt32(_tFont.EmbDesc.FChar)];
                    return w;
                }
                catch { w = 500; return w; }
            }
            else return w;
        }
        #region AddPosX_Width
        private float AddPosX_Width(StreamWord streamWord, byte _charAdd, string fontName)
        {
            int w = 0;
            FontWidth _tFontWidth = new FontWidth();

            if (fontName.IndexOf("Courier") != -1)
            {
                if (fontName.IndexOf("Bold") != -1)
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.courierBoldObliqueWidthsTab((char)_charAdd);
                    }
                    else
                    {
                        w = _tFontWidth.courierBoldWidthsTab((char)_charAdd);
                    }
                }
                else
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.courierObliqueWidthsTab((char)_charAdd);
                    }
                    else
                    {
                        w = _tFontWidth.courierWidthsTab((char)_charAdd);
                    }
                }
            }
            else if (fontName.IndexOf("Helvetica") != -1)
            {
                if (fontName.IndexOf("Bold") != -1)
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.helveticaBoldObliqueWidthsTab((char)_charAdd);
                    }
                    else
                    {
                        w = _tFontWidth.helveticaBoldWidthsTab((char)_charAdd);
                    }
                }
                else
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.helveticaObliqueWidthsTab((char)_charAdd);
                    }
                    else
                    {
                        w = _tFontWidth.helveticaWidthsTab((char)_charAdd);
                    }
                }
            }
            else if (fontName.IndexOf("Arial") != -1)
            {
                if (fontName.IndexOf("Bold") != -1)
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.ArialBoldItalic((char)_charAdd);
                    }
                    else
                    {
                        w = _tFontWidth.ArialBold((char)_charAdd);
                    }
                }
                else
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.ArialItalic((char)_charAdd);
                    }
                    else
                    {
                        w = _tFontWidth.Arial((char)_charAdd);
                    }
                }
            }
            else if (fontName.IndexOf("Symbol") != -1)
            {
                w = _tFontWidth.symbolWidthsTab((char)_charAdd);
            }
            else if (fontName.IndexOf("Times") != -1)
            {
                if (fontName.IndexOf("Bold") != -1)
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.timesBoldItalicWidthsTab((char)_charAdd);
                    }
                    else
                    {
                        w = _tFontWidth.timesBoldItalicWidthsTab((char)_charAdd);
                    }
                }
                else
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.timesItalicWidthsTab((char)_charAdd);
                    }
                    else
                    {
                        w = _tFontWidth.timesRomanWidthsTab((char)_charAdd);
                    }
                }
            }
            else if (fontName.IndexOf("ZapfDingbats") != -1)
            {
                w = _tFontWidth.zapfDingbatsWidthsTab((char)_charAdd);
            }
            if (w == 0) w = _tFontWidth.Arial((char)_charAdd);
            if (w == 0) w = 600;
            return w;
        }
        #endregion
        private float AddPosX_sWidth(string _CharAdd, string fontName)
        {
            int w = 0;
            char ch = Convert.ToChar((char)Hex2Dec(_CharAdd));
            FontWidth _tFontWidth = new FontWidth();

            if (fontName.IndexOf("Courier") != -1)
            {
                if (fontName.IndexOf("Bold") != -1)
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.courierBoldObliqueWidthsTab(ch);
                    }
                    else
                    {
                        w = _tFontWidth.courierBoldWidthsTab(ch);
                    }
                }
                else
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.courierObliqueWidthsTab(ch);
                    }
                    else
                    {
                        w = _tFontWidth.courierWidthsTab(ch);
                    }
                }
            }
            else if (fontName.IndexOf("Helvetica") != -1)
            {
                if (fontName.IndexOf("Bold") != -1)
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.helveticaBoldObliqueWidthsTab(ch);
                    }
                    else
                    {
                        w = _tFontWidth.helveticaBoldWidthsTab(ch);
                    }
                }
                else
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.helveticaObliqueWidthsTab(ch);
                    }
                    else
                    {
                        w = _tFontWidth.helveticaWidthsTab(ch);
                    }
                }
            }
            else if (fontName.IndexOf("Arial") != -1)
            {
                if (fontName.IndexOf("Bold") != -1)
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.ArialBoldItalic(ch);
                    }
                    else
                    {
                        w = _tFontWidth.ArialBold(ch);
                    }
                }
                else
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.ArialItalic(ch);
                    }
                    else
                    {
                        w = _tFontWidth.Arial(ch);
                    }
                }
            }
            else if (fontName.IndexOf("Symbol") != -1)
            {
                w = _tFontWidth.symbolWidthsTab(ch);
            }
            else if (fontName.IndexOf("Times") != -1)
            {
                if (fontName.IndexOf("Bold") != -1)
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.timesBoldItalicWidthsTab(ch);
                    }
                    else
                    {
                        w = _tFontWidth.timesBoldItalicWidthsTab(ch);
                    }
                }
                else
                {
                    if ((fontName.IndexOf("Oblique") != -1 || fontName.IndexOf("Italic") != -1))
                    {
                        w = _tFontWidth.timesItalicWidthsTab(ch);
                    }
                    else
                    {
                        w = _tFontWidth.timesRomanWidthsTab(ch);
                    }
                }
            }
            else if (fontName.IndexOf("ZapfDingbats") != -1)
            {
                w = _tFontWidth.zapfDingbatsWidthsTab(ch);
            }
            if (w == 0) w = _tFontWidth.Arial(ch);
            if (w == 0) w = 600;
            return w;
        }

        public static string Oct2Hex(string strNum)
        {
            string strHex = "";
            strHex += Dec2Hex(Converter(strNum, 8));
            return strHex;
        }
        public static string Dec2Hex(int iNum)
        {
            string strHex = "";
            strHex = string.Format("{0:x}", iNum);
            return strHex;
        }
        public static string Dec2Hex2(int iNum)
        {
            string strHex = "";
            strHex = string.Format("0x{0:X4}", iNum);
            return strHex;
        }
        public static string Dec2Hex3(int iNum)
        {
            string strHex = "";
            strHex = string.Format("{0:X2}", iNum);
            return strHex;
        }
        public static int Hex2Dec(string strNum)
        {
            return Converter(strNum, 16);
        }
        static int Converter(string strNum, int iBase)
        {
            strNum = strNum.ToLower();
            int i;
            int iTemp = 0;
            int j;

            j = strNum.Length;
            j--;
            i = 0;
            while (i < strNum.Length)
            {
                iTemp = iTemp + Search(strNum[i]) * (int)Math.Pow(iBase, j);
                i++;
                j--;
            }
            return iTemp;
        }

        private static bool IsWhiteSpace(byte b)
        {
            if (b == '\u0000' || b == '\t' || b == '\n' || b == '\f' || b == '\r' || b == ' ') return true;
            return false;
        }

        private static int Search(char c)
        {
            string strChars = "0123456789abcdefghijklmnopqrstuvwzyz";

            int i = 0;

            while (i < strChars.Length)
            {
                if (strChars[i] == c) break;
                i++;
            }
            return i;
        }



        /// <summary>
        /// Skip all brackets inside analyses
        /// </summary>
        /// <param name="buf">Input array of bytes</param>
        /// <param name="ct">Pointer to current position</param>
        /// <param name="oBr">Open bracket</param>
        /// <param name="cBr">Close bracket</param>
        /// <returns>-1 if bracket not found</returns>
        private static int BracketSkip(byte[] buf, ref int ct, byte oBr, byte cBr)
        {
            int count = 1;
            ct++;
            while (ct < buf.Length)
            {
                if (buf[ct] == (byte)'\\')
                    ++ct;
                else if (buf[ct] == oBr)
                    count++;
                else
                {
                    if (buf[ct] == cBr)
                        count--;
                    if (count == 0)
                        return 0;
                }
                ct++;
            }
            return -1;
        }
        private static bool BracketTextGetBeginAndEndBack(ref int begin, ref int end, byte[] buf, int ct)
        {
            int count = 0;
            byte cyrBr = 0;
            byte oBr = 40;
            byte cBr = 41;
            for (; ct > 0 && ct < buf.Length; ct--)
            {
                if (buf[ct] == cBr || buf[ct] == (byte)'>')
                {
                    cyrBr = buf[ct];
                    while (ct > 0 && buf[ct - 1] == (byte)'\\')
                        ct--;
                    if (ct > 0)
                    {
                        if (buf[ct] == (byte)'\\') continue;
                        count = 1;
                        break;
                    }
                    count = 1;
                    break;
                }
            }
            end = ct;

            if (cyrBr == '>')
            {
                oBr = (byte)'<';
                cBr = (byte)'>';
            }

            cyrBr = 0;
            ct--;
            for (; ct > 0 && ct < buf.Length; ct--)
            {
                if (buf[ct] == cBr || buf[ct] == oBr)
                {
                    cyrBr = buf[ct];
                    while (ct > 0 && buf[ct - 1] == (byte)'\\')
                        ct--;
                    if (ct > 0)
                    {
                        if (buf[ct] != (byte)'\\')
                        {
                            if (cyrBr == cBr) count++;
                            else count--;
                        }
                    }
                    else
                        if (cyrBr == cBr) count++;
                    else
                        count--;
                }
                if (count == 0)
                {
                    begin = ct;
                    return true;
                }
            }
            return false;
        }
        private static bool BracketTextGetBeginAndEndForward(ref int begin, ref int end, byte[] buf, int ct, int max)
        {
            int count = 0;
            byte cyrBr = 0;
            byte oBr = 40;
            byte cBr = 41;
            while (ct < buf.Length && ct < max)
            {
                if (buf[ct] == (byte)'(' || buf[ct] == (byte)'<')
                {
                    cyrBr = buf[ct];
                    count = 1;
                    break;
                }
                ct++;
            }
            begin = ct;
            if (cyrBr == '<')
            {
                oBr = (byte)'<';
                cBr = (byte)'>';
            }
            cyrBr = 0;
            ct++;
            while (ct < buf.Length && ct < max)
            {
                if (buf[ct] == cBr) count--;
                if (buf[ct] == oBr) count++;
                if (buf[ct] == '\\') ++ct;
                else if (count == 0)
                {
                    end = ct;
                    return true;
                }
                ct++;
            }
            return false;
        }

        private static bool BracketGetBeginAndEndBack(ref int begin, ref int end, byte[] buf, int ct, byte oBr, byte cBr)
        {
            int count = 0;
            byte cyrBr = 0;
            for (; ct > 0 && ct < buf.Length; ct--)
            {
                if (buf[ct] == cBr)
                {
                    while (ct > 0 && buf[ct - 1] == (byte)'\\')
                        ct--;
                    if (ct > 0)
                    {
                        if (buf[ct] == (byte)'\\') continue;
                        count = 1;
                        break;
                    }
                    count = 1;
                    break;
                }
            }
            end = ct;
            ct--;
            for (; ct > 0 && ct < buf.Length; ct--)
            {
                if (buf[ct] == cBr || buf[ct] == oBr)
                {
                    cyrBr = buf[ct];
                    while (ct > 0 && buf[ct - 1] == (byte)'\\')
                        ct--;
                    if (ct > 0)
                    {
                        if (buf[ct] != (byte)'\\')
                        {
                            if (cyrBr == cBr) count++;
                            else count--;
                        }
                    }
                    else
                        if (cyrBr == cBr) count++;
                    else
                        count--;
                }
                if (count == 0)
                {
                    begin = ct;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Convert an array of bytes in String with the subsequent replacement of encoded Symbols to readable 
        /// </summary>
        /// <param name="b">Input array of bytes</param>
        /// <param name="start">Start analyses</param>
        /// <param name="end">End analyses</param>
        /// <returns>Readable string</returns>
        private static string BytesToString(byte[] b, int start, int end)
        {
            char[] cs = new char[end - start];
            for (int i = 0; i < b.Length && i < end - start; i++)
                cs[i] = (char)b[start + i];
            return new string(cs);

        }
		/// <summary>
		/// Change hex code to simvol by decoding
		/// </summary>
		/// <param name="code">Hex code </param>
		/// <param name="_t">Pdf font file</param>
		/// <param name="streamWord"><see cref="StreamWord" /></param>
        private static bool CheckHexCodesToEncoding(string code, Font _t, StreamWord streamWord)
        {
            string _Code =
                        Enc.ChangeCode(streamWord, Hex2Dec(code), _t, _t.EmbDesc.BaseEncoding);
            if (_Code != "00" && _Code.Length > 1)
            {
                string line = System.Text.Encoding.Default.GetString(streamWord.text);
                line = line.Replace("\\'" + code, "\\u" + string.Format("{0:D4}", Hex2Dec(
                        Enc.ChangeCode(streamWord, Hex2Dec(code), _t, _t.EmbDesc.BaseEncoding))) + "\\'00");
                streamWord.text = System.Text.Encoding.Default.GetBytes(line);
                return true;
            }
            return false;
        }
    }
}
