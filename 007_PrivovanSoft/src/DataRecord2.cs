/// <summary>
/// A node class with no members of its own; its constructor passes the context and optional prefix
/// to the base, along with the Data key name and the Special flag.
/// </summary>
internal sealed class DataRecord2 : NodeBase3, IRecordLike, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
   public DataRecord2(DocumentContext context, string prefix = null) : base(context, KeyNames.Data, prefix, ElementFlags2.Special)
   {
   }
}
