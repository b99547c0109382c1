/*
 * Helpers for building and reading XML with System.Xml: one appends a named child element with
 * optional text, and the others read an attribute as a string or as a parsed unsigned number. A
 * missing attribute gives null or false instead of an exception.
 */
namespace DravoTra;

using System;
using System.Xml;

public static class XmlUtils
{
    public static XmlElement AddChildElement(
        XmlDocument xmlDoc, XmlElement xmlElement, string Name, string Value = null)
    {
        // xmlDoc must own xmlElement, because AppendChild rejects nodes created by another
        // document.
        var child = xmlDoc.CreateElement(Name);
        // A null or empty Value leaves the new element with no text at all.
        if (!string.IsNullOrEmpty(Value))
        {
            child.InnerText = Value;
        }
        return xmlElement.AppendChild(child) as XmlElement;
    }

    public static XmlElement FindChildElement(XmlElement xmlElement, string Name)
    {
        // The first child element with this name, or null.
        return xmlElement[Name];
    }

    public static string GetAttributeValue(XmlNode node, string attrName)
    {
        var attr = node.Attributes[attrName];
        if (attr == null)
            return null;
        return attr.Value;
    }

    public static bool GetAttributeUInt32(XmlNode node, string attrName, out UInt32 value)
    {
        // The out value must be set before the early return, so a missing attribute yields false
        // with value 0.
        value = 0;
        var attr = node.Attributes[attrName];
        if (attr == null)
            return false;
        return UInt32.TryParse(attr.Value, out value);
    }

    public static bool GetAttributeUInt64(XmlNode node, string attrName, out UInt64 value)
    {
        value = 0;
        var attr = node.Attributes[attrName];
        if (attr == null)
            return false;
        return UInt64.TryParse(attr.Value, out value);
    }

    public static bool GetAttributeByte(XmlNode node, string attrName, out byte value)
    {
        value = 0;
        var attr = node.Attributes[attrName];
        if (attr == null)
            return false;
        // Text outside 0 to 255, such as "300" or "-1", makes TryParse return false and leaves
        // value at 0.
        return Byte.TryParse(attr.Value, out value);
    }
}
