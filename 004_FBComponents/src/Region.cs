/*
 * Represents a named, rectangular area of the scheme with a position, a size and a z-order, stored
 * after the base object data. Name and description are held in fixed 32- and 256-byte buffers,
 * which the properties convert to and from strings. Create(byte[]) and GetByte read and write the
 * same layout after the base part. Create(XmlNode) and GetXmlNode do the same through named
 * elements, with the z-order stored as WorkPriority.
 */
using System;
using System.Text;

using System.Xml;
using EvvaVo;

namespace FBComponents
{
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    public class Region : SoftPLCObject
    {
        //0 ParamNamePlc 32
        protected byte[] name = new byte[32];
        //1 ParamDescriptionPlc 256
        protected byte[] description = new byte[256];
        
        /// <summary>
        /// Position and z-order. In the byte layout they come as x, y, z, followed by width and
        /// height.
        /// </summary>
        protected int zOrder;
        protected int xBlock;
        protected int yBlock;
        //5 WidthPlc 4
        protected int width;
        //6 HeightPlc 4
        protected int height;

        /// <summary>
        /// Only allocates addData. Coordinates, size and the object type keep their defaults.
        /// </summary>
        public Region()
        {
            addData = new byte[32];
        }
        
        /// <summary>
        /// Name goes through the property, so regionName is converted into the 32-byte buffer. The
        /// object type is set to REGION here, unlike in the parameterless constructor.
        /// </summary>
        public Region(string regionName, int x, int y, Int32 width, Int32 height)
        {
            Name = regionName;
            xBlock = x;
            yBlock = y;
            this.width = width;
            this.height = height;
            zOrder = 0;
            typeObjectPLC = SoftPLCObjectType.REGION;            
            addData = new byte[32];
        }
        
        [System.ComponentModel.Category("1. Основные параметры")]
        [System.ComponentModel.DisplayName("Имя объекта")]//27 ParamNamePlc
        [PropertyOrder(50)]
        public string Name
        {
            get 
            {
                // Decoded from the fixed buffer on each read. Writes go through
                // ConvertStringToByte with the 32-byte limit.
                return EvvaVo.TextUtilites.GetUnicodeString(name);
            }
            set 
            { 
                FBComponentsCommon.ConvertStringToByte(value, ref name, 32); 
            }
        }

        [System.ComponentModel.Category("1. Основные параметры")]
        [System.ComponentModel.DisplayName("Описание объекта")]//28 ParamAttributePlc
        [PropertyOrder(60)]
        public string Description
        {
            get 
            { 
                return EvvaVo.TextUtilites.GetUnicodeString(description); 
            }
            set 
            { 
                FBComponentsCommon.ConvertStringToByte(value, ref description, 256); 
            }
        }

        [System.ComponentModel.Category("1. Основные параметры")]
        [System.ComponentModel.DisplayName("Приоритет региона по Z координате")]//29 ParamZBlockPlc
        [System.ComponentModel.ReadOnly(true)]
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
        /// ReadOnly(true) affects only the property grid; the setters assign any value from code.
        /// </summary>
        [System.ComponentModel.Category("2. Графические параметры")]
        [System.ComponentModel.DisplayName("X")]//30 ParamXPosPlc
        [System.ComponentModel.ReadOnly(true)]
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

        [System.ComponentModel.Category("2. Графические параметры")]
        [System.ComponentModel.DisplayName("Y")]//31 ParamYPosPlc
        [System.ComponentModel.ReadOnly(true)]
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

        [System.ComponentModel.Category("2. Графические параметры")]
        [System.ComponentModel.DisplayName("Ширина")]//32 WidthPlc
        [System.ComponentModel.ReadOnly(true)]
        public int Width
        {
            get 
            {
                return width; 
            }
            set 
            {
                width = value; 
            }
        }

        [System.ComponentModel.Category("2. Графические параметры")]
        [System.ComponentModel.DisplayName("Высота")]//33 HeightPlc
        [System.ComponentModel.ReadOnly(true)]
        public int Height
        {
            get 
            {
                return height; 
            }
            set
            {
                height = value; 
            }
        }

        /// <summary>
        /// Reads after the base part, located with base.GetSize(): a 32-byte name, a 256-byte
        /// description, x, y, z, width, height and useAddDataSize as four-byte values, then 16
        /// bytes into addData. That is 328 bytes in all.
        /// </summary>
        public override bool Create(byte[] data, int offset)
        {
            base.Create(data, offset);
            try
            {
                offset += base.GetSize();                
                Array.Copy(data, offset, name, 0, 32);
                offset += 32;
                Array.Copy(data, offset, description, 0, 256);
                offset += 256;                
                // Each int is read as UInt32 and cast back, which round-trips negatives: -5 is
                // written as 4294967291 and read back as -5.
                xBlock = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;
                yBlock = (int)BitConverter.ToUInt32(data, offset);                
                offset += 4;
                zOrder = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;
                width = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;
                height = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;
                // useAddDataSize is taken from the data itself, not computed.
                useAddDataSize = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;
                Array.Copy(data, offset, addData, 0, 16);
                offset += 16;
            }                       
            catch (Exception ex)
            {
                // Any failure, such as data shorter than the layout, is logged, shown and reported
                // as false. Fields read before it keep their new values.
                EvvaVo.Logger.LogException(ex);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при разборе объекта: " + ex.Message);
                return false;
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
            // Allocates sendData of GetSize() bytes, copies the base bytes in first, then appends
            // this class's fields in the order Create reads them.
            try
            {
                int index = 0;
                int count = 0;
                size = GetSize();
                sendData = new byte[size];
                byte[] data = null;
                int prevCount = 0;
                // The base fills its own temporary array and only prevCount bytes are copied from
                // it. The region fields start at base.GetSize().
                base.GetByte(ref data, ref prevCount);
                Array.Copy(data, 0, sendData, 0, prevCount);
                index += base.GetSize();
                
                count = 32;
                Array.Copy(name, 0, sendData, index, count);
                index += count;
                
                count = 256;
                Array.Copy(description, 0, sendData, index, count);
                index += count;
                
                count = 4;
                Array.Copy(BitConverter.GetBytes((uint)xBlock), 0, sendData, index, count);
                index += count;
                
                count = 4;
                Array.Copy(BitConverter.GetBytes((uint)yBlock), 0, sendData, index, count);
                index += count;
                
                count = 4;
                Array.Copy(BitConverter.GetBytes((uint)zOrder), 0, sendData, index, count);
                index += count;
               
                count = 4;
                Array.Copy(BitConverter.GetBytes((uint)width), 0, sendData, index, count);
                index += count;
               
                count = 4;
                Array.Copy(BitConverter.GetBytes((uint)height), 0, sendData, index, count);
                index += count;
                
                count = 4;
                Array.Copy(BitConverter.GetBytes((uint)useAddDataSize), 0, sendData, index, count);
                index += count;
                
                // Only the first 16 bytes of addData are written, the same 16 that Create reads.
                count = 16;
                Array.Copy(addData, 0, sendData, index, count);
                index += count;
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
            // 32 for the name, 24 for the five geometry values plus useAddDataSize, 256 for the
            // description, plus the full addData length. With the constructors' 32-byte addData
            // that comes to the base size + 344.
            return base.GetSize() + 32 + 24 + 256 + addData.Length;
        }

        /// <summary>
        /// An element has only one name, so each child matches at most one branch, and the mixed if
        /// and else-if chains still handle every known element. Unknown elements are ignored. Name
        /// and Description pass through the properties into the fixed buffers. Text that
        /// Convert.ToInt32 cannot parse throws to the caller.
        /// </summary>
        public override bool Create(XmlNode xmlNode)
        {            
            base.Create(xmlNode);            
            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                if (node.Name.Equals("Name"))
                {
                    Name = node.InnerText;
                }
                if (node.Name.Equals("Description"))
                {
                    Description = node.InnerText;
                }
                else if (node.Name.Equals("XBlock"))
                {
                    xBlock = Convert.ToInt32(node.InnerText);
                }
                else if (node.Name.Equals("YBlock"))
                {
                    yBlock = Convert.ToInt32(node.InnerText);
                }
                // The z-order is stored under WorkPriority.
                if (node.Name.Equals("WorkPriority"))
                {
                    zOrder = Convert.ToInt32(node.InnerText);
                }
                else if (node.Name.Equals("Width"))
                {
                    width = Convert.ToInt32(node.InnerText);
                }
                else if (node.Name.Equals("Height"))
                {
                    height = Convert.ToInt32(node.InnerText);
                }
            }            
            return true;
        }

        /// <summary>
        /// The element names match the ones Create(XmlNode) looks for.
        /// </summary>
        public override XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {            
            XmlNode node = base.GetXmlNode(document, parentNode);
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "Name", Name);
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "Description", Description);
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "XBlock", xBlock.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "YBlock", yBlock.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "Width", width.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "Height", height.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref node, "WorkPriority", zOrder.ToString());
            return node;
        }

        public override string GetFullInfo()
        {
            StringBuilder sb = new StringBuilder(base.GetFullInfo());
            sb.Append("Имя региона: " + Name + "\r\n");
            sb.Append("Описание региона: " + Description + "\r\n");
            sb.Append("Координата X=" + xBlock.ToString() + ", координата Y=" + yBlock.ToString() + "\r\n");
            sb.Append("Приоритет работы: " + zOrder.ToString() + "\r\n");
            sb.Append("Ширина=" + width.ToString() + ", высота=" + height.ToString() + "\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Возвращает текущую информацию о содержимом класса в краткой форме.
        /// </summary>
        /// <returns>Текущая информация о содержимом класса.</returns>
        public override string GetShortInfo()
        {
            // Builds on base.GetFullInfo and appends only the region name.
            StringBuilder sb = new StringBuilder(base.GetFullInfo());
            sb.Append("Имя региона: " + Name + "\r\n");
            return sb.ToString();
        }
    }
}
