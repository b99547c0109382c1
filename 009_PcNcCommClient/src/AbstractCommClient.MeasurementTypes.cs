/*
 * Queries and sets touch-probe channel data, measurement parameters, debug machine parameters and
 * usage-monitor data on the controller. Each method builds an NcRequest of GetData, SetData or
 * Command kind with a server request type and fills an optional payload. It serializes the request
 * and then either calls ReceiveNcData with a reply byte count and unpacks the reply through
 * MarshalHelper, or calls ReceiveVoid when only the status matters. The four channel queries share
 * a six-byte payload of channel number and ChannelType selector, and they differ in how many
 * records they read back. Successful debug-parameter reads and writes are mirrored into _dnmp, and
 * IsNcUsageMonitorOn is built on GetNcUsage.
 */
using EvvaVo;
using System;
using System.IO;
using System.Text;

namespace PcNcCommClient
{
    public partial class AbstractCommClient
    {
        #region Measurement Functions

        /// <summary>
        /// Liest die Hardware Parameter des Touch Probe für den angegebenen Kanal.
        /// </summary>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes GetChannelMeasurementParams(ref MeasurementChannelVariable_t[] channelVariables, int channelNumber)
        {
            // Channel numbers are accepted only in 1..8. Anything else fails before a request is
            // built.
            if (channelNumber < 1 || channelNumber > 8)
            {
                return ErrorCodes.GenericError;
            }

            byte[] data;
            try
            {
                ErrorCodes e;

                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.ChannelMeasurement);

                // Payload layout: a 4-byte int channel number at offset 0 and a 2-byte ushort
                // ChannelType at offset sizeof(int) = 4. For example, channel 3 fills bytes 0..3
                // and the Touch selector fills bytes 4..5.
                request.MainType.serverRequest.transferredToNcDataSize = 6;
                request.MainType.serverRequest.transferredToNcData = new byte[6];

                e = MarshalHelper.StructToByteArray(channelNumber, ref request.MainType.serverRequest.transferredToNcData, 0);
                e = MarshalHelper.StructToByteArray((ushort)ChannelType.ChannelType_Touch, ref request.MainType.serverRequest.transferredToNcData, sizeof(int));

                if (!request.Serialize(out data))
                {
                    return ErrorCodes.GenericError;
                }

                // The reply is four consecutive records of the element's marshalled size. SizeOf
                // reads element 0, so a null or empty array throws here, before the request is
                // sent, and ends up as GenericError through the catch.
                uint sizeof_channelVariables = 4 * MarshalHelper.SizeOf(channelVariables[0]);

                e = ReceiveNcData(data, sizeof_channelVariables, out byte[] channelResponse);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }

