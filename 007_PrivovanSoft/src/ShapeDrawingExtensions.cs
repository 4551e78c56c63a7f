/*
 * Adds styled path shapes to a ChartLayout: outlines, dots, rectangular and circular borders, and
 * a clipped text label. Each shape is a new PathBuilder4 from layout.Key().kvx(null), which then
 * gets colors, widths and flags through its style accessor. The helpers add nothing when the color
 * is missing or when the width, radius or style rules a shape out. The rectangular and circular
 * border helpers share the same bevel colors and pressed swap.
 */
using System;
using System.Collections.Generic;

internal static class ShapeDrawingExtensions
{
	public static void DrawOutline(this ChartLayout layout, Rectangle bounds, ColorValue? color)
	{
		if (color.HasValue)
		{
			PathBuilder4 path = layout.Key().kvx(null);
			path.Z(bounds.kuj(), bounds.kuk(), bounds.U(), bounds.b());
			path.GetStyleAccessor().kkn().Z(color.Value);
			path.GetStyleAccessor().kkn().Z(true);
		}
	}

	public static void DrawDot(this ChartLayout layout, double x, double y, double radius, ColorValue? color)
	{
		// No shape is added without a color, or with a radius of zero or less.
		if (color.HasValue && !(radius <= 0.0))
		{
			PathBuilder4 path = layout.Key().kvx(null);
			path.u(x, y, radius, radius);
			path.GetStyleAccessor().kkn().Z(color.Value);
			path.GetStyleAccessor().kkn().Z(true);
		}
	}

