/// <summary>
/// Checks a version's number against a bound resolved from a node tree: a maximum constraint passes
/// when the number is at or below the bound, a minimum when at or above, any other only on
/// equality; an unresolved bound fails.
/// </summary>
internal sealed class ComparisonRule : IVersionRule
{
    public ComparisonRule()
    {
    }

    public bool IsSatisfiedBy(IVersionConstraint constraint, IVersion version)
    {
        LengthItem length = new LengthItem(1.0, LengthItem.ScaleKind.None);
        INode source;
        if (constraint.IsMinimum() || constraint.IsMaximum())
        {
            source = ColorDefaults.Root;
        }
        else
        {
            source = RuleBuilder.Combine(ColorDefaults.Root, length);
        }

        INode node = RuleBuilder.Resolve(source, constraint.IsMaximum());
        if (node != null)
        {
            int n = EnumParser.ToInt32(node);
            int num = version.GetNumber();
            // Maximum is tested before minimum, so a constraint reporting both is treated as a
            // maximum. For example, number 5 against bound 3 gives false here and true as a
            // minimum.
            if (constraint.IsMaximum())
            {
                return num <= n;
            }

            if (constraint.IsMinimum())
            {
                return num >= n;
            }

            return n == num;
        }

        return false;
    }
}
