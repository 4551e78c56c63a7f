/*
 * Evaluates spreadsheet formula text against a worksheet by scanning it left to right with a
 * character cursor, without building a syntax tree. NextToken peeks one token at position.
 * Evaluate folds the tokens into a single running value, recursing for parentheses, for the right
 * side of each operator (with a level that decides where that right side stops) and for function
 * arguments. Each built-in function method reads its own parenthesised arguments by calling
 * Evaluate and then checking which delimiter was just consumed. Cell values come from
 * GetCellValue, which re-evaluates formula cells and stores their results back through DrawObject;
 * ranges travel as int arrays of 1-based first row, first column, last row, last column, with an
 * optional fifth entry that selects the worksheet through GetParentBook(). The static
 * ActiveCellKeys list, shared by all evaluators, holds the formula texts currently being
 * evaluated, so re-entering one of them yields an empty result instead of endless recursion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

/// <summary>
/// Each instance evaluates one formula string. The cursor in position only moves forward, so a
/// second Evaluate call on the same instance continues from where the first one stopped instead of
/// starting over.
/// </summary>
sealed class FormulaEvaluator
{
    /// <summary>
    /// Worksheet that unqualified cell references, ranges and most function lookups resolve
    /// against. Sheet-qualified references and five-element ranges read from another sheet instead.
    /// </summary>
    Worksheet sheet;
    /// <summary>
    /// Formula text without its leading '='. It is empty when the same text was already being
    /// evaluated further up the call chain. Every index into this string is driven by position.
    /// </summary>
    string formula;
    /// <summary>
    /// 1-based row of the cell that owns the formula, or 0 for named formulas. ROW() with empty
    /// parentheses and the #xlUp constant return it, RAND uses it to decide how many draws to
    /// discard, and CountIf passes it to the evaluators it builds.
    /// </summary>
    int startRow;
    /// <summary>
    /// 1-based column of the owning cell, or 0 for named formulas. It is returned by the #xlDown
    /// constant and added to startRow in RAND.
    /// </summary>
    int startColumn;
    /// <summary>
    /// Cursor into formula. NextToken leaves it on any operator or delimiter it returns, so the
    /// consumer has to advance past that character itself. After Evaluate stops on a delimiter,
    /// formula[position - 1] is that delimiter, which is how every function method tells ',' (more
    /// arguments) from ')' (end of call).
    /// </summary>
    int position;
    /// <summary>
    /// Formula texts under evaluation, shared by every instance. It is keyed by text, not by cell,
    /// so two different cells holding identical formula text cannot be evaluated one inside the
    /// other: the inner one sees an empty formula. The list must be assigned before the first
    /// evaluator is constructed, because the constructor calls Contains on it.
    /// </summary>
    static internal List<string> ActiveCellKeys;

    /// <summary>
    /// Strips one leading '=' and registers the remaining text in ActiveCellKeys. Instances run
    /// through EvaluateOnce remove the text again afterwards; an instance used without EvaluateOnce
    /// leaves its text registered.
    /// </summary>
    public FormulaEvaluator(Worksheet proj, string form, int str, int stc)
    {
        sheet = proj;
        if (form.StartsWith("=")) formula = form.Substring(1); else formula = form;
        // A text that is already registered becomes the empty formula, so Evaluate returns
        // string.Empty at once. This is what ends a chain of cells whose formulas lead back to a
        // formula still being evaluated.
        if (ActiveCellKeys.Contains(formula))
            formula = string.Empty;
        else
            ActiveCellKeys.Add(formula);
        // Scanning always starts at the first character after the optional '='.
        position = 0;
        startRow = str;
        startColumn = stc;
    }

    /// <summary>
    /// Tokens treated as function names. Membership is an exact, case-sensitive string match, so a
    /// name written in another case is not called and falls through to the name lookups in
    /// Evaluate. Each entry also needs a branch in CallFunction; without one the call yields null,
    /// and the parenthesised arguments are then read as an ordinary group whose value replaces that
    /// null.
    /// </summary>
    static List<string> list = new List<string>{
        EmbeddedStrings.GetString(-1351912230), EmbeddedStrings.GetString(-1351912237), "OR", EmbeddedStrings.GetString(-1351912193),
        "ISTEXT", "AND", "ISNUMBER", EmbeddedStrings.GetString(-1351911665), "COUNTIF", "SUM", "SUMIF",
        EmbeddedStrings.GetString(-1351911588), EmbeddedStrings.GetString(-1351911600), "ROUND", EmbeddedStrings.GetString(-1351911562),
        "COUNTBLANK", "COUNT", "INDEX", "MID", EmbeddedStrings.GetString(-1351911498), EmbeddedStrings.GetString(-1351911507),
        "MAX", "MIN", EmbeddedStrings.GetString(-1351911476), "SLOPE", EmbeddedStrings.GetString(-1351911438),
        EmbeddedStrings.GetString(-1351911454), "RSQ", EmbeddedStrings.GetString(-1351911924), EmbeddedStrings.GetString(-1351911936),
        "TRIM", "LEFT", "RIGHT", EmbeddedStrings.GetString(-1351911851), "LEN", EmbeddedStrings.GetString(-1351911809),
        EmbeddedStrings.GetString(-1351911822), EmbeddedStrings.GetString(-1351911831), EmbeddedStrings.GetString(-1351911781), "PMT",
        EmbeddedStrings.GetString(-1351911805), EmbeddedStrings.GetString(-1351911752), EmbeddedStrings.GetString(-1351911759),
        EmbeddedStrings.GetString(-1351911772), "ROWS", EmbeddedStrings.GetString(-1351911730), EmbeddedStrings.GetString(-1351911740),
        "DATE", EmbeddedStrings.GetString(-1351911697), "EXP", EmbeddedStrings.GetString(-1351913200), EmbeddedStrings.GetString(-1351913156),
        EmbeddedStrings.GetString(-1351913173), EmbeddedStrings.GetString(-1351913123), EmbeddedStrings.GetString(-1351913141),
        EmbeddedStrings.GetString(-1351913096), "TODAY", "YEAR", "MONTH", "DAY", "HOUR", "NOW", EmbeddedStrings.GetString(-1351913046),
        EmbeddedStrings.GetString(-1351912996), EmbeddedStrings.GetString(-1351913010), "MATCH", EmbeddedStrings.GetString(-1351912972),
        EmbeddedStrings.GetString(-1351912983), "SQRT", "POWER", EmbeddedStrings.GetString(-1351913472), EmbeddedStrings.GetString(-1351913417),
        EmbeddedStrings.GetString(-1351913430), "ABS", EmbeddedStrings.GetString(-1351913388), EmbeddedStrings.GetString(-1351913345)};

    /// <summary>
    /// Shared generator for RAND. It is created on first use and kept for the rest of the process,
    /// so all evaluators draw from the same sequence.
    /// </summary>
    static Random rand = null;

    /// <summary>
    /// Reads tokens and keeps one running value in stack: each operand replaces it, and each
    /// operator combines it with a right side evaluated recursively. level says where to stop. At
    /// -1 it runs to a delimiter or the end; at 0 it also stops at =, &lt;, &gt;, + and -; at 1 it
    /// also stops at * and /; at 2 it stops at any operator. asReference makes a plain cell token
    /// yield {row, column} instead of the cell's value.
    /// </summary>
    public object Evaluate(int level, bool asReference)
    {
        // NextToken only peeks at operators and delimiters. Every branch below that consumes one
        // advances position itself before it reads the next token.
        string polsk = NextToken();
        // Starts as string.Empty, so an empty formula evaluates to string.Empty. A leading
        // operator is applied to this empty left side, which ApplyOperator treats as 0: "-5"
        // becomes 0 - 5 = -5.
        object stack = string.Empty;
        while (true)
        {
            // null means the cursor reached the end of the formula with nothing left to read.
            if (polsk == null) break;
            // '[' after a range indexes into it through Select. After any other value the cursor
            // jumps to the end of the formula and the whole expression becomes null.
            if (polsk.Length == 1 && polsk[0] == '[')
            {
                position++;
                if (stack is int[])
                {
                    stack = Select((int[])stack, asReference);
                    polsk = NextToken();
                }
                else
                {
                    position = formula.Length;
                    return null;
                }
            }
            else
            if (polsk.Length == 1 && polsk[0] == '(')
            {
                position++;
                // Parenthesised group: the nested call runs until it has consumed its ')', and its
                // value replaces the running value. In "(1+2)*3" the group yields 3 before '*' is
                // applied, giving 9.
                stack = Evaluate(-1, false);
                polsk = NextToken();
            }
            else
            if (polsk.Length == 1 && IsDelimiter(polsk[0]))
            {
                // ',', ')' or ']' ends this expression. The delimiter is consumed so that the
                // caller can inspect it at formula[position - 1].
                position++;
                break;
            }
            else
            if (polsk == string.Empty) break;
            else
            if (polsk.StartsWith("!"))//worksheet
            {
                // A token starting with '!' carries a worksheet name, which NextToken builds from
                // "Name!" or "'Name'!". The token after it must be a cell or a range on that
                // sheet.
                Worksheet pWsh;
                // The worksheet is looked up through GetParentBook().nsd().muk().Z with the name
                // after '!'. When that yields null, the next token is skipped and the value
                // becomes null.
                pWsh = sheet.GetParentBook().nsd().muk().Z(polsk.Substring(1));
                polsk = NextToken();
                int p1; int p2;
                // A single cell on the other sheet is read as a value at once, even when
                // asReference is set.
                if (pWsh != null && TryParseCell(polsk, out p1, out p2))
                {
                    stack = GetCellValue(p1, p2, pWsh);
                    polsk = NextToken();
                }
                else if (pWsh != null && polsk.Contains(':'))
                {
                    stack = ParseRange(polsk, pWsh);
                    if (stack != null)
                        stack = new int[] { ((int[])stack)[0], ((int[])stack)[1], ((int[])stack)[2], ((int[])stack)[3], pWsh.GetParentBook().nsk(pWsh.GetName()) };
                    polsk = NextToken();
                }
                else
                {
                    polsk = NextToken();
                    stack = null;
                }
            }
            else
            if (polsk.StartsWith("\""))
            {
                // String literal. NextToken returns the opening quote followed by the text up to
                // the closing quote, without the closing quote, so dropping the first character
                // leaves the bare text. There is no escape for a quote inside the text.
                stack = polsk.Substring(1);
                polsk = NextToken();
            }
            else
            if (list.Contains(polsk))
            {
                // Function names are checked before cell references. CallFunction starts reading
                // arguments at the '(' that is still under the cursor and returns with the cursor
                // just past the matching ')'.
                stack = CallFunction(polsk);
                polsk = NextToken();
            }
            else
            if (polsk.StartsWith("#"))
            {
                // '#' marks a named constant resolved by LookupConstant; unknown names give null.
                stack = LookupConstant(polsk.Substring(1));
                polsk = NextToken();
            }
            else
            if (polsk.StartsWith("'"))
            {
                // A leading apostrophe marks literal text. NextToken produces it when an
                // apostrophe run reaches a delimiter before any closing apostrophe.
                stack = polsk.Substring(1);
                polsk = NextToken();
            }
            else
            if (polsk.Contains(':'))
            {
                // Any other token containing ':' is a range on the current sheet. It becomes a
                // four-element array, or null when ParseRange cannot read it.
                stack = ParseRange(polsk, null);
                polsk = NextToken();
            }
            else
            if (polsk.Length < 3 && IsSign(polsk[0]))
            {
                //sign
                if (level >= 0)
                {
                    // At levels 0 and above, comparisons, '+' and '-' end the current right side.
                    // Together with ApplyOperator stepping position back, this makes "1+2+3" group
                    // as (1+2)+3: the first '+' receives only 2 as its right side, and the second
                    // '+' is then read again at the outer level, giving 6.
                    if (polsk[0] == '=' || polsk[0] == '>' || polsk[0] == '<' || polsk[0] == '+' || polsk[0] == '-')
                    {
                        position++;
                        break;
                    }
                }
                // Level 1 also ends at '*' and '/'. Level 2 ends at every operator, so a right
                // side evaluated at level 2 is a single operand. For "2+3*4", the right side of
                // '+' is evaluated at level 0, which does not stop at '*', so it is 12 and the
                // result is 14.
                if (level == 1 && (polsk[0] == '*' || polsk[0] == '/') || level == 2)
                {
                    position++;
                    break;
                }
                // r is passed as null, so ApplyOperator consumes the operator itself and evaluates
                // the right side.
                stack = ApplyOperator(stack, polsk, null);
                polsk = NextToken();
            }
            else
            if (TryParseCell(polsk, out int r, out int c) && r > 0)
            {
                // Reference form, used by function arguments that need a location: "B3" becomes
                // {3, 2}.
                if (asReference)
                    stack = new int[] { r, c };//link
                else
                {
                    stack = GetCellValue(r, c, sheet);
                    // When the whole formula is just this reference, an empty cell yields 0
                    // instead of null, so "=B2" over an empty B2 shows 0.
                    if (stack == null)
                        if (polsk == formula) stack = 0;
                }
                polsk = NextToken();
            }
            else if (double.TryParse(CultureInfo.CurrentCulture.TwoLetterISOLanguageName == EmbeddedStrings.GetString(-1352010710) ? polsk.Replace('.', ',') : polsk, out double number))
            {
                // Numeric literals are doubles. The results of +, -, * and / are decimals, and
                // Select expects a boxed int as a row index.
                stack = number;
                polsk = NextToken();
            }
            else
            {
                //named cell
                bool fou = false;
                // Anything else is treated as a name and tried in this order: the lists from each
                // worksheet's GetAutoFilter().Z(), the named formulas of the style table, the
                // DefinedName entries from GetStyleTable().muj(), and each worksheet's StyleSheet
                // entries. The first match wins, and a token that matches nothing becomes its own
                // text.
                foreach (Worksheet b in sheet.GetParentBook())
                {
                    // The first worksheet whose list contains the token is used, and its area is
                    // resolved by EvaluateNamedRange.
                    if (((IEnumerable<string>)b.GetAutoFilter().Z()).Contains(polsk))
                    {
                        stack = EvaluateNamedRange(polsk, b);
                        polsk = NextToken();
                        fou = true;
                        break;
                    }
                }
                if (fou == false)
                {
                    // Named formulas come from GetStyleTable().mus().Z(). The enumerator is
                    // disposed in the finally block when it implements IDisposable.
                    IEnumerator names = sheet.GetStyleTable().mus().Z(); //project defined names
                    try
                    {
                        while (names.MoveNext())
                        {
                            NamedFormula name = names.Current as NamedFormula;
                            if (name.Name() == polsk)
                            {
                                // The named formula's text is evaluated by a fresh evaluator. A
                                // non-null result is passed back to the name as text through
                                // name.Value.
                                stack = EvaluateName(name);
                                if (stack != null)
                                    name.Value(stack.ToString());
                                polsk = NextToken();
                                fou = true;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        (names as IDisposable)?.Dispose();
                    }
                }
                if (fou == false)
                {
                    //defined names
                    foreach (DefinedName name in sheet.GetStyleTable().muj())
                    {
                        if (name.u == polsk)
                        {
                            // The bounds from name.C are made 1-based by adding 1. The fifth
                            // element is nsk applied to the name of name.Z(), so later reads use
                            // that worksheet.
                            stack = new int[] { name.C.FirstRow() + 1, name.C.FirstColumn() + 1, name.C.LastRow() + 1, name.C.LastColumn() + 1, name.Z().GetParentBook().nsk(name.Z().GetName()) };
                            polsk = NextToken();
                            fou = true;
                            break;
                        }
                    }
                }
                if (fou == false)
                {
                    //worksheet defined names
                    foreach (Worksheet ws in sheet.GetParentBook())
                    {
                        // Sheet-level names are searched sheet by sheet. The inner break only
                        // leaves the current sheet's list, so the fou check after it is what stops
                        // the outer loop.
                        foreach (DefinedName name in ws.StyleSheet)
                        {
                            if (name.u == polsk)
                            {
                                stack = new int[] { name.C.FirstRow() + 1, name.C.FirstColumn() + 1, name.C.LastRow() + 1, name.C.LastColumn() + 1, name.Z().GetParentBook().nsk(name.Z().GetName()) };
                                polsk = NextToken();
                                fou = true;
                                break;
                            }
                        }
                        if (fou == true) break;
                    }
                    // No match anywhere: the token's own text becomes the value, so an unknown
                    // word evaluates to itself.
                    if (fou == false)
                    {
                        stack = polsk;
                        polsk = NextToken();
                    }
                }
            }
        }

        // This is the value of the last operand or operation. Ranges come back as int arrays, and
        // references come back as two-element arrays when asReference is set.
        return stack;
    }

    /// <summary>
    /// Evaluates the named formula's text against the current sheet with row and column 0. Any
    /// exception turns into null.
    /// </summary>
    object EvaluateName(NamedFormula name)
    {
        try
        {
            FormulaEvaluator r = new FormulaEvaluator(sheet, name.Value(), 0, 0);
            return EvaluateOnce(r);
        }
        catch
        {
        }
        return null;
    }

    /// <summary>
    /// Runs one full evaluation and unregisters the formula text in the finally block, even when
    /// Evaluate throws. Nothing is removed for an empty formula, so a text that was found already
    /// active stays registered for the outer evaluation that owns it.
    /// </summary>
    static object EvaluateOnce(FormulaEvaluator fe)
    {
        try
        {
            return fe.Evaluate(-1, false);
        }
        finally
        {
            if (fe.formula != string.Empty) ActiveCellKeys.Remove(fe.formula);
        }
    }

    /// <summary>
    /// Takes the bounds of sh.GetAutoFilter().Z(name).jgv(), which are 0-based. A one-cell area
    /// yields that cell's value; a larger one yields a five-element 1-based range tagged with sh's
    /// book index from nsk.
    /// </summary>
    object EvaluateNamedRange(string name, Worksheet sh)
    {
        // A null sheet means the current one.
        if (sh == null) sh = sheet;
        if (sh.GetAutoFilter().Z(name).jgv().FirstColumn() == sh.GetAutoFilter().Z(name).jgv().LastColumn()
        && sh.GetAutoFilter().Z(name).jgv().FirstRow() == sh.GetAutoFilter().Z(name).jgv().LastRow())
        {
            return GetCellValue(sh.GetAutoFilter().Z(name).jgv().FirstRow() + 1, sh.GetAutoFilter().Z(name).jgv().FirstColumn() + 1, sh);
        }
        else
        {
            return new int[] { sh.GetAutoFilter().Z(name).jgv().FirstRow() + 1
                       , sh.GetAutoFilter().Z(name).jgv().FirstColumn() + 1
                       , sh.GetAutoFilter().Z(name).jgv().LastRow() + 1
                       , sh.GetAutoFilter().Z(name).jgv().LastColumn() + 1
                       , sh.GetParentBook().nsk(sh.GetName())
            };
        }
    }

    /// <summary>
    /// Accepts three forms, tried in order: cell to cell ("$B$2:$D$4" gives {2, 2, 4, 4}), row
    /// numbers, and column letters. It returns a four-element array, or null when neither part
    /// fits. The caller adds a sheet index when the range came with a sheet name.
    /// </summary>
    object ParseRange(string e, Worksheet sh)
    {
        //$B$2:$D$4
        string[] parts = e.Split(':');
        if (parts.Length == 2 && TryParseCell(parts[0], out int r1, out int c1) && TryParseCell(parts[1], out int r2, out int c2))
        {
            // Both ends parsed as bare columns with row 0, as in "A:C". The rows then come from
            // the used range of the sheet, giving {first used row + 1, 1, last used row + 1, 3}.
            if (r1 == 0 && r2 == 0)
            {
                CellRange wsh = (sh == null ? sheet : sh).GetUsedRange(false);
                return new int[] { wsh.FirstRow() + 1, c1, wsh.LastRow() + 1, c2 };
            }
            // If only one end has a row, the 0 of the other end is kept as it is.
            return new int[] { r1, c1, r2, c2 };
        }
        // Row-only form such as "2:5". Digits fail TryParseCell because no column letter comes
        // before them, so this branch takes rows 2 to 5 and takes the columns from
        // SheetLayout.ComputeBounds called with 1000, adding 1 to its start and end.
        if (parts.Length == 2 && Int32.TryParse(parts[0], out int ri) && Int32.TryParse(parts[1], out int ci))
        {
            Span2 r = SheetLayout.ComputeBounds((sh != null ? sh : sheet), 1000);
            return new int[] { ri, r.GetStart().Z() + 1, ci, r.GetEnd().Z() + 1 };
        }
        // Column-only fallback. The rows come from the same kind of ComputeBounds result, and both
        // parts must consist only of uppercase letters.
        Span2 rr = SheetLayout.ComputeBounds((sh != null ? sh : sheet), 1000);
        if (TryParseColumn(parts[0], out int cc) && TryParseColumn(parts[1], out int rc))
        {
            return new int[] { rr.GetStart().u() + 1, cc, rr.GetEnd().u() + 1, rc };
        }

        return null;
    }

    /// <summary>
    /// Reads uppercase letters as a base-26 column number with A = 1: "AB" gives 1 * 26 + 2 = 28.
    /// Any other character, including lowercase letters and digits, makes it fail; an empty string
    /// succeeds with 0.
    /// </summary>
    private bool TryParseColumn(string e, out int c)
    {
        c = 0;
        foreach (char ch in e)
        {
            if (ch < 'A' || ch > 'Z') return false;
            // ch - 64 maps 'A' (code 65) to 1 and 'Z' to 26.
            c = c * 26 + (ch - 64);
        }
        return true;
    }

    /// <summary>
    /// Combines the left value l with operator o. When r is null, the operator is still under the
    /// cursor: it is consumed here, and the right side is evaluated at a level derived from the
    /// operator. When r is given, as SumIfs does, no parsing happens. Arithmetic and ordering parse
    /// the text of both sides with decimal.TryParse under the current culture; null or empty sides
    /// count as 0.
    /// </summary>
    object ApplyOperator(object l, string o, object r)
    {
        //string [ 4 * 5 ]
        bool b;
        decimal dl = 0, dr = 0;
        if (r == null)
        {
            position++;
            // '&' reads a single operand (level 2). '+' and '-' read up to the next comparison or
            // additive operator (level 0). The two operators matched against stored strings use
            // level 1, and any other operator reads to the end of the current expression (level
            // -1).
            r = Evaluate(o == "&" ? 2 : o == EmbeddedStrings.GetString(-1352013781) || o == EmbeddedStrings.GetString(-1352030071) ? 1 : o == "+" || o == "-" ? 0 : -1, false);
            // Steps back onto the operator or delimiter that ended the right side, so the
            // enclosing Evaluate reads it next. At the end of the text there is nothing to step
            // back onto, so position stays at the end.
            if (position < formula.Length) position--;
        }
        if (o != null)
        {
            switch (o.Length)
            {
                case 1:
                    switch (o[0])
                    {
                        // Number against number compares numerically. A left side that is not a
                        // number gives 1 when the right side is a number and 0 otherwise, and a
                        // number on the left against text on the right gives 0. So "abc">5 is 1
                        // and 5>"abc" is 0.
                        case '>':
                            if (l == null || l == string.Empty) l = 0;
                            if (r == null || r == string.Empty) r = 0;
                            b = decimal.TryParse(l.ToString(), out dl);
                            if (b) b = decimal.TryParse(r.ToString(), out dr); else return decimal.TryParse(r.ToString(), out dr) == true ? 1 : 0;
                            if (b)
                                return dl > dr ? 1 : 0;
                            else
                                return 0;
                        // Mirror of '>': text on the left against a number gives 0, a number
                        // against text gives 1, and text against text gives 1.
                        case '<':
                            if (l == null || l == string.Empty) l = 0;
                            if (r == null || r == string.Empty) r = 0;
                            b = decimal.TryParse(l.ToString(), out dl);
                            if (b) b = decimal.TryParse(r.ToString(), out dr); else return decimal.TryParse(r.ToString(), out dr) == true ? 0 : 1;
                            if (b)
                                return dl < dr ? 1 : 0;
                            else
                                return 1;
                        // Equality compares the text of both sides, so 3 and "3" are equal, but
                        // values whose text differs, such as a decimal 3.0 and the number 3, are
                        // not. A null, empty or stored-string left side, and a null or
                        // stored-string right side, count as 0.
                        case '=':
                            if (l == null || l == string.Empty || l == (object)EmbeddedStrings.GetString(-1351913337)) l = 0;
                            if (r == null || r == (object)EmbeddedStrings.GetString(-1351913337)) r = 0;
                            if (r is string)
                            {
                                // When the right side is the text true or false in any letter
                                // case, both sides are lowercased, so these texts compare without
                                // regard to case.
                                if (((string)r).ToLowerInvariant() == "true" || ((string)r).ToLowerInvariant() == "false")
                                {
                                    l = l.ToString().ToLowerInvariant();
                                    r = r.ToString().ToLowerInvariant();
                                }
                            }
                            return l.ToString().Equals(r.ToString()) ? 1 : 0;
                        // Addition is done in decimal, so "0.1+0.2" gives exactly 0.3. A side that
                        // does not parse as a number makes the result null.
                        case '+':
                            if (l == null || l == string.Empty) l = 0;
                            if (r == null || r == string.Empty) r = 0;
                            b = decimal.TryParse(l.ToString(), out dl) && decimal.TryParse(r.ToString(), out dr);
                            if (b)
                                return dl + dr;
                            else
                                return null;
                        case '-':
                            if (l == null || l == string.Empty) l = 0;
                            if (r == null || r == string.Empty) r = 0;
                            b = decimal.TryParse(l.ToString(), out dl) && decimal.TryParse(r.ToString(), out dr);
                            if (b)
                                return dl - dr;
                            else
                                return null;
                        case '*':
                            if (l == null || l == string.Empty) l = 0;
                            if (r == null || r == string.Empty) r = 0;
                            b = decimal.TryParse(l.ToString(), out dl) && decimal.TryParse(r.ToString(), out dr);
                            if (b)
                                return dl * dr;
                            else
                                return null;
                        // A zero right side makes decimal division throw DivideByZeroException;
                        // GetCellValue discards exceptions raised while it evaluates a cell.
                        case '/':
                            if (l == null || l == string.Empty) l = 0;
                            if (r == null || r == string.Empty) r = 0;
                            b = decimal.TryParse(l.ToString(), out dl) && decimal.TryParse(r.ToString(), out dr);
                            if (b)
                                return dl / dr;
                            else
                                return null;
                        // '^' returns a double from Math.Pow rather than a decimal: 2^10 gives
                        // 1024.
                        case '^':
                            if (l == null || l == string.Empty) l = 0;
                            if (r == null || r == string.Empty) r = 0;
                            b = decimal.TryParse(l.ToString(), out dl) && decimal.TryParse(r.ToString(), out dr);
                            if (b)
                                return Math.Pow((double)dl, (double)dr);
                            else
                                return null;
                        // Concatenation joins the text of both sides. A DateTime on the right is
                        // first turned into its OLE Automation serial number, and a null on either
                        // side gives null.
                        case '&':
                            if (l != null && r != null)
                            {
                                if (r is DateTime) r = ((DateTime)r).ToOADate();
                                return l.ToString() + r.ToString();
                            }
                            return null;
                    }
                    break;
                // Two-character operators are matched against stored strings. The first returns 1
                // when left >= right, the second when left <= right, and the third when the two
                // texts differ. Each uses the same null, empty and text-versus-number rules as its
                // one-character counterpart.
                case 2:
                    if (o == EmbeddedStrings.GetString(-1351913376))
                    {
                        if (l == null || l == string.Empty) l = 0;
                        if (r == null || r == string.Empty) r = 0;
                        b = decimal.TryParse(l.ToString(), out dl);
                        if (b) b = decimal.TryParse(r.ToString(), out dr); else return decimal.TryParse(r.ToString(), out dr) == true ? 1 : 0;
                        if (b)
                            return dl >= dr ? 1 : 0;
                        else
                            return 0;
                    }
                    if (o == EmbeddedStrings.GetString(-1351913319))
                    {
                        if (l == null || l == string.Empty) l = 0;
                        if (r == null || r == string.Empty) r = 0;
                        b = decimal.TryParse(l.ToString(), out dl);
                        if (b) b = decimal.TryParse(r.ToString(), out dr); else return decimal.TryParse(r.ToString(), out dr) == true ? 0 : 1;
                        if (b)
                            return dl <= dr ? 1 : 0;
                        else
                            return 1;
                    }
                    if (o == EmbeddedStrings.GetString(-1351913330))
                    {
                        if (l == null || l == string.Empty) l = 0;
                        if (r == null || r == string.Empty) r = 0;
                        if (r is string)
                        {
                            if (((string)r).ToLowerInvariant() == "true" || ((string)r).ToLowerInvariant() == "false")
                            {
                                l = l.ToString().ToLowerInvariant();
                                r = r.ToString().ToLowerInvariant();
                            }
                        }
                        return l.ToString().Equals(r.ToString()) == false ? 1 : 0;
                    }
                    break;
            }
        }
        // Unknown operators and a null operator give null.
        return null;
    }

    /// <summary>
    /// Reads the cell at 1-based row r and column u of p; GetCell receives the 0-based indexes. If
    /// the cell has a jwd() object, the text from jwd().lwh() is evaluated as a formula by a fresh
    /// evaluator that starts at r and u, and a non-null result is stored back with DrawText(null)
    /// followed by DrawObject. Exceptions raised during that evaluation are discarded. Both return
    /// paths re-read the value through sKFgZ(), turning a TextPartCollection into plain text.
    /// </summary>
    internal static object GetCellValue(int r, int u, Worksheet p)
    {
        object rt = null;
        // Every read of a formula cell evaluates it again, so scanning a range of formula cells
        // repeats their evaluation on each scan.
        if (p.GetSelection().GetCell(r - 1, u - 1).jwd() != null)
        {
            rt = ((Renderer)p.GetSelection().GetCell(r - 1, u - 1)).sKFgZ();
            try
            {
                rt = EvaluateOnce(new FormulaEvaluator(p, p.GetSelection().GetCell(r - 1, u - 1).jwd().lwh(), r, u));
                if (rt != null)
                {
                    p.GetSelection().GetCell(r - 1, u - 1).DrawText((string)null);
                    p.GetSelection().GetCell(r - 1, u - 1).DrawObject(rt);
                }
                else
                {
                    p.GetSelection().GetCell(r - 1, u - 1).DrawText((string)null);
                    rt = ((Renderer)p.GetSelection().GetCell(r - 1, u - 1)).sKFgZ();
                }
            }
            catch
            {
            }
        }
        // A TextPartCollection is flattened to its ToString text so that callers can compare it as
        // a string.
        if (((Renderer)p.GetSelection().GetCell(r - 1, u - 1)).sKFgZ() is TextPartCollection)
        {
            return (((Renderer)p.GetSelection().GetCell(r - 1, u - 1)).sKFgZ() as TextPartCollection).ToString();
        }
        else
        {
            rt = ((Renderer)p.GetSelection().GetCell(r - 1, u - 1)).sKFgZ();
            return rt;
        }
    }

    //functions
    object CallFunction(string t)
    {
        if (t == null) return null;
        // Names written out literally are dispatched by this switch, and the rest by comparison
        // with stored strings below. Each handler starts with the cursor on the '(' after the name
        // and leaves it just past the closing ')'. The name ROUND goes to Ground, a stored name
        // goes to Round, and two stored names both lead to Concatenate.
        switch (t)
        {
            case "OR":
                return Or();
            case "ISTEXT":
                return IsText();
            case "AND":
                return And();
            case "ISNUMBER":
                return IsNumber();
            case "COUNTIF":
                return CountIf();
            case "SUM":
                return Sum();
            case "SUMIF":
                return Sumif();
            case "ROUND":
                return Ground();
            case "COUNTBLANK":
                return Countblank();
            case "COUNT":
                return Count();
            case "INDEX":
                return Index();
            case "MID":
                return Mid();
            case "MAX":
                return Max();
            case "MIN":
                return Min();
            case "SLOPE":
                return Slope();
            case "RSQ":
                return Rsq();
            case "TRIM":
                return Trim();
            case "LEFT":
                return Left();
            case "RIGHT":
                return Right();
            case "LEN":
                return Len();
            case "PMT":
                return Pmt();
            case "ROWS":
                return Rows();
            case "DATE":
                return Date();
            case "EXP":
                return Exp();
            case "TODAY":
                return Today();
            case "YEAR":
                return Year();
            case "MONTH":
                return Month();
            case "DAY":
                return Day();
            case "HOUR":
                return Hour();
            case "NOW":
                return Now();
            case "MATCH":
                return Match();
            case "SQRT":
                return Sqrt();
            case "POWER":
                return Power();
            case "ABS":
                return Abs();
        }
        // The stored-string comparisons run only when the switch found no case.
        if (t == EmbeddedStrings.GetString(-1351912230)) return If();
        if (t == EmbeddedStrings.GetString(-1351912237)) return Rand();
        if (t == EmbeddedStrings.GetString(-1351912193)) return Not();
        if (t == EmbeddedStrings.GetString(-1351911665)) return Search();
        if (t == EmbeddedStrings.GetString(-1351911588)) return SumSquares();
        if (t == EmbeddedStrings.GetString(-1351911600)) return Round();
        if (t == EmbeddedStrings.GetString(-1351911562)) return Counta();
        if (t == EmbeddedStrings.GetString(-1351911498)) return CellInfo();
        if (t == EmbeddedStrings.GetString(-1351911507)) return Find();
        if (t == EmbeddedStrings.GetString(-1351911476)) return Avg();
        if (t == EmbeddedStrings.GetString(-1351911438)) return Intercept();
        if (t == EmbeddedStrings.GetString(-1351911454)) return Steyx();
        if (t == EmbeddedStrings.GetString(-1351911924)) return Correl();
        if (t == EmbeddedStrings.GetString(-1351911936)) return Unsupported();
        if (t == EmbeddedStrings.GetString(-1351911851)) return Value();
        if (t == EmbeddedStrings.GetString(-1351911809)) return ValueKind();
        if (t == EmbeddedStrings.GetString(-1351911822)) return Text();
        if (t == EmbeddedStrings.GetString(-1351911831)) return IfError();
        if (t == EmbeddedStrings.GetString(-1351911781)) return IsBlank();
        if (t == EmbeddedStrings.GetString(-1351911805)) return PresentValue();
        if (t == EmbeddedStrings.GetString(-1351911752)) return FutureValue();
        if (t == EmbeddedStrings.GetString(-1351911759)) return Ppmt();
        if (t == EmbeddedStrings.GetString(-1351911772)) return Ipmt();
        if (t == EmbeddedStrings.GetString(-1351911730)) return Row();
        if (t == EmbeddedStrings.GetString(-1351911740)) return AddMonths();
        if (t == EmbeddedStrings.GetString(-1351911697)) return Passthrough();
        if (t == EmbeddedStrings.GetString(-1351913200)) return Stdev();
        if (t == EmbeddedStrings.GetString(-1351913156)) return Concatenate();
        if (t == EmbeddedStrings.GetString(-1351913173)) return VLookup();
        if (t == EmbeddedStrings.GetString(-1351913123)) return Concatenate();
        if (t == EmbeddedStrings.GetString(-1351913141)) return Substitute();
        if (t == EmbeddedStrings.GetString(-1351913096)) return Upper();
        if (t == EmbeddedStrings.GetString(-1351913046)) return DateDif();
        if (t == EmbeddedStrings.GetString(-1351912996)) return EndOfMonth();
        if (t == EmbeddedStrings.GetString(-1351913010)) return HLookup();
        if (t == EmbeddedStrings.GetString(-1351912972)) return Offset();
        if (t == EmbeddedStrings.GetString(-1351912983)) return EmptyResult();
        if (t == EmbeddedStrings.GetString(-1351913472)) return Repeat();
        if (t == EmbeddedStrings.GetString(-1351913417)) return Rank();
        if (t == EmbeddedStrings.GetString(-1351913430)) return Lower();
        if (t == EmbeddedStrings.GetString(-1351913388)) return NoResult();
        if (t == EmbeddedStrings.GetString(-1351913345)) return SumIfs();

        // An unmatched name gives null without consuming anything.
        return null;
    }

    /// <summary>
    /// Returns the next token. For an operator or delimiter, position is left on that character (on
    /// its second character for "&lt;=", "&gt;=" and "&lt;&gt;"), and the caller advances past it.
    /// Words, numbers, cell references and ranges are collected as one run until an operator,
    /// delimiter, quote or '!' appears. Spaces are skipped and do not split a run, so "A 1" reads
    /// as "A1". At the end of the formula it returns null if nothing was collected.
    /// </summary>
    string NextToken()
    {
        string result = string.Empty;
        while (true)
        {
            if (position >= formula.Length)
            {
                if (result != string.Empty) return result;
                return null;
            }
            // A double quote first ends any pending run. Otherwise the quoted text is returned
            // with one leading quote and no closing quote, and the cursor ends after the closing
            // quote.
            if (formula[position] == '"')
            {
                if (result != string.Empty) return result;
                position++;
                result += "\"";
                while (formula[position] != '"') result += formula[position++];
                position++;
                return result;
            }
            // Apostrophes quote sheet names: "'My Sheet'!A1" yields "!My Sheet" and leaves the
            // cursor on A1. If a delimiter follows a character before the closing apostrophe, the
            // text read so far is returned with a leading apostrophe, which Evaluate treats as
            // literal text. Quoted text that is not followed by '!' stays in the run being built.
            if (formula[position] == '\'')
            {
                if (result != string.Empty) return result;
                position++;
                while (formula[position] != '\'')
                {
                    result += formula[position++];
                    if (IsDelimiter(formula[position])) return "'" + result;
                }
                position++;

                if (formula[position] == '!')
                {
                    position++;
                    return "!" + result;
                }
            }
            // Unquoted sheet name: "Sheet2!B3" yields "!Sheet2" here and "B3" on the next call.
            if (formula[position] == '!')
            {
                position++;
                return "!" + result;
            }
            // Spaces are dropped wherever they occur outside quotes.
            if (formula[position] == ' ')
                position++;
            else
            if (IsDelimiter(formula[position]) || IsSign(formula[position]))
            {
                // An operator or delimiter ends a pending run. If nothing was pending, it is
                // returned as a one-character token, or as a two-character token for the pairs
                // handled below.
                if (result != string.Empty) return result;
                char ch = formula[position];
                result = ch.ToString();
                if (formula.Length - 1 > position && formula[position + 1] == '=')
                {
                    //sign work <=  >=
                    if (result == ">" || result == "<")
                    {
                        result = result + "=";
                        position++;
                    }
                }
                if (formula.Length - 1 > position && formula[position + 1] == '>' && result == "<")
                {
                    //sign work <>
                    result = result + ">";
                    position++;
                }
                return result;
            }
            else
            {
                result += formula[position];
                position++;
            }
        }
    }

    /// <summary>
    /// Operator characters. '-' is among them, so a minus ends a run: "A1-1" reads as "A1", "-",
    /// "1".
    /// </summary>
    bool IsSign(char c)
    {
        switch (c)
        {
            case '=':
            case '<':
            case '>':
            case '+':
            case '-':
            case '*':
            case '/':
            case '^':
            case '&':
                return true;
        }
        return false;
    }

    /// <summary>
    /// Parses a reference such as "B3", "$B$3" or "B$3" into a 1-based row and column. Letters
    /// build up the column in base 26, digits build up the row, and '$' is skipped. A digit before
    /// any letter fails, so "12" is not a cell, and a letter after digits fails as well. Letters
    /// alone succeed with row 0, which callers treat as a whole column.
    /// </summary>
    bool TryParseCell(string str, out int r, out int c)
    {
        r = 0;
        c = 0;
        bool r1 = false;
        bool r2 = false;
        foreach (char ch in str)
        {
            if (r1)
            {
                if (ch < '0' || ch > '9') return false;
                else r = r * 10 + (ch - 48);
            }
            else
                if (ch == '$')
            {
                // The second '$' switches to row digits, so "$B$3" reads the same as "B3".
                if (r2)
                    r1 = true;
                else
                    r2 = true;
            }
            else
                if (ch >= '0' && ch <= '9')
            {
                if (c == 0) return false;
                else
                {
                    r1 = true;
                    r = r * 10 + (ch - 48);
                }
            }
            else
            {
                if (ch >= 'A' && ch <= 'Z')
                    c = c * 26 + (ch - 64);
                else
                    return false;
            }
        }
        // Fails only when the input holds neither letters nor digits, such as an empty string or a
        // lone '$'.
        if (r == 0 && c == 0) return false;
        return true;
    }

    /// <summary>
    /// Characters that end an expression or open a group or an index. ':' is not among them, so a
    /// range such as "A1:B2" stays one token.
    /// </summary>
    private bool IsDelimiter(char ch)
    {
        switch (ch)
        {
            case '(':
            case ')':
            case '[':
            case ']':
            case ',':
                return true;
        }
        return false;
    }

    /// <summary>
    /// Resolves '#' constants. xlUp and xlDown return the owning cell's row and column, while
    /// xlLeft and xlRight return their own names, which Select maps to the first and last row of a
    /// range.
    /// </summary>
    object LookupConstant(string a)
    {
        switch (a)
        {
            case "xlUp":
                return startRow;
            case "xlDown":
                return startColumn;
            case "xlLeft":
                return "xlLeft";
            case "xlRight":
                return "xlRight";
        }
        return null;
    }

    /// <summary>
    /// Indexes a range after its '[' has been consumed. "[]" returns the range without its first
    /// row. "[row]" gives that single row of the range, and "[[row],[col]]" picks one cell. The row
    /// must be a boxed int between the range's first and last row; the #xlLeft and #xlRight names
    /// map to those two rows. The column may be an int, a reference whose column is used, or text
    /// matched against the cells of the range's first row. When ss is set, the cell form returns
    /// {row, column} instead of the value.
    /// </summary>
    object Select(int[] aro, bool ss)
    {
        object rt, ss1;
        int dd;
        bool n = false;
        if (formula[position] == ']')
        {
            position++;
            // aro[4] is read here, so this form needs a range that carries a sheet index: {1, 1,
            // 5, 3, 0} becomes {2, 1, 5, 3, 0}.
            return new int[] { aro[0] + 1, aro[1], aro[2], aro[3], aro[4] };
        }
        if (formula[position] == '[')
        {
            n = true;
            position++;
        }
        rt = Evaluate(-1, false);
        ss1 = null;
        if (n)
        {
            // The two-index form must go on with "," and "[" after the row's closing bracket;
            // anything else yields null.
            if (formula[position] != ',') return null;
            position++;
            if (formula[position] != '[') return null;
            position++;
            ss1 = Evaluate(-1, false);
        }
        // Steps over one more character, which is the outer ']' in the two-index form.
        position++;
        if (rt == null) return null;
        if (rt.ToString() == "xlLeft") rt = aro[0];
        if (rt.ToString() == "xlRight") rt = aro[2];
        if (rt is int && (int)rt >= aro[0] && (int)rt <= aro[2])
        {
            if (!n)
                if (aro.Length == 5)
                    return new int[] { (int)rt, aro[1], (int)rt, aro[3], aro[4] };
                else
                    return new int[] { (int)rt, aro[1], (int)rt, aro[3] };
            else
            {
                if (ss1 == null) return null;
                if (ss1 is int)
                {
                    if ((int)ss1 >= aro[1] && (int)ss1 <= aro[3])
                        if (ss) return new int[] { (int)rt, (int)ss1 };
                        else return GetCellValue((int)rt, (int)ss1, (aro.Length == 5 ? sheet.GetParentBook()[aro[4]] : sheet));
                    else return null;
                }
                else if (ss1 is int[])
                {
                    if (((int[])ss1)[1] >= aro[1] && ((int[])ss1)[1] <= aro[3])
                        if (ss) return new int[] { (int)rt, ((int[])ss1)[1] };
                        else return GetCellValue((int)rt, ((int[])ss1)[1], (aro.Length == 5 ? sheet.GetParentBook()[aro[4]] : sheet));
                    else return null;
                }
                else
                {
                    object re;
                    // Header match: quotes are removed from both sides, and a cell also matches
                    // when its text with commas removed equals the key, so a header shown as 1,000
                    // matches the key 1000.
                    string st = ss1.ToString().Replace("\"", string.Empty);
                    Worksheet p = (aro.Length == 5 ? sheet.GetParentBook()[aro[4]] : sheet);
                    for (dd = aro[1]; dd <= aro[3]; dd++)
                    {
                        re = GetCellValue(aro[0], dd, p);
                        if (re != null)
                        {
                            if (re.ToString().Replace("\"", string.Empty) == st || re.ToString().Replace("\"", string.Empty).Replace(",", string.Empty) == st)
                            {
                                if (ss) return new int[] { (int)rt, dd };
                                else return GetCellValue((int)rt, dd, (aro.Length == 5 ? sheet.GetParentBook()[aro[4]] : sheet));
                            }
                        }
                    }
                    return null;
                }
            }
        }
        return null;
    }

    object EmptyResult()
    {
        return null;
    }

    /// <summary>
    /// OFFSET(ref, rows, cols[, height[, width]]). A 1-by-1 result returns the shifted cell value,
    /// or 0 when empty; otherwise a range that starts at the shifted cell and spans height rows and
    /// width columns, e.g. B2 with 1,1,2,3 gives {3,3,4,5}.
    /// </summary>
    object Offset()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        // The reference is read at level 0 with asReference, so a single cell comes back as {row,
        // column}; only its first two entries serve as the origin.
        object reference = Evaluate(0, true);
        if (formula[position - 1] != ',') return null;
        object width, height;
        object rows = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object cols = Evaluate(-1, false);
        width = 1;
        height = 1;
        // Height and then width are read only while the previous argument ended with ','; each one
        // not given stays 1.
        if (formula[position - 1] == ',')
            height = Evaluate(-1, false);
        if (formula[position - 1] == ',')
            width = Evaluate(-1, false);
        int dr, dc;
        if (rows != null && cols != null && int.TryParse(rows.ToString(), out dr) && int.TryParse(cols.ToString(), out dc) && reference != null && reference is int[])
        {
            ar = (int[])reference;
            // Dimensions are compared as text, so only a text of exactly "1" for both means a
            // single cell. A literal 1 parses to a double whose text is also "1".
            if (width.ToString() == "1" && height.ToString() == "1")
                return GetCellValue(ar[0] + dr, ar[1] + dc, sheet) ?? (object)0;
            return new int[] { ar[0] + dr, ar[1] + dc, ar[0] + dr + int.Parse(height.ToString()) - 1, ar[1] + dc + int.Parse(width.ToString()) - 1 };
        }
        return null;
    }

    /// <summary>
    /// Scans the range row by row for the first cell whose text equals the lookup value's text, and
    /// returns its 1-based position in row-major order: in a range of 2 rows by 3 columns, a hit in
    /// the second row and second column gives 1 * 3 + 2 = 5. A hit counts only when the type
    /// argument's text equals one of two stored strings; otherwise scanning goes on and the result
    /// is null.
    /// </summary>
    object Match()
    {
        //=MATCH(lookup_value, lookup_array, match_type)
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int r, c;
        object range, type;
        object value = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        // Level 0 with asReference keeps a multi-cell range argument as an int array.
        range = Evaluate(0, true);
        if (formula[position - 1] != ',') return null;
        type = Evaluate(-1, false);
        if (type != null && value != null && range != null && range is int[])
        {
            object cell;
            string key = value.ToString();
            ar = (int[])range;
            for (r = ar[0]; r <= ar[2]; r++)
            {
                for (c = ar[1]; c <= ar[3]; c++)
                {
                    // A fifth element selects the worksheet by book index; otherwise the current
                    // sheet is read.
                    cell = GetCellValue(r, c, ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet);
                    if (cell != null && cell.ToString() == key)
                    {
                        if (type.ToString() == EmbeddedStrings.GetString(-1351913337) || type.ToString() == EmbeddedStrings.GetString(-1352016283))
                            return (r - ar[0]) * (ar[3] - ar[1] + 1) + (c - ar[1] + 1);
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Scans every cell of the range for the key. On the first hit it returns the cell in the same
    /// column at the index-th row of the range, counting from 1. All four arguments must be present
    /// and separated by commas, and a match counts only when the fourth equals a stored string.
    /// </summary>
    object HLookup()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int r, c;
        object range;
        object value = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        range = Evaluate(0, true);
        if (formula[position - 1] != ',') return null;
        object index = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object exact = Evaluate(-1, false);
        object cell;
        string key;
        int row;
        if (exact != null && value != null && range != null && index != null && range is int[] && int.TryParse(index.ToString(), out row))
        {
            key = value.ToString();
            ar = (int[])range;
            for (r = ar[0]; r <= ar[2]; r++)
            {
                for (c = ar[1]; c <= ar[3]; c++)
                {
                    cell = GetCellValue(r, c, ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet);
                    if (cell != null && cell.ToString() == key && exact.ToString() == EmbeddedStrings.GetString(-1351913337))
                        return GetCellValue(ar[0] + row - 1, c, ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Scans only the first column of the range, top to bottom, and returns the cell in the
    /// matching row at the index-th column of the range, counting from 1: for a range starting at
    /// column 2 with index 3, the value comes from column 4.
    /// </summary>
    object VLookup()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int r, c;
        object exact;
        object range;
        object value = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        range = Evaluate(0, true);
        if (formula[position - 1] != ',') return null;
        object index = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        exact = Evaluate(-1, false);
        object cell;
        string key;
        int column;
        if (exact != null && value != null && range != null && index != null && range is int[] && int.TryParse(index.ToString(), out column))
        {
            // An empty fourth argument is replaced by the stored string that lets a match count.
            if (exact.ToString() == string.Empty)
                exact = EmbeddedStrings.GetString(-1351913337);
            key = value.ToString();
            ar = (int[])range;
            for (r = ar[0]; r <= ar[2]; r++)
            {
                for (c = ar[1]; c <= ar[1]; c++)
                {
                    cell = GetCellValue(r, c, ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet);
                    if (cell != null && cell.ToString() == key && exact.ToString() == EmbeddedStrings.GetString(-1351913337))
                        return GetCellValue(r, ar[1] + column - 1, ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Replaces every occurrence of the old text with the new text using String.Replace, which is
    /// case-sensitive. A fourth argument, when present, is evaluated and its value is not used.
    /// </summary>
    object Substitute()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object text = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object oldText = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object newText = Evaluate(-1, false);
        if (formula[position - 1] != ')')
            Evaluate(-1, false);
        if (text != null && oldText != null && newText != null)
            return text.ToString().Replace(oldText.ToString(), newText.ToString());
        return null;
    }

    /// <summary>
    /// Returns the current local time as an OLE Automation date double. The parentheses must be
    /// empty and contain no spaces.
    /// </summary>
    object Now()
    {
        //string [ now() ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        if (formula[position] == ')')
            position++;
        else
            return null; //error
        return DateTime.Now.ToOADate();
    }

    /// <summary>
    /// Same as NOW but at midnight of the current day, so the serial number has no fraction.
    /// </summary>
    object Today()
    {
        //string [ today() ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        if (formula[position] == ')')
            position++;
        else
            return null; //error
        return DateTime.Today.ToOADate();
    }

    /// <summary>
    /// Moves a date, given as a DateTime or an OLE Automation number, by the second argument's
    /// months (truncated to int) and returns the serial number of the last day of the resulting
    /// month. The steps reduce to: first of the following month plus day - 1 days, minus day. For a
    /// shifted date on day 15, that is the 1st of the next month plus 14 days minus 15 days, one
    /// day before the next month begins.
    /// </summary>
    object EndOfMonth()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error

        object ro;

        ro = Evaluate(-1, false);
        // A decimal result is converted through its text to double before the date conversion. A
        // first argument that ends up neither DateTime nor double makes the cast to DateTime below
        // throw.
        if (ro is decimal) ro = double.Parse(ro.ToString());
        if (ro is double)
        {
            //convert from OA date
            ro = DateTime.FromOADate((double)ro);
        }
        if (formula[position - 1] != ',') return null; //error

        double rows;
        if (double.TryParse(Evaluate(-1, false).ToString(), out rows))
        {
            DateTime vir = (DateTime)ro;
            ro = vir.AddMonths((int)rows);
            vir = (DateTime)ro;
            double ret = vir.ToOADate();
            vir = (DateTime)ro;
            vir = new DateTime(vir.Year, vir.Month, 1).AddMonths(1).AddDays(vir.Day - 1);
            double ret1 = ret + vir.ToOADate();
            vir = (DateTime)ro;
            double ret2 = ret1 - vir.ToOADate();
            vir = (DateTime)ro;
            return ret2 - vir.Day;
        }
        return null;
    }

    /// <summary>
    /// Accepts a DateTime or an OLE Automation serial; a decimal is first turned into a double
    /// through its text. Anything else, including text, gives null.
    /// </summary>
    object Month()
    {
        //string [ month() ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ro = Evaluate(-1, false);
        if (ro is decimal) ro = double.Parse(ro.ToString());
        if (ro is DateTime)
        {
            return ((DateTime)ro).Month;
        }
        if (ro is double)
        {
            return DateTime.FromOADate((double)ro).Month;
        }

        return null;
    }

    /// <summary>
    /// Each date may be a DateTime or an OLE Automation serial. The unit must be text equal to one
    /// of three stored strings, and anything else gives null. Counts use integer division, so 59
    /// days in the 30-day unit gives 1.
    /// </summary>
    object DateDif()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object start = Evaluate(-1, false);
        if (start is decimal) start = double.Parse(start.ToString());
        if (start is double) start = DateTime.FromOADate((double)start);
        if (formula[position - 1] != ',') return null;
        object end = Evaluate(-1, false);
        if (end is decimal) end = double.Parse(end.ToString());
        if (end is double) end = DateTime.FromOADate((double)end);
        if (formula[position - 1] != ',') return null;
        object unit = Evaluate(-1, false);
        if (unit != null)
        {
            string u = unit as string;
            if (u != null)
            {
                // The difference is end minus start, so a later end date gives a positive count.
                // Months and years are approximated as 30 and 365 days.
                if (u == EmbeddedStrings.GetString(-1351913239))
                    return ((DateTime)end - (DateTime)start).Days;
                if (u == EmbeddedStrings.GetString(-1351913247))
                    return ((DateTime)end - (DateTime)start).Days / 30;
                if (u == EmbeddedStrings.GetString(-1351912679))
                    return ((DateTime)end - (DateTime)start).Days / 365;
            }
        }
        return null;
    }

    /// <summary>
    /// Same input rules as MONTH; returns the hour from 0 to 23, taken from the fraction of a
    /// serial number.
    /// </summary>
    object Hour()
    {
        //string [ hour() ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ro = Evaluate(-1, false);
        if (ro is decimal) ro = double.Parse(ro.ToString());
        if (ro is DateTime)
        {
            return ((DateTime)ro).Hour;
        }
        if (ro is double)
        {
            return DateTime.FromOADate((double)ro).Hour;
        }

        return null;
    }

    /// <summary>
    /// Same input rules as MONTH; returns the day of the month.
    /// </summary>
    object Day()
    {
        //string [ day() ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ro = Evaluate(-1, false);
        if (ro is decimal) ro = double.Parse(ro.ToString());
        if (ro is DateTime)
        {
            return ((DateTime)ro).Day;
        }
        if (ro is double)
        {
            return DateTime.FromOADate((double)ro).Day;
        }

        return null;
    }

    /// <summary>
    /// Same input rules as MONTH; returns the year.
    /// </summary>
    object Year()
    {
        //string [ year() ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ro = Evaluate(-1, false);
        if (ro is decimal) ro = double.Parse(ro.ToString());
        if (ro is DateTime)
        {
            return ((DateTime)ro).Year;
        }
        if (ro is double)
        {
            return DateTime.FromOADate((double)ro).Year;
        }

        return null;
    }

    /// <summary>
    /// Lowercases the value's text using the current culture's casing rules.
    /// </summary>
    object Lower()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object tr = Evaluate(-1, false);
        if (tr != null)
            return tr.ToString().ToLower();
        return null;
    }

    /// <summary>
    /// Uppercases the value's text using the current culture's casing rules.
    /// </summary>
    object Upper()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object tr = Evaluate(-1, false);
        if (tr != null)
            return tr.ToString().ToUpper();
        return null;
    }

    /// <summary>
    /// Appends the text of every argument and skips nulls, so the arguments "a", 1 and a null give
    /// "a1". The loop ends when an argument finishes with ')'.
    /// </summary>
    object Concatenate()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        string s = string.Empty;
        do
        {
            object part = Evaluate(-1, false);
            if (part != null)
                s += part.ToString();
            if (formula[position - 1] == ')')
                return s;
        } while (formula[position - 1] == ',');
        return null;
    }

    object NoResult()
    {
        return null;
    }

    /// <summary>
    /// Concatenates the text count times. A count of zero or less gives an empty string, and a
    /// count whose text is not an int gives null.
    /// </summary>
    object Repeat()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        string s;
        int i;
        object text = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object times = Evaluate(-1, false);
        string t;
        int n;
        if (text != null && int.TryParse(times.ToString(), out n))
        {
            t = text.ToString();
            s = string.Empty;
            for (i = 0; i < n; i++)
                s += t;
            return s;
        }
        return null;
    }

    /// <summary>
    /// Ranks a number among the numeric cells of a range. The values are sorted ascending and
    /// reversed when the order argument is 0, which is also the default. The 1-based index of the
    /// first equal value is returned: for cells 3, 1, 2 and number 2, the descending list is 3, 2,
    /// 1 and the result is 2. Any non-numeric cell makes the result null, and a number not in the
    /// range gives 0 because FindIndex returns -1.
    /// </summary>
    object Rank()
    {
        int[] ar;
        List<double> values;
        int r, c;
        double target;
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object range;
        object number = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        // Read at level -1 without asReference, so only a multi-cell range arrives as an int
        // array.
        range = Evaluate(-1, false);
        object order = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        double ord;
        if (double.TryParse(number.ToString(), out target) && range is int[] && double.TryParse(order.ToString(), out ord))
        {
            ar = (int[])range;
            values = new List<double>();
            for (r = ar[0]; r <= ar[2]; r++)
            {
                for (c = ar[1]; c <= ar[3]; c++)
                {
                    double v;
                    if (double.TryParse(GetCellValue(r, c, ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet)?.ToString(), out v))
                        values.Add(v);
                    else
                        return null;
                }
            }
            values.Sort();
            if (ord == 0d)
                values.Reverse();
            return values.FindIndex(x => x == target) + 1;
        }
        return null;
    }

    /// <summary>
    /// Absolute value of the argument parsed as a double; text that does not parse gives null.
    /// </summary>
    object Abs()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error

        double ret;

        if (double.TryParse(Evaluate(-1, false).ToString(), out ret))
            return Math.Abs(ret);

        return null;
    }

    /// <summary>
    /// Both arguments are parsed as doubles and combined with Math.Pow.
    /// </summary>
    object Power()
    {
        //string [ power(<a>, <b> ) ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object one = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object two = Evaluate(-1, false);
        double da, db;
        if (double.TryParse(one.ToString(), out da) && double.TryParse(two.ToString(), out db))
            return Math.Pow(da, db);
        return null;
    }

    /// <summary>
    /// A negative argument gives NaN from Math.Sqrt rather than null.
    /// </summary>
    object Sqrt()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        double da;
        if (double.TryParse(Evaluate(-1, false).ToString(), out da))
            return Math.Sqrt(da);
        return null;
    }

    /// <summary>
    /// e raised to the argument, computed in double.
    /// </summary>
    object Exp()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        double da;
        if (double.TryParse(Evaluate(-1, false).ToString(), out da))
            return Math.Exp(da);
        return null;
    }

    /// <summary>
    /// Returns its single argument's value unchanged, behaving like a parenthesised group after the
    /// name.
    /// </summary>
    object Passthrough()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        return Evaluate(-1, false);
    }

    /// <summary>
    /// The start must be an integral serial number: its text must parse as an int, so a serial with
    /// a time fraction, or a DateTime, gives null. The result is the serial after
    /// DateTime.AddMonths, which clamps to the last valid day of a shorter month.
    /// </summary>
    object AddMonths()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object start = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object months = Evaluate(-1, false);
        DateTime date;
        int ds, dm;
        if (start != null && months != null && int.TryParse(start.ToString(), out ds) && int.TryParse(months.ToString(), out dm))
        {
            date = DateTime.FromOADate((double)ds);
            date = date.AddMonths(dm);
            return date.ToOADate();
        }
        return null;
    }

    /// <summary>
    /// Returns a DateTime, not a serial number. YEAR, MONTH, DAY and HOUR accept it directly, and
    /// '&amp;' turns a DateTime on its right side into a serial. Parts outside the valid ranges
    /// make the DateTime constructor throw ArgumentOutOfRangeException.
    /// </summary>
    object Date()
    {
        //string [ date(2013,9,1) ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object year = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object month = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object day = Evaluate(-1, false);
        int dy, dm, dd;
        if (year != null && month != null && day != null && int.TryParse(year.ToString(), out dy) && int.TryParse(month.ToString(), out dm) && int.TryParse(day.ToString(), out dd))
            return new DateTime(dy, dm, dd);
        return null;
    }

    /// <summary>
    /// With empty parentheses it returns the owning cell's row; otherwise it returns the first
    /// entry of a reference or range, which is its first row.
    /// </summary>
    object Row()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        if (formula[position] == ')')
        {
            position++;
            return startRow;
        }
        object reference = Evaluate(0, true);
        if (reference != null && reference is int[])
            return (reference as int[])[0];
        return null;
    }

    /// <summary>
    /// Counts rows as last minus first plus one: A2:C5 gives 4.
    /// </summary>
    object Rows()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object reference = Evaluate(0, true);
        if (reference != null && reference is int[])
            return (reference as int[])[2] - (reference as int[])[0] + 1;
        return null;
    }

    /// <summary>
    /// Computes the level payment, then steps the balance forward period by period: each step adds
    /// the period's interest (balance times rate) and the negative payment, and recomputes the
    /// interest on the new balance. Returns the payment plus the interest of period per. For rate
    /// 0.1, nper 2, pv 1000, the payment is -576.19 and the first interest 100, so per 1 gives
    /// -476.19; per 2 has balance 523.81 and interest 52.38, giving -523.81.
    /// </summary>
    object Ipmt()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        double drate, dpv, araipm;
        int dper;
        object rate = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object per = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object nper = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object pv = Evaluate(-1, false);
        // The fifth and sixth arguments default to 0 when the list ends early; when present, they
        // must parse for a result.
        object fv = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        object beg = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        int dnper, dperiods;
        double dfv;
        int dbeg;
        if (rate != null && nper != null && pv != null && fv != null && beg != null && double.TryParse(rate.ToString(), out drate) && int.TryParse(nper.ToString(), out dnper) && double.TryParse(pv.ToString(), out dpv) && double.TryParse(fv.ToString(), out dfv) && int.TryParse(beg.ToString(), out dbeg) && int.TryParse(per.ToString(), out dperiods))
        {
            double inipmt = -dpv * (drate + drate / (Math.Pow(1d + drate, (double)dnper) - 1d));
            araipm = dpv * drate;
            for (dper = 1; dper < dperiods; dper++)
            {
                dpv = dpv + araipm + inipmt;
                araipm = dpv * drate;
            }
            return inipmt + araipm;
        }
        return null;
    }

    /// <summary>
    /// Same balance stepping as the method above, but returns the negated interest of period per:
    /// for rate 0.1, nper 2, pv 1000, per 1 gives -100 and per 2 gives -52.38.
    /// </summary>
    object Ppmt()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        double drate, dpv, araipm;
        int dper;
        object rate = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object per = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object nper = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object pv = Evaluate(-1, false);
        object fv = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        object beg = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        double inipmt;
        int dnper, dperiods;
        double dfv;
        int dbeg;
        if (rate != null && nper != null && pv != null && fv != null && beg != null && double.TryParse(rate.ToString(), out drate) && int.TryParse(nper.ToString(), out dnper) && double.TryParse(pv.ToString(), out dpv) && double.TryParse(fv.ToString(), out dfv) && int.TryParse(beg.ToString(), out dbeg) && int.TryParse(per.ToString(), out dperiods))
        {
            inipmt = -dpv * (drate + drate / (Math.Pow(1d + drate, (double)dnper) - 1d));
            araipm = dpv * drate;
            for (dper = 1; dper < dperiods; dper++)
            {
                dpv = dpv + araipm + inipmt;
                araipm = dpv * drate;
            }
            return -araipm;
        }
        return null;
    }

    /// <summary>
    /// Payment formula -pv * (rate + rate / ((1 + rate)^nper - 1)). With rate 0.1, nper 2, pv 1000:
    /// 1.1^2 - 1 = 0.21, 0.1 / 0.21 = 0.476, total 0.576, result -576.19. A zero rate divides 0 by
    /// 0 and gives NaN. fv and type default to 0 and must parse as numbers when given.
    /// </summary>
    object Pmt()
    {
        //string [ pmt(<rate>,<nper>,<pv>,<fv>,<beg>)  ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object rate = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object nper = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object pv = Evaluate(-1, false);
        object fv = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        object beg = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        double dr;
        int di;
        double dpmt, dfv;
        int dbeg;
        if (rate != null && nper != null && pv != null && fv != null && beg != null && double.TryParse(rate.ToString(), out dr) && int.TryParse(nper.ToString(), out di) && double.TryParse(pv.ToString(), out dpmt) && double.TryParse(fv.ToString(), out dfv) && int.TryParse(beg.ToString(), out dbeg))
        {
            return -dpmt * (dr + dr / (Math.Pow(1d + dr, (double)di) - 1d));
        }
        return null;
    }

    /// <summary>
    /// Starts from pv and, each period, grows the value by the rate and then subtracts pmt. For
    /// rate 0.1, nper 2, pmt -100, pv 0: 100 after the first period, then 110 + 100 = 210.
    /// </summary>
    object FutureValue()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        double value;
        int i;
        object rate = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object nper = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object pmt = Evaluate(-1, false);
        object pv = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        object beg = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        double dr;
        int dn;
        double dpmt, dpv;
        int dbeg;
        if (rate != null && nper != null && pmt != null && pv != null && beg != null && double.TryParse(rate.ToString(), out dr) && int.TryParse(nper.ToString(), out dn) && double.TryParse(pmt.ToString(), out dpmt) && double.TryParse(pv.ToString(), out dpv) && int.TryParse(beg.ToString(), out dbeg))
        {
            value = dpv;
            for (i = 0; i < dn; i++)
            {
                value *= 1d + dr;
                value -= dpmt;
            }
            return value;
        }
        return null;
    }

    /// <summary>
    /// Works backward from fv: each period subtracts pmt and divides by 1 + rate. For rate 0.1,
    /// nper 2, pmt -100, fv 0: 100 / 1.1 = 90.91, then 190.91 / 1.1 = 173.55.
    /// </summary>
    object PresentValue()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        double value;
        int i;
        object rate = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object nper = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object pmt = Evaluate(-1, false);
        object fv = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        object beg = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        double dr;
        int dn;
        double dpmt, dfv;
        int dbeg;
        if (rate != null && nper != null && pmt != null && fv != null && beg != null && double.TryParse(rate.ToString(), out dr) && int.TryParse(nper.ToString(), out dn) && double.TryParse(pmt.ToString(), out dpmt) && double.TryParse(fv.ToString(), out dfv) && int.TryParse(beg.ToString(), out dbeg))
        {
            value = dfv;
            for (i = 0; i < dn; i++)
            {
                value -= dpmt;
                value /= 1d + dr;
            }
            return value;
        }
        return null;
    }

    /// <summary>
    /// Formats a value with CellFormatter.FormatValue. When the lowercased format contains any of
    /// six stored substrings, a number above 1000 is first turned into a DateTime from its OLE
    /// Automation serial; smaller numbers stay numbers.
    /// </summary>
    object Text()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object per = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object format = Evaluate(-1, false);
        if (per != null && format != null)
        {
            string dnp = format.ToString().ToLower();
            if (dnp.Contains(EmbeddedStrings.GetString(-1351912687)) || dnp.Contains(EmbeddedStrings.GetString(-1351912695)) || dnp.Contains(EmbeddedStrings.GetString(-1351912703)) || dnp.Contains(EmbeddedStrings.GetString(-1351912647)) || dnp.Contains(EmbeddedStrings.GetString(-1351912658)) || dnp.Contains(EmbeddedStrings.GetString(-1351912665)))
            {
                double di;
                if (double.TryParse(per.ToString(), out di) && di > 1000) per = DateTime.FromOADate(di);
            }
            return CellFormatter.FormatValue(per, format.ToString(), true);
        }
        return null;
    }

    /// <summary>
    /// Classifies the evaluated argument: 4 for bool, 1 for int, double or decimal, 2 for string.
    /// Any other type, such as a range array or a DateTime, gives null, as does null. A quoted
    /// literal that looks numeric is still a string and gives 2.
    /// </summary>
    object ValueKind()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ee = Evaluate(-1, false);
        if (ee != null)
        {
            if (ee is bool)
                return 4;
            if (ee is double || ee is int || ee is decimal)
                return 1;
            if (ee is string)
                return 2;
        }
        return null;
    }

    /// <summary>
    /// Counts the characters of the value's default text, so a decimal 3.0 has length 3.
    /// </summary>
    object Len()
    {
        //string [ len(  )  ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object cou = Evaluate(-1, false);
        if (cou != null)
        {
            return cou.ToString().Length;
        }
        return null;
    }

    /// <summary>
    /// Parses the argument's text as a decimal under the current culture; text that does not parse
    /// gives null.
    /// </summary>
    object Value()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object tr = Evaluate(-1, false);
        decimal d;
        if (tr != null && decimal.TryParse(tr.ToString(), out d))
            return d;
        return null;
    }

    /// <summary>
    /// The length defaults to 1. A length longer than the text makes Substring throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    object Right()
    {
        //string [ right( ,3) ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ret = Evaluate(-1, false);
        object val = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)1;
        int lew;
        if (val != null && ret != null && int.TryParse(val.ToString(), out lew))
            return ret.ToString().Substring(ret.ToString().Length - lew, lew);
        return null; //error
    }

    /// <summary>
    /// The length defaults to 1, and the same Substring rule as in RIGHT applies when it exceeds
    /// the text.
    /// </summary>
    object Left()
    {
        //string [ left( ,3) ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ret = Evaluate(-1, false);
        object val = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)1;
        int lew;
        if (val != null && ret != null && int.TryParse(val.ToString(), out lew))
            return ret.ToString().Substring(0, lew);
        return null; //error
    }

    /// <summary>
    /// Removes leading and trailing white space with String.Trim; inner runs of spaces are kept.
    /// </summary>
    object Trim()
    {
        //string [ trim(  )  ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object tr = Evaluate(-1, false);
        if (tr != null)
        {
            return tr.ToString().Trim();
        }
        return null;
    }

    object Unsupported()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object rtl = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object rtr = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        Evaluate(-1, false);
        return null;
    }

    object Correl()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object rtl = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object rtr = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        Evaluate(-1, false);
        return null;
    }

    /// <summary>
    /// Takes y values from the first range and x values from the second, both read from the current
    /// sheet, keeping only numeric cells in scan order. Returns mean(y) - slope * mean(x), with
    /// slope = sum((x - mean x)(y - mean y)) / sum((x - mean x)^2). For y 2, 4, 6 and x 1, 2, 3:
    /// means 4 and 2, slope 4 / 2 = 2, intercept 4 - 2 * 2 = 0. Different numeric counts give null,
    /// and a single pair gives 0.
    /// </summary>
    object Intercept()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int r1, r2, c1, c2;

        object ar1 = Evaluate(0, true);
        if (formula[position - 1] != ',') return null;
        object ar2 = Evaluate(0, true);
        if (ar1 is int[] && ar2 is int[])
        {
            ar = ar1 as int[];
            int[] f3 = ar2 as int[];
            double[] ecs = new double[(ar[2] - ar[0] + 1) * (ar[3] - ar[1] + 1)];
            double[] ecs1 = new double[(f3[2] - f3[0] + 1) * (f3[3] - f3[1] + 1)];
            int hj = 0;
            double sr = 0;
            for (r1 = ar[0]; r1 <= ar[2]; r1++)
            {
                for (c1 = ar[1]; c1 <= ar[3]; c1++)
                {
                    object qw = GetCellValue(r1, c1, sheet);
                    if (qw != null && double.TryParse(qw.ToString(), out double d1))
                    {
                        ecs[hj] = d1;
                        sr += d1;
                        hj++;
                    }
                }
            }
            int hj1 = 0;
            double sr1 = 0;
            for (r2 = f3[0]; r2 <= f3[2]; r2++)
            {
                for (c2 = f3[1]; c2 <= f3[3]; c2++)
                {
                    object qw1 = GetCellValue(r2, c2, sheet);
                    if (qw1 != null && double.TryParse(qw1.ToString(), out double d1))
                    {
                        ecs1[hj1] = d1;
                        sr1 += d1;
                        hj1++;
                    }
                }
            }
            if (hj1 == 0 || hj == 0 || hj1 != hj) return null;
            if (hj1 == 1) return 0;
            sr /= hj;
            sr1 /= hj1;
            double sr2 = 0;
            double sr4 = 0;
            for (int hj2 = 0; hj2 < hj1; hj2++)
            {
                sr2 += (ecs1[hj2] - sr1) * (ecs[hj2] - sr);
                sr4 += (ecs1[hj2] - sr1) * (ecs1[hj2] - sr1);
            }
            return sr - (sr2 * sr1 / sr4);
        }
        return null;
    }

    /// <summary>
    /// Squares the correlation of the two numeric series, sum((x - mx)(y - my)) / sqrt(sum((x -
    /// mx)^2) * sum((y - my)^2)), pairing values the same way as INTERCEPT. For y 2, 4, 6 and x 1,
    /// 2, 3 it is (4 / sqrt(2 * 8))^2 = 1.
    /// </summary>
    object Rsq()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int r1, r2, c1, c2;

        object ar1 = Evaluate(0, true);
        if (formula[position - 1] != ',') return null;
        object ar2 = Evaluate(0, true);
        if (ar1 is int[] && ar2 is int[])
        {
            ar = ar1 as int[];
            int[] f3 = ar2 as int[];
            double[] ecs = new double[(ar[2] - ar[0] + 1) * (ar[3] - ar[1] + 1)];
            double[] ecs1 = new double[(f3[2] - f3[0] + 1) * (f3[3] - f3[1] + 1)];
            int hj = 0;
            double sr = 0;
            for (r1 = ar[0]; r1 <= ar[2]; r1++)
            {
                for (c1 = ar[1]; c1 <= ar[3]; c1++)
                {
                    object qw = GetCellValue(r1, c1, sheet);
                    if (qw != null && double.TryParse(qw.ToString(), out double d1))
                    {
                        ecs[hj] = d1;
                        sr += d1;
                        hj++;
                    }
                }
            }
            int hj1 = 0;
            double sr1 = 0;
            for (r2 = f3[0]; r2 <= f3[2]; r2++)
            {
                for (c2 = f3[1]; c2 <= f3[3]; c2++)
                {
                    object qw1 = GetCellValue(r2, c2, sheet);
                    if (qw1 != null && double.TryParse(qw1.ToString(), out double d1))
                    {
                        ecs1[hj1] = d1;
                        sr1 += d1;
                        hj1++;
                    }
                }
            }
            if (hj1 == 0 || hj == 0 || hj1 != hj) return null;
            if (hj1 == 1) return 0;
            sr /= hj;
            sr1 /= hj1;
            double sr2 = 0;
            double sr4 = 0;
            double sr3 = 0;
            for (int hj2 = 0; hj2 < hj1; hj2++)
            {
                sr2 += (ecs1[hj2] - sr1) * (ecs[hj2] - sr);
                sr4 += (ecs1[hj2] - sr1) * (ecs1[hj2] - sr1);
                sr3 += (ecs[hj2] - sr) * (ecs[hj2] - sr);
            }
            return Math.Pow(sr2 / Math.Sqrt(sr4 * sr3), 2);
        }

        return null;
    }

    /// <summary>
    /// Standard error of the predicted y: sqrt((sum((y - my)^2) - sum((x - mx)(y - my))^2 / sum((x
    /// - mx)^2)) / (n - 2)). For y 2, 4, 7 and x 1, 2, 3: means 4.33 and 2, cross sum 5, x spread
    /// 2, y spread 12.67, so sqrt((12.67 - 12.5) / 1) = 0.41.
    /// </summary>
    object Steyx()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int r1, r2, c1, c2;

        object ar1 = Evaluate(0, true);
        if (formula[position - 1] != ',') return null;
        object ar2 = Evaluate(0, true);
        if (ar1 is int[] && ar2 is int[])
        {
            ar = ar1 as int[];
            int[] f3 = ar2 as int[];
            double[] ecs = new double[(ar[2] - ar[0] + 1) * (ar[3] - ar[1] + 1)];
            double[] ecs1 = new double[(f3[2] - f3[0] + 1) * (f3[3] - f3[1] + 1)];
            int hj = 0;
            double sr = 0;
            for (r1 = ar[0]; r1 <= ar[2]; r1++)
            {
                for (c1 = ar[1]; c1 <= ar[3]; c1++)
                {
                    object qw = GetCellValue(r1, c1, sheet);
                    if (qw != null && double.TryParse(qw.ToString(), out double d1))
                    {
                        ecs[hj] = d1;
                        sr += d1;
                        hj++;
                    }
                }
            }
            int hj1 = 0;
            double sr1 = 0;
            for (r2 = f3[0]; r2 <= f3[2]; r2++)
            {
                for (c2 = f3[1]; c2 <= f3[3]; c2++)
                {
                    object qw1 = GetCellValue(r2, c2, sheet);
                    if (qw1 != null && double.TryParse(qw1.ToString(), out double d1))
                    {
                        ecs1[hj1] = d1;
                        sr1 += d1;
                        hj1++;
                    }
                }
            }
            if (hj1 == 0 || hj == 0 || hj1 != hj) return null;
            if (hj1 == 1) return 0;
            sr /= hj;
            sr1 /= hj1;
            double sr2 = 0;
            double sr4 = 0;
            double sr3 = 0;
            for (int hj2 = 0; hj2 < hj1; hj2++)
            {
                sr2 += (ecs1[hj2] - sr1) * (ecs[hj2] - sr);
                sr4 += (ecs1[hj2] - sr1) * (ecs1[hj2] - sr1);
                sr3 += (ecs[hj2] - sr) * (ecs[hj2] - sr);
            }
            return Math.Sqrt(1d / (hj1 - 2) * (sr3 - sr2 * sr2 / sr4));
        }
        return null;
    }

    /// <summary>
    /// Computes sum((x - mx)(y - my)) / sum((x - mx)^2), with y from the first range and x from the
    /// second. For y 2, 4, 7 and x 1, 2, 3 it is 5 / 2 = 2.5.
    /// </summary>
    object Slope()
    {
        //SLOPE(known_y's,known_x's)
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int r1, r2, c1, c2;

        object ar1 = Evaluate(0, true);
        if (formula[position - 1] != ',') return null;
        object ar2 = Evaluate(0, true);
        if (ar1 is int[] && ar2 is int[])
        {
            ar = ar1 as int[];
            int[] f3 = ar2 as int[];
            double[] ecs = new double[(ar[2] - ar[0] + 1) * (ar[3] - ar[1] + 1)];
            double[] ecs1 = new double[(f3[2] - f3[0] + 1) * (f3[3] - f3[1] + 1)];
            int hj = 0;
            double sr = 0;
            for (r1 = ar[0]; r1 <= ar[2]; r1++)
            {
                for (c1 = ar[1]; c1 <= ar[3]; c1++)
                {
                    object qw = GetCellValue(r1, c1, sheet);
                    if (qw != null && double.TryParse(qw.ToString(), out double d1))
                    {
                        ecs[hj] = d1;
                        sr += d1;
                        hj++;
                    }
                }
            }
            int hj1 = 0;
            double sr1 = 0;
            for (r2 = f3[0]; r2 <= f3[2]; r2++)
            {
                for (c2 = f3[1]; c2 <= f3[3]; c2++)
                {
                    object qw1 = GetCellValue(r2, c2, sheet);
                    if (qw1 != null && double.TryParse(qw1.ToString(), out double d1))
                    {
                        ecs1[hj1] = d1;
                        sr1 += d1;
                        hj1++;
                    }
                }
            }
            if (hj1 == 0 || hj == 0 || hj1 != hj) return null;
            if (hj1 == 1) return 0;
            sr /= hj;
            sr1 /= hj1;
            double sr2 = 0;
            double sr3 = 0;
            for (int hj2 = 0; hj2 < hj1; hj2++)
            {
                sr2 += (ecs1[hj2] - sr1) * (ecs[hj2] - sr);
                sr3 += (ecs1[hj2] - sr1) * (ecs1[hj2] - sr1);
            }
            return sr2 / sr3;
        }
        return null;
    }

    /// <summary>
    /// Sample standard deviation of the numeric cells in one range of the current sheet, dividing
    /// by n - 1. For 1, 2, 3 the mean is 2, the squared deviations sum to 2, and the result is
    /// sqrt(2 / 2) = 1. No numbers give null, and one number gives 0.
    /// </summary>
    object Stdev()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int i, ri, ci;
        double s = 0;
        int n = 0;
        object txz = Evaluate(0, true);
        if (txz is int[])
        {
            s = 0;
            n = 0;
            ar = (int[])txz;
            double[] ecs = new double[(ar[2] - ar[0] + 1) * (ar[3] - ar[1] + 1)];
            for (ri = ar[0]; ri <= ar[2]; ri++)
            {
                for (ci = ar[1]; ci <= ar[3]; ci++)
                {
                    object qw = GetCellValue(ri, ci, sheet);
                    if (qw != null && double.TryParse(qw.ToString(), out double d1))
                    {
                        ecs[n] = d1;
                        s += d1;
                        n++;
                    }
                }
            }
            if (n == 0) return null;
            if (n == 1) return 0;
            s = s / n;
            double s1 = 0;
            for (i = 0; i < n; i++)
            {
                s1 += (ecs[i] - s) * (ecs[i] - s);
            }
            return Math.Sqrt(s1 / (n - 1));
        }
        return null;
    }

    /// <summary>
    /// Mean of the numeric cells in a single range argument. Text and empty cells are left out of
    /// both the sum and the count, so 2, "x", 4 averages to 3. No numbers give null.
    /// </summary>
    object Avg()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int ri, ci;
        double s = 0;
        int n = 0;
        object txz = Evaluate(0, true);
        if (txz is int[])
        {
            s = 0;
            n = 0;
            ar = (int[])txz;
            for (ri = ar[0]; ri <= ar[2]; ri++)
            {
                for (ci = ar[1]; ci <= ar[3]; ci++)
                {
                    object qw = GetCellValue(ri, ci, sheet);
                    if (qw != null && double.TryParse(qw.ToString(), out double d1))
                    {
                        s += d1;
                        n++;
                    }
                }
            }
            if (n == 0) return null;
            return s / n;
        }

        return null;
    }

    /// <summary>
    /// Smallest decimal among all arguments, counting range cells and scalars alike. The start
    /// value new decimal(-1, -1, -1, false, 0) equals decimal.MaxValue.
    /// </summary>
    object Min()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar; int ri, ci;
        decimal s = new decimal(-1, -1, -1, false, 0);
        do
        {
            object txz = Evaluate(-1, false);
            if (txz is int[])
            {
                ar = (int[])txz;
                for (ri = ar[0]; ri <= ar[2]; ri++)
                {
                    for (ci = ar[1]; ci <= ar[3]; ci++)
                    {
                        object qw = GetCellValue(ri, ci, sheet);
                        if (qw != null && decimal.TryParse(qw.ToString(), out decimal l))
                        {
                            s = Math.Min(s, l);
                        }
                    }
                }
                // If nothing below the start value has been found by the end of a range argument,
                // 0 is returned at once and the remaining arguments are not read.
                if (s == new decimal(-1, -1, -1, false, 0)) return 0;
            }
            else
            {
                if (decimal.TryParse(txz.ToString(), out decimal l))
                {
                    s = Math.Min(s, l);
                }
            }
            if (formula[position - 1] == ')')
                return s;
        } while (formula[position - 1] == ',');
        return null;
    }

    /// <summary>
    /// Largest double among all arguments. Range cells and scalar arguments whose text parses are
    /// included; everything else is ignored.
    /// </summary>
    object Max()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int ri; int ci;
        // Arguments with no numbers leave double.MinValue and return 0.
        double s = double.MinValue;
        do
        {
            object qqq = Evaluate(-1, false);
            if (qqq is int[])
            {
                for (ri = ((int[])qqq)[0]; ri <= ((int[])qqq)[2]; ri++)
                {
                    for (ci = ((int[])qqq)[1]; ci <= ((int[])qqq)[3]; ci++)
                    {
                        object qw = GetCellValue(ri, ci, sheet);
                        if (qw != null && double.TryParse(qw.ToString(), out double l))
                        {
                            s = Math.Max(s, l);
                        }
                    }
                }
            }
            else
            {
                if (qqq != null && double.TryParse(qqq.ToString(), out double l))
                {
                    s = Math.Max(s, l);
                }
            }
            if (formula[position - 1] == ')')
                return s == double.MinValue ? (object)0 : s;
        } while (formula[position - 1] == ',');
        return null;
    }

    /// <summary>
    /// Returns the zero-based position of the first argument inside the second: "b" in "abc" gives
    /// 1. Text that is absent gives null.
    /// </summary>
    object Find()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object sme = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null; //error
        int index = Evaluate(-1, false).ToString().IndexOf(sme.ToString());
        if (index >= 0)
            return index;
        return null;
    }

    /// <summary>
    /// Only an info type equal to a stored string (compared in lowercase) produces a result; the
    /// reference argument is evaluated at level 0, which moves the cursor past it. The result joins
    /// the directory and file name of GetStyleTable().gmc and the sheet name with stored
    /// separators, or puts a stored prefix before gmc itself when gmc equals another stored string.
    /// </summary>
    object CellInfo()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ooo = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        Evaluate(0, true);
        if (ooo.ToString().ToLower() == EmbeddedStrings.GetString(-1351912612))
        {
            string path = sheet.GetStyleTable().gmc;
            if (path != EmbeddedStrings.GetString(-1351912625))
                return Path.GetDirectoryName(path) + EmbeddedStrings.GetString(-1351912640) + Path.GetFileName(path) + EmbeddedStrings.GetString(-1352013745) + sheet.GetName();
            return EmbeddedStrings.GetString(-1352013737) + path + EmbeddedStrings.GetString(-1352013745) + sheet.GetName();
        }
        return null;
    }

    /// <summary>
    /// The start position is 1-based and the count is capped at the characters remaining, so
    /// "spreadsheet", 2, 3 gives "pre", and a count past the end returns the rest of the text.
    /// </summary>
    object Mid()
    {
        //string [ mid( ,5 ,4)  ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ggf = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object nte = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object pte = Evaluate(-1, false);
        int rt; int sr;
        if (int.TryParse(nte.ToString(), out rt) && int.TryParse(pte.ToString(), out sr))
            return ggf.ToString().Substring(rt - 1, Math.Min(ggf.ToString().Length - rt + 1, sr));
        return null;
    }

    /// <summary>
    /// Row and column are 1-based offsets into the range, and the column defaults to 1. Both must
    /// be positive and stay inside the range, or the result is null. With range {2, 2, 4, 4}, row 2
    /// and column 3 read the cell at row 3, column 4 of the current sheet.
    /// </summary>
    object Index()
    {
        //string [ index(range,row,column) ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ret = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object ret1 = Evaluate(-1, false);
        object n = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)1;
        if (ret is int[])
        {
            int[] reta = (int[])ret;
            int di;
            int dn;
            if (ret1 != null && n != null && int.TryParse(ret1.ToString(), out di) && int.TryParse(n.ToString(), out dn) && di > 0 && dn > 0 && reta[0] + di - 1 <= reta[2] && reta[1] + dn - 1 <= reta[3])
            {
                return GetCellValue(reta[0] + di - 1, reta[1] + dn - 1, sheet);
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Rounds to the given number of digits after adding 0.000001, so a value exactly halfway
    /// rounds upward instead of to the even neighbour that Math.Round uses by default: 2.5 with 0
    /// digits gives 3, and -2.5 gives -2.
    /// </summary>
    object Ground()
    {
        //string [ round(number,2) ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ret = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object dg = Evaluate(-1, false);
        double r1;
        int r2;
        if (double.TryParse(ret.ToString(), out r1) && int.TryParse(dg.ToString(), out r2))
            return Math.Round(r1 + 0.000001, r2);
        return null;
    }

    /// <summary>
    /// Rounds away from zero: the magnitude times 10^digits is raised to the next integer after
    /// subtracting a 0.000001 tolerance, so values already on a step stay as they are. 1.21 with 1
    /// digit: 12.1 - 0.000001 rounds up to 13, giving 1.3; -1.21 gives -1.3; 1.2 stays 1.2.
    /// </summary>
    object Round()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ret = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object dg = Evaluate(-1, false);
        double r1;
        int r2;
        if (double.TryParse(ret.ToString(), out r1) && int.TryParse(dg.ToString(), out r2))
        {
            double factor = Math.Pow(10d, r2);
            return Math.Sign(r1) * Math.Ceiling(Math.Abs(r1) * factor - 0.000001) / factor;
        }
        return null;
    }

    /// <summary>
    /// Sums the squares of the numeric cells: 1, 2, 3 gives 14. A non-range argument is returned as
    /// its plain number, not squared.
    /// </summary>
    object SumSquares()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int r, c;
        object rnge = Evaluate(-1, false);
        double s;
        object qw;
        double l;
        if (!(rnge is int[]))
        {
            double d;
            if (double.TryParse(rnge.ToString(), out d))
                return d;
            return null;
        }
        s = 0;
        ar = (int[])rnge;
        for (r = ar[0]; r <= ar[2]; r++)
        {
            for (c = ar[1]; c <= ar[3]; c++)
            {
                qw = GetCellValue(r, c, sheet);
                if (qw != null && double.TryParse(qw.ToString(), out l))
                    s += l * l;
            }
        }
        return s;
    }

    /// <summary>
    /// For each criterion cell whose text equals the criterion text exactly (no operators), adds
    /// the cell of the sum range at the same row and column offset. With criterion range A1:A3, sum
    /// range B1:B3 and a hit in A2, B2 is added. Cells are read from the current sheet.
    /// </summary>
    object Sumif()
    {
        //string [ sumif(a0:a2,"m0",b0:b2) ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int r, c;
        int[] ar;
        double s;
        object rnge = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object conda = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object rng1 = Evaluate(-1, false);
        if (rnge is int[] && rng1 is int[] && conda != null)
        {
            s = 0;
            ar = (int[])rnge;
            int[] ar1 = (int[])rng1;
            object qw, qw1;
            string cond = conda.ToString();
            for (r = ar[0]; r <= ar[2]; r++)
            {
                for (c = ar[1]; c <= ar[3]; c++)
                {
                    qw = GetCellValue(r, c, sheet);
                    if (qw != null && qw.ToString() == cond)
                    {
                        qw1 = GetCellValue(ar1[0] + r - ar[0], ar1[1] + c - ar[1], sheet);
                        if (qw1 != null && double.TryParse(qw1.ToString(), out double l))
                        {
                            s += l;
                        }
                    }
                }
            }
            return s;
        }
        return null;
    }

    /// <summary>
    /// The first argument is the sum range, and the following arguments come in pairs of criteria
    /// range and criterion. Each numeric cell of the sum range is added only if every criterion
    /// holds for the cell at the same offset in its range. A leading '&gt;' or '&lt;', optionally
    /// followed by '=', becomes the operator and the rest the operand; anything else is compared
    /// with '='. "&gt;700" against a cell holding 800 calls ApplyOperator(800, "&gt;", "700"),
    /// which gives 1.
    /// </summary>
    object SumIfs()
    {
        //string [ sumifs(A$1:A$4,B$1:B$4,">700") ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        bool b;
        string v;
        int r;
        int c;
        int[] ar1;
        double s;
        object cell;
        object r1 = Evaluate(-1, false);
        Dictionary<object, object> dd = new Dictionary<object, object>();
        object rng;
        string first;
        // The loop keeps reading pairs while the last argument ended with ','; a criteria range
        // without a following criterion gives null.
        while (formula[position - 1] == ',')
        {
            object rt = Evaluate(-1, false);
            if (formula[position - 1] != ',') return null;
            object rt1 = Evaluate(-1, false);
            // The keys are the range arrays just created, and arrays compare by reference, so two
            // criteria on the same cells do not collide.
            dd.Add(rt, rt1);
        }
        if (r1 is int[])
        {
            s = 0;
            ar = (int[])r1;
            for (r = ar[0]; r <= ar[2]; r++)
            {
                for (c = ar[1]; c <= ar[3]; c++)
                {
                    rng = GetCellValue(r, c, (ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet));
                    b = true;
                    if (rng != null && double.TryParse(rng.ToString(), out double h))
                    {
                        foreach (KeyValuePair<object, object> gh in dd)
                        {
                            ar1 = gh.Key as int[];
                            // The same row and column offset from the sum range's top-left is
                            // applied to each criteria range, which may sit on another sheet
                            // through its fifth element.
                            cell = GetCellValue(ar1[0] + r - ar[0], ar1[1] + c - ar[1], ar1.Length == 5 ? sheet.GetParentBook()[ar1[4]] : sheet);
                            v = gh.Value.ToString();
                            first = v.Substring(0, 1);
                            if (first == ">" || first == "<")
                            {
                                if (v.Substring(1, 1) == "=")
                                    b = b && ApplyOperator(cell, v.Substring(0, 2), v.Substring(2)).ToString() == "1";
                                else
                                    b = b && ApplyOperator(cell, v.Substring(0, 1), v.Substring(1)).ToString() == "1";
                            }
                            else
                            {
                                b = b && ApplyOperator(cell, "=", v).ToString() == "1";
                            }
                        }
                        if (b)
                        {
                            s += h;
                        }
                    }
                }
            }
            return s;
        }
        return null;
    }

    /// <summary>
    /// Adds numbers from any mix of scalar and range arguments; text is ignored. Range cells are
    /// read from the sheet given by the fifth element, if there is one.
    /// </summary>
    object Sum()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar;
        int r;
        int c;
        CellRange lll;
        double s = 0;
        do
        {
            object rnge = Evaluate(-1, false);
            if (!(rnge is int[]))
            {
                if (rnge != null && double.TryParse(rnge.ToString(), out double rew))
                {
                    s += rew;
                }
            }
            else
            {
                ar = (int[])rnge;
                for (r = ar[0]; r <= ar[2]; r++)
                {
                    for (c = ar[1]; c <= ar[3]; c++)
                    {
                        if ((ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet).GetSelection().GetCell(r - 1, c - 1).jwb() != null)
                        {
                            lll = (ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet).GetSelection().GetCell(r - 1, c - 1).jwb();
                            // Skips a cell whose jwb() range starts at another column inside the
                            // summed columns, or at another row inside the summed rows. If every
                            // cell of a block reports the same range, a block B2:C3 lying inside
                            // the summed area contributes only B2.
                            if (((lll.FirstColumn() + 1 >= ar[1]) && (lll.FirstColumn() + 1 <= ar[3]) && lll.FirstColumn() + 1 != c) || ((lll.FirstRow() + 1 >= ar[0]) && (lll.FirstRow() + 1 <= ar[2]) && lll.FirstRow() + 1 != r))
                            {
                                //merged cell
                                continue;
                            }
                        }
                        object lol = GetCellValue(r, c, ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet);
                        if (lol != null && double.TryParse(lol.ToString(), out double l))
                        {
                            s += l;
                        }
                    }
                }
            }
            if (formula[position - 1] == ')')
                return s;
        } while (formula[position - 1] == ',');
        return null;
    }

    /// <summary>
    /// Counts scalar arguments and range cells whose text parses as a number; empty cells and text
    /// are not counted.
    /// </summary>
    object Count()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int s = 0;
        do
        {
            object qp = Evaluate(-1, false);
            if (qp is int[])
            {
                int[] ar = (int[])qp;
                for (int r = ar[0]; r <= ar[2]; r++)
                {
                    for (int c = ar[1]; c <= ar[3]; c++)
                    {
                        object qw = GetCellValue(r, c, sheet);
                        if (qw != null && double.TryParse(qw.ToString(), out double l))
                        {
                            s++;
                        }
                    }
                }
            }
            else
                if (qp != null && double.TryParse(qp.ToString(), out double d))
            {
                s++;
            }
            if (formula[position - 1] == ')')
                return s;
        } while (formula[position - 1] == ',');
        return null; //error
    }

    /// <summary>
    /// Counts null or empty range cells; a scalar argument that is null or empty counts as one.
    /// </summary>
    object Countblank()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int s = 0;
        do
        {
            object qp = Evaluate(-1, false);
            if (qp is int[])
            {
                int[] ar = (int[])qp;
                for (int r = ar[0]; r <= ar[2]; r++)
                {
                    for (int c = ar[1]; c <= ar[3]; c++)
                    {
                        object qw = GetCellValue(r, c, sheet);
                        if (qw == null || qw.ToString() == string.Empty)
                        {
                            s++;
                        }
                    }
                }
            }
            else
                if (qp == null || qp.ToString() == string.Empty)
            {
                s++;
            }
            if (formula[position - 1] == ')')
                return s;
        } while (formula[position - 1] == ',');
        return null; //error
    }

    /// <summary>
    /// Counts non-null, non-empty values; range cells and scalar arguments are treated alike.
    /// </summary>
    object Counta()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int s = 0;
        do
        {
            object qp = Evaluate(-1, false);
            if (qp is int[])
            {
                int[] ar = (int[])qp;
                for (int r = ar[0]; r <= ar[2]; r++)
                {
                    for (int c = ar[1]; c <= ar[3]; c++)
                    {
                        object qw = GetCellValue(r, c, sheet);
                        if (qw != null && !(qw.ToString() == string.Empty))
                        {
                            s++;
                        }
                    }
                }
            }
            else
                if (qp != null && qp.ToString() != string.Empty)
            {
                s++;
            }
            if (formula[position - 1] == ')')
                return s;
        } while (formula[position - 1] == ',');
        return null; //error
    }

    /// <summary>
    /// Two modes, chosen by the first character of the criterion. Without a leading operator, each
    /// cell's text must equal the criterion text. With one, the cell's text and the criterion are
    /// joined into a new formula and evaluated: a cell holding 7 with "&gt;5" becomes "7&gt;5",
    /// which gives 1 and is counted. Merged blocks are skipped the same way as in SUM.
    /// </summary>
    object CountIf()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int[] ar, ar1;
        int r, c, r1, c1;
        CellRange lll, lll1;
        int cond;
        object param;
        object param1 = Evaluate(-1, true);
        if (formula[position - 1] != ',') return null;
        param = Evaluate(-1, false);
        if (!(param1 is int[])) return null;
        cond = 0;
        if (param == null) return null;
        if (!IsSign(param.ToString()[0]))
        {
            ar1 = (int[])param1;
            for (r1 = ar1[0]; r1 <= ar1[2]; r1++)
            {
                for (c1 = ar1[1]; c1 <= ar1[3]; c1++)
                {
                    if ((ar1.Length == 5 ? sheet.GetParentBook()[ar1[4]] : sheet).GetSelection().GetCell(r1 - 1, c1 - 1).jwb() != null)
                    {
                        lll1 = (ar1.Length == 5 ? sheet.GetParentBook()[ar1[4]] : sheet).GetSelection().GetCell(r1 - 1, c1 - 1).jwb();
                        if (((lll1.FirstColumn() + 1 >= ar1[1]) && (lll1.FirstColumn() + 1 <= ar1[3]) && lll1.FirstColumn() + 1 != c1) || ((lll1.FirstRow() + 1 >= ar1[0]) && (lll1.FirstRow() + 1 <= ar1[2]) && lll1.FirstRow() + 1 != r1))
                        {
                            //merged cell
                            continue;
                        }
                    }
                    object qw1 = GetCellValue(r1, c1, ar1.Length == 5 ? sheet.GetParentBook()[ar1[4]] : sheet);
                    if (qw1 != null && qw1.ToString() == param.ToString())
                    {
                        cond++;
                    }
                }
            }
        }
        else
        {
            ar = (int[])param1;
            for (r = ar[0]; r <= ar[2]; r++)
            {
                for (c = ar[1]; c <= ar[3]; c++)
                {
                    if ((ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet).GetSelection().GetCell(r - 1, c - 1).jwb() != null)
                    {
                        lll = (ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet).GetSelection().GetCell(r - 1, c - 1).jwb();
                        if (((lll.FirstColumn() + 1 >= ar[1]) && (lll.FirstColumn() + 1 <= ar[3]) && lll.FirstColumn() + 1 != c) || ((lll.FirstRow() + 1 >= ar[0]) && (lll.FirstRow() + 1 <= ar[2]) && lll.FirstRow() + 1 != r))
                        {
                            //merged cell
                            continue;
                        }
                    }
                    object qw = GetCellValue(r, c, ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet);
                    if (qw != null)
                    {
                        // Runs through EvaluateOnce so the built text is removed from
                        // ActiveCellKeys again; two cells with equal values therefore produce the
                        // same text without being taken for a cycle.
                        object gh = EvaluateOnce(new FormulaEvaluator(ar.Length == 5 ? sheet.GetParentBook()[ar[4]] : sheet, string.Concat(qw.ToString(), param.ToString()), startRow, startColumn));
                        if (gh != null && int.TryParse(gh.ToString(), out int l) && l == 1)
                        {
                            cond++;
                        }
                    }
                }
            }
        }
        return cond;
    }

    /// <summary>
    /// Returns the zero-based position of the first argument within the second, or a stored string
    /// when it is not found.
    /// </summary>
    object Search()
    {
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ret = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object within = Evaluate(-1, false);
        // The start position is zero-based and is converted to an int, so a parsed number is
        // accepted.
        object start = formula[position - 1] != ')' ? Evaluate(-1, false) : (object)0;
        int index = within.ToString().IndexOf(ret.ToString(), Convert.ToInt32(start));
        if (index < 0)
            return EmbeddedStrings.GetString(-1352009952);
        return index;
    }

    /// <summary>
    /// Returns 1 only if every argument's text parses as the int 1, and 0 otherwise; every argument
    /// is evaluated. When the call opens the formula, with '(' at index 3, the result is a bool
    /// instead: "AND(1,1)" gives true, while "1+AND(1,1)" gives 1.
    /// </summary>
    object And()
    {
        //string [ And(1,1,1)  ]
        bool lastfun = false;
        if (position < 4) lastfun = true;
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int rty = 1;
        do
        {
            object dl = Evaluate(-1, false);
            if (dl == null || !int.TryParse(dl.ToString(), out int l) || l != 1)
                rty = 0;
            if (formula[position - 1] == ')')
            {
                if (lastfun == false)
                    return rty;
                else
                    return rty == 1;
            }
        } while (formula[position - 1] == ',');
        return null;
    }

    /// <summary>
    /// True for int, double or decimal values and for strings whose text parses as a double. The
    /// result is a bool when the name opens the formula, putting '(' at index 8, and 1 or 0
    /// otherwise.
    /// </summary>
    object IsNumber()
    {
        //string [ Isnumber(1)  ]
        bool lastfun = false;
        if (position < 9)
            lastfun = true;
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object et = Evaluate(-1, false);
        if (et is string)
        {
            double dt;
            if (!double.TryParse((string)et, out dt))
                return lastfun ? (object)false : 0;
            else
                return lastfun ? (object)true : 1;
        }
        if (et is int || et is double || et is decimal)
            return lastfun ? (object)true : 1;
        return lastfun ? (object)false : 0;
    }

    /// <summary>
    /// True only for strings that do not parse as a number; values of any other type count as not
    /// text. The result is a bool when '(' is at an index below 7, which is where it sits when the
    /// name opens the formula.
    /// </summary>
    object IsText()
    {
        //string [ Istext(1)  ]
        bool lastfun = false;
        if (position < 7)
            lastfun = true;
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object et = Evaluate(-1, false);
        if (et is string)
        {
            double dt;
            if (double.TryParse((string)et, out dt))
                return lastfun ? (object)false : 0;
            else
                return lastfun ? (object)true : 1;
        }
        return lastfun ? (object)false : 0;
    }

    /// <summary>
    /// Gives 1 (or true when '(' is at an index below 4) when the argument's text parses as the int
    /// 0. Every other value, including null and text, gives 0 or false.
    /// </summary>
    object Not()
    {
        bool lastfun = false;
        if (position < 4)
            lastfun = true;
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ddd = Evaluate(-1, false);
        int vyty;
        if (ddd != null && int.TryParse(ddd.ToString(), out vyty) && vyty == 0)
            return lastfun ? (object)true : 1;

        return lastfun ? (object)false : 0;
    }

    /// <summary>
    /// Gives 1 when any argument's text parses as the int 1. All arguments are still evaluated so
    /// that the cursor ends after ')'. The result is a bool when '(' is at an index below 3, which
    /// is where it sits when the name opens the formula.
    /// </summary>
    object Or()
    {
        //string [ Or(0,0,1,0,0)  ]
        bool lastfun = false;
        if (position < 3) lastfun = true;
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        int rty = 0;
        do
        {
            object dl = Evaluate(-1, false);
            if (dl != null && int.TryParse(dl.ToString(), out int l) && l == 1)
                rty = 1;
            if (formula[position - 1] == ')')
            {
                if (lastfun == false)
                    return rty;
                else
                    return rty == 1;
            }
        } while (formula[position - 1] == ',');
        return null;
    }

    /// <summary>
    /// The shared generator is seeded from the current millisecond on first use. Only an empty "()"
    /// with no spaces is accepted; anything else gives null without consuming input.
    /// </summary>
    object Rand()
    {
        //string [ Rand() ]
        if (rand == null) rand = new Random(DateTime.Now.Millisecond);
        if (formula[position] == '(' && formula[position + 1] == ')')
        {
            position += 2;
            // Discards startRow + startColumn draws before returning one, so the number returned
            // depends on the owning cell's position as well as on every earlier draw.
            for (int r = 0; r < (startRow + startColumn); r++) rand.Next();
            return rand.NextDouble();
        }
        return null;
    }

    /// <summary>
    /// Blank means the argument evaluated to null; an empty string is not blank. The result is a
    /// bool when '(' is at an index below 8.
    /// </summary>
    object IsBlank()
    {
        bool lastfun = false;
        if (position < 8)
            lastfun = true;
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        if (Evaluate(-1, false) == null)
            return lastfun ? (object)true : 1;
        return lastfun ? (object)false : 0;
    }

    /// <summary>
    /// Both arguments are always evaluated. A null first value, which the functions here return on
    /// failure, selects the second.
    /// </summary>
    object IfError()
    {
        if (formula[position] == '(') position++;
        else return null;
        object rm = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object rm1 = Evaluate(-1, false);
        if (rm == null) return rm1;
        else return rm;
    }

    /// <summary>
    /// The condition is true when it is a nonzero int, as comparisons return, or when its text
    /// parses as a nonzero double; text that does not parse is false. Both branches are evaluated
    /// before the choice is made. A missing third argument gives string.Empty, and a null condition
    /// gives null.
    /// </summary>
    object If()
    {
        //string [ if(8>=6, true, false)  ]
        if (formula[position] == '(')
            position++;
        else
            return null; //error
        object ddd = Evaluate(-1, false);
        if (formula[position - 1] != ',') return null;
        object ddd1 = Evaluate(-1, false);
        object ddd2 = formula[position - 1] != ')' ? Evaluate(-1, false) : string.Empty;
        if (ddd == null) return null;
        if (ddd is int)
            return (int)ddd != 0 ? ddd1 : ddd2;
        double res;
        if (double.TryParse(ddd.ToString(), out res) && res != 0d)
            return ddd1;
        return ddd2;
    }
}
