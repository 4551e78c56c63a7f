/*
 * Turns a parsed formula syntax tree into a byte stream of tokens, in either the Excel 5 layout or
 * the other layout. GetFormulaData stores the current cell, sheet and format in fields.
 * PrepareFormulaBlob then measures the exact byte count with StorageSize, creates the blob with a
 * 16-bit length word in front, and lets FormulaTokens walk the tree in postfix order, so every
 * operand comes before its operator. Range tokens go through GetRowsCols, which clamps coordinates
 * and adds absolute-reference flag bits. The integer Style, a token class, adds multiples of 0x20
 * to token codes.
 */
using System;

namespace cyvera.Formula
{
	/// <summary>
	/// Extern, Funcs and RefModif persist across calls; the per-call fields are overwritten at the
	/// start of each GetFormulaData.
	/// </summary>
	public class FormulaStore
	{
		public FormulaStore(IExternalAccessor Extern, FunctionList Funcs)
		{
			this.Extern = Extern;
			this.Funcs = Funcs;
			// 'A' makes GetRowsCols clamp coordinates to unsigned limits; 'B' clamps them to
			// signed ranges and marks relative 2D references with a different code.
			this.RefModif = 'A';
		}

		/// <summary>
		/// Any value other than 'A' or 'B' makes GetRowsCols skip clamping altogether.
		/// </summary>
		internal void SetRefModif (char RefModif)
		{
			this.RefModif = RefModif;
		}

