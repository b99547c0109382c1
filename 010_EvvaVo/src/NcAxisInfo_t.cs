using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Структура, содержащая параметры для поступательных и вращательных осей.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct NcAxisInfo_t
    {
        /// <summary>
        /// Дискретность положения.
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Положение</description>
        /// <param name="value">Дискретность.</param>
        /// <model>
        /// <model_unit_of_dimension dims="m*rad" />
        /// </model>
        /// <remarks></remarks>
        /// 
        [MarshalAs(UnmanagedType.R8)]
        public double axisPosDiscr;

        /// <summary>
        /// Дискретность скорости.
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Скорость</description>
        /// <param name="value">Дискретность.</param>
        /// <model>
        /// <model_unit_of_dimension dims="m/s^1*rad/s^1" />
        /// </model>
        /// <remarks></remarks>
        /// 
        [MarshalAs(UnmanagedType.R8)]
        public double axisVelDiscr;

        /// <summary>
        /// Дискретность ускорения.
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Ускорение</description>
        /// <param name="value">Дискретность.</param>
        /// <model>
        /// <model_unit_of_dimension dims="m*s^2*rad*s^2" />
        /// </model>
        /// <remarks></remarks>
        /// 
        [MarshalAs(UnmanagedType.R8)]
        public double axisAccDiscr;

        /// <summary>
        /// Максимальная скорость оси.
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Максимальная скорость оси.</description>
        /// <param name="value">Скорость оси.</param>
        /// <model>
        /// <model_unit_of_dimension dims="m/s" />
        /// </model>
        /// <remarks></remarks>
        /// 
        [MarshalAs(UnmanagedType.R8)]
        public double axisMaxJogVel;

        /// <summary>
        /// Максимальная скорость оси (в режиме ускоренных перемещений).
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Максимальная скорость оси (в режиме ускоренных перемещений).</description>
        /// <param name="value">Скорость оси.</param>
        /// <model>
        /// <model_unit_of_dimension dims="m/s" />
        /// </model>
        /// <remarks></remarks>
        /// 
        [MarshalAs(UnmanagedType.R8)]
        public double axisMaxJogVelAccelerated;

        /// <summary>
        /// Максимальное ускорение оси.
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Максимальное ускорение оси.</description>
        /// <param name="value">Ускорение оси.</param>
        /// <model>
        /// <model_unit_of_dimension dims="m*s^2;rad/s^2" />
        /// </model>
        /// <remarks></remarks>
        /// 
        [MarshalAs(UnmanagedType.R8)]
        public double axisMaxJogAccel;

        /// <summary>
        /// Импульсный шаг по умолчанию для оси.
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Импульсный шаг по умолчанию для оси.</description>
        /// <param name="value">Шаг перемещения.</param>
        /// <remarks>Единица измерения [м] или [рад], смотрите свойства устройства оси (шпинделя).</remarks>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint axisDefaultImpJogValue;

        /// <summary>
        /// Непрерывный шаг по умолчанию для оси.
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Непрерывный шаг по умолчанию для оси.</description>
        /// <param name="value">Шаг перемещения.</param>
        /// <remarks>Единица измерения [м] или [рад], смотрите свойства устройства оси (шпинделя).</remarks>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint axisDefaultContJogValue;

        /// <summary>
        /// Импульсный шаг с акселератором по умолчанию для оси.
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Импульсный шаг с акселератором по умолчанию для оси.</description>
        /// <param name="value">Шаг перемещения.</param>
        /// <remarks>Единица измерения [м] или [рад], смотрите свойства устройства оси (шпинделя).</remarks>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint axisDefaultAccImpJogValue;

        /// <summary>
        /// Непрерывный шаг с акселератором по умолчанию для оси.
        /// </summary>
        /// <category>1 Конфигурация</category>
        /// <description>Непрерывный шаг с акселератором по умолчанию для оси.</description>
        /// <param name="value">Шаг перемещения.</param>
        /// <remarks>Единица измерения [м] или [рад], смотрите свойства устройства оси (шпинделя).</remarks>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint axisDefaultAccContJogValue;
    }
}
