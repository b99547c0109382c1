/*
 * A Block subtype marked USER_BLOCK that adds a version, a subversion and a 64-byte producer name,
 * and creates its contacts as ContactUserBlock. Binary Create reads the Block part first, then
 * skips GetBaseSize() bytes and reads a 32-byte systemName, two 2-byte version numbers and the
 * 64-byte producer. GetByte packs the same 100 bytes into addData and only then calls base.GetByte
 * to build the output, and GetUseAddDataSize reports that 100. XML handling adds three elements to
 * the node that Block produces.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;

using EvvaVo;

namespace FBComponents
{
    [Serializable]
    public class UserBlock: Block
    {
        // Номер версии.        
        private int versionBlock;
        // Номер подверсии.
        private int subVersionBlock;
        // Производитель блока.
        protected byte[] producerBlock = new byte[64];

        public UserBlock()
            : base()
        {
            typeObjectPLC = SoftPLCObjectType.USER_BLOCK;
            // The inherited 64-byte addData is too small for the 100 bytes that GetByte packs.
            // Writing the producer name at offset 36 would need 100 bytes and would throw.
            addData = new byte[128];
        }

        public int VersionBlock
        {
            get { return versionBlock; }
            set { versionBlock = value; }
        }
        public int SubVersionBlock
        {
            get { return subVersionBlock; }
            set { subVersionBlock = value; }
        }
        public string ProducerBlock
        {
            // The name is kept as a fixed 64-byte buffer. The setter converts the string into that
            // buffer, and the getter decodes it back.
            get { return EvvaVo.TextUtilites.GetUnicodeString(producerBlock); }
            set { FBComponentsCommon.ConvertStringToByte(value, ref producerBlock, 64); }
        }

        public override bool Create(byte[] data, int offset)
        {
            base.Create(data, offset);
            try
            {
                // After the Block part, the layout is systemName (32 bytes), version (2),
                // subversion (2) and producer (64), for 100 bytes in total. If the buffer is too
                // short, Array.Copy or BitConverter throws, and the method returns false.
                offset += GetBaseSize();
                Array.Copy(data, offset, systemName, 0, 32); offset += 32;
                // Version values are 2-byte unsigned numbers in the range 0 to 65535. GetByte
                // casts them to UInt16, so for example 70000 would be written as 4464.
                versionBlock = (int)BitConverter.ToUInt16(data, offset); offset += sizeof(UInt16);
                subVersionBlock = (int)BitConverter.ToUInt16(data, offset); offset += sizeof(UInt16);
                Array.Copy(data, offset, producerBlock, 0, 64); offset += 64;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при разборе объекта: " + ex.Message);
                return false;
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

                // The addData offsets are systemName at 0–31, version at 32–33, subversion at
                // 34–35 and producer at 36–99. This order must match Create.
                iLen = 32;
                Array.Copy(systemName, 0, addData, iStartPos, iLen); iStartPos += iLen;
                iLen = sizeof(UInt16);
                Array.Copy(BitConverter.GetBytes((UInt16)versionBlock), 0, addData, iStartPos, iLen); iStartPos += iLen;
                iLen = sizeof(UInt16);
                Array.Copy(BitConverter.GetBytes((UInt16)subVersionBlock), 0, addData, iStartPos, iLen); iStartPos += iLen;
                iLen = 64;
                Array.Copy(producerBlock, 0, addData, iStartPos, iLen); iStartPos += iLen;
                // addData has to be filled before this call, because base.GetByte then builds
                // sendData and size from the object's current state.
                base.GetByte(ref sendData, ref size);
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
            // The size is the same as Block's; the extra fields travel inside addData.
            return base.GetSize();
        }
        // Возвращает суммарный размер дополнительных данных. Зависит от конкретного блока.
        public override int GetUseAddDataSize()
        {
            // The 100 bytes are 32 + 2 + 2 + 64, the same amount that GetByte packs into addData.
            return 100;
        }

        /// <summary>
        /// Добавление модели контакта и помещение созданного контакта в список.
        /// </summary>
        /// <param name="contactType">Тип контакта.</param>
        /// <param name="data">Массив байтов для формирования контакта.</param>
        /// <param name="offset">Смещение в массиве байтов для формирования контакта.</param>
        protected override void AddContactModel(IOType contactType, byte[] data, ref int offset)
        {
            // The contact reads from the current offset. The offset is then advanced by the
            // contact's size, which is its base size plus 8 bytes for its two ids, so the next
            // contact starts right after it.
            Contact contactPoint = new ContactUserBlock(this, contactType);
            contactPoint.Create(data, offset);
            offset += contactPoint.GetSize();
            // A contact type that is neither Input nor Output is still parsed and skipped, but it
            // is not stored in either list.
            if (contactType == IOType.Input)
            {
                inputs.Add(contactPoint);
            }
            else if (contactType == IOType.Output)
            {
                outputs.Add(contactPoint);
            }
        }

        /// <summary>
        /// Создание из узла XML.
        /// </summary>
        /// <param name="xmlNode">Узел XML.</param>
        /// <returns>Признак того, что узел успешно сформирован.</returns>
        public override bool Create(XmlNode xmlNode)
        {
            // The Block part is read first; after that, only the three version and producer
            // elements are matched. Missing elements keep their current values, and conversion
            // errors propagate to the caller.
            base.Create(xmlNode);
            // Обработаем параметры блока.
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                if (childNode.Name.Equals("VersionBlock"))
                {
                    VersionBlock = Convert.ToInt32(childNode.InnerText);
                }
                if (childNode.Name.Equals("SubVersionBlock"))
                {
                    SubVersionBlock = Convert.ToInt32(childNode.InnerText);
                }
                if (childNode.Name.Equals("ProducerBlock"))
                {
                    // The value is assigned through the property, so the text is converted into
                    // the 64-byte producer buffer.
                    ProducerBlock = childNode.InnerText;
                }
            }
            return true;
        }

        /// <summary>
        /// Метод, добавляющий ветку узла, описывающую текущий объект в конфигурации ПЛК.
        /// </summary>
        /// <param name="document">XML-документ.</param>
        /// <param name="parentNode">Родительски узел.</param>
        /// <returns>Возвращает текущий используемый узел.</returns>
        public override XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            // These elements are appended to the node that the base returns, so they sit beside
            // the base elements. Their names match the ones Create(XmlNode) reads.
            XmlNode curNode = base.GetXmlNode(document, parentNode);

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref curNode, "VersionBlock", VersionBlock.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref curNode, "SubVersionBlock", SubVersionBlock.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref curNode, "ProducerBlock", ProducerBlock);
            return curNode;
        }

        /// <summary>
        /// Добавление модели контакта и помещение созданного из XML контакта в список.
        /// </summary>
        /// <param name="contactType">Тип контакта.</param>
        /// <param name="xmlNode">Ветка XML, содержащая данные.</param>
        protected override void AddContactModel(IOType contactType, XmlNode xmlNode)
        {
            // As in the binary overload, only Input and Output contacts are added to a list.
            Contact contactPoint = new ContactUserBlock(this, contactType);
            contactPoint.Create(xmlNode);
            if (contactType == IOType.Input)
            {
                inputs.Add(contactPoint);
            }
            else if (contactType == IOType.Output)
            {
                outputs.Add(contactPoint);
            }
        }

        /// <summary>
        /// Получение полной отладочной информации.
        /// </summary>
        /// <returns>Строка с отладочной информацией.</returns>
        public override string GetFullInfo()
        {
            StringBuilder sb = new StringBuilder(base.GetFullInfo());
            // The version is shown as major.minor; for example, version 2 with subversion 5 prints
            // "2.5".
            sb.Append("\r\nВерсия блока: " + VersionBlock.ToString() + "." + SubVersionBlock.ToString() + "\r\n");
            sb.Append("\r\nПроизводитель: " + ProducerBlock + "\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Получение кроткой отладочной информации.
        /// </summary>
        /// <returns>Строка с отладочной информацией.</returns>
        public override string GetShortInfo()
        {
            // The short form is left as Block's, without the version or producer.
            StringBuilder sb = new StringBuilder(base.GetShortInfo());
            return sb.ToString();
        }
    }
}
