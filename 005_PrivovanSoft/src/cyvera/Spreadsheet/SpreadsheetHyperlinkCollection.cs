using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace cyvera.Spreadsheet
{
    /// <summary>
    /// Represents a collection of <see cref="SpreadsheetHyperlink"/>.
    /// </summary>
    public class SpreadsheetHyperlinkCollection : IEnumerable
    {
        internal ArrayList Hyperlinks;
        internal ExcelWorksheet Owner;

        /// <summary>
        /// Initializes a new instance of the SpreadsheetHyperlinkCollection class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SpreadsheetHyperlinkCollection(ExcelWorksheet parent)
        {
            this.Hyperlinks = new ArrayList();
            // Keeps the worksheet this collection belongs to; the collection stores the reference
            // and never replaces it.
            this.Owner = parent;
        }

        /// <summary>
        /// Creates an instance of the SpreadsheetHyperlinkCollection based on a given collection.
        /// </summary>
        /// <param name="hyperlinkCollection">The hyperlink collection to duplicate.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SpreadsheetHyperlinkCollection(ExcelWorksheet parent, SpreadsheetHyperlinkCollection hyperlinkCollection) : this(parent)
        {
            // Each hyperlink is copied into a new object, so the duplicate can be edited
            // independently. The owner becomes the given parent, not the source collection's
            // owner.
            foreach (SpreadsheetHyperlink item in hyperlinkCollection)
            {
                this.Hyperlinks.Add(new SpreadsheetHyperlink(item));
            }
        }

        /// <summary>
        /// Adds the specified link.
        /// </summary>
        /// <param name="link">The link.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Add(SpreadsheetHyperlink link)
        {
            // No duplicate or null check is made; the same link object can be added more than
            // once.
            this.Hyperlinks.Add(link);
        }

        /// <summary>
        /// Gets the number of elements contained in the Hyperlink Collection.
        /// </summary>        
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Hyperlinks.Count; }
        }

        /// <summary>
        /// Removes all the hyperlinks from the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            this.Hyperlinks.Clear();
        }

        /// <summary>
        /// Removes the hyperlink at the given index
        /// </summary>
        /// <param name="index">The index of the hyperlink to remove</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAt(int index)
        {
            this.Hyperlinks.RemoveAt(index);
        }

        /// <summary>
        /// Removes the specified hyperlink object.
        /// </summary>
        /// <param name="hyperlink">The hyperlink to remove.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Remove(SpreadsheetHyperlink hyperlink)
        {
            // Removes only the first matching reference and does nothing when the link is absent.
            this.Hyperlinks.Remove(hyperlink);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the collection of hyperlinks.
        /// </summary>
        /// <returns>An System.Collections.IEnumerator that can be used to iterate through the collection.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator GetEnumerator()
        {
            return this.Hyperlinks.GetEnumerator();
        }        
    }
}
