/*
 * Wraps the core tick debug switches in nc_dbg_sig_flags of a shared DebugNcMachParamHolder as
 * boolean properties for a property browser: tick period, tick work time and six debug signals.
 * Getters treat any nonzero byte as on and setters store 1 or 0, with nothing cached in between.
 * SetServer records a server and then raises ParamChanged, but flag edits do not.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace EvvaVo
{
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class NcDbgSignalsHolder
  {
    /// <summary>
    /// This holder's _dbgMP structure backs every property. If it is null, the failure comes at the
    /// first property access rather than in the constructor.
    /// </summary>
    protected DebugNcMachParamHolder _dbgMPH;
    protected AbstractServer _server;
    public event EventHandler<EventArgs> ParamChanged;

    public NcDbgSignalsHolder(DebugNcMachParamHolder dbgMPH)
    {
      _dbgMPH = dbgMPH;
    }

    public void SetServer(AbstractServer server)
    {
      _server = server;
      OnParamChanged();
    }

    /// <summary>
    /// Handlers run synchronously, and exceptions are logged rather than rethrown, so a failing
    /// subscriber does not abort SetServer.
    /// </summary>
    protected virtual void OnParamChanged()
    {
      try
      {
        if (ParamChanged != null)
        {
          ParamChanged(this, new EventArgs());
        }
      }
      catch (Exception Exc)
      {
        Logger.LogException(Exc);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Период тика ядра")]
    [Description("Автоматически измерять период тика ядра.")]
    [PropertyOrder(1)]
    public Boolean MeasNcTick
    {
      get
      {
        // For example, a stored 3 reads true. Setting true then writes 1, so the byte changes from
        // 3 to 1 even though the visible value stays true.
        return _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_meas_tick > 0;
      }
      set
      {
        _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_meas_tick = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Время работы тика ядра")]
    [Description("Автоматически измерять время работы тика ядра.")]
    [PropertyOrder(2)]
    public Boolean MeasWorktimeTick
    {
      get
      {
        return _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_meas_worktime > 0;
      }
      set
      {
        _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_meas_worktime = (byte)(value ? 1 : 0);
      }
    }

    /// <summary>
    /// The order jumps from 2 to 11 between the two timing flags and the six signals.
    /// </summary>
    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 1")]
    [Description("Автоматически измерять отладочный сигнал 1.")]
    [PropertyOrder(11)]
    public Boolean DbgSign1
    {
      get
      {
        // DbgSign1 to DbgSign6 use indices 0 to 5 of uint8_use_sig, and higher indices are not
        // exposed by this class.
        return _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[0] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[0] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[1] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[1] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[2] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[2] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[3] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[3] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[4] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[4] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[5] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.nc_dbg_sig_flags.uint8_use_sig[5] = (byte)(value ? 1 : 0);
      }
    }

    /// <summary>
    /// A constant caption that reports nothing about which flags are set.
    /// </summary>
    public override string ToString()
    {
      return "Конфигурация отладочных сигналов ядра для измерений";
    }
  }
}
