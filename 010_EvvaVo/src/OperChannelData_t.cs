using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Оперативные данные канала (ответ ядра на eChanInfo): режим, состояние и позиция в NC-файле.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OperChannelData_t
    {
        [MarshalAs(UnmanagedType.U4)]
        public ChannelModes mode;
        [MarshalAs(UnmanagedType.U4)]
        public ChannelStates state;
        public DRV_DATA_FPOS_T fpos;
    }
}
