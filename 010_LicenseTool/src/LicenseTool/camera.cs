/*
 * Static helpers that query and configure a camera's licensing plugin over HTTP, each taking the
 * camera address and an admin ID and password. Most calls go through httpRequest's GET and POST
 * helpers with the fixed paths below, while assign builds its own PUT request. The int-returning
 * methods give 0 on success and a negative code on failure, and pass their results back through
 * out parameters. getLicense instead reports a failure as a one-item list holding a message. No
 * state is shared between calls beyond these constant paths.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Xml.Linq;

using Newtonsoft.Json;  // wrapper library
using Newtonsoft.Json.Linq; // used when use newtonsoft library



namespace LicenseTool
{
    class camera
    {
        /// <summary>
        /// Request paths are appended directly to the addr argument, so addr must hold the scheme
        /// and host with no trailing path.
        /// </summary>
        static string guidApiPath = "/cgi-bin/admin/vca-api/api/hardware/guid.json";
        static string activationPath = "/cgi-bin/admin/vca-api/api/licenses/vca";
        static string licensePath = "/cgi-bin/admin/vca-api/api/licenses/vca.json";
        static string assignPath = "/cgi-bin/admin/vca-api/api/channels/0/license";
        static string getdataPath = "/cgi-bin/admin/vca/license/getdata.cgi";
        static string pluginVersionPath = "/plugin_info_list.xml";

        public static int getHwGuid(string addr, string id, string pw, out string guid)
        {
            // The helper's code is returned unchanged, so callers see its negative codes directly.
            int res = httpRequest.httpGetHelper(addr, guidApiPath, id, pw, out guid);

            return res;
        }
        public static int activateLicense(string addr, string key, string id, string pw, out string res)
        {
            string postData = "{\"license\":\"" + key + "\"}";
            string contentType = "application/json";

            int iRes = httpRequest.httpPostHelper(addr, activationPath, contentType, postData, id, pw, out res);

            return iRes;
        }
        public static int assign(string addr, string id, string pw, string index)
        {
            // The index string is sent as the raw UTF-8 body under a JSON content type, so the
            // caller must pass text already in the form the endpoint expects.
            byte[] bytepostData = Encoding.UTF8.GetBytes(index);
            string URL = addr + assignPath;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
            request.Credentials = new NetworkCredential(id, pw);
            request.Method = "PUT";
            request.Timeout = 10000;
            request.ContentType = "application/json";
            request.ContentLength = bytepostData.Length;

            Stream requestStream = request.GetRequestStream();
            requestStream.Write(bytepostData, 0, bytepostData.Length);
            requestStream.Close();

            try
            {
                // Any response that GetResponse returns without throwing counts as success and its
                // body is not read. An error status raises WebException, which gives -1.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return 0;
                }
            }
            catch (WebException error)
            {
                return -1;
            }
        }

        public static List<string> getLicense(string addr, string id, string pw)
        {
            List<string> license = new List<string>();
            string res;

            try
            {
                int i = httpRequest.httpGetHelper(addr, licensePath, id, pw, out res);
                // Helper codes are mapped as follows: -401 becomes the ID/PW message and -503 the
                // IVA message. Any other negative code is thrown and caught below, so it shows as
                // "Connection refused".
                if (i < 0)
                {
                    if (i == -401)
                    {
                        license.Clear();
                        license.Add("ID/PW is not correct");
                        return license;
                    }
                    else if (i == -503)
                    {
                        license.Clear();
                        license.Add("IVA is not running");
                        return license;
                    }
                    else
                    {
                        throw new Exception(i.ToString());
                    }
                }

                JObject objResponse = JObject.Parse(res);

                // Each top-level property of the response is one license, and its value's "name"
                // field is added after removing any literal "{,}" text. For {"a":{"name":"x"}} the
                // list is ["x"].
                foreach (var obj in objResponse.Properties())
                {
                    JProperty info = (JProperty)obj;
                    license.Add(info.First["name"].ToString().Replace("{,}", ""));
                }
            }
            catch (Exception error)
            {
                // A parse failure or a missing "name" field also lands here, and it replaces any
                // names already collected with the single message.
                license.Clear();
                license.Add("Connection refused");
            }

            return license;
        }

        public static int getPluginVersion(string addr, string id, string pw, out string version)
        {
            version = "";
            string res;

            try
            {
                httpRequest.httpGetHelper(addr, pluginVersionPath, id, pw, out res);

                XDocument xResponse = XDocument.Parse(res);

                // XDocument.Elements yields only the root element, and Element returns the first
                // matching child. So only the first plugin_info under the root is compared with
                // "VCAedge". When it doesn't match, version stays empty while 0 is still returned.
                foreach (var info in xResponse.Elements())
                {
                    if (info.Element("plugin_info").Element("name").Value.ToString() == "VCAedge")
                    {
                        version = info.Element("plugin_info").Element("version").Value.ToString();
                    }
                }
            }
            catch (Exception error)
            {
                return -1;
            }

            return 0;
        }

        public static int getDeviceInfo(string addr, string id, string pw, out string mac, out string model, out string firmware)
        {
            model = "";
            mac = "";
            firmware = "";
            string sRes;

            
            try
            {
                int iRes = httpRequest.httpGetHelper(addr, getdataPath, id, pw, out sRes);
                if(iRes < 0)
                {
                    throw new Exception();
                }

                // The reply is a ';'-separated list of key=value pieces. Each piece is tested by
                // substring in the order model_name, mac, fw_info, so a piece that matches more
                // than one key goes to the first.
                string[] token = sRes.Split(new char[] { ';' });

                foreach(string param in token)
                {
                    if (param.Contains("model_name"))
                    {
                        // Only the text between the first and second '=' is kept, with single
                        // quotes stripped: "model_name='X1'" gives X1, and "a=b=c" gives b.
                        string[] params_token = param.Split(new char[] { '=' });
                        if(params_token.Length >= 2)
                        {
                            model = params_token[1].Replace("'", "");
                        }
                    }
                    else if(param.Contains("mac"))
                    {
                        string[] params_token = param.Split(new char[] { '=' });
                        if (params_token.Length >= 2)
                        {
                            mac = params_token[1].Replace("'", "");
                        }
                    }
                    else if(param.Contains("fw_info"))
                    {
                        string[] params_token = param.Split(new char[] { '=' });
                        if(params_token.Length >= 2)
                        {
                            firmware = params_token[1].Replace("'", "");
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // A negative helper code ends here with -1, leaving all three outputs empty.
                return -1;
            }

            return 0;
        }
    }
}
