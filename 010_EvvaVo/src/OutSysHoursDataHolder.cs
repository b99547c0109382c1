/*
 * Turns the whole CNC system's `OutUnitHoursData` record into four read-only strings for a
 * property grid: total work time, current work time, first start time and previous start time.
 * Timestamps whose raw value is 0 are shown as "---" rather than passed to the date formatter.
 */
using System.ComponentModel;

namespace EvvaVo
{
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class OutSysHoursDataHolder
  {
    protected OutUnitHoursData _UnitHoursData;

    public OutSysHoursDataHolder(OutUnitHoursData UnitHoursData)
    {
      _UnitHoursData = UnitHoursData;
    }    

    [DisplayName("Суммарное время работы")]
    [Description("Суммарное время работы с момента установки системы ЧПУ или последнего сброса параметров времени.")]
    [PropertyOrder(1)]
    public string SumWorkTime
    {
        get
        {
            // Formatting of the span is left to PcNcFormatUtilities.
            return PcNcFormatUtilities.GetStringTimeFromTimeSpan(_UnitHoursData.SumWorkTime);
        }
    }

    [DisplayName("Текущее время работы")]
    [Description("Суммарное время работы с момента запуска текущего сеанса системы ЧПУ.")]
    [PropertyOrder(2)]
    public string CurWorkTime
    {
      get
      {
          return PcNcFormatUtilities.GetStringTimeFromTimeSpan(_UnitHoursData.CurWorkTime);
      }
    }

    [DisplayName("Время первого запуска")]
    [Description("Время первого запуска системы ЧПУ.")]
    [PropertyOrder(3)]
    public string FirstActDateTime
    {
        get
        {
            // The raw `first_act_time` decides the "---" case; any nonzero value is formatted
            // through `FirstActDateTime`.
            if (_UnitHoursData.first_act_time == 0)
                return "---";
            return PcNcFormatUtilities.GetStringDataTime(_UnitHoursData.FirstActDateTime);
        }
    }

    [DisplayName("Время предыдущего запуска")]
    [Description("Время предыдущего запуска системы ЧПУ.")]
    [PropertyOrder(4)]
    public string LastActDateTime
    {
        get
        {
            // Likewise, a raw `last_act_time` of 0 gives "---", and any other value is formatted
            // through `LastActDateTime`.
            if (_UnitHoursData.last_act_time == 0)
                return "---";
            return PcNcFormatUtilities.GetStringDataTime(_UnitHoursData.LastActDateTime);
        }
    }

    public override string ToString()
    {
      // Empty text, so this object contributes no summary string when shown as a nested value.
      return "";
    }
  }
}
