using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ObveRo.Tests
{
    /// <summary>
    /// Pages written to a folder of the tests, and an HTTP server on 127.0.0.1 that serves them. A path that is
    /// no file is answered with a page titled "Answer" that shows the request; /secure/ asks for Basic authorisation.
    /// The last request to each path is kept, with its authorisation.
    /// </summary>
    public sealed class PageServer
    {
        /// <summary>
        /// One instance for the whole test run, so every test shares one folder, one port and one
        /// set of last requests.
        /// </summary>
        public static readonly PageServer Shared = new PageServer();
        /// <summary>
        /// A new GUID folder per run keeps files from earlier runs from being served.
        /// </summary>
        public readonly string sRoot = Path.Combine(Path.GetTempPath(), "obvero-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string sBaseUrl;
        public readonly ConcurrentDictionary<string, string> htLastRequests = new ConcurrentDictionary<string, string>();
        private readonly HttpListener listener = new HttpListener();

        private PageServer()
        {
            Directory.CreateDirectory(sRoot);
            // Port 0 lets the system choose a free loopback port. The TcpListener is stopped so
            // HttpListener can bind that port.
            TcpListener tcpListener = new TcpListener(IPAddress.Loopback, 0);
            tcpListener.Start();
            int iPort = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
            tcpListener.Stop();
            // Requests must use this exact host and port to match the listener's prefix.
            sBaseUrl = "http://127.0.0.1:" + iPort + "/";
            listener.Prefixes.Add(sBaseUrl);
            listener.Start();
            // GetContext blocks for good, so the thread is a background one that does not keep the
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Writes a page and gives its file: URL.</summary>
        public string WritePage(string sName, string sTitle, string sBody)
        {
            string sPath = Path.Combine(sRoot, sName);
            File.WriteAllText(sPath, "<html><head><title>" + sTitle + "</title></head><body>" + sBody + "</body></html>");
            // Tests compare GetLocationUrl against this AbsoluteUri form of the file: URL.
            return new Uri(sPath).AbsoluteUri;
        }

        /// <summary>Writes a page and opens it over HTTP in a new IeDriver.</summary>
        public IeDriver Open(string sName, string sTitle, string sBody)
        {
            WritePage(sName, sTitle, sBody);
            return OpenInNewIeDriver(sBaseUrl + sName);
        }

        /// <summary>Opens a URL in a new IeDriver.</summary>
        public static IeDriver OpenInNewIeDriver(string sUrl)
        {
            IeDriver ieDriver = new IeDriver();
            // A failed load fails the calling test right where the page is opened.
            Xunit.Assert.True(ieDriver.NavigateToUrl(sUrl, true));
            return ieDriver;
        }

        public string TempFile(string sName)
        {
            return Path.Combine(sRoot, sName);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                string sBody = new StreamReader(request.InputStream).ReadToEnd();
                // The leading slash is trimmed so Path.Combine does not take the path as rooted
                // and drop sRoot.
                string sPath = Path.Combine(sRoot, request.Url.AbsolutePath.TrimStart('/'));
                string sAuthorization = request.Headers["Authorization"];
                // With no body and no authorisation, the record ends in a space, e.g. "GET
                // /a.html?x=1 ".
                string sRequest = request.HttpMethod + " " + request.Url.PathAndQuery + " " + sBody + ((sAuthorization == null) ? "" : " [" + sAuthorization + "]");
                // The key is the path without its query, so a later request to the same path
                // replaces the earlier one.
                htLastRequests[request.Url.AbsolutePath] = sRequest;
                byte[] bAnswer;
                // Any Authorization header, whatever its value, gets past the 401.
                if (request.Url.AbsolutePath.StartsWith("/secure/") && (sAuthorization == null))
                {
                    context.Response.StatusCode = 401;
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"tests\"");
                    bAnswer = new byte[0];
                }
                else if (File.Exists(sPath))
                {
                    bAnswer = File.ReadAllBytes(sPath);
                }
                else
                {
                    // The request is HTML-encoded so it shows as text inside the "Answer" page.
                    bAnswer = Encoding.UTF8.GetBytes("<html><head><title>Answer</title></head><body><p>" + WebUtility.HtmlEncode(sRequest) + "</p></body></html>");
                }
                context.Response.OutputStream.Write(bAnswer, 0, bAnswer.Length);
                // The browser gets the answer only once the response is closed.
                context.Response.Close();
            }
        }
    }
}
