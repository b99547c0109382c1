/*
 * Static helpers that turn typed drive operations into an NcDriverDriveCommand. Each helper fills
 * DriveIndex, Command, Size and any payload, sends the command through
 * INcFunctions.DriverHandleDriveCommand for the SERCOS driver, and decodes the reply from the same
 * command's Data bytes. A null INcFunctions, a call that does not return NoError and a
 * CmdErrorCode other than NoError all give GenericError. Scalars travel as consecutive 4-byte
 * BitConverter fields in machine byte order, and structures are marshalled to or from Data.
 * Setters taking ref arguments overwrite them with what the driver leaves in Data.
 */
using System;
using System.Text;


namespace EvvaVo
{
    public sealed class DrvCommandUtilites
    {
        /// <summary>
        /// Shared body of the flag setters: the flags go as a single byte in Data[0] with Size 1,
        /// and only the command code differs between callers.
        /// </summary>
        private static ErrorCodes SetDriveSwitchFlags(INcFunctions iNcFunctions, UInt16 drIndex, DriveSwitchFlags flags, DriveCmdCodes cmd_code)
        {
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = cmd_code;
            cmd.Size = 1;
            cmd.Data[0] = (byte)flags;
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Shared body of the flag readers: a reply with Size below 1 is an error, and flags is
        /// written only after every check has passed, so on failure the caller keeps its old value.
        /// </summary>
        private static ErrorCodes GetDriveSwitchFlags(INcFunctions iNcFunctions, UInt16 drIndex, ref DriveSwitchFlags flags, DriveCmdCodes cmd_code)
        {
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = cmd_code;
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError || cmd.Size < 1)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                flags = (DriveSwitchFlags)cmd.Data[0];
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public static ErrorCodes SetPhysSwitchFlags(INcFunctions iNcFunctions, UInt16 drIndex, DriveSwitchFlags flags)
        {
            return SetDriveSwitchFlags(iNcFunctions, drIndex, flags, DriveCmdCodes.SetPhysSwitchFlags);
        }

        public static ErrorCodes SetOnSwitchFlags(INcFunctions iNcFunctions, UInt16 drIndex, DriveSwitchFlags flags)
        {
            return SetDriveSwitchFlags(iNcFunctions, drIndex, flags, DriveCmdCodes.SetOnSwitchFlags);
        }

        /// <summary>
        /// Both outputs are zeroed before any check, so every failure returns them as 0. The reply
        /// holds over in bytes 0–3 and ext_over in bytes 4–7.
        /// </summary>
        public static ErrorCodes GetDriveOvers(INcFunctions iNcFunctions, UInt16 drIndex, ref UInt32 over, ref UInt32 ext_over)
        {
            over = 0;
            ext_over = 0;
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.GetOvers;
            cmd.Size = 8;
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            over = BitConverter.ToUInt32(cmd.Data, 0);
            ext_over = BitConverter.ToUInt32(cmd.Data, 4);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// The new value goes in Data bytes 0–3, and on success over is replaced by the first 4
        /// bytes of the reply. On failure over is left as passed.
        /// </summary>
        public static ErrorCodes SetDriveOver(INcFunctions iNcFunctions, UInt16 drIndex, ref UInt32 over)
        {
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.SetOver;
            cmd.Size = 4;
            Array.Copy(BitConverter.GetBytes(over), 0, cmd.Data, 0, 4);
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            over = BitConverter.ToUInt32(cmd.Data, 0);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same exchange as SetDriveOver, using the SetExtOver command code.
        /// </summary>
        public static ErrorCodes SetDriveExtOver(INcFunctions iNcFunctions, UInt16 drIndex, ref UInt32 ext_over)
        {
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.SetExtOver;
            cmd.Size = 4;
            Array.Copy(BitConverter.GetBytes(ext_over), 0, cmd.Data, 0, 4);
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            ext_over = BitConverter.ToUInt32(cmd.Data, 0);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Outputs are zeroed first, so failure yields zeros. The reply is read as pos, vel and
        /// torq at offsets 0, 4 and 8, 12 bytes in all.
        /// </summary>
        public static ErrorCodes GetCurValues(INcFunctions iNcFunctions, UInt16 drIndex, ref Int32 pos, ref Int32 vel, ref Int32 torq)
        {
            pos = 0;
            vel = 0;
            torq = 0;
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.GetCurValues;
            cmd.Size = 12;
            Int32 ind = 0;
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            ind = 0;
            pos = BitConverter.ToInt32(cmd.Data, ind);
            ind += 4;
            vel = BitConverter.ToInt32(cmd.Data, ind);
            ind += 4;
            torq = BitConverter.ToInt32(cmd.Data, ind);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Packs pos, vel and torq at offsets 0, 4 and 8, then on success overwrites all three with
        /// the same layout read back from the reply.
        /// </summary>
        public static ErrorCodes SetCurValues(INcFunctions iNcFunctions, UInt16 drIndex, ref Int32 pos, ref Int32 vel, ref Int32 torq)
        {
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.SetCurValues;
            cmd.Size = 12;
            Int32 ind = 0;
            Array.Copy(BitConverter.GetBytes(pos), 0, cmd.Data, ind, 4);
            ind += 4;
            Array.Copy(BitConverter.GetBytes(vel), 0, cmd.Data, ind, 4);
            ind += 4;
            Array.Copy(BitConverter.GetBytes(torq), 0, cmd.Data, ind, 4);
            ind += 4;
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            ind = 0;
            pos = BitConverter.ToInt32(cmd.Data, ind);
            ind += 4;
            vel = BitConverter.ToInt32(cmd.Data, ind);
            ind += 4;
            torq = BitConverter.ToInt32(cmd.Data, ind);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same layout and zero-on-failure rule as GetCurValues, using the GetCmdValues command
        /// code.
        /// </summary>
        public static ErrorCodes GetCmdValues(INcFunctions iNcFunctions, UInt16 drIndex, ref Int32 pos, ref Int32 vel, ref Int32 torq)
        {
            pos = 0;
            vel = 0;
            torq = 0;
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.GetCmdValues;
            cmd.Size = 12;
            Int32 ind = 0;
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            ind = 0;
            pos = BitConverter.ToInt32(cmd.Data, ind);
            ind += 4;
            vel = BitConverter.ToInt32(cmd.Data, ind);
            ind += 4;
            torq = BitConverter.ToInt32(cmd.Data, ind);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same packing and read-back as SetCurValues, using the SetCmdValues command code.
        /// </summary>
        public static ErrorCodes SetCmdValues(INcFunctions iNcFunctions, UInt16 drIndex, ref Int32 pos, ref Int32 vel, ref Int32 torq)
        {
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.SetCmdValues;
            cmd.Size = 12;
            Int32 ind = 0;
            Array.Copy(BitConverter.GetBytes(pos), 0, cmd.Data, ind, 4);
            ind += 4;
            Array.Copy(BitConverter.GetBytes(vel), 0, cmd.Data, ind, 4);
            ind += 4;
            Array.Copy(BitConverter.GetBytes(torq), 0, cmd.Data, ind, 4);
            ind += 4;
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            ind = 0;
            pos = BitConverter.ToInt32(cmd.Data, ind);
            ind += 4;
            vel = BitConverter.ToInt32(cmd.Data, ind);
            ind += 4;
            torq = BitConverter.ToInt32(cmd.Data, ind);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// The caller supplies the regulator object, and its GetSize result becomes the command
        /// size; a null regulator is an error.
        /// </summary>
        public static ErrorCodes GetRegulator(INcFunctions iNcFunctions, UInt16 drIndex, ref BaseDrvRegulator regulator)
        {
            if (iNcFunctions == null || regulator == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.GetRegulator;
            cmd.Size = regulator.GetSize();
            Int32 ind = 0;
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            ind = 0;
            // Layout: a 4-byte type, then one Int32 for each entry of regulator.parameters. With
            // three parameters the fields sit at offsets 0, 4, 8 and 12.
            UInt32 type = BitConverter.ToUInt32(cmd.Data, ind);
            ind += 4;
            // A type number that is not a defined DriveRegulatorTypes member returns GenericError
            // before regulator is touched.
            if (!Enum.IsDefined(typeof(DriveRegulatorTypes), (DriveRegulatorTypes)type))
            {
                return ErrorCodes.GenericError;
            }
            regulator.type = (DriveRegulatorTypes)type;
            for (int i = 0; i < regulator.parameters.Length; i++)
            {
                regulator.parameters[i] = BitConverter.ToInt32(cmd.Data, ind);
                ind += 4;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes the regulator in the same layout GetRegulator reads: the type first, then each
        /// parameter in array order.
        /// </summary>
        public static ErrorCodes SetRegulator(INcFunctions iNcFunctions, UInt16 drIndex, ref BaseDrvRegulator regulator)
        {
            if (iNcFunctions == null || regulator == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.SetRegulator;
            cmd.Size = regulator.GetSize();
            Int32 ind = 0;
            Int32 i = 0;
            Array.Copy(BitConverter.GetBytes((UInt32)regulator.type), 0, cmd.Data, ind, 4);
            ind += 4;
            for (i = 0; i < regulator.parameters.Length; i++)
            {
                Array.Copy(BitConverter.GetBytes(regulator.parameters[i]), 0, cmd.Data, ind, 4);
                ind += 4;
            }
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            ind = 0;
            // The reply is decoded exactly as in GetRegulator. An undefined type returns
            // GenericError and leaves the regulator holding what was sent.
            UInt32 type = BitConverter.ToUInt32(cmd.Data, ind);
            ind += 4;
            if (!Enum.IsDefined(typeof(DriveRegulatorTypes), (DriveRegulatorTypes)type))
            {
                return ErrorCodes.GenericError;
            }
            regulator.type = (DriveRegulatorTypes)type;
            for (i = 0; i < regulator.parameters.Length; i++)
            {
                regulator.parameters[i] = BitConverter.ToInt32(cmd.Data, ind);
                ind += 4;
            }
            return ErrorCodes.NoError;
        }

        public static ErrorCodes SetCurSwitchFlags(INcFunctions iNcFunctions, UInt16 drIndex, DriveSwitchFlags flags)
        {
            return SetDriveSwitchFlags(iNcFunctions, drIndex, flags, DriveCmdCodes.SetCurSwitchFlags);
        }

        public static ErrorCodes ClearCurSwitchFlags(INcFunctions iNcFunctions, UInt16 drIndex, DriveSwitchFlags flags)
        {
            return SetDriveSwitchFlags(iNcFunctions, drIndex, flags, DriveCmdCodes.ClearCurSwitchFlags);
        }

        public static ErrorCodes ReadAllCurSwitchFlags(INcFunctions iNcFunctions, UInt16 drIndex, ref DriveSwitchFlags flags)
        {
            return GetDriveSwitchFlags(iNcFunctions, drIndex, ref flags, DriveCmdCodes.ReadAllCurSwitchFlags);
        }

        public static ErrorCodes WriteAllCurSwitchFlags(INcFunctions iNcFunctions, UInt16 drIndex, DriveSwitchFlags flags)
        {
            return SetDriveSwitchFlags(iNcFunctions, drIndex, flags, DriveCmdCodes.WriteAllCurSwitchFlags);
        }

        /// <summary>
        /// Sends an empty request, with Size 0, and reads the answer as a DRIVE_REG_INFO_DATA_T
        /// laid out from the start of Data.
        /// </summary>
        public static ErrorCodes GetDrvRegInfo(INcFunctions iNcFunctions, UInt16 drIndex, ref DRIVE_REG_INFO_DATA_T data)
        {
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            NcDriverDriveCommand cmd = new NcDriverDriveCommand();
            cmd.DriveIndex = drIndex;
            cmd.Command = DriveCmdCodes.GetDrvRegInfo;
            cmd.Size = 0;
            if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                // Pinning keeps Data at a fixed address while PtrToStructure reads the struct from
                // it.
                System.Runtime.InteropServices.GCHandle pinnedPacket = System.Runtime.InteropServices.GCHandle.Alloc(cmd.Data, System.Runtime.InteropServices.GCHandleType.Pinned);
                data = (DRIVE_REG_INFO_DATA_T)System.Runtime.InteropServices.Marshal.PtrToStructure(pinnedPacket.AddrOfPinnedObject(), typeof(DRIVE_REG_INFO_DATA_T));
                pinnedPacket.Free();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// The request size is the struct's unmanaged size from Marshal.SizeOf. The driver call is
        /// also inside the try, so any exception it throws is logged and returns GenericError.
        /// </summary>
        public static ErrorCodes GetDrvSrcExtData(INcFunctions iNcFunctions, UInt16 drIndex, ref DRIVE_SERCOS_EXT_DATA_T data)
        {
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                NcDriverDriveCommand cmd = new NcDriverDriveCommand();
                cmd.DriveIndex = drIndex;
                cmd.Command = DriveCmdCodes.GetDrvSrcExtData;
                cmd.Size = (UInt16)System.Runtime.InteropServices.Marshal.SizeOf(data);
                if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                    || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
                System.Runtime.InteropServices.GCHandle pinnedPacket = System.Runtime.InteropServices.GCHandle.Alloc(cmd.Data, System.Runtime.InteropServices.GCHandleType.Pinned);
                data = (DRIVE_SERCOS_EXT_DATA_T)System.Runtime.InteropServices.Marshal.PtrToStructure(pinnedPacket.AddrOfPinnedObject(), typeof(DRIVE_SERCOS_EXT_DATA_T));
                pinnedPacket.Free();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Turns the struct into bytes by marshalling it into unmanaged memory, then copying Size
        /// bytes of that memory into Data before sending.
        /// </summary>
        public static ErrorCodes SetDrvSrcExtData(INcFunctions iNcFunctions, UInt16 drIndex, DRIVE_SERCOS_EXT_DATA_T data)
        {
            if (iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                NcDriverDriveCommand cmd = new NcDriverDriveCommand();
                cmd.DriveIndex = drIndex;
                cmd.Command = DriveCmdCodes.SetDrvSrcExtData;
                cmd.Size = (UInt16)System.Runtime.InteropServices.Marshal.SizeOf(data);
                System.IntPtr pnt = System.Runtime.InteropServices.Marshal.AllocHGlobal(cmd.Size);
                if (pnt == System.IntPtr.Zero)
                {
                    return ErrorCodes.GenericError;
                }
                // The block was just allocated and holds no earlier struct, so false tells
                // StructureToPtr not to free old contents first.
                System.Runtime.InteropServices.Marshal.StructureToPtr(data, pnt, false);
                System.Runtime.InteropServices.Marshal.Copy(pnt, cmd.Data, 0, cmd.Size);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pnt);
                if (iNcFunctions.DriverHandleDriveCommand(NcDriverType.SERCOS, ref cmd) != ErrorCodes.NoError
                    || cmd.CmdErrorCode != DriveCmdErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
    };
};
