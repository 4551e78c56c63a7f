namespace cyvera {
	// line position in page allow as to distinguish begin of table with header and following lines
	public enum eFirsLineInPage {
		/// <summary>
		/// First is 0, so an unset position counts as the first line.
		/// </summary>
		First,
		Secondary,
		Last
	}
}
