using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using EvvaVo;

namespace FBComponents
{
    /// <summary>
    /// Shared limits, byte sizes and layout sizes in pixels at scale 1.0, plus helpers that scale
    /// them.
    /// </summary>
    public class FBComponentsCommon
    {
        //максимальное количество уровней в древовидной структуре
        public const int SOFT_PLC_MAX_COUNT_LEVELS = 8;

        //Максимальная длина имени в байтах, включая байт нуль-терминатора
        public const int SOFT_PLC_MAX_NAME_LEN_C = 32;

        //Максимальная длина описания в байтах, включая байт нуль-терминатора
        public const int SOFT_PLC_MAX_DESC_LEN_C = 256;

        // Размер блока с доп. данными (в байтах)
        public const int SOFT_PLC_BLOCK_ADD_DATA_SIZE = 64;

        // Размер пользовательского блока с доп. данными (в байтах)
        public const int SOFT_PLC_USER_BLOCK_ADD_DATA_SIZE = 128;

        // Размер блока для коннекшн с доп. данными (в байтах)
        public const int SOFT_PLC_CONNECTION_ADD_DATA_SIZE = 16;

        // Размер блока для области с доп. данными (в байтах)
        public const int SOFT_PLC_REGION_ADD_DATA_SIZE = 32;

        // Максимальная длина имени контакта в байтах, включая байт нуль-терминатора
        public const int SOFT_PLC_MAX_NAME_CONTACT_LEN_C = 18;

        //Максимальное количество пользовательских блоков произведенных из одного блока
        public const int SOFT_PLC_MAX_PRODUCER_USER_BLOCK_C = 64;

        //Перевод строки
        public const string CRLF = "\r\n";

        //максимальное количество входов/выходов
        public const int SOFT_PLC_MAX_IO_COUNT_C = 16;

        public const int DELTA_Y_CONTACT = 20;              //смещение контакта блока по высоте (по умолчанию)
        public const int DELTA_CONTACTS = 5;                //расстояние между соседними контактами блока
        public const int DELTA_CONTACT_AND_NAME = 5;        //расстояние между контактом и именем системного блока
        public const int SIZE_CONTACT = 15;                 //Размер контакта (коннектора)
        public const int TYPE_NAME_HEIGHT = 20;             //высота имени типа
        public const int BLOCK_INDENT_LEFT = 30;            //отступ контакта внутри блока от типа/левой границы блока
        public const int BLOCK_INDENT_RIGHT = 30;           //отступ контакта внутри блока от правой границы блока
        public const int BLOCK_INDENT_TOP = 15;             //отступ контакта внутри блока от верхней границы блока
        public const int BLOCK_INDENT_BOTTOM = 5;           //отступ контакта внутри блока от нижней границы 
        public const int BLOCK_SIZE_WIDTH = 90;             //ширина блока по умолчанию
        public const int MOVE_STEP = 10;                    //ШАГ перемещения 

        public const int CONNECTION_REGULATOR = 13;         //размер регулировочного контакта связей
        public const int CONNECTION_MOVE_PIXELS = 10;       //шаг перемещения точек разрыва связей
        public const int MAX_BREAK_POINT_COUNT = 16;        //максимальное количество точек разрыва связей
        public const int SIDE_PIXELS = 3;                   //отклонение курсора от линии перемещения

        public const int REGION_SIDE_PIXELS = 5;                   //отклонение курсора от линии перемещения

        //список длин в байтах типов значений
        public static Dictionary<TypeValue, uint> lenghtOfTypeValues2 = new Dictionary<TypeValue, uint> { { TypeValue.Analog, 32 },
                                                                                                                    { TypeValue.Bit, 1 },
                                                                                                                    { TypeValue.Bool, 1 },
                                                                                                                    { TypeValue.Digital, 4 },
                                                                                                                    { TypeValue.None, 4 } };

        /// <summary>
        /// BinaryFormatter needs every object in the graph to be serializable, or Serialize throws.
        /// The copy shares no references with the original. Null input shows a message and returns
        /// null.
        /// </summary>
        public static object DeepClone(object obj)
        {
            if (obj == null)
            {
                MessageBox.Show("Ошибка! Клонируемый объект == null!");
                return null;
            }

            object objectCopy = null;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                // Rewinds the stream, since Deserialize reads from the current position, which is
                // the end after Serialize.
                ms.Position = 0;
                objectCopy = bf.Deserialize(ms);
            }
            return objectCopy;
        }

