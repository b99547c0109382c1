/*
 * Collects received bytes and hands back only complete length-prefixed records. Init must run
 * first to allocate two arrays of 2 × TransmitBufferSize bytes. ReadReceivedData appends each
 * chunk at buffer_count. GetData then scans the records, copies out every complete one and moves
 * the incomplete tail to the front of buffer. temp_buffer is a snapshot used for that move. After
 * Destroy, ReadReceivedData returns GenericError.
 */
namespace EvvaVo
{
    using System;
    using System.Runtime.CompilerServices;

    public class AsyncRecBuffer
    {
        protected byte[] buffer;
        protected int buffer_count;
        protected byte[] temp_buffer;
        protected int temp_buffer_count;

        public AsyncRecBuffer()
        {
        }

        public ErrorCodes Init()
        {
            this.buffer_count = 0;
            this.temp_buffer_count = 0;
            this.buffer = new byte[PcNcConstants.TransmitBufferSize * 2];
            if (this.buffer == null)
            {
                return ErrorCodes.GenericError;
            }

            this.temp_buffer = new byte[PcNcConstants.TransmitBufferSize * 2];
            if (this.temp_buffer == null)
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public void Clear()
        {
        }

        public void Repair()
        {
        }

        public void Destroy()
        {
            this.buffer = null;
            this.temp_buffer = null;
        }

        public ErrorCodes ReadReceivedData(byte[] data)
        {
            Int32 count = data.Length;
            if (count <= 0)
            {
                return ErrorCodes.NoError;
            }
            // A chunk larger than the free space is rejected whole and nothing is appended; a null
            // buffer means Init has not run or Destroy has.
            if (this.buffer == null || count > this.buffer.Length - this.buffer_count)
            {
                return ErrorCodes.GenericError;
            }
            Array.Copy(data, 0, this.buffer, this.buffer_count, count);
            this.buffer_count += count;
            return ErrorCodes.NoError;
        }

        public Int32 GetData(out byte[] data)
        {
            Int32 size = 0;
            Int32 offset = 0;
            Int32 cur_size = 0;
            data = null;

            temp_buffer_count = 0;
            // Each pass reads a 4-byte Int32 in BitConverter's machine byte order at offset. That
            // length covers the whole record, because the next record starts that many bytes
            // later.
            while (buffer_count > 4 && (buffer_count - offset) >= 4)
            {
                size = BitConverter.ToInt32(buffer, offset);
                // A length of zero or less could never advance offset, so the scan stops at that
                // record after calling Repair.
                if (size <= 0)
                {
                    Repair();
                    break;
                }
                if (size > (buffer_count - offset))
                {
                    break;
                }
                // Example: buffer_count 13 and a first length of 10 make offset 10; only 3 bytes
                // remain, so the loop ends and 10 bytes are returned.
                offset += size;
            }

            // No complete record was found, so data stays null and buffer is left unchanged.
            if (offset <= 0)
            {
                return 0;
            }

            Array.Copy(this.buffer, 0, this.temp_buffer, 0, this.buffer_count);
            this.temp_buffer_count = this.buffer_count;

            data = new byte[offset];
            if (data == null)
            {
                return 0;
            }
            Array.Copy(buffer, 0, data, 0, offset);

            cur_size = this.buffer_count - offset;
            if (cur_size > 0)
            {
                // In the example, bytes 10–12 are taken from the snapshot, land at 0–2, and
                // buffer_count becomes 3.
                Array.Copy(temp_buffer, offset, buffer, 0, cur_size);
                this.buffer_count = cur_size;
            }
            else
            {
                buffer_count = 0;
            }
            return offset;
        }
    }
}
