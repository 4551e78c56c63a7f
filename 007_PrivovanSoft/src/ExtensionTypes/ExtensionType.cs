/*
 * Extension type codes: ServerName is zero and MaxFragmentLength is one.
 */
namespace ExtensionTypes
{
    internal enum ExtensionType
    {
        ServerName = 0,
        MaxFragmentLength = 1
    }
}
