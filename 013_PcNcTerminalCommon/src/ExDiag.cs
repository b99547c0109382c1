/*
 * Defines the command codes, states and data kinds of an external diagnostics exchange, along with
 * the structs for request headers, data headers and sensor samples. A data message pairs one
 * ExDiagDataHeader_t with an array of ExDiagSensorData_t points.
 */
namespace PcNcTerminalCommon
{
    /// <summary>
    /// Backed by uint, so each code has a fixed 32-bit size in a header field.
    /// </summary>
    public enum ExDiagCommands : uint
    {
        Unknown = 0,
        GetState = 1,
        Start = 2,
        Exit = 3,
        XData = 4,
        Pause = 5,
        Go = 6,
    }

    public enum ExDiagStates : uint
    {
        Unknown = 0,
        Started = 1,
        Run = 2,
        Destroying = 3,
        Closed = 4,
        Error = 5,
        Paused = 6,
    }

    public enum ExDiagDataKind : uint
    {
        Unknown = 0,
        State = 1,
        Points = 2,
        Efo = 3,
        Stop = 4,
        EmergStop = 5,
        XData = 6,
        /// <summary>
        /// Limits is 8, so no member of this enum has the value 7.
        /// </summary>
        Limits = 8,
    }

    public struct ExDiagRequestHeader_t
    {
        public EvvaVo.SubsystemID ID;
        public uint chanNum;
        public ExDiagCommands command_ID;
        public uint addDataSize;
    }

    public struct ExDiagDataHeader_t
    {
        public EvvaVo.SubsystemID ID;
        public uint chan_num;
        public ExDiagDataKind data_kind;
        public uint header_data;
    }

    public struct ExDiagSensorData_t
    {
        public ushort sensor_number;
        public ushort graph_number;
        public double sensor_x;
        public double sensor_y;
    }

    public struct ExDiagData_t
    {
        public ExDiagDataHeader_t header;
        public ExDiagSensorData_t[] data;
    }
}
