/*
 * Exposes one channel's run-time figures from an `OutUnitHoursData` record as read-only display
 * strings for a property grid. Durations are formatted by
 * `PcNcFormatUtilities.GetStringTimeFromTimeSpan` and timestamps by `GetStringDataTime`. A raw
 * time of 0 is shown as "---" instead of a date.
 */
using System.ComponentModel;

namespace EvvaVo
{
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class OutChanHoursDataHolder
  {
    protected OutUnitHoursData _UnitHoursData;

    public OutChanHoursDataHolder(OutUnitHoursData UnitHoursData)
    {
      _UnitHoursData = UnitHoursData;
    }    

    [DisplayName("Суммарное время работы")]
    [Description("Суммарное время работы канала с момента установки системы ЧПУ или последнего сброса параметров времени.")]
    [PropertyOrder(1)]
    public string SumWorkTime
    {
      get
      {
        return PcNcFormatUtilities.GetStringTimeFromTimeSpan(_UnitHoursData.SumWorkTime);
      }
    }

    [DisplayName("Текущее время работы")]
    [Description("Суммарное время работы канала с момента запуска текущего сеанса системы ЧПУ.")]
    [PropertyOrder(2)]
    public string CurWorkTime
    {
      get
      {
          return PcNcFormatUtilities.GetStringTimeFromTimeSpan(_UnitHoursData.CurWorkTime);
      }
    }

    [DisplayName("Время первого запуска")]
    [Description("Время первого запуска канала системы ЧПУ.")]
    [PropertyOrder(3)]
    public string FirstActDateTime
    {
        get
        {
            // A zero in the raw `first_act_time` field means no recorded first start and yields
            // "---". Any nonzero value is formatted from `FirstActDateTime`.
            if (_UnitHoursData.first_act_time == 0)
                return "---";
            return PcNcFormatUtilities.GetStringDataTime(_UnitHoursData.FirstActDateTime);
        }
    }

    [DisplayName("Время предыдущего запуска")]
    [Description("Время предыдущего запуска канала системы ЧПУ.")]
    [PropertyOrder(4)]
    public string LastActDateTime
    {
        get
        {
            // Same rule for the previous start: a raw `last_act_time` of 0 gives "---", otherwise
            // `LastActDateTime` is formatted.
            if (_UnitHoursData.last_act_time == 0)
                return "---";
            return PcNcFormatUtilities.GetStringDataTime(_UnitHoursData.LastActDateTime);
        }
    }

    public override string ToString()
    {
      // Returns empty text, so no summary string appears wherever this object is rendered as text.
      return "";
    }
  }
}
