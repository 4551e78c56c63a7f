using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PrivovanSoft.Excel;

/// <summary>
/// Each instance evaluates one formula text. Nested Evaluate calls on the same instance share its
/// cursor, so the order in which handlers read arguments decides what they see, while references to
/// other formula cells create fresh instances through GetCellValue.
/// </summary>
sealed class FormulaEvaluator
{
    /// <summary>
    /// Formula text without its leading '='. It is set once in the constructor and becomes an empty
    /// string when the same text is already listed in EvaluatingFormulas.
    /// </summary>
    private string _source
    {
        get;
    }

    /// <summary>
    /// Worksheet that unqualified cell references and ranges are read from, and the sheet most
    /// range functions read their cells from even when the range carries a sheet index.
    /// </summary>
    private ExcelWorksheet _currentSheet;
    /// <summary>
    /// 1-based row and column of the cell being evaluated, as GetCellValue passes them; a defined
    /// name is evaluated with 0 and 0. ParseKeyWordsData and OperROW return them, and OperRAND uses
    /// their sum to vary its draw.
    /// </summary>
    private int _currRow;
    private int _currCol;

    /// <summary>
    /// Index of the next unread character in _source. GetNextToken leaves it on a separator or
    /// operator character without consuming it, and whoever acts on that token steps past it. As a
    /// result, once an argument has been read, _source[_position - 1] is the ',' or ')' that ended
    /// it, which is how every handler decides whether more arguments follow.
    /// </summary>
    private int _position;

    /// <summary>
    /// Formula texts whose evaluation is in progress, shared by all instances. The constructor
    /// checks and adds an entry, and EvaluateOnce removes it, so an entry lives only while its
    /// evaluation runs. It has no initializer in this class and must be assigned before the first
    /// construction, because the constructor calls Contains on it.
    /// </summary>
    internal static List<string> EvaluatingFormulas;

    /// <summary>
    /// Function names that Evaluate hands to ParseKeyWords. A token must equal an entry exactly, so
    /// matching is case-sensitive and a lower-case name is treated as an ordinary word.
    /// </summary>
    static List<string> _keywords = new List<string>()
    {
        StringTable.Z(401840526), StringTable.Z(401840535), StringTable.Z(401840546), StringTable.Z(401840555), StringTable.Z(401840561),
        StringTable.Z(401840706), StringTable.Z(401840712), StringTable.Z(401840731), StringTable.Z(401840740), StringTable.Z(401840758),
        StringTable.Z(401840764), StringTable.Z(401840648), StringTable.Z(401840660), StringTable.Z(401840678), StringTable.Z(401840690),
        StringTable.Z(401840703), StringTable.Z(401840844), StringTable.Z(401840856), StringTable.Z(401840868), StringTable.Z(401840882),
        StringTable.Z(401840889), StringTable.Z(401840772), StringTable.Z(401840786), StringTable.Z(401840792), StringTable.Z(401840810),
        StringTable.Z(401840822), StringTable.Z(401840966), StringTable.Z(401840978), StringTable.Z(401840984), StringTable.Z(401840996),
        StringTable.Z(401841011), StringTable.Z(401841022), StringTable.Z(401840901), StringTable.Z(401840913), StringTable.Z(401840925),
        StringTable.Z(401840939), StringTable.Z(401840950), StringTable.Z(401840957), StringTable.Z(401841103), StringTable.Z(401841113),
        StringTable.Z(401841127), StringTable.Z(401841132), StringTable.Z(401841141), StringTable.Z(401841024), StringTable.Z(401841039),
        StringTable.Z(401841050), StringTable.Z(401841056), StringTable.Z(401841068), StringTable.Z(401841083), StringTable.Z(401841230),
        StringTable.Z(401841236), StringTable.Z(401841256), StringTable.Z(401841279), StringTable.Z(401841161), StringTable.Z(401841183),
        StringTable.Z(401841196), StringTable.Z(401841208), StringTable.Z(401841348), StringTable.Z(401841363), StringTable.Z(401841375),
        StringTable.Z(401841381), StringTable.Z(401841392), StringTable.Z(401841406), StringTable.Z(401841288), StringTable.Z(401841306),
        StringTable.Z(401841316), StringTable.Z(401841328), StringTable.Z(401841341), StringTable.Z(401841485), StringTable.Z(401841496),
        StringTable.Z(401841508), StringTable.Z(401841523), StringTable.Z(401841534), StringTable.Z(401841418), StringTable.Z(401841424),
        StringTable.Z(401841451)
    };

    /// <summary>
    /// Shared by all instances and created by OperRAND on its first use, so every random value in a
    /// process comes from one sequence.
    /// </summary>
    private static Random _random = null;

    /// <summary>
    /// Prepares an evaluator positioned at the start of the formula; nothing is read until Evaluate
    /// runs. Only EvaluateOnce removes the EvaluatingFormulas entry added here, which is why every
    /// evaluator created in this class is run through it.
    /// </summary>
    public FormulaEvaluator(ExcelWorksheet sheet, string formula, int currRow, int currCol)
    {
        _currentSheet = sheet;
        // Dropping a leading '=' makes '=A1+1' and 'A1+1' tokenize identically, and it means a '='
        // left in the text is always a comparison.
        _source = formula.StartsWith("=") ? formula.Substring(1) : formula;
        // If this exact text is already being evaluated further up the call chain, the source
        // becomes empty, so Evaluate finds no tokens and returns string.Empty at once instead of
        // evaluating the same formula again without end.
        if (EvaluatingFormulas.Contains(_source))
            _source = string.Empty;
        else
            EvaluatingFormulas.Add(_source);
        _position = 0;
        _currRow = currRow;
        _currCol = currCol;
    }

    /// <summary>
    /// Reads tokens from the cursor and folds them into one value until a separator, an operator
    /// the sourceType says to stop at, or the end of the text. sourceType -1 never stops at
    /// operators, 0 stops at '=', '&gt;', '&lt;', '+' and '-', 1 additionally at '*' and '/', and 2
    /// at any operator. mode true makes a plain cell reference come back as {row, col} instead of
    /// its value, which range-taking handlers rely on. Each operand replaces the running value, and
    /// each operator combines it with the next operand.
    /// </summary>
    public object Evaluate(int sourceType, bool mode)
    {
        string token = GetNextToken();
        // Starts as an empty string rather than null: an empty formula returns string.Empty, and a
        // leading operator sees an empty left operand that CalculateOperation treats as 0, so '-5'
        // becomes 0 - 5 = -5.
        object currValue = string.Empty;

        while (token != null)
        {
            // A '[' after a range starts a bracketed lookup into that range; only an int array can
            // be indexed this way.
            if (token.Length == 1 && token[0] == '[')
            {
                // Consumes the '[' that GetNextToken left under the cursor, so ParseLinkArray
                // starts on the character after it.
                _position++;

                if (currValue is int[])
                {
                    currValue = ParseLinkArray((int[])currValue, mode);
                    // The loop goes on after a lookup, so an operator or another bracket can
                    // follow the bracketed part.
                    token = GetNextToken();
                    continue;
                }
                else
                {
                    // Any value other than a range before '[' abandons the whole formula: the
                    // cursor jumps to the end so no caller reads further, and the result is null.
                    _position = _source.Length;
                    return null;
                }
            }

            // A parenthesised group is evaluated with sourceType -1 so it runs up to its closing
            // ')', which the nested call consumes; its value then becomes the running value, so
            // '(1+2)' yields 3 here.
            if (token.Length == 1 && token[0] == '(')
            {
                _position++;
                currValue = Evaluate(-1, false);
                token = GetNextToken();
                continue;
            }
            else if (token.Length == 1 && this.IsSeparator(token[0]))
            {
                // Consuming the ')', ',' or ']' that ends this operand is what lets callers test
                // _source[_position - 1] to learn how the argument ended.
                _position++;
                break;
            }
            else if (token == string.Empty)
            {
                // An empty token ends the operand without consuming anything.
                break;
            }
            else if (token.StartsWith("#"))
            {
                // A '#' token is a sheet name that GetNextToken produced at '!'; the token after
                // it is the address on that sheet, such as B2 or A1:C3.
                int tmpRow, tmpCol;
                // Both branches that read from the looked-up sheet test it for null first; if
                // neither applies, the address token is skipped and the value becomes null.
                ExcelWorksheet linkedSheet = _currentSheet.jlx().jmh().Worksheets[token.Substring(1)];
                token = GetNextToken();

                // A single cell on another sheet is read at once, whatever mode is, so it never
                // comes back as a {row, col} pair.
                if (linkedSheet != null && TryParseCellAdress(token, out tmpRow, out tmpCol))
                {
                    currValue = GetCellValue(tmpRow, tmpCol, linkedSheet);
                    token = GetNextToken();
                }
                else if (linkedSheet != null && token.Contains(':'))
                {
                    // ParseDiapason returns four numbers; the sheet's index from jlx().u is
                    // appended as a fifth so later readers resolve the cells through
                    // _currentSheet.jlx()[index] rather than the current sheet.
                    currValue = this.ParseDiapason(token, linkedSheet);
                    if (currValue != null)
                        currValue = new int[] { ((int[])currValue)[0], ((int[])currValue)[1], ((int[])currValue)[2], ((int[])currValue)[3], linkedSheet.jlx().u(linkedSheet.Name) };
                    token = GetNextToken();
                }
                else
                {
                    token = GetNextToken();
                    currValue = null;
                }
            }
            else if (token.StartsWith("@"))
            {
                // '@' marks a double-quoted literal from GetNextToken with its quotes already
                // removed, so the text "abc" in the formula yields the string abc.
                currValue = token.Substring(1);
                token = GetNextToken();
            }
            else if (_keywords.Contains(token))
            {
                // Function call: the handler starts with the cursor on the '(' that followed the
                // name and is expected to leave it after the matching ')'.
                currValue = ParseKeyWords(token);
                token = GetNextToken();
            }
            else if (token.StartsWith(StringTable.Z(401671671)))
            {
                // A token whose first character equals a StringTable entry is a context word; the
                // rest goes to ParseKeyWordsData, which yields this cell's row or column or a row
                // marker for ParseLinkArray.
                currValue = ParseKeyWordsData(token.Substring(1));
                token = GetNextToken();
            }
            else if (token.StartsWith(":"))
            {
                // A ':' prefix comes from quoted text that GetNextToken cut short at a separator;
                // it is kept as a plain string.
                currValue = token.Substring(1);
                token = GetNextToken();
            }
            else if (token.Contains(':'))
            {
                // Unqualified range such as A1:B3 on the current sheet; the result has four
                // elements and no sheet index.
                currValue = ParseDiapason(token, null);
                token = GetNextToken();
            }
            else if (token.Length < 3 && this.IsLogicOperator(token[0]))
            {
                // An operator token of one or two characters ('<=', '>=', '<>'). When this call is
                // itself the right operand of an outer operator, sourceType decides whether this
                // operator belongs to the outer level: if so the cursor steps past it and the loop
                // ends, and the outer CalculateOperation steps it back so the outer loop reads the
                // operator again.
                if (sourceType >= 0)
                {
                    if (token[0] == '=' || token[0] == '>' || token[0] == '<' || token[0] == '+' || token[0] == '-')
                    {
                        _position++;
                        break;
                    }
                }

                // sourceType 1 also yields at '*' and '/', and sourceType 2 yields at every
                // operator, so the right operand of a level-2 operator is a single operand. With
                // sourceType -1 nothing yields, so the right operand runs to the next separator
                // and a chain of such operators groups from the right.
                if (sourceType == 1 && (token[0] == '*' || token[0] == '/') || sourceType == 2)
                {
                    _position++;
                    break;
                }

                // With no explicit right operand CalculateOperation reads it from the cursor, and
                // the result becomes the new running value.
                currValue = this.CalculateOperation(currValue, token, null);
                token = GetNextToken();
            }
            else if (TryParseCellAdress(token, out int rowTmp, out int colTmp) && rowTmp > 0)
            {
                // Only addresses that carry a row reach this branch; a column-only address such as
                // C parses with row 0 and falls through to the number and name lookups.
                if (!mode)
                {
                    // getting data from the worksheet
                    currValue = GetCellValue(rowTmp, colTmp, _currentSheet);
                    // A formula that is nothing but a reference to an empty cell evaluates to 0
                    // rather than null; inside a larger expression an empty cell stays null, which
                    // ISBLANK and the null checks of the handlers rely on.
                    if (currValue == null && token == _source)
                        currValue = 0; // concrete cell is empty
                }
                else
                {
                    //getting cell address as a data type
                    currValue = new int[] { rowTmp, colTmp };
                }
                token = GetNextToken();
            }
            else if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double currValDouble))
            {
                // Numbers are parsed with the invariant culture, so 1.5 means one and a half
                // whatever the thread culture, and they are stored as double.
                currValue = currValDouble;
                token = GetNextToken();
            }
            else
            {
                // Any other token is tried as a sheet-level name, then a workbook defined name,
                // then a pivot table name, and finally kept as its own text; each search stops at
                // the first match.
                bool isName = false;

                //try to find a named range in the worksheets
                foreach (ExcelWorksheet sheet in _currentSheet.jlx())
                {
                    // Named ranges are looked up through sheet.Z().Z() on each sheet in
                    // _currentSheet.jlx(), in that sequence's order.
                    if (sheet.Z().Z().Contains(token))
                    {
                        currValue = ParseNamedRange(token, sheet);
                        token = GetNextToken();
                        isName = true;
                        break;
                    }
                }

                // try to find a defined name (workbook level)
                if (!isName)
                {
                    // The enumerator is walked by hand and disposed in the finally block when it
                    // implements IDisposable, which matches what foreach would do.
                    IEnumerator names = _currentSheet.GetWorkbook().jlg().Z();
                    try
                    {
                        while (names.MoveNext())
                        {
                            DefinedNameEntry name = names.Current as DefinedNameEntry;
                            if (name.Z() == token)
                            {
                                // The defined name's formula is evaluated by a separate evaluator;
                                // a non-null result's text is passed to name.u before the loop
                                // stops.
                                currValue = ParseDefinedName(name);
                                if (currValue != null)
                                    name.u(currValue.ToString());
                                token = GetNextToken();
                                isName = true;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        IDisposable disposable = names as IDisposable;
                        if (disposable != null)
                            disposable.Dispose();
                    }
                }

                //try to find a Pivot Table name
                if (!isName)
                {
                    // Pivot table ranges are 0-based, so each bound gets +1, and the owning
                    // sheet's index is appended as a fifth element like other sheet-qualified
                    // ranges.
                    foreach (PivotTable pTable in _currentSheet.GetWorkbook().PivotTableCollection)
                    {
                        if (pTable.Name == token)
                        {
                            currValue = new int[] { pTable.Range.FirstRowIndex + 1, pTable.Range.FirstColumnIndex + 1,
                                pTable.Range.LastRowIndex + 1, pTable.Range.LastColumnIndex + 1, pTable.Parent.jlx().u(pTable.Parent.Name) };
                            token = GetNextToken();
                            isName = true;
                            break;
                        }
                    }

                    //find pivot name in the sheets
                    if (!isName)
                    {
                        foreach (ExcelWorksheet sheet in _currentSheet.jlx())
                        {
                            foreach (PivotTable table in sheet.I)
                            {
                                if (table.Name == token)
                                {
                                    currValue = new int[] { table.Range.FirstRowIndex + 1, table.Range.FirstColumnIndex + 1,
                                    table.Range.LastRowIndex + 1, table.Range.LastColumnIndex + 1, table.Parent.jlx().u(table.Parent.Name) };
                                    token = GetNextToken();
                                    isName = true;
                                    break;
                                }
                            }
                        }

                        if (!isName)
                        {
                            // An unknown word becomes a string value. Arguments such as NULL,
                            // which the lookup handlers compare against, arrive this way.
                            currValue = token;
                            token = GetNextToken();
                        }
                    }
                }
            }
        }
        // When operands follow each other without an operator, the last one read is what is
        // returned.
        return currValue;
    }

