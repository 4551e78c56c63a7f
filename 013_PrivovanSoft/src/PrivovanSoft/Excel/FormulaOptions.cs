using System;
using System.Linq;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// This enum specify Options field of a Formula.
    /// </summary>
    [Flags]
    internal enum FormulaOptions : ushort
    {
        /// <summary>
        /// Bit 0: always recalc - must be 1 if the in-cell formula contains RAND, TODAY, NOW and special sheet functions (see [MS-XLS] p. 189)
        /// </summary>
        RecalculateAlways = 0x0001,

        /// <summary>
        /// Bit 1: Calculate on load, if recalc always is set
        /// </summary>
        CalculateOnLoad = 0x0002,

        /// <summary>
        /// Specify if formula is from shared formula
        /// </summary>
        SharedFormula = 0x0008,

        /// <summary>
        /// All specified options
        /// </summary>
        All = RecalculateAlways | CalculateOnLoad | SharedFormula
    }
}
