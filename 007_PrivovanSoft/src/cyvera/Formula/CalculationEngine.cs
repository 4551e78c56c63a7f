/*
 * Evaluates compiled spreadsheet formulas by walking their syntax trees recursively, coercing each
 * intermediate result to the kind of value its consumer asks for. Calc is the entry point. It
 * reports circular references through the formula's InCalculate flag and returns a cached result
 * when the formula's ChangeId matches the caller's id. Otherwise it runs GetValueItem on the tree
 * and stores the value and return code back on the formula. GetValueItem resolves references
 * through GetRangeValueItem, compares through Compare, CompareObjects and CollateTypes, and passes
 * every result through ConvertValue. The public type tests and ValueAsNumber helpers follow the
 * same rules for other classes, such as the table functions.
 */
using System;
using System.Text;
using cyvera.Core;

namespace cyvera.Formula
{
    /// <summary>
    /// Описывает механизм расчёта формул Excel.
    /// </summary>
    internal class CalculationEngine
    {
        /// <summary>
        /// Source of cell values, workbook identity and the 1904 date mode; every CalcRange this
        /// engine creates is given the same accessor.
        /// </summary>
        private IExternalAccessor externalAccessor;
        private CalcFunction calcFunction;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="a">Объект обеспечивающий доступ к данным.</param>
        public CalculationEngine(IExternalAccessor a)
        {
            externalAccessor = a;
            // externalAccessor is assigned first so that it is already set if CalcFunction uses
            // the engine while it is being constructed.
            calcFunction = new CalcFunction(this);
        }

        /// <summary>
        /// Производит расчёт формулы.
        /// </summary>
        /// <param name="bookSheetIndex">Позиция текущего листа в списке listsRefs.</param>
        /// <param name="formula">Скомпилированная формула.</param>
        /// <param name="curRow">Номер текущей строки.</param>
        /// <param name="curCol">Номер текущего столбца.</param>
        /// <param name="value">Переменная, в которую будет записан результат расчёта.</param>
        /// <param name="changeId">Номер состояния.</param>
        /// <returns>Код возврата.</returns>
        public CalcRetCode Calc(int bookSheetIndex, CompiledFormula formula, int curRow, int curCol, out object value, uint changeId)
        {
            // Errors always leave value null, including cached errors, because a failed evaluation
            // stores null as the formula's Value.
            value = null;
            // A formula that is already being evaluated further up the call chain has been reached
            // again through its own references; evaluating it again would recurse without end, so
            // the cycle is reported as ErrorCircumRef and nothing is cached.
            if (formula.InCalculate)
            {
                return CalcRetCode.ErrorCircumRef;
            }
            // ChangeId acts as a cache key: after one evaluation for a given id, later calls with
            // that id return the stored value and code, errors included, without walking the tree.
            // A new CompiledFormula starts with ChangeId 0, RetCode Ok and a null Value, so a call
            // with id 0 returns those without evaluating.
            if (formula.ChangeId == changeId)
            {
                value = formula.Value;
                return formula.RetCode;
            }
            // Set before the tree walk so that any reference back to this formula hits the
            // circular check above; the finally block clears it even if an exception escapes, so a
            // failed evaluation does not leave the formula reported as circular on later calls.
            formula.InCalculate = true;
            CalcRetCode ret;
            try
            {
                // The top-level result is requested as xlSingleValue, so a formula that is just a
                // multi-cell reference yields xlsErrorValue rather than a CalcRange.
                ret = GetValueItem(bookSheetIndex, formula.Tree, curRow, curCol, out value, CalcValueType.xlSingleValue);
                if (ret == CalcRetCode.Ok)
                {
                    // A numeric result equal to 0.0 is replaced by the int 0, which also folds
                    // negative zero into plain zero: -0.0 is stored as 0.
                    if (ValueIsNumber(value))
                    {
                        if (((double)ValueAsNumber(value)) == 0.0)
                        {
                            value = 0;
                        }
                    }
                    formula.Value = value;
                    formula.RetCode = ret;
                    formula.ChangeId = changeId;
                }
                else
                {
                    // Failures are cached as well: later calls with the same changeId get this
                    // error code and a null value until the id changes.
                    formula.Value = null;
                    formula.RetCode = ret;
                    formula.ChangeId = changeId;
                }
            }
            finally
            {
                formula.InCalculate = false;
            }
            return ret;
        }

