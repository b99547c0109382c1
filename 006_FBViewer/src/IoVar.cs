/*
 * Describes one PLC variable and converts it to and from XML. Identity, origin, read-only flag,
 * data type, byte address, bit index and a text value are held in plain fields, while the name and
 * description are kept in fixed-size byte buffers behind string properties. Create reads the
 * children of a PlcVar element and GetXmlNode writes them. SetParamsFromAnotherVar overwrites
 * every field from another instance, and GetInfo formats a subset of them for a tooltip.
 */
using System;
using System.Linq;
using System.Text;
using FBComponents;
using System.Xml;

namespace FBViewer
{
    /// <summary>
    /// Класс, описывающий переменную
    /// </summary>
    [Serializable]
    public class IoVar
    {
        #region Id
        /// <summary>
        /// Zero until assigned; GetXmlNode writes it as an unsigned number, but Create reads it
        /// back through a signed 64-bit parse.
        /// </summary>
        private ulong id = 0; //уникальный ID переменной //UInt64
        public ulong Id { get { return id; } set { id = value; } }
        #endregion Id

        #region Kind
        /// <summary>
        /// Starts at the enum's zero value. Kind is neither written by GetXmlNode nor read by
        /// Create, so a variable loaded from XML keeps this default.
        /// </summary>
        protected IoKind kind = 0;
        public IoKind Kind { get { return kind; } set { kind = value; } }
        #endregion Kind

