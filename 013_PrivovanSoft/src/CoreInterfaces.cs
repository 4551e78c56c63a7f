/*
 * Internal service contracts for converting, writing, loading and scheduling work, declared here
 * without implementations. Several build on each other: IFormatConverter is also an IItemSource,
 * and IAsyncValue<T> is also an IReadyCheck. ITaskRunner hands back an IReadyCheck, so the same
 * readiness poll serves both awaited values and scheduled tasks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal interface IItemSource
{
    IEnumerable<FormatItem> GetItems();
}

internal interface IFormatConverter : IItemSource
{
    FormatItem Convert(FormatRequest request);
}

internal interface IFlushable
{
    void Flush();
}

internal interface IReadyCheck
{
    bool IsReady();
}

/// <summary>
/// Lets a caller test IsReady before awaiting GetValueAsync.
/// </summary>
internal interface IAsyncValue<T> : IReadyCheck
{
    Task<T> GetValueAsync();
}

internal interface IResultSource
{
    ResultHandle GetHandle();
}

internal interface IAsyncWriter
{
    bool IsSupported(string type);

    Task WriteAsync(WriteRequest request, WriteTarget target, CancellationToken cancellationToken);
}

internal interface IDocumentLoader
{
    ProcessorBase Load(ProcessingContext context, string source);
}

internal interface ILocaleProvider
{
    System.Globalization.CultureInfo GetCulture();

    void SetCulture(string name, bool force);
}

internal interface IBrushTarget
{
    void Apply(PrivovanSoft.Excel.Drawing.Brush brush);
}

internal interface IBorderProvider
{
    /// <summary>
    /// The nullable return leaves room for a side that has no border, so callers must check
    /// HasValue before reading it.
    /// </summary>
    BorderInfo? GetBorder(PrivovanSoft.Document.SingleBorderType borderType);
}

internal interface IBufferWriter
{
    void Write(bool flag);

    /// <summary>
    /// Source and destination are jagged byte arrays, each with its own starting offset, and a
    /// single count is shared by both.
    /// </summary>
    void Copy(byte[][] source, int sourceOffset, byte[][] destination, int destinationOffset, int count);

    void Reset();

    void Flush();
}

internal interface IArrayConverter
{
    IKey[] ToArray(IKey key);

    IKey FromArray(IKey[] keys);
}

internal interface IDocumentWriter : ExporterBase
{
    void Write(ExportDocument document, Stream stream, ExportOptions options);
}

internal interface IIndexMapper
{
    int GetCount();

    int IndexOf(int index);
}

internal interface IEventSink
{
    void Accept(SourceDescriptor source);
}

internal interface INamedItem : IKey
{
    string GetName();
}

internal interface ITaskRunner
{
    /// <summary>
    /// The action receives a CancellationToken so it can observe cancellation; the returned
    /// IReadyCheck is the only completion signal this contract offers.
    /// </summary>
    IReadyCheck RunAsync(Action<CancellationToken> action, TaskOptions options);

    void Start();

    void Stop();
}

internal interface IStreamReader : IConfigurable, IEventTarget
{
    ParsedDocument Read(Stream stream);

    /// <summary>
    /// The three ReadAsync overloads start from an address, an open stream or an existing document;
    /// Read is the only synchronous path.
    /// </summary>
    Task<ParsedDocument> ReadAsync(string address, CancellationToken cancellationToken);

    Task<ParsedDocument> ReadAsync(Stream stream, CancellationToken cancellationToken);

    Task<ParsedDocument> ReadAsync(ParsedDocument document, CancellationToken cancellationToken);
}

internal interface IMapper<TTask, TNode> where TTask : RenderTask where TNode : IChildNode
{
    TNode Map(TTask task, string name, string value, MapOptions options);
}

internal interface ILineWriter
{
    void WriteLine(int level, string text);

    void WriteLine(string text, int start, int length);

    void WriteLine();
}
