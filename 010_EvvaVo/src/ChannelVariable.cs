using System;
using System.ComponentModel;
using System.Linq;


namespace EvvaVo
{
  /// <summary>
  /// Переменная канала УЧПУ
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class ChannelVariable : IKernelSerialize
  {
    /// <summary>
    /// Размер структуры переменной в байтах
    /// </summary>
    protected UInt32 _size_of_struct;
    /// <summary>
    /// Тип переменной
    /// </summary>
    protected SysVarTypes _var_type;
    /// <summary>
    /// Вид переменной
    /// </summary>
    protected SysVarKinds _var_kind;
    /// <summary>
    /// Длина переменной
    /// </summary>
    protected Byte _var_length;
    protected VarName_t _var_name = new VarName_t(); // имя переменной (в ядре УЧПУ)
    protected VarName_t _var_alias = new VarName_t(); // имя переменной (в УП)
    /// <summary>
    /// Значение 64-битной целочисленной переменной
    /// </summary>
    protected Int64 _sint64_var_value;
    /// <summary>
    /// Значение 64-битной дробной переменной с плавающей точкой
    /// </summary>
    protected Double _double_var_value;
    /// <summary>
    /// Разрешено ли УП читать значение переменной
    /// </summary>
    protected bool _can_be_read;
    /// <summary>
    /// Разрешено ли УП записывать значение переменной
    /// </summary>
    protected bool _can_be_write;

    /// <summary>
    /// Конструктор
    /// </summary>
    public ChannelVariable()
    {
      // Reset also fills the size field, so a new object already carries the serialized length it
      // will write.
      Reset();
    }

    /// <summary>
    /// Сбросить состояние объекта в исходное
    /// </summary>
    public void Reset()
    {
      // The stored size is the fixed serialized length from SizeInBytes, not the size of any one
      // value; ReadFromBuffer overwrites it with whatever the buffer holds.
      _size_of_struct = (uint)GetSizeInBytes();
      _var_name.Reset();
      _var_alias.Reset();
      // Unknown type leaves the length at zero and makes the value getters and the value writers
      // treat the variable as having no value.
      _var_type = SysVarTypes.Unknown;
      _var_kind = SysVarKinds.Unknown;
      _var_length = 0;
      _sint64_var_value = 0;
      _double_var_value = 0;
      _can_be_read = false;
      _can_be_write = false;
    }

    /// <summary>
    /// Размер структуры в байтах
    /// </summary>
    [Browsable(false)]
    public UInt32 SizeOfStruct { get { return _size_of_struct; } }

    /// <summary>
    /// Имя переменной в ядре
    /// </summary>
    [DisplayName("Имя переменной")]
    [Description("Имя переменной, используемое в ядре.")]
    [PropertyOrder(10)]
    public string VarName
    {
      get { return _var_name.Name; }
      set { _var_name.Name = value; }
    }

    /// <summary>
    /// Имя переменной в УП
    /// </summary>
    [DisplayName("Видимое имя переменной")]
    [Description("Имя переменной, используемое в УП.")]
    [PropertyOrder(20)]
    public string VarAlias
    {
      get { return _var_alias.Name; }
      set { _var_alias.Name = value; }
    }

    /// <summary>
    /// Тип переменной
    /// </summary>
    [DisplayName("Тип переменной")]
    [Description("Тип данных переменной.")]
    [PropertyOrder(30)]
    public SysVarTypes VarType
    {
      get { return _var_type; }
      set 
      { 
        // The length follows the type: both value types are 8 bytes, any other type gives 0. Only
        // this setter keeps them in step; ReadFromBuffer takes the length byte as stored.
        _var_type = value;
        switch (_var_type)
        {
          case SysVarTypes.SINT_64:
            _var_length = 8;
            break;
          case SysVarTypes.DOUBLE:
            _var_length = 8;
            break;
          default:
            _var_length = 0;
            break;
        }
      }
    }

    /// <summary>
    /// Вид переменной
    /// </summary>
    [Browsable(false)]
    public SysVarKinds VarKind
    {
      get { return _var_kind; }
      set { _var_kind = value; }
    }

    /// <summary>
    /// Длина
    /// </summary>
    [Browsable(false)]
    public Byte VarLength { get { return _var_length; } }

    /// <summary>
    /// Значение 64-битной целочисленной переменной.
    /// В случае записи изменяет соответствующим образом тип переменной.
    /// </summary>
    [Browsable(false)]
    public Int64 VarValueInt
    {
      get { return _sint64_var_value; }
      set 
      {
        _sint64_var_value = value;
        // Writing an integer value switches the variable to the integer type, so a later read of
        // VarStringValue or GetValueBytes uses the integer field.
        VarType = SysVarTypes.SINT_64;
      }
    }
    /// <summary>
    /// Значение 64-битной дробной переменной с плавающей точкой
    /// В случае записи изменяет соответствующим образом тип переменной.
    /// </summary>
    [Browsable(false)]
    public Double VarValue
    {
      get { return _double_var_value; }
      set 
      {
        _double_var_value = value;
        // Writing a double value switches the type to DOUBLE; the integer field keeps its old
        // contents but is no longer reported.
        VarType = SysVarTypes.DOUBLE;
      }
    }
    /// <summary>
    /// Значение переменной
    /// </summary>
    [DisplayName("Значение переменной")]
    [Description("Значение переменной (представление зависит от типа).")]
    [PropertyOrder(50)]
    public string VarStringValue
    {
      get 
      {
        // Only the field that matches the current type is shown; for Unknown or other types the
        // text is empty.
        switch (_var_type)
        {
          case SysVarTypes.SINT_64:
            return _sint64_var_value.ToString();
          case SysVarTypes.DOUBLE:
            return _double_var_value.ToString();
        }
        return "";
      }
      set
      {
        // Parsing follows the current type, so text set before the type is chosen is ignored. Text
        // that fails to parse leaves the previous value unchanged instead of the zero TryParse
        // writes.
        switch (_var_type)
        {
          case SysVarTypes.SINT_64:
            Int64 old_val1 = _sint64_var_value;
            try
            {
              // TryParse writes zero into the field on failure, which is why the old value is put
              // back.
              if (!Int64.TryParse(value, out _sint64_var_value))
                _sint64_var_value = old_val1;
            }
            catch(Exception ex)
            {
              Logger.LogException(ex);
              _sint64_var_value = old_val1;
            }
            break;
          case SysVarTypes.DOUBLE:
            double old_val2 = _double_var_value;
            try
            {
              // Double.TryParse uses the current culture, so the decimal separator depends on the
              // machine settings.
              if (!Double.TryParse(value, out _double_var_value))
                _double_var_value = old_val2;
            }
            catch (Exception ex)
            {
              Logger.LogException(ex);
              _double_var_value = old_val2;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Разрешено ли УП читать значение переменной
    /// </summary>
    [DisplayName("Флаг разрешения чтения")]
    [Description("Если установлен в False, то УП не может считывать значение переменной.")]
    [PropertyOrder(60)]
    public bool CanBeRead
    {
      get { return _can_be_read; }
      set { _can_be_read = value; }
    }

    /// <summary>
    /// Разрешено ли УП записывать значение переменной
    /// </summary>
    [DisplayName("Флаг разрешения записи")]
    [Description("Если установлен в False, то УП не может записывать значение переменной.")]
    [PropertyOrder(70)]
    public bool CanBeWrite
    {
      get { return _can_be_write; }
      set { _can_be_write = value; }
    }

    /// <summary>
    /// Скопировать структуру из массива байт
    /// </summary>
    /// <param name="data">Массив байт</param>
    /// <param name="offset">Смещение в этом массиве</param>
    /// <returns>Код ошибки</returns>
    public ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
    {
      // The check uses the full fixed size, so a buffer too short for one whole record is rejected
      // before any field is read and offset is left untouched.
      if (data == null || data.Length < (offset + GetSizeInBytes()))
        return ErrorCodes.GenericError;
      try
      {
        // Field order here must match WriteToBuffer and SizeInBytes byte for byte: size, name,
        // alias, type, kind, length, int value, double value, read flag, write flag.
        _size_of_struct = BitConverter.ToUInt32(data, offset);
        offset += sizeof(UInt32);
        _var_name.ReadFromBuffer(data, ref offset);
        _var_alias.ReadFromBuffer(data, ref offset);
        try
        {
          // A type byte outside the enumeration becomes Unknown instead of an undefined enum
          // value.
          if (Enum.IsDefined(typeof(SysVarTypes), (SysVarTypes)data[offset]))
            _var_type = (SysVarTypes)data[offset];
          else
            _var_type = SysVarTypes.Unknown;
        }
        catch(Exception ex)
        {
          Logger.LogException(ex);
          _var_type = SysVarTypes.Unknown;
        }
        offset++;
        try
        {
          if (Enum.IsDefined(typeof(SysVarKinds), (SysVarKinds)data[offset]))
            _var_kind = (SysVarKinds)data[offset];
          else
            _var_kind = SysVarKinds.Unknown;
        }
        catch(Exception ex)
        {
          Logger.LogException(ex);
          _var_kind = SysVarKinds.Unknown;
        }
        offset++;
        // The length byte is taken as stored and is not checked against the type.
        _var_length = data[offset];
        offset++;
        // Both value fields are always present in the record, whatever the type, so the layout
        // stays fixed.
        _sint64_var_value = BitConverter.ToInt64(data, offset);
        offset += sizeof(Int64);
        _double_var_value = BitConverter.ToDouble(data, offset);
        offset += sizeof(Double);
        // Any non-zero byte counts as true; WriteToBuffer always writes exactly 1 or 0.
        _can_be_read = (data[offset] == 0) ? false : true;
        offset++;
        _can_be_write = (data[offset] == 0) ? false : true;
        offset++;
      }
      catch(Exception ex)
      {
        Logger.LogException(ex);
        // On a failure part way through, offset has already moved past the fields read so far.
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Записать структуру в массив байт
    /// </summary>
    /// <param name="data">Массив байт</param>
    /// <param name="offset">Смещение в этом массиве</param>
    /// <returns>Код ошибки</returns>
    public ErrorCodes WriteToBuffer(byte[] data, ref int offset)
    {
      if (data == null || data.Length < (offset + GetSizeInBytes()))
        return ErrorCodes.GenericError;
      try
      {
        // BitConverter uses the machine byte order, little-endian on the platforms .NET Framework
        // runs on; the kernel side must read the same order.
        Array.Copy(BitConverter.GetBytes(_size_of_struct), 0, data, offset, sizeof(UInt32));
        offset += sizeof(UInt32);
        _var_name.WriteToBuffer(data, ref offset);
        _var_alias.WriteToBuffer(data, ref offset);
        data[offset] = (byte)_var_type;
        offset++;
        data[offset] = (byte)_var_kind;
        offset++;
        data[offset] = _var_length;
        offset++;
        Array.Copy(BitConverter.GetBytes(_sint64_var_value), 0, data, offset, sizeof(Int64));
        offset += sizeof(Int64);
        Array.Copy(BitConverter.GetBytes(_double_var_value), 0, data, offset, sizeof(Double));
        offset += sizeof(Double);
        if (_can_be_read == true)
          data[offset] = 1;
        else
          data[offset] = 0;
        offset++;
        if (_can_be_write == true)
          data[offset] = 1;
        else
          data[offset] = 0;
        offset++;
      }
      catch(Exception ex)
      {
        Logger.LogException(ex);
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Получить сериализованные данные объекта
    /// </summary>
    /// <returns>Сериализованные данные объекта</returns>
    public byte[] GetBytes()
    {
      try
      {
        // The buffer has exactly the fixed record size, so WriteToBuffer fills it completely.
        byte[] result = new byte[SizeInBytes];
        int offset = 0;
        if (WriteToBuffer(result, ref offset) != ErrorCodes.NoError)
          return null;
        return result;
      }
      catch(Exception ex)
      {
        Logger.LogException(ex);
        return null;
      }
    }

    /// <summary>
    /// Записать в буфер только значение переменной (Int64 или double)
    /// </summary>
    /// <param name="data">Целевой массив байт</param>
    /// <param name="offset">Смещение в целевом массиве байт</param>
    /// <returns>Код результата</returns>
    public ErrorCodes WriteValueToBuffer(byte[] data, ref int offset)
    {
      // Writes 8 bytes for the two known types. Unknown returns an error and leaves offset
      // unchanged. There is no null or bounds check, so a short buffer throws.
      switch (_var_type)
      {
        case SysVarTypes.SINT_64:
          Array.Copy(BitConverter.GetBytes(_sint64_var_value), 0, data, offset, sizeof(Int64));
          offset += sizeof(Int64);
          break;
        case SysVarTypes.DOUBLE:
          Array.Copy(BitConverter.GetBytes(_double_var_value), 0, data, offset, sizeof(double));
          offset += sizeof(double);
          break;
        default:
          return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Получить только значение переменной (Int64 или double) в виде массива байт
    /// </summary>
    /// <returns>Значение переменной в виде массива байт</returns>
    public byte[] GetValueBytes()
    {
      switch (_var_type)
      {
        case SysVarTypes.SINT_64:
          return BitConverter.GetBytes(_sint64_var_value);
        case SysVarTypes.DOUBLE:
          return BitConverter.GetBytes(_double_var_value);
      }
      // Null means the type has no value, not an empty value.
      return null;
    }

    /// <summary>
    /// Получить размер данных объекта в виде сериализованных данных.
    /// </summary>
    /// <returns>Размер в байтах</returns>
    public int GetSizeInBytes()
    {
      return SizeInBytes;
    }

    /// <summary>
    /// Получить размер данных объекта в виде сериализованных данных
    /// </summary>
    public static int SizeInBytes
    {
      get
      {
        // Example: 4 + 2 name blocks + 2 + 1 + 16 + 2 = 25 bytes plus twice VarName_t.GetSize().
        // The double field is counted through sizeof(Int64), which is also 8 bytes.
        return sizeof(UInt32)         // _size_of_struct
          + (2 * VarName_t.GetSize()) // _var_name, _var_alias
          + (2 * 1)                   // _var_type, _var_kind
          + 1                         // _var_length
          + 2 * sizeof(Int64)         // _sint64_var_value, _double_var_value
          + 2 * 1;                    // _can_be_read, _can_be_write
      }
    }

    /// <summary>
    /// Отображаемое текстовое представление
    /// </summary>
    /// <returns>Строка</returns>
    public override string ToString()
    {
      string result = "";
      result += VarName;
      result += " (в УП ";
      result += VarAlias;
      result += ")";
      switch (_var_type)
      {
        case SysVarTypes.SINT_64:
          result += ", INT";
          break;
        case SysVarTypes.DOUBLE:
          result += ", DBL";
          break;
        default:
          result += ", UNK";
          break;
      }
      result += ", ";
      if (CanBeRead)
        result += "R";
      if (CanBeWrite)
        result += "W";
      result += ", = ";
      result += VarStringValue;
      return result;
    }
  } // class ChannelVariable
} // namespace EvvaVo
