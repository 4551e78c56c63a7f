// Stand-in for a network camera with its video analytics plugin, as LicenseTool (010) calls it:
// device data, hardware GUID, plugin list, licences (kept, and added by activation) and the
// channel's licence. Every request needs the camera's ID and PW (HTTP Basic), else 401. The
// analytics API answers 503 while no VCAedge plugin is installed. It is no part of the program.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;

using Newtonsoft.Json.Linq;

namespace LicenseToolStubs
{
    public class CameraStub : StubServer
    {
        const string apiPath = "/cgi-bin/admin/vca-api/api";

        readonly string id;
        readonly string pw;
        readonly object gate = new object();

        public string Guid = System.Guid.NewGuid().ToString().ToUpperInvariant();
        public string Mac;
        public string Model = "STUB-CAM";
        public string Firmware = "1.0.0";
        /// <summary>Installed plugins as name and version.</summary>
        public List<KeyValuePair<string, string>> Plugins = new List<KeyValuePair<string, string>>();
        /// <summary>Licences by index; activation adds one named by the activation code.</summary>
        public List<string> Licenses = new List<string>();
        /// <summary>Index of the licence assigned to channel 0, or -1.</summary>
        public int AssignedLicense = -1;

        public CameraStub(int port, string id, string pw) : base(port)
        {
            this.id = id;
            this.pw = pw;
            // A locally administered MAC taken from the GUID.
            Mac = "02:" + Guid.Substring(0, 2) + ":" + Guid.Substring(2, 2) + ":" + Guid.Substring(4, 2) + ":" + Guid.Substring(6, 2) + ":" + Guid.Substring(9, 2);
            Plugins.Add(new KeyValuePair<string, string>("VCAedge", "1.0.0"));
        }

        protected override string Handle(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            if (!authorized(request.Headers["Authorization"]))
            {
                response.StatusCode = 401;
                response.AddHeader("WWW-Authenticate", "Basic realm=\"camera\"");
                return "ID/PW is not correct";
            }

            string path = request.Url.AbsolutePath;
            lock (gate)
            {
                if (request.HttpMethod == "GET" && path == "/cgi-bin/admin/vca/license/getdata.cgi")
                {
                    return "model_name='" + Model + "';mac='" + Mac + "';fw_info='" + Firmware + "'";
                }
                if (request.HttpMethod == "GET" && path == "/plugin_info_list.xml")
                {
                    StringBuilder xml = new StringBuilder("<plugin_info_list>");
                    foreach (KeyValuePair<string, string> plugin in Plugins)
                    {
                        xml.Append("<plugin_info><name>" + SecurityElement.Escape(plugin.Key) + "</name><version>" + SecurityElement.Escape(plugin.Value) + "</version></plugin_info>");
                    }
                    return xml.Append("</plugin_info_list>").ToString();
                }
                if (path.StartsWith(apiPath + "/"))
                {
                    if (!Plugins.Exists(p => p.Key == "VCAedge"))
                    {
                        response.StatusCode = 503;
                        return "analytics plugin is not running";
                    }
                    return analytics(request.HttpMethod, path.Substring(apiPath.Length), body, response);
                }
            }
            response.StatusCode = 404;
            return "not found";
        }

        string analytics(string method, string path, string body, HttpListenerResponse response)
        {
            if (method == "GET" && path == "/hardware/guid.json")
            {
                return new JValue(Guid).ToString(Newtonsoft.Json.Formatting.None);
            }
            if (method == "GET" && path == "/licenses/vca.json")
            {
                JObject list = new JObject();
                for (int i = 0; i < Licenses.Count; i++)
                {
                    list[i.ToString()] = new JObject(new JProperty("name", Licenses[i]));
                }
                return list.ToString();
            }
            if (method == "POST" && path == "/licenses/vca")
            {
                string code = (string)parse(body)?["license"];
                if (string.IsNullOrEmpty(code))
                {
                    response.StatusCode = 400;
                    return "license is missing";
                }
                Licenses.Add(code);
                return (Licenses.Count - 1).ToString();
            }
            if (method == "PUT" && path == "/channels/0/license")
            {
                int index;
                if (!int.TryParse(body.Trim(), out index) || index < 0 || index >= Licenses.Count)
                {
                    response.StatusCode = 400;
                    return "no such licence";
                }
                AssignedLicense = index;
                return "{}";
            }
            response.StatusCode = 404;
            return "not found";
        }

        static JObject parse(string body)
        {
            try
            {
                return JObject.Parse(body);
            }
            catch (Exception)
            {
                return null;
            }
        }

        bool authorized(string header)
        {
            if (header == null || !header.StartsWith("Basic "))
            {
                return false;
            }
            try
            {
                string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6)));
                return pair == id + ":" + pw;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
