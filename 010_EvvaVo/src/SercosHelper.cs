/*
 * Gives typed access to a SERCANS master for Sercos II and Sercos III rings: one-shot
 * system-channel commands, attribute and data reads and writes of parameters over the HMI and NC
 * service channels, and higher-level lookups of a device's cyclic parameter lists. Every call goes
 * through the single ISimpleSercosFunctions instance held by the class, mostly through
 * SercosUtilites, and each returns an ErrorCodes value with results in out parameters. The full
 * value reads fetch a parameter's attribute first and then its data. The list helpers build on
 * them, finding a Sercos III device's configuration index through P-0-1610, P-0-1650 and P-0-1660
 * before reading or writing that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// Holds no state except the interface below, so several instances can share one interface.
    /// </summary>
    public class SercosHelper
    {
        /// <summary>
        /// Every method passes this to SercosUtilites or calls it directly; only
        /// HandleSercansCommand checks it for null before use.
        /// </summary>
        protected ISimpleSercosFunctions _iSimpleSercosFunctions;

        /// <summary>
        /// Leaves the interface null, so it must be set through the property before any command is
        /// issued.
        /// </summary>
        public SercosHelper()
        {
            _iSimpleSercosFunctions = null;
        }

        public SercosHelper(ISimpleSercosFunctions iSimpleSercosFunctions)
        {
            _iSimpleSercosFunctions = iSimpleSercosFunctions;
        }

        /// <summary>
        /// Swapping the interface here redirects every later call; no call in this class caches
        /// anything from the previous one.
        /// </summary>
        public ISimpleSercosFunctions ISimpleSercosFunctions { get { return _iSimpleSercosFunctions; } set { _iSimpleSercosFunctions = value; } }

        /// <summary>
        /// Sends a command with no payload and returns the helper's result unchanged; StoreParams
        /// and ClearAllErrors below work the same way.
        /// </summary>
        public ErrorCodes Sercans_SysChan_ClearError(InterruptHandlerType type)
        {
            return SercosUtilites.SercansHandleCommand(_iSimpleSercosFunctions, type, SercansCommands.SysChan_ClearError);
        }

        /// <summary>
        /// Both outputs are reset first, so callers get phase 0 and inProgress false whenever the
        /// read fails.
        /// </summary>
        public ErrorCodes Sercans_SysChan_GetPhase(InterruptHandlerType type, out ushort phase, out bool inProgress)
        {
            inProgress = false;
            phase = 0;
            ErrorCodes err = SercosUtilites.SercansHandleReadDataCommand_2Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetPhase, out phase);
            if (err != ErrorCodes.NoError)
                return err;
            // A reported phase above 4 is flagged as in progress: phase 5 gives inProgress true,
            // while phases 0 to 4 leave it false.
            if (phase > 4)
                inProgress = true;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// BitConverter turns the ushort into 2 bytes in host byte order, and those bytes become
        /// the command payload; the other write commands do the same with 2 or 4 bytes.
        /// </summary>
        public ErrorCodes Sercans_SysChan_SetPhase(InterruptHandlerType type, ushort phase)
        {
            return SercosUtilites.SercansHandleWriteDataCommand(_iSimpleSercosFunctions, type, SercansCommands.SysChan_SetPhase, BitConverter.GetBytes(phase));
        }

        public ErrorCodes Sercans_SysChan_StoreParams(InterruptHandlerType type)
        {
            return SercosUtilites.SercansHandleCommand(_iSimpleSercosFunctions, type, SercansCommands.SysChan_StoreParams);
        }

        public ErrorCodes Sercans_SysChan_ClearAllErrors(InterruptHandlerType type)
        {
            return SercosUtilites.SercansHandleCommand(_iSimpleSercosFunctions, type, SercansCommands.SysChan_ClearAllErrors);
        }

        public ErrorCodes Sercans_SysChan_SetNcLifecounter(InterruptHandlerType type, ushort counter)
        {
            return SercosUtilites.SercansHandleWriteDataCommand(_iSimpleSercosFunctions, type, SercansCommands.SysChan_SetNcLifecounter, BitConverter.GetBytes(counter));
        }

        public ErrorCodes Sercans_SysChan_SetPciIntAckReg(InterruptHandlerType type, uint regval)
        {
            return SercosUtilites.SercansHandleWriteDataCommand(_iSimpleSercosFunctions, type, SercansCommands.SysChan_SetPciIntAckReg, BitConverter.GetBytes(regval));
        }

        public ErrorCodes Sercans_SysChan_SetLifecounterDiff(InterruptHandlerType type, ushort counter)
        {
            return SercosUtilites.SercansHandleWriteDataCommand(_iSimpleSercosFunctions, type, SercansCommands.SysChan_SetLifecounterDiff, BitConverter.GetBytes(counter));
        }

        /// <summary>
        /// The 4-byte and 2-byte read helpers are chosen to match the out type, uint or ushort, of
        /// each getter.
        /// </summary>
        public ErrorCodes Sercans_SysChan_GetSyncErrorCounter(InterruptHandlerType type, out uint counter)
        {
            return SercosUtilites.SercansHandleReadDataCommand_4Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetSyncErrorCounter, out counter);
        }

        public ErrorCodes Sercans_SysChan_GetSysTime(InterruptHandlerType type, out uint time)
        {
            return SercosUtilites.SercansHandleReadDataCommand_4Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetSysTime, out time);
        }

        public ErrorCodes Sercans_SysChan_GetMaxPciIntReactTime(InterruptHandlerType type, out ushort time)
        {
            return SercosUtilites.SercansHandleReadDataCommand_2Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetMaxPciIntReactTime, out time);
        }

        public ErrorCodes Sercans_SysChan_GetPciErrCounter(InterruptHandlerType type, out ushort counter)
        {
            return SercosUtilites.SercansHandleReadDataCommand_2Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetPciErrCounter, out counter);
        }

        public ErrorCodes Sercans_SysChan_GetSercansLifecounter(InterruptHandlerType type, out ushort counter)
        {
            return SercosUtilites.SercansHandleReadDataCommand_2Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetSercansLifecounter, out counter);
        }

        public ErrorCodes Sercans_SysChan_GetPciIntCause(InterruptHandlerType type, out ushort cause)
        {
            return SercosUtilites.SercansHandleReadDataCommand_2Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetPciIntCause, out cause);
        }

        public ErrorCodes Sercans_SysChan_GetOpHoursCounter(InterruptHandlerType type, out uint hours)
        {
            return SercosUtilites.SercansHandleReadDataCommand_4Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetOpHoursCounter, out hours);
        }

        public ErrorCodes Sercans_SysChan_GetRingNumber(InterruptHandlerType type, out ushort ringNumber)
        {
            return SercosUtilites.SercansHandleReadDataCommand_2Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetRingNumber, out ringNumber);
        }

        public ErrorCodes Sercans_SysChan_GetSysErrNumber(InterruptHandlerType type, out ushort errNumber)
        {
            return SercosUtilites.SercansHandleReadDataCommand_2Byte(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetSysErrNumber, out errNumber);
        }

        /// <summary>
        /// msg starts as an empty string, so a failed read, a null payload or a payload whose first
        /// byte is zero all leave it empty.
        /// </summary>
        public ErrorCodes Sercans_SysChan_GetSercansDiagMsg(InterruptHandlerType type, out string msg)
        {
            msg = "";
            NcDriverSercansData nc_data = null;
            ErrorCodes err = SercosUtilites.SercansHandleReadDataCommand(_iSimpleSercosFunctions, type, SercansCommands.SysChan_GetSercansDiagMsg, out nc_data);
            if (err != ErrorCodes.NoError)
                return err;
            if (nc_data.Data != null)
            {
                int len = 0;
                // Counts bytes up to the first zero, treating the payload as a zero-terminated
                // string; a payload with no zero uses its full length.
                for (int i = 0; i < nc_data.Data.Length; i++)
                {
                    if (nc_data.Data[i] == 0)
                        break;
                    len++;
                }
                // Only the counted bytes are decoded as ASCII, so for payload bytes 'O','K',0,'x'
                // the message is "OK".
                if (len > 0)
                    msg = System.Text.Encoding.ASCII.GetString(nc_data.Data, 0, len);
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads the same parameter that Sercans_Hmi_SetInterruptMask writes, chosen by ring type,
        /// and returns its first data word.
        /// </summary>
        public ErrorCodes Sercans_Hmi_GetInterruptSources(InterruptHandlerType type, out SERCOS_INTERRUPT_SOURCES sources)
        {
            ErrorCodes err = ErrorCodes.NoError;
            HMI_SERVICE_CHN hmiData = null;
            sources = new SERCOS_INTERRUPT_SOURCES();
            // Any type other than Sercos2 or Sercos3 returns GenericError with sources left as a
            // new, unfilled object.
            switch (type)
            {
                // Sercos II uses Y-0-0038; Sercos III uses P-0-1620 with structure element 0x13,
                // and both are read from device address 0.
                case InterruptHandlerType.Sercos2: err = Sercans_Hmi_ReadSimpleValue(InterruptHandlerType.Sercos2, SERCOS_PARAM_TYPE.Y, 0x00, 0x0038, 0x00, 0x00, 0x0000, out hmiData); break;
                case InterruptHandlerType.Sercos3: err = Sercans_Hmi_ReadSimpleValue(InterruptHandlerType.Sercos3, SERCOS_PARAM_TYPE.P, 0x00, 1620, 0x00, 0x13, 0x0000, out hmiData); break;
                default: return ErrorCodes.GenericError;
            }
            if (err != ErrorCodes.NoError)
                return err;
            // Only the first 16-bit word of the returned data is taken as the source bits.
            sources.Sources = hmiData.Data.uWord[0];
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes a mask of zero, with no source bits set.
        /// </summary>
        public ErrorCodes Sercans_Hmi_SetMinInterruptMask(InterruptHandlerType type)
        {
            return Sercans_Hmi_SetInterruptMask(type, 0x0000);
        }

        /// <summary>
        /// Writes a mask with only bit 8 (0x0100) set, for either ring type.
        /// </summary>
        public ErrorCodes Sercans_Hmi_SetAtInterruptMask(InterruptHandlerType type)
        {
            return Sercans_Hmi_SetInterruptMask(type, 0x0100);
        }

        /// <summary>
        /// The full mask depends on the ring: 0x393F for Sercos II, 0x7FFF for Sercos III. Any
        /// other type returns GenericError without writing.
        /// </summary>
        public ErrorCodes Sercans_Hmi_SetMaxInterruptMask(InterruptHandlerType type)
        {
            ushort mask = 0;
            switch (type)
            {
                case InterruptHandlerType.Sercos2: mask = 0x393F; break;
                case InterruptHandlerType.Sercos3: mask = 0x7FFF; break;
                default: return ErrorCodes.GenericError;
            }
            return Sercans_Hmi_SetInterruptMask(type, mask);
        }

        /// <summary>
        /// Writes the mask as a single word to the parameter that Sercans_Hmi_GetInterruptSources
        /// reads, so a set-then-get round trip uses the same address.
        /// </summary>
        public ErrorCodes Sercans_Hmi_SetInterruptMask(InterruptHandlerType type, ushort mask)
        {
            ErrorCodes err = ErrorCodes.NoError;
            HMI_SERVICE_CHN hmiData = new HMI_SERVICE_CHN();
            hmiData.Data.uWord[0] = mask;
            // ActLen 2 tells the write that exactly one 16-bit word of the buffer is valid.
            hmiData.ActLen = 2;
            switch (type)
            {
                case InterruptHandlerType.Sercos2: err = Sercans_Hmi_WriteSimpleValue(InterruptHandlerType.Sercos2, SERCOS_PARAM_TYPE.Y, 0x00, 0x0038, 0x00, 0x00, 0x0000, hmiData); break;
                case InterruptHandlerType.Sercos3: err = Sercans_Hmi_WriteSimpleValue(InterruptHandlerType.Sercos3, SERCOS_PARAM_TYPE.P, 0x00, 1620, 0x00, 0x13, 0x0000, hmiData); break;
                default: return ErrorCodes.GenericError;
            }
            if (err != ErrorCodes.NoError)
                return err;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads only the attribute (DBE_ATTR) element of the addressed parameter and copies it
        /// into the caller's object.
        /// </summary>
        public ErrorCodes Sercans_Hmi_GetAttribute(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress, ref SERCOS_ATTRIBUTE attribute)
        {
            // The caller must supply an allocated attribute object, because only its Attribute
            // value is overwritten; a null object returns GenericError.
            if (attribute == null)
                return ErrorCodes.GenericError;
            HMI_SERVICE_CHN hmiData = new HMI_SERVICE_CHN();
            ErrorCodes err = SercosUtilites.Sercans_Hmi_Read(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_ATTR, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref hmiData);
            if (err != ErrorCodes.NoError)
                return err;
            attribute.Attribute = hmiData.Attribute;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads the data element into a fresh, reset channel buffer; the value stays in the
        /// buffer's Data union for the caller to interpret.
        /// </summary>
        public ErrorCodes Sercans_Hmi_ReadSimpleValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress, out HMI_SERVICE_CHN data)
        {
            data = new HMI_SERVICE_CHN();
            data.Reset();
            return SercosUtilites.Sercans_Hmi_Read(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref data);
        }

        /// <summary>
        /// Passes null as the list payload, so only the value held in data is written.
        /// </summary>
        public ErrorCodes Sercans_Hmi_WriteSimpleValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress, HMI_SERVICE_CHN data)
        {
            return SercosUtilites.Sercans_Hmi_Write(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref data, null);
        }

        /// <summary>
        /// Reads the attribute and then the data of one parameter. The result goes to readedData as
        /// raw bytes: the list container for lists, or ItemSize bytes from the channel's data union
        /// for single values. The NC version below follows the same path.
        /// </summary>
        public ErrorCodes Sercans_Hmi_ReadValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress,
            bool isList, out HMI_SERVICE_CHN data, out byte[] readedData)
        {
            readedData = null;
            data = new HMI_SERVICE_CHN();
            data.Reset();
            ErrorCodes err = ErrorCodes.NoError;
            // Starts from the reset buffer's attribute; the attribute read below replaces it.
            SERCOS_ATTRIBUTE attr = new SERCOS_ATTRIBUTE(data.Attribute);
            // attribute
            err = SercosUtilites.Sercans_Hmi_Read(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_ATTR, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref data);
            if (err != ErrorCodes.NoError)
                return err;
            // The attribute from the first read is kept in attr, so the length checks below use
            // that attribute no matter what the data read does to the buffer.
            attr.Attribute = data.Attribute; // update attribute
            // Passes isList so the data read handles the parameter as a list; the list length is
            // then taken from ActLen.
            err = SercosUtilites.Sercans_Hmi_Read(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref data, isList);
            if (err != ErrorCodes.NoError)
                return err;
            if (isList)
            {
                // An empty list is a success with readedData left null, so callers must check for
                // null before using the buffer.
                if (data.ActLen == 0)
                    return ErrorCodes.NoError;
                // Fetches ActLen bytes of list content into a new buffer; for example, ActLen 12
                // gives a 12-byte readedData.
                err = SercosUtilites.Sercans_HmiGetContainer(_iSimpleSercosFunctions, type, 4, data.ActLen, out readedData);
                if (err != ErrorCodes.NoError)
                    return err;
            }
            else
            {
                // Variable-length parameters cannot be read as single values through this path and
                // are rejected.
                if (attr.IsVariableLength)
                    return ErrorCodes.GenericError;
                // An ItemSize of 0 returns NoError with readedData null.
                if (attr.ItemSize > 0)
                {
                    readedData = new byte[attr.ItemSize];
                    int startindex = 0;
                    // Copies ItemSize bytes from the start of the data union; for ItemSize 4, the
                    // first 4 bytes of Data end up in readedData.
                    err = data.Data.WriteToBuffer(readedData, (ushort)attr.ItemSize, ref startindex);
                    if (err != ErrorCodes.NoError)
                        return err;
                }
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same pattern as the HMI attribute read, but over the NC service channel.
        /// </summary>
        public ErrorCodes Sercans_Nc_GetAttribute(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress, ref SERCOS_ATTRIBUTE attribute)
        {
            if (attribute == null)
                return ErrorCodes.GenericError;
            NC_SERVICE_CHN ncData = new NC_SERVICE_CHN();
            ErrorCodes err = SercosUtilites.Sercans_Nc_Read(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_ATTR, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref ncData);
            if (err != ErrorCodes.NoError)
                return err;
            attribute.Attribute = ncData.Attribute;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// This overload addresses the parameter by a packed EIDN value, not by its separate type,
        /// set, number, instance and element fields.
        /// </summary>
        public ErrorCodes Sercans_Nc_GetAttribute(InterruptHandlerType type, uint eidn, ushort deviceAddress, ref SERCOS_ATTRIBUTE attribute)
        {
            if (attribute == null)
                return ErrorCodes.GenericError;
            NC_SERVICE_CHN ncData = new NC_SERVICE_CHN();
            ErrorCodes err = SercosUtilites.Sercans_Nc_Read(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_ATTR, eidn, deviceAddress, ref ncData);
            if (err != ErrorCodes.NoError)
                return err;
            attribute.Attribute = ncData.Attribute;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Fresh, reset NC buffer, then a data read; the value stays in the buffer's union.
        /// </summary>
        public ErrorCodes Sercans_Nc_ReadSimpleValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress, out NC_SERVICE_CHN data)
        {
            data = new NC_SERVICE_CHN();
            data.Reset();
            return SercosUtilites.Sercans_Nc_Read(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref data);
        }

        /// <summary>
        /// Writes only the single value held in data, with no list payload.
        /// </summary>
        public ErrorCodes Sercans_Nc_WriteSimpleValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress, NC_SERVICE_CHN data)
        {
            return SercosUtilites.Sercans_Nc_Write(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref data, null);
        }

        /// <summary>
        /// Passes listData as the list payload, which is how WriteMdtParamList and WriteAtParamList
        /// send their packed buffers.
        /// </summary>
        public ErrorCodes Sercans_Nc_WriteValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress, NC_SERVICE_CHN data, byte[] listData)
        {
            return SercosUtilites.Sercans_Nc_Write(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref data, listData);
        }

        /// <summary>
        /// NC-channel counterpart of Sercans_Hmi_ReadValue. The parameter lookups below call it
        /// with isList true and check ActLen and readedData before parsing.
        /// </summary>
        public ErrorCodes Sercans_Nc_ReadValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress, 
            bool isList, out NC_SERVICE_CHN data, out byte[] readedData)
        {
            readedData = null;
            data = new NC_SERVICE_CHN();
            data.Reset();
            ErrorCodes err = ErrorCodes.NoError;
            SERCOS_ATTRIBUTE attr = new SERCOS_ATTRIBUTE(data.Attribute);
            // attribute
            err = SercosUtilites.Sercans_Nc_Read(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_ATTR, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref data);
            if (err != ErrorCodes.NoError)
                return err;
            attr.Attribute = data.Attribute; // update attribute
            err = SercosUtilites.Sercans_Nc_Read(_iSimpleSercosFunctions, type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, ref data, isList);
            if (err != ErrorCodes.NoError)
                return err;
            if (isList)
            {
                if (data.ActLen == 0)
                    return ErrorCodes.NoError;
                err = SercosUtilites.Sercans_NcGetContainer(_iSimpleSercosFunctions, type, 4, data.ActLen, out readedData);
                if (err != ErrorCodes.NoError)
                    return err;
            }
            else
            {
                if (attr.IsVariableLength)
                    return ErrorCodes.GenericError;
                if (attr.ItemSize > 0)
                {
                    readedData = new byte[attr.ItemSize];
                    int startindex = 0;
                    err = data.Data.WriteToBuffer(readedData, (ushort)attr.ItemSize, ref startindex);
                    if (err != ErrorCodes.NoError)
                        return err;
                }
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Always reads the parameter as a list. Instead of an error code it returns the literal
        /// strings "Error", "Empty" or "Exception", which callers see in place of a value.
        /// </summary>
        public virtual string Sercans_Nc_ReadValueString(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, ushort paramNum, byte structInstance, byte structElement, ushort deviceAddress)
        {
            NC_SERVICE_CHN data = new NC_SERVICE_CHN();
            byte[] readedData = null;
            if (Sercans_Nc_ReadValue(type, paramType, paramSet, paramNum, structInstance, structElement, deviceAddress, true, out data, out readedData) != ErrorCodes.NoError)
                return "Error";
            // Treats a null buffer, a zero ActLen or an empty buffer alike as "Empty".
            if (readedData == null || data.ActLen <= 0 || readedData.Length == 0)
                return "Empty";
            string ret = "";
            try
            {
                // Decodes ActLen bytes as ASCII. If ActLen is longer than the buffer, GetString
                // throws, and the catch below turns that into "Exception".
                ret = System.Text.Encoding.ASCII.GetString(readedData, 0, (int)data.ActLen);
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed, so callers only see the marker string.
                Logger.LogException(exc);
                ret = "Exception";
            }
            return ret;
        }

        /// <summary>
        /// Classifies a device as a drive only when the attributes of S-0-0036, S-0-0040 and
        /// S-0-0051 can all be read from it. The first failed read returns false, and the attribute
        /// contents are never examined.
        /// </summary>
        public virtual bool IsDeviceDrive(InterruptHandlerType type, ushort deviceAddress)
        {
            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
                return false;
            SERCOS_ATTRIBUTE attr = new SERCOS_ATTRIBUTE();
            // The same attr object is reused for all three reads; only the success of each read
            // matters.
            if (Sercans_Nc_GetAttribute(type, SERCOS_PARAM_TYPE.S, 0x00, 36, 0x00, 0x00, deviceAddress, ref attr) != ErrorCodes.NoError)
                return false;
            if (Sercans_Nc_GetAttribute(type, SERCOS_PARAM_TYPE.S, 0x00, 40, 0x00, 0x00, deviceAddress, ref attr) != ErrorCodes.NoError)
                return false;
            if (Sercans_Nc_GetAttribute(type, SERCOS_PARAM_TYPE.S, 0x00, 51, 0x00, 0x00, deviceAddress, ref attr) != ErrorCodes.NoError)
                return false;
            return true;
        }

        /// <summary>
        /// A device counts as a bus coupler when the attribute of S-0-1302 structure element 2 can
        /// be read from it; any other ring type gives false.
        /// </summary>
        public virtual bool IsDeviceBusCoupler(InterruptHandlerType type, ushort deviceAddress)
        {
            if (type != InterruptHandlerType.Sercos2 && type != InterruptHandlerType.Sercos3)
                return false;
            SERCOS_ATTRIBUTE attr = new SERCOS_ATTRIBUTE();
            if (Sercans_Nc_GetAttribute(type, SERCOS_PARAM_TYPE.S, 0x00, 1302, 0x00, 0x02, deviceAddress, ref attr) != ErrorCodes.NoError)
                return false;
            return true;
        }

        /// <summary>
        /// Delegates to SercosUtilites and returns its value unchanged.
        /// </summary>
        public virtual ulong GetSercansBaseAddress(InterruptHandlerType type)
        {
            return SercosUtilites.GetSercansBaseAddress(_iSimpleSercosFunctions, type);
        }

        /// <summary>
        /// Finds a device's MDT parameter list and its offset in the cyclic data. Sercos II reads
        /// S-0-0024 on the device itself. Sercos III looks up the device's connection and
        /// configuration index on the master, then reads that configuration's list. Not finding the
        /// device is reported as NoError with an empty list.
        /// </summary>
        public virtual ErrorCodes GetMdtParamList(InterruptHandlerType type, ushort deviceAddress, out List<uint> eidn_list, out uint offset)
        {
            offset = 0;
            NC_SERVICE_CHN ncData = new NC_SERVICE_CHN();
            byte[] readedData = null;
            ErrorCodes err = ErrorCodes.NoError;
            // eidn_list is set to null and then replaced with an empty list inside the try, so
            // every normal return gives a list even when nothing is found.
            eidn_list = null;
            try
            {
                eidn_list = new List<uint>();
                if (type == InterruptHandlerType.Sercos2)
                {
                    // The offset is computed before the read, so it is returned even if the read
                    // fails. For example, device 3 gives CYCLE_WRITE_DATA_OFFSET_2 + 3 *
                    // CYCLE_DATA_LEN_2_C.
                    offset = (uint)(SercosUtilites.CYCLE_WRITE_DATA_OFFSET_2 + deviceAddress * SercosUtilites.CYCLE_DATA_LEN_2_C);
                    err = Sercans_Nc_ReadValue(type, SERCOS_PARAM_TYPE.S, 0x00, 24, 0x00, 0x00, deviceAddress, true, out ncData, out readedData);
                    if (err != ErrorCodes.NoError)
                        return err;
                    // An empty S-0-0024 list is a success with no entries.
                    if (ncData.ActLen == 0)
                        return ErrorCodes.NoError;
                    if (readedData == null)
                        return ErrorCodes.GenericError;
                    // Each 2-byte IDN is combined with the device address byte into an EIDN. An
                    // odd trailing byte makes ToUInt16 throw, which the catch turns into
                    // GenericError.
                    for (int i = 0; i < readedData.Length; i += 2)
                        eidn_list.Add(SercosUtilites.Sercans_GetEIDN2(BitConverter.ToUInt16(readedData, i), (byte)deviceAddress));
                    return ErrorCodes.NoError;
                }
                if (type != InterruptHandlerType.Sercos3)
                    return ErrorCodes.GenericError;

                // Configuration parameters are read from device address 0 on the master, not from
                // the device itself.
                ushort masterAddress = 0;
                bool found = false;
                byte configIndex = 0;
                List<ushort> connections = new List<ushort>();
                NC_SERVICE_CHN connData = new NC_SERVICE_CHN();
                byte[] connBuffer = null;
                // P-0-1610 element 39 is read as a list of 16-bit connection numbers, which drive
                // the search below.
                err = Sercans_Nc_ReadValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1610, 0x00, 39, 0x0000, true, out ncData, out readedData);
                if (err != ErrorCodes.NoError)
                    return err;
                if (ncData.ActLen == 0)
                    return ErrorCodes.NoError;
                if (readedData == null)
                    return ErrorCodes.GenericError;
                for (int i = 0; i < readedData.Length; i += 2)
                    connections.Add(BitConverter.ToUInt16(readedData, i));
                // A list that has a length but yields no entries is treated as an error.
                if (connections.Count <= 0)
                    return ErrorCodes.GenericError;
                foreach (ushort connection in connections)
                {
                    // The inner break only leaves the entry scan, so this check stops the outer
                    // loop and the first matching connection wins.
                    if (found)
                        break;
                    // The connection number is narrowed to a byte and used as the structure
                    // instance, so only its low 8 bits address P-0-1650.
                    err = Sercans_Nc_ReadValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1650, (byte)connection, 31, masterAddress, true, out connData, out connBuffer);
                    if (err != ErrorCodes.NoError)
                        return err;
                    // Connections with no entries are skipped rather than treated as errors.
                    if (connData.ActLen == 0)
                        continue;
                    if (connBuffer == null)
                        return ErrorCodes.GenericError;
                    for (int j = 0; j < connBuffer.Length; j += 4)
                    {
                        uint entry = BitConverter.ToUInt32(connBuffer, j);
                        // Bits 16 to 23 of each 32-bit entry hold the device address. For entry
                        // 0x00050203 that is 5, so device 5 matches. Addresses above 255 can never
                        // match.
                        if ((ushort)((entry & 0x00FF0000) >> 16) == deviceAddress)
                        {
                            found = true;
                            // The low byte of the matching entry is the configuration index; for
                            // 0x00050203 that is 3.
                            configIndex = (byte)(entry & 0xFF);
                            // Sercos III offsets depend only on the connection: connection 2 gives
                            // 2 * CYCLE_DATA_LEN_3_C.
                            offset = (uint)(connection * SercosUtilites.CYCLE_DATA_LEN_3_C);
                            break;
                        }
                    }
                }
                // An unmatched device is a success, with an empty list and offset 0.
                if (!found)
                    return ErrorCodes.NoError;

                NC_SERVICE_CHN listData = new NC_SERVICE_CHN();
                byte[] listBuffer = null;
                // The configuration index selects the P-0-1660 instance, and element 1 is its list
                // of 32-bit EIDNs.
                err = Sercans_Nc_ReadValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1660, configIndex, 1, masterAddress, true, out listData, out listBuffer);
                if (err != ErrorCodes.NoError)
                    return err;
                if (listData.ActLen == 0)
                    return ErrorCodes.NoError;
                if (listBuffer == null)
                    return ErrorCodes.GenericError;
                for (int k = 0; k < listBuffer.Length; k += 4)
                    eidn_list.Add(BitConverter.ToUInt32(listBuffer, k));
            }
            catch (Exception exc)
            {
                // Any exception during parsing is logged and reported as GenericError; eidn_list
                // may then hold only part of the entries.
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes an MDT list to the same place GetMdtParamList reads it from: S-0-0024 on the
        /// device for Sercos II, or the matching P-0-1660 configuration for Sercos III.
        /// </summary>
        public virtual ErrorCodes WriteMdtParamList(InterruptHandlerType type, ushort deviceAddress, List<uint> eidn_list)
        {
            // A null or empty list is rejected before anything is sent.
            if (eidn_list == null || eidn_list.Count <= 0)
                return ErrorCodes.GenericError;
            NC_SERVICE_CHN ncData = new NC_SERVICE_CHN();
            byte[] listBuffer = null;
            ErrorCodes err = ErrorCodes.NoError;
            int pos = 0;
            try
            {
                // Each EIDN is packed as 4 bytes in host byte order, for Sercos II as the 2-byte
                // IDN that S-0-0024 holds (its low word; GetMdtParamList adds the device byte). For
                // example, 3 entries give a 12-byte buffer, or 6 bytes for Sercos II.
                int itemSize = type == InterruptHandlerType.Sercos2 ? 2 : 4;
                listBuffer = new byte[eidn_list.Count * itemSize];
                for (int i = 0; i < eidn_list.Count; i++)
                {
                    Array.Copy(BitConverter.GetBytes(eidn_list[i]), 0, listBuffer, pos, itemSize);
                    pos += itemSize;
                }
                if (type == InterruptHandlerType.Sercos2)
                {
                    // The packed buffer goes as the list payload; ncData is a fresh, empty channel
                    // here.
                    err = Sercans_Nc_WriteValue(type, SERCOS_PARAM_TYPE.S, 0x00, 24, 0x00, 0x00, deviceAddress, ncData, listBuffer);
                    if (err != ErrorCodes.NoError)
                        return err;
                    return ErrorCodes.NoError;
                }
                // The buffer is already built, but ring types other than Sercos II and III stop
                // here with GenericError.
                if (type != InterruptHandlerType.Sercos3)
                    return ErrorCodes.GenericError;

                ushort masterAddress = 0;
                NC_SERVICE_CHN writeData = new NC_SERVICE_CHN();
                byte[] readedData = null;
                NC_SERVICE_CHN connData = new NC_SERVICE_CHN();
                byte[] connBuffer = null;
                List<ushort> connections = new List<ushort>();
                err = Sercans_Nc_ReadValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1610, 0x00, 39, 0x0000, true, out ncData, out readedData);
                if (err != ErrorCodes.NoError)
                    return err;
                // An empty connection list returns NoError without writing anything, whereas an
                // unmatched device falls through to GenericError.
                if (ncData.ActLen == 0)
                    return ErrorCodes.NoError;
                if (readedData == null)
                    return ErrorCodes.GenericError;
                for (int i = 0; i < readedData.Length; i += 2)
                    connections.Add(BitConverter.ToUInt16(readedData, i));
                if (connections.Count <= 0)
                    return ErrorCodes.GenericError;
                foreach (ushort connection in connections)
                {
                    // Unlike the read path, there is no found flag: the method returns from inside
                    // the loop on the first match.
                    err = Sercans_Nc_ReadValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1650, (byte)connection, 31, masterAddress, true, out connData, out connBuffer);
                    if (err != ErrorCodes.NoError)
                        return err;
                    if (connData.ActLen == 0)
                        continue;
                    if (connBuffer == null)
                        return ErrorCodes.GenericError;
                    for (int j = 0; j < connBuffer.Length; j += 4)
                    {
                        uint entry = BitConverter.ToUInt32(connBuffer, j);
                        if ((ushort)((entry & 0x00FF0000) >> 16) == deviceAddress)
                        {
                            // Same entry layout as in GetMdtParamList: address in bits 16 to 23,
                            // configuration index in the low byte.
                            byte configIndex = (byte)(entry & 0xFF);
                            // writeData is an unused fresh buffer; the whole list travels in
                            // listBuffer, overwriting the configuration's P-0-1660 element 1.
                            err = Sercans_Nc_WriteValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1660, configIndex, 1, masterAddress, writeData, listBuffer);
                            if (err != ErrorCodes.NoError)
                                return err;
                            return ErrorCodes.NoError;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            // Reached when no connection entry matches the device or when an exception was logged,
            // so both cases are reported as GenericError.
            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// Sercos III-only counterpart of GetMdtParamList for the AT list. It finds the connection
        /// through the single value of P-0-1650 element 30 rather than scanning element 31 entries,
        /// then reads the configuration's P-0-1660 list.
        /// </summary>
        public virtual ErrorCodes GetAtParamList(InterruptHandlerType type, ushort deviceAddress, out List<uint> eidn_list, out uint offset)
        {
            offset = 0;
            NC_SERVICE_CHN ncData = new NC_SERVICE_CHN();
            byte[] readedData = null;
            ErrorCodes err = ErrorCodes.NoError;
            eidn_list = null;
            try
            {
                eidn_list = new List<uint>();
                // eidn_list is already an empty list when a non-Sercos III type returns
                // GenericError.
                if (type != InterruptHandlerType.Sercos3)
                    return ErrorCodes.GenericError;

                ushort masterAddress = 0;
                bool found = false;
                byte configIndex = 0;
                List<ushort> connections = new List<ushort>();
                NC_SERVICE_CHN connData = new NC_SERVICE_CHN();
                err = Sercans_Nc_ReadValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1610, 0x00, 39, 0x0000, true, out ncData, out readedData);
                if (err != ErrorCodes.NoError)
                    return err;
                if (ncData.ActLen == 0)
                    return ErrorCodes.NoError;
                if (readedData == null)
                    return ErrorCodes.GenericError;
                for (int i = 0; i < readedData.Length; i += 2)
                    connections.Add(BitConverter.ToUInt16(readedData, i));
                if (connections.Count <= 0)
                    return ErrorCodes.GenericError;
                foreach (ushort connection in connections)
                {
                    if (found)
                        break;
                    // Element 30 is read as one value, and its bytes are interpreted directly from
                    // the data union.
                    err = Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1650, (byte)connection, 30, masterAddress, out connData);
                    if (err != ErrorCodes.NoError)
                        return err;
                    // Byte 2 of the value is compared with the device address and byte 0 gives the
                    // configuration index; for bytes {4, x, 7, ...} and device 7, configIndex is
                    // 4.
                    if (connData.Data.uData[2] == deviceAddress)
                    {
                        found = true;
                        configIndex = connData.Data.uData[0];
                        // Offset rule as for MDT: connection number times CYCLE_DATA_LEN_3_C.
                        offset = (uint)(connection * SercosUtilites.CYCLE_DATA_LEN_3_C);
                        break;
                    }
                }
                // An unmatched device returns NoError with an empty list and offset 0.
                if (!found)
                    return ErrorCodes.NoError;

                NC_SERVICE_CHN listData = new NC_SERVICE_CHN();
                byte[] listBuffer = null;
                err = Sercans_Nc_ReadValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1660, configIndex, 1, masterAddress, true, out listData, out listBuffer);
                if (err != ErrorCodes.NoError)
                    return err;
                if (listData.ActLen == 0)
                    return ErrorCodes.NoError;
                if (listBuffer == null)
                    return ErrorCodes.GenericError;
                for (int k = 0; k < listBuffer.Length; k += 4)
                    eidn_list.Add(BitConverter.ToUInt32(listBuffer, k));
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes an AT list to the P-0-1660 configuration found the same way as in GetAtParamList,
        /// packing each EIDN as 4 host-order bytes.
        /// </summary>
        public virtual ErrorCodes WriteAtParamList(InterruptHandlerType type, ushort deviceAddress, List<uint> eidn_list)
        {
            if (eidn_list == null || eidn_list.Count <= 0)
                return ErrorCodes.GenericError;
            NC_SERVICE_CHN ncData = new NC_SERVICE_CHN();
            byte[] readedData = null;
            ErrorCodes err = ErrorCodes.NoError;
            byte[] listBuffer = null;
            int pos = 0;
            try
            {
                // For 3 EIDNs the buffer is 12 bytes, built before the ring type is checked.
                listBuffer = new byte[eidn_list.Count * 4];
                for (int i = 0; i < eidn_list.Count; i++)
                {
                    Array.Copy(BitConverter.GetBytes(eidn_list[i]), 0, listBuffer, pos, 4);
                    pos += 4;
                }
                if (type != InterruptHandlerType.Sercos3)
                    return ErrorCodes.GenericError;

                ushort masterAddress = 0;
                NC_SERVICE_CHN writeData = new NC_SERVICE_CHN();
                NC_SERVICE_CHN connData = new NC_SERVICE_CHN();
                List<ushort> connections = new List<ushort>();
                err = Sercans_Nc_ReadValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1610, 0x00, 39, 0x0000, true, out ncData, out readedData);
                if (err != ErrorCodes.NoError)
                    return err;
                // An empty connection list is a success without writing, while an unmatched device
                // ends in GenericError.
                if (ncData.ActLen == 0)
                    return ErrorCodes.NoError;
                if (readedData == null)
                    return ErrorCodes.GenericError;
                for (int i = 0; i < readedData.Length; i += 2)
                    connections.Add(BitConverter.ToUInt16(readedData, i));
                if (connections.Count <= 0)
                    return ErrorCodes.GenericError;
                foreach (ushort connection in connections)
                {
                    err = Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1650, (byte)connection, 30, masterAddress, out connData);
                    if (err != ErrorCodes.NoError)
                        return err;
                    // Uses the same byte 2 / byte 0 layout of element 30 as GetAtParamList, and
                    // writes to the first matching connection only.
                    if (connData.Data.uData[2] == deviceAddress)
                    {
                        byte configIndex = connData.Data.uData[0];
                        err = Sercans_Nc_WriteValue(type, SERCOS_PARAM_TYPE.P, 0x00, 1660, configIndex, 1, masterAddress, writeData, listBuffer);
                        if (err != ErrorCodes.NoError)
                            return err;
                        return ErrorCodes.NoError;
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            // Reached when no connection matched or after a logged exception.
            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// Reads S-0-1300 structure element 4 for the given slot instance as ASCII, so the marker
        /// strings of Sercans_Nc_ReadValueString can come back instead of a name.
        /// </summary>
        public virtual string GetDeviceName(InterruptHandlerType type, ushort deviceAddress, byte slotIndex)
        {
            return Sercans_Nc_ReadValueString(type, SERCOS_PARAM_TYPE.S, 0x00, 1300, slotIndex, 0x04, deviceAddress);
        }

        /// <summary>
        /// Reads S-0-1302 element 2 as a list of 32-bit values. The type argument is not used; the
        /// read always goes through Sercos3.
        /// </summary>
        public virtual ErrorCodes GetFgList(InterruptHandlerType type, ushort deviceAddress, out List<uint> eidn_list)
        {
            eidn_list = new List<uint>();
            NC_SERVICE_CHN ncData = new NC_SERVICE_CHN();
            byte[] readedData = null;
            ErrorCodes err = ErrorCodes.NoError;
            uint value = 0;
            err = Sercans_Nc_ReadValue(InterruptHandlerType.Sercos3, SERCOS_PARAM_TYPE.S, 0x00, 1302, 0x00, 0x02, deviceAddress, true, out ncData, out readedData);
            if (err != ErrorCodes.NoError)
                return err;
            SERCOS_ATTRIBUTE attr = new SERCOS_ATTRIBUTE(ncData.Attribute);
            // The attribute left in ncData after the read must report 4-byte items, otherwise
            // GenericError; this check runs even when the list is empty.
            if (attr.ItemSize != 0x04)
                return ErrorCodes.GenericError;
            // A null buffer, which the read returns for an empty list, gives NoError with an empty
            // list.
            if (readedData == null)
                return ErrorCodes.NoError;
            int i = 0;
            // Steps through the buffer in ItemSize (4) byte strides: a 12-byte buffer yields 3
            // values. A length that is not a multiple of 4 makes ToUInt32 throw, and this method
            // has no catch.
            while (i < readedData.Length)
            {
                value = BitConverter.ToUInt32(readedData, i);
                eidn_list.Add(value);
                i += attr.ItemSize;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Sends a SERCANS command directly to the driver. The order matters: the request is
        /// prepared first, then the command is set, then the request is handed to the driver.
        /// </summary>
        public ErrorCodes HandleSercansCommand(InterruptHandlerType type, SercansCommands command)
        {
            if (_iSimpleSercosFunctions == null)
                return ErrorCodes.GenericError;
            ErrorCodes err = ErrorCodes.NoError;
            NcDriverSercansData nc_data = new NcDriverSercansData();
            // The prepare step fills nc_data for the ring type, and the command set next must not
            // be overwritten by it.
            err = SercosUtilites.SercansPrepareRequest(this._iSimpleSercosFunctions, ref nc_data, type);
            if (err != ErrorCodes.NoError)
                return err;
            nc_data.Command = command;
            // The driver's result is returned as is; nc_data is not inspected afterwards.
            err = _iSimpleSercosFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref nc_data);
            return err;
        }
    }
}
