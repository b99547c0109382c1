/*
 * Panel-wide layout read from the Layout element. It holds the width and height, a Scale factor,
 * and image references for the panel background and panel-level Button and ButtonLit images.
 */
using EvvaVo;
using System;
using System.Xml.Serialization;

namespace BrameLia
{
  [Serializable()]
  public class GarriToPanelLayoutConfig
  {
    #region public properties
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
    /// A double attribute, so fractional scale values are read as given.
    /// </summary>
    [XmlAttribute(AttributeName = "Scale")]
    public double Scale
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

    [XmlElement(ElementName = "Button")]
    public GarriToPanelImageConfig Button
    {
      get;
      set;
    }

    [XmlElement(ElementName = "ButtonLit")]
    public GarriToPanelImageConfig ButtonLit
    {
      get;
      set;
    }
    #endregion
  }
}
