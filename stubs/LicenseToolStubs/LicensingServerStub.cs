// Stand-in for the licensing server that LicenseTool (010) activates licence keys with. It
// answers the health check at /abc, and refuses every activation at /vca/activate with a
// negative error and an error_string, as it knows no licence keys. It is no part of the program.
using System;
using System.Collections.Specialized;
using System.Net;
using System.Web;

using Newtonsoft.Json.Linq;

namespace LicenseToolStubs
{
    public class LicensingServerStub : StubServer
    {
        public LicensingServerStub(int port) : base(port)
        {
        }

        protected override string Handle(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "GET" && path == "/abc")
            {
                return "ok";
            }
            if (request.HttpMethod == "POST" && path == "/vca/activate")
            {
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                response.StatusCode = 403;
                response.ContentType = "application/json";
                if (string.IsNullOrEmpty(form["guid"]) || string.IsNullOrEmpty(form["mac"]) || string.IsNullOrEmpty(form["license_value"]))
                {
                    return refusal(-2, "guid, mac and license_value are required");
                }
                return refusal(-3, "licence key " + form["license_value"] + " is not valid for " + form["guid"]);
            }
            response.StatusCode = 404;
            return "not found";
        }

        static string refusal(int error, string text)
        {
            return new JObject(new JProperty("error", error), new JProperty("error_string", text)).ToString();
        }
    }
}
