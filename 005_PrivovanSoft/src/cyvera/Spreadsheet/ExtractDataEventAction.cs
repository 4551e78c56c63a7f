namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Event actions which can be set inside the <see cref="worksheet.ExtractData"/> event handler.
	/// </summary>
	public enum ExtractDataEventAction
	{
		/// <summary>
		/// Default. Indicates to produce an exception with the specified exception type/message.
		/// </summary>
		ThrowException = 0, 
		
		/// <summary>
		/// Continue reading the data.
		/// Usually it is used with <see cref="ExtractDataErrorEventArgs"/>.
		/// </summary>
		Continue,
	
		/// <summary>
		/// Stop reading the data (all the data previously read will be returned to the user).
		/// </summary>
		StopReading,

		/// <summary>
		/// Skip the row and continue reading the data.
		/// Only the row in which the error occurs will be skipped.
		/// </summary>
		SkipRow,
	}
}
