/*
 * Rebuilds a syntax tree from a binary formula token array held in a Blob. Load resets the shared
 * state, and then LoadTokenArray walks the tokens in order. It hands each token to a Load_ handler
 * that pops the operands or arguments it consumes and pushes a new SyntaxItem, so the tokens are
 * read as postfix. Each handler moves the shared position past its token and returns 1, or -1 to
 * stop the walk. Reference tokens pass through Load_Range and the PtgRef_ readers, whose byte
 * layouts differ by BIFF version, and extern and sheet ids are resolved through the
 * IExternalAccessor.
 */
using System;
using cyvera.Core;

namespace cyvera.Formula
{
	public class FormulaLoader
	{
		/// <summary>
		/// The version from which the wider layouts apply; each version branch below compares
		/// _version against it.
		/// </summary>
		private const int Biff8 = 0x0600;

		/// <summary>
		/// Class bits are added to a base token code, and the dispatch and handlers accept the
		/// base, base plus value class and base plus array class forms alike.
		/// </summary>
		private const byte PtgClassValue = 0x20;
		private const byte PtgClassArray = 0x40;

		private const byte PtgAdd = 0x03;
		private const byte PtgSub = 0x04;
		private const byte PtgMul = 0x05;
		private const byte PtgDiv = 0x06;
		private const byte PtgPower = 0x07;
		private const byte PtgConcat = 0x08;
		private const byte PtgLT = 0x09;
		private const byte PtgLE = 0x0A;
		private const byte PtgEQ = 0x0B;
		private const byte PtgGE = 0x0C;
		private const byte PtgGT = 0x0D;
		private const byte PtgNE = 0x0E;
		private const byte PtgIsect = 0x0F;
		private const byte PtgUnion = 0x10;
		private const byte PtgRange = 0x11;
		private const byte PtgUPlus = 0x12;
		private const byte PtgUMinus = 0x13;
		private const byte PtgPercent = 0x14;
		private const byte PtgParen = 0x15;
		private const byte PtgMissArg = 0x16;
		private const byte PtgStr = 0x17;
		private const byte PtgAttr = 0x19;
		private const byte PtgErr = 0x1C;
		private const byte PtgBool = 0x1D;
		private const byte PtgInt = 0x1E;
		private const byte PtgNum = 0x1F;
		private const byte PtgFunc = 0x21;
		private const byte PtgFuncVar = 0x22;
		private const byte PtgName = 0x23;
		private const byte PtgRef = 0x24;
		private const byte PtgArea = 0x25;
		private const byte PtgMemFunc = 0x29;
		private const byte PtgRefErr = 0x2A;
		private const byte PtgAreaErr = 0x2B;
		private const byte PtgRefN = 0x2C;
		private const byte PtgAreaN = 0x2D;
		private const byte PtgNameX = 0x39;
		private const byte PtgRef3d = 0x3A;
		private const byte PtgArea3d = 0x3B;
		private const byte PtgRefErr3d = 0x3C;
		private const byte PtgAreaErr3d = 0x3D;

		/// <summary>
		/// Sub-kinds read from the byte that follows a PtgAttr token.
		/// </summary>
		private const byte PtgAttrChoose = 0x04;
		private const byte PtgAttrSum = 0x10;

		/// <summary>
		/// Function index given to the item built from a SUM attribute.
		/// </summary>
		private const int FuncSum = 4;

		private IExternalAccessor _acessor;
		private FunctionList _funcs;
		private int _version;
		/// <summary>
		/// _data and _stack live only for one Load call: Load sets them and clears them afterwards,
		/// and Load_MemFunc swaps in a fresh _stack for a nested token array.
		/// </summary>
		private Blob _data;

		private SyntaxStack _stack;

		public FormulaLoader(FunctionList Funcs, IExternalAccessor Extern)
		{
			this._funcs = Funcs;
			this._acessor = Extern;
		}

