using System;
using System.Runtime.Serialization;
using cyvera.OpenXml;

namespace cyvera.Spreadsheet
{
	/// <summary>
	/// Represents a Spreadsheet exception. 
	/// </summary>
	[Serializable]
	public class SpreadsheetException : Exception 
	{
		/// <summary> 
		/// Constructs a new instance of a SpreadsheetException. 
		/// </summary>
		public SpreadsheetException() : base()
		{ }

		/// <summary> 
		/// Constructs a new instance of a SpreadsheetException. The parameter specifies a description of the exception. 
		/// </summary>
		/// <param name="msg">A message describing the exception.</param>
		public SpreadsheetException(string msg) : base(msg)
		{}

		/// <summary> 
		/// Constructs a new instance of a SpreadsheetException. The parameter specifies a description of the exception and the inner exception,
		/// </summary>
		/// <param name="msg">A message describing the exception.</param>
		/// <param name="inner">An inner exception.</param>
		public SpreadsheetException(string msg, Exception inner) : base(msg, inner)
		{}

		/// <summary> 
		/// Constructs a serialized instance of a SpreadsheetException.
		/// </summary>
		/// <param name="info">SerializationInfo with data.</param>
		/// <param name="context">Streaming contex.</param>
		protected SpreadsheetException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
