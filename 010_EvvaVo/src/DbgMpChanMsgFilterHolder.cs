/*
 * Exposes a 32-bit message-filter mask as one boolean property per bit, so it can be edited in a
 * property grid. The mask is read from and written to a DbgMpChanHolder. Every getter and setter
 * goes straight to the holder through IsFlagSetted and ChangeFlag, so no mask is cached here and
 * the grid always sees the holder's current value. The enum fixes which bit each property owns,
 * and ToString turns the same mask into a one-line summary.
 */
using System;
using System.ComponentModel;

namespace EvvaVo
{
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DbgMpChanMsgFilterHolder
    {
        /// <summary>
        /// Bit values for the mask. Bits 9 to 12 have no member, so a mask holding only those bits
        /// is non-zero but matches no property.
        /// </summary>
        [Flags]
        public enum McmdFilterFlags : uint
        {
            /// <summary>
            /// Zero means no bit is set. ToString compares it against the whole mask rather than
            /// testing it as a flag.
            /// </summary>
            [Description("Нет фильтра")]
            LeaveAllData = 0,

            [Description("Позиция файла")]
            Filepos = 1 << 0,

            [Description("Сообщения")]
            Message = 1 << 1,

            [Description("Конечная позиция")]
            EndPoint = 1 << 2,

            [Description("Задержка")]
            Delay = 1 << 3,

            [Description("M")]
            M = 1 << 4,

            [Description("GMTD вектор")]
            GMTDVect = 1 << 5,

            [Description("Авт. движение")]
            AutoMotion = 1 << 6,

            [Description("Ручное движение")]
            DirectMotion = 1 << 7,

            [Description("PlcMemory")]
            PlcMemory = 1 << 8,

            [Description("Сообщения драйвера")]
            DrvMessage = 1 << 13,

            [Description("Изменение режима")]
            MotionMode = 1 << 14,
        }

        /// <summary>
        /// Owner of the actual mask. It is not null-checked, so constructing with null makes every
        /// later property access throw NullReferenceException.
        /// </summary>
        protected DbgMpChanHolder _dmch = null;

        public DbgMpChanMsgFilterHolder(DbgMpChanHolder dmch) 
        {
            _dmch = dmch;
        }

        /// <summary>
        /// True only when every bit of flag is present in the current mask. For a single-bit member
        /// this is a plain bit test, and for LeaveAllData (0) it is always true.
        /// </summary>
        protected bool IsFlagSetted(McmdFilterFlags flag)
        {
            if ((_dmch.GetMcmdFilter() & (uint)flag) == (uint)flag)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Read-modify-write on the holder: OR sets the bit, AND with the complement clears it, and
        /// every other bit is kept. Setting an already set bit, or clearing a clear one, writes the
        /// same value back.
        /// </summary>
        protected void ChangeFlag(McmdFilterFlags flag, bool set)
        {
            if (set)
            {
                _dmch.SetMcmdFilter(_dmch.GetMcmdFilter() | (uint)flag);
            }
            else
            {
                _dmch.SetMcmdFilter(_dmch.GetMcmdFilter() & ~((uint)flag));
            }
        }        

        /// <summary>
        /// Builds two space-separated lists split by " - ": first the short names of clear bits,
        /// then those of set bits. With mask 3 (Filepos and Message) the result is "EP D M GMTD
        /// AMot DMot Plc DrvMsg MtMode  - FP MSG ", with a double space before the dash from the
        /// trailing space of the last name.
        /// </summary>
        public override string ToString()
        {
            // An all-zero mask returns a fixed text instead of listing every name before the dash.
            if (_dmch.GetMcmdFilter() == (uint)McmdFilterFlags.LeaveAllData)
            {
                return "Фильтр отключен";
            }
            string str = "";
            if (!IsFlagSetted(McmdFilterFlags.Filepos))
            {
                str += "FP ";
            }
            if (!IsFlagSetted(McmdFilterFlags.Message))
            {
                str += "MSG ";
            }
            if (!IsFlagSetted(McmdFilterFlags.EndPoint))
            {
                str += "EP ";
            }
            if (!IsFlagSetted(McmdFilterFlags.Delay))
            {
                str += "D ";
            }
            if (!IsFlagSetted(McmdFilterFlags.M))
            {
                str += "M ";
            }
            if (!IsFlagSetted(McmdFilterFlags.GMTDVect))
            {
                str += "GMTD ";
            }
            if (!IsFlagSetted(McmdFilterFlags.AutoMotion))
            {
                str += "AMot ";
            }
            if (!IsFlagSetted(McmdFilterFlags.DirectMotion))
            {
                str += "DMot ";
            }
            if (!IsFlagSetted(McmdFilterFlags.PlcMemory))
            {
                str += "Plc ";
            }
            if (!IsFlagSetted(McmdFilterFlags.DrvMessage))
            {
                str += "DrvMsg ";
            }
            if (!IsFlagSetted(McmdFilterFlags.MotionMode))
            {
                str += "MtMode ";
            }
            str += " - ";            
            // Second pass, in the same order as the first, with the opposite test, so each defined
            // bit appears on exactly one side of the dash.
            if (IsFlagSetted(McmdFilterFlags.Filepos))
            {
                str += "FP ";
            }
            if (IsFlagSetted(McmdFilterFlags.Message))
            {
                str += "MSG ";
            }
            if (IsFlagSetted(McmdFilterFlags.EndPoint))
            {
                str += "EP ";
            }
            if (IsFlagSetted(McmdFilterFlags.Delay))
            {
                str += "D ";
            }
            if (IsFlagSetted(McmdFilterFlags.M))
            {
                str += "M ";
            }
            if (IsFlagSetted(McmdFilterFlags.GMTDVect))
            {
                str += "GMT ";
            }
            if (IsFlagSetted(McmdFilterFlags.AutoMotion))
            {
                str += "AMot ";
            }
            if (IsFlagSetted(McmdFilterFlags.DirectMotion))
            {
                str += "DMot ";
            }
            if (IsFlagSetted(McmdFilterFlags.PlcMemory))
            {
                str += "Plc ";
            }
            if (IsFlagSetted(McmdFilterFlags.DrvMessage))
            {
                str += "DrvMsg ";
            }
            if (IsFlagSetted(McmdFilterFlags.MotionMode))
            {
                str += "MtMode ";
            }
            return str;
        }

        /// <summary>
        /// Each property below maps one enum bit to a bool, where true means the bit is set in the
        /// holder's mask. PropertyOrder gives their position in the grid, and RefreshProperties.All
        /// on the class makes the grid re-read them after an edit.
        /// </summary>
        [DisplayName("Позиции файла")]
        [Description("Если true, то мкмд позиций файла не трассируются")]
        [PropertyOrder(10)]
        public bool Filepos
        {
            get { return IsFlagSetted(McmdFilterFlags.Filepos); }
            set { ChangeFlag(McmdFilterFlags.Filepos, value); }
        }

        [DisplayName("MSG")]
        [Description("Если true, то мкмд сообщений (MSG) не трассируются")]
        [PropertyOrder(20)]
        public bool Message
        {
            get { return IsFlagSetted(McmdFilterFlags.Message); }
            set { ChangeFlag(McmdFilterFlags.Message, value); }
        }

        [DisplayName("Конечные позиции")]
        [Description("Если true, то мкмд конечных позиций не трассируются")]
        [PropertyOrder(30)]
        public bool EndPoint
        {
            get { return IsFlagSetted(McmdFilterFlags.EndPoint); }
            set { ChangeFlag(McmdFilterFlags.EndPoint, value); }
        }

        [DisplayName("Задержки")]
        [Description("Если true, то мкмд задержек не трассируются")]
        [PropertyOrder(40)]
        public bool Delay
        {
            get { return IsFlagSetted(McmdFilterFlags.Delay); }
            set { ChangeFlag(McmdFilterFlags.Delay, value); }
        }

        [DisplayName("М")]
        [Description("Если true, то мкмд М-функций не трассируются")]
        [PropertyOrder(50)]
        public bool M
        {
            get { return IsFlagSetted(McmdFilterFlags.M); }
            set { ChangeFlag(McmdFilterFlags.M, value); }
        }

        [DisplayName("GMTD")]
        [Description("Если true, то мкмд GMTD-вектора не трассируются")]
        [PropertyOrder(60)]
        public bool GMTDVect
        {
            get { return IsFlagSetted(McmdFilterFlags.GMTDVect); }
            set { ChangeFlag(McmdFilterFlags.GMTDVect, value); }
        }

        [DisplayName("Авт. движения")]
        [Description("Если true, то мкмд авт. движений не трассируются")]
        [PropertyOrder(70)]
        public bool AutoMotion
        {
            get { return IsFlagSetted(McmdFilterFlags.AutoMotion); }
            set { ChangeFlag(McmdFilterFlags.AutoMotion, value); }
        }

        [DisplayName("Ручн. движения")]
        [Description("Если true, то мкмд ручн. движений не трассируются")]
        [PropertyOrder(80)]
        public bool DirectMotion
        {
            get { return IsFlagSetted(McmdFilterFlags.DirectMotion); }
            set { ChangeFlag(McmdFilterFlags.DirectMotion, value); }
        }

        [DisplayName("PlcMemory")]
        [Description("Если true, то мкмд PlcMemory не трассируются")]
        [PropertyOrder(90)]
        public bool PlcMemory
        {
            get { return IsFlagSetted(McmdFilterFlags.PlcMemory); }
            set { ChangeFlag(McmdFilterFlags.PlcMemory, value); }
        }

        [DisplayName("Сообщения драйвера")]
        [Description("Если true, то мкмд сообщений драйвера не трассируются")]
        [PropertyOrder(100)]
        public bool DrvMessage
        {
            get { return IsFlagSetted(McmdFilterFlags.DrvMessage); }
            set { ChangeFlag(McmdFilterFlags.DrvMessage, value); }
        }

        [DisplayName("Изменение режима")]
        [Description("Если true, то мкмд изменений режимов не трассируются")]
        [PropertyOrder(110)]
        public bool MotionMode
        {
            get { return IsFlagSetted(McmdFilterFlags.MotionMode); }
            set { ChangeFlag(McmdFilterFlags.MotionMode, value); }
        }
    }
}