		/// <summary>
		/// Parses formulasize bytes from offset, or first reads the size as a word when formulasize
		/// is negative, and returns the root item or null. Any exception raised while parsing
		/// becomes null. Because offset is passed by reference, the caller's offset has moved past
		/// whatever was read, even when null comes back.
		/// </summary>
		public SyntaxItem Load(Blob data, ref int offset, int formulasize, int BiffVersion)
		{
			_data = data;
			_stack = new SyntaxStack();
			_version = BiffVersion;
			SyntaxItem r;
			try
			{
				r = LoadTokenArray(ref offset, formulasize);
			}
			catch
			{
				r = null;
			}
			_stack = null;
			_data = null;
			return r;
		}

		private SyntaxItem LoadTokenArray(ref int pos, int size)
		{
			// Load token array of size bytes from pos; a negative size is read from the data
			if (size < 0)
			{
				// This size-prefixed form is what Load_MemFunc uses for nested token arrays.
				size = _data.GetWord(pos);
				pos += 2;
			}
			int start = pos;
			int status = 1;
			// Runs until size bytes are consumed or a handler returns -1; the bound is checked
			// only before each token.
			while ((pos - start < size) & (status == 1))
			{
				byte token = _data.GetByte(pos);
				// Unknown tokens returns error
				switch (token)
				{
					case PtgAdd:
					case PtgSub:
					case PtgMul:
					case PtgDiv:
					case PtgPower:
					case PtgConcat:
					case PtgLT:
					case PtgLE:
					case PtgEQ:
					case PtgGE:
					case PtgGT:
					case PtgNE:
					case PtgIsect:
					case PtgUnion:
					case PtgRange:
						status = Load_BinaryOp(ref pos);
						break;

					case PtgUPlus:
					case PtgUMinus:
					case PtgPercent:
					case PtgParen:
						status = Load_ParseFunc(ref pos);
						break;

					case PtgAttr:
						status = Load_Attr(ref pos);
						break;

					case PtgMissArg:
					case PtgStr:
					case PtgErr:
					case PtgBool:
					case PtgInt:
					case PtgNum:
						status = Load_Const(ref pos);
						break;

					case PtgFunc:
					case PtgFuncVar:
					case PtgFunc + PtgClassValue:
					case PtgFuncVar + PtgClassValue:
					case PtgFunc + PtgClassArray:
					case PtgFuncVar + PtgClassArray:
						status = Load_Func(ref pos);
						break;

					case PtgRef:
					case PtgArea:
					case PtgRefErr:
					case PtgAreaErr:
					case PtgRefN:
					case PtgAreaN:
					case PtgRef3d:
					case PtgArea3d:
					case PtgRefErr3d:
					case PtgAreaErr3d:
					case PtgRef + PtgClassValue:
					case PtgArea + PtgClassValue:
					case PtgRefErr + PtgClassValue:
					case PtgAreaErr + PtgClassValue:
					case PtgRefN + PtgClassValue:
					case PtgAreaN + PtgClassValue:
					case PtgRef3d + PtgClassValue:
					case PtgArea3d + PtgClassValue:
					case PtgRefErr3d + PtgClassValue:
					case PtgAreaErr3d + PtgClassValue:
					case PtgRef + PtgClassArray:
					case PtgArea + PtgClassArray:
					case PtgRefErr + PtgClassArray:
					case PtgAreaErr + PtgClassArray:
					case PtgRefN + PtgClassArray:
					case PtgAreaN + PtgClassArray:
					case PtgRef3d + PtgClassArray:
					case PtgArea3d + PtgClassArray:
					case PtgRefErr3d + PtgClassArray:
					case PtgAreaErr3d + PtgClassArray:
						status = Load_Range(ref pos);
						break;

					case PtgMemFunc:
					case PtgMemFunc + PtgClassValue:
					case PtgMemFunc + PtgClassArray:
						status = Load_MemFunc(ref pos);
						break;

					case PtgName:
					case PtgNameX:
					case PtgName + PtgClassValue:
					case PtgNameX + PtgClassValue:
					case PtgName + PtgClassArray:
					case PtgNameX + PtgClassArray:
						status = Load_Name(ref pos);
						break;

					// Any token code not listed ends the walk with failure.
					default:
						status = -1;
						break;
				}
			}
			SyntaxItem res = null;
			// A valid formula leaves exactly one item, the root; two constants with no operator
			// leave two items, so the result is null.
			if (status == 1 && _stack.Count != 1)
			{
				status = -1;
			}
			if (status == 1)
			{
				res = _stack.Pop();
			}

			// Return parse result
			return res;
		}

