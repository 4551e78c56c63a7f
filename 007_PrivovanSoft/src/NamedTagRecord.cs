/// <summary>
/// A filter whose flags toggle Inverted when IsNotMatch holds for the source's d and X (null read
/// as empty). WriteTo follows the base payload with a named entry of the source's lookup text and
/// its lowercased C, added only when that text is non-empty.
/// </summary>
internal sealed class NamedTagRecord : FilterBase
{
	public NamedTagRecord(IInputElement element, string name)
		: base(element, name, true)
	{
	}

	public override FilterFlags GetFlagsFor(FilterInput input)
	{
		FilterFlags flags = FilterBase.GetFlags(input);
		if (FilterBase.IsNotMatch(GetSource().d, GetSource().X ?? string.Empty))
		{
			flags ^= FilterFlags.Inverted;
		}
		return flags;
	}

	public override void WriteTo(PayloadBuilder builder)
	{
		base.WriteTo(builder);
		string text = ((IMeasurable)GetSource()).FindItemsPair(null, PropertyKeys.LookupText033);
		if (!string.IsNullOrEmpty(text))
		{
			builder.SetNamedEntry(text, ((StyledNode)GetSource()).C.ToLowerInvariant(), EmbeddedStrings.GetString(-1352035453));
		}
	}
}
