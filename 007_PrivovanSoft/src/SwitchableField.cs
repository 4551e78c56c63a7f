/// <summary>
/// Takes the input's base flags with bit 0 cleared and sets that bit again only when the source's e
/// is true and J is false. WriteTo writes a named entry only when J is true, using X if it is
/// overridden and HeaderKey02 otherwise.
/// </summary>
internal sealed class SwitchableField : FilterBase
{
	public SwitchableField(IInputElement element, string name)
		: base(element, name, true)
	{
	}

	public override FilterFlags GetFlagsFor(FilterInput input)
	{
		FilterFlags flags = FilterBase.GetFlags(input);
		flags &= (FilterFlags)65534;
		if (GetSource().e && !GetSource().J)
		{
			flags ^= (FilterFlags)1;
		}
		return flags;
	}

	public override void WriteTo(PayloadBuilder builder)
	{
		if (GetSource().J)
		{
			string value = (GetSource().IsOverridden() ? GetSource().X : HeaderKeys.HeaderKey02);
			builder.SetNamedEntry(GetSource().t, value, GetSource().M);
		}
	}
}
