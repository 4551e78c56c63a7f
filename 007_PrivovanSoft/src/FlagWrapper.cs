/// <summary>
/// Wraps a tree node as a page element obtained through GetOrCreate; in the constructor, a
/// dictionary node is locked only when it contains no indirect reference.
/// </summary>
internal sealed class FlagWrapper : PageElement
{
    private FlagWrapper(TreeNodeBase node) : base(node)
    {
        HashDictionary dictionary = node as HashDictionary;
        if (dictionary != null)
        {
            dictionary.SetLocked(!dictionary.ContainsIndirectReference());
        }
    }

    internal static FlagWrapper Wrap(TreeNodeBase node)
    {
        return ElementExtensions2.GetOrCreate<FlagWrapper>(node, () => new FlagWrapper(node));
    }
}
