using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class CompoundSpec : ExpressionBase, INode
{
    private readonly bool includesFlag;
    private readonly INode first;
    private readonly INode second;
    private readonly INode third;
    private readonly INode fourth;
    private readonly Color2 color;

    public CompoundSpec(bool includesFlag, INode first, INode second, INode third, INode fourth, Color2 color)
    {
        this.includesFlag = includesFlag;
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
        this.color = color;
    }

    /// <summary>
    /// Parts come out in a fixed order: the Inset marker if flagged, first, second, the optional
    /// third and fourth, then the color.
    /// </summary>
    public string Describe()
    {
        List<string> stringList = new List<string>();
        if (this.includesFlag)
            stringList.Add(EasingNames.Inset);
        stringList.Add(this.first.Describe());
        stringList.Add(this.second.Describe());
        // Third and fourth are dropped when null or equal to Length2.Zero, so a zero value and a
        // missing one produce the same text.
        if (this.third != null && !this.third.Equals((object)Length2.Zero))
            stringList.Add(this.third.Describe());
        if (this.fourth != null && !this.fourth.Equals((object)Length2.Zero))
            stringList.Add(this.fourth.Describe());
        // Black is left out, so an explicit black color does not appear in the text.
        if (this.color != Color2.Black)
            stringList.Add(this.color.ColorName());
        return string.Join(EmbeddedStrings.GetString(-1352011435), (IEnumerable<string>)stringList);
    }

    public Color2 Kind() => this.color;
    public INode First() => this.first;
    public INode Second() => this.second;
    public INode Third() => this.third;
    public INode Fourth() => this.fourth;
    public bool IncludesFlag() => this.includesFlag;
}
