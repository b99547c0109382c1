namespace EvvaVo
{
    /// <summary>
    /// Источник данных PID области рассогласования (RPI_PID_delta_src_cmd/cur).
    /// </summary>
    public enum RegSrcTypes
    {
        Null = 0 // нет (реальная дельта)
    }
}
