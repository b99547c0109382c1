using EvvaVo;

namespace EvvaVo
{
    /// <summary>
    /// Access to PLC memory areas selected by an addressing-type string. Every read and write
    /// returns an ErrorCodes value, and the ref or out argument should be treated as valid only on
    /// success. GetLastError gives the text of the most recent failure. GetData takes unsigned
    /// index and length, while the other accessors take signed indices.
    /// </summary>
    public interface IPlcMemoryWrapper
    {
        /// <summary>
        /// Метод инициализации.
        /// </summary>
        ErrorCodes Init(AbstractServer abstractServer);

        /// <summary>
        /// Получить ошибку.
        /// </summary>
        /// <returns>Описание ошибки.</returns>
        string GetLastError();

        /// <summary>
        /// Чтение бита.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="byteIndex">Индекс байта M-области памяти</param>
        /// <param name="bitIndex">Индекс бита M-области памяти</param>
        /// <param name="bitVal">Значение чтения.</param>
        /// <returns>Код ошибки.</returns>
        ErrorCodes GetBit(string addressingType, int byteIndex, int bitIndex, ref bool bitVal);

        /// <summary>
        /// Чтение байта.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="byteIndex">Индекс байта памяти.</param>
        /// <param name="byteVal">Значение чтения.</param>
        /// <returns>Код ошибки.</returns>
        ErrorCodes GetByte(string addressingType, int byteIndex, ref byte byteVal);

        /// <summary>
        /// Чтение 2-х байт.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="index">Базовый индекс памяти.</param>
        /// <param name="wordVal">Значение чтения.</param>
        /// <returns>Код ошибки.</returns>
        ErrorCodes GetWord(string addressingType, int index, ref ushort wordVal);

        /// <summary>
        /// Чтение 4-х байт.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="index">Базовый индекс.</param>
        /// <param name="dwordVal">Значение чтения.</param>
        /// <returns>Код ошибки.</returns>
        ErrorCodes GetDWord(string addressingType, int index, ref uint dwordVal);

        /// <summary>
        /// Чтение данных.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="index">Индекс.</param>
        /// <param name="len">Длина.</param>
        /// <param name="data">Массив.</param>
        ErrorCodes GetData(string addressingType, uint index, uint len, out byte[] data);

        /// <summary>
        /// Запись бита.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="byteIndex">Индекс байта M-области памяти</param>
        /// <param name="bitIndex">Индекс бита M-области памяти</param>
        /// <param name="data">Значение записи.</param>
        /// <returns>Код ошибки.</returns>
        ErrorCodes SetBit(string addressingType, int byteIndex, int bitIndex, bool data);

        /// <summary>
        /// Запись байта.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="byteIndex">Индекс байта памяти.</param>
        /// <param name="data">Значение записи.</param>
        /// <returns>Код ошибки.</returns>
        ErrorCodes SetByte(string addressingType, int byteIndex, byte data);

        /// <summary>
        /// Запись 2-х байт.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="index">Базовый индекс памяти.</param>
        /// <param name="wordVal">Значение записи.</param>
        /// <returns>Код ошибки.</returns>
        ErrorCodes SetWord(string addressingType, int index, ushort wordVal);

        /// <summary>
        /// Запись 4-х байт.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="index">Базовый индекс.</param>
        /// <param name="dwordVal">Значение записи.</param>
        /// <returns>Код ошибки.</returns>
        ErrorCodes SetDWord(string addressingType, int index, uint dwordVal);

        /// <summary>
        /// Загрузка описания для переменной.
        /// </summary>
        /// <param name="addressingType">Тип адресации.</param>
        /// <param name="index">Индекс.</param>
        /// <param name="dataFormat">Тип данных.</param>
        /// <param name="bitIndex">Индекс бита.</param>
        /// <param name="flagsData">Данные о наличии описания для переменной.</param>
        PlcVarDescription LoadDescription(string dataFormat, string addressingType, int index, uint bitIndex, byte flagsData);

        /// <summary>
        /// Toggles the variable identified by format, area, index and bit. The same five arguments
        /// as LoadDescription select it, and flagsData carries the description-presence flags for
        /// that variable.
        /// </summary>
        bool ActivateDeactivateVarialbe(string dataFormat, string addressingType, int index, uint bitIndex, byte flagsData);

        /// <summary>
        /// Writes a raw byte value to the attached variable selected by the same five arguments.
        /// The value array is expected to match the size implied by dataFormat.
        /// </summary>
        bool WriteAttachedVarialbe(string dataFormat, string addressingType, int index, uint bitIndex, byte flagsData, byte[] value);
    }
}
