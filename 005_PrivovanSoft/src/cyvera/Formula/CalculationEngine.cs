/*
 * Evaluates compiled spreadsheet formulas by walking their syntax trees recursively and converting
 * each intermediate result to the type the enclosing operator asks for. Calc is the entry point:
 * it caches a formula's value and return code per change id, and it marks the formula while it is
 * being evaluated so that re-entering it reports a circular reference. CalcTree dispatches on the
 * node type, sends cell references to CalcReference, function calls to the CalcFunction instance
 * and comparisons to CompareValues, then passes each result through CheckValueType. The external
 * accessor supplies workbook-wide state such as the 1904 date mode and whether a reference belongs
 * to this workbook.
 */
using System;
using System.Text;
using cyvera.Core;


namespace cyvera.Formula
{
	public class CalculationEngine
	{
		// Stored Fields

		private IExternalAccessor Extern;
		private CalcFunction function;

		// Public Subs

    
		public CalculationEngine(IExternalAccessor Extern) 
		{
			this.Extern = Extern;
			function = new CalcFunction(this);
		}

		/// <summary>
		/// Returns the cached result when cFormula.ChangeId already equals ChangeId, so a formula
		/// is evaluated at most once per change id. Errors are cached as well, with a null value.
		/// </summary>
		public CalcRetCode Calc(int SheetIndex, CompiledFormula cFormula, int CurRow, int CurCol,
			out object Value, uint ChangeId)
		{
			Value = null;
			// InCalculate is still set only if evaluating this formula led back to it through a
			// reference, so the loop ends here as a circular reference instead of recursing
			// forever.
			if (cFormula.InCalculate)
			{
				return CalcRetCode.ErrorCircumRef;
			}
			if (cFormula.ChangeId != ChangeId)
			{
				// The finally block clears the flag even when CalcTree throws, so a failed
				// evaluation does not make the formula look circular on the next call.
				cFormula.InCalculate = true;
				try
				{
					CalcRetCode retCode = CalcTree(SheetIndex, cFormula.Tree, CurRow, CurCol, out Value, CalcValueType.xlSingleValue);
					if (retCode == CalcRetCode.Ok) {
						// Replaces any zero result, including negative zero or a date whose serial
						// is zero, with a boxed integer 0. For example, -0.0 == 0 is true, so -0.0
						// is stored as 0.
						if (ValueIsNumber(Value)) {
							double d = (double)ValueAsNumber(Value);
							if (d == 0) Value = 0;
						}	
						cFormula.Value = Value;
						cFormula.RetCode = retCode;
						cFormula.ChangeId = ChangeId;						
					} else {
						cFormula.Value = null;
						cFormula.RetCode = retCode;
						cFormula.ChangeId = ChangeId;
					}
					return retCode;
				}
				finally
				{
					cFormula.InCalculate = false;
				}
			} else {
				Value = cFormula.Value;
				return cFormula.RetCode;
			}
		}

    /// <summary>
    /// Reads the unbiased binary exponent from the IEEE 754 bit pattern: the top two bytes hold the
    /// 11 exponent bits under mask 0x7ff0, and 1023 is the bias. For example, 1.0 gives 0, 0.25
    /// gives -2 and 0 gives -1023. The byte indexes assume a little-endian BitConverter layout.
    /// </summary>
    static int PowerOf2(double a)
    {
      byte[] bytes = BitConverter.GetBytes(a);
      int result = ((bytes[6] | (bytes[7] << 8)) & 0x7ff0) >> 4;
      return result - 1023;
    }

		// Non-Public

