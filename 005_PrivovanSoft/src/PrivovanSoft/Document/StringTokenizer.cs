/*
 * Splits a string into tokens separated by any character of a delimiter set, reading forward from
 * a single current position. When delimiters are returned, each delimiter character comes back as
 * its own one-character token; otherwise runs of delimiters are skipped. HasMoreTokens and
 * NextToken both move the position, while CountTokens only scans ahead without moving it.
 */
using System;

#region using

#endregion

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Implementation of Java StringTokenizer class.
    /// </summary>
    internal class StringTokenizer
    {
        private int currentPosition;
        private string str;
        private int maxPosition;
        private string delimiters;
        private bool retDelims;

        /// <summary>
        /// The default delimiters are space, tab, newline, carriage return and form feed.
        /// </summary>
        public StringTokenizer(string str)
            : this(str, " \t\n\r\f", false)
        {
        }

        public StringTokenizer(string str, string delimiters)
            : this(str, delimiters, false)
        {
        }

        public StringTokenizer(string str, string delimiters, bool retDelims)
        {

            // The string length is read once here, and a null string throws at this point.
            this.maxPosition = str.Length;
            this.str = str;
            this.delimiters = delimiters;
            this.retDelims = retDelims;
            this.currentPosition = 0;
        }

        public bool HasMoreTokens()
        {
            // When delimiters are not returned, this check moves the position past any delimiters,
            // so it is not read-only.
            if (!retDelims)
            {
                while ((currentPosition < maxPosition) && delimiters.IndexOf(str[currentPosition]) >= 0)
                    currentPosition++;
            }

            return (currentPosition < maxPosition);
        }

        /// <summary>
        /// The new delimiter set stays in force for all later calls, not just this one.
        /// </summary>
        public string NextToken(string delim)
        {
            this.delimiters = delim;
            return NextToken();
        }

        public string NextToken()
        {
            
            if ((currentPosition < maxPosition) && delimiters.IndexOf(str[currentPosition]) >= 0)
            {
                if (retDelims)
                {
                    return str.Substring(currentPosition++, 1);
                }

                // Skips the whole run of leading delimiters before reading the token.
                while (++currentPosition < maxPosition && delimiters.IndexOf(str[currentPosition]) >= 0)
                {
                }
            }

            // When only delimiters remain, this throws IndexOutOfRangeException instead of
            // returning an empty token.
            if (currentPosition < maxPosition)
            {
                int start = currentPosition;
                // Example: "a,,b" with the delimiter ',' returns "a" first, then skips both commas
                // on the next call and returns "b".
                while (++currentPosition < maxPosition && delimiters.IndexOf(str[currentPosition]) < 0)
                {
                }

                return str.Substring(start, currentPosition - start);
            }
            else
                throw new System.IndexOutOfRangeException();
        }

        /// <summary>
        /// Counts tokens without moving the position. Example: "a,,b" with ',' gives 2 tokens, or 4
        /// when delimiters are returned, since each comma then counts once.
        /// </summary>
        public int CountTokens()
        {
            int count = 0;
            int delimiterCount = 0;
            bool tokenFlag = false;

            for (int tmpPos = currentPosition; tmpPos < maxPosition; )
            {
                if (delimiters.IndexOf(str[tmpPos++]) >= 0)
                {

                    if (tokenFlag)
                    {
                        count++;
                        tokenFlag = false;
                    }
                    delimiterCount++;
                }
                else
                {
                    tokenFlag = true;

                    while (tmpPos < maxPosition
                            && delimiters.IndexOf(str[tmpPos]) < 0)
                    {
                        tmpPos++;
                    }
                }
            }

            if (tokenFlag)
                count++;

            if (retDelims)
                return (count + delimiterCount);

            return count;
        }
    }
}
