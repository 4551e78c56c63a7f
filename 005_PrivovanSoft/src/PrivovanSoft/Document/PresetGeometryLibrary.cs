/*
 * Supplies preset shape geometry from an embedded, gzip-compressed XML resource, loaded once on
 * first use and then shared by all callers. Each child of the root element becomes the geometry
 * for the figure that its element name maps to. TryReadGeometry fills a CustomGeometry with the
 * adjust values and then with the rest of the definition, while TryReadAdjustValues reads only the
 * adjust values. Both fall back to the rectangle geometry when a figure is not in the library.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.DocX;

#nullable enable

namespace PrivovanSoft.Document
{
	internal static class PresetGeometryLibrary
	{
		public static bool TryReadGeometry(Figure figure, CustomGeometry geometry)
		{
			XElement? svGeometry;

			// Returns false only when neither the figure nor the rectangle fallback was loaded,
			// for example when the resource is missing.
			if (!_figures.Value.TryGetValue(figure, out svGeometry) &&
				!_figures.Value.TryGetValue(Figure.Rectangle, out svGeometry))
				return false;

			DMLGeometryParser parser = new DMLGeometryParser(geometry);
			var adjustList = svGeometry.Elements().FirstOrDefault(e => e.Name.LocalName == "avLst");
			// Adjust values are applied to the geometry before the parser reads the rest of the
			// definition.
			if (adjustList != null)
				DMLGeometryParser.ParseAdjustValues(adjustList, geometry, false);

			parser.Parse(svGeometry);
			return true;
		}

		public static bool TryReadAdjustValues(Figure figure, Geometry geometry)
		{
			XElement? svGeometry;

			if (!_figures.Value.TryGetValue(figure, out svGeometry) &&
				!_figures.Value.TryGetValue(Figure.Rectangle, out svGeometry))
				return false;

			var adjustList = svGeometry.Elements().FirstOrDefault(e => e.Name.LocalName == "avLst");
			if (adjustList != null)
				DMLGeometryParser.ParseAdjustValues(adjustList, geometry, true);

			return true;
		}

		/// <summary>
		/// Indicates a library contents a figure or not.
		/// </summary>
		public static bool ContainsFigure(Figure figure)
		{
			// Checks the exact figure without the rectangle fallback the readers use, so it tells
			// whether a real preset exists.
			return _figures.Value.ContainsKey(figure);
		}

		private static ConcurrentDictionary<Figure, XElement> LoadFigures()
		{
			var figures = new ConcurrentDictionary<Figure, XElement>();
			using (Stream resourceStream = Resources.GetStream(KjsdaFfai.WZj4PkUfdzip))
			{
				// Resources.GetStream gives null for a missing resource: no figures then, and
				// TryReadGeometry refuses every one.
				if (resourceStream == null)
					return figures;
				using (MemoryStream ms = new MemoryStream())
				{
					using (GZipStream str = new GZipStream(resourceStream, CompressionMode.Decompress))
					{
						str.CopyTo(ms);
					}

					// Rewinds after the copy; without this the XML reader would start at the end
					// of the stream and find nothing.
					ms.Seek(0, SeekOrigin.Begin);

					using (XmlReader reader = XmlReader.Create(ms))
					{
						foreach (var element in XDocument.Load(reader).Root.Elements())
						{
							Figure? figure = DocX.Figures.GetFigure(element.Name.LocalName);
							// Element names with no matching figure are skipped, and a later
							// element mapping to the same figure overwrites an earlier one.
							if (figure != null)
								figures[(Figure)figure] = element;
						}
					}

					// A text box with no entry of its own reuses the rectangle element, so both
					// keys then refer to the same XElement.
					if (!figures.ContainsKey(Figure.TextBox) &&
						figures.ContainsKey(Figure.Rectangle))
						figures[Figure.TextBox] = figures[Figure.Rectangle];
				}
			}

			return figures;
		}
		/// <summary>
		/// The true flag makes the load thread-safe, so LoadFigures runs only once even when first
		/// use is concurrent.
		/// </summary>
		private static Lazy<ConcurrentDictionary<Figure, XElement>> _figures = new Lazy<ConcurrentDictionary<Figure, XElement>>(LoadFigures, true);
	}
}
