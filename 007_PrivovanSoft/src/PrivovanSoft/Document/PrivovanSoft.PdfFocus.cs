#region Using Directives

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Xml.Linq;
using SkiaSharp;
using PrivovanSoft.Document;
using xPortable.PDF;
#endregion

namespace PrivovanSoft.Document
{
    internal abstract partial class Element : IFormatResolving
    {
        /// <summary>
        /// Gets all child elements of current element.
        /// </summary>
        /// <param name="recursive">True to include nested elements.</param>
        /// <returns>Enumeration of found elements.</returns>
        public IEnumerable<Element> GetChildElements(bool recursive)
        {
            // Elements that do not hold content yield nothing.
            if (this is IContentElement)
                foreach (ElementCollection ec in (this as IContentElement).Content)
                    foreach (Element item in ec.GetElements(recursive))
                        yield return item;
        }

        public IEnumerable<Element> GetChildElements(bool recursive, params ElementType[] elementTypes)
        {
            if (this is IContentElement)
                foreach (ElementCollection ec in (this as IContentElement).Content)
                    foreach (Element item in ec.GetElements(recursive, elementTypes))
                        yield return item;
        }


        /// <summary>
        /// Gets all parent elements.
        /// </summary>
        /// <returns>Enumeration of found elements.</returns>
        public IEnumerable<Element> GetParentElements()
        {
            // Walks up from the direct parent to the root, nearest parent first; the element
            // itself is not included.
            Element parent = Parent;
            while (parent != null)
            {
                yield return parent;
                parent = parent.Parent;
            }
        }


    }

}
namespace PrivovanSoft.Document
{
    internal abstract partial class ElementCollection : IList, IEnumerable
    {
        /// <summary>
        /// Initializes new instance of a collection for specified element.
        /// </summary>
        /// <param name="element">Owner for a new instance of a collection.</param>
        /// <param name="elementTypes">Content model definition for the collection.</param>
        protected ElementCollection(Element element, ElementType[] elementTypes)
        {
            Parent = element;
            SupportedElementTypes = elementTypes;
        }

        /// <summary>
        /// Gets the element that owns the collection. Can be <c>null</c>.
        /// </summary>
        internal Element Parent { get; }

        /// <summary>
        /// Gets an element at a specified position.
        /// </summary>
        /// <param name="index">Specified position.</param>
        /// <returns>Element at the specified position.</returns>
        public Element this[int index]
        {
            get { return (Element)this.EC[index]; }
        }

