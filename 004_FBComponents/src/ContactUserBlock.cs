using System;
using System.Linq;
using System.Text;
using System.Xml;

using EvvaVo;

namespace FBComponents
{
    /// <summary>
    /// Block contact tied to an inner block by ID and nesting level. Visibility is kept only in the
    /// XML form.
    /// </summary>
    [Serializable]
    public class ContactUserBlock : Contact
    {
        // Идентификатор блока.
        private int idBlock;
        // Уровень блока.
        private int levelBlock;
        // Видимость контакта.
        private bool isShow = true;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="parentBlock">Родительский блок.</param>
        /// <param name="contactType">Тип контакта.</param>
        public ContactUserBlock(Block parentBlock, IOType contactType)
            : base(parentBlock, contactType)
        {
            idBlock = 0;
            levelBlock = 0;
        }

        public int IdBlock
        {
            get { return idBlock; }
            set { idBlock = value; }
        }
        public int LevelBlock
        {
            get { return levelBlock; }
            set { levelBlock = value; }
        }
        // Видимость контакта.
        public bool IsShow
        {
            get { return isShow; }
            set { isShow = value; }
        }

        /// <summary>
        /// Метод, создающий и заполняющий данными из массива байтов.
        /// </summary>
        /// <param name="data">Массив байтов.</param>
        /// <param name="offset">Смещение начала данных в byte-массиве.</param>
        /// <returns>Возвращает true, если данные успешно сформированы.</returns>
        public override bool Create(byte[] data, int offset)
        {
            // The base result is ignored. The fields below follow the base part of the contact.
            base.Create(data, offset);
            try
            {
                // The eight extra bytes are the inner block ID followed by its level, four bytes
                // each.
                offset += base.GetSize();
                idBlock = (int)BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                levelBlock = (int)BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при разборе объекта: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Метод, создающий и заполняющий данными из XML.
        /// </summary>
        /// <param name="xmlNode">Ветка XML, содержащая данные.</param>
        /// <returns>Возвращает true, если данные успешно сформированы.</returns>
        public override bool Create(XmlNode xmlNode)
        {
            base.Create(xmlNode);
            // Обработаем параметры контакта.
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                // The element is named "IndexBlock" but holds the block ID, and it must match the
                // name used in GetXmlNode.
                if (childNode.Name.Equals("IndexBlock"))
                {
                    IdBlock = Convert.ToInt32(childNode.InnerText);
                }
                if (childNode.Name.Equals("LevelBlock"))
                {
                    levelBlock = Convert.ToInt32(childNode.InnerText);
                }
                if (childNode.Name.Equals("IsShow"))
                {
                    isShow = Convert.ToBoolean(childNode.InnerText);
                }
            }
            return true;
        }

        // Получение массива байтов объекта.
        public override bool GetByte(ref byte[] sendData, ref Int32 size)
        {
            try
            {
                int iStartPos = 0;
                int iLen = 0;

                // The buffer is the base contact bytes plus eight. The base part is copied first,
                // then the ID and level are added after it.
                size = GetSize();
                sendData = new byte[size];
                byte[] contactByte = null;
                Int32 contactSize = 0;
                // Получим массив из базового класса.
                base.GetByte(ref contactByte, ref contactSize);
                // If the base fails and leaves contactByte null, Copy throws, which the catch
                // reports as an error.
                Array.Copy(contactByte, 0, sendData, 0, contactSize);
                iStartPos += base.GetSize();
                iLen = sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes((UInt32)idBlock), 0, sendData, iStartPos, iLen); iStartPos += iLen;
                iLen = sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes((UInt32)levelBlock), 0, sendData, iStartPos, iLen); iStartPos += iLen;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при конвертации объекта в массив байтов: " + ex.Message);
                return false;
            }

            return true;
        }
        // Получение размера объекта в байтах.
        public override int GetSize()
        {
            // Adds 4 bytes for the block ID and 4 bytes for the level.
            return base.GetSize() + 8;
        }

        /// <summary>
        /// Получение полной отладочной информации.
        /// </summary>
        /// <returns>Строка с отладочной информацией.</returns>
        public override string GetFullInfo()
        {
            StringBuilder sb = new StringBuilder(base.GetFullInfo());
            sb.Append("Идентификатор связанного с контактом внутреннего блока (входа или выхода): " + idBlock.ToString() + "\r\n");
            sb.Append("Уровень вложенности связанного с контактом внутреннего блока (входа или выхода): " + levelBlock.ToString() + "\r\n");
            sb.Append("Видимость контакта: " + isShow.ToString() + "\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Получение кроткой отладочной информации.
        /// </summary>
        /// <returns>Строка с отладочной информацией.</returns>
        public override string GetShortInfo()
        {
            // Short info uses the base full text, so it still leaves out the ID, level and
            // visibility added here.
            StringBuilder sb = new StringBuilder(base.GetFullInfo());
            return sb.ToString();
        }

        /// <summary>
        /// Метод, добавляющий ветку узла, описывающую текущий объект в конфигурации ПЛК.
        /// </summary>
        /// <param name="document">XML-документ.</param>
        /// <param name="parentNode">Родительски узел.</param>
        /// <returns>Возвращает текущий используемый узел.</returns>
        public override XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            XmlNode curNode = base.GetXmlNode(document, parentNode);

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref curNode, "IndexBlock", IdBlock.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref curNode, "LevelBlock", levelBlock.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref curNode, "IsShow", isShow.ToString());

            return curNode;
        }
    }
}