	public static void DrawBorder(this ChartLayout layout, Rectangle bounds, AlignmentKind2 style, WeightedSet dash, ColorValue? borderColor, double width, bool pressed, ColorValue? background)
	{
		// Zero width or style None draws nothing. Beveled and Inset still draw their two bevel
		// shapes when no border color is given; the other styles then draw nothing.
		if (width == 0.0 || style == AlignmentKind2.None)
		{
			return;
		}
		if (style == AlignmentKind2.Beveled || style == AlignmentKind2.Inset)
		{
			ColorValue topLeft;
			ColorValue bottomRight;
			if (style == AlignmentKind2.Beveled)
			{
				ColorValue light = PresetVectors.C;
				// The dark shade starts from the background, or from PresetVectors.Z when none is
				// given. When Z returns true, its third output is scaled by 0.75; otherwise the
				// color is used unchanged. Pressed swaps light and dark.
				ColorValue dark = (background.GetValueOrDefault(PresetVectors.Z).Z(out var first, out var second, out var third) ? ColorValue.u(first, second, third * 0.75) : background.GetValueOrDefault(PresetVectors.Z));
				if (pressed)
				{
					topLeft = dark;
					bottomRight = light;
				}
				else
				{
					topLeft = light;
					bottomRight = dark;
				}
			}
			else
			{
				// Inset uses fixed levels on TypedValue.GetRoot(): 0.5 and 0.75 normally, 0.0 and
				// 1.0 when pressed.
				topLeft = new ColorValue(TypedValue.GetRoot(), pressed ? 0.0 : 0.5);
				bottomRight = new ColorValue(TypedValue.GetRoot(), pressed ? 1.0 : 0.75);
			}
			// The two closed polygons fill the band between a ring set in by width and a ring set
			// in by 2*width. With kuj 0, kuk 0, kul 100, kum 100 and width 2, the first runs
			// (2,2), (4,4), (4,96), (96,96), (98,98), (2,98), and the second runs (2,2), (98,2),
			// (98,98), (96,96), (96,4), (4,4).
			double inner = width * 2.0;
			PathBuilder4 upper = layout.Key().kvx(null);
			upper.Z(bounds.kuj() + width, bounds.kuk() + width).u(bounds.kuj() + inner, bounds.kuk() + inner)
				.u(bounds.kuj() + inner, bounds.kum() - inner)
				.u(bounds.kul() - inner, bounds.kum() - inner)
				.u(bounds.kul() - width, bounds.kum() - width)
				.u(bounds.kuj() + width, bounds.kum() - width)
				.niu();
			upper.GetStyleAccessor().kkn().Z(true);
			upper.GetStyleAccessor().kkn().Z(topLeft);
			PathBuilder4 lower = layout.Key().kvx(null);
			lower.Z(bounds.kuj() + width, bounds.kuk() + width).u(bounds.kul() - width, bounds.kuk() + width)
				.u(bounds.kul() - width, bounds.kum() - width)
				.u(bounds.kul() - inner, bounds.kum() - inner)
				.u(bounds.kul() - inner, bounds.kuk() + inner)
				.u(bounds.kuj() + inner, bounds.kuk() + inner)
				.niu();
			lower.GetStyleAccessor().kkn().Z(true);
			lower.GetStyleAccessor().kkn().Z(bottomRight);
			if (borderColor.HasValue)
			{
				PathBuilder4 frame = layout.Key().kvx(null);
				// The frame moves in by width/2 and shrinks by width: kuj 0 and U() 100 with width
				// 2 give 1 and 98.
				frame.Z(bounds.kuj() + width / 2.0, bounds.kuk() + width / 2.0, bounds.U() - width, bounds.b() - width);
				frame.GetStyleAccessor().kko().u(width);
				frame.GetStyleAccessor().kko().Z(borderColor.Value);
				frame.GetStyleAccessor().kko().Z(true);
			}
		}
		else if (style == AlignmentKind2.Underline)
		{
			if (borderColor.HasValue)
			{
				PathBuilder4 line = layout.Key().kvx(null);
				// The underline spans kuj to kul at kuk plus half the width.
				double lineY = bounds.kuk() + width / 2.0;
				line.Z(bounds.kuj(), lineY);
				line.u(bounds.kul(), lineY);
				line.GetStyleAccessor().kko().u(width);
				line.GetStyleAccessor().kko().Z(borderColor.Value);
				line.GetStyleAccessor().kko().Z(true);
			}
		}
		else if (borderColor.HasValue)
		{
			PathBuilder4 frame = layout.Key().kvx(null);
			frame.Z(bounds.kuj() + width / 2.0, bounds.kuk() + width / 2.0, bounds.U() - width, bounds.b() - width);
			// Any style not handled above draws one frame; only Dashed uses the passed dash
			// pattern, and the rest use DashPatterns.Solid.
			frame.GetStyleAccessor().kko().Z((style == AlignmentKind2.Dashed) ? dash : DashPatterns.Solid);
			frame.GetStyleAccessor().kko().u(width);
			frame.GetStyleAccessor().kko().Z(borderColor.Value);
			frame.GetStyleAccessor().kko().Z(true);
		}
	}

