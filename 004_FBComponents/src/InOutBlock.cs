/*
 * Models a function-block input or output that carries one value on a single contact, plus a
 * hardware binding made of kind, address, bit, device and slot indices. Property-grid setters for
 * the binding fields ask before dropping a link to a variable, and clear that link when the user
 * answers Yes. Length, Value and TypeValue are not stored here; they are forwarded to the active
 * contact, which is chosen by the object type. The block round-trips through a byte layout (Create
 * and GetByte, sized by GetUseAddDataSize) and through XML (Create and GetXmlNode).
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml;
using System.Text;

using EvvaVo;

namespace FBComponents
{
    /// <summary>
    /// The block has object type IN, IN_SYNCH, OUT or OUT_SYNCH. For any other type
    /// getActiveContact returns null, and the contact-backed properties show an error and fall back
    /// to 0, null or TypeValue.None.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class InOutBlock : Block
    {        
        /// <summary>
        /// True while the block's settings come from a linked variable. The guarded setters below
        /// clear it once the user agrees to edit by hand.
        /// </summary>
        protected bool bindToVar;
        /// <summary>
        /// Kept inverted in the byte layout: GetByte writes !staticAdress and Create negates it
        /// back, so a stored byte of 1 means not static. XML keeps it as is.
        /// </summary>
        bool staticAdress = true;
        /// <summary>
        /// Serialized as the first of the three trailing flag bytes. GetFullInfo labels it true for
        /// an acting object and false for a contact of a user block.
        /// </summary>
        bool enable;
        /// <summary>
        /// Binding fields, each written as four bytes in the order kind, address, bitIndex,
        /// deviceIndex, slotIndex at the start of this block's part of the byte layout. Kind is
        /// cast to UInt32 for that.
        /// </summary>
        protected IoKind kind;
        protected UInt32 address;
        protected UInt32 bitIndex;
        protected UInt32 deviceIndex;
        protected UInt32 slotIndex;
        /// <summary>
        /// Written as the last byte of this block's byte layout.
        /// </summary>
        protected bool permitChangeValueFromOutside;

        /// <summary>
        /// staticAdress is already true from its initializer and bindToVar defaults to false, so a
        /// new block starts static, enabled, unbound and with zeroed binding fields.
        /// </summary>
        public InOutBlock()
        {
            address = 0;
            bitIndex = 0;
            deviceIndex = 0;
            slotIndex = 0;
            enable = true; 
        }
        
        /// <summary>
        /// The setter raises InOutChangeBindToVar on every assignment, even when the value is
        /// unchanged. SetBind stores the flag with no event and no prompt.
        /// </summary>
        [PropertyOrder(35)]
        [Category("1. Основные параметры")]
        [DisplayName("Привязка к переменной")]
        public bool BindToVar
        {
            get
            {
                return bindToVar;
            }
            set
            {
                bindToVar = value;
                RaiseOnSoftPlcObjectChanged(SoftPlcObjectEvent.InOutChangeBindToVar, value);
            }
        }        

        public void SetBind(bool bind)
        {
            bindToVar = bind;
        }

        /// <summary>
        /// One Yes/No prompt shared by every guarded setter. Only DialogResult.Yes lets the edit
        /// through; any other answer leaves the block untouched.
        /// </summary>
        public DialogResult ShowWarningAboutBinding()
        {
            return MessageBox.Show("Блок ссылается на переменную. Если Вы измените это свойство вручную, привязка блока к переменной будет снята. Изменить свойство?",
                    "Привязка к переменной", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);
        }
        
        public override string Name
        {
            get
            {                
                return base.Name;
            }
            // A bound block takes the new name only on Yes. It then unbinds and announces this
            // with InOutChangeBindToVar instead of InOutChangeName. An unbound block takes the
            // name at once and raises InOutChangeName.
            set
            {                
                if (bindToVar)
                {
                    if (ShowWarningAboutBinding() == DialogResult.Yes)
                    {
                        base.Name = value;
                        bindToVar = false;
                        RaiseOnSoftPlcObjectChanged(SoftPlcObjectEvent.InOutChangeBindToVar, false);
                    }
                }
                else
                {
                    base.Name = value;
                    RaiseOnSoftPlcObjectChanged(SoftPlcObjectEvent.InOutChangeName, false);  
                }
            }
        }
        
        public override string Description
        {
            get
            {
                return base.Description;
            }
            // Follows the same prompt-and-unbind rule as Name, but raises no event in either
            // branch.
            set
            {
                if (bindToVar)
                {
                    if (ShowWarningAboutBinding() == DialogResult.Yes)
                    {
                        base.Description = value;
                        bindToVar = false;                        
                    }
                }
                else
                {
                    base.Description = value;
                }
            }
        }

        /// <summary>
        /// Raises InOutChangeStaticAdress only when the value actually changes; assigning the
        /// current value does nothing.
        /// </summary>
        [PropertyOrder(5)]
        [Category("3. Параметры блока")]
        [DisplayName("Статический адрес объекта")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool StaticAdress
        {
            get
            {
                return staticAdress;
            }
            set
            {
                if (staticAdress.Equals(value) == false)
                {
                    staticAdress = value;
                    RaiseOnSoftPlcObjectChanged(SoftPlcObjectEvent.InOutChangeStaticAdress, value);
                }               
            }
        }

        /// <summary>
        /// Derived from the object type alone: IN and IN_SYNCH give Input, OUT and OUT_SYNCH give
        /// Output, and anything else gives Unknown.
        /// </summary>
        [Browsable(false)]
        public IOType IO_Type
        {
            get
            {
                IOType ioType = IOType.Unknown;
                if (TypeObjectPLC == SoftPLCObjectType.IN || TypeObjectPLC == SoftPLCObjectType.IN_SYNCH)
                {
                    ioType = IOType.Input;
                }
                else if (TypeObjectPLC == SoftPLCObjectType.OUT || TypeObjectPLC == SoftPLCObjectType.OUT_SYNCH)
                {
                    ioType = IOType.Output;
                }
                return ioType;
            }
        }

        /// <summary>
        /// Flips the flag directly, with no change event, unlike the StaticAdress setter.
        /// </summary>
        public void InvertStaticAdress()
        {
            staticAdress = !staticAdress;
        }

        [PropertyOrder(40)]
        [Category("4. Параметры входа/выхода")]
        [DisplayName("Длина")]
        [ReadOnly(false)]
        public UInt32 Length
        {
            // Each read with no active contact shows an error dialog and returns 0. GetFullInfo
            // and GetXmlNode read Length, TypeValue and Value, so one call to either can show
            // several dialogs.
            get
            {
                if (getActiveContact() != null)
                {
                    return getActiveContact().Length;
                }
                else
                {
                    FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка чтения данных из входа/выхода по индексу: " + ID.ToString());
                    return 0;
                }
            }
            set
            {
                // The bindToVar && test short-circuits, so an unbound block never sees the dialog.
                // A bound block is edited only on Yes.
                if ((bindToVar && ShowWarningAboutBinding() == DialogResult.Yes) || bindToVar == false)
                {
                    // Unbinding happens before the contact check. On Yes the link is therefore
                    // dropped even when there is no contact to store the length in.
                    if (bindToVar)
                        bindToVar = false;
                    if (getActiveContact() != null)
                        getActiveContact().Length = value;
                    else
                        FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка чтения данных из входа/выхода по индексу: " + ID.ToString());
                }
            }
        }
        
        /// <summary>
        /// The value lives on the active contact as a string. It is read and written with no
        /// binding prompt, unlike the other contact-backed properties.
        /// </summary>
        [PropertyOrder(50)]
        [Category("4. Параметры входа/выхода")]
        [DisplayName("Значение входа/выхода")]
        public string Value
        {
            get
            {
                if (getActiveContact() != null)
                {
                    return getActiveContact().Value;
                }
                else
                {
                    FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка чтения данных из входа/выхода по индексу: " + ID.ToString());
                    return null;
                }
            }
            set
            {
                if (getActiveContact() != null)
                    getActiveContact().Value = value;
                else
                    FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка чтения данных из входа/выхода по индексу: " + ID.ToString());
            }
        }

        /// <summary>
        /// Hidden from the property grid and changed with no prompt or event. Create and XML
        /// loading set it directly.
        /// </summary>
        [Browsable(false)]
        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                enable = value;
            }
        }

        [PropertyOrder(30)]
        [Category("4. Параметры входа/выхода")]
        [DisplayName("Тип хранимого значения")]
        public TypeValue TypeValue
        {
            get
            {
                if (getActiveContact() != null)
                {
                    return getActiveContact().TypeValue;
                }
                else
                {
                    FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка чтения данных из входа/выхода по индексу: " + ID.ToString());
                    return TypeValue.None;
                }
            }
            set
            {
                if ((bindToVar && ShowWarningAboutBinding() == DialogResult.Yes) || bindToVar == false)
                {
                    if (bindToVar)
                        bindToVar = false;
                    if (getActiveContact() != null)
                    {
                        getActiveContact().TypeValue = value;
                        // Changing the type also resets the contact's length from
                        // FBComponentsCommon.lenghtOfTypeValues2, so Length follows the type
                        // without a separate edit.
                        getActiveContact().Length = FBComponentsCommon.lenghtOfTypeValues2[value]; 
                    }
                    else
                        FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка чтения данных из входа/выхода по индексу: " + ID.ToString());
                }
            }
        }
	
        /// <summary>
        /// Picks the contact that holds the block's value. An input block (IN, IN_SYNCH) uses its
        /// first output contact, an output block (OUT, OUT_SYNCH) its first input contact, and any
        /// other type gets null. It reads the typeObjectPLC field, so the object type and contact
        /// lists must be in place before Create, GetSizeValue or the contact-backed properties use
        /// it.
        /// </summary>
        Contact getActiveContact()
        {
            if (typeObjectPLC == SoftPLCObjectType.IN || typeObjectPLC == SoftPLCObjectType.IN_SYNCH)
            {
                return Outputs[0];
            }
            else if (typeObjectPLC == SoftPLCObjectType.OUT || typeObjectPLC == SoftPLCObjectType.OUT_SYNCH)
            {
                return Inputs[0];
            }
            else
                return null;
        }
	
        [PropertyOrder(60)]
        [Category("4. Параметры входа/выхода")]
        [DisplayName("Вид входа-выхода")]
        public IoKind Kind
        {
            get
            {
                return kind;
            }
            set
            {
                // && binds tighter than ||, so this test means the same as the parenthesized one
                // in Length and TypeValue: bound and Yes, or unbound. Address, BitIndex,
                // DeviceIndex and SlotIndex use the same test.
                if (bindToVar && ShowWarningAboutBinding() == DialogResult.Yes || bindToVar == false)
                {
                    if (bindToVar)
                        bindToVar = false;
                    kind = value;
                }
            }
        }
        
        [PropertyOrder(70)]
        [Category("4. Параметры входа/выхода")]
        [DisplayName("Адрес (порта или памяти)")]
        [DynamicPropertyFilter("StaticAdress", "True")]
        public UInt32 Address
        {
            get
            {
                return address;
            }
            set
            {
                if (bindToVar && ShowWarningAboutBinding() == DialogResult.Yes || bindToVar == false)
                {
                    if (bindToVar)
                        bindToVar = false;
                    address = value;
                }
            }
        }
        
        /// <summary>
        /// MinMax(0, 7, 1) gives the grid editor a range of 0 to 7 with step 1. The setter itself
        /// stores any UInt32.
        /// </summary>
        [PropertyOrder(100)]
        [Category("4. Параметры входа/выхода")]
        [DisplayName("Индекс бита")]
        [TypeConverter(typeof(NumericUpDownTypeConverter))]
        [Editor(typeof(NumericUpDownTypeEditor), typeof(UITypeEditor))]
        [MinMax(0, 7, 1)] 
        public UInt32 BitIndex
        {
            get
            {
                return bitIndex;
            }
            set
            {
                if (bindToVar && ShowWarningAboutBinding() == DialogResult.Yes || bindToVar == false)
                {
                    if (bindToVar)
                        bindToVar = false;
                    bitIndex = value;
                }
            }
        }

        /// <summary>
        /// Hidden from the grid, but still guarded by the binding prompt. Assigning it from code on
        /// a bound block can therefore show the dialog.
        /// </summary>
        [PropertyOrder(80)]
        [Category("4. Параметры входа/выхода")]
        [DisplayName("Индекс устройства")]
        [Browsable(false)]
        public UInt32 DeviceIndex
        {
            get
            {
                return deviceIndex;
            }
            set
            {
                if (bindToVar && ShowWarningAboutBinding() == DialogResult.Yes || bindToVar == false)
                {
                    if (bindToVar)
                        bindToVar = false;
                    deviceIndex = value;
                }
            }
        }

        [PropertyOrder(90)]
        [Category("4. Параметры входа/выхода")]
        [DisplayName("Индекс слота")]
        [Browsable(false)]
        public UInt32 SlotIndex
        {
            get
            {
                return slotIndex;
            }
            set
            {
                if (bindToVar && ShowWarningAboutBinding() == DialogResult.Yes || bindToVar == false)
                {
                    if (bindToVar)
                        bindToVar = false;
                    slotIndex = value;
                }
            }
        }

        /// <summary>
        /// Set with no prompt or event, unlike the binding fields.
        /// </summary>
        [PropertyOrder(110)]
        [Category("4. Параметры входа/выхода")]
        [DisplayName("Разрешение изменять значения извне")]
        public bool PermitChangeValueFromOutside
        {
            get
            {
                return permitChangeValueFromOutside;
            }
            set
            {
                permitChangeValueFromOutside = value;
            }
        }

        /// <summary>
        /// Reads this block's part after the base data: five UInt32 fields, then a value whose
        /// width depends on the contact's TypeValue, then three one-byte flags. Both this method
        /// and GetByte use BitConverter, so they share the platform's byte order.
        /// </summary>
        public override bool Create(byte[] data, int offset)
        {
            // base.Create runs first. getActiveContact, used below to decode the value, depends on
            // the object type and contacts being set by then.
            base.Create(data, offset);            
            try
            {
                offset += GetBaseSize();
                kind = (IoKind)BitConverter.ToUInt32(data, offset);
                offset += 4;
                address = BitConverter.ToUInt32(data, offset);
                offset += 4;
                bitIndex = BitConverter.ToUInt32(data, offset);
                offset += 4;
                deviceIndex = BitConverter.ToUInt32(data, offset);
                offset += 4;
                slotIndex = BitConverter.ToUInt32(data, offset);
                offset += 4;
                // The value's width follows the contact's type, not its Length: Bit and Bool take
                // 1 byte, Analog (double) and Digital (Int64) take 8, and None and other types
                // take 4. With Analog, for example, the value sits at +20 to +27 of this block's
                // part and the flags at +28, +29 and +30.
                switch (getActiveContact().TypeValue)
                {                    
                    case TypeValue.Bit:
                        //не учитывать Длину
                        getActiveContact().Value = BitConverter.ToBoolean(data, offset) ? "1" : "0";
                        // A nonzero byte becomes "1" and zero becomes "0", the same text GetByte
                        // compares against 1.
                        ++offset;
                        break;
                    case TypeValue.Bool:
                        //не учитывать Длину
                        getActiveContact().Value = BitConverter.ToBoolean(data, offset).ToString();
                        // Stored as "True" or "False", which Convert.ToBoolean reads back in
                        // GetByte.
                        ++offset;
                        break;
                    case TypeValue.Analog:                        
                        getActiveContact().Value = BitConverter.ToDouble(data, offset).ToString();
                        offset += 8;
                        break;
                    case TypeValue.Digital:
                        getActiveContact().Value = BitConverter.ToInt64(data, offset).ToString();
                        offset += 8;
                        break;
                    case TypeValue.None:
                        // Four bytes are skipped and the contact's value is left as it was.
                        offset += 4;
                        break;
                    default:
                        // Any other type decodes four bytes as Int32 text.
                        getActiveContact().Value = BitConverter.ToInt32(data, offset).ToString();                        
                        offset += 4;
                        break;
                }
                enable = BitConverter.ToBoolean(data, offset);
                ++offset;
                // The stored byte holds the negation of staticAdress, so it is flipped back here.
                staticAdress = !BitConverter.ToBoolean(data, offset);
                ++offset;
                permitChangeValueFromOutside = BitConverter.ToBoolean(data, offset);
                ++offset;
            }
            catch(Exception ex)
            {
                // Any failure is logged, shown and reported as false; this includes a null active
                // contact or data too short for BitConverter. Fields read before the failure keep
                // their new values.
                Logger.LogException(ex);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при разборе объекта: " + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matches child elements by name and overwrites only the fields whose elements are
        /// present; the rest keep their current values. Failures from Enum.Parse or Convert are not
        /// caught here and reach the caller.
        /// </summary>
        public override bool Create(XmlNode xmlNode)
        {
            base.Create(xmlNode);
            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                if (node.Name.Equals("Kind"))
                {
                    string value = node.InnerText;
                    // The text Port is parsed as the LPT_Port member.
                    if (value.Equals("Port"))
                    {
                        value = "LPT_Port";
                    }
                    kind = (IoKind)Enum.Parse(typeof(IoKind), value);
                }
                if (node.Name.Equals("Enable"))
                {
                    enable = Convert.ToBoolean(node.InnerText);
                }
                if (node.Name.Equals("Address"))
                {
                    address = Convert.ToUInt32(node.InnerText);
                }
                if (node.Name.Equals("BitIndex"))
                {
                    bitIndex = Convert.ToUInt32(node.InnerText);
                }
                if (node.Name.Equals("DeviceIndex"))
                {
                    deviceIndex = Convert.ToUInt32(node.InnerText);
                }
                if (node.Name.Equals("SlotIndex"))
                {
                    slotIndex = Convert.ToUInt32(node.InnerText);
                }
                if (node.Name.Equals("StaticAdress"))
                {
                    staticAdress = Convert.ToBoolean(node.InnerText);
                }
                if (node.Name.Equals("PermitChangeValueFromOutside"))
                {
                    permitChangeValueFromOutside = Convert.ToBoolean(node.InnerText);
                }
                if (node.Name.Equals("BindToVar"))
                {
                    // The binding flag is restored straight into the field, with no event and no
                    // prompt.
                    bindToVar = Convert.ToBoolean(node.InnerText);
                }                
            }
            return true;
        }
        /// <summary>
        /// Конвертирует данные блока в массив байтов.
        /// </summary>
        /// <param name="sendData">Данные блока в виде массива байтов.</param>
        /// <returns>Возвращает false в случае, когда возникли ошибки конвертации.</returns>
        public override bool GetByte(ref byte[] sendData, ref int size)
        {
            // Fills addData in the order Create reads: five four-byte fields, the value, then
            // enable, the inverted static flag and permitChangeValueFromOutside, for
            // GetUseAddDataSize bytes in all. sendData and size are left to base.GetByte, which
            // runs only after addData holds these bytes.
            try
            {
                int index = 0;
                int count = 0;
                count = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)kind), 0, addData, index, count);
                index += count;
                count = 4;
                Array.Copy(BitConverter.GetBytes(address), 0, addData, index, count);
                index += count;
                count = 4;
                Array.Copy(BitConverter.GetBytes(bitIndex), 0, addData, index, count);
                index += count;
                count = 4;
                Array.Copy(BitConverter.GetBytes(deviceIndex), 0, addData, index, count);
                index += count;
                count = 4;
                Array.Copy(BitConverter.GetBytes(slotIndex), 0, addData, index, count);
                index += count;
                // count comes from GetSizeValue, so exactly that many leading bytes of each
                // BitConverter result are copied: 1 for a bool, 8 for a double or Int64, 4 for an
                // Int32.
                count = GetSizeValue();
                switch (TypeValue)
                {
                    case TypeValue.Bit:
                        // Value "1" writes true and any other number writes false. Non-numeric
                        // text throws and ends in the catch below.
                        Array.Copy(BitConverter.GetBytes(Convert.ToInt32(Value) == 1), 0, addData, index, count);
                        index += count;
                        break;
                    case TypeValue.Bool:
                        Array.Copy(BitConverter.GetBytes(Convert.ToBoolean(Value)), 0, addData, index, count);
                        index += count;
                        break;
                    case TypeValue.Analog:
                        Array.Copy(BitConverter.GetBytes(Convert.ToDouble(Value)), 0, addData, index, count);
                        index += count;
                        break;
                    case TypeValue.Digital:
                        Array.Copy(BitConverter.GetBytes(Convert.ToInt64(Value)), 0, addData, index, count);
                        index += count;
                        break;
                    // None and all other types write four zero bytes instead of the contact's
                    // value.
                    case TypeValue.None:
                        Array.Copy(BitConverter.GetBytes(Convert.ToInt32(0)), 0, addData, index, count);
                        index += count;
                        break;
                    default:
                        Array.Copy(BitConverter.GetBytes(Convert.ToInt32(0)), 0, addData, index, count);
                        index += count;
                        break;
                }

                count = 1;
                Array.Copy(BitConverter.GetBytes(enable), 0, addData, index, count);
                index += count;
                count = 1;
                // Written inverted, to match the negation in Create.
                Array.Copy(BitConverter.GetBytes(!staticAdress), 0, addData, index, count);
                index += count;
                count = 1;
                Array.Copy(BitConverter.GetBytes(permitChangeValueFromOutside), 0, addData, index, count);

                index += count;
                base.GetByte(ref sendData, ref size);
            }
            catch (Exception ex)
            {
                EvvaVo.Logger.LogException(ex);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при конвертации объекта в массив байтов: " + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Возвращает размер данных объекта.
        /// </summary>
        /// <returns>Размер данных объекта</returns>
        public override int GetSize()
        {
            return base.GetSize();
        }
        /// <summary>
        /// Возвращает размер блока в памяти.
        /// </summary>
        /// <returns></returns>
        public override int GetUseAddDataSize()
        {
            // 20 bytes for the five UInt32 fields, the value width from GetSizeValue, and 3 flag
            // bytes. An Analog block needs 20 + 8 + 3 = 31 bytes, a Bit block 20 + 1 + 3 = 24.
            return 20 + GetSizeValue() + 3;
        }

        public override string GetFullInfo()
        {
            // TypeValue, Length and Value are read through their properties, so each comes from
            // the active contact.
            StringBuilder sb = new StringBuilder(base.GetFullInfo());
            sb.Append("Флаг, является ли объект действующим (true) или контактом у пользовательского блока (false): " + Enable.ToString() + "\r\n");
            sb.Append("Адрес порта или памяти = " + address.ToString() + "\r\n");
            sb.Append("Вид входа/выхода: " + kind.ToString() + "\r\n");
            sb.Append("Тип значения = " + TypeValue.ToString() + "\r\n");
            sb.Append("Длина = " + Length.ToString() + "\r\n");
            sb.Append("Значение = " + Value + "\r\n");
            sb.Append("Индекс устройства = " + deviceIndex.ToString() + "\r\n");
            sb.Append("Индекс слота = " + slotIndex.ToString() + "\r\n");
            sb.Append("Индекс бита = " + bitIndex.ToString() + "\r\n");
            sb.Append("Разрешение изменения значения извне = " + permitChangeValueFromOutside.ToString() + "\r\n");
            return sb.ToString();
        }
        /// <summary>
        /// Возвращает текущую информацию о содержимом класса в краткой форме.
        /// </summary>
        /// <returns>Текущая информация о содержимом класса.</returns>
        public override string GetShortInfo()
        {
            return base.GetShortInfo(); 
        }

        /// <summary>
        /// Width of the value field in the byte layout. GetByte and GetUseAddDataSize use it, and
        /// it matches the widths Create reads in its own switch. It throws when there is no active
        /// contact.
        /// </summary>
        int GetSizeValue()
        {
            int sizeValue = 0;
            switch (getActiveContact().TypeValue)
            {
                case TypeValue.Bit:
                    //не учитывать Длину
                    sizeValue = 1;
                    break;
                case TypeValue.Bool:
                    //не учитывать Длину
                    sizeValue = 1;
                    break;
                case TypeValue.Analog:                    
                    sizeValue = 8;
                    break;
                case TypeValue.Digital:
                    sizeValue = 8;
                    break;
                case TypeValue.None:
                    sizeValue = 4;
                    break;
                default:
                    sizeValue = 4;
                    break;
            }
            return sizeValue;
        }

        /// <summary>
        /// staticAdress is written as is here, not inverted as in the byte layout. Length, Value
        /// and TypeValue come from the active contact through their properties.
        /// </summary>
        public override XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {            
            XmlNode node = base.GetXmlNode(document, parentNode);
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "Kind", kind.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "Length", Length.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "Value", Value);
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "Enable", enable.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "TypeValue", TypeValue.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "Address", address.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "BitIndex", bitIndex.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "DeviceIndex", deviceIndex.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "SlotIndex", slotIndex.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "StaticAdress", staticAdress.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "PermitChangeValueFromOutside", permitChangeValueFromOutside.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "BindToVar", bindToVar.ToString());
            
            return node;
        }

        /// <summary>
        /// Name and description go straight into the inherited 32- and 256-byte buffers, skipping
        /// the Name and Description prompt. TypeValue and Kind pass through their guarded setters,
        /// so a bound block can show the dialog, and the contact's length is reset from the type.
        /// address and bitIndex are written directly.
        /// </summary>
        public void SetParams(string name, string description, TypeValue typeValue, IoKind ioKind, UInt32 address, UInt32 bitIndex)
        {            
            FBComponentsCommon.ConvertStringToByte(name, ref this.name, 32);
            FBComponentsCommon.ConvertStringToByte(description, ref this.description, 256);
            TypeValue = typeValue;
            Kind = ioKind;
            this.address = address;
            this.bitIndex = bitIndex;
        }
    }
}
