/*
 * Design frame for a multiswitch, holding the handle definition and background image. Width and
 * Height are the reference size the handle values are scaled against: CreateImages divides by
 * them, so they must describe the same coordinate space as the Handle attributes.
 */
using EvvaVo;
using System;
using System.Xml.Serialization;

namespace BrameLia
{
  [Serializable()]
  public class GarriToPanelMultiswitchLayoutConfig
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

    [XmlElement(ElementName = "Handle")]
    public GarriToPanelMultiswitchHandleConfig Handle
    {
      get;
      set;
    }

    [XmlElement(ElementName = "BackgroundImage")]
    public GarriToPanelImageConfig BackgroundImage
    {
      get;
      set;
    }
    #endregion
  }
}
