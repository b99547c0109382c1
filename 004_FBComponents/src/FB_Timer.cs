/*
 * A timer function block that adds a period setting and a current timer value to Block. Setting
 * the period through TimerPeriodMs also resets the current value to it; for example, assigning 500
 * makes both fields 500. In binary form only the period travels, in the first 4 bytes of addData.
 * It is written there before Block.GetByte packs the block and read back from past the part
 * measured by GetBaseSize. In XML it is a TimerPeriodMs element.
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
    public class FB_Timer : Block	// Таймер
    {
        public FB_Timer()
            : base()
        {
        }
        #region Атрибуты и свойства

        private int timerPeriodMs; // Период таймера
        [CategoryAttribute("3. Параметры блока")]
        [DisplayName("Период таймера")]
        [PropertyOrder(30)]
        public int TimerPeriodMs
        {
            get { return timerPeriodMs; }
            set
            {
                timerPeriodMs = value;
                // Every assignment of a period restarts the current value at that period.
                this.actualValueTimer = value;
            }
        }

        /// <summary>
        /// The current value is hidden from the property grid and is written to neither XML nor the
        /// binary record.
        /// </summary>
        private int actualValueTimer; // Текущий таймер
        [Browsable(false)]
        public int ActualValueTimer
        {
            get { return actualValueTimer; }
            set { actualValueTimer = value; }
        }
        #endregion Атрибуты и свойства

        #region Методы
        // Create
        public override bool Create(byte[] data, int offset)
        {
            base.Create(data, offset);
            try
            {
                offset += base.GetBaseSize();
                // The field is set directly, so unlike XML loading this does not copy the period
                // into actualValueTimer.
                timerPeriodMs = (int)BitConverter.ToUInt32(data, offset);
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
                if (xmlCurNode.Name.Equals("TimerPeriodMs"))
                    TimerPeriodMs = Convert.ToInt32(xmlCurNode.InnerText);
            }
            return true;
        }

        //-------------------------------------------------------------------------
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
                uiSize = 4;
                // The period must be in addData before base.GetByte runs, because the base packs
                // addData as part of the block.
                Array.Copy(BitConverter.GetBytes((UInt32)timerPeriodMs), 0, addData, offset, uiSize);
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
            // The size is unchanged from the base because the period sits inside addData.
            return base.GetSize();
        }

        public override int GetUseAddDataSize()
        {
            // Only the first 4 bytes of addData are used, by the period.
            return 4; // 4
        }

        //-------------------------------------------------------------------------
        // Info
        public override string GetFullInfo()
        {
            StringBuilder sb = new StringBuilder(base.GetFullInfo());
            sb.Append("\r\nПериод таймера =" + this.timerPeriodMs + "\r\n");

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

            // The period element is appended after the base block's own elements, under the name
            // that Create(XmlNode) matches.
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "TimerPeriodMs", this.timerPeriodMs.ToString());

            return element;
        }

        #endregion Методы
    }
}
