using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// An exception that carries the node and value kinds it was created with. The inner exception is
/// always null.
/// </summary>
internal abstract class RecordBase3 : AppException, ISerializable
{
    private readonly VisitableNode node;
    private readonly IEnumerable<ValueKind> kinds;

    /// <summary>
    /// The collection is stored as given and not copied, so it is enumerated only when GetEntries
    /// is read.
    /// </summary>
    protected RecordBase3(string message, VisitableNode node, IEnumerable<ValueKind> kinds) : base(message, null) { this.node = node; this.kinds = kinds; }

    /// <summary>
    /// Gets the node given at construction.
    /// </summary>
    public VisitableNode Owner() { return node; }

    /// <summary>
    /// Gets the value kinds given at construction.
    /// </summary>
    public IEnumerable<ValueKind> GetEntries() { return this.kinds; }
}
