/*
 * Bundles a name, a Binding matcher composed from ColorDefaults members through RuleBuilder.Z, a
 * Catalog node and a zero-valued ElementKind3 as public static fields.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using ShimSkiaSharp;
using SkiaSharp;

internal static class DefaultMatcherSet
{
    public static string Name = ResourceKeys.CB;
    public static Binding Matcher = ColorDefaults.Z(RuleBuilder.Z(ColorDefaults.u(ColorDefaults.O, ColorDefaults.Ah)), ColorDefaults.eqr);
    public static INode Node = Catalog.N;
    public static ElementKind3 Kind = default(ElementKind3);
}
