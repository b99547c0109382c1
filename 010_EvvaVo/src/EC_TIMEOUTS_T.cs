using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Таймауты обмена по шине EtherCAT, мкс (наборы по умолчанию: 2500/20/60000/2000/30000 и т.д.).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct EC_TIMEOUTS_T
    {
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_ret_timeout_mks;       // ожидание ответа на кадр
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_ret_count;             // число повторов
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_state_timeout_mks;     // смена состояния
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_safe_timeout_mks;      // безопасный обмен
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_mbx_timeout_mks;       // обмен через почтовый ящик
    }
}
