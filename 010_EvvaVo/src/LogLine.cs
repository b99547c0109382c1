namespace EvvaVo
{
    /// <summary>
    /// Запись диагностического журнала ЧПУ: 512 байт ASCII, поля разделены ';'.
    /// </summary>
    public static class LogLine
    {
        /// <summary>
        /// Номера полей записи: время (мкс, hex), номер строки, канал, ось, привод, значение, текст.
        /// </summary>
        public enum Fields
        {
            dt = 0,
            _cln,
            _chan,
            _ax,
            _dr,
            _value,
            _str,
        }
    }
}
