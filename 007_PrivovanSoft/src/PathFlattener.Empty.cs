internal static partial class PathFlattener
{
}
