namespace hn8WJucj00anVXTx4dG
{
    internal enum ExtensionType
    {
        ServerName = 0,
        MaxFragmentLength = 1
    }
}
