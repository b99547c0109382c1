/*
 * Reads axis data and NC file-system data by building an EvvaVo.NcRequest, selecting an axis or
 * file object type on it, serializing it to bytes and passing those bytes to a Receive* helper
 * whose decoded values and error code come back to the caller. Out parameters are set to defaults
 * before anything else, so every early return leaves them defined. A false from Serialize yields
 * GenericError, and an exception while building the request is logged and also returned as
 * GenericError. Overloads without a version argument call the versioned ones and drop the version.
 * WaitForFileOperation polls the cached file manager, then queries again through GetFileInfo or
 * GetDirInfo.
 */
using System;
using System.Threading;
using System.Threading.Tasks;


namespace PcNcCommClient
{
    public partial class AbstractCommClient: EvvaVo.AbstractServer, EvvaVo.INcFunctions, EvvaVo.ISimpleNcFunctions, EvvaVo.ISimpleSercosFunctions, EvvaVo.IXdataFunctions, EvvaVo.IMachParamFunctions, EvvaVo.ICompensationsFunctions, EvvaVo.IToolTableFunctions, EvvaVo.IZeroShiftTableFunctions, EvvaVo.ISimpleSoftPlcHandler
    {
        // Коды ошибок:
        // ReceiveIntDataVers -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetAxisMotionType(int axisIndex, out EvvaVo.CommonMotionType type, out int version)
        {
            // Zeroing both outputs first means that a false from Serialize or a caught exception
            // returns GenericError with type and version still 0, never unassigned.
            type = 0;
            version = 0;
            byte[] response = null;

            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                // SetObjectType_Axis stamps the request with the axis index and with
                // AxisMotionType as the quantity to read. Every axis getter in this class reuses
                // this GetData request shape, differing only in this second argument.
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisMotionType);

                // A false from Serialize returns GenericError without logging and without calling
                // ReceiveIntDataVers, so nothing further is attempted for this request.
                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;

