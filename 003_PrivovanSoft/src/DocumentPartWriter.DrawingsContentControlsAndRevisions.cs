/*
 * Builds WordprocessingML XML for three kinds of content: drawing shapes, content control
 * properties and tracked revisions. WriteShape2 assembles a detached element tree for a shape,
 * lays it out as an anchor or inline drawing, and leaves the inner graphic to WriteShape. It
 * attaches a run to the caller's element only when that graphic has content. WriteContentControl
 * appends an sdtPr element whose children follow the control's properties and type. The revision
 * methods append ins, del, moveFrom, moveTo and move-range markers: WriteRevision numbers them
 * from the shared revisionCounter, while the range start and end take an ID from the caller, who
 * can give a start and its end the same ID.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;

internal sealed partial class DocumentPartWriter : RtfWriterBase
{
    #region 5. Other elements (fields, shapes, etc.)

    /// <summary>
    /// Builds the whole tree detached: a wrapper element holding a drawing and a fallback child,
    /// then the anchor or inline layout, docPr, frame properties and graphic. Nothing reaches
    /// Element until the graphic filled by WriteShape is known to have child elements. At that
    /// point a run carrying the wrapper is appended.
    /// </summary>
    private void WriteShape2(XElement Element, ShapeBase shape)
    {
        // The wrapper and its fallback child are named from the string table, and the drawing
        // element is placed between them.
        var contentControl = WordNamespaces.Z(StringTable.Z(-1806858515), WordNamespaces.H);
        var drawing = WordNamespaces.Z("drawing", WordNamespaces.H);
        contentControl.Add(drawing);

        // Groups are tagged with type group. Every other shape is tagged graphicFrame and also
        // gets a namespace declaration.
        if (shape is ShapeGroup)
        {
            ValueConverter.WriteAttributeNoNamespace(drawing, "type", "group");
        }
        else
        {
            ValueConverter.WriteAttributeNoNamespace(drawing, "type", "graphicFrame");
            // The current attributes are copied, the xmlns:graphicFrame declaration is appended,
            // and the whole set is replaced, so the declaration follows the type attribute.
            List<XAttribute> attributes = drawing.Attributes().ToList();
            attributes.Add(new XAttribute(XNamespace.Xmlns + "graphicFrame", WordNamespaces.M));
            drawing.ReplaceAttributes(attributes);
        }

        var fallback = WordNamespaces.Z(StringTable.Z(-1806858694), WordNamespaces.H);
        contentControl.Add(fallback);

        // The drawing holds an inline element in the gje namespace, which in turn holds the anchor
        // or inline layout element created below.
        var drawingContent = WordNamespaces.Z("inline", WordNamespaces.gje);
        drawing.Add(drawingContent);

        // Set by exactly one branch below: an anchor element for floating layouts, an inline
        // element otherwise. Every later layout, docPr, frame and graphic child is added to it.
        XElement anchorOrInline;

        #region anchor elements - positions, size, wrapping

        if (shape.Layout is FloatingLayout)
        {
            anchorOrInline = WordNamespaces.Z("anchor", WordNamespaces.D);
            drawingContent.Add(anchorOrInline);

            FloatingLayout flayout = (FloatingLayout)shape.Layout;
            ValueConverter.WriteAttributeNoNamespace(anchorOrInline, "allowOverlap", flayout.AllowOverlap);
            ValueConverter.WriteAttributeNoNamespace(anchorOrInline, "layoutInCell", flayout.LayoutInCell);
            // relativeHeight is the z-order plus two, so a ZOrder of 3 is written as 5. locked and
            // simplePos are fixed at false, so the zero simplePos child written below is not the
            // position used; positionH and positionV carry it.
            ValueConverter.WriteAttributeNoNamespace(anchorOrInline, "relativeHeight", flayout.ZOrder + 2);
            ValueConverter.WriteAttributeNoNamespace(anchorOrInline, "locked", false);
            ValueConverter.WriteAttributeNoNamespace(anchorOrInline, "simplePos", false);

            // Distances from text are converted from points to EMU and cast to uint before being
            // written as long. At 12700 EMU per point, a 9 pt left gap becomes 114300.
            ValueConverter.WriteAttributeNoNamespace<long>(anchorOrInline, "distL", (uint)LengthUnitConverter.Convert(flayout.DistanceFromText.Left, LengthUnit.Point, LengthUnit.Emu));
            ValueConverter.WriteAttributeNoNamespace<long>(anchorOrInline, "distT", (uint)LengthUnitConverter.Convert(flayout.DistanceFromText.Top, LengthUnit.Point, LengthUnit.Emu));
            ValueConverter.WriteAttributeNoNamespace<long>(anchorOrInline, "distR", (uint)LengthUnitConverter.Convert(flayout.DistanceFromText.Right, LengthUnit.Point, LengthUnit.Emu));
            ValueConverter.WriteAttributeNoNamespace<long>(anchorOrInline, "distB", (uint)LengthUnitConverter.Convert(flayout.DistanceFromText.Bottom, LengthUnit.Point, LengthUnit.Emu));

            var simplePos = WordNamespaces.Z("simplePos", WordNamespaces.D);
            ValueConverter.WriteAttributeNoNamespace(simplePos, "x", 0);
            ValueConverter.WriteAttributeNoNamespace(simplePos, "y", 0);
            anchorOrInline.Add(simplePos);

            var positionH = WordNamespaces.Z("positionH", WordNamespaces.D);
            anchorOrInline.Add(positionH);
            ValueConverter.WriteAttributeNoNamespace<HorizontalPositionAnchor?>(positionH, "relativeFrom", flayout.HorizontalPosition.RelativeTo);
            // Only a Value position type writes a numeric posOffset. Every other type is written
            // as an align keyword through ValueConverter.Format, and the Value field is then not
            // read.
            if (flayout.HorizontalPosition.PositionType == HorizontalPositionType.Value)
            {
                var pos = WordNamespaces.Z("posOffset", WordNamespaces.D);
                positionH.Add(pos);
                // The int cast drops any fractional EMU.
                pos.Value = ((int)LengthUnitConverter.Convert(flayout.HorizontalPosition.Value, LengthUnit.Point, LengthUnit.Emu)).ToString();
            }
            else
            {
                var align = WordNamespaces.Z("align", WordNamespaces.D);
                positionH.Add(align);
                align.Value = ValueConverter.Format<HorizontalPositionType?>(flayout.HorizontalPosition.PositionType);
            }

            var positionV = WordNamespaces.Z("positionV", WordNamespaces.D);
            anchorOrInline.Add(positionV);
            ValueConverter.WriteAttributeNoNamespace<VerticalPositionAnchor?>(positionV, "relativeFrom", flayout.VerticalPosition.RelativeTo);
            // Vertical placement follows the same rule as horizontal, using the vertical enum
            // types.
            if (flayout.VerticalPosition.PositionType == VerticalPositionType.Value)
            {
                var pos = WordNamespaces.Z("posOffset", WordNamespaces.D);
                positionV.Add(pos);
                pos.Value = ((int)LengthUnitConverter.Convert(flayout.VerticalPosition.Value, LengthUnit.Point, LengthUnit.Emu)).ToString();
            }
            else
            {
                var align = WordNamespaces.Z("align", WordNamespaces.D);
                positionV.Add(align);
                align.Value = ValueConverter.Format<VerticalPositionType?>(flayout.VerticalPosition.PositionType);
            }
        }
        else
        {
            // Non-floating layouts get a bare inline element with no position, distance, effect or
            // wrap data.
            anchorOrInline = WordNamespaces.Z("inline", WordNamespaces.D);
            drawingContent.Add(anchorOrInline);
        }

        var extent = WordNamespaces.Z("extent", WordNamespaces.D);
        anchorOrInline.Add(extent);
        // extent is written for both layouts, from the shape size converted from points to EMU. A
        // 72 by 36 pt shape gives cx 914400 and cy 457200.
        ValueConverter.WriteAttributeNoNamespace(extent, "cx", (int)LengthUnitConverter.Convert(shape.Layout.Size.Width, LengthUnit.Point, LengthUnit.Emu));
        ValueConverter.WriteAttributeNoNamespace(extent, "cy", (int)LengthUnitConverter.Convert(shape.Layout.Size.Height, LengthUnit.Point, LengthUnit.Emu));

        // Effect extents, behindDoc and the wrap element are written only for floating layouts,
        // and they follow extent inside the anchor.
        if (shape.Layout is FloatingLayout)
        {
            FloatingLayout flayout = (FloatingLayout)shape.Layout;
            var effectsPart = WordNamespaces.Z("effectExtent", WordNamespaces.D);
            anchorOrInline.Add(effectsPart);
            ValueConverter.WriteAttributeNoNamespace(effectsPart, "l", (int)LengthUnitConverter.Convert(flayout.Effects.Left, LengthUnit.Point, LengthUnit.Emu));
            ValueConverter.WriteAttributeNoNamespace(effectsPart, "t", (int)LengthUnitConverter.Convert(flayout.Effects.Top, LengthUnit.Point, LengthUnit.Emu));
            ValueConverter.WriteAttributeNoNamespace(effectsPart, "r", (int)LengthUnitConverter.Convert(flayout.Effects.Right, LengthUnit.Point, LengthUnit.Emu));
            ValueConverter.WriteAttributeNoNamespace(effectsPart, "b", (int)LengthUnitConverter.Convert(flayout.Effects.Bottom, LengthUnit.Point, LengthUnit.Emu));

            // behindDoc is true only for BehindText wrapping. That style has no case of its own in
            // the switch, so it falls to the default and gets wrapNone.
            bool isDefaultWrap = flayout.WrappingStyle == WrappingStyle.BehindText;

            ValueConverter.WriteAttributeNoNamespace(anchorOrInline, "behindDoc", isDefaultWrap);

            XElement wrapStyle = null;
            switch (flayout.WrappingStyle)
            {
                case WrappingStyle.Square:
                    wrapStyle = WordNamespaces.Z("wrapSquare", WordNamespaces.D);
                    ValueConverter.WriteAttributeNoNamespace<WrapSide?>(wrapStyle, "wrapText", flayout.WrapSide);
                    anchorOrInline.Add(wrapStyle);
                    break;
                case WrappingStyle.Through:
                    wrapStyle = WordNamespaces.Z("wrapThrough", WordNamespaces.D);
                    ValueConverter.WriteAttributeNoNamespace<WrapSide?>(wrapStyle, "wrapText", flayout.WrapSide);
                    // Through wrapping always writes the default path list from
                    // CreateDefaultPathList, whatever WrapPolygon holds.
                    wrapStyle.Add(CreateDefaultPathList());
                    anchorOrInline.Add(wrapStyle);
                    break;
                case WrappingStyle.Tight:
                    wrapStyle = WordNamespaces.Z("wrapTight", WordNamespaces.D);
                    ValueConverter.WriteAttributeNoNamespace<WrapSide?>(wrapStyle, "wrapText", flayout.WrapSide);
                    // The polygon is used only when it has at least three points. With two or
                    // fewer, the default path list is written instead.
                    if (flayout.WrapPolygon.Length > 2)
                    {
                        wrapStyle.Add(CreatePolygonPath(flayout.WrapPolygon));
                    }
                    else
                    {
                        wrapStyle.Add(CreateDefaultPathList());
                    }
                    anchorOrInline.Add(wrapStyle);
                    break;
                case WrappingStyle.TopAndBottom:
                    wrapStyle = WordNamespaces.Z("wrapTopAndBottom", WordNamespaces.D);
                    ValueConverter.WriteAttributeNoNamespace<WrapSide?>(wrapStyle, "wrapText", flayout.WrapSide);
                    anchorOrInline.Add(wrapStyle);
                    break;
                // Any style not listed, BehindText included, writes wrapNone with no wrapText
                // side.
                default:
                    anchorOrInline.Add(WordNamespaces.Z("wrapNone", WordNamespaces.D));
                    break;
            }
        }
        #endregion

        var docPr = WordNamespaces.Z("docPr", WordNamespaces.D);
        anchorOrInline.Add(docPr);
        // docPr takes both its id and its name from commentCounter, and the name starts with the
        // runtime type name. With the counter at 4, a Shape gets id 4 and name Shape_4.
        ValueConverter.WriteAttributeNoNamespace(docPr, "id", this.commentCounter);
        ValueConverter.WriteAttributeNoNamespace(docPr, "name", shape.GetType().Name + "_" + this.commentCounter.ToString());
        if (shape.Description != null)
            ValueConverter.WriteAttributeNoNamespace(docPr, "descr", shape.Description);

        // A hyperlink adds an external relationship to currentPart, and hlinkClick points at its
        // id. The xmlns:a declaration is appended by the same copy-and-replace step used for
        // graphicFrame.
        if (shape.Hyperlink != null)
        {
            PackageRelationship relationship = this.currentPart.CreateRelationship(shape.Hyperlink, TargetMode.External, StringTable.Z(-1806835901));
            var hlinkClick = WordNamespaces.Z("hlinkClick", WordNamespaces.k);
            docPr.Add(hlinkClick);
            ValueConverter.WriteAttribute(hlinkClick, WordNamespaces.gjg, "id", relationship.Id);
            var attributes = hlinkClick.Attributes().ToList();
            attributes.Add(new XAttribute(XNamespace.Xmlns + "a", WordNamespaces.k));
            hlinkClick.ReplaceAttributes(attributes);
        }

        // The counter advances only for ShapeGroup and Shape. After any other ShapeBase type, the
        // next shape written is given the same number.
        if (shape is ShapeGroup || shape is Shape)
        {
            this.commentCounter++;
        }

        var cNvGraphicFramePr = WordNamespaces.Z("cNvGraphicFramePr", WordNamespaces.D);
        anchorOrInline.Add(cNvGraphicFramePr);

        //If the aspect ratio is locked, then the graphic frame cannot be resized in a non-uniform manner. 
        //That is, its width and height value cannot be set to arbitrary sizes without affecting the other. 
        //It's often useful to be able to lock the aspect ratio so that it's easier for users to scale a 
        //graphic frame without distorting it.
        if ((shape.Layout is FloatingLayout) == true && (shape.Layout as FloatingLayout).AspectRatioLocked == true)
        {
            // Inline layouts never get frame locks, because the lock flag is read only from
            // FloatingLayout.
            var graphicFrameLocks = WordNamespaces.Z("graphicFrameLocks", WordNamespaces.k);
            cNvGraphicFramePr.Add(graphicFrameLocks);
            ValueConverter.WriteAttributeNoNamespace(graphicFrameLocks, "noChangeAspect", true);
        }

        // The graphic element and its child, whose name comes from the string table, are created
        // empty and handed to WriteShape to receive the shape markup.
        XElement graphic = WordNamespaces.Z("graphic", WordNamespaces.k);
        anchorOrInline.Add(graphic);
        XElement graphicContent = WordNamespaces.Z(StringTable.Z(-1806844837), WordNamespaces.k);
        graphic.Add(graphicContent);
        this.WriteShape(graphicContent, shape);

        // If WriteShape added no child elements, the method returns and Element is untouched. The
        // counter increment and any hyperlink relationship made above stay in place.
        if (graphicContent.HasElements == false)
        {
            return;
        }

        // The run is appended to Element before its children are added. rPr goes first, and only
        // when BuildRunProperties returned children, so the wrapper follows it.
        var r = WordNamespaces.Z("r");
        Element.Add(r);

        XElement rPrRun = this.BuildRunProperties(shape.CharacterFormat, null);
        if (rPrRun.HasElements == true)
        {
            r.Add(rPrRun);
        }

        r.Add(contentControl);
    }

    /// <summary>
    /// Appends one sdtPr to Element and fills it in a fixed order: run properties, data binding,
    /// alias, appearance, color, placeholder flag, tag, temporary flag, id, lock, placeholder
    /// docPart, then the element for the control type. Each optional child is written only when its
    /// property passes the check before it.
    /// </summary>
    private void WriteContentControl(XElement Element, ContentControlType type, ContentControlProperties CC)
    {
        var sdtPr = WordNamespaces.Z("sdtPr");
        Element.Add(sdtPr);

        // Run properties are added only when BuildRunProperties produced at least one child, so an
        // unformatted control writes no empty rPr.
        var rPr = this.BuildRunProperties(CC.CharacterFormat, null);
        if (rPr.HasElements)
        {
            sdtPr.Add(rPr);
        }

        //4.3.2.34 dataBinding (Data Binding) This element specifies how the parent structured document tag shall be bound to an 
        //item in an XML file.
        if (CC.XmlMapping != null)
        {
            // dataBinding is built detached and attached only if at least one of prefixMappings,
            // xpath or storeItemID was written. storeItemID needs both CustomXmlPart and its Id to
            // be non-null. A mapping with all three unset leaves no element.
            var dataBinding = WordNamespaces.Z("dataBinding");
            if (CC.XmlMapping.PrefixMappings != null)
            {
                ValueConverter.WriteAttribute(dataBinding, WordNamespaces.gje, "prefixMappings", CC.XmlMapping.PrefixMappings);
            }
            if (CC.XmlMapping.XPath != null)
            {
                ValueConverter.WriteAttribute(dataBinding, WordNamespaces.gje, "xpath", CC.XmlMapping.XPath);
            }
            if (CC.XmlMapping.CustomXmlPart != null && CC.XmlMapping.CustomXmlPart.Id != null)
            {
                ValueConverter.WriteAttribute(dataBinding, WordNamespaces.gje, "storeItemID", CC.XmlMapping.CustomXmlPart.Id);
            }
            if (dataBinding.HasAttributes)
            {
                sdtPr.Add(dataBinding);
            }
        }
        if (CC.Title != null)
        {
            ValueConverter.AddValueElement(sdtPr, WordNamespaces.gje, "alias", CC.Title);
        }

        // BoundingBox writes no appearance element. Any other display mode is written as
        // appearance.
        if (CC.DisplayMode != ContentControlDisplayMode.BoundingBox)
        {
            ValueConverter.AddElementWithNamespaces<ContentControlDisplayMode?>(sdtPr, WordNamespaces.E, "appearance", WordNamespaces.E, CC.DisplayMode);
        }
        // An empty Color writes no color element.
        if (CC.Color.IsEmpty == false)
        {
            ValueConverter.AddElementWithNamespaces<Color?>(sdtPr, WordNamespaces.E, "color", WordNamespaces.gje, CC.Color);
        }

        if (CC.IsShowingPlaceholderText == true)
        {
            sdtPr.Add(WordNamespaces.Z("showingPlcHdr"));
        }

        if (CC.Tag != null)
        {
            ValueConverter.AddValueElement(sdtPr, WordNamespaces.gje, "tag", CC.Tag);
        }

        if (CC.RemoveWhenEdited)
        {
            sdtPr.Add(WordNamespaces.Z("temporary"));
        }

        if (CC.Id != null)
        {
            // Only a non-null Id is written, and it is written as its underlying value.
            ValueConverter.AddValueElement(sdtPr, WordNamespaces.gje, "id", CC.Id.Value);
        }

        // Both locks together map to sdtContentLocked. Deleting alone maps to sdtLocked, and
        // editing alone maps to contentLocked. With neither lock set, no lock element is written.
        if (CC.LockDeleting == true && CC.LockEditing == true)
        {
            ValueConverter.AddValueElement(sdtPr, WordNamespaces.gje, "lock", "sdtContentLocked");
        }
        else if (CC.LockDeleting == true)
        {
            ValueConverter.AddValueElement(sdtPr, WordNamespaces.gje, "lock", "sdtLocked");
        }
        else if (CC.LockEditing == true)
        {
            ValueConverter.AddValueElement(sdtPr, WordNamespaces.gje, "lock", "contentLocked");
        }

        if (string.IsNullOrEmpty(CC.PlaceholderText) == false)
        {
            var placeholder = WordNamespaces.Z("placeholder");
            sdtPr.Add(placeholder);

            // A new DocumentCore is passed to the document's Z when jgp() returns null. jgp() is
            // then called again on the next line to produce the docPart value for the placeholder
            // text.
            if (this.document.jgp() == null)
            {
                this.document.Z(new DocumentCore());
            }
            ValueConverter.AddValueElement(placeholder, WordNamespaces.gje, "docPart", this.document.jgp().jgq().Z(CC.PlaceholderText).C());
        }

        // The type decides which type-specific element ends sdtPr. None and any unlisted value add
        // nothing, so the control has no type element.
        switch (type)
        {
            case ContentControlType.None:
                break;
            case ContentControlType.Bibliography:
                sdtPr.Add(WordNamespaces.Z("bibliography"));
                break;
            case ContentControlType.Date:
                var date = WordNamespaces.Z("date");
                sdtPr.Add(date);
                // Format and locale are each optional, and the locale is written by its Name.
                if (string.IsNullOrEmpty(CC.DateDisplayFormat) == false)
                {
                    ValueConverter.AddValueElement(date, WordNamespaces.gje, "dateFormat", CC.DateDisplayFormat);
                }
                if (CC.DateLocale != null)
                {
                    ValueConverter.AddValueElement(date, WordNamespaces.gje, "lid", CC.DateLocale.Name);
                }

                ValueConverter.AddValueElement<DateStorageFormat?>(date, WordNamespaces.gje, "storeMappedDataAs", CC.DateStorageFormat);
                ValueConverter.AddValueElement<CalendarType?>(date, WordNamespaces.gje, "calendar", CC.DateCalendarType);

                // fullDate is converted with ToUniversalTime before formatting, so a local time is
                // stored as universal time.
                if (CC.Date != null)
                {
                    ValueConverter.WriteAttribute(date, WordNamespaces.gje, "fullDate", CC.Date.Value.ToUniversalTime().ToString(StringTable.Z(-1806835999)));
                }
                break;
            case ContentControlType.Citation:
                sdtPr.Add(WordNamespaces.Z("citation"));
                break;
            case ContentControlType.ComboBox:
                var comboBox = WordNamespaces.Z("comboBox");
                sdtPr.Add(comboBox);
                // The selected value is written only when the item is one of ListItems and has a
                // non-empty Value. A selected item missing from the list writes no value
                // attribute.
                if (CC.SelectedListItem != null)
                {
                    if (CC.ListItems.Contains(CC.SelectedListItem) && string.IsNullOrEmpty(CC.SelectedListItem.Value) == false)
                    {
                        ValueConverter.WriteAttribute(comboBox, WordNamespaces.gje, "value", CC.SelectedListItem.Value);
                    }
                }
                // Only items accepted by HasValueItem become listItem children, each carrying its
                // DisplayName and Value.
                foreach (var item in CC.ListItems.Where(DelegateCache.Instance.HasValueItem))
                {
                    var listItem = WordNamespaces.Z("listItem");
                    ValueConverter.WriteAttribute(listItem, WordNamespaces.gje, "displayText", item.DisplayName);
                    ValueConverter.WriteAttribute(listItem, WordNamespaces.gje, "value", item.Value);
                    comboBox.Add(listItem);
                }
                break;
            case ContentControlType.DropDownList:
                var dropDownList = WordNamespaces.Z("dropDownList");
                sdtPr.Add(dropDownList);

                if (CC.SelectedListItem != null)
                {
                    if (CC.ListItems.Contains(CC.SelectedListItem) && string.IsNullOrEmpty(CC.SelectedListItem.Value) == false)
                    {
                        ValueConverter.WriteAttribute(dropDownList, WordNamespaces.gje, "value", CC.SelectedListItem.Value);
                    }
                }
                // Works like the combo box, except that items are filtered by HasValueItemAlt.
                foreach (var item in CC.ListItems.Where(DelegateCache.Instance.HasValueItemAlt))
                {
                    var listItem = WordNamespaces.Z("listItem");
                    ValueConverter.WriteAttribute(listItem, WordNamespaces.gje, "displayText", item.DisplayName);
                    ValueConverter.WriteAttribute(listItem, WordNamespaces.gje, "value", item.Value);
                    dropDownList.Add(listItem);
                }
                break;
            case ContentControlType.CheckBox:
                var checkBox = WordNamespaces.u("checkbox");
                sdtPr.Add(checkBox);
                // checked is always written from CC.Checked, while the two state elements below
                // are optional.
                ValueConverter.AddValueElement(checkBox, WordNamespaces.x, "checked", CC.Checked);

                // A state element is written when its character is non-zero or its font name is
                // set. The character is written as uppercase hex, so 9746 becomes 2612.
                if (CC.CheckedSymbol.Character != 0 || string.IsNullOrEmpty(CC.CheckedSymbol.FontName) == false)
                {
                    var checkedState = WordNamespaces.u("checkedState");
                    checkBox.Add(checkedState);
                    ValueConverter.WriteValue(checkedState, WordNamespaces.x, CC.CheckedSymbol.Character.ToString("X"));
                    ValueConverter.WriteAttribute(checkedState, WordNamespaces.x, "font", CC.CheckedSymbol.FontName);
                }
                if (CC.UncheckedSymbol.Character != 0 || string.IsNullOrEmpty(CC.UncheckedSymbol.FontName) == false)
                {
                    var uncheckedState = WordNamespaces.u("uncheckedState");
                    checkBox.Add(uncheckedState);
                    ValueConverter.WriteValue(uncheckedState, WordNamespaces.x, CC.UncheckedSymbol.Character.ToString("X"));
                    ValueConverter.WriteAttribute(uncheckedState, WordNamespaces.x, "font", CC.UncheckedSymbol.FontName);
                }
                break;
            case ContentControlType.BuildingBlockGallery:
                // docPartList gets the same optional gallery, category and unique children as
                // docPartObj below. unique appears only when true.
                var buildingBlockGallery = WordNamespaces.Z("docPartList");
                sdtPr.Add(buildingBlockGallery);
                if (string.IsNullOrEmpty(CC.Gallery) == false)
                {
                    ValueConverter.AddValueElement(buildingBlockGallery, WordNamespaces.gje, "gallery", CC.Gallery);
                }
                if (string.IsNullOrEmpty(CC.Category) == false)
                {
                    ValueConverter.AddValueElement(buildingBlockGallery, WordNamespaces.gje, "category", CC.Category);
                }
                if (CC.Unique == true)
                {
                    ValueConverter.AddValueElement(buildingBlockGallery, WordNamespaces.gje, "unique", CC.Unique);
                }
                break;
            case ContentControlType.DocPartObj:
                var docPartObj = WordNamespaces.Z("docPartObj");
                sdtPr.Add(docPartObj);
                if (string.IsNullOrEmpty(CC.Gallery) == false)
                {
                    ValueConverter.AddValueElement(docPartObj, WordNamespaces.gje, "gallery", CC.Gallery);
                }
                if (string.IsNullOrEmpty(CC.Category) == false)
                {
                    ValueConverter.AddValueElement(docPartObj, WordNamespaces.gje, "category", CC.Category);
                }
                if (CC.Unique == true)
                {
                    ValueConverter.AddValueElement(docPartObj, WordNamespaces.gje, "unique", CC.Unique);
                }
                break;
            case ContentControlType.Equation:
                sdtPr.Add(WordNamespaces.Z("equation"));
                break;
            case ContentControlType.Group:
                sdtPr.Add(WordNamespaces.Z("group"));
                break;
            case ContentControlType.RichText:
                sdtPr.Add(WordNamespaces.Z("richText"));
                break;
            case ContentControlType.RepeatingSection:
                var repeatingSection = WordNamespaces.C("repeatingSection");
                sdtPr.Add(repeatingSection);
                // repeatingSection children are optional: the insert/delete lock is written only
                // when set, and the title only when non-empty.
                if (CC.LockAddDeleteSection == true)
                {
                    ValueConverter.AddElementWithNamespaces(repeatingSection, WordNamespaces.E, "doNotAllowInsertDeleteSection", WordNamespaces.gje, CC.LockAddDeleteSection);
                }
                if (string.IsNullOrEmpty(CC.SectionTitle) == false)
                {
                    ValueConverter.AddElementWithNamespaces(repeatingSection, WordNamespaces.E, "sectionTitle", WordNamespaces.gje, CC.SectionTitle);
                }
                break;
            case ContentControlType.RepeatingSectionItem:
                sdtPr.Add(WordNamespaces.C("repeatingSectionItem"));
                break;
            case ContentControlType.PlainText:
                var plainText = WordNamespaces.Z("text");
                sdtPr.Add(plainText);
                // multiLine is written only when true, so a single-line text control gets a bare
                // text element.
                if (CC.Multiline == true)
                {
                    ValueConverter.WriteAttribute(plainText, WordNamespaces.gje, "multiLine", true);
                }
                break;
            case ContentControlType.Picture:
                sdtPr.Add(WordNamespaces.Z("picture"));
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// <b>ins</b> Inserted Run Content
    /// <b>del</b> Deleted Run Content
    /// <b>moveFrom</b> Move Source Run Content
    /// <b>moveTo</b> Move Destination Run Content
    /// </summary>
    private XElement WriteRevision(XElement Element, Revision revision)
    {
        // Insertion, Deletion and MovedFrom map to their own elements. Every other type, MovedTo
        // included, becomes moveTo.
        XElement wEle;
        switch (revision.RevisionType)
        {
            case RevisionType.Insertion:
                wEle = WordNamespaces.Z("ins");
                break;
            case RevisionType.Deletion:
                wEle = WordNamespaces.Z("del");
                break;
            case RevisionType.MovedFrom:
                wEle = WordNamespaces.Z("moveFrom");
                break;
            default:
                wEle = WordNamespaces.Z("moveTo");
                break;
        }
        Element.Add(wEle);
        // The id is the current revisionCounter, and the counter is advanced afterwards. With the
        // counter at 5, this revision gets 5 and the next one gets 6.
        ValueConverter.WriteAttribute(wEle, WordNamespaces.gje, "id", this.revisionCounter++);
        ValueConverter.WriteAttribute(wEle, WordNamespaces.gje, "author", revision.Author);

        // The date is formatted with a pattern from the string table and is not converted to UTC
        // first, unlike the content-control fullDate.
        ValueConverter.WriteAttribute(wEle, WordNamespaces.gje, "date", revision.DateTime.ToString(StringTable.Z(-1806752694)));
        return wEle;
    }

    private XElement WriteRevisionGroupStart(XElement Element, RevisionGroup revision, int ID, string value)
    {
        // MovedTo opens a moveToRangeStart, and any other revision type opens a
        // moveFromRangeStart. The ID and name come from the caller, not from revisionCounter.
        var wEle = revision.RevisionType == RevisionType.MovedTo ? WordNamespaces.Z("moveToRangeStart") : WordNamespaces.Z("moveFromRangeStart");

        Element.Add(wEle);
        ValueConverter.WriteAttribute(wEle, WordNamespaces.gje, "id", ID);
        ValueConverter.WriteAttribute(wEle, WordNamespaces.gje, "author", revision.Author);
        ValueConverter.WriteAttribute(wEle, WordNamespaces.gje, "name", value);

        return wEle;
    }

    private XElement WriteRevisionGroupEnd(XElement Element, RevisionGroup revision, int ID)
    {
        // The end element is chosen by the same MovedTo test as the start, so passing the same
        // revision and ID to both methods yields a matched pair. Setting the attribute before
        // appending gives the same XML as the other order.
        var wEle = revision.RevisionType == RevisionType.MovedTo ? WordNamespaces.Z("moveToRangeEnd") : WordNamespaces.Z("moveFromRangeEnd");

        ValueConverter.WriteAttribute(wEle, WordNamespaces.gje, "id", ID);
        Element.Add(wEle);
        return wEle;
    }
    #endregion
}
