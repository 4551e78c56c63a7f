/// <summary>
/// Stroke corner styles: miter, round or bevel, numbered zero to two.
/// </summary>
internal enum LineJoin
{
	Miter,
	Round,
	Bevel
}