    /// <summary>
    /// Evaluates a defined name's formula text, obtained from name.u(), on the current sheet; any
    /// exception during construction or evaluation yields null.
    /// </summary>
    private object ParseDefinedName(DefinedNameEntry name)
    {
        try
        {
            // Row and column 0 are passed, so a context word inside a defined name yields 0.
            FormulaEvaluator tmpEvaluator = new FormulaEvaluator(_currentSheet, name.u(), 0, 0);
            return EvaluateOnce(tmpEvaluator);
        }
        catch { }

        return null;
    }

    /// <summary>
    /// Runs an evaluator from the start with sourceType -1 and mode false, then removes its text
    /// from EvaluatingFormulas even if Evaluate throws.
    /// </summary>
    private static object EvaluateOnce(FormulaEvaluator evaluator)
    {
        try
        {
            return evaluator.Evaluate(-1, false);
        }
        finally
        {
            // An evaluator whose source was emptied as a repeat added nothing to the list, so
            // nothing is removed for it, and the entry of the outer evaluation that owns the text
            // stays in place until that one finishes.
            if (evaluator._source != string.Empty)
                EvaluatingFormulas.Remove(evaluator._source);
        }
    }

    /// <summary>
    /// Resolves a sheet-level name to a value or a range; a null sheet means the current one.
    /// </summary>
    private object ParseNamedRange(string value, ExcelWorksheet sheet)
    {
        if (sheet == null)
            sheet = _currentSheet;

        // A name covering one cell returns that cell's value through GetCellValue, so it behaves
        // like a cell reference; a larger area becomes a five-element range with 1-based bounds
        // and the sheet's index, so it behaves like a sheet-qualified range.
        if (sheet.Z().Z(value).ivj().FirstColumnIndex == sheet.Z().Z(value).ivj().LastColumnIndex && sheet.Z().Z(value).ivj().FirstRowIndex == sheet.Z().Z(value).ivj().LastRowIndex)
            return GetCellValue(sheet.Z().Z(value).ivj().FirstRowIndex + 1, sheet.Z().Z(value).ivj().FirstColumnIndex + 1, sheet);
        else
            return new int[] { sheet.Z().Z(value).ivj().FirstRowIndex + 1, sheet.Z().Z(value).ivj().FirstColumnIndex + 1, sheet.Z().Z(value).ivj().LastRowIndex + 1, sheet.Z().Z(value).ivj().LastColumnIndex + 1, sheet.jlx().u(sheet.Name) };
    }

    /// <summary>
    /// Turns 'A1:B3' into {1, 1, 3, 2}. Row-only halves such as '2:5' take their columns from
    /// SheetMetrics.GetDrawingBounds, and letter-only halves that reach the last branch take their
    /// rows from it. None of the results carries a sheet index; callers that need one append it.
    /// </summary>
    private object ParseDiapason(string address, ExcelWorksheet sheet)
    {
        string[] pair = address.Split(new char[] { ':' });

        if (pair.Length == 2 && this.TryParseCellAdress(pair[0], out int firstRow, out int firstCol) && this.TryParseCellAdress(pair[1], out int lastRow, out int lastCol))
        {
            // Column-only halves such as 'A:C' parse with row 0, so the rows come from the sheet's
            // used range: a used range over 0-based rows 4 to 9 gives {5, 1, 10, 3}.
            if (firstRow == 0 && lastRow == 0)
            {
                // The given sheet is used when the range came with a sheet prefix, otherwise the
                // current one.
                CellRange tmpRange = (sheet ?? _currentSheet).GetUsedCellRange(false);
                return new int[] { tmpRange.FirstRowIndex + 1, firstCol, tmpRange.LastRowIndex + 1, lastCol };
            }
            else
                return new int[] { firstRow, firstCol, lastRow, lastCol };
        }
        else if (pair.Length == 2 && int.TryParse(pair[0], out int firstRowNum) && int.TryParse(pair[1], out int lastRowNum))
        {
            CellBounds rowBounds = SheetMetrics.GetDrawingBounds(sheet != null ? sheet : _currentSheet, 1000);
            return new int[] { firstRowNum, rowBounds.Z().Z() + 1, lastRowNum, rowBounds.u().Z() + 1 };
        }
        else
        {
            // Last resort: both halves must consist of upper-case letters only, otherwise the
            // result is null.
            CellBounds rangeBounds = SheetMetrics.GetDrawingBounds(sheet != null ? sheet : _currentSheet, 1000);
            if (TryParseColAdress(pair[0], out int firstColNum) && TryParseColAdress(pair[1], out int lastColNum))
                return new int[] { rangeBounds.Z().u() + 1, firstColNum, rangeBounds.u().u() + 1, lastColNum };
            else
                return null;
        }
    }

    /// <summary>
    /// Parses an A1-style address into 1-based numbers. Letters build the column in base 26 and
    /// digits then build the row, so 'AB12' gives column 1 * 26 + 2 = 28 and row 12. Letters must
    /// be upper case and must come before any digit. A column with no row, such as 'C', succeeds
    /// with row 0, which callers treat as a whole column; input with neither part fails.
    /// </summary>
    private bool TryParseCellAdress(string address, out int rowNum, out int colNum)
    {
        rowNum = 0;
        colNum = 0;

        char currChar;
        int i;
        bool isNumber = false;
        bool prevColSign = false;

        for (i = 0; i < address.Length; i++)
        {
            currChar = address[i];

            if (isNumber)
            {
                // Once digits have started only digits may follow; 48 to 57 are the codes of '0'
                // to '9', and subtracting 48 gives each digit's value.
                if (currChar < 48 || currChar > 57)
                    return false;
                rowNum = rowNum * 10 + currChar - 48;
            }
            else if (currChar == '$')
            {
                // A first '$' is ignored and a second one switches to row digits, so '$A$1', 'A$1'
                // and '$A1' all give row 1, column 1.
                if (prevColSign)
                    isNumber = true;
                else
                    prevColSign = true;
            }
            else if (currChar >= '0' && currChar <= '9')
            {
                // A digit before any letter means the text is not an address, as with the halves
                // of '2:5', which ParseDiapason then tries as row numbers.
                if (colNum == 0)
                    return false;

                isNumber = true;
                rowNum = rowNum * 10 + currChar - 48;
            }
            else if (currChar >= 'A' && currChar <= 'Z')
                colNum = colNum * 26 + currChar - 64;
            else
                return false;
        }
        if (rowNum == 0 && colNum == 0)
            return false;
        return true;
    }

