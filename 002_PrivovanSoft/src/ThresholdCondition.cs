/// <summary>
/// Tests a position's numeric value against a limit found from the spec's value and converted in
/// absolute mode.
/// </summary>
internal sealed class ThresholdCondition : ICondition
{
	public ThresholdCondition()
	{
	}

	public bool Matches(ComparisonSpec spec, RecordPosition position)
	{
		ParseResult result = ResourceLookup.Lookup(ResourceKind.c, spec.GetValue());
		if (result != null)
		{
			double limit = ScaleConverter.ToDouble(result, (ValueContext)position, EvaluationMode.Absolute);
			double value = position.gTFgC();
			// fxFgu means at most and wins over fxFgZ, which means at least; otherwise equality.
			// Limit 5, value 4 under fxFgu gives true.
			if (spec.fxFgu())
			{
				return value <= limit;
			}
			if (spec.fxFgZ())
			{
				return value >= limit;
			}
			return limit == value;
		}
		// An unresolved spec value never matches.
		return false;
	}
}
