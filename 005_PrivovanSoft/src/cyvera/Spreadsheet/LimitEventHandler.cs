namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Defines <see cref="LimitEventArgs"/> delegate.
	/// </summary>
	public delegate void LimitEventHandler(object sender, LimitEventArgs e);
}
