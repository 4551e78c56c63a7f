/*
 * Converts a spreadsheet shape into a document drawing object. ConvertShape places it from the
 * sheet layout, scaled by scale, then copies outline, fill, geometry, rotation and text-body
 * settings onto a new wk. Custom geometry is rebuilt path by path through ApplyCustomGeometry and
 * AddPathElements, which replay each path's elements as move, line, arc and Bézier commands. Solid
 * brushes become F8 colors through ToColor, and picture fills are copied as an image stream. Each
 * text block becomes a PlaceholderBlock whose runs CellFormatter fills.
 */
using System.Collections.Generic;
using System.IO;
using PrivovanSoft.Excel;
using PrivovanSoft.Excel.Drawing;

internal sealed class ShapeConverter : ShapeBase
{
	internal ShapeConverter()
	{
	}

	public sk ConvertShape(ExcelDrawing drawing, DocumentContext context, SheetLayout layout, double scale, MappingOptions options, out int width, out int height)
	{
		// The drawing must be an ExcelShape; the as-cast gives null otherwise and later member
		// accesses fail.
		ExcelShape excelShape = drawing as ExcelShape;
		BoundingBox2 bounds = DrawingBounds.Z((ExcelDrawing)excelShape, layout, out width, out height);
		// Position and size are all multiplied by scale, e.g. a left of 10 at scale 2 gives 20
		// relative to Page.
		wk result = new wk(context, xk.Z(new jW(bounds.GetLeft() * scale, PageSetupFlag.None, iW.Page), new wj(bounds.GetTop() * scale, PageSetupFlag.None, Rj.Page), new PageMetrics(bounds.GetWidth() * scale, bounds.GetHeight() * scale)));
		(result.lwp() as Ek).Z(DW.TopSquare);
		result.mfy().Z(excelShape.M.Outline.Width * scale);
		result.mfy().Z((Ak)excelShape.M.Outline.DashStyle);
		// A solid outline fill sets a color, an empty non-solid fill calls the parameterless Z(),
		// and any other fill leaves the outline color as it was.
		if (excelShape.M.Outline.Fill is SolidColorBrush)
		{
			result.mfy().Z().Z(this.ToColor(excelShape.M.Outline.Fill));
		}
		else
		{
			bool isEmpty = excelShape.M.Outline.Fill.IsEmpty;
			if (isEmpty)
			{
				result.mfy().Z().Z();
			}
		}
		result.mfy().Z((ck)excelShape.M.Outline.CapStyle);
		result.mfy().Z((Gk)excelShape.M.Outline.JoinStyle);
		result.mfy().Z((Pk)excelShape.M.Outline.HeadEnd);
		result.mfy().u((Xk)excelShape.M.Outline.HeadEndLength);
		result.mfy().Z((Xk)excelShape.M.Outline.HeadEndWidth);
		result.mfy().u((Pk)excelShape.M.Outline.TailEnd);
		result.mfy().y((Xk)excelShape.M.Outline.TailEndLength);
		result.mfy().C((Xk)excelShape.M.Outline.TailEndWidth);
		// Picture bytes are copied into a new MemoryStream tagged as Png; otherwise only a solid
		// fill is applied, so other brushes leave the fill unset.
		PictureFillBrush pictureFillBrush = excelShape.M.Fill as PictureFillBrush;
		if (pictureFillBrush != null)
		{
			MemoryStream stream = new MemoryStream(((PictureFillBrush)excelShape.M.Fill).ImageData.GetStream().ToArray());
			result.lws().Z(stream, PrivovanSoft.Document.Drawing.PictureFormat.Png);
		}
		else
		{
			if (excelShape.M.Fill is SolidColorBrush)
			{
				result.lws().Z(this.ToColor(excelShape.M.Fill));
			}
		}
		int num;
		// Any exception while reading or applying geometry falls back to a rectangle, including a
		// failed cast, null custom geometry or a missing text box.
		try
		{
			bool isPreset = excelShape.M.Geometry.IsPreset;
			if (isPreset)
			{
				// The figure goes through int to Ik, so both enums must share numeric values.
				num = (int)((PresetGeometry)excelShape.M.Geometry).Figure;
				result.Z().Z((Ik)num);
			}
			else
			{
				this.ApplyCustomGeometry(result.Z().ldp(), excelShape.M.Geometry as CustomGeometry);
			}
		}
		catch
		{
			result.Z().Z(Ik.Rectangle);
		}
		((sk)result).Z(excelShape.M.Rotation);
		result.mfz().Z(new zZ((double?)excelShape.M.Text.Margins.Left, (double?)excelShape.M.Text.Margins.Top, (double?)excelShape.M.Text.Margins.Right, (double?)excelShape.M.Text.Margins.Bottom));
		result.mfz().Z((uW)excelShape.M.Text.Anchoring);
		result.mfz().Z(excelShape.M.Text.WrapText);
		result.mfz().u(excelShape.M.Text.RotateWithShape);
		result.mfz().Z((vj)excelShape.M.Text.TextDirection);
		result.mfz().Z((yW)excelShape.M.Text.VerticalOverflow);
		result.mfz().Z((CW)excelShape.M.Text.HorizontalOverflow);
		if (excelShape.M.Text.Blocks.Count > 0)
		{
			foreach (Block block in excelShape.M.Text.Blocks)
			{
				PlaceholderBlock placeholder = new PlaceholderBlock(context);
				CellFormatter.Z(block.Runs, placeholder, scale, null);
				// General, Center, Fill, Justify, CenterAcross and Distributed all give centered
				// text; alignments not listed leave the paragraph alignment unset.
				switch (block.Format.Align)
				{
					case HorizontalAlignmentStyle.General:
					case HorizontalAlignmentStyle.Center:
					case HorizontalAlignmentStyle.Fill:
					case HorizontalAlignmentStyle.Justify:
					case HorizontalAlignmentStyle.CenterAcross:
					case HorizontalAlignmentStyle.Distributed:
						placeholder.mom().Z(hW.Center);
						break;
					case HorizontalAlignmentStyle.Right:
						placeholder.mom().Z(hW.Right);
						break;
					case HorizontalAlignmentStyle.Left:
						placeholder.mom().Z(hW.Left);
						break;
				}
				result.mfz().lgg().Add(placeholder);
			}
		}
		return result;
	}

