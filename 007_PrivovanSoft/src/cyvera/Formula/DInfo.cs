/*
 * Prepares the three arguments of a table function and answers which data rows match the criteria
 * and what their field value is. SetArgs must run first. GetData keeps the data range and maps
 * header text to 1-based column numbers, GetField turns the second argument into a column number,
 * and GetCriteria builds a DInfoCriteriaSet from the criteria range through the same header map. A
 * caller then loops up to RowsCount, calling CheckRow and GetValue with 0-based indexes that skip
 * the header row. All conditions in one criteria row must hold, and one matching criteria row is
 * enough.
 */
using System;
using cyvera.Core;

namespace cyvera.Formula
{
    /// <summary>
    /// Описывает функции работы с таблицами.
    /// </summary>
    internal class DInfo
    {
        private CalculationEngine calcEngine;

        /// <summary>
        /// Maps header text to 1-based data column numbers. Keys are compared as exact,
        /// case-sensitive strings, so a field "price" does not find a header "Price".
        /// </summary>
        private System.Collections.Hashtable fieldDictionary;

        /// <summary>
        /// Data range including its header row, set by GetData; RowsCount, CheckRow and GetValue
        /// read it, so SetArgs must have succeeded first.
        /// </summary>
        private CalcRange data;

        /// <summary>
        /// 1-based column of the field argument, checked against the data width by GetField.
        /// </summary>
        private int fieldIndex;

        private int curRow;

        private int curCol;

        private int curSheet;

        /// <summary>
        /// Built by GetCriteria; CheckRow delegates to it.
        /// </summary>
        private DInfoCriteriaSet criteriaSet;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="calcEngine">Объект обеспечивающий расчет формул.</param>
        public DInfo(CalculationEngine calcEngine)
        {
            this.calcEngine = calcEngine;
            fieldDictionary = new System.Collections.Hashtable();
        }

        /// <summary>
        /// Устанавливает параметры расчета.
        /// </summary>
        /// <param name="synObj">Синтаксис вызова функции.</param>
        /// <param name="curSheet">Индекс текущей страницы.</param>
        /// <param name="curRow">Текущая строка.</param>
        /// <param name="curCol">Текущий столбец.</param>
        /// <returns>Код возврата.</returns>
        public CalcRetCode SetArgs(SyntaxItem synObj, int curSheet, int curRow, int curCol)
        {
            // Any other argument count gives xlsErrorNA before any state changes.
            if (synObj.Count != 3)
            {
                return CalcRetCode.xlsErrorNA;
            }
            this.curSheet = curSheet;
            this.curRow = curRow;
            this.curCol = curCol;
            // GetData runs first because GetField checks the data width and looks names up in
            // fieldDictionary, and GetCriteria maps criteria headers through the same dictionary.
            // The chain stops at the first error.
            CalcRetCode ret = GetData(synObj);
            if (ret != CalcRetCode.Ok)
            {
                return ret;
            }
            ret = GetField(synObj);
            if (ret != CalcRetCode.Ok)
            {
                return ret;
            }
            ret = GetCriteria(synObj);
            return ret;
        }

        private CalcRetCode GetField(SyntaxItem synObj)
        {
            CalcRetCode ret;
            // The field argument must be a single value: a number is used as a column number, and
            // text is looked up among the headers.
            ret = calcEngine.GetValueItem(curSheet, synObj[2], curRow, curCol, out object value, CalcValueType.xlSingleValue);
            if (ret != CalcRetCode.Ok)
            {
                return ret;
            }
            fieldIndex = 0;
            // Numbers are rounded by Convert.ToInt32 to the nearest integer, with halves going to
            // even, so 2.7 selects column 3 and 2.5 column 2. ValueIsNumber also accepts dates,
            // for which Convert.ToInt32 throws, so xlsErrorValue is returned.
            if (calcEngine.ValueIsNumber(value))
            {
                try
                {
                    fieldIndex = Convert.ToInt32(value);
                }
                catch
                {
                    return CalcRetCode.xlsErrorValue;
                }
            }
            else if (CalculationEngine.ValueIsString(value))
            {
                // An unknown header gives null from the Hashtable, and Convert.ToInt32(null)
                // returns 0, which the range check below rejects.
                value = fieldDictionary[value];
                try
                {
                    fieldIndex = Convert.ToInt32(value);
                }
                catch
                {
                    return CalcRetCode.xlsErrorValue;
                }
            }
            // Booleans and empty values leave fieldIndex at 0 and fail here too; with a 4-column
            // data range only 1 to 4 pass.
            if (fieldIndex < 1 || fieldIndex > data.ColumnsCount)
            {
                return CalcRetCode.xlsErrorValue;
            }
            return ret;
        }

