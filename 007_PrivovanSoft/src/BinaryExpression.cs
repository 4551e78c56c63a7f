/// <summary>
/// Tuple <see cref="BinaryExpression"/>
/// </summary>
internal sealed class BinaryExpression : IAxisLike, INode
{
    private readonly INode left;
    private readonly INode right;

    public BinaryExpression(INode left, INode right)
    {
        this.left = left;
        this.right = right;
    }

    public INode Left() => left;

    public INode Right() => right;

    public string Label() => CharSets.Text12;

    /// <summary>
    /// Builds a new array on each call, left before right, which fixes the order of the operands in
    /// Summary.
    /// </summary>
    public INode[] Children() => new[] { this.left, this.right };

    /// <summary>
    /// Joins the children's descriptions with an embedded separator and labels the result with the
    /// fixed Label() text.
    /// </summary>
    public string Summary() => StringUtil.ToLabeledString(Label(), QueryExtensions.JoinDescriptions(Children(), EmbeddedStrings.GetString(-1352013694)));
}