		// Unary operators - unary plus, unary minus, percent sign, parentheses
		private int Load_ParseFunc(ref int pos)
		{
			SyntaxItem item;
			byte token;
			token = _data.GetByte(pos);
			pos++;
			// These tokens wrap the item on top of the stack, so an empty stack means the token
			// has no operand.
			if (_stack.Count < 1)
			{
				return -1;
			}
			item = new SyntaxItem();
			switch (token)
			{
				case PtgUPlus:
					item.ItemType = SyntaxItemType.SA_UNARPLUS;
					break;
				case PtgUMinus:
					item.ItemType = SyntaxItemType.SA_UNARMINUS;
					break;
				case PtgPercent:
					item.ItemType = SyntaxItemType.SA_PERCENT;
					break;
				case PtgParen:
					// A parenthesis becomes a group node, which keeps the brackets in the tree.
					item.ItemType = SyntaxItemType.SA_GROUP;
					break;
				default:
					return -1;
			}
			item.AddChild(_stack.Pop());
			_stack.Push(item);
			return 1;
		}

		// Binary operators, the two operands are located on formula stack
		private int Load_BinaryOp(ref int pos)
		{
			byte token = _data.GetByte(pos);
			pos++;
			// Both operands must already be on the stack, with the right operand pushed last.
			if (_stack.Count < 2)
			{
				return -1;
			}
			var item = new SyntaxItem();
			switch (token)
			{
				case PtgAdd:
					item.ItemType = SyntaxItemType.SA_ADD;
					break;
				case PtgSub:
					item.ItemType = SyntaxItemType.SA_SUB;
					break;
				case PtgMul:
					item.ItemType = SyntaxItemType.SA_MUL;
					break;
				case PtgDiv:
					item.ItemType = SyntaxItemType.SA_DIV;
					break;
				case PtgPower:
					item.ItemType = SyntaxItemType.SA_POWER;
					break;
				case PtgConcat:
					item.ItemType = SyntaxItemType.SA_CONCAT;
					break;
				case PtgLT:
					item.ItemType = SyntaxItemType.SA_LT;
					break;
				case PtgLE:
					item.ItemType = SyntaxItemType.SA_LE;
					break;
				case PtgEQ:
					item.ItemType = SyntaxItemType.SA_EQ;
					break;
				case PtgGE:
					item.ItemType = SyntaxItemType.SA_GE;
					break;
				case PtgGT:
					item.ItemType = SyntaxItemType.SA_GT;
					break;
				case PtgNE:
					item.ItemType = SyntaxItemType.SA_NE;
					break;
				case PtgIsect:
					item.ItemType = SyntaxItemType.SA_ISECT;
					break;
				case PtgUnion:
					item.ItemType = SyntaxItemType.SA_LIST;
					break;
				default:
					return -1;
			}
			// Pops the right operand first, then the left one.
			item.PushChild(_stack.Pop());
			item.PushChild(_stack.Pop());
			_stack.Push(item);
			return 1;
		}

		// Attribute tokens; only the SUM attribute produces an item
		private int Load_Attr(ref int pos)
		{
			SyntaxItem operand;
			int kind;

			// Skips the PtgAttr byte; the next byte gives the attribute kind.
			pos++;
			kind = _data.GetByte(pos);
			pos++;
			switch (kind)
			{
				case PtgAttrSum:
					// Skips the two data bytes of the SUM attribute, then wraps the single operand
					// on the stack as a call to SUM.
					pos += 2;
					if (_stack.Count < 1)
					{
						return -1;
					}
					operand = _stack.Pop();
					var sum = new SyntaxItem();
					sum.ItemType = SyntaxItemType.SA_FUNC;
					sum.IntValue = FuncSum;
					sum.Value = "SUM";
					sum.AddChild(operand);
					_stack.Push(sum);
					break;
				case PtgAttrChoose:
					// Skips the count word and then count+1 two-byte entries; for example, count 3
					// advances 2 + 8 = 10 bytes after the kind byte, and no item is pushed.
					int count = _data.GetWord(pos);
					pos += 2;
					pos += (count + 1) * 2; break;
				// Other attributes carry two data bytes and leave the stack unchanged.
				default: pos += 2; break;
			}
			return 1;
		}

