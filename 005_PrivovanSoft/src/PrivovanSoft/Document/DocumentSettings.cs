using System;
using System.Linq;
using System.Text;

namespace PrivovanSoft.Document
{
    internal sealed class DocumentSettings
    {
        #region Private Members

        // view settings
        private int zoomPercentage;
        private ZoomType zoomType;

        // general settings
        private double defaultTabStop;
        private bool hasFacingPages;
        private bool useIndentAsNumberingTabStop;
        private CharacterSpacingControl charSpacing;

        // compatibility settings
        private bool useHtmlParagraphAutoSpacing;
        private bool splitPageBreakAndParagraphMark;
        private int compatibilityMode;

        // layout settings
        private bool mirrorMargins;

        // notes
        private NoteSettings endnote;
        private BlockCollection endnoteSeparator;
        private BlockCollection endnoteContinuationSeparator;
        private NoteSettings footnote;
        private BlockCollection footnoteSeparator;
        private BlockCollection footnoteContinuationSeparator;

        // document variables
        private DocumentVariablesDictionary variables;

        // revision xmls
        private bool trackRevisions;

        #endregion Private Members

        /// <summary>
        /// Builds the default separators and settings for a new document; Export calls this too and
        /// then overwrites the defaults.
        /// </summary>
        internal DocumentSettings(DocumentCore doc)
        {
            // initialize default separators

            Paragraph par = new Paragraph(
                doc,
                new SpecialCharacter(doc, SpecialCharacterType.NoteSeparator));
            // Separator paragraphs get no space after and single line spacing, so they take only
            // one line.
            par.ParagraphFormat.SpaceAfter = 0;
            par.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            par.ParagraphFormat.LineSpacing = 1;

            Paragraph contPar = new Paragraph(
                doc,
                new SpecialCharacter(doc, SpecialCharacterType.NoteContinuationSeparator));
            contPar.ParagraphFormat.SpaceAfter = 0;
            contPar.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            contPar.ParagraphFormat.LineSpacing = 1;

            // initialize settings

            this.endnote = new NoteSettings(NoteType.Endnote);
            this.endnoteSeparator = new BlockCollection(doc);
            this.endnoteSeparator.Add(par);
            this.endnoteContinuationSeparator = new BlockCollection(doc);
            this.endnoteContinuationSeparator.Add(contPar);

            this.footnote = new NoteSettings(NoteType.Footnote);
            this.footnoteSeparator = new BlockCollection(doc);
            // Footnote separators get their own deep clones, so the endnote and footnote
            // separators never share paragraph objects.
            this.footnoteSeparator.Add(par.Clone(true));
            this.footnoteContinuationSeparator = new BlockCollection(doc);
            this.footnoteContinuationSeparator.Add(contPar.Clone(true));

            this.variables = new DocumentVariablesDictionary();

            this.ZoomPercentage = 100;
            this.ZoomType = ZoomType.None;
            // 720 twips is half an inch, 36 points.
            this.DefaultTabStop = LengthUnitConverter.Convert(720.0, LengthUnit.Twip, LengthUnit.Point);
            this.CharacterSpacingControl = CharacterSpacingControl.DoNotCompress;
            this.HasFacingPages = false;
            this.UseIndentAsNumberingTabStop = true;
            this.UseHtmlParagraphAutoSpacing = true;
            this.MirrorMargins = false;
            this.SplitPageBreakAndParagraphMark = false;
            // 15 marks the newest compatibility level listed under CompatibilityMode.
            this.CompatibilityMode = 15;
            this.TrackRevisions = false;
        }

        #region Public Properties

        /// <summary>
        /// View setting. Gets or sets the document magnification.
        /// </summary>
        public int ZoomPercentage
        {
            get { return this.zoomPercentage; }
            set
            {
                // Values are clamped into 10..500 rather than rejected; for example 0 becomes 10
                // and 800 becomes 500.
                this.zoomPercentage = Math.Max(10, Math.Min(500, value));
            }
        }

