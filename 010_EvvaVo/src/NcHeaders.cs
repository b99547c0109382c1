/*
 * Declares the interpolator command kinds, the feed units, the feed curve and feed control modes,
 * and the ordered G-vector trace levels; the feed curve and control modes and the trace levels
 * carry Description text for display.
 */
using System;

namespace EvvaVo
{
    /// <summary>
    /// Explicit codes 0 to 13 on a 32-bit base; Unknown = 0 is the default, and a code above 13
    /// matches no member.
    /// </summary>
    public enum ExternIpoCmdTypes : UInt32
    {
        Unknown = 0,
        Filepos = 1,
        Message = 2,
        EndPoint = 3,
        Delay = 4,
        M = 5,
        GMTVect = 6,
        Motion = 7,
        MotionEx = 8,
        EndPointEx = 9,
        MotionDirect = 10,
        PlcMemory = 11,
        DrvMessage = 12,
        MotionMode = 13,
    }

    /// <summary>
    /// No explicit base type, so it is an int; MM_Per_Minute = 0 is the default.
    /// </summary>
    public enum FeedUnitsType
    {
        MM_Per_Minute = 0,
        MM_Per_Turn = 1,
        MM_Per_Tooth = 2,
    }

    /// <summary>
    /// Byte-sized and starting at 1, so default(FeedCurveType), which is 0, matches neither member.
    /// </summary>
    public enum FeedCurveType : byte
    {
        [System.ComponentModel.Description("Линейный")]
        FEED_CURVE_LINEAR = 1,
        [System.ComponentModel.Description("С ограничением рывка")]
        FEED_CURVE_JERK = 2,
    };

    /// <summary>
    /// Byte-sized; the default value 0 is FEED_CONTROL_EXACT_STOP.
    /// </summary>
    public enum FeedControlType : byte
    {
        [System.ComponentModel.Description("Остановка в конце каждого кадра")]
        FEED_CONTROL_EXACT_STOP = 0,        // Остановка в конце каждого кадра
        [System.ComponentModel.Description("Обеспечение непрерывной подачи")]
        FEED_CONTROL_CONTINUOUS = 1,        // Обеспечение непрерывной подачи
    }

    // внутренние режимы трассировки
    // порядок должен быть строго увеличивающимся!
    public enum GVectorSaveAttr_t
    {
        [System.ComponentModel.Description("Трассировка отключена")]
        None = 0,
        [System.ComponentModel.Description("Modal and not modal G-functions without parameters")]
        Current_GVecSvAt = 1,			// A
        [System.ComponentModel.Description("Modal G-functions without parameters, without zero ofset and frames groups")]
        ModalCmd_GVecSvAt = 2,			// C
        [System.ComponentModel.Description("Modal G-functions without parameters, without frames groups, with zero ofset groups")]
        ModalCmd_ZO_GVecSvAt = 3,		// CA
        [System.ComponentModel.Description("Modal G-functions without parameters, without zero ofset, with frames groups")]
        ModalCmd_Frm_GVecSvAt = 4,		// CD
        [System.ComponentModel.Description("Modal G-functions without parameters, with zero ofset and frames groups")]
        ModalCmd_ZO_Frm_GVecSvAt = 5,		// CAD
        /// <summary>
        /// Level 5's description joins the zero offset group added at level 3 with the frames group
        /// added at level 4, and level 6 adds parameters on top of both.
        /// </summary>
        [System.ComponentModel.Description("Complete, modal G-functions with parameters, zero ofset and frames groups")]
        ModalCmd_Cmplt_GVecSvAt = 6		// FCAD
    };
}
