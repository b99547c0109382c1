/*
 * Implements IPlcMemoryWrapper over the server's NcFunctions, always addressing the PLC device.
 * Every read and write first maps the addressing-type string to a data kind and byte size through
 * GetMemoryRange. It then checks indices against that size and checks that Init has stored a
 * server, and only then forwards to the matching GetPlc or SetPlc call. Failures return
 * GenericError, and most of them leave a message for GetLastError. That message is not cleared on
 * success. Multi-byte values are read with the low byte first. The three variable-related methods
 * at the end return fixed results without contacting the server.
 */
using System;
using System.Text;

namespace EvvaVo
{
  /// <summary>
  /// Класс для работы с областью памяти ПЛК, доступной через server (NC Settings).
  /// </summary>
  public class ModbusPlcMemoryWrapper : IPlcMemoryWrapper
  {
    /// <summary>
    /// Place values used to assemble bytes into integers: 2^8, 2^16 and 2^24.
    /// </summary>
    protected static readonly uint MaxByteValue = 256;
    protected static readonly uint MaxTwoBytesValue = 65536;
    protected static readonly uint MaxThreeBytesValue = 16777216;

    private AbstractServer _server = null;
    private string _stError = string.Empty;
    /// <summary>
    /// Byte sizes of the inputs, outputs and marks areas, as handed out by GetMemoryRange.
    /// </summary>
    private const uint InputByteCount = 2;
    private const uint OutputByteCount = 2;
    private const uint RegisterByteCount = 400;

    public ModbusPlcMemoryWrapper()
    {
    }

    /// <summary>
    /// A null server returns GenericError without touching _stError, and any server stored earlier
    /// is kept.
    /// </summary>
    public ErrorCodes Init(AbstractServer abstractServer)
    {
      if (abstractServer == null)
      {
        return ErrorCodes.GenericError;
      }

      _server = abstractServer;

      return ErrorCodes.NoError;
    }

    public string GetLastError() { return _stError; }

