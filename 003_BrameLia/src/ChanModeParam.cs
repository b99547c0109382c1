using System;
using System.Xml.Serialization;

namespace BrameLia 
  
 {
    /// <summary>
    /// Параметры режимов стойки.
    /// </summary>
    [Serializable]
    public enum ChanModeParam
    {
        /// <summary>
        /// Неактивный режим.
        /// </summary>
        [XmlEnum("ChanModeParam_Inactive")]
        Inactive = 0,
        /// <summary>
        /// Режим выполнения УП.
        /// </summary>
        [XmlEnum("ChanModeParam_Auto")]
        Auto = 1,
        /// <summary>
        /// Режим наладки.
        /// </summary>
        [XmlEnum("ChanModeParam_Jog")]
        Jog = 2,
        /// <summary>
        /// Режим ручного ввода.
        /// </summary>
        [XmlEnum("ChanModeParam_MDI")]
        MDI = 3,
        /// <summary>
        /// Выполнение монокадра.
        /// </summary>
        [XmlEnum("ChanModeParam_SingleBlock")]
        SingleBlock = 4,
        /// <summary>
        /// Возврат на контур.
        /// </summary>
        [XmlEnum("ChanModeParam_Repos")]
        Repos = 5,
        /// <summary>
        /// Реферирование.
        /// </summary>
        [XmlEnum("ChanModeParam_Ref")]
        Ref = 6,
        /// <summary>
        /// Ручной режим.
        /// </summary>
        [XmlEnum("ChanModeParam_Manual")]
        Manual = 7
    }
}