        internal CalcRetCode CalcTree(int SheetIndex, SyntaxItem item, int CurRow, int CurCol, out object Value, CalcValueType ValueType)
		{
			CalcRetCode retCode;
			object val1, val2;

			Value = null;
			if (item == null) {
				return CalcRetCode.ErrorOther;
			}
			SyntaxItemType itemType = item.ItemType;
			switch (itemType) {
				case SyntaxItemType.SA_NUMBER:
					Value = item.DecValue;
					return CheckValueType(ref Value, ValueType);
				case SyntaxItemType.SA_BOOL:
					Value = item.IntValue != 0;
					return CheckValueType(ref Value, ValueType);
				case SyntaxItemType.SA_STRING:
					Value = item.Value;
					return CheckValueType(ref Value, ValueType);
				// An omitted argument becomes null, which CheckValueType turns into "", 0, false
				// or the date of serial 0, depending on the requested type.
				case SyntaxItemType.SA_MISSINGARG:
					Value = null;
					return CheckValueType(ref Value, ValueType);
				case SyntaxItemType.SA_RANGE:
					return CalcReference(SheetIndex, item, CurRow, CurCol, out Value, ValueType);
				case SyntaxItemType.SA_FUNC:
					retCode = function.Calculate(item, SheetIndex, CurRow, CurCol, out Value);
					if (retCode == CalcRetCode.Ok) {
						retCode = CheckValueType(ref Value, ValueType);
					}
					return retCode;
				case SyntaxItemType.SA_GROUP:
					// Parentheses and unary plus forward the caller's requested type unchanged to
					// their operand.
					return CalcTree(SheetIndex, item[1], CurRow, CurCol, out Value, ValueType);
				case SyntaxItemType.SA_UNARMINUS:
				case SyntaxItemType.SA_PERCENT:
					// The operand is forced to a number first, so TRUE becomes 1 and a numeric
					// string is parsed. For example, a percent node over 50 yields 0.5.
					retCode = CalcTree(SheetIndex, item[1], CurRow, CurCol, out Value, CalcValueType.xlNumberValue);
					if (retCode == CalcRetCode.Ok) {
						switch (itemType) {
							case SyntaxItemType.SA_UNARMINUS:
								Value = -Convert.ToDouble(Value);
								break;
							case SyntaxItemType.SA_PERCENT:
								Value = Convert.ToDouble(Value) / 100;
								break;
						}
						retCode = CheckValueType(ref Value, ValueType);
					}
					return retCode;
				case SyntaxItemType.SA_UNARPLUS:
					return CalcTree(SheetIndex, item[1], CurRow, CurCol, out Value, ValueType);
				case SyntaxItemType.SA_CONCAT:
					// Both sides are requested as strings, so TRUE becomes "TRUE", an empty value
					// becomes "", and a number uses its ToString form.
					retCode = CalcTree(SheetIndex, item[1], CurRow, CurCol, out val1, CalcValueType.xlStringValue);
					if (retCode == CalcRetCode.Ok) {
						retCode = CalcTree(SheetIndex, item[2], CurRow, CurCol, out val2, CalcValueType.xlStringValue);
					}
					if (retCode == CalcRetCode.Ok) {
						Value = (string)val1 + (string)val2;
						return CheckValueType(ref Value, ValueType);
					}
					return retCode;
				case SyntaxItemType.SA_EQ:
				case SyntaxItemType.SA_NE:
				case SyntaxItemType.SA_GT:
				case SyntaxItemType.SA_LT:
				case SyntaxItemType.SA_GE:
				case SyntaxItemType.SA_LE:
					bool bResult;
					// Operands are requested as single values, so a multi-cell range gives #VALUE!
					// here. The left error, if any, is returned before the right side is
					// evaluated.
					retCode = CalcTree(SheetIndex, item[1], CurRow, CurCol, out val1, CalcValueType.xlSingleValue);
					if (retCode != CalcRetCode.Ok) {
						return retCode;
					}

					retCode = CalcTree(SheetIndex, item[2], CurRow, CurCol, out val2, CalcValueType.xlSingleValue);
					if (retCode != CalcRetCode.Ok) {
						return retCode;
					}
					retCode = CompareValues(val1, val2, itemType, out bResult);
					if (retCode == CalcRetCode.Ok) {
						Value = bResult;
						retCode = CheckValueType(ref Value, ValueType);
					}
					return retCode;
				case SyntaxItemType.SA_MUL:
				case SyntaxItemType.SA_DIV:
				case SyntaxItemType.SA_ADD:
				case SyntaxItemType.SA_SUB:
				case SyntaxItemType.SA_POWER:
          // Both operands are converted to numbers. A string that does not parse as a double makes
          // the whole expression #VALUE!.
          retCode = CalcTree(SheetIndex, item[1], CurRow, CurCol, out val1, CalcValueType.xlNumberValue);

					if (retCode == CalcRetCode.Ok)
					{
						retCode = CalcTree(SheetIndex, item[2], CurRow, CurCol, out val2, CalcValueType.xlNumberValue);
					}
					if (retCode == CalcRetCode.Ok) {
            double a = Convert.ToDouble(val1);
            double b = Convert.ToDouble(val2);

            switch (itemType)
            {
              case SyntaxItemType.SA_MUL:
                Value = a * b;
                break;
              case SyntaxItemType.SA_DIV:
                try
                {
                  // Division by zero throws into the catch, which maps it, like any other
                  // exception there, to the #DIV/0! return code with a null value.
                  if (b == 0)
                    throw new Exception("#DIV/0!");
                  Value = a / b;
                }
                catch
                {

                  Value = null;
                  return CalcRetCode.xlsErrorDIV0;
                }
                break;
              case SyntaxItemType.SA_ADD:
                double ad = a + b;
                // At the root of the tree only, a nonzero sum within (-1, 1) is snapped to zero
                // when its exponent is more than 49 below that of a. For example, a = 1.0
                // (exponent 0) and a sum of 2^-52 (exponent -52) differ by 52, so the sum becomes
                // 0. When a is 0 its exponent is -1023, so no snap occurs.
                if (item.Parent == null && ad != 0 && ad < 1 && ad > -1 && (PowerOf2(a) - PowerOf2(ad)) > 49)
                {
                  ad = 0;
                }
                Value = ad;
                break;
              case SyntaxItemType.SA_SUB:
                double sub = a - b;
                // The same root-only snapping rule as addition, applied to the difference and
                // compared against the exponent of a.
                if (item.Parent == null && sub != 0 && sub < 1 && sub > -1 && (PowerOf2(a) - PowerOf2(sub)) > 49)
                {
                  sub = 0;
                }
                Value = sub;
                break;
              case SyntaxItemType.SA_POWER:
                Value = Math.Pow(a, b);
                break;
              default:
                Value = null;
                return CalcRetCode.ErrorOther;
            }
						retCode = CheckValueType(ref Value, ValueType);
					}
					return retCode;
				default:
					return CalcRetCode.ErrorOther;
			}
		}


