/*
 * Turns one shape item into a text-box DrawingShape for a document. ConvertCell places and sizes
 * the shape from scaled bounds and copies text, line and fill settings. It then sets either a
 * numeric value or chart paths, followed by margins and wrapping, and adds one paragraph per
 * worksheet cell. Chart geometry goes from WriteGraphic, one PathWriter per sequence, into
 * WritePath, which replays each path element on that writer. CreateListTemplate builds leveled
 * list templates from a cell's style, and ToColor maps fill sources to ArgbColor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PrivovanSoft.Document;

internal sealed class CellConverter : ElementConverterBase
{
	internal CellConverter()
	{
	}

	/// <summary>
	/// The two out indexes are set by Fl.Z and returned unchanged. Every position and size is
	/// multiplied by scale: with scale 0.5, bounds 200 wide and 80 high give a 100 by 40 shape.
	/// </summary>
	public DocumentElement ConvertCell(SourceShape source, Document2 document, RenderOptions options, double scale, wu context, out int firstIndex, out int secondIndex)
	{
		ShapeItem item = source as ShapeItem;
		RectangleValue bounds = Fl.Z(item, options, out firstIndex, out secondIndex);
		// Position comes from bounds.Z() and bounds.C(), and size from bounds.U() and bounds.b().
		// All four are multiplied by scale.
		DrawingShape shape = new DrawingShape(document, ImageTransform.Z(new ScaledValue(bounds.Z() * scale, default(LineStyle2), LineKind.Page), new BorderEdge2(bounds.C() * scale, default(LineStyle2), BorderKind.Page), new SizeD(bounds.U() * scale, bounds.b() * scale)));
		((ShapeStyle)shape.kza()).Z(ShapeType.TextBox);
		shape.jrq().Z(item.M.mbv().lvh() * scale);
		shape.jrq().Z((TextAlignment2)item.M.mbv().lve());
		// A color is copied only when the fill is an ArgbColor2. For any other fill, the
		// parameterless call runs only if caFgZ() is true.
		if (item.M.mbv().Z() is ArgbColor2)
		{
			shape.jrq().Z().Z(ToColor(item.M.mbv().Z()));
		}
		else
		{
			if (item.M.mbv().Z().caFgZ())
			{
				shape.jrq().Z().Z();
			}
		}
		shape.jrq().Z((VerticalAlignment)item.M.mbv().lvf());
		shape.jrq().Z((FontFormat)item.M.mbv().lvg());
		shape.jrq().Z((TextEffect)item.M.mbv().lvi());
		shape.jrq().u((LineFormat)item.M.mbv().u());
		shape.jrq().Z((LineFormat)item.M.mbv().lvj());
		shape.jrq().u((TextEffect)item.M.mbv().lvm());
		shape.jrq().y((LineFormat)item.M.mbv().y());
		shape.jrq().C((LineFormat)item.M.mbv().C());
		// Image data is copied into a new MemoryStream from ToArray() and handed over as PNG. A
		// plain ArgbColor2 becomes a solid fill, and any other kind leaves the fill unset.
		if (item.M.mcc() is ImageData)
		{
			MemoryStream stream = new MemoryStream((item.M.mcc() as ImageData).Z().mre().ToArray());
			shape.kzd().Z(stream, PrivovanSoft.Document.Drawing.PictureFormat.Png);
		}
		else
		{
			if (item.M.mcc() is ArgbColor2)
			{
				shape.kzd().Z(ToColor(item.M.mcc()));
			}
		}
		// A numeric cell's value is truncated to int before the cast, so 2.9 becomes weight 2.
		// Anything else is treated as a ChartSource. Any exception in either branch falls back to
		// the default FontWeight2.
		try
		{
			if (item.M.Z().jgb())
			{
				int num = (int)(item.M.Z() as NumericCell).Z();
				shape.Z().Z((FontWeight2)num);
			}
			else
			{
				WriteGraphic(shape.Z().nay(), item.M.Z() as ChartSource);
			}
		}
		catch
		{
			shape.Z().Z(default(FontWeight2));
		}
		((DocumentElement)shape).Z(item.M.mbw());
		// The four margins are taken from olc() in the order Z, C, u, y and wrapped as nullable
		// values.
		shape.jrr().Z(new MarginSpec(new double?(item.M.mcb().olc().Z()), new double?(item.M.mcb().olc().C()), new double?(item.M.mcb().olc().u()), new double?(item.M.mcb().olc().y())));
		shape.jrr().Z((WrapMode)item.M.mcb().Z());
		shape.jrr().Z(item.M.mcb().olg());
		shape.jrr().u(item.M.mcb().u());
		shape.jrr().Z((TextDirection)item.M.mcb().olh());
		shape.jrr().Z((TextAnchor)item.M.mcb().olf());
		shape.jrr().Z((BorderStyle)item.M.mcb().old());
		// Paragraphs are added in cell order, and each gets its rich-text runs through
		// FormatConverter at the same scale.
		if (item.M.mcb().olj().Count > 0)
		{
			foreach (WorksheetCell cell in item.M.mcb().olj())
			{
				CellParagraph paragraph = new CellParagraph(document);
				FormatConverter.AppendRichTextRuns(cell.Z(), paragraph, scale, null);
				PrivovanSoft.Excel.HorizontalAlignmentStyle horizontalAlignment = cell.nsm().etw;
				// General, Center, Fill, Justify, CenterAcross and Distributed all map to
				// centered. Right and Left map directly. Any other value keeps the paragraph's
				// default alignment.
				if (horizontalAlignment == PrivovanSoft.Excel.HorizontalAlignmentStyle.General || horizontalAlignment == PrivovanSoft.Excel.HorizontalAlignmentStyle.Center || horizontalAlignment == PrivovanSoft.Excel.HorizontalAlignmentStyle.Fill || horizontalAlignment == PrivovanSoft.Excel.HorizontalAlignmentStyle.Justify || horizontalAlignment == PrivovanSoft.Excel.HorizontalAlignmentStyle.CenterAcross || horizontalAlignment == PrivovanSoft.Excel.HorizontalAlignmentStyle.Distributed)
				{
					paragraph.nco().Z(CellAlignment.Center);
				}
				else
				{
					if (horizontalAlignment == PrivovanSoft.Excel.HorizontalAlignmentStyle.Right)
					{
						paragraph.nco().Z(CellAlignment.Right);
					}
					else
					{
						if (horizontalAlignment == PrivovanSoft.Excel.HorizontalAlignmentStyle.Left)
						{
							paragraph.nco().Z(CellAlignment.Left);
						}
					}
				}
				shape.jrr().ltu().Add(paragraph);
			}
		}
		return shape;
	}

	/// <summary>
	/// Reading chart.Z().Value throws if that nullable rectangle is empty. Named values from jga()
	/// overwrite existing keys of the same name.
	/// </summary>
	private void WriteGraphic(GraphicContext graphic, ChartSource chart)
	{
		graphic.Z(new RectangleValue?(new RectangleValue(chart.Z().Value.Z(), chart.Z().Value.C(), chart.Z().Value.U(), chart.Z().Value.b())));
		foreach (KeyValuePair<string, double> keyValuePair in chart.jga())
		{
			graphic.naw()[keyValuePair.Key] = keyValuePair.Value;
		}
		foreach (PathSequence sequence in chart)
		{
			// The size takes sequence.Z().u() first and sequence.Z().Z() second.
			PathWriter writer = graphic.Z(new SizeD((double)sequence.Z().u(), (double)sequence.Z().Z()));
			writer.Z(sequence.ksx());
			writer.Z((FillType)sequence.ksw());
			WritePath(writer, sequence);
		}
	}

	/// <summary>
	/// Elements are written in sequence order. A kind with no case here is skipped without a call.
	/// </summary>
	private void WritePath(PathWriter writer, PathSequence sequence)
	{
		foreach (PathElement element in sequence)
		{
			switch (element.YaFgZ())
			{
				case PathElementKind.Close:
					writer.u();
					break;
				case PathElementKind.LineTo:
				{
					LineSegment line = element as LineSegment;
					writer.Z(new PointD((double)line.Z().Z(), (double)line.Z().u()));
					break;
				}
				case PathElementKind.MoveTo:
				{
					QuadraticSegment move = element as QuadraticSegment;
					writer.u(new PointD((double)move.Z().Z(), (double)move.Z().u()));
					break;
				}
				// An arc is passed to the writer as the min and max corners of its bounding box.
				case PathElementKind.Arc:
				{
					RectangleBounds arc = element as RectangleBounds;
					writer.Z(arc.GetXMin(), arc.GetYMin(), arc.GetXMax(), arc.GetYMax());
					break;
				}
				case PathElementKind.QuadraticBezier:
				{
					CubicSegment quadratic = element as CubicSegment;
					PointD control = new PointD((double)quadratic.Z().Z(), (double)quadratic.Z().u());
					PointD end = new PointD((double)quadratic.u().Z(), (double)quadratic.u().u());
					writer.Z(control, end);
					break;
				}
				case PathElementKind.CubicBezier:
				{
					CurveSegment curve = element as CurveSegment;
					PointD control1 = new PointD((double)curve.Z().Z(), (double)curve.Z().u());
					PointD control2 = new PointD((double)curve.u().Z(), (double)curve.u().u());
					PointD end2 = new PointD((double)curve.C().Z(), (double)curve.C().u());
					writer.Z(control1, control2, end2);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Numbered templates give level n the text "n." with a hanging indent of 15. Their indents
	/// start at 36 and step by 30, so levels 1, 2 and 3 sit at 36, 66 and 96. The default template
	/// type instead starts at the cell style's lld() value and doubles it per level: 10, 20, 40.
	/// </summary>
	private ListTemplate CreateListTemplate(string name, ListTemplateType templateType, WorksheetCell cell, FontInfo2 font)
	{
		ListTemplate template = new ListTemplate(name, templateType);
		double num = 36.0;
		double num2 = cell.nsm().lld();
		int num3 = 1;
		foreach (ListItem listItem in template.mrc())
		{
			switch (templateType)
			{
				case ListTemplateType.NumberWithDot:
				case ListTemplateType.LowerLetterWithDot:
				case ListTemplateType.UpperLetterWithDot:
				case ListTemplateType.LowerRomanNumberWithDot:
				case ListTemplateType.UpperRomanNumberWithDot:
					listItem.Z(string.Format(string.Format("{0}.", num3), Array.Empty<object>()));
					listItem.Z(ListNumbering.Custom);
					listItem.u(1);
					listItem.Z(15.0);
					listItem.u(0.0);
					listItem.kez().b(-15.0);
					listItem.kez().Z(num);
					num += 30.0;
					num3++;
					continue;
			}
			// From the fourth level on, default-type levels switch to a Wingdings font and a fixed
			// character. Other template types only advance the counter.
			if (templateType == default(ListTemplateType))
			{
				listItem.Z(num2);
				listItem.kez().Z(num2);
				num2 += num2;
				listItem.Z(ListNumbering.Custom);
				if (num3 > 3)
				{
					listItem.key().U("Wingdings");
					listItem.Z("ò");
				}
			}
			num3++;
		}
		// Unless the name contains "Symbol", every level gets a FontInfo2 carrying the cell
		// style's font when it has one.
		if (!name.Contains("Symbol"))
		{
			FontInfo2 cellFont = new FontInfo2();
			if (cell.nsm().u() != null)
			{
				cellFont.U(cell.nsm().u());
			}
			foreach (ListItem listItem2 in template.mrc())
			{
				listItem2.Z(cellFont.muo());
			}
		}
		return template;
	}

	/// <summary>
	/// Only ArgbColor2 fills carry channels, copied as alpha, red, green and blue. Any other input,
	/// including null, returns ArgbColor.c.
	/// </summary>
	private ArgbColor ToColor(FillSource fill)
	{
		ArgbColor2 color = fill as ArgbColor2;
		if (color != null)
		{
			return new ArgbColor(color.Z().Alpha, color.Z().Red, color.Z().Green, color.Z().Blue);
		}
		return ArgbColor.c;
	}
}
