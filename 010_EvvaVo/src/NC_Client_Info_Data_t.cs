/*
 * Holds per-client statistics decoded from a fixed-layout binary block. The block contains seven
 * request-info records, event counts and data totals split by area, a busy flag, connect and
 * disconnect counts, the last request header with 128 bytes of its payload, client details and two
 * microsecond timestamps. ReadFromBuffer fills every field in one pass, and WriteToBuffer emits
 * the same fields in the same order. Both advance a shared ref offset, so callers can place
 * several records back to back. GetSize is static, so container types can size an array of these
 * records without an instance.
 */
using System;

namespace EvvaVo
{
    public class NC_Client_Info_Data_t : IKernelSerialize
    {
        //==============================
        //  кол-во событий
        protected UInt32 _events_counter;
        //  кол-во данных пришедших событий
        protected UInt64 _ev_data_counter;
        //  кол-во событий
        protected UInt32 _events_server_counter;
        //  кол-во данных пришедших событий
        protected UInt64 _ev_server_data_counter;
        // кол-во данных исходящих событий
        protected UInt64 _ev_server_x_data_counter;

        //==============================
        //  кол-во событий
        protected UInt32 _events_chan_counter;
        //  кол-во данных пришедших событий
        protected UInt64 _ev_chan_data_counter;

        //==============================
        //  кол-во событий
        protected UInt32 _events_axis_counter;
        //  кол-во данных пришедших событий
        protected UInt64 _ev_axis_data_counter;

        //==============================
        //  кол-во событий
        protected UInt32 _events_files_counter;
        //  кол-во данных пришедших событий
        protected UInt64 _ev_files_data_counter;

        //==============================
        //  кол-во событий
        protected UInt32 _events_plc_counter;
        //  кол-во данных пришедших событий
        protected UInt64 _ev_plc_data_counter;

        //==============================
        //  флаг занятости
        protected byte _event_busy = 0;
        // кол-во подключений клиента 
        protected sbyte _connect_counter = (sbyte)0;
        // кол-во отключений клиента 
        protected sbyte _disconnect_counter = (sbyte)0;
        //последний запрос
        protected NcRequest_Header_t _lastReq = new NcRequest_Header_t();
        /// <summary>
        /// Always allocated at _lastReq_data_count bytes in the constructor; both serialization
        /// methods copy the full length in each direction.
        /// </summary>
        protected byte[] _lastReq_data;
        /// <summary>
        /// One constant drives the array length, GetSize and both copies, so changing it changes
        /// the layout of every record.
        /// </summary>
        protected const int _lastReq_data_count = 128;

        // сведения о клиенте
        protected Client_Info_t _client_info;

        /// <summary>
        /// The seven request-info records are serialized in exactly this declaration order. Each
        /// one is allocated here, so ReadFromBuffer can fill them in place without null checks.
        /// </summary>
        protected NC_Request_Info_Data_t _all_req_info = new NC_Request_Info_Data_t();//информация о запросе
        protected NC_Request_Info_Data_t _server_req_info = new NC_Request_Info_Data_t();//информация о запросе
        protected NC_Request_Info_Data_t _chan_req_info = new NC_Request_Info_Data_t();//информация о запросе
        protected NC_Request_Info_Data_t _axis_req_info = new NC_Request_Info_Data_t();//информация о запросе
        protected NC_Request_Info_Data_t _files_req_info = new NC_Request_Info_Data_t();//информация о запросе
        protected NC_Request_Info_Data_t _plc_req_info = new NC_Request_Info_Data_t();//информация о запросе
        protected NC_Request_Info_Data_t _driver_req_info = new NC_Request_Info_Data_t();//информация о запросе


        /// <summary>
        /// Microsecond timestamps read from the buffer; LastReqTime turns their difference into
        /// seconds.
        /// </summary>
        protected UInt64 _prev_check_time_mks;
        protected UInt64 _last_check_time_mks;

        /// <summary>
        /// The index is handed to Client_Info_t, while counters and timestamps stay zero until
        /// ReadFromBuffer fills them.
        /// </summary>
        public NC_Client_Info_Data_t(UInt32 index)
        {
            _lastReq_data = new byte[_lastReq_data_count];
            _client_info = new Client_Info_t(index);
        }

