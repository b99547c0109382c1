using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Структура, содержащая отладочную информацию относительно основного цикла прогаммы (Sercos, EtherCAT, Can).
    /// Используется для анализа внутренних процессов.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NC_Drive_Info_Data_t
    {
        /// <summary>
        /// Счетчик циклов отправки/чтения контура команд и обратной связи.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint cycle_counter;

        /// <summary>
        /// Счетчик циклов чтения регистров команд.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint get_reg_cmd_values_counter;

        /// <summary>
        /// Счетчик циклов выставления уставок в канал команд.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint set_cmd_values_counter;

        /// <summary>
        /// Счетчик циклов выставления обратной связи в контур команд.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint set_cur_values_counter;

        /// <summary>
        /// Счетчик циклов, выствления контура текущего значения команд.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint get_cmd_values_counter;

        /// <summary>
        /// Счетчик циклов, выставления контура текущего значения  обратной связи.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint get_cur_values_counter;

        /// <summary>
        /// Счетчик попыток активации привода.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte act_counter;

        /// <summary>
        /// Счетчик успешных попыток активации привода.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte success_act_counter;

        /// <summary>
        /// Счетчик попыток деактивации привода.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte deact_counter;

        /// <summary>
        /// Счетчик успешных попыток деактивации привода.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte success_deact_counter;

        /// <summary>
        /// Счетчик циклов инициализации контуров в стартовой позиции.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte init_start_pos_counter;

        /// <summary>
        /// Счетчик циклов, когда осуществляется попытка включения цикла.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte enable_counter;

        /// <summary>
        /// Счетчик циклов, когда осуществляется попытка отключения цикла.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte disable_counter;

        /// <summary>
        ///  Счетчик циклов, когда осуществляется попытка перевода в готовность.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte set_ready_counter;

        /// <summary>
        /// Признак стартового цикла.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte started;

        /// <summary>
        /// Резерв.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte reserve1;

        /// <summary>
        /// Резерв.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte reserve2;

        /// <summary>
        /// Резерв.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte reserve3;

        /// <summary>
        /// Резерв.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint reserve;
    }
}
