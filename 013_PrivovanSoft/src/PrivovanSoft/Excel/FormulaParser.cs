/*
 * Turns an Excel-style formula string into a flat array of CodeBase tokens in postfix order, with
 * each operand appended first and its operator or function token after it. Parse sets up the
 * tokenizer through Initialize. ParseFormula then descends through one method per precedence
 * level, from ParseComparison at the loosest, through concat, additive, multiplicative, power,
 * percent, unary, union and intersection, down to ParseOperand. Every level shares the tokenizer,
 * the growing token list and markedPosition. MarkPosition sets markedPosition before each right
 * operand so that CheckOperandMissing can tell whether ihs() moved. The insideFunction flag turns
 * off union and intersection inside function arguments and selects the Name1, Ref3d1 and Area3d1
 * token kinds.
 */
using System;
using System.Collections;

namespace PrivovanSoft.Excel
{
	internal sealed class FormulaParser
	{


		#region Constructor

		public FormulaParser(ExcelWorksheet worksheet)
		{
			this.worksheet = worksheet;
		}


		#endregion


		#region BH

		/// <summary>
		/// Tokens come back in the order they were added, so an expression shaped a + b * c yields
		/// a, b, c, Multiply, Add.
		/// </summary>
		public CodeBase[] Parse(string formula)
		{
			this.Initialize(formula);
			this.ParseFormula();
			return (CodeBase[])this.tokens.ToArray(typeof(CodeBase));
		}

		public void AddToken(CodeBase token)
		{
			this.tokens.Add(token);
		}

		public void AddOperator(CodeType type)
		{
			this.tokens.Add(TokenFactory.Z(this.worksheet, type));
		}

		public void AddOperator(CodeType type, object value)
		{
			this.AddOperator(type, new object[]
			{
				value
			});
		}

		/// <summary>
		/// The one-value overload routes through here, and the values reach the new token's
		/// LoadValues after it has been appended.
		/// </summary>
		public void AddOperator(CodeType type, object[] values)
		{
			CodeBase token = TokenFactory.Z(this.worksheet, type);
			this.tokens.Add(token);
			token.LoadValues(values);
		}

		#endregion


		#region Private BH

		/// <summary>
		/// A formula has to open with '='. A '{' right after it is reported as an error and nothing
		/// more is parsed. Once parsing returns, tokenizer.iht() must be true, or a syntax error is
		/// raised.
		/// </summary>
		private void ParseFormula()
		{
			this.Expect('=');
			if (this.TryRead('{'))
			{
				this.ReportError(StringTable.Z(401769407));
			}
			else
			{
				this.ParseExpression();
			}
			if (!this.tokenizer.iht())
			{
				this.ReportSyntaxError(StringTable.Z(401769569));
			}
		}

		/// <summary>
		/// With a leading '(', the bracketed comparison becomes one Parentheses token, and
		/// ReadOperator is then applied repeatedly until a ',' or no operator follows. Each
		/// operator's right side is a whole recursive ParseExpression, so the operator's token
		/// lands after everything parsed to its right. Without '(', this is just ParseComparison.
		/// </summary>
		private void ParseExpression()
		{
			if (this.TryRead('('))
			{
				this.ParseComparison();
				this.Expect(')');
				this.AddOperator(CodeType.Parentheses);
				while (this.tokenizer.u() != ',')
				{
					CodeType op = this.ReadOperator();
					if (op == CodeType.Empty)
					{
						return;
					}
					this.MarkPosition();
					this.ParseExpression();
					this.CheckOperandMissing(StringTable.Z(401769483));
					this.AddOperator(op);
				}
				return;
			}
			this.ParseComparison();
		}