		// Load constant tokens
		private int Load_Const(ref int pos)
		{
			SyntaxItem item;
			byte token;

			token = _data.GetByte(pos);
			switch (token)
			{
				case PtgMissArg:
					pos++;
					item = new SyntaxItem();
					item.ItemType = SyntaxItemType.SA_MISSINGARG;
					item.Value = null;
					_stack.Push(item);
					break;
				case PtgStr:
					pos++;
					item = new SyntaxItem();
					item.ItemType = SyntaxItemType.SA_STRING;
					// The string starts right after the token byte, and pos is moved past it by
					// reference; the last argument depends on whether the data is Biff8 or later.
					item.Value = _data.GetBiffStringWith0(ref pos, true, _version >= Biff8);
					_stack.Push(item);
					break;
				case PtgInt:
					item = new SyntaxItem();
					item.ItemType = SyntaxItemType.SA_NUMBER;
					// Integer constant: a 16-bit word follows the token, so the token takes 3
					// bytes.
					item.DecValue = Convert.ToDouble(_data.GetWord(pos + 1));
					pos += 3;
					_stack.Push(item);
					break;
				case PtgNum:
					item = new SyntaxItem();
					item.ItemType = SyntaxItemType.SA_NUMBER;
					// Number constant: an 8-byte double follows the token, 9 bytes in all.
					item.DecValue = _data.GetDouble((uint)(pos + 1));
					pos += 9;
					_stack.Push(item);
					break;
				case PtgBool:
					item = new SyntaxItem();
					item.ItemType = SyntaxItemType.SA_BOOL;
					// Boolean: one value byte follows the token, 2 bytes in all.
					item.IntValue = _data.GetByte(pos + 1);
					pos += 2;
					_stack.Push(item);
					break;
				default:
					return -1;
			}
			return 1;
		}

		// Classic functions, Function with variable number of arguments, commands. Arguments are located on formula stack.
		private int Load_Func(ref int pos)
		{
			byte token = _data.GetByte(pos);
			pos++;
			var res = new SyntaxItem();
			res.ItemType = SyntaxItemType.SA_FUNC;
			int sc = 0;
			switch (token)
			{
				case PtgFunc:
				case PtgFunc + PtgClassValue:
				case PtgFunc + PtgClassArray:
					// The function index is stored as a word.
					if (_version >= Biff8)
					{
						res.IntValue = _data.GetWord(pos);
						pos += 2;
					}
					else
					{
						res.IntValue = _data.GetWord(pos);
						pos += 2;
					}
					try
					{
						// A fixed-argument function takes its argument count from the function
						// list; an index the list cannot resolve throws, and that is reported as
						// -1.
						sc = _funcs[res.IntValue].ArgsCount;
					}
					catch
					{
						return -1;
					}
					break;
				case PtgFuncVar:
				case PtgFuncVar + PtgClassValue:
				case PtgFuncVar + PtgClassArray:
					// Variable-argument functions store the argument count as a byte, followed by
					// the function index word.
					sc = _data.GetByte(pos);
					pos++;
					res.IntValue = _data.GetWord(pos);
					pos += 2;
					break;
				default:
					return -1;
			}
			// At least sc items must be on the stack; a count of 3 with only two items stacked
			// fails.
			if (sc < 0 || sc > _stack.Count)
			{
				return -1;
			}
			res.Value = _funcs.FunctionName(res.IntValue);
			if (sc > 0)
			{
				// Arguments are popped from the last one backward.
				for (int i = 1; i <= sc; i++)
				{
					res.PushChild(_stack.Pop());
				}
			}
			_stack.Push(res);
			return 1;
		}

