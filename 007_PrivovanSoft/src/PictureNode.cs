/// <summary>
/// A layout node tied to a RenderState kept in host. The internal constructors also register the
/// node with that state through SetContext. The public one, built with no collection and index -1,
/// does not register.
/// </summary>
internal sealed class PictureNode : SegmentLayout
{
	internal PictureNode(ImageCollection collection, int index, RenderState state)
		: base(collection, index)
	{
		host = state;
		host.SetContext(this);
	}

	internal PictureNode(ImageCollection collection, int index, RenderState state, DoubleRect bounds)
		: base(collection, index, bounds)
	{
		host = state;
		host.SetContext(this);
	}

	public PictureNode(RenderState state)
		: base(null, -1)
	{
		host = state;
	}

	public RenderState GetOwner()
	{
		return host;
	}

	public void Owner(RenderState state)
	{
		host = state;
	}
}
