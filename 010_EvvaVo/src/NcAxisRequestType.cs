namespace EvvaVo
{
    /// <summary>
    /// Тип запроса к осям.
    /// </summary>
    public enum NcAxisRequestType : ushort
    {
        /// <summary>
        /// Не известно.
        /// </summary>
        /// 
        Unknown = 0x0000,

        /// <summary>
        /// Имя оси.
        /// </summary>
        /// 
        AxisName = 0x0001,

        /// <summary>
        /// Тип оси.
        /// </summary>
        /// 
        AxisType = 0x0002,

        /// <summary>
        /// Тип перемещения оси.
        /// </summary>
        /// 
        AxisMotionType = 0x0003,

        /// <summary>
        /// Единица измерения оси.
        /// </summary>
        /// 
        AxisUnitType = 0x0004,

        /// <summary>
        /// Номер канала.
        /// </summary>
        /// 
        AxisChannel = 0x0005,

        /// <summary>
        /// Фактическое положение оси.
        /// </summary>
        /// 
        AxisPosition = 0x0006,

        /// <summary>
        /// Задание положения оси.
        /// </summary>
        /// 
        AxisEndPosition = 0x0007,

        /// <summary>
        /// Фактическая скорость оси.
        /// </summary>
        /// 
        AxisVel = 0x0008,

        /// <summary>
        /// Задание скорости оси.
        /// </summary>
        /// 
        AxisEndVel = 0x0009,

        /// <summary>
        /// Фактическое ускорение оси.
        /// </summary>
        /// 
        AxisAcc = 0x000A,

        /// <summary>
        /// Состояние движения оси.
        /// </summary>
        /// 
        AxisMotionState = 0x000B,

        /// <summary>
        /// Текущее значение скорости для привода.
        /// </summary>
        /// 
        AxisDrVel = 0x000C,

        /// <summary>
        /// Текущее значение положения для привода.
        /// </summary>
        /// 
        AxisDrPosition = 0x000D,

        /// <summary>
        /// Текущее значение положения для энкодера.
        /// </summary>
        /// 
        AxisEncPosition = 0x000E,

        /// <summary>
        /// Координата левого софтового конечника оси.
        /// </summary>
        /// 
        AxisLeftEndPos = 0x000F,

        /// <summary>
        /// Координата правого софтового конечника оси.
        /// </summary>
        /// 
        AxisRightEndPos = 0x0010,

        /// <summary>
        /// Максимально допустимая скорость оси.
        /// </summary>
        /// 
        AxisMaxVel = 0x0011,

        /// <summary>
        /// Установка позиции оси в заданное значение.
        /// </summary>
        /// 
        AxisSetRefPoint = 0x0012,

        /// <summary>
        /// Ось прошла через контрольную точку
        /// системы координат станка.
        /// </summary>
        /// 
        AxisIsRef = 0x0013,

        /// <summary>
        /// Разрешающая способность представления
        /// данных о положении.
        /// </summary>
        /// 
        AxisDiscr = 0x0014,

        /// <summary>
        /// Ось - шпиндель.
        /// </summary>
        /// 
        AxisIsSpindle = 0x0015,

        /// <summary>
        /// Ось - рестовская.
        /// </summary>
        /// 
        AxisIsFeed = 0x0016,

        /// <summary>
        /// Параметры оси.
        /// </summary>
        /// 
        AxisInfo = 0x0017,

        /// <summary>
        /// Параметры оси.
        /// </summary>
        /// 
        AxisInfoEx = 0x0018
    }
}
