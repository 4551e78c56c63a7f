/*
 * Wraps a button field dictionary whose type is reported as CheckBox, keeping its state in the V
 * and AS entries and building its on and off appearance streams. ApplyDefaults pulls inherited V
 * and DV into the field's own dictionary, CopyStateTo moves them to another dictionary, and
 * LoadValueFrom and Clone copy the checked name across. SetChecked writes the state:
 * SetExportValue goes through it, and it updates the parent and sibling widgets before refreshing
 * their appearances. RebuildAppearances draws a normal and a pressed pair of streams.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591

internal sealed class FormField : ToggleFieldBase
{
  private FormField(ChainedDictionary dictionary)
    : base(dictionary, ResourceStrings.Get(1309154663))
  {
  }

  public string ReadValue()
  {
    return this.GetText();
  }

  public void WriteValue(string value)
  {
    this.SetText(value);
  }

  public override FieldKind FieldType => FieldKind.CheckBox;

  internal override void ApplyDefaults()
  {
    // V is copied up only when it is absent here, and the first non-null value along the
    // inheritance chain wins. A streamable value is stored as CloneObject(true); any other value
    // is stored as the same instance.
    if (!this.Dictionary.ContainsKey(PdfNames.V))
    {
      PdfObject value = PdfDictionaryHelper.GetInheritanceChain(this.Dictionary, false)
        .Select(d => PdfDictionaryHelper.GetValue(d, PdfNames.V, true, Array.Empty<PdfTypeKind>()))
        .OfType<PdfObject>()
        .FirstOrDefault();
      if (value != null)
      {
        PdfStreamable streamable = value as PdfStreamable;
        this.Dictionary[PdfNames.V] = streamable != null ? streamable.CloneObject(true) : value;
      }
    }
    // DV uses the same lookup, done separately, so the field can inherit one entry while owning
    // the other.
    if (!this.Dictionary.ContainsKey(PdfNames.DV))
    {
      PdfObject defaultValue = PdfDictionaryHelper.GetInheritanceChain(this.Dictionary, false)
        .Select(d => PdfDictionaryHelper.GetValue(d, PdfNames.DV, true, Array.Empty<PdfTypeKind>()))
        .OfType<PdfObject>()
        .FirstOrDefault();
      if (defaultValue != null)
      {
        PdfStreamable streamable = defaultValue as PdfStreamable;
        this.Dictionary[PdfNames.DV] = streamable != null ? streamable.CloneObject(true) : defaultValue;
      }
    }
    // Base defaults run last, after V and DV are already in place.
    base.ApplyDefaults();
  }

  /// <summary>
  /// Moves V and DV to the target. Each is written there only if the target's inheritance chain has
  /// no entry with that key. It is removed from this dictionary in both cases, so an existing
  /// target value wins and the local one is dropped.
  /// </summary>
  private protected override void CopyStateTo(ChainedDictionary target)
  {
    base.CopyStateTo(target);
    PdfObject value = PdfDictionaryHelper.GetValue(this.Dictionary, PdfNames.V, true, Array.Empty<PdfTypeKind>());
    if (value != null)
    {
      if (!PdfDictionaryHelper.GetInheritanceChain(target, true).Any(d => d.ContainsKey(PdfNames.V)))
      {
        PdfStreamable streamable = value as PdfStreamable;
        target[PdfNames.V] = streamable != null ? streamable.CloneObject(true) : value;
      }
      this.Dictionary.Remove(PdfNames.V);
    }
    PdfObject defaultValue = PdfDictionaryHelper.GetValue(this.Dictionary, PdfNames.DV, true, Array.Empty<PdfTypeKind>());
    if (defaultValue != null)
    {
      if (!PdfDictionaryHelper.GetInheritanceChain(target, true).Any(d => d.ContainsKey(PdfNames.DV)))
      {
        PdfStreamable streamable = defaultValue as PdfStreamable;
        target[PdfNames.DV] = streamable != null ? streamable.CloneObject(true) : defaultValue;
      }
      this.Dictionary.Remove(PdfNames.DV);
    }
  }

  /// <summary>
  /// Checked means the base export value is a name other than Off; a missing value or one that is
  /// not a name counts as unchecked.
  /// </summary>
  private protected override bool HasValue()
  {
    PdfNames value = base.GetExportValue() as PdfNames;
    return value != null && !PdfNames.Off.Equals(value);
  }

  /// <summary>
  /// Example: widgets A, B and C share one parent. Checking A clears V on B and C and sets each
  /// one's AS to its own first non-Off appearance name, or to Yes if it has none. V then goes on
  /// the parent, and A's AS gets A's own on name.
  /// </summary>
  private protected override void SetChecked(bool value)
  {
    ChainedDictionary parent = this.GetParentDictionary();
    if (value)
    {
      bool kidsUpdated = false;
      if (parent != null)
      {
        // IsOtherField skips this widget by reference, so kidsUpdated is true only when the parent
        // has at least one other kid.
        foreach (FieldFlagsBase kid in FieldKids.Enumerate(parent).Where(this.IsOtherField))
        {
          PdfConverter.GetDictionary((IPdfElement) kid).Remove(PdfNames.V);
          string kidState = ((IEnumerable<KeyValuePair<AppearanceState, ContentStreamBuilder>>) ((PdfPageContext) kid.GetWidgetAnnotation()).GetAppearances(PageSpace.Normal))
            .Where(entry => entry.Key != AppearanceState.Off)
            .Select(entry => entry.Key.GetName())
            .FirstOrDefault();
          PdfConverter.GetDictionary((IPdfElement) kid)[PdfNames.AS] = string.IsNullOrEmpty(kidState) ? PdfNames.Yes : PdfNames.Get(kidState);
          kidsUpdated = true;
        }
      }
      string ownState = ((IEnumerable<KeyValuePair<AppearanceState, ContentStreamBuilder>>) ((PdfPageContext) this.GetWidget()).GetAppearances(PageSpace.Normal))
        .Where(entry => entry.Key != AppearanceState.Off)
        .Select(entry => entry.Key.GetName())
        .FirstOrDefault();
      PdfNames state = string.IsNullOrEmpty(ownState) ? PdfNames.Yes : PdfNames.Get(ownState);
      if (kidsUpdated)
      {
        this.Dictionary.Remove(PdfNames.V);
        parent[PdfNames.V] = state;
      }
      else
      {
        // With no other kid, the value lives on this dictionary: any V on the parent is removed so
        // only one V remains, and parent is redirected so that only this widget is refreshed
        // below.
        parent?.Remove(PdfNames.V);
        this.Dictionary[PdfNames.V] = state;
        parent = this.Dictionary;
      }
      this.Dictionary[PdfNames.AS] = state;
    }
    else if (parent != null)
    {
      // Unchecking with a parent clears V at every level and sets every kid, this one included, to
      // Off.
      parent.Remove(PdfNames.V);
      foreach (FieldFlagsBase kid in FieldKids.Enumerate(parent))
      {
        PdfConverter.GetDictionary((IPdfElement) kid).Remove(PdfNames.V);
        PdfConverter.GetDictionary((IPdfElement) kid)[PdfNames.AS] = PdfNames.Off;
      }
    }
    else
    {
      this.Dictionary.Remove(PdfNames.V);
      this.Dictionary[PdfNames.AS] = PdfNames.Off;
      parent = this.Dictionary;
    }
    // Reference comparison: when the state was stored on this dictionary, only its own widget is
    // redrawn; otherwise every kid under the parent is refreshed.
    if ((object) parent == (object) this.Dictionary)
    {
      this.GetWidget().Refresh();
      return;
    }
    foreach (FieldFlagsBase kid in FieldKids.Enumerate(parent))
      kid.GetWidgetAnnotation().Refresh();
  }

  /// <summary>
  /// After the base copy, the first name-typed V found in the source's inheritance chain is stored
  /// here directly; a source without one leaves V untouched.
  /// </summary>
  private protected override void LoadValueFrom(PdfRenderObject source)
  {
    base.LoadValueFrom(source);
    PdfNames value = PdfDictionaryHelper.GetInheritanceChain(PdfConverter.GetDictionary((IPdfElement) source), true)
      .Select(d => PdfDictionaryHelper.GetValue(d, PdfNames.V, true, new PdfTypeKind[] { PdfTypeKind.Name }))
      .OfType<PdfNames>()
      .FirstOrDefault();
    if (value != null)
      this.Dictionary[PdfNames.V] = value;
  }

  /// <summary>
  /// Off still returns a string, so null means there is no name value at all; use HasValue to test
  /// whether the box is checked.
  /// </summary>
  private protected override object GetExportValue()
  {
    PdfNames value = base.GetExportValue() as PdfNames;
    if (value == null)
      return null;
    return value.GetName();
  }

  /// <summary>
  /// Only the exact name string of Yes checks the box; any other value, including null or another
  /// on-state name, unchecks it.
  /// </summary>
  private protected override void SetExportValue(object value)
  {
    this.SetChecked(object.Equals(value, (object) PdfNames.Yes.GetName()));
  }

  /// <summary>
  /// The render cache is invalidated first, the new field's owner receives the copy context, and
  /// only the value is carried over, through LoadValueFrom.
  /// </summary>
  internal override PdfRenderObject Clone(CopyContext context)
  {
    RenderCache.Invalidate();
    FormField clone = FormField.CreateNew();
    ((PdfStreamable) PdfConverter.GetDictionary((IPdfElement) clone)).GetOwner().SetContext(context);
    clone.LoadValueFrom((PdfRenderObject) this);
    return clone;
  }

  /// <summary>
  /// Builds one state's pair of streams, sized to the field rectangle: On draws the background, the
  /// border and a centred caption, and Off draws only the background and the border.
  /// </summary>
  private void BuildAppearance(PageSpace state)
  {
    ContentStreamBuilder onBuilder = new ContentStreamBuilder(((PdfStreamable) ((IPdfElement) this).GetList()).GetDocument(), new PdfSize(this.GetRectangle().GetWidth(), this.GetRectangle().GetHeight()));
    ContentWriter writer = onBuilder.GetWriter();
    writer.Begin();
    PdfRectangle area = PdfRectangle.FromSize(onBuilder.GetSize());
    if (state == PageSpace.Down)
    {
      // For the pressed look, non-inset borders darken the background by scaling its HSL lightness
      // to 75% (0.8 becomes 0.6). This is skipped when there is no background or it cannot convert
      // to HSL. Inset borders keep the normal background and shift the caption instead.
      if (this.GetWidget().GetBorderStyle() != BorderStyle.Inset)
      {
        if (this.GetWidget().GetBackgroundColor().HasValue)
        {
          ColorInstance background = this.GetWidget().GetBackgroundColor().Value;
          double hue, saturation, lightness;
          if (background.TryGetHsl(out hue, out saturation, out lightness))
          {
            ColorInstance pressed = ColorInstance.FromHsl(hue, saturation, lightness * 0.75);
            GraphicsRenderer.DrawBackground((AppearanceBuilder) writer, area, pressed);
          }
        }
      }
      else
      {
        GraphicsRenderer.DrawBackground((AppearanceBuilder) writer, area, this.GetWidget().GetBackgroundColor());
      }
      GraphicsRenderer.DrawBorder((AppearanceBuilder) writer, area, this.GetWidget().GetBorderStyle(), this.GetWidget().GetBorderWidth(), this.GetWidget().GetBorderColor(), this.GetWidget().GetDashPattern(), true, this.GetWidget().GetBackgroundColor());
    }
    else
    {
      GraphicsRenderer.DrawBackground((AppearanceBuilder) writer, area, this.GetWidget().GetBackgroundColor());
      GraphicsRenderer.DrawBorder((AppearanceBuilder) writer, area, this.GetWidget().GetBorderStyle(), this.GetWidget().GetBorderWidth(), this.GetWidget().GetBorderColor(), this.GetWidget().GetDashPattern(), false, this.GetWidget().GetBackgroundColor());
    }
    if (!string.IsNullOrEmpty(this.GetWidget().GetCaption()))
    {
      double borderOffset;
      PdfRectangle content = this.GetWidget().GetContentRectangle(area, out borderOffset);
      // A border that leaves no positive content width or height makes the caption be skipped.
      if (content.GetWidth() > 0d && content.GetHeight() > 0d)
      {
        using (TextFormatter formatter = new TextFormatter())
        {
          formatter.SetOptions(TextFormatOptions.Default);
          AppearanceBuilder group = ((AppearanceBuilder) writer).GetContent().AddGroup((ContentNode) null);
          formatter.SetStyle(this.GetWidget().GetTextStyle());
          // Font size 0 means auto size: the line is formatted at 10 points and scaled to fill 70%
          // of the content box. Example: a 100×20 box with text 50 wide and 12 high gives scale
          // min(70/50, 14/12) ≈ 1.167, so x = left + (100 − 58.3)/2 ≈ left + 20.8.
          if (this.GetWidget().GetFontSize() == 0d)
          {
            formatter.SetFont(new FontSpec(this.GetWidget().GetFontSpec().GetFont(), 10d));
            formatter.SetText(this.GetWidget().GetCaption());
            TextLine line = formatter.FormatLine(0, 0d);
            double textWidth = line.GetWidth();
            double textHeight = this.GetWidget().GetFontSpec().GetFont().GetMetrics().GetBoundingBox().GetHeight() * 10d;
            if (textWidth > 0d && textHeight > 0d)
            {
              // The line is drawn at the origin and placed afterwards by the group transform,
              // which scales and moves it in one step.
              group.DrawLine(line, new PdfPoint(0d, -line.GetAscent() + line.GetDescent()));
              double availableWidth = content.GetWidth() * 0.7;
              double availableHeight = content.GetHeight() * 0.7;
              double scale = Math.Min(availableWidth / textWidth, availableHeight / textHeight);
              double x = content.GetLeft() + Math.Max(0d, (content.GetWidth() - textWidth * scale) / 2d);
              double y = content.GetBottom() + Math.Max(0d, (content.GetHeight() - textHeight * scale) / 2d);
              // The pressed inset state nudges the caption by multiplying the computed x by 1.1
              // and y by 0.9, not by adding a fixed offset.
              group.SetTransform(state == PageSpace.Down && this.GetWidget().GetBorderStyle() == BorderStyle.Inset ? new TransformMatrix(scale, 0d, 0d, scale, x * 1.1, y * 0.9) : new TransformMatrix(scale, 0d, 0d, scale, x, y));
            }
          }
          else
          {
            formatter.SetFont(this.GetWidget().GetFontSpec());
            formatter.SetText(this.GetWidget().GetCaption());
            // Fixed sizes are never scaled; the clip to the content box cuts off any text that
            // overflows it.
            ClipGroup clip = group.GetContent().AddClip((ContentNode) null);
            clip.GetGraphicsState().GetClipState().SetEnabled(true);
            clip.AddRectangle(content.GetLeft(), content.GetBottom(), content.GetWidth(), content.GetHeight());
            TextLine line = formatter.FormatLine(0, 0d);
            double textWidth = line.GetWidth();
            double textHeight = this.GetWidget().GetFontSpec().GetFont().GetMetrics().GetBoundingBox().GetHeight() * formatter.GetFontSpec().GetSize();
            if (textWidth > 0d && textHeight > 0d)
            {
              // Math.Max makes oversized text start at the left and bottom edges instead of at a
              // negative offset.
              double x = content.GetLeft() + Math.Max(0d, (content.GetWidth() - textWidth) / 2d);
              double y = content.GetBottom() + Math.Max(0d, (content.GetHeight() - textHeight) / 2d);
              if (state == PageSpace.Down && this.GetWidget().GetBorderStyle() == BorderStyle.Inset)
              {
                x *= 1.1;
                y *= 0.9;
              }
              group.DrawLine(line, new PdfPoint(x, -line.GetAscent() + line.GetDescent() + y));
            }
          }
        }
      }
    }
    writer.End(false);
    // The off stream repeats the background and border steps but never draws the caption.
    ContentStreamBuilder offBuilder = new ContentStreamBuilder(((PdfStreamable) ((IPdfElement) this).GetList()).GetDocument(), new PdfSize(this.GetRectangle().GetWidth(), this.GetRectangle().GetHeight()));
    writer = offBuilder.GetWriter();
    writer.Begin();
    area = PdfRectangle.FromSize(offBuilder.GetSize());
    if (state == PageSpace.Down)
    {
      if (this.GetWidget().GetBorderStyle() != BorderStyle.Inset)
      {
        if (this.GetWidget().GetBackgroundColor().HasValue)
        {
          ColorInstance background = this.GetWidget().GetBackgroundColor().Value;
          double hue, saturation, lightness;
          if (background.TryGetHsl(out hue, out saturation, out lightness))
          {
            ColorInstance pressed = ColorInstance.FromHsl(hue, saturation, lightness * 0.75);
            GraphicsRenderer.DrawBackground((AppearanceBuilder) writer, area, pressed);
          }
        }
      }
      else
      {
        GraphicsRenderer.DrawBackground((AppearanceBuilder) writer, area, this.GetWidget().GetBackgroundColor());
      }
      GraphicsRenderer.DrawBorder((AppearanceBuilder) writer, area, this.GetWidget().GetBorderStyle(), this.GetWidget().GetBorderWidth(), this.GetWidget().GetBorderColor(), this.GetWidget().GetDashPattern(), true, this.GetWidget().GetBackgroundColor());
    }
    else
    {
      GraphicsRenderer.DrawBackground((AppearanceBuilder) writer, area, this.GetWidget().GetBackgroundColor());
      GraphicsRenderer.DrawBorder((AppearanceBuilder) writer, area, this.GetWidget().GetBorderStyle(), this.GetWidget().GetBorderWidth(), this.GetWidget().GetBorderColor(), this.GetWidget().GetDashPattern(), false, this.GetWidget().GetBackgroundColor());
    }
    writer.End(false);
    ((PdfPageContext) this.GetWidget()).SetAppearances(state, (ICollection<KeyValuePair<AppearanceState, ContentStreamBuilder>>) null);
    // This follows the clearing of all appearances for this state, so only these two remain
    // afterwards.
    this.GetWidget().SetAppearance(state, AppearanceState.On, onBuilder);
    this.GetWidget().SetAppearance(state, AppearanceState.Off, offBuilder);
  }

  /// <summary>
  /// Normal is built first, then pressed (Down); each call replaces only the streams of its own
  /// state.
  /// </summary>
  internal override void RebuildAppearances()
  {
    this.BuildAppearance(PageSpace.Normal);
    this.BuildAppearance(PageSpace.Down);
  }

  internal static FormField FromDictionary(ChainedDictionary dictionary)
  {
    return PdfConverter.GetOrCreate<FormField>((IPdfContainer) dictionary, () => new FormField(dictionary));
  }

  /// <summary>
  /// A new field is an indirect button widget with a fresh GUID string as its T entry and an empty
  /// MK dictionary, wrapped through FromDictionary.
  /// </summary>
  internal static FormField CreateNew()
  {
    ChainedDictionary dictionary = ChainedDictionary.CreateDefault();
    dictionary.MakeIndirect();
    dictionary[PdfNames.FT] = PdfNames.Btn;
    dictionary[PdfNames.Subtype] = PdfNames.Widget;
    dictionary[PdfNames.T] = PdfString.Create(Guid.NewGuid().ToString());
    dictionary[PdfNames.MK] = ChainedDictionary.CreateDefault();
    return FormField.FromDictionary(dictionary);
  }

  private bool IsOtherField(FieldFlagsBase field)
  {
    return !((object) field == (object) this);
  }
}