                // Records are unpacked at 0, 1, 2 and 3 times the record size. With a 16-byte
                // record that means offsets 0, 16, 32 and 48 in a 64-byte reply. An array shorter
                // than four elements throws only after the request has gone out. Elements filled
                // before a failure keep their new values.
                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, 0, ref channelVariables[0]);
                if (e != ErrorCodes.NoError)
                    return e;

                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, (int)MarshalHelper.SizeOf(channelVariables[0]), ref channelVariables[1]);
                if (e != ErrorCodes.NoError)
                    return e;

                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, (int)(2 * MarshalHelper.SizeOf(channelVariables[0])), ref channelVariables[2]);
                if (e != ErrorCodes.NoError)
                    return e;

                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, (int)(3 * MarshalHelper.SizeOf(channelVariables[0])), ref channelVariables[3]);
                if (e != ErrorCodes.NoError)
                    return e;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        ///  Liest die Verfahrrichtung und die Wegstrecke der Antastbewegung für den Touch Probe Antasttyp.
        /// </summary>
        /// <param name="probeLegth">Länge und Richtung des Antastweges</param>
        /// <param name="channelNumber">Kanalnummer des Touch-Antasters</param>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public ErrorCodes GetProbeLength(ref MeasurementChannelVariable_t[] probeLegth, int channelNumber)
        {
            if (channelNumber < 1 || channelNumber > 8)
            {
                return ErrorCodes.GenericError;
            }

            byte[] data;

            try
            {
                ErrorCodes e;

                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.ChannelMeasurement);

                request.MainType.serverRequest.transferredToNcDataSize = 6;
                request.MainType.serverRequest.transferredToNcData = new byte[6];

                e = MarshalHelper.StructToByteArray(channelNumber, ref request.MainType.serverRequest.transferredToNcData, 0);
                // The probe-way selector returns a single record, so only probeLegth[0] is sized,
                // requested and filled, and the array needs just one element.
                e = MarshalHelper.StructToByteArray((ushort)ChannelType.ChannelType_Touch_Probe_Way, ref request.MainType.serverRequest.transferredToNcData, sizeof(int));

                if (!request.Serialize(out data))
                    return ErrorCodes.GenericError;

                uint MeasurementChannelVariable_tSize = MarshalHelper.SizeOf(probeLegth[0]);

                e = ReceiveNcData(data, MeasurementChannelVariable_tSize, out byte[] channelResponse);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }

                // The one record is unpacked from offset 0 into the first element. Any further
                // elements of the caller's array are left untouched.
                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, 0, ref probeLegth[0]);
                if (e != ErrorCodes.NoError)
                    return e;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Liest den Durchmesser der Touch Probe Kugel.
        /// </summary>
        /// <param name="channelVariables">Kanalnummer und Durchmesser des Touch-Antasters</param>
        /// <param name="channelNumber">Kanalnummer des Touch-Antasters</param>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public ErrorCodes GetRadiusOfBall(ref MeasurementChannelVariable_t[] channelVariables, int channelNumber)
        {
            if (channelNumber < 1 || channelNumber > 8)
            {
                return ErrorCodes.GenericError;
            }

            byte[] data;

            try
            {
                ErrorCodes e;

                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.ChannelMeasurement);

                request.MainType.serverRequest.transferredToNcDataSize = 6;
                request.MainType.serverRequest.transferredToNcData = new byte[6];

                e = MarshalHelper.StructToByteArray(channelNumber, ref request.MainType.serverRequest.transferredToNcData, 0);
                // Same six-byte layout as the channel-parameter query, but with the
                // ball-stylus-radius selector.
                e = MarshalHelper.StructToByteArray((ushort)ChannelType.ChannelType_Ball_Stylus_Radius, ref request.MainType.serverRequest.transferredToNcData, sizeof(int));

                if (!request.Serialize(out data))
                {
                    return ErrorCodes.GenericError;
                }

                // This query also expects four records, so the caller's array needs at least four
                // elements, as described for the channel-parameter query.
                uint sizeof_channelVariables = 4 * MarshalHelper.SizeOf(channelVariables[0]);

                e = ReceiveNcData(data, sizeof_channelVariables, out byte[] channelResponse);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }

                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, 0, ref channelVariables[0]);
                if (e != ErrorCodes.NoError)
                    return e;

                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, (int)MarshalHelper.SizeOf(channelVariables[0]), ref channelVariables[1]);
                if (e != ErrorCodes.NoError)
                    return e;

                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, (int)(2 * MarshalHelper.SizeOf(channelVariables[0])), ref channelVariables[2]);
                if (e != ErrorCodes.NoError)
                    return e;

                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, (int)(3 * MarshalHelper.SizeOf(channelVariables[0])), ref channelVariables[3]);
                if (e != ErrorCodes.NoError)
                    return e;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Liest die Achsversätze der Messspindel.
        /// </summary>
        /// <param name="channelVariables">Achsversätze der Messspindel</param>
        /// <param name="channelNumber">Kanalnummer des Touch-Antasters</param>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes GetSpindleDevations(ref MeasurementChannelVariable_t[] channelVariables, int channelNumber)
        {
            if (channelNumber < 1 || channelNumber > 8)
            {
                return ErrorCodes.GenericError;
            }

            byte[] data;

            try
            {
                ErrorCodes e;

                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.ChannelMeasurement);

                request.MainType.serverRequest.transferredToNcDataSize = 6;
                request.MainType.serverRequest.transferredToNcData = new byte[6];

                e = MarshalHelper.StructToByteArray(channelNumber, ref request.MainType.serverRequest.transferredToNcData, 0);
                // The spindle axis-offset selector is used for this query.
                e = MarshalHelper.StructToByteArray((ushort)ChannelType.ChannelType_Spindle_Measurement_Axis_Offset, ref request.MainType.serverRequest.transferredToNcData, sizeof(int));

                if (!request.Serialize(out data))
                {
                    return ErrorCodes.GenericError;
                }

                // This selector yields two records, so the reply length is twice the record size
                // and the array needs at least two elements.
                uint sizeof_channelVariables = 2 * MarshalHelper.SizeOf(channelVariables[0]);

                e = ReceiveNcData(data, sizeof_channelVariables, out byte[] channelResponse);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }

                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, 0, ref channelVariables[0]);
                if (e != ErrorCodes.NoError)
                    return e;

                // The second record starts right after the first, at one record size.
                e = MarshalHelper.ByteArrayToStruct(ref channelResponse, (int)MarshalHelper.SizeOf(channelVariables[0]), ref channelVariables[1]);
                if (e != ErrorCodes.NoError)
                    return e;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Setzt die Hardware Parameter, welche vom Touch Probe verwendet werden.(Speichern aller Parameter im BA-Speicher)
        /// </summary>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes GetChannelMeasurementParams()
        {
            try
            {
                ErrorCodes e = ErrorCodes.NoError;

                // This overload sends no payload: the request carries only kind and server type.
                // The reply content is not read, and only the status from ReceiveVoid is returned.
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.ChannelMeasurement);

                if (!request.Serialize(out byte[] data))
                {
                    return ErrorCodes.GenericError;
                }

                e = ReceiveVoid(data);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Setzt die Hardware Parameter, welche vom Touch Probe verwendet werden.(Speichern aller Parameter EEPROM)
        /// </summary>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes SetChannelMeasurementParams()
        {
            try
            {
                ErrorCodes e = ErrorCodes.NoError;

                NcRequest request = new NcRequest();
                // Identical to the parameterless query above except for the SetData kind. Nothing
                // besides kind and server type is sent.
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_Server(NcServerRequestType.ChannelMeasurement);
                if (!request.Serialize(out byte[] data))
                {
                    return ErrorCodes.GenericError;
                }

                e = ReceiveVoid(data);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Lesen den Messparameter für die Messung von Werkzeug und Werkstück.
        /// </summary>
        /// <param name="measurementParam">Struktur der Parameter</param>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes GetMeasurementParam(ref MeasurementParam_t measurementParam)
        {
            byte[] data;
            byte[] receive = null;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.Measurement);
                if (!request.Serialize(out data))
                {
                    return ErrorCodes.GenericError;
                }

                // The requested byte count is the marshalled size of the caller's struct, and the
                // reply is unpacked from offset 0 back into that same ref variable.
                uint sizeOfmeasurementParam = MarshalHelper.SizeOf(measurementParam);

                ErrorCodes e = ReceiveNcData(data, sizeOfmeasurementParam, out receive);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }

                e = MarshalHelper.ByteArrayToStruct(ref receive, 0, ref measurementParam);
                if (e != ErrorCodes.NoError)
                    return e;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Setzt die Messparameter für die Messung am Werkzeug und Werkstück.
        /// </summary>
        /// <param name="measurementParam">Struktur der Parameter</param>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes SetMeasurementParam(MeasurementParam_t measurementParam)
        {
            ErrorCodes e = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_Server(NcServerRequestType.Measurement);

                // The buffer is sized to exactly the marshalled struct, so the size field and the
                // array length agree before the struct is copied in at offset 0.
                uint sizeOfmeasurementParam = MarshalHelper.SizeOf(measurementParam);
                request.MainType.serverRequest.transferredToNcDataSize = sizeOfmeasurementParam;
                request.MainType.serverRequest.transferredToNcData = new byte[sizeOfmeasurementParam];

                e = MarshalHelper.StructToByteArray(measurementParam, ref request.MainType.serverRequest.transferredToNcData, 0);
                // A marshalling failure returns before the request is serialized, so nothing is
                // sent.
                if (e != ErrorCodes.NoError)
                    return e;

                if (!request.Serialize(out byte[] data))
                {
                    return ErrorCodes.GenericError;
                }

                e = ReceiveVoid(data);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Fragt wichtige Maschinen-Parmeter lt. Auflistung in Debug_NC_Mach_Param_t ab.
        /// </summary>
        /// <param name="dnmp">Ergebnisvariable</param>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes GetDebugMp(ref DebugNcMachParam_t dnmp)
        {
            byte[] data;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.DebugMP);
                if (!request.Serialize(out data))
                {
                    return ErrorCodes.GenericError;
                }

                byte[] receive;
                ErrorCodes e;

                // The reply length equals the marshalled size of DebugNcMachParam_t, taken from
                // the caller's instance.
                uint sizeofMachineParam = MarshalHelper.SizeOf(dnmp);

                e = ReceiveNcData(data, sizeofMachineParam, out receive);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }

                e = MarshalHelper.ByteArrayToStruct(ref receive, 0, ref dnmp);
                if (e != ErrorCodes.NoError)
                    return e;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // _dnmp is updated only after a successful read. Every failure returns earlier, so the
            // field keeps its previous value in that case.
            _dnmp = dnmp;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Setzt die Tracelog-Parameter innerhalb der Steuerung.
        /// </summary>
        /// <param name="dnmp">Konfigurationsdaten der Tracelog-Funktion</param>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes SetDebugMp(DebugNcMachParam_t dnmp)
        {
            ErrorCodes e = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();

                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_Server(NcServerRequestType.DebugMP);

                // The payload is the marshalled struct alone, with no selector prefix, and its
                // size field matches the allocated buffer.
                uint sizedNmp = MarshalHelper.SizeOf(dnmp);

                request.MainType.serverRequest.transferredToNcDataSize = sizedNmp;
                request.MainType.serverRequest.transferredToNcData = new byte[sizedNmp];

                e = MarshalHelper.StructToByteArray(dnmp, ref request.MainType.serverRequest.transferredToNcData, 0);
                if (e != ErrorCodes.NoError)
                    return e;

                if (!request.Serialize(out byte[] data))
                {
                    return ErrorCodes.GenericError;
                }

                e = ReceiveVoid(data);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // After a successful write _dnmp mirrors the parameters the controller accepted. On
            // failure it is left as it was.
            _dnmp = dnmp;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Fragt die Auslastung der CPU, der Speichernutzung und der Performance der Maschine ab.
        /// </summary>
        /// <param name="nud"> Ergebnisvariable</param>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes GetNcUsage(ref NcUsageData_t nud)
        {
            byte[] data;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.NcUsage);
                if (!request.Serialize(out data))
                {
                    return ErrorCodes.GenericError;
                }

                ErrorCodes e;
                byte[] receive;

                // The reply is read as one NcUsageData_t of its marshalled size and unpacked into
                // the caller's ref variable.
                uint sizedNmp = MarshalHelper.SizeOf(nud);

                e = ReceiveNcData(data, sizedNmp, out receive);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }

                e = MarshalHelper.ByteArrayToStruct(ref receive, 0, ref nud);
                if (e != ErrorCodes.NoError)
                    return e;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Ein- oder Ausschaltung der Performance-Kennzahl-Überwachung
        /// </summary>
        /// <param name="b_on">ein: true, aus: false</param>
        /// <returns>NoError wenn kein Fehler; ansonsten ein Fehlercode</returns>
        public virtual ErrorCodes OnOffNcUsageMonitor(bool b_on)
        {
            try
            {
                NcRequest request = new NcRequest();
                // Switching is sent as a Command request on the NcUsage server type, unlike the
                // GetData query used by GetNcUsage.
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Server(NcServerRequestType.NcUsage);

                using (MemoryStream ms = new MemoryStream())
                {
                    // The single 32-bit payload is 250000 to switch on and 0 to switch off.
                    // IsNcUsageMonitorOn compares against the same 250000.
                    UInt32 int32 = 250000;
                    if (!b_on)
                        int32 = 0;

                    ms.Write(BitConverter.GetBytes(int32), 0, 4);

                    request.MainType.serverRequest.transferredToNcDataSize = 4;
                    request.MainType.serverRequest.transferredToNcData = ms.ToArray();
                }

                if (!request.Serialize(out byte[] data))
                {
                    return ErrorCodes.GenericError;
                }

                ErrorCodes e = ReceiveVoid(data);
                if (e != ErrorCodes.NoError)
                {
                    return e;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Liefert true wenn die Überwachung der Maschinen-Performancekennzahlen eingeschaltet ist
        /// </summary>
        /// <returns>true wenn die Überwachung eingeschaltet ist; ansonsten false</returns>
        public virtual bool IsNcUsageMonitorOn()
        {
            NcUsageData_t ncu = new NcUsageData_t();
            // A failed query also returns false, so callers cannot tell a communication error from
            // a monitor that is off.
            if (GetNcUsage(ref ncu) != ErrorCodes.NoError)
            {
                return false;
            }
            else
            {
                // The monitor counts as on when min_update_time_mks is at least 250000. For
                // example, 250000 after switching on gives true, and 0 after switching off gives
                // false.
                if (ncu.min_update_time_mks < 250000u)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
