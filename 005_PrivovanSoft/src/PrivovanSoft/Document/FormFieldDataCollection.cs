using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// The form field data of the fields in a content range (ContentRange.FormFieldsData).
    /// </summary>
    internal sealed class FormFieldDataCollection : IEnumerable<FormFieldData>
    {
        private readonly List<FormFieldData> items;

        internal FormFieldDataCollection(List<FormFieldData> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        public FormFieldData this[int index]
        {
            get { return this.items[index]; }
        }

        public IEnumerator<FormFieldData> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
