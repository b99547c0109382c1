using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Часы работы системы ЧПУ, ответ ядра на NCGetHours: общее время, 8 каналов, 32 привода.
    /// Класс (а не структура), чтобы новый объект сразу имел массивы полной длины.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public class OutNcHoursData
    {
        public OutUnitHoursData nc_hours;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PcNcConstants.MaxChannelsCount_C, ArraySubType = UnmanagedType.Struct)]
        public OutUnitHoursData[] chan_hours;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PcNcConstants.MaxDrivesCount_C, ArraySubType = UnmanagedType.Struct)]
        public OutUnitHoursData[] dr_hours;

        public OutNcHoursData()
        {
            chan_hours = new OutUnitHoursData[PcNcConstants.MaxChannelsCount_C];
            dr_hours = new OutUnitHoursData[PcNcConstants.MaxDrivesCount_C];
        }
    }
}
