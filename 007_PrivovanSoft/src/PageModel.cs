using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;


internal sealed class PageModel : NodeBase3, Config, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, ReferenceHolder, IDocumentSource, IChangeTracker
{
    private CommandBase command;
    private ChangeNotifier2 keywordNotifier;
    private ValueNotifier valueNotifier;
    private bool activationFlag;
    private bool processedFlag;
    private ElementFlags3 loadedResult;

    public PageModel(DocumentContext context, string name = null) : base(context, KeyNames.Link, name, ElementFlags2.SelfClosing) { }

    internal bool GetStyleSheet() => this.activationFlag;

    internal void ScheduleActivation(bool value)
    {
        this.activationFlag = value;
    }

    internal bool IsProcessed() => this.processedFlag;

    internal void SetProcessed(bool value)
    {
        this.processedFlag = value;
    }

    public AsyncOperation GetResolver() => this.command?.Context()?.Current();
    public string GetTitle() => PropertyStore.GetUrl((NodeBase)this, PropertyKeys.Title);

    public void SetTitle(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.Title, value, false);
    }

    public string GetAuthor() => PropertyStore.GetString((NodeBase)this, PropertyKeys.Author);

    public void SetAuthor(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.Author, value, false);
    }

    public string GetSubject() => PropertyStore.GetString((NodeBase)this, PropertyKeys.Subject);

    public void NotifyChanged(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.Subject, value, false);
    }

    public string GetKeywords() => PropertyStore.GetString((NodeBase)this, PropertyKeys.Keywords);

    public void SetKeywords(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.Keywords, value, false);
    }

    public string GetLanguage() => PropertyStore.GetString((NodeBase)this, PropertyKeys.Language);

    public void SetLanguage(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.Language, value, false);
    }

    public string GetVersion() => PropertyStore.GetString((NodeBase)this, PropertyKeys.Version);

    public void SetVersion(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.Version, value, false);
    }

    public ChangeSource GetKeywordNotifier()
    {
        if (this.keywordNotifier == null)
        {
            this.keywordNotifier = new ChangeNotifier2(PropertyStore.GetString((NodeBase)this, PropertyKeys.Keywords));
            this.keywordNotifier.AddChangedListener(new Action<string>(this.OnKeywordsChanged));
        }
        return this.keywordNotifier;
    }

    public IValueNotifier GetValueNotifier()
    {
        if (this.valueNotifier == null)
        {
            this.valueNotifier = new ValueNotifier(PropertyStore.GetString((NodeBase)this, PropertyKeys.Values));
            this.valueNotifier.AddChangedListener(new Action<string>(this.OnValuesChanged));
        }
        return this.valueNotifier;
    }

    public string GetNotes() => PropertyStore.GetString((NodeBase)this, PropertyKeys.Note);

    public void SetNotes(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.Note, value, false);
    }

    public bool GetFlag() => PropertyStore.GetBool((NodeBase)this, PropertyKeys.Flag);

    public void SetFlag(bool value)
    {
        PropertyStore.SetBool((NodeBase)this, PropertyKeys.Flag, value);
    }

    public string GetCategory() => PropertyStore.GetString((NodeBase)this, PropertyKeys.Category);

    public void SetCategory(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.Category, value, false);
    }

    public string GetSourcePath() => PropertyStore.GetString((NodeBase)this, PropertyKeys.SourcePath);

    public void SetSourcePath(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.SourcePath, value, false);
    }

    public string GetBasePath() => PropertyStore.GetString((NodeBase)this, PropertyKeys.BasePath);

    public void SetBasePath(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.BasePath, value, false);
    }

    public string GetFileName() => PropertyStore.GetString((NodeBase)this, PropertyKeys.FileName);

    public void SetFileName(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.FileName, value, false);
    }

    public ElementFlags3 GetLoadedResult()
    {
        RemoteResolver resolver = this.command as RemoteResolver;
        if (resolver?.Context() != null || this.loadedResult == null)
            return resolver?.Context();
        return this.loadedResult;
    }

    public IDocument GetDocument() => (this.command as ScopeResolver)?.Context();

    public string GetFormat() => PropertyStore.GetString((NodeBase)this, PropertyKeys.Format);

    public void SetFormat(string value)
    {
        PropertyStore.SetString((NodeBase)this, PropertyKeys.Format, value, false);
    }

    internal override void ApplyEntries()
    {
        string keywords = PropertyStore.GetString((NodeBase)this, PropertyKeys.Keywords);
        if (keywords != null)
        {
            this.keywordNotifier?.SetFromString(keywords);
            this.command = this.CreateCommand();
        }
        base.ApplyEntries();
        this.StartLoading();
    }

    private void StartLoading()
    {
        DocumentContext context = this.GetDocumentContext();
        if (context == null)
            return;
        Host host = ((NodeBase)this).GetStyleSheet();
        string baseUri = this.GetBasePath() ?? AttributeValues.DefaultBase;
        Channel source = HostExtensions.FindVA(host, baseUri);
        if (source == null)
            return;
        Task task = this.LoadSourceAsync(source, (IDocument)context);
        context.TrackTask(task);
    }

    private async Task LoadSourceAsync(Channel channel, IDocument document)
    {
        if (this.GetTitle().EndsWith(EmbeddedStrings.GetString(-1352035551)))
        {
            string content = string.Empty;
            if (this.GetTitle().StartsWith(EmbeddedStrings.GetString(-1352035500)))
            {
                WebDownloader client = new WebDownloader();
                client.Headers.Add(EmbeddedStrings.GetString(-1352035509), EmbeddedStrings.GetString(-1352035464));
                try
                {
                    byte[] bytes = client.DownloadData(this.GetTitle());
                    content = System.Text.Encoding.Default.GetString(bytes);
                }
                catch { content = null; }
            }
            else
            {
                Uri uri = new Uri(this.GetTitle());
                try
                {
                    content = System.IO.File.ReadAllText(uri.LocalPath);
                }
                catch
                {
                    content = System.IO.File.ReadAllText(uri.AbsolutePath);
                }
            }

            if (content != null)
            {
                CancellationToken cancellationToken = CancellationToken.None;
                ClientResponse response = HttpRequestBuilder.Build(builder => builder.WithBody(content).WithUrl((ParsedUri)null));
                ContextHolder2 holder = new ContextHolder2(document);
                holder.SetPending(this);
                holder.SetSource(this.GetTitle());
                holder.SetHidden(false);
                this.loadedResult = await channel.LoadAsync(response, holder, cancellationToken).ConfigureAwait(false);
                this.ApplySourcePath(this.GetSourcePath());
            }
        }
    }

    internal void UpdateValues(string value)
    {
        this.valueNotifier?.SetFromString(value);
    }

    internal void ApplySourcePath(string value)
    {
        ElementFlags3 result = this.GetLoadedResult();
        if (result == null)
            return;
        result.Origin.Path = value;
    }

    internal void ApplyFlag(string value)
    {
        ElementFlags3 result = this.GetLoadedResult();
        if (result == null)
            return;
        result.IsMarked = value != null;
    }

    internal void Reload(string value)
    {
        Task task = this.command?.ExecuteAsync();
        this.GetDocumentContext()?.TrackTask(task);
    }

    private CommandBase CreateCommand()
    {
        ChangeSource keywords = this.GetKeywordNotifier();
        Host host = ((NodeBase)this).GetStyleSheet();
        IEntryLocator locator = host == null ? null : HostExtensions.GetService<IEntryLocator>(host);
        foreach (string sourceName in keywords)
        {
            CommandBase candidate = locator?.Locate(this, sourceName);
            if (candidate != null)
                return candidate;
        }
        return (CommandBase)null;
    }

    private void OnKeywordsChanged(string value)
    {
        ((NodeBase)this).SetProperty(PropertyKeys.Keywords, value);
    }

    private void OnValuesChanged(string value)
    {
        ((NodeBase)this).SetProperty(PropertyKeys.Values, value);
    }
}
