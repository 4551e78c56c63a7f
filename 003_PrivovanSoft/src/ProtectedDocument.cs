/// <summary>
/// A document wrapper that marks a wrapped dictionary dirty only when that dictionary is not
/// indirect.
/// </summary>
internal sealed class ProtectedDocument : DocumentBase
{
    private ProtectedDocument(ParentedNode wrapDictionary) : base(wrapDictionary) {
        if (wrapDictionary is ChainedHashMap metadata)
        {
            metadata.SetDirty(!wrapDictionary.IsIndirect());
        }
    }
}
