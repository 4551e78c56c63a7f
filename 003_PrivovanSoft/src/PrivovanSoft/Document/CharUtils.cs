/*
 * Classifies integer Unicode code points for text layout and converts between UTF-16 surrogate
 * pairs and code points. Each predicate compares against fixed values or ranges, and IsZeroWidth
 * and IsWhiteSpace simply OR single-value predicates together. Parameters are int, which lets
 * IsEastAsian test supplementary code points above 0xFFFF; callers get those by combining a
 * surrogate pair with Chars2Surrogate, and Surrogate2Chars splits them back.
 */
namespace PrivovanSoft.Document
{
    internal static class CharUtils
    {
        public static bool IsSpace(int c)
        {
            return (c == 0x20);
        }

        public static bool IsEmSpace(int c)
        {
            return (c == 0x2003);
        }

        public static bool IsEmQuarterSpace(int c)
        {
            return (c == 0x2001);
        }

        public static bool IsEnSpace(int c)
        {
            return (c == 0x2002);
        }

        /// <summary>
        /// True for exactly the three values matched by IsSoftHyphen, IsBreakOpportunity and
        /// IsNonBreakOpportunity; none of them is one of the IsWhiteSpace values, so no character
        /// is both zero width and white space.
        /// </summary>
        public static bool IsZeroWidth(int c)
        {
            return (IsSoftHyphen(c) || (IsBreakOpportunity(c) || IsNonBreakOpportunity(c)));
        }

        /// <summary>
        /// Matches only the four single values of IsSpace, IsEmSpace, IsEmQuarterSpace and
        /// IsEnSpace; the value 160 tested by IsNonBreakSpace is not among them, so
        /// IsWhiteSpace(160) is false.
        /// </summary>
        public static bool IsWhiteSpace(int c)
        {
            return (((IsSpace(c) || IsEmSpace(c)) || IsEmQuarterSpace(c)) || IsEnSpace(c));
        }

        public static bool IsNonBreakSpace(int c)
        {
            return (c == 160);
        }

        /// <summary>
        /// Accepts 0x2D and two values from the 0x2000 block; the soft hyphen 0xad and 0x2011 are
        /// tested separately by IsSoftHyphen and IsNonBreakHypen and give false here.
        /// </summary>
        public static bool IsHypen(int c)
        {
            return (((c == 0x2D) || (c == 0x2013)) || (c == 0x2014));
        }

        public static bool IsSoftHyphen(int c)
        {
            return (c == 0xad);
        }

        public static bool IsNonBreakHypen(int c)
        {
            return (c == 0x2011);
        }

        public static bool IsBreakOpportunity(int c)
        {
            return (c == 0x200c);
        }

        public static bool IsNonBreakOpportunity(int c)
        {
            return (c == 0x200d);
        }

        /// <summary>
        /// A plain inclusive range test that also accepts values matched by other predicates, such
        /// as 0x2001 to 0x2003 and 0x2011, 0x2013 and 0x2014, so a true result does not rule those
        /// out.
        /// </summary>
        public static bool IsGeneralPunctuation(int c)
        {
            return ((c >= 0x2000) && (c <= 0x206f));
        }

