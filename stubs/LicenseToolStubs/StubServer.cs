// Stand-in support: a small HTTP server on 127.0.0.1 that the camera and licensing server
// stand-ins for LicenseTool build on. It is no part of the program.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LicenseToolStubs
{
    public abstract class StubServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        /// <summary>Base address such as http://127.0.0.1:8081, without a closing slash.</summary>
        public string Address { get; private set; }

        /// <summary>Starts listening on 127.0.0.1 at port, or at a free port when port is 0.</summary>
        protected StubServer(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Address = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            Thread thread = new Thread(serve);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>Answers one request: fills status and returns the body text.</summary>
        protected abstract string Handle(HttpListenerRequest request, string body, HttpListenerResponse response);

        void serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string answer;
                try
                {
                    answer = Handle(context.Request, body, context.Response);
                }
                catch (Exception error)
                {
                    context.Response.StatusCode = 500;
                    answer = error.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
                try
                {
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
