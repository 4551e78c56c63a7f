/*
 * Holds the parts of a condition (an optional operator, up to two operand nodes, an inversion
 * flag, a match type and child names) and renders them as text. ToText joins GetName's label with
 * GetArguments' parts. The getters report a missing operand as Length2.Percent100.
 */
using System.Collections.Generic;

#pragma warning disable 1591

internal sealed partial class CompositeCondition : INamed2, BaseSource, IAxisLike, INode
{
    private readonly CompositeName2[] names;
    private readonly ColorPair matchType;
    private readonly INode left;
    private readonly INode right;
    private readonly bool useAlternateName;
    private readonly bool inverted;
    private readonly alx operatorKind;

    public CompositeCondition(bool inverted, ColorPair matchType, INode left, INode right, alx operatorKind, CompositeName2[] names, bool useAlternateName = false)
    {
        this.names = names;
        this.matchType = matchType;
        this.left = left;
        this.right = right;
        this.useAlternateName = useAlternateName;
        this.inverted = inverted;
        this.operatorKind = operatorKind;
    }

    public string GetName()
    {
        // useAlternateName is set only through the constructor and picks between the two fixed
        // labels.
        if (!this.useAlternateName)
        {
            return CharSets.Text16;
        }
        return CharSets.Text18;
    }

    public INode[] GetArguments()
    {
        // A condition with Plain matching, no inversion, no operands and the default operator is
        // rendered from its child names alone, with no descriptive text node in front.
        bool plain = this.matchType == ColorPair.Plain && !this.inverted && this.right == null && this.left == null && this.operatorKind == default(alx);
        List<INode> items = new List<INode>();
        if (!plain)
        {
            string text = string.Empty;
            // When an operator is set, it alone supplies the text and left and right are ignored.
            // The text is the key of the first ColorTable.z entry whose value equals operatorKind,
            // or stays empty if no entry matches.
            if (this.operatorKind != default(alx))
            {
                foreach (KeyValuePair<string, alx> pair in ColorTable.z)
                {
                    if (pair.Value == this.operatorKind)
                    {
                        text = pair.Key;
                        break;
                    }
                }
            }
            else if (this.left != null)
            {
                // An inverted condition, or one with only a left operand, shows just the left
                // side. Otherwise both sides are joined with the same separator used for the whole
                // node. With the default operator and no left operand, the text stays empty.
                if (this.inverted || this.right == null)
                {
                    text = this.left.ToText();
                }
                else
                {
                    text = string.Concat(this.left.ToText(), EmbeddedStrings.GetString(-1352011435), this.right.ToText());
                }
            }
            // The inversion marker, the text, a fixed word and the match type description are
            // joined in that order into one text node, which comes before the child names.
            items.Add(new TextNode(string.Join(EmbeddedStrings.GetString(-1352011435), new string[]
            {
                this.inverted ? EasingNames.tg : EasingNames.PB,
                text,
                EasingNames.mB,
                this.matchType.Describe()
            })));
        }
        foreach (CompositeName2 name in this.names)
        {
            items.Add(name);
        }
        return items.ToArray();
    }

    public string ToText()
    {
        return StringUtil.ToLabeledString(this.GetName(), QueryExtensions.JoinDescriptions<INode>(this.GetArguments(), EmbeddedStrings.GetString(-1352013694)));
    }

    public bool IsInverted()
    {
        return this.inverted;
    }

    public alx GetOperatorKind()
    {
        return this.operatorKind;
    }

    public ColorPair GetMatchType()
    {
        return this.matchType;
    }

    public INode GetLeftValue()
    {
        return this.left ?? Length2.Percent100;
    }

    public INode GetRightValue()
    {
        return this.right ?? Length2.Percent100;
    }

    public CompositeName2[] GetChildren()
    {
        return this.names;
    }

    public bool UsesAlternateName()
    {
        return this.useAlternateName;
    }
}
