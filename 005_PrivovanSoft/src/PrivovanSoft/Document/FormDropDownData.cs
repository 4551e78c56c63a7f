using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Data of a drop-down form field: its items and which one is chosen.
    /// </summary>
    internal sealed class FormDropDownData : FormFieldData
    {
        public FormDropDownData(Field field) : base(field)
        {
            this.Items = new List<string>();
        }

        public List<string> Items { get; private set; }

        public int DefaultItemIndex { get; set; }

        /// <summary>
        /// Index of the chosen item; null means the default item.
        /// </summary>
        public int? SelectedItemIndex { get; set; }

        /// <summary>
        /// Text of the chosen item (else of the default item); empty when that index is not an
        /// item.
        /// </summary>
        public string ValueOrDefault
        {
            get
            {
                int index = this.SelectedItemIndex ?? this.DefaultItemIndex;
                return index >= 0 && index < this.Items.Count ? this.Items[index] : string.Empty;
            }
        }

        internal override void CopyFrom(FormFieldData source)
        {
            base.CopyFrom(source);
            FormDropDownData other = source as FormDropDownData;
            if (other == null) return;
            this.Items = new List<string>(other.Items);
            this.DefaultItemIndex = other.DefaultItemIndex;
            this.SelectedItemIndex = other.SelectedItemIndex;
        }
    }
}
