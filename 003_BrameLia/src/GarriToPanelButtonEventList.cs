/*
 * Collects button events from controls and hands them out in batches. AddEvent appends while
 * holding a lock on the list, and GetAllEvents copies and clears while holding the same lock, so
 * one event cannot be returned by two calls.
 */
using System.Collections.Generic;

namespace BrameLia
{
  public class GarriToPanelButtonEventList
  {
    public GarriToPanelButtonEventList()
    {
      EventList = new List<GarriToPanelButtonEvent>();
    }

    public List<GarriToPanelButtonEvent> EventList
    {
      get;
      internal set;
    }

    public void AddEvent(GarriToPanelButtonEventType type, int buttonNumber)
    {
      AddEvent(new GarriToPanelButtonEvent(type, buttonNumber));
    }

    public void AddEvent(GarriToPanelButtonEvent evt)
    {
      // Null events are ignored.
      if (evt != null)
      {
        lock (EventList)
        {
          EventList.Add(evt);
        }
      }
    }

    public List<GarriToPanelButtonEvent> GetAllEvents()
    {
      lock (EventList)
      {
        // The copy is taken before clearing, so the returned list is independent of events added
        // afterwards.
        List<GarriToPanelButtonEvent> retList = new List<GarriToPanelButtonEvent>(EventList);
        EventList.Clear();
        return retList;
      }
    }
  }
}
