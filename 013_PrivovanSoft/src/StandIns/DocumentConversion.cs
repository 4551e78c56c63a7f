// Stand-in for the helper that ExcelDocument.ConvertToDocument asks which scale type a page-style
// value selects; no part holds it. A whole-number page scale selects a scale by value, any other
// value no scale.
using PrivovanSoft;

/// <summary>Scale type that a page-style value selects.</summary>
internal static class ScaleTypeSelector
{
    internal static ScaleTypeEnum Select(object value)
    {
        return value is int ? ScaleTypeEnum.ScaleValue : ScaleTypeEnum.NoScale;
    }
}
