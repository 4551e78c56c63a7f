using System;

sealed class StringSelectorRule : IResolver {
	readonly Func<TokenReader2, string> selector;

	public StringSelectorRule( Func<TokenReader2, string> method ) {
		selector = method;
	}

	/// <summary>
	/// A null selector result gives a null node rather than an empty key.
	/// </summary>
	public INode NAFgZ( TokenReader2 reader ) {
		string text = selector.Invoke( reader );
		if ( text != null ) {
			return new StringKey( text );
		}
		return null;
	}
}