        private CalcRetCode GetData(SyntaxItem synObj)
        {
            CalcRetCode ret;
            int i;
            string strValue;
            // The database argument must come back as a range on a single sheet.
            ret = calcEngine.GetValueItem(curSheet, synObj[1], curRow, curCol, out object value, CalcValueType.xlRangeValue);
            if (ret != CalcRetCode.Ok)
            {
                return ret;
            }
            data = value as CalcRange;
            if (data == null)
            {
                return CalcRetCode.xlsErrorValue;
            }
            if (data.SheetsCount > 1)
            {
                return CalcRetCode.xlsErrorValue;
            }
            // Headers are read from the last column back to the first, so when two headers share
            // the same text the leftmost column is written last and wins: headers "A", "B", "A"
            // map "A" to 1. Each header is converted to text first, so a numeric header 2020 is
            // stored as "2020". Empty headers and unreadable cells are skipped.
            for (i = data.ColumnsCount - 1; i >= 0; i--)
            {
                ret = data.GetValue(0, i, 0, out value);
                if (ret == CalcRetCode.Ok)
                {
                    ret = calcEngine.ConvertValue(ref value, CalcValueType.xlStringValue);
                }
                if (ret == CalcRetCode.Ok)
                {
                    strValue = value.ToString();
                    if (strValue != null && strValue != string.Empty)
                    {
                        fieldDictionary[strValue] = i + 1;
                    }
                }
            }
            return CalcRetCode.Ok;
        }

        private CalcRetCode GetCriteria(SyntaxItem synObj)
        {
            CalcRetCode ret;
            // The criteria argument must be a one-sheet range with a header row and at least one
            // condition row.
            ret = calcEngine.GetValueItem(curSheet, synObj[3], curRow, curCol, out object value, CalcValueType.xlRangeValue);
            if (ret != CalcRetCode.Ok)
            {
                return ret;
            }
            if (!(value is CalcRange temp))
            {
                return CalcRetCode.xlsErrorValue;
            }
            if (temp.SheetsCount > 1)
            {
                return CalcRetCode.xlsErrorValue;
            }
            if (temp.RowsCount < 2)
            {
                return CalcRetCode.xlsErrorValue;
            }
            criteriaSet = new DInfoCriteriaSet(calcEngine, fieldDictionary, temp);
            return ret;
        }

        /// <summary>
        /// Возвращает количество строк.
        /// </summary>
        public int RowsCount
        {
            get
            {
                // The header row is not counted, so a data range of 11 rows gives 10 records.
                return data.RowsCount - 1;
            }
        }

        /// <summary>
        /// Возвращает, удовлетворяет ли строка критерию.
        /// </summary>
        /// <param name="row">Индекс строки.</param>
        /// <returns>Истина, если строка удовлетворяет критерию.</returns>
        public bool CheckRow(int row)
        {
            // Record indexes are 0-based and skip the header, so record 0 is the second row of the
            // data range.
            return criteriaSet.CheckRow(data, row + 1);
        }

        /// <summary>
        /// Возвращает значение указанной ячейки.
        /// </summary>
        /// <param name="row">Индекс ячейки.</param>
        /// <param name="value">Значение.</param>
        /// <returns>Код возврата.</returns>
        public CalcRetCode GetValue(int row, out object value)
        {
            // fieldIndex is 1-based, so the field value sits in column fieldIndex - 1 of the
            // range.
            return data.GetValue(row + 1, fieldIndex - 1, 0, out value);
        }
    }

    /// <summary>
    /// Описывает критерий выборки таблице.
    /// </summary>
    internal class DInfoCriteria
    {
        private CalculationEngine calcEngine;
        private int fieldIndex;
        private XLSCompCond cond;
        /// <summary>
        /// Value tested against. After PrepareCriteria it is the operand without its operator
        /// prefix, held as a number when the text parses as one.
        /// </summary>
        private object value;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="calcEngine">Объект обеспечивающий расчет формул.</param>
        /// <param name="fieldIndex">Индекс исследуемого поля.</param>
        /// <param name="value">Значение для отбора.</param>
        public DInfoCriteria(CalculationEngine calcEngine, int fieldIndex, object value)
        {
            this.calcEngine = calcEngine;
            this.fieldIndex = fieldIndex;
            PrepareCriteria(value);
        }

        /// <summary>
        /// Возвращает индекс исследуемого поля.
        /// </summary>
        public int FieldIndex
        {
            get
            {
                return fieldIndex;
            }
        }

