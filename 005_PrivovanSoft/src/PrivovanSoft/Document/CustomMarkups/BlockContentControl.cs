/*
 * Block-level content control whose child blocks are regenerated from its properties and an
 * optional XML mapping. Constructors create the block collection, set the type, then attach a
 * fresh ContentControlProperties bound to this control. Cloning and export later replace that
 * object with a copy bound to the new control. UpdateContent reads the mapped value once, then,
 * depending on the control type, rewrites the whole content with text, a checkbox symbol, a list
 * item name or a date, or leaves it unchanged. The blocks are exposed as the single content
 * collection, which is how range iteration enters the control.
 */
namespace PrivovanSoft.Document.CustomMarkups
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    internal sealed partial class BlockContentControl : Block, IContentElement
    {
        private ContentControlType contentControlType;
        private ContentControlProperties controlProperties;
        private BlockCollection content;

        public BlockContentControl(DocumentCore doc, ContentControlType type) : base(doc)
        {
            this.content = new BlockCollection(this);
            ContentControlType = type;
            Internal_SetControlProperties(new ContentControlProperties(this));
        }

        /// <summary>
        /// Blocks are appended in the given order after the chained constructor has set up the
        /// empty collection and the properties.
        /// </summary>
        public BlockContentControl(DocumentCore doc, ContentControlType type, params Block[] blocks) : this(doc, type)
        {
            foreach (var block in blocks)
                Blocks.Add(block);
        }

        public BlockContentControl(DocumentCore doc, ContentControlType type, IEnumerable<Block> blocks) : this(doc, type)
        {
            foreach (var block in blocks)
                Blocks.Add(block);

        }

        public override ElementType ElementType => 
            ElementType.BlockContentControl;

        public BlockCollection Blocks =>
            this.content;

        public ContentControlType ContentControlType
        {
            get => 
                this.contentControlType;
            internal set
            {
                this.contentControlType = value;
            }
        }

        public ContentControlProperties Properties =>
            this.controlProperties;

        /// <summary>
        /// Swaps in a properties object after construction; cloning and export use it so that the
        /// copy owns properties bound to it rather than the fresh ones made by the constructor.
        /// </summary>
        private void Internal_SetControlProperties(ContentControlProperties props)
        {
            this.controlProperties = props;
        }

        /// <summary>
        /// A single collection, so ContentRangeIterator.NextAll treats this control like any
        /// one-collection element.
        /// </summary>
        IEnumerable<ElementCollection> IContentElement.Content =>
            new ElementCollection[] { this.Blocks };

        protected override Element CloneElement(bool contentOnly)
        {
            BlockContentControl ctrl = new BlockContentControl(this.Document, this.ContentControlType);
            ctrl.Internal_SetControlProperties(this.Properties.Clone(ctrl));

            // Child blocks are copied only when contentOnly is true; otherwise the clone has the
            // same type and properties but no blocks.
            if (contentOnly)
            {
                foreach (var block in this.Blocks)
                    ctrl.Blocks.Add(block.Clone(true));
            }

            return ctrl;
        }


        public BlockContentControl Clone(bool contentOnly) =>
            (BlockContentControl)CloneElement(contentOnly);

        public void UpdateContent()
        {
            // Null when no XML mapping is set, which every branch below treats like an empty
            // mapped value.
            var xmlMappingValue = Properties.XmlMapping?.Evaluate();

            switch (this.ContentControlType)
            {
                case ContentControlType.PlainText:
                    {
                        CharacterFormat charFormat = this.Properties.CharacterFormat;
                        // Placeholder text is shown only when there is no mapped value, the
                        // placeholder flag is on and the control has no blocks. It is drawn grey
                        // on a cloned format, so the control's own character format stays
                        // unchanged.
                        if (string.IsNullOrEmpty(xmlMappingValue) && Properties.IsShowingPlaceholderText && this.Blocks.Count == 0)
                        {
                            xmlMappingValue = Properties.PlaceholderText;
                            charFormat = charFormat.Clone();
                            charFormat.FontColor = new Color(128, 128, 128);
                        }
                        // With nothing to show, the existing blocks are kept as they are.
                        if (string.IsNullOrEmpty(xmlMappingValue))
                            return;
                        // Tabs become spaces, and for single-line controls the translated
                        // line-break string is also removed before the whole content is replaced.
                        xmlMappingValue = xmlMappingValue.Replace('\t', ' ');
                        if (!this.Properties.Multiline)
                            xmlMappingValue = xmlMappingValue.Replace(t.Translate("\r"), string.Empty);


                        this.Blocks.Content.Replace(xmlMappingValue, charFormat, new TxtLoadOptions { AllowLineBreaks = true });
                        return;
                    }
                case PrivovanSoft.Document.CustomMarkups.ContentControlType.RichText:
                    {
                        CharacterFormat charFormat = this.Properties.CharacterFormat;
                        if (string.IsNullOrEmpty(xmlMappingValue) && Properties.IsShowingPlaceholderText && this.Blocks.Count == 0)
                        {
                            xmlMappingValue = Properties.PlaceholderText;
                            charFormat = charFormat.Clone();
                            charFormat.FontColor = new Color(128, 128, 128);
                        }
                        if (string.IsNullOrEmpty(xmlMappingValue))
                            return;
                        this.Blocks.Content.Replace(xmlMappingValue, charFormat, new TxtLoadOptions { AllowLineBreaks = true });
                        return;
                    }

                case ContentControlType.CheckBox:
                    {
                        bool isChecked;
                        if (string.IsNullOrEmpty(xmlMappingValue))
                            isChecked = Properties.Checked;
                        else
                        {
                            // A value that does not parse as a boolean falls back to the stored
                            // state; a parsed value is written back, so Properties.Checked follows
                            // the mapping.
                            isChecked = DocX.DocXProperty.ST_NullableBool_R(xmlMappingValue) ?? Properties.Checked;
                            Properties.Checked = isChecked;
                        }
                        var symbol = isChecked ? Properties.CheckedSymbol : Properties.UncheckedSymbol;
                        CharacterFormat cf = Properties.CharacterFormat.Clone();
                        // The symbol's font replaces the control's font only when one is set, and
                        // the content becomes that single character.
                        if (!string.IsNullOrEmpty(symbol.FontName))
                            cf.FontName = symbol.FontName;
                        this.Blocks.Content.Replace(symbol.Character.ToString(), cf, new TxtLoadOptions { AllowLineBreaks = true });
                        return;
                    }
                case PrivovanSoft.Document.CustomMarkups.ContentControlType.ComboBox:
                case PrivovanSoft.Document.CustomMarkups.ContentControlType.DropDownList:
                    {
                        // With no mapped value the current selection is rendered; otherwise the
                        // first item whose Value equals the mapping exactly is chosen. No match
                        // leaves both the selection and the content unchanged.
                        var item = string.IsNullOrEmpty(xmlMappingValue) ? Properties.SelectedListItem : Properties.ListItems.FirstOrDefault(i => i.Value == xmlMappingValue);
                        if (item != null)
                        {
                            Properties.SelectedListItem = item;
                            xmlMappingValue = item.DisplayName.Replace(t.Translate("\r"), string.Empty);
                            this.Blocks.Content.Replace(xmlMappingValue, Properties.CharacterFormat, new TxtLoadOptions { AllowLineBreaks = true });
                        }
                        return;
                    }
                case PrivovanSoft.Document.CustomMarkups.ContentControlType.Date:
                    {
                        if (string.IsNullOrEmpty(xmlMappingValue))
                        {
                            if (!string.IsNullOrEmpty(Properties.DateDisplayFormat))
                            {
                                try
                                {
                                    // Formatting uses the date locale or, if none, the current
                                    // culture; a format string that throws leaves the content
                                    // unchanged.
                                    this.Blocks.Content.Replace(Properties.Date.ToString(Properties.DateDisplayFormat, Properties.DateLocale ?? CultureInfo.CurrentCulture), Properties.CharacterFormat);
                                }
                                catch
                                { }
                            }
                            else
                                this.Blocks.Content.Replace(Properties.Date.ToString(Properties.DateLocale ?? CultureInfo.CurrentCulture), Properties.CharacterFormat);
                        }
                        else
                        {
                            // Text storage inserts the mapped value as it is after removing two
                            // translated strings, without parsing it as a date.
                            if (Properties.DateStorageFormat == DateStorageFormat.Text)
                            {
                                xmlMappingValue = xmlMappingValue.Replace(t.Translate("Т"), string.Empty).Replace(t.Translate("\r"), string.Empty);
                                this.Blocks.Content.Replace(xmlMappingValue, Properties.CharacterFormat);
                                return;
                            }
                            else
                            {
                                DateTime date;
                                // A value that fails to parse changes neither the stored date nor
                                // the content; a parsed date is stored and then shown as in the
                                // unmapped case.
                                if (DateTime.TryParse(xmlMappingValue, Properties.DateLocale ?? CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                                {
                                    Properties.Date = date;
                                    if (!string.IsNullOrEmpty(Properties.DateDisplayFormat))
                                    {
                                        try
                                        {
                                            this.Blocks.Content.Replace(date.ToString(Properties.DateDisplayFormat, Properties.DateLocale ?? CultureInfo.CurrentCulture), Properties.CharacterFormat);
                                        }
                                        catch
                                        { }
                                    }
                                    else
                                        this.Blocks.Content.Replace(date.ToString(Properties.DateLocale ?? CultureInfo.CurrentCulture), Properties.CharacterFormat);
                                }
                            }
                        }
                        return;
                    }
                // These types have no generated content, so their blocks are never rewritten here.
                case ContentControlType.Citation:
                case ContentControlType.DocPartObj:
                default:
                    return;
            }
        }

        internal override Element Export(ImportSession session, bool exportFlagAsNew)
        {
            BlockContentControl ctrl = new BlockContentControl(session.DestinationDocument, this.ContentControlType);
            ctrl.Internal_SetControlProperties(Properties.Export(ctrl, session));

            // As with cloning, child blocks are exported only when the flag is true, each through
            // the same session.
            if (exportFlagAsNew)
                foreach (Block block in this.Blocks)
                    ctrl.Blocks.Add((Block)block.Export(session, true));
            return ctrl;
        }
    }
}
