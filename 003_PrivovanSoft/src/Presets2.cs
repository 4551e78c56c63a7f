/*
 * Shared CellAlignment presets, created once during type initialization. Three single-value ones
 * come from FontProperty.Z() with 0, 0.5 and 1, and unit vectors along each axis come from
 * FontProperty.u(). Four-component ones come from FontProperty.C(), and their last component is
 * always 0.
 */
using System;

internal static class Presets2
{
    public static readonly CellAlignment Zero = new CellAlignment(FontProperty.Z(), 0.0);
    public static readonly CellAlignment Half = new CellAlignment(FontProperty.Z(), 0.5);
    public static readonly CellAlignment One = new CellAlignment(FontProperty.Z(), 1.0);
    public static readonly CellAlignment UnitX = new CellAlignment(FontProperty.u(), 1.0, 0.0, 0.0);
    public static readonly CellAlignment UnitY = new CellAlignment(FontProperty.u(), 0.0, 1.0, 0.0);
    public static readonly CellAlignment UnitZ = new CellAlignment(FontProperty.u(), 0.0, 0.0, 1.0);
    public static readonly CellAlignment Unit4X = new CellAlignment(FontProperty.C(), 1.0, 0.0, 0.0, 0.0);
    public static readonly CellAlignment Unit4Y = new CellAlignment(FontProperty.C(), 0.0, 1.0, 0.0, 0.0);
    public static readonly CellAlignment Unit4Z = new CellAlignment(FontProperty.C(), 0.0, 0.0, 1.0, 0.0);
}
