using System.Net;
using System.Net.Sockets;
using WebServices;
using Xunit;

// the tests that open forms must not run at the same time: libgdiplus is not safe for that
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>The one web-services stand-in of the tests, in-process on a free loopback port</summary>
    public static class StandIn
    {
        /// <summary>
        /// The static initializer runs once per process on first use, so all facts share one
        /// server.
        /// </summary>
        private static readonly int Port = Start();

        private static int Start()
        {
            // Port 0 lets the system choose a free loopback port; it is released before
            // WebServer.Start binds it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            WebServer.Start(port);
            return port;
        }

        /// <summary>Points the web requests at the stand-in, started on first use</summary>
        public static void Use()
        {
            // Every request that sets no proxy of its own now goes to the server, in every fact
            // that runs after this.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
        }
    }
}
