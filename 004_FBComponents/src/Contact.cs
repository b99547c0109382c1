/*
 * Holds one input or output contact of a block. It keeps the contact's ID within the block, a
 * fixed-size name, the length and type of its value, a connection flag, and the current value in
 * one of three storage fields chosen by the type. Value exposes that value as text, formatting and
 * parsing it according to TypeValue, and shows a message when the text does not fit the type.
 * Create(byte[], int), GetByte and GetSize handle a fixed 31-byte binary record that leaves the
 * value out. Create(XmlNode) and GetXmlNode handle an XML element that includes it. Each of these
 * methods is virtual, so a subclass can extend the record.
 */
using System;
using System.Text;
using System.Xml;
using EvvaVo;

namespace FBComponents
{
    [Serializable]
    public class Contact : IPLC_Object
    {
        /// <summary>
        /// New contacts start with ID 0 and the given owner and direction; the direction only
        /// selects the wording of Value's error text.
        /// </summary>
        public Contact(Block parentBlock, IOType contactType) // конструктор
        {
            contactID = 0;
            this.parentBlock = parentBlock;
            this.contactType = contactType;
        }

        /// <summary>
        /// The owning block. Value's setter reads its TypeObjectPLC and ID to build the message on
        /// every assignment, so it must be set before Value is assigned.
        /// </summary>
        protected Block parentBlock; // родительский блок

        #region Атрибуты и свойства
        protected int contactID;
        protected Block ParentBlock // родительский блок
        {
            get { return parentBlock; }
            set { parentBlock = value; }
        }

        private IOType contactType = IOType.Unknown; // тип входа/выхода
        protected IOType ContactType
        {
            get { return contactType; }
            set { contactType = value; }
        }

        // 1) Id. Уникальный идентификатор контакта в пределах блока. 
        public int ContactID
        {
            get { return contactID; }
            set { contactID = value; }
        }

        // 2) Name. Системное имя контакта. UTF-16;
        protected byte[] name = new byte[18];
        // 2) Имя контакта UTF-16
        public string Name
        {
            // The name is kept as 18 raw bytes, nine UTF-16 code units, and converted to and from
            // text only on access. This fixed buffer is what the binary record carries.
            get { return TextUtilites.GetUnicodeString(name); }
            set { FBComponentsCommon.ConvertStringToByte(value, ref name, 18); }
        }
        // 3) Length.Свойство UNSIGNED INT 32 размер значения контакта, в байтах;
        private uint length;
        public uint Length
        {
            get { return length; }
            set { length = value; }
        }

        // 4) Type.Свойство UNSIGNED INT 32 тип значения контакта

        private TypeValue typeValue;
        public TypeValue TypeValue
        {
            get { return typeValue; }
            set { typeValue = value; }
        }

        // 5) IsConnect. Свойство BOOL флаг наличия подключённой связи
        private bool isConnect;
        public bool IsConnect
        {
            get { return isConnect; }
            set { isConnect = value; }
        }

        // Значение
        protected double dblValue;
        /// <summary>
        /// Only one of these fields holds the value at a time. Analog uses dblValue, Bit and Bool
        /// use boolValue, and Digital and any other type except None use intValue.
        /// </summary>
        protected Int64 intValue;
        protected bool boolValue;

