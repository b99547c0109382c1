using System.Drawing;
using System.Threading;

namespace GraphPlotter
{
    // настройки внешнего вида
    public class VisualSettings
    {
        // переменная для синхронизации данных
        private Mutex dataMutex = new Mutex();

        /// <summary>
        /// синхронизация данных
        /// </summary>
        public Mutex DataMutex
        {
            // The mutex can be swapped through the setter, so code that is waiting on the old
            // instance does not sync with code using the new one.
            get
            {
                return dataMutex;
            }
            set
            {
                // Replacing the mutex does not dispose the old one.
                dataMutex = value;
            }
        }

        // цвет фона ПНС
        private Color plotterBackColor = Color.FromArgb(239, 243, 249);

        /// <summary>
        /// цвет фона ПНС
        /// </summary>
        public Color PlotterBackColor
        {
            // Colour of the whole plotter background, which is separate from the drawing plane.
            get
            {
                return plotterBackColor;
            }
            set
            {
                plotterBackColor = value;
            }
        }

        // параметры осей
        private AxisSettings axisVisualSettings = new AxisSettings();
        
        /// <summary>
        /// параметры осей
        /// </summary>
        public AxisSettings AxisVisualSettings
        {
            get
            {
                return axisVisualSettings;
            }
            set
            {
                axisVisualSettings = value;
            }
        }

        // параметры координатной сетки
        private GridSettings gridVisualSettings = new GridSettings();

        /// <summary>
        /// параметры координатной сетки
        /// </summary>
        public GridSettings GridVisualSettings
        {
            get
            {
                return gridVisualSettings;
            }
            set
            {
                gridVisualSettings = value;
            }
        }

        // параметры площади для рисования
        private DrawingPlaneSettings drawingPlaneVisualSettings = new DrawingPlaneSettings();

        /// <summary>
        /// параметры площади для рисования
        /// </summary>
        public DrawingPlaneSettings DrawingPlaneVisualSettings
        {
            get
            {
                return drawingPlaneVisualSettings;
            }
            set
            {
                drawingPlaneVisualSettings = value;
            }
        }

        // шрифт для отображения точки
        private Font fontCoordinateHint;

        /// <summary>
        /// шрифт для отображения точки
        /// </summary>
        public Font FontCoordinateHint
        {
            get
            {
                return fontCoordinateHint;
            }
            set
            {
                fontCoordinateHint = value; 
            }
        }

        // цвет для отображения точки
        private Color colorTextCoordinateHint;

        /// <summary>
        /// цвет для отображения точки
        /// </summary>
        public Color ColorTextCoordinateHint
        {
            get
            {
                return colorTextCoordinateHint;
            }
            set
            {
                colorTextCoordinateHint = value;
            }
        }
    }

    // параметры описывающие оси
    public class AxisSettings
    {
        // ручка для отрисовки оси
        private Pen penAxis = new Pen(Color.FromArgb(72, 109, 146), 3);

        /// <summary>
        /// ручка для отрисовки оси
        /// </summary>
        public Pen PenAxis
        {
            get
            {
                return penAxis;
            }
            set
            {
                penAxis = value;
            }
        }

        /// <summary>
        /// цвет кисти осей ПНС
        /// </summary>
        public Color ColorAxis
        {
            // Reads and writes the shared Pen, so this changes every holder of the same PenAxis
            // instance.
            get
            {
                return penAxis.Color;
            }
            set
            {
                penAxis.Color = value;
            }
        }

        // цвет кисти названия оси
        private Color colorNameAxis = Color.FromArgb(0, 51, 102);

        /// <summary>
        /// цвет кисти названия оси
        /// </summary>
        public Color ColorNameAxis
        {
            get
            {
                return colorNameAxis;
            }
            // Used for the axis title text, separately from the colour of the axis line.
            set
            {
                colorNameAxis = value;
            }
        }

        // шрифт для названии осей ПНС
        private Font fontNameAxis = new Font("Arial", 13, FontStyle.Bold);

        /// <summary>
        /// шрифт для названии осей ПНС
        /// </summary>
        public Font FontNameAxis
        {
            get
            {
                return fontNameAxis;
            }
            set
            {
                fontNameAxis = value;
            }
        }

        // шрифт для размерности на осях ПНС
        private Font fontDimensionAxis = new Font("Arial", 9, FontStyle.Regular);

        /// <summary>
        /// шрифт для размерности на осях ПНС
        /// </summary>
        public Font FontDimensionAxis
        {
            get
            {
                return fontDimensionAxis;
            }
            set
            {
                fontDimensionAxis = value;
            }
        }

        /// <summary>
        /// ширина линии оси ПНС
        /// </summary>
        public float WidthLineAxis
        {
            get
            {
                return penAxis.Width;
            }
            // Writes to penAxis directly; assigning a new PenAxis first changes which pen this
            // property affects.
            set
            {
                penAxis.Width = value;
            }
        }
    }

    // параметры описывающие плащадь для рисования
    public class DrawingPlaneSettings
    {
        // ручка для отрисовки границы плащади для рисования
        private Pen penBorder = new Pen(Color.Black, 1);
        
        /// <summary>
        /// ручка для отрисовки границы плащади для рисования
        /// </summary>
        public Pen PenBorder
        {
            get
            {
                return penBorder;
            }
            set
            {
                penBorder = value;
            }
        }

        /// <summary>
        /// цвет границы плащади для рисования
        /// </summary>
        public Color ColorBorder
        {
            get
            {
                return penBorder.Color;
            }
            set
            {
                // Changes the shared penBorder instance in place.
                penBorder.Color = value;
            }
        }
    }

    // параметры описывающие координатную сетку
    public class GridSettings
    {
        // ручка для отрисовки координатной сетки
        private Pen penGrid = new Pen(Color.DarkGray, 1);

        /// <summary>
        /// ручка для отрисовки координатной сетки
        /// </summary>
        public Pen PenGrid
        {
            get
            {
                return penGrid;
            }
            set
            {
                penGrid = value;
            }
        }

        /// <summary>
        /// ширина линии координатной сетки
        /// </summary>
        public float WidthLineGrid
        {
            get
            {
                return penGrid.Width;
            }
            set
            {
                // Same Pen as PenGrid; WidthLineGrid and ColorGrid only work while PenGrid is not
                // null.
                penGrid.Width = value;
            }
        }

        /// <summary>
        /// цвет координатной сетки
        /// </summary>
        public Color ColorGrid
        {
            get
            {
                return penGrid.Color;
            }
            set
            {
                penGrid.Color = value;
            }
        }

        // цвет значений на координатной сетки
        private Color colorValues = Color.FromArgb(72, 109, 146);

        /// <summary>
        /// цвет значений на координатной сетки
        /// </summary>
        public Color ColorValues
        {
            get
            {
                return colorValues;
            }
            set
            {
                colorValues = value;
            }
        }

        // шрифт для размерности на координатной сетки
        private Font fontValues = new Font("Arial", 8, FontStyle.Regular);

        /// <summary>
        /// шрифт для размерности на координатной сетки
        /// </summary>
        public Font FontValues
        {
            get
            {
                return fontValues;
            }
            set
            {
                fontValues = value;
            }
        }
    }
}
