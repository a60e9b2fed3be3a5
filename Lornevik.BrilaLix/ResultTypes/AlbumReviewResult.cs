/*
 * Holds an album review for the plugin's XML output, under an album-review root with the review
 * text in a CDATA data element.
 */
using System;
using Lornevik.APIs.APIBase.Audio;
using System.Xml.Serialization;

using Lornevik.APIs.APIBase;

namespace Lornevik.BrilaLix.ResultTypes
{
    [XmlRoot("album-review")]
    public class AlbumReviewResult
    {
        /// <summary>
        /// Starts true, so the plugin result skips the review until a caller clears it.
        /// </summary>
        private bool isEmpty = true;

        private CDATA review;

        public AlbumReviewResult()
        {
            review = new CDATA();        
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }

        [XmlElement("framework-version")]
        public int PluginFrameworkVersion { get; set; }

        [XmlElement("data", Type = typeof(CDATA))]
        public CDATA Review
        {
            get { return review; }
            set { review = value; }
        }

    }
}
