/*
 * A metadata-source plug-in that answers the host with XML. It looks up tracks on MusicBrainz by
 * PUID, and it builds album information from a MusicBrainz release, then adds data from Discogs
 * and Last.fm. Track lookup takes two calls. GetTrackInformationSearch serializes an MBTrackResult
 * into the Data of a single search result item. GetTrackInformationResult later receives that
 * string, deserializes it and turns each track into a TrackResult. The private UTF-8 helpers
 * convert between bytes and strings for this round trip.
 */
namespace MusicBrainzPlugin {

using Lornevik.BrilaLix.BaseTypes;
using Lornevik.BrilaLix.Helpers;
using Lornevik.BrilaLix.Interfaces;
using Lornevik.BrilaLix.ResultTypes;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.Discogs;
using Lornevik.APIs.LastFM;
using Lornevik.APIs.MusicBrainz;
using Lornevik.Utils;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using System.Collections.Generic;
public class HeliumMusicManagerPlugin : IBradevexPluginInterface, IBradevexTrackInformationEx, IBradevexAlbumInformationByMBID
{
    public string PluginName()
    {
        return "MusicBrainz Plug-in";
    }

    public string PluginVersion()
    {
        return "1.4.0.0";
    }

    public BradevexPluginType InternalPluginType()
    {
        return BradevexPluginType.MetaDataSource;
    }

    /// <summary>
    /// Downloads the image into the plug-in picture temp folder, named after the last segment of
    /// the URL, and returns the path held in tempFile on success or an empty string when the
    /// download reports failure.
    /// </summary>
    public string GetPicture(string url)
    {
        String tempFile = PluginHelper.GetPictureTempPath() + Path.GetFileName(url);

        if (WebUtils.GetImageFromURL(url, ref tempFile))
            return tempFile;

        return string.Empty;
    }

    private string UTF8ByteArrayToString(byte[] characters)
    {
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        return encoding.GetString(characters);
    }

    private byte[] StringToUTF8ByteArray(string pXmlString)
    {
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        return encoding.GetBytes(pXmlString);
    }

    /// <summary>
    /// Adds one MBTrack per extra-info item, in item order, so each result position matches its
    /// input item.
    /// </summary>
    public string GetTrackInformationSearch(string title, string artist, string extraData, int page)
    {
        List<ExtraTrackInfoItem> extraTrackInfoList = null;
        ExtraInfo.ParseExtraInfo(extraData, out extraTrackInfoList);

        BradevexPluginResult tempResult = new BradevexPluginResult();
        MBTrackResult results = new MBTrackResult();
        MusicBrainzClient mb = new MusicBrainzClient();
        MBTrack myTrack;

        foreach (ExtraTrackInfoItem item in extraTrackInfoList)
        {
            // Items with a blank PUID still get an empty MBTrack instead of being skipped, which
            // keeps that alignment.
            if (item.PUID.Trim() != string.Empty)
            {
                myTrack = mb.GetTrackInfoByPUIDAsMBTrack(item.PUID);
                results.MBTracks.Add(myTrack);
            }
            else
            {
                MBTrack emptyTrack = new MBTrack();
                results.MBTracks.Add(emptyTrack);
            }
        }

        SearchResultItem mr = new SearchResultItem();
        mr.Title = "MusicBrainz results";

        String output = null;

        // The serializer writes UTF-8 bytes into the memory stream through the writer; those bytes
        // are then decoded into the string stored as the item's Data.
        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer mySerializer = new XmlSerializer(typeof(MBTrackResult));
        XmlTextWriter myWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
        mySerializer.Serialize(myWriter, results);
        memoryStream = (MemoryStream)myWriter.BaseStream;
        output = UTF8ByteArrayToString(memoryStream.ToArray());
        mr.Data = output;
        tempResult.SearchResults.ResultList.Add(mr);

        return (tempResult.toXML());
    }

