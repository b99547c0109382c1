using EvvaVo;
using System.Drawing;

namespace FBComponents
{
    /// <summary>
    /// Класс, описывающий настройки библиотеки.
    /// </summary>
    public class FBComponentsSettings
    {
        #region СТАНДАРТНЫЕ КОНСТАНТЫ БИБЛИОТЕКИ.
        /// <summary>
        /// These sizes are the unscaled base for UpdateSettingsByScale; each zoom recomputes from
        /// them, not from the current font, so repeated zooming does not compound.
        /// </summary>
        public const float DEFAULT_FONT_BLOCK_SYSTEM_NAME_SIZE = 11f;
        public const float DEFAULT_FONT_BLOCK_PRIORITY_SIZE = 8f;
        public const float DEFAULT_FONT_BLOCK_NAME_SIZE = 8f;
        public const float DEFAULT_FONT_CONTACT_NAME_SIZE = 9f;
        public const float DEFAULT_FONT_CONTACT_VALUE_SIZE = 8f;
        #endregion

        #region ПОЛЯ.
        // Кисть для блока по умолчанию.
        private Brush brushBlockDefault;

        // Кисть для блока при наведении мыши.
        private Brush brushBlockMouseEnter;

        // Кисть для выделенного блока.
        private Brush brushBlockSelected;

        // Кисть для выделенного блока при нажатии на него мышью.
        private Brush brushBlockMouseEnterSelected;

        // Цвет блока верификации программы по умолчанию.
        private Color colorVerifyBlock;

        // Цвет блока неверификации программы по умолчанию.
        private Color colorNotVerifyBlock;

        // Шрифт для контакта.
        private Font fontContactName;

        // Шрифт для значения на контакте.
        private Font fontContactValue;

        // Шрифт для имени программного объекта.
        private Font fontBlockSystemName;

        // Шрифт для названия программного объекта.
        private Font fontBlockName;

        // Шрифт для приоритета программного блока.
        private Font fontNumberPriorityBlock;

        // Ширина отрисовки блока.
        private int widthPenBlock = 2;

        // Ручка для отрисовки связи.
        private Pen penConnections;

        // Ручка для отрисовки выделенной связи.
        private Pen penConnectionSelected;

        // Нужно ли показывать активные связи.
        private bool showActiveConnections;

        // Ручка для отрисовки активной связи.
        private Pen penActiveConnections;

        // Ручка для отрисовки верифицированной программы.
        private Pen blockPenVerify;

        // Ручка для отрисовки не верифицированной программы.
        private Pen blockPenNotVerify;

        // Тип отображения значений.
        private TypeShowValue typeShowValue;
        #endregion

        #region КОНСТРУКТОР.
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public FBComponentsSettings()
        {
            #region Установка настроек для блоков.

            // A shared system brush, unlike the others which are created here.
            brushBlockDefault = Brushes.White;
            brushBlockMouseEnter = new SolidBrush(Color.FromArgb(201, 230, 239));
            brushBlockSelected = new SolidBrush(Color.FromArgb(163, 220, 239));
            brushBlockMouseEnterSelected = new SolidBrush(Color.FromArgb(85, 185, 218));

            colorVerifyBlock = Color.Black;
            colorNotVerifyBlock = Color.DimGray;

            fontContactName = new Font("Arial", DEFAULT_FONT_CONTACT_NAME_SIZE, FontStyle.Regular);
            fontContactValue = new Font("Arial", DEFAULT_FONT_CONTACT_VALUE_SIZE, FontStyle.Regular);
            fontBlockSystemName = new Font("Arial", DEFAULT_FONT_BLOCK_SYSTEM_NAME_SIZE, FontStyle.Bold);
            fontBlockName = new Font("Arial", DEFAULT_FONT_BLOCK_NAME_SIZE, FontStyle.Regular);
            fontNumberPriorityBlock = new Font("Arial", DEFAULT_FONT_BLOCK_PRIORITY_SIZE, FontStyle.Regular);

            // Set again after the field initializer so the block pens below are built with this
            // width.
            widthPenBlock = 2;

            // The pens copy the colour and width at construction; later changes to
            // ColorVerifyBlock, ColorNotVerifyBlock or WidthPenBlock do not alter these pens.
            blockPenVerify = new Pen(colorVerifyBlock, widthPenBlock);
            blockPenNotVerify = new Pen(colorNotVerifyBlock, widthPenBlock);
            #endregion

            #region Установка настроек для связей.
            penConnections = new Pen(Color.Gray, 1);
            penConnectionSelected = new Pen(Color.DarkRed, 2);

            showActiveConnections = true;

            penActiveConnections = new Pen(Color.FromArgb(11, 196, 66), 2);
            #endregion

            #region Установка типа отображения значений.
            // Values are shown on contacts by default.
            typeShowValue = TypeShowValue.ShowOnContacts;
            #endregion

            #region Установка настроек для области.
            ColorRegionBackground = Color.FromArgb(188, 188, 188);
            ColorRegionLine = Color.FromArgb(138, 138, 138);
            #endregion
        }
        #endregion

