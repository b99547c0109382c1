/*
 * Multiswitch handle geometry in design units. Left, Top, Width and Height are scaled by client
 * size over layout size, and the handle rotates about the center of that rectangle. StartAngle and
 * EndAngle are whole degrees for the first and last positions, where positive angles turn
 * clockwise.
 */
using EvvaVo;
using System;
using System.Xml.Serialization;

namespace BrameLia
{
  [Serializable()]
  public class GarriToPanelMultiswitchHandleConfig
  {
    #region public properties
    [XmlAttribute(AttributeName = "Top")]
    public int Top
    {
      get;
      set;
    }

    [XmlAttribute(AttributeName = "Left")]
    public int Left
    {
      get;
      set;
    }

    [XmlAttribute(AttributeName = "Width")]
    public int Width
    {
      get;
      set;
    }

    [XmlAttribute(AttributeName = "Height")]
    public int Height
    {
      get;
      set;
    }

    /// <summary>
    /// Also the base for GetNearestPos, so a drag maps angles relative to this value.
    /// </summary>
    [XmlAttribute(AttributeName = "StartAngle")]
    public int StartAngle
    {
      get;
      set;
    }

    [XmlAttribute(AttributeName = "EndAngle")]
    public int EndAngle
    {
      get;
      set;
    }

    [XmlElement(ElementName = "Image")]
    public GarriToPanelImageConfig Image
    {
      get;
      set;
    }
    #endregion
  }
}