		// Check ValueType
		internal CalcRetCode CheckValueType(ref object Value, CalcValueType ValueType)
		{
			switch(ValueType) {
				case CalcValueType.xlAnyValue:
					return CalcRetCode.Ok;
				case CalcValueType.xlSingleValue:
					if (Value is CalcRange) {
						return CalcRetCode.xlsErrorValue;
					} else {
						return CalcRetCode.Ok;
					}
				case CalcValueType.xlRangeValue:
					if (Value is CalcRange) {
						return CalcRetCode.Ok;
					} else {
						return CalcRetCode.xlsErrorValue;
					}
				default:
					TypeCode tc;
					if (Value == null) {
						tc = TypeCode.Empty;
					} else {
						tc = Type.GetTypeCode(Value.GetType());
					}
					switch (tc) {
						case TypeCode.Boolean:
							switch (ValueType) {
								case CalcValueType.xlStringValue:
									Value = ((bool)Value)?"TRUE":"FALSE";
									break;
								case CalcValueType.xlNumberValue:
									// TRUE becomes 1 and FALSE becomes 0 as doubles, and TRUE
									// becomes the text "TRUE".
									Value = ((bool)Value)?1d:0d;
									break;
								case CalcValueType.xlBooleanValue:
									break;
								default:
									return CalcRetCode.xlsErrorValue;
							}
							break;
						case TypeCode.SByte:
						case TypeCode.Byte:
						case TypeCode.Int16:
						case TypeCode.UInt16:
						case TypeCode.Int32:
						case TypeCode.UInt32:
						case TypeCode.Int64:
						case TypeCode.UInt64:
						case TypeCode.Single:
						case TypeCode.Double:
						case TypeCode.Decimal:
							switch (ValueType) {
								case CalcValueType.xlStringValue:
									Value = Value.ToString();
									break;
								case CalcValueType.xlNumberValue:
									break;
								case CalcValueType.xlBooleanValue:
									Value = (Convert.ToDouble(Value) != 0);
									break;
                                case CalcValueType.xlDateValue:
                                    // A number is read as a date serial in the workbook's 1900 or
                                    // 1904 system, and a DateTime converts back the same way.
                                    Value = xlsConverter.FromOADate(Convert.ToDouble(Value), Extern.Date1904Mode());
									break;
								default:
									return CalcRetCode.xlsErrorValue;
							}
							break;
						case TypeCode.DateTime:
							switch (ValueType) {
								case CalcValueType.xlStringValue:
									Value = ((System.DateTime)Value).ToString();
									break;
								case CalcValueType.xlDateValue:
									break;
								case CalcValueType.xlNumberValue:
                                    Value = xlsConverter.ToOADate((System.DateTime)Value, Extern.Date1904Mode());
									break;
								default:
									return CalcRetCode.xlsErrorValue;
							}
							break;
						case TypeCode.String:
							switch(ValueType) {
								case CalcValueType.xlStringValue:
									break;
								case CalcValueType.xlNumberValue:
									try {
										Value = Convert.ToDouble(Value);
									} catch {
										return CalcRetCode.xlsErrorValue;
									}
									break;
								case CalcValueType.xlBooleanValue:
									try {
										Value = Convert.ToBoolean(Value);
									} catch {
										return CalcRetCode.xlsErrorValue;
									}
									break;
								case CalcValueType.xlDateValue:
									try {
                                        Value = Convert.ToDateTime(Value);
									} catch {
										return CalcRetCode.xlsErrorValue;
									}
									break;
								default:
									return CalcRetCode.xlsErrorValue;
							}
							break;
						case TypeCode.Empty:
							switch(ValueType) {
								case CalcValueType.xlStringValue:
									Value = "";
									break;
								case CalcValueType.xlNumberValue:
									Value = 0d;
									break;
								case CalcValueType.xlBooleanValue:
									Value = false;
									break;
								case CalcValueType.xlDateValue:
                                    Value = xlsConverter.FromOADate(0, Extern.Date1904Mode());
									break;
								default:
									return CalcRetCode.xlsErrorValue;
							}
							break;
						default:
							return CalcRetCode.xlsErrorValue;
					}
					return CalcRetCode.Ok;
			}    
		}

  
		/// <summary>
		/// Returns the value as a number, or null when it is not numeric. Booleans and strings give
		/// null, and a null input gives a boxed integer 0. Dates become serials in the given date
		/// system.
		/// </summary>
		public static object ValueAsNumber(object Value, bool date1904mode)
		{
			if (Value == null) return 0;
			TypeCode tc = Type.GetTypeCode(Value.GetType());
			switch (tc) {
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Decimal:
					return Convert.ToDouble(Value);
				case TypeCode.Double:
					return Value;
				case TypeCode.DateTime:
					return xlsConverter.ToOADate((DateTime)Value, date1904mode);
				default:
					return null;
			}
		}

