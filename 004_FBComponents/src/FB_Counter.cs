/*
 * A counter function block that adds no data of its own to Block. Each override either passes
 * straight to the base or wraps the base result. Binary parsing, packing, sizing, text info and
 * XML therefore come out the same as for a plain Block.
 */
using System;
using System.Text;
using System.Xml;
using EvvaVo;

namespace FBComponents
{
    [Serializable]
    public class FB_Counter : Block	// Счетчик
    {
        public FB_Counter()
            : base()
        {
        }

        #region Методы
        // Create
        public override bool Create(byte[] data, int offset)
        {
            // All fields are read by Block.Create; here the offset is only moved past the base
            // part, and nothing of the counter is read after it.
            base.Create(data, offset);
            try
            {
                offset += base.GetSize();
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
            // The loop reads no elements; all XML fields are handled by Block.Create.
            foreach (XmlNode xmlCurNode in xmlNode.ChildNodes)
            {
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

                #region (Bytes_1 - N) Данные
                // расчет размера данных
                size = GetSize();

                // выделение памяти под буфер данных
                sendData = new byte[size];

                // Основные данные
                byte[] baseData = null;
                int baseSize = 0;
                // The base packs into its own buffer, which is copied whole to the front of
                // sendData. GetSize here returns base.GetSize(), so the copy fills the buffer
                // exactly.
                base.GetByte(ref baseData, ref baseSize);
                Array.Copy(baseData, 0, sendData, 0, baseSize);
                offset += base.GetSize();
                #endregion Bytes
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
            return base.GetSize();
        }

        //-------------------------------------------------------------------------
        // Info
        public override string GetFullInfo()
        {
            // The full text is the base block's text with nothing added.
            StringBuilder sb = new StringBuilder(base.GetFullInfo());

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

            return element;
        }

        #endregion Методы
    }
}
