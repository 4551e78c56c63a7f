using cyvera.Core;

namespace cyvera.Formula
{
	internal class FormulaEngine
	{
		public FormulaEngine(IExternalAccessor accessor)
		{
			this.accessor = accessor;
			// The function list is built once here, and the same instance is given to every
			// component that takes one.
			this.functions = FunctionListFactory.Build();
		}

		public void SetMode(char mode)
		{
			// Setting the mode creates the store if it does not exist yet, so the mode is in place
			// before the first GetFormulaData call.
			this.GetStore().SetMode(mode);
		}
		private FormulaCompiler GetCompiler()
		{
			if (this.compiler == null)
			{
				this.compiler = new FormulaCompiler(this.accessor, this.functions);
			}
			return this.compiler;
		}
		private FormulaLoader GetLoader()
		{
			if (this.loader == null)
			{
				this.loader = new FormulaLoader(this.functions, this.accessor);
			}
			return this.loader;
		}
		private CalculationEngine GetCalculator()
		{
			if (this.calculator == null)
			{
				this.calculator = new CalculationEngine(this.accessor);
			}
			return this.calculator;
		}
		private FormulaStore GetStore()
		{
			if (this.store == null)
			{
				this.store = new FormulaStore(this.accessor, this.functions);
			}
			return this.store;
		}
		private FormulaDecompiler GetDecompiler()
		{
			if (this.decompiler == null)
			{
				this.decompiler = new FormulaDecompiler(this.accessor, this.functions);
			}
			return this.decompiler;
		}
		public CompiledFormula Compile(string formula, int sheet, bool option)
		{
			// A null tree from the compiler is passed on to the caller as a null CompiledFormula.
			SyntaxItem syntaxItem = this.GetCompiler().Compile(formula, sheet, option);
			CompiledFormula result;
			if (syntaxItem != null)
			{
				result = new CompiledFormula(syntaxItem);
			}
			else
			{
				result = null;
			}
			return result;
		}
		public CompiledFormula Load(Blob data, ref int offset, int length, int version)
		{
			// offset is passed by reference so the caller's position advances past the bytes the
			// loader consumed.
			SyntaxItem syntaxItem = this.GetLoader().Load(data, ref offset, length, version);
			CompiledFormula result;
			if (syntaxItem != null)
			{
				result = new CompiledFormula(syntaxItem);
			}
			else
			{
				result = null;
			}
			return result;
		}
		public Blob GetFormulaData(XlFileFormat format, CompiledFormula formula, int sheet, int row, int col, int options)
		{
			return this.GetStore().GetFormulaData(format, formula, sheet, row, col, options);
		}
		public string Decompile(CompiledFormula formula, int row, int col, int sheetId, bool localRefs)
		{
			string result;
			if (formula == null)
			{
				result = string.Empty;
			}
			else
			{
				result = this.GetDecompiler().Decompile(formula.Tree, row, col, sheetId, localRefs);
			}
			return result;
		}
		public CalcRetCode Calculate(int sheet, CompiledFormula formula, int row, int col, out object value, uint flags)
		{
			return this.GetCalculator().Calc(sheet, formula, row, col, out value, flags);
		}
		private FunctionList functions;
		private FormulaCompiler compiler;
		private FormulaStore store;
		private FormulaDecompiler decompiler;
		private CalculationEngine calculator;
		private FormulaLoader loader;
		private IExternalAccessor accessor;
	}
}
