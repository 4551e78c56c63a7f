/*
 * Reads the child elements of a paragraph-properties XML element into a ParagraphFormat,
 * dispatching on each child's local name. Values that belong elsewhere go to the out parameters
 * (character format, list format, section properties, revision) or to an optional text frame
 * format. Each out parameter is null unless its child element appears, and if a child repeats, the
 * last one wins. Twip values (twentieths of a point) are divided by 20 to give points. A nested
 * run-properties child is handed to the character-format overload of ReadIncludingElements, which
 * also supplies the revision.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXReader : IDocumentReader
	{
		/// <summary>
		/// parentSectionProperties seeds any section properties found here, so values not restated
		/// in this element are inherited. textFrameFormat is filled only if the caller passes one;
		/// otherwise frame data is ignored.
		/// </summary>
		private void ReadIncludingElements(XElement parent,
			ParagraphFormat @base,
			out CharacterFormat baseCharacterFormat,
            out ListFormat listFormat,
            out SectionProperties sectionProperties,
            out Revision mainRevision,
            TextFrameFormat textFrameFormat = null,
            SectionProperties parentSectionProperties = null)
		{
			baseCharacterFormat = null; // output.
            listFormat = null; // output.
            sectionProperties = null; // output.
            mainRevision = null; // output.

			// Inside the switch, both continue and break move on to the next child, so a skipped
			// case leaves earlier results untouched.
			foreach (XElement e in parent.Elements())
			{
                string eLocal = e.Name.LocalName;
                switch (eLocal)
                {
                    case "sectPr":
                    {
                        // The parent's properties are cloned, not shared, so reading this
                        // element's overrides does not change the parent.
                        if (parentSectionProperties != null)
                        {
                            sectionProperties = parentSectionProperties.Clone();
                        }
                        else
                        {
                            sectionProperties = new SectionProperties(naj);
                        }
                        // ReadSectionProperties overwrites only what the element specifies on top
                        // of the cloned or new defaults.
                        ReadSectionProperties(e, sectionProperties);
                        break;
                    }
                    case "rPr":
                    {
                        // A fresh CharacterFormat is made for each run-properties child, so a
                        // later one replaces an earlier one rather than merging with it.
                        baseCharacterFormat = new CharacterFormat();
                        ReadIncludingElements(e, baseCharacterFormat, out mainRevision);
                        break;
                    }
                    case "framePr":
                    {
                        if (textFrameFormat == null)
                        {
                            // With no target frame format there is nowhere to store frame data, so
                            // the element is skipped.
                            continue;
                        }
                        textFrameFormat.DropCapPosition = DocXProperty.GetAttr<DropCapPosition?>(e, xmlns.w, "dropCap") ?? DropCapPosition.None;
                        textFrameFormat.LinesToDrop = DocXProperty.GetAttr<int?>(e, xmlns.w, "lines") ?? 1;
                        textFrameFormat.HeightRule = DocXProperty.GetAttr<HeightRule?>(e, xmlns.w, "hRule") ?? HeightRule.Auto;
                        // The schema anchor enums are converted to the model enums by numeric
                        // cast, so both enums must keep matching underlying values.
                        VerticalPositionAnchor verticalPositionAnchor = (VerticalPositionAnchor)(DocXProperty.GetAttr<ST_VAnchor?>(e, xmlns.w, "vAnchor") ?? ST_VAnchor.Page);
                        HorizontalPositionAnchor horizontalPositionAnchor = (HorizontalPositionAnchor)(DocXProperty.GetAttr<ST_HAnchor?>(e, xmlns.w, "hAnchor") ?? ST_HAnchor.Page);
                        VerticalPosition vertPos;
                        // A named alignment (yAlign) takes precedence over the absolute y offset;
                        // the offset is read only when no alignment is given.
                        VerticalPositionType? attr = DocXProperty.GetAttr<VerticalPositionType?>(e, xmlns.w, "yAlign");
                        if (attr != null)
                        {
                            vertPos = new VerticalPosition(attr.GetValueOrDefault(), verticalPositionAnchor);
                        }
                        else
                        {
                            // Example: y="1440" twips becomes 72 points from the anchor.
                            double value = (double)DocXProperty.GetAttr<int>(e, xmlns.w, "y") / 20.0;
                            vertPos = new VerticalPosition(value, LengthUnit.Point, verticalPositionAnchor);
                        }
                        HorizontalPosition horzPos;
                        HorizontalPositionType? attr2 = DocXProperty.GetAttr<HorizontalPositionType?>(e, xmlns.w, "xAlign");
                        if (attr2 != null)
                        {
                            horzPos = new HorizontalPosition(attr2.GetValueOrDefault(), horizontalPositionAnchor);
                        }
                        else
                        {
                            double value = (double)DocXProperty.GetAttr<int>(e, xmlns.w, "x") / 20.0;
                            horzPos = new HorizontalPosition(value, LengthUnit.Point, horizontalPositionAnchor);
                        }
                        // Missing size or spacing attributes become 0 points instead of leaving
                        // the previous frame values.
                        double height = (double)(DocXProperty.GetAttr<int?>(e, xmlns.w, "h") ?? 0) / 20.0;
                        double width = (double)(DocXProperty.GetAttr<int?>(e, xmlns.w, "w") ?? 0) / 20.0;
                        double leftIndent = (double)(DocXProperty.GetAttr<int?>(e, xmlns.w, "hSpace") ?? 0) / 20.0;
                        double topIndent = (double)(DocXProperty.GetAttr<int?>(e, xmlns.w, "vSpace") ?? 0) / 20.0;
                        textFrameFormat.HorizontalPosition = horzPos;
                        textFrameFormat.VerticalPosition = vertPos;
                        textFrameFormat.Size = new PrivovanSoft.Document.Drawing.Size(width, height);
                        // hSpace is stored as the horizontal distance and vSpace as the vertical
                        // distance of the Padding.
                        textFrameFormat.DistanceFromText = new Padding(leftIndent, topIndent, LengthUnit.Point);
                        break;
                    }
                    case "numPr":
                    {
                        // List numbering is ignored when this format is being resolved for a list
                        // level or a table style.
                        if (@base.Resolving is ListLevelFormat || @base.Resolving is TableStyleFormat)
                        {
                            continue;
                        }
                        // Without a numId child, or with an empty id, listFormat keeps whatever an
                        // earlier numPr set, which is normally null.
                        XElement xelement = e.Element_withoutNS(XName.Get("numId", xmlns.w.NamespaceName));
                        if (xelement == null)
                        {
                            continue;
                        }
                        string valAttr = DocXProperty.GetValAttr<string>(xelement, xmlns.w);
                        if (string.IsNullOrEmpty(valAttr))
                        {
                            continue;
                        }
                        // A paragraph style never gets a list here. Neither does an unknown id or
                        // a disabled list format. All of these fall to the else branch, which sets
                        // an explicit "no list" format.
                        if (!(@base.Resolving is ParagraphStyle) &&
                            nav.TryGetValue(valAttr, out listFormat) &&
                            !listFormat.IsDisabled)
                        {
                            // A list format that is already being resolved is not reused. A new
                            // one sharing only its Style is made, so setting the level below does
                            // not change the shared entry in nav.
                            if (listFormat.Resolving != null)
                            {
                                listFormat = new ListFormat {Style = listFormat.Style};
                            }

                            // If the list's style is not yet registered in naj.Styles, its
                            // Resolving link is cleared before it is added.
                            if (!naj.Styles.Contains((Style)listFormat.Style))
                            {
                                listFormat.Style.Resolving = null;
                                naj.Styles.AddInternal(listFormat.Style, true);
                            }

                            XElement xelement2 = e.Element_withoutNS(XName.Get("ilvl", xmlns.w.NamespaceName));
                            if (xelement2 != null)
                            {
                                int valAttr2 = DocXProperty.GetValAttr<int>(xelement2, xmlns.w);
                                // Only levels 0 through 8 are accepted; an out-of-range ilvl
                                // leaves the list format's current level unchanged.
                                if (valAttr2 >= 0 && valAttr2 <= 8)
                                {
                                    listFormat.ListLevelNumber = valAttr2;
                                }
                            }
                        }
                        else
                        {
                            // An explicit level-0 format with no style marks the paragraph as
                            // having no list, unlike null, which means numbering was not
                            // specified.
                            listFormat = new ListFormat
                            {
                                ListLevelNumber = 0,
                                Style = null
                            };
                        }
                        break;
                    }
                    case "jc":
                        @base.Alignment = DocXProperty.GetValAttr<HorizontalAlignment>(e, xmlns.w);
                        break;
                    case "shd":
                        @base.BackgroundColor = this.ReadShadingElement(e);
                        break;
                    case "pBdr":
                        ReadParagraphBorder(e, @base.Borders);
                        break;
                    case "keepLines":
                        // For this and the other on/off properties below, an element with no val
                        // attribute means true.
                        @base.KeepLinesTogether = DocXProperty.GetValAttr<bool?>(e, xmlns.w) ?? true;
                        break;
                    case "keepNext":
                        @base.KeepWithNext = DocXProperty.GetValAttr<bool?>(e, xmlns.w) ?? true;
                        break;
                    case "ind":
                    {
                        // A hanging indent is stored as a negative special indentation and takes
                        // precedence over firstLine. Example: hanging="360" gives -18 points,
                        // while firstLine="360" gives +18.
                        int? hanging = DocXProperty.GetAttr<int?>(e, xmlns.w, "hanging");
                        if (hanging != null)
                            @base.SpecialIndentation = -hanging.GetValueOrDefault() / 20.0;
                        else
                        {
                            int? firstLine = DocXProperty.GetAttr<int?>(e, xmlns.w, "firstLine");
                            if (firstLine != null)
                                @base.SpecialIndentation = firstLine.GetValueOrDefault() / 20.0;
                        }

                        // The legacy left and right attributes are preferred. The logical start
                        // and end attributes are used only when those are absent.
                        int? indentationFromTextLeft = DocXProperty.GetAttr<int?>(e, xmlns.w, "left");
                        if (indentationFromTextLeft != null)
                            @base.LeftIndentation = indentationFromTextLeft.GetValueOrDefault() / 20.0;
                        else
                        {
                            int? indStart = DocXProperty.GetAttr<int?>(e, xmlns.w, "start");
                            if (indStart != null)
                                @base.LeftIndentation = indStart.GetValueOrDefault() / 20.0;
                        }

                        int? indentationFromTextRight = DocXProperty.GetAttr<int?>(e, xmlns.w, "right");
                        if (indentationFromTextRight != null)
                            @base.RightIndentation = indentationFromTextRight.GetValueOrDefault() / 20.0;
                        else
                        {
                            int? indEnd = DocXProperty.GetAttr<int?>(e, xmlns.w, "end");
                            if (indEnd != null)
                                @base.RightIndentation = indEnd.GetValueOrDefault() / 20.0;
                        }
                        break;
                    }
                    case "spacing":
                    {
                        // Each spacing attribute is applied only when present, so attributes that
                        // are absent keep the values already in @base.
                        int? spacing = DocXProperty.GetAttr<int?>(e, xmlns.w, "before");
                        if (spacing != null)
                            @base.SpaceBefore = spacing.GetValueOrDefault() / 20.0;
                        bool? beforeAutospacing = DocXProperty.GetAttr<bool?>(e, xmlns.w, "beforeAutospacing");
                        if (beforeAutospacing != null)
                            @base.BeforeAutospacing = beforeAutospacing.GetValueOrDefault();
                        int? spacing2 = DocXProperty.GetAttr<int?>(e, xmlns.w, "after");
                        if (spacing2 != null)
                            @base.SpaceAfter = spacing2.GetValueOrDefault() / 20.0;
                        bool? afterAutospacing = DocXProperty.GetAttr<bool?>(e, xmlns.w, "afterAutospacing");
                        if (afterAutospacing != null)
                            @base.AfterAutospacing = afterAutospacing.GetValueOrDefault() ;
                        LineSpacingRule? lineRule = DocXProperty.GetAttr<LineSpacingRule?>(e, xmlns.w, "lineRule");
                        int? line = DocXProperty.GetAttr<int?>(e, xmlns.w, "line");
                        // lineRule is considered only when a line value exists, and it defaults to
                        // Multiple. Example: line="276" under Multiple gives 276/240 = 1.15 lines,
                        // while under another rule line="240" gives 12 points.
                        if (line != null)
                        {
                            LineSpacingRule valueOrDefault3 = lineRule ?? LineSpacingRule.Multiple;
                            @base.LineSpacingRule = valueOrDefault3;
                            if (valueOrDefault3 == LineSpacingRule.Multiple)
                                @base.LineSpacing = line.GetValueOrDefault() / 240.0;
                            else
                                @base.LineSpacing = line.GetValueOrDefault() / 20.0;
                        }
                        break;
                    }
                    case "mirrorIndents":
                        @base.MirrorIndents = DocXProperty.GetValAttr<bool?>(e, xmlns.w) ?? true;
                        break;
                    case "contextualSpacing":
                        @base.NoSpaceBetweenParagraphsOfSameStyle = DocXProperty.GetValAttr<bool?>(e, xmlns.w) ?? true;
                        break;
                    case "outlineLvl":
                    {
                        int? valAttr3 = DocXProperty.GetValAttr<int?>(e, xmlns.w);
                        // A missing value counts as 9, and both are skipped, leaving the outline
                        // level unchanged. Any other value is shifted up by one, so outlineLvl 0
                        // maps to the OutlineLevel with underlying value 1.
                        int valueOrDefault2 = valAttr3 ?? 9;
                        if (valueOrDefault2 == 9)
                        {
                            continue;
                        }
                        @base.OutlineLevel = (OutlineLevel)(valueOrDefault2 + 1);
                        break;
                    }
                    case "pageBreakBefore":
                        @base.PageBreakBefore = DocXProperty.GetValAttr<bool?>(e, xmlns.w) ?? true;
                        break;
                    case "bidi":
                        @base.RightToLeft = DocXProperty.GetValAttr<bool?>(e, xmlns.w) ?? true;
                        break;
                    case "pStyle":
                    {
                        string valAttr4 = DocXProperty.GetValAttr<string>(e, xmlns.w);
                        // The style id must be a key in nat and the style must be a paragraph
                        // style. Otherwise the current Style is kept.
                        if (string.IsNullOrEmpty(valAttr4) || !nat.ContainsKey(valAttr4))
                        {
                            continue;
                        }
                        Style style = nat[valAttr4];
                        if (style.StyleType != StyleType.Paragraph)
                        {
                            continue;
                        }
                        @base.Style = style as ParagraphStyle;
                        break;
                    }
                    case "tabs":
                        // Tab stops are added into the existing @base.Tabs collection by
                        // ReadParagraphTabs rather than replacing it.
                        ReadParagraphTabs(e, @base.Tabs);
                        break;
                    case "widowControl":
                        @base.WidowControl = DocXProperty.GetValAttr<bool?>(e, xmlns.w) ?? true;
                        break;
                }
            }
        }
	}
}
