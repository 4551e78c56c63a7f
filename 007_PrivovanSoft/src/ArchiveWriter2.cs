/*
 * Opens a stream as a Document4 and builds a DocumentModel from it, with the build settings copied
 * one by one from the options. Each serializer setting takes the value of one GridSettings
 * accessor. An EncodingMode is mapped to the matching StorageMode. Progress callbacks are sent
 * back to the options object.
 */
using System.IO;

internal sealed class ArchiveWriter2 : ParserBase
{
	public ArchiveWriter2()
	{
	}

	/// <summary>
	/// options must be a GridSettings; otherwise every `as` cast gives null and the first accessor
	/// call throws NullReferenceException. The reader is disposed by the using block only after
	/// CreateDocument returns, so the document is built while the stream is still open.
	/// </summary>
	public DocumentModel Read(Stream stream, CodecProviderBase options)
	{
		Document4.IsCompatibleWith(DocumentModel.GetCurrentFile());
		Stream baseStream = stream;
		// The notifier carries the options' Title into LoadFromStream.
		ChangeNotifier notifier = new ChangeNotifier();
		notifier.SetText((options as GridSettings).Title());
		using (Document4 reader = Document4.LoadFromStream(baseStream, notifier))
		{
			SerializerSettings settings = new SerializerSettings();
			settings.SetValidateOnWrite((options as GridSettings).Sortable());
			settings.SetIndented((options as GridSettings).ShowHeader());
			settings.SetFlushOnClose((options as GridSettings).Locked());
			settings.SetUseCompression((options as GridSettings).Enabled());
			settings.SetEmitDefaults((options as GridSettings).Wrap());
			settings.SetSortKeys((options as GridSettings).ShowFooter());
			settings.SetAllowNull((options as GridSettings).Scrollable());
			settings.SetIncludeHeader((options as GridSettings).Resizable());
			settings.SetBlockSize((options as GridSettings).Rows());
			settings.SetStartIndex((options as GridSettings).Spacing());
			settings.SetStrictMode((options as GridSettings).Selectable());
			settings.SetOffsets((options as GridSettings).ColumnWidths());
			settings.SetWriteBom((options as GridSettings).ShowBorders());
			settings.SetPreserveReferences((options as GridSettings).ShowGrid());
			// Only Default, Compact and Full are mapped; any other EncodingMode leaves
			// SetStorageMode uncalled, so the settings keep whatever storage mode they were built
			// with.
			switch ((options as GridSettings).CreatePkHandler())
			{
			case EncodingMode.Default:
				settings.SetStorageMode(StorageMode.Default);
				break;
			case EncodingMode.Compact:
				settings.SetStorageMode(StorageMode.Compact);
				break;
			case EncodingMode.Full:
				settings.SetStorageMode(StorageMode.Full);
				break;
			}
			// Each (current, total) progress report from the build is forwarded unchanged to
			// RaiseResize on the options.
			settings.AddChanged((int current, int total) =>
			{
				(options as GridSettings).RaiseResize(current, total);
			});
			return PageLayoutBuilder.CreateDocument(reader, settings);
		}
	}
}