        /// <summary>
        /// Replacing removes the old element and inserts the new one, so the insert checks and sibling links apply.
        /// </summary>
        object IList.this[int index]
        {
            get { return this.EC[index]; }
            set
            {
                Element item = (Element)value;
                if (!IsSupportedElementType(item.ElementType))
                    throw new NotSupportedException("Specified element type is not supported in current collection.");
                var current = this[index];
                RemoveItem(index);
                try
                {
                    InsertItem(index, item);
                }
                catch
                {
                    InsertItem(index, current);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets content model definition for current collection.
        /// </summary>
        public IEnumerable<ElementType> SupportedElementTypes { get; }

        /// <summary>
        /// Checks whether the specified element type is allowed in current collection.
        /// </summary>
        /// <param name="elementType">Element type to check.</param>
        /// <returns>True if the element type is supported.</returns>
        internal bool IsSupportedElementType(ElementType elementType)
        {
            return SupportedElementTypes.Contains(elementType);
        }

        bool ICollection.IsSynchronized => this.EC.IsSynchronized;

        bool IList.IsFixedSize => false;

        bool IList.IsReadOnly => false;

        object ICollection.SyncRoot => this.EC.SyncRoot;

        /// <summary>
        /// Gets number of items in current collection.
        /// </summary>
        public int Count => this.EC.Count;

        /// <summary>
        /// Gets range of elements containing elements in current collection.
        /// </summary>
        public ContentRange Content => new ContentRange(new ContentPosition(this, ContentPositionType.Before),
            new ContentPosition(this, ContentPositionType.After));

        /// <summary>
        /// Removes element at the specified position from the <see cref="ElementCollection"/>.
        /// </summary>
        /// <param name="index">Positions of the element to be removed.</param>
        public void RemoveAt(int index)
        {
            RemoveItem(index);
        }

        void IList.RemoveAt(int index)
        {
            RemoveItem(index);
        }

        void IList.Remove(object value)
        {
            int index = this.EC.IndexOf((Element)value);
            if (index > -1)
                RemoveItem(index);
        }

        void IList.Insert(int index, object value)
        {
            InsertItem(index, (Element)value);
        }

        int IList.Add(object value)
        {
            // The item is appended, so its index is the new count minus one.
            InsertItem(Count, (Element)value);
            return Count - 1;
        }

        /// <summary>
        /// Removes element at the specified position from the <see cref="ElementCollection"/>.
        /// </summary>
        /// <param name="index">Positions of the element to be removed.</param>
        protected virtual void RemoveItem(int index)
        {
            // The neighbours are joined to each other before the element is unlinked, so the chain
            // stays continuous.
            Element e = this[index];
            if (e.PreviousSibling != null)
                e.PreviousSibling.NextSibling = e.NextSibling;

            if (e.NextSibling != null)
                e.NextSibling.PreviousSibling = e.PreviousSibling;

            e.ParentCollection = null;
            e.PreviousSibling = null;
            e.NextSibling = null;
            this.EC.RemoveAt(index);
        }

        /// <summary>
        /// Inserts an element into the <see cref="ElementCollection" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="item" /> should be inserted.</param>
        /// <param name="item">The element to insert.</param>
        protected virtual void InsertItem(int index, Element item)
        {
            // An element may belong to only one collection at a time and only to the document that
            // owns this collection's parent, because the sibling and parent links assume a single
            // place.
            if (item.ParentCollection != null)
                throw new ArgumentException("Content element is already placed in another collection. Remove it from another collection and try again.");

            if (Parent != null && item.Document != Parent.Document)
                throw new ArgumentException("Document element is created by another instance of the document.");

            if (!IsSupportedElementType(item.ElementType))
                throw new NotSupportedException("Specified element type is not supported in current collection.");

            // The sibling links are set before the item enters the list, so the element already at
            // the index becomes the new item's next sibling. An index larger than Count sets no
            // links and is left to the list insert, which throws.
            if (Count > 0)
            {
                if (index < Count)
                {
                    Element current = this[index];

                    item.PreviousSibling = current.PreviousSibling;
                    item.NextSibling = current;

                    if (current.PreviousSibling != null)
                        current.PreviousSibling.NextSibling = item;
                    current.PreviousSibling = item;
                }
                else if (index == Count)
                {
                    Element current = GetLastElement();
                    current.NextSibling = item;
                    item.PreviousSibling = current;
                }
            }

            item.ParentCollection = this;
            this.EC.Insert(index, item);
        }

        /// <summary>
        /// Inserts an element before the first or after the last element of the collection.
        /// </summary>
        /// <param name="element">Element to insert.</param>
        /// <param name="position">Position before or after which the element is inserted.</param>
        internal virtual ContentRange InsertElement(Element element, ContentPosition position)
        {
            // An insert at the collection's edges is delegated to the first or last element, which
            // has to exist; on an empty collection current is null and the call throws.
            if (position.Type == ContentPositionType.Before)
            {
                Element current = GetFirstElement();
                return current.InsertElement(element, current.Content.Start);
            }
            else
            {
                Element current = GetLastElement();
                return current.InsertElement(element, current.Content.End);
            }
        }

        /// <summary>
        /// Gets first element from the collection.
        /// </summary>
        /// <returns>Element object from the collection, or <c>null</c> if the collection is empty.</returns>
        internal Element GetFirstElement()
        {
            return this.Count > 0 ? (Element)this.EC[0] : null;
        }

        /// <summary>
        /// Gets last element from the collection.
        /// </summary>
        /// <returns>Element object from the collection, or <c>null</c> if the collection is empty.</returns>
        internal Element GetLastElement()
        {
            return this.Count > 0 ? (Element)this.EC[this.Count - 1] : null;
        }

        internal IEnumerable<Element> GetElements(bool recursive)
        {
            foreach (Element child in this)
            {
                yield return child;
                if (recursive)
                    foreach (Element item in child.GetChildElements(recursive))
                        yield return item;
            }
        }

        /// <summary>
        /// Filtering applies only to what is yielded; the children of a non-matching element are
        /// still searched when recursive is true.
        /// </summary>
        internal IEnumerable<Element> GetElements(bool recursive, params ElementType[] elementTypes)
        {
            foreach (Element child in this)
            {
                if (elementTypes.Contains(child.ElementType))
                    yield return child;
                if (recursive)
                    foreach (Element item in child.GetChildElements(recursive, elementTypes))
                        yield return item;
            }
        }

        int IList.IndexOf(object value)
        {
            return this.EC.IndexOf((Element)value);
        }

        bool IList.Contains(object value)
        {
            return this.EC.Contains((Element)value);
        }

        /// <summary>
        /// Removes all elements from the <see cref="ElementCollection"/>.
        /// </summary>
        public void Clear()
        {
            // Removing from the front one at a time clears each element's parent and sibling
            // links, which removing everything at once from the list would skip.
            while (Count > 0)
                RemoveItem(0);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            // Only an Element array is accepted; any other array type fails on the cast.
            this.EC.CopyTo((Element[])array, index);
        }

        /// <summary>
        /// Копирует элементы коллекции в массив указанных элементов, начиная с указанного индекса массива назначения.
        /// </summary>
        public void CopyTo(Element[] array, int index)
        {
            this.EC.CopyTo(array, index);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.EC.GetEnumerator();
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return (IEnumerator<Element>)this.EC.GetEnumerator();
        }
    }

    /// <summary>
    /// Provides common code for generic element collections.
    /// </summary>
    /// <typeparam name="T">Type of the content element.</typeparam>
    internal abstract class ElementCollection<T> : ElementCollection, IList<T> where T : Element
    {
        private readonly Collection<T> _items;

        /// <summary>
        /// Initializes a new instance of a typed collection for specified element and with list of allowed content elements.
        /// </summary>
        /// <param name="element">An element that owns a new instance of a typed collection.</param>
        /// <param name="elementTypes">Content elements available for use under current element.</param>
        internal ElementCollection(Element element, params ElementType[] elementTypes) : base(element, elementTypes)

        {
            _items = new Collection<T>();
        }

        /// <summary>
        /// Gets a typed object at a specified position in collection.
        /// </summary>
        /// <param name="index">Index of the element to be retrieved.</param>
        /// <returns>Typed object at the specified position.</returns>
        public new T this[int index]
        {
            get { return _items[index]; }
            set { ((IList)this)[index] = value; }
        }

        bool ICollection<T>.IsReadOnly => false;

        protected override IList EC => _items;

        /// <summary>
        /// Removes the specified object from the current collection.
        /// </summary>
        /// <param name="item">Object to remove.</param>
        /// <returns>true if item is successfully removed; otherwise, false. This method also returns false if item was not found in the current collection.</returns>
        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index > -1)
            {
                RemoveItem(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inserts an item into the current collection at the specified index.
        /// </summary>
        /// <param name="index">Zero-based index indicating a position to insert a new item.</param>
        /// <param name="item">Object to insert.</param>
        public void Insert(int index, T item)
        {
            InsertItem(index, item);
        }

        /// <summary>
        /// Returns an index of a specified item in the current collection.
        /// </summary>
        /// <param name="item">Item to search in the current collection.</param>
        /// <returns>Index of the specified item in the current collection.</returns>
        public int IndexOf(T item)
        {
            return _items.IndexOf(item);
        }

        /// <summary>
        /// Copies the elements of the current generic collection to an array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from current collection. The array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        public void CopyTo(T[] array, int index)
        {
            _items.CopyTo(array, index);
        }

        /// <summary>
        /// Determines whether the current collection contains a specific item.
        /// </summary>
        /// <param name="item">Object to locate in the current collection.</param>
        /// <returns>true if item is found in the current collection; otherwise, false.</returns>
        public bool Contains(T item)
        {
            return IndexOf(item) > -1;
        }

        /// <summary>
        /// Adds an item to the current collection.
        /// </summary>
        /// <param name="item">Object to add to the current collection.</param>
        public void Add(T item)
        {
            InsertItem(Count, item);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the current collection.
        /// </summary>
        /// <returns>An enumerator that can be used to iterate through the current collection.</returns>
        public new IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

}
namespace PrivovanSoft.Document.Fonts
{
    /// <summary>
    /// Collection for managing fonts.
    /// </summary>
    internal class FontCollection : IEnumerable<FontFamily>, IEnumerable
    {
        private readonly ConcurrentDictionary<string, FontFamily> _fontFamilies;

        /// <summary>
        /// Default c-tor.
        /// </summary>
        public FontCollection()
        {
            _fontFamilies = new ConcurrentDictionary<string, FontFamily>();
        }

        /// <summary>
        /// Method for adding font typeface to the collection.
        /// </summary>
        /// <param name="font">Font to add.</param>
        /// <param name="bold">True for bold font flavor.</param>
        /// <param name="italic">True for italic font flavor.</param>
        /// <returns>Font family the typeface belongs to.</returns>
        public FontFamily AddTypeface(TrueTypeFont font, bool bold, bool italic)
        {
            // Keys are lower-case so that lookups ignore case; the family keeps the name as given
            // for display.
            string key = font.FullFontFamily.ToLowerInvariant();
            FontFamily ff;
            if (!_fontFamilies.TryGetValue(key, out ff))
            {
                ff = new FontFamily(font.FullFontFamily);
                _fontFamilies[key] = ff;
            }

            // The first typeface added for each style slot wins; later faces of the same style are
            // ignored. The style comes from the font's own flags, so the bold and italic arguments
            // do not affect the slot chosen.
            if (font.IsBold && font.IsItalic)
            {
                if (ff.BoldItalic == null)
                    ff.BoldItalic = font;
            }
            else if (font.IsBold)
            {
                if (ff.Bold == null)
                    ff.Bold = font;
            }
            else if (font.IsItalic)
            {
                if (ff.Italic == null)
                    ff.Italic = font;
            }
            else if (ff.Regular == null)
                ff.Regular = font;
            return ff;
        }

        public FontFamily AddTypeface(TrueTypeFont font)
        {
            return AddTypeface(font, font.IsBold, font.IsItalic);
        }

        /// <summary>
        /// Method for extracting font family from collection.
        /// </summary>
        /// <param name="family">Font family name.</param>
        /// <returns>Found font family.</returns>
        public FontFamily GetFamily(string family)
        {
            if (string.IsNullOrWhiteSpace(family))
            {
                return null;
            }

            FontFamily ff;
            if (_fontFamilies.TryGetValue(family.ToLowerInvariant(), out ff))
            {
                return ff;
            }

            return null;
        }

        /// <summary>
        /// Method for checking if font family exists in collection.
        /// </summary>
        /// <param name="family">Font family name.</param>
        /// <returns>True if the font family is found.</returns>
        public bool Contains(string family)
        {
            return GetFamily(family) != null;
        }

        protected void AddFamily(string family, FontFamily ff)
        {
            _fontFamilies[family.ToLowerInvariant()] = ff;
        }

        IEnumerator<FontFamily> IEnumerable<FontFamily>.GetEnumerator()
        {
            return _fontFamilies.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _fontFamilies.Values.GetEnumerator();
        }

        /// <summary>
        /// Length of the shared leading run of characters. For "times" and "timesnew" it is 5.
        /// </summary>
        private static int common(string a, string b)
        {
            int i = 0;
            while (i < a.Length && i < b.Length && a[i] == b[i])
            {
                i++;
            }

            return i;
        }

        private TrueTypeFont findTypeface(string family, bool bold, bool italic, bool direct,
            Func<FontFamily, bool> filter)
        {
            if (string.IsNullOrWhiteSpace(family))
            {
                return null;
            }

            family = family.ToLowerInvariant();
            FontFamily ff;
            if (_fontFamilies.TryGetValue(family, out ff))
            {
                // Exact hit only when the requested style slot is filled; otherwise the search
                // goes on to loose matching, or returns null when direct is false.
                if (bold && italic && ff.BoldItalic != null)
                {
                    return ff.BoldItalic;
                }
                else if (bold && !italic && ff.Bold != null)
                {
                    return ff.Bold;
                }
                else if (italic && !bold && ff.Italic != null)
                {
                    return ff.Italic;
                }
                else if (!italic && !bold && ff.Regular != null)
                {
                    return ff.Regular;
                }
            }

            if (!direct)
                return null;

            string[] familyParts = family.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int commonLength = 0;
            // Loose match when the exact key is missing or lacks the requested face: each query
            // word is compared, in order, with the candidate's words, and only shared prefixes
            // longer than 2 characters count. Candidates are visited shortest-first by the length
            // left after the pattern replacement, and a later candidate wins only with a strictly
            // higher score, so on a tie the shorter name is kept.
            foreach (var item in from font in _fontFamilies
                                 orderby Regex.Replace(font.Key, t.ani(128187859), string.Empty).Length
                                 select new { Font = font.Value, Parts = font.Key.Split(new char[] { ' ' }) })
            {
                if (filter == null || filter(item.Font))
                {
                    int lastMatched = -1, cs, wordScore = 0;
                    int score = 0, xcl;
                    for (int ii = 0; ii < familyParts.Length; ii++)
                    {
                        cs = 0;

                        // Starting after the last matched word keeps the match in word order; a
                        // query word can never match a candidate word that lies before an earlier
                        // match.
                        for (int jj = lastMatched + 1; jj < item.Parts.Length; jj++)
                        {
                            xcl = common(familyParts[ii], item.Parts[jj]);
                            if (xcl > 2 && cs < xcl)
                            {
                                cs = xcl;
                                lastMatched = jj;
                            }
                        }

                        if (cs > 0)
                            wordScore++;

                        score += cs;
                    }

                    // Share of the candidate's words that were matched, as a whole percent. For a
                    // query "arial black" against "arial" the word score is 2 over 1 part, giving
                    // 200; against "arial narrow bold" with one match it is 1 over 3, giving 33,
                    // which is rejected.
                    int minThreshold = (int)((double)wordScore / (double)item.Parts.Length * 100);
                    // A candidate needs at least half its words matched and more than 4 shared
                    // prefix characters in total, and must beat the best score so far.
                    if (minThreshold >= 50 && score > 4 && commonLength < score)
                    {
                        commonLength = score;
                        ff = item.Font;
                    }
                }
            }

            // Second fallback: compare whole names after the pattern replacement, needing a shared
            // prefix of at least six characters, or the full query length when it is shorter than
            // six. Shorter keys are tried first and only a strictly longer match replaces them.
            if (ff == null)
            {
                string exp = family.Replace(t.ani(-1438071785), string.Empty).ToLower();
                string fam;
                int matched, max = 0;
                int xa = exp.Length > 6 ? 6 : exp.Length;
                foreach (var item in _fontFamilies.OrderBy(x => x.Key.Length))
                {
                    if (filter == null || filter(item.Value))
                    {
                        fam = item.Key.Replace(t.ani(-1438071785), string.Empty).ToLower();
                        matched = common(fam, exp);
                        if (matched >= xa && matched > max)
                        {
                            max = matched;
                            ff = item.Value;
                        }
                    }
                }
            }

            if (ff == null)
            {
                // Unmatched names are recorded with the first letter in upper case, only when the
                // collection holds fonts and the name is longer than 3 characters. The All check
                // keeps the list free of duplicates.
                if (_fontFamilies.Count > 0 && family.Length > 3)
                {
                    string ctl = $"{char.ToUpper(family[0])}{family.Substring(1)}";
                    if (Fonts.FontSettings.MissingFonts.All(x => x != ctl))
                    {
                        Fonts.FontSettings.MissingFonts.Add(ctl);
                    }
                }
                return null;
            }

            // After a loose match the exact style slot is returned with no fallback to another
            // face, so the result can be null when the chosen family lacks that style.
            return bold && italic ? ff.BoldItalic : (bold ? ff.Bold : italic ? ff.Italic : ff.Regular);
        }

        /// <summary>
        /// Find typeface for specific font family
        /// </summary>
        /// <param name="family">Font family name</param>
        /// <param name="bold">Bold typeface.</param>
        /// <param name="italic">Italic typeface.</param>
        /// <param name="direct">Search strategy.</param>
        /// <param name="fallbackNoStyle">True to retry without style when the styled typeface is not found.</param>
        /// <param name="fallback">Font family to fallback to when requested font is not found.</param>
        /// <param name="filter">Optional filter for candidate font families.</param>
        /// <returns>Found typeface or NULL if no appropriate typeface found.</returns>
        public TrueTypeFont FindOrDefault(string family, bool bold, bool italic, bool direct, bool fallbackNoStyle, FontFamily fallback, Func<FontFamily, bool> filter = null)
        {
            // Any exception during lookup is treated like no match and answered with the fallback
            // family, or null when none is given.
            try
            {
                TrueTypeFont found = findTypeface(family, bold, italic, direct, filter);
                if (found == null)
                {
                    // Retrying without style lets a family that lacks the requested face still
                    // answer with its regular face.
                    if (fallbackNoStyle)
                        found = findTypeface(family, false, false, direct, filter);

                    if (found == null && fallback != null)
                        return fallback.GetTypeface(bold, italic);
                }
                return found;
            }
            catch
            {
                if (fallback == null)
                    return null;
                return fallback.GetTypeface(bold, italic);
            }
        }
    }
}
namespace PrivovanSoft.Document.Fonts
{
    /// <summary>
    /// Represents a font family.
    /// </summary>
    internal sealed class FontFamily : IEnumerable<TrueTypeFont>
    {
        private readonly string _name;
        private TrueTypeFont _norm;
        private TrueTypeFont _bold;
        private TrueTypeFont _italic;
        private TrueTypeFont _biFont;

        /// <summary>
        /// Default c-tor
        /// </summary>
        /// <param name="name">Family name</param>
        public FontFamily(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Family name
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Regular typeface.
        /// </summary>
        public TrueTypeFont Regular
        {
            get { return _norm; }
            set { _norm = value; }
        }

        /// <summary>
        /// Bold typeface.
        /// </summary>
        public TrueTypeFont Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }

        /// <summary>
        /// Italic typeface
        /// </summary>
        public TrueTypeFont Italic
        {
            get { return _italic; }
            set { _italic = value; }
        }

        /// <summary>
        /// Bold/Italic typeface
        /// </summary>
        public TrueTypeFont BoldItalic
        {
            get { return _biFont; }
            set { _biFont = value; }
        }

        /// <summary>
        /// Method that determines appropriate style for a text fragment.
        /// </summary>
        /// <param name="bold">Bold font.</param>
        /// <param name="italic">Italic font.</param>
        /// <returns>Typeface matching the requested style.</returns>
        public TrueTypeFont GetTypeface(bool bold, bool italic)
        {
            // Degrades from bold-italic to bold, then italic, then regular; a bold request on a
            // family with only an italic face returns the regular face, which may be null.
            if (bold && italic && BoldItalic != null)
            {
                return BoldItalic;
            }
            else if (bold && Bold != null)
            {
                return Bold;
            }
            else if (italic && Italic != null)
            {
                return Italic;
            }
            else
            {
                return Regular;
            }
        }
        /// <summary>
        /// Yields only the filled faces, in regular, bold, italic, bold-italic order.
        /// </summary>
        IEnumerator<TrueTypeFont> IEnumerable<TrueTypeFont>.GetEnumerator()
        {
            if (Regular != null)
                yield return Regular;
            if (Bold != null)
                yield return Bold;
            if (Italic != null)
                yield return Italic;
            if (BoldItalic != null)
                yield return BoldItalic;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<TrueTypeFont>)this).GetEnumerator();
        }
    }
}
