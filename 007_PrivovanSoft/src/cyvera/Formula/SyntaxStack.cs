namespace cyvera.Formula
{
    /// <summary>
    /// Syntax stack
    /// </summary>
    internal class SyntaxStack
    {
        /// <summary>
        /// Stack
        /// </summary>
        private System.Collections.Stack stack;

        /// <summary>
        /// Constructor
        /// </summary>
        public SyntaxStack()
        {
            stack = new System.Collections.Stack();
        }

        /// <summary>
        /// Count items in stack
        /// </summary>
        public int Count
        {
            get { return stack.Count; }
        }

        /// <summary>
        /// Pop item from stack
        /// </summary>
        /// <returns>Item</returns>
        public SyntaxItem Pop()
        {
            SyntaxItem item = null;
            // Popping an empty stack returns null rather than throwing.
            if (Count > 0)
            {
                item = (SyntaxItem)stack.Pop();
            }
            return item;
        }

        /// <summary>
        /// Push item in stack
        /// </summary>
        /// <param name="item">Item</param>
        public void Push(SyntaxItem item)
        {
            // Items are stored untyped; Pop casts them back, so only SyntaxItem objects should be
            // pushed.
            stack.Push(item);
        }
    }
}
