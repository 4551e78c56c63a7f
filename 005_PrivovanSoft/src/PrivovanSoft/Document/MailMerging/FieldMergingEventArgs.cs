using System.Collections.Generic;
using System.ComponentModel;

namespace PrivovanSoft.Document.MailMerging
{
    /// <summary>
    /// Provides data fo the FieldMerging event.
    /// </summary>
    internal sealed class FieldMergingEventArgs : CancelEventArgs
    {
        #region Private Fields

        /// <summary>
        /// Everything except the inline list is fixed at construction; handlers change the output
        /// only through the inlines or through Cancel.
        /// </summary>
        private DocumentCore document;
        private Field field;
        private string fieldName;
        private IList<Inline> inlines;
        private bool isValueFound;
        private string rangeName;
        private int recordNumber;
        private object originalValue;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// The inline list is kept by reference, so edits made through Inline or Inlines act on the
        /// list passed in here.
        /// </summary>
        internal FieldMergingEventArgs(DocumentCore document, Field field, string fieldName, IList<Inline> inlines, 
            bool isValueFound, string rangeName, int recordNumber, object originalValue)
        {
            this.document = document;
            this.field = field;
            this.fieldName = fieldName;
            this.inlines = inlines;
            this.isValueFound = isValueFound;
            this.rangeName = rangeName;
            this.recordNumber = recordNumber;
            this.originalValue = originalValue;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the document being merged.
        /// </summary>
        public DocumentCore Document { get { return this.document; } }

        /// <summary>
        /// Gets the field represented by the MergeField object (MERGEFIELD field type).
        /// </summary>
        public Field Field { get { return this.field; } }

        /// <summary>
        /// Gets the MergeField name.
        /// </summary>
        public string FieldName { get { return this.fieldName; } }

        /// <summary>
        /// Gets or sets the inline content that will replace the current inline content.
        /// </summary>
        public Inline Inline
        {
            get
            {
                // An empty list reads as null.
                if (this.inlines.Count > 0)
                    return this.inlines[0];
                return null;
            }
            set
            {
                // Replaces all current content. Assigning null leaves the list empty.
                this.inlines.Clear();
                if (value != null)
                    this.inlines.Add(value);
            }
        }

        /// <summary>
        /// Gets the collection of inlines which will replace the current inlines.
        /// </summary>
        public IList<Inline> Inlines { get { return this.inlines; } }

        /// <summary>
        /// Gets a value indicating whether a value for the field was found.
        /// </summary>
        public bool IsValueFound { get { return this.isValueFound; } }
        
        /// <summary>
        /// Gets the name of the merge range.
        /// </summary>
        public string RangeName { get { return this.rangeName; } }

        /// <summary>
        /// Gets the index of the data record being merged. 
        /// </summary>
        public int RecordNumber { get { return this.recordNumber; } }

        /// <summary>
        /// Gets the data value from the data source object that will be replaced into the document.
        /// </summary>
        public object Value { get { return this.originalValue; } }
        #endregion Properties
    } // class FieldMergingEventArgs
}
