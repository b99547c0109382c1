using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Класс для конфигурации концевых выключателей и датчиков приводов.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DriveSwitchFlagsHolder
    {
        #region I. Параметры конструкторов
        /// <summary>
        /// Конструктор класса DriveSwitchFlagsHolder. Создает объект класса для конфигурации.
        /// </summary>
        /// <param name="MachParamData">Объект класса для загрузки/выгрузки станочных параметров CNC, чтобы читать/записывать значения.</param>
        /// <param name="index">Номер привода.</param>
        /// <param name="physSwitches">True, если информация берется из группы параметров "Физические концевые выключатели".</param>
        public DriveSwitchFlagsHolder(MachParamData MachParamData, int index, bool physSwitches)
        {
            // The same class serves two flag bytes of the drive. The choice between them is fixed
            // at construction through physSwitches.
            _MachParamData = MachParamData;
            _index = index;
            _physSwitches = physSwitches;

            // The driver interface stays null without a server. Only ExecuteDrvCommand needs it,
            // and it then returns GenericError, while the flag properties still work on the
            // parameter block.
            if (_MachParamData != null && _MachParamData.Server != null)
            {
                _iNcFunctions = _MachParamData.Server.NcFunctions;
            }
        } //DriveSwitchFlagsHolder
        #endregion


        #region V. Сисемные методы
        /// <summary>
        /// Возвращает флаги концевых выключачтелей.
        /// </summary>
        /// <param name="flags">Флаги концевых выключателей.</param>
        /// <returns>Код ошибки.</returns>
        public ErrorCodes GetFlags(ref DriveSwitchFlags flags)
        {
            try
            {
                // Any exception from reading the drive entry, such as a bad index, becomes
                // GenericError. Callers then treat every flag as off.
                if (_physSwitches)
                {
                    flags = (DriveSwitchFlags)_MachParamData._NcMachParam_t.DriveMachParam[_index].physSwitchFlags;
                }
                else
                {
                    flags = (DriveSwitchFlags)_MachParamData._NcMachParam_t.DriveMachParam[_index].onSwitchFlags;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        } // GetFlags


        /// <summary>
        /// Выполняет команду драйвера SERCOS для конфигурации.
        /// </summary>
        /// <param name="flags">Флаги концевых выключателей.</param>
        /// <returns>Код ошибки.</returns>
        protected ErrorCodes ExecuteDrvCommand(DriveSwitchFlags flags)
        {
            if (_iNcFunctions == null) return ErrorCodes.GenericError;

            // This sends the whole flag byte, not a single flag, to the SERCOS driver for this
            // drive.
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();

            if (_physSwitches)
            {
                cmd.Command = DriveCmdCodes.SetPhysSwitchFlags;
            }
            else
            {
                cmd.Command = DriveCmdCodes.SetOnSwitchFlags;
            }

            cmd.DriveIndex = (UInt16)_index;
            // The payload is a single byte holding the flags, matching the byte fields in the
            // block.
            cmd.Size = 1;
            cmd.Data[0] = (byte)flags;

            ErrorCodes retCode = ErrorCodes.NoError;
            retCode = _iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd);

            // A driver-level failure and a SERCOS command error are both checked. The block is
            // written only if both succeed, so it never records flags the drive rejected.
            if (retCode != ErrorCodes.NoError) return retCode;
            if (cmd.CmdErrorCode != DriveCmdErrorCodes.NoError) return ErrorCodes.GenericError;

            if (_physSwitches)
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].physSwitchFlags = (byte)flags;
            }
            else
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].onSwitchFlags = (byte)flags;
            }

            return ErrorCodes.NoError;
        } //ExecuteDrvCommand


        /// <summary>
        /// Возвращает флаг концевого выключателя.
        /// </summary>
        /// <param name="flag">Флаг концевого выключателя.</param>
        /// <returns>Значение флага.</returns>
        protected bool GetLimitSwitch(DriveSwitchFlags flag)
        {
            DriveSwitchFlags flags = DriveSwitchFlags.None;
            // A failed read is shown as false rather than raising an error in the grid.
            if (GetFlags(ref flags) != ErrorCodes.NoError) return false;
            // All bits of the given flag must be set. A mask of several bits is true only when
            // every bit is set.
            if ((flags & flag) == flag) return true;
            else return false;
        } // GetLimitSwitch


        /// <summary>
        /// Задает значение флага концевого выключателя.
        /// </summary>
        /// <param name="flag">Флаг концевого выключателя.</param>
        /// <param name="value">Значение флага.</param>
        protected void SetLimitSwitch(DriveSwitchFlags flag, bool value)
        {
            DriveSwitchFlags flags = DriveSwitchFlags.None;
            // If the current flags cannot be read, the change is dropped without notice, so other
            // bits are never overwritten with a guess.
            if (GetFlags(ref flags) != ErrorCodes.NoError) return;

            // Read-modify-write keeps all other flags in the byte unchanged.
            if (value)
            {
                flags |= flag;
            }
            else
            {
                flags &= ~flag;
            }

            // Only the parameter block is changed here. Nothing is sent to the drive, unlike
            // ExecuteDrvCommand.
            if (_physSwitches)
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].physSwitchFlags = (byte)flags;
            }
            else
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].onSwitchFlags = (byte)flags;
            }
        } //SetLimitSwitch

        #endregion


        #region Windows-Свойства
        /// <summary>
        /// Возвращает или задает значение флага левого концевого выключателя.
        /// </summary>
        [DisplayName("Левый концевой выключатель")]
        [Description("True, если должен использоваться.")]
        [PropertyOrder(1)]
        public bool LeftLimitSwitch
        {
            get
            {
                // Each property maps to one DriveSwitchFlags bit in whichever byte physSwitches
                // selected.
                return GetLimitSwitch(DriveSwitchFlags.LeftLimitSwitch);
            }
            set
            {
                SetLimitSwitch(DriveSwitchFlags.LeftLimitSwitch, value);
            }
        } //LeftLimitSwitch

        /// <summary>
        /// Возвращает или задает значение флага концевого выключателя.
        /// </summary>
        [DisplayName("Правый концевой выключатель")]
        [Description("True, если должен использоваться.")]
        [PropertyOrder(2)]
        public bool RightLimitSwitch
        {
            get
            {
                return GetLimitSwitch(DriveSwitchFlags.RightLimitSwitch);
            }
            set
            {
                SetLimitSwitch(DriveSwitchFlags.RightLimitSwitch, value);
            }
        } //RightLimitSwitch

        /// <summary>
        /// Возвращает или задает значение флага концевого выключателя.
        /// </summary>
        [DisplayName("Датчик нуля")]
        [Description("True, если должен использоваться.")]
        [PropertyOrder(3)]
        public bool ZeroSwitch
        {
            get
            {
                return GetLimitSwitch(DriveSwitchFlags.ZeroSwitch);
            }
            set
            {
                SetLimitSwitch(DriveSwitchFlags.ZeroSwitch, value);
            }
        } //ZeroSwitch

        /// <summary>
        /// Возвращает или задает значение флага концевого выключателя.
        /// </summary>
        [DisplayName("Датчик касания")]
        [Description("True, если должен использоваться.")]
        [PropertyOrder(4)]
        public bool LimitSensor
        {
            get
            {
                return GetLimitSwitch(DriveSwitchFlags.LimitSensor);
            }
            set
            {
                SetLimitSwitch(DriveSwitchFlags.LimitSensor, value);
            }
        } //LimitSensor

        /// <summary>
        /// Возвращает или задает значение флага концевого выключателя.
        /// </summary>
        [DisplayName("Левый программный концевой выключатель")]
        [Description("True, если должен использоваться.")]
        [PropertyOrder(5)]
        public bool LeftProgLimitSwitch
        {
            get
            {
                return GetLimitSwitch(DriveSwitchFlags.LeftProgLimitSwitch);
            }
            set
            {
                SetLimitSwitch(DriveSwitchFlags.LeftProgLimitSwitch, value);
            }
        } //LeftProgLimitSwitch

        /// <summary>
        /// Возвращает или задает значение флага концевого выключателя.
        /// </summary>
        [DisplayName("Правый программный концевой выключатель")]
        [Description("True, если должен использоваться.")]
        [PropertyOrder(6)]
        public bool RightProgLimitSwitch
        {
            get
            {
                return GetLimitSwitch(DriveSwitchFlags.RightProgLimitSwitch);
            }
            set
            {
                SetLimitSwitch(DriveSwitchFlags.RightProgLimitSwitch, value);
            }
        } //RightProgLimitSwitch
        #endregion


        #region Методы преобразования
        /// <summary>
        /// Метод преобразования.
        /// </summary>
        /// <returns>Строка - название класса.</returns>
        public override string ToString()
        {
            return "Конфигурация концевых выключателей и датчиков";
        } //ToString
        #endregion


        #region Защищенные поля
        /// <summary>
        /// Индекс сконфигурировнного привода.
        /// </summary>
        protected int _index;

        /// <summary>
        /// True, если информация берется из группы параметров "Физические концевые выключатели",
        /// False - из группы "Рабочие конц. выключатели и датчики".
        /// </summary>
        protected bool _physSwitches;
        #endregion


        #region Объекты других классов
        /// <summary>
        /// Объект класса для загрузки/выгрузки станочных параметров CNC, чтобы читать/записывать значения.
        /// </summary>
        protected MachParamData _MachParamData;

        /// <summary>
        /// Объект для доступа к функциям драйвера.
        /// </summary>
        protected INcFunctions _iNcFunctions;
        #endregion


    } //DriveSwitchFlagsHolder
}
