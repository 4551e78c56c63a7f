/// <summary>
/// Turns expression text into an item through a builder. The function table, operator table and
/// value converter are resolved once from an owner at construction, and each Parse call wraps the
/// text in a new cursor, token stream and builder over them.
/// </summary>
internal sealed class ExpressionParser : IExpressionParser {
	private readonly FunctionTable functions;
	private readonly OperatorTable operators;
	private readonly ValueConverter converter;

	public ExpressionParser() : this(null) {}

	internal ExpressionParser(ElementOwner? owner) {
		if (owner == null) {
			// With no owner given, a context built around this parser stands in, so all three
			// tables resolve from it.
			owner = ContextFactory.Create<IExpressionParser>(this);
		}
		this.functions = EncodingResolver.Resolve<FunctionTable>(owner);
		this.operators = EncodingResolver.Resolve<OperatorTable>(owner);
		this.converter = EncodingResolver.Resolve<ValueConverter>(owner);
	}

	public IItem Parse(string? text) {
		ExpressionBuilder builder = new ExpressionBuilder(new TokenStream(new CharCursor(text)), this.functions, this.operators, this.converter, false);
		return builder.Build();
	}
}
