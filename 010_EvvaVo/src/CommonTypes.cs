using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;

#pragma warning disable IDE1006

namespace EvvaVo {
    
    #region Обмен с драйвером и самой NC-системой

    // Структура для обмена с драйвером NcCore - "Получение файла фокусировки
    //	по текущей позиции для поиска начала программы"
    // Решено создать единый формат структуры, используемой как в драйвере, так и в
    //	приложении. Атрибут Pack = 1 - выравнивание структуры по границе 1 (структура будет
    //	располагаться в памяти без дополнительных байтов сдвига для кратности границам 2, 4, 8, 16).
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class ChannelSearchData_t {

	/// <summary>
	/// Shared length for the filename buffer and the reserved tail. Both are marshalled inline, so
	/// changing it shifts every later byte the driver sees.
	/// </summary>
	protected const int res_size = 512;  // Зарезервированный блок

        /// <summary>
        /// With Pack = 1 the field order and sizes here must match the driver's struct byte for
        /// byte. There is no padding between fields.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_size_of_struct;    // Размер этой структуры. Устанавливается (s) при вызове функции.
	[MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_strategy;          // Тактика поиска в NC-файлах (SearchStrategy)
        public DRV_DATA_FPOS_T fpos;            // Позиция (r) поиска в основном NC-файле и текущих подпрограммах
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = res_size)]
        public byte[] filename;                 // Имя файла (r). Если 0-ой символ, то это признак окончания поиска
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = res_size)]
        public byte[] uint8_res_data;           // Буфер данных, зарезервированных для будущего расширения структуры 

        /// <summary>
        /// Sets the defaults the driver expects before a search request is sent.
        /// </summary>
        public ChannelSearchData_t() {
	    uint8_res_data = new byte[res_size];
	    for (int i=0; i < res_size; i ++) 
		uint8_res_data[i] = 0;
            // Stored in the structure itself. Any field added to or removed from the class changes
            // the value the driver receives here.
            uint32_size_of_struct = MarshalHelper.SizeOf(this);
	    uint32_strategy = 0;
            fpos.file_index = 0;
            fpos.filepos = 0;
	    // The stack level starts at -1, unlike the other position fields, which start at 0.
	    fpos.stack_level = -1;
        }

	// helpers

        public SearchStrategy Strategy {
            get {
                try {
                    // The cast does no range check. A value with no named SearchStrategy member is
                    // returned as that raw number.
                    return (SearchStrategy)(uint32_strategy);
                } catch (Exception ex) {
                    Logger.LogException(ex);
                    return SearchStrategy.Unknown;
                }
            }
        }

        public string Filename {
            get {
                try {
                    // The constructor leaves filename null until data comes back from the driver.
                    // Any conversion failure is logged and shows as an empty name.
                    return TextUtilites.GetUnicodeString(filename);
                } catch (Exception ex) {
                    Logger.LogException(ex);
                    return "";
                }
            }
        }

    }

    // Структура, описывающая состояние маховика
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class ChannelHandwheel_t {
        /// <summary>
        /// Ten one-byte fields are followed by a four-byte jog_mult. With Pack = 1, jog_mult sits
        /// at offset 10 with no alignment padding.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte index;              // Счетчик перемещений при последнем проворачивании
        [MarshalAs(UnmanagedType.U1)]
        protected byte _enabled;        // Включен ли маховик для управления движениями осей в ручном режиме
        [MarshalAs(UnmanagedType.U1)]
        protected byte _present;        // Есть маховик на пульте (1) или нет (0)
        [MarshalAs(UnmanagedType.U1)]
        protected byte _active;         // Установлен ли маховик на управление движениями оси. Если нет, то
                                        //	осью можно управлять, нажимая на кнопки и малого пульта управления
        [MarshalAs(UnmanagedType.U1)]
        protected byte _remote_active;  // Установлен ли маховик на управление движениями осями удаленной панели
        [MarshalAs(UnmanagedType.U1)]
        protected byte _joystick_active; // Установлен ли маховик на управление движениями осями джойстиком
        [MarshalAs(UnmanagedType.U1)]
        public byte chan_ax_num;        // Управляемая оси канала
        [MarshalAs(UnmanagedType.U1)]
        protected byte _jog_rapid;       // Включен ли режим JOG_RAPID (перемещения с rapid-подачей)
        [MarshalAs(UnmanagedType.U1)]
        protected byte _jog_cont;        // True in case jog-step is 0 , false otherise
        [MarshalAs(UnmanagedType.U1)]
        protected byte _jog_var;        // True in case jog step is variable
        [MarshalAs(UnmanagedType.U4)]
        public uint jog_mult;           // Режим, в котором работает маховик (1,10 или 100 импульсов). Зависит 
                                        //	только от положения переключателя на маховике

	    // helpers
    
        public bool enabled { get { return _enabled != 0; } }
        public bool present { get { return _present != 0; } }
        public bool active { get { return _active != 0; } }
        public bool remote_active { get { return _remote_active != 0; } }
        public bool joystick_active { get { return _joystick_active != 0; } }
        public bool jog_rapid { get { return _jog_rapid != 0; } }
        public bool jog_cont { get { return _jog_cont != 0; } } 
        public bool jog_var { get { return _jog_var != 0; } }
    }

    /// <summary>
    /// NC file info for file service (for info cassa) 
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class NcFileInfo {
        /// <summary>
        /// Fixed layout shared with the driver: a 512-byte name, nine 4-byte fields, 16 reserved
        /// bytes, the write owner, eight read owners, then 200 reserved bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        protected byte[] filename;
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 file_type;			// Layout file type
        [MarshalAs(UnmanagedType.I4)]
        protected Int32 useCounter;			// Counter of file activations
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 udtLastDataChange;		// Last write access time in UTC
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 udtLastReadAccess;		// Last read access time in UTC
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 udtLastStatusChange;		// Last status change in UTC
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 sizeInBytes;			    // file size in bytes, valid for closed files
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 handle;			        // File handle
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 childCount;			    // count of nsted glf files
        /// <summary>
        /// The reserved lengths are part of the binary layout. Resizing them moves w_cl_num,
        /// r_cl_num and everything after.
        /// </summary>
        protected const int res_len1 = 16;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = res_len1)]
        protected byte[] reserved1;
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 w_cl_num;			// Номер кассы, в которой открыт файл на запись (0 если файл закрыт)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        protected UInt32[] r_cl_num;		// Номера кассы, в которых открыт файл на чтение (0 если файл закрыт)
        protected const int res_len2 = 200;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = res_len2)]
        protected byte[] reserved2;

        /// <summary>
        /// Every array is allocated at its full SizeConst length, so a fresh instance can be
        /// marshalled and CopyFrom can copy fixed lengths into it.
        /// </summary>
        public NcFileInfo() {
            filename = new byte[512];
            file_type = 0;
            useCounter = 0;
            udtLastReadAccess = 0;
            udtLastDataChange = 0;
            udtLastStatusChange = 0;
            sizeInBytes = 0;
            handle = 0;
            childCount = 0;
            w_cl_num = 0;
            r_cl_num = new UInt32[8];
            reserved1 = new byte[res_len1];
            reserved2 = new byte[res_len2];
        }

        /// <summary>
        /// Copy from other instance
        /// </summary>
        /// <param name="src"></param>
        public void CopyFrom(NcFileInfo src) {
            Array.Copy(src.filename, filename, 512);
            file_type = src.file_type;			// Layout file type
            useCounter = src.useCounter;			// Counter of file activations
            udtLastReadAccess = src.udtLastReadAccess;		// Last read access time in UTC
            udtLastDataChange = src.udtLastDataChange;		// Last write access time in UTC
            udtLastStatusChange = src.udtLastStatusChange;		// Last status change in UTC
            sizeInBytes = src.sizeInBytes;			    // file size in bytes, valid for closed files
            handle = src.handle;			        // File handle
            childCount = src.childCount;			    // count of nsted glf files
            Array.Copy(src.reserved1, reserved1, res_len1);
            w_cl_num = src.w_cl_num;			// Номер кассы, в которой открыт файл на запись (0 если файл закрыт)
            Array.Copy(src.r_cl_num, r_cl_num, 8);
            Array.Copy(src.reserved2, reserved2, res_len2);
        }

        /// <summary>
        /// Helper - для возможных перестановок для совместимости ABI драйвера
        /// </summary>
        /// <returns></returns>
        protected virtual int IncrementUseCounter() {
            useCounter++;
            return useCounter;
        }

        protected virtual int DecrementUseCounter() {
            useCounter--;
            return useCounter;
        }

        public int UseCounter { 
            get { return useCounter; } 
            set { useCounter = value; } 
        }
        public UInt32 Handle { 
            get { return handle; } 
            set { handle = value; } 
        }

        public FileTypes Type {
            // No range check in either direction. Unknown file_type values come back as unnamed
            // FileTypes numbers.
            get { return (FileTypes)file_type; }
            set { file_type = (UInt32)value; }
        }

        public string FileName {
            get {
                try {
                    return TextUtilites.GetUnicodeString(filename);
                } catch (Exception ex) {
                    Logger.LogException(ex);
                    return "";
                }
            }
            set {
                try {
                    // Writes into the existing 512-byte buffer. A failure is logged and leaves the
                    // stored name as it was.
                    TextUtilites.SetUnicodeStringProperty(filename, value);
                } catch (Exception ex) {
                    Logger.LogException(ex);
                }
            }
        }
        public UInt32 Size { 
            get { return sizeInBytes; } 
            set { sizeInBytes = value; } 
        }

        /// <summary>
        /// The stored value is a 32-bit count of seconds in UTC, so it cannot hold times before the
        /// Unix epoch.
        /// </summary>
        public DateTime DtLastReadAccess {
            get {
                DateTime res;
                TimeUtilites.UnixTimeToDateTime(udtLastReadAccess, out res);
                return res;
            }
            set {
                TimeUtilites.DateTimeToUnixTime(value, out udtLastReadAccess);
            }
        }

        public DateTime DtLastDataChange {
            get {
                DateTime res;
                TimeUtilites.UnixTimeToDateTime(udtLastDataChange, out res);
                return res;
            }
            set {
                TimeUtilites.DateTimeToUnixTime(value, out udtLastDataChange);
            }
         }

        public DateTime DtLastStatusChange {
            get {
                DateTime res;
                TimeUtilites.UnixTimeToDateTime(udtLastStatusChange, out res);
                return res;
            }
            set {
                TimeUtilites.DateTimeToUnixTime(value, out udtLastStatusChange);
            }
        }

        public UInt32 ChildCount { 
            get { return childCount; } 
        }
        public UInt32 WriteLockClNum { 
            get { return w_cl_num; } 
        }
        /// <summary>
        /// Returns the internal array itself. Changes made by the caller alter this instance and
        /// what is marshalled next.
        /// </summary>
        public UInt32[] ReadLockClNum { 
            get { return r_cl_num; } 
        }

    }

    /// <summary>
    /// Channel NC-file position 
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class NcFilepos {
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 channelNum;
        [MarshalAs(UnmanagedType.I4)]
        protected Int32 level;
        [MarshalAs(UnmanagedType.I4)]
        protected Int32 filepos;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        protected byte[] filename;
        [MarshalAs(UnmanagedType.I4)]
        protected Int32 subprog_version;
        [MarshalAs(UnmanagedType.I4)]
        protected Int32 version;

        public UInt32 ChannelNum {
            get { return channelNum; }
        }
        public Int32 Level {
            get { return level; }
        }
        public Int32 Pos {
            get { return filepos; }
        }
        public Int32 SubprogVersion {
            get { return subprog_version; }
        }
        public Int32 Version {
            get { return version; }
        }

        /// <summary>
        /// Only the name buffer is allocated. All numeric fields start at 0.
        /// </summary>
        public NcFilepos() {
            filename = new byte[512];
        }

        public string FileName {
            get {
                try {
                    return TextUtilites.GetUnicodeString(filename);
                } catch (Exception ex) {
                    Logger.LogException(ex);
                    return "";
                }
            }
        }
    }

    /// <summary>
    /// Channel probe message [mirror of Drv3i.h: typedef struct tagChProbeMsg]
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class ChProbeMsg {
        /// <summary>
        /// The nested class fields are laid out inline in this structure, in this order, so the
        /// order must follow the driver's struct.
        /// </summary>
        protected NcFilepos filepos;
        protected IpdAxValue curPos;       // Current tool position (in space of internal coordinate system
        protected IpdAxValue probePos;     // Tool position (in space of internal coordinate system
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 unix_time;		    // Current time. Number seconds since 00:00 01.01.1970 UTC
        [MarshalAs(UnmanagedType.U1)]
        protected byte triggered;           // Probing status. If probing was successful (1) or not (0) 

        public ChProbeMsg() {
            filepos = new NcFilepos();
            curPos = new IpdAxValue();
            probePos = new IpdAxValue();
            unix_time = 0;
            triggered = 0;
        }

        public NcFilepos Filepos {
            get { return filepos; }
        }
        public IpdAxValue CurPos {
            get { return curPos; }
        }
        public IpdAxValue ProbePos {
            get { return probePos; }
        }
        public DateTime TimeUtc {
            get {
                DateTime res;
                TimeUtilites.UnixTimeToDateTime(unix_time, out res);
                return res;
            }
        }
        public DateTime Time {
            // Converted on every read. Local time follows the machine's current time zone
            // settings.
            get { return this.TimeUtc.ToLocalTime(); }
        }
        public Boolean Triggered {
            get { return this.triggered != 0; }
        }
    }

    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class AllDbgData_t {
        /// <summary>
        /// Field order fixes the byte order of the combined debug block: driver data, then SoftPLC
        /// data, then NC data.
        /// </summary>
        public DRV_DBG_DATA_T drvDbgData;
        public SoftPlcDbgData_t softPlcDbgData;
        public NcDbgData_t ncDbgData;

        public AllDbgData_t() {
            drvDbgData = new DRV_DBG_DATA_T();
            softPlcDbgData = new SoftPlcDbgData_t();
            ncDbgData = new NcDbgData_t();            
        }
    }

    #endregion

    #region Обмен c внешними программами-помощниками

    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class OuterCommInfo {
        /// <summary>
        /// Layout is three 8-byte counters, three 2-byte counts, two single bytes, then an 8-byte
        /// counter. With Pack = 1, cycle_count starts at offset 32.
        /// </summary>
        [MarshalAs(UnmanagedType.U8)]
        public UInt64 packets_count;  	// Количество успешно обработанных пакетов
        [MarshalAs(UnmanagedType.U8)]
        public UInt64 err_packets_count; // Количество пакетов с ошибками при обработке
        [MarshalAs(UnmanagedType.U8)]
        public UInt64 reqv_count; 		// Суммарное колисество переменных, закаченных и ожидающих 
 		                                // закачки из всех клиентских приложений в NC->PCO
        [MarshalAs(UnmanagedType.U2) ]
        public UInt16 reqv_in_packet;	// Количество переменных в последнем пакете от NC-системы
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 dev_count;	// Количество устройств, загружаемых по протоколу outer communication
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 cln_count;	// Количество клиентских приложений
        [MarshalAs(UnmanagedType.U1)]
        public OuterDevStates state; // Состояние
        [MarshalAs(UnmanagedType.U1)]
        public byte packets_list_size; // Размер списка переменных в пакете. Берется из ini-файла (по 
                                    //	умолчанию же 16 переменных - без вычеркивания)
        [MarshalAs(UnmanagedType.U8)]
        public UInt64 cycle_count;      // Счетчик циклов обработки EtherCAT команд. Увеличивается на 1 в задаче
                                        //	обработки на драйвере
    }
   
    /// <summary>
    /// Телеметрия
    /// </summary>
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class TestData_t {
        /// <summary>
        /// The enum is marshalled as 4 bytes to match the driver's field.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public TestKinds test_kind;		// Идентификатор вида теста. Смотреть описание типа TestKinds //	(9 - TEST_KIND_CLIENT_DATA)
        [MarshalAs(UnmanagedType.U4)]
        public uint drive_num;		// Номер последовательного привода/устройства
        [MarshalAs(UnmanagedType.I4)]
        public int step_count;		// Настроечная константа - количество тиков проверки сигнала
        [MarshalAs(UnmanagedType.U4)]
        public uint step_mks;		// Настроечная константа - длительность одного тика в 
                                //	микросекундах
        [MarshalAs(UnmanagedType.U4)]
        public uint msg_count;		// Количество сообщений, которые нужно просмотреть
        [MarshalAs(UnmanagedType.U4)]
        public uint msg_number;	    // Номер последнего просмотренного сообщения
        [MarshalAs(UnmanagedType.U4)]
        public uint msg_type;		// Фильтр типов сообщений. Если задан 0 – смотрим все // сообщения
        [MarshalAs(UnmanagedType.U4)]
        public uint msg_timeout_ms;// Таймаут в миллисекундах ожидания получения очередного //	сообщения
        [MarshalAs(UnmanagedType.U4)]
        public uint meas_size;		// Размер буфера, в котором записаны последние данные для 
        //				();	0 - не было запусков тестов, что-то пошло не так
	    [MarshalAs(UnmanagedType.U4)]
        public uint step_discr; 	// Дискретность снятия отсчетов (1 – снимать каждый цикл, 2 – каждый 
                                //	второй цикл и т.д.)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 988)]
        public byte[] res_data; // Порции данных для измерений (смотреть структуры нужного вида
                                //	тестов)

        public TestData_t() {
        }
    }

#endregion

}

#pragma warning restore IDE1006
