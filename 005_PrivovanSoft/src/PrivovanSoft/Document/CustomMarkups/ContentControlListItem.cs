namespace PrivovanSoft.Document.CustomMarkups
{
    /// <summary>
    /// An item of a combo box or drop-down list content control: the text shown and the value
    /// stored (and matched against a mapped XML value).
    /// </summary>
    internal sealed class ContentControlListItem
    {
        public ContentControlListItem(string displayText, string value)
        {
            this.DisplayText = displayText;
            this.Value = value;
        }

        public string DisplayText { get; set; }

        /// <summary>
        /// The text shown; another name of DisplayText.
        /// </summary>
        public string DisplayName
        {
            get { return this.DisplayText; }
        }

        public string Value { get; set; }
    }
}
