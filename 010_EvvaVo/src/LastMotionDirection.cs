using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Направление последнего перемещения.
    /// </summary>
    /// 
    public enum LastMotionDirection : byte
    {
        /// <summary>
        /// Неизвестно.
        /// </summary>
        /// 
        [Description("Не определено")]
        Unknown = 0x00,

        /// <summary>
        /// Влево.
        /// </summary>
        /// 
        [Description("Влево")]
        Left = 0x01,

        /// <summary>
        /// Вправо.
        /// </summary>
        /// 
        [Description("Вправо")]
        Right = 0x02
    }
}
