using System;

namespace EvvaVo
{
    /// <summary>
    /// Links the configuration model to the kernel.
    /// </summary>
    public interface IIoConfigHandler
    {
        /// <summary>
        /// Check this before calling the kernel load and send methods.
        /// </summary>
        bool IsConnected { get; }

        // Получить количество устройств ввода-вывода
        ErrorCodes GetDeviceCount(out UInt32 dev_count);
        // Получить объект устройства ввода-вывода по порядковому номеру
        ErrorCodes GetDeviceAt(IIoConfig config, UInt32 dev_index, out IIoDevice device);

        // Получить количество слотов устройства ввода-вывода
        ErrorCodes GetSlotCount(IIoDevice device, out UInt32 slot_count);
        // Получить объект слота устройства ввода-вывода по порядковому номеру
        ErrorCodes GetSlotAt(IIoDevice device, UInt32 slot_index, out IIoSlot slot);

        // Загрузить конфигурацию устройств ввода-вывода из ядра
        IIoConfig LoadConfigInfoFromKernel();
        // Отправить на ядро конфигурацию устройств ввода-вывода
        ErrorCodes SendConfigToKernel(IIoConfig cfg);
    }
}
