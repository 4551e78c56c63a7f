/// <summary>
/// Builds FilterCondition objects through static factory methods, each of which passes a name and a
/// ConditionKind to the base constructor and then sets only the values that kind uses. Single sets
/// a start, Pair sets a start and an annotation, and Range sets an annotation, a start and an end.
/// Empty and Named set nothing beyond the name and kind.
/// </summary>
internal sealed class FilterCondition : BindingBase
{
    internal FilterCondition()
    {
    }

    /// <summary>
    /// Private, so code outside this class can only give a condition its kind through the factory
    /// methods below.
    /// </summary>
    private FilterCondition(string name, ConditionKind kind) : base(name, kind)
    {
    }

    internal static FilterCondition CreateSingle(string name, int value)
    {
        FilterCondition condition = new FilterCondition(name, ConditionKind.Single);
        condition.SetStart(value);
        return condition;
    }

    internal static FilterCondition CreatePair(string name, Annotation annotation, int value)
    {
        FilterCondition condition = new FilterCondition(name, ConditionKind.Pair);
        condition.SetStart(value);
        condition.SetAnnotation(annotation);
        return condition;
    }

    internal static FilterCondition CreateEmpty(string name)
    {
        return new FilterCondition(name, ConditionKind.Empty);
    }

    /// <summary>
    /// Both bounds are long, so a range is not limited to the int values that CreateSingle and
    /// CreatePair accept.
    /// </summary>
    internal static FilterCondition CreateRange(string name, Annotation annotation, long start, long end)
    {
        FilterCondition condition = new FilterCondition(name, ConditionKind.Range);
        condition.SetAnnotation(annotation);
        condition.SetStart(start);
        condition.SetEnd(end);
        return condition;
    }

    internal static FilterCondition CreateNamed(string name)
    {
        return new FilterCondition(name, ConditionKind.Named);
    }
}
