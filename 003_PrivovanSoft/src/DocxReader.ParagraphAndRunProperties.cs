/*
 * Turns the child elements of a WordprocessingML paragraph-properties or run-properties element
 * into the document model's ParagraphFormat, CharacterFormat, ListFormat, frame, section and
 * Revision objects. ReadParagraphProperties walks the children once and dispatches on local name.
 * It hands one child to ReadCharacterProperties, whose revision becomes the paragraph's own
 * revision output. Style references resolve through the reader's styles map. Numbering references
 * go through the listFormats cache keyed by numbering id, and any list style used is registered in
 * the document's style collection. Lengths arrive as twentieths or halves of a point and are
 * stored in points, and unrecognised elements fall through the switch untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;

internal sealed partial class DocxReader : DocumentLoaderBase
{
    /// <summary>
    /// Fills format and frameFormat in place and returns the parts that need their own objects
    /// through the out parameters. Each child element is handled independently, so when an element
    /// repeats, the later one overwrites the earlier result. sectionTemplate, when given, seeds the
    /// section instead of an empty one.
    /// </summary>
    private void ReadParagraphProperties(System.Xml.Linq.XElement properties, ParagraphFormat format, out CharacterFormat characterFormat, out ListFormat listFormat, out AltNodeResult section, out Revision revision, TextFrameFormat frameFormat, AltNodeResult sectionTemplate)
    {

        // Every out value starts as null, so callers can tell an absent element from a present one
        // by a null check alone.
        characterFormat = null;
        listFormat = null;
        section = null;
        revision = null;
        foreach (System.Xml.Linq.XElement element in properties.Elements())
        {
            switch (element.Name.LocalName)
            {
                // The section is built before ReadSectionProperties runs so that attributes
                // missing from this element keep the template's values when a template exists.
                case "sectPr":
                    // Cloning keeps the caller's template untouched, so the same template can seed
                    // the section of every paragraph that carries one.
                    if (sectionTemplate != null)
                        section = sectionTemplate.Clone();
                    else
                        section = new AltNodeResult(this.document);
                    this.ReadSectionProperties(element, section);
                    continue;
                // A fresh CharacterFormat is created per occurrence, and any revision found inside
                // it becomes this method's revision output, the only place this method sets that
                // value.
                case string name when name == StringTable.Get(-1806858719):
                    characterFormat = new CharacterFormat();
                    this.ReadCharacterProperties(element, characterFormat, out revision);
                    continue;
                // This element's attributes are copied onto the caller's frame format. Each
                // missing attribute falls back to a fixed default: no drop cap, one line, auto
                // height rule, margin anchors and zero size and distances.
                case string name when name == StringTable.Get(-1806847884):
                    {
                        // Callers that have no frame to fill pass null, and the element is then
                        // skipped entirely.
                        if (frameFormat == null)
                            continue;
                        frameFormat.DropCapPosition = ValueConverter.ReadAttribute<DropCapPosition?>(element, WordNamespaces.Main, StringTable.Get(-1806847194)) ?? DropCapPosition.None;
                        frameFormat.LinesToDrop = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806847208)) ?? 1;
                        frameFormat.HeightRule = ValueConverter.ReadAttribute<HeightRule?>(element, WordNamespaces.Main, StringTable.Get(-1806856300)) ?? HeightRule.Auto;
                        // The anchor is read as one enum and cast to the position's anchor enum,
                        // so both enums must keep matching underlying values for this cast to stay
                        // correct.
                        VerticalPositionAnchor verticalAnchor = (VerticalPositionAnchor)(ValueConverter.ReadAttribute<VerticalAnchorType?>(element, WordNamespaces.Main, StringTable.Get(-1806847220)) ?? VerticalAnchorType.Margin);
                        HorizontalPositionAnchor horizontalAnchor = (HorizontalPositionAnchor)(ValueConverter.ReadAttribute<HorizontalAnchorType?>(element, WordNamespaces.Main, StringTable.Get(-1806847106)) ?? HorizontalAnchorType.Margin);
                        VerticalPosition verticalPosition;
                        // A named position type takes priority over a numeric offset. Only when
                        // the type attribute is absent is the offset read and converted from
                        // twentieths of a point, so 1440 becomes 72 points.
                        VerticalPositionType? verticalType = ValueConverter.ReadAttribute<VerticalPositionType?>(element, WordNamespaces.Main, StringTable.Get(-1806847120));
                        if (verticalType.HasValue)
                            verticalPosition = new VerticalPosition(verticalType.Value, verticalAnchor);
                        else
                            verticalPosition = new VerticalPosition(ValueConverter.ReadAttribute<int>(element, WordNamespaces.Main, StringTable.Get(-1806856137)) / 20.0, LengthUnit.Point, verticalAnchor);
                        HorizontalPosition horizontalPosition;
                        HorizontalPositionType? horizontalType = ValueConverter.ReadAttribute<HorizontalPositionType?>(element, WordNamespaces.Main, StringTable.Get(-1806847133));
                        if (horizontalType.HasValue)
                            horizontalPosition = new HorizontalPosition(horizontalType.Value, horizontalAnchor);
                        else
                            horizontalPosition = new HorizontalPosition(ValueConverter.ReadAttribute<int>(element, WordNamespaces.Main, StringTable.Get(-1806815685)) / 20.0, LengthUnit.Point, horizontalAnchor);
                        // Height, width and both text distances default to 0 when missing and are
                        // converted the same way, so a width of 2880 gives a 144-point frame.
                        double height = (ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806855244)) ?? 0) / 20.0;
                        double width = (ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806853657)) ?? 0) / 20.0;
                        double horizontalDistance = (ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806847146)) ?? 0) / 20.0;
                        double verticalDistance = (ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806847159)) ?? 0) / 20.0;
                        // The frame properties are assigned only after every attribute has been
                        // read, so the frame is updated in one block at the end of this case.
                        frameFormat.HorizontalPosition = horizontalPosition;
                        frameFormat.VerticalPosition = verticalPosition;
                        frameFormat.Size = new PrivovanSoft.Document.Drawing.Size(width, height);
                        frameFormat.DistanceFromText = new Padding(horizontalDistance, verticalDistance, LengthUnit.Point);
                        continue;
                    }
                // This element links the paragraph to a list by numbering id and optional level.
                // The outcome depends on the format's owner and on what the listFormats cache
                // already holds for that id.
                case string name when name == StringTable.Get(-1806847912):
                    {
                        // Formats owned by a list level or a table style ignore list membership
                        // here and keep whatever they had.
                        if (format.GetOwner() is ListLevelFormat || format.GetOwner() is PrivovanSoft.Document.Tables.TableStyleFormat)
                            continue;
                        // Without a numbering-id child, or with an empty id, no list format is
                        // produced and listFormat stays null.
                        System.Xml.Linq.XElement numIdElement = XmlHelper.GetElement(element, System.Xml.Linq.XName.Get(StringTable.Get(-1806847300), WordNamespaces.Main.NamespaceName));
                        if (numIdElement == null)
                            continue;
                        string numId = ValueConverter.ReadValueAttribute<string>(numIdElement, WordNamespaces.Main);
                        if (string.IsNullOrEmpty(numId))
                            continue;
                        // level stays null unless the level child holds a value from 0 to 8. A
                        // value of 9 or -1 is treated as if no level were given.
                        int? level = null;
                        System.Xml.Linq.XElement levelElement = XmlHelper.GetElement(element, System.Xml.Linq.XName.Get(StringTable.Get(-1806847312), WordNamespaces.Main.NamespaceName));
                        if (levelElement != null)
                        {
                            int levelNumber = ValueConverter.ReadValueAttribute<int>(levelElement, WordNamespaces.Main);
                            if (levelNumber >= 0 && levelNumber <= 8)
                                level = levelNumber;
                        }
                        // TryGetValue below also writes listFormat, setting it to null on a miss,
                        // and the rest of the condition depends on that.
                        listFormat = null;
                        // The condition takes this branch in three cases: the owner is a paragraph
                        // style, the cached format for this id is marked removed, or the id is
                        // missing from the cache and equals this particular table entry. In each
                        // case a format with no list style is returned.
                        if (format.GetOwner() is ParagraphStyle || (this.listFormats.TryGetValue(numId, out listFormat) && listFormat.IsRemoved() || listFormat == null && numId == StringTable.Get(-1806748965)))
                        {
                            listFormat = new ListFormat();
                            // On a brand-new ListFormat the fallback re-assigns its own default
                            // level, so only an explicit level changes anything.
                            listFormat.ListLevelNumber = level ?? listFormat.ListLevelNumber;
                            listFormat.Style = null;
                            continue;
                        }
                        // An id never seen before gets the default list style and is cached, so
                        // later paragraphs with the same id reuse that style.
                        if (listFormat == null)
                        {
                            ListStyle listStyle = this.GetDefaultListStyle();
                            listFormat = new ListFormat { Style = listStyle };
                            this.listFormats[numId] = listFormat;
                            if (level.HasValue)
                            {
                                listFormat.ListLevelNumber = level.Value;
                                // StartAt is copied from the matching level of the list style, or
                                // from level 0 when no level was given. With level 2, for example,
                                // it comes from ListLevelFormats[2].
                                listFormat.ListLevelFormat.StartAt = listStyle.ListLevelFormats[level.Value].StartAt;
                            }
                            else
                            {
                                listFormat.ListLevelFormat.StartAt = listStyle.ListLevelFormats[0].StartAt;
                            }
                        }
                        else if (listFormat.GetOwner() != null)
                        {
                            // A cached format that already has an owner is not handed out again.
                            // The paragraph gets a new ListFormat that shares only the list style.
                            listFormat = new ListFormat { Style = listFormat.Style };
                        }
                        // The list style is detached from any parent and added to the document's
                        // styles if the document does not hold it yet, so every style the
                        // paragraph references is registered.
                        if (!this.document.Styles.Contains(listFormat.Style))
                        {
                            listFormat.Style.SetParent(null);
                            this.document.Styles.AddInternal(listFormat.Style, true);
                        }
                        // The level is applied last, after the cache and style steps, and is
                        // skipped when no valid level was read.
                        if (!level.HasValue)
                            continue;
                        listFormat.ListLevelNumber = level.Value;
                        continue;
                    }
                case string name when name == StringTable.Get(-1806844192):
                    format.Alignment = ValueConverter.ReadValueAttribute<HorizontalAlignment>(element, WordNamespaces.Main);
                    continue;
                // Shading is resolved to a single colour by ReadShadedColor and stored as the
                // paragraph background.
                case "shd":
                    format.BackgroundColor = this.ReadShadedColor(element);
                    continue;
                // Border children are read into the existing Borders collection instead of a new
                // one, so sides not named here keep their current values.
                case string name when name == StringTable.Get(-1806847924):
                    this.ReadMultipleBorders(element, format.Borders);
                    continue;
                // For this and the other on/off elements below, a missing value attribute means
                // true. An empty element turns the setting on, and only an explicit false turns it
                // off.
                case string name when name == StringTable.Get(-1806847061):
                    format.KeepLinesTogether = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                case string name when name == StringTable.Get(-1806847077):
                    format.KeepWithNext = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                // Indentation attributes come in pairs, and the first of each pair wins when both
                // are present. The order is hanging over first line, left over start, and right
                // over end.
                case string name when name == StringTable.Get(-1806847874):
                    {
                        int? hanging = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806847323));
                        if (hanging.HasValue)
                        {
                            format.SpecialIndentation = -hanging.Value / 20.0;
                        }
                        else
                        {
                            int? firstLine = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806847337));
                            if (firstLine.HasValue)
                                format.SpecialIndentation = firstLine.Value / 20.0;
                        }

                        int? left = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806756622));
                        if (left.HasValue)
                        {
                            format.LeftIndentation = left.Value / 20.0;
                        }
                        else
                        {
                            int? start = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806761955));
                            if (start.HasValue)
                                format.LeftIndentation = start.Value / 20.0;
                        }

                        int? right = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806756633));
                        if (right.HasValue)
                        {
                            format.RightIndentation = right.Value / 20.0;
                            // Once the right value is set, the case ends here so the end attribute
                            // cannot override it.
                            continue;
                        }

                        int? end = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806761967));
                        if (!end.HasValue)
                            continue;

                        format.RightIndentation = end.Value / 20.0;
                        continue;
                    }
                // Spacing before and after and the two autospacing flags are applied only when
                // present. Line spacing is applied only when the line attribute exists.
                case "spacing":
                    {
                        int? before = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806752382));
                        if (before.HasValue)
                            format.SpaceBefore = before.Value / 20.0;
                        bool? beforeAutospacing = ValueConverter.ReadAttribute<bool?>(element, WordNamespaces.Main, StringTable.Get(-1806847353));
                        if (beforeAutospacing.HasValue)
                            format.BeforeAutospacing = beforeAutospacing.Value;
                        int? after = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806752267));
                        if (after.HasValue)
                            format.SpaceAfter = after.Value / 20.0;
                        bool? afterAutospacing = ValueConverter.ReadAttribute<bool?>(element, WordNamespaces.Main, StringTable.Get(-1806847249));
                        if (afterAutospacing.HasValue)
                            format.AfterAutospacing = afterAutospacing.Value;
                        // The rule is read before the line check but used only after it, so a rule
                        // without a line value changes nothing.
                        LineSpacingRule? rule = ValueConverter.ReadAttribute<LineSpacingRule?>(element, WordNamespaces.Main, StringTable.Get(-1806847272));
                        int? line = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.Main, StringTable.Get(-1806756194));
                        if (!line.HasValue)
                            continue;
                        // A missing rule is treated as Multiple. The same line number then means
                        // two different units depending on the rule.
                        LineSpacingRule lineSpacingRule = rule ?? LineSpacingRule.Multiple;
                        format.LineSpacingRule = lineSpacingRule;
                        if (lineSpacingRule == LineSpacingRule.Multiple)
                        {
                            // For Multiple the value is in 240ths of a line, so 360 gives 1.5 and
                            // 240 gives single spacing.
                            format.LineSpacing = line.Value / 240.0;
                            continue;
                        }
                        // Any other rule uses twentieths of a point, so 480 gives 24 points.
                        format.LineSpacing = line.Value / 20.0;
                        continue;
                    }
                case string name when name == StringTable.Get(-1806847092):
                    format.MirrorIndents = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                case string name when name == StringTable.Get(-1806846984):
                    format.NoSpaceBetweenParagraphsOfSameStyle = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                // The outline value 9 marks no outline level. A missing value defaults to 9, so
                // both leave OutlineLevel unchanged.
                case string name when name == StringTable.Get(-1806847008):
                    {
                        int outlineLevel = ValueConverter.ReadValueAttribute<int?>(element, WordNamespaces.Main) ?? 9;
                        if (outlineLevel == 9)
                            continue;
                        // The stored enum is shifted by one from the file's value, so a file level
                        // of 0 is stored as (OutlineLevel)1.
                        format.OutlineLevel = (OutlineLevel)(outlineLevel + 1);
                        continue;
                    }
                case string name when name == StringTable.Get(-1806847025):
                    format.PageBreakBefore = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                case "bidi":
                    format.RightToLeft = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                // The paragraph style is set only when the id exists in the reader's styles map
                // and that style is of paragraph type. Unknown ids and ids of other style types
                // are ignored.
                case string name when name == StringTable.Get(-1806847989):
                    {
                        string styleId = ValueConverter.ReadValueAttribute<string>(element, WordNamespaces.Main);
                        if (string.IsNullOrEmpty(styleId) || !this.styles.ContainsKey(styleId))
                            continue;
                        Style style = this.styles[styleId];
                        if (style.StyleType != StyleType.Paragraph)
                            continue;
                        format.Style = style as ParagraphStyle;
                        continue;
                    }
                // Tab stops are merged into the existing Tabs collection by ReadTabStops.
                case string name when name == StringTable.Get(-1806847050):
                    this.ReadTabStops(element, format.Tabs);
                    continue;
                case string name when name == StringTable.Get(-1806847175):
                    format.WidowControl = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
            }
        }
    }
    /// <summary>
    /// Applies each child element of a run-properties element to format in place. revision is set
    /// by the last insertion, deletion or move element in the children, and stays null if there is
    /// none.
    /// </summary>
    private void ReadCharacterProperties(System.Xml.Linq.XElement properties, CharacterFormat format, out Revision revision)
    {
        // themeColor records whether a Word2010 colour element produced a font colour. Once it
        // has, the plain colour element is ignored, so the Word2010 colour wins whichever order
        // the two appear in.
        Color themeColor = Color.Empty;
        revision = null;
        foreach (System.Xml.Linq.XElement element in properties.Elements())
        {
            switch (element.Name.LocalName)
            {
                case "shd":
                    format.BackgroundColor = this.ReadShadedColor(element);
                    continue;
                case "b":
                    // As with the paragraph flags, a missing value attribute means true, so an
                    // empty bold element turns bold on.
                    format.Bold = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                case "bdr":
                    format.Border = this.ReadSingleBorder(element);
                    continue;
                case "caps":
                    format.AllCaps = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                case "color":
                    // The plain colour is skipped only if the Word2010 colour was already read. If
                    // that element comes later, it overwrites this result instead.
                    if (!themeColor.IsEmpty)
                    {
                        continue;
                    }

                    // A fill colour from ReadFillColor is preferred. Otherwise the value attribute
                    // is used, and when neither exists the font colour is set to Color.Empty, not
                    // left unchanged.
                    format.FontColor = this.ReadFillColor(element) ?? ValueConverter.ReadValueAttribute<Color?>(element, WordNamespaces.Main) ?? Color.Empty;
                    continue;
                case "dstrike":
                    format.DoubleStrikethrough = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                // Four font slots are read the same way. A theme-style attribute resolved through
                // ResolveFontName takes priority over the explicit font-name attribute, and a slot
                // with neither is set to whatever ReadAttribute returns for the missing name.
                case "rFonts":
                    {
                        StoryType? nameSpaceI = ValueConverter.ReadAttribute<StoryType?>(element, WordNamespaces.Main, StringTable.Get(-1806847423));
                        if (nameSpaceI.HasValue)
                            format.FontASCII = this.ResolveFontName(nameSpaceI.GetValueOrDefault());
                        else
                            format.FontASCII = ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, StringTable.Get(-1806818441));
                        StoryType? nullable1 = ValueConverter.ReadAttribute<StoryType?>(element, WordNamespaces.Main, StringTable.Get(-1806846544));
                        if (nullable1.HasValue)
                            format.FontHighANSI = this.ResolveFontName(nullable1.GetValueOrDefault());
                        else
                            format.FontHighANSI = ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, StringTable.Get(-1806846561));
                        StoryType? nullable2 = ValueConverter.ReadAttribute<StoryType?>(element, WordNamespaces.Main, StringTable.Get(-1806846573));
                        if (nullable2.HasValue)
                            format.FontComplexScript = this.ResolveFontName(nullable2.GetValueOrDefault());
                        else
                            format.FontComplexScript = ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, StringTable.Get(-1806755591));
                        StoryType? nullable3 = ValueConverter.ReadAttribute<StoryType?>(element, WordNamespaces.Main, StringTable.Get(-1806846587));
                        if (nullable3.HasValue)
                            format.FontEastAsian = this.ResolveFontName(nullable3.GetValueOrDefault());
                        else
                            format.FontEastAsian = ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, StringTable.Get(-1806856907));
                        // The hint attribute is optional. SetHint is called only when it parses.
                        IndentKind? brc = ValueConverter.ReadAttribute<IndentKind?>(element, WordNamespaces.Main, "hint");
                        if (!brc.HasValue)
                            continue;
                        format.SetHint(brc.Value);
                        continue;
                    }
                case string name when name == StringTable.Get(-1806847463):
                    format.Hidden = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                case "highlight":
                    // The highlight enum is cast straight to Color, so the two types must stay
                    // convertible for this line to hold.
                    format.HighlightColor = (Color)ValueConverter.ReadValueAttribute<HighlightColor>(element, WordNamespaces.Main);
                    continue;
                case "i":
                    format.Italic = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                case "kern":
                    // Kerning, position and size values are in half points and halved here, so a
                    // value of 24 becomes 12 points.
                    format.Kerning = (double)ValueConverter.ReadValueAttribute<int>(element, WordNamespaces.Main) / 2.0;
                    continue;
                // Three language settings come from one element: the value attribute for the main
                // language and separate attributes for East Asian and bidirectional text.
                case "lang":
                    format.SetLanguage(ValueConverter.ReadValueAttribute<string>(element, WordNamespaces.Main));
                    format.SetEastAsianLanguage(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "eastAsia"));
                    format.SetBidiLanguage(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "bidi"));
                    continue;
                case "outline":
                    format.Outline = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                // This element sets the font colour from a Word2010 fill child and records it in
                // themeColor so a plain colour element can no longer replace it.
                case string name when name == StringTable.Get(-1806847393):
                    {
                        System.Xml.Linq.XElement xelement = XmlHelper.GetElement(element, System.Xml.Linq.XName.Get(StringTable.Get(-1806845791), WordNamespaces.Word2010.NamespaceName));
                        if (xelement == null)
                            continue;
                        // Only the first child of the fill element is parsed. An empty result
                        // leaves both themeColor and the font colour unchanged.
                        themeColor = this.ParseColor(xelement.Elements().FirstOrDefault(), WordNamespaces.Word2010, true);
                        if (themeColor.IsEmpty)
                            continue;
                        format.FontColor = themeColor;
                        continue;
                    }
                case "position":
                    format.Position = (double)ValueConverter.ReadValueAttribute<int>(element, WordNamespaces.Main) / 2.0;
                    continue;
                case "rtl":
                    format.RightToLeft = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                case "w":
                    // A missing value defaults to 100 percent. Values outside 1 to 600, such as 0
                    // or 700, are dropped and the previous scaling stays.
                    int scaling = (int)(ValueConverter.ReadValueAttribute<Percentage?>(element, WordNamespaces.Main) ?? (Percentage)100);
                    if (scaling < 1 || scaling > 600)
                    {
                        continue;
                    }
                    format.Scaling = scaling;
                    continue;
                case "sz":
                    format.Size = (double)ValueConverter.ReadValueAttribute<int>(element, WordNamespaces.Main) / 2.0;
                    continue;
                case "smallCaps":
                    format.SmallCaps = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                case "spacing":
                    // Character spacing uses twentieths of a point, so 40 gives 2 points.
                    format.Spacing = (double)ValueConverter.ReadValueAttribute<int>(element, WordNamespaces.Main) / 20.0;
                    continue;
                case "strike":
                    format.Strikethrough = ValueConverter.ReadValueAttribute<bool?>(element, WordNamespaces.Main) ?? true;
                    continue;
                // The character style is applied only when the id is in the styles map and that
                // style has the character type. Other ids are ignored.
                case "rStyle":
                    {
                        string s2 = ValueConverter.ReadValueAttribute<string>(element, WordNamespaces.Main);
                        if (string.IsNullOrEmpty(s2) || !this.styles.ContainsKey(s2))
                            continue;
                        Style style = this.styles[s2];
                        if (style.StyleType != StyleType.Character)
                            continue;
                        format.Style = style is CharacterStyle ? style as CharacterStyle : (CharacterStyle)null;
                        continue;
                    }
                case "vertAlign":
                    // The value attribute is read here as an enum and later as a raw string, and
                    // the string comparison decides the baseline case.
                    UnderlineStyle? nullable6 = ValueConverter.ReadValueAttribute<UnderlineStyle?>(element, WordNamespaces.Main);
                    if (!nullable6.HasValue)
                        continue;
                    // Baseline clears both flags. Any other value than Subscript sets Superscript,
                    // and the other flag is not cleared. This means a run can end up with both
                    // flags set if it inherited one earlier.
                    if (nullable6.GetValueOrDefault() == UnderlineStyle.Subscript)
                    {
                        format.Subscript = true;
                        continue;
                    }
                    if (ValueConverter.ReadValueAttribute<string>(element, WordNamespaces.Main) == "baseline")
                    {
                        format.Subscript = false;
                        format.Superscript = false;
                        continue;
                    }
                    format.Superscript = true;
                    continue;
                case "u":
                    // Underline type and underline colour are independent. Either one may be set
                    // without the other, and an element with neither changes nothing.
                    UnderlineType? nullable7 = ValueConverter.ReadValueAttribute<UnderlineType?>(element, WordNamespaces.Main);
                    if (nullable7.HasValue)
                        format.UnderlineStyle = nullable7.Value;
                    // The colour comes from the fill-colour reader first and from the colour
                    // attribute second. UnderlineColor is left alone when neither is present.
                    Color? nullable8 = this.ReadFillColor(element) ?? ValueConverter.ReadAttribute<Color?>(element, WordNamespaces.Main, "color");
                    if (!nullable8.HasValue)
                        continue;
                    format.UnderlineColor = nullable8.Value;
                    continue;
                // Each of the four revision elements builds a Revision with its own type, date and
                // author, plus a RevisionGroup of the same type and author. Only the last one read
                // survives in the out value.
                case "ins":
                    DateTime result1;
                    // The date is parsed with invariant culture and adjusted to UTC. If it is
                    // missing or cannot be parsed, TryParse leaves DateTime.MinValue, which is
                    // then stored as the revision date.
                    DateTime.TryParse(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "date"), (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out result1);
                    Revision revision1 = new Revision();
                    revision1.SetRevisionType(RevisionType.Insertion);
                    revision1.SetDate(result1);
                    // A missing author becomes an empty string, so revision.Author is never null
                    // when copied to the group.
                    revision1.SetAuthor(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "author") ?? string.Empty);
                    revision = revision1;
                    RevisionGroup group1 = new RevisionGroup();
                    group1.SetRevisionType(RevisionType.Insertion);
                    group1.SetAuthor(revision.Author);
                    revision.SetGroup(group1);
                    continue;
                // Same construction as the insertion case, with the deletion type on both the
                // revision and its group.
                case "del":
                    DateTime result2;
                    DateTime.TryParse(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "date"), (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out result2);
                    Revision revision2 = new Revision();
                    revision2.SetRevisionType(RevisionType.Deletion);
                    revision2.SetDate(result2);
                    revision2.SetAuthor(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "author") ?? string.Empty);
                    revision = revision2;
                    RevisionGroup group2 = new RevisionGroup();
                    group2.SetRevisionType(RevisionType.Deletion);
                    group2.SetAuthor(revision.Author);
                    revision.SetGroup(group2);
                    continue;
                // Same construction with the moved-from type, for text marked as the source of a
                // move.
                case "moveFrom":
                    DateTime result3;
                    DateTime.TryParse(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "date"), (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out result3);
                    Revision revision3 = new Revision();
                    revision3.SetRevisionType(RevisionType.MovedFrom);
                    revision3.SetDate(result3);
                    revision3.SetAuthor(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "author") ?? string.Empty);
                    revision = revision3;
                    RevisionGroup group3 = new RevisionGroup();
                    group3.SetRevisionType(RevisionType.MovedFrom);
                    group3.SetAuthor(revision.Author);
                    revision.SetGroup(group3);
                    continue;
                // Same construction with the moved-to type. This is the last revision case, so
                // nothing further can replace its result within this element.
                case "moveTo":
                    DateTime result4;
                    DateTime.TryParse(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "date"), (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out result4);
                    Revision revision4 = new Revision();
                    revision4.SetRevisionType(RevisionType.MovedTo);
                    revision4.SetDate(result4);
                    revision4.SetAuthor(ValueConverter.ReadAttribute<string>(element, WordNamespaces.Main, "author") ?? string.Empty);
                    revision = revision4;
                    RevisionGroup group4 = new RevisionGroup();
                    group4.SetRevisionType(RevisionType.MovedTo);
                    group4.SetAuthor(revision.Author);
                    revision.SetGroup(group4);
                    continue;
            }
        }
    }
}
