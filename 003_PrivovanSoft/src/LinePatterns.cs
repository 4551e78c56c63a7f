/*
 * Named line patterns, each an NO built from 0.0 and an array of lengths; Solid uses an empty
 * array, and Dotted uses a single entry.
 */
using System;

internal static class LinePatterns {
    public static readonly NO Solid = new NO(0.0, Array.Empty<double>());
    public static readonly NO Dashed = new NO(0.0, [4.0, 4.0]);
    public static readonly NO DashDot = new NO(0.0, [4.0, 1.0]);
    public static readonly NO DashDotDot = new NO(0.0, [4.0, 3.0, 1.0, 3.0]);
    public static readonly NO LongDashDotDot = new NO(0.0, [4.0, 3.0, 1.0, 3.0, 1.0, 3.0]);
    public static readonly NO Dotted = new NO(0.0, [1.0]);
}
