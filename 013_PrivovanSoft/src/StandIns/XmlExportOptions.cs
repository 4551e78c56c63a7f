// Stand-in for the options of the XML export of a cell range (CellRange.ExportXml(range, path, options,
// indent)); the XML templates it needs are not in any part, so the export is not produced.
using System;
using System.Xml;
using PrivovanSoft.Excel;

internal sealed class XmlExportOptions
{
    internal static void Export(CellRange range, string path, XmlExportOptions options, bool indent)
    {
        throw new NotSupportedException("The XML export of a cell range is not produced in this build.");
    }

    internal static void Export(CellRange range, XmlTextWriter writer, XmlExportOptions options, bool asDocument)
    {
        throw new NotSupportedException("The XML export of a cell range is not produced in this build.");
    }
}
