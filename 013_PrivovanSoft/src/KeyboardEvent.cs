/// <summary>
/// Keyboard event that holds a key, a location, a repeat flag and a modifiers string. The
/// constructor and InitKeyboardEvent both run the base initializer Z and then store these values.
/// Each modifier flag and GetModifierState is computed from the stored string through a
/// StringExtensions helper on every read.
/// </summary>
[P("KeyboardEvent")]
internal sealed class KeyboardEvent : nS
{
	private string modifiers;
	private string key;
	private qw location;
	private bool repeat;

	/// <summary>
	/// Leaves key and modifiers null until InitKeyboardEvent runs.
	/// </summary>
	public KeyboardEvent()
	{
	}

	[E]
	[q(1, true)]
	public KeyboardEvent(string type, bool bubbles = false, bool cancelable = false, IWindow view = null, int detail = 0, string key = null, qw location = default(qw), string modifiers = null, bool repeat = false)
	{
		// Null key and modifiers become empty strings here, whereas a direct call to
		// InitKeyboardEvent stores them unchanged.
		InitKeyboardEvent(type, bubbles, cancelable, view, detail, key ?? string.Empty, location, modifiers ?? string.Empty, repeat);
	}

	[P("key")]
	public string Key
	{
		get { return key; }
		private set { key = value; }
	}

	[P("location")]
	public qw Location
	{
		get { return location; }
		private set { location = value; }
	}

	[P("ctrlKey")]
	public bool CtrlKey
	{
		get { return StringExtensions.IsEmptyText(modifiers); }
	}

	[P("shiftKey")]
	public bool ShiftKey
	{
		get { return StringExtensions.IsSpecialText(modifiers); }
	}

	[P("altKey")]
	public bool AltKey
	{
		get { return StringExtensions.IsNullText(modifiers); }
	}

	[P("metaKey")]
	public bool MetaKey
	{
		get { return StringExtensions.IsWhitespaceText(modifiers); }
	}

	[P("repeat")]
	public bool Repeat
	{
		get { return repeat; }
		private set { repeat = value; }
	}

	[P("getModifierState")]
	public bool GetModifierState(string keyArg)
	{
		return StringExtensions.ContainsText(modifiers, keyArg);
	}

	[P("locale")]
	public string Locale
	{
		get
		{
			// An untrusted event reports null and a trusted one reports an empty string.
			if (!IsTrusted)
			{
				return null;
			}
			return string.Empty;
		}
	}

	[P("initKeyboardEvent")]
	public void InitKeyboardEvent(string type, bool bubbles, bool cancelable, IWindow view, int detail, string key, qw location, string modifiers, bool repeat)
	{
		// Base initialization runs first, and calling this again overwrites all four stored
		// values.
		Z(type, bubbles, cancelable, view, detail);
		Key = key;
		Location = location;
		Repeat = repeat;
		this.modifiers = modifiers;
	}
}
