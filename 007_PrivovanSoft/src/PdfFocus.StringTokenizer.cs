/// <summary>
/// Splits a string into tokens separated by any character of a delimiter set, with one read
/// position that HasMoreTokens, NextToken and SetDelimiters all advance. With returnDelimiters,
/// each delimiter character also comes back as a one-character token. Call HasMoreTokens before
/// NextToken, since NextToken throws IndexOutOfRangeException once only delimiters remain.
/// </summary>
internal sealed class StringTokenizer
{
    private int position;
    private string text;
    private int length;
    private string delimiters;
    private bool returnDelimiters;
    public StringTokenizer(string text) : this(text, EmbeddedStrings.GetString(-1351912087), false)
    {
    }
    public StringTokenizer(string text, string delimiters) : this(text, delimiters, false)
    {
    }
    /// <summary>
    /// A null text throws NullReferenceException at text.Length.
    /// </summary>
    public StringTokenizer(string text, string delimiters, bool returnDelimiters)
    {
        this.length = text.Length;
        this.text = text;
        this.delimiters = delimiters;
        this.returnDelimiters = returnDelimiters;
        this.position = 0;
    }
    /// <summary>
    /// Not read-only: without returnDelimiters it moves the position past leading delimiters, so a
    /// later CountTokens starts after them.
    /// </summary>
    public bool HasMoreTokens()
    {
        if (!this.returnDelimiters)
        {
            while (this.position < this.length && this.delimiters.IndexOf(this.text[this.position]) >= 0)
            {
                this.position++;
            }
        }
        return this.position < this.length;
    }
    /// <summary>
    /// Swaps the delimiter set and immediately consumes and returns the next token under the new
    /// set.
    /// </summary>
    public string SetDelimiters(string delimiters)
    {
        this.delimiters = delimiters;
        return this.NextToken();
    }
    public string NextToken()
    {
        if (this.position < this.length && this.delimiters.IndexOf(this.text[this.position]) >= 0)
        {
            if (this.returnDelimiters)
            {
                return this.text.Substring(this.position++, 1);
            }
            do
            {
                this.position++;
            }
            while (this.position < this.length && this.delimiters.IndexOf(this.text[this.position]) >= 0);
        }
        if (this.position >= this.length)
        {
            throw new System.IndexOutOfRangeException();
        }
        int start = this.position;
        do
        {
            this.position++;
        }
        while (this.position < this.length && this.delimiters.IndexOf(this.text[this.position]) < 0);
        return this.text.Substring(start, this.position - start);
    }
    /// <summary>
    /// Counts ahead without moving the position. For "a,,b" with ',' it finds 2 tokens and 2
    /// delimiters, giving 2, or 4 with returnDelimiters, matching the a , , b sequence NextToken
    /// would return.
    /// </summary>
    public int CountTokens()
    {
        int tokenCount = 0;
        int delimiterCount = 0;
        bool inToken = false;
        for (int index = this.position; index < this.length; )
        {
            if (this.delimiters.IndexOf(this.text[index++]) >= 0)
            {
                if (inToken)
                {
                    tokenCount++;
                    inToken = false;
                }
                delimiterCount++;
            }
            else
            {
                inToken = true;
                while (index < this.length && this.delimiters.IndexOf(this.text[index]) < 0)
                {
                    index++;
                }
            }
        }
        if (inToken)
        {
            tokenCount++;
        }
        if (!this.returnDelimiters)
        {
            return tokenCount;
        }
        return tokenCount + delimiterCount;
    }
}
