/*
 * Serializes an object into a byte buffer at a ref offset.
 */
namespace EvvaVo
{
    public interface IKernelSerialize
    {
        ErrorCodes ReadFromBuffer(byte[] data, ref int offset);
        ErrorCodes WriteToBuffer(byte[] data, ref int offset);
        int GetSizeInBytes();
    }
}
