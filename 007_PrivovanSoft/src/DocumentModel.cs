/*
 * Holds the root of a document tree: its top-level sections, its default character and paragraph
 * formats, and document-wide tables such as styles, numbering, fonts, properties and header/footer
 * data, each created once in the constructor and owned by this instance. Loading goes from a file
 * path or web address to a stream, then to a parser that the load options supply. Saving asks
 * GetFormatCompatibility for a license state based on the static CurrentFile value, may first add
 * notice content to this very document through CreateExportParts, and then hands the document to
 * the format writer. CreateCopy builds a new instance and moves formats, styles and sections
 * across through a ReferenceResolver, so references point into the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Represents a document.
/// </summary>
internal sealed partial class DocumentModel : TreeNode2, ContainerNode4, Context
{
    #region fields

    /// <summary>
    /// The default formats start null and are set by InitializeDefaults; replace them only through
    /// the setters, which move the context binding from the old object to the new one.
    /// </summary>
    CacheSettings _characterFormat;
    ObjectStyle _paragraphFormat;

    /// <summary>
    /// Per-kind extension bindings; at most one per AcKind, because a later set replaces the
    /// earlier one.
    /// </summary>
    Dictionary<AcKind, Binding> _extensions;

    NameIndex _pageSetup;
    DocumentSettings2 _settings;
    ServiceHost _documentProperties;
    SynthSettings _numbering;
    SelectionState2 _fontTable;
    GraphicsState _styleSheet;
    FieldMerger _fieldCollection;
    ItemCollection2 _revisionLog;
    readonly NamedItemCollection3 _contentItems;
    OwnedBytes _layoutEngine;
    BufferSet3 _printSettings;
    readonly KeyNormalizedMap _resourceCache;

    #endregion

    #region defaults

    /// <summary>
    /// Shared by every instance rather than kept per document; GetFormatCompatibility passes this
    /// value to LicenseValidator on each save.
    /// </summary>
    internal static string CurrentFile;
    #endregion

    #region common

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public DocumentModel() : base(null)
    {
        // Makes the legacy code-page encodings available through Encoding.GetEncoding, which is
        // not the case by default on .NET Core.
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        _pageSetup = new NameIndex(this);
        _extensions = new Dictionary<AcKind, Binding>();
        _settings = new DocumentSettings2();
        _documentProperties = new ServiceHost();
        _fontTable = new SelectionState2();
        _styleSheet = new GraphicsState();
        _components = new ChildCollection(this);
        _fieldCollection = new FieldMerger(this);
        _revisionLog = new ItemCollection2();
        _layoutEngine = new OwnedBytes(this);
        _printSettings = new BufferSet3();
        _numbering = new SynthSettings(this);
        _resourceCache = new KeyNormalizedMap();
        _styles = new EntryCollection3(this);

        // The new document starts with no parent; CreateCopy and SetParentDocument may set one
        // later.
        SetParentDocument(null);
        SetHeaderFooter(new HeaderFooterSet(this));

        // Created after the header/footer set. InitializeDefaults runs last, once every collection
        // exists, because the format setters bind to this document.
        _contentItems = new NamedItemCollection3(this);

        InitializeDefaults();
    }

    /// <summary>
    /// Exposes only the top-level component collection to generic container traversal.
    /// </summary>
    IEnumerable<ChildCollection2> ContainerNode4.GetChildCollections()
    {
        return new ChildCollection2[] { _components };
    }

    public override NodeKind NodeType
    {
        get { return NodeKind.Document; }
    }

    /// <summary>
    /// Gets an element containing all the parts of a document.
    /// </summary>
    public ChildCollection Context2()
    {
        return _components;
    }

    /// <summary>
    /// Gets the default character format.
    /// </summary>
    public CacheSettings GetCharacterFormat()
    {
        return _characterFormat;
    }

    /// <summary>
    /// Sets the default character format.
    /// </summary>
    /// <param name="value">The new <see cref="CacheSettings"/> object.</param>
    public void SetCharacterFormat(CacheSettings value)
    {
        // A null format is rejected; passing the instance already held does nothing, so it is not
        // detached from its own context.
        if (value == null) throw new ArgumentNullException();
        if (object.ReferenceEquals(value, _characterFormat)) return;

        // Detaches the old format before the new one is bound, so only the current default format
        // has this document as its context.
        if (_characterFormat != null) ((BoundNode)_characterFormat).SetContext(null);
        ((BoundNode)value).SetContext(this);
        _characterFormat = value;
    }

    /// <summary>
    /// Gets the default paragraph format.
    /// </summary>
    public ObjectStyle GetParagraphFormat()
    {
        return _paragraphFormat;
    }

    /// <summary>
    /// Sets the default paragraph format.
    /// </summary>
    /// <param name="value">The new <see cref="ObjectStyle"/> object.</param>
    public void SetParagraphFormat(ObjectStyle value)
    {
        if (value == null) throw new ArgumentNullException();
        if (object.ReferenceEquals(value, _paragraphFormat)) return;

        if (_paragraphFormat != null) ((BoundNode)_paragraphFormat).SetContext(null);
        ((BoundNode)value).SetContext(this);
        _paragraphFormat = value;
    }

    /// <summary>
    /// Returns null both when no binding is stored for the kind and when the stored binding is not
    /// of type T.
    /// </summary>
    internal T GetExtension<T>(AcKind type) where T : Binding
    {
        Binding st;
        return _extensions.TryGetValue(type, out st)
            ? (st as T)
            : default(T);
    }

    /// <summary>
    /// Overwrites any existing binding for the kind; a null binding is stored as given.
    /// </summary>
    internal void SetExtension(AcKind type, Binding st)
    {
        _extensions[type] = st;
    }

    public static void SetFileName(string path)
    {
        SetCurrentFile(path);
    }

    public static string GetCurrentFile()
    {
        return CurrentFile;
    }

    /// <summary>
    /// Sets the static path for all documents, then passes it to Document4.IsCompatibleWith.
    /// </summary>
    public static void SetCurrentFile(string path)
    {
        CurrentFile = path;
        Document4.IsCompatibleWith(path);
    }

    public NameIndex GetPageSetup()
    {
        return this._pageSetup;
    }

    public DocumentSettings2 GetSettings()
    {
        return _settings;
    }

    #endregion

    #region unique

    public EntryCollection3 GetStyles()
    {
        return this._styles;
    }

    public ServiceHost GetDocumentProperties()
    {
        return this._documentProperties;
    }

    public SynthSettings GetNumbering()
    {
        return this._numbering;
    }

    public void SetNumbering(SynthSettings value)
    {
        this._numbering = value;
    }

    public SelectionState2 GetFontTable()
    {
        return this._fontTable;
    }

    public GraphicsState GetStyleSheet()
    {
        return this._styleSheet;
    }

    public FieldMerger GetFieldCollection()
    {
        return this._fieldCollection;
    }

    public ItemCollection2 GetRevisionLog()
    {
        return this._revisionLog;
    }

    public NamedItemCollection3 GetContentItems()
    {
        return this._contentItems;
    }

    internal OwnedBytes GetLayoutEngine()
    {
        return _layoutEngine;
    }

    internal BufferSet3 GetPrintSettings()
    {
        return _printSettings;
    }

    internal KeyNormalizedMap GetResourceCache()
    {
        return _resourceCache;
    }

    #endregion

    DocumentModel _parentDocument;
    HeaderFooterSet _headerFooter;

    internal DocumentModel GetParentDocument()
    {
        return _parentDocument;
    }
    internal void SetParentDocument(DocumentModel value)
    {
        _parentDocument = value;
    }

    internal HeaderFooterSet GetHeaderFooter()
    {
        return this._headerFooter;
    }

    void SetHeaderFooter(HeaderFooterSet value)
    {
        _headerFooter = value;
    }

    /// <summary>
    /// Nodes of the five listed kinds are placed in the top-level component collection at the given
    /// position; any other node is handled by the base MoveChild.
    /// </summary>
    internal override TextSelection InsertChild(TreeNode2 node, NodePosition position)
    {
        if (node is NodeAxis || node is ElementNode2 || node is GroupNode2 || node is ContainerNode || node is RootGroup)
            return Context2().GetAdjacentRange(node, position);
        return base.MoveChild(node, position);
    }

    protected override TextSelection CreateRange()
    {
        // The document's range spans from the start to the end of its top-level component
        // collection.
        return new TextSelection(new NodePosition((ChildCollection2)Context2(), CursorPosition.Start), new NodePosition((ChildCollection2)Context2(), CursorPosition.End));
    }

    /// <summary>
    /// Document-wide data is copied first, then formats, numbering, extensions and header/footer
    /// are bound through a single ReferenceResolver in KeepSourceFormatting mode, so each reference
    /// maps into the copy. A shallow copy (deep false) carries these settings but no styles and no
    /// sections. A parent document, if present, is itself deep-copied.
    /// </summary>
    protected override TreeNode2 CreateCopy(bool deep)
    {
        DocumentModel newInstance = new DocumentModel();

        //instantiate document-wide elements
        newInstance.SetParentDocument(GetParentDocument()?.Ancestors(true));
        newInstance._fontTable = GetFontTable().Duplicate();
        newInstance._styleSheet = GetStyleSheet().Clone();

        // Properties are copied entry by entry into the new instance's existing dictionaries, not
        // by sharing the dictionaries.
        foreach (KeyValuePair<string, object> kv in GetDocumentProperties().GetOptions())
        {
            newInstance.GetDocumentProperties().GetOptions()[kv.Key] = kv.Value;
        }

        foreach (KeyValuePair<PrivovanSoft.Document.BuiltInDocumentProperty, string> kv in GetDocumentProperties().GetContext())
        {
            newInstance.GetDocumentProperties().GetContext()[kv.Key] = kv.Value;
        }

        foreach (NamedItem item in GetContentItems())
        {
            newInstance.GetContentItems().Add(item.Duplicate());
        }

        // The resolver records each source node it has mapped; the style loop below relies on
        // those records.
        var ctr = new ReferenceResolver(this, newInstance, ResolveMode.KeepSourceFormatting);

        newInstance.SetCharacterFormat((CacheSettings)GetCharacterFormat().Bind(ctr));
        newInstance.SetParagraphFormat((ObjectStyle)GetParagraphFormat().Bind(ctr));
        newInstance._numbering = GetNumbering().CloneWithContext(ctr);

        foreach (KeyValuePair<AcKind, Binding> kv in _extensions)
        {
            newInstance._extensions[kv.Key] = ctr.Resolve(kv.Value);
        }

        newInstance.SetHeaderFooter(GetHeaderFooter().CloneWithContext(ctr));

        // Styles that the resolver has already mapped while binding formats or numbering are
        // skipped, so each style is added to the copy once; the sections are copied after that so
        // their references can find the copied styles.
        if (deep)
        {
            foreach (ScopeNode src in GetStyles())
            {
                if (!ctr.NodeMappings().ContainsKey(src))
                {
                    var copy = newInstance.MapToContext<ScopeNode>(src, true, ctr);
                    newInstance.GetStyles().Add(copy);
                }
            }
            foreach (RootGroup src in Context2())
            {
                var dst = newInstance.MapToContext<RootGroup>(src, true, ctr);
                newInstance.Context2().Add(dst);
            }
        }

        return newInstance;
    }

    /// <summary>
    /// Public entry point for copying; with deep false it returns the shallow copy described in
    /// CreateCopy.
    /// </summary>
    public DocumentModel Ancestors(bool deep)
    {
        return (DocumentModel)CreateCopy(deep);
    }

    /// <summary>
    /// The node must belong to the resolver's source document, and this document must be its
    /// target; otherwise an ArgumentException is thrown. The result is null when the created
    /// fragment is not of type T.
    /// </summary>
    public T MapToContext<T>(T node, bool deep, ReferenceResolver context) where T : TreeNode2
    {
        if (!object.ReferenceEquals(node.Context2(), context.GetSource()) || !object.ReferenceEquals(base.Context2(), context.GetTarget()))
            throw new ArgumentException(EmbeddedStrings.GetString(-1351912771));
        return node.CreateFragment(context, deep) as T;
    }

    /// <summary>
    /// Builds a new resolver from the node's own document to this one with the resolver's default
    /// mode, then copies the node into this document.
    /// </summary>
    public T RebindToThis<T>(T node, bool deep) where T : TreeNode2
    {
        var context = new ReferenceResolver(node.Context2(), this);
        return node.CreateFragment(context, deep) as T;
    }

    /// <summary>
    /// Returns the assembly name, an embedded separator and the assembly version. If the
    /// lower-cased name contains either of two embedded substrings, the name is replaced by a fixed
    /// embedded display name, tested in that order.
    /// </summary>
    internal static string Range()
    {
        string name = System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(DocumentModel)).Assembly.GetName().Name.ToString();
        string ver = System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(DocumentModel)).Assembly.GetName().Version.ToString();
        if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351942672)) != -1)
            name = EmbeddedStrings.GetString(-1351942685);
        else if (name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351943153)) != -1)
            name = EmbeddedStrings.GetString(-1351943109);
        return name + EmbeddedStrings.GetString(-1351943076) + ver;
    }

    /// <summary>
    /// Creates and initializes a new content enumerator.
    /// </summary>
    /// <param name="filter">The requested type of children.</param>
    /// <returns>A new enumerator of the document content with the specified children filter.</returns>
    public TreeWalker CreateEnumerator(FlagSet filter)
    {
        return new TreeWalker(this, filter, int.MaxValue);
    }

    /// <summary>
    /// Creates a document content enumerator.
    /// </summary>
    /// <returns>A <see cref="TreeWalker"/> object that can be used to iterate through the document content.</returns>
    public TreeWalker EnumerateAll()
    {
        // An empty filter is passed, with the same depth argument as CreateEnumerator.
        return CreateEnumerator(new FlagSet());
    }

    /// <summary>
    /// Loads a new instance of document from a stream.
    /// </summary>
    /// <param name="stream">Stream containing document to load.</param>
    /// <param name="loadOptions">An object that specifies the document load format.</param>
    public static DocumentModel LoadFromStream(Stream stream, CodecProviderBase loadOptions)
    {
        if (stream == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351943086));
        if (loadOptions == null)
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351943095));
        if (!stream.CanRead)
            throw new ArgumentException(EmbeddedStrings.GetString(-1351943044));

        // The load options choose the parser; options that cannot supply one lead to
        // NotSupportedException, which is thrown outside the try block and so is not wrapped.
        var rgp = loadOptions.CreateHandler();
        if (rgp == null)
            throw new NotSupportedException();
        try
        {
            return rgp.Parse(stream, loadOptions);
        }
        catch (Exception ex)
        {
            // Every parse failure becomes an IOException that keeps the original message and holds
            // the original as its inner exception, so callers handle parse errors and stream
            // errors the same way.
            throw new IOException(ex.Message, ex);
        }
    }

    /// <summary>
    /// A path beginning with the embedded prefix is read through WebClient; any other path is
    /// opened as a local file for reading that others may share.
    /// </summary>
    public static DocumentModel LoadFromFile(string path, CodecProviderBase loadOptions)
    {
        var webAddress = false;
        if (!String.IsNullOrEmpty(path) && path.StartsWith(EmbeddedStrings.GetString(-1352035500)))
        {
            webAddress = true;
        }

        // For DocumentOptions the title is set to the absolute URI for a web address, and is
        // always overwritten then. For a local path it is set to the directory of the path, but
        // only when no title was given.
        if (loadOptions is DocumentOptions)
        {
            if (string.IsNullOrEmpty(((DocumentOptions)loadOptions).Title()) && !webAddress)
            {
                ((DocumentOptions)loadOptions).SetTitle(System.IO.Path.GetDirectoryName(path));
            }
            else if (webAddress)
            {
                ((DocumentOptions)loadOptions).SetTitle(new Uri(path).AbsoluteUri);
            }
        }

        if (webAddress)
        {
            var web = new WebClient();

            using (var stream = web.OpenRead(path))
            {
                return DocumentModel.LoadFromStream(stream, loadOptions);
            }
        }
        else
        {
            var fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            using (fileStream)
            {
                return DocumentModel.LoadFromStream(fileStream, loadOptions);
            }
        }
    }

    /// <summary>
    /// Opens a document from a file path.
    /// </summary>
    /// <param name="filePath">The file path to open a document from.</param>
    public static DocumentModel OpenDocument(string filePath)
    {
        // The codec is chosen from the path, with CreatePkHandler as the fallback handler
        // argument.
        return DocumentModel.LoadFromFile(filePath, CodecProviderBase.ForPath(filePath, CodecProviderBase.CreatePkHandler()));
    }

    /// <summary>
    /// For options other than ExportOptions2 and PdfSaveOptions, the license state decides whether
    /// notice content is added before writing: Expired adds kind 1, Unlicensed adds kind 0, and any
    /// other state adds nothing. The content goes into this document, not a copy.
    /// </summary>
    void SaveCore(Stream stream, FileHandler options)
    {
        var wkp = options.GetFormatInfo();
        if (wkp == null)
            throw new NotSupportedException();
        if (!(options is ExportOptions2 || options is PdfSaveOptions))
        {
            switch (DocumentModel.GetFormatCompatibility(options))
            {
                case LicenseValidator.LicenseState.Expired:
                    this.CreateExportParts(1, options);
                    break;
                case LicenseValidator.LicenseState.Unlicensed:
                    this.CreateExportParts(0, options);
                    break;
            }
        }
        // A missing format writer has already thrown NotSupportedException above, before any
        // notice content is added.
        wkp.Save(this, stream, options);
    }

    public void Save(Stream stream, FileHandler options)
    {
        if (stream == null) throw new ArgumentNullException(EmbeddedStrings.GetString(-1351943010));
        if (options == null)
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351943019));
        if (!stream.CanWrite)
            throw new ArgumentException(EmbeddedStrings.GetString(-1351943032));

        SaveCore(stream, options);
    }

    public void SaveToFile(string filePath, FileHandler options)
    {
        // Options are checked before File.Create, so a null argument leaves no new or truncated
        // file behind.
        if (options == null)
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351942993));
        // File.Create creates the file or truncates an existing one, and gives a writable stream,
        // so the CanWrite check done in Save is not needed here.
        using (var stream = System.IO.File.Create(filePath))
        {
            // The target path is given to the options before SaveCore, so the writer can use it.
            options.SetSourcePath(filePath);
            SaveCore(stream, options);
        }
    }

    /// <summary>
    /// Saves the document to a file path.
    /// </summary>
    /// <param name="filePath">The file path to save a document to.</param>
    public void SaveToFileAuto(string filePath)
    {
        SaveToFile(filePath, FileHandler.CreateForPath(filePath));
    }


    /// <summary>
    /// Creates and initializes an ordered enumerator of document elements.
    /// </summary>
    /// <returns>An enumerator of document elements.</returns>
    public IEnumerable<CellStyleBuilder> EnumerateElements()
    {
        // Uses the table-cell order, as EnumerateElementsFiltered(true) does.
        return new ResultEnumerator(this, true);
    }

    /// <summary>
    /// Creates and initializes an optionally ordered enumerator of document elements.
    /// </summary>
    /// <param name="inTableCellOrder">
    /// Value determining whether the enumeration will be made in the order suitable for operations on table cells.
    /// </param>
    /// <returns>An enumerator of document elements.</returns>
    public IEnumerable<CellStyleBuilder> EnumerateElementsFiltered(bool inTableCellOrder)
    {
        return new ResultEnumerator(this, inTableCellOrder);
    }

    #region static services

    /// <summary>
    /// Updates the page, character, word and paragraph counts of the document properties.
    /// </summary>
    public void UpdateStatistics()
    {
        this.GetDocumentProperties().GetContext()[PrivovanSoft.Document.BuiltInDocumentProperty.Pages] = EnumerateAll().Pages().Count().ToString();

        string txt;
        int words = 0;
        int paragraphs = 0;
        int charactersWithoutWhitespaces = 0;
        int characters = 0;
        // Words are counted as matches of an embedded case-insensitive pattern, so changing that
        // pattern changes the word count.
        Regex re = new Regex(EmbeddedStrings.GetString(-1351943006), RegexOptions.Compiled | RegexOptions.IgnoreCase);
        foreach (RootGroup cmp in Context2())
        {
            foreach (ControlNode paragraph in cmp.Items().GetFilteredDescendants(true, new NodeKind[] { NodeKind.Paragraph }))
            {
                // Paragraphs with no child nodes are skipped completely and do not count toward
                // the paragraph total.
                if (paragraph.Context2().Count == 0)
                    continue;

                // The counts cover whatever text ExtractText returns, including any text supplied
                // through its first argument.
                txt = ((TreeNode2)paragraph).Range().ExtractText(EmbeddedStrings.GetString(-1352016235), String.Empty, String.Empty, String.Empty, true, true, true, false);

                //Count words
                words += re.Matches(txt).Count;

                //Count symbols
                charactersWithoutWhitespaces += txt.Count(c => c != ' ' && c != '\t' && c != '\n' && c != '\v' && c != '\r');
                // For the text "ab c\t", Characters counts 3 (space and tab are left out) and
                // CharactersWithSpaces counts 5.
                characters += txt.Length;

                paragraphs++;
            }
        }
        this.GetDocumentProperties().GetContext()[PrivovanSoft.Document.BuiltInDocumentProperty.Characters] = charactersWithoutWhitespaces.ToString();
        this.GetDocumentProperties().GetContext()[PrivovanSoft.Document.BuiltInDocumentProperty.CharactersWithSpaces] = characters.ToString();
        this.GetDocumentProperties().GetContext()[PrivovanSoft.Document.BuiltInDocumentProperty.Words] = words.ToString();
        this.GetDocumentProperties().GetContext()[PrivovanSoft.Document.BuiltInDocumentProperty.Paragraphs] = paragraphs.ToString();
    }
    #endregion

    /// <summary>
    /// Runs the getter against the document's default character format when the node is a
    /// CacheSettings, or the default paragraph format when it is an ObjectStyle, not against the
    /// node itself. It returns default(T1) when the getter reports failure or the node is of
    /// neither type.
    /// </summary>
    internal T1 InvokeOnComponent<T1>(BoundNode node, CacheGetter<T1> getter, object[] args)
    {
        if (node is CacheSettings) {
            T1 result;
            if (getter(GetCharacterFormat(), out result, args)) return result;
            return default(T1);
        }
        
        if (node is ObjectStyle) {
            T1 result;
            if (getter(GetParagraphFormat(), out result, args)) return result;
            return default(T1);
        }

        return default(T1);
    }

    /// <summary>
    /// Sets the default formatting of the document.
    /// </summary>
    void InitializeDefaults() {
        // Each format is set first so it is bound to this document, and only then given its
        // values.
        SetCharacterFormat(new CacheSettings());
        GetCharacterFormat().SetInterval(11.0);
        GetCharacterFormat().SetAllTexts(EmbeddedStrings.GetString(-1351905927));

        SetParagraphFormat(new ObjectStyle());
        GetParagraphFormat().SetFontSize(8.0);
        GetParagraphFormat().SetUnit(AlignmentMode.Multiple);
        GetParagraphFormat().SetScale(1.0791666666666666);
    }

    /// <summary>
    /// Builds a borderless, unfilled shape in front of the text, near the bottom-right of the last
    /// section's page, holding caption, notice and link paragraphs. How it goes into the document
    /// depends on the save options: copies of its paragraphs go into the last section for
    /// FlowSaveOptions, the text goes in as new sections at the document start for ClientOptions,
    /// and otherwise the shape itself is placed at the document end. The list holds the nodes
    /// created.
    /// </summary>
    internal List<TreeNode2> CreateExportParts(int kind, FileHandler options)
    {
        List<TreeNode2> objs = new List<TreeNode2>();
        string productName;
        string productVersion;
        string linkText;
        string caption;
        string notice;
        LicenseValidator.GetAssemblyInfo(out productName, out productVersion, out linkText);
        // Kind 0 builds the caption from product name and version; any other kind uses fixed
        // embedded texts. Both cases replace the link text returned by GetAssemblyInfo.
        if (kind == 0)
        {
            caption = productName + EmbeddedStrings.GetString(-1352011435) + productVersion + EmbeddedStrings.GetString(-1351942964);
            linkText = EmbeddedStrings.GetString(-1351942914);
            notice = EmbeddedStrings.GetString(-1351942381);
        }
        else
        {
            caption = EmbeddedStrings.GetString(-1351942356);
            linkText = EmbeddedStrings.GetString(-1351942293);
            notice = EmbeddedStrings.GetString(-1351942265);
        }

        DocumentModel model = this;
        // An empty document gets one section first, so there is always a last section to measure
        // and place into.
        if (model.Context2().Count == 0)
        {
            model.Context2().Add(new RootGroup(model));
        }
        var comp = (RootGroup)model.Context2().GetLast();
        // Sets a scale factor from the page width: with a width of 612 points, 612/100 truncates
        // to 6, so the factor is 7.
        var page = (int)((int)comp.FillStyleValue().PageWidth() / 100) + 1;

        // With factor 7 and width 612, the box starts 612-539=73 points from the page's left edge
        // and 56 points above its bottom. It is 490 points wide and 45.5 high, and its text is 14
        // points.
        var pdf = new DrawableShape(model, ElementFactory3.CreateCell(new Matrix(comp.FillStyleValue().PageWidth() - 77 * page, UnitKind.Point, AlignmentKind.Page),
            new AxisSpec(comp.FillStyleValue().PageHeight() - 8 * page, UnitKind.Point, Fill.Page), new SizeD(70 * page, 6 * page + page / 2.0)));
        ((RenderSettings)pdf.GetOwner()).Handler(ClipMode.InFrontOfText);
        pdf.Paint().GetFill().SetEmpty();
        pdf.GetTransform().SetColor(Color.Empty);

        // A format with scale 1 and zero font size and width, cloned for each paragraph so that no
        // two paragraphs share one format object.
        var clear = new ObjectStyle();
        clear.SetScale(1.0);
        clear.SetFontSize(0);
        clear.SetWidth(0);
        
        ObjectStyle clearFormat = clear;

        var tmp0 = new ControlNode(model);
        tmp0.SetPrimaryLink(clearFormat.Clone());

        var lorem = new ControlNode(model);
        lorem.SetPrimaryLink(clearFormat.Clone());

        var dataText = new CacheSettings();
        dataText.SetInterval((double)(2 * page));
        dataText.SetAllTexts(FontFallbackResolver.GetCatalog()[EmbeddedStrings.GetString(-1351905927)].GetName());
        dataText.SetDefaultMode(Color.Blue);
        dataText.SetScope(Alignment2.Single);
        dataText.SetLocked(true);

        // Link text gets its own locked, blue, single-scope format and is wrapped in a hyperlink
        // field whose target is the same text.
        var linkRun = new TextRun5(this, linkText);
        linkRun.Style(dataText);
        var ctrl = new HyperlinkField(model, linkText, new NodeAxis[] { linkRun });

        var captionText = new CacheSettings();
        captionText.SetInterval((double)(2 * page));
        captionText.SetAllTexts(FontFallbackResolver.GetCatalog()[EmbeddedStrings.GetString(-1351905927)].GetName());
        captionText.SetDefaultMode(Color.Black);
        captionText.SetLocked(true);

        var noticeText = new CacheSettings();
        noticeText.SetInterval((double)(2 * page));
        noticeText.SetAllTexts(FontFallbackResolver.GetCatalog()[EmbeddedStrings.GetString(-1351905927)].GetName());
        noticeText.SetDefaultMode(Color.Black);

        // Fills the shape in order: an empty paragraph, the caption in locked black, the notice in
        // unlocked black, then the hyperlink.
        pdf.Effects().Blocks().GetNodeRange().End().ResolveRange(((TreeNode2)tmp0).Range())
            .Find(caption, captionText)
            .Find(notice, noticeText)
            .ResolveRange(((TreeNode2)ctrl).Range());


        if (options is FlowSaveOptions)
        {
            var cmp = model.Context2().Last();
            foreach (ElementNode2 block in pdf.Effects().Blocks())
            {
                // Each block is deep-copied, so the nodes added to the section are separate from
                // the shape's own paragraphs.
                ControlNode tmp = (ControlNode)block;
                var page1 = tmp.Ancestors(true);
                objs.Add(page1);
                cmp.Items().Add(page1);
            }
            return objs;
        }
        else if (options is ClientOptions)
        {
            // The builder starts at the document start, so each paragraph's text goes in as a new
            // section ahead of the existing content.
            var builder = new DocumentBuilder(model);
            builder.MoveToDocumentStart();
            foreach (ControlNode paragraph in pdf.Effects().Blocks())
            {
                objs.Add(builder.InsertSection());
                builder.InsertStyledText(((TreeNode2)paragraph).Range().ExtractText(String.Empty, String.Empty, String.Empty, String.Empty, true, true, true, true));
            }
            return objs;
        }
        else
        {
            ((TreeNode2)model).Range().End().ResolveStep(pdf);
            // This branch places the shape at the end of the document's range and returns the
            // shape itself.
            objs.Add(pdf);
            return objs;
        }
    }

    /// <summary>
    /// Maps the options type to a conversion category, then decides the license state from the
    /// license kind parsed from CurrentFile. Options of an unlisted type keep the Loading category.
    /// </summary>
    internal static LicenseValidator.LicenseState GetFormatCompatibility(object settings)
    {
        var mode = ConversionFormat.Loading;
        if (settings is TextOptions || settings is ConfigEntry)
        {
            mode = ConversionFormat.Loading;
        }
        else if (settings is GridSettings || settings is PdfSaveOptions)
        {
            mode = ConversionFormat.Images;
        }
        else if (settings is TextEncodingSource || settings is TextEncodingOptions)
        {
            mode = ConversionFormat.Html;
        }
        else if (settings is DocumentOptions || settings is ExportOptions3)
        {
            mode = ConversionFormat.Text;
        }
        else if (settings is ClientOptions)
        {
            mode = ConversionFormat.Pdf;
        }
        else if (settings is Utf8TextOptions || settings is TextFileOptions)
        {
            mode = ConversionFormat.Paper;
        }
        else if (settings is FlagSet)
        {
            mode = ConversionFormat.Structure;
        }

        // Any exception while parsing or checking the key, including one from a null CurrentFile,
        // is swallowed and gives Unlicensed.
        try
        {
            switch (LicenseValidator.ParseLicenseType(DocumentModel.CurrentFile))
            {
                case LicenseValidator.LicenseKind.Developer:
                case LicenseValidator.LicenseKind.DeveloperSite:
                case LicenseValidator.LicenseKind.Enterprise:
                    {
                        return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                    }
                // Standard validates only the Loading, Html, Text and Paper categories. For
                // example, ClientOptions maps to Pdf and so gives Unlicensed here.
                case LicenseValidator.LicenseKind.Standard:
                    {
                        if (mode == ConversionFormat.Loading || mode == ConversionFormat.Html || mode == ConversionFormat.Text || mode == ConversionFormat.Paper)
                            return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                        else
                            return LicenseValidator.LicenseState.Unlicensed;
                    }
                case LicenseValidator.LicenseKind.Premium:
                    {
                        return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                    }
                case LicenseValidator.LicenseKind.PremiumSite:
                    {
                        return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                    }
                case LicenseValidator.LicenseKind.Professional:
                    {
                        return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                    }
                case LicenseValidator.LicenseKind.ProfessionalSite:
                    {
                        return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                    }
                case LicenseValidator.LicenseKind.Corporate:
                    {
                        return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                    }
                // Business kinds allow the Standard categories plus Pdf; Images and Structure give
                // Unlicensed.
                case LicenseValidator.LicenseKind.Business:
                case LicenseValidator.LicenseKind.BusinessSite:
                    {
                        if (mode == ConversionFormat.Loading || mode == ConversionFormat.Html || mode == ConversionFormat.Paper || mode == ConversionFormat.Text || mode == ConversionFormat.Pdf)
                            return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                        else
                            return LicenseValidator.LicenseState.Unlicensed;
                    }
                // Lite validates only the Structure category, which only FlagSet maps to.
                case LicenseValidator.LicenseKind.Lite:
                    {
                        if (mode == ConversionFormat.Structure)
                            return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                        else
                            return LicenseValidator.LicenseState.Unlicensed;
                    }
                case LicenseValidator.LicenseKind.Ultimate:
                    {
                        return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
                    }
                // Unlisted license kinds validate the key whatever the category.
                default:
                    return LicenseValidator.ValidateKey(DocumentModel.CurrentFile);
            }
        }
        catch
        {
        }
        return LicenseValidator.LicenseState.Unlicensed;
    }
}
