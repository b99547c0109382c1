/*
 * Describes one signal link drawn between an output contact of one block and an input contact of
 * another. It also holds the bend points of the drawn line and a flag that tells the controller
 * runtime to ignore the link. The data travels in two forms: a binary record that follows the
 * SoftPLCObject base bytes, and a set of XML child elements. Create(byte[], int) reads the binary
 * record, GetByte writes it and GetSize gives its length; Create(XmlNode) reads the XML and
 * GetXmlNode writes it. Binary reading and writing must keep the same field order, and GetSize
 * must agree with what GetByte writes, since GetByte allocates its buffer from GetSize.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.ComponentModel;
using EvvaVo;

namespace FBComponents
{
    /// <summary>
    /// A link in the PLC object model; the PropertySorter converter orders its properties in the
    /// property grid by the PropertyOrder values given below.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class Connection : SoftPLCObject
    {
        /// <summary>
        /// Bend points of the link line in drawing coordinates; each point takes 8 bytes in the
        /// binary record, X first and then Y.
        /// </summary>
        List<Point> breakPoints = new List<Point>();  // точки излома линии связи

        /// <summary>
        /// The "input" pair names the block and contact that the signal flows into, that is, the
        /// end of the link.
        /// </summary>
        int inputBlockIndex;      // Id блока, на вход в который поступает сигнал
        int inputContactIndex;    // Id контакта на вход в который поступает сигнал      

        /// <summary>
        /// The "output" pair names the block and contact that the signal leaves from, that is, the
        /// start of the link.
        /// </summary>
        int outputBlockIndex;     // Id блока, из которого выходит сигнал
        int outputContactIndex;   // Id контакта, из которого выходит сигнал 

        /// <summary>
        /// Stored inverted: false means the link works. Both the binary record and the XML element
        /// ConnectionNotActive carry this inverted value, while the ConnectionActiveWork property
        /// exposes the positive form.
        /// </summary>
        bool connectionNotActive;     // состояние связи во время работы контроллера

        //************************************************************************
        /// <summary>
        ///  Конструктор по умолчанию
        /// </summary>
        public Connection()
        {
            // The default constructor leaves all four indices at 0 and the bend point list empty;
            // only the type tag is set here.
            TypeObjectPLC = SoftPLCObjectType.CONNECT;
        }

        /// <summary>
        /// Конструктор с заданием точек подключения
        /// </summary>
        /// <param name="inputBlockIndex">Индекс блока на вход которого идет связь</param>
        /// <param name="inputContactIndex">Индекс контакта на блоке на вход которого идет связь</param>
        /// <param name="outputBlockIndex">Индекс блока с которого идет связь</param>
        /// <param name="outputContactIndex">Индекс контакта с которого идет связь</param>
        public Connection(int inputBlockIndex, int inputContactIndex,
            int outputBlockIndex, int outputContactIndex)
        {
            TypeObjectPLC = SoftPLCObjectType.CONNECT;
            this.inputBlockIndex = inputBlockIndex;
            this.inputContactIndex = inputContactIndex;

            this.outputBlockIndex = outputBlockIndex;
            this.outputContactIndex = outputContactIndex;
            // Sixteen bytes of extra data, the same length that Create(byte[], int) copies back
            // into and GetByte writes out at the end of the record.
            addData = new byte[16];
        }
        //************************************************************************
        // Set/Get

        [CategoryAttribute("1. Основные параметры")]
        [DisplayName("Идентификатор конечного блока")]
        [ReadOnly(true)]
        [PropertyOrder(70)]
        public int InputBlockIndex
        {
            get { return inputBlockIndex; }
            set { inputBlockIndex = value; }
        }

        [CategoryAttribute("1. Основные параметры")]
        [DisplayName("Идентификатор конечного контакта")]
        [ReadOnly(true)]
        [PropertyOrder(80)]
        public int InputContactIndex
        {
            get { return inputContactIndex; }
            set { inputContactIndex = value; }
        }

        [CategoryAttribute("1. Основные параметры")]
        [DisplayName("Идентификатор начального блока")]
        [ReadOnly(true)]
        [PropertyOrder(50)]
        public int OutputBlockIndex
        {
            get { return outputBlockIndex; }
            set { outputBlockIndex = value; }
        }

        [CategoryAttribute("1. Основные параметры")]
        [DisplayName("Идентификатор начального контакта")]
        [ReadOnly(true)]
        [PropertyOrder(60)]
        public int OutputContactIndex
        {
            get { return outputContactIndex; }
            set { outputContactIndex = value; }
        }

        [CategoryAttribute("2. Графические параметры")]
        [DisplayName("Список точек излома связи")]
        [ReadOnly(true)]
        [Browsable(false)]
        public List<Point> BreakPoints
        {
            get { return breakPoints; }
            set { breakPoints = value; }
        }

        [CategoryAttribute("2. Параметры связи")]
        [DisplayName("Активность связи")]
        [Description("Если свойство true, связь функционирует, если false - связь в ядре игнорируется")]
        [PropertyOrder(60)]
        public bool ConnectionActiveWork // состояние в режиме работы 
        {
            // Inverts in both directions so the grid shows "active" while the field keeps "not
            // active"; setting true stores false, and setting false stores true.
            get { return !connectionNotActive; }
            set { this.connectionNotActive = !value; }
        }
        //************************************************************************
        // Create
        public override bool Create(byte[] data, int offset)
        {
            // The base part is parsed first and occupies base.GetSize() bytes starting at offset;
            // the link fields follow straight after it.
            base.Create(data, offset);
            try
            {
                offset += base.GetSize();

                // Each index is read as an unsigned 32-bit value in BitConverter's machine byte
                // order and then cast to int, mirroring the (UInt32) casts in GetByte.
                inputBlockIndex = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                inputContactIndex = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                outputBlockIndex = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                outputContactIndex = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                // число точек излома
                int countBreakPoints = (int)BitConverter.ToUInt32(data, offset);
                // The count tells how many 8-byte X/Y pairs follow. For a count of 3 the next 24
                // bytes are points, and the active flag starts right after them.
                offset += 4;

                breakPoints.Clear();
                // A new list sized to the count replaces the old one, so points from an earlier
                // load are not kept.
                breakPoints = new List<Point>(countBreakPoints);
                for (int i = 0; i < countBreakPoints; i++)
                {
                    int x = (int)BitConverter.ToUInt32(data, offset);
                    offset += 4;

                    int y = (int)BitConverter.ToUInt32(data, offset);
                    offset += 4;

                    breakPoints.Add(new Point(x, y));  // координаты точек излома линий (точки X_com и Y_com в файле .casi)
                }

                // One byte of the inverted active flag; BitConverter.ToBoolean treats any nonzero
                // byte as true.
                connectionNotActive = BitConverter.ToBoolean(data, offset);
                offset++;

                // The used size of the extra data comes before the 16 extra bytes themselves.
                // addData must already hold at least 16 bytes for the copy below to succeed.
                useAddDataSize = (int)BitConverter.ToUInt32(data, offset);
                offset += 4;

                Array.Copy(data, offset, addData, 0, 16);
                offset += 16;
            }
            catch (Exception e)
            {
                // Reading past the end of data throws and ends up here. The error is logged and
                // shown, and fields read before the failure keep their new values.
                Logger.LogException(e);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при разборе объекта: " + e.Message);
                return false;
            }

            return true;
        }

        public override bool Create(XmlNode xmlNode)
        {
            // Child elements are matched by name in document order. An unknown element is skipped,
            // and a missing one leaves its field as it was.
            base.Create(xmlNode);
            foreach (XmlNode xmlCurNode in xmlNode.ChildNodes)
            {
                if (xmlCurNode.Name.Equals("InputBlockIndex"))
                    inputBlockIndex = Convert.ToInt32(xmlCurNode.InnerText);

                if (xmlCurNode.Name.Equals("InputContactIndex"))
                    inputContactIndex = Convert.ToInt32(xmlCurNode.InnerText);

                if (xmlCurNode.Name.Equals("OutputBlockIndex"))
                    outputBlockIndex = Convert.ToInt32(xmlCurNode.InnerText);

                if (xmlCurNode.Name.Equals("OutputContactIndex"))
                    outputContactIndex = Convert.ToInt32(xmlCurNode.InnerText);

                // число точек излома
                if (xmlCurNode.Name.Equals("CountBreakPoints"))
                {
                    // The parsed count is not stored; this element only starts a fresh empty list,
                    // and non-numeric text makes Int32.Parse throw to the caller. Points read
                    // before this element are therefore dropped, which is why GetXmlNode writes
                    // CountBreakPoints ahead of BreakPoints.
                    Int32.Parse(xmlCurNode.InnerText);
                    breakPoints = new List<Point>();
                }

                // Each Point child yields one point. An X or Y missing inside a Point stays 0, and
                // children with other names are skipped.
                if (xmlCurNode.Name.Equals("BreakPoints"))
                {
                    for (int i = 0; i < xmlCurNode.ChildNodes.Count; i++)
                    {
                        if (xmlCurNode.ChildNodes[i].Name.Equals("Point"))
                        {
                            Point bk = new Point();
                            foreach (XmlNode xmlBreakPoint in xmlCurNode.ChildNodes[i].ChildNodes)
                            {
                                if (xmlBreakPoint.Name.Equals("X"))
                                    bk.X = Convert.ToInt32(xmlBreakPoint.InnerText);
                                if (xmlBreakPoint.Name.Equals("Y"))
                                    bk.Y = Convert.ToInt32(xmlBreakPoint.InnerText);
                            }
                            breakPoints.Add(bk);
                        }
                    }
                }
                // Convert.ToBoolean accepts the "True" and "False" text that bool.ToString
                // produces in GetXmlNode.
                if (xmlCurNode.Name.Equals("ConnectionNotActive"))
                    connectionNotActive = Convert.ToBoolean(xmlCurNode.InnerText);


                // A FracturePoints element is read the same way as BreakPoints and appends to the
                // same list, so either name is accepted on load; GetXmlNode writes only
                // BreakPoints.
                if (xmlCurNode.Name.Equals("FracturePoints"))
                {
                    for (int i = 0; i < xmlCurNode.ChildNodes.Count; i++)
                    {
                        if (xmlCurNode.ChildNodes[i].Name.Equals("Point"))
                        {
                            Point fp = new Point();
                            foreach (XmlNode xmlFracturePoint in xmlCurNode.ChildNodes[i].ChildNodes)
                            {
                                if (xmlFracturePoint.Name.Equals("X"))
                                    fp.X = Convert.ToInt32(xmlFracturePoint.InnerText);
                                if (xmlFracturePoint.Name.Equals("Y"))
                                    fp.Y = Convert.ToInt32(xmlFracturePoint.InnerText);
                            }
                            breakPoints.Add(fp);
                        }
                    }
                }

            }
            return true;
        }
        //************************************************************************
        // GetByte
        public override bool GetByte(ref byte[] sendData, ref int size)
        {
            // Any exception while packing is logged and shown, and the method then returns false
            // instead of throwing.
            try
            {
                // смещение
                int offset = 0;
                // число используемых байт
                int uiSize = 0;

                // расчет размера данных
                size = GetSize();

                // выделение памяти под буфер данных
                sendData = new byte[size];

                #region (Bytes_1 - N) Данные
                // Родительские данные
                byte[] baseData = null;
                int baseSize = 0;
                // The base object packs its own bytes into a separate buffer, which is then copied
                // to the front of sendData.
                base.GetByte(ref baseData, ref baseSize);
                Array.Copy(baseData, 0, sendData, 0, baseSize);
                // The write position moves past the base part by base.GetSize(), the same amount
                // that Create(byte[], int) skips when reading.
                offset += base.GetSize();

                // Идентификатор блока, на вход которого идет линия
                uiSize = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)inputBlockIndex), 0, sendData, offset, uiSize);
                offset += uiSize;

                // Идентификатор контакта, на вход которого идет линия
                uiSize = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)inputContactIndex), 0, sendData, offset, uiSize);
                offset += uiSize;

                // Идентификатор блока, с которого выходит линия
                uiSize = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)outputBlockIndex), 0, sendData, offset, uiSize);
                offset += uiSize;

                // Идентификатор контакта, с которого выходит линия
                uiSize = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)outputContactIndex), 0, sendData, offset, uiSize);
                offset += uiSize;

                // Число точек изломов линии
                uiSize = 4;
                // The point count is written before the points so that Create(byte[], int) knows
                // how many pairs to read.
                Array.Copy(BitConverter.GetBytes((UInt32)breakPoints.Count), 0, sendData, offset, uiSize);
                offset += uiSize;

                // Данные точек изломов линии (токи X_com и Y_com)
                byte[] breakPointsData = null;
                int breakPointsCount = 0;
                // GetByteBreakPoints fills its own buffer with 8 bytes per point, which is
                // appended right after the count.
                GetByteBreakPoints(ref breakPointsData, ref breakPointsCount);
                Array.Copy(breakPointsData, 0, sendData, offset, breakPointsCount);
                offset += breakPointsCount;


                // Состояние связи во время работы контроллера
                uiSize = 1;
                // GetBytes(bool) yields a single byte, 1 for true and 0 for false.
                Array.Copy(BitConverter.GetBytes(connectionNotActive), 0, sendData, offset, uiSize);
                offset += uiSize;

                uiSize = 4;
                Array.Copy(BitConverter.GetBytes((UInt32)useAddDataSize), 0, sendData, offset, uiSize);
                offset += uiSize;

                // доп. данные
                uiSize = 16;
                // Exactly 16 bytes of addData close the record, whatever the value of
                // useAddDataSize.
                Array.Copy(addData, 0, sendData, offset, uiSize);
                offset += uiSize;
                #endregion (Bytes)
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка при конвертации объекта в массив байтов: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The six 4-byte fields are the four indices, the point count and useAddDataSize. With two
        /// bend points the link part is 24 + 16 + 1 + 16 = 57 bytes on top of the base size.
        /// </summary>
        public override int GetSize()
        {
            // Размер блока: BaseData + 4*6 + 8*число точек излома + 1 + доп. данные
            return base.GetSize() + 4 * 6 + 8 * GetBreakPointsCount() + 1 + 16;
        }

        //************************************************************************
        // Info

        /// <summary>
        /// Всю имеющуюся информацию о связи в виде текстовой строки
        /// </summary>
        public override string GetFullInfo()
        {
            // The text starts with the base object's info, then the four indices, the point count,
            // and one line for each point numbered from 1.
            StringBuilder sb = new StringBuilder(base.GetFullInfo());
            sb.Append("Индекс блока, в который входит связь: " + this.inputBlockIndex + "\r\n");
            sb.Append("Индекс контакта, в который входит связь: " + this.inputContactIndex + "\r\n");

            sb.Append("Индекс блока, из которого выходит связь: " + this.outputBlockIndex + "\r\n");
            sb.Append("Индекс контакта, из которого выходит связь: " + this.outputContactIndex + "\r\n");

            sb.Append("Количество точек излома линии связи = " + GetBreakPointsCount() + "\r\n");
            for (int i = 0; i < GetBreakPointsCount(); i++)
                sb.Append("Точка " + (i + 1) + ": X = " + breakPoints[i].X + ", Y = " + breakPoints[i].Y + ".\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// Краткую информацию о связи в виде текстовой строки
        /// </summary>
        public override string GetShortInfo()
        {
            // Same as the full form but without the bend points.
            StringBuilder sb = new StringBuilder(base.GetShortInfo());
            sb.Append("Индекс блока, в который входит связь: " + this.inputBlockIndex + "\r\n");
            sb.Append("Индекс контакта, в который входит связь: " + this.inputContactIndex + "\r\n");

            sb.Append("Индекс блока, из которого выходит связь: " + this.outputBlockIndex + "\r\n");
            sb.Append("Индекс контакта, из которого выходит связь: " + this.outputContactIndex + "\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// Получить количество точек изломов линий связи
        /// </summary>
        /// <returns>количество точек изломов</returns>
        int GetBreakPointsCount()
        {
            // A null list is reported to the user and counted as 0, so GetSize and GetFullInfo
            // still return a result.
            if (breakPoints == null)
            {
                FBComponentsCommon.ShowErrorMessage("Ошибка!", "Ошибка! Отсутствует список с координатами точек изломами линии связи.");
                return 0;
            }
            else
                return breakPoints.Count;
        }
        /// <summary>
        /// Массив данных точек излома линии
        /// </summary>
        bool GetByteBreakPoints(ref byte[] sendData, ref int size)
        {
            // смещение
            // число используемых байт
            int uiSize = 0;
            int offset = 0;

            // On a false return sendData is left as passed in. GetByte passes null, so its
            // following copy throws, and GetByte's catch reports the error.
            if (breakPoints == null)
            {
                System.Windows.Forms.MessageBox.Show("Ошибка! Отсутствует список с координатами точек изломами линии связи.");
                return false;
            }
            try
            {
                // Eight bytes per point, X and then Y, each written as UInt32 in the order that
                // Create(byte[], int) reads them back.
                size = 8 * breakPoints.Count;
                sendData = new byte[size];
                foreach (Point bk in breakPoints)
                {
                    uiSize = 4;
                    Array.Copy(BitConverter.GetBytes((UInt32)bk.X), 0, sendData, offset, uiSize);
                    offset += uiSize;
                    uiSize = 4;
                    Array.Copy(BitConverter.GetBytes((UInt32)bk.Y), 0, sendData, offset, uiSize);
                    offset += uiSize;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Windows.Forms.MessageBox.Show("Ошибка при передаче точек изломов линии соединения: " + ex.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Получить XML-представление объекта (camFile)
        /// </summary>
        /// <param name="document">XML представление документа camFile</param>
        /// <param name="parentNode">родительский узел, содержащий данный объект</param>
        /// <returns>возвращает XML-представление объекта</returns>
        public override XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            // The base element is created and attached to parentNode first; the link fields are
            // then added as its children.
            XmlNode element = base.GetXmlNode(document, parentNode);

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "InputBlockIndex", inputBlockIndex.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "InputContactIndex", inputContactIndex.ToString());

            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "OutputBlockIndex", outputBlockIndex.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "OutputContactIndex", outputContactIndex.ToString());

            // The count element comes before BreakPoints because reading it in Create(XmlNode)
            // starts a new list.
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "CountBreakPoints", breakPoints.Count.ToString());

            XmlNode fpElement = document.CreateElement("BreakPoints");

            element.AppendChild(fpElement);
            foreach (Point bk in breakPoints)
            {
                XmlNode bkElement = document.CreateElement("Point");
                fpElement.AppendChild(bkElement);

                FBComponentsCommon.AddSubElementToXmlNode(ref document, ref bkElement, "X", bk.X.ToString());
                FBComponentsCommon.AddSubElementToXmlNode(ref document, ref bkElement, "Y", bk.Y.ToString());
            }
            // The inverted flag is written last, as "True" or "False".
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref element, "ConnectionNotActive", connectionNotActive.ToString());

            return element;
        }
    }
}