        /// <summary>
        /// View setting. Gets or sets the magnification method.
        /// </summary>
        /// <summary>
        /// Settings that only the paginator reads.
        /// </summary>
        public PaginatorSettings Paginator { get; } = new PaginatorSettings();

        public ZoomType ZoomType
        {
            get { return this.zoomType; }
            set { this.zoomType = value; }
        }

        /// <summary>
        /// General setting (Measured in points). Specifies the default size for document tab stops.
        /// </summary>
        public double DefaultTabStop
        {
            get { return this.defaultTabStop; }
            set { this.defaultTabStop = value; }
        }

        /// <summary>
        /// General setting. Gets or sets a value indicating whether section paper & margin properties
        /// are each applicable to facing pages on independent basis so that odd/even page type page
        /// numbering and other related formatting is applied automatically.
        /// </summary>
        public bool HasFacingPages
        {
            get { return this.hasFacingPages; }
            set { this.hasFacingPages = value; }
        }

        /// <summary>
        /// General setting. Gets or sets a value indicating whether the positioning of new tab stops,
        /// set for a particular paragraph as part of list numbering, should be offset by the first line indent.
        /// In versions of the application prior to Word 2003, the automatic tab stops are set to the
        /// left indent of the paragraph.
        /// </summary>
        public bool UseIndentAsNumberingTabStop
        {
            get { return this.useIndentAsNumberingTabStop; }
            set { this.useIndentAsNumberingTabStop = value; }
        }

        /// <summary>
        /// General setting. Gets or sets the spacing of the characters in the document.
        /// </summary>
        public CharacterSpacingControl CharacterSpacingControl
        {
            get { return this.charSpacing; }
            set { this.charSpacing = value; }
        }

        /// <summary>
        /// Compatibility setting. Gets or sets a value indicating whether to enable automatic
        /// spacing when paragraphs have been marked up using the beforeAutospacing and/or afterAutospacing
        /// attributes. 
        /// In order to use the beforeAutospacing and afterAutospacing marked up properties on paragraphs,
        /// a document-level setting shall be used to indicate to the consuming application that it is
        /// allowed to use these properties of the paragraph.
        /// </summary>
        public bool UseHtmlParagraphAutoSpacing
        {
            get { return this.useHtmlParagraphAutoSpacing; }
            set { this.useHtmlParagraphAutoSpacing = value; }
        }

        /// <summary>
        /// Compatibility setting. Gets or sets a value indicating whether to split page break and
        /// paragraph mark. If this value is true, empty paragraph with a page break will be inserted
        /// instead of paragraph mark with a page break.
        /// In MS Word 97-2003 Dialog Box at Tools/Options/Compatibility Tab this setting is called:
        /// "Split page break and paragraph mark".
        /// </summary>
        public bool SplitPageBreakAndParagraphMark
        {
            get { return this.splitPageBreakAndParagraphMark; }
            set { this.splitPageBreakAndParagraphMark = value; }
        }

        /// <summary>
        /// Compatibility setting. Gets or sets the version of Word that is indicated by the compatibilityMode setting.
        /// According to OOXML specification the values have the following meaning: 9 = 97, 10 = 97 - 2003
        /// (with Service Pack 2), 11 = 2003, 12 = 2007, 14 = 2010, 15 = 2013.
        /// </summary>
        public int CompatibilityMode
        {
            get { return this.compatibilityMode; }
            set { this.compatibilityMode = value; }
        }

        /// <summary>
        /// Layout setting. Gets or sets a value indicating whether the margins on odd-numbered pages
        /// are mirrored on even-numbered pages. For example, if odd-numbered pages have a wider
        /// inside margin (toward the binding), then true causes the inside margin to be on the
        /// right of odd-numbered pages and on the left of even-numbered pages.
        /// </summary>
        public bool MirrorMargins
        {
            get { return this.mirrorMargins; }
            set { this.mirrorMargins = value; }
        }

        /// <summary>
        /// Gets document endnote settings.
        /// </summary>
        public NoteSettings Endnote
        {
            get { return this.endnote; }
        }

        /// <summary>
        /// Gets the blocks that represents separator for bottom of each endnote section.
        /// </summary>
        public BlockCollection EndnoteSeparator
        {
            get { return this.endnoteSeparator; }
        }

