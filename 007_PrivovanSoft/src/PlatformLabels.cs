/// <summary>
/// Returns one fixed label, fetched from EmbeddedStrings on each GetDefaultLabel call.
/// </summary>
internal sealed class PlatformLabels
{
    public PlatformLabels()
    {
    }
    internal static string GetDefaultLabel()
    {
        return EmbeddedStrings.GetString(-1351790631);
    }
}