		// Member functions
		private int Load_MemFunc(ref int pos)
		{
			byte token;
			SyntaxItem item;
			int size;

			token = _data.GetByte(pos);
			pos++;
			item = new SyntaxItem();
			item.ItemType = SyntaxItemType.SA_MEMFUNC;
			size = 0;
			switch (token)
			{
				case PtgMemFunc:
				case PtgMemFunc + PtgClassValue:
				case PtgMemFunc + PtgClassArray:
					// The size word is read but pos is not advanced, because LoadTokenArray with
					// size -1 reads that same word again as its length prefix.
					size = _data.GetWord(pos);
					break;
				default:
					return -1;
			}
			// A member function with zero size is rejected.
			if (size <= 0)
			{
				return -1;
			}
			// Parses the nested expression on a fresh stack, so it must reduce to one item of its
			// own, then restores the outer stack before pushing the wrapper.
			var outerStack = _stack;
			_stack = new SyntaxStack();
			var exp = LoadTokenArray(ref pos, -1);
			_stack = outerStack;
			if (exp == null)
			{
				return -1;
			}
			item.PushChild(exp);
			_stack.Push(item);
			return 1;
		}

		// Name references
		private int Load_Name(ref int pos)
		{
			byte token;
			SyntaxItem item;
			short sheetRef;
			int bookIndex, firstSheet, lastSheet;
			int externId;

			token = _data.GetByte(pos);
			pos++;
			item = new SyntaxItem();
			item.ItemType = SyntaxItemType.SA_NAME;

			switch (token)
			{
				case PtgName:
				case PtgName + PtgClassValue:
				case PtgName + PtgClassArray:
					item.IntValue = _data.GetWord(pos);
					// After the name index word, pos skips 4 bytes for Biff8 data and 14 bytes for
					// earlier versions.
					if (_version >= Biff8)
					{
						pos += 4;
					}
					else
					{
						pos += 14;
					}
					break;
				case PtgNameX:
				case PtgNameX + PtgClassValue:
				case PtgNameX + PtgClassArray:
					if (item.RangeValue == null)
					{
						item.RangeValue = new SyntaxRangeItem();
					}
					// Signed sheet reference, read before the name index.
					sheetRef = (short)_data.GetWord(pos);
					pos += 2;
					// Before Biff8 the reference must be negative, and eight more bytes follow it.
					if (_version < Biff8)
					{
						pos += 8;
						if (sheetRef >= 0)
						{
							return -1;
						}
					}
					else
					{
						// In Biff8 the stored reference is made one-based and must resolve through
						// the accessor.
						item.RangeValue.ExternId = sheetRef + 1;
						if (!_acessor.GetSheetIndexes(item.RangeValue.ExternId, out bookIndex, out firstSheet, out lastSheet))
						{
							return -1;
						}
					}
					item.IntValue = _data.GetWord(pos);
					if (_version >= Biff8)
					{
						pos += 4;
					}
					else
					{
						pos += 14;
						// Before Biff8 the extern id comes from the name index, and zero or
						// negative results are stored as 0.
						externId = _acessor.GetExternIDByNameID(item.IntValue);
						if (externId > 0)
						{
							item.RangeValue.ExternId = externId;
						}
						else
						{
							item.RangeValue.ExternId = 0;
						}
					}
					break;
				default:
					return -1;
			}
			_stack.Push(item);
			return 1;
		}

