/// <summary>
/// Holds style settings whose defaults are set in the constructor. The separator is stored as '+',
/// but Separator reports ';' for that value, so it never returns '+'.
/// </summary>
internal sealed class StyleOptions2
{
    public Xb alignment;

    internal char separatorChar;

    public string text;

    public bool isHidden;

    public bool isLocked;

    public StyleOptions2()
    {
        alignment = default(Xb);
        separatorChar = '+';
        text = EmbeddedStrings.GetString(-1351912625);
        isHidden = false;
        isLocked = false;
    }

    public char Separator()
    {
        if (separatorChar == '+')
        {
            return ';';
        }

        return separatorChar;
    }

    public void Separator(char value)
    {
        separatorChar = value;
    }
}
