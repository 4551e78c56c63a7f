/// <summary>
/// Resolves the request's feature to an integer and compares it with metrics.GetCenter(), returning
/// false when nothing resolves.
/// </summary>
sealed class ComparisonRule : BaseMatcher {
	public ComparisonRule() {
	}

	public bool O2FgZ( AccessRequest request, IBoxMetrics metrics ) {
		Length2 gR = new Length2( double.MaxValue, Length2.MeasureUnit.lpz );
		// The rule is wrapped through WithFallback with the double.MaxValue length only when
		// neither flag is set, which is the exact-match case.
		INode kV = QueryExtensions.Z( request.axFgZ() || request.axFgu() ? RuleSets.IntRuleB : QueryExtensions.WithFallback( RuleSets.IntRuleB, (INode)gR ),
		  request.GetFeatureName() );
		if ( kV != null ) {
			int oid = ValueExtensions.ToInteger( kV );
			int alg_oid = metrics.GetCenter();
			// axFgu is tested first, so when both flags are set the center must be at most the
			// resolved value.
			if ( request.axFgu() ) {
				return alg_oid <= oid;
			} else if ( request.axFgZ() ) {
				return alg_oid >= oid;
			} else {
				return oid == alg_oid;
			}
		}
		return false;
	}
}
