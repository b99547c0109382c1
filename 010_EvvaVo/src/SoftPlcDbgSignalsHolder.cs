/*
 * Exposes the SoftPlc tick debug switches of a shared DebugNcMachParamHolder as boolean properties
 * for a property browser: tick period, tick work time, input and output timings and eight debug
 * signals. Every accessor reads or writes a byte in _dbgMP.soft_plc_dbg_sig_flags directly, so the
 * holder stays the single source of the values. SetServer stores the server and then calls
 * OnParamChanged to raise ParamChanged, while property setters change only the byte.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace EvvaVo
{
  /// <summary>
  /// PropertySorter serves as the type converter, and RefreshProperties.All has a property browser
  /// re-query all properties after any edit.
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class SoftPlcDbgSignalsHolder
  {
    /// <summary>
    /// Supplied once by the constructor, and every property goes through it on each access, so a
    /// null holder fails only on first use.
    /// </summary>
    protected DebugNcMachParamHolder _dbgMPH;
    /// <summary>
    /// Stays null until SetServer assigns it.
    /// </summary>
    protected AbstractServer _server;
    public event EventHandler<EventArgs> ParamChanged;

    public SoftPlcDbgSignalsHolder(DebugNcMachParamHolder dbgMPH)
    {
      _dbgMPH = dbgMPH;
    }

    /// <summary>
    /// Assign first, then notify: handlers that run inside OnParamChanged already see the new
    /// server.
    /// </summary>
    public void SetServer(AbstractServer server)
    {
      _server = server;
      OnParamChanged();
    }

    /// <summary>
    /// A throwing handler is logged through Logger.LogException, and the handlers after it in the
    /// invocation list do not run. With no subscribers, nothing is invoked.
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
    [DisplayName("Период тика SoftPlc")]
    [Description("Автоматически измерять период тика SoftPlc.")]
    [PropertyOrder(1)]
    public Boolean MeasSoftPlcTick
    {
      get
      {
        // A nonzero byte reads true, so values such as 1 or 200 both show as on, and only 0 shows
        // as off.
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_meas_tick > 0;
      }
      set
      {
        // Stores 1 or 0 only, so writing true over a stored 200 leaves 1.
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_meas_tick = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Время работы тика SoftPlc")]
    [Description("Автоматически измерять время работы тика SoftPlc.")]
    [PropertyOrder(2)]
    public Boolean MeasWorktimeTick
    {
      get
      {
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_meas_worktime > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_meas_worktime = (byte)(value ? 1 : 0);
      }
    }

    /// <summary>
    /// Orders 3 and 4 follow the two tick timings, and the debug signals begin at 11.
    /// </summary>
    [Category("Общие параметры")]
    [DisplayName("Время чтения входов тика SoftPlc")]
    [Description("Автоматически измерять время чтения входов тика SoftPlc.")]
    [PropertyOrder(3)]
    public Boolean MeasIoReadTick
    {
      get
      {
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_meas_io_read > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_meas_io_read = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Время чтения выходов тика SoftPlc")]
    [Description("Автоматически измерять время чтения выходов тика SoftPlc.")]
    [PropertyOrder(4)]
    public Boolean MeasIoWriteTick
    {
      get
      {
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_meas_io_write > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_meas_io_write = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочный сигнал 1")]
    [Description("Автоматически измерять отладочный сигнал 1.")]
    [PropertyOrder(11)]
    public Boolean DbgSign1
    {
      get
      {
        // Signal N maps to uint8_use_sig[N-1], so DbgSign1 is index 0.
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[0] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[0] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[1] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[1] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[2] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[2] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[3] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[3] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[4] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[4] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[5] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[5] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[6] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[6] = (byte)(value ? 1 : 0);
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
        // DbgSign8 uses index 7, the highest element this class reads or writes.
        return _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[7] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.soft_plc_dbg_sig_flags.uint8_use_sig[7] = (byte)(value ? 1 : 0);
      }
    }

    /// <summary>
    /// A fixed caption, independent of every flag, returned instead of the type name.
    /// </summary>
    public override string ToString()
    {
      return "Конфигурация отладочных сигналов SoftPlc для измерений";
    }
  }
}
