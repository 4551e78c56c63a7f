/// <summary>
/// Keeps an active flag, false after construction, beside a PasswordHash: SetLabel passes the
/// string to ComputeHash, HasLabel asks HasHash, and Clone copies the flag and takes a clone of the
/// hash object.
/// </summary>
internal sealed class GraphicsState
{
	internal GraphicsState()
	{
		this.SetActive(false);
		this.innerState = new PasswordHash();
	}

	public void SetLabel(string value)
	{
		this.innerState.ComputeHash(value);
	}

	public bool HasLabel()
	{
		return this.innerState.HasHash();
	}

	public bool IsActive()
	{
		return this.active;
	}

	public void SetActive(bool value)
	{
		this.active = value;
	}

	internal GraphicsState Clone()
	{
		GraphicsState copy = new GraphicsState();
		copy.SetActive(this.IsActive());
		copy.innerState = this.innerState.Clone();
		return copy;
	}

	internal PasswordHash innerState;

	private bool active;
}
