using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Перечисление обработчиков прерывания.
    /// </summary>
    /// 
    public enum InterruptHandlerType : byte
    {
        /// <summary>
        /// Не назначен.
        /// </summary>
        /// 
        [Description("Не назначен")]
        Empty = 0x00,

        /// <summary>
        /// Sercos II.
        /// </summary>
        /// 
        [Description("SERCOS 2")]
        Sercos2 = 0x02,

        /// <summary>
        /// Sercos III.
        /// </summary>
        /// 
        [Description("SERCOS 3")]
        Sercos3 = 0x03,

        /// <summary>
        /// Modbus.
        /// </summary>
        [Description("Omron Memobus")]
        Omron_Memobus = 0x04,

        /// <summary>
        /// EtherCAT.
        /// </summary>
        /// 
        [Description("EtherCAT")]
        EtherCAT = 0x05,

        /// <summary>
        /// CAN.
        /// </summary>
        /// 
        [Description("CAN")]
        CANBus = 0x06,
        
        /// <summary>
        /// Внешний интерфейс.
        /// </summary>
        /// 
        [Description("Outer")]
        Outer = 0x07,

        /// <summary>
        /// Values from 0x08 to 0x0B are local or PLC-side handlers without a bus protocol.
        /// </summary>
        [Description("SoftPlc")]
        SoftPlc = 0x08,

        /// <summary>
        /// Step/direction pulse drive.
        /// </summary>
        [Description("Шаговый двигатель")]
        StepDir = 0x09,

        /// <summary>
        /// Encoder-only source.
        /// </summary>
        [Description("Piso энкодер")]
        PisoEncoder = 0x0A,

        /// <summary>
        /// Step/direction drive applied to a hydraulic spool valve.
        /// </summary>
        [Description("Шаговый двигатель золотника гидропривода")]
        StepDirHydro = 0x0B,

        /// <summary>
        /// Виртуальная ось Робоком.
        /// </summary>
        /// 
        [Description("Робокон R-1455")]
        R_1455 = 0x37,

        /// <summary>
        /// Виртуальная ось Робоком.
        /// </summary>
        /// 
        [Description("Робокон R-1456")]
        R_1456 = 0x38,

        /// <summary>
        /// Modbus для регистров данных.
        /// </summary>
        [Description("Modbus для регистров данных.")]
        ModbusHR = 57,

        /// <summary>
        /// Modbus TCP протокол для устройств вводв/вывода.
        /// </summary>
        [Description("Modbus TCP протокол для устройств вводв/вывода.")]
        ModbusTCP = 58,

        /// <summary>
        /// Виртуальная ось.
        /// </summary>
        /// 
        [Description("Виртуальный")]
        Virt = 0xFF
    }
}