		// Cell and area references, 2D and 3D
		private int Load_Range(ref int pos)
		{
			int result = 1;
			byte token = _data.GetByte(pos);
			pos++;
			var item = new SyntaxItem();
			item.ItemType = SyntaxItemType.SA_RANGE;
			item.RangeValue = new SyntaxRangeItem();
			// The raw token is kept in IntValue, class bits included.
			item.IntValue = token;
			SyntaxRangeItem range = item.RangeValue;
			switch (token)
			{
				case PtgRef:
				case PtgRefN:
				case PtgRef + PtgClassValue:
				case PtgRefN + PtgClassValue:
				case PtgRef + PtgClassArray:
				case PtgRefN + PtgClassArray:
					range.RangeType = SyntaxRangeType.REF2D;
					// Bit 0x08 is set only in the RefN and AreaN codes, such as 0x2C and 0x4C, and
					// it turns on the signed-offset decoding in the 2D readers.
					range.Relative = (token & 0x08) == 0x08;
					result = PtgRef_2d(ref pos, item);
					break;
				case PtgArea:
				case PtgAreaN:
				case PtgArea + PtgClassValue:
				case PtgAreaN + PtgClassValue:
				case PtgArea + PtgClassArray:
				case PtgAreaN + PtgClassArray:
					range.RangeType = SyntaxRangeType.RANGE2D;
					range.Relative = (token & 0x08) == 0x08;
					result = PtgRef_2area(ref pos, item);
					break;
				case PtgRefErr:
				case PtgRefErr + PtgClassValue:
				case PtgRefErr + PtgClassArray:
					range.RangeType = SyntaxRangeType.REF2DERR;
					result = PtgRef_2den(ref pos, item);
					break;
				case PtgAreaErr:
				case PtgAreaErr + PtgClassValue:
				case PtgAreaErr + PtgClassArray:
					range.RangeType = SyntaxRangeType.RANGE2DERR;
					result = PtgRef_2darea(ref pos, item);
					break;
				case PtgRef3d:
				case PtgRef3d + PtgClassValue:
				case PtgRef3d + PtgClassArray:
					range.RangeType = SyntaxRangeType.REF3D;
					result = Load_Range3d(ref pos, item);
					break;
				case PtgArea3d:
				case PtgArea3d + PtgClassValue:
				case PtgArea3d + PtgClassArray:
					range.RangeType = SyntaxRangeType.RANGE3D;
					result = Load_Range3d(ref pos, item);
					break;
				case PtgRefErr3d:
				case PtgRefErr3d + PtgClassValue:
				case PtgRefErr3d + PtgClassArray:
					range.RangeType = SyntaxRangeType.REF3DERR;
					result = Load_Range3d(ref pos, item);
					break;
				case PtgAreaErr3d:
				case PtgAreaErr3d + PtgClassValue:
				case PtgAreaErr3d + PtgClassArray:
					range.RangeType = SyntaxRangeType.RANGE3DERR;
					result = Load_Range3d(ref pos, item);
					break;
				default:
					return -1;
			}
			// The item is pushed only when the reader succeeded.
			if (result == 1)
			{
				_stack.Push(item);
			}
			return result;
		}

		// 3D reference: sheet part followed by the 2D part
		private int Load_Range3d(ref int pos, SyntaxItem item)
		{
			SyntaxRangeItem range = item.RangeValue;
			int bookIndex;
			// 3D references never use the signed-offset decoding.
			range.Relative = false;
			int sheetRef = _data.GetWord(pos);
			pos += 2;
			int firstSheet = 0;
			int lastSheet = 0;
			if (_version < Biff8)
			{
				// Before Biff8 the sheet reference, taken as a signed 16-bit value, must be zero
				// or negative; 8 bytes are then skipped, and then come the first and last sheet
				// words, where 0xFFFF fails.
				if ((short)sheetRef > 0)
				{
					return -1;
				}
				pos += 8;
				firstSheet = _data.GetWord(pos);
				if (firstSheet == 0xFFFF)
				{
					return -1;
				}
				pos += 2;
				lastSheet = _data.GetWord(pos);
				if (lastSheet == 0xFFFF)
				{
					return -1;
				}
				pos += 2;
				// The sheet numbers are passed one-based to get the extern id.
				range.ExternId = _acessor.GetExternID(firstSheet + 1, lastSheet + 1);
			}
			else
			{
				// Biff8 stores the extern reference zero-based; it is made one-based and must
				// resolve to sheet indexes.
				range.ExternId = sheetRef + 1;
				if (!_acessor.GetSheetIndexes(range.ExternId, out bookIndex, out firstSheet, out lastSheet))
				{
					return -1;
				}
			}
			// The 2D part that follows is read by the reader that matches the range type
			// Load_Range set.
			switch (range.RangeType)
			{
				case SyntaxRangeType.REF3D:
					return PtgRef_2d(ref pos, item);
				case SyntaxRangeType.REF3DERR:
					return PtgRef_2den(ref pos, item);
				case SyntaxRangeType.RANGE3D:
					return PtgRef_2area(ref pos, item);
				case SyntaxRangeType.RANGE3DERR:
					return PtgRef_2darea(ref pos, item);
				default:
					return 1;
			}
		}