        #region СВОЙСТВА.
        /// <summary>
        /// Свойство: кисть для блока по умолчанию.
        /// </summary>
        public Brush BrushBlockDefault
        {
            get
            {
                return brushBlockDefault;
            }
            set
            {
                brushBlockDefault = value;
            }
        }

        /// <summary>
        /// Свойство: кисть для блока при наведении мыши.
        /// </summary>
        public Brush BrushBlockMouseEnter
        {
            get
            {
                return brushBlockMouseEnter;
            }
            set
            {
                brushBlockMouseEnter = value;
            }
        }

        /// <summary>
        /// Свойство: кисть для выделенного блока.
        /// </summary>
        public Brush BrushBlockSelected
        {
            get
            {
                return brushBlockSelected;
            }
            set
            {
                brushBlockSelected = value;
            }
        }

        /// <summary>
        /// Свойство: кисть для выделенного блока при нажатии на него мышью.
        /// </summary>
        public Brush BrushBlockMouseEnterSelected
        {
            get
            {
                return brushBlockMouseEnterSelected;
            }
            set
            {
                brushBlockMouseEnterSelected = value;
            }
        }

        /// <summary>
        /// Свойство: цвет блока верификации программы по умолчанию.
        /// </summary>
        public Color ColorVerifyBlock
        {
            get
            {
                return colorVerifyBlock;
            }
            set
            {
                colorVerifyBlock = value;
            }
        }

        /// <summary>
        /// Свойство: цвет блока неверификации программы по умолчанию.
        /// </summary>
        public Color ColorNotVerifyBlock
        {
            get
            {
                return colorNotVerifyBlock;
            }
            set
            {
                colorNotVerifyBlock = value;
            }
        }

        /// <summary>
        /// Свойство: шрифт для контакта.
        /// </summary>
        public Font FontContactName
        {
            get
            {
                return fontContactName;
            }
            set
            {
                fontContactName = value;
            }
        }

        /// <summary>
        /// Свойство: шрифт для значения на контакте.
        /// </summary>
        public Font FontContactValue
        {
            get
            {
                return fontContactValue;
            }
            set
            {
                fontContactValue = value;
            }
        }

        /// <summary>
        /// Свойство: шрифт для имени блока.
        /// </summary>
        public Font FontBlockSystemName
        {
            get
            {
                return fontBlockSystemName;
            }
            set
            {
                fontBlockSystemName = value;
            }
        }

        /// <summary>
        /// Свойство: шрифт для названия программного блока.
        /// </summary>
        public Font FontBlockName
        {
            get
            {
                return fontBlockName;
            }
            set
            {
                fontBlockName = value;
            }
        }

        /// <summary>
        /// Свойство: шрифт для приоритета программного блока.
        /// </summary>
        public Font FontNumberPriorityBlock
        {
            get
            {
                return fontNumberPriorityBlock;
            }
            set
            {
                fontNumberPriorityBlock = value;
            }
        }

        /// <summary>
        /// Свойство: ширина отрисовки блока.
        /// </summary>
        public int WidthPenBlock
        {
            get
            {
                return widthPenBlock;
            }
            set
            {
                // Widths below 1 are raised to 1, so zero or negative widths are never stored.
                if (value < 1)
                {
                    widthPenBlock = 1;
                }
                else
                {
                    widthPenBlock = value;
                }
            }
        }

