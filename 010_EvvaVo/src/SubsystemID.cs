/*
 * Subsystem identifiers stored as uint, with explicit values that are not contiguous. A cast from
 * an unlisted uint still compiles but matches no member.
 */
namespace EvvaVo
{
    /// <summary>
    /// Идентификаторы подсистем
    /// </summary>
    public enum SubsystemID : uint
    {
        TEST_X_DATA_ID_C = 13,
        SOFT_PLC_ID_C = 25,
        DIAG_SUBS_ID_C = 130,
        ZEROSHIFT_ID_C = 140,
        PLC_XDATA_ID_C = 150,
        TOOL_TABLE_ID_C = 230,
        PLC_NC_M_COMMAND_CFG_ID_C = 250,
    }
}
