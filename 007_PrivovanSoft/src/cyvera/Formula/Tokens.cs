namespace cyvera.Formula
{
    /// <summary>
    /// Tokens list
    /// </summary>
    internal class Tokens
    {
        /// <summary>
        /// First token
        /// </summary>
        private Token first;
        /// <summary>
        /// Last token
        /// </summary>
        private Token last;
        /// <summary>
        /// Current position
        /// </summary>
        private Token current;
        /// <summary>
        /// Count of tokens
        /// </summary>
        private int count;

        /// <summary>
        /// Constructor
        /// </summary>
        public Tokens()
        {
            count = 0;
            first = null;
            last = null;
            current = null;
        }
        /// <summary>
        /// Position is end of list
        /// </summary>
        public bool Eof
        {
            // The position is past the end once current is null, which also holds for an empty
            // list.
            get { return current == null; }
        }
        /// <summary>
        /// Tokens count
        /// </summary>
        public int Count
        {
            get { return count; }
        }

        /// <summary>
        /// Shift position to next token
        /// </summary>
        public void Next()
        {
            // Stepping past either end leaves the position at null, so Next and Prev cannot move
            // back once Eof is reached.
            if (current != null)
                current = current.Next;
        }
        /// <summary>
        /// Shift position to previous token
        /// </summary>
        public void Prev()
        {
            if (current != null)
                current = current.Prev;
        }
        /// <summary>
        /// Shift position to first token
        /// </summary>
        public void GotoFirst()
        {
            if (first != null)
                current = first;
        }

        /// <summary>
        /// Token type
        /// </summary>
        public TokenType TokenType
        {
            get
            {
                // At end of list the type reads as LT_NONE and the value as empty, so the parser
                // can test the token without checking Eof first.
                return Eof ? TokenType.LT_NONE : current.Type;
            }
        }
        /// <summary>
        /// Token value
        /// </summary>
        public string Value
        {
            get
            {
                return Eof ? string.Empty : current.Value;
            }
        }

        /// <summary>
        /// Add new token to list
        /// </summary>
        /// <param name="type">Type</param>
        /// <param name="value">Value</param>
        public void AddToken(TokenType type, string value)
        {
            Token token = new Token(type, value, last);
            if (first == null)
            {
                first = token;
                // The position is set only when the first token is added; later additions do not
                // move it.
                current = token;
            }
            last = token;
            count++;
        }

        /// <summary>
        /// Get token
        /// </summary>
        /// <param name="offset">Index of token: 0 (current position); -1 (previos); 1 (next)</param>
        /// <returns>Token by index</returns>
        public Token this[int offset]
        {
            get
            {
                return TokenAt(offset);
            }
        }

        /// <summary>
        /// To calculation token returning
        /// </summary>
        /// <param name="offset">distance to token</param>
        /// <returns>Token</returns>
        private Token TokenAt(int offset)
        {
            Token token = current;
            // Walking stops at either end of the list, so an offset past the end returns null
            // instead of throwing.
            while (offset != 0 && token != null)
            {
                if (offset > 0)
                {
                    token = token.Next;
                    offset--;
                }
                else
                {
                    token = token.Prev;
                    offset++;
                }
            }
            return token;
        }

        /// <summary>
        /// To string
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            Token token = first;
            string text = string.Empty;
            string separator = string.Empty;
            while (token != null)
            {
                text = text + separator + token.ToString();
                separator = t.ani(-1438056727);
                token = token.Next;
            }
            return string.Format(t.ani(-1437609455), text);
        }
    }
}
