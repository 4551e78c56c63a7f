using PrivovanSoft.Document.Tables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a named collection of formatting settings used in a 
    /// <see cref="DocumentCore">DocumentModel</see>.
    /// </summary>    
    internal abstract class Style : IFormatResolving
    {
        /// <summary>
        /// Gets the type of the style.
        /// </summary>
        public abstract StyleType StyleType { get; }
        internal abstract Style Clone();

        /// <summary>
        /// Initializes a new instance of the <see cref="Style"/> class.
        /// </summary>
        protected Style()
        {
        }

        IFormatResolving resolving;

        internal IFormatResolving Resolving
        {
            get
            {
                return resolving;
            }
            set
            {
                // Only attaching is checked. Null always passes, which allows detaching and
                // reattaching.
                if (value != null)
                {
                    if (resolving != null)
                    {
                        throw new InvalidOperationException("This style is already attached to this document.");
                    }
                    // A style given a base while detached is checked here once it is attached, so
                    // it cannot land in a document other than its base's.
                    if (baseStyle != null && value.GetDocument() != baseStyle.Document)
                    {
                        throw new ArgumentException("Document must match the base style document her.");
                    }
                }
                resolving = value;
                // Runs after the new value is stored, so the refresh and the base chain see the
                // current document.
                EnforceCache();
            }
        }

        internal virtual void EnforceCache()
        {
            if (baseStyle != null)
                baseStyle.EnforceCache();
        }

        Style baseStyle;

        /// <summary>
        /// Walks up from the candidate base. Reaching this style means the new link would close a
        /// loop.
        /// </summary>
        bool IsInBaseChain(Style a)
        {
            if (a == null) 
            {
                return false;
            }
            if (a == this)
            {
                return true;
            }
            return IsInBaseChain(a.BaseStyle);
        }

        /// <summary>
        /// Gets or sets the another <see cref="Style"/> the current format is based on.        
        /// </summary>
        public Style BaseStyle
        {
            get { return baseStyle; }
            set 
            {
                if (value != null)
                {
                    // A detached style may take any attached base. The document match is enforced
                    // later when it is attached.
                    if (Document != null && value.Document != Document)
                    {
                        throw new ArgumentException("Base style must belong to the same document.");
                    }
                    // The base must already be attached, so a chain can only be built from styles
                    // already placed in a document.
                    if (value.Document == null)
                    {
                        throw new ArgumentException("This operation requires the base style to be attached to a document first.");
                    }
                    if (value.StyleType != StyleType)
                    {
                        throw new ArgumentException("Base and derived styles must be of the same type.");
                    }
                    // Rejects both self-reference and longer loops. If A is based on B, setting
                    // B's base to A walks A, then B, hits this style and throws.
                    if (IsInBaseChain(value) == true)
                    {
                        throw new ArgumentException("ERROR: Circular reference between Styles!");
                    }
                }
                baseStyle = value;
            }
        }

        /// <summary>
        /// The name of the style. Must be unique in a <see cref="DocumentCore"/>.
        /// </summary>
        string name;
        /// <summary>
        /// Gets or sets the <see cref="Style">Style</see> name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    throw new ArgumentException("Invalid name! The name of the style must be set.");
                // Uniqueness is checked only against the attached document. A detached style takes
                // any non-blank name, and Add checks it again.
                if (Document != null && Document.Styles.Contains(value))
                    throw new ArgumentException("This name already exists in the document.");
                name = value;
            }
        }
        /// <summary>
        /// Specifies whether a style is the default style of document.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                // A detached style is never default.
                return Document != null && Document.GetDefaultStyle<Style>(StyleType) == this;
            }
            set
            {
                // Acts only when the value changes, so setting the current state needs no
                // document.
                if ((value && !IsDefault) || (!value && IsDefault))
                {
                    if (Document == null)
                    {
                        throw new InvalidOperationException("This operation requires the base style.");
                    }
                    // Only one style per type is default: setting this one replaces the previous
                    // default, and clearing leaves the type with none.
                    if (value)
                        Document.SetDefaultStyle(StyleType, this);
                    else
                        Document.SetDefaultStyle(StyleType, null);
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="DocumentCore"/> to which the current <see cref="Style"/>
        /// is attached.
        /// </summary>
        public DocumentCore Document
        {
            get { return resolving == null ? null : resolving.GetDocument(); }
        }


        /// <summary>
        /// Subclasses that support import override this. The base type refuses it.
        /// </summary>
        internal virtual Style Export(ImportSession session)
        {
            throw new NotSupportedException();
        }

        #region IFormatResolving

        DocumentCore IFormatResolving.GetDocument()
        {
            return Document;
        }

        T IFormatResolving.TryResolve<T>(Format fmt, ResolveMethod<T> method, params object[] args)
        {
            return default;
        }

        bool? IFormatResolving.ToggleTryResolve(Format fmt, ResolveMethod<bool?> method, params object[] args)
        {
            return default;
        }

        /// <summary>
        /// Returning false with a default result means this style supplies no value for the format.
        /// </summary>
        internal virtual bool InvokeMethod<T>(Format fmt, ResolveMethod<T> method, out T result, params object[] args)
        {
            result = default;
            return false;
        }

        #endregion

        /// <summary>
        /// The template name is assigned after creation through the Name setter, so a clash with an
        /// existing style in the document throws.
        /// </summary>
        public static Style CreateStyle(StyleTemplateType templateType, DocumentCore doc)
        {
            var style = StyleTemplates.CreateStyle(templateType, doc);
            style.Name = StyleTemplates.Names[templateType];
            return style;
        }
    }

    /// <summary>
    /// Represents a base <see cref="Style">style</see> collection.
    /// </summary>
    internal sealed class StyleCollection : IEnumerable<Style>
    {
        static Dictionary<StyleTemplateType, string> Names = new Dictionary<StyleTemplateType, string>();

        DocumentCore doc;
        List<Style> styles = new List<Style>();

        internal StyleCollection(DocumentCore doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Gets the number of <see cref="Style">styles</see> in a <see cref="StyleCollection">collection</see>.
        /// </summary>
        public int Count
        {
            get { return styles.Count; }
        }

        /// <summary>
        /// Gets the <see cref="Style">Style</see> at the specified index.
        /// </summary>
        /// <param name="index">The index of style.</param>
        public Style this[int index]
        {
            get { return styles[index]; }
        }

        /// <summary>
        /// Gets the <see cref="Style">Style</see> with the specified name.
        /// </summary>
        /// <param name="name">Name of style.</param>
        /// <returns>
        /// <see cref="Style">Style</see> object.
        /// </returns>
        public Style this[string name]
        {
            // Returns null when no style has the name. Names are kept unique, so the first match
            // is the only one.
            get { return styles.Find(st => st.Name == name); }
        }

        /// <summary>
        /// Adds the specified style to a style collection.
        /// </summary>
        /// <param name="style">The <see cref="Style">Style</see> to add.</param>
        public void Add(Style style)
        {
            if (style == null)
                throw new ArgumentNullException();
            // Names are compared by exact, case-sensitive string equality.
            if (Contains(style.Name))
                throw new ArgumentException("A style with this name is already presented.");

            // Duplicate names are rejected above rather than renamed.
            AddInternal(style, false);
        }

        /// <summary>
        /// Imports the specified style into a <see cref="StyleCollection"/>.
        /// </summary>
        /// <param name="style">The <see cref="Style"/> to import.</param>
        /// <param name="session">A session, performed a creation of <see cref="DocumentCore">DocumentModels</see>.</param>
        /// <returns>The new imported <see cref="Style"/>.</returns>
        public Style Import(Style style, ImportSession session)
        {
            // Both ends must match the session, so a style cannot be exported through a session
            // built for other documents.
            if (style.Document != session.SourceDocument ||
                doc != session.DestinationDocument)
            {
                throw new ArgumentException("Source and destination templates must match the specified import session templates.");
            }
            return style.Export(session);
        }

        /// <summary>
        /// Imports the specified style into a <see cref="StyleCollection"/>, using the default
        /// <see cref="ImportSession"/>.
        /// </summary>
        /// <param name="style">The <see cref="Style"/> to import.</param>
        /// <returns>The new imported <see cref="Style"/>.</returns>
        public Style Import(Style style)
        {
            // The session is built from the style's own document, so the source check of the other
            // overload always holds here.
            ImportSession session = new ImportSession(style.Document, doc);
            return style.Export(session);
        }

        /// <summary>
        /// Determines whether a <see cref="StyleCollection"/> contains a specific style name.
        /// </summary>
        /// <param name="name">The name of <see cref="Style"/> to locate in a <see cref="StyleCollection"/>. </param>
        /// <returns>true, if <see cref="StyleCollection"/> contains a style with the specified name otherwise, false.</returns>
        public bool Contains(string name)
        {
            return styles.Exists(st => st.Name == name);
        }

        /// <summary>
        /// Determines whether a <see cref="StyleCollection"/> contains a specific style.
        /// </summary>
        /// <param name="style">The style <see cref="Style">Style</see> to locate in a <see cref="StyleCollection"/>.</param>
        /// <returns>true, if <see cref="StyleCollection"/> contains a specific style otherwise, false.</returns>
        public bool Contains(Style style)
        {
            // Unlike IndexOf, a null style yields false instead of throwing.
            if (style == null) return false;
            return IndexOf(style) != -1;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="StyleCollection">collection</see>.
        /// </summary>
        /// <returns>IEnumerator object.</returns>
        public IEnumerator<Style> GetEnumerator()
        {
            return styles.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return styles.GetEnumerator();
        }

        /// <summary>
        /// Retrieves a style from the collection, adding the template style if it does not belong to the collection.
        /// </summary>
        /// <param name="templateType">Represents template type for the style.</param>
        public Style GetOrAdd(StyleTemplateType templateType)
        {
            // Looks the style up by the template's name, so a user style renamed to that name is
            // returned instead of a new template.
            string name = StyleTemplates.Names[templateType];
            var style = this[name];
            if (style != null)
                return style;
            style = Style.CreateStyle(templateType, doc);
            Add(style);
            return style;
        }

        public int IndexOf(Style style)
        {
            if (style == null) throw new ArgumentNullException();
            // A style from another document, or a detached one, is reported as absent without
            // scanning the list.
            if (style.Document != doc) return -1;
            // Compares references, so an equal-looking copy from Clone is not found.
            return styles.FindIndex(st => st == style);
        }

        /// <summary>
        /// Attaches the style before it enters the list, so a style already attached to any
        /// document throws here and is never added twice. The renaming below runs while the style
        /// is not yet in the list, so its own name cannot collide with itself.
        /// </summary>
        internal void AddInternal(Style style, bool forceUniqueName)
        {
            style.Resolving = doc;
            if (forceUniqueName)
            {
                int unique = 0;
                string nm = style.Name;
                // Appends 1, 2, 3 and so on to the original name until it is free. With "Heading"
                // and "Heading1" taken, the result is "Heading2".
                while (Contains(nm))
                {
                    unique++; // 1 - based indexes paradigm of WordProcessingML
                    nm = style.Name + unique.ToString();
                }
                style.Name = nm;
            }

            styles.Add(style);
        }
    }
}