        /// <summary>
        /// Returns the unbiased binary exponent of f from its IEEE 754 bits. Bytes 6 and 7 of the
        /// BitConverter array are read as the top 16 bits, the mask 0x7FF0 keeps the 11 exponent
        /// bits without the sign and the top mantissa bits, the shift by 4 right-aligns them, and
        /// 1023 is the standard bias. For example 1.0 has raw exponent 1023 and gives 0, 0.75 gives
        /// -1, and zero gives -1023.
        /// </summary>
        private static int ExtractFloatExponent(double f)
        {
            UInt16 exp;
            Byte[] f64bit = BitConverter.GetBytes(f);

            exp = (UInt16)((f64bit[6] | (f64bit[7] << 8)) & 0x7FF0);
            exp >>= 4;

            return (int)exp - 1023;
        }

        /// <summary>
        /// Each case computes the node's value from its children syntaxItem[1] and syntaxItem[2]
        /// and then coerces it with ConvertValue to dimType, the kind the caller needs. Operators
        /// request specific kinds from their operands, so coercion happens at every level: in 2 +
        /// TRUE the right operand is requested as xlNumberValue, which turns TRUE into 1.0, giving
        /// 3. A non-Ok code from a child is returned as it is.
        /// </summary>
        internal CalcRetCode GetValueItem(int bookSheetIndex, SyntaxItem syntaxItem, int curRow, int curCol, out object value, CalcValueType dimType)
        {
            CalcRetCode ret;
            double rightOperand, leftOperand;
            SyntaxItemType itemType;
            object operand1 = null;
            object operand2 = null;
            value = null;
            // A null node, such as an absent child, gives ErrorOther.
            if (syntaxItem == null)
            {
                return CalcRetCode.ErrorOther;
            }
            itemType = syntaxItem.ItemType;
            switch (itemType)
            {
                case SyntaxItemType.SA_NUMBER:
                    value = syntaxItem.DecValue;
return ConvertValue(ref value, dimType);
                case SyntaxItemType.SA_BOOL:
                    // A boolean literal is held as an integer, and any non-zero value means TRUE.
                    value = syntaxItem.IntValue != 0;
                    return ConvertValue(ref value, dimType);
                case SyntaxItemType.SA_STRING:
                    value = syntaxItem.Value;
                    return ConvertValue(ref value, dimType);
                case SyntaxItemType.SA_MISSINGARG:
                    // An omitted argument evaluates as null, which ConvertValue turns into "",
                    // 0.0, false or the date of serial 0 when a typed value is requested.
                    value = null;
                    return ConvertValue(ref value, dimType);
                case SyntaxItemType.SA_RANGE:
                    // References are resolved relative to the current sheet, row and column; see
                    // GetRangeValueItem for how single cells and larger areas differ.
                    return this.GetRangeValueItem(bookSheetIndex, syntaxItem, curRow, curCol, out value, dimType);
                case SyntaxItemType.SA_FUNC:
                    ret = this.calcFunction.Calculate(syntaxItem, bookSheetIndex, curRow, curCol, out value);
                    // Only a successful function result is coerced; an error code from the
                    // function is returned with its value untouched.
                    if (ret == CalcRetCode.Ok)
                    {
                        ret = this.ConvertValue(ref value, dimType);
                    }
                    return ret;
                case SyntaxItemType.SA_GROUP:
                    return GetValueItem(bookSheetIndex, syntaxItem[1], curRow, curCol, out value, dimType);
                case SyntaxItemType.SA_UNARMINUS:
                case SyntaxItemType.SA_PERCENT:
                    // The operand is forced to a number first, so TRUE, text such as "5" and empty
                    // values become 1.0, 5.0 and 0.0, while text that does not parse returns
                    // xlsErrorValue. For example -"5" gives -5.0 and 50% gives 0.5.
                    ret = GetValueItem(bookSheetIndex, syntaxItem[1], curRow, curCol, out value, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                    {
                        switch (itemType)
                        {
                            case SyntaxItemType.SA_UNARMINUS:
                                value = -Convert.ToDouble(value);
                                break;
                            case SyntaxItemType.SA_PERCENT:
                                value = Convert.ToDouble(value) / 100.0;
                                break;
                        }
                        ret = ConvertValue(ref value, dimType);
                    }
                    return ret;

                case SyntaxItemType.SA_UNARPLUS:
                    // Unary plus, like a group, passes the caller's dimType straight through to
                    // its child and forces no numeric conversion, so +"a" stays text.
                    return GetValueItem(bookSheetIndex, syntaxItem[1], curRow, curCol, out value, dimType);

                case SyntaxItemType.SA_CONCAT:
                    // Both operands are requested as xlStringValue, so numbers go through
                    // ToString, booleans become "TRUE" or "FALSE" and empty values become "". The
                    // right operand is evaluated only when the left one succeeded. For example
                    // TRUE & 1 gives "TRUE1".
                    ret = GetValueItem(bookSheetIndex, syntaxItem[1], curRow, curCol, out operand1, CalcValueType.xlStringValue);
                    if (ret == CalcRetCode.Ok)
                    {
                        ret = GetValueItem(bookSheetIndex, syntaxItem[2], curRow, curCol, out operand2, CalcValueType.xlStringValue);
                    }
                    if (ret == CalcRetCode.Ok)
                    {
                        value = (string)operand1 + (string)operand2;
                        return ConvertValue(ref value, dimType);
                    }
                    return ret;
                case SyntaxItemType.SA_EQ:
                case SyntaxItemType.SA_NE:
                case SyntaxItemType.SA_GT:
                case SyntaxItemType.SA_LT:
                case SyntaxItemType.SA_GE:
                case SyntaxItemType.SA_LE:
                    // Comparison operands are requested as single values, so a multi-cell
                    // reference gives xlsErrorValue, while each operand otherwise keeps its own
                    // type; Compare decides how mixed types are ordered.
                    ret = GetValueItem(bookSheetIndex, syntaxItem[1], curRow, curCol, out operand1, CalcValueType.xlSingleValue);
                    if (ret != CalcRetCode.Ok)
                    {
                        return ret;
                    }
                    ret = GetValueItem(bookSheetIndex, syntaxItem[2], curRow, curCol, out operand2, CalcValueType.xlSingleValue);
                    if (ret != CalcRetCode.Ok)
                    {
                        return ret;
                    }
                    bool b;
                    ret = this.Compare(operand1, operand2, itemType, out b);
                    if (ret == CalcRetCode.Ok)
                    {
                        value = b;
                        ret = this.ConvertValue(ref value, dimType);
                    }
                    return ret;
                case SyntaxItemType.SA_MUL:
                case SyntaxItemType.SA_DIV:
                case SyntaxItemType.SA_ADD:
                case SyntaxItemType.SA_SUB:
                case SyntaxItemType.SA_POWER:
                    // Arithmetic operands are coerced to numbers as for unary minus, and the right
                    // one is evaluated only when the left one succeeded.
                    ret = GetValueItem(bookSheetIndex, syntaxItem[1], curRow, curCol, out operand1, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                    {
                        ret = GetValueItem(bookSheetIndex, syntaxItem[2], curRow, curCol, out operand2, CalcValueType.xlNumberValue);
                    }
                    if (ret == CalcRetCode.Ok)
                    {
                        leftOperand = Convert.ToDouble(operand1);
                        rightOperand = Convert.ToDouble(operand2);
                        switch (itemType)
                        {
                            case SyntaxItemType.SA_MUL:
                                value = leftOperand * rightOperand;
                                break;
                            case SyntaxItemType.SA_DIV:
                                // A zero divisor is turned into an exception and caught at once,
                                // so the division yields xlsErrorDIV0 with a null value rather
                                // than an infinity. The catch covers any exception raised inside
                                // the try.
                                try
                                {
                                    if (rightOperand == 0)
                                    {
                                        throw new Exception(Strings.DivideByZero);
                                    }
                                    value = leftOperand / rightOperand;
                                }
                                catch
                                {
                                    value = null;
                                    return CalcRetCode.xlsErrorDIV0;
                                }
                                break;
                            case SyntaxItemType.SA_ADD:
                                double dr = leftOperand + rightOperand;
                                // When the addition node has no Parent, a non-zero sum strictly
                                // between -1 and 1 is set to 0 if its binary exponent lies more
                                // than 49 below that of the left operand. With a left operand of
                                // 1000000 (exponent 19), a sum of about 1.2e-10 (exponent -33)
                                // differs by 52 and becomes 0. A sum of 0.5 (exponent -1) differs
                                // by 20 and is kept. Only the left operand's exponent is used, and
                                // nodes with a parent are never adjusted.
                                if (syntaxItem.Parent == null && dr != 0 && dr < 1.0 && dr > -1.0 && ExtractFloatExponent(leftOperand) - ExtractFloatExponent(dr) > 49)
                                {
                                    dr = 0;
                                }
                                value = dr;
                                break;
                            case SyntaxItemType.SA_SUB:
                                double ds = leftOperand - rightOperand;
                                // Subtraction follows the same rule. At the top level, 1 -
                                // 0.9999999999999999 leaves about 1.1e-16 (exponent -53) against a
                                // left exponent of 0, a difference of 53, so the result is 0.
                                if (syntaxItem.Parent == null && ds != 0 && ds < 1.0 && ds > -1.0 && ExtractFloatExponent(leftOperand) - ExtractFloatExponent(ds) > 49)
                                {
                                    ds = 0;
                                }
                                value = ds;
                                break;
                            case SyntaxItemType.SA_POWER:
                                value = Math.Pow(leftOperand, rightOperand);
                                break;
                            default:
                                value = null;
                                return CalcRetCode.ErrorOther;
                        }
                        ret = ConvertValue(ref value, dimType);
                    }
                    return ret;
            }
            // Item types without a case above give ErrorOther.
            return CalcRetCode.ErrorOther;
        }

        /// <summary>
        /// Coerces value in place to the kind named by dimType and returns Ok or xlsErrorValue.
        /// xlAnyValue, xlSingleValue and xlRangeValue only check the shape (single value against
        /// CalcRange) and never change value. The typed kinds convert by the runtime TypeCode of
        /// value. A CalcRange has TypeCode.Object and no typed case, so asking it for text, a
        /// number, a boolean or a date ends in xlsErrorValue.
        /// </summary>
        internal CalcRetCode ConvertValue(ref object value, CalcValueType dimType)
        {
            switch (dimType)
            {
                case CalcValueType.xlAnyValue:
                    {
                        return CalcRetCode.Ok;
                    }
                case CalcValueType.xlSingleValue:
                    {
                        if (value is CalcRange)
                        {
                            return CalcRetCode.xlsErrorValue;
                        }
                        else
                        {
                            return CalcRetCode.Ok;
                        }
                    }
                case CalcValueType.xlRangeValue:
                    {
                        if (value is CalcRange)
                        {
                            return CalcRetCode.Ok;
                        }
                        else
                        {
                            return CalcRetCode.xlsErrorValue;
                        }
                    }
            }
            TypeCode valueType;
            // Null is mapped to TypeCode.Empty so that empty values get a neutral value of each
            // typed kind below.
            if (value == null)
            {
                valueType = TypeCode.Empty;
            }
            else
            {
                valueType = Type.GetTypeCode(value.GetType());
            }
            switch (valueType)
            {
                // Booleans become "TRUE"/"FALSE" or 1.0/0.0; no date can be made from a boolean.
                case TypeCode.Boolean:
                    switch (dimType)
                    {
                        case CalcValueType.xlStringValue:
                            value = (bool)value ? "TRUE" : "FALSE";
                            return CalcRetCode.Ok;
                        case CalcValueType.xlNumberValue:
                            value = (bool)value ? 1.0 : 0.0;
                            return CalcRetCode.Ok;
                        case CalcValueType.xlBooleanValue:
                            return CalcRetCode.Ok;
                        default: return CalcRetCode.xlsErrorValue;
                    }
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
                    // Every numeric type counts as a number and keeps its own type when
                    // xlNumberValue is requested. As a boolean, any non-zero value is true. As a
                    // date, it is read as a serial in the workbook's date system given by
                    // Date1904Mode.
                    switch (dimType)
                    {
                        case CalcValueType.xlStringValue:
                            // ToString uses the current culture, so the decimal separator in the
                            // text depends on the thread's culture.
                            value = value.ToString();
                            return CalcRetCode.Ok;
                        case CalcValueType.xlNumberValue:
                            return CalcRetCode.Ok;
                        case CalcValueType.xlBooleanValue:
                            value = Convert.ToDouble(value) != 0.0;
                            return CalcRetCode.Ok;
                        case CalcValueType.xlDateValue:
                            value = xlsConverter.FromOADate(Convert.ToDouble(value), externalAccessor.Date1904Mode());
                            return CalcRetCode.Ok;
                        default: return CalcRetCode.xlsErrorValue;
                    }
                // Dates convert to numbers as serials in the workbook's date system, the reverse
                // of the numeric case, and cannot become booleans.
                case TypeCode.DateTime:
                    switch (dimType)
                    {
                        case CalcValueType.xlStringValue:
                            value = ((DateTime)value).ToString();
                            return CalcRetCode.Ok;
                        case CalcValueType.xlDateValue:
                            return CalcRetCode.Ok;
                        case CalcValueType.xlNumberValue:
                            value = xlsConverter.ToOADate((DateTime)value, externalAccessor.Date1904Mode());
                            return CalcRetCode.Ok;
                        default: return CalcRetCode.xlsErrorValue;
                    }
                // Text is parsed with Convert under the current culture, and a parse failure gives
                // xlsErrorValue instead of an exception. Convert.ToBoolean accepts only "True" or
                // "False" in any letter case, so "1" or "yes" fail.
                case TypeCode.String:
                    switch (dimType)
                    {
                        case CalcValueType.xlStringValue:
                            return CalcRetCode.Ok;
                        case CalcValueType.xlNumberValue:
                            try
                            {
                                value = Convert.ToDouble((string)value);
                            }
                            catch { return CalcRetCode.xlsErrorValue; }
                            return CalcRetCode.Ok;
                        case CalcValueType.xlBooleanValue:
                            try
                            {
                                value = Convert.ToBoolean((string)value);
                            }
                            catch { return CalcRetCode.xlsErrorValue; }
                            return CalcRetCode.Ok;
                        case CalcValueType.xlDateValue:
                            try
                            {
                                value = Convert.ToDateTime((string)value);
                            }
                            catch { return CalcRetCode.xlsErrorValue; }
                            return CalcRetCode.Ok;
                        default: return CalcRetCode.xlsErrorValue;
                    }
                // Empty becomes the neutral value of each kind: "", 0.0, false, or the date for
                // serial 0 in the workbook's date system.
                case TypeCode.Empty:
                    switch (dimType)
                    {
                        case CalcValueType.xlStringValue:
                            value = string.Empty;
                            return CalcRetCode.Ok;
                        case CalcValueType.xlNumberValue:
                            value = 0.0;
                            return CalcRetCode.Ok;
                        case CalcValueType.xlBooleanValue:
                            value = false;
                            return CalcRetCode.Ok;
                        case CalcValueType.xlDateValue:
                            value = xlsConverter.FromOADate(0.0, externalAccessor.Date1904Mode());
                            return CalcRetCode.Ok;
                        default: return CalcRetCode.xlsErrorValue;
                    }
            }
            // Any other runtime type, including CalcRange, has no typed conversion.
            return CalcRetCode.xlsErrorValue;
        }

        /// <summary>
        /// Преобразует значение в число.
        /// </summary>
        /// <param name="value">Преобразуемое значение.</param>
        /// <param name="date1904">Признак использования системы дат 1904.</param>
        /// <returns>Число, представляющее значение <paramref name="value"/> или null.</returns>
        public static object ValueAsNumber(object value, bool date1904)
        {
            // Null gives the boxed int 0, numeric types give a double, dates give their serial in
            // the given date system, and anything else, booleans and text included, gives null.
            // ValueIsNumber uses that null as its not-a-number signal.
            if (value == null)
            {
                return 0;
            }
            TypeCode valueType = Type.GetTypeCode(value.GetType());
            switch (valueType)
            {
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
                    return Convert.ToDouble(value);
                case TypeCode.Double:
                    return value;
                case TypeCode.DateTime:
                    return xlsConverter.ToOADate((DateTime)value, date1904);
            }
            return null;
        }

        /// <summary>
        /// Преобразует значение в число.
        /// </summary>
        /// <param name="value">Преобразуемое значение.</param>
        /// <returns>Число, представляющее значение <paramref name="value"/> или null.</returns>
        public object ValueAsNumber(object value)
        {
            // Same rules as the static overload, except that dates use the workbook's Date1904Mode
            // instead of a passed flag.
            if (value == null)
            {
                return 0;
            }
            TypeCode valueType = Type.GetTypeCode(value.GetType());
            switch (valueType)
            {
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
                    return Convert.ToDouble(value);
                case TypeCode.Double:
                    return value;
                case TypeCode.DateTime:
                    return xlsConverter.ToOADate((DateTime)value, externalAccessor.Date1904Mode());
            }
            return null;
        }

        /// <summary>
        /// Определяет, содержит ли значение логический тип данных.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <returns><c>true</c> если значение <paramref name="value"/> содержит логический тип данных, иначе <c>false</c>.</returns>
        public static bool ValueIsBoolean(object value)
        {
            if (value == null)
            {
                return false;
            }
            TypeCode valueType = Type.GetTypeCode(value.GetType());
            return valueType == TypeCode.Boolean;
        }

        /// <summary>
        /// Определяет, содержит ли значение пустой тип данных.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <returns><c>true</c> если значение <paramref name="value"/> содержит пустой тип данных, иначе <c>false</c>.</returns>
        public static bool ValueIsEmpty(object value)
        {
            // Only null counts as empty; an empty string is text.
            return value == null;
        }

        /// <summary>
        /// Определяет, содержит ли значение строковый тип данных.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <returns><c>true</c> если значение <paramref name="value"/> содержит строковый тип данных, иначе <c>false</c>.</returns>
        public static bool ValueIsString(object value)
        {
            if (value == null)
            {
                return false;
            }
            TypeCode valueType = Type.GetTypeCode(value.GetType());
            return valueType == TypeCode.String;
        }

        /// <summary>
        /// Определяет, является ли значение числом.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <returns><c>true</c> если значение <paramref name="value"/> является числом, иначе <c>false</c>.</returns>
        public bool ValueIsNumber(object value)
        {
            // Null is excluded here because ValueAsNumber maps it to 0, which would otherwise
            // count as a number.
            if (value == null)
            {
                return false;
            }
            // The date mode only affects how a DateTime is converted, and the result is tested
            // only against null, so dates count as numbers.
            return ValueAsNumber(value, externalAccessor.Date1904Mode()) != null;
        }

        /// <summary>
        /// Определяет, является ли значение числом.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="date1904">Признак использования системы дат 1904.</param>
        /// <returns><c>true</c> если значение <paramref name="value"/> является числом, иначе <c>false</c>.</returns>
        public static bool ValueIsNumber(object value, bool date1904)
        {
            if (value == null)
            {
                // As in the instance overload, null is excluded before ValueAsNumber would report
                // it as 0.
                return false;
            }
            return ValueAsNumber(value, date1904) != null;
        }

        /// <summary>
        /// Classifies a value by category for comparison. Null is reported as xlSingleValue, a
        /// CalcRange as xlRangeValue, and any other object type as xlAnyValue.
        /// </summary>
        private CalcValueType GetValueType(object value)
        {
            TypeCode type;
            if (value == null)
            {
                type = TypeCode.Empty;
            }
            else
            {
                type = Type.GetTypeCode(value.GetType());
            }
            switch (type)
            {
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
                    if (value is CalcRange)
                    {
                        return CalcValueType.xlRangeValue;
                    }
                    return CalcValueType.xlAnyValue;
            }
        }

        /// <summary>
        /// Foreign-workbook references give xlsErrorRef. A one-cell reference becomes that cell's
        /// value coerced to dimType. A larger area becomes a CalcRange only when the caller accepts
        /// xlAnyValue or xlRangeValue, and xlsErrorValue otherwise. Because the one-cell value is
        /// coerced too, asking for xlRangeValue on a one-cell reference ends in xlsErrorValue from
        /// ConvertValue.
        /// </summary>
        private CalcRetCode GetRangeValueItem(int bookSheetIndex, SyntaxItem syntaxItem, int curRow, int curCol, out object value, CalcValueType dimType)
        {
            try
            {
                // A reference to another workbook cannot be resolved here and gives a reference
                // error.
                if (
                    !externalAccessor.IsTheSameWorkbook(syntaxItem.RangeValue.ExternId)
                    )
                {
                    value = null;
                    return CalcRetCode.xlsErrorRef;
                }
                // The CalcRange constructor throws when the reference cannot be resolved or falls
                // outside rows 0..65535 and columns 0..255; the catch below turns that, and any
                // other exception here, into xlsErrorRef.
                CalcRange range = new CalcRange(externalAccessor, bookSheetIndex, curRow, curCol, syntaxItem.RangeValue);
                // CellsCount multiplies rows, columns and sheets, so one cell spanning two sheets
                // counts as 2 and is not read as a single value.
                int cellsCount = range.CellsCount;
                if (cellsCount == 1)
                {
                    CalcRetCode ret = range.GetValue(0, 0, 0, out value);
                    if (ret == CalcRetCode.Ok)
                    {
                        ret = ConvertValue(ref value, dimType);
                    }
                    return ret;
                }
                else
                {
                    if (dimType == CalcValueType.xlAnyValue || dimType == CalcValueType.xlRangeValue)
                    {
                        value = range;
                        return CalcRetCode.Ok;
                    }
                }
                value = null;
                return CalcRetCode.xlsErrorValue;
            }
            catch
            {
                value = null;
                return CalcRetCode.xlsErrorRef;
            }
        }

        /// <summary>
        /// When exactly one side is null, converts it to the other side's category so that empty
        /// compares as that kind's neutral value: null against 5 becomes 0.0 against 5, and null
        /// against "b" becomes "" against "b". The ConvertValue code is ignored, and against a
        /// range or an unknown object the null stays null.
        /// </summary>
        private void CollateTypes(ref object left, ref object right)
        {
            if ((left == null) && (right != null))
            {
                CalcValueType vType = GetValueType(right);
                ConvertValue(ref left, vType);
            }
            else if ((right == null) && (left != null))
            {
                CalcValueType vType = GetValueType(left);
                ConvertValue(ref right, vType);
            }
        }

        /// <summary>
        /// Сравнивает два объекта.
        /// </summary>
        /// <param name="left">Левый операнд.</param>
        /// <param name="right">Правый операнд.</param>
        /// <returns>Отрицательное число, нуль или положительное число в зависимости от результата сравнения.</returns>
        public int CompareObjects(object left, object right)
        {
            CollateTypes(ref left, ref right);
            // Two nulls are equal without any type check.
            if ((left == null) && (right == null))
            {
                return 0;
            }
            CalcValueType leftType = GetValueType(left);
            CalcValueType rightType = GetValueType(right);
            // Values of the same category compare by value: false sorts before true, numbers and
            // dates by magnitude, and text through string.Compare ignoring case under the current
            // culture, so "abc" equals "ABC".
            if (leftType == rightType)
            {
                switch (leftType)
                {
                    case CalcValueType.xlBooleanValue:
                        bool b1 = (bool)left;
                        bool b2 = (bool)right;
                        if (b1 == b2)
                        {
                            return 0;
                        }
                        else if (b1 && !b2)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }

                    case CalcValueType.xlNumberValue:
                        double d1 = Convert.ToDouble(left);
                        double d2 = Convert.ToDouble(right);
                        if (d1 == d2)
                        {
                            return 0;
                        }
                        else if (d1 > d2)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }
                    case CalcValueType.xlDateValue:
                        DateTime t1 = (DateTime)left;
                        DateTime t2 = (DateTime)right;
                        if (t1 == t2)
                        {
                            return 0;
                        }
                        else if (t1 > t2)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }
                    case CalcValueType.xlStringValue:
                        return string.Compare((string)left, (string)right, true);
                }
                // Two ranges, or two other objects of the same category, have no ordering and
                // raise an exception here. Compare screens them out first, and
                // DInfoCriteria.CheckValue catches the exception.
                throw new Exception(Strings.UnknownOperand);
            }
            else
            {
                // Different categories are ordered by the numeric values of CalcValueType, so, for
                // example, every number sorts on the same side of every text, whatever their
                // contents.
                if (leftType < rightType)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }

