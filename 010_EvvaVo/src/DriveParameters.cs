/*
 * Models the parameters of a drive. SercosParameterID turns a text identifier into a type, set,
 * number, structure instance and element, and 16/32-bit ids: S2 and S3 forms go to
 * BaseSercosDataConvertor, and CoE and plain hex forms go to BaseInvariantDataParser.
 * DriveParameter is abstract and keeps one parameter's copied header, its Sercos attribute word,
 * raw value bytes, string values and startup phase and number, and shows them as display
 * properties with "---" placeholders. The attribute word is set first; SetPropertiesFromAttribute
 * then derives command, list, size and write-access phases from it. Accepted changes to Enabled,
 * StartupNumber or StartupPhase call the owning DriveParameters, which rebuilds its list of
 * enabled parameters ordered by phase and then number, unless a session is in progress.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace EvvaVo
{
    /// <summary>
    /// Идентификатор Sercos параметра.
    /// 
    /// S<цифра параметра SERCOS> - SERCOS параметр с записью в плати расширения или приводе (SERCOS draft 4).
    /// S-<цифра параметра SERCOS>- - Command.
    /// S-0-<цифра параметра SERCOS>.<цифра структуры>.<027B> - admin обращение к структуре параметра привода.
    /// S:<цифра набора параметра SERCOS>-<цифра параметра SERCOS> - SoE.
    /// 
    /// P(0x123):3 - CoE параметр.
    /// </summary>
    /// 
    public class SercosParameterID
    {
        protected SERCOS_PARAM_TYPE _type = SERCOS_PARAM_TYPE.S;
        protected Byte _paramSet = 0;        // Номер сета параметра (для SoE)
        protected UInt16 _paramNum = 0;      // Номер параметра
        protected Byte _structInstance = 0;  // Номер структуры
        protected Byte _structElement = 0;   // Номер элемента структуры
        protected String _string_id = "";    // Строка, представляющая параметр

        /// <summary>
        /// Filled only by the S2 and S3 parsers. The CoE and outer parsers reset both to zero after
        /// a successful parse.
        /// </summary>
        protected UInt16 _param_id_16 = 0;
        protected UInt32 _param_id_32 = 0;

        /// <summary>
        /// Yields an S-type id with an empty string and every number zero.
        /// </summary>
        public SercosParameterID()
        {
            _type = SERCOS_PARAM_TYPE.S;
            _paramSet = 0;
            _paramNum = 0;
            _structInstance = 0;
            _structElement = 0;
            _string_id = "";
            _param_id_16 = 0;
            _param_id_32 = 0;
        }

        /// <summary>
        /// Copies every field. Since strings are immutable, the copy is independent of the source,
        /// and SetHeader relies on this to keep its own header.
        /// </summary>
        public SercosParameterID(SercosParameterID id)
        {
            _type = id._type;
            _paramSet = id._paramSet;
            _paramNum = id._paramNum;
            _structInstance = id._structInstance;
            _structElement = id._structElement;
            _string_id = id._string_id;
            _param_id_16 = id._param_id_16;
            _param_id_32 = id._param_id_32;
        }

        public SERCOS_PARAM_TYPE Type
        {
            get { return _type; }
        }

        public Byte ParamSet
        {
            get { return _paramSet; }
        }

        public UInt16 ParamNum
        {
            get { return _paramNum; }
        }

        public Byte StructInstance
        {
            get { return _structInstance; }
        }

        public Byte StructElement
        {
            get { return _structElement; }
        }

        public String StringId
        {
            get { return _string_id; }
        }

        public UInt16 ParamId16
        {
            get { return _param_id_16; }
        }

        public UInt32 ParamId32
        {
            get { return _param_id_32; }
        }

        /// <summary>
        /// Разбирает строковый идентификатор параметра драйва (Sercos S2).
        /// S<номер параметра>         S12
        /// S-<номер параметра>-       S-0-0012-
        /// S-<номер параметра>-<номер структуры>.<номер элемента структуры> S-0-0012-9.2
        /// S-<номер параметра>-<номер структуры>.<номер элемента структуры>.<Admin_027B> S-0-0012-9.2.027B'
        /// </summary>
        /// <param name="s">Строковый идентификатор параметра.</param>
        /// <param name="param_id_16">Номер параметра S2.</param>
        /// <param name="param_id_32">Номер параметра S2 + дополнительные параметры.</param>
        /// <returns>true - идентификатор распознан, false - иначе.</returns>
        /// 
        public bool TryParseStringParamID_S2(string s_id)
        {
            // The raw text is stored before parsing, so StringId holds the input even when parsing
            // fails. The structure fields are cleared because the S2 converter does not return
            // them.
            _string_id = s_id;
            _structInstance = 0;
            _structElement = 0;
            _param_id_16 = 0;
            _param_id_32 = 0;

            // Type, set, number and both ids are written straight into the fields through out
            // arguments, and the converter's result is returned unchanged.
            return BaseSercosDataConvertor.TryParseStringParamID_S2(s_id, out _type, out _paramSet,
                                                                    out _paramNum, out _param_id_16, out _param_id_32);
        }

        /// <summary>
        /// Разбирает строковый идентификатор параметра драйва (Sercos S3).
        /// S-<номер параметра>        S-0-001B
        /// S-<номер параметра>.<номер структуры>.<номер элемента структуры> S-0-0012-9.2
        /// </summary>
        /// <param name="s">Строковый идентификатор параметра.</param>
        /// <param name="param_id">Номер параметра.</param>
        /// <param name="struct_num">Номер структуры. 0 - нет.</param>
        /// <param name="struct_element">Номер элемента структуры. 0 - нет.</param>
        /// <returns>true - идентификатор распознан, false - иначе.</returns>
        /// 
        public bool TryParseStringParamID_S3(string s_id)
        {
            // No fields are cleared first. The converter's out arguments assign all of them,
            // including the structure instance and element.
            _string_id = s_id;

            return BaseSercosDataConvertor.TryParseStringParamID_S3(s_id, out _type, out _paramSet,
                                                                        out _paramNum, out _structInstance, out _structElement,
                                                                        out _param_id_16, out _param_id_32);
        }

        /// <summary>
        /// Разбирает строковый идентификатор параметра драйва (CoE).
        /// </summary>
        /// <param name="s">Строковый идентификатор параметра.</param>
        /// <returns>true - идентификатор распознан, false - иначе.</returns>
        /// 
        public bool TryParseStringParamID_CoE(string s_id)
        {
            _string_id = s_id;
            _structInstance = 0;
            _structElement = 0;

            string[] s;
            try
            {
                // Splits at the first colon into at most two parts and drops empty ones. "1A2B:3"
                // gives "1A2B" and "3". "1A2B" or ":3" give one part and fail. "a:b:c" gives "a"
                // and "b:c".
                s = s_id.Split(new string[] { ":" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (s.Length != 2)
                    return false;

                // The hex part becomes _paramNum, and the part after the colon is stored in
                // _paramSet as an 8-bit number.
                if (!BaseInvariantDataParser.TryParseHex16(s[0], out _paramNum))
                    return false;

                if (!BaseInvariantDataParser.TryParseUInt8(s[1], out _paramSet))
                    return false;
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                // Exceptions, such as a null s_id reaching Split, are logged and reported as a
                // failed parse.
                return false;
            }

            // The ids are cleared only on success. On failure they keep whatever they held before.
            _param_id_16 = 0;
            _param_id_32 = 0;

            return true;
        }

        /// <summary>
        /// Разбирает строковый идентификатор параметра драйва (внешний формат).
        /// </summary>
        /// <param name="s">Строковый идентификатор параметра.</param>
        /// <returns>true - идентификатор распознан, false - иначе.</returns>
        /// 
        public bool TryParseStringParamID_Outer(string s_id)
        {
            // The whole string must be one 16-bit hex number. Set and structure fields are zeroed,
            // and the text is stored before parsing.
            _string_id = s_id;
            _structInstance = 0;
            _structElement = 0;
            _paramSet = 0;
            try
            {
                if (!BaseInvariantDataParser.TryParseHex16(s_id, out _paramNum))
                    return false;
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                return false;
            }

            _param_id_16 = 0;
            _param_id_32 = 0;

            return true;
        }
    }

    /// <summary>
    /// Класс Каждый объект которого, однозначно определяет один конкретный параметр привода.
    /// Ставший минимальной единицей параметра настройки привода.
    /// Сеть может состоять из нескольких контроллеров. Каждый из которых может управлять одним или несколькими драйвами привода.
    /// В результате из всех параметров привода конкретному драйву может принадлежать всего несколько.
    /// Класс DriveParameter описывает минимальный и неделимый параметр настройки привода для конкретного драйва.
    /// Примеры DriveParameter:
    /// параметр Sercos ep - (указание контроллеру длительности цикла и применяемых фаз передачи)
    /// параметр drv_state - указание контроллеру применяемых функций драйва.
    /// параметр drv_info - запрос входных данных драйва.
    /// Класс DriveParameterHandler также может управлять параметрами настройки привода.
    /// Если параметры настройки передачей данных между контроллером и драйвом.
    /// 
    /// Условно все параметры можно разделить на:
    /// 1.Однократные - запись в кольцо один элемент - передача данных по сети - получение ответа - переход к записи и передачи следующего элемента.
    /// Два элемента записывать сразу нельзя.
    /// К однократным параметрам принадлежат - команды (например, выдать скорость).
    /// 2. Потоковые - запись через один элемент - передача данных по сети - получение ответов - потоковое получение ответов.
    /// К потоковым параметрам принадлежат - массивы команд (например, ДПЗ - движение с постоянной скоростью,
    /// ПКУ - перемещение к упору во всех рабочих областях), списки обновляемых параметров. 
    /// </summary>
    /// 
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public abstract class DriveParameter
    {
        protected String _param_name = "";
        protected String _param_unit = "";
        protected DriveParamDataType _data_type = DriveParamDataType.None;
        /// <summary>
        /// Null until SetHeader or SetHeader_CoE runs. ID and GetDescription check for null before
        /// reading it.
        /// </summary>
        protected SercosParameterID _dp_sercos_header;

        /// <summary>
        /// Owning collection, which may be null. The startup setters notify it so that it rebuilds
        /// its active list.
        /// </summary>
        protected DriveParameters _parameters;

        // параметр может состоять из одного или нескольких элементов.
        protected bool _is_list = false;
        /// <summary>
        /// Derived from the attribute word in SetPropertiesFromAttribute. GetDescription prints
        /// "Команда" instead of the name when it is set.
        /// </summary>
        protected bool _is_command = false;

        // указывает в какой интерфейс передавать параметр.
        // SERCOS, CoE.
        protected IfaceDevTypes _iface;

        // флаг = false, пропуск параметра.
        protected bool _enable = false;

        // размер элемента в байтах
        protected byte _item_size = 0;

        // доступен ли параметр для записи драйву / или накапливается на уровне интерфейса.
        protected CommunicationPhases _write_access = CommunicationPhases.None;

        // CCD - Configuration Channel Drive (0x027B)
        // если CCD = более 0, то эту команду получат только драйва с таким номером CCD. 
        protected byte _ccd_num = 0;

        // вектор количественных значений параметра.
        // если команда - пустой список.
        // если параметр - 1 и более значений.
        protected byte[] _values = null;

        // Attribute
        protected SERCOS_ATTRIBUTE _attribute = new SERCOS_ATTRIBUTE();

        // Символьные значения
        protected List<String> _string_properties = new List<string>();
        protected List<String> _string_values = new List<string>();

        // Мин./макс. значения. (в строковом виде из привода)
        protected String _str_minimum = "";
        protected String _str_maximum = "";

        // Максимальная длина параметра (длина в байтах)
        protected UInt16 _max_data_len = 0;

        // Параметры startup.
        protected StartupProp _startup_prop = new StartupProp();


        /////////////////////////////////////

        public DriveParameter(DriveParameters parameters)
        {
            // A null owner is allowed; every notification below checks for it first.
            _parameters = parameters;
        }

        [Browsable(false)]
        public virtual IfaceDevTypes Interface
        {
            get { return _iface; }
        }

        [DisplayName("Идентификатор")]
        [Description("Идентификатор параметра.")]
        [PropertyOrder(1)]
        public virtual String ID
        {
            get
            {
                // "---" stands in both when there is no header and when its text is empty.
                if (_dp_sercos_header == null || String.IsNullOrEmpty(_dp_sercos_header.StringId))
                    return "---";

                return _dp_sercos_header.StringId;
            }
        }

        [DisplayName("Имя")]
        [Description("Имя параметра.")]
        [PropertyOrder(2)]
        public virtual String Name
        {
            get
            {
                if (String.IsNullOrEmpty(_param_name))
                    return "---";

                return _param_name;
            }
        }

        [Browsable(false)]
        public virtual bool CanBeEnabled
        {
            get
            {
                // True when the write access contains any of Init, Boot, PreOp, SafeOp or Cycle.
                // For example, PreOp|Cycle returns true at the PreOp check.
                if (_write_access == CommunicationPhases.None)
                    return false;

                if ((_write_access & CommunicationPhases.Init) == CommunicationPhases.Init)
                    return true;

                if ((_write_access & CommunicationPhases.Boot) == CommunicationPhases.Boot)
                    return true;

                if ((_write_access & CommunicationPhases.PreOp) == CommunicationPhases.PreOp)
                    return true;

                if ((_write_access & CommunicationPhases.SafeOp) == CommunicationPhases.SafeOp)
                    return true;

                if ((_write_access & CommunicationPhases.Cycle) == CommunicationPhases.Cycle)
                    return true;

                return false;
            }
        }

        [DisplayName("Разрешён")]
        [Description("Если false, то параметр не используется.")]
        [PropertyOrder(3)]
        public virtual bool Enabled
        {
            get { return _enable; }
            set
            {
                // Without any writable phase the assignment is ignored, whether the value is true
                // or false.
                if (!CanBeEnabled)
                    return;

                // если параметр не включен, и не указана фаза включения
                // то назначаем её
                switch (_startup_prop.startup_phase)
                {
                    case CommunicationPhases.Init:
                    case CommunicationPhases.Boot:
                    case CommunicationPhases.PreOp:
                    case CommunicationPhases.SafeOp: 
                        break;
                    default:
                        {
                            // binary AND (&). Тоесть будем проверять что CommunicationPhases.Init содержится в _write_access 
                            if ((_write_access & CommunicationPhases.Init) == CommunicationPhases.Init)
                                _startup_prop.startup_phase = CommunicationPhases.Init;
                            else if ((_write_access & CommunicationPhases.Boot) == CommunicationPhases.Boot)
                                _startup_prop.startup_phase = CommunicationPhases.Boot;
                            else if ((_write_access & CommunicationPhases.PreOp) == CommunicationPhases.PreOp)
                                _startup_prop.startup_phase = CommunicationPhases.PreOp;
                            else if ((_write_access & CommunicationPhases.SafeOp) == CommunicationPhases.SafeOp)
                                _startup_prop.startup_phase = CommunicationPhases.SafeOp;
                        }
                        break;
                }

                // Stored after the phase adjustment so that the rebuild triggered next sees both
                // the flag and the phase.
                _enable = value;

                // сообщить что параметры были изменены. частный случай - обход параметров.
                if (_parameters != null)
                    _parameters.OnEndChangeParameters();
            }
        }

        [DisplayName("Порядок")]
        [Description("Порядковый номер применения параметра. Если 0 - то в первую очередь.")]
        [PropertyOrder(4)]
        public virtual UInt16 StartupNumber
        {
            get { return _startup_prop.startup_number; }
            set
            {
                // Like Enabled, the number is ignored when the parameter has no writable phase.
                if (!CanBeEnabled)
                    return;

                // Used as the second sort key after the phase in the active list, in ascending
                // order, so 0 goes first within a phase.
                _startup_prop.startup_number = value;

                // сообщить что параметры были изменены. частный случай - обход параметров.
                if (_parameters != null)
                    _parameters.OnEndChangeParameters();
            }
        }


        [DisplayName("Фаза")]
        [Description("Фаза применения параметра.")]
        [PropertyOrder(5)]
        public virtual CommunicationPhases StartupPhase
        {
            get { return _startup_prop.startup_phase; }
            set
            {
                // если фаза входит в разрешённые к записи
                if ((value & _write_access) == value)
                {
                    // binary AND (&). Тоесть будем проверять что CommunicationPhases.Init содержится в _write_access 
                    if ((value & CommunicationPhases.Init) == CommunicationPhases.Init)
                        _startup_prop.startup_phase = CommunicationPhases.Init;
                    else if ((value & CommunicationPhases.Boot) == CommunicationPhases.Boot)
                        _startup_prop.startup_phase = CommunicationPhases.Boot;
                    else if ((value & CommunicationPhases.PreOp) == CommunicationPhases.PreOp)
                        _startup_prop.startup_phase = CommunicationPhases.PreOp;
                    else if ((value & CommunicationPhases.SafeOp) == CommunicationPhases.SafeOp)
                        _startup_prop.startup_phase = CommunicationPhases.SafeOp;
                    else
                    {
                        // параметр не используется.
                        _enable = false;
                        // This branch and the rejection branch below return before the owner is
                        // notified.
                        _startup_prop.startup_phase = CommunicationPhases.None;

                        return;
                    }
                }
                else
                {
                    // параметр не используется.
                    _enable = false;
                    _startup_prop.startup_phase = CommunicationPhases.None;

                    return;
                }

                // сообщить что параметры были изменены. частный случай - обход параметров.
                if(_parameters != null)
                    _parameters.OnEndChangeParameters();
            }
        }

        [DisplayName("Тип")]
        [Description("Тип данных.")]
        [PropertyOrder(6)]
        public virtual DriveParamDataType DataType
        {
            get { return _data_type; }
        }

        [DisplayName("Размер")]
        [Description("Размер элемента в байтах.")]
        [PropertyOrder(7)]
        public virtual byte ItemSize
        {
            get { return _item_size; }
        }

        [DisplayName("Ед. изм.")]
        [Description("Единица измерения параметра.")]
        [PropertyOrder(8)]
        public virtual String Unit
        {
            get
            {
                if (!HasUnit)
                    return "---";

                return _param_unit;
            }
        }

        [Browsable(false)]
        public virtual bool HasUnit
        {
            get
            {
                if (String.IsNullOrEmpty(_param_unit))
                    return false;

                return true;
            }
        }

        [DisplayName("Атрибуты")]
        [Description("Атрибуты параметра.")]
        [PropertyOrder(9)]
        public virtual string StringAttributes
        {
            get
            {
                // A zero attribute word shows "---". Otherwise the text looks like "Par 2 3 Fmt
                // isz=4 Var mbConv dpp=2 ccd=1". Each digit names a CP2, CP3 or CP4 phase that is
                // not read-only. Commands stop after these digits, for example "Cmd 2 3".
                if (_attribute.Attribute == 0)
                    return "---";

                string t = "";
                bool cmd = _attribute.IsCommand;
                if (cmd)
                    t = "Cmd";
                else
                    t = "Par";

                if (!_attribute.IsReadOnlyCP2)
                    t += " 2";

                if (!_attribute.IsReadOnlyCP3)
                    t += " 3";

                if (!_attribute.IsReadOnlyCP4)
                    t += " 4";

                if (cmd)
                    return t;

                // formating
                t += " ";
                t += _attribute.DisplayFormat.ToString();
                t += " isz=";
                t += _attribute.ItemSize.ToString();

                if (_attribute.IsVariableLength)
                    t += " Var";

                if (_attribute.ConversionFactor)
                    t += " mbConv";

                t += " dpp=";
                t += _attribute.DecPointPos.ToString();

                // The CCD number is shown only when it is above zero, matching the rule that 0
                // applies the parameter to all drives.
                if (_ccd_num > 0)
                {
                    t += " ccd=";
                    t += _ccd_num.ToString();
                }

                return t;
            }
        }

        [DisplayName("CCD")]
        [Description("Номер CCD привода (если > 0, то параметр применяется к соотв. CCD приводу.).")]
        [PropertyOrder(10)]
        public virtual byte CCDnum
        {
            get { return _ccd_num; }
        }

        /// <summary>
        /// Получить значение в строковом формате.
        /// </summary>
        [DisplayName("Значение")]
        [Description("Значение параметра.")]
        [PropertyOrder(11)]
        public virtual String VisibleStringValue
        {
            get
            {
                return GetVisibleStringValue();
            }
        }
        /// <summary>
        /// Получить значение в строковом формате.
        /// </summary>
        [Browsable(false)]
        public virtual String StringValue
        {
            get
            {
                return GetStringValue();
            }
        }
        public virtual String GetStringValue()
        {
            string s;
            try
            {
                // null можно передавать.
                if (!DriveParamDataConvertor.GetStringValuesFromBytes(_values, 0, _attribute, out s))
                    s = "---";
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                s = "---";
            }

            return s;
        }
        // для вывода на визуализацию
        public virtual String GetVisibleStringValue()
        {
            string s = GetStringValue();
            // Longer text is cut to its first 128 characters and " ..." is added, so at most 132
            // characters reach the display.
            if (s.Length > 128)
            {
                s = s.Remove(128);
                s += " ...";
            }
            
            return s;
        }
        [DisplayName("Минимум")]
        [Description("Минимальное значение параметра.")]
        [PropertyOrder(12)]
        public virtual String Minimum
        {
            get
            {
                if (!HasMinimum)
                    return "---";

                return _str_minimum;
            }
        }

        [Browsable(false)]
        public virtual bool HasMinimum
        {
            get
            {
                if (String.IsNullOrEmpty(_str_minimum))
                    return false;

                return true;
            }
        }

        [DisplayName("Максимум")]
        [Description("Максимальное значение параметра.")]
        [PropertyOrder(13)]
        public virtual String Maximum
        {
            get
            {
                if (!HasMaximum)
                    return "---";

                return _str_maximum;
            }
        }

        [Browsable(false)]
        public virtual bool HasMaximum
        {
            get
            {
                if (String.IsNullOrEmpty(_str_maximum))
                    return false;

                return true;
            }
        }

        [DisplayName("Длина данных")]
        [Description("Текущая длина данных параметра.")]
        [PropertyOrder(14)]
        public virtual UInt16 DataLength
        {
            // Counts bytes of the raw value, not elements, and gives 0 when there are no values.
            get { return GetDataLength(); }
        }

        [DisplayName("Макс. длина данных")]
        [Description("Максимальная длина данных параметра.")]
        [PropertyOrder(15)]
        public virtual UInt16 MaxDataLength
        {
            get { return _max_data_len; }
        }

        [DisplayName("Startup")]
        [Description("Характеристики применения параметра.")]
        [PropertyOrder(16)]
        public virtual String StartupString
        {
            get
            {
                String s ="";

                // Only an exact single phase, including Cycle, is printed. Any other value, such
                // as None, gives "---".
                switch (_startup_prop.startup_phase)
                {
                    case CommunicationPhases.Init:
                    case CommunicationPhases.Boot:
                    case CommunicationPhases.PreOp:
                    case CommunicationPhases.SafeOp:
                    case CommunicationPhases.Cycle:
                        s = _startup_prop.startup_phase.ToString();
                        break;
                    default:
                        return "---";
                }

                // добавить номер
                if (_startup_prop.startup_number != 0)
                {
                    // Example: PreOp with number 5 shows "PreOp, 5". A number of 0 is left out.
                    s += ", ";
                    s += _startup_prop.startup_number.ToString();
                }

                return s;
            }
        }

        [DisplayName("Write Access")]
        [Description("Фазы, в которых допустима запись параметра.")]
        [PropertyOrder(17)]
        public virtual String WriteAccessString
        {
            get
            {
                String s = "";

                // Each writable phase adds its name and a fixed number followed by a space.
                // PreOp|SafeOp gives "PreOp(2) SafeOp(3) ", and no phase gives "---".
                if ((_write_access & CommunicationPhases.Init) == CommunicationPhases.Init)
                    s += "Init(0) ";

                if ((_write_access & CommunicationPhases.Boot) == CommunicationPhases.Boot)
                    s += "Boot(1) ";

                if ((_write_access & CommunicationPhases.PreOp) == CommunicationPhases.PreOp)
                    s += "PreOp(2) ";

                if ((_write_access & CommunicationPhases.SafeOp) == CommunicationPhases.SafeOp)
                    s += "SafeOp(3) ";

                if ((_write_access & CommunicationPhases.Cycle) == CommunicationPhases.Cycle)
                    s += "Cycle(4) ";

                if (String.IsNullOrEmpty(s))
                    return "---";

                return s;
            }
        }

        public virtual String OnDisplayStrProp(ObjectTitleCollection<String> coll, int ind)
        {
            // Labels each entry by its 1-based position in the collection.
            return (ind + 1).ToString();
        }

        [DisplayName("Стр. свойства")]
        [Description("Строки свойств параметров.")]
        [PropertyOrder(18)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<String>))]
        public virtual NumberedObjectTitleCollection<String> StrDriveParamProp
        {
            get
            {
                // Returns null instead of an empty collection when there are no property strings.
                if (_string_properties == null || _string_properties.Count <= 0)
                    return null;

                // A new collection is built on each read, so adding or removing items in it leaves
                // _string_properties unchanged.
                NumberedObjectTitleCollection<String> newColl = new NumberedObjectTitleCollection<String>();

                // перехватчик данных
                newColl.DisplayNameCallback = OnDisplayStrProp;

                for (int i = 0; i < _string_properties.Count; i++)
                {
                    newColl.Add(_string_properties[i]);
                }

                return newColl;
            }
        }

        public virtual String OnDisplayStrVal(ObjectTitleCollection<String> coll, int ind)
        {
            return (ind + 1).ToString();
        }

        [DisplayName("Стр. значения")]
        [Description("Строки значений параметров.")]
        [PropertyOrder(19)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<String>))]
        public virtual NumberedObjectTitleCollection<String> StrDriveParamValues
        {
            get
            {
                if (_string_values == null || _string_values.Count <= 0)
                    return null;

                NumberedObjectTitleCollection<String> newColl = new NumberedObjectTitleCollection<String>();

                // перехватчик данных
                newColl.DisplayNameCallback = OnDisplayStrVal;

                // есть данные отображения всегда в коллекции (они конечные)
                newColl.ConstDisplayValue = GetStringValues();

                for (int i = 0; i < _string_values.Count; i++)
                {
                    newColl.Add(_string_values[i]);
                }

                return newColl;
            }
        }
        public virtual String GetStringValues()
        {
            // Same conversion as GetStringValue, but a failure gives "..." and an exception gives
            // a message text instead of "---".
            string s;
            try
            {
                // null можно передавать.
                if (!DriveParamDataConvertor.GetStringValuesFromBytes(_values, 0, _attribute, out s))
                    s = "...";
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                s = "GetStringValues() exception !";
            }

            return s;
        }
        /// <summary>
        /// Строковое описание.
        /// </summary>
        /// <returns></returns>
        /// 
        public virtual String GetDescription()
        {
            // Example: an S3 parameter "S-0-0012" named Vel that is a disabled list gives "S3,
            // S-0-0012, Vel, Список, откл.". CoE never adds its id, and with interface None the
            // text starts with ", ".
            String s = "";
            switch (_iface)
            {
                case IfaceDevTypes.S2:
                    s += "S2";
                    if (_dp_sercos_header != null && !String.IsNullOrEmpty(_dp_sercos_header.StringId))
                    {
                        s += ", ";
                        s += _dp_sercos_header.StringId;
                    }
                    break;

                case IfaceDevTypes.S3:
                    s += "S3";
                    if (_dp_sercos_header != null && !String.IsNullOrEmpty(_dp_sercos_header.StringId))
                    {
                        s += ", ";
                        s += _dp_sercos_header.StringId;
                    }
                    break;

                case IfaceDevTypes.SoE:
                    s += "SoE";
                    if (_dp_sercos_header != null && !String.IsNullOrEmpty(_dp_sercos_header.StringId))
                    {
                        s += ", ";
                        s += _dp_sercos_header.StringId;
                    }
                    break;

                case IfaceDevTypes.CoE:
                    s += "CoE";
                    break;

                case IfaceDevTypes.None:
                    break;

                default:
                    // Interfaces without their own case are shown by their enum name.
                    s += _iface.ToString();
                    break;
            }

            // имя параметра.
            if (_is_command)
            {
                s += ", Команда";
            }
            else
            {
                s += ", ";
                s += Name;
            }

            // допплагины
            if (_is_list)
            {
                s += ", Список";
            }

            if (!_enable)
            {
                s += ", откл.";
            }

            return s;
        }

        public override String ToString()
        {
            return GetDescription();
        }

        [Browsable(false)]
        public virtual bool IsList
        {
            get { return _is_list; }
        }

        [Browsable(false)]
        public virtual bool IsCommand
        {
            get { return _is_command; }
        }

        [Browsable(false)]
        public virtual CommunicationPhases WriteAccess
        {
            get { return _write_access; }
        }

        [Browsable(false)]
        public virtual SERCOS_ATTRIBUTE AttributeProp
        {
            get { return _attribute; }
        }

        [Browsable(false)]
        public virtual byte[] RawData
        {
            // Returns the internal array itself, so changes made by the caller change the stored
            // value.
            get { return _values; }
        }

        public virtual ErrorCodes SetHeader(SercosParameterID id, IfaceDevTypes iface)
        {
            try
            {
                _iface = iface;
                // A copy is stored so that later parses into the caller's id object do not alter
                // this header. A null id makes the copy throw, which is logged and turned into
                // GenericError after _iface has already been assigned.
                _dp_sercos_header = new SercosParameterID(id);
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes SetHeader_CoE(string str_id)
        {
            try
            {
                // The interface and a fresh header are set before parsing, so after a failed parse
                // they stay in place, holding whatever the parser left in them.
                _iface = IfaceDevTypes.CoE;
                _dp_sercos_header = new SercosParameterID();
                if (!_dp_sercos_header.TryParseStringParamID_CoE(str_id))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes SetPropertiesFromAttribute()
        {
            // Reads only _attribute, so it must run after the attribute word has been set, for
            // example by SetHexStringAttribute.
            _is_command = _attribute.IsCommand;
            _is_list = _attribute.IsVariableLength;
            _item_size = _attribute.ItemSize;
            _max_data_len = _attribute.MaxDataLength;

            // в какие фазы можно записывать параметр.
            _write_access = CommunicationPhases.None;
            // Writable CP2, CP3 and CP4 map to PreOp, SafeOp and Cycle; Init and Boot are never
            // set here. Example: an attribute read-only only in CP4 gives PreOp|SafeOp, and
            // enabling the parameter then picks PreOp.
            if (!_attribute.IsReadOnlyCP2) _write_access |= CommunicationPhases.PreOp;
            if (!_attribute.IsReadOnlyCP3) _write_access |= CommunicationPhases.SafeOp;
            if (!_attribute.IsReadOnlyCP4) _write_access |= CommunicationPhases.Cycle;

            _data_type = _attribute.DisplayFormat;

            return ErrorCodes.NoError;
        }

        [Browsable(false)]
        public virtual SercosParameterID Header
        {
            get { return _dp_sercos_header; }
        }

        [Browsable(false)]
        public virtual StartupProp Startup
        {
            get { return _startup_prop; }
        }

        public virtual ErrorCodes SetHexStringAttribute(String val)
        {
            if(String.IsNullOrEmpty(val))
                return ErrorCodes.GenericError;

            val = val.Trim();
            
            // Accepts exactly 8 hex digits, or 10 characters of which the first two are dropped,
            // so "0x0000ABCD" is parsed as "0000ABCD".
            if (!(val.Length == 8 || val.Length == 10))
            {
                return ErrorCodes.GenericError;
            }

            String s;
            UInt32 attribute = 0;

            try
            {
                if (val.Length == 8)
                    s = val;
                else
                {
                    if (val.Length == 10)
                        s = val.Substring(2, 8);
                    else
                        return ErrorCodes.GenericError;
                }


                if (!UInt32.TryParse(s, System.Globalization.NumberStyles.HexNumber, null, out attribute))
                {
                    return ErrorCodes.GenericError;
                }

                // Only the attribute word changes here. Command, list, size and write access keep
                // their values until SetPropertiesFromAttribute runs.
                _attribute.Attribute = attribute;
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes AddStringValue(String val)
        {
            try
            {
                _string_values.Add(val);

                // A parameter that is not a list takes one value, and adding a second one reports
                // GenericError.
                if (_string_values.Count > 1 && _is_list == false)
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        // Значение параметра по умолчанию.
        // Список значений - очистка и добавление введённого.
        public virtual ErrorCodes SetStringValue(String val)
        {
            try
            {
                // Lists are refused here. A single value is replaced, not added to.
                if (_is_list)
                    return ErrorCodes.GenericError;

                _string_values.Clear();
                _string_values.Add(val);
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes AddStringProp(String val)
        {
            try
            {
                _string_properties.Add(val);
            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Base versions do nothing and report success; derived classes may override them.
        /// </summary>
        public virtual ErrorCodes GenerateProperties()
        {
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes GenerateValues()
        {
            return ErrorCodes.NoError;
        }

        public UInt16 GetDataLength()
        {
            // количество данных
            if (_values == null || _values.Length == 0)
                return 0;

            return (ushort)_values.Length;
        }

        public virtual ErrorCodes AddValue(byte[] data)
        {
            // нет данных - нет элементов.
            if (data == null || data.Length == 0)
                return ErrorCodes.NoError;

            // если не было элементов - кладём в вектор.
            // если были - дописываем в конец.

            try
            {
                // The first block stores the caller's array itself, not a copy. Array.Resize
                // allocates a new array on the next append, so after that the caller's array is no
                // longer shared. Example: 4 stored bytes plus 2 new ones give 6 bytes, with the
                // new ones at indexes 4 and 5.
                if (_values == null)
                    // нет данных, начальные данные.
                    _values = data;
                else
                {
                    int p = _values.Length;
                    int d = data.Length;

                    Array.Resize(ref _values, p + d);
                    Array.Copy(data, 0, _values, p, d);
                }

            }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        // добавление данных начиная со смещения offset
        public virtual ErrorCodes AddValue(byte[] data, int offset)
        {
            if (data == null)
                return ErrorCodes.NoError;

            // Appends data from offset onward, always as a copy. Example: 10 bytes with offset 3
            // append 7 bytes. An offset at or past the end adds nothing and still reports success.
            int len = data.Length - offset;
            if (len <= 0)
                return ErrorCodes.NoError;

            try
            {
                if (_values == null)
                {
                    // нет данных, начальные данные.
                    _values = new byte[len];
                    Array.Copy(data, offset, _values, 0, len);
                }
                else
                {
                    int p = _values.Length;

                    Array.Resize(ref _values, p + len);
                    Array.Copy(data, offset, _values, p, len);
                }

             }
            catch (Exception ex)
            {
                // details in log
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        public abstract ErrorCodes CheckProperties();

        public abstract ErrorCodes CheckValues();
    }

    /// <summary>
    /// Набор параметров привода (модель файла параметров): строки версии, строки информации о
    /// приводе, время экспорта и список параметров. Активные параметры - включённые, в порядке
    /// фазы и номера применения; список перестраивается после каждого изменения параметров
    /// (во время сессии конвертации - один раз по её окончании).
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DriveParameters
    {
        protected const UInt16 _major_nc_file_version = 1;
        protected const UInt16 _minor_nc_file_version = 0;

        protected DriveParametersFormat _format = DriveParametersFormat.Unknown;
        /// <summary>
        /// Creation time in UTC. GetShortInfo shows it in local time.
        /// </summary>
        protected DateTime _dt = DateTime.Now.ToUniversalTime();
        protected List<String> _version = new List<string>();
        protected List<String> _drive_info = new List<string>();
        protected List<DriveParameter> _drive_parameters = new List<DriveParameter>();
        /// <summary>
        /// Replaced by a new list on each rebuild, so a list obtained earlier from
        /// ActiveDriveParametersProp does not see later changes.
        /// </summary>
        protected List<DriveParameter> _active_drive_parameters = new List<DriveParameter>();
        protected bool _session_in_progress = false;

        [DisplayName("Формат")]
        [Description("Формат, из которого получены параметры.")]
        [PropertyOrder(1)]
        public DriveParametersFormat Format
        {
            get { return _format; }
        }

        [DisplayName("Дата экспорта")]
        [Description("Дата и время экспорта параметров (UTC).")]
        [PropertyOrder(2)]
        public DateTime DateTimeOfExport
        {
            get { return _dt; }
        }

        [DisplayName("Версия")]
        [Description("Строки версии.")]
        [PropertyOrder(3)]
        public List<String> VersionProp
        {
            get { return _version; }
        }

        [DisplayName("Информация")]
        [Description("Строки информации о приводе.")]
        [PropertyOrder(4)]
        public List<String> InfoProp
        {
            get { return _drive_info; }
        }

        [DisplayName("Параметры")]
        [Description("Все параметры привода.")]
        [PropertyOrder(5)]
        public List<DriveParameter> DriveParametersProp
        {
            get { return _drive_parameters; }
        }

        [DisplayName("Активные параметры")]
        [Description("Включённые параметры в порядке применения.")]
        [PropertyOrder(6)]
        public List<DriveParameter> ActiveDriveParametersProp
        {
            get { return _active_drive_parameters; }
        }

        [Browsable(false)]
        public UInt16 MajorNcFileVersion
        {
            get { return _major_nc_file_version; }
        }

        [Browsable(false)]
        public UInt16 MinorNcFileVersion
        {
            get { return _minor_nc_file_version; }
        }

        [Browsable(false)]
        public int ParamCount
        {
            get { return _drive_parameters.Count; }
        }

        /// <summary>
        /// Пока идёт сессия, изменения параметров не перестраивают список активных;
        /// окончание сессии перестраивает его.
        /// </summary>
        [Browsable(false)]
        public bool SessionInProgress
        {
            get { return _session_in_progress; }
            set
            {
                // Setting false always rebuilds the active list, even when no session was running.
                // Setting true only suspends rebuilding.
                _session_in_progress = value;
                if (!value)
                    OnEndChangeParameters();
            }
        }

        public virtual ErrorCodes AddVersionLine(String line)
        {
            // Null lines are kept as empty strings so that line positions are preserved.
            _version.Add(line ?? "");
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes AddDriveInfoLine(String line)
        {
            _drive_info.Add(line ?? "");
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes AddDriveParameter(DriveParameter parameter)
        {
            if (parameter == null)
                return ErrorCodes.NullPointer;

            // Each add rebuilds the active list. When loading many parameters, set
            // SessionInProgress to true first and back to false afterwards, so that the list is
            // built only once.
            _drive_parameters.Add(parameter);
            OnEndChangeParameters();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Поиск параметра по строковому идентификатору (например "S-0-0012").
        /// </summary>
        public virtual DriveParameter FindParameter(String string_id)
        {
            // Returns the first parameter whose stored text equals string_id exactly and
            // case-sensitively. Different spellings of an id do not match, and null is returned
            // when nothing matches.
            foreach (DriveParameter p in _drive_parameters)
            {
                if (p != null && p.Header != null && p.Header.StringId == string_id)
                    return p;
            }
            return null;
        }

        public virtual int FindParameterIndex(DriveParameter parameter)
        {
            // List.IndexOf on all parameters, giving -1 when the parameter is absent.
            return _drive_parameters.IndexOf(parameter);
        }

        /// <summary>
        /// Перестраивает список активных параметров: включённые, по фазе, затем по номеру.
        /// </summary>
        public virtual void OnEndChangeParameters()
        {
            if (_session_in_progress)
                return;

            // Keeps the non-null enabled parameters, sorts them by phase with
            // CommunicationPhasesHelper.Compare, and then by ascending number. OrderBy and ThenBy
            // are stable, so ties keep their list order. Phases without Init to SafeOp, such as
            // None or Cycle, sort after those. Example: A(PreOp,2), B(Init,5), C(PreOp,1) gives B,
            // C, A.
            _active_drive_parameters = _drive_parameters
                .Where(p => p != null && p.Enabled)
                .OrderBy(p => p.StartupPhase, Comparer<CommunicationPhases>.Create(CommunicationPhasesHelper.Compare))
                .ThenBy(p => p.StartupNumber)
                .ToList();
        }

        public virtual String GetShortInfo()
        {
            // Empty when there are no drive info lines. Otherwise it returns the format and the
            // export time as a full date with short time in the current culture.
            if (_drive_info == null || _drive_info.Count <= 0)
            {
                return "";
            }
            return (_format.ToString() + ", " + _dt.ToLocalTime().ToString("f"));
        }

        public override String ToString()
        {
            return GetShortInfo();
        }
    }
}
