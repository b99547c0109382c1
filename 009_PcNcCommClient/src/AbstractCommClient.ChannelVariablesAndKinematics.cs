/*
 * Sends channel-scoped requests to the NC server and turns the replies into return values. The
 * requests cover channel variables, kinematics, home positions, handwheel axis assignment, contour
 * and stop data, axes data and interpolation parameters. Every method builds an NcRequest, sets
 * its Kind (Command, GetData, SetData or Watch) and a channel sub-index through
 * SetObjectType_Channel, and optionally fills transferredToNcData with its byte count in
 * transferredToNcDataSize before calling Serialize. The buffer then goes out through ReceiveVoid,
 * ReceiveUIntData or ReceiveNcData, the last given the reply size to expect, and fixed-layout
 * replies are unmarshalled with MarshalHelper. Name-based variable reads and writes first call
 * FindChannelVarForProgName to resolve an index, then use the index-based calls.
 */
using EvvaVo;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace PcNcCommClient
{
    public partial class AbstractCommClient : AbstractServer,
                                      INcFunctions,
                                      ISimpleNcFunctions,
                                      ISimpleSercosFunctions,
                                      IXdataFunctions,
                                      IMachParamFunctions,
                                      ICompensationsFunctions,
                                      IToolTableFunctions,
                                      IZeroShiftTableFunctions,
                                      ISimpleSoftPlcHandler
    {

        #region INcFunctions Member

        /// <summary>
        /// Removes the channel variable at var_index with an 8-byte payload: operation code 3, then
        /// the index. Negative indices are refused before any request is built, and the method
        /// returns NoError only when ReceiveVoid does.
        /// </summary>
        public virtual ErrorCodes DeleteChannelVar(int channelNum, int var_index)
        {
            if (var_index < 0) return ErrorCodes.GenericError;

            byte[] buf = null;

            try
            {

                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.Command;
                // Channel variable operations all share sub-index ChanVariable; the first uint
                // of the payload selects the operation (3 delete, 4 write, 5 find by alias, 7 find
                // by program name).
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanVariable);

                using (MemoryStream ms = new MemoryStream())
                {
                    // 1. 4 Bytes für den Header

                    req.MainType.channelRequest.transferredToNcDataSize = 0;
                    // 2 + 1 yields operation code 3. Each field is written as four bytes and
                    // transferredToNcDataSize grows with each write, so it equals the stream
                    // length when the array is taken. Example: var_index 12 gives the payload 3,
                    // 12 in host byte order, with size 8.
                    ms.Write(BitConverter.GetBytes(2 + 1), 0, sizeof(uint));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);

                    // 2. 4 Bytes für den Index
                    ms.Write(BitConverter.GetBytes(var_index), 0, sizeof(uint));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);


                    req.MainType.channelRequest.transferredToNcData = ms.ToArray();
                }

                // A false Serialize result ends the call with GenericError, and nothing is sent.
                if (!req.Serialize(out buf)) return ErrorCodes.GenericError;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // Sending happens outside the try block, so transport errors come back as their own
            // error codes rather than being flattened to GenericError.
            ErrorCodes err = this.ReceiveVoid(buf);
            if (err != ErrorCodes.NoError) return err;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads a variable by name in two round trips: FindChannelVarForProgName resolves the name
        /// to metadata and an index, then GetChannelVarAt fetches the value at that index. A failed
        /// lookup, a null result, a negative index or a variable whose CanBeRead flag is false all
        /// collapse to GenericError, so the lookup's own error code is not passed on.
        /// </summary>
        public virtual ErrorCodes ReadChannelVarValue(int channelNum, string progName, out ChannelVariable var)
        {
            var = null;
            int var_index = -1;
            ChannelVariable varTmp = null;
            ErrorCodes err = FindChannelVarForProgName(channelNum, progName, out varTmp, out var_index);
            if (err != ErrorCodes.NoError ||
                varTmp == null || !varTmp.CanBeRead ||
                var_index < 0)
            {
                return ErrorCodes.GenericError;
            }

            return GetChannelVarAt(channelNum, var_index, out var);
        }

        /// <summary>
        /// Writes by name. The name in var.VarName is resolved with FindChannelVarForProgName, and
        /// write permission is checked on the variable the server returned, not on the caller's
        /// object. The value bytes still come from var, and the index overload checks
        /// var.CanBeWrite again. A null var or a VarLength of zero is refused before any request is
        /// made.
        /// </summary>
        public virtual ErrorCodes WriteChannelVarValue(int channelNum, ChannelVariable var)
        {
            if (var == null || var.VarLength == 0)
                return ErrorCodes.GenericError;

            ChannelVariable varTmp = null;
            int var_index = -1;
            ErrorCodes err = FindChannelVarForProgName(channelNum, var.VarName, out varTmp, out var_index);
            if (err != ErrorCodes.NoError ||
                varTmp == null || !varTmp.CanBeWrite ||
                var_index < 0)
            {
                return ErrorCodes.GenericError;
            }

            return WriteChannelVarValue(channelNum, var_index, var);
        }


        /// <summary>
        /// Writes var's value at a known index. Only the caller's own CanBeWrite flag and VarLength
        /// are checked here, and no lookup is made before the write is sent.
        /// </summary>
        public virtual ErrorCodes WriteChannelVarValue(int channelNum, int var_index, ChannelVariable var)
        {
            if (var == null || var.VarLength == 0 || !var.CanBeWrite)
                return ErrorCodes.GenericError;

            byte[] buf = null;

            try
            {

                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanVariable);

                using (MemoryStream ms = new MemoryStream())
                {
                    // 1. 4 Bytes für den Header

                    req.MainType.channelRequest.transferredToNcDataSize = 0;
                    // Operation code 4 (2 + 2) marks a write. The payload is the code, the index,
                    // then VarLength value bytes. For VarLength 8, transferredToNcDataSize ends at
                    // 4 + 4 + 8 = 16.
                    ms.Write(BitConverter.GetBytes(2 + 2), 0, sizeof(uint));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);

                    // 2. 4 Bytes für den Index
                    ms.Write(BitConverter.GetBytes(var_index), 0, sizeof(uint));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);

                    // ggf. noch den Inhalt
                    ms.Write(var.GetValueBytes(), 0, (int)var.VarLength);
                    req.MainType.channelRequest.transferredToNcDataSize += var.VarLength;

                    req.MainType.channelRequest.transferredToNcData = ms.ToArray();
                }

                if (!req.Serialize(out buf))
                    return ErrorCodes.GenericError;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }


            ErrorCodes err = this.ReceiveVoid(buf);
            if (err != ErrorCodes.NoError)
                return err;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Looks a variable up by alias with operation code 5. The request carries the code and the
        /// fixed-size VarName_t bytes. The reply must hold a serialized ChannelVariable followed by
        /// its int32 index, which is why size_needed is ChannelVariable.SizeInBytes plus four. On
        /// failure var_index stays -1, and var is either null or the partly read object.
        /// </summary>
        public virtual ErrorCodes FindChannelVarForAlias(int channelNum, string alias, out ChannelVariable var, out int var_index)
        {
            var = null;
            var_index = -1;
            byte[] buf = null;
            byte[] data = null;

            int size_needed = ChannelVariable.SizeInBytes + sizeof(uint);

            VarName_t varName = null;
            try
            {
                varName = new VarName_t();
                // The alias goes into a VarName_t, whose Data and GetSizeInBytes supply the bytes
                // written below.
                varName.Name = alias;


                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanVariable);

                using (MemoryStream ms = new MemoryStream())
                {
                    // 1. 4 Bytes für den Header

                    req.MainType.channelRequest.transferredToNcDataSize = 0;
                    // Operation code 5 (2 + 3) selects the alias lookup.
                    ms.Write(BitConverter.GetBytes(2 + 3), 0, sizeof(uint));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);

                    // 2. Den Variablenname schreiben
                    ms.Write(varName.Data, 0, varName.GetSizeInBytes());
                    req.MainType.channelRequest.transferredToNcDataSize += (uint)varName.GetSizeInBytes();

                    req.MainType.channelRequest.transferredToNcData = ms.ToArray();
                }

                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }


            // die AW beim Server anfordern
            ErrorCodes err = ReceiveNcData(buf, (uint)size_needed, out data);
            // Transport or server errors are returned unchanged; only request building and reply
            // parsing are mapped to GenericError.
            if (err != ErrorCodes.NoError)
                return err;

            int pos = 0;
            try
            {
                // deserialisieren
                // var_name
                var = new ChannelVariable();
                // ReadFromBuffer receives pos by reference, and the index is read at whatever
                // offset it leaves pos. An error from ReadFromBuffer is returned as is, with var
                // holding the partly filled object.
                err = var.ReadFromBuffer(data, ref pos);
                if (err != ErrorCodes.NoError)
                    return err;

                // index einlesen
                var_index = BitConverter.ToInt32(data, pos);
                pos += sizeof(uint);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Uses the same request and reply layout as FindChannelVarForAlias, but with operation
        /// code 7, so the string is looked up as a program name. ReadChannelVarValue and the
        /// name-based WriteChannelVarValue depend on this method for the index.
        /// </summary>
        public virtual ErrorCodes FindChannelVarForProgName(int channelNum, string progName, out ChannelVariable var, out int var_index)
        {
            var = null;
            var_index = -1;
            byte[] buf = null;
            byte[] data = null;

            int size_needed = ChannelVariable.SizeInBytes + sizeof(uint);

            VarName_t varName = null;
            try
            {
                varName = new VarName_t();
                varName.Name = progName;

                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanVariable);

                using (MemoryStream ms = new MemoryStream())
                {
                    // 1. 4 Bytes für den Header

                    req.MainType.channelRequest.transferredToNcDataSize = 0;
                    // 2 + 5 gives operation code 7, the program-name lookup.
                    ms.Write(BitConverter.GetBytes(2 + 5), 0, sizeof(uint));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);

                    // 2. Den Variablenname schreiben
                    ms.Write(varName.Data, 0, varName.GetSizeInBytes());
                    req.MainType.channelRequest.transferredToNcDataSize += (uint)varName.GetSizeInBytes();

                    req.MainType.channelRequest.transferredToNcData = ms.ToArray();
                }

                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }


            // die AW beim Server anfordern
            ErrorCodes err = ReceiveNcData(buf, (uint)size_needed, out data);
            if (err != ErrorCodes.NoError)
                return err;

            int pos = 0;
            try
            {
                // deserialisieren
                // var_name
                var = new ChannelVariable();
                // As in the alias lookup, a failed ReadFromBuffer returns its own code and leaves
                // var_index at -1.
                err = var.ReadFromBuffer(data, ref pos);
                if (err != ErrorCodes.NoError)
                    return err;

                // index einlesen
                var_index = BitConverter.ToInt32(data, pos);
                pos += sizeof(uint);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        #endregion

        #region INcFunctions Member


        /// <summary>
        /// Kinematics travel as an opaque block of KINEMATIC_SIZE_C bytes. The same sub-index,
        /// ChanKinematic, serves reading with GET and writing with SET.
        /// </summary>
        public virtual ErrorCodes GetChannelKinematic(int channelNum, out byte[] data)
        {
            // data stays null on every failure path before the transfer. On success it holds what
            // ReceiveNcData returned for a request of KINEMATIC_SIZE_C bytes.
            data = null;
            byte[] buf = null;


            try
            {

                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanKinematic);


                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                // The expected reply size is the fixed kinematic block size. Here ReceiveNcData
                // runs inside the try, so an exception during transfer is logged and mapped to
                // GenericError.
                int size_needed = PcNcConstants.KINEMATIC_SIZE_C;

                // die Daten anfordern
                ErrorCodes err = this.ReceiveNcData(buf, (uint)size_needed, out data);
                if (err != ErrorCodes.NoError)
                    return err;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Sends a kinematic block with SetData. Only an array of exactly KINEMATIC_SIZE_C bytes is
        /// accepted, and null is refused before any request is built.
        /// </summary>
        public virtual ErrorCodes SetChannelKinematic(int channelNum, byte[] data)
        {
            if (data == null || data.Length != PcNcConstants.KINEMATIC_SIZE_C)
                return ErrorCodes.GenericError;

            byte[] buf = null;

            try
            {
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.SetData;
                // If the channel sub-index cannot be set, GenericError is returned before anything
                // is serialized.
                if (!req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanKinematic))
                {
                    return ErrorCodes.GenericError;
                }

                // Die Parameter kopieren
                req.MainType.channelRequest.transferredToNcData = data;
                // The caller's array becomes the payload reference, and its length becomes the
                // declared size.
                req.MainType.channelRequest.transferredToNcDataSize = (uint)data.Length;



                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The result of ReceiveVoid is returned directly to the caller.
            return ReceiveVoid(buf);
        }

        /// <summary>
        /// Asks for the ChanSpCount value of the channel without a payload. ReceiveUIntData
        /// supplies count, which stays 0 when building the request fails.
        /// </summary>
        public virtual ErrorCodes GetChannelSpCount(int channelNum, out uint count)
        {
            count = 0;
            byte[] buf = null;

            try
            {
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanSpCount);


                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                // ReceiveUIntData runs inside the try here, so an exception from it is logged and
                // becomes GenericError.
                return ReceiveUIntData(buf, out count);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Follows the same pattern as GetChannelSpCount, but the request carries sp_index as four
        /// bytes so the server can pick the entry. The reply is read as one uint into ax_num, which
        /// stays 0 on failure.
        /// </summary>
        public virtual ErrorCodes GetChannelSpAxNum(int channelNum, uint sp_index, out uint ax_num)
        {
            ax_num = 0;
            byte[] buf = null;
            try
            {
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanSpAxNum);

                // The declared size and the four-byte encoding of sp_index agree, so the server
                // reads exactly one index.
                req.MainType.channelRequest.transferredToNcDataSize = sizeof(uint); // Der Index ist SIZE_OF(uint)
                req.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(sp_index);

                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                return ReceiveUIntData(buf, out ax_num);

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Sends a Command on ChanGoToHomePosition with hp_index as a four-byte payload and returns
        /// ReceiveVoid's result.
        /// </summary>
        public virtual ErrorCodes ChannelGoToHomePosition(int channelNum, uint hp_index)
        {
            byte[] buf = null;
            try
            {
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanGoToHomePosition);

                req.MainType.channelRequest.transferredToNcDataSize = sizeof(uint); // Der Index ist SIZE_OF(uint)
                req.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(hp_index);

                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                return ReceiveVoid(buf);

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Only an error code comes back. NoError means the channel is at that home position;
        /// any other code means it is not, or that the query failed.
        /// </summary>
        public virtual ErrorCodes IsChannelInHomePosition(int channelNum, uint hp_index)
        {
            byte[] buf = null;

            try
            {
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                // This is the same sub-index that ChannelGoToHomePosition uses; the GetData kind,
                // not the sub-index, makes this a query rather than a command.
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanGoToHomePosition);

                req.MainType.channelRequest.transferredToNcDataSize = sizeof(uint); // Der Index ist SIZE_OF(uint)
                req.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(hp_index);

                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                return ReceiveVoid(buf);

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Reads the axis number assigned to handwheel_index on ChanHandwheelAxAssignment.
        /// chan_ax_num stays 0 on failure.
        /// </summary>
        public virtual ErrorCodes GetChannelHandwheelAxNum(int channelNum, uint handwheel_index, out uint chan_ax_num)
        {
            chan_ax_num = 0;
            byte[] buf = null;

            try
            {
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanHandwheelAxAssignment);

                req.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(handwheel_index);
                // The size is written as the literal 4, matching the four bytes that
                // BitConverter.GetBytes produces for a uint.
                req.MainType.channelRequest.transferredToNcDataSize = (uint)4;

                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // ReceiveUIntData runs outside the try, so its error code reaches the caller
            // unchanged.
            return ReceiveUIntData(buf, out chan_ax_num);
        }

        /// <summary>
        /// Sets the assignment with an 8-byte payload, handwheel_index then chan_ax_num, and
        /// expects the server to answer with a uint. Example: assigning handwheel 1 to axis 3
        /// succeeds only if the reply is 3. Any other value gives GenericError even when the
        /// transfer itself worked.
        /// </summary>
        public virtual ErrorCodes SetChannelHandwheelAxNum(int channelNum, uint handwheel_index, uint chan_ax_num)
        {
            byte[] buf = null;
            // handle2 receives the server's answer, which is compared with the requested axis
            // number.
            uint handle2 = 0;
            ErrorCodes err;
            try
            {
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.SetData;
                if (!req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanHandwheelAxAssignment))
                {
                    return ErrorCodes.GenericError;
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    req.MainType.channelRequest.transferredToNcDataSize = 0;

                    // Die Parameter kopieren
                    ms.Write(BitConverter.GetBytes(handwheel_index), 0, sizeof(uint));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);

                    ms.Write(BitConverter.GetBytes(chan_ax_num), 0, sizeof(uint));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);


                    req.MainType.channelRequest.transferredToNcData = ms.ToArray();
                }


                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }


            err = ReceiveUIntData(buf, out handle2);
            if (err != ErrorCodes.NoError) return err;

            // Rückgabewert muss gleich sein, wie der Set-Parameter
            if (handle2 != chan_ax_num) return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads contour info. No payload is sent, the reply must be SizeOf(NcContourInfo_t) bytes,
        /// and it is unmarshalled into info before being wrapped.
        /// </summary>
        public virtual ErrorCodes GetChannelContourInfo(int channelNum, out ChanContourInfo cci)
        {
            cci = null;
            ErrorCodes err = ErrorCodes.NoError;
            byte[] buf = null;
            byte[] data = null;

            try
            {
                NcContourInfo_t info;
                info = new NcContourInfo_t();

                // 1. Fordern Sie die Daten vom Server (NC-Simulator) an

                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanContourInfo);


                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                // The expected reply length is the marshalled size of the local NcContourInfo_t
                // structure.
                uint size_needed = MarshalHelper.SizeOf(info);

                // die Daten anfordern
                err = ReceiveNcData(buf, size_needed, out data);
                if (err != ErrorCodes.NoError)
                    return err;

                // in die NC-Struktur umwandeln
                err = MarshalHelper.ByteArrayToStruct<NcContourInfo_t>(ref data, 0, ref info);
                if (err != ErrorCodes.NoError)
                    return err;

                // ChanList is indexed with channelNum - 1, so channel 1 is paired with entry 0.
                // cci is set only after unmarshalling has succeeded, and stays null otherwise.
                cci = new ChanContourInfo(this.ChanList.GetAt(channelNum - 1), info);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads one contour entry selected by line_index, which is sent as four bytes. data is
        /// created first, so the out value is a fresh instance on every return path, including
        /// failures.
        /// </summary>
        public virtual ErrorCodes GetChannelContourData(int channelNum, uint line_index, out DrivesReposCmdData_t data)
        {
            data = new DrivesReposCmdData_t();
            ErrorCodes err = ErrorCodes.NoError;
            byte[] buf = null;
            byte[] databuf = null;
            try
            {
                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();
                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanContourData);

                req.MainType.channelRequest.transferredToNcDataSize = sizeof(uint);
                req.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(line_index);

                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                // The reply size is taken from the marshalled size of data itself.
                uint size_needed = MarshalHelper.SizeOf(data);

                // die Daten anfordern
                err = ReceiveNcData(buf, size_needed, out databuf);
                if (err != ErrorCodes.NoError)
                    return err;

                // in die NC-Struktur umwandeln
                err = MarshalHelper.ByteArrayToStruct<DrivesReposCmdData_t>(ref databuf, 0, ref data);
                if (err != ErrorCodes.NoError)
                    return err;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads stop data as a CH_STOP_DATA_T and wraps it in CH_STOP_DATA. stop_data stays null
        /// on every failure.
        /// </summary>
        public virtual ErrorCodes GetChannelStopData(int channelNum, out CH_STOP_DATA stop_data)
        {
            stop_data = null;
            ErrorCodes err = ErrorCodes.NoError;
            byte[] buf = null;
            byte[] data = null;

            try
            {
                CH_STOP_DATA_T info;
                info = new CH_STOP_DATA_T();

                // 1. Fordern Sie die Daten vom Server (NC-Simulator) an

                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanStopData);


                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                uint size_needed = MarshalHelper.SizeOf(info);

                // die Daten anfordern
                err = ReceiveNcData(buf, size_needed, out data);
                if (err != ErrorCodes.NoError)
                    return err;

                // in die NC-Struktur umwandeln
                err = MarshalHelper.ByteArrayToStruct<CH_STOP_DATA_T>(ref data, 0, ref info);
                if (err != ErrorCodes.NoError)
                    return err;

                // stop_data is assigned only after the structure has been unmarshalled without
                // error.
                stop_data = new CH_STOP_DATA(info);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Sends stop data with SetData on ChanStopData. The structure from stop_data.GetData() is
        /// marshalled into a new array of exactly its marshalled size, and that size also goes into
        /// transferredToNcDataSize. A null stop_data throws inside the try and ends as
        /// GenericError.
        /// </summary>
        public virtual ErrorCodes CheckChannelStopData(int channelNum, CH_STOP_DATA stop_data)
        {
            ErrorCodes err = ErrorCodes.NoError;
            byte[] buf = null;

            try
            {
                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.SetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanStopData);

                // die Größe muss auch im Header angegeben werden
                uint size_needed = MarshalHelper.SizeOf(stop_data.GetData());
                req.MainType.channelRequest.transferredToNcDataSize = size_needed;
                req.MainType.channelRequest.transferredToNcData = new byte[size_needed];

                // If marshalling fails, its error code is returned and no request is serialized.
                err = MarshalHelper.StructToByteArray(stop_data.GetData(), ref req.MainType.channelRequest.transferredToNcData, 0);
                if (err != ErrorCodes.NoError)
                    return err;

                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                err = ReceiveVoid(buf);
                if (err != ErrorCodes.NoError)
                    return err;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Uses the same payload as CheckChannelStopData; only the Command kind differs, so the
        /// same structure is sent as a command instead of a SetData request.
        /// </summary>
        public virtual ErrorCodes RunChannelStopData(int channelNum, CH_STOP_DATA stop_data)
        {
            ErrorCodes err = ErrorCodes.NoError;
            byte[] buf = null;

            try
            {
                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanStopData);

                // die Größe muss auch im Header angegeben werden
                uint size_needed = MarshalHelper.SizeOf(stop_data.GetData());
                req.MainType.channelRequest.transferredToNcDataSize = size_needed;
                req.MainType.channelRequest.transferredToNcData = new byte[size_needed];

                err = MarshalHelper.StructToByteArray(stop_data.GetData(), ref req.MainType.channelRequest.transferredToNcData, 0);
                if (err != ErrorCodes.NoError)
                    return err;

                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                err = ReceiveVoid(buf);
                if (err != ErrorCodes.NoError)
                    return err;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads axes info without a payload into a fixed-layout structure, then compares its
        /// size_of_struct with the local marshalled size. info is set up front, so the caller
        /// always gets an instance, and on VersionError it already holds the unmarshalled reply.
        /// </summary>
        public virtual ErrorCodes GetChannelAxesInfo(int channelNum, out NcChannelAxesInfo info)
        {
            info = new NcChannelAxesInfo();
            ErrorCodes err = ErrorCodes.NoError;
            byte[] buf = null;
            byte[] data = null;

            try
            {



                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                // The sub-index is ChanAxesInfo. The reply carries size_of_struct, which is
                // checked after unmarshalling.
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAxesInfo);


                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                // size_needed serves twice: as the reply length passed to ReceiveNcData and as the
                // value that size_of_struct must equal.
                uint size_needed = MarshalHelper.SizeOf(info);

                // die Daten anfordern
                err = ReceiveNcData(buf, size_needed, out data);
                if (err != ErrorCodes.NoError)
                    return err;

                // in die NC-Struktur umwandeln
                err = MarshalHelper.ByteArrayToStruct<NcChannelAxesInfo>(ref data, 0, ref info);
                // A failed unmarshal returns its own error before the size check runs.
                if (err != ErrorCodes.NoError)
                    return err;


                // Hier wird das Struktur-Size gecheckt, weil auf der Gegenseite das Size mit einer
                // Versionsnummer verrechnet wird.
                if (info.size_of_struct != size_needed)
                    return ErrorCodes.VersionError;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads axes data for the coordinate system cst, with the same size_of_struct check as
        /// GetChannelAxesInfo, and returns VersionError on a mismatch.
        /// </summary>
        public virtual ErrorCodes GetChannelAxesData(int channelNum, CoordinateSystemType cst, out NcChannelAxesData data)
        {
            data = new NcChannelAxesData();
            ErrorCodes err = ErrorCodes.NoError;
            byte[] buf = null;
            byte[] databuf = null;

            try
            {
                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();
                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAxesData);

                // The coordinate system travels as a single byte, the enum value cast to byte,
                // with a declared size of 1.
                req.MainType.channelRequest.transferredToNcData = new byte[1];
                req.MainType.channelRequest.transferredToNcData[0] = (byte)cst;
                req.MainType.channelRequest.transferredToNcDataSize = (uint)1;

                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                uint size_needed = MarshalHelper.SizeOf(data);

                // die Daten anfordern
                err = ReceiveNcData(buf, size_needed, out databuf);
                if (err != ErrorCodes.NoError)
                    return err;

                // in die NC-Struktur umwandeln
                err = MarshalHelper.ByteArrayToStruct<NcChannelAxesData>(ref databuf, 0, ref data);
                if (err != ErrorCodes.NoError)
                    return err;


                // Hier wird das Struktur-Size gecheckt, weil auf der Gegenseite das Size mit einer
                // Versionsnummer verrechnet wird.
                if (data.size_of_struct != size_needed)
                    return ErrorCodes.VersionError;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Uses sub-index ChanToolPosAndOriData with the same one-byte coordinate system payload as
        /// GetChannelAxesData, but without the size_of_struct version check.
        /// </summary>
        public virtual ErrorCodes GetChannelToolPosAndOriData(int channelNum, CoordinateSystemType cst, out NcChannelToolPosAndOriData data)
        {
            // data is created first, so the out parameter holds an instance on every return path.
            data = new NcChannelToolPosAndOriData();
            ErrorCodes err = ErrorCodes.NoError;
            byte[] buf = null;
            byte[] databuf = null;

            try
            {
                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();
                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanToolPosAndOriData);

                // Uses the same one-byte coordinate system payload as GetChannelAxesData.
                req.MainType.channelRequest.transferredToNcData = new byte[1];
                req.MainType.channelRequest.transferredToNcData[0] = (byte)cst;
                req.MainType.channelRequest.transferredToNcDataSize = (uint)1;

                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                uint size_needed = MarshalHelper.SizeOf(data);

                // die Daten anfordern
                err = ReceiveNcData(buf, size_needed, out databuf);
                if (err != ErrorCodes.NoError)
                    return err;

                // in die NC-Struktur umwandeln
                err = MarshalHelper.ByteArrayToStruct<NcChannelToolPosAndOriData>(ref databuf, 0, ref data);
                if (err != ErrorCodes.NoError)
                    return err;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// GET on ChanIpoParams reads the parameters once. WatchChannelIpoParams uses the same
        /// sub-index with WATCH to subscribe to changes.
        /// </summary>
        public virtual ErrorCodes GetChannelIpoParams(int channelNum, out InterpolationParams_t ipo_params)
        {
            // ipo_params starts as a new structure, so failures leave a fresh instance. The reply
            // length is the marshalled size of InterpolationParams_t.
            ipo_params = new InterpolationParams_t();
            ErrorCodes err = ErrorCodes.NoError;
            byte[] buf = null;
            byte[] data = null;

            try
            {
                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIpoParams);


                // Daten in den Puffer serialisieren
                if (!req.Serialize(out buf))
                {
                    return ErrorCodes.GenericError;
                }

                uint size_needed = MarshalHelper.SizeOf(ipo_params);

                // die Daten anfordern
                err = ReceiveNcData(buf, size_needed, out data);
                if (err != ErrorCodes.NoError)
                    return err;

                // in die NC-Struktur umwandeln
                err = MarshalHelper.ByteArrayToStruct<InterpolationParams_t>(ref data, 0, ref ipo_params);
                if (err != ErrorCodes.NoError)
                    return err;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Registers dlg for interpolation parameter changes. The Watch request is sent first, and
        /// dlg joins the ChangeChannelIpoParams event only after ReceiveVoid returns NoError, so a
        /// failed registration leaves no handler behind. Adding the same delegate twice makes it
        /// run twice each time the event is raised.
        /// </summary>
        public virtual ErrorCodes WatchChannelIpoParams(int channelNum,  // Die NC SubIndex
                                       OnChangeIpoParams dlg)           // Der Delegat
        {
            byte[] req_data = null;

            try
            {
                // Requestobjekt erzeugen
                NcRequest req = new NcRequest();

                // Setzen der grundlegenden Datenelmente
                req.Kind = NcRequestKind.Watch;
                // Uses the same sub-index as GetChannelIpoParams, with the Watch kind and no
                // payload.
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIpoParams);


                // Daten in den Puffer serialisieren
                if (!req.Serialize(out req_data))
                {
                    return ErrorCodes.GenericError;
                }

                // Any server error is reported as GenericError, so the caller does not see the
                // original code.
                ErrorCodes err = this.ReceiveVoid(req_data);
                if (err != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;


                // den Watchvorgang beim Server anmelden heißt in diesem Fall die Requesthandhabe erhalten
                // und dann speichern
                ChangeChannelIpoParams += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        #endregion
    }
}
