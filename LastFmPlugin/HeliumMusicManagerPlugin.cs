/*
 * Exposes Last.fm metadata to the host through several plugin interfaces. Artist and album image
 * searches call downloadPageData, which loads one page of search XML. It then passes each match to
 * processMatch until the host callback or an image download returns false. Artist lookups hand
 * results between calls as strings: GetArtistSearch puts the raw artist XML and the MBID into a
 * search item, and GetArtistResult accepts either such XML or a URL. Album and track lookups go
 * through LastFMClient, and the track search encodes "title|artist" as an item ID that
 * GetTrackInformationResult splits again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Web;

using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.LastFM;
using Lornevik.BrilaLix;
using Lornevik.BrilaLix.BaseTypes;
using Lornevik.BrilaLix.Helpers;
using Lornevik.BrilaLix.Interfaces;
using Lornevik.BrilaLix.ResultTypes;
using Lornevik.BrilaLix.Settings;
using Lornevik.Utils;

using RenbeZo;

namespace LastFmPlugin
{
    public class HeliumMusicManagerPlugin: IBradevexPluginInterface, IBradevexMultiDownloadAlbum, IBradevexMultiDownloadArtist, IBradevexConfigurePlugin, IBradevexArtistInformationEx, IBradevexAlbumInformationByMBID, IBradevexTrackInformationEx
    {
        public string PluginName() 
        {
            return "LastFm Plug-in";
        }

        public string PluginVersion() 
        {
            return "1.5.0.0";
        }
        
        public BradevexPluginType InternalPluginType()
        {
            return BradevexPluginType.plugintypeCoreMetadata;
        }
        
        /// <summary>
        /// Saves the image under the plugin's picture temp folder, named after the URL's last path
        /// segment. Returns the path left in tmppath after the by-ref download call, or an empty
        /// string if the download reports failure.
        /// </summary>
        public string GetPicture(string url)
        {
            string tmppath = PluginHelper.GetPictureTempPath() + Path.GetFileName(url);

            if (WebUtils.GetImageFromURL(url, ref tmppath)) {
                return tmppath;
            } else {
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Artist and album are sent as one album.search query joined by a space, e.g. "Air" and
        /// "Moon Safari" become "Air Moon Safari".
        /// </summary>
        public void MultiDownloadAlbum(int page, string artist, string album, IBradevexPluginCallback callback)
        {
            downloadPageData(false, page, artist + " " + album, callback);
        }
        
        /// <summary>
        /// Returns the callback's answer, so false here makes downloadPageData stop walking the
        /// remaining matches.
        /// </summary>
        private bool processMatch(Dictionary<string, string> images, string url, string artist, string album, BradevexImageMatchInfo imageInfo, IBradevexPluginCallback callback)
        {
            string urlToUse = string.Empty;

            // TryGetValue leaves urlToUse null when a size is missing, so each IsNullOrEmpty check
            // covers both an absent size and an image element with empty text; sizes are tried
            // from largest (mega) to smallest (small).
            images.TryGetValue("mega", out urlToUse);
            if (string.IsNullOrEmpty(urlToUse)) images.TryGetValue("extralarge", out urlToUse);
            if (string.IsNullOrEmpty(urlToUse)) images.TryGetValue("large", out urlToUse);
            if (string.IsNullOrEmpty(urlToUse)) images.TryGetValue("medium", out urlToUse);
            if (string.IsNullOrEmpty(urlToUse)) images.TryGetValue("small", out urlToUse);

            if (!string.IsNullOrEmpty(urlToUse)) {
                // Matches whose image URLs end in the same file name share one temp file, and the
                // later download writes to that path.
                string tmppath = PluginHelper.GetPictureTempPath() + Path.GetFileName(urlToUse);

                int width = 0;
                int height = 0;

                // Width and height come from the downloaded image and are passed to the host
                // unchanged.
                if (WebUtils.GetImageFromURL(urlToUse, tmppath, out width, out height)) {
                    imageInfo.ThumbnailFile = tmppath;
                    imageInfo.FullSizeURL = urlToUse;
                    imageInfo.SourceURL = url;
                    // Artist searches pass an empty album, so their description is just the artist
                    // name.
                    if (album != string.Empty)
                        imageInfo.Description = string.Format("{0} - {1}", artist, album);
                    else
                        imageInfo.Description = artist;
                    imageInfo.Width = width;
                    imageInfo.Height = height;
                    // The search reply carries no picture role, so every match is reported as
                    // Unknown.
                    imageInfo.ImageType = (byte)BradevexPictureType.Unknown;
                    imageInfo.Source = "Last.fm";
                    return callback.NotifyClient(imageInfo);
                } else {
                    // A failed download also returns false, which ends the loop over the rest of
                    // the page.
                    return false;
                }
            } else {
                return false;
            }
        }
        
        /// <summary>
        /// isArtist picks artist.search or album.search, and the matching XML path for its results.
        /// page is passed straight into the query, and the search text is URL-encoded, so spaces
        /// and ampersands in names do not break the query string.
        /// </summary>
        private void downloadPageData(bool isArtist, int page, string searchString, IBradevexPluginCallback callback)
        {
            string xmlurl;

            if (isArtist) {
                xmlurl = string.Format("http://ws.audioscrobbler.com/2.0/?method=artist.search&artist={0}&api_key={1}&page={2}", HttpUtility.UrlEncode(searchString), "YOUR_LASTFM_API_KEY", page);
            } else {
                xmlurl = string.Format("http://ws.audioscrobbler.com/2.0/?method=album.search&album={0}&api_key={1}&page={2}", HttpUtility.UrlEncode(searchString), "YOUR_LASTFM_API_KEY", page);
            }
            
            // Loads the XML from the network synchronously; no load or parse error is caught in
            // this method.
            XDocument xdoc = XDocument.Load(xmlurl);

            // One imageInfo object is reused for every match; processMatch overwrites the same
            // fields each time before notifying the callback.
            BradevexImageMatchInfo imageInfo = new BradevexImageMatchInfo();
            if (isArtist) {
                // Each match becomes name, URL and a size-to-URL map. ToDictionary throws if one
                // match has two image elements with the same size attribute.
                var lnqArtistMatches = from lnqartist in xdoc.Element("lfm").Element("results").Element("artistmatches").Elements("artist")
                                       select new { name = lnqartist.Element("name").Value,
                                                    url = lnqartist.Element("url").Value,
                                                    images = lnqartist.Elements("image").ToDictionary(r => r.Attribute("size").Value, r => r.Value)
                                                  };

                foreach (var match in lnqArtistMatches) {
                    // An empty album name selects the artist-only description in processMatch.
                    string albumname = string.Empty;
                    if (!processMatch(match.images, match.url, match.name, albumname, imageInfo, callback)) {
                        break;
                    }
                }
            } else {
                var lnqAlbumMatches = from lnqalbum in xdoc.Element("lfm").Element("results").Element("albummatches").Elements("album")
                                      select new { name = lnqalbum.Element("name").Value,
                                                   artist = lnqalbum.Element("artist").Value,
                                                   url = lnqalbum.Element("url").Value,
                                                   images = lnqalbum.Elements("image").ToDictionary(r => r.Attribute("size").Value, r => r.Value)
                                                 };

                foreach (var match in lnqAlbumMatches) {
                    // Album matches supply their own artist element, so the description reads
                    // "artist - album".
                    if (!processMatch(match.images, match.url, match.artist, match.name, imageInfo, callback)) {
                        break;
                    }
                }
            }
        }

        public void MultiDownloadArtist(int page, string artist, IBradevexPluginCallback callback)
        {
            downloadPageData(true, page, artist, callback);
        }
        
        /// <summary>
        /// Returns 0 when the dialog ends with OK, and 1 for Cancel or any other dialog result.
        /// </summary>
        public int ConfigurePlugin() 
        {
            using LastFmConfigForm conf = new LastFmConfigForm();

            System.Windows.Forms.DialogResult result = conf.ShowDialog();
            
            switch(result)
            {
                case System.Windows.Forms.DialogResult.OK:
                {
                    // Settings are persisted only on OK; a cancelled dialog leaves the stored
                    // settings untouched.
                    conf.SaveSettings();
                    return 0;
                }
                case System.Windows.Forms.DialogResult.Cancel:
                {
                    return 1;
                }
                default:
                    return 1;
            }
        }
        
        /// <summary>
        /// Produces at most one search item. Its ID is the artist name, Data is the MBID returned
        /// by the client, and Details holds the raw artist XML. The language index comes from the
        /// settings file and defaults to 0.
        /// </summary>
        public string GetArtistSearch(string artist, int page)
        {            
            PluginSettings ps = new PluginSettings("lastfm-plugin-1.1.dat");
            LastFMClient lpc = new LastFMClient();
            string mbid = string.Empty;

            string xmlparse = lpc.GetRawArtistInformationByName(artist, ps.GetInt("ActiveLanguage", 0), out mbid);

            BradevexPluginResult res = new BradevexPluginResult();
            // An empty XML string means nothing was found, and the result is serialized with an
            // empty list.
            if (xmlparse != string.Empty) { 
                SearchResultItem sr = new SearchResultItem();
                sr.Title = artist;
                sr.ID = artist;
                sr.Data = mbid;
                sr.Details = xmlparse;
                res.SearchResults.ResultList.Add(sr);
            }
            return res.toXML();
        }
        
        /// <summary>
        /// Fills res only when the reply's status attribute is "ok"; otherwise res is left as the
        /// caller passed it.
        /// </summary>
        public void GetArtistByMBID(string mbid, BradevexPluginResult res)
        {
            string lfmurl = string.Format("http://ws.audioscrobbler.com/2.0/?method=artist.getinfo&mbid={0}&api_key={1}", HttpUtility.UrlEncode(mbid), "YOUR_LASTFM_API_KEY");
            XDocument xdoc = XDocument.Load(lfmurl);

            bool success = xdoc.Root.Attribute("status").Value == "ok";
            if (success) { LastFmResultParser.GetArtistInfoFromXDoc(xdoc, res); }
        }
     
        /// <summary>
        /// data is either an lfm XML document or a URL to fetch one. Both paths end in the same
        /// status check and parser.
        /// </summary>
        public string GetArtistResult(string itemID, string data)
        {
            string url = data;
            XDocument xdoc = null;

            // The substring "<lfm status" tells the two cases apart; anything without it is
            // treated as a URL.
            if (data.IndexOf("<lfm status") != -1) {
                xdoc = XDocument.Parse(data);
            } else {
                try {
                    string xml = WebDownloaderHelper.DownloadDataFromURL(url);

                    xdoc = XDocument.Parse(xml);
                } catch (Exception) {
                    BradevexEmptyPluginResult empty = new BradevexEmptyPluginResult(); 
                    return empty.toXML();
                }
            }

            bool success = xdoc.Root.Attribute("status").Value == "ok";

            //check status of webservice reply
            if (success) {
                BradevexPluginResult res = new BradevexPluginResult();

                res.Artist.IsEmpty = false;
                LastFmResultParser.GetArtistInfoFromXDoc(xdoc, res);

                return res.toXML();
            }

            BradevexEmptyPluginResult empty2 = new BradevexEmptyPluginResult(); 
            return empty2.toXML();
        }
        
        /// <summary>
        /// A release ID parsed from id takes priority. Without one, the lookup goes by album name
        /// and artist, with language index 0.
        /// </summary>
        public string GetAlbumResultByMBID(string id, string albumName, bool isPUID, bool noDialogs)
        {
            MusicBrainzInputClass mbi = MusicBrainzInputHelper.ParseMBInput(id);
            
            LastFMClient lpc = new LastFMClient();
            AlbumInformation alb = null;
            
            if (string.IsNullOrEmpty(mbi.MBReleaseID)) {
                alb = lpc.GetAlbumInformationByName(mbi.AlbumName, mbi.Artist, 0);
            } else {
                alb = lpc.GetAlbumInformationByMBID(mbi.MBReleaseID, 0);
            }

            // An empty album from the client maps to the empty-result XML rather than a result
            // with an empty album.
            if (alb.IsEmpty) {
                return new BradevexEmptyPluginResult().toXML();
            } else {
                BradevexPluginResult res = new BradevexPluginResult();
        
                res.Album.IsEmpty = false;                
                res.Album.MergeWithAlbumInformation(alb);
                
                return res.toXML();
            }            
        }
     
        /// <summary>
        /// The track title is used as the album name. MBReleaseID is set empty here, so the lookup
        /// always goes by name.
        /// </summary>
        public string GetTrackInformationSearch(string title, string artist, string extraData, int page)
        {
            MusicBrainzInputClass mbi = new MusicBrainzInputClass();
            mbi.Artist = artist;
            mbi.AlbumName = title;
            mbi.MBReleaseID = string.Empty;
            
            LastFMClient lpc = new LastFMClient();
            AlbumInformation alb = null;
            
            if (string.IsNullOrEmpty(mbi.MBReleaseID)) {
                alb = lpc.GetAlbumInformationByName(mbi.AlbumName, mbi.Artist, 0);
            } else {
                alb = lpc.GetAlbumInformationByMBID(mbi.MBReleaseID, 0);
            }
            
            BradevexPluginResult res = new BradevexPluginResult();

            if (!alb.IsEmpty) {
                SearchResultItem sr = new SearchResultItem();
                // The item ID keeps the original inputs, e.g. title "Moon Safari" and artist "Air"
                // give "Moon Safari|Air", which GetTrackInformationResult parses back.
                sr.Title = alb.Title + " " + alb.AlbumArtist;
                sr.ID = title + "|" + artist;
                sr.Data = string.Empty;
                // Details shows the track count, e.g. "10 tracks".
                sr.Details = string.Format("{0} tracks", alb.TrackList.Count);
                res.SearchResults.ResultList.Add(sr);
            }
            
            return res.toXML();
        }
     
        public string GetTrackInformationResult(string itemID, string data)
        {
            BradevexPluginResult res = new BradevexPluginResult();

            LastFMClient lpc = new LastFMClient();
            AlbumInformation alb = null;

            // Splits at the first '|': "Moon Safari|Air" gives title "Moon Safari" and artist
            // "Air".
            int delPos = itemID.IndexOf("|");
            string title = itemID.Substring(0, delPos);
            string artist = itemID.Substring(delPos + 1);
            alb = lpc.GetAlbumInformationByName(title, artist, 0);

            if (!alb.IsEmpty) {
                res.Album.IsEmpty = false;
                res.Album.MergeWithAlbumInformation(alb);
            } else {
                // An unmatched lookup still returns a full result, but with the album explicitly
                // flagged empty.
                res.Album.IsEmpty = true;
            }
            
            return res.toXML();
        }
    }
}
