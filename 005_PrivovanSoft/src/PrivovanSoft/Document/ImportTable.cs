using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.Text.Unicode;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a hyperlink - a piece of text that jumps to a particular location in the document 
    /// or to a resource outside the document, such as a Web URL.
    /// </summary>
    internal sealed class Hyperlink : Inline, IContentElement
    {
        /// <summary>
        /// This always reports Hyperlink, and that value selects how the element is handled
        /// wherever code switches on ElementType.
        /// </summary>
        public override ElementType ElementType { get { return ElementType.Hyperlink; } }

        /// <summary>
        /// Gets or sets target location within a document or URL of a resource external to the current document.
        /// </summary>
        /// <value>Location in a document or URL.</value>
        public string Address
        {
            get { return address; }
            set
            {
                // An empty or whitespace-only address is refused, so Address is never blank after
                // construction. The constructor supplies a fallback before it assigns the address.
                if (string.IsNullOrWhiteSpace(value))
                    throw new System.ArgumentException(StringTable.Get(946010138));
                address = value;
            }
        }
        string address;

        /// <summary>
        /// Gets collection of inline content displayed for the hyperlink.
        /// </summary>
        /// <value>
        /// Collection of inline content objects (for example, runs of formatted text, pictures or fields)
        /// that are displayed for the hyperlink.
        /// </value>
        public InlineCollection DisplayInlines { get { return displayInlines; } }
        InlineCollection displayInlines;

        /// <summary>
        /// Gets or sets value that indicates whether the hyperlink is a link to an internal bookmark.
        /// </summary>
        /// <value>
        /// <b>true</b> - hyperlink links a location within the document; 
        /// <b>false</b> - hyperlink links to an external resource (e.g. a resource on the Internet).
        /// </value>
        public bool IsBookmarkLink
        {
            get { return isBookmarkLink; }
            set { isBookmarkLink = value; }
        }
        bool isBookmarkLink;

        /// <summary>
        /// Gets or sets the text displayed in the hyperlink's tooltip.
        /// </summary>
        /// <value>Tooltip text for the hyperlink.</value>
        public string ScreenTip
        {
            get { return screenTip; }
            // Null is stored as an empty string, so readers never get null back.
            set { screenTip = (string.IsNullOrEmpty(value)) ? string.Empty : value; }
        }
        string screenTip;

        /// <summary>
        /// Gets or sets the name of the target window or frame the linked resource will be opened in.
        /// </summary>
        /// <value>Target frame name.</value>
        public string TargetFrame
        {
            get { return targetFrame; }
            // Null is stored as an empty string here too, for the same reason as ScreenTip.
            set { targetFrame = (string.IsNullOrEmpty(value)) ? string.Empty : value; }
        }
        string targetFrame;

        /// <summary>
        /// This field is not set in this class. Its value depends entirely on callers that write to
        /// it.
        /// </summary>
        internal int PageIndex;
        #region Constructors

        internal Hyperlink(DocumentCore dc, string address)
            : base(dc)
        {
            // A blank address falls back first to the document's HyperlinkBase property, then to a
            // fixed string from the string table. Without this, the Address setter would throw for
            // a blank argument.
            if (string.IsNullOrWhiteSpace(address))
            {
                address = dc.Properties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase];
                if (string.IsNullOrWhiteSpace(address))
                    address = StringTable.Get(946010120);
            }
            this.Address = address;
            // Only these element types are allowed as display content of a hyperlink. Anything
            // else is left to InlineCollection to reject.
            this.displayInlines = new InlineCollection
                (
                    this,
                    ElementType.BookmarkStart,
                    ElementType.BookmarkEnd,
                    ElementType.Field,
                    ElementType.Shape,
                    ElementType.ShapeGroup,
                    ElementType.Picture,
                    ElementType.Run,
                    ElementType.SpecialCharacter,
                    ElementType.Note,
                    ElementType.PreservedInline
                );
        }
        /// <summary>
        /// Initializes a new hyperlink instance.
        /// </summary>
        /// <param name="dc">Owner of new hyperlink.</param>
        /// <param name="address">Target <see cref="Address"/> location within a document or URL of a resource external to the current document.</param>
        /// <param name="displayInlines">Collection of inline content displayed for the hyperlink.</param>
        public Hyperlink(DocumentCore dc, string address, params Inline[] displayInlines) : this(dc, address) 
        {
            foreach (Inline item in displayInlines)
                this.DisplayInlines.Add(item);
        }

        public Hyperlink(DocumentCore dc, string address, IEnumerable<Inline> displatInlines) : this(dc, address)
        {
            foreach (Inline item in displatInlines)
                this.DisplayInlines.Add(item);
        }

        /// <summary>
        /// Initializes a new hyperlink instance.
        /// </summary>
        /// <param name="dc">Owner of new hyperlink.</param>
        /// <param name="address">Target <see cref="Address"/> location within a document or URL of a resource external to the current document.</param>
        /// <param name="displayText">Text that is displayed for the hyperlink.</param>
        public Hyperlink(DocumentCore dc, string address, string displayText) : this(dc, address)
        {
            // The display text gets the usual link look: blue text with a single blue underline.
            // Other constructors keep whatever formatting their inlines already have.
            var run = new Run(Document, displayText);
            run.CharacterFormat.FontColor = Color.Blue;
            run.CharacterFormat.UnderlineStyle = UnderlineType.Single;
            run.CharacterFormat.UnderlineColor = Color.Blue;
            this.DisplayInlines.Add(run);
        }

        #endregion

        #region IContentElement(Content)

        /// <summary>
        /// Gets content of this element.
        /// </summary>
        /// <value>The content of this element.</value>
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { return new[] { displayInlines }; }
        }

        #endregion

        #region Cloning & Enporting

        /// <summary>
        /// With a shallow clone, DisplayInlines is left empty, because only the link settings are
        /// copied. Revision is cloned rather than shared, so changing the copy's revision does not
        /// affect this one.
        /// </summary>
        protected override Element CloneElement(bool deepCloning)
        {
            Hyperlink clone = new Hyperlink(Document, this.Address);
            clone.Revision = this.Revision != null ? this.Revision.Clone() : null;
            clone.IsBookmarkLink = this.IsBookmarkLink;
            clone.ScreenTip = this.ScreenTip;
            clone.TargetFrame = this.TargetFrame;

            if (deepCloning)
            {
                foreach (Inline item in this.DisplayInlines)
                    clone.DisplayInlines.Add(item.Clone(true));
            }

            return clone;
        }

        public new Hyperlink Clone(bool deepCloning)
        {
            return (Hyperlink)CloneElement(deepCloning);
        }

        internal override CharacterFormat GetCharacterFormat()
        {
            CharacterFormat format = null;

            // The result is the format of the last inline that has one. It is null when the
            // collection is empty or no inline reports a format.
            foreach (Inline item in displayInlines)
            {
                CharacterFormat itemCF = item.GetCharacterFormat();
                if (itemCF != null)
                    format = itemCF;
            }
            return format;
        }

        /// <summary>
        /// Creates a copy of this <see cref="Hyperlink"/> instance for the destination document of the session.
        /// The DisplayInlines collection and its content are exported when <paramref name="includeTextBoxStroke"/> is <b>true</b>.
        /// </summary>
        /// <param name="session">The import session that holds the document that will contain the exported content.</param>
        /// <param name="includeTextBoxStroke">Whether to export the displayed inline content.</param>
        /// <returns>Hyperlink which is a copy of this <see cref="Hyperlink"/> instance.</returns>
        internal override Element Export(ImportSession session, bool includeTextBoxStroke)
        {
            // When the destination's default size is 0, this fills in 12 pt black Times New Roman,
            // not bold. Note that this changes the destination document's defaults, not only the
            // hyperlink being exported.
            var format = session.DestinationDocument.DefaultCharacterFormat;
            if (format.Size == default(float))
            {
                format.Size = 12;
                format.Bold = false;
                format.FontName = "Times New Roman";
                format.FontColor = Color.Black;
                format.UnderlineColor = Color.Black;
            }

            // The address is copied first. For a bookmark link it is replaced below when the
            // source document has that bookmark.
            Hyperlink newHyperlink = new Hyperlink(session.DestinationDocument, Address);
            newHyperlink.IsBookmarkLink = IsBookmarkLink;
            if (IsBookmarkLink && Document.Bookmarks[Address] != null)
            {
                string destinationAddress;
                // The source bookmark name is mapped once per session. Every hyperlink to the same
                // bookmark then gets the same unique name in the destination, and any
                // later-exported bookmark can reuse that name.
                if (!session.Bookmarks.TryGetValue(Address, out destinationAddress))
                {
                    destinationAddress = session.DestinationDocument.Bookmarks.GenerateUniqueName(Address);
                    session.Bookmarks[Address] = destinationAddress;
                }
                newHyperlink.Address = destinationAddress;
            }
            newHyperlink.ScreenTip = ScreenTip;
            newHyperlink.TargetFrame = TargetFrame;

            // When this is false, the copy has no display content, only the target and tooltip
            // settings.
            if (includeTextBoxStroke)
            {
                foreach (Inline item in DisplayInlines)
                {                    
                    newHyperlink.DisplayInlines.Add((Inline)item.Export(session, true));
                }
            }

            return newHyperlink;
        }

        #endregion
    }

    /// <summary>
    /// This is a static helper that returns random byte arrays for use as initialization vectors.
    /// The private constructor keeps the class from being instantiated.
    /// </summary>
    internal sealed class IVGenerator
    {
        IVGenerator()
        {
        }

        static public byte[] GetIV()
        {
            // The default size is 16 bytes, for example a 128-bit block such as AES uses.
            return GetIV(16);
        }

        static public byte[] GetIV(int ivSize)
        {
            // A size of 0 gives an empty array. A negative size throws when the array is
            // allocated.
            byte[] iv = new byte[ivSize];
            // The bytes come from the cryptographic random generator, so each call returns fresh,
            // unpredictable bytes.
            RandomNumberGenerator.Fill(iv);

            return iv;
        }
    }
}
