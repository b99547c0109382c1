/*
 * Root of the panel XML document, the Panel element. It holds a name, a description, the
 * panel-wide layout, and the lists of button and multiswitch definitions. Inside Buttons, each
 * entry is a Button element read as GarriToPanelButtonConfig; inside Multiswitches, each is a
 * MultiSwitch element read as GarriToPanelMultiswitchConfig.
 */
using EvvaVo;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BrameLia
{
  [Serializable()]
  [XmlRoot(ElementName = "Panel")]
  public class GarriToPanelConfig
  {
    #region public properties
    [XmlAttribute(AttributeName = "Name")]
    public string Name
    {
      get;
      set;
    }

    [XmlAttribute(AttributeName = "Description")]
    public string Description
    {
      get;
      set;
    }

    [XmlElement(ElementName = "Layout")]
    public GarriToPanelLayoutConfig Layout
    {
      get;
      set;
    }

    [XmlArray(ElementName = "Buttons")]
    [XmlArrayItem(Type = typeof(GarriToPanelButtonConfig), ElementName = "Button")]
    public List<GarriToPanelButtonConfig> Buttons
    {
      get;
      set;
    }

    [XmlArray(ElementName = "Multiswitches")]
    [XmlArrayItem(Type = typeof(GarriToPanelMultiswitchConfig), ElementName = "MultiSwitch")]
    public List<GarriToPanelMultiswitchConfig> Multiswitches
    {
      get;
      set;
    }
    #endregion
  }
}
