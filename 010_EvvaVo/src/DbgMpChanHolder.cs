/*
 * Adapts one channel's entry in the debug parameter data for a property grid. Each property reads
 * and writes a field of chanParam at the channel index given to the constructor, reached through
 * the DebugNcMachParamHolder it also receives. Most properties present a stored flag as a bool,
 * reading any nonzero value as true and writing back 1 or 0. The G vector setting converts to an
 * enum, the drive mask to and from hexadecimal text, and the micro-command filter is a nested
 * holder built over this object. RefreshProperties.All makes the grid requery every property after
 * an edit, so the rows reflect the stored values.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace EvvaVo
{
    [TypeConverterAttribute(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DbgMpChanHolder
    {
        /// <summary>
        /// Every property reaches chanParam through this holder; the constructor stores it without
        /// any checks.
        /// </summary>
        protected DebugNcMachParamHolder _dbgMPH;
        /// <summary>
        /// Channel index into chanParam. It is fixed at construction and used unchanged by every
        /// accessor, so it must stay within chanParam's bounds for the holder's lifetime.
        /// </summary>
        protected Int32 _index;
        /// <summary>
        /// Nested filter holder exposed as ChanMsgFilter. The constructor builds it with this
        /// holder as its argument, and that property's setter can replace it.
        /// </summary>
        protected DbgMpChanMsgFilterHolder _dbgMPCMFH;
        protected AbstractServer _server = null;

        public DbgMpChanHolder(
            DebugNcMachParamHolder dbgMPH,
            Int32 index
            ) :
            base()
        {
            _dbgMPH = dbgMPH;
            _index = index;
            // It is constructed after _dbgMPH and _index are assigned, so anything the filter
            // holder calls on this object during its own construction already sees the channel's
            // data.
            _dbgMPCMFH = new DbgMpChanMsgFilterHolder(this);
        }

        public void SetServer(
            AbstractServer server
            )
        {
            _server = server;
        }

        public void SetMcmdFilter(
            uint mcmd_filter
            )
        {
            // Writes the raw 32-bit filter word straight into this channel's chanParam entry with
            // no masking, so every bit of the argument is stored.
            _dbgMPH._dbgMP.chanParam[_index].mcmd_filter = mcmd_filter;
        }

        public uint GetMcmdFilter()
        {
            // Reads back exactly what SetMcmdFilter stored, without the bool or enum conversion
            // that the grid properties apply.
            return _dbgMPH._dbgMP.chanParam[_index].mcmd_filter;
        }

        #region Properties

        [DisplayName("Трасс. петли ожидания")]
        [Description("Трассировка петли ожидания канала.")]
        [PropertyOrder(32)]
        public bool TraceChanDeadLoops
        {
            get
            {
                // Any nonzero value counts as on. A stored 2 reads as true, and saving that value
                // back through the setter normalises it to 1.
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_dead_loops == 0)
                    return false;
                return true;
            }
            set
            {
                // This setter writes only 0 or 1, so the grid cannot store any other flag value.
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_dead_loops = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_dead_loops = 0;
            }
        }

        /// <summary>
        /// Toggles trace_channel_interpretor with the same convention as TraceChanDeadLoops:
        /// nonzero reads as true, and writes are 0 or 1.
        /// </summary>
        [DisplayName("Трасс. интерпретатора")]
        [Description("Трассировка событий интерпретатора канала.")]
        [PropertyOrder(31)]
        public bool TraceChanInterpretor
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_interpretor == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_interpretor = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_interpretor = 0;
            }
        }

        /// <summary>
        /// Unlike the bool flags, trace_channel_g_vect is cast directly to GVectorSaveAttr_t. Any
        /// stored number therefore reads back as that enum value, even when no named member matches
        /// it. EnumTypeConverter governs how the grid shows and edits it.
        /// </summary>
        [DisplayName("Трасс. G вектора")]
        [Description("Трассировка G вектора канала.")]
        [PropertyOrder(30)]
        [TypeConverter(typeof(EnumTypeConverter))]
        public GVectorSaveAttr_t GVectorTraceAttr
        {
            get
            {
                return (GVectorSaveAttr_t)_dbgMPH._dbgMP.chanParam[_index].trace_channel_g_vect;
            }
            set
            {
                // The byte cast narrows the enum value: in the default unchecked context, a member
                // of 256 would be stored as 0. Enum members must therefore fit in a byte to
                // round-trip.
                _dbgMPH._dbgMP.chanParam[_index].trace_channel_g_vect = (byte)value;
            }
        }

        /// <summary>
        /// Maps trace_channel_preprocessor. Writing false stores 0, and any nonzero stored value
        /// reads as true.
        /// </summary>
        [DisplayName("Трасс. препроцессора")]
        [Description("Трассировка событий препроцессора канала.")]
        [PropertyOrder(29)]
        public bool TraceChanPrepro
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_preprocessor == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_preprocessor = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_preprocessor = 0;
            }
        }

        /// <summary>
        /// Maps trace_channel_ref. The getter tests only for zero, so a value such as 255 stored
        /// elsewhere still shows as checked.
        /// </summary>
        [DisplayName("Трасс. реферирования")]
        [Description("Трассировка процесса реферирования осей канала.")]
        [PropertyOrder(28)]
        public bool TraceChanRef
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_ref == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ref = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ref = 0;
            }
        }

        /// <summary>
        /// Stores trace_channel_drv_state on its own. This setter neither checks nor changes
        /// TraceChannelEvents, which its description names as a condition.
        /// </summary>
        [DisplayName("Трасс. состояния драйвера")]
        [Description("Трассировка состояния драйвера. Действует только при отслеживании событий канала.")]
        [PropertyOrder(27)]
        public bool TraceChanDrvState
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_drv_state == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_drv_state = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_drv_state = 0;
            }
        }

        /// <summary>
        /// This is not a trace flag, but it is stored the same way: force_run_worktimemeas reads
        /// true when nonzero and is set to exactly 1 or 0.
        /// </summary>
        [DisplayName("Принудительное определение времени работы")]
        [Description("Если этот параметр включен, то канал при старте принудительно переходит в состояние определения времени работы. В основном используется для ускоренной отработки УП.")]
        [PropertyOrder(26)]
        public bool ForceRunWorkTimeMeas
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].force_run_worktimemeas == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].force_run_worktimemeas = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].force_run_worktimemeas = 0;
            }
        }

        /// <summary>
        /// Maps trace_channel_rtc. A grid edit changes only this channel's entry; holders for other
        /// channels keep their own flags at their own indices.
        /// </summary>
        [DisplayName("Трасс. RTC")]
        [Description("Трассировка действий по возврату на контур.")]
        [PropertyOrder(25)]
        public bool TraceRTC
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_rtc == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_rtc = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_rtc = 0;
            }
        }

        /// <summary>
        /// Maps trace_channel_gmtd, which reads as true for any nonzero value.
        /// </summary>
        [DisplayName("Трасс. GMTD")]
        [Description("Трассировка изменений GMTD векторов.")]
        [PropertyOrder(24)]
        public bool TraceGMTD
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_gmtd == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_gmtd = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_gmtd = 0;
            }
        }

        /// <summary>
        /// Maps trace_channel_stack. Setting true twice leaves 1 stored, so repeated edits have the
        /// same effect as one.
        /// </summary>
        [DisplayName("Трасс. стека")]
        [Description("Трассировка сообщений, по которым меняется стек.")]
        [PropertyOrder(23)]
        public bool TraceStack
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_stack == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_stack = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_stack = 0;
            }
        }

        /// <summary>
        /// This is the first of the flags stored one level deeper, in the dbg_drv_par member of the
        /// channel entry rather than in the entry itself.
        /// </summary>
        [DisplayName("Трасс. состояния вирт. драйвера")]
        [Description("Трассировка состояния канала (только в виртуальном драйвере). Параметр пока не задействован.")]
        [PropertyOrder(22)]
        public bool TraceDrvChanState
        {
            get
            {
                // Every read goes through chanParam[_index].dbg_drv_par, so the value shown
                // reflects the data at the moment the grid asks for it.
                if (_dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.trace_drv_chan_state == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.trace_drv_chan_state = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.trace_drv_chan_state = 0;
            }
        }

        /// <summary>
        /// Maps dbg_drv_par.trace_drv_chan_cmd, with the same zero/nonzero reading.
        /// </summary>
        [DisplayName("Трасс. команд вирт. драйвера")]
        [Description("Трассировка команд (только в виртуальном драйвере). Параметр пока не задействован.")]
        [PropertyOrder(21)]
        public bool TraceDrvChanCmd
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.trace_drv_chan_cmd == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.trace_drv_chan_cmd = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.trace_drv_chan_cmd = 0;
            }
        }

        /// <summary>
        /// Maps dbg_drv_par.trace_drv_chan_motion. TraceDrvDrivesMask below stores its companion
        /// mask in the same dbg_drv_par member.
        /// </summary>
        [DisplayName("Трасс. движений канала в вирт. драйвере")]
        [Description("Трассировка движений канала (только в виртуальном драйвере). Параметр пока не задействован.")]
        [PropertyOrder(20)]
        public bool TraceDrvChanMotion
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.trace_drv_chan_motion == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.trace_drv_chan_motion = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.trace_drv_chan_motion = 0;
            }
        }

        /// <summary>
        /// The mask is a string property so the 64-bit value can be typed as hex text. The getter
        /// prints uppercase hex with no prefix or leading zeros: for example, 31 shows as 1F and 0
        /// shows as 0.
        /// </summary>
        [DisplayName("Маска приводов")]
        [Description("Маска приводов для трассировки движений канала в виртуальном драйвере.")]
        [PropertyOrder(19)]
        public string TraceDrvDrivesMask
        {
            get
            {
                return _dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.uint64_drive_mask.ToString("X");
            }
            set
            {
                UInt64 master_num;
                // HexNumber accepts only hex digits plus surrounding white space. So 1f and 1F
                // both parse to 31, while 0x1F, an empty string, null, or more than 16 digits make
                // TryParse fail.
                if (!UInt64.TryParse(value, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.NumberFormatInfo.InvariantInfo, out master_num))
                {
                    // Rejected text is dropped silently: the previous mask stays stored, and the
                    // getter shows it again.
                    return;
                }

                _dbgMPH._dbgMP.chanParam[_index].dbg_drv_par.uint64_drive_mask = master_num;
            }
        }

        /// <summary>
        /// Maps trace_channel_ipo_data_on_idle_run_only. The RUN-state condition in its name is not
        /// checked here; the setter only stores 0 or 1.
        /// </summary>
        [DisplayName("Трасс. данных интерполятора (OnIdle, RUN)")]
        [Description("Трассировка команд интерполятора (в OnIdle и только когда канал находится в состоянии RUN).")]
        [PropertyOrder(14)]
        public bool TraceIpoData
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_ipo_data_on_idle_run_only == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ipo_data_on_idle_run_only = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ipo_data_on_idle_run_only = 0;
            }
        }

        /// <summary>
        /// Maps trace_channel_ipo_cmd, using the shared zero test.
        /// </summary>
        [DisplayName("Трасс. команд интерполятора")]
        [Description("Трассировка команд интерполятора.")]
        [PropertyOrder(13)]
        public bool TraceIpoCommands
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_ipo_cmd == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ipo_cmd = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ipo_cmd = 0;
            }
        }

        /// <summary>
        /// Maps trace_drv_feedback, which is a field of the channel entry itself, not one inside
        /// dbg_drv_par.
        /// </summary>
        [DisplayName("Трасс. микрокоманд из драйвера")]
        [Description("Трассировка микрокоманд, получаемых из драйвера.")]
        [PropertyOrder(12)]
        public bool TraceDeriverFeedback
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_drv_feedback == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_drv_feedback = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_drv_feedback = 0;
            }
        }

        /// <summary>
        /// Maps the trace_channel_mcmd flag. The mcmd_filter word is a separate field, which in
        /// this class only GetMcmdFilter and SetMcmdFilter read and write.
        /// </summary>
        [DisplayName("Трасс. микрокоманд канала")]
        [Description("Трассировка микрокоманд, идущих из канала в драйвер.")]
        [PropertyOrder(11)]
        public bool TraceChannelMcmd
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_mcmd == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_mcmd = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_mcmd = 0;
            }
        }

        /// <summary>
        /// The getter returns the stored holder instance; the setter swaps it without touching
        /// mcmd_filter in chanParam.
        /// </summary>
        [DisplayName("Фильтр микрокоманд")]
        [Description("Фильтр трассировки микрокоманд.")]
        [PropertyOrder(10)]
        public DbgMpChanMsgFilterHolder ChanMsgFilter
        {
            get
            {
                return _dbgMPCMFH;
            }
            set
            {
                _dbgMPCMFH = value;
            }
        }

        /// <summary>
        /// Maps trace_channel_all_motion_cmd: false is written as 0 and true as 1.
        /// </summary>
        [DisplayName("Трасс. всех движений")]
        [Description("Трассировка всех микрокоманд движений (если false, то промежуточные команды не фиксируются, чтобы не захламлять трассировку).")]
        [PropertyOrder(9)]
        public bool TraceChannelAllMotionCmd
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_all_motion_cmd == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_all_motion_cmd = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_all_motion_cmd = 0;
            }
        }

        /// <summary>
        /// Sets trace_channel_ax_on_idle_direct_motion_only independently of
        /// TraceChannelAxesOnIdle. No combination of the three on-idle axis flags is rejected here.
        /// </summary>
        [DisplayName("Трасс. только прямого управления осями канала в OnIdle")]
        [Description("Трассировка в OnIdle осей, только если они движутся по непосредственным (DirectMotion) командам.")]
        [PropertyOrder(8)]
        public bool TraceChannelAxesOnIdleDirectMotionOnly
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_ax_on_idle_direct_motion_only == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ax_on_idle_direct_motion_only = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ax_on_idle_direct_motion_only = 0;
            }
        }

        /// <summary>
        /// Maps trace_channel_ax_on_idle_run_only, another on-idle axis flag stored separately with
        /// the 0/1 convention.
        /// </summary>
        [DisplayName("Трасс. осей канала в OnIdle только в RUN")]
        [Description("Трассировка в OnIdle осей только когда канал находится в состоянии RUN.")]
        [PropertyOrder(7)]
        public bool TraceChannelAxesOnIdleRunOnly
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_ax_on_idle_run_only == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ax_on_idle_run_only = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ax_on_idle_run_only = 0;
            }
        }

        /// <summary>
        /// Maps trace_channel_ax_on_idle, the base on-idle axis tracing flag.
        /// </summary>
        [DisplayName("Трасс. осей канала в OnIdle")]
        [Description("Трассировка в OnIdle осей канала (координаты, скорости, ...).")]
        [PropertyOrder(6)]
        public bool TraceChannelAxesOnIdle
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_ax_on_idle == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ax_on_idle = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_ax_on_idle = 0;
            }
        }

        /// <summary>
        /// Maps trace_channel_events. Because TraceChanDrvState is stored separately, clearing this
        /// flag leaves that one's stored value unchanged.
        /// </summary>
        [DisplayName("Трасс. событий канала")]
        [Description("Трассировка событий канала.")]
        [PropertyOrder(5)]
        public bool TraceChannelEvents
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_channel_events == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_events = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_channel_events = 0;
            }
        }

        /// <summary>
        /// Maps the trace_trans_commands flag in the channel entry.
        /// </summary>
        [DisplayName("Трасс. кмд транслятора")]
        [Description("Трассировка команд, вырабатываемых транслятором.")]
        [PropertyOrder(4)]
        public bool TraceTransCommands
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_trans_commands == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_trans_commands = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_trans_commands = 0;
            }
        }

        /// <summary>
        /// Maps trace_ipd_data. It and TraceIpdInfo below are two independent switches.
        /// </summary>
        [DisplayName("Трасс. IPD кода (ISO)")]
        [Description("Трассировка IPD кода (ISO-процессор).")]
        [PropertyOrder(3)]
        public bool TraceIpdData
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_ipd_data == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_ipd_data = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_ipd_data = 0;
            }
        }

        /// <summary>
        /// Maps trace_ipd_info, with the same 0/1 write.
        /// </summary>
        [DisplayName("Трасс. IPD кода (верификатор)")]
        [Description("Трассировка IPD кода (верификатор).")]
        [PropertyOrder(2)]
        public bool TraceIpdInfo
        {
            get
            {
                if (_dbgMPH._dbgMP.chanParam[_index].trace_ipd_info == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.chanParam[_index].trace_ipd_info = 1;
                else
                    _dbgMPH._dbgMP.chanParam[_index].trace_ipd_info = 0;
            }
        }

        /// <summary>
        /// Hidden from the grid, so the channel index stays read-only and out of the edited rows
        /// while remaining available to code.
        /// </summary>
        [Browsable(false)]
        public Int32 Index
        {
            get
            {
                return _index;
            }
        }
        #endregion

        public override String ToString()
        {
            String stmp = "";

            return stmp;
        }
    }
}
