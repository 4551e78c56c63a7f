/*
 * Stores a lock flag and optional formatting options, and makes the options read-only when locked.
 */
using PrivovanSoft.Document.Drawing;
internal sealed partial class FormattedHost : FormattedBase
{
	internal FormattedHost(FormattedContext context, bool locked, FormattingOptions options = null)
		: base(context, null)
	{
		lockOptions = locked;
		formattingOptions = options;
		// Options stay writable when absent or unlocked.
		if (formattingOptions != null & locked)
		{
			((ObservableBase)(object)formattingOptions).GetSettings().SetReadOnly(true);
		}
	}
}
