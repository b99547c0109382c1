using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvvaVo
{
    /// <summary>
    /// Описывает формат записи вектора команды привода (указатель uint32_addr структуры param_cmd_t)
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRIVE_CMD_DATA_T
    {
        //Алиас программного значения 
        public DRIVE_VAL_DATA_T progValue;
        //Командное значение привода
        public DRIVE_VAL_DATA_T cmdValue;
        //Состояния выходов привода
        [MarshalAs(UnmanagedType.U1)]
        public Byte bool_drvEnable; //P2-44 sercos
        [MarshalAs(UnmanagedType.U1)]
        public Byte bool_drvActive; //P3-4 sercos
    }
}
