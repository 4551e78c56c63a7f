/*
 * Sends a license key, with a camera's hardware GUID and MAC, to a licensing server and returns
 * the activation token it issues; a separate method checks that the server is reachable. The
 * server base address comes from the serverAddr app setting when one is present. The enum indexes
 * the path table, so ACTIVATE selects "/vca/activate". Results follow the server's JSON error
 * field: a negative value means failure, with error_string as the message.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Configuration;

using Newtonsoft.Json;  // wrapper library
using Newtonsoft.Json.Linq; // used when use newtonsoft library

namespace LicenseTool
{
    class server
    {
        // The App.config setting serverAddr may point at another licensing server.
        static string serverAddr = ConfigurationManager.AppSettings["serverAddr"] ?? "https://licensing.example";
        /// <summary>
        /// Indexed by apiPath values, so the order of this array must match the enum's order.
        /// </summary>
        static string[] path = { "/vca/purchase", "/vca/activate", "/vca/deactivate" }; 
        
        public enum apiPath
        {
            PERCHASE = 0,
            ACTIVATE,
            DEACTIVATE
        }

        public static int healthCheck()
        {
            // Only an HTTP 200 counts as healthy. GetResponse raises WebException for error
            // statuses and any other non-200 status is turned into one, so both cases give -1.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serverAddr + "/abc");
            req.Method = "GET";

            try
            {
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    if (resp.StatusCode != HttpStatusCode.OK)
                    {
                        throw new WebException();
                    }
                }
            }
            catch (WebException error)
            {
                return -1;
            }

            return 0;
        }

        public static int getActivationCode(string guid, string mac, string key, out string res)
        {
            // The form body is guid=…&email_address=&comments=tag12345&license_value=…&mac=…, with
            // double quotes stripped from the GUID.
            string postData = "guid=" + guid.Replace("\"", "");
            postData += "&";
            postData += "email_address=";
            postData += "&";
            postData += "comments=tag12345";
            postData += "&";
            postData += "license_value=" + key;
            postData += "&";
            postData += "mac=" + mac;

            byte[] bytepostData = Encoding.UTF8.GetBytes(postData);
            string URL = serverAddr + path[(int)apiPath.ACTIVATE];

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(URL);
            req.ContentType = "application/x-www-form-urlencoded";
            req.Method = "POST";
            req.Timeout = 10000;
            req.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/44.0.2403.155 Safari/537.36";
            req.ContentLength = bytepostData.Length;

            Stream requestStream = req.GetRequestStream();
            requestStream.Write(bytepostData, 0, bytepostData.Length);
            requestStream.Close();

            try
            {
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();

                using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                {
                    string result = reader.ReadToEnd();
                    dynamic objRes = JObject.Parse(result);

                    // The server's error field is returned as the result code. When it is
                    // negative, res carries error_string; otherwise res carries token_code.
                    if (objRes.error < 0)
                    {
                        res = objRes.error_string;
                        return objRes.error;
                    }
                    else
                    {
                        res = objRes.token_code;
                        return objRes.error;
                    }
                }
            }
            catch (WebException error)
            {
                // With no response, as after a timeout or a name-resolution failure, there is no
                // body to read, so "error" and -1 are returned.
                HttpWebResponse httpRes = (HttpWebResponse)error.Response;
                if (httpRes == null)
                {
                    res = "error";
                    return -1;
                }

                Stream dataStream = httpRes.GetResponseStream();
                if (error.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpStatusCode status = ((HttpWebResponse)error.Response).StatusCode;
                }

                StreamReader reader = new StreamReader(dataStream);
                string result = reader.ReadToEnd();
                reader.Close();
                dataStream.Close();

                // An error status may still carry the same JSON as a success reply. If so, its
                // error and error_string are passed back; otherwise the method returns "error" and
                // -1.
                try
                {
                    dynamic objResponse = JObject.Parse(result);
                    res = objResponse.error_string;
                    return objResponse.error;
                }
                catch (Exception e)
                {
                    res = "error";
                    return -1;
                }
            }
        }
    }
}
