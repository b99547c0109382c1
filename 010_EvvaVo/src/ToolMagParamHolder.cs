using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Класс для работы со свойствами магазина инструментов.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class ToolMagParamHolder
    {
        protected MachParamData _MachParamData;
        /// <summary>
        /// _index selects the ToolMagInfo entry and is used unchecked. Only the Description getter
        /// catches the resulting exception.
        /// </summary>
        protected int _index;

        public ToolMagParamHolder(MachParamData MachParamData, int index)
        {
            _MachParamData = MachParamData;
            _index = index;
        }

        /// <summary>
        /// Устанавливает значения свойств магазина в значения по умолчанию.
        /// </summary>
        public virtual void Reset()
        {
            // These property setters write straight into the machine parameter data held by
            // _MachParamData.
            Description = "";
            ToolMagDriveNum = 0;
        }

        [DisplayName("Описание магазина")]
        [Description("Описание магазина инструментов.")]
        [PropertyOrder(1)]
        public string Description
        {
            get
            {
                try
                {
                    return TextUtilites.GetUnicodeString(_MachParamData._NcMachParam_t.HardwareMachParam.ToolMagInfo[_index].tool_mag_descr);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    // Any failure to read the text shows as an empty description instead of
                    // propagating.
                    return "";
                }
            }
            set
            {
                // The existing buffer is passed and nothing is assigned back, so the text has to
                // be written into that buffer.
                TextUtilites.SetUnicodeStringProperty(_MachParamData._NcMachParam_t.HardwareMachParam.ToolMagInfo[_index].tool_mag_descr, value);
            }
        }

        [DisplayName("Номер привода диска")]
        [Description("Номер привода диска магазина (при MG_TYPE=1).")]
        [PropertyOrder(2)]
        public byte ToolMagDriveNum
        {
            get { return _MachParamData._NcMachParam_t.HardwareMachParam.ToolMagInfo[_index].uint8_ToolMagDriveNum; }
            set { _MachParamData._NcMachParam_t.HardwareMachParam.ToolMagInfo[_index].uint8_ToolMagDriveNum = value; }
        }

        /// <summary>
        /// The grid uses this as the item's label, which is empty when the description is unset or
        /// unreadable.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }
}
