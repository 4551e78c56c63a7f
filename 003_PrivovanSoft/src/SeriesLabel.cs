/*
 * Keeps an item's selected state name in step between its parent field's Value entry and its own
 * AppearanceState entry, and draws the pictures that go with each state. EnsureEntry picks a state
 * name that no sibling uses and re-keys the appearance entries to it. It then writes that name to
 * the parent when the item is linked, or Off when it is not. SetLinked switches the item on or off
 * and, when a parent exists, updates every sibling and invalidates their appearances. Render draws
 * an "on" picture (circle or rectangle plus a symbol) and an "off" picture (shape only) for one
 * target, and RefreshParts calls it for Normal and Down. Create builds a fresh property map, and
 * Duplicate copies an existing item into one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class SeriesLabel : ConfigItem
{
    //------------------
    //Constructors

    private SeriesLabel(ChainedHashMap properties) : base(properties, Messages.Get(-835454780))
    {
    }

    public string GetText()
    {
        // Text is kept as the base item's string value; there is no separate storage.
        return GetStringValue();
    }

    public void SetText(string value)
    {
        SetStringValue(value);
    }

    public override ElementKind ObjectKind
    {
        get
        {
            return ElementKind.RadioButton;
        }
    }

    public bool IsAutoText()
    {
        // Tests flag bit 33554432. SetLinked uses this result as its "unison" switch when deciding
        // which siblings share the selected state.
        return HasFlag(33554432);
    }

    public void SetAutoText(bool value)
    {
        SetFlag(value, 33554432);
    }

    /// <summary>
    /// When the item is enabled and has no Value entry of its own, copies the field value here.
    /// Unless auto text is set, it then removes Value from the first holder in the chain. The base
    /// cleanup runs in every case afterwards.
    /// </summary>
    internal override void ClearIndexed()
    {
        if (IsEnabled() && !properties.ContainsKey(PropertyKey.Value))
        {
            // The "as" cast gives null for any value that is not a PropertyKey, so non-name values
            // are never copied down.
            var value = base.GetFieldValue() as PropertyKey;
            if (value != null)
            {
                properties[PropertyKey.Value] = value;
            }
            if (!IsAutoText())
            {
                // Searches the chain without the parent direction (false) and stops at the first
                // map that IsValueHolder accepts.
                ChainedHashMap holder = PropertyLookup.EnumerateChain(properties, false).FirstOrDefault(IsValueHolder);
                if (holder != null)
                {
                    holder.Remove(PropertyKey.Value);
                }
            }
        }

        base.ClearIndexed();
    }

    /// <summary>
    /// Gives the item a state name unique among the parent's shapes, re-keys its appearances to
    /// that name, then records the selection on the parent and on itself.
    /// </summary>
    private protected override void EnsureEntry(ChainedHashMap parent)
    {
        // Read before base.EnsureEntry and the removals below, because IsSameAsLink depends on the
        // Value and AppearanceState entries that are removed further down.
        bool linked = IsSameAsLink();
        // The current state name is the first Normal appearance accepted by IsOnState, or null if
        // there is none.
        string stateName = GetEditor().GetAppearances(ChartTarget.Normal).Where(IsOnState).Select(GetStateName).FirstOrDefault();
        ChartElement[] siblings = ShapeCollection.EnumerateShapes(parent).ToArray();
        bool renamed = false;
        // A new name is needed when there is no name or when a sibling's Normal appearances
        // already use it.
        if (string.IsNullOrEmpty(stateName) || siblings.SelectMany(GetNormalAppearances).Any(entry => HasStateName(entry, stateName)))
        {
            renamed = true;
            // Counting starts at the sibling count. With 3 siblings it tries "3", then "4", and so
            // on, until no sibling appearance matches.
            int index = siblings.Length;
            do
            {
                stateName = index.ToString();
                index++;
            }
            while (siblings.SelectMany(GetSiblingAppearances).Any(entry => MatchesStateName(entry, stateName)));
        }

        if (renamed)
        {
            // Each entry of Normal, Down and Rollover is added again under the new key. Off
            // entries keep the Off key, so only the non-Off state is renamed.
            ChartKey newKey = new ChartKey(stateName);
            foreach (KeyValuePair<ChartKey, ChartModel> entry in GetEditor().GetAppearances(ChartTarget.Normal))
            {
                GetEditor().AddAppearance(ChartTarget.Normal, ChartKey.Off.Equals(entry.Key) ? ChartKey.Off : newKey, entry.Value);
            }
            foreach (KeyValuePair<ChartKey, ChartModel> entry in GetEditor().GetAppearances(ChartTarget.Down))
            {
                GetEditor().AddAppearance(ChartTarget.Down, ChartKey.Off.Equals(entry.Key) ? ChartKey.Off : newKey, entry.Value);
            }
            foreach (KeyValuePair<ChartKey, ChartModel> entry in GetEditor().GetAppearances(ChartTarget.Rollover))
            {
                GetEditor().AddAppearance(ChartTarget.Rollover, ChartKey.Off.Equals(entry.Key) ? ChartKey.Off : newKey, entry.Value);
            }
        }

        base.EnsureEntry(parent);
        // After the base entry is made, Value and DefaultValue are dropped from this item's own
        // map, so the selection is held on the parent instead.
        properties.Remove(PropertyKey.Value);
        properties.Remove(PropertyKey.DefaultValue);

        if (linked)
        {
            // Uses the first map in the parent chain accepted by IsParentField, or the given
            // parent if none is. The same name is written there as Value and here as
            // AppearanceState so the two agree.
            parent = PropertyLookup.EnumerateChain(parent, true).FirstOrDefault(IsParentField) ?? parent;
            parent[PropertyKey.Value] = PropertyKey.FromName(stateName);
            properties[PropertyKey.AppearanceState] = PropertyKey.FromName(stateName);
            return;
        }

        // The parent's Value is set to Off only if nothing in its chain already holds a value,
        // which leaves an existing selection alone. This item's own state still becomes Off.
        if (!PropertyLookup.EnumerateChain(parent, true).Any(HoldsValue))
        {
            parent[PropertyKey.Value] = PropertyKey.Off;
        }
        properties[PropertyKey.AppearanceState] = PropertyKey.Off;
    }

    /// <summary>
    /// True only when the field value is a name other than Off and the AppearanceState (searched
    /// with inheritance, as a Name) is the same name. For example, value X and state X give true;
    /// value Off gives false.
    /// </summary>
    private protected override bool IsSameAsLink()
    {
        var value = base.GetFieldValue() as PropertyKey;
        if (value != null && !PropertyKey.Off.Equals(value))
        {
            var state = PropertyLookup.Find(properties, PropertyKey.AppearanceState, true, new ValueKind[] { ValueKind.Name }) as PropertyKey;
            if (state != null)
            {
                return state.Equals(value);
            }
        }
        return false;
    }

    /// <summary>
    /// True selects this item: it writes the chosen state to the parent (or to itself when alone)
    /// and resets the other siblings. False clears the selection for every shape when enabled and
    /// does nothing when disabled. The pictures of the affected shapes are then invalidated.
    /// </summary>
    private protected override void SetLinked(bool value)
    {
        ChainedHashMap target;
        if (value)
        {
            // The state name is the first export state among the Normal appearances, or a fixed
            // message string when none exists.
            string stateName = GetEditor().GetAppearances(ChartTarget.Normal).Where(IsExportState).Select(GetExportStateName).FirstOrDefault() ?? Messages.Get(-835500845);
            PropertyKey state = PropertyKey.FromName(stateName);
            bool shared = false;
            target = GetParentProperties();
            if (target != null)
            {
                bool unison = IsAutoText();
                // Every sibling except this one loses its own Value. It keeps the same state only
                // when unison is set and its own Normal state name equals the chosen name;
                // otherwise it is set to Off.
                foreach (ChartElement sibling in ShapeCollection.EnumerateShapes(target).Where(IsOther))
                {
                    PropertyAccess.GetProperties(sibling).Remove(PropertyKey.Value);
                    if (unison && string.Equals(stateName, sibling.GetAppearanceSet().GetAppearances(ChartTarget.Normal).Where(IsSiblingState).Select(GetSiblingStateName).FirstOrDefault()))
                    {
                        PropertyAccess.GetProperties(sibling)[PropertyKey.AppearanceState] = state;
                    }
                    else
                    {
                        PropertyAccess.GetProperties(sibling)[PropertyKey.AppearanceState] = PropertyKey.Off;
                    }
                    // Set whenever at least one other sibling exists, which decides where the
                    // Value entry is stored below.
                    shared = true;
                }
            }

            if (shared)
            {
                // With siblings, the single Value lives on the parent. Otherwise it lives on this
                // item and target becomes this map, which limits invalidation to this item.
                properties.Remove(PropertyKey.Value);
                target[PropertyKey.Value] = state;
            }
            else
            {
                target?.Remove(PropertyKey.Value);
                properties[PropertyKey.Value] = state;
                target = properties;
            }
            properties[PropertyKey.AppearanceState] = state;
        }
        else if (IsEnabled())
        {
            // When flag bit 16384 is set, turning off changes nothing and invalidates nothing.
            if (HasFlag(16384))
                return;

            target = GetParentProperties();
            if (target != null)
            {
                target.Remove(PropertyKey.Value);
                // Unlike the turn-on branch, this loop has no IsOther filter, so it resets every
                // shape under the parent, this item included.
                foreach (ChartElement sibling in ShapeCollection.EnumerateShapes(target))
                {
                    PropertyAccess.GetProperties(sibling).Remove(PropertyKey.Value);
                    PropertyAccess.GetProperties(sibling)[PropertyKey.AppearanceState] = PropertyKey.Off;
                }
            }
            else
            {
                properties.Remove(PropertyKey.Value);
                properties[PropertyKey.AppearanceState] = PropertyKey.Off;
                target = properties;
            }
        }
        else
        {
            return;
        }

        // The reference test tells the single-item case apart from the parent case. Only the
        // editor is invalidated in the first; every shape's appearance set under the parent is
        // invalidated in the second.
        if (ReferenceEquals(target, properties))
        {
            GetEditor().Invalidate();
            return;
        }
        foreach (ChartElement element in ShapeCollection.EnumerateShapes(target))
        {
            element.GetAppearanceSet().Invalidate();
        }
    }

    private protected override void CopyFrom(ChartLayer source)
    {
        base.CopyFrom(source);
        // The copy does not keep the source's Value or AppearanceState entries.
        PropertyAccess.GetProperties(this).Remove(PropertyKey.Value);
        PropertyAccess.GetProperties(this).Remove(PropertyKey.AppearanceState);
    }

    //------------------
    //Clone
    internal override ChartLayer Duplicate(ChartContext context)
    {
        // Commit is called before anything is copied, so CopyFrom reads the committed appearance.
        appearance.Commit();

        var result = Create();

        // The new map's root receives the owner context before the copy is made into it.
        PropertyAccess.GetProperties(result).GetRoot().PropagateOwner(context);
        result.CopyFrom(this);

        return result;
    }

    /// <summary>
    /// Builds two pictures of the item's extent for one target and stores them as that target's
    /// appearances: "on" under the state name and "off" under the Off key.
    /// </summary>
    private void Render(ChartTarget target)
    {
        ChartModel onModel = new ChartModel(((PdfNode)GetParent()).GetContainer(), new PlotSize(GetExtent().GetWidth(), GetExtent().GetHeight()));
        Canvas canvas = onModel.GetCanvas();
        canvas.Begin();
        ObjectItem bounds = ObjectItem.Create(onModel.GetBounds());
        double borderWidth;
        // borderWidth from the content bounds later shrinks the inner dot, and area limits the
        // symbol drawing.
        ObjectItem area = GetEditor().GetContentBounds(bounds, out borderWidth);

        // When the content area has no width or height, nothing at all is drawn on the "on" canvas
        // (not even the background), but it is still finished and stored.
        if (area.GetWidth() > 0d && area.GetHeight() > 0d)
        {
            if (string.Equals(GetEditor().GetSymbol(), Messages.Get(-835454780)))
            {
                // The circle fits the shorter side. A 20×14 box gives radius 7, centred 10 and 7
                // in from its left and top.
                double radius = Math.Min(bounds.GetWidth(), bounds.GetHeight()) / 2d;
                double centerX = bounds.GetLeft() + bounds.GetWidth() / 2d;
                double centerY = bounds.GetTop() + bounds.GetHeight() / 2d;
                // For Down with a non-Inset border, the background is darkened by scaling its HSL
                // lightness by 0.75 (0.8 becomes 0.6). If there is no background or no HSL form,
                // nothing is filled.
                if (target == ChartTarget.Down)
                {
                    if (GetEditor().GetBorderStyle() != AnchorMode.Inset)
                    {
                        if (GetEditor().GetBackground().HasValue)
                        {
                            ColorValue background = GetEditor().GetBackground().Value;
                            double h, s, l;
                            if (background.TryGetHsl(out h, out s, out l))
                            {
                                ChartRenderer.FillCircle(canvas, centerX, centerY, radius, ColorValue.FromHsl(h, s, l * 0.75));
                            }
                        }
                    }
                    else
                    {
                        ChartRenderer.FillCircle(canvas, centerX, centerY, radius, GetEditor().GetBackground());
                    }
                    // The true argument marks the pressed look for the border, matching the false
                    // used for other targets.
                    ChartRenderer.DrawCircleBorder(canvas, centerX, centerY, radius, GetEditor().GetBorderStyle(), GetEditor().GetBorderWidth(), GetEditor().GetBorderColor(), GetEditor().GetBorderDash(), true, GetEditor().GetBackground());
                }
                else
                {
                    ChartRenderer.FillCircle(canvas, centerX, centerY, radius, GetEditor().GetBackground());
                    ChartRenderer.DrawCircleBorder(canvas, centerX, centerY, radius, GetEditor().GetBorderStyle(), GetEditor().GetBorderWidth(), GetEditor().GetBorderColor(), GetEditor().GetBorderDash(), false, GetEditor().GetBackground());
                }
                // The inner dot is half of the radius left inside the border. Radius 7 with border
                // 1 gives a dot of radius 3.
                ChartRenderer.FillCircle(canvas, centerX, centerY, (radius - borderWidth) * 0.5, Palette.Black);
            }
            else
            {
                if (target == ChartTarget.Down)
                {
                    if (GetEditor().GetBorderStyle() != AnchorMode.Inset)
                    {
                        if (GetEditor().GetBackground().HasValue)
                        {
                            ColorValue background = GetEditor().GetBackground().Value;
                            double h, s, l;
                            if (background.TryGetHsl(out h, out s, out l))
                            {
                                ChartRenderer.FillRectangle(canvas, bounds, ColorValue.FromHsl(h, s, l * 0.75));
                            }
                        }
                    }
                    else
                    {
                        ChartRenderer.FillRectangle(canvas, bounds, GetEditor().GetBackground());
                    }
                    ChartRenderer.DrawRectangleBorder(canvas, bounds, GetEditor().GetBorderStyle(), GetEditor().GetBorderWidth(), GetEditor().GetBorderColor(), GetEditor().GetBorderDash(), true, GetEditor().GetBackground());
                }
                else
                {
                    ChartRenderer.FillRectangle(canvas, bounds, GetEditor().GetBackground());
                    ChartRenderer.DrawRectangleBorder(canvas, bounds, GetEditor().GetBorderStyle(), GetEditor().GetBorderWidth(), GetEditor().GetBorderColor(), GetEditor().GetBorderDash(), false, GetEditor().GetBackground());
                }

                // A second message id selects a cross. The area is first cut to a centred square:
                // a 30×20 area becomes 20×20, shifted 5 to the right.
                if (string.Equals(GetEditor().GetSymbol(), Messages.Get(-835454769)))
                {
                    double side = Math.Min(area.GetWidth(), area.GetHeight());
                    area = ObjectItem.Create(area.GetLeft() + (area.GetWidth() - side) / 2d, area.GetTop() + (area.GetHeight() - side) / 2d, side, side);
                    PlotSeries cross = canvas.GetContent().AddPath(null);
                    cross.MoveTo(area.GetLeft(), area.GetTop());
                    cross.LineTo(area.GetRight(), area.GetBottom());
                    cross.MoveTo(area.GetLeft(), area.GetBottom());
                    cross.LineTo(area.GetRight(), area.GetTop());
                    cross.GetPaint().GetStroke().SetWidth(1d);
                    cross.GetPaint().GetStroke().SetColor(Palette.Black);
                    cross.GetPaint().GetStroke().SetEnabled(true);
                }
                else if (!string.IsNullOrEmpty(GetEditor().GetSymbol()))
                {
                    using (RenderBatch text = new RenderBatch())
                    {
                        text.SetMode(FontDefault.Default);
                        FontCollector group = canvas.GetContent().AddGroup(null);
                        text.SetColor(GetEditor().GetTextColor());
                        // A font size of 0 means auto size. The text is laid out at 10 and scaled
                        // to fit 70% of the area. For width 20, height 10 and area 30×20, the
                        // scale is min(1.05, 1.4) = 1.05 and the left offset is 4.5.
                        if (GetEditor().GetFontSize() == 0d)
                        {
                            text.SetFont(new FontSpec(GetEditor().GetFont().GetTypeface(), 10d));
                            text.Append(GetEditor().GetSymbol());
                            ColorPair line = text.LayoutLine(0, 0d);
                            double width = line.GetWidth();
                            double height = GetEditor().GetFont().GetTypeface().GetDescriptor().GetBoundingBox().GetHeight() * 10d;
                            if (width > 0d && height > 0d)
                            {
                                group.DrawText(line, new PathPoint(0d, -line.GetAscent() + line.GetDescent()));
                                double scale = Math.Min(area.GetWidth() * 0.7 / width, area.GetHeight() * 0.7 / height);
                                double left = area.GetLeft() + Math.Max(0d, (area.GetWidth() - width * scale) / 2d);
                                double top = area.GetTop() + Math.Max(0d, (area.GetHeight() - height * scale) / 2d);
                                // For Down with an Inset border, the translation is multiplied by
                                // 1.1 horizontally and 0.9 vertically, so the symbol shifts as if
                                // pressed.
                                group.SetTransform(target == ChartTarget.Down && GetEditor().GetBorderStyle() == AnchorMode.Inset
                                    ? new MatrixTransform(scale, 0d, 0d, scale, left * 1.1, top * 0.9)
                                    : new MatrixTransform(scale, 0d, 0d, scale, left, top));
                            }
                        }
                        else
                        {
                            // With a fixed size, the text is not scaled. It is clipped to the area
                            // and centred in it, and any overflow is pinned to the left and top by
                            // Math.Max.
                            text.SetFont(GetEditor().GetFont());
                            text.Append(GetEditor().GetSymbol());
                            PlotSeries clip = group.GetContent().AddPath(null);
                            clip.GetPaint().GetClipping().SetEnabled(true);
                            clip.AddRectangle(area.GetLeft(), area.GetTop(), area.GetWidth(), area.GetHeight());
                            ColorPair line = text.LayoutLine(0, 0d);
                            double width = line.GetWidth();
                            double height = GetEditor().GetFont().GetTypeface().GetDescriptor().GetBoundingBox().GetHeight() * text.GetFont().GetSize();
                            if (width > 0d && height > 0d)
                            {
                                double left = area.GetLeft() + Math.Max(0d, (area.GetWidth() - width) / 2d);
                                double top = area.GetTop() + Math.Max(0d, (area.GetHeight() - height) / 2d);
                                if (target == ChartTarget.Down && GetEditor().GetBorderStyle() == AnchorMode.Inset)
                                {
                                    left *= 1.1;
                                    top *= 0.9;
                                }
                                group.DrawText(line, new PathPoint(left, -line.GetAscent() + line.GetDescent() + top));
                            }
                        }
                    }
                }
            }
        }

        canvas.Finish(false);

        // The "off" picture repeats the same background and border rules but never draws the
        // symbol or the inner dot, and it does not check the area size.
        ChartModel offModel = new ChartModel(((PdfNode)GetParent()).GetContainer(), new PlotSize(GetExtent().GetWidth(), GetExtent().GetHeight()));
        canvas = offModel.GetCanvas();
        canvas.Begin();
        bounds = ObjectItem.Create(offModel.GetBounds());
        if (string.Equals(GetEditor().GetSymbol(), Messages.Get(-835454780)))
        {
            double radius = Math.Min(bounds.GetWidth(), bounds.GetHeight()) / 2d;
            double centerX = bounds.GetLeft() + bounds.GetWidth() / 2d;
            double centerY = bounds.GetTop() + bounds.GetHeight() / 2d;
            if (target == ChartTarget.Down)
            {
                if (GetEditor().GetBorderStyle() != AnchorMode.Inset)
                {
                    if (GetEditor().GetBackground().HasValue)
                    {
                        ColorValue background = GetEditor().GetBackground().Value;
                        double h, s, l;
                        if (background.TryGetHsl(out h, out s, out l))
                        {
                            ChartRenderer.FillCircle(canvas, centerX, centerY, radius, ColorValue.FromHsl(h, s, l * 0.75));
                        }
                    }
                }
                else
                {
                    ChartRenderer.FillCircle(canvas, centerX, centerY, radius, GetEditor().GetBackground());
                }
                ChartRenderer.DrawCircleBorder(canvas, centerX, centerY, radius, GetEditor().GetBorderStyle(), GetEditor().GetBorderWidth(), GetEditor().GetBorderColor(), GetEditor().GetBorderDash(), true, GetEditor().GetBackground());
            }
            else
            {
                ChartRenderer.FillCircle(canvas, centerX, centerY, radius, GetEditor().GetBackground());
                ChartRenderer.DrawCircleBorder(canvas, centerX, centerY, radius, GetEditor().GetBorderStyle(), GetEditor().GetBorderWidth(), GetEditor().GetBorderColor(), GetEditor().GetBorderDash(), false, GetEditor().GetBackground());
            }
        }
        else if (target == ChartTarget.Down)
        {
            if (GetEditor().GetBorderStyle() != AnchorMode.Inset)
            {
                if (GetEditor().GetBackground().HasValue)
                {
                    ColorValue background = GetEditor().GetBackground().Value;
                    double h, s, l;
                    if (background.TryGetHsl(out h, out s, out l))
                    {
                        ChartRenderer.FillRectangle(canvas, bounds, ColorValue.FromHsl(h, s, l * 0.75));
                    }
                }
            }
            else
            {
                ChartRenderer.FillRectangle(canvas, bounds, GetEditor().GetBackground());
            }
            ChartRenderer.DrawRectangleBorder(canvas, bounds, GetEditor().GetBorderStyle(), GetEditor().GetBorderWidth(), GetEditor().GetBorderColor(), GetEditor().GetBorderDash(), true, GetEditor().GetBackground());
        }
        else
        {
            ChartRenderer.FillRectangle(canvas, bounds, GetEditor().GetBackground());
            ChartRenderer.DrawRectangleBorder(canvas, bounds, GetEditor().GetBorderStyle(), GetEditor().GetBorderWidth(), GetEditor().GetBorderColor(), GetEditor().GetBorderDash(), false, GetEditor().GetBackground());
        }
        canvas.Finish(false);

        // The "on" key is the first rendered state name, or the same fallback message used by
        // SetLinked. ReplaceAppearances is called with null before exactly two entries are added:
        // the state key and Off.
        ChartKey onKey = new ChartKey(GetEditor().GetAppearances(ChartTarget.Normal).Where(IsRenderedState).Select(GetRenderedStateName).FirstOrDefault() ?? Messages.Get(-835500845));
        ((ChangeNotifier)GetEditor()).ReplaceAppearances(target, null);
        GetEditor().AddAppearance(target, onKey, onModel);
        GetEditor().AddAppearance(target, ChartKey.Off, offModel);
    }

    //------------------
    //Class internal methods
    /// <summary>
    /// Regenerates the appearance of the normal and the pressed state.
    /// </summary>
    internal override void RefreshParts()
    {
        Render(ChartTarget.Normal);
        Render(ChartTarget.Down);
    }

    internal static SeriesLabel Create()
    {
        // The map is made indirect before the entries are set. Type is Annot, Subtype is Widget,
        // FieldFlags is 49152, and UniqueName is a new GUID string, so each created item gets a
        // distinct name.
        var hints = ChainedHashMap.CreateEmpty();
        hints.MakeIndirect();

        hints[PropertyKey.Type] = PropertyKey.Annot;
        hints[PropertyKey.Subtype] = PropertyKey.Widget;
        hints[PropertyKey.FieldFlags] = AlignmentCode.FromValue(49152);
        hints[PropertyKey.UniqueName] = StringValue.FromText(Guid.NewGuid().ToString());

        return FromProperties(hints);
    }

    /// <summary>
    /// Compares by reference, so only this exact instance is excluded, not an equal-valued one.
    /// </summary>
    private bool IsOther(ChartElement element)
    {
        return !ReferenceEquals(element, this);
    }
}
