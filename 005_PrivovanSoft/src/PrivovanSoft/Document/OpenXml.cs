using System.Xml.Linq;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// XML namespaces of Office Open XML drawings, whose relationship attributes
    /// PreservedDocxData carries over to the target package.
    /// </summary>
    internal static class OpenXml
    {
        public static readonly XNamespace DrawingMainNs = "http://schemas.openxmlformats.org/drawingml/2006/main";

        public static readonly XNamespace diagramnamespace = "http://schemas.openxmlformats.org/drawingml/2006/diagram";
    }
}
