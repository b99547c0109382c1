/*
 * Declares byte-packed debug and trace switch blocks for an axis, a channel and a drive, each
 * marshalled field by field with explicit sizes. Pack=1 means no padding is added, so every offset
 * is fixed by field order and width alone. DebugChannel_t embeds DRV_DBG_CHANNEL_PARAMS_T as a
 * nested block. Reordering, inserting or resizing any field shifts every later offset in the
 * marshalled image.
 */
using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Marshals to exactly 8 bytes, which is the single reserved 64-bit field.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DebugAxis_t
    {
        [MarshalAs(UnmanagedType.U8)]
        public ulong reserved;
    };

    /// <summary>
    /// Каналы для трассирования данных.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DebugChannel_t
    {
        /// <summary>
        /// Включить ведение истории пакетов.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_ipd_info;
        /// <summary>
        /// Включить трассировку передачи команд к оборудованию NC.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_trans_commands;
        /// <summary>
        /// Включить сбор значений в пакетах данных ntd_port_info_t.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_ipd_data;
        /// <summary>
        /// Включить вывод значений для приводов.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_drv_feedback;
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_events;
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_mcmd;
        /// <summary>
        /// Трассировка все команд движения
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_all_motion_cmd;

        /// <summary>
        /// Если на 0, то трассировка осей в покое, если 1 то частично
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_ax_on_idle;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_ax_on_idle_run_only;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_ax_on_idle_direct_motion_only;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_ipo_cmd;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_ipo_data_on_idle_run_only;

        /// <summary>
        /// Because of Pack=1, this uint sits at byte offset 12, directly after the twelve one-byte
        /// switches, with no alignment padding.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint mcmd_filter;

        /// <summary>
        /// The embedded struct takes 12 bytes (an 8-byte drive mask plus four trace bytes), so
        /// trace_channel_stack starts at offset 28.
        /// </summary>
        public DRV_DBG_CHANNEL_PARAMS_T dbg_drv_par;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_stack;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_gmtd;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_rtc;

        [MarshalAs(UnmanagedType.U1)]
        public byte force_run_worktimemeas;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_drv_state;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_ref;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_g_vect;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_preprocessor;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_interpretor;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_channel_dead_loops;
        /// <summary>
        /// The ten byte switches above end at offset 38, so this ushort brings the marshalled size
        /// of DebugChannel_t to 40 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public ushort res2;
    }

    /// <summary>
    /// Marshals to 10 bytes. With Pack=1, the 64-bit reserved field starts unaligned at offset 2,
    /// right after the two switch bytes.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DebugDrive_t
    {
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_drv_activate;

        [MarshalAs(UnmanagedType.U1)]
        public byte trace_drv_enable;

        [MarshalAs(UnmanagedType.U8)]
        public ulong reserved;
    };
}
