using System;
using System.IO;
using System.Text;

internal sealed class TextWrapper
{
    // Maximum char per a row in conversion.
    public int Width;

    /// <summary>
    /// The constructor does not check width; SetWidth rejects values below 1.
    /// </summary>
    public TextWrapper(int width)
    {
        this.Width = width;
    }

    public int GetWidth()
    {
        return this.Width;
    }

    // Overview:
    //     Set the new maximum char per a row in conversion.
    //
    // Parameters:
    //   Value:
    //     New integer value. Value must be greater than 0.
    public void SetWidth(int value)
    {
        if (value < 1)
        {
            throw new ArgumentException();
        }
        this.Width = value;
    }

    // Overview:
    //     Writes the text wrapped to the maximum row width.
    //
    // Parameters:
    //   writer:
    //
    //   firstIndent:
    //
    //   indent:
    //
    //   text:
    public void WriteWrapped(StreamWriter writer, int firstIndent, int indent, string text)
    {
        // Words are packed into rows of Width characters. The first row is indented by firstIndent
        // and later rows by indent; a newline in the text forces a row break.
        int start = 0;
        int i;
        int next = 0;
        int end = 0;

        int remaining = this.Width - firstIndent;
        int currentIndent = firstIndent;
        while((next = this.FindWordEnd(text, end))  != -1)
        {
            // A newline comes before the next word, so the current row is written out.
            if(next == -2)
            {
                for(i = 0; i < currentIndent; i++)
                {
                    writer.Write(EmbeddedStrings.GetString(-1352011435));
                }
                writer.WriteLine(text.Substring(start, end - start));
                // A newline followed only by trailing whitespace ends the text with one blank
                // line.
                if(this.FindLineStart(text, end) == text.Length)
                {
                    writer.WriteLine(string.Empty);
                    start = end;
                    break;
                }
            }
            else
            {
                // Strict comparison; next - end includes the leading whitespace, so a row holds
                // one fewer character than the remaining width.
                if(remaining > (next - end)) 
                {
                    remaining -= next - end;
                    end = next;
                    continue;
                }
                else
                {
                    for(i = 0; i < currentIndent; i++)
                    {
                        writer.Write(EmbeddedStrings.GetString(-1352011435));
                    }
                    // A single word longer than the row is written alone rather than split.
                    if(start == end)
                    {
                        writer.WriteLine(text.Substring(start, next - start));
                        end = next;
                    }
                    else 
                    {
                        writer.WriteLine(text.Substring(start, end - start));
                    }
                }
            }
            currentIndent = indent;
            remaining = this.Width - indent;
            start = this.FindLineStart(text, end);
            end = start;
            if(start == -1)
            {
                break;
            }
        }
        // Writes any words left over after the text ended.
        if(end != start)
        {
            for(i = 0; i < currentIndent; i++)
            {
                writer.Write(EmbeddedStrings.GetString(-1352011435));
            }
            writer.WriteLine(text.Substring(start, end - start));
        }
    }

    // Overview:
    //     Find the end of the next word before a new line
    //
    // Parameters:
    //   text:
    //
    //   start:
    //
    // Returns:
    //     Index after the next word; -2 if a new line comes first; -1 if the
    //     text ends first
    private int FindWordEnd(string text, int start)
    {
        int length = text.Length;
        char current = '\0';
        // Spaces are skipped, but a newline stops the scan so it can be reported.
        for (; start < length && (current = text[start]) != '\n' && System.Char.IsWhiteSpace(current); start++)
        {
        }
        if(current == '\n')
        {
            return -2;
        }
        if(start >= length)
        {
            return -1;
        }
        for(; start < length && !System.Char.IsWhiteSpace(text[start]); start++)
        {
        }
        return start;
    }

    // Overview:
    //     Find index not empty character until a new line
    //
    // Parameters:
    //   text:
    //
    //   start:
    //
    // Returns:
    //     Index number if found a character; other Otherwise returns -1 if not found
    private int FindLineStart(string text, int start)
    {
        int length = text.Length;
        char current = '\0';
        for (; start < length && (current = text[start]) != '\n' && System.Char.IsWhiteSpace(current); start++)
        {
        }
        if(start >= length)
        {
            return -1;
        }
        // Returns the index just past the newline, the start of the next line.
        if(current == '\n')
        {
            return start + 1;
        }
        return start;
    }
}