		/// <summary>
		/// Same mapping as the static overload, with the date system taken from the workbook
		/// accessor.
		/// </summary>
		public object ValueAsNumber(object Value)
		{
			if (Value == null) return 0;
			TypeCode tc = Type.GetTypeCode(Value.GetType());
			switch (tc) {
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Decimal:
					return Convert.ToDouble(Value);
				case TypeCode.Double:
					return Value;
				case TypeCode.DateTime:
                    return xlsConverter.ToOADate((DateTime)Value, Extern.Date1904Mode());
				default:
					return null;
			}
		}

		public static bool ValueIsBoolean(object Value)
		{
			if (Value == null) return false;
			TypeCode tc = Type.GetTypeCode(Value.GetType());
			return tc == TypeCode.Boolean;
		}

		public static bool ValueIsEmpty(object Value)
		{
			return Value == null;
		}

		public static bool ValueIsString(object Value)
		{
			if (Value == null) return false;
			TypeCode tc = Type.GetTypeCode(Value.GetType());
			return tc == TypeCode.String;
		}


		/// <summary>
		/// A DateTime counts as a number here, because ValueAsNumber converts it to a serial
		/// instead of returning null.
		/// </summary>
		public bool ValueIsNumber(object Value) {
			if (Value == null) {
				return false;
			} else {
                return ValueAsNumber(Value, Extern.Date1904Mode()) != null;
			}
		}

