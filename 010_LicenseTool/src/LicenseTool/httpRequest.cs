using System;
using System.IO;
using System.Net;
using System.Text;

namespace LicenseTool
{
    /// <summary>
    /// HTTP calls to the camera with the camera's ID and PW as credentials. The helpers return 0
    /// on success, the negative HTTP status when the camera answers with an error status (such as
    /// -401 or -503), and -1 when no answer is had. body holds the text the camera sent, or "".
    /// </summary>
    class httpRequest
    {
        public static int httpGetHelper(string addr, string path, string id, string pw, out string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(addr + path);
            request.Credentials = new NetworkCredential(id, pw);
            request.Method = "GET";
            request.Timeout = 10000;

            return getResponse(request, out body);
        }

        public static int httpPostHelper(string addr, string path, string contentType, string data, string id, string pw, out string body)
        {
            byte[] bytepostData = Encoding.UTF8.GetBytes(data);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(addr + path);
            request.Credentials = new NetworkCredential(id, pw);
            request.Method = "POST";
            request.Timeout = 10000;
            request.ContentType = contentType;
            request.ContentLength = bytepostData.Length;

            try
            {
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytepostData, 0, bytepostData.Length);
                }
            }
            catch (WebException error)
            {
                body = "";
                return -1;
            }

            return getResponse(request, out body);
        }

        static int getResponse(HttpWebRequest request, out string body)
        {
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    body = reader.ReadToEnd();
                    return 0;
                }
            }
            catch (WebException error)
            {
                HttpWebResponse response = error.Response as HttpWebResponse;
                if (response == null)
                {
                    body = "";
                    return -1;
                }

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    body = reader.ReadToEnd();
                }
                return -(int)response.StatusCode;
            }
        }
    }
}
