/// <summary>
/// Checks a version against a constraint. A feature without a node fails. Otherwise the version's
/// value is compared with a derived limit: at most the limit if axFgu is set, at least the limit if
/// axFgZ is set, and exact equality if neither is.
/// </summary>
internal sealed class ValueComparer() : IVersionRule {
    public bool Compare(IVersionConstraint constraint, IVersion version) {
        var node = RuleBuilder.Z(ColorDefaults.c, constraint.GetFeatureName());
        if (node != null) {
            double limit = EnumParser.Z(node, (IRenderSettings)version, WL.Default);
            double num = version.rTFgC();            
            return constraint.axFgu() ? num <= limit : 
                   constraint.axFgZ() ? num >= limit : 
                   limit == num;
        }

        return false;
    }
}