        public string Value
        {
            get
            {
                // Bit is shown as "0" or "1" through Convert.ToInt16, and Bool as "True" or
                // "False". None breaks out and yields "N/A" after the switch.
                switch (typeValue)
                {
                    case TypeValue.Bit:
                        return Convert.ToInt16(boolValue).ToString();

                    case TypeValue.Bool:
                        return boolValue.ToString();

                    case TypeValue.Analog:
                        return dblValue.ToString();

                    case TypeValue.Digital:
                        return intValue.ToString();

                    case TypeValue.None: // если тип None, то возвращается "N/A"
                        break;

                    default:
                        return intValue.ToString();
                }

                return "N/A";
            }
            set
            {
                Int32 parsedValue;
                bool isParseReturn = false;

                // The message prefix is built before parsing, and each case appends its own rule
                // and the rejected text. It is shown only when a case sets isParseReturn.
                string sValue = (contactType == IOType.Input ? "Вход " : "Выход ") + " с идентификатором " + this.contactID +
                     " блока " + this.parentBlock.TypeObjectPLC.ToString() + ", c идентификатором " + this.parentBlock.ID;

                switch (typeValue)
                {
                    case TypeValue.Bit: // двоичное значение может быть только 1 или 0
                        sValue += " с типом Bit может принимать только значения 0 или 1! " +
                            "Принятое значение: " + value;

                        // "1" sets true and "0" sets false; another number such as "2" leaves the
                        // value unchanged and triggers the message. Non-numeric text goes to
                        // Boolean.TryParse, so "true" is accepted, while unparseable text sets
                        // false with no message, since TryParse writes false on failure.
                        if (Int32.TryParse(value, out parsedValue))// если разбор прошел успешно
                        {
                            if (parsedValue == 0)  // значение 0
                                this.boolValue = false;
                            else if (parsedValue == 1) // значение 1
                                this.boolValue = true;
                            else
                                isParseReturn = true;
                        }
                        else
                            Boolean.TryParse(value, out boolValue);
                        break;

                    case TypeValue.Bool: // логическое
                        sValue += " с типом Bool может принимать только значения 'true' или 'false'! " +
                            "Принятое значение: " + value;
                        // On a failed parse TryParse has already written false, so a rejected text
                        // both clears the value and shows the message.
                        if (!Boolean.TryParse(value, out boolValue))
                            isParseReturn = true;
                        break;

                    case TypeValue.Analog: // аналоговый, дробный
                        sValue += " с типом Analog может принимать только целые и дробные значения!  " +
                            "Принятое значение: " + value;
                        // Double.TryParse uses the current culture, so the decimal separator it
                        // accepts depends on system settings; on failure dblValue becomes 0.
                        if (!Double.TryParse(value, out dblValue))
                            isParseReturn = true;
                        break;

                    case TypeValue.Digital: // цифровой может быть только целым числом
                        sValue += " с типом Digital может быть только целым числом!  " +
                            "Принятое значение: " + value;
                        // On failure intValue becomes 0 and the message is shown; fractional text
                        // such as "1.5" is rejected.
                        if (!Int64.TryParse(value, out intValue))
                            isParseReturn = true;
                        break;

                    default:
                        // Types outside the listed cases parse into intValue without any message.
                        Int64.TryParse(value, out intValue);
                        break;
                }

                if (isParseReturn)
                    FBComponentsCommon.ShowErrorMessage("Ошибка ввода!", sValue);
            }
        }
        #endregion

        #region Методы

