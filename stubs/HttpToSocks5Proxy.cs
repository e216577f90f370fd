// Stand-in for MihaZupan.HttpToSocks5Proxy (not served here): an IWebProxy for a SOCKS5 host and
// port that hands on to .NET's own socks5:// proxy support.
using System;
using System.Net;

namespace MihaZupan
{
    public class HttpToSocks5Proxy : IWebProxy
    {
        private readonly WebProxy proxy;

        public HttpToSocks5Proxy(string socks5Hostname, int socks5Port)
        {
            proxy = new WebProxy("socks5://" + socks5Hostname + ":" + socks5Port);
        }

        public ICredentials Credentials
        {
            get { return proxy.Credentials; }
            set { proxy.Credentials = value; }
        }

        public Uri GetProxy(Uri destination)
        {
            return proxy.GetProxy(destination);
        }

        public bool IsBypassed(Uri host)
        {
            return proxy.IsBypassed(host);
        }
    }
}
