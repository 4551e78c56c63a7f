/*
 * A filter rule that checks the element's X text against one regular expression shared by all
 * instances. On a match GetFlags returns no flags. Otherwise it starts from the base flags for the
 * input and toggles bit 256, plus bit 1 when the element's e flag is set.
 */
using System.Text.RegularExpressions;

internal sealed class TextValidationRule : FilterBase
{
    #region Fields

    private static readonly Regex pattern = new Regex(EmbeddedStrings.GetString(-1352067276));
    #endregion Fields


    #region Constructors

    public TextValidationRule(IInputElement element, string type) : base(element, type, true)
    {
    }
    #endregion Constructors

    #region Public Methods

    public override FilterFlags GetFlags(FilterInput input)
    {
        FilterFlags flags = FilterBase.Z(input);
        // Null text is tested as an empty string.
        if (!pattern.IsMatch(this.loy().X ?? string.Empty))
        {
            // XOR toggles, so a bit already set by FilterBase.Z is cleared rather than kept.
            flags ^= (FilterFlags)256;
            if (this.loy().e)
            {
                flags ^= (FilterFlags)1;
            }
            return flags;
        }
        return default(FilterFlags);
    }

    #endregion Public Methods
}
