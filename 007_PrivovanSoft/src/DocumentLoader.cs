/*
 * Turns text or a stream into a parsed document and notifies subscribers around each parse. Each
 * Load method wraps its input in an EventSource, builds a Document2 bound to the host, and runs an
 * IP over it. Parse and ParseAsync dispatch an Ew with false before the parse and one with true
 * after it, both carrying the document that is then returned. Parser events are forwarded through
 * Dispatch only when a Constants.y handler exists at the moment the parser is created.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class DocumentLoader : MessageDispatcher, HP, ISheetHandler, EventTarget {
	private readonly ControlFlags options;

	private readonly Host host;

    /// <summary>
    /// Insert/Remove2, Move/Resize and Hide/Show are subscribe/unsubscribe pairs for Constants.TA,
    /// JA and y, so a handler added by one member of a pair is removed only through the other.
    /// </summary>
    public void Insert(NodeEventHandler handler) {
        Subscribe(Constants.TA, handler, false);
    }

    public void Remove2(NodeEventHandler handler) {
        Unsubscribe(Constants.TA, handler, false);
    }

    public void Move(NodeEventHandler handler) {
        Subscribe(Constants.JA, handler, false);
    }

    public void Resize(NodeEventHandler handler) {
        Unsubscribe(Constants.JA, handler, false);
    }

    public void Hide(NodeEventHandler handler) {
        Subscribe(Constants.y, handler, false);
    }

    public void Show(NodeEventHandler handler) {
        Unsubscribe(Constants.y, handler, false);
    }

    public ControlFlags GetOptions() {
		return options;
	}

	public PU LoadText(string text) {
		Document2 document = CreateDocument(text);
		return Parse(document);
	}

	/// <summary>
	/// Unlike Parse, no Ew is dispatched here and no parser event handler is attached.
	/// </summary>
	public Group LoadTransformed(string text, IMeasurable target) {
		Document2 document = CreateDocument(text);
		IP parser = new IP(document);
		// For a NodeBase target, the parse runs inside a query element built from the target's u
		// and Z, and the C children of the resulting root are copied into that element, which
		// gives the returned group.
		if (target is NodeBase element) {
			((DocumentContext)document).DSFgZ();
			element = document.CreateQuery(target.u, target.Z, ElementFlags2.None);
			IMeasurable root = ((DocumentContext)parser.Z(options, element)).DSFgZ();
			NodeOps.u((CompletionOption)element, ((CompletionOption)root).C.ToArray());
			return element.mvv();
		}
		return parser.Z(options).mvv();
	}

	public PU LoadStream(Stream stream) {
		Document2 document = CreateDocument(stream);
		return Parse(document);
	}

	public PU LoadStreamAs(Stream stream, string contentType) {
		Document2 document = CreateDocument(stream);
		document.y(contentType);
		return Parse(document);
	}

	public Task<PU> LoadTextAsync(string text, CancellationToken cancellationToken) {
		Document2 document = CreateDocument(text);
		return ParseAsync(document, cancellationToken);
	}

	public Task<PU> LoadStreamAsync(Stream stream, CancellationToken cancellationToken) {
		Document2 document = CreateDocument(stream);
		return ParseAsync(document, cancellationToken);
	}

	async Task<IDocument> HP.HPFgZ(IDocument document, CancellationToken cancellationToken) {
		return await ParseAsync((Document2)document, cancellationToken).ConfigureAwait(false);
	}

	public DocumentLoader() : this(null) {
	}

	public DocumentLoader(ControlFlags options) : this(options, null) {
	}

	public DocumentLoader(ControlFlags options, Host host) {
		this.options = options;
		// With no host given, one is obtained from ServiceProvider with this loader as the HP
		// argument; every other constructor chains to this one.
		this.host = host ?? ServiceProvider.IsSubscribed<HP>((HP)this);
	}

	private Document2 CreateDocument(string text) {
		EventSource source = new EventSource(text);
		return CreateDocument(source);
	}

	private Document2 CreateDocument(Stream stream) {
		Encoding encoding = HostExtensions.GetEncoding(host);
		EventSource source = new EventSource(stream, encoding);
		return CreateDocument(source);
	}

	private Document2 CreateDocument(EventSource source) {
		return new Document2(host, source);
	}

	private IP CreateParser(Document2 document) {
		IP parser = new IP(document);
		// This is checked only when the parser is created, so a Constants.y handler added after a
		// load starts gets none of that parser's events.
		if (IsSubscribed(Constants.y)) {
			parser.Z(new EventHandler<TargetHandle2>(OnParserEvent));
		}
		return parser;
	}

	private PU Parse(Document2 document) {
		IP parser = CreateParser(document);
		// If the parse throws, the closing Ew with true is never dispatched.
		Dispatch(new Ew(document, false));
		parser.Z(options);
		Dispatch(new Ew(document, true));
		return document;
	}

    private async Task<PU> ParseAsync(Document2 document, CancellationToken cancellationToken) {
        IP parser = CreateParser(document);
        Dispatch(new Ew(document, false));
        // If the awaited parse faults or is cancelled, the closing Ew is skipped.
        await parser.Z(options, cancellationToken).ConfigureAwait(false);
        Dispatch(new Ew(document, true));
        return document;
    }

    private void OnParserEvent(object sender, TargetHandle2 e) {
		Dispatch(e);
	}
}
