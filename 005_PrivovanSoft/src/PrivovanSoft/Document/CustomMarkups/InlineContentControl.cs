using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PrivovanSoft.Document.CustomMarkups
{
    /// <summary>
    /// A content control inside a paragraph: the inline counterpart of BlockContentControl, whose
    /// text it shows the same way (mapped XML value, placeholder, check box symbol, chosen list
    /// item or date).
    /// </summary>
    internal sealed class InlineContentControl : Inline, IContentElement
    {
        private readonly InlineCollection inlines;
        private ContentControlType contentControlType;
        private ContentControlProperties controlProperties;

        public InlineContentControl(DocumentCore doc, ContentControlType type) : base(doc)
        {
            this.inlines = new InlineCollection(this);
            this.contentControlType = type;
            this.controlProperties = new ContentControlProperties(this);
        }

        public override ElementType ElementType => ElementType.InlineContentControl;

        public InlineCollection Inlines => this.inlines;

        public ContentControlType ContentControlType
        {
            get => this.contentControlType;
            internal set => this.contentControlType = value;
        }

        public ContentControlProperties Properties => this.controlProperties;

        IEnumerable<ElementCollection> IContentElement.Content => new ElementCollection[] { this.inlines };

        internal override CharacterFormat GetCharacterFormat()
        {
            return this.controlProperties.CharacterFormat;
        }

        protected override Element CloneElement(bool contentOnly)
        {
            InlineContentControl ctrl = new InlineContentControl(this.Document, this.ContentControlType);
            ctrl.controlProperties = this.Properties.Clone(ctrl);
            if (contentOnly)
            {
                foreach (Inline inline in this.Inlines)
                    ctrl.Inlines.Add(inline.Clone(true));
            }
            return ctrl;
        }

        internal override Element Export(ImportSession session, bool exportFlagAsNew)
        {
            InlineContentControl ctrl = new InlineContentControl(session.DestinationDocument, this.ContentControlType);
            ctrl.controlProperties = this.Properties.Export(ctrl, session);
            if (exportFlagAsNew)
            {
                foreach (Inline inline in this.Inlines)
                    ctrl.Inlines.Add((Inline)inline.Export(session, true));
            }
            return ctrl;
        }

        /// <summary>
        /// Replaces the content with what the control shows now; as BlockContentControl.UpdateContent.
        /// </summary>
        public void UpdateContent()
        {
            var properties = this.Properties;
            string value = properties.XmlMapping?.Evaluate();
            CharacterFormat charFormat = properties.CharacterFormat;
            CultureInfo culture = properties.DateLocale ?? CultureInfo.CurrentCulture;
            switch (this.ContentControlType)
            {
                case ContentControlType.PlainText:
                case ContentControlType.RichText:
                    if (string.IsNullOrEmpty(value) && properties.IsShowingPlaceholderText && this.Inlines.Count == 0)
                    {
                        value = properties.PlaceholderText;
                        charFormat = charFormat.Clone();
                        charFormat.FontColor = new Color(128, 128, 128);
                    }
                    if (string.IsNullOrEmpty(value))
                        return;
                    if (this.ContentControlType == ContentControlType.PlainText)
                    {
                        value = value.Replace('\t', ' ');
                        if (!properties.Multiline)
                            value = value.Replace("\r", string.Empty);
                    }
                    break;
                case ContentControlType.CheckBox:
                    bool? mapped = string.IsNullOrEmpty(value) ? null : DocX.DocXProperty.ST_NullableBool_R(value);
                    if (mapped.HasValue)
                        properties.Checked = mapped.Value;
                    CheckBoxSymbol symbol = properties.Checked ? properties.CheckedSymbol : properties.UncheckedSymbol;
                    charFormat = charFormat.Clone();
                    if (!string.IsNullOrEmpty(symbol.FontName))
                        charFormat.FontName = symbol.FontName;
                    value = symbol.Character.ToString();
                    break;
                case ContentControlType.ComboBox:
                case ContentControlType.DropDownList:
                    var item = string.IsNullOrEmpty(value) ? properties.SelectedListItem : properties.ListItems.FirstOrDefault(i => i.Value == value);
                    if (item == null)
                        return;
                    properties.SelectedListItem = item;
                    value = item.DisplayName.Replace("\r", string.Empty);
                    break;
                case ContentControlType.Date:
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (properties.DateStorageFormat != DateStorageFormat.Text)
                        {
                            DateTime date;
                            if (!DateTime.TryParse(value, culture, DateTimeStyles.None, out date))
                                return;
                            properties.Date = date;
                            value = null;
                        }
                    }
                    if (value == null)
                    {
                        try
                        {
                            value = string.IsNullOrEmpty(properties.DateDisplayFormat) ? properties.Date.ToString(culture) : properties.Date.ToString(properties.DateDisplayFormat, culture);
                        }
                        catch (FormatException)
                        {
                            return;
                        }
                    }
                    break;
                default:
                    return;
            }
            this.Inlines.Content.Replace(value, charFormat, new TxtLoadOptions { AllowLineBreaks = true });
        }
    }
}