    /// <summary>
    /// Чтение бита.
    /// </summary>
    public ErrorCodes GetBit(string addressingType, int byteIndex, int bitIndex, ref bool bitVal)
    {
      uint memorySize = 0;
      EvvaVo.PlcDataKinds dataKind = PlcDataKinds.Marker;
      if (GetMemoryRange(addressingType, out memorySize, out dataKind) != ErrorCodes.NoError)
      {
        return ErrorCodes.GenericError;
      }

      // For example, on inputs (2 bytes) byte indices 0 and 1 pass, while 2 fails here.
      if (byteIndex >= memorySize)
      {
        _stError = "Значение индекса выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      // Bits are numbered 0 to 7 within the addressed byte.
      if (bitIndex < 0 || bitIndex > 7)
      {
        _stError = "Значение индекса бита выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (_server == null)
      {
        _stError = "Не возможно подключиться к ядру системы ЧПУ.";
        return ErrorCodes.GenericError;
      }

      // The server writes straight into bitVal. Its failure code is replaced by GenericError plus
      // a message.
      if (_server.NcFunctions.GetPlcBit(PlcDeviceTypes.PLC, dataKind,
          (uint)byteIndex, (byte)bitIndex, out bitVal) != ErrorCodes.NoError)
      {
        _stError = "Не удалось получить данные.";
        return ErrorCodes.GenericError;
      }

      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Чтение байта.
    /// </summary>
    public ErrorCodes GetByte(string addressingType, int byteIndex, ref byte byteVal)
    {
      uint memorySize = 0;
      EvvaVo.PlcDataKinds dataKind = PlcDataKinds.Marker;
      if (GetMemoryRange(addressingType, out memorySize, out dataKind) != ErrorCodes.NoError)
      {
        return ErrorCodes.GenericError;
      }

      if (byteIndex >= memorySize)
      {
        _stError = "Значение индекса выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (_server == null)
      {
        _stError = "Не возможно подключиться к ядру системы ЧПУ.";
        return ErrorCodes.GenericError;
      }

      if (_server.NcFunctions.GetPlcByte(PlcDeviceTypes.PLC, dataKind,
          (uint)byteIndex, out byteVal) != ErrorCodes.NoError)
      {
        _stError = "Не удалось получить данные.";
        return ErrorCodes.GenericError;
      }

      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Чтение слова.
    /// </summary>
    public ErrorCodes GetWord(string addressingType, int index, ref ushort wordVal)
    {
      uint memorySize = 0;
      EvvaVo.PlcDataKinds dataKind = PlcDataKinds.Marker;
      if (GetMemoryRange(addressingType, out memorySize, out dataKind) != ErrorCodes.NoError)
      {
        return ErrorCodes.GenericError;
      }

      if (index >= memorySize)
      {
        _stError = "Значение индекса выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      // A word needs index and index+1 inside the area. On inputs or outputs only index 0 passes,
      // and on marks indices 0 to 398 pass.
      if ((index + 1) >= memorySize)
      {
        _stError = "Индекс слова выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (_server == null)
      {
        _stError = "Не возможно подключиться к ядру системы ЧПУ.";
        return ErrorCodes.GenericError;
      }

      byte[] bt_word = null;
      if (_server.NcFunctions.GetPlcData(PlcDeviceTypes.PLC, dataKind,
          (uint)index, 2, out bt_word) != ErrorCodes.NoError)
      {
        _stError = "Не удалось получить данные.";
        return ErrorCodes.GenericError;
      }

      // Low byte first: bytes {52, 18} give 18*256+52 = 4660.
      wordVal = (ushort)(bt_word[1] * MaxByteValue + bt_word[0]);

      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Чтение двойного слова.
    /// </summary>
    public ErrorCodes GetDWord(string addressingType, int index, ref uint dwordVal)
    {
      uint memorySize = 0;
      EvvaVo.PlcDataKinds dataKind = PlcDataKinds.Marker;
      if (GetMemoryRange(addressingType, out memorySize, out dataKind) != ErrorCodes.NoError)
      {
        return ErrorCodes.GenericError;
      }

      if (index >= memorySize)
      {
        _stError = "Значение индекса выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      // A double word needs four bytes, so on the 2-byte inputs and outputs no index passes. On
      // marks the allowed indices are 0 to 396.
      if ((index + 3) >= memorySize)
      {
        _stError = "Индекс двойного слова выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (_server == null)
      {
        _stError = "Не возможно подключиться к ядру системы ЧПУ.";
        return ErrorCodes.GenericError;
      }

      byte[] bt_word = null;
      if (_server.NcFunctions.GetPlcData(PlcDeviceTypes.PLC, dataKind,
          (uint)index, 4, out bt_word) != ErrorCodes.NoError)
      {
        _stError = "Не удалось получить данные.";
        return ErrorCodes.GenericError;
      }

      // Little-endian assembly: {1,0,0,0} gives 1, and {0,0,0,1} gives 16777216.
      dwordVal = bt_word[3] * MaxThreeBytesValue + bt_word[2] * MaxTwoBytesValue +
          bt_word[1] * MaxByteValue + bt_word[0];

      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Чтение данных.
    /// </summary>
    public ErrorCodes GetData(string addressingType, uint index, uint len, out byte[] data)
    {
      uint memorySize = 0;
      EvvaVo.PlcDataKinds dataKind = PlcDataKinds.Marker;
      // data is null on every failure path that returns before the server call.
      data = null;
      if (GetMemoryRange(addressingType, out memorySize, out dataKind) != ErrorCodes.NoError)
      {
        return ErrorCodes.GenericError;
      }

      // The ulong cast keeps index+len from wrapping in uint arithmetic. On marks, index 398 with
      // len 2 passes and len 3 fails. A len of 0 passes and is forwarded to the server.
      if (index >= memorySize || ((ulong)index + len) > memorySize)
      {
        _stError = "Значение индекса выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (_server == null)
      {
        _stError = "Не возможно подключиться к ядру системы ЧПУ.";
        return ErrorCodes.GenericError;
      }

      if (_server.NcFunctions.GetPlcData(PlcDeviceTypes.PLC, dataKind,
          index, len, out data) != ErrorCodes.NoError)
      {
        _stError = "Не удалось получить данные.";
        return ErrorCodes.GenericError;
      }

      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Установка бита.
    /// </summary>
    public ErrorCodes SetBit(string addressingType, int byteIndex, int bitIndex,
                             bool data)
    {
      uint memorySize = 0;
      EvvaVo.PlcDataKinds dataKind = PlcDataKinds.Marker;
      if (GetMemoryRange(addressingType, out memorySize, out dataKind) != ErrorCodes.NoError)
      {
        return ErrorCodes.GenericError;
      }

      // SetBit checks the bit index before the byte index, so with both out of range it reports
      // the bit message.
      if (bitIndex < 0 || bitIndex > 7)
      {
        _stError = "Значение индекса бита выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (byteIndex >= memorySize)
      {
        _stError = "Значение индекса выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (_server == null)
      {
        _stError = "Не возможно подключиться к ядру системы ЧПУ.";
        return ErrorCodes.GenericError;
      }

      // The server's own result is returned. A failure there does not update _stError.
      return _server.NcFunctions.SetPlcBit(PlcDeviceTypes.PLC, dataKind, (uint)byteIndex, (byte)bitIndex, data);
    }

    /// <summary>
    /// Установка байта.
    /// </summary>
    public ErrorCodes SetByte(string addressingType, int byteIndex, byte data)
    {
      uint memorySize = 0;
      EvvaVo.PlcDataKinds dataKind = PlcDataKinds.Marker;
      if (GetMemoryRange(addressingType, out memorySize, out dataKind) != ErrorCodes.NoError)
      {
        return ErrorCodes.GenericError;
      }

      if (byteIndex >= memorySize)
      {
        _stError = "Значение индекса выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (_server == null)
      {
        _stError = "Не возможно подключиться к ядру системы ЧПУ.";
        return ErrorCodes.GenericError;
      }

      return _server.NcFunctions.SetPlcByte(PlcDeviceTypes.PLC, dataKind, (uint)byteIndex, data);
    }

    /// <summary>
    /// Установка слова.
    /// </summary>
    public ErrorCodes SetWord(string addressingType, int index, ushort wordVal)
    {
      uint memorySize = 0;
      EvvaVo.PlcDataKinds dataKind = PlcDataKinds.Marker;
      if (GetMemoryRange(addressingType, out memorySize, out dataKind) != ErrorCodes.NoError)
      {
        return ErrorCodes.GenericError;
      }

      if (index >= memorySize)
      {
        _stError = "Значение индекса выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if ((index + 1) >= memorySize)
      {
        _stError = "Индекс слова выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (_server == null)
      {
        _stError = "Не возможно подключиться к ядру системы ЧПУ.";
        return ErrorCodes.GenericError;
      }

      // BitConverter.GetBytes follows the machine byte order. On little-endian machines this is
      // low byte first, matching how GetWord decodes.
      byte[] wordBuff = System.BitConverter.GetBytes(wordVal);
      return _server.NcFunctions.SetPlcData(PlcDeviceTypes.PLC, dataKind, (uint)index, (uint)wordBuff.Length, wordBuff);
    }

    /// <summary>
    /// Установка двойного слова.
    /// </summary>
    public ErrorCodes SetDWord(string addressingType, int index, uint dwordVal)
    {
      uint memorySize = 0;
      EvvaVo.PlcDataKinds dataKind = PlcDataKinds.Marker;
      if (GetMemoryRange(addressingType, out memorySize, out dataKind) != ErrorCodes.NoError)
      {
        return ErrorCodes.GenericError;
      }

      if (index >= memorySize)
      {
        _stError = "Значение индекса выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if ((index + 3) >= memorySize)
      {
        _stError = "Индекс двойного слова выходит за пределы области памяти.";
        return ErrorCodes.GenericError;
      }

      if (_server == null)
      {
        _stError = "Не возможно подключиться к ядру системы ЧПУ.";
        return ErrorCodes.GenericError;
      }

      // Four bytes in machine byte order, written starting at index.
      byte[] dwordBuff = System.BitConverter.GetBytes(dwordVal);
      return _server.NcFunctions.SetPlcData(PlcDeviceTypes.PLC, dataKind, (uint)index,
                          (uint)dwordBuff.Length, dwordBuff);
    }

    /// <summary>
    /// Получение типа данных и размера памяти.
    /// </summary>
    private ErrorCodes GetMemoryRange(string addressingType, out uint memorySize, out EvvaVo.PlcDataKinds dataKind)
    {
      // The out values are set first, so on any failure the caller sees size 0 and Marker.
      memorySize = 0;
      dataKind = PlcDataKinds.Marker;

      // A null or empty string gets the format message, which differs from the message for an
      // unknown area.
      if (String.IsNullOrEmpty(addressingType))
      {
        _stError = "Формат переменной задан неверно.";
        return ErrorCodes.GenericError;
      }

      // The == comparison is ordinal and case-sensitive against the AddressingType constants.
      if (addressingType == AddressingType.Inputs)
      {
        memorySize = InputByteCount;
        dataKind = PlcDataKinds.Input;
      }
      else if (addressingType == AddressingType.Outputs)
      {
        memorySize = OutputByteCount;
        dataKind = PlcDataKinds.Output;
      }
      else if (addressingType == AddressingType.Marks)
      {
        memorySize = RegisterByteCount;
        dataKind = PlcDataKinds.Marker;
      }
      else if (addressingType == AddressingType.MemorySoftPlc)
      {
        // The MemorySoftPlc and AllMemoryCPM areas are recognised but rejected with a "not
        // supported" message, unlike unknown strings.
        _stError = "Область памяти не поддерживается контроллером.";
        return ErrorCodes.GenericError;
      }
      else if (addressingType == AddressingType.AllMemoryCPM)
      {
        _stError = "Область памяти не поддерживается контроллером.";
        return ErrorCodes.GenericError;
      }
      else
      {
        _stError = "Область памяти задана не верно.";
        return ErrorCodes.GenericError;
      }

      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Загрузка описательной части переменной.
    /// </summary>
    public PlcVarDescription LoadDescription(string dataFormat, string addressingType,
                                             int index, uint bitIndex, byte flagsData)
    {
      // The arguments are not used. The result carries the constructor defaults: ObjID
      // uint.MaxValue, flags 0, and an eight-entry path of zeros.
      PlcVarDescription description = new PlcVarDescription();

      return description;
    }

    /// <summary>
    /// Активация/деактивация/переподключение переменной.
    /// </summary>
    public bool ActivateDeactivateVarialbe(string dataFormat, string addressingType,
                                                  int index, uint bitIndex, byte flagsData)
    {
      // Always returns false without calling the server.
      return false;
    }

    public bool WriteAttachedVarialbe(string dataFormat, string addressingType,
                                             int index, uint bitIndex, byte flagsData,
                                             byte[] value)
    {
      // Always returns false, and the value is not written anywhere.
      return false;
    }
  }
}
