/// <summary>
/// Holds six InternPool instances created once in the constructor, each returned by its own
/// accessor. Because the fields are readonly, every call to an accessor returns the same pool, so
/// anything stored in a pool is shared by all holders of this object.
/// </summary>
internal sealed class BufferSet3
{
	public BufferSet3()
	{
		this.first = new InternPool();
		this.second = new InternPool();
		this.third = new InternPool();
		this.fourth = new InternPool();
		this.fifth = new InternPool();
		this.sixth = new InternPool();
	}

	public InternPool First()
	{
		return this.first;
	}

	public InternPool Second()
	{
		return this.second;
	}

	public InternPool Third()
	{
		return this.third;
	}

	public InternPool Fourth()
	{
		return this.fourth;
	}

	public InternPool Fifth()
	{
		return this.fifth;
	}

	public InternPool Sixth()
	{
		return this.sixth;
	}

	private readonly InternPool first;

	private readonly InternPool second;

	private readonly InternPool third;

	private readonly InternPool fourth;

	private readonly InternPool fifth;

	private readonly InternPool sixth;
}
