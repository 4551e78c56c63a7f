using System.IO;

/// <summary>
/// Export copies the caller's options into a content writer over the given stream and into a
/// WriterSettings object, then passes both to DocumentBuilder.Z and returns its result. Each option
/// is read through a fresh cast of the options to kc. The writer is disposed when the builder
/// returns or throws. Progress from the builder is routed back through ExportState to the same
/// options object.
/// </summary>
internal sealed class DocumentExporter : Exporter
{
    public DocumentExporter()
    {
    }

    public Document2 Export(Stream stream, ExportOptions options)
    {
        DocumentExporter.ExportState state = new DocumentExporter.ExportState();
        state.options = options;
        ContentWriter.lkp(Document2.jjc());
        Stream source = stream;
        ExportSettings settings = new ExportSettings();
        // If options is null or not a kc, the as-cast gives null and this call throws
        // NullReferenceException.
        settings.Z(((object)state.options as kc).nae());

        using (ContentWriter writer = ContentWriter.Z(source, settings))
        {
            WriterSettings writerSettings = new WriterSettings();
            writerSettings.M(((object)state.options as kc).M());
            writerSettings.C(((object)state.options as kc).C());
            writerSettings.m(((object)state.options as kc).m());
            writerSettings.D(((object)state.options as kc).D());
            writerSettings.U(((object)state.options as kc).U());
            writerSettings.y(((object)state.options as kc).y());
            writerSettings.e(((object)state.options as kc).e());
            writerSettings.b(((object)state.options as kc).b());
            writerSettings.u(((object)state.options as kc).u());
            writerSettings.Z(((object)state.options as kc).naf());
            writerSettings.t(((object)state.options as kc).t());
            writerSettings.Z(((object)state.options as kc).nag());
            writerSettings.u(((object)state.options as kc).nak());
            writerSettings.Z(((object)state.options as kc).nah());

            // A mode other than these three leaves the compression level unset here.
            switch (((object)state.options as kc).Z())
            {
            case CompressionMode2.Optimal:
                writerSettings.Z(CompressionLevel.Optimal);
                break;

            case CompressionMode2.Fastest:
                writerSettings.Z(CompressionLevel.Fastest);
                break;

            case CompressionMode2.NoCompression:
                writerSettings.Z(CompressionLevel.NoCompression);
                break;
            }

            // The callback is bound to this call's state, so progress is reported to the options
            // passed to this Export call.
            writerSettings.Z(new WriterSettings.bep(state.OnProgress));
            return DocumentBuilder.Z(writer, writerSettings);
        }
    }

    private sealed class ExportState
    {
        public ExportOptions options;

        public ExportState()
        {
        }

        /// <summary>
        /// Passes current and total to the options object unchanged.
        /// </summary>
        internal void OnProgress(int current, int total)
        {
            ((object)options as kc).Z(current, total);
        }
    }
}
