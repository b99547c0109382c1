/*
 * Holds a fixed-size diagnostic record and copies it to and from a flat byte buffer, one field at
 * a time in a fixed order. ReadFromBuffer and WriteToBuffer walk the same layout that
 * GetSizeInBytes totals to 212 bytes: a 4-byte size field, a 128-byte zero-terminated ASCII text
 * area, two 64-bit times, then sixteen 32-bit counters. The constructor sets the size field from
 * GetSizeInBytes, and ReadFromBuffer checks the received one against it, so a record that reports
 * a different size is rejected. The public properties only read the fields, and in this class only
 * ReadFromBuffer changes them.
 */
using System;
using System.Linq;
using System.Text;
using EvvaVo;

namespace EvvaVo
{
    public class NcDriverDiagData : IKernelSerialize
    {
        //size reporting before data
        protected uint uint32_size_of_struct;

        /// <summary>
        /// Fixed width of the text area in the buffer, including its terminator: readers stop at
        /// the first zero byte or after 128 bytes, and writers store at most 127 characters.
        /// </summary>
        public const int DIAG_DATA_MAX_TEXT_LEN = 128;
        protected string text;
        protected UInt64 uint64_1_start_time_mks;
        protected UInt64 uint64_2_cur_time_mks;
        protected uint uint32_1_func_counter;
        protected uint uint32_2_int_counter;
        protected uint uint32_3_timer_counter;
        protected uint uint32_4_polling_counter;
        protected uint uint32_5_tick_counter;
        protected uint uint32_6;
        protected uint uint32_7;
        protected uint uint32_8;
        protected uint uint32_9;
        protected uint uint32_10;
        protected uint uint32_11;
        protected uint uint32_12;
        protected uint uint32_13;
        protected uint uint32_14;
        protected uint uint32_15;
        protected uint uint32_16;


        /// <summary>
        /// Sets the size field to 212, so a record written without a prior read carries the size
        /// the reader on the other side checks for.
        /// </summary>
        public NcDriverDiagData()
        {
            this.uint32_size_of_struct = (uint)GetSizeInBytes();
        }

        public uint Size
        {
            get { return this.uint32_size_of_struct; }
        }

        public string Text
        {
            get { return this.text; }
        }

        public UInt64 StartTimeMks
        {
            get { return this.uint64_1_start_time_mks; }
        }

        public UInt64 CurrentTimeMks
        {
            get { return this.uint64_2_cur_time_mks; }
        }

        public uint FuncCounter
        {
            get { return this.uint32_1_func_counter; }
        }

        public uint InterruptCounter
        {
            get { return this.uint32_2_int_counter; }
        }

        public uint TimerCounter
        {
            get { return this.uint32_3_timer_counter; }
        }

        public uint ThreadCounter
        {
            get { return this.uint32_4_polling_counter; }
        }

        public uint TickCounter
        {
            get { return this.uint32_5_tick_counter; }
        }

        public uint UInt32_6
        {
            get { return this.uint32_6; }
        }

        public uint UInt32_7
        {
            get { return this.uint32_7; }
        }

        public uint UInt32_8
        {
            get { return this.uint32_8; }
        }

        public uint UInt32_9
        {
            get { return this.uint32_9; }
        }

        public uint UInt32_10
        {
            get { return this.uint32_10; }
        }

        public uint UInt32_11
        {
            get { return this.uint32_11; }
        }

        public uint UInt32_12
        {
            get { return this.uint32_12; }
        }

        public uint UInt32_13
        {
            get { return this.uint32_13; }
        }

        public uint UInt32_14
        {
            get { return this.uint32_14; }
        }

        public uint UInt32_15
        {
            get { return this.uint32_15; }
        }

        public uint UInt32_16
        {
            get { return this.uint32_16; }
        }

