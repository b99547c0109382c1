/*
 * Holds the per-terminal settings that a property grid edits, in two classes. MachineSettings
 * covers the connection to the kernel, shutdown behaviour and licensing, and LayoutSettings covers
 * screen layout, the virtual machine panel, the operator-panel serial port and display precision.
 * Both derive from PCNCSettings and are marked Serializable, and their DisplayName, Description
 * and Category attributes drive how each property is labelled and grouped. Most setters store the
 * value as is. Some reject bad input with a warning box and keep the old value, some clamp it, and
 * UseImperialValues also changes two precision counts. IpConverter checks the text typed for
 * NcIpAddress before the grid assigns it.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using EvvaVo;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Настройки отдельной стойки оператора
    /// </summary>
    [Serializable]
    public class MachineSettings : PCNCSettings
    {
        /// <summary>
        /// Backing fields for the properties below. The setters of ConnectionInterval,
        /// ShutdownTerminalDelayInSec, RefreshInterval and NcIpAddress check or adjust these
        /// values, and the remaining setters store the value unchanged.
        /// </summary>
        private int _ConnectionInterval;
        private bool _RemoteKernel;
        private bool _KillNCOnExit;
        private bool _ShutdownTerminalPCOnExit;
        private int _ShutdownTerminalDelayInSec;
        private string _NcIpAddress;
        private string _TerminalDescription;
        /// <summary>
        /// Public backing field for the read-only TerminalPanel property, so code outside this
        /// class can assign it even though the property has no setter.
        /// </summary>
        public string _TerminalPanel;
        private bool _TerminalActivation;
        private int _RefreshInterval;
        private bool _ShowTraceLog;

        /// <summary>
        /// Measured in seconds, per its description. Negative values are refused, 0 is accepted,
        /// and positive values are stored unchanged.
        /// </summary>
        [DisplayName("Интервал между попытками соединения со станком")]
        [Description("Интервал между попытками соединения со станком (в секундах). Если установлен \"0\", то автоматическое соединение не будет производиться.")]
        [Category("Общие настройки")]
        public int ConnectionInterval
        {
            get { return _ConnectionInterval; }
            set
            {
                // On a rejected value the setter returns without assigning, so the previous
                // interval stays in effect. Setting -5 over a stored 10 shows the warning and
                // leaves 10.
                if (value < 0)
                {
                    PCNCMessageBox.Show("Неверно задано значение интервала.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }

                _ConnectionInterval = value;
            }
        }

        /// <summary>
        /// Read by the NcIpAddress setter, which can switch it to false when the address is
        /// cleared.
        /// </summary>
        [DisplayName("Соединяться с удалённым ядром")]
        [Description("Соединение с удалённым (если значение True) либо локальным (если значение False) ядром.")]
        [Category("Общие настройки")]
        public bool RemoteKernel
        {
            get { return _RemoteKernel; }
            set { _RemoteKernel = value; }
        }

        /// <summary>
        /// The property name spells "Nc" while its field spells "NC"; both refer to the same flag.
        /// </summary>
        [DisplayName("Выключение ядра системы при выходе")]
        [Description("Выключать компьютер ядра системы при выходе.")]
        [Category("Общие настройки")]
        public bool KillNcOnExit
        {
            get { return _KillNCOnExit; }
            set { _KillNCOnExit = value; }
        }

        [DisplayName("Выключать терминальный компьютер при выходе")]
        [Description("Выключать терминальный компьютер при выходе.")]
        [Category("Общие настройки")]
        public bool ShutdownTerminalPCOnExit
        {
            get { return _ShutdownTerminalPCOnExit; }
            set { _ShutdownTerminalPCOnExit = value; }
        }

        /// <summary>
        /// Same rule as ConnectionInterval: negative input shows the same interval warning and
        /// keeps the old delay, and 0 is stored.
        /// </summary>
        [DisplayName("Задержка при выключении терминала")]
        [Description("Задержка при выключении терминала (в секундах). Если установлен \"0\", то задержка не используется.")]
        [Category("Общие настройки")]
        public int ShutdownTerminalDelayInSec
        {
            get { return _ShutdownTerminalDelayInSec; }
            set
            {
                if (value < 0)
                {
                    PCNCMessageBox.Show("Неверно задано значение интервала.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }

                _ShutdownTerminalDelayInSec = value;
            }
        }

        /// <summary>
        /// The grid routes text input through IpConverter before this setter runs. A malformed
        /// address therefore raises an exception in the converter and never reaches this property,
        /// and blank or whitespace-only text arrives here as an empty string.
        /// </summary>
        [Browsable(true)]
        [DisplayName("IP-адрес ядра СЧПУ")]
        [Description("IP-адрес компьютера, на котором установлено ядро системы.")]
        [Category("Общие настройки")]
        [DefaultValue("0.0.0.0")]
        [TypeConverter(typeof(IpConverter))]
        public string NcIpAddress
        {
            get { return _NcIpAddress; }
            set
            {
                // Clearing the address while RemoteKernel is true turns remote mode off and warns
                // the user, since a remote connection has no target without an address. With
                // RemoteKernel already false, an empty address is stored silently.
                if (String.IsNullOrEmpty(value) && _RemoteKernel)
                {
                    _RemoteKernel = false;
                    _NcIpAddress = value;
                    PCNCMessageBox.Show("Не указан IP-адрес. Настройка подключения к удалённому ядру будет сброшена.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
                // Runs in both paths, so the new address is always stored, including the empty
                // one.
                _NcIpAddress = value;
            }
        }

        [Browsable(true)]
        [DisplayName("Описание терминала")]
        [Description("Описание терминала.")]
        [Category("Компоновка стойки управления")]
        public string TerminalDescription
        {
            get { return _TerminalDescription; }
            set { _TerminalDescription = value; }
        }

        /// <summary>
        /// Exposes no setter, so the grid shows this value read-only; it can only be changed
        /// through the public _TerminalPanel field.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Назначенная панель управления")]
        [Description("Назначенная панель управления.")]
        [Category("Компоновка стойки управления")]
        public string TerminalPanel
        {
            get { return _TerminalPanel; }
        }

        [DisplayName("Активация терминала")]
        [Description("Поддержка активации/деактивации терминала.")]
        [Category("Общие настройки")]
        public bool TerminalActivation
        {
            get { return _TerminalActivation; }
            set { _TerminalActivation = value; }
        }

        [DisplayName("Интервал перерисовки терминала, мс")]
        [Description("Интервал перерисовки терминала и, сдедовательно, обновления данных на экране, в миллисекундах.")]
        [Category("Общие настройки")]
        public int RefreshInterval
        {
            get { return _RefreshInterval; }
            set
            {
                // Unlike the other interval setters, 0 is also refused here. Per its display name
                // the value is in milliseconds, so the redraw period must be at least 1 ms;
                // setting 0 keeps the previous value and shows the warning.
                if (value <= 0)
                {
                    PCNCMessageBox.Show("Неверно задано значение интервала.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }

                _RefreshInterval = value;
            }
        }

        [DisplayName("Показывать Trace Log")]
        [Description("Показывать Trace Log.")]
        [Category("Общие настройки")]
        public bool ShowTraceLog
        {
            get { return _ShowTraceLog; }
            set { _ShowTraceLog = value; }
        }

        public bool _bExceptionRaised;

        /// <summary>
        /// Calls only the base constructor. Fields that have no initializer start at their type
        /// defaults, for example RefreshInterval at 0, until something assigns them.
        /// </summary>
        public MachineSettings ()
            : base ()
        {
        }

        /// <summary>
        /// Browsable(false) hides this property from the property grid, so it is set only from code
        /// while still being a public property.
        /// </summary>
        [Browsable(false)]
        [DisplayName("LicenseID")]
        [Description("LicenseID")]
        [Category("Лицензирование")]
        public string LicenseID
        {
            get {
                return _strLicenseID;
            }
            set {
                _strLicenseID = value;
            }
        }

        private string _strLicenseID;
    }

    /// <summary>
    /// Настройки раскладки отдельной стойки оператора
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(EvvaVo.PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class LayoutSettings : PCNCSettings
    {
        /// <summary>
        /// Backing fields for the layout settings. Most have plain pass-through properties, while
        /// the scale, margin, spacing and imperial-unit setters adjust values.
        /// </summary>
        private PCNCLayout _PCNCLayout;
        private PCNCAutoModeView _PCNCAutoModeInitialView;
        private bool _ConfirmToApplyLoadedMachParams;
        private int _FButtonsCount;
        private int _LogMessagesVisible;

        /// <summary>
        /// The virtual panel is shown by default, its layout file path starts empty rather than
        /// null, and its scale starts at 1.0, meaning unscaled.
        /// </summary>
        private bool _ShowNcPanel = true;
        private GarriToVirtPanelLayout _NcPanelLayout;
        private string _NcPanelLayoutFilePath = string.Empty;
        private bool _NcPanelUseThemeColors;
        private double _NcPanelScale = 1.0;
        private bool _NcPanelFrameless;
        private bool _NcPanelDraggable;
        private GarriToVirtPanelPositionType _NcPanelPosition;
        private int _NcPanelPositionX;
        private int _NcPanelPositionY;
        private bool _NcPanelStickToTerminal;
        private bool _NcPanelTopMost;

        private bool _HideTString;
        private bool _ShowHandwheels;
        private int _NumberOfDigitsAfterDecimalPoint;
        private bool _UseImperialValues;
        private GarriToShowDiameterCoordsType _ShowDiameterCoords;
        private int _AxesVerticalMargin;
        private int _ChannelAxesHeaderSpacing;

        /// <summary>
        /// Serial-port defaults for the operator panel: COM2 at 921600 baud, 8 data bits, 1 stop
        /// bit, and Parity's default member. Per their display names the timeouts are in
        /// microseconds, so 1000000 is one second and the start timeout of 10000000 is ten seconds.
        /// </summary>
        private OpPanelType _OpPanelType;
        private string _OpPanelPortName = "COM2";
        private uint _OpPanelPortSpeed = 921600;
        private Parity _OpPanelPortParity;
        private byte _OpPanelPortStop = 1;
        private byte _OpPanelPortDataBits = 8;
        private uint _OpPanelPortTimeout = 1000000;
        private uint _OpPanelStartPortTimeout = 10000000;

        /// <summary>
        /// The error-number filter is kept as raw text; per its description the numbers are comma
        /// separated, and nothing in this class parses them.
        /// </summary>
        private bool _ErrorFilter;
        private string _ErrorNumberFilterString;
        private bool _ShowProgramTime;

        /// <summary>
        /// Decimal-digit count for feedrate and spindle values. It is kept separate from the
        /// coordinate count but shifted together with it by UseImperialValues.
        /// </summary>
        private bool _ShowActualValues;
        private int _FSNumberOfDigitsAfterDecimalPoint;

        /// <summary>
        /// PropertyOrder numbers restart in each category. They run 1 to 5 in general settings and
        /// 1 to 12 for the virtual panel, and several properties in other categories carry no
        /// PropertyOrder at all.
        /// </summary>
        [DisplayName("Вид экрана терминала")]
        [Description("Раскладка экранов приложения (стандартная либо токарная версия).")]
        [Category("Общие настройки")]
        [PropertyOrder(1)]
        public PCNCLayout PCNCLayout
        {
            get { return _PCNCLayout; }
            set { _PCNCLayout = value; }
        }

        [DisplayName("Начальный экран авторежима терминала")]
        [Description("Экран, который запускается первым при старте системы в автоматическом режиме.")]
        [Category("Общие настройки")]
        [PropertyOrder(2)]
        public PCNCAutoModeView PCNCAutoModeInitialView
        {
            get { return _PCNCAutoModeInitialView; }
            set { _PCNCAutoModeInitialView = value; }
        }

        [DisplayName("Подтверждать применение загруженных машинных параметров")]
        [Description("Подтверждать применение загруженных машинных параметров.")]
        [Category("Общие настройки")]
        [PropertyOrder(3)]
        public bool ConfirmToApplyLoadedMachParams
        {
            get { return _ConfirmToApplyLoadedMachParams; }
            set { _ConfirmToApplyLoadedMachParams = value; }
        }

        [DisplayName("Количество кнопок F-панели")]
        [Description("Количество кнопок F-панели")]
        [Category("Общие настройки")]
        [PropertyOrder(4)]
        public int FButtonsCount
        {
            get { return _FButtonsCount; }
            set { _FButtonsCount = value; }
        }

        [DisplayName("Количество сообщений в журнале")]
        [Description("Количество последних сообщений, показываемых в журнале. Если \"0\", то количество неограничено.")]
        [Category("Общие настройки")]
        [PropertyOrder(5)]
        public int LogMessagesVisible
        {
            get { return _LogMessagesVisible; }
            set { _LogMessagesVisible = value; }
        }

        [DisplayName("Показывать виртуальную станочную панель")]
        [Description("Показывать виртуальную станочную панель.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(1)]
        public bool ShowNcPanel
        {
            get { return _ShowNcPanel; }
            set { _ShowNcPanel = value; }
        }

        [DisplayName("Вид виртуальной станочной панели")]
        [Description("Вид виртуальной станочной панели.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(2)]
        public GarriToVirtPanelLayout NcPanelLayout
        {
            get { return _NcPanelLayout; }
            set { _NcPanelLayout = value; }
        }

        [DisplayName("Путь к файлу конфигурации виртуальной станочной панели")]
        [Description("Путь к файлу конфигурации виртуальной станочной панели.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(3)]
        public string NcPanelLayoutFilePath
        {
            get { return _NcPanelLayoutFilePath; }
            set { _NcPanelLayoutFilePath = value; }
        }

        [DisplayName("Использовать цвета темы")]
        [Description("Использовать в оформлении виртуальной панели цвета из текущей цветовой схемы терминала.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(4)]
        public bool NcPanelUseThemeColors
        {
            get { return _NcPanelUseThemeColors; }
            set { _NcPanelUseThemeColors = value; }
        }

        [DisplayName("Масштаб виртуальной станочной панели")]
        [Description("Масштаб виртуальной станочной панели.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(5)]
        public Double NcPanelScale
        {
            get { return _NcPanelScale; }
            set
            {
                // A zero or negative scale is not rejected but replaced by 1, so the panel falls
                // back to unscaled size. For example, setting -2 or 0 stores 1.0, and 0.75 is
                // stored as given.
                if (value <= 0) { _NcPanelScale = 1; return; }
                _NcPanelScale = value;
            }
        }

        [DisplayName("Безрамочная виртуальная станочная панель")]
        [Description("Безрамочная виртуальная станочная панель.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(6)]
        public bool NcPanelFrameless
        {
            get { return _NcPanelFrameless; }
            set { _NcPanelFrameless = value; }
        }

        [DisplayName("Разрешить перетаскивание станочной панели")]
        [Description("Разрешить перетаскивание станочной панели за области, не занятые элементами управления.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(7)]
        public bool NcPanelDraggable
        {
            get { return _NcPanelDraggable; }
            set { _NcPanelDraggable = value; }
        }

        [DisplayName("Положение виртуальной станочной панели")]
        [Description("Положение виртуальной станочной панели на экране.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(8)]
        public GarriToVirtPanelPositionType NcPanelStartPosition
        {
            // The property is named NcPanelStartPosition while its field is _NcPanelPosition. It
            // selects a placement mode, and NcPanelPositionX and NcPanelPositionY hold the
            // explicit coordinates.
            get { return _NcPanelPosition; }
            set { _NcPanelPosition = value; }
        }

        [DisplayName("X-координата виртуальной станочной панели")]
        [Description("X-координата виртуальной станочной панели.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(9)]
        public int NcPanelPositionX
        {
            get { return _NcPanelPositionX; }
            set { _NcPanelPositionX = value; }
        }

        [DisplayName("Y-координата виртуальной станочной панели")]
        [Description("Y-координата виртуальной станочной панели.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(10)]
        public int NcPanelPositionY
        {
            get { return _NcPanelPositionY; }
            set { _NcPanelPositionY = value; }
        }

        [DisplayName("Перемещать вместе с окном терминала")]
        [Description("Перемещать виртуальную панель вместе с окном терминала.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(11)]
        public bool NcPanelStickToTerminal
        {
            get { return _NcPanelStickToTerminal; }
            set { _NcPanelStickToTerminal = value; }
        }

        [DisplayName("Поверх других окон")]
        [Description("Отображать виртуальную панель поверх других окон.")]
        [Category("Виртуальная станочная панель")]
        [PropertyOrder(12)]
        public bool NcPanelTopMost
        {
            get { return _NcPanelTopMost; }
            set { _NcPanelTopMost = value; }
        }

        [DisplayName("Скрыть Т-строку")]
        [Description("Скрыть Т-строку (колонку с Т-вектором в области экрана 'Активные функции').")]
        [Category("GVectorControl")]
        [PropertyOrder(4)]
        public bool HideTString
        {
            get { return _HideTString; }
            set { _HideTString = value; }
        }

        [DisplayName("Показывать штурвалы")]
        [Description("Показывать назначенные осям штурвалы (маховички).")]
        [Category("Jog")]
        [PropertyOrder(5)]
        public bool ShowHandwheels
        {
            get { return _ShowHandwheels; }
            set { _ShowHandwheels = value; }
        }

        [DisplayName("Число цифр после запятой в значениях координат")]
        [Description("Число цифр после запятой в значениях координат.")]
        [Category("Элементы управления")]
        public int NumberOfDigitsAfterDecimalPoint
        {
            get { return _NumberOfDigitsAfterDecimalPoint; }
            set { _NumberOfDigitsAfterDecimalPoint = value; }
        }

        [DisplayName("Показывать значения в дюймах")]
        [Description("Если True, то будут показываться имперские единицы (дюймы), иначе - метрические (мм). Внимание: для сохранения порядка точности значений при переходе на дюймы число знаков после запятой будет автоматически увеличено на 1 (и наоборот при переходе на метрические величины).")]
        [Category("Элементы управления")]
        public bool UseImperialValues
        {
            get { return _UseImperialValues; }
            set 
            {
                // The early return matters because each real change shifts both digit counts by
                // one. Without it, assigning true twice would add two digits.
                if (_UseImperialValues == value) { return; }

                _UseImperialValues = value;
                // Going through the public properties keeps the two counts in step. With 3
                // coordinate digits and 2 feedrate digits, switching to inches gives 4 and 3, and
                // switching back restores 3 and 2.
                if (value)
                {
                    FSNumberOfDigitsAfterDecimalPoint++;
                    NumberOfDigitsAfterDecimalPoint++;
                }
                else
                {
                    NumberOfDigitsAfterDecimalPoint--;
                    FSNumberOfDigitsAfterDecimalPoint--;
                }
            }
        }


        [DisplayName("Тип показа координат осей (диаметр / радиус)")]
        [Description("RadiusAlwaysOff - переключаемые оси всегда показываются в диаметральном исчислении\nRadiusAlwaysOn - переключаемые оси всегда показываются в радиальном исчислении\nRadiusDependsOnGMode - переключаемые оси показываются в зависимости от активной G10")]
        [Category("Элементы управления")]
        public GarriToShowDiameterCoordsType ShowDiameterCoords
        {
            get { return _ShowDiameterCoords; }
            set { _ShowDiameterCoords = value; }
        }

        [DisplayName("Вертикальный зазор между строками осей")]
        [Description("Устанавливает фиксированный зазор между строками осей в элементе управления\nНе может быть меньше 0")]
        [Category("Элементы управления")]
        public int AxesVerticalMargin
        {
            get { return _AxesVerticalMargin; }
            // Negative margins are clamped to 0 instead of being refused, so -4 is stored as 0 and
            // 6 is stored as 6. No message is shown.
            set { _AxesVerticalMargin = (value < 0) ? 0 : value; }
        }

        [DisplayName("Расстояние между столбцами заголовка в элементе отображения осей")]
        [Description("Устанавливает расстояние между столбцами заголовка в элементе отображения осей.\nНе может быть меньше 0")]
        [Category("Элементы управления")]
        public int ChannelAxesHeaderSpacing
        {
            get { return _ChannelAxesHeaderSpacing; }
            // Uses the same clamping as AxesVerticalMargin: any negative spacing becomes 0.
            set { _ChannelAxesHeaderSpacing = (value < 0) ? 0 : value; }
        }

        [DisplayName("Тип ПО")]
        [Description("Тип панели оператора.")]
        [Category("Панель оператора")]
        [PropertyOrder(6)]
        public OpPanelType OpPanelType
        {
            get { return _OpPanelType; }
            set { _OpPanelType = value; }
        }

        [DisplayName("Порт ПО")]
        [Description("Имя порта панели оператора.")]
        [Category("Панель оператора")]
        [PropertyOrder(7)]
        public string OpPanelPortName
        {
            get { return _OpPanelPortName; }
            set { _OpPanelPortName = value; }
        }

        [DisplayName("Скорость порта ПО, бод")]
        [Description("Скорость порта панели оператора.")]
        [Category("Панель оператора")]
        [PropertyOrder(8)]
        public uint OpPanelPortSpeed
        {
            get { return _OpPanelPortSpeed; }
            set { _OpPanelPortSpeed = value; }
        }

        [DisplayName("Чётность порта ПО")]
        [Description("Чётность порта панели оператора.")]
        [Category("Панель оператора")]
        [PropertyOrder(9)]
        public Parity OpPanelPortParity
        {
            get { return _OpPanelPortParity; }
            set { _OpPanelPortParity = value; }
        }

        [DisplayName("Стоповые биты ПО")]
        [Description("Количество стоповых бит порта панели оператора.")]
        [Category("Панель оператора")]
        [PropertyOrder(10)]
        public byte OpPanelPortStop
        {
            get { return _OpPanelPortStop; }
            set { _OpPanelPortStop = value; }
        }

        [DisplayName("Биты данных ПО")]
        [Description("Количество бит данных порта панели оператора.")]
        [Category("Панель оператора")]
        [PropertyOrder(11)]
        public byte OpPanelPortDataBits
        {
            get { return _OpPanelPortDataBits; }
            set { _OpPanelPortDataBits = value; }
        }

        [DisplayName("Таймаут ПО, мкс")]
        [Description("Таймаут порта панели оператора.")]
        [Category("Панель оператора")]
        [PropertyOrder(12)]
        public uint OpPanelPortTimeout
        {
            get { return _OpPanelPortTimeout; }
            set { _OpPanelPortTimeout = value; }
        }

        [DisplayName("Начальный таймаут ПО, мкс")]
        [Description("Стартовый таймаут порта панели оператора.")]
        [Category("Панель оператора")]
        [PropertyOrder(13)]
        public uint OpPanelStartPortTimeout
        {
            get { return _OpPanelStartPortTimeout; }
            set { _OpPanelStartPortTimeout = value; }
        }

        [DisplayName("Фильтр ошибок")]
        [Description("Включение-отключение фильтра ошибок.")]
        [Category("StatusBar")]
        public bool ErrorFilter
        {
            get { return _ErrorFilter; }
            set { _ErrorFilter = value; }
        }

        [DisplayName("Фильтр ошибок по номерам")]
        [Description("Фильтрация ошибок по их номерам (номера вводятся через запятую).")]
        [Category("StatusBar")]
        public string ErrorNumberFilterString
        {
            get { return _ErrorNumberFilterString; }
            set { _ErrorNumberFilterString = value; }
        }
        
        [DisplayName("Показывать время выполнения программы")]
        [Description("Показывать время выполнения программы вместо времени работы ядра.")]
        [Category("StatusBar")]
        public bool ShowProgramTime
        {
            get { return _ShowProgramTime; }
            set { _ShowProgramTime = value; }
        }

        [DisplayName("Показывать актуальные значения подачи и оборотов шпинделей")]
        [Description("Показывать актуальные значения подачи и частоты вращения шпинделей.")]
        [Category("Feedrate & Spindles")]
        public bool ShowActualValues
        {
            get { return _ShowActualValues; }
            set { _ShowActualValues = value; }
        }

        [DisplayName("Число цифр после запятой в значениях подачи и оборотов шпинделей")]
        [Description("Число цифр после запятой в значениях подачи и оборотов шпинделей.")]
        [Category("Feedrate & Spindles")]
        public int FSNumberOfDigitsAfterDecimalPoint
        {
            get { return _FSNumberOfDigitsAfterDecimalPoint; }
            set { _FSNumberOfDigitsAfterDecimalPoint = value; }
        }
    }

    /// <summary>
    /// Конвертер настройки IP-адреса
    /// </summary>
    public class IpConverter : TypeConverter
    {
        /// <summary>
        /// Accepts string input so the grid can pass typed text to ConvertFrom. Other source types
        /// are left to the base TypeConverter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Only strings are validated here; any other value goes to the base implementation.
            if (!(value is string))
                return base.ConvertFrom(context, culture, value);

            // IsNullOrWhiteSpace also covers null and empty, so blank input of any kind becomes
            // String.Empty. The NcIpAddress setter then treats that as clearing the address.
            if (String.IsNullOrEmpty(Convert.ToString(value)) || String.IsNullOrWhiteSpace(Convert.ToString(value)))
                return String.Empty;

            Regex ipRegex = new Regex(@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");
            // A failed match throws PcNcSettingsException with a format message, so the property
            // setter is not reached with a bad address.
            if (!ipRegex.IsMatch(Convert.ToString(value)))
                throw new PcNcSettingsException("IP-адрес должен быть в формате 255.255.255.255!");

            // Returns the original string object unchanged once it matches.
            return value;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A null target type is refused outright rather than passed to the base converter.
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            // For string targets the stored value is returned as is. The address already is the
            // string to display, so no formatting is applied.
            if (destinationType == typeof(string))
            {
                return value;
            }
            // Any other target type is handled by the standard TypeConverter logic.
            return base.ConvertTo(context, culture, value, destinationType);
        }

    }
}
