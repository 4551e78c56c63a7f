/*
 * Opens a PDF from a stream and converts it into a DocumentCore. The password is read from the
 * options into reader settings, and then a DocumentModel is opened with them. Each PdfLoadOptions
 * value is copied into a PdfImportSettings object, and the conversion mode is mapped onto
 * PdfConversionKind. Finally PageConverter builds the result while the model is still open.
 */
using System.IO;

internal sealed class PdfDocumentLoader : DocumentLoaderBase {
	public PdfDocumentLoader() { }

    public PrivovanSoft.Document.DocumentCore LoadDocument(System.IO.Stream stream, PrivovanSoft.Document.LoadOptions options)
    {
        // Called before any parsing, with DocumentCore.Serial as its argument.
        DocumentModel.ier(PrivovanSoft.Document.DocumentCore.Serial);
        System.IO.Stream input = stream;
        ReaderSettings readerSettings = new ReaderSettings();
        // The options argument is cast to PdfLoadOptions here and on every later line, so any
        // other LoadOptions type throws InvalidCastException.
        readerSettings.Z(((PrivovanSoft.Document.PdfLoadOptions)options).Password);
        // The using block disposes the model once conversion returns or throws, so PageConverter
        // has to finish reading it before this method exits.
        using (DocumentModel model = DocumentModel.Z(input, readerSettings))
        {
            PdfImportSettings settings = new PdfImportSettings();
            settings.M(((PrivovanSoft.Document.PdfLoadOptions)options).PreserveGraphics);
            settings.C(((PrivovanSoft.Document.PdfLoadOptions)options).ShapeGrouping);
            settings.m(((PrivovanSoft.Document.PdfLoadOptions)options).AllowGraphicHyperlinks);
            settings.D(((PrivovanSoft.Document.PdfLoadOptions)options).RasterizeVectorGraphics);
            settings.U(((PrivovanSoft.Document.PdfLoadOptions)options).DetectTables);
            settings.y(((PrivovanSoft.Document.PdfLoadOptions)options).KeepCharScaleAndSpacing);
            settings.e(((PrivovanSoft.Document.PdfLoadOptions)options).PreserveEmbeddedFonts);
            settings.b(((PrivovanSoft.Document.PdfLoadOptions)options).OptimizeImages);
            settings.u(((PrivovanSoft.Document.PdfLoadOptions)options).PageCount);
            settings.Z(((PrivovanSoft.Document.PdfLoadOptions)options).PageIndex);
            settings.t(((PrivovanSoft.Document.PdfLoadOptions)options).PreserveImages);
            settings.Z(((PrivovanSoft.Document.PdfLoadOptions)options).SelectedPages);
            settings.u(((PrivovanSoft.Document.PdfLoadOptions)options).ShapeAnchoring);
            settings.Z(((PrivovanSoft.Document.PdfLoadOptions)options).ShowInvisibleText);
            // A ConversionMode value outside these three cases leaves whatever kind the settings
            // already had.
            switch (((PrivovanSoft.Document.PdfLoadOptions)options).ConversionMode)
            {
                case PrivovanSoft.Document.PdfConversionMode.Flowing:
                    settings.Z(PdfConversionKind.Flowing);
                    break;
                case PrivovanSoft.Document.PdfConversionMode.Continuous:
                    settings.Z(PdfConversionKind.Continuous);
                    break;
                case PrivovanSoft.Document.PdfConversionMode.Exact:
                    settings.Z(PdfConversionKind.Exact);
                    break;
            }
            // Forwards each (first, count) report from the conversion back to the options object
            // through its Z method.
            settings.Z(delegate (int first, int count)
            {
                ((PrivovanSoft.Document.PdfLoadOptions)options).Z(first, count);
            });
            // Conversion runs inside the using block, because the model is disposed as soon as
            // this return completes.
            return PageConverter.ConvertToDocument(model, settings);
        }
    }
}
