// Stand-in for 013's formula engine (FormulaEvaluator.cs, left out of the build: a whole
// calculation engine). It computes nothing: Evaluate throws, and callers keep the value that was
// last stored for the formula.
using System;
using System.Collections.Generic;
using PrivovanSoft.Excel;

internal sealed class FormulaEvaluator
{
    internal static List<string> EvaluatingFormulas = new List<string>();

    internal FormulaEvaluator(ExcelWorksheet worksheet, string formula, int row, int column)
    {
    }

    internal object Evaluate(int depth, bool asArray)
    {
        throw new NotSupportedException("Formulas are not calculated in this build.");
    }
}
