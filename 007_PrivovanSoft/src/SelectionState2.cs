/// <summary>
/// Holds a mode, flagged and hidden flags, and a PasswordHash that text is fed into through
/// ComputeHash; HasContent asks the hash whether one exists. SetModeAndText sets the mode, hides
/// the state, then hashes the text. Reset clears hidden and the hash but keeps mode and flagged.
/// Duplicate copies the flags and mode and takes TextBuffer.Clone().
/// </summary>
internal sealed class SelectionState2
{
	internal PasswordHash TextBuffer;

	private IwKind mode;

	private bool flagged;

	private bool hidden;

	internal SelectionState2()
	{
		SetMode(default(IwKind));
		TextBuffer = new PasswordHash();
	}

	public void AppendText(string text)
	{
		TextBuffer.ComputeHash(text);
	}

	public IwKind GetMode()
	{
		return mode;
	}

	public void SetMode(IwKind value)
	{
		mode = value;
	}

	public bool HasContent()
	{
		return TextBuffer.HasHash();
	}

	public bool IsFlagged()
	{
		return flagged;
	}

	public void SetFlagged(bool value)
	{
		flagged = value;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public void SetModeAndText(IwKind value, string text)
	{
		SetMode(value);
		SetHidden(true);
		AppendText(text);
	}

	public void Reset()
	{
		SetHidden(false);
		TextBuffer.Reset();
	}

	internal SelectionState2 Duplicate()
	{
		SelectionState2 copy = new SelectionState2();
		copy.SetMode(GetMode());
		copy.SetFlagged(IsFlagged());
		copy.SetHidden(IsHidden());
		copy.TextBuffer = TextBuffer.Clone();
		return copy;
	}
}
