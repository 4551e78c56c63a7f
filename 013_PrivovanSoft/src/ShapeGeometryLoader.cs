/*
 * Maps Figure values to XML shape definitions, which are read on first use from a gzip-compressed
 * embedded resource. The Lazy is created thread-safe, so concurrent first calls share one load.
 * TryRender looks up a figure, falls back to the Rectangle definition, and passes the adjust-value
 * child to CustomGeometryBuilder; for CustomGeometry it also passes the whole shape.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PrivovanSoft.Common;
using PrivovanSoft.Excel.Drawing;

internal static class ShapeGeometryLoader
{
	private static readonly Lazy<ConcurrentDictionary<Figure, XElement>> figures;
	static ShapeGeometryLoader()

	{
	ShapeGeometryLoader.figures = new Lazy<ConcurrentDictionary<Figure, XElement>>(ShapeGeometryLoader.LoadFigures, true);
	}


	public static bool TryRender(Figure figure, CustomGeometry geometry)

	{
		XElement shape;
		// Returns false only when neither the figure nor Rectangle was loaded; any other unknown
		// figure is drawn as a rectangle.
		if (!ShapeGeometryLoader.figures.Value.TryGetValue(figure, out shape) && !ShapeGeometryLoader.figures.Value.TryGetValue(Figure.Rectangle, out shape))
		{
			return false;
		}
		CustomGeometryBuilder builder = new CustomGeometryBuilder(geometry);
		XElement adjustValues = shape.Elements().FirstOrDefault((XElement element) => element.Name.LocalName == StringTable.Z(401849998));
		if (adjustValues != null)
		{
			CustomGeometryBuilder.ReadAdjustValues(adjustValues, (Geometry)geometry, false);
		}
		builder.ReadShape(shape);
		return true;
	}

	public static bool TryRender(Figure figure, Geometry geometry)

	{
		XElement shape;
		if (!ShapeGeometryLoader.figures.Value.TryGetValue(figure, out shape) && !ShapeGeometryLoader.figures.Value.TryGetValue(Figure.Rectangle, out shape))
		{
			return false;
		}
		XElement adjustValues = shape.Elements().FirstOrDefault((XElement element) => element.Name.LocalName == StringTable.Z(401849998));
		if (adjustValues != null)
		{
			// Only adjust values are read here, with true as the flag; the CustomGeometry overload
			// passes false and then builds the shape.
			CustomGeometryBuilder.ReadAdjustValues(adjustValues, geometry, true);
		}
		return true;
	}

	public static bool Contains(Figure figure)

	{
		// There is no Rectangle fallback here, so Contains can be false for a figure that
		// TryRender still accepts.
		return ShapeGeometryLoader.figures.Value.ContainsKey(figure);
	}

	private static ConcurrentDictionary<Figure, XElement> LoadFigures()

	{
		ConcurrentDictionary<Figure, XElement> result = new ConcurrentDictionary<Figure, XElement>();
		using (Stream stream = ResourceUtils.Z(StringTable.Z(401760318)))
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Decompress))
				{
					// The decompressed bytes are buffered in memory, and the stream is rewound
					// before XML parsing.
					gzipStream.CopyTo(memoryStream);
				}
				memoryStream.Seek(0L, SeekOrigin.Begin);
				using (XmlReader xmlReader = XmlReader.Create(memoryStream))
				{
					foreach (XElement element in XDocument.Load(xmlReader).Root.Elements())
					{
						// Root children whose local name FigureNameMap does not recognise are
						// skipped; if a name repeats, the last element wins.
						Figure? figure = FigureNameMap.FindFigure(element.Name.LocalName);
						if (figure.HasValue)
						{
							result[figure.Value] = element;
						}
					}
				}
				// If the resource has no TextBox or Arrow of its own, they reuse the Rectangle and
				// RightArrow elements, so both keys then point to the same XElement.
				if (!result.ContainsKey(Figure.TextBox) && result.ContainsKey(Figure.Rectangle))
				{
					result[Figure.TextBox] = result[Figure.Rectangle];
				}
				if (!result.ContainsKey(Figure.Arrow) && result.ContainsKey(Figure.RightArrow))
				{
					result[Figure.Arrow] = result[Figure.RightArrow];
				}
			}
		}
		return result;
	}
}
