/*
 * Element that finds a content source for its format list and loads the document named by
 * SourcePath into a content tree. Most string properties live in the shared property store under
 * field keys rather than in fields. Initialize resolves the source from the format keys, then
 * StartLoading gets a client session and hands an asynchronous load to the container context; that
 * load reads or downloads the text, runs a query through the session and stores the resulting
 * tree. Loader prefers the tree offered by the resolved source and falls back to the loaded one,
 * and the Apply methods push values onto whichever tree it returns.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PrivovanSoft.Document;

internal sealed class DocumentLoader2 : ControlBase, ContentNode2, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode, oS, lS, Fw
{
    private mP source;

    private fC formatList;

    private LC tokenList;

    private bool flagA;

    private bool flagB;

    /// <summary>
    /// Set only by LoadContentAsync after its query completes; Loader returns it only when the
    /// source supplies no tree of its own.
    /// </summary>
    private ContentTree loadedTree;

    public DocumentLoader2(ContainerContext context, string name = null)
        : base(context, CurveDefaults.hA, name, (ElementFlags)3)
    {
    }

    internal bool HasFlagA()
    {
        return flagA;
    }

    internal void HasFlagA(bool value)
    {
        flagA = value;
    }

    internal bool HasFlagB()
    {
        return flagB;
    }

    internal void HasFlagB(bool value)
    {
        flagB = value;
    }

    public C7 Document
    {
        get { return source?.Z()?.I7FgZ(); }
    }

    public string SourcePath
    {
        get { return PropertyStore.u((ElementNode2)this, FieldKey.e); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.e, value, false); }
    }

    public string Name
    {
        get { return PropertyStore.Z((ElementNode2)this, FieldKey.m); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.m, value, false); }
    }

    public string Label()
    {
        return PropertyStore.Z((ElementNode2)this, FieldKey.A);
    }

    public void Label(string value)
    {
        PropertyStore.Z((ElementNode2)this, FieldKey.A, value, false);
    }

    public string Format
    {
        get { return PropertyStore.Z((ElementNode2)this, FieldKey.E); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.E, value, false); }
    }

    public string Tag
    {
        get { return PropertyStore.Z((ElementNode2)this, FieldKey.v); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.v, value, false); }
    }

    public string Kind
    {
        get { return PropertyStore.Z((ElementNode2)this, FieldKey.h); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.h, value, false); }
    }

    /// <summary>
    /// Created on first access from the stored format string, with StoreFormat registered as its
    /// callback so a string it receives is written back to the same key.
    /// </summary>
    public MC FormatList
    {
        get
        {
            if (formatList == null)
            {
                formatList = new fC(PropertyStore.Z((ElementNode2)this, FieldKey.E));
                formatList.eAFgZ(new Action<string>(StoreFormat));
            }
            return formatList;
        }
    }

    public eC TokenList
    {
        get
        {
            if (tokenList == null)
            {
                // Same lazy pattern as FormatList, using the mA key and StoreTokens.
                tokenList = new LC(PropertyStore.Z((ElementNode2)this, FieldKey.mA));
                tokenList.eAFgZ(new Action<string>(StoreTokens));
            }
            return tokenList;
        }
    }

    /// <summary>
    /// Reads and writes the same key as Tag, so Notes and Tag always hold one shared value.
    /// </summary>
    public string Notes()
    {
        return PropertyStore.Z((ElementNode2)this, FieldKey.v);
    }

    public void Notes(string value)
    {
        PropertyStore.Z((ElementNode2)this, FieldKey.v, value, false);
    }

    public bool IsEnabled
    {
        get { return PropertyStore.kld((ElementNode2)this, FieldKey.p); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.p, value); }
    }

    public string Text()
    {
        return PropertyStore.Z((ElementNode2)this, FieldKey.c);
    }

    public void Text(string value)
    {
        PropertyStore.Z((ElementNode2)this, FieldKey.c, value, false);
    }

    public string Target
    {
        get { return PropertyStore.Z((ElementNode2)this, FieldKey.q); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.q, value, false); }
    }

    public string Base
    {
        get { return PropertyStore.Z((ElementNode2)this, FieldKey.x); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.x, value, false); }
    }

    public string Mode
    {
        get { return PropertyStore.Z((ElementNode2)this, FieldKey.Z9); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.Z9, value, false); }
    }

    /// <summary>
    /// Worked cases: a source that is a pP with a tree returns that tree; otherwise loadedTree if
    /// it is set; if neither exists the result is null, because provider?.Z() is null both for a
    /// non-pP source and for a pP without a tree.
    /// </summary>
    public ContentTree Loader
    {
        get
        {
            pP provider = source as pP;
            if (provider?.Z() != null || loadedTree == null)
            {
                return provider?.Z();
            }
            return loadedTree;
        }
    }

    public SourceDocument Handler
    {
        get { return (source as kP)?.Z(); }
    }

    public string Encoding
    {
        get { return PropertyStore.Z((ElementNode2)this, FieldKey.EA); }
        set { PropertyStore.Z((ElementNode2)this, FieldKey.EA, value, false); }
    }

    internal override void Initialize()
    {
        // The source is looked up only when a format value is stored; formatList is updated only
        // if it already exists, because FindSource otherwise builds it from this same stored
        // value.
        string text = PropertyStore.Z((ElementNode2)this, FieldKey.E);
        if (text != null)
        {
            formatList?.eAFgZ(text);
            source = FindSource();
        }

        base.Initialize();
        // Loading starts after base initialization and is started whether or not a source was
        // found.
        StartLoading();
    }

    private void StartLoading()
    {
        // Without a context or a session nothing is loaded and loadedTree stays null. The context
        // is cast to SourceDocument, so a context of another type throws here.
        ContainerContext context = kly();
        if (context != null)
        {
            ElementOwner owner = ((ElementNode2)this).GetDocument();
            string baseUri = Base ?? DefaultSettings5.t;
            ClientSession session = EncodingResolver.hzc(owner, baseUri);
            if (session != null)
            {
                Task task = LoadContentAsync(session, (SourceDocument)context);
                // The task is handed to the context instead of being awaited, so this method
                // returns before loading finishes.
                context.Z(task);
            }
        }
    }

    private async Task LoadContentAsync(ClientSession session, SourceDocument document)
    {
        // Paths without the expected string-table suffix are ignored, leaving loadedTree unset.
        if (!SourcePath.EndsWith(StringTable.Z(-1806729321)))
        {
            return;
        }

        string content = string.Empty;
        // Paths with the string-table prefix are downloaded with one extra request header and
        // decoded with the platform default encoding; any download error sets content to null,
        // which ends the load quietly below.
        if (SourcePath.StartsWith(StringTable.Z(-1806729332)))
        {
            TimeoutWebClient client = new TimeoutWebClient();
            client.Headers.Add(StringTable.Z(-1806729343), StringTable.Z(-1806729232));
            try
            {
                byte[] data = client.DownloadData(SourcePath);
                content = System.Text.Encoding.Default.GetString(data);
            }
            catch
            {
                content = null;
            }
        }
        else
        {
            // Other paths must parse as an absolute Uri. LocalPath is read first; on any failure
            // the AbsolutePath form is read, and an error there propagates to the returned task.
            Uri uri = new Uri(SourcePath);
            try
            {
                content = File.ReadAllText(uri.LocalPath);
            }
            catch
            {
                content = File.ReadAllText(uri.AbsolutePath);
            }
        }

        if (content == null)
        {
            return;
        }

        // The text becomes the request body; the command ties the query to the target document, to
        // this element as call options, and to SourcePath.
        DispatchRequest request = J7.Z(builder => builder.C(content).Z((wE)null));
        QueryCommand command = new QueryCommand(document);
        command.Z((CallOptions)this);
        command.Z(SourcePath);
        command.u(false);
        // ConfigureAwait(false) lets the rest, including ApplyTitle, run without returning to the
        // original synchronization context, so loadedTree may be assigned on another thread.
        loadedTree = await session.VAFgZ(request, command, CancellationToken.None).ConfigureAwait(false);
        // Target is applied only once the tree exists; ApplyTitle does nothing while Loader is
        // null.
        ApplyTitle(Target);
    }

    internal void ApplyFormat(string value)
    {
        tokenList?.eAFgZ(value);
    }

    internal void ApplyTitle(string value)
    {
        ContentTree tree = Loader;
        if (tree != null)
        {
            tree.U.Z = value;
        }
    }

    internal void ApplyFlag(string value)
    {
        ContentTree tree = Loader;
        if (tree != null)
        {
            // Any non-null string, even an empty one, sets the flag to true; null sets it to
            // false.
            tree.b = value != null;
        }
    }

    internal void ApplyTarget(string value)
    {
        Task task = source?.mPFgZ();
        kly()?.Z(task);
    }

    /// <summary>
    /// Tries the format keys in list order and returns the first source produced by the document's
    /// pw resolver; returns null when there is no owning document, no resolver, or no key that
    /// matches.
    /// </summary>
    private mP FindSource()
    {
        MC formats = FormatList;
        ElementOwner owner = ((ElementNode2)this).GetDocument();
        pw resolver = owner != null ? EncodingResolver.Z<pw>(owner) : null;
        foreach (string key in formats)
        {
            mP result = resolver != null ? resolver.pwFgZ(this, key) : null;
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }

    private void StoreFormat(string value)
    {
        ((ElementNode2)this).SetPropertyValue(FieldKey.E, value);
    }

    private void StoreTokens(string value)
    {
        ((ElementNode2)this).SetPropertyValue(FieldKey.mA, value);
    }
}
