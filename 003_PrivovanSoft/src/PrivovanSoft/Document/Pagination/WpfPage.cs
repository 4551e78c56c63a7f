namespace PrivovanSoft.Document.Pagination
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// WPF rendering result.
    /// </summary>
    internal sealed class WpfPage : FrameworkElement
    {
        #region Fields

        private DrawingVisual _visualContent;

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the child visual object at the specified index.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            // The page holds exactly one visual, as VisualChildrenCount reports.
            if (index == 0)
                return _visualContent;

            throw new System.IndexOutOfRangeException();
        }

        /// <summary>
        /// Gets the count of child visuals.
        /// </summary>
        protected override int VisualChildrenCount => 1;

		/// <summary>
		/// Initializes a new instance of the WpfPage class.
		/// </summary>
		public WpfPage(DrawingVisual drawingVisual)
        {
            _visualContent = drawingVisual;
            // The visual must be registered as a child, or WPF will neither render it nor hit-test
            // it.
            AddVisualChild(_visualContent);
        }

		#endregion
	}
}