        /// <summary>
        /// Свойство: ручка для отрисовки связи.
        /// </summary>
        public Pen PenConnections
        {
            get
            {
                return penConnections;
            }
            set
            {
                penConnections = value;
            }
        }

        /// <summary>
        /// Свойство: ручка для отрисовки выделенной связи.
        /// </summary>
        public Pen PenConnectionSelected
        {
            get
            {
                return penConnectionSelected;
            }
            set
            {
                penConnectionSelected = value;
            }
        }

        /// <summary>
        /// Свойство: нужно ли показывать активные связи.
        /// </summary>
        public bool ShowActiveConnections
        {
            get
            {
                return showActiveConnections;
            }
            set
            {
                showActiveConnections = value;
            }
        }

        /// <summary>
        /// Свойство: ручка для отрисовки активной связи.
        /// </summary>
        public Pen PenActiveConnections
        {
            get
            {
                return penActiveConnections;
            }
            set
            {
                penActiveConnections = value;
            }
        }

        /// <summary>
        /// Свойство: ручка для отрисовки верифицированной программы.
        /// </summary>
        public Pen BlockPenVerify
        {
            get
            {
                return blockPenVerify;
            }
            set
            {
                blockPenVerify = value;
            }
        }

        /// <summary>
        /// Свойство: ручка для отрисовки не верифицированной программы.
        /// </summary>
        public Pen BlockPenNotVerify
        {
            get
            {
                return blockPenNotVerify;
            }
            set
            {
                blockPenNotVerify = value;
            }
        }

        /// <summary>
        /// Свойство: тип отображения значений. По умолчанию отображаем на контактах.
        /// </summary>
        public TypeShowValue TypeShowValue
        {
            get
            {
                return typeShowValue;
            }
            set
            {
                typeShowValue = value;
            }
        }

        /// <summary>
        /// Свойство: цвет заливки области.
        /// </summary>
        public Color ColorRegionBackground
        {
            get;
            set;
        }

        /// <summary>
        /// Свойство: цвет рамки области.
        /// </summary>
        public Color ColorRegionLine
        {
            get;
            set;
        }
        #endregion

        #region ПУБЛИЧНЫЕ МЕТОДЫ.

        /// <summary>
        /// Метод для обновления настроек для библиотеки, в соответствии с масштабом.
        /// </summary>
        public void UpdateSettingsByScale(double scaleFactor)
        {
            // Each font is rebuilt from its current name and style with a size derived from the
            // matching default constant and the scale factor.
            float fontBlockSystemNameSize = FBComponentsCommon.GetFloatValueScale(DEFAULT_FONT_BLOCK_SYSTEM_NAME_SIZE, scaleFactor);
            // A new Font replaces the old one; the previous instance is not disposed here.
            this.fontBlockSystemName = new Font(this.fontBlockSystemName.Name, fontBlockSystemNameSize, this.fontBlockSystemName.Style);

            float fontNumberPriorityBlockSize = FBComponentsCommon.GetFloatValueScale(DEFAULT_FONT_BLOCK_PRIORITY_SIZE, scaleFactor);
            this.fontNumberPriorityBlock = new Font(this.fontNumberPriorityBlock.Name, fontNumberPriorityBlockSize, this.fontNumberPriorityBlock.Style);

            float fontBlockNameSize = FBComponentsCommon.GetFloatValueScale(DEFAULT_FONT_BLOCK_NAME_SIZE, scaleFactor);
            this.fontBlockName = new Font(this.fontBlockName.Name, fontBlockNameSize, this.fontBlockName.Style);

            float fontContactNameSize = FBComponentsCommon.GetFloatValueScale(DEFAULT_FONT_CONTACT_NAME_SIZE, scaleFactor);
            this.fontContactName = new Font(this.fontContactName.Name, fontContactNameSize, this.fontContactName.Style);

            float fontContactValueSize = FBComponentsCommon.GetFloatValueScale(DEFAULT_FONT_CONTACT_VALUE_SIZE, scaleFactor);
            this.fontContactValue = new Font(this.fontContactValue.Name, fontContactValueSize, this.fontContactValue.Style);
        }
        #endregion
    }
}
