/*
 * Stand-in for the maker's licence server, which can't be had. It listens on 127.0.0.1 and a free
 * port until disposed. It holds no private key, so it refuses every request: the reply is a licence
 * document that names the fingerprint, licence code and e-mail it was asked for, with an <error>
 * and a <signature> that holds only a SHA-256 digest of the document, which no RSA check accepts.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace WELNEVEL.NAVIS.Commons.Stubs
{
    public sealed class LicenseServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public LicenseServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var prefix = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            UriPattern = prefix + "service.php?fp={0}&lc={1}";
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The server URL with {0} for the fingerprint and {1} for the licence code, as
        /// LicenseManager expects it.
        /// </summary>
        public string UriPattern { get; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                var query = context.Request.QueryString;
                var license = new XElement("license",
                    new XAttribute("fingerprint", query["fp"] ?? string.Empty),
                    new XAttribute("guid", query["lc"] ?? string.Empty),
                    new XAttribute("email", query["em"] ?? string.Empty),
                    new XElement("error", "Refused: this licence server holds no key and issues no licence."));
                using (var sha = SHA256.Create())
                {
                    var digest = sha.ComputeHash(Encoding.UTF8.GetBytes(license.ToString(SaveOptions.DisableFormatting)));
                    license.Add(new XElement("signature", Convert.ToBase64String(digest)));
                }

                var body = Encoding.UTF8.GetBytes(license.ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
