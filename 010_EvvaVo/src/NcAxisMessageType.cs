using System;

namespace EvvaVo
{
    /// <summary>
    /// Тип данных сообщений по оси.
    /// </summary>
    /// 
    [Flags]
    public enum NcAxisMessageType:ushort
    {
        /// <summary>
        /// Не известно.
        /// </summary>
        /// 
        Unknown = 0x0000,

        /// <summary>
        /// Фактическое положение оси.
        /// </summary>
        /// 
        ActAxPos = 0x0001,

        /// <summary>
        /// Командное положение оси.
        /// </summary>
        /// 
        EndAxPos = 0x0002,

        /// <summary>
        /// Фактическая скорость оси.
        /// </summary>
        /// 
        ActAxVel = 0x0003,

        /// <summary>
        /// Командная скорость оси.
        /// </summary>
        /// 
        EndAxVel = 0x0004,

        /// <summary>
        /// Фактическое ускорение оси.
        /// </summary>
        /// 
        ActAxAcc = 0x0005,
       
        /// <summary>
        /// Состяние перемещения оси.
        /// </summary>
        /// 
        AxMotionState = 0x0006,

        /// <summary>
        /// Фактическое положение оси.
        /// </summary>
        /// 
        DrAxPos = 0x0007,

        /// <summary>
        /// Фактическое положение энкодера.
        /// </summary>
        /// 
        EncAxPos = 0x0008,

        /// <summary>
        /// Фактическое скорость оси.
        /// </summary>
        /// 
        DrAxVel = 0x0009,

        /// <summary>
        /// Данные зеркала F242.
        /// </summary>
        ///
        AxRefData = 0x000A,

        /// <summary>
        /// Тип перемещения оси.
        /// </summary>
        AxMotionType = 0x000B
    }
}
