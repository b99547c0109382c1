/*
 * Describes one PLC variable: its description text, a flag byte, an object id and a path of ids.
 * The defaults are ObjID uint.MaxValue, flags 0 and eight zero path ids. SetDataFromBuff replaces
 * these values from a reply buffer. The Is properties each test one flag bit, and GetPath renders
 * the id path.
 */
using System;

namespace EvvaVo
{
  public class PlcVarDescription
  {
    public string ObjectDesc { get; set; } //описание переменной

    /// <summary>
    /// Each constant is a single bit of _block_type_flags.
    /// </summary>
    private const byte BLKT_OUTPUT = 1;
    private const byte BLKT_INPUT = 2;
    private const byte BLKT_NEW_OR_DELETED_OBJ = 4;
    private const byte BLKT_SYNC_VAR = 8;
    private const byte BLKT_MUTUAL_VAR = 16;
    private const byte BLKT_CONNECTOR_ACTIVE = 32;
    private const byte BLKT_SYSTEM_VAR = 64;
    private const byte BLKT_DIAG_ACTIVE = 128;

    /// <summary>
    /// Starts at 8 and is replaced by the id count from the buffer. Level reports it.
    /// </summary>
    private uint _ids_path_count = 8;
    private const uint _commandID = 80;
    private uint _read_data = 0;
    private uint _read_byte = 0;
    private uint _read_bit = 0;
    private uint _objId;
    private byte _block_type_flags;
    private uint[] _idPathArray;

    public PlcVarDescription()
    {
      _objId = uint.MaxValue;
      _block_type_flags = 0;
      ReInitPathArray();
    }

    public void ReInitPathArray()
    {
      // A new array always matches the current count, so the path length follows the last parsed
      // id count.
      _idPathArray = new uint[_ids_path_count];
      for (int i = 0; i < _ids_path_count; i++)
      {
        _idPathArray[i] = 0;
      }
    }

    public uint Level //количество имен (каждое имя - xml тег) в пути к переменной
    {
      get { return _ids_path_count; }
    }

    public string GetPath()
    {
      string path = "";
      //записываем в правильном порядке (справа налево)
      for (int i = (_idPathArray.Length - 1); i >= 0; i--)
      {
        if (_idPathArray[i] > 0)
          path += _idPathArray[i].ToString() + "/";
      }

      return path;
    }
    //id-номер объекта
    public uint ObjID
    {
      get { return _objId; }
    }

    public bool IsOutput
    {
      get { return (_block_type_flags & BLKT_OUTPUT) > 0; }
    }

    //признак входа
    public bool IsInput
    {
      get { return (_block_type_flags & BLKT_INPUT) > 0; }
    }

    //признак динамической памяти
    public bool IsDinamic
    {
      get { return (_block_type_flags & BLKT_NEW_OR_DELETED_OBJ) > 0; }
    }

    //признак синхронизируемых объектов
    public bool IsSyncAble
    {
      get { return (_block_type_flags & BLKT_SYNC_VAR) > 0; }
    }

    //признак общей области памяти, на которую ссылаются как переменные программ ПЛК, так и параметры СЧПУ
    public bool IsMultiReferensed
    {
      get { return (_block_type_flags & BLKT_MUTUAL_VAR) > 0; }
    }

    //активный соединитель - соединитель, который управляется ПЛК
    public bool IsActiveConnector
    {
      get { return (_block_type_flags & BLKT_CONNECTOR_ACTIVE) > 0; }
      set
      {
        //устанавливаем или сбрасываем соответствующий бит
        if (value)
          _block_type_flags |= BLKT_CONNECTOR_ACTIVE;
        else
          _block_type_flags &= unchecked((byte)~BLKT_CONNECTOR_ACTIVE);
      }
    }

    //признак пользовательского блока, т.е. не системного
    public bool IsUserBlockPart
    {
      // True whenever the system bit 64 is clear.
      get { return (_block_type_flags & BLKT_SYSTEM_VAR) <= 0; }
    }

    //признак объекта, запущенного на диагностику последовательности
    public bool IsDiagActive
    {
      get { return (_block_type_flags & BLKT_DIAG_ACTIVE) > 0; }
    }

    public byte VarFlags
    {
      get { return _block_type_flags; }
    }

    /// <summary>
    /// Layout: bytes 0-3 are skipped, then 4-7, 8-11 and 12-15 hold three uints. A 256-byte
    /// description follows at 16, then the flags at 272, the id count at 273, a 4-byte object id,
    /// and the path ids. count is the valid length, not buff.Length.
    /// </summary>
    public bool SetDataFromBuff(byte[] buff, uint count)
    {
      int offset = 4; //4 на id команды

      // Fewer than 20 bytes is rejected before any field changes.
      if (count < 20)
        return false; //mistake

      _read_data = BitConverter.ToUInt32(buff, offset);
      offset += 4;
      _read_byte = BitConverter.ToUInt32(buff, offset);
      offset += 4;
      _read_bit = BitConverter.ToUInt32(buff, offset);
      offset += 4;

      uint const_size = 256;
      // The description ends at offset 272, so count must exceed 272.
      if ((offset + const_size) >= count)
        return false; //mistake
      byte[] buff_desc = new byte[const_size];
      Array.Copy(buff, offset, buff_desc, 0, const_size);
      ObjectDesc = TextUtilites.GetUnicodeString(buff_desc);
      offset += (int)const_size;
      if (offset >= count)
        return false; //mistake

      _block_type_flags = (byte)buff[offset];
      offset++;
      byte variableIdsCount = (byte)buff[offset];
      offset++;
      if (offset >= count)
        return false; //mistake
      // For example, 3 ids need at least 12 bytes left after offset 274.
      if ((variableIdsCount * 4) > (count - offset))
        return false; //mistake
      _objId = BitConverter.ToUInt32(buff, offset);
      offset += 4;
      // A false return can leave earlier fields such as the description and flags already
      // overwritten.
      _ids_path_count = variableIdsCount;
      ReInitPathArray();
      if (variableIdsCount > 0)
      {
        for (int i = 0; i < _ids_path_count; i++)
        {
          // Each path id requires the offset to still be below count before it is read.
          if (offset >= count)
            return false; //mistake
          _idPathArray[i] = BitConverter.ToUInt32(buff, offset);
          offset += 4;
        }
      }

      return true;
    }
  }
}
