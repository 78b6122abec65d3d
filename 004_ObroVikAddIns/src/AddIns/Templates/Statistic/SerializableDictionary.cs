/*
 * Dictionary that XmlSerializer can handle through IXmlSerializable. Each entry is written as an
 * item element holding a key element and a value element, and each key and value is serialized
 * with its own XmlSerializer. ReadXml expects exactly the layout WriteXml produces, so a change to
 * one must be mirrored in the other.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Runtime.InteropServices;

namespace AddIns.Templates.Statistic
{
	[XmlRoot("dictionary")]
	[ComVisibleAttribute(false)]
	public class SerializableDictionary<TKey, TValue>
		: Dictionary<TKey, TValue>, IXmlSerializable
	{
		public XmlSchema GetSchema()
		{
			// Returning null is the documented choice for IXmlSerializable implementations.
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			XmlSerializer keySer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSer = new XmlSerializer(typeof(TValue));

			// The empty-element flag must be read before Read(), which moves past the wrapper
			// element; <dictionary/> then adds nothing.
			bool wasEmpty = reader.IsEmptyElement;
			reader.Read();

			if (wasEmpty)
				return;

			// Loops until the wrapper's closing tag; MoveToContent skips the whitespace between
			// items.
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.ReadStartElement("item");

				reader.ReadStartElement("key");
				TKey key = (TKey)keySer.Deserialize(reader);
				reader.ReadEndElement();

				reader.ReadStartElement("value");
				TValue value = (TValue)valueSer.Deserialize(reader);
				reader.ReadEndElement();

				// Add throws ArgumentException on a duplicate key, which aborts the whole read.
				this.Add(key, value);

				reader.MoveToContent();
				reader.ReadEndElement();
				reader.MoveToContent();
			}

			// Consumes the wrapper's end tag, leaving the reader after the dictionary as
			// XmlSerializer requires.
			reader.ReadEndElement();
		}

		/// <summary>
		/// The outer element is written by the caller's serializer; only the item elements are
		/// produced here.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			XmlSerializer keySer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSer = new XmlSerializer(typeof(TValue));
			XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			ns.Add(string.Empty, string.Empty);

			foreach (TKey key in this.Keys)
			{
				writer.WriteStartElement("item", string.Empty);

				writer.WriteStartElement("key", string.Empty);
				keySer.Serialize(writer, key);
				writer.WriteEndElement();

				writer.WriteStartElement("value", string.Empty);
				TValue value = this[key];
				// serialize value without namespaces
				valueSer.Serialize(writer, value, ns);
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
		}
	}
}
