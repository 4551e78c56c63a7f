/*
 * Converts a binary Word document into a DocumentCore. The stream is read as structured storage,
 * translated by b2xtranslator into an in-memory WordprocessingML package, and that package is
 * closed into a byte array. The array is then loaded again as a docx with the default docx load
 * options.
 */
using System.IO;
using b2xtranslator.DocFileFormat;
using b2xtranslator.OpenXmlLib;
using b2xtranslator.OpenXmlLib.WordprocessingML;
using b2xtranslator.StructuredStorage.Reader;
using b2xtranslator.WordprocessingMLMapping;
using PrivovanSoft.Document;

internal sealed class DocToDocxConverter : DocumentLoaderBase
{
    public DocToDocxConverter()
    {
    }

    public DocumentCore ConvertToDocument(Stream stream, LoadOptions options)
    {
        var wordDocument = new WordDocument(new StructuredStorageReader(stream), 0);
        DocumentCore result;
        using (var wordprocessingDocument = WordprocessingDocument.Create(StringTable.Get(-1806852358), OpenXmlPackage.DocumentType.Document))
        {
            Converter.Convert(wordDocument, wordprocessingDocument);
            // Closing the package without saving yields its bytes in memory, so no file is written
            // before DocumentCore loads them.
            var memoryStream = new MemoryStream(wordprocessingDocument.CloseWithoutSavingFile());
            try
            {
                result = DocumentCore.Load(memoryStream, LoadOptions.DocxDefault);
            }
            finally
            {
                if (memoryStream != null)
                    memoryStream.Dispose();
            }
        }

        return result;
    }
}
