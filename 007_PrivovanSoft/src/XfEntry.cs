using SkiaSharp;

/// <summary>
/// Segment slots 0–3 are selected through ColorSlot.FlagFor on pattern; slot 4 counts only when a
/// bit of mask 48 is set.
/// </summary>
internal sealed class XfEntry : ResourceHandle
{
  public LayoutIndices owner2;
  public HorizontalAlignment source;
  public AnchorKind target;
  public int width;
  public int height;
  public bool visible;
  public bool enabled;
  public bool locked;
  public FontInfo labelFormat;
  public BorderEdges pattern;
  public JustificationKind position = JustificationKind.Bottom;
  /// <summary>
  /// Defaults are a white fill, a black stroke, a shown border, an empty caption and five black
  /// segment colors.
  /// </summary>
  public SKColor fillColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
  public SKColor strokeColor = new SKColor((byte) 0, (byte) 0, (byte) 0);
  public bool showBorder = true;
  public string caption = string.Empty;
  public SKColor[] segmentColors = new SKColor[5]{ new SKColor((byte) 0, (byte) 0, (byte) 0), new SKColor((byte) 0, (byte) 0, (byte) 0), new SKColor((byte) 0, (byte) 0, (byte) 0), new SKColor((byte) 0, (byte) 0, (byte) 0), new SKColor((byte) 0, (byte) 0, (byte) 0) };
  public BorderStyle3[] segmentPatterns = new BorderStyle3[5];

  public XfEntry(TaskQueue queue, bool registered, string fontName, int fontSize)
    : base(queue, registered)
  {
    this.labelFormat = new FontInfo(fontName, fontSize);
  }

  /// <summary>The method returns a duplicate of the current object.</summary>
  public override ResourceHandle Resolve(WeakRegistry registry)
  {
    // Takes the registry cast through object as the queue, unregistered and with a placeholder
    // font; labelFormat is then replaced by a new FontInfo built from this one, and both segment
    // arrays are cloned.
    return (ResourceHandle) new XfEntry((TaskQueue) (object) registry, false, (string) null, -1)
    {
      source = this.source,
      position = this.position,
      target = this.target,
      fillColor = this.fillColor,
      strokeColor = this.strokeColor,
      width = this.width,
      height = this.height,
      showBorder = this.showBorder,
      visible = this.visible,
      enabled = this.enabled,
      locked = this.locked,
      caption = this.caption,
      labelFormat = new FontInfo(this.labelFormat),
      segmentColors = (SKColor[]) this.segmentColors.Clone(),
      segmentPatterns = (BorderStyle3[]) this.segmentPatterns.Clone(),
      pattern = this.pattern
    };
  }

  /// <summary>Serves as a hash function for this object.</summary>
  public override int GetHashCode()
  {
    // Inactive segment slots are left out through CombineHash, in the same way Equals ignores
    // them.
    return DataConvert.RotateLeftHash(DataConvert.RotateLeftHash(0 ^ this.source.GetHashCode() ^ this.position.GetHashCode() ^ this.target.GetHashCode() ^ this.fillColor.GetHashCode() ^ this.strokeColor.GetHashCode(), (byte) 8) ^ this.width ^ this.height ^ this.showBorder.GetHashCode() ^ this.visible.GetHashCode() ^ this.enabled.GetHashCode() ^ this.locked.GetHashCode(), (byte) 8) ^ this.caption.GetHashCode() ^ this.labelFormat.GetHashCode() ^ this.pattern.GetHashCode() ^ XfEntry.CombineHash(this.segmentColors, this.segmentPatterns, this.pattern);
  }

  /// <summary>Calcs a hash value of border.</summary>
  /// <param name="colors">Colors for border's lines.</param>
  /// <param name="styles">Styles for border's lines.</param>
  /// <param name="active">Active border's lines.</param>
  public static int CombineHash(SKColor[] colors, BorderStyle3[] styles, BorderEdges active)
  {
    int num = 0;
    for (int index = 0; index < 4; ++index)
    {
      if ((active & ColorSlot.FlagFor((BorderSide2) index)) != 0)
      {
        num ^= styles[index].GetHashCode();
        num ^= colors[index].GetHashCode();
        // Rotating after each active side makes the hash depend on which side holds which color
        // and style.
        num = DataConvert.RotateLeftHash(num, (byte) 5);
      }
    }
    if ((active & (BorderEdges) 48) != 0)
    {
      num ^= styles[4].GetHashCode();
      num ^= colors[4].GetHashCode();
    }
    return num;
  }

  /// <summary>Determines whether the specified object is equal to the current object.</summary>
  /// <param name="obj">The specific object to compare.</param>
  public override bool Equals(object obj)
  {
    XfEntry objB = (XfEntry) obj;
    // Colors are compared by their text form, not by value.
    if (objB.source != this.source || objB.position != this.position || objB.target != this.target || objB.fillColor.ToString() != this.fillColor.ToString() || objB.strokeColor.ToString() != this.strokeColor.ToString() || objB.width != this.width || objB.height != this.height || objB.showBorder != this.showBorder || objB.visible != this.visible || objB.enabled != this.enabled || objB.locked != this.locked || objB.caption != this.caption || !objB.labelFormat.Equals((object) this.labelFormat))
      return false;
    return XfEntry.SameSegments(objB.segmentColors, objB.segmentPatterns, objB.pattern, this.segmentColors, this.segmentPatterns, this.pattern);
  }

  /// <summary>Return true if border is equal.</summary>
  /// <param name="colors1">The first colors of the border.</param>
  /// <param name="styles1">The first styles of the border.</param>
  /// <param name="active1">The first active lines of the border.</param>
  /// <param name="colors2">The second colors of the border.</param>
  /// <param name="styles2">The second styles of the border.</param>
  /// <param name="active2">The second active lines of the border.</param>
  public static bool SameSegments(SKColor[] colors1, BorderStyle3[] styles1, BorderEdges active1, SKColor[] colors2, BorderStyle3[] styles2, BorderEdges active2)
  {
    // The masks must match first; a zero mask compares no segments, and any bit of mask 48 needs
    // five entries in each array.
    if (active1 != active2)
      return false;
    if ((int) active1 == 0)
      return true;
    for (int index = 0; index < 4; ++index)
    {
      if ((active1 & ColorSlot.FlagFor((BorderSide2) index)) != 0)
      {
        if (colors1[index].ToString() != colors2[index].ToString())
          return false;
        if (styles1[index] != styles2[index])
          return false;
      }
    }
    if ((active1 & (BorderEdges) 48) != 0)
    {
      if (colors1[4].ToString() != colors2[4].ToString())
        return false;
      if (styles1[4] != styles2[4])
        return false;
    }
    return true;
  }
}
