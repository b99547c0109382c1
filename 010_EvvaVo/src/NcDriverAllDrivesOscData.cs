/*
 * Bundles oscilloscope samples for 32 drives plus one microsecond timestamp into a block. The
 * block serializes as the 32 drive records in index order, followed by the 8-byte time. The
 * constructor creates every drive record up front, so reads fill existing objects, and GetOscData
 * never yields a null slot for indexes 0 to 31.
 */
using System;

namespace EvvaVo
{
    //=========================================================================
    public class NcDriverAllDrivesOscData : IKernelSerialize
    {
        //==============================
        //  число приводов = 32
        protected NcDriverDriveOscData[] _osc_data;
        protected UInt64 _time_mks;

        public NcDriverAllDrivesOscData()
        {
            _osc_data = new NcDriverDriveOscData[32];
            for (int i = 0; i < 32; i++)
                _osc_data[i] = new NcDriverDriveOscData();
            _time_mks = 0;
        }
        public NcDriverDriveOscData GetOscData(int driveIndex)
        {
            // Returns null for a negative index or one of 32 and above instead of throwing.
            if (driveIndex < 0 || _osc_data == null || _osc_data.Length <= driveIndex)
                return (null);

            return (_osc_data[driveIndex]);
        }
        //---------------------------------------------
        public virtual int GetSizeInBytes()
        {
            // Uses the first drive's size for all 32, which works because each
            // NcDriverDriveOscData reports a fixed 44 bytes: 32 * 44 + 8 = 1416.
            return (32 * _osc_data[0].GetSizeInBytes() + 8);
        }
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < (offset + GetSizeInBytes()))
                return (ErrorCodes.GenericError);

            var retCode = ErrorCodes.NoError;
            for (int i = 0; i < 32; i++)
            {
                // Each drive reads its own 44 bytes and advances offset; a failure stops the loop
                // with offset past the drives already read.
                retCode = _osc_data[i].ReadFromBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;
            }
            // The timestamp follows all drive records, so it occupies the block's last 8 bytes.
            _time_mks = BitConverter.ToUInt64(data, offset);
            offset += 8;

            return (ErrorCodes.NoError);
        }
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < (offset + GetSizeInBytes()))
                return (ErrorCodes.GenericError);

            var retCode = ErrorCodes.NoError;
            for (int i = 0; i < 32; i++)
            {
                retCode = _osc_data[i].WriteToBuffer(data, ref offset);
                if (retCode != ErrorCodes.NoError)
                    return retCode;
            }
            Array.Copy(BitConverter.GetBytes(_time_mks), 0, data, offset, 8);
            offset += 8;

            return (ErrorCodes.NoError);
        }
        //---------------------------------------
        public ulong TimeMks
        {
            get { return _time_mks; }
        }
    }
}
