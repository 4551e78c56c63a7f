/*
 * Draws an SVG stream through DocumentPainter by loading it with Svg.Skia and replaying only its
 * path commands, each with the matrix in effect. IsSvgStream checks the stream's root element name
 * and rewinds it.
 */
using System;
using System.IO;
using System.Xml;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using ShimSkiaSharp;
using Svg.Skia;

internal sealed class SvgPathRenderer
{
	internal DocumentPainter pathRenderer;

	internal SvgPathRenderer(DocumentPainter painter)
	{
		pathRenderer = painter;
	}

	internal void RenderSvg(Stream stream, Rectangle bounds, Matrix transform, Padding? crop)
	{
		using SKSvg sKSvg = SKSvg.CreateFromStream(stream);
		// With a crop, the divisor is what remains after removing both side percentages: a
		// 200-wide picture cropped 10 left and 10 right leaves 160, so bounds 320 wide give sx 2.
		double sx = ((!crop.HasValue) ? (bounds.Width / sKSvg.Model.CullRect.Width) : (bounds.Width / (sKSvg.Model.CullRect.Width / 100f * (100.0 - crop.Value.Left - crop.Value.Right))));
		double sy = ((!crop.HasValue) ? (bounds.Height / sKSvg.Model.CullRect.Height) : (bounds.Height / (sKSvg.Model.CullRect.Height / 100f * (100.0 - crop.Value.Top - crop.Value.Bottom))));
		transform.u(sx, sy);
		if (crop.HasValue)
		{
			transform.Z((0f - sKSvg.Model.CullRect.Width) * crop.Value.Left / 100.0, (0f - sKSvg.Model.CullRect.Height) * crop.Value.Top / 100.0);
		}
		Matrix current = transform.hxw();
		foreach (CanvasCommand command in sKSvg.Model.Commands)
		{
			DrawPathCanvasCommand drawPathCanvasCommand = command as DrawPathCanvasCommand;
			if (drawPathCanvasCommand != null)
			{
				pathRenderer.DrawSkiaPath(drawPathCanvasCommand.Path, drawPathCanvasCommand.Paint, current);
			}
			else
			{
				// Saves and clip rectangles are dropped and unhandled command types ignored, so
				// only paths are drawn and no clipping applies.
				if (command is SaveCanvasCommand || command is ClipRectCanvasCommand)
				{
					continue;
				}
				if (command is SetMatrixCanvasCommand setMatrixCanvasCommand)
				{
					// Each SetMatrix restarts from the base transform, so its TotalMatrix replaces
					// the previous SVG matrix instead of stacking.
					current = transform.hxw();
					current.Z(new Matrix(setMatrixCanvasCommand.TotalMatrix.ScaleX, setMatrixCanvasCommand.TotalMatrix.SkewX, setMatrixCanvasCommand.TotalMatrix.SkewY, setMatrixCanvasCommand.TotalMatrix.ScaleY, setMatrixCanvasCommand.TotalMatrix.TransX, setMatrixCanvasCommand.TotalMatrix.TransY), false);
				}
			}
		}
	}

	internal static bool IsSvgStream(Stream stream)
	{
		try
		{
			using XmlReader xmlReader = XmlReader.Create(stream);
			return xmlReader.MoveToContent() == XmlNodeType.Element && StringTable.Z(-1806729996).Equals(xmlReader.Name, StringComparison.OrdinalIgnoreCase);
		}
		catch
		{
			return false;
		}
		finally
		{
			// Runs on every outcome because the reader may read ahead; the stream must be
			// seekable, or setting Position throws here.
			stream.Position = 0L;
		}
	}
}
