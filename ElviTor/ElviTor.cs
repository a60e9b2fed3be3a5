/*
 * Exposes Last.fm operations to COM clients through an IDispatch interface. A caller first
 * exchanges a user name and password for a session key with GetLastFMSessionEx. It then passes
 * that key to the other Ex methods, and each of these builds its own Session from the API key, the
 * secret and the key. Every method reports success as a bool. The Ex methods that take errorCode
 * and errorMessage turn any caught exception into code 999 plus the exception message, while
 * GetLastFMSessionEx only returns false. The only state kept between calls is the proxy settings
 * stored by SetProxyParams, which PostToLastFMEx reads and so must be set before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lastfm;
using Lastfm.Services;
using Lastfm.Scrobbling;
using System.Net;
using System.Xml.Linq;
using System.Runtime.InteropServices;


namespace ElviTor
{
    /// <summary>
    /// Late-bound COM callers resolve these members through IDispatch, so the DispId numbers act as
    /// the member IDs and should stay unique and unchanged once clients use them.
    /// </summary>
    [Guid("DE13C414-9130-4FC5-B586-85C373223ECF")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IElviTor
    {
        [DispId(1)]
        bool GetLastFMSession(out string sessionKey);
        [DispId(2)]
        bool PostToLastFM(string sessionKey, string artist, string title,
                 string album, string mbid, string startDate, int duration, out int errorCode,
                 out string errorMessage);
        [DispId(3)]
        void SetProxyParams(string address, string user, string password, int port);
        [DispId(4)]
        bool LoveTrack(string sessionKey, string artist, string title,
                 string album, string mbid, int duration, out int errorCode,
                 out string errorMessage);
        [DispId(5)]
        bool UpdateNowPlaying(string sessionKey, string artist, string title,
                 string album, string mbid, string startDate, int duration, out int errorCode,
                 out string errorMessage);
        [DispId(6)]
        bool AddTag(string sessionKey, string artist, string title,
                    string tag, out int errorCode, out string errorMessage);
        [DispId(7)]
        bool AddToPlaylist(string sessionKey, string artist, string title,
                    string userName, out int errorCode, out string errorMessage);
        [DispId(8)]
        bool GetLastFMSessionEx(string userName, string password, out string sessionKey);
        [DispId(9)]
        bool PostToLastFMEx(string sessionKey, string userName, string artist, string title,
                 string album, string mbid, string startDate, int duration, out int errorCode,
                 out string errorMessage);
        [DispId(10)]
        bool LoveTrackEx(string sessionKey, string artist, string title, out int errorCode,
                 out string errorMessage);
        [DispId(11)]
        bool UpdateNowPlayingEx(string sessionKey, string userName, string artist, string title,
                 string album, int duration, out int errorCode,
                 out string errorMessage);
        [DispId(12)]
        bool AddTagEx(string sessionKey, string artist, string title,
                    string tag, out int errorCode, out string errorMessage);
        [DispId(13)]        
        bool AddToPlaylistEx(string sessionKey, string artist, string title,
                    string userName, out int errorCode, out string errorMessage);
    }


    /// <summary>
    /// Because ClassInterfaceType.None is set, COM sees only IElviTor on this class, and the ProgId
    /// is the name a script or other client uses to create it.
    /// </summary>
    [Guid("7430AA7D-9E39-4AE9-A3EB-88B029236331")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Bradevex.LastFMLib")]
    [ComVisible(true)]
    public class ElviTor : IElviTor
    {
        /// <summary>
        /// These four constants identify the client and are passed into every Session and
        /// Connection the Ex methods create.
        /// </summary>
        const string API_KEY = @"YOUR_API_KEY";
        const string API_SECRET = @"YOUR_API_SECRET";
        const string CLIENT_NAME = @"YOUR_CLIENT_ID";
        const string CLIENT_VERSION = @"0.1";
        /// <summary>
        /// Format template filled by getPlaylistID, with {0} taking the user name and {1} taking
        /// API_KEY.
        /// </summary>
        const string getPlsURL = @"http://ws.audioscrobbler.com/2.0/?method=user.getplaylists&user={0}&api_key={1}";

        /// <summary>
        /// Proxy settings kept between calls. When _pAddress is null or empty, no proxy is applied.
        /// </summary>
        private string _pAddress = null;
        private string _pUser = null;
        private string _pPassword = null;
        private int _pPort = 0;
   
        private string GetSessionKey()
        {
           
            return string.Empty;
        }

        #region IElviTor Members

        public bool GetLastFMSession(out string sessionKey)
        {
            sessionKey = GetSessionKey();

            if (!string.IsNullOrEmpty(sessionKey)) return true;
            else
                return false;
        }

        /// <summary>
        /// Accepts only strings of exactly 19 characters and reads the fields at fixed positions:
        /// year from characters 0 to 3, then month, day, hour, minute and second from the two-digit
        /// pairs starting at 5, 8, 11, 14 and 17. The characters between the fields are never
        /// checked. A non-numeric field or an out-of-range value such as month 13 throws inside the
        /// try, so the method returns false and nd stays at the current time.
        /// </summary>
        bool parseDateTime(string dt, out System.DateTime nd)
        {
            nd = DateTime.Now;
            bool parsed = false;

            if(dt.Length == 19)
            {
                try
                {
                    int year = int.Parse(dt.Substring(0, 4));
                    int month = int.Parse(dt.Substring(5, 2));
                    int day = int.Parse(dt.Substring(8, 2));
                    int hour = int.Parse(dt.Substring(11, 2));
                    int min = int.Parse(dt.Substring(14, 2));
                    int sec = int.Parse(dt.Substring(17, 2));
                    nd = new DateTime(year, month, day, hour, min, sec);
                    parsed = true;
                }
                catch (Exception)
                {}
            }

            return parsed;
        }

        public bool PostToLastFM(string sessionKey, string artist, string title,
            string album, string mbid, string startDate, int duration, out int errorCode,
            out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            return false;

        }

        /// <summary>
        /// Only stores the values; nothing is applied until the next PostToLastFMEx call.
        /// </summary>
        public void SetProxyParams(string address, string user, string password, int port)
        {
            _pAddress = address;
            _pUser = user;
            _pPassword = password;
            _pPort = port;
        }
        #endregion



        #region Ex Methods

        public bool LoveTrack(string sessionKey, string artist, string title,
            string album, string mbid, int duration, out int errorCode,
            out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            return false;
        }

        public bool UpdateNowPlaying(string sessionKey, string artist, string title,
            string album, string mbid, string startDate, int duration, out int errorCode,
            out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            return false;
        }
        
        public bool AddTag(string sessionKey, string artist, string title, 
            string tag, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            return false;
        }
        
        /// <summary>
        /// Downloads the user's playlist list as XML over HTTP and walks the elements lfm,
        /// playlists, playlist and then id. Returns the first id found, or an empty string if the
        /// list has no entries. A missing lfm or playlists element makes Element return null and
        /// throws, which AddToPlaylistEx catches.
        /// </summary>
        string getPlaylistID(string userName)
        {
            string _pURL = string.Format(getPlsURL, userName, API_KEY);
            XDocument playlists = XDocument.Load(_pURL);

            IEnumerable<string> _psID = from playlist in
                                            playlists.Element("lfm").Element("playlists").Elements("playlist")
                                        select playlist.Element("id").Value;
            string _sID = string.Empty;
            
            if (_psID.Count() > 0)
                _sID = _psID.First();
   
            return _sID;
        }

        public bool AddToPlaylist(string sessionKey, string artist, string title, 
            string userName, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = string.Empty;

            return false;
        }
        /// <summary>
        /// The password is hashed with Utilities.MD5 before it is sent to Authenticate. The session
        /// key produced here is the sessionKey the other Ex methods expect. Any failure returns
        /// false and leaves the key as an empty string. This call does not apply the stored proxy.
        /// </summary>
        public bool GetLastFMSessionEx(string userName, string password, out string sessionKey)
        {
            bool sucess = true;

            sessionKey = string.Empty;

            Session _lSession = new Session(API_KEY, API_SECRET);
            
            try
            {
                _lSession.Authenticate(userName, Utilities.MD5(password));
                sessionKey = _lSession.SessionKey;
            }
            catch (Exception)
            {
                sucess = false;
            }

            return sucess;
        }

        /// <summary>
        /// Assigns the library-wide Lib.Proxy from the stored fields before any request is made, so
        /// SetProxyParams has to be called first for a proxy to be used here.
        /// </summary>
        public bool PostToLastFMEx(string sessionKey, string userName, string artist, string title,
            string album, string mbid, string startDate, int duration, out int errorCode,
            out string errorMessage)
        {
            bool sucess = true;

            errorCode = 0;
            errorMessage = string.Empty;

            if (!string.IsNullOrEmpty(_pAddress))
                Lib.Proxy = new System.Net.WebProxy(_pAddress, _pPort) { Credentials = new NetworkCredential(_pUser, _pPassword) };

            Session _lSession = new Session(API_KEY, API_SECRET, sessionKey);
            Connection conn = new Connection(CLIENT_NAME, CLIENT_VERSION, userName, _lSession);

            // The start time given to the constructor is replaced in every branch below, so
            // TimeStarted ends up coming only from that logic.
            Lastfm.Scrobbling.Entry _entry = new Lastfm.Scrobbling.Entry(artist, title, DateTime.Now.AddMinutes(-5),
                Lastfm.Scrobbling.PlaybackSource.User, TimeSpan.FromSeconds(duration), Lastfm.Scrobbling.ScrobbleMode.Played);

            System.DateTime _tstart = System.DateTime.Now;

            // An empty startDate or one that parseDateTime rejects gives a start time five minutes
            // before now. A valid 19-character value is used exactly as parsed.
            if (!string.IsNullOrEmpty(startDate))
            {
                if (parseDateTime(startDate, out _tstart)) 
                    _entry.TimeStarted = _tstart;
                else 
                    _entry.TimeStarted = DateTime.Now.AddMinutes(-5);
            }
            else _entry.TimeStarted = DateTime.Now.AddMinutes(-5);

            _entry.Album = album;

            try
            {
                // Any exception from the scrobble is reported as error code 999 with the
                // exception's message, and the method returns false.
                conn.Scrobble(_entry);
            }
            catch (Exception ex)
            {
                errorCode = 999;
                errorMessage = ex.Message;

                sucess = false;
            }
            
            return sucess;
        }

        /// <summary>
        /// Marks the track, identified only by artist and title, as loved for the user who owns the
        /// session key.
        /// </summary>
        public bool LoveTrackEx(string sessionKey, string artist, string title, out int errorCode,
            out string errorMessage)
        {
            bool sucess = true;

            errorCode = 0;
            errorMessage = string.Empty;

            Session _lSession = new Session(API_KEY, API_SECRET, sessionKey);
            Track _track = new Track(artist, title, _lSession);

            try
            {
                _track.Love();
            }
            catch (Exception ex)
            {
                errorCode = 999;
                errorMessage = ex.Message;

                sucess = false;
            }
            return sucess;
        }

        /// <summary>
        /// The duration is read as seconds and the album is attached to the track. No start time is
        /// sent with this call.
        /// </summary>
        public bool UpdateNowPlayingEx(string sessionKey, string userName, string artist, string title,
            string album, int duration, out int errorCode,
            out string errorMessage)
        {
            bool sucess = true;

            errorCode = 0;
            errorMessage = string.Empty;

            Session _lSession = new Session(API_KEY, API_SECRET, sessionKey);
            Connection conn = new Connection(CLIENT_NAME, CLIENT_VERSION, userName, _lSession);
            Lastfm.Scrobbling.NowplayingTrack _track = new Lastfm.Scrobbling.NowplayingTrack(artist, title);

            _track.Duration = TimeSpan.FromSeconds(duration);
            _track.Album = album;

            try
            {
                conn.ReportNowplaying(_track);
            }
            catch (Exception ex)
            {
                errorCode = 999;
                errorMessage = ex.Message;

                sucess = false;
            }

            return sucess;
        }

        public bool AddTagEx(string sessionKey, string artist, string title,
            string tag, out int errorCode, out string errorMessage)
        {
            bool sucess = true;

            errorCode = 0;
            errorMessage = string.Empty;

            Session _lSession = new Session(API_KEY, API_SECRET, sessionKey);
            Track _track = new Track(artist, title, _lSession);

            try
            {
                // AddTags takes an array of tags, so the single tag is wrapped in a one-element
                // array.
                string [] _tag = {tag};
                _track.AddTags(_tag);
            }
            catch (Exception ex)
            {
                errorCode = 999;
                errorMessage = ex.Message;

                sucess = false;
            }
            return sucess;
        }

        /// <summary>
        /// Runs in two stages: first it looks up the user's playlist id, then it adds the track.
        /// success starts as false and is set to true only after AddTrack returns. If the lookup
        /// throws, pID stays empty, so the error code and message are set and the method returns
        /// false. If the user has no playlists, it also returns false, but with error code 0 and an
        /// empty message.
        /// </summary>
        public bool AddToPlaylistEx(string sessionKey, string artist, string title, 
            string userName, out int errorCode, out string errorMessage)
        {
            bool sucess = false;

            errorCode = 0;
            errorMessage = string.Empty;

            string pID = string.Empty;

            try
            {
                pID = getPlaylistID(userName);
            }
            catch (Exception ex)
            {
                errorCode = 999;
                errorMessage = ex.Message;
            }

            // The -1 is always replaced by TryParse, which sets it to 0 when parsing fails. The
            // parsed value is used only inside the success branch.
            int _playlistID = -1;

            if(int.TryParse(pID, out _playlistID))
            {
                Session _lSession = new Session(API_KEY, API_SECRET, sessionKey);
                // The track is added to whichever playlist came first in the user's playlist list.
                Playlist _playlist = new Playlist(userName, _playlistID, _lSession);
                Track _track = new Track(artist, title, _lSession);

                try
                {
                    _playlist.AddTrack(_track);
                    sucess = true;
                }
                catch (Exception ex)
                {
                    errorCode = 999;
                    errorMessage = ex.Message;

                    sucess = false;
                }
            }

            return sucess;
        }
        #endregion
    }
}
