/*
 * Holds eight PARAM_DATA entries and fills them in order from a byte buffer at a moving offset.
 */
namespace EvvaVo
{
  //состояния программы ВВ
  public class IO_DBG_DATA_T
  {
    protected const int _size = 8;
    public PARAM_DATA[] data = null;

    public IO_DBG_DATA_T()
    {
      data = new PARAM_DATA[_size];
      for (int i = 0; i < _size; i++)
      {
        data[i] = new PARAM_DATA();
      }
    }

    public virtual int GetSizeInBytes()
    {
      // The block size is eight times the size reported by the first entry.
      return data[0].GetSizeInBytes() * _size;
    }

    public virtual ErrorCodes ReadFromBuffer(byte[] buffer, ref int offset)
    {
      // The whole block must fit before anything is read. A short or null buffer leaves the
      // entries and the offset unchanged.
      if (buffer == null || buffer.Length < (offset + GetSizeInBytes()))
        return ErrorCodes.GenericError;
      for (int i = 0; i < _size; i++)
      {
        data[i].ReadFromBuffer(buffer, ref offset);
      }
      return ErrorCodes.NoError;
    }
  }
}
