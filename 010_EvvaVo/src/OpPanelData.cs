/*
 * Holds the displayed state of an operator panel's M, F and S keys and its info string. It also
 * flattens that state to bytes for comparison and rebuilding. GetBytes writes 4 bytes per M key, 2
 * per F key, 2 for the info string and 4 per S key. SetBytes reads them back in the same order.
 * Equals compares two panels through their GetBytes output. GetSize uses the marshaled struct
 * sizes and serves as SetBytes' minimum length.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace EvvaVo
{
    public class OpPanelData
    {
        public MKeyValue_t[] MKeyData;
        public FKeyValue_t[] FKeyData;
        public InfoStringValue_t InfoStringData;
        public MKeyValue_t[] SKeyData;


        /// <summary>
        /// Arrays are sized by the PcNcConstants counts that the loops below iterate over, so the
        /// indexing stays in range as long as these arrays are not replaced.
        /// </summary>
        public OpPanelData() {
            MKeyData = new MKeyValue_t[PcNcConstants.MKeyCount];
            FKeyData = new FKeyValue_t[PcNcConstants.FKeyCount];
            InfoStringData = new InfoStringValue_t();
            SKeyData = new MKeyValue_t[PcNcConstants.SKeyCount];
        }

        /// <summary>
        /// This is an overload taking OpPanelData, not an override of Equals(object). Code calling
        /// object.Equals, or comparing with ==, still compares references.
        /// </summary>
        public bool Equals(OpPanelData opPanelData)
        {
            try
            {
                if (opPanelData == null) {
                    return false;
                }

                // Only the bytes that GetBytes emits take part in the comparison. Panels that
                // differ in anything else compare equal.
                byte[] data1 = this.GetBytes();
                byte[] data2 = opPanelData.GetBytes(); 

                if (data1 == null || data2 == null) {
                    return false;
                }

                // SequenceEqual checks both the lengths and every byte in order.
                return data1.SequenceEqual(data2);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
        }

        public byte[] GetBytes()
        {
            // A null array makes the result null, which Equals treats as not equal.
            if (MKeyData == null || FKeyData == null || SKeyData == null) return null;

            using (MemoryStream ms = new MemoryStream())
            {
                if (ms == null) return null;

                int i = 0;
                // Each M key contributes text, image, state narrowed to a byte, and colour index,
                // in that order. SetBytes reads the same order.
                for (i = 0; i < PcNcConstants.MKeyCount; i++)
                {
                    ms.WriteByte(MKeyData[i].text_index);
                    ms.WriteByte(MKeyData[i].image_index);
                    ms.WriteByte((byte)MKeyData[i].state);
                    ms.WriteByte(MKeyData[i].cl_index);
                }

                for (i = 0; i < PcNcConstants.FKeyCount; i++)
                {
                    ms.WriteByte((byte)FKeyData[i].cur_state);
                    ms.WriteByte(FKeyData[i].cl_index);
                }

                ms.WriteByte(InfoStringData.text_index);
                ms.WriteByte(InfoStringData.image_index);

                // S keys use the same 4-byte pattern as M keys and come after the info string.
                for (i = 0; i < PcNcConstants.SKeyCount; i++)
                {
                    ms.WriteByte(SKeyData[i].text_index);
                    ms.WriteByte(SKeyData[i].image_index);
                    ms.WriteByte((byte)SKeyData[i].state);
                    ms.WriteByte(SKeyData[i].cl_index);
                }

                return ms.ToArray(); 
            }
        }

        public int GetSize()
        {
            // Indexing [0] below requires each array to have at least one element.
            if (MKeyData == null || FKeyData == null || SKeyData == null) return 0;

            // This total is built from Marshal.SizeOf of each element type, not from the byte
            // counts GetBytes writes.
            return 0
                + PcNcConstants.MKeyCount * Marshal.SizeOf(MKeyData[0])
                + PcNcConstants.FKeyCount * Marshal.SizeOf(FKeyData[0])
                + Marshal.SizeOf(InfoStringData)
                + PcNcConstants.SKeyCount * Marshal.SizeOf(SKeyData[0]);
        }

        public bool SetBytes(byte[] data)
        {
            if (MKeyData == null || FKeyData == null || SKeyData == null) return false;

            // Input shorter than GetSize is rejected before any field is changed.
            if (data.Length < GetSize()) return false;

            // offset moves one byte at a time in the exact order GetBytes wrote, so SetBytes
            // applied to GetBytes output restores the serialized fields.
            Int32 offset = 0;
            int i = 0;
            for (i = 0; i < PcNcConstants.MKeyCount; i++)
            {
                MKeyData[i].text_index = data[offset]; offset++;
                MKeyData[i].image_index = data[offset]; offset++;
                MKeyData[i].state = (KeyStateFlags)data[offset]; offset++;
                MKeyData[i].cl_index = data[offset]; offset++;
            }

            for (i = 0; i < PcNcConstants.FKeyCount; i++)
            {
                FKeyData[i].cur_state = (KeyStateFlags)data[offset]; offset++;
                FKeyData[i].cl_index = data[offset]; offset++;
            }

            InfoStringData.text_index = data[offset]; offset++;
            InfoStringData.image_index = data[offset]; offset++;

            for (i = 0; i < PcNcConstants.SKeyCount; i++)
            {
                SKeyData[i].text_index = data[offset]; offset++;
                SKeyData[i].image_index = data[offset]; offset++;
                SKeyData[i].state = (KeyStateFlags)data[offset]; offset++;
                SKeyData[i].cl_index = data[offset]; offset++;
            }

            return true;
        }

    }
}
