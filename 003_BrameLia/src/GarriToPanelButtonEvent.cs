/*
 * One queued button action, made up of its type and the button number; the parameterless
 * constructor sets None and -1.
 */
namespace BrameLia
{
  public class GarriToPanelButtonEvent
  {
    public GarriToPanelButtonEvent()
    {
      btnEvent = GarriToPanelButtonEventType.None;
      btnNumber = -1;
    }

    public GarriToPanelButtonEvent(GarriToPanelButtonEventType type, int buttonNumber)
    {
      btnEvent = type;
      btnNumber = buttonNumber;
    }

    #region public properties
    public GarriToPanelButtonEventType btnEvent
    {
      get;
      set;
    }

    public int btnNumber
    {
      get;
      set;
    }
    #endregion
  }
}
