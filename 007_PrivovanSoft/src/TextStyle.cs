/// <summary>
/// Set of nineteen optional style attributes compared by value. GetHashCode and Equals both cover
/// every attribute, so two styles with the same settings are equal and hash alike, and can act as
/// the same dictionary key. GetOwner returns a new style with the same settings.
/// </summary>
internal sealed class TextStyle : ReferenceCounted
{
    /// <summary>
    /// A null field means the attribute is unset.
    /// </summary>
    public HorizontalAlign? Anchor;
    public Color? Direction;
    public bool? Visible;
    public bool? Enabled;
    public double? Opacity;
    public double? Width;
    public AlignmentMode? Alignment;
    public bool? Locked;
    public bool? Pinned;
    public MarkerShape? Layer;
    public bool? Hidden;
    public double? Height;
    public bool? Wrap;
    public double? Spacing;
    public bool? Bold;
    public double? Margin;
    public bool? Italic;
    public double? Padding;
    public bool? Underline;

    public TextStyle()
    {
    }

    public override int GetHashCode()
    {
        // Each attribute adds its HasValue flag and its nullable hash. An unset nullable hashes to
        // 0, and so does false, so the flag is what separates an unset Bold from Bold = false.
        return HashCombiner.Combine(new int[]
        {
            Anchor.HasValue.GetHashCode(), Anchor.GetHashCode(),
            Direction.HasValue.GetHashCode(), Direction.GetHashCode(),
            Visible.HasValue.GetHashCode(), Visible.GetHashCode(),
            Enabled.HasValue.GetHashCode(), Enabled.GetHashCode(),
            Opacity.HasValue.GetHashCode(), Opacity.GetHashCode(),
            Width.HasValue.GetHashCode(), Width.GetHashCode(),
            Alignment.HasValue.GetHashCode(), Alignment.GetHashCode(),
            Locked.HasValue.GetHashCode(), Locked.GetHashCode(),
            Pinned.HasValue.GetHashCode(), Pinned.GetHashCode(),
            Layer.HasValue.GetHashCode(), Layer.GetHashCode(),
            Hidden.HasValue.GetHashCode(), Hidden.GetHashCode(),
            Height.HasValue.GetHashCode(), Height.GetHashCode(),
            Wrap.HasValue.GetHashCode(), Wrap.GetHashCode(),
            Spacing.HasValue.GetHashCode(), Spacing.GetHashCode(),
            Bold.HasValue.GetHashCode(), Bold.GetHashCode(),
            Margin.HasValue.GetHashCode(), Margin.GetHashCode(),
            Italic.HasValue.GetHashCode(), Italic.GetHashCode(),
            Padding.HasValue.GetHashCode(), Padding.GetHashCode(),
            Underline.HasValue.GetHashCode(), Underline.GetHashCode()
        });
    }

    public override bool Equals(object obj)
    {
        if ((object)this == obj)
        {
            return true;
        }
        TextStyle other = obj as TextStyle;
        if (other == null)
        {
            return false;
        }
        // Lifted == on nullables makes null equal only null. Doubles compare with ==, so styles
        // whose Opacity is NaN are unequal unless they are the same object.
        return Anchor == other.Anchor
            && Direction == other.Direction
            && Visible == other.Visible
            && Enabled == other.Enabled
            && Opacity == other.Opacity
            && Width == other.Width
            && Alignment == other.Alignment
            && Locked == other.Locked
            && Pinned == other.Pinned
            && Layer == other.Layer
            && Hidden == other.Hidden
            && Height == other.Height
            && Wrap == other.Wrap
            && Bold == other.Bold
            && Italic == other.Italic
            && Spacing == other.Spacing
            && Margin == other.Margin
            && Padding == other.Padding
            && Underline == other.Underline;
    }

    public TextStyle GetOwner()
    {
        // Copies all nineteen attributes into a fresh style, so the result Equals this one, and
        // setting a field on either afterwards leaves the other unchanged.
        return new TextStyle
        {
            Anchor = Anchor,
            Direction = Direction,
            Visible = Visible,
            Enabled = Enabled,
            Opacity = Opacity,
            Width = Width,
            Alignment = Alignment,
            Locked = Locked,
            Pinned = Pinned,
            Layer = Layer,
            Hidden = Hidden,
            Height = Height,
            Wrap = Wrap,
            Spacing = Spacing,
            Bold = Bold,
            Margin = Margin,
            Italic = Italic,
            Padding = Padding,
            Underline = Underline
        };
    }
}
