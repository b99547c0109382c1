/*
 * XML settings for one rotary multiswitch. The control uses Positions only for its count, which
 * sets the number of snap positions and the angle step. Layout supplies the background, handle
 * geometry and the design size used for scaling.
 */
using EvvaVo;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BrameLia
{
  [Serializable()]
  public class GarriToPanelMultiswitchConfig
  {
    #region public properties
    [XmlAttribute(AttributeName = "Number")]
    public int Number
    {
      get;
      set;
    }

    [XmlAttribute(AttributeName = "Function")]
    public KeyFuncTypes Function
    {
      get;
      set;
    }

    [XmlArray(ElementName = "Positions")]
    [XmlArrayItem(Type = typeof(double), ElementName = "Value")]
    public List<double> Positions
    {
      get;
      set;
    }

    [XmlElement(ElementName = "Layout")]
    public GarriToPanelMultiswitchLayoutConfig Layout
    {
      get;
      set;
    }
    #endregion
  }
}