		/// <summary>
		/// This is a left-associative loop over '=', '&lt;', '&lt;=', '&lt;&gt;', '&gt;' and
		/// '&gt;='; for a = b &lt; c the tokens are a, b, Equal, c, LessThan.
		/// </summary>
		private void ParseComparison()
		{
			this.ParseConcat();
			while (true)
			{
				if (this.tokenizer.u() == '=')
				{
					this.tokenizer.ihv();
					this.MarkPosition();
					this.ParseConcat();
					this.CheckOperandMissing(StringTable.Z(401769483));
					this.AddOperator(CodeType.Equal);
				}
				else if (this.tokenizer.u() == '<')
				{
					// A '<' alone gives LessThan, '<' then '>' gives NotEqual, and '<' then '='
					// gives LessEqual. The second character is taken before the right operand is
					// parsed.
					char next = '<';
					this.tokenizer.ihv();
					if (this.tokenizer.u() == '>' || this.tokenizer.u() == '>' || this.tokenizer.u() == '=')
					{
						next = this.tokenizer.u();
						this.tokenizer.ihv();
					}
					this.MarkPosition();
					this.ParseConcat();
					this.CheckOperandMissing(StringTable.Z(401769483));
					if (next == '=')
					{
						this.AddOperator(CodeType.LessEqual);
					}
					else if (next == '>')
					{
						this.AddOperator(CodeType.NotEqual);
					}
					else
					{
						this.AddOperator(CodeType.LessThan);
					}
				}
				else
				{
					if (this.tokenizer.u() != '>')
					{
						break;
					}
					char next = '>';
					this.tokenizer.ihv();
					if (this.tokenizer.u() == '=')
					{
						next = '=';
						this.tokenizer.ihv();
					}
					this.MarkPosition();
					this.ParseConcat();
					this.CheckOperandMissing(StringTable.Z(401769483));
					if (next == '=')
					{
						this.AddOperator(CodeType.GreaterEqual);
					}
					else
					{
						this.AddOperator(CodeType.GreaterThan);
					}
				}
			}
		}

		private void ParseConcat()
		{
			this.ParseAdditive();
			while (this.TryRead('&'))
			{
				this.MarkPosition();
				this.ParseAdditive();
				this.CheckOperandMissing(StringTable.Z(401769483));
				this.AddOperator(CodeType.Concat);
			}
		}

		/// <summary>
		/// For a - b + c the tokens are a, b, Subtract, c, Add, which keeps evaluation left to
		/// right.
		/// </summary>
		private void ParseAdditive()
		{
			this.ParseMultiplicative();
			while (this.tokenizer.u() == '+' || this.tokenizer.u() == '-')
			{
				char sign = this.tokenizer.u();
				this.tokenizer.ihv();
				this.MarkPosition();
				this.ParseMultiplicative();
				this.CheckOperandMissing(StringTable.Z(401769483));
				if (sign == '+')
				{
					this.AddOperator(CodeType.Add);
				}
				else
				{
					this.AddOperator(CodeType.Subtract);
				}
			}
		}

		private void ParseMultiplicative()
		{
			this.ParsePower();
			while (this.tokenizer.u() == '*' || this.tokenizer.u() == '/')
			{
				char sign = this.tokenizer.u();
				this.tokenizer.ihv();
				this.MarkPosition();
				this.ParsePower();
				this.CheckOperandMissing(StringTable.Z(401769483));
				if (sign == '*')
				{
					this.AddOperator(CodeType.Multiply);
				}
				else
				{
					this.AddOperator(CodeType.Divide);
				}
			}
		}

		/// <summary>
		/// Repeated '^' is applied left to right here, so a ^ b ^ c gives a, b, Power, c, Power.
		/// </summary>
		private void ParsePower()
		{
			this.ParsePercent();
			while (this.TryRead('^'))
			{
				this.MarkPosition();
				this.ParsePercent();
				this.CheckOperandMissing(StringTable.Z(401769483));
				this.AddOperator(CodeType.Power);
			}
		}

		/// <summary>
		/// '%' is postfix, so its Percent token follows the operand at once. ParseUnary is then
		/// tried again with afterPercent set, so ReportUnexpected stays quiet when nothing usable
		/// follows.
		/// </summary>
		private void ParsePercent()
		{
			this.ParseUnary();
			while (this.TryRead('%'))
			{
				this.afterPercent = true;
				this.AddOperator(CodeType.Percent);
				this.ParseUnary();
				this.afterPercent = false;
			}
		}

