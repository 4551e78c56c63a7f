using System;
using System.Globalization;

using cyvera.Core;

namespace cyvera.Formula
{
	public class FormulaDecompiler
	{
		private FunctionList m_FuncList;
		private IExternalAccessor m_ExternAccessor;
		private int m_CurSheetID;
		private char m_ListSeparator;
		private CultureInfo m_Culture;
		private bool m_Switch3DTo2D;

		public FormulaDecompiler(IExternalAccessor Extern, FunctionList Funcs)
		{
			m_FuncList = Funcs;
			m_ExternAccessor = Extern;
			m_ListSeparator = Factory.FormulaCompiler.ListSeparator;
			m_Culture = Factory.FormulaCompiler.cultureInfo;
		}
		public string Decompile(SyntaxItem Tree, int CurRow, int CurCol, int SheetID, bool switchTo2D)
		{
			m_CurSheetID = SheetID;
			// Switching 3D references to 2D is enabled only for a positive sheet ID.
			if (SheetID > 0)
				m_Switch3DTo2D = switchTo2D;
			else
				m_Switch3DTo2D = false;

			string expr;
			int retVal = Write(Tree, CurRow, CurCol, out expr);

			m_Switch3DTo2D = false;
			m_CurSheetID = 0;
			// For example, an SA_ADD node over the numbers 1 and 2 gives "1+2", which is returned
			// as "=1+2".
			if (retVal == 1)
				return string.Format("={0}", expr);
			return "";
		}
		private string EscapeString(string text)
		{
			return text.Replace("\"", "\"\"");
		}
		/// <summary>
		/// Children are read as item[1] and item[2]. Binary operators are joined with no added
		/// parentheses; parentheses appear only where the tree has an SA_GROUP node. On failure,
		/// result may still hold partial text while -1 is returned.
		/// </summary>
		private int Write(SyntaxItem item, int row, int col, out string result)
		{
			int retVal = 1;
			string right = string.Empty;
			result = string.Empty;
			if (item == null)
				return -1;
			switch (item.ItemType)
			{
				case SyntaxItemType.SA_ADD:
				case SyntaxItemType.SA_SUB:
				case SyntaxItemType.SA_MUL:
				case SyntaxItemType.SA_DIV:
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
					{
						if (Write(item[1], row, col, out result) != 1 ||
							Write(item[2], row, col, out right) != 1)
						{
							retVal = -1;
							break;
						}
						switch (item.ItemType)
						{
							case SyntaxItemType.SA_ADD:
								result = string.Format("{0}+{1}", result, right);
								break;
							case SyntaxItemType.SA_SUB:
								result = string.Format("{0}-{1}", result, right);
								break;
							case SyntaxItemType.SA_MUL:
								result = string.Format("{0}*{1}", result, right);
								break;
							case SyntaxItemType.SA_DIV:
								result = string.Format("{0}/{1}", result, right);
								break;
							case SyntaxItemType.SA_POWER:
								result = string.Format("{0}^{1}", result, right);
								break;
							case SyntaxItemType.SA_CONCAT:
								result = string.Format("{0}&{1}", result, right);
								break;
							case SyntaxItemType.SA_LT:
								result = string.Format("{0}<{1}", result, right);
								break;
							case SyntaxItemType.SA_LE:
								result = string.Format("{0}<={1}", result, right);
								break;
							case SyntaxItemType.SA_EQ:
								result = string.Format("{0}={1}", result, right);
								break;
							case SyntaxItemType.SA_GT:
								result = string.Format("{0}>{1}", result, right);
								break;
							case SyntaxItemType.SA_GE:
								result = string.Format("{0}>={1}", result, right);
								break;
							case SyntaxItemType.SA_NE:
								result = string.Format("{0}<>{1}", result, right);
								break;
							case SyntaxItemType.SA_ISECT:
								// Intersection is written as a single space between its two
								// operands.
								result = string.Format("{0} {1}", result, right);
								break;
							case SyntaxItemType.SA_LIST:
								result = string.Format("{0}{1}{2}", result, m_ListSeparator, right);
								break;
						}
						break;
					}
				case SyntaxItemType.SA_PERCENT:
					{
						if (Write(item[1], row, col, out result) == 1)
							result = string.Format("{0}%", result);
						else
							retVal = -1;
						break;
					}
				case SyntaxItemType.SA_MEMFUNC:
					{
						retVal = WriteArgs(item, row, col, out result);
						break;
					}
				case SyntaxItemType.SA_NUMBER:
					{
						// The number is formatted with the stored culture, so its decimal
						// separator follows that culture.
						result = item.DecValue.ToString(m_Culture);
						break;
					}
				case SyntaxItemType.SA_BOOL:
					if (item.IntValue == 1)
						result = "TRUE";
					else
						result = "FALSE";
					break;
				case SyntaxItemType.SA_RANGE:
					{
						retVal = WriteRange(item.RangeValue, row, col, out result);
						break;
					}
				case SyntaxItemType.SA_NAME:
					{
						retVal = WriteName(item, row, col, out result);
						break;
					}
				case SyntaxItemType.SA_MISSINGARG:
					{
						result = "";
						break;
					}
				case SyntaxItemType.SA_FUNC:
					{
						retVal = WriteFunction(item, row, col, out result);
						break;
					}
				case SyntaxItemType.SA_STRING:
					// Embedded quotes are doubled; for example, a"b is written as "a""b".
					result = String.Format("\"{0}\"", EscapeString(item.Value));
					break;
				case SyntaxItemType.SA_GROUP:
					{
						if (Write(item[1], row, col, out result) == 1)
							result = String.Format("({0})", result);
						else
							retVal = -1;
						break;
					}
				case SyntaxItemType.SA_UNARMINUS:
					{
						if (Write(item[1], row, col, out result) == 1)
							result = String.Format("-{0}", result);
						else
							retVal = -1;
						break;
					}
				case SyntaxItemType.SA_UNARPLUS:
					{
						if (Write(item[1], row, col, out result) == 1)
							result = String.Format("+{0}", result);
						else
							retVal = -1;
						break;
					}
				default: // SA_EXPRLIST,
					{
						retVal = -1;
						break;
					}
			}
			return retVal;
		}
		/// <summary>
		/// Error references are written as "#REF!". When switching is on and a 3D reference spans
		/// only the current sheet (first == last == m_CurSheetID, e.g. 2, 2 and 2), the range type
		/// is set to its 2D form for the Address call only. It is then restored so the tree is left
		/// unchanged.
		/// </summary>
		private int WriteRange(SyntaxRangeItem range, int row, int col, out string result)
		{
			bool replaced = false;
			SyntaxRangeType oldType = range.RangeType;

			switch (oldType)
			{
				case SyntaxRangeType.REF2DERR:
				case SyntaxRangeType.RANGE2DERR:
				case SyntaxRangeType.REF3DERR:
				case SyntaxRangeType.RANGE3DERR:
					result = "#REF!";
					return 1;
				default:
					if (m_Switch3DTo2D &&
						(oldType == SyntaxRangeType.REF3D ||
						oldType == SyntaxRangeType.RANGE3D))
					{
						int sheetIndex, first, last;
						if (m_ExternAccessor.GetSheetIDs(range.ExternId, out sheetIndex, out first, out last))
						{
							if (first == m_CurSheetID && last == m_CurSheetID)
							{
								replaced = true;
								switch (oldType)
								{
									case SyntaxRangeType.REF3D:
										range.RangeType = SyntaxRangeType.REF2D;
										break;
									case SyntaxRangeType.RANGE3D:
										range.RangeType = SyntaxRangeType.RANGE2D;
										break;
								}
							}
						}
					}
					break;
			}
			result = range.Address(m_ExternAccessor, row, col);
			if (replaced)
				range.RangeType = oldType;
			return 1;
		}
		/// <summary>
		/// A positive ExternId adds the sheet name and "!" as a prefix. The GetSheetIDs result
		/// serves only as a success check. An empty name from GetNameByID is written as "NAME!".
		/// </summary>
		private int WriteName(SyntaxItem item, int row, int col, out string result)
		{
			int retVal = 1;
			result = string.Empty;
			if (item.RangeValue != null && item.RangeValue.ExternId > 0)
			{
				string name;
				if (m_ExternAccessor.GetSheetNames(item.RangeValue.ExternId, out name))
				{
					result = name + "!";
					int sheetIndex, first, last;
					if (!m_ExternAccessor.GetSheetIDs(item.RangeValue.ExternId, out sheetIndex, out first, out last))
						retVal = -1;
				}
				else
					retVal = -1;
			}
			if (retVal == 1)
			{
				string nm = m_ExternAccessor.GetNameByID(item.IntValue);
				if (nm == string.Empty)
					nm = "NAME!";
				result += nm;
			}
			return retVal;
		}
		/// <summary>
		/// Arguments are written first, and an unknown function ID with an empty name fails. For
		/// example, with separator ',', ID for SUM and two range arguments, the result is
		/// "SUM(A1,B1)".
		/// </summary>
		private int WriteFunction(SyntaxItem item, int row, int col, out string result)
		{
			string args = string.Empty;
			int retVal = WriteArgs(item, row, col, out args);
			result = string.Empty;
			if (retVal == 1)
			{
				result = m_FuncList.FunctionName(item.IntValue);
				if (result == string.Empty)
					retVal = -1;
				else
					result = string.Format("{0}({1})", result, args);
			}
			return retVal;
		}
		/// <summary>
		/// Arguments are children 1 to Count, and the separator goes only between them. With no
		/// children the result is "" and the return is 1. A missing argument writes as empty text,
		/// as in "F(1,,3)". SA_MEMFUNC nodes use this directly, so they get the argument list with
		/// no name or parentheses.
		/// </summary>
		private int WriteArgs(SyntaxItem item, int row, int col, out string result)
		{
			int retVal = 1;
			string sep = string.Empty;
			result = string.Empty;
			string arg;
			int argCount = item.Count;
			for (int i = 0; i < argCount; i++)
			{
				retVal = Write(item[i + 1], row, col, out arg);
				if (retVal != 1)
					break;
				result += sep + arg;
				sep = m_ListSeparator.ToString();
			}
			return retVal;
		}
	}
}
