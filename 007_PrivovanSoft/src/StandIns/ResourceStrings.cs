// Stand-in for 007's hidden-string accessor (ResourceStrings.Get(n), ResourceStrings.Z(n)); it joins the
// ResourceStrings of ResourceStrings.Designer.cs. The strings are not decoded: every lookup returns an empty string.
internal sealed partial class ResourceStrings
{
    internal static string Get(int id)
    {
        return string.Empty;
    }

    internal static string Z(int id)
    {
        return string.Empty;
    }
}