		/// <summary>
		/// Collects a run of leading signs, parses the operand, then emits the signs reversed so
		/// the sign nearest the operand comes first. For -+x the list '-', '+' becomes '+', '-',
		/// giving x, UnaryPlus, UnaryMinus. Since ParseUnion sits below this level, a sign covers a
		/// whole union or intersection.
		/// </summary>
		private void ParseUnary()
		{
			if (this.tokenizer.iht())
			{
				return;
			}
			ArrayList signs = new ArrayList();
			do
			{
			}
			while (this.ReadUnarySign(signs));
			this.MarkPosition();
			this.ParseUnion();
			// The missing-operand check runs only when at least one sign was read.
			if (signs.Count > 0)
			{
				this.CheckOperandMissing(StringTable.Z(401769518));
			}
			signs.Reverse();
			for (int i = 0; i < signs.Count; i++)
			{
				if ((char)signs[i] == '+')
				{
					this.AddOperator(CodeType.UnaryPlus);
				}
				else
				{
					this.AddOperator(CodeType.UnaryMinus);
				}
			}
		}

		private bool ReadUnarySign(ArrayList signs)
		{
			bool found = false;
			if (this.TryRead('+'))
			{
				signs.Add('+');
				found = true;
			}
			else if (this.TryRead('-'))
			{
				signs.Add('-');
				found = true;
			}
			return found;
		}

		private void ParseUnion()
		{
			this.ParseIntersection();
			// Union needs the previous token to pass TokenClassifier.Z and is off inside function
			// arguments, where ParseArguments treats the comma as a separator. Because of the &&
			// order, TryRead(',') runs only when both tests pass.
			while (TokenClassifier.Z(this.GetLastCode()) && (!this.insideFunction && this.TryRead(',')))
			{
				this.MarkPosition();
				this.ParseIntersection();
				this.CheckOperandMissing(StringTable.Z(401769676));
				this.AddOperator(CodeType.Union);
			}
		}

		private void ParseIntersection()
		{
			this.ParseOperand();
			// Intersection is a single space, read without skipping spaces, under the same two
			// conditions as union.
			while (TokenClassifier.Z(this.GetLastCode()) && (!this.insideFunction && this.TryRead(' ', false)))
			{
				this.MarkPosition();
				this.ParseOperand();
				this.CheckOperandMissing(StringTable.Z(401769714));
				this.AddOperator(CodeType.Intersection);
			}
		}

		/// <summary>
		/// The order of tests matters. IsSheetName, IsFunction, IsStringLiteral and IsErrorLiteral
		/// read input when they match, and a defined name wins over a sheet name, boolean, function
		/// or reference spelled the same way.
		/// </summary>
		private void ParseOperand()
		{
			if (this.tokenizer.iht())
			{
				return;
			}
			if (this.tokenizer.u() == '{')
			{
				this.ReportError(StringTable.Z(401769620));
				return;
			}
			if (this.TryRead('('))
			{
				this.ParseParenthesized();
				return;
			}
			string text = this.tokenizer.Z(false);
			bool isBoolean = FormulaParser.booleanNames.Contains(text.ToUpper());
			if (this.IsDefinedName(text))
			{
				this.ParseName(text);
				return;
			}
			if (this.IsSheetName(text))
			{
				this.ParseSheetReference(text);
				return;
			}
			if (isBoolean)
			{
				this.ParseBoolean(text);
				return;
			}
			if (this.IsFunction(text))
			{
				this.ParseFunction(text);
				return;
			}
			if (this.IsReference(text))
			{
				this.ParseReference(text);
				return;
			}
			if (FormulaParser.IsNumber(text))
			{
				this.ParseNumber(text);
				return;
			}
			if (this.IsStringLiteral())
			{
				this.ParseString();
				return;
			}
			if (this.IsErrorLiteral())
			{
				this.ParseError(text);
				return;
			}
			this.ReportUnexpected(text);
		}

		/// <summary>
		/// Returns the number of arguments, counting empty slots. For f(a,,b), a counts as 1; the
		/// second comma adds a MissingArgument token as 2 and loops again through missing; b makes
		/// 3. A parsed expression counts only when ihs() has moved past the value taken before it.
		/// </summary>
		private byte ParseArguments()
		{
			byte count = 0;
			bool missing;
			do
			{
				missing = false;
				this.tokenizer.ihu();
				int position = this.tokenizer.ihs();
				if (this.TryRead(','))
				{
					this.AddOperator(CodeType.MissingArgument);
					count += 1;
					missing = true;
				}
				else
				{
					this.ParseExpression();
					if (this.tokenizer.ihs() > position)
					{
						count += 1;
					}
				}
			}
			while (missing || this.TryRead(','));
			return count;
		}

