/*
 * Builds documents from a string or a stream. The input is wrapped in a TextInput, a ParseSession
 * is opened on this loader's owner, and an ElementParser runs with the stored RenderFlags. The
 * sync path and the async path both raise an ElementEvent with false before parsing and with true
 * after it, then return the session itself as the document. Handler registration for the TA, JA
 * and y event kinds goes through the EventHost base. Parser events are forwarded only when base.Z
 * reports true for kind y at the moment the parser is created.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

#nullable disable
namespace PrivovanSoft.Document;

internal sealed partial class DocumentLoader3 : EventHost, IDocumentLoader, IEventSource, IBorderable
{
  private readonly RenderFlags flags;
  private readonly ElementOwner owner;

  public DocumentLoader3()
    : this((ElementOwner) null)
  {
  }

  public DocumentLoader3(RenderFlags flags)
    : this(flags, (ElementOwner) null)
  {
  }

  public DocumentLoader3(RenderFlags flags, ElementOwner owner)
  {
    this.flags = flags;
    // When no owner is given, one is obtained from ContextFactory for this loader, and every
    // session this instance opens shares it.
    this.owner = owner ?? ContextFactory.Z<IDocumentLoader>((IDocumentLoader) this);
  }

  public RenderFlags GetOptions() => this.flags;

  [SpecialName]
  public void AddTaHandler(EventHandlerArgs handler) => this.hFgZ(EventKind.TA, handler, false);

  [SpecialName]
  public void RemoveTaHandler(EventHandlerArgs handler) => this.hFgu(EventKind.TA, handler, false);

  [SpecialName]
  public void AddJaHandler(EventHandlerArgs handler) => this.hFgZ(EventKind.JA, handler, false);

  [SpecialName]
  public void RemoveJaHandler(EventHandlerArgs handler) => this.hFgu(EventKind.JA, handler, false);

  [SpecialName]
  public void AddYHandler(EventHandlerArgs handler) => this.hFgZ(EventKind.y, handler, false);

  [SpecialName]
  public void RemoveYHandler(EventHandlerArgs handler) => this.hFgu(EventKind.y, handler, false);

  public Document2 LoadDocument(string text)
  {
    ParseSession session = this.CreateSession(text);
    return this.RunParse(session);
  }

  /// <summary>
  /// The incoming SourceDocument must really be a ParseSession, or the cast throws
  /// InvalidCastException.
  /// </summary>
  async Task<SourceDocument> IDocumentLoader.LoadDocumentAsync(SourceDocument document, CancellationToken token)
  {
    return await this.ParseAsync((ParseSession) document, token).ConfigureAwait(false);
  }

  public ElementListBase LoadDocumentWith(string text, CallOptions options)
  {
    ParseSession session = this.CreateSession(text);
    ElementParser parser = new ElementParser(session);
    // Only the type test matters here, because the matched variable is overwritten before use.
    // Input that is not an ElementNode2 returns the parser's result for the whole text. Otherwise
    // a new node is made in the session from options.u and options.Z, the text is parsed under it,
    // and the result's C elements are passed as an array, together with that node, to
    // ArrayHelper.u.
    if (!(options is ElementNode2 node))
      return parser.Z(this.flags).klx();
    ((ContainerContext) session).DSFgZ();
    node = session.tSFgZ(options.u, options.Z, ElementFlags.None);
    CallOptions result = ((ContainerContext) parser.Z(this.flags, node)).DSFgZ();
    ArrayHelper.u((IElement) node, ((IElement) result).C.ToArray<IElement>());
    return node.klx();
  }

  public Task<Document2> LoadDocumentAsync(string text, CancellationToken token)
  {
    ParseSession session = this.CreateSession(text);
    return this.ParseAsync(session, token);
  }

  public Document2 LoadDocument(Stream stream)
  {
    ParseSession session = this.CreateSession(stream);
    return this.RunParse(session);
  }

  public Document2 LoadDocumentWithEncoding(Stream stream, string encoding)
  {
    ParseSession session = this.CreateSession(stream);
    // The TextInput was already built with the owner's encoding from EncodingResolver; the
    // caller's string goes to session.y after that and before parsing.
    session.y(encoding);
    return this.RunParse(session);
  }

  public Task<Document2> LoadDocumentAsync(Stream stream, CancellationToken token)
  {
    ParseSession session = this.CreateSession(stream);
    return this.ParseAsync(session, token);
  }

  private ParseSession CreateSession(string text)
  {
    TextInput input = new TextInput(text);
    return this.CreateSession(input);
  }

  private ParseSession CreateSession(Stream stream)
  {
    // This is the only spot where stream input gets its encoding, except that
    // LoadDocumentWithEncoding also passes a caller-supplied string to the session.
    Encoding encoding = EncodingResolver.Z(this.owner);
    TextInput input = new TextInput(stream, encoding);
    return this.CreateSession(input);
  }

  private ParseSession CreateSession(TextInput input) => new ParseSession(this.owner, input);

  private ElementParser CreateParser(ParseSession session)
  {
    ElementParser parser = new ElementParser(session);
    // The decision to hook parser events is made once per parser and is not checked again during
    // the parse.
    if (base.Z(EventKind.y))
      parser.Z(new EventHandler<ParseEvent>(this.OnParseEvent));
    return parser;
  }

  private void OnParseEvent(object sender, ParseEvent e) => this.hFgZ((EventArgsBase) e);

  /// <summary>
  /// If parser.Z throws, the closing ElementEvent is never raised and the exception propagates to
  /// the caller.
  /// </summary>
  private Document2 RunParse(ParseSession session)
  {
    ElementParser parser = this.CreateParser(session);
    this.hFgZ((EventArgsBase) new ElementEvent(session, false));
    parser.Z(this.flags);
    this.hFgZ((EventArgsBase) new ElementEvent(session, true));
    return session;
  }

  /// <summary>
  /// Follows the same steps as RunParse but awaits the parser with the token. Because of
  /// ConfigureAwait(false), the closing event may be raised on another thread.
  /// </summary>
  private async Task<Document2> ParseAsync(ParseSession session, CancellationToken token)
  {
    ElementParser parser = this.CreateParser(session);
    this.hFgZ((EventArgsBase) new ElementEvent(session, false));
    await parser.Z(this.flags, token).ConfigureAwait(false);
    this.hFgZ((EventArgsBase) new ElementEvent(session, true));
    return session;
  }
}