		// 2D ref
		private int PtgRef_2d(ref int pos, SyntaxItem item)
		{
			SyntaxRangeItem c = item.RangeValue;
			// Biff8 stores a row word and then a column word, whose low byte is the column and
			// whose top two bits are flags; older versions keep the flags in the row word and
			// store the column as one byte.
			int w = _data.GetWord(pos);
			pos += 2;
			if (_version >= Biff8)
			{
				c.FirstRow = w;
				w = _data.GetWord(pos);
				c.FirstCol = w & 0xFF;
				// A set bit makes the flag false: 0x8000 clears FirstRowRel and 0x4000 clears
				// FirstColRel.
				c.FirstRowRel = !((w & 0x8000) == 0x8000);
				c.FirstColRel = !((w & 0x4000) == 0x4000);
				if (c.Relative)
				{
					// With Relative set and the flag bit set, the value is read as two's
					// complement: row 0xFFFE gives ((0xFFFE ^ 0xFFFF) & 0xFFFF) + 1 = 2, hence -2,
					// and column 0xFE likewise gives -2.
					if (!c.FirstRowRel && (c.FirstRow & 0x8000) == 0x8000)
					{
						c.FirstRow = -(((c.FirstRow ^ 0xFFFF) & 0xFFFF) + 1);
					}
					if (!c.FirstColRel && (c.FirstCol & 0x80) == 0x80)
					{
						c.FirstCol = -(((c.FirstCol ^ 0xFF) & 0xFF) + 1);
					}
				}
				pos += 2;
			}
			else
			{
				c.FirstRow = w & 0x3FFF;
				c.FirstRowRel = !((w & 0x8000) == 0x8000);
				c.FirstColRel = !((w & 0x4000) == 0x4000);
				c.FirstCol = _data.GetByte(pos);
				if (c.Relative)
				{
					// Older rows are 14 bits wide, so 0x2000 is the sign bit; row 0x3FFE becomes
					// -2.
					if (!c.FirstRowRel && (c.FirstRow & 0x2000) == 0x2000)
					{
						c.FirstRow = -(((c.FirstRow ^ 0x3FFF) & 0x3FFF) + 1);
					}
					if (!c.FirstColRel && (c.FirstCol & 0x80) == 0x80)
					{
						c.FirstCol = -(((c.FirstCol ^ 0xFF) & 0xFF) + 1);
					}
				}
				pos++;
			}
			// A single cell is stored as a one-cell area.
			c.LastRow = c.FirstRow;
			c.LastCol = c.FirstCol;
			c.LastRowRel = c.FirstRowRel;
			c.LastColRel = c.FirstColRel;
			return 1;
		}

		// 2d error
		private int PtgRef_2den(ref int pos, SyntaxItem item)
		{
			SyntaxRangeItem c = item.RangeValue;
			// Error references keep no coordinates: all are set to zero and relative, and only the
			// token body is skipped, 4 bytes in Biff8 and 3 before.
			c.FirstRow = 0;
			c.FirstCol = 0;
			c.FirstRowRel = true;
			c.FirstColRel = true;
			c.LastRow = 0;
			c.LastCol = 0;
			c.LastRowRel = true;
			c.LastColRel = true;
			if (_version >= Biff8)
			{
				pos += 4;
			}
			else
			{
				pos += 3;
			}
			return 1;
		}

