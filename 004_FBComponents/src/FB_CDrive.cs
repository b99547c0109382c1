/*
 * A function block that adds three integer settings to the base Block: a memory address, a drive
 * number and an output memory address. In binary form these settings travel inside the block's
 * extra-data area. GetByte writes them into the first 12 bytes of addData and then lets
 * Block.GetByte pack the whole block. Create reads them back starting past the part measured by
 * GetBaseSize. In XML they are separate child elements, written next to the ones the base
 * produces.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml;
using EvvaVo;

namespace FBComponents
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class FB_CDrive : Block
    {
        public FB_CDrive()
            : base()
        {
        }

        #region Атрибуты и свойства

        private int inDataOffset;
        [CategoryAttribute("3. Параметры блока")]
        [DisplayName("Адрес в памяти")]
        [PropertyOrder(30)]
        public int InDataOffset
        {
            get { return inDataOffset; }
            set { inDataOffset = value; }
        }
        private int mBusAddress;
        [CategoryAttribute("3. Параметры блока")]
        [DisplayName("Номер привода")]
        [PropertyOrder(30)]
        public int MBusAdress
        {
            get { return mBusAddress; }
            set { mBusAddress = value; }
        }
        /// <summary>
        /// Marked read-only, so it is shown in the grid but set only through code or on load.
        /// </summary>
        private int outDataOffset;
        [CategoryAttribute("3. Параметры блока")]
        [DisplayName("Адрес в памяти выходов")]
        [PropertyOrder(30)]
        [ReadOnly(true)]
        public int OutDataOffset
        {
            get { return outDataOffset; }
            set { outDataOffset = value; }
        }
        #endregion Атрибуты и свойства

        #region Методы
        // Create
        public override bool Create(byte[] data, int offset)
        {
            base.Create(data, offset);
            try
            {
                // The three values are read in the order GetByte puts them into addData:
                // inDataOffset, then mBusAddress, then outDataOffset, 4 bytes each.
                offset += this.GetBaseSize();

                inDataOffset = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;
                mBusAddress = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;
                outDataOffset = (int)BitConverter.ToUInt32(data, offset);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при разборе объекта: " + e.Message);
                return false;
            }

            return true;
        }

        public override bool Create(XmlNode xmlNode)
        {
            base.Create(xmlNode);
            foreach (XmlNode xmlCurNode in xmlNode.ChildNodes)
            {
                // Values go through the properties, which only store them; a missing element
                // leaves its field as it was.
                if (xmlCurNode.Name.Equals("InDataOffset"))
                    this.InDataOffset = Convert.ToInt32(xmlCurNode.InnerText);

                if (xmlCurNode.Name.Equals("MBusAdress"))
                    this.MBusAdress = Convert.ToInt32(xmlCurNode.InnerText);

                if (xmlCurNode.Name.Equals("OutDataOffset"))
                    this.OutDataOffset = Convert.ToInt32(xmlCurNode.InnerText);
            }
            return true;
        }

        // GetByte
        public override bool GetByte(ref byte[] sendData, ref int size)
        {
            try
            {
                // смещение
                int offset = 0;
                // число используемых байт
                int uiSize = 0;

                #region (Bytes_1 - N) Данные
                // добавочные данные 

                uiSize = 4;
                // The settings must be placed into addData before base.GetByte runs, so that the
                // packed block carries the new values. Bytes 0–3 hold inDataOffset, 4–7
                // mBusAddress and 8–11 outDataOffset.
                Array.Copy(BitConverter.GetBytes((UInt32)inDataOffset), 0, this.addData, offset, uiSize);
                offset += uiSize;

                uiSize = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)mBusAddress), 0, this.addData, offset, uiSize);
                offset += uiSize;

                uiSize = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)outDataOffset), 0, this.addData, offset, uiSize);
                offset += uiSize;
                #endregion Bytes

                // Основные данные
                base.GetByte(ref sendData, ref size);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при конвертации объекта в массив байтов: " + e.Message);
                return false;
            }
            return true;
        }

        //-------------------------------------------------------------------------
        // GetSize
        public override int GetSize()
        {
            // The size is the base size unchanged, because the settings are stored in addData
            // rather than appended.
            return base.GetSize();
        }

        public override int GetUseAddDataSize()
        {
            // Reports how many addData bytes these settings occupy: three fields of 4 bytes.
            return 12; // 4*3
        }
        //-------------------------------------------------------------------------
        // Info
        public override string GetFullInfo()
        {
            StringBuilder sb = new StringBuilder(base.GetFullInfo());
            // The three settings are appended after a blank line to the base block's full text.
            sb.Append("\r\nАдрес в памяти: " + this.inDataOffset + "\r\n");
            sb.Append("Номер привода: " + this.mBusAddress + "\r\n");
            sb.Append("Адрес в памяти выходов: " + this.outDataOffset + "\r\n");

            return sb.ToString();
        }

        public override string GetShortInfo()
        {
            return base.GetShortInfo();
        }
        /// <summary>
        /// Получить XML-представление объекта (camFile)
        /// </summary>
        /// <param name="document">документ camFile</param>
        /// <param name="parentNode">родительский узел, содержащий данный объект</param>
        /// <returns>возвращает XML-представление объекта</returns>
        public override XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            XmlNode element = base.GetXmlNode(document, parentNode);
            // Element names must match the ones Create(XmlNode) looks for, including MBusAdress as
            // written.
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "InDataOffset", this.InDataOffset.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "MBusAdress", this.MBusAdress.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "OutDataOffset", this.OutDataOffset.ToString());

            return element;
        }
        #endregion Методы
    }
}
