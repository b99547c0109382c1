namespace EvvaVo
{
    /// <summary>
    /// Индексы параметров регулятора привода в BaseDrvRegulator.parameters.
    /// PID параметры - шесть блоков по 4 (prop, int, diff, lim) в порядке DRIVE_REG_DATA_EX_T.
    /// </summary>
    public enum RegParamIndexes
    {
        RPI_InputUnbalance = 0,
        RPI_RestrictDeltaForCycle = 1,
        RPI_AddK = 2,
        RPI_RestrictDeltaForTime = 3,
        RPI_AddCmdAccel = 4,
        RPI_AddCmdVel = 5,
        RPI_NullCmdVelComplete = 6,
        /// <summary>
        /// Values are positions in BaseDrvRegulator.parameters rather than a dense range: 7 to 9
        /// and 11 to 19 are not named here.
        /// </summary>
        RPI_OutUnbalanceType = 10,

        /// <summary>
        /// Each PID block is four wide, so block k starts at 20 + 4*k. For example, fVel is block
        /// 2: prop is 28 and lim is 31.
        /// </summary>
        RPI_PID_in_prop = 20,
        RPI_PID_in_int = 21,
        RPI_PID_in_diff = 22,
        RPI_PID_in_lim = 23,
        RPI_PID_fPos_prop = 24,
        RPI_PID_fPos_int = 25,
        RPI_PID_fPos_diff = 26,
        RPI_PID_fPos_lim = 27,
        RPI_PID_fVel_prop = 28,
        RPI_PID_fVel_int = 29,
        RPI_PID_fVel_diff = 30,
        RPI_PID_fVel_lim = 31,
        RPI_PID_D_prop = 32,
        RPI_PID_D_int = 33,
        RPI_PID_D_diff = 34,
        RPI_PID_D_lim = 35,
        RPI_PID_fTorq_prop = 36,
        RPI_PID_fTorq_int = 37,
        RPI_PID_fTorq_diff = 38,
        RPI_PID_fTorq_lim = 39,
        RPI_PID_out_prop = 40,
        RPI_PID_out_int = 41,
        RPI_PID_out_diff = 42,
        RPI_PID_out_lim = 43,

        /// <summary>
        /// These come right after the last PID block ends at 43. Index 46 is not named.
        /// </summary>
        RPI_PID_delta_src_cmd = 44,
        RPI_PID_delta_src_cur = 45,
        RPI_DryFrictionCompensType = 47,
        RPI_DryFrictionCompensTimeMks_L = 48,
        RPI_DryFrictionCompensAddK_L = 49,
        RPI_DryFrictionCompensAddPos_L = 50,
        /// <summary>
        /// Right-side values mirror the left ones at an offset of 7: 48 to 55, 49 to 56, 50 to 57.
        /// Indexes 51 to 54 are not named.
        /// </summary>
        RPI_DryFrictionCompensTimeMks_R = 55,
        RPI_DryFrictionCompensAddK_R = 56,
        RPI_DryFrictionCompensAddPos_R = 57
    }
}
