namespace PrivovanSoft.Document
{
    /// <summary>
    /// Symbols of Word field instructions that the mail merge reads: the format switches, the
    /// comparison operators of IF and COMPARE, and the ':' between a merge range prefix and its
    /// name (MAILMERGE_RANGE_START:Orders).
    /// </summary>
    internal static class FieldSymbols
    {
        public const string Switch_DateTime = "\\@";
        public const string Switch_Numeric = "\\#";
        public const string Switch_General = "\\*";
        public const string MergeFormat = "MERGEFORMAT";
        public const string Delimiter = ":";

        public const string Compare_Equal = "=";
        public const string Compare_NotEqual = "<>";
        public const string Compare_Greater = ">";
        public const string Compare_Less = "<";
        public const string Compare_EqGreater = ">=";
        public const string Compare_EqLess = "<=";
    }
}
