// Stand-in for the activation server (a licence server), which it is not: it listens on
// 127.0.0.1 only, answers the address lookup with the caller's address and refuses every
// activation. It grants nothing and makes no keys, records or expiry dates.
// Usage: ActivationServer <port>
using System;
using System.Net;
using System.Text;

namespace ActivationServer
{
    public static class Program
    {
        private const string Refusal = "{\"te_status\": false, \"te_message\": \"Activation refused: this server grants no activation.\"}";

        public static void Main(string[] args)
        {
            Serve(Start(args[0]));
        }

        public static HttpListener Start(string port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            return listener;
        }

        public static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                HttpListenerResponse response = context.Response;
                string path = request.Url.AbsolutePath;
                string body;
                if (request.HttpMethod == "GET" && path == "/ip")
                {
                    response.ContentType = "text/plain";
                    body = request.RemoteEndPoint.Address.ToString();
                }
                else if (request.HttpMethod == "POST" && path == "/activate")
                {
                    response.ContentType = "application/json";
                    body = Refusal;
                }
                else
                {
                    response.StatusCode = 404;
                    body = "Not found";
                }
                byte[] data = Encoding.UTF8.GetBytes(body);
                response.ContentLength64 = data.Length;
                response.OutputStream.Write(data, 0, data.Length);
                response.Close();
            }
        }
    }
}
