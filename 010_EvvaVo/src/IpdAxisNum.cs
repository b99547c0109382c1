using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Обозначения физических осей (информационный словарь).
    /// </summary>
    /// 
    public enum IpdAxisNum : byte
    {
        /// <summary>
        /// Не задано.
        /// </summary>
        /// 
        [Description("Не задано")]
        NULL = 0x00,

        /// <summary>
        /// Основная ось 1.
        /// </summary>
        [Description("A")]
        A = 0x01,

        /// <summary>
        /// Основная ось 2.
        /// </summary>
        [Description("X")]
        X = 0x02,

        /// <summary>
        /// Основная ось 3.
        /// </summary>
        [Description("Z")]
        Z = 0x03,

        /// <summary>
        /// Основная ось 4.
        /// </summary>
        [Description("Y")]
        Y = 0x04,

        /// <summary>
        /// Поворотная ось 5 x-x.
        /// </summary>
        [Description("B")]
        B = 0x05,

        /// <summary>
        /// Поворотная ось 6 x-x.
        /// </summary>
        [Description("C")]
        C = 0x06,

        /// <summary>
        /// Дополнительная линейная параллельная ось 7 (к X-x).
        /// </summary>
        [Description("D'")]
        D = 0x07, 

        /// <summary>
        /// Поворотная ось 8 A-x и (или) B-x.
        /// </summary>
        [Description("E")]
        E = 0x08,

        /// <summary>
        /// Дополнительная линейная параллельная ось 9 (к X-x).
        /// </summary>
        [Description("X'")]
        X1 = 0x09,

        /// <summary>
        /// Дополнительная линейная параллельная ось 10 (к Y-x).
        /// </summary>
        [Description("Y'")]
        Y1 = 0x0A,

        /// <summary>
        /// Дополнительная линейная параллельная ось 11 (к Z-x).
        /// </summary>
        [Description("P'")]
        P1 = 0x0B,

        /// <summary>
        /// Поворотная ось 12 x-x.
        /// </summary>
        [Description("Q")]
        Q = 0x0C,

        /// <summary>
        /// Поворотная ось 13 x-x.
        /// </summary>
        [Description("R")]
        R = 0x0D,

        /// <summary>
        /// Дополнительная линейная параллельная ось 14 (к X-x).
        /// </summary>
        [Description("U")]
        U = 0x0E,

        /// <summary>
        /// Дополнительная линейная параллельная ось 15 (к Y-x).
        /// </summary>
        [Description("V")]
        V = 0x0F,

        /// <summary>
        /// Дополнительная линейная параллельная ось 16 (к Z-x).
        /// </summary>
        [Description("W")]
        W = 0x10
    }
}
