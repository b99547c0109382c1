/*
 * Holds single samples of a recorded signal. Each point keeps its decoded value as an object in
 * data, a double copy used for numeric comparison and sorting, controller ticks, time since test
 * start, and its position in the signal's list. The SetData overloads either decode raw bytes or
 * take a ready value, according to DiagUserDataType. InternalSetNativeValue goes the other way and
 * rebuilds data from a double. GetNativeValue wraps the overridable InternalGetNativeValue and
 * turns any exception into a logged 0, and the base GetVisibleValue hands data to the owning
 * signal's GetVisibleValueForObject for formatting. Subclasses replace these two hooks for file
 * positions, motion commands and user variables.
 */
using System;
using System.Text;

namespace EvvaVo
{
    public class AbstractMeasPoint
    {
        // данные
        protected object data;
        // тип этих данных
        protected DiagUserDataType _dataType;
        // двойное представление - используется для численного сопоставления 
        // и для сортировки
        protected double double_data;

        // тики контроллера
        public UInt32 tick_count;

        // время от старта теста в микросекундах
        public UInt32 rel_time_mks;

        // номер точки в массиве
        public UInt32 index;

        // сигнал-владелец
        public AbstractMeasureSignal signal;

        // ============================================================
        // конструктор по умолчанию
        public AbstractMeasPoint()
        {
            
        }

        // ============================================================
        // задание значений полей
        public void SetData(byte[] value,
                            DiagUserDataType dataType)
        {
            // The type and the raw array are stored before any early return, so a null or empty
            // input still leaves _dataType set, data holding that array and double_data at 0.
            _dataType = dataType;
            // ссылки на тот же самый массив - для оптимизации по памяти
            data = value;
            double_data = 0;

            // Null or empty input stops here: data keeps the null or empty array and the numeric
            // copy stays 0.
            if (value == null || value.Length == 0) return;

            SByte signed8_data = 0;
            Byte unsigned8_data = 0;
            Int16 signed16_data = 0;
            UInt16 unsigned16_data = 0;
            Int32 signed32_data = 0;
            UInt32 unsigned32_data = 0;
            double d64 = 0;
            string str_data = "";

            try
            {
                // Each branch replaces data with a boxed value of the matching CLR type, which
                // SetData(object), InternalSetNativeValue and GetVisibleValueForObject later
                // unbox. BitConverter reads bytes in the machine's byte order, so on a
                // little-endian host the bytes {0x34, 0x12} read as Int16 give 0x1234 = 4660. If
                // the array is shorter than the type needs, BitConverter throws; the catch below
                // logs it and data stays the raw array.
                switch (dataType)
                {
                    // Only the first byte is read: 0 gives false and 0, any other value gives true
                    // and 1.
                    case DiagUserDataType.Bool:
                        unsigned8_data = value[0];
                        if (unsigned8_data == 0)
                        {
                            data = false;
                            double_data = 0;
                        }
                        else
                        {
                            data = true;
                            double_data = 1;
                        }
                        break;
                    case DiagUserDataType.Int8:
                        // для int8 надо явное приведение типов,
                        // иначе entries[i] интерпретируется как byte и 
                        // вычитается 255
                        signed8_data = (SByte)value[0];
                        // Example: a first byte of 0xFF stores -1 both as data and as the numeric
                        // copy.
                        data = signed8_data;
                        double_data = signed8_data;
                        break;
                    case DiagUserDataType.UInt8:
                        unsigned8_data = value[0];
                        data = unsigned8_data;
                        double_data = unsigned8_data;
                        break;
                    case DiagUserDataType.Int16:
                        signed16_data = System.BitConverter.ToInt16(value, 0);
                        data = signed16_data;
                        double_data = signed16_data;
                        break;
                    case DiagUserDataType.UInt16:
                        unsigned16_data = System.BitConverter.ToUInt16(value, 0);
                        data = unsigned16_data;
                        double_data = unsigned16_data;
                        break;
                    case DiagUserDataType.Int32:
                        signed32_data = System.BitConverter.ToInt32(value, 0);
                        data = signed32_data;
                        double_data = signed32_data;
                        break;
                    case DiagUserDataType.UInt32:
                        unsigned32_data = System.BitConverter.ToUInt32(value, 0);
                        data = unsigned32_data;
                        double_data = unsigned32_data;
                        break;
                    case DiagUserDataType.Double:
                        d64 = System.BitConverter.ToDouble(value, 0);
                        data = d64;
                        // !!! не (double)value
                        double_data = (double)data;
                        break;
                    case DiagUserDataType.String:
                        // The whole array is decoded as ASCII, so the string has one character per
                        // byte; a string has no numeric form and keeps double_data at 0.
                        str_data = System.Text.Encoding.ASCII.GetString(value);
                        data = str_data;
                        double_data = 0;
                        break;
                    case DiagUserDataType.Enum:
                        // парсим 4 байта
                        unsigned32_data = System.BitConverter.ToUInt32(value, 0);
                        // Enum values are kept as a boxed UInt32, the same type that
                        // SetData(object) and InternalSetNativeValue use for Enum.
                        data = unsigned32_data;
                        double_data = unsigned32_data;
                        break;

                    // прочие типы нам не поддерживаются
                    case DiagUserDataType.Bin:
                    // Bin and None leave data as the byte array assigned above, with double_data
                    // 0.
                    case DiagUserDataType.None:
                    default:
                        break;
                }
            }
            catch (Exception exc1)
            {
                // A decode failure is logged and the numeric copy reset to 0, while _dataType
                // keeps the requested type even though data may still be the raw array.
                Logger.LogException(exc1);
                double_data = 0;
            }

        } // SetData


