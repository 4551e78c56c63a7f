/*
 * Parses URL text into separate fields (scheme, credentials, host, port, path, query, fragment and
 * opaque) and rebuilds the text from them, resolving relative input against an optional base.
 * Parsing is a chain of methods, each of which handles one part and passes the rest of the string
 * on. ParseWith copies the base, normalizes the input and calls ParseScheme, which dispatches to
 * ParseOpaque, ParseRelative or ParseAuthorityAfterSlashes; these continue through ParseAuthority,
 * ParseHost, ParsePort, ParsePath, ParseQuery and ParseFragment. The setters reuse the same
 * parsers with override flags, so one part can be replaced without re-reading the others.
 * BuildString reassembles the fields, and equality compares the string fields, with scheme and
 * host compared ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

internal sealed class ParsedUri : IEquatable<ParsedUri>
{
    /// <summary>
    /// These are the segment texts the path parser compares against. A segment matching
    /// currentSegmentAlias or one of the parentSegmentAliases, ignoring case, is rewritten to
    /// currentSegment or parentSegment before it is applied.
    /// </summary>
    static readonly string currentSegment = EmbeddedStrings.GetString(-1352013666);
    static readonly string currentSegmentAlias = EmbeddedStrings.GetString(-1352093233);
    static readonly string parentSegment = EmbeddedStrings.GetString(-1352093243);
    static readonly string[] parentSegmentAliases = { EmbeddedStrings.GetString(-1352093190), EmbeddedStrings.GetString(-1352093201), EmbeddedStrings.GetString(-1352093214) };
    /// <summary>
    /// CopyBase uses this when no base URI is given, so a parse starts with empty scheme, host,
    /// port and path.
    /// </summary>
    static readonly ParsedUri emptyBase = new ParsedUri(string.Empty, string.Empty, string.Empty);
    /// <summary>
    /// Code points 0 through 32, space included, which Normalize trims from both ends of the input.
    /// </summary>
    static readonly char[] controlChars = Enumerable.Range(0, 33).Select(code => (char)code).ToArray();
    /// <summary>
    /// Shared by TryConvertHost to turn a percent-decoded host into its ASCII form.
    /// </summary>
    static readonly IdnMapping idnMapping = new IdnMapping { AllowUnassigned = false, UseStd3AsciiRules = false };

    /// <summary>
    /// A null query or fragment means the part is absent, while an empty string means its delimiter
    /// was present with nothing after it; BuildString writes '?' or '#' for any non-null value.
    /// </summary>
    string fragment;
    string query;
    string path;
    string scheme;
    string port;
    string host;
    /// <summary>
    /// Credentials are set only when ParseAuthority meets '@'; a null password means no ':' came
    /// before it.
    /// </summary>
    string userName;
    string password;
    /// <summary>
    /// Decides whether BuildString writes the authority-and-path form or the opaque form. It is set
    /// from IsStrictToken for the scheme and forced to true by ParseRelative.
    /// </summary>
    bool isHierarchical;
    string opaque;
    /// <summary>
    /// Holds what ParseWith returned for the last constructor parse or ResolveAgainst; the copy
    /// constructor leaves it false.
    /// </summary>
    bool parseFlag;

    /// <summary>
    /// Builds emptyBase; the other fields keep their defaults, so query, fragment and credentials
    /// are null.
    /// </summary>
    ParsedUri(string scheme, string host, string port)
    {
        this.opaque = string.Empty;
        this.path = string.Empty;
        this.scheme = scheme;
        this.host = host;
        this.port = port;

        this.isHierarchical = NameFilterLists.IsStrictToken(this.scheme);
    }

    public ParsedUri(string input)
    {
        this.parseFlag = this.ParseWith(input, null);
    }

    public ParsedUri(ParsedUri baseUri, string input)
    {
        this.parseFlag = this.ParseWith(input, baseUri);
    }

    public ParsedUri(ParsedUri other)
    {
        this.fragment = other.fragment;
        this.query = other.query;
        this.path = other.path;
        this.scheme = other.scheme;
        this.port = other.port;
        this.host = other.host;
        this.userName = other.userName;
        this.password = other.password;
        this.isHierarchical = other.isHierarchical;
        this.opaque = other.opaque;
    }

    public static ParsedUri Parse(string input)
    {
        return new ParsedUri(input);
    }

    public static ParsedUri FromUri(Uri uri)
    {
        return new ParsedUri(uri.OriginalString);
    }

    public string ToCanonicalString()
    {
        if (StringUtil.AreEqual(this.scheme, NameFilterLists.TokenM))
        {
            ParsedUri inner = new ParsedUri(this.opaque);
            if (!inner.IsValid())
                return inner.ToCanonicalString();
        }
        else if (NameFilterLists.IsBasicToken(this.scheme))
        {
            var builder = BuilderPool.RentBuilder();
            if (!string.IsNullOrEmpty(this.host))
            {
                if (!string.IsNullOrEmpty(this.scheme))
                    builder.Append(this.scheme).Append(':');
                builder.Append('/').Append('/').Append(this.host);
                if (!string.IsNullOrEmpty(this.port))
                    builder.Append(':').Append(this.port);
            }
            return BuilderPool.ReturnBuilder(builder);
        }
        return null;
    }

    public bool IsValid()
    {
        return this.parseFlag;
    }

    /// <summary>
    /// Only a hierarchical URI without a scheme counts as relative, so an opaque URI is always
    /// absolute.
    /// </summary>
    public bool IsRelative()
    {
        return this.isHierarchical && string.IsNullOrEmpty(this.scheme);
    }

    public bool IsAbsolute()
    {
        return !this.IsRelative();
    }

    public string GetUserName()
    {
        return this.userName;
    }

    public void SetUserName(string value)
    {
        this.userName = value;
    }

    public string GetPassword()
    {
        return this.password;
    }

    public void SetPassword(string value)
    {
        this.password = value;
    }

    public string GetOpaque()
    {
        return this.opaque;
    }

    public string GetFragment()
    {
        return this.fragment;
    }

    public void SetFragment(string value)
    {
        if (value == null)
            this.fragment = null;
        else
            this.ParseFragment(value, 0, value.Length);
    }

    public string GetHostAndPort()
    {
        // The separator text and port are added only when the port is non-empty, so a port cleared
        // by ParsePort leaves just the host.
        return this.GetHost() + (string.IsNullOrEmpty(this.port) ? string.Empty : EmbeddedStrings.GetString(-1352013753) + this.port);
    }

    public void SetPath(string value)
    {
        var input = value ?? string.Empty;
        // Reads the value as a host with an optional port. Because portOnly is true, a port is
        // read without touching the path, and a value with no separator keeps path, port, query
        // and fragment. A value that reaches '/', '#', '?' or '\\' still has the path parsed from
        // there.
        this.ParseHost(input, 0, input.Length, false, true);
    }

    public string GetHost()
    {
        return this.host;
    }

    public void SetHost(string value)
    {
        var input = value ?? string.Empty;
        // With hostOnly set, only the host changes: parsing stops at ':' or at a separator and
        // leaves port and path as they were.
        this.ParseHost(input, 0, input.Length, true, false);
    }

    public string GetString()
    {
        return this.BuildString();
    }

    public void ResolveAgainst(string value)
    {
        // Resolves the value against this URI itself: CopyBase keeps scheme, host, path and port
        // and clears query, fragment, credentials and opaque before the new text is parsed.
        this.parseFlag = this.ParseWith(value ?? string.Empty, this);
    }

    public string GetPath()
    {
        return this.path;
    }

    public void SetPathSegments(string value)
    {
        var input = value ?? string.Empty;
        // With segmentsOnly set, '#' and '?' are not delimiters and the current path is not merged
        // in, so the value replaces the whole path.
        this.ParsePath(input, 0, input.Length, true);
    }

    public string GetPort()
    {
        return this.port;
    }

    public void SetPort(string value)
    {
        var input = value ?? string.Empty;
        // Only ASCII digits are accepted, up to '?', '/', '\\' or '#'. Any other character makes
        // ParsePort return false before the port field is written, so the old port stays.
        this.ParsePort(input, 0, input.Length, true);
    }

    public string GetScheme()
    {
        return this.scheme;
    }

    public void SetScheme(string value)
    {
        var input = value ?? string.Empty;
        // Override mode changes only the scheme, and only when the value holds a valid scheme
        // followed by ':'. "HTTPS:" sets "https", while "https" without the colon leaves the
        // scheme as it was; isHierarchical is not recomputed.
        this.ParseScheme(input, input.Length, true);
    }

    public string GetQuery()
    {
        return this.query;
    }

    public void SetQuery(string value)
    {
        var input = value ?? string.Empty;
        // With queryOnly set, a '#' does not start a fragment; it is kept or percent-encoded like
        // any other character.
        this.ParseQuery(input, 0, input.Length, true);
    }

    public override Int32 GetHashCode()
    {
        // Combines the same fields that Equals compares; scheme and host are hashed ignoring case,
        // matching the case-insensitive comparison Equals uses for them.
        unchecked
        {
            var hash = 0;
            hash = (hash * 397) ^ (this.fragment != null ? StringComparer.Ordinal.GetHashCode(this.fragment) : 0);
            hash = (hash * 397) ^ (this.query != null ? StringComparer.Ordinal.GetHashCode(this.query) : 0);
            hash = (hash * 397) ^ (this.path != null ? StringComparer.Ordinal.GetHashCode(this.path) : 0);
            hash = (hash * 397) ^ (this.scheme != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(this.scheme) : 0);
            hash = (hash * 397) ^ (this.port != null ? StringComparer.Ordinal.GetHashCode(this.port) : 0);
            hash = (hash * 397) ^ (this.host != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(this.host) : 0);
            hash = (hash * 397) ^ (this.userName != null ? StringComparer.Ordinal.GetHashCode(this.userName) : 0);
            hash = (hash * 397) ^ (this.password != null ? StringComparer.Ordinal.GetHashCode(this.password) : 0);
            hash = (hash * 397) ^ (this.opaque != null ? StringComparer.Ordinal.GetHashCode(this.opaque) : 0);
            return hash;
        }
    }

    public override bool Equals(Object obj)
    {
        // This != compares references, so the same instance is equal without any field comparison.
        if (this != obj)
        {
            var other = obj as ParsedUri;
            return other != null && this.Equals(other);
        }
        return true;
    }

    public bool Equals(ParsedUri other)
    {
        return other != null
            && StringUtil.AreEqual(this.fragment, other.fragment)
            && StringUtil.AreEqual(this.query, other.query)
            && StringUtil.AreEqual(this.path, other.path)
            && StringUtil.AreEqualIgnoreCase(this.scheme, other.scheme)
            && StringUtil.AreEqual(this.port, other.port)
            && StringUtil.AreEqualIgnoreCase(this.host, other.host)
            && StringUtil.AreEqual(this.userName, other.userName)
            && StringUtil.AreEqual(this.password, other.password)
            && StringUtil.AreEqual(this.opaque, other.opaque);
    }

    public static implicit operator Uri(ParsedUri value)
    {
        // The BuildString output becomes a relative Uri when IsRelative is true and an absolute
        // one otherwise; the Uri constructor throws if the text does not fit that kind.
        return new Uri(value.BuildString(), value.IsRelative() ? UriKind.Relative : UriKind.Absolute);
    }

    public override string ToString()
    {
        return this.BuildString();
    }

    string BuildString()
    {
        var builder = BuilderPool.RentBuilder();
        if (!string.IsNullOrEmpty(this.scheme))
            builder.Append(this.scheme).Append(':');

        if (this.isHierarchical)
        {
            if (!string.IsNullOrEmpty(this.host) || !string.IsNullOrEmpty(this.scheme))
            {
                builder.Append('/').Append('/');
                if (!string.IsNullOrEmpty(this.userName) || this.password != null)
                {
                    builder.Append(this.userName);
                    if (this.password != null)
                        builder.Append(':').Append(this.password);
                    builder.Append('@');
                }
                builder.Append(this.host);
                if (!string.IsNullOrEmpty(this.port))
                    builder.Append(':').Append(this.port);
                builder.Append('/');
            }
            builder.Append(this.path);
        }
        else
            builder.Append(this.opaque);

        if (this.query != null)
            builder.Append('?').Append(this.query);
        if (this.fragment != null)
            builder.Append('#').Append(this.fragment);
        return BuilderPool.ReturnBuilder(builder);
    }

    bool ParseWith(string input, ParsedUri baseUri)
    {
        // Parsing starts from the base's scheme, host, path and port, so a relative reference
        // inherits them.
        this.CopyBase(baseUri ?? emptyBase);

        string normalized = ParsedUri.Normalize(input);
        var length = normalized.Length;
        return !this.ParseScheme(normalized, length, false);
    }

    void CopyBase(ParsedUri baseUri)
    {
        this.opaque = string.Empty;
        this.query = null;
        this.fragment = null;
        this.userName = null;
        this.password = null;
        this.scheme = baseUri.scheme;
        this.host = baseUri.host;
        this.path = baseUri.path;
        this.port = baseUri.port;
        this.isHierarchical = NameFilterLists.IsStrictToken(this.scheme);
    }

    /// <summary>
    /// Here end doubles as the length. A scheme is taken only when a ':' follows a leading ASCII
    /// letter and then letters, digits, '+', '-' or '.', and it is lowercased, so "Ab+c:x" gives
    /// scheme "ab+c".
    /// </summary>
    bool ParseScheme(string input, int end, bool stateOverride)
    {
        var length = end;
        if (length > 0 && CharClassifier.IsAsciiLetter(input[0]))
        {
            var index = 1;
            while (index < length)
            {
                var c = input[index];
                if (CharClassifier.IsAsciiLetterOrDigit(c) || c == '+' || c == '-' || c == '.')
                {
                    index++;
                    continue;
                }
                if (c == ':')
                {
                    var previousScheme = this.scheme;
                    this.scheme = input.Substring(0, index).ToLowerInvariant();

                    // In normal parsing the scheme chooses the next branch; with stateOverride
                    // set, the scheme is the only change made.
                    if (!stateOverride)
                    {
                        this.isHierarchical = NameFilterLists.IsStrictToken(this.scheme);

                        if (StringUtil.AreEqual(this.scheme, NameFilterLists.TokenG))
                        {
                            this.host = string.Empty;
                            this.port = string.Empty;
                            return this.ParseRelative(input, index + 1, end);
                        }
                        if (!this.isHierarchical)
                        {
                            this.host = string.Empty;
                            this.port = string.Empty;
                            this.path = string.Empty;
                            return this.ParseOpaque(input, index + 1, end);
                        }
                        // When the scheme matches the base's scheme, text after ':' that does not
                        // start with "//" plus at least one more character is read as a reference
                        // relative to the base.
                        if (StringUtil.AreEqual(this.scheme, previousScheme))
                        {
                            if ((index = index + 1) < length)
                            {
                                c = input[index];
                                if (c == '/' && index + 2 < length && input[index + 1] == '/')
                                    return this.ParseAuthorityAfterSlashes(input, index + 2, end);
                                else
                                    return this.ParseRelative(input, index, end);
                            }
                            return false;
                        }
                        // For a different scheme, at most two slashes after ':' are skipped here;
                        // ParseAuthorityAfterSlashes then skips any further '/' or '\\'.
                        if (index + 1 < length)
                        {
                            if (input[index = index + 1] == '/')
                            {
                                index++;
                                if (index < length && input[index] == '/')
                                    index++;
                            }
                        }
                        return this.ParseAuthorityAfterSlashes(input, index, end);
                    }
                    return true;
                }
                break;
            }
        }
        // Without a valid scheme, the whole input is read as a relative reference. In override
        // mode nothing is parsed and false is returned.
        return !stateOverride && this.ParseRelative(input, 0, end);
    }

    /// <summary>
    /// Opaque text keeps valid %XX triplets and printable ASCII from 32 to 126, drops every other
    /// character, and hands off at '?' or '#' to the query or fragment parser.
    /// </summary>
    bool ParseOpaque(string input, int index, int end)
    {
        var builder = BuilderPool.RentBuilder();
        while (index < end)
        {
            var c = input[index];
            if (c == '?')
            {
                this.opaque = BuilderPool.ReturnBuilder(builder);
                return this.ParseQuery(input, index + 1, end, false);
            }
            if (c == '#')
            {
                this.opaque = BuilderPool.ReturnBuilder(builder);
                return this.ParseFragment(input, index + 1, end);
            }
            if (c == '%' && index + 2 < end
                && CharClassifier.IsHexDigit(input[index + 1]) && CharClassifier.IsHexDigit(input[index + 2]))
            {
                builder.Append(input[index++]);
                builder.Append(input[index++]);
                builder.Append(input[index]);
            }
            else if (CharClassifier.IsInRange(c, 32, 126))
                builder.Append(c);
            index++;
        }
        this.opaque = BuilderPool.ReturnBuilder(builder);
        return true;
    }

    bool ParseRelative(string input, int index, int end)
    {
        // Setting isHierarchical first means even an empty remainder yields a hierarchical URI,
        // with the base's path, host and port kept as copied.
        this.isHierarchical = true;
        if (index == end)
            return true;
        var c = input[index];
        switch (c)
        {
            // A leading '?' or '#' keeps the base path and replaces only the query or the
            // fragment.
            case '?':
                return this.ParseQuery(input, index + 1, end, false);
            case '#':
                return this.ParseFragment(input, index + 1, end);
            case '/':
            case '\\':
                // Two leading slashes, in either direction, start an authority. A single slash
                // starts an absolute path, which is passed from the slash so ParsePath does not
                // merge the base path.
                if (index != end - 1)
                {
                    if (CharClassifier.IsOneOf(input[index = index + 1], '/', '\\'))
                    {
                        if (StringUtil.AreEqual(this.scheme, NameFilterLists.TokenG))
                            return this.ParseFileHost(input, index + 1, end);
                        return this.ParseAuthorityAfterSlashes(input, index + 1, end);
                    }
                    if (StringUtil.AreEqual(this.scheme, NameFilterLists.TokenG))
                    {
                        this.host = string.Empty;
                        this.port = string.Empty;
                    }
                    return this.ParsePath(input, index - 1, end, false);
                }
                return this.ParsePath(input, index, end, false);
            default:
                // For TokenG, a single ASCII letter followed by ':' or '/' and then the end or a
                // separator clears the base host, path and port, so input such as "c:" is not
                // merged with the base path.
                if (CharClassifier.IsAsciiLetter(c) && StringUtil.AreEqual(this.scheme, NameFilterLists.TokenG) && index + 1 < end)
                {
                    c = input[index + 1];
                    if (CharClassifier.IsOneOf(c, ':', '/') && (index + 2 == end || CharClassifier.IsOneOf(input[index + 2], '/', '\\', '#', '?')))
                    {
                        this.host = string.Empty;
                        this.path = string.Empty;
                        this.port = string.Empty;
                    }
                }
                return this.ParsePath(input, index, end, false);
        }
    }

    bool ParseAuthorityAfterSlashes(string input, int index, int end)
    {
        while (index < end)
        {
            // Any run of '/' or '\\' is skipped; input made only of slashes has no authority and
            // fails.
            if (!CharClassifier.IsOneOf(input[index], '\\', '/'))
                return this.ParseAuthority(input, index, end);
            index++;
        }
        return false;
    }

    /// <summary>
    /// The scan only finds the credentials and where the host begins; the host and everything after
    /// it are re-read by ParseHost from hostStart.
    /// </summary>
    bool ParseAuthority(string input, int index, int end)
    {
        var hostStart = index;
        var builder = BuilderPool.RentBuilder();
        string user = null, pass = null;
        while (index < end)
        {
            var c = input[index];
            // hostStart moves past each '@', so the last '@' ends the credentials. For "u:p@h",
            // the user is "u", the password is "p" and the host starts at "h".
            if (c == '@')
            {
                if (user == null)
                    user = builder.ToString();
                else
                    pass = builder.ToString();
                this.userName = user;
                this.password = pass;
                builder.Append(EmbeddedStrings.GetString(-1352093671));
                hostStart = index + 1;
                index++;
                continue;
            }
            // Only the first ':' splits user from password. Without a later '@' the split is never
            // stored, so in "h:80" ParseHost still sees the ':' as the port separator.
            if (c == ':' && user == null)
            {
                user = builder.ToString();
                pass = string.Empty;
                builder.Clear();
                index++;
                continue;
            }
            if (c == '%' && index + 2 < end
                && CharClassifier.IsHexDigit(input[index + 1]) && CharClassifier.IsHexDigit(input[index + 2]))
            {
                builder.Append(input[index++]).Append(input[index++]).Append(input[index]);
                index++;
                continue;
            }
            if (CharClassifier.IsOneOf(c, '/', '\\', '#', '?'))
                break;
            // Characters that are not URL code points, and any ':' after the first, are
            // percent-encoded; the returned count skips the second half of a surrogate pair.
            if (c != ':' && CharClassifier.IsUrlCodePoint(c))
                builder.Append(c);
            else
                index += ParsedUri.PercentEncode(builder, input, index);
            index++;
        }
        BuilderPool.ReturnBuilder(builder);
        // ParseHost receives end rather than the stop position because it finds the separators
        // itself.
        return this.ParseHost(input, hostStart, end, false, false);
    }

    /// <summary>
    /// Used for TokenG after two slashes. A two-character segment made of an ASCII letter and '|'
    /// or ':' is treated as path rather than host, so parsing restarts at it. Any other non-empty
    /// text must convert as a host. The path is reset first so the base path is not merged.
    /// </summary>
    bool ParseFileHost(string input, int index, int end)
    {
        var start = index;
        this.path = string.Empty;
        while (index < end)
        {
            var c = input[index];
            if (c == '/' || c == '\\' || c == '#' || c == '?')
                break;
            index++;
        }
        var length = index - start;
        if (length == 2 && CharClassifier.IsAsciiLetter(input[start]) && CharClassifier.IsOneOf(input[start + 1], '|', ':'))
            return this.ParsePath(input, index - 2, end, false);
        // On failure, TryConvertHost has still written the raw text to host.
        if (length != 0 && !ParsedUri.TryConvertHost(input, start, length, out this.host))
            return false;
        return this.ParsePath(input, index, end, false);
    }

    /// <summary>
    /// hostOnly stops after the host, keeping port and path. portOnly is passed through to
    /// ParsePort so setting the port does not re-parse the path, and a host running to the end
    /// then keeps port, path, query and fragment.
    /// </summary>
    bool ParseHost(string input, int index, int end, bool hostOnly, bool portOnly)
    {
        // Brackets toggle a flag so that a ':' inside "[...]" is not taken as the port separator:
        // for "[::1]:8" the host is "[::1]" and "8" goes to ParsePort.
        var insideBrackets = false;
        var start = index;
        while (index < end)
        {
            var c = input[index];
            if (c == ']')
            {
                insideBrackets = false;
                index++;
                continue;
            }
            if (c == '[')
            {
                insideBrackets = true;
                index++;
                continue;
            }
            if (c == ':' && !insideBrackets)
            {
                if (!ParsedUri.TryConvertHost(input, start, index - start, out this.host))
                    return false;
                return hostOnly || this.ParsePort(input, index + 1, end, portOnly);
            }
            if (c == '#' || c == '/' || c == '?' || c == '\\')
            {
                if (!ParsedUri.TryConvertHost(input, start, index - start, out this.host))
                    return false;
                // An empty host before a separator makes the result false, though the path is
                // parsed first.
                var hostEmpty = string.IsNullOrEmpty(this.host);

                if (!hostOnly)
                {
                    this.port = string.Empty;
                    return this.ParsePath(input, index, end, false) && !hostEmpty;
                }
                return !hostEmpty;
            }
            index++;
        }
        if (!ParsedUri.TryConvertHost(input, start, index - start, out this.host))
            return false;
        // The host ran to the end, so any path, port, query and fragment from the base are
        // cleared; setting host and port alone (portOnly) keeps them.
        if (!hostOnly && !portOnly)
        {
            this.path = string.Empty;
            this.port = string.Empty;
            this.query = null;
            this.fragment = null;
        }
        return true;
    }

    bool ParsePort(string input, int index, int end, bool portOnly)
    {
        var start = index;
        while (index < end)
        {
            var c = input[index];
            if (c == '?' || c == '/' || c == '\\' || c == '#')
                break;
            if (!CharClassifier.IsAsciiDigit(c))
                return false;
            index++;
        }
        // Leading zeros are dropped, so "0080" becomes "80". A port equal to the value
        // TokenNameMap.Translate gives for the scheme is stored as empty, so BuildString omits it.
        this.port = StripLeadingZeros(input, start, index - start);
        if (TokenNameMap.Translate(this.scheme) == this.port)
            this.port = string.Empty;
        // Outside portOnly mode the base path is discarded, so text after the port forms a path of
        // its own.
        if (!portOnly)
        {
            this.path = string.Empty;
            return this.ParsePath(input, index, end, false);
        }
        return true;
    }

    bool ParsePath(string input, int index, int end, bool segmentsOnly)
    {
        var start = index;

        // A single leading '/' or '\\' marks an absolute path; the base path is merged only when
        // there is none.
        if (index < end)
            if (input[index] == '/' || input[index] == '\\')
                index++;

        var segments = new List<string>();
        // Merging keeps the base path minus its last segment, split on '/': base "a/b/c"
        // contributes "a" and "b", while a base without '/' contributes nothing.
        if (!segmentsOnly && !string.IsNullOrEmpty(this.path) && index - start == 0)
        {
            var parts = this.path.Split('/');
            if (parts.Length > 1)
            {
                segments.AddRange(parts);
                segments.RemoveAt(parts.Length - 1);
            }
        }

        // baseCount marks where the input's own segments begin; the TokenG rule below relies on
        // it.
        var baseCount = segments.Count;
        var builder = BuilderPool.RentBuilder();
        for (; index <= end; index++)
        {
            var c = index == end ? '\uFFFF' : input[index];
            var stop = !segmentsOnly && (c == '#' || c == '?');
            if (c == '\uFFFF'
                || c == '/'
                || c == '\\'
                || stop)
            {
                var segment = builder.ToString();
                var addEmpty = false;
                builder.Clear();
                if (StringUtil.AreEqualIgnoreCase(segment, currentSegmentAlias))
                    segment = currentSegment;
                else if (StringUtil.AreEqualIgnoreCase(segment, parentSegmentAliases[0]) || StringUtil.AreEqualIgnoreCase(segment, parentSegmentAliases[1]) || StringUtil.AreEqualIgnoreCase(segment, parentSegmentAliases[2]))
                    segment = parentSegment;
                // A parent segment removes the previous segment, including one from the base, and
                // removes nothing when there is none. A current segment is dropped. When either
                // one ends the input rather than being followed by a slash, an empty segment is
                // added so the path keeps a trailing separator.
                if (StringUtil.AreEqual(segment, parentSegment))
                {
                    if (segments.Count > 0)
                        segments.RemoveAt(segments.Count - 1);
                    addEmpty = true;
                }
                else if (!StringUtil.AreEqual(segment, currentSegment))
                {
                    // For TokenG, a first input segment of a letter followed by '|' becomes that
                    // letter followed by ':' and discards every base segment before it.
                    if (StringUtil.AreEqual(this.scheme, NameFilterLists.TokenG) && segments.Count == baseCount && segment.Length == 2 && CharClassifier.IsAsciiLetter(segment[0]) && segment[1] == '|')
                    {
                        segment = segment.Replace('|', ':');
                        segments.Clear();
                    }
                    segments.Add(segment);
                }
                else
                    addEmpty = true;
                if (addEmpty && c != '/' && c != '\\')
                    segments.Add(string.Empty);
                if (stop)
                    break;
                continue;
            }
            if (c == '%' && index + 2 < end
                && CharClassifier.IsHexDigit(input[index + 1]) && CharClassifier.IsHexDigit(input[index + 2]))
            {
                builder.Append(input[index++]);
                builder.Append(input[index++]);
                builder.Append(input[index]);
                continue;
            }
            // Other characters are percent-encoded as UTF-8; PercentEncode's return value skips
            // the second half of a surrogate pair.
            if (CharClassifier.IsUrlCodePoint(c))
            {
                builder.Append(c);
                continue;
            }
            index += ParsedUri.PercentEncode(builder, input, index);
        }
        BuilderPool.ReturnBuilder(builder);
        this.path = string.Join(EmbeddedStrings.GetString(-1352030071), segments);
        // index is below end only when the loop broke at '#' or '?', which cannot happen in
        // segmentsOnly mode.
        if (index < end)
        {
            if (input[index] == '?')
                return this.ParseQuery(input, index + 1, end, false);
            return this.ParseFragment(input, index + 1, end);
        }
        return true;
    }

    bool ParseQuery(string input, int index, int end, bool queryOnly)
    {
        var builder = BuilderPool.RentBuilder();
        var atFragment = false;
        while (index < end)
        {
            var c = input[index];
            // With queryOnly set, '#' never stops the query. Characters that are not query code
            // points are percent-encoded.
            atFragment = !queryOnly && input[index] == '#';
            if (atFragment)
                break;
            if (CharClassifier.IsQueryCodePoint(c))
                builder.Append(c);
            else
                index += ParsedUri.PercentEncode(builder, input, index);
            index++;
        }
        // An empty query is stored as an empty string rather than null, so "x?" keeps its '?' when
        // rebuilt.
        this.query = BuilderPool.ReturnBuilder(builder);
        if (!atFragment)
            return true;
        return this.ParseFragment(input, index + 1, end);
    }

    bool ParseFragment(string input, int index, int end)
    {
        var builder = BuilderPool.RentBuilder();
        while (index < end)
        {
            char c = input[index];
            if (c != '\0' && c != '\uFFFF')
                builder.Append(c);
            index++;
        }
        this.fragment = BuilderPool.ReturnBuilder(builder);
        return true;
    }

    static string Normalize(string input)
    {
        // Trims code points 0 to 32 at both ends, then removes every tab, line feed and carriage
        // return inside, so " \ta\nb " gives "ab".
        var trimmed = input.Trim(controlChars);
        var builder = BuilderPool.RentBuilder();
        var source = trimmed;
        for (var i = 0; i < source.Length;)
        {
            var c = source[i];
            if (c != '\t' && c != '\n' && c != '\r')
                builder.Append(c);
            i++;
        }
        return BuilderPool.ReturnBuilder(builder);
    }

    /// <summary>
    /// Works on UTF-8 bytes, so triplets forming a multi-byte sequence decode to one character.
    /// Each triplet is written in place and shortens the length by 2: "%41b" becomes bytes 'A','b',
    /// a length of 4 minus 2, giving "Ab".
    /// </summary>
    static string PercentDecode(string input)
    {
        var bytes = TextEncodings.Utf8NoBom.GetBytes(input);
        var length = bytes.Length;
        int readIndex = 0, writeIndex = 0;
        while (readIndex < bytes.Length)
        {
            var c = (char)bytes[readIndex];
            if (c == '%' && readIndex + 2 < bytes.Length
                && CharClassifier.IsHexDigit((char)bytes[readIndex + 1]) && CharClassifier.IsHexDigit((char)bytes[readIndex + 2]))
            {
                c = (char)((CharClassifier.HexValue((char)bytes[readIndex + 1]) * 16) + CharClassifier.HexValue((char)bytes[readIndex + 2]));
                readIndex += 2;
                length -= 2;
            }
            bytes[writeIndex++] = (byte)c;
            readIndex++;
        }
        return TextEncodings.Utf8NoBom.GetString(bytes, 0, length);
    }

    /// <summary>
    /// Writes each UTF-8 byte of the character, or of the surrogate pair at index, as '%' followed
    /// by the byte formatted with the embedded format string. It returns 1 for a pair and 0
    /// otherwise, so the caller's own increment lands after the consumed characters.
    /// </summary>
    static int PercentEncode(StringBuilder builder, string input, int index)
    {
        var count = (char.IsSurrogatePair(input, index) ? 2 : 1);
        var bytes = TextEncodings.Utf8NoBom.GetBytes(input.Substring(index, count));
        for (var i = 0; i < bytes.Length; i++)
            builder.Append('%').Append(bytes[i].ToString(EmbeddedStrings.GetString(-1352086205)));
        return count - 1;
    }

    /// <summary>
    /// Empty text is an empty host, and text wrapped in '[' and ']' is kept verbatim. Anything else
    /// is percent-decoded, converted with IdnMapping.GetAscii, rejected if the result holds one of
    /// the listed delimiter or whitespace characters, and lowercased. On each failure, result holds
    /// the raw substring.
    /// </summary>
    static bool TryConvertHost(string input, int start, int length, out string result)
    {
        if (length == 0)
        {
            result = string.Empty;
            return true;
        }

        if (length > 1 && input[start] == '[' && input[start + length - 1] == ']')
        {
            result = input.Substring(start, length);
            return true;
        }

        var decoded = ParsedUri.PercentDecode(input.Substring(start, length));
        var builder = BuilderPool.RentBuilder();
        string ascii;
        try
        {
            ascii = ParsedUri.idnMapping.GetAscii(decoded);
        }
        catch (ArgumentException)
        {
            result = input.Substring(start, length);
            return false;
        }
        for (var i = 0; i < ascii.Length; i++)
        {
            var c = ascii[i];
            switch (c)
            {
                case '\0':
                case '\t':
                case '\n':
                case '\r':
                case ' ':
                case '#':
                case '%':
                case '/':
                case ':':
                case '?':
                case '@':
                case '[':
                case '\\':
                case ']':
                    BuilderPool.ReturnBuilder(builder);
                    result = input.Substring(start, length);
                    return false;
            }
            builder.Append(char.ToLowerInvariant(c));
        }
        result = BuilderPool.ReturnBuilder(builder);
        return true;
    }

    /// <summary>
    /// While the output is a lone "0", the next digit overwrites it, so "0080" gives "80", "000"
    /// gives "0" and empty input gives "".
    /// </summary>
    static string StripLeadingZeros(string input, int start, int length)
    {
        var chars = new char[length];
        var count = 0;
        for (var stop = start + length; start < stop; ++start)
        {
            if (count == 1 && chars[0] == '0')
                chars[0] = input[start];
            else
                chars[count++] = input[start];
        }
        return new string(chars, 0, count);
    }
}
