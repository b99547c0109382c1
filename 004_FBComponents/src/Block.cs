/*
 * Models a program block on the editing canvas: its system ID, its fixed-size name, description
 * and system-name byte buffers, its position and drawing order, and its lists of input and output
 * contacts. A block is filled either from a server byte array through Create(byte[], int) or from
 * XML through Create(XmlNode). It is written back with GetByte or GetXmlNode, and each reader and
 * writer pair must keep the same field order and element names. GetSize, GetBaseSize and
 * GetUseAddDataSize together fix the byte length that GetByte allocates. AddContact appends a
 * lettered contact and bumps the matching counter, which has to stay equal to the length of its
 * list.
 */
using EvvaVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;

namespace FBComponents
{
    /// <summary>
    /// Класс, описывающий программный блок.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(InOutBlock))]
    [XmlInclude(typeof(FB_Counter))]
    [XmlInclude(typeof(FB_Timer))]
    [TypeConverter(typeof(PropertySorter))]
    public class Block : SoftPLCObject
    {
        #region ПОЛЯ.
        // Системный ID блока.
        protected UInt64 systemID;

        // Наименование блока.
        protected byte[] name = new byte[32];

        // Описание блока.
        protected byte[] description = new byte[256];

        // Координата X на рабочем полотне.
        protected int xBlock;

        // Координата Y на рабочем полотне.
        protected int yBlock;

        // Приоритет отрисовываиня блока по Z координате.
        protected int zOrder;

        // Примерное системное имя блока (Получается из сервера и сохраняется в таком формате).
        protected byte[] systemName = new byte[32];

        // Количество входов.
        protected int countInputs;

        // Список входов блока.
        protected List<Contact> inputs;

        // Количество выходов.
        protected int countOutputs;

        // Список выходов блока.
        protected List<Contact> outputs;

        // Можно ли менять количество входов данного блока.
        private bool canChangeInputs;

        // Группа, к которой относится блок.
        private GroupBlocks blockGroup = GroupBlocks.UNKNOWN;
        #endregion

        #region КОНСТРУКТОР.
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public Block()
        {
            // level is an inherited field; a new block starts at level 0.
            level = 0;

            // Without server or XML data a new block sits at (50, 50) on the canvas; both Create
            // overloads overwrite these values.
            xBlock = 50; // Default value.
            yBlock = 50; // Default value.
            zOrder = 0;

            // The counters start at zero together with the empty lists below, and AddContact
            // relies on each counter equalling its list length to choose the next ID and letter.
            countInputs = 0;
            countOutputs = 0;

            inputs = new List<Contact>();
            outputs = new List<Contact>();

            // These 64 bytes are the minimum tail that GetSize reserves and GetByte copies, so
            // addData must never be shorter than 64 bytes or the copy in GetByte fails.
            addData = new byte[64];
        }
        #endregion

        #region СВОЙСТВА.
        /// <summary>
        /// Свойство: наименование блока.
        /// </summary>
        [Category("1. Основные параметры")]
        [DisplayName("Имя объекта")]
        [PropertyOrder(50)]
        public virtual string Name
        {
            get
            {
                return TextUtilites.GetUnicodeString(name);
            }
            set
            {
                // The limit 32 matches the width that Create and GetByte copy for this field;
                // changing one without the other shifts every later field in the byte layout.
                FBComponentsCommon.ConvertStringToByte(value, ref name, 32);
            }
        }

        /// <summary>
        /// Свойство: описание объекта.
        /// </summary>
        [Category("1. Основные параметры")]
        [DisplayName("Описание объекта")]
        [PropertyOrder(60)]
        public virtual string Description
        {
            get
            {
                return TextUtilites.GetUnicodeString(description);
            }
            set
            {
                // The limit 256 must match the 256 bytes that Create reads and GetByte writes for
                // the description.
                FBComponentsCommon.ConvertStringToByte(value, ref description, 256);
            }
        }

        /// <summary>
        /// Свойство: системный ID блока.
        /// </summary>
        [Category("1. Основные параметры")]
        [DisplayName("Системный идентификатор объекта")]
        [ReadOnly(true)]
        [Browsable(false)]
        public UInt64 SystemID
        {
            get
            {
                return systemID;
            }
            set
            {
                systemID = value;
            }
        }

