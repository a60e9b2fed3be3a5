/*
 * Turns audio-fingerprint XML into track information for the host by looking the fingerprint up
 * with AcoustID and, for the detail call, with Last.fm. The search call builds one result per
 * matched recording and packs that recording's fingerprint back into the result ID. The host
 * passes that ID to the result call, which repeats the AcoustID lookup and uses only the first
 * recording. The calls share no state; each one creates its own clients.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.AcoustID;
using Lornevik.APIs.LastFM;
using Lornevik.BrilaLix.BaseTypes;
using Lornevik.BrilaLix.Interfaces;

namespace AcoustIDTrackPlugin
{
    /// <summary>
    /// The main plugin class for the AcoustID Track Plugin.
    /// Populates an BradevexPluginResult.Album from the provided xml attribute.
    /// </summary>
    public class HeliumMusicManagerPlugin : IBradevexPluginInterface, IBradevexTrackInformationEx
    {
        public string PluginName()
        {
            return "AcoustID Track Plug-in";

        }

        public string PluginVersion()
        {
            return "1.2.0.0";
        }

        public BradevexPluginType InternalPluginType()
        {
            return BradevexPluginType.TrackInformation;
        }

        public string GetPicture(string url)
        {
            return string.Empty;
        }

        public string GetTrackInformationSearch(string title, string artist, string extraData, int page)
        {
            // title holds the fingerprint xml; each result's id holds the fingerprint of its recording, read again by the result
            Lornevik.BrilaLix.ResultTypes.BradevexPluginResult result = new Lornevik.BrilaLix.ResultTypes.BradevexPluginResult();
            MusicBrainzInputClass input = MusicBrainzInputHelper.ParseMBInput(title);
            List<AcoustIDRecording> recordings = new AcoustIDClient().GetRecordingFromFingerprint(input);
            for (int i = 0; i < recordings.Count; i++)
            {
                AcoustIDRecording recording = recordings[i];
                // Recordings without a MusicBrainz ID are skipped, so the list can be shorter than
                // the recordings. For example, with three recordings where the second has no ID,
                // the results carry the fingerprints at index 0 and 2.
                if (!string.IsNullOrEmpty(recording.RecordingMBID))
                {
                    // Only the fingerprint at the recording's own index and its duration are
                    // wrapped. Disabling formatting keeps the ID on one line, with no indentation
                    // whitespace added.
                    string id = new XElement("mbinput", new XElement("fingerprints", new XElement("fingerprint",
                        new XAttribute("duration", input.FingerPrints[i].Duration), input.FingerPrints[i].FingerPrint))).ToString(SaveOptions.DisableFormatting);
                    result.SearchResults.ResultList.Add(new Lornevik.BrilaLix.ResultTypes.SearchResultItem { Title = recording.Artist + " - " + recording.Title, ID = id, Data = recording.RecordingMBID });
                }
            }
            return result.toXML();
        }

        public string GetTrackInformationResult(string itemID, string data)
        {
            // parse out the xml data
            MusicBrainzInputClass inputClass = MusicBrainzInputHelper.ParseMBInput(itemID);

            // create an acoust id client
            AcoustIDClient client = new AcoustIDClient();

            // get the basic track data from acoust id
            List<AcoustIDRecording> recordings = client.GetRecordingFromFingerprint(inputClass);

            TrackInformation trackData = null;

            // If there is no match, an empty plugin result is returned instead of an album with no
            // tracks.
            if (recordings.Count == 0)
                return new Lornevik.BrilaLix.ResultTypes.BradevexEmptyPluginResult().toXML();

            // get detailed track data from last.fm
            AcoustIDRecording first = recordings[0];
            // Last.fm is queried only when the first recording has a MusicBrainz ID. Otherwise the
            // track keeps just the AcoustID title, artist and IDs.
            if (!string.IsNullOrEmpty(first.RecordingMBID))
            {
                LastFMClient lastClient = new LastFMClient();
                trackData = lastClient.GetTrackInformationByMBID(first.RecordingMBID);
            }

            // create the plug-in result
            Lornevik.BrilaLix.ResultTypes.BradevexPluginResult result = new Lornevik.BrilaLix.ResultTypes.BradevexPluginResult();

            // The album is marked non-empty even when Last.fm added nothing, because a track is
            // always added below.
            result.Album.IsEmpty = false;

            // create a track result
            Lornevik.BrilaLix.ResultTypes.TrackResult trackResult = new Lornevik.BrilaLix.ResultTypes.TrackResult();

            trackResult.Title = first.Title;
            trackResult.MBRecordingID = first.RecordingMBID;
            trackResult.Artist = first.Artist;
            trackResult.MBArtistID = first.ArtistMBID;

            // trackData is still null when the first recording had no ID.
            if (trackData != null)
            {
                trackResult.CurrentTrack = trackData.CurrentTrack;
                trackResult.Album = trackData.Album;
                // The release ID goes on the album, not on the track result.
                result.Album.MusicBrainzReleaseID = trackData.AlbumMBID;
            }

            // add the track to the album
            result.Album.TrackList.Add(trackResult);

            return result.toXML();
        }
    }
}
