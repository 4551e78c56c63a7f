namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Defines warnings delegate.
	/// </summary>
	public delegate void IoWarningEventHandler(object sender, IoWarningEventArgs e);
}
