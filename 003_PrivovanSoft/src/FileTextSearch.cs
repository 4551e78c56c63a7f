/*
 * Wraps one file entry for a search: it exposes its path and content, scans it line by line for a
 * text, and passes itself to a visitor. A null entry gives an empty path and the default content.
 */
using System.IO;
using System.Text;

internal sealed class FileTextSearch : FileSearchBase
{
    private readonly IFileEntry entry;

    public FileTextSearch(string name, IFileEntry entry, string location)
        : base(name, location)
    {
        this.entry = entry;
    }

    public string GetPath()
    {
        return entry?.Path ?? string.Empty;
    }

    public string GetContent()
    {
        return ((StreamedFileEntry)entry)?.Content ?? DefaultSettings5.EmptyContent;
    }

    public override bool ContainsText(string text, Encoding encoding)
    {
        bool found = false;
        Stream stream = ((StreamedFileEntry)entry)?.OpenStream();
        // Only a seekable stream is scanned, so that it can be rewound; a null or non-seekable
        // stream reports no match. Text split across two lines is not found.
        if (stream != null && stream.CanSeek)
        {
            using (var reader = new StreamReader(stream, encoding, false, 4096, true))
            {
                while (reader.Peek() != -1)
                {
                    if (reader.ReadLine().Contains(text))
                    {
                        found = true;
                        break;
                    }
                }
            }

            // The reader leaves the stream open, and the stream is moved back to the start so
            // later users read it from the beginning, whether or not a match was found.
            stream.Seek(0L, SeekOrigin.Begin);
        }

        return found;
    }

    public override void Accept(IFileVisitor visitor)
    {
        visitor.Visit(this, GetPath(), GetContent(), entry);
    }
}
