/*
 * Requests RFC 3161 timestamp tokens from a time-stamp authority over HTTP. The hash algorithm,
 * credentials, proxy and client certificate are held in fields set through the setters and read on
 * each request. RequestTimeStamp hashes the content, posts the query, checks the reply step by
 * step and returns the encoded token. EstimateTokenSize sizes a token by performing one real
 * request.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Security.Certificates;
using Org.BouncyCastle.X509;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Utilities;
using System.Linq;
using Org.BouncyCastle.Utilities.Collections;

    internal sealed class TimeStampClient
    {
        readonly string _url;
        string _productName;
        string _productVersion;
        CertificateSource _certificate;
        HashAlgorithm _hashAlgorithm;
        private string _userName;
        private IWebProxy _proxy;
        private string _password;

        public TimeStampClient(
            String url
        )
        {
            if (url == null)
                throw new ArgumentNullException(nameof(url));
            this._url = url;

            // Defaults come from the assembly holding Document4: its name and its version, which
            // becomes null when the version is null, plus SHA512 as the hash.
            var assembly = typeof(Document4).Assembly;

            this.SetProductName(assembly.GetName().Name);
            var ver = assembly.GetName().Version;
            this.SetProductVersion(ver?.ToString());
            this.SetHashAlgorithm(HashAlgorithm.SHA512);
        }

        public String GetEndpoint()
        {
            return _url;
        }

        public string GetProductName()
        {
            return _productName;
        }

        public void SetProductName(string productName)
        {
            _productName = productName;
        }

        public string GetProductVersion()
        {
            return _productVersion;
        }

        public void SetProductVersion(String productVersion)
        {
            this._productVersion = productVersion;
        }

        public CertificateSource GetClientCertificate()
        {
            return _certificate;
        }

        public void SetClientCertificate(CertificateSource certificate)
        {
            this._certificate = certificate;
        }

        public HashAlgorithm GetHashAlgorithm()
        {
            return _hashAlgorithm;
        }

        public void SetHashAlgorithm(HashAlgorithm hashAlgorithm)
        {
            this._hashAlgorithm = hashAlgorithm;
        }

        public string GetUserName()
        {
            return this._userName;
        }

        public void SetUserName(string value)
        {
            this._userName = value;
        }

        public IWebProxy GetProxy()
        {
            return this._proxy;
        }

        public void SetProxy(IWebProxy value)
        {
            this._proxy = value;
        }

        public string GetPassword()
        {
            return this._password;
        }

        public void SetPassword(string value)
        {
            this._password = value;
        }

        /// <summary>
        /// Sends a real request over a one-byte stream and adds 50 bytes of slack, so it needs the
        /// network and fails as RequestTimeStamp does; a 4000-byte token gives 4050.
        /// </summary>
        internal int EstimateTokenSize()
        {
            using var stream = new MemoryStream([1]);
            byte[] token = this.RequestTimeStamp(stream);
            return token.Length + 50;
        }

        /// <summary>
        /// Gets RFC 3161 timestamp from the Time-Stamp Authority.
        /// </summary>
        /// <param name="content">Content to compute the timestamp over.</param>
        /// <returns>RFC 3161 timestamp as a byte array.</returns>
        /// <exception cref="InvalidOperationException">Unable to obtain the timestamp from the Time-Stamp Authority.</exception>
        public byte[] RequestTimeStamp(Stream content)
        {
            // The request looks up its OID from the algorithm's ToString name, so that name must
            // be one that BouncyCastle's DigestUtilities knows.
            byte[] digest = DigestHelper.Z(DigestHelper.Z(content, GetHashAlgorithm()));

            TimeStampRequestGenerator timeStampRequestGenerator = new TimeStampRequestGenerator();

            // Asking for the certificate makes the TSA include its signing certificate in the
            // token, which the signer-certificate lookup near the end depends on.
            timeStampRequestGenerator.SetCertReq(true);
            TimeStampRequest timeStampRequest = timeStampRequestGenerator.Generate(
                        DigestUtilities.GetObjectIdentifier(GetHashAlgorithm().ToString()), digest, null);

            // Message to send.
            HttpClientHandler httpClientHandler = new HttpClientHandler();

            httpClientHandler.Proxy = GetProxy();
            // The proxy is used only when one is set; credentials are always attached, even with a
            // null user name and password.
            httpClientHandler.UseProxy = GetProxy() is not null;
            httpClientHandler.Credentials = new System.Net.NetworkCredential(GetUserName(), GetPassword());
            if (GetClientCertificate() != null)
            {
                // The certificate is converted from its BouncyCastle form to a .NET certificate
                // for TLS client authentication.
                httpClientHandler.ClientCertificates.Add(DotNetUtilities.ToX509Certificate(GetClientCertificate().Z().msp()));
            }
            using var client = new HttpClient(httpClientHandler);
            // Message to receive.
            using var request = new HttpRequestMessage(HttpMethod.Post, GetEndpoint());
            request.Content = new ByteArrayContent(timeStampRequest.GetEncoded());
            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/timestamp-query");

            // Blocks on the async send, so network errors surface wrapped in an
            // AggregateException.
            using var response = client.SendAsync(request).Result;

            // The status, header, media type and body checks below each throw
            // InvalidOperationException with their own message.
            if (!response.IsSuccessStatusCode)
            {
                throw new InvalidOperationException(string.Format("Invalid response from the TSA: {0}", response.ReasonPhrase));
            }

            if (!response.Content.Headers.TryGetValues("Content-Type", out var contentTypeValues) || contentTypeValues.Count() == 0)
            {
                throw new InvalidOperationException("Content type is not specified.");
            }

            // StartsWith lets content types with trailing parameters still pass.
            if (!contentTypeValues.First().StartsWith("application/timestamp-reply"))
            {
                throw new InvalidOperationException(string.Format("Unsupported content type: {0}", contentTypeValues.First()));
            }

            var contentArray = response.Content.ReadAsByteArrayAsync().Result;

            if (contentArray.Length == 0)
            {
                throw new InvalidOperationException("No data returned from the TSA.");
            }

            var timeStampResponse = new TimeStampResponse(contentArray);

            // Validate compares the reply with the request before the status is read; only status
            // 0, granted, passes, so 1, granted with modifications, is rejected too.
            timeStampResponse.Validate(timeStampRequest);
            if (timeStampResponse.Status != 0)
            {
                throw new InvalidOperationException(string.Format("Unable to get the timestamp. Response status: {0}", timeStampResponse.Status));
            }

            var token = timeStampResponse.TimeStampToken;

            //verify that we have a valid TSA certificate in the response

            Org.BouncyCastle.X509.X509Certificate validTsaCertificate = token.GetCertificates("Collection").GetMatches(token.SignerID).Cast<Org.BouncyCastle.X509.X509Certificate>().FirstOrDefault();

            // The certificate is picked from the token's own certificate store by signer ID;
            // without a match the token is rejected.
            if (validTsaCertificate == null)
            {
                throw new InvalidOperationException("TSA certificate not found.");
            }

            // Get TimeStampToken bytes.
            return token.GetEncoded();
        }
    }
