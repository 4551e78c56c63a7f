/// <summary>
/// Starts from the base GetFlags result for an input and flips the PL and PS bits depending on the
/// source's X and d values.
/// </summary>
internal sealed class NameFlagResolver : FilterBase
{
    public NameFlagResolver(IInputElement element, string text) : base(element, text, true)
    {
    }

    public override FilterFlags GetFlagsFor(FilterInput input)
    {
        string oldOwnerPWD = GetSource().X ?? string.Empty;
        FilterFlags ret = GetFlags(input);
        if (IsNotMatch(GetSource().d, oldOwnerPWD))
            ret ^= FilterFlags.PL;

        if (IsUriText(oldOwnerPWD) && !string.IsNullOrEmpty(oldOwnerPWD))
            ret ^= FilterFlags.PS;

        return ret;
    }

    static bool IsUriText(string text)
    {
        // Null or empty text is never parsed and counts as not a URI.
        if (!string.IsNullOrEmpty(text))
        {
            ParsedUri pdfString = new ParsedUri(text);
            return pdfString.IsValid() || pdfString.IsRelative();
        }
        return false;
    }
}
