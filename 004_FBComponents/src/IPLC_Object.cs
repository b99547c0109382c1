/*
 * Contract for objects loaded from bytes or XML, written to bytes or XML, with size and text info.
 */
using System.Xml;

namespace FBComponents
{
    // Интерфейс контактов
    public interface IPLC_Object
    {
        bool Create(byte[] data, int offset);
        bool Create(XmlNode xmlNode);
        bool GetByte(ref byte[] sendData, ref int size);
        int GetSize();

        string GetFullInfo();
        string GetShortInfo();

        XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode);
    }
}
