// STAND-IN: the EvilLyrics program's COM object (ProgID EvilLyrics.LyricsRequest) as its interop assembly
// presents it, with only the members ElPlayerNet calls. The program, which looks lyrics up and shows them in
// its own window, is not here: this one shows the request on the console.
using System;

namespace EvilLyrics
{
    public class LyricsRequestClass
    {
        private string client;

        public string ArtistName { get; set; }

        public string SongName { get; set; }

        public void RegisterClient(string clientId)
        {
            client = clientId;
        }

        public void FindLyrics()
        {
            Console.WriteLine("EvilLyrics, for {0}: lyrics of {1} - {2}", client, ArtistName, SongName);
        }

        public void ExitApp()
        {
            client = null;
        }
    }
}
