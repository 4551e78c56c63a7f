/*
 * Holds four public, non-readonly static alternates taken from other static members; the
 * ElementKind3 value is cast from 8.
 */
using System;

internal static class SecondaryDefaults3
{
    public static String AlternateName = ResourceKeys.yg;

    public static Binding AlternateResolver = ColorDefaults.G;

    public static INode AlternateValue = Catalog.wh;

    public static ElementKind3 AlternateMode = (ElementKind3)8;
}
