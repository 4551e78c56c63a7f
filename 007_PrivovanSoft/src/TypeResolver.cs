/// <summary>
/// Reads one identifier from the token reader and picks a node by case-insensitive match. Two names
/// wrap the held node in InnerWrapper or DelegatingKey, and another yields the shared DefaultMarker
/// instance. A fourth name, followed by '(', moves past that character and parses a group
/// expression. Anything else returns null.
/// </summary>
internal sealed class TypeResolver : IResolver
{
    private readonly INode node;
    public TypeResolver(INode node)
    {
        this.node = node;
    }
    public INode ResolveForKind(TokenReader2 reader)
    {
        string identifier = CssValueParser.ReadIdentifier(reader);
        INode result;
        if (StringUtil.EqualsIgnoreCase(identifier, EasingNames.J))
        {
            result = new InnerWrapper(this.node);
            return result;
        }
        if (StringUtil.EqualsIgnoreCase(identifier, EasingNames.T))
        {
            result = DefaultMarker.Instance;
            return result;
        }
        if (StringUtil.EqualsIgnoreCase(identifier, EasingNames.g))
        {
            result = new DelegatingKey(this.node);
            return result;
        }
        if (StringUtil.EqualsIgnoreCase(identifier, CharSets.Text14) && reader.GetCurrent() == '(')
        {
            CharReader.AdvanceSignificantChar(reader);
            result = ExpressionParsers.ParseGroup(reader);
            return result;
        }
        result = null;
        return result;
    }
}