        /// <summary>
        /// Свойство: системное имя блока.
        /// </summary>
        [Category("1. Основные параметры")]
        [DisplayName("Системное имя объекта")]
        [ReadOnly(true)]
        [Browsable(false)]
        public string SystemName
        {
            get
            {
                return TextUtilites.GetUnicodeString(systemName);
            }
            set
            {
                // The limit 32 matches the system-name width; note that neither Create nor GetByte
                // copies this buffer, so it only travels through XML.
                FBComponentsCommon.ConvertStringToByte(value, ref systemName, 32);
            }
        }

        /// <summary>
        /// Свойство: координата X на рабочем полотне.
        /// </summary>
        [Category("2. Графические параметры")]
        [DisplayName("X")]
        [ReadOnly(true)]
        public int XBlock
        {
            get
            {
                return xBlock;
            }
            set
            {
                xBlock = value;
            }
        }

        /// <summary>
        /// Свойство: координата Y на рабочем полотне.
        /// </summary>
        [Category("2. Графические параметры")]
        [DisplayName("Y")]
        [ReadOnly(true)]
        public int YBlock
        {
            get
            {
                return yBlock;
            }
            set
            {
                yBlock = value;
            }
        }

        /// <summary>
        /// Свойство: приоритет отрисовываиня блока по Z координате.
        /// </summary>
        [Category("1. Основные параметры")]
        [DisplayName("Приоритет блока по Z координате")]
        [ReadOnly(true)]
        [Browsable(false)]
        public int ZOrder
        {
            get
            {
                return zOrder;
            }
            set
            {
                zOrder = value;
            }
        }

        /// <summary>
        /// Свойство: количество входов.
        /// </summary>
        [Category("3. Параметры блока")]
        [DisplayName("Количество входов")]
        [ReadOnly(true)]
        [PropertyOrder(10)]
        public int CountInputs
        {
            get
            {
                return countInputs;
            }
            set
            {
                // Setting the counter does not touch the Inputs list; GetByte writes this number
                // but then one record per list entry, so both must agree for Create to read the
                // stream back.
                countInputs = value;
            }
        }

        /// <summary>
        /// Свойство: список входов блока.
        /// </summary>
        [Browsable(false)]
        public List<Contact> Inputs
        {
            get
            {
                return inputs;
            }
            set
            {
                // Assigning a new list leaves countInputs unchanged, and AddContact and
                // GetFullInfo both index by the counter, so callers must keep the counter equal to
                // the new list's Count.
                inputs = value;
            }
        }

        /// <summary>
        /// Свойство: количество выходов.
        /// </summary>
        [Category("3. Параметры блока")]
        [DisplayName("Количество выходов")]
        [ReadOnly(true)]
        [PropertyOrder(20)]
        public int CountOutputs
        {
            get
            {
                return countOutputs;
            }
            set
            {
                countOutputs = value;
            }
        }

        /// <summary>
        /// Свойство: список выходов блока.
        /// </summary>
        [Browsable(false)]
        public List<Contact> Outputs
        {
            get
            {
                return outputs;
            }
            set
            {
                // As with Inputs, replacing the list does not update countOutputs.
                outputs = value;
            }
        }

        /// <summary>
        /// Свойство: можно ли менять количество входов данного блока.
        /// </summary>
        [Browsable(false)]
        public bool CanChangeInputs
        {
            get
            {
                return canChangeInputs;
            }
            set
            {
                canChangeInputs = value;
            }
        }

        /// <summary>
        /// Свойство: группа, к которой относится блок.
        /// </summary>
        [Browsable(false)]
        public GroupBlocks BlockGroup
        {
            get
            {
                return blockGroup;
            }
            set
            {
                blockGroup = value;
            }
        }
        #endregion

        #region ПУБЛИЧНЫЕ МЕТОДЫ.