	public static void DrawArrowHead(this ChartLayout layout, double x, double y, double radius, AlignmentKind2 style, WeightedSet dash, ColorValue? borderColor, double width, bool pressed, ColorValue? background)
	{
		// A radius of zero or less also draws nothing here.
		if (width == 0.0 || radius <= 0.0 || style == AlignmentKind2.None)
		{
			return;
		}
		if (style == AlignmentKind2.Beveled || style == AlignmentKind2.Inset)
		{
			ColorValue topLeft;
			ColorValue bottomRight;
			if (style == AlignmentKind2.Beveled)
			{
				ColorValue light = PresetVectors.C;
				ColorValue dark = (background.GetValueOrDefault(PresetVectors.Z).Z(out var first, out var second, out var third) ? ColorValue.u(first, second, third * 0.75) : background.GetValueOrDefault(PresetVectors.Z));
				if (pressed)
				{
					topLeft = dark;
					bottomRight = light;
				}
				else
				{
					topLeft = light;
					bottomRight = dark;
				}
			}
			else
			{
				topLeft = new ColorValue(TypedValue.GetRoot(), pressed ? 0.0 : 0.5);
				bottomRight = new ColorValue(TypedValue.GetRoot(), pressed ? 1.0 : 0.75);
			}
			// Both arcs run from 225 degrees to 45 degrees at radius minus 1.5 widths, the middle
			// of the band between radius - width and radius - 2*width. Radius 10 and width 2 give
			// an arc radius of 7, with ends about 4.95 from the center on each axis. The two arcs
			// differ only in their fifth argument.
			double arcRadius = radius - width * 1.5;
			double startX = arcRadius * Math.Cos(Math.PI * 1.25) + x;
			double startY = arcRadius * Math.Sin(Math.PI * 1.25) + y;
			double endX = arcRadius * Math.Cos(Math.PI / 4.0) + x;
			double endY = arcRadius * Math.Sin(Math.PI / 4.0) + y;
			PathBuilder4 upperArc = layout.Key().kvx(null);
			upperArc.Z(startX, startY);
			upperArc.Z(arcRadius, arcRadius, endX, endY, true, false, 0.0);
			upperArc.GetStyleAccessor().kko().Z(topLeft);
			upperArc.GetStyleAccessor().kko().u(width);
			upperArc.GetStyleAccessor().kko().Z(true);
			PathBuilder4 lowerArc = layout.Key().kvx(null);
			lowerArc.Z(startX, startY);
			lowerArc.Z(arcRadius, arcRadius, endX, endY, false, false, 0.0);
			lowerArc.GetStyleAccessor().kko().Z(bottomRight);
			lowerArc.GetStyleAccessor().kko().u(width);
			lowerArc.GetStyleAccessor().kko().Z(true);
			if (borderColor.HasValue)
			{
				// The outline circle sits half a width inside the radius, so radius 10 and width 2
				// give 9.
				double circleRadius = radius - width / 2.0;
				PathBuilder4 circle = layout.Key().kvx(null);
				circle.u(x, y, circleRadius, circleRadius);
				circle.GetStyleAccessor().kko().Z(borderColor.Value);
				circle.GetStyleAccessor().kko().u(width);
				circle.GetStyleAccessor().kko().Z(true);
			}
		}
		else if (borderColor.HasValue)
		{
			double circleRadius = radius - width / 2.0;
			PathBuilder4 circle = layout.Key().kvx(null);
			circle.u(x, y, circleRadius, circleRadius);
			circle.GetStyleAccessor().kko().Z(borderColor.Value);
			circle.GetStyleAccessor().kko().Z((style == AlignmentKind2.Dashed) ? dash : DashPatterns.Solid);
			circle.GetStyleAccessor().kko().u(width);
			circle.GetStyleAccessor().kko().Z(true);
		}
	}

	public static void DrawLabel(this ChartLayout layout, Rectangle bounds, string text, TextMeasurer font, ColorValue color, Alignment6 alignment, double fontSize, bool multiline)
	{
		layout.Key().Z(new Name2(EmbeddedStrings.GetString(-1351749312)), null);
		// The clip rectangle and the text go into a nested layout from kvw(null), and the method
		// ends with kvv(null) on the same key.
		ChartLayout content = layout.Key().kvw(null);
		PathBuilder4 clip = content.Key().kvx(null);
		clip.Z(bounds.kuj(), bounds.kuk(), bounds.U(), bounds.b());
		clip.GetStyleAccessor().kkp().Z(true);
		using (af line = new af())
		{
			line.SetStyle(font);
			line.SetConverter(color);
			line.SetAlignment(alignment);
			line.SetTracking(fontSize);
			line.SetLeading(multiline ? bounds.U() : 0.0);
			line.AppendText(text);
			// The text is centered in b(): with kuk 10, b() 20 and a total advance of 12, it
			// starts at 10 + 4 = 14.
			content.DrawAt(line, new PageSize(bounds.kuj(), bounds.kuk() + (bounds.b() - line.GetTotalAdvance()) / 2.0));
		}
		layout.Key().kvv(null);
	}
}
