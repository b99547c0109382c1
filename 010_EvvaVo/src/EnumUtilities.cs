/*
 * Turns raw status codes and enum values from a motion-control system into display labels, colors,
 * units and sort ranks for monitoring views. Many labels come in pairs. A byte or uint overload
 * first checks with Enum.IsDefined that the raw number matches a named constant and returns a
 * fixed fallback if it does not. Otherwise it casts the number and hands off to the typed
 * overload, whose switch does the actual mapping. Exceptions caught in these overloads go to
 * Logger.LogException and are replaced by the same fallback string. The class has no fields, so no
 * method depends on call order; each one is a lookup over its argument, apart from the logging.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;

namespace EvvaVo
{
    #region ---------------- ПЕРЕЧИСЛЕНИЯ ----------------

    /// <summary>
    /// Класс-утилита для работы с текстовыми представлениями перечислений.
    /// </summary>
    public sealed class EnumUtilities
    {
        //-------------------------------------------------------------------------------------------------
        // Перечисления для SignalHandler
        //-------------------------------------------------------------------------------------------------
        public static string GetDriveCmdModeString(byte drvCmdMode)
        {
            // The whole lookup is guarded, so a failure is logged and shown as "---" instead of
            // propagating to the display code.
            try
            {
                // A byte that is not a named DriveCmdMode constant is rejected here and shown as
                // "---". The switch below therefore only sees defined members.
                if (!Enum.IsDefined(typeof(DriveCmdMode), (DriveCmdMode)drvCmdMode))
                    return "---";
                // Defined members are labeled, with the two velocity modes shortened: VelSpindle
                // reads "VelSp" and VelNotSpindle reads "Vel".
                switch ((DriveCmdMode)drvCmdMode)
                {
                    case DriveCmdMode.VelPos:
                        { return "VelPos"; }
                    case DriveCmdMode.VelSpindle:
                        { return "VelSp"; }
                    case DriveCmdMode.VelNotSpindle:
                        { return "Vel"; }
                    case DriveCmdMode.CmdPos:
                        { return "CmdPos"; }
                    // A member that passed the IsDefined check but has no case here is shown as
                    // "None". That keeps it distinct from the "---" used for a byte that names no
                    // member at all.
                    default:
                        { return "None"; }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the method returns the same "---" used for undefined
                // input, so a caller cannot tell the two outcomes apart from the text.
                Logger.LogException(ex);
                return "---";
            }
        }

        /// <summary>
        /// Entry point for a raw comparison-flag byte. It validates the number and then reuses the
        /// typed overload below, so both overloads give identical text for any defined value.
        /// </summary>
        public static string GetCompFlagString(byte cf)
        {
            try
            {
                // Only a byte equal to one named SensorValCompareFlags constant passes. A bit
                // combination that has no name of its own is rejected with "---", even if each of
                // its parts is defined.
                if (!Enum.IsDefined(typeof(SensorValCompareFlags), (SensorValCompareFlags)cf))
                    return "---";
                // The cast is done only after validation, so the typed overload's default branch
                // is not reached through this path.
                return GetCompFlagString((SensorValCompareFlags)cf);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "---";
            }
        }

        /// <summary>
        /// Maps each comparison kind to a compact formula against min and max. For example, RANGE
        /// becomes "x=[min,max]" and RANGE_INV becomes "x!=[min,max]", while Empty is shown as
        /// "000".
        /// </summary>
        public static string GetCompFlagString(SensorValCompareFlags cf)
        {
            switch (cf)
            {
                // x - просматриваемое значение
                case SensorValCompareFlags.Empty:
                    return "000";
                case SensorValCompareFlags.EQ0:
                    return "==0";
                case SensorValCompareFlags.NE0:
                    return "!=0";
                case SensorValCompareFlags.L_MIN:
                    return "x<min";
                case SensorValCompareFlags.RE_MIN:
                    return "x>=min";
                case SensorValCompareFlags.R_MAX:
                    return "x>max";
                case SensorValCompareFlags.LE_MAX:
                    return "x<=max";
                case SensorValCompareFlags.RANGE:
                    return "x=[min,max]";
                case SensorValCompareFlags.RANGE_INV:
                    return "x!=[min,max]";
                // Values with no case, including numbers a caller casts straight to the enum, end
                // up as "---".
                default:
                    return "---";
            }
        }

        //-------------------------------------------------------------------------------------------------
        // Перечисления для ConfigParams
        // Преобразования значений перечислений в строки
        //-------------------------------------------------------------------------------------------------

        public static string GetDevTypeString(byte devType)
        {
            // Device-type bytes take the same path as the other byte overloads: guard, IsDefined
            // check, then the typed switch.
            try
            {
                // A byte naming no DeviceTypes member returns "---" here without reaching the
                // switch.
                if (!Enum.IsDefined(typeof(DeviceTypes), (DeviceTypes)devType))
                    return "---";
                return GetDevTypeString((DeviceTypes)devType);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "---";
            }
        }

        /// <summary>
        /// Every listed device type gets a three-character code, e.g. Drive is "Drv",
        /// CommonPlcMemory is "Cpm" and DevHandlerState is "Dhs".
        /// </summary>
        public static string GetDevTypeString(DeviceTypes devType)
        {
            switch (devType)
            {
                case DeviceTypes.Drive:
                    { return "Drv"; }
                case DeviceTypes.BusCoupler:
                    { return "Bcp"; }
                case DeviceTypes.IoPort:
                    { return "IoP"; }
                case DeviceTypes.CommonPlcMemory:
                    { return "Cpm"; }
                case DeviceTypes.Counter:
                    { return "Cnt"; }
                case DeviceTypes.DrvData:
                    { return "DrD"; }
                case DeviceTypes.DevHandlerState:
                    { return "Dhs"; }
                // A defined member without a case here also shows "---", so the label cannot tell
                // an unlisted member from an undefined byte.
                default:
                    { return "---"; }
            }
        }

        /// <summary>
        /// Raw interrupt-handler bytes go through the same validation. Undefined numbers never
        /// reach the switch and return "---".
        /// </summary>
        public static string GetDevHandlerString(byte devHandler)
        {
            try
            {
                if (!Enum.IsDefined(typeof(InterruptHandlerType), (InterruptHandlerType)devHandler))
                    return "---";
                return GetDevHandlerString((InterruptHandlerType)devHandler);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "---";
            }
        }

        /// <summary>
        /// Every label here, including the default, is exactly three characters long. A space fills
        /// in where only two letters are used, as in "S 2", "S 3" or "S D".
        /// </summary>
        public static string GetDevHandlerString(InterruptHandlerType devHandler)
        {
            switch (devHandler)
            {
                case InterruptHandlerType.Empty:
                    { return "NUL"; }
                case InterruptHandlerType.Sercos2:
                    { return "S 2"; }
                case InterruptHandlerType.Sercos3:
                    { return "S 3"; }
                case InterruptHandlerType.Omron_Memobus:
                    { return "OMR"; }
                case InterruptHandlerType.EtherCAT:
                    { return "ECT"; }
                case InterruptHandlerType.CANBus:
                    { return "CAN"; }
                case InterruptHandlerType.Outer:
                    { return "OUT"; }
                case InterruptHandlerType.SoftPlc:
                    { return "SPL"; }
                case InterruptHandlerType.StepDir:
                    { return "S D"; }
                case InterruptHandlerType.PisoEncoder:
                    { return "PIS"; }
                case InterruptHandlerType.StepDirHydro:
                    { return "SDH"; }
                case InterruptHandlerType.R_1455:
                    return "R55";
                case InterruptHandlerType.R_1456:
                    return "R56";
                case InterruptHandlerType.ModbusHR:
                    return "MHR";
                case InterruptHandlerType.ModbusTCP:
                    return "MTC";
                case InterruptHandlerType.Virt:
                    return "VRT";
                // Unlike the byte overload's "---", a defined but unlisted handler yields "UNK"
                // here. The two fallbacks therefore show which stage rejected the value.
                default:
                    return "UNK";
            }
        }

        /// <summary>
        /// Метод для получения текстового представления состояния обработчика устройства
        /// </summary>
        public static string GetDevHandlerStateString(byte devHandlerState)
        {
            // States are validated before mapping. An undefined byte gives "---", and a caught
            // exception is logged and gives the same text.
            try
            {
                if (!Enum.IsDefined(typeof(DevHandlerState), (DevHandlerState)devHandlerState))
                    return "---";
                return GetDevHandlerStateString((DevHandlerState)devHandlerState);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "---";
            }
        }

        /// <summary>
        /// States named as moves towards a mode are shown with an arrow, so ToPM reads "-&gt;PM"
        /// and Activate reads "-&gt;OM". PM and OM themselves are shown without the arrow.
        /// </summary>
        public static string GetDevHandlerStateString(DevHandlerState devHandlerState)
        {
            switch (devHandlerState)
            {
                case DevHandlerState.Init:
                    { return "Init"; }
                case DevHandlerState.Load:
                    { return "Load"; }
                case DevHandlerState.ToPM:
                    { return "->PM"; }
                case DevHandlerState.PM:
                    { return "PM"; }
                case DevHandlerState.Activate:
                    { return "->OM"; }
                case DevHandlerState.Cycle:
                    { return "Cycl"; }
                case DevHandlerState.OM:
                    { return "OM"; }
                case DevHandlerState.Deactivate:
                    { return "Deact"; }
                case DevHandlerState.Destroy:
                    { return "Destroy"; }
                case DevHandlerState.Error:
                    { return "Error"; }
                // Defined states without a case fall back to "---", the same text the byte
                // overload returns for undefined input.
                default:
                    { return "---"; }
            }
        }

        /// <summary>
        /// There is no byte overload for this enum. A caller that casts a raw number directly gets
        /// "Unk" from the default branch for any value not listed, whether or not it is defined.
        /// </summary>
        public static string GetCmhsString(drv_channel_MHS chan_mcmd_state)
        {
            switch (chan_mcmd_state)
            {
                case drv_channel_MHS.DRV_CMHS_INIT:
                    { return "Init"; }
                case drv_channel_MHS.DRV_CMHS_RESET:
                    { return "Reset"; }
                case drv_channel_MHS.DRV_CMHS_READY:
                    { return "Ready"; }
                case drv_channel_MHS.DRV_CMHS_START:
                    { return "Start"; }
                case drv_channel_MHS.DRV_CMHS_RUN:
                    { return "Run"; }
                case drv_channel_MHS.DRV_CMHS_DELAY:
                    { return "Delay"; }
                case drv_channel_MHS.DRV_CMHS_WAIT_M_CMD:
                    { return "Wait M"; }
                case drv_channel_MHS.DRV_CMHS_WAIT_MOTION:
                    { return "Wait mot"; }
                case drv_channel_MHS.DRV_CMHS_WAIT_MOTION_EX:
                    { return "Wait motEx"; }
                case drv_channel_MHS.DRV_CMHS_WAIT_CMD_TIME:
                    { return "Wait cmd time"; }
                case drv_channel_MHS.DRV_CMHS_REPEAT_CUR_CMD:
                    { return "Repeat"; }
                // The four probe-related states share a "Probe - " prefix, followed by stop,
                // clear, handling or end.
                case drv_channel_MHS.DRV_CMHS_WAIT_PROBE_STOP:
                    { return "Probe - stop"; }
                case drv_channel_MHS.DRV_CMHS_WAIT_PROBE_CLEAR:
                    { return "Probe - clear"; }
                case drv_channel_MHS.DRV_CMHS_WAIT_PROBE_HANDLING:
                    { return "Probe - handling"; }
                case drv_channel_MHS.DRV_CMHS_END_PROBE_HANDLING:
                    { return "Probe - end"; }
                case drv_channel_MHS.DRV_CMHS_FINISH_MOTION_EX:
                    { return "Fin motEx"; }
                case drv_channel_MHS.DRV_CMHS_WAIT_M_CMD_DIRECT_MOTION:
                    { return "Wait M (mot)"; }
                case drv_channel_MHS.DRV_CMHS_ERROR:
                    { return "Error"; }
                case drv_channel_MHS.DRV_CMHS_ENDSWITCH_STOP:
                    { return "EndSW"; }
                case drv_channel_MHS.DRV_CMHS_WAIT_RESUME_MOTION:
                    { return "Wait res mot"; }
                case drv_channel_MHS.DRV_CMHS_MOTION_STOP:
                    { return "Motion stop"; }                
                default:
                    { return "Unk"; }
            }
        }

        /// <summary>
        /// Gives long Russian labels for channel states. GetChannelStateStringShort and
        /// GetChannelStateColor cover the same twelve states, so a new state needs an entry in all
        /// three methods or it falls to the default in each.
        /// </summary>
        public static string GetChannelStateString(ChannelStates state)
        {
            switch (state)
            {
                case ChannelStates.Init:
                    return "Инит";
                case ChannelStates.Ready:
                    return "Готов";
                case ChannelStates.Prepare:
                    return "Загрузка";
                case ChannelStates.ReadyForStart:
                    return "Готов к запуску";
                case ChannelStates.Run:
                    return "Работа";
                case ChannelStates.ExtOpPrep:
                    return "Внш инт подг";
                case ChannelStates.ExtOp:
                    return "Внш инт раб";
                case ChannelStates.Paused:
                    return "Останов";
                case ChannelStates.Error:
                    return "Ошибка";
                case ChannelStates.GoToHp:
                    return "Движ. в ДП";
                case ChannelStates.Search:
                    return "Поиск";
                case ChannelStates.RunHistory:
                    return "Предыстория";
                // Any state without a case is shown as "Неакт", whether it is an unlisted member
                // or a raw number cast to the enum.
                default:
                    return "Неакт";
            }
        }

        /// <summary>
        /// Covers the same cases as the long form but abbreviates the longer labels. ReadyForStart
        /// becomes "Гот к зап" instead of "Готов к запуску", and RunHistory becomes "Предыст";
        /// labels that are already short are repeated unchanged.
        /// </summary>
        public static string GetChannelStateStringShort(ChannelStates state)
        {
            switch (state)
            {
                case ChannelStates.Init:
                    return "Инит";
                case ChannelStates.Ready:
                    return "Готов";
                case ChannelStates.Prepare:
                    return "Загрузка";
                case ChannelStates.ReadyForStart:
                    return "Гот к зап";
                case ChannelStates.Run:
                    return "Работа";
                case ChannelStates.ExtOpPrep:
                    return "Внш подг";
                case ChannelStates.ExtOp:
                    return "Внш раб";
                case ChannelStates.Paused:
                    return "Останов";
                case ChannelStates.Error:
                    return "Ошибка";
                case ChannelStates.GoToHp:
                    return "Движ в ДП";
                case ChannelStates.Search:
                    return "Поиск";
                case ChannelStates.RunHistory:
                    return "Предыст";
                default:
                    return "Неакт";
            }
        }

        /// <summary>
        /// Gives a color for each channel state. Init and the default both use
        /// SystemColors.Control, so an unlisted state looks like Init, and Run and ExtOp share
        /// Cyan.
        /// </summary>
        public static Color GetChannelStateColor(ChannelStates state)
        {
            switch (state)
            {
                case ChannelStates.Init:
                    return SystemColors.Control;
                case ChannelStates.Ready:
                    return Color.Green;
                case ChannelStates.Prepare:
                    return Color.Yellow;
                case ChannelStates.ReadyForStart:
                    return Color.LightGreen;
                case ChannelStates.Run:
                    return Color.Cyan;
                case ChannelStates.RunHistory:
                    return Color.Aquamarine;
                case ChannelStates.ExtOpPrep:
                    return Color.Purple;
                case ChannelStates.ExtOp:
                    return Color.Cyan;
                case ChannelStates.Paused:
                    return Color.LightGray;
                case ChannelStates.Error:
                    return Color.Red;
                case ChannelStates.GoToHp:
                    return Color.DarkCyan;
                case ChannelStates.Search:
                    return Color.RosyBrown;
                default:
                    return SystemColors.Control;
            }
        }

        /// <summary>
        /// Gives long Russian mode labels, paired with the Latin codes of
        /// GetChannelModeShortString. Both methods cover the same eight modes but fall back
        /// differently: "Неакт." here and "UNK" there.
        /// </summary>
        public static string GetChannelModeString(ChannelModes mode)
        {
            switch (mode)
            {
                case ChannelModes.Auto:
                    return "Авто";
                case ChannelModes.Step:
                    return "Пошаг.";
                case ChannelModes.MDI:
                    return "Стр. ввода";
                case ChannelModes.Jog:
                    return "Ручной";
                case ChannelModes.Reference:
                    return "Рефер.";
                case ChannelModes.Manage:
                    return "Устан.";
                case ChannelModes.Manual:
                    return "Джойстик";
                case ChannelModes.ReturnToContour:
                    return "Возврат";
                default:
                    return "Неакт.";
            }
        }

        /// <summary>
        /// The case order differs from the long form, which has no effect in a switch. Each mode
        /// maps to a code of at most four Latin letters, e.g. ReturnToContour is "RTC".
        /// </summary>
        public static string GetChannelModeShortString(ChannelModes mode)
        {
            switch (mode)
            {
                case ChannelModes.Auto:
                    return "AUTO";
                case ChannelModes.Step:
                    return "STEP";
                case ChannelModes.MDI:
                    return "MDI";
                case ChannelModes.Jog:
                    return "JOG";
                case ChannelModes.Reference:
                    return "REF";
                case ChannelModes.Manage:
                    return "MNG";
                case ChannelModes.ReturnToContour:
                    return "RTC";
                case ChannelModes.Manual:
                    return "MAN";
                default:
                    return "UNK";
            }
        }

        /// <summary>
        /// The letter gives the phase (A for Accel, C for ConstVel, B for Brake), and the arrow
        /// string separates the _L and _R variants. Off, Auto, Stopped and the two end states get
        /// word labels instead.
        /// </summary>
        public static string GetAxisMotionStateString(CommonAxisMotionState state)
        {
            switch (state)
            {
                case CommonAxisMotionState.Off:
                    return "OFF";
                case CommonAxisMotionState.Auto:
                    return "AUTO";
                case CommonAxisMotionState.Stopped:
                    return "STOP";
                case CommonAxisMotionState.Minus_End:
                    return "END<-";
                case CommonAxisMotionState.Plus_End:
                    return "->END";
                case CommonAxisMotionState.Accel_L:
                    return "A<<<";
                case CommonAxisMotionState.Accel_R:
                    return "A>>>";
                case CommonAxisMotionState.ConstVel_L:
                    return "C<==";
                case CommonAxisMotionState.ConstVel_R:
                    return "C==>";
                case CommonAxisMotionState.Brake_L:
                    return "B>>>";
                case CommonAxisMotionState.Brake_R:
                    return "B<<<";
                // For a defined member without a case, ToString yields the member name, so a newly
                // added state still shows readable text without an entry here.
                default:
                    return state.ToString();
            }
        }

        /// <summary>
        /// Метод конвертирует набор флагов концевиков/имитаторов в строку
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static string GetDriveSwitchFlagsString(DriveSwitchFlags flags)
        {
            // Builds six tokens in a fixed order, one per switch or sensor. Each token is "+" plus
            // a letter when the flag is present and "-" plus the letter when it is absent, always
            // followed by a space. For example, LeftLimitSwitch | ZeroSwitch gives "+L -R +Z -S
            // -PL -PR ".
            string s = "";
            // Нормальный концевик левый
            if ((flags & DriveSwitchFlags.LeftLimitSwitch) == DriveSwitchFlags.LeftLimitSwitch)
                s += "+L ";
            else
                s += "-L ";
            // Нормальный концевик правый
            if ((flags & DriveSwitchFlags.RightLimitSwitch) == DriveSwitchFlags.RightLimitSwitch)
                s += "+R ";
            else
                s += "-R ";
            // Нормальный нуль
            if ((flags & DriveSwitchFlags.ZeroSwitch) == DriveSwitchFlags.ZeroSwitch)
                s += "+Z ";
            else
                s += "-Z ";
            // Нормальный имитатор концевика
            if ((flags & DriveSwitchFlags.LimitSensor) == DriveSwitchFlags.LimitSensor)
                s += "+S ";
            else
                s += "-S ";
            // Нормальный программный концевик левый
            if ((flags & DriveSwitchFlags.LeftProgLimitSwitch) == DriveSwitchFlags.LeftProgLimitSwitch)
                s += "+PL ";
            else
                s += "-PL ";
            // Нормальный программный концевик правый
            if ((flags & DriveSwitchFlags.RightProgLimitSwitch) == DriveSwitchFlags.RightProgLimitSwitch)
                s += "+PR ";
            else
                s += "-PR ";
            // A flag counts as present only when all of its bits are set in flags. The returned
            // string keeps its final trailing space.
            return s;
        }

        /// <summary>
        /// Метод для получения информации о возможности перехода в/из контура
        /// (для отображения в виде)
        /// </summary>
        /// <param name="ccs"></param>
        /// <param name="short_text"></param>
        /// <param name="frColor"></param>
        /// <param name="bkColor"></param>        
        public static void GetChanContourInfo(ChannelContourStates ccs, out string short_text, out Color frColor, out Color bkColor)
        {
            // The out parameters start at the defaults used in the default branch, so all three
            // are assigned on every path before the switch overwrites them for the recognised
            // states.
            short_text = "";
            frColor = SystemColors.WindowText;
            bkColor = SystemColors.Control;
            // Each recognised state sets text, text color and background together. For example,
            // ContourInterrupted_full_buffer gives black text on red, and ReturnToContour_run
            // gives black text on cyan.
            switch (ccs)
            {
                case ChannelContourStates.CanBeContourInterrupted:
                    short_text = "ВИК возможен";
                    frColor = Color.White;
                    bkColor = Color.Green;
                    break;
                case ChannelContourStates.ContourInterrupted:
                    short_text = "ВИК, не в контуре";
                    frColor = Color.White;
                    bkColor = Color.DarkRed;
                    break;
                case ChannelContourStates.ContourInterrupted_full_buffer:
                    short_text = "ВИК, буфер полон";
                    frColor = Color.Black;
                    bkColor = Color.Red;
                    break;
                case ChannelContourStates.ReturnToContour:
                    short_text = "ВНК (готов)";
                    frColor = Color.Black;
                    bkColor = Color.Yellow;
                    break;
                case ChannelContourStates.ReturnToContour_run:
                    short_text = "ВНК (работа)";
                    frColor = Color.Black;
                    bkColor = Color.Cyan;
                    break;
                // Any other value, including an unlisted member, reads "ВИК невозможен" with
                // system window colors, the same as the initial values.
                default:
                    short_text = "ВИК невозможен";
                    frColor = SystemColors.WindowText;
                    bkColor = SystemColors.Control;
                    break;
            }
        }

        /// <summary>
        /// Unlike most byte overloads here, an undefined axis-kind byte is not shown as "---". It
        /// is mapped to NCAK_NU, so it reads "Не исп." exactly like an unused axis, and this level
        /// has no try/catch.
        /// </summary>
        public static string GetChannelAxisKindString(byte axKind)
        {
            if (!Enum.IsDefined(typeof(NcChannelAxisKind), (NcChannelAxisKind)axKind))
                return GetChannelAxisKindString(NcChannelAxisKind.NCAK_NU);
            return GetChannelAxisKindString((NcChannelAxisKind)axKind);
        }

        /// <summary>
        /// The try/catch wraps only the switch. Any value without a case, defined or not, is shown
        /// as "---".
        /// </summary>
        public static string GetChannelAxisKindString(NcChannelAxisKind axKind)
        {
            try
            {
                switch (axKind)
                {
                    case NcChannelAxisKind.NCAK_NU:
                        return "Не исп.";
                    case NcChannelAxisKind.NCAK_Unk:
                        return "Неизв.";
                    case NcChannelAxisKind.NCAK_Ipd:
                        return "Прогр.";
                    case NcChannelAxisKind.NCAK_Spindle:
                        return "Шпинд.";
                    case NcChannelAxisKind.NCAK_Drive:
                        return "Привод";
                    default:
                        return "---";
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "---";
            }
        }

        /// <summary>
        /// An undefined motion-type number is replaced by CommonMotionType.NoMotion before the
        /// lookup. NoMotion has no case in the typed overload, so it comes out as "Unk", the same
        /// text as an unlisted member.
        /// </summary>
        public static string GetChannelAxisMotionTypeString(uint motType)
        {
            if (!Enum.IsDefined(typeof(CommonMotionType), (CommonMotionType)motType))
                return GetChannelAxisMotionTypeString(CommonMotionType.NoMotion);
            return GetChannelAxisMotionTypeString((CommonMotionType)motType);
        }

        /// <summary>
        /// Labels use three letters: Linear is "Lin", Rotation "Rot", VelSpindle "Spn" and
        /// VelNotSpindle "Vel". These are the same four kinds that GetPosUnit and GetVelUnit give
        /// units for.
        /// </summary>
        public static string GetChannelAxisMotionTypeString(CommonMotionType motType)
        {
            try
            {
                switch (motType)
                {
                    case CommonMotionType.Linear:
                        return "Lin";
                    case CommonMotionType.Rotation:
                        return "Rot";
                    case CommonMotionType.VelSpindle:
                        return "Spn";
                    case CommonMotionType.VelNotSpindle:
                        return "Vel";
                    default:
                        return "Unk";
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "Unk";
            }
        }

        /// <summary>
        /// Returns the text of a DescriptionAttribute placed on the enum member, or the ToString
        /// text when there is none.
        /// </summary>
        public static string GetDescription(Enum en)
        {
            try
            {
                Type type = en.GetType();
                // GetMember looks the member up by the name ToString produces. For a value that is
                // not a single named member, ToString gives a number or comma-separated names, so
                // no member matches and that text is returned as is.
                MemberInfo[] memInfo = type.GetMember(en.ToString());
                if (memInfo.Length == 0)
                    return en.ToString();
                // GetCustomAttributes returns an empty array rather than null when the member has
                // no Description, which is why the length is checked before indexing.
                object[] attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (attributes.Length == 0)
                    return en.ToString();
                return ((DescriptionAttribute)attributes[0]).Description;
            }
            catch (Exception ex)
            {
                // On a reflection failure the exception is logged and the plain ToString text is
                // returned instead.
                Logger.LogException(ex);
                return en.ToString();
            }
        }



        //-------------------------------------------------------------------------------------------------
        // Вспомогательные методы для SignalGraphic
        //-------------------------------------------------------------------------------------------------

        /// <summary>
        /// Метод для получения цвета сигнала
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Color GetSignalTypeColor(SignalType type)
        {
            // Picks a plot color per signal kind, grouped by what the signal measures. Colors are
            // not unique across groups; for instance, DrEnable, DrActive and ChanUserData all use
            // MidnightBlue.
            switch (type)
            {
                // Позиции
                case SignalType.AxActPos:
                    // Position signals use golds, reds and pinks, with the three position
                    // comparison signals in magenta shades.
                    return Color.Gold;
                case SignalType.DrCmdPos:
                    return Color.PaleGoldenrod;
                case SignalType.AxDrPos:
                    return Color.Red;
                case SignalType.AxEncPos:
                    return Color.LightYellow;
                case SignalType.AxEndPos:
                    return Color.Tomato;
                case SignalType.CompAxPos_DrCur_DrCmd:
                    return Color.Magenta;
                case SignalType.CompAxPos_DrEnc_DrCmd:
                    return Color.MediumVioletRed;
                case SignalType.CompAxPos_DrCur_DrEnc:
                    return Color.Pink;

                // Скорости
                case SignalType.AxActVel:
                    // Velocities use blues, while the three velocity comparison signals use
                    // MistyRose, Violet and DeepPink.
                    return Color.SlateBlue;
                case SignalType.AxProgVel:
                    return Color.RoyalBlue;
                case SignalType.DrCmdVel:
                    return Color.Blue;
                case SignalType.DrRegVel:
                    return Color.SkyBlue;
                case SignalType.DrCalcVel:
                    return Color.DeepSkyBlue;
                case SignalType.AxDrVel:
                    return Color.Cyan;
                case SignalType.AxEndVel:
                    return Color.DarkBlue;
                case SignalType.CompAxVel_DrCur_DrCmd:
                    return Color.MistyRose;
                case SignalType.CompAxVel_DrCalc_DrCmd:
                    return Color.Violet;
                case SignalType.CompAxVel_DrReg_DrCmd:
                    return Color.DeepPink;

                // Ускорения
                case SignalType.AxAccel:
                    return Color.Turquoise;
                case SignalType.DrCmdAcc:
                    return Color.PaleVioletRed;

                // Усилия
                case SignalType.DrRelTorq:
                    return Color.Olive;

                // Неизменные сигналы привода
                case SignalType.DrPosCompens:
                case SignalType.DrStatus:                
                    // DrPosCompens and DrStatus share black, which is also the default color, so
                    // an unknown signal type is drawn the same as these two.
                    return Color.Black;
                case SignalType.DrDbgSign1:
                    return Color.DarkRed;
                case SignalType.DrDbgSign2:
                    return Color.DarkBlue;

                // Сигналы загрузчика
                case SignalType.ChanFilePos:
                    return Color.Lime;

                // Сигналы в Boolean и Byte ценностях
                case SignalType.DrSwitchFlags:
                    return Color.Brown;
                case SignalType.DrCmdMode:
                    return Color.Purple;
                case SignalType.AxState:
                    return Color.Yellow;

                // Флаги новой реализации командной машины привода
                case SignalType.DrFreqReached:
                    // The drive command flags get their own colors, but some repeat: DrEnable and
                    // DrActive share MidnightBlue, and DrProbeTriggered and DrIsReferred share
                    // Orange.
                    return Color.LightGreen;
                case SignalType.DrStopReached:
                    return Color.Lime;
                case SignalType.DrEnable:
                    return Color.MidnightBlue;
                case SignalType.DrActive:
                    return Color.MidnightBlue;
                case SignalType.DrReady:
                    return Color.Yellow;
                case SignalType.DrEmStop:
                    return Color.Red;
                case SignalType.DrProbeTriggered:
                    return Color.Orange;
                case SignalType.DrIsReferred:
                    return Color.Orange;

                // Сигналы с типом Boolean
                case SignalType.AxIsVel:                
                    // Several Boolean axis signals and every UInt32 channel signal listed below
                    // use LightGray.
                    return Color.LightGray;
                case SignalType.AxOutJogCmd:
                case SignalType.AxZeroShiftInProgress:
                case SignalType.AxActInProgress:
                case SignalType.AxDeactInProgress:
                case SignalType.AxJogCmd:
                    return Color.Orange;
                case SignalType.AxStopped:
                case SignalType.AxCanManMov:
                    return Color.LightGray;

                // Сигналы с типом Byte
                case SignalType.ChanState:
                    return Color.SandyBrown;
                case SignalType.ChanMode:
                    return Color.Orange;

                // Сигналы с типом UInt32
                case SignalType.ChanIpoState:
                    return Color.LightGray;
                case SignalType.ChanIpoMode:
                    return Color.LightGray;
                case SignalType.ChanIpoError:
                    return Color.LightGray;
                case SignalType.ChanIpoCmd:
                    return Color.LightGray;
                case SignalType.ChanIpoCmdCount:
                    return Color.LightGray;
                case SignalType.ChanIpdData:
                    return Color.LightGray;

                // Сигналы пользователя с типом Int32
                case SignalType.ChanUserData:
                    return Color.MidnightBlue;
                case SignalType.NcUserData:
                    return Color.DarkBlue;

                // Сигналы с датчиками (данными любого типа)
                case SignalType.Sensor32:
                    return Color.WhiteSmoke;
                case SignalType.SensorTyped:
                    return Color.SlateGray;
                case SignalType.SensorBool:
                    return Color.DarkGray;

                // Сигналы с типом TimeMCs
                // Время окончания
                case SignalType.DbgDrvTickTime:
                // Tick times from all four sources, together with the two I/O read times, are
                // drawn in dark red. The work times and I/O write times below use dark blue.
                case SignalType.SoftPlcTickTime:
                case SignalType.SoftPlcIoReadTime:
                case SignalType.EthercatTickTime:
                case SignalType.EthercatIoReadTime:
                case SignalType.NcTickTime:                
                    return Color.DarkRed;
                // Время запуска программной обработки
                case SignalType.DbgDrvWorkTime:
                case SignalType.SoftPlcWorkTime:
                case SignalType.SoftPlcIoWriteTime:
                case SignalType.EthercatWorkTime:
                case SignalType.EthercatIoWriteTime:
                case SignalType.NcWorkTime:
                    return Color.DarkBlue;

                // Дипагностические каналы привода
                case SignalType.DbgDrvSig1:
                // Diagnostic channels are colored by source rather than by index, so DbgDrvSig1
                // through DbgDrvSig10 all share SlateGray. SignalTypeSignalPriority does the
                // opposite and ranks these channels by index across sources.
                case SignalType.DbgDrvSig2:
                case SignalType.DbgDrvSig3:
                case SignalType.DbgDrvSig4:
                case SignalType.DbgDrvSig5:
                case SignalType.DbgDrvSig6:
                case SignalType.DbgDrvSig7:
                case SignalType.DbgDrvSig8:
                case SignalType.DbgDrvSig9:
                case SignalType.DbgDrvSig10:
                    return Color.SlateGray;

                // Диагностические каналы шины softplc
                case SignalType.SoftPlcSig1:
                case SignalType.SoftPlcSig2:
                case SignalType.SoftPlcSig3:
                case SignalType.SoftPlcSig4:
                case SignalType.SoftPlcSig5:
                case SignalType.SoftPlcSig6:
                case SignalType.SoftPlcSig7:
                case SignalType.SoftPlcSig8:
                    return Color.Brown;

                // Диагностические каналы шины ethercat
                case SignalType.EthercatSig1:
                case SignalType.EthercatSig2:
                case SignalType.EthercatSig3:
                case SignalType.EthercatSig4:
                case SignalType.EthercatSig5:
                case SignalType.EthercatSig6:
                case SignalType.EthercatSig7:
                case SignalType.EthercatSig8:
                    return Color.DarkMagenta;

                // Диагностические каналы системного контроллера
                case SignalType.NcSig1:
                case SignalType.NcSig2:
                case SignalType.NcSig3:
                case SignalType.NcSig4:
                case SignalType.NcSig5:
                case SignalType.NcSig6:
                    return Color.DarkCyan;

                // Неизвестные типы сигналов
                default:
                    // Any type without a case falls back to black. This includes SignalType.Time,
                    // which has a rank in SignalTypeSignalPriority but no color case here.
                    return Color.Black;
            }
        }


        /// <summary>
        /// Метод для получения приоритета типа сигнала
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int SignalTypeSignalPriority(SignalType type)
        {
            // Returns a rank per signal type. The numbers form bands with gaps: positions 1–8,
            // velocities 10–19, acceleration and torque 30–32, fixed drive signals 33–36, sensors
            // 40–42, drive flags and Boolean axis signals 50–67, loader, user and byte signals
            // 70–81, UInt32 channel signals 90–95, time 100, timing 150–153 and diagnostics
            // 160–169.
            switch (type)
            {
                // Позиции
                case SignalType.AxActPos:
                    return 1;
                case SignalType.AxDrPos:
                    return 2;
                case SignalType.AxEncPos:
                    return 3;
                case SignalType.DrCmdPos:
                    return 4;
                case SignalType.AxEndPos:
                    return 5;
                case SignalType.CompAxPos_DrCur_DrCmd:
                    return 6;
                case SignalType.CompAxPos_DrEnc_DrCmd:
                    return 7;
                case SignalType.CompAxPos_DrCur_DrEnc:
                    return 8;

                // Скорости
                case SignalType.AxActVel:
                    return 10;
                case SignalType.AxProgVel:
                    return 11;
                case SignalType.AxDrVel:
                    return 12;
                case SignalType.DrCmdVel:
                    return 13;
                case SignalType.DrRegVel:
                    return 14;
                case SignalType.DrCalcVel:
                    return 15;
                case SignalType.AxEndVel:
                    return 16;
                case SignalType.CompAxVel_DrCur_DrCmd:
                    return 17;
                case SignalType.CompAxVel_DrCalc_DrCmd:
                    return 18;
                case SignalType.CompAxVel_DrReg_DrCmd:
                    return 19;

                // Ускорения
                case SignalType.AxAccel:
                    return 30;
                case SignalType.DrCmdAcc:
                    return 31;

                // Усилия
                case SignalType.DrRelTorq:
                    return 32;

                // Неизменные сигналы приводов
                case SignalType.DrPosCompens:
                    return 33;
                case SignalType.DrStatus:
                    return 34;
                case SignalType.DrDbgSign1:
                    return 35;
                case SignalType.DrDbgSign2:
                    return 36;

                // Сигналы с датчиками (данными любого типа)
                case SignalType.Sensor32:
                    return 40;
                case SignalType.SensorTyped:
                    return 41;
                case SignalType.SensorBool:
                    return 42;

                // Сигналы в Bool и Byte ценностях
                case SignalType.DrSwitchFlags:
                    return 50;

                // Битовые флаги новой реализации командной машины привода
                case SignalType.DrFreqReached:
                    return 51;
                case SignalType.DrStopReached:
                    return 52;
                case SignalType.DrEnable:
                    return 53;
                case SignalType.DrActive:
                    return 54;
                case SignalType.DrReady:
                    return 55;
                case SignalType.DrEmStop:
                    return 56;
                case SignalType.DrProbeTriggered:
                    return 57;
                case SignalType.DrIsReferred:
                    return 58;

                // Сигналы с типом Boolean
                case SignalType.AxIsVel:
                    return 60;
                case SignalType.AxActInProgress:
                    return 61;
                case SignalType.AxDeactInProgress:
                    return 62;
                case SignalType.AxJogCmd:
                    return 63;
                case SignalType.AxOutJogCmd:
                    return 64;
                case SignalType.AxStopped:
                    return 65;
                case SignalType.AxCanManMov:
                    return 66;
                case SignalType.AxZeroShiftInProgress:
                    return 67;

                // Сигналы загрузчика
                case SignalType.ChanFilePos:
                    return 70;

                // Сигналы пользователя
                case SignalType.ChanUserData:
                    return 71;
                case SignalType.NcUserData:
                    return 72;

                // Сигналы с типом Byte
                case SignalType.DrCmdMode:
                    // Byte-valued signals do not form one contiguous block: DrCmdMode and AxState
                    // rank 75 and 76, while ChanState and ChanMode rank 80 and 81.
                    return 75;
                case SignalType.AxState:
                    return 76;
                case SignalType.ChanState:
                    return 80;
                case SignalType.ChanMode:
                    return 81;

                // Сигналы с типом UInt32
                case SignalType.ChanIpoState:
                    return 90;
                case SignalType.ChanIpoMode:
                    return 91;
                case SignalType.ChanIpoError:
                    return 92;
                case SignalType.ChanIpoCmd:
                    return 93;
                case SignalType.ChanIpoCmdCount:
                    return 94;
                case SignalType.ChanIpdData:
                    return 95;

                // Сигналы с типом Double
                case SignalType.Time:
                    // Time is the only entry in the 100 band.
                    return 100;

                // Сигналы с типом TimeMCs
                // Время окончания
                case SignalType.DbgDrvTickTime:
                // Timing signals are ranked by kind rather than by source. Every tick time shares
                // 150 and every work time shares 151, while the I/O read and write times, listed
                // only for SoftPlc and EtherCAT, get 152 and 153.
                case SignalType.SoftPlcTickTime:
                case SignalType.EthercatTickTime:
                case SignalType.NcTickTime:
                    return 150;
                // Время запуска программной обработки
                case SignalType.DbgDrvWorkTime:
                case SignalType.SoftPlcWorkTime:
                case SignalType.EthercatWorkTime:
                case SignalType.NcWorkTime:
                    return 151;
                // Время чтения ввода-вывода
                case SignalType.SoftPlcIoReadTime:
                case SignalType.EthercatIoReadTime:
                    return 152;
                // Время записи ввода-вывода
                case SignalType.SoftPlcIoWriteTime:
                case SignalType.EthercatIoWriteTime:
                    return 153;

                // Диагностические каналы привода
                case SignalType.DbgDrvSig1:
                // Diagnostic channels with the same index share a rank across the drive, SoftPlc,
                // EtherCAT and NC sources, e.g. DbgDrvSig3 and NcSig3 both rank 162. NcSig cases
                // stop at 6 and the bus cases at 8, and only DbgDrvSig9 and DbgDrvSig10 use 168
                // and 169.
                case SignalType.SoftPlcSig1:
                case SignalType.EthercatSig1:
                case SignalType.NcSig1:
                    return 160;
                case SignalType.DbgDrvSig2:
                case SignalType.SoftPlcSig2:
                case SignalType.EthercatSig2:
                case SignalType.NcSig2:
                    return 161;
                case SignalType.DbgDrvSig3:
                case SignalType.SoftPlcSig3:
                case SignalType.EthercatSig3:
                case SignalType.NcSig3:
                    return 162;
                case SignalType.DbgDrvSig4:
                case SignalType.SoftPlcSig4:
                case SignalType.EthercatSig4:
                case SignalType.NcSig4:
                    return 163;
                case SignalType.DbgDrvSig5:
                case SignalType.SoftPlcSig5:
                case SignalType.EthercatSig5:
                case SignalType.NcSig5:
                    return 164;
                case SignalType.DbgDrvSig6:
                case SignalType.SoftPlcSig6:
                case SignalType.EthercatSig6:
                case SignalType.NcSig6:
                    return 165;
                case SignalType.DbgDrvSig7:
                case SignalType.SoftPlcSig7:
                case SignalType.EthercatSig7:
                    return 166;
                case SignalType.DbgDrvSig8:
                case SignalType.SoftPlcSig8:
                case SignalType.EthercatSig8:
                    return 167;
                case SignalType.DbgDrvSig9:
                    return 168;
                case SignalType.DbgDrvSig10:
                    return 169;

                // Неизвестные типы сигналов
                default:
                    // Unlisted types all get 200, a value larger than any listed rank, so they
                    // share one rank outside every band.
                    return 200;
            }
        }

        // Метод для получения названия единицы измерения для позиций
        public static string GetPosUnit(CommonMotionType cmt)
        {
            // Linear axes are shown in millimetres, and rotation plus both velocity-controlled
            // kinds in degrees. Any other kind, such as NoMotion, gets an empty string.
            switch (cmt)
            {
                case CommonMotionType.Linear:
                    return "мм";
                case CommonMotionType.Rotation:
                case CommonMotionType.VelSpindle:
                case CommonMotionType.VelNotSpindle:
                    return "°";
                default:
                    return "";
            }
        }

        // Метод для получения названия единицы измерения для скоростей
        public static string GetVelUnit(CommonMotionType cmt)
        {
            // For the velocity-controlled kinds the velocity unit is revolutions per minute
            // ("об/мин"), while their position unit in GetPosUnit is degrees. Rotation stays in
            // degrees per second.
            switch (cmt)
            {
                case CommonMotionType.Linear:
                    return "мм/сек";
                case CommonMotionType.Rotation:
                    return "°/сек";
                case CommonMotionType.VelNotSpindle:
                case CommonMotionType.VelSpindle:
                    return "об/мин";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Функция перевода части свойства ReferenceStrategy в привод (свойство ref_strat_byte) в строку
        /// В перечислении используются флаги, которые нельзя перевести в строку стандартным методом
        /// Данный метод только для стратегий с номерами (без флагов)
        /// </summary>
        public static string GetRefStratShortString(byte ref_strat)
        {
            // A byte that carries flag bits alongside the strategy number is not a single named
            // constant, so IsDefined rejects it and "---" is returned. Only a bare strategy number
            // gets a label.
            try
            {
                if (!Enum.IsDefined(typeof(ReferenceStrategy), (ReferenceStrategy)ref_strat))
                    return "---";
                return GetRefStratShortString((ReferenceStrategy)ref_strat);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "---";
            }
        }

        /// <summary>
        /// Each strategy number gets a short code: the one-sided strategies use a "ref" or "sw"
        /// prefix, e.g. SR reads "swR", and ZL, ZR and Z1 are shown with a leading Z.
        /// </summary>
        public static string GetRefStratShortString(ReferenceStrategy ref_strat)
        {
            switch (ref_strat)
            {
                case ReferenceStrategy.None:
                    return "N";
                case ReferenceStrategy.L:
                    return "refL";
                case ReferenceStrategy.SL:
                    return "swL";
                case ReferenceStrategy.R:
                    return "refR";
                case ReferenceStrategy.SR:
                    return "swR";
                case ReferenceStrategy.ZL:
                    return "Z>L";
                case ReferenceStrategy.ZR:
                    return "Z>R";
                case ReferenceStrategy.Z1:
                    return "Z 1";
                default:
                    return "---";
            }
        }

        // Метод для получения текстового представления состояния привода, на
        // котором был отработан референцирования (новый)
        public static string GetRefStateShortString(byte state)
        {
            // Drive referencing states follow the same validate-then-map path, so an undefined
            // byte returns "---".
            try
            {
                if (!Enum.IsDefined(typeof(DriveRefStates), (DriveRefStates)state))
                    return "---";
                return GetRefStateShortString((DriveRefStates)state);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "---";
            }
        }

        public static string GetRefStateShortString(DriveRefStates state)
        {
            // Each state maps to a short English label, e.g. HighVelReturn is "Back fast",
            // OnZeroSwitch is "On Zero" and EndOK is "End OK".
            switch (state)
            {
                // Референцирование выключено
                case DriveRefStates.Inactive:
                    return "Inactive";
                // Главное вперёд на большой скорости
                case DriveRefStates.HighVel:
                    return "Forv fast";
                // Назад на большой скорости
                case DriveRefStates.HighVelReturn:
                    return "Back fast";
                // Вперёд на малой скорости
                case DriveRefStates.LowVel:
                    return "Forv slow";
                // Назад на малой скорости
                case DriveRefStates.LowVelReturn:
                    return "Back slow";
                // Поиск нуля с включённым концевиком
                case DriveRefStates.SearchL:
                    return "Search L";
                // Поиск нуля с включённым концевиком
                case DriveRefStates.SearchR:
                    return "Search R";
                // Стоим на концевике
                case DriveRefStates.OnZeroSwitch:
                    return "On Zero";
                // Возвращение в концевик (вычисленное расстояние) на большой скорости
                case DriveRefStates.GoToLHighVel:
                    return "ToL fast";
                // Возвращение в концевик (вычисленное расстояние) на малой скорости
                case DriveRefStates.GoToRLowVel:
                    return "ToR slow";
                // Возвращение в концевик (к событию)
                case DriveRefStates.GoToRHighVel:
                    return "ToR quick";
                // Возвращение в концевик (к событию)
                case DriveRefStates.GoToLLowVel:
                    return "ToL slow";
                // Референцирование окончилось успешно
                case DriveRefStates.EndOK:
                    return "End OK";
                // Последняя выполняемая референцирование закончилась неудачно
                case DriveRefStates.Error:
                    return "Error";
                // Any state without a case shows "---", including a number cast straight to the
                // enum. This matches what the byte overload returns for undefined input.
                default:
                    return "---";
            }
        }

        #endregion // ПЕРЕЧИСЛЕНИЯ
    }
}