    /// <summary>
    /// data must be the XML that GetTrackInformationSearch placed in a result's Data. Each track
    /// becomes one TrackResult in the same order, under an album marked non-empty with an empty
    /// title.
    /// </summary>
    public string GetTrackInformationResult(string itemID, string data)
    {
        XmlSerializer mySerializer = new XmlSerializer(typeof(MBTrackResult));

        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(data));
        XmlTextWriter myWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
        MBTrackResult results;

        // Reads from the stream built from the UTF-8 bytes of data.
        results = (MBTrackResult)mySerializer.Deserialize(memoryStream);

        BradevexPluginResult tempResult = new BradevexPluginResult();
        tempResult.Album.IsEmpty = false;
        tempResult.Album.Title = string.Empty;

        TrackResult myResult;

        foreach (MBTrack track in results.MBTracks)
        {
            myResult = new TrackResult();
            myResult.Album = track.Album;
            myResult.Artist = track.Artist;
            myResult.Title = track.Title;
            myResult.SortArtist = track.SortArtist;
            tempResult.Album.TrackList.Add(myResult);
        }

        return (tempResult.toXML());
    }

    /// <summary>
    /// Resolves the parsed id to a MusicBrainz release ID through the album-name lookup. An empty
    /// release ID gives an empty plug-in result. Otherwise the album is built by merging
    /// MusicBrainz data first, then Discogs, then Last.fm.
    /// </summary>
    public string GetAlbumResultByMBID(string id, string albumName, bool isPUID, bool noDialogs)
    {
        MusicBrainzInputClass mbInput = MusicBrainzInputHelper.ParseMBInput(id);

        MusicBrainzClient mbClient = new MusicBrainzClient();
        string artistID = string.Empty;
        string releaseID = mbClient.GetReleaseIDByAlbumName(mbInput, out artistID);

        if (releaseID != string.Empty)
        {

            AlbumInformation newAlbumInformation = mbClient.GetAlbumInformationByMBID(releaseID);

            BradevexPluginResult tempResult = new BradevexPluginResult();
            tempResult.Album.IsEmpty = false;
            tempResult.Album.MergeWithAlbumInformation(newAlbumInformation);

            string discogsID = string.Empty;

            // The Discogs ID is the trimmed text after the last slash of the Discogs URL; for
            // example, a URL ending in "/release/12345" yields "12345". A URL with no slash leaves
            // the ID empty, so Discogs is skipped.
            if (!string.IsNullOrEmpty(newAlbumInformation.DiscogsURL))
            {
                int splitPos = newAlbumInformation.DiscogsURL.LastIndexOf("/");
                if (splitPos != -1)
                {
                    discogsID = newAlbumInformation.DiscogsURL.Substring(splitPos + 1);
                    discogsID = discogsID.Trim();
                }
            }

            if (discogsID != string.Empty)
            {
                DiscogsClient dClient = new DiscogsClient();
                string fullURL = string.Format("https://api.discogs.com/releases/{0}", discogsID);
                AlbumInformation discogsAlbumInformation = dClient.GetAlbumWithTrackInformation(fullURL, string.Empty);
                tempResult.Album.MergeWithAlbumInformation(discogsAlbumInformation);
            }

            // Last.fm is queried, by the MusicBrainz release ID, only when the earlier merges left
            // no picture file.
            if (string.IsNullOrEmpty(tempResult.Album.PictureFile))
            {
                LastFMClient lmClient = new LastFMClient();
                AlbumInformation lastFMAlbumInformation = lmClient.GetAlbumInformationByMBID(releaseID, 0);
                tempResult.Album.MergeWithAlbumInformation(lastFMAlbumInformation);
            }

            // Runs after all merges so the CD total reflects the final track list.
            tempResult.Album.UpdateTotalCDs();
            return (tempResult.toXML());
        }
        else
        {
            BradevexEmptyPluginResult result = new BradevexEmptyPluginResult();
            return (result.toXML());
        }
    }
}
}
