/*
 * Abstract base for PLC objects that holds the object type, its id, its nesting level and a fixed
 * array of parent ids, and converts them to and from three forms: a byte array, an XML node and
 * debug text. Derived classes override Create, GetByte, GetSize and GetXmlNode and call the base
 * version first, so these base fields always lead each layout. The binary layout is type, id and
 * level as 4-byte values, followed by one 4-byte parent id per level. GetSize must stay equal to
 * what GetByte writes and Create reads, because subclasses place their own data after
 * base.GetSize() bytes. Change notifications go out through RaiseOnSoftPlcObjectChanged.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;

using EvvaVo;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FBComponents
{
    /// <summary>
    /// The XmlInclude attributes let XmlSerializer handle Block and Connection instances where this
    /// abstract type is declared.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(FBComponents.Block))]
    [XmlInclude(typeof(FBComponents.Connection))]
    [TypeConverter(typeof(PropertySorter))]
    public abstract class SoftPLCObject : FilterablePropertyBase, IPLC_Object
    {
        // Идентификатор объекта.
        protected int id;
        // Тип объекта.
        protected SoftPLCObjectType typeObjectPLC;
        // Уровень вложенности объекта - для глобального объекта равен 0, 
        // для первого вложенного - 1 и т.д.
        protected int level;
        // Идентификаторы родительских объектов. 
        // Количество элементов массива фиксированно - 8. 
        // Незаполненные элементы заполняются 0.
        protected int[] parentIDs;
        // Суммарный размер дополнительных данных. Зависит от конкретного блока.
        protected int useAddDataSize;
        // Массив байтов, в который входят дополнительные данные блока.
        protected byte[] addData = new byte[64];

        public SoftPLCObject()
        {
            // The object starts with an EMPTY type, and binary Create rejects that type, so each
            // concrete subclass sets its own type in its constructor.
            id = 0;
            typeObjectPLC = SoftPLCObjectType.EMPTY;
            level = 0;
            // The array always has eight slots, all zero at first. A level above 8 makes binary
            // Create and GetByte index past the end; the exception is caught and they return
            // false.
            parentIDs = new int[8];
        }

        /// <summary>
        /// The event's backing field is NonSerialized, so subscribers are not carried along when
        /// this [Serializable] object is serialized.
        /// </summary>
        [field: NonSerialized]
        public event SoftPlcObjectDelegate OnSoftPlcObjectChanged;
        // Генерация события, когда происходит изменение состояния объекта.
        public void RaiseOnSoftPlcObjectChanged(SoftPlcObjectEvent plcEvent, bool newValue)
        {
            // With no subscribers, raising the event does nothing.
            if (OnSoftPlcObjectChanged != null)
            {
                OnSoftPlcObjectChanged(this, new SoftPlcObjectChangedEventArgs(this, plcEvent, newValue));
            }
        }

        /// <summary>
        /// ReadOnly only affects the property grid; code can still assign ID through the setter.
        /// </summary>
        [Category("1. Основные параметры")]
        [DisplayName("Идентификатор объекта")]
        [ReadOnly(true)]
        [PropertyOrder(10)]
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        [Category("1. Основные параметры")]
        [DisplayName("Тип объекта")]
        [ReadOnly(true)]
        [PropertyOrder(20)]
        public SoftPLCObjectType TypeObjectPLC
        {
            get { return typeObjectPLC; }
            set { typeObjectPLC = value; }
        }

        /// <summary>
        /// Browsable(false) hides the level from the property grid, so its PropertyOrder has no
        /// visible effect there.
        /// </summary>
        [Category("1. Основные параметры")]
        [DisplayName("Уровень вложенности объекта")]
        [ReadOnly(true)]
        [Browsable(false)]
        [PropertyOrder(30)]
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        [Category("1. Основные параметры")]
        [DisplayName("Список идентификаторов родительских элементов")]
        [ReadOnly(true)]
        [Browsable(false)]
        [PropertyOrder(40)]
        public int[] ParentIDs
        {
            get { return parentIDs; }
            set { parentIDs = value; }
        }

        /// <summary>
        /// Метод, создающий и заполняющий данными из массива байтов.
        /// </summary>
        /// <param name="data">Массив байтов.</param>
        /// <param name="offset">Смещение начала данных в byte-массиве.</param>
        /// <returns>Возвращает true, если данные успешно сформированы.</returns>
        public virtual bool Create(byte[] data, int offset)
        {
            try
            {
                // Reading order is type, id, level, then the parent ids. For example, level 2
                // reads 12 + 8 = 20 bytes, which matches GetSize. The offset is a local copy, so
                // each subclass advances past this part itself using base.GetSize().
                SoftPLCObjectType tmpTypeObject = (SoftPLCObjectType)BitConverter.ToUInt32(data, offset); offset += 4;
                // An EMPTY type is rejected before any field is assigned, so the object is left
                // unchanged.
                if (tmpTypeObject.Equals(SoftPLCObjectType.EMPTY))
                {
                    FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при разборе объекта: тип объекта пустой.");
                    return false;
                }
                typeObjectPLC = tmpTypeObject;
                id = (int)BitConverter.ToUInt32(data, offset); offset += 4;
                level = (int)BitConverter.ToUInt32(data, offset); offset += 4;
                // Only the first level slots are overwritten; slots past level keep their earlier
                // values.
                for (int i = 0; i < level; i++)
                {
                    parentIDs[i] = (int)BitConverter.ToUInt32(data, offset); offset += 4;
                }
            }
            catch (Exception ex)
            {
                // A buffer that is too short makes BitConverter throw. The error is logged and
                // shown, and false is returned, but fields read before the failure stay changed.
                EvvaVo.Logger.LogException(ex);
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
        public virtual bool Create(XmlNode xmlNode)
        {
            // Обработаем параметры объекта.
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                // Children are matched by element name, and unknown names are ignored. A missing
                // element leaves its field as it was. Conversion errors are not caught here and
                // propagate to the caller, and the method otherwise always returns true.
                if (childNode.Name.Equals("ObjectID"))
                {
                    id = Convert.ToInt32(childNode.InnerText);
                }
                if (childNode.Name.Equals("TypeObjectPlc"))
                {
                    // Enum.Parse accepts the member name that GetXmlNode writes with ToString.
                    typeObjectPLC = (SoftPLCObjectType)Enum.Parse(typeof(SoftPLCObjectType), childNode.InnerText);
                }
                if (childNode.Name.Equals("Level"))
                {
                    level = Convert.ToInt32(childNode.InnerText);
                }
                if (childNode.Name.Equals("ParentIDs"))
                {
                    // The index is the child's position among all children, not a count of the
                    // "int" elements. More than eight children throw IndexOutOfRangeException.
                    for (int i = 0; i < childNode.ChildNodes.Count; i++)
                    {
                        if (childNode.ChildNodes[i].Name.Equals("int"))
                        {
                            parentIDs[i] = Convert.ToInt32(childNode.ChildNodes[i].InnerText);
                        }
                    }
                }
            }
            return true;
        }

        // Получение массива байтов объекта.
        public virtual bool GetByte(ref byte[] sendData, ref Int32 size)
        {
            try
            {
                int iStartPos = 0;
                int iLen = 0;
                // GetSize is virtual, so when this method is called through a subclass, the buffer
                // and size cover the subclass's whole layout. This method fills only the leading
                // 12 + 4 * level bytes and leaves the rest zero for the caller to fill.
                size = GetSize();
                sendData = new byte[size];
                iLen = sizeof(UInt32);
                // The enum is written as its numeric value, which is the same form Create casts
                // back from.
                Array.Copy(BitConverter.GetBytes((UInt32)typeObjectPLC), 0, sendData, iStartPos, iLen); iStartPos += iLen;
                iLen = sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes((UInt32)id), 0, sendData, iStartPos, iLen); iStartPos += iLen;
                iLen = sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes((UInt32)level), 0, sendData, iStartPos, iLen); iStartPos += iLen;
                // Only level parent ids are written, matching both Create and GetSize.
                for (int i = 0; i < level; i++)
                {
                    iLen = sizeof(UInt32);
                    Array.Copy(BitConverter.GetBytes((UInt32)parentIDs[i]), 0, sendData, iStartPos, iLen); iStartPos += iLen;
                }
            }
            catch (Exception ex)
            {
                EvvaVo.Logger.LogException(ex);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при конвертации объекта в массив байтов: " + ex.Message);
                return false;
            }

            return true;
        }
        // Получение размера объекта в байтах.
        public virtual int GetSize()
        {
            // Размер объекта складывается из размера его базовой части 
            // и идентификаторов родительских объектов.
            return 12 + (4 * level);
        }

        /// <summary>
        /// Получение полной отладочной информации.
        /// </summary>
        /// <returns>Строка с отладочной информацией.</returns>
        public virtual string GetFullInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ID = " + FBComponentsCommon.GetNumberString(id) + "\r\n");
            sb.Append("Тип объекта: " + EvvaVo.TextUtilites.TrimUnprintableChars(typeObjectPLC.ToString()) + "\r\n");
            sb.Append("Уровень вложенности: " + level.ToString() + "\r\n");
            sb.Append("Идентификаторы родительских объектов: ");
            // Only the parent ids in use are listed, as in the binary form.
            for (int i = 0; i < level; i++)
            {
                sb.Append(parentIDs[i].ToString() + " ");
            }
            sb.Append("\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Получение кроткой отладочной информации.
        /// </summary>
        /// <returns>Строка с отладочной информацией.</returns>
        public virtual string GetShortInfo()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ID объекта = " + FBComponentsCommon.GetNumberString(id) + " \r\n");
            sb.Append("Тип объекта: " + EvvaVo.TextUtilites.TrimUnprintableChars(typeObjectPLC.ToString()) + "\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Метод, добавляющий ветку узла, описывающую текущий объект в конфигурации ПЛК.
        /// </summary>
        /// <param name="document">XML-документ.</param>
        /// <param name="parentNode">Родительски узел.</param>
        /// <returns>Возвращает текущий используемый узел.</returns>
        public virtual XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            // Узел, описывающий текущий объект.
            XmlNode objectNode = document.CreateElement("PlcObject");
            // Проверим тип узла.
            if (parentNode is XmlDocument)
            {
                (parentNode as XmlDocument).DocumentElement.AppendChild(objectNode);
            }
            else
            {
                // When parentNode is an XmlDocument, the object node goes under its root element,
                // so that document must already have a DocumentElement. Any other node receives
                // the object node directly.
                parentNode.AppendChild(objectNode);
            }

            // These element names are the same ones Create(XmlNode) looks for, so a node written
            // here can be read back.
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref objectNode, "ObjectID", id.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref objectNode, "TypeObjectPlc", typeObjectPLC.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref objectNode, "Level", level.ToString());
            XmlNode parentIDsNode = document.CreateElement("ParentIDs");
            objectNode.AppendChild(parentIDsNode);

            // Unlike the binary form, XML writes all eight slots, including unused zeros.
            // Create(XmlNode) reads them back by position.
            for (int i = 0; i < parentIDs.Length; i++)
            {
                FBComponentsCommon.AddSubElementToXmlNode(ref document, ref parentIDsNode, "int", parentIDs[i].ToString());
            }

            // The new node is returned so that overrides can append their own elements beside
            // these base elements.
            return objectNode;
        }
    }
}
