/*
 * Exposes the driver debug-signal switches of a shared DebugNcMachParamHolder as boolean
 * properties described for a property browser. Each property reads or writes one byte in
 * _dbgMP.dbg_drv_sig_flags on every access, so nothing is cached and the holder is the only state.
 * SetServer stores a server and raises ParamChanged through OnParamChanged, but property setters
 * raise no event. The holder must come through the constructor before any property is touched.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace EvvaVo
{
  /// <summary>
  /// RefreshProperties.All makes a property browser re-query every property after any one changes,
  /// and PropertySorter is attached as the type converter.
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class DriverDbgSignalsHolder
  {
    /// <summary>
    /// Set once by the constructor and not null-checked, so a null holder fails only when a
    /// property is first read or written, not at construction.
    /// </summary>
    protected DebugNcMachParamHolder _dbgMPH;
    /// <summary>
    /// Null until SetServer runs; it is protected, so derived classes can reach it.
    /// </summary>
    protected AbstractServer _server;
    public event EventHandler<EventArgs> ParamChanged;

    public DriverDbgSignalsHolder(DebugNcMachParamHolder dbgMPH)
    {
      _dbgMPH = dbgMPH;
    }

    public void SetServer(AbstractServer server)
    {
      _server = server;
      // The event fires after the field is assigned, so a handler that reacts to it already sees
      // the new server in place.
      OnParamChanged();
    }

    /// <summary>
    /// Virtual so subclasses can extend it. If a handler throws, the exception is logged and any
    /// handlers after it in the invocation list are not called.
    /// </summary>
    protected virtual void OnParamChanged()
    {
      try
      {
        // With no subscribers the event is null, and this check avoids a NullReferenceException.
        if (ParamChanged != null)
        {
          ParamChanged(this, new EventArgs());
        }
      }
      catch (Exception Exc)
      {
        // Catching here stops handler failures from reaching the caller of SetServer.
        Logger.LogException(Exc);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Период тика драйвера")]
    [Description("Автоматически измерять период тика драйвера.")]
    [PropertyOrder(1)]
    public Boolean MeasNcTick
    {
      get
      {
        // Any nonzero byte counts as on, so a stored 2 reads true. The setter writes only 1 or 0,
        // so reading true and writing it back turns a 2 into 1.
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_meas_nc_tick > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_meas_nc_tick = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Время работы тика драйвера")]
    [Description("Автоматически измерять время работы тика драйвера.")]
    [PropertyOrder(2)]
    public Boolean MeasWorktimeTick
    {
      get
      {
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_meas_nc_worktime > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_meas_nc_worktime = (byte)(value ? 1 : 0);
      }
    }

    /// <summary>
    /// PropertyOrder jumps from 2 to 11 here, and no property in this class takes the numbers 3 to
    /// 10.
    /// </summary>
    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 1")]
    [Description("Автоматически измерять отладочный сигнал 1.")]
    [PropertyOrder(11)]
    public Boolean DbgSign1
    {
      get
      {
        // DbgSignN maps to uint8_use_sig[N-1]: signal 1 is index 0, and signal 10 is index 9.
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[0] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[0] = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 2")]
    [Description("Автоматически измерять отладочный сигнал 2.")]
    [PropertyOrder(12)]
    public Boolean DbgSign2
    {
      get
      {
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[1] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[1] = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 3")]
    [Description("Автоматически измерять отладочный сигнал 3.")]
    [PropertyOrder(13)]
    public Boolean DbgSign3
    {
      get
      {
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[2] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[2] = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 4")]
    [Description("Автоматически измерять отладочный сигнал 4.")]
    [PropertyOrder(14)]
    public Boolean DbgSign4
    {
      get
      {
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[3] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[3] = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 5")]
    [Description("Автоматически измерять отладочный сигнал 5.")]
    [PropertyOrder(15)]
    public Boolean DbgSign5
    {
      get
      {
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[4] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[4] = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 6")]
    [Description("Автоматически измерять отладочный сигнал 6.")]
    [PropertyOrder(16)]
    public Boolean DbgSign6
    {
      get
      {
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[5] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[5] = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 7")]
    [Description("Автоматически измерять отладочный сигнал 7.")]
    [PropertyOrder(17)]
    public Boolean DbgSign7
    {
      get
      {
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[6] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[6] = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 8")]
    [Description("Автоматически измерять отладочный сигнал 8.")]
    [PropertyOrder(18)]
    public Boolean DbgSign8
    {
      get
      {
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[7] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[7] = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 9")]
    [Description("Автоматически измерять отладочный сигнал 9.")]
    [PropertyOrder(19)]
    public Boolean DbgSign9
    {
      get
      {
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[8] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[8] = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 10")]
    [Description("Автоматически измерять отладочный сигнал 10.")]
    [PropertyOrder(20)]
    public Boolean DbgSign10
    {
      get
      {
        // Index 9 is the highest this class reads, while the Ethercat and SoftPlc holders stop at
        // 7 and the Nc holder at 5.
        return _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[9] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.dbg_drv_sig_flags.uint8_use_sig[9] = (byte)(value ? 1 : 0);
      }
    }

    /// <summary>
    /// A fixed caption returned in place of the type name; it does not depend on any flag value.
    /// </summary>
    public override string ToString()
    {
      return "Конфигурация отладочных сигналов драйвера для измерений";
    }
  }
}
