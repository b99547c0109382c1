namespace EvvaVo
{
    /// <summary>
    /// Kind of channel measurement data asked for with the ChannelMeasurement server request;
    /// sent as a ushort after the channel number.
    /// </summary>
    public enum ChannelType : ushort
    {
        ChannelType_Touch = 0,
        ChannelType_Touch_Probe_Way = 1,
        ChannelType_Ball_Stylus_Radius = 2,
        ChannelType_Spindle_Measurement_Axis_Offset = 3,
    }
}