    /// <summary>
    /// Characters that end a token and are returned as tokens of their own. Evaluate handles '('
    /// and '[' before its separator branch, so only ')', ',' and ']' end an operand there.
    /// </summary>
    private bool IsSeparator(char ch)
    {
        switch (ch)
        {
            case '(':
            case ')':
            case ',':
            case '[':
            case ']':
                {
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// Returns the next token and leaves the cursor on the first character not yet consumed.
    /// Separators and operators are returned without moving past them, so the caller must step over
    /// them; quoted text and sheet prefixes are consumed fully. A prefix encodes the kind: '@' for
    /// a double-quoted literal, '#' for a sheet name before '!', ':' for quoted text cut short at a
    /// separator. null is returned only at the end of the text with nothing collected.
    /// </summary>
    private string GetNextToken()
    {
        string result = string.Empty;
        while (true)
        {
            if (_position >= _source.Length)
            {
                if (result != string.Empty)
                    return result;
                return null;
            }

            //string handling
            if (_source[_position] == '"')
            {
                if (result != string.Empty)
                    return result; // to start handling the string from the next time

                // Steps past the opening quote; the literal then runs up to the next double quote,
                // which is consumed as well.
                _position++;
                result += "@";

                while (_source[_position] != '"')
                    result += _source[_position++].ToString();

                _position++; // to the next symbol after the '"'
                return result;
            }

            // A single-quoted part, used for sheet names that need quoting, such as a name
            // containing a space before '!'.
            if (_source[_position] == '\'')
            {
                if (result != string.Empty)
                    return result; // to start handling the string from the next time

                _position++;

                while (_source[_position] != '\'')
                {
                    result += _source[_position++].ToString();
                    // When the character following the one just copied is a separator, the text is
                    // returned at once with a ':' prefix and the cursor on that separator, so
                    // Evaluate treats it as a plain string.
                    if (IsSeparator(_source[_position]))
                        return ":" + result;
                }

                _position++;

                // A closing quote followed by '!' makes a sheet token; otherwise the quoted text
                // stays in result and scanning continues after the quote.
                if (_source[_position] == '!')
                {
                    _position++;
                    return "#" + result;
                }
            }

            // for sheets
            if (_source[_position] == '!')
            {
                // An unquoted sheet name ends at '!', which is consumed, so 'Data!B2' yields
                // '#Data' and then 'B2'.
                _position++;
                return "#" + result;
            }

            //skiping empty char
            if (_source[_position] == ' ')
            {
                // Spaces are dropped without ending the token, so text on both sides of a space
                // joins into one token.
                _position++;
                continue;
            }

            //simple math handling
            if (_source.Length <= _position)
                return result;
            // A separator or operator ends any text collected so far; if nothing was collected,
            // that character becomes the token.
            if (IsSeparator(_source[_position]) || IsLogicOperator(_source[_position]))
            {
                if (result != string.Empty)
                    return result;

                result = _source[_position].ToString();

                // '<=' and '>=' are joined into one token; the cursor moves onto the '=' so the
                // caller's single step past the token consumes both characters.
                if (_source.Length - 1 > _position && _source[_position + 1] == '=')
                    if (result == "<" || result == ">")
                    {
                        result += "=";
                        _position++;
                    }

                // '<>' is joined the same way.
                if (_source.Length - 1 > _position && _source[_position + 1] == '>' && result == "<")
                {
                    result += ">";
                    _position++;
                }

                return result;
            }
            else
            {
                // Any other character, including digits, letters, '$', ':' and '.', extends the
                // current token, so 'A1:B2' and '1.5' arrive whole.
                result += _source[_position].ToString();
                _position++;
            }
        }
    }

    /// <summary>
    /// Operator characters that end a token. Evaluate sends a token of at most two characters
    /// starting with one of these to CalculateOperation, and OperCOUNTIF uses the same test to tell
    /// an operator criterion from a plain one.
    /// </summary>
    private bool IsLogicOperator(char ch)
    {
        switch (ch)
        {
            case '&':
            case '*':
            case '+':
            case '-':
            case '/':
            case '<':
            case '=':
            case '>':
            case '^':
                {
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// Letters-only column parse in base 26, so 'C' gives 3 and 'AA' gives 27; any other character
    /// fails, and an empty string succeeds with 0.
    /// </summary>
    private bool TryParseColAdress(string address, out int colNum)
    {
        colNum = 0;

        char ch;
        for (int i = 0; i < address.Length; i++)
        {
            ch = address[i];
            if (ch < 'A' || ch > 'Z')
                return false;

            colNum = colNum * 26 + ch - 64;
        }
        return true;
    }

    /// <summary>
    /// Resolves a context word. Two StringTable entries give this cell's 1-based row and column as
    /// boxed ints, and FirstRow and LastRow pass through as markers that ParseLinkArray turns into
    /// the range's first or last row. Anything else gives null.
    /// </summary>
    private object ParseKeyWordsData(string value)
    {
        if (value == StringTable.Z(401841655))
            return _currRow;
        if (value == StringTable.Z(401841537))
            return _currCol;
        if (value == "FirstRow")
            return "FirstRow";
        if (value == "LastRow")
            return "LastRow";
        return null;
    }

    /// <summary>
    /// Applies a binary operator to value1 and value2. When value2 is null it is read from the
    /// formula with a stop level chosen from the operator. OperSUMIFS passes value2 directly and so
    /// reads nothing from the cursor. Comparisons return int 1 or 0, '+', '-', '*' and '/' return
    /// decimal, '^' returns double, and operands that do not parse as numbers make arithmetic
    /// return null.
    /// </summary>
    private object CalculateOperation(object value1, string operation, object value2)
    {
        decimal curDec1 = 0, curDec2 = 0;
        bool result;

        if (value2 == null)
        {
            // For a two-character operator the cursor sits on its second character, so one step
            // still clears the whole operator.
            _position++;
            value2 = this.Evaluate(operation == StringTable.Z(401841468) ? 2 : operation == StringTable.Z(401671543) || operation == StringTable.Z(401688052) ? 1 : operation == StringTable.Z(401677313) || operation == StringTable.Z(401671459) ? 0 : -1, false);

            // Evaluate stepped past whatever stopped it; stepping back lets the caller's loop read
            // that operator or separator again, so a right operand that ended at ',' still ends
            // the enclosing argument. At the end of the text there is nothing to reread.
            if (_position < _source.Length)
                _position--;
        }

        // string operations
        if (operation == "&")
        {
            // Concatenation needs both operands; a DateTime on the right is written as its OLE
            // Automation serial number rather than as date text.
            if (value1 != null && value2 != null)
            {
                if (value2 is DateTime)
                    value2 = ((DateTime)value2).ToOADate();

                return value1.ToString() + value2.ToString();
            }
            else
                return null;
        }

        // binary operations
        switch (operation)
        {
            case ">":
                {
                    // Null or empty operands compare as 0, so an empty cell on either side is
                    // treated as zero.
                    if (value1 == null || value1 == string.Empty)
                        value1 = 0;

                    if (value2 == null || value2 == string.Empty)
                        value2 = 0;

                    // A non-numeric left operand counts as greater than a numeric right one, so
                    // 'abc' > 5 gives 1; a numeric left operand against non-numeric text gives 0.
                    result = decimal.TryParse(value1.ToString(), out curDec1);
                    if (result)
                        result = decimal.TryParse(value2.ToString(), out curDec2);
                    else
                        return decimal.TryParse(value2.ToString(), out curDec2) ? 1 : 0;

                    if (result)
                    {
                        return curDec1 > curDec2 ? 1 : 0;
                    }
                    else
                        return 0;
                }
            case "<":
                {
                    if (value1 == null || value1 == string.Empty)
                        value1 = 0;

                    if (value2 == null || value2 == string.Empty)
                        value2 = 0;
                    // Mirror of '>': non-numeric text on the left is not less than a number and
                    // gives 0, while a number on the left is less than non-numeric text and gives
                    // 1.
                    result = decimal.TryParse(value1.ToString(), out curDec1);
                    if (result)
                        result = decimal.TryParse(value2.ToString(), out curDec2);
                    else
                        return decimal.TryParse(value2.ToString(), out curDec2) ? 0 : 1;

                    if (result)
                    {
                        return curDec1 < curDec2 ? 1 : 0;
                    }
                    else
                        return 1;
                }
            case "=":
                {
                    // Equality compares the text forms, so the double 5 equals the string 5. Null,
                    // empty or the text NULL on the left, and null or NULL on the right, count as
                    // 0.
                    if (value1 == null || value1 == string.Empty || value1 == "NULL")
                        value1 = 0;

                    if (value2 == null || value2 == "NULL")
                        value2 = 0;

                    // Against the text true or false both sides are lower-cased, so a bare word
                    // TRUE equals the literal "true".
                    if (value2 is string)
                    {
                        if (((string)value2).ToLowerInvariant() == "true" || ((string)value2).ToLowerInvariant() == "false")
                        {
                            value1 = value1.ToString().ToLowerInvariant();
                            value2 = value2.ToString().ToLowerInvariant();
                        }
                    }
                    return value1.ToString().Equals(value2.ToString()) ? 1 : 0;
                }
            case "+":
                {
                    if (value1 == null || value1 == string.Empty)
                        value1 = 0;

                    if (value2 == null || value2 == string.Empty)
                        value2 = 0;

                    // Arithmetic is done in decimal after both operands are parsed from their
                    // text, so 0.1 + 0.2 gives exactly 0.3; either operand failing to parse gives
                    // null.
                    result = decimal.TryParse(value1.ToString(), out curDec1) && decimal.TryParse(value2.ToString(), out curDec2);
                    if (result)
                    {
                        return curDec1 + curDec2;
                    }
                    else
                        return null;
                }
            case "-":
                {
                    if (value1 == null || value1 == string.Empty)
                        value1 = 0;

                    if (value2 == null || value2 == string.Empty)
                        value2 = 0;

                    result = decimal.TryParse(value1.ToString(), out curDec1) && decimal.TryParse(value2.ToString(), out curDec2);
                    if (result)
                    {
                        return curDec1 - curDec2;
                    }
                    else
                        return null;
                }
            case "*":
                {
                    if (value1 == null || value1 == string.Empty)
                        value1 = 0;

                    if (value2 == null || value2 == string.Empty)
                        value2 = 0;

                    result = decimal.TryParse(value1.ToString(), out curDec1) && decimal.TryParse(value2.ToString(), out curDec2);
                    if (result)
                    {
                        return curDec1 * curDec2;
                    }
                    else
                        return null;
                }
            case "/":
                {
                    if (value1 == null || value1 == string.Empty)
                        value1 = 0;

                    if (value2 == null || value2 == string.Empty)
                        value2 = 0;

                    // A zero divisor makes decimal division throw DivideByZeroException, which is
                    // not caught in this method and propagates to the caller.
                    result = decimal.TryParse(value1.ToString(), out curDec1) && decimal.TryParse(value2.ToString(), out curDec2);
                    if (result)
                    {
                        return curDec1 / curDec2;
                    }
                    else
                        return null;
                }
            case "^":
                {
                    if (value1 == null || value1 == string.Empty)
                        value1 = 0;

                    if (value2 == null || value2 == string.Empty)
                        value2 = 0;

                    // Power converts both decimals to double for Math.Pow, so 2 ^ 0.5 gives about
                    // 1.41421 as a double.
                    result = decimal.TryParse(value1.ToString(), out curDec1) && decimal.TryParse(value2.ToString(), out curDec2);
                    if (result)
                    {
                        return Math.Pow((double)curDec1, (double)curDec2);
                    }
                    else
                        return null;
                }
            default:
                break;
        }

        // The remaining operators are compared against StringTable entries. This one returns 1
        // when the left number is greater than or equal to the right, and ranks text on the left
        // above a number as '>' does.
        if (operation == StringTable.Z(401841604))
        {
            if (value1 == null || value1 == string.Empty)
                value1 = 0;

            if (value2 == null || value2 == string.Empty)
                value2 = 0;

            result = decimal.TryParse(value1.ToString(), out curDec1);
            if (result)
                result = decimal.TryParse(value2.ToString(), out curDec2);
            else
                return decimal.TryParse(value2.ToString(), out curDec2) ? 1 : 0;

            if (result)
                return curDec1 >= curDec2 ? 1 : 0;
            else
                return 0;
        }

        // This one returns 1 when the left number is less than or equal to the right, with the
        // same text rules as '<'.
        if (operation == StringTable.Z(401841613))
        {
            if (value1 == null || value1 == string.Empty)
                value1 = 0;

            if (value2 == null || value2 == string.Empty)
                value2 = 0;

            result = decimal.TryParse(value1.ToString(), out curDec1);
            if (result)
                result = decimal.TryParse(value2.ToString(), out curDec2);
            else
                return decimal.TryParse(value2.ToString(), out curDec2) ? 0 : 1;

            if (result)
                return curDec1 <= curDec2 ? 1 : 0;
            else
                return 1;
        }

        // This one is the inverse of '=': text forms are compared with the same true/false
        // lower-casing, and equal values give 0 while different ones give 1.
        if (operation == StringTable.Z(401841626))
        {
            if (value1 == null || value1 == string.Empty)
                value1 = 0;

            if (value2 == null || value2 == string.Empty)
                value2 = 0;

            if (value2 is string)
            {
                if (((string)value2).ToLowerInvariant() == "true" || ((string)value2).ToLowerInvariant() == "false")
                {
                    value1 = value1.ToString().ToLowerInvariant();
                    value2 = value2.ToString().ToLowerInvariant();
                }
            }
            return value1.ToString().Equals(value2.ToString()) ? 0 : 1;
        }

        // Operators not matched above give null.
        return null;
    }

    /// <summary>
    /// Reads a cell by 1-based row and column. When jkv() on the cell is non-null, its text is
    /// evaluated as a formula by a new evaluator positioned at that cell. A null result leaves the
    /// cell's existing Value; an exception from the nested evaluation is swallowed and the existing
    /// Value is kept. RichText values are returned as their string form.
    /// </summary>
    internal static object GetCellValue(int row, int col, ExcelWorksheet sheet)
    {
        object value = null;

        if (sheet.Cells[row - 1, col - 1].jkv() != null)
        {
            value = sheet.Cells[row - 1, col - 1].Value;
            try
            {
                FormulaEvaluator evaluator = new FormulaEvaluator(sheet, sheet.Cells[row - 1, col - 1].jkv().GetText(), row, col);
                value = EvaluateOnce(evaluator);
                if (value != null)
                {
                    // The cell is changed in the sheet itself: its Formula is cleared and the
                    // computed value stored as its Value.
                    sheet.Cells[row - 1, col - 1].Formula = null;
                    sheet.Cells[row - 1, col - 1].Value = value;
                }
                else
                {
                    sheet.Cells[row - 1, col - 1].Formula = null;
                    value = sheet.Cells[row - 1, col - 1].Value;
                }
            }
            catch { }
        }

        if (sheet.Cells[row - 1, col - 1].Value is RichText)
            return (sheet.Cells[row - 1, col - 1].Value as RichText).ToString();

        value = sheet.Cells[row - 1, col - 1].Value;
        return value;
    }

    /// <summary>
    /// Maps a keyword token to its handler by comparing it with StringTable entries; each handler
    /// starts with the cursor on the '(' after the name. An unmatched token gives null without
    /// moving the cursor.
    /// </summary>
    private object ParseKeyWords(string operation)
    {
        if (operation == StringTable.Z(401840526))
            return this.OperIF();

        if (operation == StringTable.Z(401840957))
            return this.OperIFERROR();

        if (operation == StringTable.Z(401841103))
            return this.OperISBLANK();

        if (operation == StringTable.Z(401840535))
            return this.OperRAND();

        if (operation == StringTable.Z(401840546))
            return this.OperOR();

        if (operation == StringTable.Z(401840555))
            return this.OperNOT();

        if (operation == StringTable.Z(401840561))
            return this.OperISTEXT();

        if (operation == StringTable.Z(401840712))
            return this.OperISNUMBER();

        if (operation == StringTable.Z(401840706))
            return this.OperAND();

        if (operation == StringTable.Z(401840731))
            return this.OperSEARCH();

        if (operation == StringTable.Z(401840740))
            return this.OperCOUNTIF();

        if (operation == StringTable.Z(401840690))
            return this.OperCOUNTA();

        if (operation == StringTable.Z(401840703))
            return this.OperCOUNTBLANK();

        if (operation == StringTable.Z(401840844))
            return this.OperCOUNT();

        if (operation == StringTable.Z(401840758))
            return this.OperSUM();

        if (operation == StringTable.Z(401840764))
            return this.OperSUMIF();

        if (operation == StringTable.Z(401841451))
            return this.OperSUMIFS();

        if (operation == StringTable.Z(401840648))
            return this.OperSUMSQ();

        if (operation == StringTable.Z(401840660))
            return this.OperROUNDUP();

        if (operation == StringTable.Z(401840678))
            return this.OperROUND();

        if (operation == StringTable.Z(401840856))
            return this.OperINDEX();

        if (operation == StringTable.Z(401840868))
            return this.OperMID();

        if (operation == StringTable.Z(401840882))
            return this.OperCELL();

        if (operation == StringTable.Z(401840889))
            return this.OperFIND();

        if (operation == StringTable.Z(401840772))
            return this.OperMAX();

        if (operation == StringTable.Z(401840786))
            return this.OperMIN();

        if (operation == StringTable.Z(401840792))
            return this.OperAVERAGE();

        if (operation == StringTable.Z(401841236))
            return this.OperSTDEV();

        if (operation == StringTable.Z(401840810))
            return this.OperSLOPE();

        if (operation == StringTable.Z(401840822))
            return this.OperINTERCEPT();

        if (operation == StringTable.Z(401840966))
            return this.OperSTEYX();

        if (operation == StringTable.Z(401840978))
            return this.OperRSQ();

        if (operation == StringTable.Z(401840984))
            return this.OperReservedA();

        if (operation == StringTable.Z(401840996))
            return this.OperReservedB();

        if (operation == StringTable.Z(401841011))
            return this.OperTRIM();

        if (operation == StringTable.Z(401841022))
            return this.OperLEFT();

        if (operation == StringTable.Z(401840901))
            return this.OperRIGHT();

        if (operation == StringTable.Z(401840913))
            return this.OperVALUE();

        if (operation == StringTable.Z(401840925))
            return this.OperLEN();

        if (operation == StringTable.Z(401840939))
            return this.OperTYPE();

        if (operation == StringTable.Z(401840950))
            return this.OperTEXT();

        if (operation == StringTable.Z(401841113))
            return this.OperPMT();

        if (operation == StringTable.Z(401841127))
            return this.OperPV();

        if (operation == StringTable.Z(401841132))
            return this.OperFV();

        if (operation == StringTable.Z(401841141))
            return this.OperIPMT();

        if (operation == StringTable.Z(401841024))
            return this.OperPPMT();

        if (operation == StringTable.Z(401841039))
            return this.OperROWS();

        if (operation == StringTable.Z(401841050))
            return this.OperROW();

        if (operation == StringTable.Z(401841056))
            return this.OperEDATE();

        if (operation == StringTable.Z(401841068))
            return this.OperDATE();

        if (operation == StringTable.Z(401841083))
            return this.OperPassThrough();

        if (operation == StringTable.Z(401841230))
            return this.OperEXP();

        // Two different StringTable entries both lead to OperCONCATENATE.
        if (operation == StringTable.Z(401841161) || operation == StringTable.Z(401841256))
            return this.OperCONCATENATE();

        if (operation == StringTable.Z(401841196))
            return this.OperUPPER();

        if (operation == StringTable.Z(401841534))
            return this.OperLOWER();

        if (operation == StringTable.Z(401841279))
            return this.OperVLOOKUP();

        if (operation == StringTable.Z(401841183))
            return this.OperSUBSTITUTE();

        if (operation == StringTable.Z(401841208))
            return this.OperTODAY();

        if (operation == StringTable.Z(401841392))
            return this.OperNOW();

        if (operation == StringTable.Z(401841348))
            return this.OperYEAR();

        if (operation == StringTable.Z(401841363))
            return this.OperMONTH();

        if (operation == StringTable.Z(401841288))
            return this.OperEOMONTH();

        if (operation == StringTable.Z(401841375))
            return this.OperDAY();

        if (operation == StringTable.Z(401841381))
            return this.OperHOUR();

        if (operation == StringTable.Z(401841406))
            return this.OperDATEDIF();

        if (operation == StringTable.Z(401841306))
            return this.OperHLOOKUP();

        if (operation == StringTable.Z(401841316))
            return this.OperMATCH();

        if (operation == StringTable.Z(401841328))
            return this.OperOFFSET();

        if (operation == StringTable.Z(401841341))
            return this.OperReservedC();

        if (operation == StringTable.Z(401841485))
            return this.OperSQRT();

        if (operation == StringTable.Z(401841496))
            return this.OperPOWER();

        if (operation == StringTable.Z(401841418))
            return this.OperABS();

        if (operation == StringTable.Z(401841523))
            return this.OperRANK();

        if (operation == StringTable.Z(401841508))
            return this.OperREPT();

        if (operation == StringTable.Z(401841424))
            return this.OperReservedD();

        return null;
    }

    //resolves a structured reference or a lookup inside the referenced range
    private object ParseLinkArray(int[] numericLinkArray, bool mode)
    {
        // Called with the cursor just past a '[' that followed a range. '[]' drops the range's
        // first row, '[x]' picks row x, and '[[x],[y]]' picks the cell at row x and column y,
        // where y is a column number, a value whose second element gives the column, or text
        // matched against the range's first row.
        bool isFunction = false;

        // '[]' returns the same range with its first row moved down by one, so {2,1,10,4,s}
        // becomes {3,1,10,4,s}; this path reads index 4, so it expects a range that carries a
        // sheet index.
        if (_source[_position] == ']')
        {
            _position++;
            return new int[] { numericLinkArray[0] + 1, numericLinkArray[1], numericLinkArray[2], numericLinkArray[3], numericLinkArray[4] };
        }

        // A second '[' marks the two-part form.
        if (_source[_position] == '[')
        {
            isFunction = true;
            _position++;
        }

        // The first index is read up to the ']' that closes it, which the nested Evaluate
        // consumes.
        object tmp1 = Evaluate(-1, false);

        object tmp2 = null;

        if (isFunction)
        {
            // The two-part form must continue with ',' and '[' directly, with no space between;
            // any other character gives null.
            if (_source[_position] != ',')
                return null;

            _position++;

            if (_source[_position] != '[')
                return null;

            _position++;
            // The column part is read the same way, up to its own ']'.
            tmp2 = Evaluate(-1, false);
        }

        _position++;

        if (tmp1 == null)
            return null;

        // The row markers from ParseKeyWordsData become the range's first or last row number.
        if (tmp1.ToString() == "FirstRow")
            tmp1 = numericLinkArray[0];

        if (tmp1.ToString() == "LastRow")
            tmp1 = numericLinkArray[2];

        // The row must be a boxed int within the range's rows; ParseKeyWordsData and the markers
        // supply ints, while a numeric literal is a double and leads to null.
        if (tmp1 is int && (int)tmp1 >= numericLinkArray[0] && (int)tmp1 <= numericLinkArray[2])
        {
            if (isFunction == false)
            {
                // One-part form: a one-row slice of the range with its columns and any sheet index
                // kept, so row 5 of {2,1,10,4,s} gives {5,1,5,4,s}.
                if (numericLinkArray.Length == 5)
                    return new int[] { (int)tmp1, numericLinkArray[1], (int)tmp1, numericLinkArray[3], numericLinkArray[4] };
                else
                    return new int[] { (int)tmp1, numericLinkArray[1], (int)tmp1, numericLinkArray[3] };
            }

            if (tmp2 == null)
                return null;

            if (tmp2 is int)
            {
                if ((int)tmp2 >= numericLinkArray[1] && (int)tmp2 <= numericLinkArray[3])
                {
                    // In mode true the cell comes back as {row, col} for callers that need a
                    // reference instead of a value.
                    if (mode)
                        return new int[] { (int)tmp1, (int)tmp2 };
                    // A fifth element selects the sheet through _currentSheet.jlx(); without one
                    // the current sheet is read.
                    return GetCellValue((int)tmp1, (int)tmp2, numericLinkArray.Length == 5 ? _currentSheet.jlx()[numericLinkArray[4]] : _currentSheet);
                }
            }
            else if (tmp2 is int[])
            {
                if (((int[])tmp2)[1] >= numericLinkArray[1] && ((int[])tmp2)[1] <= numericLinkArray[3])
                {
                    if (mode)
                        return new int[] { (int)tmp1, ((int[])tmp2)[1] };
                    return GetCellValue((int)tmp1, ((int[])tmp2)[1], numericLinkArray.Length == 5 ? _currentSheet.jlx()[numericLinkArray[4]] : _currentSheet);
                }
            }
            else
            {
                object curValue;
                // Column by header text: '$' is removed from the target and from each cell of the
                // range's first row, and a cell also matches once its apostrophes are removed. The
                // first matching column is used.
                string targetValue = tmp2.ToString().Replace("$", String.Empty);
                ExcelWorksheet source = numericLinkArray.Length == 5 ? _currentSheet.jlx()[numericLinkArray[4]] : _currentSheet;

                for (int j = numericLinkArray[1]; j <= numericLinkArray[3]; j++)
                {
                    curValue = GetCellValue(numericLinkArray[0], j, source);
                    if (curValue != null)
                    {
                        if (curValue.ToString().Replace("$", string.Empty) == targetValue || curValue.ToString().Replace("$", string.Empty).Replace("'", string.Empty) == targetValue)
                        {
                            if (mode)
                                return new int[] { (int)tmp1, j };
                            else
                                return GetCellValue((int)tmp1, j, numericLinkArray.Length == 5 ? _currentSheet.jlx()[numericLinkArray[4]] : _currentSheet);
                        }
                    }
                }

                // No header cell matched, so the lookup gives null.
                return null;
            }
        }

        return null;
    }

    #region Function

    private object OperReservedC()
    {
        return null;
    }

    private object OperOFFSET()
    {
        //OFFSET(reference,rows,cols,[height],[width])

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] reference;
        // Shifts a base reference by rows and columns. The base is read with mode true, so a
        // single cell arrives as {row, col}. With base B2 = {2,2}, rows 1, cols 2, height 3 and
        // width 2 the result is the range {3, 4, 3 + 3 - 1, 4 + 2 - 1} = {3, 4, 5, 5}.
        object baseRef = this.Evaluate(0, true);
        // A ',' must end each required argument; otherwise the call is treated as malformed and
        // null is returned, a pattern every handler below follows.
        if (_source[_position - 1] != ',')
            return null;

        object width, height;
        object rows = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object cols = this.Evaluate(-1, false);
        width = 1;
        height = 1;
        // Height and width are read only while the previous argument ended with ','; a ')' leaves
        // them at their default of 1.
        if (_source[_position - 1] == ',')
            height = this.Evaluate(-1, false);
        if (_source[_position - 1] == ',')
            width = this.Evaluate(-1, false);

        int rowOffset, colOffset;
        if (rows != null && cols != null && int.TryParse(rows.ToString(), out rowOffset) && int.TryParse(cols.ToString(), out colOffset) && baseRef != null && baseRef is int[])
        {
            reference = (int[])baseRef;
            // When height and width both render as the same StringTable entry, the single shifted
            // cell's value is returned, or 0 when that cell is empty; other sizes give a
            // four-element range on the current sheet.
            if (width.ToString() == StringTable.Z(401841589) && height.ToString() == StringTable.Z(401841589))
                return GetCellValue(reference[0] + rowOffset, reference[1] + colOffset, _currentSheet) ?? (object)0;

            return new int[] { reference[0] + rowOffset, reference[1] + colOffset, reference[0] + rowOffset + int.Parse(height.ToString()) - 1, reference[1] + colOffset + int.Parse(width.ToString()) - 1 };
        }

        return null;
    }

    private object OperMATCH()
    {
        //MATCH(lookup_value,lookup_array,match_type)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] range;
        int i, j;
        object lookupRange, matchType;
        // Scans the lookup range row by row for a cell whose text equals the lookup value's text
        // and returns its 1-based position in that row-major order: in {2,1,4,3}, three columns
        // wide, a hit at row 3, column 2 gives (3 - 2) * 3 + (2 - 1 + 1) = 5. All three arguments
        // are required, and the match type must render as NULL or a StringTable entry for a hit to
        // count.
        object lookupValue = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        lookupRange = this.Evaluate(0, true);
        if (_source[_position - 1] != ',')
            return null;

        matchType = this.Evaluate(-1, false);
        if (matchType != null && lookupValue != null && lookupRange != null && lookupRange is int[])
        {
            object curr;
            string target = lookupValue.ToString();
            range = (int[])lookupRange;
            for (i = range[0]; i <= range[2]; i++)
            {
                for (j = range[1]; j <= range[3]; j++)
                {
                    curr = GetCellValue(i, j, range.Length == 5 ? _currentSheet.jlx()[range[4]] : _currentSheet);
                    if (curr != null && curr.ToString() == target)
                    {
                        if (matchType.ToString() == "NULL" || matchType.ToString() == StringTable.Z(401683257))
                            return (i - range[0]) * (range[3] - range[1] + 1) + (j - range[1] + 1);
                    }
                }
            }
        }

        return null;
    }

    private object OperHLOOKUP()
    {
        //HLOOKUP(lookup_value,table_array,row_index_num,range_lookup)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] reference;
        int i, j;
        object table;
        // Searches every cell of the table for the lookup text and, on the first hit, returns the
        // cell in the same column at row first + row_index - 1: in table {1,1,3,4} a hit in column
        // 3 with row_index 2 reads row 2, column 3. All four arguments are required, and the last
        // must render as NULL for a hit to count.
        object lookupValue = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        table = this.Evaluate(0, true);
        if (_source[_position - 1] != ',')
            return null;

        object rowNumber = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object rangeLookup = this.Evaluate(-1, false);
        object curr;
        string target;
        int rowIndex;
        if (rangeLookup != null && lookupValue != null && table != null && rowNumber != null && table is int[] && int.TryParse(rowNumber.ToString(), out rowIndex))
        {
            target = lookupValue.ToString();
            reference = (int[])table;
            for (i = reference[0]; i <= reference[2]; i++)
            {
                for (j = reference[1]; j <= reference[3]; j++)
                {
                    curr = GetCellValue(i, j, reference.Length == 5 ? _currentSheet.jlx()[reference[4]] : _currentSheet);
                    if (curr != null && curr.ToString() == target && rangeLookup.ToString() == "NULL")
                        return GetCellValue(reference[0] + rowIndex - 1, j, reference.Length == 5 ? _currentSheet.jlx()[reference[4]] : _currentSheet);
                }
            }
        }

        return null;
    }

    private object OperVLOOKUP()
    {
        //VLOOKUP(lookup_value,table_array,col_index_num,range_lookup) 

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] reference;
        int i, j;
        object rangeLookup;
        object table;
        // Searches the table's first column from top to bottom for the lookup text and returns the
        // cell in the same row at column first + col_index - 1: in table {2,2,9,5} a hit at row 4
        // with col_index 3 reads row 4, column 4. A ',' must follow the column number, so the
        // fourth argument has to be present.
        object lookupValue = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        table = this.Evaluate(0, true);
        if (_source[_position - 1] != ',')
            return null;

        object columnNumber = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        rangeLookup = this.Evaluate(-1, false);
        object curr;
        string target;
        int columnIndex;
        if (rangeLookup != null && lookupValue != null && table != null && columnNumber != null && table is int[] && int.TryParse(columnNumber.ToString(), out columnIndex))
        {
            // An empty fourth argument is treated as NULL, and only NULL lets a hit count.
            if (rangeLookup.ToString() == string.Empty)
                rangeLookup = "NULL";

            target = lookupValue.ToString();
            reference = (int[])table;
            for (i = reference[0]; i <= reference[2]; i++)
            {
                // This loop visits only the table's first column.
                for (j = reference[1]; j <= reference[1]; j++)
                {
                    curr = GetCellValue(i, j, reference.Length == 5 ? _currentSheet.jlx()[reference[4]] : _currentSheet);
                    if (curr != null && curr.ToString() == target && rangeLookup.ToString() == "NULL")
                        return GetCellValue(i, reference[1] + columnIndex - 1, reference.Length == 5 ? _currentSheet.jlx()[reference[4]] : _currentSheet);
                }
            }
        }

        return null;
    }

    private object OperSUBSTITUTE()
    {
        //SUBSTITUTE(text,old_text,new_text,[instance_num])

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Replaces every occurrence of old_text through string.Replace, which matches
        // case-sensitively.
        object text = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object oldText = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object newText = this.Evaluate(-1, false);
        // An optional fourth argument is read so that the cursor passes the whole call.
        if (_source[_position - 1] != ')')
            this.Evaluate(-1, false);

        if (text != null && oldText != null && newText != null)
            return text.ToString().Replace(oldText.ToString(), newText.ToString());

        return null;
    }

    private object OperNOW()
    {
        // Requires '()' with nothing between, not even a space, and returns the local time as an
        // OLE Automation serial, whole days plus a fractional time part.
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        if (_source[_position] == ')')
            _position++;
        else
            return null;

        return DateTime.Now.ToOADate();
    }

    private object OperTODAY()
    {
        // Like OperNOW but for midnight of the local date, so the serial has no fractional part.
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        if (_source[_position] == ')')
            _position++;
        else
            return null;

        return DateTime.Today.ToOADate();
    }

    private object OperEOMONTH()
    {
        //EOMONTH(start_date,months)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // The start date may be a DateTime, a double serial, or a decimal, which is reparsed from
        // its text as a double.
        object value = Evaluate(-1, false);
        if (value is decimal)
            value = Double.Parse(value.ToString());
        if (value is double)
            value = DateTime.FromOADate((double)value);

        if (_source[_position - 1] != ',')
            return null;

        double months;
        // Gives the serial of the last day of the month reached by adding the months. With d the
        // shifted date, the code forms first-of-next-month plus (d.Day - 1) days, adds and then
        // removes d's own serial, and subtracts d.Day, which leaves one day before the first of
        // the following month. Fractional months are truncated toward zero by the int cast.
        if (double.TryParse(Evaluate(-1, false).ToString(), out months))
        {
            DateTime curDate = (DateTime)value;
            value = curDate.AddMonths((int)months);

            curDate = (DateTime)value;
            double dateInOADate = curDate.ToOADate();
            curDate = (DateTime)value;
            curDate = new DateTime(curDate.Year, curDate.Month, 1).AddMonths(1).AddDays(curDate.Day - 1);

            double nextMonthInOADate = dateInOADate + curDate.ToOADate();
            curDate = (DateTime)value;
            double res = nextMonthInOADate - curDate.ToOADate();
            curDate = (DateTime)value;
            return res - curDate.Day;
        }
        else
            return null;
    }

    private object OperMONTH()
    {
        //MONTH(serial_number)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Accepts a DateTime, a double serial, or a decimal that is reparsed as a double; any
        // other value, including an int or a numeric string, gives null.
        object value = this.Evaluate(-1, false);
        if (value is decimal)
            value = Double.Parse(value.ToString());
        if (value is DateTime)
            return ((DateTime)value).Month;
        if (value is double)
            return DateTime.FromOADate((double)value).Month;

        return null;
    }

    private object OperDATEDIF()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Both dates accept the same DateTime, double or decimal forms as OperMONTH, and the third
        // argument must be a string.
        object firstDate = this.Evaluate(-1, false);
        if (firstDate is decimal)
            firstDate = Double.Parse(firstDate.ToString());
        if (firstDate is double)
            firstDate = DateTime.FromOADate((double)firstDate);

        if (_source[_position - 1] != ',')
            return null;

        object secondDate = this.Evaluate(-1, false);
        if (secondDate is decimal)
            secondDate = Double.Parse(secondDate.ToString());
        if (secondDate is double)
            secondDate = DateTime.FromOADate((double)secondDate);

        if (_source[_position - 1] != ',')
            return null;

        object unit = this.Evaluate(-1, false);
        if (unit != null)
        {
            string unitText = unit as string;
            if (unitText != null)
            {
                // The three units are StringTable entries. The first gives whole days between the
                // dates, the second divides those days by 30 and the third by 365 with integer
                // truncation, so 400 days give 13 and 1; a second date before the first gives
                // negative results.
                if (unitText == StringTable.Z(401841597))
                    return ((DateTime)secondDate - (DateTime)firstDate).Days;
                if (unitText == StringTable.Z(401841733))
                    return ((DateTime)secondDate - (DateTime)firstDate).Days / 30;
                if (unitText == StringTable.Z(401841741))
                    return ((DateTime)secondDate - (DateTime)firstDate).Days / 365;
            }
        }

        return null;
    }

    private object OperHOUR()
    {
        //HOUR(serial_number)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Same conversions as OperMONTH, returning the hour part, so a serial of 0.75 gives 18.
        object value = this.Evaluate(-1, false);
        if (value is decimal)
            value = Double.Parse(value.ToString());
        if (value is DateTime)
            return ((DateTime)value).Hour;
        if (value is double)
            return DateTime.FromOADate((double)value).Hour;

        return null;
    }

    private object OperDAY()
    {
        //DAY(serial_number)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Same conversions as OperMONTH, returning the day of the month.
        object value = this.Evaluate(-1, false);
        if (value is decimal)
            value = Double.Parse(value.ToString());
        if (value is DateTime)
            return ((DateTime)value).Day;
        if (value is double)
            return DateTime.FromOADate((double)value).Day;

        return null;
    }

    private object OperYEAR()
    {
        //YEAR(serial_number)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Same conversions as OperMONTH, returning the year.
        object value = this.Evaluate(-1, false);
        if (value is decimal)
            value = Double.Parse(value.ToString());
        if (value is DateTime)
            return ((DateTime)value).Year;
        if (value is double)
            return DateTime.FromOADate((double)value).Year;

        return null;
    }

    private object OperLOWER()
    {
        //Converts all uppercase characters in a 'data' to lowercase  
        //Syntax

        //LOWER(text)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);
        if (value != null)
        {
            // Lower-cases using the current culture; numbers and other values are converted to
            // text first.
            return value.ToString().ToLower();
        }

        return null;
    }

    private object OperUPPER()
    {
        //Converts all lowercase characters in 'text' to uppercase
        //Syntax

        //UPPER(text)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);

        if (value != null)
        {
            // Upper-cases using the current culture; numbers and other values are converted to
            // text first.
            return value.ToString().ToUpper();
        }

        return null;
    }

    private object OperCONCATENATE()
    {
        //CONCATENATE(value1,value2,...)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Reads arguments until one ends at ')', appending the text of each non-null value; null
        // arguments add nothing.
        string result = string.Empty;
        do
        {
            object value = Evaluate(-1, false);
            if (value != null)
                result += value.ToString();

            if (_source[_position - 1] == ')')
                return result;

        } while (_source[_position - 1] == ',');

        return null;
    }

    private object OperReservedD()
    {
        return null;
    }

    private object OperREPT()
    {
        //REPT(text,number_times)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        string result;
        int i;
        // Builds the text by repeated appending; a count of 0 or less gives an empty string, and a
        // count that does not parse as a whole number gives null.
        object text = Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object times = Evaluate(-1, false);
        string textValue;
        int count;
        if (text != null && int.TryParse(times.ToString(), out count))
        {
            textValue = text.ToString();
            result = string.Empty;
            for (i = 0; i < count; i++)
                result += textValue;
            return result;
        }

        return null;
    }

    private object OperRANK()
    {
        //RANK(number,ref,[order])

        int[] range;
        List<double> values;
        int i, j;
        double target;

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object reference;
        // Ranks a number among the numeric cells of the range, which is read with mode false, so
        // it must be written as a range. Any non-numeric or empty cell in the range makes the
        // result null.
        object number = Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        reference = Evaluate(-1, false);
        // The order defaults to 0 when the call closes after two arguments.
        object order = _source[_position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        double orderValue;
        if (double.TryParse(number.ToString(), out target) && reference is int[] && double.TryParse(order.ToString(), out orderValue))
        {
            range = (int[])reference;
            values = new List<double>();
            for (i = range[0]; i <= range[2]; i++)
            {
                for (j = range[1]; j <= range[3]; j++)
                {
                    double cellValue;
                    if (double.TryParse(GetCellValue(i, j, range.Length == 5 ? _currentSheet.jlx()[range[4]] : _currentSheet)?.ToString(), out cellValue))
                        values.Add(cellValue);
                    else
                        return null;
                }
            }

            // Order 0 sorts descending, any other order ascending.
            values.Sort();
            if (orderValue == 0d)
                values.Reverse();

            // The rank is the 1-based index of the first equal value, so ties share the better
            // rank and a value not in the range gives 0; 20 among 10, 30, 20 in descending order
            // gives 2.
            return values.FindIndex(item => item == target) + 1;
        }

        return null;
    }

    private object OperABS()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        double value;
        // Returns a double; a value whose text does not parse as a number gives null.
        if (double.TryParse(this.Evaluate(-1, false).ToString(), out value))
            return Math.Abs(value);
        else
            return null;
    }

    private object OperPOWER()
    {
        //POWER(number,power)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object number = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object power = this.Evaluate(-1, false);
        double numberValue, powerValue;
        if (double.TryParse(number.ToString(), out numberValue) && double.TryParse(power.ToString(), out powerValue))
            return Math.Pow(numberValue, powerValue);

        return null;
    }

    private object OperSQRT()
    {
        //Returns a positive square root.

        //Syntax

        //SQRT(number)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        double value;
        // Math.Sqrt of a negative number gives NaN, so a negative argument yields NaN rather than
        // null.
        if (double.TryParse(this.Evaluate(-1, false).ToString(), out value))
            return Math.Sqrt(value);
        else
            return null;
    }

    private object OperEXP()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        double value;
        // Returns e raised to the argument as a double; non-numeric text gives null.
        if (double.TryParse(this.Evaluate(-1, false).ToString(), out value))
            return Math.Exp(value);
        else
            return null;
    }

    private object OperPassThrough()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Returns the parenthesised argument as evaluated; the nested Evaluate consumes the ')'
        // that ends it.
        return this.Evaluate(-1, false);
    }

    private object OperEDATE()
    {
        //EDATE(start_date,months)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object startDate = Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object months = Evaluate(-1, false);
        DateTime date;
        int serial, monthCount;
        // The start must parse as a whole number, so a DateTime or a serial with a time fraction
        // gives null. The result is the serial of the date moved by DateTime.AddMonths, which
        // lands on a shorter month's last day when the start day does not exist there.
        if (startDate != null && months != null && int.TryParse(startDate.ToString(), out serial) && int.TryParse(months.ToString(), out monthCount))
        {
            date = DateTime.FromOADate((double)serial);
            date = date.AddMonths(monthCount);
            return date.ToOADate();
        }

        return null;
    }

    private object OperDATE()
    {
        //The DATE function will return the date defined by the year, month and day.

        //Syntax

        //DATE(year,month,day)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object year = Evaluate(-1, false);

        if (_source[_position - 1] != ',')
            return null;

        object month = Evaluate(-1, false);

        if (_source[_position - 1] != ',')
            return null;

        object day = Evaluate(-1, false);

        int t_year, t_month, t_day;

        // Returns a DateTime, not a serial; OperMONTH, OperDAY, OperYEAR and OperEOMONTH accept it
        // directly. Parts outside the DateTime ranges, such as month 13, make the constructor
        // throw ArgumentOutOfRangeException, which propagates to the caller.
        if (year != null && month != null && day != null && int.TryParse(year.ToString(), out t_year) && int.TryParse(month.ToString(), out t_month) && int.TryParse(day.ToString(), out t_day))
        {
            return new DateTime(t_year, t_month, t_day);
        }

        return null;
    }

    private object OperROW()
    {
        //ROW([reference])

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // An empty argument list returns the evaluating cell's row.
        if (_source[_position] == ')')
        {
            _position++;
            return _currRow;
        }

        // Otherwise the first row of the referenced cell or range, read with mode true so a single
        // cell also gives its row.
        object value = this.Evaluate(0, true);
        if (value != null && value is int[])
            return (value as int[])[0];

        return null;
    }

    private object OperROWS()
    {
        //ROWS(array)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Row count of a range, so {3,1,7,2} gives 7 - 3 + 1 = 5.
        object value = this.Evaluate(0, true);
        if (value != null && value is int[])
            return (value as int[])[2] - (value as int[])[0] + 1;

        return null;
    }

    private object OperPPMT()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        double rate, presentValue, interest;
        int i;
        // Principal part of the payment in period per, with arguments rate, per, nper, pv and
        // optional fv and type. Every argument must parse as a number, and per, nper and type as
        // whole numbers, or the result is null.
        object rateArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object periodsArg, presentValueArg, futureValueArg, typeArg;
        double payment;
        object periodArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        periodsArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        presentValueArg = this.Evaluate(-1, false);
        // fv and type are read only while the previous argument ended with ','; a ')' leaves them
        // at 0.
        futureValueArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        typeArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        int periods, period;
        double futureValue;
        int type;
        if (rateArg != null && periodsArg != null && presentValueArg != null && futureValueArg != null && typeArg != null && double.TryParse(rateArg.ToString(), out rate) && int.TryParse(periodsArg.ToString(), out periods) && double.TryParse(presentValueArg.ToString(), out presentValue) && double.TryParse(futureValueArg.ToString(), out futureValue) && int.TryParse(typeArg.ToString(), out type) && int.TryParse(periodArg.ToString(), out period))
        {
            // The level payment is computed as in OperPMT, then the balance is rolled forward per
            // - 1 periods as balance plus interest plus the negative payment, and the principal is
            // the payment plus that period's interest. With pv 1000, rate 0.1 and nper 2 the
            // payment is about -576.19, and period 1 gives -576.19 + 100 = -476.19.
            payment = -presentValue * (rate + rate / (Math.Pow(1d + rate, (double)periods) - 1d));
            interest = presentValue * rate;
            for (i = 1; i < period; i++)
            {
                presentValue = presentValue + interest + payment;
                interest = presentValue * rate;
            }
            return payment + interest;
        }

        return null;
    }

