/*
 * Loads PLC error, warning and info texts from an XML file into three fixed-size string arrays
 * indexed by message number. PcNcXMLMessageReader parses the file once and collects the Error,
 * Warning and Info elements. Each lookup returns the text of the first element of that kind that
 * has any attribute whose value equals the number as a decimal string. PlcMessageLoader, a
 * Singleton, fills its arrays in its constructor from plc_config under the application startup
 * path, writes a default notice for each number without a text, and can reload from any path
 * later.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace EvvaVo
{
        public class PcNcXMLMessageReader
        {
            private System.Xml.XmlDocument XMLDoc;
            private System.Xml.XmlReader reader;
            private System.Xml.XmlNodeList errorNodes;
            private System.Xml.XmlNodeList warningNodes;
            private System.Xml.XmlNodeList infoNodes;
            
            private ErrorCodes error;

            /// <summary>
            /// NoError once the file has been parsed, GenericError if it did not exist; callers can
            /// also overwrite it.
            /// </summary>
            public ErrorCodes Error
            {
                get { return error; }
                set { error = value; }
            }

            public PcNcXMLMessageReader(string fileName)
            {
                if (File.Exists(fileName))
                {
                    XMLDoc = new XmlDocument();
                    // With no resolver, external resources referenced by the document are not
                    // fetched while loading.
                    XMLDoc.XmlResolver = null;
                    reader = new XmlTextReader(fileName);
                    XMLDoc.Load(fileName);
                    // GetElementsByTagName matches elements of that name at any depth in the
                    // document.
                    errorNodes = XMLDoc.GetElementsByTagName("Error");
                    warningNodes = XMLDoc.GetElementsByTagName("Warning");
                    infoNodes = XMLDoc.GetElementsByTagName("Info");
                    error = ErrorCodes.NoError;
                }
                else
                {
                    // The node lists stay null on this path, so the Read methods must not be
                    // called unless Error is NoError.
                    error = ErrorCodes.GenericError;
                }
                
            }
            

            /// <summary>
            /// Checks every attribute of each Warning element, not one named attribute, and returns
            /// the first match in document order, or String.Empty if there is none.
            /// </summary>
            public string ReadWarningByAttribute(string attr)
            {
                foreach (XmlNode node in warningNodes)
                {
                    foreach (XmlAttribute attrItem in node.Attributes)
                    {
                        if (attrItem.Value == attr)
                        {
                            return node.InnerText;
                        }
                    }
                }

                return String.Empty;
            }


            public string ReadErrorByAttribute(string attr)
            {
                foreach (XmlNode node in errorNodes)
                {
                    foreach (XmlAttribute attrItem in node.Attributes)
                    {
                        if (attrItem.Value == attr)
                        {
                            return node.InnerText;
                        }
                    }
                }

                return String.Empty;
            }


            public string ReadInfoByAttribute(string attr)
            {
                foreach (XmlNode node in infoNodes)
                {
                    foreach (XmlAttribute attrItem in node.Attributes)
                    {
                        if (attrItem.Value == attr)
                        {
                            return node.InnerText;
                        }
                    }
                }

                return String.Empty;
            }
        }

    /// <summary>
    /// Загружает сообщения ПЛК.
    /// </summary>
    public class PlcMessageLoader : Singleton<PlcMessageLoader>
    {
        /// <summary>
        /// Array sizes are taken from these values when an instance is created, so changing them
        /// later does not resize existing arrays.
        /// </summary>
        public static int ErrorCount = 64;
        public static int WarningCount = 64;
        public static int InfoCount = 128;

        const string _stPlcMessageFile = "plc_config\\PlcMessages.xml";

        private PcNcXMLMessageReader _XmlReader;
        private string[] _stErrors = new string[ErrorCount];
        private string[] _stWarnings = new string[WarningCount];
        private string[] _stInfo = new string[InfoCount];


        /// <summary>
        /// The load result is ignored; after a failed load all three arrays hold nulls.
        /// </summary>
        public PlcMessageLoader()
        {
            LoadPlcMessagesFromXml();
        }

        /// <summary>
        /// Ошибки
        /// </summary>
        public string[] Errors
        {
            get { return _stErrors; }
        }

        /// <summary>
        /// Предупреждения
        /// </summary>
        public string[] Warnings
        {
            get { return _stWarnings; }
        }

        /// <summary>
        /// Сообщения
        /// </summary>
        public string[] Info
        {
            get { return _stInfo; }
        }


        /// <summary>
        /// Загружает сообщения из файала "plc_config/PlcMessages.xml".
        /// </summary>
        /// <returns>Истина если загрузка прошла успешно</returns>
        public bool LoadPlcMessagesFromXml()
        {
            // The file is looked up under the startup path, for example a startup folder D gives
            // D\plc_config\PlcMessages.xml.
            string stFilePath = string.Format("{0}\\{1}", NcApplication.StartupPath, _stPlcMessageFile);

            return LoadPlcMessagesFromXml(stFilePath);

        }

        /// <summary>
        /// Загружает сообщения из файла.
        /// </summary>
        /// <param name="stFilePath">Полный путь к файлу.</param>
        /// <returns>Истина если загрузка прошла успешно</returns>
        public bool LoadPlcMessagesFromXml(string stFilePath)
        {
            bool bOk = false;

            // An empty path or a missing file returns false and leaves the arrays with their
            // earlier contents.
            if (string.IsNullOrEmpty(stFilePath))
            {
                return bOk;
            }

            if (!File.Exists(stFilePath))
            {
                return bOk;
            }

            // XmlDocument.Load throws on malformed XML, and that exception propagates out of this
            // method and out of the constructor.
            _XmlReader = new PcNcXMLMessageReader(stFilePath);

            string stMessage = string.Empty;

            for(int u32Index=0; u32Index< _stErrors.Length; u32Index++)
            {
                // Number 5 is looked up as the string "5" and matches an Error element that has
                // any attribute with that value.
                stMessage = _XmlReader.ReadErrorByAttribute(u32Index.ToString());
                _stErrors[u32Index] = string.IsNullOrEmpty(stMessage) ? "Ошибка установлена ПЛК! Нет описания ошибки в файле plc_config\\PlcMessages.xml!" : stMessage;
            }

            for (int u32Index = 0; u32Index < _stWarnings.Length; u32Index++)
            {
                stMessage = _XmlReader.ReadWarningByAttribute(u32Index.ToString());
                _stWarnings[u32Index] = string.IsNullOrEmpty(stMessage) ? "Предупреждение установлено ПЛК! Нет описания предупреждения в файле plc_config\\PlcMessages.xml!" : stMessage;
            }

            for (int u32Index = 0; u32Index < _stInfo.Length; u32Index++)
            {
                stMessage = _XmlReader.ReadInfoByAttribute(u32Index.ToString());
                _stInfo[u32Index] = string.IsNullOrEmpty(stMessage) ? "Сообщение установлено ПЛК! Нет описания сообщения в файле plc_config\\PlcMessages.xml!" : stMessage;
            }

            if (_XmlReader == null)
            {
                return bOk;
            }

            // True means the file was read; any number without a text has been given the default
            // notice.
            bOk = true;

            return bOk;
        }
    }
}
