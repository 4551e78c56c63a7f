/*
 * Stores a table style's conditional formats, at most one per region type, in a dictionary keyed
 * by TableStyleFormatType. Every format stored through the indexer or AddOrReplace gets its
 * Resolving set to the owner, so its parts resolve through the owning style.
 */
namespace PrivovanSoft.Document.Tables
{
    internal sealed class TableStyleFormatCollection : System.Collections.Generic.IEnumerable<TableStyleFormat>
    {
        #region fields

        private readonly System.Collections.Generic.Dictionary<TableStyleFormatType, TableStyleFormat> dictionary;
        private readonly IFormatResolving owner;

        #endregion

        #region constructors

        internal TableStyleFormatCollection(IFormatResolving owner)
        {
            this.owner = owner;
            this.dictionary = new System.Collections.Generic.Dictionary<TableStyleFormatType, TableStyleFormat>();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Reading a missing type creates, attaches and stores an empty format, so Contains returns
        /// true afterwards; callers that only probe should use Contains first.
        /// </summary>
        public TableStyleFormat this[TableStyleFormatType formatType]
        {
            get
            {
                if (!Contains(formatType))
                {
                    TableStyleFormat format = new TableStyleFormat(formatType);
                    format.Resolving = owner;
                    this.dictionary[formatType] = format;
                    return format;
                }
                return this.dictionary[formatType];
            }
        }

        /// <summary>
        /// Keys by the format's own FormatType and replaces any format already stored for it.
        /// </summary>
        internal void AddOrReplace(TableStyleFormat format)
        {
            format.Resolving = owner;
            this.dictionary[format.FormatType] = format;
        }
        public void Clear()
        {
            this.dictionary.Clear();
        }
        public bool Contains(TableStyleFormatType formatType)
        {
            return this.dictionary.ContainsKey(formatType);
        }
        /// <summary>
        /// Returns false when the type is absent; a removed format keeps its Resolving.
        /// </summary>
        public bool Remove(TableStyleFormatType formatType)
        {
            if (Contains(formatType))
            {
                dictionary.Remove(formatType);
                return true;
            }
            return false;
        }

        #region IEnumerable members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return dictionary.Values.GetEnumerator();
        }
        /// <summary>
        /// Enumerates the dictionary values, whose order Dictionary does not define; reading a
        /// missing type through the indexer during enumeration adds an entry and makes the
        /// enumerator throw.
        /// </summary>
        public System.Collections.Generic.IEnumerator<TableStyleFormat> GetEnumerator()
        {
            return dictionary.Values.GetEnumerator();
        }

        #endregion

        #endregion
    }
}
