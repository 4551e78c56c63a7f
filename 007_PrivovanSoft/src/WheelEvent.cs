/// <summary>
/// Mouse event that also carries horizontal, vertical and depth scroll deltas plus a delta mode.
/// The full constructor and InitWheelEvent share one path that sets the mouse fields first and the
/// wheel fields after.
/// </summary>
[DomName("WheelEvent")]
internal sealed class WheelEvent : MouseEvent
{
	private double deltaX;

	private double deltaY;

	private double deltaZ;

	private WheelDeltaMode deltaMode;

	/// <summary>
	/// Leaves every delta at zero and the mode at its default.
	/// </summary>
	public WheelEvent()
	{
	}

	[Event]
	[OptionAttribute2(1, true)]
	public WheelEvent(string type, bool bubbles = false, bool cancelable = false, IWindow view = null, int detail = 0, int screenX = 0, int screenY = 0, int clientX = 0, int clientY = 0, MouseButton button = default, EventTarget relatedTarget = null, string modifiersList = null, double deltaX = 0.0, double deltaY = 0.0, double deltaZ = 0.0, WheelDeltaMode deltaMode = default)
	{
		// A null modifier list becomes an empty string before it is checked for key flags.
		InitWheelEvent(type, bubbles, cancelable, view, detail, screenX, screenY, clientX, clientY, button, relatedTarget, modifiersList ?? string.Empty, deltaX, deltaY, deltaZ, deltaMode);
	}

	/// <summary>
	/// DomName exposes this property as deltaX. Its setter is private, so only InitWheelEvent
	/// changes it, and the same holds for the three properties below.
	/// </summary>
	[DomName("deltaX")]
	public double Detail
	{
		get
		{
			return deltaX;
		}
		private set
		{
			deltaX = value;
		}
	}

	[DomName("deltaY")]
	public double Media
	{
		get
		{
			return deltaY;
		}
		private set
		{
			deltaY = value;
		}
	}

	[DomName("deltaZ")]
	public double LineNumber
	{
		get
		{
			return deltaZ;
		}
		private set
		{
			deltaZ = value;
		}
	}

	[DomName("deltaMode")]
	public WheelDeltaMode ColumnNumber
	{
		get
		{
			return deltaMode;
		}
		private set
		{
			deltaMode = value;
		}
	}

	[DomName("initWheelEvent")]
	public void InitWheelEvent(string type, bool bubbles, bool cancelable, IWindow view, int detail, int screenX, int screenY, int clientX, int clientY, MouseButton button, EventTarget relatedTarget, string modifiersList, double deltaX, double deltaY, double deltaZ, WheelDeltaMode deltaMode)
	{
		// The modifier string is checked separately for ctrl, alt, shift and meta, giving the four
		// booleans that InitMouseEvent takes.
		InitMouseEvent(type, bubbles, cancelable, view, detail, screenX, screenY, clientX, clientY, KeyModifiers.HasCtrl(modifiersList), KeyModifiers.HasAlt(modifiersList), KeyModifiers.HasShift(modifiersList), KeyModifiers.HasMeta(modifiersList), button, relatedTarget);
		Detail = deltaX;
		Media = deltaY;
		LineNumber = deltaZ;
		ColumnNumber = deltaMode;
	}
}
