/*
 * Holds state for one resource of a DocumentModel: a name, a stream and an enabled flag. It starts
 * with an empty name, no stream and disabled, and the owner is fixed at construction.
 */
using System.IO;

internal sealed class ResourceState
{
    private DocumentModel owner;

    private string name;

    private Stream stream;

    private bool enabled;

    internal ResourceState(DocumentModel document)
    {
        owner = document;
        SetName(string.Empty);
        SetStream((Stream)null);
        SetEnabled(false);
    }

    internal DocumentModel GetOwner()
    {
        return owner;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public Stream GetStream()
    {
        return stream;
    }

    public void SetStream(Stream value)
    {
        stream = value;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }
}
