/*
 * Defines the XML shape of a search response: a track-search-result root holding a results array
 * whose items each carry title, details, id and data elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenbeZo
{
    [XmlRoot("result")]
    public class SearchResultItem
    {
        #region XML properties
        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("details")]
        public string Details{ get; set; }

        [XmlElement("id")]
        public string ID { get; set; }

        private CDATA data;

        [XmlElement("data")]
        public string Data { get; set; }
        #endregion
    }

    [XmlRoot("track-search-result")]
    public class SearchResult
    {
        private List<SearchResultItem> resultList;

        public SearchResult()
        {
            resultList = new List<SearchResultItem>();
        }

        /// <summary>
        /// Serialized as a results element with one result element per item; the constructor's
        /// empty list lets callers add items without a null check.
        /// </summary>
        [XmlArray("results")]
        [XmlArrayItem("result", typeof(SearchResultItem))]
        public List<SearchResultItem> ResultList
        {
            get{ return resultList;}
            set{ resultList = value;}
        }
    }
}
