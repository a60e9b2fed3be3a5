/*
 * Finds plugin assemblies in a folder, records what each one can do, and later forwards each
 * request to the right plugin. loadAvailablePlugins scans every *.dll, creates the type named
 * "HeliumMusicManagerPlugin" and reads its name, version and type. It then tries one cast per
 * optional interface to set the HMMPlugin capability flags, and keeps the plugins that load in
 * pluginCache. Every later method takes an index into that list, reads the stored filename and
 * creates a fresh plugin instance through loadType. It makes one call on that instance, disposes
 * it and returns the plugin's answer, or string.Empty when the type is not found.
 * loadAvailablePlugins must run first, because until then the list is empty and every index lookup
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Lornevik.BrilaLix.Interfaces;

namespace RenbeZo
{
    class IMDPluginFrameWork
    { 
        /// <summary>
        /// Holds only the plugins that passed the base probe, in the order the files were scanned;
        /// an entry's position here is the index every other method takes. Nothing removes entries,
        /// and loadAvailablePlugins appends without clearing, so each call adds the folder's
        /// plugins again.
        /// </summary>
        List<HMMPlugin> pluginCache = new List<HMMPlugin>();

        /// <summary>
        /// Loads the assembly at fileName and creates the first type whose simple Name equals
        /// typeToLoad. The name match is case-sensitive and ignores the namespace. It returns null
        /// when no type matches or when anything throws, so a caller cannot tell "type absent" from
        /// "file failed to load".
        /// </summary>
        static private object loadType(string fileName, string typeToLoad)
        {
            object loadedObject = null;
            Assembly a;

            try
            {
                a = Assembly.LoadFile(fileName);

                // GetTypes throws ReflectionTypeLoadException when any type in the assembly cannot
                // load; the catch below turns that into null for the whole file, even if the
                // wanted type itself was fine.
                foreach (Type t in a.GetTypes())
                {
                    if (t.Name == typeToLoad)
                    {
                        // Needs a public parameterless constructor; without one, or if the
                        // constructor throws, the catch returns null. Every call builds a new
                        // instance, so plugins keep no state between calls made through this
                        // class.
                        loadedObject = System.Activator.CreateInstance(t);
                        return loadedObject;
                    }
                }
            }
            catch (Exception e)
            {
                loadedObject = null;
            }
            return loadedObject;
        }

        /// <summary>
        /// Builds pluginCache from pluginPath. A file counts as a plugin only if its type casts to
        /// IBradevexPluginInterface and its three identity calls succeed. A Directory.GetFiles
        /// failure, such as a missing folder, reaches the caller through the outer catch; errors
        /// inside a single file only skip that file or clear one flag.
        /// </summary>
        public void loadAvailablePlugins(string pluginPath)
        {
            try
            {
                // Only the top level of the folder is searched, and the list follows whatever
                // order the file system returns, which fixes the plugin indices.
                string[] pluginList = Directory.GetFiles(pluginPath, "*.dll");
                bool loaded = false;
                IBradevexPluginInterface pluginInterface;
                HMMPlugin plugin;

                foreach (string file in pluginList)
                {
                    loaded = false;
                    pluginInterface = null;
                    // A fresh HMMPlugin starts with every Supports flag false, so any capability
                    // left unprobed or failing stays false.
                    plugin = new HMMPlugin();

                    try
                    {
                        // If the type exists but does not implement the base interface, the cast
                        // throws InvalidCastException. It is swallowed, pluginInterface stays
                        // null, and the file is skipped.
                        pluginInterface = (IBradevexPluginInterface)loadType(file, "HeliumMusicManagerPlugin");
                    }
                    catch (System.Exception) { }
                    if (pluginInterface != null)
                    {
                        loaded = true;
                        try
                        {
                            // All three calls must succeed; if any throws, loaded turns false and
                            // the plugin is dropped even though its type was found.
                            plugin.PluginName = pluginInterface.PluginName();
                            plugin.PluginVersion = pluginInterface.PluginVersion();
                            plugin.InternalPluginType = (int)pluginInterface.InternalPluginType();
                        }
                        catch (Exception ex) { loaded = false; }
                        // Set before the loaded check, but it only matters for plugins that reach
                        // pluginCache, where it is the path every later call reloads from.
                        plugin.filename = file;
                        // Each probe instance is disposed right away, and later requests make
                        // their own instances from the filename.
                        if (pluginInterface is IDisposable)
                            (pluginInterface as IDisposable).Dispose();
                        pluginInterface = null;
                    }

                    // Each probe below follows the same pattern with a fresh instance. A null from
                    // loadType casts fine and leaves the flag false, and a type lacking the
                    // interface throws InvalidCastException, which also leaves it false. Example:
                    // a plugin implementing only IBradevexLyricsInformationEx2 ends up with
                    // SupportsLyricsEx true and every other flag false.
                    if (loaded == true)
                    {

                        try
                        {
                            IBradevexConfigurePlugin conf = (IBradevexConfigurePlugin)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsConfig = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsConfig = false; }
                        // Sets SupportsAudioCD from the plain IBradevexAudioCDInformation
                        // interface; SupportsAudioCDEx is probed separately further down, so a
                        // plugin can have either one, both or neither.
                        try
                        {
                            IBradevexAudioCDInformation conf = (IBradevexAudioCDInformation)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsAudioCD = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsAudioCD = false; }
                        try
                        {
                            IBradevexMultiDownloadArtist conf = (IBradevexMultiDownloadArtist)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsMultiDownloadArtist = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsMultiDownloadArtist = false; }
                        try
                        {
                            IBradevexMultiDownloadAlbum conf = (IBradevexMultiDownloadAlbum)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsMultiDownloadAlbum = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsMultiDownloadAlbum = false; }
                        try
                        {
                            IBradevexTrackInformationEx conf = (IBradevexTrackInformationEx)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsTrackInfoEx = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsTrackInfoEx = false; }
                        // The SupportsLyricsEx flag is tied to the IBradevexLyricsInformationEx2
                        // interface, the same one getLyricsSearch and getLyricsResult cast to.
                        try
                        {
                            IBradevexLyricsInformationEx2 conf = (IBradevexLyricsInformationEx2)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsLyricsEx = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsLyricsEx = false; }
                        try
                        {
                            IBradevexArtistInformationEx conf = (IBradevexArtistInformationEx)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsArtistInfoEx = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsArtistInfoEx = false; }
                        // The album probe comes before the artist probe here, but each probe is
                        // independent, so their order has no effect on the result.
                        try
                        {
                            IBradevexAlbumInformationByMBID conf = (IBradevexAlbumInformationByMBID)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsAlbumInfoByMBID = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsAlbumInfoByMBID = false; }
                        try
                        {
                            IBradevexArtistInformationByMBID conf = (IBradevexArtistInformationByMBID)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsArtistInfoByMBID = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsArtistInfoByMBID = false; }
                        try
                        {
                            IBradevexAudioCDInformationEx conf = (IBradevexAudioCDInformationEx)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsAudioCDEx = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsAudioCDEx = false; }
                        try
                        {
                            IBradevexAlbumReview conf = (IBradevexAlbumReview)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsAlbumReview = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsAlbumReview = false; }
                        try
                        {
                            IBradevexLabelInformationEx conf = (IBradevexLabelInformationEx)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsLabelInfoEx = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsLabelInfoEx = false; }
                        try
                        {
                            IBradevexMultiDownloadLabel conf = (IBradevexMultiDownloadLabel)loadType(file, "HeliumMusicManagerPlugin");
                            if (conf != null)
                            {
                                plugin.SupportsMultiDownloadLabel = true;
                                if (conf is IDisposable)
                                    (conf as IDisposable).Dispose();
                                conf = null;
                            }
                        }
                        catch (Exception ex) { plugin.SupportsMultiDownloadLabel = false; }

                        // Added only after all probes, so the index a plugin gets equals the
                        // number of plugins loaded before it in this scan.
                        pluginCache.Add(plugin);
                    }
                }

            }
            catch (System.Exception e) { throw e; }
        }

        /// <summary>
        /// Number of plugins loaded so far; valid indices for the methods below are 0 to Count() -
        /// 1.
        /// </summary>
        public int Count()
        {
            return pluginCache.Count;
        }

        /// <summary>
        /// Returns the cached entry itself, not a copy, so changes a caller makes to its flags show
        /// up in later reads. An index outside the list makes the List indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public HMMPlugin getPlugin(int pluginIndex)
        {
            return pluginCache[pluginIndex];
        }

        /// <summary>
        /// Linear scan with ordinal, case-sensitive string equality. It returns the first match, so
        /// with two plugins of the same name the later one is never found, and it returns -1 when
        /// none matches.
        /// </summary>
        public int getPluginIndexByName(string name)
        {
            for (int i = 0; i < pluginCache.Count; ++i )
            {
                if (pluginCache[i].PluginName == name)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns what the plugin's ConfigurePlugin returns, or 1 when loadType finds no type. If
        /// the type exists but does not implement IBradevexConfigurePlugin, the cast throws
        /// InvalidCastException to the caller; nothing here checks SupportsConfig.
        /// </summary>
        public int ConfigurePlugin(int pluginIndex)
        {
            int ret = 0;
            string file = pluginCache[pluginIndex].filename;
            IBradevexConfigurePlugin pluginInterface = (IBradevexConfigurePlugin)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                ret = pluginInterface.ConfigurePlugin();
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
            }
            else
                ret = 1;
            return ret;
        }

        /// <summary>
        /// Returns nothing: matches reach comCallback only through the callback wrapper the plugin
        /// is given. If the plugin type is not found, the method quietly does nothing and
        /// comCallback is never called.
        /// </summary>
        public void multiDownloadArtist(int pluginIndex, int page, string artist, IBradevexPluginCOMCallback comCallback)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexMultiDownloadArtist pluginInterface = (IBradevexMultiDownloadArtist)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                // Wraps the COM-side callback in a BradevexPluginCallback so it can be passed to
                // the plugin's MultiDownloadArtist.
                BradevexPluginCallback myCallback = new BradevexPluginCallback(comCallback);
                pluginInterface.MultiDownloadArtist(page, artist, myCallback);
                // Dispose runs only after MultiDownloadArtist returns. If that call throws, the
                // exception reaches the caller and Dispose is not reached.
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
            }
        }

        /// <summary>
        /// Same flow as multiDownloadArtist, with the album name passed through as well.
        /// </summary>
        public void multiDownloadAlbum(int pluginIndex, int page, string artist, string album, IBradevexPluginCOMCallback comCallback)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexMultiDownloadAlbum pluginInterface = (IBradevexMultiDownloadAlbum)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                BradevexPluginCallback myCallback = new BradevexPluginCallback(comCallback);
                pluginInterface.MultiDownloadAlbum(page, artist, album, myCallback);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
            }
        }


        /// <summary>
        /// First half of a two-step lookup: the search returns a string the caller works through,
        /// and a chosen itemID is later sent to getTrackInformationResult. An unsupported plugin
        /// makes the cast throw InvalidCastException, while a missing type gives string.Empty.
        /// </summary>
        public string getTrackInformationSearch(int pluginIndex, string title, string artist, string extraData, int page)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexTrackInformationEx pluginInterface = (IBradevexTrackInformationEx)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                // If the plugin throws, the exception reaches the caller without the instance
                // being disposed.
                string ret = pluginInterface.GetTrackInformationSearch(title, artist, extraData, page);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs on a different instance than the search did. Anything the plugin needs from the
        /// search step must therefore come back through itemID and data, not through object state.
        /// </summary>
        public string getTrackInformationResult(int pluginIndex, string itemID, string data)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexTrackInformationEx pluginInterface = (IBradevexTrackInformationEx)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetTrackInformationResult(itemID, data);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// Lyrics search through IBradevexLyricsInformationEx2, the same interface behind the
        /// SupportsLyricsEx flag.
        /// </summary>
        public string getLyricsSearch(int pluginIndex, string title, string artist, int page)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexLyricsInformationEx2 pluginInterface = (IBradevexLyricsInformationEx2)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetLyricsSearch(title, artist, page);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;    
        }

        /// <summary>
        /// Completes a lyrics lookup on a fresh instance from the itemID and data handed back by
        /// the caller.
        /// </summary>
        public string getLyricsResult(int pluginIndex, string itemID, string data)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexLyricsInformationEx2 pluginInterface = (IBradevexLyricsInformationEx2)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetLyricsResult(itemID, data);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty; 
        }

        /// <summary>
        /// Artist search through IBradevexArtistInformationEx; page is passed to the plugin
        /// unchanged, and this code puts no range on it.
        /// </summary>
        public string getArtistSearch(int pluginIndex, string artist, int page)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexArtistInformationEx pluginInterface = (IBradevexArtistInformationEx)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetArtistSearch(artist, page);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// Second step of the artist lookup, with the same fresh-instance rule as the other Result
        /// methods.
        /// </summary>
        public string getArtistResult(int pluginIndex, string itemID, string data)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexArtistInformationEx pluginInterface = (IBradevexArtistInformationEx)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetArtistResult(itemID, data);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;   
        }

        /// <summary>
        /// Uses the Ex audio CD interface, the one behind SupportsAudioCDEx; getAudioCDInfo uses
        /// the plain one instead.
        /// </summary>
        public string getAudioCDSearch(int pluginIndex, string cdDrive, int page)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexAudioCDInformationEx pluginInterface = (IBradevexAudioCDInformationEx)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetAudioCDSearch(cdDrive, page);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// Completes an audio CD lookup from the itemID and data the caller got from the search
        /// step.
        /// </summary>
        public string getAudioCDResult(int pluginIndex, string itemID, string data)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexAudioCDInformationEx pluginInterface = (IBradevexAudioCDInformationEx)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetAudioCDResult(itemID, data);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// One-step lookup with no paging; returns string.Empty when the plugin type is not found.
        /// </summary>
        public string getAlbumReview(int index, string title, string artist)
        {
            string file = pluginCache[index].filename;
            IBradevexAlbumReview pluginInterface = (IBradevexAlbumReview)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetAlbumReview(title, artist);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }


        /// <summary>
        /// Uses the plain IBradevexAudioCDInformation interface, the one behind SupportsAudioCD,
        /// and takes the drive but no page or item.
        /// </summary>
        public string getAudioCDInfo(int pluginIndex, string cdDrive)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexAudioCDInformation pluginInterface = (IBradevexAudioCDInformation)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetAudioCDInformation(cdDrive);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// MBID and isPUID go to the plugin unchanged; how isPUID changes the meaning of the
        /// identifier is up to the plugin.
        /// </summary>
        public string getArtistResultByMBID(int pluginIndex, string MBID, bool isPUID)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexArtistInformationByMBID pluginInterface = (IBradevexArtistInformationByMBID)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetArtistResultByMBID(MBID, isPUID);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;

            }
            return string.Empty;
        }

        /// <summary>
        /// Passes all four values to the plugin unchanged; noDialogs is handed on, not acted on
        /// here.
        /// </summary>
        public string getAlbumResultByMBID(int pluginIndex, string MBID, string albumName, bool isPUID, bool noDialogs)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexAlbumInformationByMBID pluginInterface = (IBradevexAlbumInformationByMBID)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetAlbumResultByMBID(MBID, albumName, isPUID, noDialogs);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the base interface, which every cached plugin passed during loading. The cast
        /// therefore succeeds for any entry whose file still loads, which is why no Supports flag
        /// exists for pictures.
        /// </summary>
        public string getPicture(int pluginIndex, string url)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexPluginInterface pluginInterface = (IBradevexPluginInterface)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetPicture(url);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;

        }

        /// <summary>
        /// Label search through IBradevexLabelInformationEx, the interface behind
        /// SupportsLabelInfoEx.
        /// </summary>
        public string getLabelInfoSearch(int pluginIndex, string label, int page)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexLabelInformationEx pluginInterface = (IBradevexLabelInformationEx)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetLabelSearch(label, page);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// Second step of the label lookup, on a fresh instance like the other Result methods.
        /// </summary>
        public string getLabelInfoResult(int pluginIndex, string itemID, string data)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexLabelInformationEx pluginInterface = (IBradevexLabelInformationEx)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                string ret = pluginInterface.GetLabelResult(itemID, data);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same callback flow as multiDownloadArtist: results arrive only through comCallback, and
        /// a missing type means nothing happens.
        /// </summary>
        public void multiDownloadLabel(int pluginIndex, int page, string label, IBradevexPluginCOMCallback comCallback)
        {
            string file = pluginCache[pluginIndex].filename;
            IBradevexMultiDownloadLabel pluginInterface = (IBradevexMultiDownloadLabel)loadType(file, "HeliumMusicManagerPlugin");
            if (pluginInterface != null)
            {
                BradevexPluginCallback myCallback = new BradevexPluginCallback(comCallback);
                pluginInterface.MultiDownloadLabel(page, label, myCallback);
                if (pluginInterface is IDisposable)
                    (pluginInterface as IDisposable).Dispose();
                pluginInterface = null;
            }
        }

    }
}
