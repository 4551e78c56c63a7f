namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Defines current rendering state.
    /// </summary>
    internal sealed class RenderState
    {
        /// <summary>
        /// Rendering options.
        /// </summary>
        public PaginatorOptions Options;

        /// <summary>
        /// Document to render.
        /// </summary>
        public DocumentCore Document;

        /// <summary>
        /// Current rendering page.
        /// </summary>
        public Page Page;

        /// <summary>
        /// Current rendering section.
        /// </summary>
        public Section Section;

		/// <summary>
		/// An in-use instance of the AutoUpdateFields class.
		/// </summary>
		public AutoUpdateFields AutoUpdateFields;

		/// <summary>
		/// Specifies whether rendering is performed in header or footer.
		/// </summary>
		public bool IsHeaderOrFooter;

		/// <summary>
		/// Creates a copy of the current state of the RenderState class.
		/// </summary>
		public RenderState Clone()
        {
            // This is a shallow copy: the options, document, page and section are shared with the
            // original, not copied.
            return (RenderState) MemberwiseClone();
        }
    }
}
