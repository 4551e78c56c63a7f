/*
 * Models a field whose Kind is CheckBox, backed by a HashDictionary that stores its on state as a
 * name in the Value and AppearanceState entries. SetFillEnabled writes that state, putting Value
 * on the parent when sibling widgets share it and on this dictionary otherwise, then releases the
 * affected widgets. HasFill, ReadAlternateValue and WriteAlternateValue read and set the state
 * through the base alternate value. EnsureDefaults and TransferMetadata carry inherited Value and
 * DefaultValue entries as read-only references. BuildAppearance draws an on and an off stream for
 * one appearance kind, and GetKind runs it for Normal, then Down.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TextNode3 : StyledObject
{
    /// <summary>
    /// The constructor is private, so instances come only through Create or CreateDefault.
    /// </summary>
    private TextNode3(HashDictionary dictionary) : base(dictionary, EmbeddedStrings.GetString(-1351750931))
    {
    }

    /// <summary>
    /// This hides the base member and returns the string from GetValue2. Elsewhere in the class,
    /// base.GetNodeSet() is what reaches the appearance object.
    /// </summary>
    public new string GetNodeSet()
    {
        return GetValue2();
    }

    public new void ValidateName(string value)
    {
        SetTextValue(value);
    }

    public override FieldKind Kind
    {
        get
        {
            return FieldKind.CheckBox;
        }
    }

    internal override void EnsureDefaults()
    {
        // Only missing entries are filled. The first VisitableNode resolved along the parent chain
        // is copied in, ClonableNode values as read-only references, and existing entries are
        // never overwritten.
        if (!dictionary.ContainsKey(Symbol.Value))
        {
            VisitableNode value = DictionaryChain.WalkParents(dictionary, false).Select(d => DictionaryChain.GetResolvedValue(d, Symbol.Value, true)).OfType<VisitableNode>().FirstOrDefault();
            if (value != null)
            {
                ClonableNode node = value as ClonableNode;
                dictionary[Symbol.Value] = node != null ? node.WithReadOnly(true) : value;
            }
        }
        if (!dictionary.ContainsKey(Symbol.DefaultValue))
        {
            VisitableNode defaultValue = DictionaryChain.WalkParents(dictionary, false).Select(d => DictionaryChain.GetResolvedValue(d, Symbol.DefaultValue, true)).OfType<VisitableNode>().FirstOrDefault();
            if (defaultValue != null)
            {
                ClonableNode node = defaultValue as ClonableNode;
                dictionary[Symbol.DefaultValue] = node != null ? node.WithReadOnly(true) : defaultValue;
            }
        }
        // Base defaults run after this class's own entries are in place.
        base.EnsureDefaults();
    }

    private protected override void TransferMetadata(HashDictionary target)
    {
        // The base transfer runs first. Then Value and DefaultValue are each moved: copied into
        // target only if neither target nor its parents already hold the key, and removed from
        // this dictionary in either case.
        base.TransferMetadata(target);
        VisitableNode value = DictionaryChain.GetResolvedValue(dictionary, Symbol.Value, true);
        if (value != null)
        {
            if (!DictionaryChain.WalkParents(target, true).Any(d => d.ContainsKey(Symbol.Value)))
            {
                ClonableNode node = value as ClonableNode;
                target[Symbol.Value] = node != null ? node.WithReadOnly(true) : value;
            }
            dictionary.Remove(Symbol.Value);
        }
        VisitableNode defaultValue = DictionaryChain.GetResolvedValue(dictionary, Symbol.DefaultValue, true);
        if (defaultValue != null)
        {
            if (!DictionaryChain.WalkParents(target, true).Any(d => d.ContainsKey(Symbol.DefaultValue)))
            {
                ClonableNode node = defaultValue as ClonableNode;
                target[Symbol.DefaultValue] = node != null ? node.WithReadOnly(true) : defaultValue;
            }
            dictionary.Remove(Symbol.DefaultValue);
        }
    }

    private protected override bool HasFill()
    {
        // Any state name other than Off counts as filled. A missing or non-Symbol state counts as
        // not filled.
        Symbol state = base.ReadAlternateValue() as Symbol;
        return state != null && !Symbol.Off.Equals(state);
    }

    /// <summary>
    /// Turning on stores the shared value on the parent when siblings exist, so only the widgets
    /// whose on state is that value show it.
    /// </summary>
    private protected override void SetFillEnabled(bool enabled)
    {
        // The parent is the first entry, the dictionary the siblings hang under, and it is null
        // when this widget stands alone.
        HashDictionary parent = GetFirstEntry();
        if (enabled)
        {
            // This widget's own on-state name is chosen the same way as a sibling's below.
            string ownName = ((IEnumerable<KeyValuePair<NameToken, ShapeFeature>>)((AnnotationBase)base.GetNodeSet()).GetAppearanceEntries(AppearanceKind.Normal)).Where(entry => entry.Key != NameToken.PrimaryName).Select(entry => entry.Key.GetValue()).FirstOrDefault();
            Symbol state = string.IsNullOrEmpty(ownName) ? Symbol.Yes : Symbol.FromText(ownName);
            bool found = false;
            if (parent != null)
            {
                // IsOther leaves this widget out of the sibling pass.
                foreach (KeyNode sibling in ElementCollection3.EnumerateChildren(parent).Where(new Func<KeyNode, bool>(this.IsOther)))
                {
                    ElementExtensions2.AsYhElement(sibling).Remove(Symbol.Value);
                    // A sibling's on-state name is its first normal appearance entry other than
                    // the primary one, falling back to Yes when it has none. Only a sibling whose
                    // on state is this widget's shows it; every other sibling is set to Off.
                    string name = ((IEnumerable<KeyValuePair<NameToken, ShapeFeature>>)((AnnotationBase)sibling.GetRoot()).GetAppearanceEntries(AppearanceKind.Normal)).Where(entry => entry.Key != NameToken.PrimaryName).Select(entry => entry.Key.GetValue()).FirstOrDefault();
                    ElementExtensions2.AsYhElement(sibling)[Symbol.AppearanceState] = state.Equals(string.IsNullOrEmpty(name) ? Symbol.Yes : Symbol.FromText(name)) ? state : Symbol.Off;
                    found = true;
                }
            }
            // found is true only when at least one sibling exists. In that case Value moves onto
            // the parent. With no siblings, Value stays on this dictionary, any parent copy is
            // cleared, and parent is pointed at dictionary so that only this widget is released
            // below.
            if (found)
            {
                dictionary.Remove(Symbol.Value);
                parent[Symbol.Value] = state;
            }
            else
            {
                if (parent != null)
                {
                    parent.Remove(Symbol.Value);
                }
                dictionary[Symbol.Value] = state;
                parent = dictionary;
            }
            // Whenever fill is turned on, this widget's own AppearanceState is set to its state.
            dictionary[Symbol.AppearanceState] = state;
        }
        else if (parent != null)
        {
            // Turning off with a parent clears the shared Value and sets every child enumerated
            // from the parent to Off.
            parent.Remove(Symbol.Value);
            foreach (KeyNode sibling in ElementCollection3.EnumerateChildren(parent))
            {
                ElementExtensions2.AsYhElement(sibling).Remove(Symbol.Value);
                ElementExtensions2.AsYhElement(sibling)[Symbol.AppearanceState] = Symbol.Off;
            }
        }
        else
        {
            // A standalone widget clears its own Value, shows Off, and stands in as parent for the
            // release step.
            dictionary.Remove(Symbol.Value);
            dictionary[Symbol.AppearanceState] = Symbol.Off;
            parent = dictionary;
        }
        // When parent is this dictionary, only this widget is released. Otherwise every child of
        // the parent is released, since any of their states may have changed.
        if (ReferenceEquals(parent, dictionary))
        {
            base.GetNodeSet().Release();
            return;
        }
        foreach (KeyNode sibling in ElementCollection3.EnumerateChildren(parent))
        {
            sibling.GetRoot().Release();
        }
    }

    private protected override void CopyFrom(ClonedObject source)
    {
        base.CopyFrom(source);
        // The first Value that resolves as a name on the source or its parents is copied. When
        // none is found, nothing is written and any existing Value stays.
        Symbol value = DictionaryChain.WalkParents(ElementExtensions2.AsYhElement(source), true).Select(d => DictionaryChain.GetResolvedValue(d, Symbol.Value, true, ValueKind.Name)).OfType<Symbol>().FirstOrDefault();
        if (value != null)
        {
            dictionary[Symbol.Value] = value;
        }
    }

    private protected override object ReadAlternateValue()
    {
        // This returns null when there is no Symbol state, otherwise the symbol's GetEmpty()
        // result, which is the form WriteAlternateValue compares against.
        Symbol state = base.ReadAlternateValue() as Symbol;
        if (state == null)
        {
            return null;
        }
        return state.GetEmpty();
    }

    private protected override void WriteAlternateValue(object value)
    {
        // Only a value equal to Symbol.Yes.GetEmpty() turns fill on. Any other value, null
        // included, turns it off.
        this.SetFillEnabled(object.Equals(value, Symbol.Yes.GetEmpty()));
    }

    internal override ClonedObject CreateChild(Document4 document)
    {
        // The copy is a fresh default button. The document is applied to it before CopyFrom(this)
        // copies this field's settings over.
        context.Validate();
        TextNode3 copy = TextNode3.CreateDefault();
        ((ClonableNode)ElementExtensions2.AsYhElement(copy)).GetEmpty().ApplyValue(document);
        copy.CopyFrom(this);
        return copy;
    }

    private void BuildAppearance(AppearanceKind kind)
    {
        // The on-state stream is sized to the widget's bounds, for example 20 by 12 bounds give a
        // 20 by 12 stream.
        ShapeFeature onState = new ShapeFeature(((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable(), new Size2D2(GetBounds().Width(), GetBounds().Height()));
        Document3 canvas = onState.GetStyle();
        canvas.MarkDirty();
        Rectangle rect = Rectangle.Create(onState.GetRoot());
        // For Down, a non-inset border fills with a darker background whose lightness is scaled by
        // 0.75, so 0.8 becomes 0.6. With no background, or when HSL conversion fails, no fill is
        // drawn. An inset border uses the background unchanged.
        if (kind == AppearanceKind.Down)
        {
            if (base.GetNodeSet().GetBorderStyleKind() != AlignmentKind2.Inset)
            {
                if (base.GetNodeSet().GetStore().HasValue)
                {
                    ColorValue background = base.GetNodeSet().GetStore().Value;
                    double hue;
                    double saturation;
                    double lightness;
                    if (background.TryGetHsl(out hue, out saturation, out lightness))
                    {
                        ColorValue darker = ColorValue.FromHsl(hue, saturation, lightness * 0.75);
                        ShapeDrawingExtensions.DrawOutline((ChartLayout)canvas, rect, darker);
                    }
                }
            }
            else
            {
                ShapeDrawingExtensions.DrawOutline((ChartLayout)canvas, rect, base.GetNodeSet().GetStore());
            }
            // The true flag marks the border as pressed, while the Normal branch passes false.
            ShapeDrawingExtensions.DrawBorder((ChartLayout)canvas, rect, base.GetNodeSet().GetBorderStyleKind(), base.GetNodeSet().GetBorderDash(), base.GetNodeSet().Detach(), base.GetNodeSet().GetBorderColor(), true, base.GetNodeSet().GetStore());
        }
        else
        {
            ShapeDrawingExtensions.DrawOutline((ChartLayout)canvas, rect, base.GetNodeSet().GetStore());
            ShapeDrawingExtensions.DrawBorder((ChartLayout)canvas, rect, base.GetNodeSet().GetBorderStyleKind(), base.GetNodeSet().GetBorderDash(), base.GetNodeSet().Detach(), base.GetNodeSet().GetBorderColor(), false, base.GetNodeSet().GetStore());
        }
        // The caption is drawn only when it is non-empty and the inset rectangle has positive
        // width and height.
        if (!string.IsNullOrEmpty(base.GetNodeSet().GetCaption()))
        {
            double inset;
            Rectangle inner = base.GetNodeSet().InsetRectangle(rect, out inset);
            if (inner.Width() > 0.0 && inner.Height() > 0.0)
            {
                TextFormatter formatter = new TextFormatter();
                try
                {
                    formatter.SetEngine(TextEngine.Default);
                    ChartLayout layer = ((ChartLayout)canvas).Key().CreateLayer(null);
                    formatter.SetConverter(base.GetNodeSet().GetTextColor());
                    // Font size 0 means auto-size: the text is laid out at size 10, then scaled to
                    // fit 70% of the inner box. For example, inner 100 by 20, line width 50 and
                    // line height 12 give scale min(70/50, 14/12) ≈ 1.167, offsetX = X + (100 −
                    // 58.3)/2 ≈ X + 20.8 and offsetY = Y + (20 − 14)/2 = Y + 3.
                    if (base.GetNodeSet().GetFontSize() == 0.0)
                    {
                        formatter.SetStyle(new TextMeasurer(base.GetNodeSet().GetFont().Font(), 10.0));
                        formatter.AppendText(base.GetNodeSet().GetCaption());
                        TextLine2 line = formatter.ApplyFormatAt(0, 0.0);
                        double lineWidth = line.Offset();
                        double lineHeight = base.GetNodeSet().GetFont().Font().GetFace().GetMetrics().LineHeight() * 10.0;
                        if (lineWidth > 0.0 && lineHeight > 0.0)
                        {
                            layer.DrawLineAt(line, new PageSize(0.0, -line.Height() + line.Baseline()));
                            double availableWidth = inner.Width() * 0.7;
                            double availableHeight = inner.Height() * 0.7;
                            double scale = Math.Min(availableWidth / lineWidth, availableHeight / lineHeight);
                            double offsetX = inner.X() + Math.Max(0.0, (inner.Width() - lineWidth * scale) / 2.0);
                            double offsetY = inner.Y() + Math.Max(0.0, (inner.Height() - lineHeight * scale) / 2.0);
                            // For a pressed inset border, the offsets themselves are scaled, so
                            // offsetX 20 becomes 22 and offsetY 3 becomes 2.7.
                            layer.SetTransform((kind == AppearanceKind.Down && base.GetNodeSet().GetBorderStyleKind() == AlignmentKind2.Inset) ? new Matrix2D(scale, 0.0, 0.0, scale, offsetX * 1.1, offsetY * 0.9) : new Matrix2D(scale, 0.0, 0.0, scale, offsetX, offsetY));
                        }
                    }
                    else
                    {
                        // With a set font size, text is clipped to the inner rectangle and
                        // centered without scaling. Max(0, …) pins text that is wider or taller
                        // than the box to the left or top edge.
                        formatter.SetStyle(base.GetNodeSet().GetFont());
                        formatter.AppendText(base.GetNodeSet().GetCaption());
                        PathBuilder4 clip = layer.Key().CreatePath(null);
                        clip.GetStyleAccessor().GetClip().SetEnabled(true);
                        clip.AddRectangle(inner.X(), inner.Y(), inner.Width(), inner.Height());
                        TextLine2 line = formatter.ApplyFormatAt(0, 0.0);
                        double lineWidth = line.Offset();
                        double lineHeight = base.GetNodeSet().GetFont().Font().GetFace().GetMetrics().LineHeight() * formatter.GetStyle().FontSize();
                        if (lineWidth > 0.0 && lineHeight > 0.0)
                        {
                            double offsetX = inner.X() + Math.Max(0.0, (inner.Width() - lineWidth) / 2.0);
                            double offsetY = inner.Y() + Math.Max(0.0, (inner.Height() - lineHeight) / 2.0);
                            if (kind == AppearanceKind.Down && base.GetNodeSet().GetBorderStyleKind() == AlignmentKind2.Inset)
                            {
                                offsetX *= 1.1;
                                offsetY *= 0.9;
                            }
                            layer.DrawLineAt(line, new PageSize(offsetX, -line.Height() + line.Baseline() + offsetY));
                        }
                    }
                }
                finally
                {
                    // The formatter is disposed even if layout or drawing throws.
                    if (formatter != null)
                    {
                        formatter.Dispose();
                    }
                }
            }
        }
        // The on stream is committed before the canvas and rect variables are reused for the off
        // stream.
        canvas.Commit(false);
        // The off stream repeats the background and border but draws no caption.
        ShapeFeature offState = new ShapeFeature(((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable(), new Size2D2(GetBounds().Width(), GetBounds().Height()));
        canvas = offState.GetStyle();
        canvas.MarkDirty();
        rect = Rectangle.Create(offState.GetRoot());
        if (kind == AppearanceKind.Down)
        {
            if (base.GetNodeSet().GetBorderStyleKind() != AlignmentKind2.Inset)
            {
                if (base.GetNodeSet().GetStore().HasValue)
                {
                    ColorValue background = base.GetNodeSet().GetStore().Value;
                    double hue;
                    double saturation;
                    double lightness;
                    if (background.TryGetHsl(out hue, out saturation, out lightness))
                    {
                        ColorValue darker = ColorValue.FromHsl(hue, saturation, lightness * 0.75);
                        ShapeDrawingExtensions.DrawOutline((ChartLayout)canvas, rect, darker);
                    }
                }
            }
            else
            {
                ShapeDrawingExtensions.DrawOutline((ChartLayout)canvas, rect, base.GetNodeSet().GetStore());
            }
            ShapeDrawingExtensions.DrawBorder((ChartLayout)canvas, rect, base.GetNodeSet().GetBorderStyleKind(), base.GetNodeSet().GetBorderDash(), base.GetNodeSet().Detach(), base.GetNodeSet().GetBorderColor(), true, base.GetNodeSet().GetStore());
        }
        else
        {
            ShapeDrawingExtensions.DrawOutline((ChartLayout)canvas, rect, base.GetNodeSet().GetStore());
            ShapeDrawingExtensions.DrawBorder((ChartLayout)canvas, rect, base.GetNodeSet().GetBorderStyleKind(), base.GetNodeSet().GetBorderDash(), base.GetNodeSet().Detach(), base.GetNodeSet().GetBorderColor(), false, base.GetNodeSet().GetStore());
        }
        canvas.Commit(false);
        ((AnnotationBase)base.GetNodeSet()).SetAppearanceEntries(kind, (ICollection<KeyValuePair<NameToken, ShapeFeature>>)null);
        base.GetNodeSet().SetAppearanceEntry(kind, NameToken.FallbackName, onState);
        base.GetNodeSet().SetAppearanceEntry(kind, NameToken.PrimaryName, offState);
    }

    internal override void GetKind()
    {
        // Normal is built before Down, and each call replaces only its own kind's entries.
        this.BuildAppearance(AppearanceKind.Normal);
        this.BuildAppearance(AppearanceKind.Down);
    }

    internal static TextNode3 Create(HashDictionary dictionary)
    {
        // The constructor runs only through the factory handed to GetOrCreate.
        return ElementExtensions2.GetOrCreate<TextNode3>(dictionary, () => new TextNode3(dictionary));
    }

    internal static TextNode3 CreateDefault()
    {
        // The default is a button-type widget with a unique GUID field name and an empty
        // Characteristics dictionary.
        HashDictionary dictionary = HashDictionary.CreateDefault();
        dictionary.GetFrameOrDefault();
        dictionary[Symbol.FieldType] = Symbol.Button;
        dictionary[Symbol.Subtype] = Symbol.Widget;
        dictionary[Symbol.FieldName] = StringValue.Create(Guid.NewGuid().ToString());
        dictionary[Symbol.Characteristics] = HashDictionary.CreateDefault();
        return TextNode3.Create(dictionary);
    }

    private bool IsOther(KeyNode node)
    {
        // Comparison is by reference, so only this exact wrapper is excluded.
        return !object.ReferenceEquals(node, this);
    }
}