        //---------------------------------------
        //  инф. о запросах
        //---------------------------------------
        public virtual NC_Request_Info_Data_t AllReqInfo
        {
            // Each request-info getter returns the live object, so its contents change whenever
            // ReadFromBuffer runs again.
            get { return _all_req_info; }
        }
        public virtual NC_Request_Info_Data_t ServerReqInfo
        {
            get { return _server_req_info; }
        }
        public virtual NC_Request_Info_Data_t ChanReqInfo
        {
            get { return _chan_req_info; }
        }
        public virtual NC_Request_Info_Data_t AxisReqInfo
        {
            get { return _axis_req_info; }
        }
        public virtual NC_Request_Info_Data_t FilesReqInfo
        {
            get { return _files_req_info; }
        }
        public virtual NC_Request_Info_Data_t PlcReqInfo
        {
            get { return _plc_req_info; }
        }
        public virtual NC_Request_Info_Data_t DriverReqInfo
        {
            get { return _driver_req_info; }
        }


        //---------------------------------------
        //  инф. о событиях
        //---------------------------------------
        public virtual UInt32 AllEvCounter
        {
            get { return _events_counter; }
        }
        public virtual UInt64 AllEvDataCounter
        {
            get { return _ev_data_counter; }
        }
        public virtual double AllEvDataCounterMB
        {
            // Divides by 1048576 in double arithmetic, so fractions are kept; for example, 3145728
            // gives 3.0. The other MB getters convert the same way.
            get { return _ev_data_counter / (1024.0 * 1024.0); }
        }

        //---------------------------------------
        public virtual UInt32 ServerEvCounter
        {
            get { return _events_server_counter; }
        }
        public virtual UInt64 ServerEvDataCounter
        {
            get { return _ev_server_data_counter; }
        }
        public virtual double ServerEvDataCounterMB
        {
            get { return _ev_server_data_counter / (1024.0 * 1024.0); }
        }
        public virtual UInt64 ServerEvXDataCounter
        {
            // A third server total with its own field and its own 8-byte slot in the layout,
            // placed right after ServerEvDataCounter.
            get { return _ev_server_x_data_counter; }
        }
        public virtual double ServerEvXDataCounterMB
        {
            get { return _ev_server_x_data_counter / (1024.0 * 1024.0); }
        }


        //---------------------------------------
        public virtual UInt32 ChanEvCounter
        {
            get { return _events_chan_counter; }
        }
        public virtual UInt64 ChanEvDataCounter
        {
            get { return _ev_chan_data_counter; }
        }
        public virtual double ChanEvDataCounterMB
        {
            get { return _ev_chan_data_counter / (1024.0 * 1024.0); }
        }

        //---------------------------------------
        public virtual UInt32 AxisEvCounter
        {
            get { return _events_axis_counter; }
        }
        public virtual UInt64 AxisEvDataCounter
        {
            get { return _ev_axis_data_counter; }
        }
        public virtual double AxisEvDataCounterMB
        {
            get { return _ev_axis_data_counter / (1024.0 * 1024.0); }
        }

        //---------------------------------------
        public virtual UInt32 FilesEvCounter
        {
            get { return _events_files_counter; }
        }
        public virtual UInt64 FilesEvDataCounter
        {
            get { return _ev_files_data_counter; }
        }
        public virtual double FilesEvDataCounterMB
        {
            get { return _ev_files_data_counter / (1024.0 * 1024.0); }
        }


        //---------------------------------------
        public virtual UInt32 PlcEvCounter
        {
            get { return _events_plc_counter; }
        }
        public virtual UInt64 PlcEvDataCounter
        {
            get { return _ev_plc_data_counter; }
        }
        public virtual double PlcEvDataCounterMB
        {
            get { return _ev_plc_data_counter / (1024.0 * 1024.0); }
        }


        //---------------------------------------
        // флаг запроса на получ. асинх. сообщений
        public virtual bool AsyncBusy
        {
            get
            {
                // Any non-zero byte counts as busy, so 1 and 255 both return true.
                if (_event_busy == 0) return false;
                return true;
            }
        }

