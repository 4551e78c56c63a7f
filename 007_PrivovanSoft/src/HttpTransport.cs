using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

internal sealed class HttpTransport : AsyncResolverBase
{
    private TimeSpan _timeOut;
    
    private readonly Action<HttpWebRequest> _intercept;
    
    private readonly Dictionary<string, string> _headers;

  
    /// <summary>
    /// Initializes a new instance of the <see cref="HttpTransport"/> class.
    /// </summary>
    /// <param name="useragent">
    /// The useragent.
    /// </param>
    /// <param name="requestCallback">
    /// Intercepts the HttpRequest to enable more filtering options.
    /// </param>
    public HttpTransport(string useragent = null, Action<HttpWebRequest> requestCallback = null)
    {
        _timeOut = new TimeSpan(0, 0, 0, 45); //45 sec;
        // A no-op is substituted for a null callback so the executor can always invoke it.
        _intercept = requestCallback ?? (_ => { });
        _headers = new Dictionary<string, string> { 
            { StringKeys.StringConstant32, useragent ?? DEFAULT_USER_AGENT },
            { StringKeys.StringConstant12, "gzip, deflate" }
             };
    }

    /// <summary>
    /// Gets the Outgoing headers collection.
    /// </summary>
    public IDictionary<string, string> GetHeaders()
    {
        return _headers;
    }
    
    static string version = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttribute<System.Reflection.AssemblyFileVersionAttribute>().Version;
    private static readonly string DEFAULT_USER_AGENT = "PrivovanSoft.HtmlRenderer." + version;
    
    /// <summary>
    /// Gets or sets time when request timeout.
    /// </summary>
    public TimeSpan GetTimeout()
    {
        return _timeOut;
    }
    public void SetTimeout(TimeSpan value)
    {
        _timeOut = value;
    }

    private static readonly Dictionary<string, PropertyInfo> webrequestMap = new Dictionary<string, PropertyInfo>();
    private static readonly List<string> failedRequestPropertyNames = new List<string>();

    public override bool IsValid(string url)
    {
        return StringUtil.MatchesAny(url, NameFilterLists.TokenA, NameFilterLists.TokenB);
    }

    protected override async Task<ClientResponse> ResolveCore(ClientRequest context, CancellationToken cancellationToken)
    {
        //We use this to set a deadline on the request in case some broke ass webpage does something wrong with it making it hang for a really long time
        //Also supports a manually passed through cancellation token.
        using var cancelSource = new CancellationTokenSource(_timeOut);
        var c = new RequestExecutor(context, GetHeaders(), _intercept);
        // The caller's token is linked to the timeout source, so whichever fires first cancels the
        // request. Disposing the registration keeps the caller's token from holding this source
        // after the call.
        using (cancellationToken.Register(cancelSource.Cancel))
            return await c.ExecuteAsync(cancelSource.Token).ConfigureAwait(false);
    }

    private static void ApplyInternalLimit(HttpWebRequest request)
    {
        // Reads a non-public field of the request through reflection and, when it exists, sets an
        // Int32 property on it to 1024. Both the field and the property names come from
        // EmbeddedStrings, and either lookup may return null, so the step silently does nothing
        // when the runtime lacks them.
        object target = typeof(HttpWebRequest).GetField(EmbeddedStrings.GetString(-1352070437))?.GetValue(request);
        if (target != null)
            target.GetType().GetProperty(EmbeddedStrings.GetString(-1352070457))?.SetValue(target, 1024, null);
    }

    private sealed class RequestExecutor
    {
        private static MethodInfo cookieCanonicalizeMethod;
        private readonly CookieContainer _wrCookies;
        private readonly IDictionary<string, string> _extraHeaders;
        private readonly HttpWebRequest _wr;
        private readonly ClientRequest _context;
        private readonly byte[] _buffer;
        private readonly Cookie[] _baselineCookies;

        /// <param name="context">The context for the request.</param>
        /// <param name="extraHeaders">The headers to include with the request.</param>
        /// <param name="intercept">Callback to allow for last minute HttpWebRequest modifications.</param>
        public RequestExecutor(ClientRequest context, IDictionary<string, string> extraHeaders, Action<HttpWebRequest> intercept)
        {
            _wrCookies = new CookieContainer();
            _extraHeaders = extraHeaders;
            _context = context;

            //convert http context to the web request.
            _wr = WebRequest.Create((Uri)context.Options()) as HttpWebRequest;

            //set default properties
            _wr.CookieContainer = _wrCookies;
            // The method enum name is uppercased, for example Post becomes POST.
            _wr.Method = context.Profile().ToString().ToUpperInvariant();

            //set up the data
            _buffer = new byte[4096];

            SetupHeaders(context);

            SetupCookies();

            SetDefaults();

            // Runs last, so the callback sees and can override every header, cookie and default
            // set above.
            intercept(_wr);

            _baselineCookies = _wrCookies.GetCookies((Uri)context.Options()).OfType<Cookie>().ToArray();
        }

