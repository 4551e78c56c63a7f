/// <summary>
/// Read-only static defaults: a marker string, a two-element tag-name array, a binding, flags, and
/// a node fixed to null. Only the array reference is readonly, so its elements can still be
/// changed.
/// </summary>
internal static class VoidTagDefaults
{
    public static readonly string VoidTagMarker = ResourceKeys.sh;

    public static readonly string[] VoidTagNames = new string[]
    {
        ResourceKeys.Vh,
        ResourceKeys.Rh
    };

    public static readonly Binding FallbackMode = ColorDefaults.fh;

    public static readonly INode FallbackNode = null;

    public static readonly ElementKind3 FallbackFlags = ElementKind3.Z;
}
