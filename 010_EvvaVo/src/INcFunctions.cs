/*
 * Declares the whole command surface a client uses to control and inspect an NC controller. It
 * covers system-wide control, channels, axes, drives, sensors, clients, the NC file system, PLC
 * memory, hardware drivers and measurement. All but six members return an ErrorCodes status and
 * hand data back through out or ref parameters, so callers read the status alongside the outputs.
 * Many channel and axis readers come in two overloads, one adding an int version output. Every
 * Watch method has a BreakWatch counterpart taking the same arguments, and file access runs open,
 * then read or write by handle, then end.
 */
using System;
using System.Collections.Generic;

namespace EvvaVo {
    /// <summary>
    /// Combines eight base interfaces with its own members, so an implementing class must supply
    /// all of them, and one reference of this type reaches the whole API.
    /// </summary>
    public interface INcFunctions
        : ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions,
        IMachParamFunctions, ICompensationsFunctions,
        IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler {

        /// <summary>
        /// Counts arrive through out parameters, which C# requires the implementation to assign
        /// before any normal return, so a value is present even when the returned ErrorCodes
        /// reports a failure; callers pair the count with that status.
        /// </summary>
        ErrorCodes GetChanCount(out int chanCount);
        ErrorCodes GetAxesCount(out int axesCount);
        ErrorCodes SystemReset();
        ErrorCodes NcStart();
        ErrorCodes NcStop();
        /// <summary>
        /// The three jog calls share one addressing scheme of assignment, channel number and axis
        /// index; the position forms pass an int value and the velocity form an int velocity, so
        /// fractional units cannot be passed directly.
        /// </summary>
        ErrorCodes NcJogRelPos(NcAxAssignment assignment, int channelNum, int axisIndex, int value);
        ErrorCodes NcJogAbsPos(NcAxAssignment assignment, int channelNum, int axisIndex, int value);
        ErrorCodes NcJogVel(NcAxAssignment assignment, int channelNum, int axisIndex, int velocity);
        /// <summary>
        /// The struct is passed by ref, so the caller must initialise it before the call and the
        /// implementation writes its results into the caller's own variable rather than a copy.
        /// </summary>
        ErrorCodes GetNcVersionEx(ref NC_VERSION_T nc_version);
        /// <summary>
        /// ResetEmergencyBlockMotion and EmergencyBlockMotion take no channel, axis or drive
        /// argument, so neither can be scoped to one part of the machine from this interface.
        /// </summary>
        ErrorCodes ResetEmergencyBlockMotion();
        ErrorCodes EmergencyBlockMotion();
        /// <summary>
        /// Both device handler calls identify the handler by InterruptHandlerType, so the state of
        /// a handler that was just sent a command can be read back by passing the same type to
        /// GetDevHandlerState.
        /// </summary>
        ErrorCodes HandleDevHandlerCommand(InterruptHandlerType dev_handler, DeviceHandlerCommands dhc_code);
        ErrorCodes GetDevHandlerState(InterruptHandlerType dev_handler, out DevHandlerState dhs);
        /// <summary>
        /// All three interface-data calls take the same IFACE_DATA_T by ref, so one caller-owned
        /// struct carries the request fields and anything the implementation writes back, for the
        /// write and send forms as well as the read.
        /// </summary>
        ErrorCodes ReadIfaceData(ref IFACE_DATA_T iface_data);
        ErrorCodes WriteIfaceData(ref IFACE_DATA_T iface_data);
        ErrorCodes SendIfaceCommand(ref IFACE_DATA_T iface_data);
        ErrorCodes NcRunApp(string filename);
        ErrorCodes GetNcHours(out OutNcHoursData data);
        ErrorCodes ResetNcHours();
        /// <summary>
        /// The channel number here is uint, while most channel methods take int, so passing an int
        /// channel variable needs an explicit cast.
        /// </summary>
        ErrorCodes AddLogRecord(uint chanNum, string text);
        ErrorCodes SetDefault(NcSetDefaultOptions options);
        ErrorCodes GetAllDebugData(ref AllDbgData_t data);
        ErrorCodes GetOuterCommInfo(ref OuterCommInfo info);
        ErrorCodes GetTestData(ref TestData_t data);
        ErrorCodes RunTest(ref TestData_t data);
        /// <summary>
        /// The diagnostic measurement members form get/set pairs for kind and data type plus a
        /// control setter; ReadMeasData returns the raw bytes.
        /// </summary>
        ErrorCodes GetMeasInfo(out DiagMeasInfo_t measInfo);
        ErrorCodes SetMeasKind(DiagMeasureKind measKind);
        ErrorCodes GetMeasKind(out DiagMeasureKind measKind);
        ErrorCodes SetMeasDataType(DiagDataType measType);
        ErrorCodes GetMeasDataType(out DiagDataType measType);
        ErrorCodes SetMeasControl(DiagMeasureControl measControl);
        /// <summary>
        /// data is passed by ref, so the caller supplies an initialised array and the
        /// implementation may fill it or replace it; received_count gives how many bytes were
        /// delivered, which callers use instead of count when reading data.
        /// </summary>
        ErrorCodes ReadMeasData(
            int startPos, int count, int data_offset, ref byte[] data, out int received_count);
        ErrorCodes GetNcUsage(ref NcUsageData_t nud);
        ErrorCodes OnOffNcUsageMonitor(bool b_on);
        /// <summary>
        /// Returns a plain bool with no ErrorCodes status, unlike OnOffNcUsageMonitor, which
        /// reports one.
        /// </summary>
        bool IsNcUsageMonitorOn();

        /// <summary>
        /// Returns the block reason directly as a PlcMotionBlockReason value instead of through an
        /// out parameter with a status.
        /// </summary>
        PlcMotionBlockReason GetMotionBlockState();

        /// <summary>
        /// NcExit takes an NcExitCodes value, while NcReset and NcStartUpdate take no arguments at
        /// all.
        /// </summary>
        ErrorCodes NcExit(NcExitCodes exitCode);
        ErrorCodes NcReset();
        ErrorCodes NcStartUpdate();
        /// <summary>
        /// BreakWatchXdata takes the same delegate type as WatchXdata, so the caller keeps the
        /// delegate it registered to pass it back. In C#, two delegates compare equal only when
        /// their target and method match, and separately written lambdas are different methods.
        /// </summary>
        ErrorCodes WatchXdata(OnChangeXdata dlg);
        ErrorCodes BreakWatchXdata(OnChangeXdata dlg);

        /// <summary>
        /// GetMaxMessagesCount gives an int count for the indices passed to GetMessageAt.
        /// </summary>
        ErrorCodes GetMaxMessagesCount(out int count);
        /// <summary>
        /// Eleven outputs describe one slot: an is_empty flag, then type, kind, channel, number,
        /// text, timestamp, an int data word, an extended-data kind with its byte array, and a uint
        /// counter. The parameter named DateTime shares its name with the System.DateTime type,
        /// which is legal here.
        /// </summary>
        ErrorCodes GetMessageAt(
            int index, out bool is_empty, out EwiTypes type, out EwiKinds kind,
            out int chanNum, out int ewiNum, out string text, out DateTime DateTime, out int msgData,
            out EwiExDataKind exDataKind, out byte[] exData, out uint msgCounter);

        /// <summary>
        /// The active panel channel has the usual read overloads with and without version, a
        /// setter, and a Watch/BreakWatch pair.
        /// </summary>
        ErrorCodes GetNcPanelActChannel(out int channelNum);
        ErrorCodes GetNcPanelActChannel(out int channelNum, out int version);
        ErrorCodes SetNcPanelActChannel(int channelNum);
        ErrorCodes WatchNcPanelActChannel(OnChangeChannelNum dlg);
        ErrorCodes BreakWatchNcPanelActChannel(OnChangeChannelNum dlg);
        /// <summary>
        /// Each of the four info groups here pairs a Get with an argument-free Reset; the clients
        /// group also has an indexed overload taking a uint index and a ref NC_Client_Info_Data_t,
        /// which the caller must initialise before the call.
        /// </summary>
        ErrorCodes GetNcInfoData(out NcInfoData info);
        ErrorCodes ResetNcInfoData();
        ErrorCodes GetNcInfoChanData(out NcInfoChanData info);
        ErrorCodes ResetNcInfoChanData();
        ErrorCodes GetNcInfoClientsData(out NcInfoClientsData info);
        ErrorCodes GetNcInfoClientsData(uint index, ref NC_Client_Info_Data_t info);
        ErrorCodes ResetNcInfoClientsData();
        ErrorCodes GetNcDrivesInfoData(out NcDrivesInfoData info);
        ErrorCodes ResetNcDrivesInfoData();
        ErrorCodes GetPlcInfo(out PlcInfoData info);
        ErrorCodes GetCommonPlcMemInfo(out CommonPlcMemInfoData info);
        /// <summary>
        /// Common PLC memory is addressed by a UInt32 address and count; the getter assigns the
        /// array it returns through out, while the setter takes the caller's array together with a
        /// separate count.
        /// </summary>
        ErrorCodes GetCommonPlcMemData(UInt32 address, UInt32 count, out byte[] data);
        ErrorCodes SetCommonPlcMemData(UInt32 address, UInt32 count, byte[] data);
        ErrorCodes GetAllDrvOperData(out ALL_DRIVES_OPER_T data);

        ErrorCodes GetAllBuffersData(out NC_Buffers_Info_Data_t data);

        /// <summary>
        /// Returns the sensor count directly as uint with no status, and every sensor accessor
        /// below takes a uint sensor_index, so a negative index cannot be expressed.
        /// </summary>
        uint GetSensorsCount();
        ErrorCodes GetSensorData(uint sensor_index, out NcSensorData sensordata);
        ErrorCodes SetSensorData(uint sensor_index, NcSensorData sensordata);
        ErrorCodes GetSensorEnable(uint sensor_index, out bool enable);
        ErrorCodes SetSensorEnable(uint sensor_index, bool enable);
        /// <summary>
        /// The value has a plain and a Sync read plus a setter, while the shift is a separate int
        /// with its own get and set.
        /// </summary>
        ErrorCodes GetSensorValue(uint sensor_index, out int value);
        ErrorCodes GetSensorValueSync(uint sensor_index, out int value);
        ErrorCodes SetSensorValue(uint sensor_index, int value);
        ErrorCodes GetSensorShift(uint sensor_index, out int shift);
        ErrorCodes SetSensorShift(uint sensor_index, int shift);
        ErrorCodes GetSensorDescription(uint sensor_index, out string description);
        ErrorCodes SetSensorDescription(uint sensor_index, string description);

        /// <summary>
        /// Drive devices follow the same count-then-index shape as sensors: the count comes back
        /// directly as uint and GetDrvDevData takes a uint dev_index.
        /// </summary>
        uint GetDrvDevCount();
        ErrorCodes GetDrvDevData(uint dev_index, out DrvDeviceData devdata);
        /// <summary>
        /// Unlike the sensor and drive-device counts, the client count comes through an out
        /// parameter with an ErrorCodes status. Each client property is read and written by uint
        /// client_index, and a client's channel is a uint, unlike the int channelNum used by
        /// channel methods.
        /// </summary>
        ErrorCodes GetClientsCount(out uint count);
        ErrorCodes GetClientInfo(uint client_index, out Client_Info_t data);
        ErrorCodes GetClientDescr(uint client_index, out string descr);
        ErrorCodes SetClientDescr(uint client_index, string descr);
        ErrorCodes GetClientType(uint client_index, out NcClientTypes type);
        ErrorCodes SetClientType(uint client_index, NcClientTypes type);
        ErrorCodes GetClientState(uint client_index, out NcClientStates state);
        ErrorCodes SetClientState(uint client_index, NcClientStates state);
        ErrorCodes GetClientChannel(uint client_index, out uint channelNumber);
        ErrorCodes SetClientChannel(uint client_index, uint channelNumber);
        /// <summary>
        /// GetClientIndex takes no index and returns one, CanClientActivate reports an
        /// NcClientErrors value for a given index, and ClientConfirm returns a ulong time_mks
        /// through out.
        /// </summary>
        ErrorCodes GetClientIndex(out uint client_index);
        ErrorCodes CanClientActivate(uint client_index, out NcClientErrors cln_error);
        ErrorCodes ClientConfirm(out ulong time_mks);

        /// <summary>
        /// Drive members are addressed by int drIndex. IsDriveActive and IsDriveEnabled report the
        /// present state plus a can-be flag for each direction, and CanBeActivateDrive and
        /// CanBeEnableDrive return only an ErrorCodes for the requested direction, letting a caller
        /// test a change before ActivateDrive or EnableDrive.
        /// </summary>
        ErrorCodes SetRefDrPos(int drIndex, int drPos);
        ErrorCodes IsDriveActive(int drIndex, out bool is_active, out bool can_be_activate, out bool can_be_deactivate);
        ErrorCodes IsDriveEnabled(int drIndex, out bool is_enabled, out bool can_be_enabled, out bool can_be_disabled);
        ErrorCodes ActivateDrive(int drIndex, bool activate);
        ErrorCodes CanBeActivateDrive(int drIndex, bool activate);
        ErrorCodes EnableDrive(int drIndex, bool enable);
        ErrorCodes CanBeEnableDrive(int drIndex, bool enable);
        ErrorCodes GetDrivesState(out NcDrivesStates drives_state);
        ErrorCodes GetNcInfoDevData(out ALL_DEV_DATA_T info);
        ErrorCodes GetNcInfoOutIfaceData(out ALL_OUT_IFACE_DATA_T info);
        ErrorCodes ClearDriveError(int drIndex);
        /// <summary>
        /// Channel members take int channelNum. Readers come in pairs, one with an extra out int
        /// version, and most values also have a Watch/BreakWatch pair, so a caller can either poll
        /// or register a delegate.
        /// </summary>
        ErrorCodes GetChannelMHS(int channelNum, out drv_channel_MHS cmhs);
        ErrorCodes GetChannelMHS(int channelNum, out drv_channel_MHS cmhs, out int version);
        /// <summary>
        /// BreakWatchChanMHS takes the same channel number and delegate type as WatchChanMHS, so
        /// the caller keeps both to pass back when removing the registration.
        /// </summary>
        ErrorCodes WatchChanMHS(int channelNum, OnChangeChannelMHS dlg);
        ErrorCodes BreakWatchChanMHS(int channelNum, OnChangeChannelMHS dlg);

        ErrorCodes GetChannelState(int channelNum, out ChannelStates state);
        ErrorCodes GetChannelState(int channelNum, out ChannelStates state, out int version);
        ErrorCodes WatchChanState(int channelNum, OnChangeChannelState dlg);
        ErrorCodes BreakWatchChanState(int channelNum, OnChangeChannelState dlg);
        ErrorCodes SetChannelState(int channelNum, ChannelStates state);

        ErrorCodes GetChannelMode(int channelNum, out ChannelModes mode);
        ErrorCodes GetChannelMode(int channelNum, out ChannelModes mode, out int version);
        ErrorCodes SetChannelMode(int channelNum, ChannelModes mode);
        ErrorCodes WatchChanMode(int channelNum, OnChangeChannelMode dlg);
        ErrorCodes BreakWatchChanMode(int channelNum, OnChangeChannelMode dlg);

        /// <summary>
        /// The three channel flags (auto program reselect, auto program start, optional stop) share
        /// one shape: a get with and without version, a set, and a Watch/BreakWatch pair using
        /// OnChangeChannelBoolData, so one handler type can serve all three.
        /// </summary>
        ErrorCodes GetChannelAutoProgReselectFlag(int channelNum, out bool flag);
        ErrorCodes GetChannelAutoProgReselectFlag(int channelNum, out bool flag, out int version);
        ErrorCodes SetChannelAutoProgReselectFlag(int channelNum, bool flag);
        ErrorCodes WatchChanAutoProgReselectFlag(int channelNum, OnChangeChannelBoolData dlg);
        ErrorCodes BreakWatchChanAutoProgReselectFlag(int channelNum, OnChangeChannelBoolData dlg);

        ErrorCodes GetChannelAutoProgStartFlag(int channelNum, out bool flag);
        ErrorCodes GetChannelAutoProgStartFlag(int channelNum, out bool flag, out int version);
        ErrorCodes SetChannelAutoProgStartFlag(int channelNum, bool flag);
        ErrorCodes WatchChanAutoProgStartFlag(int channelNum, OnChangeChannelBoolData dlg);
        ErrorCodes BreakWatchChanAutoProgStartFlag(int channelNum, OnChangeChannelBoolData dlg);

        ErrorCodes GetChannelOptStopFlag(int channelNum, out bool flag);
        ErrorCodes GetChannelOptStopFlag(int channelNum, out bool flag, out int version);
        ErrorCodes SetChannelOptStopFlag(int channelNum, bool flag);
        ErrorCodes WatchChanOptStopFlag(int channelNum, OnChangeChannelBoolData dlg);
        ErrorCodes BreakWatchChanOptStopFlag(int channelNum, OnChangeChannelBoolData dlg);

        /// <summary>
        /// Cooling has only the overload that includes version, and no setter appears among these
        /// members.
        /// </summary>
        ErrorCodes GetChannelCooling(int channelNum, out ChannelCooling cooling, out int version);
        ErrorCodes WatchChanCooling(int channelNum, OnChangeChannelCooling dlg);
        ErrorCodes BreakWatchChanCooling(int channelNum, OnChangeChannelCooling dlg);

        /// <summary>
        /// GetStackDeep returns an int depth for the channel, and GetStackData returns the filename
        /// and position at one level_index.
        /// </summary>
        ErrorCodes GetStackDeep(int channelNum, out int deep);
        ErrorCodes GetStackData(int channelNum, int level_index, out string filename, out int filepos);
        /// <summary>
        /// The current filename and position come with a level and a subprog_version; the second
        /// overload adds the usual version output, so the two version-like values are separate
        /// outputs.
        /// </summary>
        ErrorCodes GetFilePosition(int channelNum, out string filename, out int filepos, out int level, out int subprog_version);
        ErrorCodes GetFilePosition(int channelNum, out string filename, out int filepos, out int level, out int subprog_version, out int version);
        ErrorCodes WatchChannelFilePosition(int channelNum, OnChangeChannelFilePosition dlg);
        ErrorCodes BreakWatchChannelFilePosition(int channelNum, OnChangeChannelFilePosition dlg);

        ErrorCodes GetProgramsCount(int channelNum, out int count);
        ErrorCodes GetProgramFilename(int channelNum, int level_index, out string filename);
        /// <summary>
        /// ProgramSelect takes a file name, while ProcessStart, ProcessStop and ChannelReset take
        /// only the channel number.
        /// </summary>
        ErrorCodes ProgramSelect(int channelNum, string fileName);
        ErrorCodes ProcessStart(int channelNum);
        ErrorCodes ProcessStop(int channelNum);
        ErrorCodes ChannelReset(int channelNum);
        /// <summary>
        /// Spindle start and stop are addressed by channel plus a uint spindelNum; only the start
        /// call takes a SpindelMotionDirection.
        /// </summary>
        ErrorCodes StartChannelSpindel(int channelNum, uint spindelNum, SpindelMotionDirection direction);
        ErrorCodes StopChannelSpindel(int channelNum, uint spindelNum);
        /// <summary>
        /// The three override values are doubles, each with a setter, versioned and unversioned
        /// getters, and a Watch/BreakWatch pair sharing OnChangeChannelDoubleData; the feedrate
        /// below has the same reader and watch shape but no setter.
        /// </summary>
        ErrorCodes SetChannelSpindleOverride(int channelNum, double over);
        ErrorCodes GetChannelSpindleOverride(int channelNum, out double over, out int version);
        ErrorCodes GetChannelSpindleOverride(int channelNum, out double over);
        ErrorCodes WatchChanSpindleOverride(int channelNum, OnChangeChannelDoubleData dlg);
        ErrorCodes BreakWatchChanSpindleOverride(int channelNum, OnChangeChannelDoubleData dlg);

        ErrorCodes SetChannelFeedOverride(int channelNum, double over);
        ErrorCodes GetChannelFeedOverride(int channelNum, out double over, out int version);
        ErrorCodes GetChannelFeedOverride(int channelNum, out double over);
        ErrorCodes WatchChanFeedOverride(int channelNum, OnChangeChannelDoubleData dlg);
        ErrorCodes BreakWatchChanFeedOverride(int channelNum, OnChangeChannelDoubleData dlg);

        ErrorCodes SetChannelExternFeedOverride(int channelNum, double over);
        ErrorCodes GetChannelExternFeedOverride(int channelNum, out double over, out int version);
        ErrorCodes GetChannelExternFeedOverride(int channelNum, out double over);
        ErrorCodes WatchChanExternFeedOverride(int channelNum, OnChangeChannelDoubleData dlg);
        ErrorCodes BreakWatchChanExternFeedOverride(int channelNum, OnChangeChannelDoubleData dlg);

        ErrorCodes GetChannelFeedrate(int channelNum, out double feed, out int version);
        ErrorCodes GetChannelFeedrate(int channelNum, out double feed);
        ErrorCodes WatchChanFeedrate(int channelNum, OnChangeChannelDoubleData dlg);
        ErrorCodes BreakWatchChanFeedrate(int channelNum, OnChangeChannelDoubleData dlg);

        /// <summary>
        /// The IPD buffer state is two uint byte sizes, with the usual versioned and unversioned
        /// reads and a watch pair.
        /// </summary>
        ErrorCodes GetChannelIpdBufferState(int channelNum, out uint sizeInBytes, out uint dataSizeInBytes, out int version);
        ErrorCodes GetChannelIpdBufferState(int channelNum, out uint sizeInBytes, out uint dataSizeInBytes);
        ErrorCodes WatchChanIpdBufferState(int channelNum, OnChangeChannelIpdBuffer dlg);
        ErrorCodes BreakWatchChanIpdBufferState(int channelNum, OnChangeChannelIpdBuffer dlg);

        ErrorCodes GetChannelIpoData(int channelNum, out IpoModes ipoMode, out IpoStates ipoState, out int version);
        ErrorCodes GetChannelIpoData(int channelNum, out IpoModes ipoMode, out IpoStates ipoState);
        ErrorCodes WatchChanIpoData(int channelNum, OnChangeChannelIpoData dlg);
        ErrorCodes BreakWatchChanIpoData(int channelNum, OnChangeChannelIpoData dlg);

        /// <summary>
        /// The G and MTD vectors come back as short arrays assigned by the callee, and their
        /// versioned overloads return version as an int array rather than the single int the other
        /// versioned readers use.
        /// </summary>
        ErrorCodes GetChannelGVector(int channelNum, out short[] GVector, out int[] version);
        ErrorCodes GetChannelGVector(int channelNum, out short[] GVector);
        ErrorCodes WatchChanGVector(int channelNum, OnChangeChannelGVector dlg);
        ErrorCodes BreakWatchChanGVector(int channelNum, OnChangeChannelGVector dlg);

        ErrorCodes GetChannelMTDVector(int channelNum, out short[] MTDVector, out int[] version);
        ErrorCodes GetChannelMTDVector(int channelNum, out short[] MTDVector);
        ErrorCodes WatchChanMTDVector(int channelNum, OnChangeChannelMTDVector dlg);
        ErrorCodes BreakWatchChanMTDVector(int channelNum, OnChangeChannelMTDVector dlg);

        /// <summary>
        /// Tool magazine data is three uints, capacity, mag_index and tool_index, watched through
        /// OnChangeTool.
        /// </summary>
        ErrorCodes GetChannelToolMag(int channelNum, out uint capacity, out uint mag_index, out uint tool_index, out int version);
        ErrorCodes GetChannelToolMag(int channelNum, out uint capacity, out uint mag_index, out uint tool_index);
        ErrorCodes WatchChanToolMag(int channelNum, OnChangeTool dlg);
        ErrorCodes BreakWatchChanToolMag(int channelNum, OnChangeTool dlg);

        /// <summary>
        /// The full overload adds filepos, stack_level and file_index to the message bytes and
        /// version; the short overload returns only data_len and data.
        /// </summary>
        ErrorCodes GetChannelMsg(int channelNum, out uint data_len, out byte[] data, out uint filepos, out byte stack_level, out byte file_index, out int version);
        ErrorCodes GetChannelMsg(int channelNum, out uint data_len, out byte[] data);
        ErrorCodes WatchChanMsg(int channelNum, OnChangeChannelMsg dlg);
        ErrorCodes BreakWatchChanMsg(int channelNum, OnChangeChannelMsg dlg);

        /// <summary>
        /// The MDI string has a setter, versioned and unversioned getters and a watch pair;
        /// GetMdiFilename below is separate and has no watch.
        /// </summary>
        ErrorCodes SetChannelMdiString(int channelNum, string mdiString);
        ErrorCodes GetChannelMdiString(int channelNum, out string mdiString, out int version);
        ErrorCodes GetChannelMdiString(int channelNum, out string mdiString);
        ErrorCodes WatchChanMdiString(int channelNum, OnChangeChannelMdiString dlg);
        ErrorCodes BreakWatchChanMdiString(int channelNum, OnChangeChannelMdiString dlg);

        /// <summary>
        /// One TransIpoCommand is exchanged per channel; GetChannelTransDataAndClearDataReadyFlag
        /// does the read and the flag clear in one call instead of two.
        /// </summary>
        ErrorCodes GetChannelTransData(int channelNum, out TransIpoCommand transCommand);
        ErrorCodes SetChannelTransData(int channelNum, TransIpoCommand transCommand);
        ErrorCodes ClearChannelTransDataReadyFlag(int channelNum);
        ErrorCodes GetChannelTransDataAndClearDataReadyFlag(int channelNum, out TransIpoCommand transCommand);

        /// <summary>
        /// Free size, maximum data size and a canAddData flag are reported before data is added;
        /// AddChannelOutData takes only the array, so the array carries its own length.
        /// </summary>
        ErrorCodes GetChannelOutBufferState(int channelNum, out uint freeSize, out uint maxDataSize, out bool canAddData);
        ErrorCodes AddChannelOutData(int channelNum, byte[] data);

        /// <summary>
        /// Pipe state comes back as two ChannelPipesFlags values, one for empty and one for busy.
        /// </summary>
        ErrorCodes GetChannelPipesState(int channelNum, out ChannelPipesFlags empty, out ChannelPipesFlags busy);

        ErrorCodes GetChannelFeedStop(int channelNum, out bool stop);
        ErrorCodes GetChannelFeedStop(int channelNum, out bool stop, out int version);
        ErrorCodes SetChannelFeedStop(int channelNum, bool stop);
        ErrorCodes WatchChanFeedStop(int channelNum, OnChangeChannelBoolData dlg);
        ErrorCodes BreakWatchChanFeedStop(int channelNum, OnChangeChannelBoolData dlg);

        /// <summary>
        /// The handled M function number is an int watched through OnChangeChannelIntData, and no
        /// setter appears for it.
        /// </summary>
        ErrorCodes GetChannelHandledMFuncNum(int channelNum, out int m_func_num);
        ErrorCodes GetChannelHandledMFuncNum(int channelNum, out int m_func_num, out int version);
        ErrorCodes WatchChanHandledMFuncNum(int channelNum, OnChangeChannelIntData dlg);
        ErrorCodes BreakWatchChanHandledMFuncNum(int channelNum, OnChangeChannelIntData dlg);

        ErrorCodes GetMdiFilename(int channelNum, out string filename);

        /// <summary>
        /// Reads return a ChannelHandwheel_t by index, while the setter changes one
        /// ChanHandwheelProperty at a time through an object value, so value types are boxed and
        /// the compiler cannot check the value's type against the property.
        /// </summary>
        ErrorCodes GetChannelHandwheelData(int channelNum, uint handwheel_index, out ChannelHandwheel_t hwlData);
        ErrorCodes SetChannelHandwheelData(int channelNum, uint handwheel_index, ChanHandwheelProperty property, object value);
        ErrorCodes WatchChanHandwheelData(int channelNum, OnChangeChannelHandwheelData dlg);
        ErrorCodes BreakWatchChanHandwheelData(int channelNum, OnChangeChannelHandwheelData dlg);

        /// <summary>
        /// Channel variables are counted with a uint, read by int var_index, added with the new
        /// index returned through out, and renamed for program use through SetChannelVarAlias.
        /// </summary>
        ErrorCodes GetChannelVarCount(int channelNum, out uint var_count);
        ErrorCodes GetChannelVarAt(int channelNum, int var_index, out ChannelVariable var);
        ErrorCodes SetChannelVar(int channelNum, ChannelVariable var);
        ErrorCodes SetChannelVarAlias(int channelNum, int var_index, string progName);
        ErrorCodes AddChannelVar(int channelNum, ChannelVariable var, out int var_index);
        ErrorCodes DeleteChannelVar(int channelNum, string progName);
        /// <summary>
        /// The two DeleteChannelVar overloads differ only in a string name versus an int index, so
        /// overload resolution picks by argument type; the WriteChannelVarValue overloads differ by
        /// parameter count.
        /// </summary>
        ErrorCodes DeleteChannelVar(int channelNum, int var_index);
        ErrorCodes ReadChannelVarValue(int channelNum, string progName, out ChannelVariable var);
        ErrorCodes WriteChannelVarValue(int channelNum, ChannelVariable var);
        ErrorCodes WriteChannelVarValue(int channelNum, int var_index, ChannelVariable var);
        /// <summary>
        /// Both Find methods return the variable and its var_index, so a later call keyed by index
        /// needs no second lookup.
        /// </summary>
        ErrorCodes FindChannelVarForProgName(int channelNum, string progName, out ChannelVariable var, out int var_index);
        ErrorCodes FindChannelVarForAlias(int channelNum, string alias, out ChannelVariable var, out int var_index);

        /// <summary>
        /// Kinematics travel as opaque byte arrays in both directions, the getter assigning its
        /// array through out.
        /// </summary>
        ErrorCodes GetChannelKinematic(int channelNum, out byte[] data);
        ErrorCodes SetChannelKinematic(int channelNum, byte[] data);
        /// <summary>
        /// A channel's spindle count is a uint, and GetChannelSpAxNum maps a uint sp_index to a
        /// uint axis number.
        /// </summary>
        ErrorCodes GetChannelSpCount(int channelNum, out uint count);
        ErrorCodes GetChannelSpAxNum(int channelNum, uint sp_index, out uint ax_num);
        /// <summary>
        /// IsChannelInHomePosition has no out parameter, so its answer is carried only by the
        /// returned ErrorCodes value.
        /// </summary>
        ErrorCodes ChannelGoToHomePosition(int channelNum, uint hp_index);
        ErrorCodes IsChannelInHomePosition(int channelNum, uint hp_index);

        /// <summary>
        /// The getter's out type is uint and the setter's parameter is UInt32, which is the same
        /// type under another name.
        /// </summary>
        ErrorCodes GetChannelHandwheelAxNum(int channelNum, uint handwheel_index, out uint chan_ax_num);
        ErrorCodes SetChannelHandwheelAxNum(int channelNum, uint handwheel_index, UInt32 chan_ax_num);

        /// <summary>
        /// GetChannelContourInfo describes the contour as a whole, and GetChannelContourData reads
        /// one entry by uint line_index.
        /// </summary>
        ErrorCodes GetChannelContourInfo(int channelNum, out ChanContourInfo cci);
        ErrorCodes GetChannelContourData(int channelNum, uint line_index, out DrivesReposCmdData_t data);

        /// <summary>
        /// Get, Check and Run all use the same CH_STOP_DATA type, so a struct read with
        /// GetChannelStopData can be passed back to the other two.
        /// </summary>
        ErrorCodes GetChannelStopData(int channelNum, out CH_STOP_DATA stop_data);
        ErrorCodes CheckChannelStopData(int channelNum, CH_STOP_DATA stop_data);
        ErrorCodes RunChannelStopData(int channelNum, CH_STOP_DATA stop_data);

        /// <summary>
        /// The data readers take a CoordinateSystemType, so the same channel can be queried in
        /// different coordinate systems.
        /// </summary>
        ErrorCodes GetChannelAxesInfo(int channelNum, out NcChannelAxesInfo info);
        ErrorCodes GetChannelAxesData(int channelNum, CoordinateSystemType cst, out NcChannelAxesData data);
        ErrorCodes GetChannelToolPosAndOriData(int channelNum, CoordinateSystemType cst, out NcChannelToolPosAndOriData data);
        /// <summary>
        /// Interpolation and workpiece parameters each have a single reader without version plus a
        /// watch pair.
        /// </summary>
        ErrorCodes GetChannelIpoParams(int channelNum, out InterpolationParams_t ipo_params);
        ErrorCodes WatchChannelIpoParams(int channelNum, OnChangeIpoParams dlg);
        ErrorCodes BreakWatchChannelIpoParams(int channelNum, OnChangeIpoParams dlg);
        ErrorCodes GetChannelWorkpieceParams(int channelNum, out WorkpieceParams_t w_params);
        ErrorCodes WatchChannelWorkpieceParams(int channelNum, OnChangeWorkpieceParams dlg);
        ErrorCodes BreakWatchChannelWorkpieceParams(int channelNum, OnChangeWorkpieceParams dlg);

        ErrorCodes GetChannelInfo(int channelNum, out OperChannelData_t info);

        /// <summary>
        /// RunSearch takes a DRV_DATA_FPOS_T file position and a SearchStrategy, and GetSearchData
        /// reads the channel's search data.
        /// </summary>
        ErrorCodes GetSearchData(int channelNum, out ChannelSearchData_t data);
        ErrorCodes RunSearch(int channelNum, DRV_DATA_FPOS_T filedata, SearchStrategy strategy);

        /// <summary>
        /// Sync variables are indexed per channel, with double and Int64 kinds; the setters take
        /// the value by ref, so the caller must pass an assigned variable and the implementation
        /// can write back into it.
        /// </summary>
        ErrorCodes GetChanDblSyncVar(int channelNum, int index, out double value);
        ErrorCodes SetChanDblSyncVar(int channelNum, int index, ref double value);
        ErrorCodes GetChanIntSyncVar(int channelNum, int index, out Int64 value);
        ErrorCodes SetChanIntSyncVar(int channelNum, int index, ref Int64 value);

        ErrorCodes GetChannelToolParams(int channelNum, out bool is_tool_active, out ToolParam_t tparams);

        /// <summary>
        /// Axis members take int axisIndex. Most value readers have a versioned overload; the name,
        /// type, limit, info and flag readers and GetAxDiscr do not.
        /// </summary>
        ErrorCodes GetAxisName(int axisIndex, out string name);
        ErrorCodes GetAxisType(int axisIndex, out CommonAxisType type);
        ErrorCodes GetAxisUnit(int axisIndex, out CommonUnitType type);
        ErrorCodes GetAxisUnit(int axisIndex, out CommonUnitType type, out int version);
        ErrorCodes GetAxisChannelNum(int axisIndex, out int channelNum);
        ErrorCodes GetAxisChannelNum(int axisIndex, out int channelNum, out int version);
        ErrorCodes GetAxisActPosValue(int axisIndex, out double pos);
        ErrorCodes GetAxisActPosValue(int axisIndex, out double pos, out int version);
        ErrorCodes GetAxisEndPosValue(int axisIndex, out double pos);
        ErrorCodes GetAxisEndPosValue(int axisIndex, out double pos, out int version);
        ErrorCodes GetAxisActVelValue(int axisIndex, out double vel);
        ErrorCodes GetAxisActVelValue(int axisIndex, out double vel, out int version);
        ErrorCodes GetAxisEndVelValue(int axisIndex, out double vel);
        ErrorCodes GetAxisEndVelValue(int axisIndex, out double vel, out int version);
        ErrorCodes GetAxisAccelValue(int axisIndex, out double accel);
        ErrorCodes GetAxisAccelValue(int axisIndex, out double accel, out int version);
        ErrorCodes GetAxisDrPosValue(int axisIndex, out double pos);
        ErrorCodes GetAxisDrPosValue(int axisIndex, out double pos, out int version);
        ErrorCodes GetAxisEncPosValue(int axisIndex, out double pos);
        ErrorCodes GetAxisEncPosValue(int axisIndex, out double pos, out int version);
        ErrorCodes GetAxisDrVelValue(int axisIndex, out double vel);
        ErrorCodes GetAxisDrVelValue(int axisIndex, out double vel, out int version);
        ErrorCodes GetAxisMotionType(int axisIndex, out CommonMotionType type);
        ErrorCodes GetAxisMotionType(int axisIndex, out CommonMotionType type, out int version);
        ErrorCodes GetAxisMotionState(int axisIndex, out CommonAxisMotionState state);
        ErrorCodes GetAxisMotionState(int axisIndex, out CommonAxisMotionState state, out int version);
        /// <summary>
        /// End positions and maximum velocity each come back twice, as a double and as an int
        /// discrete value.
        /// </summary>
        ErrorCodes GetAxisLeftEndPos(int axisIndex, out double pos, out int posDiscr);
        ErrorCodes GetAxisRightEndPos(int axisIndex, out double pos, out int posDiscr);
        ErrorCodes GetAxisMaxVel(int axisIndex, out double vel, out int velDiscr);
        ErrorCodes IsAxisSpindle(int axisIndex, out bool is_ax_spindle);
        ErrorCodes IsAxisFeed(int axisIndex, out bool is_ax_feed);
        ErrorCodes GetNcAxInfo(int axisIndex, out NcAxisInfo_t ncaxinfo);
        ErrorCodes GetAxInfo(int axisIndex, out AxInfo_t axinfo);
        ErrorCodes IsAxisReferenced(int axisIndex, out bool is_ax_ref);
        /// <summary>
        /// SetRefAxPos takes a double position by axis index, while SetRefDrPos above takes an int
        /// position by drive index.
        /// </summary>
        ErrorCodes SetRefAxPos(int axisIndex, double axPos);
        /// <summary>
        /// Position, velocity and acceleration discretes are all returned together as doubles.
        /// </summary>
        ErrorCodes GetAxDiscr(int axisIndex, out double posDiscr, out double velDiscr, out double accDiscr);

        /// <summary>
        /// Each of the three use-counter calls returns an Int32 counter through out, so increment
        /// and decrement also report a count.
        /// </summary>
        ErrorCodes GetUseCounter(string fileName, out Int32 inUseCounter);
        ErrorCodes IncrementUseCounter(string fileName, out Int32 inUseCounter);
        ErrorCodes DecrementUseCounter(string fileName, out Int32 inUseCounter);
        ErrorCodes ChangeNcFileType(string fileName, FileTypes newType);
        /// <summary>
        /// File system sizes are doubles, both for the root and for the file system holding a named
        /// file.
        /// </summary>
        ErrorCodes GetNcRootDirectoryName(out string filename);
        ErrorCodes GetRootNcFsInfo(out double totalSize, out double freeSize);
        ErrorCodes GetNcFsInfo(string filename, out double totalSize, out double freeSize);
        ErrorCodes GetDirInfo(string filename, out NcFileInfo fileInfo);
        ErrorCodes GetFileInfo(string filename, out NcFileInfo fileInfo);
        /// <summary>
        /// GetChildFilesCount gives an int count for a directory, and GetChildFileInfo reads one
        /// child by int index.
        /// </summary>
        ErrorCodes GetChildFilesCount(string filename, out int count);
        ErrorCodes GetChildFileInfo(string filename, int index, out NcFileInfo fileInfo);
        ErrorCodes CreateDirectory(string filename);
        ErrorCodes RemoveDirectory(string filename);
        ErrorCodes CreateFile(string fileName);
        ErrorCodes DeleteFile(string fileName);
        /// <summary>
        /// Reading opens to get a handle and size, then ReadFile takes that handle with a start
        /// position, count, destination offset and a ref array, then EndFileReading takes the same
        /// file name and handle.
        /// </summary>
        ErrorCodes OpenFileForReading(string fileName, out int handle, out int size);
        ErrorCodes ReadFile(string fileName, int handle, int startPos, int count, int data_offset, ref byte[] data, out int received_count);
        ErrorCodes EndFileReading(string fileName, int handle);
        /// <summary>
        /// OpenFileForWriting takes the size as input where the reading open returns it; WriteFile
        /// passes its array without ref, so the implementation cannot replace the caller's array,
        /// and saved_count reports what was stored.
        /// </summary>
        ErrorCodes OpenFileForWriting(string fileName, out int handle, int size);
        ErrorCodes WriteFile(string fileName, int handle, int startPos, int count, int data_offset, byte[] data, out int saved_count);
        ErrorCodes EndFileWriting(string fileName, int handle);
        ErrorCodes GetFileMessagesInfo(out int count, out int free_count);
        /// <summary>
        /// The program table maps a UInt32 number to a filename in both directions.
        /// </summary>
        ErrorCodes GetProgTableItem(UInt32 number, out string filename);
        ErrorCodes SetProgTableItem(UInt32 number, string filename);
        /// <summary>
        /// HandleSpecFile assigns its result array through out and reports the number of bytes
        /// received separately.
        /// </summary>
        ErrorCodes HandleSpecFile(SpecFileCommand_t cmd, out byte[] data, out int received_count);

        /// <summary>
        /// Both existence checks return a plain bool with no ErrorCodes status.
        /// </summary>
        bool IsNcFileExist(string strNcFilename);
        bool IsNcDirectoryExist(string strNcFilename);

        /// <summary>
        /// PLC data is addressed by device type, data kind and uint address; bit access adds a byte
        /// bitIndex, and the block forms pass a count with the array, the getter assigning its
        /// array through out.
        /// </summary>
        ErrorCodes GetPlcBit(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, byte bitIndex, out bool data);
        ErrorCodes SetPlcBit(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, byte bitIndex, bool data);
        ErrorCodes GetPlcByte(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, out byte data);
        ErrorCodes SetPlcByte(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, byte data);
        ErrorCodes GetPlcData(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, uint count, out byte[] data);
        ErrorCodes SetPlcData(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, uint count, byte[] data);

        /// <summary>
        /// Driver members are keyed by NcDriverType. CreateDriverWrapper and DestroyDriverWrapper
        /// pair up, as do LoadDriver and UnloadDriver, which both return a linkCounter through out.
        /// </summary>
        ErrorCodes IsDriverTypeValid(NcDriverType type);
        ErrorCodes CreateDriverWrapper(NcDriverType type);
        ErrorCodes DestroyDriverWrapper(NcDriverType type);
        ErrorCodes LoadDriver(NcDriverType type, out int linkCounter);
        ErrorCodes UnloadDriver(NcDriverType type, out int linkCounter);
        ErrorCodes DriverTest(NcDriverType type, out NcDriverDiagData driverData);
        /// <summary>
        /// The port, PCI, interrupt, memory-map and command calls pass their structs by ref, so
        /// each caller-initialised struct serves as both request and result.
        /// </summary>
        ErrorCodes DriverWrite(NcDriverType type, ref NcDriverPortData portData);
        ErrorCodes DriverRead(NcDriverType type, ref NcDriverPortData portData);
        ErrorCodes DriverFindPci(NcDriverType type, ref NcDriverPciData pciData);
        ErrorCodes DriverGetInterrupt(NcDriverType type, ref NcDriverInterruptData interruptData);
        ErrorCodes DriverSetInterrupt(NcDriverType type, ref NcDriverInterruptData interruptData);
        ErrorCodes DriverGetMemMap(NcDriverType type, ref NcDriverMemMap memMap);
        ErrorCodes DriverSetMemMap(NcDriverType type, ref NcDriverMemMap memMap);
        ErrorCodes DriverReadDrvStdData(NcDriverType type, ref NcDriverDrvStdData drvStdData);
        ErrorCodes DriverHandleDriveCommand(NcDriverType type, ref NcDriverDriveCommand driveCommand);
        ErrorCodes DriverHandleNcCommand(NcDriverType type, ref NcDriverNcCommand ncCommand);
        ErrorCodes DriverHandleVarCommand(NcDriverType type, ref NcDriverVarCommand varCommand);

        /// <summary>
        /// The drive data readers fill caller-initialised structs by ref and take no driver type.
        /// </summary>
        ErrorCodes DriverGetDrivesJogData(ref ALL_DRIVES_JOG_T data);
        ErrorCodes DriverGetDrivesMotData(ref NcDriverAllDrivesMotData data);
        ErrorCodes DriverGetDrivesBaseData(ref ALL_DRIVES_BASE_T data);
        ErrorCodes DriverGetDrivesMiscData(ref ALL_DRIVES_MISC_T data);
        ErrorCodes DriverGetDrivesRegData(ref ALL_DRIVE_REG_VALUES_T data);
        /// <summary>
        /// The I/O debug parameters are set by value and read by ref, and DriverGetIoDbgData
        /// returns a List of entries through out for a uint index.
        /// </summary>
        ErrorCodes DriverSetIoDbgParams(IO_DBG_PARAMS_T param);
        ErrorCodes DriverGetIoDbgParams(ref IO_DBG_PARAMS_T param);
        ErrorCodes DriverGetIoDbgData(uint index, out List<IO_DBG_DATA_T> data_list);

        /// <summary>
        /// GetMeasurementParam fills a caller-initialised struct by ref and SetMeasurementParam
        /// takes it by value; SetChannelMeasurementParams and one GetChannelMeasurementParams
        /// overload take no arguments.
        /// </summary>
        ErrorCodes GetMeasurementParam(ref MeasurementParam_t measurementParam);
        ErrorCodes SetMeasurementParam(MeasurementParam_t measurementParam);
        ErrorCodes SetChannelMeasurementParams();
        /// <summary>
        /// These channel measurement readers take a ref array of MeasurementChannelVariable_t plus
        /// a channel number; ref lets the implementation fill the caller's array or replace it, so
        /// the caller reads its variable after the call rather than a saved copy of the old
        /// reference.
        /// </summary>
        ErrorCodes GetChannelMeasurementParams(ref MeasurementChannelVariable_t[] channelVariables, int channelNumber);
        ErrorCodes GetChannelMeasurementParams();
        ErrorCodes GetSpindleDevations(ref MeasurementChannelVariable_t[] channelVariables, int channelNumber);
        ErrorCodes GetRadiusOfBall(ref MeasurementChannelVariable_t[] channelVariables, int channelNumber);
        ErrorCodes GetProbeLength(ref MeasurementChannelVariable_t[] probeLegth, int channelNumber);
    }
}
