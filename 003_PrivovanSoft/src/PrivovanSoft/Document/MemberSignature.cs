/*
 * Holds a target, optional anchor nodes or a kind, a spread flag and child nodes, and renders them
 * as text. Components puts an optional header before the children, and Describe joins the
 * components with a StringTable separator behind a keyword that the option flag picks.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document;

internal sealed partial class MemberSignature : Fy, Ry, IChildHost, INode {
    private readonly hy[] children;

    private readonly ValuePair target;

    private readonly INode first;

    private readonly INode second;

    private readonly bool option;

    private readonly bool isSpread;

    private readonly afz kind;

    public MemberSignature(bool isSpread, ValuePair target, INode first, INode second, afz kind, hy[] children, bool option = false) {
        this.children = children;
        this.target = target;
        this.first = first;
        this.second = second;
        this.option = option;
        this.isSpread = isSpread;
        this.kind = kind;
    }

    public string GetKeyword() {
        return !option ? CommonStrings.d : CommonStrings.E;
    }

    public INode[] Components() {
        // Only the plain case omits the header and yields just the children: the target is
        // ValuePair.dtc, with no spread, no anchors and a kind of zero.
        bool isDefault = target == ValuePair.dtc && !isSpread && second == null && first == null && kind == 0;
        string anchor;
        List<INode> result = new();
        if (!isDefault) {
            anchor = string.Empty;
            // A nonzero kind wins over the anchors. The anchor becomes the first GrammarTable.z
            // key mapped to that kind, or stays empty if no key is.
            if (kind != 0) {
                foreach (KeyValuePair<string, afz> entry in GrammarTable.z) {
                    if (entry.Value == kind) {
                        anchor = entry.Key;
                        break;
                    }
                }
            } else if (first != null) {
                // When second is unset or spread is on, only first is described; otherwise both
                // descriptions are joined by the separator.
                anchor = isSpread || second == null
                    ? first.Describe()
                    : first.Describe() + StringTable.Z(-1806754316) + second.Describe();
            }

            // The header joins four parts with the same separator: a spread or plain marker, the
            // anchor, FlagOptions.mB and the target's description.
            result.Add(new NameSuffix(string.Join(StringTable.Z(-1806754316),
                new[] { isSpread ? FlagOptions.tg : FlagOptions.PB, anchor, FlagOptions.mB, target.Describe() })));
        }

        foreach (hy child in children) {
            result.Add(child);
        }

        return result.ToArray();
    }

    public string Describe() {
        return Convert2.kis(GetKeyword(), RuleBuilder.u(Components(), StringTable.Z(-1806760902)));
    }

    public bool IsSpread() {
        return isSpread;
    }

    public afz GetKind() {
        return kind;
    }

    public ValuePair GetTarget() {
        return target;
    }

    public INode GetFirst() {
        return first ?? LengthItem.C;
    }

    public INode GetSecond() {
        return second ?? LengthItem.C;
    }

    public hy[] GetChildren() {
        return children;
    }

    public bool GetOption() {
        return option;
    }
}
