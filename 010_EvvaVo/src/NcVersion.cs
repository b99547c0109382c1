/*
 * Mirrors the version record reported by a native driver and CNC kernel as marshalled structs
 * whose byte layout must match the native side. Read-only string properties turn the raw fields
 * into text for a property editor. NC_VERSION_T nests DRV_VERSION_T, KERNEL_VERSION_T and
 * LIBS_VERSION_T in that order, so it marshals as their three blocks back to back: 264 + 672 + 256
 * = 1192 bytes. Text fields are fixed byte buffers decoded through TextUtilites.GetAsciiString,
 * and numeric fields are formatted in decimal.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EvvaVo {

    // Коробочка для характеристик драйвера
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct DRV_VERSION_T {

        // Коробочка для версии ОС драйвера
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] os_text;

        // Коробочка для даты создания драйвера
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] date_text;

        // Коробочка для времини создания драйвера
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] time_text;

        // Коробочка для описания драйвера
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] drv_desc_text;

        // Число версии драйвера
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 drv_version;

        // Признак работы на виртуальной машине
        [MarshalAs(UnmanagedType.U1)]
        public Byte is_virtual;

        /// <summary>
        /// With Pack = 1 the marshaller adds no padding, so this byte and the two after it hold
        /// their own places in the native layout; removing any of them would shift every field that
        /// follows in NC_VERSION_T, starting with the kernel block.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_reserve1;

        /// <summary>
        /// Second of the three reserve bytes; together with is_virtual they bring the struct to 4 *
        /// 64 + 4 + 4 = 264 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_reserve2;

        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_reserve3;

        /// <summary>
        /// DisplayName and Description are the standard ComponentModel captions; the getter decodes
        /// the 64-byte os_text buffer.
        /// </summary>
        [DisplayName("ОС")]
        [Description("Название ОС")]
        [PropertyOrder(1)]
        public String OsName {
            get { return TextUtilites.GetAsciiString(this.os_text); }
        }

        [DisplayName("Дата и время")]
        [Description("Дата и время компиляции драйвера")]
        [PropertyOrder(2)]
        public String DataTime {
            // Joins the separate date and time buffers with one space; string concatenation treats
            // a null part as empty, so a missing date still yields " " followed by the time.
            get { return "" + TextUtilites.GetAsciiString(this.date_text) + " " + TextUtilites.GetAsciiString(this.time_text); }
        }

        [DisplayName("Версия")]
        [Description("Версия драйвера")]
        [PropertyOrder(3)]
        public String Version {
            // The raw 32-bit number is shown in decimal without being split into parts, so a value
            // of 0x00010002 appears as "65538".
            get { return "" + this.drv_version.ToString(); }
        }

        [DisplayName("Описание")]
        [Description("Описание драйвера")]
        [PropertyOrder(4)]
        public String Description {
            get { return "" + TextUtilites.GetAsciiString(this.drv_desc_text); }
        }

        // Переопределяем ToString
        public override string ToString() {
            // Returns a fixed caption instead of field content, so anything showing this struct as
            // a single value sees the same text for every driver.
            return "Характеристики драйвера";
        }
    }

    // Коробочка для характеристик ядра
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct KERNEL_VERSION_T {

        // Коробочка для версии ОС ядра
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] os_ext_text;

        // Коробочка для платформы ядра
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] platform_text;

        // Коробочка для даты и времени создания ядра
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] date_time_text;

        // Коробочка для особенностей ядра
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] feature_text;

        // Коробочка для резерва
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] reserve_text;

        // Версия ядра ЧПУ
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 nc_major_version;

        /// <summary>
        /// Minor part of the NC kernel version; KernelVersions prints it after nc_major_version,
        /// separated by a dot.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 nc_minor_version;

        // Версия ядра МП
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 mp_major_version;

        /// <summary>
        /// Minor part of the MP version; together with mp_major_version and dbg_mp_version it forms
        /// a three-part MP number.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 mp_minor_version;

        /// <summary>
        /// Third MP component, printed last in the "MP:" group.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 dbg_mp_version;

        // Версия подсистемы обработки файлов
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 fs_version;

        // Разрядность (в байтах)
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_runtime_ptr_len;

        // Разрядность (в байтах) типа с какой компилировалось ядро
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_compile_ptr_len;

        // Версия компилятора
        // Старшая версия 
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_compile1;

        // Младшая версия
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_compile2;

        // Коробочка для третьей части версии компилятора
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_compile3;

        /// <summary>
        /// Builds one line from the six numeric version fields.
        /// </summary>
        [DisplayName("Версии ЧПУ")]
        [Description("Версии ядра ЧПУ")]
        [PropertyOrder(1)]
        public String KernelVersions {
            // Example: nc 3 and 1, mp 2 and 0, dbg 5 and fs 4 give "NC: 3.1 MP: 2.0.5 FS: 4", with
            // the groups separated by single spaces.
            get { return "" + "NC: " + this.nc_major_version.ToString() + "." + this.nc_minor_version.ToString() + " "
                    + "MP: " + this.mp_major_version.ToString() + "." + this.mp_minor_version.ToString() + "." + this.dbg_mp_version.ToString() + " " 
                    + "FS: " + this.fs_version.ToString(); }
        }

        [DisplayName("Дата и время")]
        [Description("Дата и время компиляции ядра ЧПУ")]
        [PropertyOrder(2)]
        public String DateTime {
            // Unlike the driver block, date and time share one 128-byte buffer here, so no joining
            // is needed.
            get { return "" + TextUtilites.GetAsciiString(this.date_time_text); }
        }

        [DisplayName("ОС ЧПУ")]
        [Description("ОС ядра ЧПУ")]
        [PropertyOrder(3)]
        public String OsVersion {
            get { return "" + TextUtilites.GetAsciiString(this.os_ext_text); }
        }

        [DisplayName("Платформа ЧПУ")]
        [Description("Платформа ядра ЧПУ")]
        [PropertyOrder(4)]
        public String Platform {
            get { return "" + TextUtilites.GetAsciiString(this.platform_text); }
        }

        [DisplayName("Особенности ЧПУ")]
        [Description("Особенности ядра ЧПУ")]
        [PropertyOrder(5)]
        public String Features {
            get { return "" + TextUtilites.GetAsciiString(this.feature_text); }
        }

        [DisplayName("Разрядность платформы")]
        [Description("Разрядность платформы, на которой выполняется ядро ЧПУ")]
        [PropertyOrder(6)]
        public String RuntimePlatformBitness {
            // The field holds a pointer size in bytes and is converted to bits: 8 gives "64" and 4
            // gives "32"; byte times int is computed as int, so even 255 gives "2040" without
            // overflow.
            get { return (8 * this.uint8_runtime_ptr_len).ToString(); }
        }

        [DisplayName("Разрядность кода")]
        [Description("Разрядность кода ядра при его компиляции")]
        [PropertyOrder(7)]
        public String CompileBitness {
            // Same bytes-to-bits conversion, applied to the pointer size the kernel was built
            // with.
            get { return (8 * this.uint8_compile_ptr_len).ToString(); }
        }

        [DisplayName("Компилятор")]
        [Description("Версия компилятора")]
        [PropertyOrder(8)]
        public String CompilerVersion {
            // Two byte parts and one 32-bit part are joined with dots, so 4, 8 and 5 give "4.8.5".
            get { return "" + this.uint8_compile1.ToString() + "." + this.uint8_compile2.ToString() + "." + this.uint32_compile3.ToString(); }
        }

        // Переопределяем ToString
        public override string ToString() {
            return "Характеристики ядра ЧПУ";
        }
    }

    // Коробочка для версии библиотек, с которыми скомпилировано ядро 
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct LIBS_VERSION_T {

        // Коробочка для версии LIBC
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] libc_text;

        // Коробочка для версии libstdc++
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] libstdcpp_text;

        /// <summary>
        /// The two 128-byte buffers make this block 256 bytes.
        /// </summary>
        [DisplayName("Версия стандартной библиотеки")]
        [Description("Версия стандартной библиотеки")]
        [PropertyOrder(1)]
        public String LIBCVersion {
            get { return "" + TextUtilites.GetAsciiString(this.libc_text); }
        }

        [DisplayName("Версия библиотеки языка C++")]
        [Description("Версия библиотеки языка C++")]
        [PropertyOrder(2)]
        public String LIBCPPVersion {
            get { return "" + TextUtilites.GetAsciiString(this.libstdcpp_text); }
        }

        // Переопределяем ToString
        public override string ToString() {
            // Fixed caption, independent of the library strings.
            return "Версии библиотек ядра ЧПУ";
        }
    }

    // Коробочка для драйвера и ядра
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct NC_VERSION_T {

        /// <summary>
        /// The fields are public and marshalled in declaration order, so the three blocks must stay
        /// in this order to match the native record.
        /// </summary>
        public DRV_VERSION_T _drv_version;
        public KERNEL_VERSION_T _kernel_version;
        public LIBS_VERSION_T _libs_version;

        [DisplayName("Драйвер")]
        [Description("Характеристики драйвера ЧПУ")]
        [PropertyOrder(1)]
        public DRV_VERSION_T drv_version {
            // Returning a struct from a getter returns a copy, so changes made through this
            // property do not reach _drv_version; the copy still shares the same byte arrays.
            get { return this._drv_version; }
        }

        [DisplayName("Ядро")]
        [Description("Характеристики ядра ЧПУ")]
        [PropertyOrder(2)]
        public KERNEL_VERSION_T kernel_version {
            // Also a copy of the stored kernel block; edits through it are lost.
            get { return this._kernel_version; }
        }

        [DisplayName("Библиотеки")]
        [Description("Версии библиотек")]
        [PropertyOrder(3)]
        public LIBS_VERSION_T libs_version {
            get { return this._libs_version; }
        }

        // Переопределяем ToString
        public override string ToString() {
            // Fixed caption for the combined record.
            return "Характеристики ядра и драйвера ЧПУ";
        }

    }
}
