/*
 * Turns the shape model into DrawingML XML for the DOCX writer. WriteShape picks a group, picture
 * or plain shape element and recurses into group children. Each branch then writes a transform
 * through the ShapeBase overload of WriteElement and calls WriteShapeProperties, which writes
 * geometry, fill and outline in that order. Lengths go from points to EMU and are truncated to
 * int, and angles are multiplied by 60000. The instance counter ngz supplies the id and name of
 * each non-visual properties element and is incremented after use, so the order of writing decides
 * the numbering.
 */
using System;
using System.Text;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;


namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXWriter : IDocumentWriter
    {
        /// <summary>
        /// Appends an a:pathLst to the given element and writes one a:path into it for each
        /// CustomPath. Each path element becomes one child chosen by its ElementType. A type the
        /// switch does not list writes nothing and is dropped without error.
        /// </summary>
        private void WriteElement(XElement path, CustomGeometry g)
        {
            XElement pathList = xmlns.xe("pathLst", xmlns.a);
            path.Add(pathList);

            foreach (CustomPath cp in g)
            {
                XElement pathLst = xmlns.xe("path", xmlns.a);
                // The path's width and height become the path's coordinate space. The (int) cast
                // truncates any fractional EMU toward zero.
                DocXProperty.SetAttr(pathLst, "w", (int)LengthUnitConverter.Convert(cp.Size.Width, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(pathLst, "h", (int)LengthUnitConverter.Convert(cp.Size.Height, LengthUnit.Point, LengthUnit.Emu));
                pathList.Add(pathLst);

                foreach (PathElement pe in cp)
                {
                    // The `as` casts below depend on ElementType matching the object's runtime
                    // class. On a mismatch, null reaches the Point overload instead of a point.
                    switch (pe.ElementType)
                    {
                        case PathElementType.MoveTo:
                            {
                                XElement moveTo = xmlns.xe("moveTo", xmlns.a);
                                pathLst.Add(moveTo);
                                // The point is passed to the WriteElement overload that takes a
                                // Point, with the new a:moveTo element as its parent.
                                WriteElement(moveTo, (pe as PathMoveTo).Point);
                                break;
                            }
                        case PathElementType.LineTo:
                            {
                                XElement lnTo = xmlns.xe("lnTo", xmlns.a);
                                pathLst.Add(lnTo);
                                WriteElement(lnTo, (pe as PathLineTo).Point);
                                break;
                            }
                        case PathElementType.CubicBezierTo:
                            {
                                XElement cubicBezTo = xmlns.xe("cubicBezTo", xmlns.a);
                                pathLst.Add(cubicBezTo);
                                // DrawingML reads the three points by position: first control
                                // point, second control point, then end point. Reordering these
                                // calls changes the curve.
                                WriteElement(cubicBezTo, (pe as PathCubicBezierTo).ControlPoint1);
                                WriteElement(cubicBezTo, (pe as PathCubicBezierTo).ControlPoint2);
                                WriteElement(cubicBezTo, (pe as PathCubicBezierTo).EndPoint);
                                break;
                            }
                        case PathElementType.QuadBezierTo:
                            {
                                XElement quadBezTo = xmlns.xe("quadBezTo", xmlns.a);
                                pathLst.Add(quadBezTo);
                                // The order here is the single control point, then the end point.
                                WriteElement(quadBezTo, (pe as PathQuadBezierTo).ControlPoint);
                                WriteElement(quadBezTo, (pe as PathQuadBezierTo).EndPoint);
                                break;
                            }
                        case PathElementType.ArcTo:
                            {
                                XElement arcTo = xmlns.xe("arcTo", xmlns.a);
                                pathLst.Add(arcTo);
                                // This case uses a direct cast, so a mismatched element throws
                                // InvalidCastException here instead of passing null on.
                                PathArcTo pArc = (PathArcTo)pe;
                                DocXProperty.SetAttr(arcTo, "wR", (int)LengthUnitConverter.Convert(pArc.ArcWidthRadius, LengthUnit.Point, LengthUnit.Emu));
                                DocXProperty.SetAttr(arcTo, "hR", (int)LengthUnitConverter.Convert(pArc.ArcHeightRadius, LengthUnit.Point, LengthUnit.Emu));
                                // The angle is multiplied into 60000ths of a degree, so a start
                                // angle of 90 becomes 5400000 and 45.5 becomes 2730000. The cast
                                // then truncates any remainder.
                                DocXProperty.SetAttr(arcTo, "stAng", (int)(pArc.ArcStartAngle * 60000));
                                DocXProperty.SetAttr(arcTo, "swAng", (int)(pArc.ArcSwingAngle * 60000));
                                break;
                            }
                        case PathElementType.Close:
                            {
                                XElement close = xmlns.xe("close", xmlns.a);
                                pathLst.Add(close);
                                break;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the a:xfrm transform under the given element. The rotation is always written,
        /// even when it is 0. Flips are written only when set. An offset is written only for shapes
        /// inside a group, and the extent is always written. Groups also get a child offset and a
        /// child extent.
        /// </summary>
        private void WriteElement(XElement xframe, ShapeBase sb)
        {
            XElement xfrm = xmlns.xe("xfrm", xmlns.a);
            xframe.Add(xfrm);

            // Rotation
            DocXProperty.SetAttr(xfrm, "rot", (int)(sb.Rotation * 60000));
            // Flips
            if ((sb.FlipOrientation & FlipOrientation.Horizontal) == FlipOrientation.Horizontal)
                DocXProperty.SetAttr(xfrm, "flipH", true);
            // Each flag is tested on its own, so a value with both bits set writes both flipH and
            // flipV.
            if ((sb.FlipOrientation & FlipOrientation.Vertical) == FlipOrientation.Vertical)
                DocXProperty.SetAttr(xfrm, "flipV", true);

            // Group shape's offset
            if (sb.IsTopLevel == false)
            {
                XElement off = xmlns.xe("off", xmlns.a);
                xfrm.Add(off);
                // Only nested shapes reach this line, and the cast requires their Layout to be a
                // GroupLayout, otherwise it throws. Top-level shapes get no a:off here.
                GroupLayout l = (GroupLayout)sb.Layout;
                DocXProperty.SetAttr(off, "x", (int)LengthUnitConverter.Convert(l.Position.X, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(off, "y", (int)LengthUnitConverter.Convert(l.Position.Y, LengthUnit.Point, LengthUnit.Emu));
            }

            // Shape's extent in document
            Size size = sb.Layout.Size;
            XElement ext = xmlns.xe("ext", xmlns.a);
            xfrm.Add(ext);
            // For example, a layout width of 100 points is converted to EMU and truncated to an
            // int for cx.
            DocXProperty.SetAttr(ext, "cx", (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(ext, "cy", (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Emu));

            if (sb is ShapeGroup)
            {
                ShapeGroup sg = sb as ShapeGroup;

                // Group shape's child offset and child extent
                XElement chOff = xmlns.xe("chOff", xmlns.a);
                xfrm.Add(chOff);
                // The child offset is fixed at the origin, so child positions are read from 0,0 in
                // a space of size chExt that is mapped onto ext.
                DocXProperty.SetAttr(chOff, "x", 0);
                DocXProperty.SetAttr(chOff, "y", 0);

                XElement chExt = xmlns.xe("chExt", xmlns.a);
                xfrm.Add(chExt);
                DocXProperty.SetAttr(chExt, "cx", (int)LengthUnitConverter.Convert(sg.ChildSize.Width, LengthUnit.Point, LengthUnit.Emu));
                DocXProperty.SetAttr(chExt, "cy", (int)LengthUnitConverter.Convert(sg.ChildSize.Height, LengthUnit.Point, LengthUnit.Emu));
            }
        }
        /// <summary>
        /// Only Shape instances get geometry. Every shape gets a fill entry, and only Shape
        /// instances get an outline. The appends follow the order xfrm, geometry, fill, ln that the
        /// spPr schema expects, so callers must write the transform into spPr before calling this.
        /// </summary>
        private void WriteShapeProperties(XElement spPr, ShapeBase shape)
        {
            if (shape is Shape)
            {
                Shape s = shape as Shape;
                if (s.Geometry.IsPreset == true)
                {
                    XElement prstGeom = xmlns.xe("prstGeom", xmlns.a);
                    spPr.Add(prstGeom);
                    DocXProperty.SetAttr(prstGeom, "prst", ((PresetGeometry)s.Geometry).Figure);
                    // The adjust values go inside a:prstGeom, right after the preset name is set.
                    WriteShapeAdjustValues(prstGeom, s.Geometry);
                }
                else
                {
                    CustomGeometry cg = s.Geometry as CustomGeometry;
                    XElement custGeom = xmlns.xe("custGeom", xmlns.a);
                    spPr.Add(custGeom);

                    // The adjust values are written first. The optional text rectangle and the
                    // path list follow them, matching the custGeom child order.
                    WriteShapeAdjustValues(custGeom, s.Geometry);
                    if(cg.TextBoundingBox.HasValue == true)
                    {
                        // The element written here is a:rect. Its l/t/r/b edges mark where text
                        // sits inside the custom shape.
                        XElement cxnLst = xmlns.xe("rect", xmlns.a);
                        custGeom.Add(cxnLst);
                        Rectangle r = cg.TextBoundingBox.Value;
                        DocXProperty.SetAttr(cxnLst, "l", (int)LengthUnitConverter.Convert(r.Left, LengthUnit.Point, LengthUnit.Emu));
                        DocXProperty.SetAttr(cxnLst, "t", (int)LengthUnitConverter.Convert(r.Top, LengthUnit.Point, LengthUnit.Emu));
                        DocXProperty.SetAttr(cxnLst, "r", (int)LengthUnitConverter.Convert(r.Right, LengthUnit.Point, LengthUnit.Emu));
                        DocXProperty.SetAttr(cxnLst, "b", (int)LengthUnitConverter.Convert(r.Bottom, LengthUnit.Point, LengthUnit.Emu));
                    }
                    WriteElement(custGeom, cg);
                }
            }
            // An empty fill writes a:noFill. A non-empty fill that is neither a solid brush nor a
            // picture brush writes no fill element at all.
            if (shape.Fill.IsEmpty == true)
            {
                XElement noFill = xmlns.xe("noFill", xmlns.a);
                spPr.Add(noFill);
            }
            else
            {
                if (shape.Fill is SolidColorBrush)
                {
                    XElement solidFill = xmlns.xe("solidFill", xmlns.a);
                    Color color = (shape.Fill as SolidColorBrush).Color;
                    // An automatic colour is written as white, because the automatic colour is not
                    // passed to the colour writer.
                    WriteElement(solidFill, color.IsAuto ? Color.White : color);
                    spPr.Add(solidFill);
                }
                else if (shape.Fill is PictureFillBrush)
                {
                    XElement blipFill = xmlns.xe("blipFill", xmlns.a);
                    // The picture brush's image data is written through the same WriteElement
                    // overload used for a picture's own blipFill.
                    WriteElement(blipFill, (shape.Fill as PictureFillBrush).ImageData);
                    spPr.Add(blipFill);
                }
            }
            if (shape is Shape)
            {
                Shape s = shape as Shape;
                // An outline is written only when its fill is not empty. Otherwise spPr gets no
                // outline element.
                if (s.Outline.Fill.IsEmpty == false)
                {
                    WriteElement(spPr, s.Outline);
                }
            }
        }
        /// <summary>
        /// Wraps the blocks in a w:txbxContent element and passes them to the block writer with
        /// false as its third argument.
        /// </summary>
        private void WriteElement(XElement wsp, BlockCollection blocks)
        {
            XElement txbxContent = xmlns.xe_w("txbxContent");
            wsp.Add(txbxContent);
            WriteElement(txbxContent, blocks, false);
        }
        /// <summary>
        /// Sets the bodyPr attributes for anchoring, overflow, direction, wrapping, uprightness and
        /// insets. It adds an autofit child only for the two listed AutoFit values. Any other
        /// AutoFit value leaves bodyPr without an autofit child.
        /// </summary>
        private void WriteElement(XElement wsp, ShapeText shapeText)
        {
            DocXProperty.SetAttr(wsp, "anchor", shapeText.Anchoring);
            DocXProperty.SetAttr(wsp, "horzOverflow", shapeText.HorizontalOverflow);
            DocXProperty.SetAttr(wsp, "vertOverflow", shapeText.VerticalOverflow);
            // TopToBottom maps to "vert" and BottomToTop to "vert270". Every other direction is
            // written as "horz".
            switch (shapeText.TextDirection)
            {
                case TextDirection.TopToBottom:
                    DocXProperty.SetAttr(wsp, "vert", "vert");
                    break;
                case TextDirection.BottomToTop:
                    DocXProperty.SetAttr(wsp, "vert", "vert270");
                    break;
                default:
                    DocXProperty.SetAttr(wsp, "vert", "horz");
                    break;
            }
            // "wrap" is written only to turn wrapping off. When WrapText is true the attribute is
            // left out.
            if (!shapeText.WrapText)
                DocXProperty.SetAttr(wsp, "wrap", "none");
            // "upright" is set only when the text should not rotate with the shape.
            if(!shapeText.RotateWithShape)
                DocXProperty.SetAttr(wsp, "upright", true);

            // The four margins become insets in EMU, truncated the same way as the other lengths.
            DocXProperty.SetAttr(wsp, "lIns", (int)LengthUnitConverter.Convert(shapeText.Margins.Left, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(wsp, "tIns", (int)LengthUnitConverter.Convert(shapeText.Margins.Top, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(wsp, "rIns", (int)LengthUnitConverter.Convert(shapeText.Margins.Right, LengthUnit.Point, LengthUnit.Emu));
            DocXProperty.SetAttr(wsp, "bIns", (int)LengthUnitConverter.Convert(shapeText.Margins.Bottom, LengthUnit.Point, LengthUnit.Emu));

            switch (shapeText.AutoFit)
            {
                case ShapeAutoFit.FitTextToShape:
                    wsp.Add(xmlns.xe("normAutofit", xmlns.a));
                    break;
                case ShapeAutoFit.FitShapeToText:
                    wsp.Add(xmlns.xe("txSpAutoFit", xmlns.a));
                    break;
            }
        }
        /// <summary>
        /// Appends one shape to framePr, dispatching in this order: group, picture, plain shape. A
        /// shape matching none of these writes nothing. Top-level shapes set framePr's Ignorable
        /// attribute to the namespace of their element, and nested ones get a cNvPr that uses up
        /// one ngz value.
        /// </summary>
        private void WriteShape(XElement framePr, ShapeBase shape)
        {
            if (shape is ShapeGroup) // Group shape
            {
                XElement grpSp;
                if (shape.ParentGroup == null)
                {
                    // Only the outermost group uses wpg:wgp. Nested groups use wpg:grpSp.
                    grpSp = xmlns.xe("wgp", xmlns.wpg);
                    DocXProperty.SetAttr(framePr, "Ignorable", xmlns.wpg.NamespaceName);
                }
                else  // Inner group shape
                {
                    grpSp = xmlns.xe("grpSp", xmlns.wpg);

                    XElement cNvPr = xmlns.xe("cNvPr", xmlns.wpg);
                    grpSp.Add(cNvPr);
                    // For example, with ngz at 5 this writes id 5 and name "Group 5", and ngz
                    // becomes 6 for the next shape that needs an id.
                    DocXProperty.SetAttr(cNvPr, "id", ngz);
                    DocXProperty.SetAttr(cNvPr, "name", "Group " + ngz.ToString());
                    // Increacement the docPrID.
                    this.ngz++;
                }
                framePr.Add(grpSp);

                // The children are added after cNvGrpSpPr and grpSpPr, so the group's own
                // properties come before its members in the output.
                grpSp.Add(xmlns.xe("cNvGrpSpPr", xmlns.wpg));

                // Transform2D
                XElement xPr = xmlns.xe("grpSpPr", xmlns.wpg);
                grpSp.Add(xPr);
                WriteElement(xPr, shape);
                // A ShapeGroup is not handled by the Shape branches of WriteShapeProperties, so
                // only a fill entry is written for it here.
                WriteShapeProperties(xPr, (shape as ShapeGroup));
                foreach (ShapeBase sb in (shape as ShapeGroup).ChildShapes)
                {
                    // Each child recurses into WriteShape with grpSp as its parent. As a result,
                    // nested groups, pictures and shapes draw ids from ngz in depth-first order.
                    WriteShape(grpSp, sb);
                }
            }
            else if (shape is Picture)
            {
                Picture pic = (Picture)shape;
                // A picture whose image format is Unknown is skipped before anything is appended,
                // so it adds no element and uses up no ngz value.
                if (pic.ImageData.Format == ImageFormat.Unknown)
                    return;
                XElement picF = xmlns.xe("pic", xmlns.pic);

                if (shape.ParentGroup == null)
                    DocXProperty.SetAttr(framePr, "Ignorable", xmlns.pic.NamespaceName);

                framePr.Add(picF);

                XElement nvPicPr = xmlns.xe("nvPicPr", xmlns.pic);
                picF.Add(nvPicPr);

                XElement cNvPr = xmlns.xe("cNvPr", xmlns.pic);
                nvPicPr.Add(cNvPr);
                // Unlike groups and plain shapes, pictures write cNvPr and advance ngz whether
                // they are top-level or nested.
                DocXProperty.SetAttr(cNvPr, "id", ngz);
                DocXProperty.SetAttr(cNvPr, "name", "Image " + ngz.ToString());
                // Increacement the docPrID.
                this.ngz++;

                nvPicPr.Add(xmlns.xe("cNvPicPr", xmlns.pic));

                XElement blipFill = xmlns.xe("blipFill", xmlns.pic);
                picF.Add(blipFill);
                WriteElement(blipFill, pic.ImageData);

                XElement spPr = xmlns.xe("spPr", xmlns.pic);
                picF.Add(spPr);
                // The transform must be written before the shape properties so that a:xfrm comes
                // first in spPr.
                WriteElement(spPr, shape);//Draw image shape
                WriteShapeProperties(spPr, shape as ShapeBase);
                return;
            }
            else if (shape is Shape)
            {
                Shape sp = shape as Shape;

                // The wsp element is attached before its children are built. XElement holds a
                // reference, so children added later still appear in the output.
                XElement wpsF = xmlns.xe("wsp", xmlns.wps);
                framePr.Add(wpsF);

                if (shape.ParentGroup == null)
                    DocXProperty.SetAttr(framePr, "Ignorable", xmlns.wps.NamespaceName);
                else
                {
                    XElement cNvPr = xmlns.xe("cNvPr", xmlns.wps);
                    wpsF.Add(cNvPr);
                    DocXProperty.SetAttr(cNvPr, "id", ngz);
                    DocXProperty.SetAttr(cNvPr, "name", "Shape " + ngz.ToString());
                    // Increacement the docPrID.
                    this.ngz++;
                }

                // The cNvCnPr element is added now and gets its txBox attribute later, and only if
                // the shape has text blocks.
                XElement cNvCnPr = xmlns.xe("cNvCnPr", xmlns.wps);
                wpsF.Add(cNvCnPr);

                XElement spPr = xmlns.xe("spPr", xmlns.wps);
                wpsF.Add(spPr);
                WriteElement(spPr, (ShapeBase)sp);
                WriteShapeProperties(spPr, sp);

                // A text box is written only when there is at least one block, but bodyPr is
                // written for every shape, after the optional txbx.
                if (sp.Text.Blocks.Count > 0)
                {
                    DocXProperty.SetAttr(cNvCnPr, "txBox", true);
                    XElement txbx = xmlns.xe("txbx", xmlns.wps);
                    wpsF.Add(txbx);
                    WriteElement(txbx, sp.Text.Blocks);
                }

                XElement bodyPr = xmlns.xe("bodyPr", xmlns.wps);
                WriteElement(bodyPr, sp.Text);
                wpsF.Add(bodyPr);
            }
        }

        /// <summary>
        /// Builds a wrap polygon that starts at 0,0 and runs through (0,21600), (21600,21600) and
        /// (21600,0), then back to 0,0. The shape is closed by an explicit final lineTo. Every
        /// coordinate is a fixed constant, independent of the shape.
        /// </summary>
        private XElement CreateDefaultWrapPolygon()
        {
            XElement xwrapPolygon = xmlns.xe("wrapPolygon", xmlns.wp);
            DocXProperty.SetAttr(xwrapPolygon, "edited", false);

            XElement firstPoint = xmlns.xe("start", xmlns.wp);
            xwrapPolygon.Add(firstPoint);
            DocXProperty.SetAttr(firstPoint, "x", 0);
            DocXProperty.SetAttr(firstPoint, "y", 0);

            XElement line1 = xmlns.xe("lineTo", xmlns.wp);
            xwrapPolygon.Add(line1);
            DocXProperty.SetAttr(line1, "x", 0);
            DocXProperty.SetAttr(line1, "y", 21600);

            XElement line2 = xmlns.xe("lineTo", xmlns.wp);
            xwrapPolygon.Add(line2);
            DocXProperty.SetAttr(line2, "x", 21600);
            DocXProperty.SetAttr(line2, "y", 21600);

            XElement line3 = xmlns.xe("lineTo", xmlns.wp);
            xwrapPolygon.Add(line3);
            DocXProperty.SetAttr(line3, "x", 21600);
            DocXProperty.SetAttr(line3, "y", 0);

            XElement line4 = xmlns.xe("lineTo", xmlns.wp);
            xwrapPolygon.Add(line4);
            DocXProperty.SetAttr(line4, "x", 0);
            DocXProperty.SetAttr(line4, "y", 0);

            return xwrapPolygon;
        }

        /// <summary>
        /// Builds a wrap polygon from the given points. The first point becomes wp:start and each
        /// later point becomes a wp:lineTo. Every coordinate is multiplied by 2268 and truncated,
        /// so X 1.5 becomes 3402. An empty array throws at index 0, and the polygon returns to its
        /// start only if the last point equals the first.
        /// </summary>
        private XElement WriteElement(Point[] wrapPoints)
        {
            XElement xwrapPolygon = xmlns.xe("wrapPolygon", xmlns.wp);
            DocXProperty.SetAttr(xwrapPolygon, "edited", false);

            XElement firstPoint = xmlns.xe("start", xmlns.wp);
            xwrapPolygon.Add(firstPoint);
            DocXProperty.SetAttr(firstPoint, "x", (int)(wrapPoints[0].X * 2268));
            DocXProperty.SetAttr(firstPoint, "y", (int)(wrapPoints[0].Y * 2268));

            // The loop starts at index 1 because index 0 was already written as the start point.
            for (int i = 1; i < wrapPoints.Length; i++)
            {
                XElement moreLine = xmlns.xe("lineTo", xmlns.wp);
                xwrapPolygon.Add(moreLine);
                DocXProperty.SetAttr(moreLine, "x", (int)(wrapPoints[i].X * 2268));
                DocXProperty.SetAttr(moreLine, "y", (int)(wrapPoints[i].Y * 2268));
            }
            return xwrapPolygon;
        }
    }
}