	private void ApplyCustomGeometry(pk target, CustomGeometry geometry)
	{
		// Value throws when TextBoundingBox is empty, and ConvertShape's catch then turns the
		// shape into a rectangle.
		target.Z(new BoundingBox2(geometry.TextBoundingBox.Value.Left, geometry.TextBoundingBox.Value.Top, geometry.TextBoundingBox.Value.Width, geometry.TextBoundingBox.Value.Height));
		foreach (KeyValuePair<string, double> keyValuePair in geometry.AdjustValues)
		{
			// Adjust values are copied by name, overwriting any entry with the same key.
			target.ldn()[keyValuePair.Key] = keyValuePair.Value;
		}
		foreach (CustomPath customPath in geometry)
		{
			// Each custom path gets its own size, stroke flag and fill mode before its elements
			// are replayed.
			Ok path = target.Z(new PageMetrics(customPath.Size.Width, customPath.Size.Height));
			path.Z(customPath.Stroke);
			path.Z((rk)customPath.FillMode);
			this.AddPathElements(path, customPath);
		}
	}

	private void AddPathElements(Ok path, CustomPath customPath)
	{
		foreach (PathElement pathElement in customPath)
		{
			PathElementType elementType = pathElement.ElementType;
			// Element types not listed are skipped, and each case relies on ElementType matching
			// the concrete class behind the as-cast.
			switch (elementType)
			{
				case PathElementType.Close:
					path.u();
					break;
				case PathElementType.MoveTo:
				{
					MoveToElement moveTo = pathElement as MoveToElement;
					path.Z(new fk(moveTo.Z().X, moveTo.Z().Y));
					break;
				}
				case PathElementType.LineTo:
				{
					LineToElement lineTo = pathElement as LineToElement;
					path.u(new fk(lineTo.Z().X, lineTo.Z().Y));
					break;
				}
				case PathElementType.ArcTo:
				{
					ArcElement arc = pathElement as ArcElement;
					path.Z(arc.Z(), arc.C(), arc.y(), arc.u());
					break;
				}
				case PathElementType.QuadBezierTo:
				{
					QuadBezierElement quad = pathElement as QuadBezierElement;
					fk control = new fk(quad.Z().X, quad.Z().Y);
					fk end = new fk(quad.u().X, quad.u().Y);
					path.Z(control, end);
					break;
				}
				case PathElementType.CubicBezierTo:
				{
					CubicBezierElement cubic = pathElement as CubicBezierElement;
					fk control1 = new fk(cubic.Z().X, cubic.Z().Y);
					fk control2 = new fk(cubic.u().X, cubic.u().Y);
					fk end2 = new fk(cubic.C().X, cubic.C().Y);
					path.Z(control1, control2, end2);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Alpha comes first, then red, green and blue; non-solid brushes give F8.c.
	/// </summary>
	private F8 ToColor(Brush brush)
	{
		SolidColorBrush solidColorBrush = brush as SolidColorBrush;
		bool flag = solidColorBrush != null;
		F8 result;
		if (flag)
		{
			result = new F8(solidColorBrush.Color.Alpha, solidColorBrush.Color.Red, solidColorBrush.Color.Green, solidColorBrush.Color.Blue);
		}
		else
		{
			result = F8.c;
		}
		return result;
	}
}
