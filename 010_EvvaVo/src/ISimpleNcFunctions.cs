using System;

namespace EvvaVo
{
    /// <summary>
    /// Simple NC
    /// </summary>
    /// 
    public interface ISimpleNcFunctions : ISimpleSercosFunctions, IXdataFunctions
    {
        /// <summary>
        /// Get version from NC
        /// </summary>
        /// <param name="majorVersion">Major</param>
        /// <param name="minorVersion">Minor</param>
        /// <returns>State of operation</returns>
        /// 
        ErrorCodes GetNcVersion(out int majorVersion, out int minorVersion);

        /// <summary>
        /// Get latest systematical error
        /// </summary>
        /// <param name="errorCode">error code</param>
        /// <returns>State of operation</returns>
        /// 
        ErrorCodes GetNcError(out int errorCode);

        /// <summary>
        /// Get current date and time.
        /// </summary>
        /// <param name="dt">output date.</param>
        /// <returns>State of operation</returns>
        /// 
        ErrorCodes GetNcTime(out DateTime dt);

        /// <summary>
        /// Get start date and time.
        /// </summary>
        /// <param name="dt">output date.</param>
        /// <returns>State of operation</returns>
        /// 
        ErrorCodes GetNcStartTime(out DateTime dt);

        /// <summary>
        /// Get work time. Time from start up of NC.
        /// </summary>
        /// <param name="mks">output time in microseconds.</param>
        /// <returns>State of operation</returns>
        /// 
        ErrorCodes GetNcWorkTimeMks(out UInt64 mks);

        /// <summary>
        /// Get diagnostic data.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="driverData"></param>
        /// <returns></returns>
        ErrorCodes GetDriverDiagData(NcDriverType type, out NcDriverDiagData driverData);

        /// <summary>
        /// Get current kernel time for driver..
        /// </summary>
        /// <param name="mks">output time in microseconds.</param>
        /// <param name="type"></param>
        /// <returns>State of operation</returns>
        /// 
        ErrorCodes DriverGetKernelTime(NcDriverType type, out UInt64 mks);

        /// <summary>
        /// Reinit drives.
        /// </summary>
        /// <returns></returns>
        ErrorCodes DriverReinitDrives(InterruptHandlerType type);

        /// <summary>
        /// Статус подключения ядра.
        /// </summary>
        /// 
        ConnectStates ConnectState { get; }

        /// <summary>
        /// Raised when ConnectState changes, so callers can react to the kernel link going up or
        /// down without polling.
        /// </summary>
        event OnChangeConnectState ChangeConnectState;

    }
}