        // ============================================================
        // задание значений полей
        public virtual void SetData(object value,
                            DiagUserDataType dataType)
        {
            // The value is stored as given and only the double copy is derived, so the caller must
            // box exactly the CLR type named by dataType. For example, an Int16 passed as a boxed
            // Int32 fails the unboxing cast, is logged below and leaves double_data at 0.
            data = value;
            _dataType = dataType;
            double_data = 0;

            try
            {
                switch (dataType)
                {
                    case DiagUserDataType.Bool:
                        // Bool accepts a boxed bool or a boxed byte; for a byte, 0 maps to 0 and
                        // anything else to 1.
                        if (data is bool)
                        {
                            if ((bool)data)
                            {
                                double_data = 1;
                            }
                            else
                            {
                                double_data = 0;
                            }
                        }
                        else
                        {
                            if ((byte)data == 0)
                            {
                                double_data = 0;
                            }
                            else
                            {
                                double_data = 1;
                            }
                        }
                        break;
                    case DiagUserDataType.Int8:
                        double_data = (SByte)data;
                        break;
                    case DiagUserDataType.UInt8:
                        double_data = (Byte)data;
                        break;
                    case DiagUserDataType.Int16:
                        double_data = (Int16)data;
                        break;
                    case DiagUserDataType.UInt16:
                        double_data = (UInt16)data;
                        break;
                    case DiagUserDataType.Int32:
                        double_data = (Int32)data;
                        break;
                    case DiagUserDataType.UInt32:
                        double_data = (UInt32)data;
                        break;
                    case DiagUserDataType.Double:
                        double_data = (double)data;
                        break;
                    case DiagUserDataType.Enum:
                        double_data = (UInt32)data;
                        break;

                    // прочие типы нам не поддерживаются
                    case DiagUserDataType.String:
                    case DiagUserDataType.Bin:
                    case DiagUserDataType.None:
                    default:
                        break;
                }
            }
            catch (Exception exc1)
            {
                Logger.LogException(exc1);
                double_data = 0;
            }

        } // SetData

        // ============================================================
        // получение значения для сравнительного анализа
        public virtual AbstractMeasure GetMeasure()
        {
            // Resolves through the owning signal, which tries its measure, channel, axis and
            // sensor links in turn; a point not yet added to a signal gets null.
            if (signal != null)
            {
                return signal.GetMeasure();
            }
            return null;
        }
        // ============================================================
        // уничтожение данных
        public virtual void DestroyData()
        {
            // Cleanup goes through the virtual Clear, which is empty here, so an override of Clear
            // changes both calls.
            Clear();
        }

