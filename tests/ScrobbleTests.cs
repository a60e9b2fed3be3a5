/*
 * Drives the ElviTor scrobbling library against the in-process WebServer and checks both the
 * results and the request lines WebServer records. Each test gets a fresh instance, whose
 * constructor calls StandIn.Use so web requests go to that server. One test instead routes calls
 * through a local HttpListener proxy that demands Basic credentials, and clears the static
 * Lastfm.Lib.Proxy afterwards.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ElviTor;
using WebServices;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Bradevex.LastFMLib (ElviTor) as the host calls it, against the web-services stand-in</summary>
    public class ScrobbleTests
    {
        /// <summary>
        /// xUnit constructs the class once per test, so every test sets the default web proxy
        /// before its calls.
        /// </summary>
        public ScrobbleTests()
        {
            StandIn.Use();
        }

        private static string[] Recorded(string start)
        {
            // Reads the recorded lines under the lock on WebServer.Data. It returns only those
            // starting with the method prefix, which keeps requests from other tests out.
            lock (WebServer.Data)
                return WebServer.Recorded.Where(line => line.StartsWith(start)).ToArray();
        }

        [Fact]
        public void ScrobblesWithTheSessionOfTheUser()
        {
            IElviTor lib = new ElviTor.ElviTor();
            string key;
            int code;
            string message;

            Assert.True(lib.GetLastFMSessionEx("helium", "secret", out key));
            Assert.True(lib.PostToLastFMEx(key, "helium", "Portishead", "Sour Times", "Dummy", "", "2026-12-11 05:00:00", 254, out code, out message));

            // The expected timestamp is the Unix seconds of the given start string read as local
            // time, so the recorded line matches only if the library converts it the same way.
            long started = new DateTimeOffset(new DateTime(2026, 12, 11, 5, 0, 0, DateTimeKind.Local)).ToUnixTimeSeconds();
            Assert.Contains("track.scrobble helium: album=Dummy; artist=Portishead; chosenByUser=1; duration=254; timestamp=" + started + "; track=Sour Times",
                Recorded("track.scrobble"));
        }

        [Fact]
        public void ScrobblesThroughAProxyThatAsksForTheUser()
        {
            IElviTor lib = new ElviTor.ElviTor();
            int code;
            string message;
            // Binding port 0 makes the system pick a free port, which is released again for the
            // HttpListener to take.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var proxy = new HttpListener();
            proxy.Prefixes.Add("http://*:" + port + "/");
            proxy.Start();
            Task.Run(() =>
            {
                while (proxy.IsListening)
                {
                    HttpListenerContext context = proxy.GetContext();
                    // Answers 407 with a Basic challenge unless Proxy-Authorization carries the
                    // configured proxy credentials, and then 200 with an ok lfm body. The post
                    // passes only if the library resends with credentials after the challenge.
                    bool known = context.Request.Headers["Proxy-Authorization"] == "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("proxyuser:proxypw"));
                    context.Response.StatusCode = known ? 200 : 407;
                    context.Response.AddHeader("Proxy-Authenticate", "Basic realm=\"proxy\"");
                    byte[] answer = Encoding.UTF8.GetBytes(known ? "<lfm status=\"ok\" />" : "<html />");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            });
            try
            {
                lib.SetProxyParams("127.0.0.1", "proxyuser", "proxypw", port);
                Assert.True(lib.PostToLastFMEx("anykey", "helium", "Portishead", "Roads", "Dummy", "", "", 303, out code, out message), message);
            }
            finally
            {
                // Lastfm.Lib.Proxy is cleared before the listener stops so that later tests do not
                // route through this port.
                Lastfm.Lib.Proxy = null;
                proxy.Stop();
            }
        }

        [Fact]
        public void AWrongPasswordOrSessionKeyFails()
        {
            IElviTor lib = new ElviTor.ElviTor();
            string key;
            int code;
            string message;

            Assert.False(lib.GetLastFMSessionEx("helium", "Secret", out key));
            Assert.Equal(string.Empty, key);

            // With an unknown session key the call fails with code 999 and an "Invalid session
            // key" message, and no love line for the track is recorded.
            Assert.False(lib.LoveTrackEx("d580d57f32848f5dcf574d1ce18d78b2", "Portishead", "Mysterons", out code, out message));
            Assert.Equal(999, code);
            Assert.Contains("Invalid session key", message);
            Assert.DoesNotContain(Recorded("track.love"), line => line.Contains("Mysterons"));
        }

        [Fact]
        public void AddsToTheFirstPlaylistOnly()
        {
            IElviTor lib = new ElviTor.ElviTor();
            string key;
            int code;
            string message;
            Assert.True(lib.GetLastFMSessionEx("helium", "secret", out key));

            Assert.True(lib.AddToPlaylistEx(key, "Portishead", "Wandering Star", "helium", out code, out message));
            Assert.False(lib.AddToPlaylistEx(key, "Portishead", "Numb", "quiet", out code, out message));
            Assert.False(lib.AddToPlaylistEx(key, "Portishead", "Numb", "nobody", out code, out message));
            Assert.Equal(999, code);

            // Of the three adds, only the one for user helium succeeds, so exactly one line is
            // recorded for these two tracks.
            Assert.Equal(new[] { "playlist.addTrack helium: artist=Portishead; playlistID=2615079; track=Wandering Star" },
                Recorded("playlist.addTrack").Where(line => line.Contains("Wandering Star") || line.Contains("Numb")));
        }
    }
}
