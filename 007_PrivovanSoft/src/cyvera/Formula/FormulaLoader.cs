/*
 * Rebuilds a formula tree from a binary token stream held in a Blob. Tokens are read in order
 * against a stack of SyntaxItem nodes. Operands, references and names push a node; operators,
 * functions and the sum attribute pop their inputs and push one combined node; a nested token run
 * is parsed on its own fresh stack. Each helper moves the shared offset past its token and returns
 * 1 or -1, and parsing stops at the first -1. Several byte layouts depend on the version given to
 * Load, with versions at or above 1536 reading wider fields.
 */
using System;

namespace cyvera.Formula
{
	internal class FormulaLoader
	{
		public FormulaLoader(FunctionList functions, IExternalAccessor accessor)
		{
			this.functions = functions;
			this.accessor = accessor;
		}

		/// <summary>
		/// Sets data, stack and version in fields that all the parse helpers read, so those helpers
		/// only work inside a Load call. Any exception during parsing is caught and turned into a
		/// null result, and the fields are cleared afterwards so the blob is not kept.
		/// </summary>
		public SyntaxItem Load(Core.Blob data, ref int offset, int length, int version)
		{
			this.data = data;
			this.stack = new SyntaxStack();
			this.version = version;
			SyntaxItem result;
			try
			{
				result = this.ParseTokens(ref offset, length);
			}
			catch
			{
				result = null;
			}
			this.stack = null;
			this.data = null;
			return result;
		}
		/// <summary>
		/// Parses tokens until size bytes have been consumed or a helper fails. A negative length
		/// means the size is read from a leading 2-byte word, and that word is skipped before the
		/// tokens. The run succeeds only if exactly one node is left on the stack, which becomes
		/// the result.
		/// </summary>
		private SyntaxItem ParseTokens(ref int offset, int length)
		{
			int size = length;
			if (size < 0)
			{
				size = (int)this.data.GetWord(offset);
				offset += 2;
			}
			int start = offset;
			int status = 1;
			// The loop compares bytes consumed with size, so a token that runs past the end still
			// finishes before the loop stops.
			while (offset - start < size && status == 1)
			{
				switch (this.data.GetByte(offset))
				{
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
					status = this.ParseBinary(ref offset);
					break;
				case 18:
				case 19:
				case 20:
				case 21:
					status = this.ParseUnary(ref offset);
					break;
				case 25:
					status = this.ParseAttribute(ref offset);
					break;
				case 22:
				case 23:
				case 28:
				case 29:
				case 30:
				case 31:
					status = this.ParseOperand(ref offset);
					break;
				case 33:
				case 34:
				case 65:
				case 66:
				case 97:
				case 98:
					status = this.ParseFunction(ref offset);
					break;
				case 36:
				case 37:
				case 42:
				case 43:
				case 44:
				case 45:
				case 58:
				case 59:
				case 60:
				case 61:
				case 68:
				case 69:
				case 74:
				case 75:
				case 76:
				case 77:
				case 90:
				case 91:
				case 92:
				case 93:
				case 100:
				case 101:
				case 106:
				case 107:
				case 108:
				case 109:
				case 122:
				case 123:
				case 124:
				case 125:
					status = this.ParseReference(ref offset);
					break;
				case 41:
				case 73:
				case 105:
					status = this.ParseMemFunc(ref offset);
					break;
				case 35:
				case 57:
				case 67:
				case 89:
				case 99:
				case 121:
					status = this.ParseName(ref offset);
					break;
				// Any byte not listed above stops parsing with a failure.
				default:
					status = -1;
					break;
				}
			}
			SyntaxItem result = null;
			// Leftover operands, or an empty stack, mean the tokens did not reduce to a single
			// expression.
			if (status == 1 && this.stack.Count != 1)
			{
				status = -1;
			}
			if (status == 1)
			{
				result = this.stack.Pop();
			}
			return result;
		}
		/// <summary>
		/// Wraps the top stack node in a unary or group node. At least one node must already be on
		/// the stack.
		/// </summary>
		private int ParseUnary(ref int offset)
		{
			byte type = this.data.GetByte(offset);
			offset += 1;
			int result;
			if (this.stack.Count < 1)
			{
				result = -1;
			}
			else
			{
				SyntaxItem syntaxItem = new SyntaxItem();
				switch (type)
				{
				case 18:
					syntaxItem.ItemType = SyntaxItemType.SA_UNARPLUS;
					break;
				case 19:
					syntaxItem.ItemType = SyntaxItemType.SA_UNARMINUS;
					break;
				case 20:
					syntaxItem.ItemType = SyntaxItemType.SA_PERCENT;
					break;
				case 21:
					syntaxItem.ItemType = SyntaxItemType.SA_GROUP;
					break;
				default:
					return -1;
				}
				syntaxItem.AddChild(this.stack.Pop());
				this.stack.Push(syntaxItem);
				result = 1;
			}
			return result;
		}
		/// <summary>
		/// Skips the token byte and reads the attribute byte. Attribute 16 wraps the top node in a
		/// SUM function node with id 4. Attribute 4 skips a count word plus (count + 1) words, so a
		/// count of 3 skips 2 + 8 bytes. Any other attribute skips 2 bytes.
		/// </summary>
		private int ParseAttribute(ref int offset)
		{
			offset += 1;
			byte attribute = this.data.GetByte(offset);
			offset += 1;
			if (attribute == 16)
			{
				offset += 2;
				if (this.stack.Count < 1)
				{
					return -1;
				}
				SyntaxItem syntaxItem = this.stack.Pop();
				SyntaxItem syntaxItem2 = new SyntaxItem();
				syntaxItem2.ItemType = SyntaxItemType.SA_FUNC;
				syntaxItem2.IntValue = 4;
				syntaxItem2.Value = "SUM";
				syntaxItem2.AddChild(syntaxItem);
				this.stack.Push(syntaxItem2);
			}
			else if (attribute == 4)
			{
				int count = (int)this.data.GetWord(offset);
				offset += 2;
				offset += ((count + 1) * 2);
			}
			else
			{
				offset += 2;
			}
			return 1;
		}
		/// <summary>
		/// Needs two nodes on the stack. The first pop returns the node pushed last, which is the
		/// right-hand operand, so the order of the two PushChild calls decides which side each
		/// operand lands on.
		/// </summary>
		private int ParseBinary(ref int offset)
		{
			byte type = this.data.GetByte(offset);
			offset += 1;

			int result;
			if (this.stack.Count < 2)
			{
				result = -1;
			}
			else
			{
				SyntaxItem syntaxItem = new SyntaxItem();
				switch (type)
				{
				case 3:
					syntaxItem.ItemType = SyntaxItemType.SA_ADD;
					break;
				case 4:
					syntaxItem.ItemType = SyntaxItemType.SA_SUB;
					break;
				case 5:
					syntaxItem.ItemType = SyntaxItemType.SA_MUL;
					break;
				case 6:
					syntaxItem.ItemType = SyntaxItemType.SA_DIV;
					break;
				case 7:
					syntaxItem.ItemType = SyntaxItemType.SA_POWER;
					break;
				case 8:
					syntaxItem.ItemType = SyntaxItemType.SA_CONCAT;
					break;
				case 9:
					syntaxItem.ItemType = SyntaxItemType.SA_LT;
					break;
				case 10:
					syntaxItem.ItemType = SyntaxItemType.SA_LE;
					break;
				case 11:
					syntaxItem.ItemType = SyntaxItemType.SA_EQ;
					break;
				case 12:
					syntaxItem.ItemType = SyntaxItemType.SA_GE;
					break;
				case 13:
					syntaxItem.ItemType = SyntaxItemType.SA_GT;
					break;
				case 14:
					syntaxItem.ItemType = SyntaxItemType.SA_NE;
					break;
				case 15:
					syntaxItem.ItemType = SyntaxItemType.SA_ISECT;
					break;
				case 16:
					syntaxItem.ItemType = SyntaxItemType.SA_LIST;
					break;
				default:
					return -1;
				}
				syntaxItem.PushChild(this.stack.Pop());
				syntaxItem.PushChild(this.stack.Pop());
				this.stack.Push(syntaxItem);
				result = 1;
			}
			return result;
		}
		/// <summary>
		/// Builds a function node and pops its arguments from the stack. For fixed-argument tokens
		/// the count comes from the function list, and a failed lookup rejects the token.
		/// Variable-argument tokens store a count byte before the id word.
		/// </summary>
		private int ParseFunction(ref int offset)
		{
			byte token = this.data.GetByte(offset);
			offset += 1;
			SyntaxItem syntaxItem = new SyntaxItem();
			syntaxItem.ItemType = SyntaxItemType.SA_FUNC;
			int argsCount = 0;
			switch (token)
			{
			case 33:
			case 65:
			case 97:
				// The function id is stored as a word.
				if (this.version >= 1536)
				{
					syntaxItem.IntValue = (int)this.data.GetWord(offset);
					offset += 2;
				}
				else
				{
					syntaxItem.IntValue = (int)this.data.GetWord(offset);
					offset += 2;
				}
				try
				{
					argsCount = this.functions[syntaxItem.IntValue].ArgsCount;
				}
				catch
				{
					return -1;
				}
				break;
			case 34:
			case 66:
			case 98:
				argsCount = (int)this.data.GetByte(offset);
				offset++;
				syntaxItem.IntValue = (int)this.data.GetWord(offset);
				offset += 2;
				break;
			default:
				return -1;
			}
			// The function may not take more arguments than the stack holds, so a corrupt count
			// fails here rather than on a later pop.
			if (argsCount < 0 || argsCount > this.stack.Count)
			{
				return -1;
			}
			syntaxItem.Value = this.functions.FunctionName(syntaxItem.IntValue);

			int index;
			if (argsCount > 0)
			{
				for (index = 1; index <= argsCount; index++)
				{
					syntaxItem.PushChild(this.stack.Pop());
				}
			}
			this.stack.Push(syntaxItem);
			return 1;
		}
		/// <summary>
		/// Parses a nested token run on a fresh stack, so the run must reduce to exactly one node
		/// by itself. The size word is checked here but not skipped, because ParseTokens with
		/// length -1 reads that word again and moves past it.
		/// </summary>
		private int ParseMemFunc(ref int offset)
		{
			byte token = this.data.GetByte(offset);
			offset += 1;
			SyntaxItem syntaxItem = new SyntaxItem();
			syntaxItem.ItemType = SyntaxItemType.SA_MEMFUNC;
			int size = 0;

			if (token != 41 && token != 73 && token != 105)
			{
				return -1;
			}
			size = (int)this.data.GetWord(offset);
			if (size <= 0)
			{
				return -1;
			}
			SyntaxStack outerStack = this.stack;
			this.stack = new SyntaxStack();
			SyntaxItem syntaxItem2 = this.ParseTokens(ref offset, -1);
			// The outer stack is restored before the nested result is checked, so a failure still
			// leaves the caller's stack in place.
			this.stack = outerStack;
			if (syntaxItem2 == null)
			{
				return -1;
			}
			syntaxItem.PushChild(syntaxItem2);
			this.stack.Push(syntaxItem);
			return 1;
		}
		/// <summary>
		/// Pushes a name node. Plain name tokens store the name id and then skip 4 or 14 bytes in
		/// total, depending on the version.
		/// </summary>
		private int ParseName(ref int offset)
		{
			byte token = this.data.GetByte(offset);
			offset += 1;
			SyntaxItem syntaxItem = new SyntaxItem();
			syntaxItem.ItemType = SyntaxItemType.SA_NAME;
			switch (token)
			{
			case 35:
			case 67:
			case 99:
				syntaxItem.IntValue = (int)this.data.GetWord(offset);
				if (this.version >= 1536)
				{
					offset += 4;
				}
				else
				{
					offset += 14;
				}
				break;
			case 57:
			case 89:
			case 121:
			{
				if (syntaxItem.RangeValue == null)
				{
					syntaxItem.RangeValue = new SyntaxRangeItem();
				}
				short externIndex = (short)this.data.GetWord(offset);
				offset += 2;
				int externId;
				// Before version 1536 the index word must be negative, and the extern id is found
				// later from the name id. From version 1536 on, it is the index plus 1, and the
				// accessor must accept it.
				if (this.version < 1536)
				{
					offset += 8;
					if (externIndex >= 0)
					{
						return -1;
					}
					externIndex = (short)(-externIndex);
				}
				else
				{
					syntaxItem.RangeValue.ExternId = (int)(externIndex + 1);
					int bookIndex;
					int firstSheet;
					int lastSheet;
					if (!this.accessor.GetSheetIndexes(syntaxItem.RangeValue.ExternId, out bookIndex, out firstSheet, out lastSheet))
					{
						return -1;
					}
				}
				syntaxItem.IntValue = (int)this.data.GetWord(offset);
				if (this.version >= 1536)
				{
					offset += 4;
				}
				else
				{
					offset += 14;
					externId = this.accessor.GetExternIDByNameID(syntaxItem.IntValue);
					if (externId > 0)
					{
						syntaxItem.RangeValue.ExternId = externId;
					}
					else
					{
						syntaxItem.RangeValue.ExternId = 0;
					}
				}
				break;
			}
			default:
				return -1;
			}
			this.stack.Push(syntaxItem);
			return 1;
		}
		/// <summary>
		/// Pushes a literal. The token byte is only skipped after the type is known, because the
		/// bool and number cases read their payload at offset + 1 and then advance past token and
		/// payload together.
		/// </summary>
		private int ParseOperand(ref int offset)
		{
			byte token = this.data.GetByte(offset);
			SyntaxItem syntaxItem = new SyntaxItem();
			switch (token)
			{
			case 22:
				offset++;
				syntaxItem.ItemType = SyntaxItemType.SA_MISSINGARG;
				syntaxItem.Value = null;
				this.stack.Push(syntaxItem);
				return 1;
			case 23:
				offset++;
				syntaxItem.ItemType = SyntaxItemType.SA_STRING;
				// The final argument is true only for versions at or above 1536, which changes how
				// the string is read.
				syntaxItem.Value = this.data.GetBiffStringWith0(ref offset, true, this.version >= 1536);
				this.stack.Push(syntaxItem);
				return 1;
			case 28:
				// Byte 28 is recognised as an operand but is not supported, so it fails parsing.
				return -1;
			case 29:
				syntaxItem.ItemType = SyntaxItemType.SA_BOOL;
				syntaxItem.IntValue = (int)this.data.GetByte(offset + 1);
				offset += 2;
				this.stack.Push(syntaxItem);
				return 1;
			case 30:
				syntaxItem.ItemType = SyntaxItemType.SA_NUMBER;
				// This number form is a 16-bit word converted to double, taking 3 bytes with its
				// token.
				syntaxItem.DecValue = Convert.ToDouble(this.data.GetWord(offset + 1));
				offset += 3;
				this.stack.Push(syntaxItem);
				return 1;
			case 31:
				syntaxItem.ItemType = SyntaxItemType.SA_NUMBER;
				syntaxItem.DecValue = this.data.GetDouble((uint)(offset + 1));
				offset += 9;
				this.stack.Push(syntaxItem);
				return 1;
			default:
				return -1;
			}
		}
		/// <summary>
		/// Pushes a range node. The token byte is also kept in IntValue. For 2D tokens, bit 8 of
		/// the token sets Relative, which controls whether offsets are read as signed values.
		/// </summary>
		private int ParseReference(ref int offset)
		{
			int status = 1;
			byte type = this.data.GetByte(offset);
			offset++;
			SyntaxItem syntaxItem = new SyntaxItem();
			syntaxItem.ItemType = SyntaxItemType.SA_RANGE;
			syntaxItem.RangeValue = new SyntaxRangeItem();
			syntaxItem.IntValue = (int)type;
			switch (type)
			{
			case 36:
			case 44:
			case 68:
			case 76:
			case 100:
			case 108:
				syntaxItem.RangeValue.RangeType = SyntaxRangeType.REF2D;
				syntaxItem.RangeValue.Relative = ((type & 8) == 8);
				status = this.ReadCellRef(ref offset, syntaxItem);
				break;
			case 37:
			case 45:
			case 69:
			case 77:
			case 101:
			case 109:
				syntaxItem.RangeValue.RangeType = SyntaxRangeType.RANGE2D;
				syntaxItem.RangeValue.Relative = ((type & 8) == 8);
				status = this.ReadAreaRef(ref offset, syntaxItem);
				break;
			case 42:
			case 74:
			case 106:
				syntaxItem.RangeValue.RangeType = SyntaxRangeType.REF2DERR;
				status = this.ReadCellRefError(ref offset, syntaxItem);
				break;
			case 43:
			case 75:
			case 107:
				syntaxItem.RangeValue.RangeType = SyntaxRangeType.RANGE2DERR;
				status = this.ReadAreaRefError(ref offset, syntaxItem);
				break;
			case 58:
			case 59:
			case 60:
			case 61:
			case 90:
			case 91:
			case 92:
			case 93:
			case 122:
			case 123:
			case 124:
			case 125:
			{
				SyntaxRangeItem rangeValue = syntaxItem.RangeValue;
				switch (type)
				{
				case 58:
				case 90:
				case 122:
					rangeValue.RangeType = SyntaxRangeType.REF3D;
					break;
				case 60:
				case 92:
				case 124:
					rangeValue.RangeType = SyntaxRangeType.REF3DERR;
					break;
				case 59:
				case 91:
				case 123:
					rangeValue.RangeType = SyntaxRangeType.RANGE3D;
					break;
				case 61:
				case 93:
				case 125:
					rangeValue.RangeType = SyntaxRangeType.RANGE3DERR;
					break;
				}
				rangeValue.Relative = false;
				int externIndex = (int)this.data.GetWord(offset);
				offset += 2;
				int firstSheet = 0;
				int lastSheet = 0;
				// Before version 1536 the index word must be zero or negative, and a sheet word of
				// 65535 rejects the token. The extern id is then looked up from the sheet pair,
				// each plus 1.
				if (this.version < 1536)
				{
					if ((short)externIndex > 0)
					{
						return -1;
					}
					offset += 8;
					firstSheet = (int)this.data.GetWord(offset);
					if (firstSheet == 65535)
					{
						return -1;
					}
					offset += 2;
					lastSheet = (int)this.data.GetWord(offset);
					if (lastSheet == 65535)
					{
						return -1;
					}
					offset += 2;
					rangeValue.ExternId = this.accessor.GetExternID(firstSheet + 1, lastSheet + 1);
				}
				else
				{
					// From version 1536 on, the extern id is the index plus 1, and the accessor
					// must resolve it to sheet indexes.
					rangeValue.ExternId = externIndex + 1;
					int bookIndex;
					if (!this.accessor.GetSheetIndexes(rangeValue.ExternId, out bookIndex, out firstSheet, out lastSheet))
					{
						status = -1;
					}
				}
				if (status == 1)
				{
					switch (rangeValue.RangeType)
					{
                        case SyntaxRangeType.REF3D:
                            status = this.ReadCellRef(ref offset, syntaxItem);
                            break;
                        case SyntaxRangeType.REF3DERR:
                            status = this.ReadCellRefError(ref offset, syntaxItem);
                            break;
                        case SyntaxRangeType.RANGE3D:
                            status = this.ReadAreaRef(ref offset, syntaxItem);
                            break;
                        case SyntaxRangeType.RANGE3DERR:
                            status = this.ReadAreaRefError(ref offset, syntaxItem);
                            break;
					}
				}
				break;
			}
			default:
				return -1;
			}
			if (status == 1)
			{
				this.stack.Push(syntaxItem);
			}
			return status;
		}
		/// <summary>
		/// Reads a single-cell reference and copies its first fields into the last fields. From
		/// version 1536 on, the row is a full word and the low byte of the next word is the column.
		/// Before that, the row is the low 14 bits and the column is a separate byte. In both cases
		/// bits 15 and 14 of the row or column word set the two Rel flags.
		/// </summary>
		private int ReadCellRef(ref int offset, SyntaxItem item)
		{
			SyntaxRangeItem rangeValue = item.RangeValue;
			int word = (int)this.data.GetWord(offset);
			offset += 2;
			if (this.version >= 1536)
			{
				rangeValue.FirstRow = word;
				word = (int)this.data.GetWord(offset);
				rangeValue.FirstCol = word & 255;
				rangeValue.FirstRowRel = ((word & 32768) != 32768);
				rangeValue.FirstColRel = ((word & 16384) != 16384);
				if (rangeValue.Relative)
				{
					// When Relative is set and the Rel flag is false, a value with its top bit set
					// is read as negative. For example, row word 65535 becomes -((0) + 1) = -1,
					// and column byte 128 becomes -((127) + 1) = -128.
					if (!rangeValue.FirstRowRel && (rangeValue.FirstRow & 32768) == 32768)
					{
						rangeValue.FirstRow = -((rangeValue.FirstRow ^ 65535) + 1);
					}
					if (!rangeValue.FirstColRel && (rangeValue.FirstCol & 128) == 128)
					{
						rangeValue.FirstCol = -((rangeValue.FirstCol ^ 255) + 1);
					}
				}
				offset += 2;
			}
			else
			{
				rangeValue.FirstRow = (word & 16383);
				rangeValue.FirstRowRel = ((word & 32768) != 32768);
				rangeValue.FirstColRel = ((word & 16384) != 16384);
				rangeValue.FirstCol = (int)this.data.GetByte(offset);
				if (rangeValue.Relative)
				{
					// Here the row is 14 bits, so 16383 becomes -1 and 8192 becomes -8192.
					if (!rangeValue.FirstRowRel && (rangeValue.FirstRow & 8192) == 8192)
					{
						rangeValue.FirstRow = -((rangeValue.FirstRow ^ 16383) + 1);
					}
					if (!rangeValue.FirstColRel && (rangeValue.FirstCol & 128) == 128)
					{
						rangeValue.FirstCol = -((rangeValue.FirstCol ^ 255) + 1);
					}
				}
				offset += 1;
			}
			rangeValue.LastRow = rangeValue.FirstRow;
			rangeValue.LastCol = rangeValue.FirstCol;
			rangeValue.LastRowRel = rangeValue.FirstRowRel;
			rangeValue.LastColRel = rangeValue.FirstColRel;
			return 1;
		}
		/// <summary>
		/// Error cells keep no position. All fields are set to 0 and relative, and the same 4 or 3
		/// bytes as ReadCellRef are skipped so the stream stays aligned.
		/// </summary>
		private int ReadCellRefError(ref int offset, SyntaxItem item)
		{
			SyntaxRangeItem rangeValue = item.RangeValue;
			rangeValue.FirstRow = 0;
			rangeValue.FirstCol = 0;
			rangeValue.FirstRowRel = true;
			rangeValue.FirstColRel = true;
			rangeValue.LastRow = 0;
			rangeValue.LastCol = 0;
			rangeValue.LastRowRel = true;
			rangeValue.LastColRel = true;
			if (this.version >= 1536)
			{
				offset += 4;
			}
			else
			{
				offset += 3;
			}
			return 1;
		}
		/// <summary>
		/// Reads an area reference as two rows and then two columns, and applies the same signed
		/// reading as ReadCellRef to each of the four values when Relative is set. The newer layout
		/// uses 8 bytes and the older one 6.
		/// </summary>
		private int ReadAreaRef(ref int offset, SyntaxItem item)
		{
			SyntaxRangeItem rangeValue = item.RangeValue;
			int word = (int)this.data.GetWord(offset);
			offset += 2;
			if (this.version >= 1536)
			{
				rangeValue.FirstRow = word;
				rangeValue.LastRow = (int)this.data.GetWord(offset);
				offset += 2;
				word = (int)this.data.GetWord(offset);
				rangeValue.FirstCol = word & 255;
				rangeValue.FirstRowRel = ((word & 32768) != 32768);
				rangeValue.FirstColRel = ((word & 16384) != 16384);
				offset += 2;
				word = (int)this.data.GetWord(offset);
				rangeValue.LastCol = word & 255;
				rangeValue.LastRowRel = ((word & 32768) != 32768);
				rangeValue.LastColRel = ((word & 16384) != 16384);
				offset += 2;
				if (rangeValue.Relative)
				{
					if (!rangeValue.FirstRowRel && (rangeValue.FirstRow & 32768) == 32768)
					{
						rangeValue.FirstRow = -((rangeValue.FirstRow ^ 65535) + 1);
					}
					if (!rangeValue.FirstColRel && (rangeValue.FirstCol & 128) == 128)
					{
						rangeValue.FirstCol = -((rangeValue.FirstCol ^ 255) + 1);
					}
					if (!rangeValue.LastRowRel && (rangeValue.LastRow & 32768) == 32768)
					{
						rangeValue.LastRow = -((rangeValue.LastRow ^ 65535) + 1);
					}
					if (!rangeValue.LastColRel && (rangeValue.LastCol & 128) == 128)
					{
						rangeValue.LastCol = -((rangeValue.LastCol ^ 255) + 1);
					}
				}
			}
			else
			{
				rangeValue.FirstRow = (word & 16383);
				rangeValue.FirstRowRel = ((word & 32768) != 32768);
				rangeValue.FirstColRel = ((word & 16384) != 16384);
				word = (int)this.data.GetWord(offset);
				offset += 2;
				rangeValue.LastRow = (word & 16383);
				rangeValue.LastRowRel = ((word & 32768) != 32768);
				rangeValue.LastColRel = ((word & 16384) != 16384);
				rangeValue.FirstCol = (int)this.data.GetByte(offset);
				offset += 1;
				rangeValue.LastCol = (int)this.data.GetByte(offset);
				offset += 1;
				if (rangeValue.Relative)
				{
					if (!rangeValue.FirstRowRel && (rangeValue.FirstRow & 8192) == 8192)
					{
						rangeValue.FirstRow = -((rangeValue.FirstRow ^ 16383) + 1);
					}
					if (!rangeValue.FirstColRel && (rangeValue.FirstCol & 128) == 128)
					{
						rangeValue.FirstCol = -((rangeValue.FirstCol ^ 255) + 1);
					}
					if (!rangeValue.LastRowRel && (rangeValue.LastRow & 8192) == 8192)
					{
						rangeValue.LastRow = -((rangeValue.LastRow ^ 16383) + 1);
					}
					if (!rangeValue.LastColRel && (rangeValue.LastCol & 128) == 128)
					{
						rangeValue.LastCol = -((rangeValue.LastCol ^ 255) + 1);
					}
				}
			}
			return 1;
		}
		/// <summary>
		/// Like ReadCellRefError, but skips the 8 or 6 bytes an area reference occupies.
		/// </summary>
		private int ReadAreaRefError(ref int offset, SyntaxItem item)
		{
			SyntaxRangeItem rangeValue = item.RangeValue;
			rangeValue.FirstRow = 0;
			rangeValue.FirstCol = 0;
			rangeValue.FirstRowRel = true;
			rangeValue.FirstColRel = true;
			rangeValue.LastRow = 0;
			rangeValue.LastCol = 0;
			rangeValue.LastRowRel = true;
			rangeValue.LastColRel = true;
			if (this.version >= 1536)
			{
				offset += 8;
			}
			else
			{
				offset += 6;
			}
			return 1;
		}
		private IExternalAccessor accessor;
		private FunctionList functions;
		private int version;
		private Core.Blob data;
		private SyntaxStack stack;
	}
}
