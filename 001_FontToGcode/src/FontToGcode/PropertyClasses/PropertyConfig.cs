/*
 * Holds the settings for a generated engraving NC program: a safety block, tool number, plane,
 * start point, feed rate, spindle speed, safe distance, depth and whether to emit M30. The values
 * are edited through a Windows Forms property grid. Attributes set each property's category,
 * visible name, help text and position. The private fields at the end supply the defaults a new
 * instance starts with.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;

namespace FontToGcode.PropertyClasses
{
    /// <summary>
    /// PropertySorter serves as the type converter, and PropertyOrder numbers the properties 1 to 9
    /// for it; RefreshProperties.All makes a property grid re-read every value after any single
    /// edit.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    internal class PropertyConfig : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        /// <summary>
        /// Compares with the type's default equality comparer, so setting an equal value returns
        /// false and raises no event; only a real change is stored and announced.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            // The field is assigned before notifying, so handlers that read the property already
            // see the new value.
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        [Browsable(true)]
        [Category("Управляющая программа")]
        [Description("Строка безопасности, котороя вставляется в начале УП")]
        [DisplayName("Строка безопасности")]
        [PropertyOrder(1)]
        public string SafeNCBlock
        {
            get => strSafeNCBlock;
            set => strSafeNCBlock = value;
        }

        [Browsable(true)]
        [Category("Управляющая программа")]
        [Description("Номер инструмента для обработки")]
        [DisplayName("Инструмент Т")]
        [PropertyOrder(2)]
        public uint ToolNumber
        {
            get => nToolNumber;
            set => nToolNumber = value;
        }

        [Browsable(true)]
        [Category("Управляющая программа")]
        [DisplayName("Плоскость")]
        [Description("Плоскость гравировки")]
        [PropertyOrder(3)]
        [TypeConverter(typeof(enPlane))]
        public enPlane Plane
        {
            get => thePlane;
            set => thePlane = value;
        }

        [Browsable(true)]
        [Description("Начальная точка в плоскости")]
        [Category("Управляющая программа")]
        [DisplayName("Начальная точка")]
        [PropertyOrder(4)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public StartPlanePointProperty StartPlanePoint
        {
            get => startPlanePoint;
            set => startPlanePoint = value;
        }

        [Browsable(true)]
        [Category("Управляющая программа")]
        [Description("Рабочая подача при гравировке")]
        [DisplayName("Рабочая подача")]
        [PropertyOrder(5)]
        [TypeConverter(typeof(SOLBENOR_DoubleConverter))]
        public double WrkFeedrate
        {
            get => dWrkFeedrate;
            set => dWrkFeedrate = value;
        }

        [Browsable(true)]
        [Category("Управляющая программа")]
        [Description("Рабочие обороты шпинделя при гравировке")]
        [DisplayName("Рабочие обороты шпинделя")]
        [PropertyOrder(6)]
        [TypeConverter(typeof(SOLBENOR_DoubleConverter))]
        public double WrkSeedrate
        {
            get => dWrkSeedrate;
            set => dWrkSeedrate = value;
        }

        [Browsable(true)]
        [Category("Управляющая программа")]
        [Description("Расстояние до безопасной плоскости для отвода и перемещения инструмента")]
        [DisplayName("Безопасное расстояние")]
        [PropertyOrder(7)]
        public double SafeN
        {
            get => dSafeN;
            set => dSafeN = value;
        }

        [Browsable(true)]
        [Category("Управляющая программа")]
        [Description("Глубина гравировки")]
        [DisplayName("Глубина")]
        [PropertyOrder(8)]
        public double DeptN
        {
            get => dDeptN;
            set => dDeptN = value;
        }

        [Browsable(true)]
        [Category("Управляющая программа")]
        [Description("Генерировать M30 для управляющих программ (или нет для подпрограмм)")]
        [DisplayName("Генерировать M30")]
        [PropertyOrder(9)]
        public bool Generate_M30
        {
            get => blGenerate_M30;
            set => blGenerate_M30 = value;
        }

        /// <summary>
        /// Default safety block written at the start of the program; the grid lets the user replace
        /// the whole string.
        /// </summary>
        private string strSafeNCBlock = "G17 G90 G15 G191 G71 G72 G172 G272 G94 G97 G49 G40 G00 G80 G98 G53 G153 G193 G64 BRISK CUT2DF // Строка безопасности";

        /// <summary>
        /// Tool numbers default to 1; being uint, a negative tool number cannot be stored.
        /// </summary>
        private uint nToolNumber = 1;
        private enPlane thePlane = enPlane.G17;
        /// <summary>
        /// Each configuration gets its own start point with both plane coordinates at 0.0; the
        /// setter swaps in a different instance rather than copying values.
        /// </summary>
        private StartPlanePointProperty startPlanePoint = new StartPlanePointProperty() { StartF = 0.0, StartG = 0.0 };

        /// <summary>
        /// Defaults are a 1500 working feed rate and 3000 spindle speed.
        /// </summary>
        private double dWrkFeedrate = 1500.0;
        private double dWrkSeedrate = 3000.0;
        /// <summary>
        /// Safe distance defaults to 1.0 and depth to -0.25, so the two start on opposite sides of
        /// zero.
        /// </summary>
        private double dSafeN = 1.0;
        private double dDeptN = -0.25;

        /// <summary>
        /// M30 is emitted by default; per the property's description it is turned off when
        /// generating subprograms.
        /// </summary>
        private bool blGenerate_M30 = true;
    }
}