                int mt = 0;
                // Here ReceiveIntDataVers runs inside the try, so an exception it throws is logged
                // and turned into GenericError. In GetAxisChannelNum and GetAxisValue the receive
                // call sits after the try, and such an exception reaches the caller instead.
                EvvaVo.ErrorCodes res = ReceiveIntDataVers(response, out mt, out version);
                // The cast checks neither res nor Enum.IsDefined. On an error, type holds whatever
                // ReceiveIntDataVers left in mt, and an integer outside the enum's declared
                // members is still returned as that raw value cast to CommonMotionType. Callers
                // should read type only when res is NoError.
                type = (EvvaVo.CommonMotionType)mt;
                return res;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }
        }

        // Коды ошибок:
        // ReceiveIntDataVers -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetAxisUnit(int axisIndex, out EvvaVo.CommonUnitType type)
        {
            // The version filled in by the three-argument overload is discarded here.
            int version = 0;
            return GetAxisUnit(axisIndex, out type, out version);
        }

        /// <summary>
        /// Same request-and-cast sequence as GetAxisMotionType, asking for AxisUnitType and casting
        /// the received integer to CommonUnitType.
        /// </summary>
        public virtual EvvaVo.ErrorCodes GetAxisUnit(int axisIndex, out EvvaVo.CommonUnitType type, out int version)
        {
            type = 0;
            version = 0;
            byte[] response = null;

            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisUnitType);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;

                int unit = 0;
                EvvaVo.ErrorCodes res = ReceiveIntDataVers(response, out unit, out version);
                // As with the motion type, the integer is cast unchecked and assigned even when
                // res reports an error.
                type = (EvvaVo.CommonUnitType)unit;
                return res;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

        }

        // Коды ошибок:
        // ReceiveIntDataVers -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetAxisChannelNum(int axisIndex, out int channelNum)
        {
            int version = 0;
            return GetAxisChannelNum(axisIndex, out channelNum, out version);
        }

        /// <summary>
        /// Unlike the unit and motion-type getters, the channel number is returned as the raw
        /// integer with no cast.
        /// </summary>
        public virtual EvvaVo.ErrorCodes GetAxisChannelNum(int axisIndex, out int channelNum, out int version)
        {
            channelNum = 0;
            version = 0;
            byte[] response = null;

            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisChannel);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            // Reached only after Serialize returned true, so response holds the serialized
            // request. An exception thrown by ReceiveIntDataVers is not caught in this method.
            return ReceiveIntDataVers(response, out channelNum, out version);
        }


        // Коды ошибок:
        // ReceiveDoubleDataInt -> ErrorCodes

        protected virtual EvvaVo.ErrorCodes GetAxisValue(int axisIndex, EvvaVo.NcAxisRequestType reqType, out double ax_value, out int version)
        {
            // Shared worker for the position, velocity and acceleration getters below. reqType
            // alone decides which quantity is asked for, and ReceiveDoubleDataInt supplies the
            // double plus an integer that this method reports as version.
            ax_value = 0.0;
            version = 0;
            byte[] response = null;

            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, reqType);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }
            // GetAxis_DoubleInt calls the same ReceiveDoubleDataInt but returns that integer
            // output under names such as posDiscr. What the integer means therefore depends on the
            // caller and request type, not on this helper.
            return ReceiveDoubleDataInt(response, out ax_value, out version);
        }


        // Коды ошибок:
        // ReceiveVoid -> ErrorCodes

        protected virtual EvvaVo.ErrorCodes WatchAxisValue(int axisIndex, EvvaVo.NcAxisRequestType reqType)
        {
            // Sends a Watch request for the axis quantity. Any result other than NoError from
            // ReceiveVoid, and any exception, becomes GenericError, so the specific code from
            // ReceiveVoid is not passed on.
            try
            {
                byte[] response = null;
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.Watch,
                };
                req.SetObjectType_Axis(axisIndex, reqType);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;

                if (ReceiveVoid(response) != EvvaVo.ErrorCodes.NoError)
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }
            return EvvaVo.ErrorCodes.NoError;
        }

        /// <summary>
        /// Mirror of WatchAxisValue with Kind set to Break for the same axis index and reqType.
        /// Here ReceiveVoid is called outside the try, so an exception from it reaches the caller,
        /// while its non-NoError codes are still collapsed to GenericError.
        /// </summary>
        protected virtual EvvaVo.ErrorCodes BreakWatchAxisValue(int axisIndex, EvvaVo.NcAxisRequestType reqType)
        {
            byte[] response = null;

            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.Break,
                };
                req.SetObjectType_Axis(axisIndex, reqType);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            if (ReceiveVoid(response) != EvvaVo.ErrorCodes.NoError)
                return EvvaVo.ErrorCodes.GenericError;

            return EvvaVo.ErrorCodes.NoError;
        }


        // Коды ошибок:
        // GetAxisValue

        public virtual EvvaVo.ErrorCodes GetAxisActPosValue(int axisIndex, out double pos)
        {
            // Every one-value getter below follows this pattern: declare a local version, call the
            // versioned overload, and drop the version.
            int version = 0;
            return GetAxisActPosValue(axisIndex, out pos, out version);
        }

        public virtual EvvaVo.ErrorCodes GetAxisActPosValue(int axisIndex, out double pos, out int version)
        {
            // Each versioned getter differs only in the NcAxisRequestType passed to GetAxisValue:
            // AxisPosition here, then AxisEndPosition, AxisVel, AxisEndVel, AxisAcc,
            // AxisDrPosition, AxisEncPosition and AxisDrVel below.
            return GetAxisValue(axisIndex, EvvaVo.NcAxisRequestType.AxisPosition, out pos, out version);
        }

        // Коды ошибок:
        // GetAxisValue

        public virtual EvvaVo.ErrorCodes GetAxisEndPosValue(int axisIndex, out double pos)
        {
            int version = 0;
            return GetAxisEndPosValue(axisIndex, out pos, out version);
        }

        public virtual EvvaVo.ErrorCodes GetAxisEndPosValue(int axisIndex, out double pos, out int version)
        {
            return GetAxisValue(axisIndex, EvvaVo.NcAxisRequestType.AxisEndPosition, out pos, out version);
        }

        // Коды ошибок:
        // GetAxisValue

        public virtual EvvaVo.ErrorCodes GetAxisActVelValue(int axisIndex, out double vel)
        {
            int version = 0;
            return GetAxisActVelValue(axisIndex, out vel, out version);
        }

        public virtual EvvaVo.ErrorCodes GetAxisActVelValue(int axisIndex, out double vel, out int version)
        {
            return GetAxisValue(axisIndex, EvvaVo.NcAxisRequestType.AxisVel, out vel, out version);
        }

        // Коды ошибок:
        // GetAxisValue

        public virtual EvvaVo.ErrorCodes GetAxisEndVelValue(int axisIndex, out double vel)
        {
            int version = 0;
            return GetAxisEndVelValue(axisIndex, out vel, out version);
        }

        public virtual EvvaVo.ErrorCodes GetAxisEndVelValue(int axisIndex, out double vel, out int version)
        {
            return GetAxisValue(axisIndex, EvvaVo.NcAxisRequestType.AxisEndVel, out vel, out version);
        }

        // Коды ошибок:
        // GetAxisValue

        public virtual EvvaVo.ErrorCodes GetAxisAccelValue(int axisIndex, out double accel)
        {
            int version = 0;
            return GetAxisAccelValue(axisIndex, out accel, out version);
        }

        public virtual EvvaVo.ErrorCodes GetAxisAccelValue(int axisIndex, out double accel, out int version)
        {
            return GetAxisValue(axisIndex, EvvaVo.NcAxisRequestType.AxisAcc, out accel, out version);
        }


        // Коды ошибок:
        // GetAxisValue

        public virtual EvvaVo.ErrorCodes GetAxisDrPosValue(int axisIndex, out double pos)
        {
            int version = 0;
            return GetAxisDrPosValue(axisIndex, out pos, out version);
        }

        public virtual EvvaVo.ErrorCodes GetAxisDrPosValue(int axisIndex, out double pos, out int version)
        {
            // Each position getter is a separate request and exchange, so values read by
            // consecutive calls are taken at different moments and need not match one another.
            return GetAxisValue(axisIndex, EvvaVo.NcAxisRequestType.AxisDrPosition, out pos, out version);
        }

        // Коды ошибок:
        // GetAxisValue

        public virtual EvvaVo.ErrorCodes GetAxisEncPosValue(int axisIndex, out double pos)
        {
            int version = 0;
            return GetAxisEncPosValue(axisIndex, out pos, out version);
        }

        public virtual EvvaVo.ErrorCodes GetAxisEncPosValue(int axisIndex, out double pos, out int version)
        {
            return GetAxisValue(axisIndex, EvvaVo.NcAxisRequestType.AxisEncPosition, out pos, out version);
        }

        // Коды ошибок:
        // GetAxisValue

        public virtual EvvaVo.ErrorCodes GetAxisDrVelValue(int axisIndex, out double vel)
        {
            int version = 0;
            return GetAxisDrVelValue(axisIndex, out vel, out version);
        }

        public virtual EvvaVo.ErrorCodes GetAxisDrVelValue(int axisIndex, out double vel, out int version)
        {
            return GetAxisValue(axisIndex, EvvaVo.NcAxisRequestType.AxisDrVel, out vel, out version);
        }

        // Коды ошибок:
        // ReceiveIntDataVers -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetAxisMotionState(int axisIndex, out EvvaVo.CommonAxisMotionState state)
        {
            int version = 0;
            return GetAxisMotionState(axisIndex, out state, out version);
        }

        public virtual EvvaVo.ErrorCodes GetAxisMotionState(int axisIndex, out EvvaVo.CommonAxisMotionState state, out int version)
        {
            // state and version start at 0, so any early failure returns GenericError with state
            // cast from 0.
            state = 0;
            version = 0;

            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisMotionState);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;

                int _state = 0;
                EvvaVo.ErrorCodes _res = ReceiveIntDataVers(response, out _state, out version);
                // Assigned unchecked even when _res is an error, as in GetAxisMotionType; compare
                // the result against NoError before using state.
                state = (EvvaVo.CommonAxisMotionState)_state;
                return _res;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }
        }

        // Коды ошибок:
        // ReceiveDoubleDataInt -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetAxisLeftEndPos(int axisIndex, out double pos, out int posDiscr)
        {
            // The double becomes the left end position, and the integer from ReceiveDoubleDataInt
            // is returned as posDiscr.
            return GetAxis_DoubleInt(axisIndex, EvvaVo.NcAxisRequestType.AxisLeftEndPos, out pos, out posDiscr);
        }

        // Коды ошибок:
        // ReceiveDoubleDataInt -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetAxisRightEndPos(int axisIndex, out double pos, out int posDiscr)
        {
            return GetAxis_DoubleInt(axisIndex, EvvaVo.NcAxisRequestType.AxisRightEndPos, out pos, out posDiscr);
        }

        // Коды ошибок:
        // ReceiveDoubleDataInt -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetAxisMaxVel(int axisIndex, out double vel, out int velDiscr)
        {
            // AxisMaxVel uses the same double-plus-integer reply, with the integer exposed as
            // velDiscr.
            return GetAxis_DoubleInt(axisIndex, EvvaVo.NcAxisRequestType.AxisMaxVel, out vel, out velDiscr);
        }

        // Коды ошибок:
        // ReceiveDoubleDataInt -> ErrorCodes

        protected EvvaVo.ErrorCodes GetAxis_DoubleInt(int axisIndex, EvvaVo.NcAxisRequestType type, out double valDouble, out int valDiscr)
        {
            // Not virtual, unlike the public getters that call it. A subclass can change these
            // three results only by overriding GetAxisLeftEndPos, GetAxisRightEndPos or
            // GetAxisMaxVel themselves.
            valDouble = 0.0;
            valDiscr = 0;
            byte[] response = null;

            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, type);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            // A failed receive leaves whatever ReceiveDoubleDataInt wrote into the outputs. The
            // 0.0 and 0 defaults are guaranteed only for the early returns above.
            return ReceiveDoubleDataInt(response, out valDouble, out valDiscr);
        }


        // Коды ошибок:
        // ReceiveVoid -> ErrorCodes

        public virtual EvvaVo.ErrorCodes SetRefAxPos(int axisIndex, double axPos)
        {
            byte[] response = null;

            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.SetData,
                };
                // A SetData request with AxisSetRefPoint carries the new reference position as a
                // payload, unlike the getters, which send no data.
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisSetRefPoint);
                // BitConverter.GetBytes produces the eight IEEE 754 bytes of the double in the
                // machine's byte order. On a little-endian host, 1.0 becomes 00 00 00 00 00 00 F0
                // 3F, and the size of 8 written next must match that array length.
                req.MainType.axisRequest.transferredToNcData = BitConverter.GetBytes(axPos);
                req.MainType.axisRequest.transferredToNcDataSize = (uint)8;

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }
            // ReceiveVoid's code is returned unchanged here, whereas WatchAxisValue collapses
            // every failure to GenericError.
            return ReceiveVoid(response);
        }

        // Коды ошибок:
        // ReceiveByteData -> ErrorCodes

        public virtual EvvaVo.ErrorCodes IsAxisReferenced(int axisIndex, out bool is_ax_ref)
        {
            is_ax_ref = false;
            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisIsRef);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            byte ref_byte = 0;
            EvvaVo.ErrorCodes res = ReceiveByteData(response, out ref_byte);

            // Any non-zero byte counts as referenced: 1 and 255 both give true, and only 0 gives
            // false. On any error, is_ax_ref keeps the false set at the start.
            if (res == EvvaVo.ErrorCodes.NoError)
            {
                if (ref_byte == 0)
                {
                    is_ax_ref = false;
                    return res;
                }
                is_ax_ref = true;
            }
            return res;
        }



        // Коды ошибок:
        // ReceiveNcData -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetAxDiscr(int axisIndex, out double posDiscr, out double velDiscr, out double accDiscr)
        {
            posDiscr = 0.0;
            velDiscr = 0.0;
            accDiscr = 0.0;
            int offset = 0;
            byte[] requestBytes = null;
            byte[] responseBytes = null;
            // Three doubles of 8 bytes each, so 24 bytes are requested: posDiscr at offset 0,
            // velDiscr at 8 and accDiscr at 16.
            uint size = 3 * 8;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisDiscr);

                if (!req.Serialize(out requestBytes))
                    return EvvaVo.ErrorCodes.GenericError;

                // ReceiveNcData is told the expected reply length, and its error code is returned
                // as is, before any decoding.
                EvvaVo.ErrorCodes res = ReceiveNcData(requestBytes, size, out responseBytes);
                if (res != EvvaVo.ErrorCodes.NoError)
                    return res;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            try
            {
                // The doubles are read in the host's byte order, the same order SetRefAxPos uses
                // to write one.
                posDiscr = BitConverter.ToDouble(responseBytes, offset);
                offset += 8;
                velDiscr = BitConverter.ToDouble(responseBytes, offset);
                offset += 8;
                accDiscr = BitConverter.ToDouble(responseBytes, offset);
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }
            return EvvaVo.ErrorCodes.NoError;
        }

        // Коды ошибок:
        // ReceiveByteData -> ErrorCodes

        public virtual EvvaVo.ErrorCodes IsAxisSpindle(int axisIndex, out bool is_ax_spindle)
        {
            is_ax_spindle = false;
            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisIsSpindle);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            byte spindle_byte = 0;
            EvvaVo.ErrorCodes res = ReceiveByteData(response, out spindle_byte);

            // Same decoding as IsAxisReferenced: only a byte of 0 means the axis is not a spindle,
            // and errors leave the flag false.
            if (res == EvvaVo.ErrorCodes.NoError)
            {
                if (spindle_byte == 0)
                {
                    is_ax_spindle = false;
                    return res;
                }
                is_ax_spindle = true;
            }
            return res;
        }

        // Коды ошибок:
        // ReceiveByteData -> ErrorCodes

        public virtual EvvaVo.ErrorCodes IsAxisFeed(int axisIndex, out bool is_ax_feed)
        {
            is_ax_feed = false;
            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisIsFeed);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            byte feed_byte = 0;
            EvvaVo.ErrorCodes res = ReceiveByteData(response, out feed_byte);

            // Same rule again: any non-zero byte sets is_ax_feed, and 0 or an error leaves it
            // false.
            if (res == EvvaVo.ErrorCodes.NoError)
            {
                if (feed_byte == 0)
                {
                    is_ax_feed = false;
                    return res;
                }
                is_ax_feed = true;
            }
            return res;
        }



        // Коды ошибок:
        // ReceiveNcData -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetNcAxInfo(int axisIndex, out EvvaVo.NcAxisInfo_t ncaxinfo)
        {
            // ncaxinfo is created before the request, so it serves both as the out value on early
            // returns and as the template whose marshalled size is requested below.
            ncaxinfo = new EvvaVo.NcAxisInfo_t();
            EvvaVo.ErrorCodes res = EvvaVo.ErrorCodes.NoError;
            byte[] requestBytes = null;
            byte[] responseBytes = null;

            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisInfoEx);

                if (!req.Serialize(out requestBytes))
                    return EvvaVo.ErrorCodes.GenericError;
                
                // MarshalHelper.SizeOf of the struct sets how many bytes are asked for, and
                // ByteArrayToStruct then fills ncaxinfo from offset 0 of the reply. This keeps the
                // request size and the struct layout tied to each other.
                uint size = EvvaVo.MarshalHelper.SizeOf(ncaxinfo);
                res = ReceiveNcData(requestBytes, size, out responseBytes);
                if (res != EvvaVo.ErrorCodes.NoError)
                    return res;

                // Error codes from both ReceiveNcData and ByteArrayToStruct are returned unchanged
                // rather than mapped to GenericError.
                res = EvvaVo.MarshalHelper.ByteArrayToStruct(ref responseBytes, 0, ref ncaxinfo);
                if (res != EvvaVo.ErrorCodes.NoError)
                    return res;

            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }
            return EvvaVo.ErrorCodes.NoError;
        }


        // Коды ошибок:
        // ReceiveNcData -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetAxInfo(int axisIndex, out EvvaVo.AxInfo_t axinfo)
        {
            axinfo = new EvvaVo.AxInfo_t();
            EvvaVo.ErrorCodes res = EvvaVo.ErrorCodes.NoError;
            byte[] requestBytes = null;
            byte[] responseBytes = null;

            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                // Same steps as GetNcAxInfo, but with request type AxisInfo and the AxInfo_t
                // layout, so the requested byte count follows AxInfo_t's marshalled size.
                req.SetObjectType_Axis(axisIndex, EvvaVo.NcAxisRequestType.AxisInfo);

                if (!req.Serialize(out requestBytes))
                    return EvvaVo.ErrorCodes.GenericError;
                    
                uint size = EvvaVo.MarshalHelper.SizeOf(axinfo);
                res = ReceiveNcData(requestBytes, size, out responseBytes);
                if (res != EvvaVo.ErrorCodes.NoError)
                    return res;

                res = EvvaVo.MarshalHelper.ByteArrayToStruct(ref responseBytes, 0, ref axinfo);
                if (res != EvvaVo.ErrorCodes.NoError)
                    return res;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }
            return EvvaVo.ErrorCodes.NoError;
        }


        /// <summary>
        /// Returns true only when GetFileInfo reports NoError. False therefore covers a missing
        /// file, a null or empty name, a disconnected client and any failed query alike.
        /// </summary>
        public virtual bool IsNcFileExist(string strNcFilename)
        {
            if (!IsConnected)
                return false;

            EvvaVo.NcFileInfo fileInfo;
            if (GetFileInfo(strNcFilename, out fileInfo) == EvvaVo.ErrorCodes.NoError)
                return true;

            return false;
        }

        /// <summary>
        /// Directory counterpart of IsNcFileExist: true only when GetDirInfo returns NoError, false
        /// otherwise, including when disconnected.
        /// </summary>
        public virtual bool IsNcDirectoryExist(string strNcFilename)
        {
            if (!IsConnected)
                return false;

            EvvaVo.NcFileInfo fileInfo;
            if (GetDirInfo(strNcFilename, out fileInfo) == EvvaVo.ErrorCodes.NoError)
                return true;

            return false;
        }

        /// <summary>
        /// Waits until the controller's file system shows the effect of a file operation of the
        /// given kind on filename. It returns TransferError, Error_file_name, Error_mem_alloc, Ok or
        /// TimeoutError. It blocks the calling thread for up to about max_file_op_wait_ms,
        /// plus one direct query at the end.
        /// </summary>
        protected virtual EvvaVo.ErrorCodes WaitForFileOperation(EvvaVo.EwiFileKinds kind, string filename)
        {
            if (!IsConnected)
                return EvvaVo.ErrorCodes.TransferError;

            if (string.IsNullOrEmpty(filename))
                return EvvaVo.ErrorCodes.Error_file_name;

            // Number of polling passes, one per sleep quantum. The integer division drops any
            // remainder, so hypothetical values of 1000 ms and 30 ms would give 33 passes, about
            // 990 ms of sleep.
            int schedulerSpinCount = EvvaVo.PcNcConstants.max_file_op_wait_ms / EvvaVo.PcNcConstants.wait_quantum_low_ms;
            // If the quantum is larger than the total wait, the division gives 0, and this raises
            // it to 1 so the cache is still checked once.
            if (schedulerSpinCount <= 0)
                schedulerSpinCount = 1;

            while (schedulerSpinCount-- > 0)
            {
                // _fileManager is read again on every pass because it can become null while
                // waiting. That case is reported as Error_mem_alloc, not as a timeout.
                if (_fileManager == null)
                    return EvvaVo.ErrorCodes.Error_mem_alloc;

                // A connection lost partway through the wait ends it at once with TransferError
                // instead of spinning until the timeout.
                if (!IsConnected)
                    return EvvaVo.ErrorCodes.TransferError;

                // Each pass starts a new CheckUpdates task and never awaits it, so the refresh
                // runs alongside the sleep. If CheckUpdates takes longer than one quantum, tasks
                // from several passes can overlap, and the cache test below may not yet see this
                // pass's refresh.
                var task = new Task(CheckUpdates);
                task.Start();
                // Blocking sleep on the calling thread; together with the pass count, this bounds
                // the loop to about max_file_op_wait_ms.
                System.Threading.Thread.Sleep(EvvaVo.PcNcConstants.wait_quantum_low_ms);

                // CreateFile and RemoveFile test for a file in the cache, while CreateDir and
                // RemoveDir test for a directory. Add and new kinds succeed once the entry
                // appears; delete kinds succeed once it is gone. Any other kind counts as done at
                // once.
                switch (kind)
                {
                    case EvvaVo.EwiFileKinds.CreateFile:
                        if (_fileManager.ContainsFile(filename))
                            return EvvaVo.ErrorCodes.NoError;
                        break;
                    case EvvaVo.EwiFileKinds.CreateDir:
                        if (_fileManager.ContainsDirectory(filename))
                            return EvvaVo.ErrorCodes.NoError;
                        break;
                    case EvvaVo.EwiFileKinds.RemoveFile:
                        if (!_fileManager.ContainsFile(filename))
                            return EvvaVo.ErrorCodes.NoError;
                        break;
                    case EvvaVo.EwiFileKinds.RemoveDir:
                        if (!_fileManager.ContainsDirectory(filename))
                            return EvvaVo.ErrorCodes.NoError;
                        break;
                    // Even "at once" comes only after one CheckUpdates start and one sleep
                    // quantum, because the switch is reached after the sleep.
                    default:
                        return EvvaVo.ErrorCodes.NoError;
                }
            }

            // When the cache never shows the change, one last direct query is made through
            // IsNcFileExist or IsNcDirectoryExist. These go through GetFileInfo or GetDirInfo
            // rather than _fileManager.
            switch (kind)
            {
                case EvvaVo.EwiFileKinds.CreateFile:
                    if (IsNcFileExist(filename))
                        return EvvaVo.ErrorCodes.NoError;
                    break;
                case EvvaVo.EwiFileKinds.CreateDir:
                    if (IsNcDirectoryExist(filename))
                        return EvvaVo.ErrorCodes.NoError;
                    break;
                // IsNcFileExist and IsNcDirectoryExist return false on any failed query or lost
                // connection, so for RemoveFile and RemoveDir a failing final check is taken as
                // success.
                case EvvaVo.EwiFileKinds.RemoveFile:
                    if (!IsNcFileExist(filename))
                        return EvvaVo.ErrorCodes.NoError;
                    break;
                case EvvaVo.EwiFileKinds.RemoveDir:
                    if (!IsNcDirectoryExist(filename))
                        return EvvaVo.ErrorCodes.NoError;
                    break;
                default:
                    return EvvaVo.ErrorCodes.NoError;
            }

            // Reached only for the four create and remove kinds, when neither the cache nor the
            // direct query showed the expected state.
            return EvvaVo.ErrorCodes.TimeoutError;
        }

        // Коды ошибок:
        // ReceiveStringDataUTF16 -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetNcRootDirectoryName(out string filename)
        {
            // filename starts as an empty string, not null, so an early failure still hands back a
            // non-null string. On the receive path, ReceiveStringDataUTF16 supplies the value.
            filename = "";
            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                // File requests use SetObjectType_File with no axis index, and RootDirName sends
                // no payload.
                req.SetObjectType_File(EvvaVo.NcFileRequestType.RootDirName);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            return ReceiveStringDataUTF16(response, out filename);
        }

        // Коды ошибок:
        // ReceiveTwoDoubleData -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetRootNcFsInfo(out double totalSize, out double freeSize)
        {
            totalSize = 0.0;
            freeSize = 0.0;

            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                // RootNcFsInfo needs no path; GetNcFsInfo below is the variant that sends one.
                req.SetObjectType_File(EvvaVo.NcFileRequestType.RootNcFsInfo);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            // Both sizes come back as doubles from ReceiveTwoDoubleData, totalSize first and
            // freeSize second, in the order passed here.
            return ReceiveTwoDoubleData(response, out totalSize, out freeSize);
        }

        // Коды ошибок:
        // ReceiveTwoDoubleData -> ErrorCodes

        public virtual EvvaVo.ErrorCodes GetNcFsInfo(string filename, out double totalSize, out double freeSize)
        {
            totalSize = 0.0;
            freeSize = 0.0;

            // A null or empty path is rejected before any request, returning GenericError rather
            // than Error_file_name.
            if (string.IsNullOrEmpty(filename))
                return EvvaVo.ErrorCodes.GenericError;

            // Encoding.Unicode is UTF-16 little-endian, so a name like "abc" counts 6 bytes. The
            // name must fit in TransmitBufferSize after the fixed request size and a further 20
            // bytes are subtracted; otherwise GenericError is returned without sending.
            int byte_cnt = System.Text.Encoding.Unicode.GetByteCount(filename);
            if (byte_cnt > EvvaVo.PcNcConstants.TransmitBufferSize - (EvvaVo.NcRequest.GetFixedSize() + 20))
                return EvvaVo.ErrorCodes.GenericError;

            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_File(EvvaVo.NcFileRequestType.NcFsInfo);
                // GetBytes adds no terminator or byte-order mark, so the payload is exactly
                // byte_cnt bytes, matching the size field set next.
                req.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                req.MainType.fileRequest.transferredToNcDataSize = (uint)byte_cnt;

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            return ReceiveTwoDoubleData(response, out totalSize, out freeSize);
        }

        /// <summary>
        /// Asks for DirInfo on the given path and decodes the reply with ReceiveNcFileInfo. Unlike
        /// GetNcFsInfo, this method checks no length limit on the name.
        /// </summary>
        public virtual EvvaVo.ErrorCodes GetDirInfo(string filename, out EvvaVo.NcFileInfo fileInfo)
        {
            // fileInfo is null on every early return, so callers must test the error code before
            // touching it.
            fileInfo = null;
            if (string.IsNullOrEmpty(filename))
                return EvvaVo.ErrorCodes.GenericError;

            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_File(EvvaVo.NcFileRequestType.DirInfo);
                req.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                req.MainType.fileRequest.transferredToNcDataSize = (uint)System.Text.Encoding.Unicode.GetByteCount(filename);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }
            // The trace below runs after the receive, whatever its outcome, and does not change
            // err.
            EvvaVo.ErrorCodes err = ReceiveNcFileInfo(response, out fileInfo);

            // Tracing is on when _dnmp.trace_filesystem_events is non-zero. The fields of fileInfo
            // are read only on NoError, since otherwise it may be null. Output goes to
            // System.Diagnostics.Trace, so it appears only where a trace listener is attached.
            if (_dnmp.trace_filesystem_events != 0)
            {
                string s = "FS (GetDirInfo): " + filename + ", ";
                if (err != EvvaVo.ErrorCodes.NoError)
                    s += err.ToString();
                else
                {
                    s += "size = " + fileInfo.Size.ToString();
                    s += ", type = " + fileInfo.Type.ToString();
                    s += ", use counter = " + fileInfo.UseCounter.ToString();
                    s += ", ret filename = " + fileInfo.FileName;
                    s += ", handle = " + fileInfo.Handle.ToString();
                }
                System.Diagnostics.Trace.WriteLine(s);
            }
            return err;
        }


        /// <summary>
        /// File counterpart of GetDirInfo, with the same steps and the same optional trace but
        /// request type FileInfo. IsNcFileExist, and through it WaitForFileOperation, rely on its
        /// NoError result.
        /// </summary>
        public virtual EvvaVo.ErrorCodes GetFileInfo(string filename, out EvvaVo.NcFileInfo fileInfo)
        {
            fileInfo = null;
            if (string.IsNullOrEmpty(filename))
                return EvvaVo.ErrorCodes.GenericError;

            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_File(EvvaVo.NcFileRequestType.FileInfo);
                req.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                req.MainType.fileRequest.transferredToNcDataSize = (uint)System.Text.Encoding.Unicode.GetByteCount(filename);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            EvvaVo.ErrorCodes err = ReceiveNcFileInfo(response, out fileInfo);

            // The trace line is tagged GetFileInfo so it can be told apart from GetDirInfo output
            // in the same trace stream.
            if (_dnmp.trace_filesystem_events != 0)
            {
                string s = "FS (GetFileInfo): " + filename + ", ";
                if (err != EvvaVo.ErrorCodes.NoError)
                    s += err.ToString();
                else
                {
                    s += "size = " + fileInfo.Size.ToString();
                    s += ", type = " + fileInfo.Type.ToString();
                    s += ", use counter = " + fileInfo.UseCounter.ToString();
                    s += ", ret filename = " + fileInfo.FileName;
                    s += ", handle = " + fileInfo.Handle.ToString();
                }
                System.Diagnostics.Trace.WriteLine(s);
            }
            return err;
        }

        /// <summary>
        /// Sends the path with ChildFileCount and returns the integer from ReceiveIntData, with no
        /// version read. count stays 0 when the name is null or empty or the request cannot be
        /// built.
        /// </summary>
        public virtual EvvaVo.ErrorCodes GetChildFilesCount(string filename, out int count)
        {
            count = 0;
            if (string.IsNullOrEmpty(filename))
                return EvvaVo.ErrorCodes.GenericError;

            byte[] response = null;
            try
            {
                var req = new EvvaVo.NcRequest()
                {
                    Kind = EvvaVo.NcRequestKind.GetData,
                };
                req.SetObjectType_File(EvvaVo.NcFileRequestType.ChildFileCount);
                req.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                req.MainType.fileRequest.transferredToNcDataSize = (uint)System.Text.Encoding.Unicode.GetByteCount(filename);

                if (!req.Serialize(out response))
                    return EvvaVo.ErrorCodes.GenericError;
            }
            catch (Exception x)
            {
                EvvaVo.Logger.LogException(x);
                return EvvaVo.ErrorCodes.GenericError;
            }

            // An exception from ReceiveIntData is outside the try and reaches the caller.
            return ReceiveIntData(response, out count);
        }

    }
}
