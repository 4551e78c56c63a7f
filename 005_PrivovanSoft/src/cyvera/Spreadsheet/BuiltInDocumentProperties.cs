namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// A list of a built-in document properties
	/// </summary>
	public enum BuiltInDocumentProperties
	{
		/// <summary>
		/// Gets document title.
		/// </summary>
		Title = 0,

		/// <summary>
		/// Gets document author.
		/// </summary>
		Author,

		/// <summary>
		/// Gets document subject.
		/// </summary>
		Subject,

		/// <summary>
		/// Gets document comments.
		/// </summary>
		Comments,

		/// <summary>
		/// Gets document category.
		/// </summary>
		Category,

		/// <summary>
		/// Gets document status.
		/// </summary>
		Status,

		/// <summary>
		/// Gets document keywords.
		/// </summary>
		Keywords,

		/// <summary>
		/// Gets document "last saved by" list.
		/// </summary>
		LastSavedBy,

		/// <summary>
		/// Gets document manager list.
		/// </summary>
		Manager,

		/// <summary>
		/// Gets document company name.
		/// </summary>
		Company,

		/// <summary>
		/// Gets document hyperlink based.
		/// </summary>
		HyperlinkBase
	}
}
