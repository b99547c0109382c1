using System;

namespace EvvaVo
{
    /// <summary>
    /// Состояния кнопок.
    /// </summary>
    [Flags]
    public enum KeyStateFlags : byte
    {
        /// <summary>
        /// Пустое состояние.
        /// </summary>
        /// 
        Empty = 0x00,

        /// <summary>
        /// Кнопка нажата.
        /// </summary>
        /// 
        Pressed = 0x01,

        /// <summary>
        /// Кнопка не подсвечена.
        /// <para>На переменной должно быть: нажата = 1, была нажата = 1, не подсвечена = 0.</para>
        /// </summary>
        /// 
        WasPressed = 0x02,

        /// <summary>
        /// Кнопка запрещена.
        /// </summary>
        Disabled = 0x04,

        /// <summary>
        /// Кнопка подсвечена.
        /// <para>На переменной должно быть: нажата = 1, была нажата = 1, подсвечена = 1.</para>
        /// </summary>
        /// 
        Highlighted = 0xF0
    }
}