        /// <summary>
        /// Возвращает, удовлетворяет ли значение критерию.
        /// </summary>
        /// <param name="actualValue">Проверяемое значение.</param>
        /// <returns>Истина, если значение удовлетворяет критерию.</returns>
        public bool CheckValue(object actualValue)
        {
            // Every criterion, an equality one included, is checked against the value.
            bool ret = true;
            try
            {
                // CompareObjects collates an empty cell to the criterion's kind, so an empty cell
                // equals a criterion of 0. A comparison that throws, such as one involving a
                // range, makes the check false.
                int compareResult = calcEngine.CompareObjects(actualValue, value);
                switch (cond)
                {
                    case XLSCompCond.xlsCompEQ:
                        ret = compareResult == 0;
                        break;
                    case XLSCompCond.xlsCompNE:
                        ret = compareResult != 0;
                        break;
                    case XLSCompCond.xlsCompLT:
                        ret = compareResult < 0;
                        break;
                    case XLSCompCond.xlsCompGT:
                        ret = compareResult > 0;
                        break;
                    case XLSCompCond.xlsCompGE:
                        ret = compareResult >= 0;
                        break;
                    case XLSCompCond.xlsCompLE:
                        ret = compareResult <= 0;
                        break;
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        private CalcRetCode PrepareCriteria(object svalue)
        {
            // Non-text criteria stay an equality test against the value as given; only text is
            // parsed for a leading operator.
            cond = XLSCompCond.xlsCompEQ;
            value = svalue;
            string strValue = string.Empty;
            if (CalculationEngine.ValueIsString(svalue))
            {
                strValue = svalue as string;
                if (strValue.Length > 0)
                {
                    // Two-character operators are checked before their one-character forms: ">=5"
                    // gives GE with 5, "<>x" gives NE with "x", and "<3" gives LT with 3. Text
                    // without a recognised prefix, such as "abc", stays an equality test on the
                    // whole text.
                    switch (strValue[0])
                    {
                        case '=':
                            cond = XLSCompCond.xlsCompEQ;
                            strValue = strValue.Substring(1, strValue.Length - 1);
                            break;

                        case '>':
                            if (strValue.Length > 1 && strValue[1] == '=')
                            {
                                cond = XLSCompCond.xlsCompGE;
                                strValue = strValue.Substring(2, strValue.Length - 2);
                            }
                            else
                            {
                                cond = XLSCompCond.xlsCompGT;
                                strValue = strValue.Substring(1, strValue.Length - 1);
                            }
                            break;
                        case '<':
                            if (strValue.Length > 1 && strValue[1] == '=')
                            {
                                cond = XLSCompCond.xlsCompLE;
                                strValue = strValue.Substring(2, strValue.Length - 2);
                            }
                            else if (strValue.Length > 1 && strValue[1] == '>')
                            {
                                cond = XLSCompCond.xlsCompNE;
                                strValue = strValue.Substring(2, strValue.Length - 2);
                            }
                            else
                            {
                                cond = XLSCompCond.xlsCompLT;
                                strValue = strValue.Substring(1, strValue.Length - 1);
                            }
                            break;
                    }
                    // The remaining text becomes a number when it parses under the current
                    // culture, so ">=10" compares numerically with 10.0 and a criterion "5" also
                    // matches a numeric cell 5. Otherwise it is kept as text and compared without
                    // regard to case.
                    object temp = strValue;
                    CalcRetCode ret = calcEngine.ConvertValue(ref temp, CalcValueType.xlNumberValue);
                    value = ret == CalcRetCode.Ok ? temp : strValue;
                }
            }
            return CalcRetCode.Ok;
        }
    }

    /// <summary>
    /// Описывает строку критерия таблице.
    /// </summary>
    internal class DInfoCriteriaRow
    {
        private CalculationEngine calcEngine;
        private System.Collections.ArrayList criteria;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="calcEngine">Объект обеспечивающий расчет формул.</param>
        public DInfoCriteriaRow(CalculationEngine calcEngine)
        {
            this.calcEngine = calcEngine;
            this.criteria = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Добавляет критерий к строке.
        /// </summary>
        /// <param name="fieldIndex">Индекс исследуемого поля.</param>
        /// <param name="value">Значение для отбора.</param>
        public void AddCriteria(int fieldIndex, object value)
        {
            // A null value adds no criterion, so a blank criteria cell puts no condition on its
            // column.
            if (value == null)
            {
                return;
            }
            // A criterion is kept even when its fieldIndex is -1 because its header matched no
            // data header; DInfoCriteriaSet.CheckRow treats such a criterion as never satisfied.
            criteria.Add(new DInfoCriteria(calcEngine, fieldIndex, value));
        }

        /// <summary>
        /// Возвращает количество критериев.
        /// </summary>
        public int Count
        {
            get
            {
                return criteria.Count;
            }
        }

        /// <summary>
        /// Возвращает критерий по индексу.
        /// </summary>
        /// <param name="index">Индекс критерия.</param>
        /// <returns>Критерий.</returns>
        public DInfoCriteria this[int index]
        {
            get
            {
                return criteria[index] as DInfoCriteria;
            }
        }
    }

    /// <summary>
    /// Описывает критерий выборки.
    /// </summary>
    internal class DInfoCriteriaSet
    {
        private CalculationEngine calcEngine;
        /// <summary>
        /// One DInfoCriteriaRow for each criteria row that yields at least one condition.
        /// </summary>
        private System.Collections.ArrayList criteria;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="calcEngine">Объект обеспечивающий расчет формул.</param>
        /// <param name="fieldDictionary">Набор полей.</param>
        /// <param name="criteriaRange">Диапазон ячеек критерия.</param>
        public DInfoCriteriaSet(CalculationEngine calcEngine, System.Collections.Hashtable fieldDictionary, CalcRange criteriaRange)
        {
            this.calcEngine = calcEngine;
            criteria = new System.Collections.ArrayList();
            ParseCriteriaRange(criteriaRange, fieldDictionary);
        }

        /// <summary>
        /// Возвращает, удовлетворяет ли строка критерию.
        /// </summary>
        /// <param name="range">Диапазон.</param>
        /// <param name="row">Индекс строки.</param>
        /// <returns>Истина, если строка удовлетворяет критерию.</returns>
        public bool CheckRow(CalcRange range, int row)
        {
            bool ret;
            // With no condition rows every record matches, which is also the case when all
            // condition rows are blank.
            if (criteria.Count == 0)
            {
                return true;
            }
            ret = false;
            // Criteria rows are OR-ed and the criteria within a row are AND-ed. The inner loop
            // stops at the first failing criterion, and the outer loop stops at the first row that
            // fully matches. With rows {Age>30} and {City=X}, a record with Age 25 and City X
            // fails the first row and matches the second.
            for (int i = 0; i < criteria.Count; i++)
            {
                ret = true;
                DInfoCriteriaRow r = criteria[i] as DInfoCriteriaRow;
                for (int j = 0; j < r.Count; j++)
                {
                    DInfoCriteria c = r[j];
                    if (c.FieldIndex > 0)
                    {
                        // A cell that cannot be read is compared as empty.
                        if (range.GetValue(row, c.FieldIndex - 1, 0, out object val) != CalcRetCode.Ok)
                        {
                            val = null;
                        }
                        ret = c.CheckValue(val);
                    }
                    else
                    {
                        // A criterion whose header matched no data header makes the whole criteria
                        // row fail.
                        ret = false;
                    }
                    if (!ret)
                    {
                        break;
                    }
                }
                if (ret)
                {
                    break;
                }
            }
            return ret;
        }

        private void ParseCriteriaRange(CalcRange criteriaRange, System.Collections.Hashtable fieldDictionary)
        {
            CalcRetCode ret;
            string val;
            int j, i;
            object fieldValue;
            if (criteriaRange == null)
            {
                return;
            }
            if (criteriaRange.RowsCount < 2)
            {
                return;
            }
            // columnIndexes maps each criteria column to a 1-based data column, or to -1 when its
            // header is empty, unreadable or not in fieldDictionary.
            int m = criteriaRange.ColumnsCount;
            int[] columnIndexes = new int[m];
            DInfoCriteriaRow cr;
            for (i = 0; i < m; i++)
            {
                columnIndexes[i] = -1;
                ret = criteriaRange.GetValue(0, i, 0, out fieldValue);
                if (ret == CalcRetCode.Ok)
                {
                    ret = calcEngine.ConvertValue(ref fieldValue, CalcValueType.xlStringValue);
                }
                if (ret != CalcRetCode.Ok)
                {
                    val = null;
                }
                else
                {
                    val = fieldValue.ToString();
                }
                if (val != null && val != string.Empty && fieldDictionary.ContainsKey(val))
                {
                    // The stored values are the ints written by DInfo.GetData, so the unboxing
                    // cast holds.
                    columnIndexes[i] = (int)fieldDictionary[val];
                }
            }
            // Row 0 is the header. Each later row becomes one DInfoCriteriaRow, which is dropped
            // if it yields no criterion.
            for (j = 1; j < criteriaRange.RowsCount; j++)
            {
                cr = new DInfoCriteriaRow(calcEngine);
                for (i = 0; i < m; i++)
                {
                    ret = criteriaRange.GetValue(j, i, 0, out fieldValue);
                    // Unreadable and empty cells add nothing to the row.
                    if (ret == CalcRetCode.Ok && fieldValue != null)
                    {
                        cr.AddCriteria(columnIndexes[i], fieldValue);
                    }
                }
                if (cr.Count > 0)
                {
                    this.criteria.Add(cr);
                }
            }
        }
    }
}