		// 2d area
		private int PtgRef_2area(ref int pos, SyntaxItem item)
		{
			SyntaxRangeItem c = item.RangeValue;
			int w;
			w = _data.GetWord(pos);
			pos += 2;
			// Biff8 layout: the first row and last row words, then the first and last column
			// words, each column word carrying its two flag bits.
			if (_version >= Biff8)
			{
				c.FirstRow = w;
				c.LastRow = _data.GetWord(pos);
				pos += 2;
				w = _data.GetWord(pos);
				c.FirstCol = w & 0xFF;
				c.FirstRowRel = !((w & 0x8000) == 0x8000);
				c.FirstColRel = !((w & 0x4000) == 0x4000);
				pos += 2;
				w = _data.GetWord(pos);
				c.LastCol = w & 0xFF;
				c.LastRowRel = !((w & 0x8000) == 0x8000);
				c.LastColRel = !((w & 0x4000) == 0x4000);
				pos += 2;
				if (c.Relative)
				{
					if (!c.FirstRowRel && (c.FirstRow & 0x8000) == 0x8000)
					{
						c.FirstRow = -(((c.FirstRow ^ 0xFFFF) & 0xFFFF) + 1);
					}
					if (!c.FirstColRel && (c.FirstCol & 0x80) == 0x80)
					{
						c.FirstCol = -(((c.FirstCol ^ 0xFF) & 0xFF) + 1);
					}
					if (!c.LastRowRel && (c.LastRow & 0x8000) == 0x8000)
					{
						c.LastRow = -(((c.LastRow ^ 0xFFFF) & 0xFFFF) + 1);
					}
					if (!c.LastColRel && (c.LastCol & 0x80) == 0x80)
					{
						c.LastCol = -(((c.LastCol ^ 0xFF) & 0xFF) + 1);
					}
				}
			}
			else
			{
				// Older layout: the first and last row words, with flags in bits 15 and 14 and
				// 14-bit rows, then the first and last columns as single bytes.
				c.FirstRow = w & 0x3FFF;
				c.FirstRowRel = !((w & 0x8000) == 0x8000);
				c.FirstColRel = !((w & 0x4000) == 0x4000);
				w = _data.GetWord(pos);
				pos += 2;
				c.LastRow = w & 0x3FFF;
				c.LastRowRel = !((w & 0x8000) == 0x8000);
				c.LastColRel = !((w & 0x4000) == 0x4000);
				c.FirstCol = _data.GetByte(pos);
				pos++;
				c.LastCol = _data.GetByte(pos);
				pos++;
				// The same two's complement decoding as in PtgRef_2d, applied to all four
				// coordinates.
				if (c.Relative)
				{
					if (!c.FirstRowRel && (c.FirstRow & 0x2000) == 0x2000)
					{
						c.FirstRow = -(((c.FirstRow ^ 0x3FFF) & 0x3FFF) + 1);
					}
					if (!c.FirstColRel && (c.FirstCol & 0x80) == 0x80)
					{
						c.FirstCol = -(((c.FirstCol ^ 0xFF) & 0xFF) + 1);
					}
					if (!c.LastRowRel && (c.LastRow & 0x2000) == 0x2000)
					{
						c.LastRow = -(((c.LastRow ^ 0x3FFF) & 0x3FFF) + 1);
					}
					if (!c.LastColRel && (c.LastCol & 0x80) == 0x80)
					{
						c.LastCol = -(((c.LastCol ^ 0xFF) & 0xFF) + 1);
					}
				}
			}
			return 1;
		}

		// 2D area error
		private int PtgRef_2darea(ref int pos, SyntaxItem item)
		{
			SyntaxRangeItem c = item.RangeValue;
			c.FirstRow = 0;
			c.FirstCol = 0;
			c.FirstRowRel = true;
			c.FirstColRel = true;
			c.LastRow = 0;
			c.LastCol = 0;
			c.LastRowRel = true;
			c.LastColRel = true;
			// Skips the area body: 8 bytes in Biff8 and 6 before.
			if (_version >= Biff8)
			{
				pos += 8;
			}
			else
			{
				pos += 6;
			}
			return 1;
		}
	}
}
