namespace EvvaVo
{
    /// <summary>
    /// Jog motion kind.
    /// </summary>
    public enum JogMotionKind
    {
        /// <summary>
        /// Stop.
        /// </summary>
        Stop = 0x00,

        /// <summary>
        /// Moving to absolute position.
        /// </summary>
        AbsPos = 0x01,

        /// <summary>
        /// Moving to relative position.
        /// </summary>
        RelPos = 0x02,

        /// <summary>
        /// Moving in velocity mode.
        /// </summary>
        Vel = 0x03,

        /// <summary>
        /// Moving for spindle.
        /// </summary>
        VelSpindle = 0x04,
    }
}
