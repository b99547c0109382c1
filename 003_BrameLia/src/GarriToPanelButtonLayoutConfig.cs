/*
 * XML layout for a single button: position and size attributes plus three image references. The
 * button control loads Button, ButtonLit and Image as its background, lit background and icon.
 * When a loaded background is null, it draws a plain fill or a whitened copy instead.
 */
using EvvaVo;
using System;
using System.Xml.Serialization;

namespace BrameLia
{
  [Serializable()]
  public class GarriToPanelButtonLayoutConfig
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

    [XmlElement(ElementName = "Image")]
    public GarriToPanelImageConfig Image
    {
      get;
      set;
    }
    #endregion
  }
}