        // кол-во подключений клиента 
        public virtual sbyte ConnectCounter
        {
            // The value comes from one buffer byte reinterpreted as signed, so raw bytes from 128
            // to 255 read as negative numbers; 200, for instance, reads as -56.
            get { return _connect_counter; }
        }

        // кол-во отключений клиента 
        public virtual sbyte DisonnectCounter
        {
            // Decoded the same way as ConnectCounter, from the byte that follows it.
            get { return _disconnect_counter; }
        }

        // инф. о последнем запросе
        public virtual NcRequest_Header_t LastReqInfo
        {
            get { return _lastReq; }
        }
        public virtual byte[] LastReqData
        {
            // Returns the internal 128-byte array itself, so a caller's writes to it land in what
            // WriteToBuffer later sends out.
            get { return _lastReq_data; }
        }

        // длительность между запросами
        public virtual double LastReqTime
        {
            get
            {
                // The <= guard matters because the fields are unsigned, and subtracting a larger
                // previous time would wrap to a huge value. Example: prev 1000000 and last 3500000
                // give 2500000 microseconds, or 2.5 seconds, while equal or reversed times give 0.
                if (_last_check_time_mks <= _prev_check_time_mks)
                    return (0);
                else
                    return ((_last_check_time_mks - _prev_check_time_mks) / 1000000.0);
            }
        }

        public virtual UInt64 PrevCheckTimeMks
        {
            get { return _prev_check_time_mks; }
        }
        public virtual UInt64 LastCheckTimeMks
        {
            get { return _last_check_time_mks; }
        }

        //====================================================================
        public static int GetSize()
        {
            // Sums the fixed layout. It counts seven request-info records and 80 bytes of
            // counters: six 4-byte counts plus seven 8-byte totals, written as 12 * 6 + 8. It then
            // adds 3 single bytes for the busy flag and the two connect counters, the request
            // header, the 128-byte payload, the client info, and 16 bytes for the two timestamps.
            // This sum must equal what the read and write methods advance.
            return 7 * NC_Request_Info_Data_t.GetSize() + (12 * 6 + 8) + (3) + NcRequest_Header_t.GetSize() + _lastReq_data_count + Client_Info_t.GetSize() + (16);
        }
        public virtual int GetSizeInBytes()
        {
            // Instance form of GetSize, used by the length checks in both serialization methods.
            return GetSize();
        }
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // Checks that the whole record fits from offset before touching anything, so a short
            // or null buffer is rejected with offset and fields unchanged.
            if (data == null || data.Length < (offset + GetSizeInBytes()))
                return ErrorCodes.GenericError;

