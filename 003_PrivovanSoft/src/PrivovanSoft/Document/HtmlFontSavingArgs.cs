using System.IO;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Event arguments for <see cref="HtmlSaveOptions.FontSaving"/>.
	/// </summary>
	public class HtmlFontSavingArgs
	{

		/// <summary>
		/// Set by the library through SetFontIndex and read back through GetFontIndex; it is not
		/// exposed to handlers.
		/// </summary>
		int fontIndex;
		DocumentCore document;
		Stream fontStream;
		string fontFileName;
		bool keepFontStreamOpen;

		internal HtmlFontSavingArgs(DocumentCore dc, Stream fontStream)
		{
			this.document = dc;
			// Handlers may replace this stream; whatever stream is set when the event returns
			// receives the font data.
			FontStream = fontStream;
			// An empty file name is the default that the documented random-name behaviour applies
			// to.
			FontFileName = string.Empty;
			// The stream is closed after the event unless a handler sets this to true.
			KeepFontStreamOpen = false;
		}

		internal int GetFontIndex() => fontIndex;

		internal void SetFontIndex(int index) { fontIndex = index; }

		/// <summary>
		///  Gets the document instance being saved.
		/// </summary>
		internal DocumentCore Document => document;

		/// <summary>
		/// Gets or sets the output stream into which the font must be saved.
		/// This stream is expected to be empty (no data must be written to it previously).
		/// </summary>
		public Stream FontStream { get => fontStream; set => fontStream = value; }

		/// <summary>
		/// Gets or sets the relative file name which corresponds to the output font stream. <see cref="FontStream"/>.
		/// The font file name is typically handled and assigned by the library user.
		/// In case if the <see cref="FontFileName"/> property is left with the default value, the library
		/// generates a random font file name which corresponds to the output font stream.
		/// The generated file name is used in the @font-face statement.
		/// </summary>
		public string FontFileName { get => fontFileName; set => fontFileName = value; }

		/// <summary>
		/// Gets or sets a value specifying whether the font stream should be kept open after this event is processed, or whether it must be closed.
		/// If the value is <c>false</c>, the library closes the output font stream. Otherwise, it keeps it open.
		/// The default value is <c>false</c>.
		/// </summary>
		public bool KeepFontStreamOpen { get => keepFontStreamOpen; set => keepFontStreamOpen = value; }
	}
}
