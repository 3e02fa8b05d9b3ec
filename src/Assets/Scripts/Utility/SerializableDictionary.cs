/*
 * Lets a dictionary be written to and read from XML through IXmlSerializable. WriteXml writes each
 * entry as an item element holding key and value elements, using XmlSerializers for TKey and
 * TValue. ReadXml walks the same layout back and stores each pair. The caller writes the wrapper
 * element around WriteXml's output, but ReadXml consumes that wrapper itself, as IXmlSerializable
 * requires.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// A Dictionary that XmlSerializer can write and read: one item element per entry, holding a
    /// key and a value element, each serialized as its own type.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        protected const string ITEM = "item";
        protected const string KEY = "key";
        protected const string VALUE = "value";

        public XmlSchema GetSchema()
        {
            // No schema is supplied for this type.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // IsEmptyElement has to be read before Read moves past the start tag. An empty wrapper
            // has no end tag, so returning here keeps the reader from consuming the following
            // element.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty)
            {
                return;
            }

            reader.MoveToContent();
            // MoveToContent skips whitespace, so NodeType is either the next item or the wrapper's
            // end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ITEM);

                reader.ReadStartElement(KEY);
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement(VALUE);
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Indexer assignment means a key repeated in the XML keeps its last value, where
                // Add would throw. Entries already in the dictionary are kept.
                this[key] = value;

                reader.ReadEndElement();
                reader.MoveToContent();
            }
            // Consumes the wrapper's end tag, leaving the reader after this element.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Items are written in the dictionary's enumeration order.
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement(ITEM);

                writer.WriteStartElement(KEY);
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();

                writer.WriteStartElement(VALUE);
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
