namespace cyvera {
	/*
	 * represents the type of a PDF object
	 * 
	 */
	public enum ObjectType {
		/// <summary>
		/// Only Custom is pinned to 0. The rest count up by position, so reordering changes their
		/// values.
		/// </summary>
		Custom = 0,
		Catalog,
		Info,
		Pages,
		Page,
		Font,
		Color,
		Stream,
		Resources,
		FontDescriptor,
		FontFile,
		Image
	}
}