        #region ВИРТУАЛЬНЫЕ.
        /// <summary>
        /// Метод инициализирует программный объект байтами, полученными с сервера.
        /// </summary>
        public override bool Create(byte[] data, int offset)
        {
            // The base part occupies the first base.GetSize() bytes, which is why offset is moved
            // past them before the block's own fields are read.
            base.Create(data, offset);

            try
            {
                // Worked layout for offset 0 and base size B: systemID at B, name at B+8,
                // description at B+40, X at B+296, Y at B+300, Z at B+304, input count at B+308,
                // first input contact at B+312.
                offset = offset + base.GetSize();

                systemID = BitConverter.ToUInt64(data, offset);
                offset += 8;

                // Name and description are copied raw at their fixed widths; text decoding only
                // happens in the property getters.
                Array.Copy(data, offset, name, 0, 32);
                offset = offset + 32;

                Array.Copy(data, offset, description, 0, 256);
                offset = offset + 256;

                // Coordinates, Z order and counters are 4-byte values read as unsigned integers in
                // BitConverter's machine byte order and stored as int.
                xBlock = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                yBlock = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                zOrder = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                countInputs = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                // The list is rebuilt before the loop because AddContactModel appends to inputs;
                // without it, contacts from an earlier Create would stay in front of the new ones.
                inputs = new List<Contact>();

                for (int i = 0; i < countInputs; i++)
                {
                    // Each call parses one contact and moves offset past it, so the next contact,
                    // and after the last one the output count, is read right behind it.
                    AddContactModel(IOType.Input, data, ref offset);
                }

                countOutputs = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                outputs = new List<Contact>();

                for (int i = 0; i < countOutputs; i++)
                {
                    AddContactModel(IOType.Output, data, ref offset);
                }

                this.useAddDataSize = (int)BitConverter.ToUInt32(data, offset);
            }
            catch (Exception err)
            {
                // Reading past the end of data lands here through BitConverter or Array.Copy
                // exceptions; fields assigned before the failure keep their new values, the error
                // is logged and shown to the user, and false is returned.
                Logger.LogException(err);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при разборе объекта: " + err.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Метод для получения блока в байтовом формате для отправки на сервер или сохранения.
        /// </summary>
        public override bool GetByte(ref byte[] sendData, ref int size)
        {
            try
            {
                int i = 0, a = 0, size2 = 0;
                byte[] data = null;

                // GetSize also refreshes useAddDataSize through GetUseAddDataSize, so the size
                // word written near the end matches the tail length reserved here.
                size = GetSize();

                sendData = new byte[size];

                // The base part is serialized into its own array and copied to the front; i then
                // advances by base.GetSize(), so that value must equal the size2 reported by
                // base.GetByte.
                base.GetByte(ref data, ref size2);

                Array.Copy(data, 0, sendData, 0, size2);
                i = i + base.GetSize();

                // From here the layout mirrors Create: 8-byte ID, 32-byte name, 256-byte
                // description, then four 4-byte integers for X, Y, Z and the input count.
                a = 8;
                Array.Copy(BitConverter.GetBytes(systemID), 0, sendData, i, a);
                i = i + a;

                a = 32;
                Array.Copy(name, 0, sendData, i, a);
                i = i + a;

                a = 256;
                Array.Copy(description, 0, sendData, i, a);
                i = i + a;

                a = 4;
                // BitConverter.GetBytes on an int yields exactly 4 bytes, so a = 4 copies the
                // whole value.
                Array.Copy(BitConverter.GetBytes(xBlock), 0, sendData, i, a);
                i = i + a;

                a = 4;
                Array.Copy(BitConverter.GetBytes(yBlock), 0, sendData, i, a);
                i = i + a;

                a = 4;
                Array.Copy(BitConverter.GetBytes(zOrder), 0, sendData, i, a);
                i = i + a;

                a = 4;
                // The counter is written, but the loop below writes inputs.Count records; Create
                // reads back as many contacts as this counter says.
                Array.Copy(BitConverter.GetBytes(countInputs), 0, sendData, i, a);
                i = i + a;

                for (int it = 0; it < inputs.Count; it++)
                {
                    // data and size2 are cleared first so nothing from the previous contact is
                    // passed into the next contact's GetByte.
                    size2 = 0;
                    data = null;
                    inputs[it].GetByte(ref data, ref size2);

                    a = size2;
                    Array.Copy(data, 0, sendData, i, a);
                    i = i + a;
                }

                a = 4;
                Array.Copy(BitConverter.GetBytes(countOutputs), 0, sendData, i, a);
                i = i + a;

                for (int it = 0; it < outputs.Count; it++)
                {
                    size2 = 0;
                    data = null;
                    outputs[it].GetByte(ref data, ref size2);

                    a = size2;
                    Array.Copy(data, 0, sendData, i, a);
                    i = i + a;
                }

                a = 4;
                // The size word is followed by the tail: 64 bytes normally, or the whole addData
                // array once useAddDataSize exceeds 64, the same rule GetSize uses. For example,
                // useAddDataSize 0 copies 64 bytes, and 100 with a 128-byte addData copies 128.
                Array.Copy(BitConverter.GetBytes(useAddDataSize), 0, sendData, i, a);
                i = i + a;

                a = useAddDataSize > 64 ? addData.Length : 64;
                Array.Copy(addData, 0, sendData, i, a);
                i = i + a;
            }
            catch (Exception err)
            {
                // Failures such as contacts that do not fit the reserved size are logged, shown to
                // the user and turned into false; sendData is already allocated and size already
                // set at that point.
                Logger.LogException(err);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при конвертации объекта в массив байтов: " + err.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Получение размера объекта.
        /// </summary>
        public int GetBaseSize()
        {
            // 32 + 256 + 8 cover the name, description and system ID; 24 is six 4-byte integers:
            // X, Y, Z, input count, output count and the extra-data size word. The extra-data
            // bytes themselves are not counted here.
            int retSize = base.GetSize() + 32 + 256 + 8 + 24;

            // Добавляем размеры входов.
            for (int i = 0; i < inputs.Count; i++)
            {
                // Contact sizes come from the actual lists, not from the counters.
                retSize += inputs[i].GetSize();
            }

            // Добавляем размеры выходов.
            for (int i = 0; i < outputs.Count; i++)
            {
                retSize += outputs[i].GetSize();
            }

            return retSize;
        }

        public override int GetSize()
        {
            // Side effect: stores the current extra-data size in the field that GetByte later
            // writes out.
            useAddDataSize = GetUseAddDataSize();
            // Up to 64 the tail is a fixed 64 bytes; above that the whole addData array is
            // counted. A block with base size B, no contacts and extra size 0 gives B + 320 + 64.
            int add = useAddDataSize > 64 ? addData.Length : 64;
            return GetBaseSize() + add;
        }


        public virtual int GetUseAddDataSize()
        {
            // The plain block reports no extra data. Derived types can override this; a result
            // above 64 switches GetSize and GetByte to the full addData length.
            return 0;
        }

        /// <summary>
        /// Создание модели контакта.
        /// </summary>
        protected virtual void AddContactModel(IOType contactType, byte[] data, ref int offset)
        {
            Contact contactModel;

            // The contact gets this block as owner and the direction that decides which list it
            // joins.
            contactModel = new Contact(this, contactType);

            contactModel.Create(data, offset);

            // Moving offset by the contact's own size is what lets the caller read the next field
            // straight after it.
            offset = offset + contactModel.GetSize();

            // A direction other than Input or Output still consumes its bytes, but the contact is
            // not stored.
            if (contactType == IOType.Input)
            {
                inputs.Add(contactModel);
            }
            else if (contactType == IOType.Output)
            {
                outputs.Add(contactModel);
            }
        }

        /// <summary>
        /// Инициализация блока данными из xml формата.
        /// </summary>
        public override bool Create(XmlNode xmlNode)
        {
            base.Create(xmlNode);

            // Child elements are matched by name in any order, unknown ones are ignored, and a
            // missing element leaves the current value. The Convert calls throw on malformed
            // numbers and nothing here catches them, so true is returned only when every present
            // element parses.
            foreach (XmlNode i in xmlNode.ChildNodes)
            {
                if (i.Name.Equals("Name"))
                {
                    Name = i.InnerText;
                }

                if (i.Name.Equals("SystemName"))
                {
                    SystemName = i.InnerText;
                }

                if (i.Name.Equals("SystemID"))
                {
                    SystemID = Convert.ToUInt64(i.InnerText);
                }

                if (i.Name.Equals("Description"))
                {
                    Description = i.InnerText;
                }

                if (i.Name.Equals("XBlock"))
                {
                    xBlock = Convert.ToInt32(i.InnerText);
                }

                if (i.Name.Equals("YBlock"))
                {
                    yBlock = Convert.ToInt32(i.InnerText);
                }

                if (i.Name.Equals("WorkPriority"))
                {
                    // The XML element WorkPriority carries zOrder; GetXmlNode writes the same
                    // name.
                    zOrder = Convert.ToInt32(i.InnerText);
                }

                if (i.Name.Equals("CountInputs"))
                {
                    // Counters come from their own elements, not from the number of Contact
                    // children, so the file must keep both in agreement for GetByte and
                    // GetFullInfo to work.
                    countInputs = Convert.ToInt32(i.InnerText);
                }

                if (i.Name.Equals("Inputs"))
                {
                    // Resetting before filling means a second Inputs element replaces the list
                    // rather than extending it; only children named Contact are taken.
                    inputs = new List<Contact>();

                    for (int it = 0; it < i.ChildNodes.Count; it++)
                    {
                        if (i.ChildNodes[it].Name.Equals("Contact"))
                        {
                            AddContactModel(IOType.Input, i.ChildNodes[it]);
                        }
                    }
                }

                if (i.Name.Equals("CountOutputs"))
                {
                    countOutputs = Convert.ToInt32(i.InnerText);
                }

                if (i.Name.Equals("Outputs"))
                {
                    // Same reset-and-fill rule as for Inputs.
                    outputs = new List<Contact>();

                    for (int it = 0; it < i.ChildNodes.Count; it++)
                    {
                        if (i.ChildNodes[it].Name.Equals("Contact"))
                        {
                            AddContactModel(IOType.Output, i.ChildNodes[it]);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Формирование данных блока в виде xml структуры.
        /// </summary>
        public override XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            // The element names written below are the ones Create(XmlNode) looks for, so renaming
            // one stops saved files from reading back.
            XmlNode myXmlNode = base.GetXmlNode(document, parentNode);

            // Text values pass through the properties, so the byte buffers are decoded to strings
            // before writing.
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref myXmlNode, "Name", Name);

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref myXmlNode, "SystemID", SystemID.ToString());

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref myXmlNode, "SystemName", SystemName);

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref myXmlNode, "Description", Description);

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref myXmlNode, "XBlock", xBlock.ToString());

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref myXmlNode, "YBlock", yBlock.ToString());

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref myXmlNode, "WorkPriority", zOrder.ToString());

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref myXmlNode, "CountInputs", countInputs.ToString());

            // Contacts go under an Inputs container element, the shape that Create(XmlNode)
            // expects.
            XmlNode inputsMasterXmlNode = document.CreateElement("Inputs");
            myXmlNode.AppendChild(inputsMasterXmlNode);

            foreach (Contact it in inputs)
            {
                inputsMasterXmlNode.AppendChild(it.GetXmlNode(document, inputsMasterXmlNode));
            }

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref myXmlNode, "CountOutputs", countOutputs.ToString());

