/// <summary>
/// Keeps a plain flag, an optional scale and an optional flag, and reports the optional flag as its
/// value, falling back to the plain flag only for display.
/// </summary>
internal sealed class NullableValueHolder : RecordBase
{
	private bool enabled;

	private double? scale;

	private bool? optionalFlag;

	internal NullableValueHolder(FieldNode node)
		: base(node)
	{
	}

	protected override object ReadDisplayValue()
	{
		if (optionalFlag.HasValue)
		{
			return optionalFlag;
		}
		return enabled;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetFlag(bool value)
	{
		enabled = value;
	}

	public double? GetScale()
	{
		return scale;
	}

	public void SetScale(double? value)
	{
		scale = value;
	}

	/// <summary>
	/// Unlike the display value, this returns null while the optional flag is unset.
	/// </summary>
	protected override object ReadValue()
	{
		return optionalFlag;
	}

	public bool? GetOptionalFlag()
	{
		return optionalFlag;
	}

	public void SetOptionalFlag(bool? value)
	{
		optionalFlag = value;
	}

	/// <summary>
	/// Clears only the optional flag, leaving the plain flag and the scale as they are.
	/// </summary>
	public override void ClearValue()
	{
		optionalFlag = null;
	}

	internal override void CopyFrom(RecordBase source)
	{
		base.CopyFrom(source);
		NullableValueHolder holder = (NullableValueHolder)source;
		enabled = holder.enabled;
		scale = holder.scale;
		optionalFlag = holder.optionalFlag;
	}
}
