using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Способ реферирования привода (по какому или каким датчикам); хранится в drive_ref_data.ref_flags.
    /// </summary>
    public enum ReferenceStrategy : uint
    {
        /// <summary>
        /// The numeric values are what is stored in ref_flags, so renumbering or reordering members
        /// changes the meaning of stored data.
        /// </summary>
        [Description("Реферирование не разрешено")]
        None = 0,
        [Description("По левому датчику реферирования")]
        L = 1,
        [Description("По левому концевому датчику")]
        SL = 2,
        [Description("По правому датчику реферирования")]
        R = 3,
        [Description("По правому концевому датчику")]
        SR = 4,
        [Description("По датчику 0 влево")]
        ZL = 5,
        [Description("По датчику 0 вправо")]
        ZR = 6,
        [Description("По датчику 0, один оборот")]
        Z1 = 7,
    }
}
