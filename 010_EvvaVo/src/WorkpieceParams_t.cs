namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// параметры заготовки
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct WorkpieceParams_t
    {
        /// <summary>
        /// описание заготовки валидно/невалидно
        /// зависит от выполнения G54-G59 
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte valid;

        /// <summary>
        /// форма заготовки
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte shape;

        /// <summary>
        /// признак как задана геометрия заготовки
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte param;

        /// <summary>
        /// размер по X
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float size1;

        /// <summary>
        /// размер по Y
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float size2;

        /// <summary>
        /// размер по Z
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float size3;

        /// <summary>
        /// координата 0 по X
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float zero_x;

        /// <summary>
        /// координата 0 по Y
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float zero_y;

        /// <summary>
        /// координата 0 по Z
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float zero_z;

        /// <summary>
        /// От 0-левого переднего угла параллелепипеда, до линии 
        /// от него к правому переднему углу становится +(плюс)
        /// Угол поворота заготовки - по Z
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float phi;

        /// <summary>
        /// От 0-левого переднего угла параллелепипеда, до линии 
        /// от него к левому заднему углу становится +(плюс)
        /// Угол поворота заготовки - по Y
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float theta;

        /// <summary>
        /// От 0-левого переднего угла параллелепипеда, до линии 
        /// от него к левому верхнему углу становится +(плюс)
        /// Угол поворота заготовки - по X
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float psi;

        /// <summary>
        /// Дискретность ищмерительной системы ЭТУС ЧПУ
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 resolution;

        /// <summary>
        /// режим работы оператора (упрощённый ввод или скобки по сторонам)
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte mode;

        /// <summary>
        /// версия информации с задержкой обновления для исключения асинхронной работы
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 version;

        /// <summary>
        /// версия информации с немедленным обновлением
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 set_wp_version;
    };
}