		/// <summary>
		/// Returns the exact number of bytes FormulaTokens will write for Item, or -1 for null, an
		/// unsupported type, an unknown function, a wrong argument count or any failing child; each
		/// case has to match its Token writer byte for byte. Example: 1+2 is 9 + 9 + 1 = 19.
		/// </summary>
		private int StorageSize (SyntaxItem Item)
		{
			int Size, i, j;
			FunctionListEntry Fn;
			SyntaxRangeType Type;

			if (Item == null)
				return -1;
			switch(Item.ItemType)
			{
				case SyntaxItemType.SA_NUMBER:
					// One code byte plus an 8-byte double.
					Size = 9;
					break;
				case SyntaxItemType.SA_BOOL:
					Size = 2;
					break;
				case SyntaxItemType.SA_MISSINGARG:
					Size = 1;
					break;
				case SyntaxItemType.SA_STRING:
					// Excel 5 uses a code byte, a length byte and one byte per character ("ab" is
					// 4); otherwise a code byte, a length byte, a flag byte and two bytes per
					// character ("ab" is 7; empty is 3).
					if (xlFileFormat == XlFileFormat.xlExcel5)
						Size = 2 + Item.Value.Length;
					else
						Size = 3 + Item.Value.Length * 2;
					break;
				case SyntaxItemType.SA_GROUP:
				case SyntaxItemType.SA_UNARMINUS: case SyntaxItemType.SA_UNARPLUS: case SyntaxItemType.SA_PERCENT:
					// The single operand, plus one operator byte written after it.
					i = StorageSize(Item[1]);
					if (i > 0)
						Size = i + 1;
					else
						return -1;
					break;
				case SyntaxItemType.SA_MUL: case SyntaxItemType.SA_DIV:
				case SyntaxItemType.SA_ADD: case SyntaxItemType.SA_SUB: case SyntaxItemType.SA_CONCAT:
				case SyntaxItemType.SA_EQ: case SyntaxItemType.SA_NE: case SyntaxItemType.SA_GT: case SyntaxItemType.SA_LT: case SyntaxItemType.SA_GE: case SyntaxItemType.SA_LE:
				case SyntaxItemType.SA_POWER: case SyntaxItemType.SA_ISECT: case SyntaxItemType.SA_LIST:
					// Left operand plus right operand plus one operator byte; any child failing
					// gives -1.
					i = StorageSize(Item[1]);
					if (i > 0)
						Size = i;
					else
						return -1;
					i = StorageSize(Item[2]);
					if (i > 0)
						Size += i + 1;
					else
						return -1;
					break;
				case SyntaxItemType.SA_RANGE:
					Type = Item.RangeValue.RangeType;
					// These totals match the writers: for example, Excel 5 RANGE3D is code 1 +
					// sheet word 2 + 8 zero bytes + two sheet words 4 + two row words 4 + two
					// column bytes 2 = 21.
					if (xlFileFormat == XlFileFormat.xlExcel5)
					{
						switch (Type)
						{
							case SyntaxRangeType.REF2D: case SyntaxRangeType.REF2DERR:
								Size = 4;
								break;
							case SyntaxRangeType.REF3D: case SyntaxRangeType.REF3DERR:
								Size = 18;
								break;
							case SyntaxRangeType.RANGE2D: case SyntaxRangeType.RANGE2DERR:
								Size = 7;
								break;
							case SyntaxRangeType.RANGE3D: case SyntaxRangeType.RANGE3DERR:
								Size = 21;
								break;
							default:
								return -1;
						}
					}
					else
					{
						switch (Type)
						{
							case SyntaxRangeType.REF2D: case SyntaxRangeType.REF2DERR:
								Size = 5;
								break;
							case SyntaxRangeType.REF3D: case SyntaxRangeType.REF3DERR:
								Size = 7;
								break;
							case SyntaxRangeType.RANGE2D: case SyntaxRangeType.RANGE2DERR:
								Size = 9;
								break;
							case SyntaxRangeType.RANGE3D: case SyntaxRangeType.RANGE3DERR:
								Size = 11;
								break;
							default:
								return -1;
						}
					}
					break;
				case SyntaxItemType.SA_MEMFUNC:
					// Code byte plus a 2-byte size word that TokenMemfunc patches later, plus all
					// children.
					Size = 3;
					j = Item.Count;
					if (j > 0)
						for (i = 1; i <= j; i++)
						{
							int S = StorageSize(Item[i]);
							if (S > 0)
								Size += S;
							else
								return -1;
						}
					break;
				case SyntaxItemType.SA_FUNC:
					// Fixed-arity functions take a code byte plus a 2-byte index, and the child
					// count must equal ArgsCount. A negative ArgsCount means variable arity, which
					// adds a count byte: two number arguments give 4 + 18 = 22.
					Fn = Funcs[Item.IntValue];
					if (Fn == null)
						return -1;
					Size = 0;
					i = Fn.ArgsCount;
					if (i >= 0)
					{
						if (i != Item.Count)
							return -1;
						Size = 3;
					}
					else
					{
						Size = 4;
						i = Item.Count;
					}
					if (i > 0)
						for (j = 1; j <= i; j++)
						{
							int S = StorageSize(Item[j]);
							if (S > 0)
								Size += S;
							else
								return -1;
						}
					break;
				case SyntaxItemType.SA_NAME:
					// Uses the same external test as TokenName. Excel 5 external names take 1 + 2
					// + 8 + 2 + 8 + 4 = 25 bytes; local ones take 15; in the other layout they
					// take 7 and 5.
					bool IsExt = false;
					if (Item.RangeValue != null)
						IsExt = Item.RangeValue.ExternId > 0;
					if (IsExt)
					{
						Size = 3;
						if (xlFileFormat == XlFileFormat.xlExcel5)
							Size += 22;
						else
							Size += 4;
					}
					else
					{
						Size = 3;
						if (xlFileFormat == XlFileFormat.xlExcel5)
							Size += 12;
						else
							Size += 2;
					}
					break;
				case SyntaxItemType.SA_EXPRLIST:
				// Expression lists are not encodable, and FormulaTokens rejects them too.
				default:
					return -1;
			}
			return Size;
		}

		/// <summary>
		/// The length word holds only the token byte count, not its own two bytes. On any failure
		/// FormulaBlob is reset to null, so GetFormulaData never returns a partial stream.
		/// </summary>
		private bool PrepareFormulaBlob (SyntaxItem Item, int Style)
		{
			int Size = StorageSize(Item);
			if (Size > 0)
			{
				FormulaBlob = new Core.Blob(Size + 2);
				FormulaBlob.AddWord((ushort)Size);
				if (FormulaTokens(Item, Style))
					return true;
				else
				{
					FormulaBlob = null;
					return false;
				}
			}
			else
			{
				FormulaBlob = null;
				return false;
			}
		}

