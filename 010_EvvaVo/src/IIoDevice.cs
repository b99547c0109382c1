using System;

namespace EvvaVo
{
    /// <summary>
    /// An I/O device node whose children are slots.
    /// </summary>
    public interface IIoDevice : IIoConfigItem, IIoConfigComplex
    {
        /// <summary>
        /// Position of the device in the configuration.
        /// </summary>
        UInt32 Index { get; }

        // тип устройства ввода вывода
        SoftPlcDeviceTypes DeviceType { get; set; }
        // включено ли устройство
        Boolean Enabled { get; set; }
        // аппаратный адрес устройства (серийный номер, сетевой адрес и т.п.)
        UInt32 HardwareAddress { get; set; }
        // базовый физический адрес устройства
        UInt64 BasePhysAddress { get; set; }
        // размер входного буфера в байтах
        UInt32 InpSizeBytes { get; set; }
        // физическое смещение входного буфера
        UInt32 InpPhysOffset { get; set; }
        // смещение входного буфера в покальной памяти кода плк
        UInt32 InpCplcmOffset { get; set; }
        // размер выходного буфера в байтах
        UInt32 OutSizeBytes { get; set; }
        // физическое смещение выходного буфера
        UInt32 OutPhysOffset { get; set; }
        // смещение выходного буфера в покальной памяти кода плк
        UInt32 OutCplcmOffset { get; set; }

        /// <summary>
        /// Slot at the given position within this device.
        /// </summary>
        IIoSlot GetSlotAt(int index);


        // резерв
        UInt32 Reserve1 { get; set; }
        // резерв
        UInt32 Reserve2 { get; set; }
        // резерв
        UInt32 Reserve3 { get; set; }
        // резерв
        UInt32 Reserve4 { get; set; }
    }
}
