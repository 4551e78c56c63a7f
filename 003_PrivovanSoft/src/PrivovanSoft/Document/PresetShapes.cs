/*
 * Applies preset shape geometry to geometry objects from a map of Figure to XML element, loaded
 * once from a gzip-compressed XML resource. The map is built lazily on first use in thread-safe
 * mode, and every later call shares the same elements. ApplyPreset reads the adjust values and the
 * full geometry, while ApplyGeometryPreset reads the adjust values only. Both fall back to the
 * Rectangle entry when the figure has none of its own.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PrivovanSoft.Common;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document
{
    internal static class PresetShapes
    {
        /// <summary>
        /// The true argument makes the Lazy thread-safe, so LoadPresets runs once even when several
        /// first calls race.
        /// </summary>
        private static Lazy<ConcurrentDictionary<Figure, XElement>> presets = new Lazy<ConcurrentDictionary<Figure, XElement>>(new Func<ConcurrentDictionary<Figure, XElement>>(LoadPresets), true);

        public static bool ApplyPreset(Figure figure, CustomGeometry geometry)
        {
            XElement xelement;
            // Returns false only when neither the figure nor Rectangle is in the map.
            if (!PresetShapes.presets.Value.TryGetValue(figure, out xelement) && !PresetShapes.presets.Value.TryGetValue(Figure.Rectangle, out xelement))
            {
                return false;
            }
            GeometryReader reader = new GeometryReader(geometry);
            // Only the first child with the table-named local name supplies adjust values; without
            // one, only the geometry is read.
            XElement xelement2 = xelement.Elements().FirstOrDefault((XElement item) => item.Name.LocalName == StringTable.Z(-1806845160));
            if (xelement2 != null)
            {
                GeometryReader.ReadAdjustValues(xelement2, geometry, false);
            }
            reader.ReadGeometry(xelement);
            return true;
        }

        public static bool ApplyGeometryPreset(Figure figure, Geometry geometry)
        {
            XElement xelement;
            if (!PresetShapes.presets.Value.TryGetValue(figure, out xelement) && !PresetShapes.presets.Value.TryGetValue(Figure.Rectangle, out xelement))
            {
                return false;
            }
            XElement xelement2 = xelement.Elements().FirstOrDefault((XElement item) => item.Name.LocalName == StringTable.Z(-1806845160));
            if (xelement2 != null)
            {
                GeometryReader.ReadAdjustValues(xelement2, geometry, true);
            }
            return true;
        }

        public static bool HasPreset(Figure figure)
        {
            // This check has no Rectangle fallback, so it can be false for a figure that
            // ApplyPreset still handles.
            return PresetShapes.presets.Value.ContainsKey(figure);
        }

        private static ConcurrentDictionary<Figure, XElement> LoadPresets()
        {
            ConcurrentDictionary<Figure, XElement> dictionary = new ConcurrentDictionary<Figure, XElement>();
            using (Stream stream = ResourceUtils.Z(StringTable.Z(-1806930077)))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Decompress))
                    {
                        // The whole decompressed content is copied into memory and then rewound to
                        // the start before XML parsing.
                        gzipStream.CopyTo(memoryStream);
                    }
                    memoryStream.Seek(0L, SeekOrigin.Begin);
                    using (XmlReader xmlReader = XmlReader.Create(memoryStream))
                    {
                        foreach (XElement xelement in XDocument.Load(xmlReader).Root.Elements())
                        {
                            // Children for which Q8.Z returns null are skipped; a later element
                            // for the same Figure replaces an earlier one.
                            Figure? figure = Q8.Z(xelement.Name.LocalName);
                            if (figure != null)
                            {
                                dictionary[figure.GetValueOrDefault()] = xelement;
                            }
                        }
                    }
                    // TextBox and Arrow reuse the Rectangle and RightArrow elements when the
                    // resource lacks their own, sharing the same XElement instance.
                    if (!dictionary.ContainsKey(Figure.TextBox) && dictionary.ContainsKey(Figure.Rectangle))
                    {
                        dictionary[Figure.TextBox] = dictionary[Figure.Rectangle];
                    }
                    if (!dictionary.ContainsKey(Figure.Arrow) && dictionary.ContainsKey(Figure.RightArrow))
                    {
                        dictionary[Figure.Arrow] = dictionary[Figure.RightArrow];
                    }
                }
            }
            return dictionary;
        }
    }
}
