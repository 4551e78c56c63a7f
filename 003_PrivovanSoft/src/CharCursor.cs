using System;

internal sealed class CharCursor
{
    private readonly string text;
    // Index of the last character of the string
    private readonly int lastIndex;
    // Current position index
    private int position;
    private char current;
    public CharCursor(string text)
    {
        this.text = (text ?? string.Empty);
        lastIndex = this.text.Length - 1;

        position = 0;
        current = (lastIndex == -1) ? '\uFFFF' : text[0];
    }
    /// <summary>
    /// Returns the current character without advancing the position index.
    /// </summary>
    /// <returns>The current character without advancing the position index.</returns>
    public char CurrentChar()
    {
        return this.current;
    }
    /// <summary>
    /// Gets a bool indicating whether the position index is at the end of the string.
    /// </summary>
    /// <returns>bool indicating whether the position index is at the end of the string.</returns>
    public bool IsAtEnd()
    {
        // This checks the character, not the position.
        return (this.current == '\uFFFF');
    }
    /// <summary>
    /// Returns the current position index.
    /// </summary>
    /// <returns>The current position index.</returns>
    public int GetPosition()
    {
        return position;
    }
    /// <summary>
    /// Returns the string.
    /// </summary>
    /// <returns>The string.</returns>
    public string GetText()
    {
        return text;
    }
    /// <summary>
    /// Moves the position index to the next character and returns that character.
    /// </summary>
    /// <returns>The next character.</returns>
    public char MoveNext()
    {

        if (position == lastIndex)
        {
            this.current = '\uFFFF';

            position = text.Length;
        }
        else if (position < text.Length)
        {
            this.current = text[++position];
        }

        return this.current;
    }
    /// <summary>
    /// Moves the position index to back character and returns that character.
    /// </summary>
    /// <returns>The back character.</returns>
    public char MovePrevious()
    {
        // At index 0 nothing changes. From the end position (text length), this steps back onto
        // the last real character and clears the end marker.
        if (position > 0)
        {
            this.current = text[--position];
        }

        return this.current;
    }
}