            XmlNode outputsMasterXmlNode = document.CreateElement("Outputs");
            myXmlNode.AppendChild(outputsMasterXmlNode);

            foreach (Contact it in outputs)
            {
                outputsMasterXmlNode.AppendChild(it.GetXmlNode(document, outputsMasterXmlNode));
            }

            return myXmlNode;
        }

        /// <summary>
        /// Создание модели контакта.
        /// </summary>
        protected virtual void AddContactModel(IOType contactType, XmlNode xmlNode)
        {
            Contact contactModel;

            contactModel = new Contact(this, contactType);

            // Unlike the byte overload, there is no offset to advance; the contact reads itself
            // from its own node.
            contactModel.Create(xmlNode);

            if (contactType == IOType.Input)
            {
                inputs.Add(contactModel);
            }
            else if (contactType == IOType.Output)
            {
                outputs.Add(contactModel);
            }
        }

        /// <summary>
        /// Метод для получения подробной информации об объекте.
        /// </summary>
        public override string GetFullInfo()
        {
            StringBuilder outputString = new StringBuilder(base.GetFullInfo());

            outputString.Append("Системное имя: " + SystemName + "\r\n");
            outputString.Append("Системный ID объекта: " + systemID.ToString() + "\r\n");
            outputString.Append("Имя блока: " + Name + "\r\n");
            outputString.Append("Описание блока: " + Description + "\r\n");
            outputString.Append("Координата X=" + xBlock.ToString() + ", координата Y=" + yBlock.ToString() + "\r\n");
            outputString.Append("Приоритет работы: " + zOrder.ToString() + "\r\n");

            outputString.Append("\r\nВХОДЫ: \r\n");
            outputString.Append("Количество входов = " + countInputs.ToString() + "\r\n\r\n");

            // The loop runs to countInputs and indexes inputs, so a counter larger than the list
            // throws ArgumentOutOfRangeException.
            for (int i = 0; i < countInputs; i++)
            {
                outputString.Append(inputs[i].GetFullInfo());
                outputString.Append("\r\n");
            }

            outputString.Append("\r\nВЫХОДЫ: \r\n");
            outputString.Append("Количество выходов = " + countOutputs.ToString() + "\r\n\r\n");

            // Same counter-driven indexing for outputs.
            for (int i = 0; i < countOutputs; i++)
            {
                outputString.Append(outputs[i].GetFullInfo());
                outputString.Append("\r\n");
            }

            return outputString.ToString();
        }

