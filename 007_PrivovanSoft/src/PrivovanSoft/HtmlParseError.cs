namespace PrivovanSoft
{
	/// <summary>
	/// Corresponds to a HTML parsing error.
	/// </summary>
	internal class HtmlParseError
	{
		private HtmlParseErrorCode _code;
		private int _line;
		private int _linePosition;
		private string _reason;
		private string _sourceText;
		private int _streamPosition;

		/// <summary>
		/// Arguments are stored as given with no range checks. The order is line, linePosition,
		/// streamPosition, then sourceText and reason, so two adjacent ints are easy to swap.
		/// </summary>
		internal HtmlParseError(HtmlParseErrorCode code, int line, int linePosition, int streamPosition, string sourceText, string reason)
		{
			_code = code;
			_line = line;
			_linePosition = linePosition;
			_streamPosition = streamPosition;
			_sourceText = sourceText;
			_reason = reason;
		}

		/// <summary>
		/// Gets the error code.
		/// </summary>
		public HtmlParseErrorCode Code
		{
			get { return _code; }
		}

		/// <summary>
		/// Gets the document line number where the error occured.
		/// </summary>
		public int Line
		{
			get { return _line; }
		}

		/// <summary>
		/// Gets the document line position where the error occured.
		/// </summary>
		public int LinePosition
		{
			get { return _linePosition; }
		}

		/// <summary>
		/// Gets the reason of the error.
		/// </summary>
		public string Reason
		{
			get { return _reason; }
		}

		/// <summary>
		/// Gets the document source text.
		/// </summary>
		public string SourceText
		{
			get { return _sourceText; }
		}

		/// <summary>
		/// Gets the document stream position where the error occured.
		/// </summary>
		public int StreamPosition
		{
			get { return _streamPosition; }
		}
	}
}
