using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PrivovanSoft.Document.CustomMarkups
{
    /// <summary>
    /// Settings of a content control (BlockContentControl, InlineContentControl): the format and
    /// placeholder of its text, its XML binding, and the state of check box, list and date
    /// controls.
    /// </summary>
    internal sealed class ContentControlProperties
    {
        private readonly Element owner;

        public ContentControlProperties(Element owner)
        {
            this.owner = owner;
            this.CharacterFormat = new CharacterFormat();
            this.ListItems = new List<ContentControlListItem>();
            this.CheckedSymbol = new CheckBoxSymbol { Character = '\u2612', FontName = "MS Gothic" };
            this.UncheckedSymbol = new CheckBoxSymbol { Character = '\u2610', FontName = "MS Gothic" };
            this.NumberOfLines = 1;
            this.Date = DateTime.Now;
            this.DateStorageFormat = DateStorageFormat.DateTime;
        }

        public CharacterFormat CharacterFormat { get; set; }

        public XmlMapping XmlMapping { get; set; }

        public string PlaceholderText { get; set; }

        /// <summary>
        /// Whether the control shows its placeholder text while it is empty.
        /// </summary>
        public bool IsShowingPlaceholderText { get; set; }

        /// <summary>
        /// Whether a plain text control keeps line breaks.
        /// </summary>
        public bool Multiline { get; set; }

        public int NumberOfLines { get; set; }

        public bool Checked { get; set; }

        public CheckBoxSymbol CheckedSymbol { get; set; }

        public CheckBoxSymbol UncheckedSymbol { get; set; }

        public List<ContentControlListItem> ListItems { get; private set; }

        public ContentControlListItem SelectedListItem { get; set; }

        public DateTime Date { get; set; }

        public string DateDisplayFormat { get; set; }

        /// <summary>
        /// Culture the date is shown and read in; null means the current culture.
        /// </summary>
        public CultureInfo DateLocale { get; set; }

        public DateStorageFormat DateStorageFormat { get; set; }

        /// <summary>
        /// A copy for the copy of the control, owner.
        /// </summary>
        internal ContentControlProperties Clone(Element owner)
        {
            return this.CopyTo(owner, this.CharacterFormat.Clone());
        }

        /// <summary>
        /// A copy for the control imported into another document.
        /// </summary>
        internal ContentControlProperties Export(Element owner, ImportSession session)
        {
            return this.CopyTo(owner, (CharacterFormat)this.CharacterFormat.Export(session));
        }

        private ContentControlProperties CopyTo(Element owner, CharacterFormat characterFormat)
        {
            ContentControlProperties result = new ContentControlProperties(owner)
            {
                CharacterFormat = characterFormat,
                XmlMapping = this.XmlMapping?.Clone(),
                PlaceholderText = this.PlaceholderText,
                IsShowingPlaceholderText = this.IsShowingPlaceholderText,
                Multiline = this.Multiline,
                NumberOfLines = this.NumberOfLines,
                Checked = this.Checked,
                CheckedSymbol = this.CheckedSymbol,
                UncheckedSymbol = this.UncheckedSymbol,
                Date = this.Date,
                DateDisplayFormat = this.DateDisplayFormat,
                DateLocale = this.DateLocale,
                DateStorageFormat = this.DateStorageFormat
            };
            result.ListItems.AddRange(this.ListItems.Select(i => new ContentControlListItem(i.DisplayText, i.Value)));
            int selected = this.SelectedListItem == null ? -1 : this.ListItems.IndexOf(this.SelectedListItem);
            result.SelectedListItem = selected < 0 ? null : result.ListItems[selected];
            return result;
        }
    }
}
