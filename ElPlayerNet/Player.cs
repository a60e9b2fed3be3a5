/*
 * Forwards artist and title lookups from COM clients to an EvilLyrics lyrics request object, only
 * when that component's ProgID is registered. The check runs lazily on the first FindLyrics call
 * and its result is cached in two flags. FinalizeApp asks the component to exit and drops the
 * reference.
 */
using System;
using System.Runtime.InteropServices;
using EvilLyrics;


namespace ElPlayerNet
{
    [ComVisible(true)]
    [Guid("D0CA1F06-3DB1-42b4-BA5B-0E97AC3F849B")]
    public interface IBradevexElPlayerNet
    {
        [DispId(1)]
        void FindLyrics(string artist, string album);
        [DispId(2)]
        void FinalizeApp();
    }


    /// <summary>
    /// ClassInterfaceType.None exposes only the IBradevexElPlayerNet members to COM clients.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), 
    Guid("3315454B-F10B-4771-AE1A-444A2A3EC218"), 
    ProgId("Bradevex.ElPlayerNet")]
    public class BradevexElPlayerNet : IBradevexElPlayerNet
    {
        #region fields

        private LyricsRequestClass lyricsRequest;

        /// <summary>
        /// Set after the first lookup, so the ProgID check runs at most once per instance.
        /// </summary>
        private bool availabilityChecked;

        private bool canUseEvilLyrics;
        #endregion

        #region methods

        private void CheckAvailability()
        {
            string evilLyricsName = "EvilLyrics.LyricsRequest";

            // Returns null when the ProgID is unregistered, which turns lyrics lookups into no-ops
            // instead of errors.
            Type evilLyricsType = Type.GetTypeFromProgID(evilLyricsName);

            this.canUseEvilLyrics = evilLyricsType != null;

            this.availabilityChecked = true;

            if (canUseEvilLyrics)
            {
                this.lyricsRequest = new LyricsRequestClass();

                this.lyricsRequest.RegisterClient("{00000609-0000-0010-8000-00AA006D2EA4}");
            }
        }

        public void FindLyrics(string artist, string title)
        {
            if (!this.availabilityChecked)
            {
                this.CheckAvailability();
            }

            // Without the component, the call silently does nothing.
            if (this.canUseEvilLyrics)
            {
                this.lyricsRequest.ArtistName = artist;

                this.lyricsRequest.SongName = title;

                this.lyricsRequest.FindLyrics();
            }
        }

        public void FinalizeApp()
        {
            // Skips the exit when no request was ever created, and makes repeated calls harmless.
            if (this.lyricsRequest != null)
            {
                this.lyricsRequest.ExitApp();
                this.lyricsRequest = null;
            }
        }

        #endregion
    }
}
