using System;
using System.Runtime.InteropServices;
using System.Text;


namespace EvvaVo
{
  /// <summary>
  /// Базовый класс векторов структур данных ВПО
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdBaseData<T>
  {
    /// <summary>
    /// Значения
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    protected T[] _value;

    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdBaseData()
    {
      // The default length matches SizeConst; marshaling a class whose array has a different
      // length does not give the declared fixed layout.
      _value = new T[16];
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdBaseData(int size)
    {
      _value = new T[size];
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdBaseData(int size, T default_value)
    {
      _value = new T[size];
      // A negative size throws when the array is created; size zero gives an empty vector.
      for (int i = 0; i < size; i++)
        _value[i] = default_value;
    }

    /// <summary>
    /// Размер
    /// </summary>
    public int Size
    {
      get 
      {
        if (_value == null)
          return 0;
        return _value.Length;
      }
    }

    /// <summary>
    /// Значения
    /// </summary>
    public T[] Value { get { return _value; } }

    /// <summary>
    /// Получить значение по индексу
    /// </summary>
    /// <param name="index">Индекс</param>
    public T GetValueAt(int index)
    {
      // No bounds check: an index outside 0..Size-1 throws IndexOutOfRangeException.
      return _value[index];
    }

    /// <summary>
    /// Установить значение по индексу
    /// </summary>
    /// <param name="index">Индекс</param>
    /// <param name="val">Значение</param>
    public void SetValueAt(int index, T val)
    {
      _value[index] = val;
    }

    /// <summary>
    /// Скопировать данные из другого объекта
    /// </summary>
    /// <param name="src">Исходный объект</param>
    /// <returns>Код ошибки</returns>
    public virtual ErrorCodes CopyFrom(IpdBaseData<T> src)
    {
      // An empty or null source is an error. Copying covers this object's own length, so a shorter
      // source throws inside the loop and gives GenericError with the elements before it already
      // copied.
      if (src == null || src.Size <= 0)
        return ErrorCodes.GenericError;
      try
      {
        // A longer source has its extra elements ignored.
        for (int i = 0; i < Size; i++)
          _value[i] = src._value[i];
      }
      catch(Exception ex)
      {
        Logger.LogException(ex);
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Установить все валы одним значением
    /// </summary>
    /// <param name="val">Значение</param>
    /// <returns>Код ошибки</returns>
    public virtual ErrorCodes SetAll(T val)
    {
      try
      {
        for (int i = 0; i < Size; i++)
          _value[i] = val;
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }
  }


  /// <summary>
  /// Вектор структур данных ВПО типа GVECT
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class GVectBaseData<T>
  {
    /// <summary>
    /// Значения
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    protected T[] _value;

    /// <summary>
    /// Конструктор
    /// </summary>
    public GVectBaseData()
    {
      // 64 elements, matching SizeConst for the GVECT layout.
      _value = new T[64];
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public GVectBaseData(int size)
    {
      _value = new T[size];
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public GVectBaseData(int size, T default_value)
    {
      _value = new T[size];
      for (int i = 0; i < size; i++)
        _value[i] = default_value;
    }

    /// <summary>
    /// Размер
    /// </summary>
    public int Size
    {
      get 
      { 
        if (_value == null) 
          return 0; 
        return _value.Length; 
      }
    }

    /// <summary>
    /// Значения
    /// </summary>
    public T[] Value { get { return _value; } }

    /// <summary>
    /// Получить значение по индексу
    /// </summary>
    /// <param name="index">Индекс</param>
    public T GetValueAt(int index)
    {
      return _value[index];
    }

    /// <summary>
    /// Установить значение по индексу
    /// </summary>
    /// <param name="index">Индекс</param>
    /// <param name="val">Значение</param>
    public void SetValueAt(int index, T val)
    {
      _value[index] = val;
    }

    /// <summary>
    /// Скопировать данные из другого объекта
    /// </summary>
    /// <param name="src">Исходный объект</param>
    /// <returns>Код ошибки</returns>
    public virtual ErrorCodes CopyFrom(GVectBaseData<T> src)
    {
      if (src == null || src.Size <= 0)
        return ErrorCodes.GenericError;
      try
      {
        // Same rules as IpdBaseData.CopyFrom: the loop runs over this object's length and a
        // shorter source ends in an error after a partial copy.
        for (int i = 0; i < Size; i++)
          _value[i] = src._value[i];
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Установить все компоненты одним значением
    /// </summary>
    /// <param name="val">Значение</param>
    /// <returns>Код ошибки</returns>
    public virtual ErrorCodes SetAll(T val)
    {
      try
      {
        for (int i = 0; i < Size; i++)
          _value[i] = val;
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }
  }


  /// <summary>
  /// Вектор структур данных ВПО типа MTDVECT
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class MTDVectBaseData<T>
  {
    /// <summary>
    /// Значения
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
    protected T[] _value;

    /// <summary>
    /// Конструктор
    /// </summary>
    public MTDVectBaseData()
    {
      // 24 elements, matching SizeConst for the MTDVECT layout.
      _value = new T[24];
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public MTDVectBaseData(int size)
    {
      _value = new T[size];
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public MTDVectBaseData(int size, T default_value)
    {
      _value = new T[size];
      for (int i = 0; i < size; i++)
        _value[i] = default_value;
    }

    /// <summary>
    /// Размер
    /// </summary>
    public int Size 
    {
      get 
      { 
        if (_value == null) 
          return 0; 
        return _value.Length; 
      }
    }

    /// <summary>
    /// Значения
    /// </summary>
    public T[] Value { get { return _value; } }

    /// <summary>
    /// Получить значение по индексу
    /// </summary>
    /// <param name="index">Индекс</param>
    public T GetValueAt(int index)
    {
      return _value[index];
    }

    /// <summary>
    /// Установить значение по индексу
    /// </summary>
    /// <param name="index">Индекс</param>
    /// <param name="val">Значение</param>
    public void SetValueAt(int index, T val)
    {
      _value[index] = val;
    }

    /// <summary>
    /// Скопировать данные из другого объекта
    /// </summary>
    /// <param name="src">Исходный объект</param>
    /// <returns>Код ошибки</returns>
    public virtual ErrorCodes CopyFrom(MTDVectBaseData<T> src)
    {
      if (src == null || src.Size <= 0)
        return ErrorCodes.GenericError;
      try
      {
        // Same rules as the other vectors: only a shorter source fails, and it fails after a
        // partial copy.
        for (int i = 0; i < Size; i++)
          _value[i] = src._value[i];
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Установить все компоненты одним значением
    /// </summary>
    /// <param name="val">Значение</param>
    /// <returns>Код ошибки</returns>
    public virtual ErrorCodes SetAll(T val)
    {
      try
      {
        for (int i = 0; i < Size; i++)
          _value[i] = val;
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }
  }


  /// <summary>
  /// Вектор структур данных ВПО типа AxDValue
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdAxDValue : IpdBaseData<double>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdAxDValue() : base(16, 0.0) { }
  }


  /// <summary>
  /// Вектор структур данных ВПО типа AxValue
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdAxValue : IpdBaseData<int>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdAxValue() : base(16, 0) { }
  }


  /// <summary>
  /// Вектор структур данных ВПО типа AxData
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdAxData : IpdBaseData<Byte>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdAxData() : base(16, 0) { }
  }


  /// <summary>
  /// Вектор структур данных ВПО типа AxBool
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdAxBool : IpdBaseData<Byte>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdAxBool() : base(16, 0) { }
    /// <summary>
    /// Количество true
    /// </summary>
    public int CountOfTrue
    {
      get 
      {
        if (_value == null)
          return 0;
        int result = 0;
        // Counts a fixed 16 entries, not Size, so an array shorter than 16 throws here.
        for (int i = 0; i < 16; i++)
        {
          if (_value[i] != 0)
            result++;
        }
        return result;
      }
    }
  }


  /// <summary>
  /// Вектор структур данных ВПО типа IpdIntParams
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdIntParams : IpdBaseData<int>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdIntParams() : base(PcNcConstants.MaxIpdCycleIntParamCount_C, 0) { }
  }


  /// <summary>
  /// Вектор структур данных ВПО типа IpdFloatParams
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdFloatParams : IpdBaseData<float>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdFloatParams() : base(PcNcConstants.MaxIpdCycleFloatParamCount_C, 0) { }
  }


  /// <summary>
  /// Вектор GVECT
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdGVect : GVectBaseData<Int16>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdGVect() : base(64, 0) { }
  }


  /// <summary>
  /// Вектор GVECTSET
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdGVectSet : GVectBaseData<byte>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdGVectSet() : base(64, 0) { }
  }


  /// <summary>
  /// Вектор MTDVECT
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdMTDVect : MTDVectBaseData<Int16>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdMTDVect() : base(24, 0) { }
  }


  /// <summary>
  /// Вектор MTDVECTSET
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpdMTDVectSet : MTDVectBaseData<byte>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpdMTDVectSet() : base(24, 0) { }
  }


  /// <summary>
  /// Заголовок IPO-команды, выдаваемой ВПО
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpoCMD_Header
  {
    /// <summary>
    /// Packed layout: 2 + 2 + 4 = 8 bytes, in this field order.
    /// </summary>
    [MarshalAs(UnmanagedType.U2)]
    protected UInt16 _length;
    [MarshalAs(UnmanagedType.U2)]
    protected UInt16 _code;
    [MarshalAs(UnmanagedType.U4)]
    protected UInt32 _cmd_counter;

    public IpoCMD_Header()
    {
      _length = 0;
      _code = 0;
      _cmd_counter = 0;
    }

    /// <summary>
    /// Длина для расчета смещений
    /// </summary>
    public virtual UInt16 Length
    {
      get { return _length; }
      set { _length = value; }
    }

    /// <summary>
    /// Тип
    /// </summary>
    public virtual ExternIpoCmdTypes Type
    {
      // The code is kept as a 16-bit value and converted through UInt16 both ways.
      get { return (ExternIpoCmdTypes)(UInt16)_code; }
      set { _code = (UInt16)value; }
    }

    /// <summary>
    /// Счетчик
    /// </summary>
    public virtual UInt32 CmdCounter
    {
      get { return _cmd_counter; }
      set { _cmd_counter = value; }
    }
  }


  /// <summary>
  /// Заголовок IPO-команды, выдаваемой ВПО (Вторая версия)
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpoCMD_Header2
  {
    [MarshalAs(UnmanagedType.U2)]
    protected UInt16 _length;
    [MarshalAs(UnmanagedType.U2)]
    protected UInt16 _code;
    [MarshalAs(UnmanagedType.U4)]
    protected UInt32 _cmd_counter;

    public IpoCMD_Header2()
    {
      _length = 0;
      _code = 0;
      _cmd_counter = 0;
    }

    /// <summary>
    /// Длина для расчета смещений
    /// </summary>
    public virtual UInt16 Length
    {
      get { return _length; }
      set { _length = value; }
    }

    /// <summary>
    /// Тип
    /// </summary>
    public virtual IpoCommandType Type
    {
      // Unlike IpoCMD_Header, the type goes through a byte, so only values 0..255 survive; the
      // upper byte of _code is always written as zero.
      get { return (IpoCommandType)(byte)_code; }
      set { _code = (byte)value; }
    }

    /// <summary>
    /// Счетчик
    /// </summary>
    public virtual UInt32 CmdCounter
    {
      get { return _cmd_counter; }
      set { _cmd_counter = value; }
    }
  }


  /// <summary>
  /// Структура для представления позиции обработки в файле
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpoCMD_Filepos
  {
    /// <summary>
    /// Позиция в файле
    /// </summary>
    [MarshalAs(UnmanagedType.U4)]
    protected uint _filepos;
    /// <summary>
    /// Индекс файла
    /// </summary>
    [MarshalAs(UnmanagedType.U1)]
    protected byte _file_index;
    /// <summary>
    /// Глубина вложенности подпрограмм
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    protected sbyte _stack_level;

    /// <summary>
    /// Конструктор
    /// </summary>
    public IpoCMD_Filepos()
    {
      // Packed layout: 4 + 1 + 1 = 6 bytes.
      _filepos = 0;
      _file_index = 0;
      // A stack level of -1 is the default before any Set; it is the value of a fresh object.
      _stack_level = -1;
    }

    /// <summary>
    /// Позиция в файле
    /// </summary>
    public virtual uint FilePosition
    {
      get { return _filepos; }
      set { _filepos = value; }
    }
    /// <summary>
    /// Индекс файла
    /// </summary>
    public virtual byte FileIndex
    {
      get { return _file_index; }
      set { _file_index = value; }
    }
    /// <summary>
    /// Глубина вложенности подпрограмм
    /// </summary>
    public virtual sbyte StackLevel
    {
      get { return _stack_level; }
      set { _stack_level = value; }
    }

    /// <summary>
    /// Установить значения
    /// </summary>
    /// <param name="filepos">Позиция в файле</param>
    /// <param name="file_index">Индекс файла</param>
    /// <param name="stack_level">Глубина вложенности подпрограмм</param>
    public virtual void Set(uint filepos, byte file_index, sbyte stack_level)
    {
      FilePosition = filepos;
      FileIndex = file_index;
      StackLevel = stack_level;
    }

    /// <summary>
    /// Установить значения
    /// </summary>
    /// <param name="Filepos">Источник</param>
    public virtual void Set(IpoCMD_Filepos Filepos)
    {
      // Throws NullReferenceException when the source is null.
      FilePosition = Filepos.FilePosition;
      FileIndex = Filepos.FileIndex;
      StackLevel = Filepos.StackLevel;
    }
  }


  /// <summary>
  /// Базовая команда ВПО
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public abstract class IpoCommand_Base
  {
    /// <summary>
    /// Заголовок
    /// </summary>
    protected IpoCMD_Header _header;
    /// <summary>
    /// Информация о выполняемых "кадрах" (блоках, string-ах)
    /// </summary>
    protected IpoCMD_Filepos _filepos;

    /// <summary>
    /// Конструктор
    /// </summary>
    public IpoCommand_Base()
    {
      // Header then file position come first in every command's marshaled layout, so derived
      // fields follow them in declaration order.
      _header = new IpoCMD_Header();
      _filepos = new IpoCMD_Filepos();
    }

    /// <summary>
    /// Заголовок
    /// </summary>
    public IpoCMD_Header Header { get { return _header; } }

    /// <summary>
    /// Информация о выполняемых "кадрах" (блоках, string-ах)
    /// </summary>
    public IpoCMD_Filepos Filepos { get { return _filepos; } }

    /// <summary>
    /// Задать в команде значения из переданной ВПО команды
    /// </summary>
    public abstract void Set(EvvaVo.TransIpoCommand transData);

    /// <summary>
    /// Копировать все содержимое команды в буфер
    /// </summary>
    /// <param name="data">Буфер, куда будет скопировано содержимое команды</param>
    /// <param name="size">Размер команды</param>
    /// <returns>Код ошибки</returns>
    public virtual ErrorCodes CopyToBuffer(out byte[] data, out uint size)
    {
      size = 0;
      data = null;
      ErrorCodes ret = ErrorCodes.NoError;
      try
      {
        // Size and bytes come from marshaling the whole object, so every field of a derived
        // command must be marshalable with a fixed size.
        size = MarshalHelper.SizeOf(this);
        data = new byte[size];
        ret = MarshalHelper.StructToByteArray(this, ref data, 0);
      }
      catch
      {
        // The exception is not logged here, unlike the other methods in this file.
        return ErrorCodes.ExceptionError;
      }
      return ret;
    }
  }


  /// <summary>
  /// Команда ВПО, содержащая данные о позиции обработки значений в файле
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpoCommand_Filepos : IpoCommand_Base
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IpoCommand_Filepos() : base()
    {
      // Example: 8 header bytes + 6 file position bytes = 14.
      _header.Length = (UInt16)(Marshal.SizeOf(_header) + Marshal.SizeOf(_filepos));
      _header.Type = ExternIpoCmdTypes.Filepos;
    }

    /// <summary>
    /// Установить значения
    /// </summary>
    /// <param name="filepos">Позиция в файле</param>
    /// <param name="file_index">Индекс файла</param>
    /// <param name="stack_level">Глубина вложенности подпрограмм</param>
    public virtual void Set(uint filepos, byte file_index, sbyte stack_level)
    {
      _filepos.Set(filepos, file_index, stack_level);
    }

    /// <summary>
    /// Задать в команде значения из переданной ВПО команды
    /// </summary>
    public override void Set(EvvaVo.TransIpoCommand transData)
    {
      // Throws when transData or its Filepos is null.
      _filepos.Set(transData.Filepos.FilePosition, transData.Filepos.FileIndex, transData.Filepos.StackLevel);
    }
  }


  /// <summary>
  /// Структура, содержащая строковое сообщение, выводимое в консоль канала УЧПУ
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpoMsg
  {
    /// <summary>
    /// Packed layout: 4 size bytes + 514 message bytes = 518.
    /// </summary>
    protected UInt32 _msg_size;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 514)]
    protected byte[] _msg;

    /// <summary>
    /// Конструктор
    /// </summary>
    public IpoMsg()
    {
      _msg = new byte[514];
      _msg_size = 0;
    }

    /// <summary>
    /// Размер сообщения в байтах
    /// </summary>
    public UInt32 Size { get { return _msg_size; } }
    /// <summary>
    /// Значение
    /// </summary>
    public string Value 
    {
      get 
      {
        string result = "";
        // The text is read as ASCII for exactly _msg_size bytes; later bytes in the buffer are
        // ignored.
        if (_msg_size > 0)
          result = UTF8Encoding.ASCII.GetString(_msg, 0, (int)_msg_size);
        return result; 
      }
      set 
      { 
        string val = "";
        if (!String.IsNullOrEmpty(value))
          val = value;

        if (_msg == null)
          return;

        // Characters outside ASCII become '?'; the text is cut to 512 bytes.
        byte[] val_bytes = Encoding.ASCII.GetBytes(val);
        _msg_size = (UInt32)val_bytes.Length;
        _msg_size = (_msg_size > 512) ? 512 : _msg_size;
        // Only the new length is copied: bytes of a longer earlier message stay in the buffer
        // after it, but Size stops the getter from reading them.
        if (_msg_size > 0)
          Array.Copy(val_bytes, _msg, (int)_msg_size);
        // Byte 512 stays zero, so a full 512 byte message is still followed by a terminator.
        _msg[512] = 0;
      }
    }
  }


  /// <summary>
  /// Команда ВПО, содержащая сообщение для консоли канала
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpoCommand_IpoMsg : IpoCommand_Base
  {
    /// <summary>
    /// Сообщение
    /// </summary>
    protected IpoMsg _msg;

    /// <summary>
    /// Конструктор
    /// </summary>
    public IpoCommand_IpoMsg()
    {
      _msg = new IpoMsg();
      // Example: 8 + 6 + 518 = 532 bytes. The message must be created before the size is taken.
      _header.Length = (UInt16)GetSizeInBytes();
      _header.Type = ExternIpoCmdTypes.Message;
    }

    /// <summary>
    /// Сообщение
    /// </summary>
    public IpoMsg Msg { get { return _msg; } }

    /// <summary>
    /// Размер команды в байтах для заполнения ее в заголовке команд
    /// </summary>
    public virtual int GetSizeInBytes()
    {
      // GetSizeInBytes is virtual and is called from the constructor, so a derived override runs
      // before the derived constructor body.
      if (_header == null || _filepos == null)
        return 0;
      return Marshal.SizeOf(_header) + Marshal.SizeOf(_filepos) + Marshal.SizeOf(_msg);
    }

    /// <summary>
    /// Установить значения
    /// </summary>
    /// <param name="filepos">Позиция в файле</param>
    /// <param name="file_index">Индекс файла</param>
    /// <param name="stack_level">Глубина вложенности подпрограмм</param>
    /// <param name="message">Сообщение</param>
    public virtual void Set(uint filepos, byte file_index, sbyte stack_level, string message)
    {
      _filepos.Set(filepos, file_index, stack_level);
      _msg.Value = message;
    }

    /// <summary>
    /// Задать в команде значения из переданной ВПО команды
    /// </summary>
    public override void Set(EvvaVo.TransIpoCommand transData)
    {
      // Throws when transData, its Filepos or its Msg is null.
      Set(transData.Filepos.FilePosition, transData.Filepos.FileIndex, transData.Filepos.StackLevel, transData.Msg.Value);
    }
  }


  /// <summary>
  /// Команда ВПО, содержащая данные о конечной точке перемещения
  /// </summary>
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public class IpoCommand_EndPoint : IpoCommand_Base
  {
    /// <summary>
    /// Текущие координаты
    /// </summary>
    protected IpdAxValue _curPos;
    /// <summary>
    /// Конечные координаты
    /// </summary>
    protected IpdAxValue _endPos;
    /// <summary>
    /// Эти индексы отражают работающие оси УЧПУ
    /// </summary>
    protected IpdAxBool _ax_enable;
    /// <summary>
    /// Эти индексы отражают работающие оси УЧПУ
    /// </summary>
    protected IpdAxData _ax_phys_number;
    /// <summary>
    /// Эти индексы отражают привод, который обеспечивает движение каждой оси. Нумерация - с единицы!
    /// </summary>
    protected IpdAxData _ax_drive_number;
    /// <summary>
    /// Установленная подача
    /// </summary>
    protected double _feed;
    /// <summary>
    /// Дискретность позиции
    /// </summary>
    protected double _discr;
    /// <summary>
    /// Тип команды
    /// </summary>
    protected UInt16 _cmd_type;
    /// <summary>
    /// Координаты конца участка для диаметров и её компенсации
    /// </summary>
    protected IpdAxValue _drv_cur_pos;
    /// <summary>
    /// Координаты конца участка для радиусов без компенсации
    /// </summary>
    protected IpdAxValue _drv_end_pos;

    /// <summary>
    /// Конструктор
    /// </summary>
    public IpoCommand_EndPoint()
    {
      _curPos = new IpdAxValue();
      _endPos = new IpdAxValue();
      _ax_enable = new IpdAxBool();
      _ax_phys_number = new IpdAxData();
      _ax_drive_number = new IpdAxData();
      _feed = 0;
      _discr = 0;
      _cmd_type = 0;
      _drv_cur_pos = new IpdAxValue();
      _drv_end_pos = new IpdAxValue();

      // All vectors must already exist, otherwise the size is 0. Example: 8 + 6 + 4 * 64 + 3 * 16
      // + 8 + 8 + 2 = 336 bytes.
      _header.Length = (UInt16)GetSizeInBytes();
      _header.Type = ExternIpoCmdTypes.EndPoint;
    }

    /// <summary>
    /// Текущие координаты
    /// </summary>
    public IpdAxValue CurPos { get { return _curPos; } }
    /// <summary>
    /// Конечные координаты
    /// </summary>
    public IpdAxValue EndPos { get { return _endPos; } }
    /// <summary>
    /// Координаты конца участка для диаметров и её компенсации
    /// </summary>
    public IpdAxValue DrvCurPos { get { return _drv_cur_pos; } }
    /// <summary>
    /// Координаты конца участка для радиусов без компенсации
    /// </summary>
    public IpdAxValue DrvEndPos { get { return _drv_end_pos; } }
    /// <summary>
    /// Эти индексы отражают работающие оси УЧПУ
    /// </summary>
    public IpdAxBool AxEnable { get { return _ax_enable; } }
    /// <summary>
    /// Эти индексы отражают работающие оси УЧПУ
    /// </summary>
    public IpdAxData AxPhysNumber { get { return _ax_phys_number; } }
    /// <summary>
    /// Эти индексы отражают привод, который обеспечивает движение каждой оси. Нумерация - с единицы!
    /// </summary>
    public IpdAxData AxDriveNumber { get { return _ax_drive_number; } }
    /// <summary>
    /// Установленная подача
    /// </summary>
    public double Feed
    {
      get { return _feed; }
      set { _feed = value; }
    }
    /// <summary>
    /// Дискретность позиции
    /// </summary>
    public double PosDiscr
    {
      get { return _discr; }
      set { _discr = value; }
    }
    /// <summary>
    /// Тип команды
    /// </summary>
    public IpoCommandType CmdType
    {
      get { return (IpoCommandType)(Byte)_cmd_type; }
      // The type is stored in a 16-bit field but goes through a byte, so only values 0..255
      // survive.
      set { _cmd_type = (Byte)value; }
    }

    /// <summary>
    /// Размер команды в байтах для заполнения ее в заголовке команд
    /// </summary>
    public virtual int GetSizeInBytes()
    {
      if (_header == null || _filepos == null || _curPos == null 
        || _endPos == null || _drv_cur_pos == null || _drv_end_pos == null
        || _ax_enable == null || _ax_phys_number == null || _ax_drive_number == null)
        return 0;
      return Marshal.SizeOf(_header) + Marshal.SizeOf(_filepos)
        + Marshal.SizeOf(_curPos) + Marshal.SizeOf(_endPos) + Marshal.SizeOf(_drv_cur_pos) + Marshal.SizeOf(_drv_end_pos)
        + Marshal.SizeOf(_ax_enable) + Marshal.SizeOf(_ax_phys_number) + Marshal.SizeOf(_ax_drive_number)
        + sizeof(double) + sizeof(double) + sizeof(UInt16);
    }

    /// <summary>
    /// Задать в команде значения из переданной ВПО команды
    /// </summary>
    public override void Set(EvvaVo.TransIpoCommand transData)
    {
      _filepos.Set(transData.Filepos.FilePosition, transData.Filepos.FileIndex, transData.Filepos.StackLevel);
      // The discretization is set before the loop, which divides by PosDiscr; zero gives infinity
      // or NaN, and the int cast then yields an unspecified value.
      _discr = transData.PosDiscr;
      _feed = transData.Feed;
      // A fixed 16 axes, matching IpdAxValue; shorter source vectors throw.
      for (int i = 0; i < 16; i++)
      {
        // Each coordinate is divided by the discretization and rounded up after subtracting one
        // half. Example: discretization 0.001, coordinate 1.0004 gives 1000.4 - 0.5, rounded
        // up to 1000.
        _curPos.Value[i] = (int)Math.Ceiling(transData.StartCoords.Value[i] / PosDiscr - 0.5);
        _endPos.Value[i] = (int)Math.Ceiling(transData.FinalCoords.Value[i] / PosDiscr - 0.5);
      }
      // The drive positions start as copies of the rounded positions, so their conversion must
      // come first.
      _drv_cur_pos.CopyFrom(_curPos);
      _drv_end_pos.CopyFrom(_endPos);

      // CopyFrom returns an error code that is not checked here, so a null or short source leaves
      // these vectors wholly or partly unchanged.
      _ax_enable.CopyFrom(transData.AxEnable);
      _ax_phys_number.CopyFrom(transData.AxPhysNumber);
      _ax_drive_number.CopyFrom(transData.AxDriveNumber);
    }
  }
}
