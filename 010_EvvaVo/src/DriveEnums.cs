using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Режимы компенсации ЗП.
    /// </summary>
    public enum CompensationTableUsing : byte
    {
        /// <summary>
        /// Компенсация по среднему значению
        /// </summary>
      [Description("Компенсация по среднему значению")]
      Average = 0,

      /// <summary>
      /// Компенсация отключена
      /// </summary>
      [Description("Компенсация отключена")]
      Off = 1,

      /// <summary>
      /// Компенсация связана со знаком командной скорости
      /// </summary>
      [Description("Компенсация связана со знаком командной скорости")]
      CmdVelDirection = 2
    }

    /// <summary>
    /// Implicit numbering here gives CCOMP = 1 and TOOLLEN = 6. The explicit 5 on TEMP resets the
    /// count for the member after it.
    /// </summary>
    public enum CompensationTableType : byte
    {
        COMPENS_TABLE_LSEC = 0,
        COMPENS_TABLE_CCOMP,
        COMPENS_TABLE_TEMP = 5,
        COMPENS_TABLE_TOOLLEN
    };

    /// <summary>
    /// Варианты использования выходных параметров привода оси (команда ПДЗС - положение, скорость, момент)
    /// </summary>
    public enum CheckMotionDriveVelKinds : byte
    {
        /// <summary>
        /// Значения игнорируются
        /// </summary>
        [Description("Значения игнорируются")]
        Skip = 0,
        /// <summary>
        /// Текущая скорость оси (без09) сравнивается с командной скоростью привода (ev09.pg_vel)
        /// </summary>
        [Description("Текущая сравнивается с командной привода")]
        CurVel_CmdVel = 1,
        /// <summary>
        /// Текущая скорость оси (без09) сравнивается с выходной регулятора скорости привода (ev09.pg_drive_cmd_vel)
        /// </summary>
        [Description("Текущая сравнивается с выходной регулятора")]
        CurVel_DriveCmdVel = 2
    }

    /// <summary>
    /// The numbers are not in the order of declaration: NE is 5 while R and RE are 3 and 4. The
    /// byte value, not the position in the list, is what gets stored.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]   
    public enum CompareConditions : byte
    {
        [Description("==")]
        EQ = 0,    // ==
        [Description("<")]
        L = 1,     // <
        [Description("<=")]
        LE = 2,    // <=
        [Description("!=")]
        NE = 5,    //!=
        [Description(">")]
        R = 3,     // >
        [Description(">=")]
        RE = 4,    // >=
        
    };

    /// <summary>
    /// Варианты причин останова оси по ошибке ПДЗС
    /// </summary>
    [Flags]
    public enum CheckMotionStopReason : byte
    {
        /// <summary>
        /// Причина неизвестна
        /// </summary>
        [Description("Причина неизвестна")]
        Unknown = 0,

        /// <summary>
        /// Позиция оси выходит за пределы
        /// </summary>
        [Description("Позиция за пределами")]
        Pos = 0x1,

        /// <summary>
        /// Абсолютная скорость оси выходит за пределы
        /// </summary>
        [Description("Скорость за пределами")]
        Vel = 0x2,

        /// <summary>
        /// Момент выходит за пределы
        /// </summary>
        [Description("Момент за пределами")]
        Torq = 0x4
    }
}