    private object OperIPMT()
    {
        //IPMT(rate,per,nper,pv,fv,type)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        double rate, presentValue, interest;
        int i;
        // Interest part of period per, with the same arguments and parsing rules as OperPPMT.
        object rateArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object periodsArg, presentValueArg, futureValueArg, typeArg;
        object periodArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        periodsArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        presentValueArg = this.Evaluate(-1, false);
        futureValueArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        typeArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        double payment;
        int periods, period;
        double futureValue;
        int type;
        if (rateArg != null && periodsArg != null && presentValueArg != null && futureValueArg != null && typeArg != null && double.TryParse(rateArg.ToString(), out rate) && int.TryParse(periodsArg.ToString(), out periods) && double.TryParse(presentValueArg.ToString(), out presentValue) && double.TryParse(futureValueArg.ToString(), out futureValue) && int.TryParse(typeArg.ToString(), out type) && int.TryParse(periodArg.ToString(), out period))
        {
            payment = -presentValue * (rate + rate / (Math.Pow(1d + rate, (double)periods) - 1d));
            interest = presentValue * rate;
            for (i = 1; i < period; i++)
            {
                presentValue = presentValue + interest + payment;
                interest = presentValue * rate;
            }
            // Uses the same roll-forward as OperPPMT and returns the negated interest: in that
            // example period 1 gives -100, and period 2 works on 1000 + 100 - 576.19 = 523.81 and
            // gives about -52.38.
            return -interest;
        }

