/*
 * Settings for one panel button, read from XML attributes plus a nested Layout element.
 */
using EvvaVo;
using System;
using System.Xml.Serialization;

namespace BrameLia
{
  [Serializable()]
  public class GarriToPanelButtonConfig
  {
    #region public properties
    /// <summary>
    /// Copied into every event the button queues, as btnNumber.
    /// </summary>
    [XmlAttribute(AttributeName = "Number")]
    public int Number
    {
      get;
      set;
    }

    [XmlAttribute(AttributeName = "LEDNumber")]
    public int LEDNumber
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

    [XmlAttribute(AttributeName = "FunctionParam")]
    public string FunctionParam
    {
      get;
      set;
    }

    [XmlAttribute(AttributeName = "FunctionParam2")]
    public string FunctionParam2
    {
      get;
      set;
    }

    /// <summary>
    /// The button's InitControl dereferences this to load its images, so it must be present in the
    /// XML.
    /// </summary>
    [XmlElement(ElementName = "Layout")]
    public GarriToPanelButtonLayoutConfig Layout
    {
      get;
      set;
    }
    #endregion
  }
}
