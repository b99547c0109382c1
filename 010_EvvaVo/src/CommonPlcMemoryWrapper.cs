/*
 * Reads and writes bits, bytes, words, double words and raw blocks in the NC kernel's common PLC
 * memory, and sends attached-variable requests to it. Init must run first: it stores the server
 * and fetches the memory layout. GetMemoryRange maps each addressing-type string onto an offset
 * and size from that layout. The typed accessors check an area-relative index against that size,
 * add the area offset, and call the server's common-memory read or write. The three
 * attached-variable methods build one fixed-layout packet and pass it through HandleXdata, and
 * most failures record a message for GetLastError.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace EvvaVo
{
    public class CommonPlcMemoryWrapper : IPlcMemoryWrapper
    {
        #region Fields

        /// <summary>
        /// Server set by Init; every read, write and request goes through its NcFunctions, and each
        /// method checks for null before using it.
        /// </summary>
        private AbstractServer _server = null;
        /// <summary>
        /// Memory layout fetched in Init; while it is null, GetMemoryRange fails, so every accessor
        /// fails too.
        /// </summary>
        private CommonPlcMemInfoData _commonPlcMemoryInfo = null;
        /// <summary>
        /// Place values for assembling integers from bytes: 0x100, 0x10000 and 0x1000000 are the
        /// weights of bytes 1, 2 and 3 in GetWord and GetDWord.
        /// </summary>
        protected static readonly uint MAX_BYTE_VALUE = 0x100;
        protected static readonly uint MAX_TWO_BYTES_VALUE = 0x10000;
        protected static readonly uint MAX_THREE_BYTES_VALUE = 0x1000000;
        /// <summary>
        /// Message of the last failure that recorded one; it starts empty and is never cleared on
        /// success.
        /// </summary>
        private string _stError = string.Empty;

        /// <summary>
        /// Номер команды для загрузки описания переменной.
        /// </summary>
        private readonly uint _loadDescCommandNumber = 80;

        /// <summary>
        /// Номер команды для активации деактивации переменной.
        /// </summary>
        private readonly uint _activateDeactivateVar = 82;

        /// <summary>
        /// Номер команды для записи связанной переменной.
        /// </summary>
        private readonly uint _vrireAttachedVariable = 83;

        #endregion


        /// <summary>
        /// Stores the server and asks it for the layout, returning GenericError for a null server
        /// and otherwise the server's own code. Must succeed before any other call, since each
        /// accessor and request method goes through GetMemoryRange, which needs the layout.
        /// </summary>
        public ErrorCodes Init(AbstractServer abstractServer)
        {
            ErrorCodes error = ErrorCodes.GenericError;
            _server = abstractServer;
            
            if (_server != null)
            {
                error = _server.NcFunctions.GetCommonPlcMemInfo(out _commonPlcMemoryInfo);
            }
            return error;
        }

        /// <summary>
        /// The text can be stale, because successful calls and failures that record nothing leave
        /// the previous message in place.
        /// </summary>
        public string GetLastError()
        {
            return _stError;
        }

        /// <summary>
        /// Reads one byte at the area-relative byteIndex and extracts bit bitIndex, with 0 as the
        /// least significant bit. On failure bitVal is left as the caller passed it.
        /// </summary>
        public ErrorCodes GetBit(string addressingType, int byteIndex, int bitIndex, ref bool bitVal)
        {
            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }           

            // byteIndex counts from the start of the area; with an area size of 16, indices up to
            // 15 pass.
            if (byteIndex >= memorySize)
            {
                _stError = "Значение индекса выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }
            
            if (bitIndex < 0 || bitIndex > 7)
            {
                _stError = "Значение индекса бита выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            if (null == _server)
            {
                _stError = "Не возможно подключиться к ядру системы ЧПУ.";
                return ErrorCodes.GenericError;
            }

            // The absolute address is the area offset plus the relative index; for example, offset
            // 200 and byteIndex 5 give address 205.
            UInt32 memoryIndex = (uint)byteIndex + memoryOffset;

            
            byte[] data = null;

            if (_server.NcFunctions.GetCommonPlcMemData(memoryIndex, 1, out data) != ErrorCodes.NoError)
            {
                _stError = "Не удалось получить данные.";
                return ErrorCodes.GenericError;
            }

            // The single byte returned by the server holds the bit.
            return GetBitInByte(data[0], bitIndex, ref bitVal);
        }

        /// <summary>
        /// Tests one bit of inByte; it is called only from GetBit, after the same range check has
        /// already run there.
        /// </summary>
        private ErrorCodes GetBitInByte(byte inByte, int index, ref bool bitVal)
        {
            if (index < 0 || index > 7)
            {
                _stError = "Значение индекса бита выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            // Math.Pow returns a double that is cast to the mask; index 3 gives 8 (0b00001000), so
            // any nonzero AND result means the bit is set.
            byte mask = (byte)Math.Pow(2, index);

            if ((inByte & mask) > 0)
            {
                bitVal = true;                
            }
            else
            {
                bitVal = false;
            }
            return ErrorCodes.NoError;

        }

        /// <summary>
        /// Reads one byte at an area-relative index. SetBit uses it as the read half of its
        /// read-modify-write.
        /// </summary>
        public ErrorCodes GetByte(string addressingType, int byteIndex, ref byte byteVal)
        {
            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            if (byteIndex >= memorySize)
            {
                _stError = "Значение индекса выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            if (null == _server)
            {
                _stError = "Не возможно подключиться к ядру системы ЧПУ.";
                return ErrorCodes.GenericError;
            }

            UInt32 memoryIndex = (uint)byteIndex + memoryOffset;

            byte[] data = null;

            if (_server.NcFunctions.GetCommonPlcMemData(memoryIndex, 1, out data) != ErrorCodes.NoError)
            {
                _stError = "Не удалось получить данные.";
                return ErrorCodes.GenericError;
            }

            byteVal = data[0];

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads two bytes starting at the area-relative index and combines them low byte first.
        /// </summary>
        public ErrorCodes GetWord(string addressingType, int index, ref UInt16 wordVal)
        {
            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            if (index >= memorySize)
            {
                _stError = "Значение индекса выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }
                       
            
            // The word's second byte must also lie inside the area: with size 10, index 8 reads
            // bytes 8 and 9, while index 9 fails here with the word message.
            if ((index + 1) >= memorySize)
            {
                _stError = "Индекс слова выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            if (null == _server)
            {
                _stError = "Не возможно подключиться к ядру системы ЧПУ.";
                return ErrorCodes.GenericError;
            }

            UInt32 memoryIndex = (uint)index + memoryOffset;

            byte[] data = null;
            if (_server.NcFunctions.GetCommonPlcMemData(memoryIndex, 2, out data) != ErrorCodes.NoError)
            {
                _stError = "Не удалось получить данные.";
                return ErrorCodes.GenericError;
            }

            // Low byte first: bytes 0x34, 0x12 give 0x12 * 0x100 + 0x34 = 0x1234.
            wordVal = (UInt16)((data[1] * MAX_BYTE_VALUE) + data[0]);

            return ErrorCodes.NoError; 
        }

        /// <summary>
        /// Returns len bytes from the area-relative index in an array supplied by the server; data
        /// is null after any check fails.
        /// </summary>
        public ErrorCodes GetData(string addressingType, uint index, uint len, out byte[] data)
        {
            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;
            data = null; 

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            // Both the start and the end must lie inside the area. With size 10, index 8 and len 2
            // pass (end 10), but len 3 fails; len 0 with a valid index passes and requests zero
            // bytes.
            if(index >= memorySize || (index + len) > memorySize)
            {
                _stError = "Значение индекса выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            if (null == _server)
            {
                _stError = "Не возможно подключиться к ядру системы ЧПУ.";
                return ErrorCodes.GenericError;
            }

            UInt32 memoryIndex = (uint)index + memoryOffset;

            if (_server.NcFunctions.GetCommonPlcMemData(memoryIndex, len, out data) != ErrorCodes.NoError)
            {
                _stError = "Не удалось получить данные.";
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;

        }


        /// <summary>
        /// Reads four bytes starting at the area-relative index and combines them low byte first
        /// into a 32-bit value.
        /// </summary>
        public ErrorCodes GetDWord(string addressingType, int index, ref UInt32 dwordVal)
        {
            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            if (index >= memorySize)
            {
                _stError = "Значение индекса выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }


            // All four bytes must be inside the area: with size 10, index 6 reads bytes 6 to 9,
            // and index 7 fails.
            if ((index +3) >= memorySize)
            {
                _stError = "Индекс двойного слова выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            if (null == _server)
            {
                _stError = "Не возможно подключиться к ядру системы ЧПУ.";
                return ErrorCodes.GenericError;
            }

            UInt32 memoryIndex = (uint)index + memoryOffset;

            byte[] data = null;
            if (_server.NcFunctions.GetCommonPlcMemData(memoryIndex, 4, out data) != ErrorCodes.NoError)
            {
                _stError = "Не удалось получить данные.";
                return ErrorCodes.GenericError;
            }
                        
            // Bytes 0x78, 0x56, 0x34, 0x12 give 0x12 * 0x1000000 + 0x34 * 0x10000 + 0x56 * 0x100 +
            // 0x78 = 0x12345678.
            dwordVal = ((uint)data[3] * MAX_THREE_BYTES_VALUE) + ((uint)data[2] * MAX_TWO_BYTES_VALUE) + ((uint)data[1] * MAX_BYTE_VALUE) + data[0];

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Read-modify-write: GetByte reads the byte, SetBitInByte changes one bit, and SetByte
        /// writes the whole byte back, so the other seven bits are rewritten with the values just
        /// read. A failure at any step returns before anything is written.
        /// </summary>
        public ErrorCodes SetBit(string addressingType, int byteIndex, int bitIndex, bool data)
        {
            byte byteOfset = 0;

            if (GetByte(addressingType, byteIndex, ref byteOfset) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            if (SetBitInByte(ref byteOfset, data, bitIndex) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            // The write result comes straight from SetByte, so its bounds checks run a second
            // time.
            return SetByte(addressingType, byteIndex, byteOfset);


        }

        /// <summary>
        /// Changes one bit of byteValue in place, with bit 0 as the least significant; the byte is
        /// left unchanged when bitIndex is outside 0 to 7.
        /// </summary>
        private ErrorCodes SetBitInByte(ref byte byteValue, bool bitValue, int bitIndex)
        {
            if (bitIndex < 0 || bitIndex > 7)
            {
                _stError = "Значение индекса бита выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            byte mask = 0;


            if (bitValue == true)
            {
                // Setting ORs in the bit's mask; for example, 0x05 with bit 1 becomes 0x07.
                mask = (byte)(1 << bitIndex);
                byteValue = (byte)(byteValue | mask);
            }
            else
            {
                // Clearing ANDs with the inverted mask: bit 3 gives 255 - 8 = 247 (0xF7), so 0x0F
                // becomes 0x07.
                mask = (byte)(255 - (1 << bitIndex));
                byteValue = (byte)(byteValue & mask);
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes one byte at the area-relative index. The server's code is returned as is, and no
        /// message is stored when the write itself fails.
        /// </summary>
        public ErrorCodes SetByte(string addressingType, int byteIndex, byte data)
        {
            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            if (byteIndex >= memorySize)
            {
                _stError = "Значение индекса выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            if (null == _server)
            {
                _stError = "Не возможно подключиться к ядру системы ЧПУ.";
                return ErrorCodes.GenericError;
            }

            UInt32 memoryIndex = (uint)byteIndex + memoryOffset;

            byte[] newData = new byte[1] { data };

            return _server.NcFunctions.SetCommonPlcMemData(memoryIndex, (UInt32)(newData.Length), newData);
        }

        /// <summary>
        /// Writes two bytes at the area-relative index, with the same bounds rule as GetWord.
        /// </summary>
        public ErrorCodes SetWord(string addressingType, int index, UInt16 wordVal)
        {
            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            if (index >= memorySize)
            {
                _stError = "Значение индекса выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }


            if ((index + 1) >= memorySize)
            {
                _stError = "Индекс слова выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            if (null == _server)
            {
                _stError = "Не возможно подключиться к ядру системы ЧПУ.";
                return ErrorCodes.GenericError;
            }

            UInt32 memoryIndex = (uint)index + memoryOffset;

            // BitConverter uses host byte order; on a little-endian host this puts the low byte
            // first, the order GetWord reads back.
            byte[] newData = BitConverter.GetBytes(wordVal);

            return _server.NcFunctions.SetCommonPlcMemData(memoryIndex, (UInt32)(newData.Length), newData);
        }

        

        /// <summary>
        /// Writes four bytes at the area-relative index, with the same bounds rule as GetDWord.
        /// </summary>
        public ErrorCodes SetDWord(string addressingType, int index, UInt32 dwordVal)
        {
            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            if (index >= memorySize)
            {
                _stError = "Значение индекса выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }


            if ((index + 3) >= memorySize)
            {
                _stError = "Индекс двойного слова выходит за пределы области памяти.";
                return ErrorCodes.GenericError;
            }

            if (null == _server)
            {
                _stError = "Не возможно подключиться к ядру системы ЧПУ.";
                return ErrorCodes.GenericError;
            }

            UInt32 memoryIndex = (uint)index + memoryOffset;

            // On a little-endian host, 0x12345678 is written as 0x78, 0x56, 0x34, 0x12, which
            // GetDWord reassembles to the same value.
            byte[] newData = BitConverter.GetBytes(dwordVal);

           return _server.NcFunctions.SetCommonPlcMemData(memoryIndex, (UInt32)(newData.Length), newData);
        }

        /// <summary>
        /// Maps an addressing-type code to the offset and size of its area in common memory. Codes
        /// are compared by string value, and null, empty or unknown codes fail with a message.
        /// </summary>
        private ErrorCodes GetMemoryRange(string addressingType, ref UInt32 memoryOffset, ref UInt32 memorySize)
        {
            if (string.IsNullOrEmpty(addressingType))
            {
                _stError = "Формат переменной задан неверно.";
                return ErrorCodes.GenericError;
            }

            if (null == _commonPlcMemoryInfo)
            {
                _stError = "Невозможно определить границы области памяти.";
                return ErrorCodes.GenericError;
            }

            if (AddressingType.Inputs == addressingType) // Входные переменные
            {
                memoryOffset = _commonPlcMemoryInfo.InputsMemOffset;
                memorySize = _commonPlcMemoryInfo.InputsMemSize;
            }
            else if (AddressingType.Outputs == addressingType) // Выходные переменные
            {
                memoryOffset = _commonPlcMemoryInfo.OutputsMemOffset;
                memorySize = _commonPlcMemoryInfo.OutputsMemSize;
            }
            else if (AddressingType.Marks == addressingType) // Переменные общей памяти - результаты расчета на ПЛК 
            {
                // Marks (M) use the SoftPlc region, while MemorySoftPlc (MS) uses the internal
                // region.
                memoryOffset = _commonPlcMemoryInfo.SoftPlcMemOffset;
                memorySize = _commonPlcMemoryInfo.SoftPlcMemSize;
            }
            else if (AddressingType.MemorySoftPlc == addressingType) // Память для программ внутренних задач, данные скоммпилированной программы PLC
            {
                memoryOffset = _commonPlcMemoryInfo.InternalPlcMemOffset;
                memorySize = _commonPlcMemoryInfo.InternalPlcMemSize;
            }
            else if (AddressingType.AllMemoryCPM == addressingType) // Вся память ЦПМ (необходимо, чтобы в двоичном формате программ приложения данные, входящие в данную область, оказались непрерывными)
            {
                // MZ starts at the same offset as M but takes the size of the whole common memory.
                memoryOffset = _commonPlcMemoryInfo.SoftPlcMemOffset;
                memorySize = _commonPlcMemoryInfo.CommonPlcMemSize;
            }
            else
            {
                _stError = "Область памяти задана не верно.";
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        #region Методы работы со связанными переменными
        /// <summary>
        /// Builds a packet with command number 83 plus the value bytes, and sends it with
        /// HandleXdata. Returns true only when that call reports NoError; the early returns store
        /// no message, except the one recorded by GetMemoryRange.
        /// </summary>
        public bool WriteAttachedVarialbe(string dataFormat, string addressingType, int index, UInt32 bitIndex, byte flagsData, byte[] value)
        {
            UInt32 fullSize = 0;
            // Bit sets the size field to 1, and Byte, Word and DoubleWord set it to 8; any other
            // format, null included, leaves 0 and is rejected below.
            if (dataFormat == DataFormat.Bit)
            {
                fullSize = 1;
            }
            else if (dataFormat == DataFormat.Byte)
            {
                fullSize = 8;
            }
            else if (dataFormat == DataFormat.Word)
            {
                fullSize = 8;
            }
            else if (dataFormat == DataFormat.DoubleWord)
            {
                fullSize = 8;
            }
            if (dataFormat == DataFormat.Bit)
            {
                if (bitIndex < 0 || bitIndex > 7) //Значение индекса бита выходит за пределы области памяти.
                {
                    return false;
                }
            }

            // Non-bit formats always send bit index 0, whatever the caller passed.
            if (dataFormat != DataFormat.Bit)
            {
                bitIndex = 0;
            }

            if (fullSize <= 0)
            {
                return false;
            }


            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return false;
            }

            if (index >= memorySize)
            {
                //Значение индекса выходит за пределы области памяти.
                return false;
            }

            // Like the typed accessors, the packet carries the absolute address, that is, the area
            // offset plus the relative index.
            UInt32 memoryIndex = (uint)index + memoryOffset;
            int offset = 0;

            //Расcчитываем свободный объем памяти в буфере.
            NcRequest request = new NcRequest();
            // An empty NcXdata request is built only to measure its header, and the packet gets
            // the rest of the transmit buffer; for a 1024-byte buffer and a 24-byte header, 1000
            // bytes would remain.
            request.SetObjectType_Server(NcServerRequestType.NcXdata);
            request.AutoComplete();

            int freeBuffSize = PcNcConstants.TransmitBufferSize - request.GetSize();
            // A remainder of 4 bytes or fewer cannot hold even the first field.
            if (freeBuffSize <= 4)
            {
                return false;
            }
            if (null == _server)
            {
                return false;
            }

            // Packet layout, with each 4-byte field in BitConverter's host byte order: bytes 0-3
            // hold 25, 4-7 the command number, 8-11 the size field, 12-15 the absolute address,
            // 16-19 the bit index, byte 20 the flags, and value bytes from 21.
            byte[] packet = new byte[freeBuffSize];
            Array.Copy(BitConverter.GetBytes((UInt32)25), 0, packet, 0, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes((UInt32)_vrireAttachedVariable), 0, packet, offset, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes((UInt32)fullSize), 0, packet, offset, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes((UInt32)memoryIndex), 0, packet, offset, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes((UInt32)bitIndex), 0, packet, offset, 4);
            offset += 4;

            packet[offset] = flagsData;
            offset++;

            // Array.Copy throws if value is null or longer than freeBuffSize - 21 bytes; any bytes
            // after the value stay zero.
            Array.Copy(value, 0, packet, offset, value.Length);

            //Размер ответа.
            const int answerSize = 500;


            byte[] recivedPacket = new byte[answerSize];
            uint realBufferSize = 0;
            // The whole freeBuffSize packet is sent, trailing zeros included; the reply bytes and
            // their length are not used.
            ErrorCodes er = _server.NcFunctions.HandleXdata((uint)freeBuffSize, packet, out recivedPacket, out realBufferSize);
            return (ErrorCodes.GenericError != er) && (er == ErrorCodes.NoError);
        }

        /// <summary>
        /// Same checks and packet as WriteAttachedVarialbe, but with command number 82 and no value
        /// bytes; returns true only when HandleXdata reports NoError.
        /// </summary>
        public bool ActivateDeactivateVarialbe(string dataFormat, string addressingType, int index, uint bitIndex, byte flagsData)
        {
            UInt32 fullSize = 0;
            if (dataFormat == DataFormat.Bit)
            {
                fullSize = 1;
            }
            else if (dataFormat == DataFormat.Byte)
            {
                fullSize = 8;
            }
            else if (dataFormat == DataFormat.Word)
            {
                fullSize = 8;
            }
            else if (dataFormat == DataFormat.DoubleWord)
            {
                fullSize = 8;
            }
            if (dataFormat == DataFormat.Bit)
            {
                if (bitIndex < 0 || bitIndex > 7) //Значение индекса бита выходит за пределы области памяти.
                {
                    return false;
                }
            }

            if (dataFormat != DataFormat.Bit)
            {
                bitIndex = 0;
            }

            if (fullSize <= 0)
            {
                return false;
            }


            UInt32 memoryOffset = 0;
            UInt32 memorySize = 0;

            if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
            {
                return false;
            }

            if (index >= memorySize)
            {
                //Значение индекса выходит за пределы области памяти.
                return false;
            }

            UInt32 memoryIndex = (uint)index + memoryOffset;
            int offset = 0;

            //Расcчитываем свободный объем памяти в буфере.
            NcRequest request = new NcRequest();
            request.SetObjectType_Server(NcServerRequestType.NcXdata);
            request.AutoComplete();

            int freeBuffSize = PcNcConstants.TransmitBufferSize - request.GetSize();
            if (freeBuffSize <= 4)
            {
                return false;
            }
            if (null == _server)
            {
                return false;
            }

            byte[] packet = new byte[freeBuffSize];
            Array.Copy(BitConverter.GetBytes((UInt32)25), 0, packet, 0, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes((UInt32)_activateDeactivateVar), 0, packet, offset, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes((UInt32)fullSize), 0, packet, offset, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes((UInt32)memoryIndex), 0, packet, offset, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes((UInt32)bitIndex), 0, packet, offset, 4);
            offset += 4;

            // The offset is not advanced because nothing follows the flags byte; the rest of the
            // packet stays zero.
            packet[offset] = flagsData;

            //Размер ответа.
            const int answerSize = 500;


            byte[] recivedPacket = new byte[answerSize];
            uint realBufferSize = 0;
            ErrorCodes er = _server.NcFunctions.HandleXdata((uint)freeBuffSize, packet, out recivedPacket, out realBufferSize);
            return (ErrorCodes.GenericError != er) && (er == ErrorCodes.NoError);
        }

        /// <summary>
        /// Sends a packet with command number 80 and parses the reply into a PlcVarDescription. On
        /// every failure it returns a new, unfilled description rather than null, so callers cannot
        /// detect failure with a null check.
        /// </summary>
        public PlcVarDescription LoadDescription(string dataFormat, string addressingType, int index, uint bitIndex, byte flagsData)
        {
            PlcVarDescription result = new PlcVarDescription();
            //Проверяем определние формата.
            UInt32 fullSize = 0;
            if (dataFormat == DataFormat.Bit)
            {
                fullSize = 1;
            }
            else if (dataFormat == DataFormat.Byte)
            {
                fullSize = 8;
            }
            else if (dataFormat == DataFormat.Word)
            {
                fullSize = 8;
            }
            else if (dataFormat == DataFormat.DoubleWord)
            {
                fullSize = 8;
            }
            if (dataFormat == DataFormat.Bit)
            {
                if (bitIndex < 0 || bitIndex > 7) //Значение индекса бита выходит за пределы области памяти.
                {
                    return result;
                }
            }

            //Формат переменной определен верно.
            if (fullSize > 0)
            {
                UInt32 memoryOffset = 0;
                UInt32 memorySize = 0;

                if (GetMemoryRange(addressingType, ref memoryOffset, ref memorySize) != ErrorCodes.NoError)
                {
                    return result;
                }

                if (index >= memorySize)
                {
                    //Значение индекса выходит за пределы области памяти.
                    return result;
                }

                UInt32 memoryIndex = (uint)index + memoryOffset;
                int offset = 0;
                
                //Расcчитываем свободный объем памяти в буфере.
                NcRequest request = new NcRequest();
                request.SetObjectType_Server(NcServerRequestType.NcXdata);
                request.AutoComplete();

                // Same sizing as in the other request methods: the request header is subtracted
                // from the transmit buffer.
                int freeBuffSize = PcNcConstants.TransmitBufferSize - request.GetSize();
                if (freeBuffSize <= 4)
                {
                    return result;
                }
                //Создаем запрос.
                byte[] packet = new byte[freeBuffSize];
                Array.Copy(BitConverter.GetBytes((UInt32)25), 0, packet, 0, 4);
                offset += 4;

                Array.Copy(BitConverter.GetBytes((UInt32)_loadDescCommandNumber), 0, packet, offset, 4);
                offset += 4;

                Array.Copy(BitConverter.GetBytes((UInt32)fullSize), 0, packet, offset, 4);
                offset += 4;

                Array.Copy(BitConverter.GetBytes((UInt32)memoryIndex), 0, packet, offset, 4);
                offset += 4;

                Array.Copy(BitConverter.GetBytes((UInt32)bitIndex), 0, packet, offset, 4);
                offset += 4;

                // The packet is fully built before the server check below; when _server is null it
                // is never sent, and the empty result is returned.
                packet[offset] = flagsData;

                //Передаем запрос.
                if (null != _server)
                {
                    //Размер ответа.
                    const int answerSize = 500;

                  
                    byte[] recivedPacket = new byte[answerSize];
                    uint realBufferSize = 0;
                    // The reply buffer is replaced by the out argument, and realBufferSize gives
                    // its valid length.
                    ErrorCodes er = _server.NcFunctions.HandleXdata((uint)freeBuffSize, packet, out recivedPacket, out realBufferSize);
                    //Буфер получен и в нем передано описание.
                    if (ErrorCodes.NoError == er)
                    {
                        if (realBufferSize > 0)
                        {
                            PlcVarDescription plcDesc = new PlcVarDescription();
                            // A parsed description is returned only when the call succeeds, the
                            // reply is non-empty and SetDataFromBuff accepts the bytes; otherwise
                            // control falls through to the unfilled result.
                            if (plcDesc.SetDataFromBuff(recivedPacket, realBufferSize))
                            {
                                return plcDesc;
                            }
                        }
                    }

                }

                
            }
            return result;
        }


#endregion
    }
}
