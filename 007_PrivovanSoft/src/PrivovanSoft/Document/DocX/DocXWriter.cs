/*
 * Turns drawing objects (shape groups, pictures and plain shapes) into LINQ to XML elements inside
 * the partial DocXWriter, with every element and attribute name coming from t.ani. WriteShape is
 * the recursive entry point: it picks a branch by runtime type, adds the container elements, then
 * calls Write(XElement, ShapeBase) for the transform and WriteGeometryAndFill for geometry, fill
 * and outline. Custom path geometry goes through Write(XElement, CustomGeometry), and shape text
 * through the ShapeText and BlockCollection overloads. Lengths are converted from points to EMU
 * and truncated by the int cast. The instance counter qci is shared state: each numbered element
 * takes its current value and then increments it, so ids follow the order in which shapes are
 * written. The two CreatePosition overloads build a standalone point-list element that does not
 * depend on any shape.
 */
namespace PrivovanSoft.Document.DocX
{
	using System;
	using System.Xml.Linq;
	using PrivovanSoft.Document;
	using PrivovanSoft.Document.DocumentStorage;
	using PrivovanSoft.Document.Tables;
	using PrivovanSoft.Document.Drawing;

	internal partial class DocXWriter : IDocumentWriter
	{
		/// <summary>
		/// Adds one container element to xBodyDrawing, then one child per CustomPath, which carries
		/// the path's width and height in EMU. Each path child gets one element per PathElement, in
		/// enumeration order. An empty geometry still produces the empty container.
		/// </summary>
		private void Write(XElement xBodyDrawing, CustomGeometry geometry)
		{
			XElement xPath = xmlns.xe(t.ani(-1437759356), xmlns.a);
			xBodyDrawing.Add(xPath);

			foreach (CustomPath path in geometry)
			{
				XElement xPath_path = xmlns.xe(t.ani(-1437929609), xmlns.a);
				DocXProperty.SetAttr<int>(xPath_path, t.ani(-1438012311), (int)LengthUnitConverter.Convert(path.Size.Width, LengthUnit.Point, LengthUnit.Emu));
				DocXProperty.SetAttr<int>(xPath_path, t.ani(-1437974990), (int)LengthUnitConverter.Convert(path.Size.Height, LengthUnit.Point, LengthUnit.Emu));
				xPath.Add(xPath_path);

				// The switch has no default branch, so an element type not listed here adds
				// nothing to the path.
				foreach (PathElement element in path)
				{
					switch (element.ElementType)
					{
						case PathElementType.MoveTo:
							XElement xPath_path_moveTo = xmlns.xe(t.ani(-1437757723), xmlns.a);
							xPath_path.Add(xPath_path_moveTo);
							Write(xPath_path_moveTo, (element as PathMoveTo).Point);
							break;
						case PathElementType.LineTo:
							XElement xPath_path_lineTo = xmlns.xe(t.ani(-1437757808), xmlns.a);
							xPath_path.Add(xPath_path_lineTo);
							Write(xPath_path_lineTo, (element as PathLineTo).Point);
							break;
						case PathElementType.CubicBezierTo:
							XElement xPath_path_cubicBezTo = xmlns.xe(t.ani(-1437757783), xmlns.a);
							xPath_path.Add(xPath_path_cubicBezTo);
							// The three points are written in a fixed order: ControlPoint1,
							// ControlPoint2 and then EndPoint. The quadratic case writes
							// ControlPoint and then EndPoint.
							Write(xPath_path_cubicBezTo, (element as PathCubicBezierTo).ControlPoint1);
							Write(xPath_path_cubicBezTo, (element as PathCubicBezierTo).ControlPoint2);
							Write(xPath_path_cubicBezTo, (element as PathCubicBezierTo).EndPoint);
							break;
						case PathElementType.QuadBezierTo:
							XElement xPath_path_quadBezTo = xmlns.xe(t.ani(-1437757767), xmlns.a);
							xPath_path.Add(xPath_path_quadBezTo);
							Write(xPath_path_quadBezTo, (element as PathQuadBezierTo).ControlPoint);
							Write(xPath_path_quadBezTo, (element as PathQuadBezierTo).EndPoint);
							break;
						case PathElementType.ArcTo:
							XElement xPath_path_arcTo = xmlns.xe(t.ani(-1437757811), xmlns.a);
							xPath_path.Add(xPath_path_arcTo);
							PathArcTo arcTo = (PathArcTo)element;
							DocXProperty.SetAttr<int>(xPath_path_arcTo, t.ani(-1437757608), (int)LengthUnitConverter.Convert(arcTo.ArcWidthRadius, LengthUnit.Point, LengthUnit.Emu));
							DocXProperty.SetAttr<int>(xPath_path_arcTo, t.ani(-1437757613), (int)LengthUnitConverter.Convert(arcTo.ArcHeightRadius, LengthUnit.Point, LengthUnit.Emu));
							// Angles are not converted from points. They are multiplied by 60000
							// and truncated, so 90.5 becomes 5430000, and anything below 1/60000
							// becomes 0.
							DocXProperty.SetAttr<int>(xPath_path_arcTo, t.ani(-1437757622), (int)(arcTo.ArcStartAngle * 60000));
							DocXProperty.SetAttr<int>(xPath_path_arcTo, t.ani(-1437757626), (int)(arcTo.ArcSwingAngle * 60000));
							break;
						case PathElementType.Close:
							XElement xPath_path_close = xmlns.xe(t.ani(-1437757719), xmlns.a);
							xPath_path.Add(xPath_path_close);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Writes the transform for any shape. It adds one element holding rotation and flip
		/// attributes, then an offset child for nested shapes only, then an extent child. Groups
		/// also get a child offset and a child extent. Children are appended in this order, and the
		/// output keeps that order.
		/// </summary>
		private void Write(XElement xShape, ShapeBase shape)
		{
			XElement xShape_spPr = xmlns.xe(t.ani(-1438040333), xmlns.a);
			xShape.Add(xShape_spPr);

			// Rotation uses the same 60000 scaling as arc angles, so 45 becomes 2700000.
			DocXProperty.SetAttr<int>(xShape_spPr, t.ani(-1437752473), (int)(shape.Rotation * 60_000));

			// Each flip flag is tested on its own, so a shape flipped both ways gets both
			// attributes. With neither flag set, neither attribute is written.
			if ((shape.FlipOrientation & FlipOrientation.Horizontal) == FlipOrientation.Horizontal)
			{
				DocXProperty.SetAttr<bool?>(xShape_spPr, t.ani(-1437752559), true);
			}

			if ((shape.FlipOrientation & FlipOrientation.Vertical) == FlipOrientation.Vertical)
			{
				DocXProperty.SetAttr<bool?>(xShape_spPr, t.ani(-1437752563), true);
			}

			// Top-level shapes get no offset element here. Nested shapes must have a GroupLayout,
			// because the cast on the next line throws for any other layout type.
			if (!shape.IsTopLevel)
			{
				XElement xShape_spPr_xfrm_off = xmlns.xe(t.ani(-1438080207), xmlns.a);
				xShape_spPr.Add(xShape_spPr_xfrm_off);

				GroupLayout layout = (GroupLayout)shape.Layout;

				DocXProperty.SetAttr<int>(xShape_spPr_xfrm_off, t.ani(-1438092082), (int)LengthUnitConverter.Convert(layout.Position.X, LengthUnit.Point, LengthUnit.Emu));
				DocXProperty.SetAttr<int>(xShape_spPr_xfrm_off, t.ani(-1438044931), (int)LengthUnitConverter.Convert(layout.Position.Y, LengthUnit.Point, LengthUnit.Emu));
			}

			Size sz = shape.Layout.Size;
			XElement xShape_spPr_xfrm_ext = xmlns.xe(t.ani(-1438040454), xmlns.a);
				xShape_spPr.Add(xShape_spPr_xfrm_ext);

				DocXProperty.SetAttr<int>(xShape_spPr_xfrm_ext, t.ani(-1438007605), (int)LengthUnitConverter.Convert(sz.Width, LengthUnit.Point, LengthUnit.Emu));
				DocXProperty.SetAttr<int>(xShape_spPr_xfrm_ext, t.ani(-1438044858), (int)LengthUnitConverter.Convert(sz.Height, LengthUnit.Point, LengthUnit.Emu));

			if (shape is ShapeGroup)
			{
				ShapeGroup shapeGroup = (shape as ShapeGroup);

				XElement xShape_spPr_xfrm_chOff = xmlns.xe(t.ani(-1437752519), xmlns.a);
				xShape_spPr.Add(xShape_spPr_xfrm_chOff);

				// The child offset is always written as (0, 0). Only the child extent comes from
				// the model, taken from ChildSize rather than Layout.Size.
				DocXProperty.SetAttr<int>(xShape_spPr_xfrm_chOff, t.ani(-1438092082), 0);
				DocXProperty.SetAttr<int>(xShape_spPr_xfrm_chOff, t.ani(-1438044931), 0);

				XElement xShape_spPr_xfrm_chExt = xmlns.xe(t.ani(-1437752523), xmlns.a);
				xShape_spPr.Add(xShape_spPr_xfrm_chExt);

				DocXProperty.SetAttr<int>(xShape_spPr_xfrm_chExt, t.ani(-1438007605), (int)LengthUnitConverter.Convert(shapeGroup.ChildSize.Width, LengthUnit.Point, LengthUnit.Emu));
				DocXProperty.SetAttr<int>(xShape_spPr_xfrm_chExt, t.ani(-1438044858), (int)LengthUnitConverter.Convert(shapeGroup.ChildSize.Height, LengthUnit.Point, LengthUnit.Emu));
			}
		}

		/// <summary>
		/// Called for groups, pictures and shapes. Geometry is written only when shape is a Shape,
		/// but fill is written for every kind, so a group passed in gets only its fill.
		/// </summary>
		private void WriteGeometryAndFill(XElement xShape, ShapeBase shape)
		{
			if (shape is Shape)
			{
				var oShape = shape as Shape;
				// For a preset, only the Figure and the adjust values are written. For custom
				// geometry, the adjust values come first, then an optional text rectangle, then
				// the paths.
				if (oShape.Geometry.IsPreset)
				{
					XElement xShape_spPr_prstGeom = xmlns.xe(t.ani(-1438040419), xmlns.a);
					xShape.Add(xShape_spPr_prstGeom);

					DocXProperty.SetAttr<Figure?>(xShape_spPr_prstGeom, t.ani(-1437752543), (oShape.Geometry as PresetGeometry).Figure);
					WriteShapeAdjustValues(xShape_spPr_prstGeom, oShape.Geometry);
				}
				else
				{
					var custGeom = (oShape.Geometry as CustomGeometry);

					XElement xShape_spPr_custGeom = xmlns.xe(t.ani(-1438040340), xmlns.a);
					xShape.Add(xShape_spPr_custGeom);
					WriteShapeAdjustValues(xShape_spPr_custGeom, oShape.Geometry);

					// The rectangle is skipped when TextBoundingBox is null. When present, Left,
					// Top, Right and Bottom are each converted to EMU separately.
					if (custGeom.TextBoundingBox != null)
					{
						XElement xShape_spPr_custGeom_rect = xmlns.xe(t.ani(-1437931679), xmlns.a);
						xShape_spPr_custGeom.Add(xShape_spPr_custGeom_rect);

						var rect = custGeom.TextBoundingBox.Value;
						DocXProperty.SetAttr<int>(xShape_spPr_custGeom_rect, t.ani(-1438014478), (int)LengthUnitConverter.Convert(rect.Left, LengthUnit.Point, LengthUnit.Emu));
						DocXProperty.SetAttr<int>(xShape_spPr_custGeom_rect, t.ani(-1438093080), (int)LengthUnitConverter.Convert(rect.Top, LengthUnit.Point, LengthUnit.Emu));
						DocXProperty.SetAttr<int>(xShape_spPr_custGeom_rect, t.ani(-1438002592), (int)LengthUnitConverter.Convert(rect.Right, LengthUnit.Point, LengthUnit.Emu));
						DocXProperty.SetAttr<int>(xShape_spPr_custGeom_rect, t.ani(-1438014486), (int)LengthUnitConverter.Convert(rect.Bottom, LengthUnit.Point, LengthUnit.Emu));
					}

					Write(xShape_spPr_custGeom, custGeom);
				}
			}

			{
				// An empty fill writes an explicit empty marker element instead of nothing. A
				// brush that is neither empty, solid nor picture adds no fill element at all.
				if (shape.Fill.IsEmpty)
				{
					xShape.Add(xmlns.xe(t.ani(-1438050865), xmlns.a));
				}
				else if (shape.Fill is SolidColorBrush)
				{
					XElement xShape_spPr_solidFill = xmlns.xe(t.ani(-1438050822), xmlns.a);
					var color = (shape.Fill as SolidColorBrush).Color;

					// An automatic colour has no fixed value, so it is written as Color.White.
					Write(xShape_spPr_solidFill, color.IsAuto ? Color.White : color);
					xShape.Add(xShape_spPr_solidFill);
				}
				else if (shape.Fill is PictureFillBrush)
				{
					XElement xShape_spPr_blipFill = xmlns.xe(t.ani(-1438050838), xmlns.a);

					Write(xShape_spPr_blipFill, (shape.Fill as PictureFillBrush).ImageData);
					xShape.Add(xShape_spPr_blipFill);
				}

				if (shape is Shape)
				{
					var oShape = shape as Shape;
					// The outline is written only for a Shape whose outline fill is not empty, and
					// it comes after the fill element.
					if (!oShape.Outline.Fill.IsEmpty)
					{
						Write(xShape, oShape.Outline);
					}
				}
			}
		}

		/// <summary>
		/// Wraps the blocks in a single paragraph-level element from the xe_w helper, then
		/// delegates to the three-argument overload with false.
		/// </summary>
		private void Write(XElement xTxBody, BlockCollection blocks)
		{
			XElement xTxBody_p = xmlns.xe_w(t.ani(-1437773489));
			xTxBody.Add(xTxBody_p);

			Write(xTxBody_p, blocks, false);
		}

		/// <summary>
		/// Writes the text body settings as attributes on xTxBody, and only the AutoFit choice adds
		/// a child element.
		/// </summary>
		private void Write(XElement xTxBody, ShapeText shapeText)
		{
			DocXProperty.SetAttr<TextAnchoringType?>(xTxBody, t.ani(-1437932047), shapeText.Anchoring);
			DocXProperty.SetAttr<TextHorizontalOverflowType?>(xTxBody, t.ani(-1437752381), shapeText.HorizontalOverflow);
			DocXProperty.SetAttr<TextVerticalOverflowType?>(xTxBody, t.ani(-1437752332), shapeText.VerticalOverflow);

			switch (shapeText.TextDirection)
			{
				// For TopToBottom, the same t.ani key supplies both the attribute name and its
				// value. Every direction other than the two listed falls to the default value.
				case TextDirection.TopToBottom:
					DocXProperty.SetAttr<string>(xTxBody, t.ani(-1438041152), t.ani(-1438041152));
					break;
				case TextDirection.BottomToTop:
					DocXProperty.SetAttr<string>(xTxBody, t.ani(-1438041152), t.ani(-1438041091));
					break;
				default:
					DocXProperty.SetAttr<string>(xTxBody, t.ani(-1438041152), t.ani(-1438041216));
					break;
			}

			// These attributes appear only when wrapping is off or text does not rotate with the
			// shape. The defaults leave them unwritten.
			if (!shapeText.WrapText)
			{
				DocXProperty.SetAttr<string>(xTxBody, t.ani(-1437752423), t.ani(-1438115538));
			}

			if (!shapeText.RotateWithShape)
			{
				DocXProperty.SetAttr<bool>(xTxBody, t.ani(-1437753217), true);
			}

			DocXProperty.SetAttr<int>(xTxBody, t.ani(-1437752447), (int)LengthUnitConverter.Convert(shapeText.Margins.Left, LengthUnit.Point, LengthUnit.Emu));
			DocXProperty.SetAttr<int>(xTxBody, t.ani(-1437752390), (int)LengthUnitConverter.Convert(shapeText.Margins.Top, LengthUnit.Point, LengthUnit.Emu));
			DocXProperty.SetAttr<int>(xTxBody, t.ani(-1437752393), (int)LengthUnitConverter.Convert(shapeText.Margins.Right, LengthUnit.Point, LengthUnit.Emu));
			DocXProperty.SetAttr<int>(xTxBody, t.ani(-1437752416), (int)LengthUnitConverter.Convert(shapeText.Margins.Bottom, LengthUnit.Point, LengthUnit.Emu));

			// Only FitTextToShape and FitShapeToText add a child element. Any other AutoFit value
			// adds none.
			switch (shapeText.AutoFit)
			{
				case ShapeAutoFit.FitTextToShape:
					xTxBody.Add(xmlns.xe(t.ani(-1437776960), xmlns.a));
					break;

				case ShapeAutoFit.FitShapeToText:
					xTxBody.Add(xmlns.xe(t.ani(-1437753251), xmlns.a));
					break;
			}
		}

		/// <summary>
		/// Groups are tested first, then pictures, then plain shapes. A ShapeBase that is none of
		/// these adds nothing to xSomeShape.
		/// </summary>
		private void WriteShape(XElement xSomeShape, ShapeBase shape)
		{
			if (shape is ShapeGroup)
			{
				XElement xSomeShape_group;
				// A root group takes no qci value. Instead it stamps its namespace name as an
				// attribute on the outer container. A nested group uses a different element, given
				// an id and a name with qci appended.
				if (shape.ParentGroup == null)
				{
					xSomeShape_group = xmlns.xe(t.ani(-1437753336), xmlns.wpg);
					DocXProperty.SetAttr<string>(xSomeShape, t.ani(-1437928287), xmlns.wpg.NamespaceName);
				}
				else
				{
					xSomeShape_group = xmlns.xe(t.ani(-1438040556), xmlns.wpg);
					XElement xSomeShape_group_cNvPr = xmlns.xe(t.ani(-1437753316), xmlns.wpg);
					xSomeShape_group.Add(xSomeShape_group_cNvPr);

					DocXProperty.SetAttr<int>(xSomeShape_group_cNvPr, t.ani(-1438019314), qci);
					DocXProperty.SetAttr<string>(xSomeShape_group_cNvPr, t.ani(-1438022366), t.ani(-1438045819) + qci.ToString());

					qci++;
				}
				xSomeShape.Add(xSomeShape_group);

				xSomeShape_group.Add(xmlns.xe(t.ani(-1437753235), xmlns.wpg));

				XElement xSomeShape_group_grpSpPr = xmlns.xe(t.ani(-1438044884), xmlns.wpg);
				xSomeShape_group.Add(xSomeShape_group_grpSpPr);

				Write(xSomeShape_group_grpSpPr, shape);
				WriteGeometryAndFill(xSomeShape_group_grpSpPr, (shape as ShapeGroup));

				// Children are written recursively in ChildShapes order, after the group's own
				// properties, so each nested shape consumes qci in that order.
				foreach (var item in (shape as ShapeGroup).ChildShapes)
				{
					WriteShape(xSomeShape_group, item);
				}
			}
			else if (shape is Picture)
			{
				var picture = (Picture)shape;

				// shape is empty => empty picture
				if (picture.ImageData.Format == ImageFormat.None)
				{
					return;
				}

				XElement xPic_Drawing = xmlns.xe(t.ani(-1438040460), xmlns.pic);
				// Root node
				if (shape.ParentGroup == null)
				{
					DocXProperty.SetAttr<string>(xSomeShape, t.ani(-1437928287), xmlns.pic.NamespaceName);
				}

				xSomeShape.Add(xPic_Drawing);

				XElement xPic_nvPicPr = xmlns.xe(t.ani(-1437776910), xmlns.pic);
				xPic_Drawing.Add(xPic_nvPicPr);

				XElement xPic_nvPicPr_cNvPr = xmlns.xe(t.ani(-1437753316), xmlns.pic);
				xPic_nvPicPr.Add(xPic_nvPicPr_cNvPr);
				// Unlike groups and plain shapes, a picture takes a qci id even at the root. If
				// qci is 3, the id is 3, the name is the t.ani prefix followed by "3", and qci
				// becomes 4.
				DocXProperty.SetAttr<int>(xPic_nvPicPr_cNvPr, t.ani(-1438019314), qci);
				DocXProperty.SetAttr<string>(xPic_nvPicPr_cNvPr, t.ani(-1438022366), t.ani(-1437776928) + qci.ToString());
				qci++;

				xPic_nvPicPr.Add(xmlns.xe(t.ani(-1437777007), xmlns.pic));

				XElement xPic_blipFill = xmlns.xe(t.ani(-1438050838), xmlns.pic);
				xPic_Drawing.Add(xPic_blipFill);

				Write(xPic_blipFill, picture.ImageData);

				XElement xPic_spPr = xmlns.xe(t.ani(-1438010680), xmlns.pic);
				xPic_Drawing.Add(xPic_spPr);

				Write(xPic_spPr, shape);
				WriteGeometryAndFill(xPic_spPr, shape);
			}
			else if (shape is PrivovanSoft.Document.Drawing.Shape)
			{
				var oShape = shape as PrivovanSoft.Document.Drawing.Shape;
				XElement xShape_wsp = xmlns.xe(t.ani(-1437753342), xmlns.wps);
				xSomeShape.Add(xShape_wsp);

				// Root node
				if (shape.ParentGroup == null)
				{
					DocXProperty.SetAttr<string>(xSomeShape, t.ani(-1437928287), xmlns.wps.NamespaceName);
				}
				else
				{

					XElement xPic_cNvPr_cNvPr = xmlns.xe(t.ani(-1437753316), xmlns.wps);
					xShape_wsp.Add(xPic_cNvPr_cNvPr);
					DocXProperty.SetAttr<int>(xPic_cNvPr_cNvPr, t.ani(-1438019314), qci);
					DocXProperty.SetAttr<string>(xPic_cNvPr_cNvPr, t.ani(-1438022366), t.ani(-1437777010) + qci.ToString());
					qci++;
				}

				// This element is added before the properties so it stays first, and the text flag
				// below is set on it later.
				XElement xShape_wsp_cNvSpPr = xmlns.xe(t.ani(-1437776963), xmlns.wps);
				xShape_wsp.Add(xShape_wsp_cNvSpPr);

				XElement xShape_wsp_spPr = xmlns.xe(t.ani(-1438010680), xmlns.wps);
				xShape_wsp.Add(xShape_wsp_spPr);

				Write(xShape_wsp_spPr, oShape);
				WriteGeometryAndFill(xShape_wsp_spPr, oShape);

				// The text box element is added only when there are blocks. The body properties
				// element is always added, after the text box if there is one.
				if (oShape.Text.Blocks.Count > 0)
				{
					DocXProperty.SetAttr<bool>(xShape_wsp_cNvSpPr, t.ani(-1437776981), true);

					XElement xShape_wsp_txbx = xmlns.xe(t.ani(-1437752362), xmlns.wps);
					xShape_wsp.Add(xShape_wsp_txbx);
					Write(xShape_wsp_txbx, oShape.Text.Blocks);
				}

				XElement xShape_wsp_bodyPr = xmlns.xe(t.ani(-1438030847), xmlns.wps);
				Write(xShape_wsp_bodyPr, oShape.Text);
				xShape_wsp.Add(xShape_wsp_bodyPr);
			}
		}

		/// <summary>
		/// Builds a fixed five-point closed outline using the X and Y keys from the offset
		/// attributes: (0,0), (0,21600), (21600,21600), (21600,0), and back to (0,0).
		/// </summary>
		private XElement CreatePosition()
		{
			XElement xPosition = xmlns.xe(t.ani(-1437746577), xmlns.wp);
			DocXProperty.SetAttr<bool?>(xPosition, t.ani(-1437776985), false);

			XElement xPosition_start = xmlns.xe(t.ani(-1437757989), xmlns.wp);
			xPosition.Add(xPosition_start);
			DocXProperty.SetAttr<int?>(xPosition_start, t.ani(-1438092082), 0);
			DocXProperty.SetAttr<int?>(xPosition_start, t.ani(-1438044931), 0);

			XElement xPosition_topRight = xmlns.xe(t.ani(-1437752449), xmlns.wp);
			xPosition.Add(xPosition_topRight);
			DocXProperty.SetAttr<int?>(xPosition_topRight, t.ani(-1438092082), 0);
			DocXProperty.SetAttr<int?>(xPosition_topRight, t.ani(-1438044931), 21600);

			XElement xPosition_bottomRight = xmlns.xe(t.ani(-1437752449), xmlns.wp);
			xPosition.Add(xPosition_bottomRight);
			DocXProperty.SetAttr<int?>(xPosition_bottomRight, t.ani(-1438092082), 21600);
			DocXProperty.SetAttr<int?>(xPosition_bottomRight, t.ani(-1438044931), 21600);

			XElement xPosition_bottomLeft = xmlns.xe(t.ani(-1437752449), xmlns.wp);
			xPosition.Add(xPosition_bottomLeft);
			DocXProperty.SetAttr<int?>(xPosition_bottomLeft, t.ani(-1438092082), 21600);
			DocXProperty.SetAttr<int?>(xPosition_bottomLeft, t.ani(-1438044931), 0);

			XElement xPosition_end = xmlns.xe(t.ani(-1437752449), xmlns.wp);
			xPosition.Add(xPosition_end);
			DocXProperty.SetAttr<int?>(xPosition_end, t.ani(-1438092082), 0);
			DocXProperty.SetAttr<int?>(xPosition_end, t.ani(-1438044931), 0);

			return xPosition;
		}

		/// <summary>
		/// The first point becomes the start element and every later point a following element.
		/// Coordinates are multiplied by 2268 and truncated, so (1.5, 2) becomes (3402, 4536).
		/// points must not be empty, because points[0] is read without a check. A single point
		/// yields only the start element.
		/// </summary>
		private XElement CreatePosition(Drawing.Point[] points)
		{
			XElement xPosition = xmlns.xe(t.ani(-1437746577), xmlns.wp);
			DocXProperty.SetAttr<bool?>(xPosition, t.ani(-1437776985), false);

			XElement xPosition_start = xmlns.xe(t.ani(-1437757989), xmlns.wp);
			xPosition.Add(xPosition_start);
			DocXProperty.SetAttr<int?>(xPosition_start, t.ani(-1438092082), (int)(points[0].X * 2268));
			DocXProperty.SetAttr<int?>(xPosition_start, t.ani(-1438044931), (int)(points[0].Y * 2268));

			for (int i = 1; i < points.Length; i++)
			{
				XElement xPosition_point = xmlns.xe(t.ani(-1437752449), xmlns.wp);
				xPosition.Add(xPosition_point);
				DocXProperty.SetAttr<int?>(xPosition_point, t.ani(-1438092082), (int)(points[i].X * 2268));
				DocXProperty.SetAttr<int?>(xPosition_point, t.ani(-1438044931), (int)(points[i].Y * 2268));
			}

			return xPosition;
		}
	}
}