        // ============================================================
        // очистка
        public virtual void Clear()
        {
        }

        // ============================================================
        // получение значения для сравнительного анализа
        // выбор типа сообщения
        public virtual double GetNativeValue()
        {
            // An exception from any override of InternalGetNativeValue is logged and replaced by
            // 0, so callers such as AddPoint's range tracking never see a throw.
            try
            {
                return InternalGetNativeValue();
            }
            catch (Exception exc1)
            {
                Logger.LogException(exc1);
            }
            return 0;
        }
        // ============================================================
        // получение значения для сравнительного анализа
        public virtual double InternalGetNativeValue()
        {
            // для простых типов данных, сравниваем данные,
            // а не время (для скорости)
            return double_data;
        }

        // ============================================================
        // восcтаналвиваем нативное значение в "data"
        public virtual void InternalSetNativeValue(double value)
        {
            // The double copy is set first, and then data is rebuilt from it with C# casts, which
            // truncate toward zero for integer types: for Int16, 3.7 becomes 3 and -1.5 becomes
            // -1. For String, Bin and None only double_data changes and data keeps its previous
            // object.
            double_data = value;

            // восcтаналвиваем нативное значение в "data"
            try
            {
                switch (_dataType)
                {
                    case DiagUserDataType.Bool:
                        // Any non-zero value maps to true, so 0.5 gives true.
                        data = (double_data == 0) ? false : true;
                        break;
                    case DiagUserDataType.Int8:
                        data = (sbyte)double_data;
                        break;
                    case DiagUserDataType.UInt8:
                        data = (byte)double_data;
                        break;
                    case DiagUserDataType.Int16:
                        data = (Int16)double_data;
                        break;
                    case DiagUserDataType.UInt16:
                        data = (UInt16)double_data;
                        break;
                    case DiagUserDataType.Int32:
                        data = (Int32)double_data;
                        break;
                    case DiagUserDataType.UInt32:
                        data = (UInt32)double_data;
                        break;
                    case DiagUserDataType.Double:
                        data = double_data;
                        break;
                    case DiagUserDataType.Enum:
                        data = (UInt32)double_data;
                        break;

                    // прочие типы нам не поддерживаются
                    case DiagUserDataType.String:
                    case DiagUserDataType.Bin:
                    case DiagUserDataType.None:
                    default:
                        break;
                }
            }
            catch (Exception exc1)
            {
                Logger.LogException(exc1);
            }

        } // InternalSetNativeValue

        // ============================================================
        // получение строки с человекопонятным значением для отображения в таблице
        public virtual string GetVisibleValue()
        {
            // Returns an empty string when the point is not attached to a signal or holds no data.
            // Otherwise the result depends on the signal's type, dataType and format, not on the
            // point's own _dataType.
            if (signal == null || data == null)
            {
                return "";
            }

            return (signal.GetVisibleValueForObject(data));
        }
    };

    // точка сигнала файловой позиции
    public class FilePosMeasPoint : AbstractMeasPoint
    {
        // уровень подпрограммы (для прокрутки)
        public SByte level;

        // файловый адрес
        public UInt32 filepos;

        // версия управляющей программы
        public Int32 subprog_version;

        // версия кадра
        public Int32 version;

        public FilePosMeasPoint()
        {

        }

        // получение значения для сравнительного анализа
        public override double InternalGetNativeValue()
        {
            // The compared value is the file address rather than double_data, so SetData has no
            // effect on how these points sort or scale.
            return filepos;
        }

        // получение строки с человекопонятным значением для отображения в таблице
        public override string GetVisibleValue()
        {
            string visval = filepos.ToString();
            // The level suffix is added only for positive levels; 0 and negative levels show the
            // address alone, e.g. "4096" versus "4096, уровень 2".
            if (level > 0)
            {
                visval += ", уровень " + level.ToString();
            }
            return visval;
        }
    } // FilePosMeasPoint

    // точка сигнала - команда движения
    public class IpoCmdMeasPoint : AbstractMeasPoint
    {
        // файловый адрес
        public UInt32 filepos;

        // состояние команды
        public IpoCommandState commandState = IpoCommandState.Empty;

