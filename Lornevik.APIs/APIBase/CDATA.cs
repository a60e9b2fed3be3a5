using System;

using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Lornevik.APIs.APIBase
{
    /// <summary>
    /// Allows CDATA to be serialized. Though you will never want to used it normally.
    /// It is meant to be used only [XmlElement("foo", Type=typeof(CDATA))] in your object
    /// </summary>
    public class CDATA : IXmlSerializable
    {
        private string text;

        public CDATA()
        {
        }

        public CDATA(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// IXmlSerializable expects null when no schema is supplied.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Returns the element's text whether it was written as a CDATA section or as plain
            // text.
            text = reader.ReadElementContentAsString();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes only the CDATA section; the enclosing element comes from the XmlElement
            // attribute on the owning property.
            writer.WriteCData(text);
        }
    }
}
