/*
 * Holds four public, non-readonly static defaults that take their values from other static
 * members: a String, a Binding, an INode and an ElementKind3 cast from 1.
 */
using System;

internal static class PrimaryDefaults
{
    public static String DefaultName = ResourceKeys.LA;

    public static Binding DefaultResolver = ColorDefaults.bA;

    public static INode DefaultValue = Catalog.tA;

    public static ElementKind3 DefaultMode = (ElementKind3)1;
}