        // Для получения результата сравнения двух чисел используйте метод CompareObjects().
        private CalcRetCode Compare(object left, object right, SyntaxItemType operation, out bool result)
        {
            // Ranges and unknown objects are rejected with xlsErrorValue before CompareObjects,
            // which would throw on them. Everything else is ordered by CompareObjects, and its
            // sign is mapped to the operator. For example "a" = "A" is TRUE, and an empty operand
            // against 0 is equal because of CollateTypes.
            CalcValueType leftType = GetValueType(left);
            CalcValueType rightType = GetValueType(right);
            if ((leftType == CalcValueType.xlRangeValue) || (rightType == CalcValueType.xlRangeValue)
                || (leftType == CalcValueType.xlAnyValue) || (rightType == CalcValueType.xlAnyValue))
            {
                result = false;
                return CalcRetCode.xlsErrorValue;
            }
            int compareResult = CompareObjects(left, right);
            switch (operation)
            {
                case SyntaxItemType.SA_LE:
                    result = compareResult <= 0;
                    return CalcRetCode.Ok;
                case SyntaxItemType.SA_LT:
                    result = compareResult < 0;
                    return CalcRetCode.Ok;
                case SyntaxItemType.SA_GE:
                    result = compareResult >= 0;
                    return CalcRetCode.Ok;
                case SyntaxItemType.SA_GT:
                    result = compareResult > 0;
                    return CalcRetCode.Ok;
                case SyntaxItemType.SA_EQ:
                    result = compareResult == 0;
                    return CalcRetCode.Ok;
                case SyntaxItemType.SA_NE:
                    result = compareResult != 0;
                    return CalcRetCode.Ok;
                // A non-comparison operation gives ErrorOther with result false.
                default:
                    result = false;
                    return CalcRetCode.ErrorOther;
            }
        }
    }
}