		/// <summary>
		/// Stays silent for empty text inside a function just before ')', as in an empty argument
		/// list, and for anything after a '%'. Otherwise the message depends on whether the next
		/// character is '(' or '@' and on whether text is empty.
		/// </summary>
		private void ReportUnexpected(string text)
		{
			if (this.insideFunction && text.Length == 0 && this.tokenizer.u() == ')' || this.afterPercent)
			{
				return;
			}
			if (this.tokenizer.u() == '(')
			{
				this.ReportError(StringTable.Z(401769656) + text + StringTable.Z(401769813));
				return;
			}
			if (this.tokenizer.u() == '@')
			{
				this.ReportError(StringTable.Z(401769764));
				return;
			}
			if (text.Length > 0)
			{
				this.ReportError(StringTable.Z(401769927) + text);
				return;
			}
			this.ReportError(StringTable.Z(401769927) + this.tokenizer.u().ToString());
		}

		/// <summary>
		/// ihu() runs first, so the stored ihs() value is what CheckOperandMissing compares after
		/// the next operand is parsed.
		/// </summary>
		private void MarkPosition()
		{
			this.tokenizer.ihu();
			this.markedPosition = this.tokenizer.ihs();
		}

		/// <summary>
		/// If ihs() still equals markedPosition, the right operand is treated as missing and
		/// message becomes a syntax error.
		/// </summary>
		private void CheckOperandMissing(string message)
		{
			if (this.tokenizer.ihs() == this.markedPosition)
			{
				this.ReportSyntaxError(message);
			}
		}

		/// <summary>
		/// Empty text adds no token. NumberParser.Z chooses between an Integer token holding the
		/// value cast to ushort and a Number token holding the double.
		/// </summary>
		private void ParseNumber(string text)
		{
			if (text.Length == 0)
			{
				return;
			}
			double number = NumberParser.izh(text);
			if (NumberParser.Z(number))
			{
				this.AddOperator(CodeType.Integer, (ushort)number);
				return;
			}
			this.AddOperator(CodeType.Number, number);
		}

		/// <summary>
		/// The incoming text is replaced by a fixed prefix, the tokenizer.Z result for '!' and '?',
		/// and the ihv() result as text. That string is compared upper-cased with
		/// NamedCodeTable.allNames, and the Error token is added even when the lookup fails.
		/// </summary>
		private void ParseError(string text)
		{
			text = StringTable.Z(401671671) + this.tokenizer.Z(new char[]
			{
				'!',
				'?'
			}) + this.tokenizer.ihv().ToString();
			if (!NamedCodeTable.allNames.Contains(text.ToUpper()))
			{
				this.ReportSyntaxError(StringTable.Z(401769944));
			}
			this.AddOperator(CodeType.Error, text);
		}

		private bool IsErrorLiteral()
		{
			return this.TryRead('#');
		}

		private void ParseString()
		{
			this.AddOperator(CodeType.String, this.tokenizer.Z('\"'));
			this.Expect('\"');
		}

		private bool IsStringLiteral()
		{
			return this.TryRead('\"');
		}

		/// <summary>
		/// Only the first character decides: a digit or '.' makes text a number candidate.
		/// </summary>
		private static bool IsNumber(string text)
		{
			return text.Length > 0 && (char.IsDigit(text[0]) || text[0] == '.' || text[0] == '.');
		}

		/// <summary>
		/// A following ReferenceChars.y extends text first. With ':', the end part must pass
		/// ReferenceChars.Z to form an Area1 token joined by a StringTable separator; otherwise a
		/// single Ref2 token is added.
		/// </summary>
		private void ParseReference(string text)
		{
			if (this.tokenizer.u() == ReferenceChars.y)
			{
				text = this.ReadCellReference(text);
			}
			if (this.TryRead(':'))
			{
				string end = this.ReadCellReference(null);
				if (ReferenceChars.Z(end))
				{
					this.AddArea(text + StringTable.Z(401671451) + end);
					return;
				}
				this.ReportSyntaxError(StringTable.Z(401769956));
				return;
			}
			else
			{
				this.AddOperator(CodeType.Ref2, text);
			}
		}