        /// <summary>
        /// Gets the blocks that represents continuation separator for bottom of each endnote section.
        /// The content of this property will be rendered if the footnote content will continue at
        /// the next page.
        /// </summary>
        public BlockCollection EndnoteContinuationSeparator
        {
            get { return this.endnoteContinuationSeparator; }
        }

        /// <summary>
        /// Gets document footnote settings.
        /// </summary>
        public NoteSettings Footnote
        {
            get { return this.footnote; }
        }

        /// <summary>
        /// Gets the blocks that represents separator for bottom of each page with footnotes.
        /// </summary>
        public BlockCollection FootnoteSeparator
        {
            get { return this.footnoteSeparator; }
        }

        /// <summary>
        /// Gets the blocks that represents continuation separator for bottom of each page with footnotes.
        /// The content of this property will be rendered if the footnote content will continue at
        /// the next page.
        /// </summary>
        public BlockCollection FootnoteContinuationSeparator
        {
            get { return this.footnoteContinuationSeparator; }
        }

        /// <summary>
        /// Gets the collection of document variables.
        /// </summary>
        public DocumentVariablesDictionary Variables
        {
            get { return this.variables; }
        }

        /// <summary>
        /// Gets or sets whether revisions are tracked in the document.
        /// </summary>
        public bool TrackRevisions
        {
            get { return this.trackRevisions; }
            set { this.trackRevisions = value; }
        }

        #endregion Public Properties

        #region Internal Methods

        internal DocumentSettings Export(ImportSession session)
        {
            DocumentCore doc = session.DestinationDocument;
            // The copy is built against the destination document, so its separators belong to that
            // document.
            DocumentSettings copy = new DocumentSettings(doc);

            copy.ZoomPercentage = this.ZoomPercentage;
            copy.ZoomType = this.ZoomType;

            copy.DefaultTabStop = this.DefaultTabStop;
            copy.HasFacingPages = this.HasFacingPages;
            copy.UseIndentAsNumberingTabStop = this.UseIndentAsNumberingTabStop;
            copy.CharacterSpacingControl = this.CharacterSpacingControl;

            copy.UseHtmlParagraphAutoSpacing = this.UseHtmlParagraphAutoSpacing;
            copy.SplitPageBreakAndParagraphMark = this.SplitPageBreakAndParagraphMark;
            copy.CompatibilityMode = this.CompatibilityMode;

            copy.MirrorMargins = this.MirrorMargins;

            copy.TrackRevisions = this.TrackRevisions;
            // Note settings are cloned, not shared, so changing one document's settings does not
            // change the other's.
            copy.endnote = this.endnote.Clone();
            copy.footnote = this.footnote.Clone();

            // The copy starts with the default separators from its constructor; they are cleared
            // so only the imported blocks remain.
            copy.endnoteSeparator.Clear();
            foreach (var element in this.endnoteSeparator)
            {
                // Blocks must be imported through the session into the destination document before
                // they can join its collections.
                var newElement = doc.Import(element, true, session);
                copy.endnoteSeparator.Add(newElement);
            }
            copy.endnoteContinuationSeparator.Clear();
            foreach (var element in this.endnoteContinuationSeparator)
            {
                var newElement = doc.Import(element, true, session);
                copy.endnoteContinuationSeparator.Add(newElement);
            }
            copy.footnoteSeparator.Clear();
            foreach (var element in this.footnoteSeparator)
            {
                var newElement = doc.Import(element, true, session);
                copy.footnoteSeparator.Add(newElement);
            }
            copy.footnoteContinuationSeparator.Clear();
            foreach (var element in this.footnoteContinuationSeparator)
            {
                var newElement = doc.Import(element, true, session);
                copy.footnoteContinuationSeparator.Add(newElement);
            }

            // Variables are added to the fresh, empty dictionary of the copy; both key and value
            // are strings, so the copy is independent.
            foreach (var kv in this.variables)
                copy.variables.Add(kv.Key, kv.Value);

            return copy;
        }

        #endregion Internal Methods
    }
}
