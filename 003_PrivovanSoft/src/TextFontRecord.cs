/*
 * Immutable value pairing a RenderArgs font handle with a family name and a style name, all set
 * once by the constructor. A default instance has null names and a default RenderArgs.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security;

internal struct TextFontRecord
{
    private readonly string familyName;
    private readonly string styleName;
    private readonly RenderArgs fontHandle;
    public TextFontRecord(RenderArgs fontHandle, string familyName, string styleName)
    {
        this.fontHandle = fontHandle;
        this.familyName = familyName;
        this.styleName = styleName;
    }
    public readonly string GetFamilyName()
    {
        return this.familyName;
    }
    public readonly string GetStyleName()
    {
        return this.styleName;
    }
    public readonly RenderArgs GetFontHandle()
    {
        return this.fontHandle;
    }
}
