/// <summary>
/// Bit flags for formula recalculation and sharing, where All combines 1, 2 and 8 into 11.
/// </summary>
[System.Flags]
internal enum FormulaFlags : ushort {
 RecalculateAlways = 1,
 CalculateOnLoad = 2,
 SharedFormula = 8,
 All = 11
}
