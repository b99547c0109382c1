/*
 * Device kinds, each with a display caption in its Description attribute. Values are implicit and
 * run from 0 to 12 in declaration order.
 */
namespace EvvaVo
{
    using System.ComponentModel;

    public enum SoftPlcDeviceTypes
    {
        /// <summary>
        /// UnknownDevice is 0, so a zero-initialized field or default(SoftPlcDeviceTypes) reads as
        /// this member.
        /// </summary>
        [Description("Неизвестное устройство")]
        UnknownDevice,
        [Description("Sercos3 BusCoupler")]
        Sercos3BusCoupler,
        [Description("EtherCAT BusCoupler")]
        EthercatBusCoupler,
        [Description("Порт ввода-вывода")]
        IoPort,
        [Description("Общая память ПЛК")]
        CommonPlcMemory,
        [Description("Sercos3 привод")]
        Sercos3Drive,
        [Description("Lormerex 1455")]
        R_1455,
        [Description("Lormerex 1456")]
        R_1456,
        /// <summary>
        /// Modbus holding registers
        /// </summary>
        [Description("Modbus holding registers")]
        ModbusHR,
        /// <summary>
        /// Внешнее устройство
        /// </summary>
        [Description("Внешнее устройство")]
        OuterIo,
        /// <summary>
        /// Устройства с modbus tcp протоколом
        /// </summary>
        [Description("Modbus TCP протокол для устройств ввода/вывода")]
        ModbusTcpDevice,

        /// <summary>
        /// Values are numbered implicitly, so inserting a member above this one shifts this and
        /// every later value, which changes any stored or exchanged number.
        /// </summary>
        [Description("Modbus RTU протокол для устройств ввода/вывода")]
        ModbusRTUIo,

        [Description("Modbus RTU протокол для устройств c Input Registers")]
        ModbusRTUInpReg,
    };
}