        /// <summary>
        /// Методы создания объекта IPLC_Object
        /// </summary>
        /// <param name="data">входной массив байтов</param>
        /// <param name="offset">смещение в байтах</param>
        /// <returns>возвращает true, если 
        /// данные удалось распарсить корректно, false - во всех остальных случаях</returns>
        public virtual bool Create(byte[] data, int offset) // Create данных объекта из массива байтов
        {
            try
            {
                // The record is read in this order from offset: 4 bytes ID, 18 bytes name, 4 bytes
                // length, 4 bytes type and 1 byte flag.
                contactID = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;
                Array.Copy(data, offset, name, 0, 18);
                offset += 18;
                length = (UInt32)BitConverter.ToUInt32(data, offset);
                offset += 4;
                // The stored number is cast straight to TypeValue. A number with no named member
                // is formatted by Value through its default branch.
                typeValue = (TypeValue)BitConverter.ToUInt32(data, offset);
                offset += 4;
                // Any nonzero byte reads as connected.
                isConnect = Convert.ToBoolean(data[offset]);
                offset++;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при разборе объекта: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Методы создания объекта IPLC_Object
        /// </summary>
        /// <param name="xmlNode">xml узел, в котором храняться данные для разбора</param>
        /// <returns>возвращает true, если 
        /// данные удалось распарсить корректно, false - во всех остальных случаях</returns>
        public virtual bool Create(XmlNode xmlNode)
        {
            foreach (XmlNode xmlCurNode in xmlNode.ChildNodes)
            {
                // Elements are matched by name in document order. Value is applied through the
                // Value setter, which parses by the current typeValue, so TypeValue must appear
                // earlier in the document; GetXmlNode writes it first.
                if (xmlCurNode.Name.Equals("ObjectID"))
                    contactID = Convert.ToInt32(xmlCurNode.InnerText);

                if (xmlCurNode.Name.Equals("Name"))
                    this.Name = xmlCurNode.InnerText;

                if (xmlCurNode.Name.Equals("Length"))
                    length = Convert.ToUInt32(xmlCurNode.InnerText);

                if (xmlCurNode.Name.Equals("TypeValue"))
                    typeValue = (TypeValue)Enum.Parse(typeof(TypeValue), xmlCurNode.InnerText);

                if (xmlCurNode.Name.Equals("IsConnect"))
                    isConnect = Convert.ToBoolean(xmlCurNode.InnerText);

                if (xmlCurNode.Name.Equals("Value"))
                    this.Value = xmlCurNode.InnerText;
            }
            return true;
        }

        /// <summary>
        /// Методы конвертации объекта в массив байтов (обратная функция Create)
        /// </summary>
        /// <param name="sendData">результат (массив байтов)</param>
        /// <param name="size">размер выходного массива sendData</param>
        /// <returns>возвращает true, если результат получен, false - во всех остальных случаях</returns>
        public virtual bool GetByte(ref byte[] sendData, ref int size)
        {
            try
            {
                // смещение
                int offset = 0;
                // число используемых байт
                int uiSize = 0;

                // расчет размера данных
                size = GetSize();

                // выделение памяти под буфер данных
                sendData = new byte[size];

                #region (Bytes_1 - N) Данные

                // The buffer is sized by GetSize, which a subclass may override. These fields fill
                // the first 31 bytes, in the same order that Create reads them.
                uiSize = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)contactID), 0, sendData, offset, uiSize);
                offset += uiSize;

                uiSize = 18;
                Array.Copy(name, 0, sendData, offset, uiSize);
                offset += uiSize;

                uiSize = 4;
                // length is already unsigned, so it is written without a cast.
                Array.Copy(BitConverter.GetBytes(length), 0, sendData, offset, uiSize);
                offset += uiSize;

                uiSize = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)typeValue), 0, sendData, offset, uiSize);
                offset += uiSize;

                uiSize = 1;
                // GetBytes(bool) yields a single byte, 1 or 0.
                Array.Copy(BitConverter.GetBytes(isConnect), 0, sendData, offset, uiSize);
                offset += uiSize;
                #endregion (Bytes)
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при конвертации объекта в массив байтов: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Получить размер объекта
        /// </summary>
        /// <returns>количество байт</returns>
        public virtual int GetSize()
        {
            // размер:
            // Id                   4 байт(int)
            // Name                 18 байт
            // Length               4 байт(uint)
            // Type                 4 байт(int)
            // IsConect             байт(bool)
            return 4 + 18 + 4 + 4 + 1;
        }

        /// <summary>
        /// Всю имеющуюся информацию о контакте в виде текстовой строки
        /// </summary>
        public virtual string GetFullInfo()
        {
            // Includes Value, so the text follows Value's formatting rules, such as "N/A" for type
            // None.
            StringBuilder sb = new StringBuilder();
            sb.Append("ID контакта = " + this.contactID + "\r\n");
            sb.Append("Имя контакта = " + this.Name + "\r\n");
            sb.Append("Длина значения контакта = " + this.length + "\r\n");
            sb.Append("Тип значения контакта = " + this.typeValue.ToString() + "\r\n");
            sb.Append("Флаг, имеется ли подключенная связь: " + this.isConnect.ToString() + "\r\n");
            sb.Append("Значение: " + this.Value + "\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Краткую информацию о контакте в виде текстовой строки
        /// </summary>
        public virtual string GetShortInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ID контакта = " + this.contactID + "\r\n");
            sb.Append("Значение: " + this.Value + "\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Получить XML-представление объекта (camFile)
        /// </summary>
        /// <param name="document">документ camFile</param>
        /// <param name="parentNode">родительский узел, содержащий данный объект</param>
        /// <returns>возвращает XML-представление объекта</returns>
        public virtual XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            // A new Contact element is appended to parentNode before its children are added. Value
            // is written last, after TypeValue, matching the order Create(XmlNode) needs.
            XmlNode element = document.CreateElement("Contact");
            parentNode.AppendChild(element);
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "ObjectID", this.contactID.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "Name", this.Name);
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "Length", this.length.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "TypeValue", typeValue.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "IsConnect", this.isConnect.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "Value", this.Value);
            return element;
        }

        #endregion
    }

}
