/// <summary>
/// Holds a header state, footer and body bounds, and arrays of point segments.
/// </summary>
internal sealed class LayoutBlock
{
	public EntryState Header;

	public Bounds Footer;

	public Bounds Body;

	public Point2D[][] Segments;
}
