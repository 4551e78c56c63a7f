/// <summary>
/// Holds ten optional rendering settings, each unset until assigned, and gives them value
/// semantics. Two instances are equal, and hash alike, when every setting is either unset in both
/// or set to equal values in both. GetOwner returns a field-by-field copy that compares equal to
/// its source.
/// </summary>
internal sealed class RenderOptions4 : ReferenceCounted
{
    public HorizontalAlign? Alignment;

    public bool? IsVisible;

    public Color? Style;

    public int? Width;

    public Margins? Unit;

    public double? Opacity;

    public double? Scale;

    public Alignment? Direction;

    public int? Depth;

    public PositionFlags? Layer;

    public override int GetHashCode()
    {
        // Each setting adds two inputs: whether it is set, and its value's hash. An unset nullable
        // hashes to 0, so pairing the hash with HasValue keeps an unset Width apart from a Width
        // of 0.
        return HashCombiner.Combine(new int[]
		{
			this.Alignment.HasValue.GetHashCode(),
			this.Alignment.GetHashCode(),
			this.IsVisible.HasValue.GetHashCode(),
			this.IsVisible.GetHashCode(),
			this.Style.HasValue.GetHashCode(),
			this.Style.GetHashCode(),
			this.Width.HasValue.GetHashCode(),
			this.Width.GetHashCode(),
			this.Unit.HasValue.GetHashCode(),
			this.Unit.GetHashCode(),
			this.Opacity.HasValue.GetHashCode(),
			this.Opacity.GetHashCode(),
			this.Scale.HasValue.GetHashCode(),
			this.Scale.GetHashCode(),
			this.Direction.HasValue.GetHashCode(),
			this.Direction.GetHashCode(),
			this.Depth.HasValue.GetHashCode(),
			this.Depth.GetHashCode(),
			this.Layer.HasValue.GetHashCode(),
			this.Layer.GetHashCode()
		});
    }

    public override bool Equals(object obj)
    {
        // The same reference is equal without checking fields.
        if (this == obj)
        {
            return true;
        }
        // Null and any other type are unequal.
        RenderOptions4 other = obj as RenderOptions4;
        if (other == null)
        {
            return false;
        }
        HorizontalAlign? rW = this.Alignment;
        HorizontalAlign? rW2 = other.Alignment;
        // GetValueOrDefault alone would treat unset as the type's default, so an unset Width would
        // match a Width of 0; the HasValue comparison joined by & rejects that pair. Each later
        // setting is checked only when this one matches.
        if (rW.GetValueOrDefault() == rW2.GetValueOrDefault() & rW != null == (rW2 != null))
        {
            bool? u = this.IsVisible;
            bool? u2 = other.IsVisible;
            if (u.GetValueOrDefault() == u2.GetValueOrDefault() & u != null == (u2 != null))
            {
                Color? c = this.Style;
                Color? c2 = other.Style;
                if (c.GetValueOrDefault() == c2.GetValueOrDefault() & c != null == (c2 != null))
                {
                    int? y = this.Width;
                    int? y2 = other.Width;
                    if (y.GetValueOrDefault() == y2.GetValueOrDefault() & y != null == (y2 != null))
                    {
                        Margins? u3 = this.Unit;
                        Margins? u4 = other.Unit;
                        if (u3.GetValueOrDefault() == u4.GetValueOrDefault() & u3 != null == (u4 != null))
                        {
                            double? b = this.Opacity;
                            double? b2 = other.Opacity;
                            if (b.GetValueOrDefault() == b2.GetValueOrDefault() & b != null == (b2 != null))
                            {
                                double? d = this.Scale;
                                double? d2 = other.Scale;
                                if (d.GetValueOrDefault() == d2.GetValueOrDefault() & d != null == (d2 != null))
                                {
                                    Alignment? t = this.Direction;
                                    Alignment? t2 = other.Direction;
                                    if (t.GetValueOrDefault() == t2.GetValueOrDefault() & t != null == (t2 != null))
                                    {
                                        int? m = this.Depth;
                                        int? m2 = other.Depth;
                                        if (m.GetValueOrDefault() == m2.GetValueOrDefault() & m != null == (m2 != null))
                                        {
                                            PositionFlags? e = this.Layer;
                                            PositionFlags? e2 = other.Layer;
                                            // Once the nine settings before it all match, the last
                                            // setting decides the result.
                                            return e.GetValueOrDefault() == e2.GetValueOrDefault() & e != null == (e2 != null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Reached when any of the first nine settings differs.
        return false;
    }

    public RenderOptions4 GetOwner()
    {
        // Every setting is a nullable value, so assigning a field on the copy leaves this instance
        // unchanged. The copy compares equal to this one and hashes the same until either is
        // changed.
        return new RenderOptions4
        {
            Alignment = this.Alignment,
            IsVisible = this.IsVisible,
            Style = this.Style,
            Width = this.Width,
            Unit = this.Unit,
            Opacity = this.Opacity,
            Scale = this.Scale,
            Direction = this.Direction,
            Depth = this.Depth,
            Layer = this.Layer
        };
    }
}
