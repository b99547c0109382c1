/*
 * Static helpers that drive a SERCOS interface card through an ISimpleSercosFunctions driver
 * wrapper, for both the Sercos2 and Sercos3 handler types. Most requests start with
 * SercansPrepareRequest, which asks the driver for the card's mapped address and returns an
 * NcDriverSercansData holding only that address and the handler type. The caller then sets Command
 * and any payload and passes the object to DriverHandleSercansData, which answers in the same
 * object. Container transfers are split into chunks of at most NcDriverSercansData.MaxDataSize
 * bytes, and parameter identifiers (EIDNs) are packed and unpacked as bit fields. The
 * service-channel helpers build an EIDN and control word, optionally stage list data in a
 * container, then serialize the channel object, send it and read the reply back into it.
 */
using System;
using System.Collections.Generic;

namespace EvvaVo
{
    /// <summary>Class contains only static functions for SERCOS communication via HMI function.</summary>
    public sealed class SercosUtilites
    {
        /// <summary>Read mapped SERCOS address</summary>
        public static ulong GetSercansBaseAddress(ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type)
        {
            // A null wrapper, or one whose SERCOS driver is not created, yields 0, the same value
            // as every other failure, so callers can only test the result against 0.
            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
            {
                return 0;
            }

            NcDriverSercansData sercansData = new NcDriverSercansData();

            sercansData.Reset();
            // Each supported type sets a matching query command and SercansType; any other type
            // returns 0 before the driver is called.
            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    sercansData.Command = SercansCommands.Get_Sercans_2;
                    sercansData.SercansType = InterruptHandlerType.Sercos2;
                    break;
                case InterruptHandlerType.Sercos3:
                    sercansData.Command = SercansCommands.Get_Sercans_3;
                    sercansData.SercansType = InterruptHandlerType.Sercos3;
                    break;
                default:
                    return 0;
            }
            // The driver writes the mapped address back into the object passed by ref.
            ErrorCodes retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            // A successful call that still reports address 0 is treated as failure, which keeps 0
            // the single "no address" result.
            if (retVal != ErrorCodes.NoError
              || sercansData.MappedAddress == 0)
            {
                return 0;
            }
            return sercansData.MappedAddress;
        }

