/*
 * Numbers five NC panel types consecutively from 0 to 4 as uint values.
 */
namespace EvvaVo
{
    /// <summary>
    /// Типы панелей УЧПУ.
    /// </summary>
    /// 
    public enum NCPanelsType : uint
    {
        NC_LANNEVIO40 = 0,

        NC_LANNEVIO43 = 1,

        NC_LANNEVIO_HYDRO = 2,

        NC_LANNEVIO_PLC_BASE = 3,

        NC_TCP_PANEL = 4
    }
}
