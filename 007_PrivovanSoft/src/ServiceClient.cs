/*
 * Turns text or streams into documents and smaller parsed pieces. Each source is tokenized by tL
 * and built by f2, and the build is framed by a pair of ContextHolder events dispatched before and
 * after it. The async path first loads the source and works out a base URL. It then follows
 * leading Import entries, loading each linked document through the same path and attaching it when
 * the load succeeds. The fragment parsers return default when any token remains after the parsed
 * piece.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ServiceClient : MessageDispatcher, IDocumentLoader, ISheetHandler, EventTarget
{
    private readonly ThreeFlags options;

    private readonly Host provider;

    public ServiceClient()
        : this((Host)null)
    {
    }

    public ServiceClient(ThreeFlags options)
        : this(options, (Host)null)
    {
    }

    internal ServiceClient(Host provider)
        : this(null, provider)
    {
    }

    public ServiceClient(ThreeFlags options, Host provider)
    {
        this.options = options;
        // Without a host, a root provider is built whose pipeline registers this client as the
        // IDocumentLoader.
        this.provider = provider ?? ServiceProvider.CreateRoot(ServiceCollectionExtensions.AddPipeline(ServiceBinder.Z<IDocumentLoader>(ObjectSequence.Create(), this), default(ThreeFlags)));
    }

    /// <summary>
    /// Each pair of methods below adds and removes handlers under one event key; the three keys are
    /// TA, JA and y.
    /// </summary>
    public void Insert(NodeEventHandler handler)
    {
        Subscribe(Constants.TA, handler, false);
    }

    public void Remove2(NodeEventHandler handler)
    {
        Unsubscribe(Constants.TA, handler, false);
    }

    public void Move(NodeEventHandler handler)
    {
        Subscribe(Constants.JA, handler, false);
    }

    public void Resize(NodeEventHandler handler)
    {
        Unsubscribe(Constants.JA, handler, false);
    }

    public void Hide(NodeEventHandler handler)
    {
        Subscribe(Constants.y, handler, false);
    }

    public void Show(NodeEventHandler handler)
    {
        Unsubscribe(Constants.y, handler, false);
    }

    public ThreeFlags GetOptions()
    {
        return options;
    }

    public Context2 CreateFromText(string text)
    {
        EventSource source = new(text);
        return ExecuteRequest(source);
    }

    public Context2 Load(Stream stream)
    {
        EventSource source = new(stream, (Encoding)null);
        return ExecuteRequest(source);
    }

    public async Task<Context2> LoadFromPathAsync(string text, CancellationToken cancellationToken)
    {
        EventSource source = new(text);
        // Empty text needs no loading step before the request runs.
        if (text.Length > 0)
        {
            await source.Z(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
        return ExecuteRequest(source);
    }

    /// <inheritdoc />
    public async Task<Context2> LoadFromStreamAsync(Stream stream, CancellationToken cancellationToken)
    {
        EventSource source = new(stream, (Encoding)null);
        await source.Z(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return ExecuteRequest(source);
    }

    public ElementState ParseElement(Context2 document, string text)
    {
        return Parse<ElementState>(text, (f2 builder, Holder holder) => builder.Z(document, holder));
    }

    public FrameNode ParseFrame(Context2 document, string text)
    {
        TextField2 field = new(document);
        return Parse<TextField2>(text, (f2 builder, Holder holder) => builder.Z(field, holder));
    }

    public ElementKind2 ParseEntries(string text)
    {
        EntryCollection entries = new(provider);
        return Parse<EntryCollection>(text, (f2 builder, Holder holder) => builder.Z(entries, holder));
    }

    public Task<Context2> LoadFromDocumentAsync(Context2 document, CancellationToken cancellationToken)
    {
        // The document must be an ElementNode3, or the cast throws.
        return ExecuteRequestAsync((ElementNode3)document, CancellationToken.None);
    }

    internal new NodeBase2 IsSubscribed(string text)
    {
        EntryCollection entries = new(provider);
        // The callback returns the first entry, or null when no entry was parsed, together with
        // the holder that is checked for end of input.
        return ParseWithState<NodeBase2>(text, (f2 builder, Holder holder) =>
        {
            builder.Z((ElementWrapper2)entries, ref holder);
            return Tuple.Create<NodeBase2, Holder>(System.Linq.Enumerable.FirstOrDefault<NodeBase2>(entries.GetEntries()), holder);
        });
    }

    internal Context2 ExecuteRequest(EventSource source)
    {
        ElementNode3 document = new(provider, source);
        tL tokenizer = CreateTokenizer(source);
        tokenizer.knr();
        f2 builder = new(options, tokenizer, provider);
        // The false and true flags mark the events sent before and after the builder fills the
        // document.
        Dispatch(new ContextHolder(document, false));
        builder.Z(document);
        Dispatch(new ContextHolder(document, true));
        return document;
    }

    internal async Task<Context2> ExecuteRequestAsync(ElementNode3 document, CancellationToken cancellationToken)
    {
        EventSource source = document.MxFgZ();
        await source.Z(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        tL tokenizer = CreateTokenizer(source);
        tokenizer.knr();
        f2 builder = new(options, tokenizer, provider);
        Host host = document.MxFgZ();
        ContextProvider loader = host.UAFgZ<ContextProvider>();
        // The base URL is chosen in this order: the document's own option, else the host's option.
        // The document's MxFgu text is then resolved against whichever of these was found, or
        // parsed alone if neither was.
        ParsedUri baseUrl = ((CompletionOption)document.MxFgZ())?.c0FgZ();
        if (baseUrl == null)
        {
            baseUrl = ((CompletionOption)host.UAFgZ())?.c0FgZ();
        }
        if (!string.IsNullOrEmpty(document.MxFgu()))
        {
            baseUrl = ((baseUrl != null) ? new ParsedUri(baseUrl, document.MxFgu()) : ParsedUri.Parse(document.MxFgu()));
        }
        List<Task> pendingLoads = new();
        Dispatch(new ContextHolder(document, false));
        builder.Z(document);
        Dispatch(new ContextHolder(document, true));
        // Charset entries are skipped and Import entries are processed. The first entry of any
        // other kind ends the scan, so only leading imports are followed.
        foreach (ElementState item in document.exFgZ())
        {
            if (item.Z != ElementKind4.Charset)
            {
                if (item.Z != ElementKind4.Import)
                {
                    break;
                }
                NamedContainer2 linked = (NamedContainer2)item;
                ParsedUri url = (baseUrl != null) ? new ParsedUri(baseUrl, linked.GetName()) : ParsedUri.Parse(linked.GetName());
                // IsInChain skips a URL already held by this document or by any document reached
                // through its C links.
                if (!url.IsValid() && !IsInChain(document, url) && loader != null)
                {
                    Envelope request = PropertyStore.Z(document.MxFgZ(), url);
                    AsyncOperation download = loader.LPFgZ(request);
                    pendingLoads.Add(LoadLinkedAsync(download, document, cancellationToken).ContinueWith((task) =>
                    {
                        // A faulted load leaves the import without a container and does not fail
                        // the whole load.
                        if (task.IsCompleted && !task.IsFaulted)
                        {
                            linked.SetContainer(task.Result);
                        }
                    }));
                }
            }
        }
        // Awaits the continuations, so every linked load has finished or failed before the
        // document is returned.
        await Task.WhenAll(pendingLoads).ConfigureAwait(continueOnCapturedContext: false);
        return document;
    }

    private async Task<Context2> LoadLinkedAsync(AsyncOperation operation, Context2 parent, CancellationToken cancellationToken)
    {
        ClientResponse response = null;
        try
        {
            response = await operation.kAFgZ().ConfigureAwait(continueOnCapturedContext: false);
            // The body text is read and stored through document.Z, and the same body also feeds
            // the new source. The recursive call then follows the linked document's own imports.
            string text = response.aPFgZ()?.t();
            EventSource source = new EventSource(response.aPFgZ(), (Encoding)null);
            ElementNode3 document = new ElementNode3(provider, source);
            document.MxFgZ(false);
            document.Z(text);
            ElementNode3 linkedDocument = document;
            linkedDocument.exFgZ(parent);
            return await ExecuteRequestAsync(linkedDocument, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
        finally
        {
            // The response is disposed even when loading or parsing throws.
            if (response != null)
            {
                response.Dispose();
            }
        }
    }

    private T Parse<T>(string text, Func<f2, Holder, T> parse)
    {
        tL tokenizer = CreateTokenizer(text);
        Holder holder = tokenizer.Z();
        f2 builder = new f2(options, tokenizer, provider);
        T result = parse(builder, holder);
        // A token left over after the parsed piece rejects the whole input, and default(T) is
        // returned.
        if (tokenizer.Z().Owner() != SymbolKind.EndOfFile)
        {
            return default(T);
        }
        return result;
    }

    private T ParseWithState<T>(string text, Func<f2, Holder, Tuple<T, Holder>> parse)
    {
        tL tokenizer = CreateTokenizer(text);
        Holder holder = tokenizer.Z();
        f2 builder = new f2(options, tokenizer, provider);
        Tuple<T, Holder> tuple = parse(builder, holder);
        // Uses the holder returned by the callback, because the parse advances it by ref.
        if (tuple.Item2.Owner() != SymbolKind.EndOfFile)
        {
            return default(T);
        }
        return tuple.Item1;
    }

    private tL CreateTokenizer(string text)
    {
        EventSource source = new EventSource(text);
        return CreateTokenizer(source);
    }

    private tL CreateTokenizer(EventSource source)
    {
        tL tokenizer = new tL(source);
        // Error events are wired only when a Constants.y handler exists at the moment the
        // tokenizer is created; handlers added later do not affect tokenizers that already exist.
        if (base.IsSubscribed(Constants.y))
        {
            tokenizer.Z(new EventHandler<Xx>(OnError));
        }
        return tokenizer;
    }

    private static bool IsInChain(Context2 document, ParsedUri url)
    {
        string text = url.GetString();
        // Walks through C links until a document's u matches the URL text under StringUtil.Z, or
        // until the chain ends.
        while (document != null && !StringUtil.Z(((ElementFlags3)document).u, text))
        {
            document = document.C;
        }
        return document != null;
    }

    private void OnError(object sender, Xx error)
    {
        Dispatch(error);
    }
}
