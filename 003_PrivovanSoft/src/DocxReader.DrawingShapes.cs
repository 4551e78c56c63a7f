/*
 * Builds document shape objects from Word drawing XML. CreateShape picks a group, a plain shape or
 * a picture by element name, and ReadGroupChildren, ReadShapeContent and ReadPicture then fill it
 * in. ReadShapeFill copies outline and fill brushes from the reader's pens, brushes and
 * fillBrushes lists, and ReadTextBodyProperties sets text box layout. ReadAnchoredShape walks a
 * drawing's children to collect position, wrapping, size and description, and hands the first
 * graphic it finds to CreateShape before fitting the size to the shape's own aspect ratio and
 * attaching a floating or inline layout. ReadFillColor and ReadLineColor turn a theme color key
 * plus two opacity attributes into a concrete color by adjusting HSB brightness.
 */
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

using Point = PrivovanSoft.Document.Drawing.Point;
using Size = PrivovanSoft.Document.Drawing.Size;

internal sealed partial class DocxReader : DocumentLoaderBase
{
    #region OOXML Shape methods

    /// <summary>
    /// Fills a Picture from its element. The fill child is applied first, then each direct child is
    /// handled by local name and children with other names are ignored. Repeated children are each
    /// processed, so a later one overwrites the text settings or hyperlink set by an earlier one.
    /// </summary>
    private void ReadPicture(XElement element, Picture picture)
    {
        // The fill child is found by qualified name, so only a child in that namespace counts; the
        // picture is handed to ReadShapeFill through its Shape view.
        var shapeType = XmlHelper.FirstElement(element, XName.Get(StringTable.Z(-1806739983), WordNamespaces.e.NamespaceName));
        if (shapeType != null)
            ReadShapeFill(shapeType, (Shape)picture);

        foreach (XElement node in element.Elements())
        {
            switch (node.Name.LocalName)
            {
                case "imagedata":
                    // The single-argument ReadPicture overload builds the image data; a null
                    // result is dropped rather than added, so a picture can end up with no image
                    // at all.
                    ImageData image = ReadPicture(node);
                    if (image != null)
                        picture.Add(image);
                    break;

                case "shape":
                    // Shared shape children are parsed through the ShapeBase view of the picture;
                    // ReadShapeContent uses the same call for plain shapes.
                    this.ParseShapeChildren(node, (ShapeBase)picture);
                    break;

                case "textbox":
                    // The textbox child supplies the layout attributes of picture.Text and the
                    // textpath child supplies its content, so both branches write to the same
                    // ShapeText.
                    this.ReadTextBodyProperties(node, picture.Text);
                    break;

                case "textpath":
                    this.ReadTextBoxContent(node, picture.Text);
                    break;

                case "wrap":
                    // Only grandchildren of wrap whose local name matches the tested value are
                    // searched for hlinkClick; each link with an id replaces Hyperlink, so the
                    // last one wins.
                    foreach (XElement n in node.Elements())
                    {
                        if (n.Name.LocalName == StringTable.Z(-1806845093))
                        {
                            foreach (XElement link in n.Elements())
                            {
                                if (link.Name.LocalName == "hlinkClick")
                                {
                                    string hyperlinkId = ValueConverter.ReadAttribute<string>(link, WordNamespaces.k, "id");
                                    if (hyperlinkId != null)
                                    {
                                        // GetRelationship looks the id up in the main document
                                        // part's relationships, and System.IO.Packaging throws
                                        // when no relationship has that id, so a dangling id ends
                                        // the read with an exception.
                                        PackageRelationship rel = this.documentPart.GetRelationship(hyperlinkId);
                                        picture.Hyperlink = rel.TargetUri;
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Sets text layout on shapeText from attributes of element, falling back to fixed defaults
    /// when an attribute is missing. Anchoring, overflow, direction, wrapping, margins and rotation
    /// are therefore replaced on every call, while AutoFit changes only when a matching child
    /// exists.
    /// </summary>
    private void ReadTextBodyProperties(XElement element, ShapeText shapeText)
    {
        shapeText.Anchoring = ValueConverter.ReadAttributeByName<TextAnchoringType?>(element, StringTable.Z(-1806845250)) ?? TextAnchoringType.Top;
        shapeText.HorizontalOverflow = ValueConverter.ReadAttributeByName<TextHorizontalOverflowType?>(element, "horizontal-overflow") ?? TextHorizontalOverflowType.Overflow;
        shapeText.VerticalOverflow = ValueConverter.ReadAttributeByName<TextVerticalOverflowType?>(element, "vertical-overflow") ?? TextVerticalOverflowType.Overflow;

        var textDirection = ValueConverter.ReadAttributeByName<string>(element, "direction");
        // Three values map to top-to-bottom and one to bottom-to-top; a missing or unrecognised
        // direction falls back to left-to-right.
        if (textDirection == "direction" || textDirection == "tbRl" || textDirection == StringTable.Z(-1806845197))
            shapeText.TextDirection = TextDirection.TopToBottom;
        else if (textDirection == "btLr")
            shapeText.TextDirection = TextDirection.BottomToTop;
        else
            shapeText.TextDirection = TextDirection.LeftToRight;

        string fitShapeToText = ValueConverter.ReadAttributeByName<string>(element, "style:mso-fit-shape-to-text");
        // Wrapping stays on when the fit attribute is absent, empty or exactly "f"; any other
        // value, such as "t", turns it off.
        if (string.IsNullOrEmpty(fitShapeToText) || fitShapeToText == "f")
            shapeText.WrapText = true;
        else
            shapeText.WrapText = false;

        // Insets are read in EMU and converted at 12700 EMU per point, so the defaults give 91440
        // / 12700 = 7.2 pt on the left and top and 45720 / 12700 = 3.6 pt on the right and bottom.
        double marginLeft = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int?>(element, "inset-left") ?? 91440, LengthUnit.Emu);
        double marginRight = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int?>(element, "inset-right") ?? 45720, LengthUnit.Emu);
        double marginTop = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int?>(element, "inset-top") ?? 91440, LengthUnit.Emu);
        double marginBottom = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int?>(element, "inset-bottom") ?? 45720, LengthUnit.Emu);
        shapeText.Margins = new Padding(marginLeft, marginTop, marginRight, marginBottom);

        // AutoFit is set only by a matching child; with several matches the last one wins, and
        // with none the existing AutoFit value is left as it was.
        foreach (XElement textbox in element.Elements())
        {
            string name = textbox.Name.LocalName;
            if (name == "spAutoFit")
                shapeText.AutoFit = ShapeAutoFit.FitShapeToText;
            else if (name == StringTable.Z(-1806845419))
                shapeText.AutoFit = ShapeAutoFit.FitTextToShape;
        }

        // RotateWithShape is the negation of the rotate-shape attribute, so it ends up true
        // whenever that attribute does not read as true.
        shapeText.RotateWithShape = ValueConverter.ReadAttributeByName<bool>(element, "rotate-shape") == false;
    }

    /// <summary>
    /// For each recognised child of element, replaces the shape's outline or fill with a copy of an
    /// entry from the reader's style lists, chosen by an index taken from the type attribute. An
    /// out-of-range index leaves the shape unchanged for that child. When a brush was set, the
    /// child's own color is then written into it.
    /// </summary>
    private void ReadShapeFill(XElement element, Shape shape)
    {
        foreach (XElement node in element.Elements())
        {
            Brush brush = null;
            switch (node.Name.LocalName)
            {
                case "fill":
                    // Subtracting one makes the index 0-based, so type 1 selects pens[0] and type
                    // 0 gives -1, which the range check skips.
                    int penIndex = ValueConverter.ReadAttributeByName<int>(node, "type") - 1;
                    if (penIndex >= 0 && penIndex < pens.Count)
                    {
                        shape.SetOutline(pens[penIndex].Clone());
                        // brush now refers to the outline's fill, so the color step after the
                        // switch recolors the outline.
                        brush = shape.Outline.Fill;
                    }
                    break;

                case "stroke":
                    // Values above 1000 index brushes after subtracting 1001, so type 1003 selects
                    // brushes[2]. Values up to 1000 index fillBrushes 1-based, so type 3 selects
                    // fillBrushes[2].
                    int fillIndex = ValueConverter.ReadAttributeByName<int>(node, "type");
                    if (fillIndex > 1000)
                    {
                        fillIndex -= 1001;
                        if (fillIndex >= 0 && fillIndex < brushes.Count)
                        {
                            // PasteDeepCopyIn is given the target shape, and its result becomes
                            // the fill that brush then refers to for the color step.
                            shape.SetFill(brushes[fillIndex].PasteDeepCopyIn(shape));
                            brush = shape.Fill;
                        }
                    }
                    else
                    {
                        // Albeit type value is 0 based, but index 0 - means no index.
                        if (fillIndex > 0 && fillIndex <= fillBrushes.Count)
                        {
                            shape.SetFill(fillBrushes[fillIndex - 1].PasteDeepCopyIn(shape));
                            brush = shape.Fill;
                        }
                    }
                    break;
            }

            // The color is parsed from the first child element of node and written only when the
            // chosen brush is a SolidColorBrush; other brush kinds keep the color of the list
            // entry they came from.
            if (brush != null)
            {
                var value = this.ParseColor(node.Elements().FirstOrDefault(), WordNamespaces.g, false);
                // We are able to change only Solid brush.
                if (brush is SolidColorBrush)
                    (brush as SolidColorBrush).Color = value;
            }
        }
    }

    /// <summary>
    /// Reads a plain shape the way ReadPicture reads a picture, but without image data or
    /// hyperlinks, and it looks up its fill child in a different namespace.
    /// </summary>
    private void ReadShapeContent(XElement element, Shape shape)
    {
        var wordArt = XmlHelper.FirstElement(element, XName.Get(StringTable.Z(-1806739983), WordNamespaces.M.NamespaceName));
        if (wordArt != null)
            this.ReadShapeFill(wordArt, shape);
        foreach (XElement textPath in element.Elements())
        {
            switch (textPath.Name.LocalName)
            {
                case "shape":
                    this.ParseShapeChildren(textPath, (ShapeBase)shape);
                    break;
                case "textbox":
                    this.ReadTextBodyProperties(textPath, shape.Text);
                    break;
                case "textpath":
                    this.ReadTextBoxContent(textPath, shape.Text);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the group's children in document order. A shapetype child is parsed into the group
    /// and returns an offset that is subtracted from the position of every child created after it.
    /// Children that come before it are shifted by (0, 0), so element order matters.
    /// </summary>
    private void ReadGroupChildren(XElement element, ShapeGroup shapeGroup)
    {
        Point locationMin = new Point(0, 0);

        foreach (XElement node in element.Elements())
        {
            switch (node.Name.LocalName)
            {
                case "shapetype":
                    locationMin = this.ParseShapeChildren(node, (ShapeBase)shapeGroup);
                    break;
                default:
                    string name = node.Name.LocalName;
                    // Children with either of these two names are skipped and produce no child
                    // shape.
                    if (name == StringTable.Z(-1806845373) || name == StringTable.Z(-1806845093))
                        break;
                    // Nested groups recurse here: CreateShape returns a ShapeGroup whose children
                    // were read by another ReadGroupChildren call, and unknown names return null
                    // and are dropped.
                    var childShape = this.CreateShape(node);
                    if (childShape != null)
                    {
                        // The cast relies on CreateShape building every shape with a GroupLayout.
                        // For example, with an offset of (100, 50), a child read at (130, 80) is
                        // stored at (30, 30).
                        var gl = (GroupLayout)childShape.Layout;
                        gl.Position = new Point(gl.Position.X - locationMin.X, gl.Position.Y - locationMin.Y);
                        shapeGroup.ChildShapes.Add(childShape);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Maps an element's local name to a new shape with a GroupLayout at the origin and fills it
    /// from the element. Any name not listed returns null, which both callers treat as nothing to
    /// add.
    /// </summary>
    private ShapeBase CreateShape(XElement element)
    {
        string name = element.Name.LocalName;
        if (name == "group" || name == StringTable.Z(-1806844504))
        {
            ShapeGroup group = new ShapeGroup(this.document, new GroupLayout(new Point(), new Size()));
            this.ReadGroupChildren(element, group);
            return group;
        }
        if (name == "shape" || name == "rect")
        {
            Shape shape = new Shape(this.document, new GroupLayout(new Point(), new Size()));
            // The outline fill is cleared before reading, so the shape gets a visible outline only
            // if ReadShapeContent sets one from the style lists.
            shape.Outline.Fill.SetEmpty();
            this.ReadShapeContent(element, shape);
            return shape;
        }
        if (name == "image")
        {
            Picture picture = new Picture(this.document, new GroupLayout(new Point(), new Size()));
            this.ReadPicture(element, picture);
            return picture;
        }
        return null;
    }
    #endregion
    #region HF movies helpers

    /// <summary>
    /// Reads one drawing and returns the shape built from its first recognised graphic. It gets a
    /// FloatingLayout when the wrapper element has the tested name and an InlineLayout otherwise.
    /// Returns null when the drawing has no child element or no graphic that CreateShape
    /// recognises.
    /// </summary>
    private ShapeBase ReadAnchoredShape(XElement vmlElement)
    {
        XElement vmlObjectWraper = vmlElement.Elements().FirstOrDefault();
        if (vmlObjectWraper == null)
            return null;

        FloatingLayout floatingLayout = null;
        bool inFrontOfText = false;
        // Only this wrapper gets a floating layout; every case below that writes to floatingLayout
        // checks for null, so an inline wrapper ignores them.
        if (vmlObjectWraper.Name.LocalName == StringTable.Z(-1806845250))
        {
            floatingLayout = new FloatingLayout(new HorizontalPosition(), new VerticalPosition(), new Size());
            floatingLayout.AllowOverlap = ValueConverter.ReadAttributeByName<bool>(vmlObjectWraper, "o-allowoverlap");
            // wrapcoords chooses between behind and in front of text; any wrap child met later in
            // the walk overwrites this style.
            if (ValueConverter.ReadAttributeByName<bool>(vmlObjectWraper, "wrapcoords"))
                floatingLayout.WrappingStyle = WrappingStyle.BehindText;
            else
                floatingLayout.WrappingStyle = WrappingStyle.InFrontOfText;
            floatingLayout.LayoutInCell = ValueConverter.ReadAttributeByName<bool>(vmlObjectWraper, "o-allowincell");
            floatingLayout.ZOrder = ValueConverter.ReadAttributeByName<int>(vmlObjectWraper, "style:z-index");

            // The inset mode flag is kept for the o-insetmode child below, which places the shape
            // at fixed page offsets only when this flag is true.
            inFrontOfText = ValueConverter.ReadAttributeByName<bool>(vmlObjectWraper, "o-insetmode");
            double marginLeftTop = LengthUnitConverter.ToPoints((int)ValueConverter.ReadAttributeByName<long>(vmlObjectWraper, "inset-x"), LengthUnit.Emu);
            double marginLeftBottom = LengthUnitConverter.ToPoints((int)ValueConverter.ReadAttributeByName<long>(vmlObjectWraper, "inset-y"), LengthUnit.Emu);
            double marginRightTop = LengthUnitConverter.ToPoints((int)ValueConverter.ReadAttributeByName<long>(vmlObjectWraper, "inset-x-right"), LengthUnit.Emu);
            double marginRightBottom = LengthUnitConverter.ToPoints((int)ValueConverter.ReadAttributeByName<long>(vmlObjectWraper, "inset-y-bottom"), LengthUnit.Emu);
            // The four insets are mapped into the Padding in the order x, y, x-right, y-bottom.
            // Keep that order in step with the Padding constructor.
            floatingLayout.DistanceFromText = new Padding(marginLeftTop, marginLeftBottom, marginRightTop, marginRightBottom);
        }

        ShapeBase autoShapeObject = null;
        Size vmlObjectSize = new Size(0, 0);
        string imgDescr = null;
        // The walk is iterative. node moves across siblings, and entering an AlternateContent
        // branch pushes that element so the walk resumes with its next sibling once the branch
        // runs out. Only the wrapper's direct children and chosen branches are visited, and other
        // elements are not descended into.
        XNode node = vmlObjectWraper.FirstNode;
        var stack = new Stack<XNode>();
        while (true)
        {
            // A null node means the current sibling list is exhausted; an empty stack means the
            // top level is finished too.
            if (node == null)
            {
                if (stack.Count == 0)
                    break;
                node = stack.Pop().NextNode;
                continue;
            }

            XElement element = node as XElement;
            // Text, comments and other non-element nodes are skipped.
            if (element == null)
            {
                node = node.NextNode;
                continue;
            }

            if (element.Name.Namespace.Equals(WordNamespaces.D))
            {
                switch (element.Name.LocalName)
                {
                    case "o-insetmode":
                        // Both offsets are converted from EMU and anchored to the page, replacing
                        // positions set earlier in the walk; hr or vr children met later can still
                        // replace them.
                        if (floatingLayout != null && inFrontOfText)
                        {
                            double simpleHOffset = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int>(element, StringTable.Z(-1806815685)), LengthUnit.Emu);
                            var simpleHPosition = new HorizontalPosition(simpleHOffset, LengthUnit.Point, HorizontalPositionAnchor.Page);
                            double simpleVOffset = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int>(element, StringTable.Z(-1806856137)), LengthUnit.Emu);
                            var simpleVPosition = new VerticalPosition(simpleVOffset, LengthUnit.Point, VerticalPositionAnchor.Page);
                            floatingLayout.HorizontalPosition = simpleHPosition;
                            floatingLayout.VerticalPosition = simpleVPosition;
                        }
                        break;

                    // [Start] HorizontalPositioning

                    case "hr":
                        if (floatingLayout == null)
                            break;

                        // The anchor defaults to Page when relto is missing. If the first child
                        // gives a position type, that type is used; otherwise the position is an
                        // offset in points, which stays 0 when there are no children.
                        var hPositionAnchor = ValueConverter.ReadAttributeByName<HorizontalPositionAnchor?>(element, "relto") ?? HorizontalPositionAnchor.Page;
                        HorizontalPositionType? hPositionType = null;
                        double offset = 0;
                        if (element.HasElements)
                        {
                            XElement firstChile = element.Elements().FirstOrDefault();
                            if (firstChile != null)
                            {
                                if (firstChile.Name.LocalName == "pctHorzPosition")
                                    hPositionType = ValueConverter.Parse<HorizontalPositionType?>(firstChile.Value);
                                else if (firstChile.Name.LocalName == "posOffset")
                                    offset = LengthUnitConverter.ToPoints(ValueConverter.Parse<int>(element.Value), LengthUnit.Emu);
                            }
                        }
                        if (hPositionType.HasValue)
                            floatingLayout.HorizontalPosition = new HorizontalPosition(hPositionType.GetValueOrDefault(), hPositionAnchor);
                        else
                            floatingLayout.HorizontalPosition = new HorizontalPosition(offset, LengthUnit.Point, hPositionAnchor);
                        break;

                    // [End] HorizontalPositioning

                    // [Start] VerticalPositioning

                    case "vr":
                        if (floatingLayout == null)
                            break;
                        // Vertical positioning mirrors the horizontal case: Page is the default
                        // anchor, and the offset stays 0 unless a child supplies one.
                        var vSoPositionAnchor = ValueConverter.ReadAttributeByName<VerticalPositionAnchor?>(element, "relto") ?? VerticalPositionAnchor.Page;
                        VerticalPositionType? vPositionType = null;
                        double vOffset = 0;
                        if (element.HasElements)
                        {
                            XElement firstChile = element.Elements().FirstOrDefault();
                            if (firstChile != null)
                            {
                                if (firstChile.Name.LocalName == "pctHorzPosition")
                                    vPositionType = ValueConverter.Parse<VerticalPositionType?>(firstChile.Value);
                                else if (firstChile.Name.LocalName == "posOffset")
                                    vOffset = LengthUnitConverter.ToPoints(ValueConverter.Parse<int>(element.Value), LengthUnit.Emu);
                            }
                        }
                        if (vPositionType.HasValue)
                            floatingLayout.VerticalPosition = new VerticalPosition(vPositionType.GetValueOrDefault(), vSoPositionAnchor);
                        else
                            floatingLayout.VerticalPosition = new VerticalPosition(vOffset, LengthUnit.Point, vSoPositionAnchor);
                        break;

                    // [End] VerticalPositioning

                    case "ext":
                        // Extents are in EMU, so cx = 914400 gives 914400 / 12700 = 72 pt. This
                        // size is provisional and is adjusted to the shape's aspect ratio after
                        // the walk.
                        double dmlWidth = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int>(element, "cx"), LengthUnit.Emu);
                        double dmlHeight = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int>(element, "cy"), LengthUnit.Emu);
                        vmlObjectSize = new Size(dmlWidth, dmlHeight);
                        break;

                    case "effectExtent":
                        // The four effect extents are stored as a Padding in left, top, right,
                        // bottom order, and only for floating drawings.
                        if (floatingLayout != null)
                        {
                            double dmlMarginLeft = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int>(element, "l"), LengthUnit.Emu);
                            double dmlMarginTop = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int>(element, "t"), LengthUnit.Emu);
                            double dmlMarginRight = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int>(element, "r"), LengthUnit.Emu);
                            double dmlMargintBottom = LengthUnitConverter.ToPoints(ValueConverter.ReadAttributeByName<int>(element, "b"), LengthUnit.Emu);

                            floatingLayout.Effects = new Padding(dmlMarginLeft, dmlMarginTop, dmlMarginRight, dmlMargintBottom);
                        }
                        break;

                    case "docPr":
                        // The description is copied onto the shape at the end, and only when the
                        // attribute was present.
                        imgDescr = ValueConverter.ReadAttributeByName<string>(element, "descr");
                        break;

                    // [Start] Wrapping style

                    case "wrapSquare":
                        // Each wrap element sets both the style and the side, using Both when
                        // wrapText is missing; if several appear, the last one in the walk wins.
                        if (floatingLayout != null)
                        {
                            floatingLayout.WrappingStyle = WrappingStyle.Square;
                            floatingLayout.WrapSide = ValueConverter.ReadAttributeByName<WrapSide?>(element, "wrapText") ?? WrapSide.Both;
                        }
                        break;

                    case "wrapThrough":
                        if (floatingLayout != null)
                        {
                            floatingLayout.WrappingStyle = WrappingStyle.Through;
                            floatingLayout.WrapSide = ValueConverter.ReadAttributeByName<WrapSide?>(element, "wrapText") ?? WrapSide.Both;
                        }
                        break;

                    case "wrapTight":
                        if (floatingLayout != null)
                        {
                            floatingLayout.WrappingStyle = WrappingStyle.Tight;
                            floatingLayout.WrapSide = ValueConverter.ReadAttributeByName<WrapSide?>(element, "wrapText") ?? WrapSide.Both;

                            // The polygon comes from a qualified wrapPolygon child or, failing
                            // that, from any child with local name wrap; with neither, WrapPolygon
                            // is left unchanged.
                            XElement wrapPolygonDml = XmlHelper.FirstElement(element, XName.Get("wrapPolygon", WordNamespaces.D.NamespaceName));
                            if (wrapPolygonDml == null)
                                wrapPolygonDml = element.Elements().FirstOrDefault(x => x.Name.LocalName == "wrap");

                            if (wrapPolygonDml != null)
                                floatingLayout.WrapPolygon = this.ParsePolygonPoints(wrapPolygonDml);
                        }
                        break;

                    case "wrapTopAndBottom":
                        if (floatingLayout != null)
                        {
                            floatingLayout.WrappingStyle = WrappingStyle.TopAndBottom;
                            floatingLayout.WrapSide = ValueConverter.ReadAttributeByName<WrapSide?>(element, "wrapText") ?? WrapSide.Both;
                        }
                        break;

                    case "cNvGraphicFramePr":
                        if (floatingLayout != null)
                        {
                            // Only the first graphicFrameLocks child is read; without one,
                            // AspectRatioLocked keeps its previous value.
                            XElement locks = XmlHelper.FirstElement(element, XName.Get("graphicFrameLocks", WordNamespaces.k.NamespaceName));
                            if (locks != null)
                                floatingLayout.AspectRatioLocked = ValueConverter.ReadAttributeByName<bool>(locks, "noChangeAspect");
                        }
                        break;
                }
            }
            else if (element.Name.Namespace.Equals(WordNamespaces.k))
            {
                // Only the first element in this namespace whose graphicData has a child element
                // produces a shape; once autoShapeObject is set, later graphics are ignored.
                if (autoShapeObject == null)
                {
                    var graphicData = element.Elements(XName.Get("graphicData", WordNamespaces.k.NamespaceName)).FirstOrDefault();
                    if (graphicData != null)
                    {
                        var shape = graphicData.Elements().FirstOrDefault();
                        if (shape != null)
                            autoShapeObject = CreateShape(shape);
                    }
                }
            }
            else if (element.Name.LocalName == "AlternateContent")
            {
                // A Choice is taken only when its Requires value is non-empty and is a key of
                // WordNamespaces.Q; other Choices are skipped. Whichever comes first in document
                // order, a qualifying Choice or a Fallback, is entered. If neither is found, the
                // AlternateContent element is passed over like any other.
                XElement drawingElement = null;
                foreach (XElement item in element.Elements())
                {
                    if (item.Name.LocalName == "Choice")
                    {
                        var requires = ValueConverter.ReadAttributeByName<string>(item, "Requires");
                        if (string.IsNullOrEmpty(requires) || !WordNamespaces.Q.ContainsKey(requires))
                            continue;

                        drawingElement = item;
                        break;
                    }
                    if (item.Name.LocalName == "Fallback")
                    {
                        drawingElement = item;
                        break;
                    }
                }
                if (drawingElement != null)
                {
                    // The AlternateContent element itself is pushed, not the branch, so popping it
                    // continues with the sibling after AlternateContent.
                    stack.Push(element);
                    node = drawingElement.FirstNode;
                    continue;
                }
            }

            node = node.NextNode;
        }

        // The shorter side of the provisional size is kept and the longer one is recomputed from
        // the shape's own ratio. Extents of 200 x 100 pt with a shape layout of 40 x 30 give 100 *
        // 40 / 30 ≈ 133.3, so the size becomes 133.3 x 100. A zero shape dimension leaves the
        // extents as read.
        if (autoShapeObject != null)
        {
            Size objectSize = autoShapeObject.Layout.Size;

            //if width > height
            if (vmlObjectSize.Height < vmlObjectSize.Width)
            {
                if (objectSize.Height != 0)
                    vmlObjectSize = new Size(vmlObjectSize.Height * objectSize.Width / objectSize.Height, vmlObjectSize.Height);
            }
            else
            {
                if (objectSize.Width != 0)
                    vmlObjectSize = new Size(vmlObjectSize.Width, vmlObjectSize.Width * objectSize.Height / objectSize.Width);
            }
            // The floating layout receives the final size and replaces the GroupLayout that
            // CreateShape gave the shape; without a floating layout, an InlineLayout of that size
            // is used.
            if (floatingLayout != null)
            {
                floatingLayout.Size = vmlObjectSize;
                autoShapeObject.Layout = floatingLayout;
            }
            else
            {
                autoShapeObject.Layout = new InlineLayout(vmlObjectSize);
            }
            if (imgDescr != null)
                autoShapeObject.Description = imgDescr;

            return autoShapeObject;
        }
        return null;
    }

    /// <summary>
    /// Returns null when the color attribute is missing or is not a key of themeColors. Otherwise
    /// the theme color is adjusted in HSB, first by opacity and then by o:opacity when each is
    /// present, and hue and saturation are carried through unchanged.
    /// </summary>
    private Color? ReadFillColor(XElement e)
    {
        var color = ValueConverter.ReadAttribute<ThemeColorKey?>(e, WordNamespaces.gje, "color");

        if (color.HasValue && themeColors.TryGetValue(color.Value, out Color bkrColor))
        {
            // VML has own notion of opacity value and different way of applying it.
            string opacity = ValueConverter.ReadAttribute<string>(e, WordNamespaces.gje, "opacity");

            if (!string.IsNullOrEmpty(opacity))
            {
                // The attribute is read as a hex byte and scales brightness down: "80" is 128,
                // giving 128 / 255 ≈ 0.50, which roughly halves b.
                double vmlOpacity = ValueConverter.ParseHexInt(opacity) / 255.0;
                ColorConverter.ToHsb(bkrColor, out double h, out double s, out double b);
                b *= vmlOpacity;
                bkrColor = ColorConverter.FromHsb(h, s, b);
            }

            string bkrOpacity = ValueConverter.ReadAttribute<string>(e, WordNamespaces.gje, "o:opacity");
            if (!string.IsNullOrEmpty(bkrOpacity))
            {
                double vmlBkrOpacity = ValueConverter.ParseHexInt(bkrOpacity) / 255.0;
                ColorConverter.ToHsb(bkrColor, out double h, out double s, out double b);
                // This blend moves brightness toward full rather than toward zero: with an opacity
                // of 0.5, b = 0.4 becomes 0.4 * 0.5 + 0.5 = 0.7.
                b = b * vmlBkrOpacity + (1.0 - vmlBkrOpacity);
                bkrColor = ColorConverter.FromHsb(h, s, b);
            }

            return bkrColor;
        }
        return null;
    }

    /// <summary>
    /// Uses the same theme lookup and the same two brightness adjustments in the same order as
    /// ReadFillColor, so a change to either formula should be checked against the other method.
    /// </summary>
    private Color? ReadLineColor(XElement e)
    {
        var color = ValueConverter.ReadAttribute<ThemeColorKey?>(e, WordNamespaces.gje, "color");

        if (color.HasValue && themeColors.TryGetValue(color.Value, out Color bkrColor))
        {
            // Override color by opacity attribute.
            // VML has own notion of opacity value and different way of applying it.
            string opacity = ValueConverter.ReadAttribute<string>(e, WordNamespaces.gje, "opacity");

            if (!string.IsNullOrEmpty(opacity))
            {
                double vmlOpacity = ValueConverter.ParseHexInt(opacity) / 255.0;
                ColorConverter.ToHsb(bkrColor, out double h, out double s, out double b);
                b *= vmlOpacity;
                bkrColor = ColorConverter.FromHsb(h, s, b);
            }

            // Override color by o:opacity attribute.
            string bkrOpacity = ValueConverter.ReadAttribute<string>(e, WordNamespaces.gje, "o:opacity");
            if (!string.IsNullOrEmpty(bkrOpacity))
            {
                double vmlBkrOpacity = ValueConverter.ParseHexInt(bkrOpacity) / 255.0;
                ColorConverter.ToHsb(bkrColor, out double h, out double s, out double b);
                b = b * vmlBkrOpacity + (1.0 - vmlBkrOpacity);
                bkrColor = ColorConverter.FromHsb(h, s, b);
            }

            return bkrColor;
        }
        return null;
    }
    #endregion
}
