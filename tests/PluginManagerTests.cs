/*
 * Loads the plugins from the solution's plugins folder through BradevexPluginManager and checks
 * the version, type, file and capability flags of the plugin named "GoogleImage Plug-in".
 */
using System.IO;
using System.Linq;
using RenbeZo;
using Xunit;

namespace Backend.Tests
{
    public class PluginManagerTests
    {
        public static string PluginFolder
        {
            get
            {
                // Walks up from the current directory until Backend.sln is found. If it never is,
                // GetDirectoryName returns null at the root and Path.Combine throws.
                string dir = Directory.GetCurrentDirectory();
                while (!File.Exists(Path.Combine(dir, "Backend.sln")))
                    dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "plugins");
            }
        }

        public static int IndexOf(IBradevexPluginManager manager, string name)
        {
            // Scans positions 0 to PluginCount()-1; First throws InvalidOperationException when no
            // plugin has the name.
            return Enumerable.Range(0, manager.PluginCount()).First(i => manager.GetPlugin(i).PluginName == name);
        }

        [Fact]
        public void ListsTheGooglePluginWithItsCapabilities()
        {
            IBradevexPluginManager manager = new BradevexPluginManager();
            manager.Initialize(PluginFolder);

            IBradevexPlugin google = manager.GetPlugin(IndexOf(manager, "GoogleImage Plug-in"));

            Assert.Equal("1.5.0.0", google.PluginVersion);
            Assert.Equal(0, google.InternalPluginType);
            Assert.EndsWith("GoogleImagePlugin.dll", google.Filename);
            Assert.True(google.SupportsMultiDownloadAlbum && google.SupportsMultiDownloadArtist && google.SupportsMultiDownloadLabel);
            Assert.False(google.SupportsConfig || google.SupportsAudioCD || google.SupportsAudioCDEx || google.SupportsTrackInfoEx
                || google.SupportsLyricsEx || google.SupportsArtistInfoEx || google.SupportsAlbumReview || google.SupportsArtistInfoByMBID
                || google.SupportsAlbumInfoByMBID || google.SupportsLabelInfoEx);
        }
    }
}
