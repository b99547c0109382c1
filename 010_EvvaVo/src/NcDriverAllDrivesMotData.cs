/*
 * Holds motion data for a fixed set of 32 drives and serializes it as one block, with each drive's
 * record written back to back in index order. Reading and writing first check that the whole block
 * fits, then pass a shared offset through each drive's record and stop at the first error.
 * Equivalence is judged by serializing both objects and comparing the bytes.
 */
namespace EvvaVo {
    public class NcDriverAllDrivesMotData : IKernelSerialize {


        protected NcDriverDriveMotionData[] _mot_data;

        public NcDriverAllDrivesMotData() {

            Init();
        }

        public void Init() {
            // Replaces any existing array, so calling Init again discards all earlier drive
            // records.
            _mot_data = new NcDriverDriveMotionData[32];
            for (int i = 0; i < 32; i++) {
                _mot_data[i] = new NcDriverDriveMotionData();
            }

        }

        public NcDriverDriveMotionData GetOscData(int driveIndex) {
            // Returns null instead of throwing for an index outside 0 to 31 or an unset array.
            if (driveIndex < 0 || _mot_data == null || _mot_data.Length <= driveIndex) {
                return null;
            }

            return _mot_data[driveIndex];
        }

        public virtual int GetSizeInBytes() {
            // Takes every drive record to be the size of the first; for example, 40-byte records
            // give a 1280-byte block.
            return (32 * _mot_data[0].GetSizeInBytes());
        }

        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset) {
            // A buffer too short for the whole block fails before offset moves, but an error from
            // a later drive leaves offset past the earlier drives.
            if (data == null || data.Length < offset + GetSizeInBytes()) {
                return ErrorCodes.GenericError;
            }

            ErrorCodes error = ErrorCodes.NoError;

            for (int i = 0; i < 32; i++) {
                error = _mot_data[i].ReadFromBuffer(data, ref offset);
                if (error != ErrorCodes.NoError) {
                    return error;
                }
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset) {
            if (data == null || data.Length < offset + GetSizeInBytes()) {
                return ErrorCodes.GenericError;
            }

            ErrorCodes error = ErrorCodes.NoError;
            for (int i = 0; i < 32; i++) {
                error = _mot_data[i].WriteToBuffer(data, ref offset);
                if (error != ErrorCodes.NoError) {
                    return error;
                }
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Two objects are equivalent when their written bytes match; a null argument or any
        /// exception yields false.
        /// </summary>
        public bool IsEquiv(NcDriverAllDrivesMotData data) {
            try {
                int WriteOffset1 = 0;
                int Size = GetSizeInBytes();
                byte[] dataBuf1 = new byte[Size];
                if (WriteToBuffer(dataBuf1, ref WriteOffset1) != ErrorCodes.NoError) {
                    return false;
                }

                int WriteOffset2 = 0;
                byte[] dataBuf2 = new byte[Size];
                if (data.WriteToBuffer(dataBuf2, ref WriteOffset2) != ErrorCodes.NoError) {
                    return false;
                }

                for (int i = 0; i < Size; i++) {
                    if (dataBuf1[i] != dataBuf2[i]) {
                        return false;
                    }
                }

                return true;
            } catch {
                return false;
            }
        }
    }
}
