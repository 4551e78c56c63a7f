/*
 * Archive writer built on a System.IO.Packaging Package that either reads an existing stream or
 * creates a new one. Part content types are recorded in customProperties by name: from every part
 * when reading, and from each created part when writing. Finish closes the package.
 */
using System;
using System.IO.Packaging;

internal sealed class PackageStorage : ArchiveWriter
{
    private Package package;
    public PackageStorage(System.IO.Stream stream, System.IO.FileAccess access)
    {
        if (access == System.IO.FileAccess.Read)
        {
            package = Package.Open(stream, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            ReadPartTypes();
        }
        else if (access == System.IO.FileAccess.Write)
        {
            package = Package.Open(stream, System.IO.FileMode.Create);
            // A part is created and deleted at once, so the new package keeps no part from this
            // step.
            var placeholder = new Uri(EmbeddedStrings.GetString(-1352001995), UriKind.Relative);
            package.CreatePart(placeholder, EmbeddedStrings.GetString(-1352089584));
            package.DeletePart(placeholder);
        }
        else
        {
            // ReadWrite, and any other access value, is rejected.
            throw new NotSupportedException();
        }
    }
    private void ReadPartTypes()
    {
        foreach (var part in package.GetParts())
        {
            customProperties[part.Uri.OriginalString] = part.ContentType;
        }
    }
    public override System.IO.Stream OpenStream(String name)
    {
        var uri = new Uri(name, UriKind.Relative);
        // Package.GetPart throws if no part has that name.
        return package.GetPart(uri).GetStream();
    }
    protected override System.IO.Stream OpenNamedStream(String name, String contentType)
    {
        var uri = new Uri(name, UriKind.Relative);
        // Parts are stored uncompressed, and CreatePart throws if the name is already in use.
        var part = package.CreatePart(uri, contentType, CompressionOption.NotCompressed);
        customProperties[name] = contentType;
        return part.GetStream();
    }
    protected override void Finish()
    {
        package.Close();
    }
}
