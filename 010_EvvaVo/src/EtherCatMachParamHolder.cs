using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Параметры EtherCAT (время цикла, режим, таймауты) из глобальных машинных параметров.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class EtherCatMachParamHolder
    {
        /// <summary>
        /// Setters write straight into the shared MachParamData, so an edit in the grid changes the
        /// machine parameters seen by every other holder over the same object.
        /// </summary>
        protected MachParamData _MachParamData;

        /// <summary>
        /// The reference is stored unchecked. A null MachParamData fails only at the first property
        /// access.
        /// </summary>
        public EtherCatMachParamHolder(MachParamData MachParamData)
        {
            _MachParamData = MachParamData;
        }

        [DisplayName("Период цикла, мкс")]
        [Description("Период цикла обмена EtherCAT, мкс.")]
        [PropertyOrder(1)]
        public UInt16 CyclePeriod
        {
            // UInt16 limits the period to 0..65535 µs. The timeouts below are UInt32.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint16_ecat_cycle_period_in_mks; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint16_ecat_cycle_period_in_mks = value; }
        }

        [DisplayName("Режим")]
        [Description("Режим работы EtherCAT.")]
        [PropertyOrder(2)]
        public UInt32 Mode
        {
            // The value is stored raw. No range or mode check is done here.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint32_ecat_mode; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint32_ecat_mode = value; }
        }

        [DisplayName("Таймаут ответа, мкс")]
        [Description("Время ожидания ответа на кадр EtherCAT, мкс.")]
        [PropertyOrder(3)]
        public UInt32 RetTimeout
        {
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_ret_timeout_mks; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_ret_timeout_mks = value; }
        }

        [DisplayName("Число повторов")]
        [Description("Число повторов кадра EtherCAT.")]
        [PropertyOrder(4)]
        public UInt32 RetCount
        {
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_ret_count; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_ret_count = value; }
        }

        [DisplayName("Таймаут смены состояния, мкс")]
        [Description("Время ожидания смены состояния устройств EtherCAT, мкс.")]
        [PropertyOrder(5)]
        public UInt32 StateTimeout
        {
            // All timeouts are taken as entered, and zero is not rejected here.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_state_timeout_mks; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_state_timeout_mks = value; }
        }

        [DisplayName("Таймаут безопасного обмена, мкс")]
        [Description("Время ожидания безопасного обмена EtherCAT, мкс.")]
        [PropertyOrder(6)]
        public UInt32 SafeTimeout
        {
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_safe_timeout_mks; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_safe_timeout_mks = value; }
        }

        [DisplayName("Таймаут почтового ящика, мкс")]
        [Description("Время ожидания обмена через почтовый ящик EtherCAT, мкс.")]
        [PropertyOrder(7)]
        public UInt32 MailboxTimeout
        {
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_mbx_timeout_mks; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.ec_timeouts.uint32_mbx_timeout_mks = value; }
        }

        public override string ToString()
        {
            // This is the one-line summary shown for the collapsed node, e.g. a period of 1000
            // gives "Цикл 1000 мкс".
            return "Цикл " + CyclePeriod.ToString() + " мкс";
        }
    }
}