        #region ReadOnly
        private bool readOnly = false;
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; } }
        #endregion ReadOnly

        #region Configuration
        /// <summary>
        /// New variables default to User origin; Create replaces this only when a VarConfig child
        /// is present.
        /// </summary>
        private VarKind varConfig = VarKind.User;

        /// <summary>
        /// Включён ли в конфигурацию системы для данной переменной
        /// </summary>
        public VarKind VarConfig { get { return varConfig; } set { varConfig = value; } }
        #endregion Configuration

        #region Name
        /// <summary>
        /// The name is stored as a 32-byte buffer rather than a string: the setter converts into it
        /// with a 32-byte limit, and the getter decodes it as Unicode on every read.
        /// </summary>
        protected byte[] name = new byte[32];

        /// <summary>
        /// Имя переменной
        /// </summary>
        public string Name
        {
            set
            {
                FBComponentsCommon.ConvertStringToByte(value, ref name, 32);
            }
            get
            {
                return EvvaVo.TextUtilites.GetUnicodeString(name);
            }
        }
        #endregion Name

        #region Description
        /// <summary>
        /// Same scheme as Name, with a 256-byte limit.
        /// </summary>
        protected byte[] description = new byte[256];
        /// <summary>
        /// Описание переменной
        /// </summary>
        public string Description
        {
            set
            {
                FBComponentsCommon.ConvertStringToByte(value, ref description, 256);
            }

            get
            {
                return EvvaVo.TextUtilites.GetUnicodeString(description);
            }
        }
        #endregion Description

        #region TypeValue
        private TypeValue typeValue;

        /// <summary>
        /// Тип данных переменной
        /// </summary>
        public TypeValue TypeValue { get { return typeValue; } set { typeValue = value; } }
        #endregion TypeValue

        #region Address
        protected int address = 0;

        /// <summary>
        /// Адрес переменной (байт)
        /// </summary>
        public int Address { get { return address; } set { address = value; } }
        #endregion Address

        #region BitIndex
        /// <summary>
        /// Not range-checked against the bits of a byte; any int is stored as given.
        /// </summary>
        protected int bitIndex = 0;

        /// <summary>
        /// Индекс бита в адресуемом байте
        /// </summary>
        public int BitIndex { get { return bitIndex; } set { bitIndex = value; } }
        #endregion BitIndex

        #region Value
        /// <summary>
        /// Starts empty rather than null, so GetXmlNode can call ToString on it for a fresh
        /// instance.
        /// </summary>
        private string value = "";

        /// <summary>
        /// Значение переменной
        /// </summary>
        public string Value { get { return this.value; } set { this.value = value; } }
        #endregion Value


        /// <summary>
        /// Установка параметров с учетом изменения в другой переменной
        /// </summary>
        /// <param name="ioVarChanged"></param>
        public void SetParamsFromAnotherVar(IoVar ioVarChanged)
        {
            // Copies every field one by one, including Id, so this instance also takes on the
            // other's identity. The name and description arrays are assigned by reference, so
            // afterwards both objects point at the same buffers.
            this.address = ioVarChanged.address;
            this.bitIndex = ioVarChanged.bitIndex;
            this.description = ioVarChanged.description;
            this.id = ioVarChanged.id;
            this.kind = ioVarChanged.kind;
            this.name = ioVarChanged.name;
            this.readOnly = ioVarChanged.readOnly;
            this.typeValue = ioVarChanged.typeValue;
            this.value = ioVarChanged.value;
            this.varConfig = ioVarChanged.varConfig;
        }

        /// <summary>
        /// Создание переменной по текстовому представлению
        /// </summary>
        /// <param name="xmlNode"></param>
        public virtual bool Create(XmlNode xmlNode)
        {
            // Children are matched by exact element name in any order. Unknown elements are
            // ignored, absent ones leave the current values unchanged, and a repeated element
            // overwrites the earlier one.
            foreach (XmlNode xn in xmlNode.ChildNodes)
            {
                // The text is parsed as a signed 64-bit number and then cast, so a negative value
                // wraps to a large unsigned ID.
                if (xn.Name.Equals("ID")) this.Id = (ulong)Convert.ToInt64(xn.InnerText);
                if (xn.Name.Equals("ReadOnly")) this.readOnly = Convert.ToBoolean(xn.InnerText);
                // Enum.Parse expects a member name like the one ToString writes; an unknown name
                // throws instead of making Create return false.
                if (xn.Name.Equals("VarConfig")) this.varConfig = (VarKind)Enum.Parse(typeof(VarKind), xn.InnerText);
                // Name and Description go through their setters, so the text is converted into the
                // byte buffers.
                if (xn.Name.Equals("Name")) this.Name = xn.InnerText;
                if (xn.Name.Equals("Description")) this.Description = xn.InnerText;
                if (xn.Name.Equals("Address")) this.address = Convert.ToInt32(xn.InnerText);
                if (xn.Name.Equals("TypeValue")) this.typeValue = (TypeValue)Enum.Parse(typeof(TypeValue), xn.InnerText);
                if (xn.Name.Equals("BitIndex")) this.bitIndex = Convert.ToInt32(xn.InnerText);
                if (xn.Name.Equals("Value")) this.Value = xn.InnerText;
            }
            // Always returns true; failures surface only as exceptions from the conversions.
            return true;
        }

        /// <summary>
        /// Создание текстового представления
        /// </summary>
        /// <returns></returns>
        public virtual XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            //создать корневой элемент
            XmlNode root = document.CreateElement("PlcVar");
            //добавить к родительскому узлу
            if (parentNode is XmlDocument)
            {
                (parentNode as XmlDocument).DocumentElement.AppendChild(root);
            }
            else 
            {
                // Any other parent takes the node directly. A document parent instead receives it
                // under its DocumentElement, since an XmlDocument holds a single root element.
                parentNode.AppendChild(root);
            }

            // Writes the same nine child names that Create reads, using each value's ToString, so
            // enums are stored by member name and booleans as True or False.
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref root, "ID", this.id.ToString()); //Id
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref root, "ReadOnly", this.readOnly.ToString()); //ReadOnly
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref root, "VarConfig", this.varConfig.ToString()); //Configuraion
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref root, "Name", this.Name.ToString()); //Name
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref root, "Description", this.Description.ToString()); //Description
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref root, "TypeValue", this.typeValue.ToString()); //TypeValue
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref root, "Address", this.address.ToString()); //Address
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref root, "BitIndex", this.bitIndex.ToString()); //BitIndex
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref root, "Value", this.Value.ToString()); //Value

            return root;
        }

        /// <summary>
        /// Получить описание переменной для показа в всплывающей подсказке
        /// </summary>
        /// <returns></returns>
        public string GetInfo()
        {
            // Builds a tooltip with one CRLF-terminated line each for name, description, origin,
            // byte address and bit index; type, value and ID are left out.
            StringBuilder sb = new StringBuilder();
            sb.Append("Имя: = " + this.Name + "\r\n");
            sb.Append("Описание: " + this.Description + "\r\n");
            sb.Append("Происхождение переменной: " + EvvaVo.TextUtilites.TrimUnprintableChars(varConfig.ToString()) + "\r\n");
            sb.Append("Адрес (байт): " + this.address.ToString() + "\r\n");
            sb.Append("Индекс бита: " + this.bitIndex.ToString() + "\r\n");

            return sb.ToString();
        }
    }
}
