/*
 * Holds the PLC M-command configuration in memory as a three-level tree: one configuration header
 * with a list of channel headers, each owning a list of command headers. All three classes share
 * one scheme for two optional byte blocks, extra data and a UTF-16 description, which together
 * must fit a budget of 1024 − 36 = 988 bytes. A setter that would grow one block is checked
 * against the room left by the other; if it does not fit, the old value stays without any error.
 * Exceptions inside the setters are logged and clear the block. The uint size fields are plain
 * values, and the AddData getters use them only to size a first buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EvvaVo
{

    /// <summary>
    /// Top level of the tree. ChannelList holds the channel headers, and the two byte blocks follow
    /// the shared budget rules.
    /// </summary>
    public class NcPlcMCommandsCfgHeader
    {
        public uint NcPlcItfConfigVersion;
        public uint NcPlcItfConfigSizeInBytes;
        public uint NcPlcItfChannelsCount;
        public uint Uint32CfgReserve1;
        public uint Uint32CfgReserve2;
        public uint Uint32CfgReserve3;
        public uint Uint32CfgReserve4;

        public uint NcplcMcommandsConfigAddDataSizeInBytes;
        public uint NcplcMcommandsConfigDescrSizeInBytes;

        public static readonly int NameLength = 128;

        private static readonly int SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C = 1024;

        /// <summary>
        /// With the constants as written the result is always 1024 − 36 = 988. That value is the
        /// whole budget shared by extra data and description.
        /// </summary>
        public uint GetMaxAddDataSize()
        {
            //	Доп. данные  = NcplcMcommandsConfigAddDataSizeInBytes доп. данные ячеек  + NcplcMcommandsConfigDescrSizeInBytes размер описания
            int sh = 36;
            if (sh >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
                return 0;
            else
                return (uint)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - sh);
        }

        /// <summary>
        /// Null means no extra data, and AddDataSize then reports 0.
        /// </summary>
        private byte[] _addData = null;

        /// <summary>
        /// Description as UTF-16 bytes, or null when there is none.
        /// </summary>
        private byte[] descr = null;

        public List<NcPlcChanMCommandsHeader> ChannelList = new List<NcPlcChanMCommandsHeader>();

        /// <summary>
        /// Room for extra data: 988 minus the description size, ignoring any extra data already
        /// set. A 100-byte description leaves 888.
        /// </summary>
        public int FreeExtraDataSize
        {
            get
            {
                return (int)(GetMaxAddDataSize() - DescriptionSize);
            }
        }

        public byte[] AddData
        {
            get
            {
                // Lazy allocation sizes the buffer from the header field. After one read,
                // AddDataSize reports that length instead of 0, and a field of 0 yields an empty
                // array rather than null.
                if (_addData == null)
                {
                    _addData = new byte[NcplcMcommandsConfigAddDataSizeInBytes];
                }
                return _addData;
            }
            set
            {
                try
                {
                    // An array that LabObjUtilites.ArrayEquals reports equal to the current one
                    // leaves the field as it is.
                    if (LabObjUtilites.ArrayEquals(value, _addData))
                        return;

                    if (value == null)
                    {
                        _addData = null;
                        return;
                    }

                    // A too-long array is ignored without error. An accepted array is stored by
                    // reference, so later writes by the caller show through.
                    if (value.Length > (GetMaxAddDataSize() - DescriptionSize))
                        return;

                    _addData = value;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);

                    // Any failure drops the extra data entirely rather than keeping a partial
                    // state.
                    _addData = null;
                }
            }
        }

        public uint AddDataSize
        {
            get
            {
                if (_addData == null)
                    return 0;

                return (uint)_addData.Length;
            }
            set
            {
                // размер не должен превышать "свободного места"
                int newsize = (int)value;
                // Clamps the request to the room left by the description, then raises negatives to
                // 0. Asking for 1000 bytes with a 100-byte description gives 888.
                if (newsize > (GetMaxAddDataSize() - DescriptionSize))
                    newsize = (int)(GetMaxAddDataSize() - DescriptionSize);
                if (newsize < 0)
                    newsize = 0;

                int oldsize = 0;
                if (_addData != null)
                    oldsize = _addData.Length;
                if (newsize == oldsize)
                    return;

                // Size 0 frees the buffer, matching the null state that AddDataSize reads as 0.
                if (newsize == 0)
                {
                    _addData = null;
                    return;
                }

                // Growing from nothing gives a zero-filled buffer with no copy.
                if (_addData == null)
                {
                    _addData = new byte[newsize];
                    return;
                }

                byte[] data = new byte[newsize];

                // Resizing keeps the leading bytes. Growing 10 to 16 copies 10 and leaves 6 zeros;
                // shrinking 10 to 4 keeps the first 4.
                if (newsize >= oldsize)
                {
                    System.Array.Copy(_addData, data, oldsize);
                }
                else
                {
                    System.Array.Copy(_addData, data, newsize);
                }

                _addData = data;
            }
        }

        /// <summary>
        /// Copies size_in_bytes bytes from data at offset into a new description buffer. It returns
        /// false when the source range is out of bounds or the bytes would not fit beside the
        /// current extra data. Size 0 clears the description and returns true.
        /// </summary>
        public bool SetDescription(byte[] data, int offset, uint size_in_bytes)
        {
            if ((data == null) || (offset < 0) || (data.Length < (offset + size_in_bytes)))
            {
                return false;
            }

            // This limit subtracts the extra data size, while the AddData checks subtract the
            // description size. With 900 bytes of extra data only 88 bytes of description fit.
            int size = (int)(GetMaxAddDataSize() - AddDataSize);
            if (size_in_bytes > size)
                return false;
            if (size_in_bytes == 0)
            {
                descr = null;
                return true;
            }

            try
            {
                descr = new byte[size_in_bytes];
                System.Array.Copy(data, offset, descr, 0, size_in_bytes);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);

                return false;
            }

            return true;
        }

        public string Description
        {
            get
            {
                try
                {
                    // No buffer reads as an empty string, never null.
                    if ((descr == null) || (DescriptionSize <= 0))
                    {
                        return "";
                    }

                    // Decoding is left to TextUtilites.GetUnicodeString, and any exception there
                    // yields an empty string after logging.
                    return TextUtilites.GetUnicodeString(descr);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);

                    return "";
                }
            }
            set
            {
                try
                {
                    // Comparing with the current text skips re-encoding an unchanged value. A null
                    // value passes this test, then makes GetBytes throw, so the catch clears the
                    // description.
                    if ((Description.CompareTo(value)) == 0)
                        return;

                    // Encoding.Unicode is UTF-16 little-endian, two bytes for most characters, so
                    // a 10-character string needs 20 bytes.
                    byte[] newDescription = Encoding.Unicode.GetBytes(value);
                    if (newDescription.Length == 0)
                    {
                        descr = null;
                        return;
                    }
                    int size = (int)(GetMaxAddDataSize() - AddDataSize);
                    // Text that would not fit beside the extra data is dropped silently, and the
                    // old description stays.
                    if (size < newDescription.Length)
                        return;
                    descr = newDescription;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    descr = null;
                }
            }
        }

        /// <summary>
        /// Returns the internal buffer itself, so changing its bytes changes the description.
        /// </summary>
        public byte[] GetDescriptionData()
        {
            return descr;
        }

        public uint DescriptionSize
        {
            get
            {
                if (descr == null)
                    return 0;

                return (uint)descr.Length;
            }
        }
    }

    /// <summary>
    /// Channel level of the tree. MCommandList holds its command headers, and the first AddData
    /// buffer is sized from NcplcChanConfigAddDataSizeInBytes.
    /// </summary>
    public class NcPlcChanMCommandsHeader
    {
        public uint Enabled;

        //	Размер списка из записей в команде =  CommandsCount * sizeof(NcPlcMCommandHeader) - Размер записей. 
        public uint CommandsCount;

        //	Номер канала - по этому номеру идет подключение к ПЛК, остальных полев нет
        public uint ChanNumber;

        //	Имя/название канала  - имя может дол-ть для показа пользователю на внешних интерфейсах
        public string ChanUserName;

        //	резервные
        public uint Uint32ChanReserve1;
        public uint Uint32ChanReserve2;
        public uint Uint32ChanReserve3;
        public uint Uint32ChanReserve4;

        //	Доп. данные размер 
        public uint NcplcChanConfigAddDataSizeInBytes;
        //	Размер описания/коммента
        public uint NcplcChanConfigDescrSizeInBytes;

        private static readonly int SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C = 1024;

        /// <summary>
        /// Same fixed result as in the configuration header: 988 bytes for extra data and
        /// description together.
        /// </summary>
        public uint GetMaxAddDataSize()
        {
            //	Доп. данные  = NcplcMcommandsConfigAddDataSizeInBytes доп. данные ячеек  + NcplcMcommandsConfigDescrSizeInBytes размер описания
            int sh = 36;
            if (sh >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
                return 0;
            else
                return (uint)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - sh);
        }

        private byte[] _addData = null;

        private byte[] descr = null;

        public List<NcPlcMCommandHeader> MCommandList = new List<NcPlcMCommandHeader>();

        /// <summary>
        /// Counts only the description, so with no description this is the full 988.
        /// </summary>
        public int FreeExtraDataSize
        {
            get
            {
                return (int)(GetMaxAddDataSize() - DescriptionSize);
            }
        }

        public byte[] AddData
        {
            get
            {
                if (_addData == null)
                {
                    // Reading AddData before any assignment allocates a buffer of the header
                    // field's size and makes it the current extra data.
                    _addData = new byte[NcplcChanConfigAddDataSizeInBytes];
                }
                return _addData;
            }
            set
            {
                try
                {
                    if (LabObjUtilites.ArrayEquals(value, _addData))
                        return;

                    if (value == null)
                    {
                        _addData = null;
                        return;
                    }

                    // Over-long arrays are ignored, and the previous extra data stays.
                    if (value.Length > (GetMaxAddDataSize() - DescriptionSize))
                        return;

                    _addData = value;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);

                    _addData = null;
                }
            }
        }

        public uint AddDataSize
        {
            get
            {
                if (_addData == null)
                    return 0;

                return (uint)_addData.Length;
            }
            set
            {
                // размер не должен превышать "свободного места"
                int newsize = (int)value;
                // Same clamping as at the configuration level: the request is limited to 988 minus
                // the description size, and anything below 0 becomes 0.
                if (newsize > (GetMaxAddDataSize() - DescriptionSize))
                    newsize = (int)(GetMaxAddDataSize() - DescriptionSize);
                if (newsize < 0)
                    newsize = 0;

                int oldsize = 0;
                if (_addData != null)
                    oldsize = _addData.Length;
                if (newsize == oldsize)
                    return;

                if (newsize == 0)
                {
                    _addData = null;
                    return;
                }

                if (_addData == null)
                {
                    _addData = new byte[newsize];
                    return;
                }

                byte[] data = new byte[newsize];

                // Grow or shrink keeps the common prefix of the old buffer; new bytes are zero.
                if (newsize >= oldsize)
                {
                    System.Array.Copy(_addData, data, oldsize);
                }
                else
                {
                    System.Array.Copy(_addData, data, newsize);
                }

                _addData = data;
            }
        }

        public bool SetDescription(byte[] data, int offset, uint size_in_bytes)
        {
            if ((data == null) || (offset < 0) || (data.Length < (offset + size_in_bytes)))
            {
                return false;
            }

            // Room for the description is 988 minus the current extra data. A request above it
            // returns false and leaves the old description.
            int size = (int)(GetMaxAddDataSize() - AddDataSize);
            if (size_in_bytes > size)
                return false;
            if (size_in_bytes == 0)
            {
                descr = null;
                return true;
            }

            try
            {
                descr = new byte[size_in_bytes];
                // Array.Copy takes the count as a length. The earlier bounds test already ensured
                // offset plus size lies inside data.
                System.Array.Copy(data, offset, descr, 0, size_in_bytes);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);

                return false;
            }

            return true;
        }

        public string Description
        {
            get
            {
                try
                {
                    if ((descr == null) || (DescriptionSize <= 0))
                    {
                        return "";
                    }

                    return TextUtilites.GetUnicodeString(descr);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);

                    return "";
                }
            }
            set
            {
                try
                {
                    if ((Description.CompareTo(value)) == 0)
                        return;

                    // An empty string encodes to zero bytes, which clears the description instead
                    // of storing an empty array.
                    byte[] newDescription = Encoding.Unicode.GetBytes(value);
                    if (newDescription.Length == 0)
                    {
                        descr = null;
                        return;
                    }
                    int size = (int)(GetMaxAddDataSize() - AddDataSize);
                    if (size < newDescription.Length)
                        return;
                    descr = newDescription;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    // An exception while setting leaves no description rather than the previous
                    // one.
                    descr = null;
                }
            }
        }

        /// <summary>
        /// Callers get the live buffer, or null when no description is set.
        /// </summary>
        public byte[] GetDescriptionData()
        {
            return descr;
        }

        public uint DescriptionSize
        {
            get
            {
                if (descr == null)
                    return 0;

                return (uint)descr.Length;
            }
        }
    }
    /// <summary>
    /// Command level of the tree. The first AddData buffer starts at DrvSlotAddDataSize bytes, and
    /// the same 988-byte budget is shared with the description.
    /// </summary>
    public class NcPlcMCommandHeader
    {
        //	Размер этой структуры - чтобы можно было сравнивать версии
        public uint Uint32SizeOfStruct;
        //	имя команды указанное программистом, char
        public string UserName;

        public uint NcMCommandCfgIndex;
        public uint NcMCommandNumber;

        public uint IntParamsCount;
        public IpdIntParams NcMCommandsParamsInt;

        public uint FloatParamsCount;
        public IpdFloatParams NcMCommandsParamsFloat;

        //	Номер команды. NcInterfaceMCommand.h enum NcPlcInterfaceMCommandList
        public uint PlcMCommandNumber;

        //	Номер команды из файла конфиругации ПЛК - ALL_CHANNELS_COMMAND_NUM = 0xffffffffffffffff для всех команд
        public uint ChanNumber;

        //	Таймаут выполнения - время отведенное на выполнение команды. 
        public uint TimeOutToWait;

        public uint DrvSlotAddDataSize;
        public uint DrvSlotDescrDataSize;

        //	ид команды
        public uint PlcMCommandConfNumber;

        //	резервные
        public uint Uint32CommandReserve1;
        public uint Uint32CommandReserve2;
        public uint Uint32CommandReserve3;
        public uint Uint32CommandReserve4;

        private static readonly int SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C = 1024;

        /// <summary>
        /// The limit does not depend on any field, so every command header has the same 988-byte
        /// budget.
        /// </summary>
        public uint GetMaxAddDataSize()
        {
            //	Доп. данные  = NcplcMcommandsConfigAddDataSizeInBytes доп. данные ячеек  + NcplcMcommandsConfigDescrSizeInBytes размер описания
            int sh = 36;
            if (sh >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
                return 0;
            else
                return (uint)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - sh);
        }

        private byte[] _addData = null;

        private byte[] descr = null;

        /// <summary>
        /// Sums a fixed part and 4 bytes for every int and float parameter slot allowed by
        /// PcNcConstants. The fixed part is 144 + 28 + 16 = 188, so the result is 188 + 4 × (int
        /// slots + float slots). It does not count extra data or description.
        /// </summary>
        public static int getDataLenght()
        {
            return    144 + (int)PcNcConstants.MaxIpdCycleIntParamCount_C * 4 + 4 + 
                (int)PcNcConstants.MaxIpdCycleFloatParamCount_C * 4 + 4 + 4 + 4 + 4 + 4 + 4 + 16;
        }

        public int FreeExtraDataSize
        {
            get
            {
                return (int)(GetMaxAddDataSize() - DescriptionSize);
            }
        }

        public byte[] AddData
        {
            get
            {
                if (_addData == null)
                {
                    // DrvSlotAddDataSize only sizes this first buffer; later changes to the field
                    // do not resize an existing one.
                    _addData = new byte[DrvSlotAddDataSize];
                }
                return _addData;
            }
            set
            {
                try
                {
                    if (LabObjUtilites.ArrayEquals(value, _addData))
                        return;

                    if (value == null)
                    {
                        _addData = null;
                        return;
                    }

                    // The array must fit beside the current description, or it is ignored.
                    if (value.Length > (GetMaxAddDataSize() - DescriptionSize))
                        return;

                    _addData = value;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);

                    _addData = null;
                }
            }
        }

        public uint AddDataSize
        {
            get
            {
                if (_addData == null)
                    return 0;

                return (uint)_addData.Length;
            }
            set
            {
                // размер не должен превышать "свободного места"
                int newsize = (int)value;
                // Requests are limited to the room left by the description, so growing extra data
                // can never push the description out.
                if (newsize > (GetMaxAddDataSize() - DescriptionSize))
                    newsize = (int)(GetMaxAddDataSize() - DescriptionSize);
                if (newsize < 0)
                    newsize = 0;

                int oldsize = 0;
                if (_addData != null)
                    oldsize = _addData.Length;
                if (newsize == oldsize)
                    return;

                if (newsize == 0)
                {
                    _addData = null;
                    return;
                }

                if (_addData == null)
                {
                    _addData = new byte[newsize];
                    return;
                }

                byte[] data = new byte[newsize];

                // The old bytes up to the smaller of the two sizes are copied, and the new array
                // replaces the old one.
                if (newsize >= oldsize)
                {
                    System.Array.Copy(_addData, data, oldsize);
                }
                else
                {
                    System.Array.Copy(_addData, data, newsize);
                }

                _addData = data;
            }
        }

        public bool SetDescription(byte[] data, int offset, uint size_in_bytes)
        {
            if ((data == null) || (offset < 0) || (data.Length < (offset + size_in_bytes)))
            {
                return false;
            }

            // Room is 988 minus the extra data. With 500 bytes of extra data, a 489-byte
            // description is rejected and a 488-byte one fits.
            int size = (int)(GetMaxAddDataSize() - AddDataSize);
            if (size_in_bytes > size)
                return false;
            if (size_in_bytes == 0)
            {
                descr = null;
                return true;
            }

            try
            {
                descr = new byte[size_in_bytes];
                System.Array.Copy(data, offset, descr, 0, size_in_bytes);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);

                return false;
            }

            return true;
        }

        public string Description
        {
            get
            {
                try
                {
                    if ((descr == null) || (DescriptionSize <= 0))
                    {
                        return "";
                    }

                    return TextUtilites.GetUnicodeString(descr);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);

                    return "";
                }
            }
            set
            {
                try
                {
                    // Assigning the current text again returns early, so the stored buffer is not
                    // replaced.
                    if ((Description.CompareTo(value)) == 0)
                        return;

                    byte[] newDescription = Encoding.Unicode.GetBytes(value);
                    if (newDescription.Length == 0)
                    {
                        descr = null;
                        return;
                    }
                    int size = (int)(GetMaxAddDataSize() - AddDataSize);
                    // An encoded text longer than the free room is ignored, keeping the previous
                    // description.
                    if (size < newDescription.Length)
                        return;
                    descr = newDescription;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    descr = null;
                }
            }
        }

        /// <summary>
        /// Exposes the raw UTF-16 bytes, suitable for a later SetDescription call on another
        /// header.
        /// </summary>
        public byte[] GetDescriptionData()
        {
            return descr;
        }

        public uint DescriptionSize
        {
            get
            {
                if (descr == null)
                    return 0;

                return (uint)descr.Length;
            }
        }
    }

}