        /// <summary>
        /// Привязка координаты к форматной сетке (кратно 10 точкам)
        /// </summary>
        /// <param name="coordinate">Координата</param>
        /// <param name="deltaScrollBar">Дельта перемещения SctollBar</param>
        /// <param name="deltaFromBmp">Дельта от холста</param>
        /// <param name="scaleFactor">Масштаб</param>
        /// <returns>Координата с учетом масштаба, SctollBar и отступа от холста</returns>
        public static int GetCoordinateInGrid(int coordinate, int deltaScrollBar, int deltaFromBmp, double scaleFactor)
        {
            // Example: coordinate 125, deltaScrollBar 40, deltaFromBmp 7, scale 2.0. deltaScale is
            // 20, (125+20+7)/10*10 = 150, and the result is 143. Integer division truncates toward
            // zero, so a negative sum snaps upward.
            int deltaScale = (int)(deltaScrollBar / scaleFactor);
            return ((coordinate + deltaScale + deltaFromBmp) / 10) * 10 - deltaFromBmp;
        }
        
        public static int GetMoveStepScale(double scaleFactor)
        {
            return GetIntValueScale(MOVE_STEP, scaleFactor);
        }

        public static int GetDeltaYContactScale(double scaleFactor)
        {
            return GetIntValueScale(DELTA_Y_CONTACT, scaleFactor);
        }

        public static int GetTypeNameHeightScale(double scaleFactor)
        {
            return GetIntValueScale(TYPE_NAME_HEIGHT, scaleFactor);
        }

        public static int GetSizeContactScale(double scaleFactor)
        {
            return GetIntValueScale(SIZE_CONTACT, scaleFactor);
        }

        public static int GetIntValueScale(int value, double scaleFactor)
        {
            // The cast truncates. Example: 15 * 1.5 = 22.5 gives 22.
            return (int)(value * scaleFactor);
        }

        public static int GetIntValueNotScale(int valueScale, double scaleFactor)
        {
            // Truncates too. Example: 22 / 1.5 = 14.67 gives 14, so a scale round trip can lose a
            // pixel. scaleFactor must not be zero.
            return (int)(valueScale / scaleFactor);
        }

        public static int GetIndentLeftScale(double scaleFactor)
        {
            return GetIntValueScale(BLOCK_INDENT_LEFT, scaleFactor);
        }

        public static int GetBlockIndentRightScale(double scaleFactor)
        {
            return GetIntValueScale(BLOCK_INDENT_RIGHT, scaleFactor);
        }

        public static int GetBlockIndentTopScale(double scaleFactor)
        {
            return GetIntValueScale(BLOCK_INDENT_TOP, scaleFactor);
        }

        public static int GetBlockIndentBottomScale(double scaleFactor)
        {
            return GetIntValueScale(BLOCK_INDENT_BOTTOM, scaleFactor);
        }

        public static int GetSizeConnectionRegulatorScale(double scaleFactor)
        {
            // Half of the scaled size. Example: at scale 1.0, 13 / 2 gives 6.
            return (GetIntValueScale(CONNECTION_REGULATOR, scaleFactor) / 2);
        }

        public static int GetBlockSizeWidthScale(double scaleFactor)
        {
            return GetIntValueScale(BLOCK_SIZE_WIDTH, scaleFactor);
        }

        public static int GetSizeHeightScale(bool showTypeName, int countContactMore, double scaleFactor)
        {
            // Example: scale 1.0, 3 contacts, type name shown: 20*3 + 20 = 80. Indents are not
            // included.
            return (GetDeltaYContactScale(scaleFactor)) * countContactMore + ((showTypeName == true) ? (GetTypeNameHeightScale(scaleFactor)) : 0);
        }

        public static int GetDeltaContactAndNameScale(double scaleFactor)
        {
            return GetIntValueScale(DELTA_CONTACT_AND_NAME, scaleFactor);
        }

        public static int GetDeltaContactsScale(double scaleFactor)
        {
            return GetIntValueScale(DELTA_CONTACTS, scaleFactor);
        }

        public static float GetFloatValueScale(float value, double scaleFactor)
        {
            return (float)(value * scaleFactor);
        }