		/// <summary>
		/// Writes operands before their operator (postfix). Unary operators and groups pass the
		/// caller's Style on; arithmetic and comparison operands are forced to class 1, and
		/// intersection and list operands to class 0.
		/// </summary>
		private bool FormulaTokens (SyntaxItem Item, int Style)
		{
			if (Item == null)
				return false;
			switch(Item.ItemType)
			{
				case SyntaxItemType.SA_NUMBER:
					return TokenNumber(Item, Style);
				case SyntaxItemType.SA_BOOL:
					return TokenBool(Item, Style);
				case SyntaxItemType.SA_RANGE:
					return TokenRange(Item, Style);
				case SyntaxItemType.SA_FUNC:
					return TokenFunction(Item, Style);
				case SyntaxItemType.SA_NAME:
					return TokenName(Item, Style);
				case SyntaxItemType.SA_MEMFUNC:
					return TokenMemfunc(Item, Style);
				case SyntaxItemType.SA_STRING:
					return TokenString(Item, Style);
				case SyntaxItemType.SA_MISSINGARG:
					// The missing-argument token is one byte with no payload, matching size 1.
					FormulaBlob.AddByte(0x16);
					return true;
				case SyntaxItemType.SA_GROUP:
				case SyntaxItemType.SA_UNARMINUS: case SyntaxItemType.SA_UNARPLUS: case SyntaxItemType.SA_PERCENT:
					if (!FormulaTokens(Item[1], Style))
						return false;
					switch(Item.ItemType)
					{
						case SyntaxItemType.SA_GROUP:
							FormulaBlob.AddByte(0x15);
							break;
						case SyntaxItemType.SA_UNARMINUS:
							FormulaBlob.AddByte(0x13);
							break;
						case SyntaxItemType.SA_UNARPLUS:
							FormulaBlob.AddByte(0x12);
							break;
						case SyntaxItemType.SA_PERCENT:
							FormulaBlob.AddByte(0x14);
							break;
						default:
							return false;
					}
					break;
				case SyntaxItemType.SA_MUL: case SyntaxItemType.SA_DIV:
				case SyntaxItemType.SA_ADD: case SyntaxItemType.SA_SUB: case SyntaxItemType.SA_CONCAT:
				case SyntaxItemType.SA_EQ: case SyntaxItemType.SA_NE: case SyntaxItemType.SA_GT: case SyntaxItemType.SA_LT: case SyntaxItemType.SA_GE: case SyntaxItemType.SA_LE:
				case SyntaxItemType.SA_POWER:
					// Both operands are encoded as class 1, whatever Style the caller asked for.
					if (!FormulaTokens(Item[1], 1))
						return false;
					if (!FormulaTokens(Item[2], 1))
						return false;
					switch(Item.ItemType)
					{
						case SyntaxItemType.SA_MUL:
							FormulaBlob.AddByte(0x05);
							break;
						case SyntaxItemType.SA_DIV:
							FormulaBlob.AddByte(0x06);
							break;
						case SyntaxItemType.SA_ADD:
							FormulaBlob.AddByte(0x03);
							break;
						case SyntaxItemType.SA_SUB:
							FormulaBlob.AddByte(0x04);
							break;
						case SyntaxItemType.SA_POWER:
							FormulaBlob.AddByte(0x07);
							break;
						case SyntaxItemType.SA_CONCAT:
							FormulaBlob.AddByte(0x08);
							break;
						case SyntaxItemType.SA_LT:
							FormulaBlob.AddByte(0x09);
							break;
						case SyntaxItemType.SA_LE:
							FormulaBlob.AddByte(0x0A);
							break;
						case SyntaxItemType.SA_EQ:
							FormulaBlob.AddByte(0x0B);
							break;
						case SyntaxItemType.SA_GE:
							FormulaBlob.AddByte(0x0C);
							break;
						case SyntaxItemType.SA_GT:
							FormulaBlob.AddByte(0x0D);
							break;
						case SyntaxItemType.SA_NE:
							FormulaBlob.AddByte(0x0E);
							break;
						default:
							return false;
					}
					break;
				case SyntaxItemType.SA_ISECT: case SyntaxItemType.SA_LIST:
					// Both operands are encoded as class 0.
					if (!FormulaTokens(Item[1], 0))
						return false;
					if (!FormulaTokens(Item[2], 0))
						return false;
					switch (Item.ItemType)
					{
						case SyntaxItemType.SA_ISECT:
							FormulaBlob.AddByte(0x0F);
							break;
						case SyntaxItemType.SA_LIST:
							FormulaBlob.AddByte(0x10);
							break;
						default:
							return false;
					}
					break;
				case SyntaxItemType.SA_EXPRLIST:
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// The length byte is the character count. In the other layout, a flag byte 0x01 comes
		/// before the two-byte characters, and an empty string writes 0x00 with no characters after
		/// it.
		/// </summary>
		private bool TokenString (SyntaxItem Item, int Style)
		{
			if (xlFileFormat == XlFileFormat.xlExcel5)
			{
				FormulaBlob.AddByte(0x17);
				FormulaBlob.AddByte((byte)Item.Value.Length);
				FormulaBlob.AddAnsiString(Item.Value);
			}
			else
			{
				FormulaBlob.AddByte(0x17);
				FormulaBlob.AddByte((byte)Item.Value.Length);
				if (Item.Value.Length > 0)
				{
					FormulaBlob.AddByte(0x01);
					FormulaBlob.AddWideString(Item.Value);
				}
				else
					FormulaBlob.AddByte(0x00);
			}
			return true;
		}

		/// <summary>
		/// Encodes each argument with the class the function entry gives for that position, then
		/// the function token itself. Example: with a fixed arity, RetClass 0 and Style 1, the code
		/// becomes 0x21 + 0x20 = 0x41, followed by the Ptg word.
		/// </summary>
		private bool TokenFunction (SyntaxItem Item, int Style)
		{
			FunctionListEntry Fn;
			int i, j, ArgsCount;

			j = Item.Count;
			Fn = Funcs[Item.IntValue];
			if (Fn == null)
				return false;
			ArgsCount = Fn.ArgsCount;
			if (ArgsCount >= 0 && ArgsCount != j)
				return false;
			if (j > 0)
				for (i = 1; i <= j; i++)
					if (!FormulaTokens(Item[i], Fn.ArgClass(i)))
						return false;
			int RetClass = Fn.RetClass;
			// A function whose own class is 0 takes class 1 when the caller asks for class 1.
			if (RetClass == 0 && Style == 1)
				RetClass = 1;
			if (ArgsCount >= 0)
			{
				FormulaBlob.AddByte((byte)(0x21 + (0x20 * RetClass)));
				FormulaBlob.AddWord(Fn.Ptg);
			}
			else
			{
				// Variable-arity functions add 1 to the base code and store the actual argument
				// count before the Ptg word.
				FormulaBlob.AddByte((byte)(0x22 + (0x20 * RetClass)));
				FormulaBlob.AddByte((byte)j);
				FormulaBlob.AddWord(Fn.Ptg);
			}
			return true;
		}

		/// <summary>
		/// Writes the code byte and a zero placeholder word, encodes the children as class 0, then
		/// patches the word with the bytes they wrote. Example: if the children write 9 bytes,
		/// DataLength equals MemfuncSizePos + 2 + 9, so the word becomes 9.
		/// </summary>
		private bool TokenMemfunc (SyntaxItem Item, int Style)
	    {
		    int i, j, MemfuncSizePos, MemfuncSize;

		    i = Item.Count;
			FormulaBlob.AddByte((byte)(0x29 + (0x20 * Style)));
	        // Taken before the placeholder is written, so it is the offset of the size word
	        // itself.
	        MemfuncSizePos = (int)FormulaBlob.DataLength;
		    FormulaBlob.AddWord(0);
			if (i > 0)
			{
		      for (j = 1; j <= i; j++)
			  {
		         if (!FormulaTokens(Item[j], 0))
			        return false;
			  }
			  MemfuncSize = ((int)FormulaBlob.DataLength) - MemfuncSizePos - 2;
			  FormulaBlob.SetWord((ushort)MemfuncSize, (uint)MemfuncSizePos);
			}
		    return true;
	    }

		/// <summary>
		/// Fails if the name has no store index, or, outside Excel 5, if the external id has no
		/// index. Excel 5 writes 25 bytes and the other layout 7, matching StorageSize.
		/// </summary>
		private bool TokenExternName (SyntaxItem Item, int Style)
		{
			int ExternId = Item.RangeValue.ExternId;
			int Ptg = 0x39 + (0x20 * Style);
			int ExtNameIndex = Extern.GetNameStoreIndexByID(Item.IntValue);
			if (ExtNameIndex < 0)
				return false;
			if (xlFileFormat == XlFileFormat.xlExcel5)
			{
				int IXTI = Extern.GetExcel5BookExternID();
				FormulaBlob.AddByte((byte)(Ptg));
				// 0xFFFF - IXTI + 1 is 65536 - IXTI, the 16-bit negative of IXTI: 1 becomes 0xFFFF
				// and 3 becomes 0xFFFD.
				FormulaBlob.AddWord((ushort)((0xFFFF - IXTI) + 1));
				FormulaBlob.AddDouble(0);
				FormulaBlob.AddWord((ushort)ExtNameIndex);
				FormulaBlob.AddDouble(0);
				FormulaBlob.AddLong(0);
			}
			else
			{
				int IXTI = Extern.GetExternIndex(ExternId);
				if (IXTI < 0)
					return false;
				FormulaBlob.AddByte((byte)Ptg);
				FormulaBlob.AddWord((ushort)IXTI);
				FormulaBlob.AddWord((ushort)ExtNameIndex);
				FormulaBlob.AddWord(0);
			}
			return true;
		}

		/// <summary>
		/// A name counts as external only when RangeValue exists and its ExternId is positive, the
		/// same test StorageSize uses, so the size and the bytes written agree.
		/// </summary>
		private bool TokenName (SyntaxItem Item, int Style)
		{
			int NameIndex, ExternId;

			ExternId = 0;
			if (Item.RangeValue != null)
				if (Item.RangeValue.ExternId > 0)
					ExternId = Item.RangeValue.ExternId;
			if (ExternId > 0)
				return TokenExternName(Item, Style);
			FormulaBlob.AddByte((byte)(0x23 + (0x20 * Style)));
			NameIndex = Extern.GetNameStoreIndexByID(Item.IntValue);
			// An unknown local name falls back to index 0 instead of failing, unlike the external
			// path.
			if (NameIndex < 0)
				NameIndex = 0;
			FormulaBlob.AddWord((ushort)NameIndex);
			FormulaBlob.AddWord(0);
			// Excel 5 pads local names with 10 zero bytes, 15 bytes in total.
			if (xlFileFormat == XlFileFormat.xlExcel5)
			{
				FormulaBlob.AddLong(0);
				FormulaBlob.AddLong(0);
				FormulaBlob.AddWord(0);
			}
			return true;
		}

		private bool TokenNumber (SyntaxItem Item, int Style)
		{
			FormulaBlob.AddByte(0x1F);
			// The value is converted to an 8-byte double whatever precision it had in the tree.
			FormulaBlob.AddDouble((double)Item.DecValue);
			return true;
		}

		private bool TokenBool (SyntaxItem Item, int Style)
		{
			FormulaBlob.AddByte(0x1D);
			// The boolean value is stored as one byte taken from IntValue.
			FormulaBlob.AddByte((byte)Item.IntValue);
			return true;
		}

		/// <summary>
		/// Each ERR range type shares the writer of its normal type; the writer picks an error code
		/// from the GetRowsCols result, not from the range type.
		/// </summary>
		private bool TokenRange (SyntaxItem Item, int Style)
		{
			SyntaxRangeItem r = Item.RangeValue;
			switch(r.RangeType)
			{
				case SyntaxRangeType.REF2D: case SyntaxRangeType.REF2DERR:
					TokenAref(r, Style);
					break;
				case SyntaxRangeType.RANGE2D: case SyntaxRangeType.RANGE2DERR:
					TokenAarea(r, Style);
					break;
				case SyntaxRangeType.REF3D: case SyntaxRangeType.REF3DERR:
					TokenRef(r, Style);
					break;
				case SyntaxRangeType.RANGE3D: case SyntaxRangeType.RANGE3DERR:
					TokenArea(r, Style);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Resolves the range against curRow/curCol and RefModif, then clamps each coordinate to
		/// the limits of the format and mode, clearing RetVal whenever it clamps. On success it
		/// sets 0x8000 for an absolute row and 0x4000 for an absolute column. Example (non-Excel 5,
		/// fully absolute, column 3): Col1 = 3 | 0xC000 = 0xC003.
		/// </summary>
		private bool GetRowsCols (SyntaxRangeItem r, out int Row1, out int Col1, out int Row2, out int Col2, out int SheetIndex1, out int SheetIndex2)
		{
			bool RetVal;

			RetVal = r.GetRangeInfo(Extern, 1, curRow, curCol, RefModif, out Row1, out Col1, out Row2, out Col2, out SheetIndex1, out SheetIndex2);
			if (RefModif == 'A')
			{
				if (xlFileFormat == XlFileFormat.xlExcel5)
				{
					// Row 65535 is accepted but stored as 16383; any other row above 16383 marks
					// failure.
					if (Row1 > 16383) { if (Row1 != 65535) RetVal = false; Row1 = 16383; }
					if (Row2 > 16383) { if (Row2 != 65535) RetVal = false; Row2 = 16383; }
					if (Col1 > 255) { if (Col1 != 255) RetVal = false; Col1 = 255; }
					if (Col2 > 255) { if (Col2 != 255) RetVal = false; Col2 = 255; }
				}
				else
				{
					if (Row1 > 65535) { RetVal = false; Row1 = 65535; }
					if (Row2 > 65535) { RetVal = false; Row2 = 65535; }
					if (Col1 > 255) { RetVal = false; Col1 = 255; }
					if (Col2 > 255) { RetVal = false; Col2 = 255; }
				}
				if (Row1 < 0) { RetVal = false; Row1 = 0; }
				if (Row2 < 0) { RetVal = false; Row2 = 0; }
				if (Col1 < 0) { RetVal = false; Col1 = 0; }
				if (Col2 < 0) { RetVal = false; Col2 = 0; }
			}
			else if (RefModif == 'B')
			{
				if (xlFileFormat == XlFileFormat.xlExcel5)
				{
					// Signed bounds for offsets: Excel 5 rows -8192..8191, others -32768..32767,
					// and columns -128..127 in both. A negative value later cast to ushort keeps
					// its two's-complement bits.
					if (Row1 > 8191) { RetVal = false; Row1 = 8191; }
					if (Row2 > 8191) { RetVal = false; Row2 = 8191; }
					if (Col1 > 127) { RetVal = false; Col1 = 127; }
					if (Col2 > 127) { RetVal = false; Col2 = 127; }
				}
				else 
				{
					if (Row1 > 32767) { RetVal = false; Row1 = 32767; }
					if (Row2 > 32767) { RetVal = false; Row2 = 32767; }
					if (Col1 > 127) { RetVal = false; Col1 = 127; }
					if (Col2 > 127) { RetVal = false; Col2 = 127; }
				}
				if (xlFileFormat == XlFileFormat.xlExcel5)
				{
					if (Row1 < -8192) { RetVal = false; Row1 = -8192; }
					if (Row2 < -8192) { RetVal = false; Row2 = -8192; }
					if (Col1 < -128) { RetVal = false; Col1 = -128; }
					if (Col2 < -128) { RetVal = false; Col2 = -128; }
				}
				else
				{
					if (Row1 < -32768) { RetVal = false; Row1 = -32768; }
					if (Row2 < -32768) { RetVal = false; Row2 = -32768; }
					if (Col1 < -128) { RetVal = false; Col1 = -128; }
					if (Col2 < -128) { RetVal = false; Col2 = -128; }
				}
			}
			// Flags are added only on success; a failed reference is written without them, under
			// its error code.
			if (RetVal)
			{
				if (xlFileFormat == XlFileFormat.xlExcel5)
				{
					// Excel 5 puts the flags in the row word, because rows are capped at 16383
					// (0x3FFF) and leave the top two bits free. The other layout puts them in the
					// column word, because columns stay at or below 255.
					if (!r.FirstRowRel) Row1 |= 0x8000;
					if (!r.FirstColRel) Row1 |= 0x4000;
					if (!r.LastRowRel)  Row2 |= 0x8000;
					if (!r.LastColRel)  Row2 |= 0x4000;
				}
				else
				{
					if (!r.FirstRowRel) Col1 |= 0x8000;
					if (!r.FirstColRel) Col1 |= 0x4000;
					if (!r.LastRowRel)  Col2 |= 0x8000;
					if (!r.LastColRel)  Col2 |= 0x4000;
				}
			}
			return RetVal;
		}

		/// <summary>
		/// Code is 0x24 + 0x20 * style. Failure adds 6, and a valid relative reference in mode 'B'
		/// adds 8. Example: style 1 gives 0x44, 0x4A on failure or 0x4C for a 'B' offset.
		/// </summary>
		private bool TokenAref (SyntaxRangeItem r, int style)
		{
			int Row, Col, Row2, Col2, SheetIndex1, SheetIndex2;
			int rcode = 0x24;		// Excel97->2003 and Excel5

			rcode += (0x20 * style);

			if (!GetRowsCols (r, out Row, out Col, out Row2, out Col2, out SheetIndex1, out SheetIndex2))
				rcode += 6;
			else if (r.Relative && RefModif == 'B')
				rcode += 8;
			FormulaBlob.AddByte((byte)rcode);
			FormulaBlob.AddWord((ushort)Row);
			if (xlFileFormat == XlFileFormat.xlExcel5)
				FormulaBlob.AddByte((byte)Col);
			else
				FormulaBlob.AddWord((ushort)Col);
			return true;
		}

		/// <summary>
		/// Same code rules on base 0x25, for example 0x2B for style 0 on failure. It writes both
		/// rows, then both columns.
		/// </summary>
		private bool TokenAarea (SyntaxRangeItem r, int style)
		{
			int rcode = 0x25;
			int Row, Col, Row2, Col2, SheetIndex1, SheetIndex2;
			bool status;

			rcode += (0x20 * style);

			status = GetRowsCols(r, out Row, out Col, out Row2, out Col2, out SheetIndex1, out SheetIndex2);
			if (!status)
				rcode += 6;
			else if (r.Relative && RefModif == 'B')
				rcode += 8;

			FormulaBlob.AddByte((byte)rcode);
			FormulaBlob.AddWord((ushort)Row);
			FormulaBlob.AddWord((ushort)Row2);
			if (xlFileFormat == XlFileFormat.xlExcel5)
			{
				FormulaBlob.AddByte((byte)Col);
				FormulaBlob.AddByte((byte)Col2);
			}
			else
			{
				FormulaBlob.AddWord((ushort)Col);
				FormulaBlob.AddWord((ushort)Col2);
			}
			return true;
		}

		/// <summary>
		/// Base 58 (0x3A) + 32 * style, plus 2 on failure, with no 'B' adjustment. Excel 5 writes
		/// 0x10000 - SheetIndex1, 8 zero bytes and both sheet indexes minus one; the other layout
		/// writes the external index of the range.
		/// </summary>
		private bool TokenRef (SyntaxRangeItem r, int style)
		{
			int rcode = 58 + 32*style;
			int Row, Col, Row2, Col2, SheetIndex1, SheetIndex2;
			bool status;

			status = GetRowsCols(r, out Row, out Col, out Row2, out Col2, out SheetIndex1, out SheetIndex2);
			if (!status)
				rcode += 2;
			if (xlFileFormat == XlFileFormat.xlExcel5)
			{
				int IXTI = 0xFFFF - SheetIndex1 + 1;
				FormulaBlob.AddByte((byte)rcode);
				FormulaBlob.AddWord((ushort)IXTI);
				FormulaBlob.AddDouble(0);
				FormulaBlob.AddWord((ushort)(SheetIndex1 - 1));
				FormulaBlob.AddWord((ushort)(SheetIndex2 - 1));
				FormulaBlob.AddWord((ushort)Row);
				FormulaBlob.AddByte((byte)Col);
			}
			else
			{
				int IXTI = Extern.GetExternIndex(r.ExternId);
				FormulaBlob.AddByte((byte)rcode);
				FormulaBlob.AddWord((ushort)IXTI);
				FormulaBlob.AddWord((ushort)Row);
				FormulaBlob.AddWord((ushort)Col);
			}
			return true;
		}

		private bool TokenArea (SyntaxRangeItem r, int style)
		{
			// Same as TokenRef on base 59 (0x3B), but with both rows and both columns: 21 bytes in
			// Excel 5, 11 otherwise.
			int rcode = 59 + 32*style;
			int Row1, Col1, Row2, Col2, SheetIndex1, SheetIndex2;
			bool status;

			status = GetRowsCols (r, out Row1, out Col1, out Row2, out Col2, out SheetIndex1, out SheetIndex2);
			if (!status)
				rcode += 2;
			if (xlFileFormat == XlFileFormat.xlExcel5)
			{
				int IXTI = 0xFFFF - SheetIndex1 + 1;
				FormulaBlob.AddByte((byte)rcode);
				FormulaBlob.AddWord((ushort)IXTI);
				FormulaBlob.AddDouble(0);
				FormulaBlob.AddWord((ushort)(SheetIndex1 - 1));
				FormulaBlob.AddWord((ushort)(SheetIndex2 - 1));
				FormulaBlob.AddWord((ushort)Row1);
				FormulaBlob.AddWord((ushort)Row2);
				FormulaBlob.AddByte((byte)Col1);
				FormulaBlob.AddByte((byte)Col2);
			}
			else
			{
				int IXTI = Extern.GetExternIndex(r.ExternId);
				FormulaBlob.AddByte((byte)rcode);
				FormulaBlob.AddWord((ushort)IXTI);
				FormulaBlob.AddWord((ushort)Row1);
				FormulaBlob.AddWord((ushort)Row2);
				FormulaBlob.AddWord((ushort)Col1);
				FormulaBlob.AddWord((ushort)Col2);
			}
			return true;
		}

		/// <summary>
		/// Sets the position and format fields first, because the writers and GetRowsCols read
		/// them. aClass is the class of the top-level token. Returns the length-prefixed blob, or
		/// null on failure, and always clears FormulaBlob.
		/// </summary>
		public Core.Blob GetFormulaData (XlFileFormat FileFormat, CompiledFormula cFormula, int CurRow, int CurCol, int CurSheetID, int aClass)
		{
			curRow = CurRow;
			curCol = CurCol;
			curSheetID = CurSheetID;
			xlFileFormat = FileFormat;
			if (PrepareFormulaBlob(cFormula.Tree, aClass))
			{
				Core.Blob Ret = FormulaBlob;
				FormulaBlob = null;
				return Ret;
			}
			FormulaBlob = null;
			return null;
		}

		/// <summary>
		/// Resolves name store indexes and external indexes for name and 3D tokens.
		/// </summary>
		private IExternalAccessor Extern;
		private FunctionList Funcs;
		private int curRow;
		private int curCol;
		private int curSheetID;
		private XlFileFormat xlFileFormat;
		/// <summary>
		/// Non-null only while GetFormulaData is running; every Token writer appends to it.
		/// </summary>
		private Core.Blob FormulaBlob;
		private char RefModif;
	}
}
