/// <summary>
/// Fragment child list that routes a token. When non-empty it defers to the base; when empty it
/// adds a Fragment token directly, wraps node-like tokens in a new Fragment, or hands off to lfh().
/// </summary>
internal sealed class ChunkList : TypedChildList<Fragment>
{
	internal ChunkList(Token token)
		: base(token, ScopeFlag.Fragment)
	{
	}

	internal override MatchScanner ResolveOrWrap(Token token, Context context)
	{
		if (base.Count > 0)
		{
			return base.ResolveOrWrap(token, context);
		}
		Fragment item;
		if (token is Fragment)
		{
			item = (Fragment)token;
			Add(item);
			return token.krf();
		}
		if (token is NodeAxis || token is Part || token is CDataNode || token is ProcessingNode)
		{
			item = new Fragment(token.krg());
			Add(item);
			return item.fqw(token, item.krf().mfq());
		}
		return lfh().fqw(token, context);
	}
}
