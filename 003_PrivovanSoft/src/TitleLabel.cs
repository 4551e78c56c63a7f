/*
 * Renders a button-like element whose appearance object is a TextModel holding caption, icon,
 * colours, border and layout options. GetPosition and SetPosition map the Highlight property to
 * LabelPlacement, treating an absent entry as Invert. Render builds one picture per target: it
 * fills and borders the bounds, places the caption beside the icon (taking space away from the
 * icon's area), scales and aligns the icon per ResizeMode, and centres the caption when it stands
 * alone or overlays the icon. RefreshParts renders Normal, Down and Rollover. Create and Duplicate
 * produce fresh instances the same way the sibling item type does.
 */
using System;

internal sealed partial class TitleLabel : ChartElement
{
    //------------------
    //Constructors

    private TitleLabel(ChainedHashMap properties) : base(properties)
    {
        // GetModel casts this field back to TextModel, so appearance must stay a TextModel for the
        // element's lifetime.
        appearance = new TextModel(this);
    }

    public TextModel GetModel()
    {
        return (TextModel)appearance;
    }

    public override ElementKind ObjectKind
    {
        get
        {
            return ElementKind.Button;
        }
    }

    public LabelPlacement GetPosition()
    {
        // Highlight is searched with inheritance as a Name. A missing value or Invert gives
        // Invert, and any other unknown name gives Undefined.
        var v = (PropertyKey)PropertyLookup.Find(PropertyAccess.GetProperties(this), PropertyKey.Highlight, true, new ValueKind[] { ValueKind.Name });
        if (v == null || PropertyKey.HighlightInvert.Equals(v))
        {
            return LabelPlacement.Invert;
        }
        else if (PropertyKey.HighlightNone.Equals(v))
        {
            return LabelPlacement.None;
        }
        else if (PropertyKey.HighlightOutline.Equals(v))
        {
            return LabelPlacement.Outline;
        }
        else if (PropertyKey.HighlightPush.Equals(v))
        {
            return LabelPlacement.Push;
        }
        else
        {
            return LabelPlacement.Undefined;
        }
    }

    public void SetPosition(LabelPlacement value)
    {
        // Undefined cannot be stored and throws. Setting the current value returns early without
        // touching the map.
        if (value == LabelPlacement.Undefined)
            throw ExceptionFactory.Create(new object[] { Messages.Get(-835601984), Messages.Get(-835461409) });

        if (value == GetPosition())
            return;

        if (value == LabelPlacement.Invert)
        {
            // Invert is stored by removing Highlight, because GetPosition reads a missing entry as
            // Invert.
            PropertyAccess.GetProperties(this).Remove(PropertyKey.Highlight);
            appearance.NotifyChanged();
            return;
        }
        else if (value == LabelPlacement.None)
        {
            PropertyAccess.GetProperties(this)[PropertyKey.Highlight] = PropertyKey.HighlightNone;
            appearance.NotifyChanged();
            return;
        }
        else if (value == LabelPlacement.Outline)
        {
            PropertyAccess.GetProperties(this)[PropertyKey.Highlight] = PropertyKey.HighlightOutline;
            appearance.NotifyChanged();
            return;
        }
        else
        {
            // Every value not handled above, which after the Undefined check is Push, is written
            // as HighlightPush.
            PropertyAccess.GetProperties(this)[PropertyKey.Highlight] = PropertyKey.HighlightPush;
            return;
        }
    }

    //-------------------
    //Clone

    internal override ChartLayer Duplicate(ChartContext context)
    {
        // The appearance is committed before the new instance is made and copied from this one.
        appearance.Commit();

        var result = Create();

        PropertyAccess.GetProperties(result).GetRoot().PropagateOwner(context);
        result.CopyFrom(this);

        return result;
    }

