/// <summary>
/// Read-only static defaults for shapes: a hint, a one-element tag array, an icon provider, a
/// placeholder key and StyleKind.None.
/// </summary>
internal static class ShapeDefaults
{
	public static readonly string Hint = StyleStrings.gh;

	public static readonly string[] Tags = new string[]
	{
		StyleStrings.Qh
	};

	public static readonly StyleProvider Icon = StyleSource.Fh;

	public static readonly IKey Placeholder = StyleFactory.Nh;

	public static readonly StyleKind Kind = StyleKind.None;
}
