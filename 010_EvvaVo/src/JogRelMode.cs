using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Режим дельта перемещения.
    /// </summary>
    /// 
    public enum JogRelMode : byte
    {
        /// <summary>
        /// Относительно текущей командной позиции.
        /// </summary>
        /// 
        [Description("Относительно текущей командной позиции")]
        RelCurCmdPos = 0x00,

        /// <summary>
        /// Относительно последней командной позиции.
        /// </summary>
        /// 
        [Description("Относительно последней командной позиции")]
        RelLastCmdPos = 0x01
    }
}
