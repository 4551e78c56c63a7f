/*
 * Compares a record's width, in inches, with a looked-up limit as a maximum, minimum or exact
 * match.
 */
namespace PrivovanSoft;

internal sealed class RecordFilter : ICondition
{
	public bool Matches(ComparisonSpec spec, RecordPosition position)
	{
		ParseResult result = ResourceLookup.Lookup(ResourceKind.Default, spec.GetValue());
		if (result != null)
		{
			double limit = ScaleConverter.ToDouble(result);
			// Treats width as pixels at 96 per inch, so 192 becomes 2.
			float inches = position.GetWidth() / 96f;
			if (spec.IsMax())
			{
				return (double)inches <= limit;
			}
			if (spec.IsMin())
			{
				return (double)inches >= limit;
			}
			return limit == (double)inches;
		}
		// An unresolved value never matches.
		return false;
	}
}