        /// <summary>
        /// Копирование строки в массив байт фиксированной длины
        /// </summary>
        /// <param name="text">Текст</param>
        /// <param name="arrayByte">Массив байт</param>
        /// <param name="lengthString">Оставшаяся длина</param>
        public static void ConvertStringToByte(string text, ref byte[] arrayByte, int lengthString)
        {
            byte[] arrayText = Encoding.Unicode.GetBytes(text); ;
            int len = arrayText.Length;

            if (len >= lengthString)
            {
                len = lengthString - 2;
            }
            Array.Clear(arrayByte, 0, lengthString);
            Array.Copy(arrayText, arrayByte, len);
        }

        /// <summary>
        /// Перевод числа в строку с ведущими нулями, например "001", "010"
        /// </summary>
        public static string GetNumberString(int value)
        {
            StringBuilder outStr = new StringBuilder();
            for (int i = 2; i > 0; i--)
            {
                if (value / Math.Pow(10, i) < 1d)
                    outStr.Append("0");
            }
            outStr.Append(value.ToString());
            return outStr.ToString();
        }

        /// <summary>
        /// Вывод сообщения об ошибке
        /// </summary>
        public static void ShowErrorMessage(string caption, string message)
        {
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Вывод сообщения с предупреждением
        /// </summary>
        public static void ShowWarningMessage(string caption, string message)
        {
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Получить из потока данных значение нужного типа    
        /// </summary>
        /// <param name="valueType">Тип значения</param>
        /// <param name="data">Массив данных</param>
        /// <param name="offset">Смещение</param>
        /// <returns>Полученное значение</returns>
        public static object GetValue(TypeValue valueType, byte[] data, ref int offset)
        {
            object obj = null;
            switch (valueType)
            {
                case TypeValue.Analog:
                    obj = BitConverter.ToDouble(data, offset);
                    // Math.Round uses banker's rounding: 2.345 rounds to 2.34, not 2.35.
                    obj = Math.Round((double)obj, 2);
                    //Округляем значения с точностью до сотых значений //Объявлять как float нельзя, потому вещественные переменные в программе double
                    offset += 8;
                    break;
                case TypeValue.Bit:
                    // Any non-zero byte reads as true.
                    obj = BitConverter.ToBoolean(data, offset);
                    offset += 1;
                    break;
                case TypeValue.Bool:
                    obj = BitConverter.ToBoolean(data, offset);
                    offset += 1;
                    break;
                case TypeValue.Digital:
                    obj = BitConverter.ToInt64(data, offset);
                    offset += 8;
                    break;
                default:
                    try
                    {
                        obj = BitConverter.ToInt64(data, offset);
                        offset += 8;
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                    break;
            }
            return obj;
        }

        public static void AddSubElementToXmlNode(ref XmlDocument document, ref XmlNode element, string name, string value)
        {
            XmlNode nodeElement = document.CreateElement(name);
            // InnerText escapes markup characters in value.
            nodeElement.InnerText = value;
            element.AppendChild(nodeElement);
        }
    }

    /// <summary>
    /// Numeric property-grid converter. It needs a context with a PropertyDescriptor. Without one,
    /// the exception is logged and the base converter is called instead.
    /// </summary>
    public class NumericUpDownTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            try
            {   
                string s;
                if (value is string)
                    s = value as string;
                else
                    s = Convert.ChangeType(value, context.PropertyDescriptor.PropertyType).ToString();

                decimal d;
                // TryParse uses the current culture, not the culture argument. Text that does not
                // parse becomes 1 before the range check.
                if (!Decimal.TryParse(s, out d)) d = 1;

                MinMaxAttribute attrib = (MinMaxAttribute)context.PropertyDescriptor.Attributes[typeof(MinMaxAttribute)];

                if (attrib != null)
                {
                    // Only properties marked with MinMaxAttribute are passed through PutInRange.
                    d = attrib.PutInRange(d);
                }
                // Converting decimal to an integer type rounds to even. Example: 2.5 gives 2 and
                // 3.5 gives 4.
                return Convert.ChangeType(d, context.PropertyDescriptor.PropertyType);
            }
            catch(Exception e)
            {
                Logger.LogException(e);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            try
            {
                // For text, the value is first converted to the property's own type, so it shows
                // in that type's format.
                return (destinationType == typeof(string)) ? Convert.ChangeType(value, context.PropertyDescriptor.PropertyType).ToString() :
                                                              Convert.ChangeType(value, destinationType);
            }
            catch(Exception e)
            {
                Logger.LogException(e);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