		public static bool ValueIsNumber(object Value, bool date1904mode) {
			if (Value == null) {
				return false;
			} else {
				return ValueAsNumber(Value, date1904mode) != null;
			}
		}


		/// <summary>
		/// Groups a value into the category that CheckValueType and the comparison code use. A null
		/// value maps to xlSingleValue, which marks it as empty, a CalcRange maps to xlRangeValue,
		/// and any other object maps to xlAnyValue.
		/// </summary>
		private CalcValueType GetCalcValueType(object Value)
		{
			TypeCode tc;
			if (Value == null) {
				tc = TypeCode.Empty;
			} else {
				tc = Type.GetTypeCode(Value.GetType());
			}

			switch (tc) {
				case TypeCode.Boolean:
					return CalcValueType.xlBooleanValue;
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return CalcValueType.xlNumberValue;
				case TypeCode.DateTime:
					return CalcValueType.xlDateValue;
				case TypeCode.String:
					return CalcValueType.xlStringValue;
				case TypeCode.Empty:
					return CalcValueType.xlSingleValue;
				default:
					if (Value is CalcRange) { 
						return CalcValueType.xlRangeValue; 
					} else {
						return CalcValueType.xlAnyValue;
					}
			}
		}


		// Info about the referenced cell or range
		private CalcRetCode CalcReference(int SheetIndex, SyntaxItem item, int CurRow, int CurCol, out object Value, CalcValueType ValueType)
		{
			// Any exception while building or reading the range is reported as #REF! with a null
			// value.
			try 
			{
				// A reference outside this workbook cannot be resolved here and gives #REF!.
				if ((!Extern.IsTheSameWorkbook(item.RangeValue.ExternId)))
				{
					Value = null;
					return CalcRetCode.xlsErrorRef;
				}

                CalcRange Range = new CalcRange(Extern, SheetIndex, CurRow, CurCol, item.RangeValue);
				// A single-cell reference is read and converted like a literal. A larger range is
				// returned as the CalcRange itself, and only when the caller accepts any value or
				// a range.
				if (Range.CellsCount == 1) {
					CalcRetCode retCode = Range.GetValue(0, 0, 0, out Value);
					if (retCode == CalcRetCode.Ok) {
						retCode = CheckValueType(ref Value, ValueType);
					}
					return retCode;
				} else {
					if (ValueType == CalcValueType.xlAnyValue || ValueType == CalcValueType.xlRangeValue) {
						Value = Range;
						return CalcRetCode.Ok;
					} else {
						Value = null;
						return CalcRetCode.xlsErrorValue;
					}
				}
			} 
			catch 
			{
				Value = null;
				return CalcRetCode.xlsErrorRef;
			}
		}

