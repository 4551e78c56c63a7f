/*
 * Turns a worksheet's layout into drawing sizes and finds the cell area that content, drawings and
 * merged ranges cover. It also merges cells whose text overflows into empty neighbours.
 * GetUsedRange gives the used range, clipped to a column limit. GetDrawingBounds widens that range
 * by drawings and merged ranges, and GetUsedSize and GetRowAndColumnSizes work from the widened
 * bounds. Column widths come from the max digit width, so SetMaxDigitWidth must run before any
 * width is computed. MergeUniformCells measures cell text, asks ComputeOverflowSpan how far it
 * spills, trims the span at borders and fill changes, and merges the result in the sheet itself.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;
using PrivovanSoft.Excel;

/// <summary>
/// Holds only static members, so the max digit width and the one-entry range cache below are shared
/// by every caller and every sheet.
/// </summary>
internal sealed class SheetMetrics
{ 

    /// <summary>
    /// Hash of the sheet whose drawing-derived range is held in _default_range. GetUsedRange
    /// compares it before reusing that range.
    /// </summary>
    private static int _hashcode = 0;
    /// <summary>
    /// Range that GetUsedRange built from drawings for the sheet recorded in _hashcode. It is
    /// replaced whenever a different sheet with no used cells asks.
    /// </summary>
    private static CellRange _default_range;
    /// <summary>
    /// Starts at zero until SetMaxDigitWidth is called. GetColumnWidthPixels divides by it, so it
    /// must be set before widths are computed.
    /// </summary>
    private static decimal _max_digit_width;

    /// <summary>
    /// Font name (case-insensitive) mapped to a table from point height to a short value. Point
    /// heights are exact float keys. Each table's keys are written in ascending order, which the
    /// scan in LookupFontSizeValue depends on. Some names come from StringTable.Get at type
    /// initialisation. The table keyed by the fixed-pitch name is also the fallback for unknown
    /// fonts.
    /// </summary>
    internal static Dictionary<string, Dictionary<float, short>> fontSizeTables =
new Dictionary<string, Dictionary<float, short>>(StringComparer.OrdinalIgnoreCase) {
    { "SimHei", new Dictionary<float, short>(){ { 11.0f,8 }, { 12.5f,9 }, { 14.0f,10 }, { 15.5f,11 }, { 17.0f,12 }, { 18.5f,14 }, { 20.0f,15 }, { 21.5f,16 }, { 23.0f,17 }, { 24.5f,18 }, { 26.0f,19 }, { 27.5f,20 }, { 29.0f,21 }, { 30.5f,22 }, { 32.0f,23 }, { 33.5f,24 }, { 35.0f,25 }, { 36.5f,26 }, { 38.0f,27 }, { 39.5f,28 }, { 41.0f,29 }, { 42.5f,31 }, { 44.0f,32 }, { 45.5f,33 }, { 47.0f,34 }, { 48.5f,35 }, { 50.0f,36 }, { 51.5f,37 }, { 53.0f,38 }, { 54.0f,39 }, { 55.5f,40 }, { 57.0f,41 }, { 58.5f,42 }, { 60.0f,43 }, { 61.5f,44 }, { 63.0f,45 }, { 64.5f,46 }, { 66.0f,48 }, { 67.5f,49 }, { 69.0f,50 }, { 70.5f,51 }, { 72.0f,52 } } },
    { "Consolas", new Dictionary<float, short>(){ { 3.0f,3 }, { 5.0f,4 }, { 6.0f,5 }, { 7.5f,6 }, { 9.5f,7 }, { 12.0f,8 }, { 12.5f,9 }, { 14.0f,10 }, { 15.5f,11 }, { 17.0f,12 }, { 18.5f,14 }, { 20.0f,15 }, { 21.5f,16 }, { 23.0f,17 }, { 24.5f,18 }, { 26.0f,19 }, { 27.5f,20 }, { 29.0f,21 }, { 30.5f,22 }, { 32.0f,23 }, { 33.5f,24 }, { 35.0f,25 }, { 36.5f,26 }, { 38.0f,27 }, { 39.5f,28 }, { 41.0f,29 }, { 42.5f,31 }, { 44.0f,32 }, { 45.5f,33 }, { 47.0f,34 }, { 48.5f,35 }, { 50.0f,36 }, { 51.5f,37 }, { 53.0f,38 }, { 54.0f,39 }, { 55.5f,40 }, { 57.0f,41 }, { 58.5f,42 }, { 60.0f,43 }, { 61.5f,44 }, { 63.0f,45 }, { 64.5f,46 }, { 66.0f,48 }, { 67.5f,49 }, { 69.0f,50 }, { 70.5f,51 }, { 72.0f,52 } } },
    { "Times New Roman", new Dictionary<float, short>(){ { 9.0f,7 }, { 10.5f,8 }, { 12.0f,9 }, { 13.5f,10 }, { 14.0f,11 }, { 15.5f,12 }, { 17.0f,14 }, { 18.5f,15 }, { 20.0f,16 }, { 21.0f,17 }, { 22.5f,18 }, { 24.0f,19 }, { 25.5f,20 }, { 27.0f,21 }, { 27.5f,22 }, { 29.0f,23 }, { 30.5f,24 }, { 32.0f,25 }, { 33.5f,26 }, { 34.5f,27 }, { 36.0f,28 }, { 37.5f,29 }, { 39.0f,31 }, { 40.5f,32 }, { 41.0f,33 }, { 42.5f,34 }, { 44.0f,35 }, { 45.5f,36 }, { 47.0f,37 }, { 48.0f,38 }, { 49.5f,39 }, { 51.0f,40 }, { 52.5f,41 }, { 54.0f,42 }, { 54.5f,43 }, { 56.0f,44 }, { 57.5f,45 }, { 59.0f,46 }, { 60.5f,48 }, { 61.5f,49 }, { 63.0f,50 }, { 64.5f,51 }, { 66.0f,52 }, { 67.5f,53 }, { 68.0f,54 }, { 69.5f,55 }, { 71.0f,56 } } },
    { "Courier New", new Dictionary<float, short>()
        { { 8.0f,7 }, { 9.0f,8 }, { 9.5f,9 }, { 11.0f,10 }, { 12.0f,11 }, { 13.5f,12 }, { 14.0f,14 }, { 15.5f,15 }, { 16.5f,16 }, { 18.0f,17 }, { 18.5f,18 }, { 20.0f,19 }, { 21.0f,20 }, { 22.5f,21 }, { 23.0f,22 }, { 24.5f,23 }, { 25.5f,24 }, { 27.0f,25 }, { 27.5f,26 }, { 29.0f,27 }, { 30.0f,28 }, { 31.5f,29 }, { 32.0f,31 }, { 33.5f,32 }, { 34.5f,33 }, { 36.0f,34 }, { 36.5f,35 }, { 38.0f,36 }, { 39.0f,37 }, { 40.5f,38 }, { 41.0f,39 }, { 42.5f,40 }, { 43.5f,41 }, { 72.0f, 68 } } },
    { "Calibri", new Dictionary<float, short>(){ { 8.0f,5 }, { 9.5f,6 }, { 11.0f,7 }, { 12.5f,8 }, { 14.0f,9 }, { 15.5f,10 }, { 18.0f,11 }, { 19.5f,12 }, { 21.0f,14 }, { 22.5f,15 }, { 24.0f,16 }, { 25.5f,17 }, { 27.5f,18 }, { 29.0f,19 }, { 30.5f,20 }, { 32.0f,21 }, { 33.5f,22 }, { 36.0f,23 }, { 37.5f,24 }, { 39.0f,25 }, { 40.5f,26 }, { 42.0f,27 }, { 44.0f,28 }, { 45.5f,29 }, { 47.0f,31 }, { 48.5f,32 }, { 50.0f,33 }, { 52.5f,34 }, { 54.0f,35 }, { 55.5f,36 }, { 57.0f,37 }, { 58.5f,38 }, { 60.5f,39 }, { 62.0f,40 }, { 63.5f,41 }, { 65.0f,42 }, { 66.5f,43 }, { 68.0f,44 }, { 70.5f,45 }, { 72.0f,46 } } },
    { "Arial", new Dictionary<float, short>(){ { 8.0f,7 }, { 9.5f,8 }, { 10.5f,9 }, { 12.0f,10 }, { 12.5f,11 }, { 14.0f,12 }, { 15.5f,14 }, { 16.5f,15 }, { 18.0f,16 }, { 18.5f,17 }, { 20.0f,18 }, { 21.5f,19 }, { 22.5f,20 }, { 24.0f,21 }, { 25.5f,22 }, { 26.0f,23 }, { 27.5f,24 }, { 28.5f,25 }, { 30.0f,26 }, { 31.5f,27 }, { 32.0f,28 }, { 33.5f,29 }, { 34.5f,31 }, { 36.0f,32 }, { 37.5f,33 }, { 38.0f,34 }, { 39.5f,35 }, { 41.0f,36 }, { 42.0f,37 }, { 43.5f,38 }, { 44.0f,39 }, { 45.5f,40 }, { 47.0f,41 }, { 48.0f,42 }, { 49.5f,43 }, { 50.0f,44 }, { 51.5f,45 }, { 53.0f,46 }, { 54.0f,48 }, { 55.5f,49 }, { 56.0f,50 }, { 57.5f,51 }, { 59.0f,52 }, { 60.0f,53 }, { 61.5f,54 }, { 63.0f,55 }, { 63.5f,56 }, { 65.0f,57 }, { 66.0f,58 }, { 67.5f,59 }, { 69.0f,60 }, { 69.5f,61 }, { 71.0f,62 }, { 72.0f,63 } } },
    { "Microsoft Sans Serif", new Dictionary<float, short>(){ { 11.0f,8 }, { 12.5f,9 }, { 14.0f,10 }, { 15.5f,11 }, { 17.0f,12 }, { 18.5f,14 }, { 20.0f,15 }, { 21.5f,16 }, { 23.0f,17 }, { 24.5f,18 }, { 26.0f,19 }, { 27.5f,20 }, { 29.0f,21 }, { 30.5f,22 }, { 32.0f,23 }, { 33.5f,24 }, { 35.0f,25 }, { 36.5f,26 }, { 38.0f,27 }, { 39.0f,28 }, { 40.5f,29 }, { 42.0f,31 }, { 43.5f,32 }, { 45.0f,33 }, { 46.5f,34 }, { 48.0f,35 }, { 49.5f,36 }, { 51.0f,37 }, { 52.5f,38 }, { 54.0f,39 }, { 55.5f,40 }, { 57.0f,41 }, { 58.5f,42 }, { 60.0f,43 }, { 61.5f,44 }, { 63.0f,45 }, { 64.5f,46 }, { 66.0f,48 }, { 67.5f,49 }, { 69.0f,50 }, { 70.5f,51 }, { 72.0f,52 } } },
    { "Georgia", new Dictionary<float, short>(){ { 9.0f,7 }, { 10.5f,8 }, { 12.0f,9 }, { 13.5f,10 }, { 14.0f,11 }, { 15.5f,12 }, { 17.0f,14 }, { 18.5f,15 }, { 20.0f,16 }, { 21.0f,17 }, { 22.5f,18 }, { 24.0f,19 }, { 25.5f,20 }, { 27.0f,21 }, { 28.5f,22 }, { 29.0f,23 }, { 30.5f,24 }, { 32.0f,25 }, { 33.5f,26 }, { 35.0f,27 }, { 36.0f,28 }, { 37.5f,29 }, { 39.0f,31 }, { 40.5f,32 }, { 42.0f,33 }, { 42.5f,34 }, { 72.0f, 56 } } },
    { "Verdana", new Dictionary<float, short>(){ { 9.0f,7 }, { 10.5f,8 }, { 12.0f,9 }, { 13.5f,10 }, { 14.0f,11 }, { 15.5f,12 }, { 17.0f,14 }, { 18.5f,15 }, { 20.0f,16 }, { 21.0f,17 }, { 22.5f,18 }, { 24.0f,19 }, { 25.5f,20 }, { 27.0f,21 }, { 28.5f,22 }, { 29.0f,23 }, { 30.5f,24 }, { 32.0f,25 }, { 33.5f,26 }, { 35.0f,27 }, { 36.0f,28 }, { 37.5f,29 }, { 39.0f,31 }, { 40.5f,32 }, { 42.0f,33 }, { 42.5f,34 }, { 44.0f,35 }, { 45.5f,36 }, { 47.0f,37 }, { 48.5f,38 }, { 49.5f,39 }, { 51.0f,40 }, { 52.5f,41 }, { 54.0f,42 }, { 55.5f,43 }, { 56.0f,44 }, { 57.5f,45 }, { 59.0f,46 }, { 60.5f,48 }, { 62.0f,49 }, { 63.0f,50 }, { 64.5f,51 }, { 66.0f,52 }, { 67.5f,53 }, { 69.0f,54 }, { 69.5f,55 }, { 71.0f,56 } } },
    { "Trebuchet MS", new Dictionary<float, short>(){ { 9.0f,7 }, { 10.5f,8 }, { 12.0f,9 }, { 13.5f,10 }, { 14.0f,11 }, { 15.5f,12 }, { 17.0f,14 }, { 18.5f,15 }, { 20.0f,16 }, { 21.0f,17 }, { 22.5f,18 }, { 24.0f,19 }, { 25.5f,20 }, { 27.0f,21 }, { 27.5f,22 }, { 29.0f,23 }, { 30.5f,24 }, { 32.0f,25 }, { 33.5f,26 }, { 34.5f,27 }, { 36.0f,28 }, { 37.5f,29 }, { 39.0f,31 }, { 40.5f,32 }, { 42.0f,33 }, { 42.5f,34 }, { 44.0f,35 }, { 45.5f,36 }, { 47.0f,37 }, { 48.5f,38 }, { 49.5f,39 }, { 51.0f,40 }, { 52.5f,41 }, { 54.0f,42 }, { 55.5f,43 }, { 56.0f,44 }, { 57.5f,45 }, { 59.0f,46 }, { 60.5f,48 }, { 62.0f,49 }, { 63.0f,50 }, { 64.5f,51 }, { 66.0f,52 }, { 67.5f,53 }, { 69.0f,54 }, { 69.5f,55 }, { 71.0f,56 } } },
    { "Lucida Console", new Dictionary<float, short>(){ { 8.0f,7 }, { 9.5f,8 }, { 11.0f,9 }, { 12.0f,10 }, { 13.5f,11 }, { 15.0f,12 }, { 15.5f,14 }, { 17.0f,15 }, { 18.5f,16 }, { 19.5f,17 }, { 21.0f,18 }, { 22.5f,19 }, { 23.0f,20 }, { 24.5f,21 }, { 26.0f,22 }, { 27.0f,23 }, { 28.5f,24 }, { 30.0f,25 }, { 30.5f,26 }, { 32.0f,27 }, { 33.5f,28 }, { 34.5f,29 }, { 36.0f,31 }, { 37.5f,32 }, { 38.0f,33 }, { 39.5f,34 }, { 41.0f,35 }, { 42.0f,36 }, { 43.5f,37 }, { 45.0f,38 }, { 45.5f,39 }, { 47.0f,40 }, { 48.5f,41 }, { 49.5f,42 }, { 51.0f,43 }, { 52.5f,44 }, { 53.0f,45 }, { 54.5f,46 }, { 56.0f,48 }, { 57.0f,49 }, { 58.5f,50 }, { 60.0f,51 }, { 60.5f,52 }, { 62.0f,53 }, { 63.5f,54 }, { 64.5f,55 }, { 66.0f,56 }, { 67.5f,57 }, { 68.0f,58 }, { 69.5f,59 }, { 71.0f,60 }, { 72.0f,61 } } },
    { "Tahoma", new Dictionary<float, short>(){ { 8.0f,5 }, { 9.0f,6 }, { 10.5f,7 }, { 12.0f,8 }, { 14.0f,9 }, { 15.5f,10 }, { 17.0f,11 }, { 18.5f,12 }, { 20.0f,14 }, { 21.5f,15 }, { 23.0f,16 }, { 25.5f,17 }, { 27.0f,18 }, { 28.5f,19 }, { 30.0f,20 }, { 31.5f,21 }, { 33.0f,22 }, { 34.5f,23 }, { 36.0f,24 }, { 38.0f,25 }, { 39.5f,26 }, { 41.0f,27 }, { 42.5f,28 }, { 44.0f,29 }, { 45.5f,31 }, { 47.0f,32 }, { 49.5f,33 }, { 51.0f,34 }, { 52.5f,35 }, { 54.0f,36 }, { 55.5f,37 }, { 57.0f,38 }, { 58.5f,39 }, { 60.0f,40 }, { 62.0f,41 }, { 63.5f,42 }, { 65.0f,43 }, { 66.5f,44 }, { 68.0f,45 }, { 69.5f,46 }, { 71.0f,48 } } },
    { "MS Sans Serif", new Dictionary<float, short>(){ { 8.0f,8 }, { 9.5f,9 }, { 12.0f,10 }, { 13.5f,11 }, { 14.0f,12 }, { 15.5f,14 }, { 16.5f,15 }, { 18.0f,16 }, { 19.5f,17 }, { 20.0f,18 }, { 21.5f,19 }, { 23.0f,20 }, { 24.0f,21 }, { 25.5f,22 }, { 27.0f,23 }, { 27.5f,24 }, { 29.0f,25 }, { 30.0f,26 }, { 31.5f,27 }, { 33.0f,28 }, { 33.5f,29 }, { 35.0f,31 }, { 36.5f,32 }, { 37.5f,33 }, { 39.0f,34 }, { 39.5f,35 }, { 41.0f,36 }, { 42.5f,37 }, { 43.5f,38 }, { 45.0f,39 }, { 46.5f,40 }, { 47.0f,41 }, { 48.5f,42 }, { 49.5f,43 }, { 51.0f,44 }, { 52.5f,45 }, { 53.0f,46 }, { 54.5f,48 }, { 56.0f,49 }, { 57.0f,50 }, { 58.5f,51 }, { 60.0f,52 }, { 60.5f,53 }, { 62.0f,54 }, { 63.0f,55 }, { 64.5f,56 }, { 66.0f,57 }, { 66.5f,58 }, { 68.0f,59 }, { 69.5f,60 }, { 70.5f,61 }, { 72.0f,62 } } },
    { "Cambria", new Dictionary<float, short>(){ { 11.0f,8 }, { 12.5f,9 }, { 14.0f,10 }, { 15.5f,11 }, { 17.0f,12 }, { 18.5f,14 }, { 20.0f,15 }, { 21.5f,16 }, { 23.0f,17 }, { 24.5f,18 }, { 26.0f,19 }, { 27.5f,20 }, { 29.0f,21 }, { 30.5f,22 }, { 32.0f,23 }, { 33.5f,24 }, { 35.0f,25 }, { 36.5f,26 }, { 38.0f,27 }, { 39.5f,28 }, { 41.0f,29 }, { 42.5f,31 }, { 44.0f,32 }, { 45.5f,33 }, { 47.0f,34 }, { 48.5f,35 }, { 50.0f,36 }, { 51.5f,37 }, { 53.0f,38 }, { 54.5f,39 }, { 56.0f,40 }, { 57.5f,41 }, { 59.0f,42 }, { 60.5f,43 }, { 62.0f,44 }, { 63.5f,45 }, { 65.0f,46 }, { 66.5f,48 }, { 68.0f,49 }, { 69.5f,50 }, { 71.0f,51 } } },
    { "Segoe UI", new Dictionary<float, short>(){ { 9.0f,7 }, { 10.5f,8 }, { 12.0f,9 }, { 13.5f,10 }, { 15.0f,11 }, { 16.5f,12 }, { 18.0f,14 }, { 18.5f,15 }, { 20.0f,16 }, { 21.5f,17 }, { 23.0f,18 }, { 24.5f,19 }, { 26.0f,20 }, { 27.0f,21 }, { 28.5f,22 }, { 30.0f,23 }, { 31.5f,24 }, { 33.0f,25 }, { 34.5f,26 }, { 36.0f,27 }, { 36.5f,28 }, { 38.0f,29 }, { 39.5f,31 }, { 41.0f,32 }, { 42.5f,33 }, { 72.0f, 55 } } },
    { "Lucida Sans Unicode", new Dictionary<float, short>(){ { 10.5f,7 }, { 12.0f,8 }, { 12.5f,9 }, { 15.0f,10 }, { 15.5f,11 }, { 18.0f,12 }, { 19.5f,14 }, { 20.0f,15 }, { 22.5f,16 }, { 23.0f,17 }, { 24.5f,18 }, { 26.0f,19 }, { 27.5f,20 }, { 29.0f,21 }, { 30.5f,22 }, { 32.0f,23 }, { 33.5f,24 }, { 35.0f,25 }, { 36.5f,26 }, { 38.0f,27 }, { 39.5f,28 }, { 41.0f,29 }, { 42.5f,31 }, { 44.0f,32 }, { 45.5f,33 }, { 47.0f,34 }, { 48.5f,35 }, { 50.0f,36 }, { 51.5f,37 }, { 53.0f,38 }, { 54.5f,39 }, { 56.0f,40 }, { 57.5f,41 }, { 59.0f,42 }, { 60.5f,43 }, { 62.0f,44 }, { 63.5f,45 }, { 65.0f,46 }, { 66.5f,48 }, { 68.0f,49 }, { 69.5f,50 }, { 71.0f,51 } } },
    { "Helvetica", new Dictionary<float, short>(){ { 9.0f,7 }, { 10.5f,8 }, { 12.0f,9 }, { 13.5f,10 }, { 15.0f,11 }, { 16.5f,12 }, { 18.0f,14 }, { 18.5f,15 }, { 20.0f,16 }, { 21.5f,17 }, { 23.0f,18 }, { 24.5f,19 }, { 26.0f,20 }, { 27.0f,21 }, { 28.5f,22 }, { 30.0f,23 }, { 31.5f,24 }, { 33.0f,25 }, { 34.5f,26 }, { 36.0f,27 }, { 36.5f,28 }, { 38.0f,29 }, { 39.5f,31 }, { 41.0f,32 }, { 42.5f,33 }, { 44.0f,34 }, { 45.0f,35 }, { 46.5f,36 }, { 48.0f,37 }, { 49.5f,38 }, { 51.0f,39 }, { 52.5f,40 }, { 54.0f,41 }, { 54.5f,42 }, { 56.0f,43 }, { 57.5f,44 }, { 59.0f,45 }, { 60.5f,46 }, { 62.0f,48 }, { 63.0f,49 }, { 64.5f,50 }, { 66.0f,51 }, { 67.5f,52 }, { 69.0f,53 }, { 70.5f,54 }, { 72.0f,55 } } },
    { "Palatino Linotype", new Dictionary<float, short>(){ { 8.0f,4 }, { 9.5f,5 }, { 12.0f,6 }, { 13.5f,7 }, { 15.5f,8 }, { 18.0f,9 }, { 20.0f,10 }, { 21.5f,11 }, { 24.0f,12 }, { 26.0f,14 }, { 27.5f,15 }, { 30.0f,16 }, { 32.0f,17 }, { 34.5f,18 }, { 36.0f,19 }, { 38.0f,20 }, { 40.5f,21 }, { 42.5f,22 }, { 44.0f,23 }, { 46.5f,24 }, { 48.5f,25 }, { 51.0f,26 }, { 52.5f,27 }, { 54.5f,28 }, { 57.0f,29 }, { 59.0f,31 }, { 60.5f,32 }, { 63.0f,33 }, { 65.0f,34 }, { 66.5f,35 }, { 69.0f,36 }, { 71.0f,37 } } },
    { "Microsoft Serif", new Dictionary<float, short>(){ { 10.5f,7 }, { 12.0f,8 }, { 12.5f,9 }, { 15.0f,10 }, { 15.5f,11 }, { 18.0f,12 }, { 19.5f,14 }, { 20.0f,15 }, { 22.5f,16 }, { 23.0f,17 }, { 24.5f,18 }, { 26.0f,19 }, { 27.5f,20 }, { 29.0f,21 }, { 30.5f,22 }, { 32.0f,23 }, { 33.5f,24 }, { 35.0f,25 }, { 36.5f,26 }, { 38.0f,27 }, { 39.5f,28 }, { 41.0f,29 }, { 42.5f,31 }, { 44.0f,32 }, { 45.5f,33 }, { 47.0f,34 }, { 48.5f,35 }, { 50.0f,36 }, { 51.5f,37 }, { 53.0f,38 }, { 54.5f,39 }, { 56.0f,40 }, { 57.5f,41 }, { 59.0f,42 }, { 60.5f,43 }, { 62.0f,44 }, { 63.5f,45 }, { 65.0f,46 }, { 66.5f,48 }, { 68.0f,49 }, { 69.5f,50 }, { 71.0f,51 } } },
    { StringTable.Get(401826484), new Dictionary<float, short>(){ { 11.0f,8 }, { 12.5f,9 }, { 14.0f,10 }, { 15.5f,11 }, { 16.5f,12 }, { 18.0f,14 }, { 19.5f,15 }, { 21.0f,16 }, { 22.5f,17 }, { 24.0f,18 }, { 25.5f,19 }, { 27.0f,20 }, { 28.5f,21 }, { 30.0f,22 }, { 30.5f,23 }, { 32.0f,24 }, { 33.5f,25 }, { 35.0f,26 }, { 36.5f,27 }, { 38.0f,28 }, { 39.5f,29 }, { 41.0f,31 }, { 42.5f,32 }, { 44.0f,33 }, { 45.5f,34 }, { 46.5f,35 }, { 48.0f,36 }, { 49.5f,37 }, { 51.0f,38 }, { 52.5f,39 }, { 54.0f,40 }, { 55.5f,41 }, { 57.0f,42 }, { 58.5f,43 }, { 60.0f,44 }, { 61.5f,45 }, { 62.0f,46 }, { 63.5f,48 }, { 65.0f,49 }, { 66.5f,50 }, { 68.0f,51 }, { 69.5f,52 }, { 71.0f,53 } } },
    { StringTable.Get(401795232), new Dictionary<float, short>(){ { 9.0f,7 }, { 10.5f,8 }, { 12.0f,9 }, { 13.5f,10 }, { 15.0f,11 }, { 15.5f,12 }, { 17.0f,14 }, { 18.5f,15 }, { 20.0f,16 }, { 21.5f,17 }, { 22.5f,18 }, { 24.0f,19 }, { 25.5f,20 }, { 27.0f,21 }, { 28.5f,22 }, { 29.0f,23 }, { 30.5f,24 }, { 32.0f,25 }, { 33.5f,26 }, { 35.0f,27 }, { 36.5f,28 }, { 37.5f,29 }, { 39.0f,31 }, { 40.5f,32 }, { 42.0f,33 }, { 43.5f,34 }, { 44.0f,35 }, { 45.5f,36 }, { 47.0f,37 }, { 48.5f,38 }, { 50.0f,39 }, { 51.0f,40 }, { 52.5f,41 }, { 54.0f,42 }, { 55.5f,43 }, { 57.0f,44 }, { 58.5f,45 }, { 59.0f,46 }, { 60.5f,48 }, { 62.0f,49 }, { 63.5f,50 }, { 65.0f,51 }, { 66.0f,52 }, { 67.5f,53 }, { 69.0f,54 }, { 70.5f,55 }, { 72.0f,56 } } },
    { StringTable.Get(401795248), new Dictionary<float, short>(){ { 8.0f,4 }, { 9.5f,5 }, { 12.0f,6 }, { 13.5f,7 }, { 15.5f,8 }, { 18.0f,9 }, { 19.5f,10 }, { 21.5f,11 }, { 24.0f,12 }, { 26.0f,14 }, { 27.5f,15 }, { 30.0f,16 }, { 32.0f,17 }, { 34.5f,18 }, { 36.0f,19 }, { 38.0f,20 }, { 40.5f,21 }, { 42.5f,22 }, { 72.0f,37 } } },
    { "Segoe UI Semibold", new Dictionary<float, short>(){ { 8.0f,7 }, { 9.0f,8 }, { 10.5f,9 }, { 11.0f,10 }, { 12.5f,11 }, { 14.0f,12 }, { 15.0f,14 }, { 16.5f,15 }, { 17.0f,16 }, { 18.5f,17 }, { 19.5f,18 }, { 21.0f,19 }, { 22.5f,20 }, { 23.0f,21 }, { 24.5f,22 }, { 25.5f,23 }, { 27.0f,24 }, { 27.5f,25 }, { 29.0f,26 }, { 30.5f,27 }, { 31.5f,28 }, { 33.0f,29 }, { 33.5f,31 }, { 35.0f,32 }, { 36.0f,33 }, { 37.5f,34 }, { 39.0f,35 }, { 39.5f,36 }, { 41.0f,37 }, { 42.0f,38 }, { 43.5f,39 }, { 44.0f,40 }, { 45.5f,41 }, { 47.0f,42 }, { 48.0f,43 }, { 49.5f,44 }, { 50.0f,45 }, { 51.5f,46 }, { 52.5f,48 }, { 54.0f,49 }, { 55.5f,50 }, { 56.0f,51 }, { 57.5f,52 }, { 58.5f,53 }, { 60.0f,54 }, { 60.5f,55 }, { 62.0f,56 }, { 63.5f,57 }, { 64.5f,58 }, { 66.0f,59 }, { 66.5f,60 }, { 68.0f,61 }, { 69.5f,62 }, { 70.5f,63 }, { 72.0f,65 } } },
};

    /// <summary>
    /// Returns the table value for an exact point height. Otherwise it returns the value of the
    /// largest key below the height, scaled when the height is above 72. It returns 7 when the
    /// height is below every key.
    /// </summary>
    internal static decimal LookupFontSizeValue(string font_name, float font_point_height)
    {
        // Filled either from the requested font's table or from the fallback table.
        Dictionary<float, short> height_map;
        // An unlisted font name uses the fallback table, so a lookup never fails for lack of a
        // font entry.
        if (!fontSizeTables.TryGetValue(font_name, out height_map))
            height_map = fontSizeTables["Consolas"];

        // An exact hit is the common case. A height such as 11.25 misses every key and goes on to
        // the scan.
        if (height_map.TryGetValue(font_point_height, out var height))
            return height;

        // The excel file may contain point font height that is beyond the official
        // maximum of 72; such a height is scaled from the largest listed size.
        //
        float prev_point = -1f;
        // Stops at the first key above the requested height, leaving prev_point on the key just
        // before it. Example for the Arial table: a height of 11 passes 8, 9.5 and 10.5, breaks at
        // 12, and uses 10.5, giving 9.
        foreach (var curr_point in height_map.Keys)
        {


            // The first test holds for ascending keys. The loop therefore ends at the first key
            // larger than the height, and never ends early when the height exceeds every key.
            if (prev_point < curr_point && curr_point > font_point_height)
                break;

            // After a full pass with no break, this leaves the largest key, which the scaling
            // branch uses.
            prev_point = curr_point;
        }
        // Still -1 only when the very first key was already above the height, meaning the height
        // is smaller than every listed size.
        if (prev_point > -1.0f)
        {
            // A height at or below 72 that falls between keys takes the lower neighbour's value
            // unscaled. This includes tables whose largest key is under 72.
            if (font_point_height > 72f)
            {
                // Scales proportionally from the largest key and truncates toward zero. Example
                // for Arial: the last entry is 72 → 63, so a height of 96 gives 63 / 72 × 96 = 84.
                return Convert.ToDecimal((int)(height_map[prev_point] / prev_point * font_point_height));
            }
            else
            {
                // Between two keys, the lower key's value is used unchanged. For a table with a
                // gap, such as keys 43.5 and 72, a height of 50 returns the 43.5 entry.
                return height_map[prev_point];
            }
        }
            // Default for heights under the smallest listed size, for example 7 for a height of 2
            // in any table.
            return 7;
    }

    /// <summary>
    /// Returns the inclusive span of the drawing bounds, as counts rather than pixels.
    /// </summary>
    public static System.Drawing.Size GetUsedSize(ExcelWorksheet Worksheet, int MaxColumns)
    {
        // Both parts are overwritten below. The zero start only shows in the type's initial state.
        System.Drawing.Size size = new System.Drawing.Size(0, 0);

        // Uses the same bounds as GetRowAndColumnSizes, so the size matches the number of entries
        // in its dictionaries.
        CellBounds bounds = GetDrawingBounds(Worksheet, MaxColumns);
        // The +1 makes the count inclusive. Bounds from 0 to 9 give a width of 10.
        size.Width = bounds.EndCol().X() - bounds.StartCol().X() + 1;
        // Both size parts are read from StartCol() and EndCol(), using Y() here and X() above.
        size.Height = bounds.EndCol().Y() - bounds.StartCol().Y() + 1;

        // Returned by value. The caller gets a copy of the struct.
        return size;
    }
    /// <summary>
    /// Reads the shared value that SetMaxDigitWidth stores. It is zero until that setter has run.
    /// </summary>
    public static decimal GetMaxDigitWidth()
    {
        // No rounding or validation is applied when reading the value.
        return SheetMetrics._max_digit_width;
    }

    /// <summary>
    /// Sets the value used by every later column-width calculation in the class. It affects all
    /// sheets.
    /// </summary>
    public static void SetMaxDigitWidth(decimal maxDigitWidth)
    {
        // The value is not checked. Zero or negative values flow straight into
        // GetColumnWidthPixels.
        SheetMetrics._max_digit_width = maxDigitWidth;
    }

    /// <summary>
    /// Converts a column's Width into pixels. Width is treated as units of 1/256 of the max digit
    /// width, padded by a rounding term and truncated, then scaled and passed through
    /// NumberRounder.Round.
    /// </summary>
    public static double GetColumnWidthPixels(ExcelColumn Column, double scaling)
    {
        // The decimal value is converted to double so the rest of the formula stays in double
        // arithmetic.
        double maxDigitWidth = Convert.ToDouble(GetMaxDigitWidth());
        // Example with a max digit width of 7 and Width 2048: Truncate(128 / 7) = 18, (2048 + 18)
        // / 256 × 7 = 56.49, truncated to 56, then multiplied by scaling before rounding.
        return NumberRounder.Round(Math.Truncate((Column.Width + Math.Truncate(128d / maxDigitWidth)) / 256d * maxDigitWidth) * scaling, PageSetupFlag.Enabled, PageSetupFlag.None);
    }

    /// <summary>
    /// Returns a tuple of two dictionaries. Item1 maps each column index in the drawing bounds to
    /// its pixel width, and Item2 maps each row index to its pixel height. Hidden rows and columns
    /// get 0.
    /// </summary>
    public static Tuple<Dictionary<int, double>, Dictionary<int, double>> GetRowAndColumnSizes(ExcelWorksheet currentSheet, int MaxColumns, double scaling)
    {

        // Column widths keyed by column index. It becomes Item1 of the result.
        Dictionary<int, double> colDict = new Dictionary<int, double>();
        // Row heights keyed by row index. It becomes Item2 of the result.
        Dictionary<int, double> rowDict = new Dictionary<int, double>();
        // The tuple holds the same dictionary instances, so filling them below also fills the
        // returned value.
        Tuple<Dictionary<int, double>, Dictionary<int, double>> tuple = new Tuple<Dictionary<int, double>, Dictionary<int, double>>(colDict, rowDict);


        // Both loops walk these bounds inclusively, so each index is added once and Add never
        // meets a duplicate key.
        CellBounds bounds = GetDrawingBounds(currentSheet, MaxColumns);
        // Row counter, declared outside the loop and reset by the row loop below.
        int y = 0;
        // Column counter, declared outside the loop and reset by the column loop below.
        int x = 0;

        // Runs from the X() of StartCol() to the X() of EndCol(), both ends included.
        for (x = bounds.StartCol().X(); x <= bounds.EndCol().X(); x++)
        {
            // A hidden column still gets an entry, with width 0, so every index in the bounds is
            // present for the caller.
            if (currentSheet.Columns[x].Hidden)
            {
                // A hidden column gets zero width, and no rounding is applied to it.
                colDict.Add(x, 0); 
            }
            else
            {
                // Uses the same formula as overflow measuring, but with the caller's scaling.
                colDict.Add(x, SheetMetrics.GetColumnWidthPixels(currentSheet.Columns[x], scaling));
            }
        }

        // Uses the Y() values of the same bounds.
        for (y = bounds.StartCol().Y(); y <= bounds.EndCol().Y(); y++)
        {
            // Height in points before scaling.
            double height = 0;
            // A hidden row keeps its entry with height 0, and the multiplication below keeps it at
            // 0.
            if (currentSheet.Rows[y].Hidden)
                height = 0; 
            else if (currentSheet.Rows[y].Height != -1 && currentSheet.Rows[y].Height != 255)
                height = currentSheet.Rows[y].Height / 20.0;
            else
                height = currentSheet.MaxDigitHeight();

            // Example: a stored Height of 300 gives 300 / 20 = 15, and 15 × 1.33 = 19.95 at
            // scaling 1, before rounding. Rows with Height -1 or 255 take MaxDigitHeight()
            // instead.
            height *= (1.33 * scaling);

            // Row heights are rounded here. Column widths are rounded inside GetColumnWidthPixels.
            rowDict.Add(y, NumberRounder.Round(height, PageSetupFlag.Enabled, PageSetupFlag.None));
        }

        // Returns the tuple built above, which holds both filled dictionaries.
        return tuple;
    }

    /// <summary>
    /// Starts from the used range's last row and column, pushes the end outward for each drawing's
    /// anchor cells, then for merged ranges that cross the end. Start values begin at 0 and only
    /// change when an index is below zero, which the clamps below undo, so the start is always (0,
    /// 0).
    /// </summary>
    public static CellBounds GetDrawingBounds(ExcelWorksheet currentSheet, int MaxColumns)
    {
        // Last column of the bounds. It starts from the used range and only grows.
        int endx = 0;
        // Last row of the bounds. It starts from the used range and only grows.
        int endy = 0;
        // First column of the bounds, starting at zero.
        int startx= 0;
        // First row of the bounds, starting at zero.
        int starty= 0;

        // The used range is already clipped to MaxColumns. Drawings and merged ranges below can
        // still push the end past that limit.
        CellRange usedCell = GetUsedRange(currentSheet, MaxColumns);
        // Seeds the end column from the clipped used range.
        endx = usedCell.LastColumnIndex;
        // Seeds the end row from the used range.
        endy = usedCell.LastRowIndex;

        // An InvalidCastException, including one from the typed foreach cast, ends the scan.
        // Bounds gathered from earlier drawings are kept.
        try
        {
            // Each drawing can only widen the bounds. Its top-left cell is always applied.
            foreach (ExcelDrawing drawing in currentSheet.Drawings)
            {
                // Only an index below zero lowers the start. The clamp after the loop raises it
                // back.
                if (drawing.TopLeftCell.Column.Index < startx)
                    startx = drawing.TopLeftCell.Column.Index;
                // A drawing anchored past the used columns extends the end column to its top-left
                // cell.
                if (drawing.TopLeftCell.Column.Index > endx)
                    endx = drawing.TopLeftCell.Column.Index;

                // Row counterpart of the column start check, with the same clamp applying later.
                if (drawing.TopLeftCell.Row.Index < starty)
                    starty = drawing.TopLeftCell.Row.Index;
                // A drawing anchored below the used rows extends the end row to its top-left cell.
                if (drawing.TopLeftCell.Row.Index > endy)
                    endy = drawing.TopLeftCell.Row.Index;

                // Uses the bottom-right cell when one exists. Otherwise the extent is estimated
                // from the bounding rectangle in the else branch.
                if (drawing.BottomRightCell != null)
                {
                    // Same start check for the bottom-right cell's column, also undone by the
                    // clamp.
                    if (drawing.BottomRightCell.Column.Index < startx)
                        startx = drawing.BottomRightCell.Column.Index;
                    // A drawing reaching past the used columns extends the end column to its
                    // bottom-right cell.
                    if (drawing.BottomRightCell.Column.Index > endx)
                        endx = drawing.BottomRightCell.Column.Index;

                    // Same start check for the bottom-right cell's row.
                    if (drawing.BottomRightCell.Row.Index < starty)
                        starty = drawing.BottomRightCell.Row.Index;
                    // A drawing reaching below the used rows extends the end row to its
                    // bottom-right cell.
                    if (drawing.BottomRightCell.Row.Index > endy)
                        endy = drawing.BottomRightCell.Row.Index;
                }
                else
                {
                    // Both running totals start at minus the top-left offset, so the part of the
                    // first cell before the anchor point is not counted.
                    double width = (-drawing.TopLeftCell.ColumnOffset) / 360000L;
                    // Row counterpart of the width start: minus the top-left row offset.
                    double height = (-drawing.TopLeftCell.RowOffset) / 360000L;

                    // Loop counter shared by the column and row walks. After each loop, hh - 1 is
                    // the last index whose size was added.
                    int hh;
                    // Adds whole column widths from the anchor column until the total reaches the
                    // rectangle's width.
                    for (hh = drawing.TopLeftCell.Column.Index; width < drawing.BoundingRectangle.Width; hh++)
                    {
                        // Column width divided by 50 is the unit this walk adds for each column.
                        width += currentSheet.Columns[hh].Width / 50.0;
                    }
                    // Only ever extends the end column, never shrinks it.
                    if (hh - 1 > endx) endx = hh - 1;

                    // Adds row heights from the anchor row until the rectangle's height is
                    // reached. A row with Height 255 counts as the 15 pt default.
                    for (hh = drawing.TopLeftCell.Row.Index; height < drawing.BoundingRectangle.Height; hh++)
                    {
                        // Stored heights are divided by 20, so each row adds its height in points.
                        height += (currentSheet.Rows[hh].Height != 255 ? currentSheet.Rows[hh].Height / 20.0 : 15); //15 pt - the default height of a row
                    }
                    // Only ever extends the end row, never shrinks it.
                    if (hh - 1 > endy) endy = hh - 1;
                }
            }
        }
        catch (InvalidCastException)
        {
        }


        // Lowers any negative start column back to zero.
        if (startx < 0)
        {
            // Resets a negative start column to zero.
            startx = 0;
        }
        // Lowers any negative start row back to zero.
        if (starty < 0)
        {
            // Resets a negative start row to zero.
            starty = 0;
        }

        // Merged ranges that cross the bounds extend them
        foreach (CellRange mergedCell in currentSheet.MergedCellRanges)
        {
            // Example: with endx 5, a merged range over columns 4–8 moves endx to 8. A range lying
            // wholly inside or wholly past the end is ignored.
            if (mergedCell.FirstColumnIndex <= endx && mergedCell.LastColumnIndex > endx ) endx = mergedCell.LastColumnIndex;
            // The same rule applied to rows and the end row.
            if (mergedCell.FirstRowIndex <= endy && mergedCell.LastRowIndex > endy) endy = mergedCell.LastRowIndex;
        }

        // Starts empty, then takes the start and end positions set below.
        CellBounds rect = new CellBounds();

        // Stores the start position, which the checks above keep at zero or more.
        rect.Set_Start(new CellPosition2(startx, starty));
        // Stores the widened end position.
        rect.Set_End(new CellPosition2(endx, endy));

        // Returns the bounds that GetUsedSize and GetRowAndColumnSizes walk.
        return rect;
    }

        /// <summary>
        /// Returns (left, right) column indices that text of the given width spills into on its
        /// row. It grows across neighbours that are unmerged and hold no value. Centre alignment
        /// grows both ways, right alignment grows left, and every other alignment grows right.
        /// Example for the default alignment, width 150 and 64-pixel columns: the totals reach 64,
        /// 128 and then 192, giving (col, col + 2).
        /// </summary>
        public static (int,int) ComputeOverflowSpan(ExcelWorksheet currentSheet, (int usedColumnIndex, int usedRowIndex) thisRowColumnIndex, double width)
    {
        // The row never changes. Only left and right move.
        int row = thisRowColumnIndex.usedRowIndex;
        // Running pixel width, measured at scaling 1.0 so it can be compared with the unscaled
        // text width.
        double spanWidth = 0.0;
        // Right edge of the span, starting at the cell's own column.
        int right = thisRowColumnIndex.usedColumnIndex;
        // Left edge of the span, starting at the cell's own column.
        int left = thisRowColumnIndex.usedColumnIndex;
        // Set once the left neighbour is blocked. It is never cleared later.
        bool leftBlocked = false;
        // Set once the right neighbour is blocked. It is never cleared later.
        bool rightBlocked = false;
        // The alignment of the source cell alone decides which directions are tried.
        switch (currentSheet.Cells[row, thisRowColumnIndex.usedColumnIndex].Style.HorizontalAlignment)
        {
            case HorizontalAlignmentStyle.Center:
            case HorizontalAlignmentStyle.CenterAcross:
                // Alternates one step right and one step left in each pass, until the width is
                // covered or both sides are blocked.
                while (width > spanWidth)
                {
                    // The right side has no upper bound here. The caller clips the result to its
                    // column limit.
                    if (currentSheet.Cells[row, right + 1].MergedRange == null && currentSheet.Cells[row, right + 1].Value == null)
                    {
                        // Adds the column at the current right edge before moving. The first pass
                        // therefore counts the source column itself.
                        spanWidth += SheetMetrics.GetColumnWidthPixels(currentSheet.Columns[right], 1.0);
                        // The right edge moves only while the width is still not covered.
                        if (width > spanWidth)
                        {
                            right++;
                        }
                    }
                    else
                    {
                        // Marks the right side blocked. The left side still gets its turn in this
                        // pass.
                        rightBlocked = true;
                    }
                    // The left side stops at the first column of the used range, so the span never
                    // reaches left of it.
                    if (left > currentSheet.GetUsedCellRange(true).FirstColumnIndex && currentSheet.Cells[row, left - 1].MergedRange == null && currentSheet.Cells[row, left - 1].Value == null)
                    {
                        // When the right side has just moved past the source column, that column's
                        // width was already counted there, so it is not added a second time.
                        if (left != right - 1)
                        {
                            spanWidth += SheetMetrics.GetColumnWidthPixels(currentSheet.Columns[left], 1.0);
                        }
                        // The left edge moves only while the width is still not covered.
                        if (width > spanWidth)
                        {
                            left--;
                        }
                    }
                    else
                    {
                        // Marks the left side blocked.
                        leftBlocked = true;
                    }
                    // Ends the loop only when both sides are blocked in the same pass. Otherwise
                    // the loop ends once the width is covered.
                    if (rightBlocked & leftBlocked)
                    {
                        break;
                    }
                }
                // Leaves the switch with the centred span.
                break;
            // Right-aligned text grows only leftward, with the same used-range limit as the
            // centred case.
            case HorizontalAlignmentStyle.Right:
                // Every condition is checked before each step, so the loop ends at the first
                // occupied or merged neighbour.
                while (width > spanWidth &&
                    left > currentSheet.GetUsedCellRange(true).FirstColumnIndex &&
                    currentSheet.Cells[row, left - 1].MergedRange == null &&
                    currentSheet.Cells[row, left - 1].Value == null)
                {
                    // The source column is counted first, then each column the left edge reaches.
                    spanWidth += SheetMetrics.GetColumnWidthPixels(currentSheet.Columns[left], 1.0);
                    // The left edge moves only while the width is still not covered.
                    if (width > spanWidth)
                    {
                        left--;
                    }
                }
                // Leaves the switch with the leftward span.
                break;
            // Left, general and any other alignment grow rightward only.
            default:
                // Ends at the first right neighbour that is merged or holds a value, or once the
                // width is covered.
                while (width > spanWidth &&
                    currentSheet.Cells[row, right + 1].MergedRange == null &&
                    currentSheet.Cells[row, right + 1].Value == null)
                {
                    // The source column is counted first, then each column the right edge reaches.
                    spanWidth += SheetMetrics.GetColumnWidthPixels(currentSheet.Columns[right], 1.0);
                    // The right edge moves only while the width is still not covered.
                    if (width > spanWidth)
                    {
                        right++;
                    }
                }
                // Leaves the switch with the rightward span.
                break;
        }
        // When no step was taken, left and right both equal the source column.
        return (left, right);
    }


    /// <summary>
    /// Changes the sheet. Each unmerged, unrotated, non-wrapping cell whose text is wider than its
    /// column is merged with the span it would spill into. The span is clipped to maxColIndex - 1,
    /// then cut at borders and fill changes. The context parameter is not read here.
    /// </summary>
    public static void MergeUniformCells(ExcelWorksheet currentSheet, DocumentContext context, int maxColIndex)
    {
        // First row of the used range to scan.
        int startRowIndex;
        // Last row of the used range to scan.
        int lastRowIndex;
        // First column of the used range to scan.
        int startColIndex;
        // Last column of the used range to scan.
        int lastColIndex;
        (int, int) tuple;
        // Scratch colour, reused by the fill comparisons below.
        SkiaSharp.SKColor color;
        // Index for the leftward trimming loop.
        int prevCol;
        // Row and column of the cell being considered for merging.
        int row, col;


        // Merges a cell whose text overflows it with its empty neighbours,
        // stopping at borders and at changes of the fill.


        CellRange usedCell = GetUsedRange(currentSheet, maxColIndex);
        // The range comes from GetUsedRange, already clipped to maxColIndex.
        startRowIndex = usedCell.FirstRowIndex; ;
        // Used as the inclusive upper bound of the row loop.
        lastRowIndex = usedCell.LastRowIndex;
        // Used as the inclusive lower bound of the column loop.
        startColIndex = usedCell.FirstColumnIndex; ;
        // Used as the inclusive upper bound of the column loop.
        lastColIndex = usedCell.LastColumnIndex;
        // Scans rows in order. A merge made earlier in a row marks those cells as merged, so later
        // columns in the span fail the MergedRange check.
        for (row = startRowIndex; row <= lastRowIndex; row++) {
            // Visits every column of the used range, left to right, on the current row.
            for (col = startColIndex; col <= lastColIndex; col++)
            {
                // Rotated or wrapping text stays inside its cell, and cells already merged are
                // left alone.
                if (currentSheet.Cells[row, col].MergedRange == null && 
                     currentSheet.Cells[row, col].Style.Rotation == 0 &&
                    !currentSheet.Cells[row, col].Style.WrapText) {

                    // Measured text width, left at 0 for empty cells.
                    double curr_width = 0.0;
                    // Pixel width of the cell's own column.
                    double col_width = 0.0;
                    // The cell whose value is copied after a right-aligned merge.
                    ExcelCell excelCell;
                    // Receives the parse result. Only the success of the parse is used.
                    double value;
                    // Values that parse as double, including numeric strings, are skipped. Only
                    // empty cells, rich text and other text go on.
                    if (currentSheet.Cells[row, col].Value == null ||
                        (currentSheet.Cells[row, col].Value is RichText ||
                        !double.TryParse(currentSheet.Cells[row, col].Value.ToString(), out value)))
                    {
                        // An empty cell measures 0, which never exceeds its column, so it is never
                        // merged.
                        if (currentSheet.Cells[row, col].Value != null)
                            curr_width = GetCurrentCellValueWidth(currentSheet.Cells[row, col]);

                        // Scaling 1.0 puts the column width in the same units as
                        // ComputeOverflowSpan's totals.
                        col_width = GetColumnWidthPixels(currentSheet.Columns[col], 1.0);

                        // Only text wider than its own column is considered for merging.
                        if (!(curr_width <= col_width)) {

                            // Passes (column, row), the order the method's tuple parameter
                            // expects.
                            tuple = ComputeOverflowSpan(currentSheet, (col, row), curr_width);
                            // Clips the right edge so the merge stays below maxColIndex. Example:
                            // with maxColIndex 10, a span ending at 12 ends at 9.
                            if (tuple.Item2 > maxColIndex - 1)
                            {
                                tuple.Item2 = maxColIndex - 1;
                            }

                            // A span of a single column, or one on a hidden row or column, is not
                            // merged.
                            if (tuple.Item2 > tuple.Item1 && 
                                !currentSheet.Rows[row].Hidden &&
                                !currentSheet.Columns[col].Hidden)
                            {
                                // A span reaching right of the source cell is trimmed from the
                                // left edge moving right. A span ending at the source cell is
                                // trimmed from its right end moving left.
                                if (tuple.Item2 != col)
                                {
                                    // Checks each adjacent pair of columns, and the first pair
                                    // that fails ends the span before nextCol.
                                    for (int nextCol = tuple.Item1 + 1; nextCol <= tuple.Item2; nextCol++)
                                    {
                                        // A right border on the previous cell ends the span at
                                        // that cell.
                                        if (currentSheet.Cells[row, nextCol - 1].Style.Borders[SingleBorder.Right].LineStyle != LineStyle.None)
                                        {
                                            tuple.Item2 = nextCol - 1;
                                            break;
                                        }
                                        // Unfilled next to solid white counts as the same
                                        // background, so the pair passes.
                                        if (currentSheet.Cells[row, nextCol].Style.Fill.FillStyle == FillPattern.None && currentSheet.Cells[row, nextCol - 1].Style.Fill.FillStyle == FillPattern.Solid)
                                        {
                                            color = currentSheet.Cells[row, nextCol - 1].Style.Fill.ForegroundColor;
                                            if (color.Equals(new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue)))
                                            {
                                                continue;
                                            }
                                        }
                                        // The mirror case: solid white followed by unfilled also
                                        // passes.
                                        if (currentSheet.Cells[row, nextCol - 1].Style.Fill.FillStyle == FillPattern.None && currentSheet.Cells[row, nextCol].Style.Fill.FillStyle == FillPattern.Solid)
                                        {
                                            color = currentSheet.Cells[row, nextCol].Style.Fill.ForegroundColor;
                                            if (color.Equals(new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue)))
                                            {
                                                continue;
                                            }
                                        }
                                        // When fill styles differ, the pair still passes if both
                                        // background and foreground colours match. Otherwise the
                                        // span ends at nextCol - 1. Pairs with the same fill style
                                        // pass here without a colour check.
                                        if (currentSheet.Cells[row, nextCol].Style.Fill.FillStyle != currentSheet.Cells[row, nextCol - 1].Style.Fill.FillStyle)
                                        {
                                            color = currentSheet.Cells[row, nextCol].Style.Fill.BackgroundColor;
                                            if (color.Equals(currentSheet.Cells[row, nextCol - 1].Style.Fill.BackgroundColor))
                                            {
                                                color = currentSheet.Cells[row, nextCol].Style.Fill.ForegroundColor;
                                                if (color.Equals(currentSheet.Cells[row, nextCol - 1].Style.Fill.ForegroundColor))
                                                {
                                                    continue;
                                                }
                                            }
                                            tuple.Item2 = nextCol - 1;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Trims from the source column leftward. The first pair that
                                    // fails moves the left edge to prevCol + 1.
                                    for (prevCol = tuple.Item2 - 1; prevCol >= tuple.Item1; prevCol--)
                                    {
                                        // A left border on the cell to the right ends the span at
                                        // that cell.
                                        if (currentSheet.Cells[row, prevCol + 1].Style.Borders[SingleBorder.Left].LineStyle != LineStyle.None)
                                        {
                                            tuple.Item1 = prevCol + 1;
                                            break;
                                        }
                                        // Unfilled next to solid white counts as the same
                                        // background, so the pair passes.
                                        if (currentSheet.Cells[row, prevCol].Style.Fill.FillStyle == FillPattern.None && currentSheet.Cells[row, prevCol + 1].Style.Fill.FillStyle == FillPattern.Solid)
                                        {
                                            color = currentSheet.Cells[row, prevCol + 1].Style.Fill.ForegroundColor;
                                            if (color.Equals(new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue)))
                                            {
                                                continue;
                                            }
                                        }
                                        // The mirror case: solid white followed by unfilled also
                                        // passes.
                                        if (currentSheet.Cells[row, prevCol + 1].Style.Fill.FillStyle == FillPattern.None && currentSheet.Cells[row, prevCol].Style.Fill.FillStyle == FillPattern.Solid)
                                        {
                                            color = currentSheet.Cells[row, prevCol].Style.Fill.ForegroundColor;
                                            if (color.Equals(new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue)))
                                            {
                                                continue;
                                            }
                                        }
                                        // In this direction a pair passes only with equal fill
                                        // style, background and foreground. Every other pair
                                        // reaches the cut below.
                                        if (currentSheet.Cells[row, prevCol].Style.Fill.FillStyle == currentSheet.Cells[row, prevCol + 1].Style.Fill.FillStyle)
                                        {
                                            color = currentSheet.Cells[row, prevCol].Style.Fill.BackgroundColor;
                                            if (color.Equals(currentSheet.Cells[row, prevCol + 1].Style.Fill.BackgroundColor))
                                            {
                                                color = currentSheet.Cells[row, prevCol].Style.Fill.ForegroundColor;
                                                if (color.Equals(currentSheet.Cells[row, prevCol + 1].Style.Fill.ForegroundColor))
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                        // Reached for any pair not passed above. The span starts
                                        // right of prevCol.
                                        tuple.Item1 = prevCol + 1;
                                        break;
                                    }
                                }
                                // Trimming can shrink the span to one column, and then nothing is
                                // merged.
                                if (tuple.Item1 != tuple.Item2)
                                {
                                    // The range covers one row, from the trimmed left column to
                                    // the trimmed right column.
                                    CellRange cellRange = new CellRange(currentSheet, row, tuple.Item1, row, tuple.Item2);
                                    excelCell = currentSheet.Cells[row, col];
                                    cellRange.Merged = true;
                                    // Right-aligned text spans leftward, so its value is copied
                                    // into the span's first column. For other alignments the
                                    // source cell is usually the first column already.
                                    if (currentSheet.Cells[row, col].Style.HorizontalAlignment == HorizontalAlignmentStyle.Right)
                                    {
                                        currentSheet.Cells[row, tuple.Item1].Value = excelCell.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            } 
        }
    }

    /// <summary>
    /// Estimates the text width as the widest line. Each character's width is a fraction of the em,
    /// which is multiplied by Font.Size. Example: at size 11, two characters without metrics count
    /// 0.5 each, giving 5.5 + 5.5 = 11.
    /// </summary>
    private static double GetCurrentCellValueWidth(ExcelCell cell)
    {
        // Starts empty, so a rich-text value is appended to an empty string.
        string text = string.Empty;
        // Rich text is measured as its plain string, using the cell's single font.
        if (cell.Value is RichText)
            text += (cell.Value as RichText).ToString();
        else
            text = cell.Value.ToString();

        // An empty string measures 0 before any font metrics are looked up.
        if (text == string.Empty)
            return 0d;

        // A weight of 700 or more selects the bold metrics.
        bool bold = cell.Style.Font.Weight >= 700;
        // An unregistered font name falls back to the metrics of the fallback font, with the same
        // bold and italic flags.
        FontMetrics metrics = FontMetricsRegistry.GetInstance()[cell.Style.Font.Name]?.GetMetrics(bold, cell.Style.Font.Italic)
            ?? FontMetricsRegistry.GetInstance()["Consolas"].GetMetrics(bold, cell.Style.Font.Italic);

        // Width of the line being measured.
        double lineWidth = 0d;
        // Widest line finished so far.
        double maxWidth = 0d;
        // The text is measured as UTF-16 units, so surrogate pairs are joined below.
        char[] chars = text.ToCharArray();
        // Visits each UTF-16 unit. A joined surrogate pair advances the index by one more.
        for (int i = 0; i < chars.Length; i++)
        {
            // A newline closes the current line. Its width is compared with the widest line so
            // far, and the count restarts at 0.
            if (chars[i] == '\n')
            {
                maxWidth = Math.Max(lineWidth, maxWidth);
                lineWidth = 0d;
                continue;
            }

            int codePoint = chars[i];
            // A valid surrogate pair is joined into one code point and both units are consumed. A
            // lone surrogate is measured on its own.
            if (char.IsHighSurrogate((char)codePoint) && i < chars.Length - 1 && char.IsLowSurrogate(chars[i + 1]))
            {
                i++;
                codePoint = CharClassifier2.ToCodePoint((char)codePoint, chars[i]);
            }

            // Ignorable code points add no width.
            if (CharClassifier2.IsIgnorable(codePoint))
                continue;

            double charWidth;
            // Spaces use the font's width for code point 32. The half, full and quarter classes
            // use fixed widths of 500, 1000 and 250 thousandths. Any other character uses its
            // metric width, or 0.5 em when the font has none.
            if (CharClassifier2.IsSpace(codePoint))
                charWidth = metrics.GetCharWidth(32).Value * 1000d;
            else if (CharClassifier2.IsHalfWidth(codePoint))
                charWidth = 500d;
            else if (CharClassifier2.IsFullWidth(codePoint))
                charWidth = 1000d;
            else if (CharClassifier2.IsQuarterWidth(codePoint))
                charWidth = 250d;
            else
                charWidth = (metrics.GetCharWidth(codePoint) ?? 0.5) * 1000d;

            // Converts thousandths of an em to font-size units and adds them to the current line.
            lineWidth += charWidth / 1000d * cell.Style.Font.Size;
        }
        // The last line has no closing newline, so it is compared here.
        return Math.Max(lineWidth, maxWidth);
    }

    
    /// <summary>
    /// Returns the sheet's used cell range, clipped to maxColIndex columns. A sheet with no used
    /// cells gets a range from row 1, column 1 to one past its furthest drawing anchor, which is
    /// cached. It returns null when the sheet has neither used cells nor drawings.
    /// </summary>
    public static CellRange GetUsedRange(ExcelWorksheet currentSheet, int maxColIndex)
    {
        // Last column of the range built from drawings.
        int lastColumn;
        // GetUsedCellRange(true) is called with the same argument in ComputeOverflowSpan, so both
        // use the same used range.
        CellRange usedCellRange = currentSheet.GetUsedCellRange(true);
        // Last row of the range built from drawings.
        int lastRow;
        if (usedCellRange != null)
        {
            // A maxColIndex no smaller than the range's last column returns the range unchanged.
            if (maxColIndex >= usedCellRange.LastColumnIndex)
            {
                // Returns the range the sheet supplied unchanged.
                return usedCellRange;
            }

            // Holds the used range whose last column is replaced below.
            CellRange cellRange = usedCellRange;

            // Keeps the first row, first column and last row, and replaces the last column with
            // maxColIndex.
            return new CellRange(currentSheet, cellRange.FirstRowIndex, cellRange.FirstColumnIndex, cellRange.LastRowIndex, maxColIndex);
        }
        else if (currentSheet.GetHashCode() == SheetMetrics._hashcode)
        {
            // Returns the cached range for a sheet with the same hash code. A different
            // maxColIndex on a later call does not rebuild it.
            return SheetMetrics._default_range;
        }
        else
        {
            // No used cells and no drawings leave nothing to bound. GetDrawingBounds then reads
            // its fields from this null.
            if (currentSheet.Drawings.Count == 0)
            {
                return null;
            }

            // Seeding with 1 makes the range at least row 1 and column 1.
            lastColumn = 1;
            // Starts at row 1, the lower limit of the range built here.
            lastRow = 1;

            // Example: anchors at (row 4, column 2) and (row 1, column 6) raise lastRow to 5 and
            // lastColumn to 7.
            foreach (ExcelDrawing excelDrawing in currentSheet.Drawings)
            {
                // Uses >= so an anchor on the current value still adds one, leaving room past each
                // anchor.
                if (excelDrawing.TopLeftCell.Row.Index >= lastRow)
                {
                    // One row past the anchor row.
                    lastRow = excelDrawing.TopLeftCell.Row.Index + 1;
                }
                // Same rule for the column.
                if (excelDrawing.TopLeftCell.Column.Index >= lastColumn)
                {
                    // One column past the anchor column.
                    lastColumn = excelDrawing.TopLeftCell.Column.Index + 1;
                }
            }

            // Clips the drawing-derived width to the column limit. In the example, a maxColIndex
            // of 5 turns 7 into 5.
            if (lastColumn > maxColIndex)
            {
                // Applies the column limit to the range built from drawings.
                lastColumn = maxColIndex;
            }
            // Arguments are the first row, first column, last row and last column, the same order
            // as in the clipping branch above.
            SheetMetrics._default_range = new CellRange(currentSheet, 1, 1, lastRow, lastColumn);
            // Records which sheet the cached range belongs to. Only one sheet is remembered at a
            // time.
            SheetMetrics._hashcode = currentSheet.GetHashCode();

            // Returns the range just built and cached.
            return SheetMetrics._default_range;
        }
    }
}
