/*
 * For a single channel, keeps 32 double and 32 integer sync-variable holders, each built from the
 * channel, its index and the shared update delegate. It subscribes to the channel's two change
 * events. Each event stores the new value into the holder at the event's index through
 * InternalSetValue and then invokes the update delegate. IntVars and DblVars expose the two lists
 * as freshly built numbered collections for display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace EvvaVo
{
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class ChannelSyncVarsHolder
  {
    protected AbstractChannel _channel = null;
    protected List<ChanDblSyncVarHolder> _dbl_vars = null;
    protected List<ChanIntSyncVarHolder> _int_vars = null;
    protected EvvaVo.DlgVoid _dlg_update = null;
    public ChannelSyncVarsHolder(AbstractChannel channel, EvvaVo.DlgVoid dlg_update)
    {
      _dlg_update = dlg_update;
      _channel = channel;
      _dbl_vars = new List<ChanDblSyncVarHolder>();
      _int_vars = new List<ChanIntSyncVarHolder>();
      // With a null channel both lists stay empty and no event is subscribed, so IntVars and
      // DblVars return null.
      if (_channel == null) return;
      //создаем переменные
      for (int i = 0; i < 32; i++)
      {
        ChanDblSyncVarHolder item = new ChanDblSyncVarHolder(channel, i, _dlg_update);
        _dbl_vars.Add(item);
      }
      for (int i = 0; i < 32; i++)
      {
        ChanIntSyncVarHolder item = new ChanIntSyncVarHolder(channel, i, _dlg_update);
        _int_vars.Add(item);
      }

      //подписка на обновление значений
      _channel.ChanIntSyncVarChanged += new OnChangeChanIntSyncVar(_channel_ChanIntSyncVarChanged);
      _channel.ChanDblSyncVarChanged += new OnChangeChanDblSyncVar(_channel_ChanDblSyncVarChanged);
    }

    private void _channel_ChanDblSyncVarChanged(object sender, ChangeChanDblSyncVarEventArgs args)
    {
      // An index outside the list, e.g. -1 or 40, is ignored silently: nothing is stored and the
      // update delegate is not called.
      if (args.index >= 0 && _dbl_vars != null && _dbl_vars.Count > args.index)
      {
        _dbl_vars[args.index].InternalSetValue(args.value);
        // The update delegate may be null. It runs once per accepted change, after the holder
        // already carries the new value.
        if (_dlg_update != null)
          _dlg_update();
      }
    }

    private void _channel_ChanIntSyncVarChanged(object sender, ChangeChanIntSyncVarEventArgs args)
    {
      if (args.index >= 0 && _int_vars != null && _int_vars.Count > args.index)
      {
        _int_vars[args.index].InternalSetValue(args.value);
        if (_dlg_update != null)
          _dlg_update();
      }
    }

    [Category("Все параметры")]
    [DisplayName("Целые")]
    [Description("Целочисленные синхронные переменные.")]
    [PropertyOrder(1)]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<ChanIntSyncVarHolder>))]
    public NumberedObjectTitleCollection<ChanIntSyncVarHolder> IntVars
    {
      get
      {
        if (_int_vars == null || _int_vars.Count <= 0) return null;
        // Like DblVars, this getter builds a new collection on each read, filled with the existing
        // holder objects in index order.
        NumberedObjectTitleCollection<ChanIntSyncVarHolder> coll = new NumberedObjectTitleCollection<ChanIntSyncVarHolder>();
        coll.FormatString = "Целая переменная {0}";
        coll.ConstDisplayValue = "Целочисленные синхронные переменные.";
        for (int i = 0; i < _int_vars.Count; i++)
        {
          coll.Add(_int_vars[i]);
        }
        return coll;
      }
    }

    [Category("Все параметры")]
    [DisplayName("Дробные")]
    [Description("Дробные синхронные переменные.")]
    [PropertyOrder(2)]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<ChanDblSyncVarHolder>))]
    public NumberedObjectTitleCollection<ChanDblSyncVarHolder> DblVars
    {
      get
      {
        if (_dbl_vars == null || _dbl_vars.Count <= 0) return null;
        NumberedObjectTitleCollection<ChanDblSyncVarHolder> coll = new NumberedObjectTitleCollection<ChanDblSyncVarHolder>();
        coll.FormatString = "Дробная переменная {0}";
        coll.ConstDisplayValue = "Дробные синхронные переменные.";
        for (int i = 0; i < _dbl_vars.Count; i++)
        {
          coll.Add(_dbl_vars[i]);
        }
        return coll;
      }
    }

    public override string ToString()
    {
      return "";
    }
  }
}
