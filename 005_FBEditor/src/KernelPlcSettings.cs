/*
 * Holds four kernel settings and converts them to and from a 7-byte binary layout: a 4-byte
 * integer, then the start-diag, save-model and update-visualization flags as one byte each. Create
 * reads that layout at an offset, and GetByte writes it in the same order into a new buffer sized
 * by GetSize. Both log any exception and return false.
 */
using System;
using EvvaVo;

namespace FBEditor
{
    public class KernelPlcSettings
    {
        private int k_fast;
        private bool startDiagCycle;
        private bool updateVisualization;
        private bool saveModel;

        public bool ShowKernelSettings { get; set; }

        public int K_fast
        {
            get { return k_fast; }
            set { k_fast = value; }
        }

        public bool StartDiagCycle
        {
            get { return startDiagCycle; }
            set { startDiagCycle = value; }
        }

        public bool UpdateVisualization
        {
            get { return updateVisualization; }
            set { updateVisualization = value; }
        }

        public bool SaveModel
        {
            get { return saveModel; }
            set { saveModel = value; }
        }

        public KernelPlcSettings()
        {
            // updateVisualization is not set here, so it keeps the bool default of false.
            k_fast = 9;
            startDiagCycle = false;
            saveModel = true;
        }

        public virtual bool Create(byte[] data, int offset)
        {
            // If the buffer is too short, the fields read before the failure keep their new
            // values.
            try
            {
                // The unchecked cast keeps the bit pattern, so stored bytes FF FF FF FF read back
                // as -1 and write back unchanged.
                k_fast = unchecked((int)BitConverter.ToUInt32(data, offset));
                offset += 4;

                // Any nonzero byte reads as true.
                startDiagCycle = BitConverter.ToBoolean(data, offset);
                offset += 1;

                saveModel = BitConverter.ToBoolean(data, offset);
                offset += 1;

                updateVisualization = BitConverter.ToBoolean(data, offset);
                offset += 1;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }

            return true;
        }

        public virtual bool GetByte(ref byte[] sendData, ref int size)
        {
            try
            {
                int offset = 0;
                int len = 0;

                size = GetSize();
                // This replaces whatever array the caller passed in.
                sendData = new byte[size];

                len = 4;
                Array.Copy(BitConverter.GetBytes(unchecked((uint)k_fast)), 0, sendData, offset, len);
                offset += len;

                len = 1;
                Array.Copy(BitConverter.GetBytes(startDiagCycle), 0, sendData, offset, len);
                offset += len;

                len = 1;
                Array.Copy(BitConverter.GetBytes(saveModel), 0, sendData, offset, len);
                offset += len;
                
                len = 1;
                Array.Copy(BitConverter.GetBytes(updateVisualization), 0, sendData, offset, len);
                offset += len;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }

            return true;
        }

        public virtual int GetSize()
        {
            // This must equal 4+1+1+1, the bytes GetByte writes and Create reads.
            return 7;
        }
    }
}
