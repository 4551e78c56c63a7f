/// <summary>
/// Holds bounds plus an optional anchor and span. Their getters return the type default when unset,
/// so only HasOptionalValue tells whether either was set. The constructor and ResetState restore
/// bounds to Margins(9.0, 0.0, default) and clear both optional values. CloneState makes a shallow
/// memberwise copy.
/// </summary>
internal sealed class ViewState
{
	private Margins bounds;

	private Matrix? anchor;

	private AxisSpec? span;

	internal ViewState()
	{
		ResetState();
	}

	public Margins GetBounds()
	{
		return bounds;
	}

	public void SetBounds(Margins value)
	{
		bounds = value;
	}

	public Matrix GetOptionalAnchor()
	{
		return anchor.GetValueOrDefault();
	}

	public void SetOptionalAnchor(Matrix value)
	{
		anchor = value;
	}

	public AxisSpec GetOptionalSpan()
	{
		return span.GetValueOrDefault();
	}

	public void SetOptionalSpan(AxisSpec value)
	{
		span = value;
	}

	public bool HasOptionalValue()
	{
		if (!anchor.HasValue)
		{
			return span.HasValue;
		}
		return true;
	}

	internal ViewState CloneState()
	{
		return (ViewState)MemberwiseClone();
	}

	public void ResetState()
	{
		bounds = new Margins(9.0, 0.0, default(UnitKind));
		anchor = null;
		span = null;
	}
}
