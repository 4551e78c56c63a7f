/// <summary>
/// Keyboard event for the DOM layer. It stores the key, location and repeat flag, and keeps the
/// modifiers as one string from which ctrlKey, shiftKey, altKey, metaKey and getModifierState work
/// out their answers on each read. The parameter constructor hands everything to InitKeyboardEvent,
/// which initialises the base UI event before setting this type's own fields.
/// </summary>
[DomName("KeyboardEvent")]
internal sealed class KeyboardEvent : UiEvent
{
	private string modifiers;

	private string key;

	private cw location;

	private bool repeat;

	public KeyboardEvent()
	{
	}

	[Event]
	[OptionAttribute2(1, true)]
	public KeyboardEvent(string type, bool bubbles = false, bool cancelable = false, IWindow view = null, int detail = 0, string key = null, cw location = cw.CTn, string modifiersList = null, bool repeat = false)
	{
		// A null key or modifiersList becomes an empty string here. The parameterless constructor
		// and direct calls to InitKeyboardEvent make no such substitution, so those fields can
		// still be null.
		this.InitKeyboardEvent(type, bubbles, cancelable, view, detail, key ?? string.Empty, location, modifiersList ?? string.Empty, repeat);
	}

	[DomName("key")]
	public string Detail
	{
		get
		{
			return this.key;
		}
		private set
		{
			this.key = value;
		}
	}

	[DomName("location")]
	public cw Media
	{
		get
		{
			return this.location;
		}
		private set
		{
			this.location = value;
		}
	}

	[DomName("ctrlKey")]
	public bool LineNumber => Aw.Z(this.modifiers);

	[DomName("shiftKey")]
	public bool ColumnNumber => Aw.C(this.modifiers);

	[DomName("altKey")]
	public bool Error => Aw.y(this.modifiers);

	[DomName("metaKey")]
	public bool ShiftKey => Aw.u(this.modifiers);

	[DomName("repeat")]
	public bool AltKey
	{
		get
		{
			return this.repeat;
		}
		private set
		{
			this.repeat = value;
		}
	}

	[DomName("getModifierState")]
	public bool GetModifierState(string keyName)
	{
		return Aw.Z(this.modifiers, keyName);
	}

	[DomName("locale")]
	public string MetaKey
	{
		get
		{
			// Returns null when the base MetaKey is false and an empty string otherwise; no other
			// locale text is ever produced.
			if (!base.MetaKey)
			{
				return null;
			}
			return string.Empty;
		}
	}

	[DomName("initKeyboardEvent")]
	public void InitKeyboardEvent(string type, bool bubbles, bool cancelable, IWindow view, int detail, string key, cw location, string modifiersList, bool repeat)
	{
		this.InitUiEvent(type, bubbles, cancelable, view, detail);
		this.Detail = key;
		this.Media = location;
		this.AltKey = repeat;
		this.modifiers = modifiersList;
	}
}
