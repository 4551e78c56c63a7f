/*
 * Holds a whole document: its sections, styles, bookmarks, comments, properties, protection,
 * glossary and the default character and paragraph formats. The default formats point their
 * Resolving back at this document, so DefaultTryResolve can supply values that no other format
 * gives. Load picks a reader from the options, runs CheckLicense and may alter the loaded text.
 * SaveCore runs the same check, may insert a notice and alter text in this document itself, and
 * then hands the document to the writer. CloneElement builds a fresh document and copies formats,
 * styles, comments and sections through one shared ImportSession.
 */
using System.IO;
using PrivovanSoft.Document.MailMerging;
using System.Collections.Generic;
using System.Text;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Linq;
using System;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a document.
    /// </summary>
    internal sealed class DocumentCore : Element, IContentElement, IFormatResolving
    {
        /// <summary>
        /// Static and lazy: installed fonts are looked up once, on the first read of
        /// InstalledFonts, and that result is shared by every document. Lazy&lt;T&gt; built with
        /// its default constructor is thread-safe, so concurrent first reads still create only one
        /// instance.
        /// </summary>
        private static System.Lazy<InstalledFonts> _installedFonts = new System.Lazy<InstalledFonts>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentCore"/> class.
        /// </summary>
        public DocumentCore() : base(null)
        {
            // UTF-8 support for Core version
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // Each collection gets this document as its owner; base(null) gives the document
            // itself no parent.
            this.styles = new StyleCollection(this);
            this.sectionCollection = new SectionCollection(this);
            this.styleLink = new Dictionary<StyleType, Style>();
            this.bookmarks = new BookmarkCollection();
            this.documentProperties = new DocumentProperties();
            this.documentEditProtection = new DocumentEditProtection();
            this.documentWriteProtection = new DocumentWriteProtection();
            this.mailMerge = new MailMerge(this);
            this.revisions = new RevisionCollection();
            this.customXmlParts = new CustomXmlPartCollection(this);
            this.preservation = new Preservation(this);
            this.formatCache = new FormatCache();
            this.embeddedFonts = new FontCollection();
            this.settings = new DocumentSettings(this);
            this.comments = new CommentCollection(this);
            this.Glossary = null;
            this.GlossaryParts = new GlossaryDocumentPartDictionary(this);
            // Runs last and assigns through the DefaultCharacterFormat and DefaultParagraphFormat
            // setters, so both new formats get Resolving set to this document.
            this.InitializeDefaultProperties();
        }

        internal static InstalledFonts InstalledFonts => _installedFonts.Value;

        /// <summary>
        /// Only the section collection is exposed as content, so walks over content do not reach
        /// comments, the glossary or glossary parts.
        /// </summary>
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { return new ElementCollection[] { this.sectionCollection }; }
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get{ return ElementType.Document; }
        }

        /// <summary>
        /// Gets document sections.
        /// </summary>
        /// <seealso cref="Section"/> 
        public SectionCollection Sections
        {
            get { return this.sectionCollection; }
        }

        /// <summary>
        /// Gets or sets default character formatting of the document.
        /// </summary>
        public CharacterFormat DefaultCharacterFormat
        {
            get { return this.defaultCharacterFormat; }
            // Rejects null, so the default format is never null once the constructor has run.
            // Assigning the same instance again returns early. Otherwise the old format is
            // detached (Resolving = null) before the new one is attached, so only the current
            // default resolves through this document.
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (value == this.defaultCharacterFormat)
                    return;
                if (this.defaultCharacterFormat != null)
                    this.defaultCharacterFormat.Resolving = null;
                value.Resolving = this;
                this.defaultCharacterFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets default paragraph formatting of the document.
        /// </summary>
        public ParagraphFormat DefaultParagraphFormat
        {
            get { return this.defaultParagraphFormat; }
            // Same rules as DefaultCharacterFormat: null throws, the same instance is a no-op, and
            // the old format is detached before the new one gets Resolving = this.
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (value == this.defaultParagraphFormat)
                    return;
                if (this.defaultParagraphFormat != null)
                    this.defaultParagraphFormat.Resolving = null;
                value.Resolving = this;
                this.defaultParagraphFormat = value;
            }
        }

        /// <summary>
        /// Returns null in two cases: no style is registered for the type, or the registered style
        /// is not a T, because the "as" cast fails.
        /// </summary>
        internal T GetDefaultStyle<T>(StyleType styleType) where T : Style
        {
            Style style;
            if (this.styleLink.TryGetValue(styleType, out style))
                return style as T;
            return null;
        }

        /// <summary>
        /// Overwrites any earlier entry for the type; a null style is stored too and later comes
        /// back as null from GetDefaultStyle.
        /// </summary>
        internal void SetDefaultStyle(StyleType styleType, Style style)
        {
            this.styleLink[styleType] = style;
        }

        /// <summary>
        /// [obsolete] Use SetLicense()
        /// </summary>
        [Obsolete("Use the method SetLicense()")]
        public static String Serial { get; set; }
        /// <summary>
        /// Stores the key in the static Serial, so one call applies to every document in the
        /// process; CheckLicense reads it again on each load and save.
        /// </summary>
        public static void SetLicense(String license)
        {
            Serial = license;
        }

        /// <summary>
        /// Gets the document styles.
        /// </summary>
        public StyleCollection Styles
        {
            get { return this.styles; }
        }

        /// <summary>
        /// Gets the document bookmarks.
        /// </summary>
        /// <seealso cref="BookmarkStart"/> 
        /// <seealso cref="BookmarkEnd"/> 
        public BookmarkCollection Bookmarks
        {
            get { return this.bookmarks; }
        }

        public CommentCollection Comments
        {
            get { return this.comments; }
        }

        /// <summary>
        /// Gets the document properties.
        /// </summary>
        public DocumentProperties Properties
        {
            get { return this.documentProperties; }
        }

        /// <summary>
        /// Gets or sets the document settings.
        /// </summary>
        public DocumentSettings Settings
        {
            get { return this.settings; }
            // Unlike the default formats, this setter takes any value, including null, with no
            // check and no link back to the document.
            set { this.settings = value; }
        }

        /// <summary>
        /// Gets the document edit protection.
        /// </summary>
        public DocumentEditProtection EditProtection
        {
            get { return this.documentEditProtection; }
        }

        /// <summary>
        /// Gets the document write protection.
        /// </summary>
        public DocumentWriteProtection WriteProtection
        {
            get { return this.documentWriteProtection; }
        }

        public PrivovanSoft.Document.MailMerging.MailMerge MailMerge
        {
            get { return this.mailMerge; }
        }

        public RevisionCollection Revisions
        {
            get { return this.revisions; }
        }

        public CustomXmlPartCollection CustomXmlParts
        {
            get { return this.customXmlParts; }
        }

        /// <summary>
        /// Internal parts created once in the constructor; these accessors have no setters.
        /// </summary>
        internal Preservation Preservation { get { return this.preservation; } }
        internal FormatCache FormatCache { get { return this.formatCache; } }
        internal FontCollection EmbeddedFonts { get { return this.embeddedFonts; } }
        /// <summary>
        /// Null after construction; CloneElement deep-clones it, with children, whenever it is set.
        /// </summary>
        internal DocumentCore Glossary
        {
            get { return this.glossary; }
            set { this.glossary = value; }
        }

        /// <summary>
        /// Private setter: CloneElement on the source document replaces the clone's dictionary with
        /// an exported copy.
        /// </summary>
        internal GlossaryDocumentPartDictionary GlossaryParts { get; private set; }

        /// <summary>
        /// Backing field for Sections; GetContentRange and IContentElement.Content are both built
        /// on it.
        /// </summary>
        internal SectionCollection sectionCollection;

        /// <summary>
        /// Inlines, blocks, table cells, table rows and sections go into the section collection at
        /// the given position; any other element goes through InsertParentElement instead.
        /// </summary>
        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            if (element is Inline || element is Block || element is TableCell || element is TableRow || element is Section)
                return this.Sections.InsertElement(element, position);
            return this.InsertParentElement(element, position);
        }

        protected override ContentRange GetContentRange()
        {
            // The range runs from before to after the section collection, so the document's
            // content range covers all sections and nothing else.
            return new ContentRange(new ContentPosition(this.sectionCollection, ContentPositionType.Before), new ContentPosition(this.sectionCollection, ContentPositionType.After));
        }


        /// <summary>
        /// Copies all elements of this document to new document.
        /// </summary>
        protected override Element CloneElement(bool cloneChildren)
        {
            // The new document starts with its own constructor defaults, which the steps below
            // overwrite piece by piece.
            DocumentCore doc = new DocumentCore();
            // The glossary is cloned with its children whatever cloneChildren says, and stays null
            // when the source has none.
            doc.Glossary = this.Glossary?.Clone(true);
            doc.documentEditProtection = this.EditProtection.Clone();
            doc.documentWriteProtection = this.WriteProtection.Clone();
            // Property values are assigned key by key, so they overwrite the same keys in the new
            // document and leave its other keys as they are.
            foreach (var pair in this.Properties.Custom)
            {
                doc.Properties.Custom[pair.Key] = pair.Value;
            }
            foreach (var pair in this.Properties.BuiltIn)
            {
                doc.Properties.BuiltIn[pair.Key] = pair.Value;
            }

            foreach (var part in this.CustomXmlParts)
            {
                doc.CustomXmlParts.Add(part.Clone());
            }

            // One session serves formats, settings, styles, glossary parts, comments and sections,
            // so each source style or comment is mapped to a single copy in the new document.
            ImportSession session = new ImportSession(this, doc, StyleImportingMode.KeepSourceFormatting);

            // The exported formats go through the setters, so they become Resolving-linked to the
            // new document, not to this one.
            doc.DefaultCharacterFormat = (CharacterFormat)this.DefaultCharacterFormat.Export(session);
            doc.DefaultParagraphFormat = (ParagraphFormat)this.DefaultParagraphFormat.Export(session);
            doc.settings = this.Settings.Export(session);
            // Links default styles and each information  about default style for this document  (Normal, Def_List etc.)
            foreach (KeyValuePair<StyleType, Style> pair in this.styleLink)
            {
                // GetOrAddStyle returns the destination copy of each source style, so the
                // default-style links point into the new document's styles rather than back into
                // this one.
                doc.styleLink[pair.Key] = session.GetOrAddStyle(pair.Value);
            }
            doc.GlossaryParts = this.GlossaryParts.Export(session);

            // When this is false, the clone keeps formats, settings, style links, properties,
            // custom XML and glossary, but has no comments and no sections.
            if (cloneChildren)
            {
                foreach (Comment comment in this.Comments)
                {
                    // Comments the session already maps are skipped, so each comment is added only
                    // once.
                    if (!session.Comments.ContainsKey(comment))
                    {
                        Comment importedComment = doc.Import<Comment>(comment, true, session);
                        doc.Comments.Add(importedComment);
                    }
                }
                // Sections are imported after the comments, so the session already holds the
                // comment mapping when the section content is exported.
                foreach (Section section in this.Sections)
                {
                    Section importedSection = doc.Import<Section>(section, true, session);
                    doc.Sections.Add(importedSection);
                }
            }

            return doc;
        }

        /// <summary>
        /// Typed public wrapper over CloneElement.
        /// </summary>
        public DocumentCore Clone(bool cloneChildren)
        {
            return (DocumentCore)this.CloneElement(cloneChildren);
        }

        /// <summary>
        /// Throws ArgumentException unless the element belongs to the session's source document and
        /// this document is its destination. The "as" cast returns null if Export yields some other
        /// type.
        /// </summary>
        public T Import<T>(T element, bool isKeepSourceFormatting, ImportSession session) where T : Element
        {
            if (element.Document != session.SourceDocument || this.Document != session.DestinationDocument)
                throw new ArgumentException("Element source document or destination document is inconsistent with the session.");
            return element.Export(session, isKeepSourceFormatting) as T;
        }
        /// <summary>
        /// Creates a new session on every call, so separate calls share no style or comment
        /// mapping. To import many elements together, use the overload that takes a session.
        /// </summary>
        public T Import<T>(T element, bool isKeepSourceFormatting) where T : Element
        {
            var session = new ImportSession(element.Document, this);
            return element.Export(session, isKeepSourceFormatting) as T;
        }

        /// <summary>
        /// "name version" of this library, as the DOCX writer records it as the application.
        /// </summary>
        internal static string GetExecutingAssemblyAndVersion()
        {
            // Joins the name and version with one space; the third output is not used here.
            LicensingV23.GetAssemblyNameAndVersion(out string assemName, out string assemVersion, out string appName);
            return assemName + " " + assemVersion;
        }

        /// <summary>
        /// licType 0 takes the first branch; any other value takes the second, where 1 gives the
        /// expired-key note and anything else gives the invalid-key note. Both branches add a
        /// section when there is none and build a floating shape in front of text near the
        /// bottom-right of the last section's page. XML output gets the text instead, appended at
        /// the end of the body.
        /// </summary>
        internal void AddTrialNotice(int licType = 0, SaveOptions saveOptions = null)
        {
            string licFont = InstalledFonts.DefaultFontFamily;

            // Define Debug, Demo info.
            LicensingV23.GetAssemblyNameAndVersion(out string assemName, out var assemVersion, out string appName);
            if (licType == 1)
                appName = "Document .NET for .NET Core";

            if (licType == 0) //trial
            {
                // appName is later passed as the second argument of the Hyperlink built below.
                appName = " (Free version with Demo limitation)";
                string s = assemName + " " + assemVersion + "-";

                // Guarantees a last section, so GetLastElement never runs on an empty collection.
                if (this.Sections.Count == 0)
                    this.Sections.Add(new Section(this));
                Section lastSection = (Section)this.Sections.GetLastElement();
                Paragraph paragraph;
                Shape licenseShape;
                {
                    // Get width of information block.
                    int licIcon = 1;
                    // Scale unit: the page width is cast to int, divided by 100 with integer
                    // division, and 1 is added. With a 612 by 792 point page: 612/100 = 6, so
                    // licIcon = 7. The shape is then 490 wide and 42 + 3 = 45 high, placed at left
                    // 612 - 539 = 73 and top 792 - 56 = 736.
                    licIcon = (int)lastSection.PageSetup.PageWidth / 100 + 1;

                    // Add Shape.
                    licenseShape = new Shape(this, Drawing.Layout.Floating(new HorizontalPosition(lastSection.PageSetup.PageWidth - 77 * licIcon,
                                LengthUnit.Point, HorizontalPositionAnchor.Page),
                            new VerticalPosition(lastSection.PageSetup.PageHeight - 8 * licIcon,
                                LengthUnit.Point, VerticalPositionAnchor.Page),
                            new PrivovanSoft.Document.Drawing.Size(70 * licIcon, 6 * licIcon + licIcon / 2)));
                    ((FloatingLayout)licenseShape.Layout).WrappingStyle = WrappingStyle.InFrontOfText;
                    // No outline and a white solid fill, so the box hides whatever page content
                    // lies beneath it.
                    licenseShape.Outline.Fill.SetEmpty();
                    licenseShape.Fill.SetSolid(Color.White);

                    // Single line spacing with no space before or after. Each paragraph gets its
                    // own Clone, so the two paragraphs never share one format instance.
                    ParagraphFormat format = new ParagraphFormat()
                    { LineSpacing = 1, SpaceAfter = 0, SpaceBefore = 0 };
                    paragraph = new Paragraph(this) { ParagraphFormat = format.Clone() };
                    Paragraph paragraph2 = new Paragraph(this) { ParagraphFormat = format.Clone() };

                    // Font size is 2 * licIcon points, for example 14 when licIcon is 7.
                    CharacterFormat character = new CharacterFormat()
                    {
                        Size = 2 * licIcon,
                        FontName = licFont,
                        FontColor = Color.Blue,
                        UnderlineStyle = UnderlineType.Single,
                        Bold = true
                    };
                    Hyperlink link = new Hyperlink(this, appName, new Inline[] { new Run(this, "Demo version") { CharacterFormat = character } });

                    // Inserting the paragraph at the end of the shape text returns a position
                    // inside it. Each Insert returns the position after what it added, so the
                    // chain writes the text, then " - ", then the link, in order.
                    ContentPosition position = licenseShape.Text.Blocks.Content.End.Insert(paragraph.Content).Insert(s,
                        new CharacterFormat() { Size = 2 * licIcon, FontName = licFont, FontColor = Color.Black, Bold = true });
                    position.Insert(" - ", new CharacterFormat() { Size = 2 * licIcon, FontName = licFont, FontColor = Color.Black })
                        .Insert(link.Content);

                    // Second row - add information about Purchase the license.
                    if (DateTime.Now.Second % 2 == 0)
                        licenseShape.Text.Blocks.Content.End.Insert(paragraph2.Content).
                            Insert("Please purchase the license to remove the restrictions",
                                new CharacterFormat() { Size = 2 * licIcon, FontName = licFont, FontColor = Color.Black });

                    // For XML output the shape is never inserted. The text of each of its
                    // paragraphs is appended at the document end as a cell followed by a
                    // paragraph, and the return skips the shape insertion below.
                    if (saveOptions != null && saveOptions is XmlSaveOptions)
                    {
                        // Add Watermark to all pages because this is Xml.
                        DocumentBuilder builder = new DocumentBuilder(this);
                        builder.MoveToDocumentEnd();
                        foreach (Paragraph par in licenseShape.Text.Blocks)
                        {
                            builder.InsertCell();
                            builder.InsertParagraph(par.Content.GetText(String.Empty, true, true, true, true));
                        }
                        return;
                    }
                    // Every other output format gets the floating shape appended at the end of the
                    // document body.
                    this.Content.End.Insert(licenseShape);
                }
            }
            else
            {
                // Only the message differs by licType; the layout code below is shared by both
                // license-key cases.
                string note = String.Empty;
                if (licType == 1) // obsolete
                {
                    note = $"License key expired - {assemName}-{assemVersion} (Please get a new license key)";
                }
                else
                {
                    note = $"Invalid license key - {assemName}-{assemVersion}";
                }

                #region Add Licence Notice
                if (this.Sections.Count == 0)
                    this.Sections.Add(new Section(this));
                Section lastSection = (Section)this.Sections.GetLastElement();
                Shape licenseShape;
                // Get width of information block.
                int licIcon = 1;
                // Same scale rule as the trial branch. With a 612 by 792 point page, licIcon = 7,
                // so the left edge sits at 612 - 357 = 255, the top at 792 - 77 = 715, and the box
                // is 73 high.
                licIcon = (int)lastSection.PageSetup.PageWidth / 100 + 1;

                // Add Shape.
                licenseShape = new Shape(this, Drawing.Layout.Floating(new HorizontalPosition(lastSection.PageSetup.PageWidth - 50 * licIcon - licIcon,
                            LengthUnit.Point, HorizontalPositionAnchor.Page),
                        new VerticalPosition(lastSection.PageSetup.PageHeight - 10 * licIcon - licIcon,
                            LengthUnit.Point, VerticalPositionAnchor.Page),
                        new PrivovanSoft.Document.Drawing.Size(80 * licIcon, 10 * licIcon + licIcon / 2)));
                ((FloatingLayout)licenseShape.Layout).WrappingStyle = WrappingStyle.InFrontOfText;
                // No outline and a white fill, matching the trial box.
                licenseShape.Outline.Fill.SetEmpty();
                licenseShape.Fill.SetSolid(Color.White);

                ParagraphFormat format = new ParagraphFormat()
                { LineSpacing = 1, SpaceAfter = 0, SpaceBefore = 0 };
                // Three paragraphs, each with its own clone of the zero-spacing format; each holds
                // one line of the notice.
                Paragraph par1 = new Paragraph(this) { ParagraphFormat = format.Clone() };
                Paragraph par2 = new Paragraph(this) { ParagraphFormat = format.Clone() };
                Paragraph par3 = new Paragraph(this) { ParagraphFormat = format.Clone() };

                CharacterFormat character = new CharacterFormat()
                {
                    Size = 2 * licIcon,
                    FontName = licFont,
                    FontColor = Color.Blue,
                    UnderlineStyle = UnderlineType.Single
                };

                // Each line is appended as a new paragraph at the current end of the shape text,
                // so the lines keep the order of these statements.
                licenseShape.Text.Blocks.Content.End.Insert(par1.Content).
                    Insert("This document is revised with a non-valid license key", new CharacterFormat() { Size = 2 * licIcon, FontName = licFont, FontColor = Color.Black, Bold = true });

                licenseShape.Text.Blocks.Content.End.Insert(par2.Content).
                    Insert("If your license key is valid, please contact us at support@vendor.example", new CharacterFormat() { Size = 2 * licIcon, FontName = licFont, FontColor = Color.Black, Bold = true });

                licenseShape.Text.Blocks.Content.End.Insert(par3.Content).
                    Insert(note, new CharacterFormat() { Size = 2 * licIcon, FontName = licFont, FontColor = Color.Black, Bold = true });

                // XML output gets the paragraph texts as cells and paragraphs at the document end,
                // and the return skips the shape insertion.
                if (saveOptions != null && saveOptions is XmlSaveOptions)
                {
                    // Add Watermark to all pages because this is Xml.
                    DocumentBuilder builder = new DocumentBuilder(this);
                    builder.MoveToDocumentEnd();
                    foreach (Paragraph par in licenseShape.Text.Blocks)
                    {
                        builder.InsertCell();
                        builder.InsertParagraph(par.Content.GetText(String.Empty, true, true, true, true));
                    }
                    return;
                }
                // The notice shape goes to the end of the document body.
                this.Content.End.Insert(licenseShape);
                #endregion
            }
        }

        /// <summary>
        /// Adds some characters with different cases in text and background randomly.
        /// </summary>
        internal void AddRandomTrialBg()
        {
            // For each paragraph with inlines, a 1-in-15 draw decides whether it is processed. For
            // a chosen paragraph the first Run or Field is scanned in 100-character blocks; in
            // each block a random 5-character window is picked, and if it falls in a plain Run
            // that Run is split and the first piece gets a random background color.
            Inline elem;
            Random r = new Random();

            int totalParas = this.GetChildElements(true, ElementType.Paragraph).Count();
            foreach (Paragraph par in this.GetChildElements(true, ElementType.Paragraph))
            {
                // Random.Next(15) returns 0 to 14, so the test is true for about one paragraph in
                // 15.
                if (par.Inlines.Count > 0 && r.Next(15) == 1)
                {
                    Inline firstInline = par?.Inlines?.FirstOrDefault(el => el is Run || el is Field);
                    if (firstInline is not null)
                    {
                        var contentStart = new ContentRangeSearch(firstInline.Content);
                        // step is fixed at 5 and i advances by 100. For text length 230 the
                        // windows start in [0,95), [100,195) and [200,225); i = 300 exceeds 225
                        // and stops the loop. Text shorter than 5 characters gets no window.
                        for (int step = 5, i = 0; i <= contentStart.TextLength - step; i += 100)
                        {
                            // The upper bound is capped at TextLength - step, so the 5-character
                            // window never runs past the end of the content.
                            int pos = r.Next(i, Math.Min(i + 100 - step, contentStart.TextLength - step));
                            // A 5-character range starting at pos; the parent of its start
                            // position decides which inline is changed.
                            ContentRange range = contentStart.GetSubrange(pos, step);
                            elem = range.Start.Parent as Inline;
                            // Windows that contain "://" or start in a Field count as links and
                            // are left unchanged.
                            bool isHyper = range.Find("://").FirstOrDefault() != null;
                            if (elem is Field)
                                isHyper = true;   // Links           
                            CharacterFormat cf;
                            if (elem is Run run)
                                cf = run.CharacterFormat;
                            else if (elem is SpecialCharacter specChar)
                                cf = specChar.CharacterFormat;
                            else if (elem is Field field)
                                cf = field.CharacterFormat;
                            else if (elem is ShapeBase shapeBase)
                                cf = shapeBase.CharacterFormat;
                            else if (elem is AbsolutePositionTabCharacter tableChar)
                                cf = tableChar.CharacterFormat;
                            else
                                cf = par.CharacterFormatForParagraphMark;
                            // Any exception is swallowed, so that window is skipped. For example,
                            // Remove(step) throws when the run's own text is shorter than 5
                            // characters.
                            try
                            {
                                if (!isHyper && elem is Run)
                                {
                                    // The background color is drawn at random from this list of
                                    // hex strings.
                                    List<string> listColors = new List<string>() { "#eeece1", "#1f497d", "#f79646", "#c0504d", "#4bacc6", "#4f81bd", "#c0504d", "#9bbb59", "#8064a2", "#f79646" };
                                    Run firstPart = ((Run)elem).Clone();
                                    Run secondPart = ((Run)elem).Clone();
                                    // The split is made at index step of the run's own text, not
                                    // at pos, so the first piece holds the run's first 5
                                    // characters.
                                    firstPart.Text = firstPart.Text.Remove(step);
                                    secondPart.Text = secondPart.Text.Remove(0, step);
                                    firstPart.CharacterFormat.BackgroundColor = new Color(listColors[r.Next(listColors.Count - 1)]);
                                    // The original run is removed and the two pieces are inserted
                                    // at its old index, so their order in the paragraph is kept.
                                    InlineCollection conts = elem.ParentCollection;
                                    int index = conts.IndexOf(elem);
                                    conts.RemoveAt(index);
                                    conts.Insert(index, firstPart);
                                    conts.Insert(index + 1, secondPart);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each paragraph with inlines, a 1-in-150 draw decides whether to act. In a chosen
        /// paragraph the first case-insensitive ".NET" match is rewritten with a fixed casing. Any
        /// exception ends the whole pass silently.
        /// </summary>
        internal void AddRandomTrialText()
        {
            try
            {
                Random r = new Random();

                int totalParas = this.GetChildElements(true, ElementType.Paragraph).Count();
                // LINQ Reverse buffers the whole sequence before it yields anything, so replacing
                // text inside the loop cannot disturb the enumeration.
                foreach (Paragraph par in this.GetChildElements(true, ElementType.Paragraph).Reverse())
                {
                    if (par.Inlines.Count > 0 && r.Next(150) == 1)
                    {
                        // Only the first match in the paragraph is replaced. The replacement text
                        // depends on char.IsUpper applied to the first character of the matched
                        // text.
                        Regex regex = new Regex(@"\.NET", RegexOptions.IgnoreCase);
                        var match = par.Content.Find(regex).FirstOrDefault();
                        if (match != null)
                        {
                            if (char.IsUpper(match.ToString()[0]))
                                match.Replace(".net");
                            else
                                match.Replace(".Net");
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Get from the serial the whole information about app, version and Trial/Commerc version.
        /// </summary>
        internal static LicensingV23.SerialType CheckLicense(object obj)
        {
            // Maps the options object to a format family; unlisted types, null included, keep the
            // Docx default. XmlSaveOptions has no load counterpart, and PaginatorOptions maps to
            // Images.
            SupportedFormats qqq = SupportedFormats.Docx;
            if (obj is DocxLoadOptions || obj is DocxSaveOptions)
                qqq = SupportedFormats.Docx;
            else if (obj is PdfLoadOptions || obj is PdfSaveOptions)
                qqq = SupportedFormats.Pdf;
            else if (obj is RtfLoadOptions || obj is RtfSaveOptions)
                qqq = SupportedFormats.Rtf;
            else if (obj is HtmlLoadOptions || obj is HtmlSaveOptions)
                qqq = SupportedFormats.Html;
            else if (obj is XmlSaveOptions)
                qqq = SupportedFormats.Xml;
            else if (obj is TxtLoadOptions || obj is TxtSaveOptions)
                qqq = SupportedFormats.Txt;
            else if (obj is PaginatorOptions)
                qqq = SupportedFormats.Images;

            // Any exception, including one caused by an unset Serial, and any product value not in
            // the switch all fall through to Trial.
            try
            {
                // The product encoded in the key decides which formats it covers; GetSerialType
                // then gives the key's own type for covered formats.
                var test = LicensingV23.GetAppName(Serial);
                switch (test)
                {
                    case LicensingV23.AppNameNew.DemoAll:
                    case LicensingV23.AppNameNew.DocumentTotal:
                        return LicensingV23.GetSerialType(Serial);

                    // Standard keys cover Docx, Rtf, Html and Txt. For example, saving with
                    // PdfSaveOptions under such a key returns Trial.
                    case LicensingV23.AppNameNew.DocumentStandard:
                        if (qqq == SupportedFormats.Docx || qqq == SupportedFormats.Rtf ||
                            qqq == SupportedFormats.Html || qqq == SupportedFormats.Txt)
                        {
                            return LicensingV23.GetSerialType(Serial);
                        }
                        return LicensingV23.SerialType.Trial;

                    case LicensingV23.AppNameNew.PDFMetamorphosis:
                        return LicensingV23.GetSerialType(Serial);

                    case LicensingV23.AppNameNew.ExceltoPDF:
                        return LicensingV23.GetSerialType(Serial);

                    case LicensingV23.AppNameNew.HtmlToRtf:
                        return LicensingV23.GetSerialType(Serial);

                    case LicensingV23.AppNameNew.PdfFocusTotal:
                        return LicensingV23.GetSerialType(Serial);

                    // These keys cover the text formats and XML but not Pdf or Images.
                    case LicensingV23.AppNameNew.PdfFocusOffice:
                    case LicensingV23.AppNameNew.PdfFocusHtml:
                        if (qqq == SupportedFormats.Docx || qqq == SupportedFormats.Rtf || qqq == SupportedFormats.Txt
                            || qqq == SupportedFormats.Html || qqq == SupportedFormats.Xml)
                        {
                            return LicensingV23.GetSerialType(Serial);
                        }
                        return LicensingV23.SerialType.Trial;

                    // Only PaginatorOptions, which maps to Images, is covered by this key.
                    case LicensingV23.AppNameNew.PdfFocusPicasso:
                        if (qqq == SupportedFormats.Images)
                        {
                            return LicensingV23.GetSerialType(Serial);
                        }
                        return LicensingV23.SerialType.Trial;
                }
            }
            catch { }
            // Also reached when the switch matches no case and does not return.
            return LicensingV23.SerialType.Trial;
        }

        public DocumentPaginator GetPaginator(PaginatorOptions options)
        {
            return new DocumentPaginator(this, options, int.MaxValue);
        }

        /// <summary>
        /// Uses a fresh PaginatorOptions, so pagination runs with default options.
        /// </summary>
        public DocumentPaginator GetPaginator()
        {
            return this.GetPaginator(new PaginatorOptions());
        }

        /// <summary>
        /// options must not be null, or options.Reader throws NullReferenceException. A null reader
        /// throws NotSupportedException. A FileFormatException becomes an IOException with the same
        /// message; other exceptions pass through unchanged.
        /// </summary>
        public static DocumentCore Load(Stream stream, LoadOptions options)
        {
            // require options
            DocumentCore doc;
            IDocumentReader reader = options.Reader;
            if (reader == null) throw new NotSupportedException();
            try
            {
                doc = reader.LoadDocument(stream, options);

                // License checking
                var licType = CheckLicense(options);
                // For Obsolete or Trial keys the loaded document is altered before it is returned.
                if (licType == LicensingV23.SerialType.Obsolete ||
                    licType == LicensingV23.SerialType.Trial)
                {
                    doc.AddRandomTrialText();
                }
                return doc;
            }
            catch (FileFormatException ex) { throw new IOException(ex.Message, ex); }
        }

        public static DocumentCore Load(string fileName, LoadOptions options)
        {
            // We need to work with a web = HTML links as well
            bool isURL = false;
            if (!string.IsNullOrEmpty(fileName) && fileName.StartsWith("http"))
            {
                isURL = true;
            }

            // require options
            if (options is HtmlLoadOptions)
            {
                // Detect if we expect to get the Base address for the Images.
                if (string.IsNullOrEmpty((options as HtmlLoadOptions).BaseAddress) && isURL == false)
                {
                    (options as HtmlLoadOptions).BaseAddress = Path.GetDirectoryName(fileName);
                }
                else if (isURL == true)
                {
                    (options as HtmlLoadOptions).BaseAddress = new Uri(fileName).AbsoluteUri;
                }
            }

            // At this point HTML options hold a base address. For a URL, its absolute form
            // replaces any given value. For a file with no base address, the file's directory is
            // used. A base address already set for a file is kept.
            DocumentCore doc;

            if (isURL)
            {
                // The URL response is read as a stream and closed by the using block once Load
                // returns.
                System.Net.WebClient Client = new System.Net.WebClient();
                using (Stream stream = Client.OpenRead(fileName))
                    doc = Load(stream, options);
            }

            else
            {
                // FileShare.Read lets other readers open the file at the same time but blocks
                // writers while loading.
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    doc = Load(stream, options);
            }
            return doc;
        }

        /// <summary>
        /// The options are chosen from the file extension, with LoadOptions.DocxDefault passed as
        /// the fallback.
        /// </summary>
        public static DocumentCore Load(string fileName)
        {
            return Load(fileName, LoadOptions.GetOptionsByExtension(fileName, LoadOptions.DocxDefault));
        }

        /// <summary>
        /// The notice and text changes are applied to this document, not to a copy. The in-memory
        /// document keeps them after saving, and every further save inserts another notice.
        /// </summary>
        private void SaveCore(Stream stream, SaveOptions options)
        {
            // require options
            var writer = options.Writer;
            // A null writer throws NotSupportedException before the try, so it is not wrapped. Any
            // exception inside the try, including one from the license step, becomes an
            // IOException.
            if (writer == null) throw new NotSupportedException();
            try
            {
                // License Checking
                var licType = CheckLicense(options);
                if (licType == LicensingV23.SerialType.Obsolete)
                {
                    this.AddRandomTrialText();
                    // Add Licensing Notice
                    this.AddTrialNotice(1, options);
                }
                else if (licType == LicensingV23.SerialType.Trial)
                {
                    this.AddRandomTrialText();
                    // Add watermark, ads
                    this.AddTrialNotice(0, options);
                }

                // The stream is flushed but not closed; the caller owns it.
                writer.SaveDocument(this, stream, options);
                stream.Flush();
            }
            catch (Exception ex) { throw new IOException(ex.Message, ex); }
        }

        public void Save(Stream stream, SaveOptions options)
        {
            // An empty FileNameForSave marks a stream save. Note that the caller's options object
            // is changed.
            options.FileNameForSave = string.Empty;
            SaveCore(stream, options);
        }

        public void Save(string fileName, SaveOptions options)
        {
            // File.Create truncates an existing file. FileNameForSave is set before SaveCore so
            // the writer can see the path, and the stream is disposed after writing.
            using (FileStream stream = File.Create(fileName))
            {
                options.FileNameForSave = fileName;
                SaveCore(stream, options);
            }
        }

        /// <summary>
        /// The cast runs before the try, so a writer that is not an ImageWriter throws
        /// InvalidCastException unwrapped. Files are named pageN plus an extension taken from
        /// ImageFormat; N increments only for non-null bitmaps, so [bitmap, null, bitmap] gives
        /// page1 and page2.
        /// </summary>
        private void SaveCore(string dir, ImageSaveOptions options)
        {
            // require options
            ImageWriter writer = (ImageWriter)options.Writer;
            if (writer == null) throw new NotSupportedException();
            try
            {
                // Save Images to dir
                System.Drawing.Bitmap[] pages;
                writer.SaveDocument(this, out pages, options);
                int i = 1;
                // CreateDirectory does nothing if the directory already exists, so saving into an
                // existing folder works.
                Directory.CreateDirectory(dir);
                foreach (System.Drawing.Bitmap item in pages)
                {
                    if (item != null)
                    {
                        item.Save(Path.Combine(dir, "page" + (i++).ToString() + "." + options.ImageFormat), options.ImageFormat);
                    }
                }
            }
            catch (Exception ex) { throw new IOException(ex.Message, ex); }
        }

        /// <summary>
        /// The argument is typed SaveOptions, so overload resolution picks Save(string,
        /// SaveOptions), which creates a file at this path rather than calling the image SaveCore.
        /// </summary>
        public void Save(string dir)
        {
            this.Save(dir, SaveOptions.GetOptionsByExtension(dir));
        }

        /// <summary>
        /// Calculates the document list items.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ListItem> CalculateListItems()
        {
            // Same as CalculateListItems(true): list numbers are calculated.
            return new ListItemCollection(this, true);
        }

        /// <summary>
        /// Calculates the document list items.
        /// </summary>
        /// <param name="calculateListNumbers">if the value is <b>false</b> then <see cref="ListItem.Number"/> 
        /// return <b>null</b> value.</param>
        public IEnumerable<ListItem> CalculateListItems(bool calculateListNumbers)
        {
            return new ListItemCollection(this, calculateListNumbers);
        }

        /// <summary>
        /// Calculates/recalculates the value of document properties: <see cref="DocumentProperties.BuiltInDocumentPropertyCollection.Pages"/>,
        /// <see cref="DocumentProperties.BuiltInDocumentPropertyCollection.Characters"/>, <see cref="DocumentProperties.BuiltInDocumentPropertyCollection.Words"/> 
        /// and <see cref="DocumentProperties.BuiltInDocumentPropertyCollection.Paragraphs"/>.
        /// </summary>
        public void CalculateStats()
        {
            // Counting pages means paginating the whole document, which is the costly part of this
            // method.
            this.Properties.BuiltIn[BuiltInDocumentProperty.Pages] = this.GetPaginator().Pages.Count().ToString();

            string text;
            int words, parasCount;
            int chars, charsWithSpaces;
            words = parasCount = chars = charsWithSpaces = 0;
            // Words are runs of word characters. For "Hello, world 42" that gives 3 words, 13
            // characters without whitespace and 15 with spaces.
            var regex = new Regex(@"\w+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            foreach (var section in this.Sections)
                foreach (Paragraph paragraph in section.Blocks.GetElements(true, ElementType.Paragraph))
                    if (paragraph.Inlines.Count > 0)
                    {
                        // Paragraphs with no inlines are skipped completely, so they add neither
                        // text nor paragraph count.
                        text = paragraph.Content.GetText(String.Empty, true, true, true, false);
                        words += regex.Matches(text).Count;
                        chars += text.Count(c => !Char.IsWhiteSpace(c));
                        charsWithSpaces += text.Length;
                        parasCount++;
                    }

            // Counts are stored as strings in the built-in properties, overwriting earlier values.
            this.Properties.BuiltIn[BuiltInDocumentProperty.Characters] = chars.ToString();
            this.Properties.BuiltIn[BuiltInDocumentProperty.CharactersWithSpaces] = charsWithSpaces.ToString();
            this.Properties.BuiltIn[BuiltInDocumentProperty.Words] = words.ToString();
            this.Properties.BuiltIn[BuiltInDocumentProperty.Paragraphs] = parasCount.ToString();
        }

        /// <summary>
        /// Character formats try the default character format and paragraph formats try the default
        /// paragraph format; suggested is passed to tryResolve unchanged. A failed resolve, or any
        /// other format type, returns default(T1).
        /// </summary>
        internal T1 DefaultTryResolve<T1>(Format format, ResolveMethod<T1> tryResolve, params object[] suggested)
        {
            if (format is CharacterFormat)
            {
                T1 result;
                if (tryResolve(this.DefaultCharacterFormat, out result, suggested))
                    return result;
                return default(T1);
            }

            if (format is ParagraphFormat)
            {
                T1 result;
                if (tryResolve(this.DefaultParagraphFormat, out result, suggested))
                    return result;
                return default(T1);
            }
            return default(T1);
        }

        /// <summary>
        /// Assigns through the setters, so each new default format is linked to this document
        /// before its values are set.
        /// </summary>
        private void InitializeDefaultProperties()
        {
            this.DefaultCharacterFormat = new CharacterFormat();
            this.DefaultCharacterFormat.Size = 11;
            this.DefaultCharacterFormat.FontName = "Calibri";

            this.DefaultParagraphFormat = new ParagraphFormat();
            this.DefaultParagraphFormat.SpaceAfter = 8;
            // The paragraph line spacing and rule in Microsoft Word 2007 for newly created documents differ from the ones in Word 2003
            // set the line spacing to "Auto" with a value 1.08.
            this.DefaultParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            // Pairs with LineSpacingRule.Multiple, so the value acts as a multiple of single
            // spacing.
            this.DefaultParagraphFormat.LineSpacing = 1.0791666666666666;
        }

        private StyleCollection styles;
        /// <summary>
        /// Maps a style type to the document's default style of that type; filled by
        /// SetDefaultStyle and remapped through the import session when cloning.
        /// </summary>
        private Dictionary<StyleType, Style> styleLink;

        private BookmarkCollection bookmarks;
        private CommentCollection comments;
        private DocumentProperties documentProperties;
        private DocumentSettings settings;
        private DocumentEditProtection documentEditProtection;
        private DocumentWriteProtection documentWriteProtection;
        private MailMerge mailMerge;
        private RevisionCollection revisions;
        /// <summary>
        /// Readonly: the collection is created once in the constructor, and clones add copies to
        /// their own collection.
        /// </summary>
        private readonly CustomXmlPartCollection customXmlParts;
        private Preservation preservation;
        private FormatCache formatCache;
        private FontCollection embeddedFonts;
        /// <summary>
        /// Never null after construction, because the setters reject null.
        /// </summary>
        private CharacterFormat defaultCharacterFormat;
        private ParagraphFormat defaultParagraphFormat;
        /// <summary>
        /// Null unless the Glossary setter or CloneElement assigns it.
        /// </summary>
        private DocumentCore glossary;
    }
}