        /// <summary>
        /// Метод для получения короткой информации об объекте - отображается в подсказках.
        /// </summary>
        public override string GetShortInfo()
        {
            // Appends the system name and both counters to the base tooltip text.
            StringBuilder outputString = new StringBuilder(base.GetShortInfo());

            outputString.Append("Системное имя: " + SystemName + "\r\n");
            outputString.Append("Количество входов =" + countInputs.ToString() + "\r\n");
            outputString.Append("Количество выходов =" + countOutputs.ToString() + "\r\n");

            return outputString.ToString();
        }
        #endregion

        #region НЕ ВИРТУАЛЬНЫЕ.

        /// <summary>
        /// Метод добавляет контакт к блоку, соблюдая логику именования контактов (A, B, C etc.).
        /// </summary>
        public void AddContact(IOType contactType, TypeValue typeValue)
        {
            // Добавляем буквы для правильного именования контактов.
            List<char> lettersForNames = new List<char>();

            // Codes 65 to 90 are 'A' to 'Z', 26 letters; a block's 27th input or output finds no
            // letter, and the indexing below throws.
            for (int i = 65; i < 91; i++)
            {
                lettersForNames.Add((char)i);
            }

            Contact contactModel;
            contactModel = new Contact(this, contactType);
            uint code;
            // Length comes from the type table; for a type missing from it, TryGetValue leaves
            // code at 0.
            FBComponentsCommon.lenghtOfTypeValues2.TryGetValue(typeValue, out code);
            contactModel.Length = code;
            contactModel.TypeValue = typeValue;

            if (contactType.Equals(IOType.Input))
            {
                // The new ID and letter use the count taken before the increment: a block with 2
                // inputs gets input ID 2 named "C" and then has countInputs 3.
                contactModel.ContactID = countInputs;
                contactModel.Name = lettersForNames[countInputs].ToString();
                countInputs++;
                this.Inputs.Add(contactModel);
            }
            else if (contactType.Equals(IOType.Output))
            {
                // Outputs are numbered and lettered independently of inputs, so the first output
                // is again ID 0 named "A".
                contactModel.ContactID = countOutputs;
                contactModel.Name = lettersForNames[countOutputs].ToString();
                countOutputs++;
                this.Outputs.Add(contactModel);
            }
        }
        #endregion

        #endregion
    }
}
