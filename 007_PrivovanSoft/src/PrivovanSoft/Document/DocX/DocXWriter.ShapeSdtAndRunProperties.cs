/*
 * Builds WordprocessingML XML for the DOCX writer: shape drawings, content-control properties and
 * revision-tracking markers. InsertShapeProperties builds an mc:AlternateContent tree around a
 * w:drawing holding an anchor or inline element. It passes the graphic payload to
 * WriteShapeContent and appends a run to the paragraph only if that payload is non-empty.
 * InsertStructuredDocumentTag fills a w:sdtPr element from ContentControlProperties and ends with
 * one type-specific child. The Write_RPr overloads emit revision elements. Shared counters on the
 * instance supply docPr ids (qci) and revision ids (qcj), so ids depend on the order of calls.
 */
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Implements writer for DOCX format.
    /// </summary>
    internal partial class DocXWriter : IDocumentWriter
    {
        /// <summary>
        /// Adds content for a shape.
        /// </summary>
        /// <param name="p">Root property.</param>
        /// <param name="shapeBase">Shape.</param>
        private void InsertShapeProperties(XElement p, ShapeBase shapeBase)
        {
            // The whole AlternateContent tree is built detached from the paragraph and attached at
            // the very end, so an empty shape leaves the paragraph untouched.
            XElement alternateContent = xmlns.xe("AlternateContent", xmlns.mc);
            XElement choice = xmlns.xe("Choice", xmlns.mc);
            alternateContent.Add(choice);

            XElement anchor1;

            // Groups and other shapes get different Ignorable values. Only non-group shapes also
            // get an explicit wps namespace declaration on the Choice element.
            if (shapeBase is ShapeGroup)
            {
                DocXProperty.SetAttr(choice, "Ignorable", "wp14");
            }
            else
            {
                DocXProperty.SetAttr(choice, "Ignorable", "wps");
                // The attribute list is copied, extended and put back with ReplaceAttributes so
                // the new xmlns:wps declaration is appended after the existing Ignorable
                // attribute.
                var xlst = choice.Attributes().ToList();
                xlst.Add(new XAttribute(XNamespace.Xmlns + "wps", xmlns.wps.NamespaceName));
                choice.ReplaceAttributes(xlst);
            }

            // This method adds nothing to the Fallback element; it is only appended after Choice
            // so the two keep that order.
            XElement fallback = xmlns.xe("Fallback", xmlns.mc);
            alternateContent.Add(fallback);

            XElement drawing = xmlns.xe("drawing", xmlns.w);

            choice.Add(drawing);

            // The layout type decides the wrapper: FloatingLayout produces wp:anchor with
            // position, distance and wrap data, and any other layout produces a bare wp:inline.
            if (shapeBase.Layout is FloatingLayout)
            {
                anchor1 = xmlns.xe("anchor", xmlns.wp);

                drawing.Add(anchor1);

                FloatingLayout floatLayout = (FloatingLayout)shapeBase.Layout;

                // The casts to bool pick the SetAttr overload that writes a boolean attribute
                // value.
                DocXProperty.SetAttr(anchor1, "allowOverlap", (bool)floatLayout.AllowOverlap);

                DocXProperty.SetAttr(anchor1, "layoutInCell", (bool)floatLayout.LayoutInCell);

                // The z-order is offset by two before writing, so for example ZOrder 3 is written
                // as relativeHeight 5.
                DocXProperty.SetAttr(anchor1, "relativeHeight", floatLayout.ZOrder + 2);
                DocXProperty.SetAttr(anchor1, "locked", (bool)false);

                DocXProperty.SetAttr(anchor1, "simplePos", (bool)false);
                // Each text distance is converted from points to EMU, cast to uint and then to
                // long, so the attribute is written through the long overload.
                DocXProperty.SetAttr(anchor1, "distB", (long)(uint)LengthUnitConverter.Convert(floatLayout.DistanceFromText.Bottom, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(anchor1, "distT", (long)(uint)LengthUnitConverter.Convert(floatLayout.DistanceFromText.Top, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(anchor1, "distL", (long)(uint)LengthUnitConverter.Convert(floatLayout.DistanceFromText.Left, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(anchor1, "distR", (long)(uint)LengthUnitConverter.Convert(floatLayout.DistanceFromText.Right, LengthUnit.Point, LengthUnit.Emu));

                // simplePos is always written at 0,0 while the simplePos flag above is false, so
                // the positionH and positionV elements decide placement.
                XElement simplePos = xmlns.xe("simplePos", xmlns.wp);
                DocXProperty.SetAttr(simplePos, "x", 0);
                DocXProperty.SetAttr(simplePos, "y", 0);
                anchor1.Add(simplePos);

                //Position horizontal
                XElement shapeHorPos = xmlns.xe("positionH", xmlns.wp);
                anchor1.Add(shapeHorPos);
                // The anchor enum is cast to a nullable type to select the enum-writing overload
                // of SetAttr for relativeFrom.
                DocXProperty.SetAttr(shapeHorPos, "relativeFrom", (HorizontalPositionAnchor?)floatLayout.HorizontalPosition.RelativeTo);
                // An Exact horizontal position writes a numeric posOffset in whole EMU. Any other
                // position type is written as an align keyword taken from the enum value itself.
                if (floatLayout.HorizontalPosition.PositionType == HorizontalPositionType.Exact)
                {
                    XElement shapeHorPosOffset = xmlns.xe("posOffset", xmlns.wp);
                    shapeHorPos.Add(shapeHorPosOffset);
                    // The EMU value is truncated to int and written as the element's text content,
                    // not as an attribute.
                    shapeHorPosOffset.Value = ((int)LengthUnitConverter.Convert(floatLayout.HorizontalPosition.Value, LengthUnit.Point, LengthUnit.Emu)).ToString();
                }
                else
                {
                    XElement shapeHorPosAlign = xmlns.xe("align", xmlns.wp);
                    shapeHorPos.Add(shapeHorPosAlign);
                    shapeHorPosAlign.Value = DocXProperty.TAsString(((HorizontalPositionType?)floatLayout.HorizontalPosition.PositionType));
                }

                //Position vertical
                XElement shapeVertPos = xmlns.xe("positionV", xmlns.wp);
                anchor1.Add(shapeVertPos);
                // The vertical position follows the same rule as the horizontal one: Exact gives
                // posOffset, anything else gives align.
                DocXProperty.SetAttr(shapeVertPos, "relativeFrom", (VerticalPositionAnchor?)floatLayout.VerticalPosition.RelativeTo);
                if (floatLayout.VerticalPosition.PositionType == VerticalPositionType.Exact)
                {
                    XElement shapeVertOffset = xmlns.xe("posOffset", xmlns.wp);
                    shapeVertPos.Add(shapeVertOffset);
                    shapeVertOffset.Value = ((int)LengthUnitConverter.Convert(floatLayout.VerticalPosition.Value, LengthUnit.Point, LengthUnit.Emu)).ToString();
                }
                else
                {
                    XElement shapeVertPosAlign = xmlns.xe("align", xmlns.wp);
                    shapeVertPos.Add(shapeVertPosAlign);
                    shapeVertPosAlign.Value = DocXProperty.TAsString(((VerticalPositionType?)floatLayout.VerticalPosition.PositionType));
                }
            }
            else
            {
                // An inline shape gets no positionH, positionV, effectExtent, wrap element or
                // aspect lock, because each of those is added only inside the FloatingLayout
                // branches.
                anchor1 = xmlns.xe("inline", xmlns.wp);

                drawing.Add(anchor1);
            }

            // Size
            XElement shapeExtent = xmlns.xe("extent", xmlns.wp);
            // The extent is written for both anchor and inline. Width and height are converted
            // from points to EMU and truncated to int.
            anchor1.Add(shapeExtent);
            DocXProperty.SetAttr(shapeExtent, "cx", (int)LengthUnitConverter.Convert(shapeBase.Layout.Size.Width, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(shapeExtent, "cy", (int)LengthUnitConverter.Convert(shapeBase.Layout.Size.Height, LengthUnit.Point, LengthUnit.Emu));

            // This second FloatingLayout check exists because effectExtent and the wrap element
            // must follow extent inside the anchor, and extent is shared with the inline path.
            if (shapeBase.Layout is FloatingLayout)
            {
                FloatingLayout floatLayout = (FloatingLayout)shapeBase.Layout;

                // Padding
                XElement shapeEffectExtent = xmlns.xe("effectExtent", xmlns.wp);
                anchor1.Add(shapeEffectExtent);
                // The Effects margins go into effectExtent l, t, r and b, each converted to EMU
                // the same way as the size.
                DocXProperty.SetAttr(shapeEffectExtent, "l", (int)LengthUnitConverter.Convert(floatLayout.Effects.Left, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(shapeEffectExtent, "t", (int)LengthUnitConverter.Convert(floatLayout.Effects.Top, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(shapeEffectExtent, "r", (int)LengthUnitConverter.Convert(floatLayout.Effects.Right, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(shapeEffectExtent, "b", (int)LengthUnitConverter.Convert(floatLayout.Effects.Bottom, LengthUnit.Point, LengthUnit.Emu));

                // Wrapping
                bool behindDoc = floatLayout.WrappingStyle == WrappingStyle.BehindText;
                DocXProperty.SetAttr(anchor1, "behindDoc", (bool)behindDoc);

                switch (floatLayout.WrappingStyle)
                {
                    case WrappingStyle.Square:
                        XElement shapeWrapSquare = xmlns.xe("wrapSquare", xmlns.wp);
                        // Square, Through, Tight and TopAndBottom all carry the same WrapSide
                        // value as wrapText.
                        DocXProperty.SetAttr(shapeWrapSquare, "wrapText", (WrapSide?)floatLayout.WrapSide);
                        anchor1.Add(shapeWrapSquare);
                        break;

                    case WrappingStyle.Through:
                        XElement shapeWrapThrough = xmlns.xe("wrapThrough", xmlns.wp);
                        DocXProperty.SetAttr(shapeWrapThrough, "wrapText", (WrapSide?)floatLayout.WrapSide);
                        // Through always uses the parameterless WriteWrapPolygon, regardless of
                        // any polygon stored on the layout.
                        shapeWrapThrough.Add(WriteWrapPolygon());
                        anchor1.Add(shapeWrapThrough);
                        break;

                    case WrappingStyle.Tight:
                        XElement shapeWrapTight = xmlns.xe("wrapTight", xmlns.wp);
                        DocXProperty.SetAttr(shapeWrapTight, "wrapText", (WrapSide?)floatLayout.WrapSide);
                        // Tight uses the layout's own polygon only when it has more than two
                        // points. For example, a two-point polygon falls back to the parameterless
                        // WriteWrapPolygon.
                        if (floatLayout.WrapPolygon.Length > 2)
                            shapeWrapTight.Add(WriteWrapPolygon(floatLayout.WrapPolygon));
                        else
                            shapeWrapTight.Add(WriteWrapPolygon());
                        anchor1.Add(shapeWrapTight);
                        break;

                    case WrappingStyle.TopAndBottom:
                        XElement shapeWrapTopBottom = xmlns.xe("wrapTopAndBottom", xmlns.wp);
                        DocXProperty.SetAttr(shapeWrapTopBottom, "wrapText", (WrapSide?)floatLayout.WrapSide);
                        anchor1.Add(shapeWrapTopBottom);
                        break;

                    case WrappingStyle.InFrontOfText:
                    case WrappingStyle.BehindText:
                    // BehindText, InFrontOfText and any unlisted style write wrapNone; for
                    // BehindText the behindDoc flag above carries the distinction.
                    default:
                        anchor1.Add(xmlns.xe("wrapNone", xmlns.wp));
                        break;
                }
            }

            // Drawing Object Non-Visual Properties
            XElement shapeDocPr = xmlns.xe("docPr", xmlns.wp);
            anchor1.Add(shapeDocPr);

            // qci gives each shape its docPr id and name. For example, with qci at 7 the shape
            // gets id 7 and name "Shape 7", and qci becomes 8.
            DocXProperty.SetAttr(shapeDocPr, "id", qci);
            DocXProperty.SetAttr(shapeDocPr, "name", "Shape " + qci.ToString());
            // descr is written only when a description exists.
            if (shapeBase.Description != null)
                DocXProperty.SetAttr(shapeDocPr, "descr", shapeBase.Description);
            // The counter is advanced before the content check below, so a shape that is later
            // dropped still uses up an id.
            qci++;

            // Graphic frame properties
            XElement shapeCNvGraphicFramePr = xmlns.xe("cNvGraphicFramePr", xmlns.wp);
            anchor1.Add(shapeCNvGraphicFramePr);

            // graphicFrameLocks is added only for floating layouts with AspectRatioLocked set;
            // otherwise cNvGraphicFramePr stays empty.
            if (shapeBase.Layout is FloatingLayout && ((FloatingLayout)shapeBase.Layout as FloatingLayout).AspectRatioLocked)
            {
                XElement shapeLocks = xmlns.xe("graphicFrameLocks", xmlns.a);
                shapeCNvGraphicFramePr.Add(shapeLocks);
                // Aspect Ratio Locked.
                DocXProperty.SetAttr(shapeLocks, "noChangeAspect", (bool)true);
            }

            XElement shapeGraphic = xmlns.xe("graphic", xmlns.a);
            anchor1.Add(shapeGraphic);

            XElement shapeGraphicData = xmlns.xe("graphicData", xmlns.a);
            shapeGraphic.Add(shapeGraphicData);
            // WriteShapeContent fills graphicData, and the result is checked right after.
            WriteShapeContent(shapeGraphicData, shapeBase);

            // If WriteShapeContent wrote no child elements, the method returns and the paragraph
            // gets no run and no drawing.
            if (shapeGraphicData.HasElements == false)
                return;

            // Run with drawing.
            XElement run = xmlns.xe_w("r");
            p.Add(run);

            // The run's character formatting is built first and added only when it has child
            // elements, so it comes before the AlternateContent in the run.
            XElement rPr = Write_RPr(shapeBase.CharacterFormat, null);
            if (rPr.HasElements)
                run.Add(rPr);

            run.Add(alternateContent);
        }

        /// <summary>
        /// Appends a w:sdtPr element to the given parent and fills it in a fixed order: run
        /// formatting, data binding, alias, appearance, color, placeholder flag, tag, temporary,
        /// id, lock and placeholder. Then one type-specific element is added for the control type.
        /// Optional values are written only when set, so an all-default control yields an sdtPr
        /// with few or no children.
        /// </summary>
        private void InsertStructuredDocumentTag(XElement p, ContentControlType controlType, ContentControlProperties properties)
        {
            XElement sdtPr = xmlns.xe_w("sdtPr");
            p.Add(sdtPr);

            // Run formatting is placed first in sdtPr, and only when it has child elements.
            XElement rPr = Write_RPr(properties.CharacterFormat, null);
            if (rPr.HasElements)
                sdtPr.Add(rPr);

            // The dataBinding element is built apart from sdtPr and added only if at least one of
            // prefixMappings, xpath or storeItemID was set. storeItemID needs both a custom XML
            // part and its Id.
            if (properties.XmlMapping != null)
            {
                XElement xmlMapping = xmlns.xe_w("dataBinding");
                if (properties.XmlMapping.PrefixMappings != null)
                    DocXProperty.SetAttr(xmlMapping, xmlns.w, "prefixMappings", properties.XmlMapping.PrefixMappings);
                if (properties.XmlMapping.XPath != null)
                    DocXProperty.SetAttr(xmlMapping, xmlns.w, "xpath", properties.XmlMapping.XPath);
                if (properties.XmlMapping.CustomXmlPart != null && properties.XmlMapping.CustomXmlPart.Id != null)
                    DocXProperty.SetAttr(xmlMapping, xmlns.w, "storeItemID", properties.XmlMapping.CustomXmlPart.Id);
                if (xmlMapping.HasAttributes)
                    sdtPr.Add(xmlMapping);
            }

            if (properties.Title != null)
                DocXProperty.AddValProperty(sdtPr, xmlns.w, "alias", properties.Title);

            // BoundingBox is never written; any other display mode becomes a w15:appearance
            // element whose val attribute uses the w15 namespace.
            if (properties.DisplayMode != ContentControlDisplayMode.BoundingBox)
                DocXProperty.AddValProperty(sdtPr, xmlns.w15, "appearance", xmlns.w15, (ContentControlDisplayMode?)properties.DisplayMode);

            // The w15:color element carries its val attribute in the w namespace and is written
            // only for a non-empty color.
            if (properties.Color.IsEmpty == false)
                DocXProperty.AddValProperty(sdtPr, xmlns.w15, "color", xmlns.w, (Color?)properties.Color);

            if (properties.IsShowingPlaceholderText)
                sdtPr.Add(xmlns.xe_w("showingPlcHdr"));

            if (properties.Tag != null)
                DocXProperty.AddValProperty(sdtPr, xmlns.w, "tag", properties.Tag);

            if (properties.RemoveWhenEdited)
                sdtPr.Add(xmlns.xe_w("temporary"));

            // Id is nullable; its underlying value is written only when present.
            if (properties.Id != null)
                DocXProperty.AddValProperty(sdtPr, xmlns.w, "id", properties.Id.Value);

            // The two lock flags combine into one value: both give sdtContentLocked, deleting
            // alone gives sdtLocked, editing alone gives contentLocked, and neither writes no lock
            // element.
            if (properties.LockDeleting && properties.LockEditing)
                DocXProperty.AddValProperty(sdtPr, xmlns.w, "lock", "sdtContentLocked");
            else if (properties.LockDeleting)
                DocXProperty.AddValProperty(sdtPr, xmlns.w, "lock", "sdtLocked");
            else if (properties.LockEditing)
                DocXProperty.AddValProperty(sdtPr, xmlns.w, "lock", "contentLocked");

            // Placeholder text is not written here. It is stored in the glossary document, which
            // is created on first use, and only the returned glossary part name is referenced
            // through docPart.
            if (string.IsNullOrEmpty(properties.PlaceholderText) == false)
            {
                XElement placeholder = xmlns.xe_w("placeholder");
                sdtPr.Add(placeholder);

                if (qbw.Glossary == null)
                    qbw.Glossary = new DocumentCore();
                DocXProperty.AddValProperty(placeholder, xmlns.w, "docPart", qbw.Glossary.GlossaryParts.GetOrAddPlaceholder(properties.PlaceholderText!).Name!);
            }

            // Only one type element is added and each case returns at once. A type not listed
            // here, through the default branch, leaves sdtPr without a type element.
            switch (controlType)
            {
                default:
                    return;

                case ContentControlType.Bibliography:
                    sdtPr.Add(xmlns.xe_w("bibliography"));
                    return;

                case ContentControlType.Date:
                    var date = xmlns.xe_w("date");
                    sdtPr.Add(date);
                    // Format and locale are optional. storeMappedDataAs and calendar are always
                    // written, even when they hold their enum defaults.
                    if (string.IsNullOrEmpty(properties.DateDisplayFormat) == false)
                        DocXProperty.AddValProperty(date, xmlns.w, "dateFormat", properties.DateDisplayFormat!);
                    if (properties.DateLocale != null)
                        DocXProperty.AddValProperty(date, xmlns.w, "lid", properties.DateLocale.Name);
                    DocXProperty.AddValProperty(date, xmlns.w, "storeMappedDataAs", (DateStorageFormat?)properties.DateStorageFormat);
                    DocXProperty.AddValProperty(date, xmlns.w, "calendar", (CalendarType?)properties.DateCalendarType);
                    // fullDate is converted to universal time before formatting, so it carries a
                    // literal T between date and time and a trailing Z.
                    DocXProperty.SetAttr(date, xmlns.w, "fullDate", properties.Date.ToUniversalTime().ToString(@"yyyy-MM-dd\THH:mm:ss\Z"));
                    return;

                case ContentControlType.Citation:
                    sdtPr.Add(xmlns.xe_w("citation"));
                    return;

                case ContentControlType.ComboBox:
                    var comboBox = xmlns.xe_w("comboBox");
                    sdtPr.Add(comboBox);
                    // lastValue is written only if the selected item is not null, is in ListItems
                    // and has a non-empty Value.
                    if (properties.SelectedListItem != null && properties.ListItems.Contains(properties.SelectedListItem) && string.IsNullOrEmpty(properties.SelectedListItem.Value) == false)
                        DocXProperty.SetAttr(comboBox, xmlns.w, "lastValue", properties.SelectedListItem.Value!);
                    // Items missing a DisplayName or Value are skipped. For example, three items
                    // where one has a null Value produce two listItem elements.
                    foreach (var item in properties.ListItems.Where(x => x.DisplayName != null && x.Value != null))
                    {
                        var listItem = xmlns.xe_w("listItem");
                        DocXProperty.SetAttr(listItem, xmlns.w, "displayText", item.DisplayName!);
                        DocXProperty.SetAttr(listItem, xmlns.w, "value", item.Value!);
                        comboBox.Add(listItem);
                    }
                    return;

                case ContentControlType.DropDownList:
                    var dropDownList = xmlns.xe_w("dropDownList");
                    sdtPr.Add(dropDownList);
                    // The drop-down list uses the same selection and item-filtering rules as the
                    // combo box above; only the wrapper element name differs.
                    if (properties.SelectedListItem != null && properties.ListItems.Contains(properties.SelectedListItem) && string.IsNullOrEmpty(properties.SelectedListItem.Value) == false)
                        DocXProperty.SetAttr(dropDownList, xmlns.w, "lastValue", properties.SelectedListItem.Value!);
                    foreach (var item in properties.ListItems.Where(x => x.DisplayName != null && x.Value != null))
                    {
                        var listItem = xmlns.xe_w("listItem");
                        DocXProperty.SetAttr(listItem, xmlns.w, "displayText", item.DisplayName!);
                        DocXProperty.SetAttr(listItem, xmlns.w, "value", item.Value!);
                        dropDownList.Add(listItem);
                    }
                    return;

                case ContentControlType.CheckBox:
                    var checkBox = xmlns.xe_w14("checkbox");
                    sdtPr.Add(checkBox);
                    // The checked state is always written, whether it is true or false.
                    DocXProperty.AddValProperty(checkBox, xmlns.w14, "checked", properties.Checked);
                    // A state symbol is written when it has a non-zero character or a font name.
                    // Its val is the character code in upper-case hex without padding, so 'A' (65)
                    // becomes "41".
                    if (properties.CheckedSymbol.Character != 0 || string.IsNullOrEmpty(properties.CheckedSymbol.FontName) == false)
                    {
                        var checkedState = xmlns.xe_w14("checkedState");
                        checkBox.Add(checkedState);
                        DocXProperty.SetValAttr(checkedState, xmlns.w14, ((int)properties.CheckedSymbol.Character).ToString(@"X"));
                        DocXProperty.SetAttr(checkedState, xmlns.w14, "font", properties.CheckedSymbol.FontName!);
                    }
                    if (properties.UncheckedSymbol.Character != 0 || string.IsNullOrEmpty(properties.UncheckedSymbol.FontName) == false)
                    {
                        var uncheckedState = xmlns.xe_w14("uncheckedState");
                        checkBox.Add(uncheckedState);
                        DocXProperty.SetValAttr(uncheckedState, xmlns.w14, ((int)properties.UncheckedSymbol.Character).ToString(@"X"));
                        DocXProperty.SetAttr(uncheckedState, xmlns.w14, "font", properties.UncheckedSymbol.FontName!);
                    }
                    return;

                // A gallery and a doc part object write the same three optional children; only the
                // wrapper differs, docPartList here and docPartObj below.
                case ContentControlType.BuildingBlockGallery:
                    var buildingBlockGallery = xmlns.xe_w("docPartList");
                    sdtPr.Add(buildingBlockGallery);
                    if (string.IsNullOrEmpty(properties.Gallery) == false)
                        DocXProperty.AddValProperty(buildingBlockGallery, xmlns.w, "docPartGallery", properties.Gallery!);
                    if (string.IsNullOrEmpty(properties.Category) == false)
                        DocXProperty.AddValProperty(buildingBlockGallery, xmlns.w, "docPartCategory", properties.Category!);
                    // docPartUnique is emitted only when Unique is true, so false is expressed by
                    // omitting the element.
                    if (properties.Unique)
                        DocXProperty.AddValProperty(buildingBlockGallery, xmlns.w, "docPartUnique", properties.Unique);
                    return;

                case ContentControlType.DocPartObj:
                    var buildingBlockObject = xmlns.xe_w("docPartObj");
                    sdtPr.Add(buildingBlockObject);
                    if (string.IsNullOrEmpty(properties.Gallery) == false)
                        DocXProperty.AddValProperty(buildingBlockObject, xmlns.w, "docPartGallery", properties.Gallery!);
                    if (string.IsNullOrEmpty(properties.Category) == false)
                        DocXProperty.AddValProperty(buildingBlockObject, xmlns.w, "docPartCategory", properties.Category!);
                    if (properties.Unique)
                        DocXProperty.AddValProperty(buildingBlockObject, xmlns.w, "docPartUnique", properties.Unique);
                    return;

                case ContentControlType.Equation:
                    sdtPr.Add(xmlns.xe_w("equation"));
                    return;

                case ContentControlType.Group:
                    sdtPr.Add(xmlns.xe_w("group"));
                    return;

                case ContentControlType.RichText:
                    sdtPr.Add(xmlns.xe_w("richText"));
                    return;

                // The repeating section lives in the w15 namespace, but its child val attributes
                // use the w namespace. Each child is written only when set or non-empty.
                case ContentControlType.RepeatingSection:
                    var repeatingSection = xmlns.xe_w15("repeatingSection");
                    sdtPr.Add(repeatingSection);
                    if (properties.LockAddDeleteSection)
                        DocXProperty.AddValProperty(repeatingSection, xmlns.w15, "doNotAllowInsertDeleteSection", xmlns.w, properties.LockAddDeleteSection);
                    if (string.IsNullOrEmpty(properties.SectionTitle) == false)
                        DocXProperty.AddValProperty(repeatingSection, xmlns.w15, "sectionTitle", xmlns.w, properties.SectionTitle!);
                    return;

                case ContentControlType.RepeatingSectionItem:
                    sdtPr.Add(xmlns.xe_w15("repeatingSectionItem"));
                    return;

                case ContentControlType.PlainText:
                    var text = xmlns.xe_w("text");
                    sdtPr.Add(text);
                    // multiLine is written as an attribute only when Multiline is true.
                    if (properties.Multiline)
                        DocXProperty.SetAttr(text, xmlns.w, "multiLine", true);
                    return;

                case ContentControlType.Picture:
                    sdtPr.Add(xmlns.xe_w("picture"));
                    return;
            }
        }

        /// <summary>
        /// Appends a revision marker element to the parent and returns it. The element name depends
        /// on the revision type: Insertion gives ins, Deletion gives del, MovedFrom gives moveFrom,
        /// and MovedTo or any other value gives moveTo.
        /// </summary>
        private XElement Write_RPr(XElement parent, Revision revision)
        {
            XElement rPr;
            switch (revision.RevisionType)
            {
                case RevisionType.Insertion:
                    rPr = xmlns.xe_w("ins");
                    break;

                case RevisionType.Deletion:
                    rPr = xmlns.xe_w("del");
                    break;

                case RevisionType.MovedFrom:
                    rPr = xmlns.xe_w("moveFrom");
                    break;

                default:
                    rPr = xmlns.xe_w("moveTo");
                    break;
            }
            parent.Add(rPr);

            // The id comes from the shared counter by post-increment. For example, with qcj at 4
            // this revision gets id 4 and the next one gets 5.
            DocXProperty.SetAttr(rPr, xmlns.w, "id", qcj++);
            DocXProperty.SetAttr(rPr, xmlns.w, "author", revision.Author!);
            DocXProperty.SetAttr(rPr, xmlns.w, "date", revision.DateTime.ToString(@"yyyy-MM-dd\THH:mm:ss\Z"));
            return rPr;
        }

        /// <summary>
        /// Writes the start of a moved range. MovedTo gives moveToRangeStart and any other type
        /// gives moveFromRangeStart. The caller supplies the id and name, and the shared revision
        /// counter is not used.
        /// </summary>
        private XElement Write_RPr(XElement parent, RevisionGroup revisionGroup, int groupID, string name)
        {
            XElement rPr = revisionGroup.RevisionType == RevisionType.MovedTo ?
                 xmlns.xe_w("moveToRangeStart") : xmlns.xe_w("moveFromRangeStart");

            parent.Add(rPr);

            DocXProperty.SetAttr(rPr, xmlns.w, "id", groupID);
            DocXProperty.SetAttr(rPr, xmlns.w, "author", revisionGroup.Author!);
            DocXProperty.SetAttr(rPr, xmlns.w, "name", name);
            return rPr;
        }

        /// <summary>
        /// Writes the matching end of a moved range with the same type rule as the start overload.
        /// The id comes from the caller, and the caller must pass the same groupID as the start so
        /// the two pair up.
        /// </summary>
        private XElement Write_RPr(XElement parent, RevisionGroup revisionGroup, int groupID)
        {
            XElement rPr = revisionGroup.RevisionType == RevisionType.MovedTo ?
                 xmlns.xe_w("moveToRangeEnd") : xmlns.xe_w("moveFromRangeEnd");
            DocXProperty.SetAttr(rPr, xmlns.w, "id", groupID);
            parent.Add(rPr);
            return rPr;
        }
    }
}
