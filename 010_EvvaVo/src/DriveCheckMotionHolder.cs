using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Класс для работы со свойствами контроля движения приводов PC-NC системы.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DriveCheckMotionHolder
    {
        #region I. Параметры конструкторов
        /// <summary>
        /// Конструктор класса DriveCheckMotionHolder. Создает объект класса для контроля движения.
        /// </summary>
        /// <param name="MachParamData">Объект класса для загрузки/выгрузки станочных параметров CNC, чтобы читать/записывать значения.</param>
        /// <param name="index">Номер привода.</param>
        public DriveCheckMotionHolder(MachParamData MachParamData, int index)
        {
            // One instance edits check_motion_params of a single drive, selected by the index.
            _MachParamData = MachParamData;
            _index = index;

            // The driver interface is stored here but no property below uses it. All edits go to
            // the parameter block only.
            if (_MachParamData != null && _MachParamData.Server != null)
            {
                _iNcFunctions = _MachParamData.Server.NcFunctions;
            }
        } //DriveCheckMotionHolder
        #endregion


        #region Windows-Свойства
        /// <summary>
        /// Возвращает или задает постоянную времени фильтра рассогласования по позиции, мс.
        /// </summary>
        [DisplayName("Фильтр позиции, мс")]
        [Description("Постоянная времени фильтра рассогласования по позиции.")]
        [PropertyOrder(1)]
        public UInt32 PosFilterTimeMs
        {
            get
            {
                // Stored in microseconds and shown in whole milliseconds, truncating: 1500 µs
                // shows as 1 ms, and writing 1 back stores 1000 µs.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.pos_time_const_mks / 1000;
            }
            set
            {
                // Unchecked UInt32 multiplication: values above 4294967 ms wrap around instead of
                // failing.
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.pos_time_const_mks = value * 1000;
            }
        }

        /// <summary>
        /// Возвращает или задает допуск отклонения от задаваемой позиции в дискретах привода; 
        /// если 0 - параметр игнорируется.
        /// </summary>
        [DisplayName("Допуск отклонения, дискр.")]
        [Description("Допуск отклонения от задаваемой позиции в дискретах привода; если 0 - параметр игнорируется.")]
        [PropertyOrder(2)]
        public UInt32 PosTolerance
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.pos_tolerance;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.pos_tolerance = value;
            }
        }

        /// <summary>
        /// Возвращает или задает допуск отклонения от задаваемой позиции в единицах оси; 
        /// если 0 - параметр игнорируется.
        /// </summary>
        [DisplayName("Допуск отклонения, ед. оси")]
        [Description("Допуск отклонения от задаваемой позиции в единицах оси; если 0 - параметр игнорируется.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(3)]
        public double MaxDeltaPos
        {
            get
            {
                // Converts drive increments to axis units. With 0.001 per increment, a tolerance
                // of 25 shows as 0.025.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.pos_tolerance
                  * _MachParamData.DataHolder.Drives[_index].GetPosDiscr(true);
            }
            set
            {
                // Writes are ignored while data is loading, presumably to keep the increment value
                // stored in the block from being recomputed from a value converted with a
                // not-yet-loaded scale.
                if (_MachParamData.DataLoadInProgress) return;

                // The sign is dropped because a tolerance is a magnitude.
                if (value < 0) value = -value;
                // Ceiling(x − 0.5) rounds to the nearest increment with halves going down. With
                // 0.001 per increment, 0.0025 becomes 2 and 0.0026 becomes 3. A zero scale gives
                // infinity before the cast.
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.pos_tolerance
                  = (UInt32)Math.Ceiling(value / _MachParamData.DataHolder.Drives[_index].GetPosDiscr(true) - 0.5);
            }
        }

        /// <summary>
        /// Возвращает или задает постоянную времени фильтра рассогласования по скорости, мс.
        /// </summary>
        [DisplayName("Фильтр скорости, мс")]
        [Description("Постоянная времени фильтра рассогласования по скорости, мс.")]
        [PropertyOrder(4)]
        public UInt32 VelFilterTimeMs
        {
            get
            {
                // Same µs-to-ms truncation as the position filter.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_time_const_mks / 1000;
            }
            set
            {
                // Same unchecked ×1000 wraparound as the position filter.
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_time_const_mks = value * 1000;
            }
        }

        /// <summary>
        /// Возвращает или задает допуск скорости в дискретах привода; если 0 - параметр игнорируется.
        /// </summary>
        [DisplayName("Допуск скорости, дискр.")]
        [Description("Допуск скорости в дискретах привода; если 0 - параметр игнорируется.")]
        [PropertyOrder(5)]
        public UInt32 VelTolerance
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_tolerance;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_tolerance = value;
            }
        }

        /// <summary>
        /// Возвращает или задает допуск скорости в единицах оси; 
        /// если 0 - параметр игнорируется.
        /// </summary>
        [DisplayName("Допуск скорости, ед. оси")]
        [Description("Допуск скорости в единицах оси; если 0 - параметр игнорируется.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(6)]
        public double MaxVelDblRun
        {
            get
            {
                // Converts drive velocity increments to axis units using the drive's velocity
                // scale.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_tolerance
                  * _MachParamData.DataHolder.Drives[_index].GetVelDiscr(true);
            }
            set
            {
                // Skipped during loading, like MaxDeltaPos, so the stored increment value stays as
                // loaded.
                if (_MachParamData.DataLoadInProgress) return;

                double tmpVal = value / _MachParamData.DataHolder.Drives[_index].GetVelDiscr(true);

                // A negative result is stored as 1 increment, not mirrored as MaxDeltaPos does. It
                // therefore never becomes 0, which would mean the tolerance is ignored.
                if (tmpVal < 0)
                {
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_tolerance = 1;

                }
                else
                {
                    // Rounds to the nearest increment with halves going down. For example, 2.5
                    // becomes 2 and 2.6 becomes 3.
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_tolerance
                      = (UInt32)Math.Ceiling(tmpVal - 0.5);
                }
            }
        }

        /// <summary>
        /// Возвращает или задает дополнительный допуск скорости в процентах от командного значения.
        /// </summary>
        [DisplayName("Дополнительный допуск скорости, %")]
        [Description("Дополнительный допуск скорости в процентах от командного значения.")]
        [PropertyOrder(7)]
        public byte VelAddTolerancePercent
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_tolerance_percent;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_tolerance_percent = value;
            }
        }

        /// <summary>
        /// Возвращает или задает вид сравнения скорости при определении достижения 
        /// заданного значения.
        /// </summary>
        [DisplayName("Вид сравнения скорости")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [Description("Вид сравнения скорости при определении достижения заданного значения.")]
        [PropertyOrder(8)]
        public CheckMotionDriveVelKinds VelCompareKind
        {
            get
            {
                // An undefined stored byte is shown as Skip, so the grid never displays a value
                // with no name. The stored byte itself is not changed.
                if (!Enum.IsDefined(typeof(CheckMotionDriveVelKinds),
                  (CheckMotionDriveVelKinds)_MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_compare_kind))
                {
                    return CheckMotionDriveVelKinds.Skip;
                }

                return (CheckMotionDriveVelKinds)_MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_compare_kind;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.vel_compare_kind = (byte)value;
            }
        }

        /// <summary>
        /// Возвращает или задает постоянную времени фильтра рассогласования по моменту, мс.
        /// </summary>
        [DisplayName("Фильтр момента, мс")]
        [Description("Постоянная времени фильтра рассогласования по моменту, мс.")]
        [PropertyOrder(9)]
        public UInt32 TorqFilterTimeMs
        {
            get
            {
                // Same µs-to-ms truncation as the other filters.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.torq_time_const_mks / 1000;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.torq_time_const_mks = value * 1000;
            }
        }

        /// <summary>
        /// Возвращает или задает допуск момента в дискретах привода; если 0 - параметр игнорирутся.
        /// Для виртуальных приводов 10 000 дискр. = 100 %.
        /// </summary>
        [DisplayName("Допуск момента, дискр.")]
        [Description("Допуск момента в дискретах привода; если 0 - параметр игнорируется. Для виртуальных приводов 10 000 дискр. = 100 %.")]
        [PropertyOrder(10)]
        public UInt32 TorqTolerance
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.torq_tolerance;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.torq_tolerance = value;
            }
        }

        /// <summary>
        /// Возвращает или задает разрешение контроля движения. Если false, то контроль 
        /// движения не действует (используется при отладке).
        /// </summary>
        [PropertyOrder(11)]
        [DisplayName("Разрешить контроль движения")]
        [Description("Если false, то контроль движения не действует (используется при отладке).")]
        public bool EnableEmStop
        {
            get
            {
                // Any nonzero byte reads as enabled.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.enable_emerg_stop != 0;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.enable_emerg_stop
                  = (byte)(value != false ? 1 : 0);
            }
        }

        /// <summary>
        /// Возвращает или задает резерв.
        /// </summary>
        [PropertyOrder(12)]
        [Browsable(false)]
        public byte Reserve1
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.reserve1;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].check_motion_params.reserve1 = value;
            }
        }
        #endregion


        #region Методы преобразования
        /// <summary>
        /// Метод преобразования.
        /// </summary>
        /// <returns>Строка - название класса.</returns>
        public override string ToString()
        {
            string txt = "Контроль движения привода ";
            if (EnableEmStop)
            {
                // Reported as off unless at least one check is active, even when the master switch
                // is on. A zero tolerance or Skip counts as inactive.
                if (PosTolerance == 0 && VelCompareKind == CheckMotionDriveVelKinds.Skip
                  && TorqTolerance == 0)
                {
                    txt += "отключен";
                }
                else
                {
                    txt += "разрешён (";
                    if (PosTolerance != 0) txt += "позиция ";
                    if (VelCompareKind != CheckMotionDriveVelKinds.Skip) txt += "скорость ";
                    if (TorqTolerance != 0) txt += "момент";
                    txt += ")";
                }
            }
            else
            {
                txt += "отключен";
            }

            return txt;
        } //ToString
        #endregion


        #region Защищенные свойства
        /// <summary>
        /// Номер привода, доступ к свойствам которого предоставляет данный класс.
        /// </summary>
        protected int _index;
        #endregion

        #region Объекты других классов
        /// <summary>
        /// Объект класса для загрузки/выгрузки станочных параметров CNC, чтобы читать/записывать значения.
        /// </summary>
        protected MachParamData _MachParamData;

        /// <summary>
        /// Интерфейс для доступа к функциям драйвера.
        /// </summary>
        protected INcFunctions _iNcFunctions;
        #endregion
    } //DriveCheckMotionHolder
}