        /// <summary>
        /// Builds the starting request for the other helpers: it queries the mapped address as
        /// GetSercansBaseAddress does, then resets the object and restores only MappedAddress and
        /// SercansType. The caller gets a request whose Command and payload are cleared and must
        /// set them before calling DriverHandleSercansData. Every failure, including an unsupported
        /// type or address 0, becomes GenericError, and the query costs one driver round trip on
        /// each call.
        /// </summary>
        public static ErrorCodes SercansPrepareRequest(
            ISimpleSercosFunctions iSimpleSercosFunctions, ref NcDriverSercansData sercansData, InterruptHandlerType type)
        {
            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            // Reset clears whatever the caller passed in, so the incoming contents of sercansData
            // do not affect the result.
            sercansData.Reset();
            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    sercansData.Command = SercansCommands.Get_Sercans_2;
                    sercansData.SercansType = InterruptHandlerType.Sercos2;
                    break;
                case InterruptHandlerType.Sercos3:
                    sercansData.Command = SercansCommands.Get_Sercans_3;
                    sercansData.SercansType = InterruptHandlerType.Sercos3;
                    break;
                default:
                    return ErrorCodes.GenericError;
            }
            ErrorCodes retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError
              || sercansData.MappedAddress == 0)
            {
                return ErrorCodes.GenericError;
            }

            // The address is saved so it survives the second Reset.
            ulong mappedAddress = sercansData.MappedAddress;

            // The second Reset drops the query command and any reply fields, so they are not
            // carried into the caller's own command; the type is restored from the parameter,
            // which equals the value set in the switch.
            sercansData.Reset();
            sercansData.MappedAddress = mappedAddress;
            sercansData.SercansType = type;
            return ErrorCodes.NoError;
        }

        /// <summary>Handle SERCOS command without data</summary>
        public static ErrorCodes SercansHandleCommand(
            ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type, SercansCommands command)
        {
            // Sends a bare command carrying only the mapped address, type and command; a null
            // wrapper, missing driver or unsupported type is reported by SercansPrepareRequest
            // before this method touches the wrapper.
            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = command;
            // The wrapper is non-null here because SercansPrepareRequest already rejected null;
            // the driver's result is returned unchanged.
            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);

            return retVal;
        }


        /// <summary>Handle SERCOS command with write data</summary>
        public static ErrorCodes SercansHandleWriteDataCommand(
            ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type, SercansCommands command, byte[] data)
        {
            // Null or empty data is not an error; the same command is sent through
            // SercansHandleCommand without payload.
            if (data == null || data.Length == 0)
            {
                // call without data
                return SercansHandleCommand(iSimpleSercosFunctions, type, command);
            }

            // A payload larger than one request can carry is rejected up front rather than split;
            // only the container methods below send data in chunks.
            if (data.Length > NcDriverSercansData.MaxDataSize) {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = command;
            // Copies all data.Length bytes into the request payload starting at index 0.
            sercansData.WriteData(data, 0, data.Length);
            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>Handle SERCOS command with read value</summary>
        public static ErrorCodes SercansHandleReadDataCommand(
            ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type, SercansCommands command,
                                                                          out NcDriverSercansData sercansData)
        {
            // sercansData is assigned first so the out parameter is defined on every return path;
            // on failure the caller still gets a non-null object, so its Size and Data are
            // meaningful only when NoError is returned.
            sercansData = new NcDriverSercansData();

            ErrorCodes retVal = ErrorCodes.NoError;

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = command;
            // The driver writes the reply into the same object passed by ref; callers read Size
            // and Data from it.
            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>Handle SERCOS command with read value</summary>
        public static ErrorCodes SercansHandleReadDataCommand_2Byte(
            ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type, SercansCommands command,
                                                                          out UInt16 data)
        {
            // data stays 0 on every failure path.
            data = 0;

            NcDriverSercansData sercansData = null;
            // Returns GenericError unless the command succeeds and the reply is exactly 2 bytes; a
            // 4-byte reply is rejected, not truncated.
            if (SercansHandleReadDataCommand(iSimpleSercosFunctions, type, command, out sercansData) != ErrorCodes.NoError
              || sercansData.Size != 2)
            {
                return ErrorCodes.GenericError;
            }
            // BitConverter uses the host's byte order, so on a little-endian host reply bytes
            // 0x34, 0x12 give 0x1234.
            data = BitConverter.ToUInt16(sercansData.Data, 0);

            return ErrorCodes.NoError;
        }

        /// <summary>Handle SERCOS command with read value</summary>
        public static ErrorCodes SercansHandleReadDataCommand_4Byte(
            ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type, SercansCommands command,
                                                                          out UInt32 data)
        {
            data = 0;

            NcDriverSercansData sercansData = null;
            // Same rule as the 2-byte variant with Size exactly 4; bytes 0 to 3 are read in host
            // order, so 0x78, 0x56, 0x34, 0x12 give 0x12345678 on a little-endian host.
            if (SercansHandleReadDataCommand(iSimpleSercosFunctions, type, command, out sercansData) != ErrorCodes.NoError
              || sercansData.Size != 4)
            {
                return ErrorCodes.GenericError;
            }
            data = BitConverter.ToUInt32(sercansData.Data, 0);

            return ErrorCodes.NoError;
        }

        /// <summary>Use this command to read data from mapped memory ot nc</summary>
        public static ErrorCodes SercansReadData(ISimpleSercosFunctions iSimpleSercosFunctions, ref NcDriverSercansData sercansData, uint offset, uint count, out byte[] data)
        {
            // Reads straight from the card's mapped memory instead of sending a command:
            // sercansData only supplies MappedAddress, for example one prepared by
            // SercansPrepareRequest, and this method does not modify it. The read starts at
            // MappedAddress plus offset, and data stays null on every failure.
            data = null;
            // A single memory-map read holds at most NcDriverMemMapData.MaxDataSize bytes, so
            // larger counts are rejected rather than split into several reads.
            if (sercansData == null
              || sercansData.MappedAddress == 0
              || iSimpleSercosFunctions == null
              || count > NcDriverMemMapData.MaxDataSize)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverMemMapData memData = new NcDriverMemMapData();

            // init read
            memData.InitForRead(sercansData.MappedAddress + offset, count);

            retVal = iSimpleSercosFunctions.DriverMemMapRead(NcDriverType.SERCOS, ref memData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            data = memData.Data;
            return ErrorCodes.NoError;
        }

        /// <summary>Use this command to write data to mapped memory ot nc</summary>
        public static ErrorCodes SercansWriteData(ISimpleSercosFunctions iSimpleSercosFunctions, ref NcDriverSercansData sercansData, uint offset, uint count, byte[] data)
        {
            // count bounds the check and the write. A data array longer than count is accepted,
            // and only its first count bytes are written.
            if (sercansData == null
              || data == null || data.Length == 0 || data.Length < count
              || sercansData.MappedAddress == 0
              || iSimpleSercosFunctions == null || count > NcDriverMemMapData.MaxDataSize)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverMemMapData memData = new NcDriverMemMapData();

            // An array of exactly count bytes is passed on as is; only a longer array is cut down,
            // so 10 bytes with count 4 sends a new 4-byte array holding data[0] to data[3].
            byte[] writeData = data;
            if (data.Length > count)
            {
                writeData = new byte[count];
                Array.Copy(data, writeData, count);
            }
            // The target in mapped memory is MappedAddress plus offset, mirroring SercansReadData.
            memData.InitForWrite(sercansData.MappedAddress + offset, writeData);


            retVal = iSimpleSercosFunctions.DriverMemMapWrite(NcDriverType.SERCOS, ref memData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>Read mapped SERCOS address</summary>
        public static ErrorCodes Sercans_GetSercansMappedAddress(
            ISimpleSercosFunctions iSimpleSercosFunctions,
            InterruptHandlerType type, out ulong address)
        {
            // Unlike GetSercansBaseAddress, this reports the driver's own error code and does not
            // treat a reply address of 0 as failure, so address can be 0 together with NoError;
            // IsDriverWrapperCreated is not consulted.
            address = 0;
            if (iSimpleSercosFunctions == null)
            {
                return ErrorCodes.GenericError;
            }

            NcDriverSercansData sercansData = new NcDriverSercansData();

            sercansData.Reset();
            // For a type other than Sercos2 or Sercos3 the switch leaves the fields as Reset set
            // them and the request is still sent.
            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    sercansData.Command = SercansCommands.Get_Sercans_2;
                    sercansData.SercansType = InterruptHandlerType.Sercos2;
                    break;
                case InterruptHandlerType.Sercos3:
                    sercansData.Command = SercansCommands.Get_Sercans_3;
                    sercansData.SercansType = InterruptHandlerType.Sercos3;
                    break;
                default:
                    break;
            }
            // Driver errors are passed through unchanged, and address stays 0 in that case.
            ErrorCodes retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }
            address = sercansData.MappedAddress;

            return ErrorCodes.NoError;
        }




        /// <summary>Decodes EIDN for SERCOS III</summary>
        public static ErrorCodes Sercans_DecodeEIDN3(UInt32 eidn,
            out SERCOS_PARAM_TYPE type,
            out byte paramSet, out UInt16 paramNum, out byte structInstance, out byte structElement)
        {
            // Reverses the Sercos3 layout of Sercans_GetEIDN3: bit 15 gives P, otherwise S; bits
            // 12-14 give the parameter set, bits 16-19 the structure element and bits 24-27 the
            // structure instance. It never fails. Example: 0x02030005 decodes to S, set 0, number
            // 5, element 3, instance 2.
            type = SERCOS_PARAM_TYPE.S;
            if ((eidn & 0x8000) == 0x8000)
            {
                type = SERCOS_PARAM_TYPE.P;
            }
            // paramNum is the whole low 16 bits, so bit 15 and the set bits 12-14 stay inside it:
            // 0x9005 decodes to type P, set 1 and paramNum 0x9005.
            paramNum = (UInt16)(eidn & 0xFFFF);
            UInt32 bay = eidn & 0x7000;
            paramSet = (byte)(bay >> 12);

            // Only four bits are kept for element and instance, so values above 15 do not come
            // back intact, and bits 20-23 and 28-31 are ignored.
            UInt32 element = eidn & 0xF0000;
            structElement = (byte)(element >> 16);
            UInt32 instance = eidn & 0xF000000;
            structInstance = (byte)(instance >> 24);

            return ErrorCodes.NoError;
        }

        /// <summary>Converts EIDN to parameter number string</summary>
        public static string Sercans_EidnToString(InterruptHandlerType handler_type, UInt32 eidn)
        {
            // Formats as Type-Set-Number.Instance.Element with the number padded to four digits; a
            // Sercos3 EIDN of 15 gives "S-0-0015.0.0". For Sercos2 the instance and element print
            // as 0 because Sercans_DecodeEIDN leaves them at 0 on that path, and an unsupported
            // handler type returns the literal "Error".
            byte paramSet = 0;
            UInt16 paramNum = 0;
            byte structInstance = 0;
            byte structElement = 0;
            SERCOS_PARAM_TYPE type = SERCOS_PARAM_TYPE.S;
            if (Sercans_DecodeEIDN(handler_type, eidn, out type, out paramSet, out paramNum, out structInstance, out structElement) != ErrorCodes.NoError)
            {
                return "Error";
            }

            string Sercos_Type_Probe = "";
            // Types other than S, P, A and Y print as X; Sercos3 decoding only yields S or P.
            switch (type)
            {
                case SERCOS_PARAM_TYPE.S:
                    Sercos_Type_Probe += "S";
                    break;
                case SERCOS_PARAM_TYPE.P:
                    Sercos_Type_Probe += "P";
                    break;
                case SERCOS_PARAM_TYPE.A:
                    Sercos_Type_Probe += "A";
                    break;
                case SERCOS_PARAM_TYPE.Y:
                    Sercos_Type_Probe += "Y";
                    break;
                default:
                    Sercos_Type_Probe += "X";
                    break;
            }
            Sercos_Type_Probe += "-";
            Sercos_Type_Probe += paramSet.ToString();
            Sercos_Type_Probe += "-";
            // D4 pads to at least four digits but does not cut longer values: 5 becomes 0005 and
            // 36869 stays 36869.
            Sercos_Type_Probe += paramNum.ToString("D4");
            Sercos_Type_Probe += ".";
            Sercos_Type_Probe += structInstance.ToString();
            Sercos_Type_Probe += ".";
            Sercos_Type_Probe += structElement.ToString();

            return Sercos_Type_Probe;
        }

        /// <summary>Returns function group name from its eidn (S-0-1500)</summary>
        public static string Sercans_GetFuncGroupName(UInt32 eidn)
        {
            // get param number
            uint short_eidn = (eidn & 0xFFFF);
            // Masking with 0xFFFF drops bits 16 and up, so an EIDN with instance or element bits
            // still matches: 0x020005DC has low part 1500 and yields "IO bus head". The low part
            // also holds the P bit and set bits, so a P parameter or non-zero set does not match
            // any case.
            switch (short_eidn)
            {
                case 1500: return "IO bus head";
                case 1501: return "None";
                case 1502: return "Digital output";
                case 1503: return "Digital input";
                case 1504: return "Analog output";
                case 1505: return "Analog input";
                case 1506: return "Counter";
                case 1507: return "Complex protocol";
                case 1508: return "Subbus master";
                case 1509: return "Subbus slave";
                case 1510: return "Safety output";
                case 1511: return "Safety input";
                case 1512: return "Module PLC";
                case 1513: return "Motor starter";
                case 1514: return "PWM";
                case 1515: return "Positioning";
                case 1516: return "Passive";
            }

            // Anything outside 1500-1516 falls back to the full EIDN in uppercase hex without
            // prefix, so 0x02001234 gives "2001234".
            return eidn.ToString("X");
        }

        /// <summary>Decodes function group EIDN to its main parameters</summary>
        public static ErrorCodes Sercans_DecodeFuncGroupEIDN(InterruptHandlerType handler_type, UInt32 eidn,
            out UInt16 paramNum,
            out byte structInstance)
        {
            // Returns only the number and instance, and only for an S parameter; P, A, Y or an
            // unsupported handler type yield GenericError. On the non-S path paramNum and
            // structInstance are already filled in, so callers must check the result before using
            // them.
            byte paramSet = 0;
            paramNum = 0;
            byte structElement = 0;
            SERCOS_PARAM_TYPE type = SERCOS_PARAM_TYPE.S;
            if (Sercans_DecodeEIDN(handler_type, eidn, out type, out paramSet, out paramNum, out structInstance, out structElement) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            if (type != SERCOS_PARAM_TYPE.S)
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }



        /// <summary>Gets EIDN for SERCOS II</summary>
        public static UInt32 Sercans_GetEIDN2(
            SERCOS_PARAM_TYPE type,
            byte paramSet, UInt16 paramNum, byte driveNum)
        {
            // Packs a Sercos2 EIDN: number from bit 0, parameter set from bit 12, P as 0x8000, A
            // as 0x10000, Y as 0x40000, and the drive number from bit 24. Fields are added, not
            // masked, so a paramNum above 0x0FFF overlaps the set and type bits. Example: P, set
            // 1, number 5, drive 3 gives 5 + 0x8000 + 0x1000 + 0x3000000 = 0x03009005.
            UInt32 eidn = 0;

            eidn += paramNum;

            // S and any other type add no flag, so they encode the same way.
            switch (type)
            {
                case SERCOS_PARAM_TYPE.P:
                    eidn += 0x8000;
                    break;
                case SERCOS_PARAM_TYPE.A:
                    eidn += 0x10000;
                    break;
                case SERCOS_PARAM_TYPE.Y:
                    eidn += 0x40000;
                    break;
                default:
                    break;
            }

            eidn += ((UInt32)driveNum) << 24;

            eidn += ((UInt32)paramSet) << 12;

            return eidn;
        }

        /// <summary>Gets EIDN for SERCOS II</summary>
        public static UInt32 Sercans_GetEIDN2(
            UInt16 param_short_eidn,
            byte driveNum)
        {
            // Combines an already packed low 16-bit identifier with a drive number: 0x8005 with
            // drive 2 gives 0x02008005.
            return (UInt32)param_short_eidn + (((UInt32)driveNum) << 24);
        }



        /// <summary>Gets EIDN for SERCOS III</summary>
        public static UInt32 Sercans_GetEIDN3(
            SERCOS_PARAM_TYPE type,
            byte paramSet, UInt16 paramNum, byte structInstance, byte structElement)
        {
            // Packs the Sercos3 layout read back by Sercans_DecodeEIDN3. Only P sets a flag
            // (0x8000); S, A and Y all encode as S. Example: P, set 1, number 5, instance 2,
            // element 3 gives 5 + 0x8000 + 0x1000 + 0x30000 + 0x2000000 = 0x02039005.
            UInt32 eidn = 0;

            eidn += paramNum;

            if (type == SERCOS_PARAM_TYPE.P)
            {
                eidn += 0x8000;
            }

            eidn += ((UInt32)paramSet) << 12;

            // Element and instance are shifted in as full bytes, while Sercans_DecodeEIDN3 reads
            // back only four bits of each.
            eidn += ((UInt32)structElement) << 16;
            eidn += ((UInt32)structInstance) << 24;

            return eidn;
        }


        /// <summary>Decodes EIDN for SERCOS II</summary>
        public static ErrorCodes Sercans_DecodeEIDN2(UInt32 eidn,
            out SERCOS_PARAM_TYPE type,
            out byte paramSet, out UInt16 paramNum, out byte driveNum)
        {
            // P takes precedence over A when both bits are set because of the else-if, and Y,
            // tested afterwards, overrides either: 0x18000 decodes as P and 0x48000 as Y.
            type = SERCOS_PARAM_TYPE.S;
            if ((eidn & 0x8000) == 0x8000)
            {
                type = SERCOS_PARAM_TYPE.P;
            }
            else if ((eidn & 0x10000) == 0x10000)
            {
                type = SERCOS_PARAM_TYPE.A;
            }

            if ((eidn & 0x40000) == 0x40000)
            {
                type = SERCOS_PARAM_TYPE.Y;
            }

            // As in the Sercos3 decoder, paramNum is the full low 16 bits including the P and set
            // bits, and driveNum keeps only bits 24-27, so drive 0x12 packed by Sercans_GetEIDN2
            // reads back as 2.
            paramNum = (UInt16)(eidn & 0xFFFF);
            UInt32 device = eidn & 0xF000000;
            driveNum = (byte)(device >> 24);
            UInt32 bay = eidn & 0x7000;
            paramSet = (byte)(bay >> 12);

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Dispatches on handler type. All outputs are preset so they are defined on every path;
        /// the Sercos2 decoder has no structure fields, so instance and element stay 0 there, and
        /// its drive number goes into a local and is discarded. Any other handler type returns
        /// GenericError with these defaults.
        /// </summary>
        public static ErrorCodes Sercans_DecodeEIDN(InterruptHandlerType handler_type, uint eidn,
            out SERCOS_PARAM_TYPE type,
            out byte paramSet, out UInt16 paramNum, out byte structInstance, out byte structElement)
        {
            paramSet = 0;
            paramNum = 0;
            structInstance = 0;
            structElement = 0;
            type = SERCOS_PARAM_TYPE.S;

            byte driveNum = 0;

            switch (handler_type)
            {
                case InterruptHandlerType.Sercos2:
                    return Sercans_DecodeEIDN2(eidn, out type, out paramSet, out paramNum, out driveNum);
                case InterruptHandlerType.Sercos3:
                    return Sercans_DecodeEIDN3(eidn, out type, out paramSet, out paramNum, out structInstance, out structElement);
                default:
                    break;
            }
            return ErrorCodes.GenericError;
        }

        /// <summary>Extracts slot numbers to list from fg list</summary>
        public static ErrorCodes GetBcSlotsList(List<UInt32> fg_eidn_list, out List<byte> slot_list)
        {
            // Collects the distinct values of bits 24-27 of each function group EIDN in ascending
            // order: 0x03000000, 0x01000000 and 0x03000001 give [1, 3]. Null or empty input yields
            // an empty list with NoError; on a caught exception it is logged, GenericError is
            // returned and slot_list may hold the slots gathered so far.
            slot_list = null;

            try
            {
                slot_list = new List<byte>();
                if (fg_eidn_list == null
                    || fg_eidn_list.Count <= 0)
                {
                    return ErrorCodes.NoError;
                }

                byte slot_num = 0;
                foreach (uint fg_eidn in fg_eidn_list)
                {
                    slot_num = (byte)((fg_eidn & 0xF000000) >> 24);
                    // At most 16 distinct slots can occur because only four bits are read, and
                    // duplicates are skipped.
                    if (!slot_list.Contains(slot_num))
                    {
                        slot_list.Add(slot_num);
                    }
                }

                slot_list.Sort();

                return ErrorCodes.NoError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }


        /// <summary>Reads cycle data at given offset</summary>
        public static ErrorCodes Sercans_ReadCycleData(ISimpleSercosFunctions iSimpleSercosFunctions,
            InterruptHandlerType type,
            UInt16 index, UInt32 offset, byte count, out byte[] data)
        {
            // Reads count bytes of cycle object index starting at a byte offset. Sercos2 objects
            // are 72 bytes with indices 0-255, Sercos3 objects 128 bytes with indices 0-1023, and
            // the range must fit entirely: on Sercos3, offset 120 with count 8 is accepted and
            // count 9 is rejected (129 > 128).
            data = null;
            UInt16 CYCLE_DATA_LEN = 0;
            UInt16 CYCLE_DATA_MAX_OBJ_CNT = 0;
            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    CYCLE_DATA_LEN = 72;
                    CYCLE_DATA_MAX_OBJ_CNT = 255;
                    break;
                case InterruptHandlerType.Sercos3:
                    CYCLE_DATA_LEN = 128;
                    CYCLE_DATA_MAX_OBJ_CNT = 1023;
                    break;
                default:
                    return ErrorCodes.GenericError;
            }

            if (index > CYCLE_DATA_MAX_OBJ_CNT)
            {
                return ErrorCodes.GenericError;
            }

            if (offset + count > CYCLE_DATA_LEN)
            {
                return ErrorCodes.GenericError;
            }

            if (count > CYCLE_DATA_LEN)
            {
                count = (byte)CYCLE_DATA_LEN;
            }
            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = SercansCommands.GetCycleData;

            // For this command the request's Offset field holds the byte offset and EIDN holds the
            // object index, not a parameter identifier.
            sercansData.Offset = offset; // byte
            sercansData.EIDN = index;  // uint16

            // The zero-filled payload of count bytes sets the request's data length; after the
            // driver call ReadData copies count reply bytes back into this same array, which is
            // the out value. Because it is allocated before the driver call, a driver failure
            // returns the error together with an array of zeros.
            data = new byte[count];
            retVal = sercansData.WriteData(data, 0, count);

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            retVal = sercansData.ReadData(data, count);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>Writes cycle data at given offset</summary>
        public static ErrorCodes Sercans_WriteCycleData(ISimpleSercosFunctions iSimpleSercosFunctions,
            InterruptHandlerType type,
            UInt16 index, UInt32 offset, byte[] data)
        {
            // Writes the whole data array into cycle object index starting at offset. Null or
            // empty data is rejected, and offset plus length must stay within 72 bytes for Sercos2
            // or 128 for Sercos3, so a 16-byte write at offset 60 fails on Sercos2 (76 > 72).
            if (data == null || data.Length == 0)
            {
                return ErrorCodes.GenericError;
            }

            UInt16 CYCLE_DATA_LEN = 0;
            UInt16 CYCLE_DATA_MAX_OBJ_CNT = 0;
            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    CYCLE_DATA_LEN = 72;
                    CYCLE_DATA_MAX_OBJ_CNT = 255;
                    break;
                case InterruptHandlerType.Sercos3:
                    CYCLE_DATA_LEN = 128;
                    CYCLE_DATA_MAX_OBJ_CNT = 1023;
                    break;
                default:
                    return ErrorCodes.GenericError;
            }

            if (index > CYCLE_DATA_MAX_OBJ_CNT)
            {
                return ErrorCodes.GenericError;
            }

            UInt32 cnt = (UInt32)data.Length;
            if (offset + cnt > CYCLE_DATA_LEN)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = SercansCommands.SetCycleData;

            sercansData.Offset = offset; // byte
            sercansData.EIDN = index;  // uint16

            retVal = sercansData.WriteData(data, 0, (uint)data.Length);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }


        //----HMI---//
        #region Hmi_
        /// <summary>Reads SERCOS container</summary>
        public static ErrorCodes Sercans_HmiGetContainer(ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type, UInt32 offset, UInt16 count, out byte[] data)
        {
            // Reads count bytes of the HMI container starting at offset, splitting the transfer
            // into requests of at most NcDriverSercansData.MaxDataSize bytes; offset plus count
            // must not exceed 65535. With count 0 the result is an empty array and no
            // Hmi_GetContainer request is sent, though the address query still runs.
            data = null;

            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError
              || offset + count > UInt16.MaxValue)
            {
                return ErrorCodes.GenericError;
            }

            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
            {
                return ErrorCodes.GenericError;
            }
            // data is allocated before any driver call, so a failure part way returns the error
            // with the bytes read so far followed by zeros.
            data = new byte[count];


            Int32 req_cnt = count;
            UInt32 req_offset = 0;

            UInt32 buffer_offset = 0;

            UInt32 req_len = count;

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = SercansCommands.Hmi_GetContainer;
            // temp is a scratch payload sized to the largest chunk: writing req_len bytes of it
            // sets the request length, and ReadData fills it with the reply before the bytes are
            // copied into data.
            byte[] temp = new byte[NcDriverSercansData.MaxDataSize];

            req_offset = offset;

            // Chunk trace with count 600 and a MaxDataSize of 256: requests at offset, offset +
            // 256 and offset + 512 of 256, 256 and 88 bytes, landing at data indices 0, 256 and
            // 512.
            while (req_cnt > 0)
            {
                if (req_len > NcDriverSercansData.MaxDataSize)
                {
                    req_len = NcDriverSercansData.MaxDataSize;
                }
                if (req_len == 0) break;

                sercansData.Offset = req_offset;
                retVal = sercansData.WriteData(temp, 0, req_len);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                // The same request object is sent for each chunk; Offset and payload are set anew
                // each time.
                retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                retVal = sercansData.ReadData(temp, req_len);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                Array.Copy(temp, 0, data, buffer_offset, req_len);


                req_offset += req_len;
                buffer_offset += req_len;

                req_cnt -= (int)req_len;

                if (req_cnt <= 0) break;
                // The remaining count becomes the next request length, which the check at the top
                // of the loop clamps again.
                req_len = (uint)req_cnt;
            }



            return ErrorCodes.NoError;
        }

        /// <summary>Writes SERCOS container</summary>
        public static ErrorCodes Sercans_HmiSetContainer(ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type, UInt32 offset, byte[] data)
        {
            // Writes the whole array to the HMI container at offset, chunked like
            // Sercans_HmiGetContainer. Null or empty data is rejected, and offset plus length must
            // not exceed 65535, so offset 4 allows at most 65531 bytes.
            if (data == null || data.Length == 0)
            {
                return ErrorCodes.GenericError;
            }

            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            uint count = (uint)data.Length;

            if (offset + count > UInt16.MaxValue)
            {
                return ErrorCodes.GenericError;
            }

            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
            {
                return ErrorCodes.GenericError;
            }

            Int32 req_cnt = (Int32)count;
            UInt32 req_offset = 0;

            UInt32 buffer_offset = 0;

            UInt32 req_len = count;

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = SercansCommands.Hmi_SetContainer;

            req_offset = offset;

            while (req_cnt > 0)
            {
                if (req_len > NcDriverSercansData.MaxDataSize)
                {
                    req_len = NcDriverSercansData.MaxDataSize;
                }
                if (req_len == 0) break;

                sercansData.Offset = req_offset;
                // buffer_offset walks through data in step with req_offset in the container, so
                // chunk k copies data from k * MaxDataSize to container offset plus k *
                // MaxDataSize.
                retVal = sercansData.WriteData(data, buffer_offset, req_len);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                // A failure on a later chunk returns after earlier chunks were already written, so
                // the container can be left partly updated.
                req_offset += req_len;
                buffer_offset += req_len;

                req_cnt -= (int)req_len;

                if (req_cnt <= 0) break;
                req_len = (uint)req_cnt;
            }



            return ErrorCodes.NoError;
        }
        #endregion Hmi_
        //---SERCOS 2---//
        #region Sercans_2
        /// <summary>Handle SERCOS service request</summary>
        public static ErrorCodes Sercans_Hmi_SendCommand2(
            ISimpleSercosFunctions iSimpleSercosFunctions,
            uint eidn,
          SERCANS_COMMAND_TYPE commandType)
        {
            // Sends a SERCOS command of type commandType for eidn to a Sercos2 card over the HMI
            // path. No separate device address field is set; a Sercos2 EIDN built by
            // Sercans_GetEIDN2 already holds the drive number from bit 24.
            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, InterruptHandlerType.Sercos2);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.EIDN = eidn;
            sercansData.SercansCommandType = commandType;

            sercansData.Command = SercansCommands.Hmi_SendCommand;

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }
        #endregion Sercans_2
        //---SERCOS 3---//
        #region Sercans_3

        /// <summary>Handle SERCOS service request with target address</summary>
        public static ErrorCodes Sercans_Hmi_SendCommand3(
            ISimpleSercosFunctions iSimpleSercosFunctions,
            uint eidn,
            UInt16 devAddress,
          SERCANS_COMMAND_TYPE commandType)
        {
            // Sercos3 form of Sercans_Hmi_SendCommand2: the device address travels in the
            // request's Offset field alongside eidn and commandType.
            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, InterruptHandlerType.Sercos3);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.EIDN = eidn;
            sercansData.SercansCommandType = commandType;

            sercansData.Command = SercansCommands.Hmi_SendCommand;
            sercansData.Offset = devAddress;

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>Handle Read Request</summary>
        public static ErrorCodes Sercans_HmiReadRequest(ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type,
            ref HMI_SERVICE_CHN data)
        {
            // Round-trips a service channel object: it is serialized into a buffer of
            // GetSizeInBytes bytes, sent with Hmi_Read, and the same number of reply bytes are
            // read back and deserialized into data, so the caller's object is updated in place.
            if (data == null)
            {
                return ErrorCodes.GenericError;
            }

            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            int offset = 0;
            // One buffer serves for both the outgoing image and the reply, so request and reply
            // share one layout and length.
            byte[] buffer = new byte[data.GetSizeInBytes()];

            retVal = data.WriteToBuffer(buffer, ref offset);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }


            sercansData.Command = SercansCommands.Hmi_Read;
            sercansData.WriteData(buffer, 0, buffer.Length);

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            retVal = sercansData.ReadData(buffer, buffer.Length);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            // offset is reset because WriteToBuffer advanced it; ReadFromBuffer must start at the
            // beginning of the reply.
            offset = 0;
            retVal = data.ReadFromBuffer(buffer, ref offset);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>Handle Write Request</summary>
        public static ErrorCodes Sercans_HmiWriteRequest(ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type,
            ref HMI_SERVICE_CHN data)
        {
            // Same round trip as Sercans_HmiReadRequest with the Hmi_Write command; the reply is
            // also read back into data, so any fields the driver returns reach the caller.
            if (data == null)
            {
                return ErrorCodes.GenericError;
            }

            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            int offset = 0;
            byte[] buffer = new byte[data.GetSizeInBytes()];

            retVal = data.WriteToBuffer(buffer, ref offset);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }


            sercansData.Command = SercansCommands.Hmi_Write;
            sercansData.WriteData(buffer, 0, buffer.Length);

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            retVal = sercansData.ReadData(buffer, buffer.Length);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            offset = 0;
            retVal = data.ReadFromBuffer(buffer, ref offset);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>Perform the reading request on sercos device</summary>
        public static ErrorCodes Sercans_Hmi_Read(ISimpleSercosFunctions iSimpleSercosFunctions,
            InterruptHandlerType type,
            SERCOS_DBE_TYPE dbe,
            SERCOS_PARAM_TYPE paramType, byte paramSet, UInt16 paramNum, byte structInstance, byte structElement,
            UInt16 deviceAddress,
            ref HMI_SERVICE_CHN data,
            bool isList = false)
        {
            // Builds the EIDN and control word for a read and hands off to Sercans_HmiReadRequest.
            // Sercos2 addresses are limited to 0-255 because they are packed into the EIDN's drive
            // byte; for Sercos3 the address travels only in DevAddr, and the structure instance
            // and element go into the EIDN.
            if (data == null)
            {
                return ErrorCodes.GenericError;
            }

            UInt32 eidn = 0;
            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    if (deviceAddress > 255)
                    {
                        return ErrorCodes.GenericError;
                    }
                    eidn = Sercans_GetEIDN2(paramType, paramSet, paramNum, (byte)deviceAddress);
                    break;
                case InterruptHandlerType.Sercos3:
                    eidn = Sercans_GetEIDN3(paramType, paramSet, paramNum, structInstance, structElement);
                    break;
                default:
                    return ErrorCodes.GenericError;
            }

            // Control word: 0x0001 requests a read, 0x0008 marks a list, and dbe fills bits 8-15,
            // so a list read with a dbe value of 7 gives 0x0709.
            UInt16 ctrl_mask = 0x0001; //Request read
            if (isList)
            {
                ctrl_mask += 0x0008;
            }
            ctrl_mask += (UInt16)(((byte)dbe) << 8);

            data.DevAddr = deviceAddress;
            // Data and StatusWord are cleared so the reply does not mix with values left from an
            // earlier call on the same object.
            data.Data.u64 = 0;
            data.EIDN = eidn;
            data.StatusWord = 0;
            data.ControlWord = ctrl_mask;
            return Sercans_HmiReadRequest(iSimpleSercosFunctions, type, ref data);
        }



        /// <summary>Perform the writing request on sercos device</summary>
        public static ErrorCodes Sercans_Hmi_Write(ISimpleSercosFunctions iSimpleSercosFunctions,
            InterruptHandlerType type,
            SERCOS_DBE_TYPE dbe,
            SERCOS_PARAM_TYPE paramType, byte paramSet, UInt16 paramNum, byte structInstance, byte structElement,
            UInt16 deviceAddress,
            ref HMI_SERVICE_CHN data, byte[] listData)
        {
            // Write form of Sercans_Hmi_Read. With non-empty listData it first stages the list in
            // the HMI container, then issues the write request; with null or empty listData only
            // the values the caller already placed in data are sent.
            if (data == null)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;

            UInt32 eidn = 0;
            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    if (deviceAddress > 255)
                    {
                        return ErrorCodes.GenericError;
                    }
                    eidn = Sercans_GetEIDN2(paramType, paramSet, paramNum, (byte)deviceAddress);
                    break;
                case InterruptHandlerType.Sercos3:
                    eidn = Sercans_GetEIDN3(paramType, paramSet, paramNum, structInstance, structElement);
                    break;
                default:
                    return ErrorCodes.GenericError;
            }


            // Any non-empty listData selects the list path.
            bool isList = false;
            if (listData != null && listData.Length != 0)
            {
                isList = true;
            }

            if (isList)
            {
                if (listData.Length > 65531) // container data starts at offset 4 and must end within 0xFFFF
                {
                    return ErrorCodes.GenericError;
                }
                // ActLen is set only for list writes; otherwise whatever the caller stored there
                // is left as it is.
                data.ActLen = (UInt16)listData.Length;
            }

            // 0x0002 requests a write; with a list and a dbe value of 7 the word is 0x070A.
            UInt16 ctrl_mask = 0x0000; //Request write
            ctrl_mask += 0x0002;
            if (isList)
            {
                ctrl_mask += 0x0008;
            }
            ctrl_mask += (UInt16)(((byte)dbe) << 8);


            data.DevAddr = deviceAddress;
            data.EIDN = eidn;
            data.StatusWord = 0;
            data.ControlWord = ctrl_mask;

            if (isList)
            {
                // Container layout for a list: bytes 0-1 and 2-3 both hold ActLen in host byte
                // order and the list starts at byte 4, so a 10-byte list writes 0A 00, 0A 00, then
                // the 10 bytes on a little-endian host. Each part is a separate container write,
                // and a failure stops before the write request is sent.
                retVal = Sercans_HmiSetContainer(iSimpleSercosFunctions, type, 0, BitConverter.GetBytes(data.ActLen));
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                retVal = Sercans_HmiSetContainer(iSimpleSercosFunctions, type, 2, BitConverter.GetBytes(data.ActLen));
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                retVal = Sercans_HmiSetContainer(iSimpleSercosFunctions, type, 4, listData);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }
            }
            return Sercans_HmiWriteRequest(iSimpleSercosFunctions, type, ref data);
        }

        /// <summary>Handle Read Request</summary>
        public static ErrorCodes Sercans_NcReadRequest(ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type,
                                                             ref NC_SERVICE_CHN data)
        {
            // Same round trip as Sercans_HmiReadRequest but for an NC_SERVICE_CHN object with the
            // Nc_Read command.
            if (data == null)
            {
                return ErrorCodes.GenericError;
            }

            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            int offset = 0;
            byte[] buffer = new byte[data.GetSizeInBytes()];

            retVal = data.WriteToBuffer(buffer, ref offset);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }


            sercansData.Command = SercansCommands.Nc_Read;
            sercansData.WriteData(buffer, 0, buffer.Length);

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            retVal = sercansData.ReadData(buffer, buffer.Length);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            offset = 0;
            retVal = data.ReadFromBuffer(buffer, ref offset);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>Handle Write Request</summary>
        public static ErrorCodes Sercans_NcWriteRequest(ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type,
            ref NC_SERVICE_CHN data)
        {
            // Nc_Write form of Sercans_NcReadRequest; the reply is deserialized back into data the
            // same way.
            if (data == null)
            {
                return ErrorCodes.GenericError;
            }

            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            int offset = 0;
            byte[] buffer = new byte[data.GetSizeInBytes()];

            retVal = data.WriteToBuffer(buffer, ref offset);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }


            sercansData.Command = SercansCommands.Nc_Write;
            sercansData.WriteData(buffer, 0, buffer.Length);

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            retVal = sercansData.ReadData(buffer, buffer.Length);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            offset = 0;
            retVal = data.ReadFromBuffer(buffer, ref offset);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>Perform the reading request on sercos device</summary>
        public static ErrorCodes Sercans_Nc_Read(ISimpleSercosFunctions iSimpleSercosFunctions,
            InterruptHandlerType type,
            SERCOS_DBE_TYPE dbe,
            SERCOS_PARAM_TYPE paramType, byte paramSet, UInt16 paramNum, byte structInstance, byte structElement,
            UInt16 deviceAddress,
            ref NC_SERVICE_CHN data,
            bool isList = false)
        {
            // NC form of Sercans_Hmi_Read with the same EIDN and control word rules, but the
            // device address goes into Reserved2 instead of DevAddr.
            if (data == null)
            {
                return ErrorCodes.GenericError;
            }

            UInt32 eidn = 0;
            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    if (deviceAddress > 255)
                    {
                        return ErrorCodes.GenericError;
                    }
                    eidn = Sercans_GetEIDN2(paramType, paramSet, paramNum, (byte)deviceAddress);
                    break;
                case InterruptHandlerType.Sercos3:
                    eidn = Sercans_GetEIDN3(paramType, paramSet, paramNum, structInstance, structElement);
                    break;
                default:
                    return ErrorCodes.GenericError;
            }

            UInt16 ctrl_mask = 0x0001; //Request read
            if (isList)
            {
                ctrl_mask += 0x0008;
            }
            ctrl_mask += (UInt16)(((byte)dbe) << 8);

            data.Reserved2 = deviceAddress;
            data.Data.u64 = 0;
            data.EIDN = eidn;
            data.StatusWord = 0;
            data.ControlWord = ctrl_mask;
            return Sercans_NcReadRequest(iSimpleSercosFunctions, type, ref data);
        }



        /// <summary>Perform the reading request on sercos device</summary>
        public static ErrorCodes Sercans_Nc_Read(ISimpleSercosFunctions iSimpleSercosFunctions,
            InterruptHandlerType type,
            SERCOS_DBE_TYPE dbe,
            UInt32 eidn,
            UInt16 deviceAddress,
            ref NC_SERVICE_CHN data,
            bool isList = false)
        {
            // Takes a ready EIDN instead of its parts. The Sercos2 limit of 0-255 on deviceAddress
            // still applies even though the address is not packed into eidn here.
            if (data == null)
            {
                return ErrorCodes.GenericError;
            }

            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    if (deviceAddress > 255)
                    {
                        return ErrorCodes.GenericError;
                    }
                    break;
                case InterruptHandlerType.Sercos3:
                    break;
                default:
                    return ErrorCodes.GenericError;
            }

            UInt16 ctrl_mask = 0x0001; //Request read
            if (isList)
            {
                ctrl_mask += 0x0008;
            }
            ctrl_mask += (UInt16)(((byte)dbe) << 8);

            data.Reserved2 = deviceAddress;
            data.Data.u64 = 0;
            data.EIDN = eidn;
            data.StatusWord = 0;
            data.ControlWord = ctrl_mask;
            return Sercans_NcReadRequest(iSimpleSercosFunctions, type, ref data);
        }


        /// <summary>
        /// NC form of Sercans_Hmi_Write: list data goes through Sercans_NcSetContainer with the
        /// same layout (length at 0 and 2, list from 4), and the device address is stored in
        /// Reserved2.
        /// </summary>
        public static ErrorCodes Sercans_Nc_Write(ISimpleSercosFunctions iSimpleSercosFunctions,
            InterruptHandlerType type,
            SERCOS_DBE_TYPE dbe,
            SERCOS_PARAM_TYPE paramType, byte paramSet, UInt16 paramNum, byte structInstance, byte structElement,
            UInt16 deviceAddress,
            ref NC_SERVICE_CHN data, byte[] listData)
        {
            if (data == null)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes retVal = ErrorCodes.NoError;

            UInt32 eidn = 0;
            switch (type)
            {
                case InterruptHandlerType.Sercos2:
                    if (deviceAddress > 255)
                    {
                        return ErrorCodes.GenericError;
                    }
                    eidn = Sercans_GetEIDN2(paramType, paramSet, paramNum, (byte)deviceAddress);
                    break;
                case InterruptHandlerType.Sercos3:
                    eidn = Sercans_GetEIDN3(paramType, paramSet, paramNum, structInstance, structElement);
                    break;
                default:
                    return ErrorCodes.GenericError;
            }


            bool isList = false;
            if (listData != null && listData.Length != 0)
            {
                isList = true;
            }

            if (isList)
            {
                if (listData.Length > 65531) // container data starts at offset 4 and must end within 0xFFFF
                {
                    return ErrorCodes.GenericError;
                }
                data.ActLen = (UInt16)listData.Length;
            }

            UInt16 ctrl_mask = 0x0000; //Request write
            ctrl_mask += 0x0002;
            if (isList)
            {
                ctrl_mask += 0x0008;
            }
            ctrl_mask += (UInt16)(((byte)dbe) << 8);


            data.Reserved2 = deviceAddress;
            data.EIDN = eidn;
            data.StatusWord = 0;
            data.ControlWord = ctrl_mask;

            if (isList)
            {
                retVal = Sercans_NcSetContainer(iSimpleSercosFunctions, type, 0, BitConverter.GetBytes(data.ActLen));
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                retVal = Sercans_NcSetContainer(iSimpleSercosFunctions, type, 2, BitConverter.GetBytes(data.ActLen));
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                retVal = Sercans_NcSetContainer(iSimpleSercosFunctions, type, 4, listData);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }
            }
            return Sercans_NcWriteRequest(iSimpleSercosFunctions, type, ref data);
        }

        /// <summary>Reads SERCOS container</summary>
        public static ErrorCodes Sercans_NcGetContainer(ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type, UInt32 offset, UInt16 count, out byte[] data)
        {
            // Same chunked read as Sercans_HmiGetContainer, issuing Nc_GetContainer requests;
            // offset plus count is limited to 65535, and a failure part way leaves the earlier
            // chunks in data.
            data = null;

            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError
              || offset + count > UInt16.MaxValue)
            {
                return ErrorCodes.GenericError;
            }

            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
            {
                return ErrorCodes.GenericError;
            }
            data = new byte[count];


            Int32 req_cnt = count;
            UInt32 req_offset = 0;

            UInt32 buffer_offset = 0;

            UInt32 req_len = count;

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = SercansCommands.Nc_GetContainer;
            byte[] temp = new byte[NcDriverSercansData.MaxDataSize];

            req_offset = offset;

            while (req_cnt > 0)
            {
                if (req_len > NcDriverSercansData.MaxDataSize)
                {
                    req_len = NcDriverSercansData.MaxDataSize;
                }
                if (req_len == 0) break;

                sercansData.Offset = req_offset;
                retVal = sercansData.WriteData(temp, 0, req_len);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                retVal = sercansData.ReadData(temp, req_len);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                Array.Copy(temp, 0, data, buffer_offset, req_len);


                req_offset += req_len;
                buffer_offset += req_len;

                req_cnt -= (int)req_len;

                if (req_cnt <= 0) break;
                req_len = (uint)req_cnt;
            }



            return ErrorCodes.NoError;
        }

        /// <summary>Writes SERCOS container</summary>
        public static ErrorCodes Sercans_NcSetContainer(ISimpleSercosFunctions iSimpleSercosFunctions, InterruptHandlerType type, UInt32 offset, byte[] data)
        {
            // Chunked write like Sercans_HmiSetContainer using Nc_SetContainer; Sercans_Nc_Write
            // calls it to stage list data at container offsets 0, 2 and 4.
            if (data == null || data.Length == 0)
            {
                return ErrorCodes.GenericError;
            }

            if (iSimpleSercosFunctions == null
              || iSimpleSercosFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            uint count = (uint)data.Length;

            if (offset + count > UInt16.MaxValue)
            {
                return ErrorCodes.GenericError;
            }

            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
            {
                return ErrorCodes.GenericError;
            }

            Int32 req_cnt = (Int32)count;
            UInt32 req_offset = 0;

            UInt32 buffer_offset = 0;

            UInt32 req_len = count;

            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, type);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = SercansCommands.Nc_SetContainer;

            req_offset = offset;

            while (req_cnt > 0)
            {
                if (req_len > NcDriverSercansData.MaxDataSize)
                {
                    req_len = NcDriverSercansData.MaxDataSize;
                }
                if (req_len == 0) break;

                sercansData.Offset = req_offset;
                retVal = sercansData.WriteData(data, buffer_offset, req_len);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
                if (retVal != ErrorCodes.NoError)
                {
                    return retVal;
                }

                req_offset += req_len;
                buffer_offset += req_len;

                req_cnt -= (int)req_len;

                if (req_cnt <= 0) break;
                req_len = (uint)req_cnt;
            }



            return ErrorCodes.NoError;
        }

        /// <summary>Handle SERCOS service request with target address</summary>
        public static ErrorCodes Sercans_NC_SendCommand3(
            ISimpleSercosFunctions iSimpleSercosFunctions,
            uint eidn,
            UInt16 devAddress,
          SERCANS_COMMAND_TYPE commandType)
        {
            // NC form of Sercans_Hmi_SendCommand3, always for a Sercos3 card, with the device
            // address in Offset.
            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, InterruptHandlerType.Sercos3);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.EIDN = eidn;
            sercansData.SercansCommandType = commandType;

            sercansData.Command = SercansCommands.Nc_SendCommand;
            sercansData.Offset = devAddress;

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>Retrieves current SERCOS state</summary>
        public static ErrorCodes SercosGetState(ISimpleSercosFunctions iSimpleSercosFunctions, out uint state)
        {
            // Queries the card state with Sercans_GetState. The request is always prepared as
            // Sercos3, so it fails unless a Sercos3 mapped address is available; state is the
            // first four reply bytes in host byte order and stays 0 on any failure.
            state = 0;
            ErrorCodes retVal = ErrorCodes.NoError;
            NcDriverSercansData sercansData = new NcDriverSercansData();

            retVal = SercansPrepareRequest(iSimpleSercosFunctions, ref sercansData, InterruptHandlerType.Sercos3);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            sercansData.Command = SercansCommands.Sercans_GetState;

            retVal = iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if (retVal != ErrorCodes.NoError)
            {
                return retVal;
            }

            // copy state
            state = BitConverter.ToUInt32(sercansData.Data, 0);

            return ErrorCodes.NoError;
        }



        #endregion Sercans_3

        /// <summary>
        /// Cycle object lengths in bytes for Sercos2 and Sercos3; the cycle data methods above use
        /// the same values as literals.
        /// </summary>
        public static readonly int CYCLE_DATA_LEN_2_C = 72;
        public static readonly int CYCLE_DATA_LEN_3_C = 128;

        public static readonly int CYCLE_WRITE_DATA_OFFSET_2 = 0;
        public static readonly int CYCLE_READ_DATA_OFFSET_2 = 65536;

        #region helpers
        /// <summary>Retrieves the bytes count for bits</summary>
        public static uint GetBytesLength(uint bits)
        {
            // Rounds a bit count up to whole bytes: 16 bits give 2; 13 bits give 1 from the
            // division, and since 1 * 8 != 13 one more is added, giving 2; 0 gives 0.
            if (bits == 0)
            {
                return 0;
            }

            uint bytes_length = bits / 8;
            if (bytes_length * 8 != bits)
            {
                bytes_length++;
            }

            return bytes_length;
        }

        /// <summary>Retrieves the bytes count for bits * channel_amount</summary>
        public static uint GetBytesLength(uint channel_amount, uint channel_size)
        {
            // Each channel is rounded up to whole bytes before multiplying, so 3 channels of 12
            // bits take 3 * 2 = 6 bytes, not the 5 that 36 packed bits would need.
            uint set_length = channel_amount * GetBytesLength(channel_size);

            return set_length;
        }
        #endregion //helpers
    }
}