		// Make value types the same		
		private void EqualValueType(ref object Value1, ref object Value2) 
		{
			if (Value1 == null && Value2 != null) {
				CalcValueType ValueType = GetCalcValueType(Value2);
				CheckValueType(ref Value1, ValueType);
			} else if (Value2 == null && Value1 != null) {
				CalcValueType ValueType = GetCalcValueType(Value1);
				CheckValueType(ref Value2, ValueType);
			}
		}


		// Returns -1, 0, or 1
		public int CompareObjects(object Value1, object Value2)
		{
			EqualValueType(ref Value1, ref Value2);
			if (Value1 == null && Value2 == null) return 0;
			CalcValueType type1 = GetCalcValueType(Value1);
			CalcValueType type2 = GetCalcValueType(Value2);
			if (type1 == type2) {
				switch (type1) {
					case CalcValueType.xlNumberValue :
						double d1 = Convert.ToDouble(Value1);
						double d2 = Convert.ToDouble(Value2);
						if (d1 == d2) {
							return 0;
						} else if (d1 > d2) {
							return 1;
						} else {
							return -1;
						}
					case CalcValueType.xlDateValue :
						DateTime dt1 = (DateTime)Value1;
						DateTime dt2 = (DateTime)Value2;
						if (dt1 == dt2) {
							return 0;
						} else if (dt1 > dt2) {
							return 1;
						} else {
							return -1;
						}
					case CalcValueType.xlStringValue :
						// Strings compare without regard to case, so "abc" and "ABC" give 0.
						return String.Compare((string)Value1, (string)Value2, true);
					case CalcValueType.xlBooleanValue :
						bool b1 = (bool)Value1;
						bool b2 = (bool)Value2;
						if (b1 == b2) {
							return 0;
						} else if (b1) {
							return 1;
						} else {
							return -1;
						}
					default:
						// This is reached only for categories that have no ordering rule, such as
						// ranges. CompareValues rejects those before it calls this method.
						throw new Exception("Invalid value");
				}
			} else {
				return (int)type1 <= (int)type2 ? -1 : 1;
			}
		}

		private CalcRetCode CompareValues(object Value1, object Value2, SyntaxItemType tokenType, out bool Result)
		{
			CalcValueType Type1 = GetCalcValueType(Value1);
			CalcValueType Type2 = GetCalcValueType(Value2);
			// Ranges and unrecognised objects cannot be compared and give #VALUE!, with Result set
			// to false.
			if (Type1 == CalcValueType.xlRangeValue || Type2 == CalcValueType.xlRangeValue || Type1 == CalcValueType.xlAnyValue || Type2 == CalcValueType.xlAnyValue) {
				Result = false;
				return CalcRetCode.xlsErrorValue;
			} else {
                // The -1/0/1 result of CompareObjects is mapped onto the operator. For example,
                // comparing 3 with 5 gives -1, so LT and LE are true and the other operators are
                // false, apart from NE.
                int c = CompareObjects(Value1, Value2);
                switch (tokenType)
                {
                    case SyntaxItemType.SA_LE:
                        Result = c <= 0;
                        break;
                    case SyntaxItemType.SA_LT:
                        Result = c < 0;
                        break;
                    case SyntaxItemType.SA_GE:
                        Result = c >= 0;
                        break;
                    case SyntaxItemType.SA_GT:
                        Result = c > 0;
                        break;
                    case SyntaxItemType.SA_EQ:
                        Result = c == 0;
                        break;
                    case SyntaxItemType.SA_NE:
                        Result = c != 0;
                        break;
                    default:
                        Result = false;
                        return CalcRetCode.ErrorOther;
                }
                return CalcRetCode.Ok;
			}
		}
	}	 
}
