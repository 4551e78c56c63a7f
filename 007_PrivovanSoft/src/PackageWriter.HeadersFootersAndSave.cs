/*
 * Writes the document model into an Open Packaging Conventions package using System.IO.Packaging
 * and LINQ to XML. Both entry points first reset the shared writer state, meaning the collections
 * plus NextIndex and NextOrdinal, so nothing carries over from an earlier document. Save either
 * rewrites the document part of a package that the layout engine holds as bytes, or builds a new
 * package on the output stream from a template; either way it then calls WriteBody and
 * Save(false). FinishWrite does the same for the header and footer part, where WriteItems emits
 * one element per descriptor, and ends with Save(true).
 */
using System;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using System.IO;

internal sealed partial class PackageWriter : IStreamSerializer
{
    private void WriteItems(XElement parent)
    {
        // Clears the pending record and targets documentPart, so writes that depend on currentPart
        // go to this part.
        PendingRecord = null;
        currentPart = documentPart;
        // Each descriptor becomes one wrapper element with a properties child and a content child.
        // The properties child holds its alias, optional label, name and namespace, hidden flag,
        // dependency and dependent lists, description and owner; WriteBlocks fills the content
        // child.
        foreach (ElementDescriptor value in DocumentModel.GetHeaderFooter().Values)
        {
            XElement xElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924946));
            parent.Add(xElement);
            XElement xElement2 = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923143));
            xElement.Add(xElement2);
            XmlAttributeConverter.AppendChildValue(xElement2, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), value.Alias());
            // Only the label child is skipped when empty. The dependency and dependent containers
            // are always added, even when their lists are empty.
            if (!string.IsNullOrEmpty(value.Label()))
            {
                XmlAttributeConverter.AppendChildValue(xElement2, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351909425), value.Label());
            }
            XElement xElement3 = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351909412));
            xElement2.Add(xElement3);
            XmlAttributeConverter.AppendChildValue(xElement3, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), value.Name());
            XmlAttributeConverter.AppendChildValue(xElement3, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923159), value.Namespace());
            XElement xElement4 = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923122));
            xElement2.Add(xElement4);
            // The hidden attribute is written only when true, so its absence means not hidden.
            if (value.IsHidden())
            {
                XmlAttributeConverter.WriteAttribute(xElement4, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012660), true);
            }
            foreach (string item in value.Dependencies())
            {
                XmlAttributeConverter.AppendChildValue(xElement4, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), item);
            }
            XElement xElement5 = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923134));
            xElement2.Add(xElement5);
            foreach (string item2 in value.Dependents())
            {
                XmlAttributeConverter.AppendChildValue(xElement5, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352017757), item2);
            }
            XmlAttributeConverter.AppendChildValue(xElement2, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923109), value.Description());
            // The owner child is skipped for descriptors without an owner.
            if (value.Owner() != null)
            {
                XmlAttributeConverter.AppendChildValue(xElement2, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025733), value.Owner().klb());
            }
            XElement xElement6 = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923189));
            xElement.Add(xElement6);
            // ElementCounter restarts at 0 for each descriptor's content.
            ElementCounter = 0;
            WriteBlocks(xElement6, value.Items(), false);
            // WriteBlocks can leave one element pending. It is written here and cleared so it does
            // not carry over into the next descriptor.
            if (PendingElement != null)
            {
                WriteItemElement(xElement6, PendingElement, PendingDepth);
                PendingElement = null;
            }
        }
    }

    private void FinishWrite(DocumentModel document, Package targetPackage, PackagePart sourcePart, FileHandler handler)
    {
        // Resets the same state as Save so counters start at 1 for this write.
        DocumentModel = document;
        WriteOptions = (ConfigEntry)handler;
        RenderedItems.Clear();
        ObjectMap.Clear();
        FirstPassItems.Clear();
        SecondPassItems.Clear();
        Containers.Clear();
        ContainerQueue.Clear();
        ArgumentCache.Clear();
        UsedNames.Clear();
        NextIndex = 1;
        NextOrdinal = 1;
        package = targetPackage;
        // Finds an existing part by content type, ignoring case. The first match wins, and null
        // means the package has none.
        documentPart = package.GetParts().Where((PackagePart part) => part.ContentType.Equals(EmbeddedStrings.GetString(-1351926275), StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
        if (documentPart != null)
        {
            using Stream stream = documentPart.GetStream(FileMode.Open, FileAccess.ReadWrite);
            XDocument xDocument = XDocument.Load(stream);
            XElement xElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923176));
            xDocument.Root.Add(xElement);
            WriteItems(xElement);
            // Truncates before saving because the stream still holds the old XML. Without this, a
            // shorter new document would leave stale bytes after it.
            stream.SetLength(0L);
            xDocument.Save(stream, SaveOptions.None);
            stream.Flush();
        }
        else
        {
            // With no existing part, a new one is created and linked from sourcePart by a
            // relationship. It is filled from a template whose root's first child receives the
            // items.
            documentPart = package.CreatePart(new Uri(EmbeddedStrings.GetString(-1351935260), UriKind.Relative), EmbeddedStrings.GetString(-1351926275), CompressionOption.Normal);
            sourcePart.CreateRelationship(new Uri(EmbeddedStrings.GetString(-1351940862), UriKind.Relative), TargetMode.Internal, EmbeddedStrings.GetString(-1351927914));
            XDocument xDocument2 = XDocument.Parse(EmbeddedStrings.GetString(-1351940826));
            WriteItems(xDocument2.Root.FirstNode as XElement);
            using Stream stream2 = documentPart.GetStream(FileMode.Create, FileAccess.ReadWrite);
            xDocument2.Save(stream2, SaveOptions.None);
            stream2.Flush();
        }
        // Runs the Save(bool) overload with true once the part is written.
        Save(true);
    }

    public void Save(DocumentModel document, Stream output, FileHandler handler)
    {
        DocumentModel = document;
        WriteOptions = (ConfigEntry)handler;
        RenderedItems.Clear();
        ObjectMap.Clear();
        FirstPassItems.Clear();
        SecondPassItems.Clear();
        Containers.Clear();
        ContainerQueue.Clear();
        ArgumentCache.Clear();
        UsedNames.Clear();
        NextIndex = 1;
        NextOrdinal = 1;
        // When the layout engine holds package bytes in u, they are copied into a MemoryStream and
        // edited as an existing package instead of a new one being built.
        if (document.GetLayoutEngine().u != null)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                memoryStream.Write(document.GetLayoutEngine().u, 0, document.GetLayoutEngine().u.Length);
                using (package = Package.Open(memoryStream, FileMode.Open, FileAccess.ReadWrite))
                {
                    documentPart = package.GetParts().Where((PackagePart part) => part.ContentType.Equals(EmbeddedStrings.GetString(-1351926752), StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                    if (documentPart == null)
                    {
                        // A package without a part of the expected content type cannot be written,
                        // so an IOException is thrown.
                        throw new IOException();
                    }
                    using (Stream stream = documentPart.GetStream(FileMode.Open, FileAccess.ReadWrite))
                    {
                        XDocument xDocument = XDocument.Load(stream);
                        XmlAttributeConverter.WriteAttribute(xDocument.Root, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
                        XElement xElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352030672));
                        xDocument.Root.Add(xElement);
                        WriteBody(xElement);
                        stream.SetLength(0L);
                        xDocument.Save(stream, SaveOptions.None);
                        stream.Flush();
                    }
                    Save(false);
                }
                // Copied to output only after the package's using block ends, because disposing
                // the package is what writes its changes into memoryStream.
                memoryStream.WriteTo(output);
                return;
            }
        }
        // Otherwise a fresh package is created directly on output.
        using (package = Package.Open(output, FileMode.Create, FileAccess.ReadWrite))
        {
            // This part is created first and deleted again before the package closes, so it does
            // not appear in the saved output.
            Uri uri = new Uri(EmbeddedStrings.GetString(-1351940246), UriKind.Relative);
            package.CreatePart(uri, EmbeddedStrings.GetString(-1352089584), CompressionOption.Normal);
            documentPart = package.CreatePart(new Uri(EmbeddedStrings.GetString(-1351940198), UriKind.Relative), EmbeddedStrings.GetString(-1351926752), CompressionOption.Normal);
            package.CreateRelationship(documentPart.Uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351913872));
            XDocument xDocument2 = XDocument.Parse(EmbeddedStrings.GetString(-1351940221));
            // The template's first node is the root element, and its first child node receives the
            // body.
            XElement xElement2 = xDocument2.FirstNode as XElement;
            XmlAttributeConverter.WriteAttribute(xElement2, XmlNamespaces.ArchiveNamespace, EmbeddedStrings.GetString(-1352008713), EmbeddedStrings.GetString(-1351926162));
            XElement xElement3 = xElement2.FirstNode as XElement;
            WriteBody(xElement3);
            using (Stream stream2 = documentPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                xDocument2.Save(stream2, SaveOptions.None);
                stream2.Flush();
            }
            // Save(false) runs while the temporary part still exists, before it is deleted.
            Save(false);
            package.DeletePart(uri);
        }
    }
}