        return null;
    }

    private object OperPMT()
    {
        //PMT(rate,nper,pv,[fv],[type])

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object rateArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object periodsArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object presentValueArg = this.Evaluate(-1, false);
        object futureValueArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        object typeArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        double rate;
        int periods;
        double presentValue, futureValue;
        int type;
        if (rateArg != null && periodsArg != null && presentValueArg != null && futureValueArg != null && typeArg != null && double.TryParse(rateArg.ToString(), out rate) && int.TryParse(periodsArg.ToString(), out periods) && double.TryParse(presentValueArg.ToString(), out presentValue) && double.TryParse(futureValueArg.ToString(), out futureValue) && int.TryParse(typeArg.ToString(), out type))
        {
            // Level payment -pv * (r + r / ((1 + r)^n - 1)): pv 1000, rate 0.1 and nper 2 give
            // -1000 * (0.1 + 0.1 / 0.21) ≈ -576.19. A rate of 0 makes the fraction 0 / 0, so the
            // result is NaN.
            return -presentValue * (rate + rate / (Math.Pow(1d + rate, (double)periods) - 1d));
        }

        return null;
    }

    private object OperFV()
    {
        //FV(rate,nper,pmt,[pv],[type])

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        double result;
        int i;
        object rateArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object periodsArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object paymentArg = this.Evaluate(-1, false);
        object valueArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        object typeArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        double rate;
        int periods;
        double payment, value;
        int type;
        if (rateArg != null && periodsArg != null && paymentArg != null && valueArg != null && typeArg != null && double.TryParse(rateArg.ToString(), out rate) && int.TryParse(periodsArg.ToString(), out periods) && double.TryParse(paymentArg.ToString(), out payment) && double.TryParse(valueArg.ToString(), out value) && int.TryParse(typeArg.ToString(), out type))
        {
            // Starts from the fourth argument, pv, and in each period grows the balance by the
            // rate and subtracts the payment: pv 100, rate 0.1, pmt 10 and nper 2 give 100 * 1.1 -
            // 10 = 100, twice, so 100. A non-positive nper returns pv unchanged.
            result = value;
            for (i = 0; i < periods; i++)
            {
                result *= 1d + rate;
                result -= payment;
            }
            return result;
        }

        return null;
    }

    private object OperPV()
    {
        //PV(rate,nper,pmt,[fv],[type])

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        double result;
        int i;
        object rateArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object periodsArg = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object paymentArg = this.Evaluate(-1, false);
        object valueArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        object typeArg = _source[_position - 1] != ')' ? this.Evaluate(-1, false) : (object)0;
        double rate;
        int periods;
        double payment, value;
        int type;
        if (rateArg != null && periodsArg != null && paymentArg != null && valueArg != null && typeArg != null && double.TryParse(rateArg.ToString(), out rate) && int.TryParse(periodsArg.ToString(), out periods) && double.TryParse(paymentArg.ToString(), out payment) && double.TryParse(valueArg.ToString(), out value) && int.TryParse(typeArg.ToString(), out type))
        {
            // Works back from the fourth argument, fv: each period subtracts the payment and
            // divides by 1 + rate, so fv 0, pmt -100, rate 0.1 and nper 2 give 100 / 1.1 ≈ 90.91,
            // then 190.91 / 1.1 ≈ 173.55.
            result = value;
            for (i = 0; i < periods; i++)
            {
                result -= payment;
                result /= 1d + rate;
            }
            return result;
        }

        return null;
    }

    private object OperTEXT()
    {
        //Converts a value to text in a specific number format

        //Syntax

