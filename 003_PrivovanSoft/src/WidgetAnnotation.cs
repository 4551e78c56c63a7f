/*
 * Represents a choice-type widget field, with flag getters and setters, reading and setting the
 * selected value, cloning into another context and drawing an appearance that shows the selected
 * item's text. CreateNew builds the backing dictionary from scratch, and Clone uses it before
 * copying this field's content across.
 */
using System;

internal sealed partial class WidgetAnnotation : SelectableControl {
    private WidgetAnnotation(ChainedHashMap container)
        : base(container) {
    }

    public bool GetReadOnly() {
        return this.TestFlag(262144);
    }

    public void SetReadOnly(bool value) {
        this.SetFlag(value, 262144);
    }

    /// <summary>
    /// Inverted: reports hidden when bit 4194304 is clear, and setting hidden clears that bit.
    /// </summary>
    public bool GetHidden() {
        return !this.TestFlag(4194304);
    }

    public void SetHidden(bool value) {
        this.SetFlag(!value, 4194304);
    }

    public override ElementKind GetKind() {
        return ElementKind.ComboBox;
    }

    public bool GetRequired() {
        return this.TestFlag(2);
    }

    public void SetRequired(bool value) {
        this.SetFlag(value, 2);
    }

    public string GetFieldValue() {
        return (string)GetValues();
    }

    public void SetFieldValue(string value) {
        ApplyValueSelection(value);
    }

    /// <summary>
    /// The new dictionary's owner is set to the target context before CopyFrom copies this field's
    /// content into it.
    /// </summary>
    internal override ChartLayer Clone(ChartContext a) {
        RuntimeCheck.Run();
        var javaFont = CreateNew();
        PropertyAccess.GetDictionary(javaFont).GetRoot().PropagateOwner(a);
        javaFont.CopyFrom(this);
        return javaFont;
    }

    internal override void BuildAppearance() {
        // The appearance is sized to the field's rectangle. Rotation and background are drawn
        // first, then the border, then the selected item's text inside the content area. The text
        // is skipped when nothing is selected (index -1) or the content area has no width or
        // height.
        var b = new ChartModel(((PdfNode)GetNativeList()).GetContainer(), new PlotSize(GetRectangle().GetWidth(), GetRectangle().GetHeight()));
        var ds = b.CreateCanvas();
        ds.Begin();
        var sa0 = ObjectItem.Create(b.GetBounds());
        ChartRenderer.Render(ds, sa0, GetStyle().GetRotation());

        var border = GetStyle().GetBorderWidth();
        ChartRenderer.Render(ds, sa0, GetStyle().GetBorderColor(), GetStyle().GetBackgroundColor(), GetStyle().GetBorderStyle(), border, false, GetStyle().GetRotation());

        var markedContentIndex = GetSelectedIndex();
        if (markedContentIndex != -1) {
            // GetContentRect also replaces border through its out argument.
            var orb = GetStyle().GetContentRect(sa0, out border);
            if (orb.GetWidth() > 0 && orb.GetHeight() > 0) {
                ChartRenderer.Render(ds, orb, Items()[markedContentIndex].GetText(), GetStyle().GetFont(), GetStyle().GetFontSize(), TextAlign.Left, 0, false);
            }
        }

        ds.End(false);
        ((ChangeNotifier)GetStyle()).Notify(ChartTarget.Normal, (System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<ChartKey, ChartModel>>)null);
        GetStyle().SetAppearance(b);
    }

    internal static WidgetAnnotation CreateNew() {
        var container = ChainedHashMap.CreateEmpty();
        container.MakeIndirect();
        container[PropertyKey.Subtype] = PropertyKey.Widget;
        container[PropertyKey.FieldType] = PropertyKey.Choice;
        container[PropertyKey.FieldFlags] = AlignmentCode.FromInt32(131072);
        // A new GUID gives each created field a distinct name.
        container[PropertyKey.FieldName] = StringValue.FromString(System.Guid.NewGuid().ToString());
        return FromDictionary(container);
    }
}