        /// <summary>
        /// Process the async request and return a task for the HtmlResponse.
        /// </summary>
        public async Task<ClientResponse> ExecuteAsync(CancellationToken token)
        {
            // Cancelling the token aborts the request, so both the pending request stream and the
            // pending response end with a WebException.
            using (token.Register(_wr.Abort))
            {
                //if post data gets it ready to send.
                if (_context.Profile() == HttpMethod.Post || _context.Profile() == HttpMethod.Put)
                {
                    using (var stream = await Task.Factory.FromAsync(_wr.BeginGetRequestStream, _wr.EndGetRequestStream, null).ConfigureAwait(false))
                        CopyStream(stream);
                }

                WebResponse response;
                try
                {
                    //Here's where it actually makes the request and throws a webexception for nonsuccess HTTPstatuses such as 404 or whatever.
                    response = await Task.Factory.FromAsync(_wr.BeginGetResponse, _wr.EndGetResponse, null).ConfigureAwait(false);
                }
                catch (WebException webex)
                {
                    // A non-success status still carries a response, which is returned as a normal
                    // result. When the request never got a reply, Response is null here.
                    response = webex.Response;
                }
                // Called after the response or the WebException's response has been obtained, and
                // on every path, including when the response is null.
                ApplyInternalLimit(_wr);
                return CreateResult(response as HttpWebResponse);
            }
        }

        private HttpReply CreateResult(HttpWebResponse response)
        {
            if (response != null)
            {               
                // Cookies already in the container for the request URI before the response, used
                // as the baseline for working out which cookies the response added.
                var cookies = _baselineCookies;
                // Set difference against the baseline; Cookie equality is by name, domain, path
                // and version, so a cookie whose value changed but keeps those fields is not
                // counted as new.
                var newCookies =
                    _wrCookies.GetCookies(response.ResponseUri).OfType<Cookie>().Except(cookies).ToArray();
                
                var respHeaders = response.Headers.AllKeys.Select(n => new KeyValuePair<string, string>(n, response.Headers[n]));
                var result = new HttpReply();
                result.SetResponseStream(response.GetResponseStream());
                result.SetStatusCode(response.StatusCode);
                result.SetContent(ParsedUri.FromUri(response.ResponseUri));
                foreach (var header in respHeaders)
                    result.Headers().Add(header.Key, header.Value);
                if (newCookies.Length > 0)
                    result.Headers()[StringKeys.StringConstant52] = String.Join("; ", newCookies.Select(CookieStr));
                
                return result;
            }            
            // Null is returned when the request failed without any response, for example on DNS
            // failure, a timeout or an abort through the token.
            return null;            
        }

      
        private static string CookieStr(Cookie cookie)
        {
            // The lookup is cached in a static field without locking; concurrent first calls may
            // each do the lookup, which only repeats the same work. If neither method name exists,
            // the Invoke below throws NullReferenceException.
            if (cookieCanonicalizeMethod == null)
            {
                //caching Cookie ToString method as an internal method and it's exposed as protected normally.
                var methods = typeof(Cookie).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var privateCanonicalizeMethod =
                    methods.FirstOrDefault(m => m.Name.Equals("getCookieInternal"));

                cookieCanonicalizeMethod = privateCanonicalizeMethod ??
                                           methods.FirstOrDefault(
                                               m => m.Name.Equals("ToServerString"));
            }

            return cookieCanonicalizeMethod.Invoke(cookie, null).ToString();
        }
        