            var retCode = ErrorCodes.NoError;
            try
            {
                // Each sub-record advances offset itself. On the first failure, that code is
                // returned with offset already moved past the records read so far and their fields
                // already overwritten.
                retCode = _all_req_info.ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _server_req_info.ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _chan_req_info.ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _axis_req_info.ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _files_req_info.ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _plc_req_info.ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _driver_req_info.ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                // BitConverter decodes in the machine's byte order, so the buffer must use that
                // order, and each read is followed by an advance of exactly the value's width.
                _events_counter = BitConverter.ToUInt32(data, offset);
                offset += 4;
                _ev_data_counter = BitConverter.ToUInt64(data, offset);
                offset += 8;

                _events_server_counter = BitConverter.ToUInt32(data, offset);
                offset += 4;
                _ev_server_data_counter = BitConverter.ToUInt64(data, offset);
                offset += 8;
                _ev_server_x_data_counter = BitConverter.ToUInt64(data, offset);
                offset += 8;

                _events_chan_counter = BitConverter.ToUInt32(data, offset);
                offset += 4;
                _ev_chan_data_counter = BitConverter.ToUInt64(data, offset);
                offset += 8;

                _events_axis_counter = BitConverter.ToUInt32(data, offset);
                offset += 4;
                _ev_axis_data_counter = BitConverter.ToUInt64(data, offset);
                offset += 8;

                _events_files_counter = BitConverter.ToUInt32(data, offset);
                offset += 4;
                _ev_files_data_counter = BitConverter.ToUInt64(data, offset);
                offset += 8;

                _events_plc_counter = BitConverter.ToUInt32(data, offset);
                offset += 4;
                _ev_plc_data_counter = BitConverter.ToUInt64(data, offset);
                offset += 8;

                // Three single bytes follow the counters: the busy flag, then the connect count,
                // then the disconnect count.
                _event_busy = (byte)(data[offset]);
                offset += 1;

                // The cast reinterprets the byte as signed, and WriteToBuffer casts it back, so
                // the bit pattern survives a round trip.
                _connect_counter = (sbyte)(data[offset]);
                offset += 1;
                _disconnect_counter = (sbyte)(data[offset]);
                offset += 1;

                retCode = _lastReq.ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;
                // Copies exactly 128 bytes into the existing array, overwriting its previous
                // contents.
                Array.Copy(data, offset, _lastReq_data, 0, NC_Client_Info_Data_t._lastReq_data_count);
                offset += _lastReq_data_count;

                retCode = _client_info.ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                // The last two fields are 8-byte timestamps; after them, offset sits just past
                // this record, ready for the next record in an array.
                _prev_check_time_mks = BitConverter.ToUInt64(data, offset);
                offset += 8;

                _last_check_time_mks = BitConverter.ToUInt64(data, offset);
                offset += 8;
            }
            catch (Exception ex)
            {
                // Any exception from the decoders is logged and turned into GenericError, and
                // fields read before it keep their new values.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            // Same size check as ReadFromBuffer; the caller must allocate room for the whole
            // record from offset before calling.
            if (data == null || data.Length < (offset + GetSizeInBytes()))
                return ErrorCodes.GenericError;

            var retCode = ErrorCodes.NoError;
            try
            {
                // Writes fields in exactly the order ReadFromBuffer reads them; reordering only
                // one side shifts every later field when decoding.
                retCode = _all_req_info.WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _server_req_info.WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _chan_req_info.WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _axis_req_info.WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _files_req_info.WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _plc_req_info.WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                retCode = _driver_req_info.WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                // GetBytes yields 4 bytes for UInt32 and 8 for UInt64 in machine byte order, which
                // matches the widths copied here.
                Array.Copy(BitConverter.GetBytes(_events_counter), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_ev_data_counter), 0, data, offset, 8);
                offset += 8;

                Array.Copy(BitConverter.GetBytes(_events_server_counter), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_ev_server_data_counter), 0, data, offset, 8);
                offset += 8;
                Array.Copy(BitConverter.GetBytes(_ev_server_x_data_counter), 0, data, offset, 8);
                offset += 8;

                Array.Copy(BitConverter.GetBytes(_events_chan_counter), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_ev_chan_data_counter), 0, data, offset, 8);
                offset += 8;

                Array.Copy(BitConverter.GetBytes(_events_axis_counter), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_ev_axis_data_counter), 0, data, offset, 8);
                offset += 8;

                Array.Copy(BitConverter.GetBytes(_events_files_counter), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_ev_files_data_counter), 0, data, offset, 8);
                offset += 8;

                Array.Copy(BitConverter.GetBytes(_events_plc_counter), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_ev_plc_data_counter), 0, data, offset, 8);
                offset += 8;

                data[offset] = _event_busy;
                offset += 1;

                // Casting the signed counters to byte keeps their bit pattern, so -56 is stored as
                // 200.
                data[offset] = (byte)(_connect_counter);
                offset += 1;
                data[offset] = (byte)(_disconnect_counter);
                offset += 1;

                retCode = _lastReq.WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;
                // The whole 128-byte array is written every time, keeping the record at its fixed
                // size.
                Array.Copy(_lastReq_data, 0, data, offset, NC_Client_Info_Data_t._lastReq_data_count);
                offset += _lastReq_data_count;

                retCode = _client_info.WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;

                Array.Copy(BitConverter.GetBytes(_prev_check_time_mks), 0, data, offset, 8);
                offset += 8;
                Array.Copy(BitConverter.GetBytes(_last_check_time_mks), 0, data, offset, 8);
                offset += 8;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
    }
}
