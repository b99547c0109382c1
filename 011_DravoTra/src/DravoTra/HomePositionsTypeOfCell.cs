/*
 * Lists cell kinds for home positions, with Unknown first so that it is the zero default value.
 */
namespace DravoTra
{
    public enum HomePositionsTypeOfCell
    {
        Unknown, AxParam, DriveParam, HpUsed,
        HpPhysVal, HpDrvVal, HpEmpty
    }
}
