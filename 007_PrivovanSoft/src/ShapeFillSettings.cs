/*
 * Wraps a styled object to read and write two fill properties: a boolean flag and the fill rule.
 * Reads go through the target's key properties. Writes go through ApplyStyleAction, passing a
 * small state object whose Apply method sets the property.
 */
using System;

internal sealed class ShapeFillSettings
{
	private readonly StyledObject2 target;

	internal ShapeFillSettings(StyledObject2 target)
	{
		this.target = target;
	}

	internal StyledObject2 Target()
	{
		return this.target;
	}

	public bool HasSpecialState()
	{
		// True when the key flag is set, or when the target is a ChartLayout whose style settings
		// are filled.
		return this.Target().Key().Flag.GetValue() || (this.Target() as ChartLayout != null && this.Target().GetStyleAccessor().GetSettings().Filled());
	}

	public void SetFlag(bool value)
	{
		ShapeFillSettings.FlagState state = new ShapeFillSettings.FlagState();
		state.flag = value;
		this.Target().ApplyStyleAction(new Action<StyledObject2, ElementProperties>(state.Apply), true);
	}

	public FillRule FillRule()
	{
		if (!this.Target().Key().EvenOddFill.GetValue())
		{
			return global::FillRule.NonzeroWindingNumber;
		}
		return global::FillRule.EvenOdd;
	}

	public void FillRule(FillRule value)
	{
		ShapeFillSettings.FillRuleState state = new ShapeFillSettings.FillRuleState();
		state.rule = value;
		// Only the values 0 and 1 are accepted; anything else throws before any style is touched.
		if ((int)state.rule < 0 || (int)state.rule > 1)
		{
			throw ExceptionFactory.OutOfRangeIndexed(new object[]
			{
				EmbeddedStrings.GetString(-1352025634),
				state.rule,
				EmbeddedStrings.GetString(-1351748751),
				EmbeddedStrings.GetString(-1351748716)
			});
		}
		this.Target().ApplyStyleAction(new Action<StyledObject2, ElementProperties>(state.Apply), true);
	}

	private sealed class FlagState
	{
		public bool flag;

		internal void Apply(StyledObject2 owner, ElementProperties properties)
		{
			properties.Flag = BooleanValue.Get(this.flag);
			// For PathLengthTable owners, the filled state in their settings is also updated to
			// match the flag.
			if (owner is PathLengthTable)
			{
				owner.GetStyleAccessor().GetSettings().Filled(this.flag);
			}
		}
	}

	private sealed class FillRuleState
	{
		public FillRule rule;

		internal void Apply(StyledObject2 owner, ElementProperties properties)
		{
			// Any rule other than EvenOdd stores false.
			properties.EvenOddFill = BooleanValue.Get(this.rule == global::FillRule.EvenOdd);
		}
	}
}
