using System;

namespace EvvaVo
{
    /// <summary>
    /// One slot inside a device.
    /// </summary>
    public interface IIoSlot : IIoConfigItem
    {
        /// <summary>
        /// Position of the slot within its device.
        /// </summary>
        UInt32 Index { get; }

        // тип записи
        SoftPlcSlotType SlotType { get; set; }
        // длина входных данных в битах
        UInt32 InpLenBits { get; set; }
        // смещение входных данных в покальной памяти кода плк
        UInt32 InpOffset { get; set; }
        // длина выходных данных в битах
        UInt32 OutLenBits { get; set; }
        // смещение выходных данных в покальной памяти кода плк
        UInt32 OutOffset { get; set; }

        // Получение родительского устройства
        IIoDevice GetDevice();

        // ЧИСЛО КАНАЛОВ ПРИВОДА
        UInt32 DataChanNum { get; set; }

        /// <summary>
        /// Reserved values.
        /// </summary>
        UInt32 Reserve2 { get; set; }
        UInt32 Reserve3 { get; set; }
        UInt32 Reserve4 { get; set; }
    }
}
