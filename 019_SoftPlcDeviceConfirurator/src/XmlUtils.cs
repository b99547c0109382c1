/*
 * Appends child elements and reads attributes of System.Xml nodes, reporting a missing attribute
 * by null or false.
 */
using System.Xml; 

namespace SoftPlcDeviceConfirurator
{
	public static class XmlUtils
	{
		public static XmlElement AddChildElement(XmlDocument xmlDoc, XmlElement xmlElement, string Name, string Value)
		{
			XmlElement child_element = xmlDoc.CreateElement(Name);
			// A null or empty Value adds an element with no text.
			if(!string.IsNullOrEmpty(Value))
			{
				child_element.InnerText = Value;
			}
			return xmlElement.AppendChild(child_element) as XmlElement;
		}

		public static string GetAttributeValue(XmlNode node, string attrName)
		{
			// The node must be an element, since Attributes is null for most other node kinds.
			XmlAttribute attr = node.Attributes[attrName];
			if(attr == null)
			{
				return null;
			}
			return attr.Value;
		}

		public static bool GetAttributeUInt32(XmlNode node, string attrName, out uint value)
		{
			value = 0;
			XmlAttribute attr = node.Attributes[attrName];
			if(attr == null)
			{
				return false;
			}
			// On a missing attribute or a failed parse, false is returned and value is 0.
			return uint.TryParse(attr.Value, out value);
		}

		public static bool GetAttributeUInt64(XmlNode node, string attrName, out ulong value)
		{
			value = 0;
			XmlAttribute attr = node.Attributes[attrName];
			if(attr == null)
			{
				return false;
			}
			return ulong.TryParse(attr.Value, out value);
		}
	}
}
