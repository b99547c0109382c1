using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Перечисление имен файлов ядра.
    /// <para>Значение по умолчанию '0' - пустой файл.</para>
    /// <para>
    /// Значение '1000' и больше - имена служебных файлов.
    /// Значения записанны в кавычки, из-за особенностей кодирования дерева конфигурации.
    /// </para>
    /// </summary>
    public enum NativeFileNames : int
    {
        /// <summary>
        /// Пустой файл.
        /// </summary>
        [Description("Пустой файл")]
        Null                            = 0,

        /// <summary>
        /// Перманентные переменные.
        /// </summary>
        [Description("Перманентные переменные")]
        PermVarFile                     = 1,

        /// <summary>
        /// Таблица компенсаций.
        /// </summary>
        [Description("Таблица компенсаций")]
        CompensationsFile               = 2,

        /// <summary>
        /// Отладочные параметры.
        /// </summary>
        [Description("Отладочные параметры")]
        DebugMpFile                     = 3,

        /// <summary>
        /// Параметры кинематики.
        /// </summary>
        [Description("Параметры кинематики")]
        KimematicParamFile              = 4,

        /// <summary>
        /// Переменные измерений.
        /// </summary>
        [Description("Переменные измерений")]
        MeasurementFile                 = 5,

        /// <summary>
        /// Файлы циклов.
        /// </summary>
        [Description("Файлы циклов")]
        NcCyclesFile                    = 6,

        /// <summary>
        /// Файлы циклов (резерв).
        /// </summary>
        [Description("Файлы циклов (резерв)")]
        NcCyclesBackupFile              = 7,

        /// <summary>
        /// Файлы программ.
        /// </summary>
        [Description("Файлы программ")]
        NcFileSystemRealFile            = 8,

        /// <summary>
        /// Файлы программ (резерв).
        /// </summary>
        [Description("Файлы программ (резерв)")]
        NcFileSystemRealBackupFile      = 9,

        /// <summary>
        /// Машинные параметры.
        /// </summary>
        [Description("Машинные параметры")]
        NcMachParamFile                 = 10,

        /// <summary>
        /// Конфигурация М-команд ПЛК.
        /// </summary>
        [Description("Конфигурация М-команд ПЛК")]
        NcPlcMCommandsConfigFile        = 11,

        /// <summary>
        /// Пароли.
        /// </summary>
        [Description("Пароли")]
        PasswordsParamFile              = 12,

        /// <summary>
        /// Таблица программ.
        /// </summary>
        [Description("Таблица программ")]
        ProgTableFile                   = 13,

        /// <summary>
        /// Конфигурация датчиков.
        /// </summary>
        [Description("Конфигурация датчиков")]
        SensorFile                      = 14,

        /// <summary>
        /// Параметры SoftPlc.
        /// </summary>
        [Description("Параметры SoftPlc")]
        SoftPlcMachParamFile            = 15,

        /// <summary>
        /// Модель SoftPlc.
        /// </summary>
        [Description("Модель SoftPlc")]
        SoftPlcModelFile                = 16,

        /// <summary>
        /// Таблица инструментов.
        /// </summary>
        [Description("Таблица инструментов")]
        ToolTableParamFile              = 17,

        /// <summary>
        /// Контейнеры инструментов.
        /// </summary>
        [Description("Контейнеры инструментов")]
        ToolContainersFile              = 18,

        /// <summary>
        /// Таблица смещений нуля.
        /// </summary>
        [Description("Таблица смещений нуля")]
        ZeroShiftFile                   = 19,

        /// <summary>
        /// Параметризация приводов.
        /// </summary>
        [Description("Параметризация приводов")]
        DriveParameters                 = 20,

        /// <summary>
        /// Отладочный лог.
        /// </summary>
        [Description("Лог отладки")]
        DebugLogFile_C                  = 1000,
    }
}
