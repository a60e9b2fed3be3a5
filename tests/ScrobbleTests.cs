using System;
using System.Linq;
using ElviTor;
using WebServices;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Bradevex.LastFMLib (ElviTor) as the host calls it, against the web-services stand-in</summary>
    public class ScrobbleTests
    {
        public ScrobbleTests()
        {
            StandIn.Use();
        }

        private static string[] Recorded(string start)
        {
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

            long started = new DateTimeOffset(new DateTime(2026, 12, 11, 5, 0, 0, DateTimeKind.Local)).ToUnixTimeSeconds();
            Assert.Contains("track.scrobble helium: album=Dummy; artist=Portishead; chosenByUser=1; duration=254; timestamp=" + started + "; track=Sour Times",
                Recorded("track.scrobble"));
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

            Assert.Equal(new[] { "playlist.addTrack helium: artist=Portishead; playlistID=2615079; track=Wandering Star" },
                Recorded("playlist.addTrack").Where(line => line.Contains("Wandering Star") || line.Contains("Numb")));
        }
    }
}