        /// <summary>
        /// Tests c against inclusive ranges in turn, returning true at the first match and false
        /// after the last; overlapping ranges such as the two starting at 0x4e00 do not change the
        /// result. The ranges have gaps: 0x3300 lies between 0x32ff and 0x3400 and returns false. A
        /// lone surrogate such as 0xd800 also returns false, since it falls between 0xd7ff and
        /// 0xf900, so a surrogate pair must be combined before testing.
        /// </summary>
        public static bool IsEastAsian(int c)
        {
            if ((c >= 0x2e80) && (c <= 0x2eff))
            {
                return true;
            }
            if ((c >= 0x2f00) && (c <= 0x2fdf))
            {
                return true;
            }
            if ((c >= 0x2ff0) && (c <= 0x2fff))
            {
                return true;
            }
            if ((c >= 0x3000) && (c <= 0x303f))
            {
                return true;
            }
            if ((c >= 0x3040) && (c <= 0x309f))
            {
                return true;
            }
            if ((c >= 0x30a0) && (c <= 0x30ff))
            {
                return true;
            }
            if ((c >= 0x3100) && (c <= 0x312f))
            {
                return true;
            }
            if ((c >= 0x3130) && (c <= 0x318f))
            {
                return true;
            }
            if ((c >= 0x3190) && (c <= 0x319f))
            {
                return true;
            }
            if ((c >= 0x31a0) && (c <= 0x31bf))
            {
                return true;
            }
            if ((c >= 0x31c0) && (c <= 0x31ef))
            {
                return true;
            }
            if ((c >= 0x31f0) && (c <= 0x31ff))
            {
                return true;
            }
            if ((c >= 0x3200) && (c <= 0x32ff))
            {
                return true;
            }
            if ((c >= 0x3400) && (c <= 0x4dbf))
            {
                return true;
            }
            if ((c >= 0x4dc0) && (c <= 0x4dff))
            {
                return true;
            }
            if ((c >= 0x4e00) && (c <= 0x62ff))
            {
                return true;
            }
            if ((c >= 0x4e00) && (c <= 0x9fff))
            {
                return true;
            }
            if ((c >= 0x6300) && (c <= 0x77ff))
            {
                return true;
            }
            if ((c >= 0x7800) && (c <= 0x8cff))
            {
                return true;
            }
            if ((c >= 0x8d00) && (c <= 0x9fff))
            {
                return true;
            }
            if ((c >= 0xa4d0) && (c <= 0xa4ff))
            {
                return true;
            }
            if ((c >= 0xa700) && (c <= 0xa71f))
            {
                return true;
            }
            if ((c >= 0xa960) && (c <= 0xa97f))
            {
                return true;
            }
            if ((c >= 0xac00) && (c <= 0xd7a3))
            {
                return true;
            }
            if ((c >= 0xd7b0) && (c <= 0xd7ff))
            {
                return true;
            }
            if ((c >= 0xf900) && (c <= 0xfaff))
            {
                return true;
            }
            if ((c >= 0xfe10) && (c <= 0xfe1f))
            {
                return true;
            }
            if ((c >= 0xfe50) && (c <= 0xfe6f))
            {
                return true;
            }
            if ((c >= 0xff00) && (c <= 0xffef))
            {
                return true;
            }
            // From here on every bound exceeds 0xFFFF, so these ranges can only match a combined
            // code point, never a single char value.
            if ((c >= 0x16f00) && (c <= 0x16f9f))
            {
                return true;
            }
            if ((c >= 0x16fe0) && (c <= 0x16fff))
            {
                return true;
            }
            if ((c >= 0x17000) && (c <= 0x187ff))
            {
                return true;
            }
            if ((c >= 0x18800) && (c <= 0x18aff))
            {
                return true;
            }
            if ((c >= 0x1b000) && (c <= 0x1b0ff))
            {
                return true;
            }
            if ((c >= 0x1b100) && (c <= 0x1b12f))
            {
                return true;
            }
            if ((c >= 0x1b170) && (c <= 0x1b2ff))
            {
                return true;
            }
            if ((c >= 0x1d300) && (c <= 0x1d35f))
            {
                return true;
            }
            if ((c >= 0x1d360) && (c <= 0x1d37f))
            {
                return true;
            }
            if ((c >= 0x1f100) && (c <= 0x1f1ff))
            {
                return true;
            }
            if ((c >= 0x1f200) && (c <= 0x1f2ff))
            {
                return true;
            }
            if ((c >= 0x20000) && (c <= 0x2a6df))
            {
                return true;
            }
            if ((c >= 0x2a700) && (c <= 0x2b73f))
            {
                return true;
            }
            if ((c >= 0x2b740) && (c <= 0x2b81f))
            {
                return true;
            }
            if ((c >= 0x2b820) && (c <= 0x2ceaf))
            {
                return true;
            }
            return ((c >= 0x2f800) && (c <= 0x2fa1f));
        }

        /// <summary>
        /// Combines a high and a low surrogate with no range check, so both arguments must be real
        /// surrogates in that order. Example: 0xD83D and 0xDE00 give 0x3D * 0x400 + 0xDE00 - 0xDC00
        /// + 0x10000 = 0x1F600.
        /// </summary>
        public static int Chars2Surrogate(char highSurrogate, char lowSurrogate)
        {
            return (((((highSurrogate - 0xd800) * 0x400) + lowSurrogate) - 0xdc00) + 0x10000);
        }

        /// <summary>
        /// Inverse of Chars2Surrogate, for values from 0x10000 upward. Example: 0x1F600 minus
        /// 0x10000 is 0xF600; its top ten bits 0x3D plus 0xD800 give 0xD83D, and its low ten bits
        /// 0x200 plus 0xDC00 give 0xDE00.
        /// </summary>
        public static char[] Surrogate2Chars(int surrogate)
        {
            surrogate -= 0x10000;
            return new char[] { (char) (((surrogate >> 10) & 0xffff) + 0xd800), (char) ((surrogate & 0x3ff) + 0xdc00) };
        }
    }
}
