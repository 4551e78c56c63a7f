/// <summary>
/// Abstract toggle with a settable Filter predicate over ShortTable matrices and a Notifier
/// callback; subclasses implement OnToggle.
/// </summary>
internal abstract class NotifyingToggle
{
	public NotifyingToggle.MatrixPredicate Filter;

	public NotifyingToggle.VoidAction Notifier;

	protected NotifyingToggle()
	{
	}

	public abstract void OnToggle(bool value);

	public delegate bool MatrixPredicate(ShortTable[][] tables);

	public delegate void VoidAction();
}
