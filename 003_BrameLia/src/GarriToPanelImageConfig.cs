/*
 * One image reference in XML, given as Key and FileName attributes; the controls pass this object
 * to Helper.LoadImage.
 */
using System;
using System.Xml.Serialization;

namespace BrameLia
{
  [Serializable()]
  public class GarriToPanelImageConfig
  {
    #region public properties
    [XmlAttribute(AttributeName = "Key")]
    public string Key
    {
      get;
      set;
    }

    [XmlAttribute(AttributeName = "FileName")]
    public string FileName
    {
      get;
      set;
    }
    #endregion
  }
}
