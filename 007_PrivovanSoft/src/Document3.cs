/*
 * Keeps a parsed content layer tied to where it came from. The factory methods run
 * ContentInterpreter over the decoded source bytes and record the source as Key. An edit session
 * starts through MarkDirty or Refresh and registers a page with the owning Document4. The session
 * then ends in one of two ways: Commit serializes the content through ContentWriter into
 * writeBack, while NextSibling throws the changes away by reparsing the stream factories. Either
 * way the editing flags are cleared, the page is unregistered, and the owner is unsuspended once
 * its page list empties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class Document3 : ChartLayout
{
  /// <summary>
  /// Openers that reproduce the source content for NextSibling. They are null for FromStream and
  /// read-only FromSource. In every constructor call here, a non-null writeBack comes with non-null
  /// factories.
  /// </summary>
  private readonly IEnumerable<Func<Stream>> streamFactories;
  /// <summary>
  /// Receives the serialized content in Commit. A null value makes CannotWrite true.
  /// </summary>
  private readonly Action<Stream> writeBack;
  /// <summary>
  /// BeginEdit sets editing and Refresh sets touched. Commit needs both flags (or force),
  /// NextSibling needs both, and both methods clear them.
  /// </summary>
  private bool editing;
  private bool touched;
  /// <summary>
  /// Set only after the initial parse, so Refresh returns immediately while parsing. A
  /// RotatedElement key lets Refresh open a session by itself.
  /// </summary>
  private DeferredBase key;
  private readonly Registry registry;

  private Document3(
    Document4 owner,
    ElementProperties properties,
    IEnumerable<Func<Stream>> streamFactories,
    Action<Stream> writeBack,
    Registry registry)
    : base(owner, properties)
  {
    this.streamFactories = streamFactories;
    this.writeBack = writeBack;
    this.registry = registry;
  }

  internal DeferredBase Key() => this.key;

  private void SetKey(DeferredBase value) => this.key = value;

  internal Registry Options() => this.registry;

  /// <summary>
  /// BeginEdit throws whenever this is true, so a document with no write-back or no registry can
  /// never enter an edit session.
  /// </summary>
  internal bool CannotWrite() => this.writeBack == null || this.Options() == null;

  internal override LayoutNode3 CreateChild(Document4 owner) => throw new NotSupportedException();

  internal override void Refresh()
  {
    if (this.Key() == null)
      return;
    if (this.Key() is RotatedElement)
    {
      // Only the first Refresh of a session calls BeginEdit. Later calls return early until Commit
      // or NextSibling clears touched.
      if (this.touched)
        return;
      this.BeginEdit(false);
      this.touched = true;
    }
    else
    {
      // Keys other than pages need an explicit MarkDirty before any Refresh.
      if (!this.editing)
        throw ExceptionFactory.InvalidOperationNotStarted();
      this.touched = true;
    }
  }

  private void BeginEdit(bool suspend)
  {
    if (this.CannotWrite())
      throw ExceptionFactory.InvalidOperationEmpty();
    this.editing = true;
    if (!(this.Key() is RotatedElement page))
      return;
    // Outside suspension, registering a page that is not yet listed first commits the first listed
    // page's cached view and clears the list, so the new page replaces the earlier ones. While
    // suspended, pages accumulate.
    if (!((LayoutNode3) this).Key().IsSuspended() && !((LayoutNode3) this).Key().GetPages().Contains(page))
    {
      ((LayoutNode3) this).Key().GetPages().FirstOrDefault<RotatedElement>()?.GetCachedView().Commit(false);
      ((LayoutNode3) this).Key().GetPages().Clear();
    }
    ((LayoutNode3) this).Key().GetPages().Add(page);
    // Suspension is only ever ORed in here. It is cleared in Commit or NextSibling once the page
    // list is empty.
    Document4 document;
    (document = ((LayoutNode3) this).Key()).SetSuspended(document.IsSuspended() | suspend);
  }

  public void MarkDirty() => this.BeginEdit(true);

  public void Commit(bool force)
  {
    try
    {
      // With editing true, touched false and force false, nothing is written, but the finally
      // block still ends the session.
      if (!this.editing || !(this.touched | force))
        return;
      using (MemoryStream memoryStream = new MemoryStream())
      {
        // The write-back lambdas seek the stream to 0 before copying, so the position WriteSpace
        // leaves behind does not matter.
        ContentWriter writer = new ContentWriter(memoryStream, this);
        writer.WriteSpace();
        this.writeBack(memoryStream);
      }
    }
    finally
    {
      // This runs even on the early return above, so every Commit call ends the session and
      // unregisters the page.
      this.touched = this.editing = false;
      if (this.Key() is RotatedElement page)
      {
        ((LayoutNode3) this).Key().GetPages().Remove(page);
        if (((LayoutNode3) this).Key().GetPages().Count == 0)
          ((LayoutNode3) this).Key().SetSuspended(false);
      }
    }
  }

  public void NextSibling()
  {
    try
    {
      if (!this.editing || !this.touched)
        return;
      // Existing content is cleared first so that reparsing does not add to it.
      base.Key().Clear();
      // One factory is parsed directly. Any other count is concatenated first; with zero
      // factories, as in FromPart's empty case, an empty stream is parsed.
      if (this.streamFactories.Count<Func<Stream>>() == 1)
      {
        using (Stream stream = this.streamFactories.First<Func<Stream>>()())
          ContentInterpreter.Run(stream, this, ((StyledObject2) this).Key().Z());
      }
      else
      {
        MemoryStream memoryStream = new MemoryStream();
        foreach (Func<Stream> func in this.streamFactories)
        {
          using (Stream stream = func())
          {
            // Each source stream must support Seek, because it is rewound before copying.
            stream.Seek(0L, SeekOrigin.Begin);
            stream.CopyTo((Stream) memoryStream);
          }
        }
        memoryStream.Seek(0L, SeekOrigin.Begin);
        ContentInterpreter.Run((Stream) memoryStream, this, ((StyledObject2) this).Key().Z());
      }
    }
    finally
    {
      this.touched = this.editing = false;
      if (this.Key() is RotatedElement page)
      {
        ((LayoutNode3) this).Key().GetPages().Remove(page);
        if (((LayoutNode3) this).Key().GetPages().Count == 0)
          ((LayoutNode3) this).Key().SetSuspended(false);
      }
    }
  }

  public override string ToString() => base.ToString();

  /// <summary>
  /// Encodes the string with the CMapType.C() codec and parses the bytes like any other stream.
  /// </summary>
  internal static Document3 FromResource(Document4 owner, string content, ElementProperties properties, Registry registry) => Document3.FromStream(owner, (Stream) new MemoryStream(EncodingExtensions.GetBytes((ICodec) CMapType.C(), content)), properties, registry);

  internal static Document3 FromStream(Document4 owner, Stream stream, ElementProperties properties, Registry registry)
  {
    // With no factories, no write-back and no Key, this document is read-only: BeginEdit throws
    // and Refresh does nothing.
    Document3 document = new Document3(owner, properties.Z(), (IEnumerable<Func<Stream>>) null, (Action<Stream>) null, registry);
    ContentInterpreter.Run(stream, document, properties);
    return document;
  }

  internal static Document3 FromSource(ShapeFeature source, ElementProperties properties, bool readOnly, Registry registry)
  {
    Document3 document;
    if (readOnly)
    {
      // A read-only source gets no factories or write-back, so CannotWrite is true.
      document = new Document3(((ClonableNode) ((DeferredBase) source).GetOrCreateResult()).ValidateWritable(), properties.Z(), (IEnumerable<Func<Stream>>) null, (Action<Stream>) null, registry);
    }
    else
    {
      document = new Document3(((ClonableNode) ((DeferredBase) source).GetOrCreateResult()).ValidateWritable(), properties.Z(), (IEnumerable<Func<Stream>>) new Func<Stream>[1]
      {
        () => ElementExtensions2.AsYhElement((DeferredBase) source).Z().OpenStream(StreamMode.Read, StreamAccess.Decoded)
      }, (Action<Stream>) (content =>
      {
        using (Stream stream = ElementExtensions2.AsYhElement((DeferredBase) source).Z().OpenStream(StreamMode.Write, StreamAccess.Decoded))
        {
          content.Seek(0L, SeekOrigin.Begin);
          content.CopyTo(stream);
        }
      }), registry);
    }
    // Parsing uses the properties as passed in, while the constructor stores properties.Z().
    using (Stream input = ElementExtensions2.AsYhElement((DeferredBase) source).Z().OpenStream(StreamMode.Read, StreamAccess.Decoded))
      ContentInterpreter.Run(input, document, properties);
    document.SetKey((DeferredBase) source);
    return document;
  }

  internal static Document3 FromRecord(PageLayout2 layout, Registry registry)
  {
    Document3 document = new Document3(((ClonableNode) ((DeferredBase) layout).GetOrCreateResult()).ValidateWritable(), new ElementProperties(), (IEnumerable<Func<Stream>>) new Func<Stream>[1]
    {
      () => ElementExtensions2.AsYhElement((DeferredBase) layout).Z().OpenStream(StreamMode.Read, StreamAccess.Decoded)
    }, (Action<Stream>) (content =>
    {
      using (Stream stream = ElementExtensions2.AsYhElement((DeferredBase) layout).Z().OpenStream(StreamMode.Write, StreamAccess.Decoded))
      {
        content.Seek(0L, SeekOrigin.Begin);
        content.CopyTo(stream);
      }
    }), registry);
    using (Stream input = ElementExtensions2.AsYhElement((DeferredBase) layout).Z().OpenStream(StreamMode.Read, StreamAccess.Decoded))
      ContentInterpreter.Run(input, document, new ElementProperties());
    document.SetKey((DeferredBase) layout);
    return document;
  }

  internal static Document3 FromPart(RotatedElement page, Registry registry)
  {
    // The page's content entry is resolved and may be either a single stream or an array of
    // streams.
    VisitableNode content = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase) page), Symbol.z9, true, ValueKind.Stream, ValueKind.Array);
    Action<Stream> writeBack = (Action<Stream>) null;
    // Write-back exists only when the registry is writable. Otherwise CannotWrite stays true for
    // this page.
    if (!ElementExtensions2.AsYhElement((DeferredBase) registry).IsReadOnly)
      writeBack = (Action<Stream>) (source =>
      {
        // Empty output removes the content entry instead of storing an empty stream.
        if (source.Length == 0L)
        {
          ElementExtensions2.AsYhElement((DeferredBase) page).Remove(Symbol.z9);
        }
        else
        {
          // Each Commit replaces the entry with a new FlateDecode stream object and writes the
          // decoded bytes into it.
          PdfStreamObject streamObject = PdfStreamObject.CreateEmpty();
          streamObject.GetFilters().Z(FilterType.FlateDecode);
          ElementExtensions2.AsYhElement((DeferredBase) page)[Symbol.z9] = LazyNode.Create((VisitableNode) streamObject);
          using (Stream stream = streamObject.OpenStream(StreamMode.Write, StreamAccess.Decoded))
          {
            source.Seek(0L, SeekOrigin.Begin);
            source.CopyTo(stream);
          }
        }
      });
    if (content is NodeList2 list)
    {
      // The factories open each array element only when invoked, so NextSibling rereads the
      // current streams.
      Document3 document = new Document3(((ClonableNode) ((DeferredBase) page).GetOrCreateResult()).ValidateWritable(), new ElementProperties(), list.Select<VisitableNode, Func<Stream>>(item => () => ((PdfStreamObject) item.CanMerge()).OpenStream(StreamMode.Read, StreamAccess.Decoded)), writeBack, registry);
      MemoryStream memoryStream = new MemoryStream();
      // Only elements that resolve to PdfStreamObject are kept. Their decoded bytes are joined and
      // parsed as one stream.
      foreach (PdfStreamObject part in list.Select<VisitableNode, VisitableNode>(item => item.CanMerge()).OfType<PdfStreamObject>())
      {
        using (Stream stream = part.OpenStream(StreamMode.Read, StreamAccess.Decoded))
        {
          stream.Seek(0L, SeekOrigin.Begin);
          stream.CopyTo((Stream) memoryStream);
        }
      }
      memoryStream.Seek(0L, SeekOrigin.Begin);
      ContentInterpreter.Run((Stream) memoryStream, document, new ElementProperties());
      document.SetKey((DeferredBase) page);
      return document;
    }
    if (content is PdfStreamObject blob)
    {
      Document3 document = new Document3(((ClonableNode) ((DeferredBase) page).GetOrCreateResult()).ValidateWritable(), new ElementProperties(), (IEnumerable<Func<Stream>>) new Func<Stream>[1]
      {
        () => blob.OpenStream(StreamMode.Read, StreamAccess.Decoded)
      }, writeBack, registry);
      using (Stream stream = blob.OpenStream(StreamMode.Read, StreamAccess.Decoded))
        ContentInterpreter.Run(stream, document, new ElementProperties());
      document.SetKey((DeferredBase) page);
      return document;
    }
    // A page with no content gets an empty factory list and no parse. Key is still set so that
    // editing works.
    Document3 emptyDocument = new Document3(((ClonableNode) ((DeferredBase) page).GetOrCreateResult()).ValidateWritable(), new ElementProperties(), (IEnumerable<Func<Stream>>) Array.Empty<Func<Stream>>(), writeBack, registry);
    emptyDocument.SetKey((DeferredBase) page);
    return emptyDocument;
  }
}
