/// <summary>
/// Adds no members to Wb; its one constructor takes no arguments.
/// </summary>
internal sealed class PlaceholderWb : Wb
{
	public PlaceholderWb()
	{
	}
}
