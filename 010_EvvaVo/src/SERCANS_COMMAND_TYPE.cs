namespace EvvaVo
{
    /// <summary>
    /// Способ выполнения процедурной команды SERCOS (байт в NcDriverSercansData).
    /// </summary>
    public enum SERCANS_COMMAND_TYPE : byte
    {
        AUTO = 0,            // установить, дождаться окончания и снять
        SET = 1,             // только установить
        START_PROCEDURE = 2, // запустить
        END_PROCEDURE = 3    // снять
    }
}
