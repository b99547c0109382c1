/*
 * Bundles a header with one slot for every kind of diagnostic payload. Only the slot named by
 * header.data_type is serialized. Duplicate builds a copy by calling each slot's CopyTo. Write
 * puts the header first and then the matching payload, which makes a record self-describing for
 * readers that check the type.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace EvvaVo
{
    public struct DiagPointData_t
    {
        public DiagPointHeader_t header;      // always size = sizeof(return NcWrapper.DiagPointHeader)    
        public DiagDataDbgDrvPoint_t dbgDrvData;
        public DiagDataAxisPoint_t ax_data;
        public DiagDataChanPoint_t ch_data;
        public DiagDataIpoPoint_t ipo_data;
        public DiagDataFilePosPoint_t fp_data;
        public DiagIpoCmdPoint_t cmd_data;
        public DiagDataUser_t user_data;
        public DiagIpdDataPoint_t ipd_data;
        public DiagSensorPoint_t sensor_data;
        public DiagSoftPlcDbgDataPoint_t dbgSoftPlcData;
        public DiagEthercatDbgDataPoint_t dbgEthercatData;
        public DiagNcDbgDataPoint_t dbgNcData;

        /// <summary>
        /// The payload slots are copied one by one. If any CopyTo throws, ExceptionError is
        /// returned, and clone holds only the slots copied before the failure.
        /// </summary>
        public ErrorCodes Duplicate(out DiagPointData_t clone)
        {
            // An out parameter has to be assigned on every path, including the catch that returns
            // early, so the clone is created before the try.
            clone = new DiagPointData_t();
            try
            {
                clone = new DiagPointData_t();
                header.CopyTo(ref clone.header);
                dbgDrvData.CopyTo(ref clone.dbgDrvData);
                ax_data.CopyTo(ref clone.ax_data);
                ch_data.CopyTo(ref clone.ch_data);
                ipo_data.CopyTo(ref clone.ipo_data);
                fp_data.CopyTo(ref clone.fp_data);
                cmd_data.CopyTo(ref clone.cmd_data);
                user_data.CopyTo(ref clone.user_data);
                ipd_data.CopyTo(ref clone.ipd_data);
                sensor_data.CopyTo(ref clone.sensor_data);
                dbgSoftPlcData.CopyTo(ref clone.dbgSoftPlcData);
                dbgEthercatData.CopyTo(ref clone.dbgEthercatData);
                dbgNcData.CopyTo(ref clone.dbgNcData);
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        #region Write
        public bool Write( BinaryWriter w)
        {
            if (header.data_type == DiagDataType.Sensor) {
                // 1 + 1 + 2 + 4 + 8 = 16 bytes, exactly what DiagSensorPoint_t.Write emits. No
                // other type has its length fixed here; they keep the data_len already in the
                // header. Because this is a struct method, the change stays in this value.
                header.data_len = (byte)(sizeof(byte) + sizeof(byte) + sizeof(short) + sizeof(int) + sizeof(double));
            }
            if (!header.Write(w)) {
                return false;
            }

            bool result = false;
            // The header is already written at this point. A data_type with no case leaves result
            // false, so the method returns false after emitting only the header.
            switch (header.data_type)
            {
                case DiagDataType.DbgNc: result = dbgNcData.Write(w); break;
                case DiagDataType.DbgSoftPlc: result = dbgSoftPlcData.Write(w); break;
                case DiagDataType.DbgEthercat: result = dbgEthercatData.Write(w); break;
                case DiagDataType.DbgDrvData: result = dbgDrvData.Write(w); break;
                case DiagDataType.AxisPoint: result = ax_data.Write(w); break;
                case DiagDataType.ChanState: result = ch_data.Write(w);  break;
                case DiagDataType.IpoState: result = ipo_data.Write(w); break;
                case DiagDataType.FilePos: result = fp_data.Write(w); break;
                case DiagDataType.IpoCmd: result = cmd_data.Write(w); break;
                case DiagDataType.User: result = user_data.Write(w); break;
                case DiagDataType.IpdData: result = ipd_data.Write(w); break;
                case DiagDataType.Sensor: result = sensor_data.Write(w); break;
            }
            if (!result) {
                return false;
            }
            return true;
        }
        #endregion
    }
}