        // уровень подпрограммы (для прокрутки)
        public Byte level;

        // тип кадра
        public IpoCommandType commandType;

        // это признак последнего кадра подпрограммы
        public bool bLastCommand;

        // это признак очередной предварительно запущенной программы
        public bool bPreStart;

        // Номер подпрограммы, вызвавший текущую, через базу
        public UInt32 reserve;

        public IpoCmdMeasPoint()
        {

        }

        // получение значения для сравнительного анализа
        public override double InternalGetNativeValue()
        {
            // A point whose data was never set counts as 0 even when bPreStart is true. Otherwise
            // only the prestart flag yields 1, so on a numeric view prestarted frames rise to 1
            // and ordinary frames sit at 0.
            if (data == null) return 0.0;
            
            // если признак подготовки кадра, то заявляем не ноль

            if (bPreStart)
            {
                return 1.0;
            }

            // если это обычный кадр, то это ноль
            return 0.0;
        }

        // получение строки с человекопонятным значением для отображения в таблице
        public override string GetVisibleValue()
        {
            string visval = "";
            try
            {
                // Builds text such as "FP120, lev. 1, ^ , <type>, <state>, КНЦ". The "^" appears
                // only for prestarted frames and "КНЦ" only for the last frame of a subprogram;
                // the command type and state come from their enum names.
                visval = "FP" + filepos.ToString() + ", lev. " + level.ToString();
                if (bPreStart)
                {
                    visval += ", ^ ";
                }

                visval += (", " + commandType.ToString());
                visval += (", " + commandState.ToString());
                if (bLastCommand)
                {
                    visval += ", КНЦ";
                }
            }
            catch (Exception exc1) { Logger.LogException(exc1); }

            return visval;
        }

    } // IpoCmdMeasPoint

    // точка сигнала пользовательской переменной
    public class UserMeasPoint : AbstractMeasPoint
    {
        // тип данных с которыми работала переменная
        public DiagUserDataType type;
        // размер этих данных
        public UInt16 size_in_bytes;

        public UserMeasPoint()
        {

        }

        // получение строки с человекопонятным значением для отображения в таблице
        public override string GetVisibleValue()
        {
            // Output needs both data and a non-zero size; size_in_bytes is unsigned, so the <=
            // test below only catches 0.
            if (data == null)
            {
                return "";
            }

            if (size_in_bytes <= 0)
            {
                return "";
            }

            try
            {
                // Exceptions from the typed formatting, such as a failed cast or an index past the
                // end of the array, are logged and give an empty string.
                return (_GetVisibleValue());
            }
            catch (Exception exc1)
            {
                Logger.LogException(exc1);
            }

            return "";
        }
        // ============================================================
        // получение строки с человекопонятным значением для отображения в таблице - внутренняя
        private string _GetVisibleValue()
        {
            string visval = "";

            // The switch uses this class's own type field, not the _dataType passed to SetData, so
            // the Bin branch's cast to byte[] succeeds only when data really holds a byte array.
            switch (type)
            {
                case DiagUserDataType.Bin:
                    visval += "0x ";
                    // Prints the first size_in_bytes bytes as two-digit uppercase hex with no
                    // separators: bytes {0x0A, 0xFF} with size 2 give "0x 0AFF". A size larger
                    // than the array makes the indexer throw, which GetVisibleValue catches.
                    for (int ii = 0; ii < size_in_bytes; ii++)
                    {
                        visval += ((byte[])data)[ii].ToString("X2");
                    }
                    break;

                case DiagUserDataType.String:

                    if (size_in_bytes <= 0)
                    {
                        return "";
                    }

                    visval = data.ToString();
                    break;

                default:
                    // Other types fall back to the boxed value's ToString, which uses the current
                    // culture for numbers and ignores the signal's format string.
                    visval += data.ToString();
                    break;
            }

            return visval;
        } // _GetVisibleValue

    }; // UserMeasPoint

    /// <summary>
    /// Adds only a sensor index byte; value decoding, comparison and display are inherited
    /// unchanged.
    /// </summary>
    public class SensorPoint : AbstractMeasPoint
    {
        public byte sensorIndex;
    }; // SensorPoint

} // namespace
