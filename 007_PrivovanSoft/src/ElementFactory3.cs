/// <summary>
/// Abstract base that keeps a SizeD source and a cached SceneNode2, with Create left to subclasses.
/// The static helpers pass their arguments straight to the SizeGeometry, RenderSettings and
/// ReferencePair constructors.
/// </summary>
internal abstract class ElementFactory3
{
	private SceneNode2 cache;
	protected SizeD source;

	internal abstract ElementFactory3 Create();
	protected ElementFactory3(SizeD source)
	{
		this.source = source;
	}
	internal SceneNode2 Cache()
	{
		return cache;
	}
	internal void Cache(SceneNode2 cache)
	{
		this.cache = cache;
	}
	public SizeD Source()
	{
		return source;
	}
	public void Source(SizeD source)
	{
		this.source = source;
	}
	public static SizeGeometry CreateGroup(SizeD size)
	{
		return new SizeGeometry(size);
	}
	public static RenderSettings CreateCell(Matrix matrix, AxisSpec axis, SizeD size)
	{
		return new RenderSettings(matrix, axis, size);
	}
	public static ReferencePair CreateArea(Point2D point, SizeD size)
	{
		return new ReferencePair(point, size);
	}
}
