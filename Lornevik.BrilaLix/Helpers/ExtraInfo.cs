/*
 * Parses an XML string into one entry for each child of the root element, each carrying a track
 * length, an identifier and a file name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Lornevik.BrilaLix.Helpers
{
    public class ExtraTrackInfoItem
    {
        public string filename;
        public int duration;
        public string PUID;
    }

    public static class ExtraInfo
    {
        public static void ParseExtraInfo(string xmlExtraInfo, out List<ExtraTrackInfoItem> resultList)
        {
            resultList = new List<ExtraTrackInfoItem>();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlExtraInfo);

            XmlNode node = doc.DocumentElement;
            node = node.FirstChild;
            while (node != null)
            {
                ExtraTrackInfoItem newItem = new ExtraTrackInfoItem();
                // Every child, whatever its element name, needs length and puid attributes and a
                // first child node, or the loop throws; length must parse as an Int32.
                newItem.duration = Int32.Parse(node.Attributes.GetNamedItem("length").Value);
                newItem.PUID = node.Attributes.GetNamedItem("puid").Value;
                // The file name is the value of the child's first node, so it is taken from a
                // leading text node.
                newItem.filename = node.FirstChild.Value;
                resultList.Add(newItem);

                node = node.NextSibling;
            }
        }
    }
}
