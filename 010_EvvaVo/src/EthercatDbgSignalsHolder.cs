/*
 * Presents the Ethercat cycle debug switches of a shared DebugNcMachParamHolder as boolean
 * properties for a property browser: cycle period, cycle work time, receive time, send time and
 * eight debug signals. Every getter and setter goes straight to _dbgMP.ethercat_dbg_sig_flags, so
 * a value changed through another object on the same holder shows on the next read. Within this
 * class, ParamChanged is raised only from SetServer through OnParamChanged, and editing a property
 * raises nothing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace EvvaVo
{
  /// <summary>
  /// With RefreshProperties.All, a property browser re-reads every property when any one of them
  /// changes.
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class EthercatDbgSignalsHolder
  {
    /// <summary>
    /// The reference is stored once and never replaced, and every property dereferences it on each
    /// access.
    /// </summary>
    protected DebugNcMachParamHolder _dbgMPH;
    protected AbstractServer _server;
    /// <summary>
    /// Subscribers are notified when a server is assigned, not when individual flags are edited.
    /// </summary>
    public event EventHandler<EventArgs> ParamChanged;

    public EthercatDbgSignalsHolder(DebugNcMachParamHolder dbgMPH)
    {
      _dbgMPH = dbgMPH;
    }

    /// <summary>
    /// SetServer can be called repeatedly. Each call replaces the server and raises ParamChanged
    /// again, even when the same server is passed.
    /// </summary>
    public void SetServer(AbstractServer server)
    {
      _server = server;
      OnParamChanged();
    }

    protected virtual void OnParamChanged()
    {
      // Handlers run synchronously on the caller's thread. An exception from one of them stops the
      // remaining handlers and is passed to Logger.LogException instead of being rethrown.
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
    [DisplayName("Период цикла Ethercat")]
    [Description("Автоматически измерять период цикла Ethercat.")]
    [PropertyOrder(1)]
    public Boolean MeasEthercatTick
    {
      get
      {
        // Reads true for any nonzero byte: 0 gives false, while 1 or 255 gives true.
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_meas_tick > 0;
      }
      set
      {
        // Writes 1 for true and 0 for false, so after any write through this property the byte
        // holds one of those two values.
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_meas_tick = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Время работы цикла Ethercat")]
    [Description("Автоматически измерять время работы цикла Ethercat.")]
    [PropertyOrder(2)]
    public Boolean MeasWorktimeTick
    {
      get
      {
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_meas_worktime > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_meas_worktime = (byte)(value ? 1 : 0);
      }
    }

    /// <summary>
    /// Orders 3 and 4 go to the receive and send timings, and the debug signals start at 11, so no
    /// property here takes order numbers 5 to 10.
    /// </summary>
    [Category("Общие параметры")]
    [DisplayName("Время приема данных по Ethercat")]
    [Description("Автоматически измерять время приема данных по Ethercat.")]
    [PropertyOrder(3)]
    public Boolean MeasIoReadTick
    {
      get
      {
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_meas_io_read > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_meas_io_read = (byte)(value ? 1 : 0);
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Время отправки данных по Ethercat")]
    [Description("Автоматически измерять время отправки данных по Ethercat.")]
    [PropertyOrder(4)]
    public Boolean MeasIoWriteTick
    {
      get
      {
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_meas_io_write > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_meas_io_write = (byte)(value ? 1 : 0);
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
        // The array index is one less than the signal number, so DbgSign1 uses uint8_use_sig[0]
        // and DbgSign8 uses [7].
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[0] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[0] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[1] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[1] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[2] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[2] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[3] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[3] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[4] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[4] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[5] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[5] = (byte)(value ? 1 : 0);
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
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[6] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[6] = (byte)(value ? 1 : 0);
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
        // Index 7 is the last element this class touches, and any higher elements of uint8_use_sig
        // are not exposed here.
        return _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[7] > 0;
      }
      set
      {
        _dbgMPH._dbgMP.ethercat_dbg_sig_flags.uint8_use_sig[7] = (byte)(value ? 1 : 0);
      }
    }

    /// <summary>
    /// A constant caption returned whenever the object is turned into text, whatever the flag
    /// values are.
    /// </summary>
    public override string ToString()
    {
      return "Конфигурация отладочных сигналов Ethercat для измерений";
    }
  }
}
