/*
 * Gathers formatting values for a single tree element into one mutable object of nullable fields,
 * where null means nothing was found. ApplyElement first clears every field, then reads the
 * element's own entries (y), then obtains a merged property collection and matches each property's
 * name against embedded keys. The merged collection comes from CollectProperties, cached per
 * thread in two ways: by a path string built from the element and its ancestors, and by each node
 * passed to CollectOwnedBoxes. The setters are overloads, and many of them share one name, so the
 * argument's type decides which field is written. The static CurrentContext is shared by all
 * threads, while both caches are thread-local.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

internal sealed class StyleProperties
{
    /// <summary>
    /// Accessors are method pairs rather than properties: the getter takes no argument and the
    /// setter takes one. A field is read through one name but may be written through an overload
    /// with a different name, chosen by the argument's type.
    /// </summary>
    public IMeasurable Element()
    {
        return element;
    }
    public void Element(IMeasurable value)
    {
        element = value;
    }
    public int ItemIndex()
    {
        return itemIndex;
    }
    public void ItemIndex(int value)
    {
        itemIndex = value;
    }
    public int Ordinal()
    {
        return ordinal;
    }
    public void Ordinal(int value)
    {
        ordinal = value;
    }
    public double? SpacingBefore()
    {
        return spacingBefore;
    }
    /// <summary>
    /// Writes spacingBefore. Each BorderStyle overload is told apart only by its parameter type,
    /// and each writes a different field: spacingBefore, spacingBeforeUnit, spacingBeforeRule,
    /// justification, borderStyle, verticalAlignment, listMarker, underline, topBorder,
    /// fillPattern, clearMode, overflowMode, textAlignment, direction, lineRule, columns or
    /// breakKind.
    /// </summary>
    public void BorderStyle(double? value)
    {
        spacingBefore = value;
    }
    public Color? SpacingBeforeUnit()
    {
        return spacingBeforeUnit;
    }
    public void BorderStyle(Color? value)
    {
        spacingBeforeUnit = value;
    }
    public ElementKind3? SpacingBeforeRule()
    {
        return spacingBeforeRule;
    }
    public void BorderStyle(ElementKind3? value)
    {
        spacingBeforeRule = value;
    }
    public double? SpacingAfter()
    {
        return spacingAfter;
    }
    /// <summary>
    /// Writes spacingAfter; by argument type, the other BottomBorder overloads write
    /// spacingAfterUnit, spacingAfterRule, bottomBorder, span or cellAlignment.
    /// </summary>
    public void BottomBorder(double? value)
    {
        spacingAfter = value;
    }
    public Color? SpacingAfterUnit()
    {
        return spacingAfterUnit;
    }
    public void BottomBorder(Color? value)
    {
        spacingAfterUnit = value;
    }
    public ElementKind3? SpacingAfterRule()
    {
        return spacingAfterRule;
    }
    public void BottomBorder(ElementKind3? value)
    {
        spacingAfterRule = value;
    }
    public double? LineSpacing()
    {
        return lineSpacing;
    }
    /// <summary>
    /// Writes lineSpacing; the Color?, ElementKind3? and BorderEdge? overloads of LeftBorder write
    /// lineSpacingUnit, lineSpacingRule and leftBorder.
    /// </summary>
    public void LeftBorder(double? value)
    {
        lineSpacing = value;
    }
    public Color? LineSpacingUnit()
    {
        return lineSpacingUnit;
    }
    public void LeftBorder(Color? value)
    {
        lineSpacingUnit = value;
    }
    public ElementKind3? LineSpacingRule()
    {
        return lineSpacingRule;
    }
    public void LeftBorder(ElementKind3? value)
    {
        lineSpacingRule = value;
    }
    public double? FirstLineIndent()
    {
        return firstLineIndent;
    }
    public void FirstLineIndent(double? value)
    {
        firstLineIndent = value;
    }
    public Color? FirstLineIndentUnit()
    {
        return firstLineIndentUnit;
    }
    public void FirstLineIndent(Color? value)
    {
        firstLineIndentUnit = value;
    }
    public ElementKind3? FirstLineIndentRule()
    {
        return firstLineIndentRule;
    }
    public void FirstLineIndent(ElementKind3? value)
    {
        firstLineIndentRule = value;
    }
    public Color? LeftIndentUnit()
    {
        return leftIndentUnit;
    }
    public void LeftIndentUnit(Color? value)
    {
        leftIndentUnit = value;
    }
    public string StyleName()
    {
        return styleName;
    }
    public void StyleName(string value)
    {
        styleName = value;
    }
    public string StyleBasedOn()
    {
        return styleBasedOn;
    }
    public void StyleBasedOn(string value)
    {
        styleBasedOn = value;
    }
    public double? RightIndent()
    {
        return rightIndent;
    }
    /// <summary>
    /// Writes rightIndent, while the Color? overload of the same name writes leftIndentUnit.
    /// </summary>
    public void LeftIndentUnit(double? value)
    {
        rightIndent = value;
    }
    public Color? RightIndentUnit()
    {
        return rightIndentUnit;
    }
    /// <summary>
    /// Writes rightIndentUnit; the double? overload of FontSize writes fontSize.
    /// </summary>
    public void FontSize(Color? value)
    {
        rightIndentUnit = value;
    }
    public BlendToken? Justification()
    {
        return justification;
    }
    public void BorderStyle(BlendToken? value)
    {
        justification = value;
    }
    public string FontFamily()
    {
        return fontFamily;
    }
    public void FontFamily(string value)
    {
        fontFamily = value;
    }
    public string FontName()
    {
        return fontName;
    }
    public void FontName(string value)
    {
        fontName = value;
    }
    public double? FontSize()
    {
        return fontSize;
    }
    public void FontSize(double? value)
    {
        fontSize = value;
    }
    public BorderStyle? BorderStyle()
    {
        return borderStyle;
    }
    public void BorderStyle(BorderStyle? value)
    {
        borderStyle = value;
    }
    public TextToken2? VerticalAlignment()
    {
        return verticalAlignment;
    }
    public void BorderStyle(TextToken2? value)
    {
        verticalAlignment = value;
    }
    public double? ColumnWidth()
    {
        return columnWidth;
    }
    public void ColumnWidth(double? value)
    {
        columnWidth = value;
    }
    public string ColorHex()
    {
        return colorHex;
    }
    public void ColorHex(string value)
    {
        colorHex = value;
    }
    public double? TabPosition()
    {
        return tabPosition;
    }
    /// <summary>
    /// Writes tabPosition; the Color? overload of ShadeColor writes shadeColor.
    /// </summary>
    public void ShadeColor(double? value)
    {
        tabPosition = value;
    }
    public double? HangingIndent()
    {
        return hangingIndent;
    }
    public void HangingIndent(double? value)
    {
        hangingIndent = value;
    }
    public ListMarker? ListMarker()
    {
        return listMarker;
    }
    public void BorderStyle(ListMarker? value)
    {
        listMarker = value;
    }
    public Underline? Underline()
    {
        return underline;
    }
    public void BorderStyle(Underline? value)
    {
        underline = value;
    }
    public double? OutlineLevel()
    {
        return outlineLevel;
    }
    public void OutlineLevel(double? value)
    {
        outlineLevel = value;
    }
    public bool KeepWithNext()
    {
        return keepWithNext;
    }
    public void KeepWithNext(bool value)
    {
        keepWithNext = value;
    }
    public double? PageBreakBefore()
    {
        return pageBreakBefore;
    }
    public void PageBreakBefore(double? value)
    {
        pageBreakBefore = value;
    }
    public double? PageBreakAfter()
    {
        return pageBreakAfter;
    }
    public void PageBreakAfter(double? value)
    {
        pageBreakAfter = value;
    }
    public bool Hidden()
    {
        return hidden;
    }
    public void Hidden(bool value)
    {
        hidden = value;
    }
    public double? Tracking()
    {
        return tracking;
    }
    public void Tracking(double? value)
    {
        tracking = value;
    }
    public double? Kerning()
    {
        return kerning;
    }
    public void Kerning(double? value)
    {
        kerning = value;
    }
    public double? Scaling()
    {
        return scaling;
    }
    public void Scaling(double? value)
    {
        scaling = value;
    }
    public BorderEdge? TopBorder()
    {
        return topBorder;
    }
    public void BorderStyle(BorderEdge? value)
    {
        topBorder = value;
    }
    public BorderEdge? BottomBorder()
    {
        return bottomBorder;
    }
    public void BottomBorder(BorderEdge? value)
    {
        bottomBorder = value;
    }
    public BorderEdge? LeftBorder()
    {
        return leftBorder;
    }
    public void LeftBorder(BorderEdge? value)
    {
        leftBorder = value;
    }
    public double? BorderWidth()
    {
        return borderWidth;
    }
    public void BorderWidth(double? value)
    {
        borderWidth = value;
    }
    public double? BorderSpace()
    {
        return borderSpace;
    }
    public void BorderSpace(double? value)
    {
        borderSpace = value;
    }
    public double? CellMargin()
    {
        return cellMargin;
    }
    public void CellMargin(double? value)
    {
        cellMargin = value;
    }
    public double? CellPadding()
    {
        return cellPadding;
    }
    public void CellPadding(double? value)
    {
        cellPadding = value;
    }
    public FillPattern? FillPattern()
    {
        return fillPattern;
    }
    public void BorderStyle(FillPattern? value)
    {
        fillPattern = value;
    }
    public ClearMode? ClearMode()
    {
        return clearMode;
    }
    public void BorderStyle(ClearMode? value)
    {
        clearMode = value;
    }
    public OverflowMode? OverflowMode()
    {
        return overflowMode;
    }
    public void BorderStyle(OverflowMode? value)
    {
        overflowMode = value;
    }
    public double? Opacity()
    {
        return opacity;
    }
    public void Opacity(double? value)
    {
        opacity = value;
    }
    public Color? FillColor()
    {
        return fillColor;
    }
    /// <summary>
    /// Writes fillColor; the double? overload of ColumnWidth writes columnWidth.
    /// </summary>
    public void ColumnWidth(Color? value)
    {
        fillColor = value;
    }
    public double? Rotation()
    {
        return rotation;
    }
    public void Rotation(double? value)
    {
        rotation = value;
    }
    public HorizontalAlign? TextAlignment()
    {
        return textAlignment;
    }
    public void BorderStyle(HorizontalAlign? value)
    {
        textAlignment = value;
    }
    public BaselineToken? Direction()
    {
        return direction;
    }
    public void BorderStyle(BaselineToken? value)
    {
        direction = value;
    }
    public double? Weight()
    {
        return weight;
    }
    public void Weight(double? value)
    {
        weight = value;
    }
    public FilterToken? LineRule()
    {
        return lineRule;
    }
    public void BorderStyle(FilterToken? value)
    {
        lineRule = value;
    }
    public string Language()
    {
        return language;
    }
    public void Language(string value)
    {
        language = value;
    }
    public int? Columns()
    {
        return columns;
    }
    public void BorderStyle(int? value)
    {
        columns = value;
    }
    public double? Spacing()
    {
        return spacing;
    }
    public void Spacing(double? value)
    {
        spacing = value;
    }
    public int? Span()
    {
        return span;
    }
    public void BottomBorder(int? value)
    {
        span = value;
    }
    public double? Height()
    {
        return height;
    }
    public void Height(double? value)
    {
        height = value;
    }
    public double? Width()
    {
        return width;
    }
    public void Width(double? value)
    {
        width = value;
    }
    public double? Baseline()
    {
        return baseline;
    }
    public void Baseline(double? value)
    {
        baseline = value;
    }
    public HorizontalAlign? CellAlignment()
    {
        return cellAlignment;
    }
    public void BottomBorder(HorizontalAlign? value)
    {
        cellAlignment = value;
    }
    public BreakKind2? BreakKind()
    {
        return breakKind;
    }
    public void BorderStyle(BreakKind2? value)
    {
        breakKind = value;
    }
    public Color? ShadeColor()
    {
        return shadeColor;
    }
    public void ShadeColor(Color? value)
    {
        shadeColor = value;
    }

    public Color? ShadowColor()
    {
        return shadowColor;
    }
    /// <summary>
    /// Writes shadowColor; the double? overload of HangingIndent writes hangingIndent.
    /// </summary>
    public void HangingIndent(Color? value)
    {
        shadowColor = value;
    }

    /// <summary>
    /// Sets each instance field back to null, zero, false or default(LengthUnit), so nothing from
    /// the previous element carries over. The static context and the per-thread caches are not
    /// touched. Each default(T?) argument is what picks the overload, and so the field, being
    /// cleared; for example, default(Color?) passed to FontSize clears rightIndentUnit.
    /// </summary>
    public void ResetToDefaults()
    {
        Element(null);
        Ordinal(0);
        ItemIndex(0);
        BorderStyle(default(double?));
        BorderStyle(default(Color?));
        BorderStyle(default(ElementKind3?));
        BottomBorder(default(double?));
        BottomBorder(default(Color?));
        BottomBorder(default(ElementKind3?));
        LeftBorder(default(double?));
        LeftBorder(default(Color?));
        LeftBorder(default(ElementKind3?));
        FirstLineIndent(default(double?));
        FirstLineIndent(default(Color?));
        FirstLineIndent(default(ElementKind3?));
        StyleName(null);
        LeftIndentUnit(default(Color?));
        LeftIndentUnit(default(double?));
        StyleBasedOn(null);
        FontSize(default(Color?));
        BorderStyle(default(BlendToken?));
        FontFamily(null);
        FontName(null);
        FontSize(default(double?));
        BorderStyle(default(BorderStyle?));
        BorderStyle(default(TextToken2?));
        ColumnWidth(default(double?));
        // The LengthUnit fields have no setters, so they are reset directly.
        columnWidthUnit = default(LengthUnit);
        ColorHex(null);
        HangingIndent(default(double?));
        hangingUnit = default(LengthUnit);
        ShadeColor(default(double?));
        tabUnit = default(LengthUnit);
        BorderStyle(default(ListMarker?));
        BorderStyle(default(Underline?));
        OutlineLevel(null);
        KeepWithNext(false);
        PageBreakBefore(null);
        PageBreakAfter(null);
        Hidden(false);
        Tracking(null);
        Kerning(null);
        rightUnit = default(LengthUnit);
        Scaling(null);
        bottomUnit = default(LengthUnit);
        BorderStyle(default(BorderEdge?));
        BottomBorder(default(BorderEdge?));
        LeftBorder(default(BorderEdge?));
        BorderWidth(null);
        BorderSpace(null);
        CellMargin(null);
        CellPadding(null);
        BorderStyle(default(FillPattern?));
        BorderStyle(default(ClearMode?));
        ColumnWidth(default(Color?));
        BorderStyle(default(OverflowMode?));
        Opacity(null);
        Rotation(null);
        BorderStyle(default(HorizontalAlign?));
        BorderStyle(default(BaselineToken?));
        Weight(null);
        offsetUnit = default(LengthUnit);
        BorderStyle(default(FilterToken?));
        Language(null);
        BorderStyle(default(int?));
        Spacing(null);
        BottomBorder(default(int?));
        spanUnit = default(LengthUnit);
        Height(null);
        heightUnit = default(LengthUnit);
        Width(null);
        Baseline(null);
        BottomBorder(default(HorizontalAlign?));
        BorderStyle(default(BreakKind2?));
        ShadeColor(default(Color?));
        HangingIndent(default(Color?));
    }
    /// <summary>
    /// Static and shared across all instances and threads, unlike the two caches. CollectProperties
    /// reads it on every call and passes it to CollectOwnedBoxes.
    /// </summary>
    internal static IRuleCollection CurrentContext()
    {
        return currentContext;
    }
    internal static void CurrentContext(IRuleCollection value)
    {
        currentContext = value;
    }
    /// <summary>
    /// element must not be null, because element.y is enumerated without a check. There are two
    /// passes: the element's own entries, then the merged collection. Within a pass, a later match
    /// for a field usually overwrites an earlier one.
    /// </summary>
    public void ApplyElement(IMeasurable element)
    {
        ResetToDefaults();
        Element(element);
        // Holds the cache key built by the ancestor walk. It stays empty for a SpecialNode, and
        // FindInheritedProperties with an empty key returns null.
        string text = string.Empty;
        // Ordinal counts the element's own entries; Count() walks y once before the loop below
        // walks it again.
        Ordinal(element.y.Count());
        foreach (EntryItem entry in element.y)
        {
            // Each entry's u is tested against embedded keys with StringUtil.Z, and only the first
            // matching branch runs; an entry that matches none is skipped. In this branch the
            // value goes to spacing and the out LengthUnit into spanUnit.
            if (StringUtil.Z(entry.u, EmbeddedStrings.GetString(-1352013169)))
                Spacing(ValueReader2.Z(entry.C, out spanUnit));
            else if (StringUtil.Z(entry.u, EmbeddedStrings.GetString(-1352013181)))
                Height(ValueReader2.Z(entry.C, out heightUnit));
            else if (StringUtil.Z(entry.u, EmbeddedStrings.GetString(-1352030814)))
            {
                // Width, and Baseline below, change only when the int read succeeds, so a failed
                // read keeps the null left by ResetToDefaults; the int widens to double?.
                int val;
                if (ValueReader2.Z(entry.C, out val))
                    Width(val);
            }
            else if (StringUtil.Z(entry.u, EmbeddedStrings.GetString(-1352030730)))
            {
                int val2;
                if (ValueReader2.Z(entry.C, out val2))
                    Baseline(val2);
            }
            else if (StringUtil.Z(entry.u, EmbeddedStrings.GetString(-1352025634)))
            {
                // The int? cast selects the BottomBorder overload that writes span.
                int val3;
                if (ValueReader2.Z(entry.C, out val3))
                    BottomBorder((int?)val3);
            }
            else if (StringUtil.Z(entry.u, EmbeddedStrings.GetString(-1352025228)))
            {
                // Maps the entry's C to cellAlignment; a value matching none of the four embedded
                // strings leaves the field null.
                if (StringUtil.Z(entry.C, EmbeddedStrings.GetString(-1352013960)))
                    BottomBorder(HorizontalAlign.Center);
                else if (StringUtil.Z(entry.C, EmbeddedStrings.GetString(-1352009606)))
                    BottomBorder(HorizontalAlign.Left);
                else if (StringUtil.Z(entry.C, EmbeddedStrings.GetString(-1352009615)))
                    BottomBorder(HorizontalAlign.Right);
                else if (StringUtil.Z(entry.C, EmbeddedStrings.GetString(-1352013939)))
                    BottomBorder(HorizontalAlign.Justify);
            }
            else if (StringUtil.Z(entry.u, EmbeddedStrings.GetString(-1352030894)))
            {
                // Writes breakKind through the BreakKind2? overload; an unmatched value leaves it
                // null.
                if (StringUtil.Z(entry.C, EmbeddedStrings.GetString(-1352014149)))
                    BorderStyle(BreakKind2.No);
                else if (StringUtil.Z(entry.C, EmbeddedStrings.GetString(-1352009813)))
                    BorderStyle(BreakKind2.Both);
                else if (StringUtil.Z(entry.C, EmbeddedStrings.GetString(-1352014164)))
                    BorderStyle(BreakKind2.Yes);
            }
            else if (StringUtil.Z(entry.u, EmbeddedStrings.GetString(-1352030905)))
            {
                // The Color? overload of ShadeColor writes shadeColor, and only when the read
                // succeeds.
                Color? shade;
                if (ValueReader2.Z(entry.C, out shade))
                    ShadeColor(shade);
            }
            else
            {
                // Last branch: writes columns through BorderStyle(int?) only when u matches and C
                // reads as an int.
                int val4;
                if (StringUtil.Z(entry.u, EmbeddedStrings.GetString(-1352019486)) && ValueReader2.Z(entry.C, out val4))
                    BorderStyle((int?)val4);
            }
        }
        // properties is the merged collection applied below. inherited is looked up only when the
        // font-size branch first needs it and is kept once found; a null result is tried again on
        // the next such property.
        ElementKind2 properties;
        ElementKind2 inherited = null;
        // A SpecialNode skips the key cache: it is collected again on every call, and its result
        // is not stored.
        if (element is SpecialNode)
        {
            properties = CollectProperties(element);
        }
        else
        {
            // Walks up from the element through U, casting each node to CompletionOption, and the
            // cast throws for a node that is not one. The loop stops at the first node whose U is
            // null, so that node adds nothing. Example: element E under P under root R gives text
            // = seg(E) + seg(P), and P's own key is seg(P), a suffix of E's key.
            for (IMeasurable node = element; ((CompletionOption)node).U != null; node = ((CompletionOption)node).U)
            {
                // A segment joins u, the C of up to three entries returned by yCFgu (a missing
                // entry gives null and adds nothing to the string) and, for a NumberedElement,
                // stFgZ().
                EntryItem first = node.y.yCFgu(EmbeddedStrings.GetString(-1352025785));
                EntryItem second = node.y.yCFgu(EmbeddedStrings.GetString(-1352025733));
                EntryItem third = node.y.yCFgu(EmbeddedStrings.GetString(-1352025810));
                text = text + node.u + first?.C + second?.C + third?.C + (node is NumberedElement ? ((NumberedElement)node).stFgZ().ToString() : string.Empty);
            }
            // stylesByKey.Value must already hold a dictionary on this thread, because the
            // ThreadLocal is built without a factory and Value is null until assigned. Elements
            // whose keys are equal share one collection object.
            if (stylesByKey.Value.ContainsKey(text))
            {
                properties = stylesByKey.Value[text];
            }
            else
            {
                properties = CollectProperties(element);
                // The ContainsKey test above keeps Add from throwing on a duplicate key.
                stylesByKey.Value.Add(text, properties);
            }
        }
        // Each property's anFgZ() is tested against embedded names. Most tests form an else-if
        // chain, but a few are plain ifs, which let the same property go on to later checks.
        foreach (ScopedNode2 property in properties)
        {
            // Counts properties seen in this call, starting from the zero set by ResetToDefaults.
            // The list-marker branch requires a value above 1, so the first property never sets a
            // marker.
            ItemIndex(ItemIndex() + 1);
            // A plain if: after StyleName is taken, the same property still runs through the chain
            // below.
            if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352017860)))
                StyleName(ExtractReference(property));
            if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019541)))
                LeftIndentUnit(ValueReader2.lze(property));
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019759)))
                BorderStyle(ValueReader2.Z(property));
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019799)))
                BorderStyle(ValueReader2.lze(property));
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352017319)))
            {
                BorderStyle(ValueReader2.lzf(property));
                // Once lzf supplies a rule, if that rule is not None and no width has been read
                // yet, a default width is filled in: 0.75 for Groove, Ridge or Outset, and 2.25
                // otherwise. A null rule also passes the != None test, because a lifted comparison
                // of null with None is true, so it gets 2.25. A width read later overwrites this
                // default; a width read earlier is kept.
                if (SpacingBeforeRule() != ElementKind3.None && !SpacingBefore().HasValue)
                    BorderStyle(SpacingBeforeRule() == ElementKind3.Groove || SpacingBeforeRule() == ElementKind3.Ridge || SpacingBeforeRule() == ElementKind3.Outset ? 0.75 : 2.25);
            }
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019011)))
            {
                BottomBorder(ValueReader2.Z(property));
            }
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019121)))
                BottomBorder(ValueReader2.lze(property));
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352017362)))
            {
                BottomBorder(ValueReader2.lzf(property));
                // Same default-width rule as above, applied to spacingAfter from spacingAfterRule.
                if (SpacingAfterRule() != ElementKind3.None && !SpacingAfter().HasValue)
                    BottomBorder(SpacingAfterRule() == ElementKind3.Groove || SpacingAfterRule() == ElementKind3.Ridge || SpacingAfterRule() == ElementKind3.Outset ? 0.75 : 2.25);
            }
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019143)))
                LeftBorder(ValueReader2.Z(property));
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019184)))
                LeftBorder(ValueReader2.lze(property));
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352017343)))
            {
                LeftBorder(ValueReader2.lzf(property));
                // Same default-width rule, applied to lineSpacing from lineSpacingRule.
                if (LineSpacingRule() != ElementKind3.None && !LineSpacing().HasValue)
                    LeftBorder(LineSpacingRule() == ElementKind3.Groove || LineSpacingRule() == ElementKind3.Ridge || LineSpacingRule() == ElementKind3.Outset ? 0.75 : 2.25);
            }
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019866)))
                FirstLineIndent(ValueReader2.Z(property));
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019965)))
                FirstLineIndent(ValueReader2.lze(property));
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352017306)))
            {
                FirstLineIndent(ValueReader2.lzf(property));
                // Same default-width rule, applied to firstLineIndent from firstLineIndentRule.
                if (FirstLineIndentRule() != ElementKind3.None && !FirstLineIndent().HasValue)
                    FirstLineIndent(FirstLineIndentRule() == ElementKind3.Groove || FirstLineIndentRule() == ElementKind3.Ridge || FirstLineIndentRule() == ElementKind3.Outset ? 0.75 : 2.25);
            }
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352017688)))
                StyleBasedOn(property.anFgu());
            else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352017665)))
                LeftIndentUnit(ValueReader2.Z(property));
            else
            {
                // A plain if: lzf sets firstLineIndentRule, which is then copied to
                // spacingBeforeRule, lineSpacingRule and spacingAfterRule. No default widths are
                // filled in on this path, and the property still runs through the checks that
                // follow.
                if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352017134)))
                {
                    FirstLineIndent(ValueReader2.lzf(property));
                    BorderStyle(FirstLineIndentRule());
                    LeftBorder(FirstLineIndentRule());
                    BottomBorder(FirstLineIndentRule());
                }
                // The FontSize(Color?) overload here writes rightIndentUnit; the next branch
                // writes justification through the BlendToken? overload.
                if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352011963)))
                    FontSize(ValueReader2.lze(property));
                else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352022564)))
                    BorderStyle(ValueExtensions.ToDouble<BlendToken>(property.anFgZ()));
                else
                {
                    // A plain if: fontFamily takes element 0 of what StringUtil.moe returns for
                    // K9FgZ(), with double quotes trimmed from both ends; the chain after it still
                    // runs.
                    if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352022612)))
                        FontFamily(StringUtil.moe(property.anFgZ().K9FgZ())[0].Trim('"'));
                    if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352022936)))
                    {
                        // fontName starts from the same first element but is replaced by the first
                        // alias when ValueAliasTable has aliases for it.
                        string text2 = StringUtil.moe(property.anFgZ().K9FgZ())[0].Trim('"');
                        string[] array;
                        FontName(ValueAliasTable.TryGetAliases(text2, out array) ? array[0] : text2);
                    }
                    else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019234)))
                    {
                        FontSize(ValueReader2.Z(property));
                        // When the raw text contains the embedded marker, the size is scaled by an
                        // inherited size. The inherited collection is the cached one whose key is
                        // the longest proper substring of text, and the new size is parent ×
                        // current / 12. Example: a parent of 20 and a current of 18 give 20 × 18 /
                        // 12 = 30.
                        if (property.anFgu().Contains(EmbeddedStrings.GetString(-1352021216)))
                        {
                            if (inherited == null)
                                inherited = FindInheritedProperties(text);
                            if (inherited != null)
                            {
                                try
                                {
                                    // First throws when no item matches, and the empty catch
                                    // swallows that along with any error from reading the parent
                                    // value, leaving the unscaled size.
                                    NodeBase2 parentSize = inherited.First<NodeBase2>(item => StringUtil.Z(item.Z, EmbeddedStrings.GetString(-1352019234)));
                                    if (parentSize != null)
                                    {
                                        double factor = ValueReader2.Z(parentSize);
                                        // If FontSize() is null, the lifted product is null as
                                        // well, and fontSize stays null.
                                        FontSize(factor * FontSize() / 12);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352019228)))
                    {
                        // borderStyle is set from the converted value, then overridden with
                        // Justified when the value is a Length2 above 500.0. For example, 600
                        // becomes Justified, while exactly 500 keeps the converted value.
                        BorderStyle(ValueExtensions.ToDouble<BorderStyle>(property.anFgZ()));
                        if (property.anFgZ() is Length2 && ((Length2)property.anFgZ()).GetValue() > 500.0)
                            BorderStyle(global::BorderStyle.Justified);
                    }
                    else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352022854)))
                        BorderStyle(ValueExtensions.ToDouble<TextToken2>(property.anFgZ()));
                    else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352013181)))
                        ColumnWidth(ValueReader2.Z(property, out columnWidthUnit));
                    else
                    {
                        // A plain if: colorHex takes anFgu() unchanged, and the chain below still
                        // runs.
                        if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352022267)))
                            ColorHex(property.anFgu());
                        // The value goes to tabPosition through ShadeColor(double?) and its unit
                        // into tabUnit.
                        if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016550)))
                            ShadeColor(ValueReader2.Z(property, out tabUnit));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016569)))
                        {
                            HangingIndent(ValueReader2.Z(property, out hangingUnit));
                            // If the read gives 0, the raw text is tried again with
                            // double.TryParse under the current culture; for example, a reader
                            // result of 0 for text that parses as 1.5 stores 1.5. A null result
                            // does not equal 0, so it skips this retry.
                            if (HangingIndent() == 0 && double.TryParse(property.anFgu(), out var result))
                                HangingIndent(result);
                        }
                        else if (ItemIndex() > 1 && StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352022302)))
                        {
                            // Each DirectionToken maps to one ListMarker case by case rather than
                            // by name; for example, BulletBlack gives BulletSquare and BulletWing
                            // gives BulletCircle. Any other token leaves listMarker unchanged.
                            DirectionToken enum2 = ValueExtensions.ToDouble<DirectionToken>(property.anFgZ());
                            if (enum2 == DirectionToken.Decimal)
                                BorderStyle(global::ListMarker.NumberWithDot);
                            else if (enum2 == DirectionToken.LowerLetter)
                                BorderStyle(global::ListMarker.LowerLetterWithDot);
                            else if (enum2 == DirectionToken.UpperLetter)
                                BorderStyle(global::ListMarker.UpperLetterWithDot);
                            else if (enum2 == DirectionToken.LowerRoman)
                                BorderStyle(global::ListMarker.LowerRomanNumberWithDot);
                            else if (enum2 == DirectionToken.UpperRoman)
                                BorderStyle(global::ListMarker.UpperRomanNumberWithDot);
                            else if (enum2 == DirectionToken.BulletBlack)
                                BorderStyle(global::ListMarker.BulletSquare);
                            else if (enum2 == DirectionToken.BulletCircle)
                                BorderStyle(global::ListMarker.Bullet);
                            else if (enum2 == DirectionToken.BulletWing)
                                BorderStyle(global::ListMarker.BulletCircle);
                        }
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352022276)))
                            BorderStyle(ValueExtensions.ToDouble<Underline>(property.anFgZ()));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016494)))
                        {
                            // Uses ordinal == here rather than StringUtil.Z. A match sets
                            // keepWithNext; any other text is read as a number into outlineLevel.
                            if (property.anFgu() == EmbeddedStrings.GetString(-1352009300))
                                KeepWithNext(true);
                            else
                                OutlineLevel(ValueReader2.Z(property));
                        }
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016465)))
                            PageBreakBefore(ValueReader2.Z(property));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016512)))
                        {
                            // Same test and embedded string as above: a match sets hidden, and
                            // anything else is read into pageBreakAfter.
                            if (property.anFgu() == EmbeddedStrings.GetString(-1352009300))
                                Hidden(true);
                            else
                                PageBreakAfter(ValueReader2.Z(property));
                        }
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016538)))
                            Tracking(ValueReader2.Z(property));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352012893)))
                            Kerning(ValueReader2.Z(property, out rightUnit));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352012845)))
                            Scaling(ValueReader2.Z(property, out bottomUnit));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016729)))
                            BorderWidth(ValueReader2.Z(property));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016642)))
                            BorderSpace(ValueReader2.Z(property));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016686)))
                            CellMargin(ValueReader2.Z(property));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016710)))
                            CellPadding(ValueReader2.Z(property));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352023579)))
                            BorderStyle(ValueExtensions.ToDouble<BorderEdge>(property.anFgZ()));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352023598)))
                            BottomBorder(ValueExtensions.ToDouble<BorderEdge>(property.anFgZ()));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352023555)))
                            LeftBorder(ValueExtensions.ToDouble<BorderEdge>(property.anFgZ()));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352023492)))
                        {
                            JustifyToken rS = ValueExtensions.ToDouble<JustifyToken>(property.anFgZ());
                            // A JustifyToken outside these four cases leaves textAlignment
                            // unchanged.
                            if (rS == JustifyToken.Center)
                                BorderStyle(HorizontalAlign.Center);
                            else if (rS == JustifyToken.Left)
                                BorderStyle(HorizontalAlign.Left);
                            else if (rS == JustifyToken.Right)
                                BorderStyle(HorizontalAlign.Right);
                            else if (rS == JustifyToken.Justify)
                                BorderStyle(HorizontalAlign.Justify);
                        }
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352023403)))
                        {
                            // clearMode is left unchanged when the raw text matches the embedded
                            // string; fillPattern below uses the same test.
                            if (!StringUtil.Z(property.anFgu(), EmbeddedStrings.GetString(-1352009287)))
                                BorderStyle(ValueExtensions.ToDouble<ClearMode>(property.anFgZ()));
                        }
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352023442)))
                        {
                            if (!StringUtil.Z(property.anFgu(), EmbeddedStrings.GetString(-1352009287)))
                                BorderStyle(ValueExtensions.ToDouble<FillPattern>(property.anFgZ()));
                        }
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352015999)))
                        {
                            // Writes fillColor through ColumnWidth(Color?) unless the raw text
                            // matches a different embedded string.
                            if (!StringUtil.Z(property.anFgu(), EmbeddedStrings.GetString(-1352009325)))
                                ColumnWidth(ValueReader2.lze(property));
                        }
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352023344)))
                            BorderStyle(ValueExtensions.ToDouble<OverflowMode>(property.anFgZ()));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352015881)))
                            Rotation(ValueReader2.Z(property));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016365)))
                        {
                            // Only an ArrayDefinition is read. Each RotationOperation item
                            // overwrites opacity, so the last one wins, and its Angle() must be an
                            // Angle or the cast throws.
                            if (property.anFgZ() is ArrayDefinition)
                            {
                                foreach (INode item in (property.anFgZ() as ArrayDefinition).Z())
                                {
                                    if (item is RotationOperation)
                                        Opacity(((Angle)((RotationOperation)item).Angle()).Z());
                                }
                            }
                        }
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352016342)))
                            BorderStyle(ValueExtensions.ToDouble<BaselineToken>(property.anFgZ()));
                        else if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352013169)))
                            Weight(ValueReader2.Z(property, out offsetUnit));
                        else
                        {
                            // Two plain ifs: lineRule and language are tested independently, and a
                            // property matching neither is ignored.
                            if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352020551)))
                                BorderStyle(ValueExtensions.ToDouble<FilterToken>(property.anFgZ()));
                            if (StringUtil.Z(property.anFgZ(), EmbeddedStrings.GetString(-1352020487)))
                                Language(property.anFgu());
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Starts a new EntryCollection from element.y?.DSFgZ(), which is null when y is null, and
    /// merges the element's own CollectOwnedBoxes result into it. It then updates the collection
    /// with the boxes of each node TreeExtensions.C yields, in that order. Box lists per node are
    /// cached in stylesByElement for this thread, so a node reached from many elements is queried
    /// once; as with stylesByKey, Value must hold a dictionary first.
    /// </summary>
    private static ElementKind2 CollectProperties(IMeasurable element)
    {
        EntryCollection collection = new EntryCollection(element.y?.DSFgZ());
        // OfType is deferred, so C is enumerated in the foreach, after MergeEntries has run.
        IEnumerable<IMeasurable> enumerable = TreeExtensions.C((CompletionOption)element).OfType<IMeasurable>();
        collection.MergeEntries(NodeQueryExtensions.CollectOwnedBoxes(CurrentContext(), element, null));
        foreach (IMeasurable key in enumerable)
        {
            if (stylesByElement.Value.ContainsKey(key))
            {
                collection.UpdateEntries(stylesByElement.Value[key]);
            }
            else
            {
                stylesByElement.Value.Add(key, NodeQueryExtensions.CollectOwnedBoxes(CurrentContext(), key, null));
                collection.UpdateEntries(stylesByElement.Value[key]);
            }
        }
        return collection;
    }
    /// <summary>
    /// Returns the cached collection whose key is the longest proper substring of key, or null if
    /// there is none. Example: with cached keys "c" and "bc", the key "abc" picks "bc". An empty
    /// cached key never wins, since its length 0 is not above the starting length 0. Ties keep
    /// whichever key the dictionary enumerates first.
    /// </summary>
    private ElementKind2 FindInheritedProperties(string key)
    {
        string text = string.Empty;
        foreach (KeyValuePair<string, ElementKind2> keyValuePair in stylesByKey.Value)
        {
            if (key.Contains(keyValuePair.Key) && key != keyValuePair.Key && keyValuePair.Key.Length > text.Length)
                text = keyValuePair.Key;
        }
        return text == string.Empty ? null : stylesByKey.Value[text];
    }
    /// <summary>
    /// Returns null unless anFgu() starts with the embedded prefix, checked with the
    /// culture-sensitive StartsWith(string). Otherwise it drops the first five and last two
    /// characters; a 12-character value yields characters 5 through 9. Substring throws for a value
    /// shorter than 7.
    /// </summary>
    private static string ExtractReference(ScopedNode2 property)
    {
        if (property.anFgu().StartsWith(EmbeddedStrings.GetString(-1352009886)))
            return property.anFgu().Substring(5, property.anFgu().Length - 7);
        return null;
    }
    public StyleProperties()
    {
    }
    private IMeasurable element;
    /// <summary>
    /// Number of merged properties processed so far in the current ApplyElement call.
    /// </summary>
    private int itemIndex;
    /// <summary>
    /// Count of the element's own entries, set once per ApplyElement.
    /// </summary>
    private int ordinal;
    private double? spacingBefore;
    private Color? spacingBeforeUnit;
    private ElementKind3? spacingBeforeRule;
    private double? spacingAfter;
    private Color? spacingAfterUnit;
    private ElementKind3? spacingAfterRule;
    private double? lineSpacing;
    private Color? lineSpacingUnit;
    private ElementKind3? lineSpacingRule;
    private double? firstLineIndent;
    private Color? firstLineIndentUnit;
    private ElementKind3? firstLineIndentRule;
    private Color? leftIndentUnit;
    private string styleName;
    private string styleBasedOn;
    private double? rightIndent;
    private Color? rightIndentUnit;
    private BlendToken? justification;
    private string fontFamily;
    private string fontName;
    private double? fontSize;
    private BorderStyle? borderStyle;
    private TextToken2? verticalAlignment;
    /// <summary>
    /// Per-thread cache from an ancestor-path key to its merged collection. It is built without a
    /// factory, so each thread's Value is null until assigned, and entries stay for as long as that
    /// dictionary lives.
    /// </summary>
    internal static ThreadLocal<Dictionary<string, ElementKind2>> stylesByKey = new ThreadLocal<Dictionary<string, ElementKind2>>();
    /// <summary>
    /// Per-thread cache from a node to its CollectOwnedBoxes result, keyed by the node object under
    /// IMeasurable's equality.
    /// </summary>
    internal static ThreadLocal<Dictionary<IMeasurable, ElementKind2>> stylesByElement = new ThreadLocal<Dictionary<IMeasurable, ElementKind2>>();
    private double? columnWidth;
    /// <summary>
    /// The LengthUnit fields are public fields because ApplyElement passes them as out arguments,
    /// which a method-style accessor cannot receive.
    /// </summary>
    public LengthUnit columnWidthUnit;
    private string colorHex;
    private double? tabPosition;
    public LengthUnit tabUnit;
    private double? hangingIndent;
    public LengthUnit hangingUnit;
    private ListMarker? listMarker;
    private Underline? underline;
    private double? outlineLevel;
    private bool keepWithNext;
    private double? pageBreakBefore;
    private double? pageBreakAfter;
    private bool hidden;
    private double? tracking;
    private double? kerning;
    public LengthUnit rightUnit;
    private double? scaling;
    public LengthUnit bottomUnit;
    private BorderEdge? topBorder;
    private BorderEdge? bottomBorder;
    private BorderEdge? leftBorder;
    private double? borderWidth;
    private double? borderSpace;
    private double? cellMargin;
    private double? cellPadding;
    private FillPattern? fillPattern;
    private ClearMode? clearMode;
    private OverflowMode? overflowMode;
    private double? opacity;
    private Color? fillColor;
    private double? rotation;
    private HorizontalAlign? textAlignment;
    private BaselineToken? direction;
    private double? weight;
    public LengthUnit offsetUnit;
    private FilterToken? lineRule;
    private string language;
    private int? columns;
    private double? spacing;
    private int? span;
    public LengthUnit spanUnit;
    private double? height;
    public LengthUnit heightUnit;
    private double? width;
    private double? baseline;
    private HorizontalAlign? cellAlignment;
    private BreakKind2? breakKind;
    private Color? shadeColor;
    private Color? shadowColor;
    /// <summary>
    /// Static across all threads; read on every CollectProperties call.
    /// </summary>
    private static IRuleCollection currentContext;
}