		private bool IsDefinedName(string text)
		{
			return ArrayHelper.Z(this.worksheet.Z().Z(), text);
		}

		/// <summary>
		/// Null or empty text is never a function, and a registered name must be followed directly
		/// by '(', which is checked without skipping spaces.
		/// </summary>
		private bool IsFunction(string text)
		{
			if (text == null || text.Length == 0)
			{
				return false;
			}
			bool isFunction = FunctionRegistry2.Z().mbx(text);
			if (isFunction)
			{
				this.Expect('(', false);
			}
			return isFunction;
		}

		private bool IsReference(string text)
		{
			return this.tokenizer.u() == ReferenceChars.y || ReferenceChars.Z(text);
		}

		/// <summary>
		/// insideFunction is saved and restored around ParseArguments, so a nested call leaves the
		/// outer flag intact. An expected count of 255 skips the arity check; any other count must
		/// match exactly. The function token is added after its arguments.
		/// </summary>
		private void ParseFunction(string name)
		{
			bool wasInsideFunction = this.insideFunction;
			this.insideFunction = true;
			this.currentFunction = FunctionRegistry2.Z().Z(name);
			byte count = this.ParseArguments();
			this.insideFunction = wasInsideFunction;
			this.TryRead(')');
			FunctionInfo info = FunctionRegistry2.Z().Z(name);
			byte expected = info.keq();
			if (expected != 255)
			{
				string suffix = (expected != 1) ? StringTable.Z(401769968) : StringTable.Z(401769862);
				if (count != expected)
				{
					this.ReportError(string.Concat(new string[]
					{
						StringTable.Z(401769879),
						FunctionRegistry2.Z()[info.kep()].ker(),
						StringTable.Z(401769892),
						expected.ToString(),
						suffix
					}));
				}
			}
			this.AddToken(TokenFactory.Z(name, info.Z(), count));
		}

		/// <summary>
		/// A boolean word followed by '(' must close with ')' at once and becomes a zero-argument
		/// function token; otherwise bool.Parse turns it into a Bool token.
		/// </summary>
		private void ParseBoolean(string text)
		{
			if (this.TryRead('('))
			{
				this.Expect(')');
				this.AddToken(TokenFactory.Z(text, UV.None, 0));
				return;
			}
			this.AddOperator(CodeType.Bool, bool.Parse(text));
		}

		private void ParseName(string name)
		{
			if (this.insideFunction)
			{
				this.AddOperator(CodeType.Name1, new object[]
				{
					name,
					this.worksheet
				});
				return;
			}
			this.AddOperator(CodeType.Name2, new object[]
			{
				name,
				this.worksheet
			});
		}

		/// <summary>
		/// The '!' was already matched by IsSheetName. Tokens carry worksheet.jlx() and use the 3d1
		/// kinds inside functions and the 3d2 kinds outside.
		/// </summary>
		private void ParseSheetReference(string sheetName)
		{
			string start = this.ReadCellReference(null);
			if (start == string.Empty)
			{
				this.ReportSyntaxError(StringTable.Z(401769908));
			}
			sheetName = sheetName + StringTable.Z(401841460) + start;
			if (this.TryRead(':'))
			{
				string end = this.ReadCellReference(null);
				if (ReferenceChars.Z(end))
				{
					CodeType areaType = this.insideFunction ? CodeType.Area3d1 : CodeType.Area3d2;
					this.AddOperator(areaType, new object[]
					{
						sheetName + StringTable.Z(401671451) + end,
						this.worksheet.jlx()
					});
					return;
				}
				this.ReportSyntaxError(StringTable.Z(401770071));
				return;
			}
			else
			{
				CodeType refType = this.insideFunction ? CodeType.Ref3d1 : CodeType.Ref3d2;
				this.AddOperator(refType, new object[]
				{
					sheetName,
					this.worksheet.jlx()
				});
			}
		}

		private bool IsSheetName(string text)
		{
			return ArrayHelper.Z(this.worksheet.jlx().jmg(), text) && this.TryRead('!');
		}

		private void ParseParenthesized()
		{
			this.ParseComparison();
			this.Expect(')');
			this.AddOperator(CodeType.Parentheses);
		}

