// STAND-IN: stands in for the online services that the code calls (musicbrainz.org, api.acoustid.org,
// api.discogs.com, ws.audioscrobbler.com, ajax.googleapis.com, search.yahooapis.com, developer.echonest.com,
// api.7digital.com and image hosts). It is reached as an HTTP proxy (http_proxy=http://127.0.0.1:PORT, or
// WebRequest.DefaultWebProxy in a test) and computes each answer from its own data, the files in data/.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace WebServices
{
    /// <summary>
    /// Marks a static method Answer M(Request) that answers the requests to one host ("*": any other host);
    /// several may serve one host, each answering null to what is not its own
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ServesAttribute : Attribute
    {
        public ServesAttribute(string host)
        {
            Host = host;
        }

        public string Host { get; private set; }
    }

    public class Request
    {
        public string Method { get; set; }
        public string Host { get; set; }
        public string Path { get; set; }
        public NameValueCollection Query { get; set; }
        public string Body { get; set; }
    }

    public class Answer
    {
        public int Status { get; set; } = 200;
        public string ContentType { get; set; } = "text/xml; charset=utf-8";
        public byte[] Body { get; set; }

        public static Answer Text(string text, string contentType, int status = 200)
        {
            return new Answer { Body = Encoding.UTF8.GetBytes(text), ContentType = contentType, Status = status };
        }

        public static Answer Xml(XElement xml, int status = 200)
        {
            return Text("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + xml, "text/xml; charset=utf-8", status);
        }

        public static Answer Json(string json, int status = 200)
        {
            return Text(json, "application/json; charset=utf-8", status);
        }

        public static Answer NotFound()
        {
            return Text("not found", "text/plain", 404);
        }
    }

    public static class WebServer
    {
        private static readonly ILookup<string, MethodInfo> Services = typeof(WebServer).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .SelectMany(m => m.GetCustomAttributes<ServesAttribute>().Select(a => new { a.Host, Method = m }))
            .ToLookup(s => s.Host, s => s.Method, StringComparer.OrdinalIgnoreCase);

        /// <summary>The data that every answer is computed from: the elements of the files in data/</summary>
        public static XElement Data { get; private set; }

        /// <summary>The write calls received, one line each, in order</summary>
        public static List<string> Recorded { get; } = new List<string>();

        public static HttpListener Start(int port)
        {
            string folder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(WebServer).Assembly.CodeBase).LocalPath), "data"); // CodeBase: not the test runner's shadow copy
            Data = new XElement("data", Directory.GetFiles(folder, "*.xml").SelectMany(f => XElement.Load(f).Elements()));
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://*:{0}/", port)); // proxy requests name other hosts
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Respond(context));
            }
        }

        private static void Respond(HttpListenerContext context)
        {
            Answer answer;
            try
            {
                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    Host = context.Request.Url.Host,
                    Path = context.Request.Url.AbsolutePath,
                    Query = HttpUtility.ParseQueryString(context.Request.Url.Query),
                    Body = new StreamReader(context.Request.InputStream).ReadToEnd()
                };
                if (context.Request.ContentType != null && context.Request.ContentType.StartsWith("application/x-www-form-urlencoded"))
                    request.Query.Add(HttpUtility.ParseQueryString(request.Body));
                lock (Data)
                    answer = Services[request.Host].Concat(Services["*"])
                        .Select(service => (Answer)service.Invoke(null, new object[] { request }))
                        .FirstOrDefault(a => a != null) ?? Answer.NotFound();
            }
            catch (Exception e)
            {
                answer = Answer.Text(e.ToString(), "text/plain", 500);
            }
            context.Response.StatusCode = answer.Status;
            context.Response.ContentType = answer.ContentType;
            context.Response.ContentLength64 = answer.Body.Length;
            context.Response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
            context.Response.Close();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            Start(port);
            Console.WriteLine("Web services stand-in on port {0}: set http_proxy=http://127.0.0.1:{0}", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
