/*
 * Wraps an `OutNcHoursData` record for a property grid as three sections: the whole system's
 * hours, 8 channel entries and 32 drive entries. The constructor builds every sub-holder once,
 * from `nc_hours`, `chan_hours` and `dr_hours`. The getters hand out those same objects, with the
 * two lists wrapped in a fresh `NumberedObjectTitleCollection` on every read. Every property here
 * is get-only, and nothing writes back to the record.
 */
using System.ComponentModel;

namespace EvvaVo
{
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class OutNcHoursDataHolder
  {
    protected OutNcHoursData _NcHoursData;

    public OutNcHoursDataHolder(OutNcHoursData NcHoursData)
    {
      _NcHoursData = NcHoursData;

      _NcHoursDataHolder = new OutSysHoursDataHolder(_NcHoursData.nc_hours);

      // `chan_hours` must hold at least 8 entries and `dr_hours` at least 32, or the indexing
      // throws. Any entries beyond those counts are ignored.
      _ChanHoursDataHolder = new OutChanHoursDataHolder[8];
      for (int i = 0; i < 8; i++)
      {
        _ChanHoursDataHolder[i] = new OutChanHoursDataHolder(_NcHoursData.chan_hours[i]);
      }

      _DrHoursDataHolder = new OutDrvHoursDataHolder[32];
      for (int i = 0; i < 32; i++)
      {
        _DrHoursDataHolder[i] = new OutDrvHoursDataHolder(_NcHoursData.dr_hours[i]);
      }
    }

    protected OutSysHoursDataHolder _NcHoursDataHolder;
    protected OutChanHoursDataHolder[] _ChanHoursDataHolder;
    protected OutDrvHoursDataHolder[] _DrHoursDataHolder;

    #region Параметры

    [Category("Все параметры")]
    [DisplayName("Общее время")]
    [Description("Время работы системы ЧПУ.")]
    [PropertyOrder(1)]
    public OutSysHoursDataHolder NcHours
    {
      get
      {
        return _NcHoursDataHolder;
      }
    }

    [Category("Все параметры")]
    [DisplayName("Время каналов")]
    [Description("Время работы каналов системы ЧПУ. Время работы канала - это время работы приводов подач при ненулевых оборотах шпинделя (шпинделей) канала.")]
    [PropertyOrder(2)]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<OutChanHoursDataHolder>))]
    public NumberedObjectTitleCollection<OutChanHoursDataHolder> ChanHours
    {
      get
      {
        // The null branch is never taken after the constructor has run. Each call builds a new
        // collection around the existing channel holders, in index order.
        if (_ChanHoursDataHolder == null)
          return null;
        NumberedObjectTitleCollection<OutChanHoursDataHolder> toRet = new NumberedObjectTitleCollection<OutChanHoursDataHolder>();
        toRet.FormatString = "Времена канала {0}";
        toRet.ConstDisplayValue = "Времена, относящиеся к каналам.";
        for (int i = 0; i < _ChanHoursDataHolder.Length; i++)
        {
          toRet.Add(_ChanHoursDataHolder[i]);
        }
        return toRet;
      }
    }

    [Category("Все параметры")]
    [DisplayName("Время приводов")]
    [Description("Время работы приводов системы ЧПУ.")]
    [PropertyOrder(3)]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<OutDrvHoursDataHolder>))]
    public NumberedObjectTitleCollection<OutDrvHoursDataHolder> DrHours
    {
      // Same pattern as `ChanHours`, over the 32 drive holders with drive-specific titles.
      get
      {
        if (_DrHoursDataHolder == null)
          return null;
        NumberedObjectTitleCollection<OutDrvHoursDataHolder> toRet = new NumberedObjectTitleCollection<OutDrvHoursDataHolder>();
        toRet.FormatString = "Времена привода {0}";
        toRet.ConstDisplayValue = "Времена, относящиеся к приводам.";
        for (int i = 0; i < _DrHoursDataHolder.Length; i++)
        {
          toRet.Add(_DrHoursDataHolder[i]);
        }
        return toRet;
      }
    }
    #endregion /Параметры
  }
}
