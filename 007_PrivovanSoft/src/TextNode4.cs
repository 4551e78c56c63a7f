/// <summary>
/// Holds a node's character data in one string and keeps range boundaries in step with edits.
/// SetText, Append, Insert, Remove and the sealed string overrides all go through Replace. Replace
/// rewrites the text, records the old text and adjusts ranges; the character indexer writes the
/// text directly. The sibling properties scan the container's child list, and the child operations
/// delegate to NodeOps.
/// </summary>
internal abstract class TextNode4 : ContainerNode3, TextNode2, CompletionOption, EventTarget, ITextSerializer, IVersioned, IAnchor
{
    private string text;

    internal TextNode4(DocumentContext document, string name, ElementKind kind) : this(document, name, kind, string.Empty)
    {
    }

    internal TextNode4(DocumentContext document, string name, ElementKind kind, string text) : base(document, name, kind, ElementFlags2.None)
    {
        this.text = text;
    }

    public IMeasurable PreviousSibling
    {
        get
        {
            ContainerNode3 parent = U();
            if (parent != null)
            {
                bool found = false;
                // Scans from the end for this node, then returns the next IMeasurable found before
                // it and skips entries of other types. Returns null with no container or no match.
                for (int i = parent.mvv().bCFgZ() - 1; i >= 0; i--)
                {
                    if ((object)parent.mvv()[i] == this)
                    {
                        found = true;
                    }
                    else if (found && parent.mvv()[i] is IMeasurable element)
                    {
                        return element;
                    }
                }
            }
            return null;
        }
    }

    public IMeasurable NextSibling
    {
        get
        {
            ContainerNode3 parent = U();
            if (parent != null)
            {
                int count = parent.mvv().bCFgZ();
                bool found = false;
                for (int i = 0; i < count; i++)
                {
                    if ((object)parent.mvv()[i] == this)
                    {
                        found = true;
                    }
                    else if (found && parent.mvv()[i] is IMeasurable element)
                    {
                        return element;
                    }
                }
            }
            return null;
        }
    }

    internal char this[int index]
    {
        get
        {
            return text[index];
        }
        set
        {
            // Negative indexes are ignored. Past the end, PadRight(index) pads with spaces to
            // index characters and the value is appended, so "ab" with index 5 places the value at
            // position 5.
            if (index >= 0)
            {
                if (index >= Length)
                {
                    text = text.PadRight(index) + value;
                    return;
                }
                char[] chars = text.ToCharArray();
                chars[index] = value;
                text = new string(chars);
            }
        }
    }

    public int Length
    {
        get { return text.Length; }
    }

    public sealed override string GetLength()
    {
        return GetText();
    }

    public sealed override void SetValue(string value)
    {
        SetText(value);
    }

    public sealed override string GetContent()
    {
        return GetText();
    }

    public sealed override void SetContent(string value)
    {
        SetText(value);
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        Replace(0, Length, value);
    }

    public string Substring(int offset, int count)
    {
        int length = text.Length;
        // An offset past the end throws IndexSizeError. A count reaching past the end is cut to
        // the remaining text.
        if (offset > length)
        {
            throw new DomException(ErrorCode2.IndexSizeError);
        }
        if (offset + count > length)
        {
            return text.Substring(offset);
        }
        return text.Substring(offset, count);
    }

    public void Append(string data)
    {
        Replace(text.Length, 0, data);
    }

    public void Insert(int offset, string data)
    {
        Replace(offset, 0, data);
    }

    public void Remove(int offset, int count)
    {
        Replace(offset, count, string.Empty);
    }

    public void Replace(int offset, int count, string data)
    {
        DocumentContext document = mvw();
        int length = text.Length;
        if (offset > length)
        {
            throw new DomException(ErrorCode2.IndexSizeError);
        }
        if (offset + count > length)
        {
            count = length - offset;
        }
        string oldText = text;
        // Inserts the data first, then removes the old characters that follow it. "hello" with
        // Replace(1, 3, "XY") becomes "hXYello", and removing 3 at index 3 leaves "hXYo".
        int removeAt = offset + data.Length;
        text = text.Insert(offset, data);
        if (count > 0)
        {
            text = text.Remove(removeAt, count);
        }
        // The record is built with the text from before the edit.
        ChangeTracker.Z(document, RecordBuilder.CreateNamed(this, oldText));
        // Boundaries inside (offset, offset + count] move to offset, and boundaries past it shift
        // by data.Length - count. In the example, a start of 4 becomes 1 and a start of 5 becomes
        // 4. A moved boundary equals offset, so it fails the shift condition.
        ChangeTracker.Z(document,
            range => (object)range.StartContainer == this && range.StartOffset > offset && !(range.StartOffset > offset + count),
            range => range.SetStart(this, offset));
        ChangeTracker.Z(document,
            range => (object)range.EndContainer == this && range.EndOffset > offset && !(range.EndOffset > offset + count),
            range => range.SetEnd(this, offset));
        ChangeTracker.Z(document,
            range => (object)range.StartContainer == this && range.StartOffset > offset + count,
            range => range.SetStart(this, range.StartOffset + data.Length - count));
        ChangeTracker.Z(document,
            range => (object)range.EndContainer == this && range.EndOffset > offset + count,
            range => range.SetEnd(this, range.EndOffset + data.Length - count));
    }

    public void AppendChildren(params CompletionOption[] nodes)
    {
        NodeOps.C(this, nodes);
    }

    public void PrependChildren(params CompletionOption[] nodes)
    {
        NodeOps.y(this, nodes);
    }

    public void InsertChildren(params CompletionOption[] nodes)
    {
        NodeOps.U(this, nodes);
    }

    public void Detach()
    {
        NodeOps.Z(this);
    }
}
