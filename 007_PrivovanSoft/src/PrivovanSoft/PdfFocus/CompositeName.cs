
/// <summary>
/// Holds two child nodes and joins their text into one display name. DisplayName uses the first
/// node's text, and when a second node exists and is not an InnerWrapper it appends a separator
/// (only when the first text is non-empty) and the second node's text. With no first node it
/// returns the second node's text, or an empty string when both are missing.
/// </summary>
internal sealed class CompositeName : ExpressionBase, INode
{
    private readonly INode first;
    private readonly INode second;
    public CompositeName(INode first, INode second)
    {
        this.first = first;
        this.second = second;
    }
    public INode GetSecond()
    {
        return this.second;
    }
    public INode GetFirst()
    {
        return this.first;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string DisplayName()
    {
        if (this.first != null)
        {
            string firstText = this.first.K9FgZ();
            if (this.second != null && this.second is not InnerWrapper)
            {
                string separator = (firstText.Length > 0) ? EmbeddedStrings.GetString(-1352011435) : string.Empty;
                string secondText = this.second.K9FgZ();
                return firstText + separator + secondText;
            }
            return firstText;
        }
        return this.second?.K9FgZ() ?? string.Empty;
    }
}
