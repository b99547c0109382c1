/*
 * Contract for building a graphic object for a requested object type.
 */
namespace FBComponents
{
    public interface IFBComponentManager
    {
        SoftPLCObjectGraph CreateBlock(SoftPLCObjectType blockType);
    }
}