        /// <summary>
        /// Sets a header value of a restricted header with type-checking by mapping the setter to the restricted header to the 
        /// correct interface on HttpWebRequest
        /// </summary>
        private void SetRestrictedHeader(string forHeader, string value)
        {
            // Restricted headers cannot be set through Headers[]; each is routed to its typed
            // property, either directly or by reflection through SetProperty.
            if (StringUtil.AreEqual(forHeader, StringKeys.StringConstant10))
                _wr.Accept = value;
            else if (StringUtil.AreEqual(forHeader, StringKeys.StringConstant05))
                _wr.ContentType = value;
            else if (StringUtil.AreEqual(forHeader, StringKeys.StringConstant17))
                SetProperty(StringKeys.StringConstant17, value);
            else if (StringUtil.AreEqual(forHeader, StringKeys.StringConstant06))
                SetProperty(StringKeys.StringConstant06, DateTime.Parse(value, CultureInfo.InvariantCulture));
            else if (StringUtil.AreEqual(forHeader, StringKeys.StringConstant19))
                SetProperty(StringKeys.StringConstant19, value);
            else if (StringUtil.AreEqual(forHeader, StringKeys.StringConstant21))
                SetProperty(EmbeddedStrings.GetString(-1352070622), DateTime.Parse(value, CultureInfo.InvariantCulture));
            else if (StringUtil.AreEqual(forHeader, StringKeys.StringConstant29))
                SetProperty(StringKeys.StringConstant29, value);
            else if (StringUtil.AreEqual(forHeader, StringKeys.StringConstant32))
                SetProperty(EmbeddedStrings.GetString(-1352070580), value);
            else
                if (!StringUtil.AreEqual(forHeader, StringKeys.StringConstant02) && !StringUtil.AreEqual(forHeader, StringKeys.StringConstant28)
                    && !StringUtil.AreEqual(forHeader, StringKeys.StringConstant03) && !StringUtil.AreEqual(forHeader, StringKeys.StringConstant56))
                    _wr.Headers[forHeader] = value;
        }

        /// <summary>
        /// Sets up HTTP specific headers.
        /// </summary>
        private void SetupHeaders(ClientRequest context)
        {
            // Default headers are applied first and caller headers second, so a caller value for
            // the same key overwrites the default.
            foreach (var header in _extraHeaders)
                SetRestrictedHeader(header.Key, header.Value);

            foreach (var header in context.Headers())
            {
                // The cookie header is skipped here because SetupCookies applies it through the
                // cookie container.
                if (StringUtil.AreEqual(header.Key, StringKeys.StringConstant16))
                    continue;

                SetRestrictedHeader(header.Key, header.Value);
            }
        }

        /// <summary>
        /// Setup header cookies.
        /// </summary>
        private void SetupCookies()
        {
            var cookies = CollectionExtensions.GetValueOrDefault<string, string>(_context.Headers(), StringKeys.StringConstant16, string.Empty);

            // SetCookies expects Set-Cookie syntax with commas between cookies, so semicolons are
            // turned into commas. An empty string adds no cookie.
            _wrCookies.SetCookies(_wr.RequestUri, cookies.Replace(';', ','));
        }

        /// <summary>
        /// Sets up basic default properties.
        /// </summary>
        private void SetDefaults()
        {
            SetProperty("MaximumAutomaticRedirections", 3);
            // Redirects are not followed, so the 3xx response itself is returned to the caller.
            SetProperty("AllowAutoRedirect", false);
        }

        /// <summary>
        /// Sets up the request for POST and PUT requests.
        /// </summary>
        private void CopyStream(Stream requestStream)
        {
            var dataStream = _context.Body();
            // A null body sends an empty request. Otherwise the body is copied in 4096-byte chunks
            // until Read returns 0.
            while (dataStream != null)
            {
                int readLength = dataStream.Read(_buffer, 0, 4096);
                if (readLength == 0)
                    break;
                
                requestStream.Write(_buffer, 0, readLength);
            }
        }


        /// <summary>
        /// Easily set any property on an HttpWebRequest.
        /// </summary>
        private void SetProperty(string name, object value)
        {
            PropertyInfo prop;
            lock (webrequestMap)
            {
                // Lookups, including a null result for a missing property, are cached per name
                // across all instances; the lock protects the shared dictionary.
                if (!webrequestMap.TryGetValue(name, out prop))
                {
                    prop = _wr.GetType().GetProperty(name);
                    webrequestMap.Add(name, prop);
                }
            }

            // A name whose setter once threw is never tried again by any instance. This check
            // reads the list without taking its lock.
            if (!failedRequestPropertyNames.Contains(name))
            {
                if (prop != null && prop.CanWrite)
                {
                    try
                    {
                        prop.SetValue(_wr, value, null);
                    }
                    catch (Exception _)
                    {
                        //failed to set value.
                        // mark as cant set so we don't waste our time for all future attempts.
                        lock (failedRequestPropertyNames)
                            if (!failedRequestPropertyNames.Contains(name))
                                failedRequestPropertyNames.Add(name);
                    }
                }
            }
        }
    }
}
