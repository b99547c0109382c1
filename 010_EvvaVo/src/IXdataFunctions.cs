using System;

namespace EvvaVo
{
    /// <summary>
    /// Simple functions for Xdata
    /// </summary>
    ///
    public interface IXdataFunctions
    {
        /// <summary>
        /// Xdata asynchronous callback
        /// </summary>
        /// 
        event EventHandler<AsyncEventArgs> AsyncXMessage;

        /// <summary>
        /// Работа с ксдата пакетом
        /// </summary>
        /// <param name="send_count">Кол-во байт для записи</param>
        /// <param name="send_data">Данные для записи</param>
        /// <param name="rec_data">Данные чтения</param>
        /// <param name="rec_count">Кол-во байт для чтения</param>
        /// <returns>Код ошибки</returns>
        /// 
        ErrorCodes HandleXdata(uint send_count, byte[] send_data, out byte[] rec_data, out uint rec_count);
    }
}
