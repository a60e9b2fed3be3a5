/*
 * Answers a host application's artist, album and track lookups with XML results built from
 * AcoustID fingerprint matches, MusicBrainz metadata, Discogs and Last.fm. Each lookup parses its
 * raw string argument with MusicBrainzInputHelper.ParseMBInput, calls the web clients in turn, and
 * serializes either a BradevexPluginResult or a BradevexEmptyPluginResult. The album lookup has
 * the longest path: a release MBID from the input, then a fingerprint match, then an album-name
 * match, then Discogs and Last.fm enrichment, and finally a Discogs search. The class has no
 * fields, and every call creates its own clients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevik.BrilaLix.Interfaces;
using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.APIBase.Net;
using Lornevik.APIs.AcoustID;
using Lornevik.APIs.MusicBrainz;
using Lornevik.APIs.Discogs;
using Lornevik.APIs.LastFM;
using Lornevik.BrilaLix.ResultTypes;
using Lornevik.BrilaLix.BaseTypes;
using Lornevik.APIs.APIBase.Forms;
using System.Windows.Forms;

namespace AcoustIDPlugin
{
    public class HeliumMusicManagerPlugin :
         IBradevexPluginInterface,
         IBradevexArtistInformationByMBID,
         IBradevexAlbumInformationByMBID, IBradevexTrackInformationEx
    {
        public string PluginName()
        {
            return "AcoustID Plug-in";
        }

        public string PluginVersion()
        {
            return "1.2.0.0";
        }

        public BradevexPluginType InternalPluginType()
        {
            return BradevexPluginType.eMusicInformation;
        }

        /// <summary>
        /// Pictures are not served by this plugin, so every URL gives an empty string.
        /// </summary>
        public string GetPicture(string url)
        {
            return string.Empty;
        }


        /// <summary>
        /// The fingerprint data in id is resolved to an artist MBID through AcoustID, and the
        /// MusicBrainz record for that MBID is merged into a result marked non-empty. The isPUID
        /// flag is not read.
        /// </summary>
        public string GetArtistResultByMBID(string id, bool isPUID)
        {
            MusicBrainzInputClass mbi = MusicBrainzInputHelper.ParseMBInput(id);
            AcoustIDClient acc = new AcoustIDClient();
            string artistID = acc.GetArtistMBIDFromFingerprint(mbi);
            if (artistID == string.Empty)
            {
                BradevexEmptyPluginResult ier = new BradevexEmptyPluginResult();
                return ier.toXML();
            }

            MusicBrainzClient mbc = new MusicBrainzClient();
            ArtistInformation ai = mbc.GetArtistInformationByMBID(artistID);

            BradevexPluginResult ipr = new BradevexPluginResult();
            ipr.Artist.IsEmpty = false;
            ipr.Artist.MergeWithArtistInformation(ai);
            return ipr.toXML();

        }

       

        /// <summary>
        /// A release is chosen from the input's release MBID, a fingerprint match or an album-name
        /// match, then enriched from other sources. The isPUID and noDialogs flags are not read, so
        /// a selection dialog can appear whenever several releases match.
        /// </summary>
        public string GetAlbumResultByMBID(string id, string albumName, bool isPUID, bool noDialogs)
        {
             MusicBrainzInputClass mbi = MusicBrainzInputHelper.ParseMBInput(id);
            AcoustIDClient acc = new AcoustIDClient();
            string artistID = string.Empty;
            string releaseID = mbi.MBReleaseID;
            
            // Fingerprints are only used when the input has no release MBID and holds at least one
            // fingerprint. The out parameter also sets artistID.
            if ((releaseID == string.Empty) && (mbi.FingerPrints.Count > 0))
            {
                List<AcoustIDRelease> mbReleases = acc.GetMBReleasesFromFingerprint(mbi, true, out artistID);
                switch (mbReleases.Count)
                {
                    case 0:
                        releaseID = string.Empty;
                        break;
                    case 1:
                        releaseID = mbReleases[0].MBID;
                        break;
                    // With two or more candidates the user picks one. Cancelling leaves selected
                    // at -1 and clears releaseID, so the album-name lookup below still gets a
                    // chance.
                    default:
                        List<MusicBrainzReleaseUI> releases = new List<MusicBrainzReleaseUI>();
                        foreach (AcoustIDRelease mb in mbReleases)
                        {
                          MusicBrainzReleaseUI releaseUI = new   MusicBrainzReleaseUI();
                            releaseUI.CDs = mb.CDs;
                            releaseUI.MBID = mb.MBID;
                            releaseUI.Title = mb.Title;
                            releaseUI.Tracks = mb.Tracks;
                            releaseUI.Year = mb.Year;
                            releases.Add(releaseUI);
                        }
                        {
                            int selected = -1;
                            SelectReleaseForm srf = new SelectReleaseForm();
                            srf.populate(releases);
                            if (srf.ShowDialog() == DialogResult.OK)
                            {
                                selected = srf.selectedIndex();
                            }
                            if (selected == -1)
                            {
                                releaseID = string.Empty;
                            }
                            else
                            {
                                // The index is valid here because releases was filled in the same
                                // order as mbReleases.
                                releaseID = releases[selected].MBID;
                            }
                        }
                        break;
                }



            }


            // Runs after a fingerprint miss or a cancelled dialog, and overwrites artistID with
            // the artist found for the album name.
            if ((releaseID == string.Empty) && (mbi.AlbumName != string.Empty))
            {
                MusicBrainzClient mbc = new MusicBrainzClient();
                releaseID = mbc.GetReleaseIDByAlbumName(mbi, out artistID);
            }
            if (releaseID != string.Empty)
            {
               
                MusicBrainzClient mbc = new MusicBrainzClient();
                AlbumInformation ai = mbc.GetAlbumInformationByMBID(releaseID);

                BradevexPluginResult ipr = new BradevexPluginResult();
                ipr.Album.IsEmpty = false;
                
                ipr.Album.MergeWithAlbumInformation(ai);
                // Assigned after the merge, so the stored artist ID is the one found by the
                // fingerprint or name lookup.
                ipr.Album.MusicBrainzArtistID = artistID;

                //attempt to obtain a more complete record from discogs

                string discogsID = string.Empty;
                if (!string.IsNullOrEmpty(ai.DiscogsURL))
                {
                    // The Discogs release ID is the text after the last slash, so
                    // ".../release/12345" gives "12345". A URL ending in a slash gives an empty
                    // ID, and Discogs is skipped.
                    int p = ai.DiscogsURL.LastIndexOf("/");
                    if (p != -1)
                    {
                        discogsID = ai.DiscogsURL.Substring(p + 1);
                        discogsID = discogsID.Trim();
                    }
                }

                if (discogsID != string.Empty)
                {
                    DiscogsClient dc = new DiscogsClient();
                    string url = string.Format("https://api.discogs.com/releases/{0}",discogsID);
                    AlbumInformation ai2 =   dc.GetAlbumWithTrackInformation(url, string.Empty);
                    ipr.Album.MergeWithAlbumInformation(ai2);
                }


                //if we have no picture at all, try to obtain it from lastFM

                if (string.IsNullOrEmpty(ipr.Album.PictureFile))
                {
                    // Last.fm is only asked when neither the MusicBrainz nor the Discogs merge
                    // supplied a picture file.
                    LastFMClient lfc = new LastFMClient();
                    AlbumInformation ai3 = lfc.GetAlbumInformationByMBID(releaseID,0);
                    ipr.Album.MergeWithAlbumInformation(ai3);

                }


                // Runs after every merge, so it works on the combined album record.
                ipr.Album.UpdateTotalCDs();


               


                return ipr.toXML();

            }

            // Reached only when no release ID was found. It needs both an album name and an
            // artist, and accepts only a single Discogs hit. Zero hits or several hits fall
            // through to the empty result.
            if (!string.IsNullOrEmpty(mbi.AlbumName) && !string.IsNullOrEmpty(mbi.Artist))
            {
                //attempt to find it at discogs
                DiscogsClient dc = new DiscogsClient();
                
               List<SearchInformation> si =  dc.SearchAlbumByTrack(mbi.Artist, mbi.AlbumName, 0);
               if (si.Count ==1)
               {
                   SearchInformation siR = si[0];
                   AlbumInformation ai = dc.GetAlbumWithTrackInformation(siR.ID, string.Empty);

                   BradevexPluginResult ipr = new BradevexPluginResult();
                   ipr.Album.IsEmpty = false;

                   ipr.Album.MergeWithAlbumInformation(ai);
                   // artistID may still be empty here, because neither earlier lookup found an
                   // artist.
                   ipr.Album.MusicBrainzArtistID = artistID;
                   return ipr.toXML();


               }

            }
           

            // This empty result is returned when no source produced an album.
            BradevexEmptyPluginResult ier = new BradevexEmptyPluginResult();
            return ier.toXML();


        }




        /// <summary>
        /// The title is parsed as MusicBrainz input and looked up by album name. This gives at most
        /// one search item, pairing the parsed album name with its release ID. The artist,
        /// extraData and page arguments are not read.
        /// </summary>
        public string GetTrackInformationSearch(string title, string artist, string extraData, int page)
        {
            MusicBrainzInputClass mbi = MusicBrainzInputHelper.ParseMBInput(title);
            MusicBrainzClient mbc = new MusicBrainzClient();
            string artistID = string.Empty;
            string releaseID = mbc.GetReleaseIDByAlbumName(mbi, out artistID);
            BradevexPluginResult ipr = new BradevexPluginResult();
            if (releaseID != string.Empty)
                ipr.SearchResults.ResultList.Add(new SearchResultItem { Title = mbi.AlbumName, ID = releaseID });
           return ipr.toXML();




        }

        /// <summary>
        /// The AcoustID client's string is returned as is, without the plugin result wrapper.
        /// itemID is not read.
        /// </summary>
        public string GetTrackInformationResult(string itemID, string data)
        {
            MusicBrainzInputClass mbi = MusicBrainzInputHelper.ParseMBInput(data);
            AcoustIDClient acc = new AcoustIDClient();
            return acc.GetAcoustIDFromFingerprint(mbi);
        }



    }

   
}
