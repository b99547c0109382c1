/*
 * Keeps a per-axis table of drive diagnostic flags and refreshes it every 500 ms from a
 * System.Timers.Timer. The constructor builds the table from the server's enabled, named axes
 * through UpdateDiagInfo and then starts the timer. On each tick the Elapsed handler walks the
 * table and calls UpdateDiagStatusForAxis for each entry. That method reads the machine
 * parameters, then the standard drive data through NcFunctions, and for Sercos2 drives only
 * several Sercos S parameters, and maps each result to a DriveDiagStatus. Each DriveDiagInfo is
 * written under a lock on itself, because updates run on the timer's thread.
 */
using EvvaVo;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Holds one DriveDiagStatus per diagnostic flag of a single drive, and each Description
    /// attribute carries a Russian caption for its flag. The fields are public and DrivesDiagInfo
    /// writes them under lock on this instance, so a reader that wants a consistent set of flags
    /// can take the same lock.
    /// </summary>
    public class DriveDiagInfo
    {
        [Description("Разрешение привода")]
        public DriveDiagStatus DriveEnabled;

        [Description("Разрешение импульсов")]
        public DriveDiagStatus NCPulseEnabled;

        [Description("Разрешение импульсов PLC")]
        public DriveDiagStatus PLCPulseEnabled;

        [Description("Импульсы разрешены")]
        public DriveDiagStatus PulsesEnabled;

        [Description("Разрешение регулятора числа оборотов ЧПУ")]
        public DriveDiagStatus NCRegulatorEnabled;

        [Description("Привод готов")]
        public DriveDiagStatus DriveReady;

        [Description("Предупреждение температуры двигателя")]
        public DriveDiagStatus DriveTempWarning;

        [Description("Предупреждение температуры радиатора")]
        public DriveDiagStatus HeatsinkTempWarning;

        [Description("Измерительная система 1 активна")]
        public DriveDiagStatus Measuring1Active;

        [Description("Измерительная система 2 активна")]
        public DriveDiagStatus Measuring2Active;

        /// <summary>
        /// Every flag starts as Disabled, so an axis that has not been polled yet, or whose polls
        /// have all returned early on a null axis or server, reports Disabled throughout.
        /// </summary>
        public DriveDiagInfo()
        {
            DriveReady = DriveDiagStatus.Disabled;
            DriveEnabled = DriveDiagStatus.Disabled;
            NCPulseEnabled = DriveDiagStatus.Disabled;
            PLCPulseEnabled = DriveDiagStatus.Disabled;
            PulsesEnabled = DriveDiagStatus.Disabled;
            NCRegulatorEnabled = DriveDiagStatus.Disabled;
            DriveReady = DriveDiagStatus.Disabled;
            DriveTempWarning = DriveDiagStatus.Disabled;
            HeatsinkTempWarning = DriveDiagStatus.Disabled;
            Measuring1Active = DriveDiagStatus.Disabled;
            Measuring2Active = DriveDiagStatus.Disabled;
        }
    }

    /// <summary>
    /// Owns the axis-to-diagnostics table and the polling timer that keeps it current.
    /// </summary>
    public class DrivesDiagInfo
    {
        /// <summary>
        /// Сервер к которму привязан тех.процесс
        /// </summary>
        private AbstractServer _Server;

        /// <summary>
        /// Диагностическая информация о состоянии приводов
        /// </summary>
        public Dictionary<AbstractAxis, DriveDiagInfo> DiagInfo = new Dictionary<AbstractAxis, DriveDiagInfo>();

        /// <summary>
        /// The table is filled before the timer starts, so the first tick already has entries to
        /// update. Until that first tick, 500 ms later, each entry holds the Disabled defaults from
        /// DriveDiagInfo.
        /// </summary>
        public DrivesDiagInfo(AbstractServer server)
        {
            _Server = server;
            UpdateDiagInfo();

            // Interval is in milliseconds, giving two polls per second.
            _Timer.Interval = 500;
            _Timer.Elapsed += _Timer_Elapsed;
            _Timer.Start();
        }

        /// <summary>
        /// With no SynchronizingObject set, Elapsed is raised on a thread-pool thread, so polls run
        /// apart from whatever thread reads DiagInfo.
        /// </summary>
        System.Timers.Timer _Timer = new System.Timers.Timer();
        private void _Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            UpdateDiagStatus();
        }

        #region Public

        /// <summary>
        /// Rebuilds the table from scratch. Unnamed or disabled axes are left out, and each kept
        /// axis gets a fresh DriveDiagInfo with all flags Disabled until the next tick polls it. An
        /// axis listed twice in AxesList would make Dictionary.Add throw ArgumentException.
        /// </summary>
        public void UpdateDiagInfo()
        {
            DiagInfo.Clear();

            foreach (AbstractAxis axis in _Server.AxesList)
            {
                if (!string.IsNullOrEmpty(axis.Name) && axis.Enabled)
                    DiagInfo.Add(axis, new DriveDiagInfo());
            }
        }

        /// <summary>
        /// Runs on each timer tick and polls every axis currently in the table, in the dictionary's
        /// enumeration order.
        /// </summary>
        private void UpdateDiagStatus()
        {
            foreach (var axis_diaginfo in DiagInfo)
            {
                AbstractAxis axis = axis_diaginfo.Key;
                DriveDiagInfo diInfo = axis_diaginfo.Value;

                UpdateDiagStatusForAxis(axis, diInfo);
            }
        }

        /// <summary>
        /// Fills di for one axis in stages. A failure before the drive data is read sets every flag
        /// to NoDrive or ErrorReading and returns. Otherwise DriveEnabled and DriveReady are
        /// refreshed, the temperature and measuring-system flags are refreshed only for Sercos2
        /// drives, and the four pulse and regulator flags end as Disabled.
        /// </summary>
        private void UpdateDiagStatusForAxis(AbstractAxis axis, DriveDiagInfo di)
        {
            // A null axis or server leaves di exactly as it was.
            if ((axis == null) || (axis.Server == null))
            {
                return;
            }

            bool isSercosDrive = true;

            NcMachParam_t machineParams;

            // Indexing DriveMachParam with the axis's DriveIndex checks that the machine
            // parameters hold a slot for this drive. An index past the end is reported as NoDrive
            // on every flag, and any other exception is reported as ErrorReading.
            try
            {
                machineParams = axis.Server.MachParams._NcMachParam_t;
                DriveMachParam_t drvParams = machineParams.DriveMachParam[axis.DriveIndex];
            }
            catch (IndexOutOfRangeException ex)
            {
                Logger.LogException(ex);
                FillAllDriveDiagInfoWithValue(ref di, DriveDiagStatus.NoDrive);
                return;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                FillAllDriveDiagInfoWithValue(ref di, DriveDiagStatus.ErrorReading);
                return;
            }

            // The request structure is reset and addressed by drive index before the SERCOS driver
            // call fills it by ref. DriveType, DriveAddress and CmdData used below all come from
            // this reply.
            NcDriverDrvStdData drvStd = new NcDriverDrvStdData();
            drvStd.Reset();

            drvStd.DriveIndex = (UInt16)axis.DriveIndex;

            try
            {
                // Both a non-NoError return and an exception mark every flag ErrorReading, so an
                // unreadable drive never keeps earlier Normal values.
                if (axis.Server.NcFunctions.DriverReadDrvStdData(NcDriverType.SERCOS, ref drvStd) != ErrorCodes.NoError)
                {
                    FillAllDriveDiagInfoWithValue(ref di, DriveDiagStatus.ErrorReading);
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                FillAllDriveDiagInfoWithValue(ref di, DriveDiagStatus.ErrorReading);
                return;
            }

            // A drive of any other interrupt handler type is first reset to Disabled. It skips the
            // Sercos parameter reads below and gets only DriveEnabled and DriveReady, both from
            // the command data.
            if (drvStd.DriveType != InterruptHandlerType.Sercos2)
            {
                isSercosDrive = false;
                FillAllDriveDiagInfoWithValue(ref di, DriveDiagStatus.Disabled);
            }

            // The lock covers all remaining writes of this pass, so a reader that locks di sees
            // the group of flags either before or after the update.
            lock (di)
            {
                // The Enable bit of the command data maps to Normal when set and Warning when
                // clear, and it is refreshed for every drive type.
                di.DriveEnabled = drvStd.CmdData.Enable ? DriveDiagStatus.Normal : DriveDiagStatus.Warning;

                try
                {
                    if (isSercosDrive)
                    {
                        HMI_SERVICE_CHN serviceData;
                        // Reads Sercos S parameter 135 at the drive's address. A failed read marks
                        // only DriveReady as ErrorReading.
                        if (axis.Server.Sercans_Hmi_ReadSimpleValue(
                                        InterruptHandlerType.Sercos2,
                                        SERCOS_PARAM_TYPE.S,
                                        0,
                                        135,
                                        0,
                                        0,
                                        drvStd.DriveAddress,
                                        out serviceData
                                        ) != ErrorCodes.NoError)
                        {
                            di.DriveReady = DriveDiagStatus.ErrorReading;
                        }
                        else
                        {
                            // DriveReady is Normal only when both of the two highest bits of the
                            // first word are set. For example, 0xC000 or 0xE123 give Normal, while
                            // 0x8000 or 0x4000 give Error.
                            if ((serviceData.Data.uWord[0] & 0xC000) != 0xC000)
                                di.DriveReady = DriveDiagStatus.Error;
                            else
                                di.DriveReady = DriveDiagStatus.Normal;
                        }
                    }
                    else
                    {
                        // Without a Sercos read, the Active bit of the command data decides
                        // DriveReady.
                        di.DriveReady = drvStd.CmdData.Active ? DriveDiagStatus.Normal : DriveDiagStatus.Warning;
                    }

                    if (isSercosDrive)
                    {
                        // Both temperature flags start as Normal and are only raised by the reads
                        // that follow. Parameter 12 can set Warning, and parameter 11 can then
                        // overwrite it with Error.
                        di.DriveTempWarning = DriveDiagStatus.Normal;
                        di.HeatsinkTempWarning = DriveDiagStatus.Normal;

                        HMI_SERVICE_CHN serviceData;
                        if (axis.Server.Sercans_Hmi_ReadSimpleValue(
                                        InterruptHandlerType.Sercos2,
                                        SERCOS_PARAM_TYPE.S,
                                        0,
                                        12,
                                        0,
                                        0,
                                        drvStd.DriveAddress,
                                        out serviceData
                                        ) != ErrorCodes.NoError)
                        {
                            di.DriveTempWarning = DriveDiagStatus.ErrorReading;
                            di.HeatsinkTempWarning = DriveDiagStatus.ErrorReading;
                        }
                        else
                        {
                            // Bit value 4 sets DriveTempWarning and bit value 2 sets
                            // HeatsinkTempWarning to Warning, so a word of 0x0006 sets both.
                            if ((serviceData.Data.uWord[0] & 4) != 0)
                                di.DriveTempWarning = DriveDiagStatus.Warning;

                            if ((serviceData.Data.uWord[0] & 2) != 0)
                                di.HeatsinkTempWarning = DriveDiagStatus.Warning;

                            // Parameter 11 is read only after parameter 12 succeeded, and it tests
                            // the same two bits. If this read fails, both flags become
                            // ErrorReading and any Warning from parameter 12 is lost. Example:
                            // parameter 12 gives 0x0004 and parameter 11 gives 0x0002, so
                            // DriveTempWarning is Warning and HeatsinkTempWarning is Error.
                            if (axis.Server.Sercans_Hmi_ReadSimpleValue(
                                            InterruptHandlerType.Sercos2,
                                            SERCOS_PARAM_TYPE.S,
                                            0,
                                            11,
                                            0,
                                            0,
                                            drvStd.DriveAddress,
                                            out serviceData
                                            ) != ErrorCodes.NoError)
                            {
                                di.DriveTempWarning = DriveDiagStatus.ErrorReading;
                                di.HeatsinkTempWarning = DriveDiagStatus.ErrorReading;
                            }
                            else
                            {
                                if ((serviceData.Data.uWord[0] & 4) != 0)
                                    di.DriveTempWarning = DriveDiagStatus.Error;

                                if ((serviceData.Data.uWord[0] & 2) != 0)
                                    di.HeatsinkTempWarning = DriveDiagStatus.Error;
                            }
                        }

                        // Parameters 405 and 406 are read regardless of how the temperature reads
                        // went, and independently of each other. Bit 0 of the first word gives
                        // Normal when set and Warning when clear, so 0x0003 gives Normal and
                        // 0x0002 gives Warning.
                        if (axis.Server.Sercans_Hmi_ReadSimpleValue(
                                        InterruptHandlerType.Sercos2,
                                        SERCOS_PARAM_TYPE.S,
                                        0,
                                        405,
                                        0,
                                        0,
                                        drvStd.DriveAddress,
                                        out serviceData
                                        ) != ErrorCodes.NoError)
                        {
                            di.Measuring1Active = DriveDiagStatus.ErrorReading;
                        }
                        else
                        {
                            di.Measuring1Active = ((serviceData.Data.uWord[0] & 1) != 0) ? DriveDiagStatus.Normal : DriveDiagStatus.Warning;
                        }

                        if (axis.Server.Sercans_Hmi_ReadSimpleValue(
                                        InterruptHandlerType.Sercos2,
                                        SERCOS_PARAM_TYPE.S,
                                        0,
                                        406,
                                        0,
                                        0,
                                        drvStd.DriveAddress,
                                        out serviceData
                                        ) != ErrorCodes.NoError)
                        {
                            di.Measuring2Active = DriveDiagStatus.ErrorReading;
                        }
                        else
                        {
                            di.Measuring2Active = ((serviceData.Data.uWord[0] & 1) != 0) ? DriveDiagStatus.Normal : DriveDiagStatus.Warning;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception anywhere in the Sercos reads turns the temperature and
                    // measuring flags into ErrorReading. DriveEnabled keeps its new value, and so
                    // does DriveReady if it was already assigned.
                    Logger.LogException(ex);
                    di.DriveTempWarning = DriveDiagStatus.ErrorReading;
                    di.HeatsinkTempWarning = DriveDiagStatus.ErrorReading;
                    di.Measuring1Active = DriveDiagStatus.ErrorReading;
                    di.Measuring2Active = DriveDiagStatus.ErrorReading;
                }

                // The pulse and regulator flags are not read from the drive, so every pass that
                // gets this far leaves them Disabled.
                di.NCPulseEnabled = DriveDiagStatus.Disabled;
                di.NCRegulatorEnabled = DriveDiagStatus.Disabled;
                di.PLCPulseEnabled = DriveDiagStatus.Disabled;
                di.PulsesEnabled = DriveDiagStatus.Disabled;
            }

        }

        /// <summary>
        /// Sets all ten flags to one status under the same lock the per-axis update takes. It
        /// serves the NoDrive, ErrorReading and non-Sercos Disabled cases.
        /// </summary>
        private void FillAllDriveDiagInfoWithValue(ref DriveDiagInfo di, DriveDiagStatus status)
        {
            lock (di)
            {
                di.DriveEnabled = status;
                di.DriveReady = status;
                di.DriveTempWarning = status;
                di.HeatsinkTempWarning = status;
                di.Measuring1Active = status;
                di.Measuring2Active = status;
                di.NCPulseEnabled = status;
                di.NCRegulatorEnabled = status;
                di.PLCPulseEnabled = status;
                di.PulsesEnabled = status;
            }
        }

        #endregion

    }
}
