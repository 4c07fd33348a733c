using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Raldevel.Data
{
	/// <summary>
	/// A dictionary that XmlSerializer can read and write, one element per entry: &lt;item key="..."&gt;value&lt;/item&gt;.
	/// </summary>
	[XmlRoot("dictionary")]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
	{
		private const string tooltipsFile = "tooltips.xml";

		/// <summary>
		/// The menu tooltips, keyed by what the menus' GetTipsKey returns.
		/// </summary>
		public static SerializableDictionary<string, string> Tooltips()
		{
			using (Stream stream = TitleContainer.OpenStream(Path.Combine("Content", tooltipsFile)))
			{
				return (SerializableDictionary<string, string>)new XmlSerializer(typeof(SerializableDictionary<string, string>)).Deserialize(stream);
			}
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			bool empty = reader.IsEmptyElement;
			reader.ReadStartElement();
			if (empty)
			{
				return;
			}
			while (reader.MoveToContent() == XmlNodeType.Element)
			{
				TKey key = (TKey)Convert.ChangeType(reader.GetAttribute("key"), typeof(TKey));
				Add(key, (TValue)Convert.ChangeType(reader.ReadElementContentAsString(), typeof(TValue)));
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			foreach (KeyValuePair<TKey, TValue> pair in this)
			{
				writer.WriteStartElement("item");
				writer.WriteAttributeString("key", pair.Key.ToString());
				writer.WriteString(pair.Value.ToString());
				writer.WriteEndElement();
			}
		}
	}
}
