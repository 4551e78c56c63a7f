/*
 * Small internal enums for shape property ids, worksheet view flags, summary fields and several
 * three-way or styling choices. Every member is given an explicit number.
 */
using System;

internal enum ShapePropertyId
{
    /// <summary>
    /// Ids are sparse, running from 127 to 896, so they cannot be used as indexes into a small
    /// array.
    /// </summary>
    LockAgainstGrouping = 127,
    TextId = 128,
    TextDirection = 139,
    SizeTextToFitShape = 191,
    BlipId = 260,
    BlipName = 261,
    ForeColor = 385,
    BackColor = 387,
    NoFillHitTest = 447,
    LineColor = 448,
    NoLineDrawDash = 511,
    ForeShadowColor = 513,
    ShadowObscured = 575,
    ShapeName = 896,
}

[Flags]
internal enum WorksheetViewOptions : ushort
{
    /// <summary>
    /// Each member is a single bit, so view options combine with OR, e.g. ShowGridLines |
    /// ShowSheetHeaders = 2 + 4 = 6.
    /// </summary>
    ShowFormulas = 1,
    ShowGridLines = 2,
    ShowSheetHeaders = 4,
    FrozenPanes = 8,
    ShowZeroValues = 16,
    DefaultGridLineColor = 32,
    ColumnsFromRightToLeft = 64,
    ShowOutlineSymbols = 128,
    FrozenNoSplit = 256,
    SheetSelected = 512,
    SheetVisible = 1024,
    ShowInPageBreakPreview = 2048,
}

internal enum SummaryProperty
{
    Title = 0,
    Author = 1,
    Subject = 2,
    Comments = 3,
    Category = 4,
    Status = 5,
    Keywords = 6,
    LastSavedBy = 7,
    Manager = 8,
    Company = 9,
    HyperlinkBase = 10,
}

internal enum DirtyState
{
    CLEAN = 0,
    REGENERATED = 1,
    UNCLEAN = 2,
}

internal enum TriState : byte
{
    False = 0,
    True = 1,
    Inherited = 2,
}

internal enum CorsMode : byte
{
    None = 0,
    Anonymous = 1,
    UseCredentials = 2,
}

internal enum LineJoin
{
    Miter = 0,
    Round = 1,
    Bevel = 2,
}

internal enum VerticalAlign : byte
{
    Baseline = 0,
    Sub = 1,
    Super = 2,
    TextTop = 3,
    TextBottom = 4,
    Middle = 5,
    Top = 6,
    Bottom = 7,
}
