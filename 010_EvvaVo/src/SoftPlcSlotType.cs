/*
 * Slot capabilities as bit flags, so one value can combine several kinds.
 */
namespace EvvaVo
{
    using System;
    using System.ComponentModel;

    [Flags]
    public enum SoftPlcSlotType
    {
        /// <summary>
        /// Zero means no bits are set, so HasFlag(UnknownSlot) is true for every value.
        /// </summary>
        [Description("Неопределённый слот")]
        UnknownSlot = 0x0000,
        [Description("Цифровой вход")]
        DigitalInput = 0x0001,
        [Description("Цифровой выход")]
        DigitalOutput = 0x0002,
        /// <summary>
        /// DigitalIO is 0x0001|0x0002 = 0x0003, so HasFlag(DigitalInput) also holds for it;
        /// AnalogIO likewise is 0x000C.
        /// </summary>
        [Description("Цифровой вход и выход")]
        DigitalIO = DigitalInput|DigitalOutput,
        [Description("Аналоговый вход")]
        AnalogInput = 0x0004,
        [Description("Аналоговый выход")]
        AnalogOutput = 0x0008,
        [Description("Аналоговый вход и выход")]
        AnalogIO = AnalogInput|AnalogOutput,
        [Description("SSI вход")]
        SSI = 0x0010,
        [Description("Привод")]
        DriveSlot = 0x0040,
    }
}
