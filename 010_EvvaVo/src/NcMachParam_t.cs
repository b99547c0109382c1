using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Полный блок машинных параметров ядра ЧПУ. Побайтная раскладка без выравнивания: порядок,
    /// типы полей и длины массивов задают смещения в образе ядра и в бинарных файлах МП.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct NcMachParam_t
    {
        /// <summary>
        /// Описание машинных параметров.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PcNcConstants.MaxMpDescrLen_C * 2)]
        [String16]
        public Byte[] mp_descr;

        public GlobalMachParam_t GlobalMachParam;

        public HardwareMachParam_t HardwareMachParam;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PcNcConstants.MaxChannelsCount_C, ArraySubType = UnmanagedType.Struct)]
        public ChannelMachParam_t[] ChannelMachParam;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PcNcConstants.MaxAxesCount_C, ArraySubType = UnmanagedType.Struct)]
        public AxisMachParam_t[] AxesMachParam;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PcNcConstants.MaxDrivesCount_C, ArraySubType = UnmanagedType.Struct)]
        public DriveMachParam_t[] DriveMachParam;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PcNcConstants.MaxCOMPortsCount_C, ArraySubType = UnmanagedType.Struct)]
        public COMPortMachParam_t[] COMPortMachParam;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PcNcConstants.MaxNcPanelsCount_C, ArraySubType = UnmanagedType.Struct)]
        public NcPanelMachParam_t[] NcPanelMachParam;

        /// <summary>
        /// Создаёт обнулённый блок, в котором все массивы имеют свою полную длину.
        /// </summary>
        public static NcMachParam_t Create()
        {
            NcMachParam_t mp = new NcMachParam_t();
            byte[] buff = new byte[Marshal.SizeOf(typeof(NcMachParam_t))];
            MarshalHelper.ByteArrayToStruct<NcMachParam_t>(buff, 0, ref mp);
            mp.GlobalMachParam.major_version = PcNcConstants.NC_MP_MAJOR_VERSION_C;
            mp.GlobalMachParam.minor_version = PcNcConstants.NC_MP_MINOR_VERSION_C;
            return mp;
        }

        /// <summary>
        /// Приводит блок, прочитанный из файла старой версии, к текущей: массивы верхнего уровня,
        /// которых нет или которые короче, получают полную длину (недостающее - нули), версия - текущая.
        /// </summary>
        public void CorrectOldVersion()
        {
            NcMachParam_t full = Create();
            mp_descr = Fit(mp_descr, full.mp_descr);
            ChannelMachParam = Fit(ChannelMachParam, full.ChannelMachParam);
            AxesMachParam = Fit(AxesMachParam, full.AxesMachParam);
            DriveMachParam = Fit(DriveMachParam, full.DriveMachParam);
            COMPortMachParam = Fit(COMPortMachParam, full.COMPortMachParam);
            NcPanelMachParam = Fit(NcPanelMachParam, full.NcPanelMachParam);
            GlobalMachParam.major_version = PcNcConstants.NC_MP_MAJOR_VERSION_C;
            GlobalMachParam.minor_version = PcNcConstants.NC_MP_MINOR_VERSION_C;
        }

        private static T[] Fit<T>(T[] src, T[] full)
        {
            if (src != null)
                Array.Copy(src, full, Math.Min(src.Length, full.Length));
            return full;
        }
    }
}
