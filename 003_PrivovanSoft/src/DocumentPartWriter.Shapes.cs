/*
 * Serializes drawing shapes into DrawingML XML for the document part being written, converting
 * lengths from points to EMUs and angles to 60000ths of a degree. WriteShape is the entry point:
 * it dispatches on group, picture or plain shape and recurses into group children. For each of
 * them it calls WriteTransform and WriteShapeFill to fill the properties element, and
 * WriteShapeFill in turn emits geometry (preset, or custom through WriteCustomGeometry and
 * WritePoint), fill and outline. The commentCounter field is shared state: it supplies the id and
 * name suffix for nested shapes and pictures and grows by one after each use, so ids follow write
 * order. CreateDefaultPathList and CreatePolygonPath build standalone path elements from fixed or
 * given points.
 */
using System;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed partial class DocumentPartWriter : RtfWriterBase
{
    /// <summary>
    /// Appends one point child to parent, with x and y converted from points to EMUs (12700 per
    /// point) and truncated to int; for example (1.5, 2) becomes x=19050, y=25400. Callers add
    /// several points in a row, so the order of calls is the order of points in the output.
    /// </summary>
    private void WritePoint(XElement parent, Point point)
    {
        XElement item = WordNamespaces.Z(StringTable.Z(-1806751983), WordNamespaces.k);
        parent.Add(item);
        ValueConverter.WriteAttributeNoNamespace(item, "x", (int)LengthUnitConverter.Convert(point.X, LengthUnit.Point, LengthUnit.Emu));
        ValueConverter.WriteAttributeNoNamespace(item, "y", (int)LengthUnitConverter.Convert(point.Y, LengthUnit.Point, LengthUnit.Emu));
    }

    /// <summary>
    /// Writes the container element, then one a:path per CustomPath, each sized w and h in EMUs; a
    /// 100 x 50 pt path gives w=1270000, h=635000. Path elements become child commands in
    /// enumeration order, each carrying its points through WritePoint.
    /// </summary>
    private void WriteCustomGeometry(XElement parent, CustomGeometry geometry)
    {
        XElement item = WordNamespaces.Z(StringTable.Z(-1806852546), WordNamespaces.k);
        parent.Add(item);
        foreach (CustomPath item2 in geometry)
        {
            XElement item3 = WordNamespaces.Z("a" + ":path", WordNamespaces.k);
            ValueConverter.WriteAttributeNoNamespace(item3, "w", (int)LengthUnitConverter.Convert(item2.Size.Width, LengthUnit.Point, LengthUnit.Emu));
            ValueConverter.WriteAttributeNoNamespace(item3, "h", (int)LengthUnitConverter.Convert(item2.Size.Height, LengthUnit.Point, LengthUnit.Emu));
            item.Add(item3);
            foreach (PathElement item4 in item2)
            {
                // ElementType picks both the child name and the cast, so an element whose type
                // disagrees with its class throws InvalidCastException; a type outside these six
                // cases adds no child.
                switch (item4.ElementType)
                {
                    case PathElementType.MoveTo:
                        {
                            XElement item7 = WordNamespaces.Z("a" + ":moveTo", WordNamespaces.k);
                            item3.Add(item7);
                            WritePoint(item7, ((PathMoveTo)item4).Point);
                            break;
                        }
                    case PathElementType.LineTo:
                        {
                            XElement item6 = WordNamespaces.Z("a" + ":lnTo", WordNamespaces.k);
                            item3.Add(item6);
                            WritePoint(item6, ((PathLineTo)item4).Point);
                            break;
                        }
                    case PathElementType.CubicBezierTo:
                        {
                            XElement item5 = WordNamespaces.Z("a" + ":cubicBezTo", WordNamespaces.k);
                            item3.Add(item5);
                            // Both control points come before the end point, in the order the
                            // three WritePoint calls run.
                            WritePoint(item5, ((PathCubicBezierTo)item4).ControlPoint1);
                            WritePoint(item5, ((PathCubicBezierTo)item4).ControlPoint2);
                            WritePoint(item5, ((PathCubicBezierTo)item4).EndPoint);
                            break;
                        }
                    case PathElementType.QuadBezierTo:
                        {
                            XElement item8 = WordNamespaces.Z("a" + ":quadBezTo", WordNamespaces.k);
                            item3.Add(item8);
                            WritePoint(item8, ((PathQuadBezierTo)item4).ControlPoint);
                            WritePoint(item8, ((PathQuadBezierTo)item4).EndPoint);
                            break;
                        }
                    case PathElementType.ArcTo:
                        {
                            XElement item9 = WordNamespaces.Z("a" + ":arcTo", WordNamespaces.k);
                            item3.Add(item9);
                            PathArcTo pathArcTo = (PathArcTo)item4;
                            ValueConverter.WriteAttributeNoNamespace(item9, "wR", (int)LengthUnitConverter.Convert(pathArcTo.ArcWidthRadius, LengthUnit.Point, LengthUnit.Emu));
                            ValueConverter.WriteAttributeNoNamespace(item9, "hR", (int)LengthUnitConverter.Convert(pathArcTo.ArcHeightRadius, LengthUnit.Point, LengthUnit.Emu));
                            // Angles are multiplied by 60000, the DrawingML unit of 1/60000
                            // degree, and truncated: a 90 degree start gives stAng=5400000 and a
                            // -45.5 degree swing gives swAng=-2730000.
                            ValueConverter.WriteAttributeNoNamespace(item9, "stAng", (int)(pathArcTo.ArcStartAngle * 60000.0));
                            ValueConverter.WriteAttributeNoNamespace(item9, "swAng", (int)(pathArcTo.ArcSwingAngle * 60000.0));
                            break;
                        }
                    case PathElementType.Close:
                        // Close carries no point, so only an empty child is appended.
                        item3.Add(WordNamespaces.Z("a" + ":close", WordNamespaces.k));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Builds the a:xfrm element shared by groups, pictures and shapes: rotation, flips, an offset
    /// only for shapes inside a group, the extent, and for groups the child coordinate frame.
    /// </summary>
    private void WriteTransform(XElement parent, ShapeBase shapeBase)
    {
        XElement item = WordNamespaces.Z("a" + ":xfrm", WordNamespaces.k);
        parent.Add(item);
        // Rotation in degrees times 60000, truncated; 30 degrees gives rot=1800000. The attribute
        // is written even when the rotation is zero.
        ValueConverter.WriteAttributeNoNamespace(item, "rot", (int)(shapeBase.Rotation * 60000.0));
        // The flags are tested separately, so a value with both bits yields both flipH and flipV;
        // without a bit, that attribute is left out.
        if ((shapeBase.FlipOrientation & FlipOrientation.Horizontal) == FlipOrientation.Horizontal)
        {
            ValueConverter.WriteAttributeNoNamespace(item, "flipH", (bool?)true);
        }

        if ((shapeBase.FlipOrientation & FlipOrientation.Vertical) == FlipOrientation.Vertical)
        {
            ValueConverter.WriteAttributeNoNamespace(item, "flipV", (bool?)true);
        }

        // Only non-top-level shapes get a:off, and their Layout must be a GroupLayout or the cast
        // throws. Top-level shapes carry no offset here.
        if (!shapeBase.IsTopLevel)
        {
            GroupLayout groupLayout = (GroupLayout)shapeBase.Layout;
            XElement xElement2 = WordNamespaces.Z("a" + ":off", WordNamespaces.k);
            item.Add(xElement2);
            ValueConverter.WriteAttributeNoNamespace(xElement2, "x", (int)LengthUnitConverter.Convert(groupLayout.Position.X, LengthUnit.Point, LengthUnit.Emu));
            ValueConverter.WriteAttributeNoNamespace(xElement2, "y", (int)LengthUnitConverter.Convert(groupLayout.Position.Y, LengthUnit.Point, LengthUnit.Emu));
        }

        // The extent comes from Layout.Size for every kind of shape; 72 x 36 pt gives cx=914400,
        // cy=457200.
        Size size = shapeBase.Layout.Size;
        XElement xElement4 = WordNamespaces.Z("a" + ":ext", WordNamespaces.k);
        item.Add(xElement4);
        ValueConverter.WriteAttributeNoNamespace(xElement4, "cx", (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Emu));
        ValueConverter.WriteAttributeNoNamespace(xElement4, "cy", (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Emu));
        // A group maps its children's space from 0,0 with size ChildSize, so offsets written by
        // the nested calls are read in that frame; chOff and chExt are appended after off and ext.
        if (shapeBase is ShapeGroup)
        {
            ShapeGroup shapeGroup = shapeBase as ShapeGroup;
            XElement xElement3 = WordNamespaces.Z("a" + ":chOff", WordNamespaces.k);
            item.Add(xElement3);
            ValueConverter.WriteAttributeNoNamespace(xElement3, "x", 0);
            ValueConverter.WriteAttributeNoNamespace(xElement3, "y", 0);
            XElement xElement5 = WordNamespaces.Z("a" + ":chExt", WordNamespaces.k);
            item.Add(xElement5);
            ValueConverter.WriteAttributeNoNamespace(xElement5, "cx", (int)LengthUnitConverter.Convert(shapeGroup.ChildSize.Width, LengthUnit.Point, LengthUnit.Emu));
            Size childSize = shapeGroup.ChildSize;
            ValueConverter.WriteAttributeNoNamespace(xElement5, "cy", (int)LengthUnitConverter.Convert(childSize.Height, LengthUnit.Point, LengthUnit.Emu));
        }
    }

    /// <summary>
    /// Appends geometry, fill and outline to a shape-properties element. Geometry and outline apply
    /// only to Shape instances, so groups and pictures get only the fill part.
    /// </summary>
    private void WriteShapeFill(XElement parent, ShapeBase shapeBase)
    {
        if (shapeBase is Shape)
        {
            Shape shape = shapeBase as Shape;
            // Preset geometry writes the figure as prst and lets WriteGeometry add its content
            // inside a:prstGeom.
            if (shape.Geometry.IsPreset)
            {
                XElement xElement = WordNamespaces.Z("a" + ":prstGeom", WordNamespaces.k);
                parent.Add(xElement);
                ValueConverter.WriteAttributeNoNamespace(xElement, "prst", (Figure?)((PresetGeometry)shape.Geometry).Figure);
                WriteGeometry(xElement, shape.Geometry);
            }
            else
            {
                // Custom geometry children go in this order: whatever WriteGeometry adds, then the
                // optional text rect, then the path list from WriteCustomGeometry, so rect always
                // stays ahead of the paths.
                CustomGeometry customGeometry = (CustomGeometry)shape.Geometry;
                XElement item = WordNamespaces.Z("a" + ":custGeom", WordNamespaces.k);
                parent.Add(item);
                WriteGeometry(item, shape.Geometry);
                if (customGeometry.TextBoundingBox.HasValue)
                {
                    XElement item2 = WordNamespaces.Z("a" + ":rect", WordNamespaces.k);
                    item.Add(item2);
                    Rectangle value = customGeometry.TextBoundingBox.Value;
                    // Each edge of the text box is converted on its own; a box with Left 5 and
                    // Right 95 pt gives l=63500 and r=1206500.
                    ValueConverter.WriteAttributeNoNamespace(item2, "l", (int)LengthUnitConverter.Convert(value.Left, LengthUnit.Point, LengthUnit.Emu));
                    ValueConverter.WriteAttributeNoNamespace(item2, "t", (int)LengthUnitConverter.Convert(value.Top, LengthUnit.Point, LengthUnit.Emu));
                    ValueConverter.WriteAttributeNoNamespace(item2, "r", (int)LengthUnitConverter.Convert(value.Right, LengthUnit.Point, LengthUnit.Emu));
                    ValueConverter.WriteAttributeNoNamespace(item2, "b", (int)LengthUnitConverter.Convert(value.Bottom, LengthUnit.Point, LengthUnit.Emu));
                }

                WriteCustomGeometry(item, customGeometry);
            }
        }

        {
            // An empty fill is written as a:noFill rather than left out. A brush type that none of
            // the branches below matches adds no fill element at all.
            if (shapeBase.Fill.IsEmpty)
            {
                parent.Add(WordNamespaces.Z("a" + ":noFill", WordNamespaces.k));
            }
            else if (shapeBase.Fill is SolidColorBrush)
            {
                XElement item2 = WordNamespaces.Z("a" + ":solidFill", WordNamespaces.k);
                Color color = ((SolidColorBrush)shapeBase.Fill).Color;
                // An automatic color has no fixed value, so white is written in its place.
                WriteColor(item2, color.IsAuto ? Color.White : color);
                parent.Add(item2);
            }
            else if (shapeBase.Fill is PictureFillBrush)
            {
                XElement item2 = WordNamespaces.Z("a" + ":blipFill", WordNamespaces.k);
                WriteImageData(item2, ((PictureFillBrush)shapeBase.Fill).ImageData);
                parent.Add(item2);
            }
            else if (shapeBase.Fill is GradientColorBrush)
            {
                XElement item2 = WordNamespaces.Z("a" + ":gradFill", WordNamespaces.k);
                WriteGradientFill(item2, (GradientColorBrush)shapeBase.Fill);
                parent.Add(item2);
            }

            // The outline is written only when its fill is non-empty, so a shape with an empty
            // outline fill gets nothing from WritePen.
            if (shapeBase is Shape)
            {
                Shape shape = shapeBase as Shape;
                if (!shape.Outline.Fill.IsEmpty)
                {
                    WritePen(parent, shape.Outline);
                }
            }
        }
    }

    /// <summary>
    /// Wraps the blocks in an a:txBody element, built without a namespace argument, and hands that
    /// element to the three-argument overload with false. When called from WriteShape, it ends up
    /// inside the p:txBody created there.
    /// </summary>
    private void WriteBlocks(XElement parent, BlockCollection blocks)
    {
        XElement item = WordNamespaces.Z("a" + ":txBody");
        parent.Add(item);
        WriteBlocks(item, blocks, false);
    }

    /// <summary>
    /// Sets the a:bodyPr attributes from ShapeText; anchor and overflow values are passed to
    /// ValueConverter as nullable enums.
    /// </summary>
    private void WriteTextBodyProperties(XElement element, ShapeText text)
    {
        ValueConverter.WriteAttributeNoNamespace(element, "anchor", (TextAnchoringType?)text.Anchoring);
        ValueConverter.WriteAttributeNoNamespace(element, "horzOverflow", (TextHorizontalOverflowType?)text.HorizontalOverflow);
        ValueConverter.WriteAttributeNoNamespace(element, "vertOverflow", (TextVerticalOverflowType?)text.VerticalOverflow);
        // Text direction maps to vert: TopToBottom gives vert, BottomToTop gives vert270 and any
        // other value gives horz, so vert is always written.
        switch (text.TextDirection)
        {
            case TextDirection.TopToBottom:
                ValueConverter.WriteAttributeNoNamespace(element, "vert", "vert");
                break;
            case TextDirection.BottomToTop:
                ValueConverter.WriteAttributeNoNamespace(element, "vert", "vert270");
                break;
            default:
                ValueConverter.WriteAttributeNoNamespace(element, "vert", "horz");
                break;
        }

        // wrap and upright are written only when they differ from the case of wrapped text that
        // rotates with the shape.
        if (!text.WrapText)
        {
            ValueConverter.WriteAttributeNoNamespace(element, "wrap", "none");
        }

        if (!text.RotateWithShape)
        {
            ValueConverter.WriteAttributeNoNamespace(element, "upright", true);
        }

        // Margins become insets in EMUs; a 9 pt left margin gives lIns=114300.
        ValueConverter.WriteAttributeNoNamespace(element, "lIns", (int)LengthUnitConverter.Convert(text.Margins.Left, LengthUnit.Point, LengthUnit.Emu));
        ValueConverter.WriteAttributeNoNamespace(element, "tIns", (int)LengthUnitConverter.Convert(text.Margins.Top, LengthUnit.Point, LengthUnit.Emu));
        ValueConverter.WriteAttributeNoNamespace(element, "rIns", (int)LengthUnitConverter.Convert(text.Margins.Right, LengthUnit.Point, LengthUnit.Emu));
        ValueConverter.WriteAttributeNoNamespace(element, "bIns", (int)LengthUnitConverter.Convert(text.Margins.Bottom, LengthUnit.Point, LengthUnit.Emu));
        // Only these two fit modes add a child; any other AutoFit value leaves bodyPr without an
        // autofit element.
        switch (text.AutoFit)
        {
            case ShapeAutoFit.FitTextToShape:
                element.Add(WordNamespaces.Z("a" + ":normAutofit", WordNamespaces.k));
                break;
            case ShapeAutoFit.FitShapeToText:
                element.Add(WordNamespaces.Z("a" + ":spAutoFit", WordNamespaces.k));
                break;
        }
    }

    /// <summary>
    /// Writes one shape and, for groups, all descendants depth first. At most one of the group,
    /// picture and shape branches runs, and an object of none of these kinds writes nothing.
    /// </summary>
    private void WriteShape(XElement parent, ShapeBase shapeBase)
    {
        if (shapeBase is ShapeGroup)
        {
            XElement xElement;
            // A top-level group uses another outer element and sets an attribute on parent to the
            // namespace name instead. Only nested groups get a p:cNvPr with an id and a Group
            // name, for example id 4 and Group 4, after which commentCounter moves to 5.
            if (shapeBase.ParentGroup == null)
            {
                xElement = WordNamespaces.Z(StringTable.Z(-1806844494), WordNamespaces.t);
                ValueConverter.WriteAttributeNoNamespace(parent, StringTable.Z(-1806850577), WordNamespaces.t.NamespaceName);
            }
            else
            {
                xElement = WordNamespaces.Z("p" + ":grpSp", WordNamespaces.t);
                XElement item = WordNamespaces.Z("p" + ":cNvPr", WordNamespaces.t);
                xElement.Add(item);
                ValueConverter.WriteAttributeNoNamespace(item, "id", commentCounter);
                ValueConverter.WriteAttributeNoNamespace(item, "name", "Group " + commentCounter);
                commentCounter++;
            }

            // Group properties come before the children: cNvGrpSpPr, then grpSpPr with transform
            // and fill, then each child written recursively into the same element, so child ids
            // are taken after this group's id.
            parent.Add(xElement);
            xElement.Add(WordNamespaces.Z("p" + ":cNvGrpSpPr", WordNamespaces.t));
            XElement xElement2 = WordNamespaces.Z("p" + ":grpSpPr", WordNamespaces.t);
            xElement.Add(xElement2);
            WriteTransform(xElement2, shapeBase);
            WriteShapeFill(xElement2, shapeBase as ShapeGroup);
            foreach (ShapeBase item2 in (shapeBase as ShapeGroup).ChildShapes)
            {
                WriteShape(xElement, item2);
            }

            // Returning here keeps a group from also falling into the picture or shape branches.
            return;
        }

        Picture picture = shapeBase as Picture;
        {
            if (picture != null)
            {
                // A picture with no image data writes nothing and leaves commentCounter unchanged.
                if (picture.ImageData.Format == PictureFormat.Empty)
                {
                    return;
                }

                // SVG data goes through ImageExtensions.ConvertFormat to PNG before the blip is
                // written, and the result is passed to picture.Z.
                if (picture.ImageData.Format == PictureFormat.Svg)
                {
                    picture.Z(ImageExtensions.ConvertFormat(picture.ImageData, PictureFormat.Png, 100));
                }

                XElement xElement3 = WordNamespaces.Z("p" + ":pic", WordNamespaces.e);
                // Only a top-level picture sets the namespace attribute on parent, but a picture
                // gets cNvPr whether or not it is nested, unlike groups and shapes.
                if (shapeBase.ParentGroup == null)
                {
                    ValueConverter.WriteAttributeNoNamespace(parent, StringTable.Z(-1806850577), WordNamespaces.e.NamespaceName);
                }

                parent.Add(xElement3);
                XElement xElement4 = WordNamespaces.Z("p" + ":nvPicPr", WordNamespaces.e);
                xElement3.Add(xElement4);
                XElement xElement5 = WordNamespaces.Z("p" + ":cNvPr", WordNamespaces.e);
                xElement4.Add(xElement5);
                ValueConverter.WriteAttributeNoNamespace(xElement5, "id", commentCounter);
                // The name joins the runtime type name with the counter, for example Picture 7.
                ValueConverter.WriteAttributeNoNamespace(xElement5, "name", shapeBase.GetType().Name + " " + commentCounter);
                if (picture.Hyperlink != null)
                {
                    // When no relationship matches the hyperlink the lookup gives null, and the
                    // hyperlink element is left out.
                    PackageRelationship packageRelationship = currentPart.GetRelationships().FirstOrDefault(relationship => relationship.TargetUri.Equals(picture.Hyperlink));
                    if (packageRelationship != null)
                    {
                        XElement item4 = WordNamespaces.Z("a" + ":hlinkClick", WordNamespaces.k);
                        xElement5.Add(item4);
                        ValueConverter.WriteAttribute(item4, WordNamespaces.gjg, "id", packageRelationship.Id);
                    }
                }

                // The counter moves on only after the id, the name and any hyperlink are written,
                // so all of them share one number.
                commentCounter++;
                xElement4.Add(WordNamespaces.Z("p" + ":cNvPicPr", WordNamespaces.e));
                // blipFill comes before spPr. WriteShapeFill sees a non-Shape here, so it adds
                // only the fill element, without geometry or outline.
                XElement item5 = WordNamespaces.Z("a" + ":blipFill", WordNamespaces.e);
                xElement3.Add(item5);
                WriteImageData(item5, picture.ImageData);
                XElement item2 = WordNamespaces.Z("p" + ":spPr", WordNamespaces.e);
                xElement3.Add(item2);
                WriteTransform(item2, shapeBase);
                WriteShapeFill(item2, shapeBase);
                return;
            }
        }

        {
            if (shapeBase is Shape)
            {
                Shape shape = shapeBase as Shape;
                XElement xElement3 = WordNamespaces.Z("p" + ":sp", WordNamespaces.M);
                parent.Add(xElement3);
                // A top-level shape only sets the namespace attribute on parent and gets no cNvPr;
                // a nested one gets an id and a name made of a prefix plus the counter.
                if (shapeBase.ParentGroup == null)
                {
                    ValueConverter.WriteAttributeNoNamespace(parent, StringTable.Z(-1806850577), WordNamespaces.M.NamespaceName);
                }
                else
                {
                    XElement xElement2 = WordNamespaces.Z("p" + ":cNvPr", WordNamespaces.M);
                    xElement3.Add(xElement2);
                    ValueConverter.WriteAttributeNoNamespace(xElement2, "id", commentCounter);
                    ValueConverter.WriteAttributeNoNamespace(xElement2, "name", StringTable.Z(-1806835929) + commentCounter);
                    commentCounter++;
                }

                XElement xElement4 = WordNamespaces.Z("p" + ":cNvSpPr", WordNamespaces.M);
                xElement3.Add(xElement4);
                XElement xElement5 = WordNamespaces.Z("p" + ":spPr", WordNamespaces.M);
                xElement3.Add(xElement5);
                WriteTransform(xElement5, shape);
                WriteShapeFill(xElement5, shape);
                // txBox and the text body appear only when the shape has blocks; text with no
                // blocks leaves both out.
                if (shape.Text.Blocks.Count > 0)
                {
                    ValueConverter.WriteAttributeNoNamespace(xElement4, "txBox", true);
                    XElement xElement6 = WordNamespaces.Z("p" + ":txBody", WordNamespaces.M);
                    xElement3.Add(xElement6);
                    WriteBlocks(xElement6, shape.Text.Blocks);
                }

                // bodyPr is written for every shape, with or without text, and is appended after
                // any text body.
                XElement xElement7 = WordNamespaces.Z("a" + ":bodyPr", WordNamespaces.M);
                WriteTextBodyProperties(xElement7, shape.Text);
                xElement3.Add(xElement7);
            }
        }
    }

    /// <summary>
    /// Builds a path element with a first child and four more children sharing one name, holding
    /// (0,0), (0,21600), (21600,21600), (21600,0) and back to (0,0). The points trace the corners
    /// of a square 21600 units on a side and end where they started. An attribute named from the
    /// string table is set to false on the path.
    /// </summary>
    private XElement CreateDefaultPathList()
    {
        XElement xElement = WordNamespaces.Z(StringTable.Z(-1806856389), WordNamespaces.D);
        ValueConverter.WriteAttributeNoNamespace(xElement, StringTable.Z(-1806835968), (bool?)false);
        XElement xElement2 = WordNamespaces.Z(StringTable.Z(-1806761955), WordNamespaces.D);
        xElement.Add(xElement2);
        ValueConverter.WriteAttributeNoNamespace(xElement2, "x", (int?)0);
        ValueConverter.WriteAttributeNoNamespace(xElement2, "y", (int?)0);
        XElement xElement3 = WordNamespaces.Z(StringTable.Z(-1806845588), WordNamespaces.D);
        xElement.Add(xElement3);
        ValueConverter.WriteAttributeNoNamespace(xElement3, "x", (int?)0);
        ValueConverter.WriteAttributeNoNamespace(xElement3, "y", (int?)21600);
        XElement xElement4 = WordNamespaces.Z(StringTable.Z(-1806845588), WordNamespaces.D);
        xElement.Add(xElement4);
        ValueConverter.WriteAttributeNoNamespace(xElement4, "x", (int?)21600);
        ValueConverter.WriteAttributeNoNamespace(xElement4, "y", (int?)21600);
        XElement xElement5 = WordNamespaces.Z(StringTable.Z(-1806845588), WordNamespaces.D);
        xElement.Add(xElement5);
        ValueConverter.WriteAttributeNoNamespace(xElement5, "x", (int?)21600);
        ValueConverter.WriteAttributeNoNamespace(xElement5, "y", (int?)0);
        XElement xElement6 = WordNamespaces.Z(StringTable.Z(-1806845588), WordNamespaces.D);
        xElement.Add(xElement6);
        ValueConverter.WriteAttributeNoNamespace(xElement6, "x", (int?)0);
        ValueConverter.WriteAttributeNoNamespace(xElement6, "y", (int?)0);
        return xElement;
    }

    /// <summary>
    /// Builds the same kind of path from the given points: points[0] becomes the first child and
    /// each later point one more child, with coordinates multiplied by 2268 and truncated, so (1.5,
    /// 2) gives x=3402, y=4536. An empty array throws IndexOutOfRangeException at points[0], a
    /// single point yields only the first child, and the start point is not repeated at the end.
    /// </summary>
    private XElement CreatePolygonPath(Point[] points)
    {
        XElement xElement = WordNamespaces.Z(StringTable.Z(-1806856389), WordNamespaces.D);
        ValueConverter.WriteAttributeNoNamespace(xElement, StringTable.Z(-1806835968), (bool?)false);
        XElement xElement2 = WordNamespaces.Z(StringTable.Z(-1806761955), WordNamespaces.D);
        xElement.Add(xElement2);
        ValueConverter.WriteAttributeNoNamespace(xElement2, "x", (int?)(int)(points[0].X * 2268.0));
        ValueConverter.WriteAttributeNoNamespace(xElement2, "y", (int?)(int)(points[0].Y * 2268.0));
        for (int i = 1; i < points.Length; i++)
        {
            XElement xElement3 = WordNamespaces.Z(StringTable.Z(-1806845588), WordNamespaces.D);
            xElement.Add(xElement3);
            ValueConverter.WriteAttributeNoNamespace(xElement3, "x", (int?)(int)(points[i].X * 2268.0));
            ValueConverter.WriteAttributeNoNamespace(xElement3, "y", (int?)(int)(points[i].Y * 2268.0));
        }

        return xElement;
    }
}
