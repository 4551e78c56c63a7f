/*
 * Attribute with no members, allowed on classes, structs, methods, properties, fields, events,
 * interfaces and delegates; it only tags what it marks.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
internal sealed class MarkerAttribute : Attribute
{
}
