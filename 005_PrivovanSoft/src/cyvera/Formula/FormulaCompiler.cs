namespace cyvera.Formula
{
	/// <summary>
	/// Compiles a formula text into a syntax tree
	/// </summary>
	public class FormulaCompiler
	{
		private Lexer mLexer;
		private FunctionList mFunctions;
		private SyntaxParser mParser;
		private IExternalAccessor mExternal;

		public FormulaCompiler(IExternalAccessor Extern, FunctionList Funcs)
		{
			mFunctions = Funcs;
			mExternal = Extern;
		}

		/// <summary>
		/// Compiles a formula
		/// </summary>
		/// <param name="tFormula">Formula text</param>
		/// <param name="SheetID">Sheet the formula belongs to</param>
		/// <param name="SwitchTo3D">Switch references to 3D references</param>
		/// <returns>The syntax tree, or null when the formula could not be compiled</returns>
		public SyntaxItem Compile(string tFormula, int SheetID, bool SwitchTo3D)
		{
			// A new lexer and parser are made for each call, so no tokens or tree carry over
			// between formulas.
			mLexer = new Lexer();
			mParser = new SyntaxParser(mFunctions, mExternal, SheetID);
			int result = mLexer.Analyse(tFormula);
			// A result of 1 means success, and parsing runs only when lexing succeeded.
			if (result == 1)
				result = mParser.Parse(mLexer.Tokens, SwitchTo3D);

			SyntaxItem tree = null;
			if (result == 1)
				tree = mParser.Tree;

			// References are released so the compiler holds no parse state between calls.
			mLexer = null;
			mParser = null;
			return tree;
		}
	}
}
