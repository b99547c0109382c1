namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    //структура, характеризующая спец файл
    //назначение структуры - обеспечить при старте обращение к файлу с его последними параметрами
    //структура храниться в фиксированном именованном файле и обновление информации происходит при
    //динамических операциях (открывается файл, происходит запись в файл)
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct SpecFileInfo_t
    {
        //имя файла (с максимальной длиной имени)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] filename;

        //размер файла в байтах
        [MarshalAs(UnmanagedType.U4)]
        public uint file_size;

        //признак, что файл открыт
        [MarshalAs(UnmanagedType.U1)]
        public byte b_open;

        //резерв
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] res_data;
    }
}
