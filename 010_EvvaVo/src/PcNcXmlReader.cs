/*
 * Loads one XML file in the constructor and caches every String, Image and Button element in it.
 * The lookup methods then scan those cached lists. When the file is missing, Error is GenericError
 * and the lists stay null. In that case lookups return their defaults: "" for text, "0" for image
 * and address, 0 for command. Exceptions from XmlDocument.Load on unreadable XML are not caught.
 */
using System.IO;
using System.Xml;

namespace EvvaVo
{
    /// <summary>
    /// Чтение файлов XML типа 0.
    /// </summary>
    public class PcNcXMLReader
    {
        private readonly XmlNodeList _textNodes;
        private readonly XmlNodeList _imageNodes;
        private readonly XmlNodeList _buttonNodes;

        public PcNcXMLReader(string fileName)
        {
            if (File.Exists(fileName))
            {
                var xDoc = new XmlDocument();
                xDoc.Load(fileName);

                // GetElementsByTagName finds elements at any depth, with a case-sensitive name
                // match.
                _textNodes = xDoc.GetElementsByTagName("String");
                _imageNodes = xDoc.GetElementsByTagName("Image");
                _buttonNodes = xDoc.GetElementsByTagName("Button");

                Error = ErrorCodes.NoError;
            }
            else
            {
                // Only this branch sets GenericError. The node lists stay null, so every lookup
                // takes its early default return.
                Logger.Trace("PcNcXMLReader.PcNcXMLReader", "Файл настроек не найден! Файл:" + fileName + ".");
                Error = ErrorCodes.GenericError;
            }
        }

        public ErrorCodes Error { get; set; }

        /// <summary>
        /// Чтение файла диалога типа 0 c ПЛК Sitop.
        /// </summary>
        public string ReadTextByAttribute(string attr)
        {
            if (_textNodes == null)
            {
                return "";
            }

            foreach (XmlNode node in _textNodes)
            {
                if (node.Attributes != null)
                    foreach (XmlAttribute attribute in node.Attributes)
                    {
                        // The value of any attribute counts, whatever its name. The first String
                        // element in document order that matches wins.
                        if (attribute.Value == attr)
                        {
                            return node.InnerText;
                        }
                    }
            }

            return "";
        }

        /// <summary>
        /// Чтение файла диалога типа 0 c ПЛК Sitop.
        /// </summary>
        public string ReadImageByAttribute(string attr)
        {
            if (_imageNodes == null)
            {
                return "0";
            }

            foreach (XmlNode node in _imageNodes)
            {
                if (node.Attributes != null)
                    foreach (XmlAttribute attribute in node.Attributes)
                    {
                        if (attribute.Value == attr)
                        {
                            // All spaces are removed from the result, so " 1 2 " becomes "12".
                            return node.InnerText.Replace(" ", string.Empty);
                        }
                    }
            }

            return "0";
        }

        /// <summary>
        /// Чтение файла диалога типа 0 c ПЛК Sitop.
        /// </summary>
        public string ReadCommandAddressByAttribute(int buttonNumber)
        {
            if (_buttonNodes == null)
            {
                return "0";
            }

            string buttonNumStr = buttonNumber.ToString();
            foreach (XmlNode node in _buttonNodes)
            {
                if (node.Attributes != null)
                    foreach (XmlAttribute attribute in node.Attributes)
                    {
                        // The Token value must equal the plain decimal text of buttonNumber. For 5
                        // only "5" matches, not "05".
                        if (attribute.Name.Replace(" ", string.Empty) == "Token" && attribute.Value == buttonNumStr)
                        {
                            return node.InnerText.Replace(" ", string.Empty);
                        }
                    }
            }

            return "0";
        }

      /// <summary>
      /// Чтение файла диалога типа 0 c ПЛК Sitop.
      /// </summary>
      public byte ReadCommandByAttribute(int buttonNumber)
      {
        if (_buttonNodes == null)
        {
          return 0;
        }

        string buttonNumStr = buttonNumber.ToString();
        XmlNode node = null;
        // There is no early exit here, so when several Buttons carry the same Token, the last one
        // in document order is used.
        foreach (XmlNode _node in _buttonNodes)
        {
          if (_node.Attributes != null)
            foreach (XmlAttribute attr in _node.Attributes)
            {
              if (attr.Name.Replace(" ", string.Empty) == "Token" && attr.Value == buttonNumStr)
              {
                node = _node;
              }
            }
        }
        if(node != null && node.Attributes != null)
        {
          foreach(XmlAttribute attr in node.Attributes)
          {
            // With spaces removed, a Command of "true" gives 1 and "true false" gives 2. Any other
            // value, or no Command attribute at all, gives 0.
            if (attr.Name.Replace(" ", string.Empty) == "Command" && attr.Value.Replace(" ", string.Empty) == "true")
            {
              return 1;
            }
            else if (attr.Name.Replace(" ", string.Empty) == "Command" && attr.Value.Replace(" ", string.Empty) == "truefalse")
            {
              return 2;
            }
          }
        }
        return 0;
      }
  }
}
