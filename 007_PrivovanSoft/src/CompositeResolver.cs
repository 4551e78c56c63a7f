/// <summary>
/// Tries each resolver in array order against the same reader and returns the first non-null node.
/// After each failed attempt it hands the reader and the position saved at the start to
/// CharReader.mev before the next try, and returns null when all fail.
/// </summary>
internal sealed class CompositeResolver : IResolver
{
    private readonly IResolver[] resolvers;
    public CompositeResolver(IResolver[] pResolvers)
    {
        this.resolvers = pResolvers;
    }
    public INode Resolve(TokenReader2 pReader)
    {
        int clPos = pReader.njz();
        for (int clI = 0; clI < this.resolvers.Length; clI++)
        {
            INode clItem = this.resolvers[clI].Resolve(pReader);
            if (clItem != null)
                return clItem;
            CharReader.mev(pReader, clPos);
        }
        return null;
    }
}
