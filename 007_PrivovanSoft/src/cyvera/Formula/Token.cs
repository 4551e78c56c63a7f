namespace cyvera.Formula
{
    /// <summary>
    /// Token
    /// </summary>
    internal class Token
    {
        /// <summary>
        /// Type token number
        /// </summary>
        private TokenType type;
        /// <summary>
        /// Value
        /// </summary>
        private string value;
        /// <summary>
        /// Next
        /// </summary>
        private Token next;
        /// <summary>
        /// Previous
        /// </summary>
        private Token prev;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tokenType">Type</param>
        /// <param name="tokenValue">Value</param>
        /// <param name="previous">Previos token</param>
        public Token(TokenType tokenType, string tokenValue, Token previous)
        {
            type = tokenType;
            value = tokenValue;
            if (previous != null)
            {
                prev = previous;
                // Inserting after a token that already has a successor splices this token in, but
                // the old successor's prev link is not updated here.
                if (previous.next != null)
                    next = previous.next;
                // Linking happens in the constructor, so creating a Token with a previous token
                // changes that token's list.
                previous.next = this;
            }
        }

        /// <summary>
        /// Get Type
        /// </summary>
        public TokenType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Get Value
        /// </summary>
        public string Value
        {
            get { return value; }
        }

        /// <summary>
        /// Next
        /// </summary>
        public Token Next
        {
            get { return next; }
        }

        /// <summary>
        /// Previos
        /// </summary>
        public Token Prev
        {
            get { return prev; }
        }

        /// <summary>
        /// To String
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            return string.Format(t.ani(-1437609361), Type, Value);
        }
    }
}
