/*
 * Reads and writes permanent system variables, either 64-bit integers or doubles, through
 * AbstractServer.DriverHandleVarCommand for the SERCOS driver. PreparePermVarCommand builds each
 * request and returns null for an index at or above PERM_INT_VARS_COUNT_C or for a type other than
 * SINT_64 and DOUBLE. The four public methods share one pattern. A null server or null request
 * gives GenericError. A driver error code is returned unchanged, and a non-zero varCmd.Error gives
 * GenericError. Otherwise 8 bytes are decoded from Data. Exceptions are logged and reported as
 * GenericError.
 */
using System;
using System.Text;


namespace EvvaVo
{
    public class SysVarUtilites
    {
        protected static NcDriverVarCommand PreparePermVarCommand(UInt32 var_index, SysVarTypes type, SysVarCommands cmd)
        {
            // This one bound applies to both types, so an index equal to PERM_INT_VARS_COUNT_C is
            // refused for doubles too.
            if (var_index >= PcNcConstants.PERM_INT_VARS_COUNT_C)
            {
                return null;
            }

            NcDriverVarCommand varCmd = new NcDriverVarCommand();
            varCmd.Kind = SysVarKinds.Permanent;
            varCmd.Command = cmd;
            switch (type)
            {
                case SysVarTypes.SINT_64:
                    varCmd.Type = SysVarTypes.SINT_64;
                    varCmd.VarLength = 8;
                    break;
                case SysVarTypes.DOUBLE:
                    varCmd.Type = SysVarTypes.DOUBLE;
                    varCmd.VarLength = 8;
                    break;
                default:
                    return null;
            }
            // The variable index is passed as Offset unchanged, not scaled by VarLength.
            varCmd.Offset = var_index;
            return varCmd;
        }

        public SysVarUtilites()
        {

        }

        /// <summary>
        /// var_value is assigned only after every check succeeds, so on any failure the caller's
        /// value is left unchanged.
        /// </summary>
        public static ErrorCodes ReadIntPermVar(AbstractServer server, UInt32 var_index, ref Int64 var_value)
        {
            if (server == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                NcDriverVarCommand varCmd = PreparePermVarCommand(var_index, SysVarTypes.SINT_64, SysVarCommands.Read);
                if (varCmd == null)
                {
                    return ErrorCodes.GenericError;
                }
                // A failure of the call itself is handed back with its own error code, while a
                // per-variable error reported in varCmd.Error becomes GenericError.
                ErrorCodes err_code = server.DriverHandleVarCommand(NcDriverType.SERCOS, ref varCmd);
                if (err_code != ErrorCodes.NoError)
                {
                    return err_code;
                }
                if (varCmd.Error != 0)
                {
                    return ErrorCodes.GenericError;
                }
                var_value = BitConverter.ToInt64(varCmd.Data, 0);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public static ErrorCodes ReadDblPermVar(AbstractServer server, UInt32 var_index, ref double var_value)
        {
            if (server == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                NcDriverVarCommand varCmd = PreparePermVarCommand(var_index, SysVarTypes.DOUBLE, SysVarCommands.Read);
                if (varCmd == null)
                {
                    return ErrorCodes.GenericError;
                }
                ErrorCodes err_code = server.DriverHandleVarCommand(NcDriverType.SERCOS, ref varCmd);
                if (err_code != ErrorCodes.NoError)
                {
                    return err_code;
                }
                if (varCmd.Error != 0)
                {
                    return ErrorCodes.GenericError;
                }
                // Decoded with BitConverter in machine byte order, like the integer variant.
                var_value = BitConverter.ToDouble(varCmd.Data, 0);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Sends the value as 8 bytes, then on success replaces var_value with the first 8 bytes of
        /// the reply Data.
        /// </summary>
        public static ErrorCodes WriteIntPermVar(AbstractServer server, UInt32 var_index, ref Int64 var_value)
        {
            if (server == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                NcDriverVarCommand varCmd = PreparePermVarCommand(var_index, SysVarTypes.SINT_64, SysVarCommands.Write);
                if (varCmd == null)
                {
                    return ErrorCodes.GenericError;
                }
                // The value is written at position 0 of the command's data before the request is
                // sent.
                varCmd.WriteData(BitConverter.GetBytes(var_value), 0, 8);
                ErrorCodes err_code = server.DriverHandleVarCommand(NcDriverType.SERCOS, ref varCmd);
                if (err_code != ErrorCodes.NoError)
                {
                    return err_code;
                }
                if (varCmd.Error != 0)
                {
                    return ErrorCodes.GenericError;
                }
                var_value = BitConverter.ToInt64(varCmd.Data, 0);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same write and read-back sequence as WriteIntPermVar, with the value encoded as a
        /// double.
        /// </summary>
        public static ErrorCodes WriteDblPermVar(AbstractServer server, UInt32 var_index, ref double var_value)
        {
            if (server == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                NcDriverVarCommand varCmd = PreparePermVarCommand(var_index, SysVarTypes.DOUBLE, SysVarCommands.Write);
                if (varCmd == null)
                {
                    return ErrorCodes.GenericError;
                }
                varCmd.WriteData(BitConverter.GetBytes(var_value), 0, 8);
                ErrorCodes err_code = server.DriverHandleVarCommand(NcDriverType.SERCOS, ref varCmd);
                if (err_code != ErrorCodes.NoError)
                {
                    return err_code;
                }
                if (varCmd.Error != 0)
                {
                    return ErrorCodes.GenericError;
                }
                var_value = BitConverter.ToDouble(varCmd.Data, 0);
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
