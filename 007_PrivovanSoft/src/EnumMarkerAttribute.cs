/*
 * AttributeUsage limits it to enum declarations, and it carries no data.
 */
using System;

[AttributeUsage(AttributeTargets.Enum)]
internal sealed class EnumMarkerAttribute : Attribute
{
    public EnumMarkerAttribute()
    {
    }
}
