internal readonly partial struct Placement
{
	/// <summary>
	/// Stores all six components as given, with no validation.
	/// </summary>
	public Placement(ContentItem content, double width, StyleInfo style, Transform transform, double height, double angle)
	{
		this.content = content;
		this.width = width;
		this.style = style;
		this.transform = transform;
		this.height = height;
		this.angle = angle;
	}

	/// <summary>
	/// The five-argument form sets the angle to 0.0.
	/// </summary>
	public Placement(ContentItem content, double width, StyleInfo style, Transform transform, double height)
		: this(content, width, style, transform, height, 0.0)
	{
	}

	public override string ToString()
	{
		// Concatenates labelled fields, adding the angle segment only when the angle is nonzero;
		// the angle value itself is never printed.
		return $"{Messages.Get(2106019398)}{GetContent()}{Messages.Get(2105837402)}{GetWidth()}{Messages.Get(2106019402)}{GetTransform()}{Messages.Get(2106019515)}{GetHeight()}{Messages.Get(2106019498)}{GetStyle()}{(GetAngle() != 0.0 ? Messages.Get(2106019460) : string.Empty)}";
	}

	public bool Equals(Placement other)
	{
		// Content uses object Equals, while the doubles compare exactly, so a NaN field never
		// equals itself.
		return GetContent().Equals((object)other.GetContent())
			&& GetWidth() == other.GetWidth()
			&& GetStyle().Equals(other.GetStyle())
			&& GetHeight() == other.GetHeight()
			&& GetTransform().Equals(other.GetTransform())
			&& GetAngle() == other.GetAngle();
	}

	public override bool Equals(object obj)
	{
		// Null or any other type yields false.
		if (obj is Placement other)
		{
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
