/*
 * Matches a container only when it compares equal by == to the node returned by jst(), and passes
 * true to the V3 base.
 */
namespace PrivovanSoft.Document;

internal sealed class MatchingNodeTest : V3 {
    public MatchingNodeTest(ud node, string name) : base(node, name, true) {
    }

    public override bool MatchesTarget(IElementContainer container) {
        return container == jst();
    }
}
