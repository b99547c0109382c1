/*
 * Byte-sized UPS protocol selector: 0 is unknown, 1 is Megatec_2_7.
 */
namespace EvvaVo
{
    public enum UPSProtocolType : byte
    {
        UPS_Unknown_Protocol = 0,
        UPS_Megatec_2_7 = 1,
    }
}
