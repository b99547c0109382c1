using System;
using System.Linq;

namespace EvvaVo
{
    /// <summary>
    /// Contract for reading and writing PLC memory by area code and byte index; every method
    /// reports failure through ErrorCodes or false, and a text for the last failure is kept for
    /// GetLastError.
    /// </summary>
    public interface IPlcMemoryWrapper
    {
        /// <summary>
        /// Init smth.
        /// </summary>
        /// <param name="abstractServer"></param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes Init(AbstractServer abstractServer);

        /// <summary>
        /// Return last occured error
        /// </summary>
        /// <returns>Error description string</returns>
        string GetLastError();

        /// <summary>
        /// Get bool value from specified address
        /// </summary>
        /// <param name="addressingType">Addressing type is one of AddressingType class</param>
        /// <param name="byteIndex">Address to read (in byte)</param>
        /// <param name="bitIndex">Number of bit to get</param>
        /// <param name="bitVal">Bit value</param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes GetBit(string addressingType, int byteIndex, int bitIndex, ref bool bitVal);

        /// <summary>
        /// Get byte value from specified address
        /// </summary>
        /// <param name="addressingType">Addressing type is one of AddressingType class</param>
        /// <param name="byteIndex">Index of byte to read</param>
        /// <param name="byteVal">Variable for storing received byte value.</param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes GetByte(string addressingType, int byteIndex, ref byte byteVal);

        /// <summary>
        /// Get word value (16 bits) from specified address
        /// </summary>
        /// <param name="addressingType">Addressing type is one of AddressingType class</param>
        /// <param name="index">Address to read (in byte)</param>
        /// <param name="wordVal">Variable for storing received word value </param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes GetWord(string addressingType, int index, ref UInt16 wordVal);

        /// <summary>
        /// Get double word value (32 bits) from specified address
        /// </summary>
        /// <param name="addressingType">Addressing type is one of AddressingType class</param>
        /// <param name="index">Address to read (in byte)</param>
        /// <param name="dwordVal">Variable for storing received double word value</param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes GetDWord(string addressingType, int index, ref UInt32 dwordVal);

        /// <summary>
        /// Get data from specified address
        /// </summary>
        /// <param name="addressingType">Addressing type is one of AddressingType class</param>
        /// <param name="index">Index to start reading. index+len_of_data must be less then the upper bound of PLC memory</param>
        /// <param name="len">Length of data in bytes</param>
        /// <param name="data">Data to read</param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes GetData(string addressingType, UInt32 index, UInt32 len, out byte[] data);
        
        
        /// <summary>
        /// Set bool value to specified address
        /// </summary>
        /// <param name="addressingType">Addressing type is one of AddressingType class</param>
        /// <param name="byteIndex">Address to update (in bytes) </param>
        /// <param name="bitIndex">Number of bit to set</param>
        /// <param name="data">Bit value</param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes SetBit(string addressingType, int byteIndex, int bitIndex, bool data);
       
        /// <summary>
        /// Set byte value to specified address
        /// </summary>
        /// <param name="addressingType">Addressing type is one of AddressingType class</param>
        /// <param name="byteIndex">Address to update (in bytes)</param>
        /// <param name="data">Byte value</param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes SetByte(string addressingType, int byteIndex, byte data);

        /// <summary>
        /// Set word value (16 bits) to specified address
        /// </summary>
        /// <param name="addressingType">Addressing type is one of AddressingType class</param>
        /// <param name="index">Address to update (in bytes)</param>
        /// <param name="wordVal">Word value</param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes SetWord(string addressingType, int index, UInt16 wordVal);
        
        /// <summary>
        /// Set double word value (32 bits) to specified address
        /// </summary>
        /// <param name="addressingType">Addressing type is one of AddressingType class</param>
        /// <param name="index">Address to update (in bytes)</param>
        /// <param name="dwordVal">Double word value</param>
        /// <returns>ErrorCodes</returns>
        ErrorCodes SetDWord(string addressingType, int index, UInt32 dwordVal);


        /// <summary>
        /// Записывает данные связанной переменной
        /// </summary>
        bool WriteAttachedVarialbe(string dataFormat, string addresingType, int index, uint bitIndex, byte flagsData, byte[] value);

        /// <summary>
        /// Выполняет активацию деактивацию связанной переменной
        /// </summary>
        bool ActivateDeactivateVarialbe(string dataFormat, string addresingType, int index, uint bitIndex, byte flagsData);

        /// <summary>
        /// Выполняет загрузку описаний переменных
        /// </summary>
        PlcVarDescription LoadDescription(string dataFormat, string addresingType, int index, uint bitIndex, byte flagsData);

    }
}
