/*
 * Exposes the simulation settings of a virtual drive. These are the probe trigger percentage,
 * automatic limit handling, ready time, initial position, external encoder offset, position and
 * velocity noise, and the zero-switch window. Most quantities appear twice: a raw property in
 * drive units and a Dbl-prefixed twin in axis units. Each pair reads and writes the same field of
 * the drive entry at _index in NcMachParam_t, so editing either one changes both. The twins
 * multiply by the drive's GetPosDiscr(true) or GetVelDiscr(true) factor on read, and divide and
 * round to the nearest integer on write. Only the axis-unit setters skip writes during data
 * loading, and most of them log exceptions through Logger instead of letting them escape.
 */
using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Описывает данные виртуального привода
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)] 
    public class VirtDriveParamHolder
    {
        /// <summary>
        ///  Индекс привода
        /// </summary>
        protected int _index;
        /// <summary>
        /// Указатель на экземпляр класса описывающего параметры системы управления
        /// </summary>
        protected MachParamData _MachParamData;
        /// <summary>
        /// Указатель на полезные фукнции ядра
        /// </summary>
        protected INcFunctions _iNcFunctions = null;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="MachParamData">Указатель на экземпляр класса описывающего параметры системы управления</param>
        /// <param name="index">Индекс привода</param>
        public VirtDriveParamHolder(MachParamData MachParamData, int index)
        {
            // The same index is later used both in DriveMachParam and in DataHolder.Drives, so the
            // Dbl properties depend on both arrays describing the same drive at that position.
            _MachParamData = MachParamData;
            _index = index;
            // Server functions are captured only when both MachParamData and its Server exist;
            // otherwise the reference stays null.
            if (_MachParamData != null && _MachParamData.Server != null)
                _iNcFunctions = _MachParamData.Server.NcFunctions;
        }

        /// <summary>
        /// Процент от перемещения в кадре, определяющий срабатывание датчика касания
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Процент срабатывания датчика касания"),
       Description("Процент от перемещения в кадре, определяющий срабатывание датчика касания. Новое значение применяется при загрузке ядра.")]
        [PropertyOrder(10)]
        public byte VirtProbeDistPercent
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_v_probe_dist_percent;
            }
            set
            {
                // Values above 100 are clamped, so 150 is stored as 100. The byte type already
                // excludes negative values.
                if (value > 100)
                    value = 100;
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_v_probe_dist_percent = value;
            }
        }

        /// <summary>
        /// Если true, то виртуальный привод сам проверяет пределы перемещения и выставляет флаги концеввых выключателей
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Флаг автоматической обработки пределов перемещения"),
       Description("Если true, то виртуальный привод сам проверяет пределы перемещения и выставляет флаги концеввых выключателей. Новое значение применяется при загрузке ядра.")]
        [PropertyOrder(20)]
        public bool VirtAutoHandleLimits
        {
            get
            {
                // Any non-zero byte reads as true. Writes only ever store 1 or 0.
                if (_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_v_auto_handle_limits == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value)
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_v_auto_handle_limits = 1;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_v_auto_handle_limits = 0;
            }
        }

        /// <summary>
        /// Время готовности привода в секундах
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Время готовности"),
       Description("Время готовности привода в секундах. Новое значение применяется при загрузке ядра.")]
        [PropertyOrder(30)]
        public UInt16 VirtReadyTimeSec
        {
            get
            {
                // Stored as a 16-bit unsigned value, so it ranges from 0 to 65535 seconds with no
                // further checks.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint16_v_ready_time_sec;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint16_v_ready_time_sec = value;
            }
        }

        /// <summary>
        /// Начальное положение привода
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Начальное положение"),
       Description("Начальное положение привода в единицах привода. Новое значение применяется при загрузке ядра.")]
        [PropertyOrder(40)]
        public int VirtInitPos
        {
            get
            {
                // Raw start position in drive discretes. DblVirtInitPos reads and writes the same
                // field.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].sint32_v_init_pos;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].sint32_v_init_pos = value;
            }
        }
        /// <summary>
        /// Начальное положение привода
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Начальное положение, ед. оси"),
       Description("Начальное положение привода в единицах оси. Новое значение применяется при загрузке ядра."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(41)]
        // ReSharper disable once InconsistentNaming
        public double DblVirtInitPos
        {
            get
            {
                // Axis units are discretes multiplied by GetPosDiscr(true). For example, 200
                // discretes with a factor of 0.005 read as 1.0.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].sint32_v_init_pos * _MachParamData.DataHolder.Drives[_index].GetPosDiscr(true);
            }
            set
            {
                // Dropped while DataLoadInProgress is true, so during loading only the raw
                // VirtInitPos setter can change this field.
                if (_MachParamData.DataLoadInProgress) return;
                // Any exception raised here, for example while looking up the drive holder, is
                // logged. The setter then returns and leaves the stored value unchanged.
                try
                {
                    double dTemp1, dTemp2;
                    dTemp1 = value/_MachParamData.DataHolder.Drives[_index].GetPosDiscr(true);
                    // Rounds to the nearest discrete, with exact halves going down. With a factor
                    // of 0.5, 0.75 gives 1.5 and Ceiling(1.0) stores 1.
                    dTemp2 = Math.Ceiling(dTemp1 - 0.5);
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].sint32_v_init_pos = (int)dTemp2;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return;
                }
            }
        }

        /// <summary>
        /// Смещение внешнего энкодера
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Смещение внешнего энкодера"),
       Description("Смещение внешнего энкодера в единицах привода. Новое значение применяется при загрузке ядра.")]
        [PropertyOrder(50)]
        public int VirtExtEncShift
        {
            get
            {
                // Raw encoder offset in drive units, shared with DblVirtExtEncShift.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].sint32_v_ext_enc_shift;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].sint32_v_ext_enc_shift = value;
            }
        }

        /// <summary>
        /// Смещение внешнего энкодера
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Смещение внешнего энкодера, ед. оси"),
       Description("Смещение внешнего энкодера в единицах оси. Новое значение применяется при загрузке ядра."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(51)]
        // ReSharper disable once InconsistentNaming
        public double DblVirtExtEncShift
        {
            get
            {
                // Converted with the position factor, in the same way as DblVirtInitPos.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].sint32_v_ext_enc_shift * _MachParamData.DataHolder.Drives[_index].GetPosDiscr(true);
            }
            set
            {
                // Same guard, rounding and logging as DblVirtInitPos. A negative offset keeps its
                // sign: -0.75 with a factor of 0.5 gives -1.5, and Ceiling(-2.0) stores -2.
                if (_MachParamData.DataLoadInProgress) return;
                try
                {
                    double dTemp1, dTemp2;
                    dTemp1 = value / _MachParamData.DataHolder.Drives[_index].GetPosDiscr(true);
                    dTemp2 = Math.Ceiling(dTemp1 - 0.5);
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].sint32_v_ext_enc_shift = (int)dTemp2;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return;
                }
            }
        }

        /// <summary>
        /// Шум текущей позиции привода
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Шум текущей позиции привода"),
       Description("Шум текущей позиции привода в единицах привода. Новое значение применяется при загрузке ядра.")]
        [PropertyOrder(60)]
        public uint VirtPosNoise
        {
            get
            {
                // Raw position noise in drive units, shared with DblVirtPosNoise.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_pos_noise;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_pos_noise = value;
            }
        }

        /// <summary>
        /// Шум текущей позиции привода
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Шум текущей позиции привода, ед. оси"),
       Description("Шум текущей позиции привода в единицах оси. Новое значение применяется при загрузке ядра."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(61)]
        // ReSharper disable once InconsistentNaming
        public double DblVirtPosNoise
        {
            get
            {
                // Converted with the position factor, like the other positional twins.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_pos_noise * _MachParamData.DataHolder.Drives[_index].GetPosDiscr(true);
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                // The sign is dropped before conversion, so -1.25 and 1.25 store the same noise
                // value.
                double dTemp = value;
                if (dTemp < 0.0)
                    dTemp = -dTemp;
                try
                {
                    double dTemp1, dTemp2;
                    dTemp1 = dTemp / _MachParamData.DataHolder.Drives[_index].GetPosDiscr(true);
                    dTemp2 = Math.Ceiling(dTemp1 - 0.5);
                    // With a factor of 0.5, 1.25 gives 2.5 and Ceiling(2.0) stores 2. Any
                    // exception from the lookup or conversion is logged and nothing is written.
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_pos_noise = (uint)dTemp2;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return;
                }
            }
        }

        /// <summary>
        /// Шум текущей скорости привода
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Шум текущей скорости привода"),
       Description("Шум текущей скорости привода в единицах привода. Новое значение применяется при загрузке ядра.")]
        [PropertyOrder(70)]
        public uint VirtVelNoise
        {
            get
            {
                // Raw velocity noise in drive units, shared with DblVirtVelNoise.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_vel_noise;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_vel_noise = value;
            }
        }

        /// <summary>
        /// Шум текущей скорости привода
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Шум текущей скорости привода, ед. оси"),
       Description("Шум текущей скорости привода в единицах оси. Новое значение применяется при загрузке ядра."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(71)]
        // ReSharper disable once InconsistentNaming
        public double DblVirtVelNoise
        {
            get
            {
                // Unlike the other Dbl properties in this class, this one is scaled by
                // GetVelDiscr(true) instead of the position factor.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_vel_noise * _MachParamData.DataHolder.Drives[_index].GetVelDiscr(true);
            }
            set
            {
                // Skipped during loading. Otherwise the value is divided by the velocity factor
                // and rounded to the nearest unit, with halves going down. No try/catch surrounds
                // this conversion, so an exception from the drive lookup reaches the caller.
                if (_MachParamData.DataLoadInProgress) return;
                double dTemp1, dTemp2;
                dTemp1 = value / _MachParamData.DataHolder.Drives[_index].GetVelDiscr(true);
                dTemp2 = Math.Ceiling(dTemp1 - 0.5);
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_vel_noise = (uint)dTemp2;
            }
        }

        /// <summary>
        /// Окно встроенного однооборотного датчика нуля (половина ширины)
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Окно однооборотного датчика нуля привода"),
       Description("Окно встроенного однооборотного датчика нуля в единицах привода (половина ширины). Действует при ненулевом значении окна и нулевом номере датчика нуля. Новое значение применяется при загрузке ядра.")]
        [PropertyOrder(80)]
        public uint VirtZeroSwitchWidth
        {
            get
            {
                // Raw half-width of the zero window in drive units. According to the description,
                // it takes effect only when it is non-zero and the zero-sensor number is zero.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_zero_switch_width;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_zero_switch_width = value;
            }
        }

        /// <summary>
        /// Окно встроенного однооборотного датчика нуля (половина ширины)
        /// </summary>
        [CategoryAttribute("Параметры виртуального привода"), DisplayName("Окно однооборотного датчика нуля привода, ед. оси"),
       Description("Окно встроенного однооборотного датчика нуля в единицах оси (половина ширины). Действует при ненулевом значении окна и нулевом номере датчика нуля. Новое значение применяется при загрузке ядра."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(81)]
        // ReSharper disable once InconsistentNaming
        public double DblVirtZeroSwitchWidth
        {
            get
            {
                // Axis units via the position factor; with a factor of 0.5, a half-width of 3
                // reads as 1.5.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_zero_switch_width * _MachParamData.DataHolder.Drives[_index].GetPosDiscr(true);
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                // The sign is dropped, as in DblVirtPosNoise, before dividing and rounding.
                // Exceptions are logged and nothing is written.
                double dTemp = value;
                if (dTemp < 0.0)
                    dTemp = -dTemp;
                try
                {
                    double dTemp1, dTemp2;
                    dTemp1 = dTemp / _MachParamData.DataHolder.Drives[_index].GetPosDiscr(true);
                    dTemp2 = Math.Ceiling(dTemp1 - 0.5);
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_v_zero_switch_width = (uint)dTemp2;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return;
                }
            }
        }

        /// <summary>
        /// Выдаёт строковое представление класса
        /// </summary>
        /// <returns>Строковое представление класса</returns>
        public override string ToString()
        {
            // Fixed caption without any parameter values.
            return "Параметры виртуального привода";
        }

    }
}
