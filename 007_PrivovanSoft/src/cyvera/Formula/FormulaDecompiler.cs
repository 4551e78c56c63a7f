using cyvera.Workarounds;
using System;
using System.Globalization;
using cyvera.Xls;

namespace cyvera.Formula
{
	internal class FormulaDecompiler
	{
		public FormulaDecompiler(IExternalAccessor accessor, FunctionList functions)
		{
			this.functions = functions;
			this.accessor = accessor;
			this.listSeparator = Factory.FormulaCompiler.ListSeparator;
			this.culture = Factory.FormulaCompiler.cultureInfo;
		}

		public string Decompile(SyntaxItem item, int row, int col, int sheetId, bool localRefs)
		{
			this.currentSheetId = sheetId;
			// Local references need a real current sheet to compare against, so the request is
			// ignored when the sheet id is zero or negative.
			if (sheetId > 0)
			{
				this.localRefs = localRefs;
			}
			else
			{
				this.localRefs = false;
			}
			string text;
			int status = this.DecompileItem(item, row, col, out text);
			this.localRefs = false;
			this.currentSheetId = 0;
			string result;
			// For example, a tree that yields "A1+2" is returned as "=A1+2".
			if (status == 1)
			{
				result = string.Format("={0}", text);
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}
		private string EscapeQuotes(string value)
		{
			return value.Replace("\"", "\"\"");
		}
		/// <summary>
		/// Recursively renders one node into text and returns 1 on success or -1 on failure; a null
		/// node also gives -1. Child nodes are indexed from 1, so item[1] is the first operand and
		/// item[2] the second.
		/// </summary>
		private int DecompileItem(SyntaxItem item, int row, int col, out string text)
		{

			int result = 1;
			text = string.Empty;
			int result2;
			if (item == null)
			{
				result2 = -1;
			}
			else
			{
				string value;
				SyntaxItemType itemType = item.ItemType;
				switch (itemType)
				{
				case SyntaxItemType.SA_NUMBER:
					// The number is formatted with the captured culture, so its decimal mark
					// follows the compiler settings.
					text = item.DecValue.ToString(this.culture);
					break;
				case SyntaxItemType.SA_BOOL:
					// Only an IntValue of exactly 1 renders as TRUE; any other value renders as
					// FALSE.
					if (item.IntValue == 1)
					{
						text = "TRUE";
					}
					else
					{
						text = "FALSE";
					}
					break;
				case SyntaxItemType.SA_RANGE:
					result = this.DecompileRange(item.RangeValue, row, col, out text);
					break;
				case SyntaxItemType.SA_NAME:
					result = this.DecompileName(item, row, col, out text);
					break;
				case SyntaxItemType.SA_MISSINGARG:
					text = string.Empty;
					break;
				case SyntaxItemType.SA_FUNC:
					result = this.DecompileFunction(item, row, col, out text);
					break;
				case SyntaxItemType.SA_STRING:
					text = string.Format("\"{0}\"", this.EscapeQuotes(item.Value));
					break;
				// Parentheses appear in the output only where the tree holds an explicit group
				// node.
				case SyntaxItemType.SA_GROUP:
					if (this.DecompileItem(item[1], row, col, out text) == 1)
					{
						text = string.Format("({0})", text);
					}
					else
					{
						result = -1;
					}
					break;
				case SyntaxItemType.SA_UNARMINUS:
					if (this.DecompileItem(item[1], row, col, out text) == 1)
					{
						text = string.Format("-{0}", text);
					}
					else
					{
						result = -1;
					}
					break;
				case SyntaxItemType.SA_UNARPLUS:
					if (this.DecompileItem(item[1], row, col, out text) == 1)
					{
						text = string.Format("+{0}", text);
					}
					else
					{
						result = -1;
					}
					break;
				case SyntaxItemType.SA_PERCENT:
					if (this.DecompileItem(item[1], row, col, out text) == 1)
					{
						text = string.Format("{0}%", text);
					}
					else
					{
						result = -1;
					}
					break;
				case SyntaxItemType.SA_MUL:
				case SyntaxItemType.SA_DIV:
				case SyntaxItemType.SA_ADD:
				case SyntaxItemType.SA_SUB:
				case SyntaxItemType.SA_CONCAT:
				case SyntaxItemType.SA_EQ:
				case SyntaxItemType.SA_NE:
				case SyntaxItemType.SA_GT:
				case SyntaxItemType.SA_LT:
				case SyntaxItemType.SA_GE:
				case SyntaxItemType.SA_LE:
				case SyntaxItemType.SA_POWER:
				case SyntaxItemType.SA_ISECT:
				case SyntaxItemType.SA_LIST:
					if (this.DecompileItem(item[1], row, col, out text) != 1 || this.DecompileItem(item[2], row, col, out value) != 1)
					{
						result = -1;
					}
					else
					{
						switch (itemType)
						{
						case SyntaxItemType.SA_ADD:
							text = string.Format("{0}+{1}", text, value);
							break;
						case SyntaxItemType.SA_SUB:
							text = string.Format("{0}-{1}", text, value);
							break;
						case SyntaxItemType.SA_MUL:
							text = string.Format("{0}*{1}", text, value);
							break;
						case SyntaxItemType.SA_DIV:
							text = string.Format("{0}/{1}", text, value);
							break;
						case SyntaxItemType.SA_POWER:
							text = string.Format("{0}^{1}", text, value);
							break;
						case SyntaxItemType.SA_CONCAT:
							text = string.Format("{0}&{1}", text, value);
							break;
						case SyntaxItemType.SA_LT:
							text = string.Format("{0}<{1}", text, value);
							break;
						case SyntaxItemType.SA_LE:
							text = string.Format("{0}<={1}", text, value);
							break;
						case SyntaxItemType.SA_EQ:
							text = string.Format("{0}={1}", text, value);
							break;
						case SyntaxItemType.SA_GT:
							text = string.Format("{0}>{1}", text, value);
							break;
						case SyntaxItemType.SA_GE:
							text = string.Format("{0}>={1}", text, value);
							break;
						case SyntaxItemType.SA_NE:
							text = string.Format("{0}<>{1}", text, value);
							break;
						case SyntaxItemType.SA_ISECT:
							// An intersection is written as the two operands joined by a single
							// space.
							text = string.Format("{0} {1}", text, value);
							break;
						case SyntaxItemType.SA_LIST:
							text = string.Format("{0}{1}{2}", text, this.listSeparator, value);
							break;
						default:
							result = -1;
							break;
						}
					}
					break;
				// A member-function node has no name of its own, so only its children are written,
				// joined as an argument list.
				case SyntaxItemType.SA_MEMFUNC:
					result = this.DecompileArguments(item, row, col, out text);
					break;
				default:
					result = -1;
					break;
				}
				result2 = result;
			}
			return result2;
		}
		/// <summary>
		/// Renders a range node through its own Address method. Every error range type becomes
		/// "#REF!" and still counts as success.
		/// </summary>
		private int DecompileRange(SyntaxRangeItem range, int row, int col, out string text)
		{
			SyntaxRangeType rangeType;
			bool typeChanged = false;
			rangeType = range.RangeType;
			switch (rangeType)
			{
			case SyntaxRangeType.REF3DERR:
			case SyntaxRangeType.RANGE3DERR:
			case SyntaxRangeType.REF2DERR:
			case SyntaxRangeType.RANGE2DERR:
				text = "#REF!";
				return 1;
			}
			// With local references on, a 3D reference whose extern entry resolves to exactly the
			// current sheet, both first and last, is switched to its 2D type before formatting.
			if (this.localRefs)
			{
				if (rangeType == SyntaxRangeType.REF3D || rangeType == SyntaxRangeType.RANGE3D)
				{
					int idFirst;
					int idLast;
					int externIndex;

					if (this.accessor.GetSheetIDs(range.ExternId, out externIndex, out idFirst, out idLast) && idFirst == this.currentSheetId && idLast == this.currentSheetId)
					{
						typeChanged = true;
						if (rangeType == SyntaxRangeType.REF3D)
						{
							range.RangeType = SyntaxRangeType.REF2D;
						}
						else
						{
							range.RangeType = SyntaxRangeType.RANGE2D;
						}
					}
				}
			}
			text = range.Address(this.accessor, row, col);
			// The original type is restored afterwards, so the tree node is left as it was before
			// this call.
			if (typeChanged)
			{
				range.RangeType = rangeType;
			}
			return 1;
		}
		/// <summary>
		/// Renders a defined name. An external name (ExternId above 0) is prefixed with its sheet
		/// names and "!", and both sheet lookups must succeed, or the result is -1. For example,
		/// sheets "Sheet1" and name "Total" give "Sheet1!Total".
		/// </summary>
		private int DecompileName(SyntaxItem item, int row, int col, out string text)
		{
			int result = 1;
			text = string.Empty;
			string name;
			if (item.RangeValue != null && item.RangeValue.ExternId > 0)
			{
				string sheets;
				if (this.accessor.GetSheetNames(item.RangeValue.ExternId, out sheets))
				{
					text = sheets + "!";
					int externIndex, idFirst, idLast;
					if (!this.accessor.GetSheetIDs(item.RangeValue.ExternId, out externIndex, out idFirst, out idLast))
					{
						result = -1;
					}
				}
				else
				{
					result = -1;
				}
			}
			if (result == 1)
			{
				name = this.accessor.GetNameByID(item.IntValue);

				// An unknown name id renders as "#REF" instead of failing the whole formula.
				if (name == string.Empty)
				{
					name = "#REF";
				}
				text += name;
			}
			return result;
		}
		/// <summary>
		/// Arguments are rendered first and the name is looked up only if they succeed. An empty
		/// function name fails the node. For example, if the separator is ',', id 4 with arguments
		/// A1 and B2 gives "SUM(A1,B2)".
		/// </summary>
		private int DecompileFunction(SyntaxItem item, int row, int col, out string text)
		{
			string args = string.Empty;
			int ret = this.DecompileArguments(item, row, col, out args);
			text = string.Empty;
			if (ret == 1)
			{
				text = this.functions.FunctionName(item.IntValue);
				if (text == string.Empty)
				{
					ret = -1;
				}
				else
				{
					text = string.Format("{0}({1})", text, args);
				}
			}
			return ret;
		}
		/// <summary>
		/// Joins children 1 through Count with the list separator and stops at the first child that
		/// fails, returning that status. With no children the text is empty and the status is 1.
		/// </summary>
		private int DecompileArguments(SyntaxItem item, int row, int col, out string text)
		{
			int index;
			int ret = 1;
			string separator = string.Empty;
			text = string.Empty;
			int count = item.Count;
			index = 0;
			while (index < count)
			{
				string arg;
				ret = this.DecompileItem(item[index + 1], row, col, out arg);
				if (ret != 1)
				{
					break;
				}
				text = text + separator + arg;
				// The separator is set only after the first argument, so no separator leads the
				// text.
				separator = this.listSeparator.ToString();
				index++;
			}
			return ret;
		}
		private FunctionList functions;
		private IExternalAccessor accessor;
		private int currentSheetId;
		private char listSeparator;
		private CultureInfo culture;
		private bool localRefs;
	}
}