        /// <summary>
        /// Fills the fields from data starting at offset and moves offset forward by 212 on every
        /// path past the first check. Fields are overwritten before the size field is compared, so
        /// a GenericError from that comparison still leaves the buffer's values in this object.
        /// </summary>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // Rejects a null buffer, or one with fewer than 212 bytes from offset, before anything
            // is read; offset is then left unchanged, and because the whole record is checked here
            // the reads below stay inside the array.
            if (data == null || data.Length < offset + GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            // BitConverter reads multi-byte values in the host's byte order, so the writer of the
            // buffer must use the same order.
            this.uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += 4;

            try
            {
                //read terminal-ended string from buffer
                int len = 0;
                // Counts characters up to the first zero byte but never past 128; for example the
                // bytes 'A', 'B', 0 give len 2, and 128 nonzero bytes give len 128 with no
                // terminator.
                for (int n = 0; n < DIAG_DATA_MAX_TEXT_LEN; n++)
                {
                    if (data[offset + n] == 0)
                        break;
                    else
                        len++;
                }
                // A text area whose first byte is zero gives an empty string, not null.
                if (len == 0)
                    this.text = "";
                else
                    this.text = System.Text.Encoding.ASCII.GetString(data, offset, len);
            }
            catch (Exception ex)
            {
                // A decoding failure is logged and leaves the text empty, and the read goes on
                // with the numeric fields.
                Logger.LogException(ex);
                this.text = "";
            }
            // Always skips the whole 128-byte area, whatever the text length, so the two times
            // start at record offset 132 and 140.
            offset += DIAG_DATA_MAX_TEXT_LEN;

            this.uint64_1_start_time_mks = BitConverter.ToUInt64(data, offset); offset += 8;
            this.uint64_2_cur_time_mks = BitConverter.ToUInt64(data, offset); offset += 8;

            // The sixteen 32-bit counters follow the times, starting at record offset 148.
            this.uint32_1_func_counter = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_2_int_counter = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_3_timer_counter = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_4_polling_counter = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_5_tick_counter = BitConverter.ToUInt32(data, offset); offset += 4;

            this.uint32_6 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_7 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_8 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_9 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_10 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_11 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_12 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_13 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_14 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_15 = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_16 = BitConverter.ToUInt32(data, offset); offset += 4;

            // Checked only after all fields are read, so offset has already passed the full
            // record; a mismatch means the sender's record size differs from this layout.
            if (this.uint32_size_of_struct != this.GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes the fields in the same order and widths that ReadFromBuffer reads and moves
        /// offset forward by 212 on success. The stored size field is written as it is, so after a
        /// read it repeats whatever size came in.
        /// </summary>
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            // Same bounds rule as the reader: a null or short buffer returns GenericError before
            // anything is written.
            if (data == null || data.Length < offset + GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                Array.Copy(BitConverter.GetBytes(this.uint32_size_of_struct), 0, data, offset, 4); offset += 4;

                //write terminal-ended string to buffer
                for (int n = 0; n < DIAG_DATA_MAX_TEXT_LEN; n++) //reset
                {
                    // Zeroes the whole text area first, so bytes already in the buffer never show
                    // after a shorter string and a terminator is always there.
                    data[offset + n] = 0;
                }
                if (!string.IsNullOrEmpty(this.text))
                {
                    // ASCII encoding gives one byte per character, so this byte count equals the
                    // string's length.
                    byte[] textBytes = System.Text.Encoding.ASCII.GetBytes(this.text);
                    // Copies at most 127 bytes so the last byte of the area stays zero; a
                    // 200-character string, for example, is cut to its first 127 characters.
                    Array.Copy(textBytes, 0, data, offset, Math.Min(textBytes.Length, DIAG_DATA_MAX_TEXT_LEN - 1));
                }
                // Moves past the full area width whatever the text length, keeping the fixed
                // layout the reader expects.
                offset += DIAG_DATA_MAX_TEXT_LEN;

                Array.Copy(BitConverter.GetBytes(this.uint64_1_start_time_mks), 0, data, offset, 8); offset += 8;
                Array.Copy(BitConverter.GetBytes(this.uint64_2_cur_time_mks), 0, data, offset, 8); offset += 8;

                Array.Copy(BitConverter.GetBytes(this.uint32_1_func_counter), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_2_int_counter), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_3_timer_counter), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_4_polling_counter), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_5_tick_counter), 0, data, offset, 4); offset += 4;

                Array.Copy(BitConverter.GetBytes(this.uint32_6), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_7), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_8), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_9), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_10), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_11), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_12), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_13), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_14), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_15), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_16), 0, data, offset, 4); offset += 4;
            }
            catch (Exception ex)
            {
                // Any exception while copying is logged and returned as GenericError; offset may
                // already have moved past the fields written up to that point.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Gives the fixed record size, 4 + 128 + 8 + 8 + 16 × 4 = 212 bytes; both buffer methods
        /// use it for their bounds check, and ReadFromBuffer compares the received size field
        /// against it.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            //NOTE: any modification with structure have to be repeat in functions: ReadFromBuffer, WriteToBuffer

            //4 uint32_size_of_struct
            //DIAG_DATA_MAX_TEXT_LEN max string data
            //8 uint64_1_start_time_mks
            //8 uint64_2_cur_time_mks
            //4 uint32_1_func_counter
            //4 uint32_2_int_counter
            //4 uint32_3_timer_counter
            //4 uint32_4_polling_counter
            //4 uint32_5_tick_counter
            //4 uint32_6
            //4 uint32_7
            //4 uint32_8
            //4 uint32_9
            //4 uint32_10
            //4 uint32_11
            //4 uint32_12
            //4 uint32_13
            //4 uint32_14
            //4 uint32_15
            //4 uint32_16

            return 4 + DIAG_DATA_MAX_TEXT_LEN + 8 + 8 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4;
        }
    }
}
