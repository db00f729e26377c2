using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CyvaNor.Helper
{
    /// <summary>
    /// A Dictionary that XmlSerializer reads and writes, as the tables are stored:
    /// &lt;dictionary&gt;&lt;item key="1"&gt;&lt;ArmorData&gt;...&lt;/ArmorData&gt;&lt;/item&gt;...&lt;/dictionary&gt;
    /// The key is an attribute; the value element is whatever XmlSerializer writes for TValue.
    /// A key read twice keeps the last value.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ITEM_NAME = "item";
        private const string KEY_NAME = "key";

        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;

            reader.MoveToContent();
            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
            {
                // Anything but an item is skipped.
                if (reader.NodeType != XmlNodeType.Element || reader.LocalName != ITEM_NAME)
                {
                    reader.Skip();
                    reader.MoveToContent();
                    continue;
                }

                TKey key = ParseKey(reader.GetAttribute(KEY_NAME));

                // An empty item gives the default value.
                TValue value = default(TValue);
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.ReadStartElement(ITEM_NAME);
                    reader.MoveToContent();
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        value = (TValue)valueSerializer.Deserialize(reader);
                        reader.MoveToContent();
                    }
                    reader.ReadEndElement();
                }

                this[key] = value;
                reader.MoveToContent();
            }

            if (reader.NodeType == XmlNodeType.EndElement)
                reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // No xsi/xsd declarations on every value.
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);

            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement(ITEM_NAME);
                writer.WriteAttributeString(KEY_NAME, Convert.ToString(pair.Key, CultureInfo.InvariantCulture));
                valueSerializer.Serialize(writer, pair.Value, namespaces);
                writer.WriteEndElement();
            }
        }
        #endregion IXmlSerializable Members

        // Key text to TKey: enums by name or value, others by Convert.ChangeType.
        private static TKey ParseKey(string text)
        {
            if (null == text)
                throw new XmlException("dictionary item without a key attribute");

            Type keyType = typeof(TKey);
            if (keyType.IsEnum)
                return (TKey)Enum.Parse(keyType, text, true);

            return (TKey)Convert.ChangeType(text, keyType, CultureInfo.InvariantCulture);
        }
    }
}
