/*
 * Bundles a name, a cA matcher built with 0, a Catalog node and a default ElementKind3 as public
 * static fields.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using ShimSkiaSharp;
using SkiaSharp;

internal static class DefaultSettings
{
    public static string Name = ResourceKeys.VA;
    public static Binding Matcher = new cA(0);
    public static INode Node = Catalog.Z9;
    public static ElementKind3 Kind = default(ElementKind3);
}
