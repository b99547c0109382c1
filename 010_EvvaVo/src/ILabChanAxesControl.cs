namespace EvvaVo
{
    /// <summary>
    /// Choices for what the channel axes display control shows.
    /// </summary>
    public interface ILabChanAxesControl
    {
        // Элемент 'Канал'
        bool ShowChannel { get; set; }
        // Элемент со строкой формата осей
        bool ShowFormats { get; set; }
        // Элемент со строкой дискреторв
        bool ShowDiscr { get; set; }
        // Элемент с единицами величины координат осей
        bool ShowUnit { get; set; }
        // Элемент со статусом канала
        bool ShowStatus { get; set; }

        // Режим отображения координат осей (Поземная и наземная система координат)
        ChannelAxesShowMode ShowMode { get; set;}
        // Левосторонняя или правосторонняя система координат
        CoordinateSystemType CST { get; set; }

        /// <summary>
        /// Returns a copy, so changes to it do not reach the control's own data.
        /// </summary>
        ChanAxesData GetCloneChanAxesData();
    }
}
