/*
 * Wraps a list of channels for property display. The constructor creates one ChannelSyncVarsHolder
 * per channel and hands each of them the same update delegate. Channels then exposes those holders
 * as a numbered, titled collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace EvvaVo
{
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class AllChannelsSyncVarsHolder
  {
    protected List<AbstractChannel> _chan_list = null;
    protected List<ChannelSyncVarsHolder> _chan_vars_list = null;
    protected EvvaVo.DlgVoid _dlg_update = null;
    public AllChannelsSyncVarsHolder(List<AbstractChannel> chan_list, EvvaVo.DlgVoid dlg_update)
    {
      _dlg_update = dlg_update;
      _chan_vars_list = new List<ChannelSyncVarsHolder>();
      _chan_list = chan_list;
      // A null or empty channel list leaves _chan_vars_list empty, so Channels returns null rather
      // than an empty collection.
      if (_chan_list != null && _chan_list.Count > 0)
      {
        foreach (AbstractChannel chan in _chan_list)
        {
          ChannelSyncVarsHolder item = new ChannelSyncVarsHolder(chan, dlg_update);
          _chan_vars_list.Add(item);
        }
      }
    }

    [Category("Все параметры")]
    [DisplayName("Каналы")]
    [Description("Синхронные переменные каналов.")]
    [PropertyOrder(1)]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelSyncVarsHolder>))]
    public NumberedObjectTitleCollection<ChannelSyncVarsHolder> Channels
    {
      get
      {
        if (_chan_vars_list == null || _chan_vars_list.Count <= 0) return null;
        // A new collection is built on every read, but it holds the same holder instances created
        // in the constructor.
        NumberedObjectTitleCollection<ChannelSyncVarsHolder> coll = new NumberedObjectTitleCollection<ChannelSyncVarsHolder>();
        coll.FormatString = "Переменные канала {0}";
        coll.ConstDisplayValue = "Синхронные переменные каналов.";
        for (int i = 0; i < _chan_vars_list.Count; i++)
        {
          coll.Add(_chan_vars_list[i]);
        }
        return coll;
      }
    }

    public override string ToString()
    {
      // Returning an empty string means the object itself shows no text wherever it is converted
      // to a string.
      return "";
    }
  }
}