        //TEXT(value,format_text) 

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object format = this.Evaluate(-1, false);
        if (value != null && format != null)
        {
            // If the lower-cased format contains any of six StringTable substrings, a numeric
            // value above 1000 is first turned into a DateTime from its serial, so values of 1000
            // or less stay numbers. The formatting itself is done by CellFormatter.Z with the
            // format text as given.
            string formatText = format.ToString().ToLower();
            if (formatText.Contains(StringTable.Z(401841749)) || formatText.Contains(StringTable.Z(401841757)) || formatText.Contains(StringTable.Z(401841765)) || formatText.Contains(StringTable.Z(401841773)) || formatText.Contains(StringTable.Z(401841786)) || formatText.Contains(StringTable.Z(401841667)))
            {
                double number;
                if (double.TryParse(value.ToString(), out number) && number > 1000d)
                    value = DateTime.FromOADate(number);
            }
            return CellFormatter.Z(value, format.ToString(), true);
        }

        return null;
    }

    private object OperTYPE()
    {
        //TYPE(value)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Classifies the value: bool gives 4, double, int or decimal give 1, string gives 2; null,
        // DateTime, ranges and other types give null.
        object value = Evaluate(-1, false);
        if (value != null)
        {
            if (value is bool)
                return 4;

            if (value is double || value is int || value is decimal)
                return 1;

            if (value is string)
                return 2;
        }

        return null;
    }

    private object OperLEN()
    {
        //Returns the number of characters in a'data'

        //Syntax

        //LEN(text)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Length of the value's text form, so a number counts the characters of its ToString
        // output and 12.5 gives 4.
        object value = Evaluate(-1, false);
        if (value != null)
        {
            return value.ToString().Length;
        }

        return null;
    }

    private object OperVALUE()
    {
        //Converts a text argument to a number.

        //Syntax

        //VALUE(text)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);
        decimal number;
        // Parses with decimal.TryParse in the current culture and returns a decimal; text that
        // does not parse gives null.
        if (value != null && decimal.TryParse(value.ToString(), out number))
            return number;

        return null;
    }

    private object OperRIGHT()
    {
        //Returns the rightmost character or characters of a string.

        //Syntax 

        //RIGHT(text,num_chars)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);
        // num_chars defaults to 1 when the call closes right after the text.
        object param = _source[_position - 1] != ')' ? Evaluate(-1, false) : (object)1;
        int intParam;

        if (param != null && value != null && int.TryParse(param.ToString(), out intParam))
        {
            // Takes the last intParam characters, so 'report' with 3 gives 'ort'.
            return value.ToString().Substring(value.ToString().Length - intParam, intParam);
        }

        return null;
    }

    private object OperLEFT()
    {
        //Returns the leftmost character or characters of a string.

        //LEFT(text,num_chars)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);
        object param = _source[_position - 1] != ')' ? Evaluate(-1, false) : (object)1;
        int intParam;

        if (param != null && value != null && int.TryParse(param.ToString(), out intParam))
        {
            // Takes the first intParam characters, so 'report' with 2 gives 're'.
            return value.ToString().Substring(0, intParam);
        }

        return null;
    }

    private object OperTRIM()
    {
        //Removes leading and trailing spaces
        //Syntax

        //TRIM(text) 

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);
        if (value != null)
        {
            // string.Trim removes leading and trailing white space only; runs of spaces inside the
            // text are kept.
            return value.ToString().Trim();
        }

