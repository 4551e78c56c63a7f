/// <summary>
/// Wraps a CookieContainer so that cookie headers can be read and stored per ParsedUri. Before
/// storing, SetValue rewrites each value after an embedded marker that parses as a date into
/// universal time, formatted with the invariant culture. It also strips an attribute built around
/// the request's host.
/// </summary>
internal sealed class CookieJar : IAttributeStore {
    private readonly System.Net.CookieContainer container;
    public CookieJar() {
        container = new System.Net.CookieContainer();
    }
    public System.Net.CookieContainer GetCookieContainer() {
        return container;
    }
    public string GetValue(ParsedUri uri) {
        return container.GetCookieHeader((System.Uri)uri);
    }
    public void SetValue(ParsedUri uri, string header) {
        string normalized = CookieJar.NormalizeHeader(uri.GetHost(), header);
        try {
            // A CookieException from the container is swallowed, so a rejected header stores
            // nothing and the caller is not told.
            container.SetCookies((System.Uri)uri, normalized);
        } catch (System.Net.CookieException) {
        }
    }
    private static string NormalizeHeader(string host, string header) {
        int end, valueStart, start;
        string marker = EmbeddedStrings.GetString(-1352076963);
        int found;
        string domainAttribute = EmbeddedStrings.GetString(-1352076980) + host + EmbeddedStrings.GetString(-1352013802);
        // Each pass resumes at the end position of the previous value, whether or not that value
        // parsed.
        for (start = 0; start < header.Length; start = end) {
            found = header.IndexOf(marker, start, System.StringComparison.OrdinalIgnoreCase);
            if (found == -1) {
                break;
            }
            valueStart = found + marker.Length;
            // The terminator search starts four characters into the value, so a ';' or ',' among
            // its first four characters does not end it. If no terminator follows, the value runs
            // to the end of the header.
            end = header.IndexOfAny(new char[]{';', ','}, System.Math.Min(valueStart + 4, header.Length));
            if (end == -1) {
                end = header.Length;
            }
            string head = header.Substring(0, valueStart);
            string value = header.Substring(valueStart, end - valueStart);
            string tail = header.Substring(end);
            string formatted;
            System.DateTime universal, parsed;
            // Values that fail to parse after the substitution are left unchanged.
            if (System.DateTime.TryParse(value.Replace(EmbeddedStrings.GetString(-1352076930), EmbeddedStrings.GetString(-1352076940)), out parsed)) {
                universal = parsed.ToUniversalTime();
                formatted = universal.ToString(EmbeddedStrings.GetString(-1352076950), System.Globalization.CultureInfo.InvariantCulture);
                header = head + formatted + tail;
            }
        }
        // The replace is ordinal and removes every occurrence of the host-specific attribute.
        return header.Replace(domainAttribute, string.Empty);
    }
}
