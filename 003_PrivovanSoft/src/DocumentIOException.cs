/// <summary>
/// An IOException subtype whose two constructors forward to the base.
/// </summary>
internal sealed class DocumentIOException : System.IO.IOException
{
	public DocumentIOException() : base()
	{
	}
	
	public DocumentIOException(string message) : base(message)
	{
	}
}
