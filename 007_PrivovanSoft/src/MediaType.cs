/// <summary>
/// Parses a media type string of the form "type/subtype+suffix;parameters" into its parts in the
/// constructor, then rebuilds text and answers parameter lookups from the stored parameter string.
/// Equality and hashing use type, subtype and suffix only, so two values differing only in
/// parameters are equal.
/// </summary>
internal sealed class MediaType : System.IEquatable<MediaType>
{
    private readonly string type;
    private readonly string subtype;
    private readonly string suffix;
    private readonly string parameters;
    public MediaType(string text)
    {
        // Each index falls back to text.Length when its character is absent; for "text" slash,
        // plus and semicolon all end at 4, giving type "text" with empty subtype, suffix and
        // parameters.
        int slash = 0;
        while (slash < text.Length && text[slash] != '/')
        {
            slash++;
        }
        int plus = slash;
        while (plus < text.Length && text[plus] != '+' && text[plus] != ';')
        {
            plus++;
        }
        // When neither '+' nor ';' follows the slash, the ';' search restarts from the slash;
        // otherwise it starts at the '+' or ';' found.
        int semicolon = plus < text.Length ? plus : slash;
        while (semicolon < text.Length && text[semicolon] != ';')
        {
            semicolon++;
        }
        type = text.Substring(0, slash);
        // The subtype ends at the earlier of '+' and ';'. For "a/b;c" plus stops at the ';' (3),
        // semicolon is 3, so the subtype is "b".
        subtype = slash < text.Length ? text.Substring(slash + 1, System.Math.Min(plus, semicolon) - slash - 1) : string.Empty;
        // For "image/svg+xml; charset=x" slash is 5, plus 9 and semicolon 13, so subtype is "svg",
        // suffix is "xml" and the parameters come from " charset=x".
        suffix = plus < text.Length && text[plus] == '+' ? text.Substring(plus + 1, semicolon - plus - 1) : string.Empty;
        parameters = semicolon < text.Length ? StringUtil.U(text.Substring(semicolon + 1)) : string.Empty;
    }
    public string WithoutParameters()
    {
        // The type alone is returned when there is neither subtype nor suffix.
        if (subtype.Length != 0 || suffix.Length != 0)
        {
            string main = type + EmbeddedStrings.GetString(-1352030071) + subtype;
            string tail = suffix.Length > 0 ? EmbeddedStrings.GetString(-1352011427) + suffix : string.Empty;
            return main + tail;
        }
        return type;
    }
    public string Type()
    {
        return type;
    }
    public string Subtype()
    {
        return subtype;
    }
    public string Suffix()
    {
        return suffix;
    }
    public System.Collections.Generic.IEnumerable<string> ParameterNames()
    {
        // Splits the parameters on ';', drops empty parts, and keeps each part's text before its
        // first '=', or the whole part when it has none; the delegates are created once and cached
        // in ParameterCache.
        return System.Linq.Enumerable.Select<string, string>(System.Linq.Enumerable.Where<string>((System.Collections.Generic.IEnumerable<string>)parameters.Split(';', System.StringSplitOptions.None), MediaType.ParameterCache.NonEmptyFilter ?? (MediaType.ParameterCache.NonEmptyFilter = new System.Func<string, bool>(MediaType.ParameterCache.Instance.IsNonEmpty))), MediaType.ParameterCache.NameSelector ?? (MediaType.ParameterCache.NameSelector = new System.Func<string, string>(MediaType.ParameterCache.Instance.ParameterName)));
    }
    public string GetParameter(string name)
    {
        MediaType.PrefixMatcher matcher = new MediaType.PrefixMatcher();
        matcher.Prefix = name;
        // Returns the text after the first '=' of the first part starting with name plus a fixed
        // embedded string, or null when no part matches.
        return System.Linq.Enumerable.FirstOrDefault<string>(System.Linq.Enumerable.Select<string, string>(System.Linq.Enumerable.Where<string>((System.Collections.Generic.IEnumerable<string>)parameters.Split(';', System.StringSplitOptions.None), new System.Func<string, bool>(matcher.StartsWithPrefix)), MediaType.ParameterCache.ValueSelector ?? (MediaType.ParameterCache.ValueSelector = new System.Func<string, string>(MediaType.ParameterCache.Instance.ParameterValue))));
    }
    public override string ToString()
    {
        if (subtype.Length != 0 || suffix.Length != 0 || parameters.Length != 0)
        {
            string main = type + EmbeddedStrings.GetString(-1352030071) + subtype;
            string tail = suffix.Length > 0 ? EmbeddedStrings.GetString(-1352011427) + suffix : string.Empty;
            string rest = parameters.Length > 0 ? EmbeddedStrings.GetString(-1352013802) + parameters : string.Empty;
            return main + tail + rest;
        }
        return type;
    }
    public bool Equals(MediaType other)
    {
        // Parameters take no part in equality, and a null other is never equal.
        return !ReferenceEquals(other, null) && StringUtil.u(type, other.type) && StringUtil.u(subtype, other.subtype) && StringUtil.u(suffix, other.suffix);
    }
    public override bool Equals(object obj)
    {
        // The same reference is equal at once; anything that is not a MediaType is unequal.
        if (this != obj)
        {
            MediaType other = obj as MediaType;
            return other != null && Equals(other);
        }
        return true;
    }
    public override int GetHashCode()
    {
        // The different shifts mean that swapping type and subtype generally changes the hash.
        return type.GetHashCode() << 2 ^ subtype.GetHashCode() << 1 ^ suffix.GetHashCode();
    }
    public static bool operator ==(MediaType left, MediaType right)
    {
        // Two nulls compare equal; a null left side equals only a null right side.
        if (ReferenceEquals(left, null))
        {
            return ReferenceEquals(right, null);
        }
        return left.Equals(right);
    }
    public static bool operator !=(MediaType left, MediaType right)
    {
        return !(left == right);
    }
    [System.Serializable]
    private sealed class ParameterCache
    {
        public static System.Func<string, bool> NonEmptyFilter;
        public static System.Func<string, string> NameSelector;
        public static System.Func<string, string> ValueSelector;
        public static readonly ParameterCache Instance;
        public ParameterCache()
        {
        }
        static ParameterCache()
        {
            Instance = new ParameterCache();
        }
        internal bool IsNonEmpty(string part)
        {
            return !string.IsNullOrEmpty(part);
        }
        internal string ParameterName(string part)
        {
            if (part.IndexOf('=') < 0)
            {
                return part;
            }
            return part.Substring(0, part.IndexOf('='));
        }
        internal string ParameterValue(string part)
        {
            // A part without '=' gives IndexOf -1, so the whole part is returned.
            return part.Substring(part.IndexOf('=') + 1);
        }
    }
    /// <summary>
    /// Carries the requested name into the Where filter of GetParameter.
    /// </summary>
    private sealed class PrefixMatcher
    {
        public string Prefix;
        public PrefixMatcher()
        {
        }
        internal bool StartsWithPrefix(string part)
        {
            return part.StartsWith(Prefix + EmbeddedStrings.GetString(-1352010006));
        }
    }
}
