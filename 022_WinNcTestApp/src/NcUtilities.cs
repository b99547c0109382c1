using System;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Kernel requests and drive checks shared by the lab controls.
    /// </summary>
    public static class NcUtilities
    {
        public static bool HasDriveStatusFlag(DriveStatusFlags flag, ushort drive_status)
        {
            return (drive_status & (ushort)flag) == (ushort)flag;
        }

        /// <summary>
        /// Oscilloscope data of all drives (GetAllDrivesOscData of the driver).
        /// </summary>
        public static ErrorCodes DriverGetDrivesOscData(AbstractServer server, ref NcDriverAllDrivesOscData data)
        {
            if (server == null || server.NcFunctions == null || data == null)
                return ErrorCodes.NullPointer;

            NcDriverNcCommand cmd = new NcDriverNcCommand();
            cmd.Command = NcCmdCodes.GetAllDrivesOscData;
            ErrorCodes err = server.NcFunctions.DriverHandleNcCommand(NcDriverType.SERCOS, ref cmd);
            if (err != ErrorCodes.NoError)
                return err;

            int offset = 0;
            return data.ReadFromBuffer(cmd.Data, ref offset);
        }

        /// <summary>
        /// Sets the probe trigger distance of every virtual drive to 0 % in the machine parameters
        /// of the server and writes them to the kernel.
        /// </summary>
        public static ErrorCodes VirtDriveProbeDistOff(AbstractServer server)
        {
            if (server == null || server.MachParams == null || !server.MachParams.AreDataValid)
                return ErrorCodes.NullPointer;

            DriveMachParam_t[] drives = server.MachParams._NcMachParam_t.DriveMachParam;
            for (int i = 0; i < drives.Length; i++)
            {
                if ((InterruptHandlerType)drives[i].driveType == InterruptHandlerType.Virt)
                    drives[i].uint8_v_probe_dist_percent = 0;
            }
            return SpecFilesHandler.WriteMpToNc(server, server.MachParams.Data);
        }

        /// <summary>
        /// Puts the regulator of every virtual drive to the simple position/velocity regulator.
        /// </summary>
        public static ErrorCodes NormalizeVirtDriveRegulators(AbstractServer server)
        {
            if (server == null || server.NcFunctions == null || server.MachParams == null || !server.MachParams.AreDataValid)
                return ErrorCodes.NullPointer;

            ErrorCodes res = ErrorCodes.NoError;
            DriveMachParam_t[] drives = server.MachParams._NcMachParam_t.DriveMachParam;
            for (UInt16 i = 0; i < drives.Length; i++)
            {
                if ((InterruptHandlerType)drives[i].driveType != InterruptHandlerType.Virt)
                    continue;

                BaseDrvRegulator reg = new BaseDrvRegulator();
                ErrorCodes err = DrvCommandUtilites.GetRegulator(server.NcFunctions, i, ref reg);
                if (err == ErrorCodes.NoError)
                {
                    reg.type = DriveRegulatorTypes.PosVelSimple;
                    err = DrvCommandUtilites.SetRegulator(server.NcFunctions, i, ref reg);
                }
                if (err != ErrorCodes.NoError)
                    res = err;
            }
            return res;
        }
    }
}
