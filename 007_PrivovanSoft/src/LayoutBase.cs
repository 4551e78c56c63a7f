/// <summary>
/// Abstract base remembering its owning ArrayShape and an integer position; NewLine caches the
/// platform newline.
/// </summary>
internal abstract class LayoutBase
{
	protected internal static readonly string NewLine = System.Environment.NewLine;

	protected internal ArrayShape Owner;

	protected internal int Position;

	protected internal LayoutBase(ArrayShape owner, int position)
	{
		Owner = owner;
		Position = position;
	}
}