        return null;
    }

    private object OperReservedB()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object digits = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        this.Evaluate(-1, false);

        double number;
        int count;
        if (double.TryParse(value.ToString(), out number))
            int.TryParse(digits.ToString(), out count);

        return null;
    }

    private object OperReservedA()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object digits = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        this.Evaluate(-1, false);

        double number;
        int count;
        if (double.TryParse(value.ToString(), out number))
            int.TryParse(digits.ToString(), out count);

        return null;
    }

    private object OperINTERCEPT()
    {
        //INTERCEPT(known_y's,known_x's)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] yRange, xRange;
        int xCount, k;
        double xMean;
        int yCount;
        double[] xValues;
        double yMean;
        int i, j;
        double covariance, variance;
        // Both ranges are read with mode true, and their numeric cells are collected row by row
        // from the current sheet, skipping text and empty cells. Counts must be equal and
        // non-zero, and a single point gives 0.
        object yArg = this.Evaluate(0, true);
        if (_source[_position - 1] != ',')
            return null;

        object xArg = this.Evaluate(0, true);
        if (yArg is int[] && xArg is int[])
        {
            yRange = yArg as int[];
            xRange = xArg as int[];
            // The arrays are sized to the whole range area; only the first yCount or xCount slots
            // are filled and used.
            double[] yValues = new double[(yRange[2] - yRange[0] + 1) * (yRange[3] - yRange[1] + 1)];
            xValues = new double[(xRange[2] - xRange[0] + 1) * (xRange[3] - xRange[1] + 1)];
            yCount = 0;
            yMean = 0d;
            object curr;
            for (i = yRange[0]; i <= yRange[2]; i++)
            {
                for (j = yRange[1]; j <= yRange[3]; j++)
                {
                    curr = GetCellValue(i, j, _currentSheet);
                    double number;
                    if (curr != null && double.TryParse(curr.ToString(), out number))
                    {
                        yValues[yCount] = number;
                        yMean += number;
                        yCount++;
                    }
                }
            }

            xCount = 0;
            xMean = 0d;
            for (i = xRange[0]; i <= xRange[2]; i++)
            {
                for (j = xRange[1]; j <= xRange[3]; j++)
                {
                    curr = GetCellValue(i, j, _currentSheet);
                    double number;
                    if (curr != null && double.TryParse(curr.ToString(), out number))
                    {
                        xValues[xCount] = number;
                        xMean += number;
                        xCount++;
                    }
                }
            }

            if (xCount == 0 || yCount == 0 || xCount != yCount)
                return null;

            if (xCount == 1)
                return 0;

            yMean /= yCount;
            xMean /= xCount;

            covariance = 0d;
            variance = 0d;
            for (k = 0; k < xCount; k++)
            {
                covariance += (xValues[k] - xMean) * (yValues[k] - yMean);
                variance += (xValues[k] - xMean) * (xValues[k] - xMean);
            }
            // Intercept is yMean - slope * xMean with slope = covariance / variance: for x 1, 2, 3
            // and y 2, 4, 6 the means are 2 and 4, covariance 4, variance 2, slope 2, and the
            // intercept 4 - 2 * 2 = 0.
            return yMean - covariance * xMean / variance;
        }

        return null;
    }

    private object OperRSQ()
    {
        //RSQ(known_y's,known_x's)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int k;
        int[] yRange, xRange;
        int xCount, yCount;
        double yMean, xMean;
        double[] yValues, xValues;
        int i, j;
        double covariance, xVariance, yVariance;
        // Collects the y and x values the same way as OperINTERCEPT, with the same count rules.
        object yArg = this.Evaluate(0, true);
        if (_source[_position - 1] != ',')
            return null;

        object xArg = this.Evaluate(0, true);
        if (yArg is int[] && xArg is int[])
        {
            yRange = yArg as int[];
            xRange = xArg as int[];
            yValues = new double[(yRange[2] - yRange[0] + 1) * (yRange[3] - yRange[1] + 1)];
            xValues = new double[(xRange[2] - xRange[0] + 1) * (xRange[3] - xRange[1] + 1)];
            yCount = 0;
            yMean = 0d;
            object curr;
            for (i = yRange[0]; i <= yRange[2]; i++)
            {
                for (j = yRange[1]; j <= yRange[3]; j++)
                {
                    curr = GetCellValue(i, j, _currentSheet);
                    double number;
                    if (curr != null && double.TryParse(curr.ToString(), out number))
                    {
                        yValues[yCount] = number;
                        yMean += number;
                        yCount++;
                    }
                }
            }

            xCount = 0;
            xMean = 0d;
            for (i = xRange[0]; i <= xRange[2]; i++)
            {
                for (j = xRange[1]; j <= xRange[3]; j++)
                {
                    curr = GetCellValue(i, j, _currentSheet);
                    double number;
                    if (curr != null && double.TryParse(curr.ToString(), out number))
                    {
                        xValues[xCount] = number;
                        xMean += number;
                        xCount++;
                    }
                }
            }

            if (xCount == 0 || yCount == 0 || xCount != yCount)
                return null;

            if (xCount == 1)
                return 0;

            yMean /= yCount;
            xMean /= xCount;

            covariance = 0d;
            xVariance = 0d;
            yVariance = 0d;
            for (k = 0; k < xCount; k++)
            {
                covariance += (xValues[k] - xMean) * (yValues[k] - yMean);
                xVariance += (xValues[k] - xMean) * (xValues[k] - xMean);
                yVariance += (yValues[k] - yMean) * (yValues[k] - yMean);
            }
            // Squared correlation (cov / sqrt(varX * varY))^2: for x 1, 2, 3 and y 2, 4, 6 this is
            // 4 / sqrt(2 * 8) = 1, squared 1.
            return Math.Pow(covariance / Math.Sqrt(xVariance * yVariance), 2d);
        }

        return null;
    }

    private object OperSTEYX()
    {
        //STEYX(known_y's,known_x's)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int k;
        int[] yRange, xRange;
        int xCount, yCount;
        double yMean, xMean;
        double[] yValues, xValues;
        double covariance;
        int i, j;
        double xVariance, yVariance;
        // Collects the y and x values the same way as OperINTERCEPT, with the same count rules.
        object yArg = this.Evaluate(0, true);
        if (_source[_position - 1] != ',')
            return null;

        object xArg = this.Evaluate(0, true);
        if (yArg is int[] && xArg is int[])
        {
            yRange = yArg as int[];
            xRange = xArg as int[];
            yValues = new double[(yRange[2] - yRange[0] + 1) * (yRange[3] - yRange[1] + 1)];
            xValues = new double[(xRange[2] - xRange[0] + 1) * (xRange[3] - xRange[1] + 1)];
            yCount = 0;
            yMean = 0d;
            object curr;
            for (i = yRange[0]; i <= yRange[2]; i++)
            {
                for (j = yRange[1]; j <= yRange[3]; j++)
                {
                    curr = GetCellValue(i, j, _currentSheet);
                    double number;
                    if (curr != null && double.TryParse(curr.ToString(), out number))
                    {
                        yValues[yCount] = number;
                        yMean += number;
                        yCount++;
                    }
                }
            }

            xCount = 0;
            xMean = 0d;
            for (i = xRange[0]; i <= xRange[2]; i++)
            {
                for (j = xRange[1]; j <= xRange[3]; j++)
                {
                    curr = GetCellValue(i, j, _currentSheet);
                    double number;
                    if (curr != null && double.TryParse(curr.ToString(), out number))
                    {
                        xValues[xCount] = number;
                        xMean += number;
                        xCount++;
                    }
                }
            }

            if (xCount == 0 || yCount == 0 || xCount != yCount)
                return null;

            if (xCount == 1)
                return 0;

            yMean /= yCount;
            xMean /= xCount;

            covariance = 0d;
            xVariance = 0d;
            yVariance = 0d;
            for (k = 0; k < xCount; k++)
            {
                covariance += (xValues[k] - xMean) * (yValues[k] - yMean);
                xVariance += (xValues[k] - xMean) * (xValues[k] - xMean);
                yVariance += (yValues[k] - yMean) * (yValues[k] - yMean);
            }
            // Standard error of the fitted y, sqrt((varY - cov^2 / varX) / (n - 2)); for points
            // exactly on a line, such as x 1, 2, 3 and y 2, 4, 6, this is sqrt(8 - 16 / 2) = 0.
            return Math.Sqrt(1d / (xCount - 2) * (yVariance - covariance * covariance / xVariance));
        }

        return null;
    }

    private object OperSLOPE()
    {
        //SLOPE(known_y's,known_x's)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] yRange, xRange;
        int xCount, k, yCount;
        double xMean;
        double[] xValues;
        int i, j;
        double yMean, covariance, variance;
        // Collects the y and x values the same way as OperINTERCEPT, with the same count rules.
        object yArg = this.Evaluate(0, true);
        if (_source[_position - 1] != ',')
            return null;

        object xArg = this.Evaluate(0, true);
        if (yArg is int[] && xArg is int[])
        {
            yRange = yArg as int[];
            xRange = xArg as int[];
            double[] yValues = new double[(yRange[2] - yRange[0] + 1) * (yRange[3] - yRange[1] + 1)];
            xValues = new double[(xRange[2] - xRange[0] + 1) * (xRange[3] - xRange[1] + 1)];
            yCount = 0;
            yMean = 0d;
            object curr;
            for (i = yRange[0]; i <= yRange[2]; i++)
            {
                for (j = yRange[1]; j <= yRange[3]; j++)
                {
                    curr = GetCellValue(i, j, _currentSheet);
                    double number;
                    if (curr != null && double.TryParse(curr.ToString(), out number))
                    {
                        yValues[yCount] = number;
                        yMean += number;
                        yCount++;
                    }
                }
            }

            xCount = 0;
            xMean = 0d;
            for (i = xRange[0]; i <= xRange[2]; i++)
            {
                for (j = xRange[1]; j <= xRange[3]; j++)
                {
                    curr = GetCellValue(i, j, _currentSheet);
                    double number;
                    if (curr != null && double.TryParse(curr.ToString(), out number))
                    {
                        xValues[xCount] = number;
                        xMean += number;
                        xCount++;
                    }
                }
            }

            if (xCount == 0 || yCount == 0 || xCount != yCount)
                return null;

            if (xCount == 1)
                return 0;

            yMean /= yCount;
            xMean /= xCount;

            covariance = 0d;
            variance = 0d;
            for (k = 0; k < xCount; k++)
            {
                covariance += (xValues[k] - xMean) * (yValues[k] - yMean);
                variance += (xValues[k] - xMean) * (xValues[k] - xMean);
            }
            // Slope is the covariance sum over the x variance sum, so x 1, 2, 3 and y 2, 4, 6 give
            // 4 / 2 = 2.
            return covariance / variance;
        }

        return null;
    }

    private object OperSTDEV()
    {
        //The STDEV function will calculate the sample standard deviation.

        //Syntax

        //STDEV(sample) 

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int k;
        int[] values;
        double temp;
        int n, i, j;
        double[] numbers;
        double sum;
        // Takes one range, read with mode true, and collects its numeric cells from the current
        // sheet; no numbers give null and one number gives 0.
        object result = this.Evaluate(0, true);
        if (result is int[])
        {
            temp = 0d;
            k = 0;
            values = (int[])result;
            numbers = new double[(values[2] - values[0] + 1) * (values[3] - values[1] + 1)];

            for (i = values[0]; i <= values[2]; i++)
            {
                for (j = values[1]; j <= values[3]; j++)
                {
                    object curr = GetCellValue(i, j, _currentSheet);
                    double num;
                    if (curr != null && double.TryParse(curr.ToString(), out num))
                    {
                        numbers[k] = num;
                        temp += num;
                        k++;
                    }
                }
            }

            if (k == 0)
                return null;
            if (k == 1)
                return 0;

            temp /= k;
            sum = 0d;
            for (n = 0; n < k; n++)
                sum += (numbers[n] - temp) * (numbers[n] - temp);

            // Sample standard deviation, dividing by k - 1: for 1, 2, 3 the mean is 2, the squared
            // deviations sum to 1 + 0 + 1 = 2, and sqrt(2 / 2) = 1.
            return Math.Sqrt(sum / (k - 1));
        }

        return null;
    }

    private object OperAVERAGE()
    {
        //The AVERAGE function will calculate the average value of its arguments.

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int k;
        int[] values;
        int i, j;
        double sum;
        // Averages the numeric cells of one range; text and empty cells are left out of both sum
        // and count, a range without numbers gives null, and a single number argument gives null.
        object result = this.Evaluate(0, true);
        if (result is int[])
        {
            sum = 0d;
            k = 0;
            values = (int[])result;
            for (i = values[0]; i <= values[2]; i++)
            {
                for (j = values[1]; j <= values[3]; j++)
                {
                    object curr = GetCellValue(i, j, _currentSheet);
                    double num;
                    if (curr != null && double.TryParse(curr.ToString(), out num))
                    {
                        sum += num;
                        k++;
                    }
                }
            }

            if (k == 0)
                return null;

            return sum / k;
        }

        return null;
    }

    private object OperMIN()
    {
        //Returns the smallest number in a set of values. 

        //Syntax

        //MIN(value1,value2,...) 

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Minimum over all arguments in decimal, with decimal.MaxValue standing for nothing seen.
        // Ranges contribute their numeric cells from the current sheet, and if nothing numeric has
        // been seen after a range, 0 is returned at once.
        decimal min = decimal.MaxValue;
        do
        {
            int[] diapason;
            int i, j;
            object value = Evaluate(-1, false);
            if (value is int[])
            {
                diapason = (int[])value;
                for (i = diapason[0]; i <= diapason[2]; i++)
                {
                    for (j = diapason[1]; j <= diapason[3]; j++)
                    {
                        object curVal = GetCellValue(i, j, _currentSheet);
                        decimal val;
                        if (curVal != null && decimal.TryParse(curVal.ToString(), out val))
                            min = Math.Min(min, val);
                    }
                }

                if (min == decimal.MaxValue)
                    return 0;
            }
            else
            {
                decimal val;
                if (decimal.TryParse(value.ToString(), out val))
                    min = Math.Min(min, val);
            }

            if (_source[_position - 1] == ')')
                return min;

        } while (_source[_position - 1] == ',');

        return null;
    }

    private object OperMAX()
    {
        //Returns the largest value in a set of values.

        //Syntax

        //MAX(value1,value2,...) 

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Maximum over all arguments in double, with double.MinValue standing for nothing seen; if
        // no number turns up, 0 is returned instead.
        double max = double.MinValue;
        int[] diapason;
        int i, j;

        do
        {
            object value = Evaluate(-1, false);
            if (value is int[])
            {
                diapason = (int[])value;
                for (i = diapason[0]; i <= diapason[2]; i++)
                {
                    for (j = diapason[1]; j <= diapason[3]; j++)
                    {
                        object curVal = GetCellValue(i, j, _currentSheet);
                        double val;
                        if (curVal != null && double.TryParse(curVal.ToString(), out val))
                            max = Math.Max(max, val);
                    }
                }
            }
            else
            {
                double val;
                if (value != null && double.TryParse(value.ToString(), out val))
                    max = Math.Max(max, val);
            }

            if (_source[_position - 1] == ')')
                return max == double.MinValue ? (object)0 : max;

        } while (_source[_position - 1] == ',');

        return null;
    }

    private object OperFIND()
    {
        //FIND(find_text,within_text)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        // Returns the zero-based position of find_text in within_text as string.IndexOf gives it,
        // so 'b' in 'abc' gives 1; no match gives null.
        int firstSymbol = Evaluate(-1, false).ToString().IndexOf(value.ToString());
        if (firstSymbol >= 0)
            return firstSymbol;
        else
            return null;
    }

    private object OperCELL()
    {
        //CELL(info_type, [reference])

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Only the info type filename, compared case-insensitively, gives a result; the reference
        // argument is read only so the cursor passes it.
        object type = Evaluate(-1, false);

        if (_source[_position - 1] != ',')
            return null;

        this.Evaluate(0, true);

        if (type.ToString().ToLower() == "filename")
        {
            string workbookStr = _currentSheet.GetWorkbook().dmm;
            // When the workbook's dmm value differs from the StringTable entry, it is split into
            // directory and file name with another entry between them and ']' before the sheet
            // name; otherwise the whole value is wrapped in brackets before the sheet name.
            if (workbookStr != StringTable.Z(401841691))
                return Path.GetDirectoryName(workbookStr) + StringTable.Z(401841700) + Path.GetFileName(workbookStr) + "]" + _currentSheet.Name;
            else
                return "[" + workbookStr + "]" + _currentSheet.Name;
        }

        return null;
    }

    private object OperMID()
    {
        //Returns a specific number of characters from a text string starting at the position you specify.
        //Syntax

        //MID(text,start_num,num_chars)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // start_num is 1-based and the length is clipped to what remains, so 'spreadsheet' from 3
        // for 4 gives 'read', and from 8 for 20 gives 'heet'.
        object text = Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object start = Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object count = Evaluate(-1, false);
        int startNum, numChars;
        if (int.TryParse(start.ToString(), out startNum) && int.TryParse(count.ToString(), out numChars))
            return text.ToString().Substring(startNum - 1, Math.Min(text.ToString().Length - startNum + 1, numChars));

        return null;
    }

    private object OperINDEX()
    {
        //INDEX(array,row_num,[column_num]) 

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // The array is read with mode false, so it must be written as a range; row and column are
        // 1-based within it and column defaults to 1. For {2,2,5,4}, row 2 and column 3 read row
        // 3, column 4 of the current sheet; indices outside the range give null.
        object array = Evaluate(-1, false);

        if (_source[_position - 1] != ',')
            return null;

        object row = Evaluate(-1, false);

        object column = _source[_position - 1] != ')' ? Evaluate(-1, false) : (object)1;

        if (array is int[])
        {
            int[] diap = (int[])array;
            int rowNum, colNum;
            if (row != null && column != null && int.TryParse(row.ToString(), out rowNum) && int.TryParse(column.ToString(), out colNum) && rowNum > 0 && colNum > 0 && (diap[0] + rowNum - 1) <= diap[2] && (diap[1] + colNum - 1) <= diap[3])
                return GetCellValue(diap[0] + rowNum - 1, diap[1] + colNum - 1, _currentSheet);
            else
                return null;
        }
        else
        {
            return null;
        }
    }

    private object OperROUND()
    {
        //Rounds a number to a specified number of digits.

        //Syntax

        //ROUND(number,num_digits)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object countDigits = this.Evaluate(-1, false);

        double val;
        int count;
        if (double.TryParse(value.ToString(), out val) && int.TryParse(countDigits.ToString(), out count))
        {
            // Math.Round rounds halves to even by default, so 2.5 would give 2; adding 0.000001
            // first lifts exact halves above the midpoint, giving 3. The nudge is always added, so
            // -2.5 becomes -2.499999 and rounds to -2.
            return Math.Round(val + 0.000001, count);
        }

        return null;
    }

    private object OperROUNDUP()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object countDigits = this.Evaluate(-1, false);

        double val;
        int count;
        if (double.TryParse(value.ToString(), out val) && int.TryParse(countDigits.ToString(), out count))
        {
            // Rounds away from zero: |v| is scaled by 10^digits, raised to the next whole number
            // and scaled back with v's sign, so 3.141 with 2 digits gives 315 / 100 = 3.15 and
            // -3.141 gives -3.15. Subtracting 0.000001 before Math.Ceiling keeps scaling noise
            // from raising exact values: 1.1 * 100 is 110.00000000000001 in double and would
            // otherwise give 1.11.
            double factor = Math.Pow(10d, count);
            return Math.Sign(val) * Math.Ceiling(Math.Abs(val) * factor - 0.000001) / factor;
        }

        return null;
    }

    private object OperSUMSQ()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] diapason;
        int i, j;
        object value = this.Evaluate(-1, false);
        double sum;
        object curr;
        double num;
        if (!(value is int[]))
        {
            double single;
            if (double.TryParse(value.ToString(), out single))
                return single;
            return null;
        }

        // Adds the squares of the numeric cells of one range from the current sheet, so 1, 2, 3
        // give 14; text and empty cells are skipped.
        sum = 0d;
        diapason = (int[])value;
        for (i = diapason[0]; i <= diapason[2]; i++)
        {
            for (j = diapason[1]; j <= diapason[3]; j++)
            {
                curr = GetCellValue(i, j, _currentSheet);
                if (curr != null && double.TryParse(curr.ToString(), out num))
                    sum += num * num;
            }
        }

        return sum;
    }

    private object OperSUMIF()
    {
        //SUMIF(range,criteria,sum_range)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] diapason;
        int i, j;
        double total;
        // range, criteria and sum_range are all required. A cell matches when its text equals the
        // criteria's text exactly, with no operator parsing, and all cells are read from the
        // current sheet.
        object range = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object criteria = this.Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object sumRange = this.Evaluate(-1, false);
        if (range is int[] && sumRange is int[] && criteria != null)
        {
            total = 0d;
            diapason = (int[])range;
            int[] sumDiapason = (int[])sumRange;
            object curr, sumValue;
            string target = criteria.ToString();
            for (i = diapason[0]; i <= diapason[2]; i++)
            {
                for (j = diapason[1]; j <= diapason[3]; j++)
                {
                    curr = GetCellValue(i, j, _currentSheet);
                    if (curr != null && curr.ToString() == target)
                    {
                        // The cell at the same offset in sum_range is added when numeric: with
                        // range {2,1,5,1} and sum_range {2,3,5,3}, a match at row 4, column 1 adds
                        // row 4, column 3.
                        sumValue = GetCellValue(sumDiapason[0] + i - diapason[0], sumDiapason[1] + j - diapason[1], _currentSheet);
                        double num;
                        if (sumValue != null && double.TryParse(sumValue.ToString(), out num))
                            total += num;
                    }
                }
            }
            return total;
        }

        return null;
    }

    private object OperSUMIFS()
    {
        //The SUMIFS function adds all of its arguments that meet multiple criteria.

        //Syntax

        //SUMIFS(sum_range,criteria_range1,criteria1,[criteria_range2,criteria2],...)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] diapason;
        bool matches;
        string condition;
        int i, j;
        int[] criteriaRange;
        double total;
        object criteriaValue;
        // Reads sum_range, then criteria_range and criterion pairs for as long as the last
        // argument ended with ','; a range without a criterion gives null.
        object sumRange = this.Evaluate(-1, false);
        Dictionary<object, object> criteria = new Dictionary<object, object>();
        object curr;
        string sign;
        while (_source[_position - 1] == ',')
        {
            object range = this.Evaluate(-1, false);
            if (_source[_position - 1] != ',')
                return null;

            object criterion = this.Evaluate(-1, false);
            // Keys are the range arrays themselves, compared by reference, so each pair keeps its
            // own entry even when two pairs name the same range.
            criteria.Add(range, criterion);
        }

        if (sumRange is int[])
        {
            total = 0d;
            diapason = (int[])sumRange;
            for (i = diapason[0]; i <= diapason[2]; i++)
            {
                for (j = diapason[1]; j <= diapason[3]; j++)
                {
                    curr = GetCellValue(i, j, diapason.Length == 5 ? _currentSheet.jlx()[diapason[4]] : _currentSheet);
                    matches = true;
                    double num;
                    // Only numeric cells of sum_range can be added; each criterion reads the cell
                    // at the same offset in its own range and sheet.
                    if (curr != null && double.TryParse(curr.ToString(), out num))
                    {
                        foreach (KeyValuePair<object, object> pair in criteria)
                        {
                            criteriaRange = pair.Key as int[];
                            criteriaValue = GetCellValue(criteriaRange[0] + i - diapason[0], criteriaRange[1] + j - diapason[1], criteriaRange.Length == 5 ? _currentSheet.jlx()[criteriaRange[4]] : _currentSheet);
                            condition = pair.Value.ToString();
                            // A criterion starting with '<' or '>' is split into operator and
                            // operand, taking two characters as the operator when '=' follows, so
                            // '>=10' becomes '>=' and '10'; anything else is an equality test.
                            // CalculateOperation receives the operand directly and so reads
                            // nothing from the cursor, and a criterion holds when its result's
                            // text equals the StringTable entry.
                            sign = condition.Substring(0, 1);
                            if (sign == "<" || sign == ">")
                            {
                                if (condition.Substring(1, 1) == "=")
                                    matches = matches && this.CalculateOperation(criteriaValue, condition.Substring(0, 2), condition.Substring(2)).ToString() == StringTable.Z(401841589);
                                else
                                    matches = matches && this.CalculateOperation(criteriaValue, condition.Substring(0, 1), condition.Substring(1)).ToString() == StringTable.Z(401841589);
                            }
                            else
                            {
                                matches = matches && this.CalculateOperation(criteriaValue, "=", condition).ToString() == StringTable.Z(401841589);
                            }
                        }

                        // A cell is added only when every criterion held; with no criteria every
                        // numeric cell of sum_range counts.
                        if (matches)
                            total += num;
                    }
                }
            }
            return total;
        }

        return null;
    }

    private object OperSUM()
    {
        //The SUM function will sum all of its arguments.

        //Syntax

        //SUM(number1,[number2],...) 

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] diapason;
        int i, j;
        CellRange mergedRange;
        // Sums numbers over any mix of scalar and range arguments; text and empty cells are
        // ignored.
        double res = 0d;
        do
        {
            object tmpV = Evaluate(-1, false);
            object tmpResult;
            if (!(tmpV is int[]))
            {
                double num;
                if (tmpV != null && double.TryParse(tmpV.ToString(), out num))
                    res += num;
            }
            else
            {
                diapason = (int[])tmpV;
                for (i = diapason[0]; i <= diapason[2]; i++)
                {
                    for (j = diapason[1]; j <= diapason[3]; j++)
                    {
                        //skip cells that are covered by a merged range starting inside the diapason
                        if ((diapason.Length == 5 ? _currentSheet.jlx()[diapason[4]] : _currentSheet).Cells[i - 1, j - 1].MergedRange != null)
                        {
                            mergedRange = (diapason.Length == 5 ? _currentSheet.jlx()[diapason[4]] : _currentSheet).Cells[i - 1, j - 1].MergedRange;

                            // A cell inside a merged area is skipped when the area's first column
                            // or first row lies inside the range but is not this cell's, so a
                            // merged block is counted once, at its top-left cell: with B2:C3
                            // merged inside A1:D4, (2,2) is read and (2,3), (3,2) and (3,3) are
                            // skipped.
                            if ((mergedRange.FirstColumnIndex + 1 >= diapason[1] && mergedRange.FirstColumnIndex + 1 <= diapason[3] && mergedRange.FirstColumnIndex + 1 != j)
                                || (mergedRange.FirstRowIndex + 1 >= diapason[0] && mergedRange.FirstRowIndex + 1 <= diapason[2] && mergedRange.FirstRowIndex + 1 != i))
                                continue;
                        }

                        // Ranges with a fifth element are read from that sheet, otherwise from the
                        // current one.
                        tmpResult = GetCellValue(i, j, diapason.Length == 5 ? _currentSheet.jlx()[diapason[4]] : _currentSheet);
                        double num;
                        if (tmpResult != null && double.TryParse(tmpResult.ToString(), out num))
                            res += num;
                    }
                }
            }

            if (_source[_position - 1] == ')')
                return res;

        } while (_source[_position - 1] == ',');

        return null;
    }

    private object OperCOUNT()
    {
        //The COUNT function counts the number of cells that contain numbers.

        //Syntax

        //COUNT(value1, [value2],...) 

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int count = 0;
        do
        {
            // Counts numeric cells of range arguments, read from the current sheet, plus scalar
            // arguments whose text parses as a number.
            object value = this.Evaluate(-1, false);
            if (value is int[])
            {
                int[] diapason = (int[])value;
                for (int i = diapason[0]; i <= diapason[2]; i++)
                {
                    for (int j = diapason[1]; j <= diapason[3]; j++)
                    {
                        object curr = GetCellValue(i, j, _currentSheet);
                        double num;
                        if (curr != null && double.TryParse(curr.ToString(), out num))
                            count++;
                    }
                }
            }
            else if (value != null && double.TryParse(value.ToString(), out double number))
            {
                count++;
            }

            if (_source[_position - 1] == ')')
                return count;

        } while (_source[_position - 1] == ',');

        return null;
    }

    private object OperCOUNTBLANK()
    {
        //COUNTBLANK(range)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int count = 0;
        do
        {
            // Counts cells that are null or have empty text; a scalar argument that is null or
            // empty counts once.
            object value = this.Evaluate(-1, false);
            if (value is int[])
            {
                int[] diapason = (int[])value;
                for (int i = diapason[0]; i <= diapason[2]; i++)
                {
                    for (int j = diapason[1]; j <= diapason[3]; j++)
                    {
                        object curr = GetCellValue(i, j, _currentSheet);
                        if (curr == null || curr.ToString() == string.Empty)
                            count++;
                    }
                }
            }
            else if (value == null || value.ToString() == string.Empty)
            {
                count++;
            }

            if (_source[_position - 1] == ')')
                return count;

        } while (_source[_position - 1] == ',');

        return null;
    }

    private object OperCOUNTA()
    {
        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int count = 0;
        do
        {
            // Counts cells and scalar arguments with non-empty text, so a cell holding 0 or a
            // single space counts.
            object value = this.Evaluate(-1, false);
            if (value is int[])
            {
                int[] diapason = (int[])value;
                for (int i = diapason[0]; i <= diapason[2]; i++)
                {
                    for (int j = diapason[1]; j <= diapason[3]; j++)
                    {
                        object curr = GetCellValue(i, j, _currentSheet);
                        if (curr != null && !(curr.ToString() == string.Empty))
                            count++;
                    }
                }
            }
            else if (value != null && value.ToString() != string.Empty)
            {
                count++;
            }

            if (_source[_position - 1] == ')')
                return count;

        } while (_source[_position - 1] == ',');

        return null;
    }

    private object OperCOUNTIF()
    {
        //COUNTIF(range, criteria)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int[] conditionDiapason, diapason;
        int i, j, k, n;
        CellRange mergedRange, conditionMergedRange;
        int count;
        object criteria;
        // The range is read with mode true. A criterion whose first character is not an operator
        // is matched by exact text; one that starts with an operator is appended to each cell's
        // text and evaluated as a formula.
        object range = this.Evaluate(-1, true);
        if (_source[_position - 1] != ',')
            return null;

        criteria = this.Evaluate(-1, false);
        if (!(range is int[]))
            return null;

        count = 0;
        if (criteria == null)
            return null;

        // Plain criteria count cells whose text equals the criterion's text, skipping the
        // non-top-left cells of merged areas in the same way as OperSUM.
        if (!this.IsLogicOperator(criteria.ToString()[0]))
        {
            diapason = (int[])range;
            for (i = diapason[0]; i <= diapason[2]; i++)
            {
                for (j = diapason[1]; j <= diapason[3]; j++)
                {
                    if ((diapason.Length == 5 ? _currentSheet.jlx()[diapason[4]] : _currentSheet).Cells[i - 1, j - 1].MergedRange != null)
                    {
                        mergedRange = (diapason.Length == 5 ? _currentSheet.jlx()[diapason[4]] : _currentSheet).Cells[i - 1, j - 1].MergedRange;
                        if (mergedRange.FirstColumnIndex + 1 >= diapason[1] && mergedRange.FirstColumnIndex + 1 <= diapason[3] && mergedRange.FirstColumnIndex + 1 != j
                            || mergedRange.FirstRowIndex + 1 >= diapason[0] && mergedRange.FirstRowIndex + 1 <= diapason[2] && mergedRange.FirstRowIndex + 1 != i)
                            continue;
                    }

                    object curr = GetCellValue(i, j, diapason.Length == 5 ? _currentSheet.jlx()[diapason[4]] : _currentSheet);
                    if (curr != null && curr.ToString() == criteria.ToString())
                        count++;
                }
            }
        }
        else
        {
            conditionDiapason = (int[])range;
            for (k = conditionDiapason[0]; k <= conditionDiapason[2]; k++)
            {
                for (n = conditionDiapason[1]; n <= conditionDiapason[3]; n++)
                {
                    if ((conditionDiapason.Length == 5 ? _currentSheet.jlx()[conditionDiapason[4]] : _currentSheet).Cells[k - 1, n - 1].MergedRange != null)
                    {
                        conditionMergedRange = (conditionDiapason.Length == 5 ? _currentSheet.jlx()[conditionDiapason[4]] : _currentSheet).Cells[k - 1, n - 1].MergedRange;
                        if (conditionMergedRange.FirstColumnIndex + 1 >= conditionDiapason[1] && conditionMergedRange.FirstColumnIndex + 1 <= conditionDiapason[3] && conditionMergedRange.FirstColumnIndex + 1 != n
                            || conditionMergedRange.FirstRowIndex + 1 >= conditionDiapason[0] && conditionMergedRange.FirstRowIndex + 1 <= conditionDiapason[2] && conditionMergedRange.FirstRowIndex + 1 != k)
                            continue;
                    }

                    object curr = GetCellValue(k, n, conditionDiapason.Length == 5 ? _currentSheet.jlx()[conditionDiapason[4]] : _currentSheet);
                    if (curr != null)
                    {
                        // The cell text plus criterion, such as 7 and '>5' forming '7>5', is run
                        // on the range's sheet with this evaluator's cell position through
                        // EvaluateOnce, so its list entry is removed again; only a result that
                        // parses as the int 1 counts.
                        FormulaEvaluator conditionEvaluator = new FormulaEvaluator(conditionDiapason.Length == 5 ? _currentSheet.jlx()[conditionDiapason[4]] : _currentSheet, curr.ToString() + criteria.ToString(), _currRow, _currCol);
                        object conditionResult = EvaluateOnce(conditionEvaluator);
                        int test;
                        if (conditionResult != null && int.TryParse(conditionResult.ToString(), out test) && test == 1)
                            count++;
                    }
                }
            }
        }

        return count;
    }

    private object OperSEARCH()
    {
        //Finds one text string within another.
        //Syntax

        //SEARCH(find_text,within_text,start_num)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Returns the zero-based index from string.IndexOf starting at start_num, which defaults
        // to 0 and is also zero-based, so 'b' in 'abcb' from 2 gives 3; no match returns the text
        // #VALUE! instead of null.
        object param1 = Evaluate(-1, false);

        if (_source[_position - 1] != ',')
            return null;

        object param2 = Evaluate(-1, false);
        object param3 = _source[_position - 1] != ')' ? Evaluate(-1, false) : (object)0;

        int firstSymbol = param2.ToString().IndexOf(param1.ToString(), Convert.ToInt32(param3));
        if (firstSymbol < 0)
            return "#VALUE!";
        else
            return firstSymbol;
    }

    private object OperAND()
    {
        // The AND function returns TRUE if all of its arguments are true. It returns FALSE if any one or more arguments are false. 

        //AND(logical1,[logical2],...) 

        bool withBrecket = false;
        // When _position is below 4, which happens only near the start of the formula, the result
        // is a bool; elsewhere it is the int 1 or 0, the form that comparisons and OperIF read
        // back as numbers.
        if (_position < 4)
            withBrecket = true;

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int counter = 1;

        do
        {
            // Every argument must parse as the int 1; null, text, 0 or 2 make the result 0, and
            // the loop still reads every argument so the cursor passes the whole call.
            object value = Evaluate(-1, false);
            int val;

            //false values
            if (value == null || !int.TryParse(value.ToString(), out val) || val != 1)
                counter = 0;

            if (_source[_position - 1] == ')')
            {
                if (!withBrecket)
                    return counter;

                return counter == 1 ? true : false;
            }

        } while (_source[_position - 1] == ',');

        return null;
    }

    private object OperISNUMBER()
    {
        //Figure out whether a data is a number
        //Syntax

        //ISNUMBER(value)

        bool withBrecket = false;
        // Same bool-or-int choice as OperAND, with a threshold of 9.
        if (_position < 9)
            withBrecket = true;

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);

        // Numeric text counts as a number, so "12" gives true; int, double and decimal values do
        // too, while null, DateTime and ranges do not.
        if (value is string)
        {
            double test;
            if (!double.TryParse((string)value, out test))
            {
                if (!withBrecket)
                    return 0;
                else
                    return false;
            }
            else
            {
                if (!withBrecket)
                    return 1;
                else
                    return true;
            }
        }
        else if (value is int || value is double || value is decimal)
        {
            if (!withBrecket)
                return 1;
            else
                return true;
        }

        if (!withBrecket)
            return 0;
        else
            return false;
    }

    private object OperISTEXT()
    {
        //Figure out if an argument is text data
        //Syntax

        //ISTEXT(value)

        bool withBrecket = false;
        // Same bool-or-int choice as OperAND, with a threshold of 7.
        if (_position < 7)
            withBrecket = true;

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);

        // Only strings that do not parse as numbers count as text, so "12" gives false and "abc"
        // true; non-string values give false.
        if (value is string)
        {
            double test;
            if (double.TryParse((string)value, out test))
            {
                if (!withBrecket)
                    return 0;
                else
                    return false;
            }
            else
            {
                if (!withBrecket)
                    return 1;
                else
                    return true;
            }
        }

        if (!withBrecket)
            return 0;
        else
            return false;
    }

    private object OperNOT()
    {
        //Changes FALSE to TRUE, or TRUE to FALSE. Syntax

        //NOT(logical)

        bool withBrecket = false;
        // Same bool-or-int choice as OperAND, with a threshold of 4.
        if (_position < 4)
            withBrecket = true;

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        object value = Evaluate(-1, false);

        // Only a value that parses as the int 0 gives true; null, text and any non-zero number
        // give false.
        if (value != null && int.TryParse(value.ToString(), out int test) && test == 0)
        {
            if (!withBrecket)
                return 1;
            else
                return true;
        }

        if (!withBrecket)
            return 0;
        else
            return false;
    }

    private object OperOR()
    {
        //OR(logical1,[logical2],...)

        bool withBrecket = false;
        // Same bool-or-int choice as OperAND, with a threshold of 3.
        if (_position < 3)
            withBrecket = true;

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        int result = 0;

        do
        {
            object value = Evaluate(-1, false);
            int test;
            // Any argument that parses as the int 1 makes the result 1; every argument is still
            // read so the cursor passes the whole call.
            if (value != null && int.TryParse(value.ToString(), out test) && test == 1)
                result = 1;

            if (_source[_position - 1] == ')')
            {
                if (!withBrecket)
                    return result;

                return result == 1 ? true : false;
            }
        } while (_source[_position - 1] == ',');

        return null;
    }

    private object OperRAND()
    {
        // The shared generator is seeded once from the current millisecond and reused by later
        // calls.
        if (_random == null)
            _random = new Random(DateTime.Now.Millisecond);

        // Requires '()' directly after the name, with nothing between the parentheses.
        if (_source[_position] == '(' && _source[_position + 1] == ')')
        {
            _position += 2;

            // Draws and discards _currRow + _currCol values first, so at row 3, column 2 five
            // values are skipped before the one returned; the generator's state carries over
            // between calls.
            for (int i = 0; i < _currRow + _currCol; i++)
                _random.Next();

            return _random.NextDouble();
        }

        return null;
    }

    private object OperISBLANK()
    {
        //figure out if an argument is blank, 'empty'
        //Syntax

        //ISBLANK(value)

        bool withBrecket = false;
        // Same bool-or-int choice as OperAND, with a threshold of 8.
        if (_position < 8)
            withBrecket = true;

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Blank means the argument evaluated to null, as an empty cell inside a larger formula
        // does; an empty string is not blank.
        if (Evaluate(-1, false) == null)
        {
            if (!withBrecket)
                return 1;
            else
                return true;
        }

        if (!withBrecket)
            return 0;
        else
            return false;
    }

    private object OperIFERROR()
    {
        //IFERROR(value,value_if_error)

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Both arguments are evaluated in every case so the cursor passes the whole call. An error
        // here means a null first argument, since exceptions are not caught, and that selects the
        // fallback.
        object value = Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object fallback = Evaluate(-1, false);
        if (value == null)
            return fallback;

        return value;
    }

    private object OperIF()
    {
        //IF(logical_test,value_if_true,[value_if_false])

        if (_source[_position] == '(')
            _position++;
        else
            return null;

        // Both branches are evaluated before the test so the cursor ends after the call; the false
        // value defaults to an empty string when the call closes after two arguments.
        object condition = Evaluate(-1, false);
        if (_source[_position - 1] != ',')
            return null;

        object trueValue = Evaluate(-1, false);
        object falseValue = _source[_position - 1] != ')' ? Evaluate(-1, false) : string.Empty;

        if (condition == null)
            return null;

        // Comparisons yield int, so their 1 and 0 are tested directly; other values are tested by
        // their text as a number, so 2.5 selects the true branch and 0 the false one, and text
        // that does not parse as a number selects the false branch.
        if (condition is int)
        {
            if ((int)condition != 0)
                return trueValue;
            return falseValue;
        }

        double number;
        if (double.TryParse(condition.ToString(), out number) && number != 0d)
            return trueValue;

        return falseValue;
    }
    #endregion
}
