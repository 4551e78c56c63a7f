/// <summary>
/// The string hash that a C# switch on strings computes (32-bit FNV-1a over the UTF-16 code
/// units); SaveOptions.GetOptionsByExtension switches on it before comparing the extension.
/// </summary>
internal static class StringHash
{
    internal static uint ComputeStringHash(string s)
    {
        uint hash = 2166136261u;
        if (s != null)
        {
            for (int i = 0; i < s.Length; i++)
                hash = (s[i] ^ hash) * 16777619u;
        }
        return hash;
    }
}