    /// <summary>
    /// Builds one picture for the given target from the model's caption and icon, then stores it as
    /// that target's only appearance.
    /// </summary>
    private void Render(ChartTarget target)
    {
        string caption = GetModel().GetCaption(target);
        ChartModel icon = GetModel().GetIcon(target);
        // An icon with zero width or height is treated as absent, which also keeps the scale
        // divisions below from dividing by zero.
        if (icon != null && (icon.GetSize().GetWidth() == 0d || icon.GetSize().GetHeight() == 0d))
        {
            icon = null;
        }

        // Down and Rollover with neither caption nor icon are skipped, so their existing
        // appearances stay as they were. Normal is always rebuilt.
        if (target != ChartTarget.Normal && string.IsNullOrEmpty(caption) && icon == null)
            return;

        ChartModel model = new ChartModel(((PdfNode)GetParent()).GetContainer(), new PlotSize(GetExtent().GetWidth(), GetExtent().GetHeight()));
        Canvas canvas = model.GetCanvas();
        canvas.Begin();
        ObjectItem bounds = ObjectItem.Create(model.GetBounds());
        ChartRenderer.FillRectangle(canvas, bounds, GetModel().GetBackground());
        ChartRenderer.DrawRectangleBorder(canvas, bounds, GetModel().GetBorderStyle(), GetModel().GetBorderWidth(), GetModel().GetBorderColor(), GetModel().GetBorderDash(), false, GetModel().GetBackground());

        ObjectItem area;
        // Fit-to-bounds uses the whole bounds instead of the content area inside the border.
        if (GetModel().IsFitToBounds())
        {
            area = ObjectItem.Create(bounds.GetLeft(), bounds.GetTop(), bounds.GetWidth(), bounds.GetHeight());
        }
        else
        {
            double borderWidth;
            area = GetModel().GetContentBounds(bounds, out borderWidth);
        }

        if (area.GetWidth() > 0d && area.GetHeight() > 0d)
        {
            // The caption is laid out beside the icon only when both exist and the position is
            // neither IconOnly nor Overlay. Each case then shrinks area so the icon fills what
            // remains.
            if (!string.IsNullOrEmpty(caption) && icon != null && GetModel().GetTextPosition() != TextAnchor.IconOnly && GetModel().GetTextPosition() != TextAnchor.Overlay)
            {
                FontCollector group = canvas.GetContent().AddGroup(null);
                PlotSeries clip = group.GetContent().AddPath(null);
                clip.GetPaint().GetClipping().SetEnabled(true);
                using (RenderBatch text = new RenderBatch())
                {
                    text.SetFont(GetModel().GetFont());
                    text.SetColor(GetModel().GetTextColor());
                    text.Append(caption);
                    switch (GetModel().GetTextPosition())
                    {
                        case TextAnchor.CaptionLeft:
                            {
                                // For area 100×40 at (0,0) and text 30×10: top is 15, the clip is
                                // (0,15,30,10), and the area left for the icon becomes
                                // (30,0,70,40).
                                double top = area.GetTop() + (area.GetHeight() - text.GetHeight()) / 2d;
                                clip.AddRectangle(area.GetLeft(), Math.Max(area.GetTop(), top), Math.Min(area.GetWidth(), text.GetWidth()), Math.Min(area.GetHeight(), text.GetHeight()));
                                group.DrawText(text, new PathPoint(area.GetLeft(), top));
                                area = ObjectItem.Create(Math.Min(area.GetRight(), area.GetLeft() + text.GetWidth()), area.GetTop(), Math.Max(0d, area.GetWidth() - text.GetWidth()), area.GetHeight());
                                break;
                            }
                        case TextAnchor.CaptionRight:
                            {
                                // The text is right-aligned but never starts left of the area. The
                                // remaining area keeps its left edge and loses the text width.
                                double left = Math.Max(area.GetLeft(), area.GetRight() - text.GetWidth());
                                double top = area.GetTop() + (area.GetHeight() - text.GetHeight()) / 2d;
                                clip.AddRectangle(left, Math.Max(area.GetTop(), top), Math.Min(area.GetWidth(), text.GetWidth()), Math.Min(area.GetHeight(), text.GetHeight()));
                                group.DrawText(text, new PathPoint(left, top));
                                area = ObjectItem.Create(area.GetLeft(), area.GetTop(), Math.Max(0d, area.GetWidth() - text.GetWidth()), area.GetHeight());
                                break;
                            }
                        case TextAnchor.CaptionBelow:
                            {
                                // The text is centred horizontally at the area's top coordinate,
                                // and the remaining area starts past the text height.
                                double left = area.GetLeft() + (area.GetWidth() - text.GetWidth()) / 2d;
                                clip.AddRectangle(Math.Max(area.GetLeft(), left), area.GetTop(), Math.Min(area.GetWidth(), text.GetWidth()), Math.Min(area.GetHeight(), text.GetHeight()));
                                group.DrawText(text, new PathPoint(left, area.GetTop()));
                                area = ObjectItem.Create(area.GetLeft(), Math.Min(area.GetBottom(), area.GetTop() + text.GetHeight()), area.GetWidth(), Math.Max(0d, area.GetHeight() - text.GetHeight()));
                                break;
                            }
                        case TextAnchor.CaptionAbove:
                            {
                                double left = area.GetLeft() + (area.GetWidth() - text.GetWidth()) / 2d;
                                // The text sits at the bottom coordinate, limited to the area top,
                                // and the remaining area keeps its top and loses the text height.
                                double top = Math.Max(area.GetTop(), area.GetBottom() - text.GetHeight());
                                clip.AddRectangle(Math.Max(area.GetLeft(), left), top, Math.Min(area.GetWidth(), text.GetWidth()), Math.Min(area.GetHeight(), text.GetHeight()));
                                group.DrawText(text, new PathPoint(left, top));
                                area = ObjectItem.Create(area.GetLeft(), area.GetTop(), area.GetWidth(), Math.Max(0d, area.GetHeight() - text.GetHeight()));
                                break;
                            }
                    }
                }
            }

            if (icon != null && GetModel().GetTextPosition() != TextAnchor.CaptionOnly)
            {
                double scaleX, scaleY, offsetX, offsetY;
                // Always scales; WhenBigger scales if either side is larger than the area;
                // WhenSmaller scales if either side is smaller.
                bool scale = GetModel().GetScaleMode() == ResizeMode.Always
                    || (GetModel().GetScaleMode() == ResizeMode.WhenBigger && (icon.GetSize().GetWidth() > area.GetWidth() || icon.GetSize().GetHeight() > area.GetHeight()))
                    || (GetModel().GetScaleMode() == ResizeMode.WhenSmaller && (icon.GetSize().GetWidth() < area.GetWidth() || icon.GetSize().GetHeight() < area.GetHeight()));

                if (scale)
                {
                    if (GetModel().IsProportional())
                    {
                        // Proportional scaling uses the smaller ratio, and alignment shares out
                        // the leftover space. Area 100×40 with icon 50×50 gives scale 0.8; with
                        // alignment 0.5 the 60 left over gives an x offset of 30.
                        scaleX = scaleY = Math.Min(area.GetWidth() / icon.GetSize().GetWidth(), area.GetHeight() / icon.GetSize().GetHeight());
                        offsetX = area.GetLeft() + Math.Max(0d, (area.GetWidth() - icon.GetSize().GetWidth() * scaleX) * GetModel().GetAlignment().GetX());
                        offsetY = area.GetTop() + Math.Max(0d, (area.GetHeight() - icon.GetSize().GetHeight() * scaleY) * GetModel().GetAlignment().GetY());
                    }
                    else
                    {
                        // Non-proportional scaling stretches each axis separately, so the icon
                        // fills the area exactly.
                        offsetX = area.GetLeft();
                        offsetY = area.GetTop();
                        scaleX = area.GetWidth() / icon.GetSize().GetWidth();
                        scaleY = area.GetHeight() / icon.GetSize().GetHeight();
                    }
                }
                else
                {
                    scaleX = scaleY = 1d;
                    // At its natural size, an icon larger than the area is pinned to the left and
                    // top by Math.Max and cut by the clip below.
                    offsetX = area.GetLeft() + Math.Max(0d, (area.GetWidth() - icon.GetSize().GetWidth()) * GetModel().GetAlignment().GetX());
                    offsetY = area.GetTop() + Math.Max(0d, (area.GetHeight() - icon.GetSize().GetHeight()) * GetModel().GetAlignment().GetY());
                }

                FontCollector iconGroup = canvas.GetContent().AddGroup(null);
                PlotSeries iconClip = iconGroup.GetContent().AddPath(null);
                iconClip.GetPaint().GetClipping().SetEnabled(true);
                iconClip.AddRectangle(area.GetLeft(), area.GetTop(), area.GetWidth(), area.GetHeight());
                iconGroup.GetContent().AddForm(icon, null).SetTransform(new MatrixTransform(scaleX, 0d, 0d, scaleY, offsetX, offsetY));
            }
            // A centred caption is drawn when there is no icon, for CaptionOnly, or for Overlay;
            // never for IconOnly. Because it is drawn after the icon, an overlaid caption appears
            // on top.
            if (!string.IsNullOrEmpty(caption) && GetModel().GetTextPosition() != TextAnchor.IconOnly && (icon == null || GetModel().GetTextPosition() == TextAnchor.CaptionOnly || GetModel().GetTextPosition() == TextAnchor.Overlay))
            {
                using (RenderBatch text = new RenderBatch())
                {
                    FontCollector group = canvas.GetContent().AddGroup(null);
                    PlotSeries clip = group.GetContent().AddPath(null);
                    clip.GetPaint().GetClipping().SetEnabled(true);
                    text.SetFont(GetModel().GetFont());
                    text.SetColor(GetModel().GetTextColor());
                    text.Append(caption);
                    double left = area.GetLeft() + (area.GetWidth() - text.GetWidth()) / 2d;
                    double top = area.GetTop() + (area.GetHeight() - text.GetHeight()) / 2d;
                    clip.AddRectangle(Math.Max(area.GetLeft(), left), Math.Max(area.GetTop(), top), Math.Min(area.GetWidth(), text.GetWidth()), Math.Min(area.GetHeight(), text.GetHeight()));
                    group.DrawText(text, new PathPoint(left, top));
                }
            }
        }

        canvas.Finish(false);
        ((ChangeNotifier)GetModel()).ReplaceAppearances(target, null);
        // The picture is stored under the default key, the only entry for this target after
        // ReplaceAppearances.
        GetModel().AddAppearance(target, default(ChartKey), model);
    }

    //------------------
    //Class internal methods
    /// <summary>
    /// Regenerates the appearance of every button state.
    /// </summary>
    internal override void RefreshParts()
    {
        Render(ChartTarget.Normal);
        Render(ChartTarget.Down);
        Render(ChartTarget.Rollover);
    }

    internal static TitleLabel Create()
    {
        // Same construction as the sibling item type except for FieldFlags, which is 65536 here.
        var hints = ChainedHashMap.CreateEmpty();
        hints.MakeIndirect();

        hints[PropertyKey.Type] = PropertyKey.Annot;
        hints[PropertyKey.Subtype] = PropertyKey.Widget;
        hints[PropertyKey.FieldFlags] = AlignmentCode.FromValue(65536);
        hints[PropertyKey.UniqueName] = StringValue.FromText(Guid.NewGuid().ToString());

        return FromProperties(hints);
    }
}
