/*
 * Holds lyrics for the plugin's XML output under a lyrics root, with the text in a CDATA data
 * element; IsEmpty starts true, so the plugin result writes nothing until a caller clears it.
 */
using System;
using Lornevik.APIs.APIBase.Audio;
using System.Xml.Serialization;

using Lornevik.APIs.APIBase;

namespace Lornevik.BrilaLix.ResultTypes
{
    [XmlRoot("lyrics")]
    public class LyricsResult
    {
        private bool isEmpty = true;

        private CDATA lyrics;

        public LyricsResult()
        {
            lyrics = new CDATA();
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }

        [XmlElement("framework-version")]
        public int PluginFrameworkVersion { get; set; }

        [XmlElement("data", Type = typeof(CDATA))]
        public CDATA Lyrics
        {
            get { return lyrics; }
            set { lyrics = value; }
        }

    }
}
