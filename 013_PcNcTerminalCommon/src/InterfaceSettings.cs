/*
 * Holds the client's appearance and layout options as a serializable PCNCSettings subclass: window
 * geometry and behaviour, the status bar, the button panel, and the colours, fonts and sizes of
 * controls. Each public property carries ComponentModel attributes, so a property grid groups it
 * by Category, shows its Description in the help pane, and labels it by DisplayName where one is
 * given and by the property name otherwise. Except for PropertyGridDescriptionLines, every
 * property reads and writes its private backing field directly with no checks. Saving and loading
 * come from the base class, which names the file after the runtime type, here
 * InterfaceSettings.xml.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Базовые настройки клиента, размещённые на вкладке Настройки
    /// </summary>
    [Serializable]
    public class InterfaceSettings : PCNCSettings
    {
        #region Измеряемые параметры

        /// <summary>
        /// Window geometry and mode fields. Until values are loaded or assigned, they hold language
        /// defaults: false for the flags, 0 for the sizes, and the first enum member for the border
        /// style.
        /// </summary>
        private bool _FullScreen;
        private FormBorderStyle _FormBorderStyle;

        private int _Width;
        private int _Height;
        private int _DialogPadding;
        private bool _ShowDialogHeader;


        /// <summary>
        /// The position mode and the X/Y coordinates are stored independently. Nothing in this
        /// class ties the coordinates to the chosen mode or clamps them to a screen.
        /// </summary>
        private GarriToMainWindowPositionType _Position;
        private int _PositionX;
        private int _PositionY;

        #endregion

        private bool _TopMost;
        /// <summary>
        /// This is the only field with an explicit initializer, so a fresh instance allows dragging
        /// while every other option starts at its type's default.
        /// </summary>
        private bool _Draggable = true;

        private bool _ShowHiddenFiles;
        private bool _ShowLogo;

        /// <summary>
        /// Color is a struct, so an unassigned colour field holds Color.Empty rather than null. The
        /// Font fields below are references, so a font read before one is assigned comes back null.
        /// </summary>
        private Color _ForeColor;
        private Color _BackColor;
        private Color _BackColorIcons;

        private Font _StatusBarFont;

        private Color _ForeColorDate;
        private Color _BackColorDate;

        private Font _DateFont;

        /// <summary>
        /// Both timeouts are plain ints with no range check, so zero or negative values are stored
        /// as given.
        /// </summary>
        private int _MessageScrollTimeout;
        private int _PulseMessageTimeout;

        /// <summary>
        /// Heights for the message line and the main status bar panel are kept separately. Nothing
        /// here checks that they fit within the window Height.
        /// </summary>
        private int _MsgControlHeight;
        private int _StatusbarTopSectionHeight;


        /// <summary>
        /// Button size is split into two ints, not held in a Size like _HelpersSize. Neither is
        /// validated, so zero is accepted.
        /// </summary>
        private int _ButtonsWidth;
        private int _ButtonsHeight;

        /// <summary>
        /// The two button groups each have their own back and fore colours. Only the first group
        /// has a separate colour for the checked state.
        /// </summary>
        private Color _ButtonsBackColor;
        private Color _ButtonsCheckedColor;
        private Color _ButtonsForeColor;

        private Color _MButtonsBackColor;
        private Color _MButtonsForeColor;



        private Font _ButtonsFont;

        private Color _HelpersBackColor;
        private Color _HelpersForeColor;
        private Font _HelpersFont;

        /// <summary>
        /// Size is a struct, so this defaults to Size.Empty (0 x 0) until assigned.
        /// </summary>
        private Size _HelpersSize;


        private Color _ControlForeColor;
        private Color _ControlBackColor;

        private Color _HeaderForeColor;
        private Color _HeaderBackColor;


        private Font _ControlFont;


        /// <summary>
        /// These are bare float sizes rather than Font objects, so nothing here keeps them
        /// consistent with _ControlFont or its Size.
        /// </summary>
        private float _ControlFontSmallSize;
        private float _ControlFontLargeSize;

        private Font _HeaderFont;

        private Font _LogFont;

        /// <summary>
        /// OptionalField lets serialized data written without this field still deserialize with the
        /// runtime serialization formatters. The field then stays null instead of the read failing.
        /// </summary>
        [OptionalField]
        private Font _HeaderUnitFont;

        private Font _ControlNumbersFont;

        private Color _ControlNumbersBackColor;
        private Color _ControlNumbersForeColor;

        /// <summary>
        /// Three colours for the override regulators, split into right side, left side and an
        /// increased-value state. Each is independent of the general control colours above.
        /// </summary>
        private Color _ControlOverrideRightSideColor;
        private Color _ControlOverrideLeftSideColor;
        private Color _ControlOverrideIncreasedColor;

        private Color _SelectionBackColor;
        private Color _SelectionForeColor;

        private Color _ProgressBarForeColor;
        private Color _ProgressBarBackColor;
        private Color _ProgressBarProgressColor;

        private Font _ProgressBarFont;


        /// <summary>
        /// These pair with the grid heights below: one font and height for the standard layout, and
        /// a second for the two-channel display.
        /// </summary>
        private Font _GVectorFont;
        private Font _GVectorFontSmall;


        private int _StandartControlGridHeight;

        private int _TwoChannelsControlGridHeight;


        private Font _PropertyGridFont;


        /// <summary>
        /// This starts at 0, below the minimum of 3 that the setter enforces. The check runs only
        /// in the setter, so the getter returns 0 until a value of 3 or more is assigned.
        /// </summary>
        private int _PropertyGridDescriptionLines;

        /// <summary>
        /// This property and the next three have no DisplayName attribute, so a property grid lists
        /// them under their code names.
        /// </summary>
        [Description("Полноэкранный режим")]
        [Category("Общие настройки")]
        public bool FullScreen { get { return _FullScreen; } set { _FullScreen = value; } }

        /// <summary>
        /// The property has the same name as its WinForms enum type. Inside this class the name
        /// FormBorderStyle therefore refers to this property when used as a value.
        /// </summary>
        [Description("Стиль рамки окна приложения.")]
        [Category("Общие настройки")]
        public FormBorderStyle FormBorderStyle { get { return _FormBorderStyle; } set { _FormBorderStyle = value; } }

        /// <summary>
        /// Width and Height take any int, including zero or negative values. Whatever applies them
        /// to the window receives them unchanged.
        /// </summary>
        [Description("Ширина окна приложения.")]
        [Category("Общие настройки")]
        public int Width { get { return _Width; } set { _Width = value; } }

        [Description("Высота окна приложения.")]
        [Category("Общие настройки")]
        public int Height { get { return _Height; } set { _Height = value; } }

        /// <summary>
        /// DisplayName replaces the code name as the label shown in the property grid. Category
        /// still decides which group the entry falls under.
        /// </summary>
        [DisplayName("Ширина рамки диалоговых окон")]
        [Description("Ширина рамки диалоговых окон, в пикселях.")]
        [Category("Общие настройки")]
        public int DialogPadding { get { return _DialogPadding; } set { _DialogPadding = value; } }

        [DisplayName("Показывать заголовок диалога")]
        [Description("Показывать заголовок диалога.")]
        [Category("Общие настройки")]
        public bool ShowDialogHeader { get { return _ShowDialogHeader; } set { _ShowDialogHeader = value; } }

        [DisplayName("Разрешить перетаскивание главного окна приложения")]
        [Description("Разрешить перетаскивание главного окна приложения за логотип в статус-баре.")]
        [Category("Общие настройки")]
        public bool Draggable { get { return _Draggable; } set { _Draggable = value; } }

        [DisplayName("Положение главного окна приложения")]
        [Description("Положение главного окна приложения на экране.")]
        [Category("Общие настройки")]
        public GarriToMainWindowPositionType Position { get { return _Position; } set { _Position = value; } }

        [DisplayName("X-координата главного окна приложения")]
        [Description("X-координата главного окна приложения.")]
        [Category("Общие настройки")]
        public int PositionX { get { return _PositionX; } set { _PositionX = value; } }

        [DisplayName("Y-координата главного окна приложения")]
        [Description("Y-координата главного окна приложения.")]
        [Category("Общие настройки")]
        public int PositionY { get { return _PositionY; } set { _PositionY = value; } }

        [DisplayName("Поверх других окон")]
        [Description("Отображать главное окно приложения поверх других окон.")]
        [Category("Общие настройки")]
        public bool TopMost { get { return _TopMost; } set { _TopMost = value; } }

        [DisplayName("Показывать скрытые и системные файлы")]
        [Description("Отображать скрытые и системные файлы операционной системы в диалогах открытия / сохранения файлов.")]
        [Category("Общие настройки")]
        public bool ShowHiddenFiles { get { return _ShowHiddenFiles; } set { _ShowHiddenFiles = value; } }

        /// <summary>
        /// This starts the status bar group. Every property from here to StatusbarTopSectionHeight
        /// shares that Category, so a property grid shows them together.
        /// </summary>
        [Description("Показывать лого.")]
        [Category("Статусбар")]
        public bool ShowLogo { get { return _ShowLogo; } set { _ShowLogo = value; } }

        [Description("Цвет текста.")]
        [Category("Статусбар")]
        public Color ForeColor { get { return _ForeColor; } set { _ForeColor = value; } }

        [Description("Цвет фона.")]
        [Category("Статусбар")]
        public Color BackColor { get { return _BackColor; } set { _BackColor = value; } }

        [Description("Цвет фона области пиктограмм")]
        [Category("Статусбар")]
        public Color BackColorIcons { get { return _BackColorIcons; } set { _BackColorIcons = value; } }

        [Description("Шрифт текста статусбара.")]
        [Category("Статусбар")]
        public Font StatusBarFont { get { return _StatusBarFont; } set { _StatusBarFont = value; } }

        [Description("Цвет текста даты.")]
        [Category("Статусбар")]
        public Color ForeColorDate { get { return _ForeColorDate; } set { _ForeColorDate = value; } }

        [Description("Цвет фона даты.")]
        [Category("Статусбар")]
        public Color BackColorDate { get { return _BackColorDate; } set { _BackColorDate = value; } }

        [Description("Шрифт текста даты")]
        [Category("Статусбар")]
        public Font DateFont { get { return _DateFont; } set { _DateFont = value; } }

        [Description("Задержка пролистывания списка сообщений, сек.")]
        [Category("Статусбар")]
        public int MessageScrollTimeout { get { return _MessageScrollTimeout; } set { _MessageScrollTimeout = value; } }

        [Description("Время отображения пульсирующих сообщений, сек.")]
        [Category("Статусбар")]
        public int PulseMessageTimeout { get { return _PulseMessageTimeout; } set { _PulseMessageTimeout = value; } }

        [Description("Высота строки сообщений.")]
        [Category("Статусбар")]
        public int MsgControlHeight { get { return _MsgControlHeight; } set { _MsgControlHeight = value; } }

        [Description("Высота основной панели статус-бара.")]
        [Category("Статусбар")]
        public int StatusbarTopSectionHeight { get { return _StatusbarTopSectionHeight; } set { _StatusbarTopSectionHeight = value; } }


        /// <summary>
        /// The expanded get/set body behaves the same as the one-line properties: a direct read and
        /// write of _ButtonsWidth with no validation.
        /// </summary>
        [Description("Ширина кнопок.")]
        [Category("Панель кнопок")]
        public int ButtonsWidth
        {
            get { return _ButtonsWidth; }
            set { _ButtonsWidth = value; }
        }

        [Description("Высота кнопок.")]
        [Category("Панель кнопок")]
        public int ButtonsHeight
        {
            get { return _ButtonsHeight; }
            set { _ButtonsHeight = value; }
        }

        /// <summary>
        /// This starts the button panel group, which runs through HelpersSize.
        /// </summary>
        [Description("Цвет фона F-кнопок.")]
        [Category("Панель кнопок")]
        public Color ButtonsBackColor { get { return _ButtonsBackColor; } set { _ButtonsBackColor = value; } }

        [Description("Цвет фона отмеченных кнопок.")]
        [Category("Панель кнопок")]
        public Color ButtonsCheckedColor { get { return _ButtonsCheckedColor; } set { _ButtonsCheckedColor = value; } }

        [Description("Цвет текста F-кнопок.")]
        [Category("Панель кнопок")]
        public Color ButtonsForeColor { get { return _ButtonsForeColor; } set { _ButtonsForeColor = value; } }

        [Description("Цвет фона М-кнопок.")]
        [Category("Панель кнопок")]
        public Color MButtonsBackColor { get { return _MButtonsBackColor; } set { _MButtonsBackColor = value; } }

        [Description("Цвет текста М-кнопок")]
        [Category("Панель кнопок")]
        public Color MButtonsForeColor { get { return _MButtonsForeColor; } set { _MButtonsForeColor = value; } }

        [Description("Шрифт текста кнопок.")]
        [Category("Панель кнопок")]
        public Font ButtonsFont { get { return _ButtonsFont; } set { _ButtonsFont = value; } }

        [Description("Цвет фона подсказок.")]
        [Category("Панель кнопок")]
        public Color HelpersBackColor { get { return _HelpersBackColor; } set { _HelpersBackColor = value; } }

        [Description("Цвет текста подсказок.")]
        [Category("Панель кнопок")]
        public Color HelpersForeColor { get { return _HelpersForeColor; } set { _HelpersForeColor = value; } }

        [Description("Шрифт текста подсказок.")]
        [Category("Панель кнопок")]
        public Font HelpersFont { get { return _HelpersFont; } set { _HelpersFont = value; } }

        /// <summary>
        /// HelpersSize is a Size struct, so the property grid edits Width and Height together.
        /// Assigning a new Size replaces both values at once.
        /// </summary>
        [Description("Размер подсказок.")]
        [Category("Панель кнопок")]
        public Size HelpersSize { get { return _HelpersSize; } set { _HelpersSize = value; } }


        // Параметры, влияющие на расположение и внешний вид элементов управления

        [Description("Цвет текста.")]
        [Category("Элементы управления")]
        public Color ControlForeColor { get { return _ControlForeColor; } set { _ControlForeColor = value; } }

        [Description("Цвет фона.")]
        [Category("Элементы управления")]
        public Color ControlBackColor { get { return _ControlBackColor; } set { _ControlBackColor = value; } }

        [Description("Цвет текста заголовка.")]
        [Category("Элементы управления")]
        public Color HeaderForeColor { get { return _HeaderForeColor; } set { _HeaderForeColor = value; } }

        [Description("Цвет фона заголовка.")]
        [Category("Элементы управления")]
        public Color HeaderBackColor { get { return _HeaderBackColor; } set { _HeaderBackColor = value; } }

        [Description("Шрифт элемента.")]
        [Category("Элементы управления")]
        public Font ControlFont { get { return _ControlFont; } set { _ControlFont = value; } }

        /// <summary>
        /// These floats come back exactly as stored. Nothing in this class applies them to
        /// ControlFont or checks them against zero.
        /// </summary>
        [Description("Шрифт элемента SmallSize.")]
        [Category("Элементы управления")]
        public float ControlFontSmallSize { get { return _ControlFontSmallSize; } set { _ControlFontSmallSize = value; } }

        [Description("Шрифт элемента LargeSize.")]
        [Category("Элементы управления")]
        public float ControlFontLargeSize { get { return _ControlFontLargeSize; } set { _ControlFontLargeSize = value; } }

        [Description("Шрифт заголовка.")]
        [Category("Элементы управления")]
        public Font HeaderFont { get { return _HeaderFont; } set { _HeaderFont = value; } }

        [Description("Шрифт текста сообщений в экране Лог.")]
        [Category("Элементы управления")]
        public Font LogFont { get { return _LogFont; } set { _LogFont = value; } }

        /// <summary>
        /// This wraps the OptionalField-marked backing field, so it can return null after
        /// deserializing older data that lacked the field.
        /// </summary>
        [Description("Шрифт единицы измерения в заголовке.")]
        [Category("Элементы управления")]
        public Font HeaderUnitFont { get { return _HeaderUnitFont; } set { _HeaderUnitFont = value; } }

        [Description("Шрифт в колонке нумерации.")]
        [Category("Элементы управления")]
        public Font ControlNumbersFont { get { return _ControlNumbersFont; } set { _ControlNumbersFont = value; } }

        [Description("Цвет фона в колонке нумерации.")]
        [Category("Элементы управления")]
        public Color ControlNumbersBackColor { get { return _ControlNumbersBackColor; } set { _ControlNumbersBackColor = value; } }

        [Description("Цвет текста в колонке нумерации.")]
        [Category("Элементы управления")]
        public Color ControlNumbersForeColor { get { return _ControlNumbersForeColor; } set { _ControlNumbersForeColor = value; } }

        [Description("Цвет фона правой части регуляторов подачи и оборотов шпинделя.")]
        [Category("Элементы управления")]
        public Color ControlOverrideRightSideColor { get { return _ControlOverrideRightSideColor; } set { _ControlOverrideRightSideColor = value; } }

        [Description("Цвет фона левой части регуляторов подачи и оборотов шпинделя.")]
        [Category("Элементы управления")]
        public Color ControlOverrideLeftSideColor { get { return _ControlOverrideLeftSideColor; } set { _ControlOverrideLeftSideColor = value; } }

        [Description("Цвет фона повышенного значения регуляторов подачи и оборотов шпинделя.")]
        [Category("Элементы управления")]
        public Color ControlOverrideIncreasedColor { get { return _ControlOverrideIncreasedColor; } set { _ControlOverrideIncreasedColor = value; } }

        [Description("Цвет фона выделения.")]
        [Category("Элементы управления")]
        public Color SelectionBackColor { get { return _SelectionBackColor; } set { _SelectionBackColor = value; } }

        [Description("Цвет текста выделения.")]
        [Category("Элементы управления")]
        public Color SelectionForeColor { get { return _SelectionForeColor; } set { _SelectionForeColor = value; } }

        [Description("Цвет текста прогресс-бара.")]
        [Category("Элементы управления")]
        public Color ProgressBarForeColor { get { return _ProgressBarForeColor; } set { _ProgressBarForeColor = value; } }

        [Description("Цвет фона прогресс-бара.")]
        [Category("Элементы управления")]
        public Color ProgressBarBackColor { get { return _ProgressBarBackColor; } set { _ProgressBarBackColor = value; } }

        [Description("Цвет полоски прогресс-бара.")]
        [Category("Элементы управления")]
        public Color ProgressBarProgressColor { get { return _ProgressBarProgressColor; } set { _ProgressBarProgressColor = value; } }

        [Description("Шрифт прогресс-бара.")]
        [Category("Элементы управления")]
        public Font ProgressBarFont { get { return _ProgressBarFont; } set { _ProgressBarFont = value; } }

        [Description("Шрифт G-вектора.")]
        [Category("Элементы управления")]
        public Font GVectorFont { get { return _GVectorFont; } set { _GVectorFont = value; } }

        [Description("Шрифт G-вектора на 2-канальном дисплее.")]
        [Category("Элементы управления")]
        public Font GVectorFontSmall { get { return _GVectorFontSmall; } set { _GVectorFontSmall = value; } }

        /// <summary>
        /// The standard and two-channel heights are independent ints. Neither is derived from the
        /// other or from ControlFont.
        /// </summary>
        [Description("Стандартная высота элементов.")]
        [Category("Элементы управления")]
        public int StandartControlGridHeight { get { return _StandartControlGridHeight; } set { _StandartControlGridHeight = value; } }

        [Description("Высота элементов в 2-канальном режиме.")]
        [Category("Элементы управления")]
        public int TwoChannelsControlGridHeight { get { return _TwoChannelsControlGridHeight; } set { _TwoChannelsControlGridHeight = value; } }

        [Description("Шрифт настроек, машинных параметров, таблицы инструментов.")]
        [Category("Элементы управления")]
        public Font PropertyGridFont { get { return _PropertyGridFont; } set { _PropertyGridFont = value; } }

        /// <summary>
        /// This is the only property here whose setter can reject a value. Its Description text
        /// states the same minimum that the setter enforces.
        /// </summary>
        [Description("Число строк в описаниях параметров, настроек и сообщений. Минимальное значение: 3.")]
        [Category("Элементы управления")]
        public int PropertyGridDescriptionLines
        {
            get
            {
                return _PropertyGridDescriptionLines;
            }
            set
            {
                // If the value is below 3, the assignment is dropped. For example, setting 2 when
                // the stored value is 5 keeps 5, while setting 3 stores 3.
                if (value < 3)
                {
                    // The warning box is shown from inside the setter, so any code that assigns
                    // the property blocks until the user dismisses it. No exception is thrown, so
                    // a caller can only detect the rejection by reading the value back.
                    PCNCMessageBox.Show("Значение не установлено! Минимальное число строк: 3",MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                    _PropertyGridDescriptionLines = value;
            }
        }
    }
}