		/// <summary>
		/// With no text given, reads a piece that may begin with ReferenceChars.y, then appends a
		/// directly following ReferenceChars.y and the next piece. The result is returned even when
		/// it fails ReferenceChars.Z.
		/// </summary>
		private string ReadCellReference(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				if (this.TryRead(ReferenceChars.y))
				{
					text = ReferenceChars.y.ToString() + this.tokenizer.Z(false);
				}
				else
				{
					text = this.tokenizer.Z(false);
				}
			}
			if (this.TryRead(ReferenceChars.y, false))
			{
				text = text + ReferenceChars.y.ToString() + this.tokenizer.Z(false);
			}
			if (!ReferenceChars.Z(text))
			{
				this.ReportSyntaxError(StringTable.Z(401770092));
			}
			return text;
		}

		/// <summary>
		/// Gives 0 while the list is empty, so the union and intersection tests then see 0.
		/// </summary>
		private ushort GetLastCode()
		{
			if (this.tokens.Count != 0)
			{
				return (this.tokens[this.tokens.Count - 1] as CodeBase).kex();
			}
			return 0;
		}

		private void AddArea(string area)
		{
			this.AddOperator(CodeType.Area1, area);
		}

		/// <summary>
		/// A two-character code in OperatorMap.AllCodes wins over its first character alone, with
		/// ihv() called once per character taken. Empty means no operator and ends the caller's
		/// loop.
		/// </summary>
		private CodeType ReadOperator()
		{
			if (this.tokenizer.Z(1) == '@')
			{
				return CodeType.Empty;
			}
			char first = this.tokenizer.u();
			if (this.tokenizer.Z(1) == '@')
			{
				return CodeType.Empty;
			}
			char second = this.tokenizer.Z(1);
			if (OperatorMap.AllCodes.Contains(first.ToString() + second.ToString()))
			{
				CodeType pair = (CodeType)OperatorMap.OperatorByCode[first.ToString() + second.ToString()];
				this.tokenizer.ihv();
				this.tokenizer.ihv();
				return pair;
			}
			if (OperatorMap.AllCodes.Contains(first.ToString()))
			{
				CodeType single = (CodeType)OperatorMap.OperatorByCode[first.ToString()];
				this.tokenizer.ihv();
				return single;
			}
			return CodeType.Empty;
		}

		private bool TryRead(char value)
		{
			return this.TryRead(value, true);
		}

		/// <summary>
		/// Any tokenizer.Z result other than '@' counts as a match.
		/// </summary>
		private bool TryRead(char value, bool skipSpaces)
		{
			return this.tokenizer.Z(value, skipSpaces) != '@';
		}

		private void Expect(char value)
		{
			this.Expect(value, true);
		}

		private void Expect(char value, bool skipSpaces)
		{
			if (skipSpaces)
			{
				this.tokenizer.ihu();
			}
			if (this.tokenizer.u() != value)
			{
				this.ReportExpected(value);
				return;
			}
			this.tokenizer.ihv();
		}

		/// <summary>
		/// Must run before ParseFormula, since every parse method reads through tokenizer.
		/// </summary>
		private void Initialize(string formula)
		{
			this.tokenizer = new Tokenizer(formula);
			this.tokenizer.ihu();
		}

		private void ReportError(string message)
		{
		}

		private void ReportExpected(char value)
		{
			this.ReportSyntaxError(value.ToString());
		}

		private void ReportSyntaxError(string message)
		{
			this.ReportError(StringTable.Z(401770104) + message);
		}

		/// <summary>
		/// ParseOperand looks text up here after ToUpper, so the letter case of the input does not
		/// matter.
		/// </summary>
		private static readonly ArrayList booleanNames = new ArrayList(new string[]
		{
			StringTable.Z(401807853),
			StringTable.Z(401841635)
		});

		private Tokenizer tokenizer;

		/// <summary>
		/// Set while function arguments are parsed, and read by union, intersection, ParseName,
		/// ParseSheetReference and ReportUnexpected.
		/// </summary>
		private bool insideFunction;

		private FunctionInfo currentFunction;

		private ArrayList tokens = new ArrayList();

		private ExcelWorksheet worksheet;

		private int markedPosition;

		/// <summary>
		/// True only during the ParseUnary call that follows a '%'.
		/// </summary>
		private bool afterPercent;


		#endregion




	}
}
