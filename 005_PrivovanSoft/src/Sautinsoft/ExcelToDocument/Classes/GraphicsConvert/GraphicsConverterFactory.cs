/*
 * Maps a drawing type to a converter: pictures, form controls and shapes each get their own class,
 * and any other type gets null, which GraphicsConverter treats as "skip".
 */
using OfficeOpenXml.Drawing;
using PrivovanSoft.Document.Drawing;

namespace Sautinsoft.ExcelToDocument.Classes.GraphicsConvert
{
    internal class GraphicsConverterFactory
    {
        public GraphicsConverterFactory() { }

        /// <summary>
        /// A new converter instance is created on every call, so no state is shared between
        /// elements.
        /// </summary>
        internal static IGraphicsElementConverter GetGraphicsConverter(eDrawingType drawingType)
        {
            IGraphicsElementConverter converter = null;
            switch (drawingType)
            {
                case eDrawingType.Picture:
                    converter = new ImageConverter();
                    break;
                case eDrawingType.Control:
                    converter = new ControlConverter();
                    break;
                case eDrawingType.Shape:
                    converter = new ShapeConverter();
                    break;
                default:
                    converter = null;
                    break;
            }
            return converter;
        }
    }
}
