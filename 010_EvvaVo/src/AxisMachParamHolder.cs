/*
 * Presents one axis's entry in a shared machine-parameter store as a set of editable properties,
 * with display names, descriptions and order attributes for a property grid. Each property reads
 * or writes the store's `AxesMachParam[_index]` element directly, so this class holds no values of
 * its own. Unit-valued properties are calculated from the stored discrete counts. To do this they
 * multiply by position or velocity discretes, which are looked up in the server's axis list at the
 * same index. Their setters convert back with half-down rounding, and they do nothing while the
 * store reports a data load or while the needed discrete is not set. `ToString` puts together a
 * one-line summary of the axis from the same properties.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace EvvaVo
{
  /// <summary>
  /// Класс для хранения рабочих параметров осей. Параметры считываются из хранилища при загрузке данных.
  /// </summary>
  [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
  [TypeConverter(typeof(PropertySorter))]
  public class AxisMachParamHolder
  {
    /// <summary>
    /// Номер оси в хранилище
    /// </summary>
    protected int _index;
    /// <summary>
    /// ссылка на общее хранилище
    /// </summary>
    protected MachParamData _MachParamData;

    #region Конструкторы

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="MachParamData">хранилище</param>
    /// <param name="index">номер оси</param>
    public AxisMachParamHolder(MachParamData MachParamData, int index)
    {
      // The same index selects both the element of `AxesMachParam` and the axis in
      // `Server.AxesList`, so the two lists must stay aligned. An index outside the array shows up
      // as an exception only when a property is accessed; some getters catch it and others do not.
      _index = index;
      _MachParamData = MachParamData;
    }

    #endregion Конструкторы

    /// <summary>
    /// Сбросить все параметры
    /// </summary>
    public virtual void Reset()
    {
      // Only identity, channel and motion-type fields are cleared; jog, limit, backlash and flag
      // fields keep their values. Setting `AxName` to "" zeroes its whole buffer, because that
      // setter clears the buffer before it copies anything.
      Description = "";
      AxName = "";
      AxMotionType = CommonMotionType.NoMotion;
      ChanNum = 0;
      ChanAxNum = 0;
    }

    #region свойства

    /// <summary>
    /// If decoding the stored buffer throws, the getter logs the exception and returns an empty
    /// string, so the grid shows a blank instead of failing. The setter has no such guard.
    /// </summary>
    [DisplayName("Описание")]
    [Description("Описание оси.")]
    [PropertyOrder(1)]
    public string Description
    {
      get
      {
        try
        {
          return TextUtilites.GetUnicodeString(_MachParamData._NcMachParam_t.AxesMachParam[_index].ax_descr);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }

        return "";
      }
      set
      {
        TextUtilites.SetUnicodeStringProperty(_MachParamData._NcMachParam_t.AxesMachParam[_index].ax_descr, value);
      }
    }

    /// <summary>
    /// The setter silently ignores values above 8 and keeps the old number; 0 through 8 are
    /// written. `ToString` treats 0 as "no channel" and then also leaves out the channel axis
    /// number.
    /// </summary>
    [DisplayName("Канал")]
    [Description("Номер канала, управляющего осью. Если номер канала равен нулю, то ось не принадлежит никакому каналу.")]
    [PropertyOrder(2)]
    public byte ChanNum
    {
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].m_nChanNum; }
      set
      {
        if (value > 8)
          return;
        _MachParamData._NcMachParam_t.AxesMachParam[_index].m_nChanNum = value;
      }
    }

    /// <summary>
    /// The getter follows the same pattern as `Description`: a decoding failure is logged and reads
    /// as an empty string.
    /// </summary>
    [DisplayName("Имя оси")]
    [Description("Видимое имя оси.")]
    [PropertyOrder(3)]
    public string AxName
    {
      get
      {
        try
        {
          return TextUtilites.GetUnicodeString(_MachParamData._NcMachParam_t.AxesMachParam[_index].m_axname);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }

        return "";
      }
      set
      {
        try
        {
          // The buffer of c bytes is zeroed, then at most c - 2 bytes of UTF-16 are copied, so the
          // last two bytes stay zero as the terminator. Example: with a 16-byte buffer,
          // "ABCDEFGHIJ" encodes to 20 bytes, only 14 are copied, and the stored name becomes
          // "ABCDEFG". An empty string copies nothing.
          int c = _MachParamData._NcMachParam_t.AxesMachParam[_index].m_axname.Length;
          Array.Clear(_MachParamData._NcMachParam_t.AxesMachParam[_index].m_axname, 0, c);
          byte[] s = Encoding.Unicode.GetBytes(value);
          c = c - 2;   // на признак конца строки
          if (s.Length < c) c = s.Length;
          if (c > 0)
            Array.Copy(s, _MachParamData._NcMachParam_t.AxesMachParam[_index].m_axname, c);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }
      }
    }

    /// <summary>
    /// The setter ignores values above 32. The value appears in `ToString` only when `ChanNum` is
    /// above zero as well.
    /// </summary>
    [DisplayName("Номер оси у канала")]
    [Description("Номер оси с точки зрения канала, управляющего осью. Если не используется, то может быть равен нулю.")]
    [PropertyOrder(4)]
    public byte ChanAxNum
    {
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].m_nChanAxNum; }
      set
      {
        if (value > 32)
          return;
        _MachParamData._NcMachParam_t.AxesMachParam[_index].m_nChanAxNum = value;
      }
    }

    /// <summary>
    /// The motion type is stored as one byte: the getter casts that byte to the enum and the setter
    /// casts the enum back to a byte. When the value is `NoMotion`, `ToString` returns an empty
    /// string.
    /// </summary>
    [DisplayName("Тип движения оси")]
    [Description("Начальный тип движения оси, устанавливаемый при загрузке ядра.")]
    [PropertyOrder(7)]
    public CommonMotionType AxMotionType
    {
      get
      {
        try
        {
          return (CommonMotionType)_MachParamData._NcMachParam_t.AxesMachParam[_index].m_InitMotionType;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return CommonMotionType.NoMotion;
        }
      }
      set
      {
        try
        {
          _MachParamData._NcMachParam_t.AxesMachParam[_index].m_InitMotionType = (byte)value;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }
      }
    }

    /// <summary>
    /// Uses the same byte-backed pattern as `AxMotionType`; on an exception the getter logs it and
    /// reports `NoUnit`.
    /// </summary>
    [DisplayName("Тип единиц измерения для оси")]
    [Description("Тип единиц измерения для оси, устанавливаемый при загрузке ядра.")]
    [PropertyOrder(10)]
    public CommonUnitType AxUnitType
    {
      get
      {
        try
        {
          return (CommonUnitType)_MachParamData._NcMachParam_t.AxesMachParam[_index].m_InitUnitType;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return CommonUnitType.NoUnit;
        }
      }
      set
      {
        try
        {
          _MachParamData._NcMachParam_t.AxesMachParam[_index].m_InitUnitType = (byte)value;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }
      }
    }

    /// <summary>
    /// This and the next two jog values are stored as doubles exactly as given: no range check, no
    /// discrete conversion, and no `DataLoadInProgress` guard.
    /// </summary>
    [DisplayName("Скорость Jog")]
    [Description("Скорость Jog, в мм/с.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(11)]
    public double MaxJogVel
    {
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].m_dMaxJogVel_mm_sec; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].m_dMaxJogVel_mm_sec = value; }
    }

    [DisplayName("Скорость уск. Jog")]
    [Description("Скорость ускоренного Jog, в мм/с.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(12)]
    public double MaxJogVelAccelerated
    {
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].m_dMaxJogVelAccelerated_mm_sec; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].m_dMaxJogVelAccelerated_mm_sec = value; }
    }

    [DisplayName("Ускорение Jog")]
    [Description("Ускорение Jog, в мм/с2.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(13)]
    public double MaxJogAccel
    {
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].m_dMaxJogAccel_mm_sec2; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].m_dMaxJogAccel_mm_sec2 = value; }
    }

    /// <summary>
    /// Raw limit in discretes. `LeftEndPosD` is a view of the same field, so writing either one
    /// changes both. `RefreshProperties.All` on the class makes a property grid re-read every
    /// property after an edit, which keeps the pair consistent on screen.
    /// </summary>
    [DisplayName("Лев. прог. конц., дискр.")]
    [Description("Положение левого программного концевого выключателя, в дискретах оси.")]
    [PropertyOrder(14)]
    public int LeftEndPos
    {
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].m_LeftEndPos; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].m_LeftEndPos = value; }
    }

    [DisplayName("Лев. прог. конц., ед. оси")]
    [Description("Положение левого программного концевого выключателя, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(15)]
    public double LeftEndPosD
    {
      // Discretes times `PosDiscr`, for example 1234 × 0.001 = 1.234. When the server axis is
      // unavailable, `PosDiscr` reads 0 and this shows 0, although the stored discrete is
      // unchanged.
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].m_LeftEndPos * PosDiscr; }
      set 
      {
        // While the store reports a load in progress, a write in axis units is dropped and the
        // discrete field is left as it is.
        if (_MachParamData.DataLoadInProgress)
          return;
        // The zero check prevents dividing by an unset discrete. A negative discrete passes this
        // check, unlike in the jog setters, which require a value greater than zero.
        if (PosDiscr == 0)  // если дискрет не задан, то выход
          return;
        int i = 0;
        try
        {
          // Rounds the value in axis units to whole discretes. Like the jog setters, the half
          // step subtracted here is 0.5 discrete, so the result is round-half-down.
          // Example: PosDiscr 0.001, value 1.2345 gives Ceiling(1234.5 - 0.5) = 1234.
          i = (int)Math.Ceiling(value / PosDiscr - 0.5);
        }
        catch (Exception ex)
        {
          // If the conversion throws, the exception is logged and the stored limit stays
          // unchanged.
          Logger.LogException(ex);
          return;
        }
        _MachParamData._NcMachParam_t.AxesMachParam[_index].m_LeftEndPos = i;
      }
    }

    [DisplayName("Прав. прог. конц., дискр.")]
    [Description("Положение правого программного концевого выключателя, в дискретах оси.")]
    [PropertyOrder(16)]
    public int RightEndPos
    {
      // Raw right limit in discretes; it shares its field with `RightEndPosD`, just as the left
      // pair does.
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].m_RightEndPos; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].m_RightEndPos = value; }
    }

    [DisplayName("Прав. прог. конц., ед. оси")]
    [Description("Положение правого программного концевого выключателя, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(17)]
    public double RightEndPosD
    {
      // Discretes times `PosDiscr`, for example 500 × 0.01 = 5.
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].m_RightEndPos * PosDiscr; }
      set
      {
        // Uses the same load guard and zero-discrete guard as the left limit, for the same
        // reasons.
        if (_MachParamData.DataLoadInProgress)
          return;
        if (PosDiscr == 0)  // если дискрет не задан, то выход
          return;
        int i = 0;
        try
        {
          // Same conversion as the left limit: Ceiling(value / PosDiscr - 0.5). With
          // PosDiscr 0.01 and value 5.004 this is Ceiling(500.4 - 0.5) = 500, so values just
          // above a step round down.
          i = (int)Math.Ceiling(value / PosDiscr - 0.5);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return;
        }
        _MachParamData._NcMachParam_t.AxesMachParam[_index].m_RightEndPos = i;
      }
    }

    [DisplayName("Коррекция положения")]
    [Description("Если этот параметр установлен в true, то включена коррекция датчика положения.")]
    [PropertyOrder(18)]
    public bool PosAdjustOn
    {
      get
      {
        // Any nonzero stored byte reads as true; the setter always writes exactly 1 or 0.
        if (_MachParamData._NcMachParam_t.AxesMachParam[_index].bool_pos_adjust_enable == 0)
          return false;
        return true;
      }
      set
      {
        if (value)
          _MachParamData._NcMachParam_t.AxesMachParam[_index].bool_pos_adjust_enable = 1;
        else
          _MachParamData._NcMachParam_t.AxesMachParam[_index].bool_pos_adjust_enable = 0;
      }
    }

    [DisplayName("Коррекция люфта, дискр.")]
    [Description("Коррекция люфта, в дискретах оси.")]
    [PropertyOrder(19)]
    public int BacklashCompensDiscr
    {
      // Raw backlash in discretes. `BacklashCompensation` reads and writes this field through this
      // property.
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].sint32_backlash_compensation; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].sint32_backlash_compensation = value; }
    }

    [DisplayName("Коррекция люфта, ед.")]
    [Description("Коррекция люфта, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(20)]
    public double BacklashCompensation
    {
      // Reads the axis from the server list directly, the same lookup `PosDiscr` does, and returns
      // 0 if the server, the list or the axis is missing or an exception occurs. Example: 3
      // discretes × 0.002 = 0.006.
      get 
      {
        try
        {
          if (_MachParamData.Server == null || _MachParamData.Server.AxesList == null)
            return 0;
          AbstractAxis a = _MachParamData.Server.AxesList.GetAt(_index);
          if (a == null)
            return 0;
          return BacklashCompensDiscr * a.PosDiscr; 
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return 0;
        }
      }
      set 
      {
        // Writes are dropped during a data load and when the axis discrete is zero. A failure
        // anywhere in the lookup or conversion is logged and leaves the stored backlash unchanged.
        if (_MachParamData.DataLoadInProgress)
          return;
        try
        {
          if (_MachParamData.Server == null || _MachParamData.Server.AxesList == null)
            return;
          AbstractAxis a = _MachParamData.Server.AxesList.GetAt(_index);
          if (a == null)
            return;
          if (a.PosDiscr == 0)  // если дискрет не задан, то выход
            return;
          // Converts with the axis's own discrete, taken from the server axis list rather than
          // from the stored parameters. Example: a.PosDiscr 0.002, value 0.005 gives Ceiling(2.5 -
          // 0.5) = 2 discretes.
          BacklashCompensDiscr = (int)Math.Ceiling(value / a.PosDiscr - 0.5);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }
      }
    }

    [DisplayName("Дискрет оси по позиции")]
    [Description("Величина дискрета оси по позиции, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(21)]
    public double PosDiscr
    {
      // Read-only, and looked up again on every access. A missing server, axis list or axis, or
      // any exception, gives 0. The unit-valued getters then show 0, and the position setters
      // treat 0 as "not set".
      get 
      {
        try
        {
          if (_MachParamData.Server == null || _MachParamData.Server.AxesList == null)
            return 0;
          AbstractAxis a = _MachParamData.Server.AxesList.GetAt(_index);
          if (a == null)
            return 0;
          return a.PosDiscr;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return 0;
        }
      }
    }

    [DisplayName("Дискрет оси по скорости")]
    [Description("Величина дискрета оси по скорости, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(22)]
    public double VelDiscr
    {
      // Velocity discrete, found by the same lookup with the same fall-back to 0. The continuous
      // jog speed properties convert with this value rather than with `PosDiscr`.
      get
      {
        try
        {
          if (_MachParamData.Server == null || _MachParamData.Server.AxesList == null)
            return 0;
          AbstractAxis a = _MachParamData.Server.AxesList.GetAt(_index);
          if (a == null)
            return 0;
          return a.VelDiscr;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return 0;
        }
      }
    }

    [DisplayName("Дискрет оси по ускорению")]
    [Description("Величина дискрета оси по ускорению, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(23)]
    public double AccDiscr
    {
      // Acceleration discrete, found by the same lookup and the same fall-back to 0 as `PosDiscr`
      // and `VelDiscr`.
      get
      {
        try
        {
          if (_MachParamData.Server == null || _MachParamData.Server.AxesList == null)
            return 0;
          AbstractAxis a = _MachParamData.Server.AxesList.GetAt(_index);
          if (a == null)
            return 0;
          return a.AccDiscr;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return 0;
        }
      }
    }

    [DisplayName("Перемещение Jog, в дискр. оси")]
    [Description("Перемещение оси по умолчанию в режиме Jog толчковый, в дискретах оси.")]
    [PropertyOrder(24)]
    public uint DefaultJogImpValue
    {
      // Raw default jog step in discretes, unsigned; its unit view below multiplies it by
      // `PosDiscr`.
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].uint32_default_imp_jog_value; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].uint32_default_imp_jog_value = value; }
    }

    [DisplayName("Перемещение Jog, в ед. оси")]
    [Description("Перемещение оси по умолчанию в режиме Jog толчковый, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(25)]
    public double DefaultJogImpValueDbl
    {
      get
      {
        try
        {
          // Example: 500 discretes × `PosDiscr` 0.001 = 0.5 axis units. If no discrete is
          // available, the result is 0.
          return DefaultJogImpValue * PosDiscr;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return 0;
        }
      }
      set
      {
        if (_MachParamData.DataLoadInProgress)
          return;
        // Unlike the limit setters, this one rejects a negative discrete as well as zero. The
        // conversion rounds half down: 0.0027 with a discrete of 0.001 gives Ceiling(2.7 - 0.5) =
        // 3.
        if (PosDiscr <= 0)  // если дискрет не задан, то выход
          return;
        try
        {
          DefaultJogImpValue = (uint)Math.Ceiling(value / PosDiscr - 0.5);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }
      }
    }

    [DisplayName("Скорость Jog, в дискр. оси")]
    [Description("Скорость перемещения оси по умолчанию в режиме Jog непрерывный, в дискретах оси.")]
    [PropertyOrder(26)]
    public uint DefaultJogContValue
    {
      // Raw default continuous jog speed in discretes; its unit view uses `VelDiscr`, not
      // `PosDiscr`.
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].uint32_default_cont_jog_value; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].uint32_default_cont_jog_value = value; }
    }

    [DisplayName("Скорость Jog, в ед. оси")]
    [Description("Скорость перемещения оси по умолчанию в режиме Jog непрерывный, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(27)]
    public double DefaultJogContValueDbl
    {
      get 
      {
        try
        {
          // Example: 200 discretes × `VelDiscr` 0.05 = 10 units.
          return DefaultJogContValue * VelDiscr;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return 0;
        }
      }
      set
      {
        if (_MachParamData.DataLoadInProgress)
          return;
        // The setter needs a positive velocity discrete. Example: 10.02 with `VelDiscr` 0.05 gives
        // Ceiling(200.4 - 0.5) = 200.
        if (VelDiscr <= 0)  // если дискрет не задан, то выход
          return;
        try
        {
          DefaultJogContValue = (uint)Math.Ceiling(value / VelDiscr - 0.5);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }
      }
    }

    [DisplayName("Ускоренное перемещение Jog, в дискр. оси")]
    [Description("Ускоренное перемещение оси по умолчанию в режиме Jog толчковый, в дискретах оси.")]
    [PropertyOrder(28)]
    public uint DefaultRapidJogImpValue
    {
      // Raw rapid jog step in discretes; it follows the same scheme as `DefaultJogImpValue`, with
      // `PosDiscr` for conversion.
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].uint32_default_acc_imp_jog_value; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].uint32_default_acc_imp_jog_value = value; }
    }

    [DisplayName("Ускоренное перемещение Jog, в ед. оси")]
    [Description("Ускоренное перемещение оси по умолчанию в режиме Jog толчковый, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(29)]
    public double DefaultRapidJogImpValueDbl
    {
      get
      {
        try
        {
          return DefaultRapidJogImpValue * PosDiscr;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return 0;
        }
      }
      set
      {
        if (_MachParamData.DataLoadInProgress)
          return;
        // Uses the same guards and half-down rounding as `DefaultJogImpValueDbl`, applied to the
        // rapid-step field.
        if (PosDiscr <= 0)  // если дискрет не задан, то выход
          return;
        try
        {
          DefaultRapidJogImpValue = (uint)Math.Ceiling(value / PosDiscr - 0.5);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }
      }
    }

    [DisplayName("Скорость ускоренного Jog, в дискр. оси")]
    [Description("Скорость ускоренного перемещения оси по умолчанию в режиме Jog непрерывный, в дискретах оси.")]
    [PropertyOrder(30)]
    public uint DefaultRapidJogContValue
    {
      // Raw rapid continuous jog speed in discretes; it follows the same scheme as
      // `DefaultJogContValue`, with `VelDiscr` for conversion.
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].uint32_default_acc_cont_jog_value; }
      set { _MachParamData._NcMachParam_t.AxesMachParam[_index].uint32_default_acc_cont_jog_value = value; }
    }

    [DisplayName("Скорость ускоренного Jog, в ед. оси")]
    [Description("Скорость ускоренного перемещения оси по умолчанию в режиме Jog непрерывный, в единицах оси.")]
    [TypeConverter(typeof(CustomDoubleTypeConverter))]
    [PropertyOrder(31)]
    public double DefaultRapidJogContValueDbl
    {
      get
      {
        try
        {
          return DefaultRapidJogContValue * VelDiscr;
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
          return 0;
        }
      }
      set
      {
        if (_MachParamData.DataLoadInProgress)
          return;
        // Uses the same guards and rounding as `DefaultJogContValueDbl`, applied to the
        // rapid-speed field.
        if (VelDiscr <= 0)  // если дискрет не задан, то выход
          return;
        try
        {
          DefaultRapidJogContValue = (uint)Math.Ceiling(value / VelDiscr - 0.5);
        }
        catch (Exception ex)
        {
          Logger.LogException(ex);
        }
      }
    }

    [DisplayName("Скорость шпинделя, об/мин")]
    [Description("Скорость шпинделя при управлении с панели, об/мин.")]
    [TypeConverter(typeof(CustomSingleTypeConverter))]
    [PropertyOrder(31)]
    public float DefaultSpindleSpeed
    {
      get { return _MachParamData._NcMachParam_t.AxesMachParam[_index].fl_default_spindle_speed; }
      set
      {
        // Only values above zero are stored. Zero, negative values and NaN fail the comparison, so
        // the previous speed stays.
        if (value > 0)
          _MachParamData._NcMachParam_t.AxesMachParam[_index].fl_default_spindle_speed = value;
      }
    }

    [DisplayName("Ось необходимо реферировать")]
    [Description("Если этот параметр установлен в true, то ось необходимо отреферировать перед началом работы.")]
    [PropertyOrder(32)]
    public bool NeedsReference
    {
      get
      {
        // The stored flag has the inverse meaning: 0 reads as "needs reference", and any nonzero
        // value reads as false. The setter writes 0 for true and 1 for false.
        if (_MachParamData._NcMachParam_t.AxesMachParam[_index].bool_dont_needs_reference == 0)
          return true;
        return false;
      }
      set
      {
        if (value)
          _MachParamData._NcMachParam_t.AxesMachParam[_index].bool_dont_needs_reference = 0;
        else
          _MachParamData._NcMachParam_t.AxesMachParam[_index].bool_dont_needs_reference = 1;
      }
    }

    [DisplayName("Ось может программироваться в диаметре")]
    [Description("Если этот параметр установлен в true, то ось может программироваться в диаметре. Для неинтерполируемых и нелинейных осей установка параметра в true вызовет ошибку.")]
    [PropertyOrder(33)]
    public bool CanBeDiamProg
    {
      get
      {
        // Any nonzero stored byte reads as true; the setter writes 1 or 0 and does not look at the
        // axis type.
        if (_MachParamData._NcMachParam_t.AxesMachParam[_index].m_can_be_diam_prog != 0)
          return true;
        return false;
      }
      set
      {
        if (value)
          _MachParamData._NcMachParam_t.AxesMachParam[_index].m_can_be_diam_prog = 1;
        else
          _MachParamData._NcMachParam_t.AxesMachParam[_index].m_can_be_diam_prog = 0;
      }
    }

    #endregion свойства

    #region Вспомогательные свойства

    /// <summary>
    /// Номер оси в хранилище
    /// </summary>
    [Browsable(false)]
    public int Index { get { return _index; } }

    #endregion Вспомогательные свойства

    /// <summary>
    /// Перевод в тект для отображения на таблоидной панели при включении режима ручного управления.
    /// </summary>
    /// <returns>строка</returns>
    public override string ToString()
    {
      // An axis whose motion type is `NoMotion` produces an empty string, so it adds no text to
      // the panel. Example: name "X", channel 1, channel axis 2, `Linear` and a blank description
      // give "Имя: X, канал 1 (ось канала 2), линейная".
      string s = "";
      if (AxMotionType == CommonMotionType.NoMotion)
        return s;

      s += "Имя: ";
      // The "Имя: " prefix is always written for a moving axis; the name itself is appended only
      // when it is not blank or whitespace.
      if (!string.IsNullOrWhiteSpace(AxName))
        s += AxName;
      // The channel part appears only for a nonzero channel, and the channel axis number is nested
      // inside it. A nonzero `ChanAxNum` on its own is therefore never shown.
      if (ChanNum > 0)
      {
        s += ", канал ";
        s += ChanNum.ToString();
        if (ChanAxNum > 0)
        {
          s += " (ось канала ";
          s += ChanAxNum.ToString();
          s += ")";
        }
      }
      // Any motion type other than the four listed cases, including an unexpected byte cast into
      // the enum, gets the "type not defined" text.
      switch (AxMotionType)
      {
        case CommonMotionType.Linear:
          s += ", линейная";
          break;
        case CommonMotionType.Rotation:
          s += ", круговая";
          break;
        case CommonMotionType.VelSpindle:
          s += ", шпиндель";
          break;
        case CommonMotionType.VelNotSpindle:
          s += ", вращения";
          break;
        default:
          s += ", тип движения не определён";
          break;
      }
      // The description comes last and is appended only when it is not blank.
      if (!string.IsNullOrWhiteSpace(Description))
      {
        s += ", Описание: ";
        s += Description;
      }
      return s;
    }
  }
}
