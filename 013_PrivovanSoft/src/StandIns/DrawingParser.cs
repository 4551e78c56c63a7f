// Stand-in for 013's DrawingParser.cs (the XLSX theme and drawing parser, left out of the build:
// NPOI reads the drawings now). Only the theme colour table that ExcelDocument clears is kept.
using System.Collections.Generic;
using SkiaSharp;

internal static class DrawingParser
{
    internal static Dictionary<string, SKColor> SchemeColors = new Dictionary<string, SKColor>();
}
