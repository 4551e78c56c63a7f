/*
 * Computes a worksheet's layout: the cell span covered by used cells and drawings, the width of
 * each column and height of each row, and horizontal merges that let overlong text run into
 * neighbouring cells. GetOrCreateRegion supplies the base region, taking the used range or, when
 * there is none, deriving one from drawing anchors and caching it in static fields keyed by the
 * sheet's hash code. ComputeBounds widens that region for drawings and for ranges that straddle
 * its edge, and MeasureRegion and ComputeTrackSizes both build on ComputeBounds. ApplyTextOverflow
 * measures text with MeasureCellText, chooses a column span with ComputeAlignedSpan, trims that
 * span where neighbouring cells differ, and marks the result merged. Column widths depend on the
 * static scale set through SetCharWidthScale, which every caller shares.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SkiaSharp;


internal sealed class SheetLayout
{
    /// <summary>
    /// Together with cachedRegion, this forms a one-entry cache for GetOrCreateRegion: it holds the
    /// hash code of the last sheet whose region was derived from its drawings.
    /// </summary>
    static int cachedSheetHash;
    static CellRange cachedRegion;
    /// <summary>
    /// Zoom factor read by ComputeColumnWidth. It is stored as a decimal, converted to double at
    /// the point of use, and stays 0 until SetCharWidthScale is called.
    /// </summary>
    static decimal charWidthScale;
    /// <summary>
    /// Maps a font name, compared case-insensitively, to a table from point size to a width value.
    /// LookupFontWidth reads these tables. Each inner table lists its sizes in ascending order, and
    /// the lookup's scan depends on enumerating them in that order. The entry LookupFontWidth falls
    /// back to must stay in the table, or an unknown name ends in a KeyNotFoundException.
    /// </summary>
    internal static Dictionary<string,  Dictionary<float, Int16>> fontWidthTable = new Dictionary<string,  Dictionary<float, Int16>>(StringComparer.OrdinalIgnoreCase) {
        {EmbeddedStrings.GetString(-1352006447), new Dictionary<float, Int16>() {{11F, 8},{12.5F, 9},{14F, 10},{15.5F, 11},{17F, 12},{18.5F, 14},{20F, 15},{21.5F, 16},{23F, 17},{24.5F, 18},{26F, 19},{27.5F, 20},{29F, 21},{30.5F, 22},{32F, 23},{33.5F, 24},{35F, 25},{36.5F, 26},{38F, 27},{39.5F, 28},{41F, 29},{42.5F, 31},{44F, 32},{45.5F, 33},{47F, 34},{48.5F, 35},{50F, 36},{51.5F, 37},{53F, 38},{54F, 39},{55.5F, 40},{57F, 41},{58.5F, 42},{60F, 43},{61.5F, 44},{63F, 45},{64.5F, 46},{66F, 48},{67.5F, 49},{69F, 50},{70.5F, 51},{72F, 52}}},
		{EmbeddedStrings.GetString(-1351905927), new Dictionary<float, Int16>() {{3F, 3},{5F, 4},{6F, 5},{7.5F, 6},{9.5F, 7},{12F, 8},{12.5F, 9},{14F, 10},{15.5F, 11},{17F, 12},{18.5F, 14},{20F, 15},{21.5F, 16},{23F, 17},{24.5F, 18},{26F, 19},{27.5F, 20},{29F, 21},{30.5F, 22},{32F, 23},{33.5F, 24},{35F, 25},{36.5F, 26},{38F, 27},{39.5F, 28},{41F, 29},{42.5F, 31},{44F, 32},{45.5F, 33},{47F, 34},{48.5F, 35},{50F, 36},{51.5F, 37},{53F, 38},{54F, 39},{55.5F, 40},{57F, 41},{58.5F, 42},{60F, 43},{61.5F, 44},{63F, 45},{64.5F, 46},{66F, 48},{67.5F, 49},{69F, 50},{70.5F, 51},{72F, 52}}},
		{EmbeddedStrings.GetString(-1352018205), new Dictionary<float, Int16>() {{9F, 7},{10.5F, 8},{12F, 9},{13.5F, 10},{14F, 11},{15.5F, 12},{17F, 14},{18.5F, 15},{20F, 16},{21F, 17},{22.5F, 18},{24F, 19},{25.5F, 20},{27F, 21},{27.5F, 22},{29F, 23},{30.5F, 24},{32F, 25},{33.5F, 26},{34.5F, 27},{36F, 28},{37.5F, 29},{39F, 31},{40.5F, 32},{41F, 33},{42.5F, 34},{44F, 35},{45.5F, 36},{47F, 37},{48F, 38},{49.5F, 39},{51F, 40},{52.5F, 41},{54F, 42},{54.5F, 43},{56F, 44},{57.5F, 45},{59F, 46},{60.5F, 48},{61.5F, 49},{63F, 50},{64.5F, 51},{66F, 52},{67.5F, 53},{68F, 54},{69.5F, 55},{71F, 56}}},
        {EmbeddedStrings.GetString(-1352006403), new Dictionary<float, Int16>() {{8F, 7},{9F, 8},{9.5F, 9},{11F, 10},{12F, 11},{13.5F, 12},{14F, 14},{15.5F, 15},{16.5F, 16},{18F, 17},{18.5F, 18},{20F, 19},{21F, 20},{22.5F, 21},{23F, 22},{24.5F, 23},{25.5F, 24},{27F, 25},{27.5F, 26},{29F, 27},{30F, 28},{31.5F, 29},{32F, 31},{33.5F, 32},{34.5F, 33},{36F, 34},{36.5F, 35},{38F, 36},{39F, 37},{40.5F, 38},{41F, 39},{42.5F, 40},{43.5F, 41},{72F, 68}}},
        {EmbeddedStrings.GetString(-1352006421), new Dictionary<float, Int16>() {{8F, 5},{9.5F, 6},{11F, 7},{12.5F, 8},{14F, 9},{15.5F, 10},{18F, 11},{19.5F, 12},{21F, 14},{22.5F, 15},{24F, 16},{25.5F, 17},{27.5F, 18},{29F, 19},{30.5F, 20},{32F, 21},{33.5F, 22},{36F, 23},{37.5F, 24},{39F, 25},{40.5F, 26},{42F, 27},{44F, 28},{45.5F, 29},{47F, 31},{48.5F, 32},{50F, 33},{52.5F, 34},{54F, 35},{55.5F, 36},{57F, 37},{58.5F, 38},{60.5F, 39},{62F, 40},{63.5F, 41},{65F, 42},{66.5F, 43},{68F, 44},{70.5F, 45},{72F, 46}}},
        {EmbeddedStrings.GetString(-1352005866), new Dictionary<float, Int16>() {{8F, 7},{9.5F, 8},{10.5F, 9},{12F, 10},{12.5F, 11},{14F, 12},{15.5F, 14},{16.5F, 15},{18F, 16},{18.5F, 17},{20F, 18},{21.5F, 19},{22.5F, 20},{24F, 21},{25.5F, 22},{26F, 23},{27.5F, 24},{28.5F, 25},{30F, 26},{31.5F, 27},{32F, 28},{33.5F, 29},{34.5F, 31},{36F, 32},{37.5F, 33},{38F, 34},{39.5F, 35},{41F, 36},{42F, 37},{43.5F, 38},{44F, 39},{45.5F, 40},{47F, 41},{48F, 42},{49.5F, 43},{50F, 44},{51.5F, 45},{53F, 46},{54F, 48},{55.5F, 49},{56F, 50},{57.5F, 51},{59F, 52},{60F, 53},{61.5F, 54},{63F, 55},{63.5F, 56},{65F, 57},{66F, 58},{67.5F, 59},{69F, 60},{69.5F, 61},{71F, 62},{72F, 63}}},
        {EmbeddedStrings.GetString(-1352005826), new Dictionary<float, Int16>() {{11F, 8},{12.5F, 9},{14F, 10},{15.5F, 11},{17F, 12},{18.5F, 14},{20F, 15},{21.5F, 16},{23F, 17},{24.5F, 18},{26F, 19},{27.5F, 20},{29F, 21},{30.5F, 22},{32F, 23},{33.5F, 24},{35F, 25},{36.5F, 26},{38F, 27},{39F, 28},{40.5F, 29},{42F, 31},{43.5F, 32},{45F, 33},{46.5F, 34},{48F, 35},{49.5F, 36},{51F, 37},{52.5F, 38},{54F, 39},{55.5F, 40},{57F, 41},{58.5F, 42},{60F, 43},{61.5F, 44},{63F, 45},{64.5F, 46},{66F, 48},{67.5F, 49},{69F, 50},{70.5F, 51},{72F, 52}}},
        {EmbeddedStrings.GetString(-1351905543), new Dictionary<float, Int16>() {{9F, 7},{10.5F, 8},{12F, 9},{13.5F, 10},{14F, 11},{15.5F, 12},{17F, 14},{18.5F, 15},{20F, 16},{21F, 17},{22.5F, 18},{24F, 19},{25.5F, 20},{27F, 21},{28.5F, 22},{29F, 23},{30.5F, 24},{32F, 25},{33.5F, 26},{35F, 27},{36F, 28},{37.5F, 29},{39F, 31},{40.5F, 32},{42F, 33},{42.5F, 34},{72F, 56}}},
        {EmbeddedStrings.GetString(-1352005841), new Dictionary<float, Int16>() {{9F, 7},{10.5F, 8},{12F, 9},{13.5F, 10},{14F, 11},{15.5F, 12},{17F, 14},{18.5F, 15},{20F, 16},{21F, 17},{22.5F, 18},{24F, 19},{25.5F, 20},{27F, 21},{28.5F, 22},{29F, 23},{30.5F, 24},{32F, 25},{33.5F, 26},{35F, 27},{36F, 28},{37.5F, 29},{39F, 31},{40.5F, 32},{42F, 33},{42.5F, 34},{44F, 35},{45.5F, 36},{47F, 37},{48.5F, 38},{49.5F, 39},{51F, 40},{52.5F, 41},{54F, 42},{55.5F, 43},{56F, 44},{57.5F, 45},{59F, 46},{60.5F, 48},{62F, 49},{63F, 50},{64.5F, 51},{66F, 52},{67.5F, 53},{69F, 54},{69.5F, 55},{71F, 56}}},
        {EmbeddedStrings.GetString(-1351906084), new Dictionary<float, Int16>() {{9F, 7},{10.5F, 8},{12F, 9},{13.5F, 10},{14F, 11},{15.5F, 12},{17F, 14},{18.5F, 15},{20F, 16},{21F, 17},{22.5F, 18},{24F, 19},{25.5F, 20},{27F, 21},{27.5F, 22},{29F, 23},{30.5F, 24},{32F, 25},{33.5F, 26},{34.5F, 27},{36F, 28},{37.5F, 29},{39F, 31},{40.5F, 32},{42F, 33},{42.5F, 34},{44F, 35},{45.5F, 36},{47F, 37},{48.5F, 38},{49.5F, 39},{51F, 40},{52.5F, 41},{54F, 42},{55.5F, 43},{56F, 44},{57.5F, 45},{59F, 46},{60.5F, 48},{62F, 49},{63F, 50},{64.5F, 51},{66F, 52},{67.5F, 53},{69F, 54},{69.5F, 55},{71F, 56}}},
        {EmbeddedStrings.GetString(-1351905941), new Dictionary<float, Int16>() {{8F, 7},{9.5F, 8},{11F, 9},{12F, 10},{13.5F, 11},{15F, 12},{15.5F, 14},{17F, 15},{18.5F, 16},{19.5F, 17},{21F, 18},{22.5F, 19},{23F, 20},{24.5F, 21},{26F, 22},{27F, 23},{28.5F, 24},{30F, 25},{30.5F, 26},{32F, 27},{33.5F, 28},{34.5F, 29},{36F, 31},{37.5F, 32},{38F, 33},{39.5F, 34},{41F, 35},{42F, 36},{43.5F, 37},{45F, 38},{45.5F, 39},{47F, 40},{48.5F, 41},{49.5F, 42},{51F, 43},{52.5F, 44},{53F, 45},{54.5F, 46},{56F, 48},{57F, 49},{58.5F, 50},{60F, 51},{60.5F, 52},{62F, 53},{63.5F, 54},{64.5F, 55},{66F, 56},{67.5F, 57},{68F, 58},{69.5F, 59},{71F, 60},{72F, 61}}},
        {EmbeddedStrings.GetString(-1352005798), new Dictionary<float, Int16>() {{8F, 5},{9F, 6},{10.5F, 7},{12F, 8},{14F, 9},{15.5F, 10},{17F, 11},{18.5F, 12},{20F, 14},{21.5F, 15},{23F, 16},{25.5F, 17},{27F, 18},{28.5F, 19},{30F, 20},{31.5F, 21},{33F, 22},{34.5F, 23},{36F, 24},{38F, 25},{39.5F, 26},{41F, 27},{42.5F, 28},{44F, 29},{45.5F, 31},{47F, 32},{49.5F, 33},{51F, 34},{52.5F, 35},{54F, 36},{55.5F, 37},{57F, 38},{58.5F, 39},{60F, 40},{62F, 41},{63.5F, 42},{65F, 43},{66.5F, 44},{68F, 45},{69.5F, 46},{71F, 48}}},
        {EmbeddedStrings.GetString(-1351905651), new Dictionary<float, Int16>() {{8F, 8},{9.5F, 9},{12F, 10},{13.5F, 11},{14F, 12},{15.5F, 14},{16.5F, 15},{18F, 16},{19.5F, 17},{20F, 18},{21.5F, 19},{23F, 20},{24F, 21},{25.5F, 22},{27F, 23},{27.5F, 24},{29F, 25},{30F, 26},{31.5F, 27},{33F, 28},{33.5F, 29},{35F, 31},{36.5F, 32},{37.5F, 33},{39F, 34},{39.5F, 35},{41F, 36},{42.5F, 37},{43.5F, 38},{45F, 39},{46.5F, 40},{47F, 41},{48.5F, 42},{49.5F, 43},{51F, 44},{52.5F, 45},{53F, 46},{54.5F, 48},{56F, 49},{57F, 50},{58.5F, 51},{60F, 52},{60.5F, 53},{62F, 54},{63F, 55},{64.5F, 56},{66F, 57},{66.5F, 58},{68F, 59},{69.5F, 60},{70.5F, 61},{72F, 62}}},
        {EmbeddedStrings.GetString(-1352005811), new Dictionary<float, Int16>() {{11F, 8},{12.5F, 9},{14F, 10},{15.5F, 11},{17F, 12},{18.5F, 14},{20F, 15},{21.5F, 16},{23F, 17},{24.5F, 18},{26F, 19},{27.5F, 20},{29F, 21},{30.5F, 22},{32F, 23},{33.5F, 24},{35F, 25},{36.5F, 26},{38F, 27},{39.5F, 28},{41F, 29},{42.5F, 31},{44F, 32},{45.5F, 33},{47F, 34},{48.5F, 35},{50F, 36},{51.5F, 37},{53F, 38},{54.5F, 39},{56F, 40},{57.5F, 41},{59F, 42},{60.5F, 43},{62F, 44},{63.5F, 45},{65F, 46},{66.5F, 48},{68F, 49},{69.5F, 50},{71F, 51}}},
        {EmbeddedStrings.GetString(-1352005768), new Dictionary<float, Int16>() {{9F, 7},{10.5F, 8},{12F, 9},{13.5F, 10},{15F, 11},{16.5F, 12},{18F, 14},{18.5F, 15},{20F, 16},{21.5F, 17},{23F, 18},{24.5F, 19},{26F, 20},{27F, 21},{28.5F, 22},{30F, 23},{31.5F, 24},{33F, 25},{34.5F, 26},{36F, 27},{36.5F, 28},{38F, 29},{39.5F, 31},{41F, 32},{42.5F, 33},{72F, 55}}},
        {EmbeddedStrings.GetString(-1352005779), new Dictionary<float, Int16>() {{10.5F, 7},{12F, 8},{12.5F, 9},{15F, 10},{15.5F, 11},{18F, 12},{19.5F, 14},{20F, 15},{22.5F, 16},{23F, 17},{24.5F, 18},{26F, 19},{27.5F, 20},{29F, 21},{30.5F, 22},{32F, 23},{33.5F, 24},{35F, 25},{36.5F, 26},{38F, 27},{39.5F, 28},{41F, 29},{42.5F, 31},{44F, 32},{45.5F, 33},{47F, 34},{48.5F, 35},{50F, 36},{51.5F, 37},{53F, 38},{54.5F, 39},{56F, 40},{57.5F, 41},{59F, 42},{60.5F, 43},{62F, 44},{63.5F, 45},{65F, 46},{66.5F, 48},{68F, 49},{69.5F, 50},{71F, 51}}},
        {EmbeddedStrings.GetString(-1352005740), new Dictionary<float, Int16>() {{9F, 7},{10.5F, 8},{12F, 9},{13.5F, 10},{15F, 11},{16.5F, 12},{18F, 14},{18.5F, 15},{20F, 16},{21.5F, 17},{23F, 18},{24.5F, 19},{26F, 20},{27F, 21},{28.5F, 22},{30F, 23},{31.5F, 24},{33F, 25},{34.5F, 26},{36F, 27},{36.5F, 28},{38F, 29},{39.5F, 31},{41F, 32},{42.5F, 33},{44F, 34},{45F, 35},{46.5F, 36},{48F, 37},{49.5F, 38},{51F, 39},{52.5F, 40},{54F, 41},{54.5F, 42},{56F, 43},{57.5F, 44},{59F, 45},{60.5F, 46},{62F, 48},{63F, 49},{64.5F, 50},{66F, 51},{67.5F, 52},{69F, 53},{70.5F, 54},{72F, 55}}},
        {EmbeddedStrings.GetString(-1352005753), new Dictionary<float, Int16>() {{8F, 4},{9.5F, 5},{12F, 6},{13.5F, 7},{15.5F, 8},{18F, 9},{20F, 10},{21.5F, 11},{24F, 12},{26F, 14},{27.5F, 15},{30F, 16},{32F, 17},{34.5F, 18},{36F, 19},{38F, 20},{40.5F, 21},{42.5F, 22},{44F, 23},{46.5F, 24},{48.5F, 25},{51F, 26},{52.5F, 27},{54.5F, 28},{57F, 29},{59F, 31},{60.5F, 32},{63F, 33},{65F, 34},{66.5F, 35},{69F, 36},{71F, 37}}},
		{EmbeddedStrings.GetString(-1352018330), new Dictionary<float, Int16>() {{10.5F, 7},{12F, 8},{12.5F, 9},{15F, 10},{15.5F, 11},{18F, 12},{19.5F, 14},{20F, 15},{22.5F, 16},{23F, 17},{24.5F, 18},{26F, 19},{27.5F, 20},{29F, 21},{30.5F, 22},{32F, 23},{33.5F, 24},{35F, 25},{36.5F, 26},{38F, 27},{39.5F, 28},{41F, 29},{42.5F, 31},{44F, 32},{45.5F, 33},{47F, 34},{48.5F, 35},{50F, 36},{51.5F, 37},{53F, 38},{54.5F, 39},{56F, 40},{57.5F, 41},{59F, 42},{60.5F, 43},{62F, 44},{63.5F, 45},{65F, 46},{66.5F, 48},{68F, 49},{69.5F, 50},{71F, 51}}},
		{EmbeddedStrings.GetString(-1351905320), new Dictionary<float, Int16>() {{11F, 8},{12.5F, 9},{14F, 10},{15.5F, 11},{16.5F, 12},{18F, 14},{19.5F, 15},{21F, 16},{22.5F, 17},{24F, 18},{25.5F, 19},{27F, 20},{28.5F, 21},{30F, 22},{30.5F, 23},{32F, 24},{33.5F, 25},{35F, 26},{36.5F, 27},{38F, 28},{39.5F, 29},{41F, 31},{42.5F, 32},{44F, 33},{45.5F, 34},{46.5F, 35},{48F, 36},{49.5F, 37},{51F, 38},{52.5F, 39},{54F, 40},{55.5F, 41},{57F, 42},{58.5F, 43},{60F, 44},{61.5F, 45},{62F, 46},{63.5F, 48},{65F, 49},{66.5F, 50},{68F, 51},{69.5F, 52},{71F, 53}}},
        {EmbeddedStrings.GetString(-1352005716), new Dictionary<float, Int16>() {{9F, 7},{10.5F, 8},{12F, 9},{13.5F, 10},{15F, 11},{15.5F, 12},{17F, 14},{18.5F, 15},{20F, 16},{21.5F, 17},{22.5F, 18},{24F, 19},{25.5F, 20},{27F, 21},{28.5F, 22},{29F, 23},{30.5F, 24},{32F, 25},{33.5F, 26},{35F, 27},{36.5F, 28},{37.5F, 29},{39F, 31},{40.5F, 32},{42F, 33},{43.5F, 34},{44F, 35},{45.5F, 36},{47F, 37},{48.5F, 38},{50F, 39},{51F, 40},{52.5F, 41},{54F, 42},{55.5F, 43},{57F, 44},{58.5F, 45},{59F, 46},{60.5F, 48},{62F, 49},{63.5F, 50},{65F, 51},{66F, 52},{67.5F, 53},{69F, 54},{70.5F, 55},{72F, 56}}},
        {EmbeddedStrings.GetString(-1352005668), new Dictionary<float, Int16>() {{8F, 4},{9.5F, 5},{12F, 6},{13.5F, 7},{15.5F, 8},{18F, 9},{19.5F, 10},{21.5F, 11},{24F, 12},{26F, 14},{27.5F, 15},{30F, 16},{32F, 17},{34.5F, 18},{36F, 19},{38F, 20},{40.5F, 21},{42.5F, 22},{72F, 37}}},
        {EmbeddedStrings.GetString(-1351905582), new Dictionary<float, Int16>() {{8F, 7},{9F, 8},{10.5F, 9},{11F, 10},{12.5F, 11},{14F, 12},{15F, 14},{16.5F, 15},{17F, 16},{18.5F, 17},{19.5F, 18},{21F, 19},{22.5F, 20},{23F, 21},{24.5F, 22},{25.5F, 23},{27F, 24},{27.5F, 25},{29F, 26},{30.5F, 27},{31.5F, 28},{33F, 29},{33.5F, 31},{35F, 32},{36F, 33},{37.5F, 34},{39F, 35},{39.5F, 36},{41F, 37},{42F, 38},{43.5F, 39},{44F, 40},{45.5F, 41},{47F, 42},{48F, 43},{49.5F, 44},{50F, 45},{51.5F, 46},{52.5F, 48},{54F, 49},{55.5F, 50},{56F, 51},{57.5F, 52},{58.5F, 53},{60F, 54},{60.5F, 55},{62F, 56},{63.5F, 57},{64.5F, 58},{66F, 59},{66.5F, 60},{68F, 61},{69.5F, 62},{70.5F, 63},{72F, 65}}}
    };

    static int GetCachedSheetHash()
    {
        return cachedSheetHash;
    }

    static void SetCachedSheetHash(int hash)
    {
        cachedSheetHash = hash;
    }

    static CellRange GetCachedRegion()
    {
        return cachedRegion;
    }

    static void SetCachedRegion(CellRange region)
    {
        cachedRegion = region;
    }

    public static decimal GetCharWidthScale()
    {
        return charWidthScale;
    }

    /// <summary>
    /// Set this before ComputeColumnWidth or any of its callers runs. With the default 0, 128 / 0
    /// gives infinity, the product with 0 gives NaN, and every column width comes out as NaN.
    /// </summary>
    public static void SetCharWidthScale(decimal value)
    {
        charWidthScale = value;
    }

    /// <summary>
    /// The result is measured in cells, not pixels. Each dimension is the inclusive count between
    /// the span's start and end, so a span from 0 to 4 gives 5. Because ComputeBounds always starts
    /// at 0, this equals the last index plus one.
    /// </summary>
    public static Size MeasureRegion(Worksheet sheet, int maxColumn)
    {
        Size size = new Size(0, 0);
        Span2 span = ComputeBounds(sheet, maxColumn);
        size.Width = span.GetEnd().Z() - span.GetStart().Z() + 1;
        size.Height = span.GetEnd().u() - span.GetStart().u() + 1;
        return size;
    }

    /// <summary>
    /// Returns the width listed for the exact size when there is one, and otherwise derives a width
    /// from the nearest listed size below the requested one.
    /// </summary>
    internal static decimal LookupFontWidth(string fontName, float size)
    {
        Dictionary<float, short> v;
        // A name missing from the table falls back to one fixed default entry, so an unknown font
        // still gets a width.
        if (SheetLayout.fontWidthTable.ContainsKey(fontName))
            v = SheetLayout.fontWidthTable[fontName];
        else
            v = SheetLayout.fontWidthTable[EmbeddedStrings.GetString(-1351905927)];
        if (v.ContainsKey(size))
            return (decimal)v[size];
        else
        {
            // The scan stops at the first key above size, leaving lastKennWert at the largest key
            // at or below size. For example, 13 against keys 11, 12.5, 14 stops at 14 with 12.5
            // kept. The value stays -1 when even the first key is larger.
            float lastKennWert = -1;
            foreach (float key in v.Keys)
            {
                if (lastKennWert < key && key > size)
                    break;
                lastKennWert = key;
            }
            // A value of -1 means size is below the smallest listed key, for example 5 against a
            // table that starts at 11, and the fixed width 7 is returned.
            if (lastKennWert > -1)
            {
                // Above 72 the width is scaled linearly from the largest listed size. In the first
                // table 72 maps to 52, so a size of 90 gives (int)(52 / 72 * 90) = 65. At 72 or
                // below, a size between two keys takes the lower key's value: 13 takes 12.5's 9.
                if (size > 72)
                    return (Convert.ToDecimal((int)(v[lastKennWert] / lastKennWert * size)));
                else
                    return (decimal)v[lastKennWert];
            }
            else
                return 7;
        }
    }

    /// <summary>
    /// Adds truncate(128 / zoom) to the stored width, divides by 256, multiplies by the zoom, and
    /// truncates to a whole pixel count before scale is applied. With a width of 2560 and a zoom of
    /// 7: 128 / 7 truncates to 18, 2578 / 256 * 7 is about 70.49, which truncates to 70. At scale 1
    /// that is 70 pixels, which is then converted from pixel to point units.
    /// </summary>
    public static Double ComputeColumnWidth(AutoSizeColumn column, Double scale)
    {
        Double dblZoom = Convert.ToDouble(GetCharWidthScale());
        return UnitConverter2.ConvertUnits(System.Math.Truncate(((column.GetWidth() + System.Math.Truncate((128 / dblZoom))) / 256 * dblZoom)) * scale, UnitKind.Pixel, UnitKind.Point);
    }

    /// <summary>
    /// Returns two maps covering the ComputeBounds span, each keyed by index. Item1 holds column
    /// widths and Item2 holds row heights. Columns and rows for which C() is true get 0, so callers
    /// can still look up every index in the span.
    /// </summary>
    public static Tuple<Dictionary<int, double>, Dictionary<int, double>> ComputeTrackSizes(Worksheet sheet, int maxColumn, double scale)
    {
        int s;
        int x;
        double r;
        Tuple<Dictionary<int, double>, Dictionary<int, double>> sizes = new Tuple<Dictionary<int, double>, Dictionary<int, double>>(new Dictionary<int, double>(), new Dictionary<int, double>());

        Span2 bounds = ComputeBounds(sheet, maxColumn);
        for (x = bounds.GetStart().Z(); x <= bounds.GetEnd().Z(); x++)
        {
            if (sheet.GetColumns()[x].C())
                sizes.Item1.Add(x, 0);
            else
                sizes.Item1.Add(x, SheetLayout.ComputeColumnWidth(sheet.GetColumns()[x], scale));
        }

        for (s = bounds.GetStart().u(); s <= bounds.GetEnd().u(); s++)
        {
            r = 0;
            // Both -1 and 255 fall back to GetDefaultRowPoints here, unlike ComputeBounds, where
            // 255 counts as 15. Any other stored value is treated as twentieths, so 300 gives 15.
            if (sheet.GetRows()[s].C())
                r = 0;
            else if (sheet.GetRows()[s].ooj() != -1 && sheet.GetRows()[s].ooj() != 255)
                r = sheet.GetRows()[s].ooj() / 20d;
            else
                r = sheet.GetDefaultRowPoints();
            // The height is multiplied by 1.33 and the caller's scale before the pixel-to-point
            // conversion. A row of 15 at scale 1 becomes 19.95, and a C() row stays 0.
            r *= 1.33 * scale;
            sizes.Item2.Add(s, UnitConverter2.ConvertUnits(r, UnitKind.Pixel, UnitKind.Point));
        }
        return sizes;
    }

    /// <summary>
    /// Returns the cell span that must be laid out: the base region from GetOrCreateRegion, widened
    /// to cover every drawing in GetCells() and any GetNamedStyles range that crosses the last row
    /// or column.
    /// </summary>
    public static Span2 ComputeBounds(Worksheet sheet, int maxColumn)
    {
        int i, maxCol, maxRow;
        int minCol = 0;
        int minRow = 0;
        CellRange region;
        double pos, wert;

        // A null region, which means no used range and no drawings, starts the maxima at 0.
        region = GetOrCreateRegion(sheet, maxColumn);
        maxCol = region != null ? region.LastColumn() : 0;
        maxRow = region != null ? region.LastRow() : 0;

        // The foreach casts each element to SegmentLayout. If an element is of another type, or a
        // cast inside the body fails, the InvalidCastException ends the loop and the bounds
        // gathered so far are kept.
        try
        {
            foreach (SegmentLayout drawing in sheet.GetCells())
            {
                // The min anchor's khm() indices can raise the maxima or lower the minima. The max
                // anchor, when present, is handled the same way below.
                if (drawing.GetMinAnchor().Z().khm() < minCol)
                    minCol = drawing.GetMinAnchor().Z().khm();
                if (drawing.GetMinAnchor().Z().khm() > maxCol)
                    maxCol = drawing.GetMinAnchor().Z().khm();
                if (drawing.GetMinAnchor().jnb().khm() < minRow)
                    minRow = drawing.GetMinAnchor().jnb().khm();
                if (drawing.GetMinAnchor().jnb().khm() > maxRow)
                    maxRow = drawing.GetMinAnchor().jnb().khm();

                // With a max anchor, the two corners bound the drawing. Without one, the drawing's
                // extent is found by walking columns and rows from the min anchor until
                // GetBounds() is covered.
                if (drawing.GetMaxAnchor() != null)
                {
                    if (drawing.GetMaxAnchor().Z().khm() < minCol)
                        minCol = drawing.GetMaxAnchor().Z().khm();
                    if (drawing.GetMaxAnchor().Z().khm() > maxCol)
                        maxCol = drawing.GetMaxAnchor().Z().khm();
                    if (drawing.GetMaxAnchor().jnb().khm() < minRow)
                        minRow = drawing.GetMaxAnchor().jnb().khm();
                    if (drawing.GetMaxAnchor().jnb().khm() > maxRow)
                        maxRow = drawing.GetMaxAnchor().jnb().khm();
                }
                else
                {
                    var drawingBounds = drawing.GetBounds();
                    // Each walk starts at the negated anchor offset divided by 360000. The part of
                    // the first column or row before the anchor point therefore does not count
                    // toward covering the drawing.
                    pos = -(drawing.GetMinAnchor().jna() / 360000);
                    wert = -(drawing.GetMinAnchor().u() / 360000);

                    i = drawing.GetMinAnchor().Z().khm();
                    // Each column adds GetWidth() / 50. For example, with a zero offset, a drawing
                    // width of 100 and column widths of 2000, pos goes 40, 80, 120, so three
                    // columns are crossed.
                    while (pos < drawingBounds.U())
                    {
                        pos += sheet.GetColumns()[i].GetWidth() / 50d;
                        i++;
                    }
                    // The loop leaves i one past the last column reached, hence i - 1. The row
                    // walk below does the same.
                    if (i - 1 > maxCol)
                        maxCol = i - 1;

                    i = drawing.GetMinAnchor().jnb().khm();
                    while (wert < drawingBounds.b())
                    {
                        // A stored height of 255 counts as 15 here, and -1 takes the default row
                        // height. Other heights are in twentieths of a point.
                        wert += sheet.GetRows()[i].ooj() == 255 ? 15d : sheet.GetRows()[i].ooj() == -1 ? sheet.GetDefaultRowPoints() : sheet.GetRows()[i].ooj() / 20d;
                        i++;
                    }
                    if (i - 1 > maxRow)
                        maxRow = i - 1;
                }
            }
        }
        catch (InvalidCastException) { 
        }

        // The minima start at 0 and can only drop below it, so after this clamp the span always
        // starts at (0, 0).
        if (minCol < 0)
            minCol = 0;
        if (minRow < 0)
            minRow = 0;

        // A range that starts at or before the current maximum and ends beyond it pulls the
        // maximum out to its end. This is a single pass in enumeration order, so a range that only
        // reaches the edge after a later extension is not revisited.
        foreach (CellRange t in sheet.GetNamedStyles().Z())
        {
            if (t.FirstColumn() <= maxCol && t.LastColumn() > maxCol)
                maxCol = t.LastColumn();
            if (t.FirstRow() <= maxRow && t.LastRow() > maxRow)
                maxRow = t.LastRow();
        }

        Span2 span = new Span2();
        span.SetStart(new CellPosition(minCol, minRow));
        span.SetEnd(new CellPosition(maxCol, maxRow));
        return span;
    }

    /// <summary>
    /// Takes cell as (column, row) and returns the first and last column the text may occupy. The
    /// span starts at the cell's own column and grows according to alignment while the text is
    /// wider than the columns gathered so far and the next neighbour has both jwb() and Font()
    /// null.
    /// </summary>
    public static (int, int) ComputeAlignedSpan(Worksheet sheet, (int, int) cell, double textWidth)
    {
        double boxWidth;
        int minCol, maxCol;
        bool notEnough;
        bool notEnough2;
        boxWidth = 0;
        maxCol = cell.Item1;
        minCol = cell.Item1;
        // The cell's Font() must not be null here. ApplyTextOverflow only calls this method after
        // measuring a non-zero width, and that measurement requires a non-null Font().
        switch (((Renderer)sheet.GetSelection().GetCell(cell.Item2, cell.Item1)).Font().lpt())
        {
            case HorizontalAlignment.Right:
                // The span grows leftward, no further than the used range's first column. With 150
                // of text and columns of 64, the box goes 64 then 128, with minCol dropping each
                // time. At 192 the text fits and minCol stays two columns left of the start.
                while (textWidth > boxWidth && minCol > sheet.GetUsedRange(true).FirstColumn() && sheet.GetSelection().GetCell(cell.Item2, minCol - 1).jwb() == null && ((Renderer)sheet.GetSelection().GetCell(cell.Item2, minCol - 1)).Font() == null)
                {
                    boxWidth += SheetLayout.ComputeColumnWidth(sheet.GetColumns()[minCol], 1);
                    if (textWidth > boxWidth)
                        minCol--;
                }
                break;
            case HorizontalAlignment.Center:
            case HorizontalAlignment.CenterAcross:
                notEnough = false;
                notEnough2 = false;
                // Each pass tries the right side and then the left. The loop ends when the text
                // fits or both sides are blocked. A blocked side stays blocked because its edge no
                // longer moves.
                while (textWidth > boxWidth)
                {
                    if (sheet.GetSelection().GetCell(cell.Item2, maxCol + 1).jwb() == null && ((Renderer)sheet.GetSelection().GetCell(cell.Item2, maxCol + 1)).Font() == null)
                    {
                        boxWidth += SheetLayout.ComputeColumnWidth(sheet.GetColumns()[maxCol], 1);
                        if (textWidth > boxWidth)
                            maxCol++;
                    }
                    else
                        notEnough = true;
                    if (minCol > sheet.GetUsedRange(true).FirstColumn() && sheet.GetSelection().GetCell(cell.Item2, minCol - 1).jwb() == null && ((Renderer)sheet.GetSelection().GetCell(cell.Item2, minCol - 1)).Font() == null)
                    {
                        // After a right step has already counted the starting column and moved
                        // maxCol one past it, minCol equals maxCol - 1. Skipping the add then
                        // avoids counting that column twice.
                        if (minCol != (maxCol - 1))
                            boxWidth += SheetLayout.ComputeColumnWidth(sheet.GetColumns()[minCol], 1);
                        if (textWidth > boxWidth)
                            minCol--;
                    }
                    else
                        notEnough2 = true;
                    if (notEnough && notEnough2)
                        break;
                }
                break;
            case HorizontalAlignment.Left:
            default:
                // The default case also covers left alignment and grows rightward only. There is
                // no column limit here; ApplyTextOverflow clamps the end to maxColumn - 1
                // afterwards.
                while (textWidth > boxWidth && sheet.GetSelection().GetCell(cell.Item2, maxCol + 1).jwb() == null && ((Renderer)sheet.GetSelection().GetCell(cell.Item2, maxCol + 1)).Font() == null)
                {
                    boxWidth += SheetLayout.ComputeColumnWidth(sheet.GetColumns()[maxCol], 1);
                    if (textWidth > boxWidth)
                        maxCol++;
                }
                break;
        }
        return (minCol, maxCol);
    }

    /// <summary>
    /// For each cell in the region, this lets text that is wider than its column spill into
    /// neighbours by merging a one-row range across them. The range stops at a cell with a border
    /// between it and the next cell, or at a neighbour whose lpv() values differ.
    /// </summary>
    public static void ApplyTextOverflow(Worksheet sheet, DocumentModel document, int maxColumn)
    {
        int col, col2, row, col3;
        SKColor borderColor;
        (int, int) drumrum;
        CellRange region;
        Cell sourceCell;

        region = GetOrCreateRegion(sheet, maxColumn);
        // Here col walks row indices and col3 walks column indices, since GetCell takes the row
        // first and GetRows is indexed by col.
        for (col = region.FirstRow(); col <= region.LastRow(); col++)
        {
            for (col3 = region.FirstColumn(); col3 <= region.LastColumn(); col3++)
            {
                // Cells with a non-null jwb(), or with a Font() whose lqa() is non-zero or whose
                // U() is true, never spill.
                if (sheet.GetSelection().GetCell(col, col3).jwb() != null || (((Renderer)sheet.GetSelection().GetCell(col, col3)).Font() != null && (((Renderer)sheet.GetSelection().GetCell(col, col3)).Font().lqa() != 0 || ((Renderer)sheet.GetSelection().GetCell(col, col3)).Font().U())))
                    continue;

                // Only null, TextPartCollection, or text that does not parse as a double is
                // considered, so numeric values never overflow.
                if (((Renderer)sheet.GetSelection().GetCell(col, col3)).Font() == null || ((Renderer)sheet.GetSelection().GetCell(col, col3)).Font() is TextPartCollection || !double.TryParse(((Renderer)sheet.GetSelection().GetCell(col, col3)).Font().ToString(), out _))
                {
                    double textWidth = 0;
                    // A null Font() leaves the width at 0, which always fits, so such a cell is
                    // skipped by the next check.
                    if (((Renderer)sheet.GetSelection().GetCell(col, col3)).Font() != null)
                        textWidth = SheetLayout.MeasureCellText(sheet.GetSelection().GetCell(col, col3));
                    double maxCellWith = ComputeColumnWidth(sheet.GetColumns()[col3], 1);
                    if (textWidth <= maxCellWith)
                        continue;
                    drumrum = SheetLayout.ComputeAlignedSpan(sheet, (col3, col), textWidth);
                    // The end is kept within maxColumn - 1 even when ComputeAlignedSpan found
                    // further empty cells.
                    if (drumrum.Item2 > maxColumn - 1)
                        drumrum.Item2 = maxColumn - 1;

                    // A one-column span, or a source whose row or column has C() true, needs no
                    // merge.
                    if ((drumrum.Item2 <= drumrum.Item1)
                        || sheet.GetRows()[col].C()
                        || sheet.GetColumns()[col3].C())
                        continue;
                    // When the span extends right of the source, each boundary is checked left to
                    // right from the span's first column. Otherwise the span only grew leftward
                    // and is checked right to left from the source.
                    if (drumrum.Item2 != col3)
                    {
                        for (col2 = drumrum.Item1 + 1; col2 <= drumrum.Item2; col2++)
                        {
                            // A non-zero right border on the left cell of a boundary ends the span
                            // just before col2.
                            if (((Renderer)sheet.GetSelection().GetCell(col, col2 - 1)).Font().lpz()[BorderSide2.Right].mvo() != 0)
                            {
                                drumrum.Item2 = col2 - 1;
                                break;
                            }
                            // A boundary can be crossed when one side's lpv().Z() is None and the
                            // other is Solid with a white lxy(), or when both share the same Z()
                            // and have equal u() and lxy() colours. Any other pair falls through
                            // and cuts the span.
                            if (((Renderer)sheet.GetSelection().GetCell(col, col2)).Font().lpv().Z() == AnchorKind.None)
                                if (((Renderer)sheet.GetSelection().GetCell(col, col2 - 1)).Font().lpv().Z() == AnchorKind.Solid)
                                {
                                    borderColor = ((Renderer)sheet.GetSelection().GetCell(col, col2 - 1)).Font().lpv().lxy();
                                    if (borderColor.Equals(new SKColor(255, 255, 255)))
                                        continue;
                                }
                            if (((Renderer)sheet.GetSelection().GetCell(col, col2 - 1)).Font().lpv().Z() == AnchorKind.None)
                                if (((Renderer)sheet.GetSelection().GetCell(col, col2)).Font().lpv().Z() == AnchorKind.Solid)
                                {
                                    borderColor = ((Renderer)sheet.GetSelection().GetCell(col, col2)).Font().lpv().lxy();
                                    if (borderColor.Equals(new SKColor(255, 255, 255)))
                                        continue;
                                }
                            if (((Renderer)sheet.GetSelection().GetCell(col, col2)).Font().lpv().Z() == ((Renderer)sheet.GetSelection().GetCell(col, col2 - 1)).Font().lpv().Z())
                            {
                                borderColor = ((Renderer)sheet.GetSelection().GetCell(col, col2)).Font().lpv().u();
                                if (borderColor.Equals(((Renderer)sheet.GetSelection().GetCell(col, col2 - 1)).Font().lpv().u()))
                                {
                                    borderColor = ((Renderer)sheet.GetSelection().GetCell(col, col2)).Font().lpv().lxy();
                                    if (borderColor.Equals(((Renderer)sheet.GetSelection().GetCell(col, col2 - 1)).Font().lpv().lxy()))
                                        continue;
                                }
                            }
                            drumrum.Item2 = col2 - 1;
                            break;
                        }
                    }
                    else
                    {
                        // The same boundary rules are applied walking leftward, with the left
                        // border of the cell to the right of each boundary checked first. A cut
                        // moves the span's start to row + 1.
                        for (row = drumrum.Item2 - 1; row >= drumrum.Item1; row--)
                        {
                            if (((Renderer)sheet.GetSelection().GetCell(col, row + 1)).Font().lpz()[BorderSide2.Left].mvo() != 0)
                            {
                                drumrum.Item1 = row + 1;
                                break;
                            }
                            if (((Renderer)sheet.GetSelection().GetCell(col, row)).Font().lpv().Z() == AnchorKind.None)
                                if (((Renderer)sheet.GetSelection().GetCell(col, row + 1)).Font().lpv().Z() == AnchorKind.Solid)
                                {
                                    borderColor = ((Renderer)sheet.GetSelection().GetCell(col, row + 1)).Font().lpv().lxy();
                                    if (borderColor.Equals(new SKColor(255, 255, 255)))
                                        continue;
                                }
                            if (((Renderer)sheet.GetSelection().GetCell(col, row + 1)).Font().lpv().Z() == AnchorKind.None)
                                if (((Renderer)sheet.GetSelection().GetCell(col, row)).Font().lpv().Z() == AnchorKind.Solid)
                                {
                                    borderColor = ((Renderer)sheet.GetSelection().GetCell(col, row)).Font().lpv().lxy();
                                    if (borderColor.Equals(new SKColor(255, 255, 255)))
                                        continue;
                                }
                            if (((Renderer)sheet.GetSelection().GetCell(col, row)).Font().lpv().Z() == ((Renderer)sheet.GetSelection().GetCell(col, row + 1)).Font().lpv().Z())
                            {
                                borderColor = ((Renderer)sheet.GetSelection().GetCell(col, row)).Font().lpv().u();
                                if (borderColor.Equals(((Renderer)sheet.GetSelection().GetCell(col, row + 1)).Font().lpv().u()))
                                {
                                    borderColor = ((Renderer)sheet.GetSelection().GetCell(col, row)).Font().lpv().lxy();
                                    if (borderColor.Equals(((Renderer)sheet.GetSelection().GetCell(col, row + 1)).Font().lpv().lxy()))
                                        continue;
                                }
                            }
                            drumrum.Item1 = row + 1;
                            break;
                        }
                    }

                    // Trimming can shrink the span back to a single column, which is left
                    // unmerged.
                    if (drumrum.Item1 == drumrum.Item2)
                        continue;

                    // Builds a range with the (sheet, firstRow, firstColumn, lastRow, lastColumn)
                    // argument order and marks it merged.
                    CellRange mergeRange = new CellRange(sheet, col, drumrum.Item1, col, drumrum.Item2);
                    sourceCell = sheet.GetSelection().GetCell(col, col3);
                    mergeRange.SetMerged(true);
                    // A right-aligned source sits at the span's right end. Its Font() is therefore
                    // handed to the range's first cell through DrawObject.
                    if (((Renderer)sheet.GetSelection().GetCell(col, col3)).Font().lpt() == HorizontalAlignment.Right)
                        sheet.GetSelection().GetCell(col, drumrum.Item1).DrawObject(((Renderer)sourceCell).Font());
                }
            }
        }
    }

    /// <summary>
    /// Returns the width of the widest line of the cell's text, summing per-character advances
    /// scaled by the font size lpy().oae(). Empty text gives 0.
    /// </summary>
    static double MeasureCellText(Cell cell)
    {
        int i;
        int zeichen;
        char[] tmpPuffer;
        string text = string.Empty;
        double breite;
        double chw;

        if (((Renderer)cell).Font() is TextPartCollection)
            text += (((Renderer)cell).Font() as TextPartCollection).ToString();
        else
            text = ((Renderer)cell).Font().ToString();
        if (text == string.Empty)
            return 0;

        // Looks up the catalog by lpy().Z(), passing true for the first argument when oad() is 700
        // or more. When that lookup or its Z call yields null, the catalog entry under the same
        // default key LookupFontWidth falls back to is used with the same arguments.
        FontReader fontReader = FontFallbackResolver.GetCatalog()[((Renderer)cell).Font().lpy().Z()]?.Z(((Renderer)cell).Font().lpy().oad() >= 700, ((Renderer)cell).Font().lpy().oaf())
            ?? FontFallbackResolver.GetCatalog()[EmbeddedStrings.GetString(-1351905927)].Z(((Renderer)cell).Font().lpy().oad() >= 700, ((Renderer)cell).Font().lpy().oaf());

        breite = 0;
        double lastLineWidth = 0;

        tmpPuffer = text.ToCharArray();
        for (i = 0; i < tmpPuffer.Length; i++)
        {
            // A newline closes the current line. The line's width is kept if it is the widest so
            // far, and counting restarts, so "abc\nd" measures as the wider of "abc" and "d".
            if (tmpPuffer[i] == '\n')
            {
                lastLineWidth = System.Math.Max(breite, lastLineWidth);
                breite = 0;
                continue;
            }

            zeichen = tmpPuffer[i];
            // A valid high/low pair is combined into one code point and the low half is skipped. A
            // lone surrogate is measured as itself.
            if ((char.IsHighSurrogate((char)zeichen)) && (i < tmpPuffer.Length - 1) && (char.IsLowSurrogate(tmpPuffer[i + 1])))
            {
                i++;
                zeichen = TextIterators.FromSurrogatePair((char)zeichen, tmpPuffer[i]);
            }

            // Format-control characters add no width.
            if (!(TextIterators.IsFormatControl(zeichen)))
            {
                // Widths are in thousandths of the font size. A space uses the font's advance for
                // code point 32, an en space 500, an em space 1000, an IsEmQuad character 250, and
                // any character without an advance counts as 0.5.
                if (TextIterators.IsSpace(zeichen))
                    chw = fontReader.GetAdvance(32).Value * 1000;
                else if (TextIterators.IsEnSpace(zeichen))
                    chw = 500;
                else if (TextIterators.IsEmSpace(zeichen))
                    chw = 1000;
                else if (TextIterators.IsEmQuad(zeichen))
                    chw = 250;
                else
                    chw = (fontReader.GetAdvance(zeichen) ?? 0.5) * 1000;
                // With an advance of 0.6 and oae() of 10, a character adds 600 / 1000 * 10 = 6.
                breite += (chw / 1000 * ((Renderer)cell).Font().lpy().oae());
            }
        }
        // The last line never meets a newline, so it is compared here with the widest earlier
        // line.
        return System.Math.Max(breite, lastLineWidth);
    }

    /// <summary>
    /// Returns the used range, cut to end at column maxColumn when it is wider. Without a used
    /// range, it derives a region from drawing anchors and caches it for the sheet. It returns null
    /// when the sheet has neither.
    /// </summary>
    public static CellRange GetOrCreateRegion(Worksheet sheet, int maxColumn)
    {
        CellRange tbl = sheet.GetUsedRange(true);
        if (tbl != null)
        {
            // A used range of 10 columns with maxColumn 6 becomes a new range with the same rows
            // that ends at column 6.
            if (maxColumn >= tbl.ColumnCount())
                return tbl;
            else
            {
                CellRange tbl2 = tbl;
                return new CellRange(sheet, tbl2.FirstRow(), tbl2.FirstColumn(), tbl2.LastRow(), maxColumn);
            }
        }

        // The cache is only consulted when there is no used range. It holds a single sheet, so a
        // different sheet replaces the entry.
        if (sheet.GetHashCode() == SheetLayout.GetCachedSheetHash())
            return GetCachedRegion();

        if (sheet.GetCells().Z() == 0)
            return null;

        // The bounds start at 1 and become one past the largest anchor index. For example,
        // drawings anchored at rows 4 and 7 give maxRow 8.
        int maxCol = 1;
        int maxRow = 1;
        foreach (SegmentLayout drawing in sheet.GetCells())
        {
            if (tbl == null)
            {
                if (drawing.GetMinAnchor().jnb().khm() >= maxRow)
                    maxRow = drawing.GetMinAnchor().jnb().khm() + 1;
                if (drawing.GetMinAnchor().Z().khm() >= maxCol)
                    maxCol = drawing.GetMinAnchor().Z().khm() + 1;
            }
            else
            {
                if (drawing.GetMaxAnchor().jnb().khm() >= maxRow)
                    maxRow = drawing.GetMaxAnchor().jnb().khm() + 1;
                if (drawing.GetMaxAnchor().Z().khm() >= maxCol)
                    maxCol = drawing.GetMaxAnchor().Z().khm() + 1;
            }
        }
        // The column bound is capped at maxColumn, but the row bound is not capped.
        if (maxCol > maxColumn)
            maxCol = maxColumn;

        // The derived region always starts at row 1 and column 1. It is stored together with the
        // sheet's hash code, and the stored instance is returned.
        SheetLayout.SetCachedRegion(new CellRange(sheet, 1, 1, maxRow, maxCol));
        SheetLayout.SetCachedSheetHash(sheet.GetHashCode());
        return GetCachedRegion();
    }
}
