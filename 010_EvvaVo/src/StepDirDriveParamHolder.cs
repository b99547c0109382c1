/*
 * Exposes the low-level output settings of a step/direction drive: an I/O port address, the bit
 * masks for its Step, Dir and Enable signals, an inversion mask and two timings. Each property
 * reads or writes a field of the drive entry at _index in NcMachParam_t, with no unit conversion
 * and no DataLoadInProgress check. Only the address setter parses its input. The INcFunctions
 * reference is captured once in the constructor from MachParamData.Server.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace EvvaVo
{
    /// <summary>
    /// Описывает данные привода шаг-направление
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)] 
    public class StepDirDriveParamHolder
    {
        /// <summary>
        /// Index of this drive in the DriveMachParam array. It is not range-checked.
        /// </summary>
        protected int _index;
        protected MachParamData _MachParamData;
        /// <summary>
        /// Stays null when MachParamData or its Server is null at construction, and is not
        /// refreshed later.
        /// </summary>
        protected INcFunctions _iNcFunctions = null;

        public StepDirDriveParamHolder(MachParamData MachParamData, int index)
        {
            _MachParamData = MachParamData;
            _index = index;
            // Checking both references first lets the holder be built without a server without
            // throwing here.
            if (_MachParamData != null && _MachParamData.Server != null)
                _iNcFunctions = _MachParamData.Server.NcFunctions;
        }


        /// <summary>
        /// Прямой адрес (HEX)
        /// </summary>
        [CategoryAttribute("Параметры шагового привода"), DisplayName("Прямой адрес (HEX)"),
       Description("Адрес порта ввода-вывода, через который идёт управление двигателем.")]
        [PropertyOrder(1)]
        public string IoAddress
        {
            set
            {
                UInt64 i;
                // Parses the input as hexadecimal with invariant culture, so "3F8" stores 1016.
                // Text that fails to parse, including a "0x" prefix, leaves the stored address
                // unchanged and raises no error.
                if (UInt64.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i))
                {
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint64_io_address = i;
                }
            }
            get
            {
                string ret;
                // Formats the address as uppercase hexadecimal with no prefix or padding, so the
                // text round-trips through the setter.
                ret = _MachParamData._NcMachParam_t.DriveMachParam[_index].uint64_io_address.ToString("X");
                return ret;
            }

        }

        /// <summary>
        /// Маска сигнала Step
        /// </summary>
        [CategoryAttribute("Параметры шагового привода"), DisplayName("Маска сигнала Step (DEC)"),
       Description("Маска сигнала Step, определяющая, какой бит будет использоваться для этого сигнала.")]
        [PropertyOrder(2)]
        public byte StepMask
        {
            get
            {
                // The mask is stored exactly as entered. As the display name says, it is a decimal
                // byte, so a mask for bit 2 is entered as 4.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_step_mask;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_step_mask = value;
            }
        }

        /// <summary>
        /// Маска сигнала Dir
        /// </summary>
        [CategoryAttribute("Параметры шагового привода"), DisplayName("Маска сигнала Dir (DEC)"),
       Description("Маска сигнала Dir, определяющая, какой бит будет использоваться для этого сигнала.")]
        [PropertyOrder(3)]
        public byte DirMask
        {
            get
            {
                // Same storage rule as StepMask, for the direction signal's byte.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_dir_mask;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_dir_mask = value;
            }
        }

        /// <summary>
        /// Маска сигнала Enable
        /// </summary>
        [CategoryAttribute("Параметры шагового привода"), DisplayName("Маска сигнала Enable (DEC)"),
       Description("Маска сигнала Enable, определяющая, какой бит будет использоваться для этого сигнала.")]
        [PropertyOrder(4)]
        public byte EnableMask
        {
            get
            {
                // Same storage rule as StepMask, for the enable signal's byte.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_enable_mask;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_enable_mask = value;
            }
        }

        /// <summary>
        /// Маска инверсии
        /// </summary>
        [CategoryAttribute("Параметры шагового привода"), DisplayName("Маска инверсии сигналов (DEC)"),
       Description("Маска инверсии сигналов прямого управления двигателем.")]
        [PropertyOrder(5)]
        public byte InverseMask
        {
            get
            {
                // Inversion mask for the direct motor control signals, stored unchanged.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_inverse_mask;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_inverse_mask = value;
            }
        }

        /// <summary>
        /// Длительность задержки сигналов в микросекундах
        /// </summary>
        [CategoryAttribute("Параметры шагового привода"), DisplayName("Длительность задержки сигналов, мкс"),
       Description("Длительность задержки выдачи отдельных сигналов, мкс.")]
        [PropertyOrder(6)]
        public byte DelayTimeMks
        {
            get
            {
                // Both timings are single bytes, so the byte type limits them to 0–255
                // microseconds.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_delay_time_mks;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_delay_time_mks = value;
            }
        }

        /// <summary>
        /// Длительность сигналов в микросекундах
        /// </summary>
        [CategoryAttribute("Параметры шагового привода"), DisplayName("Длительность сигналов, мкс"),
       Description("Длительность сигналов прямого управления двигателем, мкс.")]
        [PropertyOrder(7)]
        public byte ImpTimeMks
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_imp_time_mks;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_imp_time_mks = value;
            }
        }

        /// <summary>
        /// Выдаёт строковое представление класса
        /// </summary>
        /// <returns>Строковое представление класса</returns>
        public override string ToString()
        {
            string strResult;

            // Fixed caption; it shows no parameter values.
            strResult = "Параметры шагового привода";

            return strResult;
        }

    }

}
